/*
 * Builds a scrolling list of battle regulations from a raw array and shows it through a fixed pool
 * of recycled cell buttons. SetRawData must run before SetUp or CreateRegulationList, which filter
 * the raw array into m_RegulationList and size the loop scroll from its count. Mission states sort
 * entries into four time buckets; CPU states pick entries by one battle id, by one mission's clear
 * list, or by completed missions. UpdateCell pairs each pooled button with the entry at the
 * current loop offset plus the button's index, then calls UpdateSelectedDisp to refresh selection
 * and sortie markers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleTableListController : ListControler
{
	/// <summary>
	/// Number of picked CPU battles whose clear flag is false; only the CPU branch of
	/// CreateRegulationList sets it.
	/// </summary>
	public int cpuBattleNum { get; private set; }

	/// <summary>
	/// Taken from the selected cell whenever UpdateSelectedDisp finds it on screen.
	/// </summary>
	public List<int> SPBushoList { get; set; }

	/// <summary>
	/// Counts the positive ids in the mission's clear list; if there are none (or the mission is
	/// unknown), every CPU battle from completed missions is listed instead.
	/// </summary>
	public void SetUp(MissionParam.eID mission_id, int seleted_id)
	{
		MissionParam.Element element = MissionParam.Get(mission_id);
		int num = 0;
		if (element != null)
		{
			foreach (int num2 in element.m_ClearCPUBattleIDList)
			{
				if (num2 > 0)
				{
					num++;
				}
			}
		}
		if (num > 0)
		{
			if (seleted_id == BattleTableManager.ConditionIndex_All)
			{
				this.CreateRegulationList(BattleTableManager.eDispState.eCPUMission, 0, element);
			}
			else
			{
				// seleted_id indexes the whole clear list, including non-positive entries, so it
				// must lie within that list's bounds.
				this.CreateRegulationList(BattleTableManager.eDispState.eCPUMission, element.m_ClearCPUBattleIDList[seleted_id], null);
			}
			BattleTableManager.Instance.HideAllTabSprite();
		}
		else
		{
			this.CreateRegulationList(BattleTableManager.eDispState.eCPUMission, 0, null);
			BattleTableManager.Instance.DispAllTabSprite();
		}
		// Clearing the selection before cells are drawn keeps an old highlight from carrying over.
		this.m_SelectedData = null;
		this.m_GridIcon.gameObject.SetActive(true);
		foreach (BattleTableListCellController battleTableListCellController in this.m_ButtonArray)
		{
			battleTableListCellController.Setup();
		}
		base.SetupRoop(this.m_RegulationList.Count, 8, 128, 1, -200, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		this.UpdateCell();
	}

	public void CreateRegulationList(BattleTableManager.eDispState state, int battle_id = 0, MissionParam.Element missionElem = null)
	{
		// The list is rebuilt from scratch on every call.
		this.m_RegulationList.Clear();
		int level = (int)UserDataManager.Instance.GetPlayerDataManager().level;
		int num = 0;
		DateTime now = LocalClock.GetNowTime();
		if (state == BattleTableManager.eDispState.eNormalMission || state == BattleTableManager.eDispState.eSpecialMission || state == BattleTableManager.eDispState.eLimitMission)
		{
			List<RDHTypes.BattleRegulation> list = new List<RDHTypes.BattleRegulation>();
			List<RDHTypes.BattleRegulation> list2 = new List<RDHTypes.BattleRegulation>();
			List<RDHTypes.BattleRegulation> list3 = new List<RDHTypes.BattleRegulation>();
			List<RDHTypes.BattleRegulation> list4 = new List<RDHTypes.BattleRegulation>();
			foreach (RDHTypes.BattleRegulation battleRegulation in this.m_RawDataArray)
			{
				if (battleRegulation.type == (int)state)
				{
					// Temporarily adds a key of start minute-of-day times 100000 plus battle_id,
					// so sorting orders by start time, then id; a 13:30 start with id 42 adds
					// 810*100000+42 = 81000042.
					battleRegulation.east_type += ((int)battleRegulation.battle_start_date.Hour * 60 + (int)battleRegulation.battle_start_date.Minute) * 100000 + battleRegulation.battle_id;
					// Bucket order is: not yet ended and within level range, not yet started, in
					// battle, finished. An entry before end_date but outside the level range is
					// dropped.
					if (now < battleRegulation.end_date)
					{
						if (((int)battleRegulation.lv_min == 0 && (int)battleRegulation.lv_max == 0) || (level >= (int)battleRegulation.lv_min && level <= (int)battleRegulation.lv_max))
						{
							list.Add(battleRegulation);
						}
					}
					else if (now < battleRegulation.battle_start_date)
					{
						list2.Add(battleRegulation);
					}
					else if (now < battleRegulation.battle_end_date)
					{
						list3.Add(battleRegulation);
					}
					else
					{
						list4.Add(battleRegulation);
					}
				}
			}
			// Each bucket is sorted ascending by the packed east_type.
			list.Sort((RDHTypes.BattleRegulation a, RDHTypes.BattleRegulation b) => a.east_type - b.east_type);
			list2.Sort((RDHTypes.BattleRegulation a, RDHTypes.BattleRegulation b) => a.east_type - b.east_type);
			list3.Sort((RDHTypes.BattleRegulation a, RDHTypes.BattleRegulation b) => a.east_type - b.east_type);
			list4.Sort((RDHTypes.BattleRegulation a, RDHTypes.BattleRegulation b) => a.east_type - b.east_type);
			// Buckets are appended in that fixed order, so current entries always come first.
			foreach (RDHTypes.BattleRegulation item in list)
			{
				this.m_RegulationList.Add(item);
			}
			foreach (RDHTypes.BattleRegulation item2 in list2)
			{
				this.m_RegulationList.Add(item2);
			}
			foreach (RDHTypes.BattleRegulation item3 in list3)
			{
				this.m_RegulationList.Add(item3);
			}
			foreach (RDHTypes.BattleRegulation item4 in list4)
			{
				this.m_RegulationList.Add(item4);
			}
			foreach (RDHTypes.BattleRegulation battleRegulation2 in this.m_RawDataArray)
			{
				// Takes the packed key back off every regulation it was added to, restoring the
				// original east_type.
				if (battleRegulation2.type == (int)state)
				{
					battleRegulation2.east_type -= ((int)battleRegulation2.battle_start_date.Hour * 60 + (int)battleRegulation2.battle_start_date.Minute) * 100000 + battleRegulation2.battle_id;
				}
			}
		}
		else
		{
			// Clear flags are read at battle_id - 1, so CPU battle ids start at 1.
			bool[] cpuBattleClear = UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear;
			List<int> indexList = new List<int>();
			List<int> list5 = new List<int>();
			// list5 holds battle ids from completed missions; indexList holds each one's mission
			// id at the same position.
			list5 = this.SearchEnableCpuBattleList(state, ref indexList);
			foreach (RDHTypes.BattleRegulation battleRegulation3 in this.m_RawDataArray)
			{
				// Both level bounds at 0 means no level limit.
				if (((int)battleRegulation3.lv_min == 0 && (int)battleRegulation3.lv_max == 0) || (level >= (int)battleRegulation3.lv_min && level <= (int)battleRegulation3.lv_max))
				{
					if (battleRegulation3.type >= 3 && battleRegulation3.type < 10)
					{
						bool flag = false;
						if (battle_id == 0)
						{
							flag = true;
							// While the tutorial is running, only type 5 passes when no battle id
							// is given.
							if (TutorialMainManager.Instance != null)
							{
								if (battleRegulation3.type != 5)
								{
									flag = false;
								}
							}
							else
							{
								flag = false;
								if (missionElem != null)
								{
									if (missionElem.m_ClearCPUBattleIDList.IndexOf((int)battleRegulation3.battle_id) >= 0)
									{
										flag = true;
										// clan1 serves as a temporary sort key; here it is just
										// the battle id.
										battleRegulation3.clan1 = (int)battleRegulation3.battle_id;
									}
								}
								else
								{
									int num2 = list5.IndexOf((int)battleRegulation3.battle_id);
									if (num2 >= 0)
									{
										flag = true;
										// Key is mission id times 10000 plus battle id; mission 3
										// with battle 12 gives 30012, so later missions sort
										// first.
										battleRegulation3.clan1 = indexList[num2] * 10000 + (int)battleRegulation3.battle_id;
									}
								}
							}
						}
						else if ((int)battleRegulation3.battle_id == battle_id)
						{
							flag = true;
						}
						if (flag)
						{
							this.m_RegulationList.Add(battleRegulation3);
							// Counts only entries whose battle is not yet cleared.
							if (!cpuBattleClear[(int)(battleRegulation3.battle_id - 1)])
							{
								num++;
							}
						}
					}
				}
			}
			this.cpuBattleNum = num;
			// Sorts descending by the temporary key, then resets clan1 to 0 on every listed entry.
			this.m_RegulationList.Sort((RDHTypes.BattleRegulation a, RDHTypes.BattleRegulation b) => b.clan1 - a.clan1);
			foreach (RDHTypes.BattleRegulation battleRegulation4 in this.m_RegulationList)
			{
				battleRegulation4.clan1 = 0;
			}
		}
		// Eight pooled cells of height 128, one per line, with a change offset of -200.
		base.SetupRoop(this.m_RegulationList.Count, 8, 128, 1, -200, this.CLIPRANGE, ListControler.ScrollType.eVertical);
	}

	/// <summary>
	/// Returns an empty list and leaves MissionID untouched for non-CPU states. Otherwise it
	/// collects every positive battle id from missions with either of two condition ids whose state
	/// is at least eWaitComplete. A battle appearing in two missions is added twice.
	/// </summary>
	private List<int> SearchEnableCpuBattleList(BattleTableManager.eDispState state, ref List<int> MissionID)
	{
		List<int> list = new List<int>();
		List<int> list2 = new List<int>();
		if (state != BattleTableManager.eDispState.eCPUMission)
		{
			return list;
		}
		MissionManager missionManager = UserDataManager.Instance.GetMissionManager();
		Dictionary<int, MissionParam.Element>.KeyCollection keys = MissionParam.GetKeys();
		int[] array = new int[keys.Count];
		keys.CopyTo(array, 0);
		for (int i = 0; i < keys.Count; i++)
		{
			MissionParam.eID eID = (MissionParam.eID)array[i];
			MissionParam.Element element = MissionParam.Get(eID);
			if (element != null)
			{
				if (element.m_ConditionID == 0x259 || element.m_ConditionID == 0x25A)
				{
					MissionManager.eSuccessState successState = missionManager.GetSuccessState(eID);
					if (successState >= MissionManager.eSuccessState.eWaitComplete)
					{
						foreach (int num in element.m_ClearCPUBattleIDList)
						{
							if (num > 0)
							{
								list2.Add((int)eID);
								list.Add(num);
							}
						}
					}
				}
			}
		}
		MissionID = list2;
		return list;
	}

	/// <summary>
	/// Sorts descending by end_date; the difference in seconds is truncated to int.
	/// </summary>
	public int CompareByEndDate(RDHTypes.BattleRegulation a, RDHTypes.BattleRegulation b)
	{
		return (int)(b.end_date - a.end_date).TotalSeconds;
	}

	public void UpdateCard()
	{
		this.UpdateCell();
	}

	/// <summary>
	/// Buttons past the list's end are hidden; only CPU types (3 to 9) pass their real clear flag
	/// to the cell.
	/// </summary>
	protected override void UpdateCell()
	{
		bool[] cpuBattleClear = UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear;
		int level = (int)UserDataManager.Instance.GetPlayerDataManager().level;
		int num = base.GetCurrentLoopNum();
		num *= 1;
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			int num2 = i + num;
			if (num2 < this.m_RegulationList.Count)
			{
				this.m_ButtonArray[i].SetDisp(true);
				if (this.m_RegulationList[num2].type >= 3 && this.m_RegulationList[num2].type < 10)
				{
					this.m_ButtonArray[i].UpdateData(this.m_RegulationList[num2], level, cpuBattleClear[(int)(this.m_RegulationList[num2].battle_id - 1)]);
				}
				else
				{
					this.m_ButtonArray[i].UpdateData(this.m_RegulationList[num2], level, false);
				}
			}
			else
			{
				this.m_ButtonArray[i].SetDisp(false);
			}
		}
		this.UpdateSelectedDisp();
	}

	/// <summary>
	/// Selection is matched by id. Entry side 1 marks east and 2 marks west; any other side leaves
	/// the cell's sortie state as it was.
	/// </summary>
	public void UpdateSelectedDisp()
	{
		int currentLoopNum = base.GetCurrentLoopNum();
		currentLoopNum *= 1;
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			if (i < this.m_RegulationList.Count)
			{
				int num = i + currentLoopNum;
				if (num >= this.m_RegulationList.Count)
				{
					break;
				}
				if (this.m_SelectedData != null)
				{
					bool flag = this.m_SelectedData.id == this.m_RegulationList[num].id;
					this.m_ButtonArray[i].SetSelected(flag);
					if (flag)
					{
						this.SPBushoList = this.m_ButtonArray[i].GetSPBushoList;
					}
				}
				else
				{
					this.m_ButtonArray[i].SetSelected(false);
				}
				if (BattleEntryInfo.isEntry && this.m_RegulationList[num].id == BattleEntryInfo.battleFieldId)
				{
					if (BattleEntryInfo.battleEntrySide == 1)
					{
						this.m_ButtonArray[i].SetSortie(BattleTableListCellController.eSortieState.eEast);
					}
					else if (BattleEntryInfo.battleEntrySide == 2)
					{
						this.m_ButtonArray[i].SetSortie(BattleTableListCellController.eSortieState.eWest);
					}
				}
				else
				{
					this.m_ButtonArray[i].SetSortie(BattleTableListCellController.eSortieState.eNone);
				}
			}
		}
	}

	/// <summary>
	/// Returns the entry shown by the pressed pooled button, or null if the object is not one of
	/// them.
	/// </summary>
	public RDHTypes.BattleRegulation GetPushedButtonData(GameObject button)
	{
		int currentLoopNum = base.GetCurrentLoopNum();
		currentLoopNum *= 1;
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			if (button == this.m_ButtonArray[i].gameObject)
			{
				return this.m_RegulationList[i + currentLoopNum];
			}
		}
		return null;
	}

	public void ResetScrollPos()
	{
		base.ResetLoop();
	}

	public UIPanel GetPanel()
	{
		return this.m_DraggablePanel.panel;
	}

	public void Delete()
	{
	}

	/// <summary>
	/// Only the array reference is kept; CreateRegulationList writes east_type and clan1 on its
	/// elements.
	/// </summary>
	public void SetRawData(RDHTypes.BattleRegulation[] rawData)
	{
		this.m_RawDataArray = rawData;
	}

	public void SetSelectedData(RDHTypes.BattleRegulation data)
	{
		this.m_SelectedData = data;
	}

	public int GetRegulationCount()
	{
		return this.m_RegulationList.Count;
	}

	private const int CELLNUM_ICON = 8;

	private const int CELLHEIGHT_ICON = 128;

	private const int CELLMAXPERLINE_ICON = 1;

	private const int CELLCHANGEOFFSET_ICON = -200;

	public UIGrid m_GridIcon;

	public BattleTableListCellController[] m_ButtonArray;

	private RDHTypes.BattleRegulation m_SelectedReglation;

	/// <summary>
	/// Clip rectangle passed to SetupRoop for the scroll panel.
	/// </summary>
	private readonly Vector4 CLIPRANGE = new Vector4(0f, -2f, 480f, 490f);

	private RDHTypes.BattleRegulation[] m_RawDataArray;

	private List<RDHTypes.BattleRegulation> m_RegulationList = new List<RDHTypes.BattleRegulation>();

	private RDHTypes.BattleRegulation m_SelectedData;
}
