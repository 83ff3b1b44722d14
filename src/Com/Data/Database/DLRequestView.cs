using System;
using UnityEngine;

namespace Com.Data.Database
{
    /// <summary>
    /// 请求弹出视图: asks a question over the whole screen and runs the confirm or the cancel
    /// call when the user answers.
    /// </summary>
    public class DLRequestView : DBView
    {
        string mMessage;
        Action mOnConfirm;
        Action mOnCancel;

        public DLRequestView(DataLibrary lib)
            : base(lib)
        {
        }

        /// <summary>
        /// Sets the question and its answers, then opens the popup.
        /// </summary>
        public void InitBeforeEnter(string message, Action onConfirm, Action onCancel)
        {
            mMessage = message;
            mOnConfirm = onConfirm;
            mOnCancel = onCancel;
            Enter();
        }

        public override void Draw()
        {
            base.Draw();
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height), GUI.skin.box);
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(mMessage);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // The popup closes before the answer runs, so the answer may open it again.
            if (GUILayout.Button("确定", Option(60, 30)))
            {
                Exit();
                mOnConfirm();
                Use();
                return;
            }
            if (GUILayout.Button("取消", Option(60, 30)))
            {
                Exit();
                mOnCancel();
                Use();
                return;
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.EndArea();
        }
    }
}
