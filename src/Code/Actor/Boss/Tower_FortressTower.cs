/*
 * Coordinates a three-stage fortress tower by holding a first-stage controller, a transform-stage
 * controller and a second-stage controller, and forwarding lifecycle events to them. On start, the
 * actor coroutine initialises all three but plays only the first stage. From then on the stages
 * hand control to each other, and the coroutine just yields every frame. Pause, resume and dispose
 * reach only controllers whose isPlaying flag is set. Death clears every flag before the base
 * death runs.
 */
using System.Collections;
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_FortressTower : Tower
    {
        private enum Flag
        {
            Level1,
            Transform,
            Level2,
        }

        public Tower_FortressTower_Level1 level1Controller;
        public Tower_Fortress_Transform levelTransformController;
        public Tower_FortressTower_Level2 level2Controller;

        private Flag mFlag;

        /// <summary>
        /// The top padding follows the second-stage ladder, which returns a fixed value until that
        /// stage is playing.
        /// </summary>
        public override float paddingTop
        {
            get
            {
                return level2Controller.ladderPadding;
            }
        }

        public override void UpdateConfig()
        {
            base.UpdateConfig();
            level1Controller.UpdateConfig();
            level2Controller.UpdateConfig();
        }

        protected override IEnumerator UpdateActor()
        {
            mFlag = Flag.Level1;
            level1Controller.Init();
            levelTransformController.Init();
            level2Controller.Init();
            // Only the first stage is started here; the first stage itself starts the transform
            // controller once tower life drops below its threshold.
            level1Controller.Play();
            while (true)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Flags are cleared before base.Dead, so the controllers' Update loops stop acting. A
        /// later Dispose then skips Stop for every controller, because all flags are already false.
        /// </summary>
        public override void Dead()
        {
            level1Controller.isPlaying = false;
            levelTransformController.isPlaying = false;
            level2Controller.isPlaying = false;
            base.Dead();
        }

        public override void Dispose()
        {
            if (level1Controller.isPlaying)
            {
                level1Controller.Stop();
            }
            if (levelTransformController.isPlaying)
            {
                levelTransformController.Stop();
            }
            if (level2Controller.isPlaying)
            {
                level2Controller.Stop();
            }
            base.Dispose();
        }

        protected override void PlaySoundOfTowerBomb()
        {
            GameAudioManager.PlaySound("要塞楼层死亡");
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();
            if (level1Controller.isPlaying)
            {
                level1Controller.Pause();
            }
            if (levelTransformController.isPlaying)
            {
                levelTransformController.Pause();
            }
            if (level2Controller.isPlaying)
            {
                level2Controller.Pause();
            }
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();
            if (level1Controller.isPlaying)
            {
                level1Controller.Resume();
            }
            if (levelTransformController.isPlaying)
            {
                levelTransformController.Resume();
            }
            if (level2Controller.isPlaying)
            {
                level2Controller.Resume();
            }

        }

    }
}
