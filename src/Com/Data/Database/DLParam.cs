/*
 * Holds one named parameter whose value is text, kept in a string array with one slot per
 * language. With localization off only slot 0 is used. With it on, reads and writes go to the slot
 * of DataLibrary.activeLocalizationLanguage, and the array grows as needed. The typed getters
 * parse that text, with arrays written as underscore-separated values, and the Write overloads
 * turn numbers back into text, so every typed view goes through stringValue.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;
using O = System.Object;

namespace Com.Data.Database
{
    /// <summary>
    /// 数据库参数
    /// </summary>
    [Serializable]
    public class DLParam
    {
        [SerializeField]
        bool m_isLocalizationEnable;//多语言状态
        [SerializeField]
        string mName;//参数名称
        [SerializeField]
        string[] m_context;//值

        #region 构造函数
        public DLParam()
        {
            mName = "New Parameter";
            // With localization off, this creates a one-slot value array holding an empty string.
            stringValue = string.Empty;
        }

        public DLParam(string name)
        {
            this.name = name;
            stringValue = string.Empty;
        }
        #endregion

        #region 数据流

        /// <summary>
        /// 本地化属性，true是当前语言读取
        /// </summary>
        public bool isLocalization
        {
            get { return m_isLocalizationEnable; }
            set { m_isLocalizationEnable = value; }
        }
        /// <summary>
        /// 支持读取当前语言效果，确认读取是本地化读取
        /// </summary>
        public int intValue
        {
            // An empty value reads as zero, like floatValue.
            get { return string.IsNullOrEmpty(stringValue) ? 0 : int.Parse(stringValue); }
        }

        /// <summary>
        /// 支持读取当前语言效果，确认读取是本地化读取
        /// </summary>
        public float floatValue
        {
            get
            {
                // An empty value reads as zero here, as in intValue.
                if (string.IsNullOrEmpty(stringValue))
                {
                    return 0;
                }
                else
                {
                    return ParseFloat(stringValue);
                }
            }
        }

        /// <summary>
        /// 数组型数据
        /// </summary>
        public int[] intArrValue
        {
            get
            {
                // Empty entries are dropped, so "3__5_" gives 3 and 5 and an empty value gives an
                // empty array; any other non-integer entry makes int.Parse throw.
                string[] tmp = stringValue.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                int[] val = new int[tmp.Length];
                for (int i = 0, max = val.Length; i < max; i++)
                {
                    val[i] = int.Parse(tmp[i]);
                }
                return val;
            }
        }

        /// <summary>
        /// 数组型数据
        /// </summary>
        public float[] floatArrValue
        {
            get
            {
                string[] tmp = stringValue.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                float[] val = new float[tmp.Length];
                for (int i = 0, max = val.Length; i < max; i++)
                {
                    // Each entry goes through the same invariant-then-culture parse as floatValue.
                    val[i] = ParseFloat(tmp[i]);
                }
                return val;
            }
        }

        /// <summary>
        /// 支持多语言读取的字符串，等效于value
        /// </summary>
        public string stringValue
        {
            get
            {
                if (!isLocalization)//不是多语言状态下获取文本
                {
                    if (context == null)
                    {
                        // A missing array is replaced by one empty slot before slot 0 is read.
                        context = new string[] { string.Empty };
                    }
                    return context[0];
                }
                else//是多语言状态下返回本语言文本
                {
                    int index = DataLibrary.activeLocalizationLanguage;
                    // Reading grows the array: with language index 2 and one slot, it becomes
                    // three slots, and the two new ones are empty.
                    AllocContext(index + 1);
                    return this.context[index];
                }
            }
            set
            {
                if (!isLocalization)
                {
                    if (context == null)
                    {
                        context = new string[] { string.Empty };
                    }
                    context[0] = value;
                }
                else
                {
                    int index = DataLibrary.activeLocalizationLanguage;
                    // Writing to a language beyond the array also grows it first, so earlier slots
                    // keep their text.
                    AllocContext(index + 1);
                    this.context[index] = value;
                }
            }
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public void AllocContext(int size)
        {
            // The array only grows; a size at or below the current length leaves it untouched.
            if (context == null || context.Length < size)
            {
                string[] newContext = new string[size];

                for (int i = 0, max = newContext.Length; i < max; i++)
                {
                    if (context != null && i < context.Length)
                    {
                        newContext[i] = context[i];
                    }
                    else
                    {
                        // New slots get an empty string rather than null.
                        newContext[i] = string.Empty;
                    }
                }
                context = newContext;
            }
        }
        #endregion

        /// <summary>
        /// 各语言的值
        /// </summary>
        public string[] context { get { return m_context; } set { m_context = value; } }

        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="val"></param>
        public void Write(float val)
        {
            // Uses the invariant number format, so the text parses back under any culture.
            stringValue = val.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads invariant text first, then text in the current culture's format.
        /// </summary>
        private static float ParseFloat(string text)
        {
            float val;
            // Trying invariant first reads "1.5" the same way on every machine. The fallback
            // accepts text in the local format, such as a comma decimal, and throws if neither
            // parse works.
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            {
                return val;
            }
            return float.Parse(text);
        }

        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="val"></param>
        public void Write(int val)
        {
            stringValue = val.ToString();
        }

        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="val"></param>
        public void Write(string val)
        {
            stringValue = val;
        }

        public override string ToString()
        {
            return stringValue;
        }

        /// <summary>
        /// 从一个数组型的数据取值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public float GetFloatValue(int index)
        {
            float[] val = floatArrValue;
            // Out-of-range indexes are clamped: for "1.5_2", index 7 returns 2 and index -3
            // returns 1.5. On an empty value the array is empty and the lookup throws.
            index = Mathf.Clamp(index, 0, val.Length - 1);
            return val[index];
        }

        /// <summary>
        /// 从一个数组型的数据取值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int GetIntValue(int index)
        {
            int[] val = intArrValue;
            // Applies the same clamping to the integer array as GetFloatValue.
            index = Mathf.Clamp(index, 0, val.Length - 1);
            return val[index];
        }

        /// <summary>
        /// 清理多语言文本
        /// </summary>
        public void ClearLocalization()
        {
            isLocalization = false;
            // Only slot 0 survives, so the plain value becomes the first language's text.
            if (m_context.Length >= 2)
                m_context = new string[] { m_context[0] };
        }
        /// <summary>
        /// 复制到目标参数
        /// </summary>
        public void CopyTo(DLParam param)
        {
            // The target gets the localization flag, the name and a fresh copy of the value array.
            param.m_isLocalizationEnable = m_isLocalizationEnable;
            param.mName = mName;
            param.m_context = new string[m_context.Length];
            Array.Copy(m_context, param.m_context, m_context.Length);
        }
    }
}
