/*
 * Lighting effect with a looping one-second pulse: Update grows the main sprite and fades it in
 * and out each cycle, while a ring sprite breathes on a sine wave. Stop returns the object to its
 * pool key.
 */
using UnityEngine;

/// <summary>
/// 鼓风楼层特效
/// </summary>
public class GuFengTowerEffectLighting : TowerEffectLighting
{
    public UISprite sprite;

    public UISprite rigSprite;
    public bool isPlaying = false;
    public float time = 0;

    public override void Play()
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
            // value runs from 0 to 1 over each cycle; alpha rises over the first 0.3, holds at 1,
            // then falls over the last 0.1, so value 0.95 gives alpha 0.5.
            float value = this.time / 1f;

            if (value < 0.3f)
            {
                this.sprite.alpha = value / 0.3f * 1f;
            }
            else if (value > 0.9f)
            {
                this.sprite.alpha = (1 - (value - 0.9f) / 0.1f) * 1f;
            }
            else
            {
                this.sprite.alpha = 1;
            }
        
            // Scale grows linearly from 0.1 at the cycle start to 1.6 at value 1.
            float scale = value * 1.5f + 0.1f;
            if (time > 1)
            {
                time = 0;
            }

            sprite.pixelScale = new Vector3(scale, scale, 0);


            scale = this.rigSprite.pixelScale.x;

            // The ring's scale swings between 1.15 and 1.25 with global time, independent of the
            // pulse cycle.
            scale = 1.2f + Mathf.Sin(Timer.time * 3) * 0.05f;

            this.rigSprite.pixelScale = new Vector3(scale, scale, 0);
        }
    }

    public override void Stop()
    {
        base.Stop();
        PoolKit.ResPool("Other/楼层_鼓风楼层_光芒").Return(this.cacheGameObject);
    }
}
