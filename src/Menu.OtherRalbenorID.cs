/*
 * Links the local player to an external account, then either uploads the data or replaces local
 * data with the server's. It is driven by server callbacks and by UpdateMain polling the dialogs.
 * Begin picks the path: with no saved ralbenorID it logs in, saves the player and changes the
 * account kind; with a saved one it asks for confirmation and uploads the player before a return
 * to title. When the account already exists, a chain of requests rebuilds local data, each
 * callback starting the next: login, load, missions, search histories, decks and records. Results
 * and errors are shown in ErrorWindow, and GetAnswer reports eEnd or eReturnTitle once that dialog
 * is dismissed.
 */
using System;
using UnityEngine;

/// <summary>
/// Menu.OtherRalbenorID.
/// </summary>
public class OtherRalbenorIDController : MonoBehaviour {
	
	public enum eState
	{
		eIdle,
		eWaitRalbenorPI,
		eWaitPlayerChangeKind,				
		eWaitPlayerSave,
		eConfirmSendData,
		eWaitPlayerSaveForTransition,
		eEndSendData,
		eCommonError,						
		ePlayerAlreadyExists,
		eWaitPlayerLoad,
		eEndPlayerLoad,
		eEnd,
	};

	//戻り値
	public enum eAnswer
	{
		eNone,
		eEnd,
		eReturnTitle,
	}

	private eState m_State;
	private eAnswer m_Answer;

	public GameObject m_TouchBlocker;		//接続を伴うダイアログ(データ送信など)では画面タッチ不能に
	protected string m_ralbenorID;
	protected string m_accessToken;

	private const string COMMON_ERROR_TEXT = "通信エラーが発生しました。\nもう一度やり直してください。";

	//平常時(引数オーバーライド後)の処理
	public void Setup()
	{
		// Resets both the step and the answer, so an answer left from an earlier run is not
		// returned.
		m_State = eState.eIdle;
		m_Answer = eAnswer.eNone;
	}

	public void Begin()
	{
		SystemDataManager systemData = LocalSaveDataManager.Instance.GetSystemData();
		// An empty saved ralbenorID sends Begin down the login path; otherwise the upload
		// confirmation is shown.
		if (String.IsNullOrEmpty(systemData.ralbenorID))
		{
			ralbenorManager.Instance.login(this.CallbackRalbenorPI);
			this.m_TouchBlocker.SetActive(true);
			this.m_State = eState.eWaitRalbenorPI;
		}
		else
		{
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ConfirmWindow.Instance.SetSubTitle(GameMessage.Get(GameMessage.eID.Ralbenor_Confirm_Save_SubTitle));
			ConfirmWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.Ralbenor_Confirm_Save_Text));
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();
			this.m_TouchBlocker.SetActive(true);
			this.m_State = eState.eConfirmSendData;
		}
	}

	private void CallbackRalbenorPI()
	{
		string accessToken = ralbenorManager.Instance.getAccessToken();
		// An empty access token counts as a failed login and ends in the common error step.
		if (String.IsNullOrEmpty(accessToken))
		{
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.Ralbenor_Error));
			ErrorWindow.Instance.Open();
			this.m_TouchBlocker.SetActive(true);
			this.m_State = eState.eCommonError;
		}
		else
		{
			this.m_TouchBlocker.SetActive(true);
			Debug.Log("ブシモログイン済み");
			this.m_accessToken = accessToken;
			Debug.Log("accessToken received");
			this.m_ralbenorID = ralbenorManager.Instance.getUserId();
			Debug.Log("ralbenorID: " + this.m_ralbenorID);
			// ralbenorProcess stays true from here until the success branch of
			// CallbackPlayerChangeKind or endPlayerLoad clears it.
			SystemDataManager.Instance.ralbenorProcess = true;
			LoadingIndicater.Instance.Activate(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.KickPlayerSave();
			this.m_State = eState.eWaitPlayerSave;
		}
	}

	public void End()
	{
		this.m_State = eState.eIdle;
	}

	//平常時の処理
	public void UpdateMain()
	{
		// Steps that wait on server callbacks have no case below, because those callbacks move
		// m_State themselves.
		if (this.m_State == eState.eIdle)
		{
			return;
		}
		switch (this.m_State)
		{
			case eState.eCommonError:
			{
				if (ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				// Dismissal takes two phases: the button press closes the window and hides the
				// black board, and a later frame ends the step once GetWindowState reads 0.
				if ((int)ErrorWindow.Instance.GetWindowState() == 0)
				{
					this.m_TouchBlocker.SetActive(false);
					this.m_State = eState.eEnd;
					this.m_Answer = eAnswer.eEnd;
				}
				break;
			}
			case eState.eConfirmSendData:
			{
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				// Yes closes the dialog and uploads the player; No closes it and hides the black
				// board without uploading.
				if (answer == ConfirmWindow.eAnswer.eYes)
				{
					ConfirmWindow.Instance.Close();
					this.KickPlayerSaveForTransition();
					LoadingIndicater.Instance.Activate(true);
					this.m_State = eState.eWaitPlayerSaveForTransition;
				}
				else if (answer == ConfirmWindow.eAnswer.eNo)
				{
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				if ((int)ConfirmWindow.Instance.GetWindowState() == 0)
				{
					this.m_TouchBlocker.SetActive(false);
					this.m_State = eState.eEnd;
					this.m_Answer = eAnswer.eEnd;
				}
				break;
			}
			case eState.eEndSendData:
			// The upload-finished and load-finished steps both wait on the same dialog and end
			// with eReturnTitle.
			case eState.eEndPlayerLoad:
			{
				this.updateEndRalbenorDialog();
				break;
			}		
		}
	}

	//　外部参照関数群
	//---------------------------------------------
	//ユーザーの選択内容を取得する
	public eAnswer GetAnswer() {
		eAnswer ans = m_Answer;
		// Reading once resets the answer, so a second call returns eNone.
		m_Answer = eAnswer.eNone;//Prepareは正解の取得は一度しかできない。
		return ans;
	}
    
	private void KickPlayerChangeKind()
	{
		// Sends the ralbenorID and access token held by this object with eRetry.None, unlike the
		// two saves, which use DialogRetryAll.
		GameServer.Player.Change_Kind(new GameServer.Callback(this.CallbackPlayerChangeKind), this.m_ralbenorID, this.m_accessToken, GameServer.eRetry.None, null);
	}

	private void CallbackPlayerChangeKind(RDHBase rd)
	{
		RDHPlayerChange_Kind changeKind = (RDHPlayerChange_Kind) rd;
		if (rd.IsErrorHappened() == false)
		{
			if (changeKind.GetResult() == GameServer.eResult.SUCCESS)
			{
				// On success the ID and token are kept and written with SaveSystem. The registered
				// message reuses the eCommonError step, so dismissing it ends with eEnd.
				SystemDataManager.Instance.accessToken = this.m_accessToken;
				SystemDataManager.Instance.ralbenorID = this.m_ralbenorID;
				SystemDataManager.Instance.ralbenorProcess = false;
				LocalSaveDataManager.Instance.SaveSystem();
				LoadingIndicater.Instance.Deactivate();
				ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.Ralbenor_Regist));
				ErrorWindow.Instance.Open();
				this.m_State = eState.eCommonError;
				return;
			}
			if (changeKind.GetResult() == GameServer.eResult.PLAYER_ALREADY_EXISTS)
			{
				// The account already exists on the server, so the ID and token are kept in memory
				// and KickPlayerLogin starts loading the server's player data.
				SystemDataManager.Instance.ralbenorID = this.m_ralbenorID;
				SystemDataManager.Instance.accessToken = this.m_accessToken;
				this.KickPlayerLogin();
				return;
			}
		}
		// Any error, or any result other than the two above, falls through here: the ID and token
		// are cleared and LocalSaveDataManager.Save runs before the common error text is shown.
		LoadingIndicater.Instance.Deactivate();
		SystemDataManager.Instance.accessToken = null;
		SystemDataManager.Instance.ralbenorID = null;
		LocalSaveDataManager.Instance.Save();
		ErrorWindow.Instance.SetText(COMMON_ERROR_TEXT);
		ErrorWindow.Instance.Open();
		this.m_State = eState.eCommonError;
	}

	private void KickPlayerSave()
	{
		// Exports the current user data as JSON and uploads it; this save runs before the account
		// kind change.
		string json = UserDataManager.Instance.ExportJson(false);
		GameServer.Player.Save(new GameServer.Callback(this.CallbackPlayerSave), json, GameServer.eRetry.DialogRetryAll, null);
	}

	private void CallbackPlayerSave(RDHBase rd)
	{
		RDHPlayerSave playerSave = (RDHPlayerSave) rd;
		// A transport error or any non-SUCCESS result counts as failure; only a successful save
		// goes on to the kind change.
		if (rd.IsErrorHappened() || playerSave.GetResult() != GameServer.eResult.SUCCESS)
		{
			LoadingIndicater.Instance.Deactivate();
			SystemDataManager.Instance.accessToken = null;
			SystemDataManager.Instance.ralbenorID = null;
			LocalSaveDataManager.Instance.Save();
			ErrorWindow.Instance.SetText(COMMON_ERROR_TEXT);
			ErrorWindow.Instance.Open();
			this.m_State = eState.eCommonError;
		}
		else
		{
			this.KickPlayerChangeKind();
			this.m_State = eState.eWaitPlayerChangeKind;
		}
	}

	private void KickPlayerSaveForTransition()
	{
		string json = UserDataManager.Instance.ExportJson(false);
		GameServer.Player.Save(new GameServer.Callback(this.CallbackPlayerSaveForTransition), json, GameServer.eRetry.DialogRetryAll, null);
	}

	private void CallbackPlayerSaveForTransition(RDHBase rd)
	{
		// The response is not checked: the return-to-title message is shown and eEndSendData waits
		// for it to be dismissed.
		LoadingIndicater.Instance.Deactivate();
		ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.Ralbenor_Save_ReturnTitle));
		ErrorWindow.Instance.Open();
		this.m_State = eState.eEndSendData;
	}

	private void KickPlayerLogin()
	{
		GameServer.Player.LoginParam loginParam = new GameServer.Player.LoginParam();
		// The login uses the ID and token that CallbackPlayerChangeKind just stored on
		// SystemDataManager, not the fields of this object.
		loginParam.uuid = SystemDataManager.Instance.uuid;
		loginParam.ralbenorId = SystemDataManager.Instance.ralbenorID;
		loginParam.accessToken = SystemDataManager.Instance.accessToken;
		loginParam.pushRegistrationId = SystemDataManager.Instance.pushRegistrationId;
		GameServer.Player.Login(new GameServer.Callback(this.CallbackPlayerLogin), loginParam, GameServer.eRetry.None);
	}

	private void CallbackPlayerLogin(RDHBase rd)
	{
		// Each step from login onward stops on any error and returns to the title, where the
		// unfinished transfer starts again.
		if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.openReloadError();
			return;
		}
		RDHPlayerLogin login = (RDHPlayerLogin) rd;
		// The player ID is persisted and the session ID is stored in BBwww before KickPlayerLoad
		// sends the next request.
		SystemDataManager.Instance.playerID = login.playerId;
		LocalSaveDataManager.Instance.SaveSystem();
		GlobalData.GetInstance().playerLogin = login;
		BBwww.Instance.sessionID = login.sessionId;
		this.KickPlayerLoad();
	}

	private void KickPlayerLoad()
	{
		GameServer.Player.Load(new GameServer.Callback(this.CallbackPlayerLoad), GameServer.eRetry.None, null);
	}

	private void CallbackPlayerLoad(RDHBase rd)
	{
		if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.openReloadError();
			return;
		}
		// Order matters: existing castle objects and the local user file are removed and
		// UserDataManager is recreated before ImportJson fills it with the server's data.
		CastleMainManager.Instance.GetObjectManager().DestroyAll();
		LocalSaveDataManager.Instance.DeleteUserFile();
		UserDataManager.Create();
		BattleEntryInfo.Clear(false);
		RDHPlayerLoad load = (RDHPlayerLoad) rd;
		UserDataManager.Instance.ImportJson(load.data);
		this.KickMissionGetList();
	}

	private void KickMissionGetList()
	{
		GameServer.Mission.Getlist(new GameServer.Callback(this.CallbackMissionGetList), 0, 0, GameServer.eRetry.None, null);
	}

	private void CallbackMissionGetList(RDHBase rd)
	{
		if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.openReloadError();
			return;
		}
		// The mission list corrects the mission, building lock and background state of the data
		// just imported.
		UserDataManager.Instance.GetMissionManager().CorrectSuccessState((RDHMissionGetlist) rd);
		UserDataManager.Instance.GetBuildingLockManager().CorrectMissionClear((RDHMissionGetlist) rd);
		UserDataManager.Instance.GetBGManager().CorrectMissionClear((RDHMissionGetlist) rd);
		this.KickSearchGetList();
	}

	private void KickSearchGetList()
	{
		GameServer.Search.Get_Histories(new GameServer.Callback(this.CallbackSearchGetHistories), GameServer.eRetry.None, null);
	}

	private void CallbackSearchGetHistories(RDHBase rd)
	{
		if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.openReloadError();
			return;
		}
		UserDataManager.Instance.GetSearchManager().CorrectSuccessState((RDHSearchGet_Histories) rd);
		UserDataManager.Instance.GetBuildingLockManager().CorrectSearchClear((RDHSearchGet_Histories) rd);
		UserDataManager.Instance.GetBGManager().CorrectSearchClear((RDHSearchGet_Histories) rd);
		// After the corrections the search data list is rebuilt and the added flag is reset.
		UserDataManager.Instance.GetSearchManager().CreateSearchDataList();
		UserDataManager.Instance.GetSearchManager().ResetAddedSearchFlg();
		this.KickGetDeck();
	}

	private void KickGetDeck()
	{
		GameServer.Commander.Getdeck(new GameServer.Callback(this.CallbackGetDeck), GameServer.eRetry.None, null);
	}

	private void CallbackGetDeck(RDHBase rd)
	{
		if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.openReloadError();
			return;
		}
		RDHCommanderGetdeck getDeck = (RDHCommanderGetdeck) rd;
		PlayerDataManager playerData = UserDataManager.Instance.GetPlayerDataManager();
		// Both arrays are rebuilt with one entry per server deck, each holding GetDeckCardNum
		// slots; for example, 3 decks of 5 cards give two 3-by-5 jagged arrays.
		playerData.unitDataArray = new CardData[getDeck.decks.Length][];
		playerData.playerDataUnitDataArray = new CardDataStructure[getDeck.decks.Length][];
		for (int deckIndex = 0; deckIndex < getDeck.decks.Length; deckIndex++)
		{
			RDHTypes.Deck deck = getDeck.decks[deckIndex];
			CardData[] cards = new CardData[GlobalData.GetInstance().GetDeckCardNum()];
			CardDataStructure[] cardStructures = new CardDataStructure[GlobalData.GetInstance().GetDeckCardNum()];
			if (deck != null)
			{
				for (int cardIndex = 0; cardIndex < deck.manageIds.Length; cardIndex++)
				{
					CardData card = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(deck.manageIds[cardIndex]);
					// A manage ID with no matching card gets an empty CardData, so listed slots
					// are never null; slots past deck.manageIds.Length stay null.
					if (card != null)
					{
						cards[cardIndex] = card;
						cardStructures[cardIndex] = cards[cardIndex].m_dataRaw;
					}
					else
					{
						cards[cardIndex] = new CardData();
						cardStructures[cardIndex] = cards[cardIndex].m_dataRaw;
					}
				}
			}
			else
			{
				// A null deck gets an empty card in every slot.
				for (int cardIndex = 0; cardIndex < GlobalData.GetInstance().GetDeckCardNum(); cardIndex++)
				{
					cards[cardIndex] = new CardData();
					cardStructures[cardIndex] = cards[cardIndex].m_dataRaw;
				}
			}
			playerData.unitDataArray[deckIndex] = cards;
			playerData.playerDataUnitDataArray[deckIndex] = cardStructures;
		}
		this.KickGetRecords();
	}

	private void KickGetRecords()
	{
		GameServer.Location.GetrecordsParam recordsParam = new GameServer.Location.GetrecordsParam();
		recordsParam.playerId = GlobalData.GetInstance().playerLogin.playerId;
		GameServer.Location.Getrecords(new GameServer.Callback(this.callbackGetRecords), recordsParam, GameServer.eRetry.None);
	}

	private void callbackGetRecords(RDHBase rd)
	{
		if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.openReloadError();
			return;
		}
		RDHLocationGetrecords getRecords = (RDHLocationGetrecords) rd;
		int[][] records = getRecords.records;
		LocationSaveManager locationManager = UserDataManager.Instance.GetLocationManager();
		// The area list is cleared and rebuilt from the first value of each record; records whose
		// ID AreaParam.Get returns null for are skipped.
		locationManager.ClearLocationAreaIDList();
		foreach (int[] record in records)
		{
			AreaParam.Element area = AreaParam.Get((AreaParam.eID)record[0]);
			if (area != null)
			{
				locationManager.AddAreaID(area.m_iArea, false);
			}
		}
		this.endPlayerLoad();
	}

	/// <summary>
	/// Polling alternative to UpdateMain for the two dialog steps. It returns true on the frame the
	/// dialog finishes; GetAnswer then holds eEnd after the registration or error dialog and
	/// eReturnTitle after the load dialog.
	/// </summary>
	public bool CheckRalbenorSuccess()
	{
		switch (this.m_State)
		{
			case eState.eCommonError:
			{
				if (this.updateEndRalbenorRegist())
				{
					return true;
				}
				break;
			}
			case eState.eEndPlayerLoad:
			{
				if (this.updateEndRalbenorDialog())
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	private bool updateEndRalbenorRegist()
	{
		if (ErrorWindow.Instance.IsPushButton())
		{
			Debug.Log("ErrorWindow Close");
			ErrorWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
		}
		if ((int)ErrorWindow.Instance.GetWindowState() == 0)
		{
			Debug.Log("ErrorWindow Close End");
			this.m_TouchBlocker.SetActive(false);
			this.m_State = eState.eEnd;
			this.m_Answer = eAnswer.eEnd;
			return true;
		}
		return false;
	}

	private bool updateEndRalbenorDialog()
	{
		if (ErrorWindow.Instance.IsPushButton())
		{
			ErrorWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
		}
		// Besides the window, this also waits for the black board to be fully hidden before
		// setting eReturnTitle.
		if ((int)ErrorWindow.Instance.GetWindowState() == 0 && CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eHide)
		{
			this.m_TouchBlocker.SetActive(false);
			this.m_State = eState.eEnd;
			this.m_Answer = eAnswer.eReturnTitle;
			return true;
		}
		return false;
	}

	private void endPlayerLoad()
	{
		// Both the user data and the system data are written before the final message, and
		// dataTransfer is set; the eEndPlayerLoad step then waits for the message to be dismissed.
		SystemDataManager.Instance.ralbenorProcess = false;
		LocalSaveDataManager.Instance.Save();
		LocalSaveDataManager.Instance.SaveSystem();
		LoadingIndicater.Instance.Deactivate();
		ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.Ralbenor_Convert_ReturnTitle));
		ErrorWindow.Instance.Open();
		GlobalData.GetInstance().dataTransfer = true;
		this.m_State = eState.eEndPlayerLoad;
	}

	private void openReloadError()
	{
		LoadingIndicater.Instance.Deactivate();
		ErrorWindow.Instance.SetText(COMMON_ERROR_TEXT);
		ErrorWindow.Instance.Open();
		// Failures after login use eEndPlayerLoad rather than eCommonError, so dismissing the
		// error ends with eReturnTitle instead of eEnd.
		this.m_State = eState.eEndPlayerLoad;
	}
}
