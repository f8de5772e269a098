/*
 * Runs the title scene as a state machine: UpdateMain is meant to be called once per frame, reads
 * m_State and advances one step through the version check, push-token registration, caution and
 * agreement screens, master data and asset bundle downloads, new-player signup, account transfer
 * and login. Server requests are started by the Kick* methods. Their callbacks run later and write
 * m_State themselves, so the switch and the callbacks share that field and the window singletons.
 * Setup must run before the first UpdateMain. When login and the fade-in are done, GetMoveState
 * returns 2 so the caller can leave the scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class TitleMainManager : MonoBehaviour
{
	/// <summary>
	/// Each screen or wait point of the title flow. Most eError* states show ErrorWindow, wait for
	/// it to report eClose, then resend the request that failed.
	/// </summary>
	public enum eState
	{
        eSetup,                             //初期セットアップ
        eCheckStrageFreeSize,				//デバイスの空き容量チェック
        eErrorStrageFreeSize,				//デバイスの空き容量エラー
        eVersionCheck,                      //バージョンアップのチェック
        eErrorVirsionCheck,                 //バージョンアップチェックのエラー
        eJumpAppStore,                      //アプリストアへ遷移
        eMaintenance,						//メンテナンス中

        eWaitRegisterDeviceToken,           //デバイスのトークンが帰ってくるまで待つ
		eCaution,							//注意画面

		eAgreement,							//利用規約画面

		eErrorRedjectAgreement,				//利用規約を拒否した時のエラー

		eFirstDBLoading,					//初回時のマスターデータDLチェック
		eErrorFirstDBLoading,				//初回時のマスターデータDLエラー

		eFirstLoading,						//初回時のアセットDL中
		eErrorFirstLoading,					//初回時のアセットDLエラー

		eTransferSelect,					//データ引継選択画面

		eErrorRalbenor,						//ブシモ取得エラー
		eCompleteRalbenor,					//ブシモ取得完了

		eInitializeSignupParam,   			//新規ユーザーのアカウント作成のための初期化

		eNameInput,							//はじめるプレイヤーの名前入力画面
		eRalbenorIDInput,                    //ブシモIDによるデータ移行
        eSexSelect,							//性別選択
		ePrefConfirm,						//配下になるお城を触ってます確認
		ePrefSelect,						//配下になるお城の選択
		eInviteSelect,						//招待コード入力有無の選択
		eInviteIDInput,						//招待コードの入力
		eInputConfirm,						//入力した情報の確認

		eWaitPlayerSignup,					//アカウント作成用のAPIが帰ってくるまで待つ
		eErrorPlayerSignup,					//アカウント作成エラー


		eStartTransferMessage,				//引継ぎ開始確認メッセージ
		eConfirmTransfer,					//引継ぎ確認
		eWaitTransfer,						//引継ぎ中
		eEndTransferMessage,				//引継ぎ終了メッセージ

		eTitle,								//アプリタイトル画面

        eSaveDataLoadFailed,                //セーブデータ破損発生エラー
        eSaveDataLoadFailed_Wait,           //セーブデータ破損エラー詳細

        eWaitDBLoading,						//DLCマスターデータ更新確認
        eErrorDBLoading,					//DLCマスターデータ更新エラー

		eWaitABUpdate,						//アセットバンドルの更新確認
		eErrorABUpdate,						//アセットバンドルの更新エラー

		eWaitPlayerLogin,					//プレイヤーログインAPIを待つ

        eWaitPurchaseResume,				//未消費のアイテムを配布

        eErrorInvalidAccessToken,			//AccessTokenが一致しない
        eReinputRalbenor,                    //ブシモ再取得
        eErrorReinputRalbenor,               //ブシモ再取得エラー
        eCompleteReimputRalbenor,            //ブシモ再取得成功
      
        eWaitLoadAnim,						//画面をもやす演出
		eError,								//主にAPIのエラー
		eErrorPlayerNotFound,               //VersionUp不備によるユーザ情報取得のエラー

        eConfirmDeleteSaveData              //セーブデータ削除確認
	}

    /// <summary>
    /// Static singleton, assigned in Awake. Because the field is public and static, the most
    /// recently awakened instance is the one Instance returns.
    /// </summary>
    public static TitleMainManager mInstance = null;
    public static TitleMainManager Instance
    {
        get
        {
            return mInstance;
        }
    }


	/// <summary>
	/// Limit compared with the absolute value of the gap returned by LocalClock.SetServerTime after
	/// a successful login. The log line labels the gap as seconds, so a gap of 301 or -301 opens
	/// the incorrect-time error and 300 does not.
	/// </summary>
	private const int SERVER_TIME_DIFFERENCE_LIMIT = 300;
	public GameObject   m_CautionObject;
	public GameObject	m_AgreementObject;
	public TitleDispController m_TitleDispController;
    public TitleNameInputWindow m_NameInputWindow;
    public TitleSexSelectWindow	m_SexSelectWindow;
	public TitlePrefConfirmWindow	m_PrefConfirmWindow;
	public TitlePrefSelectWindow 	m_PrefSelectWindow;
	public TitleInviteConfirmWindow m_InviteConfirmWindow;
	public TitleInviteWindow m_InviteWindow;
	public TitleConfirmWindow	m_ConfirmWindow;
	public TitleMaintenanceWindow	m_MaintenanceWindow;

	/// <summary>
	/// Turned on while a request or a blocking dialog is up, and off again when the flow hands
	/// control back to the title screens.
	/// </summary>
	public GameObject			m_TouchBlocker;

	/// <summary>
	/// Stays eTitle only until Setup sets eSetup, so UpdateMain must not be called before Setup.
	/// </summary>
	private eState  m_State = eState.eTitle;
	/// <summary>
	/// Used only by eConfirmTransfer: it keeps the yes/no answer across frames until ConfirmWindow
	/// reports closed, and only then is it copied into m_State. It is never reset, so it keeps the
	/// last answer.
	/// </summary>
	private eState  m_NextState = eState.eTitle;
	/// <summary>
	/// 0 while the scene runs, 2 once eWaitLoadAnim sees the fade-in end, -1 after Delete. Callers
	/// read it through GetMoveState.
	/// </summary>
	private int     m_MoveState = 0;
	/// <summary>
	/// Set to true in eWaitRegisterDeviceToken. Once true, eVersionCheck goes straight to the tap
	/// screen even if no login result is stored, so a restart through Setup does not register the
	/// push token again.
	/// </summary>
	private bool    m_bInitialize = false;
	/// <summary>
	/// Seconds the caution screen has been shown. It is reset in eSetup and accumulated from
	/// Time.deltaTime in eCaution.
	/// </summary>
	private float   m_DispSec = 0f;

	/// <summary>
	/// Signup request data. InitializeSignupParam rebuilds it, later states fill in name, gender,
	/// location and invitation, and KickPlayerSignup reads it. Signup retries resend the same
	/// values, including the same uuid.
	/// </summary>
	private GameServer.Player.SignupParam m_SignupParam;

	/// <summary>
	/// Fetched from this GameObject in Setup. Any state that calls m_ABManager before Setup has run
	/// would use a null reference.
	/// </summary>
	private FirstAssetBundleManager m_ABManager;
	/// <summary>
	/// Count returned by m_ABManager.Setup. A value above 0 means bundles must be downloaded before
	/// moving on, and 0 skips the download.
	/// </summary>
	private int m_LoadNum;


	private void Awake()
	{
        // Runs before any Setup or UpdateMain call, so Instance is available to other objects as
        // soon as the scene loads.
        mInstance = this;
	}

	/// <summary>
	/// Restarts the whole flow. It is called on first entry and again after maintenance and error
	/// states, so it must stay cheap to repeat.
	/// </summary>
	public void Setup()
	{
        m_TitleDispController.Setup();
        m_ABManager = GetComponent<FirstAssetBundleManager>();
        // eSetup resets the screen objects on the next UpdateMain call.
        m_State = eState.eSetup;
    }

    private void OpenWindowToInputInvitationCode()
    {
        // Only opens the invitation confirmation window. Its answer is not read anywhere in this
        // class.
        m_InviteConfirmWindow.Open();
    }

    private void OpenWindowToConfirmDeletionOfSavedata()
    {
        // The subtitle, text and both button labels of the shared ConfirmWindow singleton are set
        // before Open, so text left over from an earlier dialog is overwritten.
        ConfirmWindow.Instance.SetSubTitle("確認");
        ConfirmWindow.Instance.SetText("セーブデータを削除しますか？");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
    }

    /// <summary>
    /// Each call handles only the current state. Most states poll a window answer, a load state or
    /// a server-idle flag and change m_State only when a result appears, so one state can last many
    /// frames.
    /// </summary>
    public void UpdateMain()
	{
        // Every frame, any CharaMessage window left open is closed, so none stays on screen over
        // the title flow.
        if (CharaMessage.Instance.GetWindowState() != CharaMessage.eWindowState.eClose)
        {
            CharaMessage.Instance.Close();
        }

        switch (m_State)
		{
            // Resets the scene to the caution screen, destructs the InitialObjectManager if one
            // exists, starts the title BGM, and moves on during the same call.
            case eState.eSetup:
                {
				m_CautionObject.SetActive(true);
				m_AgreementObject.SetActive(false);
				m_TitleDispController.gameObject.SetActive(false);
				m_DispSec = 0f;

					if(InitialObjectManager.Instance != null)
					{
					InitialObjectManager.Instance.Destruct();
					}

					SoundManager.Instance.PlayBgm((int)clsCommonDefine.eBgmIdx.Title,1.0f,1.0f,0.5f);

                m_State = eState.eCheckStrageFreeSize;
                }

                break;
            // No storage measurement happens in this state. It only starts the version request and
            // blocks touches. The version callback may later replace eVersionCheck with an error,
            // store or maintenance state.
            case eState.eCheckStrageFreeSize:
                LoadingIndicater.Instance.Activate(true);

                KickCheckVersion();
                m_TouchBlocker.SetActive(true);

                m_State = eState.eVersionCheck;
                break;
            // Same close-then-retry pattern as the other error states. A button press closes the
            // window, and once the window reports eClose (on that frame or a later one) the
            // version check is sent again.
            case eState.eErrorStrageFreeSize:
                if (ErrorWindow.Instance.IsPushButton())
                {
                    ErrorWindow.Instance.Close();
                    CommonBlackBoardController.Instance.Hide();
                }

                if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
                {
                    LoadingIndicater.Instance.Activate(true);

                    KickCheckVersion();

                    m_State = eState.eVersionCheck;
                }
                break;
            case eState.eVersionCheck:
                // Waits until no server request is in flight. If the version callback marked the
                // app outdated, this never passes, and the callback has already moved the state to
                // eJumpAppStore.
                if (GameServer.IsCalcRequest() == false && Version.IsOutdated == false)
                {
                    if (m_bInitialize == false)
                    {
                        // First pass with no stored login result: push registration is requested,
                        // and the return skips the title setup below until the token arrives.
                        if (GlobalData.GetInstance().playerLogin == null)
                        {
                            //デバイスのトークンIDをリクエスト
                            NotificationAccess.Instance.RequestRegister();
                            m_State = eState.eWaitRegisterDeviceToken;
                            return;
                        }
                    }
                    // Goes straight to the tap-to-start screen, skipping the caution and agreement
                    // steps. The load animation is faded out only if a fade-in had finished.
                    m_CautionObject.SetActive(false);
                    m_TitleDispController.gameObject.SetActive(true);
                    m_TitleDispController.SetDispState(TitleDispController.eDispState.eTap);
                    if (LoadAnimManager.Instance.IsEndFadeIn())
                    {
                        LoadAnimManager.Instance.FadeOut();
                    }
                    m_State = eState.eTitle;
                }
                break;
            case eState.eErrorVirsionCheck:
				// Version check retry: the button closes the window, and once it reports eClose
				// the request is resent with the indicator shown.
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
				}

				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					LoadingIndicater.Instance.Activate(true);

					KickCheckVersion();

					m_State = eState.eVersionCheck;
				}
                break;
            case eState.eJumpAppStore:
                // This state has no exit. Every button press opens the fixed store URL again and
                // the flow stays here.
                if (ErrorWindow.Instance.IsPushButton())
                {
                       Application.OpenURL("http://play.google.com/store/apps/details?id=com.bribetor.shirokuro");
                }
                break;
            case eState.eMaintenance:
				TitleMaintenanceWindow.eAnswer eMaintenanceAnswer;
				// Only the eClose answer is handled. Setup then restarts the flow from eSetup, and
				// because m_bInitialize is already true, eVersionCheck skips token registration.
				eMaintenanceAnswer = m_MaintenanceWindow.GetAnswer();
				if(eMaintenanceAnswer == TitleMaintenanceWindow.eAnswer.eClose)
				{
					m_MaintenanceWindow.Close();
					if(LoadAnimManager.Instance.IsEndFadeIn())
					{
						LoadAnimManager.Instance.FadeOut();
					}
					this.Setup();
				}

				break;

            case eState.eWaitRegisterDeviceToken:
                // The flow moves to eCaution once the request completes, whether it failed,
                // returned an empty id or succeeded. Failures are only logged.
                if (NotificationAccess.Instance.IsRequestComplete())
                {
                    string regId = NotificationAccess.Instance.registrationID;
                    if (NotificationAccess.Instance.IsError())
                    {
                        Debug.Log("RegisterDevToken ERROR:" + NotificationAccess.Instance.errorMessage);
                        
                    }
                    else if(regId == null || regId.Length == 0){
                        Debug.Log("RegisterDevToken ERROR:" + NotificationAccess.Instance.errorMessage);
                    }
                    else
                    {
                        Debug.Log("RegisterDevToken registered:" + regId);

					// The id is saved only when it differs from the stored one. For example,
					// stored "A" and received "A" causes no save, while received "B" stores "B",
					// saves system data and marks it registered on the server.
					if((string.IsNullOrEmpty(SystemDataManager.Instance.pushRegistrationId)) || 
						(SystemDataManager.Instance.pushRegistrationId != regId))
                    {
						SystemDataManager.Instance.pushRegistrationId = regId;
						LocalSaveDataManager.Instance.SaveSystem();
                        NotificationAccess.Instance.setRegisteredOnServer(true);
                    }
                    }
                    

                    m_State = eState.eCaution;
                }
                // Set on every frame spent in this state, including frames still waiting for the
                // token.
                m_bInitialize = true;
                break;
            case eState.eCaution:
                // Advances after more than 3 seconds, which is about 180 frames at 60 fps.
                // OnClickCautionTouchSencer can skip this wait.
                m_DispSec += Time.deltaTime;
				if (m_DispSec > 3f)
				{
					m_CautionObject.SetActive(false);

					// Players with no ID yet, or with an unfinished ralbenor transfer, take the
					// first-run path. With Version.IsApplying set, the agreement screen is skipped
					// and master data loads at once.
					if(SystemDataManager.Instance.playerID == 0 || SystemDataManager.Instance.ralbenorProcess)
                    {
						if (Version.IsApplying)
						{
							m_TouchBlocker.SetActive(true);
							CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
							LoadingIndicater.Instance.Activate(true);

							DataBaseManager.instanse.Load();

							m_State = eState.eFirstDBLoading;
						}
						else
						{
							m_AgreementObject.SetActive(true);
							m_State = eState.eAgreement;
						}
					} 
                    else
					{
						// A returning player goes straight to the tap-to-start screen.
						m_TitleDispController.gameObject.SetActive(true);
						m_TitleDispController.SetDispState(TitleDispController.eDispState.eTap);
						m_State = eState.eTitle;
					}
				}
				break;
            // Nothing is polled here. OnClickAgreementButton or OnClickRedjectButton set m_State
            // directly.
            case eState.eAgreement:
				break;
			case eState.eErrorRedjectAgreement:
				// The agreement object was never hidden, so after the refusal message closes the
				// agreement is shown again.
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_TouchBlocker.SetActive(false);
					m_State = eState.eAgreement;
				}
				break;
			case eState.eFirstDBLoading:
				// On load, the overlays are cleared and the first-kind bundle set is prepared. If
				// it needs files they are downloaded, otherwise the flow goes straight to the
				// new/transfer choice.
				if(DataBaseManager.instanse.GetLoadState() == DataBaseManager.eLoadState.eLoaded)
				{
					m_AgreementObject.SetActive(false);
					m_TitleDispController.gameObject.SetActive(true);
					m_TouchBlocker.SetActive(false);
					CommonBlackBoardController.Instance.Hide();
					LoadingIndicater.Instance.Deactivate();

					m_LoadNum = m_ABManager.Setup(FirstAssetBundleManager.eDownloadKind.eFirst);

					if(m_LoadNum > 0)
					{
						m_TitleDispController.SetDispState(TitleDispController.eDispState.eLoading);
						m_ABManager.Download();
						m_State = eState.eFirstLoading;
					}
					else
					{
						// The choice screen variant depends on Version.IsApplying, which the
						// version callback sets.
						if(Version.IsApplying)
						{
							m_TitleDispController.SetDispState(TitleDispController.eDispState.eFirstSelectForApplying);
						}
						else
						{
							m_TitleDispController.SetDispState(TitleDispController.eDispState.eFirstSelect);
						}
						m_State = eState.eTransferSelect;
					}

				}
				else if(DataBaseManager.instanse.GetLoadState() == DataBaseManager.eLoadState.eError)
				{
					// The load error shows the retry message, and eErrorFirstDBLoading starts the
					// load again once the window closes.
					LoadingIndicater.Instance.Deactivate();

					ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorFirstDBLoading;
				}
					
				break;

			case eState.eErrorFirstDBLoading:
				if(ErrorWindow.Instance.IsPushButton())
				{
					// The indicator is turned back on before the window closes, because the retry
					// load starts in the eClose branch below.
					LoadingIndicater.Instance.Activate(true);

					ErrorWindow.Instance.Close();
				}

				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					DataBaseManager.instanse.Load();

					m_State = eState.eFirstDBLoading;
				}
				break;

			case eState.eFirstLoading:
				FirstAssetBundleManager.eAnswer aFirstLoadAnswer;
				aFirstLoadAnswer = m_ABManager.GetAnswer();
				// eDone means every bundle prepared by Setup has been downloaded.
				if(aFirstLoadAnswer == FirstAssetBundleManager.eAnswer.eDone)
				{
					// If the saved tutorial state is exactly TUTORIAL167_RETRACT, it is set back
					// to TUTORIAL136_CASTLE_SEARCH and tutorial progress is kicked. Any other
					// value is left as it is.
					if(UserDataManager.Instance.GetPlayerDataManager().tutorialState == TitleDataTable.TitleDataTableID.TUTORIAL167_RETRACT)
					{
						UserDataManager.Instance.GetPlayerDataManager().tutorialState = TitleDataTable.TitleDataTableID.TUTORIAL136_CASTLE_SEARCH;
						
						TutorialMainManager.KickTutorialProgress();
					}

					if(Version.IsApplying)
					{
						m_TitleDispController.SetDispState(TitleDispController.eDispState.eFirstSelectForApplying);
					}
					else
					{
						m_TitleDispController.SetDispState(TitleDispController.eDispState.eFirstSelect);
					}
					m_State = eState.eTransferSelect;
				}
				else if(aFirstLoadAnswer == FirstAssetBundleManager.eAnswer.eError)
				{
					// A download error covers the screen and shows the retry message.
					// eErrorFirstLoading runs Setup and Download again.
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorFirstLoading;
				}
				break;

			case eState.eErrorFirstLoading:
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}

				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					// Setup is called again before Download, so the retry works from a fresh count
					// of the bundles still needed.
					m_LoadNum = m_ABManager.Setup(FirstAssetBundleManager.eDownloadKind.eFirst);
					m_ABManager.Download();
					m_State = eState.eFirstLoading;
				}

				break;
			case eState.eTransferSelect:
				TitleDispController.eAnswer eTransferSelectAnswer;
				// eNew leads to account creation. eTransfer either links a ralbenor account or, if
				// an ID is already stored, says so and comes back here through eErrorRalbenor.
				eTransferSelectAnswer = m_TitleDispController.GetAnswer();
				if(eTransferSelectAnswer == TitleDispController.eAnswer.eNew)
				{
                    m_TitleDispController.SetDispState(TitleDispController.eDispState.eIdle);

                    m_State =eState.eInitializeSignupParam;
				}
				else if(eTransferSelectAnswer == TitleDispController.eAnswer.eTransfer)
				{
					SystemDataManager sysdata = LocalSaveDataManager.Instance.GetSystemData();
					if(String.IsNullOrEmpty(sysdata.ralbenorID))
					{
						// The callback runs later. Until then the state stays eTransferSelect. An
						// empty token leads to the link error, and a token stores the token and
						// user id, sets ralbenorProcess, saves system data and shows the success
						// message.
						ralbenorManager.Instance.login(new ralbenorManager.ralbenorLoginCallbackHandler(()=>{
							string accessToken = ralbenorManager.Instance.getAccessToken();
							
							if(String.IsNullOrEmpty(accessToken))
							{
								ErrorWindow.Instance.SetText("ブシモ連携出来ませんでした");
								ErrorWindow.Instance.Open();
								CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
								m_TouchBlocker.SetActive(true);
								m_State = eState.eErrorRalbenor;
							}else{
                                m_TitleDispController.SetDispState(TitleDispController.eDispState.eIdle);

                                sysdata.accessToken = accessToken;
								Debug.Log("accessToken: received");
								sysdata.ralbenorID = ralbenorManager.Instance.getUserId();
								Debug.Log("ralbenorID: " + sysdata.ralbenorID);

								// ralbenorProcess stays true until a signup succeeds or
								// endTransferMessage clears it. It also makes eCaution and
								// eWaitDBLoading take the transfer path.
								SystemDataManager.Instance.ralbenorProcess = true;
								LocalSaveDataManager.Instance.SaveSystem();

								ErrorWindow.Instance.SetText("ブシモ連携を行いました。");
								ErrorWindow.Instance.Open();
								m_TouchBlocker.SetActive(true);
								m_State = eState.eCompleteRalbenor;
							}
						}));
					}
					else
					{
						ErrorWindow.Instance.SetText("すでにブシモ連携済みです。\nこのままゲームを始めてください。");
						ErrorWindow.Instance.Open();
						CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
						m_TouchBlocker.SetActive(true);
						m_State = eState.eErrorRalbenor;
					}	
				}
				
			break;
			case eState.eErrorRalbenor:
				// Returns to the choice screen once the message closes. The touch blocker is
				// released so the choice buttons work again.
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}

				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					m_TouchBlocker.SetActive(false);
					m_State = eState.eTransferSelect;
				}
				break;
			case eState.eCompleteRalbenor:
				// After the link message closes, a signup is sent at once with a random default
				// name, no location and no invitation. With the linked ID the server may answer
				// PLAYER_ALREADY_EXISTS, which CallbackPlayerSignUp turns into the transfer
				// message.
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
				}

				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					m_TouchBlocker.SetActive(false);
					LoadAnimManager.Instance.FadeIn();
					InitializeSignupParam();
					string newName = string.Empty;
                    // Random.Range with int bounds excludes the upper bound, so this returns 0 or
                    // 1 with equal chance: 0 picks DefaultName1 and 1 picks DefaultName2. Gender
                    // stays Male, as InitializeSignupParam set it.
                    int genderRange =UnityEngine.Random.Range(0,2);
                    if(genderRange == 0)
                    {
                        newName = GameMessage.Get(GameMessage.eID.DefaultName1);
                    }else{
                        newName = GameMessage.Get(GameMessage.eID.DefaultName2);
                    }
					m_SignupParam.name = newName;
					m_SignupParam.location = -1;
					m_SignupParam.invitationId = string.Empty;
					
					KickPlayerSignup();
					
					LoadingIndicater.Instance.Activate(true);
					m_State = eState.eWaitPlayerSignup;
				}
				break;
			case eState.eInitializeSignupParam:
				// Builds a fresh signup with a new uuid and a random default name, then asks for
				// gender. The chosen name is not shown to the player before signup.
				InitializeSignupParam();
           
				string changeName = string.Empty;
           	    int gender =UnityEngine.Random.Range(0,2);
                if(gender == 0)
                {
                    changeName = GameMessage.Get(GameMessage.eID.DefaultName1);
                }else{
                    changeName = GameMessage.Get(GameMessage.eID.DefaultName2);
                }
				m_SignupParam.name = changeName;
				m_SexSelectWindow.Open();
				m_State = eState.eSexSelect;
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

				break;
				
			case eState.eSexSelect:
				TitleSexSelectWindow.eAnswer eSexSelectAnswer;
				// Either answer records the gender both in the signup data and in local player
				// data, closes the window and starts the fade-in.
				eSexSelectAnswer = m_SexSelectWindow.GetAnswer();
				if(eSexSelectAnswer == TitleSexSelectWindow.eAnswer.eMale)
				{
					m_SignupParam.gender = (int) GameServer.eGender.Male;
					UserDataManager.Instance.GetPlayerDataManager().gender = (int) GameServer.eGender.Male;
					m_SexSelectWindow.Close();
					CommonBlackBoardController.Instance.Hide();
					
					SoundManager.Instance.PlaySe(SoundManager.eSE.SE_TAP);
					
					LoadAnimManager.Instance.FadeIn();
				}
				else if(eSexSelectAnswer == TitleSexSelectWindow.eAnswer.eFemale)
				{
					m_SignupParam.gender = (int) GameServer.eGender.Female;
					UserDataManager.Instance.GetPlayerDataManager().gender = (int) GameServer.eGender.Female;
					m_SexSelectWindow.Close();
					CommonBlackBoardController.Instance.Hide();
					
					SoundManager.Instance.PlaySe(SoundManager.eSE.SE_TAP);
					
					LoadAnimManager.Instance.FadeIn();
				}
				
				// Checked every frame. Signup waits until the window is closed and the fade-in has
				// fully covered the screen, so the request goes out on a later frame than the
				// button press.
				if(m_SexSelectWindow.GetWindowState() == TitleSexSelectWindow.eWindowState.eClose
				   && LoadAnimManager.Instance.IsPlaying()
				   && LoadAnimManager.Instance.IsEndFadeIn())
				{
					m_SignupParam.location = -1;
					m_SignupParam.invitationId = string.Empty;
					
					KickPlayerSignup();
					
					LoadingIndicater.Instance.Activate(true);
					
					m_State = eState.eWaitPlayerSignup;
				}
				break;
			// Nothing to poll. CallbackPlayerSignUp sets the next state.
			case eState.eWaitPlayerSignup:

				break;
			case eState.eErrorPlayerSignup:

				// Retry path: the indicator is restored before closing, and KickPlayerSignup
				// resends the same m_SignupParam, uuid included.
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					LoadingIndicater.Instance.Activate(true);
				}
				
				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					KickPlayerSignup();
					
					m_State = eState.eWaitPlayerSignup;
				}
				break;

			case eState.eStartTransferMessage:
				//	引継ぎ開始確認メッセージ

				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
				}
				
				// The confirmation dialog opens only after the warning window has fully closed.
				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					openConfirmTransfer();
				}
				break;
			case eState.eConfirmTransfer:
				ConfirmWindow.eAnswer eConfirmAnswer;
				// The answer is stored in m_NextState. The action waits for the eClose check
				// below, which may pass on a later frame.
				eConfirmAnswer = ConfirmWindow.Instance.GetAnswer();
				if(eConfirmAnswer == ConfirmWindow.eAnswer.eYes)
				{
					ConfirmWindow.Instance.Close();
				
					LoadingIndicater.Instance.Activate(true);

					m_NextState = eState.eWaitTransfer;
				}
				else if(eConfirmAnswer == ConfirmWindow.eAnswer.eNo)
				{
					// Saying no before any ralbenor login finished forgets the stored ID and token
					// so the player can choose again. If a transfer is pending, the player goes to
					// the tap screen instead.
					if (SystemDataManager.Instance.ralbenorProcess == false)
					{
						SystemDataManager.Instance.ralbenorID = string.Empty;
						SystemDataManager.Instance.accessToken = string.Empty;
						LocalSaveDataManager.Instance.SaveSystem();
						m_NextState = eState.eTransferSelect;
                    }
                    else
                    {
                        m_NextState = eState.eTitle;
                    }
                    ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				
				// Runs only once ConfirmWindow reports closed. A yes starts the transfer login
				// chain, and a no restores the matching title screen and fades out.
				if(ConfirmWindow.Instance.GetWindowState() == ConfirmWindow.eWindowState.eClose)
				{
					if(m_NextState == eState.eWaitTransfer)
					{
						KickPlayerLoginForTransfer();
						m_State = m_NextState;
					}else if(m_NextState == eState.eTransferSelect || m_NextState == eState.eTitle)
					{
						m_TouchBlocker.SetActive(false);
						// Version.IsApplying is checked first, then ralbenorProcess, matching the
						// screens the player came from.
						if(Version.IsApplying)
						{
							m_TitleDispController.SetDispState(TitleDispController.eDispState.eFirstSelectForApplying);
						}
                        else if (SystemDataManager.Instance.ralbenorProcess == false)
						{
							m_TitleDispController.SetDispState(TitleDispController.eDispState.eFirstSelect);
						}
                        else
                        {
                            m_TitleDispController.SetDispState(TitleDispController.eDispState.eTap);
                        }

                        LoadAnimManager.Instance.FadeOut();
						m_State = m_NextState;
					}
				}
				break;
			// The transfer callbacks move the state. The chain ends in endTransferMessage, or in
			// OpenTransferErrorWindow, which sets eError.
			case eState.eWaitTransfer:
				
				break;
                  
			case eState.eEndTransferMessage:
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					LoadingIndicater.Instance.Activate(true);
				}
				
				// DataBaseManager.Load is not called again here. eWaitDBLoading proceeds as soon
				// as GetLoadState reports eLoaded. ralbenorProcess was cleared by
				// endTransferMessage, so the bundle and login path is taken.
				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					GlobalData.GetInstance().jampBattle = true;
                    GlobalData.GetInstance().bPlayLoginBonusDirection = false;

					m_State = eState.eWaitDBLoading;
					
				}
				break;
			case eState.eTitle:

				// A tap sets the login flags, resets mailReadNum to 0, idles the display and
				// starts the fade-in.
				if(m_TitleDispController.GetAnswer() == TitleDispController.eAnswer.eTapped)
				{
					GlobalData.GetInstance().jampBattle = true;
                    GlobalData.GetInstance().bPlayLoginBonusDirection = false;
					GlobalData.GetInstance().mailReadNum = 0;					//メールを打たなかったときは0
					UserDataManager.Instance.GetSearchManager().bLoginCheck = true;//探索兵団で遊ぶでチェック		
                    m_TitleDispController.SetDispState(TitleDispController.eDispState.eIdle);
					LoadAnimManager.Instance.FadeIn();
					SoundManager.Instance.PlaySe(SoundManager.eSE.SE_TAP);
				}
                
                // Checked every frame, not only on the tap frame. Once LoadAnimManager reports the
                // fade-in ended, either the load-failed dialog opens or master data starts
                // loading.
                if(LoadAnimManager.Instance.IsEndFadeIn())
                {
                    if(GlobalData.GetInstance().loadFailed)
                    {
                        // メインタイトルを表示し、オフセットを修正したテキストを表示する。
                        ErrorWindow.Instance.SetTextInfo_forLoadFailedDialog("セーブデータのロードに失敗しました。\nブシモ連携がお済みの方は、お手数ですが\nアプリの再インストール後、引き継ぎを\n行ってください。", 
                                                                             new Vector3(-228.0f,182.0f,0f), 23f,
                                                                             "UI_main_text_111",
                                                                             new Vector3(0.0f,20f, 0.0f)
                                                                             );
                        // Shows the load-failed notice. The next button press replaces its text
                        // with contact details in eSaveDataLoadFailed.
                        ErrorWindow.Instance.Open();
                        m_State = eState.eSaveDataLoadFailed;

                    }
                    else
                    {
                        // The indicator stays on until eWaitDBLoading either hands over to the
                        // bundle download or to login.
                        LoadingIndicater.Instance.Activate(true);

                        //また認証エラーが発生するかもしれないのでExportMasterData通さずにマスタデータだけロードに変更
                        DataBaseManager.instanse.Load();

                        m_State = eState.eWaitDBLoading;
                    }
                }
				break;

            case eState.eSaveDataLoadFailed:
                // Builds the details text from whatever is known. For example, playerID 0, level 5
                // and an empty name give "Lv : 5  ", and the lead sentence asks for those details
                // because the text is not empty.
                if (ErrorWindow.Instance.IsPushButton())
                {
                    string messageString = System.String.Empty;
                    if (SystemDataManager.Instance.playerID != 0)
                    {
                        messageString += "ID : " + SystemDataManager.Instance.getScrambledPlayerID() + "\n";
                    }
                    if (UserDataManager.Instance.GetPlayerDataManager().level != 0)
                    {
                        messageString += "Lv : " + UserDataManager.Instance.GetPlayerDataManager().level + "  ";
                    }
                    if (UserDataManager.Instance.GetPlayerDataManager().name != System.String.Empty)
                    {
                        messageString += "城主名 : " + UserDataManager.Instance.GetPlayerDataManager().name;
                    }


                    
                    string beforeMessage = "ブシモ連携が未完了の方は、";

                    if (messageString != System.String.Empty)
                    {
                        beforeMessage += "下記の情報を\nご記載の上、サポートまでご連絡ください。\nご不便をお掛けして申し訳ございません。\n";
                    }
                    else
                    {
                        beforeMessage += "サポートまで\nご連絡ください。\nご不便をお掛けして申し訳ございません。\n";
                    }
                    ErrorWindow.Instance.SetTextInfo_forLoadFailedDialog(beforeMessage + "\n" + messageString, 
                                                                         new Vector3(-228.0f,208f,0f), 21f,
                                                                         "UI_main_text_112", 
                                                                         new Vector3(0,6f));
                    // No case handles eSaveDataLoadFailed_Wait, so the flow stays here with the
                    // dialog open.
                    m_State = eState.eSaveDataLoadFailed_Wait;

                }

                
                break;

                case eState.eWaitDBLoading:

                    if (DataBaseManager.instanse.GetLoadState() == DataBaseManager.eLoadState.eLoaded)
                    {
                        // A pending ralbenor transfer goes to the transfer warning. Otherwise the
                        // first bundle set is used while tutorialState is below
                        // TUTORIAL167_RETRACT (by enum value), and the second set from there on.
                        if (SystemDataManager.Instance.ralbenorProcess == true)
                        {
							LoadingIndicater.Instance.Deactivate();
							openTransferMessage();
                        }
                        else
                        {
                            FirstAssetBundleManager.eDownloadKind eDownloadKind = FirstAssetBundleManager.eDownloadKind.eSecond;
							if((UserDataManager.Instance.GetPlayerDataManager().tutorialState) 
							   < (TitleDataTable.TitleDataTableID.TUTORIAL167_RETRACT))
							{
								eDownloadKind = FirstAssetBundleManager.eDownloadKind.eFirst;
							}
							m_LoadNum = m_ABManager.Setup(eDownloadKind);
							// Bundles to fetch lead to eWaitABUpdate, otherwise login starts at
							// once. The tutorial check runs only if a TutorialMainManager exists.
							if(m_LoadNum > 0)
							{
								m_ABManager.Download();
								m_State = eState.eWaitABUpdate;
								LoadingIndicater.Instance.Deactivate();

							}
							else
							{
								KickPlayerLogin();
								if (TutorialMainManager.Instance != null)
								{
									TutorialMainManager.Instance.checkTutorialState();
								}
								m_State = eState.eWaitPlayerLogin;
							}
                        }
                    }
                    else if (DataBaseManager.instanse.GetLoadState() == DataBaseManager.eLoadState.eError)
                    {
                        // The error state below reloads the master data once this window closes.
                        ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
                        ErrorWindow.Instance.Open();
                        m_State = eState.eErrorDBLoading;
                    }
                    break;

			case eState.eErrorDBLoading:
				// Retry: the cover is hidden, the window closes, and when eClose is reported the
				// indicator is restored and master data reloads.
				if(ErrorWindow.Instance.IsPushButton())
				{
					CommonBlackBoardController.Instance.Hide();
					ErrorWindow.Instance.Close();
				}

				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					LoadingIndicater.Instance.Activate(true);
					DataBaseManager.instanse.Load();
					m_State = eState.eWaitDBLoading;
				}
            	break;

			case eState.eWaitABUpdate:
				FirstAssetBundleManager.eAnswer aLoadAnswer;
				// On success the same tutorial state rewrite as in eFirstLoading runs before
				// login, so the rewritten value goes into the data that KickPlayerLogin uploads.
				aLoadAnswer = m_ABManager.GetAnswer();
				if(aLoadAnswer == FirstAssetBundleManager.eAnswer.eDone)
				{
					LoadingIndicater.Instance.Activate(true);

					if(UserDataManager.Instance.GetPlayerDataManager().tutorialState == TitleDataTable.TitleDataTableID.TUTORIAL167_RETRACT)
					{
						UserDataManager.Instance.GetPlayerDataManager().tutorialState = TitleDataTable.TitleDataTableID.TUTORIAL136_CASTLE_SEARCH;
						
						TutorialMainManager.KickTutorialProgress();
					}
					KickPlayerLogin();
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.checkTutorialState();
					}
					m_State = eState.eWaitPlayerLogin;
				}
				else if(aLoadAnswer == FirstAssetBundleManager.eAnswer.eError)
				{
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorABUpdate;
				}
				break;

			case eState.eErrorABUpdate:
				if(ErrorWindow.Instance.IsPushButton())
				{
					CommonBlackBoardController.Instance.Hide();
					ErrorWindow.Instance.Close();
				}
				
				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					// The bundle kind is recomputed with the same tutorialState rule as
					// eWaitDBLoading before downloading again.
					FirstAssetBundleManager.eDownloadKind eDownloadKind = FirstAssetBundleManager.eDownloadKind.eSecond;
					if((UserDataManager.Instance.GetPlayerDataManager().tutorialState) 
					   < (TitleDataTable.TitleDataTableID.TUTORIAL167_RETRACT))
					{
						eDownloadKind = FirstAssetBundleManager.eDownloadKind.eFirst;
					}
					
					m_LoadNum = m_ABManager.Setup(eDownloadKind);
					m_ABManager.Download();
					m_State = eState.eWaitABUpdate;
				}
				break;

			case eState.eWaitPlayerLogin:
				// KickPlayerLogin queued several requests. The shop list is requested only after
				// all of them have finished.
				if(GameServer.IsCalcRequest() != false)
				{
					break;
				}
                // Its callback hands the shop's product ids to IABAccess. Errors there are ignored
                // and the flow still continues.
                GameServer.Shop.Get_List(CallbackPurchaseResume, GameServer.eRetry.DialogRetry);
                m_State = eState.eWaitPurchaseResume;
				break;

            case eState.eWaitPurchaseResume:
                // Waits for the shop request and for IABAccess to finish any pending purchase
                // handling before fading to the next scene.
                if (GameServer.IsCalcRequest() != false)
                {
                    break;
                }

                if(IABAccess.Instance.IsWaitingPurchase == true)
                {
                    break;
                }
                m_State = eState.eWaitLoadAnim;
                break;

            case eState.eErrorInvalidAccessToken:
				// The login callback hid the error window's button, so a press is not handled
				// here. The state waits until the window is closed by other means.
				if(ErrorWindow.Instance.IsPushButton())
				{
				}

				if(ErrorWindow.Instance.GetWindowState() != ErrorWindow.eWindowState.eClose)
				{
					break;
				}
				{
					SystemDataManager sysdata = LocalSaveDataManager.Instance.GetSystemData();
					// The callback runs later. An empty token opens eErrorReinputRalbenor, and a
					// token is stored and saved and leads to eCompleteReimputRalbenor.
					ralbenorManager.Instance.login(new ralbenorManager.ralbenorLoginCallbackHandler(()=>{
						string accessToken = ralbenorManager.Instance.getAccessToken();
						
						if(String.IsNullOrEmpty(accessToken))
						{
							ErrorWindow.Instance.SetText("ブシモ連携出来ませんでした");
							ErrorWindow.Instance.Open();
							CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
							m_State = eState.eErrorReinputRalbenor;
						}else{
							m_TitleDispController.SetDispState(TitleDispController.eDispState.eIdle);

							sysdata.accessToken = accessToken;
							Debug.Log("accessToken: received");
							sysdata.ralbenorID = ralbenorManager.Instance.getUserId();
							Debug.Log("ralbenorID: " + sysdata.ralbenorID);
							
							SystemDataManager.Instance.ralbenorProcess = true;
							LocalSaveDataManager.Instance.SaveSystem();

							ErrorWindow.Instance.SetText("ブシモ連携を行いました。");
							ErrorWindow.Instance.Open();
							m_State = eState.eCompleteReimputRalbenor;
						}
					}));
				}
                // Set right after the login is requested, so this block runs only once per closure
                // of the window.
                m_State = eState.eReinputRalbenor;
                break;
			// Idle until the ralbenor login callback changes the state.
			case eState.eReinputRalbenor:

			break;

			case eState.eErrorReinputRalbenor:
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
				}

				// After the failure message closes, the reinstall-and-link message is shown again
				// and the flow returns to eErrorInvalidAccessToken.
				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					ErrorWindow.Instance.SetText("端末移行されています。\nブシモ連携を再度行ってください。");
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorInvalidAccessToken;
				}
				break;
			case eState.eCompleteReimputRalbenor:
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
				}
				
				// Sends a signup with a fresh uuid and the newly stored ralbenor ID and token. The
				// name is left empty, as InitializeSignupParam sets it.
				if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					InitializeSignupParam();
					
					KickPlayerSignup();
					m_State = eState.eWaitPlayerSignup;
				
				}
				break;
			
			case eState.eWaitLoadAnim:
                // m_State does not change here. m_MoveState is written 2 on every frame after the
                // fade-in ends, until the caller acts on it.
                if (LoadAnimManager.Instance.IsEndFadeIn())
                {
                    m_MoveState = 2;
                }
                break;

            case eState.eError:
				// The indicator is turned off on every frame spent in this state.
				LoadingIndicater.Instance.Deactivate();
				if (ErrorWindow.Instance.IsPushButton())
				{
					// A button press resets the title objects to the caution layout, hides rather
					// than destructs the InitialObjectManager, and starts the fade-out.
					m_TitleDispController.Setup();
					m_CautionObject.SetActive(true);
					m_AgreementObject.SetActive(false);
					m_TitleDispController.gameObject.SetActive(false);
					if(InitialObjectManager.Instance != null)
					{
					InitialObjectManager.Instance.gameObject.SetActive(false);
					}

					CommonBlackBoardController.Instance.Hide();
					ErrorWindow.Instance.Close();
					LoadAnimManager.Instance.FadeOut();
				}
				// Setup runs only after the window is closed and the fade-out has finished, so the
				// flow restarts behind a clear screen.
				if (ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
				{
					if(LoadAnimManager.Instance.IsEndFadeOut())
					{
						Setup();
					}
				}
                break;
	
			case eState.eErrorPlayerNotFound:
				
				LoadingIndicater.Instance.Deactivate();

				// Unlike eError, Setup runs in the same frame as the button press, before the
				// fade-out starts.
				if (ErrorWindow.Instance.IsPushButton())
				{
					CommonBlackBoardController.Instance.Hide();
					ErrorWindow.Instance.Close();

					Setup();
					LoadAnimManager.Instance.FadeOut();
				}
				break;
        }
    }

    /// <summary>
    /// Sends the app version check without automatic retry. The callback hides the indicator and
    /// acts on resultCode. SUCCESS stores abVer as assetNumber, unblocks touches, refreshes the
    /// version text, and leaves the state for eVersionCheck to advance.
    /// </summary>
    private void KickCheckVersion()
	{
		int microVersion = 2;
        GameServer.App.Check_Version(
            (RDHBase rd) =>
            {
                LoadingIndicater.Instance.Deactivate();

                if (rd.IsErrorHappened() == false)
                {
                    RDHAppCheck_Version appVersion = (RDHAppCheck_Version)rd;
                    GameServer.eResult result = (GameServer.eResult)appVersion.resultCode;
                    switch (result)
                    {
                        case GameServer.eResult.SUCCESS:
                            SystemDataManager.Instance.assetNumber = appVersion.abVer;
                            m_TouchBlocker.SetActive(false);
                            m_TitleDispController.UpdateVersionText();
                            break;
                        case GameServer.eResult.OUTDATED:
                            // Version.IsOutdated also stops eVersionCheck from advancing. The
                            // store jump state has no way back.
                            Version.IsOutdated = true;

                            ErrorWindow.Instance.SetText("しろくろジョーカーを\n最新版に更新してください。");
                            ErrorWindow.Instance.Open();
                            m_TouchBlocker.SetActive(true);
                            GameServer.ClearAllRequest();
                            m_State = eState.eJumpAppStore;
                            break;
                        case GameServer.eResult.APPLYING:
                            // IsApplying is read later to skip the agreement and to pick the
                            // applying variant of the choice screen. The state is left for
                            // eVersionCheck to advance.
                            Version.IsApplying = true;
                            m_TouchBlocker.SetActive(false);
                            break;
                        case GameServer.eResult.MAINTENANCE:
                            m_MaintenanceWindow.Open();
                            m_State = eState.eMaintenance;
                            GameServer.ClearAllRequest();
                            break;
                        default:
                            // Any other result is handled like a transport error: common error
                            // window, touches blocked, retry after close.
                            OpenCommonErrorWindow();
                            GameServer.ClearAllRequest();
                            m_TouchBlocker.SetActive(true);
                            m_State = eState.eErrorVirsionCheck;
                            break;
                    }
                }
                else
                {
                    OpenCommonErrorWindow();
                    GameServer.ClearAllRequest();
                    m_TouchBlocker.SetActive(true);
                    m_State = eState.eErrorVirsionCheck;
                }
            },
            "2.7.1",
            microVersion, GameServer.eRetry.None);
    }

	private void InitializeSignupParam()
	{
		// Resets every field before filling them, so nothing from an earlier signup attempt
		// survives.
		m_SignupParam = default(GameServer.Player.SignupParam);

		// A new GUID on every call, so each fresh signup sends a new uuid. CallbackPlayerSignUp
		// copies it into SystemDataManager only on success.
		Guid guid = Guid.NewGuid(); 
		m_SignupParam.uuid = guid.ToString(); 
		// The ralbenor ID, access token and push id are copied from SystemDataManager at this
		// point. Later changes to them are not picked up until this runs again.
		m_SignupParam.ralbenorId = SystemDataManager.Instance.ralbenorID;
		m_SignupParam.accessToken = SystemDataManager.Instance.accessToken;
		m_SignupParam.name = string.Empty;
		m_SignupParam.pushRegistrationId = SystemDataManager.Instance.pushRegistrationId;
		m_SignupParam.invitationId = string.Empty;
		m_SignupParam.gender = (int) GameServer.eGender.Male;
		m_SignupParam.location = -1;
		m_SignupParam.devicePlatform = (int)GameServer.eDevicePlatform.Android;
	}

	private void KickPlayerSignup()
	{
		// Arguments are passed in the order Player.Signup expects. With eRetry.None, every failure
		// is handled in CallbackPlayerSignUp.
		GameServer.Player.Signup(CallbackPlayerSignUp, m_SignupParam.accessToken, m_SignupParam.name, m_SignupParam.location,
		 m_SignupParam.devicePlatform, m_SignupParam.uuid, m_SignupParam.ralbenorId, m_SignupParam.invitationId,
		 m_SignupParam.pushRegistrationId, m_SignupParam.gender, GameServer.eRetry.None);
	}

	private void CallbackPlayerSignUp(RDHBase rd)
	{
		Debug.Log("CallbackPlayerSignUp");
		// Transport errors show the retry message and go to eErrorPlayerSignup, which resends the
		// same parameters.
		if(rd.IsErrorHappened())
		{
			Debug.Log("SignUpError");
			LoadingIndicater.Instance.Deactivate();
			
			ErrorWindow.Instance.SetText("通信エラーが発生しました。\nリトライします。");
			ErrorWindow.Instance.Open();
			m_State = eState.eErrorPlayerSignup;
			
			return;
		}
		
		RDHPlayerSignup signup = (RDHPlayerSignup) rd;
		GameServer.eResult result = signup.GetResult();
		Debug.Log("GameServer.eResult result:" + result);
		if(result != GameServer.eResult.SUCCESS)
		{
            switch(result)
            {
                case GameServer.eResult.MAINTENANCE:
                    m_MaintenanceWindow.Open();
                    m_State = eState.eMaintenance;
                    GameServer.ClearAllRequest();
                    break;
                // The account already exists, which happens when signing up with a linked ralbenor
                // ID, so the flow switches to the data transfer warning.
                case GameServer.eResult.PLAYER_ALREADY_EXISTS:
					LoadingIndicater.Instance.Deactivate();
					openTransferMessage();
					break;
			    default:
					LoadingIndicater.Instance.Deactivate();

					ErrorWindow.Instance.SetText("通信エラーが発生しました。\nリトライします。");
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorPlayerSignup;
					break;
            }
        }else{
           
			// On success, the location, uuid, new player ID and invitation are kept locally.
			// ralbenorProcess is cleared and system data is saved before login starts.
			UserDataManager.Instance.GetPlayerDataManager().pref = m_SignupParam.location;

			SystemDataManager.Instance.uuid = m_SignupParam.uuid;
			SystemDataManager.Instance.playerID = signup.playerId;

			SystemDataManager.Instance.invitationId = m_SignupParam.invitationId;

			SystemDataManager.Instance.ralbenorProcess = false;

			Debug.Log("Callback SystemSave");
			LocalSaveDataManager.Instance.SaveSystem();

			// KickPlayerLogin only queues requests. eWaitPlayerLogin then waits until none are
			// pending.
			KickPlayerLogin();

			m_State = eState.eWaitPlayerLogin;

			if (TutorialMainManager.Instance != null)
			{
				TutorialMainManager.Instance.checkTutorialState();
			}
		}
	}


	/// <summary>
	/// Queues Login, Save (local user data as JSON), Set_All (player summary and town data) and
	/// Get_All, then sets up LobiAccess. Any failing callback opens the common error window and
	/// sets eError.
	/// </summary>
	private void KickPlayerLogin()
	{
		Debug.Log("KickPlayerLogin");
		GameServer.Player.LoginParam param;
		param = new GameServer.Player.LoginParam();
		
		param.uuid = SystemDataManager.Instance.uuid;
		param.ralbenorId = SystemDataManager.Instance.ralbenorID;
		param.accessToken = SystemDataManager.Instance.accessToken;
		param.pushRegistrationId = SystemDataManager.Instance.pushRegistrationId;

		Debug.Log("GameServer.Player.Login");

        GameServer.Player.Login(
            (RDHBase rd) =>
            {
                if (rd.IsErrorHappened() == false)
                {
                    RDHPlayerLogin login = (RDHPlayerLogin)rd;
                    GameServer.eResult loginResult = (GameServer.eResult)login.resultCode;

                    Debug.Log(loginResult.ToString());
                    if (loginResult == GameServer.eResult.SUCCESS)
                    {
                        GlobalData.GetInstance().playerLogin = login;
                        // The session id from this login is stored in BBwww for the requests that
                        // follow.
                        BBwww.Instance.sessionID = login.sessionId;

                        //サーバーとの時間のずれを計算
                        float gap = LocalClock.SetServerTime(BBwww.lastAccessTime);

                        // The clock check uses BBwww.lastAccessTime. Anything beyond the limit in
                        // either direction shows the incorrect-time error and clears the pending
                        // requests.
                        if (Mathf.Abs(gap) > SERVER_TIME_DIFFERENCE_LIMIT)
                        {
                            CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                            ErrorWindow.Instance.SetText(GameMessage.eID.ErrorIncorrectTime);
                            ErrorWindow.Instance.Open();
                            m_State = eState.eError;
                            GameServer.ClearAllRequest();
                            Debug.Log("サーバーとの時間差[" + gap + "(s)]が規定値以上");

                        }

                        LocalClock.ResetCheckingTimeDifference();

                        // Login bonus food and zeni are added to the local totals here. Get_All's
                        // callback adds speciality income when the same bonus is present.
                        if (login.loginBonus != null)
                        {
                            UserDataManager.Instance.GetPlayerDataManager().kome += login.loginBonus.food;
                            UserDataManager.Instance.GetPlayerDataManager().zeni += login.loginBonus.zeni;
                        }



                    }
                    else if (loginResult == GameServer.eResult.PLAYER_NOT_FOUND)
                    {
                        Debug.Log("LoginError1");
                        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                        ErrorWindow.Instance.SetText("アプリバージョンに問題が発生しました。\nアプリが起動しない場合は、\nサポートにご連絡ください。");
                        ErrorWindow.Instance.Open();
                        m_State = eState.eErrorPlayerNotFound;
                        GameServer.ClearAllRequest();
                    }
                    else if (loginResult == GameServer.eResult.MAINTENANCE)
                    {
                        Debug.Log("LoginError2");
                        LoadingIndicater.Instance.Deactivate();
                        m_MaintenanceWindow.Open();
                        m_State = eState.eMaintenance;
                        GameServer.ClearAllRequest();
                    }
                    else if (loginResult == GameServer.eResult.INVALID_ACCESS_TOKEN)
                    {
                        Debug.Log("LoginError3");
                        LoadingIndicater.Instance.Deactivate();
                        GameServer.ClearAllRequest();

                        //	アクセストークン不正が発生したら、ブシモ連携してください
                        ErrorWindow.Instance.SetText("端末移行されています。\nゲームを再開したい場合は\nアプリを再インストール後、\nブシモ連携を行ってください。");
                        ErrorWindow.Instance.Open();
                        // The button is hidden so the player cannot dismiss this message, and
                        // eErrorInvalidAccessToken waits for the window to close.
                        ErrorWindow.Instance.m_Button.gameObject.SetActive(false);
                        m_State = eState.eErrorInvalidAccessToken;
                    }
                    else if (loginResult == GameServer.eResult.PLAYER_BANNED)
                    {
                        Debug.Log("LoginError4");
                        ErrorWindow.Instance.SetText(loginResult.ToMessageString());
                        ErrorWindow.Instance.Open();
                        m_State = eState.eError;
                        GameServer.ClearAllRequest();
                    }
                    else
                    {
                        Debug.Log("LoginError5");
                        OpenCommonErrorWindow();
                        GameServer.ClearAllRequest();
                        m_State = eState.eError;
                    }
                }
                else
                {
                    Debug.Log("LoginError6");
                    OpenCommonErrorWindow();
                    GameServer.ClearAllRequest();
                    m_State = eState.eError;
                }
            }, param.uuid, param.accessToken, param.pushRegistrationId, param.ralbenorId, GameServer.eRetry.None);

		Debug.Log("Login Player Save");
        GameServer.Player.Save(
            (RDHBase rd) =>
            {
                if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
                {
                    OpenCommonErrorWindow();
                    GameServer.ClearAllRequest();
                    m_State = eState.eError;
                }
            }, UserDataManager.Instance.ExportJson(false));

        // One slot per castle, with townCd numbered from 1: index 0 is sent as 1 and index 2 as 3.
        // Null castles leave their slot null.
        int length = UserDataManager.Instance.GetCastleDataManagerCount();
        RDHTypes.TownData[] townDatas = new RDHTypes.TownData[length];
        for (int i = 0; i < length; ++i)
        {
            CastleDataManager castleData = UserDataManager.Instance.GetCastleDataManager(i);
            if (castleData == null)
            {
                continue;
            }
            townDatas[i] = castleData.ExportTownData();
            townDatas[i].townCd = i + 1;
        }

        // Only the building ids of the stored buildings are sent.
        var list = UserDataManager.Instance.GetBuildingStoreManager().GetAll();
        int[] buildingIds = new int[list.Count];
        for (int i = 0; i < buildingIds.Length; ++i)
        {
            buildingIds[i] = list[i].buildingId;
        }

        GameServer.Player.Set_All(
            (RDHBase rd) =>
            {
                if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
                {
                    OpenCommonErrorWindow();
                    GameServer.ClearAllRequest();
                    m_State = eState.eError;
                }
            }, UserDataManager.Instance.GetPlayerDataManager().selectedTownID + 1,
            UserDataManager.Instance.GetPlayerDataManager().gender,
            (int)UserDataManager.Instance.GetPlayerDataManager().zeni,
            buildingIds,
            (int)UserDataManager.Instance.GetPlayerDataManager().kome,
            UserDataManager.Instance.GetPlayerDataManager().pref,
            townDatas);

        GameServer.Player.Get_All(
            (RDHBase rd) =>
            {

                if (rd.IsErrorHappened() == false)
                {
                    RDHPlayerGet_All get_all = (RDHPlayerGet_All)rd;
                    GameServer.eResult result = (GameServer.eResult)get_all.resultCode;
                    if (result == GameServer.eResult.SUCCESS)
                    {
                        // Player data, present list and cards are replaced from the server
                        // response. The present and friend lists are cleared first so nothing
                        // stale remains.
                        UserDataManager.Instance.GetPlayerDataManager().ImportPlayerData(get_all.player);
                        GlobalData.GetInstance().playerGet = get_all.player;
                        SystemDataManager.Instance.invitationId = get_all.player.invitationId;

                        GlobalData.GetInstance().presentList.Clear();
                        foreach (RDHTypes.PresentBox presentInfo in get_all.presents)
                        {
                            GlobalData.GetInstance().presentList.Add(presentInfo);
                        }

                        // CardManagerの情報を更新する
                        UserDataManager.Instance.GetCardManager().Clear();
                        UserDataManager.Instance.GetCardManager().Import(get_all);

                        //ここで選択中の城に対応したユニット配置情報を拾う
                        int townId = UserDataManager.Instance.GetPlayerDataManager().selectedUnitID;

                        // Unit layouts stay local. selectedUnitID picks which layout is checked
                        // for an empty commander slot.
                        CardData[][] unitDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
                        // ないなら初期化する
                        if (unitDataArray == null)
                        {
                            // A missing layout array becomes one empty slot, so the commander
                            // fallback below can fill it.
                            unitDataArray = new CardData[1][];
                            UserDataManager.Instance.GetPlayerDataManager().unitDataArray = unitDataArray;
                        }

                        // この情報はもう使用することはないのです。
                        if (unitDataArray.Length <= townId)
                        {
                            // An out-of-range selection falls back to 0. For example, with 1
                            // layout and selectedUnitID 3, index 0 is used and saved.
                            townId = 0;
                            UserDataManager.Instance.GetPlayerDataManager().selectedUnitID = 0;
                        }

                        CardData[] unitData = unitDataArray[townId];

                        //カード設定がnullだったら、仮の大将をセットする。
                        if (unitData == null && get_all.commanders.Length > 0)
                        {
                            // An empty selected layout gets a one-card layout from the first
                            // server commander. If the server sent no commanders it stays null.
                            unitDataArray[townId] = new CardData[1];
                            unitDataArray[townId][0] = new CardData(get_all.commanders[0]);
                        }

                        // 参照しているユニット配置情報のmanageIDから個別の情報をセットする
                        foreach (CardData[] darray in unitDataArray)
                        {
                            // Null layouts are skipped.
                            if (darray == null)
                            {
                                continue;
                            }

                            for (int j = 0; j < darray.Length; j++)
                            {
                                // Entries with a positive managementID are replaced by the card
                                // manager's freshly imported card with that id. Null entries and
                                // ids of 0 or below stay as they are.
                                if (darray[j] != null && darray[j].managementID > 0)
                                {
                                    darray[j] = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(darray[j].managementID);
                                }
                            }
                        }


                        // The speciality ids from the server correct the building lock and
                        // location records, and the friend speciality list and mission list are
                        // rebuilt from this response.
                        UserDataManager.Instance.GetBuildingLockManager().CorrectGotSpeciality(get_all.specialityIds);
                        UserDataManager.Instance.GetLocationManager().CorrectGotSpeciality(get_all.specialityIds);
                        UserDataManager.Instance.GetLocationManager().SetupFriendSpecialityList(get_all);
                        UserDataManager.Instance.GetMissionManager().CreateMissionList();

                        // ログインボーナスタイム以下の場合
                        if (GlobalData.GetInstance().playerLogin.loginBonus != null)
                        {
                            // Reads the login result stored by the Login callback. When it carried
                            // a bonus, gross speciality income is added on top.
                            UserDataManager.Instance.GetPlayerDataManager().AddZeni(UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityRyo());
                            UserDataManager.Instance.GetPlayerDataManager().AddKome(UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityKome());
                        }

                        GlobalData.GetInstance().friendList.Clear();
                        // A null friendships array leaves the friend list empty.
                        if (get_all.friendships != null)
                        {
                            foreach (RDHTypes.Friendship friendInfo in get_all.friendships)
                            {
                                GlobalData.GetInstance().friendList.Add(friendInfo);
                            }
                        }
                        GlobalData.GetInstance().merchantGetList = get_all.merchant;

                        GlobalData.GetInstance().battleRecord = get_all.battlerecord;
                    }
                    else
                    {
                        OpenCommonErrorWindow();
                        GameServer.ClearAllRequest();
                        m_State = eState.eError;
                    }
                }
                else
                {
                    OpenCommonErrorWindow();
                    GameServer.ClearAllRequest();
                    m_State = eState.eError;
                }

            }, GameServer.eRetry.None);

        // Runs right after the requests are queued, not after they finish.
        LobiAccess.Instance.Setup();
    }
	/// <summary>
	/// Starts a chain of requests in which each success callback sends the next one: login, load,
	/// missions, search histories, decks, area records, and finally endTransferMessage. Any failure
	/// calls OpenTransferErrorWindow.
	/// </summary>
	private void KickPlayerLoginForTransfer()
	{
		GameServer.Player.LoginParam param;
		param = new GameServer.Player.LoginParam();
		
		param.uuid = SystemDataManager.Instance.uuid;
		param.ralbenorId = SystemDataManager.Instance.ralbenorID;
		param.accessToken = SystemDataManager.Instance.accessToken;
		param.pushRegistrationId = SystemDataManager.Instance.pushRegistrationId;

		// Unlike KickPlayerLogin, this uses the single-callback LoginParam overload and queues
		// nothing else.
		GameServer.Player.Login(CallbackPlayerLoginForTransfer, param, GameServer.eRetry.None);
	}

	private void CallbackPlayerLoginForTransfer(RDHBase rd)
	{
		// Both a transport error and a non-SUCCESS result end the transfer in eError.
		if(rd.IsErrorHappened())
		{
			OpenTransferErrorWindow();
			return;
		}
		
		if(rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			OpenTransferErrorWindow();
			return;
		}
		
		RDHPlayerLogin login = (RDHPlayerLogin) rd;
		//プレイヤーIDを保存しておきます
		SystemDataManager.Instance.playerID = login.playerId;

        //鯖移行後、容量を拡張するのでスマホストレージに空きがあったらファイルサイズ拡張
        SystemDataManager.Instance.limitCache = true;
        // The player ID from the login is stored first. limitCache is then set and the cache limit
        // raised before the session is saved.
        CommonAssetBundle.setMaximumAvailableDiskSpace();

		GlobalData.GetInstance().playerLogin = login;
		BBwww.Instance.sessionID = login.sessionId;

		KickPlayerLoad();
	}

	private void KickPlayerLoad()
	{
        GameServer.Player.Load(CallbackPlayerLoad, GameServer.eRetry.None);
	}

	private void CallbackPlayerLoad(RDHBase rd)
	{
		if(rd.IsErrorHappened())
		{
			OpenTransferErrorWindow();
			return;
		}


		if(rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			OpenTransferErrorWindow();
			return;
		}

		// Live castle objects are destroyed before the local data they belong to is replaced.
		if(CastleMainManager.Instance != null)
		{
			CastleMainManager.Instance.GetObjectManager().DestroyAll();
		}


		// User save slot 0 is deleted and UserDataManager is recreated before the server JSON is
		// imported, so nothing from the old local data mixes into the transferred data.
		LocalSaveDataManager.Instance.DeleteUserFile(0);
		UserDataManager.Create();
        //ちょっと戦陣の際に引き継ぎ対象城をまたいじゃって戦力足りなくて出撃できなかった問題があるので、初期化を行う事に
        BattleEntryInfo.Clear(false);

		
		// The battle entry info was cleared just before this. Both regulation structures are reset
		// to new instances before BattleEntryInfo reloads from the imported player data.
		RDHPlayerLoad load = (RDHPlayerLoad) rd;
		UserDataManager.Instance.ImportJson(load.data);

		UserDataManager.Instance.GetPlayerDataManager().battleRegulation = new BattleEntryInfo.BattleRegulationStructure();
		UserDataManager.Instance.GetPlayerDataManager().battleRegulation_vsCPU = new BattleEntryInfo.BattleRegulationStructure();
		BattleEntryInfo.LoadFromPlayerData();




		
		KickMissionGetList();
	}
	
	private void KickMissionGetList()
	{
		// The two integer arguments are passed as 0.
		GameServer.Mission.Getlist(CallbackMissionGetList, 0, 0, GameServer.eRetry.None);
	}
	
	private void CallbackMissionGetList(RDHBase rd)
	{
		if(rd.IsErrorHappened())
		{
			OpenTransferErrorWindow();
			return;
		}
		
		if(rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			OpenTransferErrorWindow();
			return;
		}

		// The mission list from the server corrects mission success, building locks and
		// backgrounds before search histories are fetched.
		UserDataManager.Instance.GetMissionManager().CorrectSuccessState((RDHMissionGetlist) rd);
		UserDataManager.Instance.GetBuildingLockManager().CorrectMissionClear((RDHMissionGetlist)rd);
		UserDataManager.Instance.GetBGManager().CorrectMissionClear((RDHMissionGetlist)rd);
		KickSearchGetList();
		
	}
	
	private void KickSearchGetList()
	{
		GameServer.Search.Get_Histories(CallbackSearchGetHistories, GameServer.eRetry.None);
	}

	private void CallbackSearchGetHistories(RDHBase rd)
	{
		if(rd.IsErrorHappened())
		{
			OpenTransferErrorWindow();
			return;
		}
		
		if(rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			OpenTransferErrorWindow();
			return;
		}
		
		// The search histories correct search success, building locks and backgrounds. The search
		// data list is then rebuilt and its added flags reset.
		UserDataManager.Instance.GetSearchManager().CorrectSuccessState((RDHSearchGet_Histories) rd);
		UserDataManager.Instance.GetBuildingLockManager().CorrectSearchClear((RDHSearchGet_Histories) rd);
		UserDataManager.Instance.GetBGManager().CorrectSearchClear((RDHSearchGet_Histories) rd);
		UserDataManager.Instance.GetSearchManager().CreateSearchDataList();
		UserDataManager.Instance.GetSearchManager().ResetAddedSearchFlg();
		
		KickGetDeck();
	}

	private void KickGetDeck()
	{
		GameServer.Commander.Getdeck(CallbackGetDeck, GameServer.eRetry.None);
	}
	
	private void CallbackGetDeck(RDHBase rd)
	{
		if(rd.IsErrorHappened())
		{
			OpenTransferErrorWindow();
			return;
		}
		
		if(rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			OpenTransferErrorWindow();
			return;
		}
		
		RDHCommanderGetdeck get_deck = (RDHCommanderGetdeck)rd;

        PlayerDataManager playerData = UserDataManager.Instance.GetPlayerDataManager();
        // Both deck arrays are replaced, one entry per server deck. The raw CardDataStructure
        // array mirrors each CardData's m_dataRaw.
        playerData.unitDataArray = new CardData[get_deck.decks.Length][];
        playerData.playerDataUnitDataArray = new CardDataStructure[get_deck.decks.Length][];

        CardData[][] unitDataArray = new CardData[get_deck.decks.Length][];
        CardDataStructure[][] playerDataUnitArray = new CardDataStructure[get_deck.decks.Length][];
        // Each deck gets GetDeckCardNum slots. With 5 slots and 3 manageIds, slots 3 and 4 stay
        // null.
        for (int i = 0; i < get_deck.decks.Length; i++)
        {
            RDHTypes.Deck deck = get_deck.decks[i];
            CardData[] userUnit = new CardData[GlobalData.GetInstance().GetDeckCardNum()];
            CardDataStructure[] playerUnit = new CardDataStructure[GlobalData.GetInstance().GetDeckCardNum()];

            if (deck != null)
            {
                for (int j = 0; j < deck.manageIds.Length; j++)
                {
                    // An id the card manager does not know becomes a blank CardData instead of
                    // null.
                    CardData c = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(deck.manageIds[j]);

                    if (c != null)
                    {
                        userUnit[j] = c;
                        playerUnit[j] = userUnit[j].m_dataRaw;
                    }
                    else
                    {
                        userUnit[j] = new CardData();
                        playerUnit[j] = userUnit[j].m_dataRaw;
                    }
                }
            }
            else
            {
                // A null deck is filled entirely with blank cards.
                for (int j = 0; j < GlobalData.GetInstance().GetDeckCardNum(); j++)
                {
                    userUnit[j] = new CardData();
                    playerUnit[j] = userUnit[j].m_dataRaw;
                }
            }

            playerData.unitDataArray[i] = userUnit;
            playerData.playerDataUnitDataArray[i] = playerUnit;
        }
        KickGetRecords();
	}

	private void KickGetRecords()
	{
		GameServer.Location.GetrecordsParam para;

		para = new GameServer.Location.GetrecordsParam();
		
		// Uses the player ID from the transfer login stored in GlobalData.playerLogin.
		para.playerId = GlobalData.GetInstance().playerLogin.playerId;
		
		GameServer.Location.Getrecords(callbackGetRecords, para, GameServer.eRetry.None);
	}
	
	private void callbackGetRecords(RDHBase rd)
	{
		if(rd.IsErrorHappened())
		{
			OpenTransferErrorWindow();
			return;
		}

		if (rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			OpenTransferErrorWindow();
			return;
		}
		
		RDHLocationGetrecords records = (RDHLocationGetrecords) rd;
		int[][] GetAreaIDs = records.records;

		LocationSaveManager locationManager = UserDataManager.Instance.GetLocationManager();
		// The area list is cleared, then rebuilt from the first element of each record, read as an
		// AreaParam.eID. Ids that AreaParam does not know are skipped.
		locationManager.ClearLocationAreaIDList();
		int length = GetAreaIDs.Length;
		foreach(int[] AreaID in GetAreaIDs)
		{
			AreaParam.Element element;
			element = AreaParam.Get((AreaParam.eID) AreaID[0]);
			if(element != null)
			{
				locationManager.AddAreaID(element.m_iArea, false);
			}
		}
		
		// The last step of the transfer chain.
		endTransferMessage();
	}

    private void CallbackPurchaseResume(RDHBase rd)
    {
        // Failures return without changing state. eWaitPurchaseResume still continues once the
        // server is idle and IABAccess is not waiting.
        if (rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS)
        {
            return;
        }

        RDHShopGet_List shopList = (RDHShopGet_List)rd;

        // Product ids are collected in shop-list order into a non-generic ArrayList for
        // checkPurchaseQuery.
        System.Collections.ArrayList list = new System.Collections.ArrayList();

        foreach (RDHTypes.ShopItem item in shopList.shopItems)
        {
            list.Add(item.productId);
        }

        IABAccess.Instance.checkPurchaseQuery(list);
    }

    private void endTransferMessage()
	{
		// Clears the pending transfer, then saves user slot 0 and system data so the transferred
		// data persists before the completion message appears.
		SystemDataManager.Instance.ralbenorProcess = false;
		LocalSaveDataManager.Instance.Save(0);
		LocalSaveDataManager.Instance.SaveSystem();
		LoadingIndicater.Instance.Deactivate();
		
		ErrorWindow.Instance.SetText("データの引き継ぎ処理が\n完了しました。");
		ErrorWindow.Instance.Open();
		// dataTransfer is set in GlobalData. eEndTransferMessage continues to master data and
		// login once the message closes.
		GlobalData.GetInstance().dataTransfer = true;
		m_State = eState.eEndTransferMessage;
	}

	private void OpenCommonErrorWindow()
	{
		// Only opens the window. Each caller chooses the next state and whether pending requests
		// are cleared.
		ErrorWindow.Instance.SetText("通信エラーが発生しました。\n電波環境のいい場所で\n再度お試しください。");
		ErrorWindow.Instance.Open();
	}

	private void OpenTransferErrorWindow()
	{
		// Every transfer-chain failure clears pending requests and ends in eError, which restarts
		// the flow through Setup.
		OpenCommonErrorWindow();
		GameServer.ClearAllRequest();
		m_State = eState.eError;
	}

	private void OnClickAgreementButton(GameObject go)	
	{
		// Same steps as the Version.IsApplying branch of eCaution: block touches, cover the
		// screen, start the master data load and wait in eFirstDBLoading.
		m_TouchBlocker.SetActive(true);
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		LoadingIndicater.Instance.Activate(true);
		
		DataBaseManager.instanse.Load();
		
		m_State = eState.eFirstDBLoading;
	}

	private void OnClickRedjectButton()
	{
		// Shows the refusal message. eErrorRedjectAgreement returns to the agreement screen after
		// the button is pressed.
		ErrorWindow.Instance.SetText("しろくろジョーカーで遊ぶには\n利用規約への同意が必要です。");
		ErrorWindow.Instance.Open();
		m_TouchBlocker.SetActive(true);
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		m_State = eState.eErrorRedjectAgreement;
	}

	private void OnClickCautionTouchSencer()
	{	
		// Taps are ignored while the version check or maintenance screen is up, so the caution
		// screen cannot be skipped before the version result arrives.
		if(m_State == eState.eVersionCheck)
		{
			return ;
		}
		else if(m_State == eState.eMaintenance)
		{
			return ;
		}

		m_CautionObject.SetActive(false);

		// Unlike eCaution, only playerID is checked here, not ralbenorProcess. A returning player
		// with a pending transfer goes to the tap screen.
		if(SystemDataManager.Instance.playerID == 0)
		{
			if (Version.IsApplying)
			{
				m_TouchBlocker.SetActive(true);
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
				LoadingIndicater.Instance.Activate(true);
				
				DataBaseManager.instanse.Load();
				
				m_State = eState.eFirstDBLoading;
			}
			else
			{
				m_AgreementObject.SetActive(true);
				m_State = eState.eAgreement;
			}
		} 
		else
		{
			m_TitleDispController.gameObject.SetActive(true);
			m_TitleDispController.SetDispState(TitleDispController.eDispState.eTap);
			m_State = eState.eTitle;
		}

	}

	public int GetMoveState()
	{
		// 2 asks the caller to leave the title scene, and -1 follows Delete.
		return m_MoveState;
	}

	public void Delete()
	{
		// Only marks the state. Destruct removes the GameObject.
		m_MoveState = -1;
	}

	//tweenLightのメソッドを直接呼びます
	//引数はbase.gameobjectを入れてください
	public static void PlayTweenLight(GameObject go,bool forward,int tweenGroup)
	{
		// The direction and tween group are packed into a PlaySetting and sent as a "Play"
		// message. DontRequireReceiver means a GameObject with no Play handler raises no error.
		UITweener.PlaySetting setting;
		setting = new UITweener.PlaySetting();
		setting.forward = forward;
		setting.tweenGroup = tweenGroup;
		go.SendMessage("Play",setting,SendMessageOptions.DontRequireReceiver);
	}

    public void Destruct()
	{
		// Destroys the whole GameObject, including the FirstAssetBundleManager component fetched
		// from it.
		Destroy(this.gameObject);
	}

	private void openTransferMessage()
	{
		// The GameMessage text is used when that id exists, otherwise the built-in warning is
		// used. eStartTransferMessage opens the confirmation once this window closes.
		if(GameMessage.GetOrNull(GameMessage.eID.CautionSaveDataTransition) != null)
		{
			ErrorWindow.Instance.SetText(GameMessage.eID.CautionSaveDataTransition);
		}
		else
		{
			ErrorWindow.Instance.SetText("データの引き継ぎを行います。" + "\n"
			                             + "電波の良い環境で実行してください。" + "\n"
			                             + "電波状態が悪いとデータが" + "\n" + "破損・消失する恐れがございます。");
		}
		ErrorWindow.Instance.Open();
		m_State = eState.eStartTransferMessage;
	}

	private void openConfirmTransfer()
	{
        // The subtitle, text and both button labels are set before Open. eConfirmTransfer then
        // reads the answer.
        ConfirmWindow.Instance.SetSubTitle("引き継ぎ確認");

        
		if(GameMessage.GetOrNull(GameMessage.eID.ConfirmSaveDataTransition) != null)
		{
			ConfirmWindow.Instance.SetText(GameMessage.eID.ConfirmSaveDataTransition);
		}
		else
		{
			ConfirmWindow.Instance.SetText("引き継ぎ処理中は、" + "\n" + "アプリを終了しないでください。" + "\n\n" + "引き継ぎ処理を行いますか？");
		}
		ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
		ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
		ConfirmWindow.Instance.Open();
		m_State = eState.eConfirmTransfer;
	}
}
