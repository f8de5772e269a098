/*
 * Runs the battle-unit selection screen as a managed scene. The first init call only loads the
 * scene additively. Later update calls keep retrying initialization until the scene's
 * BattleUnitSelectManager singleton and its object exist. After that, a small state machine moves
 * through LoadTexture, InitMain and Main: it activates and sets up the singleton, then each frame
 * forwards the update and turns the singleton's answer into a numeric mStateMoveNum. Deletion and
 * return-to-title both tear the singleton down and reset flags, so the next init either re-runs
 * setup or reloads the whole scene.
 */
using UnityEngine;

public class AddBattleUnitSelectManager : clsManageInheritance
{
	public const string MY_SCENE_NAME = "AddBattleUnitSelect";
    //================================================
    // 定義
    //================================================
	public enum eState
	{
		LoadTexture,
		InitMain,
		Main
	};
	
    //------------------------------------------------
    // メンバ
    //------------------------------------------------
	private eState mState;
	
	//================================================
	// 初期化/更新/削除
	//================================================
	// 初期化
	public override void ManageInit()
	{
		Initialize();
	}
	// 更新
	public override void ManageUpdate()
	{
		UpdateManage();
	}
	// 削除
	public override void ManageDelete()
	{
		Deleted();
	}
	
	// シーンの名前が一緒かどうか判定
	public override bool CheckSceneName( string name )
	{
		// Returns false for every name, MY_SCENE_NAME included.
		return false;		// 一緒のシーンが呼ばれることは無い
	}
	
	//================================================
	// プライベート関数
	//================================================
	// 初期化
	private void Initialize()
	{
		// Cleared first so that any early return below leaves the manager uninitialized, which
		// makes UpdateManage call Initialize again on the next frame.
		mInitializeFlag = false;
		
		// The first call only starts the additive load and returns, because the singleton cannot
		// exist yet; the rest of this method runs on a later retry from UpdateManage.
		if( mConstructFlag == false ) {
			mConstructFlag = true;
		    Application.LoadLevelAdditive( MY_SCENE_NAME );
			return;
		}
		
		// The loaded scene may not have created its instance yet, so returning here repeats the
		// check on every update until it has.
		if( BattleUnitSelectManager.Instance == null ) {
			return;
		}
		if( BattleUnitSelectManager.Instance.gameObject == null ) {
			return;
		}
		
		mInitializeFlag = true;
		// Reset to -1 here; only the Main state writes a new value, taken from the screen's
		// answer.
		mStateMoveNum = -1;
		
		// Only an object on layer 13 or lower is passed to clsNguiRenderSupport.DispOn.
		if ( 13 >= BattleUnitSelectManager.Instance.gameObject.layer ){
			clsNguiRenderSupport.DispOn( BattleUnitSelectManager.Instance.gameObject );
		}
		
		// mState is set only when mCallSceneStr is empty; otherwise it keeps its earlier value,
		// for example InitMain after Deleted.
		if( mCallSceneStr == string.Empty ) {	// スタンドアローン呼び出し
			mState = eState.LoadTexture;
		}
		
	}
	// 更新
	private void UpdateManage()
	{
		if( mInitializeFlag == false ) {
			Initialize();
			return;
		}
		
		// LoadTexture only advances to InitMain, so setup runs on the frame after that; InitMain
		// activates and sets up the singleton once, and Main then runs every frame.
		switch( mState ) {
		case eState.LoadTexture:
			mState = eState.InitMain;
			break;
		
		case eState.InitMain:
			BattleUnitSelectManager.Instance.gameObject.SetActive( true );
			BattleUnitSelectManager.Instance.Setup();
			mState = eState.Main;
			break;
			
		case eState.Main:
			BattleUnitSelectManager.Instance.UpdateMain();
            // An answer not listed below leaves mStateMoveNum at its current value.
            BattleUnitSelectManager.eAnswer answer = BattleUnitSelectManager.Instance.GetAnswer();
            switch (answer)
            {
            case BattleUnitSelectManager.eAnswer.eReturn:
                mStateMoveNum = 33;
                break;
            case BattleUnitSelectManager.eAnswer.eClose:
                mStateMoveNum = 100;
                break;
            case BattleUnitSelectManager.eAnswer.eSortie:
                mStateMoveNum = 201;
                break;
            case BattleUnitSelectManager.eAnswer.eSelectHelper:
                mStateMoveNum = 105;
                break;
            case BattleUnitSelectManager.eAnswer.eBattle:
                mStateMoveNum = 37;
                break;
			}

			break;
		}
	}
	/// <summary>
	/// 「タイトルに戻る」を実行することが出来るかを返却する
	/// </summary>
	public bool IsReturnTitleEnable()
	{
		// Before Main is reached the singleton may not have been set up, so return-to-title is
		// reported as unavailable.
		if( mState == eState.Main ) {
			return BattleUnitSelectManager.Instance.IsReturnTitleEnable();
		}
		return false;
	}

	/// <summary>
	/// 「タイトルに戻る」を実行する時に実際に行う処理
	/// </summary>
	public void DestructForReturnTitle()
	{
		if( BattleUnitSelectManager.Instance != null ) {
			BattleUnitSelectManager.Instance.DestructForReturnTitle();
		}
		// Clearing mConstructFlag as well makes the next Initialize load the scene additively
		// again instead of reusing it.
		mState = eState.LoadTexture;
		mInitializeFlag = false;
		mConstructFlag = false;
	}


	/// <summary>
	/// マネージャーが削除された時に呼び出されます
	/// </summary>
	private void Deleted()
	{
		if( mInitializeFlag == false ) {	// 初期化されていない状態での削除（初期化の呼び出しの前に削除された等）なら何もしない
			return;
		}

		mInitializeFlag = false;
		BattleUnitSelectManager.Instance.Delete();
		BattleUnitSelectManager.Instance.gameObject.SetActive( false );
		
		// Going back to InitMain lets a later init re-run Setup without the LoadTexture step,
		// unless Initialize sets LoadTexture because mCallSceneStr is empty.
		mState = eState.InitMain;
	}

}
