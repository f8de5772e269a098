/*
 * Runs the castle profile screen. Setup asks the server for the player's battle record, and once
 * the callback succeeds, the count and ID labels are filled and the screen fades. A button click
 * opens the name, gender, prefecture or corps window, shows a touch blocker and puts m_State into
 * a waiting state. UpdateMain then polls that window each frame, sends changes with Player.Set or
 * Player.Change_Side, and returns to eMain once the window reports closed. The hosting scene reads
 * GetMoveState each frame: -1 means stay, and 100 or 101 are set by the close and return buttons
 * or by a record failure.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameServer;

public class CastleProfileManager : MonoBehaviour
{
	/// <summary>
	/// Static singleton set in Awake. It is null until the scene object has awoken and is cleared
	/// again by DestructForReturnTitle.
	/// </summary>
	public static CastleProfileManager mInstance = null;
	public static CastleProfileManager Instance
	{
		get
		{
			return mInstance;
		}
	}

	void Awake()
	{
		mInstance = this;
	}

	[SerializeField]
	public GameObject	m_EditObject;
	[SerializeField]
	public UILabel		m_LabelName;
	[SerializeField]
	public UILabel		m_LabelSex;
	[SerializeField]
	public UILabel		m_LabelPref;
	[SerializeField]
	public UILabel		m_LabelCorps;
	[SerializeField]
	public GameObject	m_InvitationObject;
	[SerializeField]
	public UILabel		m_LabelInvitationID;
	[SerializeField]
	public UILabel		m_LabelPlayerID;
	[SerializeField]
	public UILabel		m_LabelBuildingUnlockNum;
	[SerializeField]
	public UILabel		m_LabelCardOwnNum;
	[SerializeField]
	public UILabel		m_LabelSpeciarityOwnNum;
	[SerializeField]
	public UILabel		m_LabelBattleResultNum;

	[SerializeField]
	public TitleSexSelectWindow		m_SexSelectWindow;
	[SerializeField]
	public CastleProfileNameInputWindow	m_NameInputWindow;
	[SerializeField]
	public FriendTableSortSelectWindow	m_PrefSelectWindow;
	[SerializeField]
	public TitleCorpsSelectWindow		m_CorpsSelectWindow;
	/// <summary>
	/// Corps picked in the corps window. It is kept through the confirm and gem shop states so that
	/// kickCorpsChange and its callback know which side to send and display.
	/// </summary>
	private TitleCorpsSelectWindow.eAnswer m_SelectCorps;

	[SerializeField]
	public CastleBottomTextController m_Terop;

	/// <summary>
	/// Move request that the hosting scene reads through GetMoveState; -1 means no move.
	/// </summary>
	private int m_MoveState;
	/// <summary>
	/// Copied into m_MoveState once the load animation's fade-in ends in eWaitLoadAnim.
	/// </summary>
	private int m_NextMoveState;
	/// <summary>
	/// Stored by CallbackBattleGetRecord. SetupParam reads its win and lose counts, so it must be
	/// set before eSetup runs.
	/// </summary>
	private RDHBattleGetrecord m_RDHBattleGetRecord = null;
	[SerializeField]
	public GameObject m_TouchBlocker;

	[SerializeField]
	public UILabel m_RyoLabel;

	private enum eState
	{
		eWaitBattleGetRecord,
		eSetup,
		eMain,

		eWaitInputName,
		eWaitInputSex,
		eWaitInputPref,
		eWaitPlayerSet,

		eCommonMessage,


		eWaitLoadAnim,

		eWaitInputCorps,
		eConfirmCorpsChange,
		eWaitCorpsChange,

		eGemShopFlow,

		eCorpsError,
	}

	eState m_State = eState.eMain;
	/// <summary>
	/// Follow-up state chosen when the corps window answers. It is applied only after that window
	/// reports closed.
	/// </summary>
	eState m_NextState = eState.eMain;
	GemShopFlow m_GemShopFlow = new GemShopFlow();



	/// <summary>
	/// Pending values for the next Player.Set. Every request sends all three, so changing one field
	/// resends the current values of the others.
	/// </summary>
	private GameServer.eGender	m_SelectedGender = GameServer.eGender.Male;
	private string				m_NewPlayerName = string.Empty;
	private AreaParam.ePref		m_SelectedPref = AreaParam.ePref.eInvalid;


	public void Setup()
	{
		m_TouchBlocker.SetActive(false);

		// Clears any earlier move request before the record request. The state then stays in
		// eWaitBattleGetRecord until the callback moves it to eSetup.
		m_MoveState = -1;
		KickBattleGetRecord();

		LoadingIndicater.Instance.Activate(true);

		m_State = eState.eWaitBattleGetRecord;


		// The pending values start from the stored player data, so a change to one field sends the
		// others unchanged.
		m_NewPlayerName = UserDataManager.Instance.GetPlayerDataManager().name;
		m_SelectedGender = (GameServer.eGender)UserDataManager.Instance.GetPlayerDataManager().gender;
		m_SelectedPref = (AreaParam.ePref)UserDataManager.Instance.GetPlayerDataManager().pref;


		m_InvitationObject.SetActive( false );
	}

	private void SetupParam()
	{
		// Each label reads owned/total; for example, 3 owned specialities out of 10 defined gives
		// "3/10".
		int HaveSpecialitysNum = UserDataManager.Instance.GetLocationManager().GetSpecialityIDList().Count;
		int SpecialityParamSum = SpecialityParam.GetKeys().Count;
		m_LabelSpeciarityOwnNum.text = HaveSpecialitysNum.ToString() + "/" + SpecialityParamSum.ToString();

		int OpenedBuildingsNum = UserDataManager.Instance.GetBuildingLockManager().GetOpenedNum();

		//施設は全部が出てくるとは限らない。
		int BuildingParamSum = 0;
		// Only entries with m_DispFlag set count toward the total. With 12 building IDs of which 2
		// are hidden, the denominator is 10.
		List<BuildingParam.eID> idList = BuildingParam.GetIDList();
		foreach( BuildingParam.eID id in idList )
		{
			BuildingParam.Element data = BuildingParam.Get( id );
			if( data.m_DispFlag == false )
			{
				continue;
			}
			BuildingParamSum++;
		}

		m_LabelBuildingUnlockNum.text = OpenedBuildingsNum.ToString() + "/" + BuildingParamSum.ToString();

		int haveNum = UserDataManager.Instance.GetCardManager().GetGotCardNum();
		int cardSum = CardParam.GetKeys().Count;
		m_LabelCardOwnNum.text = haveNum.ToString() + "/" + cardSum.ToString();

		// m_RDHBattleGetRecord is set here, because eSetup is entered only from the successful
		// record callback.
		m_LabelBattleResultNum.text = m_RDHBattleGetRecord.record.win.ToString() + "勝 " + m_RDHBattleGetRecord.record.lose.ToString() + "敗";

		m_LabelInvitationID.text = GlobalData.GetInstance().playerGet.invitationId.ToString();
		m_LabelPlayerID.text = SystemDataManager.Instance.getScrambledPlayerID().ToString();


		m_Terop.UpdateText( string.Empty );


		updateRyoLabel();
	}

	public void UpdateMain()
	{
		switch( m_State )
		{
		// Waits for CallbackBattleGetRecord, which switches to eSetup on success or sets the move
		// request to 101 on failure.
		case eState.eWaitBattleGetRecord:
			break;
		case eState.eSetup:
			SetupParam();
			UpdateDisp();
			LoadAnimManager.Instance.FadeOut();
			m_State = eState.eMain;
			m_Terop.UpdateText( clsCastleManage.eState.Profile );
			break;
		case eState.eMain:

			break;
		case eState.eWaitInputName:
			// GetAnswer clears the stored answer, so each button press is handled on one frame
			// only.
			CastleProfileNameInputWindow.eAnswer nameInputWindowResult = m_NameInputWindow.GetAnswer();
			if( nameInputWindowResult == CastleProfileNameInputWindow.eAnswer.eClose )
			{
				m_NameInputWindow.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			else if( nameInputWindowResult == CastleProfileNameInputWindow.eAnswer.eComplete )
			{
				//まずクローズ
				m_NameInputWindow.Close();

				m_SelectedGender = (GameServer.eGender)UserDataManager.Instance.GetPlayerDataManager().gender;
				// Gender is reloaded from stored data so the request changes only the name.
				m_NewPlayerName = m_NameInputWindow.GetInputText();

				KickPlayerSet();
				LoadingIndicater.Instance.Activate( true );
				m_State = eState.eWaitPlayerSet;
			}

			// This check runs after the answer handling each frame. Once the window reports
			// closed, eMain replaces whatever state was set above.
			if( m_NameInputWindow.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}

			break;

		case eState.eWaitInputSex:
			TitleSexSelectWindow.eAnswer sexWindowResult = m_SexSelectWindow.GetAnswer();
			if( sexWindowResult == TitleSexSelectWindow.eAnswer.eClose )
			{
				m_SexSelectWindow.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			else if( sexWindowResult == TitleSexSelectWindow.eAnswer.eMale )
			{
				m_SexSelectWindow.Close();
				// A request is sent only when the choice differs from the stored gender. Picking
				// the current one just hides the backdrop.
				if( UserDataManager.Instance.GetPlayerDataManager().gender != (int)GameServer.eGender.Male)
				{
					m_SelectedGender = GameServer.eGender.Male;
					// The name is taken from stored data so the request changes only the gender.
					m_NewPlayerName = UserDataManager.Instance.GetPlayerDataManager().name;

					KickPlayerSet();
					LoadingIndicater.Instance.Activate( true );
					m_State = eState.eWaitPlayerSet;
				}
				else
				{
					CommonBlackBoardController.Instance.Hide();
				}
			}
			else if( sexWindowResult == TitleSexSelectWindow.eAnswer.eFemale )
			{
				m_SexSelectWindow.Close();
				if( UserDataManager.Instance.GetPlayerDataManager().gender != (int)GameServer.eGender.Female)
				{
					m_SelectedGender = GameServer.eGender.Female;
					m_NewPlayerName = UserDataManager.Instance.GetPlayerDataManager().name;

					KickPlayerSet();
					LoadingIndicater.Instance.Activate( true );
					m_State = eState.eWaitPlayerSet;
				}
				else
				{
					CommonBlackBoardController.Instance.Hide();
				}
			}


			if( m_SexSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}
			break;

		
		case eState.eWaitInputPref:
			FriendTableSortSelectWindow.eAnswer prefSelectWindowResult = m_PrefSelectWindow.GetAnswer();
			if( prefSelectWindowResult == FriendTableSortSelectWindow.eAnswer.eClose )
			{
				m_PrefSelectWindow.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			else if( prefSelectWindowResult == FriendTableSortSelectWindow.eAnswer.eDecide )
			{
				m_SelectedPref = m_PrefSelectWindow.GetSelectedPref();
				m_PrefSelectWindow.Close();

				// Unlike gender, the prefecture is sent even when it matches the stored value.
				KickPlayerSet();
				LoadingIndicater.Instance.Activate( true );
				m_State = eState.eWaitPlayerSet;
			}

			if( m_PrefSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}
			break;

		// Idle until CallbackPlayerSet moves to eCommonMessage on success or back to eMain on
		// failure.
		case eState.eWaitPlayerSet:

			break;

		case eState.eCommonMessage:
			// Shared by the profile update message and the clipboard notices. The state returns to
			// eMain only after the error window finishes closing.
			if( ErrorWindow.Instance.IsPushButton() == true )
			{
				ErrorWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
			}

			if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}

		break;

		// Passes m_NextMoveState to the hosting scene once the load animation reports its fade-in
		// has ended.
		case eState.eWaitLoadAnim:
			if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			{
				m_MoveState = m_NextMoveState;
			}

		break;

		case eState.eWaitInputCorps:
			TitleCorpsSelectWindow.eAnswer corpsSelectWindowResult = m_CorpsSelectWindow.GetAnswer();
			if( corpsSelectWindowResult == TitleCorpsSelectWindow.eAnswer.eClose )
			{
				m_CorpsSelectWindow.Close();
				CommonBlackBoardController.Instance.Hide();

				m_NextState = eState.eMain;
			}
			else if( corpsSelectWindowResult == TitleCorpsSelectWindow.eAnswer.eEast ||
				corpsSelectWindowResult == TitleCorpsSelectWindow.eAnswer.eWest )
			{
				// Same-side check: East while side is 1, or West while side is 2, goes to
				// eCorpsError. For example, side 2 picking East goes on to confirmation.
				if( corpsSelectWindowResult == TitleCorpsSelectWindow.eAnswer.eEast &&
					GlobalData.GetInstance().playerGet.side == 1 ||
					corpsSelectWindowResult == TitleCorpsSelectWindow.eAnswer.eWest &&
					GlobalData.GetInstance().playerGet.side == 2 )
				{
					//同じ陣営
					m_SelectCorps = corpsSelectWindowResult;
					m_CorpsSelectWindow.Close();
					m_NextState = eState.eCorpsError;
				}
				else
				{
					m_SelectCorps = corpsSelectWindowResult;
					m_CorpsSelectWindow.Close();

					m_NextState = eState.eConfirmCorpsChange;
				}
			}

			// The corps window has finished closing before the confirmation or error window is
			// opened for the chosen follow-up state.
			if( m_CorpsSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				if( m_NextState == eState.eMain )
				{
					m_TouchBlocker.SetActive(false);
				}
				else if( m_NextState == eState.eConfirmCorpsChange )
				{
					//確認ウインドウ
					UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eChangeCorps );
					UseGemConfirmWindow.Instance.Open();
				}
				else if( m_NextState == eState.eCorpsError )
				{
					//エラーウインドウ
					ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.CorpsSelectErrorText ) );
					ErrorWindow.Instance.Open();
				}

				m_State = m_NextState;
			}
			break;

		case eState.eConfirmCorpsChange:
			UseGemConfirmWindow.eAnswerState nextState = UseGemConfirmWindow.Instance.GetAnswerState();
			if( nextState == UseGemConfirmWindow.eAnswerState.eClose )
			{
				m_TouchBlocker.SetActive(false);
				CommonBlackBoardController.Instance.Hide();
				UseGemConfirmWindow.Instance.Close();

				m_State = eState.eMain;

			}
			else if( nextState == UseGemConfirmWindow.eAnswerState.eYes )
			{
				// After closing, the change is sent only if ryo covers the cost. For example, 40
				// ryo against a cost of 50 opens the gem shop flow instead.
				UseGemConfirmWindow.Instance.Close();

				//お金足りてるか
				if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCorpsChangeCost() )
				{
					//足りないので天界ルビーショップへ飛ばす
					m_GemShopFlow.Open( m_EditObject , m_RyoLabel );
					m_State = eState.eGemShopFlow;

				}
				else
				{
					// The state is set before the request so that a callback setting eMain or
					// eCorpsError is not overwritten by this line.
					m_State = eState.eWaitCorpsChange;
					LoadingIndicater.Instance.Activate( true );
					kickCorpsChange();
				}
			}


			break;

		case eState.eWaitCorpsChange:
			
			break;

		case eState.eGemShopFlow:
			m_GemShopFlow.UpdateMain();
			// The confirm window is reopened instead of sending the change, so the cost check runs
			// again against the balance left after shopping.
			if( m_GemShopFlow.IsEnd() == true )
			{
				//残りルビー見て判定するので、自分に戻ってきたらもう一回確認
				UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eChangeCorps );
				UseGemConfirmWindow.Instance.Open();

				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				m_State = eState.eConfirmCorpsChange;
			}
			break;

		case eState.eCorpsError:
			// Also reached from checkSearchError, which has already opened the error window with
			// the server's message.
			if( ErrorWindow.Instance.IsPushButton() == true )
			{
				CommonBlackBoardController.Instance.Hide();
				ErrorWindow.Instance.Close();
			}

			if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}

			break;
		}
	}

	private void UpdateDisp()
	{
		m_LabelName.text = UserDataManager.Instance.GetPlayerDataManager().name;
		// Gender value 1 selects the first label, and any other value selects the second.
		m_LabelSex.text = UserDataManager.Instance.GetPlayerDataManager().gender == 1 ? "殿" : "姫";

		// A negative prefecture shows the unset text and the East label without reading side.
		// Otherwise pref is used as an index into AreaUtil.PREF_NAME.
		if( UserDataManager.Instance.GetPlayerDataManager().pref < 0 )
		{
			m_LabelPref.text = "未設定";
			m_LabelCorps.text = "東軍";
		}
		else
		{
			m_LabelPref.text = AreaUtil.PREF_NAME[UserDataManager.Instance.GetPlayerDataManager().pref];
		
			// A side other than 1 or 2 leaves the corps label as it was.
			if( GlobalData.GetInstance().playerGet.side == 1 )
			{
				m_LabelCorps.text = "東軍";
			}
			else if( GlobalData.GetInstance().playerGet.side == 2 )
			{
				m_LabelCorps.text = "西軍";
			}
		}
	}


	//城の戦績取得.
	private void KickBattleGetRecord()
	{
		Battle.Getrecord( CallbackBattleGetRecord, GameServer.eRetry.DialogCancel, null );
	}

	private void CallbackBattleGetRecord( RDHBase rd )
	{
		m_RDHBattleGetRecord = (RDHBattleGetrecord)rd;

		// Both failure paths set move request 101, the same value the return button sets. Only the
		// result-code path hides the loading indicator here.
		if( m_RDHBattleGetRecord.IsErrorHappened() == true )
		{
			//エラー時は現在のシーンを解除します.
			m_MoveState = 101;

			return;
		}

		if( m_RDHBattleGetRecord.GetResult() != GameServer.eResult.SUCCESS )
		{
			//リザルトコードがエラーの時もエラーにします.
			LoadingIndicater.Instance.Deactivate();
			m_MoveState = 101;

			return;
		}

		LoadingIndicater.Instance.Deactivate();

		m_State = eState.eSetup;
	}

	private void KickPlayerSet()
	{
		//送信用構造体の作成
		Player.SetParam send;
		send = new Player.SetParam();
		send.name = m_NewPlayerName;
		send.gender = (int)m_SelectedGender;
		send.location = (int)m_SelectedPref;
		// The current zeni and kome are sent with the profile fields, cast to int.
		send.zeni = (int)UserDataManager.Instance.GetPlayerDataManager().zeni;
		send.food = (int)UserDataManager.Instance.GetPlayerDataManager().kome;


		//送信
		Player.Set( CallbackPlayerSet, send , GameServer.eRetry.DialogCancel );
	}

	private void CallbackPlayerSet( RDHBase rd )
	{
		RDHPlayerSet res = (RDHPlayerSet)rd;
		//エラーの場合も中断
		if( res.IsErrorHappened() == true )
		{
			m_TouchBlocker.SetActive(false);

			CommonBlackBoardController.Instance.Hide();

			m_State = eState.eMain;

			return;
		}

		//エラーコードが存在している
		if( res.GetResult() != GameServer.eResult.SUCCESS )
		{
			// Only the result-code failure hides the loading indicator here. Both failures drop
			// the pending change and return to eMain without a message.
			LoadingIndicater.Instance.Deactivate();
			m_TouchBlocker.SetActive(false);

			CommonBlackBoardController.Instance.Hide();

			m_State = eState.eMain;

			return;
		}

		LoadingIndicater.Instance.Deactivate();

		// Stored player data changes only after a successful response, and UpdateDisp then redraws
		// from it.
		UserDataManager.Instance.GetPlayerDataManager().name = m_NewPlayerName;
		UserDataManager.Instance.GetPlayerDataManager().gender = (int)m_SelectedGender;
		UserDataManager.Instance.GetPlayerDataManager().pref = (int)m_SelectedPref;

		UpdateDisp();

		ErrorWindow.Instance.SetText( "プロフィールを更新しました。" );
		ErrorWindow.Instance.Open();
		m_State = eState.eCommonMessage;
	}

	public void Delete()
	{
		// Resets the move request so the hosting scene's next read is -1.
		m_MoveState = -1;
	}



	private void OnClickReturnButton()
	{
		m_MoveState = 101;
	}

	private void OnClickCloseButton()
	{
		m_MoveState = 100;
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Each case shows the backdrop and the touch blocker,
	/// opens one window and enters the matching wait state.
	/// </summary>
	void OnClickButton(GameObject go)
	{
		switch( go.name )
		{
		case "ButtonName":

			m_NameInputWindow.SetInitialString( UserDataManager.Instance.GetPlayerDataManager().name );
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_TouchBlocker.SetActive(true);
			m_NameInputWindow.Open();
			m_State = eState.eWaitInputName;

			break;

		case "ButtonSex":
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_TouchBlocker.SetActive(true);
			m_SexSelectWindow.Open();
			m_State = eState.eWaitInputSex;
			break;

		case "ButtonPref":
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_TouchBlocker.SetActive(true);
			m_PrefSelectWindow.SetSelectedPref( (AreaParam.ePref)UserDataManager.Instance.GetPlayerDataManager().pref );
			m_PrefSelectWindow.Open();
			m_State = eState.eWaitInputPref;
			break;

		case "ButtonInvitationID":
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_TouchBlocker.SetActive(true);
			UniPasteBoard.SetClipBoardString( SystemDataManager.Instance.invitationId.ToString() );
			ErrorWindow.Instance.SetText( "クリップボードに\n招待IDをコピーしました。" );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonMessage;
			break;

		case "ButtonPlayerID":
			UniPasteBoard.SetClipBoardString( SystemDataManager.Instance.getScrambledPlayerID().ToString() );
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_TouchBlocker.SetActive(true);
			ErrorWindow.Instance.SetText( "クリップボードに\nIDをコピーしました。" );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonMessage;
			break;

		case "ButtonCorps":
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_TouchBlocker.SetActive(true);

			string message = GameMessage.Get( GameMessage.eID.CorpsSelectText );
			string corpsMessage = GameMessage.Get( GameMessage.eID.CorpsSelectSubTitle );
			m_CorpsSelectWindow.SetText( message , corpsMessage );
			m_CorpsSelectWindow.Open();
			m_State = eState.eWaitInputCorps;
			break;
		}
	}

	/// <summary>
	/// AddCastleProfileManager polls this every frame while in its Main state.
	/// </summary>
	public int GetMoveState()
	{
		return m_MoveState;
	}

	public bool IsReturnTitleEnable()
	{
		// Returning to title is allowed only while no window or server request is pending.
		return m_State == eState.eMain;
	}

	public void DestructForReturnTitle()
	{
		// Clearing mInstance lets AddCastleProfileManager's null check skip this object after it
		// is destroyed.
		if( gameObject != null )
		{
			Destroy( gameObject );
			mInstance = null;
		}
	}

	private void kickCorpsChange()
	{
		Player.Change_SideParam param ;
		param = new Player.Change_SideParam();

		// Maps the stored corps answer to GlobalData.ePlayerSide for the request.
		if( m_SelectCorps == TitleCorpsSelectWindow.eAnswer.eEast )
		{
			param.side = (int)GlobalData.ePlayerSide.East;
		}
		else if( m_SelectCorps == TitleCorpsSelectWindow.eAnswer.eWest )
		{
			param.side = (int)GlobalData.ePlayerSide.West;
		}
		Player.Change_Side( callbackCorpsChange , param , GameServer.eRetry.None );
	}

	private void callbackCorpsChange( RDHBase rd )
	{
		// On failure, checkSearchError has already shown the message and entered eCorpsError, so
		// nothing else is updated.
		if( checkSearchError( rd ) == true )
		{
			return;
		}

		RDHPlayerChange_Side res = (RDHPlayerChange_Side)rd;

		// Ryo becomes the sum of the returned limited and unlimited amounts; for example, 30 and
		// 20 give 50.
		UserDataManager.Instance.GetPlayerDataManager().ryo = res.limitedRyo + res.unlimitedRyo;


		if( m_SelectCorps == TitleCorpsSelectWindow.eAnswer.eEast )
		{
			m_LabelCorps.text = "東軍";
		}
		else if( m_SelectCorps == TitleCorpsSelectWindow.eAnswer.eWest )
		{
			m_LabelCorps.text = "西軍";
		}
		// The side is stored as the selected answer's enum value cast to int.
		GlobalData.GetInstance().playerGet.side = (int)m_SelectCorps;

		updateRyoLabel();

		m_TouchBlocker.SetActive(false);
		CommonBlackBoardController.Instance.Hide();
		LoadingIndicater.Instance.Deactivate();
		m_State = eState.eMain;
	}
	/// <summary>
	/// Returns true after showing either the network error text or the result code's message; the
	/// caller must stop when it gets true.
	/// </summary>
	private bool checkSearchError( RDHBase rd )
	{
		if( rd.IsErrorHappened() == true )
		{
			LoadingIndicater.Instance.Deactivate();

			ErrorWindow.Instance.SetText( rd.GetNetErrorMsg() );
			ErrorWindow.Instance.Open();

			m_State = eState.eCorpsError;
			return true;
		}

		GameServer.eResult result = rd.GetResult();
		if( result != GameServer.eResult.SUCCESS )
		{
			LoadingIndicater.Instance.Deactivate();

			ErrorWindow.Instance.SetText( result.ToMessageString() );
			ErrorWindow.Instance.Open();

			m_State = eState.eCorpsError;
			return true;
		}

		return false;
	}

	public void updateRyoLabel()
	{
		PlayerDataManager playerDataManager = UserDataManager.Instance.GetPlayerDataManager();

		m_RyoLabel.text = playerDataManager.ryo.ToString();
	}
}
