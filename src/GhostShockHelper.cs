/*
 * Runs one timed shock effect, shared through a singleton. Shock resets the timer and gives
 * GhostShockState for the given duration to each living tower that is not being pushed out and is
 * not already shocked, and to each living balloon not already shocked. Update must be called every
 * frame from outside this class. When the shock was started with an offset, Update also lowers the
 * whole tower stack, then refreshes the top tower, and it calls Stop once the duration has passed.
 */
using System;
using System.Linq;
using Code.Actor;
using Com.Game.State;
using Com.Game;
using Com.Motion.LeapLibrary;
using UnityEngine;
	public class GhostShockHelper : Singleton<GhostShockHelper>
	{
		bool mIsShocking;
		public bool isShocking
		{
			get
			{
				return mIsShocking;
			}
		}
		bool mIsShockOffset;
		float mTime;
		float mDuration;
		float mDeltaY;
		float mLastY;
		public AnimationCurve shockCurce;

		public float progress
		{
			get
			{
				// Before Shock has set a duration, this divides zero by zero.
				return mTime/mDuration;
			}
		}

		public void Shock(float duration,bool shockOffset)
		{
			mIsShocking = true;
			mIsShockOffset=shockOffset;
			mDuration=duration;
			mTime=0;
			mDeltaY=0;
			mLastY=0;

			Com.Game.BaseGame.runtimeGame.towerCollection.DoAll(delegate(Tower tw) {
				if (tw.isLiving && !tw.actorStatement.Contains<PushOutState>() && !tw.actorStatement.Contains<GhostShockState>())
				{
					tw.actorStatement.AddState<GhostShockState>(this, mDuration);
				}

                  return false;
			});

            Com.Game.BaseGame.runtimeGame.balloonCollection.DoAll(delegate(Balloon b)
            {
                if (b.isLiving && !b.actorStatement.Contains<GhostShockState>())
                {
                    b.actorStatement.AddState<GhostShockState>(this, mDuration);
                }
                return false;
            });
		}

		public void Stop()
		{
			mIsShocking=false;
		}

	

		public void Update()
		{
			mTime+=Timer.deltaTime;
			if (mTime>=mDuration)
			{
				Stop();
				return;
			}

		
			if (mIsShockOffset)
			{
				float percent = mTime / mDuration;
                if (percent > 1)
                {
                    percent = 1;
                }

                

				if (mTime<0.5f)
				{
					// The eased value goes from 0 to 0.5 over the first half second. Only the
					// change since the last frame is applied, so the drops add up to 0.5; for
					// example, a value going from 0.2 to 0.3 lowers the towers by 0.1.
					float v=Ease.InOutQuart(0,0.5f,mTime/0.5f);
					mDeltaY=v-mLastY;
					mLastY=v;

				}else{
					mDeltaY=0.00001f;
				}

				MoveTower(Tower.baseTower, mDeltaY);
            }

            if (Tower.baseTower != null && Tower.baseTower.top != null)
            {
                Tower.baseTower.top.OnMovtion();
            }
		}

		/// <summary>
		/// Moves this tower down by deltaY, then its top, and so on up the stack until a missing
		/// top ends the recursion.
		/// </summary>
		public void MoveTower(Tower tower,float deltaY)
		{
			if(tower)
			{
				GameTools.Move(tower.cacheTransform, tower.position=tower.position+new Vector3(0,-deltaY,0));
				MoveTower(tower.top, deltaY);
			}
		}
	}
