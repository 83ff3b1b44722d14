using UnityEngine;
using Com.Game;

namespace Code.Actor
{
    /// <summary>
    /// 向上漂移的圆盘，到达终点区域时结束本局
    /// </summary>
    public class DiskActor : UnitActor
    {
        /// <summary>
        /// Its center is moved onto the disk each frame to test against the end zone.
        /// </summary>
        public Bounds cacheBounds;

        public void Enter(Vector3 wpos)
        {
            cacheTransform.position = wpos;
            UIPanelManager.AddWidgetToPanel("TowerRocket", cacheTransform);
            cacheTransform.localScale = Vector3.one;
            Enter();
            mReady = true;
        }

        public override void Update()
        {
            base.Update();
            if (mState == State.Playing)
            {
                Vector3 pos = cacheTransform.position;
                // Rises at a constant 0.2 units per second.
                pos.y = pos.y + 0.2f * Timer.deltaTime;
                cacheBounds.center = pos;
                cacheTransform.position = pos;
                Bounds endBounds = BaseGame.runtimeGame.skyTown.globalEndBound;
                if (GameTools.BoundTest(endBounds, cacheBounds))
                {
                    // Called on every frame the bounds overlap, not only once.
                    BaseGame.runtimeGame.gameFinishUI.Play(false);
                }

            }
        }

      

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(transform.position, cacheBounds.size);
        }
    }

}
