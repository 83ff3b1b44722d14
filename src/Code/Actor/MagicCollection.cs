/*
 * Holds MagicActor entries: counts them by subtype, hands playing ones to a stop-early callback
 * and stops them on Clear.
 */
namespace Code.Actor
{
	public class MagicCollection : ActorCollection<MagicActor>
	{
        public MagicCollection()
        {

        }

        /// <summary>
        /// Null entries never match `is`, so a list of [T, null, other MagicActor] counts 1.
        /// </summary>
        public int Count<T>() where T : MagicActor
        {
            int count = 0;

            for (int i = 0; i < mList.Count; i++)
            {
                MagicActor actor = mList[i] as MagicActor;

                if (actor is T)
                    count++;
            }

            return count;
        }

		public override void DoAllHitable(BreakActionDelegate action)
		{
			this.mBocked = true;

			for(int i=0; i<mList.Count; i++)
			{
				MagicActor tower = (MagicActor)mList[i];

				if(tower != null){
					if( tower.isPlaying && action(tower))
						break;
				}
			}

			this.mBocked = false;

			HandleRemain();
		}

		public override void Clear()
		{
			// i advances only past null entries, so each Stop must take that actor out of mList or
			// the loop reads index i again.
			for(int i=0; i < mList.Count;)
			{
				MagicActor tower = (MagicActor)mList[i];

                if (tower != null)
                    tower.Stop();
				else
					i++;
			}
				
			mList.Clear();
		}
	}
}
