/*
 * Implements a seal tower that blocks up to two spell slots in the runtime menu while it is alive
 * and unpaused, and dies after a configured number of damaging clicks. Each frame the coroutine
 * copies the menu's slots into a shuffled list. It marks slots holding spells it already keeps as
 * blocked, and drops spells whose slot has gone. It then blocks random unblocked slots until it
 * holds two spells. While paused or dead, it empties its list without touching the slots' flags.
 */
using Com.Game.Spell;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Actor
{
    public class Tower_FengYin : Tower
    {
        /// <summary>
        /// The value is loaded from config and then decremented by each damaging click, so it also
        /// serves as the remaining click count.
        /// </summary>
        private int PARAM_DestoryCount;

        private List<BaseSpell> mBlockSpells;
        private List<NRunimeMenuSpellSlot> mSpellSlots;

        public override void UpdateConfig()
        {
            base.UpdateConfig();
            PARAM_DestoryCount = Com.Data.Database.DataLibrary.IN.FindParam("楼层.封印楼层.毁灭点击次数").intValue;
        }

        public override void Dead()
        {
            mBlockSpells.Clear();
            base.Dead();
        }

        protected override IEnumerator UpdateActor()
        {
            var _gameMenu = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
            if (mBlockSpells == null)
            {
                mBlockSpells = new List<BaseSpell>();
            }
            if (mSpellSlots == null)
            {
                mSpellSlots = new List<NRunimeMenuSpellSlot>();
            }
            while (true)
            {
                if (!mIsActorPaused && isLiving)
                {
                    var _block = false;
                    mSpellSlots.AddRange(_gameMenu.spellSlots);
                    // A comparer that returns 1 or -1 at random shuffles the copied list, so the
                    // slots that get blocked vary.
                    mSpellSlots.Sort((x, y) =>
                    {
                        return UnityEngine.Random.value > 0.5f ? 1 : -1;
                    });
                    if (mBlockSpells.Count > 0)
                    {
                        for (int i = 0; i < mBlockSpells.Count;)
                        {
                            var _spell = mBlockSpells[i];
                            // A held spell that no longer sits in any slot is dropped, and i is
                            // not advanced, because RemoveAt shifts the next spell into index i.
                            var _slot = mSpellSlots.Find(slot => slot.spell == _spell);
                            if (_slot == null)
                            {
                                mBlockSpells.RemoveAt(i);
                            }
                            else
                            {
                                _slot.isBlocked = true;
                                i++;
                            }
                        }
                    }
                    if (mBlockSpells.Count < 2)
                    {
                        for (int i = 0; i < mSpellSlots.Count; i++)
                        {
                            var _slot = mSpellSlots[i];
                            // Empty slots, slots already blocked and spells already held are
                            // skipped. Example: holding one spell, the first eligible slot in
                            // shuffled order is blocked and the loop stops at two.
                            if (_slot.spell != null && !_slot.isBlocked && !mBlockSpells.Contains(_slot.spell))
                            {
                                _slot.isBlocked = true;
                                _block = true;
                                mBlockSpells.Add(_slot.spell);
                                if (mBlockSpells.Count >= 2)
                                    break;
                            }
                        }
                    }
                    // The copy is rebuilt from the menu every frame, so clearing it here keeps
                    // slots from piling up.
                    mSpellSlots.Clear();
                    if (_block)
                    {
                        GameAudioManager.PlaySound("封印层");
                    }
                }
                else if (mBlockSpells.Count > 0)
                {
                    mBlockSpells.Clear();
                }
                yield return 0;
            }
        }
        protected override void OnActorClick(GameObject go)
        {
            base.OnActorClick(go);
            var hitResult = HitTheActor(this, 0f, position, Vector3.down);
            GameAudioManager.PlaySound("投射系打击");

            if (hitResult.state == HitResultState.Damage)
            {
                // Only damaging hits count; when the counter reaches 0 or less, the tower dies.
                PARAM_DestoryCount--;
                if (PARAM_DestoryCount <= 0)
                {
                    Dead();
                }
            }
        }
    }
}
