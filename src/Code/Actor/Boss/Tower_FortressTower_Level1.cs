/*
 * Runs the fortress tower's first stage: two guns firing on their own timers, plus a periodic
 * smoke release built from two fog sprites and a pooled fog actor. Update advances the fog timer
 * only while playing and not paused. Each frame it also compares tower life with a configured
 * threshold; once life falls below it, this stage stops itself and starts the tower's transform
 * controller. Pause halts the guns and rewinds their sprites, and Resume restarts through Play,
 * which resets the fog timer.
 */
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_FortressTower_Level1 : MonoBehaviour, IConfigUpdate
    {
        public bool isPlaying;
        public bool isPause;
        public Tower_FortressTower tower;
        public GameObject cacheGameObject;
        /// <summary>
        /// Local points are read by index: 0 and 1 are the gun muzzles used by the guns, and 4 and
        /// 5 are fog spread points, so the array needs at least six entries.
        /// </summary>
        public Vector3[] pivot;
        public UISprite[] fogSprite;
        public Tower_Fortress_Level1_Gun[] Level1Guns;

        private float PARAM_FogInterval;
        private float PARAM_TransformLife;
        private float mFogTime;

        public void UpdateConfig()
        {
            PARAM_FogInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.要塞楼层.Lv1-烟雾释放间隔").floatValue;
            PARAM_TransformLife = Com.Data.Database.DataLibrary.IN.FindParam("楼层.要塞楼层.第二形态临界血量").floatValue;
            for (int i = 0; i < Level1Guns.Length; i++)
            {
                Level1Guns[i].UpdateConfig();
            }
        }

        /// <summary>
        /// Hides the stage's object until Play shows it again.
        /// </summary>
        public void Init()
        {
            cacheGameObject.SetActive(false);
            Level1Guns[0].Play();
            Level1Guns[1].Play();
        }

        public void Play()
        {
            cacheGameObject.SetActive(true);
            isPlaying = true;
            isPause = false;
            mFogTime = 0;
            Level1Guns[0].Play();
            Level1Guns[1].Play();
            fogSprite[0].GotoAndStop(0);
            fogSprite[1].GotoAndStop(0);
        }

        public void Stop()
        {
            isPlaying = false;
            cacheGameObject.SetActive(false);
            Level1Guns[0].Stop();
            Level1Guns[1].Stop();
            fogSprite[0].GotoAndStop(0);
            fogSprite[1].GotoAndStop(0);
        }

        public void Pause()
        {
            isPause = true;
            Level1Guns[0].Stop();
            Level1Guns[1].Stop();
            Level1Guns[0].cacheSprite.GotoAndStop(0);
            Level1Guns[1].cacheSprite.GotoAndStop(0);
        }

        public void Resume()
        {
            isPause = false;
            // Play sets mFogTime back to zero, so a resume restarts the smoke interval from the
            // beginning.
            Play();
            Level1Guns[0].cacheSprite.Play();
            Level1Guns[1].cacheSprite.Play();
        }

        public void Update()
        {
            if (isPlaying && !isPause)
            {
                mFogTime += Timer.deltaTime;
                // Smoke is released only when the interval has passed and the sun's fog obstacle
                // reports it can block; otherwise the timer keeps growing until both hold on the
                // same frame. Example: with an interval of 5 and frames of 0.1, the test is
                // strictly greater, so the release comes around the 51st frame.
                if (mFogTime > PARAM_FogInterval && Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.IsCanBlockSun())
                {
                    mFogTime = 0;

                    fogSprite[0].gameObject.SetActive(true);
                    fogSprite[1].gameObject.SetActive(true);
                    fogSprite[0].GotoAndPlay(0);
                    fogSprite[1].GotoAndPlay(0);
                    fogSprite[1].alpha = fogSprite[0].alpha = 1;
                    fogSprite[1].autoHide = fogSprite[0].autoHide = true;
                    fogSprite[1].wrap = fogSprite[0].wrap = WrapMode.Once;
                    var _fog = PoolKit.ResPool("MenuElement/Game/Tower/TowerFog").SpawnMono<SmokeFogActor>();
                    // The fog actor starts 0.3 above the tower and spreads toward pivots 4 and 5,
                    // transformed through the tower's transform rather than this component's.
                    _fog.Play(tower.cacheTransform.position + new Vector3(0, 0.3f, 0), new Vector3[]{
                    tower.cacheTransform.TransformPoint(pivot[4]), tower.cacheTransform.TransformPoint(pivot[5])
                },
                               Color.gray);
                }

                // Stop clears isPlaying, so this check fires once and the handover to the
                // transform stage happens only once.
                if (tower.life < PARAM_TransformLife)
                {
                    Stop();
                    tower.levelTransformController.Play();
                }
            }
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            for (int i = 0; i < pivot.Length; i++)
            {
                var _wpos = pivot[i];
                _wpos = transform.TransformPoint(_wpos);
                Gizmos.DrawWireSphere(_wpos, 0.02f);
            }
        }
    }
}
