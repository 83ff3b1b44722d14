/*
 * Shows the player's money and eases the displayed number toward the real one by 20% of the gap
 * per frame, scaled by Time.timeScale. The eased value is static, so every instance shares it. The
 * label's text is rewritten only when the value changes.
 */
using UnityEngine;
using Com.Game;

public class NPlayerMoneyLabel : MonoBehaviour
{
	[ComponentDependent]
	public UILabel label;
	
	[SerializeField]
	private GameManager m_manager;
	public GameManager manager
	{
		get
		{
			if(m_manager == null)
			{
				m_manager = Singleton<GameManager>.IN;
			}
			return m_manager;
		}
	}
	
	/// <summary>
	/// Starts at float.MinValue so the first UpdateLabel always writes the text.
	/// </summary>
	private float m_moneyVal = float.MinValue;
	private static float m_money = -1f;
	/// <summary>
	/// On the first change the shared value jumps straight to the real amount instead of counting
	/// up from -1.
	/// </summary>
	private static bool m_isInit;
	private static float m_tmoney;
	
	private void Update()
	{
		m_tmoney = manager.player.money;
		if(m_money != m_tmoney)
		{
			if(!m_isInit)
			{
				m_isInit = true;
				m_money = m_tmoney;
			}
			// For example, going from 100 to 200 at timeScale 1 shows 120, then 136, then 149, and
			// so on. At timeScale 0 the number stays where it is.
			m_money = Mathf.Lerp(m_money, m_tmoney, 0.2f * Time.timeScale);
		}
		
		UpdateLabel();
	}
	
	private void UpdateLabel()
	{
		if(m_moneyVal != m_money)
		{
			m_moneyVal = m_money;
			label.text = Mathf.RoundToInt(m_moneyVal) + string.Empty;
		}
	}
	
}
