/*
 * Runs the search table screen as a state machine that an owner polls through UpdateMain once per
 * frame. Setup resets the selection and requests the search status list. Its callback syncs the
 * list and then requests deck status, and that callback moves to eGetListEnd, which unblocks touch
 * and settles in eMain. Button handlers open confirm dialogs or effects and switch m_State; server
 * callbacks either advance it or, through checkSearchError, send it to eCommonError, which
 * refetches the list. Results for the owner wait in m_Answer until GetAnswer reads and clears
 * them, and the static m_SelectedSearchID narrows the screen to one search when it is set.
 */
using UnityEngine;
public class SearchTableManager : MonoBehaviour
{
	/// <summary>
	/// Compared against the server's result_status after a cast in callbackGetStatus; a value
	/// matching neither case leaves the state at eWaitGetStatus, though the local save still runs.
	/// </summary>
	public enum SearchResultStatus
	{
		eFailure      = 0,  // 失敗
		eSuccess      = 1,  // 成功  
	}

	/// <summary>
	/// Reported to the owner through GetAnswer; eNone means nothing is pending.
	/// </summary>
	public enum eAnswer
	{
		eNone         = 0   ,
		eReturn            ,  //!< 戻る(サーバーエラー時)
		eClose             ,  //!< 閉じる
		eSortie            ,  //!< カードマネージャ画面に遷移
		eBattle            ,  //!< バトル画面に遷移
		eReturnList        ,  //!< リストページに戻る
	}

	/// <summary>
	/// States with no case in UpdateMain do nothing per frame; the send/receive wait states among
	/// them change only when the matching server callback runs.
	/// </summary>
	private enum eState
	{
		eWaitGetStatusList  = 0,  //!< ステータスリスト送受信中
		eWaitGetBattleDeckList = 1,//!< 出撃部隊情報更新中
		eGetListEnd             ,  //!< 初期ローディング終了
		eMain                   ,  //!< メイン処理
		eCommonError            ,  //!< 送受信でエラーが発生したとき（リトライなし） 
		eWaitFirstListError     ,  //!< 初期リスト取得エラー
		eWaitCommonError        ,  //!< 送受信エラーのウインドウ開き中
		eWaitLoadAnim           ,  //!< 出撃演出待機中
		eWaitGetStatus          ,  //!< Get_Status送受信中
		eWaitContinue           ,  //!< Continue送受信中
		eWaitCancel             ,  //!< Cancel送受信中
		eWaitSkip               ,  //!< Skip送受信中
		eWaitFailure            ,  //!< 指定スケジュールが失敗した場合
		eWaitGetReward          ,  //!< 指定スケジュールが成功して未リワード受け取りのデータだった場合
		eCancelConfirm          ,  //!< キャンセルの確認ダイアログ開き中
		eForceClearConfirm      ,  //!< 短縮確認ダイアログ開き中
		eBattleConfirm          ,  //!< バトル確認ダイアログ開き中
		eWaitBattle             ,  //!< バトル出撃待機中
		eSearchClearEffect      ,  //!< 探索成功演出中
		eSearchGetReward        ,  //!< 探索報酬受け取り中
		eEntryError             ,  //!< 所持カードエラー発生中
		eGemShopFow             ,  //!< ジェムショップへの遷移
		eSearchStarted          ,  //!< 探索が開始されました
		eWaitCont				,  //!< 探索再開送受信中
	}

	//! シングルトン
	static public SearchTableManager m_Instance = null ;
	/// <summary>
	/// Set in Awake and cleared in DestructForReturnTitle, so it reads null before the first Awake
	/// and after a return to title.
	/// </summary>
	static public SearchTableManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	//! 演出再生位置
	static public Vector3 RESULT_EFFECT_TAP_POS = new Vector3(0.0f,-150.0f,-15.0f);
	static public Vector3 GET_CARD_TAP_POS = new Vector3(0.0f,-310.0f,-15.0f);
	static public Vector3 TREASURE_BOX_TAP_POS = new Vector3(0.0f,-200.0f,-15.0f);

	/// <summary>
	/// Starts at eMain, but Setup replaces it with eWaitGetStatusList before any list exists.
	/// </summary>
	eState					m_State						= eState.eMain;
	/// <summary>
	/// Holds one pending result; GetAnswer clears it on read.
	/// </summary>
	eAnswer					m_Answer					= eAnswer.eNone ;

	/// <summary>
	/// Active means input is blocked: DisableTouch activates it and EnableTouch hides it, so every
	/// path that blocks touch must reach one of the unblocking points before eMain is usable.
	/// </summary>
	public GameObject		m_TouchBlocker				= null ;		//!< 報酬送受信の間のTouchBlocker

	// 詳細表示ページ
	public SearchTableDetailController	m_Detail				= null ;	

	// リスト表示ページ
	public SearchTableListController		m_List					= null ;

	public CastleBottomTextController m_Terop;

	/// <summary>
	/// Rebuilt by setSearchRewardData for each result and also handed to the search manager.
	/// </summary>
	RDHTypes.SearchRewardData m_SearchRewardData			= null;

	// 報酬演出用
	SearchReward m_SearchReward								= new SearchReward() ;
	GemShopFlow m_GemShopFlow								= new GemShopFlow() ;

	// 所持カードオーバーエラーメッセージ
	public GameObject						m_Edit					= null ;

	public UILabel						m_RyoLabel				= null;

	public TwitterAccess				m_TwitterAccess			= null;

	//! 探索確認画面 
	ConfirmWindowLight						m_Dialog				= new ConfirmWindowLight() ;

	//カードアトラス
	private UIAtlas[]		m_AtlasUnitIcon = null;

	// 通常かスペシャルか
	SearchManager.OpenType	m_eOpenType								= SearchManager.OpenType.eNormal ;

	/// <summary>
	/// updateTabDisp indexes entries 0 and 1, so the array needs at least two tabs ordered to match
	/// the integer values of SearchManager.OpenType.
	/// </summary>
	public SearchTableTab[] m_Tabs							= null;

	public UIButton m_ReturnButton							= null;

	[SerializeField]
	public	UILabel				m_TapText;

	/// <summary>
	/// Static, so it outlives any one instance; while it is not eInvalid the list shows only that
	/// search, the tabs are hidden and the return button is shown.
	/// </summary>
	static SearchParam.eID			m_SelectedSearchID		= SearchParam.eID.eInvalid;

	/// <summary>
	/// Registers this object as the singleton; a later Awake on another instance would replace it.
	/// </summary>
	void Awake()
	{
		m_Instance = this;
	}

	public GameObject GetEdit()
	{
		return m_Edit;
	}

	public UILabel RyoLabel()
	{
		return m_RyoLabel;
	}

	/// <summary>
	/// Static, so it can be called while no instance exists; the value is read when the list
	/// arrives and when list buttons are pressed.
	/// </summary>
	public static void SetSearchID(SearchParam.eID eID)
	{
		m_SelectedSearchID = eID;
	}

	public static void ResetSearchID()
	{
		m_SelectedSearchID = SearchParam.eID.eInvalid;
	}

	public TwitterAccess GetTwitterAccess()
	{
		return m_TwitterAccess;
	}

	/// <summary>
	/// Touch stays blocked and the loading indicator stays on until getListEnd, or until a list
	/// error path takes over.
	/// </summary>
	public void Setup()
	{
		// 選択解除
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();

		// Discards any answer the owner never read, so a stale close or return cannot fire on
		// reopen.
		m_Answer = eAnswer.eNone ;
		m_State = eState.eWaitGetStatusList;
		LoadingIndicater.Instance.Activate( true );
		
		// ステータスリスト情報取得送信
		kickGetStatusList();

		Debug.Log("Setup DisableTouch()");
		DisableTouch();
		
		m_Terop.UpdateText( clsCastleManage.eState.SearchTable );
		
		// 報酬演出セットアップ
		m_SearchReward.Setup();
		
		updateRyoLabel();
		
		DisableTapText();

		m_eOpenType = SearchManager.OpenType.eNormal;
	}


	//! メイン
	public void UpdateMain()
	{
		// 全ステートでできること
		updateSearchData();

		// updateSearchData has already run, so the selected search's time text refreshes in every
		// state, including dialogs and waits.
		switch(m_State)
		{
		// The status list request is in flight; callbackGetStatusList moves the state on.
		case eState.eWaitGetStatusList:  
			break;
			
		case eState.eGetListEnd:  
			getListEnd();
			break;

		case eState.eMain:               
			break;

		case eState.eWaitFirstListError:  
			waitFirstListError();
			break;

		case eState.eCommonError:  
			commonError();
			break;

		case eState.eWaitLoadAnim:		 
			waitLoadAnim();
			break;

		case eState.eForceClearConfirm:
			forceClearConfirm();
			break;

		case eState.eBattleConfirm:
			battleConfirm();
			break ;

		case eState.eCancelConfirm:
			cancelConfirm();
			break;

		case eState.eSearchClearEffect:
			clearEffect();
			break;

		case eState.eEntryError:
			entryError();
			break;

		case eState.eGemShopFow:
			gemShopFlow();
			break;

		case eState.eSearchStarted:
			updateSearchStarted();
			break;
		}
	}

	//! タイトルへ戻れるか
	public bool IsReturnTitleEnable()
	{
		// True only in eMain, that is, while no dialog, effect or request is pending.
		if( m_State == eState.eMain ) 
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/**
	 * 特殊対応 必ずSetupの入り口で呼ぶこと
	 */
	public void DestructForReturnTitle()
	{
		// このクラスでデータをメンバとして持っているのはここだけ。
		ResetSearchID();
		// With the static ID and the selection both cleared, a later Setup builds the full list
		// instead of the single-search view.
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();
		
		if( null != m_SearchReward ){
			m_SearchReward.Destroy() ;
		}
		// Unity's Destroy takes effect at the end of the frame, but m_Instance is cleared at once,
		// so Instance returns null immediately.
		if( null != gameObject ){
			Destroy( gameObject );
			m_Instance = null;
		}
	}

	/**
	 * シーン破棄で呼ばれる
	 */
	public void Delete()
	{
		// Unlike DestructForReturnTitle, this keeps the GameObject and the static search ID; it
		// only stops reward effects and resets the state and the answer.
		if( null != m_SearchReward ){
			m_SearchReward.Destroy() ;
		}

		m_State = eState.eMain;
		m_Answer = eAnswer.eNone;
	}

	//! 回答を渡す
	public eAnswer GetAnswer()
	{
		// Read-and-clear: each answer is delivered once, and a second call in the same frame
		// returns eNone.
		eAnswer answer = m_Answer ;
		m_Answer = eAnswer.eNone ;
		return answer ;
	}

	/**
	 * 探索画面へ
	 */
	public void OnClickListButton( GameObject go )
	{

		Debug.Log("OnClickListButton");

		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		// With a fixed search ID the pressed button is ignored and that search's data is selected
		// instead.
		if( m_SelectedSearchID != SearchParam.eID.eInvalid )
		{
			searchManager.SetSelectedData( searchManager.GetData( m_SelectedSearchID ) );
		}
		else
		{
			// 押されたボタンデータを取得(選択されたデータは更新しない）
			searchManager.SetSelectedData( m_List.GetPushedButtonData( go ) );
		}


		// 選択されたデータを取得
		SearchData data = searchManager.GetSelectedData();

		// For a finished search, callbackRecvWait shows the blackboard and loading indicator and
		// closes the ConfirmWindow, then the status request goes out; the state waits in
		// eWaitGetStatus until callbackGetStatus.
		if( data.eState == SearchData.State.End || data.eState == SearchData.State.GetReward )	//!< チェック&報酬受け取り
		{
			// 報酬送受信の前に待機表示＆エフェクト暗転
			callbackRecvWait();
			kickGetStatus();

			
			Debug.Log("OnClickListButton DisableTouch()");
			DisableTouch();
			m_State = eState.eWaitGetStatus ;
		}
		else if( data.IsBattle() )
		{	// 戦闘仕掛けの確認
			// The search manager owns the battle dialog; battleConfirm polls it each frame until
			// it reports an end.
			DisableTouch();

			searchManager.OpenBattleConfirm( data.eID );

			m_State = eState.eBattleConfirm;
		}
		else
		{
			// Any other state only updates the highlight and the detail page; m_State stays
			// unchanged.
			if( m_SelectedSearchID != SearchParam.eID.eInvalid )
			{
				m_List.ForceUpdateSelectedDisp(data.eID);
			}
			else
			{
				m_List.UpdateSelectedDisp( data );
			}
			m_Detail.UpdateData( data );
		}
	}

	/**
	 * 出撃
	 */
	public void OnClickEntryButton( GameObject go )
	{
		Debug.Log("OnClickEntryButton");

		// 所持カードチェック 
		int iMax = LevelParam.Get( (int)UserDataManager.Instance.GetPlayerDataManager().level ).commander_max;
		// Capacity is the level's commander_max plus the extra capacity; for example 100 + 20 =
		// 120.
		iMax += GlobalData.GetInstance().playerGet.extraCommanderCapacity;
		// The comparison is strict, so with capacity 120 holding 120 cards passes and 121 opens
		// the card-full error.
		if( UserDataManager.Instance.GetCardManager().GetCardNum() > iMax ) //!< 上限を超えて所持していたらエラー
		{
			openEntryErrorDialog();
			m_State = eState.eEntryError;
			return ;
		}

		// waitLoadAnim reports eSortie once this fade-in finishes.
		LoadAnimManager.Instance.FadeIn();
		m_State = eState.eWaitLoadAnim;
	}

	/**
	 * 閉じる
	 */
	public void OnClickCloseButton()
	{
		// Only the answer changes; m_State is left as is, and clearing the static ID makes the
		// next open show the full list.
		Debug.Log("OnClickCloseButton");
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();
		m_Answer = eAnswer.eClose ;
		ResetSearchID();

	}

	/**
	 * リストに戻る（戦略位置から探索が開かれた場合）
	 */
	public void OnClickReturnButton()
	{
		// Same as close but answers eReturnList; the button is visible only when a fixed search ID
		// was set.
		Debug.Log("OnClickReturnButton");
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();
		m_Answer = eAnswer.eReturnList ;
		ResetSearchID();

	}


	/**
	 * 探索キャンセル
	 */
	public void OnClickCancelButton()
	{
		// cancelConfirm polls the ConfirmWindow answer from the next frame on.
		openCancelDialog();
		m_State = eState.eCancelConfirm;
	}

	/**
	 * 探索再開（短縮）
	 */
	public void OnClickForceClearButton()
	{
		// forceClearConfirm polls the use-gem window's answer from the next frame on.
		openForceClearDialog();
		m_State = eState.eForceClearConfirm;
	}

	/// <summary>
	/// Pressing the tab that is already active does nothing; otherwise the selection is cleared and
	/// the list is rebuilt for the new open type.
	/// </summary>
	private void OnClickTab(GameObject go)
	{
		SearchManager.OpenType openType = getOpenType( go );

		if( m_eOpenType == openType )
		{
			return;
		}
		else
		{
			m_eOpenType = openType;
		}

		updateTabDisp();

		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
		searchManager.SetSelectedData( null );

		updateList();
	}

	/// <summary>
	/// Taps on the touch blocker resume a paused card display, but only while the reward flow
	/// allows card checking.
	/// </summary>
	private void OnClickTouchBlocker()
	{
		if( m_SearchReward.IsEnableCheckCard() )
		{
			m_SearchReward.CardPauseOff();
		}
	}

	/// <summary>
	/// The loop is fixed at two tabs; tab i is enabled only when i equals the integer value of
	/// m_eOpenType. Every tab is reactivated first because the fixed-ID view hides them all.
	/// </summary>
	private void updateTabDisp()
	{
		for( int i = 0; i < 2; ++i )
		{
			m_Tabs[ i ].gameObject.SetActive( true );

			if( ( int )m_eOpenType == i )
			{
				m_Tabs[ i ].Enable();
			}
			else
			{
				m_Tabs[ i ].Disable();
			}
		}
	}

	/// <summary>
	/// Chooses the type by the GameObject's name; any name other than "Normal" or "Special" falls
	/// back to eNormal.
	/// </summary>
	private SearchManager.OpenType getOpenType( GameObject go )
	{
		switch( go.name )
		{
		case "Normal":
			return SearchManager.OpenType.eNormal;
		case "Special":
			return SearchManager.OpenType.eSpecial;
		}
		return SearchManager.OpenType.eNormal;
	}

	/// <summary>
	/// These public wrappers forward to m_SearchReward unchanged, so other objects can drive reward
	/// effects through this manager.
	/// </summary>
	public void PlaySuccessEffect()
	{
		m_SearchReward.PlaySuccessEffect();
	}

	public void PlayFailedEffect()
	{
		m_SearchReward.PlayFailedEffect();
	}

	public void PlayResultEffect()
	{
		m_SearchReward.PlayResultEffect();
	}

	public void PlayClearEffect()
	{
		m_SearchReward.PlayClearEffect();
	}

	public void StopEffect()
	{
		m_SearchReward.StopEffect();
	}

	public void PlayTreasureBoxStartToWait()
	{
		m_SearchReward.PlayTreasureBoxStartToWait();
	}
	public void PlayTreasureBoxWaitToEnd()
	{
		m_SearchReward.PlayTreasureBoxWaitToEnd();
	}

	public void StopTreasureBox()
	{
		m_SearchReward.StopTreasureBox();
	}

	public void ShakeTreasureBox(int count)
	{
		m_SearchReward.ShakeTreasureBox( count );
	}

	public void TouchOpenTreasureBox(int count)
	{
		m_SearchReward.TouchOpenTreasureBox( count );
	}

	public void PlayFlashOut()
	{
		m_SearchReward.PlayFlashOut();
	}

	public void PlayFlashIn()
	{
		m_SearchReward.PlayFlashIn();
	}

	/// <summary>
	/// Requires a TweenAlpha on the label or one of its children; GetComponentInChildren also
	/// checks the label's own object.
	/// </summary>
	public void EnableTapText( Vector3 pos )
	{
		m_TapText.gameObject.SetActive( true );
		m_TapText.gameObject.transform.localPosition = pos;
		m_TapText.text = GameMessage.Get( GameMessage.eID.SearchText_Tap );

		TweenAlpha alpha = m_TapText.GetComponentInChildren<TweenAlpha>();

		// Alpha is reset to 0 and the tween is force-reset before playing, so each call restarts
		// the fade from transparent instead of continuing a previous run.
		alpha.alpha = 0.0f;
		alpha.ForceReset( true );
		alpha.Play( true );
	}

	public void DisableTapText()
	{
		m_TapText.gameObject.SetActive( false );
	}

	/// <summary>
	/// Runs every frame in every state; the selected data may be null after a reset, and the detail
	/// page still receives it.
	/// </summary>
	void updateSearchData()
	{
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		searchManager.UpdateCastle();

		m_Detail.UpdateTimeLimitText( searchManager.GetSelectedData() );
	}

	void EnableTouch()
	{
		m_TouchBlocker.SetActive(false) ;
	}

	void DisableTouch()
	{
		m_TouchBlocker.SetActive(true) ;
	}

	/// <summary>
	/// Waits until the loading fade reports its fade-in finished, then fades out, hides the
	/// indicator and opens input, completing the initial load.
	/// </summary>
	void getListEnd()
	{
		if( LoadAnimManager.Instance.IsEndFadeIn() ) 
		{
			LoadAnimManager.Instance.FadeOut();
			LoadingIndicater.Instance.Deactivate();


			Debug.Log("getListEnd() EnableTouch()");
			EnableTouch();
			m_State = eState.eMain;

		}
	}

	// 3.20. 初期リストを取得したときの送受信エラー
	void waitFirstListError()
	{
		// Yes closes the retry window and keeps the loading indicator on; No reports eReturn to
		// the owner.
		ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();

		if( answer == ConfirmWindow.eAnswer.eYes )
		{
			ConfirmWindow.Instance.Close();
			LoadingIndicater.Instance.Activate( true );
		}
		else if( answer == ConfirmWindow.eAnswer.eNo )					
		{
			LoadingIndicater.Instance.Deactivate();
			ConfirmWindow.Instance.Close();
			m_Answer = eAnswer.eReturn;						//! いいえ　でタイトルに戻る
			return ;
		}

		// After the window's state reads closed, the list is requested again and the state returns
		// to eWaitGetStatusList.
		if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ) 
		{
			LoadingIndicater.Instance.Activate( true );

			kickGetStatusList();
			m_State = eState.eWaitGetStatusList;
		}
	}

	// 3.21. 報酬受け取りでエラーが発生したとき
	void commonError()
	{
		// The error button only starts the close; the refetch waits until the window reports fully
		// closed.
		if( ErrorWindow.Instance.IsPushButton() )
		{
			ErrorWindow.Instance.Close();
		}

		// The refetch goes through callbackGetStatusListError, so another failure leads back to
		// eCommonError and to this window again.
		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			LoadingIndicater.Instance.Activate( true );
			
			kickGetStatusListError();
			m_State = eState.eWaitCommonError;
		}

	}

	// 3.22. 出撃演出処理
	void waitLoadAnim()
	{
		// The state is not changed here, so eSortie is assigned again on each frame the fade
		// reports finished, until the owner acts.
		if( LoadAnimManager.Instance.IsEndFadeIn() )
		{
			m_Answer = eAnswer.eSortie ;
		}
	}
//	［続行］を選択
	void openContinueDialog()
	{
		Debug.Log("openContinueDialog DisableTouch()");
		DisableTouch();

		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

		ConfirmWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.SearchText_Continue_Confirm_Text ) );
		ConfirmWindow.Instance.SetSubTitle( GameMessage.Get( GameMessage.eID.SearchText_Continue_Confirm_Sub ) );
		ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
		ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );

		ConfirmWindow.Instance.Open();
	}

	void openCancelDialog()
	{
		Debug.Log("openCancelDialog DisableTouch()");
		DisableTouch();

		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		ConfirmWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.SearchText_Cancel_Confirm_Text ) );
		ConfirmWindow.Instance.SetSubTitle( GameMessage.Get( GameMessage.eID.SearchText_Cancel_Confirm_Sub ) );
		ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
		ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
		
		ConfirmWindow.Instance.Open();
	}

	/// <summary>
	/// CloseImmediate drops any previous use-gem window before SetupData prepares it for the
	/// shortening display.
	/// </summary>
	void openForceClearDialog()
	{
		Debug.Log("openForceClearDialog DisableTouch()");
		DisableTouch();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
		SearchData data = searchManager.GetSelectedData();

		UseGemConfirmWindow.Instance.CloseImmediate();
		UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eSearchShortening);
		UseGemConfirmWindow.Instance.Open();
	}

	/// <summary>
	/// Closes the shared ConfirmWindow whether or not it was opened by this screen.
	/// </summary>
	void closeDialog()
	{
		ConfirmWindow.Instance.Close();
	}

	// 3.12. キャンセルの確認
	void cancelConfirm()
	{
		// はい、いいえボタンダイアログを出す
		switch( ConfirmWindow.Instance.GetAnswer() )
		{
		// Yes sends the abort request and holds in eWaitCancel; only callbackSearchCancel leaves
		// that state.
		case ConfirmWindow.eAnswer.eYes:
			LoadingIndicater.Instance.Activate( true );
			kickSearchCancel();
			closeDialog();
			m_State = eState.eWaitCancel;
			break;
		// No restores the screen exactly: dialog closed, blackboard hidden, touch unblocked.
		case ConfirmWindow.eAnswer.eNo:
			closeDialog();
			CommonBlackBoardController.Instance.Hide();
			Debug.Log("cancelConfirm EnableTouch()");
			EnableTouch();
			m_State = eState.eMain;
			break;
		}
	}
	
	// 3.13. 短縮の確認
	void forceClearConfirm()
	{
		// Any answer other than eClose or eYes keeps the state in eForceClearConfirm and polls
		// again next frame.
		UseGemConfirmWindow.eAnswerState answer = UseGemConfirmWindow.Instance.GetAnswerState();
		// はい、いいえボタンダイアログを出す
		
		if( answer == UseGemConfirmWindow.eAnswerState.eClose )
		{
			UseGemConfirmWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
			Debug.Log("forceClearConfirm EnableTouch()");
			EnableTouch();
			m_State = eState.eMain;
		}
		else if( answer == UseGemConfirmWindow.eAnswerState.eYes )
		{
			SearchManager searchManager		= UserDataManager.Instance.GetSearchManager();
			SearchData	  data				= searchManager.GetSelectedData();
			SearchParam.Element searchParam		= SearchParam.Get( data.eID );

			// The skip cost is compared with the player's ryo: with cost 30, ryo 20 opens the gem
			// shop, while ryo 30 sends the skip, since the comparison is strict.
			int skipCost = GlobalData.GetInstance().GetSearchSkipCost();

			UseGemConfirmWindow.Instance.Close();

			// 所持ジェムを比較しエラーか確認する
			if( skipCost > UserDataManager.Instance.GetPlayerDataManager().ryo  )
			{
				// ショップを開く。
				m_GemShopFlow.Open( this.m_Edit, m_RyoLabel );
				m_State = eState.eGemShopFow;
			}
			else
			{
				LoadingIndicater.Instance.Activate( true );

				// スキップの送受信
				kickSearchSkip();
				m_State = eState.eWaitSkip;
			}
		}
	}

	// 3.14. バトルを仕掛ける前の確認
	void battleConfirm()
	{
		// UpdateBattleConfirm is called every frame so the search manager can advance its own
		// dialog until IsEndBattleConfirm reports true.
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		searchManager.UpdateBattleConfirm();
		if( searchManager.IsEndBattleConfirm() )
		{
			SearchData	  data = searchManager.GetSelectedData();
			switch( searchManager.GetAnswerBattleConfirm() )
			{
			// eWaitBattle has no UpdateMain case, so the screen stays idle after answering eBattle
			// until the owner changes scenes or calls Setup or Delete.
			case ConfirmWindow.eAnswer.eYes:
				searchManager.SetupBattle( data.eID );
				CommonBlackBoardController.Instance.Hide();
				LoadAnimManager.Instance.FadeIn();
				m_State = eState.eWaitBattle;
				m_Answer = eAnswer.eBattle;
				break;
			// No undoes the battle set on the data and saves the change locally before returning
			// to eMain.
			case ConfirmWindow.eAnswer.eNo:
				CommonBlackBoardController.Instance.Hide();
				
				Debug.Log("battleConfirm() EnableTouch()");
				EnableTouch();
				data.CancelBattle();
				LocalSaveDataManager.Instance.Save();
				m_State = eState.eMain;
				break;
			}
		}
	}

	//! (1)リスト取得送受信
	void kickGetStatusList()
	{
		GameServer.Search.Get_Status_List( callbackGetStatusList);
	}

	/// <summary>
	/// On failure, checkFirstListError has already opened the retry window, so only the state
	/// changes here.
	/// </summary>
	void callbackGetStatusList( RDHBase rd )
	{
		RDHSearchGet_Status_List list = ( RDHSearchGet_Status_List )rd;

		if( checkFirstListError( rd ) )
		{
			m_State = eState.eWaitFirstListError ;
			return ;
		}

		// 受信データを同期
		UserDataManager.Instance.GetSearchManager().SyncSearchData( list );
		// The list is rebuilt from the synced data before the fixed ID is resolved, so the
		// highlight and detail refer to fresh data.
		updateList();

		// 指定探索が選択されていた場合
		if( m_SelectedSearchID != SearchParam.eID.eInvalid )
		{
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			SearchData data = searchManager.GetData( m_SelectedSearchID );
			
			// If the fixed ID is missing from the synced data, nothing is selected and the detail
			// page is cleared.
			if( data != null )
			{
				searchManager.SetSelectedData( data );
				m_List.ForceUpdateSelectedDisp( m_SelectedSearchID );
				m_Detail.UpdateData( data );
			}
			else
			{
				m_Detail.UpdateData( null );
			}

			foreach( SearchTableTab tab in m_Tabs )
			{
				tab.gameObject.SetActive( false );
			}

			enableReturnButton();
		}
		else
		{
			updateTabDisp();
			disableReturnButton();
		}

		// The deck status request is chained here, so the deck data is loaded after the list and
		// before eGetListEnd.
		m_State = eState.eWaitGetBattleDeckList;
		kickGetBattleDeckList();
	}

	void kickGetBattleDeckList()
	{
		GameServer.Commander.Getdeckstatus( callbackGetBattleDeckList);
	}

	/// <summary>
	/// A failure here is not retried: the loading indicator goes off and the owner receives eReturn
	/// while the touch blocker stays active.
	/// </summary>
	void callbackGetBattleDeckList( RDHBase rd )
	{
		RDHCommanderGetdeckstatus list = ( RDHCommanderGetdeckstatus )rd;

		if( list.IsErrorHappened() || list.GetResult() != GameServer.eResult.SUCCESS )
		{
			LoadingIndicater.Instance.Deactivate();
			m_Answer = eAnswer.eReturn;
			return ;
		}

		GlobalData.GetInstance().SetDeckStatus( list.status );

		m_State = eState.eGetListEnd;
	}


	//! エラー発生時リスト取得
	void kickGetStatusListError()
	{
		GameServer.Search.Get_Status_List( callbackGetStatusListError);
	}
	/// <summary>
	/// Same sync as callbackGetStatusList, but failures go through checkSearchError, and success
	/// finishes directly in eMain without refreshing deck status.
	/// </summary>
	void callbackGetStatusListError( RDHBase rd )
	{
		RDHSearchGet_Status_List list = ( RDHSearchGet_Status_List )rd;

		if( checkSearchError( rd ) )
		{	// エラー発生したので抜ける
			return ;
		}

		// 受信データを同期
		UserDataManager.Instance.GetSearchManager().SyncSearchData( list );
		updateList();

		// 指定探索が選択されていた場合
		if( m_SelectedSearchID != SearchParam.eID.eInvalid )
		{
			SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
			SearchData data = searchManager.GetData( m_SelectedSearchID );
			
			if( data != null )
			{
				searchManager.SetSelectedData( data );
				m_List.ForceUpdateSelectedDisp( m_SelectedSearchID );
				m_Detail.UpdateData( data );
			}
			else
			{
				m_Detail.UpdateData( null );
			}

			foreach( SearchTableTab tab in m_Tabs )
			{
				tab.gameObject.SetActive( false );
			}

			enableReturnButton();
		}
		else
		{
			updateTabDisp();
			disableReturnButton();
		}

		// Ends the wait display and unblocks touch because no getListEnd step follows on this
		// path.
		callbackRecvWaitEnd();

		Debug.Log("callbackGetStatusListError EnableTouch()");
		EnableTouch();
		m_State = eState.eMain;
	}

	//! (1)ステータス情報の送受信
	void kickGetStatus()
	{
		// The request is keyed by the selected search's ID and deck number.
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		RDHTypes.SearchStartData sendData = new RDHTypes.SearchStartData();
		sendData.search_id = (int)data.eID;
		sendData.deck_id = data.iDeckNo;

		GameServer.Search.Get_Status( callbackGetStatus, sendData ) ;
	}

	/// <summary>
	/// The loading indicator goes off before the error check, so it is hidden on both outcomes.
	/// </summary>
	void callbackGetStatus( RDHBase rd )
	{
		LoadingIndicater.Instance.Deactivate();

		if( checkSearchError( rd ) )
		{	// エラー発生したので抜ける
			return ;
		}

		RDHSearchGet_Status status = (RDHSearchGet_Status)rd;
		RDHTypes.SearchResultData result = status.resultData;

		UserDataManager.Instance.GetSearchManager().SetRewardSearchID( (SearchParam.eID)result.search_id );
		switch( ( SearchResultStatus )result.result_status )
		{
		// On success the local data is marked GetReward and the treasure box effect starts;
		// clearEffect then follows the effect until it ends.
		case SearchResultStatus.eSuccess:

			setSearchRewardData( result );
			searchSuccess( (SearchParam.eID)result.search_id ); //!< メモリ上では探索成功済みとしておく

			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			DisableTouch();

			m_SearchReward.FadeInTreasureBox( result );
			m_State = eState.eSearchClearEffect;
			break;

		// On failure the result and reward data are stored but the local state is not marked, and
		// the same treasure box effect path runs.
		case SearchResultStatus.eFailure:
			
			UserDataManager.Instance.GetSearchManager().SearchResultData = result;
			setSearchRewardData( result );


			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			DisableTouch();

			m_SearchReward.FadeInTreasureBox( status.resultData );
			m_State = eState.eSearchClearEffect;

			break;

		}
		// Saves locally after either case, so the local copy of the search data is persisted.
		LocalSaveDataManager.Instance.Save();
	}

	//! (2)続行報酬 
	void kickSearchContinue()
	{
		// Uses the selected data's ID and deck to ask the server to proceed with the same search.
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		RDHTypes.SearchStartData sendData = new RDHTypes.SearchStartData();
		sendData.search_id = (int)data.eID;
		sendData.deck_id = data.iDeckNo;;
		GameServer.Search.Proceed( callbackSearchContinue,sendData ) ;
	}

	/// <summary>
	/// On success the search starts again locally from the returned schedule, then the started
	/// notice opens and updateSearchStarted waits for it.
	/// </summary>
	void callbackSearchContinue( RDHBase rd )
	{
		if( checkSearchError( rd ) )
		{	// エラー発生したので抜ける
			return ;
		}

		RDHSearchProceed cont = (RDHSearchProceed) rd;

		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		RDHTypes.SearchScheduleData startData = cont.startResult;

		searchManager.Start( startData );
		updateList();

		LoadingIndicater.Instance.Deactivate();

		LocalSaveDataManager.Instance.Save();

		openStartedDialog();
		m_State = eState.eSearchStarted;
	}

	/// <summary>
	/// STR1 in the message is replaced by the search manager's return string for the search's ID
	/// and level; ErrorWindow serves as the notice window.
	/// </summary>
	void openStartedDialog()
	{
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
		SearchData data = searchManager.GetSelectedData();

		// 多言語対応
		string infomationText;
		infomationText = GameMessage.Get( GameMessage.eID.SearchText_Started_Text, GameMessage.eKeyword.STR1, searchManager.GetReturnStr(data.eID, data.iLevel ) );
		
		ErrorWindow.Instance.SetText( infomationText ); 
		ErrorWindow.Instance.Open();
	}

	/// <summary>
	/// Hides the blocker directly, with the same effect as EnableTouch, once the notice window
	/// reports closed.
	/// </summary>
	void updateSearchStarted()
	{
		if( ErrorWindow.Instance.IsPushButton() ) 
		{
			CommonBlackBoardController.Instance.Hide();

			ErrorWindow.Instance.Close();
		}

		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			m_TouchBlocker.SetActive( false );

			m_State = eState.eMain;
		}
	}

	// (1.1)探索キャンセル
	/**
	 * (3)探索キャンセル送信
	 */
	void kickSearchCancel()
	{
		// The abort request uses the selected search's ID and deck number.
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		RDHTypes.SearchStartData startData = new RDHTypes.SearchStartData();

		startData.search_id = ( int ) data.eID;
		startData.deck_id = data.iDeckNo;

		GameServer.Search.Abort( callbackSearchCancel ,startData );
	}

	/// <summary>
	/// Touch is unblocked before the abort effect starts, and clearEffect ends the state once that
	/// effect finishes.
	/// </summary>
	void callbackSearchCancel( RDHBase rd )
	{
		if( checkSearchError( rd ) )
		{	// エラー発生したので抜ける
			return ;
		}

		LoadingIndicater.Instance.Deactivate();

		Debug.Log("callbackSearchCancel EnableTouch()");
		EnableTouch();
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		data.Cancel();
		updateList();
		m_Detail.UpdateData( null );

		LocalSaveDataManager.Instance.Save();

		m_SearchReward.PlayAbort();
		m_State = eState.eSearchClearEffect;
	}

	// (1.2)探索短縮		
	/**
	 * (4)探索スキップ送受信
	 */
	void kickSearchSkip()
	{
		// The skip request wraps the same ID and deck start data inside a SkipParam.
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		GameServer.Search.SkipParam sendData = new GameServer.Search.SkipParam();
		sendData.startData = new RDHTypes.SearchStartData();
		sendData.startData.search_id = (int)data.eID;
		sendData.startData.deck_id = data.iDeckNo;
		GameServer.Search.Skip( callbackSearchSkip, sendData );
	}
	
	void callbackSearchSkip( RDHBase rd )
	{
		if( checkSearchError( rd ) )
		{	// エラー発生したので抜ける
			return ;
		}

		RDHSearchSkip skip = (RDHSearchSkip)rd;
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		// リフレッシュ
		UserDataManager.Instance.GetPlayerDataManager().ryo = skip.limitedRyo + skip.unlimitedRyo;
		updateRyoLabel();

		// 選ばれたdataをもとになるデータが返ってこないので取得しなおす。
		SearchData selectedData = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		SearchData datas = searchManager.GetData( selectedData.eID );

		datas.ForceClear();	//!< データ更新

		// Clearing the selection before the display updates leaves no highlighted row and an empty
		// detail page.
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();

		m_List.UpdateSelectedDisp( null );
		m_Detail.UpdateData( null );

		callbackRecvWaitEnd();
		EnableTouch();
		m_State = eState.eMain;

		
		LocalSaveDataManager.Instance.Save();
	}

	/**
	 * 探索報酬＆エフェクト
	 */	
	void playSuccessEffect(RDHTypes.SearchResultData result)
	{
		setSearchRewardData( result );
		searchSuccess( (SearchParam.eID)result.search_id ); //!< メモリ上では探索成功済みとしておく

		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

		DisableTouch();
		
		m_SearchReward.FadeInTreasureBox( result );
		m_State = eState.eSearchClearEffect;
	}

	//! 送受信待
	void callbackRecvWait()
	{
		// Shows the blackboard and the loading indicator and closes the ConfirmWindow;
		// callbackRecvWaitEnd reverses the first two.
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		LoadingIndicater.Instance.Activate( true );

		closeDialog();
	}

	//! 送受信待終わり
	void callbackRecvWaitEnd()
	{
		CommonBlackBoardController.Instance.Hide();
		LoadingIndicater.Instance.Deactivate();
	}

	/// <summary>
	/// Picks the single-search list when a fixed ID is set, and otherwise the full list filtered by
	/// the current open type; both paths clear the detail page.
	/// </summary>
	void updateList()
	{
		if( m_SelectedSearchID != SearchParam.eID.eInvalid )
		{
			updateListFromSearchID();
		}
		else
		{
			UserDataManager.Instance.GetSearchManager().CreateSearchDataList();
			UserDataManager.Instance.GetSearchManager().CreateOpenTypeList( m_eOpenType );
			m_List.Setup( SearchParam.eID.eInvalid );
			m_Detail.UpdateData( null );
		}
	}

	void updateListFromSearchID()
	{
		UserDataManager.Instance.GetSearchManager().AddSelectSearchData( m_SelectedSearchID );
		UserDataManager.Instance.GetSearchManager().CreateOpenTypeList( m_eOpenType );
		m_List.Setup( m_SelectedSearchID );
		m_Detail.UpdateData( null );
	}

	/// <summary>
	/// Copies the reward fields from the result and adds running totals; for example ryo 100 held
	/// plus 25 rewarded gives ryo_total 125.
	/// </summary>
	void setSearchRewardData( RDHTypes.SearchResultData result )
	{
		m_SearchRewardData = new RDHTypes.SearchRewardData();

		SearchParam.Element searchParam = SearchParam.Get( (SearchParam.eID)result.search_id );

		m_SearchRewardData.search_id = result.search_id;
		m_SearchRewardData.count = result.count;
		m_SearchRewardData.deck_id = result.deck_id;
		m_SearchRewardData.zeni = result.zeni;
		m_SearchRewardData.food = result.food;
		m_SearchRewardData.ryo = result.ryo;
		m_SearchRewardData.exp = result.exp;
		m_SearchRewardData.gacha_point = result.gacha_point;

		// A null commanders array leaves the new record's default value in place.
		if( result.commanders != null )
		{
			m_SearchRewardData.commanders = result.commanders;
		}

		m_SearchRewardData.buildingIds = result.buildingIds;
		m_SearchRewardData.bgIds = result.bgIds; 
		m_SearchRewardData.effectIds = result.effectIds;

		PlayerDataManager dataManager = UserDataManager.Instance.GetPlayerDataManager();

		m_SearchRewardData.ryo_total = dataManager.ryo + result.ryo;
		m_SearchRewardData.exp_total = dataManager.exp + result.exp;
		// The gacha total is based on the player's friendPoint.
		m_SearchRewardData.gacha_point_total = dataManager.friendPoint + result.gacha_point;

		UserDataManager.Instance.GetSearchManager().SearchRewardData = m_SearchRewardData;
		UserDataManager.Instance.GetSearchManager().SearchResultData = result;

		// 報酬表示用の探索IDを設定
		UserDataManager.Instance.GetSearchManager().SetRewardSearchID( (SearchParam.eID)m_SearchRewardData.search_id );
	}

	// 探索失敗で報酬データがないときの類似版
	void setSearchFailedData(int search_id, int deck_id)
	{
		// Builds a reward record holding only the search ID and deck, then publishes it like
		// setSearchRewardData.
		m_SearchRewardData = new RDHTypes.SearchRewardData();
		
		SearchParam.Element searchParam = SearchParam.Get( (SearchParam.eID)search_id );
		
		m_SearchRewardData.search_id = search_id;
		m_SearchRewardData.deck_id = deck_id;
		
		UserDataManager.Instance.GetSearchManager().SearchRewardData = m_SearchRewardData;
		
		// 報酬表示用の探索IDを設定
		UserDataManager.Instance.GetSearchManager().SetRewardSearchID( (SearchParam.eID)m_SearchRewardData.search_id );
	}

	/// <summary>
	/// Dims the screen, blocks touch and hands the failure effect to m_SearchReward.
	/// </summary>
	void playFailed()
	{
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

		Debug.Log("playFailed() DisableTouch()");
		DisableTouch();

		m_SearchReward.PlayFailed();
	}

	/// <summary>
	/// Advances the reward effect every frame; the branch runs only after IsEnd, and an answer not
	/// handled here leaves the state in place to re-check next frame.
	/// </summary>
	void clearEffect()
	{
		// 報酬演出の更新
		m_SearchReward.UpdateMain();
		if( m_SearchReward.IsEnd() ) 
		{
			Debug.Log("m_SearchReward.IsEnd()");
			m_SearchReward.StopPaperSnow();
			switch(m_SearchReward.GetAnswer())
			{
			case SearchReward.Answer.eClose:
				updateList();

				Debug.Log("clearEffect() EnableTouch()");
				EnableTouch();

				m_State = eState.eMain;
				break;

			// Continue shows the wait display and sends Proceed; callbackSearchContinue ends the
			// wait state.
			case SearchReward.Answer.eContinue:
				callbackRecvWait();
				kickSearchContinue();
				m_State = eState.eWaitContinue;
				break;

			// Revived sends the Cont request; callbackSearchCont ends the wait state.
			case SearchReward.Answer.eRevived:
				kickSearchCont();
				m_State = eState.eWaitCont;
				break;

			case SearchReward.Answer.eError:
				CastleCharaWindowController.Instance.UpdateMain();	// ここでしか毎フレーム呼ばないので、ここで呼んでおく

				// ダイアログ出てたら無視
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					CastleCharaWindowController.Instance.m_Window.CloseImmediate();
					m_State = eState.eCommonError;
				}
				break;
			}

		}
	}

	/// <summary>
	/// Changes only the local copy; the caller's LocalSaveDataManager.Save persists it.
	/// </summary>
	void searchSuccess( SearchParam.eID eID )
	{
		UserDataManager.Instance.GetSearchManager().GetData( eID ).eState = SearchData.State.GetReward;
	}

	//! カードアトラスをセット
	public void SetAtlasArray( UIAtlas[] atlas)
	{
		m_AtlasUnitIcon = atlas;
	}

	//! カードアトラス配列取得
	public UIAtlas[] GetAtlasArray()
	{
		return m_AtlasUnitIcon;
	}

	/// <summary>
	/// Uses the NguiFrontGame layer for the blackboard, while the other dialogs here use
	/// NguiHeightGame.
	/// </summary>
	void openEntryErrorDialog()
	{
		ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.SearchText_CardFull ) ); 
		ErrorWindow.Instance.Open();
		Debug.Log("openEntryErrorDialog DisableTouch()");
		DisableTouch();

		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
	}

	/// <summary>
	/// The button only starts the close; touch comes back once the window reports fully closed.
	/// </summary>
	void entryError()
	{
		if( ErrorWindow.Instance.IsPushButton() ) 
		{
			ErrorWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
		}

		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			Debug.Log("entryError() EnableTouch()");
			EnableTouch();
			m_State = eState.eMain;
		}
	}

	//! ジェムショップ遷移
	void gemShopFlow()
	{
		// When the shop flow ends, the use-gem window reopens and the state returns to
		// eForceClearConfirm, so the skip is checked again against the new balance.
		m_GemShopFlow.UpdateMain();
		if( m_GemShopFlow.IsEnd() )
		{
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eSearchShortening);
			UseGemConfirmWindow.Instance.Open();

			m_State = eState.eForceClearConfirm;
		}
	}

	/// <summary>
	/// A transport error is checked first and shows the request's own message; a non-SUCCESS result
	/// code shows its mapped text. Both cases hide loading, open the ErrorWindow and set
	/// eCommonError, so a caller must return as soon as this is true.
	/// </summary>
	bool checkSearchError( RDHBase rd )
	{
		if( rd.IsErrorHappened() )
		{
			LoadingIndicater.Instance.Deactivate();
			
			ErrorWindow.Instance.SetText( rd.GetNetErrorMsg() );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError ;
			return true;
		}

		GameServer.eResult result = rd.GetResult();


		if( result != GameServer.eResult.SUCCESS )
		{
			LoadingIndicater.Instance.Deactivate();

			ErrorWindow.Instance.SetText( result.ToMessageString() );
			ErrorWindow.Instance.Open();

			m_State = eState.eCommonError ;
			return true;
		}

		return false;
	}

	/// <summary>
	/// The retry variant uses the ConfirmWindow and leaves m_State unchanged; the caller sets
	/// eWaitFirstListError.
	/// </summary>
	bool checkFirstListError( RDHBase rd )
	{
		if( rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS )
		{
			LoadingIndicater.Instance.Deactivate();

			string message = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_Text );
			ConfirmWindow.Instance.SetText( message );
			ConfirmWindow.Instance.SetSubTitle( GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_SubTitle ) );
			ConfirmWindow.Instance.Open();


			return true;
		}

		return false;
	}

	/**
	 * 復活送受信
	 */
	void kickSearchCont()
	{
		// The revive request wraps the selected search's ID and deck inside a ContParam.
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		
		GameServer.Search.ContParam sendData = new GameServer.Search.ContParam();
		sendData.startData = new RDHTypes.SearchStartData();
		sendData.startData.search_id = (int)data.eID;
		sendData.startData.deck_id = data.iDeckNo;
		
		GameServer.Search.Cont( callbackSearchCont, sendData );
		m_State = eState.eWaitCont;
	}
	
	

	/**
	 * 探索の続行コールバック
	 */
	void callbackSearchCont( RDHBase rd )
	{
		// The loading indicator goes off before the error check, so it is hidden on both outcomes.
		LoadingIndicater.Instance.Deactivate();
		if( checkSearchError( rd ) )
		{	// エラー発生したので抜ける
			return ;
		}

		RDHSearchCont cont = (RDHSearchCont) rd;

		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		RDHTypes.SearchScheduleData startData = cont.startResult;
		
		// リフレッシュ
		UserDataManager.Instance.GetPlayerDataManager().ryo = cont.limitedRyo + cont.unlimitedRyo;
		updateRyoLabel();

		searchManager.Start( startData );

		LoadingIndicater.Instance.Deactivate();

		LocalSaveDataManager.Instance.Save();

		updateList();
		openStartedDialog();
		m_State = eState.eSearchStarted;
	}

	//! 所持ryo更新
	void updateRyoLabel()
	{
		// Shows the player's current ryo; callers refresh it after any change to that value.
		PlayerDataManager playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
		m_RyoLabel.text = playerDataManager.ryo.ToString();
	}

	/// <summary>
	/// Shown only in the fixed-ID view, where it leads to OnClickReturnButton.
	/// </summary>
	private void enableReturnButton()
	{
		m_ReturnButton.gameObject.SetActive( true );
	}

	private void disableReturnButton()
	{
		m_ReturnButton.gameObject.SetActive( false );
	}
}
