/*
 * Adds no behaviour; it works only as a typed entry with the base countdown.
 */
using UnityEngine;
using Code.Actor;

namespace Com.Game.State
{
    public class ThrowProtectState : StateElement
    {

    }
}
