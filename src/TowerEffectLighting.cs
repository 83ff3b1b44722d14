/*
 * Base for tower lighting effects: Play parents the object under the tower effect panel, resets
 * its scale and shows it; Move delegates positioning; Stop only hides it.
 */
using UnityEngine;

/// <summary>
/// 楼层光芒
/// </summary>
public class TowerEffectLighting : MonoHelper
{
    public virtual void Play()
    {
        UIPanelManager.AddWidgetToPanel("TowerEffect", this.cacheTransform);
        this.cacheTransform.localScale = Vector3.one;
        this.cacheGameObject.SetActive(true);
    }

    public virtual void Move(Vector3 wpos)
    {
        GameTools.Move(this.cacheTransform, wpos);
    }

    /// <summary>
    /// 停止光芒
    /// </summary>
    public virtual void Stop()
    {
        cacheGameObject.SetActive(false);
    }
}
