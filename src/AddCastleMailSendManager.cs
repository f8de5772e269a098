/*
 * Drives the additively loaded mail-send scene through the clsManageInheritance lifecycle,
 * relaying init, update and delete to the MailSendManager singleton. Initialize first only starts
 * loading the scene. It then completes on a later frame, once MailSendManager.Instance has been
 * set. Update then moves from LoadTexture to InitMain to Main and passes the send screen's move
 * request up through mStateMoveNum.
 */
using UnityEngine;


public class AddCastleMailSendManager : clsManageInheritance
{
	//--------------------------------------------------
	// 定数
	//--------------------------------------------------
	// シーン名
	public const string MY_SCENE_NAME = "AddMailSend";

	public enum eState
	{
		LoadTexture = 0
	,	InitMain
	,	Main
	}
	
	//--------------------------------------------------
	// 内部変数
	//--------------------------------------------------
	private eState mState;

	public AddCastleMailSendManager(){}
	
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
	
	// ここが自分のシーンか判定
	public override bool CheckSceneName(string name)
	{
		return false;
	}
	
	// 初期化
	private void Initialize()
	{
		mInitializeFlag = false;

		// On the first pass only the load is requested, and mInitializeFlag stays false so
		// UpdateManage retries Initialize each frame.
		if (!mConstructFlag) {
			mConstructFlag = true;
			// 追加シーンの読み込み
			Application.LoadLevelAdditive( MY_SCENE_NAME );
		}else{
			
			// Instance is assigned in MailSendManager.Awake, so these returns hold until the added
			// scene's objects exist.
			if(MailSendManager.Instance == null){ return; }
			if(MailSendManager.Instance.gameObject == null){ return; }
			
			mInitializeFlag = true;
			
			mStateMoveNum = -1;
			// DispOn is applied only when the object's layer is 13 or lower.
			if( MailSendManager.Instance.gameObject.layer <= 13 ){
				clsNguiRenderSupport.DispOn( MailSendManager.Instance.gameObject );
			}
			
			// The state is reset only for an empty mCallSceneStr; otherwise Deleted's InitMain is
			// kept.
			if(mCallSceneStr == string.Empty){
				mState = eState.LoadTexture;
			}
		}
	}
	
	// 更新
	private void UpdateManage()
	{
		if(!mInitializeFlag){ Initialize(); return; }

		switch(mState){
		case eState.LoadTexture:
			mState = eState.InitMain;
			break;

		case eState.InitMain:
			MailSendManager.Instance.gameObject.SetActive( true );
			MailSendManager.Instance.Setup();
			
			mState = eState.Main;
			break;
		
		case eState.Main:
			// Setup must already have run in InitMain, because it prepares the labels and
			// commander data the send screen uses.
			MailSendManager.Instance.UpdateMain();
			
			// 遷移命令取得
			mStateMoveNum = MailSendManager.Instance.GetMoveState();
			
			break;
		}
	}
	
	// 終了処理
	private void Deleted()
	{
		if(!mInitializeFlag){ return; }
		
		mInitializeFlag = false;
		
		MailSendManager.Instance.Delete();
		MailSendManager.Instance.gameObject.SetActive( false );
		
		// InitMain lets a later reactivation call Setup again without the extra LoadTexture frame.
		mState = eState.InitMain;
	}
	
	public void DestructForReturnTitle()
	{
		if( MailSendManager.Instance != null ){ MailSendManager.Instance.DestructForReturnTitle(); }

		mState = eState.LoadTexture;
		mInitializeFlag = false;
		// Resetting all three fields makes a later Initialize reload the scene from scratch.
		mConstructFlag = false;
	}
}
