/*
 * Holds the widgets of one cell in the building storage grid. Its setters write one building's
 * name, level, yields, sprite and new-marker into those widgets. The list controller calls them
 * each time a pooled cell is rebound to a different building.
 */
using UnityEngine;

public class BuildingStoreCellController : MonoBehaviour {
	
	public UISprite m_SpriteBG;
	public UILabel m_LabelBuildingName;
	public GameObject m_IconObject;
	public UISprite m_SpriteBuilding;
	public UISprite m_SpriteBuildingShadow;
	public GameObject m_UnlockedObject;
	public GameObject m_NumberObject;
	public UILabel m_LabelLv;
	public UILabel m_LabelMealNum;
	public UILabel m_LabelPopulationNum;
	public UISprite m_SpriteIconNew;
	

	private readonly Vector3 LABELNAME_POS_LOCKED = new Vector3( -87.0f, 80.0f, -1.0f );
	private readonly Vector3 LABELNAME_POS_UNLOCKED = new Vector3( -87.0f, 80.0f, -1.0f );

	public void SetBuildingName ( string name ) {
		m_LabelBuildingName.text = name;
	}

	/// <summary>
	/// Zero or negative meal shows "---" instead of a number, while 5 shows "+5". SetPopulation
	/// follows the same rule.
	/// </summary>
	public void SetMeal( int meal ) {
		if( meal > 0 ) {
			m_LabelMealNum.text = "+" + meal.ToString();
		} else {
			m_LabelMealNum.text = "---";
		}
	}

	public void SetPopulation( int population ) {
		if( population > 0 ) {
			m_LabelPopulationNum.text = "+" + population.ToString();
		} else {
			m_LabelPopulationNum.text = "---";
		}
	}

	public void SetLv ( int lv ) {
		m_LabelLv.text = "Lv." + lv.ToString();
	}

	public void SetAtlas ( UIAtlas atlas ) {
		m_SpriteBuilding.atlas = atlas;
		m_SpriteBuildingShadow.atlas = atlas;
	}

	public void SetTextureName ( string name ) {
		m_SpriteBuilding.spriteName = name;
		m_SpriteBuildingShadow.spriteName = name;
	}

	/// <summary>
	/// Only x and y come from size, and z keeps the sprite's current scale. The shadow gets the
	/// same scale, so the building and its shadow always match.
	/// </summary>
	public void SetTextureSize( Vector2 size ) {
		Vector3 scale = m_SpriteBuilding.cachedTransform.localScale;
		scale.x = size.x;
		scale.y = size.y;
		m_SpriteBuilding.cachedTransform.localScale = scale;
		m_SpriteBuildingShadow.cachedTransform.localScale = scale;
	}
	
	public void SetNewIconDisp(bool bOn) {
		m_SpriteIconNew.cachedGameObject.SetActive( bOn );
	}
}
