/*
 * Sends birds from the tower's two guns against certain magic on the field, one bird per target.
 * On its first call, UpdateConfig builds a hit timer with randomMode off over two actions: finding
 * a QiuXingLei magic and finding a floating crystal. The update routine runs this timer on every
 * unpaused frame. Each finder scans the hitable magic, skips targets that a bird in
 * BirdActor.birds already holds, and spawns a pooled bird for the first free one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Game.State;
using Com.Data.Database;

namespace Code.Actor
{
	public class Tower_XunNiao : Tower 
	{
		public UISprite[] guns;
		
		private float PARAM_HitInterval;
		
		private float PARAM_DianWangDamage;
		
		private ActorHitInterval m_hitInterval;

		public override void UpdateConfig ()
		{
			base.UpdateConfig ();
			
			PARAM_HitInterval = DataLibrary.IN.FindParam("楼层.驯鸟楼层.攻击间隔").floatValue;
			
			PARAM_DianWangDamage = DataLibrary.IN.FindParam("楼层.驯鸟楼层.电网伤害").floatValue;

			if (m_hitInterval == null)
			{
				m_hitInterval = new ActorHitInterval(new ActorHitInterval.HitActionDelegate(FindQiuXingLeiMagic),
				                                     new ActorHitInterval.HitActionDelegate(FindCrystalActor));
				m_hitInterval.randomMode = false;
			}
			
			m_hitInterval.UpdateConfig(PARAM_HitInterval);
		}
		
		protected override IEnumerator UpdateActor ()
		{
			guns[0].GotoAndStop(0);
			guns[1].GotoAndStop(0);
			
			while (true)
			{
				if (!mIsActorPaused)
				{
					m_hitInterval.Update();
				}
				
				yield return 0;
			}
		}
		
		private void SpawnBird(bool isLeft, MagicActor _magicActor, BirdActor.BirdType type)
		{
			// Picks one of four bird prefabs, numbered 0 to 3. The bird receives the damage
			// parameter and the gun on its side as its launch point.
			int _num = UnityEngine.Random.Range(0, 4);
			
			string _res = "MenuElement/Game/Tower/楼层_驯鸟楼层_小鸟" + _num;
			
			BirdActor _actor = PoolKit.ResPool(_res).SpawnMono<BirdActor>();
			_actor.Enter(isLeft, type, _magicActor, PARAM_DianWangDamage, isLeft ? guns[0] : guns[1]);
			
			GameAudioManager.PlaySound("驯鸟层-发射");
		}
		
		public bool FindDianWangMagic(bool isReady)
		{
			// A call that is not ready returns false without scanning.
			if (!isReady)
				return false;
			
			bool _has = false;
			
			cacheMagicInfo.DoAllHitable(delegate(MagicActor m)
	        {
				// Only the target is matched here, and the side is chosen at random, so a shield
				// holds at most one listed bird at a time.
				if (m is MagicActor_L_DianWangHuDun)
				{
					MagicActor_L_DianWangHuDun _dianWang = m as MagicActor_L_DianWangHuDun;
					
					if (BirdActor.birds.FindIndex(delegate(BirdActor o) 
					{
						return o.target == _dianWang;
					} ) == -1)
					{
						SpawnBird(UnityEngine.Random.value > 0.5f, _dianWang, BirdActor.BirdType.DianWangHuDun);
						
						_has = true;

						return true;
					}
				}

				return false;
			});

			// The result tells the timer whether a bird was spawned on this call.
			return _has;
		}
		
		public bool FindQiuXingLeiMagic(bool isReady)
		{
			if (!isReady)
				return false;
			
			bool _hit = false;
			
			cacheMagicInfo.DoAllHitable(delegate(MagicActor m)
			{
				if (m is MagicActor_L_QiuXingLei)
				{
					MagicActor_L_QiuXingLei _qiuXingLei = m as MagicActor_L_QiuXingLei;
					
					// The side comes from the target's x position: zero and below count as left.
					bool isLeft = (_qiuXingLei.cacheTransform.position.x <= 0);
					// The match includes the side, so a target that crosses x = 0 can draw a
					// second bird.
					if (BirdActor.birds.FindIndex(delegate(BirdActor o) 
					{
						return o.isLeft == isLeft && o.target == _qiuXingLei;
					} ) == -1)
					{
						SpawnBird(isLeft, _qiuXingLei, BirdActor.BirdType.QiuXingLei);
						
						_hit = true;
						
						return true;
					}
				}
				
				return false;
			});
			
			return _hit;
		}
		
		public bool FindCrystalActor(bool isReady)
		{
			if (!isReady)
				return false;
			
			bool _has = false;
			
			cacheMagicInfo.DoAllHitable(delegate(MagicActor m)
	        {
				if (m is MagicActor_Wind_FloatingCrystal)
				{
					MagicActor_Wind_FloatingCrystal _crystal = m as MagicActor_Wind_FloatingCrystal;
					
					bool isLeft = (_crystal.cacheTransform.position.x <= 0);
					
					if (BirdActor.birds.FindIndex(delegate(BirdActor o) 
					{
						return o.isLeft == isLeft && o.target == _crystal;
					} ) == -1)
					{
						SpawnBird(isLeft, _crystal, BirdActor.BirdType.CrystalActor);
						
						_has = true;

						return true;
					}
				}

				return false;
			});
			
			return _has;
		}
		
		protected override void OnPauseState ()
		{
			base.OnPauseState ();
			
			// Pausing resets sprites 0, 1 and 2 to frame 0, but resuming restarts only sprite 1.
			sprites[0].GotoAndStop(0);
			sprites[2].GotoAndStop(0);

			sprites[1].GotoAndStop(0);
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();
			
			sprites[1].Play();
		}
	}
}
