/*
 * Manages named panel layers, in the editor and at runtime. Each layer is a child GameObject with
 * a UIPanel placed at local Z equal to its depth. The static helpers reach the instance in IN to
 * find panels by name, then reparent widgets or transforms into them with local Z zeroed. AddPanel
 * creates one layer per name, and RemovePanel destroys the layer's child by object name. SortPanel
 * orders layers by depth and rewrites their Z.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIPanelManager : MonoBehaviour
{
    #region static interface

    public static UIPanelManager IN
    {
        // mIN is assigned in the constructor, so it refers to whichever instance was constructed
        // last.
        get { return mIN; }
    }

    public static UIPanel FindPanelByName(string name)
    {
        // Returns null for an unknown name. GetPanelZ and the key-based AddWidgetToPanel overloads
        // use the lookup result directly, so the name must exist.
        return IN.FindPanel(name);
    }

    public static float GetPanelZ(string key)
    {
        UIPanel panel = IN.FindPanel(key);
        // World-space Z, which combines the layer's depth with the manager's own transform.
        return panel.cachedTransform.position.z;
    }

    public static void AddWidgetToPanel(string key, UIWidget widget)
    {
        UIPanel panel = IN.FindPanel(key);
        Transform t = widget.cachedTransform;
        // Assigning the parent keeps the world position, so X and Y are converted into panel space
        // and only Z is flattened onto the panel.
        t.parent = panel.cachedTransform;
        Vector3 pos = t.localPosition;
        pos.z = 0;
        t.localPosition = pos;
        // Tells the widget its parent changed. The Transform overloads do not make this call.
        widget.ParentHasChanged();
    }

    public static void AddWidgetToPanel(string key, Transform transform)
    {
        UIPanel panel = IN.FindPanel(key);
        transform.parent = panel.cachedTransform;
        Vector3 pos = transform.localPosition;
        pos.z = 0;
        transform.localPosition = pos;
    }

    public static void AddWidgetToPanel(UIPanel panel, UIWidget widget)
    {
        Transform t = widget.cachedTransform;
        t.parent = panel.cachedTransform;
        Vector3 pos = t.localPosition;
        pos.z = 0;
        t.localPosition = pos;
        widget.ParentHasChanged();
    }

    public static void AddWidgetToPanel(UIPanel panel, Transform transform)
    {
        transform.parent = panel.cachedTransform;
        Vector3 pos = transform.localPosition;
        pos.z = 0;
        transform.localPosition = pos;
    }

    #endregion

    #region class

    [System.Serializable]
    public class PanelLayer
    {
        public string name;
        /// <summary>
        /// Serves both as the panel's local Z and as the sort key, with smaller depths first.
        /// </summary>
        public int depth;
        public UIPanel panel;
    }

    #endregion

    private static UIPanelManager mIN;
    public List<PanelLayer> layer = new List<PanelLayer>();
    public UIPanelManager()
    {
        mIN = this;
    }

    void Update()
    {
    }

    public void AddPanel(string name)
    {
        if (FindPanelLayer(name) == null)
        {
            PanelLayer newLayer = new PanelLayer();
            // Every new layer starts at depth 1000. List.Sort is not stable, so layers with equal
            // depth may come out in either order.
            newLayer.depth = 1000;
            newLayer.name = name;
            GameObject newGo = new GameObject(name);
            // Puts the new panel on the same Unity layer as the manager.
            newGo.layer = gameObject.layer;
            newGo.transform.parent = this.transform;
            newLayer.panel = newGo.AddComponent<UIPanel>();
            newLayer.panel.transform.parent = newGo.transform;
            // Zeroes the local transform so the panel sits at the manager's origin until SortPanel
            // sets its Z.
            newLayer.panel.transform.localPosition = Vector3.zero;
            newLayer.panel.transform.localEulerAngles = Vector3.zero;
            newLayer.panel.transform.localScale = Vector3.one;
            layer.Add(newLayer);
            SortPanel();
        }
    }

    public void RemovePanel(string name)
    {
        PanelLayer pl = FindPanelLayer(name);
        if (pl != null)
        {
            layer.Remove(pl);
            // The child is found by object name among direct children only, not through pl.panel.
            Transform target = transform.FindChild(name);
            if (target)
            {
                GameObject go = target.gameObject;
                // Destroy is for play mode and acts later. Edit mode needs DestroyImmediate.
                if (Application.isPlaying)
                {
                    Destroy(go);
                }
                else
                {
                    DestroyImmediate(go);
                }
            }
            SortPanel();
        }
    }

    public PanelLayer FindPanelLayer(string name)
    {
        return layer.Find(o =>
        {
            if (o.name == name)
            {
                return true;
            }
            return false;
        });
    }

    public UIPanel FindPanel(string name)
    {
        PanelLayer pl = FindPanelLayer(name);
        if (pl != null && pl.panel)
        {
            return pl.panel;
        }
        return null;
    }

    public void SortPanel()
    {
        layer.Sort((x, y) =>
        {
            if (x.depth > y.depth)
            {
                return 1;
            }
            else if (x.depth < y.depth)
            {
                return -1;
            }
            return 0;
        });

        for (int i = 0; i < layer.Count; i++)
        {
            // Layers whose panel is gone are skipped but stay in the list.
            if (layer[i].panel == null)
            {
                continue;
            }

            Transform t = layer[i].panel.transform;
            // Z equals depth directly, so depth 1000 sits at local z 1000.
            t.localPosition = new Vector3(0, 0, layer[i].depth);
        }
    }

    public void Clear()
    {
        // Empties the layer list, then destroys every direct child, including children that
        // AddPanel did not create.
        layer.Clear();

        // Children are copied into a list first so that destroying them does not disturb the
        // enumeration over transform.
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform)
        {
            list.Add(child);
        }

        for (int i = 0; i < list.Count; i++)
        {
            Transform trans = list[i];
            if (Application.isPlaying)
            {
                Destroy(trans.gameObject);
            }
            else
            {
                DestroyImmediate(trans.gameObject);
            }
        }

    }
}
