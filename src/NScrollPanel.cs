/*
 * Implements a simpler virtual scroll list: NScrollNode objects carry an offset and a volume, and
 * only nodes overlapping the clip range get an NScrollItem from a pool or from a new clone of the
 * prefab. Update moves the target position with touch while the token is held and clamps it on
 * release. It then eases the current position and calls ScrollToPosition. That method lays out
 * offsets, recomputes m_maxVolume and assigns or returns items. A redraw also happens while any
 * node reports not sleeping. OnUpdateAction runs after the scroll work each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Code.Tool;

/// <summary>
/// 滚动元素的容器
/// 此滚动容器结合滚动元素原型做动态加载
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class NScrollPanel : MonoBehaviour
{
    public enum ScrollDirection
    {
        Horizontal,
        vertical
    }

    public GameToken token;

    /// <summary>
    /// 滚动区域的UIPanel
    /// </summary>
    UIPanel m_panel;

    public UIPanel panel
    {
        get
        {
            if (m_panel == null)
            {
                m_panel = GetComponent<UIPanel>();
            }
            return m_panel;
        }
    }

    /// <summary>
    /// 滚动元素原型
    /// </summary>
    [SerializeField]
    NScrollItem m_scrollItemPrefab;

    /// <summary>
    /// 目标滚动位置
    /// </summary>
    float m_targetScrollPosition = 0.0f;
    /// <summary>
    /// 当前滚动位置
    /// </summary>
    float m_scrollPosition = 0.0f;
    /// <summary>
    /// 所有节点加起来的最大体积,必须每帧更新，因为单条节点也会发生变化
    /// </summary>
    float m_maxVolume = 0.0f;

    /// <summary>
    /// 滚动边距 顶部 0.0的时候为 0.0 ， 这里为默认状态，通过代码过调整
    /// </summary>
    [SerializeField]
    float m_paddingTop = 20.0f;
    /// <summary>
    /// 滚动边距 底部
    /// </summary>
    [SerializeField]
    float m_paddingBottom = 20.0f;
    /// <summary>
    /// 节点之间的距离
    /// </summary>
    [SerializeField]
    float m_spacing = 20.0f;
    /// <summary>
    /// 滚动速度
    /// </summary>
    [SerializeField]
    float m_scrollSpeed = 1.0f;
    /// <summary>
    /// 缓动速度
    /// </summary>
    [SerializeField]
    float m_smoothSpeed = 1.0f;
    /// <summary>
    /// 休眠的阈值
    /// </summary>
    [SerializeField]
    float m_sleepThreshold = 1f;

    /// <summary>
    /// 所有的节点
    /// </summary>
    List<NScrollNode> m_nodes = new List<NScrollNode>();
    /// <summary>
    /// 滚动元素的池子
    /// </summary>
    [CallFunction("FindPoolItem", "Find Pool Item")]
    [SerializeField]
    List<NScrollItem> m_itemPools = new List<NScrollItem>();

    /// <summary>
    /// Named in the CallFunction attribute on the pool field; it replaces the pool with every
    /// NScrollItem child, including inactive ones, and hides them.
    /// </summary>
    void FindPoolItem()
    {
        m_itemPools = new List<NScrollItem>(GetComponentsInChildren<NScrollItem>(true));
        for (int i = 0; i < m_itemPools.Count; i++)
        {
            m_itemPools[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the clip width for horizontal lists and the height otherwise.
    /// </summary>
    float GetScrollSize()
    {
        if (direction == ScrollDirection.Horizontal)
        {
            return panel.clipRange.z;
        }
        else
        {
            return panel.clipRange.w;
        }
    }

    /*
     * #####################   接口定义开始   #######################
     */

    bool m_mouseEnable = true;
    /// <summary>
    /// When false, touch no longer moves the target and the release clamping applies every frame.
    /// </summary>
    public bool mouseEnable
    {
        set { m_mouseEnable = value; }
        get { return m_mouseEnable; }
    }

    /// <summary>
    /// 滚动方向
    /// </summary>
    public ScrollDirection direction { set; get; }

    /// <summary>
    /// 滚动元素的原型引用
    /// </summary>
    public NScrollItem itemProtoType
    {
        get { return m_scrollItemPrefab; }
    }

    /// <summary>
    /// 更新之前调用此方法
    /// </summary>
    public System.Action OnUpdateAction
    {
        set; get;
    }

    public float scrollSpeed
    {
        set { m_scrollSpeed = value; }
        get { return m_scrollSpeed; }
    }

    public float smoothSpeed
    {
        set { m_smoothSpeed = value; }
        get { return m_smoothSpeed; }
    }

    /// <summary>
    /// 添加一个节点
    /// </summary>
    /// <param name="node"></param>
    public void AddNode(NScrollNode node)
    {
        // A duplicate is ignored; the new node gets no item until the next ScrollToPosition.
        if (!m_nodes.Contains(node))
        {
            m_nodes.Add(node);
        }
    }

    /// <summary>
    /// 移除一个节点
    /// </summary>
    /// <param name="node"></param>
    public void RemoveNode(NScrollNode node)
    {
        // The node's item goes back to the pool before the node is removed.
        if (m_nodes.Contains(node))
        {
            if (node.item != null)
            {
                ReturnItem(node.item);
                node.item = null;
            }
            m_nodes.Remove(node);
        }
    }

    public int GetNodeIndex(NScrollNode node)
    {
        return m_nodes.IndexOf(node);
    }

    /// <summary>
    /// 现在滚动到某处
    /// </summary>
    /// <param name="val"></param>
    public void ScrollNow(float val)
    {
        // Setting both positions leaves no gap for Update to ease, and the list is drawn
        // immediately.
        m_targetScrollPosition = m_scrollPosition = val;
        ScrollToPosition(val);
    }

    /// <summary>
    /// 滚动时绘制现场
    /// </summary>
    /// <param name="val"></param>
    void ScrollToPosition(float val)
    {
        // E.g. paddingTop 20, spacing 20 and two nodes of 100 give offsets 20 and 140.
        // UpdateNodeVolume runs after val is set and before volume is read, so a node can resize
        // during layout.
        float offset = m_paddingTop;
        for (int i = 0, imax = m_nodes.Count; i < imax; i++)
        {
            NScrollNode node = m_nodes[i];
            node.val = offset;
            node.UpdateNodeVolume();
            offset += node.volume;
            if (i != (imax - 1))
            {
                offset += m_spacing;
                m_maxVolume += m_spacing;
            }
        }

        if (m_nodes.Count > 0)
        {
            NScrollNode node = m_nodes[m_nodes.Count - 1];
            // The total comes from the last node's end plus paddingBottom, e.g. 140 + 100 + 20 =
            // 260; an empty list gives 0.
            m_maxVolume = node.val + node.volume + m_paddingBottom;
        }
        else
        {
            m_maxVolume = 0;
        }
        //1.检查i号Node是否应该舍弃掉(隐藏)，i号node为空的时候，直接略过
        //2.检查每个表项是否应该出现,i号为空并且应该出现，则创建一个Item对象并赋予node，并更新为原状态，并更新位置

        float top = val;
        float bottom = val + GetScrollSize();
        for (int i = 0, imax = m_nodes.Count; i < imax; i++)
        {
            NScrollNode node = m_nodes[i];
            // The comparisons are strict, so a node exactly touching an edge still counts as
            // visible.
            if (node.val + node.volume < top || node.val > bottom)
            {
                if (node.item != null)
                {
                    ReturnItem(node.item);
                    node.item = null;
                }
            }
            else
            {
                if (node.item == null)
                {
                    node.item = GetItem();
                    node.item.node = node;
                }
                node.item.name = "Item " + i;
                // Name and itemId are refreshed on every draw because indexes shift after
                // removals.
                node.item.itemId = i;
                if (direction == ScrollDirection.vertical)
                {
                    // E.g. scroll 50 and node offset 20 give y = 30, so items move up as the
                    // scroll grows; horizontal uses the negated value on x.
                    node.item.transform.localPosition = new Vector3(0, (val - node.val), 0);
                }
                else
                {
                    node.item.transform.localPosition = new Vector3(-(val - node.val), 0, 0);
                }

                if (!node.item.gameObject.activeSelf)
                {
                    node.item.gameObject.SetActive(true);
                }
                // The node updates its item's look after the item has been placed.
                node.UpdateScrollItemLook();
            }
        }
    }

    /// <summary>
    /// The pool keeps every returned item; itemId is reset to -1.
    /// </summary>
    void ReturnItem(NScrollItem item)
    {
        if (item.gameObject.activeSelf)
        {
            item.gameObject.SetActive(false);
        }
        item.itemId = -1;
        item.name = "Item Pool";
        m_itemPools.Add(item);
    }

    /// <summary>
    /// Reuses the last pooled item; Reset clears its old node link, and the caller binds the new
    /// node.
    /// </summary>
    NScrollItem GetItem()
    {
        int count = m_itemPools.Count;
        if (count > 0)
        {
            NScrollItem item = m_itemPools[count - 1];
            item.AddToPanel(this.panel);
            item.Reset();
            m_itemPools.RemoveAt(count - 1);
            return item;
        }
        UnityEngine.GameObject itemGo = UnityEngine.Object.Instantiate(m_scrollItemPrefab.gameObject) as UnityEngine.GameObject;
        NScrollItem itemComp = itemGo.GetComponent<NScrollItem>();
        //删除item下面的panel
        UIPanel panel = itemComp.GetComponent<UIPanel>();
        if (panel)
            UnityEngine.Object.Destroy(panel);

        itemComp.AddToPanel(this.panel);
        itemGo.transform.parent = transform;
        itemGo.transform.localPosition = UnityEngine.Vector3.zero;
        itemGo.transform.localScale = UnityEngine.Vector3.one;

		return itemComp;
	}

    /// <summary>
    /// 在Update上进行滚动计算
    /// </summary>
    public void Update()
    {
        // No clamping happens while touching, so the list can be pulled past its ends and then
        // eases back after release.
        if (m_mouseEnable && Toucher.isTouch && Singleton<UIToken>.IN.HasToken(token))
        {

            if (direction == ScrollDirection.vertical)
            {
                m_targetScrollPosition += Toucher.delta.y * m_scrollSpeed;
            }
            else
            {
                m_targetScrollPosition -= Toucher.delta.x * m_scrollSpeed;
            }
        }
        else
        {
            //限制滚动
            if (m_maxVolume < GetScrollSize())
            {
                m_targetScrollPosition = 0;
            }

            if (m_targetScrollPosition < 0)
            {
                m_targetScrollPosition = 0;
            }
            // E.g. m_maxVolume 260 and scroll size 200 allow 0 to 60; content shorter than the
            // view keeps the target at 0.
            m_targetScrollPosition = Mathf.Clamp(m_targetScrollPosition, 0, Mathf.Max(0, m_maxVolume - GetScrollSize()));
        }

        if (m_scrollPosition != m_targetScrollPosition)
        {
            // Snapping within the threshold ends the easing once the gap is small.
            if (Mathf.Abs(m_scrollPosition - m_targetScrollPosition) < m_sleepThreshold)
            {
                m_scrollPosition = m_targetScrollPosition;
            }
            else
            {

                m_scrollPosition = Mathf.Lerp(m_scrollPosition, m_targetScrollPosition, m_smoothSpeed * Timer.appDeltaTime);
            }

            ScrollToPosition(m_scrollPosition);
        }
        else
        {
            // At rest, a single node that reports not sleeping is enough to trigger one redraw
            // this frame.
            for (int i = 0, imax = m_nodes.Count; i < imax; i++)
            {
                NScrollNode node = m_nodes[i];
                if (!node.isSleep)
                {
                    ScrollToPosition(m_scrollPosition);
                    break;
                }
            }


        }
        //对每个节点的逻辑作更新
        if (OnUpdateAction != null)
        {
            // Runs every frame after the scroll work, even when nothing moved.
            OnUpdateAction();
        }
    }

    /// <summary>
    /// 重置(调用之前做脏检查)
    /// </summary>
    public void Reset()
    {
        // Returns every assigned item but keeps the nodes; the next draw assigns items again.
        for (int i = 0; i < m_nodes.Count; i++)
        {
            NScrollNode node = m_nodes[i];
            if (node.item != null)
            {
                ReturnItem(node.item);
                node.item = null;
            }
        }
    }

    /// <summary>
    /// 清除节点
    /// </summary>
    public void Clear()
    {
        // Items are returned before the nodes are disposed; the pool is kept and the callback is
        // dropped.
        Reset();
        for (int i = 0; i < m_nodes.Count; i++)
        {
            NScrollNode node = m_nodes[i];
            node.Dispose();
        }
        m_nodes.Clear();
        OnUpdateAction = null;
    }

    /// <summary>
    /// 清除节点和原型池
    /// </summary>
    public void Dispose()
    {
        // Disposes the nodes, then destroys the GameObject of every pooled item, and empties the
        // pool and the callback.
        for (int i = 0; i < m_nodes.Count; i++)
        {
            NScrollNode node = m_nodes[i];
            node.Dispose();
        }
        m_nodes.Clear();

        for (int i = 0, imax = m_itemPools.Count; i < imax; i++)
        {
            m_itemPools[i].Dispose();
            UnityEngine.Object.Destroy(m_itemPools[i].gameObject);
        }
        m_itemPools.Clear();

        OnUpdateAction = null;
    }

    //##################### 接口定义结束 #######################    
}
