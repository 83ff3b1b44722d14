/*
 * Starts the game's first scene as the engine would and checks the player it creates. The scene is
 * a DataLibrary set to load its file on creation, then a GameManager whose Awake loads the configs
 * and a new player. The tests cover the start-up counts, a save and reload round trip, spell
 * creation and upgrades, rune equipping and selling, and mana limits. Each test saves into the
 * fresh PersistentPath that EngineTest provides, so no save carries between tests.
 */
using System.IO;
using System.Reflection;
using Com.Data.Database;
using Com.Game;
using Com.Game.Spell;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player, the spell package and GameManager's start-up.
    /// </summary>
    public class PlayerTests : EngineTest
    {
        /// <summary>
        /// The first scene's roots: the data library set (as in the scene) to load its file when
        /// created, and GameManager, whose Awake loads the key, the configs and the player.
        /// </summary>
        static GameManager StartGameManager()
        {
            GameObject data = new GameObject("DataLibrary");
            // The object is inactive while the component is added so that the private
            // m_loadInitOnCreate can be set by reflection before Unity runs the component's Awake.
            // Reactivating the object then triggers Awake with the flag set.
            data.SetActive(false);
            DataLibrary library = data.AddComponent<DataLibrary>();
            typeof(DataLibrary).GetField("m_loadInitOnCreate", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(library, true);
            data.SetActive(true);
            // GameManager is created after the library is active, so the library has loaded its
            // file before GameManager's Awake reads the configs.
            return new GameObject("GameManager").AddComponent<GameManager>();
        }

        [Fact]
        public void StartUpLoadsEveryConfigAndANewPlayer()
        {
            GameManager manager = StartGameManager();

            Assert.Equal(8, manager.gameLevelConfig.Count);
            Assert.Equal(27, manager.towerConfig.Count);
            Assert.Equal(12, manager.balloonConfig.Count);
            Assert.Equal(11, manager.magicConfig.Count);
            Assert.Equal(16, manager.runeConfig.Count);
            Assert.Equal(10, manager.storeUnitConfig.Count);
            Assert.True(manager.player.readyToSave);
            Assert.True(manager.player.IsLevelActive(1));
            Assert.False(manager.player.IsLevelActive(2));
            // A new player holds one tower info for each of the 27 tower configs.
            Assert.Equal(27, manager.player.towerInfos.Count);
        }

        [Fact]
        public void SavedPlayerLoadsBackWithSpellsRunesMoneyAndRecords()
        {
            GameManager manager = StartGameManager();
            Player player = manager.player;
            BaseSpell spell = player.spellPackage.CreateSpell("点燃");
            spell.Upgrade();
            Rune equipped = Rune.CreateRune("炎爆术", true);
            spell.EquipRune(equipped);
            Rune kept = Rune.CreateRune("灼热烈焰", false);
            player.spellPackage.AddRune(kept);
            player.spellPackage.SetLoadedSpellConfigID(0, spell.magicConfigIndex);
            player.money = 42;
            player.isMusicOn = false;
            player.SetLevelRecord(1, new float[] { 1, 0, 1 });
            // No explicit save is called, yet the save file already exists after these changes.
            Assert.True(File.Exists(Path.Combine(PersistentPath, Player.SAVE_FILE)));

            // The reload repeats start-up by hand in the order Init, UpdateConfig, then Load. The
            // new player is put on the manager first, so that code reaching the player through
            // GameManager sees it.
            Player loaded = new Player();
            manager.player = loaded;
            loaded.Init();
            loaded.UpdateConfig();
            loaded.Load();

            Assert.Equal(42, loaded.money);
            Assert.False(loaded.isMusicOn);
            Assert.Equal(new float[] { 1, 0, 1 }, loaded.GetLevelRecord(1));
            // Level 2 reads as active after the reload because level 1 has a record.
            Assert.True(loaded.IsLevelActive(2));
            BaseSpell loadedSpell = loaded.spellPackage.GetSpell("点燃");
            Assert.Equal(1, loadedSpell.level);
            // The rune was created with true and reloads as Gold; a rune created with false equips
            // as Normal, as RuneEquippedOnItsSpellAndSold shows.
            Assert.Equal(RuneEquipState.Gold, loadedSpell.GetRuneEquipState("炎爆术"));
            Assert.Equal(((Pyroblast)equipped).touchCost, loadedSpell.GetRune<Pyroblast>().touchCost);
            // Only the rune added to the package counts, not the one equipped on the spell.
            Assert.Equal(1, loaded.spellPackage.runeCount);
            Assert.Equal(((SearingFlames)kept).damagePerSecond, ((SearingFlames)loaded.spellPackage.FindRune("灼热烈焰")).damagePerSecond);
            Assert.Equal(spell.magicConfigIndex, loaded.spellPackage.GetLoadedSpellConfigID(0));
        }

        [Fact]
        public void SpellLearnedAndLevelledChangesItsCostAndPrice()
        {
            Player player = StartGameManager().player;
            // The spell is created with two names and takes the first one as its name.
            BaseSpell spell = player.spellPackage.CreateSpell("抛锚", "愤怒的小鸟");

            Assert.Equal("抛锚", spell.name);
            // A second CreateSpell for a name the package already holds returns null.
            Assert.Null(player.spellPackage.CreateSpell("抛锚"));
            Assert.Equal(0, spell.level);
            Assert.Equal(20f, spell.cost);
            Assert.Equal(100, spell.upgradgePrice);
            // Six Upgrade calls take the spell from level 0 to MAX_LEVEL.
            for (int i = 0; i < 6; i++)
            {
                spell.Upgrade();
            }
            Assert.Equal(BaseSpell.MAX_LEVEL, spell.level);
            // 抛锚 adds its second upgrade value (-0.5) per level to its cost.
            Assert.Equal(17.5f, spell.cost);
        }

        [Fact]
        public void RuneEquippedOnItsSpellAndSold()
        {
            Player player = StartGameManager().player;
            BaseSpell spell = player.spellPackage.CreateSpell("点燃");
            Rune rune = Rune.CreateRune("炎爆术", false);
            player.spellPackage.AddRune(rune);

            Assert.True(spell.IsCanEquip(rune));
            // The rune fits 点燃 but not 抛锚.
            Assert.False(player.spellPackage.CreateSpell("抛锚").IsCanEquip(rune));
            spell.EquipRune(rune);
            // The rune stays equipped on the spell after it is removed from the package.
            player.spellPackage.RemoveRune(rune);
            Assert.Equal(RuneEquipState.Normal, spell.GetRuneEquipState("炎爆术"));
            Assert.Equal(0, spell.runeType);
            Assert.Equal(0, player.spellPackage.runeCount);

            Rune sold = Rune.CreateRune("灼热烈焰", false);
            player.spellPackage.AddRune(sold);
            // A sale is done by the caller in three steps: add sellPrice to money, remove the rune
            // from the package, then Dispose it. For this new player the result is 1.
            player.money += sold.sellPrice;
            player.spellPackage.RemoveRune(sold);
            sold.Dispose();
            Assert.Equal(1, player.money);
            Assert.Equal(0, player.spellPackage.runeCount);
        }

        [Fact]
        public void ManaSpentPastWhatIsThereIsRefused()
        {
            Player player = StartGameManager().player;
            BaseSpell spell = player.spellPackage.CreateSpell("抛锚");
            // The mana of 15 is below 抛锚's cost of 20, so the spell can't spawn. Adding 5 reaches
            // the cost exactly, and the spell then can spawn.
            player.SetManaValue(15);

            Assert.False(SpellTools.IsSpellCanSpawn(spell));
            player.IncreaseMana(5);
            Assert.True(SpellTools.IsSpellCanSpawn(spell));
            // Taking 30 from 20 leaves the mana at 0, not below it.
            player.DecreaseMana(30);
            Assert.Equal(0f, player.GetManaValue());
        }
    }
}
