using UnityEngine;
using Com.Data.Database;
using System.Collections.Generic;
using System;

/// <summary>
/// 数据库参数设置
/// </summary>
[Serializable]
public class DataLibrarySetting
{
    /// <summary>
    /// 本地化配置
    /// </summary>
    public List<DLLocalization> localizations = new List<DLLocalization>();
}
