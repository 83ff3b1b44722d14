// Stand-in for the audio toolkit's AudioCategory (and the audio items it holds): a named group of sounds with one volume.
using System;

/// <summary>
/// A group of audio items set up on the AudioController (as its inspector would): its name, its volume
/// (which scales every sound of the category) and the audio items it holds.
/// </summary>
[Serializable]
public class AudioCategory
{
    /// <summary>
    /// The category's name.
    /// </summary>
    public string Name;

    /// <summary>
    /// Volume of every sound of the category (0..1).
    /// </summary>
    public float Volume = 1f;

    /// <summary>
    /// The audio items that can be played by their name.
    /// </summary>
    public AudioItem[] AudioItems = new AudioItem[0];
}

/// <summary>
/// One playable sound: the audio id it is played by and its clip length in seconds (0: it loops until stopped).
/// </summary>
[Serializable]
public class AudioItem
{
    /// <summary>
    /// The audio id.
    /// </summary>
    public string Name;

    /// <summary>
    /// Seconds the clip lasts; 0 loops until stopped.
    /// </summary>
    public float Length;
}
