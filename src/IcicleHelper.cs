/*
 * An icicle that starts where another sprite is, at that sprite's scale, then falls each frame. As
 * it falls it tests its scaled bounds against actors. It damages every actor found in one test and
 * then goes back to its pool. If it drops below y -1.2 without hitting anything, it goes back to
 * the pool as well.
 */
using System.Collections.Generic;
using Code.Actor;
using Com.Game.State;
using Com.Game;
using Com.Motion.LeapLibrary;
using UnityEngine;


	public class IcicleHelper:MonoBehaviour
	{
		public UISprite sprite;
		public Bounds bounds;
		float mDamage;
		
		public float percent=0.5f;

		/// <summary>
		/// The part of the fall speed the Pillar of Frost rune takes away; set before each Play.
		/// </summary>
		public float speedDown;


		public void Play(UISprite iceSprite,float damgage)
		{
			gameObject.SetActive(true);
			mDamage=damgage;
			UIPanelManager.AddWidgetToPanel("Other",sprite);
			Vector3 pos = iceSprite.cachedTransform.position;
            GameTools.Move(sprite.cachedTransform,pos);
            sprite.pixelScale = iceSprite.pixelScale;
		}

		public void Stop()
		{
			PoolKit.ResPool("Other/魔法_冰锥_冰锥").Return(this.gameObject);
		}

		void Update()
		{
			// Falls at 3 units per second less its speed down, scaled by the game timer.
			GameTools.Move(sprite.cachedTransform, sprite.cachedTransform.position + new Vector3(0, -3 * (1 - speedDown) * Timer.deltaTime));
			

			HitActor();
				
			// Below this height the icicle has left the play area without a hit.
			if (sprite.cachedTransform.position.y < -1.2f)
			{
				Stop();
				
			}

		}

		void HitActor()
		{
			// The local bounds are moved into world space and stretched by the sprite's scale.
			// Half of that size is passed on as the extents of the box.
			Vector3 c = transform.TransformPoint(bounds.center);
			Vector3 s = transform.TransformDirection(bounds.size);
			
			s.x *= sprite.pixelScale.x;
			s.y *= sprite.pixelScale.y;
			
			List<Actor> actorlist = GameTools.TestActor(c, s * 0.5f);

			if (actorlist.Count > 0)
			{
				for (int i = 0; i < actorlist.Count; i++)
				{
					Actor actor = actorlist[i];
                    actor.HitTheActor(this, mDamage, actor.position, Vector3.down);
				}
				// The icicle goes back to the pool once, after every actor in the list has been
				// hit.
				Stop();

				actorlist.Clear();
			}
		}

	
		void OnDrawGizmos()
		{
			Vector3 c = transform.TransformPoint(bounds.center);
			Vector3 s = transform.TransformDirection(bounds.size);

			s.x *= sprite.pixelScale.x;
			s.y *= sprite.pixelScale.y;

			Gizmos.DrawWireCube(c, s);
		}
	}
