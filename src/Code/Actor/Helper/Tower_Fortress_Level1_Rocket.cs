/*
 * Customises the shared rocket helper for the fortress tower's first-stage rocket: it supplies the
 * fly and burst animations and returns the rocket to the first-stage pool. For the first second
 * after Play, Update only fades the rocket in, drifts it upward and scales it from 0.2 to 1. After
 * that it hands over to the base Update. The animation lists are static and are filled by the
 * first Play of any instance.
 */
using UnityEngine;

namespace Code.Actor.Helper
{
    public class Tower_Fortress_Level1_Rocket : RocketTowerRocketHelper
    {
        private static string[] mFlyAnimName;
        private static string[] mBombAnimName;

        private float mBuiltTime;

        public override void Play(Vector3 wpos, Vector3 up)
        {
            // Panel and component references are cached on first use, keyed on mPanel being unset.
            if (mPanel == null)
            {
                mPanel = UIPanelManager.FindPanelByName("TowerRocket");
                cacheSprite = GetComponent<UISprite>();
                cacheGameObject = cacheSprite.gameObject;
                cacheTransform = cacheSprite.cachedTransform;
            }
            cacheGameObject.SetActive(true);
            UIPanelManager.AddWidgetToPanel("TowerRocket", cacheSprite);
            cacheSprite.MakePixelPerfect();
            if (cacheSprite.isAnima)
            {
                cacheSprite.GotoAndPlay(0);
            }
            mIsBomb = false;
            wpos.z = mPanelZ;
            cacheTransform.position = wpos;
            cacheTransform.up = up;
            if (mFlyAnimName == null)
            {
                mFlyAnimName = cacheSprite.FindAnimationList("要塞楼层_状态一_导弹 ");
                mBombAnimName = cacheSprite.FindAnimationList("要塞楼层_导弹爆炸 ");
            }
            mAngle = 0;

            cacheSprite.alpha = 0;
            cacheSprite.SetAnimationDirect(mFlyAnimName);
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.Loop;
            mSpeed = 0.2f;
            mBuiltTime = 0;
        }

        protected override void Update()
        {
            if (mBuiltTime < 1f)
            {
                mBuiltTime += Timer.deltaTime;
                // Example: half a second in, alpha is 0.5, the scale is 0.8 × 0.5 + 0.2 = 0.6, and
                // the rocket has risen about 0.1.
                var _value = mBuiltTime / 1f;
                cacheSprite.alpha = _value;
                var _wpos = cacheTransform.position;
                _wpos.y += 0.2f * Timer.deltaTime;
                cacheTransform.position = _wpos;
                var _ss = 0.8f * _value + 0.2f;
                cacheSprite.pixelScale = new Vector3(_ss, _ss, 0);
            }
            else
            {
                base.Update();
            }
        }

        /// <summary>
        /// This overrides only the burst visuals: the burst lasts 0.6, and ClampForever keeps it
        /// from looping.
        /// </summary>
        protected override void Bomb()
        {
            cacheSprite.SetAnimationDirect(mBombAnimName);
            cacheSprite.length = 0.6f;
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.ClampForever;
        }

        public override void Stop()
        {
            PoolKit.ResPool("Other/楼层_要塞楼层_状态一_导弹").Return(cacheGameObject);
        }
    }
}
