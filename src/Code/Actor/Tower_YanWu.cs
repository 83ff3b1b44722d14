/*
 * Periodically releases a pooled smoke fog from the tower along two pivot points, but only while
 * the sun's fog obstacle reports that it can block the sun. Time counts only on unpaused frames.
 * Pausing swaps the tower's sprites for a frozen look and pauses the looping sound, and resuming
 * swaps them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;

namespace Code.Actor
{
	///烟雾层
	
	///每隔数秒随机生成烟雾，挡住拼图
	
	///楼层参数
	///生成间隔{}

	public class Tower_YanWu : Tower 
	{
		[ReferenceFinder]
		public Data data;
		
		public Vector2[] pivot;
		private float PARAM_SpawnInterval;
		
		private float mTime;
		
		private AudioObject m_audioObject;

		public override void UpdateConfig ()
		{
			base.UpdateConfig ();
			
			PARAM_SpawnInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.烟雾楼层.烟雾间隔").floatValue;
		}

		protected override IEnumerator UpdateActor ()
		{
			m_audioObject = GameAudioManager.PlaySound("烟雾层-循环");
			
			for (int i = 0; i < sprites.Length; i++)
			{
				UISprite _sprite = sprites[i];

				// Sprite 2 starts hidden, and every other sprite is shown.
				if (i != 2)
				{
					_sprite.gameObject.SetActive(true);
				}
				else
				{
					_sprite.gameObject.SetActive(false);
				}
			}
			
			mTime = 0f;
			
			while (true)
			{
				if (mIsActorPaused)
				{
					yield return 0;
					
					continue;
				}

				mTime += Timer.deltaTime;
				
				// If the fog cannot block the sun, mTime keeps growing, so the next fog spawns on
				// the first frame it can.
				if (mTime > PARAM_SpawnInterval && BaseGame.runtimeGame.sun.fogUnitObstacle.IsCanBlockSun())
				{
					mTime = 0f;
					
					SmokeFogActor _actor = PoolKit.ResPool("MenuElement/Game/Tower/TowerFog").SpawnMono<SmokeFogActor>();
					
					// The fog starts 0.3 units above the tower. pivot needs at least two entries,
					// given in tower-local space.
					_actor.Play(cacheTransform.position + new Vector3(0, 0.3f, 0), 
					            new Vector3[] { cacheTransform.TransformPoint(pivot[0]), cacheTransform.TransformPoint(pivot[1]) }, Color.white);
				}

				yield return 0;
			}
		}
		
		protected override void OnPauseState ()
		{
			base.OnPauseState ();

			data.freezeTower.ActiveGo();
			
			data.tower.InActiveGo();
			data.towerClock.InActiveGo();
			data.towerChimney[0].InActiveGo();
			data.towerChimney[1].InActiveGo();
			data.towerChimney[2].InActiveGo();

			if (m_audioObject)
			{
				m_audioObject.Pause(0.2f);
			}
		}
		
		protected override void OnResumeState ()
		{
			base.OnResumeState ();

			data.freezeTower.InActiveGo();

			data.tower.ActiveGo();
			data.towerClock.ActiveGo();
			data.towerChimney[0].ActiveGo();
			data.towerChimney[1].ActiveGo();
			data.towerChimney[2].ActiveGo();

			if (m_audioObject)
			{
				m_audioObject.Play(0f);
			}
		}

		public override void Dispose ()
		{
			base.Dispose ();

			if (m_audioObject)
			{
				m_audioObject.Stop(0.2f);
				m_audioObject = null;
			}
		}

		/// <summary>
		/// Marks each pivot with a small green sphere in the editor.
		/// </summary>
		public override void OnDrawGizmos ()
		{
			base.OnDrawGizmos ();
			
			for (int i = 0; i < pivot.Length; i++)
			{
				Vector3 _pivotWorld = transform.TransformPoint(pivot[i]);
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere(_pivotWorld, 0.05f);
			}
		}
		
		/// <summary>
		/// Groups the sprites swapped on pause: the freeze sprite replaces the tower body, the
		/// clock and three chimneys, so towerChimney needs at least three entries.
		/// </summary>
		[Serializable]
		public class Data
		{
			public UISprite tower;
			 public UISprite towerClock;
			public UISprite[] towerChimney;

			public UISprite freezeTower;
		}
	}
}
