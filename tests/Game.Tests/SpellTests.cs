using System;
using System.Collections.Generic;
using System.Reflection;
using Code.Actor;
using Com.Game;
using Com.Game.Spell;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Spells cast from the level's spell bar as the player casts them (a tap on the slot, the
    /// finger dragged to a floor or a point, the weather picker) in level 1, with the shipped data;
    /// the frame loop runs the magic.
    /// </summary>
    public class SpellTests : EngineTest
    {
        static readonly MethodInfo SlotClick = typeof(NRuntimeMenuUI).GetMethod("OnSpellSlotClick", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo WeatherClick = typeof(NRunimeMenuSpellSlot).GetMethod("OnWeatherClick", BindingFlags.NonPublic | BindingFlags.Instance);

        readonly NormalGame game;
        readonly Player player;
        readonly Camera camera;
        readonly NRuntimeMenuUI menu;

        public SpellTests()
        {
            game = Scene.EnterLevel(1);
            player = GameManager.IN.player;
            GameProgress.StartGame();
            game.environment.SetDefaultWeather(true, WeatherType.Sunny);
            game.skyTown = Scene.Make<SkyTownActor>("SkyTown");
            game.skyTown.cacheCrystal = new List<SkyTownCrystal>();
            game.skyTown.gameObject.SetActive(true);
            game.magicSingleSprite = new GameObject("Selector").AddComponent<UISprite>();
            camera = new GameObject("UICamera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);
            GameObjectReference.IN.mainUICamera = camera;
            menu = (NRuntimeMenuUI)Scene.Part(typeof(NRuntimeMenuUI));
            menu.spellSlots = new List<NRunimeMenuSpellSlot>();
            Scene.Part(typeof(NActorInfoUI));
            UIPanelManager.IN.AddPanel("TowerEffect");
            UIPanelManager.IN.AddPanel("Other");
            Scene.Pool("StrikeEffect/投射打击效果", 8, go => go.AddComponent<UISprite>());
            player.SetManaValue(100f);
        }

        /// <summary>A slot of the bar holding the player's spell, and its magic's pool.</summary>
        NRunimeMenuSpellSlot Slot(string name, Type magic)
        {
            Scene.Pool(MagicActor.POOL_FOLDER + name, 2, go => go.AddComponent(magic));
            NRunimeMenuSpellSlot slot = Scene.Make<NRunimeMenuSpellSlot>("slot", menu.transform);
            slot.spell = player.spellPackage.CreateSpell(name);
            menu.spellSlots.Add(slot);
            return slot;
        }

        /// <summary>A floor put under the stack, sturdier than the shipped one (life 20) to count its hits.</summary>
        Tower Floor(float y)
        {
            Scene.PoolActorParts(1);
            GameObject go = new GameObject("普通楼层");
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0f);
            go.transform.position = new Vector3(0f, y, 0f);
            Tower tower = go.AddComponent<Tower_Normal>();
            tower.sprites = new UISprite[0];
            tower.cachePoolKey = "普通楼层";
            tower.cacheConfigID = GameManager.IN.towerConfig.FindIndex(c => c.name == "普通楼层");
            tower.Active();
            tower.SetMaxLife(20f);
            tower.SetLife(20f);
            tower.SetBaseTowerOnQueue();
            return tower;
        }

        void Tap(NRunimeMenuSpellSlot slot)
        {
            SlotClick.Invoke(menu, new object[] { slot.gameObject });
        }

        /// <summary>The finger on the slot drags the spell to the point and lets go there.</summary>
        void Drag(NRunimeMenuSpellSlot slot, Vector3 to)
        {
            Vector3 screen = camera.WorldToScreenPoint(to);
            EngineHost.SetTouches(new Touch() { position = screen, phase = TouchPhase.Moved });
            Tap(slot);
            EngineHost.Step();
            EngineHost.SetTouches();
            EngineHost.SetMouse(screen, false);
            EngineHost.Step();
        }

        /// <summary>The weather picker of the slot: a tap opens it, the weather's button casts.</summary>
        void PickWeather(NRunimeMenuSpellSlot slot, string button)
        {
            Tap(slot);
            WeatherClick.Invoke(slot, new object[] { new GameObject(button) });
        }

        [Fact]
        public void TheSlotCoolsDownFromTheLaunchNotFromACancelledCast()
        {
            NRunimeMenuSpellSlot bird = Slot("愤怒的小鸟", typeof(MagicActor_T_FenNuXiaoNiao));
            NRunimeMenuSpellSlot weather = Slot("变天", typeof(MagicActor_Wind_ChangeOfWeather));
            Tower floor = Floor(0f);

            // Let go where no floor is: the cast is cancelled, its mana given back, the slot ready.
            Drag(bird, new Vector3(0.8f, 0.8f, 0f));
            Assert.Equal(100f, player.GetManaValue());
            Assert.False(bird.isCooldown);

            Drag(bird, floor.position);
            Assert.True(floor.life < 20f);
            Assert.Equal(bird.spell.cooldown, bird.cooldownDuration);

            // The weather picker's cast cools its slot, so a second pick at once is refused.
            PickWeather(weather, "魔法_雪 ");
            Assert.Equal(weather.spell.cooldown, weather.cooldownDuration);
            float mana = player.GetManaValue();
            PickWeather(weather, "魔法_雨 ");
            Assert.Equal(mana, player.GetManaValue());
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void AnchorThrowsAtTheTopFloorAndWithTheEndlessRuneKeepsThrowingUntilTappedAgain()
        {
            NRunimeMenuSpellSlot slot = Slot("抛锚", typeof(MagicActor_T_ChuiZi));
            BaseSpell spell = slot.spell;
            Tower top = Floor(0.1f);
            Tower bottom = Floor(0f);

            // A tap throws at once at the floor nearest the sky town, with the hit effect.
            Tap(slot);
            Assert.Equal(20f - spell.damage, top.life);
            Assert.Equal(20f, bottom.life);
            Assert.Equal(100f - spell.cost, player.GetManaValue());
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(7, PoolKit.ResPool("StrikeEffect/投射打击效果").poolNum);

            // 永无休止: one hammer throws its number of times a cooldown, each throw paying the cost
            // times the rune's multiplier and flashing the slot, until a tap stops it.
            HammerInAnEndlessStream rune = (HammerInAnEndlessStream)(spell.rune = Rune.CreateRune("永无休止", false));
            player.SetManaValue(1000f);
            slot.selectedSprite.enabled = false;
            Tap(slot);
            EngineHost.Run(Scene.Frames(spell.cooldown) + 1);
            int throws = 1 + rune.GetSpawnNumber();
            Assert.Equal(20f - spell.damage * (1 + throws), top.life, 3);
            Assert.Equal(1000f - spell.cost - rune.GetSpawnNumber() * spell.cost * rune.GetSpawnCostMul(), player.GetManaValue(), 3);
            Assert.True(slot.autoSpawnMode);
            Assert.True(slot.selectedSprite.enabled);

            Tap(slot);
            EngineHost.Run(Scene.Frames(spell.cooldown));
            Assert.False(slot.autoSpawnMode);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Equal(20f - spell.damage * (1 + throws), top.life, 3);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void AngryBirdDraggedOntoAFloorHitsItAndTheFuriousRuneMultipliesTheHit()
        {
            NRunimeMenuSpellSlot slot = Slot("愤怒的小鸟", typeof(MagicActor_T_FenNuXiaoNiao));
            BaseSpell spell = slot.spell;
            Tower top = Floor(0.1f);
            Tower bottom = Floor(0f);

            Drag(slot, bottom.position);
            Assert.Equal(20f - spell.damage, bottom.life);
            Assert.Equal(20f, top.life);

            // 怒不可遏 rolls its chance (here a sure one) for its multiple of the damage.
            Furious rune = (Furious)(spell.rune = Rune.CreateRune("怒不可遏", false));
            rune.chanceRate = 1f;
            slot.Cooldown(0f);
            Drag(slot, top.position);
            Assert.Equal(20f - spell.damage * rune.GetDamageMul(), top.life);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void FloatingCrystalStandsWhereTheFingerLetsGoUntilHitsTakeItsLife()
        {
            NRunimeMenuSpellSlot slot = Slot("浮空结晶", typeof(MagicActor_Wind_FloatingCrystal));
            Sacrifice rune = (Sacrifice)(slot.spell.rune = Rune.CreateRune("牺牲", false));
            Scene.Pool("Other/魔法_浮空结晶_爆炸", 1, go => go.AddComponent<CrystalBombHelper>().sprite = go.AddComponent<UISprite>());

            Drag(slot, new Vector3(-0.5f, 0.3f, 0f));
            MagicActor crystal;
            Assert.True(GameTools.FindFloatingCrystal(true, out crystal));
            Assert.Equal(-0.5f, crystal.position.x, 3);
            Assert.Equal(0.3f, crystal.position.y, 3);

            // The rockets' hits: the data's 耐久 (3) holds two; the third bursts it, and the
            // sacrifice gives mana back.
            float mana = player.GetManaValue();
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
            NRunimeMenuSpellSlot slot = Slot("变天", typeof(MagicActor_Wind_ChangeOfWeather));

            PickWeather(slot, "魔法_雪 ");
            Assert.Equal(WeatherType.Snow, game.environment.current);
            Assert.Equal(100f - slot.spell.cost, player.GetManaValue());

            // The data's 持续时间 (10 s).
            EngineHost.Run(Scene.Frames(9.5f));
            Assert.Equal(WeatherType.Snow, game.environment.current);
            EngineHost.Run(Scene.Frames(1f));
            Assert.Equal(WeatherType.Sunny, game.environment.current);
            Assert.Equal(0, game.magicCollection.count);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void BurningSoulAddsItsDamageToEveryHitOfThePlayersMagic()
        {
            Scene.Pool("MenuElement/RuntimeMessage/MessageBar", 1, go =>
            {
                NRuntimeMessage bar = Scene.Wire(go.AddComponent<NRuntimeMessage>(), go.transform);
                bar.cacheGameObject = go;
                bar.cacheTransform = go.transform;
            });
            NRunimeMenuSpellSlot soul = Slot("燃烧之魂", typeof(MagicActor_F_BurningSoul));
            NRunimeMenuSpellSlot anchor = Slot("抛锚", typeof(MagicActor_T_ChuiZi));
            Tower floor = Floor(0f);

            Tap(soul);
            EngineHost.Step();
            Tap(anchor);
            Assert.Equal(20f - anchor.spell.damage - soul.spell.damage, floor.life);
            Assert.Empty(EngineHost.exceptions);
        }
    }
}
