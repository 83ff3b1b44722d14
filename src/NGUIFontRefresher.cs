/*
 * Makes dynamic fonts render the characters of every active label, either after RefreshText or on
 * every 60th frame. RequestFont has to be called repeatedly for either trigger to act. It gathers
 * each dynamic font's label text and marks those labels changed. It then asks each font to render
 * the gathered characters and clears the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public static class NGUIFontRefresher
{
    private static Dictionary<UIFont, StringBuilder> m_cacheData;
    private static bool m_refresh;

    public static void RefreshText()
    {
        m_refresh = true;
    }

    public static void RequestFont()
    {
        // Frames 0, 60, 120 and so on force a refresh even without RefreshText.
        if (Time.frameCount % 60 == 0)
        {
            m_refresh = true;
        }

        if (m_refresh)
        {
            if (m_cacheData == null)
            {
                m_cacheData = new Dictionary<UIFont, StringBuilder>();
            }

            UILabel[] labels = NGUITools.FindActive<UILabel>();
            for (int i = 0, imax = labels.Length; i < imax; i++)
            {
                UILabel label = labels[i];
                UIFont font = label.font;

                // font is read before any check, so every active label needs a font assigned.
                if (!string.IsNullOrEmpty(label.text) && font.isValid && font.isDynamic)
                {
                    if (!m_cacheData.ContainsKey(font))
                    {
                        m_cacheData.Add(font, new StringBuilder());
                    }
                    // Text from all labels sharing a font is concatenated, so each font gets a
                    // single RequestCharactersInTexture call.
                    m_cacheData[font].Append(label.text);

                    label.MarkAsChanged();
                }
            }

            foreach (KeyValuePair<UIFont, StringBuilder> it in m_cacheData)
            {
                UIFont font = it.Key;
                string text = it.Value.ToString();
                font.dynamicFont.RequestCharactersInTexture(text, font.dynamicFontSize, font.dynamicFontStyle);
            }

            // Clear keeps the dictionary for reuse but drops its builders, so text never carries
            // over into the next refresh.
            m_cacheData.Clear();

            m_refresh = false;
        }
    }
}
