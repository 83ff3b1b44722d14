/*
 * Defines the Wapper contract that converts between a target's values and float arrays, a manager
 * that picks the Wapper for a given object, and helpers that pack Unity value types into arrays
 * and back. A caller finds a Wapper with FindWapper, turns its start and end values into arrays
 * with ParseParam or GetObjectParam, and hands each computed array to ParseResult.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Com.Tween.TweenKit
{
	/// <summary>
	/// 如果需要增加新的Tween结果类型，只需要同新建一个Wapper类，然后在WapperManager中增加那个Wapper即可
	/// </summary>
	public class Wapper
	{
		/// <summary>
		/// The base returns false, so a bare Wapper never matches in FindWapper; the four shown
		/// subclasses override all four members.
		/// </summary>
		public virtual bool IsCompatible (UnityEngine.Object target)
		{
			return false;
		}

		public virtual float[] ParseParam (object param, string propertyName)
		{
			return null;
		}

		public virtual float[] GetObjectParam (UnityEngine.Object target, string propertyName)
		{
			return null;
		}

		public virtual void ParseResult (UnityEngine.Object target, string propertyName, bool isRelated, float[] result)
		{
		}
	}

	public class WapperManager
	{
		public List<Wapper> wappers;

		public WapperManager ()
		{
			wappers = new List<Wapper> ();
			wappers.Add (new TransformWapper ());
			wappers.Add (new UIWidgetWapper ());
			wappers.Add (new UISpriteWapper ());
			wappers.Add (new UIPanelWapper ());
		}


		/// <summary>
		/// 通过实例对象查找
		/// </summary>
		public Wapper FindWapper (UnityEngine.Object obj)
		{
			for (int i = 0; i < wappers.Count; i++) {
				// The first compatible Wapper in list order wins, so if an object passes more than
				// one IsCompatible, the one added earlier in the constructor is used; null means
				// no Wapper handles it.
				if (wappers [i].IsCompatible (obj)) {
					return wappers [i];
				}
			}
			return null;
		}

		/// <summary>
		/// 通过类型查找
		/// </summary>
		public Wapper FindWapper<T> () where T: Wapper
		{
			for (int i = 0; i < wappers.Count; i++) {
				// is also matches subclasses of T.
				if (wappers [i] is T) {
					return wappers [i];
				}
			}
			return null;
		}
	}

	public static class WapperTools
	{
		public static float[] FloatToArray (float val)
		{
			return new float[]{val};
		}

		public static float[] ColorToArray (Color color)
		{
			return new float[]{color.r, color.g, color.b, color.a};
		}

		public static float[] Vector2ToArray (Vector2 vector)
		{
			return new float[]{vector.x, vector.y};
		}

		public static float[] Vector3ToArray (Vector3 vector)
		{
			return new float[]{vector.x, vector.y, vector.z};
		}

		public static float[] Vector4ToArray (Vector4 vector)
		{
			return new float[]{vector.x, vector.y, vector.z, vector.w};
		}

		public static float[] RectToArray (Rect vector)
		{
			return new float[]{vector.x, vector.y, vector.width, vector.height};
		}

		public static float[] QuaternionToArray (Quaternion vector)
		{
			return new float[]{vector.x, vector.y, vector.z, vector.w};
		}

		public static float ArrayToFloat (float[] arr)
		{
			// Each ArrayTo method reads fixed indexes without a length check: a shorter array
			// throws IndexOutOfRangeException, and extra elements are ignored.
			return arr [0];
		}

		public static Color ArrayToColor (float[] arr)
		{
			return new Color (arr [0], arr [1], arr [2], arr [3]);
		}

		public static Vector2 ArrayToVector2 (float[] arr)
		{
			return new Vector2 (arr [0], arr [1]);
		}

		public static Vector3 ArrayToVector3 (float[] arr)
		{
			return new Vector3 (arr [0], arr [1], arr [2]);
		}

		public static Vector4 ArrayToVector4 (float[] arr)
		{
			return new Vector4 (arr [0], arr [1], arr [2], arr [3]);
		}

		public static Rect ArrayToRect (float[] arr)
		{
			return new Rect (arr [0], arr [1], arr [2], arr [3]);
		}

		public static Quaternion ArrayToQuaternion (float[] arr)
		{
			return new Quaternion (arr [0], arr [1], arr [2], arr [3]);
		}
	}

}
