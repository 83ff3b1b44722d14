using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    /// <summary>
    /// Marker state with no behaviour of its own. Other code checks for its presence.
    /// </summary>
    public class GhostState : StateElement
    {

    }
}
