/*
 * Lighting effect that, on Play, fetches its UISprite if the field is empty and resizes it with
 * MakePixelPerfect. It exposes that sprite's alpha as a property and returns its object to its own
 * pool key when stopped.
 */
using UnityEngine;

/// <summary>
/// 工程楼层特效
/// </summary>
public class GongChengTowerEffectLighting : TowerEffectLighting
{
    public UISprite cacheSprtie;

    public float alpha
    {
        get
        {
            return this.cacheSprtie.alpha;
        }
        set
        {
            this.cacheSprtie.alpha = value;
        }
    }

    public override void Play()
    {
        base.Play();
        if (this.cacheSprtie == null)
        {
            this.cacheSprtie = this.GetComponent<UISprite>();
        }
        this.cacheSprtie.MakePixelPerfect();

    }

    public override void Stop()
    {
        base.Stop();
        PoolKit.ResPool("Other/楼层_工程楼层_光芒").Return(this.cacheGameObject);
    }
}
