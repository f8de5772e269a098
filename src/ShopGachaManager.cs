/*
 * Runs a gacha shop screen as a state machine that UpdateMain advances once per call, while server
 * callbacks and UI click handlers also write m_State. Setup sends the list request, and its
 * callback stores the response, prepares page dots and moves to eSetup. From there, banner and
 * button atlases load, buttons are filled, and the load fade opens into eMain. A button click
 * opens the confirm window, whose answer either branches into card-limit, short-currency,
 * adult-check and currency-shop flows or sends a play request whose callback starts the animation
 * and then the result table. m_OldState records where those side flows return, m_MoveState is read
 * by the owner through GetMoveState, and uint.MaxValue marks an empty atlas handle for the release
 * methods.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Other classes reach this component through Instance; Awake fills it and DestructForReturnTitle
/// clears it.
/// </summary>
public class ShopGachaManager : MonoBehaviour
{
	// ステート.
	private enum eState
	{
		eSetup = 0,				// セットアップ
		eWaitLoadTexture,		// テクスチャ読み込み待ち
		eWaitOpenLoadAnim,		// ロードアニメオープン待ち
		/// <summary>
		/// Idle state: UpdateMain does nothing here, and OnClickReturnButton, OnDragBannerWindow
		/// and IsReturnTitleEnable only act or return true while m_State is eMain.
		/// </summary>
		eMain,					// メイン
		eConfirm,				// 確認
		eWaitBannerMove,		// バナー移動完了待ち
		eShortRyo,				// 宝玉不足
		eConfirmAdult,			// 成人確認
		eWaitLoadAnimForRyoShop,		// ロードアニメ宝玉ショップ切り替え処理待ち
		eWaitShopGetList,				// ショップで扱う商品リスト取得待ち
		eRyoShop,						// 宝玉ショップ
		eWaitLoadAnimCloseForRyoShopReturn,		// ロードアニメ宝玉ショップ切り替え処理待ち
		eWaitLoadAnimOpenForRyoShopReturn,		// ロードアニメ宝玉ショップ切り替え処理待ち

		eCardLimitOver,							// カード所持上限オーバー

		/// <summary>
		/// Lasts a single UpdateMain call, which copies m_NextState into m_State.
		/// </summary>
		eWaitTween,								// トゥイーン待ち

		eWaitGetGachaList,		// ガチャリスト取得待ち
		/// <summary>
		/// Outside the tutorial UpdateMain only waits here and CallbackPlayGacha leaves the state;
		/// with a tutorial manager present, UpdateMain builds the card itself.
		/// </summary>
		eWaitGachaPlay,			// ガチャ実行待ち
		eWaitAnimation,			// 演出待ち
		eDispResult,			// 結果表示			
		eWaitLoadAnim,			//ロードアニメ待ち
	};
	
    // オブジェクト.
    public GameObject m_EditObject;     // UI全体
    public GameObject m_FooterObject;     // フッター
    /// <summary>
    /// Slots are matched by index to m_RDHGachaGetList.gachas: slot i shows gachas[i] and owns that
    /// entry's background atlas handle, and slots past the list length are hidden.
    /// </summary>
    public ShopGachaListButtonController[] m_ButtonArray;
    /// <summary>
    /// Stays null until CallbackGetGachaList stores the first response; SetupButtons, setupLoading,
    /// loadRequest, the confirm flow and OnClickButton all read its gachas array or fields.
    /// </summary>
    private RDHGachaGet_List m_RDHGachaGetList = null;
    public ListArrowController m_ArrowController;

    public ShopGachaConfirmWindow m_ConfirmWindow;

    public CastleEstateDispController m_EstateDisp;

    public CastleBottomTextController m_Terop = null;

    // バナー
    public GameObject m_BannerSpriteRoot;     // スプライト全体
    public UISprite[] m_SpriteBannerArray;
    public GameObject m_PageSpriteRoot;     // ページスプライト全体
    public UISprite[] m_SpriteBannerPageArray;

    // タッチブロック
    public GameObject m_TouchBlocker;

    // ステート管理
    private ShopGachaManager.eState m_State = ShopGachaManager.eState.eMain;
    /// <summary>
    /// State restored after the confirm, short-currency, adult-check, card-limit, shop and
    /// failed-play flows; OnClickButton and OnClickRyoButton set it to eMain, and the retry path in
    /// eDispResult sets it to eDispResult.
    /// </summary>
    private ShopGachaManager.eState m_OldState = ShopGachaManager.eState.eMain;
    /// <summary>
    /// Read only by eWaitTween.
    /// </summary>
    private ShopGachaManager.eState m_NextState = ShopGachaManager.eState.eMain;
	
    /// <summary>
    /// Value the owner reads through GetMoveState: -1 after Setup and Delete, 100 from
    /// OnClickCloseButton, 101 from OnClickReturnButton or a failed list request, or
    /// m_NextMoveState copied in eWaitLoadAnim.
    /// </summary>
    int m_MoveState = -1;   // 移動ステータス

    private int m_NextMoveState = -1;      // 次の移動ステータス
    private bool m_bLoadingBannerAtlas = false;    // バナーアトラスの読み込み中か？
    /// <summary>
    /// uint.MaxValue means no atlas: setupLoading requests one only while it holds that value, and
    /// Delete and DestructForReturnTitle reset it after destroying the asset so the release is not
    /// repeated.
    /// </summary>
    private uint m_BannerAtlasHandle = uint.MaxValue;
    /// <summary>
    /// Index of the banner in the centre slot, kept within 0..m_BannerNum-1 by the paging handlers,
    /// which wrap at both ends.
    /// </summary>
    private int m_CurrentDispBannerIndex = 0;
    private int m_BannerNum = 0;
    /// <summary>
    /// Sign applied to MOVE_BANNER_SCROLL during a slide: Next and a leftward drag set -1 so the
    /// strip moves toward negative x, Back and other drags set +1.
    /// </summary>
    private int m_BannerMoveDirection = 1;

    // 定義.
    // ========================================.
    private const float SEC_BANNER_MOVE = 0.2f;      // バナー移動秒数

    // 位置.
    private readonly Vector3 POS_BANNER_BASE = new Vector3(-1330f, 7f, 0f);     // バナー標準位置
    /// <summary>
    /// One banner step; eWaitBannerMove lerps the strip from POS_BANNER_BASE by plus or minus this
    /// vector, so a full slide ends 665 units from the base before the strip snaps back.
    /// </summary>
    private readonly Vector3 MOVE_BANNER_SCROLL = new Vector3(665f, 0f, 0f);     // バナー移動量
    private readonly Vector3 POS_PAGE_BASE = Vector3.zero;        // ページ標準位置
    /// <summary>
    /// SetupPage shifts the dot row by this times (m_BannerNum - 1); e.g. 4 banners place the row
    /// at x = -30, so the row moves left by 10 per added banner.
    /// </summary>
    private readonly Vector3 OFFSET_PAGE = new Vector3(-10f, 0f, 0f);    // ページオフセット

    // テクスチャ名
    private readonly string TEXTURE_NAME_BANNER = "gacha_banner_0000a";       // バナー画像名
    /// <summary>
    /// UpdatePage gives this sprite to the dot whose index equals m_CurrentDispBannerIndex and the
    /// OFF sprite to every other dot.
    /// </summary>
    private readonly string TEXTURE_NAME_PAGE_ON = "UI_main_window_page_00";        // ページ画像派
    private readonly string TEXTURE_NAME_PAGE_OFF = "UI_main_window_page_01";       // ページ画像名

    // Rect
    private Rect INNER_RECT = new Rect(96f, 109f, 5f, 3f);

    /// <summary>
    /// Elapsed slide time, reset to 0 by both paging handlers and advanced by Time.deltaTime on
    /// each eWaitBannerMove step.
    /// </summary>
    private float m_CurrentBannerMoveSec = 0f;      // バナー現在移動秒数

    // ガチャ結果.
    int m_SelectedDataIndex = 0;    // 選択中のリストインデックス
    /// <summary>
    /// Cards from the latest play, cleared before each request and filled by CallbackPlayGacha or
    /// the tutorial branch; the result table receives it only when it holds more than one card.
    /// </summary>
    List<CardData> m_GetCardList = new List<CardData>();

    // シングルトン用Instance
    public static ShopGachaManager mInstance = null;
	/// <summary>
	/// Returns whatever Awake last stored, which is null before any Awake and after
	/// DestructForReturnTitle.
	/// </summary>
	public static ShopGachaManager Instance
	{
		get
		{
			return mInstance;
		}
	}

    /// <summary>
    /// 前処理
    /// </summary>
	void Awake()
	{
        mInstance = this;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
        // The animation manager and result list are reset before the list request goes out;
        // eWaitGetGachaList does nothing, so only CallbackGetGachaList moves the screen on, to
        // eSetup.
        ShopGachaAnimManager.Instance.Setup();

        // 結果リストクリア.
        m_GetCardList.Clear();

        m_MoveState = -1;       // 移動ステータス

        KickGetGachaList();
        LoadingIndicater.Instance.Activate(true);
        m_State = ShopGachaManager.eState.eWaitGetGachaList;
        
        // 城情報.
        m_EstateDisp.Setup();

        // Prepares the result table's back button and confirm sprite for this screen before it is
        // ever shown.
        GetCardTableManager.Instance.m_ButtonBack.GetComponent<BoxCollider>().enabled = true;
        GetCardTableManager.Instance.m_SpriteConfirm.spriteName = "UI_main_text_112";

        // Paging restarts at the first banner, and the centre slot and the lit dot both follow
        // this index.
        m_CurrentDispBannerIndex = 0;
        m_Terop.UpdateText( "" );
    }

    /// <summary>
    /// Activates one button per list entry in order and hides the rest; e.g. 5 slots and 3 entries
    /// activate slots 0 to 2 and hide 3 and 4. It runs again each time the screen returns to eMain
    /// after a play.
    /// </summary>
    private void SetupButtons()
    {
        RDHTypes.Gacha[] gachas = m_RDHGachaGetList.gachas;
        for (int i = 0; i < m_ButtonArray.Length; i++)
        {
            if (i < gachas.Length)
            {
                m_ButtonArray[i].gameObject.SetActive(true);
                m_ButtonArray[i].UpdateData(gachas[i]);
            }
            else
            {
                m_ButtonArray[i].gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Performs one step of the current state per call; the banner slide depends on Time.deltaTime,
	/// and the animation and result managers are updated only from here, so the owner has to call
	/// it every frame.
	/// </summary>
	public void UpdateMain()
	{
		switch(m_State)
		{
		case eState.eSetup:
            // Starts the banner atlas load and one background atlas load per entry; the next state
            // polls them.
            setupLoading();
			m_State = eState.eWaitLoadTexture;
			break;

		case eState.eWaitLoadTexture:
			{
                // Stays in this state until the banner atlas and every button background atlas
                // report ready.
                if (!isLoadEnd())
                {
					return;
                }

                // スプライトを有効にする.
                UIAtlas[] atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_BannerAtlasHandle);
                // All banner slots share the first atlas of the banner handle and differ only in
                // the sprite names that UpdateBanner sets.
                for (int i = 0; i < m_SpriteBannerArray.Length; i++)
                {
                    m_SpriteBannerArray[i].atlas = atlas[0];
                }
                UpdateBanner();

                // ボタンの画像.
                UpdateButtonTexture();

                // ボタンの設定.
                SetupButtons();

				// The screen is revealed by the fade-out; eWaitOpenLoadAnim waits for it to finish
				// before entering eMain.
				LoadingIndicater.Instance.Deactivate();
				LoadAnimManager.Instance.FadeOut();	// フェードアウト開始

                m_State = eState.eWaitOpenLoadAnim;
			}
			break;
		case eState.eWaitOpenLoadAnim:
			if(LoadAnimManager.Instance.IsEndFadeOut() == true)
			{
                m_Terop.UpdateText( clsCastleManage.eState.Gacha );

				// ドラッグ操作を有効にする.
				UIDraggablePanel panel = gameObject.transform.GetComponentInChildren<UIDraggablePanel>();
                if(panel != null){
                    // List dragging stays disabled whenever a tutorial manager instance exists.
                    if ( TutorialMainManager.Instance != null )
                    {
                        panel.enabled = false;
                    }
                    else
                    {
                        panel.enabled = true;
                    }
                }

				m_State = eState.eMain;
			}
			break;

		case eState.eMain:
			break;

		case eState.eConfirm:
			{
                // Polled every step; any answer other than the four handled values leaves the
                // state at eConfirm.
                ShopGachaConfirmWindow.eAnswer answer = m_ConfirmWindow.GetAnswer();
                if (answer == ShopGachaConfirmWindow.eAnswer.eClose)
                {
                    CommonBlackBoardController.Instance.Hide();
                    m_ConfirmWindow.Close();
                    // Goes back to the state saved when the window opened, eMain or eDispResult.
                    m_State = m_OldState;
                }
                else if (answer == ShopGachaConfirmWindow.eAnswer.eFreeSingle ||
                         answer == ShopGachaConfirmWindow.eAnswer.eRyo)
                {
                    // 武将上限を超えていないか.
                    int baseMax = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level).commander_max;
                    int limitMax = baseMax + GlobalData.GetInstance().playerGet.extraCommanderCapacity;
                    if (UserDataManager.Instance.GetCardManager().GetCardNum() > limitMax)
                    {
                        // 上限オーバー.
                        m_ConfirmWindow.Close();
                        ErrorWindow.Instance.SetText("武将カード所持枠が一杯です。\n合成や売却でカードを\n減らしてください。");
                        ErrorWindow.Instance.Open();
                        m_TouchBlocker.SetActive( true );
                        m_State = eState.eCardLimitOver;
                        return;
                    }
                    
                    // 所持宝玉が足りているか.
                    int needRyo = m_RDHGachaGetList.gachas[m_SelectedDataIndex].ryo;
                    // A cost of 0 or less skips the check, so free entries never reach the
                    // short-currency prompt; e.g. a cost of 50 with 30 held opens the prompt.
                    if ( 0 < needRyo && needRyo > UserDataManager.Instance.GetPlayerDataManager().ryo )
                    {
                        // 足りない.
                        ConfirmWindow.Instance.SetText( "宝玉が足りません。\nお店で購入しますか？" );
                        ConfirmWindow.Instance.SetSubTitle( "宝玉不足" );
                        ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
                        ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
                        ConfirmWindow.Instance.Open();
                        m_ConfirmWindow.Close();
                        m_TouchBlocker.SetActive( true );
                        m_State = eState.eShortRyo;
                        return;
                    }
                    
                    // アニメ初期化.
                    ShopGachaAnimManager.Instance.Setup();
                    if (answer == ShopGachaConfirmWindow.eAnswer.eRyo)
                    {
                        ShopGachaAnimManager.Instance.SetAnimKind(ShopGachaAnim.eKind.eRare);
                    }
                    else
                    {
                        ShopGachaAnimManager.Instance.SetAnimKind(ShopGachaAnim.eKind.eFree);
                    }
                    
                    // ガチャ実行.
                    m_ConfirmWindow.Close();
                    // With a tutorial manager present no request is sent; eWaitGachaPlay builds
                    // the card locally instead.
                    if ( TutorialMainManager.Instance == null )
                    {
                        KickPlayGacha(m_RDHGachaGetList.gachas[m_SelectedDataIndex].id, 1);
                        m_GetCardList.Clear();
                    }
                    else
                    {
                        TutorialMainManager.Instance.SetObjectColor( m_ConfirmWindow.m_ButtonClose.gameObject, Color.white );
                    }
                    LoadingIndicater.Instance.Activate(true);
                    m_State = eState.eWaitGachaPlay;
                    // Touch stays blocked until CallbackPlayGacha or the tutorial branch of
                    // eWaitGachaPlay releases it.
                    m_TouchBlocker.SetActive( true );
				}
                else if (answer == ShopGachaConfirmWindow.eAnswer.eFreeCombo)
                {
                    // 武将上限を超えていないか.
                    int baseMax = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level).commander_max;
                    int limitMax = baseMax + GlobalData.GetInstance().playerGet.extraCommanderCapacity;
                    if (UserDataManager.Instance.GetCardManager().GetCardNum() > limitMax)
                    {
                        // 上限オーバー.
                        m_ConfirmWindow.Close();
                        ErrorWindow.Instance.SetText("武将カード所持枠が一杯です。\n合成や売却でカードを\n減らしてください。");
                        ErrorWindow.Instance.Open();
                        m_TouchBlocker.SetActive( true );
                        m_State = eState.eCardLimitOver;
                        return;
                    }

					// アニメ初期化.
					ShopGachaAnimManager.Instance.Setup();
                    ShopGachaAnimManager.Instance.SetAnimKind(ShopGachaAnim.eKind.eFree);

                    // ガチャ実行.
					m_ConfirmWindow.Close();

                    // ガチャ回数計算.
                    int num = UserDataManager.Instance.GetPlayerDataManager().friendPoint / m_RDHGachaGetList.gachas[m_SelectedDataIndex].friendPoint;
                    // 10以上は10で固定.
                    num = Mathf.Clamp(num, 0, 10);
                    
                    KickPlayGacha(m_RDHGachaGetList.gachas[m_SelectedDataIndex].id, num);
                    m_GetCardList.Clear();
                    LoadingIndicater.Instance.Activate(true);
                    m_State = eState.eWaitGachaPlay;
                    m_TouchBlocker.SetActive( true );
                }
			}
			break;

		case eState.eShortRyo:
			{
				// Yes goes straight to the shop fade when the adult flag is already set, or opens
				// the adult check first; No only hides the board and closes the window.
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				if( answer == ConfirmWindow.eAnswer.eYes ){
                    // 成人済み？
                    if( SystemDataManager.Instance.adult == true )
                    {
                        // 済み.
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
				} else if( answer == ConfirmWindow.eAnswer.eNo ){
                    CommonBlackBoardController.Instance.Hide();
					ConfirmWindow.Instance.Close();
				}

                // Checked every step: once the confirm window reports closed, the state falls back
                // to m_OldState and touch is unblocked.
                if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
                    m_State = m_OldState;
                    m_TouchBlocker.SetActive( false );
                }
			}
			break;

        case eState.eConfirmAdult:
            {
                ChargeConfirmWindow.eAnswerState answer = ChargeConfirmWindow.Instance.GetAnswerState();
                if (answer == ChargeConfirmWindow.eAnswerState.eYes)
                {
                    // The flag is stored and saved only when the checkbox was ticked; without it
                    // the shop still opens this time, but the check is shown again on the next
                    // visit.
                    if( ChargeConfirmWindow.Instance.IsCheckedAdult() == true ){
                        // 確認済みにしておく
                        SystemDataManager.Instance.adult = true;

                        // セーブ
                        LocalSaveDataManager.Instance.Save(0);
				    }
                    ChargeConfirmWindow.Instance.Close();
                    CommonBlackBoardController.Instance.Hide();

                    LoadAnimManager.Instance.FadeIn();
                    m_State = eState.eWaitLoadAnimForRyoShop;
                }
				else if( answer == ChargeConfirmWindow.eAnswerState.eNo || answer == ChargeConfirmWindow.eAnswerState.eClose){
					ChargeConfirmWindow.Instance.Close();
                    CommonBlackBoardController.Instance.Hide();
				}

                // ウィンドウを閉じ終わった
                if ( ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
                {
                    // Whichever answer closed the charge window, the screen unblocks and returns
                    // to m_OldState once the window has finished closing.
                    m_TouchBlocker.SetActive( false );
                    m_State = m_OldState;
                }

            }
            break;
        case eState.eWaitLoadAnimForRyoShop:
            {
                // The edit UI is hidden only after the fade-in fully covers the screen, and only
                // then is the shop list requested.
                if(LoadAnimManager.Instance.IsEndFadeIn() == true)
                {
                    // 画面編集ウィンドウを閉じる
                    m_EditObject.SetActive( false );

                    CommonChargeMenu.Instance.KickShopGetList();
                    m_State = eState.eWaitShopGetList;
                }
            }break;

        case eState.eWaitShopGetList:
            {
                // Ready sets up and opens the shop menu. An error jumps to the return path, and
                // because the fade-in already finished, that state can proceed on its next step.
                CommonChargeMenu.eAnswerState state = CommonChargeMenu.Instance.GetAnswerState();
                if( state == CommonChargeMenu.eAnswerState.eReady ){
                    CommonChargeMenu.Instance.Setup();
                    CommonChargeMenu.Instance.Open();
                }
                else if( state == CommonChargeMenu.eAnswerState.eError ){
			        // 通信に失敗したのでフェードイン始める
			        m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
                }

		        // The fade-out starts only once the menu reports fully open, so its opening stays
		        // hidden behind the load screen.
		        if( CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen ){
                    
			        LoadAnimManager.Instance.FadeOut();
			        m_State = eState.eRyoShop;
		        }
            }
            break;
        case eState.eRyoShop:
            {
                // 宝玉ショップが終了するのを待つ
		        CommonChargeMenu.eAnswerState answerState = CommonChargeMenu.Instance.GetAnswerState();
		        // Only the back answer leaves the shop, and a fade-in covers the screen before the
		        // menu is closed.
		        if( answerState == CommonChargeMenu.eAnswerState.eBack ){
			        LoadAnimManager.Instance.FadeIn();
			        m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
		        }

            }
            break;
        case eState.eWaitLoadAnimCloseForRyoShopReturn:
            if (LoadAnimManager.Instance.IsEndFadeIn() == true)
            {
                // Closes the menu if it is still open, then waits across steps until it reports
                // closed before fading out.
                if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                {
                    CommonChargeMenu.Instance.Close();
                }

                if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
                    // ロードアニメージ.
                    LoadAnimManager.Instance.FadeOut();

                    // The edit UI is restored only when the flow started from eMain.
                    if( m_OldState == eState.eMain )
                    {
                        // 画面編集ウィンドウを開く
                        m_EditObject.SetActive( true );
                    }

                    m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;

                    // Refreshes the estate display before the screen is uncovered.
                    m_EstateDisp.Setup();
                }
            }
            break;

        case eState.eWaitLoadAnimOpenForRyoShopReturn:
            {
                if (LoadAnimManager.Instance.IsEndFadeOut() == true)
                {
                    // タッチブロック解除.
                    m_TouchBlocker.SetActive( false );
                    m_State = m_OldState;
                }
            }
            break;

        case eState.eCardLimitOver:
            {
                // Waits for the error window button, then hides the window, unblocks touch and
                // restores the previous state.
                if (ErrorWindow.Instance.IsPushButton() == true)
                {
                    CommonBlackBoardController.Instance.Hide();
                    ErrorWindow.Instance.Close();
                    m_TouchBlocker.SetActive( false );
                    m_State = m_OldState;
                }
            }
            break;

        case eState.eWaitBannerMove:
            {
                // 補間が終わったか？
                float linarRate = m_CurrentBannerMoveSec / SEC_BANNER_MOVE;
                if (linarRate > 1.0f)
                {
                    linarRate = 1.0f;

                    m_State = eState.eMain;
                    m_TouchBlocker.SetActive( false );


                    // 位置をリセット.
                    UpdateBanner();
                    UpdatePage();
                    m_BannerSpriteRoot.transform.localPosition = POS_BANNER_BASE;
                }
                else
                {
                    // E.g. direction -1 at progress 0.5 gives -1330 + (-332.5) = -1662.5 for x.
                    Vector3 pos = POS_BANNER_BASE + Vector3.Lerp(Vector3.zero, (float)m_BannerMoveDirection * MOVE_BANNER_SCROLL, linarRate);
                    m_BannerSpriteRoot.transform.localPosition = pos;
                    m_CurrentBannerMoveSec += Time.deltaTime;
                }
            }
            break;

        case eState.eWaitTween:
            {
                m_State = m_NextState;
            }
            break;
		// Nothing happens here; CallbackGetGachaList moves to eSetup on success, or sets
		// m_MoveState on failure and leaves this state unchanged.
		case eState.eWaitGetGachaList:
			break;
		case eState.eWaitGachaPlay:
			{
                //チュートリアル時はサーバー処理返事があるまで待たせてみる
                if(TutorialMainManager.Instance != null )
                {
                    LoadingIndicater.Instance.Deactivate();
                    CardParam.eID gachaID =  TutorialMainManager.Instance.GetGachaID();
                    CardData card = new CardData( gachaID, 1, 0);
                    ShopGachaAnimManager.Instance.SetCardData(card, true );
                    m_GetCardList.Clear();
                    m_GetCardList.Add( card );

                    if ( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eGacha_05_TouchYes )
                    {
                        TutorialMainManager.Instance.HideCircleScope( false );
                    }
                    ShopGachaAnimManager.Instance.Play();
                    m_EditObject.SetActive(false);
				    m_FooterObject.SetActive(false);
				    GetCardTableManager.Instance.gameObject.SetActive(false);

				    // 演出待ち状態へ移行.
                    m_State = eState.eWaitAnimation;
				    // ブラックボードを消去.
				    CommonBlackBoardController.Instance.Hide();
				    // タッチブロック解除.
				    m_TouchBlocker.SetActive( false );
                }
			}
			break;
		case eState.eWaitAnimation:
			{
				// The animation manager is advanced only from this state.
				ShopGachaAnimManager.Instance.UpdateMain();
                if (ShopGachaAnimManager.Instance.IsPlaying() == false)
                {
                    // In the tutorial, reaching eGacha_07_Explanation ends the screen through
                    // OnClickCloseButton; any other tutorial state loops back to eWaitGachaPlay
                    // for another locally built card.
                    if ( TutorialMainManager.Instance != null )
                    {
                        // ２枚目以降で終了.
                        if (TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eGacha_07_Explanation )
                        {
                            m_EditObject.SetActive(true);
                            m_FooterObject.SetActive(true);
                            m_State = eState.eMain;
                            OnClickCloseButton();
                        }
                        else
                        {
                            ShopGachaAnimManager.Instance.Setup();
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitGachaPlay;
                        }
                    }
                    else if (m_GetCardList.Count > 1)
                    {
                        // 結果一覧.
					    GetCardTableManager.Instance.SetCardDataList(m_GetCardList);
					    GetCardTableManager.Instance.Setup();
                        GetCardTableManager.Instance.gameObject.SetActive(true);
                        m_State = eState.eDispResult;

                        //------------------------------------
                        //　武将追加直後、選択状態にしてからステートを回復する
                        List<CardParam.eID> idList = new List<CardParam.eID>();
                        // The gained card ids are checked against a special tutorial; when it
                        // applies, the tutorial restarts from the state stored in player data
                        // while m_State stays eDispResult.
                        foreach ( var cardData in m_GetCardList )
                        {
                            idList.Add( cardData.cardID );
                        }

                        if ( TutorialMainManager.IsStartSpecialBushoTutorial( idList.ToArray() ) == true )
                        {
                            TutorialMainManager.RestartTutorial();
                            TutorialMainManager.Instance.gameObject.SetActive( true );
                            clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
                            TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState; 
                            TutorialMainManager.Instance.Setup();
                            TutorialMainManager.Instance.SetUnitIcon( null , idList.ToArray() );
                            TutorialMainManager.Instance.StartProc();
                        }
                    }
					else
					{
						// クリアして始める.
                        m_EditObject.SetActive(true);
						m_FooterObject.SetActive(true);
						m_State = eState.eMain;
						SetupButtons();
					}
                }
			}
			break;
		case eState.eDispResult:
			{
				// The result table is updated only from here; Back and Confirm are handled the
				// same way.
				GetCardTableManager.Instance.UpdateMain();
				GetCardTableManager.eAnswer answer = GetCardTableManager.Instance.GetAnswer();
				if(answer == GetCardTableManager.eAnswer.eBack)
				{
					// もどる.
					GetCardTableManager.Instance.gameObject.SetActive(false);
                    m_EditObject.SetActive(true);
					m_FooterObject.SetActive(true);
					m_State = eState.eMain;
					SetupButtons();
				}
				else if(answer == GetCardTableManager.eAnswer.eConfirm)
				{
					// もどる.
					GetCardTableManager.Instance.gameObject.SetActive(false);
                    m_EditObject.SetActive(true);
					m_FooterObject.SetActive(true);
					m_State = eState.eMain;
					SetupButtons();
				}
				else if(answer == GetCardTableManager.eAnswer.eRetry)
				{
					// もう一度遊ぶ.
					m_ConfirmWindow.UpdateData(m_RDHGachaGetList.gachas[m_SelectedDataIndex]);
                    m_ConfirmWindow.Open();
					m_OldState = m_State;
					m_State = eState.eConfirm;
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
				}
			}
			break;
        case eState.eWaitLoadAnim:
            // Once the fade-in ends, m_NextMoveState is published for the owner on every step.
            if (LoadAnimManager.Instance.IsEndFadeIn() == true)
            {
                // ハブに戻る

                // シーン読み込み.
                m_MoveState = m_NextMoveState;
            }
            break;
        }
    }

    /// <summary>
    /// Names each slot after a banner index centred on m_CurrentDispBannerIndex, with slot 2 as the
    /// centre. Slot i shows index current - 2 + i, wrapped into 0..m_BannerNum-1; e.g. with five
    /// slots, 5 banners and current 0, the slots show 3, 4, 0, 1, 2. Each name is the base name
    /// plus the index as four digits.
    /// </summary>
    private void UpdateBanner()
    {
        for (int i = 0; i < m_SpriteBannerArray.Length; i++)
        {
            int currentIndex = (m_CurrentDispBannerIndex - 2) + i;
            if (currentIndex < 0)
            {
                // Repeated addition handles offsets that are more than one full lap below zero.
                while (currentIndex < 0)
                {
                    currentIndex += m_BannerNum;
                }
            }
            else if (currentIndex >= m_BannerNum)
            {
                currentIndex = currentIndex % m_BannerNum;
            }

            string name = TEXTURE_NAME_BANNER + (currentIndex).ToString("D4");
            m_SpriteBannerArray[i].spriteName = name;
        }
        m_SpriteBannerArray[2].panel.Refresh();     // 中央バナーを再描画
    }

    /// <summary>
    /// Activates one dot per banner, shifts the row by OFFSET_PAGE for each banner past the first,
    /// then lights the current dot.
    /// </summary>
    private void SetupPage()
    {
        // オンオフ.
        for (int i = 0; i < m_SpriteBannerPageArray.Length; i++)
        {
            m_SpriteBannerPageArray[i].cachedGameObject.SetActive((i < m_BannerNum));
        }

        // 位置.
        m_PageSpriteRoot.transform.localPosition = POS_PAGE_BASE + OFFSET_PAGE * (float)(m_BannerNum - 1);

        // 表示.
        UpdatePage();
    }

    private void UpdatePage()
    {
        for (int i = 0; i < m_SpriteBannerPageArray.Length; i++)
        {
            m_SpriteBannerPageArray[i].spriteName = (i == m_CurrentDispBannerIndex) ? TEXTURE_NAME_PAGE_ON : TEXTURE_NAME_PAGE_OFF;
        }
    }

    /// <summary>
    /// ガチャリスト取得
    /// </summary>
    private void KickGetGachaList()
    {
        // The tutorial requests the list with DialogRetry and normal play with DialogCancel;
        // either way the reply arrives in CallbackGetGachaList.
        if ( TutorialMainManager.Instance == null )
        {
            GameServer.Gacha.Get_List(CallbackGetGachaList, GameServer.eRetry.DialogCancel );
        }
        else
        {
            GameServer.Gacha.Get_List(CallbackGetGachaList, GameServer.eRetry.DialogRetry );
        }
    }

    /// <summary>
    /// ガチャリスト取得コールバック
    /// </summary>
    private void CallbackGetGachaList(RDHBase rd)
    {
        // A transport error and a non-zero result are treated alike: m_MoveState becomes 101 and
        // m_State is left unchanged, so no atlas loading starts.
        m_RDHGachaGetList = (RDHGachaGet_List)rd;
        if(m_RDHGachaGetList.IsErrorHappened() == true)
		{
            m_MoveState = 101;
            return;
		}
		if( (int)(m_RDHGachaGetList.GetResult()) != 0 )
		{
            m_MoveState = 101;
            return;
		}

        // バナー数を取得.
        m_BannerNum = m_RDHGachaGetList.bannerNum;
        SetupPage();

        // 矢印のオンオフ.
        if (m_RDHGachaGetList.gachas.Length > 3)
        {
            m_ArrowController.Disp();
        }
        else
        {
            m_ArrowController.Hide();
        }

		// Entering eSetup lets the next UpdateMain start the atlas loads.
		m_State = eState.eSetup;
    }

    /// <summary>
    /// ガチャ実行
    /// </summary>
    private void KickPlayGacha(int id, int num)
    {
        // Sends one play request for entry id with count num; the reply arrives in
        // CallbackPlayGacha.
        GameServer.Gacha.PlayParam param = new GameServer.Gacha.PlayParam();
        param.id = id;
        param.cnt = num;
        GameServer.Gacha.Play(CallbackPlayGacha, param, GameServer.eRetry.DialogCancel );
    }

    /// <summary>
    /// ガチャ実行コールバック
    /// </summary>
    private void CallbackPlayGacha(RDHBase rd)
    {
        RDHGachaPlay gachaPlay = (RDHGachaPlay)rd;
        // On either failure the board and touch blocker are removed and the state returns to
        // m_OldState, eMain or eDispResult, without any cards being added.
        if(gachaPlay.IsErrorHappened() == true)
		{
			// やらかしリトライ.
			CommonBlackBoardController.Instance.Hide();
            m_TouchBlocker.SetActive( false );
            m_State = m_OldState;
            return;
		}
		if( (int)(gachaPlay.GetResult()) != 0 )
		{
			CommonBlackBoardController.Instance.Hide();
            m_TouchBlocker.SetActive( false );
            m_State = m_OldState;
            return;
		}

        // 通信に成功.

        // 返ってきた武将を作成.
        LoadingIndicater.Instance.Deactivate();
        RDHTypes.DeckCard[] cards = gachaPlay.commanders;
        foreach(RDHTypes.DeckCard commanderData in cards)
        {
            CardData card = new CardData(commanderData);
            // Ownership is tested before Add, so a card held for the first time gets true; if the
            // order were swapped, every card would test as already owned.
            ShopGachaAnimManager.Instance.SetCardData(card, !UserDataManager.Instance.GetCardManager().IsGotCard((CardParam.eID)commanderData.cardId));
            
            UserDataManager.Instance.GetCardManager().Add(card);

            m_GetCardList.Add(card);
        }

        // 宝玉（合計値）.
        UserDataManager.Instance.GetPlayerDataManager().ryo = gachaPlay.limitedRyo + gachaPlay.unlimitedRyo;
        // 友情ポイント.
        UserDataManager.Instance.GetPlayerDataManager().friendPoint = (int)gachaPlay.friendPoint;

        m_EstateDisp.UpdateDisp();	// 城情報を更新.

        // 演出.
        ShopGachaAnimManager.Instance.Play();
        m_EditObject.SetActive(false);
		m_FooterObject.SetActive(false);
		GetCardTableManager.Instance.gameObject.SetActive(false);
        m_State = eState.eWaitAnimation;
        // タッチブロック解除.
        m_TouchBlocker.SetActive( false );
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Delete()
    {
        // Releases the banner atlas and every button atlas, resetting each handle to
        // uint.MaxValue, then returns the state to eMain and m_MoveState to -1.
        if (m_BannerAtlasHandle != uint.MaxValue)
        {
            DynamicAssetMaker.Instance.DestroyAsset(m_BannerAtlasHandle);
            m_BannerAtlasHandle = uint.MaxValue;
        }
        releaseButtonAtlas();
        
        m_State = eState.eMain;
        m_MoveState = -1;
    }

    #region CallBack
    /// <summary>
    /// 戻るボタンが押された時のコールバック
    /// </summary>
    void OnClickReturnButton()
    {
        // メイン画面以外のときには出来ない
        if( m_State != eState.eMain )
        {
            // Ignored unless the screen is idle in eMain.
            return;
        }

        EtceteraAccess.Instance.WebViewClose();

        m_MoveState = 101;
    }

    /// <summary>
    /// 閉じるボタンが押された時のコールバック
    /// </summary>
    void OnClickCloseButton()
    {
        EtceteraAccess.Instance.WebViewClose();
        // Unlike the return button, this runs in any state; the tutorial path in eWaitAnimation
        // calls it directly.
        m_MoveState = 100;
    }

    /// <summary>
    /// 宝ボタンが押された時のコールバック
    /// </summary>
    void OnClickRyoButton()
    {
        // The shop flow always returns to eMain. The board is shown only on the adult-check path,
        // because the other path goes straight to a fade.
        m_TouchBlocker.SetActive( true );
        m_OldState = eState.eMain;
        // 成人済み？
        if( SystemDataManager.Instance.adult == true )
        {
            // 済み.
            LoadAnimManager.Instance.FadeIn();
            m_State = eState.eWaitLoadAnimForRyoShop;
        }
        else
        {
            // 確認ウィンドウを開いて同意させる
            CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
            ChargeConfirmWindow.Instance.Open();
            m_State = eState.eConfirmAdult;
        }
    }

    /// <summary>
    /// ボタンが押された時のコールバック
    /// </summary>
    void OnClickButton(GameObject go)
    {
		// The clicked object is matched against the button slots; if none matches, the previous
		// m_SelectedDataIndex is kept.
		m_State = eState.eWaitAnimation;
        EtceteraAccess.Instance.WebViewClose();
        for (int i = 0; i < m_ButtonArray.Length; i++)
        {
            if (go == m_ButtonArray[i].gameObject)
            {
                m_SelectedDataIndex = i;
                break;
            }
        }
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
        m_ConfirmWindow.UpdateData(m_RDHGachaGetList.gachas[m_SelectedDataIndex]);
        m_ConfirmWindow.Open();
        m_OldState = eState.eMain;
        m_State = eState.eConfirm;


        //チュートリアル用
        if (TutorialMainManager.Instance != null)
        {
            // In the tutorial, opening the confirm window also advances the tutorial state.
            TutorialMainManager.Instance.gotoNextState();
        }
    }

    /// <summary>
    /// ボタンが押された時のコールバック
    /// </summary>
    void OnClickBannerPagingButton(GameObject go)
    {
        switch (go.name)
        {
            case "ButtonNext":
                m_BannerMoveDirection = -1;
                // Index wrap, e.g. with 4 banners: Next from 3 goes to 0, and Back from 0 goes to
                // 3.
                m_CurrentDispBannerIndex++;
                if (m_CurrentDispBannerIndex >= m_BannerNum)
                {
                    m_CurrentDispBannerIndex = 0;
                }
                break;

            case "ButtonBack":
                m_BannerMoveDirection = 1;
                m_CurrentDispBannerIndex--;
                if (m_CurrentDispBannerIndex < 0)
                {
                    m_CurrentDispBannerIndex = m_BannerNum - 1;
                }
                break;
        }

        m_State = eState.eWaitBannerMove;
        m_TouchBlocker.SetActive( true );
        m_CurrentBannerMoveSec = 0;
    }

    void OnDragBannerWindow()
    {
        // Only the sign of the drag's total x matters: negative acts like Next, while zero or
        // positive acts like Back.
        Vector2 totalDelta = UICamera.currentTouch.totalDelta;

        // メイン画面以外のときには出来ない
        if( m_State != eState.eMain )
        {
            return;
        }

        if (totalDelta.x < 0f)
        {
            m_BannerMoveDirection = -1;
            m_CurrentDispBannerIndex++;
            if (m_CurrentDispBannerIndex >= m_BannerNum)
            {
                m_CurrentDispBannerIndex = 0;
            }
        }
        else
        {
            m_BannerMoveDirection = 1;
            m_CurrentDispBannerIndex--;
            if (m_CurrentDispBannerIndex < 0)
            {
                m_CurrentDispBannerIndex = m_BannerNum - 1;
            }
        }

        m_State = eState.eWaitBannerMove;
        m_TouchBlocker.SetActive( true );
        m_CurrentBannerMoveSec = 0;
    }
    #endregion

    /// <summary>
    /// 移動ステータス取得
    /// </summary>
    public int GetMoveState()
    {
        // Stays -1 until a close, return, failed list request or eWaitLoadAnim writes a value.
        return m_MoveState;
    }

	/// <summary>
	/// タイトルへ戻れるかどうか(メニュー表示中には戻りたくないので)
	/// </summary>
	public bool IsReturnTitleEnable()
	{
        // Returning to the title is allowed only while the screen is idle in eMain.
        return ( m_State == eState.eMain );
	}

	/// <summary>
	/// タイトルへ戻るためにオブジェクトを破棄する
	/// </summary>
	public void DestructForReturnTitle()
	{
		// Releases the same atlases as Delete, hides the result table, destroys this object and
		// clears the singleton.
		if( gameObject != null )
        {
            if (m_BannerAtlasHandle != uint.MaxValue)
            {
                DynamicAssetMaker.Instance.DestroyAsset(m_BannerAtlasHandle);
                m_BannerAtlasHandle = uint.MaxValue;
            }
            releaseButtonAtlas();

            GetCardTableManager.Instance.gameObject.SetActive(false);

			// 破棄
			Destroy( gameObject );

			// シングルトンインスタンスをnullに
			mInstance = null;
		}
	}

	#region private function
    /// <summary>
    /// Button i's atlas file is chosen by gachas[i].dispId - 1 as an index into
    /// ShopGachaListButtonController.TEXTURE_NAME_BG, so a dispId of 1 picks the first name.
    /// </summary>
    private void setupLoading()
    {
        if (m_BannerAtlasHandle == uint.MaxValue)
        {   // バナー画像をロード.
            // The banner atlas is requested only while no handle is held.
            m_BannerAtlasHandle = loadRequest(TEXTURE_NAME_BANNER, new Vector2(512f, 128f));
        }
        RDHTypes.Gacha[] gachas = m_RDHGachaGetList.gachas;
        for (int i = 0; i < gachas.Length; i++)
        {
            int dispID = gachas[i].dispId - 1;
            m_ButtonArray[i].SetBGAtlasHandle( loadRequest(ShopGachaListButtonController.TEXTURE_NAME_BG[dispID], ShopGachaListButtonController.SPRITE_SIZE_BG ));
        }
    }

    uint loadRequest(string filename, Vector2 size)
    {
        // Every atlas is loaded from the Banner folder of an asset bundle at the list's
        // bannerABVer, using size as its width and height.
        return DynamicAssetMaker.Instance.CreateAtlas("Banner/" + filename, m_RDHGachaGetList.bannerABVer,
            AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.BuildingUILow,
            size.x, size.y,
            0, AtlasDynamicMaker.eShader.ZOff);
    }

    bool isLoadEnd()
    {
        // Returns false as soon as any handle is not yet synced, so loading counts as done only
        // when all handles are ready.
        if(DynamicAssetMaker.Instance.Sync(m_BannerAtlasHandle) == false)
        {
            return false;
        }

        RDHTypes.Gacha[] gachas = m_RDHGachaGetList.gachas;
        for (int i = 0; i < gachas.Length; i++)
        {
            if (DynamicAssetMaker.Instance.Sync(m_ButtonArray[i].GetBGAtlasHandle()) == false)
            {
                return false;
            }
        }
        return true;
    }

    void UpdateButtonTexture()
    {
        // buttonIndex stays 0, so every button uses the sprite named after its background file
        // plus 0000.
        int buttonIndex = 0;
        RDHTypes.Gacha[] gachas = m_RDHGachaGetList.gachas;
        for (int i = 0; i < gachas.Length; i++)
        {
            int dispID = gachas[i].dispId - 1;

            UIAtlas[] atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_ButtonArray[i].GetBGAtlasHandle());
            string name = ShopGachaListButtonController.TEXTURE_NAME_BG[dispID] + buttonIndex.ToString("D4");
            UIAtlas.Sprite spr = atlas[0].GetSprite(name);

            m_ButtonArray[i].m_SpriteBG.atlas = atlas[0];
            m_ButtonArray[i].m_SpriteBG.spriteName = name;
        }
    }

    /// <summary>
    /// Destroys every button atlas still held and resets each handle to uint.MaxValue, so repeated
    /// calls skip already released slots.
    /// </summary>
    void releaseButtonAtlas()
    {
        for (int i = 0; i < m_ButtonArray.Length; i++)
        {
            if (m_ButtonArray[i].GetBGAtlasHandle() != uint.MaxValue)
            {
                DynamicAssetMaker.Instance.DestroyAsset(m_ButtonArray[i].GetBGAtlasHandle());
                m_ButtonArray[i].SetBGAtlasHandle( uint.MaxValue );
            }
        }
    }

    #endregion
}
