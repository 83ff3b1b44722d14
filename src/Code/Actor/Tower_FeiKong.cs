/*
 * Runs a tower floor that, once nothing sits on top of it, leaves the tower queue and flies up
 * toward the sky town. When it takes off it swaps idle sprites for fly sprites, and it plays a
 * wing sound on each fly-animation tick. OnMovtion then raises it each frame up to a ceiling under
 * the sky town. While it is held at that ceiling a countdown runs, and the game is lost when the
 * countdown runs out. Pause, resume and Dispose look after the sprites, the tick subscription and
 * the looping countdown sound.
 */
namespace Code.Actor
{
	using System.Collections;
	using Com.Game;
	using Com.Game.State;
	using UnityEngine;

    /// <summary>
    /// 飞空楼层
    /// </summary>
    public class Tower_FeiKong : Tower
    {
		public bool isFlying;

		public UISprite[] idleSpirtes;

		public UISprite[] flySprites;

		float mFlySpeed;

		float mTouchTime;

		float mTouchDuration;

        AudioObject m_audioObject;

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			mFlySpeed = Com.Data.Database.DataLibrary.IN.FindParam("楼层.飞空楼层.飞行速度").floatValue;
			mTouchDuration = Com.Data.Database.DataLibrary.IN.FindParam("楼层.飞空楼层.持续时间").floatValue;
		}

		protected override IEnumerator UpdateActor()
		{
			mTouchTime = 0;
			ToggleSprite(idleSpirtes, true);
			ToggleSprite(flySprites, false);
			for (int i = 0; i < idleSpirtes.Length; i++)
			{
				if (idleSpirtes[i].isAnima)
				{
					idleSpirtes[i].Play();
				}
			}
			// Unsubscribing first keeps a single handler even if the coroutine runs more than
			// once.
			flySprites[0].OnTickEvent -= OnFlyTick;
			flySprites[0].OnTickEvent += OnFlyTick;
			isFlying = false;
			while (true)
			{
				// Takes off only once, the first frame no tower is above it.
				if (!isFlying && this.top == null)
				{
					SeparateFormTowerQueue();
					isFlying = true;
					actorStatement.AddState<FlyOutState>(this, 0);
					ToggleSprite(idleSpirtes, false);
					ToggleSprite(flySprites, true);
				}
				yield return 0;
			}
		}

		private void OnFlyTick(int tick)
		{
			if (isFlying)
			{
				GameAudioManager.PlaySound("飞空层-扇翅膀");
			}
		}

		public override void OnMovtion()
		{
			if (!isFlying)
			{
				base.OnMovtion();
			}
			else if (!mActorDead.isDeading && isLiving)
			{
				float flyValue = mFlySpeed * Timer.deltaTime;
				// Per-frame climb after motion effects, cut to 80% in snow: a speed of 1 with a
				// 0.02 s frame climbs 0.02, or 0.016 in snow.
				flyValue = MotionImpactState.ApplyActorMotionImpact(this, flyValue);
				if (cacheRuntimeGame.environment.weather == WeatherType.Snow)
				{
					flyValue *= 0.8f;
				}
				if (!mIsActorPaused)
				{
					position.y += flyValue;
				}
				// The ceiling is 0.5 below the sky town. While the floor is clamped there, the
				// touch timer runs and the countdown shows the time left: with a duration of 5,
				// after 3 s of touching it shows 2. The loop sound starts once and is kept in
				// m_audioObject.
				float skyTownValue = BaseGame.runtimeGame.skyTown.transform.position.y - 0.5f;
				if (position.y > skyTownValue)
				{
					position.y = skyTownValue;
					mTouchTime += Timer.deltaTime;
					timeCountController.UpdateTimeCount(this, mTouchDuration - mTouchTime);
                    if (m_audioObject == null)
                    {
                        m_audioObject = GameAudioManager.PlaySound("飞空层倒计时-循环");
                    }
					if (mTouchTime >= mTouchDuration)
					{
						cacheRuntimeGame.Lose();
					}
				}
				cacheTransform.position = this.position + hitOffset;
			}
		}

		void ToggleSprite(UISprite[] sprites, bool toggle)
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].enabled = toggle;
			}
		}

		public override void PushOut(bool isLeft)
		{
			timeCountController = null;
			base.PushOut(isLeft);
		}

		public override void HitSkyTower()
		{
			// A flying floor never triggers the base sky tower hit; its loss comes from the touch
			// countdown instead.
			if (!isFlying)
			{
				base.HitSkyTower();
			}
		}

		protected override void OnPauseState()
		{
			base.OnPauseState();
			// Sprites 2 and 3 are frozen while idle, and sprites 1, 4 and 5 while flying;
			// OnResumeState plays the same sets again.
			if (!isFlying)
			{
				sprites[2].GotoAndStop(0);
				sprites[3].GotoAndStop(0);
			}
			else
			{
				sprites[1].GotoAndStop(0);
				sprites[4].GotoAndStop(0);
				sprites[5].GotoAndStop(0);
			}
            if (m_audioObject)
            {
                m_audioObject.Pause(0.2f);
            }
		}

		protected override void OnResumeState()
		{
			base.OnResumeState();
			if (!isFlying)
			{
				sprites[2].Play();
				sprites[3].Play();
			}
			else
			{
				sprites[1].Play();
				sprites[4].Play();
				sprites[5].Play();
			}
            if (m_audioObject)
            {
                m_audioObject.Play(0f);
            }
		}

        public override void Dispose()
        {
            // Removes the tick handler and fades out the loop sound before the base disposal.
            flySprites[0].OnTickEvent -= OnFlyTick;
            if (m_audioObject)
            {
                m_audioObject.Stop(0.2f);
                m_audioObject = null;
            }
            base.Dispose();
        }
    }
}
