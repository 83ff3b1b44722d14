/*
 * Shows the sun or moon, depending on the environment's day flag, and once a second changes the
 * player's mana by the mana consumer's total value. The nested FogUnitObstacleController tracks
 * one unit that blocks the sun. Units must keep calling Block to hold that state, because it
 * expires 0.5 s after the last call. While the sun is blocked, the mana tick decreases mana and
 * OnDrag will not start a sunshine drag. MagicObstacle and FogObstacle are serializable data
 * holders with their own obstacle tests.
 */
using Com.Game;

using UnityEngine;

namespace Code.Actor
{
    public class SunActor : MonoBehaviour
    {
        [System.Serializable]
        public class MagicObstacle
        {
            public UISprite SP_Magic;
            public int flag;
            public int lifetime;

            public bool isObstacled
            {
                get
                {
                    // Counts as obstacled when flag is 0.
                    return flag == 0;
                }
            }
        }

        public enum SunFogState : int
        {
            Clear = 0,
            Block,
        }

        [System.Serializable]
        public class FogObstacle
        {
            public SunFogState state;
            [SerializeField]
            public System.Collections.Generic.List<UnitActor> blockUnits;

            public bool isObstacled
            {
                get
                {
                    return state == SunFogState.Block;
                }
            }
        }

        public enum FogUnitObstacleState : int
        {
            None = 0,
            Move,
            Block,
        }

        /// <summary>
        /// Lets only one unit at a time claim the sun. The first Block caller after a release
        /// becomes fogUnit, and calls from other units are ignored until the timer frees it.
        /// </summary>
        public class FogUnitObstacleController
        {
            public FogUnitObstacleState state;
            public UnitActor fogUnit;
            float m_blockTime = 0f;
            public float effectOfFog = 1f;

            /// <summary>
            /// True only in the None state, that is, when no unit holds a claim.
            /// </summary>
            public bool IsCanBlockSun()
            {
                if ( ((int)state) == 0 )
                    return true;

                return false;
            }

            public bool isBlocked
            {
                get
                {
                    return state == FogUnitObstacleState.Block;
                }
            }

            /// <summary>
            /// Each call by the claiming unit resets the 0.5 s hold. Passing false keeps the claim
            /// in the Move state without blocking.
            /// </summary>
            public void Block( UnitActor unitActor, bool blocking )
            {
                if( fogUnit == null ) {
                    fogUnit = unitActor;
                }

                if( fogUnit == unitActor ) {
                    if (blocking) {
                        state = SunActor.FogUnitObstacleState.Block;
                    }
                    else {
                        state = SunActor.FogUnitObstacleState.Move;
                    }

                    m_blockTime = 0.5f;
                }
            }

            public void Update()
            {
                if( state == SunActor.FogUnitObstacleState.Block )
                {
                    // effectOfFog falls 1 per second while blocked and recovers 1 per second
                    // otherwise, clamped to 0.4 to 1. From 1, it reaches 0.4 after 0.6 s of
                    // blocking.
                    effectOfFog -= Timer.deltaTime;

                    NRuntimeMessage.SendMessageOrContinue(this, NRuntimeMessage.MessageType.CameraShake, 0.5f);
                }
                else
                {
                    effectOfFog += Timer.deltaTime;
                }

                effectOfFog = Mathf.Clamp( effectOfFog, 0.4f, 1.0f );

                if (state == SunActor.FogUnitObstacleState.Block || state == SunActor.FogUnitObstacleState.Move)
                {
                    m_blockTime -= Timer.deltaTime;
                    // Once 0.5 s pass without a Block call, the claim lapses and any unit can
                    // claim again.
                    if( m_blockTime < 0f )
                    {
                        m_blockTime = 0f;
                        state = SunActor.FogUnitObstacleState.None;
                        fogUnit = null;
                    }
                }
            }
        }
        
        public SkyTownActor skyTownActor;
        private bool isInit;
        bool isDay;
        float mTime;
        private FogUnitObstacleController m_FogObstacle = new FogUnitObstacleController();
        public FogUnitObstacleController fogUnitObstacle
        {
            get
            {
                return m_FogObstacle;
            }
        }

        void Update()
        {
            // Sets the sprite on the first frame and again whenever the day flag flips, not every
            // frame.
            if( !isInit || BaseGame.runtimeGame.environment.isDay != isDay )
            {
                isInit = true;
                if( BaseGame.runtimeGame.environment.isDay )
                {
                    isDay = true;
                    sprite.spriteName = "太阳";
                    sprite.MakePixelPerfect();
                }
                else
                {
                    isDay = false;
                    sprite.spriteName = "月亮";
                    sprite.MakePixelPerfect();
                }
            }
            m_FogObstacle.Update();

            mTime += Timer.deltaTime;
            // The timer is reset rather than reduced, so any time beyond 1 s is dropped and ticks
            // happen at most once per second.
            if (mTime >= 1f)
            {
                mTime = 0f;
                float mana = GameManager.IN.player.manaConsumer.totalValue;
                // With a total of 3 and no block, mana rises by 3 each tick. When blocked,
                // DecreaseMana gets 3 instead. A negative total also takes the DecreaseMana
                // branch, with the value passed as is.
                if( mana >= 0 && !m_FogObstacle.isBlocked )
                {
                    GameManager.IN.player.IncreaseMana(mana);
                }
                else
                {
                    GameManager.IN.player.DecreaseMana(mana);
                }
            }
        }

        public void OnDrag()
        {
            var br = BaseGame.runtimeGame;
            // The isSunShineDraging flag is set before the sunshine is created, so later drag
            // calls do nothing until other code clears it.
            if (!m_FogObstacle.isBlocked && !br.isSunShaded && !br.isSunShineDraging)
            {
                br.isSunShineDraging = true;

                GameTools.CreateSunShine();

                br.runtimeMenuTutorial.OnSunShineDragStart();
            }
        }

        public UISprite sprite;

        /// <summary>
        /// Forwards with isReset set to false.
        /// </summary>
        public void SetMagicObstacle(int life)
        {
            SetMagicObstacle(life, false);
        }

        public void SetMagicObstacle(int life, bool isReset)
        {
        }
    }
}
