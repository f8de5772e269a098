/*
 * Holds the sort order picked in the sort window until the caller reads it through GetAnswor. The
 * answer is reset to Invalid before the window opens and again in BeforeClose, so a read after
 * BeforeClose returns Invalid. OnClickButton maps the clicked object's name to a sort state. The
 * blocker collider is enabled before opening and disabled only in JustClose.
 */
using UnityEngine;

/// <summary>
/// 一覧ソート順選択ウィンドウ.
/// </summary>
public class PlayerListSortSelectController : CommonWindowController
{
	private PlayerListController.eSortState m_Answor						= PlayerListController.eSortState.Invalid;


	public Collider m_Blocker;


	public PlayerListController.eSortState GetAnswor()
	{
		return m_Answor;
	}


	protected override void BeforeOpen()
	{
		m_Answor = PlayerListController.eSortState.Invalid;
		m_Blocker.enabled = true;
	}


	protected override void BeforeClose()
	{
		m_Answor = PlayerListController.eSortState.Invalid;
	}


	protected override void JustClose()
	{
		m_Blocker.enabled = false;
	}

	
	private void OnClickButton( GameObject go )
	{
		switch( go.name )
		{
			case "ButtonAttack":
				m_Answor = PlayerListController.eSortState.Attack;
				break;
			case "ButtonCost":
				m_Answor = PlayerListController.eSortState.Cost;
				break;
			case "ButtonDefence":
				m_Answor = PlayerListController.eSortState.Defence;
				break;
			case "ButtonFamily":
				m_Answor = PlayerListController.eSortState.Family;
				break;
			case "ButtonInteligence":
				m_Answor = PlayerListController.eSortState.Intelligence;
				break;
			case "ButtonJob":
				m_Answor = PlayerListController.eSortState.Job;
				break;
			case "ButtonLevel":
				m_Answor = PlayerListController.eSortState.Level;
				break;
			case "ButtonRarity":
				m_Answor = PlayerListController.eSortState.Rarity;
				break;
			case "ButtonSoldier":
				m_Answor = PlayerListController.eSortState.Soldier;
				break;
            case "ButtonName":
                m_Answor = PlayerListController.eSortState.Name;
			    break;
            // Unknown names leave the current answer unchanged.
            default:
				break;
		}
	}
}
