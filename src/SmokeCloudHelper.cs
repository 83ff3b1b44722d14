/*
 * Plays a pooled smoke-cloud effect in four steps, driven by mStep in Update. In step 0, two small
 * clouds grow and slide from their spawn points toward slots on either side of the pivot. Step 1
 * plays a meld animation, step 2 shows the full cloud and drifts it toward the sun, and step 3
 * waits. mIsComplete is set on each step change so the next step can hide the previous sprites on
 * its first frame. Once the collider is enabled at step 3, OnSmokePress spawns a dissipation
 * effect and Dispose returns the object to the pool.
 */
using System;
using UnityEngine;

public class SmokeCloudHelper : MonoBehaviour
{
    public GameObject cacheGameObject;
    public Transform cacheTransform;
    public UISprite SP_Cloud;
    public UISprite SP_MeldCloud;
    public UISprite[] SP_SmallCloud;
    /// <summary>
    /// Slot positions are (-offsetX, -offsetY) for the left cloud and (offsetX, -offsetY) for the
    /// right, in local space.
    /// </summary>
    public float offsetX = 65f;
    public float offsetY = 35f;
    /// <summary>
    /// Growth runs at 4 per second from 0.01, so reaching the 1.6 cap takes about 0.4 seconds.
    /// </summary>
    public float smallCloudMaxSize = 1.6f;
    public BoxCollider volumu;
    private bool mIsPlaying;
    private int mStep;
    private bool mIsComplete;
    private Vector3[] mSmallCloudVector;
    private float[] mSmallCloudLength;
    private float mSmokeScale;
    private float mBlockTime;

    public void Play(Vector3 pivot, Vector3[] spawnPivot, Color color)
    {
        volumu.enabled = false;
        UIPanelManager.AddWidgetToPanel("Other", cacheTransform);
        cacheTransform.localScale = Vector3.one;
        cacheGameObject.SetActive(true);

        mIsPlaying = true;
        mStep = 0;
        mSmokeScale = 0.01f;
        mIsComplete = false;

        SP_Cloud.gameObject.SetActive(false);
        SP_MeldCloud.gameObject.SetActive(false);

        // Play assumes at least two entries in both SP_SmallCloud and spawnPivot.
        SP_SmallCloud[0].gameObject.SetActive(true);
        SP_SmallCloud[1].gameObject.SetActive(true);

        GameTools.Move(cacheTransform, pivot);
        GameTools.Move(SP_SmallCloud[0].cachedTransform, spawnPivot[0]);
        GameTools.Move(SP_SmallCloud[1].cachedTransform, spawnPivot[1]);
        SP_SmallCloud[0].pixelScale = new Vector3(0.001f, 0.001f, 0f);
        SP_SmallCloud[1].pixelScale = new Vector3(0.001f, 0.001f, 0f);

        // Vectors run from each cloud's local position to its slot; a cloud at the origin gets
        // (-65, -35), with length about 73.8 before normalising.
        mSmallCloudVector = new Vector3[] {
            new Vector3(-offsetX, -offsetY, 0f) - SP_SmallCloud[0].cachedTransform.localPosition,
            new Vector3(offsetX, -offsetY, 0f) - SP_SmallCloud[1].cachedTransform.localPosition
        };
        mSmallCloudVector[0].z = 0f;
        mSmallCloudVector[1].z = 0f;

        mSmallCloudLength = new float[] {
            mSmallCloudVector[0].magnitude,
            mSmallCloudVector[1].magnitude
        };

        mSmallCloudVector[0].Normalize();
        mSmallCloudVector[1].Normalize();

        SP_Cloud.color = SP_SmallCloud[1].color = SP_SmallCloud[0].color = SP_MeldCloud.color = color;
    }

    void Update()
    {
        if (mIsPlaying) {
            float resTime = Timer.deltaTime;
            switch (mStep) {
                case 0:
                    mSmokeScale += 4f * Timer.deltaTime;
                    if (mSmokeScale > smallCloudMaxSize) {
                        mSmokeScale = smallCloudMaxSize;
                    }
                    Vector3 scale = new Vector3(mSmokeScale, mSmokeScale, 0f);
                    SP_SmallCloud[0].pixelScale = scale;
                    SP_SmallCloud[1].pixelScale = scale;
                    for (int i = 0; i < SP_SmallCloud.Length; ++i) {
                        UISprite spriteTmp = SP_SmallCloud[i];
                        Vector3 directTmp = mSmallCloudVector[i];
                        float lenTmp = mSmallCloudLength[i];
                        Vector3 curPosition = spriteTmp.cachedTransform.localPosition;
                        // Clouds move 120 units per second, for example 2.4 units at a deltaTime
                        // of 0.02.
                        float deltaPosition = 120f * resTime;
                        curPosition += directTmp * deltaPosition;
                        bool isFinish = false;
                        // Arrival is judged by x crossing the slot, which assumes each cloud
                        // starts outside it; a right cloud starting inside finishes on the first
                        // frame.
                        if (i == 0 && curPosition.x > -offsetX) {
                            isFinish = true;
                        }
                        if (i == 1 && curPosition.x < offsetX) {
                            isFinish = true;
                        }
                        if (isFinish) {
                            // Only the right cloud's arrival ends step 0, and the method returns
                            // before moving it that frame; the left cloud keeps moving until then.
                            if (i == 1) {
                                mStep = 1;
                                SP_MeldCloud.gameObject.SetActive(true);
                                SP_MeldCloud.GotoAndPlay(0);
                                SP_MeldCloud.wrap = WrapMode.ClampForever;
                                mIsComplete = true;
                                return;
                            }
                        }
                        GameTools.Move(spriteTmp.cachedTransform, curPosition.x, curPosition.y, Space.Self);
                    }
                    break;
                case 1:
                    // First frame of step 1: the small clouds are hidden.
                    if (mIsComplete) {
                        mIsComplete = false;
                        SP_SmallCloud[0].gameObject.SetActive(false);
                        SP_SmallCloud[1].gameObject.SetActive(false);
                    }
                    // When the meld animation's time passes its length, the full cloud appears.
                    if (SP_MeldCloud.time > SP_MeldCloud.length) {
                        mStep += 1;
                        SP_Cloud.gameObject.SetActive(true);
                        mIsComplete = true;
                        return;
                    }
                    break;
                case 2:
                    // The first frame of step 2 only hides the meld sprite, so drifting starts on
                    // the next frame.
                    if (mIsComplete) {
                        mIsComplete = false;
                        SP_MeldCloud.gameObject.SetActive(false);
                    }
                    else {
                        Vector3 sunPosition = Com.Game.BaseGame.runtimeGame.sun.transform.position;
                        Vector3 position = cacheTransform.position;
                        Vector3 direct = sunPosition - position;
                        direct.z = 0;
                        // The cloud drifts 0.4 units per second toward the sun. Arrival uses the
                        // distance measured before this move, with a threshold of 0.01 units
                        // (sqrMagnitude 0.0001).
                        float offset = 0.4f * Timer.deltaTime;
                        position += direct.normalized * offset;
                        cacheTransform.position = position;
                        if (direct.sqrMagnitude < 0.0001f) {
                            mStep += 1;
                            mIsComplete = true;
                            // The collider is enabled only here, so presses are possible only from
                            // step 3 on.
                            volumu.enabled = true;
                            return;
                        }
                    }
                    break;
                case 3:
                    break;
            }
        }
    }

    public void Dispose()
    {
        volumu.enabled = false;
        // Clearing mIsPlaying stops Update before the object goes back to the pool.
        mIsPlaying = false;
        PoolKit.ResPool("Other/楼层_要塞楼层_状态一_烟雾").Return(cacheGameObject);
    }

    private void OnSmokePress(GameObject go)
    {
        // Presses before the cloud has reached the sun do nothing.
        if (mStep >= 3)
        {
            SpritePoolHelper helper = PoolKit.ResPool("Other/烟雾消散").SpawnMono<SpritePoolHelper>();
            helper.Play(transform.position, "Other/烟雾消散", "Other");
            Dispose();
        }
    }
}
