	/*
	 * Plays a lightning strike sprite at a world point, on the tower panel or on the flying panel.
	 * A one-shot strike plays once over 0.4 seconds and stops itself when that time has passed. A
	 * looping strike repeats every 0.6 seconds and does not stop itself.
	 */
	using Code.Actor;
	using Com.Game;
	using UnityEngine;

	public class LightingStrikeHelper:SimpleSpriteHelper
	{
		public UISprite sprite;
		bool mIsTower;
		bool mIsLoop;

		public float alpha
		{
			set
			{
				mSprite.alpha=value;
			}
			get{return mSprite.alpha;}
		}
		public float duration
		{
			set
			{
				sprite.length=value;
			}
		}

		public void Play(bool isTower,Vector3 wpos,bool isLoop)
		{
			Init();
			mIsTower=isTower;
			mIsLoop = isLoop;
			if (isTower)
			{
				AddToPanel("TowerEffect",wpos);
			}else{
				AddToPanel("FlyTower",wpos);
			}

			mSprite.alpha=1;
			MoveTo(wpos);
			
			if (!isLoop)
			{
				mSprite.GotoAndPlay(0);
				mSprite.wrap=WrapMode.ClampForever;
				mSprite.length = 0.4f;
			}else{
				mSprite.GotoAndPlay(0);
				mSprite.wrap=WrapMode.Loop;
				mSprite.length = 0.6f;
			}	
		}

		public void MoveTo(Vector3 wpos)
		{
			GameTools.Move(cacheTransform,wpos);
		}

		protected override void Update()
		{
			if(mIsPlaying&&!mIsLoop)
			{
				// Applies only to one-shot strikes, which stop once the play time passes their 0.4
				// second length.
				if (mSprite.time>mSprite.length)
				{
					Stop();
				}
			}	
		}
	}
