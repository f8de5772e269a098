/*
 * Shows one of three end-of-battle messages: entry 2 for time-up, entry 0 for a win and entry 1
 * for a loss. It hides the other two and restarts the chosen one's tweens.
 */
using UnityEngine;

public class BattleEndMessageEffect : AnimEffectBase
{
	public enum eEndType
	{
		TimeUp,
		Annihilation,
		Occupation,
	}
	public GameObject[] m_Anime;

	readonly string OccupySpriteName = "UI_battle_message_02";

	public BattleEndMessageEffect()
	{
	}

	public void SetParam(eEndType endType, bool bBattleWin)
	{
		// Time-up is checked before the win flag, so it wins regardless of bBattleWin.
		if (endType == eEndType.TimeUp)
		{
			m_Anime[0].SetActive(false);
			m_Anime[1].SetActive(false);
			m_Anime[2].SetActive(true);
			m_Anime[2].GetComponent<TweenScale>().Reset();
			m_Anime[2].GetComponent<TweenScale>().Play(true);
			m_Anime[2].GetComponent<TweenAlpha>().Reset();
			m_Anime[2].GetComponent<TweenAlpha>().Play(true);
		}
		else if (bBattleWin)
		{
			m_Anime[0].SetActive(true);
			if (endType == eEndType.Occupation)
			{
				// Occupation swaps the sprite name, and other end types never set it back.
				m_Anime[0].GetComponent<UISprite>().spriteName = OccupySpriteName;
			}
			m_Anime[1].SetActive(false);
			m_Anime[2].SetActive(false);
			m_Anime[0].GetComponent<TweenScale>().Reset();
			m_Anime[0].GetComponent<TweenScale>().Play(true);
			m_Anime[0].GetComponent<TweenAlpha>().Reset();
			m_Anime[0].GetComponent<TweenAlpha>().Play(true);
		}
		else
		{
			m_Anime[0].SetActive(false);
			m_Anime[1].SetActive(true);
			if (endType == eEndType.Occupation)
			{
				m_Anime[1].GetComponent<UISprite>().spriteName = OccupySpriteName;
			}
			m_Anime[2].SetActive(false);
			// The loss message restarts a position tween where the other two restart a scale
			// tween.
			m_Anime[1].GetComponent<TweenPosition>().Reset();
			m_Anime[1].GetComponent<TweenPosition>().Play(true);
			m_Anime[1].GetComponent<TweenAlpha>().Reset();
			m_Anime[1].GetComponent<TweenAlpha>().Play(true);
		}
	}
}
