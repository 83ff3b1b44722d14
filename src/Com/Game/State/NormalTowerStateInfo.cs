/*
 * Chooses the next floor for normal tower levels, and each frame advances every config's spawn
 * timer and the shared climb speed. GenerateTowerConfig filters GameManager's tower configs
 * through the level's towerLimit patterns. It then either picks a level-0 config outright on a 30%
 * roll, or shuffles the allowed configs and takes the first that passes the repetition and
 * situational rules. Picks from the second path are recorded by index in
 * m_generateTowerConfigIndex, which SameTower, SameTypeTower and FindTower read from newest to
 * oldest. OnPlay creates that list, so it must run before generation.
 */
using System.Collections.Generic;
using UnityEngine;
using TowerType = Code.Actor.Tower_Normal.TowerType;

namespace Com.Game.State
{
    /// <summary>
    /// 正常游戏状态
    /// 所有逻辑在这里进行
    /// 所有对象的行为由这里控制
    /// 首先会有一帧得时间让白洞清理画面，这样就可以视为区块加载
    /// </summary>
    public class NormalTowerStateInfo : BaseTowerStateInfo
    {
        /// <summary>
        /// 塔创建配置
        /// </summary>
        protected TowerGenerateSetting m_generateSetting;

        /// <summary>
        /// 种子池
        /// </summary>
        protected List<int> m_generateLevel = new List<int>();

        /// <summary>
        /// A fresh history per play means repetition checks never see floors from a previous run.
        /// </summary>
        public override void OnPlay()
        {
            base.OnPlay();

            m_generateTowerConfigIndex = new List<int>();
        }


        public override void Update()
        {
            base.Update();

            // These run even on frames where base.Update returned early, so spawn timers and climb
            // speed keep updating while spawning is off.
            List<TowerConfig> towerConfigs = Singleton<GameManager>.IN.towerConfig;
            for (int i = 0, len = towerConfigs.Count; i < len; i++)
            {
                TowerConfig config = towerConfigs[i];
                config.UpdateSpawnTime();
            }

            // 爬塔速度
            float time = BaseGame.runtimeGame.gameStatistics.time;
            // gameStatistics.time stops advancing when not playing, so the speed holds steady
            // then.
            baseTowerUpSpeed = BaseGame.runtimeLevel.config.gameLevelDifficulty.GetTowerClimbSpeed(time);
           
        }

        /// <summary>
        /// 随机产生一个塔层
        /// </summary>
        protected override TowerConfig GenerateTowerConfig()
        {
            float time = BaseGame.runtimeGame.gameStatistics.time;
            List<TowerConfig> towerConfigs = Singleton<GameManager>.IN.towerConfig;
            List<TowerConfig> list = new List<TowerConfig>();

            // 30%的几率生成增幅塔
            if (UnityEngine.Random.value < 0.3f)
            {
                // A level-0 pick on this path skips the repetition rules and is not added to the
                // history.
                list.Clear();
                for (int i = 0; i < towerConfigs.Count; i++)
                {
                    TowerConfig towerConfig = towerConfigs[i];

                    if (towerConfig.Level == 0)
                        list.Add(towerConfig);
                }

                LimitTower(list);

                // Random.Range with int arguments excludes the maximum, so each level-0 candidate
                // has an equal chance.
                if (list.Count > 0)
                    return list[Random.Range(0, list.Count)];

                // With no allowed level-0 config, this falls through to the full list, which
                // LimitTower filters below.
                list.AddRange(towerConfigs);
            }
            else
                list.AddRange(towerConfigs);


            // In the 30% branch this filters all floors again after no level-0 floor passed.
            LimitTower(list);

            if (list.Count > 0)
            {
                // 打乱塔列表
                list.Sort((x, y) =>
                    {
                        // A comparer that returns a random sign randomizes the order; the loop
                        // below then takes candidates from the front.
                        return UnityEngine.Random.value > 0.5f ? 1 : -1;
                    });

                // 打印生成池的顺序
                if (Debug.isDebugBuild)
                {
                    string s = string.Empty;
                    for (int i = 0, len = list.Count; i < len; i++)
                    {
                        s += list[i].name + " ";
                    }

                    Debug.Log("<color=#FFFF00>" + "创建种子数组 " + s + "</color>");
                }   

                while (list.Count > 0)
                {
                    // 限定塔数量
                    int index = 0;

                    TowerConfig generateConfig = list[index];

                    list.RemoveAt(index);

                    bool flag = true;
                    // Level-0 configs skip all of these checks and are always accepted.
                    if (generateConfig.Level != 0)
                    {
                        // Configs of the 无效果楼层 type get looser caps: they are rejected after 6
                        // identical or 8 same-type picks at the end of the history. Other configs
                        // are rejected at 3 and 5. E.g. a history ending A, A, A rejects A unless
                        // A is of that type.
                        if (generateConfig.Type == "无效果楼层")
                        {
                            if (SameTower(generateConfig) >= 6)
                                flag = false;

                            if (SameTypeTower(generateConfig) >= 8)
                                flag = false;
                        }
                        else
                        {
                            if (SameTower(generateConfig) >= 3)
                                flag = false;

                            if (SameTypeTower(generateConfig) >= 5)
                                flag = false;
                        }

                        if (generateConfig.name == "烟雾楼层" || generateConfig.name == "祭坛楼层")
                        {
                            // FindTower returns only -1 or the newest index. This therefore
                            // rejects the floor when it was the last pick and the history holds at
                            // most 10 entries; e.g. a Count of 4 ending in it gives 3.
                            int findIndex = FindTower(generateConfig.name);
                            if (findIndex != -1 && findIndex <= 9)
                            {
                                flag = false;
                            }
                        }

                        if (generateConfig.name == "磁石楼层")
                        {
                            if (BaseGame.runtimeGame.skyTown.isDragging)
                                flag = false;
                        }
                    }

                    if (flag)
                    {
                        string key = "塔层/" + generateConfig.name;

                        // 清理剩余种子池
                        list.Clear();

                        // Trims before adding, so the history peaks at 51 entries: 51, remove to
                        // 50, add to 51.
                        if (m_generateTowerConfigIndex.Count > 50)
                            m_generateTowerConfigIndex.RemoveAt(0);

                        // Stores the list index rather than the config; the helpers below look the
                        // config up again by that index.
                        m_generateTowerConfigIndex.Add(towerConfigs.IndexOf(generateConfig));
                        return generateConfig;
                    }
                }
            }
            else
                Debug.LogError("楼层种子为0");

            // Reached when towerLimit leaves no allowed config, or when every shuffled candidate
            // was rejected; SpawnTower then creates no floor.
            return null;
        }

        /// <summary>
        /// 最近指定塔的个数
        /// </summary>
        /// <returns>The tower.</returns>
        private int SameTower(TowerConfig config)
        {
            // Counts the unbroken run at the newest end of the history whose config is this very
            // object. E.g. indices [2, 4, 4] for config 4 give 2, and [4, 2] give 0.
            int sum= 0;

            List<TowerConfig> towerConfigs = Singleton<GameManager>.IN.towerConfig;

            for (int i = m_generateTowerConfigIndex.Count - 1; i >= 0; i--)
            {
                int index = m_generateTowerConfigIndex[i];
                TowerConfig towerConfig = towerConfigs[index];
                if(towerConfig == config)
                {
                    sum++;
                }
                else
                {
                    break;
                }
            }
            return sum;
        }

        /// <summary>
        /// 最近这类塔的个数
        /// </summary>
        /// <returns>The type tower.</returns>
        private int SameTypeTower(TowerConfig config)
        {
            // Same run count as SameTower but matched on Type, so different configs of one type
            // extend the run.
            int sum= 0;

            List<TowerConfig> towerConfigs = Singleton<GameManager>.IN.towerConfig;

            for(int i= m_generateTowerConfigIndex.Count - 1; i >= 0; i--)
            {
                int index = m_generateTowerConfigIndex[i];
                TowerConfig towerConfig = towerConfigs[index];
                if(towerConfig.Type == config.Type)
                {
                    sum++;
                }
                else
                {
                    break;
                }
            }
            return sum;
        }

        /// <summary>
        /// 记录最近的一个
        /// </summary>
        /// <returns>The tower.</returns>
        /// <param name="name">Name.</param>
        private int FindTower(string name)
        {        
            // Only the newest entry is checked, because both branches leave the loop. Returns
            // Count - 1 if that entry has the name, otherwise -1, and -1 for an empty history.
            List<TowerConfig> towerConfigs = Singleton<GameManager>.IN.towerConfig;

            for(int i= m_generateTowerConfigIndex.Count - 1; i >= 0 ; i--)
            {
                int index = m_generateTowerConfigIndex[i];
                TowerConfig towerConfig = towerConfigs[index];
                if(towerConfig.name == name)
                {
                    return i;
                }
                else
                {
                    break;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes in place every config that matches none of the '、'-separated towerLimit
        /// patterns. i advances only when an entry is kept, so a removal never skips the next
        /// entry. An empty seed is left untouched.
        /// </summary>
        public void LimitTower(List<TowerConfig> seed)
        {
            string towerLimit = BaseGame.runtimeLevel.config.towerLimit;

            string[] towerLimitList = towerLimit.Split('、');

            if(seed.Count > 0)
            {
                int limitSum = towerLimitList.Length;
                for(int i= 0; i < seed.Count; )
                {
                    TowerConfig towerConfig = seed[i];
                    bool flag = true;
                    for (int j = 0; j < limitSum; j++)                    
                    {
                        string limit = towerLimitList[j];
                        if (CanSpawn(towerConfig, limit))
                        {
                            flag = false;
                            break;
                        }                        
                    }

                    if (flag)
                        seed.RemoveAt(i); 
                    else
                        i++;
                }
            }  
        }

        /// <summary>
        /// Patterns work as follows: ALL allows any spawnable config, and a plain name must equal
        /// config.name. namexN allows the config while fewer than N spawns of that name are
        /// recorded by GameStatistics.SpawnActor. E.g. with Foox2 and one recorded Foo spawn, Foo
        /// is allowed; after two spawns it is not. A config with isCanSpawn false is never allowed.
        /// </summary>
        private bool CanSpawn(TowerConfig config, string pattern)
        {
            if (!config.isCanSpawn)
                return false;

            if (pattern == "ALL")
                return true;

            if (string.IsNullOrEmpty(pattern))
                return false;

            if (!pattern.Contains("x"))
            {
                if (pattern == config.name)
                    return true;
                else
                    return false;
            }
            else
            {
                string[] args = pattern.Split('x');
                string name = args[0];
                // args[1] must be an integer, or int.Parse throws.
                int count = int.Parse(args[1]);

                int number = game.gameStatistics.GetActorCount(name);

                if (name == config.name && number < count)
                    return true;  
            }
            return false;
        }

		#region 塔信息

		[System.Serializable]
		protected class TowerGenerateSetting
		{
            // 强制连接相关
            public string generateName;
            public int generateNumber;
            public TowerType generateType;
            public int generateTypeCount;

            // 烟雾塔相关
            public int YanWuTowerCount;

            // 祭坛塔相关
            public int JiTanTowerCount;

            // 磁石塔相关
            public Code.Actor.Tower CiShiTower;
            public float CiShiTowerTime;

			public List<TowerPreset> preset = new List<TowerPreset>();
		}

		protected class TowerPreset
		{
            public string name;
            public string key;
			public TowerType type;
			public int level;
		}

		#endregion
	}
}
