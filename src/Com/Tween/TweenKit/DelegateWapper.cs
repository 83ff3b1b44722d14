/*
 * Forwards each wrapper operation to a public delegate field: reading the target's current values,
 * converting a tween parameter to floats, and writing results back. Each delegate must be assigned
 * before its method runs, because it is invoked without a null check and a missing one throws
 * NullReferenceException. IsCompatible reports false for every target.
 */
using UnityEngine;

namespace Com.Tween.TweenKit
{
	public class DelegateWapper : Wapper
	{
		public delegate float[] OnGetObjectParamDelegate(UnityEngine.Object target, string propertyName);
		public delegate float[] OnParseParamDelegate(System.Object param, string propertyName);
		public delegate void OnParseResultDelegate(UnityEngine.Object target, string propertyName, bool isRelative, float[] result);
		public OnGetObjectParamDelegate OnGetObjectParam;
		public OnParseParamDelegate OnParseParam;
		public OnParseResultDelegate OnParseResult;
		
		public override bool IsCompatible(UnityEngine.Object target)
		{
			return false;
		}
		
		public override float[] GetObjectParam(UnityEngine.Object target, string propertyName)
		{
			return this.OnGetObjectParam(target, propertyName);
		}

		public override float[] ParseParam(object param, string propertyName)
		{
			return this.OnParseParam(param, propertyName);
		}

		public override void ParseResult(UnityEngine.Object target, string propertyName, bool isRelative, float[] result)
		{
			this.OnParseResult(target, propertyName, isRelative, result);
		}
	}
}
