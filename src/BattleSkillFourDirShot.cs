/*
 * Sizes the impact particle system by the skill's area size, turns on a fixed subset of the other
 * effect systems, and tints the active ones with the element's color. All setup happens in
 * SetParam, and Deactivate stops every non-null system.
 */
using UnityEngine;

public class BattleSkillFourDirShot : AnimEffectBase
{
	/// <summary>
	/// インパクト用エフェクトのパーティクルIndex
	/// </summary>
	private const int HIT_INDEX = 8;

	public GameObject m_rootParticle;
	public GameObject m_rootSprite;

	public ParticleSystem[] m_particles;

	private BattleSkillParam.eAttackSkillEffectID m_effectID;

	private float m_StateCnt;

	public void SetParam(BattleSkillParam.eAttackSkillEffectID effectID, int areaID, Vector2 t_pos, BattleUnit[] targets, int sp_areaID, BattleSkillParam.Element elem, int atk_num)
	{
		// インパクトエフェクトの発動の大きさを効果範囲により変化させる
		int scale = BattleSkillParam.GetScaleFromAreaID(areaID, t_pos, targets, sp_areaID);
		// Example: scale 1 gives (0.5, 0.375) and scale 3 gives (1.7, 1.125).
		m_particles[HIT_INDEX].transform.localScale = new Vector3(0.5f + (scale - 1) * 0.6f, (0.5f + (scale - 1) * 0.5f) * 0.75f, 0.0f);
		// The rate rises by 28 per scale step: scale 1 emits 92 and scale 3 emits 148.
		m_particles[HIT_INDEX].emissionRate = 64 + scale * 28;

		m_effectID = effectID;
		

		// 使用するエフェクトのみ有効にする
		for (int i = 0; i < 8; i++)
		{
			if (m_particles[i] != null)
			{
				m_particles[i].gameObject.SetActive(false);
			}
		}
		m_particles[1].gameObject.SetActive(true);
		m_particles[4].gameObject.SetActive(true);
		m_particles[5].gameObject.SetActive(true);

		// 必要なエフェクトの色付けを変更
		BattleSkillParam.eEffectColor color = BattleSkillParam.eEffectColor.None;
		if (atk_num > elem.m_AttackNum)
		{
			color = elem.m_DelayEffectColor;
		}
		else
		{
			color = elem.m_EffectColor;
		}

		if (color != BattleSkillParam.eEffectColor.None)
		{
			Color32 tint = BattleSkillParam.GetEffectColor(color, 255);
			for (int i = 0; i < m_particles.Length; i++)
			{
				if (m_particles[i] == null) continue;
				if (!m_particles[i].gameObject.activeSelf) continue;
				// Setting startColor tints particles emitted after this call.
				m_particles[i].startColor = tint;
			}
		}
	}

	private void Update()
	{
	}


	/// <summary>
	/// 削除（デアクティベート）.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		foreach( ParticleSystem p in m_particles )
		{
			if( p == null )continue;
			p.Stop();
		}
	}
}
