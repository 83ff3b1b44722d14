/*
 * Base class for items that NScrollPanel creates or reuses for visible nodes. itemId holds the
 * node index while shown and -1 while pooled or unassigned.
 */
using UnityEngine;

/// <summary>
/// 由NScrollPanel创建的原型
/// 包含Item的基本表现
/// </summary>
public class NScrollItem : MonoBehaviour 
{
    public float volume;
    public int itemId = -1;

    //当前NScrollNode绑定的界面
    public NScrollNode node;

    /// <summary>
    /// 询问界面重置
    /// </summary>
    public virtual void Reset()
    {
        // Drops the old node link on reuse; the caller sets the new node.
        node = null;
    }

    public virtual void AddToPanel(UIPanel panel)
    {
    }

    public virtual void UpdateNode(NScrollNode node)
    {

    }

    public void Dispose()
    {
        itemId = -1;
        volume = 0;
    }
}
