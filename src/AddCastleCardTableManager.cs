/*
 * Runs the card table screen in the castle flow. It loads the card table scene additively, then
 * steps the scene's CardTableManager singleton through a short setup sequence. After that it
 * forwards the per-frame update and copies the table's requested move state back. Until setup is
 * done, each update re-enters Initialize to poll the asynchronous load. Teardown either
 * deactivates the table so it can be reused or destroys it before a return to the title.
 */
using UnityEngine;

public class AddCastleCardTableManager : clsManageInheritance
{
	public enum eState
	{
		LoadTexture = 0,
		InitMain,
		Main
	}

	public const string MY_SCENE_NAME = "AddCardTable";
	private AddCastleCardTableManager.eState mState;
	private AsyncOperation mLoadOperation;

	// ----------------------------------------------
    public override void ManageInit(){ Initialize(); }
    public override void ManageUpdate(){ UpdateManage(); }
    public override void ManageDelete(){ Deleted(); }
	public override bool CheckSceneName( string name )
	{
		// Answers false for every name passed in.
		return( false );
	}

	// ----------------------------------------------
    private void Initialize()
		{
        mInitializeFlag = false;
		// The first call only starts the additive load and shows the loading indicator. Later
		// calls return until the load reports done, so UpdateManage keeps calling this method
		// every frame in the meantime.
		if( mConstructFlag == false ){
			mConstructFlag = true;
			mLoadOperation = Application.LoadLevelAdditiveAsync(MY_SCENE_NAME);
			LoadingIndicater.Instance.Activate(true);
			return;
			}
		if( mLoadOperation.isDone == false ){ return; }
		mInitializeFlag = true;
		// -1 means no move is requested. It stays so until the Main state copies the table's move
		// state.
		mStateMoveNum = -1;
		if( CardTableManager.Instance.gameObject.layer <= 13 ){
			clsNguiRenderSupport.DispOn( CardTableManager.Instance.gameObject );
			}
		LoadingIndicater.Instance.Deactivate();
		// With no caller scene string, the sequence restarts at LoadTexture. Otherwise the
		// InitMain state left by Deleted is kept, so Setup runs again either way.
		if( mCallSceneStr == string.Empty ){
			mState = eState.LoadTexture;
			}
}

	// ----------------------------------------------
    private void UpdateManage()
		{
		if( mInitializeFlag == false ){
			Initialize();
		} else {
	        switch( mState ){
				// LoadTexture does no work here and only delays setup by one frame.
				case eState.LoadTexture:
					mState = eState.InitMain;
					break;
				case eState.InitMain:
					CardTableManager.Instance.gameObject.SetActive( true );
					CardTableManager.Instance.Setup();
					mState = eState.Main;
					break;
				case eState.Main:
					CardTableManager.Instance.UpdateMain();
					// The table reports 100 after its close button, 101 after its return button,
					// and -1 otherwise.
					mStateMoveNum = CardTableManager.Instance.GetMoveState();
					break;
				}
			}
		}

	// ----------------------------------------------
	public void DestructForReturnTitle()
		{
		if( CardTableManager.Instance != null ){
			CardTableManager.Instance.DestructForReturnTitle();
			}
		// Clearing both flags makes the next ManageInit start a fresh additive load of the scene.
		mState = eState.LoadTexture;
		mInitializeFlag = false;
		mConstructFlag = false;
		}
	public bool IsReturnTitleEnable()
		{
		if( mState != eState.Main ){ return( false ); }
		return( CardTableManager.Instance.IsReturnTitleEnable() );
		}

	// ----------------------------------------------
    private void Deleted()
		{
		// Does nothing when initialization never finished, so a repeated delete does not touch the
		// table twice.
		if( mInitializeFlag == false ){ return; }
		mInitializeFlag = false;
		CardTableManager.Instance.Delete();
		CardTableManager.Instance.gameObject.SetActive( false );
		// mConstructFlag stays set, so a later Initialize skips the load, finds the finished
		// operation and completes at once; Setup then reruns from InitMain.
		mState = eState.InitMain;
		}
	}
