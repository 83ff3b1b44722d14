/// <summary>
/// 由滚动面板分配的Node 代表一个UI信息
/// </summary>
public class NScrollNode
{
    /// <summary>
    /// Offset of the node's start in list coordinates, set by the panel during each layout pass.
    /// </summary>
    public float val;
    /// <summary>
    /// Subclasses set this in UpdateNodeVolume; layout reads it right after that call.
    /// </summary>
    public float volume;
    public NScrollItem item;

    /// <summary>
    /// 此Node处于睡眠状态
    /// </summary>
    public bool isSleep { get; protected set; }

    /// <summary>
    /// 当体积改变的时候调用
    /// </summary>
    public virtual void UpdateNodeVolume()
    {

    }

    public virtual void UpdateScrollItemLook()
    {

    }

    /// <summary>
    /// 释放自己
    /// </summary>
    public virtual void Dispose()
    {

    }
}
