/*
 * Fires a pooled ice projectile in a straight line toward the spot where a target balloon was at
 * launch, fading it in over its first 0.1 seconds. Play stores the damage and pierce settings,
 * aims the sprite along a fixed unit direction and resets the timer. Each frame, Update moves the
 * sprite at 4 world units per second, runs hit tests against every hitable balloon, and returns
 * the projectile to its pool once it leaves the world. Each balloon is struck at most once per
 * flight, and whether the projectile goes on after a hit depends on the remaining pierce count and
 * a random roll.
 */
using System.Collections.Generic;

using Code.Actor;

using Com.Game.Helper;

using UnityEngine;


using Com.Game;

public class BingLingTiBulletHelper : MonoBehaviour {
    public float radius = 0.2f;

    public GameObject cacheGameObject;

    /// <summary>
    /// Holds the balloons already struck on this flight. Stop clears it, so a pooled instance that
    /// is reused starts with an empty list.
    /// </summary>
    private readonly List<Balloon> mHitBalloons = new List<Balloon>();

    public UISprite sprite;

    private float mTime;

    //伤害
    private float mDamage;

    //穿透次数
    private int mHitPassCount;

    //穿透率
    private float mHitPassRate;

    //魔法恢复
    private float mPowerRecovery;

    private Balloon mBalloon;

    private Vector3 mVector;

    public void Play(Vector3 wpos, Balloon balloon, float damage, int hitPassCount, float hitPassRate, float powerRecovery) {
        mDamage = damage;
        mHitPassCount = hitPassCount;
        mHitPassRate = hitPassRate;
        mPowerRecovery = powerRecovery;

        mBalloon = balloon;

        cacheGameObject.SetActive(true);
        Transform spTransform = sprite.cachedTransform;

        UIPanelManager.AddWidgetToPanel("TowerRocket", spTransform);
        GameTools.Move(spTransform, wpos);
        sprite.alpha = 0;
        sprite.MakePixelPerfect();

        mVector = mBalloon.position - wpos;

        mVector.z = 0;
        mVector.Normalize();

        float angle = GameTools.Angle(mVector, Vector3.right);
        sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, angle);

        mBalloon = null;

        GameAudioManager.PlaySound("冰棱体发射");
        mTime = 0;
    }

    public void Stop() {
        mHitBalloons.Clear();
        PoolKit.ResPool("Other/魔法_冰凌体_冰锥").Return(cacheGameObject);
    }

    private void Update() {
        mTime += Timer.deltaTime;

        if (mTime < 0.1f) {
            // The alpha rises linearly with time, so mTime 0.05 gives alpha 0.5. After 0.1 s the
            // alpha is no longer written and keeps its last value.
            float alpha = mTime / 0.1f;
            sprite.alpha = alpha;
        }

        Transform spTransform = sprite.cachedTransform;

        GameTools.Move(spTransform, spTransform.position + (mVector * 4 * Timer.deltaTime));

        HitOther();

        if (GameTools.IsOutOfWorld(spTransform.position, new Vector3(0.5f, 0.5f, 0))) {
            Stop();
            return;
        }
    }

    private void HitOther() {
        BaseGame.runtimeGame.balloonCollection.DoAllHitable(
            delegate (Balloon b)
            {
                if (b.HitTest(sprite.cachedTransform.position, new Vector3(radius, radius, 0))) {
                    // A balloon that was already hit is skipped, so a piercing projectile never
                    // damages the same balloon twice.
                    if (mHitBalloons.Contains(b)) {
                        return false;
                    } 	

                    mHitBalloons.Add(b);
                    HitResult hit = b.HitTheActor(this, mDamage, transform.position, mVector);

                    //魔法恢复
                    if (hit.state == HitResultState.Destory && mPowerRecovery > 0) {
                        Singleton<GameManager>.IN.player.IncreaseMana(mPowerRecovery);
                        PowerRecoveryHelper h = PoolKit.ResPool("StrikeEffect/魔法值上升").SpawnMono<PowerRecoveryHelper>();
                        h.Play(b.position);
                    }

                    // Example with count 2 and rate 0.3: the first hit lowers the count to 1, and
                    // the projectile continues only if Random.value is below 0.3. Once the count
                    // reaches 0, the next hit always stops it. A rate of 0 stops it on every hit.
                    if (mHitPassCount > 0) {
                        mHitPassCount--;

                        if (Random.value >= mHitPassRate) {
                            Stop();
                            return true;
                        }
                    } else {
                        Stop();
                        return true;
                    }

                    return true;
                }

                return false;
            });
    }
}
