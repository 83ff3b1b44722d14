/*
 * Runs a two-gun rocket tower. UpdateConfig loads the damage, interval, speed and radius params,
 * pushes them to both guns, and sets up an ActorHitInterval that calls each gun's UpdateGun. The
 * coroutine ticks that interval only while the tower is unpaused, living and not dying.
 */
namespace Code.Actor
{
	using Com.Data.Database;
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// 导弹楼层
	/// </summary>
	public class Tower_DaoDan : Tower
	{
		public RocketTowerGunHelper[] Gun;

		float PARAM_BombInterval;

		float PARAM_BombDamage;

		float PARAM_RocketSpeed;

		float PARAM_touchSize;

		float PARAM_BombSize;

		ActorHitInterval m_hitInterval;

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			DLParam param = DataLibrary.IN.FindParam("楼层.导弹楼层.爆炸伤害");
			PARAM_BombDamage = param.floatValue;
			param = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.攻击间隔");
			PARAM_BombInterval = param.floatValue;
			param = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.导弹飞行速度");
			PARAM_RocketSpeed = param.floatValue;
			param = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.碰撞半径");
			PARAM_touchSize = param.floatValue;
			param = Com.Data.Database.DataLibrary.IN.FindParam("楼层.导弹楼层.爆炸半径");
			PARAM_BombSize = param.floatValue;
			if (m_hitInterval == null)
			{
				// Created once with the callbacks of both guns; later config reloads only change
				// its interval. Gun needs at least two entries.
				m_hitInterval = new ActorHitInterval(Gun[0].UpdateGun, Gun[1].UpdateGun);
			}
			m_hitInterval.UpdateConfig(PARAM_BombInterval);
			Gun[0].UpdateConfig(PARAM_BombDamage, PARAM_RocketSpeed, PARAM_touchSize, PARAM_BombSize);
			Gun[1].UpdateConfig(PARAM_BombDamage, PARAM_RocketSpeed, PARAM_touchSize, PARAM_BombSize);
		}

		public override void Active()
		{
			base.Active(); 
			for (int i = 0; i < Gun.Length; i++)
			{
				Gun[i].Play();
			}
		}

		protected override IEnumerator UpdateActor()
		{
			while (true)
			{
				if (!mIsActorPaused && isLiving && !mActorDead.isDeading)
				{
					m_hitInterval.Update();
				}
				yield return 0;
			}
		}

		public override void Dead()
		{
			for (int i = 0; i < Gun.Length; i++)
			{
				Gun[i].Stop();
			}
			base.Dead();
		}

		/// <summary>
		/// Pause and resume reach only Gun[0] and Gun[1], while Active and Dead walk the whole
		/// array.
		/// </summary>
		protected override void OnPauseState()
		{
			base.OnPauseState();
			Gun[0].Pause();
			Gun[1].Pause();
		}

		protected override void OnResumeState()
		{
			base.OnResumeState();
			Gun[0].Resume();
			Gun[1].Resume();
		}
	}
}
