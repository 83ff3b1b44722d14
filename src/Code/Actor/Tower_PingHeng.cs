/*
 * Fires the two balance guns on a shared timer read from the parameter table, while the tower is
 * alive, unpaused and not dying. UpdateConfig creates the timer on its first call and must run
 * before the update routine, which calls the timer every frame. gunHelper needs at least two
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Data.Database;

namespace Code.Actor
{
	///平衡层
	
	///每隔数秒打出相同的平衡子弹
	
	///楼层参数
	///攻击间隔{参数表}
	
	public class Tower_PingHeng : Tower
	{
		public BalanceGunHelper[] gunHelper;
		
		private float PARAM_HitInterval;
		
		private ActorHitInterval m_hitInterval;

		public override void UpdateConfig ()
		{
			base.UpdateConfig ();
			
			PARAM_HitInterval = DataLibrary.IN.FindParam("楼层.平衡楼层.攻击间隔").floatValue;
			
			if (m_hitInterval == null)
			{
				// Each gun's UpdateGun becomes one of the timer's two actions. Later config
				// updates only change the interval.
				m_hitInterval = new ActorHitInterval(new ActorHitInterval.HitActionDelegate(gunHelper[0].UpdateGun),
				                                     new ActorHitInterval.HitActionDelegate(gunHelper[1].UpdateGun));
			}
			
			m_hitInterval.UpdateConfig(PARAM_HitInterval);			
		}
		
		protected override IEnumerator UpdateActor ()
		{
			for (int i = 0; i < gunHelper.Length; i++)
			{
				gunHelper[i].Play();
			}

			while (true)
			{
				if (!mIsActorPaused && isLiving && !mActorDead.isDeading)
				{
					m_hitInterval.Update();
				}
					
				yield return 0;
			}
		}
		
		protected override void OnPauseState ()
		{
			base.OnPauseState ();

			gunHelper[0].isPause = true;
			gunHelper[1].isPause = true;
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();

			gunHelper[0].isPause = false;
			gunHelper[1].isPause = false;
		}
	}
}
