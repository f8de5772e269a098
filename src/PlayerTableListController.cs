/*
 * Scrolling table of squad members that is active only in the SquadInfo state of BattleInfoWindow.
 * A fixed set of cell controllers is reused: UpdateCell maps each cell to m_unitList at the
 * current loop offset plus the cell's index. Clicking a cell opens a balloon for that unit.
 * AfterUpdateMain polls the balloon and sort window and stores their outcome in m_Answer, which
 * GetAnswer hands out once and clears. SetUnitList must come before AfterSetup, which reads the
 * list count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTableListController : BattleMenuListController
{
	private const int CELLNUM = 5;

	private const int CELLHEIGHT = 96;

	private const int CELLMAXPERLINE = 1;

	private const int CELLCHANGEOFFSET = -96;

	public SquadMembersListCellController[] m_ButtonArray;

	public SquadMembersListBalloonController m_Balloon;

	public GameObject m_SortObject;

	public FriendTableSortSelectWindow m_SortSelectWindow;

	private PlayerTableListController.eAnswer m_Answer;

	private PlayerTableListController.eState m_State;

	private BattleInfoWindow.eState m_ParentState;

	private RDHTypes.Mail[] m_MailArray;

	private RDHTypes.LikeHistory[] m_IineHistoryArray;

	private List<BattleUnit> m_unitList;

	/// <summary>
	/// Clip rectangle passed to SetupRoop and also applied directly to the draggable panel.
	/// </summary>
	private readonly Vector4 CLIPRANGE = new Vector4(0f, 0f, 902f, 492f);

	/// <summary>
	/// -1 means no cell is selected.
	/// </summary>
	private int m_SelectedDataIndex = -1;

	protected override void AfterSetup(BattleInfoWindow.eState state)
	{
		if (state != BattleInfoWindow.eState.SquadInfo)
		{
			this.gameObject.SetActive(false);
			return;
		}
		this.gameObject.SetActive(true);
		this.m_State = PlayerTableListController.eState.eMain;
		this.m_Answer = PlayerTableListController.eAnswer.eNone;
		this.m_ParentState = state;
		this.m_FadeState = BattleMenuListController.eFadeState.eHide;
		this.m_bTopList = false;
		// Literal values match the constants: 5 cells, 96 high, 1 per line, shifted by -96 when
		// recycled.
		this.SetupRoop(this.m_unitList.Count, 5, 96, 1, -96, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			this.m_ButtonArray[i].SetDispState(SquadMembersListCellController.eDispState.eNormal);
		}
		this.m_Balloon.SetDispState(SquadMembersListBalloonController.eDispState.SquadInfo);

		this.UpdateCell();
		this.m_DraggablePanel.panel.clipRange = this.CLIPRANGE;
		this.transform.localPosition = Vector3.zero;
		this.m_SelectedDataIndex = -1;
	}

	/// <summary>
	/// The balloon's mail and detail answers are only stored for the owner to collect. The sort
	/// window's close answer returns to the main state.
	/// </summary>
	protected override void AfterUpdateMain()
	{
		switch (this.m_State)
		{
		case PlayerTableListController.eState.eMain:
		{
			SquadMembersListBalloonController.eAnswer answer = this.m_Balloon.GetAnswer();
			switch (answer)
			{
			case SquadMembersListBalloonController.eAnswer.eClose:
				this.m_Balloon.Close();
				break;
			case SquadMembersListBalloonController.eAnswer.eMailReceive:
				this.m_Answer = PlayerTableListController.eAnswer.eMailReceive;
				break;
			case SquadMembersListBalloonController.eAnswer.eDetail:
				this.m_Answer = PlayerTableListController.eAnswer.eCommanderDetail;
				break;


			}
			break;
		}
		case PlayerTableListController.eState.eSortSelect:
		{
			FriendTableSortSelectWindow.eAnswer answer = this.m_SortSelectWindow.GetAnswer();
			if (answer == FriendTableSortSelectWindow.eAnswer.eClose)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_SortSelectWindow.Close();
				this.m_State = PlayerTableListController.eState.eMain;
			}
			break;
		}
		case PlayerTableListController.eState.eWaitReceiveMail:
			break;
		}


	}

	/// <summary>
	/// Data index = loop offset + cell index; for example, offset 3 and cell 2 select unit 5.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		int currentLoopNum = this.GetCurrentLoopNum();
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			if (go == this.m_ButtonArray[i].gameObject)
			{
				this.m_SelectedDataIndex = currentLoopNum + i;
				BattleInfoWindow.eState parentState = this.m_ParentState;
				if (parentState == BattleInfoWindow.eState.SquadInfo)
				{
					this.m_Balloon.Set(this.m_unitList[this.m_SelectedDataIndex]);
					this.m_Balloon.Open();
				}
			}
		}
	}

	private void OnClickSortButton()
	{
		this.m_SortSelectWindow.Open();
		this.m_State = PlayerTableListController.eState.eSortSelect;
	}

	private void OnLongTouchIcon()
	{
		this.m_Answer = PlayerTableListController.eAnswer.eCommanderDetail;
	}

	/// <summary>
	/// Read-once: the stored answer is reset to eNone on each call.
	/// </summary>
	public override int GetAnswer()
	{
		PlayerTableListController.eAnswer answer = this.m_Answer;
		this.m_Answer = PlayerTableListController.eAnswer.eNone;
		return (int)answer;
	}

	/// <summary>
	/// Cells past the end of the list are hidden; with 3 units and 5 cells, cells 3 and 4 are
	/// deactivated.
	/// </summary>
	protected override void UpdateCell()
	{
		int currentLoopNum = this.GetCurrentLoopNum();
		BattleInfoWindow.eState parentState = this.m_ParentState;
		if (parentState != BattleInfoWindow.eState.SquadInfo)
		{
			return;
		}
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			int num = currentLoopNum + i;
			if (num < this.m_unitList.Count)
			{
				this.m_ButtonArray[i].gameObject.SetActive(true);
				this.m_ButtonArray[i].UpdateData(this.m_unitList[num]);
			}
			else
			{
				this.m_ButtonArray[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Restores drag behaviour and clears any answer not yet collected.
	/// </summary>
	protected override void AfterDelete()
	{
		this.m_DraggablePanel.restrictWithinPanel = true;
		this.m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
		this.m_Answer = PlayerTableListController.eAnswer.eNone;
	}

	public void SetUnitList(List<BattleUnit> list)
	{
		this.m_unitList = list;
	}

	public void SetMailArray(RDHTypes.Mail[] mailArray)
	{
		this.m_MailArray = mailArray;
	}

	public void SetIineHistoryArray(RDHTypes.LikeHistory[] historyArray)
	{
		this.m_IineHistoryArray = historyArray;
	}

	public void SetAtlasArray(UIAtlas[] atlas)
	{
		foreach (SquadMembersListCellController cell in this.m_ButtonArray)
		{
			cell.SetAtlasArray(atlas);
		}
	}

	public enum eAnswer
	{
		eNone,
		eMailReceive,
		eMailSend,
		eCommanderDetail
	}

	private enum eState
	{
		eMain,
		eSortSelect,
		eWaitReceiveMail
	}
}
