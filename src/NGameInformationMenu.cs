/*
 * Shows the detail panel for one game level and starts that level. Show loads the level's
 * background texture and fills the title and comment. It activates one of two layout roots and
 * places it under the comment, fills the info labels, then calls Enter. The enter animation is a
 * staggered fade-in whose last tween switches the menu to MenuState.Update; in that state Escape
 * exits, and the exit tweens end by calling Stop, which unloads the background texture. Day and
 * weather clicks edit levelConfig and refresh the selection sprites. The play button hides the
 * banner, shows an interstitial if one is ready, then loads the level with the chosen day and
 * weather.
 */
using UnityEngine;

using Com.Game;
using Com.Data.Database;


public class NGameInformationMenu : NMenuUI
{
    #region inspector
    public  UIPanel         root;
    /// <summary>
    /// Index 0 is the layout used for normal and special levels, index 1 the layout used for
    /// endless levels; Show activates exactly one of the two.
    /// </summary>
    public  GameObject[]    levelRoot;
    public  UILabel         titleLabel;
    public  UILabel         commentLabel;
    /// <summary>
    /// Two selection sprites: entry 0 is highlighted when levelConfig.day is 0, entry 1 for any
    /// other day value.
    /// </summary>
    public  UISprite[]      dayTimeButton;
    /// <summary>
    /// Three selection sprites, in the order Sunny, Rain, Snow, matching the branches in
    /// UpdateInfomation.
    /// </summary>
    public  UISprite[]      weatherButton;
    public  UILabel[]       inforamtionLabel;
    public  UITexture       backgroundTexture;
    /// <summary>
    /// Vertical distance added to the bottom edge of the comment label's global bounds when Show
    /// places the active layout root.
    /// </summary>
    public  float           offset;

    //levelInformation
    public UILabel          NormalLevel_DayTimePreLabel;
    public UILabel          NormalLevel_WeatherPreLabel;
    public UILabel          NormalLevel_EnemyInfoPreLabel;
    public UILabel          NormalLevel_SucessConditionPreLabel;

    public UILabel          NormalLevel_DayTimeLabel;
    public UILabel          NormalLevel_WeatherLabel;
    public UILabel          NormalLevel_EnemyInfoLabel;
    public UILabel          NormalLevel_SucessConditionLabel;

    public UILabel          EndlessLevel_DayTimePreLabel;
    public UILabel          EndlessLevel_WeatherPreLabel;
    public UILabel          EndlessLevel_EnemyInfoPreLabel;
    public UILabel          EndlessLevel_SucessConditionPreLabel;

    public UILabel          EndlessLevel_DayTimeLabel;
    public UILabel          EndlessLevel_WeatherLabel;
    public UILabel          EndlessLevel_EnemyInfoLabel;
    public UILabel          EndlessLevel_SucessConditionLabel;

    public UIPanel[]        panels;
    public Holoville.HOTween.EaseType ANIM_Ease;

    public UIStretch        ANIM_BackgroundStretch;
    public UITexture        ANIM_Background;
    public UITexture        ANIM_BackgroundMask;
    public UILabel          ANIM_Title;
    public UILabel          ANIM_Info;
    public UIPanel          ANIM_RulePanel;
    public UIAnchor         ANIM_Rule0;
    public UIAnchor         ANIM_Rule1;
    public UIPanel          ANIM_ButtonPanel;
    public Transform        ANIM_Button0;
    public UISprite         ANIM_Button0BG;
    public UILabel          ANIM_ButtonName0;
    public Transform        ANIM_Button1;
    public UISprite         ANIM_Button1BG;
    public UILabel          ANIM_ButtonName1;
    #endregion inspector

    #region property
    /// <summary>
    /// Set by Show and read by StartGameLevelHandle. OnWeatherClick assigns fields through this
    /// property, which compiles only for a reference type, so those edits land on the object passed
    /// to Show rather than on a copy.
    /// </summary>
    public GameLevelConfig  levelConfig { get; private set; }
    #endregion property

    #region MonoBehavior
    #endregion MonoBehavior

    #region function
    /// <summary>
    /// Fills caption labels from localization parameters and value labels from the config. Normal
    /// and special levels share the Normal label set. Endless levels fill the Endless set and leave
    /// the day and weather value labels empty; for those, the selection sprites set by
    /// UpdateInfomation show the choice.
    /// </summary>
    private void UpdateLevelContent(GameLevelConfig levelConfig)
    {
        DataLibrary dataLibrary = DataLibrary.IN;

        if (levelConfig.type == GameLevelType.Normal)
        {
            NormalLevel_DayTimePreLabel.text = dataLibrary.FindParam("本地化.关卡信息.时间").stringValue;            
            NormalLevel_WeatherPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.天气").stringValue;            
            NormalLevel_EnemyInfoPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.敌军描述").stringValue;            
            NormalLevel_SucessConditionPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.胜利条件").stringValue;

            NormalLevel_DayTimeLabel.text = levelConfig.dayString;                 
            NormalLevel_WeatherLabel.text = levelConfig.weatherString;             
            NormalLevel_EnemyInfoLabel.text = levelConfig.localizationEnemyComment;
            NormalLevel_SucessConditionLabel.text = levelConfig.localizationSuccessComment;
        }
        else if (levelConfig.type == GameLevelType.Special)
        {
            NormalLevel_DayTimePreLabel.text = dataLibrary.FindParam("本地化.关卡信息.时间").stringValue;
            NormalLevel_WeatherPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.天气").stringValue;
            NormalLevel_EnemyInfoPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.敌军描述").stringValue;
            NormalLevel_SucessConditionPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.胜利条件").stringValue;

            NormalLevel_DayTimeLabel.text = levelConfig.dayString;
            NormalLevel_WeatherLabel.text = levelConfig.weatherString;
            NormalLevel_EnemyInfoLabel.text = levelConfig.localizationEnemyComment;
            NormalLevel_SucessConditionLabel.text = levelConfig.localizationSuccessComment;
        }
        else
        {
            EndlessLevel_DayTimePreLabel.text = dataLibrary.FindParam("本地化.关卡信息.时间").stringValue;
            EndlessLevel_WeatherPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.天气").stringValue;
            EndlessLevel_EnemyInfoPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.敌军描述").stringValue;
            EndlessLevel_SucessConditionPreLabel.text = dataLibrary.FindParam("本地化.关卡信息.胜利条件").stringValue;

            EndlessLevel_DayTimeLabel.text = string.Empty;
            EndlessLevel_WeatherLabel.text = string.Empty;
            EndlessLevel_EnemyInfoLabel.text = levelConfig.localizationEnemyComment;
            EndlessLevel_SucessConditionLabel.text = levelConfig.localizationSuccessComment;
        }
    }


    /// <summary>
    /// The getter reads only panels[0], so panels needs at least one entry. The setter writes every
    /// panel. StartExitAnimation tweens this property by name to fade the whole menu.
    /// </summary>
    public float alpha
    {
        get { return panels[0].alpha; }
        set
        {
            for (int i = 0, max = panels.Length; i < max; ++i)
            {
                panels[i].alpha = value;
            }
        }
    }

    /// <summary>
    /// Each tween is created toward the final value first, and only then is the property set to its
    /// starting value. Because every tween has a delay, the starting value stays visible until the
    /// tween begins. Delays accumulate to 0, 1.2, 1.6, 1.7, 1.8 and 1.9 seconds, so the last button
    /// tween finishes at 2.4 s.
    /// </summary>
    private void SetFadeInAnimation()
    {
        // Restores full opacity, since a previous exit animation leaves every panel at alpha 0.
        alpha = 1f;
        float delay = 0f;

        Hotweener.MoveTo(ANIM_Background, 1f, "color", new Color(1f, 1f, 1f, 1f), Holoville.HOTween.EaseType.EaseOutQuart, delay);
        ANIM_Background.color = new Color(0f, 0f, 0f, 0f);
        delay += 1.2f;

        Hotweener.MoveTo(ANIM_BackgroundMask, 0.7f, "alpha", 0.5f, Holoville.HOTween.EaseType.EaseOutQuart, delay);
        ANIM_BackgroundMask.alpha = 0f;
        delay += 0.4f;

        Hotweener.MoveTo(ANIM_Title, 0.5f, "alpha", 1f, ANIM_Ease, delay);
        ANIM_Title.alpha = 0f;
        // The title is put at its resting position, tweened toward that same position, then
        // shifted 200 units down, so it rises 200 units into place.
        ANIM_Title.cachedTransform.localPosition = new Vector3(0.5003242f, 309.533f, 0f);
        Hotweener.MoveTo(ANIM_Title.cachedTransform, 0.5f, "localPosition", new Vector3(0.5003242f, 309.533f, 0f), ANIM_Ease, delay);
        ANIM_Title.cachedTransform.localPosition -= new Vector3(0f, 200f, 0f);
        delay += 0.1f;

        Hotweener.MoveTo(ANIM_Info, 0.5f, "alpha", 1f, ANIM_Ease, delay);
        ANIM_Info.alpha = 0f;
        // Same rise-into-place pattern as the title, one step later.
        ANIM_Info.cachedTransform.localPosition = new Vector3(-300.0478f, 262.1019f, 0f);
        Hotweener.MoveTo(ANIM_Info.cachedTransform, 0.5f, "localPosition", new Vector3(-300.0478f, 262.1019f, 0f), ANIM_Ease, delay);
        ANIM_Info.cachedTransform.localPosition -= new Vector3(0f, 200f, 0f);
        delay += 0.1f;

        Hotweener.MoveTo(ANIM_RulePanel, 0.5f, "alpha", 1f, ANIM_Ease, delay);
        ANIM_RulePanel.alpha = 0f;
        // Anchors are animated through padding rather than position: each rule starts 200 units
        // lower in padding and tweens back to -85.65.
        ANIM_Rule0.padding = new Vector2(0f, -85.65f);
        Hotweener.MoveTo(ANIM_Rule0, 0.5f, "padding", new Vector2(0f, -85.65f), ANIM_Ease, delay);
        ANIM_Rule0.padding -= new Vector2(0f, 200f);
        ANIM_Rule1.padding = new Vector2(0f, -85.65f);
        Hotweener.MoveTo(ANIM_Rule1, 0.5f, "padding", new Vector2(0f, -85.65f), ANIM_Ease, delay);
        ANIM_Rule1.padding -= new Vector2(0f, 200f);
        delay += 0.1f;

        Hotweener.MoveTo(ANIM_ButtonPanel, 0.5f, "alpha", 1f, ANIM_Ease, delay);
        ANIM_ButtonPanel.alpha = 0f;
        Hotweener.MoveTo(ANIM_Button0, 0.5f, "localScale", new Vector3(1f, 1f, 1f), ANIM_Ease, delay);
        // Buttons start at double size on X and Y and shrink to normal scale while their
        // backgrounds fade in.
        ANIM_Button0.localScale = new Vector3(2f, 2f, 1f);
        Hotweener.MoveTo(ANIM_Button0BG, 0.5f, "alpha", 1, ANIM_Ease, delay);
        ANIM_Button0BG.alpha = 0f;
        Hotweener.MoveTo(ANIM_Button1, 0.5f, "localScale", new Vector3(1f, 1f, 1f), ANIM_Ease, delay);
        ANIM_Button1.localScale = new Vector3(2f, 2f, 1f);
        // Its completion callback switches the menu into MenuState.Update, so the update-state
        // handling only begins once the whole fade-in has run.
        Hotweener.MoveTo(ANIM_Button1BG, 0.5f, "alpha", 1, ANIM_Ease, delay, () => { m_state = MenuState.Update; });
        ANIM_Button1BG.alpha = 0f;        
    }

    public void Show(GameLevelConfig levelConfig)
    {
        // The level number is zero-padded to two digits: level 3 loads "Level/Level_03" and level
        // 12 loads "Level/Level_12". The as cast yields null if no Texture2D is found. Stop
        // unloads whatever is assigned here.
        backgroundTexture.mainTexture = Resources.Load(string.Format("Level/Level_{0:00}",levelConfig.level)) as Texture2D;

        this.levelConfig = levelConfig;

        if (levelConfig.type == GameLevelType.Special)
        {
            // Special levels get an extra localized word inside the brackets, just before the
            // chapter title.
            titleLabel.text = levelConfig.localizationChapter + " 『" + DataLibrary.IN.FindParam("本地化.主菜单.奇袭").stringValue + levelConfig.localizatioChapterTitle + "』";
        }
        else
        {
            titleLabel.text = levelConfig.localizationChapter + " 『" + levelConfig.localizatioChapterTitle + "』";
        }

        commentLabel.text = levelConfig.comment;

        DataLibrary dataLibrary = DataLibrary.IN;
        #region comment
        switch (levelConfig.type)
        {
            // Endless levels use layout root 1 and also refresh the day and weather selection
            // sprites.
            case GameLevelType.Endless:
                {

                    levelRoot[0].SetActive(false);
                    levelRoot[1].SetActive(true);

                    // The comment text is assigned above, before these bounds are read. The root
                    // is centred horizontally on the comment and placed at its bottom edge plus
                    // offset.
                    Bounds bounds = commentLabel.GetGlobalBounds();
                    GameTools.Move(levelRoot[1].transform, bounds.center.x, bounds.min.y + offset);

                    UpdateInfomation();
                }
                break;
            case GameLevelType.Special:
            {
                levelRoot[0].SetActive(true);
                levelRoot[1].SetActive(false);

                Bounds bounds = commentLabel.GetGlobalBounds();
                GameTools.Move(levelRoot[0].transform, bounds.center.x, bounds.min.y + offset);
               
                break;
            }
            default:
                {
                    levelRoot[0].SetActive(true);
                    levelRoot[1].SetActive(false);

                    Bounds bounds = commentLabel.GetGlobalBounds();
                    GameTools.Move(levelRoot[0].transform, bounds.center.x, bounds.min.y + offset);                    
                }
                break;
        }
        #endregion comment

        // Runs after the layout is chosen, so it writes only to the label set that is now active.
        UpdateLevelContent(levelConfig);

        // Enter is expected to lead to StartEnterAnimation below, which runs the fade-in.
        Enter();
    }

    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();
        SetFadeInAnimation();
    }

    /// <summary>
    /// Escape starts the exit. On every other update call the menu toggles the GameInformation
    /// single token.
    /// </summary>
    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
        else
        {
            Singleton<UIToken>.IN.ToggleSingleToken(GameToken.GameInformation);
        }
    }

    /// <summary>
    /// Slides the menu to local Y -200 over 0.3 s and fades the alpha property to 0 over 0.5 s. The
    /// longer fade's completion calls Stop, which releases the background texture.
    /// </summary>
    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();
        Holoville.HOTween.HOTween.To(transform, 0.3f, new Holoville.HOTween.TweenParms()
            .Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(-200))
            .Ease(Holoville.HOTween.EaseType.EaseOutExpo));
        Holoville.HOTween.HOTween.To(this, 0.5f, "alpha", 0)
            .ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, () => { Stop(); });
    }

    /// <summary>
    /// Any day value other than 0 highlights the second day sprite. Weather values outside Sunny,
    /// Rain and Snow leave the weather sprites as they were.
    /// </summary>
    private void UpdateInfomation()
    {
        if (levelConfig.day == 0)
        {
            dayTimeButton[0].spriteName = "关卡信息_条件选择框-选中";
            dayTimeButton[1].spriteName = "关卡信息_条件选择框";
        }
        else
        {
            dayTimeButton[0].spriteName = "关卡信息_条件选择框";
            dayTimeButton[1].spriteName = "关卡信息_条件选择框-选中";
        }

        if (levelConfig.weather == WeatherType.Sunny)
        {
            weatherButton[0].spriteName = "关卡信息_条件选择框-选中";
            weatherButton[1].spriteName = "关卡信息_条件选择框";
            weatherButton[2].spriteName = "关卡信息_条件选择框";
        }
        else if (levelConfig.weather == WeatherType.Rain)
        {
            weatherButton[0].spriteName = "关卡信息_条件选择框";
            weatherButton[1].spriteName = "关卡信息_条件选择框-选中";
            weatherButton[2].spriteName = "关卡信息_条件选择框";
        }
        else if (levelConfig.weather == WeatherType.Snow)
        {
            weatherButton[0].spriteName = "关卡信息_条件选择框";
            weatherButton[1].spriteName = "关卡信息_条件选择框";
            weatherButton[2].spriteName = "关卡信息_条件选择框-选中";
        }
    }

    /// <summary>
    /// Frees the texture loaded by Show and clears the reference, so the next Show starts with a
    /// fresh load.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        if (backgroundTexture.mainTexture != null)
            Resources.UnloadAsset(backgroundTexture.mainTexture);
        backgroundTexture.mainTexture = null;
    }
    #endregion function

    #region message
    private void OnQuit(GameObject go)
    {
        Exit();

        GameAudioManager.PlaySound("否按钮");  
          
    }

    /// <summary>
    /// Leaves MenuState.Update at once, before any ad is shown.
    /// </summary>
    private void OnPlayLevel(GameObject go)
    {
        m_state = MenuState.Exit;

        AdmobLib.SetBannerVisible(false);
        
        if (AdmobLib.GetInterstitialReady())
        {
            // The callback ignores the ad result, so the level starts however the interstitial
            // ends.
            AdmobLib.ShowInterstitial((result) => 
            {
                StartGameLevelHandle();
            });
        }
        else
        {          
            StartGameLevelHandle();

        }
       
        
    }

    /// <summary>
    /// Stops all music, plays the start sound and opens the loading screen. The callback then
    /// clears pooled objects, singletons and the timer and unloads unused assets before entering
    /// the level. Day 0 is passed to EnterLevel as true and any other day as false.
    /// </summary>
    private void StartGameLevelHandle()
    {
        Singleton<MusicAudioPlayer>.IN.StopAll();

        GameAudioManager.PlaySound("开始游戏");

        NLoading.StartLoading(true, () =>
        {
            Singleton<PoolKit>.IN.Clear();
            SingletonBehavirour.Clear();
            Timer.Reset();
            Resources.UnloadUnusedAssets();
            BaseGame.EnterLevel(levelConfig.level, levelConfig.day == 0, levelConfig.weather);
        });
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name, so the button names must match these strings
    /// exactly. An unmatched name changes nothing, but the sprites are still refreshed and the
    /// sound still plays.
    /// </summary>
    private void OnWeatherClick(GameObject go)
    {
        switch (go.name)
        {
            case "条件选择_昼":
                levelConfig.day = 0;
                break;
            case "条件选择_夜":
                levelConfig.day = 1;
                break;

            case "条件选择_晴":
                levelConfig.weather = WeatherType.Sunny;
                break;
            case "条件选择_雨":
                levelConfig.weather = WeatherType.Rain;
                break;
            case "条件选择_雪":
                levelConfig.weather = WeatherType.Snow;
                break;
        }

        UpdateInfomation();

		GameAudioManager.PlaySound("确定按钮");
    }
    #endregion message
}
