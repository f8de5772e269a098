/*
 * Shows a treasure-pickup banner. SetParams builds a message label and an amount label from a
 * prefab and starts up to four texture atlas loads. Update then runs a two-state machine. In Init
 * the loaded atlases are attached to their sprites one at a time, and the effect waits until the
 * caller sets startAct. In Update a frame counter drives the fade-in, the treasure sprite's
 * pop-in, a blinking overlay and the fade-out, then raises killRequest, while Deactivate releases
 * the atlases and labels so SetParams can start over.
 */
using UnityEngine;

public class BattleGetTreasureEffect : AnimEffectBase
{

	/// <summary>
	/// Selects the item texture and message text in SetParams; only Zeni and Kome also show a
	/// "+amount" line.
	/// </summary>
	public enum eTreasureType
	{
		Zeni,
		Kome,
		Card
	}

	public	enum eState{
		Init,
		Update
	};

	/// <summary>
	/// Set to Init by SetParams; only Init_Proc moves it to Update.
	/// </summary>
	eState	m_State;

	public	UISprite	m_circleSprite;
	public	UISprite	m_lightSprite;
	public	UISprite	m_SaturatedSprite;
	public	UISprite	m_TreasureSprite;
	public	GameObject	m_root;

	public GameObject m_PrefabGTLabel;


	UIPanel		m_RootPanel;
	UILabel		m_MessageLabel;
	UILabel		m_IncreaseLabel;

	/// <summary>
	/// Frame counter for Update_Proc, advanced once per Update call; Init_Proc starts it at 15, so
	/// the timeline runs from 15 to 120 and is counted in frames, not seconds.
	/// </summary>
	int		m_StateCnt=0;
	
	string	m_itemName;

	/// <summary>
	/// Label offsets and scales relative to m_root, multiplied by m_magni in SetParams.
	/// </summary>
	readonly Vector2 MESSAGE_POS = new Vector2(0,144);
	readonly Vector2 MESSAGE_SCALE = new Vector2(32,32);
	readonly Vector2 INCREASE_POS = new Vector2(0,-136);
	readonly Vector2 INCREASE_SCALE = new Vector2(36,36);

	/// <summary>
	/// Channel values are written on the 0–255 scale and divided by 255 because Color takes
	/// components from 0 to 1.
	/// </summary>
	readonly Color MESSAGE_COLOR = new Color(255.0f/255.0f,247.0f/255.0f,75.0f/255.0f,1.0f);
	readonly Color MESSAGE_SHADOWCOLOR = new Color(255.0f/255.0f,255.0f/255.0f,12.0f/255.0f,83.0f/255.0f);
	readonly Color INCREASE_COLOR = new Color(45.0f/255.0f,255.0f/255.0f,41.0f/255.0f,1.0f);
	
	public bool startAct{ get; set; }
	/// <summary>
	/// Becomes true once the light atlas, the last one Init_Proc attaches, is no longer pending; a
	/// caller can wait for this before setting startAct.
	/// </summary>
	public bool isStartProc{ get{ return !m_loadLight;  } }

	//----------------------------------------------------------------------
	public void	SetParams(params object[] objs)
    {
		// objs must hold an eTreasureType and a boxed long, in that order; unboxing to the wrong
		// type throws InvalidCastException, so an int amount has to be passed as long.
		eTreasureType	type = (eTreasureType)objs[0];
		long	num = (long)objs[1];

		// Scale multiplier used by every position and size below, in Init_Proc and in
		// Update_Proc's sprite sizes; it is fixed at 1 here.
		m_magni = 1.0f;

		GameObject obj = Instantiate(m_PrefabGTLabel) as GameObject;
		obj.transform.parent = m_root.transform;
		obj.transform.localPosition = MESSAGE_POS * m_magni;
		obj.transform.localScale = MESSAGE_SCALE * m_magni;
		m_MessageLabel = obj.GetComponentInChildren<UILabel>();
		m_MessageLabel.color = MESSAGE_COLOR;
		m_MessageLabel.effectStyle = UILabel.Effect.Shadow;
		m_MessageLabel.effectDistance = new Vector2(5.0f,5.0f);
		m_MessageLabel.effectColor = MESSAGE_SHADOWCOLOR;

		obj = Instantiate(m_PrefabGTLabel) as GameObject;
		obj.transform.parent = m_root.transform;
		obj.transform.localPosition = INCREASE_POS * m_magni;
		obj.transform.localScale = INCREASE_SCALE * m_magni;
		m_IncreaseLabel = obj.GetComponentInChildren<UILabel>();
		m_IncreaseLabel.color = INCREASE_COLOR;
		m_IncreaseLabel.effectStyle = UILabel.Effect.None;


		// A type outside the three cases leaves both label texts unset and m_itemName at its
		// previous value, which still feeds the item atlas path below.
		switch(type){
		case eTreasureType.Zeni:
			m_itemName = "battle_item_01";
			m_IncreaseLabel.text = "+"+num.ToString();
			m_MessageLabel.text = "両を獲得しました！";
			break;
		case eTreasureType.Kome:
			m_itemName = "battle_item_00";
			m_IncreaseLabel.text = "+"+num.ToString();
			m_MessageLabel.text = "米を獲得しました！";
			break;
		case eTreasureType.Card:
			m_itemName = "battle_item_02";
			m_IncreaseLabel.text = "";
			m_MessageLabel.text = "武将カードを獲得しました！";
			break;
		}

		int depth = 0;
		// Each atlas load starts only while its handle is zero, so calling SetParams again before
		// Deactivate reuses the atlases already loaded, including the earlier type's item texture;
		// the load flags tell Init_Proc which sprites still need attaching.
		if(m_circleHandle == 0){
			m_circleHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/battle_eff_02", depth, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.TitleTexHeight, 128.0f, 128.0f, 0, AtlasDynamicMaker.eShader.ZOff );
			m_loadCircle = true;
		}

		if(m_itemHandle == 0){
			m_itemHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/"+m_itemName, depth, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.TitleTexHeight, 256.0f, 256.0f, 0, AtlasDynamicMaker.eShader.ZOff );
			m_loadItem = true;
		}

		if(m_saturatedHandle == 0){
			m_saturatedHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/battle_eff_00", depth, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.TitleTexHeight, 256.0f, 256.0f, 0, AtlasDynamicMaker.eShader.ZOff );
			m_loadSaturated = true;
		}

		if(m_lightHandle == 0){
			m_lightHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/battle_eff_01", depth, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.TitleTexHeight, 256.0f, 256.0f, 0, AtlasDynamicMaker.eShader.ZOff );
			m_loadLight = true;
		}
		m_RootPanel = gameObject.GetComponent<UIPanel>();
		m_StateCnt = 0;
		// The whole panel stays invisible until Init_Proc acts on startAct.
		m_RootPanel.alpha = 0.0f;

		startAct = false;
		m_State = eState.Init;
	}

	//----------------------------------------------------------------------
	public void	Update()
	{
		switch(m_State){
		case eState.Init:
			Init_Proc();
			break;
			
		case eState.Update:
			Update_Proc();
			break;
		}
	}

	uint m_circleHandle = 0;
	uint m_itemHandle = 0;
	uint m_lightHandle = 0;
	uint m_saturatedHandle = 0;
	
	bool m_loadCircle = false;
	bool m_loadItem = false;
	bool m_loadLight = false;
	bool m_loadSaturated = false;
	
	float m_magni = 0.0f;

	/// <summary>
	/// Attaches loaded atlases in the fixed order circle, item, saturated, light. An unfinished
	/// Sync returns for this frame, so a later atlas is never attached before an earlier one, and
	/// startAct is not checked until all pending loads are done.
	/// </summary>
	void Init_Proc(){
		if(m_loadCircle){
			if(!DynamicAssetMaker.Instance.Sync(m_circleHandle)){
				return;
			}
				
			var atlases = DynamicAssetMaker.Instance.GetAtlasArray(m_circleHandle);
				
			m_circleSprite.atlas = atlases[0 ];
			m_circleSprite.spriteName = "battle_eff_020000";
			m_circleSprite.transform.localScale = new Vector3( m_magni * 128.0f, m_magni * 128.0f, 1.0f);
			
			m_loadCircle = false;
		}


		if(m_loadItem){
			if(!DynamicAssetMaker.Instance.Sync(m_itemHandle)){
				return;
			}
				
			var atlases = DynamicAssetMaker.Instance.GetAtlasArray(m_itemHandle);
				
			m_TreasureSprite.atlas = atlases[0 ];
			m_TreasureSprite.spriteName = m_itemName+"0000";
			m_TreasureSprite.transform.localScale = new Vector3( m_magni* 256.0f, m_magni* 256.0f, 1.0f);
			// The treasure sprite stays hidden until startAct, when it is shown at zero size and
			// zero alpha for the pop-in.
			m_TreasureSprite.gameObject.SetActive(false);
			
			m_loadItem = false;
		}
		
		
		if(m_loadSaturated){
			if(!DynamicAssetMaker.Instance.Sync(m_saturatedHandle)){
				return;
			}
				
			var atlases = DynamicAssetMaker.Instance.GetAtlasArray(m_saturatedHandle);
				
			m_SaturatedSprite.atlas = atlases[0 ];
			m_SaturatedSprite.spriteName = "battle_eff_000000";			
			m_loadSaturated = false;
		}

		if(m_loadLight){
			if(!DynamicAssetMaker.Instance.Sync(m_lightHandle)){
				return;
			}
				
			var atlases = DynamicAssetMaker.Instance.GetAtlasArray(m_lightHandle);
				
			m_lightSprite.atlas = atlases[0 ];
			m_lightSprite.spriteName = "battle_eff_010000";			
			m_lightSprite.transform.localScale = new Vector3( m_magni* 256.0f, m_magni* 256.0f, 1.0f);
			m_loadLight = false;
		}
		
		// Jumping the counter to 15 skips the start of Update_Proc's timeline; the panel alpha of
		// 1 matches 0.2 × (15 − 10) in Update_Proc's first branch.
		if(startAct){
			m_StateCnt = 15;
			m_RootPanel.alpha = 1.0f;
			m_TreasureSprite.gameObject.SetActive(true);
			m_TreasureSprite.alpha = 0.0f;
			m_TreasureSprite.transform.localScale = new Vector2(0.0f, 0.0f);
			m_State = eState.Update;
		}
	}

	// --------------------------------------
	void Update_Proc(){

		// Counter 15 gives a panel alpha of 0.2 × 5 = 1.
		if(m_StateCnt <= 15){
			m_RootPanel.alpha = (0.2f) * (m_StateCnt - 10);
		}
		else if(m_StateCnt <= 22){
			// Frames 16 to 22 fade the treasure in over seven steps while growing it. At 22, alpha
			// is 7 × 0.142857 ≈ 1 and the size factor is 7 × 0.1714 = 1.2, so the sprite is 256 ×
			// 1.2 ≈ 307 with m_magni at 1.
			m_TreasureSprite.alpha = (0.14285714285f) * (m_StateCnt -15);
			m_TreasureSprite.transform.localScale = new Vector2(m_magni* 256.0f*(0.171428585213f*(m_StateCnt -15)), m_magni* 256.0f*(0.171428585213f*(m_StateCnt -15)));
		}
		else if(m_StateCnt <= 24){
			// Frames 23 and 24 settle the overshoot: the factor is 1.4 − 0.2 × 1 = 1.2, then 1.4 −
			// 0.2 × 2 = 1.0, leaving the sprite at its 256 base size.
			m_TreasureSprite.transform.localScale = new Vector2(m_magni* 256.0f*(1.4f-0.2f*(m_StateCnt - 22)), m_magni* 256.0f*(1.4f-0.2f*(m_StateCnt - 22)));
		}
		

		
		if(m_StateCnt == 1){
			m_SaturatedSprite.transform.localScale = new Vector3( Screen.width, Screen.height, 1.0f );
		}

		if(m_StateCnt == 15){
			m_TreasureSprite.gameObject.SetActive(true);
			m_TreasureSprite.alpha = 0.0f;
			m_TreasureSprite.transform.localScale = new Vector2(0.0f, 0.0f);
		}
		if(m_StateCnt == 22){
			m_TreasureSprite.alpha = 1.0f;
		}
		

		// The overlay toggles every frame, visible on odd counts and hidden on even ones, so it
		// flickers for the whole effect.
		if((m_StateCnt %2) == 0){
			m_SaturatedSprite.alpha = 0.0f;
		}
		else {
			m_SaturatedSprite.alpha = 1.0f;
		}


		// Frames 111 to 120 fade the panel out in ten steps of 0.1, reaching 0 at 120, the same
		// frame that requests removal.
		if(m_StateCnt > 110 && m_StateCnt <= 120){
			m_RootPanel.alpha = 1.0f - (0.1f*(m_StateCnt - 110));
		}
		if(m_StateCnt == 120){
			// killRequest is inherited from AnimEffectBase; this class only sets it.
			killRequest = true;
		}
			
		m_StateCnt ++;	
	}
	

	//----------------------------------------------------------------------
	public override void	Deactivate()
	{
		base.Deactivate();
		
		// Atlas references on the sprites are cleared before the assets are destroyed, so no
		// sprite keeps pointing at a released atlas.
		m_circleSprite.atlas = null;
		m_TreasureSprite.atlas = null;
		m_SaturatedSprite.atlas = null;
		m_lightSprite.atlas = null;
	
		DynamicAssetMaker.Instance.DestroyAsset(m_circleHandle);
		DynamicAssetMaker.Instance.DestroyAsset(m_itemHandle);
		DynamicAssetMaker.Instance.DestroyAsset(m_lightHandle);
		DynamicAssetMaker.Instance.DestroyAsset(m_saturatedHandle);
		
		Destroy(m_MessageLabel.gameObject);
		Destroy(m_IncreaseLabel.gameObject);
		
		// Zeroed handles make the next SetParams create all four atlases again.
		m_circleHandle = 0;
		m_itemHandle = 0;
		m_lightHandle = 0;
		m_saturatedHandle = 0;
	}

}
