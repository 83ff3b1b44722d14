using System.Collections.Generic;
using System.Reflection;
using Code.Actor;
using Com.Game;
using Com.Game.Spell;
using Com.Game.State;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The spells 点燃, 冻结, 冰锥, 闪电链 and 火柱 cast from their slot in a level entered as the
    /// level menu enters it, placed or dragged by the touch, acting on floors in the frame loop.
    /// </summary>
    public class SpellEffectTests : EngineTest
    {
        readonly NormalGame game;
        readonly Camera camera;
        readonly Player player;

        public SpellEffectTests()
        {
            game = Scene.EnterLevel(1);
            player = GameManager.IN.player;
            GameProgress.StartGame();
            game.environment.SetDefaultWeather(true, BaseGame.runtimeLevel.weather);
            foreach (string name in new[] { "TowerEffect", "TowerRocket", "Other", "SunShine", "FlyTower" })
            {
                UIPanelManager.IN.AddPanel(name);
            }
            camera = Scene.Make<Camera>("UICamera");
            camera.transform.position = new Vector3(0f, 0f, -10f);
            GameObjectReference.IN.mainUICamera = camera;
            game.magicSingleSprite = Scene.Make<UISprite>("Selector");
            game.skyTown = Scene.Make<SkyTownActor>("SkyTown");
            game.skyTown.cacheCrystal = new List<SkyTownCrystal>();
            game.skyTown.transform.position = new Vector3(0f, 1.8f, 0f);
            game.skyTown.gameObject.SetActive(true);
            Scene.Make<NActorInfoUI>("ActorInfo").gameObject.SetActive(true);
            Scene.PoolActorParts(8);
            Scene.Pool("Tower/普通楼层", 6, go =>
            {
                go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0f);
                go.AddComponent<Tower_Normal>().sprites = new UISprite[0];
            });
            player.SetManaValue(100f);
        }

        /// <summary>A floor of the shipped data put under the stack at the point.</summary>
        Tower Floor(float x, float y)
        {
            Tower tower = PoolKit.ResPool("Tower/普通楼层").SpawnMono<Tower>();
            tower.gameObject.SetActive(true);
            tower.cacheConfigID = GameManager.IN.towerConfig.FindIndex(c => c.name == "普通楼层");
            tower.cachePoolKey = "普通楼层";
            tower.MoveTo(x, y);
            tower.SetBaseTowerOnQueue();
            tower.Active();
            return tower;
        }

        /// <summary>
        /// The spell's slot is tapped while a finger holds the point, then the finger lets go there.
        /// </summary>
        BaseSpell Cast<T>(string name, Vector3 point, System.Action<T> prefab = null) where T : MagicActor
        {
            BaseSpell spell = player.spellPackage.CreateSpell(name) ?? player.spellPackage.spells.Find(s => s.name == name);
            T magic = Scene.Make<T>(name);
            if (prefab != null) prefab(magic);
            PoolKit.ResPool(MagicActor.POOL_FOLDER + name).Return(magic.gameObject);
            NRunimeMenuSpellSlot slot = Scene.Make<NRunimeMenuSpellSlot>("slot");
            slot.spellSprite = Scene.Make<UISprite>("spell", slot.transform);
            slot.spell = spell;
            Vector3 screen = camera.WorldToScreenPoint(point);
            EngineHost.SetTouches(new Touch { position = screen, phase = TouchPhase.Moved });
            typeof(NRuntimeMenuUI).GetMethod("OnSpellSlotClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Scene.Make<NRuntimeMenuUI>("menu"), new object[] { slot.gameObject });
            EngineHost.Run(2);
            EngineHost.SetTouches();
            EngineHost.SetMouse(screen, false);
            EngineHost.Step();
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
            return spell;
        }

        [Fact]
        public void IgniteDraggedOntoAFloorBurnsItForTheSpellsDuration()
        {
            Scene.Pool(BurningState.POOL_KEY, 1, go => Scene.Wire(go.AddComponent<BurningStateController>().data = new BurningStateController.Data(), go.transform));
            Scene.Pool("StrikeEffect/火焰打击效果", 1, go => go.AddComponent<UISprite>());
            Scene.Pool(GameTools.TOWER_BOMB, 1, go => Scene.Wire(go.AddComponent<TowerBombHelper>(), go.transform));
            Tower floor = Floor(0f, 0f);

            BaseSpell spell = Cast<MagicActor_F_DianRan>("点燃", floor.position);
            // The spell's damage at once, then 升级-每秒伤害 (0.5) a second for 升级-持续时间 (3 s).
            Assert.Equal(3f - spell.damage, floor.life, 3);
            EngineHost.Run(Scene.Frames(1.5f));
            Assert.Equal(2.5f - spell.damage, floor.life, 3);
            // The second second's burn takes the rest of its life (3): the floor blows up.
            EngineHost.Run(Scene.Frames(2f));
            Assert.False(floor.isLiving);
            Assert.False(floor.actorStatement.Contains<BurningState>());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void FreezeStrikesAndStopsTheFloorsInItsRangeForItsTime()
        {
            Scene.Pool(FreezeState.POOL_KEY, 1, go => Scene.Wire(go.AddComponent<FreezeStateHelper>(), go.transform));
            Scene.Pool("StrikeEffect/冰冻打击效果", 1, go => go.AddComponent<UISprite>());
            Tower near = Floor(0f, 0f);
            Tower far = Floor(0f, -1f);

            player.spellPackage.CreateSpell("冻结").EquipRune(Rune.CreateRune("深度冻结", false));

            BaseSpell spell = Cast<MagicActor_I_DongJie>("冻结", new Vector3(0.2f, 0.2f, 0f));
            // Within the range (冻结范围 0.3) only; stopped for 冻结时间 (3 s).
            Assert.Equal(3f - spell.damage, near.life, 3);
            Assert.True(near.actorStatement.Contains<FreezeState>());
            Assert.Equal(3f, far.life);
            Assert.False(far.actorStatement.Contains<FreezeState>());
            // While frozen, a hit deals the deep freeze rune's extra damage.
            near.HitTheActor(null, 0.1f, near.position, Vector3.down);
            Assert.Equal(2.9f - spell.damage - 0.1f * spell.GetRune<DeepFreeze>().GetExtraDamage(), near.life, 3);
            EngineHost.Run(Scene.Frames(3.1f));
            Assert.False(near.actorStatement.Contains<FreezeState>());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void IcicleHangsWithItsLifeThenFallsAndHitsTheFirstFloorOnceUnlessItIsIceProtected()
        {
            Scene.Pool("Other/魔法_冰锥_冰锥", 2, go =>
            {
                IcicleHelper icicle = go.AddComponent<IcicleHelper>();
                icicle.sprite = go.AddComponent<UISprite>();
                icicle.bounds = new Bounds(Vector3.zero, new Vector3(0.1f, 0.2f, 0f));
            });
            Tower top = Floor(0.5f, 0f);
            Tower below = Floor(0.5f, -0.3f);
            Tower warm = Floor(-0.5f, 0f);
            warm.actorStatement.AddState<IceProtectState>(null, 100f);
            // The icicle grows for a second before it falls.
            MagicActor_I_BingZhui icicle = null;
            System.Action<MagicActor_I_BingZhui> grows = m => { icicle = m; m.SP_Icicle.SetAnimationDirect(new[] { "a", "b" }); m.SP_Icicle.length = 1f; };

            BaseSpell spell = Cast("冰锥", new Vector3(0.5f, 0.8f, 0f), grows);
            // A sniper's shot of half its life (生命 1) leaves it hanging.
            Assert.False(icicle.HitTheMagicActor(null, 0.5f));
            Assert.True(icicle.isPlaying);
            EngineHost.Run(Scene.Frames(2f));
            Assert.False(icicle.isPlaying);
            Assert.Equal(3f - spell.damage, top.life, 3);
            Assert.Equal(3f, below.life);

            player.SetManaValue(100f);
            Cast("冰锥", new Vector3(-0.5f, 0.8f, 0f), grows);
            EngineHost.Run(Scene.Frames(2f));
            Assert.Equal(3f, warm.life);
            Assert.Equal(2, PoolKit.ResPool("Other/魔法_冰锥_冰锥").poolNum);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void ChainLightningJumpsToTheNearestFloorsItsJumpCount()
        {
            Scene.Pool("Other/电链", 3, go => { go.AddComponent<UISprite>(); go.AddComponent<ChainLightingHelper>(); });
            Scene.Pool(MagicActor_L_ShanDianLian.BOLT_POOL, 4, go =>
            {
                ChainLightningBolt bolt = go.AddComponent<ChainLightningBolt>();
                bolt.sprite = go.AddComponent<UISprite>();
                bolt.poolKey = MagicActor_L_ShanDianLian.BOLT_POOL;
            });
            List<Tower> floors = new List<Tower>();
            for (int i = 0; i < 5; i++)
            {
                floors.Add(Floor(0f, -0.3f * i));
            }

            BaseSpell spell = Cast<MagicActor_L_ShanDianLian>("闪电链", floors[0].position);
            EngineHost.Run(Scene.Frames(1.5f));
            // The struck floor and 跳跃次数 (3) jumps, each to the nearest floor not struck yet.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(3f - spell.damage, floors[i].life, 3);
            }
            Assert.Equal(3f, floors[4].life);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(3, PoolKit.ResPool("Other/电链").poolNum);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void FirePillarBurnsItsLengthUpTheStackButNotAFireProtectedFloor()
        {
            Scene.Pool("StrikeEffect/火焰打击效果", 4, go => go.AddComponent<UISprite>());
            // A stack of six floors, the lowest at 0.
            List<Tower> floors = new List<Tower>();
            for (int i = 5; i >= 0; i--)
            {
                floors.Insert(0, Floor(0f, 0.1f * i));
            }
            floors[3].actorStatement.AddState<FireProtectState>(null, 100f);

            BaseSpell spell = Cast<MagicActor_F_HuoZhu>("火柱", floors[1].position);
            EngineHost.Run(Scene.Frames(1f));
            // 基础长度 (4) floors from the chosen one up.
            float[] lives = { 3f, 3f - spell.damage, 3f - spell.damage, 3f, 3f - spell.damage, 3f };
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(lives[i], floors[i].life, 3);
            }
            Assert.Equal(0, game.magicCollection.count);
            Assert.Empty(EngineHost.exceptions);
        }
    }
}
