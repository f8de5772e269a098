/*
 * Places a fire-snare effect on a target, scatters its flame children in a randomly drawn preset
 * layout shrunk by the skill's area size, and picks a tint from the element. SetParam must run
 * first, because it fills the color and sound timers that Update reads. Each frame, Update
 * repaints live particles and plays a fire sound once per timer as elapsed time passes it.
 * Deactivate stops the particles.
 */
using UnityEngine;

public class BattleSkillFireSnare : AnimEffectBase
{
	public GameObject m_rootParticle;
	public GameObject m_rootSprite;

	/// <summary>
	/// Each row is one flame layout of four local offsets, one per flame child.
	/// </summary>
	private readonly Vector3[][] BURST_POS_PATTERN =
	{
		new Vector3[] { new Vector3(-0.3f, 1f, 0f), new Vector3(-1f, -0.2f, 0f), new Vector3(1f, 1f, 0f), new Vector3(1f, 0f, 0f) },
		new Vector3[] { new Vector3(1f, 0.2f, 0f), new Vector3(-1f, 0.7f, 0f), new Vector3(0.35f, 1.2f, 0f), new Vector3(-1f, 0f, 0f) },
		new Vector3[] { new Vector3(-1f, 0f, 0f), new Vector3(1.1f, 0.7f, 0f), new Vector3(-0.5f, 1.1f, 0f), new Vector3(1f, 0f, 0f) },
		new Vector3[] { new Vector3(1.1f, 0.9f, 0f), new Vector3(-0.3f, 0.8f, 0f), new Vector3(-1f, 0.1f, 0f), new Vector3(1f, 0f, 0f) },
		new Vector3[] { new Vector3(0.5f, 1.1f, 0f), new Vector3(-1f, 0.9f, 0f), new Vector3(1.2f, 0.2f, 0f), new Vector3(-1f, 0f, 0f) },
		new Vector3[] { new Vector3(-1.1f, 0f, 0f), new Vector3(-0.5f, 1f, 0f), new Vector3(1f, 1f, 0f), new Vector3(1f, 0f, 0f) },
	};

	public GameObject[] m_burnChild;
	public ParticleSystem[] m_particles;

	private float m_waitCnt;

	private BattleSkillParam.eEffectColor m_effectColor;
	private Color32 m_color;

	/// <summary>
	/// Per-sound trigger times copied from the particle start delays; 0 marks a sound already
	/// played.
	/// </summary>
	private float[] m_SEPlayTime;

	private AudioSource m_loopSe;

	public void SetParam(Vector3 pos, int areaID, Vector2 t_pos, BattleUnit[] targets, int sp_areaID, BattleSkillParam.Element elem, int atk_num)
	{
		// スキルエフェクトのルートに位置を設定（敵位置）
		gameObject.transform.position = pos;

		// 炎の模様はランダムで決める
		int ptnIdx = (int)MathFunc.RandomRange(0, BURST_POS_PATTERN.Length - 1);

		// 効果範囲サイズを計算
		int scale = BattleSkillParam.GetScaleFromAreaID(areaID, t_pos, targets, sp_areaID);
		float scaleRatio = 1.0f;		// 効果範囲1
		// The area scale becomes a shrink factor: 1 gives 0.25, 2 gives 0.5 and 3 gives 0.75, and
		// any other value keeps 1.0.
		switch( scale )
		{
		case 1:	scaleRatio = 1.0f / 4.0f;	break;		// 効果範囲2
		case 2:	scaleRatio = 2.0f / 4.0f;	break;		// 効果範囲3
		case 3:	scaleRatio = 3.0f / 4.0f;	break;		// 効果範囲4
		}

		// 炎の位置を初期化
		for (int i = 0; i < BURST_POS_PATTERN[ptnIdx].Length; i++)
		{
			// Example: offset (1, 1, 0) at scale 2 becomes (0.5, 0.5, 0). The loop writes four
			// children, so m_burnChild needs at least four entries.
			m_burnChild[i].transform.localPosition = BURST_POS_PATTERN[ptnIdx][i] * scaleRatio;
		}

		// 属性によって炎の色変更
		m_effectColor = BattleSkillParam.eEffectColor.None;
		// An attack count above the element's m_AttackNum switches to the delayed effect color.
		if (atk_num > elem.m_AttackNum)
		{
			m_effectColor = elem.m_DelayEffectColor;
		}
		else
		{
			m_effectColor = elem.m_EffectColor;
		}
		m_color = Color.white;
		switch (m_effectColor)
		{
		case BattleSkillParam.eEffectColor.Red:     m_color = new Color32(255, 64, 64, 255); break;
		case BattleSkillParam.eEffectColor.Yellow:  m_color = new Color32(255, 255, 64, 255); break;
		case BattleSkillParam.eEffectColor.Green:   m_color = new Color32(64, 255, 64, 255); break;
		case BattleSkillParam.eEffectColor.Blue:     m_color = new Color32(64, 64, 255, 255); break;
		default: break;
		}

		// SE再生（炎が登場するタイミング）
		m_SEPlayTime = new float[m_burnChild.Length + 1];

		// パーティクルの開始遅延をSE再生時間にする
		for( int i = 0; i < m_SEPlayTime.Length; i++ )
		{
			m_SEPlayTime[i] = m_particles[i].startDelay;
			if( m_SEPlayTime[i] == 0.0f )
			{
				// Update treats 0 as already played, so a zero start delay is moved to 0.1 s;
				// otherwise that sound would never play.
				m_SEPlayTime[i] = 0.1f;
			}
		}

		m_waitCnt = 0.0f;
	}

	private void Update()
	{
		if (m_effectColor != BattleSkillParam.eEffectColor.None)
		{
			for (int i = 0; i < m_particles.Length; i++)
			{
				if (m_particles[i] == null) continue;
				if (!m_particles[i].gameObject.activeSelf) continue;
				if (!m_particles[i].isPlaying) continue;
				// GetParticles/SetParticles recolor particles that are already alive; doing this
				// every frame also catches particles emitted since the last frame.
				ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_particles[i].particleCount];
				int count = m_particles[i].GetParticles(particles);
				for (int j = 0; j < count; j++)
				{
					particles[j].color = m_color;
				}
				m_particles[i].SetParticles(particles, count);
			}
		}

		m_waitCnt += Time.deltaTime;

		for( int i = 0; i < m_SEPlayTime.Length; i++ )
		{
			if( m_SEPlayTime[i] == 0.0f )
			{
				continue;
			}
			if( m_waitCnt >= m_SEPlayTime[i] )
			{
				// The third argument grows with the slot index: with five slots it runs 0.2, 0.25,
				// 0.33, 0.5 and 1.0.
				SoundManager.Instance.PlaySe( (int)SoundManager.eSE.COM_EFF_FIRE, 1.0f, 1.0f / (5 - i) );
				// Zeroing the slot stops it from firing again.
				m_SEPlayTime[i] = 0.0f;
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

		if( m_loopSe != null )
		{
			SoundManager.Instance.StopSeLoop( m_loopSe );
		}
	}
}
