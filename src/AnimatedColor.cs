/*
 * Each frame, in the editor too, pushes the public color onto this object's UILabel if it has one,
 * so animating color recolors the label.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
    private UILabel mLabel;

    public Color color = Color.white;

    void Awake()
    {
        mLabel = GetComponent<UILabel>();
    }

    void Update()
    {
        if (mLabel != null) mLabel.color = color;
    }
}
