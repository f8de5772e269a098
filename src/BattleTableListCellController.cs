/*
 * Drives one row of the battle list. UpdateData writes the title and a status text and colour
 * computed from the record's dates, the player's level and corps. It also sets the level and cost
 * conditions and the special-general marker. SetSelected swaps the background and title colour,
 * and animates the marker when the row holds any special generals. SetSortie shows an east or west
 * badge, and Setup resets the row to unselected with no badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleTableListCellController : MonoBehaviour 
{

	private readonly string SPRITENAME_DESELECTED = "UI_main_window_menu_16";
	private readonly string SPRITENAME_SELECTED = "UI_main_window_menu_17";

	private readonly string SPRITENAME_EXTERMINATION = "UI_main_battle_ver_00";
	private readonly string SPRITENAME_POSITION = "UI_main_battle_ver_01";

	private readonly string SPRITENAME_EAST = "UI_main_button_battle_00";
	private readonly string SPRITENAME_WEST = "UI_main_button_battle_01";

	private readonly Color TITLETEXT_COLOR_SELECTED = new Color( 0x3e / 255f, 0x34 / 255f, 0x24 / 255f, 1);
	private readonly Color TITLETEXT_COLOR_DESELECTED = Color.white;

	public enum eSortieState {
		eNone = 0,
		eEast,
		eWest,
	}

	public UISprite m_SpriteBG;
	public UILabel m_LabelTitle;

	public UISprite m_SpriteBattleType;
	public UISprite m_SpriteTeam;
	public UISprite m_SpriteSP;
	public UISprite m_SpriteNotSP;

	public UISprite m_SpriteCostBG;

	public UILabel m_LabelCondition;
	public UILabel m_LabelState;
	public UILabel[] m_LabelCost;

	private bool m_bSelected;
	private eSortieState m_SortieState;
	private List<int> m_SPBushoList;

	/// <summary>
	/// Filled by UpdateData and null until UpdateData has run.
	/// </summary>
	public List<int> GetSPBushoList {
		get { return m_SPBushoList; }
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup() {
		m_bSelected = false;
		m_SpriteBG.spriteName = SPRITENAME_DESELECTED;
		m_LabelTitle.color = TITLETEXT_COLOR_DESELECTED;
		m_SortieState = eSortieState.eNone;
		m_SpriteTeam.gameObject.SetActive(false);
	}

	/// <summary>
	/// リストのデータのセット
	/// </summary>
	/// <param name="data">セットデータ.</param>
	public void UpdateData(RDHTypes.BattleRegulation data, int level, bool clearflg = false) {
		PrefParam.Element prefElement =
			PrefParam.Get( (PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref );
		if( prefElement == null || UserDataManager.Instance.GetPlayerDataManager().pref == -1 ) {
			prefElement = PrefParam.Get(PrefParam.eID.ePref_Tokyo);
		}

		System.DateTime nowTime = LocalClock.GetNowTime();
		m_LabelTitle.text = data.name;
		// An end date past year 3000 means the battle has no entry deadline. Types 3 to 9 then
		// show solved or join according to clearflg, other types show no status, and the condition
		// text is left blank.
		if ( data.end_date.Year > 3000 ) {
			if( 3 <= data.type && data.type < 10 ) {
			if( clearflg == true )
			{
				m_LabelState.text = "解決済み";
				m_LabelState.color = Color.yellow;
			}
			else
			{
				m_LabelState.text = "参戦する";
				m_LabelState.color = Color.green;
			}
			} else {
				m_LabelState.text = string.Empty;
			}
		} else if( nowTime < data.end_date ) {
			// While entry is open, a full side for the player's corps takes priority over the
			// level check. The level check passes when both limits are 0 or the level lies within
			// the inclusive range.
			bool fullFlg = false;
			if( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East ) {
				if(data.east_entries >= data.east_entries_max) {
					fullFlg = true;
				}
			} else {
				if(data.west_entries >= data.west_entries_max) {
					fullFlg = true;
				}
			}

			bool levelFlg = false;
			if((data.lv_min == 0 && data.lv_max == 0) || 
				(level >= data.lv_min && level <= data.lv_max)) {
				levelFlg = true;
			}

			if(fullFlg) {
				m_LabelState.text = "受付終了";
				m_LabelState.color = Color.yellow;
			} else if(levelFlg) {
				string stateText = "受付終了まで ";
				System.TimeSpan timeSpan = data.end_date - nowTime;
				// Only the largest non-zero unit is shown: 1 day 5 hours gives "1日", and 3 hours
				// 40 minutes gives "3時間".
				if( timeSpan.Days > 0 ) {
					stateText += timeSpan.Days.ToString() + "日";
					m_LabelState.color = Color.green;
				} else if( timeSpan.Hours > 0 ) {
					stateText += timeSpan.Hours.ToString() + "時間";
					m_LabelState.color = Color.green;
				} else if( timeSpan.Minutes > 0 ) {
					stateText += timeSpan.Minutes.ToString() + "分";
					// At 5 minutes or less the text turns red. Under one minute, the countdown is
					// replaced by the closing-soon text.
					m_LabelState.color = (timeSpan.Minutes > 5) ? Color.green : Color.red;
				} else {
					stateText = "間もなく受付終了";
					m_LabelState.color = Color.red;
				}
				m_LabelState.text = stateText;
			} else {
				m_LabelState.text = "レベルが足りません";
				m_LabelState.color = Color.yellow;
			}
		} else if( nowTime < data.battle_start_date ) {
			// After end_date the status follows the timeline: closed until the battle starts, in
			// battle until it ends, then ended.
			m_LabelState.text = "受付終了";
			m_LabelState.color = Color.yellow;
		} else if( nowTime < data.battle_end_date ) {
			m_LabelState.text = "只今 合戦中";
			m_LabelState.color = Color.yellow;
		} else {
			m_LabelState.text = "合戦終了";
			m_LabelState.color = Color.cyan;
		}

		///<城主レベル条件が０以上は入れる
		if( data.end_date.Year > 3000 ) {
			m_LabelCondition.text = string.Empty;
		} else {
			// lv_min 10 with lv_max 0 reads as level 10 or above, and both at 0 gives no condition
			// text.
			if(data.lv_min > 0) {
				if(data.lv_max > 0) {
					m_LabelCondition.text = "城主レベル" + data.lv_min + "以上" + data.lv_max + "以下";
				} else {
					m_LabelCondition.text = "城主レベル" + data.lv_min + "以上";
				}
			} else if(data.lv_max > 0) {
				m_LabelCondition.text = "城主レベル" + data.lv_max + "以下";
			} else {
				m_LabelCondition.text = string.Empty;
			}
		}

		// Only costs from 1 to 998 count as a cap. A cost of 0, or 999 and above, hides the cost
		// badge.
		if(data.cost > 0 && data.cost < 999 ) {
			m_SpriteCostBG.gameObject.SetActive(true);
			m_LabelCost[0].gameObject.SetActive(true);
			m_LabelCost[1].gameObject.SetActive(true);
			m_LabelCost[0].text = data.cost.ToString();
			m_LabelCost[1].text = data.cost.ToString();
		} else {
			m_SpriteCostBG.gameObject.SetActive(false);
			m_LabelCost[0].gameObject.SetActive(false);
			m_LabelCost[1].gameObject.SetActive(false);
		}

		// Rule 1 picks the extermination sprite, and any other rule picks the position sprite.
		m_SpriteBattleType.spriteName = (data.rule == 1) ? SPRITENAME_EXTERMINATION : SPRITENAME_POSITION;

		// 特攻武将の対象が選択ステージに一人でも出ていれば表示する
		m_SPBushoList = new List<int>();
		// Elements that are null or have a busho ID of 0 or less are skipped, so an empty list
		// hides the marker.
		cpu_special_busho.Element[] elements = cpu_special_busho.Get(data.battle_id);
	   foreach(cpu_special_busho.Element element in elements) {
		   if(element != null && element.m_bushoID > 0) {
			   m_SPBushoList.Add(element.m_bushoID);
		   }
	   }
		// The marker starts grey and still. SetSelected starts its animation only on a selected
		// row that has special generals.
		m_SpriteSP.GetComponent<TweenScale>().enabled = false;
		m_SpriteSP.GetComponent<TweenScale>().Reset();
		m_SpriteSP.color = Color.gray;
		m_SpriteNotSP.GetComponent<TweenAlpha>().enabled = false;
		m_SpriteNotSP.GetComponent<TweenAlpha>().Reset();
		m_SpriteNotSP.color = Color.yellow;
		m_SpriteNotSP.gameObject.SetActive(false);
		if( m_SPBushoList.Count > 0 ) {
			m_SpriteSP.gameObject.SetActive(true);
		} else {
			m_SpriteSP.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// リストに表示するかどうかを設定
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public void SetDisp(bool flg){
		// SetActive is called only when the state actually changes.
		if( gameObject.activeSelf != flg ){
			gameObject.SetActive( flg );
		}
	}

	/// <summary>
	/// セルの選択状態の設定
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public void SetSelected(bool flg) {
		// Repeated calls with the same value return early, so tweens are not restarted.
		// SetSelected(true) needs UpdateData to have built the list first.
		if( m_bSelected == flg ) { return; }
		m_bSelected = flg;

		///<選択時と非選択時
		m_SpriteBG.spriteName = flg ? SPRITENAME_SELECTED : SPRITENAME_DESELECTED;
		m_LabelTitle.color = flg ? TITLETEXT_COLOR_SELECTED : TITLETEXT_COLOR_DESELECTED;
		if( flg ) {
			if( m_SPBushoList.Count > 0 ) {
				m_SpriteSP.color = Color.white;
				m_SpriteSP.GetComponent<TweenScale>().enabled = true;
			}
		} else {
			m_SpriteSP.GetComponent<TweenScale>().enabled = false;
			m_SpriteSP.GetComponent<TweenScale>().Reset();
			m_SpriteSP.color = Color.gray;
		}
	}

	/// <summary>
	/// 部隊アイコンの配置設定
	/// </summary>
	/// <param name="state">状態</param>
	public void SetSortie(eSortieState state) {
		switch(state) {
		case eSortieState.eNone:
			m_SpriteTeam.gameObject.SetActive(false);
			break;
		case eSortieState.eEast:
			m_SpriteTeam.gameObject.SetActive(true);
			m_SpriteTeam.spriteName = SPRITENAME_EAST;
			break;
		case eSortieState.eWest:
			m_SpriteTeam.gameObject.SetActive(true);
			m_SpriteTeam.spriteName = SPRITENAME_WEST;
			break;
		}
	}
}
