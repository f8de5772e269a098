/*
 * Shows one friend's castle screen for the entry selected in the friend list controller, and runs
 * it as a per-frame state machine on m_eState. Initialize copies the selected Friendship,
 * refreshes the single cell and the arrows, and enters eMain. Tapping the cell opens a balloon,
 * and Update polls its answer to start mail sending, the commander detail, a favorite toggle or a
 * friend server request. Each server request shows the loading indicator and touch blocker and
 * waits in a wait state. Its callback then either opens an error dialog or updates the lists and
 * the stored Friendship before returning to eMain.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendCastle : CastleMenuListController
{
	/// <summary>
	/// eNone holds before Initialize and after ResetState. Update acts on eBalloon,
	/// eCommanderDetail, eWaitMailSend and the three dialog states. The eWaitFriend states are left
	/// only by their server callbacks, and eMailSend is not left by this class at all.
	/// </summary>
	public enum State
	{
		eNone = -1,
		eMain,
		eBalloon,
		eCommanderDetail,
		eWaitMailSend,
		eMailSend,
		eFriendDeleteError,
		eFriendDeleteConfirm,
		eWaitFriendCancel,
		eWaitFriendPropose,
		eWaitFriendWithDraw,
		eWaitFriendAccept,
		eWaitFriendDecline,
		eErrorDialog
	}

	public FriendTableCellController[] m_ButtonArray;

	public FriendTableBalloonController m_Balloon;

	public UnitDetailWindow m_UnitDetailWindow;

	public GameObject m_TouchBlocker;

	public GameObject m_PrevArrow;

	public GameObject m_PrevRight;

	public GameObject m_CastleAnchorCenter;

	public GameObject m_CastleAnchorTop;

	public GameObject m_BGAnchor;

	public GameObject m_CastleAnchorLeft;

	public GameObject m_CastleAnchorRight;

	public FriendTableListController m_FriendTableListController;

	/// <summary>
	/// Starting at eNone keeps Update idle until Initialize has loaded a friend.
	/// </summary>
	private FriendCastle.State m_eState = FriendCastle.State.eNone;

	/// <summary>
	/// Taken from the list controller's display list at Initialize. Every request, balloon and
	/// detail view works on this entry, not on a fresh lookup by index.
	/// </summary>
	private RDHTypes.Friendship m_SelectFriendShip;

	/// <summary>
	/// One dialog instance serves the delete error, the delete confirm and the API errors. Each
	/// Setup replaces the previous arguments, so only one of these can be shown at a time.
	/// </summary>
	private ConfirmWindowLight m_Dialog = new ConfirmWindowLight();

	public FriendCastle.State GetState()
	{
		return this.m_eState;
	}

	/// <summary>
	/// Called with false while the commander detail is shown and with true when it closes. Only
	/// element 0 of m_ButtonArray is used anywhere in this class.
	/// </summary>
	private void enableCastle(bool bEnable)
	{
		this.m_CastleAnchorCenter.SetActive(bEnable);
		this.m_CastleAnchorTop.SetActive(bEnable);
		this.m_BGAnchor.SetActive(bEnable);
		this.m_CastleAnchorLeft.SetActive(bEnable);
		this.m_CastleAnchorRight.SetActive(bEnable);
		this.m_ButtonArray[0].gameObject.SetActive(bEnable);
	}

	public void ResetState()
	{
		this.m_eState = FriendCastle.State.eNone;
	}

	/// <summary>
	/// Precondition: the list controller's selected index must be valid for its display list, or
	/// the indexing here fails. The state is set last, so Update stays idle until the cell and
	/// arrows are ready.
	/// </summary>
	public void Initialize()
	{
		this.m_SelectFriendShip = this.m_FriendTableListController.GetFriendDispList()[this.m_FriendTableListController.GetSelectedDataIndex()];
		this.updateCell();
		this.updateArrow();
		this.m_eState = FriendCastle.State.eMain;
	}

	private void Update()
	{
		switch (this.m_eState)
		{
		case FriendCastle.State.eBalloon:
			this.updateBalloon();
			break;
		case FriendCastle.State.eCommanderDetail:
			this.updateCommanderDetail();
			break;
		case FriendCastle.State.eWaitMailSend:
			this.waitMailSend();
			break;
		case FriendCastle.State.eFriendDeleteError:
			this.friendDeleteError();
			break;
		case FriendCastle.State.eFriendDeleteConfirm:
			this.friendDeleteConfirm();
			break;
		case FriendCastle.State.eErrorDialog:
			this.errorDialog();
			break;
		}
	}

	/// <summary>
	/// Becomes true only after balloonMailSend's fade-in has finished. The owner must call
	/// ResetState or Initialize to leave eMailSend.
	/// </summary>
	public bool IsMailSend()
	{
		return this.m_eState == FriendCastle.State.eMailSend;
	}

	public void DisableArrow()
	{
		this.m_PrevArrow.SetActive(false);
		this.m_PrevRight.SetActive(false);
	}

	/// <summary>
	/// Runs once per frame. Any answer not listed, including none yet, leaves the state in eBalloon
	/// so polling continues.
	/// </summary>
	private void updateBalloon()
	{
		FriendTableBalloonController.eAnswer answer = this.m_Balloon.GetAnswer();
		switch (answer)
		{
		case FriendTableBalloonController.eAnswer.eClose:
			this.balloonClose();
			break;
		case FriendTableBalloonController.eAnswer.eMailSend:
			this.balloonMailSend();
			break;
		case FriendTableBalloonController.eAnswer.eDetail:
			this.balloonDetail();
			break;
		case FriendTableBalloonController.eAnswer.eFriendApproval:
			this.balloonFriendApproval();
			break;
		case FriendTableBalloonController.eAnswer.eFriendRejection:
			this.balloonFriendRejection();
			break;
		case FriendTableBalloonController.eAnswer.eFriendWithDraw:
			this.balloonFriendWithDraw();
			break;
		case FriendTableBalloonController.eAnswer.eFriendDelete:
			this.balloonFriendDelete();
			break;
		case FriendTableBalloonController.eAnswer.eAddFavorite:
			this.balloonAddFavorite();
			break;
		case FriendTableBalloonController.eAnswer.eRemoveFavorite:
			this.balloonRemoveFavorite();
			break;
		case FriendTableBalloonController.eAnswer.eFriendPropose:
			this.balloonFriendPropose();
			break;
		}
	}

	/// <summary>
	/// A close answer is acted on only once the balloon is fully open. Otherwise the state stays
	/// eBalloon.
	/// </summary>
	private void balloonClose()
	{
		if (this.m_Balloon.GetWindowState() != CommonWindowController.eWindowState.eOpen)
		{
			return;
		}
		this.m_Balloon.Close();
		this.m_eState = FriendCastle.State.eMain;
	}

	private void balloonMailSend()
	{
		this.m_Balloon.Close();
		MailSendManager.SetSortie(false);
		MailSendManager.SetFriendCastle(true);
		MailSendManager.SetFriendData(this.getCurrentFriendShip());
		// The state waits in eWaitMailSend until the fade ends, so the owner sees IsMailSend only
		// after the fade has finished.
		LoadAnimManager.Instance.FadeIn();
		this.m_eState = FriendCastle.State.eWaitMailSend;
	}

	private void balloonDetail()
	{
		this.m_Balloon.Close();
		this.commanderDetail();
	}

	/// <summary>
	/// Approval, rejection, withdrawal and propose all block touches and show the loading indicator
	/// until their callback runs. The callback clears the indicator on every path, and clears the
	/// blocker only on success or after the error dialog ends.
	/// </summary>
	private void balloonFriendApproval()
	{
		this.m_Balloon.Close();
		LoadingIndicater.Instance.Activate(true);
		this.m_TouchBlocker.SetActive(true);
		this.KickFriendAccept();
		this.m_eState = FriendCastle.State.eWaitFriendAccept;
	}

	private void balloonFriendRejection()
	{
		this.m_Balloon.Close();
		LoadingIndicater.Instance.Activate(true);
		this.m_TouchBlocker.SetActive(true);
		this.KickFriendDecline();
		this.m_eState = FriendCastle.State.eWaitFriendDecline;
	}

	private void balloonFriendWithDraw()
	{
		this.m_Balloon.Close();
		LoadingIndicater.Instance.Activate(true);
		this.m_TouchBlocker.SetActive(true);
		this.KickFriendWithDraw();
		this.m_eState = FriendCastle.State.eWaitFriendWithDraw;
	}

	/// <summary>
	/// A favorite friend cannot be deleted: it gets a single-button error dialog instead of the
	/// yes/no confirm. The touch blocker stays on until that dialog ends.
	/// </summary>
	private void balloonFriendDelete()
	{
		this.m_Balloon.Close();
		this.m_TouchBlocker.SetActive(true);
		PlayerDataManager playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
		if (playerDataManager.IsFavoriteFriend(this.getCurrentPlayerId()))
		{
			ConfirmWindowLight.DIALOG_ARG dIALOG_ARG = new ConfirmWindowLight.DIALOG_ARG();
			dIALOG_ARG.m_eType = ConfirmWindowLight.DialogType.eYes;
			dIALOG_ARG.m_strText = GameMessage.Get(GameMessage.eID.FavoriteFriendDeleteError_Text);
			this.m_Dialog.Setup(dIALOG_ARG);
			this.m_Dialog.Open();
			this.m_eState = FriendCastle.State.eFriendDeleteError;
		}
		else
		{
			ConfirmWindowLight.DIALOG_ARG dIALOG_ARG2 = new ConfirmWindowLight.DIALOG_ARG();
			dIALOG_ARG2.m_eType = ConfirmWindowLight.DialogType.eYesNo;
			dIALOG_ARG2.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			dIALOG_ARG2.m_strSubTitle = GameMessage.Get(GameMessage.eID.FavoriteFriendDeleteConfirm_SubTitle);
			dIALOG_ARG2.m_strText = GameMessage.Get(GameMessage.eID.FavoriteFriendDeleteConfirm_Text);
			this.m_Dialog.Setup(dIALOG_ARG2);
			this.m_Dialog.Open();
			this.m_eState = FriendCastle.State.eFriendDeleteConfirm;
		}
	}

	/// <summary>
	/// The favorite toggles stay in eBalloon and switch the balloon's display state to match the
	/// new favorite status, so the opposite option is offered without reopening it.
	/// </summary>
	private void balloonAddFavorite()
	{
		PlayerDataManager playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
		playerDataManager.AddFavoriteFriend(this.getCurrentPlayerId());
		this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTableFavoriteNoVisit);
		this.updateCell();
	}

	private void balloonRemoveFavorite()
	{
		PlayerDataManager playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
		playerDataManager.RemoveFavoriteFriend(this.getCurrentPlayerId());
		this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTableNoVisit);
		this.updateCell();
	}

	private void balloonFriendPropose()
	{
		this.KickFriendPropose();
		LoadingIndicater.Instance.Activate(true);
		this.m_TouchBlocker.SetActive(true);
		this.m_Balloon.Close();
		this.m_eState = FriendCastle.State.eWaitFriendPropose;
	}

	/// <summary>
	/// The numeric friendship state is cast to GameServer.eFriendState for the cell, so the numbers
	/// the setFriend methods write decide how the cell is drawn.
	/// </summary>
	private void updateCell()
	{
		RDHTypes.Friendship friendship = this.m_SelectFriendShip;
		this.m_ButtonArray[0].UpdateData(friendship, CastleListManager.eState.eFriendTop, null, true);
		this.m_ButtonArray[0].SetDispState((GameServer.eFriendState)friendship.state);
	}

	private RDHTypes.Friendship getCurrentFriendShip()
	{
		return this.m_SelectFriendShip;
	}

	/// <summary>
	/// Example with 5 entries: index 0 hides the left arrow, index 4 hides the right, and index 5
	/// (equal to the count, which removeFriendCommon can produce) also hides the right. An index of
	/// -1 hides the left. A count of 0 hides both.
	/// </summary>
	private void updateArrow()
	{
		int friendDispListCount = this.m_FriendTableListController.GetFriendDispListCount();
		int selectedDataIndex = this.m_FriendTableListController.GetSelectedDataIndex();
		bool active = true;
		bool active2 = true;
		if (friendDispListCount == 0)
		{
			active = false;
			active2 = false;
		}
		else
		{
			if (selectedDataIndex <= 0)
			{
				active = false;
			}
			if (selectedDataIndex == friendDispListCount - 1 || friendDispListCount == selectedDataIndex)
			{
				active2 = false;
			}
		}
		this.m_PrevArrow.SetActive(active);
		this.m_PrevRight.SetActive(active2);
	}

	private int getCurrentPlayerId()
	{
		return this.getCurrentFriendShip().playerId;
	}

	/// <summary>
	/// Only eBack ends the detail view. It hides the detail and restores the castle objects that
	/// commanderDetail disabled.
	/// </summary>
	private void updateCommanderDetail()
	{
		CommanderDetailController.eAnswer answer = CommanderDetailController.Instance.GetAnswer();
		if (answer == CommanderDetailController.eAnswer.eBack)
		{
			CommanderDetailController.Instance.Hide();
			this.enableCastle(true);
			this.m_eState = FriendCastle.State.eMain;
		}
	}

	/// <summary>
	/// Keeps eWaitMailSend until the fade-in ends, then switches to eMailSend for the owner to see.
	/// </summary>
	private void waitMailSend()
	{
		if (LoadAnimManager.Instance.IsEndFadeIn())
		{
			this.m_eState = FriendCastle.State.eMailSend;
		}
	}

	private void friendDeleteError()
	{
		this.m_Dialog.UpdateMain();
		if (this.m_Dialog.IsEnd())
		{
			this.m_TouchBlocker.SetActive(false);
			this.m_eState = FriendCastle.State.eMain;
		}
	}

	/// <summary>
	/// On yes the cancel request starts and the blocker stays on. On no the blocker is released.
	/// Other answers leave the state unchanged.
	/// </summary>
	private void friendDeleteConfirm()
	{
		this.m_Dialog.UpdateMain();
		if (this.m_Dialog.IsEnd())
		{
			switch (this.m_Dialog.GetAnswer())
			{
			case ConfirmWindow.eAnswer.eYes:
				this.KickFriendCancel();
				LoadingIndicater.Instance.Activate(true);
				this.m_TouchBlocker.SetActive(true);
				this.m_eState = FriendCastle.State.eWaitFriendCancel;
				break;
			case ConfirmWindow.eAnswer.eNo:
				this.m_TouchBlocker.SetActive(false);
				this.m_eState = FriendCastle.State.eMain;
				break;
			}
		}
	}

	/// <summary>
	/// Closes every error from ProcessFriendAPIError. The touch blocker left on by the failed
	/// request is released here.
	/// </summary>
	private void errorDialog()
	{
		this.m_Dialog.UpdateMain();
		if (this.m_Dialog.IsEnd())
		{
			this.m_TouchBlocker.SetActive(false);
			this.m_eState = FriendCastle.State.eMain;
		}
	}

	private void KickFriendCancel()
	{
		// No retry is requested. The result arrives in CallbackFriendCansel.
		GameServer.Friend.Cancel(new GameServer.Callback(this.CallbackFriendCansel), this.getCurrentPlayerId(), GameServer.eRetry.None, null);
	}

	/// <summary>
	/// All five callbacks share this shape. A transport error is reported as UNKNOWN_ERROR, and a
	/// non-success result code is passed through. Both paths open the error dialog and leave the
	/// friendship unchanged.
	/// </summary>
	private void CallbackFriendCansel(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendCancel rDHFriendCancel = (RDHFriendCancel)rd;
		if (rDHFriendCancel.IsErrorHappened())
		{
			this.ProcessFriendAPIError(GameServer.eResult.UNKNOWN_ERROR);
			return;
		}
		if (rDHFriendCancel.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.ProcessFriendAPIError(rDHFriendCancel.GetResult());
			return;
		}
		// The entry is removed from the displayed list only when that list is the friend table.
		// The friendship state is reset either way.
		if (this.m_FriendTableListController.GetParentState() == CastleListManager.eState.eFriendTable)
		{
			this.removeFriendCommon();
		}
		this.setFriendNone();
		this.updateCell();
		this.updateArrow();
		this.m_TouchBlocker.SetActive(false);
		this.m_eState = FriendCastle.State.eMain;
	}

	private void KickFriendPropose()
	{
		GameServer.Friend.Propose(new GameServer.Callback(this.CallbackFriendPropose), this.getCurrentPlayerId(), GameServer.eRetry.None, null);
	}

	private void CallbackFriendPropose(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendPropose rDHFriendPropose = (RDHFriendPropose)rd;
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
		// Propose adds the player to the displayed list only when the parent list is the friend
		// application list. Withdraw, accept and decline remove from that same list instead.
		if (this.m_FriendTableListController.GetParentState() == CastleListManager.eState.eFriendApplication)
		{
			this.addFriendCommon();
		}
		this.setFriendProposing();
		this.updateCell();
		this.updateArrow();
		this.m_TouchBlocker.SetActive(false);
		this.m_eState = FriendCastle.State.eMain;
	}

	private void KickFriendWithDraw()
	{
		GameServer.Friend.Withdraw(new GameServer.Callback(this.CallbackFriendWithDraw), this.getCurrentPlayerId(), GameServer.eRetry.None, null);
	}

	private void CallbackFriendWithDraw(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendWithdraw rDHFriendWithdraw = (RDHFriendWithdraw)rd;
		if (rDHFriendWithdraw.IsErrorHappened())
		{
			this.ProcessFriendAPIError(GameServer.eResult.UNKNOWN_ERROR);
			return;
		}
		if (rDHFriendWithdraw.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.ProcessFriendAPIError(rDHFriendWithdraw.GetResult());
			return;
		}
		if (this.m_FriendTableListController.GetParentState() == CastleListManager.eState.eFriendApplication)
		{
			this.removeFriendCommon();
		}
		this.setFriendNone();
		this.updateCell();
		this.updateArrow();
		this.m_TouchBlocker.SetActive(false);
		this.m_eState = FriendCastle.State.eMain;
	}

	private void KickFriendAccept()
	{
		GameServer.Friend.Accept(new GameServer.Callback(this.CallbackFriendAccept), this.getCurrentPlayerId(), GameServer.eRetry.None, null);
	}

	private void CallbackFriendAccept(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendAccept rDHFriendAccept = (RDHFriendAccept)rd;
		if (rDHFriendAccept.IsErrorHappened())
		{
			this.ProcessFriendAPIError(GameServer.eResult.UNKNOWN_ERROR);
			return;
		}
		if (rDHFriendAccept.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.ProcessFriendAPIError(rDHFriendAccept.GetResult());
			return;
		}
		if (this.m_FriendTableListController.GetParentState() == CastleListManager.eState.eFriendApplication)
		{
			this.removeFriendCommon();
		}
		this.setFriendAccept();
		this.updateCell();
		this.updateArrow();
		this.m_TouchBlocker.SetActive(false);
		this.m_eState = FriendCastle.State.eMain;
	}

	private void KickFriendDecline()
	{
		GameServer.Friend.Decline(new GameServer.Callback(this.CallbackFriendDecline), this.getCurrentPlayerId(), GameServer.eRetry.None, null);
	}

	private void CallbackFriendDecline(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendDecline rDHFriendDecline = (RDHFriendDecline)rd;
		if (rDHFriendDecline.IsErrorHappened())
		{
			this.ProcessFriendAPIError(GameServer.eResult.UNKNOWN_ERROR);
			return;
		}
		if (rDHFriendDecline.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.ProcessFriendAPIError(rDHFriendDecline.GetResult());
			return;
		}
		if (this.m_FriendTableListController.GetParentState() == CastleListManager.eState.eFriendApplication)
		{
			this.removeFriendCommon();
		}
		this.setFriendNone();
		this.updateCell();
		this.updateArrow();
		this.m_TouchBlocker.SetActive(false);
		this.m_eState = FriendCastle.State.eMain;
	}

	/// <summary>
	/// Taps are ignored unless the balloon is fully closed. The index passed to SetWorldPosY is 2
	/// for normal and proposed, 3 for application, and stays 4 for accepted or any other display
	/// state.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		if (this.m_Balloon.GetWindowState() != CommonWindowController.eWindowState.eClose)
		{
			return;
		}
		this.m_Balloon.SetFriendData(this.getCurrentFriendShip());
		FriendTableCellController.eDispState dispState = this.m_ButtonArray[0].GetDispState();
		int index = 4;
		switch (dispState)
		{
		case FriendTableCellController.eDispState.eNormal:
			this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eOthersNoVisit);
			index = 2;
			break;
		case FriendTableCellController.eDispState.eProposed:
			this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eProposedNoVisit);
			index = 2;
			break;
		case FriendTableCellController.eDispState.eAccepted:
			if (UserDataManager.Instance.GetPlayerDataManager().IsFavoriteFriend(this.getCurrentPlayerId()))
			{
				this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTableFavoriteNoVisit);
			}
			else
			{
				this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTableNoVisit);
			}
			break;
		case FriendTableCellController.eDispState.eApplication:
			this.m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendAppricationNoVisit);
			index = 3;
			break;
		}
		this.m_Balloon.SetWorldPosY(go.transform.position.y, index);
		this.m_Balloon.Open();
		this.m_eState = FriendCastle.State.eBalloon;
	}

	/// <summary>
	/// The three friendship lookup failures share one message. Results not listed fall back to the
	/// result's own message string.
	/// </summary>
	private void ProcessFriendAPIError(GameServer.eResult result)
	{
		string text = string.Empty;
		switch (result)
		{
		case GameServer.eResult.INVALID_FRIENDSHIP_STATE:
		case GameServer.eResult.FRIENDSHIP_NOT_FOUND:
		case GameServer.eResult.FRIEND_NOT_FOUND:
			text = GameMessage.Get(GameMessage.eID.FriendCastle_Error_FriendShip);
			break;
		case GameServer.eResult.MAIL_NOT_FOUND:
			text = GameMessage.Get(GameMessage.eID.FriendCastle_Error_Mail);
			break;
		case GameServer.eResult.UNKNOWN_ERROR:
			text = GameMessage.Get(GameMessage.eID.FriendCastle_Error_Unknown);
			break;
		default:
			text = result.ToMessageString();
			break;
		}
		ConfirmWindowLight.DIALOG_ARG dIALOG_ARG = new ConfirmWindowLight.DIALOG_ARG();
		dIALOG_ARG.m_eType = ConfirmWindowLight.DialogType.eYes;
		dIALOG_ARG.m_strText = text;
		this.m_Dialog.Setup(dIALOG_ARG);
		this.m_Dialog.Open();
		this.m_eState = FriendCastle.State.eErrorDialog;
	}

	/// <summary>
	/// A long touch opens the detail only from eMain, so it cannot interrupt a balloon, dialog or
	/// request.
	/// </summary>
	private void OnLongTouchIcon(GameObject go)
	{
		if (this.m_eState != FriendCastle.State.eMain)
		{
			return;
		}
		this.commanderDetail();
	}

	/// <summary>
	/// The card is rebuilt from the friend's commander id, level and break count alone.
	/// </summary>
	private void commanderDetail()
	{
		CardData cardData = new CardData();
		RDHTypes.Friendship currentFriendShip = this.getCurrentFriendShip();
		cardData.SetParameterByLevel((CardParam.eID)currentFriendShip.commanderId, currentFriendShip.commanderLevel, currentFriendShip.commanderBreakCount);
		CommanderDetailController.Instance.UpdateData(cardData);
		CommanderDetailController.Instance.Disp();
		this.enableCastle(false);
		this.m_eState = FriendCastle.State.eCommanderDetail;
	}

	/// <summary>
	/// The index is read before removal. For example, with 4 entries and index 3 selected, 3 remain
	/// and 3 is kept, equal to the count. An index above the count is clamped to it, and index 0
	/// becomes -1.
	/// </summary>
	private void removeFriendCommon()
	{
		RDHTypes.Friendship currentFriendShip = this.getCurrentFriendShip();
		int selectedDataIndex = this.m_FriendTableListController.GetSelectedDataIndex();
		this.m_FriendTableListController.RemoveSelectFriend();
		GlobalData.GetInstance().RemoveFriendData(currentFriendShip);
		if (selectedDataIndex == 0)
		{
			selectedDataIndex = -1;
		}
		else
		{
			selectedDataIndex = ((selectedDataIndex <= this.m_FriendTableListController.GetFriendDispListCount()) ? selectedDataIndex : this.m_FriendTableListController.GetFriendDispListCount());
		}
		this.m_FriendTableListController.SetSelectedDataIndex(selectedDataIndex);
	}

	/// <summary>
	/// The global friend list gets the entry only if no entry with this player id exists, which
	/// avoids a duplicate. The display list always gets it, and the new last index is selected.
	/// </summary>
	private void addFriendCommon()
	{
		List<RDHTypes.Friendship> friendList = GlobalData.GetInstance().friendList;
		bool flag = GlobalData.GetInstance().SearchFriendData(this.getCurrentPlayerId()) != null;
		if (!flag)
		{
			friendList.Add(this.getCurrentFriendShip());
		}
		this.m_FriendTableListController.AddFriend(this.getCurrentFriendShip());
		int index = this.m_FriendTableListController.GetFriendDispListCount() - 1;
		this.m_FriendTableListController.SetSelectedDataIndex(index);
	}

	/// <summary>
	/// Writes 0 to the stored Friendship only. Unlike the other two setters, it leaves GlobalData
	/// untouched.
	/// </summary>
	private void setFriendNone()
	{
		RDHTypes.Friendship currentFriendShip = this.getCurrentFriendShip();
		currentFriendShip.state = 0;
	}

	/// <summary>
	/// Pairs GameServer.eFriendState.Proposing in GlobalData with the raw value 1 on the stored
	/// Friendship.
	/// </summary>
	private void setFriendProposing()
	{
		GlobalData.GetInstance().UpdateFriendState(this.getCurrentPlayerId(), GameServer.eFriendState.Proposing);
		RDHTypes.Friendship currentFriendShip = this.getCurrentFriendShip();
		currentFriendShip.state = 1;
	}

	/// <summary>
	/// Pairs GameServer.eFriendState.Accepted in GlobalData with the raw value 3 on the stored
	/// Friendship.
	/// </summary>
	private void setFriendAccept()
	{
		GlobalData.GetInstance().UpdateFriendState(this.getCurrentPlayerId(), GameServer.eFriendState.Accepted);
		RDHTypes.Friendship currentFriendShip = this.getCurrentFriendShip();
		currentFriendShip.state = 3;
	}
}
