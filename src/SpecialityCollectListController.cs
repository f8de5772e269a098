/*
 * Builds and shows a scrolling grid of speciality icons for a collection screen, either for the
 * player or for a friend. SetUp reads the player's own and jointed ID lists, fills m_DispIDList,
 * then sizes the looping scroll and paints the cells and the arrow. The Abstract methods refilter
 * m_DispIDList, and the owning window then calls UpdateScroll and UpdateDisp to repaint. Cells are
 * recycled: the base class's current row number times four gives the list offset of the first
 * cell. Taps and long touches turn a cell back into an ID, mark it as seen, and push area and
 * prefecture highlights into SpecialityCollectWindow.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialityCollectListController : ListControler
{
	/// <summary>
	/// Layout values handed to SetupRoop in UpdateScroll: cell count, row height, icons per row and
	/// the row-change offset.
	/// </summary>
	private const int CELLNUM_ICON = 24;
	private const int CELLHEIGHT_ICON = 112;
	private const int CELLMAXPERLINE_ICON = 4;
	private const int CELLCHANGEOFFSET_ICON = -100;

	public UIGrid m_GridIcon;
	public SpecialityTableCellController[] m_ButtonIconArray;
	/// <summary>
	/// IDs currently shown, in display order. Every filter clears and rebuilds it, and cell i maps
	/// to entry i + row * 4.
	/// </summary>
	List<SpecialityParam.eID> m_DispIDList = new List<SpecialityParam.eID>();
	/// <summary>
	/// Own and jointed IDs are read from the location manager in SetUp. Friend IDs arrive only
	/// through SetFriendSpecialityIDList, which must be called before friend mode paints any cell,
	/// because UpdateCell calls Contains on this list.
	/// </summary>
	List<int> m_PlayerSpecialityIDList;
	List<int> m_JointedSpecialityIDList;
	List<int> m_FriendSpecialityIDList;

	/// <summary>
	/// Chooses which lists count as owned in UpdateCell, GetHaveNum, IsHaveSpeciality and IsHave,
	/// and whether selectList clears a cell's new mark.
	/// </summary>
	bool m_bFriend;

	readonly Vector4 CLIPRANGE = new Vector4(0.0f, 0.0f, 450.0f, 430.0f);

	/// <summary>
	/// eInvalid means nothing is selected; each visible cell compares its ID against this to draw
	/// its selected state.
	/// </summary>
	SpecialityParam.eID m_SelectID = SpecialityParam.eID.eInvalid;

	public SpecialityCollectWindow m_CollectWindow;
	public GameObject m_Arrow;
	public GameObject m_OverLimit;
	public UILabel m_LabelOverLimit;

	SpecialityTableManager m_Manager;

	void Start()
	{
		// Looked up once from a parent; selectList uses it to refresh the badge after a speciality
		// is marked seen.
		m_Manager = GetComponentInParent<SpecialityTableManager>();
		m_LabelOverLimit.text = GameMessage.Get(GameMessage.eID.Speciality_OutLimit);
	}

	public void resetLoop()
	{
		ResetLoop();
	}

	public void SetFriendSpecialityIDList(List<int> idList) {
		m_FriendSpecialityIDList = idList;
	}

	public void SetUp(bool bFriend)
	{
		m_bFriend = bFriend;

		// Cells are set up before UpdateCell below writes any data into them.
		foreach(SpecialityTableCellController cell in m_ButtonIconArray) {
			cell.Setup();
		}

		m_PlayerSpecialityIDList = UserDataManager.Instance.GetLocationManager().GetSpecialityIDList();
		m_JointedSpecialityIDList = UserDataManager.Instance.GetLocationManager().GetFriendSpecialityIDList();

		if (m_bFriend) {
			CreateIDList(m_FriendSpecialityIDList, null);
		} else {
			CreateIDList(m_PlayerSpecialityIDList, m_JointedSpecialityIDList);
		}

		m_GridIcon.gameObject.SetActive(true);
		m_OverLimit.gameObject.SetActive(false);

		// Order matters: the loop must be sized to the new list count before UpdateCell reads the
		// current row from it.
		UpdateScroll();
		UpdateCell();
		updateArrow();
	}

	/// <summary>
	/// Collects every distinct, valid speciality of enabled areas whatever the ownership, then
	/// sorts by enum value. For example, areas holding specialities 7, 3 and 7 give [3, 7].
	/// </summary>
	public void CreateIDList(List<int> playerIDList, List<int> jointedIDList)
	{
		m_DispIDList.Clear();

		Dictionary<int, AreaParam.Element> data_dic = AreaParam.GetDictionary();
		foreach (KeyValuePair<int, AreaParam.Element> pair in data_dic) {
			if (!isEnableAreaID((AreaParam.eID)pair.Key)) continue;

			AreaParam.Element element = pair.Value;
			if (!m_DispIDList.Contains(element.m_SpecialityID) && element.m_SpecialityID != SpecialityParam.eID.eInvalid) {
				m_DispIDList.Add(element.m_SpecialityID);
			}
		}

		m_DispIDList.Sort();
	}

	/// <summary>
	/// Runs the same scan as CreateIDList but keeps only IDs in the player's own list. It does not
	/// sort, so the order follows the dictionary's enumeration.
	/// </summary>
	public void AbstractMine()
	{
		m_DispIDList.Clear();

		Dictionary<int, AreaParam.Element> data_dic = AreaParam.GetDictionary();
		foreach (KeyValuePair<int, AreaParam.Element> pair in data_dic) {
			if (!isEnableAreaID((AreaParam.eID)pair.Key)) continue;

			AreaParam.Element element = pair.Value;
			if (!m_DispIDList.Contains(element.m_SpecialityID) && m_PlayerSpecialityIDList.Contains((int)element.m_SpecialityID)
				&& element.m_SpecialityID != SpecialityParam.eID.eInvalid) {
				m_DispIDList.Add(element.m_SpecialityID);
			}
		}
	}

	/// <summary>
	/// Keeps only IDs in the jointed list, with the same scan and unsorted order as AbstractMine.
	/// </summary>
	public void AbstractFriend()
	{
		m_DispIDList.Clear();

		Dictionary<int, AreaParam.Element> data_dic = AreaParam.GetDictionary();
		foreach (KeyValuePair<int, AreaParam.Element> pair in data_dic) {
			if (!isEnableAreaID((AreaParam.eID)pair.Key)) continue;

			AreaParam.Element element = pair.Value;
			if (!m_DispIDList.Contains(element.m_SpecialityID) && m_JointedSpecialityIDList.Contains((int)element.m_SpecialityID)
				&& element.m_SpecialityID != SpecialityParam.eID.eInvalid) {
				m_DispIDList.Add(element.m_SpecialityID);
			}
		}
	}

	/// <summary>
	/// Walks only the areas of one prefecture and keeps their specialities in first-seen order.
	/// </summary>
	public void AbstractPref(AreaParam.ePref pref)
	{
		m_DispIDList.Clear();

		List<AreaParam.eID> areaIDlist = AreaParam.GetIDListByPrefID(pref);
		
		foreach(AreaParam.eID id in areaIDlist) {
			if (!isEnableAreaID(id)) continue;

			AreaParam.Element element = AreaParam.Get(id);
			if (!m_DispIDList.Contains(element.m_SpecialityID) && element.m_SpecialityID != SpecialityParam.eID.eInvalid) {
				m_DispIDList.Add(element.m_SpecialityID);
			}
		}
	}

	public void Abstract(AreaParam.eDistrict district)
	{
		// An invalid district means no district filter, so the full list for the current mode is
		// rebuilt instead.
		if (district == AreaParam.eDistrict.e_Invalid) {
			createIDList();
			return;
		}

		m_DispIDList.Clear();

		List<AreaParam.eID> areaIDlist = AreaParam.GetIDListByDistrictID(district);
		foreach(AreaParam.eID id in areaIDlist) {
			if (!isEnableAreaID(id)) continue;

			AreaParam.Element element = AreaParam.Get(id);
			if (!m_DispIDList.Contains(element.m_SpecialityID) && element.m_SpecialityID != SpecialityParam.eID.eInvalid) {
				m_DispIDList.Add(element.m_SpecialityID);
			}
		}
	}

	public void ResetScrooll()
	{
		ResetLoop();
	}

	/// <summary>
	/// Paints each recycled cell from the row offset. With loop number 3 the offset is 12, so cell
	/// 5 shows m_DispIDList[17]. Cells past the end of the list are hidden.
	/// </summary>
	protected override void UpdateCell()
	{
		int nCellNum = GetCurrentLoopNum();

		nCellNum *= CELLMAXPERLINE_ICON;

		for (int i = 0; i < m_ButtonIconArray.Length; i++) {

			int nDataNum = i + nCellNum;
			if (nDataNum < m_DispIDList.Count) {
				m_ButtonIconArray[i].gameObject.SetActive(true);
				// In friend mode, owned means the friend has it. The display flag is false only
				// when the friend has it and the player does not.
				if (m_bFriend) {
					bool bGet = m_FriendSpecialityIDList.Contains((int)m_DispIDList[nDataNum]);
					m_ButtonIconArray[i].UpdateData(m_DispIDList[nDataNum], bGet);

					bool bFlag = bGet && !m_PlayerSpecialityIDList.Contains((int)m_DispIDList[nDataNum]) ? false : true;
					m_ButtonIconArray[i].SetActiveDisp(bFlag);
				} else {
					// For the player, either the own or the jointed list counts as owned. The
					// display flag is false only when an ID is jointed but not the player's own.
					m_ButtonIconArray[i].UpdateData(m_DispIDList[nDataNum],
													m_PlayerSpecialityIDList.Contains((int)m_DispIDList[nDataNum]) ||
													m_JointedSpecialityIDList.Contains((int)m_DispIDList[nDataNum]) );

					bool bFlag = m_PlayerSpecialityIDList.Contains((int)m_DispIDList[nDataNum]) ? true
									: !m_PlayerSpecialityIDList.Contains((int)m_DispIDList[nDataNum]) && !m_JointedSpecialityIDList.Contains((int)m_DispIDList[nDataNum]);
					m_ButtonIconArray[i].SetActiveDisp(bFlag);
				}
				
				m_ButtonIconArray[i].SetSelect(m_DispIDList[nDataNum] == m_SelectID);
			} else {
				m_ButtonIconArray[i].gameObject.SetActive(false);
			}

		}
	}

	public void UpdateDisp()
	{
		UpdateCell();
		m_DraggablePanel.panel.Refresh();

		updateArrow();
	}

	public void UpdateScroll()
	{
		// Resizes the loop to the current list count; call it after any filter so the rows match
		// m_DispIDList.
		SetupRoop(m_DispIDList.Count,
				  CELLNUM_ICON,
				  CELLHEIGHT_ICON,
				  CELLMAXPERLINE_ICON,
				  CELLCHANGEOFFSET_ICON,
				  CLIPRANGE,
				  ScrollType.eVertical);
	}

	/// <summary>
	/// Maps a cell object back to its ID using the same row offset as UpdateCell. It returns
	/// eInvalid when the object is not one of the cells.
	/// </summary>
	public SpecialityParam.eID GetPushedButtonData(GameObject button)
	{
		int nCellNum = GetCurrentLoopNum();

		nCellNum *= CELLMAXPERLINE_ICON;

		for (int i = 0; i < m_ButtonIconArray.Length; i++) {
			if (button == m_ButtonIconArray[i].gameObject) {
				return m_DispIDList[i + nCellNum];
			}
		}

		return SpecialityParam.eID.eInvalid;
	}

	public void SetAtlasArray(UIAtlas[] atlas)
	{
		foreach(SpecialityTableCellController cell in m_ButtonIconArray) {
			cell.SetAtlas(atlas);
		}
	}

	/// <summary>
	/// Sets every cell's display flag back to true.
	/// </summary>
	public void Delete()
	{
		foreach(SpecialityTableCellController cell in m_ButtonIconArray) {
			cell.SetActiveDisp(true);
		}
	}

	/// <summary>
	/// Counts shown IDs that count as owned in the current mode; UpdateSortData pairs this with
	/// GetDispListNum for the count label.
	/// </summary>
	public int GetHaveNum()
	{
		int haveNum = 0;

		foreach (SpecialityParam.eID dataNum in m_DispIDList) {
			if (m_bFriend) {
				if (m_FriendSpecialityIDList.Contains((int)dataNum)) {
					haveNum++;
				}
			} else {
				if (m_PlayerSpecialityIDList.Contains((int)dataNum) || m_JointedSpecialityIDList.Contains((int)dataNum)) {
					haveNum++;
				}
			}
		}

		return haveNum;
	}

	public int GetDispListNum()
	{
		return m_DispIDList.Count;
	}

	/// <summary>
	/// Non-event areas always pass. An event area passes only when AreaParam.Get returns an element
	/// for it.
	/// </summary>
	private bool isEnableAreaID(AreaParam.eID areaID)
	{
		if (AreaParam.IsEventAreaID(areaID)) {
			AreaParam.Element element = AreaParam.Get(areaID);
			if(element == null)	return	false;
		}

		return true;
	}

	/// <summary>
	/// Returns true as soon as an event area carrying this speciality is outside its limit window
	/// at the current LocalClock time (start inclusive, end exclusive). Areas inside the window are
	/// skipped, and a speciality with no event areas gives false.
	/// </summary>
	private bool isOverLimit(SpecialityParam.eID specialityID)
	{
		Dictionary<int, AreaParam.Element> data_dic = AreaParam.GetDictionary();
		foreach(KeyValuePair<int, AreaParam.Element> pair in data_dic) {
			if (!AreaParam.IsEventAreaID((AreaParam.eID)pair.Key)) continue;

			AreaParam.Element element = pair.Value;
			if(element.m_SpecialityID == specialityID) {
				if(element.m_LimitStartDateTime <= LocalClock.GetNowTime() && element.m_LimitEndDateTime > LocalClock.GetNowTime()) {
					continue;
				}else {
					return	true;
				}
			}
		}

		return	false;
	}

	/// <summary>
	/// Rebuilds the unfiltered list for the current mode; Abstract uses it when the district filter
	/// is cleared.
	/// </summary>
	private void createIDList()
	{
		if (m_bFriend) {
			CreateIDList(m_FriendSpecialityIDList, null);
		} else {
			CreateIDList(m_PlayerSpecialityIDList, m_JointedSpecialityIDList);
		}
	}

	private void OnClickListButton(GameObject go)
	{
		selectList(go);
	}

	/// <summary>
	/// Selects first, then sets the window's answer to the detail view.
	/// </summary>
	public void OnLongTouchListButton(GameObject go)
	{
		selectList(go);
		m_CollectWindow.OpenDetail();
	}

	private void selectList(GameObject go)
	{
		// Ignored while the window is blinking or waiting on the scale map, so the selection
		// cannot change mid-transition.
		if (m_CollectWindow.IsWaitMapScale() || m_CollectWindow.IsBlinkAnim()) {
			return;
		}

		SpecialityParam.Element element = null;
		SpecialityParam.eID specialityID = SpecialityParam.eID.eInvalid;
		int nCellNum = GetCurrentLoopNum();

		nCellNum *= CELLMAXPERLINE_ICON;

		// Finds the tapped cell. If none matches, specialityID stays eInvalid and the selection
		// below is cleared.
		for (int i = 0; i < m_ButtonIconArray.Length; i++) {
			if (m_ButtonIconArray[i].gameObject == go) {
				int dataNum = i + nCellNum;
				specialityID = m_DispIDList[dataNum];
				element = SpecialityParam.Get(specialityID);
				// Only the player's own view clears the cell's new mark here.
				if (!m_bFriend) {
					UserDataManager.Instance.GetLocationManager().MarkOldSpeciality(specialityID);
					m_ButtonIconArray[i].NewOff();
				}
				break;
			}
		}

		// Buttons stay disabled until the scale map is ready. An over-limit speciality gets no
		// area highlights and shows the over-limit label instead.
		if (element != null && specialityID != SpecialityParam.eID.eInvalid) {
			m_CollectWindow.EnableButton(false);

			bool bFlag = isOverLimit(specialityID);
			SetSelectDisp(specialityID, !bFlag);
			m_OverLimit.gameObject.SetActive(bFlag);

			UserDataManager.Instance.GetLocationManager().MarkOldSpeciality(specialityID);
			m_Manager.UpdateBadge();
		}

		// Stored even when invalid, so a tap on an unknown object deselects every cell.
		m_SelectID = specialityID;
		updateSelectDisp();
	}

	/// <summary>
	/// When bDispArea is false, the window receives empty lists, which clears area highlights while
	/// the name and fade are still updated.
	/// </summary>
	public void SetSelectDisp(SpecialityParam.eID specialityID, bool bDispArea = true)
	{
        List<AreaParam.ePref> prefList = new List<AreaParam.ePref>();
        List<AreaParam.eID> areaList = new List<AreaParam.eID>();
        
		if (bDispArea) {
	        getPrefAreaList(specialityID, ref prefList, ref areaList);
		}

		m_CollectWindow.SetPrefArea(prefList, areaList);
		m_CollectWindow.SetPrefName(specialityID);
		m_CollectWindow.InitFade();
	}

	/// <summary>
	/// Appends to the caller's lists without clearing them, skipping duplicates, each prefecture
	/// and area whose speciality matches. eInvalid leaves both lists untouched.
	/// </summary>
	public void getPrefAreaList(SpecialityParam.eID specialityID, ref List<AreaParam.ePref> prefList, ref List<AreaParam.eID> areaList)
	{
		if (specialityID == SpecialityParam.eID.eInvalid) {
			return;
		}

		Dictionary<int, AreaParam.Element> dic = AreaParam.GetDictionary();
		foreach (KeyValuePair<int, AreaParam.Element> data in dic) {
			if (specialityID == data.Value.m_SpecialityID) {
				if (!prefList.Contains(data.Value.m_Pref)) {
					prefList.Add(data.Value.m_Pref);
				}

				if (!areaList.Contains((AreaParam.eID)data.Key)) {
					areaList.Add((AreaParam.eID)data.Key);
				}
			}
		}
	}

	public SpecialityParam.eID GetSelectID()
	{
		return m_SelectID;
	}

	/// <summary>
	/// Uses the same ownership rule as UpdateCell: friend list in friend mode, otherwise own or
	/// jointed.
	/// </summary>
	public bool IsHaveSpeciality(SpecialityParam.eID specialityID)
	{
		if (m_bFriend) {
			if (m_FriendSpecialityIDList.Contains((int)specialityID)) {
				return true;
			}
		} else {
			if (m_PlayerSpecialityIDList.Contains((int)specialityID) || m_JointedSpecialityIDList.Contains((int)specialityID)) {
				return true;
			}
		}

		return false;
	}

	public void ResetSelect()
	{
		m_SelectID = SpecialityParam.eID.eInvalid;
		updateSelectDisp();
	}

	/// <summary>
	/// Repaints only the selected state of visible cells; cells past the list keep what UpdateCell
	/// set.
	/// </summary>
	private void updateSelectDisp()
	{
		int nCellNum = GetCurrentLoopNum();
		nCellNum *= CELLMAXPERLINE_ICON;

		for (int i = 0; i < m_ButtonIconArray.Length; i++) {
			
			int nDataNum = i + nCellNum;
			if (nDataNum < m_DispIDList.Count) {
				m_ButtonIconArray[i].SetSelect(m_DispIDList[nDataNum] == m_SelectID);
			} else {
				continue;
			}
		}
	}

	private void updateArrow()
	{
		// Hides the arrow when the list is empty.
		m_Arrow.SetActive(m_DispIDList.Count == 0 ? false : true);
	}

	/// <summary>
	/// Tests ownership of the current selection using the same rules as IsHaveSpeciality.
	/// </summary>
	public bool IsHave()
	{
		bool bFlag = false;

		if (m_bFriend) {
			bFlag = m_FriendSpecialityIDList.Contains((int)GetSelectID());
		} else {
			bFlag = m_PlayerSpecialityIDList.Contains((int)GetSelectID()) || m_JointedSpecialityIDList.Contains((int)GetSelectID());
		}

		return bFlag;
	}

}
