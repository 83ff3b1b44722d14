/*
 * A crystal floor that, while unpaused, calls SetMagicObstacle(5, true) on the sun every frame.
 * When it dies, it spawns a mana-rise effect at its position and gives the player mana equal to
 * the death-recovery parameter read in UpdateConfig, and only then runs the base death.
 */
namespace Code.Actor
{
    using System.Collections;
    using Com.Data.Database;

    public class Tower_JieJing : Tower
    {
        private float PARAM_DestoryFeedback;

        public override void UpdateConfig()
        {
            base.UpdateConfig();

            PARAM_DestoryFeedback = DataLibrary.IN.FindParam("楼层.结晶楼层.死亡恢复").floatValue;
        }

        protected override IEnumerator UpdateActor()
        {
            ShowAll();

            while (true)
            {
                if (!mIsActorPaused)
                {
                    // This is repeated every unpaused frame, so the obstacle is set again on each
                    // frame the floor runs.
                    Actor.cacheRuntimeGame.sun.SetMagicObstacle(5, true);
                }

                yield return 0;
            }
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();

            sprites[0].GotoAndStop(0);
            sprites[1].GotoAndStop(0);
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();

            sprites[0].Play();
            sprites[1].Play();
        }

        public override void Dead()
        {
            // The effect and the mana gain happen before base.Dead, while cacheTransform still
            // holds the floor's position.
            var power = PoolKit.ResPool("StrikeEffect/魔法值上升").SpawnMono<PowerRecoveryHelper>();
            power.Play(cacheTransform.position);

            Actor.cacheGameManager.player.IncreaseMana(PARAM_DestoryFeedback);

            base.Dead();
        }
    }
}
