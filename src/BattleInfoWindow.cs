/*
 * Runs a battle info window that keeps one list controller for each list state (SquadInfo,
 * Ranking, Replay, OtherTop), updates the active one every frame and moves between them. Setup
 * must run first: it creates the state stack, sets the starting state, gives the squad list its
 * units and sets up every list controller. ChangeState hides the current list, shows the next one,
 * raises a touch blocker and waits in WaitTween with m_NextState holding the target. Button
 * handlers write an answer into m_AnswerState, and the caller reads it once through
 * GetAnswerState. Tab clicks swap tab depths, label scales and the window background sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleInfoWindow : CommonWindowController
{
	/// <summary>
	/// The first four values index m_ListControllerArray and ListMax is its length; WaitTween and
	/// WaitLoadAnim are holding states with no list of their own; Max means "no state" for
	/// m_NextState and m_OldState.
	/// </summary>
	public enum eState
	{
		SquadInfo,
		Ranking,
		Replay,
		OtherTop,
		ListMax,
		WaitTween,
		WaitLoadAnim,
		Max,
		
	}
		
	public enum eTabState
	{
		eYellow,
		ePink,

	}
	
	public enum eAnswerState
	{
		eNone = 0,
		eBack,
		eBuildingAnswer,
		eBGAnswer,
		eGacha,
		eBattle,
		eUnitEdit,
		eCardEnpower,
		eCardTable,
		eCardSale,
		eMailReceive,
		eMailSend,
		eCommanderDetail,
	}

	/// <summary>
	/// Sprite name pairs for the two tab colours; SetupTab applies one window and list-back pair
	/// for the chosen tab.
	/// </summary>
	private readonly string WINDOW_TEXTURENAME_YELLOW = "UI_main_window_menu_04";
	private readonly string LISTBACK_TEXTURENAME_YELLOW = "UI_main_window_menu_06";
	private readonly string WINDOW_TEXTURENAME_PINK = "UI_main_window_menu_04a";
	private readonly string LISTBACK_TEXTURENAME_PINK = "UI_main_window_menu_06a";
	private readonly string BATTLETABLE_TABNAME_YELLOW = "通常合戦";
	private readonly string BATTLETABLE_TABNAME_PINK = "特殊合戦";
	private readonly string QUESTTOP_TABNAME_YELLOW = "通常任務";
	private readonly string QUESTTOP_TABNAME_PINK = "特殊任務";

	/// <summary>
	/// Front and back values for the two tabs; the depths are cast to int for UISprite.depth, and
	/// the text scales become a uniform x/y label scale with z kept at 1.
	/// </summary>
	private readonly float TAB_DEPTH_FRONT = 20;
	private readonly float TAB_DEPTH_BACK = 9;
	private readonly float TAB_TEXTSCALE_FRONT = 28;
	private readonly float TAB_TEXTSCALE_BACK = 20;

	private eState m_State;
	private eState m_NextState = eState.Max;
	private eState m_OldState = eState.Max;
	/// <summary>
	/// Back pops the previous state from here, and an empty stack makes Back close the window
	/// instead; it is created in Setup, so Setup must run before any back click.
	/// </summary>
	private Stack<eState> m_StateStack;

	private eTabState m_TabState;
	public GameObject m_root;
	public UISprite m_SpriteMainWindowBack;
	public UISprite m_SpriteListBack;
	public GameObject m_MenuObjectMain;
	public GameObject m_MenuObjectOther;
	public GameObject m_TabObject;
	public UISprite m_SpriteTabYellow; 
	public UILabel m_LabelTabYellow;
	public UILabel m_LabelTabYellowShadow; 
	public UISprite m_SpriteTabPink; 
	public UILabel m_LabelTabPink;
	public UILabel m_LabelTabPinkShadow;
	/// <summary>
	/// Sized ListMax (4), one slot per list state; Setup and JustClose skip null slots, and slot 0
	/// is cast to PlayerTableListController.
	/// </summary>
	public BattleMenuListController[] m_ListControllerArray = new BattleMenuListController[(int)eState.ListMax];

	public CastleEstateDispController m_ParamObjectShop;
	public CastleEstateDispController m_ParamObjectFriend;
	public FriendSearchWindow m_FriendSerchWindow;
	
	public GameObject m_TouchBlocker;

	private BuildingParam.eID m_SelectedBuildingID = BuildingParam.eID.eInvalid;
	
	/// <summary>
	/// m_AnswerState is cleared on each read; m_AnswerBuf keeps the answer while the load animation
	/// plays.
	/// </summary>
	private eAnswerState m_AnswerState = eAnswerState.eNone;
	private eAnswerState m_AnswerBuf = eAnswerState.eNone;

	public UIButton m_BackButton;

	/// <summary>
	/// Every non-null controller receives the starting state, not its own slot index, so each one
	/// decides for itself how to react to that state.
	/// </summary>
	public void Setup(eState state)
	{
		m_NextState = eState.Max;
		m_OldState = eState.Max;

		m_StateStack = new Stack<eState>();
		m_State = state;
		
		// The squad list is given the unit list before its Setup call below; the cast only holds
		// if that slot holds a PlayerTableListController.
		if(state == eState.SquadInfo)
		{
			((PlayerTableListController)m_ListControllerArray[(int)state]).SetUnitList(BattleMainManager.Instance.GetUnitManager().unitList);
		}

		for (int i = 0; i < m_ListControllerArray.Length; ++i)
		{
			if(m_ListControllerArray[i] == null) continue;
			m_ListControllerArray[i].Setup(state);
		}

		m_TouchBlocker.SetActive(false);

		m_SelectedBuildingID = BuildingParam.eID.eInvalid;

		// The stack starts empty, so there is nothing to go back to yet.
		m_BackButton.gameObject.SetActive(false);

		SetupParamObject();
		SetupOtherObject();
	}

	private void SetupParamObject()
	{
		switch (m_State)
		{
		}		
	}

	/// <summary>
	/// m_TabState starts at its default value of eYellow (0), so a first call with eYellow returns
	/// here and changes nothing.
	/// </summary>
	private void SetupTab(eTabState state)
	{
		if(m_TabState == state) return;

		m_TabState = state;

		switch (state) 
		{
		case eTabState.eYellow:
			m_SpriteTabYellow.depth = (int)TAB_DEPTH_FRONT;
			// With the front scale of 28 this gives (28, 28, 28), and then z is set to 1, giving
			// (28, 28, 1).
			Vector3 scale = Vector3.one * TAB_TEXTSCALE_FRONT;
			scale.z = 1.0f;
			m_LabelTabYellow.cachedTransform.localScale = scale;
			m_LabelTabYellowShadow.cachedTransform.localScale = scale;
			m_SpriteTabPink.depth = (int)TAB_DEPTH_BACK;
			scale = Vector3.one * TAB_TEXTSCALE_BACK;
			scale.z = 1.0f;
			m_LabelTabPink.cachedTransform.localScale = scale;
			m_LabelTabPinkShadow.cachedTransform.localScale = scale;
			m_SpriteMainWindowBack.spriteName = WINDOW_TEXTURENAME_YELLOW;
			m_SpriteListBack.spriteName = LISTBACK_TEXTURENAME_YELLOW;
			break;
		case eTabState.ePink:
			m_SpriteTabPink.depth = (int)TAB_DEPTH_FRONT;
			Vector3 backScale = Vector3.one * TAB_TEXTSCALE_FRONT;
			backScale.z = 1.0f;
			m_LabelTabPink.cachedTransform.localScale = backScale;
			m_LabelTabPinkShadow.cachedTransform.localScale = backScale;
			m_SpriteTabYellow.depth = (int)TAB_DEPTH_BACK;
			backScale = Vector3.one * TAB_TEXTSCALE_BACK;
			backScale.z = 1.0f;
			m_LabelTabYellow.cachedTransform.localScale = backScale;
			m_LabelTabYellowShadow.cachedTransform.localScale = backScale;
			m_SpriteMainWindowBack.spriteName = WINDOW_TEXTURENAME_PINK;
			m_SpriteListBack.spriteName = LISTBACK_TEXTURENAME_PINK;
			break;
		}
	}

	/// <summary>
	/// Only OtherTop hides the main menu object; every other state shows it.
	/// </summary>
	private void SetupOtherObject()
	{
		switch (m_State) 
		{
		case eState.OtherTop:
			m_MenuObjectMain.SetActive(false);
			break;
		default:
			m_MenuObjectMain.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Only states 0 to 3 have a list controller; in WaitTween (5) and WaitLoadAnim (6) no list is
	/// updated and answer stays -1.
	/// </summary>
	protected override void UpdateMain ()
	{
		int answer = -1;

		if((int)m_State >= 0 && (int)m_State < 4)
		{
			m_ListControllerArray[(int)m_State].UpdateMain();
			answer = m_ListControllerArray[(int)m_State].GetAnswer();
		}
		
		switch (m_State) {
		
		case eState.SquadInfo:
			{
				break;
			}
		case eState.Ranking:
			{
				break;
			}
		case eState.Replay:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Each Kick method serializes a newly constructed request parameter object to JSON with
	/// LitJson and passes it to BBwww; the mail request also passes the object itself.
	/// </summary>
	private void KickBattleGetList()
	{
		GameServer.Battle.GetlistParam send = new GameServer.Battle.GetlistParam();
		string sendData = LitJson.JsonMapper.ToJson(send);
		BBwww.BattleGetlist(sendData);
	}

	private void KickFriendGetList()
	{
		GameServer.Friend.Get_ListParam send = new GameServer.Friend.Get_ListParam();
		string sendData = LitJson.JsonMapper.ToJson(send);
		BBwww.FriendGet_List(sendData);
	}
	private void KickFriendGetMailList()
	{
		GameServer.Mail.Get_ListParam send = new GameServer.Mail.Get_ListParam();
		string sendData = LitJson.JsonMapper.ToJson(send);
		BBwww.MailGet_List(sendData, send);
	}
	private void KickFriendGetLikeList()
	{
		GameServer.Like.Get_ListParam send = new GameServer.Like.Get_ListParam();
		string sendData = LitJson.JsonMapper.ToJson(send);
		BBwww.LikeGet_List(sendData);
	}

	/// <summary>
	/// Stores the answer, starts the fade and parks in WaitLoadAnim, remembering the state it left
	/// in m_OldState.
	/// </summary>
	private void TransitionWithLoadAnim(eAnswerState answer)
	{
		m_AnswerBuf = answer;
		LoadAnimManager.Instance.FadeIn();
		m_OldState = m_State;
		m_State = eState.WaitLoadAnim;
	}

	/// <summary>
	/// The next list is set up before Disp so that it shows with that state's content; the touch
	/// blocker stops input while the window waits in WaitTween.
	/// </summary>
	private void ChangeState(eState nextState)
	{
		m_ListControllerArray[(int)m_State].Hide();
		m_ListControllerArray[(int)nextState].Setup(nextState);
		m_ListControllerArray[(int)nextState].Disp();

		m_TouchBlocker.SetActive(true);
		m_OldState = m_State;
		m_State = eState.WaitTween;
		m_NextState = nextState;

		// Toggles the button only when its visibility disagrees with the stack: for example, with
		// a count of 0 and the button active, true == true, so it is hidden; with a count of 2 and
		// the button inactive, false == false, so it is shown.
		if((m_StateStack.Count == 0) == m_BackButton.gameObject.activeSelf)
		{
			m_BackButton.gameObject.SetActive(m_StateStack.Count == 0 ? false : true);
		}
	}

	protected override void BeforeOpen ()
	{
		m_AnswerState = eAnswerState.eNone;
	}

	protected override void BeforeClose ()
	{
		m_AnswerState = eAnswerState.eNone;
	}

	protected override void JustClose ()
	{
		// Deletes only the current list, then reactivates every list and resets its tweens so that
		// the next open starts from a known layout.
		m_ListControllerArray[(int)m_State].Delete();

		for (int i = 0; i < m_ListControllerArray.Length; ++i)
		{
			if(m_ListControllerArray[i] == null) continue;
			m_ListControllerArray[i].gameObject.SetActive(true);
			m_ListControllerArray[i].ResetTween();
		}

	}

	/// <summary>
	/// Read-once: a second call returns eNone until a handler sets a new answer.
	/// </summary>
	public eAnswerState GetAnswerState()
	{
		eAnswerState answer = m_AnswerState;
		m_AnswerState = eAnswerState.eNone;
		return answer;
	}

	public BuildingParam.eID GetSelectedBuildingID()
	{
		return m_SelectedBuildingID;
	}

	/// <summary>
	/// When the current list refuses to close, an error window opens and the answer stays
	/// unchanged.
	/// </summary>
	private void OnClickCloseButton()
	{
		if(!m_ListControllerArray[(int)m_State].IsClosable())
		{
			ErrorWindow.Instance.SetText("総大将を設定してください");
			ErrorWindow.Instance.Open();
			return;
		}

		m_AnswerState = eAnswerState.eBack;
	}

	private void OnClickBackButton()
	{
		if(!m_ListControllerArray[(int)m_State].IsClosable())
		{
			ErrorWindow.Instance.SetText("総大将を設定してください");
			ErrorWindow.Instance.Open();
			return;
		}

		// An empty stack closes the window with eBack; otherwise the window returns to the popped
		// state.
		if(m_StateStack.Count == 0)
		{
			m_AnswerState = eAnswerState.eBack;
		}
		else
		{
			ChangeState(m_StateStack.Pop());
		}
	}

	/// <summary>
	/// The tab is chosen by the clicked object's name and other names are ignored; the current list
	/// is notified even when SetupTab returned early because the tab was unchanged.
	/// </summary>
	private void OnClickTabButton(GameObject go)
	{
		switch (go.name) {
		case "Yellow":
			SetupTab(eTabState.eYellow);
			m_ListControllerArray[(int)m_State].OnChangeTab(m_TabState);
			break;
		case "Pink":
			SetupTab(eTabState.ePink);
			m_ListControllerArray[(int)m_State].OnChangeTab(m_TabState);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Atlases go only to slot 0, the squad list.
	/// </summary>
	public void SetAtlasArray(UIAtlas[] atlas)
	{
		((PlayerTableListController)m_ListControllerArray[0]).SetAtlasArray(atlas);
	}

	public void DispOn()
	{
		m_root.SetActive(true);
	}
	
	public void DispOff()
	{
		m_root.SetActive(false);
	}
}
