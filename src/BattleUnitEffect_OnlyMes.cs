/*
 * Shows a stack of floating labels over a unit that list the status changes a skill applies.
 * SetParam builds the texts and their categories through SetStatusChangeStr, then sets up one
 * label per text with its colour, rising or falling path and staggered delay, and finally plays
 * the root tween. SetStatusChangeStr compares the skill element with the unit's current status
 * change and with the new one to choose between normal, strong and cancelling messages. With
 * tolerance set, it instead walks ten per-target tolerance values. m_skillElem is stored before
 * SetStatusChangeStr runs because that method reads it throughout.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleUnitEffect_OnlyMes : AnimEffectBase
{
	/// <summary>
	/// Category of each message, used by SetParam to choose the label colour and motion.
	/// </summary>
	private enum eTextType
	{
		Up = 0,
		Down = 1,
		OffSetting = 2
	}

	public GameObject m_rootExplain;

	public UILabel[] m_LabelEffect;

	private BattleSkillParam.Element m_skillElem;

	/// <summary>
	/// Local offsets used as the TweenPosition from and to values: up labels rise from 0 to 0.6,
	/// down labels fall from 0.8 to 0.5.
	/// </summary>
	private readonly Vector3 POWERUP_LABELPOS_FROM = new Vector3(0f, 0f, 0f);

	private readonly Vector3 POWERUP_LABELPOS_TO = new Vector3(0f, 0.6f, 0f);

	private readonly Vector3 POWERDOWN_LABELPOS_FROM = new Vector3(0f, 0.8f, 0f);

	private readonly Vector3 POWERDOWN_LABELPOS_TO = new Vector3(0f, 0.5f, 0f);

	public void SetParam(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect d_eff, RDHTypes.StatusChange newSC, int start_index, bool tolerance, BattleUnit unit)
	{
		base.gameObject.transform.position = pos;
		m_skillElem = elem;
		// Every label is hidden first so that none left over from an earlier use stays visible;
		// only the ones filled below are shown again.
		for (int i = 0; i < m_LabelEffect.Length; i++)
		{
			m_LabelEffect[i].gameObject.SetActive(false);
		}
		List<eTextType> textsType = new List<eTextType>();
		List<string> list = SetStatusChangeStr(ref textsType, d_eff, newSC, tolerance, unit);
		int num = 0;
		// j indexes the texts, the types and the labels alike, so labels below start_index stay
		// hidden and the label array needs at least list.Count entries. num counts only the labels
		// shown, so the first one shown gets no delay whatever start_index is.
		for (int j = start_index; j < list.Count; j++)
		{
			m_LabelEffect[j].gameObject.SetActive(true);
			m_LabelEffect[j].text = list[j];
			TweenPosition component = m_LabelEffect[j].GetComponent<TweenPosition>();
			TweenAlpha component2 = m_LabelEffect[j].GetComponent<TweenAlpha>();
			switch (textsType[j])
			{
			case eTextType.Up:
				m_LabelEffect[j].color = BattleUtil.LABELCOLOR_UP;
				component.from = POWERUP_LABELPOS_FROM;
				component.to = POWERUP_LABELPOS_TO;
				break;
			case eTextType.Down:
				m_LabelEffect[j].color = BattleUtil.LABELCOLOR_DOWN;
				component.from = POWERDOWN_LABELPOS_FROM;
				component.to = POWERDOWN_LABELPOS_TO;
				break;
			case eTextType.OffSetting:
				m_LabelEffect[j].color = BattleUtil.LABELCOLOR_OFFSET;
				component.from = POWERUP_LABELPOS_FROM;
				// A cancel label rises half as far as an up label, to (0, 0.3, 0), and is set to
				// scale 0.1.
				component.to = POWERUP_LABELPOS_TO * 0.5f;
				m_LabelEffect[j].transform.localScale = new Vector3(0.1f, 0.1f, 1f);
				break;
			}
			// Alpha starts at 0 so the label stays invisible until its TweenAlpha runs, including
			// during its delay.
			m_LabelEffect[j].alpha = 0f;
			component.duration = 1.15f;
			// Each later label waits 0.5 s more than the one before it in both directions: the
			// third label shown (num 2) waits 1.0 s.
			component.forwardDelay = (float)num * 0.5f;
			component.reverceDelay = (float)num * 0.5f;
			component2.duration = 1.15f;
			component2.forwardDelay = (float)num * 0.5f;
			component2.reverceDelay = (float)num * 0.5f;
			num++;
		}
		if (m_rootExplain != null)
		{
			// The zoom has a floor of 0.75: 0.5 becomes 0.75, while 1.2 is kept.
			if (zoom_scale < 0.75f)
			{
				zoom_scale = 0.75f;
			}
			m_rootExplain.transform.localScale = new Vector3(zoom_scale, zoom_scale, 1f);
		}
		BattleMainManager.PlayTween(m_rootExplain, true, 170);
	}

	private List<string> SetStatusChangeStr(ref List<eTextType> textsType, BattleSkillParam.eDispUnitEffect d_eff, RDHTypes.StatusChange newSC, bool tolerance, BattleUnit unit)
	{
		// A cancel message is chosen when the unit's current value points the opposite way and the
		// same field in newSC is exactly 0.
		RDHTypes.StatusChange statusChange = unit.GetStatusChange();
		List<string> list = new List<string>();
		if (!tolerance)
		{
			// For PowerUp, an attack value above 1 counts as a buff: 1.2 gives the normal text and
			// 1.5 or more the strong one. For PowerDown, a negative value counts as a debuff: -0.3
			// gives the normal text and -0.5 or less the strong one.
			if (m_skillElem.m_Attack > 1f && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				if (statusChange.atk < 0f && newSC.atk == 0f)
				{
					list.Add("武力ダウン 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					if (m_skillElem.m_Attack < 1.5f)
					{
						list.Add("武力 アップ！");
					}
					else
					{
						list.Add("武力 大アップ！");
					}
					textsType.Add(eTextType.Up);
				}
			}
			else if (m_skillElem.m_Attack < 0f && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				// The current attack counts as raised when it is above 1 and as lowered when it is
				// below 0.
				if (statusChange.atk > 1f && newSC.atk == 0f)
				{
					list.Add("武力アップ 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					if (m_skillElem.m_Attack > -0.5f)
					{
						list.Add("武力 ダウン！");
					}
					else
					{
						list.Add("武力 大ダウン！");
					}
					textsType.Add(eTextType.Down);
				}
			}
			if (m_skillElem.m_Diffence > 1f && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				if (statusChange.def < 0f && newSC.def == 0f)
				{
					list.Add("防御ダウン 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					if (m_skillElem.m_Diffence < 1.5f)
					{
						list.Add("防御 アップ！");
					}
					else
					{
						list.Add("防御 大アップ！");
					}
					textsType.Add(eTextType.Up);
				}
			}
			else if (m_skillElem.m_Diffence < 0f && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				if (statusChange.def > 1f && newSC.def == 0f)
				{
					list.Add("防御アップ 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					if (m_skillElem.m_Diffence > -0.5f)
					{
						list.Add("防御 ダウン！");
					}
					else
					{
						list.Add("防御 大ダウン！");
					}
					textsType.Add(eTextType.Down);
				}
			}
			// The unit's job parameters are looked up with the factor type of its own side, chosen
			// by whether it belongs to the own corps.
			int num = ((unit.corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID);
			BattleJobParam.Element element = BattleJobParam.Get(unit.jobType, num);
			int num2 = element.m_defMovement;
			int num3 = unit.maxMove;
			// The current movement is the base value plus the mobility change, clamped to the
			// range MOVE_RANGE_MIN to maxMove. For example, base 3 with a change of -5 and a
			// minimum of 1 gives 1.
			if (unit.GetStatusChange() != null && unit.GetStatusChange().mobility != 0f)
			{
				num2 += (int)unit.GetStatusChange().mobility;
				if (num2 < BattleUtil.MOVE_RANGE_MIN)
				{
					num2 = BattleUtil.MOVE_RANGE_MIN;
				}
				if (num2 > num3)
				{
					num2 = num3;
				}
			}
			// The up message only appears while movement is below the maximum, and the down
			// message only while it is above the minimum. A unit already at the limit gets no
			// movement message.
			if (m_skillElem.m_Move > 0f && num2 < num3 && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				if (statusChange.mobility < 0f && newSC.mobility == 0f)
				{
					list.Add("移動力ダウン 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("移動力アップ！");
					textsType.Add(eTextType.Up);
				}
			}
			else if (m_skillElem.m_Move < 0f && num2 > BattleUtil.MOVE_RANGE_MIN && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				if (statusChange.mobility > 0f && newSC.mobility == 0f)
				{
					list.Add("移動力アップ 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("移動力ダウン！");
					textsType.Add(eTextType.Down);
				}
			}
			// Attack range uses the same base-plus-change clamp and limit checks, with
			// ATTACK_RANGE_MIN and maxAttackRange.
			int num4 = element.m_normalAttackRange;
			int num5 = unit.maxAttackRange;
			if (unit.GetStatusChange() != null && unit.GetStatusChange().range != 0f)
			{
				num4 += (int)unit.GetStatusChange().range;
				if (num4 < BattleUtil.ATTACK_RANGE_MIN)
				{
					num4 = BattleUtil.ATTACK_RANGE_MIN;
				}
				if (num4 > num5)
				{
					num4 = num5;
				}
			}
			if (m_skillElem.m_Range > 0f && num4 < num5 && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				if (statusChange.range < 0f && newSC.range == 0f)
				{
					list.Add("射程ダウン 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					// The range text includes the skill's value itself, for example +1. The down
					// text relies on the value's own minus sign.
					list.Add("射程 +" + m_skillElem.m_Range);
					textsType.Add(eTextType.Up);
				}
			}
			else if (m_skillElem.m_Range < 0f && num4 > BattleUtil.ATTACK_RANGE_MIN && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				if (statusChange.range > 0f && newSC.range == 0f)
				{
					list.Add("射程アップ 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("射程 " + m_skillElem.m_Range);
					textsType.Add(eTextType.Down);
				}
			}
			// Skill points have no cancel check: the sign of the value and the display kind decide
			// the message alone.
			if (m_skillElem.m_EffectSkillPoint > 0 && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				list.Add("スキルターン短縮！");
				textsType.Add(eTextType.Up);
			}
			else if (m_skillElem.m_EffectSkillPoint < 0 && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				list.Add("スキルターン遅延！");
				textsType.Add(eTextType.Down);
			}
			// Skill range and area compare integer values with 0, unlike attack and defence, which
			// treat values above 1 as raised.
			if (m_skillElem.m_ChangeSRange > 0 && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				if (statusChange.skill_range < 0)
				{
					list.Add("スキル射程縮小 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("スキル射程拡大！");
					textsType.Add(eTextType.Up);
				}
			}
			else if (m_skillElem.m_ChangeSRange < 0 && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				if (statusChange.skill_range > 0)
				{
					list.Add("スキル射程拡大 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("スキル射程縮小！");
					textsType.Add(eTextType.Down);
				}
			}
			if (m_skillElem.m_ChangeSArea > 0 && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				if (statusChange.skill_area < 0)
				{
					list.Add("スキル範囲縮小 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("スキル範囲拡大！");
					textsType.Add(eTextType.Up);
				}
			}
			else if (m_skillElem.m_ChangeSArea < 0 && d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
			{
				if (statusChange.skill_area > 0)
				{
					list.Add("スキル範囲拡大 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					list.Add("スキル範囲縮小！");
					textsType.Add(eTextType.Down);
				}
			}
			if (m_skillElem.m_Cure > 0f && d_eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			{
				list.Add("自然回復付与！");
				textsType.Add(eTextType.Up);
			}
			// m_StateChange is read as a bitmask over its low ten bits. With the value 9, only
			// bits 0 and 3 are handled.
			for (int l = 0; l < 10; l++)
			{
				if ((m_skillElem.m_StateChange & (1 << l)) <= 0)
				{
					continue;
				}
				// For PowerDown, bits 0, 1 and 3 add text only when newSC shows that state active,
				// and bits 4 and 6 always add text. For any other display kind, only bit 5 adds
				// text.
				if (d_eff == BattleSkillParam.eDispUnitEffect.PowerDown)
				{
					switch (l)
					{
					case 0:
						if (newSC.seal_skill > 0)
						{
							list.Add("スキル封印！");
						}
						break;
					case 3:
						if (newSC.disable_attack > 0)
						{
							list.Add("攻撃禁止！");
						}
						break;
					case 1:
						if (newSC.disable_counter > 0)
						{
							list.Add("反撃禁止！");
						}
						break;
					case 4:
						list.Add("死の宣告！");
						break;
					case 6:
						list.Add("回復無効！");
						break;
					}
					textsType.Add(eTextType.Down);
					continue;
				}
				if (l == 5)
				{
					list.Add("潜伏！");
				}
				textsType.Add(eTextType.Up);
			}
		}
		else
		{
			// Four parallel ten-entry arrays, tied together by index m: the skill's values, the
			// unit's current values, the new values and the display names.
			float[] array = new float[10] { m_skillElem.m_Skill, m_skillElem.m_Lancer, m_skillElem.m_Cavalry, m_skillElem.m_Archer, m_skillElem.m_Gunner, m_skillElem.m_Ninja, m_skillElem.m_GunCavalry, m_skillElem.m_Head, m_skillElem.m_Tower, m_skillElem.m_FoodStorehouse };
			float[] array2 = new float[10] { statusChange.skill, statusChange.spear, statusChange.horse, statusChange.archer, statusChange.gun, statusChange.ninja, statusChange.gun_horse, statusChange.head, statusChange.tower, statusChange.food_warehouse };
			float[] array3 = new float[10] { newSC.skill, newSC.spear, newSC.horse, newSC.archer, newSC.gun, newSC.ninja, newSC.gun_horse, newSC.head, newSC.tower, newSC.food_warehouse };
			string[] array4 = new string[10] { "攻撃スキル", "槍攻撃", "騎馬攻撃", "弓攻撃", "鉄砲攻撃", "忍び", "騎馬鉄砲", "本陣", "矢倉", "兵糧倉" };
			for (int m = 0; m < array.Length; m++)
			{
				// For DownTolerance, a value above 1 lowers a tolerance: 1.5 gives the normal text
				// and 2 or more the strong one.
				if (array[m] > 1f && d_eff == BattleSkillParam.eDispUnitEffect.DownTolerance)
				{
					if (array2[m] < 0f && array3[m] == 0f)
					{
						list.Add(array4[m] + "耐性ダウン 相殺！");
						textsType.Add(eTextType.OffSetting);
					}
					else
					{
						if (array[m] >= 2f)
						{
							list.Add(array4[m] + "耐性 大ダウン！");
						}
						else
						{
							list.Add(array4[m] + "耐性 ダウン！");
						}
						textsType.Add(eTextType.Down);
					}
				}
				else if (array[m] < 0f && d_eff == BattleSkillParam.eDispUnitEffect.UpTolerance)
				{
					if (array2[m] > 1f && array3[m] == 0f)
					{
						list.Add(array4[m] + "耐性アップ 相殺！");
						textsType.Add(eTextType.OffSetting);
					}
					else
					{
						// For UpTolerance, a value of exactly -1 gives the separate text ending in
						// 無効; other negative values, such as -0.5, give the normal up text.
						if (array[m] == -1f)
						{
							list.Add(array4[m] + " 無効！");
						}
						else
						{
							list.Add(array4[m] + "耐性 アップ！");
						}
						textsType.Add(eTextType.Up);
					}
				}
			}
		}
		return list;
	}
}
