using System.Collections.Generic;
using UnityEngine;
using Code.Actor;
using Com.Game.State;

namespace Com.Game
{
    /// <summary>
    /// The running level. EnterLevel picks the level and loads the game scene, whose game object
    /// becomes runtimeGame: it builds the collections, statistics, success conditions and state
    /// infos, plays the start dialogue and the spell book before the level, and then steps the
    /// level every frame until a success condition is met (win) or the sky town is reached (lose).
    /// </summary>
    public class BaseGame : MonoBehaviour
    {
        /// <summary>
        /// 游戏场景
        /// </summary>
        public const string GAME_LEVEL_NAME = "游戏";

        /// <summary>
        /// The level being played, as chosen in the level menu.
        /// </summary>
        public class RuntimeLevel
        {
            public int level;
            public GameLevelConfig config;
            public bool dayTime;
            public WeatherType weather;
        }

        public static BaseGame runtimeGame { get; private set; }

        public static RuntimeLevel runtimeLevel { get; private set; }

        /// <summary>
        /// Chooses the level from the loaded configs, starts the game clock afresh and loads the
        /// game scene.
        /// </summary>
        public static void EnterLevel(int level, bool isDay, WeatherType weather)
        {
            Timer.Reset();
            runtimeLevel = new RuntimeLevel()
            {
                level = level,
                config = Singleton<GameManager>.IN.gameLevelConfig.Find((GameLevelConfig c) => c.level == level),
                dayTime = isDay,
                weather = weather,
            };
            Application.LoadLevel(GAME_LEVEL_NAME);
        }

        #region scene objects
        public SkyTownActor skyTown;
        public SunActor sun;
        public DialogueUI dialogueUI;
        public UISprite magicSingleSprite;
        public Environment environment;
        /// <summary>
        /// 世界范围: where actors live; the camera scrolls inside it.
        /// </summary>
        public Bounds worldBound;
        public NRuntimeMenuTutorial runtimeMenuTutorial;
        #endregion

        public TowerCollection towerCollection { get; private set; }
        public BalloonCollection balloonCollection { get; private set; }
        public UnitCollection unitCollection { get; private set; }
        public MagicCollection magicCollection { get; private set; }
        public GameStatistics gameStatistics { get; private set; }
        public List<BaseStateInfo> stateInfos { get; private set; }
        public List<SucessCondition> sucessConditions { get; private set; }
        public GameFinishUI gameFinishUI { get; private set; }

        #region flags
        /// <summary>
        /// A cast spell is being placed.
        /// </summary>
        public bool isSpellReadyPhase { get; set; }
        public bool isSpellBookActive { get; set; }
        public bool isSunShineDraging { get; set; }
        /// <summary>
        /// The sun is shaded and cannot be dragged.
        /// </summary>
        public bool isSunShaded { get; set; }
        public bool isBurningSoul { get; set; }
        public bool isIcyTouch { get; set; }
        public bool isNiZongTowerEffect { get; set; }
        public bool isExecrateTowerEffect { get; set; }
        public float BurningSoulStrikeRate { get; set; }
        public float BurningSoulStrikeMul { get; set; }
        public float BurningSoulDamageUp { get; set; }

        public bool isBlackholePlaying
        {
            get { return Singleton<GameObjectReference>.IN.blackHoleHelper.isPlaying; }
        }

        /// <summary>
        /// The base floor climbs only while the level plays.
        /// </summary>
        public bool canTowerPush
        {
            get { return GameProgress.isGamePlaying && !isBlackholePlaying; }
        }

        /// <summary>
        /// The part of the world the camera shows.
        /// </summary>
        public Bounds cameraBound
        {
            get
            {
                Camera camera = Singleton<GameObjectReference>.IN.cameraController.cacheCamera;
                float height = camera.orthographicSize * 2f;
                return new Bounds(camera.transform.position, new Vector3(height * Screen.width / Screen.height, height, 0f));
            }
        }
        #endregion

        protected virtual void Awake()
        {
            runtimeGame = this;
            towerCollection = new TowerCollection();
            balloonCollection = new BalloonCollection();
            unitCollection = new UnitCollection();
            magicCollection = new MagicCollection();
            gameStatistics = new GameStatistics();
            stateInfos = new List<BaseStateInfo>();
            sucessConditions = new List<SucessCondition>();
            gameFinishUI = new GameFinishUI(this);
            BurningSoulStrikeMul = 1f;
        }

        protected virtual void Start()
        {
            StartLevel();
        }

        /// <summary>
        /// Sets the level up from runtimeLevel and opens the start dialogue; the level plays once
        /// the spell book before it is closed.
        /// </summary>
        protected virtual void StartLevel()
        {
            GameLevelConfig config = runtimeLevel.config;

            GameProgress.Reset();
            Tower.baseTower = null;
            gameStatistics.Clear();
            Singleton<GameManager>.IN.player.SetManaValue(config.initMana);

            sucessConditions = SucessCondition.Parse(config.gameSuccessCondition);
            for (int i = 0; i < sucessConditions.Count; i++)
            {
                sucessConditions[i].Reset();
            }

            stateInfos = CreateStateInfos(config);
            for (int i = 0; i < stateInfos.Count; i++)
            {
                stateInfos[i].OnPlay();
            }

            environment.Intialize();

            dialogueUI.PlayDialogue(config, true, OpenSpellBook);
        }

        /// <summary>
        /// One state info spawns the floors (endless levels never run out of them), one the
        /// balloons (the boss one when the level names the fortress).
        /// </summary>
        protected virtual List<BaseStateInfo> CreateStateInfos(GameLevelConfig config)
        {
            List<BaseStateInfo> infos = new List<BaseStateInfo>();
            if (config.type == GameLevelType.Endless)
            {
                infos.Add(new EndlessTowerStateInfo());
            }
            else
            {
                infos.Add(new NormalTowerStateInfo());
            }

            if (!string.IsNullOrEmpty(config.balloonLimit) && config.balloonLimit.Contains("空中堡垒"))
            {
                infos.Add(new BossBalloonstateInfo());
            }
            else
            {
                infos.Add(new NormalBalloonStateInfo());
            }
            return infos;
        }

        /// <summary>
        /// 战前准备: the spell book opens once before the level; closing it starts the level.
        /// </summary>
        private void OpenSpellBook()
        {
            NRuntimeSpellBook book = SingletonBehavirour.GetInstance<NRuntimeSpellBook>();
            book.isFirstEnter = true;
            book.Enter();
            book.OnExitAction = StartPlay;
        }

        /// <summary>
        /// The level comes into play.
        /// </summary>
        protected virtual void StartPlay()
        {
            GameProgress.StartGame();
            Singleton<NRuntimeMissionInformation>.IN.Initialize();
            if (runtimeLevel.level == 1 && runtimeMenuTutorial != null)
            {
                runtimeMenuTutorial.Play();
            }
        }

        protected virtual void Update()
        {
            if (runtimeMenuTutorial != null && runtimeMenuTutorial.isPlaying)
            {
                runtimeMenuTutorial.Update();
            }

            if (environment != null)
            {
                environment.Update();
            }

            if (!GameProgress.isGamePlaying)
                return;

            gameStatistics.UpdateTime();

            for (int i = 0; i < stateInfos.Count; i++)
            {
                stateInfos[i].Update();
            }

            // While the ghost shock sinks the stack it moves the floors itself.
            if (Tower.baseTower != null && !Singleton<GhostShockHelper>.IN.isShocking)
            {
                Tower.baseTower.OnMovtion();
            }
            balloonCollection.DoAll((Balloon b) =>
            {
                if (!b.isBlowOut)
                {
                    b.OnMovtion();
                }
                return false;
            });

            UpdateSucessCondition();
        }

        /// <summary>
        /// The level is won when every success condition is met.
        /// </summary>
        protected void UpdateSucessCondition()
        {
            if (sucessConditions.Count == 0)
                return;

            bool sucess = true;
            for (int i = 0; i < sucessConditions.Count; i++)
            {
                SucessCondition condition = sucessConditions[i];
                condition.OnUpdate();
                if (!condition.IsSucess())
                {
                    sucess = false;
                }
            }
            if (sucess)
            {
                Win();
            }
        }

        /// <summary>
        /// An actor died: the statistics and the success conditions count it.
        /// </summary>
        public void OnActorDestory(Actor actor)
        {
            if (actor is Tower)
            {
                gameStatistics.KillTower();
            }
            else if (actor is Balloon)
            {
                gameStatistics.KillBalloon();
            }
            for (int i = 0; i < sucessConditions.Count; i++)
            {
                sucessConditions[i].OnActorDestory(actor);
            }
        }

        public void Win()
        {
            gameFinishUI.Play(true);
        }

        public void Lose()
        {
            gameFinishUI.Play(false);
        }

        /// <summary>
        /// The configs were reloaded: every living actor reads its values again.
        /// </summary>
        public void UpdateConfig()
        {
            towerCollection.DoAll((Tower t) =>
            {
                t.UpdateConfig();
                return false;
            });
            balloonCollection.DoAll((Balloon b) =>
            {
                b.UpdateConfig();
                return false;
            });
        }

        /// <summary>
        /// Removes everything the level spawned.
        /// </summary>
        public void ClearGame()
        {
            magicCollection.Clear();
            unitCollection.Clear();
            balloonCollection.Clear();
            towerCollection.Clear();
            Tower.baseTower = null;
            environment.Clear();
            stateInfos.Clear();
        }

        /// <summary>
        /// Plays the same level again.
        /// </summary>
        public void Replay()
        {
            ClearGame();
            EnterLevel(runtimeLevel.level, runtimeLevel.dayTime, runtimeLevel.weather);
        }

        /// <summary>
        /// Leaves the level for the first scene (the menus).
        /// </summary>
        public void ReturnMainMenu()
        {
            ClearGame();
            Application.LoadLevel(0);
        }

        protected virtual void OnDestroy()
        {
            if (runtimeGame == this)
            {
                runtimeGame = null;
            }
        }
    }

    /// <summary>
    /// Ends the level once: the win or the lose screen enters.
    /// </summary>
    public class GameFinishUI
    {
        private BaseGame m_game;

        public GameFinishUI(BaseGame game)
        {
            m_game = game;
        }

        public bool isFinished { get; private set; }

        public bool isWin { get; private set; }

        public void Play(bool isWin)
        {
            if (isFinished)
                return;
            isFinished = true;
            this.isWin = isWin;
            // The level is over: so is its tutorial.
            if (m_game.runtimeMenuTutorial != null && m_game.runtimeMenuTutorial.isPlaying)
            {
                m_game.runtimeMenuTutorial.Stop();
            }
            m_game.gameStatistics.UpdateFinal();
            if (isWin)
            {
                SingletonBehavirour.GetInstance<NGameWinEndingUI>().Enter();
            }
            else
            {
                SingletonBehavirour.GetInstance<NGameLoseEndingUI>().Enter();
            }
        }
    }
}
