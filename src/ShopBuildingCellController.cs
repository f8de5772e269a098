/*
 * Drives the display of one building cell in the shop list. Callers push the name, cost, meal and
 * population values, atlas, texture, lock state and switch state through setters, and each setter
 * only updates its bound NGUI widgets. The building sprite and its shadow are kept in step by
 * giving both the same atlas, sprite name and scale.
 */
using UnityEngine;

public class ShopBuildingCellController : MonoBehaviour {
	public UISprite m_SpriteBG;

	// 建物名
	public UILabel m_LabelBuildingName = null;
	/// <summary>
	/// Both positions hold the same value, so SetOpened changes the label's outline but not where
	/// it sits.
	/// </summary>
	private readonly Vector3 LABELNAME_POS_LOCKED   = new Vector3( -87f, 80f, -1f );
	private readonly Vector3 LABELNAME_POS_UNLOCKED = new Vector3( -87f, 80f, -1f );
	
	
	// アイコン側
	public GameObject		m_IconObject = null;

	public UISprite			m_SpriteBuilding = null;		// 建物の絵
	public UISprite			m_SpriteBuildingShadow = null;	// 建物の影用		
	public UISprite			m_SpriteCooper = null;			// 苗木の絵

	public GameObject		m_UnlockedObject = null;		// アンロック状態のときに表示

	// 番号
	public GameObject		m_NumberObject = null;			// 数字表記のときに表示

	public UILabel			m_LabelCostNum = null;			// COST

	public UILabel			m_LabelMealNum = null;			// 食糧
	public UILabel			m_LabelPopulationNum = null;	// 人口
	
	// スイッチ
	public GameObject		m_SwitchObject = null;			// スイッチ表記のときに表示
	private readonly string	TEXTURE_NAME_ON = "UI_main_text_152";
	private readonly string	TEXTURE_NAME_OFF= "UI_main_text_153";
	
	public UISprite			m_SpriteSwitchState = null;		// ON/OFF

	public UISprite			m_SpriteIconNew = null;			// アイコンのN
	public UISprite			m_SpriteLock = null;			// アイコンのカギ


	// 建物名を設定	
	public void SetBuildingName( string name ){
		m_LabelBuildingName.text = name;		
	}
	
	public void SetMeal( int meal )	{
		// Zero or a negative value shows "---" instead of a signed number; a meal of 3 shows "+3".
		if ( meal > 0 ){
			m_LabelMealNum.text = "+" + meal.ToString();
		}else{
			m_LabelMealNum.text = "---";
		}
	}
		
	public void SetPopulation( int population ){
		// Same rule as SetMeal: a population of 2 shows "+2", and 0 shows "---".
		if ( population > 0 ){
			m_LabelPopulationNum.text = "+" + population.ToString();
		}else{
			m_LabelPopulationNum.text = "---";
		}
	}
	
	public void SetCost( int cost ){
		// The cost turns red only when it exceeds the player's zeni at the time of the call; a
		// cost equal to zeni stays white.
		if ( cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
			m_LabelCostNum.color = Color.red;
		}else{
			m_LabelCostNum.color = Color.white;
		}
		
		m_LabelCostNum.text = cost.ToString();
	}
	
	
	public void SetAtlas( UIAtlas atlas ){
		m_SpriteBuilding.atlas = atlas;
		m_SpriteBuildingShadow.atlas = atlas;
	}
	
	public void SetTextureName( string name ){
		m_SpriteBuilding.spriteName = name;
		m_SpriteBuildingShadow.spriteName = name;
	}

	public void UpdateShadowDisp( bool flg ){
		m_SpriteBuildingShadow.cachedGameObject.SetActive( flg );
	}

	// テクスチャの大きさ
	public void SetTextureSize( Vector2 size ) {
		// Only x and y take the new size, while z keeps the sprite's current value, and the shadow
		// gets the same scale.
		Vector3 scale = m_SpriteBuilding.cachedTransform.localScale;
		scale.x = size.x;
		scale.y = size.y;
		
		m_SpriteBuilding.cachedTransform.localScale       = scale;
		m_SpriteBuildingShadow.cachedTransform.localScale = scale;
	}
	
	public void SetCooper( bool flg ) {
		m_SpriteCooper.cachedGameObject.SetActive( flg );
	}
	
	public void SetOpened( bool flg ){
		// Opened cells show the unlocked parts and hide the key; locked ones get the dimmed
		// background, a gray building and a plain label.
		m_UnlockedObject.SetActive( flg );
		m_SpriteLock.cachedGameObject.SetActive( !flg );

		m_SpriteBG.spriteName = ( flg ) ? "UI_main_window_menu_11" : "UI_main_window_menu_11d";
		m_SpriteBuilding.color = ( flg ) ? Color.white : Color.gray;
		
		m_LabelBuildingName.cachedTransform.localPosition = ( flg ) ? LABELNAME_POS_UNLOCKED : LABELNAME_POS_LOCKED;
		m_LabelBuildingName.effectStyle = ( flg ) ? UILabel.Effect.Outline : UILabel.Effect.None;				
	}


	public void SetSwitchDisp( bool flg ) {
		// The number block and the switch block are never shown together.
		m_NumberObject.SetActive( !flg );
		m_SwitchObject.SetActive( flg );
	}
	
	public void SetSwitchState( bool bOn ){
		if ( bOn ){
			m_SpriteSwitchState.spriteName = TEXTURE_NAME_ON;
		}else{
			m_SpriteSwitchState.spriteName = TEXTURE_NAME_OFF;			
		}
	}

	public void SetNewIconDisp( bool bOn ){
		m_SpriteIconNew.cachedGameObject.SetActive( bOn );
	}

}
