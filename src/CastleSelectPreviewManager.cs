using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 城選択画面の城下町プレビュー
/// UpdateDisp( data ) asks for the town of data to be drawn: its background and one sprite per
/// building, laid on the preview's own grid. The sprites are made in UpdateMain once the building
/// atlases are loaded; GetState then gives eReady. Delete removes the sprites.
/// </summary>
public class CastleSelectPreviewManager : MonoBehaviour {
	public enum eState
	{
		eNone,
		eLoading,
		eReady,
	}

	public GridManager	m_GridManager;			// プレビュー用グリッド（背景付き）
	public GameObject	m_BuildingPrefab;		// 建物1つ分（UISprite）

	private eState					m_State = eState.eNone;
	private CastleSelectDetailData	m_Data;
	private List<GameObject>		m_BuildingList = new List<GameObject>();

	public void Setup() {
		m_GridManager.Setup();
		m_State = eState.eNone;
		m_Data = null;
	}

	public void UpdateDisp( CastleSelectDetailData data ) {
		Delete();
		m_Data = data;
		m_State = ( data == null ) ? eState.eReady : eState.eLoading;
	}

	public void UpdateMain() {
		if( m_State != eState.eLoading ) {
			return;
		}
		if( !BuildingAtlasLoader.GetInstance().IsEnd() ) {
			return;
		}

		m_GridManager.SetupBGManager( m_Data.m_DataManager );

		foreach( BuildingData building in m_Data.m_DataManager.GetBuildingDataArray() ) {
			BuildingParam.Element param = BuildingParam.Get( building.GetID() );
			if( param == null ) continue;

			GameObject obj = Instantiate( m_BuildingPrefab ) as GameObject;
			obj.transform.parent = m_GridManager.m_BGSprite.transform;
			obj.transform.localScale = Vector3.one;
			obj.SetActive( true );

			Vector3 pos = m_GridManager.GridPosToBGPos( building.GetPos() );
			// 奥ほど後ろ（GridableObject.SetupDepth と同じ並び）
			pos.z = ( GridManager.GRID_NUM_MAX * 2 - ( building.GetPos().x + building.GetPos().y ) ) * -0.01f;
			obj.transform.localPosition = pos;

			UISprite sprite = obj.GetComponent<UISprite>();
			sprite.atlas = BuildingAtlasLoader.GetInstance().GetAtlas( param, BuildingAtlasLoader.Usage.eCastle );
			sprite.spriteName = param.m_BuildingTextureID;

			m_BuildingList.Add( obj );
		}
		m_State = eState.eReady;
	}

	public eState GetState() {
		return m_State;
	}

	public void Delete() {
		foreach( GameObject obj in m_BuildingList ) {
			Destroy( obj );
		}
		m_BuildingList.Clear();
		m_State = eState.eNone;
	}
}
