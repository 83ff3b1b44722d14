/*
 * Draws the top-level list of groups in the data file and edits it in place. A toolbar opens the
 * localization view, asks through the request view before reloading or backing up the file, or
 * adds a group. Each row can delete, open, rename or drag-reorder its group, and every change is
 * saved straight away. A drag spans several GUI events, so mIsDrag, mDragIndex and mDragTouchIndex
 * carry it from the mouse-down on a row's handle to the mouse-up that swaps two rows.
 */
using UnityEngine;
using Com.Data.Database;

namespace Com.Data.Database
{
    public class DLFileView : DBView
    {
        /// <summary>
        /// 文件编辑模式
        /// </summary>
        enum Mode
        {
            Normal,
            Rename,
            Del,
        }

        Mode mMode;
        Vector2 mScroll;

        /// <summary>
        /// 拖拽
        /// </summary>
        bool mIsDrag;
        /// <summary>
        /// 拖拽索引
        /// </summary>
        int mDragIndex;

        /// <summary>
        /// 拖拽目标
        /// </summary>
        int mDragTouchIndex;

        public DLFileView(DataLibrary lib)
            : base(lib)
        {
        }

        public override void Enter()
        {
            base.Enter();
            // Entering always starts with no drag in progress and the list scrolled to the top.
            mIsDrag = false;
            mScroll = Vector2.zero;
        }

        public override void Draw()
        {
            base.Draw();
            #region 绘制
            DLFile m_source = m_dataLibrary.file;
            // One area covers the whole screen, with the box style as its background.
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height), GUI.skin.box);//背景
            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            GUILayout.Label(string.Empty, GUILayout.MaxWidth(2000));
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("本地化", Option(60, 30)))
            {
                // This view stays enabled; the owner draws the localization view in its place
                // while that one is enabled.
                m_dataLibrary.localizationView.Enter();
                Use();
                return;
            }
            if (GUILayout.Button("重新载入", Option(60, 30)))
            {
                // Reloading waits for confirmation; the empty second callback makes cancel do
                // nothing.
                m_dataLibrary.requestView.InitBeforeEnter("是否重新读取数据文件?", delegate ()
                {
                    Load();
                }, delegate ()
                {
                });
                Use();
                return;
            }
            if (GUILayout.Button("备份数据", Option(60, 30)))
            {
                m_dataLibrary.requestView.InitBeforeEnter("是否备份数据文件?", delegate ()
                {
                    m_dataLibrary.Backup();
                }, delegate ()
                {
                });
                Use();
                return;
            }
            if (GUILayout.Button("+", Option(60, 30)))
            {
                // The new group is written to disk at once.
                m_source.NewSection();
                Save();
                Use();
                return;
            }
            GUILayout.EndHorizontal();

            mScroll = GUILayout.BeginScrollView(mScroll);
            {
                {
                    for (int i = 0; i < m_source.count; i++)
                    {
                        DLGroup group = m_source[i];
                        GUILayout.BeginHorizontal();

                        GUI.backgroundColor = Color.red;
                        if (GUILayout.Button("删除", GUILayout.Width(40)))
                        {
                            m_dataLibrary.requestView.InitBeforeEnter("是否删除集合:" + group.name + "?", delegate ()
                            {
                                // The return right after the button leaves i at this row's index
                                // when the confirm callback runs later.
                                m_source.RemoveAt(i);
                                Save();
                            }, delegate ()
                            {
                            });
                            Use();
                            return;
                        }

                        GUI.backgroundColor = Color.cyan;
                        if (GUILayout.Button("编辑", GUILayout.Width(40)))
                        {
                            // Leaving this view and entering the group view hands the screen over
                            // to the chosen group.
                            Exit();
                            m_dataLibrary.groupView.InitOnEnter(group);
                            m_dataLibrary.groupView.Enter();
                            Use();
                            return;
                        }
                        GUI.backgroundColor = Color.white;

                        if (mIsDrag && mDragIndex == i)
                        {
                            GUI.color = Color.yellow;
                        }
                        else
                        {
                            GUI.color = Color.white;

                        }
                        // Any edit to the name is stored and saved on the same event, so the file
                        // is rewritten on every changed keystroke.
                        string str = GUILayout.TextField(group.name, GUILayout.MaxWidth(1000));
                        if (str != group.name)
                        {
                            group.name = str;
                            Use();
                            Save();
                            return;
                        }
                        GUI.color = Color.white;
                        Rect last = GUILayoutUtility.GetLastRect();
                        // Widened to the screen, so hovering anywhere along the row counts as a
                        // drop target.
                        last.width = Screen.width;

                        //拖拽掠过标记
                        bool isContains = last.Contains(Event.current.mousePosition);
                        if (mIsDrag && isContains)
                        {
                            GUI.color = new Color32(255, 0, 255, 60);
                            GUI.Box(last, string.Empty);
                            GUI.color = Color.white;
                            // While a drag is in progress, the hovered row becomes the drop
                            // target.
                            mDragTouchIndex = i;
                        }
                        else if (mDragTouchIndex == i)
                        {
                            // Leaving the row clears the target, so a release outside every row
                            // swaps nothing.
                            mDragTouchIndex = -1;
                        }

                        GUILayout.FlexibleSpace();

                        GUI.backgroundColor = Color.green;
                        // The green box is the drag handle; only a mouse-down on it starts a drag.
                        GUILayout.Box(string.Empty, GUI.skin.textField, GUILayout.Width(30));
                        last = GUILayoutUtility.GetLastRect();
                        isContains = last.Contains(Event.current.mousePosition);
                        if (
                            !mIsDrag
                            && Event.current.type == EventType.MouseDown
                            && isContains
                            )
                        {
                            mIsDrag = true;
                            mDragIndex = i;
                            mDragTouchIndex = -1;
                            // Clearing keyboard focus keeps the name field from holding focus
                            // during the drag.
                            GUI.FocusControl(string.Empty);
                        }


                        GUILayout.EndHorizontal();
                    }
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            //拖拽判定
            if (Event.current.type == EventType.MouseUp)
            {
                if (mIsDrag && mDragIndex != -1
                    && mDragTouchIndex != -1
                    && mDragIndex != mDragTouchIndex
                    )
                {
                    // Rows are swapped, not moved: dragging row 0 onto row 2 exchanges those two
                    // and leaves row 1 in place.
                    DLGroup tmp = m_source.groupData[mDragIndex];
                    m_source.groupData[mDragIndex] = m_source.groupData[mDragTouchIndex];
                    m_source.groupData[mDragTouchIndex] = tmp;
                    Save();
                    Use();
                    mIsDrag = false;
                }
                else
                {
                    // A release on the dragged row itself, or with no target, just ends the drag.
                    mIsDrag = false;
                }
            }

            if (Event.current.type == EventType.Ignore)
            {
                // An Ignore event also ends the drag.
                mIsDrag = false;
            }
            #endregion
        }
    }
}
