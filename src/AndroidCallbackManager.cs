/*
 * Keeps a static table from string IDs to one-argument callbacks and dispatches text sent to
 * OnCallback, which must have the form "id:body". AddCallback stores or replaces the callback for
 * an ID. OnCallback runs the matching callback with the body and then removes the entry, so each
 * registration fires at most once. Awake destroys any second instance, then renames the surviving
 * object and keeps it alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Android回调管理器 - 接受各种原生的Activity回调
/// </summary>
public class AndroidCallbackManager : Singleton<AndroidCallbackManager>
{
    static Dictionary<string, System.Action<string>> mCallbackList = new Dictionary<string, System.Action<string>>();

    /// <summary>
    /// 添加一个新的回调
    /// </summary>
    /// <param name="id">唯一ID，用于区分回调</param>
    /// <param name="callback">回调方法</param>
    public static void AddCallback(string id, System.Action<string> callback)
    {
        var manager = AndroidCallbackManager.IN;

        // An ID that is already present is overwritten, so registering twice keeps only the latest
        // callback.
        if (mCallbackList.ContainsKey(id))
        {
            mCallbackList[id] = callback;
        }
        else
        {
            mCallbackList.Add(id, callback);
        }
    }

    void Awake()
    {
        if (AndroidCallbackManager.IN != null && AndroidCallbackManager.IN != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        this.name = "_Android_Callback_Manager";
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    // Java回调
    private void OnCallback(string message)
    {
        // The message is split at its first colon: "7:ok:1" gives id "7" and body "ok:1", so the
        // body may itself contain colons.
        int token = message.IndexOf(':');
        string id = message.Substring(0, token);
        string body = message.Substring(token + 1, message.Length - token - 1);

        Debug.Log(string.Format("Callback Receive ID:{0} Message:{1}", id, body));

        if (mCallbackList.ContainsKey(id))
        {
            System.Action<string> callback = mCallbackList[id];

            if (callback != null)
                callback(body);
            else
                Debug.LogWarning(string.Format("Id:{0} 回调函数为Null", id));

            // The entry is removed even when its callback was null, so a later message with the
            // same ID only logs a warning.
            mCallbackList.Remove(id);
        }
        else
        {
            Debug.LogWarning("不存在回调 " + id);
        }
    }
}
