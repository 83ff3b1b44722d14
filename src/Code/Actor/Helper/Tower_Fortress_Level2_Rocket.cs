/*
 * Customises the shared rocket helper for the fortress tower's second-stage rocket, using the
 * second-stage fly animation, the common burst animation and the second-stage pool. Play resets
 * position, heading and speed 0.2 and makes the sprite transparent. Update then spends one second
 * on build-up: alpha rises to 1, the rocket drifts up at 0.2 per second and its scale grows from
 * 0.2 to 1. After that the base Update takes over flight. Stop returns the object to the same pool
 * the second-stage gun spawns from.
 */
using UnityEngine;

namespace Code.Actor.Helper
{
    public class Tower_Fortress_Level2_Rocket : RocketTowerRocketHelper
    {
        private static string[] mFlyAnimName;
        private static string[] mBombAnimName;

        private float mBuiltTime;

        public override void Play(Vector3 wpos, Vector3 up)
        {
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
            // The lists are static, so the first instance to play fills them for every
            // second-stage rocket.
            if (mFlyAnimName == null)
            {
                mFlyAnimName = cacheSprite.FindAnimationList("要塞楼层_状态二_导弹 ");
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
            // Example: with a delta of 0.1 the build-up lasts about ten frames; the first frame
            // sets alpha 0.1 and scale 0.28.
            if (mBuiltTime < 1f)
            {
                mBuiltTime += Timer.deltaTime;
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

        protected override void Bomb()
        {
            cacheSprite.SetAnimationDirect(mBombAnimName);
            cacheSprite.length = 0.6f;
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.ClampForever;
        }

        public override void Stop()
        {
            PoolKit.ResPool("Other/楼层_要塞楼层_状态二_导弹").Return(cacheGameObject);
        }
    }
}
