/*
 * A sniper floor that drives a set of gun controllers. UpdateConfig reads two damage values and an
 * attack interval, passes the damages to every gun, and builds a shared ActorHitInterval from the
 * first two guns' UpdateGun. UpdateActor starts every gun and then ticks the interval on each
 * unpaused frame. Dead stops every gun before the base death, and pause and resume freeze and
 * restart sprites 1 and 2.
 */
namespace Code.Actor
{
    using System.Collections;
    using Com.Data.Database;
    using Code.Actor.Helper;

    public class Tower_JuJi : Tower
    {
        public SniperGunController[] guns;

        private float PARAM_CrystalDamage;
        private float PARAM_BingZhuiDamage;
        private float PARAM_Interval;
        private ActorHitInterval m_hitInterval;


        public override void UpdateConfig()
        {
            base.UpdateConfig();

            // 结晶伤害
            PARAM_CrystalDamage = DataLibrary.IN.FindParam("楼层.狙击楼层.结晶伤害").floatValue;

            // 冰锥伤害
            PARAM_BingZhuiDamage = DataLibrary.IN.FindParam("楼层.狙击楼层.冰锥伤害").floatValue;

            // 攻击间隔
            PARAM_Interval = DataLibrary.IN.FindParam("楼层.狙击楼层.攻击间隔").floatValue;

            // The interval object is built only once. Later UpdateConfig calls keep it and only
            // reset its interval, and it drives guns[0] and guns[1] alone, so guns needs at least
            // two entries.
            if (m_hitInterval == null)
                m_hitInterval = new ActorHitInterval(new ActorHitInterval.HitActionDelegate[] { guns[0].UpdateGun, guns[1].UpdateGun });

            m_hitInterval.UpdateConfig(PARAM_Interval);

            // Every gun, not just the first two, gets the damage values.
            for (int i = 0; i < guns.Length; i++)
            {
                SniperGunController gun = guns[i];

                gun.UpdateConfig(PARAM_CrystalDamage, PARAM_BingZhuiDamage);
            }
        }

        public override void Dead()
        {
            for (int i = 0; i < guns.Length; i++)
            {
                SniperGunController gun = guns[i];

                gun.Stop();
            }

            base.Dead();
        }

        protected override IEnumerator UpdateActor()
        {
            for (int i = 0; i < guns.Length; i++)
            {
                SniperGunController gun = guns[i];

                // The guns are started with the damages cached by UpdateConfig, so configuration
                // must run before this coroutine.
                gun.Play(PARAM_CrystalDamage, PARAM_BingZhuiDamage);
            }

            while (true)
            {
                if (!mIsActorPaused)
                {
                    // While paused the interval is not ticked, so neither gun update is called
                    // through it.
                    m_hitInterval.Update();
                }

                yield return 0;
            }
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();

            sprites[1].GotoAndStop(0);
            sprites[2].GotoAndStop(0);

        }

        protected override void OnResumeState()
        {
            base.OnResumeState();

            sprites[1].Play();
            sprites[2].Play();
        }
    }
}
