/*
 * Covers each disabled grid cell with a shutter sprite. CreateShutter first destroys the shutters
 * from its previous call. It then walks the jagged grid array and instantiates one shutter per
 * eDisable cell, placing it with GridManager's grid-to-background conversion and scaling it from
 * the grid width.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleShutterManager : MonoBehaviour
{
    public GameObject m_SpriteShutter;
    public List<GameObject> m_ShutterList;

	// Use this for initialization
	void Start()
	{
	}

  /// <summary>
  /// シャッターの生成
  /// </summary>
  /// <param name="gridArray"></param>
  /// <param name="gridNum"></param>
  public void CreateShutter(GridManager.eGridState[][] gridArray,int gridNum)
  {
    // Destroying the earlier shutters means a second call rebuilds the set instead of stacking new
    // ones on the old.
    foreach (GameObject shutter in m_ShutterList)
    {
      Destroy(shutter);
    }
    m_ShutterList.Clear();

    GridManager gridManager = CastleMainManager.Instance.GetGridManager();
    Vector2 cell = gridManager.m_PosRightEnd - gridManager.m_PosOrigin;
    // The background span is divided by gridNum, doubled and floored. For example, a span of 400
    // with gridNum 8 gives 100, and the sprite scale becomes 101.2.
    float scaleX = Mathf.Floor(cell.x / (float)(gridNum)*2.0f);

    for (int i = 0 ; i < gridArray.Length ; i++)
    {
      for (int j = 0 ; j < gridArray[i].Length ; j++)
      {
        if (gridArray[i][j] == GridManager.eGridState.eDisable)
        {
          GameObject objShutter = Instantiate(m_SpriteShutter) as GameObject;
          objShutter.transform.parent = this.gameObject.transform;
          objShutter.transform.localScale = Vector3.one;
          objShutter.transform.localPosition = gridManager.GridPosToBGPos(new Vector2((float)i , (float)j)); //グリッドの位置に配置
          UISprite sprite = objShutter.GetComponentInChildren<UISprite>();
          // The scale goes on the child sprite, while the instantiated root keeps a scale of one.
          sprite.cachedTransform.localScale = new Vector3((int)scaleX + 1.2f , (int)scaleX + 1.2f , 1.0f);

          m_ShutterList.Add(objShutter);
        }
      }
    }
  }
}
