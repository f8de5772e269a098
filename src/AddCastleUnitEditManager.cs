/*
 * Loads the additive unit-edit scene the first time it is initialised, then runs the
 * UnitEditManager singleton through setup and per-frame updates. ManageInit and ManageUpdate both
 * route into Initialize until the async load reports done. After that, UpdateManage steps a
 * three-state machine (LoadTexture, InitMain, Main) and, in Main, copies the singleton's move
 * state into the base-class mStateMoveNum. The base-class flags mConstructFlag and mInitializeFlag
 * decide whether a later init reloads the scene or only runs setup again.
 */
using System;
using UnityEngine;

//	------------------------------------------------------------
//	クラス	：編集専用管理クラス
//	備考	：UnitEditManagerをまだ読み込んでいなければ読み込む。
//	------------------------------------------------------------
public class AddCastleUnitEditManager : clsManageInheritance
{
	//	========================================================
	//	内部定数
	//	========================================================
	public const String	MY_SCENE_NAME = "AddUnitEdit";

	//	========================================================
	//	内部列挙
	//	========================================================
	public enum eState
	{
		LoadTexture,
		InitMain,
		Main,
	}

	//	========================================================
	//	内部変数
	//	========================================================
	eState mState;
	/// <summary>
	/// Kept across frames so Initialize can poll isDone. It is null until the first Initialize call
	/// starts the load, so the isDone check depends on mConstructFlag having been set by that call.
	/// </summary>
	AsyncOperation mLoadOperation	= null;

	//	初期化
	public override void ManageInit()		{ Initialize(); }
	//	更新
	public override void ManageUpdate()		{ UpdateManage(); }
	//	終了
	public override void ManageDelete()		{ Deleted(); }
	//	シーン名チェック
	public override bool CheckSceneName( string name ) { return false; }

	//	========================================================
	//	処理
	//	========================================================
	private void	Initialize()
	{
		// Cleared on every call, so UpdateManage keeps re-entering Initialize until the load is
		// done.
		mInitializeFlag	= false;

		//	シーン読み込み開始
		if( !mConstructFlag ) {
			// Only the first call starts the load; the early return means isDone is first polled
			// on a later frame.
			mConstructFlag = true;
			mLoadOperation = Application.LoadLevelAdditiveAsync(MY_SCENE_NAME);
			
			LoadingIndicater.Instance.Activate(true);
			
			return;
		}

		// While the scene is still loading, the init flag stays false and nothing below runs.
		if( !mLoadOperation.isDone ) return;

		mInitializeFlag	= true;
		// -1 is the move state until Main reports one from the singleton.
		mStateMoveNum	= -1;

		// DispOn is only applied when the object's layer is 13 or lower.
		if( UnitEditManager.Instance.gameObject.layer <= 13 ) {
		//		クラスクラスのレイヤーを切り替える
			clsNguiRenderSupport.DispOn( UnitEditManager.Instance.gameObject );
		}
		LoadingIndicater.Instance.Deactivate();

		// With no caller scene string the state restarts at LoadTexture; otherwise mState keeps
		// its value, for example InitMain after Deleted.
		if( mCallSceneStr == string.Empty ) mState = eState.LoadTexture;
	}

	private void	UpdateManage()
	{
		if(!mInitializeFlag) {
			Initialize();
			return;
		}

		switch(mState)
		{
		// LoadTexture does no work, so Setup runs on the second updated frame after init finishes.
		case eState.LoadTexture:
			mState = eState.InitMain;
			break;

		case eState.InitMain:
			UnitEditManager.Instance.gameObject.SetActive( true );
			UnitEditManager.Instance.Setup();
			mState = eState.Main;
			break;

		case eState.Main:
			UnitEditManager.Instance.UpdateMain();
			// Read after UpdateMain, so the outer manager sees this frame's requested transition.
			mStateMoveNum = UnitEditManager.Instance.GetMoveState();
			break;
		}
	}

	private void Deleted()
	{
		// Guard so teardown runs only once per successful init.
		if( !mInitializeFlag ) return;
		mInitializeFlag = false;

		UnitEditManager.Instance.Delete();
		UnitEditManager.Instance.gameObject.SetActive( false );

		// InitMain rather than LoadTexture: mConstructFlag stays set, so the next init skips the
		// scene load and goes straight to Setup.
		mState = eState.InitMain;
	}

	// タイトルに戻れる状態かどうか
	public bool IsReturnTitleEnable()
	{
		// Before Main the singleton has not been set up, so returning to title is refused.
		if(mState == eState.Main)
		{
			return UnitEditManager.Instance.IsReturnTitleEnable();
		}
		return false;
	}

	// タイトルに戻るボタンが押された時のインスタンスの破棄
	public void DestructForReturnTitle()
	{
		if(UnitEditManager.Instance != null){
			UnitEditManager.Instance.DestructForReturnTitle();
		}

		// シーンを読み直す時用に初期状態に戻す
		mState = eState.LoadTexture;
		// Clearing both flags makes the next Initialize start a fresh additive scene load.
		mInitializeFlag = false;
		mConstructFlag	= false;
	}

}
