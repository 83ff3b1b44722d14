/*
 * Keeps tower floors stacked down to the world's lower bound. Each Update spawns floors while
 * there are none, there is no base tower, or the base tower's bottom is above that bound.
 * SpawnTowerNow stacks a given count at once. SpawnTower takes a TowerConfig from the overridable
 * GenerateTowerConfig, draws the floor from the pool, attaches it to the Tower panel and places it
 * just below the bound. The climb speed is static and shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.Game.State
{
	/// <summary>
	/// 正常游戏状态
	/// 所有逻辑在这里进行
	/// 所有对象的行为由这里控制
	/// 首先会有一帧得时间让白洞清理画面，这样就可以视为区块加载
	/// </summary>
	public class BaseTowerStateInfo : BaseStateInfo
	{
        /// <summary>
        /// 游戏时间
        /// </summary>
        public float time;

        /// <summary>
        /// 创建间隔
        /// </summary>
        public float interval;

        /// <summary>
        /// 每秒创建数量
        /// </summary>
        public float numberPerSecond;

        /// <summary>
        /// 爬升速度
        /// </summary>
        public static float baseTowerUpSpeed { get; protected set; }

        public float normalClimbSpeed;

        public static float tianQiTowerBuildBlockTime { get; set; }

        public static float rocketTowerBuildBlockTime { get; set; }

		/// <summary>
		/// 最近生成的楼层
		/// </summary>
		protected Code.Actor.Tower m_LastGenerateTower;

        /// <summary>
        /// 记录最近生成塔的索引
        /// </summary>
        protected List<int> m_generateTowerConfigIndex;

        /// <summary>
        /// Only debug builds set the shared climb speed here, from the difficulty curve at the
        /// current game time. NormalTowerStateInfo.Update reassigns it every frame anyway.
        /// </summary>
        protected override void LoadSetting() 
        {
            base.LoadSetting();

            if (Debug.isDebugBuild)
            {
                baseTowerUpSpeed = BaseGame.runtimeLevel.config.gameLevelDifficulty.GetTowerClimbSpeed(BaseGame.runtimeGame.gameStatistics.time);
                Debug.Log("<color=#FFFF00>关卡难度控制:楼层爬升速度 " + baseTowerUpSpeed + "</color>");               
            }             
        }

		public override void Update()
		{
            // An empty towerLimit turns off spawning for the level.
            if (string.IsNullOrEmpty(BaseGame.runtimeLevel.config.towerLimit))
                return;

			// Cleared every frame, so it refers only to a floor spawned during this Update.
			m_LastGenerateTower = null;

			BlackHoleHelper holeHelper = Singleton<GameObjectReference>.IN.blackHoleHelper;

			if (holeHelper.isReady || !GameProgress.isGamePlaying)
				return;
			
            int i = 0;
            while (true)
            {
               // Spawns while there are no floors, no base tower, or the base tower's bottom is
               // still above the world's lower bound.
               if (game.towerCollection.count == 0 ||
                   Code.Actor.Tower.baseTower == null ||
                   Code.Actor.Tower.baseTower.minY > game.worldBound.min.y)
               {
                   SpawnTower();
                   i++;
               }
               else
                   break;

               // i reaches 11 after the eleventh spawn, so one frame spawns at most 11 floors.
               // This also ends the loop when GenerateTowerConfig keeps returning null and nothing
               // is spawned.
               if (i > 10)
               {
                   Debug.Log("循环错误~");
                   break;
               }
            }		
		}

        /// <summary>
        /// 生成楼层
        /// </summary>
        protected virtual void SpawnTower()
        {       
            // 计算种子
            TowerConfig config = GenerateTowerConfig();

            // A null config spawns nothing.
            if (config != null)
            {
                // 生成模块并上升
                GameObject config_tower = PoolKit.ResPool("Tower/" + config.name).Spawn<GameObject>();
                config_tower.SetActive(true);
                config_tower.layer = LayerMask.NameToLayer("GUI");


                // 设置塔的数据
                Code.Actor.Tower tower = config_tower.GetComponent<Code.Actor.Tower>();

                m_LastGenerateTower = tower;

                if (tower == null)
                {
                    Debug.LogError("楼层无法创建~" + config.name);
                }
                config.Refresh();

                UIPanelManager.AddWidgetToPanel("Tower", tower.cacheTransform);

                tower.position.z = UIPanelManager.GetPanelZ("Tower");

                // The local transform is reset after the floor joins the Tower panel, so a pooled
                // object keeps no leftover offset, rotation or scale.
                config_tower.transform.localPosition = Vector3.zero;
                config_tower.transform.localEulerAngles = Vector3.zero;
                config_tower.transform.localScale = Vector3.one;

                // IndexOf gives -1 when config is not in GameManager's towerConfig list.
                tower.cacheConfigID = Singleton<GameManager>.IN.towerConfig.IndexOf(config);
                tower.cachePoolKey = config.name;

                // 修复图片
                if (tower is Code.Actor.Tower_Normal && tower.sprites.Length > 0)
                {
                    tower.sprites[0].MakePixelPerfect();
                }

                // 往下飞出来
                float height = game.worldBound.min.y - tower.paddingTop;
                // The floor is placed paddingTop below the lower bound; e.g. a bound of -5 and
                // paddingTop of 1.2 give y -6.2.
                tower.MoveTo(0, height);

                // 基地左右扩张
                tower.SetBaseTowerOnQueue();

                // 激活
                tower.Active();

                // 浮空楼层重置
                if (tower.top != null && tower.top is Code.Actor.Tower_FuKong)
                {
                    Code.Actor.Tower_FuKong top = tower.top as Code.Actor.Tower_FuKong;
                    top.Reset();
                }
            }
        }

        protected virtual string GenerateTowerPoolKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns null here, so without an override SpawnTower creates nothing.
        /// </summary>
        protected virtual TowerConfig GenerateTowerConfig()
        {
            return null;
        }

        /// <summary>
        /// 立即生成指定数量的楼层并依次排列
        /// </summary>
        public void SpawnTowerNow(int count)
        {
            for (int i = 0; i < count; i++)
            {
                SpawnTower();
            }

            // Tower.baseTower must be non-null here, even when count is 0. It is placed paddingTop
            // above the lower bound.
            Code.Actor.Tower.baseTower.MoveTo(game.worldBound.min.y + Code.Actor.Tower.baseTower.paddingTop);

            // Walks up the top chain, setting each floor's top neighbour to y + paddingTop +
            // top.paddingBottom; e.g. 0 + 1 + 0.8 = 1.8.
            for (Code.Actor.Tower tower = Code.Actor.Tower.baseTower; tower != null; tower = tower.top)
            {
                if (tower.top != null)
                {
                    tower.top.MoveTo(tower.position.y + tower.paddingTop + tower.top.paddingBottom);
                }
            }
        }
    }
}
