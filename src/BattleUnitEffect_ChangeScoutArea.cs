/*
 * Plays a unit's scout-range change and steps the unit's visibility through the levels in
 * BattleUtil.VISIBLEAREA_HIERARCHY_INSKILL. SetParam must run first. It picks and scales the
 * particles, finds the current and target levels, builds a per-level time table in m_ChangeCnt and
 * sets up at most one label. Update then adds frame time to m_StateCnt. Each time a scheduled time
 * passes, it sends one level to BattleMainManager.UpdateVisibleMap and moves m_currentIndex up or
 * down. Skip reads the same elapsed time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
//
// 妨害スキルの演出
//
public class BattleUnitEffect_ChangeScoutArea : AnimEffectBase
{
	private enum eTextType
	{
		Up = 0,	//上昇側の表示 矢印と
		Down,
	};
	//テキストの説明
	public UILabel[] m_LabelEffect = null;

	private BattleUnit		m_unit = null;

	public static float EFFECT_TIME = 3.0f;
	private static float CHANGE_EFFECT_TIME = 1.5f;
	/// <summary>
	/// The level index Update applies next. It counts up when widening, and down to -1 when
	/// narrowing.
	/// </summary>
	private int			m_currentIndex = 0;
	/// <summary>
	/// Zero selects narrowing. Otherwise it is one past the target level's index, so it is at least
	/// 2 when widening.
	/// </summary>
	private int			m_EndIndex = 0;//最終目標地点
	private float[]		m_ChangeCnt = null;
	private float		m_StateCnt = 0.0f;
	private readonly Vector3 POWERUP_LABELPOS_FROM = new Vector3( 0.0f, 0.2f, 0.0f );
	private readonly Vector3 POWERUP_LABELPOS_TO = new Vector3( 0.0f, 0.7f, 0.0f );
	private readonly Vector3 POWERDOWN_LABELPOS_FROM = new Vector3( 0.0f, 1.0f, 0.0f );
	private readonly Vector3 POWERDOWN_LABELPOS_TO = new Vector3(0.0f, 0.6f, 0.0f);
	public GameObject m_rootParticle = null;
	public GameObject m_rootExplain = null;
	public ParticleSystem[] m_particles = null;

	public bool dispDamageSkill { get; set; }
	/// <summary>
	/// m_rootParticleの場所を　拡大比率は指定できる
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="elem"></param>
	public void SetParam( Vector3 pos, float zoom_scale, BattleUnit unit, BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff)
	{
		m_StateCnt = 0.0f;
		m_unit = unit;

		this.gameObject.transform.position = pos;

		int clac_num = 1;

		float scale = (float)clac_num * zoom_scale;

		float prep_size = m_particles[ 0 ].startSize;
		List<ParticleSystem> setParts = new List<ParticleSystem>();
		// The narrowing effect uses only particle system 2, and any other effect uses 0 and 1. The
		// unused systems are hidden, but all three entries must exist.
		if (eff == BattleSkillParam.eDispUnitEffect.ScoutAreaNarrow)
		{
			m_particles[0].gameObject.SetActive(false);
			m_particles[1].gameObject.SetActive(false);
			setParts.Add(m_particles[2]);
		}
		else
		{
			m_particles[2].gameObject.SetActive(false);
			setParts.Add(m_particles[0]);
			setParts.Add(m_particles[1]);
		}
		// Size, gravity and speed are multiplied by zoom_scale, so 0.5 halves all three. Only the
		// first chosen system's transform is scaled as well.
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
			// The clamp writes back into zoom_scale, so the label tweens below also use a zoom of
			// at least 0.75.
			if (zoom_scale < 0.75f)
			{
				zoom_scale = 0.75f;
			}
			m_rootExplain.transform.localScale = new Vector3 (zoom_scale, zoom_scale, 1.0f);
		}

		// The search stops at the target's entry when that entry is past index 0. The current
		// level is therefore found only if it lies at or before the target.
		for ( int cnt = 0; cnt < BattleUtil.VISIBLEAREA_HIERARCHY_INSKILL.Length; cnt++ )
		{
			if (BattleUtil.VISIBLEAREA_HIERARCHY_INSKILL[cnt] == m_unit.scoutArea)
			{
				m_currentIndex = cnt;
			}

			if ( BattleUtil.VISIBLEAREA_HIERARCHY_INSKILL[ cnt ] == elem.m_ScoutArea )
			{
				// A target at index 0 means narrowing down to the lowest level. The loop keeps
				// going so the current level can still be found.
				if (cnt == 0)
				{
					m_EndIndex = 0;
				}
				else
				{
					m_EndIndex = cnt + 1;
					break;
				}
			}
		}
		// Widening spreads the levels from current to target over 1.0 to 2.5 s. With current 1 and
		// target at index 3, m_EndIndex is 4 and the times are 0, 1.0, 1.5 and 2.0. Entries below
		// current are never read.
		if (m_EndIndex > 0)
		{

			m_ChangeCnt = new float[m_EndIndex];
			for (int cnt = 0; cnt < m_EndIndex; cnt++)
			{
				if (cnt < m_currentIndex)
				{
					m_ChangeCnt[cnt] = 0.0f;
				}
				else
				{
					m_ChangeCnt[cnt] = 1.0f + (CHANGE_EFFECT_TIME / (float)(m_EndIndex - 1) * (float)(cnt - m_currentIndex));
				}
			}
		}
		else
		{
			// Narrowing schedules the levels from current down to 0. Current 3 gives 1.0, 1.5, 2.0
			// and 2.5 for indices 3, 2, 1 and 0.
			m_ChangeCnt = new float[m_currentIndex + 1];
			for (int cnt = m_currentIndex; cnt >= m_EndIndex; cnt--)
			{
				m_ChangeCnt[cnt] = 1.0f + (CHANGE_EFFECT_TIME / (float)(m_currentIndex) * (float)(m_currentIndex - cnt));
			}
		}

		List<eTextType> types = new List<eTextType>();
		var newTexts = SetStatusChangeStr(elem, eff, ref types);

		for (int cnt = 0; cnt < newTexts.Count; cnt++)
		{
			m_LabelEffect[cnt].gameObject.SetActive(true);
			m_LabelEffect[cnt].text = newTexts[cnt];
			TweenPosition tPos = m_LabelEffect[cnt].GetComponent<TweenPosition>();
			TweenAlpha tAlp = m_LabelEffect[cnt].GetComponent<TweenAlpha>();

			if (types[cnt] == eTextType.Up)
			{
				m_LabelEffect[cnt].color = BattleUtil.LABELCOLOR_UP;
				tPos.from = POWERUP_LABELPOS_FROM * zoom_scale;
				tPos.to = POWERUP_LABELPOS_TO * zoom_scale;
			}
			else
			{
				m_LabelEffect[cnt].color = BattleUtil.LABELCOLOR_DOWN;
				tPos.from = POWERDOWN_LABELPOS_FROM * zoom_scale;
				tPos.to = POWERDOWN_LABELPOS_TO * zoom_scale;
			}
			m_LabelEffect[cnt].alpha = 0.0f;
			// The first label starts after 0.5 s and each further label 0.95 s later. Skip reads
			// this delay.
			tPos.forwardDelay = (float)cnt * 0.95f + 0.5f;
			tPos.reverceDelay = (float)cnt * 0.95f + 0.5f;
			tAlp.forwardDelay = (float)cnt * 0.95f + 0.5f;
			tAlp.reverceDelay = (float)cnt * 0.95f + 0.5f;
		}
		BattleMainManager.PlayTween(m_rootExplain, true, 170);
	}
	/// <summary>
	/// //変化したパラメーターを文言にする
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	private List<string> SetStatusChangeStr(BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff, ref List<eTextType> textsType)
	{
		List<string> newTexts = new List<string>();
		float[] skillData =
		{
			elem.m_ScoutArea
		};
		string[] skillText =
		{
			"策敵範囲",
		};
		// Only a value of exactly 1.0 with the narrowing effect, or above 2.0 with the extending
		// effect, produces a label. Any other pair produces none.
		for (int cnt = 0; cnt < skillData.Length; cnt++)
		{
			if (skillData[cnt] == 1.0f && eff == BattleSkillParam.eDispUnitEffect.ScoutAreaNarrow)
			{
				//縮小
				newTexts.Add(skillText[cnt] + " 縮小！");
				textsType.Add(eTextType.Down);
			}
			else if (skillData[cnt] > 2.0f && eff == BattleSkillParam.eDispUnitEffect.ScoutAreaExtend)
			{
				//拡大
				newTexts.Add(skillText[cnt] + " 拡大！");
				textsType.Add(eTextType.Up);
			}
		}
		return newTexts;

	}


	// Update is called once per frame
	void Update()
	{
		m_StateCnt += Time.deltaTime;
		if (m_EndIndex > 0)
		{
			if (m_currentIndex < m_EndIndex)
			{
				// At most one level is applied per frame, so a long frame delays the later steps
				// rather than skipping them.
				if (m_StateCnt >= m_ChangeCnt[m_currentIndex])
				{
					//視界を拡大反映
					BattleMainManager.Instance.UpdateVisibleMap(m_unit.corps,
						false,
						new BattleUnit[] { m_unit },
						BattleUtil.VISIBLEAREA_HIERARCHY_INSKILL[m_currentIndex]
					);

					m_currentIndex++;
				}
			}
		}
		else
		{
			if (m_currentIndex >= 0)
			{
				if (m_StateCnt >= m_ChangeCnt[m_currentIndex])
				{
					//視界を狭小化反映
					BattleMainManager.Instance.UpdateVisibleMap(m_unit.corps,
						false,
						new BattleUnit[] { m_unit },
						BattleUtil.VISIBLEAREA_HIERARCHY_INSKILL[m_currentIndex]
					);

					m_currentIndex--;
				}
			}
		}

	}
	public override void Deactivate()
	{
		base.Deactivate();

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
	/// Returns the first shown label whose delay plus 1.7 s has not yet elapsed, or -1 if there is
	/// none. A label delayed 0.5 s is returned until 2.2 s have passed.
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
