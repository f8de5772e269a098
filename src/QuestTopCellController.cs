/*
 * Fills one quest-top list cell for a mission: its title, an event-character icon, and one of
 * three layouts chosen by the mission's success state. A started mission shows a completion gauge
 * and maybe a countdown, a completed or waiting-to-complete mission shows a reward marker, and a
 * finished mission shows a completed sprite. SetMissionID sets m_bTimeLimitMission and
 * m_MissionEndDate, and Update reads them each frame to refresh the remaining-time label.
 */
using UnityEngine;
using System;

public class QuestTopCellController : MonoBehaviour {
	public UILabel m_LabelTitle;
	public UILabel m_LabelTitleShadow;

	public GameObject m_RateObject;
	public UILabel m_LabelRateNum;
	public CommonGageController m_GageRate;
	public GameObject m_RewardObject;
	public UISprite m_SpriteComplete;
	public UILabel m_LabelTime;

	/// <summary>
	/// Set to true only in the started state with display data; while it is false, Update does
	/// nothing.
	/// </summary>
	private bool m_bTimeLimitMission;
	private System.DateTime m_MissionEndDate;

	public UISprite m_EventIcon;

	public void SetMissionID(MissionParam.eID id, QuestTopDispData data) {
		MissionParam.Element element = MissionParam.Get(id);
		if (element == null) {
			return;
		}
		m_LabelTitle.text = element.m_Name;
		m_LabelTitleShadow.text = element.m_Name;
		MissionManager.eSuccessState missionState = UserDataManager.Instance.GetMissionManager().GetSuccessState(id);
		setupEventIcon(element);
		switch (missionState) {
			case MissionManager.eSuccessState.eStarted: {
				m_RewardObject.SetActive(false);
				m_SpriteComplete.gameObject.SetActive(false);

				m_RateObject.SetActive(true);
				// Without display data the gauge is empty and reads "0/1", and the time-limit flag
				// and label keep whatever they held before.
				if(data == null) {
					m_GageRate.AdjustSize(0.0f);
					m_LabelRateNum.text = "0/1";
				} else {
					int completeNum = 0;
					foreach(QuestTopDispData.CellData cell in data.m_CellDataList) {
						if(cell.m_bComplete) {
							completeNum++;
						}
					}
					// Fraction of complete cells: for example, 3 of 4 complete gives 0.75 and the
					// label "3/4".
					float rate = (float)completeNum / (float)data.m_CellDataList.Count;
					if(rate < 0.0f) {
						m_GageRate.AdjustSize(0.0f);
						m_LabelRateNum.text = "0%";
					} else {
						m_GageRate.AdjustSize(rate);
						m_LabelRateNum.text = completeNum.ToString() + "/" + data.m_CellDataList.Count.ToString();
					}
					
					m_bTimeLimitMission = UserDataManager.Instance.GetMissionManager().GetTimeLimit(id, out m_MissionEndDate);
					if(m_bTimeLimitMission) {
						// Runs the per-frame refresh at once so the countdown appears before the
						// next frame.
						Update();
					} else {
						m_LabelTime.text = string.Empty;
					}
				}
			}
			break;
			case MissionManager.eSuccessState.eWaitComplete:
			case MissionManager.eSuccessState.eConplete: {
				m_RewardObject.SetActive(true);
				m_SpriteComplete.gameObject.SetActive(false);

				m_RateObject.SetActive(false);
				m_bTimeLimitMission = false;
				m_LabelTime.text = string.Empty;
			}
			break;
			case MissionManager.eSuccessState.eWaitSNS:
			case MissionManager.eSuccessState.eWaitTwitter:
			case MissionManager.eSuccessState.eWaitFaceBook:
			case MissionManager.eSuccessState.eEnd: {
				m_RewardObject.SetActive(false);
				m_SpriteComplete.gameObject.SetActive(true);

				m_RateObject.SetActive(false);
				m_bTimeLimitMission = false;
				m_LabelTime.text = string.Empty;
			}
			break;
		}

		// A mission with a limit period but no running countdown shows the period's start and end
		// as month and day, replacing any empty text set above.
		if(m_bTimeLimitMission == false && element.m_LimitPeriodID > 0) {
			m_LabelTime.text = "有効期間:"
				+ element.m_LimitStartDateTime.Month + "月" + element.m_LimitStartDateTime.Day + "日"
				+ "~" + element.m_LimitEndDateTime.Month + "月" + element.m_LimitEndDateTime.Day + "日";
		}
	}

	/// <summary>
	/// Unity calls this each frame. It shows the two largest units of the time left, the second
	/// padded to two digits: 1 day 5 hours shows days then "05" hours, and 45 minutes 7 seconds
	/// shows minutes then "07" seconds. A past end date shows the expired message.
	/// </summary>
	private void Update() {
		if(m_bTimeLimitMission == false) {
			return;
		}

		System.TimeSpan timespan = m_MissionEndDate - LocalClock.GetNowTime();
		if(timespan.TotalSeconds < 0.0) {
			m_LabelTime.text = "制限時間が無くなりました。";
		} else if(timespan.Days > 0) {
			m_LabelTime.text = "残り時間:" + timespan.Days.ToString() + clsCommonDefine.STRING_DAY + timespan.Hours.ToString("D2") + clsCommonDefine.STRING_HOUR;
		} else if(timespan.Hours > 0) {
			m_LabelTime.text = "残り時間:" + timespan.Hours.ToString() + clsCommonDefine.STRING_HOUR + timespan.Minutes.ToString("D2") + clsCommonDefine.STRING_MIN;
		} else {
			m_LabelTime.text = "残り時間:" + timespan.Minutes.ToString() + clsCommonDefine.STRING_MIN + timespan.Seconds.ToString("D2") + clsCommonDefine.STRING_SEC;
		}
	}
	
	/// <summary>
	/// Shows the icon only for event-character missions, taking its atlas from the castle manager's
	/// event-character data; otherwise the icon is hidden.
	/// </summary>
	private void setupEventIcon(MissionParam.Element elem) {
		if (elem != null && elem.IsEventChara()) {
			m_EventIcon.gameObject.SetActive(true);
			clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[1];
			m_EventIcon.atlas = castle.GetEventChara().GetIcon(elem.GetEventChara());
			m_EventIcon.spriteName = CastleEventChara.EVENT_ICON_FILENAME + "0000";
		} else {
			m_EventIcon.gameObject.SetActive(false);
		}
	}
	
	public void DisableEventCharaIcon() {
		m_EventIcon.gameObject.SetActive(false);
	}
}
