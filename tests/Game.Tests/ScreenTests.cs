/*
 * Tests for the screens inside a level, run on the host engine behind EngineTest. Each test builds
 * only the parts it reads through Scene, in a set order: Scene.StartPlayer first, then StartGame
 * and MakeMenu. It then drives the screens through private handlers called by reflection, or by
 * setting touches and stepping frames. Its asserts read player state and UI flags. The data
 * library, the singleton references, the PoolKit pools and the message queue are all static, so
 * what one step sets up, such as a pooled object, is what a later step takes.
 */
using System.Collections.Generic;
using System.Reflection;
using Com.Data.Database;
using Com.Game;
using Com.Game.Spell;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The screens inside a level: the spell slots, runtime messages, the tutorial, the dialogue and
    /// the award after a win, on the shipped data file and scripts.
    /// </summary>
    public class ScreenTests : EngineTest
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so this runs before every test. It reloads the
        /// shipped data with localization 0, which the dialogue test's expected names follow.
        /// </summary>
        public ScreenTests()
        {
            DataLibrary.IN.Load();
            DataLibrary.IN.UpdateLocallization(0);
            // The queue is static and would otherwise still hold bars queued by an earlier test.
            NRuntimeMessage.messageQueue.Clear();
        }

        /// <summary>
        /// The running game, awake but not started: what the screens read of the level.
        /// </summary>
        static BaseGame StartGame(int level)
        {
            // The level is entered through the static call before the game part exists, so the
            // part reads that level when it wakes.
            BaseGame.EnterLevel(level, true, WeatherType.Sunny);
            BaseGame game = Scene.Make<BaseGame>("game");
            // Disabling before activation lets Awake run but keeps Start and Update from running,
            // so no frame of the game advances on its own.
            game.enabled = false;
            game.gameObject.SetActive(true);
            // The environment here is the child part that Make's wiring created, not one from a
            // prefab.
            game.environment.SetDefaultWeather(true, WeatherType.Sunny);
            // The black hole helper is set on the shared reference because the level code looks it
            // up there, not on the game.
            Singleton<GameObjectReference>.IN.blackHoleHelper = Scene.Make<BlackHoleHelper>("blackHole");
            return game;
        }

        /// <summary>The in-level menu with the slots of the given spells, as the level scene holds it.</summary>
        static NRuntimeMenuUI MakeMenu(params BaseSpell[] spells)
        {
            NRuntimeMenuUI menu = Scene.Make<NRuntimeMenuUI>("menu");
            menu.messageQueueRoot = new GameObject("messages").transform;
            menu.pauseButton = Scene.Make<UIButtonMessage>("pause", menu.transform);
            menu.menuButton = Scene.Make<NGButton>("menuButton", menu.transform);
            menu.menuButton.gameObject.AddComponent<BoxCollider>();
            // Wire leaves List fields null, since a list is neither an array nor a component, so
            // the slot list is made here.
            menu.spellSlots = new List<NRunimeMenuSpellSlot>();
            foreach (BaseSpell spell in spells)
            {
                NRunimeMenuSpellSlot slot = Scene.Make<NRunimeMenuSpellSlot>("slot", menu.transform);
                // The menu and its slots stay inactive as Make leaves them. Only their fields and
                // the click handlers are used.
                slot.gameObject.AddComponent<UIButtonMessage>();
                slot.spellSprite = Scene.Make<UISprite>("spell", slot.transform);
                slot.spell = spell;
                menu.spellSlots.Add(slot);
            }
            return menu;
        }

        [Fact]
        public void SpellCastFromASlotSpendsManaAndStartsTheCooldownAndIsRefusedWithoutMana()
        {
            Player player = Scene.StartPlayer();
            StartGame(1);
            GameProgress.StartGame();
            BaseSpell spell = player.spellPackage.CreateSpell("抛锚");
            // The pool the spell's magic comes from holds one magic, made by the test.
            Code.Actor.MagicActor magic = Scene.Make<Code.Actor.MagicActor>("magic");
            // One magic object is returned to the pool keyed by POOL_FOLDER plus the spell name,
            // so the cast has an object to spawn.
            PoolKit.ResPool(Code.Actor.MagicActor.POOL_FOLDER + spell.name).Return(magic.gameObject);
            NRuntimeMenuUI menu = MakeMenu(spell);
            NRunimeMenuSpellSlot slot = menu.spellSlots[0];
            MethodInfo click = typeof(NRuntimeMenuUI).GetMethod("OnSpellSlotClick", BindingFlags.NonPublic | BindingFlags.Instance);

            // Mana is set to cost + 10. For a cost of 30 that is 40, and after one cast exactly 10
            // remains, which the next assert checks to three decimals.
            player.SetManaValue(spell.cost + 10f);
            click.Invoke(menu, new object[] { slot.gameObject });
            Assert.Equal(10f, player.GetManaValue(), 3);
            Assert.True(slot.isCooldown);
            Assert.Equal(spell.cooldown, slot.cooldownDuration);

            // Cooldown(0f) is called on the slot before the second click. That click has only 10
            // mana and must spend none and leave the slot out of cooldown.
            slot.Cooldown(0f);
            click.Invoke(menu, new object[] { slot.gameObject });
            Assert.Equal(10f, player.GetManaValue(), 3);
            Assert.False(slot.isCooldown);
        }

        [Fact]
        public void DialogueParsesTheLevelsShippedScriptIntoItsLines()
        {
            Scene.StartPlayer();
            // The level configs come from the GameManager that StartPlayer set up with the shipped
            // configs.
            GameLevelConfig level = Singleton<GameManager>.IN.gameLevelConfig.Find(c => c.level == 1);
            DialogueUI dialogue = Scene.Make<DialogueUI>("dialogue");

            dialogue.PlayDialogue(level, true, null);

            // The parsed queue is private, so it is read through reflection. Index 0 and index 1
            // are the first two lines of the script in order.
            var lines = (List<DialogueUI.DialogueContext>)typeof(DialogueUI)
                .GetField("mDialogueQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialogue);
            // <第一章:天空之城:楼层正从地面升起。> then <人物:守护者:...>
            var title = Assert.IsType<DialogueUI.ParagraphDialogueContext>(lines[0]);
            Assert.Equal("天空之城", title.title);
            Assert.Equal("楼层正从地面升起。", title.context);
            var npc = Assert.IsType<DialogueUI.NPCDialogueContext>(lines[1]);
            Assert.Equal("守护者", npc.spriteName);
            // The NPC's shown name is looked up in the localization table, so this assert follows
            // the table entry rather than a fixed text.
            Assert.Equal(DataLibrary.IN.FindParam("本地化.剧情菜单.守护者").stringValue, npc.npcName);
            Assert.Equal("用魔法摧毁它们，保护天空之城！", npc.context);
        }

        [Fact]
        public void WinAwardCreditsTheLevelRecordAndItsStarsOnce()
        {
            Player player = Scene.StartPlayer();
            BaseGame game = StartGame(1);
            NGameAwardUI award = Scene.Make<NGameAwardUI>("award");
            // The award sections are plain classes, not components, so Wire leaves them null and
            // each is built by hand here.
            award.normalAward = new NGameAwardUI.NormalAward();
            award.normalAward.root = new GameObject("normal");
            award.normalAward.titleLabel = Scene.Make<UILabel>("title");
            // Three sprites, one for each possible star. Index 1 lit and index 2 dark means two
            // stars.
            award.normalAward.awardSymbol = new[] { Scene.Make<UISprite>("s0"), Scene.Make<UISprite>("s1"), Scene.Make<UISprite>("s2") };
            award.specialAward = new NGameAwardUI.SpecialAward { root = new GameObject("special") };
            award.endlessAward = new NGameAwardUI.EndlessAward { root = new GameObject("endless") };
            award.root = Scene.Make<UIPanel>("root", award.transform);
            award.backgroundTexture = Scene.Make<UITexture>("background", award.transform);
            // Money is recorded first so the assert checks only what this award added.
            int money = player.money;

            // A win inside the level's best duration earns the first two stars.
            award.ShowNormalAward();

            // Two stars give money + 2 and the record {1, 1, 0}, with one flag per star.
            Assert.Equal(money + 2, player.money);
            Assert.Equal(new float[] { 1, 1, 0 }, player.GetLevelRecord(1));
            Assert.True(award.normalAward.awardSymbol[1].enabled);
            Assert.False(award.normalAward.awardSymbol[2].enabled);
        }

        [Fact]
        public void RuntimeMessageQueuesAndExpiresAfterItsDuration()
        {
            // An empty menu is in place before the message is sent. It has no spells but has its
            // message root.
            MakeMenu();
            NRuntimeMessage bar = Scene.Make<NRuntimeMessage>("MessageBar");
            bar.cacheGameObject = bar.gameObject;
            bar.cacheTransform = bar.transform;
            bar.background = Scene.Make<UISprite>("background", bar.transform);
            bar.messageLabel = Scene.Make<UILabel>("label", bar.transform);
            // The pool holds only this bar, so the sent message must be shown on it.
            PoolKit.ResPool("MenuElement/RuntimeMessage/MessageBar").Return(bar.gameObject);

            // The message is queued with a duration of one second.
            NRuntimeMessage.SendMessage(this, NRuntimeMessage.MessageType.NoMana, 1f);
            Assert.Equal(new[] { bar }, NRuntimeMessage.messageQueue);
            Assert.Equal(NRuntimeMessage.GetMessageString(NRuntimeMessage.MessageType.NoMana), bar.messageLabel.text);

            // Frames rounds up. With a frame time of 0.02 this is 25 frames, still inside the
            // one-second duration.
            EngineHost.Run(Scene.Frames(0.5f));
            Assert.Contains(bar, NRuntimeMessage.messageQueue);
            // Past its second it slides out and leaves the queue.
            EngineHost.Run(Scene.Frames(5f));
            Assert.Empty(NRuntimeMessage.messageQueue);
            Assert.False(bar.gameObject.activeSelf);
        }

        [Fact]
        public void TutorialRunsThroughItsStepsAndItsLinesToItsEnd()
        {
            Player player = Scene.StartPlayer();
            BaseGame game = StartGame(1);
            game.dialogueUI = Scene.Make<DialogueUI>("dialogue");
            // Wire also works on plain data objects: DialogueUI.Data gets new children under the
            // "lines" object for its empty widget fields.
            DialogueUI.Data lines = game.dialogueUI.data = Scene.Wire(new DialogueUI.Data(), new GameObject("lines").transform);
            // A single NPC entry is given. The asserts below read its context label for the shown
            // line.
            lines.npcDialogues = new[] { Scene.Wire(new DialogueUI.NPCDialogue(), new GameObject("守护者").transform) };
            NRuntimeMenuUI menu = MakeMenu(player.spellPackage.CreateSpell("抛锚"), player.spellPackage.CreateSpell("愤怒的小鸟"));
            GameObjectReference refs = Singleton<GameObjectReference>.IN;
            refs.cameraController = Scene.Make<UICameraController>("camera");
            refs.cameraController.cacheTransform = refs.cameraController.transform;
            game.environment.main = Scene.Make<UITexture>("main");
            game.environment.other = Scene.Make<UITexture>("other");
            refs.SpellPointerTutorialPanel = Scene.Make<UIPanel>("pointer");
            refs.DragTargetSpellTutorialPanel = Scene.Make<UIPanel>("dragHint");
            refs.DragSunShineTutorialPanel = Scene.Make<UIPanel>("sunHint");
            // The tutorial reaches a base floor, so one is set on the static Tower field.
            Code.Actor.Tower.baseTower = Scene.Make<Code.Actor.Tower>("floor");
            NRuntimeMenuTutorial tutorial = new NRuntimeMenuTutorial();
            game.runtimeMenuTutorial = tutorial;
            // The tutorial is a plain object that the engine does not step, so each frame calls
            // its Update by hand. Stepping stops early once it finishes. With tap set, the frames
            // alternate between one touch and none, so each pair of frames is a press and a
            // release.
            System.Action<float, bool> play = (seconds, tap) =>
            {
                for (int i = Scene.Frames(seconds); i > 0 && tutorial.isPlaying; i--)
                {
                    EngineHost.SetTouches(tap && i % 2 == 0 ? new[] { new Touch() } : new Touch[0]);
                    EngineHost.Step();
                    tutorial.Update();
                }
            };

            tutorial.Play();
            // The camera scroll ends, the first step opens: only the direct spell may be cast.
            play(3f, false);
            Assert.True(menu.spellSlots[0].mouseEnable);
            Assert.False(menu.spellSlots[1].mouseEnable);
            Assert.False(menu.pauseButton.enabled);

            // A tap casts the direct spell, which lands with no placing; a second later the
            // target spell's step opens.
            GameProgress.StartGame();
            player.SetManaValue(100f);
            // The direct spell's pool gets one hammer magic actor to spawn when it is cast.
            Scene.Pool(Code.Actor.MagicActor.POOL_FOLDER + "抛锚", 1, go => go.AddComponent<Code.Actor.MagicActor_T_ChuiZi>());
            typeof(NRuntimeMenuUI).GetMethod("OnSpellSlotClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { menu.spellSlots[0].gameObject });
            play(1.5f, false);
            Assert.False(menu.spellSlots[0].mouseEnable);
            Assert.True(menu.spellSlots[1].mouseEnable);

            // The target spell lands; the camera goes up to the sky town for the sun's step, its
            // own line on show; the sun's light reaches the town and the last line is tapped away:
            // the camera comes back and the slots and the menu buttons are free again.
            tutorial.OnMagicAttack(null);
            play(7f, false);
            Assert.False(menu.spellSlots[1].mouseEnable);
            Assert.Contains("太阳", lines.npcDialogues[0].context.text);
            // The sun drag is reported straight to the tutorial. Only then do the tapped frames
            // that follow move through the last line.
            tutorial.OnSunShineDragComplete();
            play(10f, true);
            Assert.False(tutorial.isPlaying);
            Assert.True(menu.spellSlots[0].mouseEnable && menu.spellSlots[1].mouseEnable);
            Assert.True(menu.pauseButton.enabled);
        }

        [Fact]
        public void SpellDraggedFromTheBookOntoTheBarShowsItsCostThere()
        {
            Player player = Scene.StartPlayer();
            StartGame(1);
            player.spellPackage.CreateSpell("抛锚");
            // The drag needs a camera with a UICamera so NGUI can turn screen touches into hits on
            // colliders.
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            camera.gameObject.AddComponent<UICamera>();
            Singleton<GameObjectReference>.IN.cameraController = Scene.Make<UICameraController>("cameraController");
            // Two book elements are pooled, each with a wired sprite that can take button
            // messages.
            Scene.Pool("Other/魔法书魔法元件", 2, go => Scene.Wire(go.AddComponent<RuntimeSpellHelper>(), go.transform).sprite.gameObject.AddComponent<UIButtonMessage>());
            Scene.Pool("Other/技能菜单栏魔法按钮控件", 1, go =>
            {
                SpellElementHelper helper = Scene.Wire(go.AddComponent<SpellElementHelper>(), go.transform);
                helper.cacheGameObject = go;
                helper.cacheTransform = go.transform;
                // Cost alpha starts at 0, so the final assert proves the fade-in happened.
                helper.TL_Cost.alpha = 0f;
            });
            // The bar: its background's collider is where spells are dropped; its book of spells.
            GameMenuUI bar = Scene.Make<GameMenuUI>("bar");
            // The 4 by 1 collider on the slot background is the drop area the release must hit.
            bar.SP_SpellSlotBG.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 0f);
            bar.spellMenuUI.gameMenuUI = bar;
            // Make gave the bar a new book part. Its own empty fields are then wired under its
            // transform.
            RuntimeSpellMenuUI book = Scene.Wire(bar.spellMenuUI, bar.spellMenuUI.transform);
            book.gameObject.AddComponent<ReferenceFinder>();
            // Forty slot transforms give the book its places to lay out the pooled elements.
            book.m_spellUnitSlotData = new List<Transform>();
            for (int i = 0; i < 40; i++)
            {
                book.m_spellUnitSlotData.Add(new GameObject("slot" + i).transform);
            }
            bar.gameObject.SetActive(true);
            book.Play();
            // A second and a half of frames lets the book finish opening before the drag.
            EngineHost.Run(Scene.Frames(1.5f));

            // The spell is held in the book, dragged onto the bar and let go there.
            RuntimeSpellHelper spell = (RuntimeSpellHelper)Object.FindObjectOfType(typeof(RuntimeSpellHelper));
            // The press is sent by message to the book, naming the element's sprite as the pressed
            // object.
            book.SendMessage("OnSlotButtonPress", spell.sprite.gameObject);
            Vector3 onBar = camera.WorldToScreenPoint(bar.SP_SpellSlotBG.transform.position);
            // Half a second of moving touch over the bar, then the touch ends and the mouse is
            // released at the same point.
            EngineHost.SetTouches(new Touch { position = onBar, phase = TouchPhase.Moved });
            EngineHost.Run(Scene.Frames(0.5f));
            EngineHost.SetTouches();
            EngineHost.SetMouse(onBar, false);
            EngineHost.Run(Scene.Frames(0.5f));
            // The book closes and the game clock runs again: the cost fades in on the bar.
            book.SendMessage("OnQuit", book.gameObject);
            EngineHost.Run(Scene.Frames(1f));

            // Exactly one spell now sits on the bar.
            Assert.Single(bar.allSpells);
            SpellElementHelper button = (SpellElementHelper)Object.FindObjectOfType(typeof(SpellElementHelper));
            Assert.True(button.TL_Cost.alpha >= 1f);
        }
    }
}
