/*
 * Hit-tests a world position against the running game's towers and balloons and returns either one
 * match or a list of matches. The single-result overloads walk a collection's DoAllHitable and
 * return true from the callback once they take a match. The list overloads return false for every
 * item and collect hits into a local list. Tower lookups can treat towers in GodState as not hit,
 * and that check is on by default. Balloon lookups have no such check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Game;
using Code.Actor;
using UnityEngine;

namespace Com.Tools
{
    public static class GameHitTools
    {
        public static bool TryHitActor(Vector3 pos, out Tower tower)
        {
            return TryHitActor(pos, out tower, true);
        }

        public static bool TryHitActor(Vector3 pos, out Tower tower , bool isCheckProtected)
        {
            Tower _output = null;
            BaseGame.runtimeGame.towerCollection.DoAllHitable(
                (tw) =>
                {
                    // The _output == null guard keeps the first recorded tower if the collection
                    // goes on calling after true has been returned.
                    if (_output == null && tw.HitTest(pos)) {
                        // A protected tower still ends this callback with true, but it is stored
                        // as null, so the method reports no hit for it.
                        if (isCheckProtected && tw.actorStatement.Contains<Com.Game.State.GodState>()) {
                            tw = null;
                        }
                        _output = tw;
                        return true;
                    }
                    return false;
                });
            tower = _output;

            return tower != null;
        }

        public static bool TryHitActor(Vector3 pos, Vector3 extends , out List<Tower> tower)
        {
            return TryHitActor(pos, extends, out tower, true);
        }

        public static bool TryHitActor(Vector3 pos , Vector3 extends , out List<Tower> tower , bool isCheckProtected)
        {
            List<Tower> _list = new List<Tower>();
            // This overload walks towerCollection with DoAll, unlike the single-tower overload,
            // which uses DoAllHitable.
            BaseGame.runtimeGame.towerCollection.DoAll(
                 (tw) =>
                 {
                     // Protected towers are skipped before the box test runs, so they never reach
                     // the list.
                     if (isCheckProtected && tw.actorStatement.Contains<Com.Game.State.GodState>())
                     {
                         return false;
                     }
                     if (tw.HitTest(pos, extends))
                     {
                         _list.Add(tw);
                     }
                     // Returning false for every tower lets the walk continue, so every
                     // overlapping tower is collected.
                     return false;
                 }
                );

            tower = _list;

            // The list is assigned to the out parameter even when it is empty, so callers get a
            // non-null list whether the result is true or false.
            return tower.Count > 0;
        }

        public static bool TryHitActor(Vector3 pos, out Balloon balloon) {
            // Uses a zero extends to reduce the point test to the box overload.
            return GameHitTools.TryHitActor(pos, Vector3.zero, out balloon);
        }

        public static bool TryHitActor(Vector3 pos, Vector3 extends, out Balloon balloon)
        {
            Balloon _output = null;
            BaseGame.runtimeGame.balloonCollection.DoAllHitable(
                (b) =>
                {
                    if (b.HitTest(pos , extends))
                    {
                        // There is no guard on _output here, so if the walk continues after true,
                        // a later hit would replace an earlier one.
                        _output = b;
                        return true;
                    }
                    return false;
                });

            balloon = _output;

            return balloon != null;
        }

        public static bool TryHitActor(Vector3 pos, Vector3 extends , out List<Balloon> balloon)
        {
            List<Balloon> _list = new List<Balloon>();
            BaseGame.runtimeGame.balloonCollection.DoAllHitable(
                (b) =>
                {
                    if (b.HitTest(pos, extends))
                    {
                        _list.Add(b);
                    }
                    // Like the tower list overload, this never asks to stop, so all hitable
                    // balloons are tested.
                    return false;
                });

            balloon = _list;
            return balloon.Count > 0;
        }

        
    }
}
