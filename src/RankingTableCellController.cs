/*
 * Fills one row of the ranking list from a RankingData entry and a score: a commander icon, a
 * name, a level, the rank text, and a score whose unit depends on the ranking kind. A separate
 * display state, set by the owning list, picks the relationship label shown on the row and can be
 * read back later.
 */
using UnityEngine;

public class RankingTableCellController : MonoBehaviour
{
	public enum eDispState
	{
		eNormal,
		eFriend,
		eProposing
	}

	private const int OVER_RANK = 1000;

	private RankingTableCellController.eDispState m_DispState;

	public UnitEditIconListButtonController m_Icon;

	public UILabel m_LabelLevel;

	public UILabel m_LabelName;

	public UILabel m_LabelLogin;

	public UILabel m_LabelWaitApproval;

	public UILabel m_LabelRank;

	public UILabel m_LabelValue;

	public UILabel m_LabelValueUnit;

	/// <summary>
	/// Every label is rewritten on each call, because the owning list calls this again with a
	/// different entry for the same cell.
	/// </summary>
	public void UpdateData(RankingTableListController.RankingData data, float rankValue, RankingTopMenuListController.eAnswerState rankingState)
	{
		// The icon is drawn from a CardData built from the commander id, the commander level and
		// the break count.
		CardData cardData = new CardData();
		cardData.SetParameterByLevel((CardParam.eID)data.commanderId, data.commanderLevel, data.break_count);
		this.m_Icon.UpdateData(cardData);
		if (data.name == null)
		{
			this.m_LabelName.text = string.Empty;
		}
		else
		{
			this.m_LabelName.text = data.name;
		}
		this.m_LabelLevel.text = "城主レベル : " + data.level;
		// A rank of 1000 or more shows the RankingOver message instead of a number; for example,
		// 1000 gives the message, while 999 gives the number with the rank suffix.
		if (data.rank >= 1000)
		{
			this.m_LabelRank.text = GameMessage.Get(GameMessage.eID.RankingOver);
		}
		else
		{
			this.m_LabelRank.text = data.rank.ToString() + "位";
		}
		// This is the default text for any ranking kind not handled below, and those kinds also
		// leave the unit label unchanged. The integer kinds truncate, so 12.0 shows as 12.
		// Distance keeps one decimal, so 2.36 shows as 2.4.
		this.m_LabelValue.text = rankValue.ToString();
        switch (rankingState)
        {
            case RankingTopMenuListController.eAnswerState.eIine:
                this.m_LabelValue.text = ((int)rankValue).ToString();
                this.m_LabelValueUnit.text = GameMessage.Get(GameMessage.eID.Ranking_Iine_Unit);
                break;
            case RankingTopMenuListController.eAnswerState.eVisitor:
                this.m_LabelValue.text = ((int)rankValue).ToString();
                this.m_LabelValueUnit.text = GameMessage.Get(GameMessage.eID.Ranking_Visitor_Unit);
                break;
            case RankingTopMenuListController.eAnswerState.eDistance:
                this.m_LabelValue.text = rankValue.ToString("F1");
                this.m_LabelValueUnit.text = GameMessage.Get(GameMessage.eID.Ranking_Distance_Unit);
                break;
            case RankingTopMenuListController.eAnswerState.eGetSpeciality:
                this.m_LabelValue.text = ((int)rankValue).ToString();
                this.m_LabelValueUnit.text = GameMessage.Get(GameMessage.eID.Ranking_Speciality_Unit);
                break;
            case RankingTopMenuListController.eAnswerState.eKills:
                this.m_LabelValue.text = ((int)rankValue).ToString();
                this.m_LabelValueUnit.text = GameMessage.Get(GameMessage.eID.Ranking_Kills_Unit);
                break;
            case RankingTopMenuListController.eAnswerState.eActivePoint:
                this.m_LabelValue.text = ((int)rankValue).ToString();
                this.m_LabelValueUnit.text = GameMessage.Get(GameMessage.eID.Ranking_ActivePoint_Unit);
                break;
        }
	}

	/// <summary>
	/// Stores the state for GetDispState and sets the matching relationship label; eNormal clears
	/// the label.
	/// </summary>
	public void SetDispState(RankingTableCellController.eDispState state)
	{
		this.m_DispState = state;
		if (state == RankingTableCellController.eDispState.eProposing)
		{
			this.m_LabelWaitApproval.text = "盟友申請中";
		}
		else if (state == RankingTableCellController.eDispState.eFriend)
		{
			this.m_LabelWaitApproval.text = "盟友";
		}
		else
		{
			this.m_LabelWaitApproval.text = string.Empty;
		}
	}

	public RankingTableCellController.eDispState GetDispState()
	{
		return this.m_DispState;
	}
}
