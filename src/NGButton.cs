/*
 * Drives a sprite button from NGUI mouse messages. Each of OnHover, OnPress, OnClick and
 * OnDoubleClick records an EventType, then applies the sprite, clip and message of its
 * ButtonState. A state that is disabled, or that lacks a sprite name, clip or function name, skips
 * that part. Messages are gated by a GameToken check against the UIToken singleton, and without
 * the token the button resets to normal. After a click or double click, Update waits about 0.1
 * seconds and then restores the hover or normal sprite.
 */
using UnityEngine;

public class NGButton : MonoBehaviour
{
    #region class
    [System.Serializable]
    public class ButtonState
    {
        public ButtonState(string name, bool enable)
        {
            this.name = name;
            this.enable = enable;
        }

        public string name
        {
            get;
            private set;
        }

        public string spriteName;

        public AudioClip clip;

        /// <summary>
        /// When target is null, the message goes to the button's own object. Either way, the
        /// button's GameObject is passed as the argument.
        /// </summary>
        public GameObject target;
        public string functionName;

        public bool enable = true;
        public bool autoPixelPerfect = true;
        /// <summary>
        /// Multiplied by the button-wide soundVolume, so 0.5 here with a button volume of 0.8 plays
        /// at 0.4.
        /// </summary>
        public float soundVolume = 1.0f;
    }

    public enum EventType
    {
        Out,
        Over,
        Press,
        Click,
        DoubleClick,
    }
    #endregion

    public GameToken token;
    /// <summary>
    /// Only the normal state starts enabled, so by default a button shows its normal sprite and
    /// does nothing else until other states are switched on.
    /// </summary>
    public ButtonState normalState = new ButtonState("NORMAL STATE", true);
    public ButtonState hoverState = new ButtonState("HOVER STATE", false);
    public ButtonState pressState = new ButtonState("PRESS STATE", false);
    public ButtonState clickState = new ButtonState("CLICK STATE", false);
    public ButtonState doubleClickState = new ButtonState("DOUBLE CLICk STATE", false);

    private bool m_over = false;
    private UISprite m_sprite;
    private Collider m_collider;
    /// <summary>
    /// Seconds elapsed since the last click or double click. Update advances it, and each press,
    /// click or double click zeroes it.
    /// </summary>
    private float m_clickTime = 0f;
    /// <summary>
    /// Gates all four input handlers. Reset sets it to true.
    /// </summary>
    private bool m_mouseEnabled = false;

    /// <summary>
    /// constructor
    /// </summary>
    public NGButton()
    {
        m_over = false;
        m_clickTime = 0f;
        type = EventType.Out;
        soundVolume = 1.0f;
    }

    #region public
    /// <summary>
    /// UISprite
    /// </summary>
    public UISprite sprite
    {
        get
        {
            if (m_sprite == null)
            {
                // Fetched on first use and cached.
                m_sprite = gameObject.GetComponent<UISprite>();
            }
            return m_sprite;
        }
    }

    /// <summary>
    /// Collider
    /// </summary>
    public Collider cacheCollider
    {
        get
        {
            if (m_collider == null)
            {
                // collider is the Component shortcut to this object's Collider, and it is cached
                // here the same way as the sprite.
                m_collider = collider;
            }
            return m_collider;
        }
    }


    /// <summary>
    /// self type
    /// </summary>
    public EventType type
    {
        get;
        private set;
    }

    /// <summary>
    /// mouse event enabled
    /// </summary>
    public bool mouseEnabled
    {
        get { return m_mouseEnabled; }
        // Also enables or disables the collider, so input stops reaching a disabled button. The
        // flag changes even when there is no collider.
        set
        {
            m_mouseEnabled = value;
            if (cacheCollider)
            {
                cacheCollider.enabled = value;
            }
        }
    }

    /// <summary>
    /// sound vol
    /// </summary>
    public float soundVolume
    {
        get;
        set;
    }
    #endregion

    /// <summary>
    /// Returns to Out, re-enables input and shows the normal sprite. Awake calls it, and so does
    /// Send whenever the token check fails.
    /// </summary>
    public void Reset()
    {
        type = EventType.Out;
        mouseEnabled = true;
        m_over = false;
        ApplySprtie(normalState);
    }

    #region unity
    void Awake()
    {
        Reset();
    }

    /// <summary>
    /// be call by NGUI:UIButtonMessage.OnHover
    /// </summary>
    void OnHover(bool isOver)
    {
        if (m_mouseEnabled)
        {
            if (isOver)
            {
                type = EventType.Over;
                ApplySprtie(hoverState);
                PlaySound(hoverState);
                Send(hoverState);
            }
            else
            {
                // Leaving the button plays and sends the normal state, so an enabled normal state
                // with a function name fires on every hover exit.
                type = EventType.Out;
                ApplySprtie(normalState);
                PlaySound(normalState);
                Send(normalState);
            }
            m_over = isOver;
        }
    }

    /// <summary>
    /// be call by NGUI:UIButtonMessage.OnPress
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (m_mouseEnabled)
        {
            if (isPressed)
            {
                type = EventType.Press;
                m_clickTime = 0;
                ApplySprtie(pressState);
                PlaySound(pressState);
                Send(pressState);
            }
            else if (type == EventType.Press)
            {
                ApplySprtie(normalState);
            }
        }
    }

    /// <summary>
    /// be call by NGUI:UIButtonMessage.OnClick
    /// </summary>
    void OnClick()
    {
        if (m_mouseEnabled)
        {
            type = EventType.Click;
            m_clickTime = 0;
            ApplySprtie(clickState);
            PlaySound(clickState);
            Send(clickState);
        }
    }

    /// <summary>
    /// be call by NGUI:UIButtonMessage.OnDoubleClick
    /// </summary>
    void OnDoubleClick()
    {
        if (m_mouseEnabled)
        {
            type = EventType.DoubleClick;
            m_clickTime = 0;
            ApplySprtie(doubleClickState);
            PlaySound(doubleClickState);
            Send(doubleClickState);
        }
    }

    /// <summary>
    /// Reverts the click sprite. Once Click or DoubleClick has lasted 0.1 seconds, the hover sprite
    /// returns, or the normal sprite if hover is disabled. At 60 fps that takes roughly six or
    /// seven frames.
    /// </summary>
    void Update()
    {
        if (type == EventType.Click
            || type == EventType.DoubleClick)
        {
            float timeThreshold = 0.1f;
            if (m_clickTime < timeThreshold)
            {
                m_clickTime += Time.deltaTime;
            }

            if (m_clickTime >= timeThreshold)
            {
                // Sets Over whether or not the pointer is still on the button. The revert plays no
                // sound and sends no message.
                type = EventType.Over;
                m_clickTime = 0;

                if (hoverState.enable)
                {
                    ApplySprtie(hoverState);
                }
                else
                {
                    ApplySprtie(normalState);
                }
            }
        }
    }
    #endregion

    #region private
    private void Send(ButtonState state)
    {
        // The token is checked before the state is looked at, so a missing token resets the button
        // even for a disabled state. The sprite and sound for the event have already been applied
        // by then.
        if (!Singleton<UIToken>.IN.HasToken(token))
        {
            Reset();
            return;
        }

        if (state != null
            && state.enable
            && !string.IsNullOrEmpty(state.functionName))
        {
            if (state.target != null)
            {
                // DontRequireReceiver means a receiver without that method is not an error.
                state.target.SendMessage(state.functionName, gameObject,
                    SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                gameObject.SendMessage(state.functionName, gameObject,
                    SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// A disabled state or an empty sprite name leaves the current sprite showing.
    /// </summary>
    private void ApplySprtie(ButtonState state)
    {
        if (state != null
            && state.enable
            && !string.IsNullOrEmpty(state.spriteName))
        {
            sprite.spriteName = state.spriteName;

            if (state.autoPixelPerfect)
            {
                // Resizes the sprite to its source pixel size.
                sprite.MakePixelPerfect();
            }
        }
    }

    private void PlaySound(ButtonState state)
    {
        if (state != null
            && state.enable
            && state.clip != null)
        {
            // PlayClipAtPoint plays the clip through a temporary audio source at the button's
            // world position.
            AudioSource.PlayClipAtPoint(state.clip,
                gameObject.transform.position, soundVolume * state.soundVolume);
        }
    }
    #endregion
}
