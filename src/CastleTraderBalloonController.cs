/*
 * Shows a balloon that counts down to the end time of the merchant list and refreshes every frame.
 * Setup and Disp make the balloon visible and fill its labels at once. Update hides the balloon
 * and goes idle when the list is null or its time has passed. Above one hour it shows whole days
 * or hours; below that, minutes and seconds. SetDispState switches the two child objects only when
 * the unit changes.
 */
using System;
using UnityEngine;

public class CastleTraderBalloonController : MonoBehaviour
{
	private enum eState
	{
		eIdle,
		eDisp
	}

	private enum eDispState
	{
		eHour,
		eMin,
		eMax
	}

	private eState m_State;

	public UISprite m_SpriteBack;

	public UILabel m_LabelTitle;

	public GameObject m_HourObject;

	public UILabel m_LabelHourNum;

	public UILabel m_LabelHour;

	public GameObject m_MinObject;

	public UILabel m_LabelMinNum;

	public UILabel m_LabelSecNum;

	/// <summary>
	/// eMax matches neither shown case, so the first SetDispState call with eHour or eMin always
	/// sets both objects.
	/// </summary>
	private eDispState m_DispState = eDispState.eMax;

	public void Setup()
	{
		m_HourObject.SetActive(true);
		m_MinObject.SetActive(false);
		m_DispState = eDispState.eHour;
		Disp();
	}

	public void Disp()
	{
		m_State = eState.eDisp;
		base.gameObject.SetActive(true);
		// Calling Update directly fills the labels right away instead of waiting for the next
		// frame.
		Update();
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (m_State != eState.eIdle)
		{
			if (GlobalData.GetInstance().merchantGetList == null)
			{
				base.gameObject.SetActive(false);
				m_State = eState.eIdle;
				return;
			}
			TimeSpan timeSpan = GlobalData.GetInstance().merchantGetList.endAt - LocalClock.GetNowTime();
			if (timeSpan.TotalSeconds < 0.0)
			{
				base.gameObject.SetActive(false);
				m_State = eState.eIdle;
			}
			else if (timeSpan.Days > 0 || timeSpan.Hours > 0)
			{
				// For example, 1 day 3 hours shows "1" with the day unit, and 0 days 5 hours shows
				// "5" with the hour unit.
				SetDispState(eDispState.eHour);
				if (timeSpan.Days > 0)
				{
					m_LabelHourNum.text = timeSpan.Days.ToString();
					m_LabelHour.text = "日";
				}
				else
				{
					m_LabelHourNum.text = timeSpan.Hours.ToString();
					m_LabelHour.text = "時間";
				}
			}
			else
			{
				// For example, 4 minutes 9 seconds left shows 4 and 9, with no zero padding.
				SetDispState(eDispState.eMin);
				m_LabelMinNum.text = timeSpan.Minutes.ToString();
				m_LabelSecNum.text = timeSpan.Seconds.ToString();
			}
		}
	}

	private void SetDispState(eDispState state)
	{
		if (m_DispState != state)
		{
			m_DispState = state;
			switch (state)
			{
			case eDispState.eHour:
				m_HourObject.SetActive(true);
				m_MinObject.SetActive(false);
				break;
			case eDispState.eMin:
				m_HourObject.SetActive(false);
				m_MinObject.SetActive(true);
				break;
			}
		}
	}
}
