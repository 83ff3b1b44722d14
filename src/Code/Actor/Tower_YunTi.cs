/*
 * Animates a ladder that extends once no tower sits on top and the tower is above the world's
 * bottom edge. It retracts when something lands on it, when paused, or on death. A single progress
 * value from 0 to 1 picks the sprite set and frames. UpdateLadderProgrss also recomputes the top
 * and bottom padding and resizes the box collider to match. The routine ends when the tower stops
 * living.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Actor
{
	///云梯
	///
	///楼层描述：
	///可以伸缩的梯子
	///游戏开始时是收缩的，不阻挡拼图下落
	///上方无楼层时自动伸出，有楼层压上时收回
	
	public class Tower_YunTi : Tower 
	{
		public UISprite SP_tower;
		public UISprite SP_towerUpside;
		public UISprite SP_towerDownside;
		public UISprite SP_LeftLadder;
		public UISprite SP_DownLadder;
		
		private Vector3 mVolumeCenter;
		private Vector3 mVolumeExtends;
		
		/// <summary>
		/// Both paddings return values kept current by UpdateLadderProgrss rather than fixed
		/// numbers.
		/// </summary>
		public override float paddingTop {
			get {
				return mPaddingTop;
			}
		}
		
		public override float paddingBottom {
			get {
				return mPaddingBottom;
			}
		}
		
		private float mExtendY;
		
		private float mStretchTime;
		private bool mIsStretch;

		[SerializeField]
		private float mPaddingTop;
		[SerializeField]
		private float mPaddingBottom;
		
		/// <summary>
		/// Shown as a slider. In the editor outside play mode, OnDrawGizmos applies it so the
		/// ladder can be previewed.
		/// </summary>
		[Range(0, 1)]
		public float mLadderProgress;

		private float mCurrentProgress;

		public override void Active ()
		{
			// Forcing the update rebuilds the visuals and the collider even if the cached progress
			// already reads 0.
			mLadderProgress = 0f;
			
			UpdateLadderProgrss(mLadderProgress, true);
			
			mStretchTime = 2f;
			mIsStretch = false;

			mCurrentProgress = 0f;

			base.Active ();
		}

		protected override IEnumerator UpdateActor ()
		{
			mLadderProgress = 0f;
			UpdateLadderProgrss(mLadderProgress, true);
			
			while (true)
			{
				if (isLiving)
				{
					if (!mIsActorPaused)
					{
						if (!mIsStretch && top == null)
						{
							// The 0.1 margin keeps a tower on the bottom edge from extending. The
							// height is checked only before stretching starts.
							if (cacheTransform.position.y > cacheRuntimeGame.worldBound.min.y + 0.1f)
							{
								mIsStretch = true;
								
								//伸出的音效
								GameAudioManager.PlaySound("云梯伸出（包括要塞）");
							}
						}
						
						if (top != null)
						{
							mIsStretch = false;
						}
						
						if (mIsStretch)
						{
							// Progress moves 2 per second, so a full extension or retraction takes
							// half a second.
							mLadderProgress += 2 * Timer.deltaTime;
							if (mLadderProgress > 1)
								mLadderProgress = 1;
						}
						else
						{
							mLadderProgress -= 2 * Timer.deltaTime;
							if (mLadderProgress < 0)
								mLadderProgress = 0;
						}
						UpdateLadderProgrss(mLadderProgress, false);
					}
					else
					{
						mIsStretch = false;
						mLadderProgress -= 2 * Timer.deltaTime;
						if (mLadderProgress < 0)
							mLadderProgress = 0;
						
						UpdateLadderProgrss(mLadderProgress, false);
					}
				}
				else
				{
					// Leaving the loop ends the coroutine after one more frame.
					break;
				}

				yield return 0;
			}

			yield return 0;
		}

		public override void Dead ()
		{
			mLadderProgress = 0f;
			UpdateLadderProgrss(mLadderProgress, true);

			mIsStretch = false;
			
			base.Dead ();
		}
		
		public void UpdateLadderProgrss(float percent, bool force)
		{
			// Skipped unless forced or the value has changed, because each run toggles objects and
			// rescales the collider.
			if (mCurrentProgress == percent && !force)
				return;
			
			mCurrentProgress = percent;
			
			Vector3 pointUp = Vector3.zero;
			Vector3 pointDown = Vector3.zero;

			if (percent == 0)
			{
				if (!SP_tower.gameObject.activeSelf)
				{
					SP_tower.gameObject.SetActive(true);
				}
				
				if (SP_towerUpside.gameObject.activeSelf)
				{
					SP_towerUpside.gameObject.SetActive(false);
				}

				if (SP_towerDownside.gameObject.activeSelf)
				{
					SP_towerDownside.gameObject.SetActive(false);
				}

				if (SP_LeftLadder.gameObject.activeSelf)
				{
					SP_LeftLadder.gameObject.SetActive(false);
				}

				if (SP_DownLadder.gameObject.activeSelf)
				{
					SP_DownLadder.gameObject.SetActive(false);
				}

				// When retracted, the span is one local unit of the base sprite, starting at its
				// pivot offset.
				pointUp = SP_tower.cachedTransform.TransformPoint(0, SP_tower.pivotOffset.y, 0);
				pointDown = SP_tower.cachedTransform.TransformPoint(0, -1 + SP_tower.pivotOffset.y, 0);
			}
			else
			{
				if (SP_tower.gameObject.activeSelf)
				{
					SP_tower.gameObject.SetActive(false);
				}
				
				if (!SP_towerUpside.gameObject.activeSelf)
				{
					SP_towerUpside.gameObject.SetActive(true);
				}
				
				if (!SP_towerDownside.gameObject.activeSelf)
				{
					SP_towerDownside.gameObject.SetActive(true);
				}

				if (!SP_LeftLadder.gameObject.activeSelf)
				{
					SP_LeftLadder.gameObject.SetActive(true);
				}

				if (!SP_DownLadder.gameObject.activeSelf)
				{
					SP_DownLadder.gameObject.SetActive(true);
				}

				// Frames scale with progress; for example, 11 frames at 0.5 gives frame 5.
				SP_towerUpside.GotoAndStop( Mathf.RoundToInt((SP_towerUpside.totalFrames - 1) * percent) );
				SP_LeftLadder.GotoAndStop( Mathf.RoundToInt((SP_LeftLadder.totalFrames - 1) * percent) );
				SP_DownLadder.GotoAndStop( Mathf.RoundToInt((SP_DownLadder.totalFrames - 1) * percent) );

				pointUp = SP_towerUpside.cachedTransform.TransformPoint(0, SP_towerUpside.pivotOffset.y, 0);
				pointDown = SP_towerDownside.cachedTransform.TransformPoint(0, -1 + SP_towerDownside.pivotOffset.y, 0);
			}
			
			// The paddings are the world-space distances from the tower's position to the top and
			// bottom of the span.
			mPaddingTop = pointUp.y - position.y;
			mPaddingBottom = position.y - pointDown.y;

			BoxCollider _boxCollider = cacheBoxCollider;
			
			Transform _boxTransform = _boxCollider.transform;
			
			Vector3 _pos = _boxTransform.position;
			_pos.y = (pointUp.y + pointDown.y) * 0.5f;
			_boxTransform.position = _pos;

			Vector3 _scale = _boxTransform.localScale;
			// Multiplying by the span over the current world scale makes the world height equal
			// the span. For example, a box with local y 1, lossy y 2 and a span of 3 gets local y
			// 1.5 and lossy y 3.
			_scale.y *= (pointUp.y - pointDown.y) / _boxTransform.lossyScale.y;
			_boxTransform.localScale = _scale;
		}
		
		public override void OnDrawGizmos ()
		{
			base.OnDrawGizmos ();

			if (!Application.isPlaying)
			{
				UpdateLadderProgrss(mLadderProgress, false);
			}
		}
	}
}
