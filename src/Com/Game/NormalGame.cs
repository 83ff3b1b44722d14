/*
 * A serializable BaseGame subtype that declares no members of its own.
 */
using UnityEngine;
using Code;
using System.Runtime.CompilerServices;
using Com.Game.State;

namespace Com.Game
{
    [System.Serializable]
    public class NormalGame : BaseGame
    {

    }
}
