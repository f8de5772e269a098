/*
 * Fires up to ten staggered particle shots from one point, one per attack, after an initial wait,
 * tinted by element. SetParam enables and delays the shots and arms the wait. Update counts the
 * wait, starts the enabled systems together once, and recolors live particles every frame.
 * Deactivate stops the systems.
 */
using UnityEngine;

public class BattleSkillMultiWay : AnimEffectBase
{
	/// <summary>
	/// パーティクルの最大数（エフェクトプレハブで用意しておく数をここに指定する）
	/// </summary>
	private const int ParticleMax = 10;

	/// <summary>
	/// パーティクルが発射される間の間隔時間
	/// </summary>
	private const float m_particlePauseTime = 0.2f;

	public GameObject m_rootParticle;
	public GameObject m_rootSprite;

	public ParticleSystem[] m_particles;

	private float m_StateCnt;
	private float m_AwakeCnt;

	private int m_attackMax;
	private int m_paricleIndex;

	private BattleSkillParam.eEffectColor m_effectColor;
	private Color32 m_color;

	public void SetParam(Vector3 pos, int attackNum, float wait, BattleSkillParam.Element elem)
	{
		// スキルエフェクトのルートに位置を設定
		gameObject.transform.position = pos;

		m_attackMax = attackNum;
		// Example: 14 attacks still enable only ten systems.
		if (m_attackMax > ParticleMax)
		{
			m_attackMax = ParticleMax;
		}

		// 最大攻撃回数まで発射させる
		for (int i = 0; i < ParticleMax; i++)
		{
			if (i < m_attackMax)
			{
				m_particles[i].enableEmission = true;
				// Shots are staggered by 0.2 s, so four attacks get delays of 0, 0.2, 0.4 and 0.6.
				m_particles[i].startDelay = i * m_particlePauseTime;
			}
			else
			{
				m_particles[i].enableEmission = false;
			}
		}

		// 属性によって色変更
		m_effectColor = BattleSkillParam.eEffectColor.None;
		// This compares the unclamped attackNum with the element's attack count, not m_attackMax.
		if( attackNum > elem.m_AttackNum )
		{
			m_effectColor = elem.m_DelayEffectColor;
		}
		else
		{
			m_effectColor = elem.m_EffectColor;
		}
		m_color = Color.white;
		switch( m_effectColor )
		{
		case BattleSkillParam.eEffectColor.Red:     m_color = new Color32(255, 32, 32, 255); break;
		case BattleSkillParam.eEffectColor.Yellow:  m_color = new Color32(255, 255, 64, 255); break;
		case BattleSkillParam.eEffectColor.Green:   m_color = new Color32(16, 255, 32, 255); break;
		case BattleSkillParam.eEffectColor.Blue:    m_color = new Color32(16, 32, 255, 255); break;
		default: break;
		}
		if( m_effectColor != BattleSkillParam.eEffectColor.None )
		{
			// The start color comes from GetEffectColor, while Update overwrites live particles
			// with m_color from the table above.
			Color32 c = BattleSkillParam.GetEffectColor(m_effectColor, 255);
			foreach (ParticleSystem p in m_particles)
			{
				if (p == null) continue;
				p.startColor = c;
			}
		}
			
		
        m_AwakeCnt = wait;
        // Update only starts the shots on a frame where m_StateCnt, starting below m_AwakeCnt,
        // reaches it. With a wait of 0 the first check, 0 < 0, fails and nothing plays.
        if (m_AwakeCnt == 0.0f)
        {
            m_AwakeCnt = 0.01f; // 一応finishにしちゃいけないので
        }
        m_StateCnt = 0.0f;
		m_paricleIndex = 0;
	}

	private void Update()
	{
		if( m_effectColor != BattleSkillParam.eEffectColor.None )
		{
			for (int i = 0; i < m_particles.Length; i++)
			{
				if (m_particles[i] == null) continue;
				if (!m_particles[i].gameObject.activeSelf ) continue;
				if (!m_particles[i].isPlaying) continue;
				ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_particles[i].particleCount];
				int count = m_particles[i].GetParticles(particles);
				for (int j = 0; j < count; j++)
				{
					particles[j].color = m_color;
				}
				m_particles[i].SetParticles(particles, count);
			}
		}

		if (m_StateCnt < m_AwakeCnt)
		{
			m_StateCnt += Time.deltaTime;
			// Example: a wait of 0.5 plays the shots on the first frame whose accumulated time
			// reaches 0.5. After that m_StateCnt stops advancing, so this block runs at most once
			// per SetParam.
			if (m_StateCnt >= m_AwakeCnt && m_particles[0].isPlaying == false)
			{
				for (int i = 0; i < ParticleMax; i++)
				{
					if( m_particles[i].enableEmission )
					{
						m_particles[i].Play();
					}
				}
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
