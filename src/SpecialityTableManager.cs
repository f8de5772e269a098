/*
 * Runs the speciality table screen: a collect tab and an area-point tab, each backed by a window
 * made by a factory. Setup requests the player's location records; for a visited friend it first
 * fetches the friend's speciality IDs and then the records. The callbacks fill both windows and
 * enter eSetup, where setupCount opens each window once before ending the loading fade and
 * entering eMain. In eMain, UpdateMain polls the sort dialog, detail window and active tab, and
 * branches into confirm dialogs, building info, tab animation or error states. m_MoveState, read
 * through GetMoveState, stays -1 until a button, error or callback sets a transition code.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialityTableManager : MonoBehaviour
{
	private enum eState
	{
		eWaitFriendGetSpecialities,	//!< フレンドの特産情報取得待ち
		eWaitGetRecored,	//!< 履歴取得待ち
		eSetup,
		eMain,
		eCommanderDetail,
		eBuildingInfo,
		eCollect,			//!< 周辺施設取得
		eWaitTween,			//!< TWEEN終了待ち
		eWaitLoadAnim,
		eConfirmJumpMap,	//!< 地図ジャンプ確認
		eConfirmJumpMapAreaPoint,	//!< 地図ジャンプ確認
		eCheckinError,		//!< チェックインエラー
		eCheckinErrorRetry,	//!< チェックインエラー再校正
		eChangeTabAnim,
	}
	/// <summary>
	/// Selects the UpdateMain branch. States with no case, such as eWaitGetRecored, idle until a
	/// server callback changes the state.
	/// </summary>
	private eState m_State = eState.eMain;
	private eState m_OldState = eState.eMain;
	private eState m_NextState = eState.eMain;

	private UIAtlas[] m_AtlasUnitIcon = null;

	public GameObject			m_EditObject;
	public SpecialitySortSelectWindow	m_SortSelect;
	public SpecialityDetailWindow		m_DetailWindow;
	/// <summary>
	/// Built by the factory in Create. It is null before Create and after Destroy, which is why the
	/// setters null-check it.
	/// </summary>
	private SpecialityCollectWindow		m_CollectWindow;
	public SpecialityCollectFactory		m_CollectFactory;
	private SpecialityAreaPointWindow	m_AreaPointWindow;
	public SpecialityAreaPointFactory	m_AreaPointFactory;

	public UILabel				m_LabelSortType;

	public CastleBottomTextController			m_Terop;

	/// <summary>
	/// -1 means no transition requested; handlers and callbacks write the numeric codes used below.
	/// </summary>
	private int					m_MoveState = -1;
	/// <summary>
	/// Held while the fade-in plays, then copied into m_MoveState by the eWaitLoadAnim branch.
	/// </summary>
	private int					m_NextMoveState = -1;

	public ShopBuildingListInfoWindow			m_InfoWindow;
	public GameObject			m_TouchBlockerInfo;

	private SpecialitySortSelectWindow.SortData	m_SortData = new SpecialitySortSelectWindow.SortData();

	/// <summary>
	/// One dialog is shared by the retry, error and map-jump confirms; the current state decides
	/// which branch reads its answer.
	/// </summary>
	private ConfirmWindowLight	m_Dialog = new ConfirmWindowLight();

	/// <summary>
	/// Set in Awake and cleared only by DestructForReturnTitle.
	/// </summary>
	public static SpecialityTableManager mInstance = null;
	public static void SetVisitFriendID(int id){
		m_VisitFriendID = id;
	}

	public static int GetVisitFriendID(){
		return m_VisitFriendID;
	}
	public static SpecialityTableManager Instance
	{
		get 
		{ 
			return mInstance; 
		}
	}

	/// <summary>
	/// Static, so it survives across instances until Delete or DestructForReturnTitle sets it back
	/// to -1. Setup treats values below 1 as the player's own table, while kickGetRecords only
	/// checks for -1 when picking the player ID.
	/// </summary>
	private static int m_VisitFriendID = -1;

	private void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// Must run before Setup, because the server callbacks use both windows without null checks.
	/// Resetting m_SetupCount restarts the open/close sequence in setupCount.
	/// </summary>
	public void Create()
	{
		m_CollectWindow = m_CollectFactory.Create();
		m_AreaPointWindow = m_AreaPointFactory.Create();
		m_SetupCount = 0;
	}

	/// <summary>
	/// Clears the references first, then lets each factory destroy what it built; a missing factory
	/// is skipped.
	/// </summary>
	public void Destroy()
	{
		m_CollectWindow = null;
		if(m_CollectFactory != null){
			m_CollectFactory.Destroy();
		}
		m_AreaPointWindow = null;
		if(m_AreaPointFactory != null){
			m_AreaPointFactory.Destroy();
		}
	}

	public void Setup()
	{
		// Own table: fetch records directly. Friend: fetch the friend's specialities first, and
		// its callback then fetches the records.
		if(m_VisitFriendID < 1){
			this.kickGetRecords();
			m_State = eState.eWaitGetRecored;
		}
		else{
			this.CalcGetSpecialities();
			m_State = eState.eWaitFriendGetSpecialities;
		}

		resetSortData();

		if(m_CollectWindow != null)
		{
			m_CollectWindow.Setup(m_SortSelect,m_LabelSortType);
		}
		if(m_AreaPointWindow != null)
		{
			m_AreaPointWindow.Setup(m_SortSelect,m_LabelSortType);
		}
		m_MoveState = -1;

		m_Terop.UpdateText(clsCastleManage.eState.SpecialityTable);

		m_TouchBlockerInfo.SetActive(false);
		m_TouchBlocker.SetActive(false);

		// setTab also sets m_State to eChangeTabAnim, replacing the wait state set above. The
		// server callbacks set their own states when they arrive.
		setTab(Tab.eCollect);

		m_TabText[0].text = GameMessage.Get(GameMessage.eID.Speciality_Tab_Collect);
		m_TabText[1].text = GameMessage.Get(GameMessage.eID.Speciality_Tab_AreaPoint);

		this.UpdateBadge();

		this.initMap();
	}

	public void UpdateMain()
	{
		switch(m_State)
		{
		// Waiting for callbackGetSpecialities, which moves the state on.
		case eState.eWaitFriendGetSpecialities:
			break;

		case eState.eSetup:
			setupCount();
			break;

		case eState.eMain:	//メイン
			updateSortSelect();
			updateDetailWindow();
			updateCollectWindow();		// 周辺施設タブ更新
			updateAreaPointWindow();		// 都道府県ポイントタブ更新
			break;

		//----------------------
		case eState.eCommanderDetail:
			break;
		case eState.eBuildingInfo:
			buildingInfo();
			break;
		//----------------------
		case eState.eWaitTween:
			m_State = m_NextState;
			break;
		// The state is left unchanged here; once the fade-in ends the move code is published every
		// frame for the caller to act on.
		case eState.eWaitLoadAnim:
			if(LoadAnimManager.Instance.IsEndFadeIn()){
				m_MoveState = m_NextMoveState;
			}
			break;
		//----------------------
		case eState.eConfirmJumpMap:
			// Uses the same map-open check that guarded opening this dialog in
			// updateCollectWindow.
			if(GlobalData.GetInstance().IsGoogleMapOpen())
			{
				m_Dialog.UpdateMain();
				if(m_Dialog.IsEnd()){
					if(m_Dialog.GetAnswer() == ConfirmWindow.eAnswer.eYes){
						m_CollectWindow.OpenURL();
					}
					// A "no" answer also returns to eMain without opening anything.
					m_State = eState.eMain;
				}
			}
			break;
		//----------------------
		case eState.eConfirmJumpMapAreaPoint:
			if(GlobalData.GetInstance().IsGoogleMapOpen())
			{
				m_Dialog.UpdateMain();
				if(m_Dialog.IsEnd()){
					if(m_Dialog.GetAnswer() == ConfirmWindow.eAnswer.eYes){
						m_AreaPointWindow.OpenURL();
					}
					m_State = eState.eMain;
				}
			}
			break;
		//----------------------
		// チェックインエラー
		case eState.eCheckinError:
			checkinError();
			break;
		//----------------------
		// チェックインエラー再校正
		case eState.eCheckinErrorRetry:
			checkinErrorRetry();
			break;
		//----------------------
		case eState.eChangeTabAnim:
			changeTabAnim();
			break;
		}
	}
	// 友達の特産情報を取得
	private void CalcGetSpecialities()
	{
		LoadingIndicater.Instance.Activate(true);

		// The callback handles both a transport error and a non-success result by leaving the
		// screen.
		GameServer.Player.Get_Specialities( callbackGetSpecialities, m_VisitFriendID, GameServer.eRetry.DialogCancel, null );
	}
	private void callbackGetSpecialities( RDHBase rd )
	{
		if(rd.IsErrorHappened()){
			// Any failure takes the same exit: code 107, hide the indicator, and fade out.
			m_MoveState = 107;	//!< 戻る
			LoadingIndicater.Instance.Deactivate();
			LoadAnimManager.Instance.FadeOut();
			return;
		}

		RDHPlayerGet_Specialities response = (RDHPlayerGet_Specialities)rd;

		GameServer.eResult result = (GameServer.eResult)response.resultCode;
		switch( result )
		{
			case GameServer.eResult.SUCCESS:
				{
					List<int> list = new List<int>();
					// A null ID list leaves the friend with an empty speciality list.
					if( response.specialityIds != null ) {
						foreach( int id in response.specialityIds )
						{
							list.Add(id);
						}
					}
					// 特産情報をセット
					m_CollectWindow.SetFriendSpecialityIDList(list);
					// In the friend path, records are requested only after the friend list is
					// stored, so callbackGetRecords always runs after it.
					this.kickGetRecords();
					m_State = eState.eWaitGetRecored;
				}
				break;
			default:
				m_MoveState = 107;	//!< 戻る
				LoadingIndicater.Instance.Deactivate();
				LoadAnimManager.Instance.FadeOut();
				break;
		}
	}

	private void kickGetRecords()
	{
		GameServer.Location.GetrecordsParam arg = new GameServer.Location.GetrecordsParam();

		// -1 means the player's own ID; any other value is sent as the friend's player ID.
		if(SpecialityTableManager.GetVisitFriendID() == -1){
			arg.playerId = GlobalData.GetInstance().playerLogin.playerId;
		}
		else{
			arg.playerId = SpecialityTableManager.GetVisitFriendID();
		}

		// No automatic retry; checkDeckError shows its own retry dialog instead.
		GameServer.Location.Getrecords(
			this.callbackGetRecords, arg, GameServer.eRetry.None
		);
	}
	private void callbackGetRecords(RDHBase rd)
	{
		if(checkDeckError(rd)){
			LoadingIndicater.Instance.Deactivate();
			return;
		}

		RDHLocationGetrecords response = (RDHLocationGetrecords)rd;
		// The second argument is true when visiting a friend (ID of 1 or more).
		m_AreaPointWindow.SetAreaPointData(response.records, (m_VisitFriendID >= 1));
		m_CollectWindow.SetupList((m_VisitFriendID >= 1));
		m_CollectWindow.Reset();

		m_CollectWindow.Open();
		m_CollectWindow.InitFade();

		// setupCount takes over from here.
		m_State = eState.eSetup;
	}
	/// <summary>
	/// Sorts out the two failure kinds. A transport error opens a yes/no retry dialog and enters
	/// eCheckinErrorRetry. A non-success result opens an OK-only dialog with the result message and
	/// enters eCheckinError. Returns true in either case so the caller stops processing the
	/// response.
	/// </summary>
	private bool checkDeckError(RDHBase rd)
	{
		if(rd.IsErrorHappened()){
			LoadingIndicater.Instance.Deactivate();

			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
			arg.m_strText = GameMessage.Get(GameMessage.eID.SearchText_Network_Error_Retry_Text);
			arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.SearchText_Network_Error_Retry_SubTitle);
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup(arg);
			m_Dialog.Open();

			m_State = eState.eCheckinErrorRetry;
			return true;
		}
		GameServer.eResult result = rd.GetResult();
		if(result != GameServer.eResult.SUCCESS){
			LoadingIndicater.Instance.Deactivate();

			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYes;
			arg.m_strText = result.ToMessageString();
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup(arg);
			m_Dialog.Open();

			m_State = eState.eCheckinError;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Polls the ErrorWindow singleton rather than m_Dialog. Once that window is closed, code 101
	/// is written again on every frame.
	/// </summary>
	private void checkinError()
	{
		if(ErrorWindow.Instance.IsPushButton())
		{
			CommonBlackBoardController.Instance.Hide();
			ErrorWindow.Instance.Close();
		}
		if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
		{
			m_MoveState = 101;
		}
	}
	/// <summary>
	/// Nothing happens while the dialog is open. Yes re-sends the records request and shows the
	/// indicator again; No requests move code 100.
	/// </summary>
	private void checkinErrorRetry()
	{
		m_Dialog.UpdateMain();
		if(m_Dialog.IsEnd()){
			switch(m_Dialog.GetAnswer())
			{
				case ConfirmWindow.eAnswer.eYes:
					this.kickGetRecords();
					LoadingIndicater.Instance.Activate(true);
					m_State = eState.eWaitGetRecored;
					break;
				case ConfirmWindow.eAnswer.eNo:
					m_MoveState = 100;
					break;
			}
		}
	}

	/// <summary>
	/// Clears the friend ID, so the next Setup shows the player's own table unless SetVisitFriendID
	/// is called again.
	/// </summary>
	public void Delete()
	{
		m_VisitFriendID = -1;
		m_State = eState.eMain;
		m_MoveState = -1;
	}

	// 閉じるボタン押下
	private void OnClickReturnButton()
	{
		if(m_State != eState.eMain) {
			return;
		}
		// Only accepted in eMain, so the move cannot be requested during dialogs or tab changes.
		m_MoveState = 101;
	}

	private void OnClickCloseButton()
	{
		// Unlike the return button, this has no state guard, and the code depends on whether a
		// friend is being visited.
		if(m_VisitFriendID > 0){
			m_MoveState = 107;
		}
		else{
			m_MoveState = 100;
		}
	}

	// 検索ボタン押下
	private void OnClickSortButton()
	{
		// Blocked outside eMain or while the detail window is not closed. Otherwise the sort
		// window toggles, and only a fully open window is closed.
		if(m_State != eState.eMain) {
			return;
		}
		if(m_DetailWindow.GetWindowState() != CommonWindowController.eWindowState.eClose) {
			return;
		}
		if(m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			switch(m_eTabType)
			{
			case Tab.eCollect:
				// The friend button is shown only on the collect tab. The sort parameters are
				// taken from whichever tab is active.
				m_SortSelect.DispFriendButton(true);
				m_SortSelect.SetSortParam(m_CollectWindow.GetSortData());
				break;
			case Tab.eAreaPoint:
				m_SortSelect.DispFriendButton(false);
				m_SortSelect.SetSortParam(m_AreaPointWindow.GetSortData());
				break;
			}
			m_SortSelect.Open();
		}
		else if(m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			m_SortSelect.Close();
		}
	}

	// 家紋セット
	public void SetAtlasArray(UIAtlas[] atlas )
	{
		m_AtlasUnitIcon = atlas;
		m_DetailWindow.SetAtlas(atlas);
		if(m_CollectWindow != null)
		{
			m_CollectWindow.SetAtlasArray(atlas);
		}
		if(m_AreaPointWindow != null)
		{
			m_AreaPointWindow.SetAtlasArray(atlas);
		}
	}

	// 地図初期化
	private void initMap()
	{
		if(m_CollectWindow != null)
		{
			m_CollectWindow.InitFade();
		}
	}
	// 地図テクスチャをセットする
	public void SetMapAtlas(UIAtlas atlas)
	{
		if(m_CollectWindow != null)
		{
			m_CollectWindow.SetMapAtlas(atlas);
		}
		if(m_AreaPointWindow != null)
		{
			m_AreaPointWindow.SetMapAtlas(atlas);
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name; unknown names do nothing. Clicks are ignored while
	/// either window is scaling its map or blinking.
	/// </summary>
	public void OnClickTab(GameObject go)
	{
		// タブを切り替え中は戻りません
		if(m_CollectWindow.IsWaitMapScale() || m_CollectWindow.IsBlinkAnim() || m_AreaPointWindow.IsWaitMapScale() || m_AreaPointWindow.IsBlinkAnim()) {
			return;
		}
		switch(go.name){
		case "Collect":		tabCollect();	break;
		case "AreaPoint":		tabAreaPoint();	break;
		}
	}
	// 戻るボタンからの戻れる状態かどうか
	public int GetMoveState()
	{
		return m_MoveState;
	}
	//! タイトルに戻れる状態かどうか
	public bool IsReturnTitleEnable()
	{
		// ソート選択と詳細が開いていない
		return m_State == eState.eMain
		&& m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose
		&& m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eClose ;
	}
	//! タイトルに戻るボタンが押されたときのインスタンスの破棄
	public void DestructForReturnTitle()
	{
		// Destroys this object and clears the static instance and friend ID, so a reloaded scene
		// starts as the player's own table.
		if(this.gameObject != null){
			GameObject.Destroy(this.gameObject);
			mInstance = null;
			m_VisitFriendID = -1;
		}
	}
	//-------------------------------------------
	// ソートダイアログ
	//-------------------------------------------
	private void updateSortSelect()
	{
		// Closing applies no change. Deciding sends the new sort data to whichever tab window is
		// open, checking the collect window first.
		if(m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			SpecialitySortSelectWindow.eAnswer answer = m_SortSelect.GetAnswor();
			if(answer == SpecialitySortSelectWindow.eAnswer.eClose)
			{
				m_SortSelect.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			else if(answer == SpecialitySortSelectWindow.eAnswer.eDecide)
			{
				// ソート
				m_SortSelect.Close();
				CommonBlackBoardController.Instance.Hide();

				if(m_CollectWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					m_CollectWindow.UpdateSortData(m_SortSelect.GetSortData());
				}
				else if(m_AreaPointWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					m_AreaPointWindow.UpdateSortData(m_SortSelect.GetSortData());
				}
			}
		}
	}

	private void updateDetailWindow()
	{
		if(m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			SpecialityDetailWindow.eAnswer answer = m_DetailWindow.GetAnswer();
			// OK closes the window. During a tutorial it also acts like the close button and
			// advances the tutorial.
			if(answer == SpecialityDetailWindow.eAnswer.eOK)
			{
				CommonBlackBoardController.Instance.Hide();
				m_DetailWindow.Close();
				if(TutorialMainManager.Instance != null){
					OnClickCloseButton();
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			else if(answer == SpecialityDetailWindow.eAnswer.eBuilding)
			{
				m_DetailWindow.Close();
				SpecialityParam.eID id = m_CollectWindow.GetSpecialityID();
				SpecialityParam.Element specialityParam = SpecialityParam.Get(id);
				m_InfoWindow.SetupData(specialityParam.m_BuildingID, m_VisitFriendID > 0 || !m_CollectWindow.IsHave());
				m_InfoWindow.Open();
				m_TouchBlockerInfo.SetActive(true);

				m_State = eState.eBuildingInfo;
			}
		}
	}

	//-------------------------------------------
	// 周辺施設
	//-------------------------------------------
	private void updateCollectWindow()
	{
		// Only the active tab's window is updated, and only while in eMain. A map jump is ignored
		// when the map-open flag is off.
		if(m_eTabType == Tab.eCollect)
		{
			m_CollectWindow.UpdateMain();
			switch (m_CollectWindow.GetAnswer())
			{
			// 地図へ
			case SpecialityCollectWindow.eAnswer.eJumpMap:
				if(GlobalData.GetInstance().IsGoogleMapOpen()){
					ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
					arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
					arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
					arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.Speciality_Confirm_JumpMap_SubTitle);
					arg.m_strText = GameMessage.Get(GameMessage.eID.Speciality_Confirm_JumpMap_Text);
					m_Dialog.Setup(arg);
					m_Dialog.Open();

					m_State = eState.eConfirmJumpMap;
				}
				break;
			// 詳細
			case SpecialityCollectWindow.eAnswer.eDetail:
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				m_DetailWindow.UpdateData(m_CollectWindow.GetSpecialityID(),m_CollectWindow.IsHave());
				m_DetailWindow.Open();
				break;
			}
		}
	}

	//-------------------------------------------
	// 都道府県ポイント
	//-------------------------------------------
	private void updateAreaPointWindow()
	{
		if(m_eTabType == Tab.eAreaPoint)
		{
			m_AreaPointWindow.UpdateMain();
			// The area-point answer is compared against the collect window's answer enum.
			switch (m_AreaPointWindow.GetAnswer())
			{
			// 地図へ
			case SpecialityCollectWindow.eAnswer.eJumpMap:
				if(GlobalData.GetInstance().IsGoogleMapOpen()){
					ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
					arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
					arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
					arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.Speciality_Confirm_JumpMap_SubTitle);
					arg.m_strText = GameMessage.Get(GameMessage.eID.Speciality_Confirm_JumpMap_Text);
					m_Dialog.Setup(arg);
					m_Dialog.Open();

					m_State = eState.eConfirmJumpMapAreaPoint;
				}
				break;
			}
		}
	}
	/// <summary>
	/// Tab values index m_Tab, m_TabText and m_Badge at 0 and 1.
	/// </summary>
	private enum Tab
	{
		eCollect,		//!< 周辺施設タブ
		eAreaPoint,		//!< 都道府県ポイントタブ
		eMax,
	}

	public SpecialityTableTab[]	m_Tab = null;

	public UILabel[]	m_TabText = null;

	public CastleBadgeController[] m_Badge = null;

	private Tab m_eTabType = Tab.eCollect;

	public GameObject m_TouchBlocker = null;

	/// <summary>
	/// Enables the matching tab button and shows the touch blocker. The state then stays
	/// eChangeTabAnim until changeTabAnim sees both windows settled.
	/// </summary>
	private void setTab(Tab eTab)
	{
		m_eTabType = eTab;
		switch(m_eTabType)
		{
		case Tab.eCollect:
			m_Tab[0].Enable();
			m_Tab[1].Disable();
			break;
		case Tab.eAreaPoint:
			m_Tab[0].Disable();
			m_Tab[1].Enable();
			break;
		}

		m_TouchBlocker.SetActive(true);
		m_State = eState.eChangeTabAnim;
	}

	/// <summary>
	/// Guarded like tabAreaPoint, and it acts only when the collect window is closed, so clicking
	/// the active tab does nothing. The sort reset comes first so the rebuilt list starts
	/// unfiltered.
	/// </summary>
	private void tabCollect()
	{
		// 通常状態以外の時は守る
		if(m_State != eState.eMain
		|| m_DetailWindow.GetWindowState() != CommonWindowController.eWindowState.eClose
		|| m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose) {
			return;
		}

		if(m_CollectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			resetSortData();

			setTab(Tab.eCollect);

			m_AreaPointWindow.EnableButton(false, true);
			m_AreaPointWindow.Close();
			m_CollectWindow.SetupList((m_VisitFriendID >= 1));
			m_CollectWindow.Reset();
			m_CollectWindow.Open();
			m_CollectWindow.InitFade();
		}
	}

	/// <summary>
	/// Mirror of tabCollect for the area-point tab; InitList rebuilds the area list before it
	/// opens.
	/// </summary>
	private void tabAreaPoint()
	{
		// 通常状態以外の時は守る
		if(m_State != eState.eMain
		|| m_DetailWindow.GetWindowState() != CommonWindowController.eWindowState.eClose
		|| m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose) {
			return;
		}

		if(m_AreaPointWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			resetSortData();

			setTab(Tab.eAreaPoint);

			m_CollectWindow.EnableButton(false, true);
			m_CollectWindow.Close();
			m_AreaPointWindow.InitList();
			m_AreaPointWindow.Open();
			m_AreaPointWindow.InitFade();
		}
	}

	/*! 特産品リセット */
	private void resetSortData()
	{
		// ソートデータのリセット
		m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_All);
		m_SortData.m_eSortType = SpecialitySortSelectWindow.SortType.eDistrict;

		m_SortData.m_eSelectedPref = AreaParam.ePref.eInvalid;
		m_SortData.m_SelectedDistrict = AreaParam.eDistrict.e_Invalid;

		// 絞込
		m_SortSelect.SetSortParam(m_SortData);
	}

	/// <summary>
	/// A close answer only closes the info window. On the next frame the closed state reopens the
	/// detail window and returns to eMain. A building answer stores the speciality ID for the shop
	/// list, starts the fade-in, and queues move code 108.
	/// </summary>
	private void buildingInfo()
	{
		if(m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			ShopBuildingListInfoWindow.eAnswerState answer = m_InfoWindow.GetAnswerState();

			if(answer == ShopBuildingListInfoWindow.eAnswerState.eClose)
			{
				// ウィンドウを閉じる
				m_InfoWindow.Close();
			}
			else if(answer == ShopBuildingListInfoWindow.eAnswerState.eBuilding)
			{
				// ウィンドウを閉じる
				m_InfoWindow.Close();

				// 特産品タブ開く
				SpecialityParam.eID id = m_CollectWindow.GetSpecialityID();
				ShopBuildingListControler.SetSpecialityID(id);

				CommonBlackBoardController.Instance.Hide();
				LoadAnimManager.Instance.FadeIn();
				m_NextMoveState = 108;
				m_State = eState.eWaitLoadAnim;
			}
		}
		else if(m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			m_TouchBlockerInfo.SetActive(false);
			m_DetailWindow.Open();
			m_State = eState.eMain;
		}
	}

	/// <summary>
	/// Returns to eMain only when the selected tab's window is fully open and the other is fully
	/// closed.
	/// </summary>
	private void changeTabAnim()
	{
		switch(m_eTabType)
		{
		case Tab.eCollect:
			if(m_CollectWindow.GetWindowState() != CommonWindowController.eWindowState.eOpen
			|| m_AreaPointWindow.GetWindowState() != CommonWindowController.eWindowState.eClose) {
				return;
			}
			break;
		case Tab.eAreaPoint:
			if(m_CollectWindow.GetWindowState() != CommonWindowController.eWindowState.eClose
			|| m_AreaPointWindow.GetWindowState() != CommonWindowController.eWindowState.eOpen) {
				return;
			}
			break;
		}

		m_TouchBlocker.SetActive(false);
		m_State = eState.eMain;
	}

	/// <summary>
	/// The player's own table shows new-item counts from location save data; a visited friend's
	/// table shows zero on both badges.
	/// </summary>
	public void UpdateBadge()
	{
		if(m_VisitFriendID < 1){
			LocationSaveManager saveData = UserDataManager.Instance.GetLocationManager();
			m_Badge[0].SetNum(saveData.GetNewSpecialityNum(), true);
			m_Badge[1].SetNum(saveData.GetNewAreaNum(), true);
		}
		else{
			m_Badge[0].SetNum(0, true);
			m_Badge[1].SetNum(0, true);
		}
	}

	/// <summary>
	/// Step counter for setupCount. It stays at 2 after setup until Create resets it.
	/// </summary>
	private int m_SetupCount = 0;

	/// <summary>
	/// Cycles the windows: once the collect window is open, switch to area point; once that is
	/// open, switch back; once collect is open again, end the fade and indicator and enter eMain.
	/// Each step waits for a window to report eOpen, so setup spans several frames.
	/// </summary>
	private void setupCount()
	{
		if(m_SetupCount == 0){
			if(m_CollectWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen){
				m_CollectWindow.Close();
				m_AreaPointWindow.Open();
				m_SetupCount ++;
			}
		}
		else if(m_SetupCount == 1){
			if(m_AreaPointWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen){
				m_AreaPointWindow.Close();
				m_CollectWindow.Open();
				m_SetupCount ++;
			}
		}
		else if(m_SetupCount == 2){
			if(m_CollectWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen){
				LoadAnimManager.Instance.FadeOut();
				LoadingIndicater.Instance.Deactivate();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}
		}
	}
}
