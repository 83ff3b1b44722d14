using System.Collections.Generic;
using System.Reflection;
using Code.Actor;
using Com.Data.Database;
using Com.Game;
using Com.Game.State;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level runtime: entering a level, its success conditions, the spawning state infos, a
    /// state on an actor and the statistics, on the shipped data file.
    /// </summary>
    public class RuntimeTests : EngineTest
    {
        private BaseGame m_game;

        /// <summary>
        /// A floor of the config, brought to life as the floor state info does.
        /// </summary>
        private Tower SpawnTower(string name)
        {
            Scene.PoolActorParts(1);
            GameObject go = new GameObject(name);
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0f);
            Tower tower = go.AddComponent<Tower_Normal>();
            tower.sprites = new UISprite[0];
            tower.cachePoolKey = name;
            tower.cacheConfigID = GameManager.IN.towerConfig.FindIndex(c => c.name == name);
            tower.Active();
            return tower;
        }

        /// <summary>
        /// The parts of the game scene that every level reaches: its weather, sun, dialogue,
        /// spell book, in-level menu, actor information, win screen, mission panels and the pools
        /// of its actors.
        /// </summary>
        private static NRuntimeSpellBook LevelScene(NormalGame game, GameObject hidden)
        {
            Singleton<GameObjectReference>.IN.enviourmentTexture = new UITexture[] { new GameObject("main").AddComponent<UITexture>(), new GameObject("other").AddComponent<UITexture>() };
            game.environment.snow = hidden.AddComponent<ParticleSystem>();
            game.environment.rain = hidden.AddComponent<ParticleSystem>();
            game.environment.snowMaterial = new Material(Shader.Find("snow"));
            game.environment.rainMaterial = new Material(Shader.Find("rain"));
            game.sun = hidden.AddComponent<SunActor>();
            game.dialogueUI = new GameObject("DialogueUI").AddComponent<DialogueUI>();
            DialogueUI.Data lines = game.dialogueUI.data = Scene.Wire(new DialogueUI.Data(), new GameObject("dialogue").transform);
            lines.npcDialogues = new DialogueUI.NPCDialogue[4];
            for (int i = 0; i < 4; i++)
            {
                lines.npcDialogues[i] = Scene.Wire(new DialogueUI.NPCDialogue(), new GameObject("npc" + i).transform);
            }
            NRuntimeSpellBook book = (NRuntimeSpellBook)Scene.Part(typeof(NRuntimeSpellBook));
            book.spellNameBG.gameObject.AddComponent<UIStretch>();
            book.spellNameBG.gameObject.AddComponent<UIAnchor>();
            NRuntimeMenuUI menu = (NRuntimeMenuUI)Scene.Part(typeof(NRuntimeMenuUI));
            menu.spellSlots = new List<NRunimeMenuSpellSlot>();
            for (int i = 0; i < 8; i++)
            {
                NRunimeMenuSpellSlot slot = Scene.Make<NRunimeMenuSpellSlot>("slot" + i, menu.transform);
                slot.gameObject.AddComponent<UIButtonMessage>();
                menu.spellSlots.Add(slot);
            }
            menu.menuButton.gameObject.AddComponent<BoxCollider>();
            Scene.Part(typeof(NActorInfoUI));
            Scene.Part(typeof(NGameWinEndingUI));
            // The mission panels of a normal level, one for each mode (actors, boss, both).
            NRuntimeMissionInformation mission = (NRuntimeMissionInformation)Scene.Part(typeof(NRuntimeMissionInformation));
            mission.infos = new NRuntimeMissionInformation.ConditionInfo[3];
            for (int i = 0; i < 3; i++)
            {
                mission.infos[i] = Scene.Wire(new NRuntimeMissionInformation.ConditionInfo(), mission.transform);
            }
            // The floors and balloons of levels 1 and 8 in their pools.
            foreach (string name in new string[] { "普通楼层", "导弹楼层", "工程楼层", "结晶楼层" })
            {
                Scene.Pool("Tower/" + name, 16, go =>
                {
                    go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0f);
                    go.AddComponent<Tower_Normal>().sprites = new UISprite[0];
                });
            }
            Scene.Pool("Balloon/普通气球", 5, go => go.AddComponent<Ballon_QiQiu>().sprites = new UISprite[0]);
            Scene.Pool("Balloon/火箭球", 5, go => go.AddComponent<Ballon_QiQiu>().sprites = new UISprite[0]);
            Scene.PoolActorParts(40);
            // A floor's blast is over as its (frameless) animations end; a balloon's stays out.
            Scene.Pool(GameTools.TOWER_BOMB, 12, go =>
            {
                TowerBombHelper blast = Scene.Wire(go.AddComponent<TowerBombHelper>(), go.transform);
                blast.bomb.length = blast.people.length = 0f;
            });
            Scene.Pool("StrikeEffect/气球爆炸", 40, go => go.AddComponent<SimpleSpriteHelper>());
            UIPanelManager.IN.AddPanel("TowerEffect");
            UIPanelManager.IN.AddPanel("Other");
            return book;
        }

        /// <summary>
        /// The player taps through the start dialogue (a press, then its release is a click); the
        /// spell book slides in and its start button closes it: the level plays.
        /// </summary>
        private static void TapIntoPlay(System.Func<NRuntimeSpellBook> book)
        {
            EngineHost.frameTime = 0.1f;
            for (int i = 0; i < 100 && book().state != NMenuUI.MenuState.Update; i++)
            {
                EngineHost.SetTouches(new Touch());
                EngineHost.Step();
                EngineHost.SetTouches();
                EngineHost.Step();
            }
            book().Exit();
            Assert.True(GameProgress.isGamePlaying);
        }

        /// <summary>
        /// The player destroys each floor and balloon as it comes, until the level decides its end.
        /// </summary>
        private static void DestroyUntilTheLevelEnds()
        {
            EngineHost.frameTime = 0.5f;
            for (int i = 0; i < 400 && !BaseGame.runtimeGame.gameFinishUI.isFinished; i++)
            {
                EngineHost.Step();
                BaseGame.runtimeGame.towerCollection.DoAll(t => t.Hit(null, 1000f) && false);
                BaseGame.runtimeGame.balloonCollection.DoAll(b => b.Hit(null, 1000f) && false);
            }
        }

        [Fact]
        public void EnteringALevelSetsTheRuntimeLevelFromTheShippedData()
        {
            m_game = Scene.EnterLevel(2);

            Assert.Equal(BaseGame.GAME_LEVEL_NAME, Application.loadedLevelName);
            Assert.Equal(2, BaseGame.runtimeLevel.level);
            Assert.False(BaseGame.runtimeLevel.dayTime);
            Assert.Equal(WeatherType.Snow, BaseGame.runtimeLevel.weather);
            Assert.Equal(GameLevelType.Normal, BaseGame.runtimeLevel.config.type);
            Assert.Equal("[90s][烟雾楼层x2]", BaseGame.runtimeLevel.config.gameSuccessCondition);
            Assert.Same(m_game, BaseGame.runtimeGame);
        }

        [Fact]
        public void KillAndDurationConditionsDecideTheWinAtTheirMoment()
        {
            m_game = Scene.EnterLevel(1);
            GameProgress.StartGame();
            // Level 1: [楼层x10][气球x5].
            List<SucessCondition> kills = SucessCondition.Parse(BaseGame.runtimeLevel.config.gameSuccessCondition);
            KillCondition towers = (KillCondition)kills[0];
            Assert.Equal(KillCondition.KillType.Tower, towers.type);

            for (int i = 0; i < 10; i++)
            {
                Assert.False(towers.IsSucess());
                towers.OnActorDestory(SpawnTower("普通楼层"));
            }
            Assert.True(towers.IsSucess());

            // Level 2: [90s][烟雾楼层x2]: a named floor counts only itself; the time counts only
            // the game's own time.
            List<SucessCondition> special = SucessCondition.Parse("[90s][烟雾楼层x2]");
            KillCondition smoke = (KillCondition)special[1];
            Assert.Equal(KillCondition.KillType.Specify, smoke.type);
            smoke.OnActorDestory(SpawnTower("普通楼层"));
            smoke.OnActorDestory(SpawnTower("烟雾楼层"));
            Assert.False(smoke.IsSucess());
            smoke.OnActorDestory(SpawnTower("烟雾楼层"));
            Assert.True(smoke.IsSucess());

            DurationCondition duration = (DurationCondition)special[0];
            Timer.timeScale = 1f;
            EngineHost.frameTime = 1f;
            for (int i = 0; i < 89; i++)
            {
                EngineHost.Step();
                duration.OnUpdate();
            }
            Assert.False(duration.IsSucess());
            EngineHost.Step();
            duration.OnUpdate();
            Assert.True(duration.IsSucess());
        }

        [Fact]
        public void BalloonStateInfoSpawnsFromTheLevelsLimitAtItsDifficulty()
        {
            m_game = Scene.EnterLevel(1);
            GameProgress.StartGame();
            // Level 1 allows 普通气球 and 火箭球 at 0.2 a second: one every 5 seconds.
            Scene.PoolActorParts(2);
            Scene.Pool("Balloon/普通气球", 1, go => go.AddComponent<Ballon_QiQiu>().sprites = new UISprite[0]);
            Scene.Pool("Balloon/火箭球", 1, go => go.AddComponent<Ballon_QiQiu>().sprites = new UISprite[0]);

            NormalBalloonStateInfo info = new NormalBalloonStateInfo();
            info.OnPlay();
            EngineHost.frameTime = 1f;
            for (int i = 0; i < 4; i++)
            {
                EngineHost.Step();
                info.Update();
            }
            Assert.Equal(0, m_game.balloonCollection.count);
            EngineHost.Step();
            info.Update();
            Assert.Equal(1, m_game.balloonCollection.count);
            Assert.Equal(1, m_game.gameStatistics.GetActorCount("普通气球") + m_game.gameStatistics.GetActorCount("火箭球"));
        }

        [Fact]
        public void FloorStateInfoSpawnsTheBaseFloorFromTheLevelsLimitAndClimbs()
        {
            m_game = Scene.EnterLevel(1);
            GameProgress.StartGame();
            // Level 1 allows 普通楼层、导弹楼层x3、工程楼层、结晶楼层; the floors climb at 0.5 at first.
            foreach (string name in new string[] { "普通楼层", "导弹楼层", "工程楼层", "结晶楼层" })
            {
                Scene.Pool("Tower/" + name, 1, go =>
                {
                    go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0f);
                    go.AddComponent<Tower_Normal>().sprites = new UISprite[0];
                });
            }
            Scene.PoolActorParts(1);

            NormalTowerStateInfo info = new NormalTowerStateInfo();
            info.OnPlay();
            info.Update();
            Assert.Equal(1, m_game.towerCollection.count);
            Tower floor = Tower.baseTower;
            Assert.True(floor.minY <= m_game.worldBound.min.y);
            Assert.Equal(0.5f, BaseTowerStateInfo.baseTowerUpSpeed);
        }

        [Fact]
        public void PushOutCarriesTheFloorOffTheWorldAndEnds()
        {
            m_game = Scene.EnterLevel(1);
            Tower tower = SpawnTower("普通楼层");
            tower.SetBaseTowerOnQueue();

            tower.PushOut(true);
            Assert.True(tower.actorStatement.Contains<PushOutState>());
            Assert.Null(Tower.baseTower);

            EngineHost.frameTime = 0.5f;
            EngineHost.Run(8);
            Assert.True(tower.position.x < m_game.worldBound.min.x);
            Assert.True(tower.isPool);
            Assert.Equal(0, m_game.towerCollection.count);
        }

        [Fact]
        public void BurningHitsAtOnceThenLastsTheSpellsDurationAndEnds()
        {
            m_game = Scene.EnterLevel(1);
            Singleton<GameManager>.IN.player.spellPackage.CreateSpell("点燃");
            Scene.Pool(BurningState.POOL_KEY, 1, go =>
            {
                BurningStateController controller = go.AddComponent<BurningStateController>();
                controller.data.startBurning = new GameObject("start").AddComponent<UISprite>();
                controller.data.hitBomb = new GameObject("hit").AddComponent<UISprite>();
                controller.data.burning = new GameObject("burning").AddComponent<UISprite>();
                controller.data.endBurning = new GameObject("end").AddComponent<UISprite>();
            });
            Scene.Pool("StrikeEffect/火焰打击效果", 1, go => go.AddComponent<UISprite>());
            UIPanelManager.IN.AddPanel("TowerEffect");
            Tower tower = SpawnTower("普通楼层");
            float life = tower.life;
            m_game.environment = null; // the trimmed scene has no weather: the spell's full damage

            // The spell's damage at once; its duration (升级-持续时间, 3 s) read from the spell's own params.
            BurningState burning = tower.actorStatement.AddState<BurningState>(null, 10f);
            Assert.Equal(life - 2f, tower.life);
            Assert.Equal(3f, burning.time);

            EngineHost.frameTime = 0.1f;
            EngineHost.Run(35);
            Assert.False(tower.actorStatement.Contains<BurningState>());
        }

        [Fact]
        public void StatisticsCountNoKillBeforeTheLevelPlays()
        {
            m_game = Scene.EnterLevel(1);
            Assert.True(SpawnTower("普通楼层").Hit(null, 100f));
            Assert.Equal(0, m_game.gameStatistics.towerKillNum);
        }

        [Fact]
        public void TheSpecialLevelRunsInTheGamesOwnFrameLoopToItsPaidAward()
        {
            NRuntimeSpellBook book = null;
            NGameAwardUI award = null;
            m_game = Scene.EnterLevel(8, (game, hidden) =>
            {
                book = LevelScene(game, hidden);
                Scene.Part(typeof(NTutorialUI));
                award = (NGameAwardUI)Scene.Part(typeof(NGameAwardUI));
                award.specialAward = Scene.Wire(new NGameAwardUI.SpecialAward(), award.transform);
                award.normalAward = Scene.Wire(new NGameAwardUI.NormalAward(), award.transform);
                award.endlessAward = Scene.Wire(new NGameAwardUI.EndlessAward(), award.transform);
            });
            Assert.Equal(GameLevelType.Special, BaseGame.runtimeLevel.config.type);
            TapIntoPlay(() => book);

            // Level 8 ([楼层x10][气球x5]): the player destroys each floor and balloon as it
            // comes, until the level decides the win itself.
            DestroyUntilTheLevelEnds();
            Assert.True(m_game.gameFinishUI.isWin);

            // The banner settles; a tap leaves it for the award: a win and the two spell-slot
            // goals, each paid one coin and one rune of the level.
            int money = GameManager.IN.player.money;
            EngineHost.frameTime = 0.1f;
            EngineHost.Run(40);
            EngineHost.SetTouches(new Touch());
            EngineHost.Run(20);
            Assert.Equal(NMenuUI.MenuState.Update, award.state);
            Assert.True(award.specialAward.root.activeSelf);
            Assert.Equal(money + 3, GameManager.IN.player.money);
            Assert.NotEmpty(award.specialAward.runeAwardSymbol[2].spriteName);
            Assert.Empty(EngineHost.exceptions);
        }

        [Fact]
        public void LevelOneLostAsItsTutorialScrollsToTheSkyTownIsReplayedAndTheReplayIsWon()
        {
            NRuntimeSpellBook book = null;
            NGameLoseEndingUI lose = null;
            m_game = Scene.EnterLevel(1, (game, hidden) =>
            {
                book = LevelScene(game, hidden);
                lose = (NGameLoseEndingUI)Scene.Part(typeof(NGameLoseEndingUI));
                lose.top.gameObject.AddComponent<UIAnchor>();
                lose.bottom.gameObject.AddComponent<UIAnchor>();
                lose.quitButton.gameObject.AddComponent<UISprite>();
                lose.replayButton.gameObject.AddComponent<UISprite>();
                UICameraController camera = Scene.Make<UICameraController>("camera");
                camera.cacheTransform = camera.transform;
                Singleton<GameObjectReference>.IN.cameraController = camera;
                Scene.SpellScene(game);
                Scene.Part(typeof(NLoading));
                GameManager.IN.root = new GameObject("UI Root").AddComponent<UIRoot>();
                Singleton<GameObjectReference>.IN.SpellPointerTutorialPanel = Scene.Make<UIPanel>("pointer");
                Singleton<GameObjectReference>.IN.DragTargetSpellTutorialPanel = Scene.Make<UIPanel>("hand");
                // The spell book's own tutorial, its guide spell and hand as the scene holds them.
                object bookTutorial = typeof(NRuntimeSpellBook).GetField("mBookTutorial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(book);
                typeof(NRuntimeSpellBookTutorial).GetField("mDragSpell", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bookTutorial, Scene.Make<NRuntimeSpellBookDragSpell>("guide", book.transform));
                Scene.Wire(bookTutorial, book.transform);
            });
            // A player who holds the level's reward spells (抛锚、愤怒的小鸟) and loaded them last time.
            string[] spells = { "抛锚", "愤怒的小鸟" };
            for (int i = 0; i < spells.Length; i++)
            {
                GameManager.IN.player.spellPackage.CreateSpell(spells[i]);
                GameManager.IN.player.spellPackage.SetLoadedSpellConfigID(i, GameManager.IN.magicConfig.FindIndex(c => c.name == spells[i]));
            }
            Scene.Pool(MagicActor.POOL_FOLDER + "抛锚", 2, go => go.AddComponent<MagicActor_T_ChuiZi>());
            Scene.Pool(MagicActor.POOL_FOLDER + "愤怒的小鸟", 2, go => go.AddComponent<MagicActor_T_FenNuXiaoNiao>());
            Scene.Pool("StrikeEffect/投射打击效果", 4, go => go.AddComponent<UISprite>());
            TapIntoPlay(() => book);

            // The tutorial scrolls down to its floors; the player throws the anchor, then drags
            // the bird onto the top floor, and the tutorial scrolls up to the sky town.
            NRuntimeMenuUI menu = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            EngineHost.Run(Scene.Frames(2.5f));
            Scene.Tap(menu.spellSlots[0]);
            EngineHost.Run(Scene.Frames(1.5f));
            Scene.Drag(menu.spellSlots[1], Tower.baseTower.toppest.position);
            EngineHost.Run(Scene.Frames(3.3f));

            // The sky town is reached during the scroll: the lose screen pauses the game clock and
            // has its line out as the scroll ends; the player taps through it and replays.
            m_game.Lose();
            EngineHost.Run(Scene.Frames(2f));
            for (int i = 0; i < 100 && !Singleton<UIToken>.IN.HasToken(GameToken.Ending); i++)
            {
                EngineHost.SetTouches(new Touch());
                EngineHost.Step();
                EngineHost.SetTouches();
                EngineHost.Step();
            }
            lose.SendMessage("OnReplay", lose.replayButton.gameObject);
            EngineHost.Run(30);
            Assert.NotSame(m_game, BaseGame.runtimeGame);

            // The replayed level plays, its tutorial on: its floors and balloons come and go
            // until the level is won.
            TapIntoPlay(() => book);
            DestroyUntilTheLevelEnds();
            Assert.True(BaseGame.runtimeGame.gameFinishUI.isWin);
            Assert.Empty(EngineHost.exceptions);
        }
    }
}
