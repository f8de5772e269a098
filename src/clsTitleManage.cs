/*
 * Title mode manager that loads the title scene additively and waits for its TitleManager to
 * appear. It then steps through a state machine: it hides the logo object, initialises and updates
 * the add-title sub-manager, and hands over to castle mode when the sub-manager asks. Each update
 * retries Initialize until the scene is present. Deleted removes the sub-manager and the title
 * object and resets the construct flag.
 */
using UnityEngine;

    public class clsTitleManage : clsManageInheritance
    {
        public const string MY_SCENE_NAME = "TitleMaster";

        /// <summary>
        /// Sizes and indexes the sub-manager array. Title is its only entry.
        /// </summary>
        enum eAddtiveScene
        {
            Title = 0,

            Max
        }

        /// <summary>
        /// These values also match the numbers the sub-manager returns from GetStateMoveNum; for
        /// example, 3 selects Castle.
        /// </summary>
        public enum eState
        {
            Logo = 0,
            TitleInit,
            TitleUpdate,
            Castle,
        }

        eState mState;

        /// <summary>追加シーン管理用</summary>
        clsManageInheritance[] mcManage = new clsManageInheritance[(int)eAddtiveScene.Max];

        public override void ManageInit() { Initialize(); }
        public override void ManageUpdate() { UpdateManage(); }
        public override void ManageDelete() { Deleted(); }

        /// <summary>
        /// The sub-manager is created here, not in Initialize, so it exists only after
        /// clsGameMaster.MasterStart has called this method.
        /// </summary>
        public override bool CheckSceneName(string name)
        {
            mcManage[(int)eAddtiveScene.Title] = new clsAddTitleManage();

            bool res = false;
            // If the game started in AddTitle, that scene is already loaded. Its sub-manager then
            // skips the load, and the name is kept for Initialize.
            if (name == "AddTitle")
            {
                mcManage[(int)eAddtiveScene.Title].SkipConstruct();
                res = true;
            }

            if (res)
            {
                this.mCallSceneStr = name;
            }
            return res;
        }


        // 初期化.
        void Initialize()
        {
            // The first call only starts the additive load and returns. Later calls from
            // UpdateManage wait until TitleManager's Awake has set Instance.
            mInitializeFlag = false;
            if (!mConstructFlag)
            {
                mConstructFlag = true;
                Application.LoadLevelAdditive(MY_SCENE_NAME);
                return;
            }

            if (TitleManager.Instance == null)
            {
                return;
            }

            if (TitleManager.Instance.gameObject == null)
            {
                return;
            }
            mInitializeFlag = true;
            mStateMoveNum = NOT_STATE;

            int layer = TitleManager.Instance.gameObject.layer;
            // Only objects on layers 0 to 13 are passed to the render support helper to be
            // displayed.
            if(layer <= 13)
            {
                clsNguiRenderSupport.DispOn(TitleManager.Instance.gameObject);
            }

            // A normal start shows the object for the Logo state. Starting from AddTitle hides it
            // and goes straight to TitleInit. The name is then cleared, so a later init takes the
            // normal path.
            if (mCallSceneStr == string.Empty)
            {
                TitleManager.Instance.gameObject.SetActive(true);
                mState = eState.Logo;
            }
            else
            {
                if(mCallSceneStr == "AddTitle")
                {
                    TitleManager.Instance.gameObject.SetActive(false);
                    mState = eState.TitleInit;
                }
                mCallSceneStr = string.Empty;
            }

        }

        
        // 更新.
        void UpdateManage()
        {
            // Until initialisation succeeds, each frame retries it instead of running the state
            // machine.
            if (this.mInitializeFlag == false)
            {
                Initialize();
                return;
            }

            switch (this.mState)
            {
                case eState.Logo:
                    TitleManager.Instance.gameObject.SetActive(false);
                    this.mState = eState.TitleInit;
                    break;

                case eState.TitleInit:
                    mcManage[(int)eAddtiveScene.Title].ManageInit();
                    this.mState = eState.TitleUpdate;
                    break;

                // A requested state replaces the current one and takes effect on the next update.
                case eState.TitleUpdate:
                    mcManage[(int)eAddtiveScene.Title].ManageUpdate();
                    if (mcManage[(int)eAddtiveScene.Title].GetStateMoveNum() != NOT_STATE)
                    {
                        mState = (eState)mcManage[(int)eAddtiveScene.Title].GetStateMoveNum();
                    }
                    break;

                // After the sub-manager is deleted, switching the mode makes clsGameMaster call
                // Deleted here, which destroys the title object.
                case eState.Castle:
                    this.mcManage[(int)eAddtiveScene.Title].ManageDelete();
                    clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Castle);
                    break;
            }

        }

        // 削除.
        void Deleted()
        {
            // この関数を呼ばない場合も想定して.
            // 削除中にまた呼ばれることもあるチェックを入れておく.
            if (mInitializeFlag == false)
            {
                return;
            }
            mInitializeFlag = false;
            this.mcManage[(int)eAddtiveScene.Title].ManageDelete();

            // Clearing the construct flag makes the next ManageInit load the title scene again.
            mConstructFlag = false;
            TitleManager.Instance.Destruct();
        }
    }
