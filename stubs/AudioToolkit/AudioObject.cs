// Stand-in for the audio toolkit's AudioObject: one playing sound (no sound device: it keeps the state only).
using UnityEngine;

/// <summary>
/// One sound started by AudioController.Play, on its own GameObject named after the audio id. Keeps the
/// audio id, its category and whether it plays, is paused or is fading out; a clip with a
/// length ends by itself, and a stopped sound is destroyed when its fade-out is over.
/// </summary>
public class AudioObject : MonoBehaviour
{
    private string m_audioID;
    private AudioCategory m_category;
    private AudioController m_controller;
    private float m_length;
    private float m_time;
    private float m_delay;
    private bool m_playing;
    private bool m_paused;
    private bool m_stopping;
    private float m_fadeOut;

    /// <summary>
    /// The audio id this object plays.
    /// </summary>
    public string audioID
    {
        get { return m_audioID; }
    }

    /// <summary>
    /// The category of the audio item.
    /// </summary>
    public AudioCategory category
    {
        get { return m_category; }
    }

    internal void Setup(AudioController p_controller, AudioItem p_item, AudioCategory p_category, float p_delay, float p_startTime)
    {
        m_controller = p_controller;
        m_audioID = p_item.Name;
        m_category = p_category;
        m_length = p_item.Length;
        Play(p_delay);
        m_time = p_startTime;
    }

    /// <summary>
    /// Plays the sound from its start after p_delay seconds (also after a pause).
    /// </summary>
    public void Play(float p_delay)
    {
        m_time = 0f;
        m_delay = p_delay;
        m_playing = true;
        m_paused = false;
        m_stopping = false;
    }

    /// <summary>
    /// True while the sound plays (not paused, stopped or fading out).
    /// </summary>
    public bool IsPlaying()
    {
        return m_playing && !m_paused && !m_stopping;
    }

    /// <summary>
    /// Pauses the sound after a fade-out of p_fadeOutLength seconds (the device being absent, at once).
    /// </summary>
    public void Pause(float p_fadeOutLength)
    {
        if (m_playing)
        {
            m_paused = true;
        }
    }

    /// <summary>
    /// Resumes a paused sound where it was.
    /// </summary>
    internal void Unpause()
    {
        m_paused = false;
    }

    internal bool isPaused
    {
        get { return m_paused; }
    }

    /// <summary>
    /// Stops the sound at once.
    /// </summary>
    public void Stop()
    {
        Stop(0f);
    }

    /// <summary>
    /// Stops the sound, fading out over p_fadeOutLength seconds; the object is destroyed after the fade.
    /// </summary>
    public void Stop(float p_fadeOutLength)
    {
        if (m_stopping)
        {
            return;
        }
        m_stopping = true;
        m_fadeOut = p_fadeOutLength;
        if (m_fadeOut <= 0f)
        {
            Finish();
        }
    }

    private void Update()
    {
        if (m_stopping)
        {
            m_fadeOut -= Time.deltaTime;
            if (m_fadeOut <= 0f)
            {
                Finish();
            }
            return;
        }
        if (!m_playing || m_paused)
        {
            return;
        }
        if (m_delay > 0f)
        {
            m_delay -= Time.deltaTime;
            return;
        }
        m_time += Time.deltaTime;
        if (m_length > 0f && m_time >= m_length)
        {
            Finish();
        }
    }

    private void Finish()
    {
        m_playing = false;
        m_stopping = true;
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (m_controller != null)
        {
            m_controller.Remove(this);
        }
    }
}
