/*
 * Edits the language list held in the data library setting, redrawing it every frame with
 * GUILayout. A new language is added with a numbered name, each row can make its language the
 * active one, and a rename is written straight into the setting. Adding, renaming and leaving all
 * end the Draw call early.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.Data.Database
{
    /// <summary>
    /// 多语言界面: lists the languages of the data library setting; a language can be renamed,
    /// made the active one or added.
    /// </summary>
    public class DLLocalizationView : DBView
    {
        Vector2 mScroll;

        public DLLocalizationView(DataLibrary lib)
            : base(lib)
        {
        }

        public override void Enter()
        {
            base.Enter();
            // Each time the view is entered, the list starts again at the top.
            mScroll = Vector2.zero;
        }

        public override void Draw()
        {
            base.Draw();
            List<DLLocalization> localizations = m_dataLibrary.setting.localizations;
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height), GUI.skin.box);
            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            GUILayout.Label("本地化", GUILayout.MaxWidth(2000));
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("+", Option(60, 30)))
            {
                // The name is numbered by the count before the add: with 2 languages the new one
                // is "New Language 2".
                localizations.Add(new DLLocalization() { name = "New Language " + localizations.Count });
                Save();
                Use();
                // Draw returns here, so the list is not drawn this frame and shows the new entry
                // on the next one.
                return;
            }
            GUI.backgroundColor = Color.red;
            // Back to the views underneath.
            if (GUILayout.Button("∠", Option(60, 30)))
            {
                GUI.backgroundColor = Color.white;
                Exit();
                Use();
                return;
            }
            GUI.backgroundColor = Color.white;
            GUILayout.EndHorizontal();

            mScroll = GUILayout.BeginScrollView(mScroll);
            for (int i = 0; i < localizations.Count; i++)
            {
                DLLocalization localization = localizations[i];
                GUILayout.BeginHorizontal();
                // The active language is marked; a click on another one makes it active.
                GUI.backgroundColor = (i == DataLibrary.activeLocalizationLanguage) ? Color.green : Color.white;
                if (GUILayout.Button("使用", GUILayout.Width(40)))
                {
                    // The language is chosen by its index in the list.
                    m_dataLibrary.UpdateLocallization(i);
                }
                GUI.backgroundColor = Color.white;
                string str = GUILayout.TextField(localization.name, GUILayout.MaxWidth(1000));
                // Each change to the text field renames the language and saves it, so every
                // keystroke causes a save.
                if (str != localization.name)
                {
                    localization.name = str;
                    Use();
                    Save();
                    return;
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }
}
