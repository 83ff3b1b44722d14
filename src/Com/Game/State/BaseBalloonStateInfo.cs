using System.Collections.Generic;
using UnityEngine;

namespace Com.Game.State
{
    /// <summary>
    /// Spawns balloons while the level plays: as many per second as the level's balloon difficulty
    /// gives for the time played, each one picked at random among the balloons the level's
    /// balloonLimit allows ("名字", "名字xN" for at most N, "ALL"; joined by '、').
    /// </summary>
    public class BaseBalloonStateInfo : BaseStateInfo
    {
        /// <summary>
        /// Time since the last balloon.
        /// </summary>
        public float time;

        /// <summary>
        /// Seconds between two balloons.
        /// </summary>
        public float interval;

        public override void OnPlay()
        {
            base.OnPlay();
            time = 0f;
        }

        public override void Update()
        {
            if (string.IsNullOrEmpty(BaseGame.runtimeLevel.config.balloonLimit))
                return;

            BlackHoleHelper holeHelper = Singleton<GameObjectReference>.IN.blackHoleHelper;
            if (holeHelper.isReady || !GameProgress.isGamePlaying)
                return;

            List<BalloonConfig> balloonConfigs = Singleton<GameManager>.IN.balloonConfig;
            for (int i = 0, len = balloonConfigs.Count; i < len; i++)
            {
                balloonConfigs[i].UpdateSpawnTime();
            }

            float numberPerSecond = BaseGame.runtimeLevel.config.gameLevelDifficulty.GetBallonSpawnNumberPerSecond(game.gameStatistics.time);
            if (numberPerSecond <= 0f)
                return;

            interval = 1.0f / numberPerSecond;
            time += Timer.deltaTime;
            if (time >= interval)
            {
                time = 0f;
                SpawnBalloon();
            }
        }

        /// <summary>
        /// 生成气球
        /// </summary>
        protected virtual Code.Actor.Balloon SpawnBalloon()
        {
            List<BalloonConfig> balloonConfigs = Singleton<GameManager>.IN.balloonConfig;
            List<BalloonConfig> list = new List<BalloonConfig>(balloonConfigs);
            LimitBalloon(list);
            if (list.Count == 0)
                return null;

            BalloonConfig config = list[Random.Range(0, list.Count)];
            Code.Actor.Balloon balloon = PoolKit.ResPool("Balloon/" + config.name).SpawnMono<Code.Actor.Balloon>();
            if (balloon == null)
            {
                Debug.LogError("气球无法创建~" + config.name);
                return null;
            }
            config.Refresh();
            balloon.cachePoolKey = config.name;
            balloon.cacheConfigID = balloonConfigs.IndexOf(config);
            balloon.Active();
            return balloon;
        }

        /// <summary>
        /// Removes from seed every balloon no pattern of the level's balloonLimit allows.
        /// </summary>
        public void LimitBalloon(List<BalloonConfig> seed)
        {
            string[] limits = BaseGame.runtimeLevel.config.balloonLimit.Split('、');
            seed.RemoveAll((BalloonConfig config) =>
            {
                for (int j = 0; j < limits.Length; j++)
                {
                    if (CanSpawn(config, limits[j]))
                        return false;
                }
                return true;
            });
        }

        private bool CanSpawn(BalloonConfig config, string pattern)
        {
            if (!config.isCanSpawn)
                return false;
            if (pattern == "ALL")
                return true;
            if (string.IsNullOrEmpty(pattern))
                return false;
            if (!pattern.Contains("x"))
                return pattern == config.name;

            string[] args = pattern.Split('x');
            int count = int.Parse(args[1]);
            return args[0] == config.name && game.gameStatistics.GetActorCount(args[0]) < count;
        }
    }
}
