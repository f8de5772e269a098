/*
 * Summarizes one castle for the select screen: its hourly rice and coin output, its counts of
 * rice, coin and decoration buildings, and its free grid cells. All values are computed once in
 * the constructor and read as plain fields.
 */
using UnityEngine;

public class CastleSelectDetailData {
    public int m_TownID;
    public CastleDataManager m_DataManager;
    public float m_MealProduct;
    public float m_CommerceProduct;
    public int m_MealBuildingNum;
    public int m_CommerceBuildingNum;
    public int m_DecorationBuildingNum;
    public int m_EnptyGridNum;

    public CastleSelectDetailData(CastleDataManager dataManager, int townID) {
        m_TownID = townID;

        m_DataManager = dataManager;

        LevelParam.Element level = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
        // The player's level sets a square grid; for example, grid_num 10 gives 100 cells before
        // buildings are subtracted.
        int maxGridNum = level.grid_num * level.grid_num;

        BuildingData[] buildings = dataManager.GetBuildingDataArray();
        foreach (BuildingData building in buildings) {
            BuildingParam.Element param = BuildingParam.Get(building.GetID());

            // Only buildings in a producing state with a positive production time are counted,
            // which also avoids dividing by zero.
            if (BuildingUtil.IsProductableState(building) && param.m_Meal > 0 && param.m_ProductTime > 0) {
                // Output per period is scaled to an hour; for example, 50 rice every 600 seconds
                // adds 50 / 600 × 3600 = 300 per hour.
                m_MealProduct += (float)building.CalcKomeProduct(townID) / param.m_ProductTime * 3600.0f;
            }
            if (BuildingUtil.IsProductableState(building) && param.m_Commerce > 0 && param.m_ProductTime > 0) {
                m_CommerceProduct += (float)building.CalcZeniProduct(townID) / param.m_ProductTime * 3600.0f;
            }
            if (param.m_Item == BuildingParam.eBuildingItem.eMeal) {
                m_MealBuildingNum++;
            } else if (param.m_Item == BuildingParam.eBuildingItem.eCommerce) {
                m_CommerceBuildingNum++;
            } else if (param.m_Item == BuildingParam.eBuildingItem.eDecoration) {
                m_DecorationBuildingNum++;
            }

            // Every building uses up its cell count, whatever its type.
            maxGridNum -= param.m_GridNum;
        }
        m_EnptyGridNum = maxGridNum;
    }
}
