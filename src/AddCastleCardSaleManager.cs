/*
 * Loads the "AddCardSale" scene additively and runs the card sale screen through a three-step
 * state machine. The first Initialize call starts the async load; later calls finish setup only
 * once the load is done, so UpdateManage keeps calling Initialize until then. After that each
 * update moves LoadTexture to InitMain to Main, and in Main it forwards the frame to
 * CardSaleManager and copies its requested move state. DestructForReturnTitle clears both flags so
 * the next init reloads the scene.
 */
using UnityEngine;

public class AddCastleCardSaleManager : clsManageInheritance
{
	public const string MY_SCENE_NAME = "AddCardSale";

	private AddCastleCardSaleManager.eState mState;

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
		// Cleared first so that an unfinished load leaves the manager uninitialized and the next
		// update calls back here.
		this.mInitializeFlag = false;
		if (this.mConstructFlag)
		{
			if (!this.mLoadOperation.isDone)
			{
				return;
			}
			this.mInitializeFlag = true;
			this.mStateMoveNum = -1;
			// The object is shown through DispOn only when its layer is 13 or lower.
			if (CardSaleManager.Instance.gameObject.layer <= 13)
			{
				clsNguiRenderSupport.DispOn(CardSaleManager.Instance.gameObject);
			}
			LoadingIndicater.Instance.Deactivate();
			// With a non-empty mCallSceneStr the state is kept; for example, after Deleted it
			// stays InitMain and Setup runs again.
			if (this.mCallSceneStr == string.Empty)
			{
				this.mState = AddCastleCardSaleManager.eState.LoadTexture;
			}
		}
		else
		{
			this.mConstructFlag = true;
			this.mLoadOperation = Application.LoadLevelAdditiveAsync("AddCardSale");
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
		// LoadTexture does no work and only moves on one update later.
		case AddCastleCardSaleManager.eState.LoadTexture:
			this.mState = AddCastleCardSaleManager.eState.InitMain;
			break;
		case AddCastleCardSaleManager.eState.InitMain:
			CardSaleManager.Instance.gameObject.SetActive(true);
			CardSaleManager.Instance.Setup();
			this.mState = AddCastleCardSaleManager.eState.Main;
			break;
		case AddCastleCardSaleManager.eState.Main:
			CardSaleManager.Instance.UpdateMain();
			this.mStateMoveNum = CardSaleManager.Instance.GetMoveState();
			break;
		}
	}

	private void Deleted()
	{
		// Skips teardown if initialization never finished, so Delete is not called on an
		// unprepared screen.
		if (!this.mInitializeFlag)
		{
			return;
		}
		this.mInitializeFlag = false;
		CardSaleManager.Instance.Delete();
		CardSaleManager.Instance.gameObject.SetActive(false);
		this.mState = AddCastleCardSaleManager.eState.InitMain;
	}

	public bool IsReturnTitleEnable()
	{
		return this.mState == AddCastleCardSaleManager.eState.Main && CardSaleManager.Instance.IsReturnTitleEnable();
	}

	public void DestructForReturnTitle()
	{
		if (CardSaleManager.Instance != null)
		{
			CardSaleManager.Instance.DestructForReturnTitle();
		}
		// Clearing mConstructFlag makes the next Initialize start a fresh scene load.
		this.mState = AddCastleCardSaleManager.eState.LoadTexture;
		this.mInitializeFlag = false;
		this.mConstructFlag = false;
	}

	public enum eState
	{
		LoadTexture,
		InitMain,
		Main
	}
}
