/*
 * Shows a countdown digit for half a second, then returns its object to the pool. Simulate clamps
 * the given time, picks the digit sprite for the rounded-up value, and sets fade and scale from
 * how far the time is into that second. Update counts the half second down and then disposes.
 * Outside play mode, OnDrawGizmos reruns Simulate so the serialized time can be previewed.
 */
using System;
using Com.Game;
using Com.Motion.LeapLibrary;
using UnityEngine;

/// <summary>
/// 计时器
/// </summary>
public class TimeCountHelper : MonoBehaviour
{
    public bool isPlaying;
    public UISprite SP_Number;

    [Range(0.01f, 10f), SerializeField]
    private float m_time;
    private float m_duration;

    /// <summary>
    /// 显示计时器特效
    /// </summary>
    public void Simulate(float time)
    {
        this.gameObject.SetActive(true);
        m_time = time;
        m_time = Mathf.Clamp(m_time, 0.001f, 10);
        UpdateSprite();
        m_duration = 0.5f;
    }

    void Update()
    {
        if (m_duration > 0)
        {
            m_duration -= Timer.deltaTime;
        }
        else
        {
            Dispose();
        }
    }

    void UpdateSprite()
    {
        int intTime = Mathf.CeilToInt(m_time);
        this.SP_Number.spriteName = "飞空楼层_数字" + intTime.ToString();
        this.SP_Number.MakePixelPerfect();

        // distance is how far past the previous whole second the time is, e.g. 2.3 gives digit 3
        // and distance 0.3, which becomes alpha 0.6 with an eased scale; from 0.5 upward the digit
        // is shown at full size.
        float distance = 1 - (intTime - m_time);
        if (distance < 0.5f)
        {
            distance /= 0.5f;
            this.SP_Number.alpha = distance;
            float scale = Ease.InOutBack(0.2f, 1, distance);
            this.SP_Number.pixelScale = new Vector3(scale, scale, 0);
        }
        else
        {
            this.SP_Number.alpha = 1;
            this.SP_Number.pixelScale = new Vector3(1, 1, 0);
        }
    }

    public void Dispose()
    {
        PoolKit.ResPool("楼层_飞空楼层_时间").Return(this.gameObject);
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying == false)
        {
            Simulate(this.m_time);
        }
    }
}
