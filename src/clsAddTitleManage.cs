using UnityEngine;


//////////////////////////////////////////////////////////////////////
//! タイトル画面（AddTitleシーン）をマネージャーとして実装.
//////////////////////////////////////////////////////////////////////

public class clsAddTitleManage : clsManageInheritance
{
    //==============================================
    // Const.
    //==============================================
    public const string MY_SCENE_NAME = "AddTitle";    // シーン名.

    // TitleMainManager.GetMoveState: 2 means the title is done and the castle comes next.
    private const int MOVE_STATE_CASTLE = 2;

    //==============================================
    // Enum.
    //==============================================
    public enum eState
    {
        InitMain = 0,       // コントローラ初期化.
        Main,               // メイン.
    }

    //==============================================
    // Member.
    //==============================================
    private eState mState = eState.InitMain;      // 状態.

    //==============================================
    // Functions.
    //==============================================
    public override void ManageInit()
    {
        Initialize();
    }

    public override void ManageUpdate()
    {
        UpdateManage();
    }

    public override void ManageDelete()
    {
        Deleted();
    }

    public override bool CheckSceneName(string name)
    {
        // This manager accepts no additive scene name and always returns false.
        return false;
    }

    //------------------------------------------------------------------
    //! @brief 初期化
    //------------------------------------------------------------------
    void Initialize()
    {
        // Cleared first, so that every early return below leaves UpdateManage calling Initialize
        // again on the next frame.
        mInitializeFlag = false;

        // The first call only starts the additive load; later calls wait for the scene's manager.
        if (!mConstructFlag)
        {
            mConstructFlag = true;
            // The loaded scene's objects are not available in this call, so it returns here and
            // later calls wait for TitleMainManager.
            Application.LoadLevelAdditive(MY_SCENE_NAME);
            return;
        }

        if (TitleMainManager.Instance == null) return;
        if (TitleMainManager.Instance.gameObject == null) return;

        mInitializeFlag = true;
        // NOT_STATE: no move has been requested yet.
        mStateMoveNum = NOT_STATE;

        // Only layers up to Edit get DispOn. Objects on higher layers keep their current
        // rendering.
        if (TitleMainManager.Instance.gameObject.layer <= (int)clsCommonDefine.eLayer.Edit)
        {
            clsNguiRenderSupport.DispOn(TitleMainManager.Instance.gameObject);
        }
        mState = eState.InitMain;
    }

    //------------------------------------------------------------------
    //! @brief 更新
    //------------------------------------------------------------------
    void UpdateManage()
    {
        // Initialisation is retried every frame until the scene has finished loading.
        if (!mInitializeFlag)
        {
            Initialize();
            return;
        }

        switch (mState)
        {
        case eState.InitMain:
            // InitMain lasts one frame. The title is activated and set up here, and UpdateMain
            // first runs on the next frame.
            TitleMainManager.Instance.gameObject.SetActive(true);
            TitleMainManager.Instance.Setup();
            mState = eState.Main;
            break;

        case eState.Main:
            TitleMainManager.Instance.UpdateMain();
            // Set again every frame while the move state stays at MOVE_STATE_CASTLE; nothing here
            // clears it.
            if (TitleMainManager.Instance.GetMoveState() == MOVE_STATE_CASTLE)
            {
                mStateMoveNum = (int)clsTitleManage.eState.Castle;
            }
            break;
        }
    }

    //------------------------------------------------------------------
    //! @brief デリート
    //------------------------------------------------------------------
    void Deleted()
    {
        // If the scene never finished initialising, mConstructFlag stays set and nothing is
        // released.
        if (!mInitializeFlag) return;

        mInitializeFlag = false;
        mStateMoveNum = NOT_STATE;
        TitleMainManager.Instance.Delete();
        // The scene is unloaded, so the next title loads it again.
        mConstructFlag = false;
        TitleMainManager.Instance.Destruct();
    }
}
