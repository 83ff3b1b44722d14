/*
 * Spawns a single boss balloon on the first playing frame, then hands every later frame to
 * BaseBalloonStateInfo.Update. mSpawnCount is the flag that switches between the two.
 */
using UnityEngine;

namespace Com.Game.State
{
    public class BossBalloonstateInfo : BaseBalloonStateInfo
    {
        private int mSpawnCount; // 生成的气球数量

        public override void Update()
        {
            BlackHoleHelper holeHelper = Singleton<GameObjectReference>.IN.blackHoleHelper;

            if (holeHelper.isReady || !GameProgress.isGamePlaying)
                return;

            if (mSpawnCount < 1)
            {
                // FindIndex gives -1 when no config has that name, and the indexer below then
                // throws ArgumentOutOfRangeException.
                int index = Singleton<GameManager>.IN.balloonConfig.FindIndex(item=> { return item.name == "空中堡垒"; });

                BalloonConfig config = Singleton<GameManager>.IN.balloonConfig[index];
                Code.Actor.Balloon balloon = PoolKit.ResPool("Balloon/" + config.name).SpawnMono<Code.Actor.Balloon>();

                if (balloon == null)
                {
                    Debug.LogError(config.name);
                }
                balloon.cachePoolKey = config.name;
                balloon.cacheConfigID = index;

                balloon.Active();

                // interval is the reciprocal of the spawn rate at the current game time; e.g. 2
                // per second gives 0.5.
                interval = 1.0f / BaseGame.runtimeLevel.config.gameLevelDifficulty.GetBallonSpawnNumberPerSecond(BaseGame.runtimeGame.gameStatistics.time);

                mSpawnCount++;
                // The balloon starts two paddingBottom lengths below the world's lower bound.
                balloon.MoveTo(0, BaseGame.runtimeGame.worldBound.min.y - balloon.paddingBottom * 2);
            }
            else
            {
                base.Update();
            }
        }
    }
}
