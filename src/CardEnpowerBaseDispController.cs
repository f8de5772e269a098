/*
 * Shows a card's picture, stats, skills and experience gage, and animates a level-up. UpdateData
 * fills the panel from a CardData, or shows placeholders for null, and it is also what sets the
 * current card. SetNextData stores the target card and previews its experience on the progress
 * bar. StartDirection then drives a state machine in Update. The gage fills toward the target, or
 * to full if a level still remains. On each level gained, a text tween plays, OnEndTextTween
 * raises the current level by one and shows the stat gains, and a 0.5 s pause loops back to the
 * gage. When the levels match, the target card is drawn and the state returns to eMain.
 */
using System;
using UnityEngine;


public class CardEnpowerBaseDispController : MonoBehaviour
{
	public enum eDataState
	{
		eCardEnpower,
		eOther
	}

	public enum eState
	{
		eMain,
		eDirectionMoveGage,
		eDirectionMoveText,
		eDirectionDisp,
		eDirectionEnd
	}

	private const float GAGE_MOVE_SEC = 0.5f;

	private const float PARAM_DISP_SEC = 0.5f;

	private CardEnpowerBaseDispController.eState m_State;

	public CardEnpowerBaseDispController.eDataState m_DataState = CardEnpowerBaseDispController.eDataState.eOther;

	public UISprite m_SpriteChara;

	public UISprite m_SpriteFrame;

	public UISprite m_SpriteRareEffect;

	public UISprite m_SpriteBG;

	public UISprite m_SpriteJobIcon;

	public UISprite m_SpriteSpIcon;

	public UILabel m_LabelName;

	public UILabel m_LabelRarity;

	public UILabel m_LabelLevelNum;

	public CommonGageController m_Gage;

	public UILabel m_LabelAttackNum;

	public UILabel m_LabelAttackAdd;

	public UILabel m_LabelSoldierNum;

	public UILabel m_LabelSoldierAdd;

	public UILabel m_LabelInteligenceNum;

	public UILabel m_LabelInteligenceAdd;

	public UILabel m_LabelDefenceNum;

	public UILabel m_LabelDefenceAdd;

	public UILabel m_LabelSkill;

	public UILabel m_LabelSkillCastle;

	public UISprite m_SpriteDirectionText;

	private CardData m_CurrentData;

	private CardData m_NextData;

	private float m_GageMoveSec;

	private float m_OldGageRatio;

	private float m_NextGageRatio;

	private float m_DispSec;

	protected readonly string TEXTURE_NAME_FRAME_NORMAL = "UI_icon_select_bg_01";

	protected readonly string TEXTURE_NAME_FRAME_LIMIT_BREAK = "UI_icon_select_bg_02";

	public void Setup()
	{
		this.m_State = CardEnpowerBaseDispController.eState.eMain;
		this.m_Gage.SetUp();
		this.UpdateData(null);
		this.m_SpriteDirectionText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Update does nothing while idle. Each non-idle state advances one step per frame.
	/// </summary>
	private void Update()
	{
		if (this.m_State == CardEnpowerBaseDispController.eState.eMain)
		{
			return;
		}
		switch (this.m_State)
		{
		case CardEnpowerBaseDispController.eState.eDirectionMoveGage:
		{
			this.m_GageMoveSec += Time.deltaTime;
			// Progress runs from 0 to 1 over 0.5 s. For example, after 0.25 s the bar sits halfway
			// between the old ratio and the target ratio.
			float num = this.m_GageMoveSec / 0.5f;
			if (num >= 1f)
			{
				num = 1f;
			}
			this.m_Gage.AdjustSize(Mathf.Lerp(this.m_OldGageRatio, this.m_NextGageRatio, num), 0f);
			if (num >= 1f)
			{
				// While the current level is still below the target, the next step is the level-up
				// text. Otherwise the target card is drawn and the run finishes.
				if (this.m_CurrentData.lv < this.m_NextData.lv)
				{
					this.PlayTextTween();
					this.m_State = CardEnpowerBaseDispController.eState.eDirectionMoveText;
				}
				else
				{
					this.UpdateData(this.m_NextData);
					this.m_State = CardEnpowerBaseDispController.eState.eDirectionEnd;
				}
				this.m_GageMoveSec = 0f;
			}
			break;
		}
		// This state waits here until OnEndTextTween moves it on.
		case CardEnpowerBaseDispController.eState.eDirectionMoveText:
			break;
		case CardEnpowerBaseDispController.eState.eDirectionDisp:
		{
			this.m_DispSec += Time.deltaTime;
			if (this.m_DispSec > 0.5f)
			{
				// Redraws the card at its new level, which also clears the "+" labels. It then
				// computes the next fill starting from the bar that was reset to 0.
				this.UpdateData(this.m_CurrentData);
				this.SetDirectionGageRatio();
				this.m_State = CardEnpowerBaseDispController.eState.eDirectionMoveGage;
				this.m_DispSec = 0f;
			}
			break;
		}
		// eDirectionEnd lasts one frame, so IsPlayDirection stays true until the next Update.
		case CardEnpowerBaseDispController.eState.eDirectionEnd:
			this.m_State = CardEnpowerBaseDispController.eState.eMain;
			break;
		}
	}

	public void StartDirection()
	{
		this.m_State = CardEnpowerBaseDispController.eState.eDirectionMoveGage;
		this.SetDirectionGageRatio();
	}

	private void SetDirectionGageRatio()
	{
		// If either card is missing there is nothing to animate, so the run ends on the next
		// frame.
		if (this.m_CurrentData == null || this.m_NextData == null)
		{
			this.m_State = CardEnpowerBaseDispController.eState.eDirectionEnd;
			return;
		}
		this.m_OldGageRatio = this.m_Gage.GetBarRatio();
		// When a level-up remains, the bar first fills completely.
		if (this.m_CurrentData.lv < this.m_NextData.lv)
		{
			this.m_NextGageRatio = 1f;
		}
		else
		{
			// The ratio comes from three lookups: the rarity plus one gives an evolution entry,
			// that entry gives a level table, and the table's row for the level gives ExpNext. The
			// ratio is then 1 - required / ExpNext. For example, 50 EXP still needed out of an
			// ExpNext of 200 gives 0.75.
			CardParam.Element element = CardParam.Get(this.m_NextData.cardID);
			CardEvolutionParam.Element element2 = CardEvolutionParam.Get((commander_evolution.eID)(element.m_Rarity + 1));
			CardLevelParam.Element element3 = CardLevelParam.Get(element2.m_levelupTableId, this.m_NextData.lv);
			this.m_NextGageRatio = 1f - (float)this.m_NextData.CalcRequireEXPForLvUp() / (float)element3.m_ExpNext;
		}
	}

	private void PlayTextTween()
	{
		this.m_SpriteDirectionText.gameObject.SetActive(true);
		CastleMainManager.ResetTween(this.m_SpriteDirectionText.gameObject, true, 40);
		CastleMainManager.PlayTween(this.m_SpriteDirectionText.gameObject, true, 40);
		SoundManager.Instance.PlaySe(53, 1f, 1f);
	}

	/// <summary>
	/// Ignored once idle, for example after SkipDirection has already drawn the result.
	/// </summary>
	private void OnEndTextTween()
	{
		if (this.m_State == CardEnpowerBaseDispController.eState.eMain)
		{
			return;
		}
		this.m_SpriteDirectionText.gameObject.SetActive(false);
		if (this.m_CurrentData.lv < this.m_NextData.lv)
		{
			// Advances exactly one level per cycle. For example, going from level 5 to level 8
			// runs three text cycles.
			CardData cardData = new CardData(this.m_CurrentData.cardID, this.m_CurrentData.lv + 1, this.m_CurrentData.limitBreakNum);
			cardData.limitBreakNum = this.m_CurrentData.limitBreakNum;
			this.UpdateAddNumDisp(this.m_CurrentData, cardData);
			this.m_CurrentData = cardData;
			// Empties the bar so that the next gage step fills from zero.
			this.m_Gage.AdjustSize(0f, 0f);
		}
		this.m_State = CardEnpowerBaseDispController.eState.eDirectionDisp;
	}

	/// <summary>
	/// Shows the next level's values with the gain beside each one. For example, attack going from
	/// 120 to 128 shows "128" and "+8".
	/// </summary>
	private void UpdateAddNumDisp(CardData currentData, CardData nextData)
	{
		this.m_LabelLevelNum.text = "Lv." + nextData.lv.ToString();
		this.m_LabelAttackNum.text = nextData.attack.ToString();
		this.m_LabelAttackAdd.text = "+" + (nextData.attack - currentData.attack).ToString();
		this.m_LabelSoldierNum.text = nextData.soldier.ToString();
		this.m_LabelSoldierAdd.text = "+" + (nextData.soldier - currentData.soldier).ToString();
		this.m_LabelInteligenceNum.text = nextData.inteligence.ToString();
		this.m_LabelInteligenceAdd.text = "+" + (nextData.inteligence - currentData.inteligence).ToString();
		this.m_LabelDefenceNum.text = nextData.defence.ToString();
		this.m_LabelDefenceAdd.text = "+" + (nextData.defence - currentData.defence).ToString();
	}

	public void UpdateData(CardData data)
	{
		this.m_CurrentData = data;
		// A null card hides the sprites, fills the labels with dashes or empty text, and empties
		// the gage.
		if (data == null)
		{
			this.m_SpriteChara.gameObject.SetActive(false);
			this.m_SpriteBG.gameObject.SetActive(false);
			this.m_SpriteJobIcon.gameObject.SetActive(false);
			this.m_SpriteSpIcon.gameObject.SetActive(false);
			this.m_LabelName.text = "--------";
			this.m_LabelRarity.text = string.Empty;
			this.m_LabelLevelNum.text = string.Empty;
			this.m_LabelAttackNum.text = "----";
			this.m_LabelAttackAdd.text = string.Empty;
			this.m_LabelSoldierNum.text = "----";
			this.m_LabelSoldierAdd.text = string.Empty;
			this.m_LabelInteligenceNum.text = "----";
			this.m_LabelInteligenceAdd.text = string.Empty;
			this.m_LabelDefenceNum.text = "----";
			this.m_LabelDefenceAdd.text = string.Empty;
			this.m_LabelSkill.text = "--------";
			this.m_LabelSkillCastle.text = "--------";
			// The rare-effect sprite is optional and is skipped when it isn't assigned.
			if (this.m_SpriteRareEffect != null)
			{
				this.m_SpriteRareEffect.gameObject.SetActive(false);
			}
			this.m_SpriteFrame.spriteName = this.TEXTURE_NAME_FRAME_NORMAL;
			this.m_Gage.AdjustSize(0f, 0f);
		}
		else
		{
			CardParam.eID cardID = data.cardID;
			CardParam.Element element = CardParam.Get(cardID);
			this.m_SpriteChara.atlas = SmallIconLoader.GetInstance().GetIcon(cardID);
			this.m_SpriteChara.spriteName = CardUtil.CreateCardIconTextureName(element.m_IconTextureID);
			this.m_SpriteChara.gameObject.SetActive(true);
			this.m_SpriteBG.gameObject.SetActive(true);
			this.m_SpriteJobIcon.spriteName = UnitUtil.JOB_ICON_NAME[(int)element.m_JobType];
			this.m_SpriteJobIcon.gameObject.SetActive(true);
			this.m_SpriteSpIcon.gameObject.SetActive(GlobalData.GetInstance().m_SPBushoList.Contains(data.cardID));
			this.m_LabelName.text = element.m_Name;
			this.m_LabelRarity.text = CardUtil.RARITY_NAME[element.m_Rarity];
			// The level label is yellow at maximum level. It turns red only in eCardEnpower mode,
			// when limit break is possible and none has been done yet. Otherwise it shows the
			// plain level.
			if (CardUtil.JudgeMaxLevel(data))
			{
				this.m_LabelLevelNum.text = "Lv.最大";
				this.m_LabelLevelNum.color = Color.yellow;
			}
			else if (CardUtil.JudgeLimitBreakEnable(data))
			{
				this.m_LabelLevelNum.text = "Lv.最大";
				this.m_LabelLevelNum.color = (this.m_DataState != CardEnpowerBaseDispController.eDataState.eCardEnpower) ? Color.yellow : Color.red;
				if (data.limitBreakNum > 0)
				{
					this.m_LabelLevelNum.color = Color.yellow;
				}
			}
			else
			{
				this.m_LabelLevelNum.text = "Lv." + data.lv.ToString();
				this.m_LabelLevelNum.color = Color.yellow;
			}
			// Any limit break already done switches the frame sprite.
			if (data.limitBreakNum > 0)
			{
				this.m_SpriteFrame.spriteName = this.TEXTURE_NAME_FRAME_LIMIT_BREAK;
			}
			else
			{
				this.m_SpriteFrame.spriteName = this.TEXTURE_NAME_FRAME_NORMAL;
			}
			this.m_LabelAttackNum.text = data.attack.ToString();
			this.m_LabelAttackAdd.text = string.Empty;
			this.m_LabelSoldierNum.text = data.soldier.ToString();
			this.m_LabelSoldierAdd.text = string.Empty;
			this.m_LabelInteligenceNum.text = data.inteligence.ToString();
			this.m_LabelInteligenceAdd.text = string.Empty;
			this.m_LabelDefenceNum.text = data.defence.ToString();
			this.m_LabelDefenceAdd.text = string.Empty;
			if (element.m_BattleSkill1 != BattleSkillParam.eID.eInvalid)
			{
				// The skill level shown depends on the card's intelligence.
				BattleSkillParam.Element byIntelligence = BattleSkillParam.GetByIntelligence(element.m_BattleSkill1, data.inteligence);
				this.m_LabelSkill.text = string.Format("{0} Lv.{1}", byIntelligence.m_Name, byIntelligence.m_Lv);
			}
			else
			{
				this.m_LabelSkill.text = "なし";
			}
			// Falls back to the default text when there is no politics skill or the lookup returns
			// null.
			this.m_LabelSkillCastle.text = "なし";
			if (element.m_PoliticsSkill1 != CitySkillParam.eID.eInvalid)
			{
				CitySkillParam.Element byIntelligence2 = CitySkillParam.GetByIntelligence(element.m_PoliticsSkill1, data.inteligence);
				if (byIntelligence2 != null)
				{
					this.m_LabelSkillCastle.text = string.Format("{0} Lv.{1}", byIntelligence2.m_Name, byIntelligence2.m_Lv);
				}
			}
			CardParam.Element element2 = CardParam.Get(data.cardID);
			CardEvolutionParam.Element element3 = CardEvolutionParam.Get((commander_evolution.eID)(element2.m_Rarity + 1));
			CardLevelParam.Element element4 = CardLevelParam.Get(element3.m_levelupTableId, data.lv);
			// Uses the same experience ratio as SetDirectionGageRatio, so the gage shows progress
			// within the current level.
			this.m_Gage.AdjustSize(1f - (float)data.CalcRequireEXPForLvUp() / (float)element4.m_ExpNext, 0f);
			if (this.m_SpriteRareEffect != null)
			{
				string text = CardUtil.CreateIconRareEffectTextureName(element.m_Rarity);
				if (text == null)
				{
					this.m_SpriteRareEffect.gameObject.SetActive(false);
				}
				else
				{
					this.m_SpriteRareEffect.gameObject.SetActive(true);
					this.m_SpriteRareEffect.spriteName = text;
				}
			}
		}
	}

	/// <summary>
	/// A non-null card needs a current card to already be set, because its level is compared. A
	/// null card just redraws the current one.
	/// </summary>
	public void SetNextData(CardData data)
	{
		this.m_NextData = data;
		if (data == null)
		{
			this.UpdateData(this.m_CurrentData);
		}
		else if (this.m_CurrentData.lv < data.lv)
		{
			// A coming level-up previews as a full progress bar, and otherwise the bar shows the
			// target's progress within its level.
			this.m_Gage.AdjustProgressBarSize(1f);
		}
		else
		{
			CardParam.Element element = CardParam.Get(data.cardID);
			CardEvolutionParam.Element element2 = CardEvolutionParam.Get((commander_evolution.eID)(element.m_Rarity + 1));
			CardLevelParam.Element element3 = CardLevelParam.Get(element2.m_levelupTableId, data.lv);
			this.m_Gage.AdjustProgressBarSize(1f - (float)data.CalcRequireEXPForLvUp() / (float)element3.m_ExpNext);
		}
	}

	/// <summary>
	/// Greys the picture, background and frame when flg is false. The labels keep their colours.
	/// </summary>
	public void SetActiveDisp(bool flg)
	{
		this.m_SpriteChara.color = (!flg) ? Color.gray : Color.white;
		this.m_SpriteBG.color = (!flg) ? Color.gray : Color.white;
		this.m_SpriteFrame.color = (!flg) ? Color.gray : Color.white;
	}

	public bool IsPlayDirection()
	{
		return this.m_State != CardEnpowerBaseDispController.eState.eMain;
	}

	/// <summary>
	/// Draws the target card straight away and goes idle, so a late OnEndTextTween does nothing. A
	/// null target shows the placeholders.
	/// </summary>
	public void SkipDirection()
	{
		this.UpdateData(this.m_NextData);
		this.m_State = CardEnpowerBaseDispController.eState.eMain;
	}
}
