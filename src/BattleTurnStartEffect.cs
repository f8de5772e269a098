/*
 * Starts the turn-start animation "00" with the change text hidden. West removes the A and B Est
 * lines, and East removes the A and B Wst lines, so one side's design remains. Other corps values
 * play nothing.
 */
using UnityEngine;

public class BattleTurnStartEffect : AnimEffectBase
{

    public void Activate(BattleUtil.eCorps corps)
    {
        base.transform.FindChild("root/turn_change_model/change_txt").gameObject.SetActive(false);

        switch (corps)
        {
            case BattleUtil.eCorps.West:
                // Only the name of the clip differs from the turn-end effect; the same four line
                // objects are toggled.
                Play("00");

                // 右デザインが上で、左デザインは下になる
                //  --------------||  ||---------------
                base.transform.FindChild("root/turn_change_model/turn_txt/title_turn_line_A_Est").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/turn_txt/title_turn_line_B_Est").gameObject.SetActive(false);
                break;
            case BattleUtil.eCorps.East:
                Play("00");

                // 右デザインが下で、左デザインが上になる
                // |/------------||  ||--------ヽ|
                base.transform.FindChild("root/turn_change_model/turn_txt/title_turn_line_A_Wst").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/turn_txt/title_turn_line_B_Wst").gameObject.SetActive(false);
                break;
        }
    }
}
