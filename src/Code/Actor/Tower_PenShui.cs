/*
 * Keeps this tower under FireProtectState and loops the gun and water sprites through a spray
 * animation driven by one shared progress value. A blocked fire attack raises the spray speed to
 * 4, and it then decays back to the default of 1. Pausing hides the water and pauses the looping
 * sound, and Dispose stops the sound.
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
	public class Tower_PenShui : Tower 
	{
		public UISprite tower;
		public UISprite[] item;
		public UISprite[] gun;
		public UISprite[] water;
		
		public int outletTotalFrames = 21;
		
		private bool m_isBlow = false;
		private float m_progress = 0f;
		private int m_forward = 0;
		
		private float m_time = 0f;
		private float m_speed = 0f;
		
		private int m_currentFrame = 0;
		
		private float m_defalutSpeed = 0f;
		
		private AudioObject m_audioObject;
		
		public override void SetColorDirect (Color color)
		{
			base.SetColorDirect (color);

			// The water takes only the tower's alpha, not the tint passed in, so it fades with the
			// tower but keeps its own colours.
			Color _waterColorDir = new Color(1f, 1f, 1f, tower.alpha);
			water[0].color = _waterColorDir;
			water[1].color = _waterColorDir;
		}
		
		public override void OnMagicAttackProtect<T>()
		{
			if (!isDead && !mIsActorPaused)
			{
				if (typeof(T) == typeof(FireProtectState))
				{
					m_speed = 4f;
				}
			}
		}

		protected override IEnumerator UpdateActor ()
		{
			m_forward = 1;
			gun[0].GotoAndStop(0);
			gun[1].GotoAndStop(0);
			if (water[0].enabled == true)
				water[0].enabled = false;
			if (water[1].enabled == true)
				water[1].enabled = false;
			
			m_speed = m_defalutSpeed = 1f;
			
			m_isBlow = true;
			m_audioObject = GameAudioManager.PlaySound("喷水层-循环");
			while (true)
			{
				if (!this.actorStatement.Contains<FireProtectState>())
					this.actorStatement.AddState<FireProtectState>(this, 10000000f);
				if (m_isBlow)
				{
					if (water[0].enabled == false)
						water[0].enabled = true;
					if (water[1].enabled == false)
						water[1].enabled = true;
					
					// At speed 1, progress goes from 0 to 1 in one second. It wraps to 0 only
					// after passing 1, so the frames run from 0 up to outletTotalFrames, for
					// example 0 to 21.
					m_progress += (m_speed * Timer.deltaTime * m_forward);
					if (m_progress > 1f)
					{
						m_progress = 0f;
					}
					
					int _frame = Mathf.RoundToInt(outletTotalFrames * m_progress);
					
					gun[0].GotoAndStop(_frame);
					gun[1].GotoAndStop(_frame);
					
					water[0].GotoAndStop(_frame);
					water[1].GotoAndStop(_frame);
					 
					if (m_speed > m_defalutSpeed)
					{
						// The speed decays by the default speed per second, so a boost to 4
						// returns to 1 after about three seconds.
						m_speed -= m_defalutSpeed * Timer.deltaTime;
						if (m_speed < m_defalutSpeed)
						{
							m_speed = m_defalutSpeed;
						}
					}
				}
				
				yield return 0;
			}
		}

		protected override void OnPauseState ()
		{
			m_isBlow = false;
			
			for (int i = 0; i < item.Length; i++)
			{
				item[i].Stop();
			}

			if (water[0].enabled == true)
				water[0].enabled = false;
			if (water[1].enabled == true)
				water[1].enabled = false;
			
			if (m_audioObject)
			{
				m_audioObject.Pause(0.2f);
			}
			
			base.OnPauseState ();
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();
			
			for (int i = 0; i < item.Length; i++)
			{
				item[i].Play();
			}
			
			m_isBlow = true;
			m_speed = m_defalutSpeed;
			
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
