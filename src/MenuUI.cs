using System;
using UnityEngine;

/// <summary>
/// Base of the second menu family. Play opens the menu and Stop closes it; while it is playing the
/// menu's Update hands on to OnUpdate. Subclasses run their own animations and raise
/// OnPlayComplete and OnStopComplete when those end.
/// </summary>
public class MenuUI : MonoBehaviour
{
    /// <summary>
    /// The panel the menu draws in.
    /// </summary>
    protected UIPanel m_Panel;

    /// <summary>
    /// Whether the menu takes input; subclasses set it when their animations end.
    /// </summary>
    protected bool mIsCanControl;

    private ReferenceFinder mReferenceFinder;

    /// <summary>
    /// True from Play until Stop.
    /// </summary>
    public bool isPlaying
    {
        get;
        set;
    }

    /// <summary>
    /// Raised by a subclass when its opening animation has ended.
    /// </summary>
    public Action OnPlayComplete
    {
        get;
        set;
    }

    /// <summary>
    /// Raised by a subclass when its closing animation has ended.
    /// </summary>
    public Action OnStopComplete
    {
        get;
        set;
    }

    /// <summary>
    /// The reference finder on the menu's object, which builds the menu's reference data.
    /// </summary>
    public ReferenceFinder referenceFinder
    {
        get
        {
            if (mReferenceFinder == null)
            {
                mReferenceFinder = GetComponent<ReferenceFinder>();
            }
            return mReferenceFinder;
        }
    }

    protected virtual void Awake()
    {
        m_Panel = GetComponent<UIPanel>();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (isPlaying)
        {
            OnUpdate();
        }
    }

    /// <summary>
    /// Called every frame while the menu is playing.
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

    public virtual void Play()
    {
        isPlaying = true;
    }

    public virtual void Stop()
    {
        isPlaying = false;
    }

    public virtual void Hide()
    {
    }

    protected virtual void OnDrawGizmos()
    {
    }
}
