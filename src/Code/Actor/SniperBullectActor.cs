/*
 * A bullet that fades in over 0.3 s and keeps its sprite rotated toward a target MagicActor while
 * that target is still playing. On Hit it damages only floating-crystal magic actors whose hit
 * test overlaps its bounds. It is started through the five-argument Enter, which runs the base
 * Enter and marks it ready at once.
 */
using UnityEngine;

namespace Code.Actor
{
	public class SniperBullectActor : BullectActor
	{
		private int mType;
		private float mDamage;
		
		private float mTime;
		
		//敌人
		private MagicActor mActor;

		public void Enter(int type, MagicActor actor, float damage, Vector3 wpos, Vector3 vector)
		{
			mType = type;

			mDamage = damage;
			
			Enter(wpos, vector);
			
			mReady = true;

			mTime = 0;

			sprite.alpha = 0;

			mActor = actor;
		}
		
		public override void Update()
		{
			base.Update();
			
			
			// A target that has stopped playing is dropped, and the sprite keeps its last angle.
			if (mActor != null && !mActor.isPlaying)
			{
				mActor = null;
			}
			
			//追踪
			if (mActor != null)
			{
				Vector3 vector = mActor.position - cacheTransform.position;
			
				vector.z = 0;
				
				//计算子弹指向敌人方向的偏移角度
				float angle = GameTools.Angle(vector, Vector3.up);
				
				//旋转子弹到子弹指向敌人方向
				sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, angle);

			}

			//渐渐出现
			if (mTime <= 0.3f)
			{
				mTime += Timer.deltaTime;
				// Alpha rises linearly; for example, after 0.15 s it is 0.5.
				sprite.alpha = mTime / 0.3f;
			}
		}
		
		public override bool Hit(Bounds bounds)
		{
			Vector3 center = cacheTransform.position;
			// The hit box is cacheBounds offset by the bullet's world position.
			Bounds volume = new Bounds(center + cacheBounds.center, cacheBounds.size);
			

			bool hit = false;
			//击中块危险怪物
			Com.Game.BaseGame.runtimeGame.magicCollection.DoAllHitable(m =>
			{	
				if (!(m is MagicActor_Wind_FloatingCrystal))
				{
					return false;
				}

				if (m.HitTest(volume.center, volume.extents))
				{	
					m.HitTheMagicActor(this, mDamage);

					hit = true;
					
					return true;
				}
				return false;
			});

			// True only if at least one floating crystal passed the hit test during this call.
			return hit;
		}
	}
}
