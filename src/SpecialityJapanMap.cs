/*
 * Drives the prefecture layer of the Japan map: each of the 47 prefecture chips is shown or
 * hidden, blinked or settled, and given its atlas and sprite. Kagoshima has a second chip,
 * m_KagoshimaSub, which each method updates alongside prefecture index 45 or ePref_Kagoshima.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialityJapanMap : MonoBehaviour
{
	public UISprite	m_Base;
	public UISprite	m_Frame;
	public UISprite[]	m_PrefList;
	public UISprite	m_KagoshimaSub;

    public void Reset()
	{
		// The loop bound is fixed at 47, so m_PrefList needs at least that many entries.
		for (int prefIndex = 0; prefIndex < 47; ++prefIndex)
		{
			m_PrefList[prefIndex].gameObject.SetActive(false);
		}

		m_KagoshimaSub.gameObject.SetActive(false);
	}
	public void SetPref(List<AreaParam.ePref> prefList)
	{
		for (int prefIndex = 0; prefIndex < 47; ++prefIndex)
		{
			// A chip is visible only when its index, read as an AreaParam.ePref, is in the list.
			m_PrefList[prefIndex].gameObject.SetActive(prefList.Contains((AreaParam.ePref)prefIndex));

			if (prefIndex == 45)
			{
				m_KagoshimaSub.gameObject.SetActive(prefList.Contains((AreaParam.ePref)prefIndex));
			}
		}
	
	}
	public bool IsActivePref(List<PrefParam.eID> prefList)
	{
		foreach (PrefParam.eID pref in prefList)
		{
			// Returns true as soon as any listed prefecture chip, or Kagoshima's second chip, is
			// active; an empty list gives false.
			if (m_PrefList[(int)pref].gameObject.activeSelf) return true;

			if (pref == PrefParam.eID.ePref_Kagoshima)
			{
				if (m_KagoshimaSub.gameObject.activeSelf) return true;
			}
		}

		return false;
	}
    public void SetAtlas(UIAtlas atlas)
    {
		m_Base.atlas = atlas;
		m_Frame.atlas = atlas;
    }

	public void PlayBlink(PrefParam.eID prefID)
	{
		TweenAlpha ta = m_PrefList[(int)prefID].gameObject.GetComponent<TweenAlpha>();

		// Blinks with a 0.1-second ping-pong from opaque to transparent.
		ta.style = UITweener.Style.PingPong;
		ta.duration = 0.1f;
		ta.from = 1.0f;
		ta.to = 0.0f;
		ta.Play(true, 1);


		if (prefID == PrefParam.eID.ePref_Kagoshima)
		{
			ta = m_KagoshimaSub.gameObject.GetComponent<TweenAlpha>();

			ta.style = UITweener.Style.PingPong;
			ta.duration = 0.1f;
			ta.from = 1.0f;
			ta.to = 0.0f;
			ta.Play(true, 1);
		}
	}

	public void EndBlink(PrefParam.eID prefID)
	{
		TweenAlpha ta = m_PrefList[(int)prefID].gameObject.GetComponent<TweenAlpha>();

		// Both ends are set to 1 so the tween's target is fully opaque when it is forced to end.
		ta.from = 1.0f;
		ta.to = 1.0f;
		ta.ForceEnd(1);

		if (prefID == PrefParam.eID.ePref_Kagoshima)
		{
			ta = m_KagoshimaSub.gameObject.GetComponent<TweenAlpha>();

			ta.from = 1.0f;
			ta.to = 1.0f;
			ta.ForceEnd(1);
		}
	}


	public void SetMapAtlas(UIAtlas atlas)
	{
		m_Base.atlas = atlas;
		m_Frame.atlas = atlas; 

		for (int prefIndex = 0; prefIndex < 47; ++prefIndex)
		{
			m_PrefList[prefIndex].atlas = atlas;
			// Sprite names carry a two-digit index, so chip 7 uses "japanmap_chip_07".
			m_PrefList[prefIndex].spriteName = "japanmap_chip_" + prefIndex.ToString("D2");
		}

		m_KagoshimaSub.atlas = atlas;
		m_KagoshimaSub.spriteName = "japanmap_chip_45_2";
	}
}
