/*
 * Lists, with immediate-mode GUI, the objects of the group that InitOnEnter set, so InitOnEnter
 * must come before the first Draw. Draw is called every frame and rebuilds the whole screen each
 * time. The Del toggle switches row clicks between opening an object in the object view and
 * removing it. Adding or removing an object saves the data library at once. The mode and the
 * scroll position are kept in fields between frames.
 */
using UnityEngine;

namespace Com.Data.Database
{
    /// <summary>
    /// 组视图: lists the objects of one group; a click opens an object in the object view, and in
    /// delete mode a click removes it.
    /// </summary>
    public class DLGroupView : DBView
    {
        enum Mode
        {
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
        /// 当前选中的组
        /// </summary>
        DLGroup mGroup;

        public DLGroupView(DataLibrary lib)
            : base(lib)
        {
        }

        /// <summary>
        /// Must be called before Draw, which reads the group.
        /// </summary>
        public void InitOnEnter(DLGroup group)
        {
            mGroup = group;
        }

        public override void Enter()
        {
            base.Enter();
            // The list starts at the top each time the view is entered again.
            mScroll = Vector2.zero;
        }

        public override void Draw()
        {
            base.Draw();
            Rect window = new Rect(0, 0, Screen.width, Screen.height);
            float Ypos = VSize(80);
            GUI.Label(new Rect(0, 0, window.width, Ypos), "Group View:" + mGroup.name);

            Rect modeTogRect = new Rect(HSize(20), Ypos, HSize(140), VSize(100));
            // The toggle is read again every frame, so mMode always follows what the toggle shows.
            if (GUI.Toggle(modeTogRect, (mMode == Mode.Del), "Del"))
            {
                mMode = Mode.Del;
            }
            else
            {
                mMode = Mode.Normal;
            }
            if (GUI.Button(new Rect(Screen.width - HSize(240), Ypos, HSize(100), VSize(100)), "+"))
            {
                // The new object is numbered by the count before it is added: a group of 3 objects
                // gets "New Object 3".
                mGroup.AddObject(new DLObject("New Object " + mGroup.count));
                m_dataLibrary.Save();
            }

            GUI.backgroundColor = Color.red;
            // Back to the file view.
            if (GUI.Button(new Rect(Screen.width - HSize(120), Ypos, HSize(100), VSize(100)), "∠"))
            {
                // This view exits before the file view enters, so only one of them draws.
                this.Exit();
                m_dataLibrary.fileView.Enter();
            }
            GUI.backgroundColor = Color.white;

            float vs = VSize(5);
            float startHeight = Ypos + VSize(120);
            float boxHeight = VSize(40);
            float hs = VSize(20);
            Rect outterRect = new Rect(0, startHeight + vs, window.width, window.height - startHeight);
            // The content is as tall as all the rows together: 5 objects take 5 * (VSize(40) +
            // VSize(20)).
            Rect innerRect = new Rect(0, startHeight, window.width - 20, mGroup.count * (boxHeight + hs));
            mScroll = GUI.BeginScrollView(outterRect, mScroll, innerRect);
            for (int i = 0; i < mGroup.count; i++)
            {
                DLObject obj = mGroup[i];
                float xsize = window.width;
                // When the rows are taller than the visible area, each row is made HSize(80)
                // narrower to leave room for the scroll bar.
                if (innerRect.height > outterRect.height)
                {
                    xsize -= HSize(80);
                }
                // Row i sits i row-steps below the top of the list, plus the small gap vs.
                Rect rowRect = new Rect(0, i * (boxHeight + hs) + vs + startHeight, xsize, boxHeight);
                switch (mMode)
                {
                    case Mode.Normal:
                        GUI.backgroundColor = Color.green;
                        if (GUI.Button(rowRect, obj.name))
                        {
                            this.Exit();
                            // The object view is given its object before it enters, since it reads
                            // that object.
                            m_dataLibrary.objectView.InitOnEnter(obj);
                            m_dataLibrary.objectView.Enter();
                        }
                        GUI.backgroundColor = Color.white;
                        break;
                    case Mode.Del:
                        if (GUI.Button(rowRect, obj.name))
                        {
                            // A click in delete mode removes the object right away, with no
                            // confirmation, and saves the library.
                            mGroup.RemoveObject(obj);
                            m_dataLibrary.Save();
                        }
                        break;
                }
            }
            GUI.EndScrollView();
        }
    }
}
