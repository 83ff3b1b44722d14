/*
 * Animates one named property of one target between two sets of float values. ParsePropertyValue
 * turns start and end into float arrays through the PropertyFilter, reading one side from the
 * target itself for To and From. Simulate eases between them by time and writes the result back
 * with filter.Return. A standalone tween is driven by TweenObject and disposes itself after its
 * end; once Timeline has attached an eTimeline, that timeline drives it and Simulate never
 * completes or disposes it.
 */
using UnityEngine;
using System;

namespace Com.Tween.eTween
{
	[Serializable]
	public class Tween
	{
		// タイムラインオブジェクト
		// タイムライン構造体に格納していないTweenを動かすためのクラス

		private string m_name;
		private TweenType m_type;
		private object m_target;
		private string m_property;

		// Tween開始時刻
		private float m_startTime;
		// オフセット
		private float m_offset;
		// Tween期間
		private float m_duration;

		// 開始・終了パラメータ
		private object m_startParam;
		private object m_endParam;

		// 開始・終了の変移値
		[SerializeField]
		private float[] m_startValue;
		[SerializeField]
		private float[] m_endValue;

		// Tween結果算出
		[SerializeField]
		private float[] m_output;

		// ease関数
		private Ease.Easing m_ease;

		// 変数フィルター
		private PropertyFilter m_filter;

		// 再生中フラグ
		private bool m_isPlaying;

		// 前Tween
		private Tween m_previousTween;
		// 次Tween
		private Tween m_nextTween;

		// タイムライン
		private eTimeline m_timeline;

		// 完了通知デリゲート
		private Action<Tween> OnComplete;

		/// <summary>
		/// Tween構造体を生成
		/// </summary>
		/// <param name="type">Tweenの種類</param>
		/// <param name="target">Tween対象</param>
		/// <param name="property">パラメータ名</param>
		/// <param name="filter">パラメータの分析を行うフィルター</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始パラメータ</param>
		/// <param name="endParam">終了パラメータ</param>
		/// <param name="ease">イージングタイプ</param>
		/// <param name="offset">オフセット</param>
		public Tween( TweenType type, object target, string property, PropertyFilter filter ,float duration, object startParam, object endParam, Ease.Easing ease, float offset )
		{
			m_type = type;
			m_target = target;
			m_property = property;
			m_filter = filter;

			m_offset = offset;
			m_duration = duration;

			m_startParam = startParam;
			m_endParam = endParam;

			m_ease = ease;

			// Arrays stay null so that the first play parses the values; the start time is set
			// afterwards through startTime.
			m_startValue = null;
			m_endValue = null;
			m_output = null;

			m_isPlaying = false;
		}

		#region properry

		/// <summary>
		/// Tween名
		/// </summary>
		public string name
		{
			set{ m_name = value; }
			get{ return m_name; }
		}

		/// <summary>
		/// Tweenの種類
		/// </summary>
		public TweenType type
		{
			get{ return m_type; }
		}

		/// <summary>
		/// Tween対象
		/// </summary>
		public object target
		{
			get{ return m_target; }
		}

		/// <summary>
		/// タイムライン管理されたTweenかどうか
		/// </summary>
		public bool isTimeline
		{
			get{ return m_timeline != null; }
		}

		/// <summary>
		/// 対象が破棄されたかどうか
		/// </summary>
		public bool isDestoryed
		{
			// True after Dispose, which nulls m_target, and also when a Unity object target was
			// destroyed, because Unity's overloaded == treats a destroyed object as null.
			// TweenObject.Simulate drops tweens for which this holds.
			get{ return m_target == null || ( m_target is UnityEngine.Object && (UnityEngine.Object)m_target == null ); }
		}

		/// <summary>
		/// パラメータ名
		/// </summary>
		public string property
		{
			get{ return m_property; }
		}

		/// <summary>
		/// Tweenの開始時刻を設定
		/// </summary>
		public float startTime
		{
			set{ m_startTime = value; }
		}

		/// <summary>
		/// オフセット
		/// </summary>
		public float offset
		{
			set{ m_offset = value; }
			get{ return m_offset; }
		}

		/// <summary>
		/// 期間
		/// </summary>
		public float duration
		{
			set{ m_duration = value; }
			get{ return m_duration; }
		}

		/// <summary>
		/// 再生時間
		/// </summary>
		public float length
		{
			// Read by eTimeline.Append to extend the timeline; offset 2 and duration 3 give 5.
			get{ return m_offset + m_duration; }
		}

		/// <summary>
		/// フィルター
		/// </summary>
		public PropertyFilter filter
		{
			get{ return m_filter; }
		}
		#endregion

		#region method

		/// <summary>
		/// プロパティの値を変換
		/// </summary>
		public void ParsePropertyValue()
		{
			// Parsing runs only once per tween, so a To tween captures the target's value when it
			// first plays, not when it was created.
			if( m_output == null )
			{
				switch( m_type )
				{
				case TweenType.Move :
					m_startValue = m_filter.Parse( m_property, m_startParam );
					m_endValue = m_filter.Parse( m_property, m_endParam );
					break;
				case TweenType.To :
					m_startValue = m_filter.Parse( m_target, m_property );
					m_endValue = m_filter.Parse( m_property, m_endParam );
					break;
				case TweenType.From :
					m_startValue = m_filter.Parse( m_property, m_startParam );
					m_endValue = m_filter.Parse( m_target, m_property );
					break;
				}

				m_output = new float[m_startValue.Length];
			}
		}

		/// <summary>
		/// アップデート
		/// </summary>
		/// <param name="time">現在時刻</param>
		public void Simulate( float time )
		{
			// The play window is absolute: startTime 10, offset 2 and duration 3 give st 12 and et
			// 15.
			float st = m_startTime + m_offset;
			float et = st + m_duration;

			if( time >= st && time <= et )
			{
				m_isPlaying = true;

				//開始と終了の値や詳細を取得
				ParsePropertyValue();

				// Normalised progress from 0 to 1; at time 13.5 in that example t is 0.5.
				float t = (time - st) / m_duration;

				for( int i = 0; i < m_startValue.Length; i++ )
				{
					m_output[i] = m_ease( m_startValue[i], m_endValue[i], t );
				}

				m_filter.Return( m_target, m_property, m_output );
			}
			else if( m_isPlaying || ( time > et && m_timeline == null ) )
			{
				// Reached once just after leaving the window, or on every call past the end for a
				// standalone tween; m_isPlaying being true means the arrays were already parsed.
				m_isPlaying = false;

				if( time > et )
				{
					// Writes the exact end value with t at 1, so a frame that skips past et still
					// lands on the final value.
					ParsePropertyValue();
					for( int i = 0; i < m_startValue.Length; i++ )
					{
						m_output[i] = m_ease( m_startValue[i], m_endValue[i], 1.0f );
					}
					m_filter.Return( m_target, m_property, m_output );

					// Completion and disposal apply only to standalone tweens; after Dispose,
					// isDestoryed is true and TweenObject drops the tween on its next pass.
					if( m_timeline == null )
					{
						if( OnComplete != null) OnComplete( this );
					}

					if( m_timeline == null )
					{
						Dispose();
					}
				}
				else if( time < st )
				{
					//変形させたパラメータを返す
					for( int i = 0; i < m_startValue.Length; i++ )
					{
						m_output[i] = m_ease( m_startValue[i], m_endValue[i], 0.0f );
					}
					m_filter.Return( m_target, m_property, m_output );
				}
			}
		}

		/// <summary>
		/// Writes the parsed start values as they are, without easing; eTimeline uses this before
		/// the tween's offset and SimulateEndState after its end.
		/// </summary>
		public void SimulateStartState()
		{
			ParsePropertyValue();
			m_filter.Return( m_target, m_property, m_startValue );
		}

		public void SimulateEndState()
		{
			ParsePropertyValue();
			m_filter.Return( m_target, m_property, m_endValue );
		}

		/// <summary>
		/// 破棄する
		/// </summary>
		public void Dispose()
		{
			m_target = null;
			m_property = null;

			m_startParam = null;
			m_endParam = null;
			m_startValue = null;
			m_endValue = null;
			m_output = null;

			m_ease = null;

			m_filter.Dispose();
			m_filter = null;

			m_timeline = null;
			OnComplete = null;
		}

		/// <summary>
		/// Once set, isTimeline is true: TweenObject skips this tween, and Simulate neither fires
		/// OnComplete nor disposes it.
		/// </summary>
		public void Timeline( eTimeline timeline )
		{
			m_timeline = timeline;
		}
		#endregion

		#region event

		public Tween AddEvent( TweenEvent evt, Action<Tween> evtHandle )
		{
			switch( evt )
			{
			case TweenEvent.Complete :
				// Removing first keeps the same handler from being registered twice; both event
				// methods return this so calls can be chained.
				this.OnComplete -= evtHandle;
				this.OnComplete += evtHandle;
				break;
			}

			return this;
		}

		public Tween RemoveEvent( TweenEvent evt, Action<Tween> evtHandle )
		{
			switch( evt )
			{
			case TweenEvent.Complete :
				this.OnComplete -= evtHandle;
				break;
			}

			return this;
		}
		#endregion
	}
}
