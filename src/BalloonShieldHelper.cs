/*
 * Shows a shield overlay on a balloon and drives it through a three-step state queue. ENTER_STATE
 * fades the main sprite in. PROCESS_STATE pulses the effect sprite until Stop switches to
 * EXIT_STATE. EXIT_STATE fades both sprites out and returns the object to its pool. Play creates
 * the queue, so it must run before the first Update.
 */
using UnityEngine;
using Com.Motion.LeapLibrary;
using Com.Game;
using Com.Game.Spell;
using Code.Actor;

public class BalloonShieldHelper : SimpleSpriteHelper
{
    private Balloon mBalloon;
    public UISprite main;
    public UISprite effect;
    /// <summary>
    /// Easing curve PROCESS_STATE uses to grow the effect sprite's scale during each pulse.
    /// </summary>
    public EaseType type;

    private StateQueue mStateQueue;
    /// <summary>
    /// Play resets this to 100. PROCESS_STATE only checks whether it has reached zero or below, and
    /// then clears the balloon's isShieldProtect flag.
    /// </summary>
    public float life = 100;
    /// <summary>
    /// Master alpha multiplier applied to both sprites in every state, so SetAlpha can dim the
    /// whole shield without disturbing each state's own fade values.
    /// </summary>
    public float mHelperAlpha;
    public float mMainAlpha;
    public float mEffectAlpha;

    public void SetAlpha(float alpha)
    {
        mHelperAlpha = alpha;
    }
    public void Play(Balloon balloon)
    {
        mHelperAlpha = 1.0f;
        life = 100;
        mTime = 0;
        // The queue is built once and kept across pooled reuses. Each Play then jumps straight
        // into ENTER_STATE.
        if (mStateQueue == null)
        {
            mStateQueue = new StateQueue();
            mStateQueue.AddState(new StateQueue.Statement(ENTER_STATE));
            mStateQueue.AddState(new StateQueue.Statement(PROCESS_STATE));
            mStateQueue.AddState(new StateQueue.Statement(EXIT_STATE));
        }
        mMainAlpha = 0;
        mEffectAlpha = 0;
        main.alpha = mMainAlpha;
        effect.alpha = mEffectAlpha;
        // The effect starts at 0.01 scale, the same value the PROCESS_STATE ease starts from, so
        // the first pulse begins from nothing.
        effect.pixelScale = new Vector3(0.01f, 0.01f, 0);
        this.mBalloon = balloon;
        this.cacheTransform.parent = mBalloon.transform;
        this.cacheTransform.localPosition = new Vector3(balloon.balloonShieldPivot.x, balloon.balloonShieldPivot.y, -10);
        this.cacheTransform.localScale = Vector3.one;
        Destroy(mBalloon.GetComponent<UIPanel>());
        this.gameObject.SetActive(true);
        // NGUI widgets must be told after reparenting so they rebind to the panel above their new
        // parent.
        main.ParentHasChanged();
        effect.ParentHasChanged();
        mStateQueue.EnterSingleState(new StateQueue.Statement(ENTER_STATE));
    }
    void ENTER_STATE(StateQueue.State state)
    {
        // The fade-in rises 3 per second: at 60 fps that is about 0.05 per frame, reaching 1 in
        // about 20 frames (about 0.33 s). mTime is zeroed on exit so the pulse starts at its
        // beginning.
        mMainAlpha += 3f * Timer.deltaTime;
        if (mMainAlpha > 1)
        {
            mMainAlpha = 1;
            mTime = 0;
            mStateQueue.EnterSingleState(new StateQueue.Statement(PROCESS_STATE));
        }
        main.alpha = mMainAlpha * mHelperAlpha;
        effect.alpha = mEffectAlpha * mHelperAlpha;
    }
    void PROCESS_STATE(StateQueue.State state)
    {
        // This is a one-second cycle. Progress runs 0 to 1 and wraps to 0, so at progress 0.25 the
        // effect is eased partway toward 1.2 scale and its alpha is 0.75.
        mTime += 1 * Timer.deltaTime;
        float progress = mTime / 1f;
        if (progress > 1)
        {
            mTime = 0;
            progress = 0;
        }
        var f = Ease.EasingFunc(type);
        var value = f(0.01f, 1.2f, progress);
        effect.pixelScale = new Vector3(value, value, 1);
        mEffectAlpha = 1.0f - progress;
        if (life <= 0)
        {
            mBalloon.isShieldProtect = false;
        }
        main.alpha = mMainAlpha * mHelperAlpha;
        effect.alpha = mEffectAlpha * mHelperAlpha;
    }
    void EXIT_STATE(StateQueue.State state)
    {
        // Both sprites fade at 3 per second. Only the main sprite's alpha ends the state, after
        // which the queue is cleared and the object goes back to its pool.
        mMainAlpha -= 3f * Timer.deltaTime;
        mEffectAlpha -= 3f * Timer.deltaTime;
        if (mMainAlpha < 0)
        {
            mStateQueue.ExitAll();
            PoolKit.ResPool("Other/气球护盾").Return(this.gameObject);
        }
        main.alpha = mMainAlpha * mHelperAlpha;
        effect.alpha = mEffectAlpha * mHelperAlpha;
    }
    protected override void Update()
    {
        mStateQueue.Update();
    }
    public void Stop()
    {
        // Stop moves the shield under the panel with z set to 0 so the fade-out can keep running
        // off the balloon. EXIT_STATE never reads mBalloon, so clearing it here is compatible.
        mStateQueue.EnterSingleState(new StateQueue.Statement(EXIT_STATE));

        UIPanelManager.AddWidgetToPanel("FlyTower", this.cacheTransform);
        Vector3 v3 = this.cacheTransform.localPosition;
        v3.z = 0;
        this.cacheTransform.localPosition = v3;
        this.cacheTransform.localScale = Vector3.one;
        this.mBalloon = null;
    }
}
