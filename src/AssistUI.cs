/*
 * Switches a panel between an expanded stats view and a minimized view by fading two sets of
 * sprites in opposite directions. Setting toggle, or a click, flips the state and starts
 * 0.3-second HOTween alpha tweens. Each frame, Update copies the alpha and local position of the
 * first two stats sprites onto the matching labels, so the labels follow the tweened sprites.
 */
using UnityEngine;
using Holoville.HOTween;

public class AssistUI : MenuUI
{
    /* Property */
    public UILabel[] statsLabel;
    public UISprite[] statsSprite;
    public UISprite[] minimizeSprite;
    /// <summary>
    /// The setter stores the state and starts the fade at once. Awake assigns false, so the panel
    /// starts in its minimized view.
    /// </summary>
    public bool toggle
    {
        get { return mToggle; }
        set
        {
            mToggle = value;
            Toggle(mToggle);
        }
    }

    /* Proceeding */
    bool mToggle;



    override protected void Awake()
    {
        base.Awake();

        toggle = false;
    }
    public override void Play()
    {
        base.Play();
    }
    public override void Stop()
    {
        base.Stop();
    }

    public void Toggle(bool isToggle)
    {
        if (isToggle)
        {
            // With the overwrite manager on, these tweens replace any alpha tween still running on
            // the same sprites. Rapid toggling then does not leave an older fade fighting the new
            // one.
            HOTween.EnableOverwriteManager();
            for (int i = 0; i < statsSprite.Length; i++)
            {
                HOTween.To(statsSprite[i], 0.3f, new TweenParms().Prop("alpha", 1));
            }
            for (int i = 0; i < minimizeSprite.Length; i++)
            {
                HOTween.To(minimizeSprite[i], 0.3f, new TweenParms().Prop("alpha", 0));
            }
        }
        else
        {
            HOTween.EnableOverwriteManager();
            for (int i = 0; i < statsSprite.Length; i++)
            {
                HOTween.To(statsSprite[i], 0.3f, new TweenParms().Prop("alpha", 0));
            }
            for (int i = 0; i < minimizeSprite.Length; i++)
            {
                HOTween.To(minimizeSprite[i], 0.3f, new TweenParms().Prop("alpha", 1));
            }
        }
    }

    void OnClickEvent(GameObject go)
    {
        // Flips the backing field and calls Toggle directly, which has the same effect as
        // assigning the toggle property.
        mToggle = !mToggle;
        Toggle(mToggle);
    }

    override protected void Update()
    {
        base.Update();

        // The count is fixed at two, so statsLabel and statsSprite must each hold at least two
        // entries.
        for (int i = 0; i < 2; i++)
        {
            statsLabel[i].alpha = statsSprite[i].alpha;
            statsLabel[i].cachedTransform.localPosition = statsSprite[i].cachedTransform.localPosition;
        }
    }
}
