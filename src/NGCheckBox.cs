/*
 * Check box whose on/off state is whether its UISprite is enabled. OnToggleClick flips that state,
 * and it takes a GameObject argument, as NGButton's messages supply.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(NGButton))]
public class NGCheckBox : MonoBehaviour
{
    #region property
    [ComponentDependent]
    public UISprite sprite;
    [ComponentDependent]
    public NGButton button;
    #endregion

    #region unity
    void Start()
    {

    }
    #endregion

    #region public
    /// <summary>
    /// 切换属性
    /// </summary>
    public bool toggle
    {
        get
        {
            // Off hides only the sprite. The object and its other components stay active and can
            // still receive the next toggle.
            return sprite.enabled;
        }
        set
        {
            sprite.enabled = value;
        }
    }
    #endregion

    #region private
    /// <summary>
    /// 通过消息切换开关
    /// </summary>
    void OnToggleClick(GameObject go)
    {
        toggle = !toggle;
    }
    #endregion
}
