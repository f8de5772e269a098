/*
 * Wraps the additively loaded mail-receive scene in the clsManageInheritance lifecycle, forwarding
 * init, update and delete calls to the scene's MailReceiveManager singleton. The first Initialize
 * only starts the additive load. Until the singleton exists, UpdateManage keeps retrying
 * Initialize every frame. After that it steps LoadTexture → InitMain → Main, and from then on it
 * copies the receive screen's move request into mStateMoveNum for the caller.
 */
using UnityEngine;


public class AddCastleMailReceiveManager : clsManageInheritance
{
	//--------------------------------------------------
	// 定数
	//--------------------------------------------------
	// シーン名
	public const string MY_SCENE_NAME = "AddMailReceive";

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

	public AddCastleMailReceiveManager(){}
	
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

		// The first call only starts the scene load and leaves mInitializeFlag false, so the next
		// UpdateManage calls Initialize again.
		if (!mConstructFlag) {
			mConstructFlag = true;
			// 追加シーンの読み込み
			Application.LoadLevelAdditive( MY_SCENE_NAME );
		}else{
			
			// MailReceiveManager sets Instance in its Awake, so these checks keep failing until
			// the additive scene has finished loading.
			if(MailReceiveManager.Instance == null){ return; }
			if(MailReceiveManager.Instance.gameObject == null){ return; }
			
			mInitializeFlag = true;
			
			// -1 is the value the receive screen's GetMoveState also reports while no move has
			// been requested.
			mStateMoveNum = -1;
			if( MailReceiveManager.Instance.gameObject.layer <= 13 ){
				clsNguiRenderSupport.DispOn( MailReceiveManager.Instance.gameObject );
			}
			
			// When mCallSceneStr is not empty the state is left as it was, e.g. InitMain after a
			// Deleted call, so the LoadTexture step is skipped.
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
		// LoadTexture does no loading here; it only delays the setup by one frame.
		case eState.LoadTexture:
			mState = eState.InitMain;
			break;

		case eState.InitMain:
			MailReceiveManager.Instance.gameObject.SetActive( true );
			MailReceiveManager.Instance.Setup();
			
			mState = eState.Main;
			break;
		
		case eState.Main:
			MailReceiveManager.Instance.UpdateMain();
			
			// 遷移命令取得
			mStateMoveNum = MailReceiveManager.Instance.GetMoveState();
			
			break;
		}
	}
	
	// 終了処理
	private void Deleted()
	{
		// Deleted does nothing unless initialization finished, so Delete is never sent to a
		// manager whose Setup never ran.
		if(!mInitializeFlag){ return; }
		
		mInitializeFlag = false;
		
		MailReceiveManager.Instance.Delete();
		MailReceiveManager.Instance.gameObject.SetActive( false );
		
		mState = eState.InitMain;
	}

	// SubMenu戻り可能か
	public bool IsReturnTitleEnable()
	{
		// Outside Main the manager may not be set up yet, so returning to the title is refused.
		if( mState == eState.Main )
		{
			return MailReceiveManager.Instance.IsReturnTitleEnable();
		}
		return false;
	}
	
	public void DestructForReturnTitle()
	{
		if( MailReceiveManager.Instance != null ){ MailReceiveManager.Instance.DestructForReturnTitle(); }

		mState = eState.LoadTexture;
		mInitializeFlag = false;
		// Clearing mConstructFlag makes the next Initialize load the scene again, because the
		// receive object was just destroyed.
		mConstructFlag = false;
	}
}
