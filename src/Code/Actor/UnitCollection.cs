/*
 * Holds UnitActor entries, offering playing ones to a stop-early callback and disposing them on
 * Clear.
 */
namespace Code.Actor
{
    public class UnitCollection : ActorCollection<UnitActor>
    {
        public UnitCollection()
        {
        }

        /// <summary>
        /// Same scan as MagicCollection.DoAllHitable, with mBocked set while the callbacks run.
        /// </summary>
        public override void DoAllHitable(BreakActionDelegate action)
        {
            this.mBocked = true;

            for (int i = 0; i < mList.Count; i++)
            {
                UnitActor tower = (UnitActor)mList[i];

                if (tower != null)
                {
                    if (tower.isPlaying && action(tower))
                        break;
                }
            }

            this.mBocked = false;

            HandleRemain();
        }

        public override void Clear()
        {
            // The index moves only past null entries, so each Dispose must drop that unit from
            // mList or index i is read again.
            for (int i = 0; i < mList.Count; )
            {
                UnitActor tower = (UnitActor)mList[i];

                if (tower != null)
                    tower.Dispose();
                else
                    i++;
            }

            mList.Clear();
        }
    }
}
