/*
 * Holds Tower entries and walks them in two ways. DoAllHitable scans the list and offers each
 * living tower that carries neither PushOutState nor GodState to a callback. The Do…Tower methods
 * instead follow one link chain (top, bottom, topStick or bottomStick) from a start tower. In
 * both, a callback that returns true ends the walk.
 */
using UnityEngine;

namespace Code.Actor
{
    public class TowerCollection : ActorCollection<Tower>
    {
        public TowerCollection()
        {

        }

        public override void DoAllHitable(BreakActionDelegate action)
        {
            this.mBocked = true;

            for (int i = 0; i < mList.Count; i++)
            {
                Tower tower = mList[i];

                if (tower != null && tower.isLiving)
                {
                    if(!tower.actorStatement.Contains<Com.Game.State.PushOutState>() && !tower.actorStatement.Contains<Com.Game.State.GodState>())
                        if (action(tower))
                            break;                    
                }
            }

            this.mBocked = false;

            HandleRemain();
        }

        /// <summary>
        /// Recurses once per link, so call depth equals chain length. A null action throws before
        /// the start tower is checked, and a null start tower does nothing. E.g. with A.top = B and
        /// B.top = null, the action sees A and then B, unless A returns true.
        /// </summary>
        public void DoUpperTower(Tower tower, BreakActionDelegate action)
        {
            if(action == null)
                throw new System.NullReferenceException();


            if (tower != null)
            {
                if (action(tower))
                    return;

                DoUpperTower(tower.top, action);
            }
        }

        public void DoLowerTower(Tower tower, BreakActionDelegate action)
        {
            if(action == null)
                throw new System.NullReferenceException();

            if (tower != null)
            {
                if (action(tower))
                    return;

                DoLowerTower(tower.bottom, action);
            }
        }

        /// <summary>
        /// Same walk as DoUpperTower, but it follows topStick links instead of top.
        /// </summary>
        public void DoUpperStickTower(Tower tower, BreakActionDelegate action)
        {
            if(action == null)
                throw new System.NullReferenceException();
            
            if (tower != null)
            {
                if (action(tower))
                    return;

                DoUpperStickTower(tower.topStick, action);
            }
        }

        public void DoLowerStickTower(Tower tower, BreakActionDelegate action)
        {
            if(action == null)
                throw new System.NullReferenceException();
            
            if (tower != null)
            {
                if (action(tower))
                    return;

                DoLowerStickTower(tower.bottomStick, action);
            }
        }

        /// <summary>
        /// i advances only past null entries, so each Dispose must remove that tower from mList or
        /// index i is read again.
        /// </summary>
        public override void Clear()
        {
            for (int i = 0; i < mList.Count; )
            {
                Tower tower = mList[i];

                if (tower != null)
                    tower.Dispose();
                else
                    i++;
            }

            mList.Clear();
        }
    }
}
