/*
 * Drives one side's light-bolt attack as a three-phase cycle keyed on the gun sprite. Once the
 * interval has elapsed, an idle sprite starts playing as soon as a target is found, and isFiring
 * is raised. While the sprite plays with a target held, reaching frame 4 spawns a magic orb at the
 * side's pivot and drops the target. After that, when the sprite's time reaches its length, it is
 * reset to frame 0, isFiring is cleared and the timer restarts. The rocket gun on the same side
 * reads isFiring to hold its own fire.
 */
using Com.Data.Database;
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_Fortress_Level2_LightBoltGun : MonoBehaviour, IConfigUpdate
    {
        public Tower_FortressTower_Level2 root;
        public Transform cacheTransform;
        public UISprite cacheSprite;
        public bool isLeft;
        public bool isPlaying;
        public bool isFiring;

        private float mTime;
        private GameTools.DurativeTargetType mTargetType;
        private MagicActor mMagicActor;
        private float PARAM_FireInterval;

        public void UpdateConfig()
        {
            PARAM_FireInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.要塞楼层.Lv2-魔法球释放间隔").floatValue;
        }

        public void Play()
        {
            // Transform and sprite are cached on the first Play only, keyed on the transform being
            // unset.
            if (cacheTransform == null)
            {
                cacheTransform = transform;
                cacheSprite = GetComponent<UISprite>();
            }
            isPlaying = true;
            mTime = 0;
            cacheSprite.GotoAndStop(0);
            isFiring = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        private void Update()
        {
            if (isPlaying)
            {
                if (mTime > PARAM_FireInterval)
                {
                    //攻击一次
                    if (!cacheSprite.isPlaying)
                    {
                        if (GameTools.FindAurativeTarget(cacheTransform.position, isLeft, out mMagicActor, out mTargetType))
                        {
                            cacheSprite.GotoAndPlay(0);
                            // The cycle ends in the reset branch below, which waits for the
                            // sprite's time to reach its length.
                            cacheSprite.wrap = WrapMode.ClampForever;
                            isFiring = true;
                        }
                    }
                    else if (mMagicActor != null)
                    {
                        if (cacheSprite.currentFrame >= 4)
                        {
                            GameTools.CreateMagicOrbUnit(mMagicActor, root.transform.TransformPoint(root.pivot[isLeft ? 2 : 3]));
                            mMagicActor = null;
                        }
                    }
                    else
                    {
                        if (cacheSprite.time >= cacheSprite.length)
                        {
                            cacheSprite.GotoAndStop(0);
                            isFiring = false;
                            mTime = 0;

                        }
                    }
                }
                else
                {
                    mTime += Timer.deltaTime;
                }
            }
        }
    }
}
