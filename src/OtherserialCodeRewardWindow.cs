/*
 * Shows one present from a serial-code reward. It fills the title and then either an
 * icon-and-number row or a single text label, chosen by the present's kind, and reports the
 * confirm click once through GetAnswer.
 */
using UnityEngine;

public class OtherserialCodeRewardWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone = 0,
		eConfirm,
	}

	private readonly string SPRITENAME_KOME_ICON = "UI_main_kome_L_00";
	private readonly string SPRITENAME_ZENI_ICON = "UI_main_zeni_L_00";
	private readonly string SPRITENAME_RYO_ICON = "UI_main_window_ryo_00";

	private OtherserialCodeRewardWindow.eAnswer m_Answer;

	public UILabel m_LabelTitle;
	public UILabel m_LabelItem;
	public GameObject m_ParamObject;
	public UISprite m_SpriteParamIcon;
	public UILabel m_LabelParamNum;

	public GameObject m_TouchBlocker;

	/// <summary>
	/// Kinds 1 to 3 show the param row with a sprite and the amount, and kinds 4, 5, 6, 7, 9 and 10
	/// show the item label instead. Any other kind updates only the title and leaves both widgets
	/// as they were before the call.
	/// </summary>
	public void UpdateData(RDHTypes.PresentBox present)
	{
		this.m_LabelTitle.text = present.title;
		switch (present.kind)
		{
		case 1:
			this.m_LabelItem.gameObject.SetActive(false);
			this.m_ParamObject.SetActive(true);
			this.m_SpriteParamIcon.spriteName = this.SPRITENAME_ZENI_ICON;
			this.m_LabelParamNum.text = present.amount.ToString();
			break;
		case 2:
			this.m_LabelItem.gameObject.SetActive(false);
			this.m_ParamObject.SetActive(true);
			this.m_SpriteParamIcon.spriteName = this.SPRITENAME_KOME_ICON;
			this.m_LabelParamNum.text = present.amount.ToString();
			break;
		case 3:
			this.m_LabelItem.gameObject.SetActive(false);
			this.m_ParamObject.SetActive(true);
			this.m_SpriteParamIcon.spriteName = this.SPRITENAME_RYO_ICON;
			this.m_LabelParamNum.text = present.amount.ToString();
			break;
		case 4:
			this.m_LabelItem.gameObject.SetActive(true);
			this.m_ParamObject.SetActive(false);
			// The amount is appended after a fixed prefix, so an amount of 50 gives text ending in
			// " : 50".
			this.m_LabelItem.text = "ガチャP : " + present.amount;
			break;
		case 5:
		{
			this.m_LabelItem.gameObject.SetActive(true);
			this.m_ParamObject.SetActive(false);
			// itemId is cast to the ID enum of a lookup table. Kinds 5, 6, 7, 9 and 10 each read
			// m_Name from a different table and wrap it in fixed text.
			BuildingParam.Element element = BuildingParam.Get((BuildingParam.eID)present.itemId);
			this.m_LabelItem.text = "建物『" + element.m_Name + "』開放";
			break;
		}
		case 6:
		{
			this.m_LabelItem.gameObject.SetActive(true);
			this.m_ParamObject.SetActive(false);
			SpecialityParam.Element element2 = SpecialityParam.Get((SpecialityParam.eID)present.itemId);
			this.m_LabelItem.text = "特産品『" + element2.m_Name + "』獲得";
			break;
		}
		case 7:
		{
			this.m_LabelItem.gameObject.SetActive(true);
			this.m_ParamObject.SetActive(false);
			CardParam.Element element3 = CardParam.Get((CardParam.eID)present.itemId);
			// The card text joins the name, the rarity name looked up by m_Rarity, and the count.
			// An amount of 3 gives an ending of " x 3", with spaces on both sides of the x.
			this.m_LabelItem.text = element3.m_Name + CardUtil.RARITY_NAME[element3.m_Rarity] + " x " + present.amount;
			break;
		}
		case 9:
		{
			this.m_LabelItem.gameObject.SetActive(true);
			this.m_ParamObject.SetActive(false);
			BGParam.Element element4 = BGParam.Get((BGParam.eID)present.itemId);
			this.m_LabelItem.text = "背景『" + element4.m_Name + "』開放";
			break;
		}
		case 10:
		{
			this.m_LabelItem.gameObject.SetActive(true);
			this.m_ParamObject.SetActive(false);
			CastleEffectParam.Element element5 = CastleEffectParam.Get((CastleEffectParam.eID)present.itemId);
			this.m_LabelItem.text = "演出『" + element5.m_Name + "』開放";
			break;
		}
		}
	}

	protected override void BeforeOpen()
	{
		this.m_Answer = OtherserialCodeRewardWindow.eAnswer.eNone;
		// The window's own touch blocker is up while the window is open and is lowered in
		// JustClose.
		this.m_TouchBlocker.SetActive(true);
	}

	protected override void JustOpen()
	{
	}

	protected override void BeforeClose()
	{
		this.m_Answer = OtherserialCodeRewardWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
		this.m_TouchBlocker.SetActive(false);
	}

	private void OnClickButton(GameObject go)
	{
		if (go.name == "ButtonConfirm")
		{
			this.m_Answer = OtherserialCodeRewardWindow.eAnswer.eConfirm;
		}
	}

	public OtherserialCodeRewardWindow.eAnswer GetAnswer()
	{
		// Read-and-clear, so one click on ButtonConfirm is seen by a single GetAnswer call.
		OtherserialCodeRewardWindow.eAnswer result = this.m_Answer;
		this.m_Answer = OtherserialCodeRewardWindow.eAnswer.eNone;
		return result;
	}
}
