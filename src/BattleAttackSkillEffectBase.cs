/*
 * Positions an attack-skill effect and tints its particles from a skill element's effect color,
 * either once in SetParams or every frame in Update. SetParams must run first. It stores the
 * element and the ignore list. It also records whether the attack count exceeds the element's
 * attack number, which Update reads to choose the delayed or normal color. Particles whose index
 * is in the ignore list are skipped by both colouring loops. Deactivate stops every non-null
 * particle system after the base deactivation.
 */
using UnityEngine;

public class BattleAttackSkillEffectBase : AnimEffectBase
{
	public GameObject	m_rootParticle;
	public GameObject	m_rootSprite;
	public ParticleSystem[] m_particles;

	bool				m_colorChangeInUpdate;
	int[]				m_ignoreIndex;
	BattleSkillParam.Element m_skillElem;
	bool				m_delayAttackSkill;

	public BattleAttackSkillEffectBase()
	{
	}

	public void SetParams(Vector3 pos, BattleSkillParam.Element elem, int atk_num, bool colorChangeInUpdate = false, int[] ignore_index = null, float delay = 0)
	{
		gameObject.transform.position = pos;
		m_skillElem = elem;
		m_colorChangeInUpdate = colorChangeInUpdate;
		m_ignoreIndex = ignore_index;
		// A null element keeps position and flags but skips delay and tinting; Update then skips
		// recoloring while m_skillElem is null.
		if (elem == null)
			return;
		// The attack counts as delayed when atk_num exceeds elem.m_AttackNum. For example,
		// m_AttackNum 2 and atk_num 3 select the delay color and delay effect ID here and in
		// Update.
		m_delayAttackSkill = atk_num > elem.m_AttackNum;
		for (int i = 0; i < m_particles.Length; i++)
		{
			if (m_particles[i] == null)
				continue;
			// The delay is added to each particle's existing start delay, so calling SetParams
			// again accumulates it.
			m_particles[i].startDelay += delay;
		}
		// Elements with a positive m_PDamageRate keep the added delay but get no colour change
		// here.
		if (elem.m_PDamageRate > 0)
			return;
		int effId = elem.m_EffectID;
		BattleSkillParam.eEffectColor effcol = BattleSkillParam.eEffectColor.None;
		if (atk_num > elem.m_AttackNum)
		{
			effcol = elem.m_DelayEffectColor;
			effId = elem.m_DelayEffectID;
		}
		else
		{
			effcol = elem.m_EffectColor;
		}
		Color32 col = BattleSkillParam.GetEffectColor(effcol);
		// When colouring is deferred to Update, start colors are left as authored; a None color
		// leaves them as well.
		if (!colorChangeInUpdate && effcol != BattleSkillParam.eEffectColor.None)
		{
			for (int i = 0; i < m_particles.Length; i++)
			{
				if (m_particles[i] == null) continue;
				if (ignore_index != null)
				{
					int j;
					// The search leaves j equal to ignore_index.Length only when i is not listed,
					// so any match skips that particle.
					for (j = 0, j = 0; j < ignore_index.Length; j++)
					{
						if (i == ignore_index[j])
							break;
					}
					if (j != ignore_index.Length)
						continue;
				}
				m_particles[i].startColor = col;
			}
		}
		// Only when the chosen effect ID (the delay ID for delayed attacks) is 12 and a color was
		// picked is the first sprite tinted too.
		if (effcol != BattleSkillParam.eEffectColor.None && effId == 12)
		{
			m_Sprites[0].color = new Color(col.r / 1020f, col.g / 1020f, col.b / 1020f, 1f);
		}
	}

	public void Update()
	{
		if (m_colorChangeInUpdate && m_skillElem != null)
		{
			BattleSkillParam.eEffectColor effcol = m_delayAttackSkill ? m_skillElem.m_DelayEffectColor : m_skillElem.m_EffectColor;
			// Update uses its own RGB values per color, with per-ID overrides for Red and Blue;
			// any other color, including None, keeps white.
			Color32 col = Color.white;
			switch (effcol)
			{
			case BattleSkillParam.eEffectColor.Red:
				col = new Color32(255, 64, 64, 255);
				if (m_delayAttackSkill)
				{
					if (m_skillElem.m_DelayEffectID == 8)
					{
						col.g = 32;
						col.b = 0;
					}
				}
				else
				{
					if (m_skillElem.m_EffectID == 8)
					{
						col.g = 32;
						col.b = 0;
					}
				}
				break;
			case BattleSkillParam.eEffectColor.Yellow:
				col = new Color32(255, 255, 64, 255);
				if (m_delayAttackSkill)
				{
					if (m_skillElem.m_DelayEffectID == 8)
					{
					}
				}
				else
				{
					if (m_skillElem.m_EffectID == 8)
					{
					}
				}
				break;
			case BattleSkillParam.eEffectColor.Green:
				col = new Color32(64, 255, 64, 255);
				break;
			case BattleSkillParam.eEffectColor.Blue:
				col = new Color32(64, 64, 255, 255);
				if (m_delayAttackSkill)
				{
					if (m_skillElem.m_DelayEffectID == 21)
					{
						col.r = 64;
						col.g = 128;
					}
				}
				else
				{
					if (m_skillElem.m_EffectID == 21)
					{
						col.r = 64;
						col.g = 128;
					}
				}
				break;
			}
			for (int i = 0; i < m_particles.Length; i++)
			{
				if (m_particles[i] == null) continue;
				if (!m_particles[i].gameObject.activeSelf) continue;
				if (!m_particles[i].isPlaying) continue;
				if (m_ignoreIndex != null)
				{
					int j;
					for (j = 0, j = 0; j < m_ignoreIndex.Length; j++)
					{
						if (i == m_ignoreIndex[j])
							break;
					}
					if (j != m_ignoreIndex.Length)
						continue;
				}
				// The buffer is sized to the live particle count every frame, and only the len
				// particles actually returned are recoloured and written back.
				ParticleSystem.Particle[] ppp = new ParticleSystem.Particle[m_particles[i].particleCount];
				int len = m_particles[i].GetParticles(ppp);
				for (int pi = 0; pi < len; pi++)
					ppp[pi].color = col;
				m_particles[i].SetParticles(ppp, len);
			}
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		foreach (ParticleSystem ps in m_particles)
		{
			if (ps == null)
				continue;
			ps.Stop();
		}
	}
}
