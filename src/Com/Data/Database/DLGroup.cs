/*
 * A named section holding a list of DLObject entries, created lazily in content so it is never
 * null. Objects are added once per instance and found by name with a linear scan that returns the
 * first match or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Com.Data.Database
{
	/// <summary>
	/// 分组
	/// </summary>
	[Serializable]
	public class DLGroup
	{
		[SerializeField]
		string mName;

		[SerializeField]
		List<DLObject> mObjects;

		public DLGroup ()
		{
			mName = "New Section";
		}

		public DLGroup (string name)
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

		public List<DLObject> content {
			get {
				if (mObjects == null) {
					mObjects = new List<DLObject> ();
				}
				return mObjects;
			}
		}

		public int count {
			get { return content.Count; }
		}

		public DLObject this [int index] {
			get {
				// An out-of-range index throws from the List indexer.
				return content [index];
			}
		}

		public DLObject this [string name] {
			get {
				for (int i = 0; i < content.Count; i++) {
					if (content [i].name == name)
						return content [i];
				}
				return null;
			}
		}

		public void AddObject (DLObject obj)
		{
			if (!content.Contains (obj)) {
				content.Add (obj);
			}
		}

		public void RemoveObject (DLObject obj)
		{
			if (content.Contains (obj)) {
				content.Remove (obj);
			}
		}

		public void ClearAll ()
		{
			content.Clear ();
		}

		/// <summary>
		/// 拷贝本组信息至目标组
		/// </summary>
		/// <param name="targetGroup"></param>
		public void CopyTo (DLGroup targetGroup)
		{
			// The target ends up holding the same DLObject instances, not copies; if targetGroup
			// is this group, the clear empties the source first and the result is an empty list.
			targetGroup.content.Clear ();
			targetGroup.content.AddRange (content);
		}
	}
}
