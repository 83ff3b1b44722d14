using System;
using System.Reflection;
using Code.Actor;
using Com.Data.Database;
using Com.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The actors of a level: floors and balloons spawned from their pools into a running game,
    /// hit, dying and doing what their code does on death; magic, the sun and the sky town.
    /// </summary>
    public class ActorTests : EngineTest
    {
        readonly NormalGame game;

        public ActorTests()
        {
            DataLibrary.IN.Load();
            GameManager manager = GameManager.IN;
            UIPanelManager panels = new GameObject("Panels").AddComponent<UIPanelManager>();
            foreach (string name in new[] { "Tower", "Balloon", "TowerEffect", "Other", "SunShine", "TowerRocket", "FlyTower" })
            {
                panels.AddPanel(name);
            }
            // The game scene's root: its level loop is left off, the tests drive the actors.
            game = new GameObject("Game").AddComponent<NormalGame>();
            game.enabled = false;
            game.worldBound = new Bounds(Vector3.zero, new Vector3(2f, 4f, 0f));
            game.skyTown = Make<SkyTownActor>("SkyTown", t =>
            {
                Set(t, "SP_Town", Make<UISprite>("Town"));
                Set(t, "SP_DragSprite", Make<UISprite>("Drag"));
                t.cacheCrystal = new System.Collections.Generic.List<SkyTownCrystal>();
                t.localEndBound = new Bounds(Vector3.zero, new Vector3(2f, 0.2f, 0f));
            });
            game.skyTown.transform.position = new Vector3(0f, 1.8f, 0f);
            game.runtimeMenuTutorial = new NRuntimeMenuTutorial();
            Fill<LifeMenuUI>("MenuElement/Game/Common/ActorLifeBar", 8, u => u.SP_Sprite = Make<UISprite>("Life", u.transform));
            Fill<TowerDustController>("MenuElement/Game/Common/TowerDust", 8, d => { d.sprite = Make<UISprite>("Dust", d.transform); d.cacheGameObject = d.gameObject; });
            Fill<TowerBombHelper>(GameTools.TOWER_BOMB, 4, b => { b.bomb = Make<UISprite>("Bomb", b.transform); b.people = Make<UISprite>("People", b.transform); });
            Fill<SimpleSpriteHelper>("StrikeEffect/气球爆炸", 4, h => h.poolKey = "StrikeEffect/气球爆炸");
            Tower.baseTower = null;
            GameProgress.Reset();
            GameProgress.StartGame();
            // The game clock reads the engine's real time: two frames bring it to this test's.
            float unused = Timer.deltaTime;
            EngineHost.Run(2);
        }

        static T Make<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go.AddComponent<T>();
        }

        static T Make<T>(string name, Action<T> setup) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T t = go.AddComponent<T>();
            setup(t);
            go.SetActive(true);
            return t;
        }

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// Puts count objects with a T in the pool the code spawns from.
        /// </summary>
        static void Fill<T>(string key, int count, Action<T> setup) where T : Component
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = new GameObject(key);
                go.SetActive(false);
                T t = go.AddComponent<T>();
                setup(t);
                PoolKit.ResPool(key).Return(go);
            }
        }

        /// <summary>
        /// A floor spawned as the floor state info does: from the pool of its config name, placed
        /// under the stack and activated.
        /// </summary>
        T SpawnTower<T>(string configName, Action<T> setup = null) where T : Tower
        {
            Fill<T>("Tower/" + configName, 1, t =>
            {
                t.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0f);
                t.sprites = new[] { Make<UISprite>("Floor", t.transform) };
                if (setup != null) setup(t);
            });
            T tower = PoolKit.ResPool("Tower/" + configName).Spawn<GameObject>().GetComponent<T>();
            tower.gameObject.SetActive(true);
            UIPanelManager.AddWidgetToPanel("Tower", tower.cacheTransform);
            tower.cacheConfigID = GameManager.IN.towerConfig.FindIndex(c => c.name == configName);
            tower.cachePoolKey = configName;
            tower.MoveTo(0f, game.worldBound.min.y);
            tower.SetBaseTowerOnQueue();
            tower.Active();
            return tower;
        }

        /// <summary>
        /// A balloon spawned as the balloon state info does: from the pool of its config name.
        /// </summary>
        T SpawnBalloon<T>(string configName) where T : Balloon
        {
            FillBalloons<T>(configName, 1);
            T balloon = PoolKit.ResPool("Balloon/" + configName).SpawnMono<T>();
            balloon.cachePoolKey = configName;
            balloon.cacheConfigID = GameManager.IN.balloonConfig.FindIndex(c => c.name == configName);
            balloon.Active();
            return balloon;
        }

        static void FillBalloons<T>(string configName, int count) where T : Balloon
        {
            Fill<T>("Balloon/" + configName, count, b =>
            {
                b.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0f);
                b.sprites = new[] { Make<UISprite>("Balloon", b.transform), Make<UISprite>("Smoke", b.transform) };
            });
        }

        static Tower_FenLie SetUpSplitFloor(Tower_FenLie t)
        {
            t.sprites = new[] { Make<UISprite>("A", t.transform), Make<UISprite>("B", t.transform), Make<UISprite>("C", t.transform) };
            return t;
        }

        [Fact]
        public void NormalFloorDiesUnderHitsAndBlowsUp()
        {
            Tower_Normal floor = SpawnTower<Tower_Normal>("普通楼层");
            Assert.Equal(1, game.towerCollection.count);
            Assert.Same(floor, Tower.baseTower);
            float life = floor.life;

            Assert.Equal(HitResultState.Damage, floor.HitTheActor(this, 1f, floor.position, Vector3.down).state);
            Assert.Equal(life - 1f, floor.life);
            Assert.Equal(HitResultState.Destory, floor.HitTheActor(this, life, floor.position, Vector3.down).state);
            Assert.Equal(1, game.gameStatistics.towerKillNum);

            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(0, game.towerCollection.count);
            Assert.Null(Tower.baseTower);
            Assert.True(floor.isPool);
            Assert.Equal(1, PoolKit.ResPool("Tower/普通楼层").poolNum);
            Assert.True(PoolKit.ResPool(GameTools.TOWER_BOMB).poolNum == 3);
        }

        [Fact]
        public void SplitFloorSplitsIntoACopyAboveItThatDiesAlone()
        {
            Fill<Tower_FenLie>("Tower/分裂楼层", 1, t =>
            {
                t.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0f);
                SetUpSplitFloor(t);
            });
            Tower_FenLie floor = SpawnTower<Tower_FenLie>("分裂楼层", t => SetUpSplitFloor(t));
            // The split interval of the shipped data is 10 seconds.
            EngineHost.Run(Mathf.CeilToInt(10.5f / EngineHost.frameTime));
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(2, game.towerCollection.count);
            Tower copy = floor.top;
            Assert.IsType<Tower_FenLie>(copy);
            Assert.Same(floor, copy.bottom);

            copy.HitTheActor(this, copy.life, copy.position, Vector3.down);
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(1, game.towerCollection.count);
            Assert.Null(floor.top);
            Assert.Equal(1, game.gameStatistics.towerKillNum);
        }

        [Fact]
        public void ShieldTakesTheHitsBeforeTheBalloonDies()
        {
            Fill<BalloonShieldHelper>("Other/气球护盾", 1, h =>
            {
                h.main = Make<UISprite>("Main", h.transform);
                h.effect = Make<UISprite>("Effect", h.transform);
            });
            Ballon_QiQiu balloon = SpawnBalloon<Ballon_QiQiu>("普通气球");
            Assert.Equal(1, game.balloonCollection.count);
            float life = balloon.life;
            balloon.isShieldProtect = true;
            EngineHost.Run(5);

            // The shield holds 100 of damage.
            balloon.HitTheActor(this, 60f, balloon.position, Vector3.up);
            Assert.Equal(life, balloon.life);
            Assert.True(balloon.isShieldProtect);
            balloon.HitTheActor(this, 40f + life / 2f, balloon.position, Vector3.up);
            Assert.False(balloon.isShieldProtect);
            Assert.Equal(life / 2f, balloon.life);

            Assert.Equal(HitResultState.Destory, balloon.HitTheActor(this, life, balloon.position, Vector3.up).state);
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(0, game.balloonCollection.count);
            Assert.Equal(1, game.gameStatistics.balloonKillNum);
            // The shield and the balloon went back to the pools they came from.
            Assert.Equal(1, PoolKit.ResPool("Other/气球护盾").poolNum);
            Assert.Equal(1, PoolKit.ResPool("Balloon/普通气球").poolNum);
        }

        [Fact]
        public void SummonerCallsGhostsThatGoBackToTheirPool()
        {
            FillBalloons<Balloon_Ghost>("幽灵球", 2);
            Balloon_Summon summoner = SpawnBalloon<Balloon_Summon>("召唤球");
            // The summon interval of the shipped data is 6 seconds.
            EngineHost.Run(Mathf.CeilToInt(6.5f / EngineHost.frameTime));
            Assert.Empty(EngineHost.exceptions);
            int summoned = game.balloonCollection.count - 1;
            Assert.True(summoned > 0);
            Assert.Equal(2 - summoned, PoolKit.ResPool("Balloon/幽灵球").poolNum);

            Balloon ghost = null;
            game.balloonCollection.DoAll(b => { if (b is Balloon_Ghost) { ghost = b; return true; } return false; });
            ghost.HitTheActor(this, ghost.life, ghost.position, Vector3.up);
            summoner.HitTheActor(this, summoner.life, summoner.position, Vector3.up);
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(summoned - 1, game.balloonCollection.count);
            Assert.Equal(2, game.gameStatistics.balloonKillNum);
            Assert.Equal(3 - summoned, PoolKit.ResPool("Balloon/幽灵球").poolNum);
        }
    }
}
