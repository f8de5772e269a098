/*
 * Drives the battle-table screen as a managed scene. The first init call loads the scene
 * additively, and each later update retries init until the BattleTableManager instance and its
 * object exist. Once ready, a three-step state machine passes through a texture step, calls Setup,
 * and then each frame calls UpdateMain and turns the table's answer into mStateMoveNum. Deleted
 * and DestructForReturnTitle reset the flags so that the next entry starts over.
 */
using UnityEngine;

public class AddBattleTableManager : clsManageInheritance
{
	public const string MY_SCENE_NAME = "AddBattleTable";

	///<summary>
	///合戦台の状態
	///</summary>
	public enum eState
	{		
		LoadTexture	= 0,			///<テクスチャ読み込み	
		InitMain	= 1,			///<メイン初期化	
		Main		= 2,			///<メイン処理
	};
	/// <summary>
	/// Deleted leaves this at InitMain, so a re-entry with a non-empty mCallSceneStr goes straight
	/// to Setup.
	/// </summary>
	private eState mState = eState.LoadTexture;
	private uint mGeneralIconHandle = 0;			// ハンドルIDを保存

	private bool mbLoadingGeneralIcon = false;	// アイコン読込中の場合はtrue
	
	/// <summary>
	/// 開始関数
	/// </summary>
	public override void ManageInit()
	{		
		Initialize();
	}

	/// <summary>
	/// 更新関数
	/// </summary>
	public override void ManageUpdate()
	{
		UpdateManage();
	}

	/// <summary>
	/// 削除関数
	/// </summary>
	public override void ManageDelete()
	{
		Deleted();
	}

	/// <summary>
	/// シーン名のチェック
	/// </summary>
	/// <param name="name">シーン名</param>
	/// <returns>trueがシーン名一致</returns>
	public override bool CheckSceneName(string name)
	{
		// Returns false for any name.
		bool ret = false;
		return ret;
	}

	/// <summary>
	/// 開始関数
	/// </summary>
	void Initialize()
	{
		// The first call only starts loading the scene. Init finishes on a later UpdateManage
		// call, once the scene's BattleTableManager instance exists.
		mInitializeFlag = false;		
		if( !mConstructFlag )
		{
			mConstructFlag = true;
			Application.LoadLevelAdditive(MY_SCENE_NAME);
		}
		else
		{
			if( BattleTableManager.Instance == null ){ return; }

			if( BattleTableManager.Instance.gameObject == null )
			{
				return;
			}
			mInitializeFlag = true;			
			// Cleared to -1 so no move request from the previous visit remains.
			mStateMoveNum = -1;		
			if( BattleTableManager.Instance.gameObject.layer <= 13 )
			{
				clsNguiRenderSupport.DispOn(BattleTableManager.Instance.gameObject);
			}		

			if( mCallSceneStr == string.Empty )
			{			
				mState = eState.LoadTexture;				
			}
		}
	}

	/// <summary>
	/// 更新関数
	/// </summary>
	void UpdateManage()
	{
		// Until initialization succeeds, each frame retries it instead of running the state
		// machine.
		if( !mInitializeFlag )
		{
			Initialize();
			return;
		}	
		switch(mState)
		{
			case eState.LoadTexture:
				mState = eState.InitMain;
			break;
			case eState.InitMain:
				//合戦台のセットアップ
				BattleTableManager.Instance.gameObject.SetActive(true);
				BattleTableManager.Instance.Setup();
				mState = eState.Main;
			break;
			case eState.Main:
				//合戦台クラスメイン処理
				BattleTableManager.Instance.UpdateMain();
				BattleTableManager.eAnswer answer = BattleTableManager.Instance.GetAnswer();
				// Each answer maps to its own move number. Any other answer leaves mStateMoveNum
				// unchanged.
				switch (answer) {
				case BattleTableManager.eAnswer.eReturn:
					mStateMoveNum = 101;
					break;
				case BattleTableManager.eAnswer.eClose:
					mStateMoveNum = 100;
					break;
				case BattleTableManager.eAnswer.eSortie:
					mStateMoveNum = 201;
					break;
				case BattleTableManager.eAnswer.eInvite:
					mStateMoveNum = 102;
					break;
				case BattleTableManager.eAnswer.eFriendInfo:
					mStateMoveNum = 103;
					break;
				case BattleTableManager.eAnswer.eMemberInfo:
					mStateMoveNum = 104;
					break;
				case BattleTableManager.eAnswer.eBattle:
					mStateMoveNum = 37;
					break;
				default:
					break;
				}
			break;		
		}
	}

	public bool IsReturnTitleEnable()
	{
		if( mState == eState.Main )
			return BattleTableManager.Instance.IsReturnTitleEnable();
		return false;
	}
	
	public void DestructForReturnTitle()
	{
		if( BattleTableManager.Instance != null )
			BattleTableManager.Instance.DestructForReturnTitle();
		mState = eState.LoadTexture;	
		mInitializeFlag = false;
		// Clearing mConstructFlag makes the next Initialize load the scene again.
		mConstructFlag = false;		
	}

	/// <summary>
	/// 削除関数
	/// </summary>
	void Deleted()
	{
		// Skipped when init never completed, since the table instance may not exist then.
		if( !mInitializeFlag )
		{
			return;
		}		
		
		mInitializeFlag = false;		

		BattleTableManager.Instance.Delete();
		
		BattleTableManager.Instance.gameObject.SetActive(false);
		mState = eState.InitMain;
	}
}
