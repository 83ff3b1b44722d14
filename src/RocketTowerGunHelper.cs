/*
 * Animates a rocket-tower launcher and spawns one rocket per shot, with its owner calling
 * UpdateGun each frame. When idle and allowed to hit, it searches for a floating crystal, starts
 * the firing animation, raises OnFireEvent and returns true for that frame only. While firing, it
 * spawns a single pooled RocketTowerRocketActor once the animation reaches frame 24, aimed at the
 * found crystal. It returns to idle when the animation ends. Play must run before a rocket spawns,
 * because the spawn reads the panel it looks up.
 */
using System;

using UnityEngine;
using Code.Actor;

public class RocketTowerGunHelper : MonoBehaviour
{
    /// <summary>
    /// Launch points in the parent's local space; the mirrored one is used when isMirror is set.
    /// </summary>
    static private Vector3 DEFAULT_POSITION = new Vector3(-75.80205f, 74.62793f, 0f);
    static private Vector3 DEFAULT_MIRROR_POSITION = new Vector3(73.66451f, 74.62793f, 0f);

    public bool isMirror;
    public UISprite sprite;
    public bool isPause;
    private bool isFire;
    private bool isSpawnRocket;

    private float mDamage;
    private float mSpeed;
    private float mTouchSize;
    private float mBombSize;

    /// <summary>
    /// Invoked once at the start of each shot.
    /// </summary>
    public Action OnFireEvent { get; set; }
    private UIPanel mPanel;
    private MagicActor mMagic;

    public void UpdateConfig(float damage, float speed, float touchSize, float BombSize)
    {
        mDamage = damage;
        mSpeed = speed;
        mTouchSize = touchSize;
        mBombSize = BombSize;
    }

    public void Play() 
    {
        isPause = false;
        if (mPanel == null) {
            mPanel = UIPanelManager.IN.FindPanel("Other");   
        }
        enabled = true;
        isFire = false;
        sprite.GotoAndStop(0);
    }

    public void Stop()
    {
        enabled = false;
    }

    /// <summary>
    /// Pause and Resume both reset to frame 0 and cancel any shot in progress, so a rocket not yet
    /// spawned is never launched.
    /// </summary>
    public void Pause() {
        isPause = true;
        sprite.GotoAndStop(0);
        isFire = false;
    }

    public void Resume() {
        isPause = false;
        sprite.GotoAndStop(0);
        isFire = false;
    }

    public bool UpdateGun(bool isCanHit)
    {
        if (!isFire)
        {
            // The search also stores the found crystal in mMagic, which becomes the rocket's
            // target.
            if (isCanHit && GameTools.FindFloatingCrystal(!isMirror, out mMagic)) {
                isFire = true;
                isSpawnRocket = false;
                sprite.GotoAndPlay(0);
                sprite.wrap = WrapMode.ClampForever;
                if (OnFireEvent != null) {
                    OnFireEvent();
                }
                return true;
            }
        }
        else { 
            // isSpawnRocket ensures only one rocket per shot, even though the frame stays at 24 or
            // later for several updates.
            if (!isSpawnRocket && sprite.currentFrame >= 24) {
                isSpawnRocket = true;
                Vector3 temp = isMirror ? DEFAULT_MIRROR_POSITION : DEFAULT_POSITION;
                // Converting through the parent makes the launch point follow the tower's
                // placement and scale.
                temp = transform.parent.TransformPoint(temp);
                RocketTowerRocketActor rocket = PoolKit.ResPool("Other/楼层_导弹楼层_导弹").SpawnMono<RocketTowerRocketActor>();
                // The z value is taken from the "Other" panel, and !isMirror is the side flag
                // given to the rocket.
                rocket.Enter(!isMirror, mDamage, mSpeed, mMagic, new Vector3(temp.x,
                                                                              temp.y,
                                                                              mPanel.cachedTransform.position.z), Vector3.zero);
            }

            if (sprite.time > sprite.length) {
                isFire = false;
                sprite.GotoAndStop(0);
            }
        }
        return false;
    }
}
