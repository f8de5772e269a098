/*
 * A reusable battle-field effect that shows one skill's result on a unit. The long SetParam scales
 * and places the particle and sprite roots by the zoom and picks or tints particle systems by
 * skill type, effect ID and whether the hit is a delayed follow-up. It then builds status-change
 * labels with staggered tween delays and returns the total delay to the caller. Update advances
 * m_StateCnt each frame, shows a pending recovery number once its time is reached, stops gun
 * particles at fixed times and recolours live particles. Skip fast-forwards the effect: it shows
 * the pending recovery number at once, releases the prevent effects stored in m_effectHandle, and
 * reports the first label still playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 戦場のエフェクト
/// </summary>
public class BattleUnitEffect : AnimEffectBase
{
	public GameObject m_rootParticle;						//Particle使用時のオブジェクト
	public GameObject m_rootSprite;							//Sprite使用時のオブジェクト
	public GameObject m_rootExplain;						//解説テキストのオブジェクト
	/// <summary>
	/// SetParam always scales indexes 0 to 2, so at least three entries are needed; the gun path
	/// also uses indexes 3 and 5 to 7, and Update uses indexes 3 and 4.
	/// </summary>
	public UnityEngine.ParticleSystem[] m_particles;		//エフェクト
	/// <summary>
	/// Each text from SetStatusChangeStr takes the label at the same index, so this array must be
	/// at least as long as the text list. Every label needs TweenPosition and TweenAlpha
	/// components.
	/// </summary>
	public UILabel[] m_LabelEffect;							//表示ラベル

	public UISprite m_Busho;								//武将のアイコン

	/// <summary>
	/// Set only by the long SetParam; Update checks for null before reading effect IDs or colours
	/// from it.
	/// </summary>
	private BattleSkillParam.Element m_skillElem = null;	//スキルの情報

	/// <summary>
	/// Set by the caller before SetParam. It enables the per-skill particle setup and Update's
	/// particle work, and it stops the status-change height offset from applying.
	/// </summary>
	public bool dispDamageSkill{get; set;}					//主にダメージを与えるスキルか

	/// <summary>
	/// The label category for each status text. SetParam picks the colour and tween path from it,
	/// and Prevent and Prevent_End also add extra delay before the next label.
	/// </summary>
	private enum eTextType
	{
		Up,
		Down,
		OffSetting,
		Prevent,
		Prevent_End,
	}

	// アップ時のラベル位置
	readonly Vector3 POWERUP_LABELPOS_FROM = new Vector3(0.0f, -0.1f, 0.0f);
	/// <summary>
	/// Up labels rise in local y from -0.1 to 0.4; OffSetting labels share the start point but stop
	/// at half the end height, 0.2.
	/// </summary>
	readonly Vector3 POWERUP_LABELPOS_TO = new Vector3(0.0f, 0.4f, 0.0f);
	readonly Vector3 POWERUP_LABELPOS_TO_DOWNSKILL = new Vector3(0.0f, 0.1f, 0.0f);

	// ダウン時のラベル位置
	readonly Vector3 POWERDOWN_LABELPOS_FROM = new Vector3(0.0f, 0.6f, 0.0f);
	/// <summary>
	/// Down labels fall in local y from 0.6 to 0.1, the opposite direction to up labels.
	/// </summary>
	readonly Vector3 POWERDOWN_LABELPOS_TO = new Vector3(0.0f, 0.1f, 0.0f);
	readonly Vector3 POWERDOWN_LABELPOS_TO_DOWNSKILL = new Vector3(0.0f, 0.1f, 0.0f);

	/// <summary>
	/// Seconds since the last SetParam, advanced in Update. It drives the recovery timing, the gun
	/// particle stops and Skip's label check.
	/// </summary>
	private float m_StateCnt = 0;
	/// <summary>
	/// Becomes true once the recovery number has been shown, so Update and Skip together show it at
	/// most once per SetParam.
	/// </summary>
	private bool m_bDispRecov = false;
	/// <summary>
	/// Value passed to ActivateNumericsEffect when the recovery number appears.
	/// </summary>
	private int m_recovNum = 0;
	/// <summary>
	/// The m_StateCnt time at which the recovery number appears; zero means no recovery is pending.
	/// </summary>
	private float m_recovCnt = 0;
	private Vector3 m_recovPos;
	
	// 遅延攻撃するかどうか
	private bool m_delayAttackSkill = false;

	// エフェクトを停止させる際に返却が必要な管理用ハンドル
	private List<int> m_effectHandle = new List<int>();

	/// <summary>
	/// Sets up the effect for the target targets[idx] and returns how many seconds its status
	/// labels need. Recovery and Attack effects return 0 before any label is built.
	/// </summary>
	public float SetParam(
		Vector3 pos,
		float zoom_scale,
		BattleSkillParam.Element elem,
		BattleSkillParam.eDispUnitEffect eff,
		Vector3 numPos,
		int dispValue,
		BattleUnit skill_user,
		RDHTypes.StatusChange newSC,
		Vector2 t_pos,
		BattleUnit[] targets,
		int idx,
		int atk_num
	)
	{
		// Resetting both counters restarts Update's timings from zero and drops any recovery still
		// pending from an earlier use.
		m_recovCnt = 0;
		m_StateCnt = 0;
		m_skillElem = elem;// スキルの情報を記憶
		gameObject.transform.position = pos;
		m_delayAttackSkill = false;

		// Example: with m_AttackNum 1, an atk_num of 2 marks the hit as delayed.
		if (atk_num > m_skillElem.m_AttackNum)
		{
			m_delayAttackSkill = true;
		}

		// エフェクトのサイズを変える
		int rate = 1;
		// rate is 1, so particleRate equals zoom_scale.
		float particleRate = rate * zoom_scale;

		float oldParticleSize = m_particles[0].startSize;

		// エフェクトのサイズを変更
		int skillAreaID = skill_user.skillAreaID;
		// True when the skill applies any status change and is not a damage skill; it raises the
		// particle root below.
		bool bDispStateChange = (BattleSkillParam.GetCnt_StatusChange(elem, false, 0) > 0 && !dispDamageSkill);

		for (int i=0; i<3; ++i)
		{
			m_particles[i].startSize *= particleRate;
			m_particles[i].gravityModifier *= particleRate;
			m_particles[i].startSpeed *= particleRate;
		}
		
		Vector3 kingParticleSize = m_particles[2].transform.localScale;
		// Particle 2 is also scaled through its transform, not only by its size and speed.
		m_particles[2].transform.localScale = new Vector3(kingParticleSize.x*particleRate, kingParticleSize.y*particleRate, kingParticleSize.z*particleRate);

		// Example heights: PowerUp gives 0.05, PowerDown or a status change gives 0.45, and
		// PowerUp with a status change gives 0.25. The result is multiplied by zoom, so PowerDown
		// at zoom 2 gives 0.9.
		float yPos = 0.25f;
		if (eff == BattleSkillParam.eDispUnitEffect.PowerUp)
			yPos -= 0.2f;

		if (eff == BattleSkillParam.eDispUnitEffect.PowerDown || bDispStateChange)
			yPos += 0.2f;
		
		m_rootParticle.transform.localPosition = new Vector3(0, yPos*zoom_scale, 0);
		
		if (m_rootSprite != null)
		{
			m_rootSprite.transform.localScale = new Vector3(zoom_scale, zoom_scale, 1);
		}
		// For damage skills, the skill type decides which particle systems run and which colours
		// they use.
		if (dispDamageSkill)
		{
			// ダメージを与えるスキルにより色を変える
			switch (elem.m_Type)
			{
			case BattleSkillParam.eSkillType.AreaAttack_CloseRange:
				// A name match selects particle 0 instead of particle 2.
				if (elem.m_Name.Contains("水攻め"))
				{
					m_particles[0].gameObject.SetActive(true);
					m_particles[2].gameObject.SetActive(false);
				}
				else
				{
					m_particles[2].gameObject.SetActive(true);
					m_particles[0].gameObject.SetActive(false);

					if (m_rootSprite != null)
					{
						// The sprite root is hidden for zero-range skills that are not all-area,
						// and for effect ID 6.
						if ((elem.m_SkillRange == 0 && elem.m_AreaID != BattleSkillParam.SkillAllRange_All) ||
							elem.m_EffectID == 6)
						{
							m_rootSprite.SetActive(false);
						}
					}
				}
				// m_Sprites is inherited from AnimEffectBase. Only the first sprite is tinted, and
				// its current alpha is kept.
				if (m_Sprites.Length > 0)
				{
					// まだ遅延発動しない？
					if (m_delayAttackSkill == false)
					{
						if (m_skillElem.m_EffectColor != BattleSkillParam.eEffectColor.None)
						{
							m_Sprites[0].color = BattleSkillParam.GetEffectColor(m_skillElem.m_EffectColor, m_Sprites[0].color.a);
						}
					}
					else
					{
						if (m_skillElem.m_DelayEffectColor != BattleSkillParam.eEffectColor.None)
						{
							m_Sprites[0].color = BattleSkillParam.GetEffectColor(m_skillElem.m_DelayEffectColor, m_Sprites[0].color.a);
						}
					}
				}
				break;
			case BattleSkillParam.eSkillType.AreaAttack_Bow:
				if (2 == m_skillElem.m_EffectID)
				{
					// Bow effect 2 widens with the area scale. A scale of 1 gives x 0.5 and
					// emission 64; a scale of 3 gives x 2.0 and emission 128.
					int additionalScale = BattleSkillParam.GetScaleFromAreaID(skill_user.skillAreaID, t_pos, targets, elem.m_SPAreaID);

					m_particles[2].transform.localScale = new Vector3(0.5f + (additionalScale - 1) * 0.75f, 1.0f, 0.0f);
					m_particles[2].emissionRate = 32 + (additionalScale * 32);

					if (m_delayAttackSkill == false)
					{
						m_particles[2].startColor = BattleSkillParam.GetEffectColor(m_skillElem.m_EffectColor);
					}
					else
					{
						m_particles[2].startColor = BattleSkillParam.GetEffectColor(m_skillElem.m_DelayEffectColor);
					}
				}
				break;
			case BattleSkillParam.eSkillType.AreaAttack_Gun:
				// For a delayed gun hit, the effect ID and the colour are swapped together.
				int efID = m_skillElem.m_EffectID;
				Color32 setColor = BattleSkillParam.GetEffectColor(m_skillElem.m_EffectColor);
				
				if (m_delayAttackSkill == true)
				{
					efID = m_skillElem.m_DelayEffectID;
					setColor = BattleSkillParam.GetEffectColor(m_skillElem.m_DelayEffectColor);
				}
				
				// いらないエフェクトは殺しておく
				switch(efID)
				{
					case 3:
						m_particles[2].startColor = setColor;
						m_particles[2].Play();
						m_particles[5].gameObject.SetActive(false);
						m_particles[6].gameObject.SetActive(false);
						m_particles[7].gameObject.SetActive(false);
						break;
					case 16:
						m_particles[2].startColor = setColor;
						m_particles[2].Play();
						m_particles[5].startColor = setColor;
						m_particles[5].Play();
						m_particles[6].gameObject.SetActive(false);
						m_particles[7].gameObject.SetActive(false);
						break;
					case 17:
						m_particles[2].startColor = setColor;
						m_particles[2].Play();
						m_particles[7].startColor = setColor;
						m_particles[7].Play();
						m_particles[5].gameObject.SetActive(false);
						m_particles[6].gameObject.SetActive(false);
						break;
					case 18:
						m_particles[5].startColor = setColor;
						m_particles[5].Play();
						m_particles[6].startColor = setColor;
						m_particles[6].Play();
						m_particles[2].gameObject.SetActive(false);
						m_particles[7].gameObject.SetActive(false);
						break;
					case 19:
						m_particles[2].startColor = setColor;
						m_particles[2].Play();
						m_particles[5].startColor = setColor;
						m_particles[5].Play();
						m_particles[6].startColor = setColor;
						m_particles[6].Play();
						m_particles[7].startColor = setColor;
						m_particles[7].Play();
					break;
				}
				
				// Particle 3 gets a larger particle limit whenever the active colour is set.
				if (m_delayAttackSkill == false)
				{
					if (m_skillElem.m_EffectColor != BattleSkillParam.eEffectColor.None)
					{
						m_particles[3].maxParticles = 192;	// 色のパーティクル数をあげる
					}
				}
				else
				{
					if (m_skillElem.m_DelayEffectColor != BattleSkillParam.eEffectColor.None)
					{
						m_particles[3].maxParticles = 192;	// 色のパーティクル数をあげる
					}
				}
				break;
			}
		}

		// 回復待ち
		if (eff == BattleSkillParam.eDispUnitEffect.Recovery && dispValue > 0)
		{
			m_bDispRecov = false;
			m_recovCnt = 2.5f; // 開始地点が遅いので調整
			m_recovNum = dispValue;
			m_recovPos = numPos;
			return 0;
		}

		// A Recovery with no value, or an Attack, shows no status labels.
		if (eff == BattleSkillParam.eDispUnitEffect.Recovery || eff == BattleSkillParam.eDispUnitEffect.Attack)
		{
			return 0.0f;
		}

		// ステータステキストを補整しつつ表示
		List<eTextType> textsType = new List<eTextType>();
		// SetStatusChangeStr hides every label first and fills textsType in step with the returned
		// texts.
		List<string> texts = SetStatusChangeStr(targets[idx], newSC, eff, ref textsType);
		float textDelay = 0.0f;

		for (int i = 0; i < texts.Count; i++)
		{
			m_LabelEffect[i].gameObject.SetActive(true);
			m_LabelEffect[i].text = texts[i];

			TweenPosition tweenPos = m_LabelEffect[i].GetComponent<TweenPosition>();
			TweenAlpha tweenAlpha = m_LabelEffect[i].GetComponent<TweenAlpha>();

			switch (textsType[i])
			{
			case eTextType.Up:
				m_LabelEffect[i].color = BattleUtil.LABELCOLOR_UP;
				tweenPos.from = POWERUP_LABELPOS_FROM;
				tweenPos.to = POWERUP_LABELPOS_TO;
				break;
			case eTextType.Down:
				m_LabelEffect[i].color = BattleUtil.LABELCOLOR_DOWN;
				tweenPos.from = POWERDOWN_LABELPOS_FROM;
				tweenPos.to = POWERDOWN_LABELPOS_TO;
				break;
			case eTextType.OffSetting:
				m_LabelEffect[i].color = BattleUtil.LABELCOLOR_OFFSET;
				tweenPos.from = POWERUP_LABELPOS_FROM;
				tweenPos.to = POWERUP_LABELPOS_TO * 0.5f;
				m_LabelEffect[i].transform.localScale = new Vector3(0.1f, 0.1f, 1);
				break;
			}

			// Labels start transparent; the alpha tween fades them in after their delay.
			m_LabelEffect[i].alpha = 0.0f;
			tweenPos.forwardDelay = textDelay;
			tweenPos.reverceDelay = textDelay;

			tweenAlpha.forwardDelay = textDelay;
			tweenAlpha.reverceDelay = textDelay;

			// Each label starts 0.95 s after the previous one, and Prevent or Prevent_End add 2.0
			// or 3.5 more. Example: Down, Prevent, Up get delays 0, 0.95 and 3.9, and the method
			// returns 4.85.
			textDelay += 0.95f;

			// 封印系 挙動が変わるので遅延を大きくとる
			if (textsType[i] == eTextType.Prevent)
			{
				textDelay += 2.0f;
			}
			else if (textsType[i] == eTextType.Prevent_End)
			{
				textDelay += 3.5f;
			}
		}

		// The minimum of 0.75 changes only this local copy of zoom_scale and affects only the
		// explain panel.
		if (m_rootExplain != null)
		{
			// やや見にくいので、やや強引に最低値を設定
			if (zoom_scale < 0.75f)
				zoom_scale = 0.75f;
			m_rootExplain.transform.localScale = new Vector3(zoom_scale, zoom_scale, 1);
			BattleMainManager.PlayTween(m_rootExplain, true, 170);
		}
		return textDelay;
	}

	// ステータス変化を文字にして言わせる
	private List<string> SetStatusChangeStr(BattleUnit unit, RDHTypes.StatusChange newSC, BattleSkillParam.eDispUnitEffect eff, ref List<eTextType> textsType)
	{
		RDHTypes.StatusChange oldSC = unit.GetStatusChange();
		List<string> texts = new List<string>();

		// ラベルを一旦すべて非表示にする
		for(int i = 0; i < m_LabelEffect.Length; i++)
		{
			m_LabelEffect[i].gameObject.SetActive(false);
		}

		// For attack, a value above 1 counts as a buff: below 1.5 gives the normal up text, and
		// 1.5 or more gives the big one.
		if (m_skillElem.m_Attack > 1.0f && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			// プラス変化の場合
			if (oldSC.atk < 0 && newSC.atk == 0)
			{
				texts.Add("武力ダウン 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				if (m_skillElem.m_Attack < 1.5f)
				{
					texts.Add("武力 アップ！");
				}
				else
				{
					texts.Add("武力 大アップ！");
				}
				textsType.Add(eTextType.Up);
			}
		}
		else if (m_skillElem.m_Attack < 0.0f && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			if (oldSC.atk > 1 && newSC.atk == 0)
			{
				// プラス変化の場合
				texts.Add("武力アップ 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				if (m_skillElem.m_Attack > -0.5f)
				{
					texts.Add("武力 ダウン！");
				}
				else
				{
					texts.Add("武力 大ダウン！");
				}
				textsType.Add(eTextType.Down);
			}
		}

		if (m_skillElem.m_Diffence > 1.0f && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			// プラス変化の場合
			if (oldSC.def < 0 && newSC.def == 0)
			{
				texts.Add("防御ダウン 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				if (m_skillElem.m_Diffence < 1.5f)
				{
					texts.Add("防御 アップ！");
				}
				else
				{
					texts.Add("防御 大アップ！");
				}
				textsType.Add(eTextType.Up);
			}
		}
		else if (m_skillElem.m_Diffence < 0.0f && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			if (oldSC.def > 1 && newSC.def == 0)
			{
				// プラス変化の場合
				texts.Add("防御アップ 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				if (m_skillElem.m_Diffence > -0.5f)
				{
					texts.Add("防御 ダウン！");
				}
				else
				{
					texts.Add("防御 大ダウン！");
				}
				textsType.Add(eTextType.Down);
			}
		}

		// Job parameters are looked up with the factor type of the unit's own side.
		int playerFactorTypeID = (unit.corps == BattleMainManager.Instance.ownCorps) ?
			BattleEntryInfo.playerFactorTypeID : BattleEntryInfo.enemyFactorTypeID;
		BattleJobParam.Element jobElem = BattleJobParam.Get(unit.jobType, playerFactorTypeID);
		// oldMove is the job's default movement plus any current mobility change, clamped to
		// between MOVE_RANGE_MIN and the unit's maxMove.
		int oldMove = jobElem.m_defMovement;
		int defMove = unit.maxMove;

		// 移動力補正ステータスがかかっている場合
		if (unit.GetStatusChange() != null && unit.GetStatusChange().mobility != 0)
		{
			oldMove += (int)unit.GetStatusChange().mobility;
			if (oldMove < BattleUtil.MOVE_RANGE_MIN)
				oldMove = BattleUtil.MOVE_RANGE_MIN;

			if (oldMove > defMove)
				oldMove = defMove;
		}
		
		// A move buff is listed only while the unit is below maxMove.
		if (m_skillElem.m_Move > 0 && oldMove < defMove && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			// プラス変化の場合
			if (oldSC.mobility < 0 && newSC.mobility == 0)
			{
				texts.Add("移動力ダウン 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				// The shown amount drops whatever would pass maxMove. With oldMove 4, m_Move 2 and
				// maxMove 5, the overflow is 1 and the label reads +1.
				int value = oldMove + (int)m_skillElem.m_Move - defMove;
				if (value < 0)
					value = 0;

				texts.Add("移動力 +" + (m_skillElem.m_Move - value));
				textsType.Add(eTextType.Up);
			}
		}
		else if (m_skillElem.m_Move < 0 && oldMove > BattleUtil.MOVE_RANGE_MIN && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			if (oldSC.mobility > 0 && newSC.mobility == 0)
			{
				// プラス変化の場合
				texts.Add("移動力アップ 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				// If oldMove + m_Move stays above zero, the full m_Move is shown. With oldMove 3
				// and m_Move -2 the label reads -2; only a sum of zero or less changes the shown
				// amount.
				int value = oldMove + (int)m_skillElem.m_Move;
				if (value <= 0)
					value = value - BattleUtil.MOVE_RANGE_MIN;
				else if (value > 0)
					value = 0;

				texts.Add("移動力 " + (m_skillElem.m_Move - value));
				textsType.Add(eTextType.Down);
			}
		}

		// Attack range uses the same clamp as movement, between ATTACK_RANGE_MIN and
		// maxAttackRange.
		int oldAtkRange = jobElem.m_normalAttackRange;
		int defAtkRange = unit.maxAttackRange;

		// 射程距離補正ステータスがかかっている場合
		if (unit.GetStatusChange() != null && unit.GetStatusChange().range != 0)
		{
			oldAtkRange += (int)unit.GetStatusChange().range;
			if (oldAtkRange < BattleUtil.ATTACK_RANGE_MIN)
				oldAtkRange = BattleUtil.ATTACK_RANGE_MIN;

			if (oldAtkRange > defAtkRange)
				oldAtkRange = defAtkRange;
		}

		if (m_skillElem.m_Range > 0 && oldAtkRange < defAtkRange && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			// プラス変化の場合
			if (oldSC.range < 0 && newSC.range == 0)
			{
				texts.Add("射程ダウン 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				// Example: range 2, a buff of 2 and a maximum of 3 give an overflow of 1, so the
				// label reads +1.
				int value = oldAtkRange + (int)m_skillElem.m_Range - defAtkRange;
				if (value < 0)
					value = 0;

				texts.Add("射程 +" + (m_skillElem.m_Range - value));
				textsType.Add(eTextType.Up);
			}
		}
		else if (m_skillElem.m_Range < 0 && oldAtkRange > BattleUtil.ATTACK_RANGE_MIN && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			// マイナス変化の場合
			if (oldSC.range > 0 && newSC.range == 0)
			{
				texts.Add("射程アップ 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				int value = oldAtkRange + (int)m_skillElem.m_Range;
				if (value <= 0)
					value = value - BattleUtil.ATTACK_RANGE_MIN;
				else if (value > 0)
					value = 0;

				texts.Add("射程 " + (m_skillElem.m_Range - value));
				textsType.Add(eTextType.Down);
			}
		}

		// Only the sign of the skill-point effect is used; the amount is not shown.
		if (m_skillElem.m_EffectSkillPoint > 0 && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			texts.Add("スキルターン短縮！");
			textsType.Add(eTextType.Up);
		}
		else if (m_skillElem.m_EffectSkillPoint < 0 && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			texts.Add("スキルターン遅延！");
			textsType.Add(eTextType.Down);
		}

		if (m_skillElem.m_ChangeSRange > 0 && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			// プラス変化の場合
			if (oldSC.skill_range < 0 && newSC.skill_range == 0)
			{
				texts.Add("スキル射程縮小 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				texts.Add("スキル射程拡大！");
				textsType.Add(eTextType.Up);
			}
		}
		else if (m_skillElem.m_ChangeSRange < 0 && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			// マイナス変化の場合
			if (oldSC.skill_range > 0 && newSC.skill_range == 0)
			{
				texts.Add("スキル射程拡大 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				texts.Add("スキル射程縮小！");
				textsType.Add(eTextType.Down);
			}
		}

		if (m_skillElem.m_ChangeSArea > 0 && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			// プラス変化の場合
			if (oldSC.skill_area < 0 && newSC.skill_area == 0)
			{
				texts.Add("スキル範囲縮小 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				texts.Add("スキル範囲拡大！");
				textsType.Add(eTextType.Up);
			}
		}
		else if (m_skillElem.m_ChangeSArea < 0 && eff == BattleSkillParam.eDispUnitEffect.PowerDown)
		{
			// マイナス変化の場合
			if (oldSC.skill_area > 0 && newSC.skill_area == 0)
			{
				texts.Add("スキル範囲拡大 相殺！");
				textsType.Add(eTextType.OffSetting);
			}
			else
			{
				texts.Add("スキル範囲縮小！");
				textsType.Add(eTextType.Down);
			}
		}

		// 自然HP回復付与
		if (m_skillElem.m_Cure > 0 && eff == BattleSkillParam.eDispUnitEffect.PowerUp)
		{
			texts.Add("自然回復付与！");
			textsType.Add(eTextType.Up);
		}


		// Checks bits 0 to 9 of m_StateChange. PowerDown reacts to bits 0, 1, 3, 4 and 6, and any
		// other effect reacts only to bit 5.
		for (int i = 0; i < 10; i++)
		{
			if ((m_skillElem.m_StateChange & (1 << i)) > 0)
			{
				if (eff == BattleSkillParam.eDispUnitEffect.PowerDown)
				{
					// prevLineCnt is the index of the last text so far, never below 0, so the
					// messages line up with that label's delay. With two earlier texts it is 1,
					// giving messages at 1.5 s and 3.35 s.
					int prevLineCnt = texts.Count - 1;
					prevLineCnt = Mathf.Max(0, prevLineCnt);

					switch (i)
					{
					case 0:
						// A protected unit gets a unit message instead of a normal label, and the
						// blank text only reserves a delay slot. When newSC ends the protection, a
						// second message follows and Prevent_End lengthens the delay.
						if (oldSC.prevent_seal_skill > 0)
						{
							// 遅延する回数分の改行をしておく
							texts.Add("");
							unit.UnitMessage("スキル封印 無効！", prevLineCnt * 0.95f + 0.55f, BattleUtil.LABELCOLOR_OFFSET, 8f);

							// 封印解除時だけ、遅延で態々もう一つ文字を生成する
							if (newSC.prevent_seal_skill == 0)
							{
								unit.UnitMessage("スキル封印 無効解除！", prevLineCnt * 0.95f + 2.4f, BattleUtil.LABELCOLOR_DOWN, 8f);
								textsType.Add(eTextType.Prevent_End);
							}
							else
							{
								textsType.Add(eTextType.Prevent);
							}

							// 明らかに射程とか変更されないと、気付けないのでダメージ前にエフェクト
							m_effectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivatePreventEffect(unit.transform.position, m_skillElem, prevLineCnt * 0.95f, newSC.prevent_seal_skill == 0));
						}
						else
						{
							texts.Add("スキル封印！");
							textsType.Add(eTextType.Down);
						}
						break;
					// Same pattern as bit 0, for the counter-attack ban and its protection.
					case 1:
						if (oldSC.prevent_disable_counter > 0)
						{
							// 遅延する回数分の改行をしておく
							texts.Add("");
							unit.UnitMessage("反撃禁止 無効！", prevLineCnt * 0.95f + 0.55f, BattleUtil.LABELCOLOR_OFFSET, 8f);

							// 封印解除時だけ、遅延で態々もう一つ文字を生成する
							if (newSC.prevent_disable_counter == 0)
							{
								unit.UnitMessage("反撃禁止 無効解除！", prevLineCnt * 0.95f + 2.4f, BattleUtil.LABELCOLOR_DOWN, 8f);
								textsType.Add(eTextType.Prevent_End);
							}
							else
							{
								textsType.Add(eTextType.Prevent);
							}

							// 明らかに射程とか変更されないと、気付けないのでダメージ前にエフェクト
							m_effectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivatePreventEffect(unit.transform.position, m_skillElem, prevLineCnt * 0.95f, newSC.prevent_disable_counter == 0));
						}
						else
						{
							texts.Add("反撃禁止！");
							textsType.Add(eTextType.Down);
						}
						break;
					// Same pattern as bit 0, for the attack ban and its protection.
					case 3:
						if (oldSC.prevent_disable_attack > 0)
						{
							// 遅延する回数分の改行をしておく
							texts.Add("");
							unit.UnitMessage("攻撃禁止 無効！", prevLineCnt * 0.95f + 0.55f, BattleUtil.LABELCOLOR_OFFSET, 8f);

							// 封印解除時だけ、遅延で態々もう一つ文字を生成する
							if (newSC.prevent_disable_attack == 0)
							{
								unit.UnitMessage("攻撃禁止 無効解除！", prevLineCnt * 0.95f + 2.4f, BattleUtil.LABELCOLOR_DOWN, 8f);
								textsType.Add(eTextType.Prevent_End);
							}
							else
							{
								textsType.Add(eTextType.Prevent);
							}

							// 明らかに射程とか変更されないと、気付けないのでダメージ前にエフェクト
							m_effectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivatePreventEffect(unit.transform.position, m_skillElem, prevLineCnt * 0.95f, newSC.prevent_disable_attack == 0));
						}
						else
						{
							texts.Add("攻撃禁止！");
							textsType.Add(eTextType.Down);
						}
						break;
					// Bits 4 and 6 have no protection check and always add a down label.
					case 4:
						texts.Add("死の宣告！");
						textsType.Add(eTextType.Down);
						break;
					case 6:
						texts.Add("回復無効！");
						textsType.Add(eTextType.Down);
						break;
					}
				}
				else
				{
					switch (i)
					{
					case 5:
						texts.Add("潜伏！");
						textsType.Add(eTextType.Up);
						break;
					}
				}
			}
		}

		return texts;
	}

	/// <summary>
	/// 戦闘計算中のエフェクト
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="zoom_scale"></param>
	/// <param name="numPos"></param>
	/// <param name="dispValue"></param>
	public void SetParam(Vector3 pos,
		float zoom_scale,
		Vector3 numPos,
		int dispValue)
	{
		// Used during battle calculation. It leaves m_skillElem, the labels and the per-skill
		// particle setup untouched and always queues the recovery number at 2.5 s, whatever
		// dispValue is.
		m_StateCnt = 0;
		gameObject.transform.position = pos;

		// エフェクトのサイズを変える
		int rate = 1;
		float particleRate = rate * zoom_scale;
		
		float oldParticleSize = m_particles[0].startSize;
		
		// エフェクトのサイズを変更
		for (int i=0; i<3; ++i)
		{
			m_particles[i].startSize *= particleRate;
			m_particles[i].gravityModifier *= particleRate;
			m_particles[i].startSpeed *= particleRate;
		}

		Vector3 kingParticleSize = m_particles[2].transform.localScale;
		m_particles[2].transform.localScale = new Vector3(kingParticleSize.x*particleRate, kingParticleSize.y*particleRate, kingParticleSize.z*particleRate);

		float yPos = 0.25f;
		// The height is fixed at 0.25 times zoom, with none of the power-up or power-down offsets.
		m_rootParticle.transform.localPosition = new Vector3(0, yPos*zoom_scale, 0);

		if (m_rootSprite != null)
		{
			m_rootSprite.transform.localScale = new Vector3(zoom_scale, zoom_scale, 1);
		}
	
		m_bDispRecov = false;
		m_recovCnt = 2.5f; // 開始地点が遅いので調整
		m_recovNum = dispValue;
		m_recovPos = numPos;
	
	}
	/// <summary>
	/// Returns the index of the first active label whose tween is not yet done, meaning m_StateCnt
	/// is below its delay plus 1.7, or -1 if there is none. With delays 0 and 0.95 at m_StateCnt
	/// 2.0 it returns 1. It does not stop any tween itself.
	/// </summary>
	public int Skip()
	{
		int ret = -1;
		// とりあえず一番最初に再生するものを待機する
		for (int i = 0; i < m_LabelEffect.Length; i++)
		{
			if (!m_LabelEffect[i].gameObject.activeSelf)
			{
				continue;
			}

			TweenPosition tweenPos = m_LabelEffect[i].GetComponent<TweenPosition>();
			TweenAlpha tweenAlpha = m_LabelEffect[i].GetComponent<TweenAlpha>();
			if (m_StateCnt < tweenPos.forwardDelay + 1.7f)
			{
				ret = i;
				break;
			}
		}

		// 回復
		if (!m_bDispRecov && m_recovCnt > 0)
		{
			m_bDispRecov = true;
			BattleAnimEffectManager.Instance.ActivateNumericsEffect(m_recovNum, 0, m_recovPos, BattleMainManager.Instance.m_battleEffectRoot,NumericsEffect.eNumColor.Recovery, 0.125f);
		}

		// 封印エフェクトの禁止
		if(m_effectHandle.Count > 0)
		{
			foreach(int handle in m_effectHandle)
			{
				BattleMainManager.Instance.m_animEffectManager.Deactivate(handle);
			}
			m_effectHandle.Clear();
		}

		return ret;
	}

	private void Update()
	{
		// Update is the only place the timer advances, so every timed step depends on this
		// component staying enabled.
		m_StateCnt += Time.deltaTime;
		if (m_skillElem != null && dispDamageSkill)
		{
			// These stops check m_EffectID even for delayed hits.
			if (m_skillElem.m_EffectID == 3 ||
				m_skillElem.m_EffectID == 16 ||
				m_skillElem.m_EffectID == 17 ||
				m_skillElem.m_EffectID == 18 ||
				m_skillElem.m_EffectID == 19)
			{
				// Gun particle 3 stops emitting after 2.1 s and particle 4 after 2.9 s.
				if (m_StateCnt > 2.1f && m_particles[3].isPlaying)
				{
					// パーティクル生成を一旦止める
					m_particles[3].Stop();
				}
				
				if (m_StateCnt > 2.9f && m_particles[4].isPlaying)
				{
					// パーティクル生成を一旦止める
					m_particles[4].Stop();
				}
			}
		}

		// 回復待ち
		if (!m_bDispRecov && m_recovCnt > 0 && m_StateCnt >= m_recovCnt)
		{
			m_bDispRecov = true;
			BattleAnimEffectManager.Instance.ActivateNumericsEffect(m_recovNum, 0, m_recovPos, BattleMainManager.Instance.m_battleEffectRoot, NumericsEffect.eNumColor.Recovery, 0.125f);
		}

		// Runs only when the normal colour is set; a delayed hit then takes its ID and colour from
		// the delay fields.
		if (dispDamageSkill && m_skillElem != null &&
			m_skillElem.m_EffectColor != BattleSkillParam.eEffectColor.None)
		{
			ParticleSystem.Particle[] ps;
			int num = 0;

			int effecrID = m_delayAttackSkill ? m_skillElem.m_DelayEffectID : m_skillElem.m_EffectID;
			BattleSkillParam.eEffectColor effectColor = m_delayAttackSkill ? m_skillElem.m_DelayEffectColor : m_skillElem.m_EffectColor;
			
			if (effectColor != BattleSkillParam.eEffectColor.None)
			{
				// アニメーションを通常エフェクト色で変更
				Color32 pushedColor = Color.white;
				// Colours not listed stay white; green also lowers alpha to 192.
				switch (effectColor)
				{
				case BattleSkillParam.eEffectColor.Red:
					pushedColor = new Color32(255, 64, 64, 255);
					break;
				case BattleSkillParam.eEffectColor.Yellow:
					pushedColor = new Color32(255, 255, 64, 255);
					break;
				case BattleSkillParam.eEffectColor.Green:
					pushedColor = new Color32(196, 255, 64, 192);
					break;
				case BattleSkillParam.eEffectColor.Blue:
					pushedColor = new Color32(64, 200, 255, 255);
					break;
				}

				// ID 2 does nothing here because its colour was set once through startColor. ID 1
				// recolours systems 2 and 1 while 2 is playing, and the gun IDs recolour system 3.
				switch (effecrID)
				{
				case 2:
					break;
				case 1:
					if (m_particles[2].isPlaying)
					{
						// Live particles are copied into a buffer sized to the current count,
						// recoloured, and only the num copied back are written.
						ps = new ParticleSystem.Particle[m_particles[2].particleCount];
						num = m_particles[2].GetParticles(ps);
						for (int i = 0; i < num; i++)
						{
							ps[i].color = pushedColor;
						}
						m_particles[2].SetParticles(ps, num);

						ps = new ParticleSystem.Particle[m_particles[1].particleCount];
						num = m_particles[1].GetParticles(ps);
						for (int i = 0; i < num; i++)
						{
							ps[i].color = pushedColor;
						}
						m_particles[1].SetParticles(ps, num);
					}
					break;
				
				// 銃
				case 3:
				case 16:
				case 17:
				case 18:
				case 19:
					if(m_particles[3].isPlaying)
					{
						ps = new ParticleSystem.Particle[m_particles[3].particleCount];
						num = m_particles[3].GetParticles(ps);
						for (int i = 0; i < num; i++)
						{
							ps[i].color = pushedColor;
						}
						m_particles[3].SetParticles(ps, num);
					}
					
					break;
				}
			}
		}
	}

	/// <summary>
	/// 強制終了用
	/// </summary>
	public override void Deactivate()
	{
		// Calls the base class first, then stops each non-null particle system.
		base.Deactivate();
		foreach(ParticleSystem ps in m_particles)
		{
			if(ps == null)
				continue;

			ps.Stop();
		}
	}
}
