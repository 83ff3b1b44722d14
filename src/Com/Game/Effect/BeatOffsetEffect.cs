/*
 * Shakes and tints an actor briefly after a hit. After Spawn binds the actor, one Config overload
 * sets the direction and duration. Each Update advances time, writes hitOffset from the settings
 * curve and sets the tint from the colour ramp. The effect disposes once time reaches the
 * duration, and disposing clears hitOffset.
 */
using UnityEngine;

using Com.Game;

using Code.Actor;
namespace Com.Game.Effect
{
    public class BeatOffsetEffect : BeatEffectElement
    {
		Actor mActor;

        float mTime;
        float mDuration;
        Vector3 targetHitOffset;
        Color mColor;

        public void Config(Vector3 hitOffset)
        {
            this.Config(hitOffset, 0.3f);
        }

        public void Config(Vector3 hitOffset, float duration)
        {
            mColor = Color.white;
            // Only the direction is kept, scaled to length 0.005; a zero vector gives no offset.
            targetHitOffset = hitOffset.normalized * 0.005f;
            mDuration = duration;
            mTime = 0;

            // Reads obj set by the base Config(object), so that call, as done by Spawn, must come
            // first.
            mActor = this.obj as Actor;
        }

		public override void Update (float deltaTime)
		{
			if (!mActor.isLiving)
				mActor = null;
			
			if (mActor)
			{
				base.Update (deltaTime);
				mTime+=deltaTime;

                UpdateHitOffset();
                UpdateColor();
			}
			else
			{
				Dispose();
			}

            if (mTime >= mDuration)
            {
                Dispose();
            }
		}

        protected virtual Vector3 UpdateHitOffset()
        {
            if (mTime > mDuration)
            {
                mActor.hitOffset = Vector3.zero;
                return Vector3.zero;
            }

            Vector3 hitOffset = Vector3.zero;
            // For example, with duration 0.3 and time 0.15, percent is 0.5. The offset is the
            // target x and y times the curve at 0.5, and z stays 0.
            var percent = mTime / mDuration;
            var offsetPow = Singleton<BeatEffectSetting>.IN.GetBeatOffset(percent);
            hitOffset.x = targetHitOffset.x * offsetPow;
            hitOffset.y = targetHitOffset.y * offsetPow;
            mActor.hitOffset = hitOffset;
            return hitOffset;
        }

        protected virtual void UpdateColor()
        {
            if (mTime >= mDuration)
            {
                mColor = Color.white;
                return;
            }

            var percent = mTime / mDuration;
            // Percent is below 1 here, so the colour index stays within 0 to 10.
            mColor = Singleton<BeatEffectSetting>.IN.GetColor(percent);
            mActor.SetColorAction(this, 0f, mColor);
        }

		public override void Dispose ()
		{
            if (this.mActor)
            {
                mActor.hitOffset = Vector3.zero;
            }
			base.Dispose ();
		}
    }
}
