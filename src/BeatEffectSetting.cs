/*
 * Samples a colour ramp from a texture and holds a curve for hit-offset strength, both read by a 0
 * to 1 progress value.
 */
using UnityEngine;
using System.Collections.Generic;
using Code.Tool;

public class BeatEffectSetting : Singleton<BeatEffectSetting>
{
    [SerializeField, CallFunction("InitColor", "InitColor")] private int m_interval;
    [SerializeField] private List<Color> m_colors;
    [SerializeField] private Texture2D m_texture;
    [SerializeField] private AnimationCurve m_curve;

    private void InitColor()
    {
        m_colors = new List<Color>();
        // Reads 11 pixels along row 0, at x = 0, 10, …, 100.
        for (int i = 0; i <= 10; i++)
        {
            m_colors.Add(m_texture.GetPixel(i * 10, 0));
        }
    }

    public Color GetColor(float percent)
    {
        // For example, percent 0.34 rounds to index 3. Values outside 0 to 1 fall outside the 11
        // entries.
        int index = Mathf.RoundToInt(10 * percent);
        return m_colors[index];
    }

    public float GetBeatOffset(float percent)
    {
        return m_curve.Evaluate(percent);
    }
}
