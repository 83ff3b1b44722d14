/*
 * One row of a scrolling level list. The nested GameLevelNode is the list's data node: it reads
 * its config from GameManager by configIndex and reports a row height by level type. Its
 * DrawPrototype copies level data into the bar and calls UpdateLevel. UpdateLevel fetches the
 * config and, for active levels, the player's record, then SwitchLevelBarType chooses the
 * background, the locked or unlocked look, and badges or best time. SwitchLevelBarType also moves
 * child widgets to per-type positions that SavePivot stored earlier. Clicking the level button
 * opens NGameInformationMenu and disables the level menu's mouse until that menu stops.
 */
using System;
using Com.Data.Database;
using Com.Game;
using Code.Tool;

using UnityEngine;


public class NGameLevelBar : NNScrollPrototype
{
    #region inspector
    public GameLevelType        type;
    /// <summary>
    /// One-based level number that UpdateLevel uses to index GameManager's config list;
    /// DrawPrototype sets it from the node's config.
    /// </summary>
    public int                  level;
    public string               chapterTitle;
    public string               chapterName;
    public float                duration;
    public int                  badgeCount;

    /// <summary>
    /// Every widget whose alpha follows the alpha property.
    /// </summary>
    public UIWidget[]           widgets;

    private GameLevelConfig     mLevelConfig;
    public UILabel              chapterLabel;
    public UILabel              chapterNameLabel;
    public UISprite             chapterTypeSprite;
    public UISprite             chapterTypeSprite1;
    public UISprite             backgroundSprite;
    public UISprite[]           badgeSprites;
    public UILabel              timeLabel;
    public NGButton             levelButton;

    /// <summary>
    /// Each pivots array holds local positions in a fixed order: chapterLabel, chapterNameLabel,
    /// chapterTypeSprite, one per badge, timeLabel, then levelButton. That is 5 plus the badge
    /// count, so 3 badges give 8 entries. SwitchLevelBarType reads them back in the same order.
    /// </summary>
    [SerializeField]
    [CallFunction("SavePivot", "Save Pivot", GameLevelType.Normal)]
    private Vector3[]           pivots0;
    [CallFunction("SavePivot", "Save Pivot", GameLevelType.Special)]
    [SerializeField]
    private Vector3[]           pivots1;
    [CallFunction("SavePivot", "Save Pivot", GameLevelType.Endless)]
    [SerializeField]
    private Vector3[]           pivots2;

    /// <summary>
    /// Besides driving widget alpha, this value is the alpha of every colour SwitchLevelBarType
    /// assigns.
    /// </summary>
    [SerializeField]
    private float               m_alpha             = 1f;
    #endregion inspector

    #region  property
    public float alpha
    {
        get { return m_alpha; }
        set
        {
            m_alpha = value;
            for (int i = 0, max = widgets.Length; i < max; ++i)
            {
                widgets[i].alpha = value;
            }
        }
    }
    #endregion property

    #region MonoBehavior
    /// <summary>
    /// Draws the bar from its inspector-set level when the object starts.
    /// </summary>
    private void Start()
    {
        UpdateLevel();
    }
    #endregion MonoBehavior

    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Levels outside 1 to Count are ignored, and the bar keeps its previous state. A record is
    /// fetched only for active levels; otherwise null is passed, which SwitchLevelBarType shows as
    /// locked.
    /// </summary>
    private void UpdateLevel()
    {
        if (level >= 1 && level <= Singleton<GameManager>.IN.gameLevelConfig.Count)
        {
            SwitchLevelBarType(Singleton<GameManager>.IN.gameLevelConfig[level - 1], Singleton<GameManager>.IN.player.IsLevelActive(level) ? 
                Singleton<GameManager>.IN.player.GetLevelRecord(level) : null);
        }
    }

    /// <summary>
    /// Bars start hidden once added to a panel; SwitchLevelBarType reactivates the object when it
    /// draws.
    /// </summary>
    public override void AddToPanel(UIPanel panel)
    {
        base.AddToPanel(panel);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Captures the current child positions into the array for the given type, in the order
    /// SwitchLevelBarType reads them. It also snaps chapterTypeSprite1 onto chapterTypeSprite's
    /// position, which is not stored separately. A type outside the three cases discards the
    /// capture.
    /// </summary>
    private void SavePivot(GameLevelType type)
    {
        int index = 0;
        Vector3[] tmp =new Vector3[3 + badgeSprites.Length + 2];
        tmp[index++] = chapterLabel.cachedTransform.localPosition;
        tmp[index++] = chapterNameLabel.cachedTransform.localPosition;
        tmp[index++] = chapterTypeSprite.cachedTransform.localPosition;

        chapterTypeSprite1.cachedTransform.localPosition = chapterTypeSprite.cachedTransform.localPosition;
        for (int j = 0; j < badgeSprites.Length; ++j)
        {
            tmp[index++] = badgeSprites[j].cachedTransform.localPosition;
        }
        tmp[index++] = timeLabel.cachedTransform.localPosition;
        tmp[index++] = levelButton.transform.localPosition;

        switch (type)
        {
            case GameLevelType.Normal:
                pivots0 = tmp;
                break;
            case GameLevelType.Special:
                pivots1 = tmp;
                break;
            case GameLevelType.Endless:
                pivots2 = tmp;
                break;
        }
    }

    /// <summary>
    /// A non-empty record means the level is unlocked. That shows names in white and enables the
    /// button collider. A null or empty record shows "????", greys everything to 0.5 and disables
    /// the collider.
    /// </summary>
    public void SwitchLevelBarType(GameLevelConfig level, float[] levelRecored)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        this.mLevelConfig = level;

        GameLevelType type = level.type;
        // Assigned only for the three known types; the indexing below needs it to be set.
        Vector3[] pivots = null;
        switch (type)
        {
            case GameLevelType.Normal:
                backgroundSprite.spriteName = "战役菜单_普通关选项条";
                backgroundSprite.MakePixelPerfect();
                pivots = pivots0;
                chapterNameLabel.cachedTransform.localScale = new Vector3(28f, 28f, 1f);
                break;
            case GameLevelType.Special:
                backgroundSprite.spriteName= "战役菜单_特殊关选项条";
                backgroundSprite.MakePixelPerfect();
                pivots = pivots1;
                chapterNameLabel.cachedTransform.localScale = new Vector3(28f, 28f, 1f);
                break;
            case GameLevelType.Endless:
                backgroundSprite.spriteName = "战役菜单_无尽关选项条";
                backgroundSprite.MakePixelPerfect();
                pivots = pivots2;
                chapterNameLabel.cachedTransform.localScale = new Vector3(28f, 28f, 1f);
                break;
        }

        if (levelRecored != null && levelRecored.Length > 0)
        {
            chapterLabel.text = level.localizationChapter;
            chapterNameLabel.text = level.localizatioChapterTitle;

            chapterLabel.color = new Color(1f, 1f, 1f, m_alpha);
            chapterNameLabel.color = new Color(1f, 1f, 1f, m_alpha);
            backgroundSprite.color = new Color(1f, 1f, 1f, m_alpha);
            levelButton.collider.enabled = true;
            levelButton.sprite.color = new Color(1f, 1f, 1f, m_alpha);

            // Special levels show the first type sprite and endless levels the second; normal
            // levels show neither.
            switch (type)
            {
                case GameLevelType.Normal:
                    chapterTypeSprite.enabled = false;
                    chapterTypeSprite1.enabled = false;
                    break;
                case GameLevelType.Special:
                    chapterTypeSprite.enabled = true;
                    chapterTypeSprite.gameObject.SetActive(true);
                    chapterTypeSprite1.enabled = false;
                    chapterTypeSprite1.gameObject.SetActive(false);
                    break;
                case GameLevelType.Endless:
                    chapterTypeSprite.enabled = false;
                    chapterTypeSprite.gameObject.SetActive(false);
                    chapterTypeSprite1.enabled = true;
                    chapterTypeSprite1.gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            chapterLabel.text = "????";
            chapterNameLabel.text = "????";
            chapterTypeSprite.enabled = false;
            chapterTypeSprite1.enabled = false;
            backgroundSprite.color = new Color(0.5f, 0.5f, 0.5f, m_alpha);
            chapterLabel.color = new Color(0.5f, 0.5f, 0.5f, m_alpha);
            chapterNameLabel.color = new Color(0.5f, 0.5f, 0.5f, m_alpha);
            levelButton.collider.enabled = false;
            levelButton.sprite.color = new Color(0.5f, 0.5f, 0.5f, m_alpha);
        }

        // Positions are consumed in the order SavePivot wrote them, so pivotIndex must advance
        // once per stored entry.
        int pivotIndex = 0;
        chapterLabel.cachedTransform.localPosition = pivots[pivotIndex++];

        chapterNameLabel.cachedTransform.localPosition = pivots[pivotIndex++];
        // Overrides the stored X of the chapter name. Language 1 uses -246.94409 and every other
        // language -214.8908, the same for all three types.
        switch (level.type)
        {
            case GameLevelType.Normal:
                {
                    if (DataLibrary.activeLocalizationLanguage != 1)
                    {
                        TransformHelper.LocalPositionX(chapterNameLabel.cachedTransform, -214.8908f);
                    }
                    else
                    {
                        TransformHelper.LocalPositionX(chapterNameLabel.cachedTransform, -246.94409f);
                    }
                }
                break;
            case GameLevelType.Special:
                {
                    if (DataLibrary.activeLocalizationLanguage != 1)
                    {
                        TransformHelper.LocalPositionX(chapterNameLabel.cachedTransform, -214.8908f);
                    }
                    else
                    {
                        TransformHelper.LocalPositionX(chapterNameLabel.cachedTransform, -246.94409f);
                    }
                }
                break;
            case GameLevelType.Endless:
                {
                    if (DataLibrary.activeLocalizationLanguage != 1)
                    {
                        TransformHelper.LocalPositionX(chapterNameLabel.cachedTransform, -214.8908f);
                    }
                    else
                    {
                        TransformHelper.LocalPositionX(chapterNameLabel.cachedTransform, -246.94409f);
                    }
                }
                break;
        }

        chapterTypeSprite.cachedTransform.localPosition = pivots[pivotIndex++];
        // The second type sprite always shares the first one's position.
        chapterTypeSprite1.cachedTransform.localPosition = chapterTypeSprite.cachedTransform.localPosition;
        // Endless bars show the best time from levelRecored[0] when a record exists. Their badges
        // are hidden but still positioned, which keeps pivotIndex aligned with the stored layout.
        if (level.type == GameLevelType.Endless)
        {
            if (levelRecored != null && levelRecored.Length > 0)
            {
                timeLabel.enabled = true;
                timeLabel.text = DataLibrary.IN.FindParam("本地化.关卡结算.最高纪录").stringValue + " " + GameTools.GetTimeString(levelRecored[0]);
            }
            else
            {
                timeLabel.enabled = false;
            }

            for (int k = 0; k < badgeSprites.Length; ++k)
            {
                badgeSprites[k].enabled = false;
                badgeSprites[k].cachedTransform.localPosition = pivots[pivotIndex++];
            }
        }
        else
        {
            // Badge k shows only when record entry k equals 1, and badges beyond the record length
            // stay hidden. With record {1, 0, 1} and three badges, badges 0 and 2 are shown.
            for (int k = 0; k < badgeSprites.Length; ++k)
            {
                if (levelRecored != null)
                {
                    if (k < levelRecored.Length)
                    {
                        badgeSprites[k].enabled = levelRecored[k] == 1;
                    }
                    else
                    {
                        badgeSprites[k].enabled = false;
                    }
                }
                else
                {
                    badgeSprites[k].enabled = false;
                }
                badgeSprites[k].cachedTransform.localPosition = pivots[pivotIndex++];
            }

            timeLabel.enabled = false;
        }

        // The last two stored entries are the time label and the level button, whichever branch
        // ran.
        timeLabel.cachedTransform.localPosition = pivots[pivotIndex++];
        levelButton.transform.localPosition = pivots[pivotIndex++];    
    }
    #region message
    /// <summary>
    /// Clicks are ignored while the scroll panel's mouse is disabled. The level menu stays disabled
    /// until the information menu fires OnStopEvent. The sound plays only when the node is a
    /// GameLevelNode.
    /// </summary>
    private void OnGameLevelStartButtonClick(GameObject go)
    {
        if (!node.scrollPanel.mouseEnabled)
            return;

        GameLevelNode gameLevelNode = node as GameLevelNode;

        if (gameLevelNode != null)
        {
            {
                gameLevelNode.gameLevelMenu.mouseEnabled = false;

                NGameInformationMenu informationMenu = SingletonBehavirour.GetInstance<NGameInformationMenu>();
                informationMenu.Show(gameLevelNode.levelConfig);
                informationMenu.OnStopEvent = () => { gameLevelNode.gameLevelMenu.mouseEnabled = true; };
            }


            GameAudioManager.PlaySound("确定按钮");
        }
    }
    #endregion message

    #region editor
    private void OnDrawGizmos()
    {
    }
    #endregion editor

    #region nested types
    /// <summary>
    /// Scroll-list node for one level config; configIndex selects the entry in GameManager's list.
    /// </summary>
    public class GameLevelNode : NNScrollPanel.Node
    {
        public GameLevelNode(NNScrollPanel scrollPanel, NGameLevelMenu levelMenu) : base(scrollPanel)
        {
            gameLevelMenu = levelMenu;
        }

        public NGameLevelMenu gameLevelMenu { get; private set; }
        /// <summary>
        /// Read from GameManager on every access, so it always reflects the current list entry at
        /// configIndex.
        /// </summary>
        public GameLevelConfig levelConfig { get { return Singleton<GameManager>.IN.gameLevelConfig[configIndex]; } }
        public int configIndex { get; set; }

        /// <summary>
        /// Row height used by the scroll panel: 125 for endless and special levels, 100 for all
        /// others.
        /// </summary>
        public override float volume
        {
            get 
            {
                switch (levelConfig.type)
                {
                    case GameLevelType.Endless:
                        return 125f;
                    case GameLevelType.Special:
                        return 125f;
                    default:
                        return 100f;
                }
            }
        }

        public override void UpdateNodeInformation(int index, NNScrollPanel.Node previous)
        {
            base.UpdateNodeInformation(index, previous);
        }

        /// <summary>
        /// Gives the level button the bar's name, copies the config into the bar's fields and
        /// redraws it. Any type other than Endless or Special is drawn as Normal.
        /// </summary>
        public override void DrawPrototype(float scrollOffset)
        {
            base.DrawPrototype(scrollOffset);

            NGameLevelBar bar = prototype as NGameLevelBar;
            bar.levelButton.name = bar.name;
            bar.level = levelConfig.level;
            bar.chapterTitle = levelConfig.localizationChapter;
            bar.chapterName = levelConfig.localizatioChapterTitle;
            bar.badgeCount = 0;
            switch (levelConfig.type)
            {
                case GameLevelType.Endless:
                    bar.type = GameLevelType.Endless;
                    break;
                case GameLevelType.Special:
                    bar.type = GameLevelType.Special;
                    break;
                default:
                    bar.type = GameLevelType.Normal;
                    break;
            }

            bar.UpdateLevel();
        }

        /// <summary>
        /// Drops the menu reference before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            gameLevelMenu = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// Marked Serializable, so Unity stores these fields and shows them in the inspector wherever
    /// this type is used as a serialized field.
    /// </summary>
    [Serializable]
    public class Data
    {
        public GameObject           root;          
        public UILabel              title;
        public UILabel              name;
        public UILabel              duration;
        public UISprite[]           badge;

        public float                range;
    }
    #endregion nested types
}
