/*
 * Drives the additive shop-gacha scene through the inherited manage hooks. The first Initialize
 * call starts an async additive load and shows a loading indicator, and later calls return until
 * that load is done. Once loaded, UpdateManage steps a small state machine that activates and sets
 * up the ShopGachaManager singleton, then forwards each frame to it and copies its requested move
 * into mStateMoveNum. Deleted tears the singleton down and rewinds to InitMain, while
 * DestructForReturnTitle also clears the construct flag so the next initialization reloads the
 * scene.
 */
using UnityEngine;

public class AddCastleShopGachaManager : clsManageInheritance {
	
	public const string		MY_SCENE_NAME = "AddShopGacha";	//!< ‚±‚ÌƒV[ƒ“‚Ì–¼‘O
	
	public enum eState
	{
		LoadTexture = 0,		//!< ƒeƒNƒXƒ`ƒƒ“Ç‚Ýž‚Ý
		InitMain,				//!< Žå—v‰æ–Ê‚Ì‰Šú‰»
		Main,					//!< ƒƒCƒ“
	};
		
	
	private eState			mState;				//!< Œ»ÝŽÀs’†‚Ìó‘Ô
	private AsyncOperation	mLoadOperation;		//!< ƒV[ƒ“’Ç‰Áˆ—
	
	public override void ManageInit()	{ Initialize(); }
    public override void ManageUpdate() { UpdateManage(); }
    public override void ManageDelete() { Deleted(); }
	public override bool CheckSceneName(string name) {return false;}

	// ‰Šú‰»
	private void Initialize(){
		
		// Initialize is re-entered from UpdateManage until this flag becomes true, so clearing it
		// first keeps updates routed here while the load is pending.
		mInitializeFlag = false;
	
		if(!(mConstructFlag)){
			mConstructFlag = true;
			
			mLoadOperation = Application.LoadLevelAdditiveAsync(MY_SCENE_NAME);
			LoadingIndicater.Instance.Activate(true);
			return;
		}else if(!(mLoadOperation.isDone)){
			// Still loading: the flag stays false, so the next UpdateManage calls Initialize
			// again.
			return;
		}
		
		mInitializeFlag = true;
		// Reset before the state machine runs; in Main it is overwritten every frame with
		// ShopGachaManager's GetMoveState value.
		mStateMoveNum = -1;
		// Display is switched back on only when the object's layer index is at or below the Edit
		// layer value.
		if(ShopGachaManager.Instance.gameObject.layer <= ((int)clsCommonDefine.eLayer.Edit)){	clsNguiRenderSupport.DispOn(ShopGachaManager.Instance.gameObject); }
		
		// ƒ[ƒfƒBƒ“ƒOI—¹‚ÅŽZ‰‰ŠJŽnvŒ‡•½‰º•—‚Ö‚Ì¢¼Ý¯‚Uvƒcƒ[ƒ“(@y@)
		LoadingIndicater.Instance.Deactivate();

		// mState changes only when mCallSceneStr is empty; otherwise it keeps its earlier value,
		// for example InitMain after Deleted.
		if(mCallSceneStr == System.String.Empty)	{	mState = eState.LoadTexture;	}								// ±a‚çŽŸ‚¨ŒÄ‚Ñˆ—‚ª‚Ü‚¾‚©‚ç‚Á‚©‚è‚Ü‚µ‚½
	}
	
	// ƒƒCƒ“
	private void UpdateManage(){
		if(!(mInitializeFlag)){ Initialize();	return;	}
		
		switch(mState){
		// Nothing is loaded in this state; it only passes to InitMain, so Setup runs one update
		// later.
		case eState.LoadTexture:		mState = eState.InitMain;					break;
		case eState.InitMain:
			ShopGachaManager.Instance.gameObject.SetActive(true);
			ShopGachaManager.Instance.Setup();
			mState = eState.Main;
			break;
		case eState.Main:
			ShopGachaManager.Instance.UpdateMain();
			mStateMoveNum = ShopGachaManager.Instance.GetMoveState();
			break;
		}
	}
	
	// I—¹ˆ—
	private void Deleted(){
		// Skips teardown if initialization never finished, and makes a second call a no-op.
		if(!(mInitializeFlag)){	return;	}
		
		mInitializeFlag = false;
		
        ShopGachaManager.Instance.Delete();
        ShopGachaManager.Instance.gameObject.SetActive(false);
		// Rewinding to InitMain lets the next initialization run Setup again without the
		// LoadTexture step, unless Initialize resets the state to LoadTexture.
		mState = eState.InitMain;
	}
	
	public bool IsReturnTitleEnable()
	{
		// Only Main asks the singleton; every earlier state reports false.
		if(mState == eState.Main){
			return ShopGachaManager.Instance.IsReturnTitleEnable();
		}
		return false;
	}
	
	public void DestructForReturnTitle()
	{
		if(ShopGachaManager.Instance != null){
			ShopGachaManager.Instance.DestructForReturnTitle();
		}
		mState = AddCastleShopGachaManager.eState.LoadTexture;
		mInitializeFlag = false;
		// With the construct flag cleared, the next Initialize issues a fresh additive scene load.
		mConstructFlag = false;
	}
}
