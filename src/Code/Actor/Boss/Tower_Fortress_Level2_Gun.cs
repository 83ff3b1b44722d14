/*
 * Fires second-stage rockets from one side at a configured interval, holding fire while the
 * light-bolt gun on the same side is mid-shot. Time stops accumulating once it passes the
 * interval, and the gun then retries its target search every frame until a target is found.
 */
using Com.Data.Database;
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_Fortress_Level2_Gun : MonoBehaviour, IConfigUpdate
    {
        public Tower_FortressTower_Level2 root;
        public bool isLeft;
        public bool isPlaying;
        public bool isFiring;

        private float mTime;
        private float PARAM_FireInterval;
        private float PARAM_Speed;
        private float PARAM_Damage;
        private float PARAM_touchSize;
        private float PARAM_BombSize;

        public void UpdateConfig()
        {
            PARAM_FireInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.要塞楼层.Lv2-导弹释放间隔").floatValue;
        }

        public void Play()
        {
            isPlaying = true;
            mTime = 0;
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
                    // Left pairs with light-bolt gun 0 and right with gun 1. Returning leaves
                    // mTime above the interval, so the rocket fires on the first frame after that
                    // gun stops firing and a target exists.
                    if (isLeft && root.lightBoltGuns[0].isFiring)
                    {
                        return;
                    }
                    if (!isLeft && root.lightBoltGuns[1].isFiring)
                    {
                        return;
                    }
                    MagicActor actor;
                    if (GameTools.FindFloatingCrystal(isLeft, out actor))
                    {
                        mTime = 0;
                        FortressTowerRocketActor rocket = PoolKit.ResPool("Other/楼层_要塞楼层_状态二_导弹").SpawnMono<FortressTowerRocketActor>();
                        // The left gun fires from muzzle pivot 0 and the right gun from pivot 1 on
                        // the second-stage root.
                        rocket.Enter(isLeft, 1, actor, root.transform.TransformPoint(root.pivot[isLeft ? 0 : 1]), Vector3.up);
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
