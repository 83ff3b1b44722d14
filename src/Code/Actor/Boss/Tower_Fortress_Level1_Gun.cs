/*
 * Fires first-stage rockets from one side of the fortress tower at a configured interval. Update
 * accumulates time while playing and, once past the interval, looks for a floating crystal target.
 * Only a found target resets the timer and spawns a pooled rocket at that side's muzzle pivot, so
 * without a target the gun retries every frame.
 */
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_Fortress_Level1_Gun : MonoBehaviour, IConfigUpdate
    {
        public Tower_FortressTower_Level1 level1;
        public bool isMirror;
        public UISprite cacheSprite;

        private float PARAM_FireInterval;
        private bool mIsPlaying;
        private float mTime;

        public void UpdateConfig()
        {
            PARAM_FireInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.要塞楼层.Lv1-导弹释放间隔").floatValue;
        }

        public void Play()
        {
            if (cacheSprite == null)
            {
                cacheSprite = GetComponent<UISprite>();
            }
            mIsPlaying = true;
            mTime = 0;
        }

        public void Stop()
        {
            mIsPlaying = false;
        }

        private void Update()
        {
            if (mIsPlaying)
            {
                mTime += Timer.deltaTime;
                if (mTime > PARAM_FireInterval)
                {
                    MagicActor actor;
                    if (GameTools.FindFloatingCrystal(!isMirror, out actor))
                    {
                        mTime = 0;
                        FortressTowerRocketActor rocket = PoolKit.ResPool("Other/楼层_要塞楼层_状态一_导弹").SpawnMono<FortressTowerRocketActor>();
                        // isMirror selects muzzle pivot 1 instead of 0, and it inverts the side
                        // flag passed to both the target search and the rocket.
                        rocket.Enter(!isMirror, 1, actor, level1.transform.TransformPoint(level1.pivot[isMirror ? 1 : 0]), Vector3.up);
                    }
                }
            }
        }
    }
}
