/*
 * Fills one row of a ranking list with a unit's icon, name, castle-lord level, side sprite, points
 * and rank. One overload fills the row with sample values built from an index, and the other uses
 * a BattleUnit with its score and rank. A display state is stored and returned as is.
 */
using UnityEngine;

public class ResultRankListCellController : MonoBehaviour
{
    public enum eDispState
    {
        eNormal,
        eApplication,
        eProposed
    }


    /// <summary>
    /// Stored by SetDispState and returned by GetDispState; nothing else in this class reads it.
    /// </summary>
    private eDispState m_DispState;

    public UnitEditIconListButtonController m_Icon;
    public UILabel m_LabelLevel;
    public UILabel m_LabelName; 
    public UISprite m_SpriteRank;
    public UISprite m_SpriteCorps;
    public UILabel m_LabelPoint;
    public UILabel m_LabelRank;

    private Vector3 m_LabelRankBasePos;
    private bool m_LabelRankBaseSet;

	/// <summary>
	/// Builds sample contents from the index: every row gets the same commander card, and the rank
	/// sprite is hidden.
	/// </summary>
	public void UpdateData( int index )
	{
        CardData data = new CardData();
        data.Make(CardParam.eID.eCommander_00027_001,false);
		m_Icon.UpdateData(data);
        m_LabelLevel.text = "城主レベル  " + index;
		m_LabelName.text  = "城主A_" + index;
        m_SpriteRank.gameObject.SetActive(false);
        // Index 3 gives rank "6位", the odd-index army sprite and points 100 - 30 = 70.
        m_LabelRank.text = index * 2 + "位";
        if (index % 2 == 0)
        {
            m_SpriteCorps.spriteName = "UI_battle_army_00";
        }
        else
        {
            m_SpriteCorps.spriteName = "UI_battle_army_01";
        }
        m_LabelPoint.text = "" + (100 - index * 10);

	}

    public void UpdateData(BattleUnit unit , int score , int rank)
    {
        CardData data = new CardData(unit);
        m_Icon.UpdateData(data);

        m_LabelName.text = unit.user_name;
        // The local player's own row is shown with a yellow name and every other row with a white
        // one.
        if (unit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID)
        {
            m_LabelName.color = Color.yellow;   
        }
        else
        {
            m_LabelName.color = Color.white;
        }
        m_LabelLevel.text = "城主レベル " + unit.userLv;
        // The score is shown multiplied by 10: a score of 7 reads "70".
        m_LabelPoint.text = ((score) * 10).ToString();
        m_SpriteCorps.gameObject.SetActive(true);
        if (unit.corps == BattleUtil.eCorps.East)      
        {
            m_SpriteCorps.spriteName = "UI_battle_army_00";
        }
        else   
        {
            m_SpriteCorps.spriteName = "UI_battle_army_01";
        }

        m_SpriteRank.gameObject.SetActive(false);
        m_LabelRank.gameObject.SetActive(true);

        m_LabelRank.text = rank + "位";
        // The label sits 4 units below its original position, measured from the stored base so reuse does not add up.
        if (!m_LabelRankBaseSet)
        {
            m_LabelRankBasePos = m_LabelRank.transform.localPosition;
            m_LabelRankBaseSet = true;
        }
        m_LabelRank.transform.localPosition = m_LabelRankBasePos + new Vector3( 0f , -4f , 0f );
    }

	public void SetDispState( eDispState state )
	{
		m_DispState = state;
    }

    public eDispState GetDispState()
    {
        return m_DispState;
    }
}
