/*
 * Calls the shared UFO each time this tower has counted past the call duration, and shows the
 * remaining time through the countdown controller on every frame. Counting happens only while the
 * tower is living, unpaused and not dying, and while no UFO is playing. Because every such tower
 * checks the same UFO helper, one UFO run holds all of them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Data.Database;

namespace Code.Actor
{
	///信号层
	///
	///每隔一段时间，召唤一次飞碟
	///
	///楼层参数
	///召唤时间{参数表}

	public class Tower_XinHao : Tower
	{
		private float PARAM_CallDuration;
		
		private float mTime;

		private AudioObject m_audioObject;

		public override void UpdateConfig ()
		{
			base.UpdateConfig ();
			
			PARAM_CallDuration = DataLibrary.IN.FindParam("楼层.信号楼层.召唤时间").floatValue;
		}

		public override void Active ()
		{
			mTime = 0f;

			base.Active ();
		}

		protected override IEnumerator UpdateActor ()
		{
			mTime = 0f;
			
			while (true)
			{
				if (!Singleton<GameObjectReference>.IN.ufoHelper.isPlaying && !mIsActorPaused && !this.mActorDead.isDeading && this.isLiving)
				{
					// The looping sound starts on the first counting frame and is reused after
					// that. Pause and resume only pause and replay it.
					if (!m_audioObject)
					{
						m_audioObject = GameAudioManager.PlaySound("信号层-循环");
					}

					mTime += Timer.deltaTime;
					if (mTime > PARAM_CallDuration)
					{
						mTime = 0f;

						Singleton<GameObjectReference>.IN.ufoHelper.Play();
					}
				}

				// For example, with a duration of 10 and 7 seconds counted, 3 is shown.
				timeCountController.UpdateTimeCount(this, PARAM_CallDuration - mTime);

				yield return 0;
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

		protected override void OnPauseState ()
		{
			if (m_audioObject)
			{
				m_audioObject.Pause(0.2f);
			}

			base.OnPauseState ();
		}

		protected override void OnResumeState ()
		{
			if (m_audioObject)
			{
				m_audioObject.Play(0f);
			}

			base.OnResumeState ();
		}

		public override void PushOut (bool isLeft)
		{
			base.PushOut(isLeft);

			timeCountController = null;
		}
	}
}
