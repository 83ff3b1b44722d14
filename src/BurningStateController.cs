/*
 * Plays a three-stage burn effect on an actor: a start clip, a looping burn clip, then an end
 * clip, after which every sprite is hidden and the object returns to its pool. Play resets the
 * stage to 0, and Update moves from stage 0 to stage 1 once the start clip's time passes its
 * length. Stop jumps straight to stage 2. In stages 0 to 2, each Update moves the effect onto the
 * actor while the actor is alive. A press runs the touch callback given to Play and plays the hit
 * sprite when that callback returns true.
 */
using Code.Actor;
using Com.Game;
using Com.Game.Spell;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BurningStateController : MonoHelper
{
	public delegate bool OnTouchEvent();
	

	[ReferenceFinder]
	public Data data;





	[Serializable]
	public class Data
	{
		public UISprite startBurning;
		public UISprite hitBomb;
		public UISprite burning;
		public UISprite endBurning;
	}

	private BaseSpell mSpell;
	private int mStep;

	private Actor mActor;
	private OnTouchEvent onTouch;
	/// <summary>
	/// Tower actors go to a different panel than other actors. mStep is reset to 0 so that an
	/// instance reused from the pool after reaching stage 3 starts over, and every sprite except
	/// the start clip is hidden.
	/// </summary>
	public void Play (Actor actor, OnTouchEvent OnTouch)
	{
		gameObject.SetActive (true);
		if (actor is Tower) {
			UIPanelManager.AddWidgetToPanel ("TowerEffect", this.cacheTransform);
		} else {
			UIPanelManager.AddWidgetToPanel ("TowerRocket", this.cacheTransform);
		}
		cacheTransform.localScale = Vector3.one;

		mStep = 0;
		this.mActor = actor;
		this.onTouch = OnTouch;
		data.startBurning.GotoAndPlay (0);
		data.startBurning.wrap = WrapMode.ClampForever;
		data.startBurning.ActiveGo ();
		data.burning.InActiveGo ();
		data.endBurning.InActiveGo ();
		data.hitBomb.InActiveGo ();
	}

	/// <summary>
	/// Stop can be called in stage 0 or 1. If it comes during stage 0, the start sprite stays
	/// visible until the end clip finishes, because only the burn sprite is hidden in stage 2.
	/// </summary>
	public void Stop ()
	{
		mStep = 2;

		data.endBurning.ActiveGo ();
		data.endBurning.GotoAndPlay (0);
		data.endBurning.wrap = WrapMode.ClampForever;
	}

	static Dictionary<Tower, BurningStateController> mStates = new Dictionary<Tower, BurningStateController> ();

	BaseSpell FindBurningSpell ()
	{
		List<BaseSpell> spells = GameManager.IN.player.spellPackage.spells;
		for (int i = 0; i < spells.Count; i++) {
			BaseSpell spell = spells [i];
			if (spell.name == "点燃") {
				return spell;
			}
		}
		return null;
	}



	/// <summary>
	/// The effect moves only while the actor exists and is living; after death it stays where it
	/// was last placed.
	/// </summary>
	void LockToTower ()
	{
		if (mActor != null && mActor.isLiving) {
			GameTools.Move (cacheTransform, mActor.transform.position);
		}
	}



	// Update is called once per frame
	public void Update ()
	{
		// Stage 3 is reached after the return to the pool and matches no case, so a still-active
		// object does nothing further.
		switch (mStep) {
		case 0:
			LockToTower ();
			//开始阶段播放完, 播放燃烧阶段;
			if (data.startBurning.time > data.startBurning.length) {
				mStep++;
				data.burning.gameObject.SetActive (true);

				data.burning.GotoAndPlay (0);
				data.burning.wrap = WrapMode.Loop;
			}
			break;
		case 1:
			LockToTower ();
			//燃烧阶段中, 隐藏开始;
			if (data.startBurning.gameObject.activeSelf) {
				data.startBurning.gameObject.SetActive (false);
			}
			break;
		case 2:
			LockToTower ();
			//隐藏燃烧
			if (data.burning.gameObject.activeSelf) {
				data.burning.gameObject.SetActive (false);
			}
			if (data.endBurning.time > data.endBurning.length) {
				mStep++;
				//结束阶段播放完, 全部隐藏;
				data.startBurning.gameObject.SetActive (false);
				data.burning.gameObject.SetActive (false);
				data.endBurning.gameObject.SetActive (false);
				// mStep is already 3 here, so later Updates are no-ops.
				ReturnPool ("MenuElement/Game/State/BurningState");
			}
			break;
		}
	}

	/// <summary>
	/// Alpha is reset to 1 and the clip restarts from frame 0 on every successful press.
	/// </summary>
	void Bomb ()
	{
		data.hitBomb.gameObject.SetActive (true);
		data.hitBomb.alpha = 1;
		data.hitBomb.GotoAndPlay (0);
		data.hitBomb.wrap = WrapMode.Default;
	}

	void OnPressHandle (GameObject go)
	{
		if (onTouch != null) {
			// With no callback the press is ignored; the callback's result decides whether the hit
			// sprite plays.
			if (onTouch ()) {
				Bomb ();
			}
		}
	}
}
