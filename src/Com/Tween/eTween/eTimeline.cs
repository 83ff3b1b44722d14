/*
 * Plays a group of tweens against its own clock. Append adds tweens, marks them as owned and grows
 * length to the furthest offset plus duration. On each playing frame, Simulate applies the wrap
 * mode to the clock and puts every tween into its start, eased or end state for that time. It then
 * advances the clock by the shared TweenTime delta times speed. Initialize must run before use,
 * which eTween.NewTimeline does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Com.Tween.eTween
{
	/// <summary>
	/// タイムライン機能で操作されるTween群を格納する構造体
	/// </summary>
	[Serializable]
	public class eTimeline
	{
		// プロパティの値を格納するクラス
		private class PropertyValue
		{
			public object target;
			public string property;
			public PropertyFilter filter;
			public float[] val;

			public void Dispose()
			{
				target = null;
				property = null;
				filter = null;
				val = null;
			}
		}

		private bool m_isPlaying;
		private float m_time;
		private TweenTime m_tweenTime;
		private float m_length;
		private float m_speed;
		private WrapMode m_wrap;

		[SerializeField]
		private List<Tween> m_data;
		private List<PropertyValue> m_propertyValue;

		/// <summary>
		/// 再生中かどうか
		/// </summary>
		/// <value>再生中ならtrueを戻す</value>
		public bool isPlaying
		{
			get{ return m_isPlaying; }
		}

		/// <summary>
		/// 再生時間
		/// </summary>
		/// <value>再生時間を戻す</value>
		public float length
		{
			get{ return m_length; }
		}

		/// <summary>
		/// 動作
		/// </summary>
		/// <value>終端に達した際のラップモード</value>
		public WrapMode wrap
		{
			set{ m_wrap = value; }
			get{ return m_wrap; }
		}

		/// <summary>
		/// 速度
		/// </summary>
		/// <value>倍速で動作させる</value>
		public float speed
		{
			set{ m_speed = value; }
			get{ return m_speed; }
		}

		/// <summary>
		/// タイムライン上の位置
		/// </summary>
		/// <value>タイムライン上の位置</value>
		public float time
		{
			get{ return m_time; }
		}

		/// <summary>
		/// Always false, so eTween.Update never removes a timeline from its list.
		/// </summary>
		public bool isDestoryed
		{
			get{ return false; }
		}

		public void Initialize()
		{
			m_data = new List<Tween>();
			m_tweenTime = Singleton<eTween>.IN.time;
			m_wrap = WrapMode.Default;
			m_isPlaying = true;
			m_speed = 1.0f;
			m_propertyValue = new List<PropertyValue>();
		}

		/// <summary>
		/// アップデート
		/// </summary>
		public void Simulate()
		{
			switch( m_wrap )
			{
				case WrapMode.Loop :
					if( m_time > m_length )
					{
						m_time = 0f;
					}
					else if( m_time < 0f )
					{
						m_time = m_length;
					}
					break;

				case WrapMode.PingPong :
					// PingPong: length 10, speed 1 and time 10.2 clamp to 10 and turn speed to -1;
					// at 0 it turns positive again.
					if( m_time > m_length )
					{
						m_time = m_length;
						m_speed = m_speed < 0 ? m_speed : -m_speed;
					}
					else if( m_time < 0 )
					{
						m_time = 0f;
						m_speed = m_speed < 0 ? -m_speed : m_speed;
					}
					break;

				case WrapMode.ClampForever :
					if( m_time > m_length )
					{
						m_time = m_length;
						m_speed = m_speed < 0 ? -m_speed : m_speed;
					}
					else if( m_time < 0  )
					{
						m_time = 0f;
						m_speed = m_speed < 0 ? m_speed : -m_speed;
					}
					break;

				default :
					// Any other mode rewinds to 0 and stops once past the end.
					if( m_time > m_length )
					{
						m_time = 0f;
						m_isPlaying = false;
					}
					break;
			}

			// Applies the wrapped time before advancing it, so the pose shown is for the time at
			// the start of the frame.
			Simulate( m_time );

			//時間を計測する
			m_time += m_tweenTime.deltaTime * m_speed;
		}

		private void Simulate( float time )
		{
			for( int i = 0; i < m_data.Count; i++ )
			{
				Tween tw = m_data[i];
				float st = tw.offset;
				float dt = tw.duration;
				float et = st + dt;

				// Tweens before their offset are held at their start values and those past their
				// end at their end values, every frame; since Sort orders by offset,
				// later-starting tweens write last and win on a shared property.
				if( time <= st )
				{
					tw.SimulateStartState();
				}
				else if( time >= et )
				{
					tw.SimulateEndState();
				}
				else
				{
					tw.Simulate( time );
				}
			}
		}

		private void Sort()
		{
			m_data.Sort( (Tween x, Tween y) => {
				return x.offset.CompareTo(y.offset);
			});
		}

		/// <summary>
		/// 末尾に連結
		/// </summary>
		/// <param name="tween">Tween</param>
		public void Append( params Tween[] tween )
		{
			float length = this.m_length;

			for( int i = 0; i < tween.Length; i++ )
			{
				Tween tw = tween[i];
				float length2 = tw.length;

				// length never shrinks: tweens with offsets 2 and 6, both lasting 3, give 9.
				length = Mathf.Max( length2, length );
				m_data.Add( tw );
				tween[i].Timeline( this );
			}

			this.m_length = length;

			Sort();
		}

		/// <summary>
		/// 指定した時刻へ移動して再生を開始
		/// </summary>
		public void GotoAndPlay( float time )
		{
			m_time = time;
			m_isPlaying = true;
		}

		/// <summary>
		/// 指定した時刻へ移動して再生を停止
		/// </summary>
		public void GotoAndStop( float time )
		{
			m_time = time;
			// Applies the pose at once, because eTween.Update skips timelines that are not
			// playing.
			Simulate( m_time );
			m_isPlaying = false;
		}
	}
}
