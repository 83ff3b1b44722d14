/*
 * A named entry holding a lazily created list of DLParam values, mirroring DLGroup one level down:
 * parameters are added only when not already contained, and are looked up by index or by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Com.Data.Database
{
	[Serializable]
	public class DLObject
	{
		[SerializeField]
		string mName;

		[SerializeField]
		List<DLParam> mParameters;

		public DLObject ()
		{
			mName = "New Object";
		}

		public DLObject (string name)
		{
			this.name = name;
		}

		public string name {
			get {
				return mName;
			}
			set {
				mName = value;
			}
		}

		public List<DLParam> content {
			get {
				if (mParameters == null) {
					mParameters = new List<DLParam> ();
				}
				return mParameters;
			}
		}

		public int count {
			get { return content.Count; }
		}

		public DLParam this [int index] {
			get {
				return content [index];
			}
		}

		public DLParam this [string name] {
			get {
				// Returns the first parameter whose name matches, or the default value of DLParam
				// when none does.
				return content.Find ((DLParam p) => {
					return p.name == name;
				});
			}
		}

		public void Add (DLParam obj)
		{
			if (!content.Contains (obj)) {
				content.Add (obj);
			}
		}

		public void Remove (DLParam obj)
		{
			if (content.Contains (obj)) {
				content.Remove (obj);
			}
		}
	}
}
