/*
 * Shows a mana-gain marker on the Other panel without restarting an animation. It bounces the
 * sprite offset with an OutBack ease over 0.5 s, then returns to its pool.
 */
using UnityEngine;

public class PowerRecoveryHelper : SimpleSpriteHelper
{
    public override void Play(Vector3 wpos)
    {
        Init();
        AddToOtherPanel(wpos);
    }

    protected override void Update()
    {
        if (mIsPlaying)
        {
            mTime += Timer.deltaTime;
            // p is capped at 1, so Stop runs once mTime reaches 0.5. Example: mTime 0.25 gives p
            // 0.5.
            float p = mTime / 0.5f;
            if (p > 1)
            {
                p = 1;
            }

            mSprite.offset = new Vector2(0, Com.Motion.LeapLibrary.Ease.OutBack(-10f, 10f, p));
            if (p == 1)
            {
                Stop();
            }
        }
    }
}
