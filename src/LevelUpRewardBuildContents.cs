/*
 * Fills a grid with one cell per building, background and effect ID. The setters store the lists
 * passed in, and Setup reads them only when it runs. IDs whose param lookup returns null are
 * skipped. Setup first removes the old cells and finishes by repositioning the grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 開放された建物・背景・演出の一覧（レベルアップ報酬ウィンドウの中身）
/// Setup makes one cell per ID under the grid: buildings first, then backgrounds, then effects.
/// Each cell is m_CellPrefab with a UISprite (the picture) and a UILabel (the name) among its
/// children. Delete removes the cells.
/// </summary>
public class LevelUpRewardBuildContents : MonoBehaviour {

	public UIDraggablePanel	m_DraggablePanel;
	public UIGrid			m_Grid;
	public GameObject		m_CellPrefab;
	public UIAtlas			m_AtlasCommonLow;		// 背景・演出のアイコン

	private List<BuildingParam.eID>			m_BuildingIDList = new List<BuildingParam.eID>();
	private List<BGParam.eID>				m_BGIDList = new List<BGParam.eID>();
	private List<CastleEffectParam.eID>		m_EffectIDList = new List<CastleEffectParam.eID>();
	private List<GameObject>				m_CellList = new List<GameObject>();

	/// <summary>
	/// The reference is kept, not copied; later changes to the list show up at the next Setup.
	/// </summary>
	public void SetBuildingIDList( List<BuildingParam.eID> idList ) { m_BuildingIDList = idList; }
	public void SetBGIDList( List<BGParam.eID> idList ) { m_BGIDList = idList; }
	public void SetEffectIDList( List<CastleEffectParam.eID> idList ) { m_EffectIDList = idList; }

	public void Setup() {
		// Clearing first keeps repeated Setup calls from stacking cells.
		Delete();

		foreach( BuildingParam.eID id in m_BuildingIDList ) {
			BuildingParam.Element elem = BuildingParam.Get( id );
			if( elem == null ) continue;
			// Building icons come from the atlas BuildingAtlasLoader picks per element for UI use;
			// backgrounds and effects share m_AtlasCommonLow.
			AddCell( BuildingAtlasLoader.GetInstance().GetAtlas( elem, BuildingAtlasLoader.Usage.eUI ), elem.m_BuildingTextureID, elem.m_Name );
		}
		foreach( BGParam.eID id in m_BGIDList ) {
			BGParam.Element elem = BGParam.Get( id );
			if( elem == null ) continue;
			AddCell( m_AtlasCommonLow, elem.m_IconName, elem.m_Name );
		}
		foreach( CastleEffectParam.eID id in m_EffectIDList ) {
			CastleEffectParam.Element elem = CastleEffectParam.Get( id );
			if( elem == null ) continue;
			AddCell( m_AtlasCommonLow, elem.m_IconName, elem.m_Name );
		}

		if( m_Grid != null ) {
			m_Grid.Reposition();
		}
	}

	private void AddCell( UIAtlas atlas, string spriteName, string name ) {
		GameObject cell = Instantiate( m_CellPrefab ) as GameObject;
		// Without a grid, cells go under this object, and no Reposition lays them out.
		cell.transform.parent = ( m_Grid != null ) ? m_Grid.transform : transform;
		// Setting transform.parent keeps the world transform, so local position and scale are
		// reset to sit cleanly in the grid.
		cell.transform.localPosition = Vector3.zero;
		cell.transform.localScale = Vector3.one;
		// Activated in case the prefab is stored inactive.
		cell.SetActive( true );

		// Uses the first UISprite and the first UILabel found under the cell; if either is
		// missing, that part is left as is.
		UISprite sprite = cell.GetComponentInChildren<UISprite>();
		if( sprite != null ) {
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
		}
		UILabel label = cell.GetComponentInChildren<UILabel>();
		if( label != null ) {
			label.text = name;
		}
		m_CellList.Add( cell );
	}

	public void Delete() {
		foreach( GameObject cell in m_CellList ) {
			Destroy( cell );
		}
		// Emptied after destroying, so the list keeps no destroyed objects.
		m_CellList.Clear();
	}
}
