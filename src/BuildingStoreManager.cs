/*
 * Stores the player's building storage records in a list and converts them to and from a LitJson
 * array of managementID/buildingID pairs. CreateStorageData gives a new record an id one above the
 * largest stored id, and callers pass it to Add. Delete and SortByIndex both work on that id, and
 * GetCapacity gives the limit callers compare against GetDataCount.
 */
using System;
using System.Collections.Generic;
using LitJson;

public struct BuildingStoreDataStructure
{
	public int managementID { get; set; }
	public int buildingID { get; set; }
}

public class BuildingStoreManager
{
	private List<RDHTypes.BuildingStorageData> m_BuildingStoreDataList = new List<RDHTypes.BuildingStorageData>();

	public void ImportJson(string storeData)
	{
		// An import replaces the current contents rather than merging with them.
		m_BuildingStoreDataList.Clear();
		BuildingStoreDataStructure[] myStruct = JsonMapper.ToObject<BuildingStoreDataStructure[]>(storeData);
		foreach (var item in myStruct)
		{
			var data = new RDHTypes.BuildingStorageData();
			data.id = item.managementID;
			data.buildingId = item.buildingID;
			m_BuildingStoreDataList.Add(data);
		}
	}

	public void ExportJson(out string storeData)
	{
		var relationData = new List<BuildingStoreDataStructure>();
		foreach (var item in m_BuildingStoreDataList)
		{
			var setData = new BuildingStoreDataStructure();
			setData.managementID = item.id;
			setData.buildingID = item.buildingId;
			relationData.Add(setData);
		}
		storeData = JsonMapper.ToJson(relationData.ToArray());
	}

	public void Add(RDHTypes.BuildingStorageData data)
	{
		m_BuildingStoreDataList.Add(data);
	}

	public void SortByIndex()
	{
		m_BuildingStoreDataList.Sort(CompareIndex);
	}

	private int CompareIndex(RDHTypes.BuildingStorageData dataA, RDHTypes.BuildingStorageData dataB)
	{
		// The difference is negative, zero or positive, so Sort puts ids in ascending order.
		return dataA.id - dataB.id;
	}

	public void Delete(RDHTypes.BuildingStorageData data)
	{
		// Only the first record whose id matches is removed, and buildingId is not compared. If no
		// record matches, the list is unchanged.
		for (int i = 0; i < m_BuildingStoreDataList.Count; i++)
		{
			if (m_BuildingStoreDataList[i].id == data.id)
			{
				m_BuildingStoreDataList.RemoveAt(i);
				break;
			}
		}
	}

	public void Clear()
	{
		m_BuildingStoreDataList.Clear();
	}

	public List<RDHTypes.BuildingStorageData> GetAll()
	{
		// A copy is returned, so callers can change it without altering the stored list.
		return new List<RDHTypes.BuildingStorageData>(m_BuildingStoreDataList);
	}

	public int GetCapacity()
	{
		// The base of 8 is raised by the player's extra capacity. An extra of 2 gives 10. Add does
		// not check this limit.
		return 8 + GlobalData.GetInstance().playerGet.extraBldgStorCapacity;
	}

	public int GetDataCount()
	{
		return m_BuildingStoreDataList.Count;
	}

	public RDHTypes.BuildingStorageData CreateStorageData(BuildingParam.eID id)
	{
		// With ids {1, 4, 2} the maximum is 4 and the new id is 5. An empty list starts from 0,
		// giving 1. Gaps left by Delete are not reused.
		int tempIndexMax = int.MinValue;
		if (m_BuildingStoreDataList.Count == 0)
		{
			tempIndexMax = 0;
		}
		else
		{
			foreach (var data in m_BuildingStoreDataList)
			{
				if (tempIndexMax < data.id)
				{
					tempIndexMax = data.id;
				}
			}
		}
		tempIndexMax++;
		return new RDHTypes.BuildingStorageData { id = tempIndexMax, buildingId = (int)id };
	}
}
