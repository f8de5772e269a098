/// <summary>
/// Builds the rows that report progress toward one mission. The constructor looks up the mission's
/// parameter element, switches on its condition ID and appends one or more CellData entries to
/// m_CellDataList, each with a title, a current value, a target, a completion flag and a display
/// mode. Current values come from live game state held by UserDataManager, GlobalData and
/// SystemDataManager, or from counters kept in a MissionData record, while targets come from fields
/// of the parameter element. Counted rows are complete when current &gt;= target, distance rows
/// when the remainder is &lt;= 0, and text-only rows never set the flag. An unknown mission or an
/// unhandled condition ID leaves the list empty and m_bJumpEnabled false. All values are read once,
/// during construction, so the object is a snapshot and must be rebuilt to show later progress.
/// </summary>
public class QuestTopDispData
{
	/// <summary>
	/// Assigned before the parameter lookup, so it holds the requested ID even when the lookup
	/// fails and no rows are built. Cases 505 and 553 read it back to fetch this mission's own
	/// MissionData record.
	/// </summary>
	public MissionParam.eID m_MissionID;

	/// <summary>
	/// Starts as false and is set inside the switch, separately for each condition. Condition IDs
	/// with no case, a missing parameter element, case 602 without a stored CPU record and case 701
	/// while search is closed all leave it false.
	/// </summary>
	public bool m_bJumpEnabled;

	/// <summary>
	/// Rows appear in the order they are added. Most conditions add exactly one row, but conditions
	/// 1, 204, 601, 602 and 701 add one row per qualifying entry and may add none at all.
	/// </summary>
	public System.Collections.Generic.List<QuestTopDispData.CellData> m_CellDataList = new System.Collections.Generic.List<QuestTopDispData.CellData>();

	/// <summary>
	/// Tells the consumer which numbers in a CellData carry meaning, since every row has the same
	/// fields whatever condition built it.
	/// </summary>
	public enum eNumDispState
	{
		/// <summary>
		/// Text-only row. m_CurrentNum and m_DestNum stay at 0 and m_bComplete stays false, because
		/// no case that picks this state assigns them.
		/// </summary>
		eNone,
		/// <summary>
		/// Current/target pair. Every row built with this state sets m_bComplete to m_CurrentNum
		/// &gt;= m_DestNum.
		/// </summary>
		eNormal,
		/// <summary>
		/// Remaining-amount row. m_CurrentNum holds what is left, m_DestNum is left at 0, and
		/// completion means the remainder is &lt;= 0.
		/// </summary>
		eDistance
	}

	/// <summary>
	/// Plain holder for one displayed row. The constructor fills it field by field and nothing
	/// checks the values afterwards.
	/// </summary>
	public class CellData
	{
		/// <summary>
		/// Tells the consumer which of the numeric fields below are meaningful for this row.
		/// </summary>
		public QuestTopDispData.eNumDispState m_NumDispState;

		/// <summary>
		/// Either a fixed label, a name read from a parameter table, or a sentence built from a
		/// template with the element's threshold inserted. Some titles contain "\n" to force a
		/// second line.
		/// </summary>
		public string m_Title;

		/// <summary>
		/// A float, so integer counts, 0/1 flags and fractional remaining distances can share one
		/// field. For distance rows this is the remainder, not the progress made.
		/// </summary>
		public float m_CurrentNum;

		/// <summary>
		/// Target converted from the element's integer field. It stays 0 for text-only and distance
		/// rows.
		/// </summary>
		public float m_DestNum;

		/// <summary>
		/// Set only for counted and distance rows. A target of 0 makes a counted row complete at
		/// once, because 0 &gt;= 0.
		/// </summary>
		public bool m_bComplete;
	}

	/// <summary>
	/// Does all the work at construction and calls into several global managers, so those
	/// singletons must be ready before a QuestTopDispData is created.
	/// </summary>
	public QuestTopDispData(MissionParam.eID missionID)
	{
		this.m_MissionID = missionID;
		// Returns the static parameter row for the ID. The null check below covers IDs that have
		// no row.
		MissionParam.Element element = MissionParam.Get(missionID);
		// With no element there is nothing to build: the list stays empty and the jump flag stays
		// false, but m_MissionID is already set.
		if (element == null)
		{
			return;
		}
		// Fetched once before the switch because most cases read counts or MissionData records
		// from it. It is fetched even for cases that never use it.
		MissionManager missionManager = UserDataManager.Instance.GetMissionManager();
		// Each case reads whatever current value fits its condition and pairs it with the matching
		// target field on the element. A value without a case is ignored silently.
		switch (element.m_ConditionID)
		{
		case 1:
		{
			this.m_bJumpEnabled = true;
			// m_BuildingIDList and m_BuildingNumList are parallel lists: index i of one pairs with
			// index i of the other. The number list must therefore be at least as long as the ID
			// list.
			for (int i = 0; i < element.m_BuildingIDList.Count; i++)
			{
				// IDs of zero or below mark unused slots. For example, IDs [101, 0, 205] produce
				// two rows, for 101 and 205.
				if (element.m_BuildingIDList[i] <= 0)
				{
					continue;
				}
				BuildingParam.Element buildingElement = BuildingParam.GetBySpecID(element.m_BuildingIDList[i]);
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				// The level suffix is added only above 1. A required level of 3 gives "<name>
				// Lv.3", while level 0 or 1 gives the bare name.
				if (element.m_BuildingLv > 1)
				{
					cellData.m_Title = buildingElement.m_Name + " Lv." + element.m_BuildingLv;
				}
				else
				{
					cellData.m_Title = buildingElement.m_Name;
				}
				// The required level is passed along with the building ID, so the count depends on
				// both. The integer result is widened to float to fit CellData.
				cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByID(element.m_BuildingIDList[i], element.m_BuildingLv);
				cellData.m_DestNum = (float)element.m_BuildingNumList[i];
				// Completion is a plain comparison. Two built against a target of 3 gives false,
				// and three or more gives true.
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			break;
		}
		// Cases 2 to 28 each build a single row with a fixed label. They compare a count of what
		// the player currently has against a dedicated target field on the element, and all of
		// them enable the jump flag.
		case 2:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "共同建物";
			// Counts through a dedicated method instead of by class or item, and uses
			// m_BuildingCooplation as the target.
			cellData.m_CurrentNum = (float)missionManager.CountCooperBuildingNum();
			cellData.m_DestNum = (float)element.m_BuildingCooplation;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 3:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "田んぼ";
			// Counts buildings by class. Cases 3 to 5 and 14 to 28 use this grouping.
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.ePaddy);
			cellData.m_DestNum = (float)element.m_BuildingPaddy;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 4:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "木";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eTree);
			cellData.m_DestNum = (float)element.m_BuildingTree;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 5:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "畑";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eFarm);
			cellData.m_DestNum = (float)element.m_BuildingFarm;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 6:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "蔵";
			// Counts buildings by item category instead of class. Cases 6 to 9, 11 and 13 use this
			// grouping.
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByItem(BuildingParam.eBuildingItem.eStore);
			cellData.m_DestNum = (float)element.m_BuildingStore;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 7:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "商業建物";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByItem(BuildingParam.eBuildingItem.eCommerce);
			cellData.m_DestNum = (float)element.m_BuildingCommerce;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 8:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "特殊建物";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByItem(BuildingParam.eBuildingItem.eSpecial);
			cellData.m_DestNum = (float)element.m_BuildingSpecial;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 9:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "装飾建物";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByItem(BuildingParam.eBuildingItem.eDecoration);
			cellData.m_DestNum = (float)element.m_BuildingDecorate;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 10:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "演出";
			// Reads from the BG manager instead of the mission manager, as case 12 does with
			// GetOwnBGNum.
			cellData.m_CurrentNum = (float)UserDataManager.Instance.GetBGManager().GetOwnEffectNum();
			cellData.m_DestNum = (float)element.m_BuildingDirection;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 11:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "城";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByItem(BuildingParam.eBuildingItem.eCastle);
			cellData.m_DestNum = (float)element.m_buildingCastle;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 12:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "背景";
			cellData.m_CurrentNum = (float)UserDataManager.Instance.GetBGManager().GetOwnBGNum();
			cellData.m_DestNum = (float)element.m_BuildingBG;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 13:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "食糧建物";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByItem(BuildingParam.eBuildingItem.eMeal);
			cellData.m_DestNum = (float)element.m_BuildingMeal;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 14:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "石垣";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eStoneWall);
			cellData.m_DestNum = (float)element.m_BuildingStoneWall;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 15:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "生垣";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eHedge);
			cellData.m_DestNum = (float)element.m_BuildingHedge;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 16:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "道";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eRoad);
			cellData.m_DestNum = (float)element.m_BuildingRoad;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 17:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "水路";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eWatercourse);
			cellData.m_DestNum = (float)element.m_BuildingWaterCourse;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 18:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "泉";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eRake);
			cellData.m_DestNum = (float)element.m_BuildingRake;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 19:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント1";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent1);
			cellData.m_DestNum = (float)element.m_BuildingEvent1;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 20:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント2";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent2);
			cellData.m_DestNum = (float)element.m_BuildingEvent2;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 21:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント3";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent3);
			cellData.m_DestNum = (float)element.m_BuildingEvent3;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 22:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント4";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent4);
			cellData.m_DestNum = (float)element.m_BuildingEvent4;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 23:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント5";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent5);
			cellData.m_DestNum = (float)element.m_BuildingEvent5;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 24:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント6";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent6);
			cellData.m_DestNum = (float)element.m_BuildingEvent6;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 25:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント7";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent7);
			cellData.m_DestNum = (float)element.m_BuildingEvent7;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 26:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント8";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent8);
			cellData.m_DestNum = (float)element.m_BuildingEvent8;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 27:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント9";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent9);
			cellData.m_DestNum = (float)element.m_BuildingEvent9;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 28:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "イベント10";
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNumByClass(BuildingParam.eBuildingClass.eEvent10);
			cellData.m_DestNum = (float)element.m_BuildingEvent10;
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		// Title-only row. No numbers are filled in and the jump flag is off.
		case 31:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Reads element 0 without a length check, so the list must hold at least one entry. A
			// positive ID names that building in the sentence, and otherwise the generic "any one
			// building" sentence is used.
			if (element.m_BuildingIDList[0] > 0)
			{
				BuildingParam.Element buildingElement = BuildingParam.GetBySpecID(element.m_BuildingIDList[0]);
				// The level comes from element.m_BuildingLv, and the "\n" splits the sentence over
				// two lines.
				cellData.m_Title = buildingElement.m_Name + "を\nレベル" + element.m_BuildingLv.ToString() + "まで改築する";
			}
			else
			{
				cellData.m_Title = "どれか一つの建物を\nレベル" + element.m_BuildingLv.ToString() + "まで改築する";
			}
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 32:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Cases 32 to 34 share the case 31 pattern with a generic building group and take the
			// level from element.m_BuildingLv.
			cellData.m_Title = "どれか一つの食糧建物を\nレベル" + element.m_BuildingLv.ToString() + "まで改築する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 33:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "どれか一つの商業建物を\nレベル" + element.m_BuildingLv.ToString() + "まで改築する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 34:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "どれか一つの装飾建物を\nレベル" + element.m_BuildingLv.ToString() + "まで改築する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 35:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Compares the total building count against m_TotalBuildingNum, with the jump flag
			// off.
			cellData.m_CurrentNum = (float)missionManager.CountBuildingNum();
			cellData.m_DestNum = (float)element.m_TotalBuildingNum;
			cellData.m_Title = "建物数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 41:
		{
			this.m_bJumpEnabled = false;
			// Unlike the live counts in cases 1 to 28, this reads a counter stored in the
			// MissionData record kept for this mission ID.
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// GetData's result goes straight into the float field, and the target comes from
			// m_TotalBuildingNum.
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_TotalBuildingNum);
			cellData.m_DestNum = (float)element.m_TotalBuildingNum;
			cellData.m_Title = "取壊回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 51:
		{
			this.m_bJumpEnabled = false;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingNum1);
			// The target is the first entry of m_BuildingNumList, so that list must not be empty
			// for this condition.
			cellData.m_DestNum = (float)element.m_BuildingNumList[0];
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		// Cases 52 to 78 read a stored counter from this mission's MissionData record. Each case
		// uses the column that matches its category and the same element target field as the
		// corresponding case among 2 to 28. All of them share one title and enable the jump flag.
		case 52:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// The column named for each category is read from the record found by missionID. Each
			// of these cases repeats the SeachMissionData lookup itself.
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingCooplation);
			cellData.m_DestNum = (float)element.m_BuildingCooplation;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 53:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingPaggy);
			cellData.m_DestNum = (float)element.m_BuildingPaddy;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 54:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingTree);
			cellData.m_DestNum = (float)element.m_BuildingTree;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 55:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingFarm);
			cellData.m_DestNum = (float)element.m_BuildingFarm;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 56:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingStore);
			cellData.m_DestNum = (float)element.m_BuildingStore;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 57:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingCommerce);
			cellData.m_DestNum = (float)element.m_BuildingCommerce;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 58:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingSpecial);
			cellData.m_DestNum = (float)element.m_BuildingSpecial;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 59:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingDecorate);
			cellData.m_DestNum = (float)element.m_BuildingDecorate;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 61:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingCastle);
			cellData.m_DestNum = (float)element.m_buildingCastle;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 63:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingMeal);
			cellData.m_DestNum = (float)element.m_BuildingMeal;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 64:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingStoneWall);
			cellData.m_DestNum = (float)element.m_BuildingStoneWall;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 65:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingHedge);
			cellData.m_DestNum = (float)element.m_BuildingHedge;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 66:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingRoad);
			cellData.m_DestNum = (float)element.m_BuildingRoad;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 67:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingWaterCourse);
			cellData.m_DestNum = (float)element.m_BuildingWaterCourse;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 68:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingRake);
			cellData.m_DestNum = (float)element.m_BuildingRake;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 69:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent1);
			cellData.m_DestNum = (float)element.m_BuildingEvent1;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 70:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent2);
			cellData.m_DestNum = (float)element.m_BuildingEvent2;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 71:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent3);
			cellData.m_DestNum = (float)element.m_BuildingEvent3;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 72:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent4);
			cellData.m_DestNum = (float)element.m_BuildingEvent4;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 73:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent5);
			cellData.m_DestNum = (float)element.m_BuildingEvent5;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 74:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent6);
			cellData.m_DestNum = (float)element.m_BuildingEvent6;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 75:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent7);
			cellData.m_DestNum = (float)element.m_BuildingEvent7;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 76:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent8);
			cellData.m_DestNum = (float)element.m_BuildingEvent8;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 77:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent9);
			cellData.m_DestNum = (float)element.m_BuildingEvent9;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 78:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_BuildingEvent10);
			cellData.m_DestNum = (float)element.m_BuildingEvent10;
			cellData.m_Title = "建築回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 101:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// The resource value from the player data manager is cast to int and then to float, so
			// the int cast drops any fractional part before the comparison.
			cellData.m_CurrentNum = (float)((int)UserDataManager.Instance.GetPlayerDataManager().kome);
			cellData.m_DestNum = (float)element.m_ParamMeal;
			cellData.m_Title = "食糧値";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 102:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Same pattern as case 101, using zeni against m_ParamCommerce.
			cellData.m_CurrentNum = (float)((int)UserDataManager.Instance.GetPlayerDataManager().zeni);
			cellData.m_DestNum = (float)element.m_ParamCommerce;
			cellData.m_Title = "商業値";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 201:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Compares the card count reported by the card manager against m_CardNum.
			cellData.m_CurrentNum = (float)UserDataManager.Instance.GetCardManager().GetCardNum();
			cellData.m_DestNum = (float)element.m_CardNum;
			cellData.m_Title = "武将カード所持数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 202:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Title-only row. The required card level is written into the sentence, and no
			// progress number is shown.
			cellData.m_Title = "どれか一枚の武将カードのレベルを" + element.m_CardLv.ToString() + "まで上げる";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 203:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Compares the player's limitBreakCount against m_CardLimitBreakNum.
			cellData.m_CurrentNum = (float)UserDataManager.Instance.GetPlayerDataManager().limitBreakCount;
			cellData.m_DestNum = (float)element.m_CardLimitBreakNum;
			cellData.m_Title = "限界突破回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 204:
		{
			this.m_bJumpEnabled = false;
			// Adds one title-only row per required card. None of these rows is marked complete
			// here.
			for (int i = 0; i < element.m_CardList.Count; i++)
			{
				// Entries with m_CardItem of zero or below are empty slots and add no row.
				if (element.m_CardList[i].m_CardItem <= 0)
				{
					continue;
				}
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				// The card ID is built as item * 1000 + rarity. For example, item 12 with rarity 3
				// looks up ID 12003.
				CardParam.eID cardID = (CardParam.eID)(element.m_CardList[i].m_CardItem * 1000 + element.m_CardList[i].m_CardRarity);
				CardParam.Element cardElement = CardParam.Get(cardID);
				// The rarity label comes from CardUtil.RARITY_NAME, indexed by the rarity stored
				// on the card row, not on the mission entry, and is appended to the card name.
				cellData.m_Title = cardElement.m_Name + CardUtil.RARITY_NAME[cardElement.m_Rarity];
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
				this.m_CellDataList.Add(cellData);
			}
			break;
		}
		case 205:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Whatever ClanParam.Get returns for m_CardFamily is concatenated in front of the
			// fixed sentence text. The row carries no numbers.
			cellData.m_Title = ClanParam.Get(element.m_CardFamily) + "のカード6枚で部隊をつくる";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 301:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// A live friend count from the mission manager is compared with m_FriendNum, with the
			// jump flag on.
			cellData.m_CurrentNum = (float)missionManager.CountFriendNum();
			cellData.m_DestNum = (float)element.m_FriendNum;
			cellData.m_Title = "盟友数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 302:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Cases 302 and 303 read stored counters (e_FriendGood, e_FriendVisit) from this
			// mission's own MissionData record.
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_FriendGood);
			cellData.m_DestNum = (float)element.m_FriendGoodNum;
			cellData.m_Title = "いいねを送った回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 303:
		{
			this.m_bJumpEnabled = true;
			MissionData missionData = missionManager.SeachMissionData(missionID);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_FriendVisit);
			cellData.m_DestNum = (float)element.m_FriendVisitNum;
			cellData.m_Title = "遊びに行った回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 352:
		{
			this.m_bJumpEnabled = true;
			// Looks up the record stored under eInvalid instead of this mission's ID, so the
			// counter comes from that shared record. The title marks this value as a running
			// total.
			MissionData missionData = missionManager.SeachMissionData(MissionParam.eID.eInvalid);
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_CurrentNum = missionData.GetData(MissionParam.eColumn.e_FriendGood);
			cellData.m_DestNum = (float)element.m_FriendGoodNum;
			cellData.m_Title = "いいねを送った累計回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 401:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// A missing battleRecord counts as 0. With a positive target the row stays incomplete,
			// and with a target of 0 it is complete.
			cellData.m_CurrentNum = (GlobalData.GetInstance().battleRecord != null) ? ((float)GlobalData.GetInstance().battleRecord.count) : 0f;
			cellData.m_DestNum = (float)element.m_BattleJoin;
			cellData.m_Title = "出陣回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 402:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Same null guard as case 401, reading the win count against m_BattleWin.
			cellData.m_CurrentNum = (GlobalData.GetInstance().battleRecord != null) ? ((float)GlobalData.GetInstance().battleRecord.win) : 0f;
			cellData.m_DestNum = (float)element.m_BattleWin;
			cellData.m_Title = "勝利回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 403:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Cases 403 to 407 and 409 to 411 are title-only rows. Each writes its single-sortie
			// threshold into the sentence and tracks no progress here.
			cellData.m_Title = "一回の出陣で" + element.m_BattleDefeatOne.ToString() + "回部隊撃破する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 404:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣で槍部隊を" + element.m_BattleDefeatLancer.ToString() + "回撃破する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 405:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣で鉄砲部隊を" + element.m_BattleDefeatGanner.ToString() + "回撃破する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 406:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣で弓部隊を" + element.m_BattleDefeatArcher.ToString() + "回撃破する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 407:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣で騎馬部隊を" + element.m_BattleDefeatCavalry.ToString() + "回撃破する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 408:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Uses the same null guard as cases 401 and 402, reading the kill count against
			// m_BattleDefeatUnit.
			cellData.m_CurrentNum = (GlobalData.GetInstance().battleRecord != null) ? ((float)GlobalData.GetInstance().battleRecord.kill) : 0f;
			cellData.m_DestNum = (float)element.m_BattleDefeatUnit;
			cellData.m_Title = "部隊撃破数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 409:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣で櫓を" + element.m_BattleBuildTower.ToString() + "回建築する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 410:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣で櫓を" + element.m_BattleDestroyTower.ToString() + "回破壊する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 411:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			cellData.m_Title = "一回の出陣でスキルを" + element.m_BattleUseSkill.ToString() + "回発動する";
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNone;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 501:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// The areas counted are those AreaParam returns for m_LocationPrefID.
			System.Collections.Generic.List<AreaParam.eID> areaIDList = AreaParam.GetIDListByPrefID(element.m_LocationPrefID);
			cellData.m_CurrentNum = 0f;
			// Adds 1 for each listed area the location manager reports as visited. For example, 3
			// visited out of 4 listed gives 3/4, which is incomplete.
			foreach (AreaParam.eID areaID in areaIDList)
			{
				if (UserDataManager.Instance.GetLocationManager().IsGoneArea(areaID))
				{
					cellData.m_CurrentNum += 1f;
				}
			}
			// The target is the size of the area list itself. An empty list gives 0 >= 0, so the
			// row is complete with nothing visited.
			cellData.m_DestNum = (float)areaIDList.Count;
			cellData.m_Title = "登録エリア数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 502:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Takes the area IDs straight from the element instead of deriving them, casting each
			// int to AreaParam.eID before the visited check.
			System.Collections.Generic.List<int> locationAreaIDList = element.m_LocationAreaIDList;
			cellData.m_CurrentNum = 0f;
			foreach (int areaID in locationAreaIDList)
			{
				if (UserDataManager.Instance.GetLocationManager().IsGoneArea((AreaParam.eID)areaID))
				{
					cellData.m_CurrentNum += 1f;
				}
			}
			cellData.m_DestNum = (float)locationAreaIDList.Count;
			cellData.m_Title = "登録エリア数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 503:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Remainder = target - totalMovement / 1000. For example, a target of 10 with
			// totalMovement 7250 leaves 10 - 7.25 = 2.75.
			float remainDistance = (float)element.m_LocationTotalMove - GlobalData.GetInstance().playerGet.totalMovement / 1000f;
			// A positive remainder under 0.1 is raised to 0.1. A remainder of 0.04 is stored as
			// 0.1, so while the row is incomplete the stored value never lies between 0 and 0.1.
			if (remainDistance > 0f && remainDistance < 0.1f)
			{
				remainDistance = 0.1f;
			}
			cellData.m_Title = "残り距離";
			// Completion is checked on the remainder, so overshooting the target leaves a negative
			// m_CurrentNum that still counts as complete. For example, 10 - 10.5 gives -0.5.
			cellData.m_bComplete = (remainDistance <= 0f);
			cellData.m_CurrentNum = remainDistance;
			// Distance rows never set m_DestNum. The consumer must read m_CurrentNum as the amount
			// still to go.
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eDistance;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 504:
		{
			this.m_bJumpEnabled = false;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Same visited-area count as case 501, but the area list comes from
			// m_LocationDistrict.
			System.Collections.Generic.List<AreaParam.eID> areaIDList = AreaParam.GetIDListByDistrictID(element.m_LocationDistrict);
			cellData.m_CurrentNum = 0f;
			foreach (AreaParam.eID areaID in areaIDList)
			{
				if (UserDataManager.Instance.GetLocationManager().IsGoneArea(areaID))
				{
					cellData.m_CurrentNum += 1f;
				}
			}
			cellData.m_DestNum = (float)areaIDList.Count;
			cellData.m_Title = "登録エリア数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 505:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Reads the check-in counter from the record for m_MissionID, set at the top of the
			// constructor, and compares it with m_LocationCheckInCount.
			cellData.m_CurrentNum = (float)missionManager.SeachMissionData(this.m_MissionID).GetData(MissionParam.eColumn.e_LocatonCheckInCount);
			cellData.m_DestNum = (float)element.m_LocationCheckInCount;
			cellData.m_Title = "位置登録回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 553:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Same remainder, clamp and completion rules as case 503, but the distance moved comes
			// from this mission's record (e_LocationTotalMove) rather than the global playerGet
			// total.
			float remainDistance = (float)element.m_LocationTotalMove - (float)missionManager.SeachMissionData(this.m_MissionID).GetData(MissionParam.eColumn.e_LocationTotalMove) / 1000f;
			if (remainDistance > 0f && remainDistance < 0.1f)
			{
				remainDistance = 0.1f;
			}
			cellData.m_Title = "残り距離";
			cellData.m_bComplete = (remainDistance <= 0f);
			cellData.m_CurrentNum = remainDistance;
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eDistance;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 555:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// Uses the shared record under eInvalid, like case 352, so the check-in count is a
			// running total rather than one kept for this mission.
			cellData.m_CurrentNum = (float)missionManager.SeachMissionData(MissionParam.eID.eInvalid).GetData(MissionParam.eColumn.e_LocatonCheckInCount);
			cellData.m_DestNum = (float)element.m_LocationCheckInCount;
			cellData.m_Title = "累計位置登録回数";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		case 601:
		{
			this.m_bJumpEnabled = true;
			// Adds one 0/1 row per listed CPU battle, with the battle's name as the title.
			for (int i = 0; i < element.m_ClearCPUBattleIDList.Count; i++)
			{
				if (element.m_ClearCPUBattleIDList[i] <= 0)
				{
					continue;
				}
				cpu_battle_list.Element battleElement = cpu_battle_list.Get((cpu_battle_list.eID)element.m_ClearCPUBattleIDList[i]);
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				cellData.m_Title = battleElement.m_Name;
				// Battle IDs start at 1 while the clear flags start at index 0. ID 3 reads
				// cpuBattleClear[2], and the skip above keeps the index at 0 or more.
				cellData.m_CurrentNum = (float)((!UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear[element.m_ClearCPUBattleIDList[i] - 1]) ? 0 : 1);
				cellData.m_DestNum = 1f;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			break;
		}
		case 602:
		{
			// The stored CPU-battle record is fetched with the mission ID cast to int.
			StartedBattleMissionStructure cpuRecord = UserDataManager.Instance.GetBattleDataManager().GetCpuRecord((int)missionID);
			this.m_bJumpEnabled = false;
			// A record whose m_missionID is 0 counts as not started. The case then leaves with no
			// rows and the jump flag still false.
			if (cpuRecord.m_missionID == 0)
			{
				break;
			}
			int targetCount = 0;
			string subject = string.Empty;
			// Counts only positive entries in the target list, so empty slots do not count.
			for (int i = 0; i < element.m_ClearCPUBattleIDList.Count; i++)
			{
				if (element.m_ClearCPUBattleIDList[i] > 0)
				{
					targetCount++;
				}
			}
			// The jump flag is turned on only after a started record has been found.
			this.m_bJumpEnabled = true;
			// Zero counted targets selects the "all battles" subject message, and any positive
			// entry selects the targeted one. For example, [0, 5, 0] gives 1 and therefore the
			// targeted subject.
			if (targetCount == 0)
			{
				subject = GameMessage.Get(GameMessage.eID.DailyBattleMissionAllSubject);
			}
			else
			{
				subject = GameMessage.Get(GameMessage.eID.DailyBattleMissionTargetSubject);
			}
			// Each goal whose target is above 0 adds one row, and goals at 0 are left out. Rows
			// appear in the order join, win, units, archer, lancer, cavalry, gunner, skill.
			if (element.m_BattleJoin > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleJoin.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionJoinVerb, keywords);
				cellData.m_Title = subject + verb;
				// Each goal reads a fixed slot of m_count: 0 join, 1 win, 2 units, 3 archer, 4
				// lancer, 5 cavalry, 6 gunner and 9 skill. Slots 7 and 8 are not read here.
				cellData.m_CurrentNum = (float)cpuRecord.m_count[0];
				cellData.m_DestNum = (float)element.m_BattleJoin;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleWin > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleWin.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionWinVerb, keywords);
				cellData.m_Title = subject + verb;
				cellData.m_CurrentNum = (float)cpuRecord.m_count[1];
				cellData.m_DestNum = (float)element.m_BattleWin;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleDefeatUnit > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				// The kill rows share one verb template. STR1 carries the unit label and NUM1 the
				// target, and the result is appended to the chosen subject.
				keywords[GameMessage.eKeyword.STR1] = "敵部隊";
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleDefeatUnit.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionKillVerb, keywords);
				cellData.m_Title = subject + verb;
				cellData.m_CurrentNum = (float)cpuRecord.m_count[2];
				cellData.m_DestNum = (float)element.m_BattleDefeatUnit;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleDefeatArcher > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.STR1] = "弓部隊";
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleDefeatArcher.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionKillVerb, keywords);
				cellData.m_Title = subject + verb;
				cellData.m_CurrentNum = (float)cpuRecord.m_count[3];
				cellData.m_DestNum = (float)element.m_BattleDefeatArcher;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleDefeatLancer > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.STR1] = "槍部隊";
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleDefeatLancer.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionKillVerb, keywords);
				cellData.m_Title = subject + verb;
				cellData.m_CurrentNum = (float)cpuRecord.m_count[4];
				cellData.m_DestNum = (float)element.m_BattleDefeatLancer;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleDefeatCavalry > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.STR1] = "騎馬部隊";
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleDefeatCavalry.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionKillVerb, keywords);
				cellData.m_Title = subject + verb;
				cellData.m_CurrentNum = (float)cpuRecord.m_count[5];
				cellData.m_DestNum = (float)element.m_BattleDefeatCavalry;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleDefeatGanner > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.STR1] = "鉄砲部隊";
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleDefeatGanner.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionKillVerb, keywords);
				cellData.m_Title = subject + verb;
				cellData.m_CurrentNum = (float)cpuRecord.m_count[6];
				cellData.m_DestNum = (float)element.m_BattleDefeatGanner;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			if (element.m_BattleUseSkill > 0)
			{
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				System.Collections.Generic.Dictionary<GameMessage.eKeyword, string> keywords = new System.Collections.Generic.Dictionary<GameMessage.eKeyword, string>();
				keywords[GameMessage.eKeyword.NUM1] = element.m_BattleUseSkill.ToString();
				string verb = GameMessage.Get(GameMessage.eID.DailyBattleMissionUseSkillVerb, keywords);
				cellData.m_Title = subject + verb;
				// Skill use is read from slot 9 of m_count.
				cellData.m_CurrentNum = (float)cpuRecord.m_count[9];
				cellData.m_DestNum = (float)element.m_BattleUseSkill;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			break;
		}
		case 701:
		{
			// While search is closed the case leaves before the jump flag is set, so the flag
			// stays false and no rows are added.
			if (!GlobalData.GetInstance().IsSearchOpen())
			{
				break;
			}
			this.m_bJumpEnabled = true;
			for (int i = 0; i < element.m_ClearSearchIDList.Count; i++)
			{
				// Entries are cast to int for the check, and values of zero or below are empty
				// slots that add no row.
				if ((int)element.m_ClearSearchIDList[i] <= 0)
				{
					continue;
				}
				SearchParam.Element searchElement = SearchParam.Get(element.m_ClearSearchIDList[i]);
				QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
				cellData.m_Title = searchElement.m_Name;
				// Each row is 1 if the search manager reports that search as cleared and 0
				// otherwise, against a target of 1.
				cellData.m_CurrentNum = (float)((!UserDataManager.Instance.GetSearchManager().IsClearSearch(element.m_ClearSearchIDList[i])) ? 0 : 1);
				cellData.m_DestNum = 1f;
				cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
				cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
				this.m_CellDataList.Add(cellData);
			}
			break;
		}
		case 801:
		{
			this.m_bJumpEnabled = true;
			QuestTopDispData.CellData cellData = new QuestTopDispData.CellData();
			// A single 0/1 row from SystemDataManager's IsEnableRalbenorID check. It is complete
			// once that check returns true.
			cellData.m_CurrentNum = (float)((!SystemDataManager.Instance.IsEnableRalbenorID()) ? 0 : 1);
			cellData.m_DestNum = 1f;
			cellData.m_Title = "ソラモ連携が行われているか";
			cellData.m_bComplete = (cellData.m_CurrentNum >= cellData.m_DestNum);
			cellData.m_NumDispState = QuestTopDispData.eNumDispState.eNormal;
			this.m_CellDataList.Add(cellData);
			break;
		}
		}
	}
}
