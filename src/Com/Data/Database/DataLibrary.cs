/*
 * A scene singleton that holds a data file, saves it as UTF-8 XML under the streaming assets
 * folder, loads it back, and draws an editing GUI over it. Its constructor builds the views and
 * opens the file view. OnGUI then draws the confirmation popup or the localization view when
 * either is enabled, and otherwise the file, group and object views. The active language is a
 * static index shared with DLParam, which uses it to pick a value slot. With m_loadUpdated set,
 * Update watches the file's write time and reloads it after a one-second delay, raising
 * OnSourceChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Data.Database;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System;
using Code.Tool;


namespace Com.Data.Database
{
    /// <summary>
    /// 数据库,可以搭建一个Excel一样的数据处理GUI
    /// 可以方便数据生成
    /// 生成的数据档案是xml
    /// </summary>
    public class DataLibrary : MonoBehaviour
    {
        /// <summary>
        /// 当前语言环境
        /// </summary>
        public static int activeLocalizationLanguage;
        //单例
        protected static DataLibrary mInstacne;

        /// <summary>
        /// Raised with the loaded file after each reload in Update; without file watching it is
        /// raised once and then cleared.
        /// </summary>
        public event Action<DLFile> OnSourceChanged;

        public DataLibrary()
        {
            requestView = new DLRequestView(this);
            fileView = new DLFileView(this);
            groupView = new DLGroupView(this);
            objectView = new DLObjectView(this);
            localizationView = new DLLocalizationView(this);
            // The file view is the first screen shown.
            fileView.Enter();
        }

        #region 单例--POST
        public static DataLibrary IN
        {
            get
            {
                if (mInstacne == null)
                {
                    // An existing component in the scene is reused before a new GameObject is
                    // made.
                    mInstacne = FindObjectOfType(typeof(DataLibrary)) as DataLibrary;
                    if (mInstacne == null)
                    {
                        GameObject go = new GameObject("_" + typeof(DataLibrary).ToString());
                        mInstacne = go.AddComponent<DataLibrary>();
                    }
                }
                if (mInstacne != null)
                    mInstacne.InitOnCreate();
                return mInstacne;
            }
        }
        #endregion

        #region 视图
        /// <summary>
        /// 请求弹出视图
        /// </summary>
        public DLRequestView requestView;
        /// <summary>
        /// 文件视图
        /// </summary>
        public DLFileView fileView;
        /// <summary>
        /// 组视图
        /// </summary>
        public DLGroupView groupView;
        /// <summary>
        /// 集局视图
        /// </summary>
        public DLObjectView objectView;
        /// <summary>
        /// 多语言界面
        /// </summary>
        public DLLocalizationView localizationView;

        /// <summary>
        /// GUI皮肤
        /// </summary>
        [CallFunction("CopyDataFromFile", "CopyDataFromFile")]
        public GUISkin skin;
        /// <summary>
        /// 数据库文本
        /// </summary>
        [SerializeField, HideInInspector]
        DLFile m_file;
        /// <summary>
        /// 绘制GUI
        /// </summary>
        [SerializeField]
        bool m_drawGUI;

        /// <summary>
        /// 编辑模式生成数据库,编辑模式下数据库将保存至数据包中,增加场景数据将会被保存.
        /// </summary>
        [SerializeField]
        bool m_buildForEditor;

        /// <summary>
        /// 编辑模式创建初始化
        /// </summary>
        [SerializeField]
        bool m_loadInitOnCreate;

        /// <summary>
        /// 在游戏中检测文件该表且更新数据库
        /// </summary>
        [SerializeField]
        bool m_loadUpdated;

        #endregion
        #region MonoBehaviour API
        void Awake()
        {
            InitOnCreate();
        }


        bool m_isInit;
        protected void InitOnCreate()
        {
            if (m_isInit == false)
            {
                m_isInit = true;
                if (m_loadInitOnCreate)
                {
                    Debug.Log("DataLibray~Init On Create!");
                    Load();
                }
            }

        }
        System.DateTime mWriteTime;
        float mDelayLoadTime;
        bool mLoadComplete;
        public void Update()
        {
            if (m_loadUpdated)
            {
                if (File.Exists(path))
                {
                    FileInfo file = new FileInfo(path);

                    // A changed write time restarts the one-second wait, so the file is read only
                    // after its write time has stayed the same for that long.
                    if (mWriteTime != file.LastWriteTime)
                    {
                        mDelayLoadTime = 1;
                        mWriteTime = file.LastWriteTime;
                        mLoadComplete = false;
                    }

                    if (mLoadComplete == false)
                    {
                        if (mDelayLoadTime > 0)
                            mDelayLoadTime -= Time.deltaTime;

                        if (mDelayLoadTime <= 0)//延迟
                        {
                            try
                            {
                                Load();
                            }
                            catch (Exception err)
                            {
                                // A failed load is retried after another second, and mLoadComplete
                                // stays false.
                                mDelayLoadTime = 1;
                                Debug.Log("Load DataLibrary Data Error : " + err);
                                return;
                            }
                            if (OnSourceChanged != null)
                                OnSourceChanged(m_file);
                            mDelayLoadTime = 1;
                            mLoadComplete = true;
                            Debug.Log("Load DataLibrary Data Sucess!");
                        }
                    }
                }
            }
            else
            {
                if (OnSourceChanged != null)
                    OnSourceChanged(m_file);
                // Subscribers get the current file once and are then dropped.
                OnSourceChanged = null;
            }
        }

        public void OnGUI()
        {
            if (m_drawGUI)
            {
                if (skin != null)
                    GUI.skin = skin;

                // The confirmation popup takes precedence over every other view, and the
                // localization view over the rest.
                if (requestView.isEnable)
                {
                    requestView.Draw();
                }
                else if (localizationView.isEnable)
                {
                    localizationView.Draw();
                }
                else
                {
                    if (fileView.isEnable)
                    {
                        fileView.Draw();
                    }
                    if (groupView.isEnable)
                    {
                        groupView.Draw();
                    }
                    if (objectView.isEnable)
                    {
                        objectView.Draw();
                    }
                    GUI.Label(new Rect(0, 0, Screen.width, 20), "本地化语言:" + localization.name);
                    // F1 to F12 pick the language with the same index if it exists, so F3 selects
                    // index 2; only the lowest held key counts.
                    for (int i = 0; i < 12; i++)
                    {
                        if (Input.GetKey(KeyCode.F1 + i) && i < setting.localizations.Count)
                        {
                            UpdateLocallization(i);
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region 数据方法
        public DLFile source { get { return file; } }

        public DLFile file
        {
            get
            {
                if (m_file == null)
                {
                    // A missing file is loaded on first access; if loading still leaves nothing,
                    // an empty file is created and written.
                    Load();
                }
                if (m_file == null)
                {
                    m_file = new DLFile();
                    Save();
                }
                return m_file;
            }
            set
            {
                m_file = value;
            }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string path
        {
            get
            {
                // With m_buildForEditor set, the file goes to the project's StreamingAssets folder
                // through the data path; otherwise Application.streamingAssetsPath is used.
                if (m_buildForEditor)
                    return Application.dataPath + "/../Assets/StreamingAssets/defalut.xml";

                return Application.streamingAssetsPath + "/defalut.xml";
            }
        }

        /// <summary>
        /// 当前使用配置
        /// </summary>
        public DataLibrarySetting setting { get { return m_file.setting; } }

        public int languageCount
        {
            get
            {
                return setting.localizations.Count;
            }
        }

        public DLLocalization localization
        {
            get
            {
                // The upper bound is count - 1, so the index always names an existing language.
                activeLocalizationLanguage = Mathf.Clamp(activeLocalizationLanguage, 0, languageCount - 1);
                int index = activeLocalizationLanguage;
                // The index is only used when at least one language exists; with none, the clamp
                // bounds are 0 and -1.
                if (setting.localizations.Count > 0)
                    return setting.localizations[index];

                // With no languages configured, one default language is created and selected as
                // index 0.
                setting.localizations = new List<DLLocalization>() 
                { 
                    new DLLocalization () 
                    { 
                        name = "简体中文", isDefault = true
                    } 
                };
                UpdateLocallization(0);
                return setting.localizations[0];
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            Debug.Log("Save");
            // FileMode.Create replaces any existing file with the new content.
            FileStream fs = new FileStream(path, FileMode.Create);
            XmlSerializer xs = new XmlSerializer(typeof(DLFile));
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
            // Reading file here loads it first if none is held yet.
            xs.Serialize(sw, file);
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// 载入
        /// </summary>
        public void Load()
        {
            Debug.Log("Load");
            if (File.Exists(path) == false)
            {
                // With no file on disk, the held data, or a new empty file, is written first, so
                // LoadFile below has something to read. Setting m_file first keeps Save's read of
                // file from calling Load again.
                if (m_file == null)
                    m_file = new DLFile();
                Save();
            }
            this.file = LoadFile(path);
            // Reapplies the current language index, which also writes it to PlayerPrefs.
            UpdateLocallization(activeLocalizationLanguage);
        }
        #endregion

        #region 功能
        /// <summary>
        /// 保存数据文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static void SaveFile(DLFile file, string path)
        {
            FileStream fs = new FileStream(path, FileMode.Create);
            XmlSerializer xs = new XmlSerializer(typeof(DLFile));
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
            xs.Serialize(sw, file);
            sw.Close();
            fs.Close();
        }
        /// <summary>
        /// 取得数据文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static DLFile LoadFile(string path)
        {
            if (File.Exists(path) == false)
                return null;

            FileStream fs = new FileStream(path, FileMode.Open);
            XmlSerializer xs = new XmlSerializer(typeof(DLFile));
            StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // With no resolver, external resources referenced by the XML are not fetched.
            readerSettings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(sr, readerSettings);
            DLFile file = xs.Deserialize(reader) as DLFile;
            fs.Close();
            return file;
        }

        /// <summary>
        /// 更新语言
        /// </summary>
        /// <param name="localizationLanguage"></param>
        public void UpdateLocallization(int localizationLanguage)
        {
            // The index is stored under "AppLan" so it outlives the session.
            PlayerPrefs.SetInt("AppLan", localizationLanguage);
            PlayerPrefs.Save();
            activeLocalizationLanguage = localizationLanguage;
        }

        public void Backup()
        {
            // The backup sits beside the data file, with a year, day, hour, minute and second
            // stamp before ".xml". Overwrite is allowed, so a second backup in the same second
            // replaces the first.
            File.Copy(path, path.Replace(".xml", "[" + DateTime.Now.Year + "-" + DateTime.Now.Day + "-" + DateTime.Now.Hour + " " + DateTime.Now.Minute + "m" + DateTime.Now.Second + "s]" + ".xml"), true);
        }
        #endregion


        #region 静态方法

        /// <summary>
        /// 从路径寻找参数
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public DLParam FindParam(string path)
        {
            // readType counts the dots seen: 0 means the group name is being read, 1 the object
            // name, and later text is the parameter name.
            int readType = 0;
            string name = string.Empty;
            DLGroup group = null;
            DLObject obj = null;
            DLParam param = null;
            for (int i = 0, max = path.Length; i < max; i++)
            {
                char c = path[i];
                if (c == '.')
                {
                    if (readType == 0)
                    {
                        // For "A.B.C", the first dot looks up group "A" and the second looks up
                        // object "B" in it, leaving "C" as the parameter name.
                        group = file[name];
                    }
                    else if (readType == 1)
                    {
                        if (group == null)
                        {
                            // A missing group stops parsing and leaves obj null, so the path is
                            // rejected below.
                            break;
                        }
                        obj = group[name];
                    }

                    // Segments between the third dot and the last are dropped: in "A.B.X.C", X is
                    // discarded and C is looked up in B.
                    readType++;
                    name = string.Empty;
                    continue;
                }

                name += c;
            }

            if (obj != null)
            {
                param = obj[name];
                if (param == null)
                {
                    throw new System.NullReferenceException("无法解析路径:" + path);
                }
                return param;
            }
            // A path with fewer than two dots, or whose object lookup gave null, ends here.
            throw new System.NullReferenceException("无法解析路径:" + path);
        }
        #endregion
    }
}
