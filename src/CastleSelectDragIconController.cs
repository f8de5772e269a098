/*
 * Shows the dragged castle during a swap by resetting its icon and then filling it with the given
 * castle data.
 */
using UnityEngine;

/// <summary>
/// スワップ用アイコン
/// </summary>
public class CastleSelectDragIconController : MonoBehaviour
{
    //------------------------------------------------------------------
    // Member.
    //------------------------------------------------------------------
    public CastleSelectIconController m_Icon;  // アイコン.
    public UILabel m_Label;  // ラベル

    public void UpdateData(CastleSelectDetailData data)
    {
        // Setup runs first so the icon's state from earlier use is cleared before the new data is
        // applied.
        m_Icon.Setup();
        m_Icon.UpdateData(data);
    }
}
