/*
 * Drives the card table list as a per-frame state machine: UpdateMain reads the answers of open
 * windows and moves m_State, and the input handlers only act while the state is eMain. One branch
 * raises the card capacity through a server call. When the player lacks gems, that branch detours
 * through an adult-purchase check and the gem shop, then reopens the capacity confirmation. Setup
 * must run before UpdateMain. The owning manager polls GetMoveState to learn when the screen wants
 * to close (100) or return (101).
 */
using UnityEngine;


public class CardTableManager : MonoBehaviour
{
   	/// <summary>
   	/// eWaitLimitInclease has no case in UpdateMain, so the machine idles there until the server
   	/// callback sets the next state.
   	/// </summary>
   	private enum eState
	{
		eSetup = 0,
		eMain,
		eCommanderDetail,
		eWaitTween,
		eConfirmLimitInclease,	// 所有数上限値UP
		eWaitLimitInclease,
		eShortRyo,	
		eConfirmAdult,
		eWaitLoadAnimForRyoShop,
		eWaitShopGetList,
		eRyoShop,		// 宝玉追加
		eWaitLoadAnimCloseForRyoShopReturn,
		eWaitLoadAnimOpenForRyoShopReturn,
		eCardLimitOver,	// 所有数オーバー
		eWaitLoadAnim,
	}
    /// <summary>
    /// Holds the list, sort and detail windows, the scrolling caption and the blocker collider that
    /// the state machine switches on and off.
    /// </summary>
    private UIAtlas[] m_AtlasUnitIcon = null;
    public GameObject m_EditObject = null;

    public UnitEditListController m_IconList;

    public UnitEditSortSelectController m_SortSelect;
    public UnitEditDetailWindowController m_DetailWindow;
    public UILabel m_LabelSortType;
    public ListArrowController m_ArrowController = null;

    public CastleBottomTextController m_Terop = null;

    /// <summary>
    /// Press, drag, long-touch and release share these three fields: a press arms m_bClickEnabled,
    /// and a drag or an opened window disarms it.
    /// </summary>
    private GameObject m_PressedObject = null;

    private CardData m_DraggingUnitData = null;

    private bool m_bClickEnabled = false;

    private CardData m_SelectedCardData;

    /// <summary>
    /// Set in Awake and cleared by DestructForReturnTitle, so Instance is null before the object
    /// wakes and after it is destroyed.
    /// </summary>
    public static CardTableManager mInstance = null;
    public static CardTableManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// m_OldState remembers the state to restore when the commander detail view is closed.
    /// </summary>
    private eState m_State = eState.eMain;
    private eState m_OldState = eState.eMain;
    /// <summary>
    /// m_MoveState is -1 for no request, 100 after the close button and 101 after the return
    /// button.
    /// </summary>
    private int m_MoveState = 0;
    private int m_NextMoveState = 0;
    private eState m_NextState = eState.eMain;
    private UnitEditListController.eSortState m_SortState;
    public Collider m_TouchBlocker = null;

    private void Awake()
    {
        mInstance = this;
    }

	public void Setup()
		{
		m_IconList.SetUp( m_SortState );
		// The arrows are shown only with more than 40 cards; for example, 41 cards shows them and
		// 40 hides them.
		if( m_IconList.GetCardDataArray().Length > 40 ){
			m_ArrowController.Disp();
			}else{
			m_ArrowController.Hide();
			}
		m_Terop.UpdateText( clsCastleManage.eState.CardTable );
		m_MoveState = -1;
		// eSetup lasts one UpdateMain call: it starts the fade-out if the fade-in has ended, then
		// moves to eMain.
		m_State = eState.eSetup;
		}

    public void UpdateMain()
    {
        switch (m_State)
        {
            case eState.eSetup:
                if (LoadAnimManager.Instance.IsEndFadeIn() == true)
                {
                    LoadAnimManager.Instance.FadeOut();
                }
                m_State = eState.eMain;
                break;
            case eState.eMain:
                // Sort answers are handled only while the sort window is open. Deciding stores the
                // chosen sort so a later Setup reuses it, re-sorts the list and shows that sort's
                // name by indexing SORTTYPE with the enum value.
                if (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                {
                    UnitEditSortSelectController.eAnswer answer = m_SortSelect.GetAnswor();
                    if (answer == UnitEditSortSelectController.eAnswer.eClose)
                    {
                        CommonBlackBoardController.Instance.Hide();
                        m_SortSelect.Close();
                    }
                    else if (answer == UnitEditSortSelectController.eAnswer.eDecide)
                    {
                        m_SortState = m_SortSelect.GetSelectedSortState();
                        m_IconList.Sort(m_SortState);
                        m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
                        m_SortSelect.Close();
                        CommonBlackBoardController.Instance.Hide();
						m_IconList.UpdateSelectedDisp();
                    }
                }
                if (m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                {
                    UnitEditDetailWindowController.eAnswer answer = m_DetailWindow.GetAnswer();
                    if (answer == UnitEditDetailWindowController.eAnswer.eFavorite)
                    {
						// Toggles the flag on the card object itself, then refreshes the detail
						// window and the list icons so both show the new value.
						m_SelectedCardData.isFavorite = !m_SelectedCardData.isFavorite;
						m_DetailWindow.UpdateData( m_SelectedCardData );
						m_IconList.UpdateCard();
                    }
                    else if (answer == UnitEditDetailWindowController.eAnswer.eDetail)
                    {
                        CommonBlackBoardController.Instance.HideImidiate();
                        // Saves the current state before switching so that the eCommanderDetail
                        // back button can restore it. The list object is hidden while the detail
                        // view covers the screen.
                        m_OldState = m_State;
						m_EditObject.SetActive( false );
                        CommanderDetailController.Instance.UpdateData(m_SelectedCardData);
						CommanderDetailController.Instance.Disp();
                        m_State = eState.eCommanderDetail;
                    }
                    else if (answer == UnitEditDetailWindowController.eAnswer.eBack)
                    {
                        CommonBlackBoardController.Instance.Hide();
                        m_DetailWindow.Close();
                    }
                }
                break;
            case eState.eCommanderDetail:
                {
                    CommanderDetailController.eAnswer answer = CommanderDetailController.Instance.GetAnswer();
                    if (answer == CommanderDetailController.eAnswer.eBack)
                    {
                        // The black board is shown again at once because the detail window opened
                        // from eMain is still open behind the commander view.
                        CommonBlackBoardController.Instance.DispImidiate();
                        m_State = m_OldState;
                        CommanderDetailController.Instance.Hide();
						m_EditObject.SetActive( true );
                    }
                }
                break;
            case eState.eConfirmLimitInclease:
                UseGemConfirmWindow.eAnswerState answerState = UseGemConfirmWindow.Instance.GetAnswerState();
                if (answerState == UseGemConfirmWindow.eAnswerState.eClose)
                {
                    CommonBlackBoardController.Instance.Hide();
                    UseGemConfirmWindow.Instance.Close();
                    m_State = eState.eMain;
                }
                else if (answerState == UseGemConfirmWindow.eAnswerState.eYes)
                {
					// The blocker stays on through the gem check and the server request. Each exit
					// back to eMain turns it off again.
					m_TouchBlocker.enabled = true;
                    UseGemConfirmWindow.Instance.Close();
                    // 実行
                    if (UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCommanderExtraCost())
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
                    // The callback handles every outcome. An error or a non-success result code
                    // returns to eMain without changes. Success stores the new capacity and gem
                    // total, then rebuilds the list.
                    GameServer.Player.Increase_Commander_Capacity(delegate(RDHBase rd)
                    {
                        LoadingIndicater.Instance.Deactivate();

                        if (rd.IsErrorHappened() == true)
                        {
                            m_TouchBlocker.enabled = false;
                            CommonBlackBoardController.Instance.Hide();
                            m_State = eState.eMain;
                            return;
                        }

                        RDHPlayerIncrease_Commander_Capacity res = (RDHPlayerIncrease_Commander_Capacity)rd;
                        GameServer.eResult result = (GameServer.eResult)res.resultCode;

                        // The extra-commander data from the response is stored before the result
                        // code is checked, so it is kept even when the result is not SUCCESS.
                        GlobalData.GetInstance().UpdateCommanderExtra(res.commanderExtra);

                        // 通信の結果に値がセットされてないか
                        if (result != GameServer.eResult.SUCCESS)
                        {
							m_TouchBlocker.enabled = false;
                            CommonBlackBoardController.Instance.Hide();
                            m_State = eState.eMain;
                            return;
                        }

                        // 成功時 ライブラリ上限をプレイヤーデータに保存
                        RDHTypes.Player player = GlobalData.GetInstance().playerGet;
                        player.extraCommanderCapacity = res.extraCommanderCapacity;   // 本番上限値に更新。
                        GlobalData.GetInstance().playerGet = player;

                        // 宝玉を消費
                        UserDataManager.Instance.GetPlayerDataManager().ryo = res.limitedRyo + res.unlimitedRyo;

						// Rebuilds the list from scratch so the new capacity shows, and re-applies
						// the current sort.
						m_IconList.CreateCardList();
						m_IconList.SetupRoop();
                        m_IconList.Sort(m_SortState);
                        m_IconList.UpdateCard();

						m_TouchBlocker.enabled = false;
						CommonBlackBoardController.Instance.Hide();
                        m_State = eState.eMain;
                    }, GameServer.eRetry.DialogCancel, null);
                    // 待ち
                    m_State = eState.eWaitLimitInclease;
                }
                break;
            case eState.eShortRyo:
                // 宝玉不足リターン処理
                ConfirmWindow.eAnswer confirmAnswer = ConfirmWindow.Instance.GetAnswer();
                if (confirmAnswer == ConfirmWindow.eAnswer.eYes)
                {
                    // A stored adult flag skips the purchase confirmation and starts the fade
                    // toward the shop at once.
                    if (SystemDataManager.Instance.adult == true)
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
                else if (confirmAnswer == ConfirmWindow.eAnswer.eNo)
                {
                    CommonBlackBoardController.Instance.Hide();
                    ConfirmWindow.Instance.Close();
                }

				// windowが閉じた時の判定を入れる
                if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
                    m_State = eState.eMain;
                    m_TouchBlocker.enabled = false;
                }
                break;
            case eState.eConfirmAdult:
                ChargeConfirmWindow.eAnswerState chargeAnswerState = ChargeConfirmWindow.Instance.GetAnswerState();
                if (chargeAnswerState == ChargeConfirmWindow.eAnswerState.eYes)
                {
                    if (ChargeConfirmWindow.Instance.IsCheckedAdult() == true)
                    {
                        // The adult flag is stored and saved only when the box is checked, so an
                        // unchecked confirmation opens the shop this time and asks again next
                        // time.
                        SystemDataManager.Instance.adult = true;
                        LocalSaveDataManager.Instance.Save(0);
                    }
                    ChargeConfirmWindow.Instance.Close();
                    CommonBlackBoardController.Instance.Hide();
                    LoadAnimManager.Instance.FadeIn();
                    m_State = eState.eWaitLoadAnimForRyoShop;
                }
                else if (chargeAnswerState == ChargeConfirmWindow.eAnswerState.eClose || chargeAnswerState == ChargeConfirmWindow.eAnswerState.eNo)
                {
                    ChargeConfirmWindow.Instance.Close();
                    CommonBlackBoardController.Instance.Hide();
                }

                // As with the shortage window, eMain is restored only after the window reports
                // closed, whichever answer closed it.
                if (ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
					m_TouchBlocker.enabled = false;
                    m_State = eState.eMain;
                }
                break;
            case eState.eWaitLoadAnimForRyoShop:
                // The list is hidden and the shop list requested only after the fade-in covers the
                // screen.
                if (LoadAnimManager.Instance.IsEndFadeIn() == true)
                {
					m_EditObject.SetActive( false );
                    CommonChargeMenu.Instance.KickShopGetList();
                    m_State = eState.eWaitShopGetList;
                }
                break;
            case eState.eWaitShopGetList:
                CommonChargeMenu.eAnswerState getListState = CommonChargeMenu.Instance.GetAnswerState();
                // Ready sets up and opens the menu. An error goes straight to the return path,
                // which then waits for a fade-in to end before restoring the list.
                if (getListState == CommonChargeMenu.eAnswerState.eReady)
                {
                    CommonChargeMenu.Instance.Setup();
                    CommonChargeMenu.Instance.Open();
                }
                else if (getListState == CommonChargeMenu.eAnswerState.eError)
                {
                    m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
                }

                // The fade-out starts only once the menu reports open, so the shop is never
                // revealed half built.
                if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                {
                    LoadAnimManager.Instance.FadeOut();
                    m_State = eState.eRyoShop;
                }
                break;
            case eState.eRyoShop:
                CommonChargeMenu.eAnswerState answerState3 = CommonChargeMenu.Instance.GetAnswerState();
                if (answerState3 == CommonChargeMenu.eAnswerState.eBack)
                {
                    LoadAnimManager.Instance.FadeIn();
                    m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
                }
                break;
            case eState.eWaitLoadAnimCloseForRyoShopReturn:
                // Waits for the fade-in, closes the menu if it is still open, and restores the
                // list only after the menu reports closed; this can take several frames.
                if (LoadAnimManager.Instance.IsEndFadeIn() == true)
                {
                    if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                    {
                        CommonChargeMenu.Instance.Close();
                    }

                    if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                    {
                        LoadAnimManager.Instance.FadeOut();
						m_EditObject.SetActive( true );
						m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;
                    }
                }
                break;
            case eState.eWaitLoadAnimOpenForRyoShopReturn:
                // After the fade-out the capacity confirmation is opened again, so a player back
                // from the shop can retry the purchase.
                if (LoadAnimManager.Instance.IsEndFadeOut() == true)
                {
					m_TouchBlocker.enabled = false;
                    UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCardLimitInclease);
                    UseGemConfirmWindow.Instance.Open();
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                    m_State = eState.eConfirmLimitInclease;
                }
                break;

            case eState.eCardLimitOver:
                // The error window stays up until its button is pressed; then the blocker, black
                // board and window are cleared together.
                if (ErrorWindow.Instance.IsPushButton() == true)
                {
                    m_State = eState.eMain;
					m_TouchBlocker.enabled = false;
                    CommonBlackBoardController.Instance.Hide();
                    ErrorWindow.Instance.Close();
                }
                break;
            case eState.eWaitTween:
                    // Leaves eWaitTween on the next call, going to m_NextState.
                    m_State = m_NextState;
                break;
            
            case eState.eWaitLoadAnim:
                if (LoadAnimManager.Instance.IsEndFadeIn() == true)
                {
                    // Copies the pending move request once the fade-in has ended. The state itself
                    // is not changed here.
                    m_MoveState = m_NextMoveState;
                }
                break;
           
        }
    }

    /// <summary>
    /// 武将カード最大数増業ボタンを押したときイベント
    /// </summary>
    private void OnClickLimitIncleaseButton()
    {
        // At or over the allowed extra capacity, an error window is shown instead of the gem
        // confirmation, and the blocker holds off list input until its button is pressed.
        if (GlobalData.GetInstance().playerGet.extraCommanderCapacity >= GlobalData.GetInstance().GetCommanderExtraLimit())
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
    /// Releases the list and resets the state and move request so a later Setup starts clean.
    /// </summary>
    public void Delete()
		{
        m_IconList.Delete();
        m_State = eState.eMain;
        m_MoveState = -1;
		}

    /// <summary>
    /// Requests the return move (101), but only from eMain.
    /// </summary>
    private void OnClickReturnButton()
    {
        if (m_State != eState.eMain)
        {
            return;
        }

        m_MoveState = 101;
    }

    /// <summary>
    /// Requests the close move (100) with no state check, so it also applies while a window or the
    /// shop flow is active.
    /// </summary>
    private void OnClickCloseButton()
        {
        m_MoveState = 100;
        }


    private void OnPressListButton(GameObject go)
    {
        if (m_State != eState.eMain)
        {
            return;
        }
        // 操作性向上のためボタンイージーモード開始
        if (UICamera.currentTouchID > 0)
        {
            return;
        }
        // ボタンイージーモード終了

        m_PressedObject = go;
        // Remembers the pressed button and its card and arms a click. The release, drag and
        // long-touch handlers decide what the press becomes.
        m_DraggingUnitData = m_IconList.GetPushedButtonData(m_PressedObject);
        m_bClickEnabled = true;
    }

    private void OnDragListButton()
    {
        if (m_State != eState.eMain)
        {
            return;
        }
        // A drag disarms the click, so scrolling the list and then releasing does not open the
        // detail window.
        m_bClickEnabled = false;
    }

    private void OnLongTouchListButton(GameObject go)
    {
        if (m_State != eState.eMain)
        {
            return;
        }
        // 操作性向上のためボタンイージーモード開始
        if (UICamera.currentTouchID > 0)
        {
            return;
        }
        // ボタンイージーモード終了

        if (m_PressedObject == null || m_bClickEnabled == false)
        {
            return;
        }

        CardData cardData = m_IconList.GetPushedButtonData(go);
		// Marks the card as seen, refreshes the icons and opens the commander detail view
		// directly, without the small detail window.
		UserDataManager.Instance.GetCardManager().MarkOldCard( cardData.managementID );
		m_IconList.UpdateCard();
        m_OldState = m_State;
		m_EditObject.SetActive( false );
        CommanderDetailController.Instance.UpdateData( cardData );
		CommanderDetailController.Instance.Disp();
        m_State = eState.eCommanderDetail;
        // Disarming the click keeps the release that ends this long touch from also opening the
        // detail window.
        m_bClickEnabled = false;
    }

    private void OnLongTouchDisableListButton(GameObject go)
    {
        if (m_State != eState.eMain)
        {
            return;
        }
        // 操作性向上のためボタンイージーモード開始
        if (UICamera.currentTouchID > 0)
        {
            return;
        }
        // ボタンイージーモード終了

        CardData cardData = m_IconList.GetPushedButtonData(go.transform.parent.gameObject);
        m_OldState = m_State;
        m_EditObject.SetActive(false);
        CommanderDetailController.Instance.UpdateData(cardData);
        CommanderDetailController.Instance.Disp();
        m_State = eState.eCommanderDetail;
    }
    private void OnReleaseListButton(GameObject go)
    {
        if (m_State != eState.eMain)
        {
            return;
        }
        // 操作性向上のためボタンイージーモード開始
        if (UICamera.currentTouchID > 0)
        {
            return;
        }
        // ボタンイージーモード終了

        if (m_bClickEnabled == true)
        {
            if (m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose)
            {
                return;
            }
            CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
            m_SelectedCardData = m_IconList.GetPushedButtonData(go);
            m_DetailWindow.UpdateData(m_SelectedCardData);
            m_DetailWindow.Open();
            m_bClickEnabled = false;

			// Opening the detail window also marks the card as seen and refreshes the icons and
			// the selection highlight.
			UserDataManager.Instance.GetCardManager().MarkOldCard( m_SelectedCardData.managementID );
			m_IconList.UpdateCard();
			m_IconList.UpdateSelectedDisp();
            m_DraggingUnitData = null;
        }
        m_PressedObject = null;
    }

    private void OnClickSortButton()
    {
        if (m_State != eState.eMain)
        {
            return;
        }
        // The sort window does not open while the detail window is in any state but closed.
        if (m_DetailWindow.GetWindowState() != CommonWindowController.eWindowState.eClose)
        {
            return;
        }

        // Opens a closed sort window preset to the list's current sort, or closes an open one. A
        // window in any other state is left alone.
        if (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose)
        {
            CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
            m_SortSelect.SetSortState(m_IconList.GetSortState());
            m_SortSelect.Open();
        }
        else if (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
        {
            m_SortSelect.Close();
        }
    }

	public bool IsReturnTitleEnable()
		{
		// Return to the title is allowed only in eMain with both the sort and the detail window
		// closed.
		return( (m_State == eState.eMain) && (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose) && (m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) );
		}

	public void DestructForReturnTitle()
		{
		if( gameObject != null ){
			// Destroys the whole table object and clears the singleton, so Instance reads null
			// afterwards.
			Object.Destroy( gameObject );
			mInstance = null;
			}
		}
	public int GetMoveState()
		{
		return( m_MoveState );
		}
	}
