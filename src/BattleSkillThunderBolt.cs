/*
 * Sets up a thunder particle effect whose size and emission follow an area scale derived from the
 * area ID and targets. It picks a normal or delayed element colour from the attack count, works
 * out one RGBA value once, and Update paints live particles with that value each frame. Deactivate
 * stops them.
 */
using UnityEngine;

public class BattleSkillThunderBolt : AnimEffectBase {

	public GameObject m_rootParticle;
	public GameObject m_rootSprite;
	public ParticleSystem[] m_particles;

	private BattleSkillParam.eEffectColor m_effectColor = BattleSkillParam.eEffectColor.None;
	private Color32 m_color;

	/// <summary>
	/// パラメータ設定.
	/// </summary>
	/// <param name="areaID">エリア番号</param>
	public void SetParam(int areaID, Vector2 t_pos, BattleUnit[] targets, int sp_areaID, BattleSkillParam.Element elem, int atk_num)
	{
		int scale = BattleSkillParam.GetScaleFromAreaID(areaID, t_pos, targets, sp_areaID);

		// Example: scale 1 gives 0.5 by 0.375 and 18 particles per second; scale 3 gives 1.5 by
		// 1.125 and 30. The array needs at least seven entries.
		m_particles[6].transform.localScale = new Vector3(0.5f + (scale - 1) * 0.5f,
		                 (0.5f + (scale - 1) * 0.5f) * 0.75f, 0f);
		m_particles[6].emissionRate = scale * 6 + 12;

		// 弱点属性のエフェクトカラーを決める.
		m_effectColor = BattleSkillParam.eEffectColor.None;
		if (atk_num > elem.m_AttackNum)
		{
			m_effectColor = elem.m_DelayEffectColor;
		}
		else
		{
			m_effectColor = elem.m_EffectColor;
		}

		// Stays white for any colour outside the four cases.
		m_color = Color.white;
		switch (m_effectColor)
		{
			case BattleSkillParam.eEffectColor.Red:
				m_color = new Color32(0xFF, 0x20, 0x20, 0xFF);
				break;
			case BattleSkillParam.eEffectColor.Yellow:
				m_color = new Color32(0x80, 0xFF, 0x20, 0xFF);
				break;
			case BattleSkillParam.eEffectColor.Green:
				m_color = new Color32(0x20, 0xFF, 0x20, 0xFF);
				break;
			case BattleSkillParam.eEffectColor.Blue:
				m_color = new Color32(0x60, 0x60, 0xFF, 0xFF);
				break;
		}
	}

	void Update()
	{
		if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			// 通常状態では、属性スロットに表示された属性カラーで再生.
			for (int idx = 0; idx < m_particles.Length; idx++)
			{
				// Only active, playing particle systems are recoloured.
				if (m_particles[idx] != null && m_particles[idx].gameObject.activeSelf == true && m_particles[idx].isPlaying == true)
				{
					ParticleSystem.Particle[] pParticle = new ParticleSystem.Particle[m_particles[idx].particleCount];
					int nRealNum = m_particles[idx].GetParticles(pParticle);
					for (int i = 0; i < nRealNum; i++)
					{
						pParticle[i].color = m_color;
					}
					m_particles[idx].SetParticles(pParticle, nRealNum);
				}
			}
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		
		foreach (ParticleSystem pa in m_particles)
		{
			if (pa == null)
			{
				continue;
			}
			pa.Stop();
		}
	}
}
