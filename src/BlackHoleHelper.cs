/*
 * Runs a black-hole effect in stages. A black sprite scales up, a rotating vortex fades in, and
 * light streaks fly inward from just outside the world, after which a fade-out ends in Stop. Play
 * resets the sprites and enters the fade-in state of a StateQueue, which Update advances while the
 * effect is playing. Once the vortex is fully shown, m_isReady is set, and Update then tells
 * hitable towers, balloons and ready units, plus magic actors when requested, to move toward the
 * hole. The fade-in hands over to the fade-out once all streaks have finished, and the fade-out
 * calls Stop, which fires and clears onComplete. A static per-Transform cache of BlackHoleParam
 * gives each pulled object a fixed start point and direction toward the vortex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Code.Actor;
using Com.Game;
using Com.Motion;
using UnityEngine;
using Code.Tool;

/// <summary>
/// Holds the pull path of one target: its start position, a unit direction toward the vortex plus
/// offset, the straight-line distance, and a length equal to 1.5 times that distance.
/// </summary>
public class BlackHoleParam
{
    public Vector3 start;
    public Vector3 vector;
    public Vector3 offset;
    public float distance;
    public float time;
    public float length;
}

public class BlackHoleHelper : MonoBehaviour
{
    public UISprite SP_Vortex;
    public UISprite SP_BlackHole;
    public List<UISprite> SP_Lightings;
    public List<UISprite> SP_Rays;

    private float mTime;
    private bool mIsPlaying;

    private bool m_isReady;
    private bool m_isAsorbMagic;
    private AudioObject m_audioObject;

    /// <summary>
    /// Because the cache is static, every instance shares it. It is keyed by the pulled object's
    /// Transform and is emptied whenever any BlackHoleHelper is destroyed.
    /// </summary>
    private static Dictionary<Transform, BlackHoleParam> mBlackHoleParams
        = new Dictionary<Transform, BlackHoleParam>();

    [StateQueueView]
    [SerializeField]
    private StateQueue m_stateQueue;
    /// <summary>
    /// Holds one proxy per lighting sprite followed by one per ray sprite. The list is built only
    /// once, on the first Play.
    /// </summary>
    private List<LightingProxy> m_lightingProxies;

    [SerializeField]
    [CallFunction("InitRef")]
    private bool _InitRef;

    [SerializeField]
    [CallFunction("FindRef")]
    private bool _FindRef;

    /// <summary>
    /// The first call for a target records the target's current position and computes its path.
    /// Later calls return the same object until RemoveBlackHoleParam, so the path stays fixed while
    /// the target moves. Example: a target at (0,0) with the vortex at (3,4) gets a vector of
    /// (0.6,0.8), a distance of 5 and a length of 7.5.
    /// </summary>
    public static BlackHoleParam GetBlackHoleParam(Transform target)
    {
        if (!mBlackHoleParams.ContainsKey(target))
        {
            var blackHoleHelper = Singleton<GameObjectReference>.IN.blackHoleHelper;

            var param = new BlackHoleParam();
            param.start = target.position;

            // With offset set to 0, both Random.Range calls return 0, so the aim point is exactly
            // the vortex centre.
            var offset = 0f;
            param.offset = new Vector3(UnityEngine.Random.Range(-offset, offset),
                UnityEngine.Random.Range(-offset, offset), 0);

            // This reads the vortex's world position through the GameObjectReference singleton at
            // the moment of the first call for this target.
            param.vector = blackHoleHelper.SP_Vortex.cachedTransform.position + param.offset - param.start;
            param.vector.z = 0;
            param.distance = param.vector.magnitude;
            param.vector.Normalize();

            param.length = (param.distance / 2) * 3;

            mBlackHoleParams.Add(target, param);
            return param;
        }
        else
        {
            return mBlackHoleParams[target];
        }
    }

    public static void RemoveBlackHoleParam(Transform target)
    {
        mBlackHoleParams.Remove(target);
    }

    public void OnDestroy()
    {
        mBlackHoleParams.Clear();
    }

    public bool isPlaying { get { return mIsPlaying; } }
    public bool isReady { get { return m_isReady; } }

    public float absorbEffectDistance = 0.2f;

    private void InitRef()
    {
        SP_Vortex.gameObject.SetActive(false);
        SP_BlackHole.gameObject.SetActive(false);

        foreach (var item in SP_Lightings)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in SP_Rays)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Children are found by exact name, including the trailing space. The lighting and ray lists
    /// collect every child with a matching name, in child order.
    /// </summary>
    private void FindRef()
    {
        SP_Vortex = transform.Find("魔法_黑洞_漩涡 ").GetComponent<UISprite>();
        SP_BlackHole = transform.Find("魔法_黑洞_黑暗 ").GetComponent<UISprite>();

        SP_Lightings = new List<UISprite>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i);
            if (item.name == "魔法_黑洞_光点 ")
            {
                SP_Lightings.Add(item.GetComponent<UISprite>());
            }
        }

        SP_Rays = new List<UISprite>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var item = transform.GetChild(i);
            if (item.name == "魔法_黑洞_光线 ")
            {
                SP_Rays.Add(item.GetComponent<UISprite>());
            }
        }
    }

    /// <summary>
    /// An instance that has not been played hides itself on Start, so it stays invisible until Play
    /// is called.
    /// </summary>
    private void Start()
    {
        if (!mIsPlaying)
            gameObject.SetActive(false);
    }

    public void Play(bool isAsorbMagic)
    {
        GameAudioManager.PlaySound("黑洞开启");
        m_audioObject = GameAudioManager.PlaySound("黑洞过程");

        gameObject.SetActive(true);
        m_isAsorbMagic = isAsorbMagic;
        m_isReady = false;
        mIsPlaying = true;
        mTime = 0;

        SP_BlackHole.gameObject.SetActive(true);

        // This near-zero scale keeps the hole invisible until the fade-in state sets it to 0.1 on
        // its enter frame.
        SP_BlackHole.cachedTransform.localScale = new Vector3(0.001f, 0.001f, 0);

        SP_Vortex.gameObject.SetActive(true);
        SP_Vortex.enabled = false;

        foreach (var item in SP_Lightings)
        {
            item.gameObject.SetActive(true);
            item.enabled = false;
            item.alpha = 0f;
            item.cachedTransform.localPosition = Vector3.zero;
        }
        foreach (var item in SP_Rays)
        {
            item.gameObject.SetActive(true);
            item.enabled = false;
            item.alpha = 0f;
            item.cachedTransform.localPosition = Vector3.zero;
        }

        if (m_stateQueue == null)
        {
            m_stateQueue = new StateQueue();
        }

        // The states and proxies are set up only once, because stateCount is nonzero on later
        // plays. Lighting proxies do not rotate and get a size of 1 to 1.2. Ray proxies rotate
        // toward the centre and get a size of 1 to 1.5.
        if (m_stateQueue.stateCount == 0)
        {
            m_stateQueue.AddState(new StateQueue.Statement(OnBlackHoleFadeInState));
            m_stateQueue.AddState(new StateQueue.Statement(OnBlachHoleFadeOutState));

            m_lightingProxies = new List<LightingProxy>();
            m_lightingProxies.Clear();
            for (int i = 0; i < SP_Lightings.Count; i++)
            {
                var item = SP_Lightings[i];
                m_lightingProxies.Add(new LightingProxy(item, false, 1f, 1.2f));
            }
            for (int i = 0; i < SP_Rays.Count; i++)
            {
                var item = SP_Rays[i];
                m_lightingProxies.Add(new LightingProxy(item, true, 1f, 1.5f));
            }
        }
        m_stateQueue.EnterSingleState(new StateQueue.Statement(OnBlackHoleFadeInState));
    }

    public Action onComplete;

    /// <summary>
    /// Stop stops the looping sound, hides every part and exits all queue states. It then calls
    /// onComplete at most once and clears it, so a callback set for one run does not fire on the
    /// next. It relies on m_stateQueue, which Play creates. The fade-out state calls it from inside
    /// m_stateQueue.Update.
    /// </summary>
    public void Stop()
    {
        GameAudioManager.PlaySound("黑洞结束");
        if (m_audioObject)
        {
            GameAudioManager.StopSound(m_audioObject);
            m_audioObject = null;
        }

        gameObject.SetActive(false);
        m_isReady = false;
        mIsPlaying = false;

        mTime = 0;

        SP_Vortex.gameObject.SetActive(false);
        SP_BlackHole.gameObject.SetActive(false);

        foreach (var item in SP_Lightings)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in SP_Rays)
        {
            item.gameObject.SetActive(false);
        }

        m_stateQueue.ExitAll();

        if (onComplete != null)
        {
            onComplete();
            onComplete = null;
        }
    }

    private void Update()
    {
        if (mIsPlaying)
        {
            m_stateQueue.Update();
        }

        BaseGame game = BaseGame.runtimeGame;
        // While m_isReady is set, every frame asks each hitable tower and balloon to move toward
        // the hole. Magic actors are included only when Play was given true, and units only once
        // their ready flag is set.
        if (m_isReady)
        {
            game.towerCollection.DoAllHitable(delegate(Tower tw) {
                tw.MoveToBlackHole();
                return false;
            });
            game.balloonCollection.DoAllHitable(delegate(Balloon b) {
                b.MoveToBlackHole();
                return false;
            });

            if (m_isAsorbMagic)
            {
                game.magicCollection.DoAllHitable(delegate(MagicActor m) {
                    m.MoveToBlackHole();
                    return false;
                });
            }

            game.unitCollection.DoAllHitable(delegate(UnitActor u) {
                if (u.ready)
                {
                    u.MoveToBlackHole();
                }
                return false;
            });
        }
    }

    /// <summary>
    /// Fade-in timeline: the hole's scale eases from 0.1 to 3500 over 2 s. The vortex stays hidden
    /// for 1.5 s, then grows to its full 552x534 over 0.5 s while rotating at -20 degrees per
    /// second. From 2.0 s onward, m_isReady is set and the streaks are updated.
    /// </summary>
    private void OnBlackHoleFadeInState(StateQueue.State state)
    {
        if (state.isEnterState)
        {
            SP_BlackHole.cachedTransform.localScale = new Vector3(0.1f, 0.1f, 1f);
            SP_Vortex.enabled = true;
            SP_Vortex.alpha = 0;
            SP_Vortex.cachedTransform.localEulerAngles = Vector3.zero;
        }

        // Dividing time by 2 and clamping to 0–1 pins the scale at 3500 after 2 s. The Min call
        // caps any overshoot from the ease.
        float size = Mathf.Min(3500, Com.Tween.eTween.Ease.InExpo(0.1f, 3500, Mathf.Clamp01(state.time / 2)));
        SP_BlackHole.cachedTransform.localScale = new Vector3(size, size, 1);

        float delay = 1.5f;
        if (state.time < delay)
        {
            SP_Vortex.alpha = 0f;
        }
        else
        {
            Vector3 size1 = new Vector3(552f, 534f, 1);
            size1 *= Mathf.Min(1, Com.Tween.eTween.Ease.OutQuint(0.1f, 1, ((state.time - delay) / 0.5f)));
            SP_Vortex.cachedTransform.localScale = size1;
            // The alpha equals the time past the delay, capped at 1. So a time of 1.8 gives 0.3,
            // and full opacity is reached at 2.5.
            SP_Vortex.alpha = Math.Min(1f, state.time - delay);

            SP_Vortex.cachedTransform.Rotate(new Vector3(0, 0, -20) * Timer.deltaTime, Space.World);

            if (state.time > delay + 0.5f)
            {
                m_isReady = true;

                bool isPlay = false;

                // For the first 2 s after the vortex is ready (state time 2 to 4), streaks always
                // keep spawning. After that, they keep spawning only while any tower remains.
                // Example: at time 4.5 with no towers, isPlay is false, no new streaks start, and
                // the fade-out begins once every proxy is back in Wait.
                var fadeoutTime = state.time - delay - 0.5f;
                if (fadeoutTime > 2)
                {
                    var g = BaseGame.runtimeGame;

                    if (g.towerCollection.count != 0)
                    {
                        isPlay = true;
                    }
                }
                else
                {
                    isPlay = true;
                }

                if (UpdateAllProxies(isPlay))
                {
                    m_stateQueue.EnterSingleState(new StateQueue.Statement(OnBlachHoleFadeOutState));
                }
            }
        }
    }

    /// <summary>
    /// During the fade-out, the proxies keep updating with isPlay false, so streaks in flight
    /// finish. The hole shrinks from 3500 to 1 over 2 s. The vortex scale falls toward 0.3 of full
    /// and its alpha toward 0 over 1.5 s, and the Max floors hold both once t passes 1. Stop runs
    /// at 2 s.
    /// </summary>
    private void OnBlachHoleFadeOutState(StateQueue.State state)
    {
        float outTime = 2f;

        UpdateAllProxies(false);

        float size = Mathf.Max(1, Com.Tween.eTween.Ease.InQuad(3500, 1, state.time / outTime));
        SP_BlackHole.cachedTransform.localScale = new Vector3(size, size, 1);

        float temp = state.time;
        float delay = 1.5f;
        if (temp >= 0f)
        {
            float t = temp / delay;
            var size1 = new Vector3(552, 534, 1);
            size1 *= Mathf.Max(0.1f, Com.Tween.eTween.Ease.InQuart(1, 0.3f, t));

            SP_Vortex.cachedTransform.localScale = size1;
            SP_Vortex.alpha = Mathf.Max(0f, Com.Tween.eTween.Ease.InQuart(1, 0f, t));
        }

        SP_Vortex.cachedTransform.Rotate(new Vector3(0, 0, -20) * Timer.deltaTime, Space.World);
        if (state.time >= outTime)
        {
            Stop();
        }
    }

    /// <summary>
    /// Starts or stops each proxy and advances it by the frame time. The method returns true only
    /// when isPlay is false and every proxy is in Wait. With an empty list and isPlay false, 0
    /// equals 0, so it returns true at once.
    /// </summary>
    private bool UpdateAllProxies(bool isPlay)
    {
        float dt = Timer.deltaTime;
        int num = 0;
        for (int i = 0; i < m_lightingProxies.Count; i++)
        {
            var item = m_lightingProxies[i];
            if (isPlay)
            {
                if (!item.isPlaying)
                {
                    item.Play();
                }
            }
            else
            {
                if (item.isPlaying)
                {
                    item.Stop();
                }
                if (!item.isMoving)
                {
                    num++;
                }
            }
            item.Update(this, dt);
        }
        if (!isPlay && num == m_lightingProxies.Count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drives one streak sprite through the cycle Wait, Build, Move and back to Wait. Build places
    /// the sprite on a random edge of the enlarged world bounds. Move flies it toward the vortex
    /// while scaling and fading it. Wait counts down a delay and restarts the cycle only while
    /// isPlaying is set.
    /// </summary>
    class LightingProxy
    {
        enum LightingProxyState
        {
            Wait,
            Build,
            Move
        }

        LightingProxyState m_state;

        float m_delay;
        /// <summary>
        /// This is the squared planar distance from the spawn point to the centre, taken at build
        /// time. Move divides the current squared distance by it to get progress.
        /// </summary>
        float m_maxSqrtDis;
        float m_speed;
        Vector2 m_defaultScale;
        float m_scale;

        float m_minSize;
        float m_maxSize;

        public UISprite sprite { get; private set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isMoving is true in both Build and Move. UpdateAllProxies uses it to tell whether a
        /// streak has finished.
        /// </summary>
        public bool isMoving { get { return m_state != LightingProxyState.Wait; } }

        public bool isRotateTowardCenter { get; private set; }

        /// <summary>
        /// The constructor activates the sprite and records its current local scale, which Move
        /// uses as the base for scaling.
        /// </summary>
        public LightingProxy(UISprite sprite, bool rotateTowardCenter,
            float minSize, float maxSize)
        {
            this.sprite = sprite;
            this.sprite.gameObject.SetActive(true);
            this.isPlaying = false;
            this.m_state = LightingProxyState.Wait;
            this.sprite.alpha = 0f;
            this.isRotateTowardCenter = rotateTowardCenter;
            this.m_minSize = minSize;
            this.m_maxSize = maxSize;
            this.m_defaultScale = sprite.cachedTransform.localScale;
        }

        private void NewDelayTime()
        {
        }

        public void Play()
        {
            this.isPlaying = true;
            NewDelayTime();
        }

        public void Stop()
        {
            this.isPlaying = false;

        }

        public void Update(BlackHoleHelper helper, float deltaTime)
        {
            var center = helper.SP_Vortex.cachedTransform.position;
            Vector3 vectorToCenter;
            switch (m_state)
            {
                case LightingProxyState.Build:
                    this.sprite.gameObject.SetActive(true);
                    this.sprite.enabled = true;
                    this.sprite.alpha = 0f;

                    var bound = BaseGame.runtimeGame.worldBound;
                    // The world bounds are enlarged by a factor of 1.2 before a spawn point is
                    // picked, so streaks start outside the visible edges.
                    bound.size *= 1.2f;
                    var min = bound.min;
                    var max = bound.max;

                    // The integer overload of Random.Range excludes its maximum, so loc is 0 to 3.
                    // These pick the top, left, right and bottom edge, each at a random point
                    // along it.
                    var loc = UnityEngine.Random.Range(0, 4);
                    switch (loc)
                    {
                        case 0:
                            var randomX = UnityEngine.Random.Range(min.x, max.x);
                            var newPostion = new Vector3(randomX, max.y);
                            TransformHelper.PositionXY(sprite.cachedTransform, randomX, max.y);
                            vectorToCenter = center - sprite.cachedTransform.position;
                            vectorToCenter.z = 0f;
                            m_maxSqrtDis = vectorToCenter.sqrMagnitude;
                            break;
                        case 1:
                            var randomY = UnityEngine.Random.Range(min.y, max.y);
                            newPostion = new Vector3(min.x, randomY);
                            TransformHelper.PositionXY(sprite.cachedTransform, min.x, randomY);
                            vectorToCenter = center - sprite.cachedTransform.position;
                            vectorToCenter.z = 0f;
                            m_maxSqrtDis = vectorToCenter.sqrMagnitude;
                            break;
                        case 2:
                            randomY = UnityEngine.Random.Range(min.y, max.y);
                            newPostion = new Vector3(max.x, randomY);
                            TransformHelper.PositionXY(sprite.cachedTransform, max.x, randomY);
                            vectorToCenter = center - sprite.cachedTransform.position;
                            vectorToCenter.z = 0f;
                            m_maxSqrtDis = vectorToCenter.sqrMagnitude;
                            break;
                        case 3:
                            randomX = UnityEngine.Random.Range(min.x, max.x);
                            newPostion = new Vector3(randomX, min.y);
                            TransformHelper.PositionXY(sprite.cachedTransform, randomX, min.y);
                            vectorToCenter = center - sprite.cachedTransform.position;
                            vectorToCenter.z = 0f;
                            m_maxSqrtDis = vectorToCenter.sqrMagnitude;
                            break;
                    }

                    // Each flight gets a speed of 2 to 3 units per second and a peak scale between
                    // m_minSize and m_maxSize.
                    m_speed = UnityEngine.Random.Range(2f, 3f);
                    sprite.pixelScale = new Vector3(2, 2, 1);
                    m_scale = UnityEngine.Random.Range(m_minSize, m_maxSize);
                    m_state = LightingProxyState.Move;
                    break;
                case LightingProxyState.Move:

                    vectorToCenter = center - sprite.cachedTransform.position;
                    vectorToCenter.z = 0f;
                    var sSqrt = vectorToCenter.sqrMagnitude;
                    var dis = m_speed * deltaTime;

                    // Progress p is 0 at the spawn point and 1 at the centre. Example: spawned 3
                    // away (squared 9) and now 1.5 away (squared 2.25), p is 0.75. The scale then
                    // eases from m_scale toward 0.1, plus 0.3.
                    var p = 1f - sSqrt / m_maxSqrtDis;
                    float finalScale = Com.Tween.eTween.Ease.InExpo(m_scale, 0.1f, p) + 0.3f;

                    // 缩放
                    sprite.cachedTransform.localScale = m_defaultScale * finalScale;

                    // 动画效果，设置透明度，半透明水平时候最大
                    if (p <= 0.5f)
                    {
                        float alpha = Com.Tween.eTween.Ease.OutCirc(0f, 1f, p / 0.5f);
                        sprite.alpha = alpha + 0.3f;
                    }
                    else
                    {
                        float alpha = Com.Tween.eTween.Ease.InCirc(1f, 0f, (p - 0.5f) / 0.5f);
                        sprite.alpha = alpha + 0.3f;
                    }

                    // 转向
                    if (sSqrt > 0)
                    {
                        var angle = GameTools.Angle(vectorToCenter, Vector3.right);
                        if (isRotateTowardCenter)
                        {
                            sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, angle);
                        }
                    }

                    // The sprite moves one step of speed times dt while it is farther than that
                    // step. Otherwise it is hidden and returned to Wait without snapping to the
                    // centre. Example: at speed 2.5 and dt 0.02, the step is 0.05.
                    if (sSqrt > dis * dis)
                    {
                        var newPostion = sprite.cachedTransform.position;
                        vectorToCenter.Normalize();
                        newPostion += vectorToCenter * dis;
                        sprite.transform.position = newPostion;
                    }
                    else
                    {
                        this.sprite.alpha = 0f;
                        NewDelayTime();
                        m_state = LightingProxyState.Wait;
                    }
                    break;
                case LightingProxyState.Wait:
                    m_delay -= deltaTime;

                    // A stopped proxy stays in Wait, which lets UpdateAllProxies count it as
                    // finished.
                    if (m_delay <= 0f && isPlaying)
                    {
                        m_state = LightingProxyState.Build;
                    }
                    break;
            }
        }

        public void Dispose()
        {
            sprite = null;
        }
    }
}
