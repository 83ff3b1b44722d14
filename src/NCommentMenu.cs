/*
 * A singleton popup that shows one of three views near a given world position: an upgrade note, a
 * rune's details with an optional sell button, or a plain comment. Each Show method hides all
 * views through Reset, enables one, stores the position and calls Enter. The enter animation
 * places the popup there, scales it up from half size and fades it in, and Update clamps it every
 * frame so it stays on screen. Callers chain SetSellEvent or SetExitEvent on the returned
 * instance, and each event is cleared after it runs. Sell and quit clicks are ignored until the
 * enter fade has finished.
 */
using UnityEngine;

using Holoville.HOTween;

using Com.Game;
using Com.Game.Spell;

public class NCommentMenu : NMenuUI
{
    public enum CommentType
    {
        Upgrade,
        RuneInformation,
        Comment,
    }

    [System.Serializable]
    public class Upgrade
    {
        public GameObject root;
        public UILabel commentLabel;
    }

    [System.Serializable]
    public class RuneInformation
    {
        public GameObject root;
        public UISprite runeSprite;
        public UILabel runeName;
        public UILabel runeComment;
        public UILabel runeType;
        public UILabel runePrice;
        public GameObject sellButton;
    }

    [System.Serializable]
    public class CommentInformation
    {
        public GameObject root;
        public UILabel commentLabel;
    }

    [ComponentDependent]
    public UIPanel cachePanel;
    [ComponentDependent]
    public GameObject cacheGameObject;
    [ComponentDependent]
    public Transform cacheTransform;

    public UISprite background;
    public NGButton button;

    public Vector4 padding;

    public Upgrade upgradeData;
    public RuneInformation runeInformation;
    public CommentInformation commentInformation;

    /// <summary>
    /// World position passed to the last Show call, applied in StartEnterAnimation.
    /// </summary>
    private Vector3 m_position;

    /// <summary>
    /// Rune of the last information view; OnSell reads its price and name.
    /// </summary>
    private Rune m_rune;

    /// <summary>
    /// Returns the shared instance without showing anything; callers then pick a Show method.
    /// </summary>
    public static NCommentMenu ShowMenu()
    {
        NCommentMenu menu = SingletonBehavirour.GetInstance<NCommentMenu>();

        return menu;
    }

    public override NMenuUI.MenuSoundType soundType { get { return NMenuUI.MenuSoundType.CommentMenu; } }

    public System.Action OnExitEvent { get; set; }

    public System.Action OnSellEvent { get; set; }

    /// <summary>
    /// Runs the exit callback once and clears it, so a later Exit does not fire it again.
    /// </summary>
    public override void Exit()
    {
        base.Exit();

        if (OnExitEvent != null)
        {
            OnExitEvent();
            OnExitEvent = null;
        }
    }

    public NCommentMenu SetExitEvent(System.Action OnExitEvent)
    {
        this.OnExitEvent = OnExitEvent;
        return this;
    }

    /// <summary>
    /// Returns this so the call can be chained after a Show method, as the award screen does; the
    /// event fires only after the user confirms the sell inquiry.
    /// </summary>
    public NCommentMenu SetSellEvent(System.Action OnSellEvent)
    {
        this.OnSellEvent = OnSellEvent;
        return this;
    }

    /// <summary>
    /// Hides all three view roots so that only the view enabled by the calling Show method is
    /// visible.
    /// </summary>
    private void Reset()
    {
        upgradeData.root.SetActive(false);
        runeInformation.root.SetActive(false);
        commentInformation.root.SetActive(false);
    }

    public NCommentMenu ShowUpgradeView(Vector3 position, string comment)
    {
        Reset();

        upgradeData.root.SetActive(true);
        upgradeData.root.transform.localPosition = Vector3.zero;
        upgradeData.commentLabel.text = comment;

        m_position = position;

        Enter();

        return this;
    }

    public NCommentMenu ShowRuneInformationView(Vector3 position, Rune rune, bool isSell)
    {
        Reset();

        runeInformation.root.SetActive(true);
        runeInformation.root.transform.localPosition = Vector3.zero;
        runeInformation.runeSprite.spriteName = rune.spriteName;
        runeInformation.runeName.text = rune.config.localizationName;

        // Gold runes get a yellow name and comment, others white; CommentResolver.textColor is set
        // to the matching hex colour before commentText is read.
        if (rune.isGold)
        {
            runeInformation.runeName.color = new Color(1.0f, 1.0f, 0.0f);

            CommentResolver.textColor = "FFFF00";
            runeInformation.runeComment.color = new Color32(255, 255, 0, 255);
            runeInformation.runeComment.text = rune.commentText;
        }
        else
        {
            runeInformation.runeName.color = new Color(1.0f, 1.0f, 1.0f);

            CommentResolver.textColor = "32FFFF";
            runeInformation.runeComment.color = Color.white;
            runeInformation.runeComment.text = rune.commentText;
        }

        runeInformation.runeType.text = rune.config.matchSpellName;
        runeInformation.runePrice.text = rune.sellPrice + "";

        m_position = position;

        // The sell button appears only when the caller asks for it.
        runeInformation.sellButton.SetActive(isSell);
        m_rune = rune;

        Enter();

        return this;
    }

    public NCommentMenu ShowCommentView(Vector3 position, string comment)
    {
        Reset();

        commentInformation.root.SetActive(true);
        commentInformation.root.transform.localPosition = Vector3.zero;
        commentInformation.commentLabel.text = comment;

        m_position = position;

        Enter();

        return this;
    }

    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();

        // Pushes the Comment token as an overlay during entry; OnUpdateState then holds it as the
        // single token, and OnQuit stops the overlay.
        Singleton<UIToken>.IN.ToggleOverlayToken(GameToken.Comment);

        float speed = GameSetting.info.miniMenuFadeSpeed;

        cacheGameObject.SetActive(true);
        cachePanel.alpha = 0.0f;

        // Keeps the popup's own z so that only x and y move to the requested position.
        m_position.z = cacheTransform.position.z;
        cacheTransform.position = m_position;

        // Scales from 0.5 to full size while fading in over the same duration, the mini menu fade
        // speed; the Update state, which unlocks the buttons, is set when the fade completes.
        cacheTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        HOTween.To(cacheTransform, speed, "localScale", new Vector3(1.0f, 1.0f, 1.0f));

        HOTween.To(cachePanel, speed, "alpha", 1)
            .ApplyCallback(CallbackType.OnComplete,
            () =>
            {
                m_state = MenuState.Update;
            }
        );
    }

    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();

        float speed = GameSetting.info.miniMenuFadeSpeed;

        // Shrinks back to half size while fading out, then stops.
        HOTween.To(cacheTransform, speed, "localScale", new Vector3(0.5f, 0.5f, 0.5f));

        HOTween.To(cachePanel, speed, "alpha", 0)
            .ApplyCallback(CallbackType.OnComplete,
            () =>
            {
                Stop();
            }
        );
    }

    public override void Stop()
    {
        base.Stop();
    }

    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Comment);
    }

    protected override void Update()
    {
        base.Update();

        transform.position = Layout(transform.position);
    }

    /// <summary>
    /// Clamps the popup inside a box whose half height is 1 and half width is the screen aspect
    /// ratio, inset by the background's half size plus padding x (left), y (right), z (bottom) and
    /// w (top); e.g. on a 1920 by 1080 screen with a background half width of 0.3 and padding.x
    /// 0.05, the left limit is about -1.43.
    /// </summary>
    private Vector3 Layout(Vector3 position)
    {
        Vector2 gameSize = GameTools.GetGameSize();

        float mapMaxY = 1.0f;
        float mapMaxX = gameSize.x / gameSize.y;

        Vector3 aroundPosition = cacheTransform.position;
        Bounds gBounds = background.GetGlobalBounds();

        aroundPosition.x = System.Math.Max(-mapMaxX + gBounds.extents.x + padding.x, aroundPosition.x);
        aroundPosition.x = System.Math.Min(mapMaxX - gBounds.extents.x - padding.y, aroundPosition.x);
        aroundPosition.y = System.Math.Max(-mapMaxY + gBounds.extents.y + padding.z, aroundPosition.y);
        aroundPosition.y = System.Math.Min(mapMaxY - gBounds.extents.y - padding.w, aroundPosition.y);

        return aroundPosition;
    }

    private void OnDrawGizmos()
    {
        Bounds ui = background.GetGlobalBounds();

        float left = ui.min.x;
        float right = ui.max.x;
        float up = ui.max.y;
        float down = ui.min.y;
        float depth = background.depth;

        Vector3 v1 = new Vector3(left, up, depth);
        Vector3 v2 = new Vector3(right, up, depth);
        Vector3 v3 = new Vector3(right, down, depth);
        Vector3 v4 = new Vector3(left, down, depth);

        Color origin = Gizmos.color;
        Gizmos.color = Color.magenta;

        Gizmos.DrawLine(v1, v2);
        Gizmos.DrawLine(v2, v3);
        Gizmos.DrawLine(v3, v4);
        Gizmos.DrawLine(v4, v1);

        Gizmos.color = Color.blue;

        Vector3 l_v1 = new Vector3(
            -GameSetting.info.viewRange, -GameSetting.info.viewRange, depth
        );
        Vector3 l_v2 = new Vector3(
            GameSetting.info.viewRange, -GameSetting.info.viewRange, depth
        );
        Vector3 l_v3 = new Vector3(
            GameSetting.info.viewRange, GameSetting.info.viewRange, depth
        );
        Vector3 l_v4 = new Vector3(
            -GameSetting.info.viewRange, GameSetting.info.viewRange, depth
        );

        Gizmos.DrawLine(l_v1, l_v2);
        Gizmos.DrawLine(l_v2, l_v3);
        Gizmos.DrawLine(l_v3, l_v4);
        Gizmos.DrawLine(l_v4, l_v1);

        Gizmos.color = origin;
    }

    private void OnSell(GameObject go)
    {
        // Ignored until the enter fade has finished.
        if (m_state != MenuState.Update)
        {
            return;
        }

        // The sell event runs only if the user confirms the inquiry, which shows the rune's price
        // and name; the popup exits right after raising it.
        NInquiryMenu.Show(NInquiryMenu.Mode.Sell,
            () =>
            {
                if (OnSellEvent != null)
                {
                    OnSellEvent();
                    OnSellEvent = null;
                }
            },
            null,
            m_rune.sellPrice, m_rune.config.localizationName
        );

        Exit();
    }

    private void OnQuit(GameObject go)
    {
        if (m_state != MenuState.Update)
        {
            return;
        }

        // Drops the overlay token before exiting.
        Singleton<UIToken>.IN.StopOverlayToken();
        Exit();
    }
}
