using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    /// <summary>
    /// Marker state. BurningState treats its presence as full immunity to burning.
    /// </summary>
    public class GodState : StateElement
    {

    }
}
