/*
 * Runs the game settings screen, held in a scene loaded additively on first entry, as a managed
 * scene. Initialize is entered twice at least: once to start the load and show the loading
 * indicator, then each frame from UpdateManage until the load reports done. After that the state
 * machine sets up GameSettingManager.Instance once in InitMain and updates it every frame in Main,
 * publishing its move state through mStateMoveNum. Deleted and DestructForReturnTitle differ in
 * whether the loaded scene is kept.
 */
using UnityEngine;

public class AddGameSettingManager : clsManageInheritance
{
	public const string MY_SCENE_NAME = "AddGameSetting";

	private AddGameSettingManager.eState mState;

	private AsyncOperation mLoadOperation;

	public override void ManageInit()
	{
		this.Initialize();
	}

	public override void ManageUpdate()
	{
		this.UpdateManage();
	}

	public override void ManageDelete()
	{
		this.Deleted();
	}

	public override bool CheckSceneName(string name)
	{
		return false;
	}

	private void Initialize()
	{
		// Reset before the load check, so an unfinished load leaves the manager uninitialized and
		// UpdateManage retries next frame.
		this.mInitializeFlag = false;
		if (this.mConstructFlag)
		{
			if (!this.mLoadOperation.isDone)
			{
				return;
			}
			this.mInitializeFlag = true;
			this.mStateMoveNum = -1;
			if (GameSettingManager.Instance.gameObject.layer <= 13)
			{
				clsNguiRenderSupport.DispOn(GameSettingManager.Instance.gameObject);
			}
			LoadingIndicater.Instance.Deactivate();
			if (this.mCallSceneStr == string.Empty)
			{
				this.mState = AddGameSettingManager.eState.LoadTexture;
			}
		}
		else
		{
			this.mConstructFlag = true;
			this.mLoadOperation = Application.LoadLevelAdditiveAsync(MY_SCENE_NAME);
			LoadingIndicater.Instance.Activate(true);
		}
	}

	private void UpdateManage()
	{
		if (!this.mInitializeFlag)
		{
			this.Initialize();
			return;
		}
		switch (this.mState)
		{
		case AddGameSettingManager.eState.LoadTexture:
			// LoadTexture does no loading of its own here and only delays InitMain by one frame.
			this.mState = AddGameSettingManager.eState.InitMain;
			break;
		case AddGameSettingManager.eState.InitMain:
			GameSettingManager.Instance.gameObject.SetActive(true);
			GameSettingManager.Instance.Setup();
			this.mState = AddGameSettingManager.eState.Main;
			break;
		case AddGameSettingManager.eState.Main:
			GameSettingManager.Instance.UpdateMain();
			this.mStateMoveNum = GameSettingManager.Instance.GetMoveState();
			break;
		}
	}

	private void Deleted()
	{
		if (!this.mInitializeFlag)
		{
			return;
		}
		this.mInitializeFlag = false;
		GameSettingManager.Instance.Delete();
		GameSettingManager.Instance.gameObject.SetActive(false);
		// Left at InitMain so a later entry reuses the loaded scene and only reruns Setup.
		this.mState = AddGameSettingManager.eState.InitMain;
	}

	public bool IsReturnTitleEnable()
	{
		return this.mState == AddGameSettingManager.eState.Main && GameSettingManager.Instance.IsReturnTitleEnable();
	}

	public void DestructForReturnTitle()
	{
		if (GameSettingManager.Instance != null)
		{
			GameSettingManager.Instance.DestructForReturnTitle();
		}
		this.mState = AddGameSettingManager.eState.LoadTexture;
		this.mInitializeFlag = false;
		// Without mConstructFlag the next Initialize starts a fresh scene load.
		this.mConstructFlag = false;
	}

	public enum eState
	{
		LoadTexture,
		InitMain,
		Main
	}
}
