/*
 * A named entry whose name can't be changed while isDefault is true; the static language index is
 * shared by all entries.
 */
using System;
using UnityEngine;

[Serializable]
public class DLLocalization
{
    public static int localizationLanguage { get; set; }

    [SerializeField]
    string m_name;

    public string name 
    {
        get { return m_name; }
        set {
            if (!isDefault)
            {
                m_name = value;
            }
        }
    }

    public bool isDefault
    {
        get; set;
    }
}
