/*
 * Plays a charging effect built from three parts: a one-element core billboard, a flame particle
 * emitter and a smoke particle emitter, all drawing through the same renderer array. Construct
 * fixes the emission rates and spreads, and Request fills the size-dependent ranges from m_rule
 * only when starting from a dead state. Each Request re-emits at m_pos and raises the core's
 * alpha. Update draws the core with that alpha times a blink value and fades the alpha back down.
 * The effect stays alive while either emitter lives or the alpha is above zero.
 */
using UnityEngine;

public class EffectEnemy_Dragon_PreHeating_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_smokeCount;
		public int m_flameCount;

		public InitParam(int smokeCount, int flameCount)
		{
			m_smokeCount = smokeCount;
			m_flameCount = flameCount;
		}
	}

	[System.Serializable]
	public class Rule
	{
		public float size;
		public float fadeSpeed;
		public UVRect coreUVRect;
		public Color coreColor;
		public UVRect[] flameUVRect;
		public ColorSet[] flameColor;
		public UVRect[] smokeUVRect;
		public ColorSet[] smokeColor;
	}
	
	
	protected PrimBillboardBuilder m_primBillboardCore = null;

	protected EffectEasyParticle_Base_Builder m_particleFlame = null;
	protected EffectEasyParticle_Base_Builder.Rule m_particleFlameRule = null;
	protected EffectEasyParticle_Base_Builder m_particleSmoke = null;
	protected EffectEasyParticle_Base_Builder.Rule m_particleSmokeRule = null;

	protected Rule m_rule = null;
	protected Vector3 m_pos = Vector3.zero;
	/// <summary>
	/// Euler angles used as the base orientation for smoke emission.
	/// </summary>
	protected Vector3 m_rot = Vector3.zero;
	/// <summary>
	/// Core opacity from 0 to 1. Request raises it and Update lowers it.
	/// </summary>
	protected float m_alphaRate = 0;
	/// <summary>
	/// Phase of the core's blink. Update advances it and folds it into the 0–2 range that drives a
	/// rise-and-fall curve.
	/// </summary>
	protected float m_blinkRate = 0;


	public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
	{
		if(effectRenderer == null) return false;
		
		EffectMeshRenderer[] effectRendererList = new EffectMeshRenderer[1];
		effectRendererList[0] = effectRenderer;
		
		return Construct(effectRendererList, initParam);
	}
	
	public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
	{
		if(effectRenderer == null) return false;
		
		// 核
		m_primBillboardCore = new PrimBillboardBuilder();
		// The core billboard holds exactly one element, addressed as index 0 in every later call.
		m_primBillboardCore.Construct(effectRenderer, 1);

		// 炎
		m_particleFlameRule = new EffectEasyParticle_Base_Builder.Rule();
		// Rate is one over the pool size, e.g. 20 flames give 0.05. Since the division is floating
		// point, a count of 0 yields positive infinity.
		m_particleFlameRule.birthRate = 1.0f/initParam.m_flameCount;
		m_particleFlameRule.birthRadius = new RangeF(0.0f, 0.0f);
		m_particleFlameRule.birthAngle = new RangeF(-180.0f, 180.0f);
		m_particleFlameRule.birthWidth = new RangeF();
		m_particleFlameRule.deadWidth = new RangeF();
		m_particleFlameRule.birthHeight = new RangeF();
		m_particleFlameRule.deadHeight = new RangeF();
		m_particleFlameRule.velocty = new RangeF(0.0f, 0.0f);
		m_particleFlameRule.rotSpeed = new RangeF(-100.0f, 100.0f);
		m_particleFlameRule.gravity = new RangeF(0.0f, 0.0f);
		m_particleFlameRule.accelerationRate = new RangeF(-1.0f, -1.0f);
		m_particleFlameRule.lifeSpanSec = new RangeF(0.4f, 0.6f);
		m_particleFlameRule.isBlink = false;
		m_particleFlameRule.blinkSpanSec = new RangeF();

		m_particleFlame = new EffectEasyParticle_Base_Builder();
		m_particleFlame.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(initParam.m_flameCount));
		m_particleFlame.SetRule(m_particleFlameRule);

		// 煙
		m_particleSmokeRule = new EffectEasyParticle_Base_Builder.Rule();
		// Smoke rate is a tenth of one over the pool size, e.g. 5 smokes give 0.02.
		m_particleSmokeRule.birthRate = 1.0f/initParam.m_smokeCount/10.0f;
		m_particleSmokeRule.birthRadius = new RangeF(0.0f, 0.0f);
		m_particleSmokeRule.birthAngle = new RangeF(-10.0f, 10.0f);
		m_particleSmokeRule.birthWidth = new RangeF();
		m_particleSmokeRule.deadWidth = new RangeF();
		m_particleSmokeRule.birthHeight = new RangeF();
		m_particleSmokeRule.deadHeight = new RangeF();
		m_particleSmokeRule.velocty = new RangeF(0.0f, 0.0f);
		m_particleSmokeRule.rotSpeed = new RangeF(0.0f, 0.0f);
		m_particleSmokeRule.gravity = new RangeF(0.0f, 0.0f);
		m_particleSmokeRule.accelerationRate = new RangeF(-1.0f, -1.0f);
		m_particleSmokeRule.lifeSpanSec = new RangeF(1.0f, 1.2f);
		m_particleSmokeRule.isBlink = false;
		m_particleSmokeRule.blinkSpanSec = new RangeF();

		m_particleSmoke = new EffectEasyParticle_Base_Builder();
		m_particleSmoke.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(initParam.m_smokeCount));
		m_particleSmoke.SetRule(m_particleSmokeRule);

		return true;
	}

	public void Dest()
	{
		m_primBillboardCore.Dest();
		m_particleFlame.Dest();
		m_particleSmoke.Dest();
	}

	public void SetRule(Rule rule)
	{
		m_rule = rule;
	}

	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}

	public void SetRot(Vector3 rot)
	{
		m_rot = rot;
	}

	public override bool Kill()
	{
		if(this.IsAlive() == false) return false;
		
		// Clears the alpha so a later Request fades the core in from zero. The core is then shrunk
		// and disabled before both emitters are killed.
		m_alphaRate = 0;
		m_primBillboardCore.Minimize();
		m_primBillboardCore.enabled = false;
		m_particleFlame.Kill();
		m_particleSmoke.Kill();
		
		base.Kill();

		return true;
	}
	
	public override bool Request()
	{
		
		if(this.IsAlive() == false)
		{
			m_particleFlameRule.birthRadius.min = (m_rule.size * 0.0f * 1.25f);
			m_particleFlameRule.birthRadius.max = (m_rule.size * 0.1f * 1.25f);
			// Flame width uses an extra 1.25 factor beyond height. For size 2, birth width is
			// 1.5625–2.34375 while birth height is 1.25–1.875.
			m_particleFlameRule.birthWidth.min = (m_rule.size * 0.5f * 1.25f * 1.25f);
			m_particleFlameRule.birthWidth.max = (m_rule.size * 0.75f * 1.25f * 1.25f);
			m_particleFlameRule.deadWidth.min = (m_rule.size * 1.0f * 1.25f * 1.25f);
			m_particleFlameRule.deadWidth.max = (m_rule.size * 1.25f * 1.25f * 1.25f);
			m_particleFlameRule.birthHeight.min = (m_rule.size * 0.5f * 1.25f);
			m_particleFlameRule.birthHeight.max = (m_rule.size * 0.75f * 1.25f);
			m_particleFlameRule.deadHeight.min = (m_rule.size * 1.0f * 1.25f);
			m_particleFlameRule.deadHeight.max = (m_rule.size * 1.25f * 1.25f);
			m_particleFlameRule.velocty.min = (m_rule.size * 0.0f);
			m_particleFlameRule.velocty.max = (m_rule.size * 0.1f);

			m_particleFlameRule.color = m_rule.flameColor;
			m_particleFlameRule.UV = m_rule.flameUVRect;

			m_particleSmokeRule.birthRadius.min = (m_rule.size * 0.0f * 0.5f);
			m_particleSmokeRule.birthRadius.max = (m_rule.size * 0.1f * 0.5f);
			m_particleSmokeRule.birthWidth.min = (m_rule.size * 0.75f * 2.0f * 0.5f);
			m_particleSmokeRule.birthWidth.max = (m_rule.size * 1.0f  * 2.0f * 0.5f);
			m_particleSmokeRule.deadWidth.min = (m_rule.size * 1.25f * 2.0f * 0.5f);
			m_particleSmokeRule.deadWidth.max = (m_rule.size * 1.5f  * 2.0f * 0.5f);
			m_particleSmokeRule.birthHeight.min = (m_rule.size * 0.75f * 0.5f);
			m_particleSmokeRule.birthHeight.max = (m_rule.size * 1.0f  * 0.5f);
			m_particleSmokeRule.deadHeight.min = (m_rule.size * 1.25f * 0.5f);
			m_particleSmokeRule.deadHeight.max = (m_rule.size * 1.5f  * 0.5f);
			// Smoke speed is 1 to 5 times size, while flame speed stays between 0 and a tenth of
			// size.
			m_particleSmokeRule.velocty.min = (m_rule.size * 1.0f);
			m_particleSmokeRule.velocty.max = (m_rule.size * 5.0f);
			
			m_particleSmokeRule.color = m_rule.smokeColor;
			m_particleSmokeRule.UV = m_rule.smokeUVRect;

			// Core is 1.5625×size wide and 1.25×size tall, e.g. 3.125 by 2.5 for size 2.
			m_primBillboardCore.SetWidth(0, (m_rule.size * 1.25f * 1.25f));
			m_primBillboardCore.SetHeight(0, (m_rule.size * 1.25f));
			m_primBillboardCore.SetUV(0, m_rule.coreUVRect);
		}	
		
		m_particleFlame.SetPos(m_pos);
		m_particleFlame.Request();
		
		m_particleSmokeRule.gravity.min = (m_rule.size * 0.0f);
		// The sign factor GetIRandom()%2*2-1 is +1 or -1 for a non-negative random value, so the
		// upper gravity bound flips side between requests.
		m_particleSmokeRule.gravity.max = (m_rule.size * 1.0f * (Helper.GetIRandom()%2 * 2 - 1));
		int dir = Helper.GetIRandom()%2 * 2 - 1;
		// Combines the base rotation with an extra yaw whose bounds are dir*80 and dir*30 degrees.
		// The random dir therefore chooses which side the smoke veers to.
		Vector3 rot = (Quaternion.Euler(m_rot)*Quaternion.Euler(0.0f, Helper.GetFRandom(dir*80.0f, dir*30.0f), 0.0f)).eulerAngles;
		m_particleSmoke.SetPos(m_pos);
		m_particleSmoke.SetRot(rot);
		m_particleSmoke.Request();

		m_primBillboardCore.SetPos(0, m_pos);
		m_primBillboardCore.enabled = true;
		
		// Each Request adds twice the fade delta, capped at 1, while Update removes one delta.
		// Requesting every frame therefore nets a rise, and stopping lets the core fade out.
		m_alphaRate = Mathf.Min(1.0f, m_alphaRate + EffectHelper.GetRateDelta(m_rule.fadeSpeed)*2.0f);

		m_isAlive = true;

		return true;
	}
		
	public void Update()
	{
		if(IsAlive() == false) return;
		
		int isAliveCount = 0;
		
		m_particleFlame.Update();
		isAliveCount += ((m_particleFlame.IsAlive()) ? (1) : (0));
		m_particleSmoke.Update();
		isAliveCount += ((m_particleSmoke.IsAlive()) ? (1) : (0));
		
		// Maps the blink phase from 0–2 onto a triangle wave, e.g. 0.5 gives 0.5 and 1.5 also
		// gives 0.5. The value is then boosted by 1.5 and capped at 1, so 1.2 gives 0.8×1.5=1.2,
		// which is capped to 1.
		float blink = (m_blinkRate > 1.0f)?(2.0f - m_blinkRate):(m_blinkRate);
		blink = Mathf.Min(1.0f, blink*1.5f);
		Color coreColor = m_rule.coreColor;
		coreColor.a = coreColor.a * m_alphaRate * blink;
		m_primBillboardCore.SetColor(0, coreColor);
		m_primBillboardCore.Update();
		
		m_alphaRate = Mathf.Max(0.0f, m_alphaRate - EffectHelper.GetRateDelta(m_rule.fadeSpeed));
		m_blinkRate = m_blinkRate + EffectHelper.GetRateDelta(1.0f);
		// When the phase passes 2 it becomes 2 minus the phase, e.g. 2.05 becomes -0.05, and it
		// climbs again from there.
		m_blinkRate = (m_blinkRate > 2.0f)?(2.0f - m_blinkRate):(m_blinkRate);
		
		// 生存フラグの更新
		isAliveCount += ((m_alphaRate  > 0.0f) ? (1) : (0));
		if(isAliveCount == 0)
		{
			Kill();
		}
	}
}
