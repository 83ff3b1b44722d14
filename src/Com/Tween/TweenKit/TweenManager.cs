/*
 * Maps each target object to its tween group. Lookups return null for unknown objects, and add and
 * remove ignore duplicate or missing keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.Tween.TweenKit
{
    public class TweenManager
    {
        public Dictionary<Object, TweenGroup> data;

        public TweenManager()
        {
            data = new Dictionary<Object, TweenGroup>();
        }

        public TweenGroup FindGroup(Object obj)
        {
            TweenGroup group;
            if (!data.TryGetValue(obj, out group))
                return null;
            return group;
        }

        /// <summary>
        /// The first group stored for a key is kept; a later group for the same key is discarded.
        /// </summary>
        public void AddGroup(Object obj, TweenGroup group)
        {
            if (!data.ContainsKey(obj))
            {
                data.Add(obj, group);
            }
        }

        public void RemoveGroup(Object obj)
        {
            if (data.ContainsKey(obj))
            {
                data.Remove(obj);
            }
        }
    }
}
