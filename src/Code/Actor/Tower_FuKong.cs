/*
 * A floating floor that, when it is not the base of its stack, eases toward a fixed height above
 * the floor beneath it instead of falling. It plays a looping sound while it is clear of that
 * floor and keeps a pooled propeller sprite on its position. OnMovtion does all of this on each
 * movement step and then passes the step to the floor above, so everything stacked on a floating
 * floor moves through it. UpdateActor only resets the offset and then idles, and
 * FallingAcceleration returns zero so falling adds no gravity. Dispose stops the sound and returns
 * the propeller before the base cleanup runs.
 */
namespace Code.Actor
{
    public class Tower_FuKong : Tower
    {
        /// <summary>
        /// Gap kept above the lower floor. OnMovtion only ever raises it, and Reset sets it back to
        /// zero.
        /// </summary>
        public float offset = 0;
        private AudioObject m_audioObject;

        // 螺旋桨
        private UISprite	m_propellerSprite;

        public override void SetColorDirect(UnityEngine.Color color)
        {
            base.SetColorDirect(color);
            if (m_propellerSprite != null)
            {
                // The propeller gets the tower colour with its alpha scaled by the ghost alpha;
                // for example, alpha 1 with mGhostAlpha 0.5 gives 0.5.
                color.a *= mGhostAlpha;
                m_propellerSprite.color = color;
            }
        }
        /** 销毁 */
        public override void Dead()
        {
            base.Dead();
        }
        /** 回收 */
        public override void Dispose()
        {
            if(m_audioObject)
            {
                m_audioObject.Stop();
                m_audioObject = null;
            }
            if (m_propellerSprite != null)
            {
                // Returned under the same pool key it was spawned from in OnMovtion, and the field
                // is nulled so the next movement step would spawn a fresh one.
                PoolKit.ResPool("Other/浮空楼层_螺旋桨").Return(m_propellerSprite.gameObject);
                m_propellerSprite = null;
            }

            base.Dispose();
        }

        public void Reset()
        {
            offset = 0f;
        }

        public override void OnMovtion()
        {
            if (baseTower != this)
            {
                if (bottom)
                {
                    // The Max keeps the gap from ever shrinking. If this floor is first seen 2
                    // units above the one below, offset becomes 2, and later steps cannot pull it
                    // closer.
                    offset = UnityEngine.Mathf.Max(offset, position.y - bottom.position.y);
                    // The lerp factor 5 * deltaTime closes a share of the remaining gap each
                    // frame; at 0.02 s frames that is 10%, so the floor eases in rather than
                    // snapping.
                    MoveTo(UnityEngine.Mathf.Lerp(position.y, bottom.position.y + offset, 5 * Timer.deltaTime));
                }

                if (bottom != null)
                {
                    // Overlap with the lower floor stops the fall, puts minY on the lower floor's
                    // top and fades the loop out over 0.2. Otherwise the loop is created once and
                    // restarted whenever it is silent.
                    if (minY < bottom.maxY)
                    {
                        StopFalling();
                        minY = bottom.maxY;
                        if (m_audioObject && m_audioObject.IsPlaying())
                        {
                            m_audioObject.Pause(0.2f);
                        }
                    }
                    else
                    {

                        if (!m_audioObject)
                        {
                            m_audioObject = GameAudioManager.PlaySound("浮空层-循环");
                        }
                        if (m_audioObject && !m_audioObject.IsPlaying())
                        {
                            m_audioObject.Play(0f);
                        }
                    }
                }
                // hitOffset is added only to the transform, so hit displacement does not change
                // the stored position.
                transform.position = position + hitOffset;

                // 螺旋桨
                if (m_propellerSprite == null)
                {
                    // Spawned on the first movement step that reaches this branch, looped from
                    // frame 0 and attached to the named panel.
                    m_propellerSprite = PoolKit.ResPool("Other/浮空楼层_螺旋桨").SpawnMono<UISprite>();
                    m_propellerSprite.wrap = UnityEngine.WrapMode.Loop;
                    m_propellerSprite.GotoAndPlay(0);
                    UIPanelManager.AddWidgetToPanel("TowerRocket", m_propellerSprite);

                    m_propellerSprite.gameObject.SetActive(true);
                }
                if (m_propellerSprite != null)
                {
                    // Follows the same position plus hitOffset as the floor and copies its
                    // rotation.
                    GameTools.Move(m_propellerSprite.cachedTransform, position+hitOffset);
                    m_propellerSprite.cachedTransform.localEulerAngles = transform.localEulerAngles;
                }


                // The upper floor is moved from here, so the part of the stack above rides on this
                // floor.
                if (top)
                {
                    top.OnMovtion();
                }
            }
            else
            {
                // As the base of its stack, this floor uses the ordinary Tower movement.
                base.OnMovtion();
            }
        }

        protected override System.Collections.IEnumerator UpdateActor()
        {
            Reset();

            while (true)
            {
                yield return 0;
            }
        }

        public override float FallingAcceleration()
        {
            return 0;
        }
    }
}
