/*
 * Runs the castle menu window as a state machine over list screens. Each eState below eListMax has
 * one list controller and one title sprite. The states above eListMax are wait or error states,
 * used while a fade or a server request is in flight. The owner calls UpdateList each frame: it
 * reads the active controller's answer and then does one of three things. It pushes the current
 * state on m_StateStack and starts an animated change, or it starts a server request whose
 * callback finishes the change, or it publishes an eAnswerState that the owner reads once through
 * GetAnswerState. m_State, m_NextState and m_OldState are shared by all these paths, so each
 * callback relies on m_NextState still naming the screen its request was made for.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CastleListManager : CommonWindowController
{
    /// <summary>
    /// Values below eListMax name list screens; each one indexes m_ListControllerArray and
    /// TITLE_SPRITENAME_ARRAY, so both must keep this enum's order. Values after eListMax are
    /// transient states that UpdateList holds while waiting for a fade, a server reply or an error
    /// dialog. They have no controller slot, which is why the code moves m_State back to a list
    /// state before indexing the array with it.
    /// </summary>
    public enum eState
    {
        eShopTop = 0,
        eShopMeal,
        eShopCommerce,
        eShopDecorate,
        eShopCastle,
        eShopBG,
        eShopSPItem,
        eShopRyo,
        eShopBuildingCooper,
        eShopPlayerSearch,
        eShopDeck,

        eFriendTop,
        eFriendTable,
        eFriendApplication,
        eFriendSearch,
        eFriendMailReceive,
        eFriendMailSend,
        eFriendLobby,
        eFriendIineHistory,

        eBattleTop,
        eBattleTable,
        eBattleUnitEdit,
        eBattleCardEnpower,
        eBattleCardSale,
        eBattleCardTable,
        eBattleFriendInvite,//多発戦の城主を選ぶ画面
        eBattleFriendTable, //一緒に戦うマルチのメンバー表示
        eBattleMemberTable,

        eQuestTop,
        eQuestBuildingShop,

        eOtherTop,
        eOtherProfile,
        eOtherGameSetting,

        eRankingTop,
        eRankingList,


        eFriendSearchList,
        eLordTop,       //総大将選択画面
        ePresentTop,
        eBattleHelperList,
        eBuildingStore,
        eSpecialityBuildingShop,
        eListMax,

        eWaitAdultCheck,
        eWaitBattleGetList,
        eWaitFriendGetList,
        eWaitFriendGetMailList,
        eWaitFriendGetLikeList,
        eWaitRankingGetList,
        eWaitRenewalRanking,
        eWaitFriendSearch,
        eErrorFriendSearch,
        eWaitFriendGetCanditates,
        eWaitBattleGetTurnInfo,
        eWaitFriendSearchBySpeciality,
        eWaitLoadAnim,
        eWaitChangeAnim,
        eMax,
    };

    /// <summary>
    /// Results handed to the window's owner through GetAnswerState; eNone means nothing is pending.
    /// Some are set directly in UpdateList. Others are first buffered in m_AnswerBuf by
    /// TransitionWithLoadAnim and published only once the fade-in has finished.
    /// </summary>
    public enum eAnswerState
    {
        eNone = 0,
        eBack,
        eBuildingAnswer,
        eBGAnswer,
        eEffectAnswer,
        eBuildingStore,
        eGacha,
        eBattle,
        eBattleTable,
        eUnitEdit,
        eUnitSelect,
        eCardEnpower,
        eCardTable,
        eCardSale,
        eLordSelect,
        eMailReceive,
        eMailSend,
        eVisitFriend,
        eVisitOtherTown,
        eSpecialityTable,
        eProfile,
        eGameSetting,
        eTitle,
        eCommanderDetail,
        eCPUBattle,
        eGPS,
        eSearchTable,
    };

    /// <summary>
    /// Which tab is in front. eMax is never passed to SetupTab; it is only the starting value of
    /// m_TabState, so the first SetupTab call always applies its sprites instead of taking the
    /// early return.
    /// </summary>
    public enum eTabState
    {
        eYellow = 0,
        ePink,
        eBlue,
        eMax	// 便宜上の設定。できれば不要としたいぐあい
    }
    /// <summary>
    /// Sprite depths for tabs. The selected tab is drawn at 20 and unselected ones at 9; in the
    /// three-tab row one unselected tab goes to 8, so the two back tabs always overlap in a fixed
    /// order.
    /// </summary>
    private const int    TAB_DEPTH_FRONT = 20;
    private const int    TAB_DEPTH_BACK = 9;
    /// <summary>
    /// Row count for a full ranking request. It is sent with offset 0 when the ranking list is
    /// first loaded and when the top of the ranking is asked for again from the list.
    /// </summary>
    private const int    END_RANKING_NO = 100;
    /// <summary>
    /// The yellow sprite marks whichever tab is in front; the other sprite is used for every tab
    /// behind it, whatever that tab's own colour name.
    /// </summary>
    private readonly string TAB_SPRITENAME_YELLOW = "UI_main_window_menu_tab02";
    private readonly string TAB_SPRITENAME_BLACK = "UI_main_window_menu_tab03";

    /// <summary>
    /// Title sprite per list screen, indexed by (int)m_State in SetupParamObject. It has one entry
    /// for each eState below eListMax: 41 entries, from eShopTop at 0 to eSpecialityBuildingShop at
    /// 40. A new list state needs a matching entry at the same position, or every later title
    /// shifts by one.
    /// </summary>
    private readonly string[] TITLE_SPRITENAME_ARRAY = {
        "UI_main_text_018",     //	shopTop
        "UI_main_text_002",     //	shopMeal
        "UI_main_text_025",     //	shopCommerce
        "UI_main_text_026",     //	shopDecorate
        "UI_main_text_036",     //	shopCastle
        "UI_main_text_027",     //	shopBG
        "UI_main_text_011",     //	shopSPItem
        "UI_main_text_028",     //	shopRyo
        "UI_main_text_003",     //	shopBuildingCooper
        "UI_main_text_003",     //	shopPlayerSearch
        "UI_main_text_003",     //	shopDeck

        "UI_main_text_003",     //	friendTop
        "UI_main_text_003",     //	friendTable
        "UI_main_text_003",     //	friendApplication
        "UI_main_text_003",     //	friendSearch
        "UI_main_text_003",     //	friendMailReceive
        "UI_main_text_003",     //	friendMailSend
        "UI_main_text_003",     //	friendLobby
        "UI_main_text_003",     //	friendIineHistory
        "UI_main_text_017",     //	battleTop
        "UI_main_text_019",     //	battleTable
        "UI_main_text_020",     //	battleUnitEdit
        "UI_main_text_021",     //	battleCardEnpower
        "UI_main_text_022",     //	battleCardSale
        "UI_main_text_010",     //	battleCardTable
        "UI_main_text_003",     //	battleFriendInvite
        "UI_main_text_017",     //	battleFriendTable
        "UI_main_text_017",     //	battleMemberTable

        "UI_main_text_004",     //	questTop
        "UI_main_text_018",     //	questBuildingShop

        "UI_main_text_005",     //	otherTop
        "UI_main_text_005",     //	otherProfile
        "UI_main_text_005",     //	otherGameSetting

        "UI_main_text_040",     //	rankingTop
        "UI_main_text_040",     //	rankingList

        "UI_main_text_003",     //	friendSearchList

        "UI_main_text_002",     //	lordTop
        "UI_main_text_034",		//	PresentTop
        "UI_main_text_017",     //	helperListTop
        "UI_main_text_047",     //	buildingStore
        "UI_main_text_018",     //speciality
    };
    /// <summary>
    /// Current state: a list screen while idle, or one of the wait states after eListMax while a
    /// fade, a server reply or an error dialog is pending.
    /// </summary>
    private CastleListManager.eState m_State;
    /// <summary>
    /// Destination of the change in progress. Server callbacks set up and activate the controller
    /// at this index. Error paths copy it into m_State so that OnClickBackButton gets a valid
    /// controller index.
    /// </summary>
    private CastleListManager.eState m_NextState = eState.eMax;
    /// <summary>
    /// Screen being left. The eWaitChangeAnim step deletes and hides its controller. After
    /// TransitionWithLoadAnim it is the state restored once the fade ends. The friend-search
    /// request and its callback read the search mode and inputs from the controller at this index.
    /// </summary>
    private CastleListManager.eState m_OldState = eState.eMax;
    /// <summary>
    /// Tab currently in front; SetupTab compares against it to skip redundant work.
    /// </summary>
    private CastleListManager.eTabState m_TabState = eTabState.eMax;

    /// <summary>
    /// Screens to return to. Forward moves push the current list state before changing, and
    /// OnClickBackButton pops it. The back button is shown only while the stack has entries. Setup
    /// replaces the stack when clearStack is true.
    /// </summary>
    private Stack<CastleListManager.eState>    m_StateStack;

    public    UISprite 	m_SpriteMainWindowBack;
    public    UISprite 	m_SpriteListBack;
    public    UISprite 	m_SpriteTitle;

    public GameObject	m_MenuObjectMain;

    public GameObject	m_TabObject;            //２つタブのときのタブ
    public UISprite 	m_SpriteTabYellow;
    public UISprite 	m_SpriteTabTextYellow;
    public UISprite 	m_SpriteTabPink;
    public UISprite 	m_SpriteTabTextPink;

    public GameObject	m_Tab3Object;           //3つタブのときのタブ
    public UISprite 	m_SpriteTab3Yellow;
    public UILabel      m_LabelTab3TextYellow;
    public UISprite 	m_SpriteTab3Pink;
    public UILabel      m_LabelTab3TextPink;
    public UISprite 	m_SpriteTab3Blue;
    public UILabel      m_LabelTab3TextBlue;

    /// <summary>
    /// One list controller per list state, indexed by (int)eState. Slots may be null: Setup and
    /// IsReturnTitleEnable skip null slots, but the rest of the code indexes a slot directly and
    /// expects it filled.
    /// </summary>
    public CastleMenuListController[]    m_ListControllerArray = new CastleMenuListController[(int)eState.eListMax];
    /// <summary>
    /// Building picked on a shop screen. The owner reads it through GetSelectedBuildingID after
    /// eBuildingAnswer, and it is also the key for the player search by building.
    /// </summary>
    private BuildingParam.eID m_SelectedBuildingID = BuildingParam.eID.eInvalid;
    private BGParam.eID m_SelectedBGID = BGParam.eID.eInvalid;
    private CastleEffectParam.eID m_SelectedEffectID = CastleEffectParam.eID.eInvalid;
    private RDHTypes.BuildingStorageData m_SelectedStrageData;		// 倉庫選択用
    public CastleEstateDispController m_ParamObjectShop;
    public CastleEstateDispController m_ParamObjectFriend;
    public CastleEstateDispController m_ParamObjectStore;			// 倉庫パラメータ

    public FriendSearchWindow m_FriendSerchWindow;
    public GameObject m_TouchBlocker;

    /// <summary>
    /// Pending result for the owner. GetAnswerState returns it once and resets it to eNone.
    /// </summary>
    private eAnswerState m_AnswerState = eAnswerState.eNone;
    /// <summary>
    /// Result held back by TransitionWithLoadAnim until the fade-in ends; then the eWaitLoadAnim
    /// step copies it into m_AnswerState.
    /// </summary>
    private eAnswerState m_AnswerBuf = eAnswerState.eNone;

    /// <summary>
    /// Scratch list filled by the friend, candidate and search callbacks and handed to a list
    /// controller as an array. It is cleared before each fetch that appends to it.
    /// </summary>
    private List<RDHTypes.Friendship> m_FriendList = new List<RDHTypes.Friendship>();
    /// <summary>
    /// Recently used battle helpers with their use times. AddBattleHelperList caps it at 32
    /// entries, and IsUsableHelper rejects anyone listed with a use less than an hour old.
    /// </summary>
    private List<BattleHelperData> m_BattleHelperList = new List<BattleHelperData>();
    /// <summary>
    /// Candidates from the last CallbackFriendGetCanditate. They are kept so CallbackFriendGetList
    /// can fall back to them when no friend passes the helper filter.
    /// </summary>
    private RDHTypes.Friendship[] m_Candidates;

    public UIButton m_BackButton;
    public UIButton m_CloseButton;


    /// <summary>
    /// One helper use: who was used (userID) and when (useTime), the two values IsUsableHelper
    /// compares.
    /// </summary>
    public struct BattleHelperData
    {
        public int userID;
        public DateTime useTime;
    };

    /// <summary>
    /// Starts the window on the given screen with a fresh navigation stack.
    /// </summary>
    public void Setup(eState state)
    {
        this.Setup(state, true);
    }
    /// <summary>
    /// Resets navigation so that state is current. Every non-null controller receives this same
    /// state in its Setup call, not the state of its own slot. With clearStack false, the existing
    /// stack and back button are kept, so back still returns through earlier screens. m_NextState
    /// and m_OldState return to eMax, meaning no change is in progress.
    /// </summary>
    public void Setup(eState state, bool clearStack)
    {
        m_NextState = eState.eMax;
        m_OldState = eState.eMax;
        if (clearStack)
        {
            m_StateStack = new Stack<CastleListManager.eState>();
            m_BackButton.gameObject.SetActive(false);
        }
        // m_State is set before SetupParamObject, which picks the title and panels from it. state
        // must be below eListMax, because the title array has no entries for wait states.
        m_State = state;

        for (int i = 0; i < m_ListControllerArray.Length; i++)
        {
            if (m_ListControllerArray[i] == null)
            {
                continue;
            }

            m_ListControllerArray[i].Setup(state);
        }
        // Hides the touch blocker that BeforeOpen and BeforeClose switch on, so a window set up
        // again accepts touches.
        m_TouchBlocker.SetActive(false);
        m_SelectedBuildingID = BuildingParam.eID.eInvalid;
        SetupParamObject();
        SetupOtherObject();
    }

    /// <summary>
    /// Sets the title sprite, the close button, the tab rows and the visible parameter panel for
    /// m_State. It is called after every arrival on a list screen, and m_State must already be a
    /// list state when it runs. Every branch calls SetupTab(eYellow), so a screen opens with the
    /// first tab in front; that call does nothing when yellow is already in front.
    /// </summary>
    private void	SetupParamObject()
    {
        m_SpriteTitle.spriteName = TITLE_SPRITENAME_ARRAY[(int)m_State];

        // The battle helper list is the only screen without a close button; it is left through the
        // back path or its own answers.
        if (m_State == eState.eBattleHelperList)
        {
            m_CloseButton.gameObject.SetActive(false);
        }
        else
        {
            m_CloseButton.gameObject.SetActive(true);
        }

        switch (m_State)
        {
            // Quest top is the only screen that shows the three-tab row; all three parameter
            // panels are hidden.
            case eState.eQuestTop:
                m_ParamObjectShop.gameObject.SetActive(false);
                m_ParamObjectFriend.gameObject.SetActive(false);
                m_ParamObjectStore.gameObject.SetActive(false);
                m_TabObject.SetActive(false);
                m_Tab3Object.SetActive(true);
                SetupTab(eTabState.eYellow);
                break;

            // Friend top refreshes the friend panel with Setup but keeps it hidden, unlike the
            // friend list screens below, which show it.
            case eState.eFriendTop:
                SetupTab(eTabState.eYellow);
                m_TabObject.SetActive(false);
                m_Tab3Object.SetActive(false);
                m_ParamObjectShop.gameObject.SetActive(false);
                m_ParamObjectFriend.gameObject.SetActive(false);
                m_ParamObjectFriend.Setup();
                m_ParamObjectStore.gameObject.SetActive(false);
                break;

            // Player and friend list screens, including the battle member screens, show and
            // refresh the friend panel.
            case eState.eShopBuildingCooper:
            case eState.eShopPlayerSearch:
            case eState.eFriendTable:
            case eState.eFriendApplication:
            case eState.eFriendSearch:
            case eState.eFriendMailReceive:
            case eState.eFriendMailSend:
            case eState.eFriendIineHistory:
            case eState.eBattleFriendInvite:
            case eState.eBattleFriendTable:
            case eState.eBattleMemberTable:
                SetupTab(eTabState.eYellow);
                m_TabObject.SetActive(false);
                m_Tab3Object.SetActive(false);
                m_ParamObjectStore.gameObject.SetActive(false);
                m_ParamObjectShop.gameObject.SetActive(false);
                m_ParamObjectFriend.gameObject.SetActive(true);
                m_ParamObjectFriend.Setup();
                break;

            // These screens show no parameter panel and no tab row.
            case eState.eOtherTop:
            case eState.eRankingTop:
            case eState.eRankingList:
            case eState.eFriendSearchList:
            case eState.eLordTop:
            case eState.eBattleHelperList:
                SetupTab(eTabState.eYellow);
                m_TabObject.SetActive(false);
                m_Tab3Object.SetActive(false);
                m_ParamObjectStore.gameObject.SetActive(false);
                m_ParamObjectShop.gameObject.SetActive(false);
                m_ParamObjectFriend.gameObject.SetActive(false);
                break;

            // The storage screen shows and refreshes its own storage panel.
            case eState.eBuildingStore:
                SetupTab(eTabState.eYellow);
                m_TabObject.SetActive(false);
                m_Tab3Object.SetActive(false);
                m_ParamObjectStore.gameObject.SetActive(true);
                m_ParamObjectShop.gameObject.SetActive(false);
                m_ParamObjectFriend.gameObject.SetActive(false);
                m_ParamObjectStore.Setup();
                break;

            // Every list state not named above falls here, including the shop screens and the
            // other battle screens. They show and refresh the shop panel.
            default:
                SetupTab(eTabState.eYellow);
                m_TabObject.SetActive(false);
                m_Tab3Object.SetActive(false);
                m_ParamObjectShop.gameObject.SetActive(true);
                m_ParamObjectShop.Setup();
                m_ParamObjectFriend.gameObject.SetActive(false);
                m_ParamObjectStore.gameObject.SetActive(false);
                break;
        }
    }


    /// <summary>
    /// Puts one tab in front by raising its depth and giving it the yellow sprite; the others get
    /// the back sprite and lower depths. The yellow and pink cases update both the two-tab and
    /// three-tab rows, whether or not they are visible. The blue case touches only the three-tab
    /// row, because the two-tab row has no blue tab.
    /// </summary>
    private void SetupTab(CastleListManager.eTabState state)
    {
        if (m_TabState == state) return;

        m_TabState = state;
        switch (state)
        {
            case eTabState.eYellow:
                m_SpriteTabYellow.depth = TAB_DEPTH_FRONT;
                m_SpriteTabYellow.spriteName = TAB_SPRITENAME_YELLOW;
                m_SpriteTabTextYellow.spriteName = "UI_main_text_714";
                m_SpriteTabPink.depth = TAB_DEPTH_BACK;
                m_SpriteTabPink.spriteName = TAB_SPRITENAME_BLACK;
                m_SpriteTabTextPink.spriteName = "UI_main_text_715";

                // The three-tab row's label texts are written only in this case. The pink and blue
                // cases change only colours and rely on these texts. This case runs on the first
                // SetupParamObject call because m_TabState starts at eMax.
                m_SpriteTab3Yellow.depth = TAB_DEPTH_FRONT;
                m_SpriteTab3Yellow.spriteName = TAB_SPRITENAME_YELLOW;
                m_LabelTab3TextYellow.color = CastleMainManager.SELECTED_TABTEXT_COLOR;
                m_LabelTab3TextYellow.text = GameMessage.Get(GameMessage.eID.MissionTabFromGG);
                m_SpriteTab3Pink.depth = TAB_DEPTH_BACK;
                m_SpriteTab3Pink.spriteName = TAB_SPRITENAME_BLACK;
                m_LabelTab3TextPink.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
                m_LabelTab3TextPink.text = GameMessage.Get(GameMessage.eID.MissionTabSpecial);
                // Blue sits one below pink, so the two back tabs overlap in a fixed order while
                // yellow is in front.
                m_SpriteTab3Blue.depth = TAB_DEPTH_BACK - 1;
                m_SpriteTab3Blue.spriteName = TAB_SPRITENAME_BLACK;
                m_LabelTab3TextBlue.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
                m_LabelTab3TextBlue.text = GameMessage.Get(GameMessage.eID.MissionTabCleared);
                break;

            // Pink in front: the two-tab row switches to its alternate text sprites, and in the
            // three-tab row yellow and blue drop behind.
            case eTabState.ePink:
                m_SpriteTabPink.depth = TAB_DEPTH_FRONT;
                m_SpriteTabPink.spriteName = TAB_SPRITENAME_YELLOW;
                m_SpriteTabTextPink.spriteName = "UI_main_text_714a";
                m_SpriteTabYellow.depth = TAB_DEPTH_BACK;
                m_SpriteTabYellow.spriteName = TAB_SPRITENAME_BLACK;
                m_SpriteTabTextYellow.spriteName = "UI_main_text_715a";

                m_SpriteTab3Pink.depth = TAB_DEPTH_FRONT;
                m_SpriteTab3Pink.spriteName = TAB_SPRITENAME_YELLOW;
                m_LabelTab3TextYellow.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
                m_SpriteTab3Yellow.depth = TAB_DEPTH_BACK;
                m_SpriteTab3Yellow.spriteName = TAB_SPRITENAME_BLACK;
                m_LabelTab3TextPink.color = CastleMainManager.SELECTED_TABTEXT_COLOR;
                m_SpriteTab3Blue.depth = TAB_DEPTH_BACK - 1;
                m_SpriteTab3Blue.spriteName = TAB_SPRITENAME_BLACK;
                m_LabelTab3TextBlue.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
                break;

            // Blue in front: pink drops to 8, one below yellow, which reverses the back-tab order
            // used when yellow is in front.
            case eTabState.eBlue:
                m_SpriteTab3Blue.depth = TAB_DEPTH_FRONT;
                m_SpriteTab3Blue.spriteName = TAB_SPRITENAME_YELLOW;
                m_LabelTab3TextYellow.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
                m_SpriteTab3Yellow.depth = TAB_DEPTH_BACK;
                m_SpriteTab3Yellow.spriteName = TAB_SPRITENAME_BLACK;
                m_LabelTab3TextPink.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
                m_SpriteTab3Pink.depth = TAB_DEPTH_BACK - 1;
                m_SpriteTab3Pink.spriteName = TAB_SPRITENAME_BLACK;
                m_LabelTab3TextBlue.color = CastleMainManager.SELECTED_TABTEXT_COLOR;
                break;
        }
    }

    /// <summary>
    /// Called at the end of every Setup, so the main menu object is shown again after any reset.
    /// </summary>
    private void	SetupOtherObject()
    {
        m_MenuObjectMain.SetActive(true);
    }


    /// <summary>
    /// Per-frame step of the state machine. On a list state it runs the active controller's
    /// UpdateMain and reads its answer; on a wait state, answer stays -1. The answer's meaning
    /// depends on the screen: a building or BG ID on the shop screens, a small code on most others,
    /// or the controller's own answer enum cast from the int. Wait states are left either here,
    /// when a fade or error dialog ends, or by the server callbacks.
    /// </summary>
    public void		UpdateList()
    {
        int answer = -1;

        if ((int)m_State >= 0 && (int)m_State < (int)eState.eListMax)
        {
            m_ListControllerArray[(int)m_State].UpdateMain();
            answer = m_ListControllerArray[(int)m_State].GetAnswer();
        }

        switch (m_State)
        {
            case eState.eShopTop:
                {
                    // eMax means no move. eUpdateParam only refreshes the shop panel and keeps
                    // this screen.
                    eState nextState = eState.eMax;
                    switch ((ShopAndBattleTopListController.eAnswerState)answer)
                    {
                        case ShopAndBattleTopListController.eAnswerState.eShopMeal:
                            nextState = eState.eShopMeal;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eShopCommerce:
                            nextState = eState.eShopCommerce;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eShopDecorate:
                            nextState = eState.eShopDecorate;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eShopCastle:
                            nextState = eState.eShopCastle;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eShopBG:
                            nextState = eState.eShopBG;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eShopRyo:
                            nextState = eState.eShopRyo;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eShopAddDeck:
                            nextState = eState.eShopDeck;
                            break;
                        case ShopAndBattleTopListController.eAnswerState.eUpdateParam:
                            m_ParamObjectShop.UpdateDisp();
                            break;
                    }

                    // The current screen is pushed before the change, so back returns here.
                    if (nextState != eState.eMax)
                    {
                        m_StateStack.Push(m_State);
                        ChangeStateWithLoadAnim(nextState);
                    }
                    break;
                }
            case eState.eShopMeal:
            case eState.eShopCommerce:
            case eState.eShopDecorate:
            case eState.eShopCastle:
            case eState.eQuestBuildingShop:
            case eState.eSpecialityBuildingShop:
                // answer is a building ID here; a negative value means nothing was picked this
                // frame.
                if (answer >= 0)
                {
                    // A building that is not yet opened leads to the player search for it instead
                    // of a purchase. Its ID is stored because the eWaitChangeAnim step passes
                    // m_SelectedBuildingID to KickSearchBySpeciality.
                    if (!UserDataManager.Instance.GetBuildingLockManager().IsOpend((BuildingParam.eID)answer))
                    {
                        m_SelectedBuildingID = (BuildingParam.eID)answer;
                        m_StateStack.Push(m_State);
                        ChangeStateWithLoadAnim(eState.eShopPlayerSearch);
                    }
                    else if (((ShopBuildingListControler)m_ListControllerArray[(int)m_State]).IsCooper())
                    {
                        // Cooper purchases go through the friend picker first. m_OldState stays
                        // this shop screen, so answer 4 on the Cooper screen can read the chosen
                        // building back from this shop's controller.
                        m_OldState = m_State;
                        m_StateStack.Push(m_State);
                        ChangeStateWithLoadAnim(eState.eShopBuildingCooper);
                    }
                    else
                    {
                        // An opened building without Cooper goes straight to the owner as a
                        // building answer.
                        m_SelectedBuildingID = (BuildingParam.eID)answer;
                        m_AnswerState = eAnswerState.eBuildingAnswer;
                    }
                }
                break;

            case eState.eBuildingStore:
                if (answer == 0)	// 建物変更
                {
                    // The storage entry is read from the controller now and held for
                    // GetSelectedBuildingStorageData before the owner sees eBuildingStore.
                    m_SelectedStrageData = ((BuildingStoreListControler)m_ListControllerArray[(int)eState.eBuildingStore]).GetSelectedStorageData();
                    m_AnswerState = eAnswerState.eBuildingStore;
                }
                else if (answer == 1)	// 炉入れ
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eShopRyo);
                }
                else if (answer == 2)	// 内容物変更
                {
                    m_ParamObjectStore.UpdateDisp();
                }
                break;

            case eState.eShopBG:
                if (answer >= 0)
                {
                    // One list serves both backgrounds and effects. IsEffect decides whether
                    // answer is an effect ID or a BG ID, and only the matching selection field is
                    // updated.
                    if (((ShopBuildingListControler)m_ListControllerArray[(int)eState.eShopBG]).IsEffect())
                    {
                        m_SelectedEffectID = (CastleEffectParam.eID)answer;
                        m_AnswerState = eAnswerState.eEffectAnswer;
                    }
                    else
                    {
                        m_SelectedBGID = (BGParam.eID)answer;
                        m_AnswerState = eAnswerState.eBGAnswer;
                    }
                }
                break;

            case eState.eShopRyo:
                // 1 refreshes the shop panel and stays here; 2 goes back and leaves UpdateList at
                // once.
                if (answer == +1)
                {
                    m_ParamObjectShop.UpdateDisp();
                }
                else if (answer == +2)
                {
                    OnClickBackButton();
                    return;
                }
                break;

            case eState.eShopBuildingCooper:
                // 4 takes the building ID from the shop screen remembered in m_OldState, not from
                // this screen, and publishes it as a building answer. 3 publishes a commander
                // detail request; the friend itself is later read through GetCooperateFriend.
                if (answer == +4)
                {
                    m_SelectedBuildingID = (BuildingParam.eID)(int)((ShopBuildingListControler)m_ListControllerArray[(int)m_OldState]).GetAnswer();
                    m_AnswerState = eAnswerState.eBuildingAnswer;
                }
                else if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                break;

            case eState.eBattleTop:
                // Every battle top answer goes through TransitionWithLoadAnim, so the owner sees
                // it only after the fade-in ends and m_State is back on battle top.
                switch ((ShopAndBattleTopListController.eAnswerState)answer)
                {
                    case ShopAndBattleTopListController.eAnswerState.eBattleTable:
                        TransitionWithLoadAnim(eAnswerState.eBattleTable);
                        break;
                    case ShopAndBattleTopListController.eAnswerState.eBattleUnitEdit:
                        TransitionWithLoadAnim(eAnswerState.eUnitEdit);
                        break;
                    case ShopAndBattleTopListController.eAnswerState.eBattleCardEnpower:
                        TransitionWithLoadAnim(eAnswerState.eCardEnpower);
                        break;
                    case ShopAndBattleTopListController.eAnswerState.eBattleCardTable:
                        TransitionWithLoadAnim(eAnswerState.eCardTable);
                        break;
                    case ShopAndBattleTopListController.eAnswerState.eBattleCardSale:
                        TransitionWithLoadAnim(eAnswerState.eCardSale);
                        break;
                    case ShopAndBattleTopListController.eAnswerState.eShopGacha:
                        TransitionWithLoadAnim(eAnswerState.eGacha);
                        break;
                }
                break;

            case eState.eBattleTable:
                break;

            // 2 and 3 are published at once, with no fade; 8 goes back.
            case eState.eBattleFriendInvite:
                if (answer == +2)
                {
                    m_AnswerState = eAnswerState.eMailSend;
                }
                else if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;

            // Here 3 starts the battle rather than a commander detail, and 6 opens unit edit after
            // a fade.
            case eState.eBattleFriendTable:
                if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eBattle;
                }
                else if (answer == +6)
                {
                    TransitionWithLoadAnim(eAnswerState.eUnitEdit);
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;
            // 9 starts a CPU battle; 6 and 8 behave as on the battle friend table.
            case eState.eBattleHelperList:
                if (answer == 9)
                {
                    m_AnswerState = eAnswerState.eCPUBattle;
                }
                else if (answer == +6)
                {
                    TransitionWithLoadAnim(eAnswerState.eUnitEdit);
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;

            // Codes: 1 building shop, 2 battle table, 3 GPS, 4 friend search list, 5 friend table,
            // 6 search table, 7 other top. Screens inside this window are pushed, so back returns
            // here. 2 and 6 reach the owner after a fade, and 3 is published at once.
            case eState.eQuestTop:
                if (answer == +1)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eQuestBuildingShop);
                }
                else if ( answer == +6 )
                {
                    TransitionWithLoadAnim( eAnswerState.eSearchTable );
                }
                else if (answer == +2)
                {
                    TransitionWithLoadAnim(eAnswerState.eBattleTable);
                }
                else if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eGPS;
                }
                else if (answer == +5)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eFriendTable);
                }
                else if (answer == +4)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eFriendSearchList);
                }
                else if (answer == +7)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eOtherTop);
                }
                break;

            // Maps the controller's answer to a list screen. eVisitFriend is published to the
            // owner instead and causes no move.
            case eState.eFriendTop:
                {
                    eState nextState = eState.eMax;
                    switch ((FriendTopMenuListController.eAnswerState)answer)
                    {
                        case FriendTopMenuListController.eAnswerState.eList:
                            nextState = eState.eFriendTable;
                            break;
                        case FriendTopMenuListController.eAnswerState.eApplication:
                            nextState = eState.eFriendApplication;
                            break;
                        case FriendTopMenuListController.eAnswerState.eSearch:
                            nextState = eState.eFriendSearchList;
                            break;
                        case FriendTopMenuListController.eAnswerState.eMailReceive:
                            nextState = eState.eFriendMailReceive;
                            break;
                        case FriendTopMenuListController.eAnswerState.eMailSend:
                            nextState = eState.eFriendMailSend;
                            break;
                        case FriendTopMenuListController.eAnswerState.eIineHistory:
                            nextState = eState.eFriendIineHistory;
                            break;
                        case FriendTopMenuListController.eAnswerState.eVisitFriend:
                            m_AnswerState = eAnswerState.eVisitFriend;
                            break;
                    }

                    if (nextState != eState.eMax)
                    {
                        m_StateStack.Push(m_State);
                        ChangeStateWithLoadAnim(nextState);
                    }
                    break;
                }

            // 2 sends mail after a fade; 3 and 5 are published at once; 7 opens the Ryo shop with
            // this screen pushed; 8 goes back.
            case eState.eShopPlayerSearch:
            case eState.eFriendTable:
                if (answer == +2)
                {
                    TransitionWithLoadAnim(eAnswerState.eMailSend);
                }
                else if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +5)
                {
                    m_AnswerState = eAnswerState.eVisitFriend;
                }
                else if (answer == +7)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eShopRyo);
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;

            // Same codes as the friend table except 2; mail send is not offered here.
            case eState.eFriendApplication:
                if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +7)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eShopRyo);
                }
                else if (answer == +5)
                {
                    m_AnswerState = eAnswerState.eVisitFriend;
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;
            // Same handling as the application screen: commander detail, Ryo shop, visit and back.
            case eState.eFriendSearch:
                if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +7)
                {
                    m_StateStack.Push(m_State);
                    ChangeStateWithLoadAnim(eState.eShopRyo);
                }
                else if (answer == +5)
                {
                    m_AnswerState = eAnswerState.eVisitFriend;
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;

            // All three search modes open the same result screen. The search to run is read from
            // this controller's selectAnswerState in the eWaitChangeAnim step, after this screen
            // has been left.
            case eState.eFriendSearchList:
                switch ((FriendSearchListController.eAnswerState)answer)
                {
                    case FriendSearchListController.eAnswerState.eRecommend:
                    case FriendSearchListController.eAnswerState.ePref:
                    case FriendSearchListController.eAnswerState.eID:
                        m_StateStack.Push(m_State);
                        ChangeStateWithLoadAnim(eState.eFriendSearch);
                        break;
                }
                break;
            // 1 opens a received mail after a fade; 3, 5 and 8 work as on the friend table.
            case eState.eFriendMailReceive:
                if (answer == +1)
                {
                    TransitionWithLoadAnim(eAnswerState.eMailReceive);
                }
                else if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +5)
                {
                    m_AnswerState = eAnswerState.eVisitFriend;
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;
            // 2 sends mail after a fade; no visit code is handled on this screen.
            case eState.eFriendMailSend:
                if (answer == +2)
                {
                    TransitionWithLoadAnim(eAnswerState.eMailSend);
                }
                else if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;

            case eState.eFriendIineHistory:
                if (answer == +3)
                {
                    m_AnswerState = eAnswerState.eCommanderDetail;
                }
                else if (answer == +5)
                {
                    m_AnswerState = eAnswerState.eVisitFriend;
                }
                else if (answer == +8)  //戻るボタンが押されから戻るアニメが完了すると当画面に戻ってくる
                {
                    OnClickBackButton();
                }
                break;
            // Every category opens the same ranking list. The category is read again from this
            // controller's selectAnswerState when data is requested and when the reply arrives, so
            // this controller must keep its selection while the list is shown.
            case eState.eRankingTop:
                switch ((RankingTopMenuListController.eAnswerState)answer)
                {
                    case RankingTopMenuListController.eAnswerState.eIine:
                    case RankingTopMenuListController.eAnswerState.eVisitor:
                    case RankingTopMenuListController.eAnswerState.eDistance:
                    case RankingTopMenuListController.eAnswerState.eGetSpeciality:
                    case RankingTopMenuListController.eAnswerState.eKills:
                    case RankingTopMenuListController.eAnswerState.eActivePoint:
                        m_StateStack.Push(m_State);
                        ChangeStateWithLoadAnim(eState.eRankingList);
                        break;
                }
                break;
            case eState.eRankingList:
                switch ((RankingTableListController.eAnswer)answer)
                {
                    case RankingTableListController.eAnswer.eGetTopRanking:			// TOP100取得
                    case RankingTableListController.eAnswer.eGetOwnRanking:			// 自分のランキング取得
                        {
                            // Re-fetch in place without a screen change. The top request asks for
                            // END_RANKING_NO rows from offset 0. The own request asks for 5 rows
                            // starting two places above the player's rank. With ownRank 10, the
                            // offset is 10 - 1 - 2 = 7, which as a zero-based offset gives ranks 8
                            // to 12. With ownRank 2, the offset -1 is clamped to 0 and ranks 1 to
                            // 5 come back.
                            int offset = 0;
                            int num = CastleListManager.END_RANKING_NO;

                            if ((RankingTableListController.eAnswer)answer == RankingTableListController.eAnswer.eGetOwnRanking)
                            {
                                var own = ((RankingTableListController)m_ListControllerArray[(int)eState.eRankingList]).ownRank;

                                offset = own - 1 - 2;
                                if (offset < 0) offset = 0;
                                num = 5;
                            }
                            RankingTopMenuListController.eAnswerState category = ((RankingTopMenuListController)m_ListControllerArray[(int)eState.eRankingTop]).selectAnswerState;
                            switch (category) {
                                case RankingTopMenuListController.eAnswerState.eIine:
                                    KickLikeRankingGetList(offset, num);
                                    break;
                                case RankingTopMenuListController.eAnswerState.eVisitor:
                                    KickVisitorRankingGetList(offset, num);
                                    break;
                                case RankingTopMenuListController.eAnswerState.eDistance:
                                    KickMovementRankingGetList(offset, num);
                                    break;
                                case RankingTopMenuListController.eAnswerState.eGetSpeciality:
                                    KickSpecialityRankingGetList(offset, num);
                                    break;
                                case RankingTopMenuListController.eAnswerState.eKills:
                                    kickKillsRankingGetList(offset, num);
                                    break;
                                case RankingTopMenuListController.eAnswerState.eActivePoint:
                                    kickActivePointRankingGetList(offset, num);
                                    break;
                            }
                            // eWaitRenewalRanking, unlike eWaitRankingGetList, tells
                            // CallBackRankingGetList to refresh this list in place instead of
                            // finishing a screen change.
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitRenewalRanking;
                            break;
                        }
                    case RankingTableListController.eAnswer.eVisit:						// リストから城を見に行く
                        m_AnswerState = eAnswerState.eVisitOtherTown;
                        break;
                    case RankingTableListController.eAnswer.eCommanderDetail:			// 指揮官詳細確認
                        m_AnswerState = eAnswerState.eCommanderDetail;
                        break;
                    case RankingTableListController.eAnswer.eBack:						// 戻る
                        OnClickBackButton();
                        break;
                }
                break;

            case eState.eOtherTop:
                switch ((OtherTopListController.eAnswerState)answer)
                {
                    case OtherTopListController.eAnswerState.eProfile:
                        TransitionWithLoadAnim(eAnswerState.eProfile);
                        break;
                    case OtherTopListController.eAnswerState.eGameSetting:
                        TransitionWithLoadAnim(eAnswerState.eGameSetting);
                        break;
                    case OtherTopListController.eAnswerState.eTitle:
                        TransitionWithLoadAnim(eAnswerState.eTitle);
                        break;
                }
                break;

            case eState.eOtherProfile:
                break;

            case eState.eWaitFriendGetList:
                break;

            case eState.eWaitFriendGetMailList:
                break;

            case eState.eWaitFriendGetLikeList:
                break;

            case eState.eWaitRankingGetList:
                break;
            case eState.eWaitRenewalRanking:
                break;
            case eState.eWaitFriendSearch:
                break;
            case eState.eErrorFriendSearch:
                // Shared error state for failed searches and a failed first ranking load. Once the
                // dialog's button is pressed, the dialog closes and m_State becomes the screen the
                // request was for. A normal back press then pops to the screen pushed before it.
                if (ErrorWindow.Instance.IsPushButton())
                {
                    ErrorWindow.Instance.Close();
                    this.m_State = this.m_NextState;
                    OnClickBackButton();
                }
                break;

            case eState.eWaitFriendGetCanditates:
                break;
            case eState.eWaitBattleGetTurnInfo:
                break;

            // Parked here by TransitionWithLoadAnim. After the fade-in, the buffered answer is
            // published and the list screen that was showing becomes current again, with no
            // controller rebuilt.
            case eState.eWaitLoadAnim:
                if (LoadAnimManager.Instance.IsEndFadeIn())
                {
                    m_AnswerState = m_AnswerBuf;
                    m_State = m_OldState;
                }
                break;

            // Finishes ChangeStateWithLoadAnim once the fade-in has ended. The old screen's
            // controller is deleted and hidden, and the back button is matched to the stack. Then
            // the next screen is either set up at once or a server request starts, and the
            // request's callback sets the screen up.
            case eState.eWaitChangeAnim:
                if (LoadAnimManager.Instance.IsEndFadeIn())
                {
                    //前回のデータを削除
                    m_ListControllerArray[(int)m_OldState].Delete();
                    m_ListControllerArray[(int)m_OldState].gameObject.SetActive(false);

                    // True when the button's visibility disagrees with the stack: an empty stack
                    // with the button shown, or a non-empty stack with it hidden. Only then is it
                    // switched, so that it is shown exactly when the stack has entries.
                    if ((m_StateStack.Count == 0) == m_BackButton.gameObject.activeSelf)
                    {
                        m_BackButton.gameObject.SetActive(m_StateStack.Count == 0 ? false : true);
                    }


                    switch (m_NextState)
                    {
                        case eState.eFriendTable:
                        case eState.eFriendApplication:
                        case eState.eBattleFriendInvite:
                            // These screens need the friend list first. m_FriendList is cleared
                            // here because CallbackFriendGetList only appends to it.
                            m_FriendList.Clear();
                            KickFriendGetList();
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitFriendGetList;
                            break;

                        case eState.eFriendSearchList:
                            // The search-mode screen needs no server data and is shown at once.
                            m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                            m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                            m_State = m_NextState;
                            SetupParamObject();
                            break;

                        case eState.eFriendSearch:
                            {
                                // The mode comes from the controller being left, the search list.
                                // KickFriendSearch and CallBackFriendSearch read it again through
                                // m_OldState, so m_OldState must not change until the reply
                                // arrives.
                                FriendSearchListController.eAnswerState _state = (m_ListControllerArray[(int)m_OldState] as FriendSearchListController).selectAnswerState;
                                KickFriendSearch(_state);
                                LoadingIndicater.Instance.Activate(true);
                                m_State = eState.eWaitFriendSearch;
                                break;
                            }

                        case eState.eFriendMailReceive:
                            KickFriendGetMailList();
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitFriendGetMailList;
                            break;

                        case eState.eFriendIineHistory:
                            KickFriendGetLikeList();
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitFriendGetLikeList;
                            break;

                        case eState.eRankingList:
                            {
                                // First load of the chosen category: END_RANKING_NO rows from
                                // offset 0. CallBackRankingGetList finishes the change because
                                // m_State is eWaitRankingGetList.
                                RankingTopMenuListController.eAnswerState _state = (m_ListControllerArray[(int)eState.eRankingTop] as RankingTopMenuListController).selectAnswerState;
                                switch (_state)
                                {
                                    case RankingTopMenuListController.eAnswerState.eIine:
                                        KickLikeRankingGetList(0, CastleListManager.END_RANKING_NO);
                                        break;
                                    case RankingTopMenuListController.eAnswerState.eVisitor:
                                        KickVisitorRankingGetList(0, CastleListManager.END_RANKING_NO);
                                        break;
                                    case RankingTopMenuListController.eAnswerState.eDistance:
                                        KickMovementRankingGetList(0, CastleListManager.END_RANKING_NO);
                                        break;
                                    case RankingTopMenuListController.eAnswerState.eGetSpeciality:
                                        KickSpecialityRankingGetList(0, CastleListManager.END_RANKING_NO);
                                        break;
                                    case RankingTopMenuListController.eAnswerState.eKills:
                                        kickKillsRankingGetList(0, CastleListManager.END_RANKING_NO);
                                        break;
                                    case RankingTopMenuListController.eAnswerState.eActivePoint:
                                        kickActivePointRankingGetList(0, CastleListManager.END_RANKING_NO);
                                        break;
                                }
                                LoadingIndicater.Instance.Activate(true);
                                m_State = eState.eWaitRankingGetList;
                                break;
                            }

                        // Both screens pick from friends and candidates. Outside the tutorial,
                        // candidates are fetched first and CallbackFriendGetCanditate chains the
                        // friend list request, so both replies land in m_FriendList before the
                        // screen is set up.
                        case eState.eShopBuildingCooper:
                        case eState.eBattleHelperList:
                            m_FriendList.Clear();
                            if (m_NextState == eState.eBattleHelperList && TutorialMainManager.Instance != null)
                            {
                                //チュートリアルの時はフレンド一覧をAPIで取らない
                                RDHTypes.Friendship[] friends = new RDHTypes.Friendship[1];
                                // One fixed record is built and given to the eFriendTable slot's
                                // controller. The helper list is then set up and shown with no
                                // server request.
                                friends[0] = new RDHTypes.Friendship();
                                friends[0].commanderId = 72000;
                                friends[0].commanderLevel = 1;
                                friends[0].gender = 1;
                                friends[0].lastLoginAt = DateTime.Now.AddMinutes(-1);
                                friends[0].level = 1;
                                friends[0].name = "しろくろ";
                                friends[0].playerId = 10;
                                friends[0].state = 4;
                                friends[0].deck_ids = (new int[] { 72000, 0, 0, 0, 0, 0 });
                                friends[0].deck_levels = (new int[] { 10, 0, 0, 0, 0, 0 });
                                friends[0].deck_break_counts = new int[6];
                                friends[0].deck_name = string.Empty;
                                ((FriendTableListController)m_ListControllerArray[(int)eState.eFriendTable]).SetFriendDataArray(friends);
                                m_ListControllerArray[(int)eState.eBattleHelperList].Setup(eState.eBattleHelperList);
                                m_ListControllerArray[(int)eState.eBattleHelperList].gameObject.SetActive(true);
                                m_State = eState.eBattleHelperList;
                                SetupParamObject();
                            }
                            else
                            {
                                KickFriendGetCanditate();
                                LoadingIndicater.Instance.Activate(true);
                                m_State = eState.eWaitFriendGetCanditates;
                            }
                            break;

                        // Returning to battle top from a battle member screen reuses its
                        // controller without Setup and publishes eBattleTable. Returning from the
                        // helper list does the same but publishes eUnitSelect. From anywhere else,
                        // battle top is rebuilt with Setup.
                        case eState.eBattleTop:
                            if (m_OldState == eState.eBattleFriendInvite || m_OldState == eState.eBattleFriendTable || m_OldState == eState.eBattleMemberTable)
                            {
                                m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                                m_AnswerState = CastleListManager.eAnswerState.eBattleTable;
                                m_State = m_NextState;
                                SetupParamObject();
                            }
                            else if (m_OldState == CastleListManager.eState.eBattleHelperList)
                            {
                                m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                                m_AnswerState = CastleListManager.eAnswerState.eUnitSelect;
                                m_State = m_NextState;
                                SetupParamObject();
                            }
                            else
                            {
                                m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                                m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                                m_State = m_NextState;
                                SetupParamObject();
                            }
                            break;
                        // Quest top is shown without Setup, so its controller keeps its earlier
                        // contents, and eUnitSelect is published to the owner.
                        case eState.eQuestTop:
                            m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                            m_AnswerState = CastleListManager.eAnswerState.eUnitSelect;
                            m_State = m_NextState;
                            SetupParamObject();
                            break;

                        // Both member screens fetch field units for
                        // BattleEntryInfo.m_ReferenceFieldID before being shown.
                        case eState.eBattleFriendTable:
                        case eState.eBattleMemberTable:
                            KickBattleGetTurnInfo();
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitBattleGetTurnInfo;
                            break;

                        // Uses the building stored when an unopened building was picked on a shop
                        // screen.
                        case eState.eShopPlayerSearch:
                            KickSearchBySpeciality(m_SelectedBuildingID);
                            LoadingIndicater.Instance.Activate(true);
                            m_State = eState.eWaitFriendSearchBySpeciality;
                            break;
						// After the normal setup, the ticker text comes from a chain of lookups.
						// The speciality ID from ShopBuildingListControler gives the speciality
						// element, its m_BuildingID gives the building element, and that element's
						// m_Item is shown.
						case eState.eSpecialityBuildingShop:
                            m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                            m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                            m_State = m_NextState;
                            SetupParamObject();
                            SpecialityParam.Element _speciality_element = SpecialityParam.Get(global::ShopBuildingListControler.GetSpecialityID());
                            BuildingParam.Element _building_element = BuildingParam.Get(_speciality_element.m_BuildingID);
                            ShopBuildingListControler _shop_list_controller = (ShopBuildingListControler)m_ListControllerArray[(int)m_NextState];
                            _shop_list_controller.m_Terop.UpdateText(_building_element.m_Item);
                        	break;

                        default:
                            m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                            m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                            m_State = m_NextState;
                            SetupParamObject();
                            break;
                    }
                    // A full garbage collection runs once per animated screen change, after the
                    // old controller has been deleted.
                    System.GC.Collect();
                }
                break;
        }
    }

    /// <summary>
    /// Requests the friend list; CallbackFriendGetList completes the change to m_NextState.
    /// </summary>
    private void KickFriendGetList()
    {
        GameServer.Friend.Get_List(CallbackFriendGetList, GameServer.eRetry.DialogCancel);
    }

    /// <summary>
    /// Fills m_FriendList and the global friend list from the reply, then sets up the screen in
    /// m_NextState. On a transport error or a non-success result, it makes m_NextState current and
    /// presses back, which pops to the screen pushed before the fetch.
    /// </summary>
    private void CallbackFriendGetList(RDHBase rd)
    {
        RDHFriendGet_List rdhGet = rd as RDHFriendGet_List;

        if (rdhGet.IsErrorHappened())
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        if (rdhGet.GetResult() != GameServer.eResult.SUCCESS)
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        // GlobalData's friend list is rebuilt from every returned friendship, whatever filtering
        // applies to m_FriendList.
        LoadingIndicater.Instance.Deactivate();
        GlobalData.GetInstance().friendList.Clear();
        DateTime nowTime = DateTime.Now;
        foreach (RDHTypes.Friendship f in rdhGet.friendships)
        {
            // For the helper list, a friend qualifies only with state 3, a deck whose first ID is
            // above 0, and no use in the last hour according to IsUsableHelper. m_FriendList may
            // already hold candidates appended by CallbackFriendGetCanditate.
            if (m_NextState == eState.eBattleHelperList)
            {
                if (f.state == 3 &&
                    IsUsableHelper(f.playerId, nowTime) &&
                    f.deck_ids != null &&
                    f.deck_ids[0] > 0)
                {
                    m_FriendList.Add(f);
                }
            }
            else
            {
                m_FriendList.Add(f);
            }
            GlobalData.GetInstance().friendList.Add(f);
        }

        // When no helper qualifies, the one-hour rule is dropped. The helper history is cleared,
        // and every candidate and every state-3 friend with a deck is added. m_Candidates is
        // filled by then, because this branch is reached only through CallbackFriendGetCanditate.
        // If the list is still empty, the Cooper slot's controller is told to skip helper
        // selection.
        if (m_NextState == eState.eBattleHelperList)
        {
            ((FriendTableListController)m_ListControllerArray[(int)eState.eShopBuildingCooper]).SetSkipHelperSelect(false);
            if (m_FriendList.Count == 0)
            {
                m_BattleHelperList.Clear();
                foreach (RDHTypes.Friendship f in m_Candidates)
                {
                    if (f.deck_ids != null && f.deck_ids[0] > 0)
                    {
                        m_FriendList.Add(f);
                    }
                }

                foreach (RDHTypes.Friendship f in rdhGet.friendships)
                {
                    if (f.state == 3 &&
                        f.deck_ids != null &&
                        f.deck_ids[0] > 0)
                    {
                        m_FriendList.Add(f);
                    }
                }

                if (m_FriendList.Count == 0)
                {
                    ((FriendTableListController)m_ListControllerArray[(int)eState.eShopBuildingCooper]).SetSkipHelperSelect(true);
                }
            }
        }

        // In the tutorial, an empty list is replaced by one fixed record given to the Cooper
        // slot's controller. Otherwise the built list goes to the eFriendTable slot's controller,
        // whichever screen m_NextState names.
        if (TutorialMainManager.Instance != null && m_FriendList.Count == 0)
        {
            RDHTypes.Friendship[] friends = new RDHTypes.Friendship[1];
            friends[0] = new RDHTypes.Friendship();
            friends[0].commanderId = 1000;
            friends[0].commanderLevel = 1;
            friends[0].gender = 1;
            friends[0].lastLoginAt = DateTime.Now;
            friends[0].level = 2;
            friends[0].name = "ダミー";
            friends[0].playerId = 4;
            friends[0].state = 0;
            ((FriendTableListController)m_ListControllerArray[(int)eState.eShopBuildingCooper]).SetFriendDataArray(friends);
        }
        else
        {
            ((FriendTableListController)m_ListControllerArray[(int)eState.eFriendTable]).SetFriendDataArray(m_FriendList.ToArray());
        }

        m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
        m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
        m_State = m_NextState;
        SetupParamObject();

        //サーバーからの情報を更新
        UserDataManager.Instance.GetPlayerDataManager().SyncFavoriteFriend(rdhGet.friendships);
    }


    //いいね
    private void KickLikeRankingGetList(int offset, int num)
    {
        // Each ranking request takes an offset and a row count and shares CallBackRankingGetList.
        // That callback tells the replies apart by the category still selected on the ranking top
        // controller.
        GameServer.Ranking.Get_Daily_Like_RankingParam param;
        param = new GameServer.Ranking.Get_Daily_Like_RankingParam();
        param.offset = offset;
        param.limit = num;
        GameServer.Ranking.Get_Daily_Like_Ranking(CallBackRankingGetList, param, GameServer.eRetry.DialogCancel);
    }
    //訪問者ランキング
    private void KickVisitorRankingGetList(int offset, int num)
    {
        GameServer.Ranking.Get_Daily_Visitor_RankingParam param;
        param = new GameServer.Ranking.Get_Daily_Visitor_RankingParam();
        param.offset = offset;
        param.limit = num;
        GameServer.Ranking.Get_Daily_Visitor_Ranking(CallBackRankingGetList, param, GameServer.eRetry.DialogCancel);
    }
    //移動ランキング
    private void KickMovementRankingGetList(int offset, int num)
    {
        GameServer.Ranking.Get_Daily_Movement_RankingParam param;
        param = new GameServer.Ranking.Get_Daily_Movement_RankingParam();
        param.offset = offset;
        param.limit = num;
        GameServer.Ranking.Get_Daily_Movement_Ranking(CallBackRankingGetList, param, GameServer.eRetry.DialogCancel);
    }
    //スペシャリティランキング
    private void KickSpecialityRankingGetList(int offset, int num)
    {
        GameServer.Ranking.Get_Daily_Speciality_RankingParam param;
        param = new GameServer.Ranking.Get_Daily_Speciality_RankingParam();
        param.offset = offset;
        param.limit = num;
        GameServer.Ranking.Get_Daily_Speciality_Ranking(CallBackRankingGetList, param, GameServer.eRetry.DialogCancel);
    }
    //撃破数ランキング
    private void kickKillsRankingGetList(int offset, int num)
    {
        GameServer.Ranking.Get_Daily_Battle_RankingParam param;
        param = new GameServer.Ranking.Get_Daily_Battle_RankingParam();
        // Kills and active point use the same battle ranking request and differ only in type: 1
        // here, 9 in kickActivePointRankingGetList.
        param.type = 1;
        param.offset = offset;
        param.limit = num;
        GameServer.Ranking.Get_Daily_Battle_Ranking(CallBackRankingGetList, param, GameServer.eRetry.DialogCancel);
    }
    //行動力ランキング
    private void kickActivePointRankingGetList(int offset, int num)
    {
        GameServer.Ranking.Get_Daily_Battle_RankingParam param;
        param = new GameServer.Ranking.Get_Daily_Battle_RankingParam();
        param.type = 9;
        param.offset = offset;
        param.limit = num;
        GameServer.Ranking.Get_Daily_Battle_Ranking(CallBackRankingGetList, param, GameServer.eRetry.DialogCancel);
    }

    /// <summary>
    /// Casts the reply to the type that matches the selected category, stores its rows in the
    /// ranking list controller, and takes the player's own rank and score. Kills and active point
    /// use their own setters on the controller. It then finishes either a first load
    /// (eWaitRankingGetList) or an in-place refresh (any other state). An unlisted category leaves
    /// the rows untouched and rank and result at 0.
    /// </summary>
    private void CallBackRankingGetList(RDHBase rd)
    {
        int rank = 0;   //結果値（自分の順位）
        int result = 0; //結果値（自分の結果）
        bool isError = false;

        RankingTopMenuListController.eAnswerState category = (m_ListControllerArray[(int)eState.eRankingTop] as RankingTopMenuListController).selectAnswerState;
        switch (category) {
            case RankingTopMenuListController.eAnswerState.eIine:
                RDHRankingGet_Daily_Like_Ranking rdhGetIine = rd as RDHRankingGet_Daily_Like_Ranking;
                if (rdhGetIine.IsErrorHappened() || rdhGetIine.GetResult() != GameServer.eResult.SUCCESS)
                {
                    isError = true;
                } else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetRankingDataArray(rdhGetIine.rankings);
                    rank = rdhGetIine.rank;
                    result = rdhGetIine.like;
                }
                break;
            case RankingTopMenuListController.eAnswerState.eVisitor:
                RDHRankingGet_Daily_Visitor_Ranking rdhGetVisit = rd as RDHRankingGet_Daily_Visitor_Ranking;
                if (rdhGetVisit.IsErrorHappened() || rdhGetVisit.GetResult() != GameServer.eResult.SUCCESS)
                {
                    isError = true;
                } else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetRankingDataArray(rdhGetVisit.rankings);
                    rank = rdhGetVisit.rank;
                    result = rdhGetVisit.visitor;
                }
                break;
            case RankingTopMenuListController.eAnswerState.eDistance:
                RDHRankingGet_Daily_Movement_Ranking rdhGetMove = rd as RDHRankingGet_Daily_Movement_Ranking;
                if (rdhGetMove.IsErrorHappened() || rdhGetMove.GetResult() != GameServer.eResult.SUCCESS)
                {
                    isError = true;
                } else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetRankingDataArray(rdhGetMove.rankings);
                    rank = rdhGetMove.rank;
                    result = rdhGetMove.movement;
                }
                break;
            case RankingTopMenuListController.eAnswerState.eGetSpeciality:
                RDHRankingGet_Daily_Speciality_Ranking rdhGetSpeciality = rd as RDHRankingGet_Daily_Speciality_Ranking;
                if (rdhGetSpeciality.IsErrorHappened() || rdhGetSpeciality.GetResult() != GameServer.eResult.SUCCESS)
                {
                    isError = true;
                } else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetRankingDataArray(rdhGetSpeciality.rankings);
                    rank = rdhGetSpeciality.rank;
                    result = rdhGetSpeciality.speciality;
                }
                break;
            case RankingTopMenuListController.eAnswerState.eKills:
                RDHRankingGet_Daily_Battle_Ranking rdhGetKills = rd as RDHRankingGet_Daily_Battle_Ranking;
                if (rdhGetKills.IsErrorHappened() || rdhGetKills.GetResult() != GameServer.eResult.SUCCESS)
                {
                    isError = true;
                } else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetRankingDataArrayBattleKills(rdhGetKills.rankings);
                    rank = rdhGetKills.rank;
                    result = rdhGetKills.point;
                }
                break;
            case RankingTopMenuListController.eAnswerState.eActivePoint:
                RDHRankingGet_Daily_Battle_Ranking rdhGetAP = rd as RDHRankingGet_Daily_Battle_Ranking;
                if (rdhGetAP.IsErrorHappened() || rdhGetAP.GetResult() != GameServer.eResult.SUCCESS)
                {
                    isError = true;
                } else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetRankingDataArrayBattleActivePoint(rdhGetAP.rankings);
                    rank = rdhGetAP.rank;
                    result = rdhGetAP.point;
                }
                break;
        }
        LoadingIndicater.Instance.Deactivate();
        if (m_State == eState.eWaitRankingGetList)  //ランキング取得
        {
            // First load: the own-rank line is filled and the list state reset. Then the screen
            // being left is deleted and hidden, and the list is set up and shown. The distance
            // score is integer-divided by 1000, so 12345 becomes 12 and anything below 1000
            // becomes 0.
            if (!isError)
            {
                //分母が大きい値なので最後に割り算してる
                if ( category == RankingTopMenuListController.eAnswerState.eDistance)
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetOwnRankingState(rank, result / 1000);
                }
                else
                {
                    (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetOwnRankingState(rank, result);
                }
                (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).InitState();

                m_ListControllerArray[(int)m_OldState].Delete();
                m_ListControllerArray[(int)m_OldState].gameObject.SetActive(false);

                if ((m_StateStack.Count == 0) == m_BackButton.gameObject.activeSelf)
                {
                    m_BackButton.gameObject.SetActive(m_StateStack.Count == 0 ? false : true);
                }
            }
            else
            {
                // On a failed first load the error state takes over. After the dialog, UpdateList
                // makes the ranking list current and presses back, which pops to the ranking top.
                ErrorWindow.Instance.SetText("通信エラーが発生しました。\nランキングトップに戻ります。");
                ErrorWindow.Instance.Open();
                m_State = CastleListManager.eState.eErrorFriendSearch;
                return;
            }

            m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
            m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
            m_State = m_NextState;
            SetupParamObject();
        }
        else    //ランキング再描画
        {
            //分母が大きい値なので最後に割り算してる
            if ( category == RankingTopMenuListController.eAnswerState.eDistance)
            {
                (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetOwnRankingState(rank, result / 1000);
            }
            else
            {
                (m_ListControllerArray[(int)eState.eRankingList] as RankingTableListController).SetOwnRankingState(rank, result);
            }
            // Refresh: the list controller is set up again with the new rows, and the state
            // returns to eRankingList without touching the stack or the back button. The same
            // integer division applies to the distance score here.
            m_ListControllerArray[(int)m_NextState].Setup(eState.eRankingList);
            m_State = eState.eRankingList;
        }
    }

    /// <summary>
    /// Only the first 50 mails are requested, from offset 0; this window never asks for later
    /// pages.
    /// </summary>
    private void KickFriendGetMailList()
    {
        GameServer.Mail.Get_ListParam param = new GameServer.Mail.Get_ListParam();
        param.limit = 50;
        param.offset = 0;

        GameServer.Mail.Get_List(CallbackFriendGetMailList, param, GameServer.eRetry.DialogCancel);
    }

    /// <summary>
    /// Same error handling as CallbackFriendGetList. On success, the mails go to the
    /// eFriendMailReceive controller, which is then set up as m_NextState.
    /// </summary>
    private void CallbackFriendGetMailList(RDHBase rd)
    {
        RDHMailGet_List rdhGet = rd as RDHMailGet_List;

        if (rdhGet.IsErrorHappened())
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        if (rdhGet.GetResult() != GameServer.eResult.SUCCESS)
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        LoadingIndicater.Instance.Deactivate();
        ((FriendTableListController)m_ListControllerArray[(int)eState.eFriendMailReceive]).SetMailArray(rdhGet.mails);
        m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
        m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
        m_State = m_NextState;
        SetupParamObject();
    }


    /// <summary>
    /// Only the first 50 like entries are requested, from offset 0.
    /// </summary>
    private void KickFriendGetLikeList()
    {
        GameServer.Like.Get_ListParam param = new GameServer.Like.Get_ListParam();
        param.limit = 50;
        param.offset = 0;

        GameServer.Like.Get_List(CallbackFriendGetLikeList, param, GameServer.eRetry.DialogCancel);
    }

    /// <summary>
    /// Same error handling as CallbackFriendGetList. On success, the entries go to the
    /// eFriendIineHistory controller before it is set up.
    /// </summary>
    private void CallbackFriendGetLikeList(RDHBase rd)
    {
        RDHLikeGet_List rdhGet = rd as RDHLikeGet_List;

        if (rdhGet.IsErrorHappened())
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        if (rdhGet.GetResult() != GameServer.eResult.SUCCESS)
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        LoadingIndicater.Instance.Deactivate();
        ((FriendTableListController)m_ListControllerArray[(int)eState.eFriendIineHistory]).SetIineHistoryArray(rdhGet.likes);
        m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
        m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
        m_State = m_NextState;
        SetupParamObject();
    }

    /// <summary>
    /// Starts one of three searches for the selected mode. The location and ID modes read their
    /// inputs from the search list controller at m_OldState. The typed ID is passed through
    /// SystemDataManager.DescramblePlayerID before it is sent. A mode not listed sends nothing, and
    /// the window stays in eWaitFriendSearch.
    /// </summary>
    private void KickFriendSearch(FriendSearchListController.eAnswerState searchState)
    {
        switch (searchState)
        {
            case FriendSearchListController.eAnswerState.eRecommend:
                GameServer.Friend.Search_By_Recently_Logined(CallBackFriendSearch, GameServer.eRetry.None);
                break;
            case FriendSearchListController.eAnswerState.ePref:
                GameServer.Friend.Search_By_Location(CallBackFriendSearch,
                                                   ((FriendSearchListController)m_ListControllerArray[(int)m_OldState]).GetSearchPref(),
                                                    GameServer.eRetry.None);
                break;
            case FriendSearchListController.eAnswerState.eID:
                GameServer.Friend.Search(CallBackFriendSearch, (int)SystemDataManager.Instance.DescramblePlayerID((uint)(((FriendSearchListController)m_ListControllerArray[(int)m_OldState]).GetSearchPlayerID())), GameServer.eRetry.None);
                break;
        }
    }

    /// <summary>
    /// Turns the search reply into the result screen. The loading indicator is cleared first. A
    /// transport error or a non-success result opens the error window with a message picked from
    /// the result code and moves to eErrorFriendSearch. Success copies the returned players into
    /// m_FriendList and sets up m_NextState's controller with them.
    /// </summary>
    private void CallBackFriendSearch(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();

        FriendSearchListController.eAnswerState searchState = ((FriendSearchListController)m_ListControllerArray[(int)m_OldState]).selectAnswerState;

        switch (searchState)
        {
            case FriendSearchListController.eAnswerState.eRecommend:
                RDHFriendSearch_By_Recently_Logined rdhRecom = rd as RDHFriendSearch_By_Recently_Logined;
                if (rdhRecom.IsErrorHappened())
                {
                    ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                    ErrorWindow.Instance.Open();
                    m_State = CastleListManager.eState.eErrorFriendSearch;
                }
                else if (rdhRecom.GetResult() != GameServer.eResult.SUCCESS)
                {
                    switch (rdhRecom.GetResult())
                    {
                        case GameServer.eResult.FRIEND_NOT_FOUND:
                            ErrorWindow.Instance.SetText("城主が見つかりません。");
                            break;
                        default:
                            ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                            break;
                    }
                    ErrorWindow.Instance.Open();
                    m_State = CastleListManager.eState.eErrorFriendSearch;
                }
                else
                {
                    m_FriendList.Clear();
                    foreach (RDHTypes.Friendship f in rdhRecom.candidates)
                    {
                        m_FriendList.Add(f);
                    }
                    ((FriendTableListController)m_ListControllerArray[(int)m_NextState]).SetFriendDataArray(m_FriendList.ToArray());

                    m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                    m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                    m_State = m_NextState;
                    SetupParamObject();
                }
                break;

            case FriendSearchListController.eAnswerState.ePref:
                RDHFriendSearch_By_Location rdhPref = rd as RDHFriendSearch_By_Location;
                if (rdhPref.IsErrorHappened())
                {
                    ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                    ErrorWindow.Instance.Open();
                    m_State = CastleListManager.eState.eErrorFriendSearch;
                }
                else if (rdhPref.GetResult() != GameServer.eResult.SUCCESS)
                {
                    switch (rdhPref.GetResult())
                    {
                        case GameServer.eResult.FRIEND_NOT_FOUND:
                            ErrorWindow.Instance.SetText("城主が見つかりません。");
                            break;
                        default:
                            ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                            break;
                    }
                    ErrorWindow.Instance.Open();
                    m_State = CastleListManager.eState.eErrorFriendSearch;
                }
                else
                {
                    m_FriendList.Clear();
                    foreach (RDHTypes.Friendship f in rdhPref.candidates)
                    {
                        m_FriendList.Add(f);
                    }
                    ((FriendTableListController)m_ListControllerArray[(int)m_NextState]).SetFriendDataArray(m_FriendList.ToArray());

                    m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                    m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                    m_State = m_NextState;
                    SetupParamObject();
                }
                break;
            case FriendSearchListController.eAnswerState.eID:
                if (rd.IsErrorHappened())
                {
                    ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                    ErrorWindow.Instance.Open();
                    m_State = CastleListManager.eState.eErrorFriendSearch;
                }
                else
                {
                    // The ID search reads resultCode directly and adds a message for
                    // INVALID_TARGET_PLAYER. It returns a single friendship, which is wrapped in a
                    // one-element array for the list.
                    RDHFriendSearch rdhID = (RDHFriendSearch)rd;
                    GameServer.eResult resultCode = (GameServer.eResult)rdhID.resultCode;

                    if (resultCode != GameServer.eResult.SUCCESS)
                    {
                        switch (resultCode)
                        {
                            case GameServer.eResult.FRIEND_NOT_FOUND:
                                ErrorWindow.Instance.SetText("城主が見つかりません。");
                                break;
                            case GameServer.eResult.INVALID_TARGET_PLAYER:
                                ErrorWindow.Instance.SetText("自分を指定できません。");
                                break;
                            default:
                                ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                                break;
                        }
                        ErrorWindow.Instance.Open();
                        m_State = CastleListManager.eState.eErrorFriendSearch;
                    }
                    else
                    {
                        RDHTypes.Friendship[] dlgShow = new RDHTypes.Friendship[1];
                        dlgShow[0] = rdhID.friendships;
                        ((FriendTableListController)m_ListControllerArray[(int)m_NextState]).SetFriendDataArray(dlgShow);
                        m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                        m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                        m_State = m_NextState;
                        SetupParamObject();
                    }
                }
                break;

        }
    }

    /// <summary>
    /// The tutorial passes eRetry.DialogRetry instead of DialogCancel; the callback is the same
    /// either way.
    /// </summary>
    private void KickFriendGetCanditate()
    {
        if (TutorialMainManager.Instance == null)
        {
            GameServer.Friend.Get_Candidates(CallbackFriendGetCanditate,
                                        GameServer.eRetry.DialogCancel);
        }
        else
        {
            GameServer.Friend.Get_Candidates(CallbackFriendGetCanditate,
                                        GameServer.eRetry.DialogRetry);
        }
    }

    /// <summary>
    /// Stores the candidates for CallbackFriendGetList's fallback and appends them to m_FriendList.
    /// For the helper list, only candidates with no use in the last hour and a first deck ID above
    /// 0 are appended; there is no state check here. It then chains the friend list request while
    /// the loading indicator stays on, and moves to eWaitFriendGetList.
    /// </summary>
    private void CallbackFriendGetCanditate(RDHBase rd)
    {
        RDHFriendGet_Candidates rdhGet = rd as RDHFriendGet_Candidates;

        if (rdhGet.IsErrorHappened())
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        if (rdhGet.GetResult() != GameServer.eResult.SUCCESS)
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        m_Candidates = rdhGet.candidates;
        DateTime nowTime = DateTime.Now;
        foreach (RDHTypes.Friendship f in rdhGet.candidates)
        {
            if (m_NextState == eState.eBattleHelperList)
            {
                if (IsUsableHelper(f.playerId, nowTime) &&
                    f.deck_ids != null &&
                    f.deck_ids[0] > 0)
                {
                    m_FriendList.Add(f);
                }
            }
            else
            {
                m_FriendList.Add(f);
            }
        }
        KickFriendGetList();
        m_State = eState.eWaitFriendGetList;
    }

    /// <summary>
    /// Requests the units on the field named by BattleEntryInfo.m_ReferenceFieldID.
    /// </summary>
    private void KickBattleGetTurnInfo()
    {
        GameServer.Battle.GetfieldunitsParam param;
        param = new GameServer.Battle.GetfieldunitsParam();
        param.fieldId = BattleEntryInfo.m_ReferenceFieldID;
        GameServer.Battle.Getfieldunits(CallbackBattleGetTurnInfo, param, GameServer.eRetry.DialogCancel);
    }

    /// <summary>
    /// A null unit list is treated as empty, so the battle friend table always gets an array. The
    /// data goes to the eBattleFriendTable slot even when m_NextState is eBattleMemberTable.
    /// </summary>
    private void CallbackBattleGetTurnInfo(RDHBase rd)
    {
        RDHBattleGetfieldunits rdhGet = rd as RDHBattleGetfieldunits;

        if (rdhGet.IsErrorHappened())
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        if (rdhGet.GetResult() != GameServer.eResult.SUCCESS)
        {
            m_State = m_NextState;
            OnClickBackButton();
            return;
        }

        LoadingIndicater.Instance.Deactivate();


        List<RDHTypes.BattleUnitData> battleUnitList = new List<RDHTypes.BattleUnitData>();
        if (rdhGet.units != null)
        {
            foreach (RDHTypes.BattleUnitData unit in rdhGet.units)
            {
                battleUnitList.Add(unit);
            }
        }

        ((FriendTableListController)m_ListControllerArray[(int)eState.eBattleFriendTable]).SetBattleFriendArray(battleUnitList.ToArray());
        m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
        m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
        m_State = m_NextState;
        SetupParamObject();
    }

    /// <summary>
    /// Searches players by building ID; this path is used for a building that is not yet opened on
    /// a shop screen.
    /// </summary>
    private void KickSearchBySpeciality(BuildingParam.eID id)
    {
        GameServer.Friend.Search_By_Building(CallbackSeachBySpeciality, (int)id, GameServer.eRetry.None);
    }

    /// <summary>
    /// Each candidate is copied field by field into a new Friendship. Only the listed fields are
    /// carried, so the rest, such as the deck arrays, keep their defaults.
    /// </summary>
    private void CallbackSeachBySpeciality(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();

        if (rd.IsErrorHappened())
        {
            ErrorWindow.Instance.SetText("通信エラーが発生しました。");
            ErrorWindow.Instance.Open();
            m_State = CastleListManager.eState.eErrorFriendSearch;
        }
        else
        {
            RDHFriendSearch_By_Building rdh = (RDHFriendSearch_By_Building)rd;
            GameServer.eResult resultCode = (GameServer.eResult)rdh.resultCode;

            if (resultCode != GameServer.eResult.SUCCESS)
            {
                switch (resultCode)
                {
                    case GameServer.eResult.FRIEND_NOT_FOUND:
                        ErrorWindow.Instance.SetText("城主が見つかりません。");
                        break;
                    default:
                        ErrorWindow.Instance.SetText("通信エラーが発生しました。");
                        break;
                }
                ErrorWindow.Instance.Open();
                m_State = CastleListManager.eState.eErrorFriendSearch;
            }
            else
            {
                RDHTypes.Friendship[] friends = new RDHTypes.Friendship[rdh.candidates.Length];
                for (int i = 0; i < rdh.candidates.Length; i++)
                {
                    RDHTypes.Friendship f = new RDHTypes.Friendship();
                    f.state = rdh.candidates[i].state;
                    f.commanderBreakCount = rdh.candidates[i].commanderBreakCount;
                    f.commanderId = rdh.candidates[i].commanderId;
                    f.commanderLevel = rdh.candidates[i].commanderLevel;
                    f.gender = rdh.candidates[i].gender;
                    f.lastLoginAt = rdh.candidates[i].lastLoginAt;
                    f.level = rdh.candidates[i].level;
                    f.location = rdh.candidates[i].location;
                    f.name = rdh.candidates[i].name;
                    f.playerId = rdh.candidates[i].playerId;
                    friends[i] = f;
                }
                ((FriendTableListController)m_ListControllerArray[(int)m_NextState]).SetFriendDataArray(friends);
                m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                m_State = m_NextState;
                SetupParamObject();
            }
        }
    }

    /// <summary>
    /// Refreshes all three parameter panels each time the window object is enabled, independent of
    /// which panel SetupParamObject will show.
    /// </summary>
    private void OnEnable()
    {
        m_ParamObjectShop.Setup();
        m_ParamObjectFriend.Setup();
        m_ParamObjectStore.Setup();
    }


    /// <summary>
    /// Delays an answer for the owner until a fade-in ends. The answer is buffered and the fade
    /// started unless one is already playing. m_State is parked in eWaitLoadAnim, with the current
    /// screen saved in m_OldState for UpdateList to restore. The list screen itself does not change
    /// and nothing is pushed.
    /// </summary>
    private void TransitionWithLoadAnim(eAnswerState answer)
    {
        m_AnswerBuf = answer;
        if (!LoadAnimManager.Instance.IsPlaying())
        {
            LoadAnimManager.Instance.FadeIn();
        }
        m_OldState = m_State;
        m_State = CastleListManager.eState.eWaitLoadAnim;
    }

    /// <summary>
    /// Switches screens immediately, without a fade; OnClickBackButton uses it for ordinary back
    /// moves, after already popping the stack. The old controller is deleted and hidden first, then
    /// the back button is matched to the stack. Leaving the battle friend invite or battle friend
    /// table for battle top keeps battle top's contents and publishes eBattleTable. Every other
    /// arrival calls Setup and refreshes the draggable panel.
    /// </summary>
    private void ChangeState(eState nextState)
    {
        m_OldState = m_State;
        m_NextState = nextState;
        m_ListControllerArray[(int)m_OldState].Delete();
        m_ListControllerArray[(int)m_OldState].gameObject.SetActive(false);

        if ((m_StateStack.Count == 0) == m_BackButton.gameObject.activeSelf)
        {
            m_BackButton.gameObject.SetActive(m_StateStack.Count == 0 ? false : true);
        }

        if (m_NextState == CastleListManager.eState.eBattleTop)
        {
            if (m_OldState == CastleListManager.eState.eBattleFriendInvite || m_OldState == CastleListManager.eState.eBattleFriendTable)
            {
                m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                m_AnswerState = CastleListManager.eAnswerState.eBattleTable;
                m_State = m_NextState;
                SetupParamObject();
            }
            else
            {
                m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
                m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
                m_ListControllerArray[(int)m_NextState].m_DraggablePanel.panel.Refresh();
                m_State = m_NextState;
                SetupParamObject();
            }
        }
        else
        {
            m_ListControllerArray[(int)m_NextState].Setup(m_NextState);
            m_ListControllerArray[(int)m_NextState].gameObject.SetActive(true);
            m_ListControllerArray[(int)m_NextState].m_DraggablePanel.panel.Refresh();
            m_State = m_NextState;
            SetupParamObject();
        }
    }

    /// <summary>
    /// Starts an animated change. It records the old and next state and parks in eWaitChangeAnim,
    /// where UpdateList finishes the change after the fade-in. A caller pushes onto m_StateStack
    /// first when back should return to the current screen. A fade already playing is reused rather
    /// than restarted.
    /// </summary>
    private void ChangeStateWithLoadAnim(eState nextState)
    {
        m_OldState = m_State;
        m_State = eState.eWaitChangeAnim;
        m_NextState = nextState;
        if (!LoadAnimManager.Instance.IsPlaying())
        {
            LoadAnimManager.Instance.FadeIn();
        }
    }

    public eState    GetState()
    {
        return m_State;
    }

    /// <summary>
    /// Lets another manager open a screen in this window as a forward move, so back returns to the
    /// screen shown now.
    /// </summary>
    public void ChangeStateForMainManager(eState nextState)
    {
        m_StateStack.Push(m_State);
        ChangeStateWithLoadAnim(nextState);
    }

    ///////////////////////////////////////////////

    protected override void BeforeOpen()
    {
        // The touch blocker stays up for the whole open animation, and any pending answer is
        // discarded so that no stale result is acted on after reopening.
        m_TouchBlocker.SetActive(true);
        m_AnswerState = eAnswerState.eNone;
    }

    protected override void	JustOpen()
    {
        m_TouchBlocker.SetActive(false);
        // During eWaitChangeAnim, m_State is not a list index, so the open notification is
        // skipped.
        if (m_State != eState.eWaitChangeAnim)
        {
            m_ListControllerArray[(int)m_State].OnJustOpenWindow();
        }
    }

    protected override void	BeforeClose()
    {
        m_TouchBlocker.SetActive(true);
        m_AnswerState = eAnswerState.eNone;
    }

    protected override void	JustClose()
    {
        m_TouchBlocker.SetActive(false);
        // Once the window has closed, the current screen's controller releases its contents.
        m_ListControllerArray[(int)m_State].Delete();
    }


    /////////////////////////////////////////////

    public eAnswerState GetAnswerState()
    {
        // Answers are reported only while the window is fully open; otherwise the pending answer
        // is kept, not cleared.
        if (m_WindowState != eWindowState.eOpen)
        {
            return eAnswerState.eNone;
        }

        // Reading consumes the answer, so a second call in the same frame gets eNone.
        eAnswerState    state = m_AnswerState;
        m_AnswerState = eAnswerState.eNone;
        return state;
    }

    public BuildingParam.eID GetSelectedBuildingID()
    {
        return m_SelectedBuildingID;
    }

    public BGParam.eID GetSelectedBGID()
    {
        return m_SelectedBGID;
    }

    public CastleEffectParam.eID GetSelectedEffectID()
    {
        return m_SelectedEffectID;
    }

    public RDHTypes.BuildingStorageData GetSelectedBuildingStorageData()
    {
        return m_SelectedStrageData;
    }

    /// <summary>
    /// The friend chosen on the Cooper screen, read from the controller in the eShopBuildingCooper
    /// slot.
    /// </summary>
    public RDHTypes.Friendship GetCooperateFriend()
    {
        return ((FriendTableListController)m_ListControllerArray[(int)CastleListManager.eState.eShopBuildingCooper]).GetCooperateFriend();
    }

    /// <summary>
    /// Read from the eShopMeal slot's controller, whichever shop screen made the purchase.
    /// </summary>
    public bool IsUseHoujuForBuilding()
    {
        return ((ShopBuildingListControler)m_ListControllerArray[(int)CastleListManager.eState.eShopMeal]).IsUseHouju();
    }

    /// <summary>
    /// Close is ignored while a screen change is animating. A controller that refuses to close
    /// makes the error window open with a message instead of closing.
    /// </summary>
    private void OnClickCloseButton()
    {
        if (m_State == CastleListManager.eState.eWaitChangeAnim) return;

        if (m_ListControllerArray[(int)m_State].IsClosable() == false)
        {
            ErrorWindow.Instance.SetText("総大将を設定してください");
            ErrorWindow.Instance.Open();
            return;
        }
        m_AnswerState = eAnswerState.eBack;
    }
    /// <summary>
    /// Variant for callers outside the button: same checks, but a refusal is silent.
    /// </summary>
    public void OnClickCloseButton_Proc()
    {
        if (m_State == CastleListManager.eState.eWaitChangeAnim)
            return;

        if (m_ListControllerArray[(int)m_State].IsClosable() == false)
            return;

        m_AnswerState = eAnswerState.eBack;
    }

    /// <summary>
    /// Back navigation. m_State must be a list state other than eWaitChangeAnim, because the
    /// controller is looked up by m_State; error paths therefore set m_State to m_NextState before
    /// calling this. With an empty stack, back becomes eBack for the owner. Battle member screens
    /// and the helper list go back with a fade. The speciality shop drops its stack entry and fades
    /// while the owner handles eSpecialityTable. Any other screen switches at once through
    /// ChangeState.
    /// </summary>
    private void OnClickBackButton()
    {
        if (m_State == CastleListManager.eState.eWaitChangeAnim) return;
        if (m_ListControllerArray[(int)m_State].IsClosable() == false)
        {
            ErrorWindow.Instance.SetText("総大将を設定してください");
            ErrorWindow.Instance.Open();
            return;
        }
        if (m_StateStack.Count == 0)
        {
            m_AnswerState = eAnswerState.eBack;
        }
        else if (m_State == eState.eBattleFriendInvite || m_State == eState.eBattleFriendTable || m_State == eState.eBattleMemberTable || m_State == eState.eBattleHelperList)
        {
            ChangeStateWithLoadAnim(m_StateStack.Pop());
        }
        else if (m_State == eState.eSpecialityBuildingShop)
        {
            m_StateStack.Pop();
            LoadAnimManager.Instance.FadeIn();
            m_AnswerState = eAnswerState.eSpecialityTable;
        }
        else
        {
            ChangeState(m_StateStack.Pop());
        }
    }

    /// <summary>
    /// Selects a tab by the clicked object's name. Any other name leaves the tab as it is, but the
    /// controller is still told the current tab.
    /// </summary>
    private void OnClickTabButton(GameObject go)
    {
        switch (go.name)
        {
            case "Yellow":
                SetupTab(eTabState.eYellow);
                break;
            case "Pink":
                SetupTab(eTabState.ePink);
                break;
            case "Blue":
                SetupTab(eTabState.eBlue);
                break;
        }
        m_ListControllerArray[(int)m_State].OnChangeTab(m_TabState);
    }

    public bool IsReturnTitleEnable()
    {
        // Wait states lie beyond the array while it keeps its eListMax length, and slots may be
        // null, so both are checked before the controller is asked.
        if ((int)m_State < m_ListControllerArray.Length &&
            m_ListControllerArray[(int)m_State] != null)
        {
            return m_ListControllerArray[(int)m_State].IsReturnTitleEnable();
        }

        //コントローラ側にfalseが返ってくるのは不安要素だが初期化されないので処理に抜けがあった場合にここを通る
        //返ってしまうので仕方なくfalseを返す
        return false;
    }

    /// <summary>
    /// Records a helper use. A user already listed has their entry replaced in place, keeping its
    /// position, and false is returned. A new user is appended and true is returned. If that makes
    /// 33 entries, the one at index 0, the earliest added, is dropped.
    /// </summary>
    public bool AddBattleHelperList(BattleHelperData data)
    {
        bool isCheck = true;    //リストにない場合は追加する

        foreach (BattleHelperData battleHelperData in m_BattleHelperList)
        {
            if (data.userID == battleHelperData.userID)  //リストに既にいる
            {
                int index = m_BattleHelperList.IndexOf(battleHelperData);
                m_BattleHelperList[index] = data;
                isCheck = false;
                break;
            }
        }
        if (isCheck)  //リストにいなかった場合
        {
            m_BattleHelperList.Add(data);
            if (m_BattleHelperList.Count > 32)    //32人を超えたらリストからはじくようにする
            {
                //先頭を削除
                m_BattleHelperList.RemoveAt(0);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false only when userID is listed with a use less than one hour before nowTime. With
    /// useTime 10:00, a check at 10:59 gives false and a check at 11:00 gives true, since the
    /// comparison is strict. Users never recorded are always usable.
    /// </summary>
    public bool IsUsableHelper(int userID, DateTime nowTime)
    {
        bool isCheck = true;    //チェック用

        //リストを検索する
        foreach (BattleHelperData battleHelperData in m_BattleHelperList)
        {
            if (userID == battleHelperData.userID &&
                nowTime < battleHelperData.useTime.AddHours(1.0f))
            {
                isCheck = false;
                break;
            }
        }

        if (isCheck)
        {
            return true;
        }

        return false;
    }
}
