/*
 * Action that sets the actor's colour directly on each update, using the colour given to Do.
 */
using UnityEngine;

namespace Code.Actor
{
    public class ActorColorQueue : ActorAction
    {
        Color mColor;
        public void Do(Color Color)
        {
            mColor = Color;
        }

        protected override void OnUpdate(Actor actor)
        {
            actor.SetColorDirect(mColor);
        }
	}
}
