/*
 * Animates a bolt sprite that reaches from one point toward another. Move starts a run: it makes
 * the sprite transparent, puts it on a panel and resets the timer. UpdatePosition can change both
 * end points while the run is going. Each frame, Update places the sprite at start, turns it
 * toward end and sets its alpha, width and length from how far the run has gone. When the time
 * runs out, Update calls onComplete once and then Dispose sends the object back to its pool.
 * Nothing is animated until Move has been called.
 */
using System;
using UnityEngine;
[ExecuteInEditMode]
public class ChainLightingHelper : MonoHelper
{
    public UISprite cacheSprite;

    public Vector3 start, end;

    private bool mIsPlaying;

    public float mTime;

    public float mTotalTime;

    private float mLength;

    public float time
    {
        get
        {
            return mTime;
        }
    }

    public Action onComplete;

    public bool isPlaying
    {
        get
        {
            return mIsPlaying;
        }
    }

    public void Move(float time,Action onComplete)
    {
		if (cacheSprite == null)
        {
            cacheSprite = GetComponent<UISprite>();
        }

        // Alpha starts at zero so the sprite stays hidden until the first Update has placed and
        // scaled it.
        cacheSprite.alpha = 0;
        cacheGameObject.SetActive(true);
        UIPanelManager.AddWidgetToPanel("SunShine", cacheSprite);
        mTotalTime = time;
        mIsPlaying = true;
        mTime = 0;
        // A length close to zero makes the bolt grow out of the start point rather than appear at
        // its old length.
        mLength = 0.001f;
        this.onComplete = onComplete;
    }

    public void UpdatePosition(Vector3 start, Vector3 end)
    {
        this.start = start;
        this.end = end;
    }

    void Update()
    {
        if (mIsPlaying)
        {
            GameTools.Move(cacheSprite.cachedTransform, start);
            bool isOver = false;
            mTime += Timer.deltaTime;
            if (mTime > mTotalTime)
            {
                mTime = mTotalTime;
                isOver = true;
            }
            // This is the run's progress from 0 to 1; for example, with a total of 1 second and
            // 0.25 seconds gone, it is 0.25.
            float parent = mTime / mTotalTime;

            cacheSprite.alpha=GameTools.GetFadeValue(parent,0.2f);

            Vector3 direction = end - start;

            float angle = GameTools.Angle(direction, Vector3.down);

            cacheSprite.cachedTransform.localEulerAngles = new Vector3(0,0, angle);

            float l = direction.magnitude;
            // Dividing by the world scale turns the world distance into a factor for the sprite's
            // own y scale.
            float size = l / cacheSprite.cachedTransform.lossyScale.y;

            Vector3 scale=cacheSprite.pixelScale;
            scale.y *= size;
            // The blend factor runs from 0 to 1 over the first half of the run, then stays at 1.
            // At progress 0.25 the factor is 0.5, so the width is about 1.2; from halfway on, the
            // width is 2.4 and the length equals the full distance.
            scale.x = Mathf.Lerp(0.01f,2.4f, parent < 0.5f ? parent * 2 : 1);
            mLength = Mathf.Lerp(mLength, scale.y, parent < 0.5f ? parent * 2 : 1);
            scale.y = mLength;
            cacheSprite.pixelScale = scale;

            if (isOver)
            {
                if (onComplete != null)
                {
                    onComplete();
                    // The callback is cleared so a later frame cannot call it a second time.
                    onComplete = null;
                }
                Dispose();
            }
        }
    }

    public void Dispose()
    {
        mIsPlaying=false;
       
        ReturnPool("Other/电链");
    }

    void OnDrawGizmos()
    {
        // The attribute makes this run in the editor too, so stepping one frame on each gizmo draw
        // lets the animation be previewed there; after the last frame it goes back to frame 0.
        if (cacheSprite.currentFrame != cacheSprite.totalFrames - 1)
        {
            cacheSprite.GotoAndPlay(cacheSprite.currentFrame + 1);
        }
        else
        {
            cacheSprite.GotoAndPlay(0);
        }

        Gizmos.color = Color.red;

        Gizmos.DrawWireSphere(start, 0.02f);

        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(end, 0.02f);

        Gizmos.color = Color.magenta;

        Gizmos.DrawLine(start, end);
    }
}
