/*
 * Runs a tower floor that copies itself every PARAM_Interval seconds. SpawnTower takes a new floor
 * from the pool, links it directly above this one in the top/bottom chain, and starts a 2-second
 * grow animation on it, while this floor plays a 2-second fast-sprite animation. A StateQueue
 * drives both animations. While the new floor grows, mSpreadPower scales its height and its
 * collision bounds. Until UpdateTransformation first runs, SetColorDirect keeps the floor
 * invisible.
 */
namespace Code.Actor
{
	using System.Collections;
	using Com.Game;
	using Com.Motion.LeapLibrary;
	using UnityEngine;

	/// <summary>
	/// 分裂楼层
	/// </summary>
	public class Tower_FenLie : Tower
	{
		float PARAM_Interval;

		float mTime;

		StateQueue mStateQueue;

		[SerializeField]
		float mSpreadPower = 1.0f;

		/// <summary>
		/// Set to false by OnActive and to true by UpdateTransformation; while it is false,
		/// SetColorDirect hides the sprites and the life bar instead of tinting them.
		/// </summary>
		bool mReady = false;
		public override void SetColorDirect(Color color)
		{
			if (!mReady)
			{
				for (int i = 0; i < sprites.Length; i++)
				{
					sprites[i].alpha = 0;
				}
				lifeUI.SP_Sprite.alpha = 0;
			}
			else
			{
				base.SetColorDirect(color);
			}

		}

		protected override void OnActive()
		{
			base.OnActive();
			mReady = false;
			SetColorDirect(Color.white);
		}



		public override void UpdateConfig()
		{
			base.UpdateConfig();
			Com.Data.Database.DLParam p = Com.Data.Database.DataLibrary.IN.FindParam("楼层.分裂楼层.分裂间隔");
			PARAM_Interval = p.floatValue;
		}

		/// <summary>
		/// While growing, the bounds are centred on position with their height scaled by
		/// mSpreadPower: a height of 1 at power 0.3 gives 0.3.
		/// </summary>
		public override Bounds cacheBounds
		{
			get
			{
				if (mStateQueue != null && mStateQueue.isPlaying(new StateQueue.Statement(SPREAD_ANIMATION_STATE)))
				{
					Bounds bounds = new Bounds(position, mCacheBounds.size);
					Vector3 size = bounds.size;
					size.y *= mSpreadPower;
					bounds.size = size;
					return bounds;
				}
				else
				{
					return base.cacheBounds;
				}
			}
		}

		protected override IEnumerator UpdateActor()
		{
			// The queue and its two states are created once per instance and kept across later
			// runs of the coroutine.
			if (mStateQueue == null)
			{
				mStateQueue = new StateQueue();
				mStateQueue.AddState(new StateQueue.Statement(SPREAD_ANIMATION_STATE));
				mStateQueue.AddState(new StateQueue.Statement(SPREAD_SOURCE_ANIMATION_STATE));
			}
			// Full height, and this call also sets mReady so colors apply again.
			UpdateTransformation(1f);
			mTime = 0f;
			while (true)
			{
				if (!mIsActorPaused)
				{
					mStateQueue.Update();
					mTime += Timer.deltaTime;
					if (mTime > PARAM_Interval)
					{
						mTime = 0;
						SpawnTower();
					}
				}

				yield return 0;
			}
		}

		private void SpawnTower()
		{
			BaseGame cacheRuntimeGame = Actor.cacheRuntimeGame;
			GameObject instance = PoolKit.ResPool("Tower/分裂楼层").SpawnGameObject();
			instance.layer = LayerMask.NameToLayer("GUI");
			Tower tower = instance.GetComponent<Tower>();
			UIPanelManager.AddWidgetToPanel("Tower", tower.cacheTransform);
			tower.position.z = UIPanelManager.GetPanelZ("Tower");
			// Starts far off at x 100000 with a height of 0.01; MoveTo then places it at this
			// floor's y.
			tower.transform.localPosition = new Vector3(100000f, 0f, 0f);
			tower.transform.localEulerAngles = Vector3.zero;
			tower.transform.localScale = new Vector3(1f, 0.01f, 1f);
			tower.cacheConfigID = mCacheConfigID;
			tower.cachePoolKey = "分裂楼层";
			tower.MoveTo(0f, position.y);
			Tower_FenLie fenlie = instance.GetComponent<Tower_FenLie>();
			tower.Active();
			// Insertion into the chain: the old top, if there is one, now rests on the new floor,
			// and the new floor rests on this one.
			if (this.top)
			{
				tower.top = top;
				this.top.bottom = tower;
			}
			tower.bottom = this;
			this.top = tower;
			tower.MoveTo(minY);
			// The new floor grows starting from power 0.
			fenlie.mStateQueue.EnterSingleState(new StateQueue.Statement(SPREAD_ANIMATION_STATE));
			fenlie.mSpreadPower = 0f;
			mStateQueue.EnterSingleState(new StateQueue.Statement(SPREAD_SOURCE_ANIMATION_STATE));
			GameAudioManager.PlaySound("分裂层分裂");
			return;
		}

		void SPREAD_ANIMATION_STATE(StateQueue.State state)
		{
			// Progress over 2 seconds, with power following OutExpo from 0 to 1; at 1 s the scale
			// is 0.5. Sprite speed takes the power from the previous frame, before it is updated.
			// At the end, height and speeds return to 1 and the queue is cleared.
			float scale = state.time / 2f;
			if (scale >= 1f)
			{
				sprites[0].speed = 1f;
				sprites[2].speed = 1f;
				UpdateTransformation(1f);
				mStateQueue.ExitAll();
			}
			else
			{
				sprites[0].speed = mSpreadPower;
				sprites[2].speed = mSpreadPower;
				mSpreadPower = Ease.OutExpo(0f, 1f, scale);
				UpdateTransformation(mSpreadPower);
			}
		}

		/// <summary>
		/// 塔上升动画
		/// </summary>
		/// <param name="state"></param>
		void SPREAD_SOURCE_ANIMATION_STATE(StateQueue.State state)
		{
			// For 2 seconds, sprites 0 and 2 run at triple speed; after that they return to normal
			// speed and the queue is cleared.
			float time = state.time / 2f;
			if (time >= 1.0f)
			{
				sprites[0].speed = 1f;
				sprites[2].speed = 1f;
				mStateQueue.ExitAll();
			}
			else
			{
				sprites[0].speed = 3f;
				sprites[2].speed = 3f;
			}
		}

		void UpdateTransformation(float power)
		{
			mReady = true;
			mSpreadPower = power;
			// Height has a floor of 0.01, so the scale never reaches zero.
			cacheTransform.localScale = new Vector3(1f, Mathf.Max(0.01f, power), 1f);
		}

		protected override void OnPauseState()
		{
			base.OnPauseState();
			// Sprites 0 and 2 are hidden while paused and restored to mGhostAlpha on resume.
			sprites[0].alpha = 0;
			sprites[2].alpha = 0;
		}

		protected override void OnResumeState()
		{
			base.OnResumeState();
			sprites[0].alpha = mGhostAlpha;
			sprites[2].alpha = mGhostAlpha;
		}

	}
}
