/*
 * Provides static helpers for building screens: label tables, sprite placement, item counts and
 * cost sums. CalcClippedGeometry turns an atlas sprite's padding into an offset and a scale
 * measured in grid cells. The two CalcHoujuNum methods divide a cost or a number of seconds by one
 * of the player's exchange rates and round up. GetBuildingCost adds the catalogue cost of one
 * building to the costs of a list of others.
 */
using UnityEngine;
using System.Collections.Generic;
using RDHTypes;

public class BuildingUtil
{
	public static readonly string[] BUILDING_ITEM_TEXT_ARRAY = {
		"城",
		"蔵",
		"食糧建物",
		"装飾建物",
		"商業建物",
		"特殊建物",
	};

	public static readonly string[] BUILDING_CLASS_TEXT_ARRAY = {
		"城",
		"蔵",
		"両蔵",
		"食糧蔵",
		"田",
		"畑",
		"木",
		"商業",
		"装飾",
		"特殊",
		"合戦",
		"食糧",
		"背景",
		"石垣",
		"生垣",
		"道",
		"水路",
		"泉",
	};

	/// <summary>
	/// UIスプライトのズレとスケール値を算出.
	/// </summary>
	/// <returns>xy: ズレ値, zw: スケール値</returns>
	/// <param name="gridSize">Buildingタイプ</param>
	/// <param name="sprite">Sprite.</param>
	public static Vector4 CalcClippedGeometry(int gridSize, UIAtlas.Sprite sprite)
	{
		if (sprite == null)
		{
			return Vector4.one;
		}

		Vector4 set = Vector4.one;
		int gridPixelSize = 64;
		// A gridSize outside 1–4 falls to the default case and uses 64 pixels per cell.
		switch (gridSize)
		{
		default:
		case 1: gridPixelSize = 64; break;
		case 2: gridPixelSize = 128; break;
		case 3: gridPixelSize = 186; break;
		case 4: gridPixelSize = 256; break;
		}
		// x is the left padding minus the average padding, scaled by width and divided by the cell
		// size. With width 128, left 10, right 30 and 64 pixels: 128 × (10 − 20) / 64 = −20.
		set.x = sprite.outer.width * (sprite.paddingLeft - (sprite.paddingLeft + sprite.paddingRight) / 2.0f) / gridPixelSize;
		set.y = sprite.outer.height * sprite.paddingBottom / gridPixelSize;
		set.z = sprite.outer.width / gridPixelSize;
		set.w = sprite.outer.height / gridPixelSize;
		return set;
	}

	public static int CalcHoujuNumForBuilding(BuildingParam.eID id)
	{
		BuildingParam.Element param = BuildingParam.Get(id);

		return CalcHoujuNumForBuilding(param.m_Cost);
	}

	public static int CalcHoujuNumForBuilding(int cost)
	{
		// Index 1 of exchangeRate is used for building cost. The result rounds up, so a cost of
		// 150 at a rate of 100 needs 2.
		return Mathf.CeilToInt((float)cost / GlobalData.GetInstance().playerLogin.exchangeRate[1]);
	}

	public static int CalcHoujuNumForReduceTime(int restSec)
	{
		// Index 2 of exchangeRate is used for time, so 61 seconds at a rate of 60 needs 2.
		return Mathf.CeilToInt((float)restSec / GlobalData.GetInstance().playerLogin.exchangeRate[2]);
	}

	public static bool IsProductableState(BuildingData data)
	{
		return data.state == 2 ||
					 data.state == 3;
	}

	// 建物にかかる作成費用を算出する
	public static int GetBuildingCost(BuildingObject obj, 
		List<BuildingObjectList.RegistBuilding> buildingList)
	{
		int totalCost = 0;
		BuildingParam.Element param = BuildingParam.Get(obj.GetID());
		// An empty buildingList returns only obj's own cost.
		totalCost = param.m_Cost;
		foreach (var building in buildingList)
		{
			BuildingParam.Element param2 = BuildingParam.Get(building.m_BuildingObject.GetID());
			totalCost += param2.m_Cost;
		}
		return totalCost;
	}

}
