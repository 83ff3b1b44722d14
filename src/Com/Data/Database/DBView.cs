/*
 * Base for the editor's screen-sized views. It holds the shared data library and an enabled flag
 * that Enter and Exit toggle. Subclasses call its helpers from Draw to scale sizes, build layout
 * options, consume events, and save or reload through the library.
 */
using UnityEngine;


namespace Com.Data.Database
{
    /// <summary>
    /// 数据库视图基类
    /// </summary>
    public class DBView
    {
        protected DataLibrary m_dataLibrary;//数据仓库引用
        protected bool mIsEnable;
        /// <summary>
        /// 使用之前需要赋予一个Source
        /// </summary>
        /// <param name="lib"></param>
        public DBView(DataLibrary lib)
        {
            m_dataLibrary = lib;
            // Views start disabled; the owner decides which ones to draw by checking isEnable.
            mIsEnable = false;
        }

        public bool isEnable { get { return mIsEnable; } }

        /// <summary>
        /// 进入
        /// </summary>
        public virtual void Enter()
        {
            mIsEnable = true;
        }

        /// <summary>
        /// 退出
        /// </summary>
        public virtual void Exit()
        {
            mIsEnable = false;
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public virtual void Draw()
        {

        }

        #region 尺寸缩放
        protected float HSize(float pixelX)
        {
            // Scales from a 768-pixel reference width: 384 on a 1536-pixel-wide screen gives 768.
            return pixelX / 768.0f * Screen.width;
        }

        protected float VSize(float pixelY)
        {
            // Same scaling, against a 1024-pixel reference height.
            return pixelY / 1024.0f * Screen.height;
        }

        protected Vector2 Size(float pixelX, float pixelY)
        {
            return new Vector2(HSize(pixelX), VSize(pixelY));
        }
        #endregion

        #region GUI Layout
        protected GUILayoutOption[] Option(float width, float height)
        {
            return new GUILayoutOption[] { GUILayout.Width(width), GUILayout.Height(height) };
        }

        protected GUILayoutOption[] OptionX(float width)
        {
            return new GUILayoutOption[] { GUILayout.Width(width) };
        }
        protected GUILayoutOption[] OptionY(float height)
        {
            return new GUILayoutOption[] { GUILayout.Height(height) };
        }

        protected void Use()
        {
            // Marks the current GUI event as consumed, so later controls in this pass ignore it.
            Event.current.Use();
        }
        #endregion

        protected void Save()
        {
            m_dataLibrary.Save();
        }

        protected void Load()
        {
            m_dataLibrary.Load();
        }
    }
}
