/*
 * Creates battle objects, terrain chips, units and sub-units from prefabs. Objects, terrain and
 * units are placed under this builder, sub-units under their parent unit's root, and all at unit
 * scale. Before any creation, atlases come in through the setter methods, and Setup puts the low
 * atlas on the prefabs' overlay and shadow sprites, which later instances copy. Delete clears
 * those prefab atlases again. The card-based CreateUnit looks up the job type, hands off to the
 * job-based overload, and then records the card id.
 */
using UnityEngine;

/// <summary>
/// オブジェクトのビルダー.
/// </summary>
public class BattleObjectBuilder : GridableObjectBuilder
{
	/// <summary>
	/// 種別.
	/// </summary>
	public enum eObject
	{
		Blank = -1,
		Tower = 0,	//!< Tower.
	};

	public GameObject					m_UnitPrefab;
	public GameObject					m_subUnitPrefab;
	public GameObject					m_BuildingPrefab;
	public GameObject					m_objectPrefab;

	UIAtlas m_AtrasMapChip00;
	UIAtlas m_AtlasUnit00;
	UIAtlas m_AtlasUnit01;

	UIAtlas[] m_atlasArray;

	/// <summary>
	/// Indexed by the corps value cast to int when a Tower unit is created, so that value must be
	/// 0, 1 or 2.
	/// </summary>
	public readonly string[] BUILDING_SPRITE_NAME = 
	{
		"BattleBuildingObjects_000002",
		"BattleBuildingObjects_000003",
		"BattleBuildingObjects_000000",
	};

	/// <summary>
	/// Changes the prefab components themselves, so each instance made afterwards gets battleLow on
	/// its overlay or shadow sprite. m_Prefab's BattleObject must have its overlay sprite assigned.
	/// </summary>
	public void Setup( UIAtlas battleHi, UIAtlas battleLow )
	{
		if( m_Prefab != null )
		{
			var battleObject = m_Prefab.GetComponent< BattleObject >();
			battleObject.m_spriteOverride.atlas = battleLow;
		}

		if( m_UnitPrefab != null )
		{
			BattleUnit unitObject = m_UnitPrefab.GetComponent< BattleUnit >();
			unitObject.m_SpriteShadow.atlas = battleLow;
		}

		if( m_subUnitPrefab != null )
		{
			BattleSubUnit unitObject = m_subUnitPrefab.GetComponent< BattleSubUnit >();
			unitObject.m_SpriteShadow.atlas = battleLow;
		}
	}

	/// <summary>
	/// Undoes Setup by clearing the atlas references on the same prefab components.
	/// </summary>
	public void Delete()
	{
		if( m_Prefab != null )
		{
			var battleObject = m_Prefab.GetComponent< BattleObject >();
			
			battleObject.m_spriteOverride.atlas = null;
		}
		
		if( m_UnitPrefab != null )
		{
			BattleUnit unitObject = m_UnitPrefab.GetComponent< BattleUnit >();

			unitObject.m_SpriteShadow.atlas = null;
		}
		
		if( m_subUnitPrefab != null )
		{
			BattleSubUnit unitObject = m_subUnitPrefab.GetComponent< BattleSubUnit >();
			
			unitObject.m_SpriteShadow.atlas = null;
		}
	}

	/// <summary>
	/// オブジェクトを作成.
	/// </summary>
	public override GameObject CreateObject( int id )
	{
		// Uses m_objectPrefab, which must have a BattleBuildingObject. Only id 0 (Tower) is
		// configured here; other ids go straight to Setup with the prefab's own settings.
		GameObject pObj = Instantiate( m_objectPrefab ) as GameObject;

		BattleBuildingObject pCObj = pObj.GetComponent< BattleBuildingObject >();

		pObj.transform.parent = gameObject.transform;
		pObj.transform.localScale = Vector3.one;

		eObject eType = (eObject)id;
		switch( eType )
		{
			case eObject.Tower:
				pCObj.SetSize(new Vector2(1.0f, 1.0f));
				pCObj.SetAtlas(m_AtlasUnit00);
				pCObj.SetTextureName("BattleBuildingObjects_000000");
				pCObj.SetEastTextureName( "BattleBuildingObjects_000002" );
				pCObj.SetWestTextureName( "BattleBuildingObjects_000003" );
				pCObj.SetUnderConstructionTextureName("BattleBuildingObjects_000001");
				pCObj.SetSpriteSize(new Vector2(128.0f, 128.0f));
				pCObj.SetSelectable(true);
				break;
		}

		pCObj.Setup( id );

		return pObj;
	}

	/// <summary>
	/// 地形を作成.
	/// </summary>
	public GameObject CreateTerrain( int id )
	{
		// The texture name comes from id padded to at least two digits: id 5 gives
		// "BattleMapChip_000005", and id 123 gives "BattleMapChip_0000123".
		GameObject pObj = Instantiate(m_Prefab) as GameObject;

		BattleObject pCObj = pObj.GetComponent< BattleObject >();

		pObj.transform.parent = gameObject.transform;
		pObj.transform.localScale = Vector3.one;

				pCObj.SetSize(new Vector2(1.0f, 1.0f));
				pCObj.SetAtlas(m_AtrasMapChip00);
				pCObj.SetTextureName("BattleMapChip_0000" + id.ToString("D2"));
				pCObj.SetSpriteSize(new Vector2(128.0f, 128.0f));
				pCObj.SetSelectable(true);

		pCObj.Setup( id );

		return pObj;
	}

	/// <summary>
	/// ユニットを作成.
	/// </summary>
	public GameObject CreateUnit( int cardID, BattleUtil.eCorps corps, BattleUnit.eUnitType unitType )
	{
		// Casts the raw id to a card id and uses the card overload.
		return CreateUnit( ( CardParam.eID )cardID, corps, unitType );
	}

	public GameObject CreateUnit( CardParam.eID cardID, BattleUtil.eCorps corps, BattleUnit.eUnitType unitType )
	{
		// If the card is not found, the unit is built with eInvalid as its job, but unitID is
		// still set to the card id that was asked for.
		CardParam.Element param = CardParam.Get( cardID );

		var unitObject = CreateUnit( ( param != null ) ? param.m_JobType : CardParam.eJobType.eInvalid,
									 corps,
									 unitType );

		var battleUnit = unitObject.GetComponent< BattleUnit >();
		battleUnit.unitID = ( int )cardID;

		return unitObject;
	}

	/// <summary>
	/// Normal units use m_UnitPrefab and every other type uses m_BuildingPrefab. Normal units get
	/// an atlas only for East or West; other corps keep the prefab's atlas. A non-normal type other
	/// than Headquarters or Tower keeps the prefab's sprite.
	/// </summary>
	public GameObject CreateUnit( CardParam.eJobType jobID, BattleUtil.eCorps corps, BattleUnit.eUnitType unitType )
	{
		GameObject pObj = null;

		if( unitType == BattleUnit.eUnitType.Normal )
		{
			pObj = Instantiate(m_UnitPrefab) as GameObject;
		}
		else
		{
			pObj = Instantiate(m_BuildingPrefab) as GameObject;
		}

		BattleUnit pCObj = pObj.GetComponent< BattleUnit >();

		pObj.transform.parent = gameObject.transform;
		pObj.transform.localScale = Vector3.one;
		
		pCObj.UnitType = unitType;
		pCObj.corps = corps;
		
		if( unitType == BattleUnit.eUnitType.Normal )
		{
			switch( corps )
			{
				case BattleUtil.eCorps.East:
					pCObj.SetAtlas(m_AtlasUnit00);
					break;
				case BattleUtil.eCorps.West:
					pCObj.SetAtlas(m_AtlasUnit00);
					break;
			}
		}
		else
		{
			switch( unitType )
			{
				case BattleUnit.eUnitType.Headquarters:
					// East gives "unit_red_honjin_a"; any other corps gives "unit_blue_honjin_a".
					string corpsColor =  ( corps == BattleUtil.eCorps.East ) ? "red_" : "blue_";
					pCObj.SetAtlas(m_AtlasUnit00);
					pCObj.m_Sprite.spriteName = "unit_" + corpsColor + "honjin_a";
					break;

				case BattleUnit.eUnitType.Tower:
					pCObj.SetAtlas(m_AtlasUnit00);
					pCObj.m_Sprite.spriteName = BUILDING_SPRITE_NAME[ ( int )corps ];
					break;
			}
		}
		
		pCObj.SetSize(new Vector2(1.0f, 1.0f));
		
		if( unitType == BattleUnit.eUnitType.Normal )
		{
			pCObj.SetSpriteSize(new Vector2(128.0f, 128.0f));
		}
		else
		{
			pCObj.SetSpriteSize(new Vector2(128.0f, 128.0f));
		}

		// Non-normal units are then resized to the pixel size of their sprite, overriding the
		// 128x128 size set above.
		if( unitType != BattleUnit.eUnitType.Normal )
		pCObj.m_Sprite.MakePixelPerfect();
		// Setup gets the job id, not the card id; SetSelected(false) runs after it.
		pCObj.Setup( ( int )jobID );
		pCObj.SetSelected( false );

		return pObj;
	}

	/// <summary>
	/// サブユニットを作成.
	/// </summary>
	public GameObject CreateSubUnit( CardParam.eJobType jobID, BattleUnit parent )
	{
		// Sets the job type before placing the sub-unit under the parent's root. The atlas is set
		// only when the parent is East or West.
		GameObject pObj = Instantiate( m_subUnitPrefab ) as GameObject;
		
		BattleSubUnit pCObj = pObj.GetComponent< BattleSubUnit >();

		pCObj.jobType = jobID;
		
		pObj.transform.parent = parent.root;
		pObj.transform.localScale = Vector3.one;
		
		switch( parent.corps )
		{
			case BattleUtil.eCorps.East:
				pCObj.SetAtlas(m_AtlasUnit00);
				break;
			case BattleUtil.eCorps.West:
				pCObj.SetAtlas(m_AtlasUnit00);
				break;
		}
		
		return pObj;
	}

	/// <summary>
	/// アトラスを設定.
	/// </summary>
	public void SetAtlasMapChip00( UIAtlas atras )
	{
		// Each atlas setter only stores its reference; the Create methods read these references
		// when they run, so they must be set before creation.
		m_AtrasMapChip00 = atras;
	}
	/// <summary>
	/// アトラスを設定.
	/// </summary>
	public void SetAtlasUnit00( UIAtlas atlas )
	{
		m_AtlasUnit00 = atlas;
	}
	/// <summary>
	/// アトラスを設定.
	/// </summary>
	public void SetAtlasUnit01( UIAtlas atlas )
	{
		m_AtlasUnit01 = atlas;
	}
	/// <summary>
	/// アトラスを設定.
	/// </summary>
	public void SetAtlasArray( UIAtlas[] atlas)
	{
		m_atlasArray = atlas;
	}
}
