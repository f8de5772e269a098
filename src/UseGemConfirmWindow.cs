using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks whether to spend ryo (gems) on one of the paid extensions: more cards, castles, friends,
/// storage or decks, a change of corps, or a shorter or revived search. SetupData fills in the
/// title and text for the purpose, with its cost (NUM1), the amount it adds (NUM2) and the ryo
/// held (NUM3); the caller checks the funds after a Yes.
/// </summary>
public class UseGemConfirmWindow : CommonWindowController
{
	public enum eDispState
	{
		eFriendLimitInclease = 0,
		eCardLimitInclease,
		eCastleLimitInclease,
		eBuildingStoreLimitInclease,
		eBuildingStoreLimitIncleaseForTown,
		eBuildingStoreLimitIncleaseMulti,
		eDeckLimitInclease,
		eChangeCorps,
		eSearchShortening,
		eSearchRevive,
	}

	public enum eAnswerState
	{
		eNone = 0,
		eYes,
		eClose,
		eReward,	// only the search revive offers it: give up and take the reward
	}

	public UILabel m_LabelSubTitle;
	public UILabel m_LabelText;
	public GameObject m_ButtonReward;

	eAnswerState m_AnswerState = eAnswerState.eNone;

	public static UseGemConfirmWindow mInstance = null;
	public static UseGemConfirmWindow Instance { get { return mInstance; } }
	void Awake()
	{
		mInstance = this;
	}

	public void SetupData( eDispState state )
	{
		GlobalData global = GlobalData.GetInstance();
		GameMessage.eID subTitle;
		GameMessage.eID text;
		int cost;
		int addNum = 0;
		switch( state )
		{
		case eDispState.eFriendLimitInclease:
			subTitle = GameMessage.eID.UseGemText_Friend_SubTitle;
			text = GameMessage.eID.UseGemText_Friend_Text;
			cost = global.GetFriendExtraCost();
			addNum = global.GetFriendExtraAddNum();
			break;
		case eDispState.eCardLimitInclease:
			subTitle = GameMessage.eID.UseGemText_Card_SubTitle;
			text = GameMessage.eID.UseGemText_Card_Text;
			cost = global.GetCommanderExtraCost();
			addNum = global.GetCommanderExtraAddNum();
			break;
		case eDispState.eCastleLimitInclease:
			subTitle = GameMessage.eID.UseGemText_Castle_SubTitle;
			text = GameMessage.eID.UseGemText_Castle_Text;
			cost = global.GetTownExtraCost();
			addNum = global.GetTownExtraAddNum();
			break;
		case eDispState.eBuildingStoreLimitInclease:
			subTitle = GameMessage.eID.UseGemText_Store_Shop_SubTitle;
			text = GameMessage.eID.UseGemText_Store_Shop_Text;
			cost = global.GetBuildingStorageCost();
			addNum = global.GetBuildingStorageAddNum();
			break;
		case eDispState.eBuildingStoreLimitIncleaseForTown:
			subTitle = GameMessage.eID.UseGemText_Store_Castle_SubTitle;
			text = GameMessage.eID.UseGemText_Store_Castle_Text;
			cost = global.GetBuildingStorageCost();
			addNum = global.GetBuildingStorageAddNum();
			break;
		case eDispState.eBuildingStoreLimitIncleaseMulti:
			// Storing a whole range takes as many storage steps as the range needs.
			subTitle = GameMessage.eID.UseGemText_Store_Multi_SubTitle;
			text = GameMessage.eID.UseGemText_Store_Multi_Text;
			cost = CastleMainManager.Instance.GetRangeSelectStoreCost();
			addNum = CastleMainManager.Instance.GetNextStoreCapacity() - UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();
			break;
		case eDispState.eDeckLimitInclease:
			subTitle = GameMessage.eID.UseGemText_Deck_SubTitle;
			text = GameMessage.eID.UseGemText_Deck_Text;
			cost = global.GetAddDeckCost();
			addNum = global.GetDeckExtraAddNum();
			break;
		case eDispState.eChangeCorps:
			subTitle = GameMessage.eID.CorpsSelectConfirmSubTitle;
			text = GameMessage.eID.CorpsSelectConfirmText;
			cost = global.GetCorpsChangeCost();
			break;
		case eDispState.eSearchShortening:
			subTitle = GameMessage.eID.SearchText_Shortening_SubTitle;
			text = GameMessage.eID.SearchText_Shortening_Text;
			cost = global.GetSearchSkipCost();
			break;
		default:	// eSearchRevive
			subTitle = GameMessage.eID.SearchText_Failed_Revive_Confirm_SubTitle;
			text = GameMessage.eID.SearchText_Failed_Revive_Confirm_Text;
			cost = global.GetSearchContinueCost();
			break;
		}

		Dictionary<GameMessage.eKeyword, string> replace = new Dictionary<GameMessage.eKeyword, string>();
		replace[ GameMessage.eKeyword.NUM1 ] = cost.ToString();
		replace[ GameMessage.eKeyword.NUM2 ] = addNum.ToString();
		replace[ GameMessage.eKeyword.NUM3 ] = UserDataManager.Instance.GetPlayerDataManager().ryo.ToString();

		m_LabelSubTitle.text = GameMessage.Get( subTitle );
		m_LabelText.text = GameMessage.Get( text, replace );
		m_ButtonReward.SetActive( state == eDispState.eSearchRevive );
	}

	/// <summary>The button pressed while the window is open; eNone at any other time.</summary>
	public eAnswerState GetAnswerState()
	{
		if( m_WindowState != eWindowState.eOpen )
		{
			return eAnswerState.eNone;
		}
		return m_AnswerState;
	}

	protected override void BeforeOpen()
	{
		m_AnswerState = eAnswerState.eNone;
	}

	protected override void BeforeClose()
	{
		m_AnswerState = eAnswerState.eNone;
	}

	private void OnClickButton( GameObject go )
	{
		if( m_WindowState != eWindowState.eOpen )
		{
			return;
		}

		switch( go.name )
		{
		case "ButtonYes":		m_AnswerState = eAnswerState.eYes; break;
		case "ButtonNo":
		case "ButtonClose":		m_AnswerState = eAnswerState.eClose; break;
		case "ButtonReward":	m_AnswerState = eAnswerState.eReward; break;
		}
	}
}
