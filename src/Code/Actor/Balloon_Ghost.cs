/*
 * Balloon that plays its second sprite once as smoke when its coroutine starts, then hides it and
 * ends the coroutine once the animation time passes its length.
 */
using System.Collections;
using UnityEngine;

namespace Code.Actor
{
    public class Balloon_Ghost : Balloon
    {
        protected override IEnumerator UpdateActor()
        {
            var _smoke = sprites[1];
            _smoke.gameObject.SetActive(true);
            _smoke.wrap = WrapMode.ClampForever;
            _smoke.GotoAndPlay(0);
            while (true)
            {
                _smoke = sprites[1];
                if (_smoke.time > _smoke.length)
                {
                    _smoke.gameObject.SetActive(false);
                    yield break;
                }

                yield return 0;
            }
        }
    }
}
