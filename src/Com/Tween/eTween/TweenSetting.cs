/*
 * Process-wide defaults for new tweens: whether a new tween on a property disposes older ones, the
 * ease, and the offset. eTween's overloads that take an ease or offset also overwrite these, so
 * later calls that omit them inherit the last values.
 */
using UnityEngine;

namespace Com.Tween.eTween
{
	public static class TweenSetting
	{
		private static bool m_overwriteProperty = false;	// 既に変更されているプロパティを上書き検査

		private static Ease.Easing m_ease = new Ease.Easing( Ease.linear );
		private static float m_offset = 0f;

		/// <summary>
		/// 項目が既に変更された際に前のTweenを削除するかどうか
		/// </summary>
		/// <value>true : 前のTweenを削除、false : 残す</value>
		public static bool overwriteProperty
		{
			get{ return m_overwriteProperty; }
			set{ m_overwriteProperty = value; }
		}

		/// <summary>
		/// Ease関数
		/// </summary>
		/// <value>Ease関数</value>
		public static Ease.Easing ease
		{
			get{ return m_ease; }
			set{ m_ease = value; }
		}

		/// <summary>
		/// 開始オフセット
		/// </summary>
		/// <value>オフセット</value>
		public static float offset
		{
			get{ return m_offset; }
			set{ m_offset = value; }
		}
	}
}
