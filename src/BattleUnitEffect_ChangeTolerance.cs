/*
 * Shows a unit's tolerance change as a particle burst plus one floating label for each category
 * the skill raises or lowers. SetParam picks the up or down particle set and scales it. It then
 * builds labels from SetStatusChangeStr, which compares the skill element with the unit's values
 * before (sc) and after (nsc). CancelState shows the down-side particles with no labels. Update
 * only accumulates m_StateCnt, which Skip reads to find the first label still animating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
//
// 妨害スキルの演出
//
public class BattleUnitEffect_ChangeTolerance : AnimEffectBase
{
	/// <summary>
	/// OffSetting marks a change that cancelled an opposite one. It gets its own color, a shorter
	/// rise and a small scale.
	/// </summary>
	private enum eTextType
	{
		Up = 0,	//上昇側の表示 矢印と
		Down,
		OffSetting,
	};

	private float m_StateCnt = 0.0f;
	private readonly Vector3 POWERUP_LABELPOS_FROM = new Vector3(0.0f, -0.1f, 0.0f);
	private readonly Vector3 POWERUP_LABELPOS_TO = new Vector3(0.0f, 0.65f, 0.0f);
	/// <summary>
	/// The _DOWNSKILL end points are used when the two-system particle set is active.
	/// </summary>
	private readonly Vector3 POWERUP_LABELPOS_TO_DOWNSKILL = new Vector3(0.0f, 0.7f, 0.0f);
	private readonly Vector3 POWERDOWN_LABELPOS_FROM = new Vector3(0.0f, 1.0f, 0.0f);
	private readonly Vector3 POWERDOWN_LABELPOS_TO = new Vector3(0.0f, 0.6f, 0.0f);
	private readonly Vector3 POWERDOWN_LABELPOS_TO_DOWNSKILL = new Vector3(0.0f, 0.2f, 0.0f);
	public GameObject m_rootParticle = null;
	public GameObject m_rootExplain = null;
	public ParticleSystem[] m_particles = null;

	public UILabel[] m_LabelEffect = null;

	public bool dispDamageSkill { get; set; }
	/// <summary>
	/// m_rootParticleの場所を　拡大比率は指定できる
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="elem"></param>
	public void SetParam( Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff, RDHTypes.StatusChange sc, RDHTypes.StatusChange nsc )
	{
		m_StateCnt = 0.0f;
		this.gameObject.transform.position = pos;

		int clac_num = 1;

		float scale = (float)clac_num * zoom_scale;

		float prep_size = m_particles[ 0 ].startSize;
		List<ParticleSystem> setParts = new List<ParticleSystem>();
		// Down and cancel effects use systems 3 and 4, and anything else uses 0 to 2. The number
		// of chosen systems is tested again when placing labels.
		if (eff == BattleSkillParam.eDispUnitEffect.DownTolerance || eff == BattleSkillParam.eDispUnitEffect.CancelState)
		{
			m_particles[0].gameObject.SetActive(false);
			m_particles[1].gameObject.SetActive(false);
			m_particles[2].gameObject.SetActive(false);
			setParts.Add(m_particles[3]);
			setParts.Add(m_particles[4]);
		}
		else
		{
			m_particles[3].gameObject.SetActive(false);
			m_particles[4].gameObject.SetActive(false);
			setParts.Add(m_particles[0]);
			setParts.Add(m_particles[1]);
			setParts.Add(m_particles[2]);
		}
		foreach(var work in setParts)
		{
			work.startSize = work.startSize * scale;
			work.gravityModifier = work.gravityModifier * scale;
			work.startSpeed = work.startSpeed * scale;
		}
		Vector3 scaleVec = setParts[0].transform.localScale;
		setParts[0].transform.localScale = new Vector3(scaleVec.x * scale, scaleVec.y * scale, scaleVec.z * scale);

		float nextHight = 0.3f;
		m_rootParticle.transform.localPosition = new Vector3(0.0f, nextHight * zoom_scale, 0.0f);

		foreach (var lab in m_LabelEffect)
		{
			lab.gameObject.SetActive(false);
		}

		if (m_rootExplain != null)
		{
			// The clamp goes into a separate variable, so zoom_scale keeps the value that was
			// passed in.
			float offSetScale = zoom_scale;
			if (offSetScale < 0.75f)
			{
				offSetScale = 0.75f;
			}
			m_rootExplain.transform.localScale = new Vector3 (offSetScale, offSetScale, 1.0f);
		}

		// Cancel effects stop here, with every label still hidden.
		if (eff == BattleSkillParam.eDispUnitEffect.CancelState)
		{
			return;
		}

		List<eTextType> types = new List<eTextType>();
		var newTexts = SetStatusChangeStr(elem, eff, ref types, sc, nsc);
		for (int cnt = 0; cnt < newTexts.Count; cnt++)
		{
			m_LabelEffect[cnt].gameObject.SetActive(true);
			m_LabelEffect[cnt].text = newTexts[cnt];
			TweenPosition tPos = m_LabelEffect[cnt].GetComponent<TweenPosition>();
			TweenAlpha tAlp = m_LabelEffect[cnt].GetComponent<TweenAlpha>();

			switch (types[cnt])
			{
				case eTextType.Up:
					m_LabelEffect[cnt].color = BattleUtil.LABELCOLOR_UP;
					tPos.from = POWERUP_LABELPOS_FROM;
					// Two chosen systems means the down or cancel set is active, so the label ends
					// at the alternate height.
					if (setParts.Count == 2)
					{
						tPos.to = POWERUP_LABELPOS_TO_DOWNSKILL;
					}
					else
					{
						tPos.to = POWERUP_LABELPOS_TO;
					}
					break;
				case eTextType.Down:
					m_LabelEffect[cnt].color = BattleUtil.LABELCOLOR_DOWN;
					tPos.from = POWERDOWN_LABELPOS_FROM;
					if (setParts.Count == 2)
					{
						tPos.to = POWERDOWN_LABELPOS_TO_DOWNSKILL;
					}
					else
					{
						tPos.to = POWERDOWN_LABELPOS_TO;
					}
					break;
				case eTextType.OffSetting:
					m_LabelEffect[cnt].color = BattleUtil.LABELCOLOR_OFFSET;
					tPos.from = POWERUP_LABELPOS_FROM;
					if (setParts.Count == 2)
					{
						tPos.to = POWERUP_LABELPOS_TO_DOWNSKILL;
					}
					else
					{
						tPos.to = POWERUP_LABELPOS_TO;
					}
					// An offset label rises to three quarters of the normal end height, so 0.65
					// becomes 0.4875.
					tPos.to *= 0.75f;
					m_LabelEffect[cnt].transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
					break;
			}
			m_LabelEffect[cnt].alpha = 0.0f;
			// Labels start after 1.0 s and each further one 0.95 s later, so the third label
			// starts at 2.9 s.
			tPos.forwardDelay = (float)cnt * 0.95f + 1.0f;
			tPos.reverceDelay = (float)cnt * 0.95f + 1.0f;
			tAlp.forwardDelay = (float)cnt * 0.95f + 1.0f;
			tAlp.reverceDelay = (float)cnt * 0.95f + 1.0f;
		}
		BattleMainManager.PlayTween(m_rootExplain, true, 170);
	}
	/// <summary>
	/// //変化したパラメーターを文言にする
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	private List<string> SetStatusChangeStr(BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff, ref List<eTextType> textsType, RDHTypes.StatusChange prevSC, RDHTypes.StatusChange newSC)
	{
		List<string> newTexts = new List<string>();
		// skillData, prevext, newExts and skillText share one category order. A new category must
		// be added at the same index in all four arrays.
		float[] skillData =
		{
			elem.m_Skill,
			elem.m_Lancer,//兵種槍
			elem.m_Cavalry,//兵種騎馬
			elem.m_Archer,//兵種弓
			elem.m_Gunner,//兵種鉄砲
			elem.m_Ninja,//兵種忍者
			elem.m_GunCavalry,//兵種銃騎
			elem.m_Head,	//本陣
			elem.m_Tower,	//矢倉
			elem.m_FoodStorehouse,	//兵糧蔵
		};
		float[] prevext =
		{
			prevSC.skill,
			prevSC.spear,//兵種槍
			prevSC.horse,//兵種騎馬
			prevSC.archer,//兵種弓
			prevSC.gun,//兵種鉄砲
			prevSC.ninja,//兵種忍者
			prevSC.gun_horse,//兵種銃騎
			prevSC.head,	//本陣
			prevSC.tower,	//矢倉
			prevSC.food_warehouse,	//兵糧蔵
		};
		float[] newExts =
		{
			newSC.skill,
			newSC.spear,//兵種槍
			newSC.horse,//兵種騎馬
			newSC.archer,//兵種弓
			newSC.gun,//兵種鉄砲
			newSC.ninja,//兵種忍者
			newSC.gun_horse,//兵種銃騎
			newSC.head,	//本陣
			newSC.tower,	//矢倉
			newSC.food_warehouse,	//兵糧蔵
		};
		string[] skillText =
		{
			"攻撃スキル",
			"槍攻撃",
			"騎馬攻撃",
			"弓攻撃",
			"鉄砲攻撃",
			"忍者攻撃",
			"騎馬鉄砲攻撃",
			"本陣",			//本陣
			"矢倉",			//矢倉
			"兵糧倉",		//兵糧蔵
		};
		for (int cnt = 0; cnt < skillData.Length; cnt++)
		{
			// Lowering needs a skill value above 1.0. If the unit held a negative value that is
			// now 0, the two cancelled out and an offset label is shown. Otherwise 2.0 or more
			// gives the stronger message, so 1.5 gives the plain one.
			if (skillData[cnt] > 1.0f && eff == BattleSkillParam.eDispUnitEffect.DownTolerance)
			{
				if(prevext[cnt] < 0.0f && newExts[cnt] == 0.0f )
				{
					//相殺
					newTexts.Add(skillText[cnt] + "耐性ダウン 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					//ダウン
					if (skillData[cnt] >= 2.0f)
					{
						newTexts.Add(skillText[cnt] + "耐性 大ダウン！");
					}
					else
					{
						newTexts.Add(skillText[cnt] + "耐性 ダウン！");
					}
					textsType.Add(eTextType.Down);
				}
			}
			else if (skillData[cnt] < 0.0f && eff == BattleSkillParam.eDispUnitEffect.UpTolerance)
			{
				// Raising needs a negative skill value. A previous value above 1.0 that is now 0
				// counts as cancelled. Otherwise exactly -1.0 gets its own message, and any other
				// negative gets the plain raise text.
				if (prevext[cnt] > 1.0f && newExts[cnt] == 0.0f)
				{
					//相殺
					newTexts.Add(skillText[cnt] + "耐性アップ 相殺！");
					textsType.Add(eTextType.OffSetting);
				}
				else
				{
					//アップ
					if (skillData[cnt] == -1.0f)
					{
						newTexts.Add(skillText[cnt] + " 無効！");
					}
					else
					{
						newTexts.Add(skillText[cnt] + "耐性 アップ！");
					}
					textsType.Add(eTextType.Up);
				}
			}
		}
		return newTexts;

	}


	// Update is called once per frame
	void Update()
	{
		// Only elapsed time is tracked here, and only Skip reads it.
		m_StateCnt += Time.deltaTime;
	}
	public override void Deactivate()
	{
		base.Deactivate();

		// Stops each assigned particle system after the base deactivation; null entries are
		// skipped.
		foreach (var work in m_particles)
		{
			if (work == null)
			{
				continue;
			}

			work.Stop();
		}
	}

	/// <summary>
	/// Returns the first shown label whose delay plus 1.7 s has not yet elapsed, or -1. With the
	/// 1.0 s base delay, the first label counts until 2.7 s.
	/// </summary>
	public int Skip()
	{
		int summaryIndex = -1;

		for (int cnt = 0; cnt < m_LabelEffect.Length; cnt++)
		{
			if (!m_LabelEffect[cnt].gameObject.activeSelf)
			{
				continue;
			}
			TweenPosition tPos = m_LabelEffect[cnt].GetComponent<TweenPosition>();
			TweenAlpha tAlp = m_LabelEffect[cnt].GetComponent<TweenAlpha>();

			if (m_StateCnt < tPos.forwardDelay + 1.7f)
			{
				summaryIndex = cnt;
				break;
			}
		}
		return summaryIndex;
	}
}
