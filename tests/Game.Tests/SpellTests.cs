/*
 * Level 1 is built with the shipped data and spells are cast the way a player would, then each
 * test checks floor lives, mana, cooldowns, states and pool counts after the frame loop has run.
 * The constructor prepares the level, panels, pools, an empty spell bar and 100 mana. Slot puts a
 * magic into its pool and a slot on the bar, and must run before that spell is cast. Floor spawns
 * floors onto the stack. Casts go through Scene.Tap, Scene.Drag or PickWeather. Time passes
 * through EngineHost.Run or Step, and every test ends by asserting that the host caught no
 * exception.
 */
using System;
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
    /// Spells cast from the level's spell bar as the player casts them (a tap on the slot, the
    /// finger dragged to a floor or a point, the weather picker) in level 1, with the shipped data;
    /// the frame loop runs the magic on the floors.
    /// </summary>
    public class SpellTests : EngineTest
    {
        /// <summary>
        /// Handle to the slot's non-public instance handler for a weather button, looked up once
        /// and shared by every test. If the method is renamed, GetMethod returns null and
        /// PickWeather throws NullReferenceException.
        /// </summary>
        static readonly MethodInfo WeatherClick = typeof(NRunimeMenuSpellSlot).GetMethod("OnWeatherClick", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Set in the constructor. xUnit builds a new instance for each test, so each test gets a
        /// fresh level, player and menu.
        /// </summary>
        readonly NormalGame game;
        readonly Player player;
        readonly NRuntimeMenuUI menu;

        public SpellTests()
        {
            game = Scene.EnterLevel(1);
            player = GameManager.IN.player;
            GameProgress.StartGame();
            // Sunny is the default weather, so the change-of-weather test can see the weather come
            // back to Sunny when the magic ends.
            game.environment.SetDefaultWeather(true, WeatherType.Sunny);
            foreach (string name in new[] { "TowerEffect", "TowerRocket", "Other", "SunShine", "FlyTower" })
            {
                UIPanelManager.IN.AddPanel(name);
            }
            Scene.SpellScene(game);
            menu = (NRuntimeMenuUI)Scene.Part(typeof(NRuntimeMenuUI));
            // The bar starts empty, so it holds only the slots that Slot adds, in the order the
            // test makes them.
            menu.spellSlots = new List<NRunimeMenuSpellSlot>();
            Scene.Part(typeof(NActorInfoUI));
            Scene.PoolActorParts(8);
            // Six pooled floors with a collider 0.4 wide and 0.1 tall. Floors placed 0.1 apart in
            // y sit one on another. The pool-reuse test kills all six so that later floors are
            // taken again from this pool.
            Scene.Pool("Tower/普通楼层", 6, go =>
            {
                go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0f);
                go.AddComponent<Tower_Normal>().sprites = new UISprite[0];
            });
            // Eight strike effects. After one anchor throw, the anchor test expects 7 left in the
            // pool.
            Scene.Pool("StrikeEffect/投射打击效果", 8, go => go.AddComponent<UISprite>());
            // Tests measure mana from this value, for example 100 - cost after one cast.
            player.SetManaValue(100f);
        }

        /// <summary>A slot of the bar holding the player's spell, and its magic's pool (the magic made as its prefab holds it).</summary>
        NRunimeMenuSpellSlot Slot<T>(string name, Action<T> prefab = null) where T : MagicActor
        {
            T magic = Scene.Make<T>(name);
            // Lets a test change the magic before it is pooled, as the icicle test does to shorten
            // its growth and keep a reference to it.
            if (prefab != null) prefab(magic);
            // Returning the made magic under POOL_FOLDER + name puts it in the pool that the cast
            // draws from.
            PoolKit.ResPool(MagicActor.POOL_FOLDER + name).Return(magic.gameObject);
            NRunimeMenuSpellSlot slot = Scene.Make<NRunimeMenuSpellSlot>("slot", menu.transform);
            // The spell comes from the player's spell package by name, so its cost, damage and
            // cooldown are the data's values that the tests read back.
            slot.spell = player.spellPackage.CreateSpell(name);
            menu.spellSlots.Add(slot);
            return slot;
        }

        /// <summary>
        /// A floor of the shipped data put under the stack at the point; given a life, sturdier than
        /// the shipped one (耐久 3) to count its hits.
        /// </summary>
        Tower Floor(float x, float y, float life = 0f)
        {
            Tower tower = PoolKit.ResPool("Tower/普通楼层").SpawnMono<Tower>();
            // The index of the config whose name matches. FindIndex gives -1 if no config has that
            // name.
            tower.cacheConfigID = GameManager.IN.towerConfig.FindIndex(c => c.name == "普通楼层");
            tower.cachePoolKey = "普通楼层";
            tower.MoveTo(x, y);
            tower.SetBaseTowerOnQueue();
            tower.Active();
            // With no life given, the floor keeps the shipped life of 3, which is why tests
            // without one compare against 3f - damage.
            if (life > 0f)
            {
                tower.SetMaxLife(life);
                tower.SetLife(life);
            }
            return tower;
        }

        /// <summary>The weather picker of the slot: a tap opens it, the weather's button casts.</summary>
        void PickWeather(NRunimeMenuSpellSlot slot, string button)
        {
            // The tap must come first, to open the picker, before the button handler is called.
            Scene.Tap(slot);
            // The button is a new GameObject whose name is the picker's key. The names are passed
            // exactly as written, trailing space included.
            WeatherClick.Invoke(slot, new object[] { new GameObject(button) });
        }

        [Fact]
        public void TheSlotCoolsDownFromTheLaunchNotFromACancelledCast()
        {
            NRunimeMenuSpellSlot bird = Slot<MagicActor_T_FenNuXiaoNiao>("愤怒的小鸟");
            NRunimeMenuSpellSlot weather = Slot<MagicActor_Wind_ChangeOfWeather>("变天");
            Tower floor = Floor(0f, 0f, 20f);

            // Let go where no floor is: the cast is cancelled, its mana given back, the slot ready.
            Scene.Drag(bird, new Vector3(0.8f, 0.8f, 0f));
            Assert.Equal(100f, player.GetManaValue());
            Assert.False(bird.isCooldown);

            Scene.Drag(bird, floor.position);
            Assert.True(floor.life < 20f);
            // Only the real launch starts the cooldown, with the spell's full cooldown as its
            // duration.
            Assert.Equal(bird.spell.cooldown, bird.cooldownDuration);

            // The weather picker's cast cools its slot, so a second pick at once is refused.
            PickWeather(weather, "魔法_雪 ");
            Assert.Equal(weather.spell.cooldown, weather.cooldownDuration);
            float mana = player.GetManaValue();
            PickWeather(weather, "魔法_雨 ");
            // The refused pick leaves mana where it was after the first pick.
            Assert.Equal(mana, player.GetManaValue());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void AnchorThrowsAtTheTopFloorAndWithTheEndlessRuneKeepsThrowingUntilTappedAgain()
        {
            NRunimeMenuSpellSlot slot = Slot<MagicActor_T_ChuiZi>("抛锚");
            BaseSpell spell = slot.spell;
            Tower top = Floor(0f, 0.1f, 20f);
            Tower bottom = Floor(0f, 0f, 20f);

            // A tap throws at once at the floor nearest the sky town, with the hit effect.
            Scene.Tap(slot);
            Assert.Equal(20f - spell.damage, top.life);
            Assert.Equal(20f, bottom.life);
            Assert.Equal(100f - spell.cost, player.GetManaValue());
            // A count of 0 means the magic has finished and left the game's magic collection.
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(7, PoolKit.ResPool("StrikeEffect/投射打击效果").poolNum);

            // 永无休止: one hammer throws its number of times a cooldown, each throw paying the cost
            // times the rune's multiplier and flashing the slot, until a tap stops it.
            HammerInAnEndlessStream rune = (HammerInAnEndlessStream)(spell.rune = Rune.CreateRune("永无休止", false));
            player.SetManaValue(1000f);
            // Turned off here, so the assertion below proves that the endless stream turns it back
            // on.
            slot.selectedSprite.enabled = false;
            Scene.Tap(slot);
            // One frame past a full cooldown, so that each timed throw of this cooldown has
            // happened.
            EngineHost.Run(Scene.Frames(spell.cooldown) + 1);
            // Counts the tap's own throw plus the rune's spawns. If GetSpawnNumber were 2, throws
            // would be 3, and with the first tap's throw the top floor would have lost 4 × damage.
            int throws = 1 + rune.GetSpawnNumber();
            Assert.Equal(20f - spell.damage * (1 + throws), top.life, 3);
            // The tap itself pays the plain cost. Each rune spawn pays the cost times the rune's
            // multiplier.
            Assert.Equal(1000f - spell.cost - rune.GetSpawnNumber() * spell.cost * rune.GetSpawnCostMul(), player.GetManaValue(), 3);
            Assert.True(slot.autoSpawnMode);
            Assert.True(slot.selectedSprite.enabled);

            Scene.Tap(slot);
            // Another whole cooldown passes after the stopping tap, and the top floor's life stays
            // as it was before.
            EngineHost.Run(Scene.Frames(spell.cooldown));
            Assert.False(slot.autoSpawnMode);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(20f - spell.damage * (1 + throws), top.life, 3);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void AngryBirdDraggedOntoAFloorHitsItAndTheFuriousRuneMultipliesTheHit()
        {
            NRunimeMenuSpellSlot slot = Slot<MagicActor_T_FenNuXiaoNiao>("愤怒的小鸟");
            BaseSpell spell = slot.spell;
            Tower top = Floor(0f, 0.1f, 20f);
            Tower bottom = Floor(0f, 0f, 20f);

            // The drag picks the floor under the finger (the bottom one), not the top floor that
            // the anchor throws at.
            Scene.Drag(slot, bottom.position);
            Assert.Equal(20f - spell.damage, bottom.life);
            Assert.Equal(20f, top.life);

            // 怒不可遏 rolls its chance (here a sure one) for its multiple of the damage.
            Furious rune = (Furious)(spell.rune = Rune.CreateRune("怒不可遏", false));
            // A chance of 1 makes the roll always succeed, so the multiplied damage is certain.
            rune.chanceRate = 1f;
            // Clears the cooldown that the first drag started, so a second drag can cast at once.
            slot.Cooldown(0f);
            Scene.Drag(slot, top.position);
            Assert.Equal(20f - spell.damage * rune.GetDamageMul(), top.life);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void FloatingCrystalStandsWhereTheFingerLetsGoUntilHitsTakeItsLife()
        {
            NRunimeMenuSpellSlot slot = Slot<MagicActor_Wind_FloatingCrystal>("浮空结晶");
            Sacrifice rune = (Sacrifice)(slot.spell.rune = Rune.CreateRune("牺牲", false));
            // A single explosion object. After the crystal bursts, the pool count of 0 shows that
            // the burst took it out.
            Scene.Pool("Other/魔法_浮空结晶_爆炸", 1, go => go.AddComponent<CrystalBombHelper>().sprite = go.AddComponent<UISprite>());

            Scene.Drag(slot, new Vector3(-0.5f, 0.3f, 0f));
            MagicActor crystal;
            Assert.True(GameTools.FindFloatingCrystal(true, out crystal));
            Assert.Equal(-0.5f, crystal.position.x, 3);
            Assert.Equal(0.3f, crystal.position.y, 3);

            // The rockets' hits: the data's 耐久 (3) holds two; the third bursts it, and the
            // sacrifice gives mana back.
            float mana = player.GetManaValue();
            // The test passes itself as the source of each hit, standing in for a rocket.
            crystal.HitTheMagicActor(this, 1f);
            crystal.HitTheMagicActor(this, 1f);
            Assert.True(crystal.isPlaying);
            crystal.HitTheMagicActor(this, 1f);
            Assert.False(crystal.isPlaying);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(0, PoolKit.ResPool("Other/魔法_浮空结晶_爆炸").poolNum);
            Assert.Equal(mana + rune.GetMagicPowerRecovery(), player.GetManaValue(), 3);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void ChangeOfWeatherHoldsThePickedWeatherForItsDurationThenTakesItBack()
        {
            NRunimeMenuSpellSlot slot = Slot<MagicActor_Wind_ChangeOfWeather>("变天");

            PickWeather(slot, "魔法_雪 ");
            Assert.Equal(WeatherType.Snow, game.environment.current);
            Assert.Equal(100f - slot.spell.cost, player.GetManaValue());

            // The data's 持续时间 (10 s).
            EngineHost.Run(Scene.Frames(9.5f));
            Assert.Equal(WeatherType.Snow, game.environment.current);
            // This passes the 10 s mark, so the weather has gone back to the default.
            EngineHost.Run(Scene.Frames(1f));
            Assert.Equal(WeatherType.Sunny, game.environment.current);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void BurningSoulAddsItsDamageToEveryHitOfThePlayersMagic()
        {
            // Pools one message bar, with the NRuntimeMessage wired to its own GameObject and
            // transform.
            Scene.Pool("MenuElement/RuntimeMessage/MessageBar", 1, go =>
            {
                NRuntimeMessage bar = Scene.Wire(go.AddComponent<NRuntimeMessage>(), go.transform);
                bar.cacheGameObject = go;
                bar.cacheTransform = go.transform;
            });
            NRunimeMenuSpellSlot soul = Slot<MagicActor_F_BurningSoul>("燃烧之魂");
            NRunimeMenuSpellSlot anchor = Slot<MagicActor_T_ChuiZi>("抛锚");
            Tower floor = Floor(0f, 0f, 20f);

            Scene.Tap(soul);
            // One frame between the two casts lets the soul's magic start before the anchor hits.
            EngineHost.Step();
            Scene.Tap(anchor);
            // The floor loses the anchor's damage plus the soul's damage from the same hit.
            Assert.Equal(20f - anchor.spell.damage - soul.spell.damage, floor.life);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void IgniteDraggedOntoAFloorBurnsItForTheSpellsDuration()
        {
            Scene.Pool(BurningState.POOL_KEY, 1, go => Scene.Wire(go.AddComponent<BurningStateController>().data = new BurningStateController.Data(), go.transform));
            Scene.Pool("StrikeEffect/火焰打击效果", 1, go => go.AddComponent<UISprite>());
            // Tower bombs are pooled because the burnt floor is expected to die.
            Scene.Pool(GameTools.TOWER_BOMB, 1, go => Scene.Wire(go.AddComponent<TowerBombHelper>(), go.transform));
            Tower floor = Floor(0f, 0f);

            BaseSpell spell = Scene.Drag(Slot<MagicActor_F_DianRan>("点燃"), floor.position);
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
            // The spell's damage at once, then 升级-每秒伤害 (0.5) a second for 升级-持续时间 (3 s).
            Assert.Equal(3f - spell.damage, floor.life, 3);
            EngineHost.Run(Scene.Frames(1.5f));
            // After 1.5 s one burn tick has passed: 3 - 0.5 = 2.5, less the direct damage.
            Assert.Equal(2.5f - spell.damage, floor.life, 3);
            // The second second's burn takes the rest of its life (3): the floor blows up.
            EngineHost.Run(Scene.Frames(2f));
            Assert.False(floor.isLiving);
            // The burning state is gone from the dead floor.
            Assert.False(floor.actorStatement.Contains<BurningState>());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void FreezeStrikesAndStopsTheFloorsInItsRangeForItsTime()
        {
            Scene.Pool(FreezeState.POOL_KEY, 1, go => Scene.Wire(go.AddComponent<FreezeStateHelper>(), go.transform));
            Scene.Pool("StrikeEffect/冰冻打击效果", 1, go => go.AddComponent<UISprite>());
            Tower near = Floor(0f, 0f);
            // A second floor far below the first, outside the freeze range.
            Tower far = Floor(0f, -1f);

            NRunimeMenuSpellSlot slot = Slot<MagicActor_I_DongJie>("冻结");
            slot.spell.EquipRune(Rune.CreateRune("深度冻结", false));

            // The point (0.2, 0.2) lies about 0.28 from the near floor, inside the 0.3 range, and
            // about 1.22 from the far one.
            BaseSpell spell = Scene.Drag(slot, new Vector3(0.2f, 0.2f, 0f));
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
            // Within the range (冻结范围 0.3) only; stopped for 冻结时间 (3 s).
            Assert.Equal(3f - spell.damage, near.life, 3);
            Assert.True(near.actorStatement.Contains<FreezeState>());
            Assert.Equal(3f, far.life);
            Assert.False(far.actorStatement.Contains<FreezeState>());
            // While frozen, a hit deals the deep freeze rune's extra damage.
            near.HitTheActor(null, 0.1f, near.position, Vector3.down);
            // Besides the 0.1 hit itself, the frozen floor loses 0.1 times the rune's extra damage
            // factor.
            Assert.Equal(2.9f - spell.damage - 0.1f * spell.GetRune<DeepFreeze>().GetExtraDamage(), near.life, 3);
            // Slightly more than the 3 s freeze, so the state has ended.
            EngineHost.Run(Scene.Frames(3.1f));
            Assert.False(near.actorStatement.Contains<FreezeState>());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void IgniteBurnsAndFreezeStopsAFloorTakenAgainFromItsPool()
        {
            Scene.Pool(BurningState.POOL_KEY, 1, go => Scene.Wire(go.AddComponent<BurningStateController>().data = new BurningStateController.Data(), go.transform));
            Scene.Pool(FreezeState.POOL_KEY, 1, go => Scene.Wire(go.AddComponent<FreezeStateHelper>(), go.transform));
            Scene.Pool("StrikeEffect/火焰打击效果", 1, go => go.AddComponent<UISprite>());
            Scene.Pool("StrikeEffect/冰冻打击效果", 1, go => go.AddComponent<UISprite>());
            // Seven bombs, enough for the six floors killed below.
            Scene.Pool(GameTools.TOWER_BOMB, 7, go => Scene.Wire(go.AddComponent<TowerBombHelper>(), go.transform));
            // Every floor of the pool dies and goes back to it; the two taken next have lived before.
            for (int i = 0; i < 6; i++)
            {
                // A hit of 100 kills each floor. Six of these use up the floor pool of six.
                Floor(0f, -0.3f * i).Hit(null, 100f);
            }
            // Three seconds give the dead floors time to go back to their pool.
            EngineHost.Run(Scene.Frames(3f));
            Tower burnt = Floor(-0.5f, 0f);
            Tower frozen = Floor(0.5f, 0f);

            BaseSpell ignite = Scene.Drag(Slot<MagicActor_F_DianRan>("点燃"), burnt.position);
            EngineHost.Run(Scene.Frames(1.5f));
            // The reused floor burns as a fresh one does: 2.5 after 1.5 s, less the direct damage.
            Assert.Equal(2.5f - ignite.damage, burnt.life, 3);

            BaseSpell freeze = Scene.Drag(Slot<MagicActor_I_DongJie>("冻结"), frozen.position);
            EngineHost.Run(Scene.Frames(2.5f));
            Assert.True(frozen.actorStatement.Contains<FreezeState>());
            Assert.Equal(3f - freeze.damage, frozen.life, 3);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void IcicleHangsWithItsLifeThenFallsAndHitsTheFirstFloorOnceUnlessItIsIceProtected()
        {
            // Two icicles, one for each cast. Both are expected back in this pool at the end.
            Scene.Pool("Other/魔法_冰锥_冰锥", 2, go =>
            {
                IcicleHelper icicle = go.AddComponent<IcicleHelper>();
                icicle.sprite = go.AddComponent<UISprite>();
                icicle.bounds = new Bounds(Vector3.zero, new Vector3(0.1f, 0.2f, 0f));
            });
            Tower top = Floor(0.5f, 0f);
            Tower below = Floor(0.5f, -0.3f);
            Tower warm = Floor(-0.5f, 0f);
            // A long ice protection on the left floor, which the second icicle falls on.
            warm.actorStatement.AddState<IceProtectState>(null, 100f);
            // The icicle grows for a second before it falls.
            MagicActor_I_BingZhui icicle = null;
            // A two-frame animation with length 1 makes the growth last one second. The hook also
            // keeps the instance, so the test can hit it directly.
            NRunimeMenuSpellSlot slot = Slot<MagicActor_I_BingZhui>("冰锥", m => { icicle = m; m.SP_Icicle.SetAnimationDirect(new[] { "a", "b" }); m.SP_Icicle.length = 1f; });

            BaseSpell spell = Scene.Drag(slot, new Vector3(0.5f, 0.8f, 0f));
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
            // A sniper's shot of half its life (生命 1) leaves it hanging.
            Assert.False(icicle.HitTheMagicActor(null, 0.5f));
            Assert.True(icicle.isPlaying);
            EngineHost.Run(Scene.Frames(2f));
            Assert.False(icicle.isPlaying);
            Assert.Equal(3f - spell.damage, top.life, 3);
            // The icicle hits only the first floor it meets (the top one at x 0.5), so the floor
            // below keeps its full life.
            Assert.Equal(3f, below.life);

            player.SetManaValue(100f);
            slot.Cooldown(0f);
            // Dropped above the protected floor at x -0.5, after mana and cooldown have been
            // reset.
            Scene.Drag(slot, new Vector3(-0.5f, 0.8f, 0f));
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
            EngineHost.Run(Scene.Frames(2f));
            Assert.Equal(3f, warm.life);
            // Both icicles have gone back to their pool.
            Assert.Equal(2, PoolKit.ResPool("Other/魔法_冰锥_冰锥").poolNum);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void ChainLightningJumpsToTheNearestFloorsItsJumpCount()
        {
            // Three chain pieces and four bolts, matching the three jumps and four floors struck.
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
                // Five floors 0.3 apart going down, so the nearest floor not yet struck is always
                // the next one down.
                floors.Add(Floor(0f, -0.3f * i));
            }

            BaseSpell spell = Scene.Drag(Slot<MagicActor_L_ShanDianLian>("闪电链"), floors[0].position);
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
            EngineHost.Run(Scene.Frames(1.5f));
            // The struck floor and 跳跃次数 (3) jumps, each to the nearest floor not struck yet.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(3f - spell.damage, floors[i].life, 3);
            }
            // The fifth floor is beyond the jump count and keeps its life.
            Assert.Equal(3f, floors[4].life);
            Assert.Equal(0, game.magicCollection.count);
            // All three chain pieces are back in their pool.
            Assert.Equal(3, PoolKit.ResPool("Other/电链").poolNum);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void FirePillarBurnsItsLengthUpTheStackButNotAFireProtectedFloor()
        {
            Scene.Pool("StrikeEffect/火焰打击效果", 4, go => go.AddComponent<UISprite>());
            // A stack of six floors, the lowest at 0.
            List<Tower> floors = new List<Tower>();
            // Inserting at the front while i counts down leaves floors[i] at y = 0.1 × i, so index
            // 0 is the lowest floor.
            for (int i = 5; i >= 0; i--)
            {
                floors.Insert(0, Floor(0f, 0.1f * i));
            }
            // Puts fire protection on floors[3], which lies inside the pillar's reach.
            floors[3].actorStatement.AddState<FireProtectState>(null, 100f);

            BaseSpell spell = Scene.Drag(Slot<MagicActor_F_HuoZhu>("火柱"), floors[1].position);
            Assert.Equal(100f - spell.cost, player.GetManaValue(), 3);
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
