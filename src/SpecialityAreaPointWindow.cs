/*
 * Hosts the area point list and switches it between normal and event areas and between the eMine,
 * ePref and eDistrict sorts. Every change runs updateSortList to rebuild the list and its sort
 * label, and updateDisp to clear the selection, reset the scroll and write the checked-in/shown
 * count. The list's selected ID drives OpenURL, the return to the map and the scale map's active
 * point.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialityAreaPointWindow : SpecialityCollectWindow
{
	public SpecialityAreaPointListController m_AreaPointList;

	public UIButton m_ButtonNormal;
	public UILabel m_LabelNormal;
	public UIButton m_ButtonSpecial;
	public UILabel m_LabelSpecial;

	/// <summary>
	/// True lists normal areas and false lists event areas; the value is passed to every Abstract
	/// call and to the not-found labels.
	/// </summary>
	private bool m_bSortNormal = true;

	Color SPRITE_COLOR_DISABLED = new Color(62f / 255f, 52f / 255f, 36f / 255f, 1f);
	Color SPRITE_COLOR_ENABLED = Color.black;

	/// <summary>
	/// Returns to eMine in normal mode with no ePref or district selected before the list is set up
	/// and drawn.
	/// </summary>
	public void InitList()
	{
		m_bSortNormal = true;
		m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_Mine);
		m_SortData.m_eSortType = SpecialitySortSelectWindow.SortType.eMine;
		m_SortData.m_eSelectedPref = AreaParam.ePref.eInvalid;
		m_SortData.m_SelectedDistrict = AreaParam.eDistrict.e_Invalid;
		updateButton();
		m_AreaPointList.Setup();
		updateDisp();
	}
	
	public void SetAtlasArray(UIAtlas[] atlas)
	{
		m_AreaPointList.SetAtlasArray(atlas);
	}

	public override void OpenURL()
	{
		AreaParam.eID areaID = m_AreaPointList.GetSelectID();
		// No URL is opened while nothing is selected.
		if (areaID != AreaParam.eID.eInvalid)
		{
			AreaParam.Element areaParam = AreaParam.Get(areaID);
			Application.OpenURL(areaParam.m_MapURL);
		}
	}

	protected override void returnMapFunc()
	{
		m_AreaPointList.SetSelectDisp(m_AreaPointList.GetSelectID());
		FadeInMap();
	}
	
	protected override void BeforeClose()
	{
		m_fadeOut.Play(true);
		m_fadeOut.Reset();
		m_Answor = eAnswer.eNone;
		m_AreaPointList.resetLoop();
	}

	public override void UpdateSortData(SpecialitySortSelectWindow.SortData sortData)
	{
		// The sort data is copied and the list rebuilt only when it differs, while updateDisp
		// always runs and rebuilds the list again.
		if (m_SortSelectWindow.IsDiffSortData(m_SortData))
		{
			m_SortData = m_SortSelectWindow.GetSortData();
			updateSortList();
		}

		updateDisp();
	}

	private void updateSortList()
	{	
		switch (m_SortData.m_eSortType)
		{
			case SpecialitySortSelectWindow.SortType.eMine:
				m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_Mine);
				m_AreaPointList.AbstractMine(m_bSortNormal);
				break;
			case SpecialitySortSelectWindow.SortType.ePref:
				// PREF_NAME is indexed by the ePref enum value.
				string prefName = AreaUtil.PREF_NAME[(int)m_SortData.m_eSelectedPref];
				m_LabelSortType.text = prefName;
				m_AreaPointList.AbstractPref(m_SortData.m_eSelectedPref, m_bSortNormal);
				break;
			case SpecialitySortSelectWindow.SortType.eDistrict:
				string districtName;
				// e_Invalid shows the Speciality_Sort_All message and lists areas from every
				// district.
				if (m_SortData.m_SelectedDistrict == AreaParam.eDistrict.e_Invalid)
				{
					districtName = GameMessage.Get(GameMessage.eID.Speciality_Sort_All);
				}
				else
				{
					districtName = AreaUtil.DISTRICT_NAME[(int)m_SortData.m_SelectedDistrict];
				}
				m_LabelSortType.text = districtName;
				m_AreaPointList.Abstract(m_SortData.m_SelectedDistrict, m_bSortNormal);
				break;
		}

		// Each rebuild resets the map, fades it in and disables the buttons.
		m_SpecialityMap.Reset();
		FadeInMap();
		EnableButton(false, false);
	}

	private void updateDisp()
	{
		updateSortList();
		m_AreaPointList.ResetSelect();
		m_AreaPointList.resetLoop();
		m_AreaPointList.UpdateScroll();
		m_AreaPointList.UpdateDisp();
		// For example, 3 checked-in entries out of 10 shown give "3/10".
		m_LabelCollectNum.text = m_AreaPointList.GetCheckinListNum().ToString() +
			"/" +
			m_AreaPointList.GetDispListNum().ToString();
	}

	public void OnClickNormalButton(GameObject go)
	{
		
		m_bSortNormal = true;
		updateButton();
		// updateSortList runs here and again inside updateDisp.
		updateSortList();
		updateDisp();
	}

	public void OnClickSpecialButton(GameObject go)
	{
		m_bSortNormal = false;
		updateButton();
		updateSortList();
		updateDisp();
	}

	private void updateButton()
	{
		// The button for the active mode is disabled and its label dimmed, while the other mode
		// stays clickable.
		if (m_bSortNormal)
		{
			m_ButtonNormal.isEnabled = false;
			m_LabelNormal.color = SPRITE_COLOR_DISABLED;
			m_ButtonSpecial.isEnabled = true;
			m_LabelSpecial.color = SPRITE_COLOR_ENABLED;
		}
		else
		{
			m_ButtonNormal.isEnabled = true;
			m_LabelNormal.color = SPRITE_COLOR_ENABLED;
			m_ButtonSpecial.isEnabled = false;
			m_LabelSpecial.color = SPRITE_COLOR_DISABLED;
			
		}
	}
	
	public void SetAreaPointData(int[][] records, bool bFriend)
	{
		m_AreaPointList.SetAreaPointData(records, bFriend);
	}

	public SpecialitySortSelectWindow.SortData GetSortData()
	{
		return m_SortData;
	}

	protected override void dispScaleMap()
	{
		if (m_AreaPointList != null)
		{
			List<AreaParam.ePref> prefList = new List<AreaParam.ePref>();
			List<AreaParam.eID> areaIDList = new List<AreaParam.eID>();

			// Marks the selected area's ePref as the active point on the scale map, which relies
			// on a valid selection.
			AreaParam.Element areaParam = AreaParam.Get(m_AreaPointList.GetSelectID());
			prefList.Add(areaParam.m_Pref);
			areaIDList.Add(m_AreaPointList.GetSelectID());

			m_ScaleMap.SetActivePoint(true, prefList);
		}
	}
}
