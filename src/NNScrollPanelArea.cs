/*
 * Acts as the touch area for an NNScrollPanel: its UIButtonMessage sends OnScrollPanelPress on
 * press, and this component forwards it to the assigned panel, which starts a drag.
 */
using UnityEngine;

/// <summary>
/// 滚动面板的可触碰区域
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
[RequireComponent(typeof(UIButtonMessage))]
public class NNScrollPanelArea : MonoBehaviour
{
    public NNScrollPanel scrollPanel;

    public UIButtonMessage buttonMessage;
    // Use this for initialization
    void Start()
    {
        // The button message is set up only when none is assigned in the inspector; an assigned
        // one is kept as configured.
        if (buttonMessage == null)
        {
            buttonMessage = GetComponent<UIButtonMessage>();
            buttonMessage.functionName = "OnScrollPanelPress";
            buttonMessage.trigger = UIButtonMessage.Trigger.OnPress;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnScrollPanelPress(GameObject go)
    {
        if (scrollPanel != null)
        {
            scrollPanel.OnScrollPanelPress(go);
        }
    }
}
