/*
 * Each frame, in the editor too, fits a label between minX and maxX by using the span as its line
 * width. A single line is centred at the midpoint. Wrapped text is pinned at minX with a left
 * pivot. isTopPivot picks top-anchored pivots instead of vertically centred ones.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class NGStretchLabel : MonoBehaviour {

    public UILabel label;
    public bool isTopPivot = false;
    public int minX;
    public int maxX;

	public void Update () {
        if (label)
        {
            label.lineWidth = maxX - minX;

            if (label.lineCount <= 1)
            {
                if (isTopPivot)
                {
                    label.pivot = UIWidget.Pivot.Top;
                }
                else
                {
                    label.pivot = UIWidget.Pivot.Center;
                }
                // minX -100 and maxX 300 give a width of 400 and a centre at x 100.
                TransformHelper.LocalPositionX(label.cachedTransform, (maxX + minX) * 0.5f);
            }
            else
            {
                if (isTopPivot)
                {
                    label.pivot = UIWidget.Pivot.TopLeft;
                }
                else
                {
                    label.pivot = UIWidget.Pivot.Left;
                }
                TransformHelper.LocalPositionX(label.cachedTransform, minX);
            }
        }
	}
}
