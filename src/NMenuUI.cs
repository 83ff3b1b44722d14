/*
 * Runs a menu panel through a small state machine. Enter shows the object, plays a sound picked by
 * soundType, recenters it, sets state to Enter and calls Timer.Pause for this menu. Exit works
 * only from Update: it runs the one-shot exit callback, sets state to Exit and calls Timer.Resume.
 * Stop returns the menu to None, hides it and fires the one-shot stop callback. Subclasses hook in
 * through the virtual position, animation and OnUpdateState methods.
 */
using System;
using UnityEngine;

public class NMenuUI : SingletonBehavirour
{
	public enum MenuState
	{
		None,
		Enter,
		Update,
		Pause,
		Exit
	}

	public enum MenuSoundType
	{
		None,
		Menu,
		CommentMenu,
		InquireMent
	}

	[SerializeField]
	protected NMenuUI.MenuState m_state;

	private GameObject m_gameObject;

	private Transform m_transform;

	[SerializeField]
	private bool m_inActiveOnStart = true;

	public virtual float globalAlpha
	{
		get
		{
			return 1f;
		}
		set
		{
		}
	}

	public NMenuUI.MenuState state
	{
		get
		{
			return this.m_state;
		}
	}

	public Action OnExitAction
	{
		get;
		set;
	}

	public Action OnStopEvent
	{
		get;
		set;
	}

	public virtual NMenuUI.MenuSoundType soundType
	{
		get
		{
			return NMenuUI.MenuSoundType.None;
		}
	}

	/// <summary>
	/// Looks up gameObject on first use and reuses it after that; trRef does the same for
	/// transform.
	/// </summary>
	public GameObject goRef
	{
		get
		{
			if (this.m_gameObject == null)
			{
				this.m_gameObject = base.gameObject;
			}
			return this.m_gameObject;
		}
	}

	public Transform trRef
	{
		get
		{
			if (this.m_transform == null)
			{
				this.m_transform = base.transform;
			}
			return this.m_transform;
		}
	}

	protected virtual void Awake()
	{
		if (this.m_inActiveOnStart)
		{
			this.goRef.SetActive(false);
		}
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Does nothing unless state is None, so a second Enter while the menu is open is ignored.
	/// </summary>
	public virtual void Enter()
	{
		if (this.m_state != NMenuUI.MenuState.None)
		{
			return;
		}
		switch (this.soundType)
		{
		case NMenuUI.MenuSoundType.Menu:
			GameAudioManager.PlaySound("窗口出现（消失）");
			break;
		case NMenuUI.MenuSoundType.CommentMenu:
			GameAudioManager.PlaySound("弹出信息框");
			break;
		case NMenuUI.MenuSoundType.InquireMent:
			GameAudioManager.PlaySound("弹出询问框");
			break;
		}
		this.goRef.gameObject.SetActive(true);
		this.InitPositionOnEnter();
		this.StartEnterAnimation();
		Timer.Pause(this);
	}

	/// <summary>
	/// Zeroes x and y of the local position and keeps z.
	/// </summary>
	protected virtual void InitPositionOnEnter()
	{
		Vector3 localPosition = this.trRef.localPosition;
		localPosition.x = 0f;
		localPosition.y = 0f;
		this.trRef.localPosition = localPosition;
	}

	protected virtual void StartEnterAnimation()
	{
		this.m_state = NMenuUI.MenuState.Enter;
	}

	protected virtual void StartExitAnimation()
	{
		this.m_state = NMenuUI.MenuState.Exit;
		switch (this.soundType)
		{
		case NMenuUI.MenuSoundType.Menu:
			GameAudioManager.PlaySound("窗口出现（消失）");
			break;
		case NMenuUI.MenuSoundType.CommentMenu:
			GameAudioManager.PlaySound("弹出信息框");
			break;
		}
	}

	/// <summary>
	/// Pause and Resume only switch between Update and Pause. Nothing in this class sets Update, so
	/// these methods and Exit have no effect until a subclass does.
	/// </summary>
	public virtual void Pause()
	{
		if (this.m_state == NMenuUI.MenuState.Update)
		{
			this.m_state = NMenuUI.MenuState.Pause;
		}
	}

	public virtual void Resume()
	{
		if (this.m_state == NMenuUI.MenuState.Pause)
		{
			this.m_state = NMenuUI.MenuState.Update;
		}
	}

	/// <summary>
	/// The callback is cleared after one call, so it fires once per assignment, and it runs before
	/// the exit animation starts.
	/// </summary>
	public virtual void Exit()
	{
		if (this.m_state == NMenuUI.MenuState.Update)
		{
			if (this.OnExitAction != null)
			{
				this.OnExitAction();
				this.OnExitAction = null;
			}
			this.StartExitAnimation();
			this.m_state = NMenuUI.MenuState.Exit;
			Timer.Resume(this);
		}
	}

	/// <summary>
	/// Stop is the only path back to None, and Enter requires None before the menu can open again.
	/// </summary>
	public virtual void Stop()
	{
		this.m_state = NMenuUI.MenuState.None;
		this.goRef.SetActive(false);
		if (this.OnStopEvent != null)
		{
			this.OnStopEvent();
			this.OnStopEvent = null;
		}
	}

	/// <summary>
	/// OnUpdateState runs each frame only while state is Update.
	/// </summary>
	protected virtual void Update()
	{
		NMenuUI.MenuState state = this.state;
		if (state != NMenuUI.MenuState.Update)
		{
		}
		else
		{
			this.OnUpdateState();
		}
	}

	protected virtual void OnUpdateState()
	{
	}
}
