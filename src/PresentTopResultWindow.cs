/*
 * Shows what a taken present gave. SetDispState first picks which widget group is visible:
 * material counts, friend points, card names, or a single name label. The two UpdateData overloads
 * then fill that group for a single or a multi take, switching on the mode that was set. The
 * caller polls GetAnswer each frame for the OK press, which is cleared on read, on open and on
 * close. A touch blocker stays active while the window is open, and closing hides it along with
 * the scroll bar.
 */
using UnityEngine;
using System.Text;

public class PresentTopResultWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone = 0,
        eOK,
	}

    public enum eDispState
    {
        eMaterial = 0,
        eFriendPoint,
        eCard,
        eReleaseBuilding,
        eReleaseBG,
        eReleaseEffect,
        eRewardSpeciality,
    }

    /// <summary>
    /// Y position given to the card label when a single take shows its cards.
    /// </summary>
    private const float CENTER_LABEL_CARD_Y = 30.0f;
    private const float ADD_LABEL_CARD_Y = 20.0f;

    /// <summary>
    /// Base grid position. UpdateData adds GRID_OFFSET times a shift count, so each step moves the
    /// grid 24 units down, or up for a negative count.
    /// </summary>
    private readonly Vector3 GRID_NOMALPOS = new Vector3(120.0f, -40.0f, 0.0f);
    private readonly Vector3 GRID_OFFSET = new Vector3(0.0f, -24.0f, 0.0f);

    private eAnswer m_Answer = eAnswer.eNone;

    /// <summary>
    /// Set by SetDispState and read by both UpdateData overloads, so SetDispState must be called
    /// before UpdateData.
    /// </summary>
    private eDispState m_DispState = eDispState.eMaterial;

    public UILabel m_LabelItem;
    public UIDraggablePanel m_PanelCard;
	public UILabel m_LabelCard;
    public GameObject m_MaterialObject;
    public UIGrid m_Grid;
    public CastleEstateDispController m_EstateDisp;

    public GameObject m_ZeniObject;
    public UILabel m_LabelZeniAddNum;
    public GameObject m_KomeObject;
    public UILabel m_LabelKomeAddNum;
    public GameObject m_RyoObject;
    public UILabel m_LabelRyoAddNum;

    public GameObject m_GachaObject;
    public UILabel m_GachaLabelNum;
    public UILabel m_GachaLabelAddNum;

    public GameObject m_TouchBlocker;
    public UIScrollBar m_ScrollBar;

	/// <summary>
	/// ウインドウ開ける前処理
	/// </summary>
	protected override void BeforeOpen()
	{
        // Touches behind the window are blocked from opening until JustClose.
        m_TouchBlocker.SetActive(true);
		m_Answer = eAnswer.eNone;
	}

	/// <summary>
	/// ウインドウ開く
	/// </summary>
	protected override void JustOpen()
	{
	}

	/// <summary>
	/// ウインドウ閉まる前処理
	/// </summary>
	protected override void BeforeClose()
	{
		m_Answer = eAnswer.eNone;
	}

	/// <summary>
	/// ウインドウ閉まった後処理
	/// </summary>
	protected override void JustClose()
	{
        m_ScrollBar.alpha = 0.0f;
		m_TouchBlocker.SetActive(false);
	}
    /// <summary>
    /// In every mode exactly one group stays active: the card panel, the item label, the material
    /// object or the gacha object. Material mode also reruns m_EstateDisp.Setup.
    /// </summary>
    public void SetDispState(eDispState state)
    {
        m_DispState = state;

        switch(m_DispState)
        {
            case eDispState.eMaterial:
                {
                    // 素材
                    m_PanelCard.gameObject.SetActive(false);
                    m_LabelItem.gameObject.SetActive(false);
                    m_MaterialObject.SetActive(true);
                    m_GachaObject.SetActive(false);

                    m_EstateDisp.Setup();
                }
                break;
            case eDispState.eCard:
                {
                    // カード
                    m_PanelCard.gameObject.SetActive(true);
                    m_LabelItem.gameObject.SetActive(false);
                    m_MaterialObject.SetActive(false);
                    m_GachaObject.SetActive(false);
                }
                break;
            case eDispState.eFriendPoint:
                {
                    // 交友ポイント
                    m_PanelCard.gameObject.SetActive(false);
                    m_LabelItem.gameObject.SetActive(false);
                    m_MaterialObject.SetActive(false);
                    m_GachaObject.SetActive(true);
                }
                break;
            // Release and speciality modes share the item label, which UpdateData or
            // UpdateDataSpeciality fills with a name.
            case eDispState.eReleaseBuilding:
            case eDispState.eReleaseBG:
            case eDispState.eReleaseEffect:
            case eDispState.eRewardSpeciality:
                {
                    // 建物開放 or BG開放 or エフェクト開放 or 特産品入手
                    m_PanelCard.gameObject.SetActive(false);
                    m_LabelItem.gameObject.SetActive(true);
                    m_MaterialObject.SetActive(false);
                    m_GachaObject.SetActive(false);
                }
                break;
        }
    }


	/// <summary>
	/// Fills the group chosen by m_DispState from a single take's response. oldNum is the value
	/// before the take for Ryo and friend points, and 0 otherwise.
	/// </summary>
	public void UpdateData(RDHPresent_BoxTake data, int oldNum=0)
	{
        switch(m_DispState)
        {
            case eDispState.eMaterial:
                {
                    // 素材
                    int num = 0;

                    // Only the first positive value among zeni, food and limitedRyo is shown.
                    // Example: food 50 shows "+50" with num 2, so the grid moves to (120, -88, 0).
                    // Ryo gives num -2 and (120, 8, 0), and zeni keeps (120, -40, 0).
                    if (data.zeni > 0)
                    {
                        m_LabelZeniAddNum.text = "+" + data.zeni.ToString();
                        m_ZeniObject.SetActive(true);
                        m_KomeObject.SetActive(false);
                        m_RyoObject.SetActive(false);

                        num = 0;
                    }
                    else if (data.food > 0)
                    {
                        m_LabelKomeAddNum.text = "+" + data.food.ToString();
                        m_ZeniObject.SetActive(false);
                        m_KomeObject.SetActive(true);
                        m_RyoObject.SetActive(false);

                        num = 2;
                    }
                    else if (data.limitedRyo > 0)
                    {
                        // Shows the gain, not the total: limitedRyo 80 plus unlimitedRyo 50 with
                        // oldNum 100 gives "+30".
                        m_LabelRyoAddNum.text = "+" + ((data.limitedRyo + data.unlimitedRyo) - oldNum).ToString();
                        m_ZeniObject.SetActive(false);
                        m_KomeObject.SetActive(false);
                        m_RyoObject.SetActive(true);

                        num = -2;
                    }

                    m_EstateDisp.Setup();

                    m_Grid.transform.localPosition = GRID_NOMALPOS + (GRID_OFFSET * num);
                }
                break;
            case eDispState.eCard:
                {
                    // カード
                    StringBuilder cardNameBuilder = new StringBuilder();
                    foreach (RDHTypes.DeckCard itemcardData in data.commanders)
                    {
                        if (cardNameBuilder.ToString() != string.Empty)
                        {
                            cardNameBuilder.Append("\n");
                        }
                        
                        CardParam.Element cardParam = CardParam.Get((CardParam.eID)itemcardData.cardId);
                        cardNameBuilder.Append(cardParam.m_Name);
                        cardNameBuilder.Append(CardUtil.RARITY_NAME[(int)cardParam.m_Rarity]);
                    }

                    // カードデータが複数だった時は一行目のみ表示
                    if (data.commanders[0] != null)
                    {
                        CardParam.Element param = CardParam.Get((CardParam.eID)data.commanders[0].cardId);

                        m_LabelCard.transform.localPosition = new Vector3(0, CENTER_LABEL_CARD_Y, -1);

                        // Example: three cards show the first card's name, its rarity text and "
                        // x3".
                        m_LabelCard.text = param.m_Name + CardUtil.RARITY_NAME[(int)param.m_Rarity] + " x" + data.commanders.Length.ToString();
                    }
                }
                break;
            case eDispState.eFriendPoint:
                {
                    // 交友ポイント
                    m_GachaLabelNum.text    = oldNum.ToString();
                    // Example: oldNum 200 and a response total of 250 show "200" and "+50".
                    m_GachaLabelAddNum.text = "+" + (data.friendPoint - oldNum).ToString();
                }
                break;
            case eDispState.eReleaseBuilding:
                {
                    BuildingParam.Element param = BuildingParam.Get((BuildingParam.eID)data.buildingId);

                    // An id with no table entry clears the label instead of leaving a previous
                    // name in it.
                    if (param != null)
                    {
                        m_LabelItem.text = param.m_Name;
                    }
                    else
                    {
                        m_LabelItem.text = string.Empty;
                    }
                }
                break;
            case eDispState.eReleaseBG:
                {
                    BGParam.Element param = BGParam.Get((BGParam.eID)data.bgId);

                    if (param != null)
                    {
                        m_LabelItem.text = param.m_Name;
                    }
                    else
                    {
                        m_LabelItem.text = string.Empty;
                    }
                }
                break;
            case eDispState.eReleaseEffect:
                {
                    CastleEffectParam.Element param = CastleEffectParam.Get((CastleEffectParam.eID)data.effectId);

                    if (param != null)
                    {
                        m_LabelItem.text = param.m_Name;
                    }
                    else
                    {
                        m_LabelItem.text = string.Empty;
                    }
                }
                break;
            case eDispState.eRewardSpeciality:
                {
                    // The name comes from the response's specialityId. When that id is -1 or 0,
                    // the list controller calls UpdateDataSpeciality itself with the list entry's
                    // item id.
                    UpdateDataSpeciality((SpecialityParam.eID)data.specialityId);
                }
                break;
        }
    }
    public void UpdateDataSpeciality(SpecialityParam.eID id)
    {
        // eInvalid gets a fixed text in place of a name, and an id with no table entry gets an
        // empty label.
        if (id != SpecialityParam.eID.eInvalid)
        {
            SpecialityParam.Element param = SpecialityParam.Get(id);

            if (param != null)
            {
                m_LabelItem.text = param.m_Name;
            }
            else
            {
                m_LabelItem.text = string.Empty;
            }
        }
        else
        {
            m_LabelItem.text = "既に入手済みの特産品です";
        }
    }

    /// <summary>
    /// A multi take shows every positive resource at once, not only the first.
    /// </summary>
    public void UpdateData(RDHPresent_BoxTake_Many data, int oldNum = 0)
    {
        switch (m_DispState)
        {
            case eDispState.eMaterial:
                {
                    // 素材
                    m_ZeniObject.SetActive(false);
                    m_KomeObject.SetActive(false);
                    m_RyoObject.SetActive(false);

                    int num = 0;

                    if (data.zeni > 0)
                    {
                        m_LabelZeniAddNum.text = "+" + data.zeni.ToString();
                        m_ZeniObject.SetActive(true);

                        num++;
                    }
                    if (data.food > 0)
                    {
                        m_LabelKomeAddNum.text = "+" + data.food.ToString();
                        m_KomeObject.SetActive(true);

                        num++;
                    }
                    if (data.limitedRyo > 0)
                    {
                        m_LabelRyoAddNum.text = "+" + ((data.limitedRyo + data.unlimitedRyo) - oldNum).ToString();
                        m_RyoObject.SetActive(true);

                        num++;
                    }

                    // num counts the visible rows, and the grid moves down one 24-unit step per
                    // missing row. One row gives (120, -88, 0) and three give (120, -40, 0);
                    // Reposition then lays out the grid's children.
                    m_Grid.transform.localPosition = GRID_NOMALPOS + (GRID_OFFSET * (3 - num));

                    m_Grid.Reposition();

                }
                break;
            case eDispState.eCard:
                {
                    // カード
                    StringBuilder cardNameBuilder = new StringBuilder();
                    foreach (RDHTypes.DeckCard itemcardData in data.commanders)
                    {
                        if (cardNameBuilder.ToString() != string.Empty)
                        {
                            cardNameBuilder.Append("\n");
                        }

                        CardParam.Element param = CardParam.Get((CardParam.eID)itemcardData.cardId);
                        cardNameBuilder.Append(param.m_Name);
                        cardNameBuilder.Append(CardUtil.RARITY_NAME[(int)param.m_Rarity]);
                    }

                    // Unlike the single take, the label lists every card's name and rarity, one
                    // card per line.
                    m_LabelCard.text = cardNameBuilder.ToString();
                }
                break;
            case eDispState.eFriendPoint:
                {
                    // 交友ポイント
                    m_GachaLabelNum.text = oldNum.ToString();
                    m_GachaLabelAddNum.text = "+" + (data.friendPoint - oldNum).ToString();
                }
                break;
        }
    }

	/// <summary>
	/// OKボタン
	/// </summary>
	private void OnClickButton()
	{
        // The card label is cleared on OK, so the next opening does not start with the previous
        // cards' text.
        m_LabelCard.text=string.Empty;

		m_Answer = eAnswer.eOK;
	}

	/// <summary>
	/// どのボタンが押されたかを返す
	/// </summary>
	/// <returns>eNoneは.押されていない</returns>
	public eAnswer GetAnswer()
	{
		// Reading clears the answer, so an OK is acted on once and eNone means not pressed yet.
		eAnswer ret = m_Answer;
		m_Answer = eAnswer.eNone;
		return ret;
	}

}
