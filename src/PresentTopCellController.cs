/*
 * Fills one present-box list cell from a PresentBox entry. The title goes into both a label and
 * its shadow, and the kind picks either a sprite-and-amount row or a reward text. The kind codes
 * are the same as in OtherserialCodeRewardWindow, but amounts are formatted differently.
 */
using UnityEngine;

public class PresentTopCellController : MonoBehaviour
{
	public UILabel m_LabelTitle;
	public UILabel m_LabelTitleShadow;
	public UILabel m_LabelReward;
	public GameObject m_MaterialObject;
	public UISprite m_SpriteMaterialIcon;
	public UILabel m_LabelMaterialNum;

	private readonly string SPRITENAME_ZENIICON = "UI_main_zeni_L_00";
	private readonly string SPRITENAME_KOMEICON = "UI_main_kome_L_00";
	private readonly string SPRITENAME_RYOICON = "UI_main_window_ryo_00";

	public void UpdateData(RDHTypes.PresentBox data)
	{
		this.m_LabelTitle.text = data.title;
		this.m_LabelTitleShadow.text = data.title;
		// Kinds 1 to 3 use the material row, and kinds 4, 5, 6, 7, 9 and 10 use the reward label.
		// Any other kind leaves both as they were, so a reused cell can keep a previous entry's
		// widgets while only the title changes.
		switch (data.kind)
		{
		case 1:
			this.m_LabelReward.gameObject.SetActive(false);
			this.m_MaterialObject.SetActive(true);
			this.m_SpriteMaterialIcon.spriteName = this.SPRITENAME_ZENIICON;
			this.m_LabelMaterialNum.text = data.amount.ToString();
			break;
		case 2:
			this.m_LabelReward.gameObject.SetActive(false);
			this.m_MaterialObject.SetActive(true);
			this.m_SpriteMaterialIcon.spriteName = this.SPRITENAME_KOMEICON;
			this.m_LabelMaterialNum.text = data.amount.ToString();
			break;
		case 3:
			this.m_LabelReward.gameObject.SetActive(false);
			this.m_MaterialObject.SetActive(true);
			this.m_SpriteMaterialIcon.spriteName = this.SPRITENAME_RYOICON;
			this.m_LabelMaterialNum.text = data.amount.ToString();
			break;
		case 4:
			this.m_LabelReward.gameObject.SetActive(true);
			this.m_MaterialObject.SetActive(false);
			// The amount follows " x" with no space, so 50 gives an ending of " x50".
			this.m_LabelReward.text = "ガチャP x" + data.amount.ToString();
			break;
		case 5:
		{
			this.m_LabelReward.gameObject.SetActive(true);
			this.m_MaterialObject.SetActive(false);
			BuildingParam.Element element = BuildingParam.Get((BuildingParam.eID)data.itemId);
			// If the lookup returns null, the label is set to an empty string instead of reading
			// m_Name. Kinds 6, 7, 9 and 10 do the same.
			if (element != null)
			{
				this.m_LabelReward.text = "建物『" + element.m_Name + "』開放";
			}
			else
			{
				this.m_LabelReward.text = string.Empty;
			}
			break;
		}
		case 6:
		{
			this.m_LabelReward.gameObject.SetActive(true);
			this.m_MaterialObject.SetActive(false);
			SpecialityParam.Element element2 = SpecialityParam.Get((SpecialityParam.eID)data.itemId);
			if (element2 != null)
			{
				this.m_LabelReward.text = "特産品『" + element2.m_Name + "』獲得";
			}
			else
			{
				this.m_LabelReward.text = string.Empty;
			}
			break;
		}
		case 7:
		{
			this.m_LabelReward.gameObject.SetActive(true);
			this.m_MaterialObject.SetActive(false);
			CardParam.Element element3 = CardParam.Get((CardParam.eID)data.itemId);
			if (element3 != null)
			{
				// An amount of 3 gives an ending of " x3", after the name and the rarity name
				// indexed by m_Rarity.
				this.m_LabelReward.text = element3.m_Name + CardUtil.RARITY_NAME[element3.m_Rarity] + " x" + data.amount.ToString();
			}
			else
			{
				this.m_LabelReward.text = string.Empty;
			}
			break;
		}
		case 9:
		{
			this.m_LabelReward.gameObject.SetActive(true);
			this.m_MaterialObject.SetActive(false);
			BGParam.Element element4 = BGParam.Get((BGParam.eID)data.itemId);
			if (element4 != null)
			{
				this.m_LabelReward.text = "背景『" + element4.m_Name + "』開放";
			}
			else
			{
				this.m_LabelReward.text = string.Empty;
			}
			break;
		}
		case 10:
		{
			this.m_LabelReward.gameObject.SetActive(true);
			this.m_MaterialObject.SetActive(false);
			CastleEffectParam.Element element5 = CastleEffectParam.Get((CastleEffectParam.eID)data.itemId);
			if (element5 != null)
			{
				this.m_LabelReward.text = "演出『" + element5.m_Name + "』開放";
			}
			else
			{
				this.m_LabelReward.text = string.Empty;
			}
			break;
		}
		}
	}
}
