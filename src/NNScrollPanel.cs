/*
 * Implements a virtualised scroll list: nodes hold layout data, and only nodes overlapping the
 * visible clip range get a prototype object from a pool. Each Update first lays out every node,
 * giving each a target offset and easing its own position. When not dragged, it clamps the target
 * scroll position. While the panel holds its UI token it applies touch drag, then eases the scroll
 * position. DrawOnPosition then hands prototypes to visible nodes and takes them back from hidden
 * ones. Nodes read nodeSpeed, direction and scrollVolume from their panel, so they need
 * scrollPanel set, which AddNode and LayoutNode do. Animation mode stops Update entirely.
 */
using System;
using Code.Tool;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可滚动元素
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class NNScrollPanel : MonoBehaviour
{

    public enum ScrollDirection
    {
        Horizontal,
        vertical
    }

    /// <summary>
    /// Checked against the UIToken singleton on every dragging frame; when the token is not held,
    /// dragging ends.
    /// </summary>
    public GameToken token;

    /// <summary>
    /// 动画播放模式
    /// </summary>
    [SerializeField]
    bool m_animaMode = false;

    /// <summary>
    /// 滚动方向
    /// </summary>
    [SerializeField]
    ScrollDirection m_direction;
    /// <summary>
    /// 原型池的资源关键字
    /// </summary>
    [SerializeField]
    string m_prefabKey;
    /// <summary>
    /// 鼠标滚轮速度
    /// </summary>
    [SerializeField]
    float m_scrollSpeed;
    /// <summary>
    /// 滚动元素 鼠标松开的缓动速度
    /// </summary>
    [SerializeField]
    float m_lerpSpeed;
    /// <summary>
    /// 滚动元素随着单位一起滚动的缓动速度
    /// </summary>
    [SerializeField]
    float m_nodeSpeed;
    /// <summary>
    /// 每个节点的边距
    /// </summary>
    [SerializeField]
    float m_padding;
    /// <summary>
    /// 每个节点相隔距离
    /// </summary>
    [SerializeField]
    float m_spacing;
    /// <summary>
    /// 到顶部距离
    /// </summary>
    [SerializeField]
    float m_borderTop;
    /// <summary>
    /// 到底部距离
    /// </summary>
    [SerializeField]
    float m_borderBottom;
    /// <summary>
    /// 睡眠距离
    /// </summary>
    [SerializeField]
    float m_sleepThreshold;
    /// <summary>
    /// 当前位置
    /// </summary>
    [SerializeField]
    float m_position;
    /// <summary>
    /// 目标位置
    /// </summary>
    [SerializeField]
    float m_targetPosition;

    /// <summary>
    /// Full content length including borders, padding and spacing, recomputed by LayoutNode and
    /// used to limit the scroll position.
    /// </summary>
    [SerializeField]
    float m_maxVolume = 0;

    /// <summary>
    /// 原型池
    /// </summary>
    [CallFunction("FindProtoType", "Find ProtoType")]
    [SerializeField]
    List<NNScrollPrototype> m_prototypePools = new List<NNScrollPrototype>();
    /// <summary>
    /// 所有的节点对象
    /// </summary>
    List<Node> m_nodes = new List<Node>();
    /// <summary>
    /// Filled lazily by the panel property.
    /// </summary>
    [SerializeField]
    UIPanel m_panel;
    /// <summary>
    /// 正在被拖拽
    /// </summary>
    bool m_isDraging = false;
    /// <summary>
    /// 拖拽时间
    /// </summary>
    float m_dragTime = 0.0f;

    /// <summary>
    /// When false, no new drag can start and an ongoing drag ends on its next frame.
    /// </summary>
    [SerializeField]
    bool m_mouseEnabled = true;

    /// <summary>
    /// 滚动方向
    /// </summary>
    public ScrollDirection direction
    {
        set { m_direction = value; }
        get { return m_direction; }
    }

    /// <summary>
    /// 滚动区体积 (宽,高)
    /// </summary>
    public float scrollVolume
    {
        // The visible length along the scroll axis: clipRange.z (width) for horizontal and
        // clipRange.w (height) for vertical.
        get
        {
            switch (m_direction)
            {
                case ScrollDirection.Horizontal:
                    return panel.clipRange.z;
                case ScrollDirection.vertical:
                    return panel.clipRange.w;
                default:
                    return 0;
            }
        }
    }

    public bool isDrag
    {
        get { return m_isDraging; }
    }

    public int nodeCount
    {
        get { return m_nodes.Count; }
    }

    /// <summary>
    /// UI动画播放模式
    /// </summary>
    public bool animaMode
    {
        get { return m_animaMode; }
        set { m_animaMode = value; }
    }

    /// <summary>
    /// 启用鼠标控制
    /// </summary>
    public bool mouseEnabled
    {
        get { return m_mouseEnabled; }
        set { m_mouseEnabled = value; }
    }

    /// <summary>
    /// 滚动速度
    /// </summary>
    public float scrollSpeed
    {
        get { return m_scrollSpeed; }
        set { m_scrollSpeed = value; }
    }

    public float nodeSpeed
    {
        get { return m_nodeSpeed; }
        set { m_nodeSpeed = value; }
    }

    /// <summary>
    /// 缓动速度
    /// </summary>
    public float lerpSpeed
    {
        get { return m_lerpSpeed; }
        set { m_lerpSpeed = value; }
    }

    /// <summary>
    /// 滚动面板
    /// </summary>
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
    /// 当前位置
    /// </summary>
    public float position { get { return m_position; } }

    /// <summary>
    /// Named in the CallFunction attribute on the pool field. It replaces the pool with every
    /// NNScrollPrototype child, including inactive ones, and hides them all.
    /// </summary>
    void FindProtoType()
    {
        m_prototypePools = new List<NNScrollPrototype>(gameObject.GetComponentsInChildren<NNScrollPrototype>(true));
        for (int i = 0; i < m_prototypePools.Count; i++)
        {
            m_prototypePools[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 在最后一个的位置添加节点
    /// </summary>
    /// <param name="node"></param>
    public void AddNode(Node node)
    {
        // A duplicate node is ignored; an added node is bound to this panel so it can read
        // nodeSpeed and direction.
        if (!m_nodes.Contains(node))
        {
            node.scrollPanel = this;
            m_nodes.Add(node);
        }
    }

    /// <summary>
    /// Unlike RemoveNodeAt, this does not dispose the node, so its prototype is not returned to the
    /// pool here.
    /// </summary>
    public void Remove(Node node)
    {
        if (m_nodes.Contains(node))
        {
            m_nodes.Remove(node);
        }
    }

    /// <summary>
    /// An out-of-range index is ignored; the node is disposed before removal, which returns its
    /// prototype to the pool.
    /// </summary>
    public void RemoveNodeAt(int index)
    {
        if (index >= 0 && index < m_nodes.Count)
        {
            Node node = m_nodes[index];
            node.Dispose();
            m_nodes.RemoveAt(index);
        }
    }

    /// <summary>
    /// 插入节点
    /// </summary>
    /// <param name="node"></param>
    public void AddNodeAt(Node node, int index)
    {
        // List.Insert throws ArgumentOutOfRangeException for an index greater than the node count.
        if (!m_nodes.Contains(node))
        {
            node.scrollPanel = this;
            m_nodes.Insert(index, node);
        }
    }

    /// <summary>
    /// Has no range check; the list indexer throws for a bad index.
    /// </summary>
    public Node GetNodeAt(int index)
    {
        return m_nodes[index];
    }

    public delegate bool FindNodeDelegate(Node node);
    /// <summary>
    /// 查找节点
    /// </summary>
    /// <param name="findDelegate">返回true找到了这个节点，false 继续查找</param>
    /// <returns>没有找到任何节点， 返回null</returns>
    public Node FindNode(FindNodeDelegate findDelegate)
    {
        // Returns the first match in list order.
        for (int i = 0; i < m_nodes.Count; i++)
        {
            Node node = m_nodes[i];
            if (findDelegate(node))
            {
                return node;
            }
        }

        return null;
    }

    void Update()
    {
        // Animation mode skips layout, clamping, dragging and drawing for the frame.
        if (m_animaMode)
        {
            return;
        }
        // Layout runs first so m_maxVolume and node positions are current before the clamp below
        // uses them.
        LayoutNode();

        //未被拖拽时
        if (!m_isDraging)
        {
            //当滚动面板大小 大于滚动区域时，滚动位置限制到最大滚动值
            if (m_maxVolume > scrollVolume)
            {
                // E.g. m_maxVolume 500 and scrollVolume 300 allow 0 to 200, so a target of 250
                // becomes 200 and -20 becomes 0.
                m_targetPosition = Mathf.Clamp(m_targetPosition, 0, (m_maxVolume - scrollVolume));
            }
            else//否则，滚动位置回到头部
            {
                m_targetPosition = 0;
            }
        }

        //如果正在被拖拽
        if (m_isDraging)
        {
            if (Singleton<UIToken>.IN.HasToken(token))
            {
                //增加鼠标按下的时间
                m_dragTime += Timer.appDeltaTime;
                float val = 0.0f;
                // Horizontal subtracts delta.x, so dragging left increases the position; vertical
                // adds delta.y.
                if (m_direction == ScrollDirection.Horizontal)
                {
                    val -= Toucher.delta.x;
                }
                else
                {
                    val += Toucher.delta.y;
                }
                //控制滚动面板的目标滚动值
                m_targetPosition += val * m_scrollSpeed;
                //当鼠标未按下，并且当前状态是被拖拽对象，则推出拖拽状态
                if (!Toucher.isTouch||!m_mouseEnabled)
                {
                    // The drag ends on release, but this frame's delta has already been applied.
                    m_isDraging = false;
                }
            }
            else
            {
                m_isDraging = false;
            }
        }

        // At rest, a redraw happens only while some node is still not sleeping, that is, moving or
        // within its refresh countdown; otherwise nothing is drawn.
        if (m_targetPosition == m_position)
        {

                for (int i = 0; i < m_nodes.Count; i++)
                {
                    Node node = m_nodes[i];
                    if (!node.isSleep)
                    {
                        DrawOnPosition(m_position);
                        return;
                    }
                }
            
        }

        else
        {
            // Snapping within the sleep threshold ends the easing, which would otherwise approach
            // the target without reaching it; e.g. a threshold of 1, position 99.5 and target 100
            // snap to 100.
            if(Mathf.Abs(m_targetPosition - m_position)<m_sleepThreshold)
            {
                m_position = m_targetPosition;
            }
            else
            {
                // t is lerpSpeed times frame time, e.g. 10 × 0.016 = 0.16 covers 16% of the
                // remaining gap; a t above 1 is clamped, landing on the target.
                m_position = Mathf.Lerp(m_position, m_targetPosition, m_lerpSpeed * Timer.appDeltaTime);

            }
            DrawOnPosition(m_position);
        }





    }

    public void ScrollTo(float val)
    {
        // Only sets the target; Update eases towards it and clamps it while not dragging.
        m_targetPosition = val;
    }

    /// <summary>
    /// Sets both positions so no easing follows. nodeSpeed is raised to float.MaxValue during
    /// Refresh so each node's lerp t clamps to 1 and it lands on its target; the old speed is then
    /// restored.
    /// </summary>
    public void ScrollToNow(float val)
    {
        m_targetPosition = m_position = val;
        float tempNodeSpeed = nodeSpeed;
        nodeSpeed = float.MaxValue;
        Refresh();
        nodeSpeed = tempNodeSpeed;
    }

    /// <summary>
    /// Restarting the countdown on the first node is enough, since one non-sleeping node makes
    /// Update redraw at rest.
    /// </summary>
    public void WakeUp()
    {
        if (m_nodes.Count > 0)
        {
            m_nodes[0].Refresh();
        }
    }

    /// <summary>
    /// Does not check animation mode, so it lays out and draws even while Update is stopped.
    /// </summary>
    public void Refresh()
    {
        //布局
        LayoutNode();
        DrawOnPosition(m_position);
    }

    //禁用所有节点动画
    public void DisableNodeFadeOut()
    {
        // Sets every node's fade progress to 1.
        for (int i = 0; i < m_nodes.Count; i++)
        {
            m_nodes[i].SetFadeProgress(1.0f);
        }
    }

    /// <summary>
    /// The visible window runs from val to val plus scrollVolume, and a node that only touches an
    /// edge counts as outside it. E.g. with val 100 and scrollVolume 300, nodes spanning 36–100 or
    /// 400–464 are hidden.
    /// </summary>
    void DrawOnPosition(float val)
    {
        /*
         * 1.检查滚动区域，哪些Node应当被舍弃掉，不应显示
         * 1.1 如果原型rect.max < 0f , rect.min>scrollVolume,说明此项应该被舍弃
         * 1.2 将被遗弃的node返回
         * 2.检查滚动区域，哪些Node是新加入滚动区域
         * 2.1 如果Node节点为空，并且  原型rect.max<scrollVolume 并且 原型rect.min>0;说明此项已经加入滚动区域
         * 2.2 分配一个原型 并且显示此原型
         * 3.如果一直滚动，那么其他node应当一直显示(如果此原型非空)
         */

        float top = val;
        float bottom = val + scrollVolume;
        for (int i = 0, imax = m_nodes.Count; i < imax; i++)
        {
            Node node = m_nodes[i];
            //1.2
            if (node.max <= top || node.min >= bottom)
            {
                if (node.prototype != null)
                {
                    node.prototype.node = null;
                    ReturnPrototype(node.prototype);
                    node.prototype = null;
                }
            }
            else//3
            {

                //2.2
                if (node.prototype == null)
                {
                    AllocPrototype(node);
                }
                node.prototype.node = node;
                // The prototype is renamed to the node's current index on every draw.
                node.prototype.name = i + "";

                node.DrawPrototype(val);

            }
        }
    }

    /// <summary>
    /// The first node starts at borderTop plus padding, with spacing between nodes only. E.g.
    /// borderTop 10, padding 5, spacing 4 and three nodes of 64 give targets 15, 83 and 151, ending
    /// at 215. m_maxVolume is then 215 + 5 + borderBottom.
    /// </summary>
    void LayoutNode()
    {
        float offset = m_borderTop + m_padding;
        Node pNode = null;
        for (int i = 0, imax = m_nodes.Count; i < imax; i++)
        {
            Node node = m_nodes[i];

            node.scrollPanel = this;
            // The node eases towards the target set by the previous layout; the new target is
            // assigned just after.
            node.UpdateNodeInformation(i, pNode);
            node.targetPosition = offset;

            offset += node.volume;
            if (i != (imax - 1))
            {
                offset += m_spacing;
            }
            pNode = node;
        }

        m_maxVolume = offset + m_padding + m_borderBottom;
    }

    /// <summary>
    /// Reuses the last pooled prototype, or spawns one from the resource pool by prefab key when
    /// the pool is empty. Either way it is linked both ways, activated and parented to the panel.
    /// </summary>
    NNScrollPrototype AllocPrototype(Node node)
    {
        if (m_prototypePools.Count > 0)
        {
            NNScrollPrototype tProto = m_prototypePools[m_prototypePools.Count - 1];
            m_prototypePools.RemoveAt(m_prototypePools.Count - 1);
            tProto.node = node;
            node.prototype = tProto;
            tProto.cacheGameObject.SetActive(true);
            tProto.AddToPanel(panel);
            return tProto;
        }
        NNScrollPrototype p = PoolKit.ResPool(m_prefabKey).SpawnMono<NNScrollPrototype>();
        p.node = node;
        node.prototype = p;
        p.cacheGameObject.SetActive(true);
        p.AddToPanel(panel);
        return p;
    }

    /// <summary>
    /// A prototype already in the pool is not added twice; one being added is deactivated first.
    /// </summary>
    void ReturnPrototype(NNScrollPrototype prototype)
    {
        if (!m_prototypePools.Contains(prototype))
        {
            if (prototype.cacheGameObject.activeSelf)
            {
                prototype.cacheGameObject.SetActive(false);
            }
            m_prototypePools.Add(prototype);
        }
    }

    /// <summary>
    /// 清除所有的节点对象,但是保留原型池
    /// </summary>
    public void Clear()
    {
        // Disposing each node returns its prototype to the pool, which is kept.
        for (int i = 0; i < m_nodes.Count; i++)
        {
            Node node = m_nodes[i];
            node.Dispose();
        }

        m_nodes.Clear();
    }

    /// <summary>
    /// 清除节点和原型池
    /// </summary>
    public void Dispose()
    {
        // Nodes are cleared first so their prototypes reach the pool, and then every pooled
        // prototype is disposed too.
        Clear();

        for (int i = 0; i < m_prototypePools.Count; i++)
        {
            m_prototypePools[i].Dispose();
        }
        m_prototypePools.Clear();
    }

    /// <summary>
    /// 由外部的NNScrollPanelArea消息驱动
    /// </summary>
    /// <param name="go"></param>
    public void OnScrollPanelPress(GameObject go)
    {
        //如果当前没有被按下，则进入被按下状态
        if (!m_isDraging && mouseEnabled)
        {
            // Only starts a drag when none is running and the mouse is enabled, resetting the drag
            // timer.
            m_isDraging = true;
            m_dragTime = 0.0f;
        }
    }

    /// <summary>
    /// 滚动区域
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool HitTest(Vector3 pos)
    {
        // Tests the point against this component's collider bounds.
        Bounds bounds = collider.bounds;
        return GameTools.BoundTest(bounds, pos);
    }

    /// <summary>
    /// 滚动节点
    /// </summary>
    public class Node
    {
        /// <summary>
        /// 滚动节点原型
        /// </summary>
        public NNScrollPrototype prototype
        {
            // Null while the node lies outside the visible window.
            set; get;
        }

        /// <summary>
        /// 当前位置
        /// </summary>
        public float position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        /// <summary>
        /// 目标位置
        /// </summary>
        public float targetPosition
        {
            // The first assignment also sets the current position, so a new node appears at its
            // slot rather than easing in from its initial -1.
            set
            {
                m_targetPosition = value;
                if (m_isNew)
                {
                    m_isNew = false;
                    m_position = m_targetPosition;
                }
            }
            get
            {
                return m_targetPosition;
            }
        }

        /// <summary>
        /// A node is awake while its refresh countdown is above zero or while it has not reached
        /// its target.
        /// </summary>
        public bool isSleep
        {
            get
            {
                if (m_isRefresh > 0)
                {
                    return false;
                }
                return m_position == m_targetPosition;
            }
        }

        protected float m_targetPosition = 0;
        float m_fadeInProgress = 0;
        bool m_isNew = true;
        /// <summary>
        /// Counts down once per UpdateNodeInformation; starting at 5 keeps a new or refreshed node
        /// awake for five layouts.
        /// </summary>
        int m_isRefresh = 5;
        //当前位置
        protected float m_position = -1;

        public Node(NNScrollPanel scrollPanel)
        {
            this.scrollPanel = scrollPanel;
        }

        /// <summary>
        /// The node spans position to position plus volume along the scroll axis.
        /// </summary>
        public float min
        {
            get { return position; }
        }

        public float max
        {
            get { return position + volume; }
        }

        /// <summary>
        /// 所在的滚动列表
        /// </summary>
        public NNScrollPanel scrollPanel
        {
            set;
            get;
        }

        /// <summary>
        /// 此节点的体积 (高度)
        /// </summary>
        public virtual float volume { get { return 64.0f; } }

        /// <summary>
        /// Restores the five-layout countdown that keeps the panel redrawing.
        /// </summary>
        public void Refresh()
        {
            m_isRefresh = 5;
        }

        public void SetFadeProgress(float fadeProgress)
        {
            m_fadeInProgress = fadeProgress;
        }

        /// <summary>
        /// 更新此节点关于列表的计算信息 
        /// (在这里控制动画)
        /// </summary>
        /// <param name="index">第几项</param>
        /// <param name="previous">所依附的节点</param>
        public virtual void UpdateNodeInformation(int index, Node previous)
        {
            if (m_isRefresh > 0)
            {
                m_isRefresh--;
            }

            if (m_targetPosition != m_position)
            {
                // Eases by the panel's nodeSpeed times frame time; with float.MaxValue, t clamps
                // to 1 and the node lands on its target.
                m_position = Mathf.Lerp(m_position, m_targetPosition, scrollPanel.nodeSpeed * Timer.appDeltaTime);

                if (Mathf.Abs(m_targetPosition - m_position) < 0.0f)
                {
                    m_position = m_targetPosition;
                }
            }
        }

        /// <summary>
        /// Converts list offsets to panel-local coordinates centred on the clip. E.g. vertical with
        /// scrollVolume 300, scrollOffset 100, position 150 and volume 64 gives y = 150 + 100 − 150
        /// − 32 = 68. Horizontal with the same numbers gives x = −68.
        /// </summary>
        public virtual void DrawPrototype(float scrollOffset)
        {
            prototype.Initialize();
            prototype.cacheTransform.localScale = new Vector3(1, 1, 1);

            switch (scrollPanel.direction)
            {
                case ScrollDirection.Horizontal:
                    prototype.cacheTransform.localPosition = new Vector3(
                        (-scrollPanel.scrollVolume) * .5f - scrollOffset +
                        (m_position) + volume * .5f, 0, 0);
                    break;
                case ScrollDirection.vertical:
                    prototype.cacheTransform.localPosition = new Vector3(0,
                        (scrollPanel.scrollVolume) * 0.5f + scrollOffset -
                        (m_position) - volume * .5f, 0);
                    break;
            }
        }

        /// <summary>
        /// 释放节点
        /// </summary>
        public virtual void Dispose()
        {
            // The prototype is returned through scrollPanel, so that link must still be set; both
            // links are cleared afterwards.
            if (prototype != null)
            {
                scrollPanel.ReturnPrototype(prototype);
            }
            prototype = null;
            scrollPanel = null;
        }
    }
}
