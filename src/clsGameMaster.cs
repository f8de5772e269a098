/*
 * Static dispatcher that holds one manager for each game mode and sends the per-frame update to
 * the active one. MasterAwake records the first loaded level name. MasterStart builds the
 * managers, picks the starting mode from that name and marks that mode's scene as already loaded.
 * MasterUpdate drives the active manager once initialisation has ended. The managers share a base
 * class whose flags track whether their scene was loaded and whether setup finished, and each
 * reports its requested next state through GetStateMoveNum.
 */
using UnityEngine;


    /// <summary>
    /// Common contract for a mode or sub-scene manager. The owner drives Init, Update and Delete,
    /// and the two flags separate a pending scene load from a finished setup.
    /// </summary>
    public abstract class clsManageInheritance
    {
        public const int NOT_STATE = -1;

        protected bool mConstructFlag;

        protected bool mInitializeFlag;
        
        /// <summary>
        /// Next state requested of the owner. NOT_STATE means stay, and the owner casts any other
        /// value to its own state enum.
        /// </summary>
        protected int mStateMoveNum = NOT_STATE;

        /// <summary>
        /// Name of an already loaded sub-scene, recorded by CheckSceneName. Empty means a normal
        /// start.
        /// </summary>
        protected string mCallSceneStr = string.Empty;

        public abstract void ManageInit();

        public abstract void ManageUpdate();

        public abstract void ManageDelete();

        /// <summary>
        /// Marks the scene as already present, so Initialize does not load it additively a second
        /// time.
        /// </summary>
        public void SkipConstruct()
        {
            this.mConstructFlag = true;
        }

        public void SetCallScean(string str)
        {
            this.mCallSceneStr = str;
        }

        public int GetStateMoveNum()
        {
            return this.mStateMoveNum;
        }
        public bool IsInitialized()
        {
            return this.mInitializeFlag;
        }

        public bool IsConstructed()
        {
            return this.mConstructFlag;
        }

        /// <summary>
        /// Returns true when the name matches one of this manager's own sub-scenes. clsTitleManage
        /// also creates its sub-managers here, so this must run before ManageInit.
        /// </summary>
        public abstract bool CheckSceneName(string name);
    }


    public static class clsGameMaster
    {

        public enum eGameMasterMode
        {
            Title = 0,
            Castle,
            Battle,
            Max
        }

        public enum eInitState
        {
            Init = 0,
            DebugInit,
            End
        }

        private static string mFirstLevelName = "TitleMaster";
        private static eGameMasterMode meMasterMode = eGameMasterMode.Title;
        private static eInitState mFirstInitFlag = eInitState.Init;

        /// <summary>
        /// Indexed by eGameMasterMode, with Max as the size, so a new mode needs an enum entry
        /// before Max.
        /// </summary>
        private static clsManageInheritance[] mcManage = new clsManageInheritance[(int)eGameMasterMode.Max];

        public static clsManageInheritance[] McManage
        { get { return mcManage; } }

        /// <summary>
        /// The old manager is deleted before the mode changes. The new manager's ManageInit then
        /// starts its own scene setup, for example when Title hands over to Castle.
        /// </summary>
        public static void SetMasterMode(eGameMasterMode mode)
        {
            mcManage[(int)meMasterMode].ManageDelete();
            meMasterMode = mode;
            mcManage[(int)meMasterMode].ManageInit();
        }

        /// <summary>
        /// Awake処理
        /// </summary>
        /// <param name="levelName"></param>
        public static void MasterAwake(string levelName)
        {
            // Loads the shared scene on top of whichever level opened first. The level name is
            // kept so MasterStart can resume from it.
            Application.LoadLevelAdditive("CommonSet");
            mFirstLevelName = levelName;
        }

        /// <summary>
        /// start処理
        /// </summary>
        /// <returns></returns>
        public static bool MasterStart()
        {

            // The managers are recreated on every call, which discards any earlier state.
            mcManage[(int)eGameMasterMode.Title] = new clsTitleManage();
            mcManage[(int)eGameMasterMode.Castle] = new clsCastleManage();
            mcManage[(int)eGameMasterMode.Battle] = new clsBattleManage();

            meMasterMode = eGameMasterMode.Title;
            // Any name other than the two checked here leaves the mode at Title.
            if (mFirstLevelName == "CastleMaster")
            {
                meMasterMode = eGameMasterMode.Castle;
            }
            else if (mFirstLevelName == "BattleMaster")
            {
                meMasterMode = eGameMasterMode.Battle;
            }

            // The first level is already loaded, so its manager must not load it again.
            if (mFirstLevelName == "TitleMaster")
            {
                mcManage[(int)eGameMasterMode.Title].SkipConstruct();
            }
            else if(mFirstLevelName == "CastleMaster")
            {
                mcManage[(int)eGameMasterMode.Castle].SkipConstruct();
            }
            else if(mFirstLevelName == "BattleMaster")
            {
                mcManage[(int)eGameMasterMode.Battle].SkipConstruct();
            }

            // The results are not used, but these calls still let each manager create its
            // sub-managers and record a matching sub-scene name.
            if (mcManage[(int)eGameMasterMode.Title].CheckSceneName(mFirstLevelName))
            {
            }

            if (mcManage[(int)eGameMasterMode.Castle].CheckSceneName(mFirstLevelName))
            {
            }

            if (mcManage[(int)eGameMasterMode.Battle].CheckSceneName(mFirstLevelName))
            {
            }

            mcManage[(int)meMasterMode].ManageInit();

            // Starting anywhere other than the title sets DebugInit, which makes MasterUpdate skip
            // one more frame.
            if(meMasterMode == eGameMasterMode.Title)
            {
                mFirstInitFlag = eInitState.End;
            }
            else
            {
                mFirstInitFlag = eInitState.DebugInit;
            }

            return false;
        }

        /// <summary>
        /// update処理
        /// </summary>
        public static void MasterUpdate()
        {
            // In the Init state the update runs MasterStart instead. In DebugInit it uses up one
            // frame and sets End. For example, when the game starts in CastleMaster, the castle
            // manager's first ManageUpdate happens on the second MasterUpdate.
            if(mFirstInitFlag <= eInitState.DebugInit)
            {
                switch (mFirstInitFlag)
                {
                    case eInitState.Init:
                        MasterStart();
                        return;
                    case eInitState.DebugInit:
                        mFirstInitFlag = eInitState.End;
                        return;
                }
            }
            // The clock is refreshed before the manager update, so the manager sees this frame's
            // time.
            LocalClock.UpdateNowTime();
            mcManage[(int)meMasterMode].ManageUpdate();
        }

        public static eGameMasterMode GetMasterMode()
        {
            return meMasterMode;
        }

        /// <summary>
        /// These helpers cast the castle slot to clsCastleManage, so MasterStart must have filled
        /// that slot first.
        /// </summary>
        public static bool IsSceneConstructed(clsCastleManage.eAddtiveScene id)
        {
            return ((clsCastleManage)mcManage[(int)eGameMasterMode.Castle]).IsSceneConstructed(id);
        }

        public static bool IsReturnTitleEnable()
        {
            return ((clsCastleManage)mcManage[(int)eGameMasterMode.Castle]).IsReturnTitleEnable();
        }

        public static void PreProccessForceReturnTitle()
        {
            ((clsCastleManage)mcManage[(int)eGameMasterMode.Castle]).PreProccessForceReturnTitle();
        }

        public static void ForceReturnTitle()
        {
            ((clsCastleManage)mcManage[(int)eGameMasterMode.Castle]).DestructForReturnTitle();
            GetCardTableManager.Instance.DestructForReturnTitle();

            // If a tutorial is active, it is deleted. Below state 136 it is set up again. At 136
            // or above it is ended, and below 216 the battle entry data is first cleared, stored
            // and saved.
            if (TutorialMainManager.Instance != null)
            {
                TutorialMainManager.Instance.Delete();
                if (UserDataManager.Instance.GetPlayerDataManager().tutorialState < 136)
                {
                    TutorialMainManager.Instance.AdjustRetryAPI();
                    TutorialMainManager.Instance.Setup();
                }
                else
                {
                    if(UserDataManager.Instance.GetPlayerDataManager().tutorialState < 216)
                    {
                        BattleEntryInfo.Clear(true);
                        BattleEntryInfo.StoreToPlayerData();
                        LocalSaveDataManager.Instance.Save(0);
                    }
                    TutorialMainManager.EndTutorial();
                }
            }
        }
    }
