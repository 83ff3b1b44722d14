// Stand-in for NGUI's UIButtonMessage (with the input token this project's version carries): on the
// chosen input event, sends its function name to its target.
using UnityEngine;

/// <summary>
/// When <see cref="trigger"/> happens on this object (as UICamera reports it), calls
/// <see cref="functionName"/> on <see cref="target"/> (this object when none) with this object as
/// the argument; with <see cref="includeChildren"/> also on every child of the target.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	/// <summary>
	/// The game's input token this button belongs to (a value of the game's token enum). It is
	/// only kept here; the game grants or blocks input by the colliders it turns on and off.
	/// </summary>
	public System.Enum token;

	[System.NonSerialized] bool mStarted = false;
	[System.NonSerialized] bool mHighlighted = false;

	void Start()
	{
		mStarted = true;
	}

	void OnEnable()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
		mHighlighted = isOver;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (target != null) ? target : gameObject;

		if (includeChildren)
		{
			Transform[] all = receiver.GetComponentsInChildren<Transform>();
			for (int i = 0; i < all.Length; ++i)
			{
				all[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
