// Stand-in for the audio toolkit's AudioController: plays audio items by id (no sound device: it keeps which sounds play).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the audio items of its categories by audio id, each as an AudioObject, and keeps which are
/// playing. The categories and their items are set up on the controller as its inspector would; an
/// unknown audio id plays nothing.
/// </summary>
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    /// <summary>
    /// The categories with their audio items and volumes.
    /// </summary>
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    private readonly List<AudioObject> m_playing = new List<AudioObject>();

    /// <summary>
    /// Plays audio item p_audioID at full volume; null when no category holds it.
    /// </summary>
    public static AudioObject Play(string p_audioID)
    {
        return Play(p_audioID, 1f, 0f, 0f);
    }

    /// <summary>
    /// Plays audio item p_audioID after p_delay seconds, from p_startTime seconds into the clip (with no sound
    /// device, p_volume changes nothing); null when no category holds it.
    /// </summary>
    public static AudioObject Play(string p_audioID, float p_volume, float p_delay, float p_startTime)
    {
        AudioController controller = Instance;
        foreach (AudioCategory category in controller.AudioCategories)
        {
            foreach (AudioItem item in category.AudioItems)
            {
                if (item.Name == p_audioID)
                {
                    GameObject go = new GameObject(p_audioID);
                    go.transform.parent = controller.transform;
                    AudioObject audioObject = go.AddComponent<AudioObject>();
                    audioObject.Setup(controller, item, category, p_delay, p_startTime);
                    controller.m_playing.Add(audioObject);
                    return audioObject;
                }
            }
        }
        Debug.LogWarning("Audio item with name '" + p_audioID + "' does not exist");
        return null;
    }

    /// <summary>
    /// Stops every playing sound of p_audioID, fading out over p_fadeOutLength; false when none was playing.
    /// </summary>
    public static bool Stop(string p_audioID, float p_fadeOutLength)
    {
        bool found = false;
        foreach (AudioObject audioObject in Instance.m_playing.ToArray())
        {
            if (audioObject.audioID == p_audioID && audioObject.IsPlaying())
            {
                audioObject.Stop(p_fadeOutLength);
                found = true;
            }
        }
        return found;
    }

    /// <summary>
    /// Stops every sound, fading out over p_fadeOutLength.
    /// </summary>
    public static void StopAll(float p_fadeOutLength)
    {
        foreach (AudioObject audioObject in Instance.m_playing.ToArray())
        {
            audioObject.Stop(p_fadeOutLength);
        }
    }

    /// <summary>
    /// True while a sound of p_audioID plays.
    /// </summary>
    public static bool IsPlaying(string p_audioID)
    {
        return Instance.m_playing.Exists(o => o.audioID == p_audioID && o.IsPlaying());
    }

    /// <summary>
    /// Pauses every sound of category p_categoryName after a fade of p_fadeOutLength.
    /// </summary>
    public static void PauseCategory(string p_categoryName, float p_fadeOutLength)
    {
        foreach (AudioObject audioObject in Instance.m_playing.ToArray())
        {
            if (audioObject.category.Name == p_categoryName)
            {
                audioObject.Pause(p_fadeOutLength);
            }
        }
    }

    /// <summary>
    /// Resumes the paused sounds of category p_categoryName, fading in over p_fadeInLength.
    /// </summary>
    public static void UnpauseCategory(string p_categoryName, float p_fadeInLength)
    {
        foreach (AudioObject audioObject in Instance.m_playing.ToArray())
        {
            if (audioObject.category.Name == p_categoryName && audioObject.isPaused)
            {
                audioObject.Unpause();
            }
        }
    }

    /// <summary>
    /// Forgets a sound that has ended.
    /// </summary>
    internal void Remove(AudioObject p_audioObject)
    {
        m_playing.Remove(p_audioObject);
    }
}
