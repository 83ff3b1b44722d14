/*
 * Drives the campaign level-select menu. Awake spawns one pooled bar per level config and stacks
 * the bars downward from a scroll position; only bars overlapping the band between startY and endY
 * are shown. One TimelineKit fades in the background art and buttons. Each time it starts, it
 * rebuilds "Helper" tweens that fade and slide in the currently visible bars. Play runs it forward
 * and enables input on completion. Stop reverses it, and the backward callback deactivates the
 * object and, after the return button, replays the main menu. While input is enabled, OnUpdate
 * eases m_Y toward targetY and lays the bars out again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Com.Tween;
using Com.Tween.TweenKit;
using Com.Game;
using System;

public class CampaignMenuUI : MenuUI
{
    public Transform levelRoot;

    public float startY;
    public float endY;

    /// <summary>
    /// m_Y is the current top of the bar stack in world y, and targetY is the value it eases
    /// toward.
    /// </summary>
    float m_Y;
    float targetY;
    float m_totalHeight;

    public List<CampaignLevelBarHelper> levelBarList;

    // 背景
    public UISprite SP_BG;
    // 图片
    public UISprite SP_BGTop;
    // 节日
    public UISprite SP_BgBottom;
    // 按钮
    public UISprite[] SP_Button;
    // for prefab
    public UISprite SP_BlackMask;

    /* Proceeding */
    TimelineKit mTimeline;
    Holoville.HOTween.Sequence mSequence;

    bool mIsReturnClick = false;



    /// <summary>
    /// Used as the Lerp rate per second in OnUpdate.
    /// </summary>
    public float sensitivity = 3;
    public float damping = 3;

    /* Event trigger */
    override protected void Awake()
    {
        // ignore base.Awake()
        m_Panel = this.GetComponent<UIPanel>();

        /* 创建关卡条 */
        // dispose old helper
        levelBarList.Clear();

        // Picks the pool by level type. The bar is given the loop index as its level and a badge
        // count of zero.
        for (int i = 0; i < GameManager.IN.gameLevelConfig.Count; i++)
        {
            GameLevelConfig config = GameManager.IN.gameLevelConfig[i];

            CampaignLevelBarHelper levelbar;
            if (config.type == GameLevelType.Endless)
            {
                levelbar = PoolKit.ResPool("MainMenu/EndlessLevelBar").SpawnMono<CampaignLevelBarHelper>();
            }
            else if (config.type == GameLevelType.Special)
            {
                levelbar = PoolKit.ResPool("MainMenu/SpecialLevelBar").SpawnMono<CampaignLevelBarHelper>();
            }
            else
            {
                levelbar = PoolKit.ResPool("MainMenu/NormalLevelBar").SpawnMono<CampaignLevelBarHelper>();
            }
            // Reparenting keeps world scale, so local scale is reset to one.
            levelbar.transform.parent = levelRoot;
            levelbar.transform.localScale = Vector3.one;

            // hide
            levelbar.Hide();

            int level = config.level;
            string chapter = config.localizationChapter;
            string name = config.localizatioChapterTitle;
            int badgeCount = 0;

            levelbar.Config(i, chapter, name, badgeCount);

            levelBarList.Add(levelbar);
        } // for

        m_totalHeight = CalLevelBarTotalHeight();

        /* Initial */
        this.targetY = this.m_Y = this.startY;
        // Places the bars at startY before the timeline first runs, so the visible set can be
        // computed.
        SortLevelBar(this.m_Y);

        // set default hide
        Hide();

        // 初始化动画为当前状态
        SP_BlackMask.alpha = 0;


        // Zeroing alpha makes the first forward run start from fully transparent art.
        SP_BG.alpha = 0;
        SP_BGTop.alpha = 0;
        SP_BgBottom.alpha = 0;
        for (int i = 0; i < SP_Button.Length; i++)
        {
            SP_Button[i].alpha = 0;
        }


        // The timeline is built once here; only its "Helper" tweens are rebuilt later.
        mTimeline = new TimelineKit();

        /* 背景 */
        mTimeline.Append(mTimeline.NewTween("BG", SP_BG, "alpha").Move(0, 1).ConfigProperty(0.5f));

        // 图片
        mTimeline.AppendMultiple(-0.2f, mTimeline.NewTween("SP_BGTop", SP_BGTop, "alpha").Move(0, 1).ConfigProperty(0.3f),
            mTimeline.NewTween("SP_BGTop", SP_BGTop.cachedTransform, "localPosition").Move(new Vector3(0, 512 + 188, -100), new Vector3(0, 512, -100)).ConfigProperty(0.3f, Ease.InOutBack)
            );
        // 节日
        mTimeline.AppendMultiple(0, mTimeline.NewTween("SP_BgBottom", SP_BgBottom, "alpha").Move(0, 1).ConfigProperty(0.3f),
            mTimeline.NewTween("SP_BgBottom", SP_BgBottom.cachedTransform, "localPosition").Move(new Vector3(0, -516 - 84, -100), new Vector3(0, -516, -100)).ConfigProperty(0.3f, Ease.InOutBack)
            );

        // Each button gets an alpha tween from 0 to 1 and a scale tween from 2 down to 1 with
        // InOutBack easing.
        for (int i = 0; i < SP_Button.Length; i++)
        {
            var button = SP_Button[i];

            // 按钮
            mTimeline.AppendMultiple(-0.2f,
                mTimeline.NewTween("SP_Button", button, "alpha").Move(0, 1).ConfigProperty(0.3f),
                mTimeline.NewTween("SP_Button", button, "localScale").Move<UISpriteWapper>(new Vector3(2, 2, 1), new Vector3(1, 1, 1)).ConfigProperty(0.3f, Ease.InOutBack)
                );
        }

        /*关卡条 */
        // initial alpha values
        List<CampaignLevelBarHelper> list = GetActivedLevelbarHelper(m_Y);
        foreach (var helper in list)
        {
            helper.alpha = 0;
        }

        // Lets the timeline tween a CampaignLevelBarHelper, which is not a widget. The current
        // alpha is read as a one-element array, the target is parsed with Convert.ToSingle, and
        // result[0] is written back into alpha.
        DelegateWapper wapper = new DelegateWapper();
        wapper.OnGetObjectParam = (UnityEngine.Object obj, string prop) => { return new float[] { (obj as CampaignLevelBarHelper).alpha }; };
        wapper.OnParseParam     = (object param, string prop) => { return new float[] { Convert.ToSingle(param) }; };
        wapper.OnParseResult    = (UnityEngine.Object obj, string prop, bool relate, float[] result) => 
        {
            var helper = obj as CampaignLevelBarHelper;
            helper.alpha = result[0];
        };

        // Runs on every start. Killing "Helper" and recomputing the duration makes point below
        // depend only on the fixed background and button tweens.
        mTimeline.OnStart += (t) =>
        {
            // update actived level index.
            SortLevelBar(m_Y);

            // kill level bar animation
            mTimeline.Kill("Helper");
            // count duration
            mTimeline.UpdateDuration();

            List<CampaignLevelBarHelper> activedList = GetActivedLevelbarHelper(m_Y);
            List<Transform> activedTransList = new List<Transform>();

            // hide all level bars
            for (int i = 0; i < levelBarList.Count; i++)
            {
                CampaignLevelBarHelper barHelper = levelBarList[i];
                // Bars outside the visible set are hidden, so only the animated bars appear.
                if (!activedList.Contains(barHelper))
                {
                    barHelper.Hide();
                }
                else
                {
                    barHelper.Show();

                    // slide in animation
                    activedTransList.Add(barHelper.transform);
                }
            }

            // Bar tweens begin 0.4 before the fixed tweens end; a duration of 2.0 puts them at
            // 1.6.
            float point = mTimeline.duration-0.4f;


            // insert level bar animation
            mTimeline.InsertMultiple(point,
                mTimeline.AllTween(activedList.ToArray(), 0.08f, mTimeline.NewTween("Helper", activedList[0], string.Empty).Move(0, 1, false, wapper).ConfigProperty(0.5f))
                );
            // slide in
            mTimeline.InsertMultiple(point,
                mTimeline.AllTween(activedTransList.ToArray(), 0.08f, mTimeline.NewTween("Helper", activedTransList[0], "localPosition").Move(new Vector3(0, -100, 0), new Vector3(0, 0, 0), true).ConfigProperty(0.5f, Ease.OutBack))
                );

            activedList.Clear();
            activedTransList.Clear();
        };

        mTimeline.OnForwardComplete += (t) => 
        {
            mIsCanControl = true;

            // invoke outer event.
            if (null != OnPlayComplete)
                OnPlayComplete();
        };

        mTimeline.OnBackwardComplete += (t) =>
        {
            // update actived 
            SortLevelBar(m_Y);

            // invoke outer event.
            if (null != OnStopComplete)
                OnStopComplete();

            // dirty
            this.gameObject.SetActive(false);

            // Separates the return button from other callers of Stop, such as a level click, which
            // opens the scenario menu instead.
            if (mIsReturnClick)
            {
                mIsReturnClick = false;

                MainMenuManager.IN.mainMenuUI.Play();
            }
        };

        // Sets every tweened value to its start, so Play begins from the hidden state.
        mTimeline.GotoAndStop(0);
    }

    override protected void OnUpdate()
    {
        // stop control at the first.
        if (mIsCanControl && targetY != m_Y)
        {
            // Eases a fixed fraction of the remaining distance each frame. With damping 3 and
            // 1/60-second frames, m_Y covers 5% of the gap per frame.
            m_Y = Mathf.Lerp(m_Y, targetY, damping * Timer.deltaTime);

            SortLevelBar(m_Y);
        }
    }

    float CalLevelBarTotalHeight()
    {
        float height = 0;

        for (int i = 0; i < levelBarList.Count; i++)
        {
            var levelbar = levelBarList[i];
            height += levelbar.height;
        }

        return height;
    }

    void SortLevelBar(float positionY)
    {
        // Bars stack downward from positionY, each centered half its height below the cursor. With
        // positionY 3 and heights of 1, the centers are 2.5, 1.5 and 0.5.
        float cursorY = positionY;
        for (int i = 0; i < levelBarList.Count; i++)
        {
            CampaignLevelBarHelper levelbar = levelBarList[i];

            // transform level bar
            levelbar.transform.position = new Vector3(0, cursorY - levelbar.height * 0.5f, -0.03f);

            // 修正下一个条的位置 - 规范自身偏移值
            cursorY -= levelbar.height;

            // ensure batch controll for ui position and enable.
            // push out of stage region
            if (levelbar.transform.position.y - levelbar.height * 0.5f > startY)
            {
                levelbar.Hide();
            }
            else if (levelbar.transform.position.y + levelbar.height * 0.5f < endY)
            {
                levelbar.Hide();
            }
            else
            {
                levelbar.Show();
            }
        } // for
    }

    /// <summary>
    /// Applies the same layout as SortLevelBar and also moves the bars. It returns the bars
    /// overlapping the band instead of changing their visibility.
    /// </summary>
    List<CampaignLevelBarHelper> GetActivedLevelbarHelper(float positionY)
    {
        List<CampaignLevelBarHelper> list = new List<CampaignLevelBarHelper>();

        float cursorY = positionY;
        for (int i = 0; i < levelBarList.Count; i++)
        {
            CampaignLevelBarHelper levelbar = levelBarList[i];

            // transform level bar
            levelbar.transform.position = new Vector3(0, cursorY - levelbar.height * 0.5f, -0.03f);

            // 修正下一个条的位置 - 规范自身偏移值
            cursorY -= levelbar.height;

            // ensure batch controll for ui position and enable.
            // push out of stage region
            if (levelbar.transform.position.y - levelbar.height * 0.5f > startY)
            {
                continue;
            }
            else if (levelbar.transform.position.y + levelbar.height * 0.5f < endY)
            {
                continue;
            }
            else
            {
                list.Add(levelbar);
            }
        } // for

        return list;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;

        Vector3 point = transform.InverseTransformPoint(new Vector3(0, startY, 0));
        // Marks startY and endY with short horizontal lines from x -1 to 1 in world space.
        Gizmos.DrawLine(new Vector3(-1, startY, 0), new Vector3(1, startY, 0));
        point = transform.InverseTransformPoint(new Vector3(0, endY, 0));
        Gizmos.DrawLine(new Vector3(-1, endY, 0), new Vector3(1, endY, 0));
    }

    /// <summary>
    /// Disables only the background and button sprites. The GameObject and the level bars are
    /// untouched.
    /// </summary>
    public override void Hide()
    {
        SP_BG.enabled = false;
        SP_BGTop.enabled = false;
        SP_BgBottom.enabled = false;
        for (int i = 0; i < SP_Button.Length; i++)
        {
            SP_Button[i].enabled = false;
        }
    }
    public void Show()
    {
        SP_BG.enabled = true;
        SP_BGTop.enabled = true;
        SP_BgBottom.enabled = true;
        for (int i = 0; i < SP_Button.Length; i++)
        {
            SP_Button[i].enabled = true;
        }
    }

    /* Method */
    public override void Play()
    {
        // Reactivates first, because the backward-complete callback deactivates the object.
        this.gameObject.SetActive(true);

        this.isPlaying = true;
        this.mIsCanControl = false;
        this.mIsReturnClick = false;

        // dirty
        Show();

        // Starting the timeline fires OnStart, which rebuilds the bar tweens for the current
        // scroll position.
        mTimeline.Play();
    }

    public override void Stop()
    {
        // Input is cut before reversing and returns only after a later forward run completes.
        this.mIsCanControl = false;
        mTimeline.Reverse(true);
    }

    public void SetControlable(bool isCanControl)
    {
        this.mIsCanControl = isCanControl;

        // Enabling control also fades the black mask back to 0 over 0.2. Disabling leaves the mask
        // to the caller.
        if (isCanControl)
        {
            // dirty
            TweenKit.StopAll(SP_BlackMask);
            TweenKit.NewTween(SP_BlackMask, "alpha").To(0).ConfigProperty(0.2f);
        }
    }

    /* Event */
    public void OnLevelClick(GameObject go)
    {
        if (!this.mIsCanControl)
            return;

        /* 隐藏Campaign菜单 */
        this.Stop();

        /* 显示剧情菜单 */
        var helper = go.GetComponent<UIButtonMessage>().target.GetComponent<CampaignLevelBarHelper>();

        Debug.Log(string.Format("进入关卡[章节:{0}][名称:{1}][徽章:{2}]", helper.chapter, helper.name, helper.badgeCount));

        // The level passed on is the bar's list index, set in Awake.
        MainMenuManager.IN.gameScenarioUI.Play(helper.level);
    }

    void OnPoetMenuButtonClick(GameObject go)
    {
        if (!mIsCanControl)
            return;

        // Input stays off and the screen stays dimmed at 0.7 until SetControlable(true) is called.
        this.SetControlable(false);

        var ui = MainMenuManager.IN.GameStoreMenuUi;
        ui.Play();
        TweenKit.StopAll(SP_BlackMask);
        TweenKit.NewTween(SP_BlackMask, "alpha").To(0.7f).ConfigProperty(0.2f);
    }
    void OnSpellBookButtonClick(GameObject go)
    {
        if (!mIsCanControl)
            return;

        this.SetControlable(false);

        MagicBookMenuUI ui = MainMenuManager.IN.magicBookMenuUI;
        ui.Play();
        TweenKit.StopAll(SP_BlackMask);
        TweenKit.NewTween(SP_BlackMask, "alpha").To(0.7f).ConfigProperty(0.2f);
    }
    void OnSettingButtonClick(GameObject go)
    {
        if (!mIsCanControl)
            return;

        SetControlable(false);

        var ui = MainMenuManager.IN.settingMenuUI;
        ui.Play();
        TweenKit.StopAll(SP_BlackMask);
        TweenKit.NewTween(SP_BlackMask, "alpha").To(0.7f).ConfigProperty(0.2f);
    }

    void OnReturnToMenu(GameObject go)
    {
        if (!mIsCanControl)
            return;

        // Must be set before Stop, because the backward-complete callback reads it to replay the
        // main menu.
        mIsReturnClick = true;
        this.Stop();
    }
}
