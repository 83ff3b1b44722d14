/*
 * Central registry and clock for all tweens, reached through Singleton<eTween>.IN. The static
 * Move, To and From overloads build a Tween with a new filter of type T, file it under a
 * TweenObject keyed by the target, and return it. NewTimeline creates and registers an eTimeline.
 * Each Update advances the shared TweenTime and simulates every TweenObject with the new time. It
 * then advances every playing timeline and removes those reporting isDestoryed.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Com.Tween.eTween
{
	/// <summary>
	/// Tweenのベースクラス
	/// 静的に扱うため、Singletonクラスから継承している
	/// </summary>
	public class eTween : Singleton<eTween>
	{
		private TweenTime m_time;
		/// <summary>
		/// One TweenObject per target, keyed by the target object; a null target cannot be a
		/// Dictionary key.
		/// </summary>
		private Dictionary<object, TweenObject> m_data;

		private List<eTimeline> m_timeline;
		private List<int> m_delTimeline;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public eTween()
		{
			// All collections are created here, so the static helpers can use them as soon as the
			// singleton exists.
			m_time = new TweenTime();
			m_data = new Dictionary<object, TweenObject>();
			m_timeline = new List<eTimeline>();
			m_delTimeline = new List<int>();
		}

		/// <summary>
		/// Tweenの時間管理のEntity
		/// </summary>
		public TweenTime time
		{
			get{ return m_time; }
		}

		/// <summary>
		/// アップデート
		/// </summary>
		private void Update()
		{
			// The clock is advanced first so tweens and timelines read the same new time this
			// frame.
			m_time.Update();
			float time = m_time.time;

			//TweenObjectをシミュレート
			var objects = new TweenObject[m_data.Values.Count];
			// Copying the values first lets tween callbacks such as OnComplete create tweens for
			// new targets without changing the dictionary while it is being enumerated.
			m_data.Values.CopyTo( objects, 0 );

			foreach( TweenObject obj in objects )
			{
				obj.Simulate( time );
			}

			objects = null;


			//timelineをシミュレート
			for( int i = 0; i < m_timeline.Count; i++ )
			{
				eTimeline timeline = m_timeline[i];

				if( timeline.isDestoryed )
				{
					// Collected as indices and removed after the loop, so the loop's indexing is
					// not disturbed.
					m_delTimeline.Add( i );
				}
				else
				{
					// Paused timelines stay registered but are skipped; GotoAndStop has already
					// applied their pose.
					if( ! timeline.isPlaying ) continue;
					timeline.Simulate();
				}
			}

			//削除要素を取り除く
			if( m_delTimeline.Count > 0 )
			{
				for( int i = 0; i < m_delTimeline.Count; i++ )
				{
					// Indices are ascending, so each earlier removal shifts the next one left by
					// one.
					int index = m_delTimeline[i] - i;
					m_timeline.RemoveAt( index );
				}

				m_delTimeline.Clear();
			}
		}

		/// <summary>
		/// 登録しているTweenObject取得
		/// </summary>
		/// <returns>指定したTween対象が持つTweenObject、無ければNull</returns>
		/// <param name="target">指定したTween対象</param>
		private TweenObject FindTweenObject( object target )
		{
			//すでに対象物が登録されているかどうか
			if( m_data.ContainsKey( target ) )
			{
				return m_data[target];
			}

			return null;
		}

		/// <summary>
		/// 新しいタイムラインを貰う
		/// </summary>
		/// <returns>タイムライン</returns>
		public static eTimeline NewTimeline()
		{
			eTween tween = Singleton<eTween>.IN;

			eTimeline timeline = new eTimeline();
			// Registered before Initialize; Initialize picks up this singleton's TweenTime as the
			// timeline's clock.
			tween.m_timeline.Add( timeline );
			timeline.Initialize();

			return timeline;
		}

		/// <summary>
		/// Tweenを作成
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="ease">Tweenの種類</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		private static Tween NewTween<T>( TweenType type, object target, string property, float duration, object startParam, object endParam, Ease.Easing ease, float offset ) where T : PropertyFilter, new()
		{
			eTween tween = Singleton<eTween>.IN;

			//管理用Entityを取得、無ければ作成
			TweenObject tweenobj = tween.FindTweenObject( target );

			if( tweenobj == null )
			{
				tweenobj = new TweenObject( target );
				// Targets are compared by the Dictionary's default equality, so each distinct
				// target object gets its own TweenObject.
				tween.m_data.Add( target, tweenobj );
			}

			//既に座標が変更されているなら以前の座標変更を無効にする（オプション）
			if( TweenSetting.overwriteProperty )
			{
				// Older tweens on the same property string of this target are disposed and drop
				// out on the owner's next Simulate; tweens of other targets are untouched.
				tweenobj.DestoryTweenByProperty( property );
			}

			// A fresh filter per tween, since Tween.Dispose disposes its filter.
			PropertyFilter filter = new T() as PropertyFilter;
			Tween tw = new Tween( type, target, property, filter, duration, startParam, endParam, ease, offset );
			// Offsets count from creation: clock 4.0, offset 1.5 and duration 2 play the tween
			// from 5.5 to 7.5 on the shared clock.
			tw.startTime = tween.time.time;

			tweenobj.AddTween( tw );

			return tw;
		}

		/// <summary>
		/// 指定したTween対象を破棄する
		/// </summary>
		/// <param name="target">Tween対象</param>
		public static void KillTweensOf( params object[] target )
		{
			for( int i = 0; i < target.Length; i++ )
			{
				// Each element is typed object, so this resolves to the single-target overload
				// rather than recursing.
				KillTweensOf( target[i] );
			}
		}

		/// <summary>
		/// 指定したTween対象を破棄する
		/// </summary>
		/// <param name="target">Tween対象</param>
		public static void KillTweensOf( object target )
		{
			eTween tween = Singleton<eTween>.IN;

			TweenObject tweenobj = tween.FindTweenObject( target );

			if( tweenobj != null )
			{
				// Disposes only tweens not owned by a timeline; the TweenObject stays registered
				// and its list is pruned on the next Update. An unknown target does nothing.
				tweenobj.Dispose();
			}
		}

		#region 全データ変数を渡す
		public static void AllMove<T>( object[] target, string property, float duration, object startParam, object endParam, Ease.Easing ease, float offset ) where T : PropertyFilter, new()
		{
			for( int i = 0; i < target.Length; i++ )
			{
				// Every target receives the same start and end parameters, and each call rewrites
				// the TweenSetting defaults.
				eTween.Move<T>( target[i], property, duration, startParam, endParam, ease, offset );
			}
		}
		#endregion

		#region 指定した情報からアニメーション

		/// <summary>
		/// 指定した情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始変数</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween Move<T>( object target, string property, float duration, object startParam, object endParam, Ease.Easing ease, float offset ) where T : PropertyFilter, new()
		{
			// Storing ease and offset makes them the defaults for later calls that omit them:
			// after Move with easeA and 0.5, a plain To uses easeA and 0.5.
			TweenSetting.ease = ease;
			TweenSetting.offset = offset;

			return NewTween<T>( TweenType.Move, target, property, duration, startParam, endParam, ease, offset );
		}

		/// <summary>
		/// 指定した情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始変数</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween Move<T>( object target, string property, float duration, object startParam, object endParam, Ease.Easing ease ) where T : PropertyFilter, new()
		{
			TweenSetting.ease = ease;

			return NewTween<T>( TweenType.Move, target, property, duration, startParam, endParam, ease, TweenSetting.offset );
		}

		/// <summary>
		/// 指定した情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始変数</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween Move<T>( object target, string property, float duration, object startParam, object endParam, float offset ) where T : PropertyFilter, new()
		{
			TweenSetting.offset = offset;

			return NewTween<T>( TweenType.Move, target, property, duration, startParam, endParam, TweenSetting.ease, offset );
		}

		/// <summary>
		/// Uses the current TweenSetting defaults, which earlier overloads may have changed.
		/// </summary>
		public static Tween Move<T>( object target, string property, float duration, object startParam, object endParam ) where T : PropertyFilter, new()
		{
			return NewTween<T>( TweenType.Move, target, property, duration, startParam, endParam, TweenSetting.ease, TweenSetting.offset );
		}
		#endregion

		#region 対象の現在の情報からアニメーション

		/// <summary>
		/// 対象の現在の情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <param name="offset">ディレイ</param>
		public static void AllTo<T>( object[] target, string property, float duration, object endParam, Ease.Easing ease, float offset ) where T : PropertyFilter, new()
		{
			for( int i = 0; i < target.Length; i++ )
			{
				// Each target starts from its own current value.
				To<T>( target[i], property, duration, endParam, ease, offset );
			}
		}

		/// <summary>
		/// 対象の現在の情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween To<T>( object target, string property, float duration, object endParam, Ease.Easing ease, float offset ) where T : PropertyFilter, new()
		{
			TweenSetting.ease = ease;
			TweenSetting.offset = offset;

			// No start parameter: ParsePropertyValue reads the target's value when the tween first
			// plays.
			return NewTween<T>( TweenType.To, target, property, duration, null, endParam, ease, offset );
		}

		/// <summary>
		/// 対象の現在の情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween To<T>( object target, string property, float duration, object endParam, Ease.Easing ease ) where T : PropertyFilter, new()
		{
			// Only the ease is stored as the new default; the offset comes from TweenSetting.
			TweenSetting.ease = ease;

			return NewTween<T>( TweenType.To, target, property, duration, null, endParam, ease, TweenSetting.offset );
		}

		/// <summary>
		/// 対象の現在の情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="endParam">終了変数</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween To<T>( object target, string property, float duration, object endParam, float offset ) where T : PropertyFilter, new()
		{
			TweenSetting.offset = offset;

			return NewTween<T>( TweenType.To, target, property, duration, null, endParam, TweenSetting.ease, offset );
		}

		public static Tween To<T>( object target, string property, float duration, object endParam ) where T : PropertyFilter, new()
		{
			return NewTween<T>( TweenType.To, target, property, duration, null, endParam, TweenSetting.ease, TweenSetting.offset );
		}

		#endregion

		#region 指定した情報から対象の現在の情報へアニメーション

		/// <summary>
		/// 指定した情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween From<T>( object target, string property, float duration, object startParam, Ease.Easing ease, float offset ) where T : PropertyFilter, new()
		{
			TweenSetting.ease = ease;
			TweenSetting.offset = offset;

			// No end parameter: the target's value at first play becomes the end, so the property
			// animates from startParam back to where it was.
			return NewTween<T>( TweenType.From, target, property, duration, startParam, null, ease, offset );
		}

		/// <summary>
		/// 指定した情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始変数</param>
		/// <param name="ease">Tweenの種類</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween From<T>( object target, string property, float duration, object startParam, Ease.Easing ease ) where T : PropertyFilter, new()
		{
			TweenSetting.ease = ease;

			return NewTween<T>( TweenType.From, target, property, duration, startParam, null, ease, TweenSetting.offset );
		}

		/// <summary>
		/// 指定した情報からアニメーションさせるタイムラインを登録
		/// </summary>
		/// <param name="target">Tween対象</param>
		/// <param name="property">Tweenを適応する項目名</param>
		/// <param name="duration">Tween期間</param>
		/// <param name="startParam">開始変数</param>
		/// <param name="offset">ディレイ</param>
		/// <returns>生成したTween構造体</returns>
		public static Tween From<T>( object target, string property, float duration, object startParam, float offset ) where T : PropertyFilter, new()
		{
			// Only the offset is stored as the new default; the ease comes from TweenSetting.
			TweenSetting.offset = offset;

			return NewTween<T>( TweenType.From, target, property, duration, startParam, null, TweenSetting.ease, offset );
		}

		public static Tween From<T>( object target, string property, float duration, object startParam ) where T : PropertyFilter, new()
		{
			return NewTween<T>( TweenType.From, target, property, duration, startParam, null, TweenSetting.ease, TweenSetting.offset );
		}
		#endregion
	}
}
