/*
 * Shows one speciality item's details in a popup window and records which of its two buttons was
 * pressed. A caller sets the atlas with SetAtlas and fills the window with UpdateData, which hands
 * the item's parameters to setParam for the labels and icon. The caller then polls GetAnswer, and
 * the answer is cleared on open, on close and on every read. The touch blocker is switched on
 * before the window opens and off once it has closed.
 */
using UnityEngine;
using Master = DataBaseManager;
using Data = UserDataManager;

public class SpecialityDetailWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone		= 0,
		eOK			= 1,
		eBuilding	= 2,
	}

	/// <summary>
	/// Last button pressed; eNone means no answer is waiting.
	/// </summary>
	private eAnswer m_Answer = eAnswer.eNone;

	public UILabel m_LabelName;
	public UILabel m_LabelKomeNum;
	public UILabel m_LabelZeniNum;
	public UILabel m_LabelExplain;

	public UISprite m_SpriteItem;
	public UISprite m_UnknownItem;

	public GameObject m_TouchBlocker;

	private UIAtlas[] m_Atlas;

    public UILabel m_LabelOK;
    public UILabel m_LabelBuilding;
    public UIButton m_ButtonBuilding;

	//==============================================================================
   	// EditorFunction
    //==============================================================================
    protected override void BeforeOpen()
    {
		m_Answer = eAnswer.eNone;
		m_TouchBlocker.SetActive(true);
	}

    protected override void BeforeClose()
    {
		m_Answer = eAnswer.eNone;
	}

	protected override void JustClose()
	{
		m_TouchBlocker.SetActive(false);
	}

	public void OnClickOKButton()
	{
		m_Answer = eAnswer.eOK;
	}

	public void OnClickBuildingButton()
	{
		m_Answer = eAnswer.eBuilding;
	}

	/// <summary>
	/// Returns the stored answer once and resets it to eNone, so a single click is reported to only
	/// one poll.
	/// </summary>
	public eAnswer GetAnswer()
	{
		eAnswer ans = m_Answer;
		m_Answer = eAnswer.eNone;
		return ans;
	}


	//-----------------------------------------
	// データ表示を更新
	// id			= データ
	// bHave		= 所持しているか
	//-----------------------------------------
	public void UpdateData(SpecialityParam.eID id, bool bHave)
	{
		// An invalid ID returns early and leaves whatever the labels and sprites showed before.
		if (id == SpecialityParam.eID.eInvalid)
		{
			return;
		}

		SpecialityParam.Element param = SpecialityParam.Get(id);	

		setParam(param, bHave);


        if (m_LabelOK != null)
        {
            m_LabelOK.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_Btn_OK);
        }

        if (m_LabelBuilding != null)
        {
            m_LabelBuilding.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_Btn_Building);
        }

        if (m_ButtonBuilding != null)
        {
            // The building button is greyed out and unclickable when the item names no building,
            // whether as eInvalid or as the raw value 0.
            if (param.m_BuildingID == BuildingParam.eID.eInvalid || (int)param.m_BuildingID == 0)
            {
                m_ButtonBuilding.isEnabled = false;
                m_ButtonBuilding.UpdateColor(false, true);
            }
            else
            {
                m_ButtonBuilding.isEnabled = true;
                m_ButtonBuilding.UpdateColor(true, true);
            }
        }
	}

	//-----------------------------------------
	// アトラスを設定
	// atlas		= 特産品のアトラス
	//-----------------------------------------
	public void SetAtlas(UIAtlas[] atlas)
	{
		// setParam reads element 0 of this array, so it must be set before UpdateData runs.
		m_Atlas = atlas;
	}

	//-----------------------------------------
	// パラメータをWidgetに適用
	// elem			= 特産品のパラメータ
	// bHave		= 所持しているか
	//-----------------------------------------
	private void setParam(SpecialityParam.Element elem, bool bHave)
	{
		string textureName = elem.m_TextureName;

		// Owned items show real values, but a zero rice or commerce value shows the matching
		// no-value message instead of "0": m_Rice 0 gives the No_Rice text, while 12 gives "12".
		if (bHave)
		{
			m_SpriteItem.enabled = true;
			m_UnknownItem.enabled = false;

			// 特産品名
			m_LabelName.text = elem.m_Name;

			// 食料
			if (elem.m_Rice == 0)
			{
				m_LabelKomeNum.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_No_Rice);
			}
			else
			{
				m_LabelKomeNum.text = elem.m_Rice.ToString();
			}

			// 商業力
			if (elem.m_Commerce == 0)
			{
				m_LabelZeniNum.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_No_Money);
			}
			else
			{
				m_LabelZeniNum.text = elem.m_Commerce.ToString();
			}

			// 説明
			m_LabelExplain.text = elem.m_Explain;

			// 画像の名前を適用
			m_SpriteItem.atlas = m_Atlas[0];
			m_SpriteItem.spriteName = textureName;
		}
		else
		{
			// 所持していない

			m_SpriteItem.enabled = false;
			// Unowned items hide the real icon behind the unknown sprite and show placeholder
			// messages in every label.
			m_UnknownItem.enabled = true;
			
			// 不明
			m_LabelName.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_Unknown_Name);

			// 食料
			m_LabelKomeNum.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_No_Rice);

			// 商業力
			m_LabelZeniNum.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_No_Money);

			// 説明
			m_LabelExplain.text = GameMessage.Get(GameMessage.eID.Speciality_Detail_Unknown_Explain);
		}

		// The icon is resized in both branches, always from the item's texture in atlas 0. The
		// clipped geometry's z and w scale a 128-pixel base, so z 0.5 and w 1 give a 64 by 128
		// scale.
		Vector4 geometry_ = BuildingUtil.CalcClippedGeometry(2, m_Atlas[0].GetSprite(textureName));
		Vector2 textureSizeLevelMax_ = new Vector2(128.0f, 128.0f);
		textureSizeLevelMax_.x *= geometry_.z;
		textureSizeLevelMax_.y *= geometry_.w;
		m_SpriteItem.transform.localScale = textureSizeLevelMax_;
	}

}
