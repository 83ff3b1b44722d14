/*
 * Scrolls a camera vertically within the game's world bounds, inset by one unit at each end.
 * Update turns drags that start inside touchRange into a target y through MoveTo. Lerp eases the
 * real position toward that target and places the environment's main and other transforms at the
 * matching scroll fraction. percent and position expose the scroll as a 0–1 fraction or as a y
 * value. ScrollToPercentAnimation tweens percent with drag input turned off and restores it when
 * the tween ends.
 */
using UnityEngine;
using System;

namespace Com.Game
{
	public class UICameraController : MonoBehaviour, IConfigUpdate
	{
		public BaseGame cacheGame;
		public Camera cacheCamera;
		public Transform cacheTransform;
		public Rect touchRange;
		//是否可以拖拽;
		public bool mouseEnable { get; set; }

		public bool isDraging { get; private set; }

		public bool isCanDragOnPause { get; set; }

		BoxCollider[] mBlockCollider;
	
		Vector3 mPosition;
		public Vector3 mTargetPosition;

		public float sensitivity = 1;
		public float lerpSpeed = 1;

		public float percent{
			get {
				Bounds b = BaseGame.runtimeGame.worldBound;
				float pos = mPosition.y;
				pos = Mathf.Clamp (pos, b.min.y + 1f, b.max.y - 1f);
				// Example: bounds from -5 to 5 give a usable range of -4 to 4, so y 0 maps to (0 +
				// 4) / 8 = 0.5.
				return ((pos) - (b.min.y + 1f)) / (b.max.y - b.min.y - 2f);
			}
			set {
				MoveByPercent (Mathf.Clamp01(value), true);
			}
		}

		public float position
		{
			get {
				Bounds b = BaseGame.runtimeGame.worldBound;
				float pos = mPosition.y;
				pos = Mathf.Clamp (pos, b.min.y + 1f, b.max.y - 1f);
				return pos;
			}
			set
			{
				// Setting position jumps there at once instead of easing.
				MoveTo (value);
				Lerp (true);
			}
		}

		public float minY
		{
			get {
				return BaseGame.runtimeGame.worldBound.min.y + 1f;
			}
		}

		public float maxY
		{
			get {
				return BaseGame.runtimeGame.worldBound.max.y - 1f;
			}
		}

		public float range
		{
			get {
				return maxY - minY;
			}
		}

		void Start ()
		{
			mBlockCollider = GameObjectReference.IN.BCC_UIBlockCollider; ;

			mPosition = cacheTransform.position;

			isDraging = false;
			m_isTouchOutside = false;
			UpdateConfig ();
		}

		private bool m_isTouchOutside = false;

		private Action onAnimationComplete;
		private bool mLastMouseEnable;
		private bool mIsAnimating;
		Vector3 m_worldBoundsMax;
		Vector3 m_worldBoundsSize;

		private BaseGame m_game;

		void Update ()
		{
			if (!IsCanDrag ()) {
				isDraging = false;
			} else {
				// A touch outside the band blocks any drag until the finger lifts, so a touch that
				// starts outside and slides in never begins a drag.
				if (Toucher.isTouch && !OnTouchArea ()) {
					m_isTouchOutside = true;
				} 

				if (m_isTouchOutside && !Toucher.isTouch) {
					m_isTouchOutside = false;
				}

				if ( !isDraging && !m_isTouchOutside  && Toucher.isTouch && OnTouchArea ()) {
					isDraging = true;
					// The bounds are cached when a drag starts; Lerp uses these cached values for
					// the background.
					m_worldBoundsMax = m_game.worldBound.max;
					m_worldBoundsSize = m_game.worldBound.size;
				}

				if (isDraging && !Toucher.isTouch) {
					isDraging = false;
				}

				if (isDraging) {
					// The target moves against the finger's vertical delta, scaled by sensitivity
					// and frame time; MoveTo clamps the result to the bounds.
					MoveTo (mTargetPosition.y - Toucher.delta.y * sensitivity * Timer.appDeltaTime);
				}
			}

			Lerp (false);
		}

		/// <summary>
		/// Dragging is off during the spell-ready phase, while the spell book is open, during a
		/// sun-shine drag, or when mouseEnable is false. Update clears isDraging in those cases.
		/// </summary>
		bool IsCanDrag(){
			return !(cacheGame.isSpellReadyPhase || cacheGame.isSpellBookActive || cacheGame.isSunShineDraging || !mouseEnable);
		}
		
		bool OnTouchArea(){
			Vector3 mousePos = Toucher.mousePosition;
			// touchRange fractions are measured from the top of the screen, because the pointer's
			// y is flipped first.
			float yMin = Screen.height * touchRange.yMin;
			float yMax = Screen.height * touchRange.yMax;
			mousePos.y = Screen.height - mousePos.y;
			if(mousePos.y < yMin || mousePos.y > yMax){
				return false;
			}
			return true;
		}

		public void MoveByPercent (float p, bool now)
		{
			Bounds b = BaseGame.runtimeGame.worldBound;
			// Example: bounds from -5 to 5 and p 0.25 give -4 + 8 * 0.25 = -2. p is not clamped
			// here; the percent setter clamps it.
			float center = b.min.y + 1  + (b.max.y - b.min.y-2) * p;
			mTargetPosition.y = center;
			if(now)	Lerp (true);
		}

		public void MoveTo (float y)
		{
			Bounds b = BaseGame.runtimeGame.worldBound;
			y = Mathf.Clamp(y, b.min.y+1, b.max.y-1);
			mTargetPosition.y = y;
		}

		public void Lerp (bool instant)
		{
			if (m_game == null) {
				m_game = BaseGame.runtimeGame;
				m_worldBoundsMax = m_game.worldBound.max;
				m_worldBoundsSize = m_game.worldBound.size;
			}

			if (mPosition != mTargetPosition) {
				// An instant move uses a factor of 1 and lands on the target in one call.
				mPosition.y = Mathf.Lerp (mPosition.y, mTargetPosition.y, instant ? (1) : (Timer.appDeltaTime * this.lerpSpeed));
				cacheTransform.position = mPosition;

				float cPos = mPosition.y;

				// proc is the scroll fraction from the bottom. Example: cached max 5 and size 10
				// with cPos 0 give 1 - 4 / 8 = 0.5, so main is placed at (10 - scale) * 0.5 - 1.
				float proc = (1 - (m_worldBoundsMax.y - 1 - cPos) / (m_worldBoundsSize.y - 2));
				Transform trans = m_game.environment.main.cachedTransform;

				Vector3 pos = trans.position;
				pos.y = (m_worldBoundsSize.y - trans.lossyScale.y) * proc - 1; //边界修正
				trans.position = pos;

				m_game.environment.other.cachedTransform.position = pos;
			}
		}

		public void ScrollToPercentAnimation(float p,float duration, Action onComplete){
			// mouseEnable is saved only when no animation is running, so overlapping animations
			// restore the value from before the first one.
			if (!mIsAnimating)
				mLastMouseEnable = mouseEnable;
			mIsAnimating = true;
			mouseEnable = false;
			onAnimationComplete = onComplete;
			// The tween drives the percent property by name, so each step goes through
			// MoveByPercent with an instant move.
			Hotweener.MoveTo (this, duration, "percent", p, Holoville.HOTween.EaseType.EaseOutExpo , 0, OnAnimationComplete);
		}

		public void ScrollToYAnimation(float position,float duration, Action onComplete){
			// Example: minY -4 and range 8 turn y 0 into a fraction of 0.5.
			ScrollToPercentAnimation ((position - minY) / range, duration, onComplete);
		}

		private void OnAnimationComplete(){
			mIsAnimating = false;
			mouseEnable = mLastMouseEnable;
			if(onAnimationComplete != null)
				onAnimationComplete ();
		}

		#region IConfigUpdate implementation
		public void UpdateConfig ()
		{

		}
		#endregion
	}
	
}
