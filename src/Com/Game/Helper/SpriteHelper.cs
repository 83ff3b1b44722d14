/*
 * Plays a sprite animation once. When the animation time passes its length, it disables the sprite
 * and returns the object to the pool named in Update.
 */
namespace Com.Game.Helper
{
    using UnityEngine;

    public class SpriteHelper : MonoBehaviour
    {
        public string poolKey;
        public UISprite sprite;

        // Methods
        public void Play()
        {
            // Activating the object first lets OnEnable fetch the sprite before it is used, when
            // the object was inactive.
            base.gameObject.SetActive(true);
            sprite.enabled = true;
            sprite.GotoAndPlay(0);
            sprite.wrap = WrapMode.Once;
        }

        private void OnEnable()
        {
            sprite = base.GetComponent<UISprite>();
        }

        private void Update()
        {
            if (sprite.enabled && (sprite.time > sprite.length))
            {
                sprite.enabled = false;
                PoolKit.ResPool("Other/主菜单UI_选择目标无效").Return(base.gameObject);
            }
        }
    }
}
