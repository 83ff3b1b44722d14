/*
 * Base for components that adapt an NGUI widget to the active localization language. Each instance
 * joins a static list on Awake and leaves it on OnDestroy, so UpdateAllLocalizationWidget can
 * reapply localization to every listed one. UpdateLocalization loads subclass data for the active
 * language, then applies the first transform entry whose language matches. The localization data
 * is fetched lazily and cached statically until Refresh clears it.
 */
using Com.Data.Database;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NGLocalizationUtility))]
public class NGLocalizationWidget : MonoBehaviour {

    static List<NGLocalizationWidget> m_widgets = new List<NGLocalizationWidget>();

    protected static DLGroup m_LocalizationObject;
    public static void Refresh()
    {
        // The next access rereads from DataLibrary; widgets show no change until they update
        // again.
        m_LocalizationObject = null;
    }
    protected static DLGroup localizationObject {
        get {
            if (m_LocalizationObject == null) {
                m_LocalizationObject = DataLibrary.IN.file["本地化"];
            }
            return m_LocalizationObject;
        }
    }

    /// <summary>
    /// ウィジェット
    /// </summary>
    protected UIWidget m_widget;
    public UIWidget widget {
        get {
            if (m_widget == null) {
                m_widget = GetComponent<UIWidget>();
            }
            return m_widget;
        }
    }

    public static void UpdateAllLocalizationWidget() {
        for(int i = 0; i < m_widgets.Count; ++i) {
            NGLocalizationWidget widget = m_widgets[i];
            // Unity's bool check skips destroyed objects that are still listed.
            if (widget) {
                widget.UpdateLocalization();
            }
        }
    }

    [Serializable]
    public class TransformData {
        public int language;
        public Vector3 localPosition;
        public Vector3 localScale;

        /// <summary>
        /// Scale defaults to one so a new entry does not shrink the widget to zero size.
        /// </summary>
        public TransformData() {
            localScale = new Vector3(1, 1, 1);
        }
    }
    public List<TransformData> transformDatas;


    void Awake() {
        if (m_widgets.Contains(this) == false) {
            m_widgets.Add(this);
        }
        // Runs immediately, so each widget takes on the active language as soon as it wakes.
        this.UpdateLocalization();
    }

    void OnDestroy() {
        if (m_widgets.Contains(this)) {
            m_widgets.Remove(this);
        }
    }

    public virtual void SaveLocalizationInfo(int language) { 
    }

    public virtual void LoadLocalizationInfo(int language) {
    }
    public virtual void UpdateLocalization() {
        //※※アクティブな言語データを所有する
        int activeLangage = Com.Data.Database.DataLibrary.activeLocalizationLanguage;

        LoadLocalizationInfo(activeLangage);

        for (int i = 0, max = transformDatas.Count; i < max; ++i) {
            TransformData data = transformDatas[i];
            if(data.language == activeLangage) {
                widget.cachedTransform.localPosition = data.localPosition;
                widget.cachedTransform.localScale = data.localScale;
                break;
            }
        }
    }

}
