/*
 * A looping shield sprite that follows a MagicActor. play attaches it to the actor and starts it
 * transparent, then Update fades it in. Stop does not hide it at once; it starts a 0.3 second fade
 * that also enlarges the sprite, and the base Stop runs only when that fade is done. Update reads
 * the actor, so play must come first.
 */
using Code.Actor;
using Com.Motion.LeapLibrary;
using UnityEngine;

	public class WindShieldHelper:SimpleSpriteHelper
	{
		public UISprite SP_Sheild;
		MagicActor mMagic;
		bool mIsStopped;
		float m_stopTime = 0;

        public void play(MagicActor actor,bool left)
		{
			Init();
            cacheGameObject.SetActive(true);
			mMagic = actor;
			Vector3 pos = actor.position;
			if (SP_Sheild == null)
				SP_Sheild = GetComponent<UISprite>();
			UIPanelManager.AddWidgetToPanel("MagicBomb",SP_Sheild);
			GameTools.Move(cacheTransform, pos.x, pos.y);
			SP_Sheild.alpha = 0;
			SP_Sheild.GotoAndPlay(0);
			SP_Sheild.wrap = UnityEngine.WrapMode.Loop;
			SP_Sheild.pixelScale = new Vector3(0.8f, 0.8f, 1);
			mIsStopped = false;

			BoxCollider box = actor.collider as BoxCollider;
			if (box)
			{
				//根据左右方向，设置偏移
				Vector3 scale = actor.cacheTransform.localScale;
				// Moves the shield to the left edge of the box, scaled by the actor's scale; for
				// example, a center x of 0, extents of 0.5 and a scale x of -1 give an offset of
				// 0.5.
				SP_Sheild.offset = new Vector3((box.center.x - box.extents.x) * scale.x, 0, 0);
			}

            if (left)
            {
                SP_Sheild.isInvert = true;
            }
            else 
            {
                SP_Sheild.isInvert = false;
            }
		}

		protected override void Update ()
		{
			Vector3 pos = mMagic.position;
			GameTools.Move(cacheTransform, pos.x, pos.y);
			if (!mIsStopped)
			{
				if (SP_Sheild.alpha < 1)
				{
					// Fading in at 3 per second, the shield goes from 0 to full alpha in about a
					// third of a second.
					SP_Sheild.alpha += 3 * Timer.deltaTime;
					if (SP_Sheild.alpha > 1)
						SP_Sheild.alpha = 1;
				}
			}
			else
			{
				m_stopTime += Timer.deltaTime;
				float p = m_stopTime / 0.3f;
				
				p = Mathf.Clamp01(p);
				// Over 0.3 seconds, alpha eases from 1 to 0 while the scale eases from 0.8 to 2.
				SP_Sheild.alpha = Ease.OutExpo(1, 0, p);
				float scale = Ease.OutExpo(0.8f, 2, p);
				SP_Sheild.pixelScale = new Vector3(scale, scale, 1);
				if (p>=1)
				{
					base.Stop();
				}						
			}
		}

		public override void Stop()
		{
			// The fade timer is reset, so each call to Stop starts the fade again from the
			// beginning.
			mIsStopped = true;
			m_stopTime = 0;
		}
	}
