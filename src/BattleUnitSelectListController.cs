/*
 * Drives a horizontally scrolling, recycled list of deck buttons for the battle unit selection
 * screen. Setup sizes the loop to the player's deck count, plus one extra slot for adding a deck
 * while below the maximum. UpdateCell maps each of the eight visible buttons to a deck number from
 * the current scroll offset, then fills that button's state, data and character icon. Each deck's
 * display state is picked by a fixed priority: sortie, searching, battling, sortie limit reached,
 * cost over regulation, standby. The status and icon methods read shared singletons (GlobalData,
 * UserDataManager, BattleUnitSelectManager) on every call rather than caching them.
 */
using UnityEngine;

public class BattleUnitSelectListController : ListControler {

    /// <summary>
    /// Number of recycled button cells. GetPushedIndex, UpdateDeckState and the visible-range
    /// checks all assume m_ButtonArray holds at least this many entries.
    /// </summary>
    private const int CELLNUM_ICON = 8;
    private const int CELLHEIGHT_ICON = 178;
    private const int CELLMAXPERLINE_ICON = 1;
    private const int CELLCHANGEOFFSET_ICON = -178;

    public UIGrid m_GridIcon;
    /// <summary>
    /// Recycled cells; entry i shows deck number i plus the current loop offset, so a button's deck
    /// changes as the list scrolls.
    /// </summary>
    public BattleUnitSelectCommanderDispController[] m_ButtonArray;

    private readonly Vector4 CLIPRANGE = new Vector4(0.0f, 0, 900.0f, 890.0f);

    private CardData m_SelectData;

    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup() {
        m_GridIcon.gameObject.SetActive(true);
        // The item count includes the extra slot for adding a deck, so that slot can scroll into
        // view after the last real deck.
        SetupRoop(getReserveDeckNum(), CELLNUM_ICON, CELLHEIGHT_ICON, CELLMAXPERLINE_ICON, CELLCHANGEOFFSET_ICON, CLIPRANGE, ScrollType.eHorizontal);
        UpdateCell();
    }
    /// <summary>
    /// セル更新
    /// </summary>
    protected override void UpdateCell() {
        // Deck number shown by button 0; button i shows this plus i.
        int iCurrentNo = GetCurrentLoopNum();
        int iDeckNum = GlobalData.GetInstance().GetDeckNum();
        int iMax = getReserveDeckNum();
        for (int i = 0; i < m_ButtonArray.Length; i++) {
            int iDeckNo = i + iCurrentNo;
            // Buttons past the item count are hidden. Example: 3 decks with a maximum of 5 gives
            // iMax 4, so deck numbers 4 and up are hidden.
            if (iDeckNo < iMax) {
                // デッキがあればデッキ情報を取得
                if (iDeckNo < iDeckNum) {
                    m_ButtonArray[i].SetDisp(true);
                    // UpdateDeckState runs next and sets the state again with the full priority
                    // check, including search, battle and cost conditions.
                    SetSortieState(i, iDeckNo, BattleUnitSelectManager.Instance.IsSortie(iDeckNo));
                    // デッキ状態を取得
                    UpdateDeckState(i, iDeckNo);
                    // ボタン情報を更新
                    updateDeckData(i, iDeckNo);
                    // キャラアイコンを更新
                    UpdateAtlas(i, iDeckNo);
                } else if (isReserveDeck(iDeckNo)) {
                    m_ButtonArray[i].SetDisp(true);
                    GetButtonObject(i).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eReserve);
                }
            } else {
                m_ButtonArray[i].SetDisp(false);
            }
        }
    }

    /// <summary>
    /// スクロールポジションのリセット
    /// </summary>
    public void ResetScrollPos() {
        ResetLoop();
    }
    /// <summary>
    /// パネル情報取得
    /// </summary>
    public UIPanel GetPanel() {
        return m_DraggablePanel.panel;
    }
    /// <summary>
    /// 押されたボタンのインデックス取得
    /// </summary>
    public int GetPushedIndex(GameObject go) {

        // Stays -1 when the object is not one of the first CELLNUM_ICON buttons.
        int ret = -1;

        for (int i = 0; i < CELLNUM_ICON; i++) {

            if (go == m_ButtonArray[i].gameObject) {
                ret = i;
                break;
            }

        }

        return ret;
    }
    /// <summary>
    /// 指定インデックスのボタンのController取得
    /// </summary>
    /// <param name="index">取得したいインデックス</param>
    public BattleUnitSelectCommanderDispController GetButtonObject(int index) {
        return m_ButtonArray[index];
    }

    /// <summary>
    /// 現在値取得
    /// </summary>
    public int GetTopIndex() {
        return GetCurrentLoopNum();
    }
    /// <summary>
    /// セル数取得
    /// </summary>
    public int GetCellNum() {
        return CELLNUM_ICON;
    }

    /// <summary>
    /// 出撃状態の更新
    /// </summary>
    /// <param name="iDeckNo">デッキ番号</param>
    /// <param name="bSortie">出撃状態</param>
    public void SetSortieState(int iIndex, int iDeckNo, bool bSortie) {
        // Only chooses between sortie and standby; lock, cost and reserve states come from
        // UpdateDeckState.
        if (bSortie) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSortie);
        } else {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eStandBy);
        }
    }
    /// <summary>
    /// デッキ状態の更新
    /// 出撃できない要素をチェックして、表示を切り替える
    /// </summary>
    /// <param name="iIndex">インデックス</param>
    /// <param name="iDeckNo">デッキNo</param>
    public void UpdateDeckState(int iIndex, int iDeckNo) {

        // An index beyond the recycled cells has no button to update.
        if (iIndex >= CELLNUM_ICON) {
            return;
        }

        if (isEnableDeck(iDeckNo)) {

            // コストの集計
            int iDeckCost = 0;

            // Regulation cost only applies when it is between 1 and 998. Example: regulation 100
            // with a deck summing to 120 shows eOverCost; a regulation of 0 or 999 never does.
            int iRegulationCost = GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost;

            CardData[][] listData = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;

            // デッキチェック
            if (iDeckNo < listData.Length) {
                // Empty slots (null) add nothing to the deck's total cost.
                for (int i = 0; i < listData[iDeckNo].Length; i++) {
                    if (listData[iDeckNo][i] != null) {
                        iDeckCost += listData[iDeckNo][i].cost;
                    }
                }
            }

            // Order matters: the first matching condition wins. A deck already in the sortie shows
            // as such even if it is over cost, and a full sortie hides the cost state.
            if (BattleUnitSelectManager.Instance.IsSortie(iDeckNo)) {
                // 出撃
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSortie);

            } else if (UserDataManager.Instance.GetSearchManager().IsSearching(iDeckNo)) {
                // 探索中
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSearchLock);

            } else if (GlobalData.GetInstance().IsBattling(iDeckNo) && isSearchDisp()) {
                // 戦闘中
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eBattleLock);

            } else if (BattleUnitSelectManager.Instance.IsSortieFull()) {
                // 出撃不可
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eCantSelect);

            } else if (iRegulationCost > 0 && iRegulationCost < 999 && iDeckCost > iRegulationCost) {
                // コストオーバー
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eOverCost);

            } else {
                // 出撃可能
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eStandBy);
            }
        } else if (isReserveDeck(iDeckNo)) {
            // 増設確認表示
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eReserve);

        } else {
            // キャラなし
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eEmpty);
        }
    }

    /// <summary>
    /// デッキが有効かを判定
    /// </summary>
    /// <param name="iDeckNo">判定したいデッキ番号</param>
    private bool isEnableDeck(int iDeckNo) {

        // Deck numbers past the player's deck array, such as the add-deck slot, count as not
        // enabled.
        if (iDeckNo >= UserDataManager.Instance.GetPlayerDataManager().unitDataArray.Length) {
            return false;
        }

        // A deck is enabled only when its first slot holds a card with a nonzero management ID.
        // The inner array must have at least one element for this index.
        return UserDataManager.Instance.GetPlayerDataManager().unitDataArray[iDeckNo][0] != null && UserDataManager.Instance.GetPlayerDataManager().unitDataArray[iDeckNo][0].managementID != 0;
    }

    /// <summary>
    /// サーチ情報があるかを判定
    /// </summary>
    private bool isSearchDisp() {
        // The battling lock is applied only when the search manager has a selected entry.
        return (UserDataManager.Instance.GetSearchManager().GetSelectedData() != null);
    }

    /// <summary>
    /// 指定デッキのキャラアイコンの状態を変更する
    /// </summary>
    /// <param name="iDeckNo">対象デッキ</param>
    public void SetupCommanderDispSearch(int iIndex, int iDeckNo) {

        // Only acts when the deck is in the visible window [top, top + 8). iIndex is not checked
        // against iDeckNo, so the caller must pass the matching button.
        if (iDeckNo < GetTopIndex() || iDeckNo >= GetTopIndex() + GetCellNum()) {
            // 範囲外なら処理しない
            return;
        }

        // The sortie count is compared with the unit limit below. At or above the limit,
        // unselected decks show eCantSelect.
        int iSortieNum = BattleUnitSelectManager.Instance.CalcSortieNum();

        if (BattleUnitSelectManager.Instance.IsSortie(iDeckNo)) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSearch);

        } else if (UserDataManager.Instance.GetSearchManager().IsSearching(iDeckNo)) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSearchLock);

        } else if (GlobalData.GetInstance().IsBattling(iDeckNo) && isSearchDisp()) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eBattleLock);

        } else if (iSortieNum < BattleUnitSelectManager.Instance.GetLimitUnitNum()) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eStandBy);

        } else {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eCantSelect);
        }
    }

    /// <summary>
    /// 指定デッキのキャラアイコンの状態を変更する
    /// </summary>
    /// <param name="iDeckNo">対象デッキ</param>
    public void SetupCommanderDispBattle(int iIndex, int iDeckNo) {

        if (iDeckNo < GetTopIndex() || iDeckNo >= GetTopIndex() + GetCellNum()) {
            // 範囲外なら処理しない
            return;
        }

        int iShortieNum = BattleUnitSelectManager.Instance.CalcSortieNum();

        // 探索中かどうか
        bool bSearching = UserDataManager.Instance.GetSearchManager().IsSearching(iDeckNo);

        // Over cost is detected from the button's own display: the cost-fail marker is active and
        // the cost label is red. UpdateData must already have run for this button.
        if (BattleUnitSelectManager.Instance.IsSortie(iDeckNo)) {
            // コスト過多の表示がついているなら強制解除
            if (GetButtonObject(iIndex).m_StandByParams[(int)BattleUnitSelectCommanderDispController.eStandByState.eCostFail].activeSelf &&
                GetButtonObject(iIndex).m_LabelCost.color == Color.red) {

                // Removes an over-cost deck from the sortie and refreshes the sortie count display
                // before showing the over-cost state.
                BattleUnitSelectManager.Instance.DisableSortie(iDeckNo);
                BattleUnitSelectManager.Instance.UpdateSortieNumDisp();
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eOverCost);

            } else {
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSortie);
            }

        } else if (bSearching) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eSearchLock);

        } else if (GetButtonObject(iIndex).m_StandByParams[(int)BattleUnitSelectCommanderDispController.eStandByState.eCostFail].activeSelf &&
            GetButtonObject(iIndex).m_LabelCost.color == Color.red) {

            // Below the sortie limit an over-cost deck shows the cost warning; at the limit it
            // shows as not selectable instead.
            if (iShortieNum < BattleUnitSelectManager.Instance.GetLimitUnitNum()) {
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eOverCost);

            } else {
                GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eCantSelect);
            }

        } else if (iShortieNum < BattleUnitSelectManager.Instance.GetLimitUnitNum()) {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eStandBy);

        } else {
            GetButtonObject(iIndex).UpdateState(iDeckNo, BattleUnitSelectCommanderDispController.eDispState.eCantSelect);
        }
    }
    /// <summary>
    /// キャラアイコンの切り替え
    /// </summary>
    public void UpdateAtlas(int iIndex, int iDeckNo) {

        // Returns without changing the icon when the deck is out of range or has no card in its
        // first slot.
        CardData[][] cardDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;

        if (iDeckNo >= cardDataArray.Length) {
            return;
        }
        if (cardDataArray[iDeckNo][0] == null) {
            return;
        }

        // Stays 0 when the card or its parameter entry cannot be found, so the icon falls back to
        // position ID 0.
        int iPosId = 0;
        UIAtlas icon = BattleUnitSelectManager.Instance.GetAtlas(iDeckNo);

        // The leader card is looked up again by management ID to get its card ID for the display
        // position.
        CardData data = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(cardDataArray[iDeckNo][0].managementID);

        if (data != null) {
            CardParam.Element elem = CardParam.Get(data.cardID);

            if (elem != null) {
                iPosId = elem.m_DispPos;
            }
        }

        GetButtonObject(iIndex).SetCharaAtlas(icon, iPosId);
    }

    /// <summary>
    /// デッキ情報の更新
    /// </summary>
    private void updateDeckData(int iIndex, int iDeckNo) {
        CardData[][] listData = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;

        // Decks past the player's deck array receive null data.
        if (iDeckNo < listData.Length) {
            GetButtonObject(iIndex).UpdateData(listData[iDeckNo]);
        } else {
            GetButtonObject(iIndex).UpdateData(null);
        }
    }

    /// <summary>
    /// デッキ数の取得（増設対応）
    /// </summary>
    private int getReserveDeckNum() {

        // Adds one slot for adding a deck while below the maximum. Example: 3 decks with a maximum
        // of 5 returns 4; 5 of 5 returns 5.
        if (GlobalData.GetInstance().GetDeckNum() < GlobalData.GetInstance().GetMaxDeckNum()) {
            return GlobalData.GetInstance().GetDeckNum() + 1;
        }

        return GlobalData.GetInstance().GetDeckNum();
    }

    /// <summary>
    /// 増設対象デッキかどうか
    /// </summary>
    private bool isReserveDeck(int iDeckNo) {

        // At the maximum there is no add-deck slot. Otherwise only the deck number equal to the
        // current deck count is that slot (3 decks gives deck 3).
        if (GlobalData.GetInstance().GetDeckNum() == GlobalData.GetInstance().GetMaxDeckNum()) {
            return false;
        }

        return (GlobalData.GetInstance().GetDeckNum() == iDeckNo);
    }

}
