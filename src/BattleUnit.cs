/*
 * Holds a grid battle unit's state and presentation: combat ranges and scout area derived from job
 * or building tables plus status modifiers, death and deployment checks, and the layout of sprite,
 * shadow, water bubble and collider. Table lookups choose the player or enemy factor type by
 * comparing the unit's corps with BattleMainManager's own corps, then add and clamp m_statusChange
 * offsets. AfterSetUp wires components, sets m_jobType from its id, and attaches a job-specific AI
 * and animation clips, so AILevel and AIType depend on it having run. The display methods change
 * the commander's own sprites first and then pass the change on to sub units.
 */
using System;
using UnityEngine;

public partial class BattleUnit : GridableObject
{
	/// <summary>
	/// Towers never count as dead. Any other unit is dead once flagged died, out of HP, waiting on
	/// a revive turn, or inactive in the hierarchy.
	/// </summary>
	public bool isDead
	{
		get
		{
			return UnitType != eUnitType.Tower && (m_died || HP <= 0 || reviveTurn > 0 || !gameObject.activeInHierarchy);
		}
	}

	/// <summary>
	/// Same test as isDead but without reading gameObject, so the result depends only on the unit's
	/// own fields.
	/// </summary>
	public bool isDeadTSafe
	{
		get
		{
			return UnitType != eUnitType.Tower && (m_died || HP <= 0 || reviveTurn > 0);
		}
	}

	public BattleUtil.eCorps corps { get; set; }

	public CardParam.eJobType jobType
	{
		get
		{
			return m_jobType;
		}
	}

	public Transform root
	{
		get
		{
			return m_offsetTrans;
		}
	}

	public string message { get; set; }

	public int partyID { get; set; }

	public bool[] specialUnit { get; set; }

	/// <summary>
	/// Reads indices 0 to 3, so specialUnit must be assigned with at least four elements before
	/// this is read.
	/// </summary>
	public bool spUnit
	{
		get
		{
			return specialUnit[0] || specialUnit[1] || specialUnit[2] || specialUnit[3];
		}
	}

	public int sortValue { get; set; }

	public string user_name { get; set; }

	public bool TowerWithGuard { get; set; }

	public BattleSkillParam.Element battleSkillParam { get; set; }

	public Vector2 battleTargetPos { get; set; }

	public int AILevel
	{
		get
		{
			return m_AI.AILevel;
		}
	}

	public cpu_battle_list.eAIType AIType
	{
		get
		{
			return m_AI.AIType;
		}
	}

	/// <summary>
	/// Setting true only changes the indicator's sprite to the corps marker; it does not reactivate
	/// an indicator that an earlier false hid.
	/// </summary>
	public bool isSelf
	{
		get
		{
			return m_isSelf;
		}
		set
		{
			if (value)
			{
				if (m_userIndicator != null)
				{
					m_userIndicator.spriteName = UI_MARKER[(int)corps];
				}
			}
			else if (m_userIndicator != null)
			{
				m_userIndicator.gameObject.SetActive(false);
			}
			m_isSelf = value;
		}
	}

	public bool isAllied
	{
		get
		{
			return m_isAllied;
		}
		set
		{
			m_isAllied = value;
		}
	}

	public bool enteredMove { get; set; }

	public bool enteredAction { get; set; }

	public bool executedAI { get; set; }

	public float spriteSize { get; private set; }

	public bool deployed { get; private set; }

	/// <summary>
	/// enableDeployment and enableCallUp differ only in the deployed flag, so at most one of them
	/// is true; both need the Idle or Selected state.
	/// </summary>
	public bool enableDeployment
	{
		get
		{
			return !deployed && (m_state == eState.Idle || m_state == eState.Selected);
		}
	}

	public bool enableCallUp
	{
		get
		{
			return deployed && (m_state == eState.Idle || m_state == eState.Selected);
		}
	}

	public int HPinAI { get; set; }

	public bool DeadinAI { get; set; }

	public int HP_beforeRecovery { get; set; }

	/// <summary>
	/// Starts from 1, replaces it with the job's in-tower or normal range when a job entry exists,
	/// then adds the status range. The sum is clamped to maxAttackRange and ATTACK_RANGE_MIN only
	/// when that modifier is nonzero. The float modifier is truncated: a base of 2 with +1.7 gives
	/// 3.
	/// </summary>
	public int attackRange
	{
		get
		{
			int result = 1;
			int num = maxAttackRange;
			// The own corps reads the player factor table and every other corps reads the enemy
			// table. The same choice recurs in scoutArea, maxAttackRange and maxMove.
			int factorType = corps == BattleMainManager.Instance.ownCorps ? BattleEntryInfo.playerFactorTypeID : BattleEntryInfo.enemyFactorTypeID;
			BattleJobParam.Element element = BattleJobParam.Get(m_jobType, factorType);
			bool flag = BattleMainManager.Instance.GetGridManager().IsInTower(GetGridPos());
			if (element != null)
			{
				result = ((!flag) ? element.m_normalAttackRange : element.m_attackRangeInTower);
			}
			if (m_statusChange != null && m_statusChange.range != 0f)
			{
				result += (int)m_statusChange.range;
				if (result > num)
				{
					result = num;
				}
				else if (result < BattleUtil.ATTACK_RANGE_MIN)
				{
					result = BattleUtil.ATTACK_RANGE_MIN;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Zero when no skill entry matches the skill id and intelligence. Skills whose area is
	/// SkillAllRange_All ignore the status modifier, so an all-range skill keeps its table range.
	/// </summary>
	public int skillRange
	{
		get
		{
			int result = 0;
			BattleSkillParam.Element byIntelligence = BattleSkillParam.GetByIntelligence(GetBattleSkillID(), intelligence);
			if (byIntelligence != null)
			{
				result = byIntelligence.m_SkillRange;
				if (m_statusChange != null && m_statusChange.skill_range != 0 && byIntelligence.m_AreaID != BattleSkillParam.SkillAllRange_All)
				{
					result += m_statusChange.skill_range;
					if (result > BattleUtil.SKILL_RANGE_MAX)
					{
						result = BattleUtil.SKILL_RANGE_MAX;
					}
					else if (result < BattleUtil.SKILL_RANGE_MIN)
					{
						result = BattleUtil.SKILL_RANGE_MIN;
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The area id keeps a hundreds part and a lower two-digit part. The modifier is added and only
	/// the lower part is clamped between SKILL_AREA_MIN and SKILL_AREA_MAX. For example, 105 + 3 =
	/// 108 with a maximum of 5 becomes 5 + 100 = 105.
	/// </summary>
	public int skillAreaID
	{
		get
		{
			int result = 0;
			BattleSkillParam.Element byIntelligence = BattleSkillParam.GetByIntelligence(GetBattleSkillID(), intelligence);
			if (byIntelligence != null)
			{
				result = byIntelligence.m_AreaID;
				if (m_statusChange != null && m_statusChange.skill_area != 0 && byIntelligence.m_AreaID != BattleSkillParam.SkillAllRange_All)
				{
					result += m_statusChange.skill_area;
					if (result % 100 > BattleUtil.SKILL_AREA_MAX)
					{
						result = BattleUtil.SKILL_AREA_MAX + result / 100 * 100;
					}
					else if (result % 100 <= BattleUtil.SKILL_AREA_MIN)
					{
						result = BattleUtil.SKILL_AREA_MIN + result / 100 * 100;
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The starting 2 is always replaced: buildings use BuildingElem and normal units use the job
	/// table. A status value of 1 applies directly. Any other status value goes through the
	/// hierarchy walk below.
	/// </summary>
	public int scoutArea
	{
		get
		{
			int value = 2;
			if (m_UnitType != eUnitType.Normal)
			{
				value = BuildingElem.m_ScoutArea;
			}
			else
			{
				int factorType = (corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
				BattleJobParam.Element element = BattleJobParam.Get(m_jobType, factorType);
				value = element.m_ScoutArea;
			}
			if (m_statusChange != null && m_statusChange.scoutArea != 0)
			{
				if (m_statusChange.scoutArea == 1)
				{
					value = m_statusChange.scoutArea;
				}
				else
				{
					int num = 0;
					// Walks VISIBLEAREA_HIERARCHY from index 1. If the status value is met before
					// the base value, num becomes -1 and the base is kept; otherwise the status
					// value wins. If 2 sits at index 1 and 3 at index 2, base 2 with status 3
					// gives 3, while base 3 with status 2 stops at index 1 and keeps 3.
					for (int i = 1; i < BattleUtil.VISIBLEAREA_HIERARCHY.Length; i++)
					{
						if (BattleUtil.VISIBLEAREA_HIERARCHY[i] == m_statusChange.scoutArea && num == 0)
						{
							num = -1;
							break;
						}
						if (BattleUtil.VISIBLEAREA_HIERARCHY[i] == value)
						{
							num = i;
						}
					}
					if (num != -1)
					{
						value = m_statusChange.scoutArea;
					}
				}
			}
			return value;
		}
	}

	/// <summary>
	/// Reruns the scoutArea walk but reports only how the status change applies: -1 when the area
	/// is forced to 1, 1 when the status value replaces the base, and 0 when there is no change or
	/// the base is kept.
	/// </summary>
	public int GetScoutAreaStatus()
	{
		int result = 0;
		int num = 2;
		if (m_UnitType != eUnitType.Normal)
		{
			num = BuildingElem.m_ScoutArea;
		}
		else
		{
			int factorType = (corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
			BattleJobParam.Element element = BattleJobParam.Get(m_jobType, factorType);
			num = element.m_ScoutArea;
		}
		if (m_statusChange != null && m_statusChange.scoutArea != 0)
		{
			if (m_statusChange.scoutArea == 1)
			{
				result = -1;
			}
			else
			{
				int num2 = 0;
				for (int i = 1; i < BattleUtil.VISIBLEAREA_HIERARCHY.Length; i++)
				{
					if (BattleUtil.VISIBLEAREA_HIERARCHY[i] == m_statusChange.scoutArea && num2 == 0)
					{
						num2 = -1;
						break;
					}
					if (BattleUtil.VISIBLEAREA_HIERARCHY[i] == num)
					{
						num2 = i;
					}
				}
				if (num2 != -1)
				{
					result = 1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Normal units look up their own job. Other unit types use the job type that BattleJobParam
	/// maps to the building. Returns -1 when no table entry exists.
	/// </summary>
	public int maxAttackRange
	{
		get
		{
			int factorType = (corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
			if (UnitType == eUnitType.Normal)
			{
				BattleJobParam.Element element = BattleJobParam.Get(m_jobType, factorType);
				if (element != null)
				{
					return element.m_MaxRange;
				}
			}
			else
			{
				BattleJobParam.Element element2 = BattleJobParam.Get(BattleJobParam.GetBuildingJobType(UnitType), factorType);
				if (element2 != null)
				{
					return element2.m_MaxRange;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// Same lookup as maxAttackRange but reads the move limit, again returning -1 when no entry
	/// exists.
	/// </summary>
	public int maxMove
	{
		get
		{
			int factorType = (corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
			if (UnitType == eUnitType.Normal)
			{
				BattleJobParam.Element element = BattleJobParam.Get(m_jobType, factorType);
				if (element != null)
				{
					return element.m_MaxMove;
				}
			}
			else
			{
				BattleJobParam.Element element2 = BattleJobParam.Get(BattleJobParam.GetBuildingJobType(UnitType), factorType);
				if (element2 != null)
				{
					return element2.m_MaxMove;
				}
			}
			return -1;
		}
	}

	public CardParam.eFamily[] clan { get; private set; }

	/// <summary>
	/// Caches the attack clip name for the current direction. Ninja and gun cavalry attacking from
	/// a distance get the "_lA" variant, so this must run after m_Direction and
	/// m_neighboringToTarget are set and before attack2d_anim_name is read.
	/// </summary>
	private void Init2DAttackAnimName()
	{
		m_animName_2D = ANIM2DNAME_ATTACK[(int)m_Direction];
		if (!m_neighboringToTarget && (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry))
		{
			m_animName_2D += "_lA";
		}
	}

	/// <summary>
	/// Returns the cached name only; it is not recomputed when the direction changes.
	/// </summary>
	private string attack2d_anim_name
	{
		get
		{
			return m_animName_2D;
		}
	}

	/// <summary>
	/// 3D counterpart of Init2DAttackAnimName, with the same suffix rule applied to
	/// ANIMNAME_ATTACK.
	/// </summary>
	private void Init3DAttackAnimName()
	{
		m_animName_3D = ANIMNAME_ATTACK[(int)m_Direction];
		if (!m_neighboringToTarget && (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry))
		{
			m_animName_3D += "_lA";
		}
	}

	private string attack3d_anim_name
	{
		get
		{
			return m_animName_3D;
		}
	}

	/// <summary>
	/// Other jobs index HIT_FRAME by job value. Ninja and gun cavalry use a pair at 4 + (job - 4) *
	/// 2, adjacent first and ranged second. For example, a job value of 5 reads index 6 when
	/// adjacent and index 7 when not.
	/// </summary>
	private float attack_hit_frame
	{
		get
		{
			float result = HIT_FRAME[(int)m_jobType];
			if (m_neighboringToTarget)
			{
				if (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry)
				{
					result = HIT_FRAME[4 + ((int)m_jobType - 4) * 2];
				}
			}
			else if (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry)
			{
				result = HIT_FRAME[4 + ((int)m_jobType - 4) * 2 + 1];
			}
			return result;
		}
	}

	/// <summary>
	/// Uses the same index layout as attack_hit_frame, applied to CUT_DOWN_END_FRAME.
	/// </summary>
	private float attack_end_frame
	{
		get
		{
			float result = CUT_DOWN_END_FRAME[(int)m_jobType];
			if (m_neighboringToTarget)
			{
				if (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry)
				{
					result = CUT_DOWN_END_FRAME[4 + ((int)m_jobType - 4) * 2];
				}
			}
			else if (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry)
			{
				result = CUT_DOWN_END_FRAME[4 + ((int)m_jobType - 4) * 2 + 1];
			}
			return result;
		}
	}

	/// <summary>
	/// Scales the root by unitScale and sizes the collider 48 units taller than the sprite, with
	/// its center at half height so it rests on the origin. A 128x128 sprite at unitScale 0.5 gives
	/// a 64x88 collider centred at y 44. Relocation runs last, after the size is recorded.
	/// </summary>
	public override void SetSpriteSize(Vector2 size)
	{
		m_spriteOriginalSize = size;
		if (m_offsetTrans == null)
		{
			// Looked up lazily because this can run before AfterSetUp assigns m_offsetTrans.
			m_offsetTrans = transform.FindChild("Root");
		}
		m_offsetTrans.localScale = new Vector3(BattleUnitManager.unitScale, BattleUnitManager.unitScale, 1f);
		m_Sprite.cachedTransform.localScale = size;
		m_collider = base.collider as BoxCollider;
		if (m_collider != null)
		{
			m_collider.size = (size + new Vector2(0f, 48f)) * BattleUnitManager.unitScale;
			Vector3 b = new Vector3(0f, m_collider.size.y * 0.5f, -0.25f);
			m_collider.center = b;
		}
		m_SpriteShadow.cachedTransform.localScale = size;
		BattleSubUnit[] subUnits = m_subUnits;
		foreach (BattleSubUnit battleSubUnit in subUnits)
		{
			if (battleSubUnit != null && battleSubUnit.gameObject.activeInHierarchy)
			{
				battleSubUnit.SetSpriteSize(size);
			}
		}
		spriteSize = size.x;
		Relocation();
	}

	/// <summary>
	/// Every mode except Normal stops the commander's TweenColor. With ChangeSub true every
	/// non-null sub unit is updated; with false only active ones are. setSubUnit false leaves sub
	/// units untouched.
	/// </summary>
	public void SetUnitDisp(eUnitDisp unitDisp, bool ChangeSub = true, bool setSubUnit = true)
	{
		switch (unitDisp)
		{
		case eUnitDisp.Normal:
			m_Sprite.color = Color.white;
			m_SpriteShadow.color = Color.white;
			break;
		case eUnitDisp.Black:
			m_Commander.GetComponent<TweenColor>().enabled = false;
			m_Sprite.color = Color.black;
			m_SpriteShadow.color = Color.black;
			break;
		case eUnitDisp.Tranparent:
			m_Commander.GetComponent<TweenColor>().enabled = false;
			if (m_SpriteBubble != null)
			{
				m_SpriteBubble.gameObject.SetActive(false);
			}
			m_Sprite.color = new Color(0f, 0f, 0f, 0.5f);
			m_SpriteShadow.color = Color.white;
			break;
		case eUnitDisp.Actioned:
			m_Commander.GetComponent<TweenColor>().enabled = false;
			// Plain grey at 173/255 per channel, fully opaque.
			m_Sprite.color = new Color(173f / 255f, 173f / 255f, 173f / 255f);
			m_SpriteShadow.color = Color.white;
			break;
		case eUnitDisp.UnDisp:
			m_Commander.GetComponent<TweenColor>().enabled = false;
			if (m_SpriteBubble != null)
			{
				m_SpriteBubble.gameObject.SetActive(false);
			}
			m_Sprite.color = new Color(0f, 0f, 0f, 0f);
			m_SpriteShadow.color = new Color(0f, 0f, 0f, 0f);
			break;
		}
		if (!setSubUnit)
		{
			return;
		}
		BattleSubUnit[] subUnits = m_subUnits;
		foreach (BattleSubUnit battleSubUnit in subUnits)
		{
			if (battleSubUnit != null && (ChangeSub || battleSubUnit.gameObject.activeInHierarchy))
			{
				battleSubUnit.SetUnitDisp(unitDisp);
			}
		}
	}

	/// <summary>
	/// Only normal units react. An enemy on a tile the own corps cannot see is hidden. Otherwise
	/// land tiles restore a plain sprite and ground shadow, while water tiles crop the sprite
	/// bottom and animate a wave shadow and bubble.
	/// </summary>
	public void SetUnitSpriteType(int x, int y)
	{
		if (UnitType != eUnitType.Normal)
		{
			return;
		}
		// Units already drawn black are left visible, so a blacked-out enemy stays on screen even
		// on unseen tiles.
		if (!BattleMainManager.Instance.IsVisibleMap(new Vector2(x, y), BattleMainManager.Instance.ownCorps) && corps != BattleMainManager.Instance.ownCorps && m_Sprite.color != Color.black)
		{
			m_SpriteBubble.gameObject.SetActive(false);
			BattleSubUnit[] subUnits = m_subUnits;
			foreach (BattleSubUnit battleSubUnit in subUnits)
			{
				if (battleSubUnit != null)
				{
					battleSubUnit.SetUnitSpriteType(x, y);
				}
			}
			SetUnitDisp(eUnitDisp.UnDisp, true, true);
			return;
		}
		if (!BattleMainManager.Instance.GetMapChipManager().IsWaterChip(x, y))
		{
			m_Sprite.type = UISprite.Type.Simple;
			m_SpriteBubble.gameObject.SetActive(false);
			m_SpriteShadow.GetComponent<TweenScale>().enabled = false;
			m_SpriteShadow.transform.localPosition = Vector3.zero;
			m_SpriteShadow.transform.localScale = new Vector3(128f, 128f, 0f);
			string spriteName = "unit_shadow_s_00";
			if (m_jobType == CardParam.eJobType.eCavalry || m_jobType == CardParam.eJobType.eGunCavalry)
			{
				spriteName = "unit_shadow_l_00";
			}
			m_SpriteShadow.spriteName = spriteName;
			// Only a fully opaque shadow is reset to white; a shadow faded by other code keeps its
			// alpha.
			if (m_SpriteShadow.alpha == 1f)
			{
				m_SpriteShadow.color = Color.white;
			}
		}
		else
		{
			// Records whether the bubble tween was idle before this call, so the tweens restart
			// only on entering water and keep running on repeated calls.
			bool flag = !m_SpriteBubble.GetComponent<TweenScale>().enabled;
			m_Sprite.type = UISprite.Type.Filled;
			m_Sprite.fillDirection = UISprite.FillDirection.Vertical;
			// Fraction of the sprite left visible above the water, counted from the inverted fill.
			// Cavalry sprites use 0.7 by default and 0.75 or 0.85 for the named frames.
			float num = 0.64f;
			if (jobType == CardParam.eJobType.eCavalry || jobType == CardParam.eJobType.eGunCavalry)
			{
				if (m_Sprite.spriteName == "unit_red_uma_a04" || m_Sprite.spriteName == "unit_red_uma_b04" || m_Sprite.spriteName == "unit_red_uma_c05" || m_Sprite.spriteName == "unit_red_teppouma_a04" || m_Sprite.spriteName == "unit_red_teppouma_b04" || m_Sprite.spriteName == "unit_red_teppouma_c05")
				{
					num = 0.75f;
				}
				else if (m_Sprite.spriteName == "unit_red_uma_d05" || m_Sprite.spriteName == "unit_red_teppouma_d05")
				{
					num = 0.85f;
				}
				else
				{
					num = 0.7f;
				}
			}
			m_Sprite.fillAmount = num;
			m_Sprite.invert = true;
			m_SpriteShadow.GetComponent<TweenScale>().enabled = true;
			// The wave shape follows the current action: move uses a faster 0.2 second cycle,
			// while attack and idle use 0.3 seconds. Each reads per-job, per-direction scale and
			// position tables.
			if (m_2DAnimation.IsPlaying(ANIM2DNAME_MOVE[(int)m_Direction]))
			{
				m_SpriteShadow.GetComponent<TweenScale>().duration = 0.2f;
				m_SpriteShadow.GetComponent<TweenScale>().from = INWATER_MOVE_WAVESCALE[(int)jobType][(int)m_Direction];
				m_SpriteShadow.GetComponent<TweenScale>().to = INWATER_MOVE_WAVESCALE[(int)jobType][(int)m_Direction] - new Vector3(6f, 0f, 0f);
				m_SpriteShadow.transform.localPosition = INWATER_MOVE_WAVEPOS[(int)jobType][(int)m_Direction];
				m_SpriteShadow.transform.localScale = INWATER_MOVE_WAVESCALE[(int)jobType][(int)m_Direction];
				m_SpriteBubble.GetComponent<TweenScale>().duration = 0.2f;
			}
			else if (m_state == eState.Attack && (IsPlaying(attack3d_anim_name) || Is2DPlaying(attack2d_anim_name)))
			{
				m_SpriteShadow.GetComponent<TweenScale>().duration = 0.3f;
				m_SpriteShadow.GetComponent<TweenScale>().from = INWATER_ATTACK_WAVESCALE[(int)jobType][(int)m_Direction];
				m_SpriteShadow.GetComponent<TweenScale>().to = INWATER_ATTACK_WAVESCALE[(int)jobType][(int)m_Direction] - new Vector3(4f, 0f, 0f);
				Vector3 a = Vector3.zero;
				// Ranged ninja attacks in the eLT and eRB directions lift the wave by 5, and every
				// ranged gun cavalry attack lifts it by 3.
				if (!neighboringToTarget)
				{
					switch (jobType)
					{
					case CardParam.eJobType.eNinja:
						if (m_Direction == eDirection.eLT || m_Direction == eDirection.eRB)
						{
							a.y = 5f;
						}
						break;
					case CardParam.eJobType.eGunCavalry:
						a.y = 3f;
						break;
					}
				}
				m_SpriteShadow.transform.localPosition = INWATER_ATTACK_WAVEPOS[(int)jobType][(int)m_Direction] + a;
				m_SpriteShadow.transform.localScale = INWATER_ATTACK_WAVESCALE[(int)jobType][(int)m_Direction];
				m_SpriteBubble.GetComponent<TweenScale>().duration = 0.3f;
			}
			else
			{
				m_SpriteShadow.GetComponent<TweenScale>().duration = 0.3f;
				m_SpriteShadow.GetComponent<TweenScale>().from = INWATER_IDLE_WAVESCALE[(int)jobType][(int)m_Direction];
				m_SpriteShadow.GetComponent<TweenScale>().to = INWATER_IDLE_WAVESCALE[(int)jobType][(int)m_Direction] - new Vector3(4f, 0f, 0f);
				m_SpriteShadow.transform.localPosition = INWATER_IDLE_WAVEPOS[(int)jobType][(int)m_Direction];
				m_SpriteShadow.transform.localScale = INWATER_IDLE_WAVESCALE[(int)jobType][(int)m_Direction];
				m_SpriteBubble.GetComponent<TweenScale>().duration = 0.3f;
			}
			m_SpriteShadow.spriteName = "BattleMapChip_wave_00";
			m_SpriteShadow.color = Color.white;
			m_SpriteBubble.gameObject.SetActive(true);
			m_SpriteBubble.depth = m_Sprite.depth + 1;
			int num2;
			if (jobType == CardParam.eJobType.eCavalry || jobType == CardParam.eJobType.eGunCavalry)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			int num3 = num2;
			// Cavalry (num3 = 1) get a bubble at full shadow width and 20 high; other jobs get 0.8
			// of the width and 16 high.
			m_SpriteBubble.transform.localScale = new Vector3(m_SpriteShadow.transform.localScale.x * (0.8f + (float)num3 * 0.2f), 32f * (0.5f + (float)num3 * 0.125f), 1f);
			// Raises the bubble by roughly half the shadow height above 20, plus 1. A shadow 40
			// high gives 11, and cavalry sit 1.5 lower.
			int num4 = ((int)m_SpriteShadow.transform.localScale.y - 20) / 2 + 1;
			m_SpriteBubble.transform.localPosition = new Vector3(m_SpriteShadow.transform.localPosition.x, (float)m_SpriteShadow.transform.localPosition.y + (float)num4 - 1.5f * (float)num3, 0f);
			m_SpriteBubble.GetComponent<TweenScale>().from = m_SpriteBubble.transform.localScale;
			m_SpriteBubble.GetComponent<TweenScale>().to = m_SpriteBubble.transform.localScale + new Vector3(4.5f, 0f, 0f);
			m_SpriteBubble.GetComponent<TweenScale>().enabled = true;
			if (flag)
			{
				m_SpriteShadow.GetComponent<TweenScale>().Reset();
				m_SpriteBubble.GetComponent<TweenScale>().Reset();
			}
		}
		// While moving, sub units are not updated here. The hidden-enemy branch above updates them
		// regardless of state.
		if (m_state == eState.Move)
		{
			return;
		}
		BattleSubUnit[] subUnits2 = m_subUnits;
		foreach (BattleSubUnit battleSubUnit2 in subUnits2)
		{
			if (battleSubUnit2 != null && battleSubUnit2.gameObject.activeSelf)
			{
				battleSubUnit2.SetUnitSpriteType(x, y);
			}
		}
	}

	/// <summary>
	/// Unit height beyond one tile adds only half a tile each: a size of (2, 2) gives a 256x192 box
	/// before unitScale. The collider center is shifted by AdjustBarycenter for the unit's grid
	/// position.
	/// </summary>
	public void SetDisableIconCollisionSize()
	{
		float num = (m_Size.y > 1f) ? (1f + (m_Size.y - 1f) * 0.5f) : 1f;
		Vector2 vector = new Vector2(128f * m_Size.x, 128f * num);
		Vector3 vector2 = AdjustBarycenter(GetGridPos());
		m_collider.size = vector * BattleUnitManager.unitScale;
		Vector3 b = new Vector3(0f, m_collider.size.y * 0.5f, -0.25f);
		m_collider.center = b + vector2;
	}

	/// <summary>
	/// Same footprint as SetDisableIconCollisionSize plus the 48-unit strip that SetSpriteSize also
	/// adds.
	/// </summary>
	public void SetEnableIconCollisionSize()
	{
		float num = (m_Size.y > 1f) ? (1f + (m_Size.y - 1f) * 0.5f) : 1f;
		Vector2 vector = new Vector2(128f * m_Size.x, 128f * num);
		Vector3 vector2 = AdjustBarycenter(GetGridPos());
		m_collider.size = (vector + new Vector2(0f, 48f)) * BattleUnitManager.unitScale;
		Vector3 b = new Vector3(0f, m_collider.size.y * 0.5f, -0.25f);
		m_collider.center = b + vector2;
	}

	/// <summary>
	/// Facing oneself is skipped; otherwise this faces the other unit's grid cell.
	/// </summary>
	public void SetDirection(BattleUnit unit)
	{
		if (this == unit)
		{
			return;
		}
		SetDirection(unit.GetGridPos());
	}

	/// <summary>
	/// The direction comes from the offset in background coordinates. When both positions are the
	/// same cell, the facing is left unchanged.
	/// </summary>
	public void SetDirection(Vector2 pos)
	{
		if (GetGridPos() != pos)
		{
			Vector2 vector = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(pos) - BattleMainManager.Instance.GetGridManager().GridPosToBGPos(GetGridPos());
			SetDirection(GridManager.GetDirection(vector));
		}
	}

	/// <summary>
	/// Keeps the shadow's x scale positive for eLT and eRB and negative otherwise, mirroring it
	/// without changing its size. SetupDepth runs for every unit type after the facing changes.
	/// </summary>
	public override void SetDirection(eDirection direction)
	{
		m_Direction = direction;
		if (m_Direction == eDirection.eLT || m_Direction == eDirection.eRB)
		{
			Vector3 localScale = m_SpriteShadow.transform.localScale;
			if (localScale.x < 0f)
			{
				localScale.x *= -1f;
				m_SpriteShadow.transform.localScale = localScale;
			}
		}
		else
		{
			Vector3 localScale2 = m_SpriteShadow.transform.localScale;
			if (localScale2.x > 0f)
			{
				localScale2.x *= -1f;
				m_SpriteShadow.transform.localScale = localScale2;
			}
		}
		if (m_UnitType == eUnitType.Normal)
		{
			// A move or action in progress keeps its own animation. Sub units follow, and
			// RedeployMembers runs only for a deployed unit that is not moving.
			if (!enteredMove && !enteredAction)
			{
				m_2DAnimation.Play(ANIM2DNAME_IDLE[(int)m_Direction], true);
				if (m_state != eState.Move && deployed)
				{
					BattleSubUnit[] subUnits = m_subUnits;
					foreach (BattleSubUnit battleSubUnit in subUnits)
					{
						if (battleSubUnit != null && battleSubUnit.gameObject.activeInHierarchy)
						{
							battleSubUnit.SetDirection(direction);
						}
					}
					RedeployMembers(true);
				}
			}
		}
		else if (UnitType == eUnitType.Tower)
		{
			// Corps 0 uses the red sprites and any other corps the blue ones. eLB and eRB share
			// the "_a" sprite and eLT and eRT share "_c", with the x scale sign choosing the
			// mirror: positive for eLB and eRT, negative for eLT and eRB.
			string text = (corps != 0) ? "blue" : "red";
			text = "_" + text;
			string text2 = string.Empty;
			Vector3 localScale3 = Vector3.zero;
			switch (m_Direction)
			{
			case eDirection.eLB:
				localScale3 = m_Sprite.transform.localScale;
				if (localScale3.x < 0f)
				{
					localScale3.x *= -1f;
					m_Sprite.transform.localScale = localScale3;
				}
				text2 = "unit" + text + "_honjin_a";
				break;
			case eDirection.eLT:
				localScale3 = m_Sprite.transform.localScale;
				if (localScale3.x > 0f)
				{
					localScale3.x *= -1f;
					m_Sprite.transform.localScale = localScale3;
				}
				text2 = "unit" + text + "_honjin_c";
				break;
			case eDirection.eRB:
				localScale3 = m_Sprite.transform.localScale;
				if (localScale3.x > 0f)
				{
					localScale3.x *= -1f;
					m_Sprite.transform.localScale = localScale3;
				}
				text2 = "unit" + text + "_honjin_a";
				break;
			case eDirection.eRT:
				localScale3 = m_Sprite.transform.localScale;
				if (localScale3.x < 0f)
				{
					localScale3.x *= -1f;
					m_Sprite.transform.localScale = localScale3;
				}
				text2 = "unit" + text + "_honjin_c";
				break;
			}
			m_Sprite.spriteName = text2;
		}
		SetupDepth();
	}

	public void SetFaceAtlas(UIAtlas atlas)
	{
	}

	/// <summary>
	/// The id becomes the job type. Button messages are routed to the object named BattleMainUI and
	/// pinch events to the grid manager.
	/// </summary>
	protected override void AfterSetUp(int id)
	{
		param = new sParam();
		m_TweenMove = GetComponent<TweenGridMove>();
		m_animRoot = base.transform.FindChild("Root/Commander/AnimRoot");
		m_offsetTrans = base.transform.FindChild("Root");
		if (m_UnitType == eUnitType.Normal)
		{
			if (m_2DAnimation == null)
			{
				m_2DAnimation = m_Sprite.GetComponent<MeteoAnimationManagerNotEditor>();
			}
			m_U3DAnimation = m_animRoot.GetComponent<Animation>();
		}
		m_commanderObj = m_offsetTrans.FindChild("Commander").gameObject;
		m_tweenPosition = m_commanderObj.GetComponent<TweenPosition>();
		m_commanderParent = m_commanderObj.transform.parent;
		m_commanderTweenMove = m_commanderObj.GetComponent<TweenGridMove>();
		m_moveRoot = base.transform.parent;
		GameObject gameObject = GameObject.Find("BattleMainUI");
		UIButtonMessage[] components = GetComponents<UIButtonMessage>();
		UIButtonMessage[] array = components;
		foreach (UIButtonMessage uIButtonMessage in array)
		{
			uIButtonMessage.target = gameObject;
		}
		GameObject target = BattleMainManager.Instance.GetGridManager().gameObject;
		PinchEventListner component = GetComponent<PinchEventListner>();
		component.target = target;
		m_jobType = (CardParam.eJobType)id;
		if (m_UnitType == eUnitType.Normal)
		{
			BattleSubUnit[] subUnits = m_subUnits;
			foreach (BattleSubUnit battleSubUnit in subUnits)
			{
				if (battleSubUnit != null && battleSubUnit.gameObject.activeInHierarchy)
				{
					battleSubUnit.Setup(this);
				}
			}
			// Archers and ninja share AIArcher, and artillery and gun cavalry share AIArtillery. A
			// job outside these groups adds no AI component.
			if (jobType == CardParam.eJobType.eCavalry)
			{
				m_AI = base.gameObject.AddComponent<AICavalry>();
			}
			else if (jobType == CardParam.eJobType.eLancer)
			{
				m_AI = base.gameObject.AddComponent<AILancer>();
			}
			else if (jobType == CardParam.eJobType.eArcher || jobType == CardParam.eJobType.eNinja)
			{
				m_AI = base.gameObject.AddComponent<AIArcher>();
			}
			else if (jobType == CardParam.eJobType.eArtillery || jobType == CardParam.eJobType.eGunCavalry)
			{
				m_AI = base.gameObject.AddComponent<AIArtillery>();
			}
			// Facing is set before the animation clips are swapped in, so the idle clip for eLT
			// starts on the existing 2D animation manager.
			SetDirection(eDirection.eLT);
			RemoveAnimationClip(true);
			AddAnimationClip();
			MeteoAnimationNotEditor[] components2 = m_Sprite.GetComponents<MeteoAnimationNotEditor>();
			SetAnimation(components2);
		}
		else
		{
			// Non-normal units drop every sub unit reference, so the null checks in the other
			// methods skip them. The shadow is also hidden.
			for (int j = 0; j < m_subUnits.Length; j++)
			{
				m_subUnits[j] = null;
			}
			m_SpriteShadow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing when the job is unchanged. Clips are removed while m_jobType still holds the
	/// old job and added after it holds the new one.
	/// </summary>
	public void ChangeJob(CardParam.eJobType job)
	{
		if (m_jobType != job)
		{
			RemoveAnimationClip(false);
			m_jobType = job;
			AddAnimationClip();
			MeteoAnimationNotEditor[] components = m_Sprite.GetComponents<MeteoAnimationNotEditor>();
			SetAnimation(components);
		}
	}
}
