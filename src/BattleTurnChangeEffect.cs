/*
 * Starts the turn-change animation "01" and hides the turn text, leaving only the change text. For
 * West it hides the line objects named Est1 and Wst; for East it hides Est and Wst1. That leaves
 * one pair of line designs, matching the side layout described below. Any other corps value only
 * hides the turn text and plays no clip.
 */
using UnityEngine;

public class BattleTurnChangeEffect : AnimEffectBase
{
    public void Activate(BattleUtil.eCorps corps)
    {
        // This runs for every corps value, before the switch, so the turn text is hidden even when
        // no clip plays.
        base.transform.FindChild("root/turn_change_model/turn_txt").gameObject.SetActive(false);

        switch (corps)
        {
            case BattleUtil.eCorps.West:
                // The clip starts before the line objects are hidden; both happen in the same
                // call.
                Play("01");

                // 右デザインが上で、左デザインは下になる
                //  --------------||  ||---------------
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_l_Est1").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_l_Wst").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_r_Est1").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_r_Wst").gameObject.SetActive(false);
                break;
            case BattleUtil.eCorps.East:
                Play("01");

                // 右デザインが下で、左デザインが上になる
                // |/------------||  ||--------ヽ|
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_l_Est").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_l_Wst1").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_r_Est").gameObject.SetActive(false);
                base.transform.FindChild("root/turn_change_model/change_txt/title_change_line_r_Wst1").gameObject.SetActive(false);
                break;
        }
    }
}
