/*
 * Drives the menus shown between levels, using the shipped data file that the constructor loads
 * and sets to language 0 before each test. Each test starts a player with Scene.StartPlayer,
 * builds only the menu objects and pooled elements that the menu reaches through Scene.Make, Wire
 * and Pool, enters the menu, and runs enough frames for it to settle. It then sends the same
 * messages its buttons would send, and checks the player's money, spells, runes, saved state or
 * the chosen level. Drags are played as a touch held over a screen point, then released as a
 * mouse-up at that point.
 */
using System;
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
    /// The menus between levels, on the shipped data file: the spell store, the badge store, the spell
    /// book, the settings and the level menu, driven through their own button handlers.
    /// </summary>
    public class MenuTests : EngineTest
    {
        public MenuTests()
        {
            // The data file is loaded before the localization is set, because the language applies
            // to what was loaded.
            DataLibrary.IN.Load();
            // Language 0 is the starting point that the main menu's language button switches away
            // from, to 1.
            DataLibrary.IN.UpdateLocallization(0);
        }

        [Fact]
        public void SettingsSwitchSoundAndMusicAndTheMainMenuSwitchesLanguageAndTheyAreSaved()
        {
            Player player = Scene.StartPlayer();
            NMenuSetting setting = Scene.Make<NMenuSetting>("setting");
            setting.gameObject.AddComponent<UIPanel>();
            setting.gameObject.SetActive(true);
            setting.Enter();
            // The sprites carry the names the settings handler looks for, and the clicks below
            // pass their GameObjects.
            UISprite sound = Scene.Make<UISprite>("Button_声音");
            UISprite music = Scene.Make<UISprite>("Button_音乐");
            bool soundOn = player.isSoundOn;
            // Each sprite's enabled state is set to the player's current flag, so a click starts
            // from a consistent state.
            sound.enabled = soundOn;
            music.enabled = player.isMusicOn;

            setting.SendMessage("OnControllerClick", sound.gameObject);
            setting.SendMessage("OnControllerClick", music.gameObject);
            // One click flips the player's sound flag.
            Assert.Equal(!soundOn, player.isSoundOn);
            // After the click, the music sprite's enabled state and the player's music flag must
            // agree.
            Assert.Equal(!music.enabled, !player.isMusicOn);

            // An active loading object is in the scene before the main menu runs.
            Scene.Make<NLoading>("loading").gameObject.SetActive(true);
            NGameMenuUI menu = Scene.Make<NGameMenuUI>("main");
            menu.gameObject.SetActive(true);
            // 150 frames, 5 s at 1/30 s, let the main menu finish entering before the click.
            EngineHost.Run(150);
            // The handler is given a GameObject bearing the language button's name.
            GameObject languageButton = new GameObject("语言");
            menu.SendMessage("OnButtonClick", languageButton);
            Assert.Equal(1, DataLibrary.activeLocalizationLanguage);

            // Saved: the player loaded from the save, as the game loads it, has the switched sound.
            Player saved = new Player();
            // A new Player loading from this test's persistent folder shows whether the click
            // saved the sound change.
            saved.Load();
            Assert.Equal(!soundOn, saved.isSoundOn);
        }

        [Fact]
        public void LevelChosenInTheLevelMenuIsEntered()
        {
            Scene.StartPlayer();
            // Config index 1 is the level the bar below points at through configIndex = 1.
            GameLevelConfig chosen = Singleton<GameManager>.IN.gameLevelConfig[1];
            Scene.Make<NLoading>("loading").gameObject.SetActive(true);
            NGameLevelMenu levelMenu = Scene.Make<NGameLevelMenu>("levels");
            NGameLevelBar bar = Scene.Make<NGameLevelBar>("bar");
            bar.node = new NGameLevelBar.GameLevelNode(Scene.Make<NNScrollPanel>("scroll"), levelMenu) { configIndex = 1 };
            bar.gameObject.SetActive(true);
            NGameInformationMenu information = Scene.Make<NGameInformationMenu>("information");
            information.gameObject.SetActive(true);

            // The start click hands that level's config to the information menu and stops the
            // level menu from taking mouse input.
            bar.SendMessage("OnGameLevelStartButtonClick", bar.levelButton.gameObject);
            Assert.Same(chosen, information.levelConfig);
            Assert.False(levelMenu.mouseEnabled);
            // 90 frames (3 s) for the information menu to open, then the play message, then 120
            // frames (4 s) for the level to load. The runtime level must then carry the chosen
            // level number and weather.
            EngineHost.Run(90);
            information.SendMessage("OnPlayLevel", information.gameObject);
            EngineHost.Run(120);

            Assert.Equal(chosen.level, BaseGame.runtimeLevel.level);
            Assert.Equal(chosen.weather, BaseGame.runtimeLevel.weather);
        }

        [Fact]
        public void BadgeStoreOpensOnItsProductsWhosePaidOneAnsweredUnpaidGivesNothingAndCloses()
        {
            Player player = Scene.StartPlayer();
            int money = player.money;
            NBadgeStoreMenu menu = Scene.Make<NBadgeStoreMenu>("badge store");
            // The store panel's parts are wired under the menu's transform before the menu is
            // entered.
            menu.storePanel = Scene.Wire(new NBadgeStoreMenu.StorePanel(), menu.transform);
            // Eight pooled product objects, each with its pool key, an enabled button and the
            // BadgeStore token the click handler expects.
            Scene.Pool("MenuElement/BadgeStore/BadgeProduct", 8, go =>
            {
                NBadgeStoreMenuElement product = Scene.Wire(go.AddComponent<NBadgeStoreMenuElement>(), go.transform);
                product.poolKey = go.name;
                product.button.clickState.enable = true;
                product.button.token = GameToken.BadgeStore;
            });
            menu.gameObject.SetActive(true);
            menu.Enter();
            // Scene.Frames(1.2f) frames cover 1.2 s of opening. The menu is then in its Update
            // state with the panel fully visible.
            EngineHost.Run(Scene.Frames(1.2f));
            Assert.Equal(NMenuUI.MenuState.Update, menu.state);
            Assert.Equal(1f, menu.storePanel.root.alpha);

            // The product is picked out by its config name from the elements the panel built.
            NBadgeStoreMenuElement product = menu.storePanel.elements.Find(e => e.config.name == "秘法徽章");
            // With no purchase answer queued, a click leaves the money unchanged.
            product.button.SendMessage("OnClick");
            Assert.Equal(money, player.money);
            UnityEngine.JavaBillingLib.AnswerNextPurchase("SUCCESS");
            product.button.SendMessage("OnClick");
            Assert.Equal(money + product.config.badge, player.money);

            // Quitting and one second of frames bring the menu back to None.
            menu.SendMessage("OnQuit", menu.gameObject);
            EngineHost.Run(Scene.Frames(1f));
            Assert.Equal(NMenuUI.MenuState.None, menu.state);
        }

        [Fact]
        public void RuneDroppedOnTheEditedSpellInTheSpellBookIsEquipped()
        {
            Player player = Scene.StartPlayer();
            // A fire spell and a rune made for it.
            BaseSpell spell = player.spellPackage.CreateSpell("点燃");
            // The rune is made as a normal (not gold) rune and put into the player's package,
            // which the drop below should empty.
            Rune rune = Rune.CreateRune("炎爆术", false);
            player.spellPackage.AddRune(rune);
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            camera.gameObject.AddComponent<UICamera>();
            NSpellBookMenu menu = Scene.Make<NSpellBookMenu>("spell book");
            menu.magicTypeButtons = new List<NSpellBookMenu.MagicTypeButton>();
            menu.paperButtons = new List<NSpellBookMenu.SpellPaperButton>();
            // Eight magic-type and eight paper buttons are wired under the menu, giving the menu a
            // full set of buttons.
            for (int i = 0; i < 8; i++)
            {
                NSpellBookMenu.MagicTypeButton type = new NSpellBookMenu.MagicTypeButton();
                NSpellBookMenu.SpellPaperButton paper = new NSpellBookMenu.SpellPaperButton();
                Scene.Wire(type, menu.transform);
                Scene.Wire(paper, menu.transform);
                menu.magicTypeButtons.Add(type);
                menu.paperButtons.Add(paper);
            }
            Scene.Wire(menu.runeScrollPanel, menu.runeScrollPanel.transform);
            menu.upgradgeButton.gameObject.AddComponent<UISprite>();
            // The pool at this path is stocked with one drag-rune object before the menu is
            // entered.
            PoolKit.ResPool("MenuElement/SpellBook/SpellBookMenuDragRune").Return(Scene.Make<NSpellBookMenuDragRune>("drag rune").gameObject);
            menu.gameObject.SetActive(true);
            menu.Enter();
            EngineHost.Run(30);

            // The GameObject names are what the handlers read: the fire type, then the first
            // paper, which holds the created spell.
            menu.SendMessage("OnMagicTypeClick", new GameObject("魔法书_火系"));
            menu.SendMessage("OnBookPaperClick", new GameObject("paper1"));
            Assert.Same(spell, menu.editPaperButton.spell);
            NSpellBookMenuRunePrototype prototype = Scene.Make<NSpellBookMenuRunePrototype>("rune", menu.transform);
            prototype.node = new NSpellBookMenuRunePrototype.RuneNode(menu.runeScrollPanel, menu, rune);
            // Held for half a second, then let go over the spell's rune slot.
            Vector3 slot = camera.WorldToScreenPoint(menu.runeSymbol.GetGlobalBounds().center);
            // The touch is held at the slot's screen point while the drag starts. 15 frames (0.5
            // s) pass.
            EngineHost.SetTouches(new Touch { position = slot, phase = TouchPhase.Moved });
            menu.DragRune(prototype);
            EngineHost.Run(15);
            // Clearing the touches and putting the mouse, unpressed, at the same point ends the
            // drag there as a drop.
            EngineHost.SetTouches();
            EngineHost.SetMouse(slot, false);
            EngineHost.Run(2);

            // The rune moves out of the package and into the spell.
            Assert.Same(rune, spell.rune);
            Assert.False(player.spellPackage.HasRune(rune));
        }

        [Fact]
        public void SpellStoreSellsTheSelectedSpellForItsPriceAndRefusesItWithoutTheMoney()
        {
            Player player = Scene.StartPlayer();
            // The store offers spells only here.
            Singleton<GameManager>.IN.runeConfig.RemoveAll(c => c.badge > 0);
            NSpellStore store = Scene.Make<NSpellStore>("store");
            Scene.Wire(store.scrollPanel, store.scrollPanel.transform);
            // The comment label's localization component is told not to update its context on its
            // own.
            store.spellCommentLabel.gameObject.AddComponent<NGLocalizationLabel>().isAutoUpdateContext = false;
            // Seven product objects are pooled under the path NSpellStoreElement uses.
            for (int i = 0; i < 7; i++)
            {
                PoolKit.ResPool(NSpellStoreElement.POOL_PATH).Return(Scene.Make<NSpellStoreElement>("product").gameObject);
            }
            // The inquiry menu and its OK and cancel buttons are built and put into the pool the
            // store asks through before a purchase.
            NInquiryMenu inquiry = Scene.Make<NInquiryMenu>("inquiry");
            inquiry.ok.gameObject.AddComponent<NGButton>();
            inquiry.cancle.gameObject.AddComponent<NGButton>();
            inquiry.gameObject.SetActive(true);
            PoolKit.ResPool("MenuElement/CommonMenu/InquiryMenu").Return(inquiry.gameObject);
            Scene.Make<NMagicGetUI>("magic get");
            store.gameObject.SetActive(true);
            store.Enter();
            EngineHost.Run(60);
            // The product the store opened on is found among every element in the scene by its
            // Select state.
            NSpellStoreElement selected = Array.Find((NSpellStoreElement[])UnityEngine.Object.FindObjectsOfType(typeof(NSpellStoreElement)), e => e.state == NSpellStoreElement.State.Select);
            BaseSpell spell = (BaseSpell)selected.context;
            // The price is rounded to an integer to compare with the integer money.
            int price = Mathf.RoundToInt(selected.price);

            // One short of the price: confirming leaves the money and the package unchanged.
            player.money = price - 1;
            store.SendMessage("OnBuyButtonClick", store.gameObject);
            EngineHost.Run(30);
            inquiry.SendMessage("OnOKButtonClick", inquiry.gameObject);
            EngineHost.Run(30);
            Assert.Equal(price - 1, player.money);
            Assert.False(player.spellPackage.isContainSpell(spell.name));

            // Five over the price: confirming leaves exactly 5 and adds the spell. No frames run
            // between the OK message and the check, so the purchase is applied inside the OK
            // handler.
            player.money = price + 5;
            store.SendMessage("OnBuyButtonClick", store.gameObject);
            EngineHost.Run(30);
            inquiry.SendMessage("OnOKButtonClick", inquiry.gameObject);
            Assert.Equal(5, player.money);
            Assert.True(player.spellPackage.isContainSpell(spell.name));
        }

        /// <summary>The poet store opened on spells only, for the started player.</summary>
        static GameStoreMenuUI OpenPoetStore()
        {
            // The store offers spells only here.
            Singleton<GameManager>.IN.runeConfig.Clear();
            // The store is given a camera with a UICamera, seven slot positions, a Play call and
            // 60 frames (2 s) to open. It is meant to be called after Scene.StartPlayer.
            new GameObject("camera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
            GameStoreMenuUI store = Scene.Make<GameStoreMenuUI>("poet store");
            store.POS_STORE_SLOT = new Vector3[7];
            store.gameObject.SetActive(true);
            store.Play();
            EngineHost.Run(60);
            return store;
        }

        [Fact]
        public void PoetStoreItemBoughtWithTheButtonTakesItsPriceAndGoesToThePlayer()
        {
            Player player = Scene.StartPlayer();
            GameStoreMenuUI store = OpenPoetStore();
            // The store opens with a selected element, whose price sets the money below.
            GameStoreElement item = store.selectedElement;
            player.money = item.price + 5;

            // The buy is applied within the click itself: the price is taken, the spell joins the
            // package, and the item leaves the store's list.
            store.SendMessage("OnBuyButtonClick", store.gameObject);
            Assert.Equal(5, player.money);
            Assert.True(player.spellPackage.isContainSpell(item.spell.name));
            Assert.DoesNotContain(item, store.storeElements);
        }

        [Fact]
        public void PoetStoreSpellThePlayerHoldsIsNotBought()
        {
            Player player = Scene.StartPlayer();
            GameStoreMenuUI store = OpenPoetStore();
            GameStoreElement item = store.selectedElement;
            // The player already holds the selected spell and has exactly its price.
            player.spellPackage.CreateSpell(item.spell.name);
            player.money = item.price;
            int spells = player.spellPackage.spells.Count;

            // The click changes neither the money nor the spell count, and the item stays listed.
            store.SendMessage("OnBuyButtonClick", store.gameObject);
            Assert.Equal(item.price, player.money);
            Assert.Equal(spells, player.spellPackage.spells.Count);
            Assert.Contains(item, store.storeElements);
        }

        [Fact]
        public void SpellBookOpensOnTheSpellsOfTheFirstType()
        {
            Scene.StartPlayer();
            SpellBookUI book = Scene.Make<SpellBookUI>("spell book");
            book.gameObject.SetActive(true);
            // A single step after activation is enough for the book to be playing.
            EngineHost.Step();

            Assert.True(book.isPlaying);
            // The first slot of the first type is shown, with the sprite name of its spell.
            Assert.True(book.SP_SpellView_SpellSlot[0].gameObject.activeSelf);
            Assert.Equal("魔法_抛锚", book.SP_SpellView_SpellSlot[0].spriteName);
        }

        [Fact]
        public void SpellBookBadgeTellsAGoldRuneFromANormalOne()
        {
            Scene.StartPlayer();
            SpellBookUI book = Scene.Make<SpellBookUI>("spell book");
            book.gameObject.SetActive(true);
            EngineHost.Step();
            // The book's own player gets two runes: 炎爆术 is a gold rune in the data file, 永无休止 is not.
            book.mPlayer.spellPackage.AddRune(Rune.CreateRune("炎爆术", false));
            // Both runes go to the book's own player before Play, so the badges list them.
            book.mPlayer.spellPackage.AddRune(Rune.CreateRune("永无休止", false));
            book.Play();

            // Only buttons whose message is OnBadgeClick are badges. Each one clicked shows its
            // rune's name in content 0, and content 2 reads 金符文 only for 炎爆术.
            foreach (UIButtonMessage badge in book.GetComponentsInChildren<UIButtonMessage>())
            {
                if (badge.functionName != "OnBadgeClick") continue;
                book.SendMessage("OnBadgeClick", badge.gameObject);
                string rune = book.SP_SeletedBadge_Content[0].text;
                Assert.Equal(rune == "炎爆术" ? "金符文" : string.Empty, book.SP_SeletedBadge_Content[2].text);
            }
            // The last badge clicked shows 永无休止.
            Assert.Equal("永无休止", book.SP_SeletedBadge_Content[0].text);
        }

        [Fact]
        public void EveryRunesNameAndTextShowInBothLanguages()
        {
            Scene.StartPlayer();
            NCommentMenu menu = Scene.Make<NCommentMenu>("comment");
            menu.upgradeData = Scene.Wire(new NCommentMenu.Upgrade(), menu.transform);
            menu.runeInformation = Scene.Wire(new NCommentMenu.RuneInformation(), menu.transform);
            menu.commentInformation = Scene.Wire(new NCommentMenu.CommentInformation(), menu.transform);
            menu.gameObject.SetActive(true);
            foreach (int language in new[] { 0, 1 })
            {
                // The configs are reloaded after each language switch, so the rune names and texts
                // come from that language.
                DataLibrary.IN.UpdateLocallization(language);
                Singleton<GameManager>.IN.LoadAllConfig();
                foreach (RuneConfig config in Singleton<GameManager>.IN.runeConfig)
                {
                    foreach (bool gold in new[] { false, true })
                    {
                        // Every rune is shown both as normal and as gold. Its shown name and
                        // comment must contain no '#', and in language 1 no CJK ideograph. Stop
                        // closes the view before the next rune.
                        menu.ShowRuneInformationView(Vector3.zero, Rune.CreateRune(config.name, gold), false);
                        string shown = menu.runeInformation.runeName.text + menu.runeInformation.runeComment.text;
                        Assert.DoesNotContain("#", shown);
                        Assert.True(language == 0 || !System.Text.RegularExpressions.Regex.IsMatch(shown, @"\p{IsCJKUnifiedIdeographs}"), shown);
                        menu.Stop();
                    }
                }
            }
        }

        [Fact]
        public void MagicBookRuneDroppedOnTheEditedSpellIsSetIntoIt()
        {
            Player player = Scene.StartPlayer();
            BaseSpell spell = player.spellPackage.CreateSpell("点燃");
            Rune rune = Rune.CreateRune("炎爆术", false);
            player.spellPackage.AddRune(rune);
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            camera.gameObject.AddComponent<UICamera>();
            MagicBookMenuUI book = Scene.Make<MagicBookMenuUI>("magic book");
            book.gameObject.SetActive(true);
            // Play and 120 frames (4 s) open the book.
            book.Play();
            EngineHost.Run(120);
            // Type button 1 and the first spell background pick the created spell for editing.
            book.SendMessage("OnSpellTypeClick", book.SP_MagicBookButton[1].gameObject);
            book.SendMessage("OnSpellEdit", book.SP_MagicBook_BG[0].gameObject);
            Assert.Same(spell, book.editSpell);

            // The rune is picked up and let go over the spell's rune slot.
            Vector3 slot = camera.WorldToScreenPoint(book.SP_MagicProperty_BG.bounds.center);
            // As in the spell book test, the touch is held at the slot while the rune is picked
            // up, 5 frames pass, and an unpressed mouse at the slot drops it.
            EngineHost.SetTouches(new Touch { position = slot, phase = TouchPhase.Moved });
            book.SendMessage("OnRuneClick", book.menuElements[0].sprite.gameObject);
            EngineHost.Run(5);
            EngineHost.SetTouches();
            EngineHost.SetMouse(slot, false);
            EngineHost.Run(2);

            // The rune is set into the spell and taken out of the package, and the first rune
            // element's entry becomes null.
            Assert.Same(rune, spell.rune);
            Assert.False(player.spellPackage.HasRune(rune));
            Assert.Null(book.menuElements[0]);
        }
    }
}
