/*
 * Holds an on/off flag for every GameToken and answers HasToken in priority order: an active
 * overlay token, then a single token kept alive by a short countdown, then the flags set by
 * ToggleToken. ToggleToken stamps updateFrame so readers can resync only on that frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIToken : Singleton<UIToken>
{
	Dictionary<GameToken, bool> m_tokens;

	public int updateFrame { get; private set; }

	[SerializeField]
	bool m_overlay;

	[SerializeField]
	GameToken m_overlayToken;

	[SerializeField]
	GameToken m_singleToken;

	[SerializeField]
	int m_singleTokenFrame;


	void Awake()
	{
		m_tokens = new Dictionary<GameToken, bool>();

		// Keys are 0 to count-1 cast to GameToken, so every enum value has an entry only when the
		// values run contiguously from zero.
		int count = System.Enum.GetNames(typeof(GameToken)).Length;

		for(int i = 0 ; i < count; ++i)
		{
			m_tokens.Add((GameToken)i, false);
		}

		updateFrame = 0;

		m_singleToken = GameToken.Game;
	}

	public bool HasToken(GameToken token)
	{
		if(m_overlay)
		{
			return m_overlayToken == token;
		}

		if(token == m_singleToken && m_singleTokenFrame > 0)
		{
			return true;
		}

		return m_tokens[token];
	}

	public void ToggleOverlayToken(GameToken token)
	{
		m_overlay = true;
		m_overlayToken = token;
	}

	public void StopOverlayToken()
	{
		m_overlay = false;
	}

	public void ToggleSingleToken(GameToken token)
	{
		m_singleToken = token;
		// Update decrements this once per frame, and HasToken needs it above zero, so the value 2
		// keeps the token granted until the second decrement.
		m_singleTokenFrame = 2;
	}

	public void ToggleToken(params GameToken[] tokens)
	{
		ResetToken();

		for(int i = 0 ; i < tokens.Length ; ++i)
		{
			GameToken token = tokens[i];
			m_tokens[token] = true;
		}

		updateFrame = Time.frameCount;
	}

	public void ResetToken()
	{
		// Walks a copy of the keys, because assigning through the indexer while the live Keys
		// collection is being enumerated can invalidate the enumerator.
		foreach(GameToken key in new List<GameToken>(m_tokens.Keys))
		{
			m_tokens[key] = false;
		}
	}

	void Update()
	{
		if(m_singleTokenFrame > 0)
		{
			m_singleTokenFrame --;
		}
	}
}
