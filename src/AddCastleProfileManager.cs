/*
 * Loads the castle profile screen's scene additively, waits for it to finish, then drives
 * CastleProfileManager through setup and per-frame updates. ManageInit and ManageUpdate both go
 * through Initialize until mInitializeFlag is set. The first call only starts the load, and later
 * calls poll it. In Main, the profile manager's move request is copied into mStateMoveNum each
 * frame.
 */
using UnityEngine;

/// <summary>
/// 城関連メニューの追加シーン.
/// </summary>
public class AddCastleProfileManager : clsManageInheritance
{
	public const string MY_SCENE_NAME = "AddProfile";

	public enum eState
	{
		InitMain,
		Main,
	}

	// ------------------------------------------------

	eState mState = eState.InitMain;
	AsyncOperation mLoadOperation;

	// ------------------------------------------------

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

	public override bool CheckSceneName( string name )
	{
		//replaceシーンは使用しないのでfalse.
		return false;
	}

	void Initialize()
	{
		mInitializeFlag = false;

		if( mConstructFlag == false )
		{
			mConstructFlag = true;

			// The first call only starts the load and returns. mConstructFlag keeps later calls
			// from loading the scene again.
			mLoadOperation = Application.LoadLevelAdditiveAsync( MY_SCENE_NAME );
			LoadingIndicater.Instance.Activate( true );
			return;
		}
		if( mLoadOperation.isDone == false )
		{
			return;
		}
		mInitializeFlag = true;

		mStateMoveNum = -1;

		// Rendering is switched on only when the object's layer number is 13 or lower.
		if( CastleProfileManager.Instance.gameObject.layer <= 13 ) 
		{
			clsNguiRenderSupport.DispOn( CastleProfileManager.Instance.gameObject );
		}
		LoadingIndicater.Instance.Deactivate();

		if( mCallSceneStr == string.Empty )
		{
			mState = eState.InitMain;
		}
	}

	void UpdateManage()
	{
		if( mInitializeFlag == false )
		{
			Initialize();
			return;
		}

		switch (mState)
		{
		case eState.InitMain:
			//ここでObject有効化.
			CastleProfileManager.Instance.gameObject.SetActive( true );
			CastleProfileManager.Instance.Setup();
			mState = eState.Main;
			break;

		case eState.Main:
			CastleProfileManager.Instance.UpdateMain();

			// This is copied every frame, so a -1 written by the profile manager's Setup or Delete
			// also clears a pending move.
			mStateMoveNum = CastleProfileManager.Instance.GetMoveState();
			break;
		}
	}

	void Deleted()
	{
		if( mInitializeFlag == false )
		{
			return;
		}
		mInitializeFlag = false;

		CastleProfileManager.Instance.Delete();

		CastleProfileManager.Instance.gameObject.SetActive( false );

		mState = eState.InitMain;
	}

	public bool IsReturnTitleEnable()
	{
		if( mState == eState.Main )
		{
			return CastleProfileManager.Instance.IsReturnTitleEnable();
		}
		return false;
	}

	public void DestructForReturnTitle()
	{
		//シーンが、起動しかけで引っかかる可能性があるのでnullcheck
		if( CastleProfileManager.Instance != null )
		{
			CastleProfileManager.Instance.DestructForReturnTitle();
		}
		// Clearing both flags makes the next ManageInit start a fresh additive load.
		mState = eState.InitMain;
		mInitializeFlag = false;
		mConstructFlag = false;
	}
}
