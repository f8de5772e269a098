/*
 * Shows one kind of ranking either as a scrolling list of cells or as a single row with the
 * player's own standing, and lets the player act on other players through a balloon. One of the
 * SetRankingDataArray methods loads the entries and their scores into parallel lists, and
 * SetOwnRankingState records the player's own row. AfterSetup then copies the entries into the
 * display list and sizes the scrolling list. After that, AfterUpdateMain runs a small state
 * machine that handles balloon choices and waits on friend requests, fade animations and error
 * windows. It reports results through GetAnswer, and each row's relationship label comes from the
 * shared friend list in GlobalData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingTableListController : CastleMenuListController
{
	/// <summary>
	/// One row of ranking data, either copied from a server ranking entry or built from local
	/// player data for the own-rank row.
	/// </summary>
	public class RankingData
	{
		public int rank;

		public int commanderId;

		public int level;

		public string name;

		public int location;

		public int commanderLevel;

		public DateTime? lastLoginAt;

		public int playerId;

		public int gender;

		public int break_count;
	}

	/// <summary>
	/// Results handed to the owner through GetAnswer; eNone means nothing has happened since the
	/// last read.
	/// </summary>
	public enum eAnswer
	{
		eNone,
		eBack,
		eGetTopRanking,
		eGetOwnRanking,
		eVisit,
		eCommanderDetail
	}

	/// <summary>
	/// The per-frame modes of AfterUpdateMain. Balloon input is read only in eMain, so every other
	/// mode ignores it until its wait or error window finishes.
	/// </summary>
	private enum eState
	{
		eMain,
		eErrorDataEmpty,
		eWaitFriendPropose,
		eWaitFriendWithDraw,
		eWaitLoadAnim,
		eErrorFriend
	}

	/// <summary>
	/// These four values match the literal arguments passed to SetupRoop in AfterSetup and
	/// OnClickChangeStateButton: the cell count, cell height, cells per line and change offset.
	/// </summary>
	private const int CELLNUM = 7;

	private const int CELLHEIGHT = 96;

	private const int CELLMAXPERLINE = 1;

	private const int CELLCHANGEOFFSET = 120;

	private readonly Vector4 CLIPRANGE = new Vector4(0f, 0f, 902f, 492f);

	private RankingTableListController.eAnswer m_Answer;

	private RankingTableListController.eAnswer m_NextAnswer;

	private RankingTableListController.eState m_State;

	/// <summary>
	/// True shows the whole ranking; false shows only the player's own row in the first cell.
	/// InitState sets this to true.
	/// </summary>
	private bool m_bTopRanking;

	private RankingTopMenuListController.eAnswerState m_RankingState;

	/// <summary>
	/// Holds all entries from the last SetRankingDataArray call. m_RankValue holds the score at the
	/// same index, so the two lists are always filled and cleared together.
	/// </summary>
	private List<RankingTableListController.RankingData> m_RankingDataArray = new List<RankingTableListController.RankingData>();

	public RankingTableCellController[] m_ButtonArray;

	public UILabel m_LabelEmpty;

	public UIButton m_ChangeStateButton;

	public UILabel m_ChangeStateLabel;

	public FriendTableBalloonController m_Balloon;

	public UILabel m_LabelFilterState;

	public GameObject m_ObjectFilter;

	public GameObject m_TouchBlocker;

	/// <summary>
	/// Holds what the cells actually show: a copy of m_RankingDataArray in the full view, or only
	/// m_OwnRankData in the own view. m_SelectedDataIndex indexes into this list.
	/// </summary>
	private List<RankingTableListController.RankingData> m_RankingDispList = new List<RankingTableListController.RankingData>();

	private CastleListManager.eState m_ParentState;

	private float m_OwnRankValue;

	private int m_VisitFriendID;

	private int m_VisitFriendLv;

	private string m_VisitFriendName;

	private List<float> m_RankValue = new List<float>();

	private RankingTableListController.RankingData m_OwnRankData = new RankingTableListController.RankingData();

	/// <summary>
	/// The index into m_RankingDispList of the row last clicked or long-touched, or -1 until one is
	/// picked. The balloon handlers and both friend callbacks all read this row.
	/// </summary>
	private int m_SelectedDataIndex = -1;

	public int rankingOffset
	{
		get;
		private set;
	}

	public int ownRank
	{
		get
		{
			return this.m_OwnRankData.rank;
		}
	}

	public float ownValue
	{
		get
		{
			return this.m_OwnRankValue;
		}
	}

	/// <summary>
	/// Called with the list manager's current state; any state other than eRankingList hides this
	/// list. Otherwise it resets the answer and selection, rebuilds the display list and the
	/// scrolling setup, and then either opens the empty-data error or fades out the loading
	/// animation.
	/// </summary>
	protected override void AfterSetup(CastleListManager.eState state)
	{
		if (state != CastleListManager.eState.eRankingList)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		this.m_State = RankingTableListController.eState.eMain;
		this.m_Answer = RankingTableListController.eAnswer.eNone;
		this.m_ParentState = state;
		this.m_SelectedDataIndex = -1;
		this.m_RankingDispList.Clear();
		this.SetupDataArray();
		int num = 0;
		num = this.m_RankingDispList.Count;
		// The display count sets how many data rows the reused cells scroll over.
		this.SetupRoop(num, 7, 96, 1, 120, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			this.m_ButtonArray[i].SetDispState(RankingTableCellController.eDispState.eNormal);
		}
		this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eRankingTable);
		this.m_LabelEmpty.gameObject.SetActive(num <= 0);
		// With no entries, the touch blocker stays up and eErrorDataEmpty waits for the error
		// window button. It then answers eBack so the owner can leave the screen.
		if (num <= 0)
		{
			this.m_ChangeStateButton.gameObject.SetActive(false);
			ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotHaveRankingData);
			ErrorWindow.Instance.Open();
			this.m_TouchBlocker.SetActive(true);
			this.m_State = RankingTableListController.eState.eErrorDataEmpty;
		}
		else
		{
			this.m_ChangeStateButton.gameObject.SetActive(true);
			if (LoadAnimManager.Instance.IsEndFadeIn())
			{
				LoadAnimManager.Instance.FadeOut();
			}
		}
		// Scroll arrows appear only with more than five rows; for example, six entries show them
		// and five hide them. The arrows are tied to the draggable panel only while they are
		// shown.
		if (num > 5)
		{
			this.m_ArrowController.Disp();
			this.m_ArrowController.m_DraggeblePanel = this.m_DraggablePanel;
		}
		else
		{
			this.m_ArrowController.Hide();
			this.m_ArrowController.m_DraggeblePanel = null;
		}
		this.UpdateCell();
	}

	/// <summary>
	/// Builds the player's own row from local data, taking the commander from unitDataArray[0][0].
	/// Without a commander, the id is -1 and both levels are 0. The value is stored as a float for
	/// display, so 42 becomes 42.0 and an integer-kind cell shows 42.
	/// </summary>
	public void SetOwnRankingState(int rank, int value)
	{
		if (UserDataManager.Instance.GetPlayerDataManager().unitDataArray[0][0] != null)
		{
			this.m_OwnRankData.commanderId = (int)UserDataManager.Instance.GetPlayerDataManager().unitDataArray[0][0].cardID;
			this.m_OwnRankData.commanderLevel = UserDataManager.Instance.GetPlayerDataManager().unitDataArray[0][0].lv;
			this.m_OwnRankData.break_count = UserDataManager.Instance.GetPlayerDataManager().unitDataArray[0][0].limitBreakNum;
		}
		else
		{
			this.m_OwnRankData.commanderId = -1;
			this.m_OwnRankData.commanderLevel = 0;
			this.m_OwnRankData.break_count = 0;
		}
		this.m_OwnRankData.level = UserDataManager.Instance.GetPlayerDataManager().level;
		this.m_OwnRankData.gender = UserDataManager.Instance.GetPlayerDataManager().gender;
		this.m_OwnRankData.location = UserDataManager.Instance.GetPlayerDataManager().pref;
		this.m_OwnRankData.name = UserDataManager.Instance.GetPlayerDataManager().name;
		this.m_OwnRankData.playerId = LocalSaveDataManager.Instance.GetSystemData().playerID;
		this.m_OwnRankData.rank = rank;
		this.m_OwnRankValue = (float)value;
	}

	/// <summary>
	/// Copies each entry reference from m_RankingDataArray into the display list in the same order,
	/// so any change to an entry shows through both lists.
	/// </summary>
	private void SetupDataArray()
	{
		this.m_RankingDispList.Clear();
		for (int i = 0; i < this.m_RankingDataArray.Count; i++)
		{
			this.m_RankingDispList.Add(this.m_RankingDataArray[i]);
		}
	}

	protected override void AfterUpdateMain()
	{
		switch (this.m_State)
		{
		case RankingTableListController.eState.eErrorDataEmpty:
			// Answering eBack only after the button is pushed keeps the list on screen until the
			// player confirms the error.
			if (ErrorWindow.Instance.IsPushButton())
			{
				ErrorWindow.Instance.Close();
				this.m_TouchBlocker.SetActive(false);
				this.m_State = RankingTableListController.eState.eMain;
				this.m_Answer = RankingTableListController.eAnswer.eBack;
			}
			break;
		case RankingTableListController.eState.eMain:
		{
			FriendTableBalloonController.eAnswer answer = this.m_Balloon.GetAnswer();
			switch (answer)
			{
			case FriendTableBalloonController.eAnswer.eClose:
				this.m_Balloon.Close();
				break;
			// Uses the row picked in OnClickButton. If CardParam does not know the commander id,
			// the balloon simply closes instead of opening commander detail.
			case FriendTableBalloonController.eAnswer.eDetail:
			{
				CardParam.Element element = CardParam.Get((CardParam.eID)this.m_RankingDispList[this.m_SelectedDataIndex].commanderId);
				if (element == null)
				{
					this.m_Balloon.Close();
				}
				else
				{
					CardData cardData = new CardData();
					cardData.SetParameterByLevel((CardParam.eID)this.m_RankingDispList[this.m_SelectedDataIndex].commanderId, this.m_RankingDispList[this.m_SelectedDataIndex].commanderLevel, this.m_RankingDispList[this.m_SelectedDataIndex].break_count);
					CommanderDetailController.Instance.UpdateData(cardData);
					this.m_Answer = RankingTableListController.eAnswer.eCommanderDetail;
				}
				break;
			}
			// The touch blocker and loading indicator stay up until CallBackFriendPropose runs and
			// moves the state back to eMain or into an error mode.
			case FriendTableBalloonController.eAnswer.eFriendPropose:
				this.KickFriendPropose();
				this.m_State = RankingTableListController.eState.eWaitFriendPropose;
				LoadingIndicater.Instance.Activate(true);
				this.m_TouchBlocker.SetActive(true);
				this.m_Balloon.Close();
				break;
			case FriendTableBalloonController.eAnswer.eFriendWithDraw:
				this.KickFriendWithDraw();
				this.m_State = RankingTableListController.eState.eWaitFriendWithDraw;
				LoadingIndicater.Instance.Activate(true);
				this.m_TouchBlocker.SetActive(true);
				this.m_Balloon.Close();
				break;
			// The visit answer is held in m_NextAnswer and is published through eWaitLoadAnim only
			// after the fade-in has finished.
			case FriendTableBalloonController.eAnswer.eVisit:
				CastleMainManager.Instance.SetVisitParam(this.m_RankingDispList[this.m_SelectedDataIndex].playerId, this.m_RankingDispList[this.m_SelectedDataIndex].level, this.m_RankingDispList[this.m_SelectedDataIndex].name, 0);
				this.m_Balloon.Close();
				LoadAnimManager.Instance.FadeIn();
				this.m_NextAnswer = RankingTableListController.eAnswer.eVisit;
				this.m_State = RankingTableListController.eState.eWaitLoadAnim;
				break;
			}
			break;
		}
		// There is nothing to poll here, because the propose callback is what changes the state.
		case RankingTableListController.eState.eWaitFriendPropose:
			break;
		case RankingTableListController.eState.eWaitFriendWithDraw:
		{
			RDHFriendWithdraw rDHFriendWithdraw;
			// Returns early each frame until the withdraw wait reports done. It then sets the
			// matching friend entry to state 0, redraws the cells and drops the blocker and
			// indicator.
			if (!BBwww.WaitForFriendWithdraw(out rDHFriendWithdraw))
			{
				return;
			}
			int num = 0;
			foreach (RDHTypes.Friendship current in GlobalData.GetInstance().friendList)
			{
				if (current.playerId == this.m_RankingDispList[this.m_SelectedDataIndex].playerId)
				{
					GlobalData.GetInstance().friendList[num].state = 0;
					break;
				}
				num++;
			}
			this.m_LabelEmpty.gameObject.SetActive(this.m_RankingDispList.Count <= 0);
			this.UpdateCell();
			this.m_TouchBlocker.SetActive(false);
			LoadingIndicater.Instance.Deactivate();
			this.m_State = RankingTableListController.eState.eMain;
			break;
		}
		case RankingTableListController.eState.eWaitLoadAnim:
			if (!LoadAnimManager.Instance.IsEndFadeIn())
			{
				return;
			}
			this.m_State = RankingTableListController.eState.eMain;
			this.m_Answer = this.m_NextAnswer;
			break;
		case RankingTableListController.eState.eErrorFriend:
			this.updateErrorFriend();
			break;
		}
	}

	private void KickFriendPropose()
	{
		GameServer.Friend.Propose(new GameServer.Callback(this.CallBackFriendPropose), this.m_RankingDispList[this.m_SelectedDataIndex].playerId, GameServer.eRetry.None, null);
	}

	/// <summary>
	/// Runs when the propose request completes. A transport error is shown as UNKNOWN_ERROR, and
	/// any other non-success result is shown with its own message; both paths move to eErrorFriend.
	/// </summary>
	private void CallBackFriendPropose(RDHBase rd)
	{
		RDHFriendPropose rDHFriendPropose = rd as RDHFriendPropose;
		LoadingIndicater.Instance.Deactivate();
		if (rDHFriendPropose.IsErrorHappened())
		{
			this.ProcessFriendAPIError(GameServer.eResult.UNKNOWN_ERROR);
			return;
		}
		if (rDHFriendPropose.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.ProcessFriendAPIError(rDHFriendPropose.GetResult());
			return;
		}
		// On success, the clicked row becomes a friend entry with state 1, which UpdateCell shows
		// as proposing.
		RDHTypes.Friendship friendship = new RDHTypes.Friendship();
		friendship.commanderId = this.m_RankingDispList[this.m_SelectedDataIndex].commanderId;
		friendship.commanderLevel = this.m_RankingDispList[this.m_SelectedDataIndex].commanderLevel;
		friendship.gender = this.m_RankingDispList[this.m_SelectedDataIndex].gender;
		friendship.lastLoginAt = this.m_RankingDispList[this.m_SelectedDataIndex].lastLoginAt;
		friendship.level = this.m_RankingDispList[this.m_SelectedDataIndex].level;
		friendship.location = this.m_RankingDispList[this.m_SelectedDataIndex].location;
		friendship.name = this.m_RankingDispList[this.m_SelectedDataIndex].name;
		friendship.playerId = this.m_RankingDispList[this.m_SelectedDataIndex].playerId;
		friendship.state = 1;
		int num = 0;
		// Any existing entry for the same player is removed before the new one is appended, so the
		// player appears once. The search stops at the first null entry.
		foreach (RDHTypes.Friendship current in GlobalData.GetInstance().friendList)
		{
			if (current == null)
			{
				break;
			}
			if (current.playerId == friendship.playerId)
			{
				GlobalData.GetInstance().friendList.RemoveAt(num);
				break;
			}
			num++;
		}
		GlobalData.GetInstance().friendList.Add(friendship);
		this.m_LabelEmpty.gameObject.SetActive(this.m_RankingDispList.Count <= 0);
		// Redraws the cells so the clicked row's label switches to the proposing state.
		this.UpdateCell();
		this.m_TouchBlocker.SetActive(false);
		this.m_State = RankingTableListController.eState.eMain;
	}

	/// <summary>
	/// Every result shows the black board and an error window, then enters eErrorFriend, where
	/// updateErrorFriend waits for the button. The three friendship results share one message, a
	/// missing mail and an unknown error each have their own, and any other result uses its own
	/// message string.
	/// </summary>
	private void ProcessFriendAPIError(GameServer.eResult result)
	{
		switch (result)
		{
		case GameServer.eResult.INVALID_FRIENDSHIP_STATE:
		case GameServer.eResult.FRIENDSHIP_NOT_FOUND:
		case GameServer.eResult.FRIEND_NOT_FOUND:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_FriendShip));
			ErrorWindow.Instance.Open();
			this.m_State = RankingTableListController.eState.eErrorFriend;
			break;
		case GameServer.eResult.MAIL_NOT_FOUND:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_Mail));
			ErrorWindow.Instance.Open();
			this.m_State = RankingTableListController.eState.eErrorFriend;
			break;
		case GameServer.eResult.UNKNOWN_ERROR:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_Unknown));
			ErrorWindow.Instance.Open();
			this.m_State = RankingTableListController.eState.eErrorFriend;
			break;
		default:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(result.ToMessageString());
			ErrorWindow.Instance.Open();
			this.m_State = RankingTableListController.eState.eErrorFriend;
			break;
		}
	}

	private void KickFriendWithDraw()
	{
		GameServer.Friend.Withdraw(new GameServer.Callback(this.CallBackFriendWithDraw), this.m_RankingDispList[this.m_SelectedDataIndex].playerId, GameServer.eRetry.None, null);
	}

	/// <summary>
	/// Runs when the withdraw request completes. The matching friend entry is set to state 0, which
	/// UpdateCell and the balloon treat as no relationship, but only on success. In either case the
	/// cells are redrawn and the state returns to eMain.
	/// </summary>
	private void CallBackFriendWithDraw(RDHBase rd)
	{
		RDHFriendWithdraw rDHFriendWithdraw = rd as RDHFriendWithdraw;
		LoadingIndicater.Instance.Deactivate();
		if (rDHFriendWithdraw.IsErrorHappened() || rDHFriendWithdraw.GetResult() != GameServer.eResult.SUCCESS)
		{
		}
		else
		{
			int num = 0;
			foreach (RDHTypes.Friendship current in GlobalData.GetInstance().friendList)
			{
				if (current == null)
				{
					break;
				}
				if (current.playerId == this.m_RankingDispList[this.m_SelectedDataIndex].playerId)
				{
					GlobalData.GetInstance().friendList[num].state = 0;
					break;
				}
				num++;
			}
		}
		this.m_LabelEmpty.gameObject.SetActive(this.m_RankingDispList.Count <= 0);
		this.UpdateCell();
		this.m_TouchBlocker.SetActive(false);
		LoadingIndicater.Instance.Deactivate();
		this.m_State = RankingTableListController.eState.eMain;
	}

	/// <summary>
	/// Finds the clicked cell, maps it to its data row and opens the balloon for that player. The
	/// player's own row opens nothing, although it is still recorded as the selection.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			if (go == this.m_ButtonArray[i].gameObject)
			{
				this.m_SelectedDataIndex = this.GetDataIndex(i);
				if (this.m_OwnRankData.playerId == this.m_RankingDispList[this.m_SelectedDataIndex].playerId)
				{
					break;
				}
				RankingTableListController.RankingData rankingData = this.m_RankingDispList[this.m_SelectedDataIndex];
				this.m_Balloon.SetName(rankingData.name);
				this.m_Balloon.SetWorldPosY(go.transform.position.y);
				// Holds this player's friend state, or 0 if the player is not in the friend list.
				// States 2 and 3 give the friend balloon, 1 gives the proposing one, and 0 and 4
				// give the plain one. Any other value leaves the balloon in its previous mode.
				int num = 0;
				foreach (RDHTypes.Friendship current in GlobalData.GetInstance().friendList)
				{
					if (current.playerId == rankingData.playerId)
					{
						num = current.state;
                        break;
					}
				}
				if (num == 2 || num == 3)
				{
					this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eRankingTableFriend);
				}
				else if (num == 1)
				{
					this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eRankingTableProposing);
				}
				else if (num == 0 || num == 4)
				{
					this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eRankingTable);
				}
				this.m_Balloon.Open();
				break;
			}
		}
	}

	/// <summary>
	/// The icon is a child of its cell, so the cell is matched through the icon's parent. If no
	/// cell matches, a default CardData is passed to the detail view.
	/// </summary>
	private void OnLongTouchIcon(GameObject go)
	{
		CardData cardData = new CardData();
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			if (go.transform.parent.gameObject == this.m_ButtonArray[i].gameObject)
			{
				this.m_SelectedDataIndex = this.GetDataIndex(i);
				RankingTableListController.RankingData rankingData = this.m_RankingDispList[this.m_SelectedDataIndex];
				cardData.SetParameterByLevel((CardParam.eID)rankingData.commanderId, rankingData.commanderLevel, rankingData.break_count);
				break;
			}
		}
		CommanderDetailController.Instance.UpdateData(cardData);
		this.m_Answer = RankingTableListController.eAnswer.eCommanderDetail;
	}

	/// <summary>
	/// Answers are read once: each call returns the pending answer and then clears it to eNone.
	/// </summary>
	public override int GetAnswer()
	{
		RankingTableListController.eAnswer answer = this.m_Answer;
		this.m_Answer = RankingTableListController.eAnswer.eNone;
		return (int)answer;
	}

	public int GetVisitFriendID()
	{
		return this.m_VisitFriendID;
	}

	public int GetVisitFriendLv()
	{
		return this.m_VisitFriendLv;
	}

	public string GetVisitFriendName()
	{
		return this.m_VisitFriendName;
	}

	/// <summary>
	/// In the own view, only the first cell is used, showing m_OwnRankData and m_OwnRankValue, and
	/// the remaining cells are hidden. In the full view, every cell is refilled from the row that
	/// GetDataIndex maps it to.
	/// </summary>
	protected override void UpdateCell()
	{
		if (!this.m_bTopRanking)
		{
			this.m_ButtonArray[0].SetDispState(RankingTableCellController.eDispState.eNormal);
			this.m_ButtonArray[0].gameObject.SetActive(true);
			this.m_ButtonArray[0].UpdateData(this.m_OwnRankData, this.m_OwnRankValue, this.m_RankingState);
			for (int i = 1; i < this.m_ButtonArray.Length; i++)
			{
				this.m_ButtonArray[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int j = 0; j < this.m_ButtonArray.Length; j++)
			{
				int dataIndex = this.GetDataIndex(j);
				this.UpdateCell(j, dataIndex);
			}
		}
	}

	/// <summary>
	/// A data index past the end of the display list, or a null entry, hides the cell. Friend state
	/// 3 labels the row as a friend and state 1 as proposing; any other value, including no entry,
	/// shows no label. The score comes from m_RankValue at the same index.
	/// </summary>
	protected override void UpdateCell(int cellIndex, int dataIndex)
	{
		if (dataIndex < this.m_RankingDispList.Count && this.m_RankingDispList[dataIndex] != null)
		{
			int num = 0;
			foreach (RDHTypes.Friendship current in GlobalData.GetInstance().friendList)
			{
				if (current.playerId == this.m_RankingDispList[dataIndex].playerId)
				{
					num = current.state;
                    break;
				}
			}
			if (num == 3)
			{
				this.m_ButtonArray[cellIndex].SetDispState(RankingTableCellController.eDispState.eFriend);
			}
			else if (num == 1)
			{
				this.m_ButtonArray[cellIndex].SetDispState(RankingTableCellController.eDispState.eProposing);
			}
			else
			{
				this.m_ButtonArray[cellIndex].SetDispState(RankingTableCellController.eDispState.eNormal);
			}
			this.m_ButtonArray[cellIndex].gameObject.SetActive(true);
			this.m_ButtonArray[cellIndex].UpdateData(this.m_RankingDispList[dataIndex], this.m_RankValue[dataIndex], this.m_RankingState);
		}
		else
		{
			this.m_ButtonArray[cellIndex].gameObject.SetActive(false);
		}
	}

	private void OnReleaseButton()
	{
	}

	/// <summary>
	/// Restores the drag settings of the scrolling panel and discards any unread answer after
	/// deletion.
	/// </summary>
	protected override void AfterDelete()
	{
		this.m_DraggablePanel.restrictWithinPanel = true;
		this.m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
		this.m_Answer = RankingTableListController.eAnswer.eNone;
	}

	/// <summary>
	/// Toggles between the full ranking and the player's own row. Switching to the full view reruns
	/// AfterSetup. Switching to the own view does the same reset by hand, with a display list
	/// holding only m_OwnRankData, one scroll row, no arrows and no empty label.
	/// </summary>
	private void OnClickChangeStateButton()
	{
		this.m_bTopRanking = !this.m_bTopRanking;
		if (this.m_bTopRanking)
		{
			this.m_ChangeStateLabel.text = "全体";
			this.AfterSetup(CastleListManager.eState.eRankingList);
		}
		else
		{
			this.m_ChangeStateLabel.text = "自分の順位";
			this.m_State = RankingTableListController.eState.eMain;
			this.m_Answer = RankingTableListController.eAnswer.eNone;
			this.m_SelectedDataIndex = -1;
			this.m_RankingDispList.Clear();
			this.m_RankingDispList.Add(this.m_OwnRankData);
			int num = 1;
			this.SetupRoop(num, 7, 96, 1, 120, this.CLIPRANGE, ListControler.ScrollType.eVertical);
			this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eRankingTable);
			this.m_ArrowController.Hide();
			this.m_ArrowController.m_DraggeblePanel = null;
			this.m_LabelEmpty.gameObject.SetActive(false);
			this.UpdateCell();
		}
	}

	/// <summary>
	/// Makes the next AfterSetup show the full ranking.
	/// </summary>
	public void InitState()
	{
		this.m_bTopRanking = true;
		this.m_ChangeStateLabel.text = "全体";
	}

	/// <summary>
	/// Each SetRankingDataArray overload replaces both lists and skips entries whose score is zero
	/// or less. It raises any commander level of 0 or less to 1, and sets m_RankingState, which
	/// picks the unit and number format in each cell. A null array leaves both lists empty, which
	/// AfterSetup then reports as no data.
	/// </summary>
	public void SetRankingDataArray(RDHTypes.LikeRanking[] rankingArray)
	{
		this.m_RankingDataArray.Clear();
		this.m_RankValue.Clear();
		if (rankingArray != null)
		{
			RDHTypes.LikeRanking[] array = rankingArray;
			for (int i = 0; i < array.Length; i++)
			{
				RDHTypes.LikeRanking likeRanking = array[i];
				if (likeRanking.like > 0)
				{
					RankingTableListController.RankingData rankingData = new RankingTableListController.RankingData();
					rankingData.commanderId = likeRanking.commanderId;
					rankingData.commanderLevel = likeRanking.commanderLevel;
					if (rankingData.commanderLevel <= 0)
					{
						rankingData.commanderLevel = 1;
					}
					rankingData.gender = likeRanking.gender;
					rankingData.lastLoginAt = likeRanking.lastLoginAt;
					rankingData.level = likeRanking.level;
					rankingData.location = likeRanking.location;
					rankingData.name = likeRanking.name;
					rankingData.playerId = likeRanking.playerId;
					rankingData.rank = likeRanking.rank;
					rankingData.break_count = likeRanking.commanderBreakCount;
					this.m_RankingDataArray.Add(rankingData);
					this.m_RankValue.Add((float)likeRanking.like);
				}
			}
		}
		this.m_RankingState = RankingTopMenuListController.eAnswerState.eIine;
	}

	public void SetRankingDataArray(RDHTypes.VisitorRanking[] rankingArray)
	{
		this.m_RankingDataArray.Clear();
		this.m_RankValue.Clear();
		if (rankingArray != null)
		{
			RDHTypes.VisitorRanking[] array = rankingArray;
			for (int i = 0; i < array.Length; i++)
			{
				RDHTypes.VisitorRanking visitorRanking = array[i];
				if (visitorRanking.visitor > 0)
				{
					RankingTableListController.RankingData rankingData = new RankingTableListController.RankingData();
					rankingData.commanderId = visitorRanking.commanderId;
					rankingData.commanderLevel = visitorRanking.commanderLevel;
					if (rankingData.commanderLevel <= 0)
					{
						rankingData.commanderLevel = 1;
					}
					rankingData.gender = visitorRanking.gender;
					rankingData.lastLoginAt = visitorRanking.lastLoginAt;
					rankingData.level = visitorRanking.level;
					rankingData.location = visitorRanking.location;
					rankingData.name = visitorRanking.name;
					rankingData.playerId = visitorRanking.playerId;
					rankingData.rank = visitorRanking.rank;
					rankingData.break_count = visitorRanking.commanderBreakCount;
					this.m_RankingDataArray.Add(rankingData);
					this.m_RankValue.Add((float)visitorRanking.visitor);
				}
			}
		}
		this.m_RankingState = RankingTopMenuListController.eAnswerState.eVisitor;
	}

	public void SetRankingDataArray(RDHTypes.MovementRanking[] rankingArray)
	{
		this.m_RankingDataArray.Clear();
		this.m_RankValue.Clear();
		if (rankingArray != null)
		{
			RDHTypes.MovementRanking[] array = rankingArray;
			for (int i = 0; i < array.Length; i++)
			{
				RDHTypes.MovementRanking movementRanking = array[i];
				// Movement under 1000 is dropped, and the rest is divided by 1000; for example,
				// 2360 becomes 2.36, which the cell shows as 2.4.
				if (movementRanking.movement >= 1000)
				{
					RankingTableListController.RankingData rankingData = new RankingTableListController.RankingData();
					rankingData.commanderId = movementRanking.commanderId;
					rankingData.commanderLevel = movementRanking.commanderLevel;
					if (rankingData.commanderLevel <= 0)
					{
						rankingData.commanderLevel = 1;
					}
					rankingData.gender = movementRanking.gender;
					rankingData.lastLoginAt = movementRanking.lastLoginAt;
					rankingData.level = movementRanking.level;
					rankingData.location = movementRanking.location;
					rankingData.name = movementRanking.name;
					rankingData.playerId = movementRanking.playerId;
					rankingData.rank = movementRanking.rank;
					rankingData.break_count = movementRanking.commanderBreakCount;
					this.m_RankingDataArray.Add(rankingData);
					this.m_RankValue.Add((float)movementRanking.movement / 1000f);
				}
			}
		}
		this.m_RankingState = RankingTopMenuListController.eAnswerState.eDistance;
	}

	public void SetRankingDataArray(RDHTypes.SpecialityRanking[] rankingArray)
	{
		this.m_RankingDataArray.Clear();
		this.m_RankValue.Clear();
		if (rankingArray != null)
		{
			RDHTypes.SpecialityRanking[] array = rankingArray;
			for (int i = 0; i < array.Length; i++)
			{
				RDHTypes.SpecialityRanking specialityRanking = array[i];
				if (specialityRanking.speciality > 0)
				{
					RankingTableListController.RankingData rankingData = new RankingTableListController.RankingData();
					rankingData.commanderId = specialityRanking.commanderId;
					rankingData.commanderLevel = specialityRanking.commanderLevel;
					if (rankingData.commanderLevel <= 0)
					{
						rankingData.commanderLevel = 1;
					}
					rankingData.gender = specialityRanking.gender;
					rankingData.lastLoginAt = specialityRanking.lastLoginAt;
					rankingData.level = specialityRanking.level;
					rankingData.location = specialityRanking.location;
					rankingData.name = specialityRanking.name;
					rankingData.playerId = specialityRanking.playerId;
					rankingData.rank = specialityRanking.rank;
					rankingData.break_count = specialityRanking.commanderBreakCount;
					this.m_RankingDataArray.Add(rankingData);
					this.m_RankValue.Add((float)specialityRanking.speciality);
				}
			}
		}
		this.m_RankingState = RankingTopMenuListController.eAnswerState.eGetSpeciality;
	}

	/// <summary>
	/// Applies the same BattleListRanking filter as the active-point overload; only the ranking
	/// kind set at the end differs. location is not copied here, so it stays 0.
	/// </summary>
	public void SetRankingDataArrayBattleKills(RDHTypes.BattleListRanking[] rankingArray)
	{
		this.m_RankingDataArray.Clear();
		this.m_RankValue.Clear();
		if (rankingArray != null)
		{
			RDHTypes.BattleListRanking[] array = rankingArray;
			for (int i = 0; i < array.Length; i++)
			{
				RDHTypes.BattleListRanking battleListRanking = array[i];
				if (battleListRanking.point > 0)
				{
					RankingTableListController.RankingData rankingData = new RankingTableListController.RankingData();
					rankingData.commanderId = battleListRanking.commanderId;
					rankingData.commanderLevel = ((battleListRanking.commanderLevel <= 0) ? 1 : battleListRanking.commanderLevel);
					rankingData.gender = battleListRanking.gender;
					rankingData.lastLoginAt = new DateTime?(battleListRanking.lastLoginAt);
					rankingData.level = battleListRanking.level;
					rankingData.name = battleListRanking.name;
					rankingData.playerId = battleListRanking.playerId;
					rankingData.rank = battleListRanking.rank;
					rankingData.break_count = battleListRanking.commanderBreakCount;
					this.m_RankingDataArray.Add(rankingData);
					this.m_RankValue.Add((float)battleListRanking.point);
				}
			}
		}
		this.m_RankingState = RankingTopMenuListController.eAnswerState.eKills;
	}

	public void SetRankingDataArrayBattleActivePoint(RDHTypes.BattleListRanking[] rankingArray)
	{
		this.m_RankingDataArray.Clear();
		this.m_RankValue.Clear();
		if (rankingArray != null)
		{
			RDHTypes.BattleListRanking[] array = rankingArray;
			for (int i = 0; i < array.Length; i++)
			{
				RDHTypes.BattleListRanking battleListRanking = array[i];
				if (battleListRanking.point > 0)
				{
					RankingTableListController.RankingData rankingData = new RankingTableListController.RankingData();
					rankingData.commanderId = battleListRanking.commanderId;
					rankingData.commanderLevel = ((battleListRanking.commanderLevel <= 0) ? 1 : battleListRanking.commanderLevel);
					rankingData.gender = battleListRanking.gender;
					rankingData.lastLoginAt = new DateTime?(battleListRanking.lastLoginAt);
					rankingData.level = battleListRanking.level;
					rankingData.name = battleListRanking.name;
					rankingData.playerId = battleListRanking.playerId;
					rankingData.rank = battleListRanking.rank;
					rankingData.break_count = battleListRanking.commanderBreakCount;
					this.m_RankingDataArray.Add(rankingData);
					this.m_RankValue.Add((float)battleListRanking.point);
				}
			}
		}
		this.m_RankingState = RankingTopMenuListController.eAnswerState.eActivePoint;
	}

	/// <summary>
	/// Allowed only in eMain with the balloon closed, which means no wait, error window or balloon
	/// is still open.
	/// </summary>
	public override bool IsReturnTitleEnable()
	{
		return this.m_State == RankingTableListController.eState.eMain && this.m_Balloon.GetWindowState() == CommonWindowController.eWindowState.eClose;
	}

	/// <summary>
	/// Waits for the error window button, then hides the black board and touch blocker and returns
	/// to eMain.
	/// </summary>
	private void updateErrorFriend()
	{
		if (ErrorWindow.Instance.IsPushButton())
		{
			CommonBlackBoardController.Instance.Hide();
			ErrorWindow.Instance.Close();
			this.m_TouchBlocker.SetActive(false);
			this.m_State = RankingTableListController.eState.eMain;
		}
	}
}
