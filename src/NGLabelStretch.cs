/*
 * Every frame, in edit mode too, sets the label's line width to the container's X scale minus left
 * and right padding.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class NGLabelStretch : MonoBehaviour
{
    [ComponentDependent]
    public UILabel label;
    public UIWidget widgetContainer;
    public RectOffset padding;

    public void Update()
    {
        Vector3 pos = widgetContainer.cachedTransform.localScale;
        label.lineWidth = (int)pos.x - padding.left - padding.right;
    }
}
