/*
 * Pulses the bound actor's tint between a cyan colour and white until the duration elapses, then
 * disposes. The effect also disposes once the actor stops living.
 */
using UnityEngine;

using Com.Game;

using Code.Actor;
namespace Com.Game.Effect
{
    public class BingXueXuanWoBeatEffect : BeatEffectElement
    {
        Actor mActor;

        float mTime;
        float mDuration;
        Color defaultColor = new Color32(0, 213, 255, 255);

        public void Config(float duration)
        {
            // Passes the already bound obj back to the base, so the actor must be bound by Spawn
            // before this call.
            base.Config(this.obj);
            
            mTime = 0;
            mDuration = duration;

            mActor = this.obj as Actor;
        }

        public override void Update(float deltaTime)
        {
            if (!mActor.isLiving)
                mActor = null;

            if (mActor)
            {
                base.Update(deltaTime);
                mTime += deltaTime;
                var percent = mTime / mDuration;
                // The sine is mapped from -1..1 to 0..1, so the blend repeats about every 0.52 s
                // (2π / 12).
                mActor.SetColorAction(this, 0f, Color.Lerp(defaultColor, Color.white, (Mathf.Sin(mTime * 12) + 1) / 2));

                if (mTime >= mDuration)
                    Dispose();
            }
            else
            {
                Dispose();
            }
        }
    }
}
