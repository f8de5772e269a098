/*
 * Creates one shared framework object whose static setup creates the input, frame timing, data and
 * save managers and loads the global settings, in that sequence. The host calls CommonSystemStart,
 * CommonSystemUpdate and CommonSystemLateUpdate, and forwards quit and pause events. Quitting and
 * pausing reschedule local push notifications and save local data; in castle mode castle state is
 * prepared before the save.
 */
using UnityEngine;
using TALVORA.Ios;

public class clsCommonSystem {
	/// <summary>
	/// Null until CreateInstance runs.
	/// </summary>
	static private clsCommonSystem mInstance = null;
	public static clsCommonSystem Instance { get { return mInstance; } }
	//--------------------------------------------------- Create
	public static void CreateInstance() {
		// Guarded so the static setup runs once, however often this is called.
		if( mInstance == null ) {
			mInstance = new clsCommonSystem();
			// Runs after the instance is stored, so Instance is already set during setup.
			CommonSystemInit();
		}
	}//CreateInstance
	//--------------------------------------------------- フレームワーク周りの初期化
	static private void CommonSystemInit() {

		// 入力
		InputTouch.Create();

		// 時間取得
		Frame.Create();

		// バイナリデータ管理
		SystemDataManager.Create();

		// ユーザーデータ管理
		UserDataManager.Create();

		// ローカルセーブ管理
		LocalSaveDataManager.Create();

		// 数学関数
		MathFunc.Init();

		// バトル開始情報
		BattleEntryInfo.LoadFromPlayerData();

		// Loaded after the data and save managers are created.
		GlobalParam.Load();

		// Global Animation Curve.
		GlobalData.GetInstance().InitAnimationCurve();

		// PushNotification
		PushNotification.Clear();
	}//CommonSystemInit

	/// <summary>
	/// Sends a conversion report and starts a session through the plugin.
	/// </summary>
	public void CommonSystemStart() {

		// FOX conversion reporting.
		FoxPlugin.sendConversion( "shirokuro://" );

		// FOX session start.
		FoxPlugin.sendStartSession();
	}//CommonSystemStart

	/// <summary>
	/// Only the input system is updated each frame here.
	/// </summary>
	public void CommonSystemUpdate() {

		// 入力
		InputTouch.Instance.Update();
	}//CommonSystemUpdate

	//--------------------------------------------------- フレームワーク周りの事後更新
	public void CommonSystemLateUpdate() {

		// サーバ
		GameServer.Update();

		// カウンター
		AnimationFrameCounter.UpdateCounter();

	}//CommonSystemLateUpdate

	//--------------------------------------------------- アプリケーションフォーカス変更
	public void CommonSystemOnApplicationFocusChange( bool flg ) {
	}//CommonSystemOnApplicationFocusChange

	//--------------------------------------------------- アプリケーション終了
	public void CommonSystemOnApplicationQuit() {
		// In castle mode the castle state is prepared before the save below.
		if( clsGameMaster.GetMasterMode() == clsGameMaster.eGameMasterMode.Castle ) {
			CastleMainManager.Instance.OnBeforeSave( true );
			CastleMainManager.Instance.OnApplicationQuitForCommonManage();
		}

		// PushNotification
		PushNotification.Clear();
		// Pushes are cleared first, then the three local reminders are scheduled again, so none is
		// left scheduled twice.
		PushNotification.SetLocalPushBattle();
		PushNotification.SetLocalPushRemind();
		PushNotification.SetLocalPushSearch();

		// Quit saves in every mode, while pause saves only in castle mode.
		LocalSaveDataManager.Instance.Save( 0 );	// セーブ不要なときも処理が走るだけなので常に実行してOK
		Debug.Log( "Save OnApplicationQuit" );
	}//CommonSystemOnApplicationQuit

	//--------------------------------------------------- アプリケーションポーズ変更
	public void CommonSystemOnApplicationPause( bool pause ) {
		// Going to the background reschedules pushes; coming back only clears them.
		if( pause == true ) {
			// PushNotification
			PushNotification.Clear();
			PushNotification.SetLocalPushBattle();
			PushNotification.SetLocalPushRemind();
			PushNotification.SetLocalPushSearch();

			// The unit edit is reverted before the save so that save does not include it.
			if( clsGameMaster.GetMasterMode() == clsGameMaster.eGameMasterMode.Castle ) {
				// The unit edit manager may not exist, so it is checked first.
				if( UnitEditManager.Instance != null ) {
					UnitEditManager.Instance.RevertUnitFilledArray();
				}

				// The save is bracketed by OnPauseBegin and OnPauseEnd.
				CastleMainManager.Instance.OnPauseBegin();
				CastleMainManager.Instance.OnBeforeSave( false );
				LocalSaveDataManager.Instance.Save(0);
				CastleMainManager.Instance.OnPauseEnd();
				Debug.Log("Save OnApplicationPause");
				CastleMainManager.Instance.OnAppricationPauseForCommonManage();
			}

			// The tutorial is told about both pausing and resuming when it exists.
			if( TutorialMainManager.Instance != null ) {
				TutorialMainManager.Instance.OnAppricationPauseProc( pause );
			}
		} else {
			// PushNotification
			PushNotification.Clear();

			// On resume only the tutorial is notified; nothing is saved.
			if( TutorialMainManager.Instance != null ) {
				TutorialMainManager.Instance.OnAppricationPauseProc( pause );
			}
		}

	}//CommonSystemOnApplicationPause

	//--------------------------------------------------- デバッグ処理
	public void CommonSystemDebug() {
	}//CommonSystemDebug
}//class clsCommonSystem
