/*
 * Makes the tower immune to freezing spells and keeps it under IceProtectState. It animates a fire
 * sprite whose speed jumps to 2 when an ice attack is blocked and then eases back to 1. The item
 * sprites, the fire and the looping sound stop or pause with the tower and restart on resume, and
 * Dispose stops the sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Com.Game;
using Com.Game.State;
using Com.Data.Database;

namespace Code.Actor
{
	///温暖层
	
	///防护冰冻魔法，受冰冻攻击时火球加速
		
	public class Tower_WenNuan : Tower 
	{
		public UISprite tower;
		public UISprite[] item;

		public UISprite fire;
		
		private AudioObject m_audioObject;

		public override bool isCanFreezeBySpell {
			get {
				return false;
			}
		}
		
		public override void OnMagicAttackProtect<T>()
		{
			if (!isDead && !mIsActorPaused)
			{
				if (typeof(T) == typeof(IceProtectState))
				{
					fire.speed = 2f;
				}
			}
		}
		
		protected override IEnumerator UpdateActor ()
		{
			this.tower.enabled = true;
			
			ShowAll();
			
			for (int i = 0;i < item.Length; i++)
				item[i].Play();
			
			this.fire.enabled = true;
			
			m_audioObject = GameAudioManager.PlaySound("温暖层（球）");
			
			while (true)
			{
				if (!this.actorStatement.Contains<IceProtectState>())
					this.actorStatement.AddState<IceProtectState>(this, 10000000f);

				// The speed falls by 1 per second, so the boost from 2 back to 1 takes one second.
				// The clamp keeps it from going below normal.
				if (fire.speed >= 1f)
				{
					fire.speed -= Timer.deltaTime;
					
					if (fire.speed < 1f)
						fire.speed = 1f;
				}
				
				yield return 0;
			}
		}

		protected override void OnPauseState ()
		{
			base.OnPauseState ();
			
			for (int i = 0;i < item.Length; i++)
				item[i].Stop();
			
			this.fire.enabled = false;

			if (m_audioObject)
			{
				m_audioObject.Pause(0.2f);
			}
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();
			
			for (int i = 0;i < item.Length; i++)
				item[i].Play();
			
			
			this.fire.enabled = true;

			if (m_audioObject)
			{
				m_audioObject.Play(0f);
			}
		}

		public override void Dispose ()
		{
			if (m_audioObject)
			{
				m_audioObject.Stop(0.2f);
				m_audioObject = null;
			}

			base.Dispose ();
		}
	}
}
