/*
 * Loads the search table scene additively, polls until it finishes, turns on rendering for the
 * table object, then steps SearchTableManager through setup and per-frame updates. UpdateManage
 * retries Initialize until mInitializeFlag is set. LoadTexture only passes straight on to
 * InitMain. DestructForReturnTitle resets to LoadTexture and clears both flags so the next init
 * loads the scene again.
 */
using UnityEngine;

public class AddSearchTableManager : clsManageInheritance
{
	public const string MY_SCENE_NAME = "AddSearchTable";

	public enum eState
	{
		LoadTexture,
		InitMain,
		Main,
	}

	// ------------------------------------------------

	eState m_State;
	AsyncOperation mLoadOperation;	//ロードシーン用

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
			// The load is started and then polled in the same call, so initialization finishes on
			// whichever call first sees isDone.
			LoadScene();
			mConstructFlag = true;
		}
		if( IsLoaded() == false )
		{
			return;
		}
		CheckLayer();
		mInitializeFlag = true;

		mStateMoveNum = -1;

		if( mCallSceneStr == string.Empty )
		{
			m_State = eState.LoadTexture;
		}
	}

	void UpdateManage()
	{
		if( IsInitialized() == false )
		{
			Initialize();
			return;
		}
		switch( m_State )
		{
		case eState.LoadTexture:
			// No loading happens here; this state just moves on to InitMain at the next update.
			m_State = eState.InitMain;
			break;

		case eState.InitMain:
			//ここでObject有効化.
			SearchTableManager.Instance.gameObject.SetActive( true );
			SearchTableManager.Instance.Setup();
			m_State = eState.Main;
			break;

		case eState.Main:
			SearchTableManager.Instance.UpdateMain();
			break;

		default:
			Debug.LogError( "m_State:" + m_State );
			break;
		}
	}

	public bool IsReturnTitleEnable()
	{
		if( m_State == eState.Main )
		{
			return SearchTableManager.Instance.IsReturnTitleEnable();
		}

		return false;
	}

	public void DestructForReturnTitle()
	{
		if( SearchTableManager.Instance != null )
		{
			SearchTableManager.Instance.DestructForReturnTitle();
		}
		m_State = eState.LoadTexture;
		mInitializeFlag = false;
		mConstructFlag = false;
	}

	void Deleted()
	{
		if( IsInitialized() == false )
		{
			return;
		}
		mInitializeFlag = false;

		SearchTableManager.Instance.Delete();

		SearchTableManager.Instance.gameObject.SetActive( false );

		// This returns to InitMain. Initialize replaces it with LoadTexture only when no calling
		// scene string is set.
		m_State = eState.InitMain;
	}

	void LoadScene()
	{
		mLoadOperation = Application.LoadLevelAdditiveAsync( MY_SCENE_NAME );
		LoadingIndicater.Instance.Activate( true );
	}

	bool IsLoaded()
	{
		return mLoadOperation.isDone;
	}

	void CheckLayer()
	{
		if( SearchTableManager.Instance.gameObject.layer <= 13 ) 
		{
			clsNguiRenderSupport.DispOn( SearchTableManager.Instance.gameObject );
		}
	}
}
