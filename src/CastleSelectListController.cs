/*
 * Builds the player's castle entries and shows them in a scrolling grid that reuses a fixed pool
 * of icon buttons. SetUp must run first: it resets the buttons, derives the current and maximum
 * town counts, fills m_DataList, configures the looping scroll, then draws the cells and the count
 * label. Each scroll step shifts which slice of m_DataList the buttons show, and press lookups
 * apply the same row offset to map a button back to its entry. m_SelectedTownID decides which
 * entry is shown as selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleSelectListController : ListControler
{
	int m_MaxTownNum;
	int m_CurrentTownNum;
	public UIGrid m_GridIcon;
	const int CELLNUM_ICON = 12;
	const int CELLHEIGHT_ICON = 105;
	const int CELLMAXPERLINE_ICON = 4;
	const int CELLCHANGEOFFSET_ICON = -105;
	


	readonly Vector4 CLIPRANGE = new Vector4(0.0f,0.0f,220.0f,210.0f);

	public CastleSelectIconController[] m_ButtonIconArray;
	public UILabel m_LabelIconNum;
	
	List<CastleSelectDetailData> m_DataList = new List<CastleSelectDetailData>();

	int m_SelectedTownID = -1;
	

	public CastleSelectListController()
	{

	}

	public void SetUp()
	{
		m_DataList.Clear();

		foreach(CastleSelectIconController data in m_ButtonIconArray)
		{
			data.Setup();
		}

		LevelParam.Element levelparam = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
		// The maximum includes the extra limit, while the current count includes only the capacity
		// already gained; the label shows both as current/max.
		m_MaxTownNum = levelparam.town_num + GlobalData.GetInstance().GetTownExtraLimit();
		m_CurrentTownNum = levelparam.town_num + GlobalData.GetInstance().playerGet.extraTownCapacity;

		// At most CELLNUM_ICON entries are built, even if the current count is higher.
		for(int i=0; i<CELLNUM_ICON; ++i)
		{
			if(i < m_CurrentTownNum)
			{
				CastleSelectDetailData newdata = null;
				if(i < levelparam.town_num)
				{
					newdata = new CastleSelectDetailData(UserDataManager.Instance.GetCastleDataManager(i),i);
				}
				else
				{
					// Extra slots take castle indices starting at 3. For example, with town_num 2,
					// i=2 maps to index 3 and i=3 maps to index 4.
					int index = 3 + (i-levelparam.town_num);
					Debug.Log("index:" + index + " i:"+i+ " TownExtraLimit:" + GlobalData.GetInstance().GetTownExtraLimit() + " levelTown:" + levelparam.town_num);
					newdata = new CastleSelectDetailData(UserDataManager.Instance.GetCastleDataManager(index),index);
				}
				m_DataList.Add( newdata );
			}
		}

		SetupRoop(m_CurrentTownNum,CELLNUM_ICON,CELLHEIGHT_ICON, CELLMAXPERLINE_ICON,CELLCHANGEOFFSET_ICON,CLIPRANGE,ListControler.ScrollType.eVertical);

		UpdateCell();
		UpdateNumText();
	}

	public void UpdateNumText()
	{
		if(m_LabelIconNum != null)
		{
			m_LabelIconNum.text = m_CurrentTownNum.ToString() + "/" + m_MaxTownNum.ToString();
		}
	}

	protected override void UpdateCell()
	{

		int currentloopcell = GetCurrentLoopNum();
		// Converts the scrolled row to the first data index. For example, row 2 gives 8, so button
		// 0 shows entry 8.
		currentloopcell *= CELLMAXPERLINE_ICON;

		for(int i=0; i<m_ButtonIconArray.Length; ++i)
		{
			int dataindex = (currentloopcell + i);
			if(m_DataList.Count > dataindex)
			{
				m_ButtonIconArray[i].UpdateData(m_DataList[dataindex]);
			}
			else
			{
				// Buttons past the end of the data are hidden; only Delete re-activates them.
				m_ButtonIconArray[i].gameObject.SetActive(false);
			}
		}

		UpdateSelectedDisp();

		// This check runs on every cell update, so the tutorial starts from its saved state
		// whenever the level and tutorial conditions hold.
		if(UserDataManager.Instance.GetPlayerDataManager().level >= 50)
		{if(TutorialMainManager.IsStartNewCastleTutorial())
			{
				TutorialMainManager.RestartTutorial();
				TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState;
				TutorialMainManager.Instance.Setup();
				TutorialMainManager.Instance.gameObject.SetActive(true);
				clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
				TutorialMainManager.Instance.StartProc();
			}
		} 


	}

	public void UpdateSelectedDisp()
	{
		int currentloopcell = GetCurrentLoopNum();
		currentloopcell *= CELLMAXPERLINE_ICON;
		// Loops over the buttons that have data at the scrolled offset.
		for(int i=0; i<m_ButtonIconArray.Length && i + currentloopcell < m_DataList.Count; ++i)
		{
			int dataindex = i + currentloopcell;
			if(m_SelectedTownID == m_DataList[dataindex].m_TownID)
			{
				//選択中のボタンは消す
				m_ButtonIconArray[i].SetActiveDisp(false);
				m_ButtonIconArray[i].SetStateText("選択中");
				m_ButtonIconArray[i].SetLock(false);
			}
			else
			{
				m_ButtonIconArray[i].SetActiveDisp(true);
				m_ButtonIconArray[i].SetStateText(string.Empty);

				m_ButtonIconArray[i].SetLock( false );
			}
		}

	}
	
	public CastleSelectDetailData GetPressedDetailData(GameObject buttonObject)
	{
		int offset = GetCurrentLoopNum() * CELLMAXPERLINE_ICON;
		for(int i=0; i<m_ButtonIconArray.Length; ++i)
		{
			// Pressed buttons map to m_DataList with the scrolled row offset applied.
			if(m_DataList.Count > offset + i)
			{
				if(buttonObject == m_ButtonIconArray[i].gameObject)
				{
					return m_DataList[offset + i];
				}
			}
		}


		// Returned when the object is not a button or its slot is past the end of the data.
		return null;
	}

	
	public CastleSelectDetailData GetPressedDetailDataForDisable(GameObject buttonObject)
	{
		int offset = GetCurrentLoopNum() * CELLMAXPERLINE_ICON;
		for(int i=0; i<m_ButtonIconArray.Length; ++i)
		{
			if(m_DataList.Count > offset + i)
			{
				// Matches the button's disable sensor rather than the button itself.
				if(buttonObject == m_ButtonIconArray[i].m_DisableSencer.gameObject)
				{
					return m_DataList[offset + i];
				}
			}
		}
		
		
		return null;
	}

	public void SetSelectedTownID(int id)
	{
		// Does not redraw; the change appears on the next UpdateSelectedDisp.
		m_SelectedTownID = id;
	}

	/// <summary>
	/// Restores every button to active and re-runs its setup.
	/// </summary>
	public void Delete()
	{
		foreach(CastleSelectIconController data in m_ButtonIconArray)
		{
			data.gameObject.SetActive(true);
			data.SetActiveDisp(true);
			data.Setup();
		}
	}
}
