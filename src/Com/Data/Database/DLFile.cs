/*
 * Holds a settings object and an ordered list of DLGroup sections, with lookups by name or index
 * and helpers to add and remove sections. The list is created on first access through groupData,
 * so callers never see it as null; the int indexer checks m_groups for null itself instead. Name
 * lookups return the first section whose name matches exactly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using UnityEngine;

namespace Com.Data.Database
{
    /// <summary>
    /// Section（分组）
    /// Object（对象） > DLString DLInt（参数）
    /// </summary>
    [Serializable]
    public class DLFile
    {
        [SerializeField]
        DataLibrarySetting m_setting;

        [SerializeField]
        List<DLGroup> m_groups;

       
        public DLGroup this[string name]
        {
            get { return Find(name); }
        }

        /// <summary>
        /// Unlike DLGroup's int indexer, an out-of-range index here returns null instead of
        /// throwing.
        /// </summary>
        public DLGroup this[int index]
        {
            get
            {
                if (m_groups != null && m_groups.Count > 0 && index >= 0 && index < m_groups.Count)
                    return m_groups[index];
                else
                    return null;
            }
        }
        public int count
        {
            get { return groupData.Count; }
        }

        public DataLibrarySetting setting
        {
            get
            {
                return m_setting;
            }
            set
            {
                m_setting = value;
            }

        }

        public List<DLGroup> groupData
        {
            get
            {
                if (m_groups == null)
                {
                    m_groups = new List<DLGroup>();
                }
                return m_groups;
            }
        }

        public int FindIndex(DLGroup target)
        {
            return groupData.IndexOf(target);
        }


        public int FindIndex(string name)
        {
            // Returns -1 when no section has this name.
            return  groupData.FindIndex((DLGroup section) => { return section.name == name; });
        }

        public DLGroup Find(string name)
        {
            return groupData.Find((DLGroup section) => { return section.name == name; });
        }

        public void NewSection()
        {
            DLGroup newSection = new DLGroup();
            groupData.Add(newSection);
        }

        public void AddSection(DLGroup target)
        {
            // Contains uses DLGroup's default reference equality, so the same instance is never
            // added twice, but two different groups with the same name can both be added.
            if (!groupData.Contains(target))
            {
                groupData.Add(target);
            }
        }

        public void RemoveSection(DLGroup target)
        {
            if (groupData.Contains(target))
            {
                groupData.Remove(target);
            }
        }

        public void RemoveAt(int index)
        {
            // Out-of-range indices are ignored without error.
            if (groupData != null && groupData.Count > 0 && index >= 0 && index < groupData.Count)
            {
                groupData.RemoveAt(index);
            }
        }
    }
}
