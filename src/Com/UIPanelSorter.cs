/*
 * Keeps an ordered list of named UIPanels, each created as a child of this singleton's object, and
 * places them along Z by list position. NewPanel appends a panel, and GetPanelDepth reports a
 * panel's list index as its depth. SetPanelDepth moves a panel to a new index, and sort() then
 * rewrites every Z so that later entries sit further toward negative Z.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com
{
    public class UIPanelSorter : Singleton<UIPanelSorter>
    {
        public class Panel
        {
            public string name;
            public UIPanel panel;
        }

        private List<Panel> mPanels = new List<Panel>();

        public void NewPanel(string name)
        {
            Panel panel = new Panel();
            panel.name = name;
            GameObject go = new GameObject(name);
            panel.panel = go.AddComponent<UIPanel>();
            go.transform.parent = gameObject.transform;
            mPanels.Add(panel);
            // The first Z is spaced one unit per panel, so the third panel gets -2. sort() spaces
            // panels ten units apart, so positions differ until it runs.
            panel.panel.cachedTransform.localPosition = new Vector3(0, 0, -(mPanels.Count - 1));
            panel.panel.cachedTransform.localScale = Vector3.one;
        }

        public int GetPanelDepth(string name)
        {
            // The list index doubles as the depth. It is -1 for an unknown name, and with
            // duplicate names the first match wins.
            return mPanels.FindIndex(panel => { return panel.name == name; });
        }

        public void SetPanelDepth(string name, int depth)
        {
            int index = GetPanelDepth(name);
            if (index < 0)
            {
                return;
            }
            Panel tmpPanel = mPanels[index];
            mPanels.Remove(tmpPanel);
            // depth is an index into the list after removal, so it must lie from 0 to the
            // shortened count or Insert throws.
            mPanels.Insert(depth, tmpPanel);
            sort();
        }

        public void sort()
        {
            for (int i = 0; i < mPanels.Count; i++)
            {
                Panel panel = mPanels[i];
                // Index 0 sits at z 0 and index 3 at z -30.
                panel.panel.cachedTransform.localPosition = new Vector3(0, 0, -i * 10);
            }
        }
    }
}
