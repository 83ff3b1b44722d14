/*
 * Shows pooled message bars stacked in the static messageQueue. A send spawns a bar under the
 * HUD's message root, sets its localized text and calls Play, which joins the queue and snaps the
 * bar to x -200. Each frame a bar slides toward x 0 at the y given by its queue index, fading in
 * as it goes. A timed bar switches to FadeOut after its duration and slides back; Stop then leaves
 * the queue and returns the bar to the pool, and later bars move up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NRuntimeMessage : MonoBehaviour
{
    public enum MessageType
    {
        CameraShake,

        NoMana,
        CrystalLimit,
        BurningSoul,
        IcyTouch,
        Cursed,
        LosingMana,
        FalliingTown,
    }

    public const float DEFAULT_DURATION = 2f;
    /// <summary>
    /// Orders bars from top to bottom; messageStartY is the y of the first row.
    /// </summary>
    public static List<NRuntimeMessage> messageQueue = new List<NRuntimeMessage>();
    public static float messageStartY;

    public enum Flag
    {
        Update,
        FadeOut,
    }

    public GameObject cacheGameObject;
    public Transform cacheTransform;
    public UISprite background;
    public UILabel messageLabel;
    /// <summary>
    /// Identifies the sender: reuse matches a bar by this reference plus its text, and StopMessage
    /// matches by this reference alone.
    /// </summary>
    public object context;
    public bool timeLimit;
    public float duration;
    Flag m_flag;
    float m_time;
    Vector2 m_position;

    public static void ClearAllMessage()
    {
        // Stops each bar in a copy of the queue, because Stop removes bars from the list itself.
        NRuntimeMessage[] array = messageQueue.ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            array[i].Stop();
        }
        messageQueue.Clear();
    }

    public void JoinQueue()
    {
        // Joining and leaving are both no-ops when repeated, so a bar appears in the queue at most
        // once.
        if (!messageQueue.Contains(this))
        {
            messageQueue.Add(this);
        }
    }

    public void LeaveQueue()
    {
        if (messageQueue.Contains(this))
        {
            messageQueue.Remove(this);
        }
    }

    public void Play()
    {
        JoinQueue();

        //初始化
        background.alpha = messageLabel.alpha = 0f;
        // The bar starts fully transparent at x -200 on its queue row; Update slides it in and
        // fades it up.
        m_time = 0f;
        m_flag = Flag.Update;
        TargetTo(-200f, GetPositionY(), false);
    }

    public void Stop()
    {
        LeaveQueue();
        PoolKit.ResPool("MenuElement/RuntimeMessage/MessageBar").Return(cacheGameObject);
    }

    /// <summary>
    /// Alpha follows x in both states: at x -100 it is 1 - 100/200 = 0.5. In FadeOut the bar is
    /// stopped once it reaches -200.
    /// </summary>
    void Update()
    {
        /**
         * 大小刷新
         */
        UpdateScale();

        if (m_flag == Flag.Update)
        {
            TargetTo(0f, GetPositionY(), true);
            if (m_position.x < 0)
            {
                background.alpha = messageLabel.alpha = 1 - (0 - m_position.x) / 200;
            }

            if (timeLimit)
            {
                m_time += Timer.deltaTime;
                if (m_time >= duration)
                {
                    // Only timed bars leave on their own; an untimed bar stays until StopMessage
                    // or ClearAllMessage.
                    m_flag = Flag.FadeOut;
                }
            }
        }
        else if(m_flag == Flag.FadeOut)
        {
            if (m_position.x > -200f)
            {
                background.alpha = messageLabel.alpha = 1 + m_position.x / 200f;
            }
            else
            {
                Stop();
            }
            TargetTo(-200, GetPositionY(), true);
        }
    }

    /// <summary>
    /// Each row takes 40 plus 10 units, so index 2 sits at messageStartY - 100. A bar no longer in
    /// the queue keeps its current y.
    /// </summary>
    float GetPositionY()
    {
        int index = messageQueue.IndexOf(this);
        if (index != -1)
        {
            return messageStartY - (index * 40 + index * 10);
        }
        return m_position.y;
    }

    /// <summary>
    /// Smooth mode closes 3·appDeltaTime of the gap per frame, about 5% at 60 fps, and snaps x once
    /// it is within 1 unit; y keeps easing.
    /// </summary>
    void TargetTo(float x, float y, bool smooth)
    {
        if (!smooth)
        {
            m_position.x = x; m_position.y = y;
            cacheTransform.localPosition = m_position;
        }
        else
        {
            m_position = Vector2.Lerp(m_position, new Vector2(x, y), 3 * Timer.appDeltaTime);
            if (Mathf.Abs(m_position.x - x) < 1)
            {
                m_position.x = x;
            }
            cacheTransform.localPosition = m_position;
        }
    }

    /// <summary>
    /// Widens the background to the label's scaled width plus 100, so a label 200 wide at scale 1
    /// gives 300.
    /// </summary>
    public void UpdateScale()
    {
        float messageWidth = messageLabel.GetLocalSizeX();
        Vector3 scale = background.cachedTransform.localScale;
        scale.x = messageWidth * messageLabel.cachedTransform.localScale.x + 100;
        background.cachedTransform.localScale = scale;
    }

    public static void SendMessage(object context, MessageType message)
    {
        SendMessage(context, message, false, 0f);
    }

    public static void SendMessage(object context, MessageType message, float duration)
    {
        SendMessage(context, message, true, duration);
    }

    /// <summary>
    /// Reuses a bar with the same context and text by setting it back to Update, which also brings
    /// back one that is fading out. Otherwise it sends a new untimed bar.
    /// </summary>
    public static void SendMessageOrContinue(object context, MessageType message)
    {
        string messageStr = GetMessageString(message);
        for (int i = 0; i < messageQueue.Count; i++)
        {
            NRuntimeMessage msg = messageQueue[i];
            if (msg.context == context && msg.messageLabel.text == messageStr)
            {
                msg.m_flag = Flag.Update;
                return;
            }
        }
        SendMessage(context, message);
    }

    /// <summary>
    /// Like the untimed form, but a reused bar also restarts its timer with the new duration.
    /// </summary>
    public static void SendMessageOrContinue(object context, MessageType message, float duration)
    {
        string messageStr = GetMessageString(message);
        for (int i = 0; i < messageQueue.Count; i++)
        {
            NRuntimeMessage msg = messageQueue[i];
            if (msg.context == context && msg.messageLabel.text == messageStr)
            {
                msg.m_flag = Flag.Update;
                msg.m_time = 0f;
                msg.timeLimit = true;
                msg.duration = duration;
                return;
            }
        }
        SendMessage(context, message, true, duration);
    }

    public static void StopMessage(object context)
    {
        // Walks backward because Stop removes matching bars as it goes.
        for (int i = messageQueue.Count - 1; i >= 0; i--)
        {
            NRuntimeMessage msg = messageQueue[i];
            if (msg.context == context)
            {
                msg.Stop();
            }
        }
    }

    static void SendMessage(object context, MessageType message, bool isTimelimit, float duration)
    {
        // Bars come from the pool at this path and go back to it in Stop.
        NRuntimeMessage msg = PoolKit.ResPool("MenuElement/RuntimeMessage/MessageBar").SpawnMono<NRuntimeMessage>();
        NRuntimeMenuUI menuUI = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        msg.cacheTransform.parent = menuUI.messageQueueRoot;
        msg.cacheTransform.localScale = Vector3.one;
        msg.cacheGameObject.SetActive(true);
        msg.context = context;
        msg.messageLabel.text = GetMessageString(message);
        msg.UpdateScale();
        msg.timeLimit = isTimelimit;
        msg.duration = duration;
        msg.Play();
    }

    public static string GetMessageString(MessageType type)
    {
        // Text is looked up under the enum member's name, so renaming a member changes its key.
        return Com.Data.Database.DataLibrary.IN.FindParam("本地化.消息." + type).stringValue;
    }
}
