/*
 * Grid cursor that routes its button messages to the CastleMainUI object and sits at the
 * background position of its grid cell.
 */
using System.Runtime;
using UnityEngine;

public class CastleGridCursolController : GridableObject{
    protected override void AfterSetUp(int id, int gridNum)
    {
        GetComponent<UIButtonMessage>().target = GameObject.Find("CastleMainUI");
    }


	void Update () {
	}

    public override void SetGridPos(Vector2 gridPos)
    {
        m_GridPos = gridPos;
        gameObject.transform.localPosition = CastleMainManager.Instance.GetGridManager().GridPosToBGPos(gridPos);
        SetupDepth();

        // ちょっと手前に
        Vector3 pos = transform.localPosition;
        // Depth is set first, then z is forced to -60, so this value wins over any z the earlier
        // steps produced.
        pos.z = -60.0f;
        transform.localPosition = pos;
    }

}
