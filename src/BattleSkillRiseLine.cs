/*
 * Sets up a line-shaped attack effect whose size, particle counts, offset and angle follow the
 * skill's range ID and facing. SetParam decodes the range ID into a length plus a spear or cross
 * flag, scales each particle system from that length, then places and rotates the root for the
 * facing. Update repaints live particles in the element color, and Deactivate stops them.
 */
using UnityEngine;

/// <summary>
/// 単体２と同じエフェクトの向きなどが異なる版
/// </summary>
public class BattleSkillRiseLine : AnimEffectBase
{
	public GameObject m_rootParticle;
	public GameObject m_rootSprite;

	public ParticleSystem[] m_particles;

	private BattleSkillParam.Element m_skillElem;
	private BattleSkillParam.eEffectColor m_effectColor;

	public void SetParam(Vector3 pos, GridableObject.eDirection dir, int len, BattleSkillParam.Element elem, int atk_num)
	{
		// スキルエフェクトのルートに位置を設定
		gameObject.transform.position = pos;

		m_skillElem = elem;

		//
		// 引数len（射程）に応じてエフェクトの大きさを変更
		//

		bool flg槍14 = false;
		bool flgクロス = false;
		// len arrives as an area ID, and its last two digits give the range.
		if (len >= BattleSkillParam.SkillAreaCross_FirstID && len <= BattleSkillParam.SkillAreaCross_FinalID)
		{
			// クロスだった場合射程を2倍（+1）にする
			len = len % 100 * 2 + 1;
			flgクロス = true;
		}
		else if ((len >= BattleSkillParam.SkillAreaLine_FirstID && len <= BattleSkillParam.SkillAreaLine_FinalID) ||
		         (len >= BattleSkillParam.SkillAreaCannon_FirstID && len <= BattleSkillParam.SkillAreaCannon_FinalID))
		{
			// Line and cannon IDs keep only their last two digits.
			len %= 100;
		}
		else
		{
			//槍は、射程名の射程*2-1した時の効果範囲
			if (len > BattleSkillParam.SkillAreaCross_FinalID)
			{
				// Example: an ID above the cross range ending in 03 becomes 5. Spear IDs at or
				// below that range keep len as passed.
				len = len % 100 * 2 - 1;
			}
			flg槍14 = true;
		}

		foreach (ParticleSystem p in m_particles)
		{
			if (flg槍14)
			{
				// Example: len 5 gives l = 0.42, a scale of (0.84, 1.89) and 144 particles.
				float l = len * 0.1f - (len - 1) * 0.02f;
				p.transform.localScale = new Vector3(l * 2, l * 4.5f, 0f);
				p.maxParticles = 24 + len * 24;
			}
			else
			{
				// Example: len 7 gives width 0.58, height 0.3 and 64 particles.
				p.transform.localScale = new Vector3((len) * 0.1f - (len - 1) * 0.02f, 0.3f, 0f);
				p.maxParticles = 8 + len * 8;
			}
		}
		// Particle 0 gets 16·len more particles and is mirrored on X. These lines need at least
		// two systems in m_particles.
		m_particles[0].maxParticles += 16 * len;
		m_particles[0].transform.localScale = new Vector3(m_particles[0].transform.localScale.x * -1, m_particles[0].transform.localScale.y, 0f);

		float x = 0f;
		if (flg槍14)
		{
			m_particles[0].maxParticles += 48 * len;
			m_particles[1].transform.localScale = new Vector3(m_particles[1].transform.localScale.x * 0.75f, m_particles[1].transform.localScale.y, 0f);
			m_rootParticle.transform.localPosition = new Vector3(0f, 0.7f, 0f);
		}
		else
		{
			// 発射向きにより処理を分ける
			switch (dir)
			{
			case GridableObject.eDirection.eLB:
				// The root shifts 0.2 outward for each tile beyond two, and the clamp keeps short
				// lines at the base offset. Example: len 4 gives x -0.4 and a root position of
				// (-0.4, -0.4).
				x = -0.2f * (len - 2);
				if (x > 0f) x = 0f;
				m_rootParticle.transform.localPosition = new Vector3(0f + x, -0.2f + x / 2, 0f);
				m_rootParticle.transform.localRotation = Quaternion.Euler(0f, 0f, 210f);
				m_particles[0].transform.localPosition = new Vector3(0f, -0.3f, 0f);
				m_particles[1].transform.localPosition = new Vector3(-0.05f, -0.4f, 0f);
				break;
			case GridableObject.eDirection.eLT:
				// Cross effects on the top facings use a fixed root position instead of the
				// length-based shift.
				if (flgクロス)
				{
					m_rootParticle.transform.localPosition = new Vector3(0f, 0.1f, 0f);
				}
				else
				{
					x = -0.2f * (len - 2);
					if (x > 0f) x = 0f;
					m_rootParticle.transform.localPosition = new Vector3(-0.15f + x, 0.25f - x / 2, 0f);
				}
				m_rootParticle.transform.localRotation = Quaternion.Euler(0f, 0f, 155f);
				m_particles[0].transform.localPosition = new Vector3(0f, 0f, 0f);
				m_particles[1].transform.localPosition = new Vector3(0.15f, -0.2f, 0f);
				break;
			case GridableObject.eDirection.eRB:
				// Example: len 4 gives x 0.4 and a root position of (0.4, -0.35). This case leaves
				// particle 1 where it was, and eRT below leaves both particles where they were.
				x = 0.2f * (len - 2);
				if (x < 0f) x = 0f;
				m_rootParticle.transform.localPosition = new Vector3(0f + x, -0.15f - x / 2, 0f);
				m_rootParticle.transform.localRotation = Quaternion.Euler(0f, 0f, 155f);
				m_particles[0].transform.localPosition = new Vector3(0f, -0.35f, 0f);
				break;
			case GridableObject.eDirection.eRT:
				if (flgクロス)
				{
					m_rootParticle.transform.localPosition = new Vector3(-0.25f, 0.6f, 0f);
				}
				else
				{
					x = 0.2f * (len - 2);
					if (x < 0f) x = 0f;
					m_rootParticle.transform.localPosition = new Vector3(0f + x, 0.75f + x / 2, 0f);
				}
				m_rootParticle.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
				break;
			}
		}

		m_effectColor = BattleSkillParam.eEffectColor.None;
		if (atk_num > elem.m_AttackNum)
		{
			m_effectColor = elem.m_DelayEffectColor;
		}
		else
		{
			m_effectColor = elem.m_EffectColor;
		}
	}

	public void Update()
	{
		if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			// The color table is rebuilt every frame; a value not listed leaves the color white.
			Color32 c = Color.white;
			switch (m_effectColor)
			{
				case BattleSkillParam.eEffectColor.Red: c = new Color32(255, 64, 64, 255); break;
				case BattleSkillParam.eEffectColor.Yellow: c = new Color32(255, 255, 64, 255); break;
				case BattleSkillParam.eEffectColor.Green: c = new Color32(64, 255, 64, 255); break;
				case BattleSkillParam.eEffectColor.Blue: c = new Color32(64, 64, 255, 255); break;
			}

			// 色変化
			for (int i = 0; i < m_particles.Length; i++)
			{
				if (m_particles[i] == null) continue;
				if (!m_particles[i].gameObject.activeSelf) continue;
				if (!m_particles[i].isPlaying) continue;
				// Rewriting live particles every frame also colors particles emitted since the
				// previous frame.
				ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_particles[i].particleCount];
				int count = m_particles[i].GetParticles(particles);
				for (int j = 0; j < count; j++)
				{
					particles[j].color = c;
				}
				m_particles[i].SetParticles(particles, count);
			}
		}
	}

	/// <summary>
	/// 削除（デアクティベート）.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		foreach (ParticleSystem p in m_particles)
		{
			if (p == null) continue;
			p.Stop();
		}
	}
}
