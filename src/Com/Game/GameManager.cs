/*
 * Persistent singleton that boots the game. Awake keeps only the registered instance across scene
 * loads and destroys any duplicate. It then sets up ads, creates and loads the player, and loads
 * every config list with localization. It also applies sound and game settings. Afterwards it
 * ticks the player in LateUpdate, freezes time scale while the app is paused, and can reload
 * configs and refresh runes, settings and the running game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Com.Game.Spell;
using Com.Data.Database;
using Code.Tool;

namespace Com.Game
{
    public class GameManager : Singleton<GameManager>
    {
        public const string PRICE_COLOR = "[FFFF00]";
        public const string NAME_COLOR = "[FF00FF]";

        [Comment("测试模式:显示攻击伤害")]
        public bool DEBUG_HIT_DEMAGE = false;
        [Comment("测试模式:所有魔法")]
        public bool DEBUG_ALL_SPELL = false;
        [Comment("测试模式:镶嵌符文0")]
        public bool DEBUG_RANDOM_EQUIP_RUNE;
        [Comment("测试模式:镶嵌符文1")]
        public bool DEBUG_RANDOM_EQUIP_RUNE1;
        [Comment("测试模式:金符文")]
        public bool DEBUG_RANDOM_EQUIP_GOLD_RUNE;
        [Comment("测试模式:开启所有关卡")]
        public bool DEBUG_OPEN_LEVEL;        
        public bool DEBUG_RUNE_MODE;
        public int DEBUG_RUNE_TYPE;
        public bool DEBUG_RUNE_GOLD;
        [Comment("测试模式:关闭音乐")]
        public bool DEBUG_MUSIC_DISABLE;
        [Comment("测试模式:关闭声音")]
        public bool DEBUG_SOUND_DISABLE;

        public static bool isIAPReady = false;
        public static int IAPInitInterval = 60;

        public int instanceID;

        public Player player;
        
        #region config
        [CallFunction("LoadAllConfig", "Load All Config")]
        [SerializeField]
        public bool DEBUG_InitConfig = false;        
        
        public UISprite _Test_Rune_Sprite;
        [CallFunction("TestRuneSprireName", "Test RuneSprire Name")]
        [SerializeField]
        public bool _TestRuneSprireName_ = false;
        /// <summary>
        /// Checks every rune config against the test atlas in both normal and gold form, logging
        /// each missing sprite. It flips isGold to read both names and then restores the rune's
        /// original value.
        /// </summary>
        private void TestRuneSprireName()
        {
            UIAtlas atlas = _Test_Rune_Sprite.atlas;
            for (int i = 0; i < runeConfig.Count; i++)
            {
                RuneConfig config = runeConfig[i];
                Rune rune = Rune.CreateRune(config.name,false);
                bool isGold = rune.isGold;
                rune.isGold = false;
                if (atlas.GetSprite(rune.spriteName) == null)
                {
                    Debug.LogError(string.Format("找不到 符文 sprite->{0}", rune.spriteName));
                }
                if (atlas.GetSprite(rune.equipSpriteName) == null)
                {
                    Debug.LogError(string.Format("找不到 装嵌符文 sprite->{0}", rune.equipSpriteName));
                }
                rune.isGold = true;
                if (atlas.GetSprite(rune.spriteName) == null)
                {
                    Debug.LogError(string.Format("找不到 金符文 sprite->{0}", rune.spriteName));
                }
                if (atlas.GetSprite(rune.equipSpriteName) == null)
                {
                    Debug.LogError(string.Format("找不到 金装嵌符文 sprite->{0}", rune.equipSpriteName));
                }
                rune.isGold = isGold;
            }
        }
        public UIRoot root;
        public GameConfig gameConfig;
        public List<GameLevelConfig> gameLevelConfig;
        public List<TowerConfig> towerConfig;
        public List<BalloonConfig> balloonConfig;
        public List<MagicConfig> magicConfig;
        public List<RuneConfig> runeConfig;
        public List<StoreUnitConfig> storeUnitConfig;
        public NLoading loading;
        /// <summary>
        /// The configs load in a fixed order, and localization is applied last to the freshly
        /// loaded lists. The camera controller is refreshed only while the game scene is loaded
        /// with a running game.
        /// </summary>
        public void LoadAllConfig()
        {
            gameConfig = GameConfig.Load();
            gameLevelConfig = GameLevelConfig.Load();
            towerConfig = TowerConfig.Load();
            balloonConfig = BalloonConfig.Load();
            magicConfig = MagicConfig.Load();
            runeConfig = RuneConfig.Load();
            storeUnitConfig = StoreUnitConfig.Load();
            if (Application.loadedLevelName == "游戏" && BaseGame.runtimeGame != null)
            {
                Singleton<GameObjectReference>.IN.cameraController.UpdateConfig();
            }

            UpdateLocalizationConfig(DataLibrary.activeLocalizationLanguage);           
        }

        /// <summary>
        /// Each list must already be loaded, or its Count access fails.
        /// </summary>
        public void UpdateLocalizationConfig(int language)
        {
            for (int i = 0,count = towerConfig.Count; i < count; i++) 
            {
                towerConfig[i].UpdateLocalizationData(language);
            }
            for (int i = 0, count = gameLevelConfig.Count; i < count; i++)
            {
                gameLevelConfig[i].UpdateLocalizationData(language);
            }
            for (int i = 0, count = storeUnitConfig.Count; i < count; i++)
            {
                storeUnitConfig[i].UpdateLocalizationData(language);
            }
            for (int i = 0, count = magicConfig.Count; i < count; i++)
            {
                magicConfig[i].UpdateLocalizationData(language);
            }
            for (int i = 0, count = runeConfig.Count; i < count; i++)
            {
                runeConfig[i].UpdateLocalizationData(language);
            }
            for (int i = 0, count = balloonConfig.Count; i < count; i++)
            {
                balloonConfig[i].UpdateLocalizationData(language);
            }
        }
     
        #endregion
        public UnityEngine.AudioSource mainMenuAudioSource;
        #region 声音设置
        public void UpdateSound()
        {
            // The category matching the music name follows the player's music toggle; every other
            // category follows the sound toggle. Volume is either full or muted.
            AudioCategory[] audioCategories = SingletonMonoBehaviour<AudioController>.Instance.AudioCategories;
            for (int i = 0,count = audioCategories.Length; i < count; i++)
            {
                AudioCategory cagetory = audioCategories[i];
                if (cagetory.Name == "音乐")
                {
                    cagetory.Volume = player.isMusicOn ? 1 : 0;
                }
                else
                {
                    cagetory.Volume = player.isSoundOn ? 1 : 0;
                }
            }
         
        }
        #endregion
        
        public void OnHandleUndealProductOrder(string productName)
        {
            // The badge is credited once for every store unit whose name matches, and a notice is
            // shown for each match.
            storeUnitConfig.ForEach((o) =>
            {
                if (o.name==productName)
                {
                    Singleton<GameManager>.IN.player.money += o.badge;
                    NInquiryMenu.ShowContent(string.Format("[INFO]上一次购买[ff7e00]{0}[-]的订单成功，恭喜获得徽章[FFFF02]{1}[-]个", o.displayName,o.badge), null, null);
                }
            });            
        }
        void Awake()
        {
            // Only the instance the singleton already points to survives. Any other copy is hidden
            // and destroyed before it runs any setup.
            if (Singleton<GameManager>.IN != null && Singleton<GameManager>.IN == this)
            {
                GameObject.DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
                Destroy(this.gameObject);
                return;
            }
            Application.targetFrameRate = 60;
            AES.LoadKeyProviderFromResources("Data/");
            AdmobLib.InitOnStart();
            AdmobLib.InitBanner("YOUR_ADMOB_AD_UNIT_ID");
            if (isUseInterstitial)
            {
                AdmobLib.InitInterstitial("YOUR_ADMOB_AD_UNIT_ID");
            }
            
            if (Singleton<GameManager>.IN != null && Singleton<GameManager>.IN == this)
            {
                if (player == null)
                {
                    player = new Player();
                }
                player.Init();
            }
                        
            // The player must exist before this call, because the refresh calls
            // player.UpdateConfig and walks the spell package.
            UpdateConfigForObject(DataLibrary.IN.file);
            player.Load();
            player.InitDebugMode();
            player.readyToSave = true;

            DataLibrary.IN.UpdateLocallization(0);
            // Configs are loaded a second time here, after the library's localization update, so
            // localized text is reapplied.
            Singleton<GameManager>.IN.LoadAllConfig();
            NGLocalizationWidget.UpdateAllLocalizationWidget();
            UpdateSound();
            GameSetting.UpdateConfig();
            NLoading.showContent = false;
        }
        public float normalTowerHeight = 0.08398438f;
        public bool isUseInterstitial = true;
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Gameplay is frozen while the app is in the background; on return the time scale
                // goes back to 1 and Timer is told the app resumed.
                Time.timeScale = 0;                
            }
            else
            {
                Time.timeScale = 1;
                Timer.ResumeApplication();
            }
        }
        void OnApplicationQuit()
        {
        }
        // Update is called once per frame
        void Update()
        {            
        }
        void LateUpdate()
        {
            // The player is ticked once per frame in LateUpdate, after every Update has run.
            player.Update();
        }

        #region 配置
        private DateTime m_configTime;

        void UpdateConfigForObject(DLFile source)
        {
            LoadAllConfig();
            GameSetting.UpdateConfig();            
            player.UpdateConfig();
            // Rune test mode is on only when the parameter's int value is exactly 1.
            DEBUG_RUNE_MODE = DataLibrary.IN.FindParam("设定.测试设定.开启符文测试").intValue==1;
            for (int i = 0; i < player.spellPackage.spells.Count; i++)
            {
                BaseSpell o = player.spellPackage.spells[i];
                if (o.rune!=null)
                {
                    o.rune.UpdateConfig(true);
                }
            }
            // The runes on spells are refreshed first, then every rune stored in the package.
            for (int i = 0; i < player.spellPackage.runeCount; i++)
            {
                Rune o = player.spellPackage.GetRuneAt(i);
                o.UpdateConfig(true);
            }
            if (BaseGame.runtimeGame)
            {
                BaseGame.runtimeGame.UpdateConfig();
            }
        }
        #endregion

        private static Dictionary<string, int> ml;
    }
}
