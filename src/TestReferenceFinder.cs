/*
 * Times ReferenceFinder.CreateInstance: Start builds ReferenceData 1000 times from the finder's
 * cached references, shows the elapsed milliseconds and resolved objects in a GUIText, then nulls
 * the fields. The nested class fields match the paths written in child names, such as
 * "textureData[0].context".
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class TestReferenceFinder : MonoBehaviour
{
    [Serializable]
    public class ReferenceData
    {
        public UISprite background;
        public UISprite whiteMap;
        public UILabel title;
        public TextureData[] textureData;
    }

    [Serializable]
    public class TextureData
    {
        public UISprite context;
    }

    public ReferenceFinder reference;
    public GUIText guiText;

    public ReferenceData data;
    public bool isDebug;
    // Use this for initialization
    void Start()
    {
        guiText.text = string.Empty;
        Stopwatch disWatch = new Stopwatch();
        disWatch.Start();
        for (int i = 0; i < 1000; i++)
        {
            // Each iteration builds a fresh object; only the last is kept for display.
            data = reference.CreateInstance<ReferenceData>();
        }


        disWatch.Stop();

        guiText.text += "CreateInstance Time : " + disWatch.ElapsedMilliseconds + "ms\n"; ;

        guiText.text += data.background + "\n";
        guiText.text += data.whiteMap + "\n";
        guiText.text += data.title + "\n";

        // textureData is null when no child names it, and slots whose index no child names stay
        // null.
        if (data.textureData != null)
        {
            guiText.text += "TextureData \n";
            for (int i = 0; i < data.textureData.Length; i++)
            {
                if (data.textureData[i] != null)
                {
                    guiText.text += data.textureData[i].context + "\n";
                }
            }
        }

        // After this every field of data is null again.
        ReferenceFinder.DestoryObject(data);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDrawGizmos()
    {
        if (isDebug)
        {
            // Reset first, since OnDrawGizmos runs repeatedly in the editor; each inspector toggle
            // triggers a single rebuild.
            isDebug = false;
            data = reference.CreateInstance<ReferenceData>();
        }
    }
}
