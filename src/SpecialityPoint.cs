/*
 * Places the map's point markers at the map positions of the areas of owned specialities,
 * switching unused markers to another sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialityPoint : MonoBehaviour 
{
	public UISprite[] m_PointArray;

	// 所持している特産品の土地IDから都道府県のポイントを配置する
    public void SetPoint(List<AreaParam.eID> areaList)
	{
		// Point i takes area i: with 5 points and 3 areas, points 0 to 2 are placed and points 3
		// and 4 get the off sprite; areas past the array length are ignored.
		for (int pointIndex = 0; pointIndex < m_PointArray.Length; ++pointIndex)
		{
			if (pointIndex < areaList.Count)
			{
				// 所有している特産品の土地からポイントの土地を取得する
				AreaParam.Element element = AreaParam.Get(areaList[pointIndex]);

				setOn(pointIndex, element.m_MapPos);
			}
			else
			{
				setOff(pointIndex);
			}
		}
	}

	//ポイントのアクティブを切り替える
	public void SetActivePoint( bool bActive )
	{
		for (int pointIndex = 0; pointIndex < m_PointArray.Length; ++pointIndex)
		{
			m_PointArray[pointIndex].gameObject.SetActive( bActive );
		}
	}

    private void setOn(int index, Vector2 pos)
	{
		Vector3 currentPos = m_PointArray[index].gameObject.transform.localPosition;
		// Only x and y come from the area; the marker's z is kept.
		currentPos.x = pos.x;
		currentPos.y = pos.y;
		m_PointArray[index].gameObject.transform.localPosition = currentPos;

		m_PointArray[index].spriteName = "japanmap_icon_00";
    }

	private void setOff(int index)
	{
		m_PointArray[index].spriteName = "size_test_64";
	}


}
