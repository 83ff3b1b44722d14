/*
 * Drains the player's mana for as long as this tower lives and is unpaused. Every absorb interval
 * it flashes a light sprite and plays a sound, and when it dies it refunds a fixed amount of mana.
 * UpdateConfig must run before the update routine, because the rate and interval it reads are used
 * on every frame. Pausing removes the drain, and the next live frame registers it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Game.State;
using Com.Motion;
using Com.Motion.LeapLibrary;
using Com.Data.Database;

namespace Code.Actor
{
	public class Tower_Moli : Tower
	{
		///楼层参数
		///魔法吸收速率
		private float PARAM_AbsorbValue; 

		///吸收魔力间隔
		private float PARAM_AbsorbInterval;

		///魔法回馈
		private float PARAM_MagicFeedback;

		private float mTime = 0f;
		
		public Tower_Moli() {}

		public override void UpdateConfig ()
		{
			base.UpdateConfig ();

			PARAM_AbsorbValue = DataLibrary.IN.FindParam("楼层.魔力楼层.魔法吸收").floatValue; 
			
			PARAM_AbsorbInterval = DataLibrary.IN.FindParam("楼层.魔力楼层.吸收间隔").floatValue;
			PARAM_MagicFeedback = DataLibrary.IN.FindParam("楼层.魔力楼层.魔法回馈").floatValue;
		}

		protected override IEnumerator UpdateActor ()
		{
			mTime = 0f;
			
			this.sprites[0].GotoAndPlay(0);
			
			UISprite _lighting = sprites[1];
			
			while (true)
			{
				if (!mIsActorPaused && isActorLiving)
				{
					// The rate is the absorb value spread over the interval and then negated. For
					// example, 10 per 3 seconds gives -round(3.33) = -3. The call repeats on every
					// live frame with this tower as the key.
					cacheGameManager.player.manaConsumer.AddConsumer(this, -Mathf.RoundToInt(PARAM_AbsorbValue / PARAM_AbsorbInterval));
                    NRuntimeMessage.SendMessageOrContinue(null, NRuntimeMessage.MessageType.LosingMana, 0.5f);

					mTime += Timer.deltaTime;
					if (mTime >= PARAM_AbsorbInterval)
					{
						mTime = 0f;

						_lighting.enabled = true;
						_lighting.alpha = 1f;
						_lighting.GotoAndPlay(0);
						GameAudioManager.PlaySound("魔力层吸魔法声");
					}

					if (_lighting.enabled)
					{
						// The fade follows the animation's progress: at p = 0 the alpha is
						// mGhostAlpha, and at p = 1 it reaches 0.
						float _p = _lighting.time / _lighting.length;
						_lighting.alpha = Com.Motion.LeapLibrary.Ease.InExpo(1f, 0f, _p) * mGhostAlpha;
					}
				}

				yield return 0;
			}
		}

		public override void Dead ()
		{
			GameAudioManager.PlaySound("加魔法");

			cacheGameManager.player.manaConsumer.Kill(this);
			
			PowerRecoveryHelper _helper = PoolKit.ResPool("StrikeEffect/魔法值上升").SpawnMono<PowerRecoveryHelper>();
			Singleton<GameManager>.IN.player.IncreaseMana(PARAM_MagicFeedback);
			
			_helper.Play(this.cacheTransform.position);
			
			base.Dead ();
		}

		protected override void OnPauseState ()
		{
			base.OnPauseState ();
			
			cacheGameManager.player.manaConsumer.Kill(this);
			
			this.sprites[0].GotoAndStop(0);
			this.sprites[1].enabled = false;
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();
			
			this.sprites[0].GotoAndPlay(0);
		}
	}
}
