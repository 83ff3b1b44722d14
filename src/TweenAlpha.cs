/*
 * Tweens alpha by lerping from one value to another with the tweener's factor. The target is this
 * object's UIPanel or, if there is none, the first UIWidget on the object or its children.
 */
using UnityEngine;

/// <summary>
/// Tween the widget's alpha.
/// </summary>

[AddComponentMenu("NGUI/Tween/Alpha")]
public class TweenAlpha : UITweener
{
    private Transform mTrans;
	private UIWidget mWidget;
    private UIPanel mPanel;
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
			// Awake sets only one of the two. With neither set, reads return 0 and writes are
			// dropped.
			if (mWidget != null) return mWidget.alpha;
            if (mPanel != null) return mPanel.alpha;
            return 0f;
        }
        set
        {
            if (mWidget != null)
            {
                mWidget.alpha = value;
            }
            else if (mPanel != null)
            {
                mPanel.alpha = value;
            }
        }
    }

	void Awake ()
	{
        mPanel = GetComponent<UIPanel>();
        if (mPanel == null)
        {
            mWidget = GetComponentInChildren<UIWidget>();
        }
	}

	protected override void OnUpdate (float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha c = UITweener.Begin<TweenAlpha>(go, duration);
		// Starting from the current alpha lets a new Begin continue from mid-fade without a jump.
		c.from = c.alpha;
		c.to = alpha;

		// A zero or negative duration applies the target alpha at once and disables the tween.
		if (duration <= 0f)
		{
			c.Sample(1f, true);
			c.enabled = false;
		}
		return c;
	}
}
