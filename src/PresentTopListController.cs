/*
 * Drives the present box screen. It lists the player's pending presents in a pooled scrolling cell
 * list and shows one in PresentTopInfoWindow when its cell is tapped. Once the player decides, it
 * sends a take request to GameServer. AfterUpdateMain runs a per-frame state machine on m_State
 * that polls the info window, ConfirmWindow and result window answers. CallbackPresentBoxTake
 * applies the server response to player data and picks how PresentTopResultWindow shows it.
 * m_selectedDataIndex is set on tap and used by the over-limit check, the request and the
 * callback, and the taken entry leaves m_PresentList only after the result window's OK.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PresentTopListController : CastleMenuListController
{
	/// <summary>
	/// AfterUpdateMain acts only on the current value each frame; button polls, the server callback
	/// and window close checks move it on.
	/// </summary>
	enum eState
	{
		eMain,
		eDetail,
		eConfirmOverEstateLimit,
		/// <summary>
		/// Both the first request and the retry wait here. The server callback moves the state on,
		/// and GameServer shows and answers the retry dialog while the request is pending.
		/// </summary>
		eWaitPresentBoxTake,			// Presetを取得中
		eWaitCardGetDirection,
		eResult,
        eWaitPresentBoxTakeMany,        // 複数Presentを取得中
        eDetailMany,                    // 複数Present時の詳細表示
        eResultManyMaterial,
        eResultManyFriendPoint,
        eResultManyCard,
	}
	/// <summary>
	/// Only eMain lets the player return to title (see IsReturnTitleEnable).
	/// </summary>
	private eState m_State = eState.eMain;

    /// <summary>
    /// These values go unchanged to SetupRoop in AfterSetup: 10 pooled cells, 96 units tall, one
    /// per line, scrolled vertically within CLIPRANGE.
    /// </summary>
    private const int CELLNUM = 10;
    private readonly Vector4 CLIPRANGE = new Vector4(0,0, 902, 492);    // ドラッグできる範囲
    private const int CELLHEIGHT = 96;
    private const int CELLMAXPERLINE = 1;
    private const int CELLCHANGEOFFSET = 250;

    public PresentTopCellController[] m_ButtonArray = null;
    public PresentTopInfoWindow m_InfoWindow = null;
    public PresentTopResultWindow m_ResultWindow = null;

    /// <summary>
    /// Replaced in AfterSetup by the list GlobalData holds; GetDataIndex results and
    /// m_selectedDataIndex index into it.
    /// </summary>
    private List<RDHTypes.PresentBox> m_PresentList = new List<RDHTypes.PresentBox>();

    /// <summary>
    /// Read by the multi-present states to decide which result pages to show and to fill them.
    /// </summary>
    private RDHPresent_BoxTake_Many m_RDHPresentBoxTakeMany       = null;

    public GameObject m_TouchBlocker;

    private CastleListManager.eState m_MainState;
    /// <summary>
    /// Stays -1 until a cell is tapped; the over-limit check, KickPresentBoxTake and
    /// CallbackPresentBoxTake all index m_PresentList with it, so it must not change until eResult
    /// removes the taken entry.
    /// </summary>
    private int                      m_selectedDataIndex = -1;

    /// <summary>
    /// eDetailMany compares m_CurrentDetaiDispIndex with this list's count to know when the last
    /// detail page has been shown.
    /// </summary>
    private List<int>                m_SelectedDataIndexList = new List<int>();
    private int                      m_CurrentDetaiDispIndex = -1;

    /// <summary>
    /// Values from before a multi take, passed to the result window so it can show the gain as the
    /// new total minus this value.
    /// </summary>
    private int                      m_OldRyoNum = 0;
    private int                      m_OldFriendPoint = 0;

    public CastleEstateDispController m_EstateDisp;

    /// <summary>
    /// Holds the retry-or-cancel choice made in eWaitPresentBoxTake until ConfirmWindow reports it
    /// is closed, because the answer and the finished close arrive on different frames.
    /// </summary>
    private bool                     m_bKickAPI;

    /// <summary>
    /// For any state other than ePresentTop the list hides itself and stops. eResult also calls
    /// this again after removing an entry, which rebuilds the scroll list with the new count and
    /// refreshes every cell.
    /// </summary>
    protected override void AfterSetup(CastleListManager.eState state)
    {
        if (state != CastleListManager.eState.ePresentTop)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        m_MainState = state;
        
        // 保留中リストを取得
        m_PresentList = GlobalData.GetInstance().presentList;

        SetupRoop(m_PresentList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ListControler.ScrollType.eVertical);
        
        UpdateCell();

        // Example: with 6 presents the scroll arrows show and get the drag panel; with 5 or fewer
        // they are hidden and their panel reference is cleared.
        if (m_PresentList.Count > 5)
        {
            // 5件以上ならドラッグできるのでスクロールバー表示
            m_ArrowController.Disp();
            m_ArrowController.m_DraggeblePanel = m_DraggablePanel;
        }
        else
        {
            m_ArrowController.Hide();
            m_ArrowController.m_DraggeblePanel = null;
        }
        
        // The loading fade is ended only once its fade-in has finished.
        if( LoadAnimManager.Instance.IsEndFadeIn() )
        {
            LoadAnimManager.Instance.FadeOut();
        }
    }
	
	protected override void AfterUpdateMain()
    {
        switch (m_State)
        {
            case eState.eMain:
                break;
            case eState.eDetail:
                // GetAnswer clears the window's answer, so one button press is handled once and
                // eNone means keep waiting.
                PresentTopInfoWindow.eAnswer infoAnswer = m_InfoWindow.GetAnswer();

                if (infoAnswer == PresentTopInfoWindow.eAnswer.eCancel)
                {
                    m_InfoWindow.Close();
                    m_State = eState.eMain;

                    CommonBlackBoardController.Instance.Hide();
                }
                else if (infoAnswer == PresentTopInfoWindow.eAnswer.eDecide)
                {
                    // エステート上限超えをチェック
                    if (m_PresentList[m_selectedDataIndex].kind == (int)RDHTypes.PresentBox.eItemKind.Zeni)
                    {
                        // 両
                        LevelParam.Element levelTable = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
                        // Example: trade_max 1000, zeni 900 and amount 200 give 1100 > 1000, so
                        // the player is asked before the take. A total of exactly 1000 goes
                        // straight to the request.
                        if( levelTable.trade_max < (UserDataManager.Instance.GetPlayerDataManager().zeni + m_PresentList[m_selectedDataIndex].amount) )
                        {
                            ConfirmWindow.Instance.SetSubTitle("受取確認");
                            ConfirmWindow.Instance.SetText("贈り物を受け取ると\n両の所持上限を超えます。\n超過分は切り捨てられますが、\nそれでも受け取りますか?");
                            ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
                            ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
                            ConfirmWindow.Instance.Open();

                            // The info window is closed before the confirm dialog is answered, so
                            // a No in eConfirmOverEstateLimit returns straight to the list.
                            m_InfoWindow.Close();

                            m_TouchBlocker.SetActive(true);

                            m_State = eState.eConfirmOverEstateLimit;
                            return;
                        }
                    }
                    else if (m_PresentList[m_selectedDataIndex].kind == (int)RDHTypes.PresentBox.eItemKind.Kome)
                    {
                        // 食料
                        LevelParam.Element levelTable = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
                        // Same check for Kome against food_max. Any kind other than Zeni or Kome
                        // skips both checks and is requested at once.
                        if (levelTable.food_max < (UserDataManager.Instance.GetPlayerDataManager().kome + m_PresentList[m_selectedDataIndex].amount))
                        {
                            ConfirmWindow.Instance.SetSubTitle("受取確認");
                            ConfirmWindow.Instance.SetText("贈り物を受け取ると\n食糧の所持上限を超えます。\n超過分は切り捨てられますが、\nそれでも受け取りますか?");
                            ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
                            ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
                            ConfirmWindow.Instance.Open();

                            m_InfoWindow.Close();

                            m_TouchBlocker.SetActive(true);

                            m_State = eState.eConfirmOverEstateLimit;
                            return;
                        }
                    }

                    // 取得処理
                    m_InfoWindow.Close();

                    // The touch blocker raised here stays active until the callback clears it or
                    // the player cancels a retry.
                    KickPresentBoxTake();
                    LoadingIndicater.Instance.Activate(true);
                    m_TouchBlocker.SetActive(true);

                    m_State = eState.eWaitPresentBoxTake;
                }


                break;
            case eState.eWaitPresentBoxTake:
                {
                    // While the claim is with GameServer (which shows and answers its own retry
                    // dialog) the list waits; the callback moves the state on.
                    if (GameServer.CheckHasRequest(GameServer.eWWWReqID.Present_BoxTake))
                    {
                        break;
                    }
                    // Otherwise the answer is read every frame, but the branch is taken only after the
                    // dialog reports Closed. This lets the close animation finish before the retry
                    // or cancel.
                    ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();

                    if (answer == ConfirmWindow.eAnswer.eYes)
                    {
                        ConfirmWindow.Instance.Close();
                        // 再通信
                        LoadingIndicater.Instance.Activate(true);

                        // The request is not re-sent here; it goes out in the close check below on
                        // the frame the dialog has finished closing.
                        m_bKickAPI = true;
                    }
                    else if (answer == ConfirmWindow.eAnswer.eNo)
                    {
                        // ヤメル
                        ConfirmWindow.Instance.Close();

                        CommonBlackBoardController.Instance.Hide();

                        m_bKickAPI = false;
                    }

                    if (ConfirmWindow.Instance.GetWindowState() == ConfirmWindow.eWindowState.eClose)
                    {
                        if (m_bKickAPI)
                        {
                            KickPresentBoxTake();
                            m_State = eState.eWaitPresentBoxTake;
                        }
                        else
                        {
                            // Cancelling drops the touch blocker that was raised when the take was
                            // first requested.
                            m_TouchBlocker.SetActive(false);
                            m_State = eState.eMain;
                        }
                    }
                }
                break;
            case eState.eWaitCardGetDirection:
                // The card animation is advanced from here each frame, and while it plays the
                // early return skips the rest of this list's update.
                ShopGachaAnimManager.Instance.UpdateMain();
                if (ShopGachaAnimManager.Instance.IsPlaying())
                {
                    return;
                }

                // Restores the castle view that CallbackPresentBoxTake hid for the animation. The
                // result window was already filled in the callback, so here it is only opened.
                CastleMainManager.Instance.gameObject.SetActive(true);
                
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                m_ResultWindow.Open();
                m_State = eState.eResult;

                break;
            case eState.eResult:
                // The entry is removed before AfterSetup so the rebuilt list and cells use the
                // shortened count. After this, m_selectedDataIndex no longer points at the taken
                // present.
                if (m_ResultWindow.GetAnswer() == PresentTopResultWindow.eAnswer.eOK)
                {
                    CommonBlackBoardController.Instance.Hide();

                    // 取得アイテム削除
                    m_PresentList.RemoveAt(m_selectedDataIndex);
                    
                    // エステートの状態を更新
                    m_EstateDisp.UpdateDisp();

                    AfterSetup(CastleListManager.eState.ePresentTop);

                    // 取得結果ウィンドウを閉じる
                    m_ResultWindow.Close();

                    m_State = eState.eMain;
                }
                break;
            case eState.eWaitPresentBoxTakeMany:
                break;
            case eState.eDetailMany:
                PresentTopInfoWindow.eAnswer eDetailManyAnswer = m_InfoWindow.GetAnswer();
                if (eDetailManyAnswer == PresentTopInfoWindow.eAnswer.eDecide)
                {
                    m_InfoWindow.Close();
                }

                if (m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
                    // After the last selected present is shown, the first result page is chosen.
                    // Material comes first if zeni or food was gained or the Ryo total differs
                    // from m_OldRyoNum. Friend points come next, and cards last.
                    if (m_CurrentDetaiDispIndex >= m_SelectedDataIndexList.Count - 1)
                    {
                        // 結果
                        if( m_RDHPresentBoxTakeMany.zeni>0 || 
                            m_RDHPresentBoxTakeMany.food>0 ||
                            m_OldRyoNum!=(m_RDHPresentBoxTakeMany.limitedRyo+m_RDHPresentBoxTakeMany.unlimitedRyo) )
                        {
                            m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eMaterial);
                            m_State = eState.eResultManyMaterial;
                            m_ResultWindow.UpdateData(m_RDHPresentBoxTakeMany, m_OldRyoNum);
                        }
                        else if (m_RDHPresentBoxTakeMany.friendPoint > 0)
                        {
                            m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eFriendPoint);
                            m_State = eState.eResultManyMaterial;
                            m_ResultWindow.UpdateData(m_RDHPresentBoxTakeMany, m_OldFriendPoint);
                        }
                        else if (m_RDHPresentBoxTakeMany.commanders != null)
                        {
                            m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eCard);
                            m_State = eState.eResultManyCard;
                            m_ResultWindow.UpdateData(m_RDHPresentBoxTakeMany);
                        }
                        m_ResultWindow.Open();
                    }
                }
                else
                {
                    m_CurrentDetaiDispIndex++;
                    m_InfoWindow.UpdateData(m_PresentList[m_CurrentDetaiDispIndex]);
                    m_InfoWindow.Open();
                }
                break;
            case eState.eResultManyMaterial:
                // After OK and a finished close, the next page follows the same order: friend
                // points, then cards, otherwise back to eMain.
                if (m_ResultWindow.GetAnswer() == PresentTopResultWindow.eAnswer.eOK)
                {
                    m_ResultWindow.Close();
                }

                if (m_ResultWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
                    if (m_RDHPresentBoxTakeMany.friendPoint > 0)
                    {
                        m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eFriendPoint);
                        m_ResultWindow.UpdateData(m_RDHPresentBoxTakeMany, m_OldFriendPoint);
                        m_State = eState.eResultManyMaterial;
                    } 
                    else if (m_RDHPresentBoxTakeMany.commanders!= null)
                    {
                        m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eCard);
                        m_ResultWindow.Open();
                        m_State = eState.eResultManyCard;
                    }
                    else
                    {
                        m_State = eState.eMain;
                    }
                }
                break;
            case eState.eResultManyFriendPoint:
                if (m_ResultWindow.GetAnswer() == PresentTopResultWindow.eAnswer.eOK)
                {
                    m_ResultWindow.Close();
                }

                if (m_ResultWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
                {
                    if (m_RDHPresentBoxTakeMany.commanders != null)
                    {
                        m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eCard);
                        m_ResultWindow.Open();
                        m_State = eState.eResultManyCard;
                    }
                    else
                    {
                        m_State = eState.eMain;
                    }
                }
                break;
            case eState.eResultManyCard:
                // Last multi-result page; OK closes it and returns to the list.
                if (m_ResultWindow.GetAnswer() == PresentTopResultWindow.eAnswer.eOK)
                {
                    m_ResultWindow.Close();
                    m_State = eState.eMain;
                }
                break;
            case eState.eConfirmOverEstateLimit:
                {
                    // Yes sends the take request and waits in eWaitPresentBoxTake; No hides the
                    // black board and returns to eMain. eNone keeps polling on later frames.
                    ConfirmWindow.eAnswer conAnswer = ConfirmWindow.Instance.GetAnswer();
                    switch (conAnswer)
                    {
                        case ConfirmWindow.eAnswer.eYes:
                            {
                                ConfirmWindow.Instance.Close();
                                KickPresentBoxTake();
                                LoadingIndicater.Instance.Activate(true);
                                m_TouchBlocker.SetActive(true);

                                m_State = eState.eWaitPresentBoxTake;
                            }
                            break;
                        case ConfirmWindow.eAnswer.eNo:
                            {
                                ConfirmWindow.Instance.Close();
                                CommonBlackBoardController.Instance.Hide();
                                m_TouchBlocker.SetActive(false);

                                m_State = eState.eMain;
                            }
                           break;
                    }
                }
                break;
        }
    }

    //--
    private void KickPresentBoxTake()
    {
        // Sends the id of the entry at m_selectedDataIndex with eRetry.DialogCancel as the retry
        // mode; the response arrives in CallbackPresentBoxTake.
        GameServer.Present_Box.Take(
            new GameServer.Callback(CallbackPresentBoxTake),
            m_PresentList[m_selectedDataIndex].id,
            GameServer.eRetry.DialogCancel,
            null);
    }

    /// <summary>
    /// Runs when the take request ends. On an error or a non-SUCCESS result the screen unwinds to
    /// eMain with the indicator, black board and touch blocker cleared. The entry stays in the list
    /// so it can be taken again.
    /// </summary>
    private void CallbackPresentBoxTake(RDHBase rd)
    {
        RDHPresent_BoxTake rp = (RDHPresent_BoxTake)rd;

        if (rp.IsErrorHappened() || (rp.GetResult() != GameServer.eResult.SUCCESS))
        {
            LoadingIndicater.Instance.Deactivate();
            CommonBlackBoardController.Instance.Hide();
            m_TouchBlocker.SetActive(false);
            m_State = eState.eMain;			
			return;
        }

        // OK
        LoadingIndicater.Instance.Deactivate();
        m_TouchBlocker.SetActive(false);

        // The kind comes from the local list entry, while the amounts and ids come from the
        // response rp.
        RDHTypes.PresentBox presentData = m_PresentList[m_selectedDataIndex];
        // oldNum stays 0 except for Ryo and FriendPoint. There it keeps the value from before the
        // server total replaces it, so the result window can show the gain.
        int oldNum = 0;

        switch ((RDHTypes.PresentBox.eItemKind)presentData.kind)
        {
            case RDHTypes.PresentBox.eItemKind.Zeni:
                {
                    // Zeni and Kome are added as amounts, while Ryo and FriendPoint below are
                    // overwritten with the server's totals.
                    UserDataManager.Instance.GetPlayerDataManager().AddZeni(rp.zeni);
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eMaterial);
                }
                break;
            case RDHTypes.PresentBox.eItemKind.Kome:
                {
                    UserDataManager.Instance.GetPlayerDataManager().AddKome(rp.food);
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eMaterial);
                }
                break;
            case RDHTypes.PresentBox.eItemKind.Ryo:
                {
                    oldNum = UserDataManager.Instance.GetPlayerDataManager().ryo;
                    // Example: ryo 100 before and a response of limitedRyo 80 and unlimitedRyo 50
                    // give ryo 130 and a shown gain of +30.
                    UserDataManager.Instance.GetPlayerDataManager().ryo = rp.limitedRyo + rp.unlimitedRyo;
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eMaterial);
                }
                break;
            case RDHTypes.PresentBox.eItemKind.FriendPoint:
                {
                    oldNum = UserDataManager.Instance.GetPlayerDataManager().friendPoint;
                    UserDataManager.Instance.GetPlayerDataManager().friendPoint = rp.friendPoint;
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eFriendPoint);
                }
                break;
            case RDHTypes.PresentBox.eItemKind.Building:
                {
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eReleaseBuilding);

                    // ロックマネージャに通知
                    UserDataManager.Instance.GetBuildingLockManager().OnGetPresent(rp);
                }
                break;
            case RDHTypes.PresentBox.eItemKind.AddSpeciality:
                {
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eRewardSpeciality);

                    // 特産品を追加
                    if( (rp.specialityId != -1) && (rp.specialityId!=0) )
                    {
                        UserDataManager.Instance.GetLocationManager().AddSpecialityID((SpecialityParam.eID)rp.specialityId);
                
                        // ロックマネージャに通知
                        UserDataManager.Instance.GetBuildingLockManager().OnGetSpecialtyByPresent((SpecialityParam.eID)rp.specialityId);
                    }
                    else
                    {
                        // An id of -1 or 0 means no speciality was added. The window then names
                        // the list entry's itemId and returns before UpdateData, so the response
                        // id cannot overwrite that label. If the index is out of range, the shared
                        // tail below runs instead.
                        if (m_selectedDataIndex < m_PresentList.Count)
                        {
                            m_ResultWindow.UpdateDataSpeciality((SpecialityParam.eID)m_PresentList[m_selectedDataIndex].itemId);
                            m_ResultWindow.Open();
                            m_State = eState.eResult;
                            return;
                        }
                    }
                }
                break;
            case RDHTypes.PresentBox.eItemKind.Card:
                {
                    // Card presents play the gacha animation instead of opening the result window
                    // now; eWaitCardGetDirection opens it once the animation ends.
                    ShopGachaAnimManager.Instance.Setup();
                    foreach (RDHTypes.DeckCard cardData in rp.commanders)
                    {
                        // カード取得情報を保持
                        CardData newCard = new CardData(cardData);
                        // The new-card flag comes from IsGotCard before the card is added to the
                        // card manager on the next line.
                        ShopGachaAnimManager.Instance.SetCardData(newCard, !UserDataManager.Instance.GetCardManager().IsGotCard(newCard.cardID));

                        UserDataManager.Instance.GetCardManager().Add(newCard);
                    }

                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eCard);
                    m_ResultWindow.UpdateData(rp);

                    ShopGachaAnimManager.Instance.ShortPlay();
                    // The castle view stays hidden during the animation and is turned back on in
                    // eWaitCardGetDirection.
                    CastleMainManager.Instance.gameObject.SetActive(false);
                    m_State = eState.eWaitCardGetDirection;

                    CommonBlackBoardController.Instance.Hide();

                    return;
                }
            case RDHTypes.PresentBox.eItemKind.BG:
                {
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eReleaseBG);

                    // ロックマネージャに通知
                    UserDataManager.Instance.GetBGManager().OnGetPresent(rp);
                }
                break;
            case RDHTypes.PresentBox.eItemKind.Effect:
                {
                    // Effect presents are passed to the BG manager's OnGetPresent, the same call
                    // BG presents use.
                    m_ResultWindow.SetDispState(PresentTopResultWindow.eDispState.eReleaseEffect);

                    // ロックマネージャに通知
                    UserDataManager.Instance.GetBGManager().OnGetPresent(rp);
                }
                break;
        }

        // This tail runs for every kind that did not return early: fill the window with oldNum,
        // open it, and wait for OK in eResult.
        m_ResultWindow.UpdateData(rp, oldNum);
        m_ResultWindow.Open();
        m_State = eState.eResult;
    }


    /// <summary>
    /// ボタンが押された
    /// </summary>
    private void OnClickButton(GameObject go)
    {
        // Finds which pooled cell was tapped and maps it through GetDataIndex to the present it
        // shows now, since cells are reused as the list scrolls.
        for (int i = 0; i < m_ButtonArray.Length; i++)
        {
            if (go == m_ButtonArray[i].gameObject)
            {
                m_selectedDataIndex = GetDataIndex(i);

                // お知らせ表示へ
                {
                    RDHTypes.PresentBox pb = m_PresentList[m_selectedDataIndex];

                    m_InfoWindow.UpdateData(pb);
                    m_InfoWindow.Open();
                    m_State = eState.eDetail;

                    //─ブラックボードのみを表示
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                }
            }
        }
    }

    /// <summary>
    /// ボタンの選択はこのクラスだと不要
    /// </summary>
    public override int GetAnswer()
    {
        // This list reports nothing through the base answer; its flow is driven by m_State.
        return -1;
    }

    /// <summary>
    /// セルの更新
    /// </summary>
    protected override void UpdateCell()
    {
        // Each pooled cell is refreshed with the data index it maps to at the current scroll
        // position.
        for (int cellIndex = 0; cellIndex < m_ButtonArray.Length; cellIndex++)
        {
            int dataIndex = GetDataIndex(cellIndex);
            UpdateCell(cellIndex, dataIndex);
        }
    }

    /// <summary>
    /// Example: with 3 presents, any cell whose data index is 3 or more is hidden, so no empty rows
    /// are drawn.
    /// </summary>
    protected override void UpdateCell(int cellIndex, int dataIndex)
    {
        // セルの更新
        if (dataIndex < m_PresentList.Count)
        {
            m_ButtonArray[cellIndex].gameObject.SetActive(true);
            m_ButtonArray[cellIndex].UpdateData(m_PresentList[dataIndex]);
        }
        else
        {
            m_ButtonArray[cellIndex].gameObject.SetActive(false);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// タイトルに戻れる状態か？
    /// </summary>
    public override bool IsReturnTitleEnable()
    {
        // Every other state has a window, request or animation in progress.
        return (m_State == eState.eMain);
    }

}
