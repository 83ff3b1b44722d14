using UnityEngine;

namespace Com.Tween.eTween
{
	/// <summary>
	/// Tween時間管理クラス
	/// </summary>
	public class TweenTime
	{
		// 最後に時刻をUPDATEした実時刻
		private float m_appTime;
		// 現在時刻
		private float m_time;
		// 最後に時刻をUPDATEしたときからの実経過時間
		private float m_appDeltaTime;
		// 最後に時刻をUPDATEしたときからの時刻
		private float m_deltaTime;
		// タイムスケール
		private float m_timeScale;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TweenTime()
		{
			m_timeScale = 1.0f;
		}

		/// <summary>
		/// 最後に時刻をUPDATEした実時刻
		/// </summary>
		/// <value>最後に時刻をUPDATEした実時刻を戻す</value>
		public float appTime
		{
			get{ return m_appTime; }
		}

		/// <summary>
		/// 最後に時刻をUPDATEしたときからの実経過時間
		/// </summary>
		/// <value>最後に時刻をUPDATEしたときからの実経過時間を戻す</value>
		public float appDeltaTime
		{
			get{ return m_appDeltaTime; }
		}
		/// <summary>
		/// 現在の時刻
		/// </summary>
		/// <value>現在の時刻を戻す</value>
		public float time
		{
			get{ return m_time; }
		}
		/// <summary>
		/// 最後に時刻をUPDATEしたときからの経過時間
		/// </summary>
		/// <value>最後に時刻をUPDATEしたときからの経過時間を戻す</value>
		public float deltaTime
		{
			get{ return m_deltaTime; }
		}
		/// <summary>
		/// 時刻の流れる速さのスケール
		/// </summary>
		/// <value>時刻の流れる速さのスケールを戻す</value>
		public float timeScale
		{
			set{ m_timeScale = value; }
			get{ return m_timeScale; }
		}

		/// <summary>
		/// 時刻をUPDATEする
		/// </summary>
		public void Update()
		{
			// On the first update the clock is seeded so the first delta is zero rather than the
			// whole time since startup. A later realtime value of exactly 0 would also reseed it.
			if( m_appTime == 0.0f )
			{
				m_appTime = Timer.realtimeSinceStartup;
			}

			m_appDeltaTime = Timer.realtimeSinceStartup - m_appTime;

			m_appTime = Timer.realtimeSinceStartup;
			// With a timeScale of 0.5, a 0.02 s real frame advances tween time by 0.01.
			m_deltaTime = m_appDeltaTime * m_timeScale;
			m_time  += m_deltaTime;
		}
	}
}
