/*
 * Keeps the tower under LightingProtectState and plays a one-shot lightning sprite whenever a
 * lightning attack is blocked. The update routine hides the sprite once its clip has run its full
 * length. Pausing hides it at once and stops the eye animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Com.Game;
using Com.Game.State;

namespace Code.Actor
{
	///引雷层
	
	///楼层效果描述：
	///防护闪电魔法，受闪电攻击时播放引雷效果
	
	public class Tower_YinLei : Tower 
	{
		public UISprite tower;
		public UISprite eye;
		
		public UISprite lighting;

		public override void OnMagicAttackProtect<T>()
		{
			if (!isDead && !mIsActorPaused)
			{
				if (typeof(T) == typeof(LightingProtectState))
				{
					lighting.enabled = true;
					lighting.wrap = WrapMode.ClampForever;
					lighting.GotoAndPlay(0);
				}
			}
		}

		protected override IEnumerator UpdateActor ()
		{
			this.eye.Play();
			
			this.lighting.enabled = false;
			
			while (true)
			{
				if (!this.actorStatement.Contains<LightingProtectState>())
					this.actorStatement.AddState<LightingProtectState>(this, 10000000f);

				// The sprite stays enabled after playing until this check sees its time reach the
				// clip length.
				if (this.lighting.enabled && lighting.time >= lighting.length)
				{
					this.lighting.enabled = false;
				}

				yield return 0;
			}
		}

		protected override void OnPauseState ()
		{
			base.OnPauseState ();
			
			eye.GotoAndStop(0);

			this.lighting.enabled = false;
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();
			
			eye.Play();
		}
	}
}
