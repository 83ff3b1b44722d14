/*
 * Packs name and visible into one string, such as "Hero1", and parses the last character back as
 * the flag.
 */
using UnityEngine;

[System.Serializable]
public class ActorInfo
{
    public string name;
    public bool visible;

    public ActorInfo()
    {

    }

    public string ToInfoString()
    {
        return name + string.Empty + (visible ? 1 : 0);
    }

    public void LoadInfoString(string str)
    {
        name = str.Substring(0, str.Length - 1);
        visible = (str[str.Length - 1] == '1');
    }
}
