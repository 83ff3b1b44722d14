/*
 * Turret that aims its sprite at a floating crystal on its own side and fires pooled bullets. On
 * each call, UpdateGun counts down a cooldown by Timer.deltaTime, looks for a target, turns toward
 * it at rotateSpeed degrees per second, and fires once the remaining turn fits in one step. Play
 * resets the sprite and aim and stores the two damage values; UpdateConfig changes only the
 * damage.
 */
using UnityEngine;
using Com.Game;

namespace Code.Actor.Helper
{
	/// <summary>
	/// 射击法阵
	/// </summary>
	public class SniperGunController : MonoBehaviour {
		static UIPanel mPanel;

		public float rotateSpeed = 30 ;//角度/秒;

		public float threshold = 15;

		[ComponentDependent] public UISprite sprite;
		
		public Vector3 firePosition{
			get{
				return transform.TransformPoint(bulletOffset);
			}
		}
		
		public Vector3 fireVector {
			get {
				return sprite.cachedTransform.up;
			}
		}
		
		public Vector3 bulletOffset;
		
		public bool isRight; 
		
		private bool isFire;


		
		//目标角度
		private float mTarAngle;
		//当前角度
		private float mAngle;
		
		int mFireType;

		float mCrystalDamage;
		float mBingZhuiDamage;
		
		
		public void Play (float crystalDamage,float bingZhuiDamage)
		{

			if(mPanel == null){
				mPanel = UIPanelManager.IN.FindPanel("Other");
			}



			sprite.cachedTransform.localEulerAngles = new Vector3 (0, 0, 0);
			
			sprite.alpha = 1;
			sprite.GotoAndStop (0);
			sprite.wrap = WrapMode.Default;
			// After a shot's animation completes, the sprite rewinds to frame 0 and rests there
			// between shots.
			sprite.OnCompleteEvent = () => {
				sprite.GotoAndStop(0);
			};
			mTarAngle = 0;
			mAngle = 0;
			mCrystalDamage = crystalDamage;
			mBingZhuiDamage = bingZhuiDamage;
			isFire = false;
		}
		
		public void UpdateConfig (float crystalDamage,float bingZhuiDamage)
		{
			mCrystalDamage = crystalDamage;
			mBingZhuiDamage = bingZhuiDamage;
		}
		
		public void Stop ()
		{
			
		}

		float m_angle;
		Vector3 mTargetPosition;

		float mRestTime;

		/// <summary>
		/// Returns true only on the call that fires. It returns false during the cooldown, with no
		/// target, while isCanHit is false (the gun does not turn then either), or while it is
		/// still turning.
		/// </summary>
		public bool UpdateGun(bool isCanHit){
			if (mRestTime > 0) {
				mRestTime -= Timer.deltaTime;
				return false;
			}

			//寻找打击目标
			MagicActor target;
			if (FindTarget (out mFireType,out mTargetPosition,out target)) {
				if(mFireType == 0)
				{
					mTargetPosition = this.firePosition + Vector3.up * 10;
				}

				// isRight is inverted, so a right gun only turns toward targets at or to the right
				// of its own x, and a left gun toward targets at or to its left.
				if(isCanHit && RotateTowards (mTargetPosition,!isRight)){
					GameAudioManager.PlaySound ("开枪声");
					sprite.GotoAndPlay (0);
					
					//子弹发射
					SniperBullectActor bullet = PoolKit.ResPool("Other/楼层_狙击楼层_子弹").SpawnMono<SniperBullectActor>();
					if(mFireType == 0)
					{
						bullet.Enter (mFireType,target, mBingZhuiDamage, firePosition, fireVector);
					}else if(mFireType == 1){
						bullet.Enter (mFireType,target, mCrystalDamage, firePosition, fireVector);
					}
					// After each shot there is a two-second cooldown before the next search.
					mRestTime = 2;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Measures the angle from up to the muzzle-to-target vector, with z dropped, and turns by
		/// at most rotateSpeed times the frame time. Example: speed 30 and delta 0.1 allow 3
		/// degrees. A 10-degree gap gives f 0.3 and moves 3 degrees; a 2-degree gap clamps f to 1,
		/// snaps to the target and returns true.
		/// </summary>
		bool RotateTowards(Vector3 target,bool isLeft){

			float selfPosX = transform.position.x;
			
			if( (isLeft && target.x <= selfPosX) || (!isLeft && target.x >= selfPosX)){
			
				Vector3 bulletPos = transform.TransformPoint(bulletOffset); 
			
				Vector3 b = target-bulletPos;
				b.z = 0;
				
				float angle = GameTools.Angle(b,Vector3.up);


				// This maps the difference into (-180, 180] so the gun takes the shorter way.
				// Example: target 350 and current 10 give Repeat 340, which becomes -20.
				float a = Mathf.Repeat(angle-m_angle,360f);
				if(a>180)a=a-360;
				float f = Mathf.Clamp01 (Mathf.Abs(rotateSpeed * Timer.deltaTime / a));
				
				m_angle+=a*f;
				

				sprite.cachedTransform.localEulerAngles = new Vector3(0,0,m_angle);
			
				
				if(f == 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 寻找可攻击目标
		/// </summary>
		/// <returns>The target.</returns>
		/// <param name="type">Type.</param>
		/// <param name="pos">Position.</param>
		/// <param name="actor">Actor.</param>
		bool FindTarget(out int type,out Vector3 pos,out MagicActor actor){

			// Takes the first hitable floating crystal whose transform x is above 0 for a right
			// gun, or at or below 0 for a left gun. It reports type 1 with that crystal's
			// position; with no match it reports type -1, zero and null.
			bool _complete = false;
			type = -1;
			pos = Vector3.zero;

			Vector3 _pos = Vector3.zero;
			MagicActor _actor = null;

			//寻找打击目标
			BaseGame.runtimeGame.magicCollection.DoAllHitable (m => {
				if(m is MagicActor_Wind_FloatingCrystal)
				{
					Vector3 buffTarPos = m.cacheTransform.position;
					if(isRight? (buffTarPos.x > 0):(buffTarPos.x <= 0))
					{
						_complete = true;
						_pos = m.position; 
						_actor = m;
						return true;
					}
				}
				return false;
			});

			if (_complete) {
				type = 1;
				pos = _pos;
				actor = _actor;
				return true;
			}
			actor = null;
			return false;
		}
	}
}
