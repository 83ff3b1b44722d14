/*
 * Holds an editable, serialized list of sort-layer names whose list positions serve as layer
 * indices, with "Default" as the first entry. The static instance is the sorter most recently
 * enabled or updated. SortCompareFunc orders panels by sortLayerIndex and then by depth.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIPanelLayerSorter : MonoBehaviour
{
    private static UIPanelLayerSorter mInstance;
    public static UIPanelLayerSorter instance
    {
        get
        {
            return mInstance;
        }
    }

    [SerializeField]
    private List<string> mLayerList = new List<string>() { "Default" };

    public string[] layerList
    {
        get
        {
            // Returns a copy, so changing the array does not change the layers.
            return mLayerList.ToArray();
        }
    }

    public void ChangeLayerName(int index, string name)
    {
        mLayerList[index] = name;
    }

    void OnEnable()
    {
        mInstance = this;
    }

    /// <summary>
    /// 限制索引超出阈值
    /// </summary>
    public int ClampLayerIndex(int index)
    {
        // With three layers, -2 becomes 0 and 7 becomes 2.
        return Mathf.Clamp(index, 0, mLayerList.Count - 1);
    }

    public int GetIndex(string name)
    {
        // Returns -1 when the name is absent.
        return mLayerList.IndexOf(name);
    }

    public bool HasLayer(string name)
    {
        return mLayerList.Contains(name);
    }

    /// <summary>
    /// 添加排序层
    /// </summary>
    public void AddLayer(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // Empty names and duplicates are ignored, so names added here stay unique.
        if (!mLayerList.Contains(name))
        {
            mLayerList.Add(name);
        }
    }

    /// <summary>
    /// 移除排序层
    /// </summary>
    public void RemoveLayer(string name)
    {
        // "Default" is refused here by name, but ChangeLayerName and SwapLayer can still rename or
        // move it.
        if (name == "Default")
        {
            return;
        }
        if (mLayerList.Contains(name))
        {
            // Every later layer's index drops by one.
            mLayerList.Remove(name);
        }
    }

    /// <summary>
    /// 交换排序层
    /// </summary>
    public void SwapLayer(int source, int target)
    {
        // Both indices must be in range. The swap changes which name each index refers to.
        string temp = mLayerList[source];
        mLayerList[source] = mLayerList[target];
        mLayerList[target] = temp;
    }

    /// <summary>
    /// 默认比较函数, 按排序层排序
    /// </summary>
    public static int SortCompareFunc(UIPanel a, UIPanel b)
    {
        // A null panel compares equal to anything. Otherwise a lower layer index sorts first
        // regardless of depth, and depth breaks ties.
        if (a != null && b != null)
        {
            if (a.sortLayerIndex != b.sortLayerIndex)
            {
                return a.sortLayerIndex.CompareTo(b.sortLayerIndex);
            }
            else
            {
                return a.depth.CompareTo(b.depth);
            }
        }
        return 0;
    }

    void Update()
    {
        // Re-registering every frame means the most recently updated sorter wins when there are
        // several.
        mInstance = this;

    }
}
