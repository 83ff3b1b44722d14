/*
 * Lists store products in a pooled three-column grid that scrolls vertically by touch drag with
 * smoothed, clamped motion, and it handles clicks on them. StorePanel builds one element per store
 * config that passes a language and activation filter. It lays the elements out from a scroll
 * offset, sizes the background to the content and derives the range that UpdateScroll clamps
 * against. The menu fades in, rebuilds the panel and enables input only when the fade ends, then
 * scrolls every frame while holding the BadgeStore token. A click either grants the badge amount
 * of a social entry and opens its web address, or starts a purchase through a Java billing class
 * and credits the amount when the callback returns SUCCESS.
 */
using UnityEngine;

using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using Com.Game;
using Com.Data.Database;

/// <summary>
/// badge store UI class.
/// 
/// This class is responsible for taking user's request pay for badge.
/// Connecting with weibos.
/// </summary>
public class NBadgeStoreMenu : NMenuUI
{
    /// <summary>
    /// Serializable so its layout fields are set in the inspector; top and bottom are the world y
    /// limits of the visible area, and OnDrawGizmosSelected draws them.
    /// </summary>
    [System.Serializable]
    public class StorePanel
    {
        public string poolKey;
        public UIPanel root;
        public UISprite background;
        public List<NBadgeStoreMenuElement> elements;

        // range of element layout
        public float top;
        public float bottom;
        public float unitPadding;
        public float padding;

        /// <summary>
        /// m_offset is the offset used for layout and chases m_targetOffset; m_scrollRange is how
        /// far content can scroll past the visible area, and m_scrollMinRange is the resting offset
        /// when all of it fits.
        /// </summary>
        private bool m_isDrag;
        private float m_scrollMinRange;
        private float m_scrollRange;
        private float m_targetOffset;
        private float m_offset;

        public bool mouseEnabled { get; set; }

        public float targetOffset { get { return m_targetOffset; } }

        /// <summary>
        /// Builds the element list from scratch, so it pairs with Clear, which Stop calls.
        /// </summary>
        public void Initialize(NBadgeStoreMenu storeMenu)
        {
            m_isDrag = false;

            elements = new List<NBadgeStoreMenuElement>();

            // create badge unit for every store config
            List<StoreUnitConfig> configs = GameManager.IN.storeUnitConfig;

            Player player = GameManager.IN.player;
            // Language index 1 decides which pair of social entries may appear; each one is also
            // skipped on later Initialize calls once its activated flag is set by a click.
            bool isLocaleChina = DataLibrary.activeLocalizationLanguage == 1;

            for (int i = 0; i < configs.Count; ++i)
            {
                StoreUnitConfig config = configs[i];

                if (config.name == "新浪微博" && (isLocaleChina || player.activedSinaProduct))
                {
                    continue;
                }
                if (config.name == "腾讯微博" && (isLocaleChina || player.activedTencentProduct))
                {
                    continue;
                }

                if (config.name == "Facebook" && (!isLocaleChina || player.activedFackbookProduct))
                {
                    continue;
                }
                if (config.name == "Twitter" && (!isLocaleChina || player.activedTwitterProduct))
                {
                    continue;
                }

                // Each element is parented to the panel root at zero position and unit scale, then
                // wired to this menu's click handler before its labels are filled from the config.
                NBadgeStoreMenuElement storeMenuElement = NewElement();
                storeMenuElement.gameObject.SetActive(true);
                storeMenuElement.transform.parent = root.cachedTransform;
                storeMenuElement.transform.localPosition = Vector3.zero;
                storeMenuElement.transform.localScale = Vector3.one;

                storeMenuElement.ApplyBadgeStoreMenu(storeMenu);
                storeMenuElement.UpdateElement(config);

                elements.Add(storeMenuElement);
            }

            // Lays out once at offset zero, then snaps the scroll to its clamped target so the
            // first frame shows no easing.
            Layout(0.0f);
            UpdateScroll(true);
        }

        #region 摇晃特效
        public void UpdateScroll()
        {
            UpdateScroll(false);
        }

        /// <summary>
        /// A drag starts only when a touch is down while mouse input is enabled and ends when the
        /// touch lifts; during a drag the target moves by the vertical touch delta times the scroll
        /// speed setting, divided by the root's active height.
        /// </summary>
        public void UpdateScroll(bool updateNow)
        {
            // test to set drag flag
            if (!m_isDrag && Toucher.isTouch && mouseEnabled)
            {
                m_isDrag = true;
            }
            if (m_isDrag && !Toucher.isTouch)
            {
                m_isDrag = false;
            }

            // update offset
            if (m_isDrag)
            {
                // MOVE target offset with drag speed
                m_targetOffset += Toucher.delta.y * GameSetting.info.badgeStoreScrollSpeed / GameManager.IN.root.activeHeight;
            }
            else
            {
                // UPDATE target offset range
                m_targetOffset = Mathf.Clamp(m_targetOffset, -padding, m_scrollRange + padding);

                // Once released, the target is clamped to the scroll range with padding of
                // overshoot on each side; content shorter than the view has a zero range and is
                // held at m_scrollMinRange, which centres it.
                if (m_scrollRange == 0.0f)
                {
                    // panel's content isn't full, so let it keeped in stable position
                    m_targetOffset = m_scrollMinRange;
                }
            }

            // rolling via smooth interpolation
            m_offset = Mathf.Lerp(m_offset, m_targetOffset, GameSetting.info.badgeStoreSmoothSpeed * Timer.appDeltaTime);
            // The lerp factor is the smooth speed setting times the frame time; updateNow skips
            // the easing and snaps straight to the target.
            if (updateNow)
            {
                m_offset = m_targetOffset;
            }

            // position the element with calculated offset
            Layout(m_offset);
        }

        /// <summary>
        /// Positions the grid from a scroll offset and recomputes the scroll range, so it runs
        /// again whenever an element is added or removed; every cell is measured by the first
        /// element's bounds, so the list must not be empty.
        /// </summary>
        public void Layout(float offset)
        {
            // make the first offset relative the top of panel
            offset += top - root.cachedTransform.position.y;

            // let bounds describe the space of element
            Bounds b = elements[0].bounds;
            float backgroundWidth = background.cachedTransform.lossyScale.x;

            // calculate the margin
            float originX = -backgroundWidth * 0.5f;
            // Three columns share the background width with four equal gaps: a width of 3 and a
            // cell width of 0.8 give a gap of 0.15, putting the first centre at -1.05 and the
            // second at -0.1.
            float unitMarginX = (backgroundWidth - b.size.x * 3.0f) / 4.0f;

            // position every element with calculated offsets
            float posX = originX;
            // After the shift above, the first row's centre sits unitPadding plus half a cell
            // below top plus the scroll offset; each new row of three drops by one cell height
            // plus unitPadding.
            float posY = root.cachedTransform.position.y + offset - unitPadding - b.extents.y;
            for (int i = 0; i < elements.Count; ++i)
            {
                NBadgeStoreMenuElement element = elements[i];
                int index = i % 3;

                if (i != 0 && index == 0)
                {
                    posX = originX;
                    posY -= b.size.y + unitPadding;
                }
                posX += unitMarginX + ((index == 0) ? b.extents.x : b.size.x);
                TransformHelper.PositionXY(element.transform, posX, posY);
            }
            // Adds the bottom padding so scrollHeight covers every row and both paddings.
            posY -= (b.extents.y + unitPadding);

            // update background height
            float scrollHeight = Mathf.Abs(posY - root.cachedTransform.position.y - offset);
            // The world-space size is converted into the root's local space because the background
            // takes it as a local scale.
            Vector2 backScroll = (Vector2)root.cachedTransform.worldToLocalMatrix.MultiplyVector(new Vector3(backgroundWidth, scrollHeight, 0.0f));
            background.cachedTransform.localScale = new Vector3(backScroll.x, backScroll.y, 1.0f);

            Vector3 backPosition = background.cachedTransform.position;
            backPosition.y = root.cachedTransform.position.y + offset;
            background.cachedTransform.position = backPosition;

            // update target offset range
            if (scrollHeight > (top - bottom))
            {
                // With a visible height of 3, content 5 tall can scroll by 2 from a rest position
                // of 0, while content 2 tall gets a range of 0 and rests at -0.5, half of the
                // leftover space.
                m_scrollMinRange = 0.0f;
                m_scrollRange = scrollHeight - (top - bottom);
            }
            else
            {
                m_scrollRange = 0.0f;
                m_scrollMinRange = -(top - bottom - scrollHeight) * 0.5f;
            }
        }
        #endregion

        public NBadgeStoreMenuElement NewElement()
        {
            return PoolKit.ResPool("MenuElement/BadgeStore/BadgeProduct").SpawnMono<NBadgeStoreMenuElement>();
        }

        /// <summary>
        /// Ignores elements not in the list; otherwise it disposes the element and lays out again
        /// at the current offset, so the grid closes the gap and the scroll range shrinks.
        /// </summary>
        public void KillElement(NBadgeStoreMenuElement element)
        {
            if (elements.Contains(element))
            {
                elements.Remove(element);
                element.Dispose();
                Layout(m_offset);
            }
        }

        /// <summary>
        /// Restores the white tint and enables each element's button collider so it takes clicks
        /// again.
        /// </summary>
        public void MarkAllProductSellable()
        {
            for(int i = 0; i < elements.Count; ++i)
            {
                NBadgeStoreMenuElement element = elements[i];
                element.button.sprite.color = Color.white;
                element.button.collider.enabled = true;
            }
        }

        /// <summary>
        /// Replaces each price label with a fixed text, greys the button and disables its collider
        /// so it cannot be clicked.
        /// </summary>
        public void MarkAllProductUnSellable()
        {
            for (int i = 0; i < elements.Count; ++i)
            {
                NBadgeStoreMenuElement element = elements[i];
                element.priceLabel.text = "没有存货!";
                element.button.sprite.color = Color.gray;
                element.button.collider.enabled = false;
            }
        }

        /// <summary>
        /// Returns every element to its pool and resets both offsets, so the next Initialize starts
        /// from the top.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < elements.Count; ++i)
            {
                elements[i].Dispose();
            }
            elements.Clear();

            m_offset = m_targetOffset = 0.0f;
        }
    }

    /// <summary>
    /// data member.
    /// 
    /// panels:  all panel in ui
    /// storePanel:  all badge is store UI list
    /// </summary>
    public UIPanel[] panels;

    public StorePanel storePanel;

    /// <summary>
    /// UI property.
    /// 
    /// alpha: alpha of this UI
    /// mouseEnable:  when false, this UI will ignore all mouse event.
    /// </summary>
    /// <value></value>
    public float alpha
    {
        // Reads only the first panel while the setter writes all of them, so panels needs at least
        // one entry.
        get { return panels[0].alpha; }
        set
        {
            for (int i = 0; i < panels.Length; ++i)
            {
                panels[i].alpha = value;
            }
        }
    }

    /// <summary>
    /// Setting it resets each element's button and toggles its mouse input, and it also gates drag
    /// scrolling through the panel's mouseEnabled.
    /// </summary>
    public bool mouseEnable
    {
        get { return storePanel.mouseEnabled; }
        set 
        {
            storePanel.mouseEnabled = value;

            List<NBadgeStoreMenuElement> badgeStoreList = storePanel.elements;
            for (int i = 0; i < badgeStoreList.Count; ++i)
            {
                badgeStoreList[i].button.Reset();
                badgeStoreList[i].button.mouseEnabled = value;
            }
        }
    }

    #region UI animation
    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();

        // The panel is rebuilt on every entry and input stays off for the 1 s fade; the completion
        // callback enables input and moves to the Update state.
        storePanel.Initialize(this);
        storePanel.UpdateScroll();

        storePanel.mouseEnabled = false;

        alpha = 0.0f;
        // The panel root stays hidden during the fade and appears fully when the fade ends.
        storePanel.root.alpha = 0.0f;

        HOTween.To(this, 1.0f, "alpha", 1)
            .ApplyCallback(CallbackType.OnComplete,
                () => 
                {
                    storePanel.root.alpha = 1.0f;
                    mouseEnable = true;
                    m_state = MenuState.Update;
                });
    }

    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();

        // Fades out over 0.8 s; Stop, which clears the panel, runs when the fade completes.
        HOTween.To(this, 0.8f, "alpha", 0)
            .ApplyCallback(CallbackType.OnComplete, ()=>{ Stop(); });
    }

    public override void Stop()
    {
        base.Stop();

        storePanel.Clear();
    }

    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        // Holds the BadgeStore token and advances the drag scroll every frame in the update state.
        UIToken.IN.ToggleSingleToken(GameToken.BadgeStore);
        storePanel.UpdateScroll();
    }
    #endregion

    private void OnBadgeStoreElementClick(GameObject go)
    {
        GameAudioManager.PlaySound("确定按钮");

        // The clicked object is a child of the element, so the element component is read from its
        // parent; the config name picks the action.
        NBadgeStoreMenuElement storeMenuElement = go.transform.parent.GetComponent<NBadgeStoreMenuElement>();
        StoreUnitConfig poductConfig = storeMenuElement.config;

        switch (poductConfig.name)
        {
            case "新浪微博":
                // Social entries credit the configured badge amount as money, set the matching
                // activated flag so Initialize skips the entry later, open the config's web
                // address and remove the element from the grid.
                GameManager.IN.player.money += storeMenuElement.config.badge;
                GameManager.IN.player.activedSinaProduct = true;
                Application.OpenURL(storeMenuElement.config.webAddress);

                storePanel.KillElement(storeMenuElement);
                break;

            case "腾讯微博":
                GameManager.IN.player.money += storeMenuElement.config.badge;
                GameManager.IN.player.activedTencentProduct = true;
                Application.OpenURL(storeMenuElement.config.webAddress);

                storePanel.KillElement(storeMenuElement);
                break;

            case "Facebook":
                GameManager.IN.player.money += storeMenuElement.config.badge;
                GameManager.IN.player.activedFackbookProduct = true;
                Application.OpenURL(storeMenuElement.config.webAddress);

                storePanel.KillElement(storeMenuElement);
                break;

            case "Twitter":
                GameManager.IN.player.money += storeMenuElement.config.badge;
                GameManager.IN.player.activedTwitterProduct = true;
                Application.OpenURL(storeMenuElement.config.webAddress);

                storePanel.KillElement(storeMenuElement);
                break;

            case "秘法徽章":
            case "贤者之石":
            case "真言之书":
            case "神秘雕像":
            case "智慧泉水":
            case "世界之树":
                // Purchasable products store the badge amount and disable input until the
                // BuyProduct callback reports back; the Java call is posted to the main thread
                // with the product name.
                m_buyBadge = storeMenuElement.config.badge;
                mouseEnable = false;
                AndroidCallbackManager.AddCallback("BuyProduct", OnBuyProductComplete);
                AndroidHelper.CallRunnableOnMainThread(() => new AndroidJavaClass("com.almeno.billing.BillingLib").CallStatic("BuyProduct", poductConfig.name));
                break;
        }
    }

    /// <summary>
    /// Badge amount of the purchase in progress, credited when the callback reports success.
    /// </summary>
    private int m_buyBadge;

    /// <summary>
    /// Any result re-enables input; only the exact code SUCCESS credits the stored amount, and any
    /// other code clears it.
    /// </summary>
    private void OnBuyProductComplete(string code)
    {
        mouseEnable = true;

        if (code == "SUCCESS")
        {
            GameManager.IN.player.money += m_buyBadge;
        }
        else
        {
            m_buyBadge = 0;
        }
    }

    private void OnQuit(GameObject go)
    {
        GameAudioManager.PlaySound("否按钮");

        Exit();
    }

    #region 代理广播event
    /// <summary>
    /// Editor helper: refreshes panels from the children and draws green lines at the panel's top
    /// and bottom y, spanning -1 to 1 on x.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        // collect panels in ui
        panels = GetComponentsInChildren<UIPanel>();

        Gizmos.color = Color.green;

        Gizmos.DrawLine(new Vector3(-1.0f, storePanel.top, 0.0f), new Vector3(1.0f, storePanel.top, 0.0f));
        Gizmos.DrawLine(new Vector3(-1.0f, storePanel.bottom, 0.0f), new Vector3(1.0f, storePanel.bottom, 0.0f));
    }
    #endregion
}
