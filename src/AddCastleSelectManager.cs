/*
 * Adds the castle-select scene to the running scene and drives its CastleSelectManager through a
 * short state machine. The first initialize call starts the additive load and returns. Each later
 * update retries Initialize until CastleSelectManager.Instance exists. After that, updates step
 * LoadTexture, then InitMain, then Main. In Main the controller is ticked every frame and its move
 * request is copied into mStateMoveNum. Deleted only deactivates the loaded scene, so a later
 * entry reuses it. DestructForReturnTitle also clears the construct flag, so the next entry loads
 * the scene again.
 */
using UnityEngine;


//////////////////////////////////////////////////////////////////////
//! 城選択をマネージャーとして実装.
//////////////////////////////////////////////////////////////////////

public class AddCastleSelectManager : clsManageInheritance
{ 
    //==============================================
    // Const.
    //==============================================
    public const string MY_SCENE_NAME = "AddCastleSelect";    // シーン名.

    //==============================================
    // Enum.
    //==============================================
    public enum eState
    {
        /// <summary>
        /// Passes straight through to InitMain on its first update; no texture work is done in this
        /// state.
        /// </summary>
        LoadTexture = 0,    // テクスチャロード.
        InitMain,           // コントローラ初期化.
        Main,               // メイン.
    }

    //==============================================
    // Member.
    //==============================================
    private eState mState;      // 状態.


    public AddCastleSelectManager()
    {
    }

    //==============================================
    // Functions.
    //==============================================

    //------------------------------------------------------------------
    //! @brief インスタンスコールバック関数
    //------------------------------------------------------------------
    public override void ManageInit()
    {
        Initialize();
    }

    //------------------------------------------------------------------
    //! @brief アップデートコールバック関数
    //------------------------------------------------------------------
    public override void ManageUpdate()
    {
        UpdateManage();
    }

    //------------------------------------------------------------------
    //! @brief デリートコールバック関数
    //------------------------------------------------------------------
    public override void ManageDelete()
    {
        Deleted();
    }

    //------------------------------------------------------------------
    //! @brief シーンチェック用関数
    //------------------------------------------------------------------
    public override bool CheckSceneName(string name)
    {
        // Always returns false, whatever name is passed.
        return false;
    }

    //------------------------------------------------------------------
    //! @brief 初期化
    //------------------------------------------------------------------
    void Initialize()
    {
        // Stays false until the castle-select manager is found, so UpdateManage keeps calling back
        // into Initialize each frame.
        mInitializeFlag = false;

        if (!mConstructFlag)
        {
            // Set before the load is issued, so the additive load is requested once per construct
            // cycle and not on every retry.
            mConstructFlag = true;

            // 城選択のシーンを追加.
            Application.LoadLevelAdditive(MY_SCENE_NAME);

            // The manager from the added scene cannot be reached yet, so initialization finishes
            // on a later update.
            return;
        }

        // 城選択マネージャーがシーンロードされているか.
        if (CastleSelectManager.Instance == null) return;
        // Unity's overloaded equality treats a destroyed object as null, so this also waits while
        // the manager's object has been destroyed.
        if (CastleSelectManager.Instance.gameObject == null) return;
        
        mInitializeFlag = true;
        // Clears any move request left over from the previous time the screen was shown.
        mStateMoveNum = -1;

        // Rendering is switched on only when the manager's layer is at or below the Edit layer.
        if (CastleSelectManager.Instance.gameObject.layer <= (int)clsCommonDefine.eLayer.Edit)
        {
            clsNguiRenderSupport.DispOn(CastleSelectManager.Instance.gameObject);
        }
        // With a non-empty mCallSceneStr the previous mState is kept; after Deleted that is
        // InitMain, so the screen is set up again without passing through LoadTexture.
        if (mCallSceneStr == string.Empty)
        {
            mState = eState.LoadTexture;
        }
    }

    //------------------------------------------------------------------
    //! @brief 更新
    //------------------------------------------------------------------
    void UpdateManage()
    {
        // Until initialization succeeds, every update is spent retrying it and no state runs.
        if( !mInitializeFlag )
        {
            Initialize();
            return;
        }
        
        switch( mState )
        {
        // ------------------- //
        // テクスチャ読込.
        case eState.LoadTexture:
            // 次へ.
            mState = eState.InitMain;
            break;

        // ------------------- //
        // メイン初期化.
        case eState.InitMain:
            // The object is activated before Setup, and Deleted deactivates it again on exit.
            CastleSelectManager.Instance.gameObject.SetActive(true);
            CastleSelectManager.Instance.Setup();

            // 次へ.
            mState = eState.Main;
            break;

        // ------------------- //
        // メイン.
        case eState.Main:
            CastleSelectManager.Instance.UpdateMain();

            // 移動するかどうか.
            mStateMoveNum = CastleSelectManager.Instance.GetMoveState();
            // Overwritten every frame, so the value always reflects the latest request from the
            // castle-select manager.
            break;

        default:
            break;
        }
    }

    //------------------------------------------------------------------
    //! @brief デリート
    //------------------------------------------------------------------
    void Deleted()
    {
        // Skips cleanup when setup never finished, because Instance may not exist yet.
        if( !mInitializeFlag ) return;

        mInitializeFlag = false;
        CastleSelectManager.Instance.Delete();
        CastleSelectManager.Instance.gameObject.SetActive(false);

        // Re-entry resumes at InitMain and calls Setup again; the added scene stays loaded because
        // mConstructFlag is left set.
        mState = eState.InitMain;
    }

    //------------------------------------------------------------------
    //! @brief タイトルへ強制遷移するか
    //------------------------------------------------------------------
    public bool IsReturnTitleEnable()
    {
        // Outside Main the controller may not have been set up, so the question is not forwarded
        // to it.
        if (mState == eState.Main)
        {
            return CastleSelectManager.Instance.IsReturnTitleEnable();
        }

        return false;
    }

    //------------------------------------------------------------------
    //! @brief タイトルに戻る前に、シーンをデストラクトさせる
    //------------------------------------------------------------------
    public void DestructForReturnTitle()
    {
        // Guarded because this can run before the added scene has produced its manager.
        if (CastleSelectManager.Instance != null)
        {
            CastleSelectManager.Instance.DestructForReturnTitle();
        }
        mState = eState.LoadTexture;
        mInitializeFlag = false;
        // Clearing this makes the next Initialize load the castle-select scene again, instead of
        // reusing the one being torn down.
        mConstructFlag = false;
    }
}
