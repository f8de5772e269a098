/*
 * Shows one unit's small battle icon: a background tinted by corps and a target marker that also
 * serves as the player's own-unit highlight. SetUp sets the corps and then tries the own-unit
 * highlight, hiding the marker for anyone else. SetTargetDisp(true) shows the marker in yellow,
 * either blinking through TweenAlpha or steady with its word sprite. SetTargetDisp(false) hides
 * the marker and then reapplies the own-unit highlight.
 */
using UnityEngine;

/// <summary>
/// Battle用の[細]アイコン用のクラス
/// </summary>
public class BattleIconLow : MonoBehaviour
{
    /// <summary>
    /// Yellow is used for targeting; the East and West colours tint the circle only when it marks
    /// the player's own unit.
    /// </summary>
    private readonly Color TARGET_COLOR = new Color(1f, 1f, 0f, 1f);
    private readonly Color EAST_COLOR = new Color(255 / 255f, 100 / 255f, 60 / 255f);
    private readonly Color WEST_COLOR = new Color(77 / 255f, 200 / 255f, 1f);

    //[細]アイコン用スプライト
    public UISprite m_SpriteBack;

    public GameObject m_Target;
    public UISprite m_TargetCircle;
    public UISprite m_TargetWord;

    public BattleUtil.eCorps corps
    {
        get;
        set;
    }

    /// <summary>
    /// バトルアイコンのアップ
    /// </summary>
    /// <param name="unit">Unit.</param>
    public void SetUp(BattleUnit unit)
    {
        SetCorps(unit.corps);
        // The corps must be set first because SetPlayerIconDisp picks the circle colour from it;
        // SetPlayerIconDisp changes nothing for other units, so the marker is hidden here.
        if(!SetPlayerIconDisp(unit))
        {
            m_Target.SetActive(false);
        }
    }

    public void SetCorps(BattleUtil.eCorps s_corps)
    {
        corps = s_corps;
        switch (corps)
        {
            case BattleUtil.eCorps.East:
                 m_SpriteBack.color = new Color(255 / 255f, 80 / 255f, 80 / 255f);
                break;
            case BattleUtil.eCorps.West:
                m_SpriteBack.color = new Color(80 / 255f, 80 / 255f, 255 / 255f);
                break;
        }
    }

    /// <summary>
    /// With flg false the marker is hidden, and SetPlayerIconDisp then shows it again if this is
    /// the player's unit.
    /// </summary>
    public void SetTargetDisp(BattleUnit unit, bool flg, bool isTweenAlpha)
    {
        m_Target.gameObject.SetActive(flg);
        if (flg)
        {
            if (isTweenAlpha)
            {
                m_TargetWord.gameObject.SetActive(false);
                m_TargetCircle.color = TARGET_COLOR;
                // Reset restarts the alpha tween from its beginning, so every new targeting blinks
                // from the same point.
                m_Target.GetComponent<TweenAlpha>().Reset();
                m_Target.GetComponent<TweenAlpha>().enabled = true;
            }
            else
            {
                m_TargetWord.gameObject.SetActive(true);
                m_TargetCircle.color = TARGET_COLOR;
                m_Target.GetComponent<TweenAlpha>().enabled = false;
            }
        }
        else
        {
            SetPlayerIconDisp(unit);
        }
    }

    //自分のアイコンだったら何かをする
    public bool SetPlayerIconDisp(BattleUnit unit)
    {
        // Returns true only when the unit's userID equals the saved playerID, after enabling the
        // child TweenPosition and showing the wordless circle in the corps colour.
        if (LocalSaveDataManager.Instance.GetSystemData().playerID == unit.userID)
        {
            transform.gameObject.transform.GetComponentInChildren<TweenPosition>().enabled = true;
            m_Target.gameObject.SetActive(true);
            m_TargetWord.gameObject.SetActive(false);
            m_Target.GetComponent<TweenAlpha>().enabled = false;
            switch (corps)
            {
                case BattleUtil.eCorps.East:
                    m_TargetCircle.color = EAST_COLOR;
                    break;
                case BattleUtil.eCorps.West:
                    m_TargetCircle.color = WEST_COLOR;
                    break;
            }
            return true;
        }

        return false;
    }
}
