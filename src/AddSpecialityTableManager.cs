/*
 * Runs the speciality table scene through the ManageInit, ManageUpdate and ManageDelete hooks of
 * clsManageInheritance. On its first call Initialize starts an additive async load of the scene,
 * and later calls only wait for that load to finish; UpdateManage calls Initialize every frame
 * until then. Once loaded, UpdateManage steps through eState: it waits for the icon atlas and
 * gives it to SpecialityTableManager, then loads and hands over the map atlas, then activates and
 * sets up the table, and finally updates it each frame. Deleted and DestructForReturnTitle release
 * both atlas handles, and uint.MaxValue marks a handle that is not held.
 */
using UnityEngine;

/// <summary>
/// スペシャリティテーブルを分離する
/// </summary>
public class AddSpecialityTableManager : clsManageInheritance
{
	public new const string MY_SCENE_NAME = "AddSpecialityTable";
	/// <summary>
	/// The states run in declared order inside UpdateManage, each advancing only when its wait or
	/// setup step has finished.
	/// </summary>
	public enum eState
	{
		LoadTexture,
		LoadMap,
		InitMain,		///< 実際の初期化処理
		Main,			///< メイン処理
	}
	private eState mState;
	
	/// <summary>
	/// Set when the icon atlas load starts and cleared once its Sync succeeds, so the atlas is
	/// handed to the table only once.
	/// </summary>
	private bool mbLoadingSpecialityIcon;

	/// <summary>
	/// uint.MaxValue means no icon atlas is held; DestructForReturnTitle checks for it before
	/// destroying.
	/// </summary>
	private uint mSpecialityIconHandle = uint.MaxValue;

	// エリアマップ
	private uint mJapanMap 					= uint.MaxValue;
	private UIAtlas		m_Atlas;
	private	string		MapPath				= string.Empty;
	private	AsyncOperation	mLoadOperation;
	
	public AddSpecialityTableManager()
	{
	}
	
	public override void ManageInit()
	{
		Initialize();
	}
	
	// Update is called once per frame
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
        return false;
	}
	
//	---------------------------------------------------------------
	///	初期化
	///	@param	none
	///	@retval	none
//	---------------------------------------------------------------
	private void Initialize()
	{
		// Cleared on every call so that UpdateManage keeps calling Initialize until the async
		// scene load reports done.
		mInitializeFlag = false;
		
		LoadingIndicater.Instance.Activate( true );

		// mConstructFlag stays true after Deleted, so a later entry skips the scene load and
		// reuses the completed mLoadOperation; only DestructForReturnTitle clears it.
		if( !mConstructFlag )
		{
			mConstructFlag = true;
			mLoadOperation = Application.LoadLevelAdditiveAsync( MY_SCENE_NAME );
		}
		else
		{
			if( !mLoadOperation.isDone )
			{
				return;
			}
			
			mInitializeFlag = true;
			// Reset to -1 before the table starts reporting its own move state through
			// GetMoveState in the Main state.
			mStateMoveNum	= -1;

            if ( SpecialityTableManager.Instance.gameObject.layer <= 13 )
            {
                clsNguiRenderSupport.DispOn(SpecialityTableManager.Instance.gameObject);
            }

			// The icon atlas is created and the state reset only when mCallSceneStr is empty;
			// otherwise mState keeps its value, which is InitMain after Deleted.
			if( mCallSceneStr == string.Empty )
			{//最初のアクセスの時はここまで

				// アトラス準備
				ABVersionParam.Element	a_ab_param	= ABVersionParam.Get(ABVersionParam.eID.eABVersion_SPItem000);
				mSpecialityIconHandle = DynamicAssetMaker.Instance.CreateAtlas(a_ab_param.m_FolderName + a_ab_param.m_FileName, a_ab_param.m_Version, AtlasDynamicMaker.eLoadType.ABWithTXT, clsCommonDefine.eRenderOrder.GeneralIconLow, 128.0f, 128.0f, 0, AtlasDynamicMaker.eShader.ZOff);
				// This flag gates the LoadTexture state, which polls the handle just created.
				mbLoadingSpecialityIcon	= true;

				initState();
				return;
			}
		}
	}
	
//	---------------------------------------------------------------
	///	管理
	///	@param	none
	///	@retval	none
//	---------------------------------------------------------------
	private void UpdateManage()
	{
		if( !mInitializeFlag )
		{
			Initialize();
		}
		else
		{
			switch( mState )
			{
			case eState.LoadTexture:
				// The map atlas load starts only after the icon atlas has synced, so the two loads
				// run one after the other.
				if( mbLoadingSpecialityIcon )
				{
					if( DynamicAssetMaker.Instance.Sync( mSpecialityIconHandle ) == false )
					{
						break;
					}
					
					mbLoadingSpecialityIcon = false;
					
					SpecialityTableManager.Instance.Create();
					
					SpecialityTableManager.Instance.SetAtlasArray(DynamicAssetMaker.Instance.GetAtlasArray(mSpecialityIconHandle));

					loadMapAtlas();
					mState = eState.LoadMap;
				}
				break;

			case eState.LoadMap:
				if( isLoadMapAtlas() == false )
				{
					break;
				}
				
				initMapAtlas();
				mState = eState.InitMain;
				break;

			case eState.InitMain:
				// The table object is activated before Setup runs.
				SpecialityTableManager.Instance.gameObject.SetActive( true );
				SpecialityTableManager.Instance.Setup();
				mState = eState.Main;
				break;

			case eState.Main:
				SpecialityTableManager.Instance.UpdateMain();
				// Copied every frame, so whatever move state the table reports becomes this
				// manager's mStateMoveNum.
				mStateMoveNum = SpecialityTableManager.Instance.GetMoveState();
				break;
		}
		}
		
	}
	
//	---------------------------------------------------------------
	///	終了
	///	@param	none
	///	@retval	none
//	---------------------------------------------------------------
	private void Deleted()
	{
		// If initialization never completed, nothing was created and nothing is released.
		if( !mInitializeFlag )
		{
			return;
		}
		
		// The table is destroyed before the atlases it was given are released, and Delete and
		// deactivation follow afterwards.
		SpecialityTableManager.Instance.Destroy();

		releaseMapAtlas();
		DynamicAssetMaker.Instance.DestroyAsset((uint)mSpecialityIconHandle);
		mSpecialityIconHandle = uint.MaxValue;

		mInitializeFlag = false;
		
		SpecialityTableManager.Instance.Delete();
		SpecialityTableManager.Instance.gameObject.SetActive(false);

		// Left at InitMain, so re-entering without a new icon load goes straight to activating and
		// setting up the table.
		mState = eState.InitMain;
	}

	/// <summary>
	/// タイトルに強制的に戻る際に対処が必要？
	/// </summary>
	/// <returns></returns>
	public bool IsReturnTitleEnable()
	{
		// Only the Main state defers to the table; every loading state answers false.
		if( mState == eState.Main )
		{
			return SpecialityTableManager.Instance.IsReturnTitleEnable();
		}
		return	false;
	}

	/// <summary>
	/// タイトルに強制的に戻る際に必要な終了処理
	/// </summary>
	public void DestructForReturnTitle()
	{
		if( SpecialityTableManager.Instance != null )
		{
			SpecialityTableManager.Instance.Destroy();
			SpecialityTableManager.Instance.DestructForReturnTitle();
		}

		// Unlike Deleted, this path resets to LoadTexture and clears mConstructFlag, so the next
		// Initialize loads the scene again from the start.
		initState();
		releaseMapAtlas();

		if (mSpecialityIconHandle != uint.MaxValue)
		{
			DynamicAssetMaker.Instance.DestroyAsset(mSpecialityIconHandle);
		}

		mInitializeFlag = false;
		mConstructFlag = false;
	}
	
	/// <summary>
	/// マップアトラスの読み込み開始
	/// </summary>
	private void loadMapAtlas()
	{
		// Passed in the argument slot that the icon atlas load fills with a_ab_param.m_Version.
		int	index_map		= 0;

		// アトラス準備
		mJapanMap =
			DynamicAssetMaker.Instance.CreateAtlas(
				"Texture/Castle/Speciality",
				index_map,
				AtlasDynamicMaker.eLoadType.RSWithTXT,
				clsCommonDefine.eRenderOrder.BuildingUILow,
				128.0f, 128.0f, 0, AtlasDynamicMaker.eShader.ZOff );
	}
	
	/// <summary>
	/// マップアトラスの読み込み完了判定
	/// </summary>
	private bool isLoadMapAtlas()
	{
		// Returns false while the load is in progress and is polled once per frame from the
		// LoadMap state.
		if( DynamicAssetMaker.Instance.Sync(mJapanMap) == false )
		{
			return	false;
		}
		
		return true;
	}
	
	/// <summary>
	/// マップアトラスの初期化
	/// </summary>
	private void initMapAtlas()
	{
		UIAtlas[] temp = DynamicAssetMaker.Instance.GetAtlasArray(mJapanMap);
		// Only the first atlas of the returned array is kept and given to the table.
		m_Atlas = temp[0];
        SpecialityTableManager.Instance.SetMapAtlas( m_Atlas );
	}

	/// <summary>
	/// マップアトラスの解放
	/// </summary>
	private void releaseMapAtlas()
	{
		// uint.MaxValue marks a map atlas that was never created or is already released.
		if (mJapanMap != uint.MaxValue)
		{
			DynamicAssetMaker.Instance.DestroyAsset((uint)mJapanMap);
			mJapanMap = uint.MaxValue;
		}
		// m_Atlas is cleared even when no handle was held.
		m_Atlas 	= null;
	}
	
	/// <summary>
	/// ステートの初期化
	/// </summary>
	private void initState()
	{
		mState = eState.LoadTexture;
	}

}
