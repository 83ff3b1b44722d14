/*
 * Draws a Unity immediate-mode GUI screen for editing the parameter list of one DLObject, rebuilt
 * on every Draw call. InitOnEnter stores the object, Enter resets scroll and selection, then Draw
 * renders a Del toggle, an add button, a back button and one scrollable row per parameter. Each
 * add or delete saves the owning DataLibrary at once; the back button exits this view and enters
 * the library's group view.
 */
using UnityEngine;
namespace Com.Data.Database {
    /// <summary>
    /// 描述Object的类
    /// </summary>
    public class DLObjectView : DBView {
        /// <summary>
        /// Normal shows name and value buttons per row; Del turns each row into a single button
        /// that removes that parameter.
        /// </summary>
        enum Mode {
            Normal,
            Del
        }

        /// <summary>
        /// 显示模式
        /// </summary>
        Mode mMode;

        /// <summary>
        /// 滚动条
        /// </summary>
        Vector2 mScroll;

        /// <summary>
        /// 选择的索引
        /// </summary>
        int mSelectIndex;

        /// <summary>
        /// 当前选中的Section
        /// </summary>
        DLObject mObject;

        public DLObjectView(DataLibrary lib):base(lib) { }

        /// <summary>
        /// Must run before Draw, which reads mObject.count and indexes mObject without a null
        /// check.
        /// </summary>
        public void InitOnEnter(DLObject section) {
            mObject = section;
        }

        public override void Enter() {
            base.Enter();
            mScroll = Vector2.zero;
            mSelectIndex = 0;
        }

        public override void Draw() {
            base.Draw();
            Rect window = new Rect(0, 0, Screen.width, Screen.height);
            float Ypos = VSize(80);
            GUI.Label(new Rect(0, 0, window.width, Ypos), "Object View");
            #region view options
            //option1 mode

            Rect modeTogRect = new Rect(HSize(20), Ypos, HSize(140), VSize(100));
            // GUI.Toggle returns the new checked state, so each click flips between Del and
            // Normal.
            if (mMode == Mode.Normal || mMode == Mode.Del) {
                if (GUI.Toggle(modeTogRect, (mMode == Mode.Del), "Del")) {
                    mMode = Mode.Del;
                } else {
                    mMode = Mode.Normal;
                }
            }
            if (GUI.Button(new Rect(Screen.width - HSize(240),Ypos, HSize(100), VSize(100)), "+")) {
                // Resets the selection when the first parameter is added to an empty list.
                if (mObject.count==0) {
                    mSelectIndex = 0;
                }
                // The name uses the count before the add, so with 3 parameters the new one is "New
                // Object 3"; names can repeat after deletions.
                mObject.Add(new DLParam("New Object " + mObject.count));
                m_dataLibrary.Save();
            }

            GUI.backgroundColor = Color.red;
            if (GUI.Button(new Rect(Screen.width - HSize(120), Ypos, HSize(100), VSize(100)), "∠")) {
                this.Exit();
                m_dataLibrary.objectView.Exit();
                m_dataLibrary.groupView.Enter();
            }
            GUI.backgroundColor = Color.white;
            #endregion
            #region obj list
            float vs = VSize(5);
            float startHeight = Ypos + VSize(120);
            float boxHeight = VSize(40);
            float hs = VSize(20);
            Rect outterRect = new Rect(0, startHeight + vs, window.width, window.height - startHeight);
            // Content height is one row pitch per parameter, e.g. 4 parameters give 4 * (VSize(40)
            // + VSize(20)) = VSize(240).
            Rect innerRect = new Rect(0, startHeight, window.width - 20, mObject.count * (boxHeight + hs));
            mScroll = GUI.BeginScrollView(outterRect, mScroll, innerRect);
            for (int i = 0; i < mObject.count; i++) {
                DLParam param = mObject[i];
                float xpos = 0;
                // Row i starts i pitches below startHeight plus a VSize(5) gap, e.g. row 2 at
                // startHeight + VSize(120) + VSize(5).
                float ypos0 = i * (boxHeight + hs) + vs + startHeight;
                float xsize = window.width;
                float ysize = boxHeight;
                // When the content is taller than the viewport, rows are narrowed by HSize(80).
                if (innerRect.height>outterRect.height) {
                    xsize -= HSize(80);
                }
                switch (mMode) {
                    case Mode.Normal:
                        GUI.backgroundColor = Color.green;
                        Rect groupStartRect = new Rect(xpos, ypos0, VSize(200), ysize);
                        if (GUI.Button(groupStartRect, param.name)) {

                        }
                        GUI.backgroundColor = Color.gray;
                        // Buttons are laid left to right, each starting VSize(2) after the
                        // previous one ends; the third fills the rest of xsize.
                        groupStartRect.x = groupStartRect.xMax + VSize(2);
                        groupStartRect.width = VSize(80);
                        if (GUI.Button(groupStartRect, string.Empty)) {

                        }
                        GUI.backgroundColor = Color.white;
                        groupStartRect.x = groupStartRect.xMax + VSize(2);
                        groupStartRect.width = xsize - groupStartRect.x;
                        if (GUI.Button(groupStartRect, param.stringValue)) {
                        }
                        break;
                    case Mode.Del:
                        Rect delRect = new Rect(xpos, ypos0, xsize, ysize);
                        if (GUI.Button(delRect, param.name + "  " + param.stringValue)) {
                            // A click deletes this parameter and saves the library immediately.
                            mObject.Remove(param);
                            m_dataLibrary.Save();
                        }
                        break;
                }
            }
            GUI.EndScrollView();
            #endregion
        }
    }
}
