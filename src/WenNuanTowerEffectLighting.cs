/*
 * Lighting effect that adds only pooling: after hiding the object, Stop returns it to its pool
 * key.
 */
using UnityEngine;

/// <summary>
/// 温暖楼层特效
/// </summary>
public class WenNuanTowerEffectLighting : TowerEffectLighting
{
    public override void Stop()
    {
        base.Stop();
        PoolKit.ResPool("Other/楼层_温暖楼层_光芒").Return(this.cacheGameObject);
    }
}
