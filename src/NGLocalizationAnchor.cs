/*
 * Keeps a per-language copy of the UIAnchor padding. Saving records the anchor's current padding
 * under a language code, and loading writes the stored padding back only when that language has an
 * entry. Both run after the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game;

public class NGLocalizationAnchor : NGLocalizationWidget {

    /// <summary>
    /// マーカー
    /// </summary>
    [ComponentDependent]
    public UIAnchor anchor;

    [System.Serializable]
    public class AnchorData {
        public int language;
        public Vector2 padding;
    }

    public List<AnchorData> spriteDatas;

    public override void SaveLocalizationInfo(int language) {
        base.SaveLocalizationInfo(language);

        // Finds or creates one entry per language, so saving the same language again overwrites it
        // instead of adding a duplicate.
        AnchorData data = spriteDatas.Find((sp) => { return sp.language == language; });
        if (data == null) {
            data = new AnchorData();
            data.language = language;
            spriteDatas.Add(data);
        }
        data.padding = anchor.padding;

    }

    public override void LoadLocalizationInfo(int language) {
        base.LoadLocalizationInfo(language);

        AnchorData data = spriteDatas.Find((sp) => { return sp.language == language; });
        if (data != null) {
            anchor.padding = data.padding;
        }
    }



}
