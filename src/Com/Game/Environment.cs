/*
 * Manages the level's background texture, weather particles and weather sound. It keeps a default
 * weather from the runtime level plus a list of timed, source-tagged overrides, where the last one
 * added wins. Each Update tints by fog, applies the winning weather through SetEnviourment, counts
 * override timers down, and cross-fades between two UITexture slots, swapping main and other when
 * the incoming one reaches full alpha. Intialize must run before Update, since it fetches both
 * textures and builds the default.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Com.Game
{
    [Serializable]
    public class Environment
    {
        public UITexture main;
        public UITexture other;
        public ParticleSystem snow;
        public ParticleSystem rain;
        public Material snowMaterial;
        public Material rainMaterial;
        public bool isDay;
        public WeatherType weather;

        /// <summary>
        /// Records one weather request. time counts down in seconds from Timer.deltaTime, and the
        /// default uses float.MaxValue.
        /// </summary>
        private class WeatherChange
        {
            public object source;
            public bool dayTime;
            public WeatherType type;
            public string path;
            public float time;
            public void Dispose()
            {
                source = null;
            }
        }
        private List<WeatherChange> mChanges = new List<WeatherChange>();
        private Texture2D mTargetTexture;
        private WeatherChange mTarChange;
        private WeatherChange mDefaultWeather;
        private Color m_color;
        public Color color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
            }
        }
        /// <summary>
        /// Reports the weather being aimed for, which is the newest override or else the default.
        /// isDay and weather only change once a cross-fade finishes.
        /// </summary>
        public WeatherType current
        {
            get
            {
                if (mChanges.Count > 0)
                {
                    return mChanges[mChanges.Count - 1].type;
                }
                return mDefaultWeather.type;
            }
        }
        private AudioObject m_audioObject;
        public void Intialize()
        {
            color = Color.white;
            main = Singleton<GameObjectReference>.IN.enviourmentTexture[0];
            other = Singleton<GameObjectReference>.IN.enviourmentTexture[1];

            main.gameObject.SetActive(true);
            other.gameObject.SetActive(true);
            main.enabled = false;
            other.enabled = false;
            // Frees whatever texture the spare slot held before the first forced apply loads new
            // ones.
            Resources.UnloadAsset(other.mainTexture);
            isDay = BaseGame.runtimeLevel.dayTime;
            weather = BaseGame.runtimeLevel.weather;
            mDefaultWeather = new WeatherChange()
            {
                dayTime = BaseGame.runtimeLevel.dayTime,
                type = BaseGame.runtimeLevel.weather,
                time = float.MaxValue
            };

            rain.Simulate(0);
            rain.Stop();
            snow.Simulate(0);
            snow.Stop();

            // Forcing applies the default even though mTarChange is still unset, and skips the
            // transition sound.
            SetEnviourment(mDefaultWeather, true);

            rainMaterial.renderQueue = 4000;
            snowMaterial.renderQueue = 4000;
        }
        public void Pause()
        {
            if (rain.isPlaying) rain.Pause(); //初始化时，如果rain是stop或者rain发射结束，Pause会是非法的操作
            if (snow.isPlaying) snow.Pause(); //初始化时，如果snow是stop或者snow发射结束，Pause会是非法的操作
        }
        public void Resume()
        {
            if (rain.isPaused) rain.Play();
            if (snow.isPaused) snow.Play();
        }
        public void SetDefaultWeather(bool dayTime, WeatherType weather)
        {
            // A new object is built, so the reference check in SetEnviourment sees a change on the
            // next Update and starts a transition.
            this.mDefaultWeather = new WeatherChange()
            {
                dayTime = dayTime,
                type = weather,
                time = float.MaxValue
            };
        }
        private void SetEnviourment(WeatherChange weatherChange, bool force)
        {
            // The comparison is by reference. Re-applying the same WeatherChange each frame does
            // nothing unless force is set.
            if (this.mTarChange != weatherChange || force)
            {
                if (!force)
                {
                    GameAudioManager.PlaySound("天气转换");
                }
                this.mTarChange = weatherChange;
                Texture2D sourceTexture = null;
                switch (this.mTarChange.type)
                {
                    case WeatherType.Sunny:
                        if (this.mTarChange.dayTime)
                        {
                            sourceTexture = Resources.Load("Data/Environment/Day_Sunny") as Texture2D;
                        }
                        else
                        {
                            sourceTexture = Resources.Load("Data/Environment/Night_Sunny") as Texture2D;
                        }
                        rain.Stop();
                        snow.Stop();
                        // Remaining snowflakes get a 0.5 s lifetime so they clear out quickly
                        // instead of lingering after snow stops.
                        if (snow.particleCount > 0)
                        {
                            ParticleSystem.Particle[] target = new ParticleSystem.Particle[snow.particleCount];
                            snow.GetParticles(target);
                            for (int i = 0; i < target.Length; i++)
                            {
                                target[i].lifetime = 0.5f;
                            }
                            snow.SetParticles(target, target.Length);
                        }
                        if (m_audioObject != null)
                        {
                            GameAudioManager.StopSound(m_audioObject);
                            m_audioObject = null;
                        }
                        break;
                    case WeatherType.Snow:
                        if (this.mTarChange.dayTime)
                        {
                            sourceTexture = Resources.Load("Data/Environment/Day_Snow") as Texture2D;
                        }
                        else
                        {
                            sourceTexture = Resources.Load("Data/Environment/Night_Snow") as Texture2D;
                        }
                        rain.Stop();
                        snow.Play();
                        // The loop restarts only if a different loop is playing or none is, so
                        // staying in snow keeps the current sound.
                        if (m_audioObject != null && m_audioObject.name != "雪-循环")
                        {
                            GameAudioManager.StopSound(m_audioObject);
                            m_audioObject = GameAudioManager.PlaySound("雪-循环");
                        }
                        else if (m_audioObject == null)
                        {
                            m_audioObject = GameAudioManager.PlaySound("雪-循环");
                        }
                        break;
                    case WeatherType.Rain:
                        if (this.mTarChange.dayTime)
                        {
                            sourceTexture = Resources.Load("Data/Environment/Day_Rain") as Texture2D;
                        }
                        else
                        {
                            sourceTexture = Resources.Load("Data/Environment/Night_Rain") as Texture2D;
                        }
                        rain.Play();
                        snow.Stop();
                        if (snow.particleCount > 0)
                        {
                            ParticleSystem.Particle[] target = new ParticleSystem.Particle[snow.particleCount];
                            snow.GetParticles(target);
                            for (int i = 0; i < target.Length; i++)
                            {
                                target[i].lifetime = 0.5f;
                            }
                            snow.SetParticles(target, target.Length);
                        }
                        if (m_audioObject != null && m_audioObject.name != "雨-循环")
                        {
                            GameAudioManager.StopSound(m_audioObject);
                            m_audioObject = GameAudioManager.PlaySound("雨-循环");
                        }
                        else if (m_audioObject == null)
                        {
                            m_audioObject = GameAudioManager.PlaySound("雨-循环");
                        }
                        break;
                }
                // A cross-fade is needed only if main is not already showing the target texture.
                if (main.mainTexture != sourceTexture)
                {
                    if (other.mainTexture != null)
                    {
                        // If other already holds the target, its alpha is kept, so a fade in
                        // progress continues instead of restarting.
                        if (other.mainTexture != sourceTexture)
                        {
                            Resources.UnloadAsset(other.mainTexture);
                            other.mainTexture = sourceTexture;
                            other.alpha = 0;
                        }
                    }
                    else
                    {
                        other.mainTexture = sourceTexture;
                        other.alpha = 0;
                    }
                    mTargetTexture = sourceTexture;
                    other.enabled = true;
                    // Other is drawn above main while it fades in.
                    other.depth = 1;
                    main.depth = 0;
                }
                else
                {
                    // Main already matches, so any pending fade is cancelled and state is
                    // committed at once.
                    mTargetTexture = null;
                    other.enabled = false;
                    main.enabled = true;
                    isDay = mTarChange.dayTime;
                    weather = mTarChange.type;
                }
            }
        }
        public void AddWeatherChange(object source,WeatherType type, float time)
        {
            // dayTime is taken from the current isDay, so an override changes only the weather,
            // never day or night.
            mChanges.Add(new WeatherChange()
            {
                source = source,
                type = type,
                time = time,
                dayTime = isDay
            });
        }
        public void ClearWeatherChange(object source)
        {
            // Removes every override whose source is the same reference, whatever its remaining
            // time.
            mChanges.RemoveAll((w) =>
            {
                if (w.source==source)
                {
                    w.Dispose();
                    return true;
                }
                return false;
            });
        }
        /// <summary>
        /// Applies the same tint as Update but finishes a pending cross-fade in this call. Setting
        /// other's colour alpha to 1 makes the swap branch run immediately instead of over frames.
        /// </summary>
        public void UpdateEnviourmentNow()
        {
            float alpha = 1.0f;
            if (Singleton<GhostShockHelper>.IN.isShocking)
            {
                float progress = Singleton<GhostShockHelper>.IN.progress;
                // The shock curve scales only the RGB channels, darkening the backdrop without
                // making it transparent.
                alpha = Singleton<GhostShockHelper>.IN.shockCurce.Evaluate(progress);
            }
            if (mTargetTexture != null)
            {                                
                Vector3 v3 = main.cachedTransform.localPosition;
                v3.z = other.cachedTransform.localPosition.z;
                other.cachedTransform.localPosition = v3;
                other.color = new Color(color.r * alpha, color.g * alpha, color.b * alpha, 1);
                if (other.alpha >= 1)
                {
                    main.enabled = false;
                    main.alpha = 0;
                    UITexture temp = main;
                    this.main = other;
                    this.other = temp;
                    this.mTargetTexture = null;
                    isDay = mTarChange.dayTime;
                    weather = mTarChange.type;
                }
            }
            else
            {
                main.color = new Color(color.r * alpha, color.g * alpha, color.b * alpha, 1);
            }
        }
        public void Update()
        {
            // The tint is grey, with all three channels set to the fog effect value.
            float value = BaseGame.runtimeGame.sun.fogUnitObstacle.effectOfFog;            
            this.m_color = new Color(value,value,value,1);
            // Weather is applied before timers tick, so an override that expires this frame still
            // decides this frame's target.
            if (mChanges.Count > 0)
            {       
                SetEnviourment(mChanges[mChanges.Count - 1], false);
                 
            }
            else
            {
                mDefaultWeather.time = float.MaxValue;
                SetEnviourment(mDefaultWeather, false);
            }
            if (mChanges.Count > 0)
            {
                float dt = Timer.deltaTime;
                // i only advances when nothing is removed, because RemoveAt shifts the next item
                // into slot i.
                for (int i = 0; i < mChanges.Count; )
                {
                    WeatherChange change = mChanges[i];
                    change.time -= dt;
                    if (change.time <= 0)
                    {
                        change.Dispose();
                        mChanges.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            float alpha = 1.0f;
            if (Singleton<GhostShockHelper>.IN.isShocking)
            {
                float progress = Singleton<GhostShockHelper>.IN.progress;                
                alpha = Singleton<GhostShockHelper>.IN.shockCurce.Evaluate(progress);
            }
            if (mTargetTexture != null)
            {
                Vector3 v3 = main.cachedTransform.localPosition;
                v3.z = other.cachedTransform.localPosition.z;
                other.cachedTransform.localPosition = v3;
                // The incoming texture gains 3 alpha per second. At 60 fps that is about 0.05 per
                // frame, full after about 20 frames, when main and other swap roles.
                other.color = new Color(color.r*alpha, color.g*alpha, color.b * alpha, other.alpha + 3f * Timer.deltaTime);
                if (other.alpha >= 1)
                {
                    main.enabled = false;
                    main.alpha = 0;
                    UITexture temp = main;
                    this.main = other;
                    this.other = temp;
                    this.mTargetTexture = null;
                    isDay = mTarChange.dayTime;
                    weather = mTarChange.type;
                }
            }
            else
            {
                main.color = new Color(color.r*alpha, color.g*alpha, color.b * alpha, 1);
            }

        }
        public void UpdateTextureStretch()
        {
            float width = Singleton<GameManager>.IN.root.activeWidth;
            // Width is clamped to at least 768 before both slots are stretched horizontally.
            width = Mathf.Max(768, width);
            TransformHelper.LocalScaleX(main.cachedTransform,width);
            TransformHelper.LocalScaleX(other.cachedTransform, width);
        }
        /// <summary>
        /// Clear drops all overrides; the default weather is left as it is.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < mChanges.Count; i++)
            {
                mChanges[i].Dispose();
            }
            mChanges.Clear();
        }
    }
}
