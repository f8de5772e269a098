/*
 * Fills the battle detail panel from one battle regulation record, or shows an empty placeholder
 * when the record is null. UpdateData builds two text blocks, one for conditions and one for the
 * description, and lays out the reward rows with vertical offsets. It picks which entry buttons
 * show from the battle type and the player's corps in GlobalData, and enables them by comparing
 * the record's dates with LocalClock. Battle types 3 to 9 follow a separate path throughout: they
 * list unit counts instead of scale, have no time line, and use a single entry button. The scroll
 * panel is reset after every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleTableInfoController : MonoBehaviour {

	private readonly Vector4 CLIPPING_RANGE = new Vector4(0, 0, 350, 304);

	private const float FIRSTLINE_POS_Y = 147.0f;
	private const float  LINE_WIDTH = 35.0f;
	
	public UIDraggablePanel m_InfoObject;
	public UILabel m_LabelTitle;
	public UILabel m_LabelTitleShadow;
	
	public UILabel m_LabelScale;
	public UILabel m_LabelScaleTitle;
	public UILabel m_LabelTime;
	public UILabel m_LabelCondition;
	public UILabel m_LabelUnitNum;
	
	public GameObject m_RewardNumObject;
	public UILabel m_LabelZeniNum;
	public UILabel m_LabelKomeNum;
	public UILabel m_LabelItem;
	public UILabel m_LabelEmpty;	

	public GameObject m_EntryButtons;
	public UIButton m_ButtonEntry;
	public UIButton m_ButtonEast;
	public UILabel m_LabelEastNum;
	public UIButton m_ButtonWest;
	public UILabel m_LabelWestNum;
	
	//行に応じた表の配置用
	public GameObject m_ScaleObject;
	public GameObject m_TimeObject;
	public GameObject m_ConditionObject;
	public GameObject m_UnitNumObject;
	public GameObject m_RewardObject;
	public GameObject m_ExplanationObject;

	public UILabel m_LabelExplanation;

	public GameObject m_ControlButtons;
	public GameObject m_StartedButtons;
	public GameObject m_WatchingButtons;
	public UIButton m_ButtonWatching;

	public UILabel[] m_LabelMainDetail;
	public UILabel[] m_LabelRewards;
	public GameObject[] m_RewardItems;

	public GameObject m_ScrollBar;
	
	/// <summary>
	/// データのセット
	/// </summary>
	/// <param name="data">The data.</param>
	public void UpdateData(RDHTypes.BattleRegulation data,List<string> SPBushoName) {
		PrefParam.Element pref;
		
		// A null record hides the detail body and shows the empty label, leaving only a disabled
		// entry button.
		if( data == null )
		{
			m_LabelTitle.text = "------";
			m_LabelTitleShadow.text = "------";
			m_InfoObject.gameObject.SetActive(false);		
			
			m_LabelEmpty.gameObject.SetActive(true);
			
			m_StartedButtons.SetActive(false);
			m_WatchingButtons.SetActive(false);
			m_ControlButtons.SetActive(false);
			
			m_ButtonEntry.gameObject.SetActive(true);
			m_ButtonEast.gameObject.SetActive(false);
			m_ButtonWest.gameObject.SetActive(false);
			m_ButtonEntry.isEnabled = false;
			
			m_LabelScaleTitle.gameObject.SetActive(true);
			m_ScrollBar.SetActive(false);
		}
		else
		{
			pref = PrefParam.Get((PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref);
			if( pref == null || UserDataManager.Instance.GetPlayerDataManager().pref == -1 )
			{
				pref = PrefParam.Get(PrefParam.eID.ePref_Tokyo);
			}		
				
			// Types 3 to 9 drop the schedule lines, so every lower element moves up by 44 units.
			int paddingY = 0;
			if( data.type >= 3 && data.type < 10)
			{
				paddingY = 44;
			}
		
			string listText = string.Empty;

			listText += "■勝利条件　";
			// Rule 2 gives one win-condition text, and any other value gives the other.
			if( data.rule == 2 )
			{
				listText += "敵陣制圧";
			}
			else
			{
				listText +="敵軍全滅";
			}
			listText += "\n";

			if( data.type >= 3 && data.type < 10)
			{
				listText += "■味方部隊";
				
				// The friendly count is the maximum for the player's own side. The enemy count
				// below uses the other side's current entries.
				if( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
				{
					listText += "　" + data.east_unit_max.ToString() + "部隊";
				}
				else
				{
					listText += "　" + data.west_unit_max.ToString() + "部隊";
				}
			}
			else
			{
				// A zero minimum with a maximum of 0, 999 or 9999 counts as no level limit. For
				// type 10, a cost cap is then shown only for costs 1 to 998.
				if( data.lv_min == 0 && (data.lv_max == 0 || data.lv_max == 999 || data.lv_max == 9999))
				{
					if( data.type == 10 )
					{
						
							if( data.cost > 0 && data.cost < 999 )
							{
								listText += "■参加条件　部隊コスト上限 " + data.cost;
							}
							else
							{
								listText += "■参加条件　なし";
							}						
					}
					else
					{
						listText += "■参加条件　なし";
					}
				}
				else if( data.lv_min == data.lv_max )
				{
					listText += "■参加条件　城主レベル" + data.lv_min;
					
					if( data.type == 10 )
					{
						if( data.cost > 0 && data.cost < 999 )
						{
							listText += "\n　　　　　　部隊コスト上限 " + data.cost;
						}						
					}
				}
				else
				{
					if( data.lv_min == 0 )
					{
						// A zero minimum is shown as level 1, so lv_min 0 with lv_max 30 reads as
						// a 1~30 range.
						listText += "■参加条件　城主レベル1~" + data.lv_max;
					}
					else 
					{
						listText += "■参加条件　城主レベル" + data.lv_min + "~" + data.lv_max;
					}
				
					if( data.type == 10 )
					{
						if( data.cost > 0 && data.cost < 999 )
						{
							listText += "\n　　　　　　部隊コスト上限 " + data.cost;
						}
					}					
				}
			}

			listText += "\n";
			
			if( data.type >= 3 && data.type < 10)
			{
				listText += "■敵部隊数";
				if( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
				{
					listText += "　" + data.west_entries.ToString() + "部隊";
				}
				else
				{
					listText += "　" + data.east_entries.ToString() + "部隊";
				}
			}
			else
			{
				listText += "■合戦規模　西軍" + data.west_entries_max + " vs 東軍" + data.east_entries_max;	
				listText += "\n";	
			}
			
			if( data.type < 3 || data.type >= 10)
			{
				listText += "■合戦時間　" + data.battle_start_date.Hour + ":";
				
				// Minutes are zero-padded by hand, so a start at 9:05 shows as "9:05" rather than
				// "9:5".
				if( data.battle_start_date.Minute < 10 )
				{
					listText += "0" + data.battle_start_date.Minute;
				}
				else
				{
					listText += data.battle_start_date.Minute.ToString();
				}
				
				listText += " ~ \n";
				// Integer division: a turn_time of 150 shows as 2.
				listText += "　　　　　　1ターン" + data.turn_time / 60 + "分\n";
			}
			
			m_LabelMainDetail[0].text = listText;
			
			// Row 0 shows zeni and row 1 kome. Row 2 shows a card with its rarity name, and is
			// used only when card_id is at least 1000.
			for( int i = 0; i < 3; ++i )
			{
				bool enableFlg = false;
				string text = string.Empty;
				///<報酬設定
				if( i == 0 || i == 1 || (i == 2 && data.card_id >= 1000 ))
				{
					enableFlg = true;
					switch(i)
					{
					case 0:
						text = data.zeni.ToString();
						break;		
					case 1:
						text = data.kome.ToString();
						break;			
					case 2:
						CardParam.Element cardParam = CardParam.Get((CardParam.eID)data.card_id);
						if( cardParam != null)
						{						
							text = cardParam.m_Name + " " + CardUtil.RARITY_NAME[cardParam.m_Rarity];
							if( data.type < 3 || data.type >= 10)
							{							
								text += "\n(最も活躍した城主のみ)";
							}
						}
		
						break;		
					}						
				}
				// Only the card row's object is toggled. Rows 0 and 1 always stay visible.
				if( i == 2 )
				{
					m_RewardItems[3].gameObject.SetActive(enableFlg);
				}
				///<報酬表示
				if( enableFlg )
				{
					m_LabelRewards[i].text = text;
				}
			}		
			
			// Each row's y position is a fixed offset plus paddingY. For a type 5 battle, the four
			// rows land at 32, -6, -6 and -44.
			m_RewardItems[0].transform.localPosition = new Vector3(m_RewardItems[0].transform.localPosition.x,
													   				-12 + paddingY, 
													   				m_RewardItems[0].transform.localPosition.z);
			m_RewardItems[1].transform.localPosition = new Vector3(m_RewardItems[1].transform.localPosition.x,
													  				-50 + paddingY, 
													   				m_RewardItems[1].transform.localPosition.z);
			
			m_RewardItems[2].transform.localPosition = new Vector3(m_RewardItems[2].transform.localPosition.x,
													   				-50 + paddingY, 
													   				m_RewardItems[2].transform.localPosition.z);
			
			m_RewardItems[3].transform.localPosition = new Vector3(m_RewardItems[3].transform.localPosition.x,
													   				-88 + paddingY, 
													   				m_RewardItems[3].transform.localPosition.z);
			
			listText = "■合戦説明\n";
			listText += "　" + data.description;
			
			// Types 3 to 9 append the special generals, one per line. When the list is null or
			// empty, the "none" text is added instead.
			if( data.type >= 3 && data.type < 10)
			{
				listText += "\n\n■特攻武将\n　";
				
				if( SPBushoName != null && SPBushoName.Count > 0)
				{
					foreach(string item in SPBushoName)
					{
						listText += item + "\n　";
					}
				}
				else
				{
					listText += "なし";
				}
			}
		
			m_LabelMainDetail[1].text = listText;
			
			// When the card row is hidden, the description moves up another 44 units. For a type 5
			// battle without a card, it lands at y = -144 + 88 = -56.
			if (!m_RewardItems[3].activeSelf) paddingY = paddingY + 44;
			m_LabelMainDetail[1].transform.localPosition = new UnityEngine.Vector3(-170, -144 + paddingY, 0);
			
			m_InfoObject.gameObject.SetActive(true);		
			
			m_LabelEmpty.gameObject.SetActive(false);
		
			m_LabelTitle.text = data.name;
			m_LabelTitleShadow.text = data.name;
			m_ScrollBar.SetActive(true);
			
			if( data.type >= 3 && data.type < 10)
			{
				m_ButtonEntry.gameObject.SetActive(true);
				m_ButtonEast.gameObject.SetActive(false);					
				m_ButtonWest.gameObject.SetActive(false);			
			}
			else
			{
				
				// Other types show only the side button for the player's corps, labelled with
				// current and maximum entries such as "12 / 20".
				if( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
				{
					m_ButtonEntry.gameObject.SetActive(false);
					m_ButtonEast.gameObject.SetActive(true);					
					m_ButtonWest.gameObject.SetActive(false);
					
					m_LabelEastNum.text = data.east_entries + " / " + data.east_entries_max;
				}
				else
				{
					m_ButtonEntry.gameObject.SetActive(false);
					m_ButtonEast.gameObject.SetActive(false);
					m_ButtonWest.gameObject.SetActive(true);
					
					m_LabelWestNum.text = data.west_entries + " / " + data.west_entries_max;	
				}				
				
			}	
			
			// The player is entered in this very battle. Control buttons show until end_date
			// passes, and then the started buttons take over.
			if(BattleEntryInfo.isEntry && BattleEntryInfo.battleFieldId == data.id)
			{
				
				m_WatchingButtons.SetActive(false);
				m_EntryButtons.SetActive(false);
				
				if( data.end_date > LocalClock.GetNowTime() )
				{
					m_ControlButtons.SetActive(true);
					m_StartedButtons.SetActive(false);
				}
				else
				{
					m_ControlButtons.SetActive(false);
					m_StartedButtons.SetActive(true);
				}
			}
			else
			{
				// The player is not entered here. Before the battle starts, entry buttons show and
				// stay enabled only while end_date is still ahead.
				m_ControlButtons.SetActive(false);
				m_StartedButtons.SetActive(false);
				///<開戦前：エントリー
				if( data.battle_start_date > LocalClock.GetNowTime() )
				{
					m_WatchingButtons.SetActive(false);
					m_EntryButtons.SetActive(true);
					if( data.end_date > LocalClock.GetNowTime() )
					{
						m_ButtonEntry.isEnabled = true;
						m_ButtonEast.isEnabled = true;
						m_ButtonWest.isEnabled = true;
					}
					else
					{
						m_ButtonEntry.isEnabled = false;
						m_ButtonEast.isEnabled = false;
						m_ButtonWest.isEnabled = false;
					}
				}
				else if( data.type >= 3 && data.type < 10)
				{
					// Types 3 to 9 keep entry open even after the start time.
					m_WatchingButtons.SetActive(false);
					m_EntryButtons.SetActive(true);
					m_ButtonEntry.isEnabled = true;
					m_ButtonEast.isEnabled = true;
					m_ButtonWest.isEnabled = true;
				}
				else
				{
					// For other started battles only watching is offered, and it is disabled while
					// the player is entered in any battle.
					m_WatchingButtons.SetActive(true);
					m_EntryButtons.SetActive(false);
				
					if(BattleEntryInfo.isEntry)
					{
						m_ButtonWatching.isEnabled = false;
						m_ButtonWatching.UpdateColor(false);
					}
					else if( data.battle_start_date > LocalClock.GetNowTime() )
					{
						m_ButtonWatching.isEnabled = false;
						m_ButtonWatching.UpdateColor(false);
					}
					else
					{
						m_ButtonWatching.isEnabled = true;
						m_ButtonWatching.UpdateColor(true);
					}
				
				}
			}	
			
		}			
		
		// Runs for both null and filled records, so the scroll view returns to its start position
		// for the new content.
		m_InfoObject.ResetPosition();
	}
}
