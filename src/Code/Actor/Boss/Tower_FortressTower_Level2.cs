/*
 * Runs the fortress tower's second stage: two rocket guns, two light-bolt guns, the same periodic
 * smoke as the first stage, and a ladder sprite that extends or retracts one frame at a time. Init
 * keeps the stage active but parks it far away; Play moves it back to its local origin and starts
 * all four guns. Each Update steps the ladder out while the tower has no top and back in while it
 * has one. It recomputes the padding, which the tower reports as its top padding, only when the
 * ladder frame changes.
 */
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_FortressTower_Level2 : MonoBehaviour, IConfigUpdate
    {
        public bool isPlaying;
        public bool isPause;
        public Tower_FortressTower tower;
        public GameObject cacheGameObject;
        public UISprite ladder;
        public UISprite[] gunSprites;
        public UISprite[] fogSprites;
        /// <summary>
        /// Points are read by index: 0 and 1 are rocket muzzles, 2 and 3 are light-bolt spawn
        /// points, and 4 and 5 are fog spread points.
        /// </summary>
        public Vector3[] pivot;
        //实际使用的炮台
        public Tower_Fortress_Level2_Gun[] guns;
        public Tower_Fortress_Level2_LightBoltGun[] lightBoltGuns;

        private float PARAM_FogInterval;
        private bool mIsFogStoped;
        private float mFogTime;
        private bool mIsSpawnFog;

        /// <summary>
        /// While this stage plays, the value is the last result of CalculateLadderPadding;
        /// otherwise a fixed constant is returned.
        /// </summary>
        public float ladderPadding
        {
            get
            {
                if (isPlaying)
                {
                    return mLadderPadding;
                }
                return 0.05677918f;
            }
        }

        public void UpdateConfig()
        {
            PARAM_FogInterval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.要塞楼层.Lv2-烟雾释放间隔").floatValue;
            for (int i = 0; i < guns.Length; i++)
            {
                guns[i].UpdateConfig();
            }
            for (int i = 0; i < lightBoltGuns.Length; i++)
            {
                lightBoltGuns[i].UpdateConfig();
            }
        }

        public void Init()
        {
            ladder.GotoAndStop(0);
            gunSprites[0].GotoAndStop(0);
            gunSprites[1].GotoAndStop(0);
            cacheGameObject.SetActive(true);
            // Placing the object at y 10000 keeps it active but far away until Play resets its
            // local position.
            cacheGameObject.transform.position = new Vector3(0, 10000, 0);
            fogSprites[0].GotoAndStop(0);
            fogSprites[1].GotoAndStop(0);
            mFogTime = 0;
            mIsSpawnFog = false;
        }

        public void Play()
        {
            cacheGameObject.transform.localPosition = default(Vector3);
            isPlaying = true;
            isPause = false;
            ladder.GotoAndStop(0);
            gunSprites[0].GotoAndStop(0);
            gunSprites[1].GotoAndStop(0);
            guns[0].Play();
            guns[1].Play();
            lightBoltGuns[0].Play();
            lightBoltGuns[1].Play();
            fogSprites[0].gameObject.SetActive(false);
            fogSprites[1].gameObject.SetActive(false);
            mIsFogStoped = true;
            // Setting the last frame to -1 makes the first Update see a change and recalculate, in
            // addition to the direct call below.
            mLastLadderFrame = -1;
            CalculateLadderPadding();
        }

        public void Stop()
        {
            isPlaying = false;
            guns[0].Stop();
            guns[1].Stop();
            lightBoltGuns[0].Stop();
            lightBoltGuns[1].Stop();
            fogSprites[0].Stop();
            fogSprites[1].Stop();
            fogSprites[0].gameObject.SetActive(false);
            fogSprites[1].gameObject.SetActive(false);
        }

        public void Pause()
        {
            isPause = true;
            cacheGameObject.transform.localPosition = default(Vector3);
            isPlaying = true;
            ladder.GotoAndStop(0);
            gunSprites[0].GotoAndStop(0);
            gunSprites[1].GotoAndStop(0);
            guns[0].Stop();
            guns[1].Stop();
            lightBoltGuns[0].Stop();
            lightBoltGuns[1].Stop();
            fogSprites[0].gameObject.SetActive(false);
            fogSprites[1].gameObject.SetActive(false);
            mIsFogStoped = true;
        }

        public void Resume()
        {
            isPause = false;
            // Resume goes back through Play, which restarts every gun timer and puts the ladder
            // back at frame 0.
            Play();
        }

        public void Update()
        {
            if (isPlaying && !isPause)
            {
                mFogTime += Timer.deltaTime;
                if (mFogTime > PARAM_FogInterval && Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.IsCanBlockSun())
                {
                    mFogTime = 0;

                    fogSprites[0].gameObject.SetActive(true);
                    fogSprites[1].gameObject.SetActive(true);
                    fogSprites[0].GotoAndPlay(0);
                    fogSprites[1].GotoAndPlay(0);
                    fogSprites[1].alpha = fogSprites[0].alpha = 1;
                    fogSprites[1].autoHide = fogSprites[0].autoHide = true;
                    fogSprites[1].wrap = fogSprites[0].wrap = WrapMode.Once;
                    var _fog = PoolKit.ResPool("MenuElement/Game/Tower/TowerFog").SpawnMono<SmokeFogActor>();
                    _fog.Play(tower.cacheTransform.position + new Vector3(0, 0.3f, 0),
                        new Vector3[]
                        {
                            tower.cacheTransform.TransformPoint(pivot[4]),
                            tower.cacheTransform.TransformPoint(pivot[5])
                        },
                        Color.gray);
                }

                // With no tower above, the ladder extends one frame per update until its last
                // frame, and the extend sound plays when it leaves frame 3. Example: with 8
                // frames, the ladder goes from 0 to 7 over seven updates and then holds.
                if (tower.top == null)
                {
                    var _frame = ladder.currentFrame;
                    if (_frame == 3)
                    {
                        GameAudioManager.PlaySound("云梯伸出（包括要塞）");
                    }
                    _frame++;
                    if (_frame < ladder.totalFrames)
                    {
                        ladder.GotoAndStop(_frame);
                    }
                }
                else
                {
                    // With a tower above, the ladder retracts one frame per update and stops at
                    // frame 0.
                    var _frame = ladder.currentFrame;
                    _frame--;
                    if (_frame >= 0)
                    {
                        ladder.GotoAndStop(_frame);
                    }
                    mLadderExpand = false;
                }
                // Recalculating only on a frame change keeps the transform work off frames where
                // the ladder stands still.
                if (mLastLadderFrame != ladder.currentFrame)
                {
                    mLastLadderFrame = ladder.currentFrame;
                    CalculateLadderPadding();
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
            // The padding is also recomputed during the gizmo pass, so it tracks the ladder while
            // the scene view draws.
            CalculateLadderPadding();
        }

        private int mLastLadderFrame;
        private float mLadderPadding;
        private bool mLadderExpand;

        //UISprite.CalculateBounds用这个方法会有大量对象创建
        //CalculateLadderPadding调用的位置比较特殊
        private void CalculateLadderPadding()
        {
            // The padding is the world height of the ladder's pivot-offset point minus 0.016,
            // measured from the tower's position and then capped. Example: a ladder point at y
            // 1.30 and a tower at y 1.10 give 0.184, which stays under the cap; a raw 0.25 would
            // be clamped to 0.1959303.
            mLadderPadding = ladder.cachedTransform.TransformPoint(0, ladder.pivotOffset.y, 0).y - 0.016f - tower.cacheTransform.position.y;
            if (mLadderPadding > 0.1959303f)
            {
                mLadderPadding = 0.1959303f;
            }
        }
    }
}
