/*
 * Runs the game's actors inside the engine host and checks what each one does when it is hit,
 * dies, summons, splits or is cast. xunit builds a new instance for each fact, so the
 * constructor's setup runs before every one: it makes the panels, a disabled NormalGame with its
 * world bound, a sky town with a body, the UI camera, sunny weather and pools the game code spawns
 * from. Each fact then takes actors out of pools with SpawnTower, SpawnBalloon or a spell. It hits
 * or moves them, steps the host some frames, and compares lives, collection counts, statistics and
 * pool sizes. Most facts also require EngineHost.exceptions to be empty, so errors thrown inside
 * frame updates fail them.
 */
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
        /// <summary>
        /// The scene root the facts read collections, statistics and the finish UI from.
        /// </summary>
        readonly NormalGame game;
        /// <summary>
        /// Registered as mainUICamera below, so the facts' WorldToScreenPoint calls and the game's
        /// own conversions go through the same camera.
        /// </summary>
        readonly Camera camera;

        public ActorTests()
        {
            // The scene's data library, then the persistent root with the player and the configs.
            DataLibrary.IN.Load();
            // The spell and sun facts set this player's mana, so loading must have made one.
            Assert.NotNull(GameManager.IN.player);
            UIPanelManager panels = new GameObject("Panels").AddComponent<UIPanelManager>();
            // Facts and actor code look panels up by these names (AddWidgetToPanel with "Tower",
            // FindPanel with "MagicBomb", FindPanelByName with "Balloon"), so each must exist
            // before anything spawns.
            foreach (string name in new[] { "Tower", "Balloon", "TowerEffect", "Other", "SunShine", "TowerRocket", "FlyTower", "MagicBomb" })
            {
                panels.AddPanel(name);
            }
            // The game scene's root: its level loop is left off, the tests drive the actors.
            game = new GameObject("Game").AddComponent<NormalGame>();
            game.enabled = false;
            // Centred on the origin, 2 wide and 4 tall, so min.y is -2, where SpawnTower puts
            // every floor.
            game.worldBound = new Bounds(Vector3.zero, new Vector3(2f, 4f, 0f));
            game.skyTown = Make<SkyTownActor>("SkyTown", t =>
            {
                // These fields are set by reflection because Set also reaches non-public fields.
                Set(t, "SP_Town", Make<UISprite>("Town"));
                Set(t, "SP_DragSprite", Make<UISprite>("Drag"));
                t.cacheCrystal = new System.Collections.Generic.List<SkyTownCrystal>();
                // An end bound 2 wide and 0.2 tall, as wide as the world bound.
                t.localEndBound = new Bounds(Vector3.zero, new Vector3(2f, 0.2f, 0f));
                // The town sits at y 1.8, inside the world bound's top at 2; the losing fact moves
                // a balloon to 1.7.
                t.transform.position = new Vector3(0f, 1.8f, 0f);
            });
            // The sky town's body: a box 0.6 wide around it.
            ActorVolume volume = game.skyTown.gameObject.AddComponent<ActorVolume>();
            volume.volumes.Add(new ActorVolume.Rectangle() { size = new Vector3(0.6f, 0.3f, 0f) });
            game.skyTown.volume = volume;
            camera = Make<Camera>("UICamera");
            camera.transform.position = new Vector3(0f, 0f, -10f);
            GameObjectReference.IN.mainUICamera = camera;
            game.runtimeMenuTutorial = new NRuntimeMenuTutorial();
            // The info UI's two roots; the killed-floor fact checks that actorRoot turns off when
            // the selected floor dies.
            Make<NActorInfoUI>("ActorInfo", u => { u.actorRoot = new GameObject("Actor"); u.magicRoot = new GameObject("Magic"); });
            // The level's spell bar, whose slot a launched magic cools.
            ((NRuntimeMenuUI)Scene.Part(typeof(NRuntimeMenuUI))).spellSlots = new System.Collections.Generic.List<NRunimeMenuSpellSlot>();
            // The scene's weather: a sunny day.
            game.environment = new Com.Game.Environment();
            game.environment.AddWeatherChange(game, WeatherType.Sunny, float.MaxValue);
            // Eight life bars and eight dust effects, so several actors can take one each.
            Fill<LifeMenuUI>("MenuElement/Game/Common/ActorLifeBar", 8, u => u.SP_Sprite = Make<UISprite>("Life", u.transform));
            Fill<TowerDustController>("MenuElement/Game/Common/TowerDust", 8, d => { d.sprite = Make<UISprite>("Dust", d.transform); d.cacheGameObject = d.gameObject; });
            // Four floor bombs: the normal-floor fact expects 3 left after one floor dies.
            Fill<TowerBombHelper>(GameTools.TOWER_BOMB, 4, b => { b.bomb = Make<UISprite>("Bomb", b.transform); b.people = Make<UISprite>("People", b.transform); });
            Fill<SimpleSpriteHelper>("StrikeEffect/气球爆炸", 4, h => h.poolKey = "StrikeEffect/气球爆炸");
            // baseTower is static, so it is cleared here, or a floor from an earlier fact would
            // still be the stack's base.
            Tower.baseTower = null;
            GameProgress.Reset();
            GameProgress.StartGame();
            // The game clock reads the engine's real time: two frames bring it to this test's.
            float unused = Timer.deltaTime;
            // Two frames after the game has started, before any fact spawns.
            EngineHost.Run(2);
        }

        /// <summary>
        /// The object is active at once; parent is optional.
        /// </summary>
        static T Make<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The object stays inactive while setup runs, so the fields are in place before it turns
        /// active.
        /// </summary>
        static T Make<T>(string name, Action<T> setup) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T t = go.AddComponent<T>();
            setup(t);
            go.SetActive(true);
            return t;
        }

        /// <summary>
        /// A misspelled field name makes GetField return null and SetValue throw
        /// NullReferenceException, which fails the fact at setup.
        /// </summary>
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
                // Each object is named after its pool key and inactive when returned, as a pooled
                // object waits.
                GameObject go = new GameObject(key);
                go.SetActive(false);
                T t = go.AddComponent<T>();
                setup(t);
                // ResPool(key) is the same pool SpawnTower, SpawnBalloon and the game code later
                // take from by that key.
                PoolKit.ResPool(key).Return(go);
            }
        }

        /// <summary>
        /// A floor spawned as the floor state info does: from the pool of its config name, placed
        /// under the stack and activated.
        /// </summary>
        T SpawnTower<T>(string configName, Action<T> setup = null) where T : Tower
        {
            // Fills one fresh floor under "Tower/" plus the config name, then spawns from that
            // pool; a pool filled earlier may hand out another of its objects instead.
            Fill<T>("Tower/" + configName, 1, t =>
            {
                // A box 0.4 by 0.1 as the floor's collider.
                t.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0f);
                t.sprites = new[] { Make<UISprite>("Floor", t.transform) };
                if (setup != null) setup(t);
            });
            T tower = PoolKit.ResPool("Tower/" + configName).Spawn<GameObject>().GetComponent<T>();
            tower.gameObject.SetActive(true);
            UIPanelManager.AddWidgetToPanel("Tower", tower.cacheTransform);
            // FindIndex gives -1 when no tower config has that name.
            tower.cacheConfigID = GameManager.IN.towerConfig.FindIndex(c => c.name == configName);
            tower.cachePoolKey = configName;
            // At x 0 and the world bound's bottom, -2 here.
            tower.MoveTo(0f, game.worldBound.min.y);
            // Joins the stack as its new base; the normal-floor fact shows the previous base
            // becomes this floor's top.
            tower.SetBaseTowerOnQueue();
            // Activated only after it is placed and queued.
            tower.Active();
            return tower;
        }

        /// <summary>
        /// A balloon spawned as the balloon state info does: from the pool of its config name.
        /// </summary>
        T SpawnBalloon<T>(string configName) where T : Balloon
        {
            // Same order as SpawnTower, but with no move or queue: the balloon stays where the
            // pool's object was until a fact moves it.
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
                // A box 0.1 by 0.1 as the balloon's collider.
                b.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0f);
                // Two sprites, the balloon and its smoke.
                b.sprites = new[] { Make<UISprite>("Balloon", b.transform), Make<UISprite>("Smoke", b.transform) };
            });
        }

        static Tower_FenLie SetUpSplitFloor(Tower_FenLie t)
        {
            // Three sprites for the split floor, where the others get one or two.
            t.sprites = new[] { Make<UISprite>("A", t.transform), Make<UISprite>("B", t.transform), Make<UISprite>("C", t.transform) };
            return t;
        }

        /// <summary>
        /// Frame names are name_0 to name_(frames-1); Animated("Change", parent, 10, 1f) gives
        /// Change_0 to Change_9 played over a length of 1.
        /// </summary>
        static UISprite Animated(string name, Transform parent, int frames, float length)
        {
            UISprite sprite = Make<UISprite>(name, parent);
            string[] names = new string[frames];
            for (int i = 0; i < frames; i++) names[i] = name + "_" + i;
            sprite.SetAnimationDirect(names);
            sprite.length = length;
            return sprite;
        }

        /// <summary>
        /// The fortress prefab's parts: its two stages with their guns, and the transform between.
        /// </summary>
        static void SetUpFortress(Code.Actor.Boss.Tower_FortressTower t)
        {
            Transform root = t.transform;
            t.sprites = new[] { Make<UISprite>("Body", root) };
            Code.Actor.Boss.Tower_FortressTower_Level1 level1 = Make<Code.Actor.Boss.Tower_FortressTower_Level1>("Level1", root);
            level1.tower = t;
            level1.cacheGameObject = level1.gameObject;
            // Six pivot slots for each stage.
            level1.pivot = new Vector3[6];
            level1.fogSprite = new[] { Make<UISprite>("Fog0", level1.transform), Make<UISprite>("Fog1", level1.transform) };
            level1.Level1Guns = new[] { Make<Code.Actor.Boss.Tower_Fortress_Level1_Gun>("Gun0", level1.transform), Make<Code.Actor.Boss.Tower_Fortress_Level1_Gun>("Gun1", level1.transform) };
            foreach (Code.Actor.Boss.Tower_Fortress_Level1_Gun gun in level1.Level1Guns)
            {
                gun.level1 = level1;
                gun.cacheSprite = gun.gameObject.AddComponent<UISprite>();
            }
            // The tower holds its first stage through level1Controller, which the fortress fact
            // checks.
            t.level1Controller = level1;

            Tower_Fortress_Transform change = Make<Tower_Fortress_Transform>("Transform", root);
            change.tower = t;
            // The stage change plays this 10-frame, one-second animation.
            change.sprite = new[] { Animated("Change", change.transform, 10, 1f) };
            t.levelTransformController = change;

            Code.Actor.Boss.Tower_FortressTower_Level2 level2 = Make<Code.Actor.Boss.Tower_FortressTower_Level2>("Level2", root);
            level2.tower = t;
            level2.cacheGameObject = level2.gameObject;
            level2.pivot = new Vector3[6];
            level2.ladder = Animated("Ladder", level2.transform, 6, 1f);
            level2.gunSprites = new[] { Make<UISprite>("GunSprite0", level2.transform), Make<UISprite>("GunSprite1", level2.transform) };
            level2.fogSprites = new[] { Make<UISprite>("Fog0", level2.transform), Make<UISprite>("Fog1", level2.transform) };
            level2.guns = new[] { Make<Code.Actor.Boss.Tower_Fortress_Level2_Gun>("Gun0", level2.transform), Make<Code.Actor.Boss.Tower_Fortress_Level2_Gun>("Gun1", level2.transform) };
            level2.lightBoltGuns = new[] { Make<Code.Actor.Boss.Tower_Fortress_Level2_LightBoltGun>("Bolt0", level2.transform), Make<Code.Actor.Boss.Tower_Fortress_Level2_LightBoltGun>("Bolt1", level2.transform) };
            // Index 0 is the left gun of each pair, index 1 the right.
            for (int i = 0; i < 2; i++)
            {
                level2.guns[i].root = level2;
                level2.guns[i].isLeft = i == 0;
                level2.lightBoltGuns[i].root = level2;
                level2.lightBoltGuns[i].isLeft = i == 0;
                // Each light-bolt gun gets a UISprite on its own object.
                level2.lightBoltGuns[i].gameObject.AddComponent<UISprite>();
            }
            t.level2Controller = level2;
        }

        [Fact]
        public void NormalFloorDiesUnderHitsAndBlowsUp()
        {
            // The first floor is spawned, then becomes the top of the second.
            Tower_Normal upper = SpawnTower<Tower_Normal>("普通楼层");
            // A new floor comes in under the stack as its base.
            Tower_Normal floor = SpawnTower<Tower_Normal>("普通楼层");
            Assert.Equal(2, game.towerCollection.count);
            Assert.Same(floor, Tower.baseTower);
            Assert.Same(upper, floor.top);
            // Life at spawn, read from the config.
            float life = floor.life;

            // One point of damage only lowers life.
            Assert.Equal(HitResultState.Damage, floor.HitTheActor(this, 1f, floor.position, Vector3.down).state);
            Assert.Equal(life - 1f, floor.life);
            // Damage equal to the remaining life kills it.
            Assert.Equal(HitResultState.Destory, floor.HitTheActor(this, life, floor.position, Vector3.down).state);
            Assert.Equal(1, game.gameStatistics.towerKillNum);

            // Thirty frames let the death play out and the floor return to its pool.
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(1, game.towerCollection.count);
            // The floor above is the base now, with nothing under it.
            Assert.Same(upper, Tower.baseTower);
            Assert.Null(upper.bottom);
            Assert.True(floor.isPool);
            // Each SpawnTower filled one and spawned one; the upper floor is still out and the
            // dead one came back, so 1 remains.
            Assert.Equal(1, PoolKit.ResPool("Tower/普通楼层").poolNum);
            // One of the pooled floor bombs went off.
            Assert.Equal(3, PoolKit.ResPool(GameTools.TOWER_BOMB).poolNum);
        }

        [Fact]
        public void EngineerFloorDiesWithoutItsLight()
        {
            // The engineer floor's light, which it takes on activation and must give back when it
            // dies.
            Fill<GongChengTowerEffectLighting>("Other/楼层_工程楼层_光芒", 1, l => l.cacheSprtie = l.gameObject.AddComponent<UISprite>());
            // The floor's private data object, wired to its transform before it spawns.
            Tower_GongCheng floor = SpawnTower<Tower_GongCheng>("工程楼层", t => Set(t, "mData", Scene.Wire(new Tower_GongCheng.Data(), t.transform)));
            EngineHost.Run(2);

            floor.HitTheActor(this, floor.life, floor.position, Vector3.down);
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.True(floor.isPool);
            // The light is back in its pool after the floor dies.
            Assert.Equal(1, PoolKit.ResPool("Other/楼层_工程楼层_光芒").poolNum);
        }

        [Fact]
        public void KilledFloorClosesItsInformationAndRing()
        {
            // One selection ring; clicking the floor takes it out (0 left), its death puts it back
            // (1).
            Fill<ActorSelectorUI>("MenuElement/Game/Common/ActorSelector", 1, r => { });
            NActorInfoUI info = SingletonBehavirour.GetInstance<NActorInfoUI>();
            Scene.Wire(info, info.transform);
            Tower_Normal floor = SpawnTower<Tower_Normal>("普通楼层");
            // A click sent as a message, as the input system would, then one step to react.
            floor.SendMessage("OnActorClick", floor.gameObject);
            EngineHost.Step();
            Assert.True(info.actorRoot.activeSelf);
            Assert.Equal(0, PoolKit.ResPool("MenuElement/Game/Common/ActorSelector").poolNum);

            floor.HitTheActor(this, floor.life, floor.position, Vector3.down);
            EngineHost.Run(30);
            Assert.False(info.actorRoot.activeSelf);
            Assert.Equal(1, PoolKit.ResPool("MenuElement/Game/Common/ActorSelector").poolNum);
        }

        [Fact]
        public void SplitFloorSplitsIntoACopyAboveItThatDiesAlone()
        {
            // One extra split floor in the pool beforehand, so SpawnTower leaves one there for the
            // copy.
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
            // Only the copy was killed; the original stays as the single floor.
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
            // The shield is switched on directly, and five frames let it appear from its pool.
            balloon.isShieldProtect = true;
            EngineHost.Run(5);

            // The shield holds 100 of damage.
            balloon.HitTheActor(this, 60f, balloon.position, Vector3.up);
            // 60 of damage is taken wholly by the shield.
            Assert.Equal(life, balloon.life);
            Assert.True(balloon.isShieldProtect);
            // The shield's remaining 40 goes first and the rest reaches the balloon; with a life
            // of 4 this hits for 42, and 2 gets through, leaving 2.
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
            // Two ghosts pooled; the summoner takes some of them out.
            FillBalloons<Balloon_Ghost>("幽灵球", 2);
            Balloon_Summon summoner = SpawnBalloon<Balloon_Summon>("召唤球");
            // The summon interval of the shipped data is 6 seconds.
            EngineHost.Run(Mathf.CeilToInt(6.5f / EngineHost.frameTime));
            Assert.Empty(EngineHost.exceptions);
            int summoned = game.balloonCollection.count - 1;
            Assert.True(summoned > 0);
            // Summoned ghosts came from this pool: of 2, 2 minus summoned remain.
            Assert.Equal(2 - summoned, PoolKit.ResPool("Balloon/幽灵球").poolNum);

            Balloon ghost = null;
            // ghost is set to the Balloon_Ghost found in the collection.
            game.balloonCollection.DoAll(b => { if (b is Balloon_Ghost) { ghost = b; return true; } return false; });
            ghost.HitTheActor(this, ghost.life, ghost.position, Vector3.up);
            summoner.HitTheActor(this, summoner.life, summoner.position, Vector3.up);
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            // The collection held the summoner and its ghosts; killing one ghost and the summoner
            // leaves summoned - 1.
            Assert.Equal(summoned - 1, game.balloonCollection.count);
            Assert.Equal(2, game.gameStatistics.balloonKillNum);
            // The killed ghost came back: 2 - summoned + 1.
            Assert.Equal(3 - summoned, PoolKit.ResPool("Balloon/幽灵球").poolNum);
        }

        [Fact]
        public void BallLightningCastBySpellHitsWhatItsAreaCovers()
        {
            // The selector sprite the spell shows; these magic facts set it before casting.
            game.magicSingleSprite = Make<UISprite>("Selector");
            Fill<MagicActor_L_QiuXingLei>("Magic/球形雷", 1, m =>
            {
                m.SP_Ball = Make<UISprite>("Ball", m.transform);
                string[] frames = new string[60];
                for (int i = 0; i < frames.Length; i++) frames[i] = "球形雷_" + i;
                m.SP_Ball.SetAnimationDirect(frames);
                m.SP_Ball.length = 2f;
            });
            Balloon touched = SpawnBalloon<Balloon_GuoTie>("锅贴球");
            Balloon near = SpawnBalloon<Balloon_GuoTie>("锅贴球");
            Balloon far = SpawnBalloon<Balloon_GuoTie>("锅贴球");
            // The ball lands at (0.2, 0): near is about 0.71 away, inside the range of 1, and far
            // is 1.5 away, outside it.
            touched.MoveTo(0.2f, 0f);
            near.MoveTo(0.7f, 0.5f);
            far.MoveTo(0.2f, -1.5f);
            Player player = GameManager.IN.player;
            // From 50 the cast costs 20, leaving 30, which is also the total cost counted below.
            player.SetManaValue(50f);

            // The player lets go over the first balloon: the ball goes there.
            EngineHost.SetMouse(camera.WorldToScreenPoint(new Vector3(0.2f, 0f, 0f)), false);
            Com.Game.Spell.BaseSpell spell = new Com.Game.Spell.BaseSpell("球形雷");
            MagicActor magic = spell.Spawn();
            Assert.IsType<MagicActor_L_QiuXingLei>(magic);
            Assert.Equal(30f, player.GetManaValue());
            EngineHost.Run(90);

            Assert.Empty(EngineHost.exceptions);
            // The spell's damage (2, less in the sun) within the shipped range of 1 around the ball.
            Assert.Equal(3f - spell.damage, touched.life, 4);
            Assert.Equal(3f - spell.damage, near.life, 4);
            Assert.Equal(3f, far.life);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(1, PoolKit.ResPool("Magic/球形雷").poolNum);
            Assert.Equal(20f, game.gameStatistics.totalCost);

            // Let go where it touches no balloon, the ball waits out its time and then bursts
            // over what its range covers.
            EngineHost.SetMouse(camera.WorldToScreenPoint(new Vector3(0.2f, -0.9f, 0f)), false);
            // This ball stops at (0.2, -0.9), 0.6 from far, inside its range.
            spell.Spawn();
            // Frames for 8 seconds, long enough for the ball's wait and burst.
            EngineHost.Run(Scene.Frames(8f));
            Assert.Equal(3f - spell.damage, far.life, 4);
            // Both balls ended back in their pool of one.
            Assert.Equal(1, PoolKit.ResPool("Magic/球形雷").poolNum);
        }

        [Fact]
        public void SunShineDraggedOntoTheSkyTownGivesPower()
        {
            // A sun with its sprite, which the drag starts from.
            game.sun = Make<SunActor>("Sun", s => s.sprite = Make<UISprite>("SunSprite", s.transform));
            // One sun shine pooled; the drag takes it out and ends by returning it.
            Fill<SunShineController>(GameTools.SUN_SHINE, 1, c => c.sprite = c.gameObject.AddComponent<UISprite>());
            Player player = GameManager.IN.player;
            player.SetManaValue(0f);

            // The finger presses the sun and drags its light onto the sky town.
            Vector3 town = camera.WorldToScreenPoint(game.skyTown.transform.position);
            // The finger is held at (0.5, 0.5) when the drag begins.
            EngineHost.SetTouches(new Touch() { position = camera.WorldToScreenPoint(new Vector3(0.5f, 0.5f, 0f)), phase = TouchPhase.Stationary });
            game.sun.OnDrag();
            Assert.True(game.isSunShineDraging);
            EngineHost.Run(3);
            EngineHost.SetTouches(new Touch() { position = town, phase = TouchPhase.Moved });
            EngineHost.Run(3);
            // Held over the town, the light gives nothing yet.
            Assert.Equal(0f, player.GetManaValue());
            // Mouse released at the town with no touches left: one step ends the drag and pays
            // out.
            EngineHost.SetMouse(town, false);
            EngineHost.SetTouches();
            EngineHost.Step();
            Assert.Equal(GameManager.IN.gameConfig.PowerOfSunDrag, player.GetManaValue());
            Assert.False(game.isSunShineDraging);

            // Once a second the sun also gives what the mana consumers add up to.
            EngineHost.Run(30);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(GameManager.IN.gameConfig.PowerOfSunDrag + player.manaConsumer.totalValue, player.GetManaValue());
            Assert.Equal(1, PoolKit.ResPool(GameTools.SUN_SHINE).poolNum);
        }

        [Fact]
        public void BalloonFreshFromItsPoolTakesItsBoxUnderItsPanel()
        {
            // The UI root scales the panel's pixels down to world units.
            UIPanelManager.FindPanelByName("Balloon").transform.localScale = new Vector3(0.005f, 0.005f, 1f);
            Fill<Ballon_QiQiu>("Balloon/普通气球", 1, b =>
            {
                // The box is 40 by 60 in panel pixels; at the panel's 0.005 scale that makes 0.2
                // by 0.3 world units, the 0.3 checked below.
                b.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 60f, 0f);
                // No sprites, so only the collider gives the bounds.
                b.sprites = new UISprite[0];
            });
            Balloon balloon = PoolKit.ResPool("Balloon/普通气球").SpawnMono<Balloon>();
            balloon.cachePoolKey = "普通气球";
            balloon.cacheConfigID = GameManager.IN.balloonConfig.FindIndex(c => c.name == "普通气球");
            balloon.Active();

            EngineHost.Run(Scene.Frames(4f));
            Assert.Equal(0.3f, balloon.cacheBounds.size.y, 3);
            // Four seconds of flight do not end the level.
            Assert.False(game.gameFinishUI.isFinished);
        }

        [Fact]
        public void BalloonReachingTheSkyTownLosesTheLevel()
        {
            Balloon balloon = SpawnBalloon<Balloon_GuoTie>("锅贴球");
            EngineHost.Run(2);
            Assert.False(game.gameFinishUI.isFinished);

            // To 1.7, just below the town's 1.8.
            balloon.MoveTo(0f, game.skyTown.transform.position.y - 0.1f);
            EngineHost.Run(2);
            Assert.True(game.gameFinishUI.isFinished);
            Assert.False(game.gameFinishUI.isWin);
            // The lose screen itself is a scene object that is not built here.
            Assert.All(EngineHost.exceptions, e => Assert.Contains("NGameLoseEndingUI", e.ToString()));
        }

        [Fact]
        public void FortressChangesStageBelowHalfLife()
        {
            // The fortress needs a sun in the scene.
            game.sun = Make<SunActor>("Sun", s => s.sprite = Make<UISprite>("SunSprite", s.transform));
            Code.Actor.Boss.Tower_FortressTower boss = SpawnTower<Code.Actor.Boss.Tower_FortressTower>("要塞楼层", SetUpFortress);
            EngineHost.Run(2);
            Assert.True(boss.level1Controller.isPlaying);
            Assert.False(boss.level2Controller.isPlaying);

            // The shipped data turns it at a life under 50 of 100.
            boss.HitTheActor(this, 40f, boss.position, Vector3.down);
            // From 100, 40 leaves 60: still the first stage.
            EngineHost.Step();
            Assert.True(boss.level1Controller.isPlaying);
            // 20 more leaves 40, under 50, so the change starts.
            boss.HitTheActor(this, 20f, boss.position, Vector3.down);
            EngineHost.Step();
            Assert.False(boss.level1Controller.isPlaying);
            Assert.True(boss.levelTransformController.isPlaying);

            // The transform plays its one-second animation, then the second stage takes over.
            EngineHost.Run(40);
            Assert.Empty(EngineHost.exceptions);
            Assert.False(boss.levelTransformController.isPlaying);
            Assert.True(boss.level2Controller.isPlaying);
            Assert.True(boss.isLiving);
            // The boss changed stage without dying.
            Assert.Equal(0, game.gameStatistics.towerKillNum);
        }

        [Fact]
        public void AirshipSplitsIntoRocketBalloonsWhenItDies()
        {
            // Four rocket balloons pooled for the airship to let out.
            FillBalloons<Ballon_HuoJian>("火箭球", 4);
            Balloon_Airship airship = SpawnBalloon<Balloon_Airship>("飞艇");
            airship.MoveTo(0.3f, 0f);
            airship.HitTheActor(this, airship.life, airship.position, Vector3.up);
            EngineHost.Run(30);

            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(1, game.gameStatistics.balloonKillNum);
            // The shipped airship lets out 3 rocket balloons where it was.
            Assert.Equal(1, PoolKit.ResPool("Balloon/火箭球").poolNum);
            Assert.Equal(3, game.balloonCollection.count);
            game.balloonCollection.DoAll(b =>
            {
                Assert.IsType<Ballon_HuoJian>(b);
                // Each rocket is within 0.05 of where the airship died, (0.3, 0).
                Assert.InRange(b.position.x, 0.25f, 0.35f);
                Assert.InRange(b.position.y, -0.05f, 0.05f);
                return false;
            });
        }

        [Fact]
        public void CrystalFoundByAFloorsGunLeavesTheMagicListOpenToNewCasts()
        {
            game.magicSingleSprite = Make<UISprite>("Selector");
            // The crystals float where the finger lets go: one on each side.
            Fill<MagicActor_Wind_FloatingCrystal>("Magic/浮空结晶", 2, m => { });
            Com.Game.Spell.BaseSpell spell = new Com.Game.Spell.BaseSpell("浮空结晶");
            // The first crystal floats left of centre at x -0.5.
            EngineHost.SetMouse(camera.WorldToScreenPoint(new Vector3(-0.5f, 0f, 0f)), false);
            MagicActor left = spell.Spawn();
            EngineHost.Run(2);
            Assert.True(left.isPlaying);

            MagicActor found;
            // FindFloatingCrystal with true found the left crystal, and with false the right one
            // below.
            Assert.True(GameTools.FindFloatingCrystal(true, out found));
            Assert.Same(left, found);
            EngineHost.SetMouse(camera.WorldToScreenPoint(new Vector3(0.5f, 0f, 0f)), false);
            MagicActor right = spell.Spawn();
            EngineHost.Run(2);
            Assert.Empty(EngineHost.exceptions);
            Assert.Equal(2, game.magicCollection.count);
            Assert.True(GameTools.FindFloatingCrystal(false, out found));
            Assert.Same(right, found);
        }

        [Fact]
        public void SniperGunAimedAtACrystalAboveItShootsItDown()
        {
            game.magicSingleSprite = Make<UISprite>("Selector");
            Fill<MagicActor_Wind_FloatingCrystal>("Magic/浮空结晶", 1, m => { });
            Fill<CrystalBombHelper>("Other/魔法_浮空结晶_爆炸", 1, b => b.sprite = Make<UISprite>("Burst", b.transform));
            Fill<SniperBullectActor>("Other/楼层_狙击楼层_子弹", 1, b =>
            {
                b.sprite = Make<UISprite>("Bullet", b.transform);
                // A small 0.05 box for the bullet's hits.
                b.cacheBounds = new Bounds(Vector3.zero, new Vector3(0.05f, 0.05f, 0f));
            });
            // The crystal floats at (-0.5, 0.5), 0.5 straight above the gun placed below.
            EngineHost.SetMouse(camera.WorldToScreenPoint(new Vector3(-0.5f, 0.5f, 0f)), false);
            MagicActor crystal = new Com.Game.Spell.BaseSpell("浮空结晶").Spawn();
            EngineHost.Run(2);
            Assert.True(crystal.isPlaying);

            // The left gun right below the crystal: once aimed, its next turn fires upward.
            Code.Actor.Helper.SniperGunHelper gun = Make<Code.Actor.Helper.SniperGunHelper>("Gun", g =>
            {
                g.sprite = Make<UISprite>("Barrel", g.transform);
                g.transform.position = new Vector3(-0.5f, 0f, 0f);
            });
            // The gun is driven by hand here: each step is followed by one UpdateGun call, 60
            // times.
            gun.Play();
            for (int i = 0; i < 60; i++)
            {
                EngineHost.Step();
                gun.UpdateGun();
            }
            Assert.Empty(EngineHost.exceptions);
            Assert.False(crystal.isPlaying);
        }

        [Fact]
        public void WindShieldWithoutItsSpriteSetTakesItsOwnAndFadesIn()
        {
            game.magicSingleSprite = Make<UISprite>("Selector");
            Fill<MagicActor_Wind_FloatingCrystal>("Magic/浮空结晶", 1, m => { });
            EngineHost.SetMouse(camera.WorldToScreenPoint(new Vector3(0.5f, 0f, 0f)), false);
            MagicActor crystal = new Com.Game.Spell.BaseSpell("浮空结晶").Spawn();
            EngineHost.Run(2);

            // The shield object has a UISprite but its SP_Sheild field is never set, and it stays
            // inactive until play.
            GameObject go = new GameObject("Shield");
            go.SetActive(false);
            go.AddComponent<UISprite>();
            WindShieldHelper shield = go.AddComponent<WindShieldHelper>();
            // Playing it parents the shield under the MagicBomb panel, which the next line checks.
            shield.play(crystal, true);
            Assert.Same(UIPanelManager.IN.FindPanel("MagicBomb").cachedTransform, go.transform.parent);
            // Twelve frames bring its sprite to full alpha and put it on the crystal's x of 0.5.
            EngineHost.Run(12);
            Assert.Equal(1f, shield.SP_Sheild.alpha, 4);
            Assert.Equal(0.5f, go.transform.position.x, 3);
        }
    }
}
