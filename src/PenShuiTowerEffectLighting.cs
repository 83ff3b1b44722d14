/*
 * Lighting effect whose ring sprite repeats a one-second cycle in Update: it fades in over the
 * first 0.3, holds, and fades out over the last 0.3, while its scale grows from 0.1 to 4.7. Stop
 * returns the object to its pool key.
 */
using UnityEngine;

/// <summary>
/// 喷水楼层特效
/// </summary>
public class PenShuiTowerEffectLighting : TowerEffectLighting
{
    public UISprite sprite;

    public UISprite rigSprite;

    public bool isPlaying = false;
    public float time = 0;

    public void Play()
    {
        base.Play();
        isPlaying = true;
        time = 0;
    }

    void Update()
    {
        if (isPlaying)
        {
            this.time += Timer.deltaTime;
            float value = this.time / 1f;

            if (value < 0.3f)
            {
                this.rigSprite.alpha = value / 0.3f ;
            }
            else if (value > 0.7f)
            {
                this.rigSprite.alpha = (1 - (value - 0.7f) / 0.3f) ;
            }
            else
            {
                this.rigSprite.alpha = 1;
            }

            float scale = value * 4.6f + 0.1f;
            // The wrap happens after the scale is computed, so the last frame of each cycle is
            // still drawn at full size.
            if (time > 1)
            {
                time = 0;
            }

            this.rigSprite.pixelScale = new Vector3(scale, scale, 0);
        }
    }

    public override void Stop()
    {
        base.Stop();
        PoolKit.ResPool("Other/楼层_喷水楼层_光芒").Return(this.cacheGameObject);
    }
}
