/*
 * Plays a thrust-rush particle effect at a position, turning the particle root by grid direction.
 * It picks a colour: the delayed colour when atk_num is above the element's m_AttackNum, otherwise
 * the normal one. SetParam applies that colour as the start colour of all particles. Update then
 * repaints every live particle each frame with a fixed RGBA value for that colour. Deactivate
 * stops the particles.
 */
using UnityEngine;

public class BattleSkillThrustRush : AnimEffectBase {
	public GameObject m_rootParticle;
	public GameObject m_rootSprite;
	public ParticleSystem[] m_particles;

	private BattleSkillParam.eEffectColor m_effectColor;

	/// <summary>
	/// パラメータ設定.
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="dir">方向</param>
	/// <param name="elem">属性</param>
	/// <param name="atk_num">攻撃回数</param>
	public void SetParam(Vector3 pos, GridableObject.eDirection dir, BattleSkillParam.Element elem, int atk_num)
	{
		// 位置を設定.
		this.gameObject.transform.position = pos;

		// eLB and eLT also move the root down by 0.1 and 0.3. Any other direction leaves the
		// rotation unchanged.
		switch (dir)
		{
			case GridableObject.eDirection.eLB:
				m_rootParticle.transform.localPosition = m_rootParticle.transform.localPosition + new Vector3(0, -0.1f, 0);
				m_rootParticle.transform.localRotation = Quaternion.Euler(0, 0, 125);
				break;
			case GridableObject.eDirection.eLT:
				m_rootParticle.transform.localPosition = m_rootParticle.transform.localPosition + new Vector3(0, -0.3f, 0);
				m_rootParticle.transform.localRotation = Quaternion.Euler(0, 0, 55);
				break;
			case GridableObject.eDirection.eRB:
				m_rootParticle.transform.localRotation = Quaternion.Euler(0, 0, 235);
				break;
			case GridableObject.eDirection.eRT:
				m_rootParticle.transform.localRotation = Quaternion.Euler(0, 0, 305);
				break;
		}

		// 弱点属性のエフェクトカラーを決める.
		m_effectColor = BattleSkillParam.eEffectColor.None;
		// Example: atk_num 4 with m_AttackNum 3 selects m_DelayEffectColor.
		if (atk_num > elem.m_AttackNum)
		{
			m_effectColor = elem.m_DelayEffectColor;
		}
		else
		{
			m_effectColor = elem.m_EffectColor;
		}
		if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			// Start colour only affects newly emitted particles, which is why Update recolours the
			// live ones.
			Color32 col = BattleSkillParam.GetEffectColor(m_effectColor);
			foreach (ParticleSystem pa in m_particles)
			{
				if (pa == null)
				{
					continue;
				}
				pa.startColor = col;
			}
		}
	}

	public void Update()
	{
		if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			// 通常状態では、属性スロットに表示された属性カラーで再生.
			Color32 color = Color.white;
			// A colour outside these four cases leaves the particles white.
			switch (m_effectColor)
			{
				case BattleSkillParam.eEffectColor.Red:
					color = new Color32(0xFF, 0x40, 0x40, 0xFF);
					break;
				case BattleSkillParam.eEffectColor.Yellow:
					color = new Color32(0xFF, 0xFF, 0x40, 0xFF);
					break;
				case BattleSkillParam.eEffectColor.Green:
					color = new Color32(0x40, 0xFF,0x40, 0xFF);
					break;
				case BattleSkillParam.eEffectColor.Blue:
					color = new Color32(0x40, 0x40, 0xFF, 0xFF);
					break;
			}

			for (int idx = 0; idx < m_particles.Length; idx++)
			{
				if (m_particles[idx] != null && m_particles[idx].gameObject.activeSelf == true && m_particles[idx].isPlaying == true)
				{
					// The buffer is sized to the current count, and only the returned count is
					// written back.
					ParticleSystem.Particle[] pParticle = new ParticleSystem.Particle[m_particles[idx].particleCount];
					int nRealNum = m_particles[idx].GetParticles(pParticle);
					for (int i = 0; i < nRealNum; i++)
					{
						pParticle[i].color = color;
					}
					m_particles[idx].SetParticles(pParticle, nRealNum);
				}
			}
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		
		// Null entries are skipped, so the array may contain gaps.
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
