/*
 * Fills the icon shown while a card is dragged. The icon is set up with the card, and one label
 * shows the value the list is currently sorted by. Stat sorts get a Japanese caption prefix. Job
 * and rarity are looked up in CardUtil name tables through the CardParam entry for the card ID,
 * and unknown sort keys fall back to the card name.
 */
using System;

using UnityEngine;

public class CastleDragIconController : MonoBehaviour
{
	public UnitEditIconListButtonController m_Icon	= null;
	public UILabel	m_Label	= null;
	public void UpdateData(CardData data,UnitEditListController.eSortState sortState)
	{
		m_Icon.Setup();
	    m_Icon.UpdateData(data);
		CardParam.Element param = CardParam.Get (data.cardID);
		switch(sortState)
		{
		case UnitEditListController.eSortState.eAttack:
			m_Label.text = "武力:" + data.attack;
			break;
		case UnitEditListController.eSortState.eCost:
			m_Label.text = "コスト:" + data.cost;
			break;
		case UnitEditListController.eSortState.eDefence:
			m_Label.text = "防御力:" + data.defence;
			break;
		case UnitEditListController.eSortState.eGet:
			// getDate is used as DateTime ticks and printed as year/month/day.
			DateTime getDateTime = new DateTime(data.getDate);
			m_Label.text = getDateTime.ToString("yyyy/MM/dd");
			break;
		case UnitEditListController.eSortState.eInteligence:
			m_Label.text = "知力:" + data.inteligence;
			break;
		case UnitEditListController.eSortState.eJob:
			// The job enum is cast to int and used as an index, so JOB_NAME needs an entry for
			// every job value.
			m_Label.text = "兵科:" + CardUtil.JOB_NAME[(int)param.m_JobType];
			break;
		case UnitEditListController.eSortState.eLevel:
			m_Label.text = "Lv." + data.lv;
			break;
		case UnitEditListController.eSortState.eName:
			m_Label.text = param.m_Name;
			break;
		case UnitEditListController.eSortState.eRarity:
			// m_Rarity is used directly as an index into RARITY_NAME.
			m_Label.text = "レア度:" + CardUtil.RARITY_NAME[param.m_Rarity];
			break;
		case UnitEditListController.eSortState.eSoldier:
			m_Label.text = "兵力:" + data.soldier;
			break;
		default:
			m_Label.text = param.m_Name;
			break;
		}
	}
}
