/*
 * Shows a frozen-state sprite over either a tower or a balloon, optionally takes one touch, then
 * fades the sprite out and returns its object to the pool. Play picks one of the two sprites and
 * parents the object under a named panel. It restarts that sprite's animation and enables the
 * collider only when a callback is given. StopTouch disables the touch. Stop only sets a flag;
 * Update then waits until the animation time passes its length, fades alpha and pools the object.
 */
using UnityEngine;
using System;

/// <summary>
/// 冰雪状态的引用
/// </summary>
public class FreezeStateHelper : MonoHelper
{
    public UISprite SP_Tower;
    public UISprite SP_Balloon;

    public BoxCollider BBC;


    private UISprite mSprite;
    private Action mTouchEvent;

    /// <summary>
    /// Set by Stop and cleared by Play; Update fades the sprite only while it is true.
    /// </summary>
    private bool mIsStop;

    public void Play(bool isTower, Action onTouch)
    {
        mIsStop = false;
        this.cacheGameObject.SetActive(true);
        if (isTower)
        {
            this.SP_Balloon.gameObject.SetActive(false);
            this.mSprite = this.SP_Tower;
            UIPanelManager.AddWidgetToPanel("TowerEffect", this.cacheTransform);
            this.cacheTransform.localScale = Vector3.one;
        }
        else
        {
            this.SP_Tower.gameObject.SetActive(false);
            this.mSprite = this.SP_Balloon;
            UIPanelManager.AddWidgetToPanel("FlyTower", this.cacheTransform);
            this.cacheTransform.localScale = Vector3.one;
        }
        this.mSprite.gameObject.SetActive(true);
        this.mSprite.GotoAndPlay(0);
        this.mSprite.wrap = WrapMode.ClampForever;
        this.mSprite.alpha = 1;
        this.mTouchEvent = onTouch;
        // The collider accepts touches only when there is a callback to run.
        BBC.enabled = this.mTouchEvent != null;
    }

    /// <summary>
    /// 冰雪状态已经点了，就不能重复点击
    /// </summary>
    public void StopTouch()
    {
        BBC.enabled = false;
        this.mTouchEvent = null;
    }

    void Update()
    {
        if (mIsStop && mSprite && mSprite.time > mSprite.length)
        {
            // At 2 per second, a sprite at alpha 1 drops below zero after about half a second.
            mSprite.alpha -= 2 * Timer.deltaTime;
            if (mSprite.alpha < 0)
            {
                // Clearing the sprite keeps the Update condition false until the next Play assigns
                // one again.
                this.mSprite = null;

                PoolKit.ResPool("MenuElement/Game/State/FreezeState").Return(this.cacheGameObject);
            }
        }
    }

    /// <summary>
    /// 冰雪状态直接关闭 
    /// </summary>
    public void Stop()
    {
        mIsStop = true;
    }

    void OnTouchEvent(GameObject go)
    {
        if (mTouchEvent != null)
        {
            mTouchEvent.Invoke();
        }
    }


}
