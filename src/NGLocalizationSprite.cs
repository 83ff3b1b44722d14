/*
 * Remembers which sprite name a UISprite shows for each language. Saving writes the current name
 * into a find-or-create entry, and loading restores it only if that language was saved before.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGLocalizationSprite : NGLocalizationWidget {

    [System.Serializable]
    public class SpriteData {
        public int language;
        public string spriteName;
    }

    public List<SpriteData> spriteDatas;

    public override void SaveLocalizationInfo(int language) {
        base.SaveLocalizationInfo(language);

        SpriteData data = spriteDatas.Find((sp) => { return sp.language == language; });
        if (data == null) {
            data = new SpriteData();
            data.language = language;
            spriteDatas.Add(data);
        }
        // The attached widget must be a UISprite for this access to work.
        data.spriteName = (widget as UISprite).spriteName;
 
    }

    public override void LoadLocalizationInfo(int language) {
        base.LoadLocalizationInfo(language);

        SpriteData data = spriteDatas.Find((sp) => { return sp.language == language; });
        if (data != null) {
            (widget as UISprite).spriteName = data.spriteName;
        }
    }



}
