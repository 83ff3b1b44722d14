/*
 * Holds every tween created for one target and advances those not owned by a timeline. Disposed
 * tweens are only marked here, because their isDestoryed turns true. They are taken out of the
 * list on the next Simulate pass.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Com.Tween.eTween
{
	/// <summary>
	/// Tween管理用クラス
	/// </summary>
	[Serializable]
	public class TweenObject
	{
		private eTween m_eTween;
		private object m_target;
		private List<Tween> m_data;
		private List<int> m_del;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="target">Tween対象</param>
		public TweenObject( object target )
		{
			m_eTween   = Singleton<eTween>.IN;
			m_target = target;
			m_data     = new List<Tween>();
			m_del      = new List<int>();
		}

		/// <summary>
		/// Tweenを保持しているかどうか
		/// </summary>
		public bool containsTween
		{
			get{ return m_data != null && m_data.Count > 0; }
		}

		/// <summary>
		/// Tween対象
		/// </summary>
		public object target
		{
			get{ return m_target; }
		}

		/// <summary>
		/// Tweenデータ
		/// </summary>
		public List<Tween> data
		{
			get{ return m_data; }
		}



		/// <summary>
		/// Tweenを追加する
		/// </summary>
		/// <param name="tween">Tween</param>
		public void AddTween( Tween tween )
		{
			m_data.Add( tween );
		}

		/// <summary>
		/// 指定した項目を変更しているTweenを破棄する
		/// </summary>
		/// <param name="property">項目名</param>
		public void DestoryTweenByProperty( string property )
		{
			for( int i = 0; i < m_data.Count; i++ )
			{
				Tween tw = m_data[i];

				if( tw.isDestoryed ) continue;

				// Matches the exact property string; disposed tweens stay in the list until
				// Simulate removes them.
				if( tw.property == property )
				{
					tw.Dispose();
				}
			}
		}

		/// <summary>
		/// アップデート
		/// </summary>
		/// <param name="time">現在時刻</param>
		public void Simulate( float time )
		{
			for( int i = 0; i < m_data.Count; i++ )
			{
				Tween tw = m_data[i];

				if( tw.isDestoryed )
				{
					m_del.Add( i );
				}
				else
				{
					// Timeline tweens are advanced by their eTimeline, not here.
					if( tw.isTimeline )
					{
						continue;
					}
					else
					{
						tw.Simulate( time );
					}
				}
			}

			//削除要素を取り除く
			if( m_del.Count > 0 )
			{
				for( int i = 0; i < m_del.Count; i++ )
				{
					// Indices were collected in ascending order and each removal shifts later
					// items left by one, so deleting [1, 3] removes 1 and then 3 - 1 = 2.
					int index = m_del[i] - i;
					m_data.RemoveAt( index );
				}

				m_del.Clear();
			}
		}

		/// <summary>
		/// 物を破棄する
		/// </summary>
		public void Dispose()
		{
			for( int i = 0; i < m_data.Count; i++ )
			{
				Tween tw = m_data[i];

				if( tw.isDestoryed ) continue;

				//timelineに属しているなら破棄しない
				if( ! tw.isTimeline )
				{
					tw.Dispose();
				}
			}
		}
	}
}
