/*
 * Runs short-lived hit effects. Spawn creates an element of the requested type, binds its target
 * through Config(object) and adds it to the singleton's list. Update ticks living elements with
 * Timer.deltaTime and then removes dead ones in one pass. KillAll disposes elements bound to a
 * given object; disposing only marks an element not living, and the list drops it on a later
 * Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Code.Actor;

namespace Com.Game.Effect
{
    public class BeatEffect : Singleton<BeatEffect>
    {
        private static UIPanel mRoot;
        public static UIPanel root
        {
            get
            {
                // Cached after the first lookup of the panel by name.
                if (mRoot == null)
                {
                    mRoot = UIPanelManager.IN.FindPanel("TowerHit");
                }

                return mRoot;
            }
        }

        [SerializeField]
        private List<BeatEffectElement> m_elment = new List<BeatEffectElement>();

        #region PUBLIC

        public static T Spawn<T>(object obj) where T : BeatEffectElement
        {
            // Activator needs T to have a public parameterless constructor. Only the base
            // Config(object) runs here, so subclasses with extra Config overloads need a second
            // call on the returned element.
            BeatEffectElement e = Activator.CreateInstance<T>();
            e.Config(obj);
            Singleton<BeatEffect>.IN.m_elment.Add(e);
            return e as T;
        }

        public static void KillAll(UnityEngine.Object obj)
        {
            List<BeatEffectElement> elements = Singleton<BeatEffect>.IN.m_elment;
            for (int i = 0; i < elements.Count; ++i)
            {
                BeatEffectElement e = elements[i];
                // Compares references as object, so Unity's overloaded equality is bypassed.
                if (e.obj == (object)obj)
                    e.Dispose();
            }
        }
        #endregion

        #region PRIVATE
        void Update()
        {
            bool isRemove = false;

            float deltaTime = Timer.deltaTime;
            for (int i = 0; i < m_elment.Count; ++i)
            {
                var ele = m_elment[i];
                if (ele.isLiving)
                {
                    ele.Update(deltaTime);
                }
                else
                {
                    // Removal happens after the loop so indexes stay valid while iterating. An
                    // element that dies during this frame's Update is only swept if some other
                    // element was already dead.
                    isRemove = true;
                }
            }

            if (isRemove)
            {
                m_elment.RemoveAll((BeatEffectElement element) =>
                    {
                        return !element.isLiving;
                    });
            }
        }
        #endregion
    }

    [System.Serializable]
    public class BeatEffectElement
    {
        public object obj;

        public bool isLiving;

        public BeatEffectElement()
        {
            isLiving = true;
        }

        public virtual void Config(object obj)
        {
            this.obj = obj;
        }

        public virtual void Update(float deltaTime)
        {
            
        }

        public virtual void Dispose()
        {
            isLiving = false;
        }
    }
}
