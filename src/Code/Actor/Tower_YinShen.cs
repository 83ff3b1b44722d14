/*
 * Fades the tower's sprite in and out by stepping through its frames. While the tower is living
 * and unpaused, it sets the game-wide isNiZongTowerEffect flag. It overrides UpdateGhostState to
 * do nothing. Pause clears the flag, resets the sprite to frame 0 and stops hiding. Resume starts
 * hiding again with a sound, and Dead clears the flag after the base call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Game.State;

namespace Code.Actor
{
	///隐身水晶层
	///
	///隐身水晶的层，将出现和消失，且影响判定。

	public class Tower_YinShen : Tower 
	{
		private bool mIsHide;
		private float mProgress;

		protected override void UpdateGhostState ()
		{
			return;
		}

		protected override IEnumerator UpdateActor ()
		{
			mIsHide = true;
			UISprite _tower = sprites[0];
			_tower.GotoAndStop(0);

			GameAudioManager.PlaySound("隐形音效");
			
			while (true)
			{
				if (isActorLiving && !mIsActorPaused)
				{
					cacheRuntimeGame.isNiZongTowerEffect = true;
					
					if (mIsHide)
					{
						mProgress += (Timer.deltaTime * 2);
						
						if (mProgress > 1)
							mProgress = 1;
					}
					else
					{
						mProgress -= (Timer.deltaTime * 2);
						
						if (mProgress < 0)
							mProgress = 0;
					}
					
					// Progress moves 2 per second, so a full sweep takes half a second. For
					// example, 10 frames at progress 0.5 gives frame floor(4.5) = 4.
					int _frame = Mathf.FloorToInt((_tower.totalFrames - 1) * mProgress);
					if (_tower.currentFrame != _frame)
						_tower.GotoAndStop(_frame);
				}
				
				yield return 0;
			}
		}
		
		protected override void OnPauseState ()
		{
			base.OnPauseState ();
			
			sprites[0].GotoAndStop(0);

			mIsHide = false;
			
			cacheRuntimeGame.isNiZongTowerEffect = false;
		}
		
		protected override void OnResumeState ()
		{
			mIsHide = true;
			GameAudioManager.PlaySound("隐形音效");

			base.OnResumeState ();
		}
		
		public override void Dead ()
		{
			base.Dead ();
			
			cacheRuntimeGame.isNiZongTowerEffect = false;
		}
	}
}
