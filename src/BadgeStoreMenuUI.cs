/*
 * Runs a badge store menu that lists purchase offers and free-badge offers. Play spawns pooled
 * option panels under the drag panel, stacks them inside optionArea, refreshes the badge counters
 * and plays a timeline: the header widgets fade in first, then each option fades and slides in.
 * Input is enabled when that finishes. Stop reverses the same timeline. When the backward run
 * completes, it deactivates the object, returns every panel to its pool and clears the list, so
 * the next Play starts from an empty list. Clicks reach this object through the UIButtonMessage
 * wired on each panel's helper.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

using Com.Game;
using Code.Tool;
using Com.Tween.TweenKit;

public class BadgeStoreMenuUI : MenuUI
{
    public enum OptionType
    {
        Buy,
        Like,
        Follow
    }

    /// <summary>
    /// Pairs a spawned panel and its helper with the offer data they were configured with.
    /// m_Options owns these entries until the Stop callback disposes them.
    /// </summary>
    [System.Serializable]
    class BuyOption
    {
        public bool isActive = false;
        public OptionType type = OptionType.Buy;
        public int count = 0;
        public float off = 0;
        public float price = 0;
        public UIPanel panel;
        public BuyOptionHelper helper;

        /* Methods */
        /// <summary>
        /// Create buy option
        /// </summary>
        public static BuyOption Create(UIPanel panel, OptionType type, int count, float price, float off)
        {
            BuyOption option = new BuyOption();
            option.panel = panel;
            // The helper is looked up again on the panel, so every option prefab must carry a
            // BuyOptionHelper.
            option.helper = panel.GetComponent<BuyOptionHelper>();
            option.type = type;
            option.count = count;
            option.price = price;
            option.off = off;

            return option;
        }

        /// <summary>
        /// Dispose this buy option
        /// </summary>
        public void Dispose()
        {
            // Each panel goes back to the pool it came from in CreateOption: Buy panels to
            // BuyBadge, Follow and Like panels to GetBadge. The references are then cleared so the
            // returned panel cannot be reached through this option.
            switch (type)
            {
                case OptionType.Buy:
                    PoolKit.ResPool("MainMenu/BuyBadge").Return(panel.gameObject);
                    panel = null;
                    helper = null;
                    break;
                case OptionType.Follow:
                    PoolKit.ResPool("MainMenu/GetBadge").Return(panel.gameObject);
                    panel = null;
                    helper = null;
                    break;
                case OptionType.Like:
                    PoolKit.ResPool("MainMenu/GetBadge").Return(panel.gameObject);
                    panel = null;
                    helper = null;
                    break;
            }
        }
    }

    /* Resource */
    // move...
    public Bounds optionArea;
    /// <summary>
    /// Parent of every spawned option panel. SortOption also takes the world x and z of each panel
    /// from this panel's position.
    /// </summary>
    [SerializeField]
    private UIPanel m_DragPanel;
    // background
    public UISprite SP_Background;
    public UISprite SP_Quit;
    // title
    public UISprite SP_TitleLogo;
    public UILabel SP_TitleText;
    // badge
    [SerializeField]
    private UILabel m_Label_BadgeNumber;
    public UISprite SP_BadgeLogo;
    public UILabel SP_BadgeText;
    [CallFunction("SortOption", "SortOption")]
    bool DEBUG_SortOption = false;

    /* Proceeding */ 
    [SerializeField]
    private List<BuyOption> m_Options = new List<BuyOption>();
    /// <summary>
    /// Created lazily by UpdateTimeline and reused afterwards. Option tweens carry the "BuyOption"
    /// tag, so they can be removed and rebuilt without touching the header tweens.
    /// </summary>
    private TimelineKit mTimeline;



    /* Implement */
    public override void Play()
    {
        base.Play();

        /* Update UI */
        SP_BadgeText.text = GameManager.IN.player.money + string.Empty;
        // dirty
        this.gameObject.SetActive(true);

        /* Create Buy option */
        CreateOption(OptionType.Buy, 20, 2.2f, 20);
        CreateOption(OptionType.Buy, 20, 2.2f, 20);
        CreateOption(OptionType.Buy, 20, 2.2f, 20);
        CreateOption(OptionType.Buy, 20, 2.2f, 20);

        CreateOption(OptionType.Follow, 20, 0, 0);
        CreateOption(OptionType.Like, 20, 0, 0);

        // Layout must run after all six options exist, because the vertical spacing is the area
        // height divided by the option count.
        SortOption();


        // update badge
        UpdatePlayerBadge();

        /* Do "Play" Animation */
        this.mIsCanControl = false;
        // UpdateTimeline has to follow CreateOption so the new panels get tweens. GotoAndStop(0)
        // puts every tweened value at its start before playing forward.
        UpdateTimeline();
        mTimeline.GotoAndStop(0);
        mTimeline.Play();
        // mIsCanControl was cleared just above and comes back only here, once the forward run
        // completes.
        mTimeline.OnForwardComplete = (tw) => { 
            mIsCanControl = true;

            if (null != OnPlayComplete)
                OnPlayComplete();
        };
    }
    public override void Stop()
    {
        base.Stop();
        
        // Rebuilding before reversing keeps the option tweens matched to the panels currently in
        // m_Options.
        UpdateTimeline();
        mTimeline.Reverse(true);
        // Cleanup waits for the backward run to finish, so the panels stay in place while they
        // fade out.
        mTimeline.OnBackwardComplete = (tw) => {
            // dirty
            this.gameObject.SetActive(false);

            // release option
            for (int i = 0; i < m_Options.Count; i++)
            {
                BuyOption option = m_Options[i];

                // release panel
                option.Dispose();
            }
            // clear option
            m_Options.Clear();

            if (null != OnStopComplete)
                OnStopComplete();
        };
    }

    void UpdateTimeline()
    {
        if (null == mTimeline)
        {
            mTimeline = new TimelineKit();
            // *加速动画速度，加快过度动画时间
            mTimeline.speed = 2.5f;

            // 底部浮动
            mTimeline.AppendMultiple(mTimeline.AllTween(
                new UIWidget[] { SP_Background, SP_Quit, SP_TitleLogo, SP_TitleText, SP_BadgeLogo, SP_BadgeText },  
                0.1f, 
                mTimeline.NewTween(SP_Background, "alpha").ConfigProperty(0.5f).Move(0, 1)
            ));
        }
        else
        {
            // Drops the option tweens from the previous Play, which point at panels already
            // returned to the pool. The header tweens stay.
            mTimeline.Kill("BuyOption");
        } // if

        float startPoint = mTimeline.duration;
        for (int i = 0; i < m_Options.Count; i++)
        {
            BuyOption option = m_Options[i];
            UIPanel panel = option.panel;

            // Each option starts 0.2 before the header tweens end, and each later option starts
            // 0.3 after the previous one. With a duration of 2.0, option 0 starts at 1.8 and
            // option 3 at 2.7, in timeline time, which runs at speed 2.5.
            float t = startPoint-0.2f + (i * 0.3f);
            mTimeline.Insert(t, mTimeline.NewTween("BuyOption", panel, "alpha").ConfigProperty(0.5f).Move(0, 1));
            // Tweens localPositionY from -50 to 0, passing true as the final argument.
            // Ease.OutBack overshoots slightly before settling, in parallel with the alpha fade.
            mTimeline.Insert(t, mTimeline.NewTween("BuyOption", panel.cachedTransform, "localPositionY").ConfigProperty(0.5f, Ease.OutBack).Move(-50, 0, true));
        } // for
    }

    void UpdatePlayerBadge()
    {
        m_Label_BadgeNumber.text = GameManager.IN.player.money + string.Empty;
    }

    void CreateOption(OptionType type, int number, float price, float off)
    {
        // create prefab
        UIPanel panel = null;
        BuyOptionHelper helper = null;
        switch (type)
        {
            case OptionType.Buy:
                panel = PoolKit.ResPool("MainMenu/BuyBadge").SpawnMono<UIPanel>();
                // Changing the parent keeps world scale, so localScale is reset to one to make the
                // prefab size independent of the drag panel's scale.
                panel.cachedTransform.parent = m_DragPanel.cachedTransform;
                panel.cachedTransform.localScale = Vector3.one;

                helper = panel.GetComponent<BuyOptionHelper>();
                helper.ConfigBuyOption(number, off, price);
                // assgin event to PanelHelper
                helper.msg.trigger = UIButtonMessage.Trigger.OnClick;
                // UIButtonMessage calls the method with this name on this object when the button
                // is clicked.
                helper.msg.functionName = "OnBuy";
                helper.msg.target = this.gameObject;
                break;

            case OptionType.Follow:
                panel = PoolKit.ResPool("MainMenu/GetBadge").SpawnMono<UIPanel>();
                panel.cachedTransform.parent = m_DragPanel.cachedTransform;
                panel.cachedTransform.localScale = Vector3.one;

                helper = panel.GetComponent<BuyOptionHelper>();
                helper.ConfigFollowOption(number);
                // assgin event to PanelHelper
                helper.msg.trigger = UIButtonMessage.Trigger.OnClick;
                helper.msg.functionName = "OnFollow";
                helper.msg.target = this.gameObject;
                break;

            case OptionType.Like:
                panel = PoolKit.ResPool("MainMenu/GetBadge").SpawnMono<UIPanel>();
                panel.cachedTransform.parent = m_DragPanel.cachedTransform;
                panel.cachedTransform.localScale = Vector3.one;

                helper = panel.GetComponent<BuyOptionHelper>();
                helper.ConfigLikeOption(number);
                // assgin event to PanelHelper
                helper.msg.trigger = UIButtonMessage.Trigger.OnClick;
                helper.msg.functionName = "OnLike";
                helper.msg.target = this.gameObject;
                break;
        }

        // The type is stored so that Dispose picks the right pool and OnBuy recognises buy offers.
        BuyOption opt = BuyOption.Create(panel, type, number, price, off);
        m_Options.Add(opt);
    }

    void SortOption()
    {
        /* 计算舞台区域 */
        // calc max, min
        Bounds bounds = new Bounds();
        // Converts optionArea from local space into world space. The center goes through
        // TransformPoint, and each extent is scaled by lossyScale on its axis; rotation is not
        // applied to the extents.
        bounds.center = transform.TransformPoint(optionArea.center);
        bounds.extents = new Vector3(
            optionArea.extents.x * transform.lossyScale.x,
            optionArea.extents.y * transform.lossyScale.y,
            optionArea.extents.z * transform.lossyScale.z
        );
        Vector3 max = bounds.max;
        Vector3 min = bounds.min;

        /* 计算单个选项的垂直距离 */
        float distanceVertical = (max.y - min.y) / (m_Options.Count*2);

        /* 调整每个选项的中点 */
        float cursor = max.y;
        // Only y comes from the layout. x and z are taken from the drag panel, so options line up
        // with it horizontally.
        Vector3 origin = m_DragPanel.cachedTransform.position;
        for (int i = 0; i < m_Options.Count; i++)
        {
            BuyOption option = m_Options[i];
            Vector3 pos = max;
            pos.x = origin.x;
            pos.z = origin.z;
            cursor -= distanceVertical;
            pos.y = cursor;
            option.panel.cachedTransform.position = pos;
            cursor -= distanceVertical;
        }
    }

    /* Editor */
    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        /* Area */
        Gizmos.color = Color.green;

        // calc stage bounds
        Bounds bounds = new Bounds();
        bounds.center = transform.TransformPoint(optionArea.center);
        bounds.extents = new Vector3(
            optionArea.extents.x * transform.lossyScale.x,
            optionArea.extents.y * transform.lossyScale.y,
            optionArea.extents.z * transform.lossyScale.z
        );
        // Uses the same world bounds as SortOption, so the layout area can be seen in the Scene
        // view.
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

    /* Event */
    void OnBuy(GameObject go)
    {
        for (int i = 0; i < m_Options.Count; i++)
        {
            var option = m_Options[i];
            // The clicked object is matched against each buy option's button message object. A
            // match adds that option's count to player money and refreshes the badge label.
            if (option.type == OptionType.Buy && option.helper.msg.gameObject == go)
            {
                GameManager.IN.player.money += option.count;
                UpdatePlayerBadge();
            }
        }
    }

    void onFollow(GameObject go)
    {

    }

    void OnLike(GameObject go)
    {

    }

    void OnQuitButtonClick()
    {
        // Only starts the reverse animation; panel cleanup happens in Stop's backward-complete
        // callback.
        Stop();
    }

    override protected void Update()
    {
        base.Update();

        // Refreshes the header badge text from money every frame while playing.
        // m_Label_BadgeNumber changes only through UpdatePlayerBadge.
        if (isPlaying)
        {
            SP_BadgeText.text = GameManager.IN.player.money + string.Empty;
        }
    }
}
