/*
 * A one-shot transformation animation for a fortress boss tower. Init caches the GameObject and
 * hides it. Play shows it, restarts every sprite with ClampForever wrapping and plays a sound.
 * Update, while playing and not paused, waits until the first sprite's time passes its length,
 * then starts the tower's level2Controller and calls Stop on the next frame to hide the object.
 * Pause and Resume stop and restart every sprite.
 */
using UnityEngine;

public class Tower_Fortress_Transform : MonoBehaviour
{
    public bool isPlaying = false;
    public bool isPause = false;
    public bool isEndFrame = false;
    public GameObject cacheGameObject;
    public Code.Actor.Boss.Tower_FortressTower tower;
    public UISprite[] sprite;

    public void Init()
    {
        // Falls back to this component's own GameObject when none is set in the inspector.
        if(cacheGameObject == null)
        {
            cacheGameObject = this.gameObject;
        }

        cacheGameObject.SetActive(false);
    }

    public void Play()
    {
        isPlaying = true;
        isPause = false;

        cacheGameObject.gameObject.SetActive(true);

        for (int i = 0; i < sprite.Length; i++)
        {
            UISprite sp = sprite[i];
            sp.GotoAndPlay(0);
            // The wrap mode is set after GotoAndPlay on every sprite.
            sp.wrap = WrapMode.ClampForever;
            
        }

        isEndFrame = false;
        GameAudioManager.PlaySound("要塞变形");
    }

    public void Pause()
    {
        isPause = true;
        for (int i = 0; i < sprite.Length; i++)
        {
            UISprite sp = sprite[i];

            sp.Stop();
        }
    }

    public void Resume()
    {
        isPause = false;
        for (int i = 0; i < sprite.Length; i++)
        {
            UISprite sp = sprite[i];

            sp.Play();
        }
    }

    public void Update()
    {
        if(isPlaying && !isPause)
        {
            // Only sprite[0] decides when the animation ends. The return makes Stop wait one more
            // frame after level2Controller starts.
            if(!isEndFrame  && sprite[0].time > sprite[0].length)
            {
                isEndFrame = true;
                tower.level2Controller.Play();
                return;
            }

            if(isEndFrame)
            {
                Stop();
            }
        }
    }

    public void Stop()
    {
        // Clearing isPlaying makes Update do nothing until Play is called again.
        isPlaying = false;
        cacheGameObject.SetActive(false);
    }
}
