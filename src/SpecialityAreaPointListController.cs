/*
 * Holds the area IDs shown in the speciality area point list and drives a fixed pool of recycled
 * cells through the ListControler base. SetAreaPointData stores the check-in records.
 * AbstractMine, AbstractPref and Abstract rebuild m_DispIDList through the isEnableAdd filter and
 * recount m_DispCheckinNum, and UpdateScroll and UpdateDisp then map the scroll position onto the
 * cells. isEnableAdd separates normal areas from event areas and admits event areas only inside
 * their time window. A click on a cell selects its area, marks it old in the location manager and
 * sends it to the window's map.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialityAreaPointListController : ListControler
{
	/// <summary>
	/// These loop settings are passed to SetupRoop in UpdateScroll; with one cell per line, each
	/// list entry takes one 128-high row.
	/// </summary>
	private const int CELLNUM_ICON = 8;
	private const int CELLHEIGHT_ICON = 128;
	private const int CELLMAXPERLINE_ICON = 1;
	private const int CELLCHANGEOFFSET_ICON = -200;
	private const int ARROW_DISP_NUM = 4;

	public SpecialityAreaPointListCellController[] m_ButtonArray;
	public SpecialityAreaPointWindow m_AreaPointWindow;
	public UILabel m_LabelNotFoundLimit;
	public UILabel m_LabelNotFound;
	/// <summary>
	/// Counts the checked-in entries that pass the current filter; the window shows it as the
	/// numerator of its collected label.
	/// </summary>
	private int m_DispCheckinNum;

	public GameObject m_Arrow;

	private SpecialityTableManager m_Manager;
	
	readonly Vector4 CLIPRANGE = new Vector4(0, -2, 480, 490);

	private List<AreaParam.eID> m_DispIDList = new List<AreaParam.eID>();
	private List<AreaPointData> m_CheckinList = new List<AreaPointData>();
	private List<AreaParam.eID> m_EventIDList = new List<AreaParam.eID>();
	/// <summary>
	/// eInvalid means no area is selected.
	/// </summary>
	private AreaParam.eID m_SelectID = AreaParam.eID.eInvalid;

	public class AreaPointData
	{
		public AreaParam.eID areaID;
		public int checkinCount;
	}

	// Use this for initialization
	void Start()
	{
		// The manager found here is used by OnClickListButton to refresh the badge.
		m_Manager = GetComponentInParent<SpecialityTableManager>();
	}

	/// <summary>
	/// Each record must hold at least two values: record[0] is the area ID and record[1] is the
	/// visit count.
	/// </summary>
	public void SetAreaPointData(int[][] records, bool bFriend)
	{
		LocationSaveManager lManager = UserDataManager.Instance.GetLocationManager();
		if (!bFriend)
		{
			// Only own data clears and rebuilds the location manager's area list; friend data
			// leaves that list untouched.
			lManager.ClearLocationAreaIDList();
		}
		
		m_CheckinList.Clear();
		int length = records.Length;
		foreach (int[] record in records)
		{
			// record[0] == areaID
			// record[1] == visitCount
			AreaPointData data = new AreaPointData();
			data.areaID = (AreaParam.eID)record[0];
			
			if (!bFriend)
			{
			AreaParam.Element param = AreaParam.Get((AreaParam.eID)record[0]);
			if (param != null)
			{
				// The area's m_iArea value is added, not the area ID itself, and records without
				// an AreaParam entry are skipped.
				lManager.AddAreaID((param.m_iArea), false);
			}
			}
			
			data.checkinCount = record[1];
			m_CheckinList.Add(data);
		}

		// The event list is rebuilt from the new check-ins.
		createEventnIDList();
	}
	
	public void Setup()
	{
		m_LabelNotFoundLimit.text = GameMessage.Get(GameMessage.eID.Speciality_Not_Found_Limit);
		m_LabelNotFound.text = GameMessage.Get(GameMessage.eID.Speciality_Not_Found);
		
		foreach (SpecialityAreaPointListCellController controller in m_ButtonArray)
		{
			controller.Setup();
		}

		UpdateScroll();
		UpdateCell();
	
		updateArrow();
	}

	override protected void UpdateCell()
	{
		// The loop number times the per-line count gives the list index shown by cell 0; for
		// example, a loop of 3 makes cell i show m_DispIDList[3 + i].
		int loopOffset = GetCurrentLoopNum();
		loopOffset = loopOffset * CELLMAXPERLINE_ICON;

		int listNum = m_DispIDList.Count;
		for (int i = 0; i < m_ButtonArray.Length; i++)
		{
			int pos = i + loopOffset;
			if (pos > listNum - 1)
			{
				m_ButtonArray[i].SetDisp(false);
			}
			else
			{
				m_ButtonArray[i].SetDisp(true);
				// getAreaPointData returns null for areas that have not been checked in, which
				// gives those cells the unknown look.
				m_ButtonArray[i].UpdateData(getAreaPointData(m_DispIDList[pos]));
			}
		}
		updateSelectDisp();
	}
	
	public void SetAtlasArray(UIAtlas[] atlas)
	{
		for (int i = 0; i < m_ButtonArray.Length; i++)
		{
			// Every cell receives only the first atlas in the array.
			m_ButtonArray[i].SetAtlas(atlas[0]);
		}
	}

	private void OnClickListButton(GameObject go)
	{
		// Clicks are ignored while the window's map is scaling or blinking.
		if (m_AreaPointWindow.IsWaitMapScale() || m_AreaPointWindow.IsBlinkAnim())
		{
			return;
		}

		AreaParam.Element areaParam = null;
		AreaParam.eID areaID = AreaParam.eID.eInvalid;
		int loopOffset = GetCurrentLoopNum();
		loopOffset = loopOffset * CELLMAXPERLINE_ICON;

		for (int i = 0; i < m_ButtonArray.Length; i++)
		{
			// Finds which pooled cell was clicked and converts its position into a list index.
			if (m_ButtonArray[i].gameObject == go)
			{
				int newid = i + loopOffset;
				areaID = m_DispIDList[newid];
				areaParam = AreaParam.Get(areaID);
				break;
			}
		}

		// If go is not one of the cells, areaID stays eInvalid and the assignment below clears the
		// selection.
		if (areaParam != null && areaID != AreaParam.eID.eInvalid)
		{
			SetSelectDisp(areaID);
			m_AreaPointWindow.EnableButton(false, false);
			UserDataManager.Instance.GetLocationManager().MarkOldArea(areaID);

			// The badge is refreshed after the area has been marked old.
			m_Manager.UpdateBadge();
		}

		m_SelectID = areaID;
		updateSelectDisp();
	}

	public void SetSelectDisp(AreaParam.eID areaID)
	{

		AreaParam.Element areaParam = AreaParam.Get(areaID);

		List<AreaParam.ePref> prefList = new List<AreaParam.ePref>();
		List<AreaParam.eID> areaIDList = new List<AreaParam.eID>();
		prefList.Add(areaParam.m_Pref);
		areaIDList.Add(areaID);
		
		m_AreaPointWindow.SetPrefArea(prefList, areaIDList);
		m_AreaPointWindow.InitFade();
	}


	public bool IsCheckin(AreaParam.eID areaID)
	{
		foreach (AreaPointData data in m_CheckinList)
		{
			if (areaID == data.areaID)
			{
				return true;
			}
		}
		return false;
	}

	public AreaParam.eID GetSelectID()
	{
		return m_SelectID;
	}

	private void updateSelectDisp()
	{
		int loopOffset = GetCurrentLoopNum();
		loopOffset = loopOffset * CELLMAXPERLINE_ICON;
		for (int i = 0; i < m_ButtonArray.Length; i++)
		{
			int listIndex = i + loopOffset;
			if (listIndex < m_DispIDList.Count)
			{
				m_ButtonArray[i].SetSelected(m_DispIDList[listIndex] == m_SelectID);
				m_ButtonArray[i].SetNew(m_DispIDList[listIndex]);
			}
		}
	}

	public void resetLoop()
	{
		ResetLoop();
	}

	/// <summary>
	/// Only checked-in areas are listed, so m_DispCheckinNum equals the number of displayed
	/// entries, and the order is the order of the records.
	/// </summary>
	public void AbstractMine(bool bSortNormal)
	{

		// 再構築
		m_DispIDList.Clear();
		Dictionary<int, AreaParam.Element> areaIDParams = AreaParam.GetDictionary();
		
		foreach (var data in m_CheckinList)
		{
			if (!isEnableAdd(data.areaID, bSortNormal))
			{
				continue;
			}
			m_DispIDList.Add(data.areaID);
		}

		m_DispCheckinNum = m_DispIDList.Count;

		sortList(bSortNormal);

		updateNotFoundLimitText(bSortNormal);
		
	}

	public void AbstractPref(AreaParam.ePref pref, bool bSortNormal)
	{
		// 再構築
		m_DispIDList.Clear();

		List<AreaParam.eID> areaIDList = AreaParam.GetIDListByPrefID(pref);
		
		foreach (var areaID in areaIDList)
		{
			AreaParam.Element areaParam = AreaParam.Get(areaID);
			// Each ID returned for the ePref is checked again against its m_Pref before being
			// listed.
			if (areaParam == null || !(areaParam.m_Pref == pref))
			{
				continue;
			}
			
			if (!isEnableAdd(areaID, bSortNormal))
			{
				continue;
			}
			
			m_DispIDList.Add(areaID);
		}
		
		// Counts the check-ins in this ePref that pass the same filter as the displayed list.
		m_DispCheckinNum = 0;
		foreach (var data in m_CheckinList)
		{
			AreaParam.Element areaParam = AreaParam.Get(data.areaID);
			if (areaParam == null || !(areaParam.m_Pref == pref))
			{
				continue;
			}
			
			if (!isEnableAdd(data.areaID, bSortNormal))
			{
				continue;
			}
			
			m_DispCheckinNum++;
		}

		sortList(bSortNormal);

		updateNotFoundLimitText(bSortNormal);

	}

	public void Abstract(AreaParam.eDistrict district, bool bSortNormal)
	{
		m_DispIDList.Clear();
		
		// e_Invalid lists every key in AreaParam instead of a single district.
		if (district == AreaParam.eDistrict.e_Invalid)
		{
			Dictionary<int, AreaParam.Element>.KeyCollection areaIDList = AreaParam.GetKeys();

			foreach (AreaParam.eID areaID in areaIDList)
			{
				if (!isEnableAdd(areaID, bSortNormal))
				{
					continue;
				}
				
				m_DispIDList.Add(areaID);
			}

			m_DispCheckinNum = 0;
			foreach (var data in m_CheckinList)
			{
				if (!isEnableAdd(data.areaID, bSortNormal))
				{
					continue;
				}

				m_DispCheckinNum++;
			}

			sortList(bSortNormal);

			updateNotFoundLimitText(bSortNormal);

		}
		else
		{
			List<AreaParam.eID> areaIDList = AreaParam.GetIDListByDistrictID(district);
			
			foreach (var areaID in areaIDList)
			{
				if (!isEnableAdd(areaID, bSortNormal))
				{
					continue;
				}
				
				m_DispIDList.Add(areaID);
			}
			
			m_DispCheckinNum = 0;
			foreach (var data in m_CheckinList)
			{
				// Check-ins outside the district's ID list are left out of the count.
				if (!areaIDList.Contains(data.areaID))
				{
					continue;
				}
				
				if (!isEnableAdd(data.areaID, bSortNormal))
				{
					continue;
				}
				
				m_DispCheckinNum++;
			}

			sortList(bSortNormal);

			updateNotFoundLimitText(bSortNormal);
		}
	}

	/// <summary>
	/// In normal mode only non-event areas pass. In event mode only event areas with an AreaParam
	/// entry pass, and only while the current time lies between m_LimitStartDateTime inclusive and
	/// m_LimitEndDateTime exclusive.
	/// </summary>
	private bool isEnableAdd(AreaParam.eID areaID, bool bSortNormal)
	{
		if (bSortNormal)
		{
			if (AreaParam.IsEventAreaID(areaID))
			{
				return false;
			}
		}
		else
		{
			if (!AreaParam.IsEventAreaID(areaID))
			{
				return false;
			}

			AreaParam.Element areaParam = AreaParam.Get(areaID);
			if (areaParam == null)
			{
				return false;
			}

			if (!(areaParam.m_LimitStartDateTime <= LocalClock.GetNowTime() &&
				  areaParam.m_LimitEndDateTime > LocalClock.GetNowTime()))
			{
				return false;
			}
		}

		return true;
	}

	public int GetDispListNum()
	{
		return m_DispIDList.Count;
	}

	public int GetCheckinListNum()
	{
		return m_DispCheckinNum;
	}

	public void ResetSelect()
	{
		m_SelectID = AreaParam.eID.eInvalid;
		updateSelectDisp();
	}

	public void UpdateScroll()
	{
		SetupRoop(m_DispIDList.Count,
				  CELLNUM_ICON,
				  CELLHEIGHT_ICON,
				  CELLMAXPERLINE_ICON,
				  CELLCHANGEOFFSET_ICON,
				  CLIPRANGE,
				  ListControler.ScrollType.eVertical);
	}

	public void UpdateDisp()
	{
		UpdateCell();
		m_DraggablePanel.panel.Refresh();
		updateArrow();
	}

	private AreaPointData getAreaPointData(AreaParam.eID areaID)
	{
		foreach (var data in m_CheckinList)
		{
			if (data.areaID == areaID)
			{
				return data;
			}
		}
		return null;
	}

	private void updateArrow()
	{
		// The arrow is shown once the list holds 4 or more entries.
		m_Arrow.SetActive(m_DispIDList.Count >= ARROW_DISP_NUM);
	}

	/// <summary>
	/// Normal mode and eMine show m_LabelNotFound for an empty list; the other event-mode sorts
	/// show m_LabelNotFoundLimit instead.
	/// </summary>
	private void updateNotFoundLimitText(bool bSortNormal)
	{
		if (bSortNormal)
		{
			m_LabelNotFoundLimit.gameObject.SetActive(false);
			m_LabelNotFound.gameObject.SetActive(m_DispIDList.Count == 0);
		}
		else if (m_AreaPointWindow.GetSortData().m_eSortType == SpecialitySortSelectWindow.SortType.eMine)
		{
			m_LabelNotFoundLimit.gameObject.SetActive(false);
			m_LabelNotFound.gameObject.SetActive(m_DispIDList.Count == 0);

		}
		else
		{
			m_LabelNotFoundLimit.gameObject.SetActive(m_DispIDList.Count == 0);
			m_LabelNotFound.gameObject.SetActive(false);
		}
	}

	private void sortList(bool bSortNormal)
	{
		// Normal mode keeps the order in which the entries were collected.
		if (bSortNormal)
		{
			return;
		}

		// Checked-in areas come first, ordered by ID inside each group; for example, with only 5
		// checked in, [3, 5, 1] becomes [5, 1, 3]. Each comparison scans m_CheckinList.
		m_DispIDList.Sort(
			delegate(AreaParam.eID x, AreaParam.eID y)
		{
			bool xInclude = false;
			bool yInclude = false;
			foreach (var data in m_CheckinList)
			{
				if (data.areaID == x)
				{
					xInclude = true;
				}
				if (data.areaID == y)
				{
					yInclude = true;
				}
			}

			if (xInclude && yInclude)
			{
				return x - y;
			}
			else if (xInclude)
			{
				return -1;
			}
			else if (yInclude)
			{
				return 1;
			}
			else
			{
				return x - y;
			}
		});
	}

	private void createEventnIDList()
	{
		m_EventIDList.Clear();
		
		Dictionary<int, AreaParam.Element> areaIDParams = AreaParam.GetDictionary();
		
		foreach (var data in m_CheckinList)
		{
			// Keeps the checked-in areas that pass the event-mode filter at the time of the call.
			if (!isEnableAdd(data.areaID, false))
			{
				continue;
			}
			m_EventIDList.Add(data.areaID);
		}
	}

	private bool IsEnableEvent()
	{
		return m_EventIDList.Count != 0;
	}
}
