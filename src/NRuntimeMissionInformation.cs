/*
 * Shows kill-progress counters for a Normal level's success conditions in one of the panels in
 * infos, picked by the current Mode. UpdateCondition reads the actor and boss kill counts from the
 * running game, derives the mode and shows only the matching panel. Update slides that panel in or
 * out on an eased progress value that bar clicks toggle. It also publishes the panel's world y to
 * NRuntimeMessage.messageStartY.
 */
using System;
using UnityEngine;

using Com.Data.Database;
using Com.Game;
using Object = UnityEngine.Object;
using Com.Motion.LeapLibrary;

public class NRuntimeMissionInformation : Singleton<NRuntimeMissionInformation>
{
	public enum Mode
	{
		Actor,
		Boss,
		ActorAndBoss,
	}

	[Serializable]
	public class ConditionInfo
	{
		public UIPanel root;
		public UILabel actorLabel;
		public UILabel bossLabel;
		public UISprite background;
	}

	/// <summary>
	/// Indexed by the Mode value (0 Actor, 1 Boss, 2 ActorAndBoss), so it needs at least three
	/// entries.
	/// </summary>
	public ConditionInfo[] infos;
	private Mode m_mode;

	/// <summary> 是否显示 </summary>
	[SerializeField] private bool m_isShow = true;
	/// <summary> 动画进度 </summary>
	private float m_progress = 1;
	/// <summary> 差值 </summary>
	[SerializeField] private float m_offset;
	[SerializeField] private EaseType m_easeType;

	private BaseGame m_baseGame;

	/// <summary>
	/// The getter reads only the current mode's panel; the setter writes every panel.
	/// </summary>
	public float alpha
	{
		get
		{
			int index = (int)m_mode;
			return infos[index].root.alpha;
		}
		set
		{
			for (int i = 0, imax = infos.Length; i < imax; ++i)
			{
				infos[i].root.alpha = value;
			}
		}
	}

	/// <summary>
	/// All panels stay hidden until Initialize or UpdateCondition picks one.
	/// </summary>
	public void Start()
	{
		for (int i = 0; i < infos.Length; ++i)
		{
			UIPanel panel = infos[i].root;
			panel.gameObject.SetActive(false);
		}
	}

	public void Initialize()
	{
		int index = (int)m_mode;
		// In non-Normal levels the index becomes -1, so the loop below hides every panel.
		if (BaseGame.runtimeLevel.config.type != GameLevelType.Normal) index = -1;
		for (int i = 0; i < infos.Length; ++i)
		{
			UIPanel panel = infos[i].root;
			if (i != index)
			{
				panel.gameObject.SetActive(false);
			}
			else
			{
				panel.gameObject.SetActive(true);
			}
		}
		this.UpdateCondition();
	}

	public void UpdateCondition()
	{
		if (BaseGame.runtimeLevel.config.type != GameLevelType.Normal) return;

		if (m_baseGame == null) m_baseGame = BaseGame.runtimeGame;

		int actor_kill_count;
		int actor_kill_max_count;
		int boss_kill_count;
		int boss_kill_max_count;

		// If both lookups succeed the mode is ActorAndBoss, and if only the boss lookup succeeds
		// it is Boss. If the boss lookup fails the mode is Actor, and this holds even when the
		// actor lookup also failed, because the later assignment wins.
		m_mode = Mode.ActorAndBoss;
		if (!SucessCondition.TryGetActorKillInforamtion(m_baseGame.sucessConditions, out actor_kill_count, out actor_kill_max_count))
		{
			m_mode = Mode.Boss;
		}
		if (!SucessCondition.TryGetBossKillInforamtion(m_baseGame.sucessConditions, out boss_kill_count, out boss_kill_max_count))
		{
			m_mode = Mode.Actor;
		}

		int index = (int)m_mode;
		for (int i = 0; i < infos.Length; ++i)
		{
			ConditionInfo info = infos[i];
			UIPanel panel = infos[i].root;
			if (i != index)
			{
				panel.gameObject.SetActive(false);
			}
			else
			{
				panel.gameObject.SetActive(true);
				// Clamps the shown count, so 12 kills against a limit of 10 reads "10/10".
				if (actor_kill_count > actor_kill_max_count) actor_kill_count = actor_kill_max_count;
				if (boss_kill_count > boss_kill_max_count) boss_kill_count = boss_kill_max_count;
				if (info.actorLabel) info.actorLabel.text = actor_kill_count + "/" + actor_kill_max_count;
				if (info.bossLabel) info.bossLabel.text = boss_kill_count + "/" + boss_kill_max_count;
			}
		}
	}

	private void Update()
	{
		if (BaseGame.runtimeLevel.config.type != GameLevelType.Normal) return;

		int index = (int)m_mode;
		ConditionInfo info = this.infos[index];
		UIPanel panel = info.root;

		if (m_isShow)
		{
			// At 2 per second, a full slide takes half a second.
			m_progress += 2 * Timer.deltaTime;
		}
		else
		{
			m_progress -= 2 * Timer.deltaTime;
		}
		m_progress = Mathf.Clamp01(m_progress);

		float value = Ease.EasingFunc(m_easeType)(0, 1, m_progress);

		Vector3 position = panel.cachedTransform.localPosition;
		// At value 0 the panel sits at x = background width minus m_offset, and at value 1 it sits
		// at 0. For example, width 300, offset 40 and value 0.5 give x = 130.
		position.x = (info.background.cachedTransform.localScale.x - m_offset) * (1 - value);
		position.y = 0;
		panel.cachedTransform.localPosition = position;
		NRuntimeMessage.messageStartY = panel.cachedTransform.position.y;
	}

	private void OnBarClick(GameObject go)
	{
		if (BaseGame.runtimeLevel.config.type != GameLevelType.Normal) return;
		// Flips only the direction; the slide continues from the current m_progress.
		m_isShow = !m_isShow;
	}
}
