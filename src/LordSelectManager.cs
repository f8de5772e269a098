/*
 * Runs the screen where the player picks which commander card leads the selected castle.
 * UpdateMain is a state machine that reacts to answers from shared windows: sort picker, detail
 * window, confirm dialogs, the gem window and the shop. NGUI touch callbacks let the player tap or
 * drag a list card onto the lord slot. Setup must run first. Picking a card only changes
 * m_UnitFilled and m_LordList; the castle and player data change only after the confirmed town
 * save succeeds. m_MoveState and m_State tell outside code when the screen is finished or may
 * return to title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameServer;


public class LordSelectManager : MonoBehaviour
{
	/// <summary>
	/// Steps of the UpdateMain state machine. eLordMain is the only state in which the touch
	/// handlers and the sort and decide buttons act.
	/// </summary>
	private enum eState
	{
		eLordMain = 0,
		eCommanderDetail,
		eWaitConfirmForUpdateLord,		// 城主編成変更時の城保存の正否待ち
		eWaitTownSaveForUpdateLord,

		/// <summary>
		/// The states from here to eCardLimitOver form the flow for buying extra commander capacity
		/// with gems. When ryo is short, it detours through the shop and then returns to
		/// eConfirmLimitInclease.
		/// </summary>
		eConfirmLimitInclease,
		eWaitLimitInclease,
		eShortRyo,
		eConfirmAdult,
		eWaitLoadAnimForRyoShop,
		eWaitShopGetList,
		eRyoShop,					// 宝玉課金画面

		eWaitLoadAnimCloseForRyoShopReturn,
		eWaitLoadAnimOpenForRyoShopReturn,
		eCardLimitOver,
	}
	
	private eState m_State;
	private eState m_OldState;
	private eState m_NextState;
	
	/// <summary>
	/// Root of the edit UI. It is hidden while the commander detail screen or the shop covers the
	/// screen, and shown again when they close.
	/// </summary>
	public GameObject m_EditObject;
	
	public GameObject m_LordObject;
	
	public LordDispController m_LordDisp;
	public UIButton m_ButtonDecide;
	
	public GameObject m_IconListObject;
	public UIDraggablePanel m_IconListPanel;
	public UnitEditListController m_IconList;
	
	public UnitEditSortSelectController m_SortSelect;
	
	public UnitEditDetailWindowController m_DetailWindow;
	
	public UILabel m_LabelSortType;
	public ListArrowController m_ArrowController;
	
	public CastleBottomTextController m_Terop;
	
	public GameObject m_DragIconPrefab;
	private GameObject m_DragIcon;
	
	/// <summary>
	/// Card chosen as lord. Setup loads it from the selected castle; taps or drops replace it. The
	/// Decide button is enabled only while it is non-null.
	/// </summary>
	private CardData m_UnitFilled;
	/// <summary>
	/// Card under the current press, read in OnPressListButton. A drag uses it and a release drops
	/// it; a long touch clears it.
	/// </summary>
	private CardData m_DraggingUnitData;
	/// <summary>
	/// Card shown in the detail window. The favorite toggle and the commander detail screen act on
	/// it.
	/// </summary>
	private CardData m_SelectedCardData;
	
	private GameObject m_PressedObject;
	/// <summary>
	/// Press position in UI units, measured from the screen center, so adding the scaled drag delta
	/// gives the drag icon's local position.
	/// </summary>
	private Vector3 m_DragStartedPos = new Vector3();
	private bool m_bDragStarted;
	
	/// <summary>
	/// True from a press until a drag, long touch or handled release. It tells a plain tap apart
	/// from the other gestures.
	/// </summary>
	private bool m_bClickEnabled;
	
	/// <summary>
	/// Half the screen size in UI units. For example, a 960x640 screen with a pixel adjustment of 1
	/// gives (480, 320).
	/// </summary>
	private Vector3 m_ScreenCenter;
	
	/// <summary>
	/// -1 while the screen is active. It becomes 100 once the screen asks to leave (return, close,
	/// or a successful save), and is read through GetMoveState.
	/// </summary>
	private int m_MoveState;
	
	/// <summary>
	/// Lord card of every castle, in castle order. The icon list uses it to mark cards already
	/// serving as lords.
	/// </summary>
	private List<CardData> m_LordList = new List<CardData>();
	
	private UnitEditListController.eSortState m_SortState;
	//入力受付用Blocker
	public Collider m_TouchBlocker;
	
	
	public static LordSelectManager mInstance = null;
	public static LordSelectManager Instance{get{return mInstance;}}
	void Awake()
	{
		// Last instance to wake becomes the static instance. DestructForReturnTitle clears it
		// again.
		mInstance = this;
	}
	
	public void Setup()
	{
		m_UnitFilled = null;
		// Screen size is scaled to UI units, then halved to get the center used as the origin for
		// drag positions.
		m_ScreenCenter = new Vector3((float)Screen.width, (float)Screen.height, 0f);
		m_ScreenCenter *=  UIRoot.GetPixelSizeAdjustment(gameObject) / 2;
		
		m_IconList.SetUp(m_SortState);
		
		// Scroll arrows appear only when the list holds more than 20 cards; at 20 or fewer they
		// stay hidden.
		if( 20 < m_IconList.GetCardDataArray().Length )
			m_ArrowController.Disp();
		else
			m_ArrowController.Hide();
		
		
		// The current lord is the card whose management ID matches the selected castle's
		// loadManageID.
		m_UnitFilled = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(
			UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID);
		CreateLordList();
		
		// Passing the lords array lets the icon list mark cards that already lead a castle.
		m_IconList.SetLordCardArray(m_LordList.ToArray());
		m_IconList.UpdateSelectedDisp();
		
		m_LordDisp.Setup();
		m_LordDisp.UpdateData(m_UnitFilled);
		
		m_Terop.UpdateText(clsCastleManage.eState.LordSelect);
		
		m_MoveState = -1;
		if( LoadAnimManager.Instance.IsEndFadeIn() ) LoadAnimManager.Instance.FadeOut();
		
		// In the tutorial, sorting is forced to rarity, and only the first icon button is left
		// active.
		if(TutorialMainManager.Instance != null)
		{
			// チュートリアルは強制ソートで見映えを良くする
			m_SortState = UnitEditListController.eSortState.eRarity;
			m_SortSelect.SetSortState(m_SortState);
			m_IconList.Sort(m_SortState);
			m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
			
			m_IconList.UpdateSelectedDisp();
			
			for(int i = 1; i < m_IconList.m_ButtonIconArray.Length; i ++)
			{
				m_IconList.m_ButtonIconArray[i].gameObject.SetActive(false);
			}
		}
		else
		{
			// Outside the tutorial, every entry of m_ButtonIconArray is deactivated, including
			// index 0, and the saved sort state is reapplied.
			for(int i = 0; i < m_IconList.m_ButtonIconArray.Length; i ++)
			{
				m_IconList.m_ButtonIconArray[i].gameObject.SetActive(false);
			}
			m_SortSelect.SetSortState(m_SortState);
			m_IconList.Sort(m_SortState);
			m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
			
			m_IconList.UpdateSelectedDisp();
		}
	}
	
	/// <summary>
	/// Rebuilds m_LordList with one entry per castle: the card whose management ID is that castle's
	/// loadManageID.
	/// </summary>
	private void CreateLordList()
	{
		m_LordList.Clear();
		
		for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); ++i )
		{
			CastleDataManager castle = UserDataManager.Instance.GetCastleDataManager(i);
			
			CardData card = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(castle.loadManageID);
			
			m_LordList.Add(card);
		}
		
	}
	
	/// <summary>
	/// Advances the state machine by one step from the current answers of the shared windows. Most
	/// states only poll and move on once a window reports an answer or a fade ends.
	/// </summary>
	public void UpdateMain()
	{
		switch(m_State)	
		{	
		case eState.eLordMain:
			
			// Cancelling the sort picker keeps the old order. Deciding applies the new sort,
			// updates the label and refreshes the selected marks.
			if(m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
			{
				UnitEditSortSelectController.eAnswer answer = m_SortSelect.GetAnswor();
				
				if(answer == UnitEditSortSelectController.eAnswer.eClose)
				{
					CommonBlackBoardController.Instance.Hide();
					
					m_SortSelect.Close();
				}
				else if(answer == UnitEditSortSelectController.eAnswer.eDecide)
				{
					m_SortState = m_SortSelect.GetSelectedSortState();
					m_IconList.Sort(m_SortState);
					m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
					
					m_SortSelect.Close();
					
					CommonBlackBoardController.Instance.Hide();
					
					m_IconList.UpdateSelectedDisp();
				}
			}
			
			if(m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
			{
				
				switch(m_DetailWindow.GetAnswer())
				{
				// お気に入り
				case UnitEditDetailWindowController.eAnswer.eFavorite:
					// Favorite flips on the card object itself, so the detail window and icon list
					// are redrawn to show it.
					m_SelectedCardData.isFavorite = !m_SelectedCardData.isFavorite;
					m_DetailWindow.UpdateData(m_SelectedCardData);
					m_IconList.UpdateCard();
					break;
				// 詳細画面
				case UnitEditDetailWindowController.eAnswer.eDetail:
					// Detail: the edit UI is hidden and the black board removed at once, because
					// the full commander screen takes over until its Back answer.
					m_OldState = m_State;
					m_EditObject.SetActive(false);
					CommonBlackBoardController.Instance.HideImidiate();
					
					CommanderDetailController.Instance.UpdateData(m_SelectedCardData);
					CommanderDetailController.Instance.Disp();
					m_State = eState.eCommanderDetail;
					
					break;
				// キャンセル
				case UnitEditDetailWindowController.eAnswer.eBack:
					CommonBlackBoardController.Instance.Hide();
					m_DetailWindow.Close();
					break;
				}
			}
			// isEnabled is written only when it differs, so the Decide button follows whether a
			// lord is chosen.
			if(m_ButtonDecide.isEnabled != (m_UnitFilled != null)) m_ButtonDecide.isEnabled = (m_UnitFilled != null);
			
			break;
		
		case eState.eCommanderDetail:
			
			CommanderDetailController.eAnswer answerCmn = CommanderDetailController.Instance.GetAnswer();
			// Back from the commander screen restores the black board at once, since the detail
			// window is still open under it.
			if(answerCmn == CommanderDetailController.eAnswer.eBack)
			{
				m_State = eState.eLordMain;
				CommonBlackBoardController.Instance.DispImidiate();
				
				CommanderDetailController.Instance.Hide();
				
				m_EditObject.SetActive(true);
			}
			break;
		
		case eState.eWaitConfirmForUpdateLord:
			ConfirmWindow.eAnswer answerDecide = ConfirmWindow.Instance.GetAnswer();
			switch(answerDecide)
			{
			// Yes starts the town save and waits in eWaitTownSaveForUpdateLord with the loading
			// indicator on. CallbackTownSaveForUpdateLord is the only code that leaves that state.
			case ConfirmWindow.eAnswer.eYes:
				ConfirmWindow.Instance.Close();
				KickTownSaveForUpdateLord();
				
				LoadingIndicater.Instance.Activate(true);
				CommonBlackBoardController.Instance.Hide();
				
				m_State = eState.eWaitTownSaveForUpdateLord;
				
				if(TutorialMainManager.Instance != null)TutorialMainManager.Instance.gotoNextState();				// チュートリアルの進行
				break;
			
			// No drops the save, but the locally chosen m_UnitFilled stays, and touches are
			// unblocked again.
			case ConfirmWindow.eAnswer.eNo:
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_State = eState.eLordMain;
				m_TouchBlocker.enabled = false;
				break;
			}
			break;
		
		// Waits only; the town save callback moves the state on.
		case eState.eWaitTownSaveForUpdateLord:
			
			break;
		
		case eState.eConfirmLimitInclease:
			UseGemConfirmWindow.eAnswerState gemAnswer = UseGemConfirmWindow.Instance.GetAnswerState();
			
			if(gemAnswer == UseGemConfirmWindow.eAnswerState.eClose)
			{
				// 武将編集画面トップに戻る
				CommonBlackBoardController.Instance.Hide();
				
				UseGemConfirmWindow.Instance.Close();
				m_State = eState.eLordMain;
			}
			else if(gemAnswer == UseGemConfirmWindow.eAnswerState.eYes)
			{
				// Touches stay blocked through the request or the shop detour. Every exit back to
				// eLordMain turns the blocker off again.
				m_TouchBlocker.enabled = true;
				
				UseGemConfirmWindow.Instance.Close();
				// When ryo is below the capacity cost, no request is sent; the player is offered
				// the shop instead.
				if(UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCommanderExtraCost())
				{
					ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
					ConfirmWindow.Instance.SetSubTitle("宝玉不足");
					ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
					ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
					ConfirmWindow.Instance.Open();
					m_State = eState.eShortRyo;
					return;
				}
				
				LoadingIndicater.Instance.Activate(true);
				Player.Increase_Commander_Capacity(
					delegate(RDHBase rd)
					{
						LoadingIndicater.Instance.Deactivate();
						
						// On a request error, nothing is updated and the screen returns to main.
						if(rd.IsErrorHappened())
						{
							m_TouchBlocker.enabled = false;
							CommonBlackBoardController.Instance.Hide();
							m_State = eState.eLordMain;
							return;
						}
						
						RDHPlayerIncrease_Commander_Capacity result = (RDHPlayerIncrease_Commander_Capacity)rd;
						
						eResult eRes = (eResult)result.resultCode;
						
						// commanderExtra is stored from the reply whatever the result code is.
						// Capacity, ryo and the rebuilt card list change only on SUCCESS.
						GlobalData.GetInstance().UpdateCommanderExtra(result.commanderExtra);
						
						if(eRes == eResult.SUCCESS)
						{
							RDHTypes.Player tmpPlayer = GlobalData.GetInstance().playerGet;
							tmpPlayer.extraCommanderCapacity = result.extraCommanderCapacity;
							GlobalData.GetInstance().playerGet = tmpPlayer;
							// Ryo is the sum of both balances, e.g. 30 limited plus 70 unlimited
							// gives 100.
							UserDataManager.Instance.GetPlayerDataManager().ryo = result.limitedRyo + result.unlimitedRyo;
							
							
							// Card list is rebuilt, re-looped, re-sorted and redrawn so the larger
							// capacity shows at once.
							m_IconList.CreateCardList();
							m_IconList.SetupRoop();
							m_IconList.Sort(m_SortState);
							m_IconList.UpdateCard();
						}
						
						m_TouchBlocker.enabled = false;
						
						CommonBlackBoardController.Instance.Hide();
						m_State = eState.eLordMain;
						
					},
				GameServer.eRetry.DialogCancel, null);
				
				// Waits here while the request is in flight; the callback above returns to
				// eLordMain.
				m_State = eState.eWaitLimitInclease;
			}
			
			
			break;
			
		case eState.eShortRyo:
			ConfirmWindow.eAnswer ConfAnswerRyo = ConfirmWindow.Instance.GetAnswer();
			if(ConfAnswerRyo == ConfirmWindow.eAnswer.eYes)
			{
				// Players already marked adult go straight to the shop fade; others must first
				// answer the charge confirmation window.
				if( SystemDataManager.Instance.adult )
				{
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					LoadAnimManager.Instance.FadeIn();
					m_State = eState.eWaitLoadAnimForRyoShop;
				}
				else
				{
					ConfirmWindow.Instance.Close();
					ChargeConfirmWindow.Instance.Open();
					m_State = eState.eConfirmAdult;
				}
			}
			else if(ConfAnswerRyo == ConfirmWindow.eAnswer.eNo)
			{
				CommonBlackBoardController.Instance.Hide();
				ConfirmWindow.Instance.Close();
			}
			
			// A No answer closes the window without setting a state, so this check is what returns
			// the screen to main and unblocks touches.
			if(ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_State = eState.eLordMain;
				m_TouchBlocker.enabled = false;
			}
			break;
		case eState.eConfirmAdult:
			ChargeConfirmWindow.eAnswerState AdultAnswer = ChargeConfirmWindow.Instance.GetAnswerState();
			if(AdultAnswer == ChargeConfirmWindow.eAnswerState.eYes)
			{
				// Adult flag is set and saved locally only if its box was checked, so unchecked
				// players are asked again next time.
				if( ChargeConfirmWindow.Instance.IsCheckedAdult() ){
					SystemDataManager.Instance.adult = true;
					// 年齢チェックフラグをローカルに保存する
					LocalSaveDataManager.Instance.Save( SaveDataBaseClass.eSaveType.eEveryClick );
				}
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				LoadAnimManager.Instance.FadeIn();
				m_State = eState.eWaitLoadAnimForRyoShop;
			}
			else if(AdultAnswer == ChargeConfirmWindow.eAnswerState.eClose || AdultAnswer == ChargeConfirmWindow.eAnswerState.eNo)
			{
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			
			// Close or No leaves the state through this closed-window check, like in eShortRyo.
			if(ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_TouchBlocker.enabled = false;
				m_State = eState.eLordMain;
			}
			break;
			
		case eState.eWaitLoadAnimForRyoShop:
			// Once the screen has faded to black, the edit UI is hidden and the shop list is
			// requested.
			if(LoadAnimManager.Instance.IsEndFadeIn())
			{
				m_EditObject.SetActive(false);
				CommonChargeMenu.Instance.KickShopGetList();
				m_State = eState.eWaitShopGetList;
			}
			break;
		
		case eState.eWaitShopGetList:
			CommonChargeMenu.eAnswerState answerCharge = CommonChargeMenu.Instance.GetAnswerState();
			
			// Ready sets up and opens the shop. Error skips the shop and goes straight to the
			// return fade.
			if(answerCharge == CommonChargeMenu.eAnswerState.eReady)
			{
				CommonChargeMenu.Instance.Setup();
				CommonChargeMenu.Instance.Open();
			}
			else if(answerCharge == CommonChargeMenu.eAnswerState.eError)
			{
				m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
			}
			
			// Once the shop window is open, the fade is lifted and the shop runs until it reports
			// Back.
			if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
			{
				LoadAnimManager.Instance.FadeOut();
				m_State = eState.eRyoShop;
			}
			break;
		
		case eState.eRyoShop:
			CommonChargeMenu.eAnswerState chargeAnswer = CommonChargeMenu.Instance.GetAnswerState();
			
			if(chargeAnswer == CommonChargeMenu.eAnswerState.eBack)
			{
				LoadAnimManager.Instance.FadeIn();
				m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
			}
			break;
		
		case eState.eWaitLoadAnimCloseForRyoShopReturn:
			if(LoadAnimManager.Instance.IsEndFadeIn())
			{
				// Return path, after the fade-in: close the shop if it is open. Only once it
				// reports closed are the fade lifted and the edit UI shown.
				if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
					CommonChargeMenu.Instance.Close();
				
				if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					LoadAnimManager.Instance.FadeOut();
					m_EditObject.SetActive(true);
					m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;
				}
			}
			break;
		
		case eState.eWaitLoadAnimOpenForRyoShopReturn:
			// After the fade-out, the gem confirmation reopens, so the player can retry the
			// capacity purchase with the new balance.
			if(LoadAnimManager.Instance.IsEndFadeOut())
			{
				m_TouchBlocker.enabled = false;
				UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCardLimitInclease);
				UseGemConfirmWindow.Instance.Open();
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
				m_State = eState.eConfirmLimitInclease;
			}
			break;
		case eState.eCardLimitOver:
			// Error window for the capacity limit. Any button press closes it and returns to main.
			if(ErrorWindow.Instance.IsPushButton())
			{
				m_State = eState.eLordMain;
				m_TouchBlocker.enabled = false;
				CommonBlackBoardController.Instance.Hide();
				ErrorWindow.Instance.Close();
			}
			break;
		}
	}
	
	// 城データの保存
	private void KickTownSaveForUpdateLord()
	{
		// Builds the town save request. It keeps the castle's name and exported grid data and
		// changes only the commander to m_UnitFilled, which must be non-null.
		GameServer.Town.SaveParam param = new GameServer.Town.SaveParam();
		
		// 城データサーバー登録用の拠点IDはここで取得
		CastleDataManager castleData = UserDataManager.Instance.GetSelectedCastleDataManager();
		
		param.name		= castleData.name;								// 名前は変えてないので変更前のもの
		// Town codes sent are selectedTownID plus one; e.g. a selectedTownID of 0 is sent as 1.
		param.townCd	= UserDataManager.Instance.GetPlayerDataManager().selectedTownID + 1;		// 選択拠点IDは、本当なら選択拠点IDは要らない・・・
		string exportedStr = castleData.ExportBinary();
		param.gridData	= exportedStr;	// マップデータは変えてないので変更前のもの
		
		param.selectedTownCd	= UserDataManager.Instance.GetPlayerDataManager().selectedTownID + 1;
		param.playersCommanderId		= m_UnitFilled.managementID;
		
		if(TutorialMainManager.Instance == null)
		{
			// Outside the tutorial, a failed save offers a cancel option; the tutorial uses the
			// retry dialog so it cannot be skipped.
			GameServer.Town.Save(CallbackTownSaveForUpdateLord, param, GameServer.eRetry.DialogCancel );
		}
		else
		{
			GameServer.Town.Save(CallbackTownSaveForUpdateLord, param, GameServer.eRetry.DialogRetry );
		}
		
		return;
	}
	
	/// <summary>
	/// Finishes a lord change. The castle's loadManageID and the player's selectedCommanderID take
	/// the new lord only after a successful save. Then it fades out, sets m_MoveState to 100 and
	/// saves local data.
	/// </summary>
	private void CallbackTownSaveForUpdateLord(RDHBase rd)
	{
		RDHTownSave townSave = (RDHTownSave)rd;
		
		// Either kind of failure returns to main, and the castle data keeps the old lord.
		if(townSave.IsErrorHappened())
		{
			m_TouchBlocker.enabled = false;
			m_State = eState.eLordMain;
			return;
		}
		
		eResult result = (eResult)townSave.GetResult();
		if(result != eResult.SUCCESS) 
		{
			LoadingIndicater.Instance.Deactivate();
			m_TouchBlocker.enabled = false;
			m_State = eState.eLordMain;
			return;
		}
		
		UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID = m_UnitFilled.managementID;
		UserDataManager.Instance.GetPlayerDataManager().selectedCommanderID = m_UnitFilled.managementID;
		
		LoadingIndicater.Instance.Deactivate();
		
		LoadAnimManager.Instance.FadeIn();
		
		m_TouchBlocker.enabled = false;
		
		m_State = eState.eLordMain;
		
		m_MoveState = 100;
		
		LocalSaveDataManager.Instance.Save(SaveDataBaseClass.eSaveType.eEveryClick);
	}
	
	/// <summary>
	/// Reactivates the list and lord objects, clears the icon list and the chosen lord, and resets
	/// m_MoveState to -1.
	/// </summary>
	public void Delete()
	{
		m_LordObject.SetActive(true);
		m_IconListObject.SetActive(true);
		m_IconListPanel.gameObject.SetActive(true);
		
		m_IconList.Delete();
		
		m_UnitFilled = null;
		
		m_LordDisp.UpdateData(null);
		
		m_MoveState = -1;
	}
	
	/// <summary>
	/// Swaps the chosen lord inside m_LordList. The old lord's first entry is removed and the new
	/// card appended, so the icon list marks the new card as a lord.
	/// </summary>
	private void AddUnitData(CardData data)
	{
		m_LordList.Remove(m_UnitFilled);
		m_UnitFilled = data;
		m_LordList.Add(data);
		m_IconList.SetLordCardArray(m_LordList.ToArray());
	}
	
	/// <summary>
	/// Closing the sort picker and fading in before m_MoveState becomes 100.
	/// </summary>
	private void OnClickReturnButton()
	{
		m_SortSelect.Close();
		
		LoadAnimManager.Instance.FadeIn();
		
		m_MoveState = 100;
	}
	
	/// <summary>
	/// Same steps as OnClickReturnButton.
	/// </summary>
	private void OnClickCloseButton()
	{
		m_SortSelect.Close();
		
		LoadAnimManager.Instance.FadeIn();
		
		m_MoveState = 100;
	}
	
	/// <summary>
	/// Records the pressed button, its card and the press position relative to the screen center,
	/// and arms tap detection. Only the main state and touch IDs of zero or below are handled.
	/// </summary>
	private void OnPressListButton(GameObject go)
	{
		if(m_State != eState.eLordMain) return;
		if(UICamera.currentTouchID > 0)return;
		
		m_PressedObject = go;
		
		m_DraggingUnitData = m_IconList.GetPushedButtonData(m_PressedObject);	// データ更新
		
		m_bDragStarted = false;
		
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		m_DragStartedPos = (Vector3)touch.pos;
		m_DragStartedPos *= UIRoot.GetPixelSizeAdjustment(gameObject);
		m_DragStartedPos -= m_ScreenCenter;
		
		m_bClickEnabled = true;
	}
	
	/// <summary>
	/// Any drag cancels the tap. In the tutorial, dragging is ignored entirely.
	/// </summary>
	private void OnDragListButton()
	{
		if(TutorialMainManager.Instance != null )return;	// ドラッグ不可
		
		if(m_State != eState.eLordMain) return;
		
		m_bClickEnabled = false;
		
		//選択したキャラがいないときは、抜けていい
		if(m_DraggingUnitData == null)return;
		
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		
		// Drag icon is created only once, after the horizontal movement passes 80 units. The
		// pressed button is then hidden, and list scrolling is stopped so the card moves instead
		// of the panel.
		if(Mathf.Abs(touch.totalDelta.x) > 80 && m_bDragStarted == false)
		{
			m_DragIcon = Instantiate(m_DragIconPrefab) as GameObject;
			m_DragIcon.transform.parent = gameObject.transform;
			Vector3 scale = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale(false);
			scale.z = 1f;
			m_DragIcon.transform.localScale = scale;
			
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData(m_DraggingUnitData, m_IconList.GetSortState());
			m_PressedObject.GetComponent<UnitEditIconListButtonController>().SetActiveDisp(false);
			m_PressedObject.GetComponent<UIDragPanelContents>().enabled = false;
			
			m_IconList.ForceDragEnd();
			
			m_bDragStarted = true;
		}
		
		// Icon follows the finger as press position plus scaled total delta, at z -50.
		if(m_bDragStarted && m_DragIcon != null)
		{
			Vector3 pos = m_DragStartedPos;
			Vector2 touchDelta = UICamera.currentTouch.totalDelta;
			touchDelta *= UIRoot.GetPixelSizeAdjustment(gameObject);
			
			pos.x += touchDelta.x;
			pos.y += touchDelta.y;
			pos.z = -50f;
			m_DragIcon.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Opens the detail window for the pressed card. It needs a recorded press that has not turned
	/// into a drag, and does nothing in the tutorial.
	/// </summary>
	private void OnLongTouchListButton(GameObject go)
	{
		if(TutorialMainManager.Instance != null )return;	// 詳細画面禁止
		
		if(m_State != eState.eLordMain) return;
		if(UICamera.currentTouchID > 0)return;
		if(m_PressedObject == null || !m_bClickEnabled) return;
		
		m_SelectedCardData	= m_IconList.GetPushedButtonData(go);					// データ更新
		if(m_SelectedCardData == null)return;
		
		m_DetailWindow.UpdateData(m_SelectedCardData);
		m_DetailWindow.Open();
		
		
		// ドラッグ終わらせないと次のアニメーションがSubSプロにOpenまで行かないときがあるので、DragEndさせる
		m_IconList.ForceDragEnd();
		
		// List dragging stays off while the detail window is open; OnReleaseListButton turns it
		// back on outside the tutorial.
		m_IconList.m_DraggablePanel.enabled = false;
		
		UserDataManager.Instance.GetCardManager().MarkOldCard(m_SelectedCardData.managementID);
		m_IconList.UpdateCard();
		
		m_bClickEnabled = false;
		
		m_IconList.UpdateSelectedDisp();
		
		// Clearing the drag data makes any drag that follows this long touch do nothing.
		m_DraggingUnitData = null;
		
		//　Windowを振らすならここで下げないとしたに出てくる……
		//　常時押している処理がtapで離す処理を実行させているのが原因
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		
	}
	
	/// <summary>
	/// Same as OnLongTouchListButton for a disabled icon. Its card is found from the parent button,
	/// no recorded press is required, and list dragging is left on.
	/// </summary>
	private void OnLongTouchDisableListButton(GameObject go)
	{
		if(TutorialMainManager.Instance != null )return;	// 詳細画面禁止
		
		if(m_State != eState.eLordMain) return;
		if(UICamera.currentTouchID > 0)return;
		
		m_SelectedCardData	= m_IconList.GetPushedButtonData(go.transform.parent.gameObject);					// データ更新
		//選択したキャラがいないときは、抜けていい
		if(m_SelectedCardData == null)return;
		
		m_DetailWindow.UpdateData(m_SelectedCardData);
		m_DetailWindow.Open();
		
		m_IconList.ForceDragEnd();
		
		UserDataManager.Instance.GetCardManager().MarkOldCard(m_SelectedCardData.managementID);
		m_IconList.UpdateCard();
		
		m_bClickEnabled = false;
		
		m_IconList.UpdateSelectedDisp();
		
		m_DraggingUnitData = null;
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
	}
	
	
	/// <summary>
	/// Release ends a tap or a drag. A tap makes the pressed card the lord. A drag dropped on the
	/// collider named BaseIcon makes the dragged card the lord; elsewhere, the drag is discarded.
	/// </summary>
	private void OnReleaseListButton(GameObject go)
	{
		if(m_State != eState.eLordMain) return;
		if(UICamera.currentTouchID > 0)return;
		
		if(m_bClickEnabled)
		{
			// Taps are ignored while the sort picker is not fully closed.
			if(m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose) return;
			
			CardData data = m_IconList.GetPushedButtonData(m_PressedObject);
			if(data == null) return;
			
			UserDataManager.Instance.GetCardManager().MarkOldCard(data.managementID);
			m_LordDisp.UpdateData(data);
			
			AddUnitData(data);
			
			m_bClickEnabled = false;
			
			m_IconList.UpdateCard();
			
			m_IconList.UpdateSelectedDisp();
			
			// In the tutorial, picking the lord hides all icons except the first and advances the
			// tutorial.
			if(TutorialMainManager.Instance != null)
			{
				for(int i = 1; i < m_IconList.m_ButtonIconArray.Length; i ++)
				{
					m_IconList.m_ButtonIconArray[i].gameObject.SetActive(false);
				}
				
				TutorialMainManager.Instance.gotoNextState();
			}
		}
		else if(m_bDragStarted)
		{
			//ドロップしたアイコンを消す
			if(m_DragIcon != null)
			{
				Destroy(m_DragIcon);
				m_DragIcon = null;
			}
			// Drag contents are re-enabled to undo the disable done when the drag icon was
			// created.
			m_PressedObject.GetComponent<UIDragPanelContents>().enabled = true;
			
			//カード位置にドロップした時は、データを移す
			if(UICamera.lastHit.collider != null && UICamera.lastHit.collider.name == "BaseIcon")
			{
				m_LordDisp.UpdateData(m_DraggingUnitData);
				AddUnitData(m_DraggingUnitData);
				
				UserDataManager.Instance.GetCardManager().MarkOldCard(m_DraggingUnitData.managementID);
				m_IconList.UpdateCard();
			}
			m_IconList.UpdateSelectedDisp();
			
			m_DraggingUnitData = null;
		}
		
		m_PressedObject = null;
		
		if(TutorialMainManager.Instance == null)
		{
			m_IconList.m_DraggablePanel.enabled = true;
		}
		
	}
	
	/// <summary>
	/// Opens the commander screen for the current lord. It needs the same armed, undragged press as
	/// a list long touch.
	/// </summary>
	private void OnLongTouchUnitIcon()
	{
		if(m_State != eState.eLordMain) return;
		if(UICamera.currentTouchID > 0)return;
		if(m_PressedObject == null || !m_bClickEnabled) return;
		
		if(m_UnitFilled == null) return;
		
		m_EditObject.SetActive(false);
		
		CommanderDetailController.Instance.UpdateData(m_UnitFilled);
		CommanderDetailController.Instance.Disp();
		m_State = eState.eCommanderDetail;
		
		m_bClickEnabled = false;
	}
	
	/// <summary>
	/// Opens the picker, preset to the list's current sort, when it is closed, and closes it when
	/// it is open. States in between are ignored.
	/// </summary>
	private void OnClickSortButton()
	{
		if(m_State != eState.eLordMain) return;
		
		if(m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			m_SortSelect.SetSortState(m_IconList.GetSortState());
			m_SortSelect.Open();
		}
		else if(m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			m_SortSelect.Close();
		}
	}
	
	/// <summary>
	/// Asks for confirmation before saving. Touches are blocked and the black board shown until
	/// UpdateMain handles the answer.
	/// </summary>
	private void OnClickDecideButton()
	{
		if(m_State != eState.eLordMain) return;
		
		ConfirmWindow.Instance.SetSubTitle("確認");
		
			ConfirmWindow.Instance.SetText("変更を保存しますか？");
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();
			
			m_State = eState.eWaitConfirmForUpdateLord;
			
			m_TouchBlocker.enabled = true;					// ボタン操作不可
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);	// 黒幕
		
		if(TutorialMainManager.Instance != null)TutorialMainManager.Instance.gotoNextState();
	}
	
	//武将所持数の上限アップ
	void OnClickLimitIncleaseButton()
	{
		// At or above the extra capacity limit, an error window opens instead of the gem
		// confirmation, and the state waits in eCardLimitOver.
		if(GlobalData.GetInstance().playerGet.extraCommanderCapacity >= GlobalData.GetInstance().GetCommanderExtraLimit())
		{
			ErrorWindow.Instance.SetText("これ以上武将カード最大数を\n増やすことができません");
			ErrorWindow.Instance.Open();
			
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			
			m_TouchBlocker.enabled = true;
			
			m_State = eState.eCardLimitOver;
			return;
		}
		
		UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCardLimitInclease);
		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		
		m_State = eState.eConfirmLimitInclease;
		
	}
	
	/// <summary>
	/// When the app pauses mid-drag, the drag icon is destroyed and the pressed button is sent
	/// OnPress(false) to end its press.
	/// </summary>
	public void OnAppricationPauseForCommonManage()
	{
		if(m_DragIcon != null)
		{
			Destroy(m_DragIcon);
			m_DragIcon = null;
			
			if(m_PressedObject != null)
			{
				// DontRequireReceiver keeps SendMessage from logging an error when no script on
				// the button handles OnPress.
				m_PressedObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	
	public int GetMoveState(){ return m_MoveState; }
	/// <summary>
	/// Returning to title is allowed only in the main state with the sort picker and detail window
	/// both closed.
	/// </summary>
	public bool IsReturnTitleEnable()
	{
		return (m_State == eState.eLordMain)
			&& (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose)
			&& (m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eClose);
	}
	
	/// <summary>
	/// Destroys this screen's GameObject and clears the static instance, so Instance returns null
	/// afterwards.
	/// </summary>
	public void DestructForReturnTitle()
	{
		if(this.gameObject != null)
		{
			Destroy(this.gameObject);
			mInstance = null;
		}
	}
}
