/*
 * Pooled one-shot explosion sprite. Play activates it and resets the animation, and Update starts
 * it one frame later. Once playback passes 0.5 seconds, Stop hides the sprite and returns the
 * object to its pool.
 */
using UnityEngine;

namespace Code.Actor
{
    public class CrystalBombHelper : MonoBehaviour
    {
        public bool isPlaying;
        public UISprite sprite;

        public void Play()
        {
            this.gameObject.SetActive(true);
            isPlaying = true;
            this.sprite.enabled = false;
            this.sprite.GotoAndStop(0);
            this.sprite.wrap = WrapMode.ClampForever;
            this.sprite.length = 0.5f;
        }

        public void Stop()
        {
            isPlaying = false;
            this.sprite.enabled = false;
            PoolKit.ResPool("Other/魔法_浮空结晶_爆炸").Return(this.gameObject);
        }

        void Update()
        {
            if (isPlaying)
            {
                // Starting here rather than in Play delays the animation to the first Update after
                // Play.
                if (!this.sprite.enabled)
                {
                    this.sprite.enabled = true;
                    this.sprite.GotoAndPlay(0);
                }
                else if (this.sprite.time > this.sprite.length)
                {
                    this.Stop();
                }
            }
        }
    }
}
