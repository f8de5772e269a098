/*
 * Runs the castle-town selection screen as a frame-polled state machine: Setup loads the player's
 * current town into the castle view, icon list and preview, and UpdateMain, called every frame
 * afterwards, moves m_State between modal steps by polling windows, fade animations and server
 * callbacks. UI callbacks only start a flow when m_State is eCastleMain, then open a window,
 * enable m_TouchBlocker and switch state. Most flows end by hiding the black board, disabling the
 * blocker and returning to eCastleMain. The flows are moving to a town, renaming it, buying extra
 * town capacity, and the ryo shop. m_MoveState is the only result exposed to the owner, through
 * GetMoveState.
 */
using UnityEngine;

public class CastleSelectManager : MonoBehaviour 
{
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // DataMember
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //StateMachine
    private enum eState : int
	{
		eWaitInitDrawPreview = 0,
		eCastleMain,
		eWaitBlackBoardFadeIn,
		eWaitDrawPreview,
		eWaitBlackBoardFadeOut,
		eWaitConfirmForCastleMove,
		eWaitTownSaveForCastleMove,
		eWaitInputCastleName,
		eWaitTownSaveForCastleName,
		eWaitConfirmForCastleAdd,
		eWaitPlayerIncleaseTownCapacity,
		eShortRyo,
		eConfirmAdult,
		eWaitLoadAnimForRyoShop,
		eWaitShopGetList,
		eRyoShop,
		eWaitLoadAnimCloseForRyoShopReturn,
		eWaitLoadAnimOpenForRyoShopReturn,
		eCastleLimitOver,
	}
    /// <summary>
    /// Drives the switch in UpdateMain. The eCastleMain initialiser is only a default, because
    /// Setup sets eWaitInitDrawPreview.
    /// </summary>
    private eState m_State   = eState.eCastleMain;
    /// <summary>
    /// Holds the state the ryo-shop flow started from, so that eWaitLoadAnimOpenForRyoShopReturn
    /// can reopen the capacity confirm when the shop was entered from eWaitConfirmForCastleAdd.
    /// </summary>
    private eState m_OldState= eState.eCastleMain;
    private eState m_NextState= eState.eCastleMain;


    private UIAtlas[] m_AtlasCastleIcon;

	public GameObject m_EditObject;

    public CastleEstateDispController m_Hougyoku;

    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // Runtime
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public UIButton m_ButtonDecide;
    public CastleDispController m_CastleObject;
    public CastleSelectListController m_CastleIconList;
    public CastleSelectPreviewManager m_PreviewManager;
    public GameObject m_PreviewCover;
    /// <summary>
    /// Town ID whose preview is currently drawn. Whenever the selection differs from it,
    /// m_PreviewCover is shown until the preview is redrawn through OnClickPreviewCover.
    /// </summary>
    private int m_PreviewingCastleIndex;

    public CastleSelectInputWindow m_InputWindow;

	public CastleBottomTextController m_Terop;

    public GameObject m_DragIconCastlePrefab;
    private GameObject m_DragIconCastle;

    /// <summary>
    /// Castle picked in the list, which is not saved until the move is confirmed. UpdateMain
    /// dereferences it every frame, so Setup must run first.
    /// </summary>
    private CastleSelectDetailData m_SelectedDetailData;
    /// <summary>
    /// Follows the last clicked or dropped town, and is the ID whose name the rename input starts
    /// from.
    /// </summary>
    private int m_SelectedTownID;

    /// <summary>
    /// The press, drag and click fields are set in OnPressCastleListButton. The drag handler clears
    /// m_bClickEnabled, and the release handler uses these fields to tell a tap from a drag.
    /// </summary>
    private GameObject m_PressedObject;
    private Vector3 m_DragStartedPos;
    private bool m_bDragStarted;
    private bool m_bClickEnabled;

    /// <summary>
    /// Half the screen size in UI units, subtracted from touch positions so the drag icon is placed
    /// relative to the screen centre.
    /// </summary>
    private Vector3 m_ScreenCenter;

    /// <summary>
    /// Is -1 after Setup or Delete, 100 after the return or close button, and 106 after a
    /// successful move save. The owner reads it through GetMoveState.
    /// </summary>
    private int m_MoveState;

	/// <summary>
	/// Enabled whenever a window or transition starts, and disabled on every path that returns to
	/// eCastleMain.
	/// </summary>
	public Collider m_TouchBlocker;

    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // Singleton
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static CastleSelectManager mInstance = null;
    public static CastleSelectManager Instance {
        get {
            return mInstance;
        }
    }

    /// <summary>
    /// The most recently awakened instance becomes the singleton. DestructForReturnTitle clears it
    /// again.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // Function
    //////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Setup()
    {
        // With a 1280x720 screen and a pixel adjustment of 1, this ends as (640, 360).
        m_ScreenCenter = new Vector3(Screen.width, Screen.height, 0);
        m_ScreenCenter *= UIRoot.GetPixelSizeAdjustment(gameObject);         //PCでUIサイズが変わるとき用(1.5.16)
        m_ScreenCenter /= 2.0f;


        this.m_MoveState = -1;
        
        // Builds the detail data from the town the player last saved as selected, so the decide
        // button starts disabled (see the check at the end of UpdateMain).
        m_SelectedTownID = UserDataManager.Instance.GetPlayerDataManager().selectedTownID;
        m_SelectedDetailData = new CastleSelectDetailData(UserDataManager.Instance.GetSelectedCastleDataManager(), m_SelectedTownID);
        m_CastleObject.Setup();
        m_CastleObject.UpdateData(m_SelectedDetailData);

        m_CastleIconList.SetSelectedTownID(m_SelectedTownID);
        m_CastleIconList.SetUp();

        m_ButtonDecide.isEnabled = false;
        m_ButtonDecide.UpdateColor(false);

        // The preview starts on the saved town. The cover stays hidden because selection and
        // preview agree.
        m_PreviewManager.Setup();
        m_PreviewManager.UpdateDisp(m_SelectedDetailData);
        m_PreviewingCastleIndex = m_SelectedTownID;
        m_PreviewCover.SetActive(false);

        m_Terop.UpdateText(clsCastleManage.eState.CastleSelect);

        // UpdateMain stays in eWaitInitDrawPreview until the preview manager reports eReady.
        m_State = eState.eWaitInitDrawPreview;

        m_Hougyoku.Setup();
    }
    /// <summary>
    /// Must be called once per frame after Setup. Each case polls one external component and
    /// advances when it reports completion. Server callbacks change m_State directly outside this
    /// method.
    /// </summary>
    public void UpdateMain()
    {
        switch (m_State)
        {
        case eState.eWaitInitDrawPreview:
            m_PreviewManager.UpdateMain();
            if (m_PreviewManager.GetState() == CastleSelectPreviewManager.eState.eReady)
            {
                // The load animation is faded out only if its fade-in has finished.
                m_State = eState.eCastleMain;
                //ロードアニメOFF
                if (LoadAnimManager.Instance.IsEndFadeIn()) { LoadAnimManager.Instance.FadeOut(); }
            }
            break;

            #region "CastleMain"
            //移動
        case eState.eWaitConfirmForCastleMove:
            // Yes starts the load fade-in but leaves the state unchanged. The fade check below
            // then kicks the save once the fade-in completes.
            ConfirmWindow.eAnswer ConfirmAnswer = ConfirmWindow.Instance.GetAnswer();
            switch (ConfirmAnswer)
            {
            case ConfirmWindow.eAnswer.eYes:
                LoadAnimManager.Instance.FadeIn();
                ConfirmWindow.Instance.Close();
                LoadingIndicater.Instance.Activate(true);
                // Advances the tutorial only when it is waiting for the Yes tap at this step.
                if (TutorialMainManager.Instance != null
                    && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eCastleSelect_06_TouchYes) {
                    TutorialMainManager.Instance.gotoNextState();
                };
                break;

            case ConfirmWindow.eAnswer.eNo:
                ConfirmWindow.Instance.Close();
                CommonBlackBoardController.Instance.Hide();
                m_State = eState.eCastleMain; 
                m_TouchBlocker.enabled = false;
                break;

            default:
                break;
            }

            // Runs every frame in this state, whatever the answer was. After Yes it fires when the
            // fade-in ends, and the save callback then sets the next state.
            if (LoadAnimManager.Instance.IsEndFadeIn())
            {
                KickTownSaveForCastleMove();
                m_State = eState.eWaitTownSaveForCastleMove;
            }
            break;

        // Preview-redraw chain started by OnClickPreviewCover: the black board is shown, the
        // preview is redrawn, then everything fades away.
        case eState.eWaitBlackBoardFadeIn:
            if (CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eDisp)
            {
                // The redraw starts only once the board fully covers the screen.
                m_PreviewManager.UpdateDisp(m_SelectedDetailData);
                m_State = eState.eWaitDrawPreview;
            }
            break;

        case eState.eWaitDrawPreview:
            m_PreviewManager.UpdateMain();
            if (m_PreviewManager.GetState() == CastleSelectPreviewManager.eState.eReady)
            {
                m_PreviewCover.SetActive(false);
                m_State = eState.eWaitBlackBoardFadeOut;

                //ロードアニメOFF
                if (LoadAnimManager.Instance.IsEndFadeIn()) { LoadAnimManager.Instance.FadeOut(); }
                LoadingIndicater.Instance.Deactivate();
                CommonBlackBoardController.Instance.Hide();
            }
            break;

        case eState.eWaitBlackBoardFadeOut:
            if (CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eHide
                && LoadingIndicater.Instance.IsHide() == false) {
                
                m_TouchBlocker.enabled = false;
                m_State = eState.eCastleMain;
            }
            break;

        // Idle. CallbackTownSaveForCastleMove sets the next state.
        case eState.eWaitTownSaveForCastleMove:
            break;

            //名前変更
        case eState.eWaitInputCastleName:
            // Closing the input window drops the edit. Completing it closes the window, then saves
            // through the server before the name is stored.
            CastleSelectInputWindow.eAnswer InputAnswer = m_InputWindow.GetAnswer();
            if (InputAnswer == CastleSelectInputWindow.eAnswer.eClose) {
                m_InputWindow.Close();
                m_TouchBlocker.enabled = false;
                CommonBlackBoardController.Instance.Hide();
                m_State = eState.eCastleMain;
                break;
            }

            if (InputAnswer == CastleSelectInputWindow.eAnswer.eComplete) {
                m_InputWindow.Close();
                LoadingIndicater.Instance.Activate(true);

                KickTownSaveForCastleName();
                m_State = eState.eWaitTownSaveForCastleName;
            }
            break;

            //拡張
        case eState.eWaitConfirmForCastleAdd:
            UseGemConfirmWindow.eAnswerState ConAnswerState = UseGemConfirmWindow.Instance.GetAnswerState();
            // Closing the gem confirm cancels the capacity purchase.
            if (ConAnswerState == UseGemConfirmWindow.eAnswerState.eClose) {
                UseGemConfirmWindow.Instance.Close();
                m_TouchBlocker.enabled = false;
				CommonBlackBoardController.Instance.Hide();
                m_State = eState.eCastleMain;
            }
            else if (ConAnswerState == UseGemConfirmWindow.eAnswerState.eYes) {
                UseGemConfirmWindow.Instance.Close();

                // The purchase needs the player's ryo to cover the extra-town cost. For example, a
                // cost of 50 with 30 ryo opens the shortage prompt instead of calling the server.
                if (GlobalData.GetInstance().GetTownExtraCost() > UserDataManager.Instance.GetPlayerDataManager().ryo) {
                    ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
					ConfirmWindow.Instance.SetSubTitle("宝玉不足");
                    ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
                    ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
                    ConfirmWindow.Instance.Open();

                    // Records eWaitConfirmForCastleAdd, so that after the shop the capacity
                    // confirm is reopened.
                    m_OldState = m_State;
                    m_State = eState.eShortRyo;
                    // Returns so that the decide-button check at the end is skipped for this
                    // frame.
                    return;
                }
                
                LoadingIndicater.Instance.Activate(true);
                KickPlayerIncleaseTownCapacity();
                m_State = eState.eWaitPlayerIncleaseTownCapacity;
            }
            break;

            //ショップ
        case eState.eShortRyo:
            // Yes goes straight to the shop if the adult flag is set, and otherwise asks for age
            // confirmation first. No only closes the prompt.
            ConfirmWindow.eAnswer RyoAnswer = ConfirmWindow.Instance.GetAnswer();
            if (RyoAnswer == ConfirmWindow.eAnswer.eYes) {
                if (SystemDataManager.Instance.adult) {
                    ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
                    LoadAnimManager.Instance.FadeIn();
                    m_State = eState.eWaitLoadAnimForRyoShop;
                }
                else {
                    ConfirmWindow.Instance.Close();
                    ChargeConfirmWindow.Instance.Open();
                    m_State = eState.eConfirmAdult;
                }
            }
			else if (RyoAnswer == ConfirmWindow.eAnswer.eNo) {
                CommonBlackBoardController.Instance.Hide();
                ConfirmWindow.Instance.Close();
            }

            // Once the confirm window reports closed, the flow falls back to eCastleMain.
            if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose) {
                m_State = eState.eCastleMain;
                m_TouchBlocker.enabled = false;
            }

            break;

        case eState.eConfirmAdult:
            // A Yes with the adult box checked stores the flag and saves it locally, so later shop
            // visits skip this window.
            ChargeConfirmWindow.eAnswerState ConfirmChargeAnswerState = ChargeConfirmWindow.Instance.GetAnswerState();
            if (ConfirmChargeAnswerState == ChargeConfirmWindow.eAnswerState.eYes) {
                if (ChargeConfirmWindow.Instance.IsCheckedAdult()) {
                    SystemDataManager.Instance.adult = true;
                    LocalSaveDataManager.Instance.Save();
                }
                ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
                LoadAnimManager.Instance.FadeIn();
                m_State = eState.eWaitLoadAnimForRyoShop;
            }
            else if (ConfirmChargeAnswerState == ChargeConfirmWindow.eAnswerState.eClose ||
                     ConfirmChargeAnswerState == ChargeConfirmWindow.eAnswerState.eNo) {
                ChargeConfirmWindow.Instance.Close();
                CommonBlackBoardController.Instance.Hide();
            }

            if (ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose) {
                m_TouchBlocker.enabled = false;
                m_State = eState.eCastleMain;
            }
            break;

        case eState.eWaitLoadAnimForRyoShop:
            if (LoadAnimManager.Instance.IsEndFadeIn())
            {
                // The edit object is hidden only once the screen is covered by the load animation,
                // and the shop list request starts then.
                m_EditObject.SetActive(false);

                CommonChargeMenu.Instance.KickShopGetList();
                m_State = eState.eWaitShopGetList;
            }
            break;

        case eState.eWaitShopGetList:
            // eReady opens the charge menu. The fade-out waits until the window reports open.
            // eError skips the shop and goes straight to the return path.
            CommonChargeMenu.eAnswerState AnswerState = CommonChargeMenu.Instance.GetAnswerState();
            if (AnswerState == CommonChargeMenu.eAnswerState.eReady) {
                CommonChargeMenu.Instance.Setup();
                CommonChargeMenu.Instance.Open();
            }
            else if (AnswerState == CommonChargeMenu.eAnswerState.eError) {
                m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
            }

            if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
                LoadAnimManager.Instance.FadeOut();
                m_State = eState.eRyoShop;
            }
            break;

        case eState.eRyoShop:
            CommonChargeMenu.eAnswerState ChargeAnswerState = CommonChargeMenu.Instance.GetAnswerState();

            // The shop stays active until the menu reports eBack.
            if (ChargeAnswerState == CommonChargeMenu.eAnswerState.eBack) {
                LoadAnimManager.Instance.FadeIn();
                m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
            }
            break;

        case eState.eWaitLoadAnimCloseForRyoShopReturn:
            // While the screen is covered, the menu is closed if open. The flow then waits until
            // it reports closed before restoring the edit object.
            if (LoadAnimManager.Instance.IsEndFadeIn()) {
                if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
                    CommonChargeMenu.Instance.Close();
                }

                if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose) {
                    LoadAnimManager.Instance.FadeOut();
                    m_EditObject.SetActive(true);
                    m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;

                    // Rebuilds the gem display after leaving the shop.
                    m_Hougyoku.Setup();
                }
            }
            break;

        case eState.eWaitLoadAnimOpenForRyoShopReturn:
            if (LoadAnimManager.Instance.IsEndFadeOut())
            {
                m_TouchBlocker.enabled = false;

                // Returns to the capacity confirm if the shop was reached from a ryo shortage.
                // Otherwise the flow goes back to the main state.
                if (m_OldState == eState.eWaitConfirmForCastleAdd)
                {
                    UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCastleLimitInclease);
                    UseGemConfirmWindow.Instance.Open();
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                    m_State = eState.eWaitConfirmForCastleAdd;
                    break;
                }
                m_State = eState.eCastleMain;
            }
            break;

            //拡張制限オーバー
        case eState.eCastleLimitOver:
            // The limit error is dismissed only by its button.
            if (ErrorWindow.Instance.IsPushButton()) {
                m_State = eState.eCastleMain;
                m_TouchBlocker.enabled = false;
                CommonBlackBoardController.Instance.Hide();
                ErrorWindow.Instance.Close();
            }
            break;
            #endregion

        default:
            break;
        }

        // The decide button is enabled exactly when the selected town differs from the player's
        // saved town. The property is written only when that changes.
        if (m_ButtonDecide.isEnabled !=
            !(m_SelectedDetailData.m_TownID == UserDataManager.Instance.GetPlayerDataManager().selectedTownID))
        {
            m_ButtonDecide.isEnabled =
                !(m_SelectedDetailData.m_TownID == UserDataManager.Instance.GetPlayerDataManager().selectedTownID);
        }
    }

    //移動データ保存
    private void KickTownSaveForCastleMove()
    {
        // Builds the save request for the town being moved to, including its grid data exported
        // from its castle data.
        GameServer.Town.SaveParam SaveParam;
        SaveParam = new GameServer.Town.SaveParam();

        CastleDataManager CastleData = UserDataManager.Instance.GetCastleDataManager(m_SelectedDetailData.m_TownID);
        SaveParam.name = CastleData.name;
        // Server town codes are the local ID plus one, so town 2 is sent as 3. The selected-town
        // code uses the same ID, which makes the moved-to town the selected one.
        SaveParam.townCd = m_SelectedDetailData.m_TownID + 1;
        string GridData = CastleData.ExportBinary();
        SaveParam.gridData = GridData;
        SaveParam.selectedTownCd = m_SelectedDetailData.m_TownID + 1;

        // Uses the castle's own manage ID when it is zero or more, and otherwise the player's
        // selected commander.
        if (CastleData.loadManageID >= 0) {
            SaveParam.playersCommanderId = CastleData.loadManageID;
        }
        else {
            SaveParam.playersCommanderId =
                UserDataManager.Instance.GetPlayerDataManager().selectedCommanderID;
        }

		// The retry mode depends on whether a tutorial instance exists: DialogRetryAll during the
		// tutorial, DialogCancel otherwise.
		if (TutorialMainManager.Instance != null) {
        	GameServer.Town.Save(new GameServer.Callback(CallbackTownSaveForCastleMove),
        							SaveParam, GameServer.eRetry.DialogRetryAll);
		}
		else {
        	GameServer.Town.Save(new GameServer.Callback(CallbackTownSaveForCastleMove),
        							SaveParam, GameServer.eRetry.DialogCancel);
		}
	}
    /// <summary>
    /// Both failure branches fade out, hide the board and return to eCastleMain without changing
    /// player data.
    /// </summary>
    private void CallbackTownSaveForCastleMove(RDHBase rd)
    {
        RDHTownSave rd_cast = (RDHTownSave)rd;
		if (rd.IsErrorHappened() == true)
		{
            m_TouchBlocker.enabled = false;
            LoadAnimManager.Instance.FadeOut();
			CommonBlackBoardController.Instance.Hide();
            m_State = eState.eCastleMain;
			return;
		}
		
        GameServer.eResult result = (GameServer.eResult)rd_cast.GetResult();
		if (result != GameServer.eResult.SUCCESS) {
            LoadingIndicater.Instance.Deactivate();
            m_TouchBlocker.enabled = false;
            LoadAnimManager.Instance.FadeOut();
			CommonBlackBoardController.Instance.Hide();
            m_State = eState.eCastleMain;
			return;
		}

        CommonBlackBoardController.Instance.Hide();
        
        // Only after a successful save does the player's selected town change. This also makes the
        // decide-button check disable the button.
        UserDataManager.Instance.GetPlayerDataManager().selectedTownID = m_SelectedDetailData.m_TownID;
        // The commander follows the new town only when its manage ID is above zero.
        if (UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID > 0) {
            UserDataManager.Instance.GetPlayerDataManager().selectedCommanderID =
                UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID;
        }

		LoadingIndicater.Instance.Deactivate();
		m_TouchBlocker.enabled = false;
		m_State = eState.eCastleMain;
        // Signals the owner, through GetMoveState, that the move finished.
        m_MoveState = 106;
    }
    
    //名前変更保存データ
    private void KickTownSaveForCastleName()
    {
        // Takes the manage ID the same way as the move save. The town code and selected-town code
        // are each the ID plus one.
        CastleDataManager CastleData = UserDataManager.Instance.GetCastleDataManager(m_SelectedDetailData.m_TownID);
        int ManageID = 0;

        if (CastleData.loadManageID >= 0) {
            ManageID = CastleData.loadManageID;
        }
        else {
            ManageID = UserDataManager.Instance.GetPlayerDataManager().selectedCommanderID;
        }
        GameServer.Town.Save(new GameServer.Callback(CallbackTownSaveForCastleName),
            m_InputWindow.GetInputText(), CastleData.ExportBinary(), m_SelectedDetailData.m_TownID + 1,
                                ManageID,
                                UserDataManager.Instance.GetPlayerDataManager().selectedTownID + 1);
    }
    /// <summary>
    /// The local name changes only on a successful result. Whatever the outcome, the window,
    /// blocker and board are cleared and the state returns to main.
    /// </summary>
    private void CallbackTownSaveForCastleName(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();
        if (!rd.IsErrorHappened()) {
            RDHTownSave Result = (RDHTownSave)rd;
            GameServer.eResult ResultCode = (GameServer.eResult)Result.resultCode;
			if (ResultCode == GameServer.eResult.SUCCESS) {
                //名前保存
                m_SelectedDetailData.m_DataManager.name = m_InputWindow.GetInputText();
                m_CastleObject.UpdateData(m_SelectedDetailData);
			}
        }

        m_InputWindow.Close();
        m_TouchBlocker.enabled = false;
        CommonBlackBoardController.Instance.Hide();
        m_State = eState.eCastleMain;
    }
    //拡張完了
    private void KickPlayerIncleaseTownCapacity()
    {
        // Requests one more town slot from the server. CallbackPlayerIncleaseTownCapacity runs on
        // completion.
        GameServer.Player.Increase_Town_Capacity(
            new GameServer.Callback(CallbackPlayerIncleaseTownCapacity), GameServer.eRetry.DialogCancel);
    }
    private void CallbackPlayerIncleaseTownCapacity(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();
        if (!rd.IsErrorHappened()) {
            RDHPlayerIncrease_Town_Capacity Result = (RDHPlayerIncrease_Town_Capacity)rd;
            GameServer.eResult ResultCode = (GameServer.eResult)Result.resultCode;

            // The town-extra data from the response is applied before the result code is checked.
            GlobalData.GetInstance().UpdateTownExtra(Result.townExtra);

            if (ResultCode == GameServer.eResult.SUCCESS) {
                //内部データチェンジ
                RDHTypes.Player NewPlayer = GlobalData.GetInstance().playerGet;
                // On success the cached player is updated locally, and ryo becomes the sum of the
                // limited and unlimited ryo from the response.
                NewPlayer.extraTownCapacity++;
                GlobalData.GetInstance().playerGet = NewPlayer;
                UserDataManager.Instance.GetPlayerDataManager().ryo = Result.limitedRyo + Result.unlimitedRyo;

                m_Hougyoku.UpdateDisp();

                // Both indexes come from the new capacity. Going from 0 to 1 extra gives ViewIndex
                // 3 and DataIndex 4, so a data manager is added with 4 and the one fetched with 3
                // is initialised.
                int ViewIndex = NewPlayer.extraTownCapacity + 2;
                int DataIndex = NewPlayer.extraTownCapacity + 3;

                //●新データ追加
                UserDataManager.Instance.AddCastleDataManager(DataIndex);
                UserDataManager.Instance.GetCastleDataManager(ViewIndex).Initialize();

                // The icon list is rebuilt so the new town appears.
                m_CastleIconList.Delete();
                m_CastleIconList.SetUp();

                /* チュートリアル.城下町拡張 */
                if (TutorialMainManager.IsStartNewCastleTutorial()) {
                    // Restarts the tutorial at the state stored in the player data when the
                    // new-castle tutorial applies.
                    TutorialMainManager.RestartTutorial();
                    TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState;
                    TutorialMainManager.Instance.Setup();
                    TutorialMainManager.Instance.gameObject.SetActive(true);
                    clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
                    TutorialMainManager.Instance.StartProc();
                }
                /* チュートリアル.城下町拡張 */
            }
        }

        m_TouchBlocker.enabled = false;
        CommonBlackBoardController.Instance.Hide();

        m_State = eState.eCastleMain;
    }

    /// <summary>
    /// Teardown for leaving the screen: the castle view and list are reactivated, the list and
    /// preview are cleaned up, and the move signal is reset.
    /// </summary>
    public void Delete()
    {
        m_CastleObject.gameObject.SetActive(true);
        m_CastleIconList.gameObject.SetActive(true);
        m_CastleIconList.Delete();
        m_PreviewManager.Delete();
        m_MoveState = -1;
    }
    ///////////////////////////
    ///PrivateFunction
    ///////////////////////////
    private int GetPressedTownID(GameObject go)
    {
        // Maps button names "Button1" to "Button5" to IDs 0 to 4. Any other name yields 0.
        int Num = 0;
        switch (go.name)
        {
        case "Button1":
            Num = 0;
            break;
        case "Button2":
            Num = 1;
            break;
        case "Button3":
            Num = 2;
            break;
        case "Button4":
            Num = 3;
            break;
        case "Button5":
            Num = 4;
            break;
        }
        return Num;
    }

    /// <summary>
    /// Going back to the title is only allowed while no flow is in progress.
    /// </summary>
    public bool IsReturnTitleEnable()
    {
        if(m_State == eState.eCastleMain){
            return true;
        }
        return false;
    }
    /// <summary>
    /// Cleans up the preview, destroys this object and clears the singleton.
    /// </summary>
    public void DestructForReturnTitle()
    {
		if(this.gameObject != null){
            m_PreviewManager.Delete();
			Destroy (this.gameObject);
			mInstance = null;
		}
    }
    ///////////////////////////
    ///UI Callback
    ///////////////////////////


    private void OnClickReturnButton()
    {
        // Both buttons only raise the move signal. The owner acts on it.
        m_MoveState = 100;
    }
    private void OnClickCloseButton()
    {
        m_MoveState = 100;
    }
    /// <summary>
    /// Records the current state, so returning from the shop goes back to eCastleMain unless this
    /// was eWaitConfirmForCastleAdd. There is no state check here.
    /// </summary>
    private void OnClickRyoButton()
    {
        m_OldState = m_State;

		m_TouchBlocker.enabled = true;
        if (SystemDataManager.Instance.adult) {
            LoadAnimManager.Instance.FadeIn();
            m_State = eState.eWaitLoadAnimForRyoShop;
        }
        else {
            CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
            ChargeConfirmWindow.Instance.Open();
            m_State = eState.eConfirmAdult;
        }
    }

    private void OnPressCastleListButton(GameObject go)
    {
        if (m_State != eState.eCastleMain) {
            return;
        }
		// NGUI mouse IDs are negative and touches count from 0, so only the mouse or the first
		// finger is handled.
		if (UICamera.currentTouchID > 0) {return;}

        m_PressedObject = go;
        // The pressed icon becomes the selection right away. The release handler decides whether
        // it is applied.
        m_SelectedDetailData = m_CastleIconList.GetPressedDetailData(go);

        m_bDragStarted = false;
        UICamera.MouseOrTouch mt = UICamera.currentTouch;
        // Stores the press point in UI units, measured from the screen centre.
        m_DragStartedPos = mt.pos * UIRoot.GetPixelSizeAdjustment(gameObject);     //PCでUIサイズが変わるとき用(1.5.16)
        m_DragStartedPos -= m_ScreenCenter;

        m_bClickEnabled = true;
    }

    private void OnDragCastleListButton()
    {
		// Dragging is disabled whenever a tutorial instance exists.
		if (TutorialMainManager.Instance != null) {
			return;
		}
        if (m_State != eState.eCastleMain) {
            return;
        }
        // Any drag event cancels the tap, even below the drag threshold.
        m_bClickEnabled = false;

        UICamera.MouseOrTouch mt = UICamera.currentTouch;
        // A drag icon is created once the horizontal travel passes 80 pixels. The pressed list
        // button is hidden meanwhile.
        if (!m_bDragStarted && Mathf.Abs(mt.totalDelta.x) > 80)
        {
            m_DragIconCastle = Instantiate(m_DragIconCastlePrefab) as GameObject;
            m_DragIconCastle.transform.parent = this.transform;

            Vector3 Scale = Vector3.one;
            Scale *= 1.2f;

            // Base scale is 1.2, times the horizontal adjuster. z is kept at 1.
            Scale *= HorizontalScaleAdjuster.CalcScale(false);  //Nexus7=0.9f
            Scale.z = 1.0f;
            m_DragIconCastle.transform.localScale = Scale;

            m_DragIconCastle.GetComponent<CastleSelectDragIconController>().UpdateData(m_SelectedDetailData);
            m_PressedObject.GetComponent<UnitEditListButtonController>().SetActiveDisp(false);

            m_bDragStarted = true;
        }

        if (m_bDragStarted && m_DragIconCastle != null)
        {
            // Follows the finger by adding the scaled total delta to the press point. z = -50
            // places the icon at -50 on z.
            Vector3 NewPos = m_DragStartedPos;
            Vector2 Delta;
            UICamera.MouseOrTouch mt2 = UICamera.currentTouch;
            Delta = mt2.totalDelta * UIRoot.GetPixelSizeAdjustment(gameObject);  //PCでUIサイズが変わるとき用(1.5.16)
            NewPos.x += Delta.x;
            NewPos.y += Delta.y;
            NewPos.z = -50.0f;
            m_DragIconCastle.transform.localPosition = NewPos;
        }
    }
    private void OnReleaseCastleListButton(GameObject go)
    {
        if (m_State != eState.eCastleMain) {
            return;
        }
        if (UICamera.currentTouchID > 0) {return;}

        // A tap applies the selection and refreshes the list highlight. The preview cover appears
        // when the tapped town is not the one previewed.
        if (m_bClickEnabled)
        {
            m_CastleObject.UpdateData(m_SelectedDetailData);
            m_CastleIconList.SetSelectedTownID(m_SelectedDetailData.m_TownID);
            m_CastleIconList.UpdateSelectedDisp();
            m_PreviewCover.SetActive(!(m_SelectedDetailData.m_TownID == m_PreviewingCastleIndex));

            m_SelectedTownID = m_SelectedDetailData.m_TownID;
            m_bClickEnabled = false;

			/* チュートリアル */ 
			{
				if (TutorialMainManager.Instance != null
					 && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eCastleSelect_01_TouchCastleIcon){
	           	   TutorialMainManager.Instance.gotoNextState();
				}
			}
			/* チュートリアル */
        }
        else if (m_bDragStarted)
        {
            // A drop applies the selection only when released over a collider named "BaseIcon".
            // The list highlight is refreshed either way, which restores the button hidden during
            // the drag.
            if (m_DragIconCastle != null)
            {
                Destroy(m_DragIconCastle);
                m_DragIconCastle = null;
            }

            if (UICamera.lastHit.collider != null
                && UICamera.lastHit.collider.name == "BaseIcon")
            {
                m_CastleObject.UpdateData(m_SelectedDetailData);
                m_CastleIconList.SetSelectedTownID(m_SelectedDetailData.m_TownID);
                m_PreviewCover.SetActive(!(m_SelectedDetailData.m_TownID == m_PreviewingCastleIndex));

                m_SelectedTownID = m_SelectedDetailData.m_TownID;
            }
            m_CastleIconList.UpdateSelectedDisp();

			/* チュートリアル */ 
			{
				if (TutorialMainManager.Instance != null
					 && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eCastleSelect_01_TouchCastleIcon){
	           	   TutorialMainManager.Instance.gotoNextState();
				}
			}
			/* チュートリアル */
        }
        m_PressedObject = null;
    }

    private void OnClickCastleAddButton()
    {
        if (m_State != eState.eCastleMain) {
            return;
        }

        // Once extraTownCapacity reaches the limit, an error is shown instead of the purchase
        // confirm.
        if (GlobalData.GetInstance().playerGet.extraTownCapacity >= GlobalData.GetInstance().GetTownExtraLimit()) {
            ErrorWindow.Instance.SetText("これ以上城下町を\n増やせません");
            ErrorWindow.Instance.Open();
            m_State = eState.eCastleLimitOver;

			m_TouchBlocker.enabled = true;
            CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
            return;
        }

        // Opens the gem confirm that eWaitConfirmForCastleAdd polls.
        UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCastleLimitInclease);
        UseGemConfirmWindow.Instance.Open();
        m_State = eState.eWaitConfirmForCastleAdd;

		m_TouchBlocker.enabled = true;
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
    }

    private void OnClickCastleMoveButton()
    {
        if (m_State != eState.eCastleMain) {
            return;
        }

        // Opens the confirm polled by eWaitConfirmForCastleMove.
        ConfirmWindow.Instance.SetSubTitle("確認");
        ConfirmWindow.Instance.SetText("城下町を移動しますか？");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
        m_State = eState.eWaitConfirmForCastleMove;

		m_TouchBlocker.enabled = true;
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

		/* チュートリアル */
		{
			if (TutorialMainManager.Instance != null
				 && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eCastleSelect_05_TouchMove){
           TutorialMainManager.Instance.gotoNextState();
			}
		}
		/* チュートリアル */
    }

	private void OnClickNameChangeButton()
	{
        if (m_State != eState.eCastleMain) {
            return;
        }

        // Prefills the input with the current name of the last selected town.
        m_InputWindow.SetInitialString(UserDataManager.Instance.GetCastleDataManager(m_SelectedTownID).name);
        m_InputWindow.Open();
        m_State = eState.eWaitInputCastleName;

		m_TouchBlocker.enabled = true;
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
    }

	/// <summary>
	/// Starts the preview-redraw chain. The selected town becomes the previewed one immediately,
	/// and the cover is hidden when the redraw finishes.
	/// </summary>
	private void OnClickPreviewCover()
	{
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
        LoadingIndicater.Instance.Activate(true);

		m_TouchBlocker.enabled = true;
		m_PreviewingCastleIndex = m_SelectedDetailData.m_TownID;
        m_State = eState.eWaitBlackBoardFadeIn;

		/* チュートリアル */
		{
			if (TutorialMainManager.Instance != null
				 && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eCastleSelect_03_TouchUpdate){
           TutorialMainManager.Instance.gotoNextState();
			}
		}
		/* チュートリアル */
	}
    /// <summary>
    /// When the app pauses mid-drag, the icon is removed and the pressed button is sent an
    /// OnPress(false). DontRequireReceiver means no error if nothing handles it.
    /// </summary>
    public void OnAppricationPauseForCommonManage()
    {
        if(m_DragIconCastle != null){
            Destroy(m_DragIconCastle);
            m_DragIconCastle = null;

            if(m_PressedObject != null){
                m_PressedObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    //Public
    public int GetMoveState() { return m_MoveState; }
}
