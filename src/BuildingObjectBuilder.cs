/*
 * Creates building and grid-cursor game objects as children of this component, sized to a cell
 * width that Setup derives once from the GridManager's left and right end positions. Setup must
 * run before CreateObject or CreateCursol, because both read m_GridSize and the grid count it
 * stores; until then the cell width stays at 1. Each created building gets fresh BuildingData for
 * its id, its atlas and sprite size, and the shared arrow and grid display. It then initializes
 * itself from the id.
 */
using UnityEngine;

public class BuildingObjectBuilder : GridableObjectBuilder 
{ 
    public CastleBuildingArrowController m_Arrow;
    public CastleGridDispController m_GridDisp;
    public GameObject m_CursorPrefab;

	private float m_GridSize = 1.0f;
	
	public override void Setup( int gridNum )
    {
        m_GridNum = gridNum;

        // グリッドサイズ初期化.
        GridManager gmgr = CastleMainManager.Instance.GetGridManager();
        // Both end points are taken relative to the grid origin, so the span computed below does
        // not depend on where the grid sits.
        Vector2 leftEnd = gmgr.GetPosLeftEnd() - gmgr.GetPosOrigin();
        leftEnd *= 1.0526316f;
        Vector2 rightEnd = gmgr.GetPosRightEnd() - gmgr.GetPosOrigin();
        Vector2 gridSize = rightEnd - leftEnd;
        // The span is divided by 30, and only its x component is kept as the cell width used by
        // every building and cursor created here.
        gridSize /= 30.0f;
        m_GridSize = gridSize.x;

        m_Arrow.Hide();
        m_GridDisp.Setup( gridNum );
        m_GridDisp.Hide();

        BuildingColliderManager.Instance.Setup();
    }

    public override GameObject CreateObject( int id )
    {
		GameObject obj = Instantiate( m_Prefab ) as GameObject;
        BuildingObject buildingObject = obj.GetComponent<BuildingObject>();
		
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = Vector3.one;

        // データ作成.
        BuildingData bd = new BuildingData();
        bd.Make( ( BuildingParam.eID )id );

		BuildingParam.Element param = BuildingParam.Get((BuildingParam.eID)id);
		// The sprite size comes from the atlas loader for this param and is applied to both axes
		// below.
		int size = BuildingAtlasLoader.GetInstance().GetSpriteSize(param);
		
		buildingObject.SetAtlasNormal(BuildingAtlasLoader.GetInstance().GetAtlas(param, BuildingAtlasLoader.Usage.eCastle));
        buildingObject.SetEmptyBuildingData(bd);
        buildingObject.SetGridWidth(m_GridSize);
        buildingObject.SetSize( Vector2.one * size );
        buildingObject.SetSelectable(true);
        buildingObject.SetArrow(m_Arrow);
        buildingObject.SetGridDisp(m_GridDisp);

        // ID から情報をとって初期化.
        buildingObject.Setup(id, m_GridNum);

        return obj;
	}

    public GameObject CreateCursol()
    {
        GameObject obj = Instantiate(m_CursorPrefab) as GameObject;
        CastleGridCursolController cursol = obj.GetComponent<CastleGridCursolController>();

        obj.transform.parent = gameObject.transform;
        obj.transform.localScale = Vector3.one;

        cursol.SetSize( new Vector2( 1.0f, 1.0f ) );
        cursol.SetSpriteSize( new Vector2( m_GridSize * 1.0f, m_GridSize * 1.0f ) );
        return obj;
    }

	public float GetGridSize()
	{
		return m_GridSize;
	}
}
