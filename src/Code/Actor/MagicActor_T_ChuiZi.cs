using UnityEngine;
using System.Collections;
using Com.Game;
using Com.Game.Effect;
using Com.Game.Spell;

namespace Code.Actor
{
    /// <summary>
    /// The anchor spell (抛锚): cast without placing, it throws at the top floor of the stack.
    /// With the endless rune it is one lasting hammer that throws again and again, each throw paid
    /// anew, until its slot stops it.
    /// </summary>
    public class MagicActor_T_ChuiZi : MagicActor
    {
        /// <summary>
        /// The endless rune's throws per period (the spell's cooldown) and the cost multiplier of
        /// each throw.
        /// </summary>
        private int PARAM_SpawnNumber;
        private float PARAM_SpawnCostMul;

        public override void UpdateConfig()
        {
            base.UpdateConfig();
            if (mRuneType == 0f)
            {
                HammerInAnEndlessStream _rune = spell.rune as HammerInAnEndlessStream;
                PARAM_SpawnNumber = _rune.GetSpawnNumber();
                PARAM_SpawnCostMul = _rune.GetSpawnCostMul();
            }
        }

        protected override IEnumerator MagicActionUpdate()
        {
            Throw();
            if (mRuneType != 0f)
            {
                Stop();
                yield break;
            }

            // The repeated throws: spell.cooldown / PARAM_SpawnNumber apart, each paying
            // cost × the rune's multiplier; a throw the mana cannot pay is skipped.
            float _interval = spell.cooldown / PARAM_SpawnNumber;
            float _time = _interval;
            while (true)
            {
                _time -= Timer.deltaTime;
                if (_time <= 0f)
                {
                    _time = _interval;
                    float _cost = spell.cost * PARAM_SpawnCostMul;
                    if (Singleton<GameManager>.IN.player.IsManaEnouge(_cost))
                    {
                        Singleton<GameManager>.IN.player.DecreaseMana(_cost);
                        SingletonBehavirour.GetInstance<NRuntimeMenuUI>().SelectSpellSlot(spell);
                        Throw();
                    }
                }
                yield return 0;
            }
        }

        /// <summary>
        /// One anchor at the floor nearest the sky town; a floor whose protect state keeps the
        /// throw off takes nothing.
        /// </summary>
        private void Throw()
        {
            GameAudioManager.PlaySound("抛锚-施放");
            Tower _tower = Tower.baseTower != null ? Tower.baseTower.toppest : null;
            if (_tower == null)
            {
                return;
            }
            GameTools.Move(cacheTransform, (Vector2)_tower.position);
            if (_tower.HitTheActor(this, mDamage, _tower.position, Vector3.down).state != HitResultState.None)
            {
                BeatEffect.Spawn<ThrowBeatEffect>(_tower).Config(_tower.position);
            }
        }
    }
}
