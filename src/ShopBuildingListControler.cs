/*
 * Runs a shop list that shows either buildings or, for the BG category, backgrounds followed by
 * castle effects, inside a grid of recycled cells. AfterSetup turns the incoming list-manager
 * state into an eDataState, filters master data into m_BuildingIDList or into m_BGIDList plus
 * m_EffectIDList, and sizes the looping grid; UpdateCell then paints each visible cell from those
 * lists. A cell tap in OnClickButton either sets m_Answer at once or opens an error, confirm or
 * character-message window and moves m_State into a waiting step that AfterUpdateMain polls every
 * frame until the player answers. Owners read the result through GetAnswer, IsCooper, IsUseHouju
 * and IsEffect, and the static setters supply mission and speciality IDs before those shops are
 * set up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Shop list built on the looping list base class; m_State and m_Answer form its contract with the
/// owner, with m_Answer staying -1 until a flow ends in a choice.
/// </summary>
public class ShopBuildingListControler : CastleMenuListController
{
    /// <summary>
    /// Modal step the shop is in; each value other than eMain names a window flow that
    /// AfterUpdateMain polls, and IsReturnTitleEnable allows returning to the title only in eMain.
    /// </summary>
    public enum eState
    {
        eMain = 0,
        eBuildingDetail,
        eConfirmCoop,
        eConfirmBuildCastle,
        eConfirmSearchPlayer,

        eWaitCharaMessage_GPSTutorial,
        eConfirmStartGPSTutorial,

        eLocked,
        eShortRyo,
        eSelectedBG,
    }

    /// <summary>
    /// Which slice of master data the list shows; eBG switches to backgrounds plus castle effects,
    /// and every other value filters BuildingParam into m_BuildingIDList.
    /// </summary>
    public enum eDataState
    {
        eMeal = 0,
        eCommerce,
        eManufacture,
        eView,
        eCastle,
        eBG,
        eCooplation,
        eMission,
        eSpeciality,
        eMax
    }

    /// <summary>
    /// Grid geometry handed to SetupRoop: 20 recycled cells, 245 per row, 4 cells per row and a 360
    /// switching boundary; with 4 per row, more than 8 entries (two full rows) turns the scroll
    /// arrows on.
    /// </summary>
    const int CELLNUM = 20;          //個数
    const int CELLHEIGHT = 245;      //セルの高さ ns480
    const int CELLMAXPERLINE = 4;  //列数
    const int CELLCHANGEOFFSET = 360; //切り替えの境界

    /// <summary>
    /// Stays eMain while no window is open; OnClickButton and OnClickInfoButton move it away and
    /// AfterUpdateMain brings it back.
    /// </summary>
    private eState m_State = eState.eMain;
    /// <summary>
    /// Recycled cells; a tapped cell is found by its position in this array, and m_InfoButtonArray
    /// has to line up with it index by index because OnClickInfoButton uses one index for both
    /// arrays.
    /// </summary>
    public ShopBuildingCellController[] m_ButtonArray;
    public GameObject[] m_InfoButtonArray;
    // 建物詳細
    public ShopBuildingListInfoWindow m_InfoWindow = null; 
    /// <summary>
    /// Clip range passed to SetupRoop along with the cell geometry.
    /// </summary>
    readonly Vector4 CLIPRANGE = new Vector4(0.0f, 0.0f, 900.0f, 492.0f);
    /// <summary>
    /// Defaults to eMeal but is overwritten by AfterSetup for each shop state, except when the
    /// quest shop has no mission element.
    /// </summary>
    eDataState m_DataState = eDataState.eMeal;
    /// <summary>
    /// Filtered ID lists built by the SetupIDList overloads. In BG mode a data index below
    /// m_BGIDList.Count is a background and any higher index is m_EffectIDList[index -
    /// m_BGIDList.Count]; with 5 backgrounds and 3 effects, index 6 is effect 1.
    /// </summary>
    private List<BuildingParam.eID> m_BuildingIDList = new List<BuildingParam.eID>();
    private List<BGParam.eID> m_BGIDList = new List<BGParam.eID>();
    private List<CastleEffectParam.eID> m_EffectIDList = new List<CastleEffectParam.eID>();

    /// <summary>
    /// Base cell sprite sizes picked by the atlas loader's sprite size minus one, so size 1 gives
    /// 82x82 and size 4 gives 120x120; GetSpriteSize has to return 1 to 4 for this lookup.
    /// </summary>
    readonly Vector2[] SPRITE_SIZE_ARRAY = {
        new Vector2(82.0f, 82.0f),
        new Vector2(95.0f, 95.0f),
        new Vector2(108.0f, 108.0f),
        new Vector2(120.0f, 120.0f),
    };
    /// <summary>
    /// Data index, not cell index, of the last tapped entry; AfterUpdateMain reads it again once a
    /// confirm window has closed.
    /// </summary>
    int m_SelectedButtonIndex = -1;
    /// <summary>
    /// Atlas for background and effect icons, also handed to the info window during AfterSetup.
    /// </summary>
    public UIAtlas m_AtlasCommonLow = null;
    /// <summary>
    /// Receives the names of every kept building, joined back to back, each time the building
    /// SetupIDList runs.
    /// </summary>
    public UILabel m_LabelFontBuf = null;

    //選択された建物ID
    int m_Answer = -1;
    //touchオブジェクトの検出
    public GameObject m_TouchBlocker;
    /// <summary>
    /// True when the chosen building has non-zero m_Cooperation; it routes the purchase through the
    /// eConfirmCoop window and is exposed by IsCooper. The BG path always sets it false.
    /// </summary>
    bool m_bCooper = false;
    /// <summary>
    /// Set true only by a yes in the eShortRyo window; OnClickButton clears it on the BG path
    /// before the funds check and on the building path once funds suffice.
    /// </summary>
    bool m_bUseHouju = false;
    /// <summary>
    /// Tells the owner whether m_Answer holds a CastleEffectParam ID rather than a BGParam ID in BG
    /// mode; building selections set it false.
    /// </summary>
    bool m_bEffect = false;

    //ミッションで必要な建物を判定する際に使用
    static MissionParam.eID m_SelectedMissionID = MissionParam.eID.eMission_00001;
    /// <summary>
    /// Static, like the mission ID, so it can be set before the list object is set up; for mission
    /// condition 1 it picks which entry of the mission's m_BuildingIDList a building ID divided by
    /// 1000 must equal.
    /// </summary>
    static int m_MissionConditionIndex = 0;

    void Start()
    {
    }

    /// <summary>
    /// Called by the base after setup: hides the whole object for any state that is not one of the
    /// seven shop states, otherwise picks the data category, rebuilds the ID lists, sizes the
    /// looping grid, repaints cells and clears the selection.
    /// </summary>
    protected override void AfterSetup(CastleListManager.eState state)
    {
        if(state != CastleListManager.eState.eShopMeal &&
            state != CastleListManager.eState.eShopCommerce &&
            state != CastleListManager.eState.eShopDecorate &&
            state != CastleListManager.eState.eShopCastle &&
            state != CastleListManager.eState.eShopBG &&
            state != CastleListManager.eState.eQuestBuildingShop &&
            state != CastleListManager.eState.eSpecialityBuildingShop)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        // Plain shop states map one to one, with eShopDecorate becoming eView; the quest and
        // speciality states need extra data set through the static setters.
        switch (state)
        {
            case CastleListManager.eState.eShopMeal:
                m_DataState = eDataState.eMeal;
                break;
            case CastleListManager.eState.eShopCommerce:
                m_DataState = eDataState.eCommerce;
                break;
            case CastleListManager.eState.eShopDecorate:
                m_DataState = eDataState.eView;
                break;
            case CastleListManager.eState.eShopCastle:
                m_DataState = eDataState.eCastle;
                break;
            case CastleListManager.eState.eShopBG:
                m_DataState = eDataState.eBG;
                break;
            case CastleListManager.eState.eQuestBuildingShop:
                // The quest shop reuses an ordinary category when the mission's condition ID names
                // one, paired as n and n+50; condition 57 shows commerce buildings, 62
                // backgrounds, and every condition not listed falls back to eMission filtering.
                MissionParam.Element missionElement = MissionParam.Get(m_SelectedMissionID);
                if (missionElement == null)
                {
                    // With no mission element the method returns before building any list, so the
                    // object stays active while m_DataState, the lists, the grid, m_State and
                    // m_Answer keep their earlier values.
                    return;
                }
                switch (missionElement.m_ConditionID)
                {
                    case 7:
                    case 57:
                        m_DataState = eDataState.eCommerce;
                        break;
                    case 9:
                    case 59:
                        m_DataState = eDataState.eView;
                        break;
                    case 10:
                    case 12:
                    case 60:
                    case 62:
                        m_DataState = eDataState.eBG;
                        break;
                    case 13:
                    case 63:
                        m_DataState = eDataState.eMeal;
                        break;
                    default:
                        m_DataState = eDataState.eMission;
                        break;
                }

                break;
            case CastleListManager.eState.eSpecialityBuildingShop:
                m_DataState = eDataState.eSpeciality;
                break;

        }
        if (m_DataState == eDataState.eBG)
        {
            // Backgrounds are filtered first and effects second; their summed count sets the grid
            // length, and the same order is relied on wherever a data index is split between the
            // two lists.
            List<BGParam.eID> idList = BGParam.GetIDList();
            SetupIDList(idList);
            List<CastleEffectParam.eID> effectIDList = CastleEffectParam.GetIDList();
            SetupIDList(effectIDList);
            // リストの個数により、リスト動作設定
            int bIndexNum = m_BGIDList.Count + m_EffectIDList.Count;
            SetupRoop(bIndexNum, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ScrollType.eVertical);
            // Arrows and the drag panel link are kept only past two rows: 9 entries at 4 per row
            // need a third row and turn them on, while 8 hide them and unlink the panel.
            if (bIndexNum > (CELLMAXPERLINE * 2))
            {
                m_ArrowController.Disp();
                m_ArrowController.m_DraggeblePanel = m_DraggablePanel;
            }
            else
            {
                m_ArrowController.Hide();
                m_ArrowController.m_DraggeblePanel = null;
            }
            // BG cells are switched to the no-shadow look, while building cells below get the
            // shadow; every cell is set each time because cells are reused across categories.
            foreach (ShopBuildingCellController btt in m_ButtonArray)
            {
                btt.UpdateShadowDisp(false);
            }
        }
        else
        {
            List<BuildingParam.eID> idList = BuildingParam.GetIDList();
            SetupIDList(idList);
            // リストの個数により、リスト動作設定
            SetupRoop(m_BuildingIDList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ScrollType.eVertical);
            if (m_BuildingIDList.Count > (CELLMAXPERLINE * 2))
            {
                m_ArrowController.Disp();
                m_ArrowController.m_DraggeblePanel = m_DraggablePanel;
            }
            else
            {
                m_ArrowController.Hide();
                m_ArrowController.m_DraggeblePanel = null;
            }
            foreach (ShopBuildingCellController btt in m_ButtonArray)
            {
                btt.UpdateShadowDisp(true);
            }
        }
        // Cells are repainted only after the lists and grid are rebuilt, so entries left from an
        // earlier category are replaced or deactivated.
        UpdateCell();
        // Clears any answer from an earlier visit so the owner sees -1 until a new selection is
        // made, and leaves no modal step pending.
        m_Answer = -1;
        m_State = eState.eMain;
        m_InfoWindow.SetAtrasCommon(m_AtlasCommonLow);

        // The loading fade is taken down here only once its fade-in has finished.
        if (LoadAnimManager.Instance.IsEndFadeIn())
        {
            LoadAnimManager.Instance.FadeOut();
        }
    }
    /// <summary>
    /// Polled every frame by the base; advances whichever window flow m_State names. Windows are
    /// asked to close first and the next step runs only after the window reports eClose, so one
    /// window has finished closing before the next one opens.
    /// </summary>
    protected override void AfterUpdateMain()
    {
        switch(m_State)
        {
            case eState.eMain:
                break;
            case eState.eBuildingDetail: //建物詳細ウィンドウ
                {
                    // Two phases: while the detail window is open, wait for its close answer and
                    // start closing it with the black board; once fully closed, drop the touch
                    // blocker and return to eMain.
                    if (m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                    {
                        ShopBuildingListInfoWindow.eAnswerState anserwerState = m_InfoWindow.GetAnswerState();
                        if (anserwerState == ShopBuildingListInfoWindow.eAnswerState.eClose)
                        {
                            m_InfoWindow.Close();
                            CommonBlackBoardController.Instance.Hide();
                        }
                    }
                    else if (m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
                    {
                        m_TouchBlocker.SetActive(false);
                        m_State = eState.eMain;
                    }
                    break;
                }
            case eState.eShortRyo://両が足りない時
                {
                    // A yes only records m_bUseHouju and closes the window; once it has closed,
                    // the purchase goes on exactly as OnClickButton would after a passing funds
                    // check.
                    ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
                    if (answer == ConfirmWindow.eAnswer.eNo)
                    {
                        CommonBlackBoardController.Instance.Hide();
                        ConfirmWindow.Instance.Close();
                        m_TouchBlocker.SetActive(false);
                        m_State = eState.eMain;
                    }
                    else if (answer == ConfirmWindow.eAnswer.eYes)
                    {
                        ConfirmWindow.Instance.Close();
                        m_bUseHouju = true;
                    }

                    // Branch order matches OnClickButton: castle replacement confirm first, then a
                    // direct answer for non-cooperative entries, then the cooperation confirm.
                    if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                    {
                        // 共同購入ボタン
                        if (m_DataState == eDataState.eCastle ||
                            (m_DataState == eDataState.eSpeciality && BuildingParam.Get(m_BuildingIDList[m_SelectedButtonIndex]).m_Class == BuildingParam.eBuildingClass.eCastle))
                        {
                            OpenConfirmWindowForCastle();
                            m_State = eState.eConfirmBuildCastle;
                        }
                        else if (!m_bCooper)
                        {
                            CommonBlackBoardController.Instance.Hide();
                            m_TouchBlocker.SetActive(false);

                            // Same split as in OnClickButton; with 5 backgrounds, data index 7
                            // gives m_EffectIDList[2] and m_bEffect true, while index 3 gives a
                            // background.
                            if (m_DataState == eDataState.eBG)
                            {
                                if (m_SelectedButtonIndex < m_BGIDList.Count)
                                {
                                    m_bEffect = false;
                                    m_Answer = (int)m_BGIDList[m_SelectedButtonIndex];
                                }
                                else
                                {
                                    m_bEffect = true;
                                    m_Answer = (int)m_EffectIDList[m_SelectedButtonIndex - m_BGIDList.Count];
                                }
                            }
                            else
                            {
                                m_Answer = (int)m_BuildingIDList[m_SelectedButtonIndex];
                            }
                        }
                        else
                        {
                            m_State = eState.eConfirmCoop;
                            OpenConfirmWindowForCooper();
                        }
                    }
                    break;
                }
            case eState.eConfirmBuildCastle://築城の時
                {
                    // Yes closes the replacement confirm and, once closed, either answers with the
                    // building or chains into the cooperation confirm; no closes it and returns
                    // straight to eMain.
                    ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
                    if (answer == ConfirmWindow.eAnswer.eYes)
                    {
                        ConfirmWindow.Instance.Close();
                    }
                    else if (answer == ConfirmWindow.eAnswer.eNo)
                    {
                        ConfirmWindow.Instance.Close();
                        m_State = eState.eMain;
                        m_TouchBlocker.SetActive(false);
                        CommonBlackBoardController.Instance.Hide();
                    }

                    if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
                    {
                        // 共同購入ボタン
                        if (!m_bCooper)
                        {
                            // Castles never come from BG mode, so the answer is always read from
                            // m_BuildingIDList here.
                            m_Answer = (int)m_BuildingIDList[m_SelectedButtonIndex];
                            m_TouchBlocker.SetActive(false);
                            CommonBlackBoardController.Instance.Hide();
                        }
                        else
                        {
                            m_State = eState.eConfirmCoop;
                            OpenConfirmWindowForCooper();
                        }
                    }
                    break;

                }
            case eState.eConfirmCoop:
                {
                    // Yes publishes the building as the answer and lets a running tutorial skip
                    // its next state; m_State stays eConfirmCoop afterwards, so
                    // IsReturnTitleEnable remains false.
                    ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
                    if (answer == ConfirmWindow.eAnswer.eYes)
                    {
                        //はい
                        ConfirmWindow.Instance.Close();
                        m_Answer = (int)m_BuildingIDList[m_SelectedButtonIndex];
                        m_TouchBlocker.SetActive(false);
                        if (TutorialMainManager.Instance != null)
                        {
                            TutorialMainManager.Instance.SkipNextState();
                        }
                        CommonBlackBoardController.Instance.Hide();
                    }
                    else if (answer == ConfirmWindow.eAnswer.eNo)
                    {
                        //No
                        ConfirmWindow.Instance.Close();
                        m_State = eState.eMain;
                        m_TouchBlocker.SetActive(false);
                        // During a tutorial a no calls StopMakeJointlyState_SelectPartner instead
                        // of hiding the black board here.
                        if (TutorialMainManager.Instance != null)
                        {
                            TutorialMainManager.Instance.StopMakeJointlyState_SelectPartner();
                        }
                        else
                        {
                            CommonBlackBoardController.Instance.Hide();
                        }
                    }
                    break;

                }
            case eState.eConfirmSearchPlayer:
                {
                    // Reached only for locked speciality buildings; a yes still sets m_Answer to
                    // that locked building's ID and leaves m_State unchanged.
                    ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
                    if (answer == ConfirmWindow.eAnswer.eNo)
                    {
                        //No
                        CommonBlackBoardController.Instance.Hide();
                        ConfirmWindow.Instance.Close();
                        m_TouchBlocker.SetActive(false);
                        m_State = eState.eMain;
                    }
                    else if (answer == ConfirmWindow.eAnswer.eYes)
                    {
                        //はい
                        ConfirmWindow.Instance.Close();
                        m_Answer = (int)m_BuildingIDList[m_SelectedButtonIndex];
                        m_TouchBlocker.SetActive(false);
                        CommonBlackBoardController.Instance.Hide();
                    }
                    break;

                }
            case eState.eWaitCharaMessage_GPSTutorial:
                {
                    // Waits for the character message to end; the touch blocker is raised here
                    // because OnClickButton did not raise it on this path, and once the message
                    // has closed the GPS tutorial confirm opens.
                    CharaMessage.eAnswer answer = CharaMessage.Instance.GetAnswer();
                    if (answer == CharaMessage.eAnswer.eEnd)
                    {
                        CharaMessage.Instance.Close();
                        m_TouchBlocker.SetActive(true);
                    }
                    if (CharaMessage.Instance.GetWindowState() == CharaMessage.eWindowState.eClose)
                    {
                        OpenConfirmWindowForStartGPSTutorial();
                        m_State = eState.eConfirmStartGPSTutorial;
                    }
                    break;
                }
            case eState.eConfirmStartGPSTutorial:
                {
                    // A yes restarts the tutorial from the player's saved gpsTutorialState:
                    // startState is assigned before Setup, and the object is activated and shown
                    // before StartProc runs; then the castle manager enters tutorial mode and this
                    // list is closed.
                    ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
                    if (answer == ConfirmWindow.eAnswer.eNo)
                    {
                        //No
                        CommonBlackBoardController.Instance.Hide();
                        ConfirmWindow.Instance.Close();
                        m_TouchBlocker.SetActive(false);
                        m_State = eState.eMain;
                    }
                    else if (answer == ConfirmWindow.eAnswer.eYes)
                    {
                        //はい
                        ConfirmWindow.Instance.Close();

                        m_TouchBlocker.SetActive(false);
                        CommonBlackBoardController.Instance.Hide();

                        // GPSチュートリアルに入る。
                        TutorialMainManager.RestartTutorial();
                        TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState;
                        TutorialMainManager.Instance.Setup();
                        TutorialMainManager.Instance.gameObject.SetActive(true);
                        clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
                        TutorialMainManager.Instance.StartProc();

                        CastleMainManager.Instance.AfterSetup_InTutorial();
                        CastleMainManager.Instance.m_List.OnClickCloseButton_Proc();
                    }
                    break;
                }
            // Locked entries and the already-shown background use the same error window flow: wait
            // for its button, then close everything and return to eMain.
            case eState.eLocked:
                {
                    if (ErrorWindow.Instance.IsPushButton())
                    {
                        CommonBlackBoardController.Instance.Hide();
                        ErrorWindow.Instance.Close();
                        m_TouchBlocker.SetActive(false);
                        m_State = eState.eMain;
                    }
                    break;
                }
            case eState.eSelectedBG:
                {
                    if (ErrorWindow.Instance.IsPushButton())
                    {
                        CommonBlackBoardController.Instance.Hide();
                        ErrorWindow.Instance.Close();
                        m_TouchBlocker.SetActive(false);
                        m_State = eState.eMain;
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// Rebuilds m_BuildingIDList from idList: drops entries with m_DispFlag off, drops late-display
    /// entries not yet opened unless in mission mode, then keeps those matching m_DataState.
    /// Categories that call Sort after each candidate end up in ascending m_Sort; eManufacture,
    /// eMission and eSpeciality keep idList order.
    /// </summary>
    private void SetupIDList(List<BuildingParam.eID> idList)
    {
        //セットアップ
        m_BuildingIDList.Clear();
        // Collects the names of all kept buildings for m_LabelFontBuf.
        StringBuilder nameSb = new StringBuilder();
        foreach (BuildingParam.eID id in idList)
        {
            BuildingParam.Element element = BuildingParam.Get(id);
            if (element.m_DispFlag == false)
            {
                continue;
            }
            // In mission mode late-display buildings are listed even while locked; tapping one
            // then goes through the locked branch of OnClickButton.
            if (m_DataState != eDataState.eMission &&
                element.m_LateDispFlg == true &&
                UserDataManager.Instance.GetBuildingLockManager().IsOpend(id) == false)
            {
                continue;
            }

            switch (m_DataState)
            {
                case eDataState.eCommerce:
                    if (element.m_Item == BuildingParam.eBuildingItem.eCommerce)
                    {
                        m_BuildingIDList.Add(id);
                        nameSb.Append(element.m_Name);
                    }
                    // Sorting after every candidate leaves the finished list in ascending m_Sort
                    // order through SortForBuilding.
                    m_BuildingIDList.Sort(SortForBuilding);
                    break;
                case eDataState.eMeal:
                    if (element.m_Item == BuildingParam.eBuildingItem.eMeal)
                    {
                        m_BuildingIDList.Add(id);
                        nameSb.Append(element.m_Name);
                    }
                    m_BuildingIDList.Sort(SortForBuilding);
                    break;
                case eDataState.eView:
                    if (element.m_Item == BuildingParam.eBuildingItem.eDecoration)
                    {
                        m_BuildingIDList.Add(id);
                        nameSb.Append(element.m_Name);
                    }
                    m_BuildingIDList.Sort(SortForBuilding);
                    break;
                case eDataState.eManufacture:
                    if (element.m_Item == BuildingParam.eBuildingItem.eSpecial)
                    {
                        m_BuildingIDList.Add(id);
                        nameSb.Append(element.m_Name);
                    }
                    break;
                case eDataState.eCastle:
                    if (element.m_Item == BuildingParam.eBuildingItem.eCastle)
                    {
                        m_BuildingIDList.Add(id);
                        nameSb.Append(element.m_Name);
                    }
                    m_BuildingIDList.Sort(SortForBuilding);
                    break;
                case eDataState.eMission:
                    {
                        // The mission element is looked up once per candidate ID; with no element
                        // nothing is added, so the list ends up empty.
                        MissionParam.Element missionElement = MissionParam.Get(m_SelectedMissionID);
                        if (missionElement == null)
                        {
                            break;
                        }
                        switch (missionElement.m_ConditionID)
                        {
                            case 1:
                                {
                                    // Compares the building ID with its last three digits dropped:
                                    // ID 12003 divided by 1000 is 12, checked against the
                                    // mission's m_BuildingIDList at m_MissionConditionIndex.
                                    if ((int)id / 1000 == missionElement.m_BuildingIDList[m_MissionConditionIndex])
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 2:
                            case 52:
                                //　共同建築
                                {
                                    // Any positive m_Cooperation counts as a cooperative building
                                    // for this condition.
                                    if (element.m_Cooperation > 0)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 3:
                            case 53:
                                {
                                    //　田んぼ建築
                                    if (element.m_Class == BuildingParam.eBuildingClass.ePaddy)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 4:
                            case 54:
                                {
                                    //　植林建築
                                    if (element.m_Class == BuildingParam.eBuildingClass.eTree)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 5:
                            case 55:
                                {
                                    //　開墾建築
                                    if (element.m_Class == BuildingParam.eBuildingClass.eFarm)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 6:
                            case 56:
                                {
                                    //　品物建築
                                    if (element.m_Item == BuildingParam.eBuildingItem.eStore)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 8:
                            case 58:
                                {
                                    //　特殊建物建築
                                    if (element.m_Item == BuildingParam.eBuildingItem.eSpecial)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 14:
                            case 64:
                                {
                                    //　石壁
                                    if (element.m_Class == BuildingParam.eBuildingClass.eStoneWall)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 15:
                            case 65:
                                {
                                    //　生垣
                                    if (element.m_Class == BuildingParam.eBuildingClass.eHedge)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 16:
                            case 66:
                                {
                                    //　石畳
                                    if (element.m_Class == BuildingParam.eBuildingClass.eRoad)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 17:
                            case 67:
                                {
                                    //　用水路
                                    if (element.m_Class == BuildingParam.eBuildingClass.eWatercourse)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 18:
                            case 68:
                                {
                                    //　枯山水パーツ
                                    if (element.m_Class == BuildingParam.eBuildingClass.eRake)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 19:
                            case 69:
                                {
                                    //　イベント置物１
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent1)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 20:
                            case 70:
                                {
                                    //　イベント置物２
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent2)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 21:
                            case 71:
                                {
                                    //　イベント置物３
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent3)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 22:
                            case 72:
                                {
                                    //　イベント置物４
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent4)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 23:
                            case 73:
                                {
                                    //　イベント置物５
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent5)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 24:
                            case 74:
                                {
                                    //　イベント置物６
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent6)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 25:
                            case 75:
                                {
                                    //　イベント置物７
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent7)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 26:
                            case 76:
                                {
                                    //　イベント置物８
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent8)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 27:
                            case 77:
                                {
                                    //　イベント置物９
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent9)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                            case 28:
                            case 78:
                                {
                                    //　イベント置物１０
                                    if (element.m_Class == BuildingParam.eBuildingClass.eEvent10)
                                    {
                                        m_BuildingIDList.Add(id);
                                        nameSb.Append(element.m_Name);
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case eDataState.eSpeciality:
                    {
                        // Keeps only the single building the selected speciality points to, and
                        // only when its item is one of the listed categories; every other ID adds
                        // nothing. The speciality's own m_Name, not the building's, goes into the
                        // label.
                        SpecialityParam.Element specialityElement = SpecialityParam.Get(m_SelectedSpecialityID);
                        BuildingParam.Element buildingElement = BuildingParam.Get(specialityElement.m_BuildingID);
                        switch (buildingElement.m_Item)
                        {
                            case BuildingParam.eBuildingItem.eCastle:
                            case BuildingParam.eBuildingItem.eStore:
                            case BuildingParam.eBuildingItem.eMeal:
                            case BuildingParam.eBuildingItem.eDecoration:
                            case BuildingParam.eBuildingItem.eCommerce:
                            case BuildingParam.eBuildingItem.eSpecial:
                            case BuildingParam.eBuildingItem.eBattle:
                                if (id == specialityElement.m_BuildingID)
                                {
                                    m_BuildingIDList.Add(specialityElement.m_BuildingID);
                                    nameSb.Append(specialityElement.m_Name);
                                    m_LabelFontBuf.text = nameSb.ToString();
                                }
                                break;
                        }
                        break;
                    }
            }
        }
        // Written after the loop, so the label holds every kept name joined with no separator, or
        // nothing when no entry was kept.
        m_LabelFontBuf.text = nameSb.ToString();
    }

    /// <summary>
    /// Comparison for List.Sort that orders by ascending m_Sort; m_Sort 3 against 10 gives -7, so
    /// the first building sorts earlier.
    /// </summary>
    private int SortForBuilding(BuildingParam.eID idA, BuildingParam.eID idB)
    {
        BuildingParam.Element a = BuildingParam.Get(idA);
        BuildingParam.Element b = BuildingParam.Get(idB);
        return a.m_Sort - b.m_Sort;
    }

    /// <summary>
    /// Keeps backgrounds with m_DispFlag set, dropping late-display ones the BG manager has not
    /// opened; there is no category filter or sort, so idList order is kept.
    /// </summary>
    private void SetupIDList(List<BGParam.eID> idList)
    {
        // 背景。地味に効果も。
        m_BGIDList.Clear();
        foreach (BGParam.eID id in idList)
        {
            BGParam.Element element = BGParam.Get(id);
            if (element.m_DispFlag == false)
            {
                continue;
            }
            if (element.m_LateDispFlag == true &&
                UserDataManager.Instance.GetBGManager().IsOpend(id) == false)
            {
                continue;
            }

            m_BGIDList.Add(id);
        }
    }
    /// <summary>
    /// Same filter for castle effects, with the open check also going through the BG manager; the
    /// result is listed after the backgrounds.
    /// </summary>
    private void SetupIDList(List<CastleEffectParam.eID> idList)
    {
        // 背景。地味に効果も。
        m_EffectIDList.Clear();
        foreach (CastleEffectParam.eID id in idList)
        {
            CastleEffectParam.Element element = CastleEffectParam.Get(id);
            if (element.m_DispFlag == false)
            {
                continue;
            }
            if (element.m_LateDispFlag == true &&
                UserDataManager.Instance.GetBGManager().IsOpend(id) == false)
            {
                continue;
            }

            m_EffectIDList.Add(id);
        }
    }
    /// <summary>
    /// Repaints every recycled cell from the data index the base's GetDataIndex gives for it.
    /// </summary>
    protected override void UpdateCell()
    {
        for(int i = 0; i < m_ButtonArray .Length; ++i)
        {
            int dataIndex = GetDataIndex(i);
            UpdateCell(i, dataIndex);
        }
    }
    /// <summary>
    /// Cells past the end of the data are deactivated. In BG mode the index is split between lists;
    /// with 5 backgrounds and 2 effects, index 5 paints effect 0, 6 paints effect 1 and 7 hides the
    /// cell.
    /// </summary>
    protected override void UpdateCell(int cellIndex, int dataIndex)
    {
        if (m_DataState == eDataState.eBG)
        {
            if(dataIndex < m_BGIDList.Count)
            {
                m_ButtonArray[cellIndex].gameObject.SetActive(true);
                UpdateButtonDisp(m_ButtonArray[cellIndex], m_BGIDList[dataIndex]);
            }
            else if(dataIndex < m_BGIDList.Count + m_EffectIDList.Count)
            {
                dataIndex -= m_BGIDList.Count;
                m_ButtonArray[cellIndex].gameObject.SetActive(true);
                UpdateButtonDisp(m_ButtonArray[cellIndex], m_EffectIDList[dataIndex]);
            }
            else
            {
                m_ButtonArray[cellIndex].gameObject.SetActive(false);
            }
        }
        else if(dataIndex < m_BuildingIDList.Count)
        {
            m_ButtonArray[cellIndex].gameObject.SetActive(true);
            UpdateButtonDisp(m_ButtonArray[cellIndex], m_BuildingIDList[dataIndex]);
        }
        else
        {
            m_ButtonArray[cellIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the building sprite and scales the base size by the clipped geometry's z and w factors;
    /// sprite size 2 with z 0.5 gives a width of 47.5. Meal, commerce, cost, cooperation and
    /// new-icon data are set only when the building is opened.
    /// </summary>
    private void UpdateButtonDisp(ShopBuildingCellController button,BuildingParam.eID id)
    {
        BuildingParam.Element element = BuildingParam.Get(id);
        int buildingTextureSize = BuildingAtlasLoader.GetInstance().GetSpriteSize(element);
        UIAtlas atlas = BuildingAtlasLoader.GetInstance().GetAtlas(element,
            BuildingAtlasLoader.Usage.eUI);
        button.SetAtlas(atlas);
        button.SetTextureName(null);
        button.SetTextureName(element.m_BuildingTextureID);

        Vector4 geometry = BuildingUtil.CalcClippedGeometry(
            buildingTextureSize,
            atlas.GetSprite(element.m_BuildingTextureID));
        // Sprite size 1 to 4 selects SPRITE_SIZE_ARRAY entry 0 to 3.
        Vector2 textureSize = SPRITE_SIZE_ARRAY[buildingTextureSize - 1];
        textureSize.x *= geometry.z;
        textureSize.y *= geometry.w;
        button.SetTextureSize(textureSize);

        if (UserDataManager.Instance.GetBuildingLockManager().IsOpend(id) == true)
        {
            button.SetOpened(true);
            button.SetSwitchDisp(false);
            button.SetMeal(element.m_Meal);
            button.SetPopulation(element.m_Commerce);
            button.SetCost(element.m_Cost);
            // The cell's cooperation badge is set only when m_Cooperation is exactly 1, while
            // OnClickButton treats any non-zero value as cooperative.
            button.SetCooper(element.m_Cooperation == 1 ? true : false);
            button.SetNewIconDisp(UserDataManager.Instance.GetBuildingLockManager().IsNewBuilding(id));
        }
        else
        {
            button.SetOpened(false);
        }
        button.SetBuildingName(element.m_Name);
    }

    /// <summary>
    /// Backgrounds use the common atlas at a fixed 120x90 and show zero meal and population; the
    /// new icon follows the BG manager's old mark whether or not the background is opened.
    /// </summary>
    private void UpdateButtonDisp(ShopBuildingCellController button, BGParam.eID id)
    {
        BGParam.Element element = BGParam.Get(id);
        button.SetAtlas(m_AtlasCommonLow);
        button.SetTextureName(element.m_IconName);
        button.SetTextureSize(new Vector2(120.0f, 90.0f));
        if (UserDataManager.Instance.GetBGManager().IsOpend(id) == true)
        {
            button.SetOpened(true);
            button.SetSwitchDisp(false);
            button.SetMeal(0);
            button.SetPopulation(0);
            button.SetCost(element.m_Cost);
            button.SetCooper(false);
        }
        else
        {
            button.SetOpened(false);
        }
        button.SetBuildingName(element.m_Name);
        button.SetNewIconDisp(!UserDataManager.Instance.GetBGManager().IsOldBG(id));
    }
    /// <summary>
    /// Like a background, but an opened effect also shows an on/off switch when the player owns it,
    /// switched on only when it is the selected castle's current effectID.
    /// </summary>
    private void UpdateButtonDisp(ShopBuildingCellController button, CastleEffectParam.eID id)
    {
        CastleEffectParam.Element element = CastleEffectParam.Get(id);
        button.SetAtlas(m_AtlasCommonLow);
        button.SetTextureName(element.m_IconName);
        button.SetTextureSize(new Vector2(120.0f, 90.0f));
        if (UserDataManager.Instance.GetBGManager().IsOpend(id) == true)
        {
            button.SetOpened(true);
            button.SetSwitchDisp(UserDataManager.Instance.GetBGManager().IsOwnEffect(id));
            button.SetSwitchState(UserDataManager.Instance.GetSelectedCastleDataManager().effectID == id);
            button.SetMeal(0);
            button.SetPopulation(0);
            button.SetCost(element.m_Cost );
            button.SetCooper(false);
        }
        else
        {
            button.SetOpened(false);
        }
        button.SetBuildingName(element.m_Name);
        button.SetNewIconDisp(!UserDataManager.Instance.GetBGManager().IsOldEffect(id));
    }

    /// <summary>
    /// Called when the list is torn down; resets the loop and puts the draggable panel back to
    /// restricted, momentum-and-spring dragging.
    /// </summary>
    protected override void AfterDelete()
    {
        ResetLoop();
        m_DraggablePanel.restrictWithinPanel = true;
        m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
    }
    /// <summary>
    /// Handles a cell tap: turns the tapped cell into a data index, marks the entry seen, reads its
    /// cost, then checks in order for an already-shown background, an owned effect to toggle, a
    /// lock, missing funds, castle replacement and cooperation. Steps needing the player open a
    /// window, set m_State and return; otherwise m_Answer is set at once.
    /// </summary>
    private void OnClickButton(GameObject go)
    {
        int index = -1;

        // The search yields a cell position in m_ButtonArray, not yet a data index; the loop bound
        // is the data count.
        if (m_DataState == eDataState.eBG)
        {
            for (int i = 0; i < m_BGIDList.Count + m_EffectIDList.Count; ++i)
            {
                if (go == m_ButtonArray[i].gameObject)
                {
                    index = i;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_BuildingIDList.Count; ++i)
            {
                if (go == m_ButtonArray[i].gameObject)
                {
                    index = i;
                    break;
                }
            }
        }
        //クリックしたときにタグは消える
        m_ButtonArray[index].SetNewIconDisp(false);

        //ここで押したボタンが本当に何なのか求める　例えば3列あって二列目のデータだけ持ってるときは３が入っているので、そこから真に押されたindexを求める
        index = GetDataIndex(index);

        // Stored as the data index so AfterUpdateMain can look the same entry up again after a
        // window closes.
        m_SelectedButtonIndex = index;
        // 建物情報
        BuildingParam.Element element = null;
        int cost = 0;

        if (m_DataState == eDataState.eBG)
        {
            if (index < m_BGIDList.Count)
            {
                UserDataManager.Instance.GetBGManager().MarkOldBG(m_BGIDList[index]);
                // Tapping the background already on display only shows a message and waits in
                // eSelectedBG; nothing is bought or answered.
                if (UserDataManager.Instance.GetSelectedCastleDataManager().bgID == m_BGIDList[index])
                {
                    ErrorWindow.Instance.SetText("現在表示中の背景です。");
                    ErrorWindow.Instance.Open();
                    m_TouchBlocker.SetActive(true);
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                    m_State = eState.eSelectedBG;
                    return;
                }
                BGParam.Element bgElement = BGParam.Get(m_BGIDList[index]);
                cost = bgElement.m_Cost;
            }
            else
            {
                int effectIndex = index - m_BGIDList.Count;
                UserDataManager.Instance.GetBGManager().MarkOldEffect(m_EffectIDList[effectIndex]);
                CastleEffectParam.eID castleEffectID = m_EffectIDList[effectIndex];
                // An owned effect is toggled rather than bought: tapping the selected one sets
                // eInvalid, tapping another selects it, and UpdateCell redraws the switches while
                // m_Answer stays unchanged.
                if (UserDataManager.Instance.GetBGManager().IsOwnEffect(castleEffectID))
                {
                    
                    if (UserDataManager.Instance.GetSelectedCastleDataManager().effectID == castleEffectID)
                    {
                        UserDataManager.Instance.GetSelectedCastleDataManager().effectID = CastleEffectParam.eID.eInvalid;
                    }
                    else
                    {
                        UserDataManager.Instance.GetSelectedCastleDataManager().effectID = castleEffectID;
                    }
                    UpdateCell();
                    return;
                }
                CastleEffectParam.Element castleElement = CastleEffectParam.Get(castleEffectID);
                cost = castleElement.m_Cost;
            }
        }
        else
        {
            // Building path: marks the entry seen and takes its cost; element is used again below
            // for the lock message, cooperation and castle checks.
            element = BuildingParam.Get(m_BuildingIDList[index]);
            UserDataManager.Instance.GetBuildingLockManager().MarkOldBuilding(m_BuildingIDList[index]);

            cost = element.m_Cost;
        }

        // Second pass over the same BG entry: a locked background or effect shows its
        // m_OpenExplanation and waits in eLocked; otherwise funds are checked before m_Answer and
        // m_bEffect are set.
        if (m_DataState == eDataState.eBG)
        {
            if (index < m_BGIDList.Count)
            {
                BGParam.Element bgElement = BGParam.Get(m_BGIDList[index]);

                //２　開かれていない状態で押されたときの処理
                if (UserDataManager.Instance.GetBGManager().IsOpend(m_BGIDList[index]) == false)
                {
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(bgElement.m_OpenExplanation);
                    ErrorWindow.Instance.Open();
                    m_TouchBlocker.SetActive(true);
                    m_State = eState.eLocked;
                    return;
                }
            }
            else
            {
                int effectIndex = index - m_BGIDList.Count;
                CastleEffectParam.eID castleEffectID = m_EffectIDList[effectIndex];
                if (UserDataManager.Instance.GetBGManager().IsOpend(castleEffectID) == false)
                {
                    CastleEffectParam.Element castleElement = CastleEffectParam.Get(castleEffectID);
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(castleElement.m_OpenExplanation);
                    ErrorWindow.Instance.Open();
                    m_TouchBlocker.SetActive(true);
                    m_State = eState.eLocked;
                    return;
                }
            }

            //　正常に押されたと判定
            m_bCooper = false;
            m_bUseHouju = false;

            //３　両が足りない場合
            if (cost > UserDataManager.Instance.GetPlayerDataManager().zeni)
            {
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                OpenConfirmWindowForShortRyo();
                m_TouchBlocker.SetActive(true);
                m_State = eState.eShortRyo;
                return;
            }
            // A cost equal to zeni is enough, since only a strictly greater cost opens the
            // short-of-ryo window; cost 500 with 500 zeni answers directly.
            if (index < m_BGIDList.Count)
            {
                m_bEffect = false;
                m_Answer = (int)m_BGIDList[index];
            }
            else
            {
                m_bEffect = true;
                m_Answer = (int)m_EffectIDList[index - m_BGIDList.Count];
            }
        }
        else
        {
            // Locked buildings split three ways: a speciality building opens the GPS tutorial
            // message when TutorialMainManager.IsStartGPSTutorial says so, otherwise the player
            // search confirm, and any other locked building shows its unlock text.
            m_bEffect = false;
            // ４　開かれていない状態で押されたときの処理
            if (UserDataManager.Instance.GetBuildingLockManager().IsOpend(m_BuildingIDList[index]) == false)
            {
                if (SpecialityParam.GetIDListByBuildingID(m_BuildingIDList[index]).Count > 0)
                {
                    // 専門施設かつ隠し施設
                    if (TutorialMainManager.IsStartGPSTutorial())
                    {
                        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                        // No touch blocker is raised on this path; eWaitCharaMessage_GPSTutorial
                        // raises it once the message ends.
                        OpenCharaMessageToGPSTutorial();
                        m_State = eState.eWaitCharaMessage_GPSTutorial;
                    }
                    else
                    {
                        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                        OpenConfirmWindowForSeachPlayer();
                        m_TouchBlocker.SetActive(true);
                        m_State = eState.eConfirmSearchPlayer;
                    }
                }
                else
                {
                    CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(element.m_OpenExplanation);
                    ErrorWindow.Instance.Open();
                    m_TouchBlocker.SetActive(true);
                    m_State = eState.eLocked;
                }
                return;
            }

            //　正常に押されたと判定
            m_bCooper = (element.m_Cooperation == 0) ? false : true;

            //３　両が足りない場合
            if (cost > UserDataManager.Instance.GetPlayerDataManager().zeni)
            {
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                OpenConfirmWindowForShortRyo();
                m_TouchBlocker.SetActive(true);
                m_State = eState.eShortRyo;
                return;
            }
            // Reached only once funds suffice, so no Houju use is recorded for this purchase.
            m_bUseHouju = false;

            //５　オーケーなら築城ウィンドウを出す
            if (m_DataState == eDataState.eCastle ||
                (m_DataState == eDataState.eSpeciality && element.m_Class == BuildingParam.eBuildingClass.eCastle))
            {
                // Castle builds, including castle-class speciality buildings, always pass through
                // the replacement confirm first, even when cooperative; AfterUpdateMain chains
                // into the cooperation confirm afterwards.
                OpenConfirmWindowForCastle();
                m_TouchBlocker.SetActive(true);
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                m_State = eState.eConfirmBuildCastle;
                return;
            }

            //５　共同購入確認ウィンドウを出すか
            if (!m_bCooper)
            {
                // A non-cooperative build answers at once while m_State stays eMain.
                m_Answer = (int)m_BuildingIDList[index];
            }
            else
            {
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                m_TouchBlocker.SetActive(true);
                m_State = eState.eConfirmCoop;
                OpenConfirmWindowForCooper();
            }

            // A running tutorial advances after both the direct answer and the cooperation prompt;
            // the castle path returned above and the BG path never reaches this.
            if (TutorialMainManager.Instance != null)
            {
                TutorialMainManager.Instance.gotoNextState();
            }
        }
    }

    /// <summary>
    /// Yes/no prompt shown when zeni is short, offering to build with Houju; its answer is handled
    /// in the eShortRyo case.
    /// </summary>
    private void OpenConfirmWindowForShortRyo()
    {
        ConfirmWindow.Instance.SetText("両が足りません。\n宝玉を使って建築しますか？");
        ConfirmWindow.Instance.SetSubTitle("両不足");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
    }

    /// <summary>
    /// Builds the castle replacement prompt from the current castle object's m_DestroyCost, wrapped
    /// in NGUI color tags so the amount shows in red.
    /// </summary>
    private void OpenConfirmWindowForCastle()
    {
        BuildingParam.Element element = BuildingParam.Get(
            CastleMainManager.Instance.GetObjectManager().GetCastleObject().GetID());
        
        ConfirmWindow.Instance.SetText("お城を建てる際、現在のお城は\n取り壊されますがよろしいですか？\n取壊しにより[FF0000]" + element.m_DestroyCost.ToString() + "[-]両回収できます。");
        
        ConfirmWindow.Instance.SetSubTitle("築城確認");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
    }

    /// <summary>
    /// Cooperation prompt; its answer is handled in the eConfirmCoop case, where a yes becomes the
    /// answer.
    /// </summary>
    private void OpenConfirmWindowForCooper()
    {
        ConfirmWindow.Instance.SetText("一緒に建築する\n相手を選んでください。");
        ConfirmWindow.Instance.SetSubTitle("共同建築");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
    }

    /// <summary>
    /// Prompt for locked speciality buildings; its answer is handled in the eConfirmSearchPlayer
    /// case.
    /// </summary>
    private void OpenConfirmWindowForSeachPlayer()
    {
        ConfirmWindow.Instance.SetText("特産品により開放できます。\n特産品を持っている\n城主を検索しますか？");
        ConfirmWindow.Instance.SetSubTitle("検索確認");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
    }

    /// <summary>
    /// Opened by the eWaitCharaMessage_GPSTutorial case once the character message has closed; a
    /// yes restarts the tutorial.
    /// </summary>
    private void OpenConfirmWindowForStartGPSTutorial()
    {
        ConfirmWindow.Instance.SetText("GPSのチュートリアルを見ますか？");
        ConfirmWindow.Instance.SetSubTitle("確認");
        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
        ConfirmWindow.Instance.Open();
    }

    /// <summary>
    /// Character message shown before the GPS tutorial confirm; its end is detected by the
    /// eWaitCharaMessage_GPSTutorial case.
    /// </summary>
    private void OpenCharaMessageToGPSTutorial()
    {
        CharaMessage.Instance.SetUp(
            "#PCN、その建物を建てたいのですかな？"
            +"\nそれでは、まずはこちらへどうぞ。",
            CharaMessageParam.eEmission.eNormal, true);
        CharaMessage.Instance.Open();
    }

    /// <summary>
    /// Opens the detail window for the tapped entry: matches the info button, maps it to a data
    /// index, fills the window with the matching ID type, marks the entry seen and waits in
    /// eBuildingDetail until AfterUpdateMain sees the window close.
    /// </summary>
    private void OnClickInfoButton(GameObject go)
    {
        // チュートリアル中に閉じられるとまずいので受け付けない
        if (TutorialMainManager.Instance != null)
        {
            return;
        }

        int index = -1;
        if (m_DataState == eDataState.eBG)
        {
            for (int i = 0; i < m_BGIDList.Count + m_EffectIDList.Count; ++i)
            {
                // Info buttons are stored as GameObjects and compared directly, while cells are
                // compared through their gameObject.
                if (go == m_InfoButtonArray[i])
                {
                    index = i;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_BuildingIDList.Count; ++i)
            {
                if (go == m_InfoButtonArray[i])
                {
                    index = i;
                    break;
                }
            }
        }

        //クリックしたときにタグは消える
        m_ButtonArray[index].SetNewIconDisp(false);

        //ここで押したボタンが本当に何なのか求める　例えば3列あって二列目のデータだけ持ってるときは３が入っているので、そこから真に押されたindexを求める
        index = GetDataIndex(index);

        // Background, effect or building IDs go to the matching SetupData overload, using the same
        // background-then-effect split as the cell list.
        if (m_DataState == eDataState.eBG)
        {
            if (index < m_BGIDList.Count)
            {
                m_InfoWindow.SetupData(m_BGIDList[index]);
                UserDataManager.Instance.GetBGManager().MarkOldBG(m_BGIDList[index]);
            }
            else
            {
                m_InfoWindow.SetupData(m_EffectIDList[index - m_BGIDList.Count]);
                UserDataManager.Instance.GetBGManager().MarkOldEffect(m_EffectIDList[index - m_BGIDList.Count]);
            }
        }
        else
        {
            m_InfoWindow.SetupData(m_BuildingIDList[index], true);
            UserDataManager.Instance.GetBuildingLockManager().MarkOldBuilding(m_BuildingIDList[index]);
        }
        m_InfoWindow.Open();
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
        m_TouchBlocker.SetActive(true);
        m_State = eState.eBuildingDetail;
    }

    /// <summary>
    /// -1 means nothing chosen yet; in BG mode the value is a BGParam or CastleEffectParam ID as
    /// told by IsEffect, otherwise a BuildingParam ID.
    /// </summary>
    public override int GetAnswer()
    {
        return m_Answer;
    }

    /// <summary>
    /// True when the chosen building went through the cooperation flow.
    /// </summary>
    public bool IsCooper()
    {
        return m_bCooper;
    }

    /// <summary>
    /// True when the player agreed to use Houju in the short-of-ryo window.
    /// </summary>
    public bool IsUseHouju()
    {
        return m_bUseHouju;
    }

    /// <summary>
    /// Lets the owner cast GetAnswer to the right BG or effect ID type.
    /// </summary>
    public bool IsEffect()
    {
        return m_bEffect;
    }

    /// <summary>
    /// Returning to the title is allowed only while no window flow is pending.
    /// </summary>
    public override bool IsReturnTitleEnable()
    {
        return m_State == eState.eMain;
    }
    /// <summary>
    /// Paints a building into a given cell position directly, with no data index mapping.
    /// </summary>
    private void ForceSetButton(int index, BuildingParam.eID id)
    {
        UpdateButtonDisp(m_ButtonArray[index], id);
    }

    /// <summary>
    /// Has to be set before a quest shop setup; being static, it outlives list instances and is
    /// read by both AfterSetup and the mission filter.
    /// </summary>
    public static void SetMissionID(MissionParam.eID id)
    {
        m_SelectedMissionID = id;
    }

    /// <summary>
    /// Index into the mission's m_BuildingIDList used by mission condition 1.
    /// </summary>
    public static void SetConditionIndex(int index)
    {
        m_MissionConditionIndex = index;
    }

    /// <summary>
    /// Starts as eInvalid; a real ID has to be set through SetSpecialityID before a speciality shop
    /// setup, because the building SetupIDList looks it up for each candidate.
    /// </summary>
    private static SpecialityParam.eID m_SelectedSpecialityID = SpecialityParam.eID.eInvalid;

    public static void SetSpecialityID(SpecialityParam.eID id)
    {
        m_SelectedSpecialityID = id;
    }

    /// <summary>
    /// Returns the speciality ID last set through SetSpecialityID.
    /// </summary>
    public static SpecialityParam.eID GetSpecialityID()
    {
        return m_SelectedSpecialityID;
    }
}
