/*
 * Drives the castle part of the game as one frame-by-frame state machine. ManageInit and
 * ManageUpdate load the CastleMaster scene additively, wait for it, set up CastleMainManager,
 * build building and icon atlases one step per frame, then run the castle main screen. From the
 * Main state, the move state reported by CastleMainManager picks one of fifteen add-scene
 * sub-managers held in mcManage; each is started in an Init state, updated every frame, and
 * deleted when its own move state asks to leave, with m_NextMainState telling InitMain which
 * castle view to restore. m_OldState remembers where some sub-scenes came from, so mail, battle
 * unit selection and search return to the right screen. Tutorial skip and tutorial end run as
 * chains of server callbacks that save the town and decks, set the profile and download asset
 * bundles before landing back in Main.
 */
using UnityEngine;
using System;


public class clsCastleManage : clsManageInheritance
{
    //=========================================================================================
    //
    //    パブリック変数
    //
    //=========================================================================================
    public enum eAddtiveScene
    {
        /// <summary>
        /// Each value is an index into mcManage, so CheckSceneName, UpdateManage,
        /// IsReturnTitleEnable and DestructForReturnTitle all rely on this order matching the
        /// manager types stored at those slots.
        /// </summary>
        Gacha,
        UnitEdit,
        CardEnpower,
        CardTable,
        CardSale,
        MailReceive,
        MailSend,
        LordSelect,
        CastleSelect,
        SpecialityTable,
        BattleTable,
        BattleUnitSelect,
        Profile,
        GamesSetting,
        SearchTable,

        /// <summary>
        /// Max equals the number of add scenes (15) and sizes mcManage, so it must stay last or the
        /// array is too short for the values after it.
        /// </summary>
        Max,
    }

    /// <summary>
    /// Target view that InitMain restores on CastleMainManager after a sub-scene closes.
    /// Sub-managers report these as plain ints through GetMoveState or GetStateMoveNum, and the
    /// code casts those ints straight back to this enum.
    /// </summary>
    public enum eNextMainState
    {
        /// <summary>
        /// Numbering from 100 keeps these values apart from eNextUnitEditState, which starts at
        /// 200, because both are compared against the same int move state; eList is 101 and
        /// eListBuilding is 108.
        /// </summary>
        eMain = 100,
        eList = 101,
        eListBattleInvite,
        eListBattleFriendList,
        eListBattleMemberList,
        eListBattleHelper,
        eCastleMove,
        eFriendMain,
        eListBuilding,
    }

    /// <summary>
    /// Says whether unit edit opens in normal or sortie mode; eNormal is 200 and eSortie 201. These
    /// ints are also read back as move states: from CastleMainManager they open unit edit, from
    /// MailReceiveManager and the battle table eSortie opens battle unit selection, and from battle
    /// unit selection eSortie opens unit edit in sortie mode.
    /// </summary>
    public enum eNextUnitEditState
    {
        eNormal = 200,
        eSortie,
    }

    //=========================================================================================
    //
    //    定数
    //
    //=========================================================================================
    public const string  MY_SCENE_NAME = "CastleMaster";

    /// <summary>
    /// Top-level state of UpdateManage. Most add scenes use a pair: the Init state calls ManageInit
    /// once and moves on to the running state, which updates the sub-manager every frame until it
    /// asks to leave.
    /// </summary>
    public enum eState
    {
        /// <summary>
        /// LoadTexture is entered from Initialize and steps through updateLoadState; LoadEffect and
        /// then InitMain follow once the atlases and the loading indicator are ready.
        /// </summary>
        LoadTexture,
        LoadEffect,
        InitMain,            /// マップシーンの初期化中
        AskTutorialSkip,
        AskTutorialMode,
        WaitTownSave,
        /// <summary>
        /// These two wait states do nothing in UpdateManage; the tutorial-skip and tutorial-end
        /// server callbacks assign the next state themselves.
        /// </summary>
        WaitTutorialSkip_AddCard,
        WaitTutorialSkip_SetDeck,
        WaitFadeIn,
        WaitFadeOut,
        Main,
        WaitLoadAB,
        ErrorABLoad,

        InitGacha,
        Gacha,

        InitUnitEdit,
        UnitEdit,

        InitCardEnpower,
        CardEnpower,

        InitCardTable,
        CardTable,

        InitCardSale,
        CardSale,

        InitMailRecieve,
        MailReceive,

        InitMailSend,
        MailSend,

        InitLordSelect,
        LordSelect,

        InitCastleSelect,
        CastleSelect,

        InitSpecialityTable,
        SpecialityTable,

        InitBattleTable,
        BattleTable,

        InitBattleUnitSelect,
        BattleUnitSelect,

        /// <summary>
        /// Battle and Title have no case in UpdateManage, so being in either would reach the
        /// default branch and log an error; moves to battle or title switch clsGameMaster's mode
        /// instead of setting these.
        /// </summary>
        Battle,
        Title,

        InitProfile,
        Profile,

        InitGameSetting,
        GameSetting,

        InitSearchTable,
        SearchTable,

    }

    /// <summary>
    /// Current state of the castle state machine; it starts at Main, and Initialize replaces it
    /// with LoadTexture on a normal start.
    /// </summary>
    private eState mState = eState.Main;
    /// <summary>
    /// State recorded just before entering some sub-scenes (unit edit, mail send, lord select,
    /// castle select, speciality table, battle unit selection); MailSend and BattleUnitSelect read
    /// it to decide which scene to delete or which screen to go back to.
    /// </summary>
    private eState m_OldState = eState.Main;
    /// <summary>
    /// One sub-manager per eAddtiveScene slot, sized to Max. CheckSceneName fills every slot with a
    /// new instance, so the other methods that index it assume CheckSceneName has already run.
    /// </summary>
    private clsManageInheritance[] mcManage = new clsManageInheritance[(int)(eAddtiveScene.Max)];

    /// <summary>
    /// Written just before a state switches to InitMain (or to WaitFadeIn for lord select) and read
    /// by InitMain to pick how CastleMainManager's view is restored; it also decides whether the
    /// temporary battle entry info survives.
    /// </summary>
    private eNextMainState      m_NextMainState = eNextMainState.eMain;
    /// <summary>
    /// Read once the unit edit sub-manager finishes initializing, to tell UnitEditManager whether
    /// this is a sortie edit.
    /// </summary>
    private eNextUnitEditState  m_NextUnitEditState = eNextUnitEditState.eNormal;

    /// <summary>
    /// Steps of updateLoadState, advanced one per frame: four building atlases, four building UI
    /// atlases, the small icon atlas, a short margin, then eEnd.
    /// </summary>
    private enum LoadState
    {
        eSetBuilding11,
        eSetBuilding22,
        eSetBuilding33,
        eSetBuilding44,
        eSetBuildingUI11,
        eSetBuildingUI22,
        eSetBuildingUI33,
        eSetBuildingUI44,
        eCreateIcon,
        eMarginBegin,
        /// <summary>
        /// eMargin1 shares its value with eMarginBegin, and eMargin3 with eMarginEnd;
        /// updateLoadState spends one frame each on eMargin1 and eMargin2 and jumps from eMargin2
        /// straight to eEnd.
        /// </summary>
        eMargin1 = eMarginBegin,
        eMargin2,
        eMargin3,
        eMarginEnd = eMargin3,
        eEnd,

    }
    /// <summary>
    /// Current step of updateLoadState; Initialize resets it to eSetBuilding11 before entering
    /// LoadTexture.
    /// </summary>
    private LoadState m_eLoadState;


    /// <summary>
    /// uint.MaxValue marks that the estate effect step has not begun; updateLoadState sets it to 0
    /// when it begins. No code in this class sets it back to uint.MaxValue, so that begin step runs
    /// at most once per object.
    /// </summary>
    private uint mEstateEffectHandle = uint.MaxValue;

    /// <summary>
    /// Asset bundle downloader taken from CastleMainManager's GameObject during Initialize; the
    /// tutorial paths call Setup and Download on it and WaitLoadAB polls its answer.
    /// DestructForReturnTitle sets it back to null.
    /// </summary>
    private FirstAssetBundleManager m_ABManager;


    /// <summary>
    /// Static, so the day state outlives each castle object; Initialize compares it with the clock
    /// to decide whether the building atlas must be released and reloaded, and forces eDay during
    /// the tutorial.
    /// </summary>
    private static LocalClock.eDayState m_Daystate = LocalClock.GetDayState();
    /// <summary>
    /// Copied from TutorialMainManager when the tutorial ends in eABDownloading; CallbackSetDecks
    /// uses it for the 24-hour check.
    /// </summary>
    private DateTime tutorialStartTime;

    /// <summary>
    /// Returns the state the building atlases were loaded for, which can differ from the live
    /// clock, for example the forced eDay during the tutorial.
    /// </summary>
    public static LocalClock.eDayState GetDayState()
    {
        return m_Daystate;
    }

    /// <summary>
    /// True from the first estate-effect step in updateLoadState until the LoadEffect state clears
    /// it.
    /// </summary>
    private bool mbLoadingEstateEffect = false;
    /// <summary>
    /// Set when a sub-scene is chosen and cleared once that sub-manager reports IsInitialized.
    /// While it is set, most running states ignore the sub-manager's move state, and several use
    /// the moment it clears to delete CastleMainManager or the previous scene.
    /// </summary>
    private bool mbWaitInitialize = false;

    /// <summary>
    /// Handle of the additive CastleMaster load begun on the first Initialize call; later calls
    /// poll its isDone.
    /// </summary>
    private AsyncOperation mLoadOperation;

    /// <summary>
    /// Event characters, initialized in Initialize and released before every switch to battle and
    /// in DestructForReturnTitle.
    /// </summary>
    CastleEventChara m_EventChara = new CastleEventChara();

    public CastleEventChara GetEventChara()
    {
        return m_EventChara;
    }




    /// <summary>
    /// Hooks from clsManageInheritance: ManageInit starts Initialize, ManageUpdate runs the state
    /// machine each frame, ManageDelete hides the castle. UpdateManage keeps calling Initialize
    /// until it completes, so ManageInit only needs to start it.
    /// </summary>
    override public void ManageInit()
    {
        Initialize();
    }
    override public void ManageUpdate()
    {
        UpdateManage();
    }
    override public void ManageDelete()
    {
        Deleted();
    }

    /// <summary>
    /// Asked with a scene name whether it belongs to the castle. Every call first replaces all
    /// fifteen sub-managers with new instances, then calls SkipConstruct on the one whose add-scene
    /// name matches; a match also stores the name in mCallSceneStr, which later makes Initialize
    /// skip the texture loading start.
    /// </summary>
    override public bool CheckSceneName(string name)
    {
        mcManage[(int)eAddtiveScene.Gacha]              = new AddCastleShopGachaManager();
        mcManage[(int)eAddtiveScene.UnitEdit]           = new AddCastleUnitEditManager ();
        mcManage[(int)eAddtiveScene.CardEnpower]        = new AddCastleCardEnpowerManager();
        mcManage[(int)eAddtiveScene.CardTable]          = new AddCastleCardTableManager();
        mcManage[(int)eAddtiveScene.CardSale]           = new AddCastleCardSaleManager();
        mcManage[(int)eAddtiveScene.MailReceive]        = new AddCastleMailReceiveManager();
        mcManage[(int)eAddtiveScene.MailSend]           = new AddCastleMailSendManager();
        mcManage[(int)eAddtiveScene.LordSelect]         = new AddLordSelectManager();
        mcManage[(int)eAddtiveScene.CastleSelect]       = new AddCastleSelectManager();
        mcManage[(int)eAddtiveScene.SpecialityTable]    = new AddSpecialityTableManager();
        mcManage[(int)eAddtiveScene.BattleTable]        = new AddBattleTableManager();
        mcManage[(int)eAddtiveScene.BattleUnitSelect]   = new AddBattleUnitSelectManager();
        mcManage[(int)eAddtiveScene.Profile]            = new AddCastleProfileManager();
        mcManage[(int)eAddtiveScene.GamesSetting]       = new AddGameSettingManager();
        mcManage[(int)eAddtiveScene.SearchTable]        = new AddSearchTableManager();


        bool result = false;
        // The checks are separate ifs, but the names all differ, so at most one matches;
        // "AddCardSale" marks only the CardSale slot and returns true, while any other name
        // returns false and leaves mCallSceneStr unchanged.
        if (name == "AddShopGacha" )                { mcManage[(int)eAddtiveScene.Gacha].SkipConstruct();              result = true; }
        if (name == "AddUnitEdit")                  { mcManage[(int)eAddtiveScene.UnitEdit].SkipConstruct();           result = true; }
        if (name == "AddCardEnpower")               { mcManage[(int)eAddtiveScene.CardEnpower].SkipConstruct();        result = true; }
        if (name == "AddCardTable" )                { mcManage[(int)eAddtiveScene.CardTable].SkipConstruct();          result = true; }
        if (name == "AddCardSale" )                 { mcManage[(int)eAddtiveScene.CardSale].SkipConstruct();           result = true; }
        if (name == "AddMailReceive" )              { mcManage[(int)eAddtiveScene.MailReceive].SkipConstruct();        result = true; }
        if (name == "AddMailSend")                  { mcManage[(int)eAddtiveScene.MailSend].SkipConstruct();           result = true; }
        if (name == "AddLordSelect")                { mcManage[(int)eAddtiveScene.LordSelect].SkipConstruct();         result = true; }
        if (name == "AddCastleSelect" )             { mcManage[(int)eAddtiveScene.CastleSelect].SkipConstruct();       result = true; }
        if (name == "AddSpecialityTable" )          { mcManage[(int)eAddtiveScene.SpecialityTable].SkipConstruct();    result = true; }
        if (name == "AddBattleTable" )              { mcManage[(int)eAddtiveScene.BattleTable].SkipConstruct();        result = true; }
        if (name == "AddBattleUnitSelect" )         { mcManage[(int)eAddtiveScene.BattleUnitSelect].SkipConstruct();   result = true; }
        if (name == "AddProfile")                   { mcManage[(int)eAddtiveScene.Profile].SkipConstruct();            result = true; }
        if (name == "AddGameSetting" )              { mcManage[(int)eAddtiveScene.GamesSetting].SkipConstruct();       result = true; }
        if (name == "AddSearchTable" )              { mcManage[(int)eAddtiveScene.SearchTable].SkipConstruct();        result = true; }

        if ( result ) mCallSceneStr = name;
        return result;
    }

    /// <summary>
    /// Runs in two phases. The first call starts the additive CastleMaster load and sets
    /// mConstructFlag; each later call returns at once until the load is done, then finishes setup
    /// and sets mInitializeFlag so UpdateManage starts its state machine.
    /// </summary>
    private void Initialize()
    {
        // Cleared up front so that while the load is still running, UpdateManage keeps routing its
        // frames back here.
        mInitializeFlag = false;
        if (!mConstructFlag)
        {
            // Set before the load so the next call takes the polling branch instead of starting a
            // second load.
            mConstructFlag = true;

            // メインシーンをロードする
            mLoadOperation = Application.LoadLevelAdditiveAsync(MY_SCENE_NAME);
        }
        else 
        {
            // Returning here leaves mInitializeFlag false, so UpdateManage calls Initialize again
            // next frame.
            if ( !mLoadOperation.isDone )
            {
                return;
            }

            // ロードインジケーターを消す
            LoadingIndicater.Instance.Deactivate();

            // シーンコンストラクト完了

            // シーン初期化
            mInitializeFlag = true;
            mStateMoveNum = -1;

            // メインシーンは、見えない砦になる
            if (CastleMainManager.Instance.gameObject.layer <= (int)clsCommonDefine.eLayer.Edit)
            {
                // DispOn is only called when the object's layer is at or below the Edit layer
                // value; higher layers are left as they are.
                clsNguiRenderSupport.DispOn( CastleMainManager.Instance.gameObject );
            }

            // m_Daystate still holds the state of the last load here; if the clock has moved, for
            // example from day to night, the old building atlas is released so StartLoadingAssets
            // loads the one for the current state.
            if(m_Daystate != LocalClock.GetDayState())
            {
                BuildingAtlasLoader.GetInstance().Release();
            }

                
            //チュートリアルの場合は強制的にDayステートで表示させる
            if((TutorialMainManager.Instance != null) && TutorialMainManager.Instance.checkTutorial)
            {
                m_Daystate = LocalClock.eDayState.eDay;
            }
            else
            {
                m_Daystate = LocalClock.GetDayState();
            }

            // 城メインコントローラ起動
            CastleMainManager.Instance.gameObject.SetActive(true);
            // The GameObject is switched on only for Setup and off again; it stays hidden through
            // texture loading until InitMain activates it.
            CastleMainManager.Instance.Setup();
            CastleMainManager.Instance.gameObject.SetActive(false);

            // Fetched after Setup; the tutorial skip and end paths use this reference to download
            // the second asset bundle set.
            m_ABManager = CastleMainManager.Instance.gameObject.GetComponent<FirstAssetBundleManager>();

            m_EventChara.Initialize();

            // 初期化でシーンをそのまま表示
            if ( mCallSceneStr == string.Empty )
            {
                // リソースのロードが必要なら始める
                int num = StartLoadingAssets();
                // A positive count sizes and shows the loading gauge; updateLoadState hides it
                // again once the loading indicator is active.
                if (num > 0)
                {
                    LoadingGage.Instance.SetAssetLoadData(num);
                    LoadingGage.Instance.gameObject.SetActive(true);
                }

                // テクスチャの貼り付け
                m_eLoadState = LoadState.eSetBuilding11;
                // The texture steps restart from the first building atlas each time initialization
                // completes; when CheckSceneName recorded an add-scene name, this block is skipped
                // and mState keeps its previous value.
                mState = eState.LoadTexture;
            }



        }
    }

    /// <summary>
    /// Starts the small icon and building atlas loads as side effects of their checks, passing the
    /// current m_Daystate to the building loader; the count it returns is the one read from
    /// DynamicAssetMaker's load info, and Initialize shows the gauge only when it is positive.
    /// </summary>
    private int StartLoadingAssets()
    {
        int num = 0;

        // 小さなアイコンがロードが必要か
        if (SmallIconLoader.GetInstance().LoadCastle())
        {
            num++;
        }

        // 施設のロードが必要か
        if (BuildingAtlasLoader.GetInstance().Load( m_Daystate ))
        {
            num+=4;
        }

        // ダイナミックテクスチャアトラスのロードが必要か
        num = (int)DynamicAssetMaker.Instance.GetLoadInfo();

        return num;
    }

    /// <summary>
    /// Per-frame body of ManageUpdate. Until Initialize has completed, each frame goes to
    /// Initialize and returns; afterwards one case of mState runs per frame, and a case that
    /// changes mState takes effect from the next frame.
    /// </summary>
    private void UpdateManage()
    {
        if (!mInitializeFlag)
        {
            Initialize();
            return;
        }

        switch (mState)
        {
        ///------------------------------------
        case eState.LoadTexture:
            // Its return value is ignored; updateLoadState moves mState on by itself when the
            // loading sequence is done.
            updateLoadState();
            break;


        ///------------------------------------
        case eState.LoadEffect:
            // 渦エフェクトロード中
            if (mbLoadingEstateEffect)
            {
                // This state clears the flag and leaves on the same frame; nothing else is waited
                // for here.
                mbLoadingEstateEffect = false;
            }

            // A tutorial still in eLoad with neither checkTutorial nor isStartTutorial set will
            // not be started, so it is ended before the castle main comes up.
            if ( TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eLoad &&
                !TutorialMainManager.Instance.checkTutorial && !TutorialMainManager.Instance.isStartTutorial)
            {
                TutorialMainManager.EndTutorial();
            }

            // メインに飛ぶ
            m_NextMainState = eNextMainState.eMain;
            mState         = eState.InitMain;
            break;




        ///------------------------------------
        case eState.InitMain:
            // First point where CastleMainManager is shown after loading or after a sub-scene;
            // mState becomes Main here, but the tutorial and view-restoring code below still runs
            // this frame.
            CastleMainManager.Instance.gameObject.SetActive(true);
            
            mState = eState.Main;

            // Only a tutorial waiting in eLoad and flagged to run is handled; both flags are
            // cleared first so this block does not repeat on a later InitMain.
            if ( TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eLoad &&
                (TutorialMainManager.Instance.checkTutorial || TutorialMainManager.Instance.isStartTutorial))
            {              
                TutorialMainManager.Instance.checkTutorial    = false;
                TutorialMainManager.Instance.isStartTutorial  = false;

                // The stored tutorial state is compared with 136: below it, a player at level 1 or
                // lower starts the tutorial and a higher-level player has every tutorial marked
                // eEnd; at or above it, the state is set to exactly 136. The last two paths clear
                // the battle entry and save locally.
                if (UserDataManager.Instance.GetPlayerDataManager().tutorialState < 136)
                {
                    if (UserDataManager.Instance.GetPlayerDataManager().level <= 1)
                    {
                        TutorialMainManager.Instance.gameObject.SetActive(true);
                        clsNguiRenderSupport.DispOn( TutorialMainManager.Instance.gameObject );
                        TutorialMainManager.Instance.Setup();
                        TutorialMainManager.Instance.StartProc();
                    }
                    else // チュートリアルレベルでなければ
                    {
                        TutorialMainManager.EndTutorial();

                        // All eight tutorial state fields are set to eEnd before the local save
                        // below.
                        UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState = (int)TutorialMainManager.eState.eEnd;
                        UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)TutorialMainManager.eState.eEnd;

                        // Cleared and stored into player data before Save, so the save file holds
                        // the cleared entry.
                        BattleEntryInfo.Clear();
                        BattleEntryInfo.StoreToPlayerData();
                        LocalSaveDataManager.Instance.Save();
                    }
                }
                else
                {
                    TutorialMainManager.EndTutorial();

                    UserDataManager.Instance.GetPlayerDataManager().tutorialState = 136;

                    BattleEntryInfo.Clear();
                    BattleEntryInfo.StoreToPlayerData();
                    LocalSaveDataManager.Instance.Save();
                }
            }

            // メインに戻るときにバトル関連情報をリセット
            if (m_NextMainState != eNextMainState.eListBattleHelper)
            {
                // Fresh battle entry info with a new regulation is made on every return except to
                // the battle helper list, which is reached from battle unit selection and keeps
                // the entry that scene was building.
                GlobalData.GetInstance().tempBattleEntryInfo = new GlobalData.TempBattleEntryInfo();
                GlobalData.GetInstance().tempBattleEntryInfo.regulation = new RDHTypes.BattleRegulation();
            }

            // Every eNextMainState value has a case. eMain and eList fade out only if the castle
            // was showing a list or another scene and the fade-in has finished, and eMain also
            // closes the list; the battle list targets open the matching CastleListManager page.
            switch (m_NextMainState)
            {
            case eNextMainState.eMain:
                if (    (CastleMainManager.Instance.GetState() == CastleMainManager.eState.eList) || 
                        (CastleMainManager.Instance.GetState() == CastleMainManager.eState.eOtherScene)) 
                {
                    if (LoadAnimManager.Instance.IsEndFadeIn())
                    {
                        LoadAnimManager.Instance.FadeOut();
                    }
                }
                CastleMainManager.Instance.CloseListForBaseManager(true);

                break;
            case eNextMainState.eList:
                if ((CastleMainManager.Instance.GetState() == CastleMainManager.eState.eList) || 
                        (CastleMainManager.Instance.GetState() == CastleMainManager.eState.eOtherScene)) 
                {
                    if (LoadAnimManager.Instance.IsEndFadeIn())
                    {
                        LoadAnimManager.Instance.FadeOut();
                    }
                }
                break;
            case eNextMainState.eFriendMain:
                CastleMainManager.Instance.ReturnFriendMainForBaseManager();
                break;
            case eNextMainState.eListBattleInvite:
                CastleMainManager.Instance.ChangeListForBaseManager(CastleListManager.eState.eBattleFriendInvite);
                break;
            case eNextMainState.eListBattleFriendList:
                CastleMainManager.Instance.ChangeListForBaseManager(CastleListManager.eState.eBattleFriendTable);
                break;
            case eNextMainState.eListBattleHelper:
                CastleMainManager.Instance.ChangeListForBaseManager(CastleListManager.eState.eBattleHelperList);
                break;
            case eNextMainState.eListBattleMemberList:
                CastleMainManager.Instance.ChangeListForBaseManager(CastleListManager.eState.eBattleMemberTable);
                break;
            // Setup runs a second time to rebuild the castle main after castle or lord selection
            // asked for eCastleMove.
            case eNextMainState.eCastleMove:
                CastleMainManager.Instance.CloseListForBaseManager(false);
                CastleMainManager.Instance.Setup();
                break;
            case eNextMainState.eListBuilding:
                // The building shop list opens only if the fade-in has already finished this
                // frame; otherwise nothing is opened, since mState is already Main.
                if ( LoadAnimManager.Instance.IsEndFadeIn() )
                {
                    CastleMainManager.Instance.ChangeListForBaseManager(CastleListManager.eState.eSpecialityBuildingShop);
                }
                break;
            }

            break;




        ///------------------------------------
        case eState.AskTutorialSkip:
            {
                // Polled each frame; any answer other than No or Yes keeps this state. Both
                // answers close the window, show the indicator and start a town save; Yes also
                // ends the tutorial, enables the GPS and battle buttons and writes the commander
                // into the save.
                ConfirmWindow.eAnswer eID = ConfirmWindow.Instance.GetAnswer();
                if (eID == ConfirmWindow.eAnswer.eNo)
                {
                    ConfirmWindow.Instance.Close();
                    LoadingIndicater.Instance.Activate(true);
                    KickInitTownSave(false);

                    mState = eState.WaitTownSave;
                }
                else if (eID == ConfirmWindow.eAnswer.eYes)
                {
                    ConfirmWindow.Instance.Close();
                    TutorialMainManager.EndTutorial();
                    LoadingIndicater.Instance.Activate(true);
                    CastleMainManager.Instance.EnableGPSButton();
                    CastleMainManager.Instance.EnableBattleButton();
                    KickInitTownSave(true);

                    mState = eState.WaitTownSave;
                }
            }
            break;




        ///------------------------------------
        case eState.WaitTownSave:
            RDHTownSave rdhSave;
            // While WaitForTownSave returns false the whole update returns, and this state is
            // polled again next frame.
            if (!BBwww.WaitForTownSave(out rdhSave))
            {
                return;
            }

            // 次は、カードセーブ
            if (TutorialMainManager.Instance != null)
            {
                // チュートリアルを再開させる場合はアドバイスメッセージを表示
                ConfirmWindow.Instance.Close();
                // A live tutorial manager means the tutorial resumes: it is set up and started
                // behind a fade-in, and WaitFadeIn then finishes showing the castle.
                CommonBlackBoardController.Instance.Hide();
                TutorialMainManager.Instance.gameObject.SetActive(true);
                clsNguiRenderSupport.DispOn( TutorialMainManager.Instance.gameObject );
                TutorialMainManager.Instance.Setup();
                TutorialMainManager.Instance.StartProc();
                LoadAnimManager.Instance.FadeIn();
                mState = eState.WaitFadeIn;
            }
            else
            {
                // Otherwise the skip path runs: seven tutorial state fields are marked eEnd and
                // saved, then DeckSave_TutorialSkipProc starts the server chain that sets the deck
                // and profile and checks the asset download.
                GlobalData.GetInstance().justTutorialEnd = true;
                CommonBlackBoardController.Instance.Hide();
                ConfirmWindow.Instance.Close();
                CastleMainManager.Instance.EnableBattleButton();
                CastleMainManager.Instance.m_EstateDisp.UpdateDisp();
                UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)TutorialMainManager.eState.eEnd;
                UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState = (int)TutorialMainManager.eState.eEnd;
                UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)TutorialMainManager.eState.eEnd;
                UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)TutorialMainManager.eState.eEnd;
                UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState = (int)TutorialMainManager.eState.eEnd;
                UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState = (int)TutorialMainManager.eState.eEnd;
                UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)TutorialMainManager.eState.eEnd;

                LocalSaveDataManager.Instance.Save();
                // DeckSave_TutorialSkipProc sets mState itself, so this case leaves the state to
                // that chain.
                DeckSave_TutorialSkipProc();
                CastleMainManager.Instance.SetupSearchButton();
            }

            break;


        ///------------------------------------
        case eState.WaitTutorialSkip_AddCard:
            // Idle while the Add_Commanders request runs; its callback moves on to
            // WaitTutorialSkip_SetDeck.
            break;


        ///------------------------------------
        case eState.WaitTutorialSkip_SetDeck:
            // Idle while the deck save runs; the following callbacks eventually set WaitLoadAB or
            // Main.
            break;


        ///------------------------------------
        case eState.AskTutorialMode:

            break;


        ///------------------------------------
        case eState.WaitFadeIn:
            // Waits for the fade-in to cover the screen before swapping scenes underneath it. Lord
            // select's eMain return also comes through here, which is why the LordSelect
            // sub-manager is deleted at this point rather than in its own state.
            if (LoadAnimManager.Instance.IsEndFadeIn())
            {
                if( TutorialMainManager.Instance != null )
                {
                    // During the tutorial the castle gets its tutorial setup, and in the prologue
                    // explanation step it also loads its castle data from the admin tool data.
                    CastleMainManager.Instance.AfterSetup_InTutorial();

                    if( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.ePrologue_00_Explanation )
                    {
                        CastleMainManager.Instance.SetCastleDataFromAdminToolData();
                    }
                }

                mcManage[(int)eAddtiveScene.LordSelect].ManageDelete();
                CastleMainManager.Instance.gameObject.SetActive(true);
                LoadAnimManager.Instance.FadeOut();
                mState = eState.WaitFadeOut;
            }
            break;




        ///------------------------------------
        case eState.WaitFadeOut:
            // Once the fade-out has finished, the UI barrier is removed and the indicator hidden,
            // handing input back in Main.
            if (LoadAnimManager.Instance.IsEndFadeOut())
            {
                CastleMainManager.Instance.m_UIBarrier.SetActive(false);
                LoadingIndicater.Instance.Deactivate();
                mState = eState.Main;
            }
            break;




        ///------------------------------------
        case eState.Main:

            // チュートリアルバトルリザルト後のチュートリアル部分のUpdate
            if (TutorialMainManager.Instance != null)
            {
                // True while the castle shows main or list and a tutorial waits in eLoad to start.
                // Then, once the fade-out has ended, the frame stops here without updating the
                // castle main or checking moves; while the fade still runs, the tutorial is not
                // updated but the rest of Main is.
                bool waitTutorialStart =
                    ( ( CastleMainManager.Instance.GetState() == CastleMainManager.eState.eMain ) ||
                      ( CastleMainManager.Instance.GetState() == CastleMainManager.eState.eList ) ) &&
                    TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eLoad &&
                    ( TutorialMainManager.Instance.checkTutorial || TutorialMainManager.Instance.isStartTutorial );

                if (waitTutorialStart)
                {
                    if (LoadAnimManager.Instance.IsEndFadeOut())
                    {
                        break;
                    }
                }
                else
                {
                    TutorialMainManager.Instance.UpdateMain();
                }

                // When the tutorial reports its end, eABDownloading starts the tutorial-end save
                // chain; any other ending deletes and ends the tutorial here, first saving eEnd
                // and ending the battle when it ended at eChapter03_END.
                if (TutorialMainManager.Instance.IsEndTutorial())
                {
                    if ( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eABDownloading )
                    {
                        FoxPlugin.sendLtv(2392, LocalSaveDataManager.Instance.GetSystemData().playerID.ToString());
                        UnityEngine.Debug.Log("FoxPlugin.sendLtv(2392)");

                        // Kept for CallbackSetDecks, which sends the player to the title if the
                        // save completes outside 24 hours of this time.
                        tutorialStartTime = TutorialMainManager.Instance.tutorialStartTime;

                        GlobalData.GetInstance().justTutorialEnd = true;

                        // The UI barrier and indicator stay up until CallbackSetDecks or
                        // WaitFadeOut removes them.
                        CastleMainManager.Instance.m_UIBarrier.SetActive(true);
                        CastleMainManager.Instance.m_EstateDisp.UpdateDisp();
                        LoadingIndicater.Instance.Activate(true);
                        DeckSave_TutorialEndProc();
                    }
                    else
                    {
                        if (TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eChapter03_END)
                        {
                            UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)TutorialMainManager.eState.eEnd;
                            LocalSaveDataManager.Instance.Save();

                            TutorialMainManager.Instance.KickEndBattle();
                        }

                        TutorialMainManager.Instance.Delete();
                        TutorialMainManager.EndTutorial();
                        CastleMainManager.Instance.SetupSearchButton();
                    }
                }
            }

            // The castle main updates on every Main frame except after the early break above; it
            // sets the move state that the checks below read.
            CastleMainManager.Instance.UpdateMain();

            // 城メインが取得した情報を元に、必要ならシーンを次の状態に進める
            // シーンの遷移でロードが必要なら始める
            if (LoadAnimManager.Instance.IsEndFadeIn() || LoadAnimManager.Instance.IsEndFadeOut())
            {
                // Moves are acted on only when a fade-in or fade-out has finished, so a scene
                // switch never starts mid-fade. Most branches delete and hide the castle main at
                // once; mail, lord select and castle select keep it behind the loading indicator
                // until the sub-scene is initialized, and battle and title hand over to
                // clsGameMaster without setting mState.
                if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_GACHA)                // ガシャシーンへの移動を告げる
                {
                    mbWaitInitialize = true;

                    mState = eState.InitGacha;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_UNIT_EDIT)                // 配属シーンへの移動を告げる
                {
                    mbWaitInitialize = true;

                    m_NextUnitEditState = eNextUnitEditState.eNormal;

                    m_OldState = mState;
                    mState = eState.InitUnitEdit;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);

                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_CHINJU_ENPOWER)                // カード思案シーンへの移動を告げる
                {
                    mbWaitInitialize = true;

                    mState = eState.InitCardEnpower;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_CHINJU_TABLE)                // カード表示シーンへの移動を告げる
                {
                    mbWaitInitialize = true;

                    mState = eState.InitCardTable;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_CHINJU_SALE)                // カード売却へ
                {
                    mbWaitInitialize = true;

                    mState = eState.InitCardSale;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_BATTLE)                        // バトルシーンへの移動を告げる
                {
                    // Battle: the castle main, building atlas and event characters are released
                    // first, then clsGameMaster is switched to Battle mode; mState stays Main.
                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                    DestroyBuilding();
                    m_EventChara.ReleaseAll();
                    clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Battle);
                    LoadingIndicater.Instance.Activate(true);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_TITLE)                        // タイトルシーンへの移動を告げる
                {
                    // Title: the game master is forced back to the title and both the player save
                    // and the system save are written; mState is not changed here.
                    clsGameMaster.ForceReturnTitle();
                    clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Title);
                    LocalSaveDataManager.Instance.Save();
                    LocalSaveDataManager.Instance.SaveSystem();
                }
                else if (CastleMainManager.Instance.GetMoveState() == (int)eNextUnitEditState.eNormal || 
                            CastleMainManager.Instance.GetMoveState() == (int)eNextUnitEditState.eSortie)
                {
                    // The castle main can also report eNormal (200) or eSortie (201) directly; the
                    // raw value is cast to eNextUnitEditState so UnitEdit later passes sortie mode
                    // to UnitEditManager.
                    mbWaitInitialize = true;

                    m_NextUnitEditState = (eNextUnitEditState)CastleMainManager.Instance.GetMoveState();

                    mState = eState.InitUnitEdit;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if( CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_MAIL_TABLE )
                {
                    // For mail the castle main stays active while the indicator shows; the
                    // MailReceive state deletes the castle main once the mail scene is
                    // initialized.
                    mbWaitInitialize = true;

                    mState = eState.InitMailRecieve;

                    LoadingIndicater.Instance.Activate(true);
                }
                else if( CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_MAIL_SEND )
                {
                    // m_OldState = Main tells MailSend, once initialized, to delete the castle
                    // main and, on an eList result, to return to the castle.
                    mbWaitInitialize = true;

                    m_OldState = mState;
                    mState = eState.InitMailSend;

                    LoadingIndicater.Instance.Activate(true);
                }
                else if( CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_LORD_SELECT )            // 支配者選択シーンに移動を告げる
                {
                    mbWaitInitialize = true;

                    m_OldState = mState;
                    mState = eState.InitLordSelect;

                    LoadingIndicater.Instance.Activate(true);
                }
                else if( CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_CASTLE_SELECT )            // 城選択シーンへの移動を告げる
                {
                    mbWaitInitialize = true;

                    m_OldState = mState;
                    mState = eState.InitCastleSelect;

                    LoadingIndicater.Instance.Activate(true);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_SPECIALITY_TABLE)
                {
                    m_OldState = mState;
                    mbWaitInitialize = true;

                    mState = eState.InitSpecialityTable;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_BATTLE_TABLE)
                {
                    mbWaitInitialize = true;

                    mState = eState.InitBattleTable;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_BATTLE_UNIT)
                {
                    mbWaitInitialize = true;

                    mState = eState.InitBattleUnitSelect;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_PROFILE)
                {
                    mbWaitInitialize = true;

                    mState = eState.InitProfile;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_SETTING)
                {
                    mbWaitInitialize = true;

                    mState = eState.InitGameSetting;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
                else if (CastleMainManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_SEARCH_TABLE)
                {
                    mbWaitInitialize = true;

                    mState = eState.InitSearchTable;

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                }
            }

            break;

        ///------------------------------------
        case eState.WaitLoadAB:
            // Polls the downloader each frame; answers other than eDone and eError keep waiting.
            FirstAssetBundleManager.eAnswer abAnswer = m_ABManager.GetAnswer();

            if (abAnswer == FirstAssetBundleManager.eAnswer.eDone)
            {
                LoadAnimManager.Instance.FadeOut();
                // A stored tutorial state of 496 is replaced by 136 and the tutorial is told to
                // progress; other values are left alone.
                if (UserDataManager.Instance.GetPlayerDataManager().tutorialState == 496)
                {
                    UserDataManager.Instance.GetPlayerDataManager().tutorialState = 136;
                    TutorialMainManager.KickTutorialProgress();
                }
                mState = eState.WaitFadeOut;
            }
            else if (abAnswer == FirstAssetBundleManager.eAnswer.eError)
            {
                //エラーウィンドウ表示
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
                ErrorWindow.Instance.Open();
                mState = eState.ErrorABLoad;
            }

            break;

        ///------------------------------------
        case eState.ErrorABLoad:

            // OKが押されたら、エラーウィンドウを閉じる
            if (ErrorWindow.Instance.IsPushButton())
            {
                CommonBlackBoardController.Instance.Hide();
                ErrorWindow.Instance.Close();
            }

            // The retry starts once the window state is eClose: the download is set up again with
            // eSecond and polled in WaitLoadAB, so each failure repeats this loop, with no limit
            // on retries.
            if (ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
            {
                m_ABManager.Setup(FirstAssetBundleManager.eDownloadKind.eSecond);
                m_ABManager.Download();
                mState = eState.WaitLoadAB;
            }

            break;

        ///------------------------------------
        case eState.InitGacha:
            // Each Init state calls ManageInit once and switches immediately; mbWaitInitialize was
            // already set by the state that chose this scene.
            mcManage[(int)eAddtiveScene.Gacha].ManageInit();
            mState = eState.Gacha;
            break;
        case eState.Gacha:
            // The tutorial is updated only in the gacha explanation steps 03 to 07, and deleted
            // and ended here if it reports its end.
            if (TutorialMainManager.Instance != null &&
                ((TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eGacha_03_Explanation &&
                    TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eGacha_07_Explanation) ||
                (TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eGacha_03_Explanation &&
                    TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eGacha_07_Explanation)))
            {
                TutorialMainManager.Instance.UpdateMain();
                if (TutorialMainManager.Instance.IsEndTutorial())
                {
                    TutorialMainManager.Instance.Delete();
                    TutorialMainManager.EndTutorial();
                }
            }
            
            // The sub-manager updates before the init and move checks, so a move it sets this
            // frame is acted on in the same frame.
            mcManage[(int)eAddtiveScene.Gacha].ManageUpdate();
            
            // While initialization is pending the move state is not read; afterwards eList or
            // eMain deletes the gacha and returns through InitMain with that target.
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.Gacha].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else if (ShopGachaManager.Instance.GetMoveState() == (int)eNextMainState.eList ||
                        ShopGachaManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)ShopGachaManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.Gacha].ManageDelete();
                mState = eState.InitMain;
            }
            break;



        ///------------------------------------
        case eState.InitUnitEdit:
            mcManage[(int)eAddtiveScene.UnitEdit].ManageInit();
            mState = eState.UnitEdit;
            break;


        ///------------------------------------
        case eState.UnitEdit:

            if( TutorialMainManager.Instance != null )
            {
                if (    ( TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eUnitEdit_03_Explanation    && TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eUnitEdit_05_TouchReturn ) ||
                        ( TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eUnitEdit_03_Explanation   && TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eUnitEdit_05_TouchReturn ) )
                {
                    TutorialMainManager.Instance.UpdateMain();
                }
            }
            
            mcManage[(int)eAddtiveScene.UnitEdit].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.UnitEdit].IsInitialized())
                {
                    // Sortie mode is pushed once, right after the unit edit scene is initialized,
                    // using the value chosen when the edit was requested.
                    UnitEditManager.Instance.SetSortie(m_NextUnitEditState == eNextUnitEditState.eSortie);
                    mbWaitInitialize = false;
                }
            }
            else if (UnitEditManager.Instance.GetMoveState() == (int)eNextMainState.eList)
            {
                m_NextMainState = (eNextMainState)UnitEditManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.UnitEdit].ManageDelete();
                mState = eState.InitMain;
            }
            else if (UnitEditManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)UnitEditManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.UnitEdit].ManageDelete();
                mState = eState.InitMain;
            }
            else if (UnitEditManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_BATTLE)
            {
                // ロードアニメーション完了を待つ
                if (LoadAnimManager.Instance.IsEndFadeIn() || LoadAnimManager.Instance.IsEndFadeOut())
                {
                    // A battle request waits for a finished fade, then tears down the castle,
                    // buildings, event characters and the unit edit scene before switching to
                    // Battle mode; until then the state stays UnitEdit.
                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);
                    DestroyBuilding();
                    m_EventChara.ReleaseAll();
                    mcManage[(int)eAddtiveScene.UnitEdit].ManageDelete();
                    clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Battle);
                    LoadingIndicater.Instance.Activate(true);
                }
            }
            else if (UnitEditManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_BATTLE_UNIT)
            {
                // Moves to battle unit selection without changing m_OldState, so that scene's
                // return choice uses whatever state was stored before unit edit.
                mbWaitInitialize = true;

                mState = eState.InitBattleUnitSelect;

                mcManage[(int)eAddtiveScene.UnitEdit].ManageDelete();
            }
            break;


        ///------------------------------------
        case eState.InitCardEnpower:
            mcManage[(int)eAddtiveScene.CardEnpower].ManageInit();
            mState = eState.CardEnpower;
            break;


        ///------------------------------------
        case eState.CardEnpower:

            if (TutorialMainManager.Instance != null)
            {
                // Tutorial updates run only in the unit enpower steps 04 to 07, but IsEndTutorial
                // is checked whenever a tutorial manager exists.
                if (TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eUnitEnpower_04_Explanation && TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eUnitEnpower_07_Explanation)
                {
                    TutorialMainManager.Instance.UpdateMain();
                }

                if(TutorialMainManager.Instance.IsEndTutorial())
                {
                    TutorialMainManager.Instance.Delete();
                    TutorialMainManager.EndTutorial();
                }
            }

            mcManage[(int)eAddtiveScene.CardEnpower].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.CardEnpower].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else if (CardEnpowerManager.Instance.GetMoveState() == (int)eNextMainState.eList ||
                        CardEnpowerManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)CardEnpowerManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.CardEnpower].ManageDelete();
                mState = eState.InitMain;
            }
            else if (CardEnpowerManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_TITLE)
            {
                // Card enpower and card sale can also send the player to the title, with the same
                // force-return and two saves as the castle main.
                clsGameMaster.ForceReturnTitle();
                clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Title);
                LocalSaveDataManager.Instance.Save();
                LocalSaveDataManager.Instance.SaveSystem();
            }
            break;


        ///------------------------------------
        case eState.InitCardTable:
            mcManage[(int)eAddtiveScene.CardTable].ManageInit();
            mState = eState.CardTable;
            break;
        case eState.CardTable:
            mcManage[(int)eAddtiveScene.CardTable].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.CardTable].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else if (CardTableManager.Instance.GetMoveState() == (int)eNextMainState.eList ||
                        CardTableManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)CardTableManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.CardTable].ManageDelete();
                mState = eState.InitMain;
            }
            break;




        ///------------------------------------
        case eState.InitCardSale:
            mcManage[(int)eAddtiveScene.CardSale].ManageInit();
            mState = eState.CardSale;
            break;
        case eState.CardSale:
            mcManage[(int)eAddtiveScene.CardSale].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.CardSale].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else if (CardSaleManager.Instance.GetMoveState() == (int)eNextMainState.eList ||
                        CardSaleManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)CardSaleManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.CardSale].ManageDelete();
                mState = eState.InitMain;
            }
            else if (CardSaleManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_TITLE)
            {
                clsGameMaster.ForceReturnTitle();
                clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Title);
                LocalSaveDataManager.Instance.Save();
                LocalSaveDataManager.Instance.SaveSystem();
            }
            break;




        ///------------------------------------
        case eState.InitMailRecieve:
            mcManage[(int)eAddtiveScene.MailReceive].ManageInit();
            mState = eState.MailReceive;
            break;
        case eState.MailReceive:
            mcManage[(int)eAddtiveScene.MailReceive].ManageUpdate();
            // Unlike most scenes, the castle main is deleted only after the mail scene is
            // initialized, and the move check below is not in an else, so it runs even while
            // initialization is pending.
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.MailReceive].IsInitialized())
                {
                    // 咳する前にメインを殺し
                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);

                    mbWaitInitialize = false;
                    LoadingIndicater.Instance.Deactivate();
                }
            }
            if( MailReceiveManager.Instance.GetMoveState() == (int)eNextMainState.eList ||
                MailReceiveManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)MailReceiveManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.MailReceive].ManageDelete();
                mState = eState.InitMain;
            }
            else if( MailReceiveManager.Instance.GetMoveState() == CastleMainManager.MOVE_STATE_MAIL_SEND )
            {
                // Mail send opens over the mail list: m_OldState = MailReceive makes MailSend
                // delete MailReceiveManager once ready and come back to InitMailRecieve on an
                // eList result.
                mbWaitInitialize = true;

                m_OldState = mState;
                mState = eState.InitMailSend;

                LoadingIndicater.Instance.Activate( true );
            }
            else if( MailReceiveManager.Instance.GetMoveState() == (int)eNextUnitEditState.eSortie )
            {
                // A sortie request from mail stores MailReceive in m_OldState so battle unit
                // selection returns to the mail list via InitMailRecieve.
                mbWaitInitialize = true;

                m_OldState = mState;
                mState = eState.InitBattleUnitSelect;

                mcManage[(int)eAddtiveScene.MailReceive].ManageDelete();
            }
            break;


        ///------------------------------------
        case eState.InitMailSend:
            mcManage[(int)eAddtiveScene.MailSend].ManageInit();
            mState = eState.MailSend;
            break;
        case eState.MailSend:
            mcManage[(int)eAddtiveScene.MailSend].ManageUpdate();
            if (mbWaitInitialize)
            {
                // On init, the scene deleted depends on m_OldState: Main deletes the castle main,
                // MailReceive deletes the mail list, and any other value deletes neither.
                if (mcManage[(int)eAddtiveScene.MailSend].IsInitialized())
                {
                    // 消してはいけないシーンが遷移前シーンだったら、今のシーンを殺す
                    if( m_OldState == eState.Main )
                    {
                        // 咳する前にメインを殺し
                        CastleMainManager.Instance.Delete();
                        CastleMainManager.Instance.gameObject.SetActive(false);
                    }
                    else if( m_OldState == eState.MailReceive )
                    {
                        // 咳する前にメールをシーンを殺し
                        MailReceiveManager.Instance.Delete();
                        MailReceiveManager.Instance.gameObject.SetActive(false);
                    }

                    mbWaitInitialize = false;
                    LoadingIndicater.Instance.Deactivate();
                }
            }

            // eMain and eFriendMain always return through InitMain; eList goes to InitMain only
            // when mail send came from the castle main, and back to the mail list when it came
            // from there.
            if (MailSendManager.Instance.GetMoveState() == (int)eNextMainState.eMain)
            {
                m_NextMainState = (eNextMainState)MailSendManager.Instance.GetMoveState();
                mState = eState.InitMain;
                mcManage[(int)eAddtiveScene.MailSend].ManageDelete();
            }
            else if (MailSendManager.Instance.GetMoveState() == (int)eNextMainState.eList)
            {
                if( m_OldState == eState.Main )
                {
                    m_NextMainState = (eNextMainState)MailSendManager.Instance.GetMoveState();
                    mState = eState.InitMain;
                    mcManage[(int)eAddtiveScene.MailSend].ManageDelete();
                }
                else if( m_OldState == eState.MailReceive )
                {
                    // Going back to the mail list re-enters InitMailRecieve, and the MailSend
                    // GameObject is switched off after ManageDelete.
                    mState = eState.InitMailRecieve;
                    mcManage[(int)eAddtiveScene.MailSend].ManageDelete();

                    MailSendManager.Instance.gameObject.SetActive(false);
                }
            }
            else if (MailSendManager.Instance.GetMoveState() == (int)eNextMainState.eFriendMain)
            {
                m_NextMainState = (eNextMainState)MailSendManager.Instance.GetMoveState();
                mState = eState.InitMain;
                mcManage[(int)eAddtiveScene.MailSend].ManageDelete();
            }
            break;




        ///------------------------------------
        case eState.InitLordSelect:
            mcManage[(int)eAddtiveScene.LordSelect].ManageInit();
            mState = eState.LordSelect;
            break;
        case eState.LordSelect:

            if (TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eIAffairs_04_Explanation &&
                TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eIAffairs_08_TouchYes)
            {
                TutorialMainManager.Instance.UpdateMain();
            }

            mcManage[(int)eAddtiveScene.LordSelect].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.LordSelect].IsInitialized())
                {
                    // 咳する前にメインを殺し
                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);

                    mbWaitInitialize = false;
                    LoadingIndicater.Instance.Deactivate();
                }
            }

            {
                // eMain goes to WaitFadeIn instead of InitMain: the list is closed here, and
                // WaitFadeIn deletes LordSelect and shows the castle main under the fade. eList
                // and eCastleMove delete the scene here and go through InitMain, where eCastleMove
                // rebuilds the castle.
                int moveState = LordSelectManager.Instance.GetMoveState();
                if (moveState == (int)eNextMainState.eList || moveState == (int)eNextMainState.eMain ||
                    moveState == (int)eNextMainState.eCastleMove)
                {
                    m_NextMainState = (eNextMainState)moveState;
                    if (m_NextMainState == eNextMainState.eMain)
                    {
                        CastleMainManager.Instance.CloseListForBaseManager(true);
                        mState = eState.WaitFadeIn;
                    }
                    else
                    {
                        mcManage[(int)eAddtiveScene.LordSelect].ManageDelete();
                        mState = eState.InitMain;
                    }
                }
            }

            break;




        ///------------------------------------
        case eState.InitCastleSelect:
            mcManage[(int)eAddtiveScene.CastleSelect].ManageInit();
            mState = eState.CastleSelect;
            break;
        case eState.CastleSelect:
            if (TutorialMainManager.Instance != null)
            {
                if( TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eCastleSelect_01_TouchCastleIcon &&
                    TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eCastleSelect_06_TouchYes
                    )
                {
                   TutorialMainManager.Instance.UpdateMain();
                }

                if (TutorialMainManager.Instance.IsEndTutorial())
                {
                    TutorialMainManager.Instance.Delete();
                    TutorialMainManager.EndTutorial();
                }
            }

            mcManage[(int)eAddtiveScene.CastleSelect].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.CastleSelect].IsInitialized())
                {
                    // 咳する前にメインを殺し
                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive(false);

                    mbWaitInitialize = false;
                    LoadingIndicater.Instance.Deactivate();
                }
            }

            // Castle select accepts the same three targets as lord select but always returns
            // through InitMain, where eCastleMove closes the list and runs Setup again.
            if (CastleSelectManager.Instance.GetMoveState() == (int)eNextMainState.eList || CastleSelectManager.Instance.GetMoveState() == (int)eNextMainState.eMain ||
                CastleSelectManager.Instance.GetMoveState() == (int)eNextMainState.eCastleMove)
            {
                m_NextMainState = (eNextMainState)CastleSelectManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.CastleSelect].ManageDelete();
                mState = eState.InitMain;
            }

            break;




        ///------------------------------------
        case eState.InitSpecialityTable:
            mcManage[(int)eAddtiveScene.SpecialityTable].ManageInit();
            mState = eState.SpecialityTable;
            break;


        ///------------------------------------
        case eState.SpecialityTable:

            // Tutorial steps from the friend castle item touch to the confirm touch run inside the
            // speciality table.
            if (TutorialMainManager.Instance != null &&
                TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eFriendCastle_06_TouchItem &&
                TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eFriendCastle_07_TouchConfirm)
            {
                TutorialMainManager.Instance.UpdateMain();
            }
        

            mcManage[(int)eAddtiveScene.SpecialityTable].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.SpecialityTable].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else if (SpecialityTableManager.Instance.GetMoveState() == (int)eNextMainState.eList || 
                      SpecialityTableManager.Instance.GetMoveState() == (int)eNextMainState.eMain ||
                      SpecialityTableManager.Instance.GetMoveState() == (int)eNextMainState.eFriendMain)
            {
                m_NextMainState = (eNextMainState)SpecialityTableManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.SpecialityTable].ManageDelete();
                mState = eState.InitMain;
            }
            else if (SpecialityTableManager.Instance.GetMoveState() == (int)eNextMainState.eListBuilding )
            {
                // eListBuilding first opens the default list on the castle main; InitMain then
                // switches to the building shop list if the fade-in has finished.
                CastleMainManager.Instance.OpenDefaultList();
                m_NextMainState = (eNextMainState)SpecialityTableManager.Instance.GetMoveState();
                mcManage[(int)eAddtiveScene.SpecialityTable].ManageDelete();
                mState = eState.InitMain;
            }
            break;




        ///------------------------------------
        case eState.InitBattleTable:
            mcManage[(int)eAddtiveScene.BattleTable].ManageInit();
            mState = eState.BattleTable;
            break;


        ///------------------------------------
        case eState.BattleTable:

            if (TutorialMainManager.Instance != null)
            {
                if ((
                    TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eBattleTable_03_Explanation &&
                    TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eBattleTable_05_TouchCorps
                    )
                    || TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eUnitEdit_003_Explanation //城防衛チュートリアル
                    )
                {
                    TutorialMainManager.Instance.UpdateMain();
                }

                if (TutorialMainManager.Instance.IsEndTutorial())
                {
                    // A tutorial ending at eChapter03_END here also saves tutorialState as eEnd
                    // before the tutorial is deleted.
                    if (TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eChapter03_END)
                    {
                        UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)TutorialMainManager.eState.eEnd;
                        LocalSaveDataManager.Instance.Save();
                    }
                
                    TutorialMainManager.Instance.Delete();
                    TutorialMainManager.EndTutorial();
                }
            }

            mcManage[(int)eAddtiveScene.BattleTable].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.BattleTable].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else
            {
                // The battle table reports its next move through GetStateMoveNum rather than a
                // singleton, and the value is matched against eNextMainState numbers, eSortie and
                // MOVE_STATE_BATTLE.
                int nextMainState = mcManage[(int)eAddtiveScene.BattleTable].GetStateMoveNum();

                if (nextMainState == (int)eNextMainState.eList)
                {
                    mbWaitInitialize = true;

                    m_NextMainState = eNextMainState.eList;
                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                    mState = eState.InitMain;
                }
                else if (nextMainState == (int)eNextMainState.eMain)
                {
                    mbWaitInitialize = true;

                    m_NextMainState = eNextMainState.eMain;
                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                    mState = eState.InitMain;
                }
                else if (nextMainState == (int)eNextUnitEditState.eSortie)
                {
                    // Sortie from the battle table records BattleTable in m_OldState so battle
                    // unit selection can come back through InitBattleTable.
                    mbWaitInitialize = true;

                    m_OldState = mState;
                    mState = eState.InitBattleUnitSelect;

                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                }
                else if (nextMainState == (int)eNextMainState.eListBattleInvite)
                {
                    mbWaitInitialize = true;

                    m_NextMainState = eNextMainState.eListBattleInvite;
                    mState = eState.InitMain;
                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                }
                else if (nextMainState == (int)eNextMainState.eListBattleFriendList)
                {
                    mbWaitInitialize = true;

                    m_NextMainState = eNextMainState.eListBattleFriendList;
                    mState = eState.InitMain;
                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                }
                else if (nextMainState == (int)eNextMainState.eListBattleMemberList)
                {
                    mbWaitInitialize = true;

                    m_NextMainState = eNextMainState.eListBattleMemberList;
                    mState = eState.InitMain;
                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                }
                else if (nextMainState == CastleMainManager.MOVE_STATE_BATTLE)
                {
                    // Going to battle from here deletes only the battle table, buildings and event
                    // characters before the mode switch; the castle main was already deleted when
                    // Main opened the battle table.
                    mcManage[(int)eAddtiveScene.BattleTable].ManageDelete();
                    DestroyBuilding();
                    m_EventChara.ReleaseAll();
                    clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Battle);
                    LoadingIndicater.Instance.Activate(true);
                }
            }                
            break;




        ///------------------------------------
        case eState.InitBattleUnitSelect:
            mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageInit();
            mState = eState.BattleUnitSelect;
            break;


        ///------------------------------------
        case eState.BattleUnitSelect:

            if (TutorialMainManager.Instance != null &&
                ((TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eBUnitSelect_00_Explanation &&
                    TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eBUnitSelect_03_TouchYes) ||
                (TutorialMainManager.Instance.GetState() >= TutorialMainManager.eState.eHelperSelect_00_Explanation &&
                    TutorialMainManager.Instance.GetState() <= TutorialMainManager.eState.eHelperSelect_03_TouchYes)))
            {
                TutorialMainManager.Instance.UpdateMain();
            }

            mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageUpdate();
            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.BattleUnitSelect].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else
            {
                // A request for the battle table goes back to whichever scene opened battle unit
                // selection, by m_OldState: BattleTable, MailReceive or SearchTable; for any other
                // m_OldState none of these branches runs.
                int nextMoveState = mcManage[(int)eAddtiveScene.BattleUnitSelect].GetStateMoveNum();
                if (nextMoveState == CastleMainManager.MOVE_STATE_BATTLE_TABLE)
                {
                    if (m_OldState == eState.BattleTable)
                    {
                        mbWaitInitialize = true;

                        mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                        mState = eState.InitBattleTable;
                    }
                    else if (m_OldState == eState.MailReceive)
                    {
                        // Mail and search scenes are re-entered behind the loading indicator, as
                        // when the castle main first opened them.
                        mbWaitInitialize = true;

                        mState = eState.InitMailRecieve;

                        LoadingIndicater.Instance.Activate( true );

                        mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                    }
                    else if (m_OldState == eState.SearchTable)
                    {
                        mbWaitInitialize = true;

                        mState = eState.InitSearchTable;

                        LoadingIndicater.Instance.Activate( true );

                        mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                    }
                }
                else if (nextMoveState == (int)eNextMainState.eListBattleHelper)
                {
                    mbWaitInitialize = true;

                    // eListBattleHelper returns to the castle list's helper page; InitMain skips
                    // the battle entry reset for this target so the selection in progress is kept.
                    m_NextMainState = eNextMainState.eListBattleHelper;
                    mState = eState.InitMain;
                    mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                }
                else if (nextMoveState == (int)eNextMainState.eMain)
                {
                    mbWaitInitialize = true;

                    m_NextMainState = eNextMainState.eMain;
                    mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                    mState = eState.InitMain;
                }
                else if (nextMoveState == CastleMainManager.MOVE_STATE_BATTLE)
                {
                    // ロードアニメーション完了を待つ
                    if (LoadAnimManager.Instance.IsEndFadeIn() || LoadAnimManager.Instance.IsEndFadeOut())
                    {
                        // Battle waits for a finished fade, then releases the castle main, this
                        // scene, buildings and event characters before switching to Battle mode.
                        CastleMainManager.Instance.Delete();
                        CastleMainManager.Instance.gameObject.SetActive(false);
                        mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                        DestroyBuilding();
                        m_EventChara.ReleaseAll();
                        clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Battle);
                        LoadingIndicater.Instance.Activate(true);
                    }
                }
                else if (nextMoveState == (int)eNextUnitEditState.eSortie)
                {
                    // Sortie goes to unit edit in sortie mode; UnitEdit passes that on to
                    // UnitEditManager once initialized.
                    mbWaitInitialize = true;

                    m_NextUnitEditState = eNextUnitEditState.eSortie;

                    mState = eState.InitUnitEdit;

                    mcManage[(int)eAddtiveScene.BattleUnitSelect].ManageDelete();
                }
            }
            break;
        ///------------------------------------
        case eState.InitProfile:
            mcManage[(int)eAddtiveScene.Profile].ManageInit();
            mState = eState.Profile;
            break;
        case eState.Profile:

            mcManage[(int)eAddtiveScene.Profile].ManageUpdate();

            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.Profile].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else
            {
                // Profile and game setting accept only eList and eMain through GetStateMoveNum;
                // any other value keeps the scene open.
                int nextMainState = mcManage[(int)eAddtiveScene.Profile].GetStateMoveNum();

                if (nextMainState == (int)eNextMainState.eList)
                {
                    mbWaitInitialize = true;
                    m_NextMainState = eNextMainState.eList;
                    mcManage[(int)eAddtiveScene.Profile].ManageDelete();
                    mState = eState.InitMain;
                }
                else if (nextMainState == (int)eNextMainState.eMain)
                {
                    mbWaitInitialize = true;
                    m_NextMainState = eNextMainState.eMain;
                    mcManage[(int)eAddtiveScene.Profile].ManageDelete();
                    mState = eState.InitMain;
                }
            }
            break;




        ///------------------------------------
        case eState.InitGameSetting:
            mcManage[(int)eAddtiveScene.GamesSetting].ManageInit();
            mState = eState.GameSetting;
            break;
        case eState.GameSetting:

            mcManage[(int)eAddtiveScene.GamesSetting].ManageUpdate();

            if (mbWaitInitialize)
            {
                if (mcManage[(int)eAddtiveScene.GamesSetting].IsInitialized())
                {
                    mbWaitInitialize = false;
                }
            }
            else
            {
                int nextMainState = mcManage[(int)eAddtiveScene.GamesSetting].GetStateMoveNum();

                if (nextMainState == (int)eNextMainState.eList)
                {
                    mbWaitInitialize = true;
                    m_NextMainState = eNextMainState.eList;
                    mcManage[(int)eAddtiveScene.GamesSetting].ManageDelete();
                    mState = eState.InitMain;
                }
                else if (nextMainState == (int)eNextMainState.eMain)
                {
                    mbWaitInitialize = true;
                    m_NextMainState = eNextMainState.eMain;
                    mcManage[(int)eAddtiveScene.GamesSetting].ManageDelete();
                    mState = eState.InitMain;
                }
            }
            break;




        ///------------------------------------
        case eState.InitSearchTable:
            // The search table's enter and running logic live in initSearchTable and searchTable.
            initSearchTable();
            break;
        case eState.SearchTable:
            searchTable();
            break;
        ///------------------------------------
        default:
            // Reached by any eState without a case, such as Battle or Title.
            UnityEngine.Debug.LogError("Invalid State:" + mState);
            break;
        }
    }

    /// <summary>
    /// Starts the tutorial-skip server chain: a debug Add_Commanders request for this player, then
    /// in its callback a local deck rebuild and Setdecks, whose callback sets the profile, which in
    /// turn checks the asset bundle download.
    /// </summary>
    private void DeckSave_TutorialSkipProc()
    {
        // カードを追加してもらったところから始める
        GameServer.Debug.Add_Commanders((RDHBase rd) =>
        {
            // The commander lookup keeps the first card with ID eCommander_01000_001; if none
            // exists, a blank CardData is used and its managementID is what goes into the deck.
            int maxDeckNum = GlobalData.GetInstance().GetDeckNum();
            int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();
            RDHDebugAdd_Commanders rDHDebugAdd;

            rDHDebugAdd = (RDHDebugAdd_Commanders)rd;

            CardData commanderCard = new CardData();
            CardData[] commanderCards = UserDataManager.Instance.GetCardManager().GetAllCardArray();
            foreach (CardData c in commanderCards)
            {
                if (c.cardID == CardParam.eID.eCommander_01000_001)
                {
                    commanderCard = c;
                    break;
                }
            }

            // Each management ID returned by the server becomes a local level 1
            // eCommander_00009_002 card; a null list adds nothing.
            if (rDHDebugAdd.manageIds != null)
            {
                for (int i = 0; i < rDHDebugAdd.manageIds.Length; i++)
                {
                    CardData card = new CardData ();
                    card.managementID = rDHDebugAdd.manageIds [i];
                    card.SetParameterByLevel (CardParam.eID.eCommander_00009_002, 1, 0);
                    UserDataManager.Instance.GetCardManager ().Add (card);
                }
            }

            // Builds a jagged grid of maxDeckNum decks by deckCardNum slots where only deck 0 slot
            // 0 holds the commander and every other slot is a new blank CardData; with 3 decks of
            // 5 cards, 15 slots are made and 14 are blank.
            CardData[][] units2DArray = new CardData[maxDeckNum][];
            for (int deckCnt = 0; deckCnt < maxDeckNum; deckCnt++)
            {
                units2DArray[deckCnt] = new CardData[deckCardNum];
                for (int cardCnt = 0; cardCnt < deckCardNum; cardCnt++)
                {
                    if (deckCnt == 0 && cardCnt == 0)
                    {
                        units2DArray[deckCnt][cardCnt] = commanderCard;
                    }
                    else
                    {
                        units2DArray[deckCnt][cardCnt] = new CardData();
                    }
                }
            }

            // The grid replaces the player's unit data and is saved locally before the server deck
            // call.
            UserDataManager.Instance.GetPlayerDataManager().unitDataArray = units2DArray;
            LocalSaveDataManager.Instance.Save();

            // Only decks[0] is created; the other entries of the array stay null when passed to
            // Setdecks.
            RDHTypes.Deck[] decks = new RDHTypes.Deck[maxDeckNum];
            decks[0] = new RDHTypes.Deck();
            decks[0].id = 0;
            decks[0].battle_entry = 0;
            // 暗号鍵の変更で配列が1次元になるのでデッキセットが配列中身を展開できなくなったので
            decks[0].manageIds = new int[] { commanderCard.managementID };
            decks[0].name = "第一部隊";

            // The Setdecks callback continues the chain with the profile request.
            GameServer.Commander.Setdecks(
                (RDHBase rdh) =>
                {
                    KickPlayerProfileSet_TutorialSkipProc();
                },
                decks
                );

            // Set inside the Add_Commanders callback once the deck request is sent; the profile
            // chain changes it afterwards.
            mState = eState.WaitTutorialSkip_SetDeck;



        }, LocalSaveDataManager.Instance.GetSystemData().playerID, new int[] { 9002 });
        
        // Set right after the request is sent; the callback above replaces it.
        mState = eState.WaitTutorialSkip_AddCard;
    }

    /// <summary>
    /// Sends the player profile with the current name, gender, zeni and kome plus a fixed castle
    /// location; zeni and kome are cast to int for the request.
    /// </summary>
    private void KickPlayerProfileSet_TutorialSkipProc()
    {
        // 城ナンバーは12にしておく
        int castleID = 12; //デフォルトで12とし、よって支配者デフォルトだと鹿角城

        // WWW Call
        GameServer.Player.SetParam playerSetParam;
        playerSetParam = new GameServer.Player.SetParam();

        playerSetParam.name = UserDataManager.Instance.GetPlayerDataManager().name;
        playerSetParam.gender = UserDataManager.Instance.GetPlayerDataManager().gender;
        playerSetParam.location = castleID;
        playerSetParam.zeni = (int)UserDataManager.Instance.GetPlayerDataManager().zeni;
        playerSetParam.food = (int)UserDataManager.Instance.GetPlayerDataManager().kome;
        GameServer.Player.Set(CallBackPlayerProfileSet_TutorialSkipProc, playerSetParam);
    }

    /// <summary>
    /// Callback of the profile request: hides the indicator, stores a fixed prefecture locally,
    /// saves, and checks whether asset bundles must be downloaded.
    /// </summary>
    private void CallBackPlayerProfileSet_TutorialSkipProc(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();

        // 都道府県は PrefParam.eID の並び。九州は福岡とする
        UserDataManager.Instance.GetPlayerDataManager().pref = (int)PrefParam.eID.ePref_Fukuoka;
        LocalSaveDataManager.Instance.Save();

        CheckABloadProcess_TutorialSkipProc();
    }


    /// <summary>
    /// For the second asset bundle set, a positive Setup count starts the download behind a fade-in
    /// and waits in WaitLoadAB; zero goes straight back to Main.
    /// </summary>
    private void CheckABloadProcess_TutorialSkipProc()
    {

        LoadingIndicater.Instance.Deactivate();

        if (m_ABManager.Setup(FirstAssetBundleManager.eDownloadKind.eSecond) > 0)
        {
            m_ABManager.Download();

            LoadAnimManager.Instance.FadeIn();
            mState = eState.WaitLoadAB;
        }
        else
        {
            mState = eState.Main;
        }
    }

    /// <summary>
    /// Tutorial-end counterpart of the skip chain: the same one-commander deck grid and single
    /// server deck, named with its id appended, sent with DialogRetryAll, after which
    /// CallbackSetDecks continues.
    /// </summary>
    private void DeckSave_TutorialEndProc()
    {
        int maxDeckNum = GlobalData.GetInstance().GetDeckNum();
        int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();
        CardData commanderCard = new CardData();
        CardData[] commanderCards = UserDataManager.Instance.GetCardManager().GetAllCardArray();
        foreach (CardData c in commanderCards)
        {
            if (c.cardID == CardParam.eID.eCommander_01000_001)
            {
                commanderCard = c;
                break;
            }
        }

        CardData[][] units2DArray = new CardData[maxDeckNum][];
        for (int deckCnt = 0; deckCnt < maxDeckNum; deckCnt++)
        {
            units2DArray[deckCnt] = new CardData[deckCardNum];
            for (int cardCnt = 0; cardCnt < deckCardNum; cardCnt++)
            {
                if (deckCnt == 0 && cardCnt == 0)
                {
                    units2DArray[deckCnt][cardCnt] = commanderCard;
                }
                else
                {
                    units2DArray[deckCnt][cardCnt] = new CardData();
                }
            }
        }

        UserDataManager.Instance.GetPlayerDataManager().unitDataArray = units2DArray;
        LocalSaveDataManager.Instance.Save();

        RDHTypes.Deck[] decks = new RDHTypes.Deck[maxDeckNum];
        decks[0] = new RDHTypes.Deck();
        decks[0].id = 0;
        decks[0].battle_entry = 0;
        // 暗号鍵の変更で配列が1次元になるのでデッキセットが配列中身を展開できなくなったので
        decks[0].manageIds = new int[] { commanderCard.managementID };
        decks[0].name = "部隊" + decks[0].id.ToString();
        GameServer.Commander.Setdecks(CallbackSetDecks, decks, GameServer.eRetry.DialogRetryAll);

        mState = eState.WaitTutorialSkip_SetDeck;
    }

    /// <summary>
    /// After the decks are stored, exports all user data as JSON and saves it on the server; the
    /// save callback ends the tutorial and picks the next step.
    /// </summary>
    private void CallbackSetDecks(RDHBase rd)
    {
        // 街データとプレイヤーデータのセーブ
        GameServer.Player.SaveParam paramSave = new GameServer.Player.SaveParam();
        paramSave.data = UserDataManager.Instance.ExportJson();
        GameServer.Player.Save((RDHBase rdSave) =>
        {
            TutorialMainManager.Instance.Delete();
            TutorialMainManager.EndTutorial();
            LoadingIndicater.Instance.Deactivate();
            // 街データセーブ時間チェック
            if (tutorialStartTime > DateTime.Now || 
                DateTime.Now >= tutorialStartTime.AddHours(24))
            {
                // Reached when the clock is earlier than tutorialStartTime or at least 24 hours
                // later; for a start at 10:00, any time from 10:00 the next day sends the player
                // to the title with the castle main torn down.
                CastleMainManager.Instance.Delete();
                CastleMainManager.Instance.m_UIBarrier.SetActive(false);
                CastleMainManager.Instance.gameObject.SetActive(false);
                clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Title);
                mState = eState.Main;

            }
            else if (m_ABManager.Setup(FirstAssetBundleManager.eDownloadKind.eSecond) > 0)
            {
                // Otherwise a positive second-bundle count downloads behind a fade-in; WaitLoadAB
                // later turns a tutorialState of 496 into 136.
                m_ABManager.Download();
                LoadAnimManager.Instance.FadeIn();
                mState = eState.WaitLoadAB;
            }
            else
            {   /// 途中で抜けた時にここにくる
                // With nothing to download, the barrier is removed, tutorialState becomes 136 and
                // the tutorial progresses directly.
                CastleMainManager.Instance.m_UIBarrier.SetActive(false);
                UserDataManager.Instance.GetPlayerDataManager().tutorialState = 136;
                TutorialMainManager.KickTutorialProgress();
                mState = eState.Main;
            }

        }, paramSave, GameServer.eRetry.DialogRetryAll);
    }
    
    /// <summary>
    /// Builds the town save request from the selected castle and sends it through BBwww.TownSave as
    /// JSON; WaitTownSave polls for its completion.
    /// </summary>
    private void KickInitTownSave(bool setCommander)
    {
        // 基地情報を消す
        GameServer.Town.SaveParam paramSave = new GameServer.Town.SaveParam();

        CastleDataManager castleData = UserDataManager.Instance.GetSelectedCastleDataManager();

        paramSave.name = castleData.name;
        // townCd is selectedTownID plus one, so a selected town index of 0 is sent as code 1;
        // selectedTownCd gets the same value.
        paramSave.townCd = UserDataManager.Instance.GetPlayerDataManager().selectedTownID + 1;
        paramSave.gridData = castleData.ExportBinary();
        paramSave.selectedTownCd = paramSave.townCd;

        // 基地の大将適正が変わったので変更が必要
        if (setCommander)
        {
            // With setCommander, the eCommander_01000_001 card is found as in the deck code, and
            // its managementID goes into the request, the castle's loadManageID and
            // selectedCommanderID, then is saved locally before the request.
            CardData commanderCard = new CardData();
            CardData[] commanderCards = UserDataManager.Instance.GetCardManager().GetAllCardArray();
            foreach (CardData c in commanderCards)
            {
                if (c.cardID == CardParam.eID.eCommander_01000_001)
                {
                    commanderCard = c;
                    break;
                }
            }

            paramSave.playersCommanderId = commanderCard.managementID;

            UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID
                = commanderCard.managementID;
            UserDataManager.Instance.GetPlayerDataManager().selectedCommanderID
                = commanderCard.managementID;

            // プレイヤーのプロフィールにはこない現状だと街データステータスで処理している
            LocalSaveDataManager.Instance.Save();
        }

        // 街データのセーブ
        BBwww.TownSave(JsonMapper.ToJson(paramSave));
    }


    /// <summary>
    /// Guarded by mInitializeFlag, so a second ManageDelete, or one before initialization, does
    /// nothing. It only hides the castle main; the state machine and sub-managers are left as they
    /// are.
    /// </summary>
    private void Deleted()
    {
        if (!mInitializeFlag)
        {
            return;
        }
        mInitializeFlag = false;

        if (CastleMainManager.Instance.gameObject != null)
        {
            CastleMainManager.Instance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Says whether going back to the title is allowed now: never during a server request,
    /// otherwise asked of the sub-manager or castle main for the current state; states without a
    /// case, such as the loading and wait states, return false.
    /// </summary>
    public bool IsReturnTitleEnable()
    {
        // 通信中はまだ戻れない
        if (GameServer.IsCalcRequest())
        {
            return false;
        }

        switch (mState)
        {
        case eState.BattleTable:
            return ((AddBattleTableManager)(mcManage[(int)eAddtiveScene.BattleTable])).IsReturnTitleEnable();
        case eState.BattleUnitSelect:
            return ((AddBattleUnitSelectManager)(mcManage[(int)eAddtiveScene.BattleUnitSelect])).IsReturnTitleEnable();
        case eState.CardEnpower:
            return ((AddCastleCardEnpowerManager)(mcManage[(int)eAddtiveScene.CardEnpower])).IsReturnTitleEnable();
        case eState.CardSale:
            return ((AddCastleCardSaleManager)(mcManage[(int)eAddtiveScene.CardSale])).IsReturnTitleEnable();
        case eState.CardTable:
            return ((AddCastleCardTableManager)(mcManage[(int)eAddtiveScene.CardTable])).IsReturnTitleEnable();
        case eState.CastleSelect:
            return ((AddCastleSelectManager)(mcManage[(int)eAddtiveScene.CastleSelect])).IsReturnTitleEnable();
        case eState.Gacha:
            return ((AddCastleShopGachaManager)(mcManage[(int)eAddtiveScene.Gacha])).IsReturnTitleEnable();
        case eState.GameSetting:
            return ((AddGameSettingManager)(mcManage[(int)eAddtiveScene.GamesSetting])).IsReturnTitleEnable();
        case eState.LordSelect:
            return ((AddLordSelectManager)(mcManage[(int)eAddtiveScene.LordSelect])).IsReturnTitleEnable();
        case eState.MailReceive:
            return ((AddCastleMailReceiveManager)(mcManage[(int)eAddtiveScene.MailReceive])).IsReturnTitleEnable();
        case eState.MailSend:
            return false;   // 送信中のここにはこないので
        case eState.Main:
            return CastleMainManager.Instance.IsReturnTitleEnable();
        case eState.SpecialityTable:
            return ((AddSpecialityTableManager)(mcManage[(int)eAddtiveScene.SpecialityTable])).IsReturnTitleEnable();
        case eState.UnitEdit:
            return ((AddCastleUnitEditManager)(mcManage[(int)eAddtiveScene.UnitEdit])).IsReturnTitleEnable();
        case eState.Profile:
            return ((AddCastleProfileManager)(mcManage[(int)eAddtiveScene.Profile])).IsReturnTitleEnable();
        case eState.SearchTable:
            return ((AddSearchTableManager)(mcManage[(int)eAddtiveScene.SearchTable])).IsReturnTitleEnable();
        }

        return false;
    }

    public void PreProccessForceReturnTitle()
    {
    }

    /// 施設をそのまま消してしまうと現在施設を参照している
    /// CardEnpowerManagerがエラーを起こします
    /// 対処方法として施設を参照する場所すべてのマネージャを
    /// Deleteしてから施設の削除してください
    private void DestroyBuilding()
    {
        // Releases the building atlas that the castle main and sub-scenes draw from.
        BuildingAtlasLoader.GetInstance().Release();
    }


    /// <summary>
    /// Tears everything down for a return to the title: every sub-manager's DestructForReturnTitle,
    /// the castle main if present, the icon and building atlases and event characters; then every
    /// state field and both flags are reset so the next ManageInit reloads CastleMaster. Each
    /// mcManage slot is cast to its concrete type, so CheckSceneName must have filled the array.
    /// </summary>
    public void DestructForReturnTitle()
    {
        ((AddBattleTableManager)(mcManage[(int)eAddtiveScene.BattleTable])).DestructForReturnTitle();
        ((AddBattleUnitSelectManager)(mcManage[(int)eAddtiveScene.BattleUnitSelect])).DestructForReturnTitle();
        ((AddCastleCardEnpowerManager)(mcManage[(int)eAddtiveScene.CardEnpower])).DestructForReturnTitle();
        ((AddCastleCardSaleManager)(mcManage[(int)eAddtiveScene.CardSale])).DestructForReturnTitle();
        ((AddCastleCardTableManager)(mcManage[(int)eAddtiveScene.CardTable])).DestructForReturnTitle();
        ((AddCastleSelectManager)(mcManage[(int)eAddtiveScene.CastleSelect])).DestructForReturnTitle();
        ((AddGameSettingManager)(mcManage[(int)eAddtiveScene.GamesSetting])).DestructForReturnTitle();
        ((AddLordSelectManager)(mcManage[(int)eAddtiveScene.LordSelect])).DestructForReturnTitle();
        ((AddCastleMailSendManager)(mcManage[(int)eAddtiveScene.MailSend])).DestructForReturnTitle();
        ((AddCastleMailReceiveManager)(mcManage[(int)eAddtiveScene.MailReceive])).DestructForReturnTitle();
        ((AddCastleProfileManager)(mcManage[(int)eAddtiveScene.Profile])).DestructForReturnTitle();
        ((AddCastleShopGachaManager)(mcManage[(int)eAddtiveScene.Gacha])).DestructForReturnTitle();
        ((AddSpecialityTableManager)(mcManage[(int)eAddtiveScene.SpecialityTable])).DestructForReturnTitle();
        ((AddCastleUnitEditManager)(mcManage[(int)eAddtiveScene.UnitEdit])).DestructForReturnTitle();
        ((AddSearchTableManager)(mcManage[(int)eAddtiveScene.SearchTable])).DestructForReturnTitle();

        if (CastleMainManager.Instance != null)
        {
            CastleMainManager.Instance.DestructForReturnTitle();
        }

        // 館内小アイコンアトラスを解放
        SmallIconLoader.GetInstance().Release();
        DestroyBuilding();
        m_EventChara.ReleaseAll();

        // The day state is read again from the clock so the next initialization starts from the
        // current state.
        m_Daystate = LocalClock.GetDayState();

        mState = eState.Main;
        m_OldState = eState.Main;
        m_NextMainState = eNextMainState.eMain;
        m_NextUnitEditState = eNextUnitEditState.eNormal;
        m_ABManager = null;
        mInitializeFlag = false;
        mConstructFlag = false;
    }

    /// <summary>
    /// id must be below Max; the answer comes from the sub-manager in that slot.
    /// </summary>
    public bool IsSceneConstructed(eAddtiveScene id)
    {
        return mcManage[(int)id].IsConstructed();
    }

    /// <summary>
    /// Does one step per call, and only after both loaders report IsEnd: building atlases 1 to 4,
    /// UI atlases 1 to 4 with the castle main's normal atlas set to each, the icon atlas, then
    /// margin frames. Returns false for every step and true only when the final block runs.
    /// </summary>
    private bool updateLoadState()
    {
        // 小アイコンロード
        if ( !SmallIconLoader.GetInstance().IsEnd() )
        {
            return false;
        }

        // 建物アイコンロード
        if ( !BuildingAtlasLoader.GetInstance().IsEnd() )
        {
            return false;
        }

        switch( m_eLoadState )
        {
        // 建物のテクスチャを貼り付けて行く
        case LoadState.eSetBuilding11:
            // Each atlas is built on its own frame, so the eleven steps before eEnd take a frame
            // each and the final block runs on the twelfth call at the earliest.
            BuildingAtlasLoader.GetInstance().CreateAtlas(1);
            m_eLoadState = LoadState.eSetBuilding22;
            return false;
        case LoadState.eSetBuilding22:
            BuildingAtlasLoader.GetInstance().CreateAtlas(2);
            m_eLoadState = LoadState.eSetBuilding33;
            return false;
        case LoadState.eSetBuilding33:
            BuildingAtlasLoader.GetInstance().CreateAtlas(3);
            m_eLoadState = LoadState.eSetBuilding44;
            return false;
        case LoadState.eSetBuilding44:
            BuildingAtlasLoader.GetInstance().CreateAtlas(4);
            m_eLoadState = LoadState.eSetBuildingUI11;
            return false;

        case LoadState.eSetBuildingUI11:
            BuildingAtlasLoader.GetInstance().CreateAtlasUI(1);
            CastleMainManager.Instance.SetAtlasNormalForBuilding(1);       // 指定の平常時アトラスにセットする
            m_eLoadState = LoadState.eSetBuildingUI22;
            return false;
        case LoadState.eSetBuildingUI22:
            BuildingAtlasLoader.GetInstance().CreateAtlasUI(2);
            CastleMainManager.Instance.SetAtlasNormalForBuilding(2);       // 指定の平常時アトラスにセットする
            m_eLoadState = LoadState.eSetBuildingUI33;
            return false;
        case LoadState.eSetBuildingUI33:
            BuildingAtlasLoader.GetInstance().CreateAtlasUI(3);
            CastleMainManager.Instance.SetAtlasNormalForBuilding(3);       // 指定の平常時アトラスにセットする
            m_eLoadState = LoadState.eSetBuildingUI44;
            return false;
        case LoadState.eSetBuildingUI44:
            BuildingAtlasLoader.GetInstance().CreateAtlasUI(4);
            CastleMainManager.Instance.SetAtlasNormalForBuilding(4);       // 指定の平常時アトラスにセットする
            m_eLoadState = LoadState.eCreateIcon;
            return false;

        // 小さなアイコンが施設のテクスチャを貼り付ける
        case LoadState.eCreateIcon:
            SmallIconLoader.GetInstance().CreateAtlas();
            m_eLoadState = LoadState.eMarginBegin;
            return false;


        // コルーチンの回数余裕を持っておく
        case LoadState.eMarginBegin:
        case LoadState.eMargin2:
        case LoadState.eMargin3:
            // Trace: eMargin1 becomes eMargin2 and returns; eMargin2 becomes eMargin3, which is
            // replaced by eEnd at once, so eEnd is reached after two margin frames.
            ++m_eLoadState;
            if ( m_eLoadState == LoadState.eMargin3 )
            {
                m_eLoadState = LoadState.eEnd;
            }
            return false;
        }


        // The loading gauge is hidden whenever the loading indicator is active.
        if (LoadingIndicater.Instance.gameObject.activeSelf)
        {
            LoadingGage.Instance.gameObject.SetActive(false);
        }

        // The final block repeats each frame until mState changes. First pass: the handle is
        // uint.MaxValue, so the effect step begins and the indicator is turned on. Later passes:
        // the flag is set, and LoadEffect is entered once the indicator is displayed. If the
        // handle was already used, InitMain with eMain follows directly.
        if (mbLoadingEstateEffect)
        {
            if (LoadingIndicater.Instance.IsDisp())
            {
                mState = eState.LoadEffect;
            }
        }
        // お屋敷エフェクトロード開始
        else if (mEstateEffectHandle == uint.MaxValue)
        {
            mbLoadingEstateEffect = true;
            mEstateEffectHandle = 0;
            LoadingIndicater.Instance.Activate(true);
        }
        else
        {
            m_NextMainState = eNextMainState.eMain;
            mState         = eState.InitMain;
        }

        return true;
    }

    /// <summary>
    /// Enter state for the search table; mbWaitInitialize is set by whichever state chose this
    /// scene.
    /// </summary>
    void initSearchTable()
    {
        mcManage[(int)eAddtiveScene.SearchTable].ManageInit();
        mState = eState.SearchTable;
    }


    /// <summary>
    /// Running state of the search table. As with mail, the castle main and indicator are cleared
    /// when the scene reports initialized; the answer from SearchTableManager is read only after a
    /// fade has finished and while the manager exists.
    /// </summary>
    private void searchTable()
    {
        mcManage[(int)eAddtiveScene.SearchTable].ManageUpdate();
        if (mbWaitInitialize)
        {
            if (mcManage[(int)eAddtiveScene.SearchTable].IsInitialized())
            {
                CastleMainManager.Instance.Delete();
                CastleMainManager.Instance.gameObject.SetActive( false );
                LoadingIndicater.Instance.Deactivate();

                mbWaitInitialize = false;
            }
        }

        // ロードアニメーション完了を待つ
        if (LoadAnimManager.Instance.IsEndFadeIn() || LoadAnimManager.Instance.IsEndFadeOut())
        {
            if(SearchTableManager.Instance != null)
            {
                SearchTableManager.eAnswer answer = SearchTableManager.Instance.GetAnswer();

                // eMain is set before the switch, so eClose and eReturn go back to the castle main
                // with it, and eReturnList overrides it with eList.
                m_NextMainState = eNextMainState.eMain;

                switch(answer)
                {
                case SearchTableManager.eAnswer.eClose:
                    mbWaitInitialize = true;
                                    
                    mcManage[(int)eAddtiveScene.SearchTable].ManageDelete();
                    mState = eState.InitMain;

                    break;
                case SearchTableManager.eAnswer.eSortie:
                    mbWaitInitialize = true;
                    // Sortie stores SearchTable in m_OldState so battle unit selection comes back
                    // through InitSearchTable, and the selected unit ID array is reset.
                    m_OldState = mState;
                    mState = eState.InitBattleUnitSelect;

                    UserDataManager.Instance.GetPlayerDataManager().ResetSelectedUnitIDArray();

                    mcManage[(int)eAddtiveScene.SearchTable].ManageDelete();
                    break;
                case SearchTableManager.eAnswer.eBattle:
                    // Battle resets the search ID, then releases the castle main, the search
                    // scene, buildings and event characters before switching to Battle mode;
                    // mState is not changed.
                    SearchTableManager.ResetSearchID();

                    CastleMainManager.Instance.Delete();
                    CastleMainManager.Instance.gameObject.SetActive( false );

                    mcManage[(int)eAddtiveScene.SearchTable].ManageDelete();

                    DestroyBuilding();
                    m_EventChara.ReleaseAll();
                    clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Battle);
                    LoadingIndicater.Instance.Activate(true);
                    break;
                // eNone keeps the search table open.
                case SearchTableManager.eAnswer.eNone:
                    break;
                case SearchTableManager.eAnswer.eReturn:
                    mbWaitInitialize = true;
                    mcManage[(int)eAddtiveScene.SearchTable].ManageDelete();
                    mState = eState.InitMain;
                    break;
                case SearchTableManager.eAnswer.eReturnList:
                    mbWaitInitialize = true;
                    m_NextMainState = eNextMainState.eList;
                    mcManage[(int)eAddtiveScene.SearchTable].ManageDelete();
                    mState = eState.InitMain;
                    break;
                default:
                    break;
                }
            }
        }
    }
}
