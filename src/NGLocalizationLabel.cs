/*
 * Stores label layout per language: word spacing, line spacing and line width. When enabled, it
 * also replaces the label text with the string under group and objectName in the shared
 * localization data. Save and load mirror each other field by field. Loading leaves the label
 * unchanged for a language with no entry.
 */
using Com.Data.Database;
using UnityEngine;
using System.Collections.Generic;

public class NGLocalizationLabel : NGLocalizationWidget {

    public string group;
    public string objectName;

    [System.Serializable]
    public class LabelInfo
    {
        public int language;
        public int wordSpacing;
        public int lineSpacing;
        public int maxWidth;
    }

    public List<LabelInfo> labelInfo;

    public bool isAutoUpdateContext = true;

    public override void UpdateLocalization() {

        UILabel label = widget as UILabel;

        // When false, only layout and transform are applied, so text set elsewhere is kept.
        if(isAutoUpdateContext) {
            label.text = localizationObject[group][objectName].stringValue;
        }
        // Runs after the text is set; it loads this class's spacing for the active language and
        // applies any matching transform entry.
        base.UpdateLocalization();
    }

    public override void SaveLocalizationInfo(int language)
    {
        base.SaveLocalizationInfo(language);

        LabelInfo info = labelInfo.Find(sp => sp.language == language);
        if (info == null)
        {
            info = new LabelInfo();
            info.language = language;
            labelInfo.Add(info);
        }

        UILabel label = widget as UILabel;
        info.wordSpacing = label.wordSpacing;
        info.lineSpacing = label.lineSpacing;
        info.maxWidth = label.lineWidth;
    }

    public override void LoadLocalizationInfo(int language)
    {
        base.LoadLocalizationInfo(language);
        LabelInfo info = labelInfo.Find(sp => sp.language == language);
        if (info != null)
        {
            UILabel label = widget as UILabel;
            label.wordSpacing = info.wordSpacing;
            label.lineSpacing = info.lineSpacing;
            label.lineWidth = info.maxWidth;
        }
    }

}
