/*
 * Shows the current level's success comment as a panel that shrinks from double size while fading
 * in. It then stays in the Update state until a touch, and scales back up while fading out before
 * stopping.
 */
using UnityEngine;
using Holoville.HOTween;
using Com.Game;

/// <summary>
/// 给予充分的说明
/// 目前的说明有:
/// 1. 目标说明
/// </summary>
public class NGameGoalUI : NMenuUI
{
	#region Field


	public UIPanel root;
	public UILabel contextLabel;

	float m_time;
	#endregion



	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();

		contextLabel.text = BaseGame.runtimeLevel.config.localizationSuccessComment;

		root.alpha = 0;
		root.cachedTransform.localScale = new Vector3(2, 2, 2);

		HOTween.To(root, .5f, "alpha", 1);
		HOTween.To(root.cachedTransform, .5f, "localScale", new Vector3(1, 1, 1))
			.ApplyCallback(CallbackType.OnComplete,
			               delegate()
			               {
			// The touch check in OnUpdateState can only fire after this scale-in has completed.
			m_state = MenuState.Update;
		});
	}
	
	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();

		HOTween.To(root, .5f, "alpha", 0);
		HOTween.To(root.cachedTransform, .5f, "localScale", new Vector3(2, 2, 2))
			.ApplyCallback(CallbackType.OnComplete,
			               delegate()
			               {
			this.Stop();
		});
	}

	protected override void OnUpdateState()
	{
		base.OnUpdateState();

		if(Toucher.isClick)
		{
			Exit();
		}
	}
}
