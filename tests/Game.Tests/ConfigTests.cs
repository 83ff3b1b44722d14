/*
 * Checks that the config classes read the expected values from the shipped data file through the
 * shared DataLibrary instance. The constructor loads that file and sets language 0 before each
 * test. Most config classes come from a static Load that returns a list, which the tests search by
 * index or by name. The tests check parsed fields, localized texts before and after a language
 * switch, and the exceptions that malformed or unknown input raises.
 */
using System;
using System.Collections.Generic;
using Com.Data.Database;
using Com.Game;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The config layer read from the shipped data file src/StreamingAssets/defalut.xml.
    /// </summary>
    public class ConfigTests : EngineTest
    {
        /// <summary>
        /// Runs after EngineTest's constructor has reset the world and pointed streaming assets at
        /// src/StreamingAssets, so Load reads the checkout's file and not a save.
        /// </summary>
        public ConfigTests()
        {
            // A library made on demand holds an empty file (the engine fills its serialized
            // field), so it reads the shipped file as the scene's library does on start. The
            // active language is static: every test starts in the first language.
            DataLibrary.IN.Load();
            DataLibrary.IN.UpdateLocallization(0);
        }

        [Fact]
        public void ConfigsLoadFromTheShippedFile()
        {
            GameConfig game = GameConfig.Load();
            Assert.Equal(5f, game.PowerOfSunDrag);
            Assert.Equal(2f, game.PowerRecoverPerSecond);

            List<GameLevelConfig> levels = GameLevelConfig.Load();
            Assert.Equal(8, levels.Count);
            Assert.Equal(1, levels[0].level);
            Assert.Equal(GameLevelType.Normal, levels[0].type);
            Assert.Equal(0, levels[0].day);
            Assert.Equal(WeatherType.Sunny, levels[0].weather);
            Assert.Equal(120, levels[0].bestDuration);
            Assert.Equal(50, levels[0].initMana);
            // The difficulty lookups take an argument (45 and 31 here) and return the value that
            // level 1's difficulty data gives for it.
            Assert.Equal(0.8f, levels[0].gameLevelDifficulty.GetTowerClimbSpeed(45));
            Assert.Equal(0.4f, levels[0].gameLevelDifficulty.GetBallonSpawnNumberPerSecond(31));
            // Level 2 leaves best duration and initial mana blank: both read as 0.
            Assert.Equal(GameLevelType.Normal, levels[1].type);
            Assert.Equal(1, levels[1].day);
            Assert.Equal(WeatherType.Snow, levels[1].weather);
            Assert.Equal(0, levels[1].bestDuration);
            Assert.Equal(0, levels[1].initMana);

            List<TowerConfig> towers = TowerConfig.Load();
            // Find searches the loaded list by config name, so a name missing from the file gives
            // no match.
            TowerConfig magnet = TowerConfig.Find(towers, "磁石楼层");
            Assert.Equal("效果楼层", magnet.Type);
            Assert.Equal(4, magnet.Life);
            Assert.True(magnet.isCanSpawn);
            // A freshly loaded config reports isCanSpawn as true, and Refresh turns it false.
            magnet.Refresh();
            Assert.False(magnet.isCanSpawn);

            List<TowerNormalAIConfig> towerAI = TowerNormalAIConfig.Load();
            // Index 1 is read because the entry at index 0 does not carry these values.
            Assert.Equal(60f, towerAI[1].StartTime);
            Assert.Equal(1.5f, towerAI[1].SpeedMul);
            Assert.Equal("效果楼层", towerAI[1].TowerType);

            BalloonConfig bat = BalloonConfig.Load().Find(o => o.name == "蝙蝠球");
            Assert.Equal(2, bat.life);
            Assert.Equal(1f, bat.speed);

            Assert.Equal(1.5f, BalloonNormalAIConfig.Load()[1].SpeedMul);

            MagicConfig ignite = MagicConfig.Load().Find(o => o.name == "点燃");
            Assert.Equal(3, ignite.ID);
            Assert.Equal(WeatherType.Sunny, ignite.weatherType);
            Assert.Equal(140, ignite.price);
            // The upgrade params, without the upgrade description.
            Assert.Equal(new[] { "升级-持续时间", "升级-每秒伤害" }, ignite.upgradeParam.ConvertAll(p => p.name));

            StoreUnitConfig weibo = StoreUnitConfig.Load().Find(o => o.name == "新浪微博");
            Assert.Equal(5, weibo.badge);
            Assert.Equal("http://weibo.com/", weibo.webAddress);

            // GameSetting exposes its values through the static info, so UpdateConfig must run
            // before they are read.
            GameSetting.UpdateConfig();
            Assert.Equal(30, GameSetting.info.runeLimit);
            Assert.Equal(0.3f, GameSetting.info.menuFadeSpeed);

            // The lookup takes a spell name and a param name, and the result is read as an int.
            Assert.Equal(100, DataAccessor.GetSpellValue("抛锚", "价格").intValue);
            // The file defines two languages, and the constructor's UpdateLocallization(0) makes
            // the first one active here.
            Assert.Equal(2, DataLibrary.IN.languageCount);
            Assert.Equal("简体中文", DataLibrary.IN.localization.name);
        }

        [Fact]
        public void SwitchingLanguageChangesLocalizedTexts()
        {
            TowerConfig plain = TowerConfig.Find(TowerConfig.Load(), "普通楼层");
            GameLevelConfig level = GameLevelConfig.Load()[0];
            // The library's active language and each config's localized texts are set by separate
            // calls, so the test keeps both on the same index.
            plain.UpdateLocalizationData(0);
            level.UpdateLocalizationData(0);
            Assert.Equal("普通楼层", plain.localizationName);
            Assert.Equal("天空之城", level.localizatioChapterTitle);

            // The constructor sets the language back to 0, so this switch to 1 does not carry into
            // the next test.
            DataLibrary.IN.UpdateLocallization(1);
            plain.UpdateLocalizationData(1);
            level.UpdateLocalizationData(1);

            Assert.Equal("English", DataLibrary.IN.localization.name);
            Assert.Equal("Plain floor", plain.localizationName);
            Assert.Equal("The Sky Town", level.localizatioChapterTitle);
        }

        [Fact]
        public void MalformedDifficultyPairThrowsFromFloatParse()
        {
            GameLevelDifficulty difficulty = new GameLevelDifficulty();
            // The second #-delimited pair is malformed, and the test expects the FormatException
            // from float parsing to propagate out of ParseTowerString.
            Assert.Throws<FormatException>(() => difficulty.ParseTowerString("#0:1.5##3x0:2#"));
        }

        [Fact]
        public void MissingLocalizedParamThrowsWithThePath()
        {
            TowerConfig unknown = new TowerConfig() { name = "无此楼层" };
            // A name that is absent from the localization data fails the lookup with a
            // NullReferenceException whose message carries the dotted path that was tried.
            NullReferenceException e = Assert.Throws<NullReferenceException>(() => unknown.UpdateLocalizationData(0));
            Assert.Equal("无法解析路径:楼层.无此楼层.显示名称", e.Message);
        }
    }
}
