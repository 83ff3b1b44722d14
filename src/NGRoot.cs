/*
 * Sets UIRoot.manualHeight from the screen's aspect ratio by interpolating between a list of
 * reference resolutions. UpdateRoot sorts a copy of the settings by aspect, finds the first one
 * wider than the screen, and lerps the height from its narrower neighbour. In the editor this runs
 * every frame. In play mode it runs only in Awake, unless m_AlwaysUpdate is set.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(UIRoot))]
public class NGRoot : MonoBehaviour
{
    #region class
    [System.Serializable]
    public class ScreenSetting
    {
        public string name;
        public int width;
        public int height;

        /// <summary>
        /// Width divided by height, so 1920×1080 gives about 1.78.
        /// </summary>
        public float aspect
        {
            get
            {
                return (float)width / (float)height;
            }
        }
    }
    #endregion

    private UIRoot m_root;

    [SerializeField]
    private List<ScreenSetting> m_screenSettings;

    [SerializeField]
    private bool m_AlwaysUpdate = false;

    public UIRoot root
    {
        get
        {
            if (!m_root)
            {
                m_root = gameObject.GetComponent<UIRoot>();
            }
            return m_root;
        }
    }

    void Awake()
    {
        UpdateRoot();
    }

    void Update()
    {
        if (!Application.isPlaying || m_AlwaysUpdate)
        {
            UpdateRoot();
        }
    }

    private void UpdateRoot()
    {
        // An empty list or a missing UIRoot leaves manualHeight unchanged.
        if (m_screenSettings.Count == 0)
        {
            return;
        }

        if (!root)
        {
            return;
        }

        Vector2 size = GetGameSize();
        float aspect = size.x / size.y;

        // Sorting a copy leaves the serialized order untouched.
        List<ScreenSetting> screens = new List<ScreenSetting>(m_screenSettings);
        screens.Sort((x, y) =>
        {
            return x.aspect.CompareTo(y.aspect);
        });

        for (int i = 0, imax = screens.Count; i < imax; i++)
        {
            ScreenSetting setting = screens[i];
            // The first setting wider than the screen decides the height. If the screen is at
            // least as wide as every setting, nothing matches and manualHeight keeps its previous
            // value.
            if (aspect < setting.aspect)
            {
                if (i != 0)
                {
                    ScreenSetting lastScreen = screens[i - 1];
                    // For example, 1024×768 (aspect 1.33) and 1280×720 (aspect 1.78) with a 1.5
                    // screen give t = 0.167/0.444 = 0.375. The height is then lerp(768, 720,
                    // 0.375) = 750.
                    float height = Mathf.Lerp(lastScreen.height, setting.height, (aspect - lastScreen.aspect) / (setting.aspect - lastScreen.aspect));
                    root.manualHeight = Mathf.RoundToInt(height);
                    break;
                }
                else
                {
                    // A screen narrower than the narrowest setting takes that setting's height
                    // unchanged.
                    float height = setting.height;
                    root.manualHeight = Mathf.RoundToInt(height);
                    break;
                }
            }
        }
    }

    private Vector2 GetGameSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
