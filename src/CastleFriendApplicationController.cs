/*
 * A friend request dialog: it shows the requester's commander icon, name and level, records which
 * of the two buttons was clicked, and hands that answer out once through GetAnswer.
 */
using UnityEngine;

public class CastleFriendApplicationController : CommonWindowController {
    public enum eAnswer
    {
        eNone,
        eYes,
        eNo
    }

    eAnswer m_Answer;
    public UnitEditIconListButtonController m_Icon;
    public UILabel m_LabelLevel;
    public UILabel m_LabelName;
	public UIButton m_ButtonNo;

    public void UpdateData(RDHTypes.Friendship data)
    {
        CardData card = new CardData();
        // The commander icon is built from the friend's commander ID, level and break count.
        card.SetParameterByLevel((CardParam.eID)data.commanderId, data.level, data.commanderBreakCount);
        m_Icon.UpdateData(card);

        if (data.name == null)
        {
            m_LabelName.text = string.Empty;
        }
        else
        {
            m_LabelName.text = data.name;
        }

        m_LabelLevel.text = "城主レベル : " + data.level;
    }

    // イベントリスナー: ボタンのクリック時
    private void OnClickButton(GameObject go)
    {
        // Buttons are matched by GameObject name; a click on any other object leaves the answer
        // unchanged.
        switch (go.name)
        {
            case "ButtonYes":
                m_Answer = eAnswer.eYes;
                break;

            case "ButtonNo":
                m_Answer = eAnswer.eNo;
                break;
        }
    }

    // 回答の取得
    public eAnswer GetAnswer()
    {
        // Reading resets the answer to eNone, so each click is reported once to whoever polls.
        eAnswer retVal = m_Answer;
        m_Answer = eAnswer.eNone;
        return retVal;
    }


}
