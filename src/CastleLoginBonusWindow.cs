/*
 * Fills the login bonus window: one of two labels shows either the login streak or a plain
 * "received" message, and each reward row (zeni, food, ryo, friend points) is shown only for a
 * positive amount. The answer is reset to eNone whenever the window opens or closes.
 */
using UnityEngine;

public class CastleLoginBonusWindow : CommonWindowController {
    private const int LOGIN_REMAINDER_HIGH = 100;
    private const int LOGIN_REMAINDER_LOW = 10;

    public enum eAnswer
    {
        eNone,
        eOK,
    }

    public UIGrid m_GridReward;
	public GameObject m_ZeniObject;
	public UILabel m_LabelZeni;
	public GameObject m_KomeObject;
	public UILabel m_LabelKome;
	public GameObject m_RyoObject;
	public UILabel m_LabelRyo;
	public GameObject m_FriendPointObject;
	public UILabel m_LabelFriendPoint;
	public UILabel m_LabelTotal;
	public UILabel m_LabelInfo;

    eAnswer m_Answer;

    // 開封前処理
    protected override void BeforeOpen()
    {
        m_Answer = eAnswer.eNone;
        // The grid is laid out again here and at the end of SetData, since the number of active
        // rows can change.
        m_GridReward.Reposition();
    }

    protected override void BeforeClose()
    {
        m_Answer = eAnswer.eNone;
    }

    public void SetData(RDHPlayerLogin data, RDHTypes.Player player)
    {
		int total = player.loginStreakCount;
        // Every multiple of 10 passes, and so does a streak of 0; for example a streak of 30 shows
        // the streak message with NUM1 set to "30", while 31 shows the info message.
        if (total % LOGIN_REMAINDER_HIGH == 0 || total % LOGIN_REMAINDER_LOW == 0)
        {
			m_LabelInfo.enabled = false;
			m_LabelTotal.enabled = true;
			m_LabelTotal.text = GameMessage.Get(GameMessage.eID.Castle_Login_Fun, GameMessage.eKeyword.NUM1, total.ToString());
        }
        else
        {
			m_LabelInfo.enabled = true;
			m_LabelTotal.enabled = false;
			m_LabelInfo.text = GameMessage.Get(GameMessage.eID.Castle_Login_Get);
        }

        // Zero or negative amounts hide the whole row, including its label.
        if (0 < data.loginBonus.zeni)
        {
            m_ZeniObject.SetActive(true);
            m_LabelZeni.text = data.loginBonus.zeni.ToString();
        }
        else
        {
            m_ZeniObject.SetActive(false);
        }

        if (0 < data.loginBonus.food)
        {
            m_KomeObject.SetActive(true);
            m_LabelKome.text = data.loginBonus.food.ToString();
        }
        else
        {
            m_KomeObject.SetActive(false);
        }

        if (0 < data.loginBonus.ryo)
        {
            m_RyoObject.SetActive(true);
            m_LabelRyo.text = data.loginBonus.ryo.ToString();
        }
        else
        {
            m_RyoObject.SetActive(false);
        }

        if (0 < data.loginBonus.friendPoint)
        {
            m_FriendPointObject.SetActive(true);
            m_LabelFriendPoint.text = data.loginBonus.friendPoint.ToString();
        }
        else
        {
            m_FriendPointObject.SetActive(false);
        }

        m_GridReward.Reposition();
    }
}
