/*
 * A three-stage floor that survives a destroying hit twice. Life and max life come from a
 * three-entry parameter array. UpdateActor starts at level 0 with the first stage's sprites and
 * collider width. When base Hit reports a destroying hit below level 2, Hit hides everything,
 * advances the level, refills life from the next entry, revives the floor and shows the next stage
 * with its collider width. Dead does nothing unless the floor is at level 2, being pushed out or
 * caught in a black hole. While at level 0, the loop flashes a smoke sprite every few seconds.
 */
namespace Code.Actor
{
    using System.Collections;
    using UnityEngine;
    using Com.Data.Database;
    using Com.Game.State;

    public class Tower_MingYing : Tower
    {
        public int level;

        public UISprite SP_Lv1_Tower;
        public UISprite SP_Lv1_Yan;
        public UISprite SP_Lv1_YanR;
        public UISprite SP_Lv1_Smoke;
        public UISprite SP_Lv2_Tower;
        public UISprite SP_Lv2_Smoke;
        public UISprite SP_Lv3_Tower;
        public UISprite SP_Lv3_Smoke;


        /// <summary>
        /// Collider widths indexed by level; the height stays at mDefaultY.
        /// </summary>
        public float[] colliderX;

        private float[] mMaxTowerLife;
        private float mDefaultY;

        public override Vector3 slowDownSpriePivot
        {
            get
            {
                BoxCollider collider = cacheBoxCollider;
                // Offsets the centre by half of the level-0 width and half of the height, which
                // gives the bottom-left corner of the level-0 box. It then turns that point into
                // world space, and it uses colliderX[0] at every level.
                Vector3 ctp = new Vector3(collider.center.x - colliderX[0] * 0.5f, collider.center.y - mDefaultY * 0.5f);
                Vector3 ctw = collider.transform.TransformPoint(ctp);

                return ctw;
            }
        }

        public override void UpdateConfig()
        {
            base.UpdateConfig();
            // Entries 0, 1 and 2 are used as the life for levels 0, 1 and 2.
            mMaxTowerLife = DataLibrary.IN.FindParam("楼层.命硬楼层.生命条").floatArrValue;
        }

        protected override IEnumerator UpdateActor()
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].enabled = false;
            }

            level = 0;
            SetLife(mMaxTowerLife[0]);
            SetMaxLife(mMaxTowerLife[0]);

            SP_Lv1_Tower.enabled = true;
            SP_Lv1_Yan.enabled = true;
            SP_Lv1_YanR.enabled = true;
            SP_Lv1_Smoke.enabled = true;

            // The original height is saved before the first resize, so every later stage keeps it.
            mDefaultY = cacheBoxCollider.size.y;
            cacheBoxCollider.size = new Vector3(colliderX[0], mDefaultY, 1);

            while (true)
            {
                if (level == 0)
                {
                    UISprite sp = SP_Lv1_Smoke;

                    // The smoke is hidden for the first 4 s. It then plays once as a 0.5 clip, and
                    // when its time passes length it hides and the timer restarts, so it flashes
                    // about every 4.5 s.
                    m_SmokeTime += UnityEngine.Time.deltaTime;
                    if (m_SmokeTime < 4.0f)
                    {
                        if (sp.enabled)
                        {
                            sp.enabled = false;
                        }
                    }
                    else
                    {
                        if (!sp.enabled)
                        {
                            sp.enabled = true;
                            sp.wrap = WrapMode.ClampForever;
                            sp.length = 0.5f;
                            sp.GotoAndPlay(0);
                        }

                        if (sp.time > sp.length)
                        {
                            sp.enabled = false;
                            m_SmokeTime = 0;
                        }
                    }
                    
                }
                yield return 0;
            }
        }

        private float m_SmokeTime;
        public override void Dead()
        {
            // Death goes through only at the last stage, under PushOutState or during a black
            // hole; otherwise the call is ignored.
            if (level >= 2 || actorStatement.Contains<PushOutState>() || Actor.cacheRuntimeGame.isBlackholePlaying)
            {
                base.Dead();
            }
        }

        public override bool Hit(object target, float power, out float ramainPower)
        {
            // A true from base Hit is taken as destroying. At levels 0 and 1 the method returns
            // false after advancing a stage; for example, a destroying hit at level 0 moves to
            // level 1 with life mMaxTowerLife[1]. Only at level 2 is true passed on.
            if (base.Hit(target, power, out ramainPower))
            {
                if (level < 2)
                {
                    HideAll();
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i].enabled = false;
                    }

                    level++;
                    SetLife(mMaxTowerLife[level]);
                    SetMaxLife(mMaxTowerLife[level]);

                    // The floor is marked living and not pooled, and its GameObject is reactivated
                    // below, so it carries on as the next stage.
                    isLiving = true;
                    isPool = false;
                    if (level == 1)
                    {
                        cacheGameObject.SetActive(true);
                        SP_Lv2_Tower.enabled = true;
                        SP_Lv2_Smoke.enabled = true;
                        cacheBoxCollider.size = new Vector3(colliderX[1], mDefaultY, 1);
                    }
                    if (level == 2)
                    {
                        cacheGameObject.SetActive(true);
                        SP_Lv3_Tower.enabled = true;
                        SP_Lv3_Smoke.enabled = true;
                        cacheBoxCollider.size = new Vector3(colliderX[2], mDefaultY, 1);
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();

            // Pause hides only the current stage's smoke; level 0 also freezes its two extra
            // sprites.
            switch (level)
            {
                case 0:
                    SP_Lv1_Smoke.enabled = false;
                    SP_Lv1_Yan.GotoAndStop(0);
                    SP_Lv1_YanR.GotoAndStop(0);
                    break;
                case 1:
                    SP_Lv2_Smoke.enabled = false;

                    break;
                case 2:
                    SP_Lv3_Smoke.enabled = false;

                    break;
            }

        }

        protected override void OnResumeState()
        {
            base.OnResumeState();

            switch (level)
            {
                case 0:
                    SP_Lv1_Smoke.enabled = true;
                    SP_Lv1_Yan.Play();
                    SP_Lv1_YanR.Play();
                    break;
                case 1:
                    SP_Lv2_Smoke.enabled = true;

                    break;
                case 2:
                    SP_Lv3_Smoke.enabled = true;

                    break;
            }
        }
    }
}
