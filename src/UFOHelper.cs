/*
 * Runs a UFO cutscene that drains the player's mana. Play pauses sound and game time, resets
 * randomized sprites, takes over the camera controller and starts a state queue. Four states run
 * in order, each entering the next once its timer passes: the camera pans to the UFO, the UFO
 * slides in, power sprites fly into it while mana drops to zero, and the UFO slides out. The last
 * state gives the camera back at its saved height and calls Stop, which resumes sound and time.
 */
using System.Collections.Generic;
using Com.Game;
using Com.Motion.LeapLibrary;
using UnityEngine;

/// <summary>
/// 飞碟的辅助类
/// </summary>
public class UFOHelper : MonoBehaviour
{

    /// <summary>
    /// Each entry gets a UFOParam on every Play and a PowerSprite the first time powerSprites is
    /// built.
    /// </summary>
    public UISprite[] sprites;
    public UISprite SP_Ufo;
    public UISprite SP_Lighting;
    /// <summary>
    /// Indexed at 0 and 1 as the lower and upper bound of each sprite's random delay, so it needs
    /// at least two values.
    /// </summary>
    public float[] delay;
    public float speed;
    public PowerSprite[] powerSprites;

    private bool mIsPlaying;

    public bool isPlaying
    {
        get
        {
            return this.mIsPlaying;
        }
    }


    /// <summary>
    /// 播放
    /// </summary>
    public void Play()
    {
        GameAudioManager.PauseAllSound();

        // The queue and its four registered states are built on the first Play and reused by later
        // plays.
        if (this.mStateQueue == null)
        {
            mStateQueue = new StateQueue();
            mStateQueue.byTimeScale = false;
            mStateQueue.AddState(new StateQueue.Statement(CAMEAR_FADE_IN_STATE));
            mStateQueue.AddState(new StateQueue.Statement(UFO_FLY_IN_STATE));
            mStateQueue.AddState(new StateQueue.Statement(UFO_ABSORB_POWER_STATE));
            mStateQueue.AddState(new StateQueue.Statement(UFO_MOVE_OUT_STATE));
        }

        GameProgress.PlayAnimation();
        this.gameObject.SetActive(true);
        mIsPlaying = true;
        // Game time stays paused until Stop; the queue is set not to use time scale, and the power
        // sprites advance with Timer.appDeltaTime.
        Timer.Pause(this);
        this.step = 0;
        this.mTime = 0;
        this.mUfoParams = new List<UFOParam>();
        for (int i = 0, count = this.sprites.Length; i < count; i++)
        {
            UFOParam param = new UFOParam();

            UISprite sprite = this.sprites[i];
            this.InitSprite(sprite, param);
            this.mUfoParams.Add(param);
        }

        // Built only when the field is null: one PowerSprite per entry in sprites, each wrapping
        // the same UISprite.
        if (powerSprites == null)
        {
            powerSprites = new PowerSprite[sprites.Length];
            for (int i = 0; i < this.powerSprites.Length; i++)
            {
                this.powerSprites[i] = new PowerSprite() { sprite = this.sprites[i] };
                this.powerSprites[i].Init();
            }
        }

        mCamera = Singleton<GameObjectReference>.IN.cameraController;
        mCamera.mouseEnable = false;
        mCamera.lerpSpeed = 5;
        // Saved so the final state can return the camera to the height it had before the cutscene.
        this.mCameraPosition = mCamera.mTargetPosition;

        Vector3 pos = BaseGame.runtimeGame.skyTown.transform.position;
        // The UFO starts off to the left at x = -1.2, at the sky town's height, and keeps its own
        // z.
        pos.x = -1.2f;
        pos.y = pos.y;
        pos.z = this.transform.position.z;
        this.transform.position = pos;
        this.SP_Lighting.alpha = 0;
        mStateQueue.EnterSingleState(new StateQueue.Statement(CAMEAR_FADE_IN_STATE));


    }

    /// <summary>
    /// 停止
    /// </summary>
    void Stop()
    {
        GameAudioManager.ResumeAllSound();
        GameProgress.StopAnimation();
        this.gameObject.SetActive(false);
        mStateQueue.ExitAll();
        Timer.Resume(this);
    }


    [System.Serializable]
    class UFOParam
    {
        public float delay;
        public Vector3 vector;
        public float distance;
        public float remain;
    }

    public int step;
    List<UFOParam> mUfoParams;
    public float mTime;
    private float mMana;
    private Com.Game.UICameraController mCamera;
    private Vector3 mCameraPosition;

    private void InitSprite(UISprite sprite, UFOParam param)
    {
        param.delay = UnityEngine.Random.Range(this.delay[0], this.delay[1]);
        // Offsets reach at most 60 sideways and about 290 to 310 downward. The magnitude is taken
        // before normalizing, so (0, -300) gives distance 300 and vector (0, -1).
        param.vector = new Vector3(UnityEngine.Random.Range(-60f, 60f), UnityEngine.Random.Range(-290f, -310f), 0);
        sprite.alpha = 0;
        sprite.cachedTransform.localPosition = param.vector;
        param.distance = param.vector.magnitude;
        param.remain = param.distance;
        param.vector.Normalize();

        sprite.pixelScale = Vector3.one;
    }

    private void CAMEAR_FADE_IN_STATE(StateQueue.State state)
    {
        Vector3 from = mCamera.cacheTransform.position;
        Vector3 to = this.transform.position;
        to.x = 0;
        to.y = to.y;
        to.z = from.z;
        // Two-second pan. Because from is read fresh from the camera each frame, every frame moves
        // a growing fraction of the distance that is left, e.g. at percent 0.5 the camera goes
        // halfway from where it currently is.
        float percent = state.time / 2f;
        if (percent <= 1)
        {
            float y = from.y * (1 - percent) + to.y * percent;
            mCamera.MoveTo(y);
            mCamera.Lerp(false);
        }
        else
        {
            // Past two seconds the camera snaps to the target height and the queue switches to the
            // fly-in state.
            mCamera.MoveTo(to.y);
            mCamera.Lerp(false);
            this.mStateQueue.EnterSingleState(new StateQueue.Statement(UFO_FLY_IN_STATE));
        }
    }

    private void UFO_FLY_IN_STATE(StateQueue.State state)
    {
        if (state.isEnterState)
        {
            //播放声音
            if (m_flyInAudioObject == null)
            {
                m_flyInAudioObject = GameAudioManager.PlaySound("飞碟");
            }
        }

        this.mCamera.Lerp(false);
        float percent = state.time / 2f;
        if (percent <= 1)
        {
            Vector3 pos = this.transform.position;
            // OutQuart eases x from -1.2 to 0 over two seconds, fast at first and slow at the end.
            pos.x = Ease.OutQuart(-1.2f, 0, percent);
            this.transform.position = pos;
        }
        else
        {
            var pos = this.transform.position;
            pos.x = 0;
            this.transform.position = pos;
            this.mStateQueue.EnterSingleState(new StateQueue.Statement(UFO_ABSORB_POWER_STATE));
        }
    }

    AudioObject m_flyInAudioObject;
    AudioObject m_absorbAudioObject;


    private void UFO_ABSORB_POWER_STATE(StateQueue.State state)
    {
        if (state.isEnterState)
        {
            //播放声音
            if (m_absorbAudioObject == null)
            {
                m_absorbAudioObject = GameAudioManager.PlaySound("飞碟吸魔法");
            }
            //重新初始化
            for (int i = 0; i < this.powerSprites.Length; i++)
            {
                this.powerSprites[i].Init();
            }
        }


        float duration = 4f;
        // Completion needs both the four seconds to pass and every power sprite to report success
        // on this frame; any sprite still in flight keeps it false.
        bool isComplete = false;
        if (state.time > duration)
        {
            isComplete = true;
        }

        var pos = this.SP_Ufo.cachedTransform.localPosition;
        for (int i = 0; i < this.powerSprites.Length; i++)
        {
            if (!this.powerSprites[i].Update(isComplete, pos))
            {
                isComplete = false;
            }
        }

        // The clamped fraction reaches 1 once the state has run four seconds; mana is also set to
        // exactly 0 below once the lighting has faded.
        float value = Ease.linear(Singleton<GameManager>.IN.player.GetManaValue(), 0, Mathf.Clamp01(state.time / duration));
        Singleton<GameManager>.IN.player.SetManaValue(value);


        if (!isComplete)
        {
            // While not complete, the beam fades in at 4 per second and reaches full alpha within
            // a quarter second.
            this.SP_Lighting.alpha += 4 * Timer.appDeltaTime;
            if (this.SP_Lighting.alpha > 1)
            {
                this.SP_Lighting.alpha = 1;
            }
        }
        else
        {
            this.SP_Lighting.alpha -= 4 * Timer.appDeltaTime;
            if (this.SP_Lighting.alpha < 0)
            {
                this.SP_Lighting.alpha = 0;
            }

            // Only after the beam has fully faded is mana forced to zero and the move-out state
            // entered; the absorb sound fades over half a second.
            if (SP_Lighting.alpha <= 0)
            {
                Singleton<GameManager>.IN.player.SetManaValue(0);
                this.mStateQueue.EnterSingleState(new StateQueue.Statement(UFO_MOVE_OUT_STATE));
                if (m_absorbAudioObject)
                {
                    m_absorbAudioObject.Stop(0.5f);
                    m_absorbAudioObject = null;
                }
            }
        }
    }

    /// <summary>
    /// Particle that waits a random delay, then flies from a random start to the UFO's position
    /// while fading and shrinking to half size. After landing it restarts unless the caller reports
    /// success.
    /// </summary>
    public class PowerSprite
    {
        public UISprite sprite;
        public float delay;
        public float duration;
        public float time;
        public bool enable;
        public bool isComplete;
        public Vector3 start;
        public void Init()
        {
            this.sprite.alpha = 0;
            TransformHelper.LocalPositionXY(this.sprite.cachedTransform, UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-100, 100));
            this.sprite.pixelScale = new Vector3(1, 1, 1);
            start = this.sprite.cachedTransform.localPosition;
            start.z = 0;
            this.time = 0;
            this.duration = UnityEngine.Random.Range(0.4f, 0.6f);
            this.delay = UnityEngine.Random.Range(0, 0.1f);
        }

        /// <summary>
        /// Returns false while the sprite is in flight; while delayed or once landed it returns
        /// isSucess, so a sprite still waiting out its delay never holds completion back.
        /// </summary>
        public bool Update(bool isSucess, Vector3 end)
        {
            //延迟，还没有准备
            if (this.delay > 0)
            {
                this.delay -= Timer.appDeltaTime;
                return isSucess;
            }


            this.time += Timer.appDeltaTime;
            float duration = time / this.duration;
            if (duration > 1)
            {
                duration = 1;
            }
            this.sprite.alpha = GameTools.GetFadeValue(duration, 0.3f);

            end.z = 0;
            this.sprite.cachedTransform.localPosition = Vector3.Lerp(start, end, duration);
            this.sprite.pixelScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(0.5f, 0.5f, 1), duration);

            if (duration < 1)
            {
                //没有动画
                return false;
            }

            //如果失败了 ，进行初始化
            if (!isSucess)
            {
                // Restarting picks a new start, duration and delay, so particles keep streaming
                // until the four seconds are up.
                Init();
            }

            return isSucess;
        }
    }

    StateQueue mStateQueue;

    public void UFO_MOVE_OUT_STATE(StateQueue.State state)
    {
        // The fly-in sound kept from the earlier state fades out over two seconds when this state
        // is entered.
        if (state.isEnterState && m_flyInAudioObject)
        {
            m_flyInAudioObject.Stop(2f);
            m_flyInAudioObject = null;
        }

        float percent = state.time / 2f;
        if (percent <= 1)
        {
            Vector3 pos = this.transform.position;
            // InQuart eases x from 0 to 1.2 over two seconds, starting slowly and speeding up.
            pos.x = Ease.InQuart(0, 1.2f, percent);
            this.transform.position = pos;
        }
        else
        {
            // After two seconds, mouse input is re-enabled, the camera goes back to its saved
            // height, and Stop hides the object and resumes time.
            this.mIsPlaying = false;
            this.mCamera.mouseEnable = true;
            this.mCamera.UpdateConfig();
            this.mCamera.MoveTo(this.mCameraPosition.y);
            this.Stop();
        }
    }

    void Update()
    {
        // The queue exists only after the first Play; before that, Update does nothing.
        if (mStateQueue != null)
        {
            mStateQueue.Update();
        }
    }
}
