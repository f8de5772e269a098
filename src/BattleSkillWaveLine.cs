/*
 * Plays a wave-line particle effect along a grid direction. SetParam records the direction,
 * element, delayed-attack flag and grid length from the area ID. Each frame, Update pushes
 * particle system 0 along the direction for a time that grows with the grid length, then stops
 * those particles when the line is shorter than 7. For eRT and eRB it drifts the sail particles
 * left, and it sets the element start colour on all systems.
 */
using UnityEngine;

public class BattleSkillWaveLine : AnimEffectBase {

	public GameObject m_rootParticle;
	public GameObject m_rootSprite;
	public ParticleSystem[] m_particles;

	/// <summary>
	/// Indices into m_particles: 0 is the moving stream and 4 is the sail.
	/// </summary>
	const int ParticleIndex_Velocity = 0;
	const int ParticleIndex_Sail	 = 4;

	Vector3 m_velocity;
	private BattleSkillParam.Element m_skillElem;
	private bool m_delayAttackSkill;
	private int m_gridNum;
	private GridableObject.eDirection m_dir;

	/// <summary>
	/// Indexed by the direction's integer value, so the enum order must match these rows.
	/// </summary>
	readonly Vector3[] ParticleVelocity = new Vector3[]{
		new Vector3(-1.9f,	1f),	// eLB
		new Vector3( 1.9f,	1f),	// eRB
		new Vector3( 1.9f, -1f),	// eRT
		new Vector3(-1.9f, -1f),	// eLT
	};

	/// <summary>
	/// パラメータ設定.
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="dir">方向</param>
	/// <param name="areaID">エリア</param>
	/// <param name="elem">属性</param>
	/// <param name="atk_num">攻撃回数</param>
	public void SetParam(Vector3 pos, GridableObject.eDirection dir, int areaID, BattleSkillParam.Element elem, int atk_num)
	{
		// 位置を設定.
		this.gameObject.transform.position = pos;
		m_rootParticle.transform.localPosition = new Vector3(0, 0.25f, 0);

		m_dir = dir;
		m_skillElem = elem;
		// Decided once here; Update uses it each frame to choose the delayed or normal colour.
		m_delayAttackSkill = (atk_num > elem.m_AttackNum);

		int nGridNum = 1;
		if (areaID >= BattleSkillParam.SkillAreaLine_FirstID && areaID <= BattleSkillParam.SkillAreaLine_FinalID){ 
			// 直線.
			nGridNum = areaID - BattleSkillParam.SkillAreaLine_FirstID + 1;
		}else if (areaID >= BattleSkillParam.SkillAreaCross_FirstID && areaID <= BattleSkillParam.SkillAreaCross_FinalID){
			// 十字.
			nGridNum = areaID - BattleSkillParam.SkillAreaCross_FirstID + 2;
		}else if (areaID >= BattleSkillParam.SkillAreaHorizontal_FirstID && areaID <= BattleSkillParam.SkillAreaHorizontal_FinalID){
			// 横長.
			nGridNum = areaID - BattleSkillParam.SkillAreaHorizontal_FirstID + 2;
		}else if (areaID >= BattleSkillParam.SkillAreaVertical_FirstID && areaID <= BattleSkillParam.SkillAreaVertical_FinalID){
			// 縦長.
			nGridNum = areaID - BattleSkillParam.SkillAreaVertical_FirstID + 2;
		}
		// Example: a line area of SkillAreaLine_FirstID + 2 gives 3, the first cross ID gives 2,
		// and an ID outside all four ranges gives 1.
		m_gridNum = nGridNum;

		m_velocity = ParticleVelocity[(int)dir];

		const int index = ParticleIndex_Sail;
		// 斜め変化に合わせて旗の出を調整
		if (m_dir == GridableObject.eDirection.eLB ||
		    m_dir == GridableObject.eDirection.eRB){
			// Only eLB and eRB shrink the sail's start size.
			m_particles[index].startSize = 0.15f;
		}
	}

	void Update()
	{
		// 出てくる向きを変える.
		const int index = ParticleIndex_Velocity;
		ParticleSystem.Particle[] pParticle = null;
		int nRealNum = 0;

		// The stream moves for 0.135 seconds per grid cell. Example: 3 cells gives 0.405 seconds.
		// After that, lines under 7 cells freeze their particles.
		if (m_particles[index].time < m_gridNum * 0.135f)
		{
			pParticle = new ParticleSystem.Particle[m_particles[index].particleCount];
			nRealNum = m_particles[index].GetParticles(pParticle);
			for (int i = 0; i < nRealNum; i++)
			{
				pParticle[i].velocity = m_velocity;
			}
			m_particles[index].SetParticles(pParticle, nRealNum);
		}
		else if (m_gridNum < 7)
		{
			pParticle = new ParticleSystem.Particle[m_particles[index].particleCount];
			nRealNum = m_particles[index].GetParticles(pParticle);
			for (int i = 0; i < nRealNum; i++)
			{
				pParticle[i].velocity = Vector3.zero;
			}
			m_particles[index].SetParticles(pParticle, nRealNum);
		}

		// 進行方向逆側の旗の向きをここで設定.
		if (m_dir == GridableObject.eDirection.eRT ||
		    m_dir == GridableObject.eDirection.eRB)
		{
			const int index_sail = ParticleIndex_Sail;
			// The sail particles are pushed left for these two directions every frame.
			float x = -0.6f;
			float y = 0f;
			ParticleSystem.Particle[] pParticle_sail = new ParticleSystem.Particle[m_particles[index_sail].particleCount];
			int nRealNum_sail = m_particles[index_sail].GetParticles(pParticle_sail);
			for (int i = 0; i < nRealNum_sail; i++)
			{
				pParticle_sail[i].velocity = new Vector3(x, y, 0f);
			}
			m_particles[index_sail].SetParticles(pParticle_sail, nRealNum_sail);
		}

		BattleSkillParam.eEffectColor effectColor = BattleSkillParam.eEffectColor.None;
		// The colour is chosen again each frame from the flag stored in SetParam.
		if (m_delayAttackSkill)
		{
			// 弱点属性のエフェクトカラーを決める.
			effectColor = m_skillElem.m_DelayEffectColor;
		}
		else
		{
			// 弱点属性のエフェクトカラーを決める.
			effectColor = m_skillElem.m_EffectColor;
		}
		if (effectColor != BattleSkillParam.eEffectColor.None)
		{
			Color32 col = BattleSkillParam.GetEffectColor(effectColor);
			for (int i = 0; i < m_particles.Length; ++i)
			{
				if (m_particles[i] == null)
				{
					continue;
				}
				m_particles[i].startColor = col;
			}
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		
		// Null entries are skipped while stopping.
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
