/*
 * Copies the public alpha onto this object's UIWidget and UIPanel, where present, in Awake and
 * then every frame, so animating alpha fades them.
 */
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
    private UIWidget mWidget;
    private UIPanel mPanel;
    public float alpha = 1f;

    void Awake()
    {
        mWidget = GetComponent<UIWidget>();
        mPanel = GetComponent<UIPanel>();
        Update();
    }

    void Update()
    {
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}
