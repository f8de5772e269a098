/*
 * Clamps a count into a range and writes it to a badge label, deactivating the badge object when
 * the count is zero and hiding is requested. Disp and Hide switch the object on or off directly.
 */
using UnityEngine;

public class CastleBadgeController : MonoBehaviour
{
    public UILabel m_LabelNum;

    public void SetNum(int i, bool bHide = true)
    {
        // Values above 99 are capped, so 150 displays as "99".
        if (i > 99)
        {
            i = 99;
        }
        else if (i < 0)
        {
            //マイナスはありえないので０にする
            i = 0;
        }
        //０だったら赤丸ごと非表示にする
        if ((i == 0) && bHide)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            m_LabelNum.text = i.ToString();
            clsNguiRenderSupport.DispOn(gameObject);
        }
    }
    /// <summary>
    /// Same clamping, but with a caller-chosen cap and a suffix appended to the number.
    /// </summary>
    public void SetNum(int i, string surfix, bool bHide, int maxNum = 99)
    {
        if (i > maxNum)
        {
            i = maxNum;
        }
        else if (i < 0)
        {
            //マイナスはありえないので０にする
            i = 0;
        }
        //０だったら赤丸ごと非表示にする
        if ((i == 0) && bHide)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            m_LabelNum.text = i.ToString() + surfix;
            clsNguiRenderSupport.DispOn(gameObject);
        }
    }

    public void Disp()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
