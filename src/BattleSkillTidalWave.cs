/*
 * Runs a timed water-burst effect from an internal clock. Bubbles rise until 3.5 seconds, then the
 * wave sprite and the rising and loop particles are hidden while the spray and bubble systems
 * start. The bubble haze fades out between 6.5 and 7 seconds. At other times Update tints particle
 * systems 0 and 3 with the element colour chosen in SetParams.
 */
using UnityEngine;

public class BattleSkillTidalWave : AnimEffectBase {
	/// <summary>
	/// Timeline in seconds: rise ends at 3.5, fade runs from 6.5 to 7.0.
	/// </summary>
	private const float RISE_END_TIME = 3.5f;	// 上昇終了時間.
	private const float FADE_START_TIME = RISE_END_TIME + 3f;	// フェード開始時間.
	private const float FADE_END_TIME = FADE_START_TIME + 0.5f;	// フェードアウト終了時間.

	public GameObject m_rootParticle;
	public GameObject m_rootSprite;
	public ParticleSystem[] m_particles;

	private float m_stateCnt = 0;
	private BattleSkillParam.eEffectColor m_effectColor = BattleSkillParam.eEffectColor.None;
	private Color32 m_color;

	/// <summary>
	/// Fade endpoints; SetParams replaces both with the element colour whenever one is set.
	/// </summary>
	private Color32 START_COLOR = new Color32(0x00, 0x18, 0xFF, 0xFF);
	private Color32 END_COLOR = new Color32(0x00, 0x18, 0xFF, 0x00);


	/// <summary>
	/// パラメータ設定.
	/// </summary>
	/// <param name="elem">属性</param>
	/// <param name="atk_num">攻撃回数</param>
	public void SetParams(BattleSkillParam.Element elem, int atk_num)
	{
		// 弱点属性のエフェクトカラーを決める.
		m_effectColor = BattleSkillParam.eEffectColor.None;
		// Only the normal element colour is used here; atk_num has no effect.
		m_effectColor = elem.m_EffectColor;
		m_color = Color.white;
		switch (m_effectColor)
		{
			case BattleSkillParam.eEffectColor.Red:
				m_color = new Color32(0x80, 0x10, 0x10, 0xFF);
				break;
			case BattleSkillParam.eEffectColor.Yellow:
				m_color = new Color32(0x80, 0x80, 0x10, 0x40);
				break;
			case BattleSkillParam.eEffectColor.Green:
				m_color = new Color32(0x10, 0x80, 0x10, 0x40);
				break;
			case BattleSkillParam.eEffectColor.Blue:
				m_color = new Color32(0x40, 0x40, 0xFF, 0x40);
				break;
		}

		if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			m_particles[0].startColor = m_color;
			m_particles[3].startColor = m_color;

			// The fade starts at alpha 0x40 and ends fully transparent.
			START_COLOR = new Color32(m_color.r, m_color.g, m_color.b, 0x40); 
			END_COLOR = new Color32(m_color.r, m_color.g, m_color.b, 0x00); 
		}
	}

	void Update()
	{
		m_stateCnt += Time.deltaTime;

		// 泡の上昇が終わった直後.
		if (m_stateCnt > RISE_END_TIME && m_particles[2].isPlaying == false)
		{
			// 波のスプライトを非表示に.
			m_rootSprite.SetActive(false);
			// 泡の上昇パーティクルを削除(吹き上がりの前に微妙に残るので).
			m_particles[0].gameObject.SetActive(false);
			// 吹き出しのループを削除.
			m_particles[1].gameObject.SetActive(false);
			// 吹き出し開始からは水滴を左右に散らして映したい.
			m_particles[2].GetComponent<TweenPosition>().Play(true);
			// Once system 2 plays, the guard is false on the following frames, so this switch does
			// not repeat while it is playing.
			m_particles[2].Play();
			// 吹き出し開始してから泡の発生開始.
			m_particles[3].Play();
		}

		// 透明化.
		if (m_stateCnt >= FADE_START_TIME && m_stateCnt <= FADE_END_TIME)
		{
			// もやサークルを透明化.
			ParticleSystem.Particle[] pParticle = new ParticleSystem.Particle[m_particles[3].particleCount];
			int nRealNum = m_particles[3].GetParticles(pParticle);
			for (int i = 0; i < nRealNum; i++)
			{
				// The factor 2 maps the 0.5 second window to 0 through 1. Example: 6.75 seconds
				// gives a halfway blend.
				pParticle[i].color = Color32.Lerp(START_COLOR, END_COLOR, (m_stateCnt - FADE_START_TIME) * 2f);
			}
			m_particles[3].SetParticles(pParticle, nRealNum);
		}
		else if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			// 通常状態では、属性スロットに表示された属性カラーで再生.
			for (int idx = 0; idx < m_particles.Length; idx++)
			{
				// Only systems 0 and 3 are tinted.
				if (idx != 0 && idx != 3)
				{
					continue;
				}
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
