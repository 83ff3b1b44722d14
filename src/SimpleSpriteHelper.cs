/*
 * Serves as the base for pooled one-shot sprite effects. Play marks the effect as playing,
 * activates it, caches its UISprite, restarts the animation once if the sprite is animated, and
 * places it on the Other UI panel at a world position. Update stops the effect when an animated
 * sprite's time passes its length, and Stop returns it to the pool named by poolKey. Subclasses
 * reuse Init and the panel helpers and override Play, Update or Stop.
 */
using UnityEngine;


public class SimpleSpriteHelper : MonoHelper
{
    public string poolKey;
    [SerializeField]
    protected bool mIsPlaying;
    protected float mTime;
    protected UISprite mSprite;

    public bool isPlaying { get { return mIsPlaying; } }

    public virtual void Play( Vector3 wpos)
    {
        Init();
        InitSprite();
        AddToOtherPanel(wpos);
    }

    /// <summary>
    /// This must run before InitSprite and the panel helpers, because they read mSprite, which is
    /// fetched here only once.
    /// </summary>
    protected void Init()
    {
        mIsPlaying = true;
        mTime = 0;

        cacheGameObject.SetActive(true);

        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }
    }

    protected void InitSprite()
    {
        if (mSprite && mSprite.isAnima)
        {
            mSprite.GotoAndPlay(0);
            mSprite.wrap = WrapMode.Once;
        }
    }

    protected void AddToOtherPanel(Vector3 wpos)
    {
        UIPanelManager.AddWidgetToPanel("Other", cacheTransform);
        cacheTransform.localPosition = Vector3.one;
        GameTools.Move(cacheTransform, wpos);

        if (mSprite)
        {
            mSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// This does the same as AddToOtherPanel, but with a caller-chosen panel key.
    /// </summary>
    protected void AddToPanel(string PanelKey, Vector3 wpos)
    {
        UIPanelManager.AddWidgetToPanel(PanelKey, cacheTransform);
        cacheTransform.localPosition = Vector3.one;
        GameTools.Move(cacheTransform, wpos);

        if (mSprite)
        {
            mSprite.MakePixelPerfect();
        }
    }

    protected virtual void Update()
    {
        if (mIsPlaying)
        {
            mTime += Timer.deltaTime;
            // A sprite that is not animated never stops here, so a subclass or caller has to call
            // Stop for it.
            if (mSprite && mSprite.isAnima && mSprite.time > mSprite.length)
            {
                Stop();
            }
        }
    }

    public virtual void Stop()
    {
        mIsPlaying = false;

        // poolKey must match the pool the object was spawned from.
        PoolKit.ResPool(poolKey).Return(cacheGameObject);
    }
}
