using UnityEngine;

/// <summary>
/// One row of the squad members list (PlayerTableListController, battle info window): the unit's
/// icon, its player's name and level, and its troops. Pressing the row goes to the list
/// (OnClickButton), which opens the balloon for the unit.
/// </summary>
public class SquadMembersListCellController : MonoBehaviour
{
	public enum eDispState
	{
		eNormal,
	}

	public UnitIcon		m_unitIcon;
	public UILabel		m_labelName;
	public UILabel		m_labelUserLv;
	public UILabel		m_labelHP;

	private eDispState	m_DispState = eDispState.eNormal;
	private UIAtlas[]	m_atlasArray;

	public void SetDispState( eDispState state )
	{
		m_DispState = state;
	}

	public void UpdateData( BattleUnit unit )
	{
		m_labelName.text = unit.userName;
		m_labelUserLv.text = unit.userLv.ToString();
		m_labelHP.text = ( unit.isDead ? 0 : unit.HP ) + "/" + unit.maxHP;

		m_unitIcon.SetAtlasArray( m_atlasArray );
		m_unitIcon.Set( (CardParam.eID)unit.unitID, unit.unitLv, !unit.isAllied, unit.membersBreakCnt[ 0 ] );
	}

	// ユニットアイコンアトラスセッター.
	public void SetAtlasArray( UIAtlas[] atlas )
	{
		m_atlasArray = atlas;
	}
}
