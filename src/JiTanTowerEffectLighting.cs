/*
 * Vertical light beam: SetLength picks a target height from the root's active height. Update eases
 * the red beam's Y scale toward that target while a white highlight travels along the beam and
 * loops. Zero length hides both sprites and lets the beam collapse. A negative length gives a
 * negative target and flips the highlight.
 */
using UnityEngine;
using Com.Game;

/// <summary>
/// 挤弹珠楼层特效
/// </summary>
public class JiTanTowerEffectLighting : TowerEffectLighting
{
    public UISprite redSprite;

    public UISprite whiteSprite;

    public float alpha
    {
        get
        {
            return this.redSprite.alpha;
        }
        set
        {
            this.redSprite.alpha = value;
            this.whiteSprite.alpha = value;
        }
    }

    private float mTargetScaleY;
    private float mScaleY;
    private float time;
    private float maxTime;
    public float size = 39;
    public override void Play()
    {
        base.Play();
        this.mScaleY = 0;
        this.time = 0;
        this.maxTime = 0;
        Vector3 vec = redSprite.cachedTransform.localScale;
        vec.y = 0.001f;
        redSprite.cachedTransform.localScale = vec;
    }

    void Update()
    {
        //首先计算缩放
        mScaleY = Mathf.Lerp(mScaleY, mTargetScaleY, 5 * Timer.deltaTime);

        this.time += Timer.deltaTime;
        if (this.time > this.maxTime)
        {
            this.time = 0;   
        }
        // The loop period scales with beam height, e.g. a height of 256 gives 256 * 0.1 / 51.2 *
        // 20 = 10 seconds.
        this.maxTime = Mathf.Abs(mScaleY) * 0.1f / 51.2f * 20f;
        MoveLighting(this.time / this.maxTime);
        Vector3 vec = this.redSprite.cachedTransform.localScale;
        vec.y = mScaleY;
        // When the eased height is exactly zero, the red beam is hidden and its Y scale is kept at
        // a small nonzero value.
        if (vec.y == 0)
        {
            this.redSprite.alpha = 0;
            vec.y = 0.01f;
        }
        else
        {
            this.redSprite.alpha = this.whiteSprite.alpha;
        }
        this.redSprite.cachedTransform.localScale = vec;
    }

    /// <param name="worldLength">0 :不显示 ；非零 :缩放值;  负数:往下发光</param>
    public void SetLength(float worldLength)
    {
        if (worldLength != 0)
        {
            this.redSprite.enabled = true;
            this.whiteSprite.enabled = true;
            // The target is half the root's active height per unit of worldLength, e.g. an active
            // height of 1280 with worldLength 0.5 gives 320.
            mTargetScaleY = Singleton<GameManager>.IN.root.activeHeight / 2f * worldLength;
        }
        else
        {
            this.redSprite.enabled = false;
            this.whiteSprite.enabled = false;
            mTargetScaleY = 0;
        }
    }

    public void MoveLighting(float percent)
    {
        // With zero height there is nothing to travel along, so the highlight is left where it is.
        if (mScaleY != 0)
        {
            float height = mScaleY * percent;
            this.whiteSprite.cachedTransform.localPosition = new Vector3(0, height, 0);
            // The highlight width is fixed at 140, and its Y scale takes the opposite sign of the
            // beam, so it flips when the beam points down.
            this.whiteSprite.cachedTransform.localScale = new Vector3(140, mScaleY > 0 ? -size : size, 0);
        }
    }
}
