/*
 * Drives a coin splash effect by wrapping a confetti particle builder. Construct builds a particle
 * rule and installs Bounding as the per-particle controller. SetRule and SetPos store the tuning
 * values and the origin, and Request copies them into the particle rule before starting emission.
 * Update advances the particles and kills this effect once they are no longer alive. Construct,
 * SetRule and SetPos must come before Request, which reads m_particleRule, m_rule and m_pos.
 */
using UnityEngine;

public class EffectSplashOutBuilder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		public int birthCount;

		public float birthRadius;

		public float coinSize;

		public float gravity;

		public float velocity;

		public float accelerationRate;

		public float reboundRate;

		public float rotVelocity;

		public float groundHeight;

		public float  lifeSpanSec;

		public ColorSet coinColor;

		public UVRect coinUVRect;
	}

	protected EffectEasyParticle_Confetti_Builder m_particle;

	protected EffectEasyParticle_Confetti_Builder.Rule m_particleRule;

	protected int m_coinCount;

	protected Rule m_rule;

	protected Vector3 m_pos;

	/// <summary>
	/// Runs as the particle rule's controller. When a particle crosses groundHeight from at or
	/// above it to below it, the particle is placed on the ground, sent upward at its vertical
	/// speed scaled by reboundRate, and its spin is reversed. For example, velocity.y -4 with
	/// reboundRate 0.5 becomes +2. A particle that was already below the ground is left alone.
	/// </summary>
	private void Bounding(Vector3 oldPos, ref EffectEasyParticle_Confetti_Builder.Param param)
	{
		if (oldPos.y >= m_rule.groundHeight && param.pos.y < m_rule.groundHeight)
		{
			param.pos.y = m_rule.groundHeight;
			param.velocity.y = Mathf.Abs(param.velocity.y) * m_rule.reboundRate;
			param.rotVelocity = -param.rotVelocity;
		}
	}

	public bool Construct(EffectMeshRenderer effectRenderer, int coinCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		// Wraps the single renderer in a one-element array so the array overload does the work.
		EffectMeshRenderer[] effectRenderer2 = new EffectMeshRenderer[1]
		{
			effectRenderer
		};
		return Construct(effectRenderer2, coinCount);
	}

	public bool Construct(EffectMeshRenderer[] effectRenderer, int coinCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		m_coinCount = coinCount;
		// Most ranges stay empty here and Request fills them from m_rule. birthAngle keeps its
		// full-circle spread, while Request overwrites rotSpeed.
		m_particleRule = new EffectEasyParticle_Confetti_Builder.Rule();
		m_particleRule.birthRate = 0f;
		m_particleRule.birthRadius = new RangeF();
		m_particleRule.birthRadiusScale = Vector3.one;
		m_particleRule.birthAngle = new RangeF(-180f, 180f);
		m_particleRule.birthWidth = new RangeF();
		m_particleRule.deadWidth = new RangeF();
		m_particleRule.birthHeight = new RangeF();
		m_particleRule.deadHeight = new RangeF();
		m_particleRule.velocty = new RangeF();
		m_particleRule.rotSpeed = new RangeF(-480f, 480f);
		m_particleRule.gravity = new RangeF();
		m_particleRule.accelerationRate = new RangeF();
		m_particleRule.lifeSpanSec = new RangeF();
		m_particleRule.isBlink = false;
		m_particleRule.blinkSpanSec = null;
		// Single slots that Request fills with the coin color and UV rectangle.
		m_particleRule.color = new ColorSet[1];
		m_particleRule.UV = new UVRect[1];
		m_particleRule.controler = Bounding;
		m_particle = new EffectEasyParticle_Confetti_Builder();
		m_particle.Construct(effectRenderer, new EffectEasyParticle_Confetti_Builder.InitParam(coinCount));
		m_particle.SetRule(m_particleRule);
		return true;
	}

	public void Dest()
	{
		m_particle.Dest();
	}

	public void SetRule(Rule rule)
	{
		m_rule = rule;
	}

	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}

	public override bool Kill()
	{
		// Returns false when the effect is already dead; otherwise it stops the particles before
		// the base kill.
		if (!IsAlive())
		{
			return false;
		}
		m_particle.Kill();
		base.Kill();
		return true;
	}

	public override bool Request()
	{
		if (!IsAlive())
		{
			// Ranges are refreshed only while the effect is not running, so rule changes apply to
			// the next fresh request. Sizes and lifetime vary by 20% around the rule value:
			// coinSize 10 gives widths from 8 to 12. Speed spans from 0 to the full velocity.
			m_particleRule.birthRadius.min = 0f;
			m_particleRule.birthRadius.max = m_rule.birthRadius;
			m_particleRule.birthWidth.min = m_rule.coinSize * 0.8f;
			m_particleRule.birthWidth.max = m_rule.coinSize * 1.2f;
			m_particleRule.deadWidth.min = m_rule.coinSize * 0.8f;
			m_particleRule.deadWidth.max = m_rule.coinSize * 1.2f;
			m_particleRule.birthHeight.min = m_rule.coinSize * 0.8f;
			m_particleRule.birthHeight.max = m_rule.coinSize * 1.2f;
			m_particleRule.deadHeight.min = m_rule.coinSize * 0.8f;
			m_particleRule.deadHeight.max = m_rule.coinSize * 1.2f;
			m_particleRule.velocty.min = m_rule.velocity * 0f;
			m_particleRule.velocty.max = m_rule.velocity * 1f;
			m_particleRule.gravity.min = m_rule.gravity;
			m_particleRule.gravity.max = m_rule.gravity;
			m_particleRule.accelerationRate.min = m_rule.accelerationRate;
			m_particleRule.accelerationRate.max = m_rule.accelerationRate;
			m_particleRule.rotSpeed.min = 0f - m_rule.rotVelocity;
			m_particleRule.rotSpeed.max = m_rule.rotVelocity;
			m_particleRule.lifeSpanSec.min = m_rule.lifeSpanSec * 0.8f;
			m_particleRule.lifeSpanSec.max = m_rule.lifeSpanSec * 1.2f;
			m_particleRule.color[0] = m_rule.coinColor;
			m_particleRule.UV[0] = m_rule.coinUVRect;
		}
		// Recomputed on every request. For example, birthCount 30 with m_coinCount 60 gives 0.5 *
		// 1.01 = 0.505.
		m_particleRule.birthRate = (float)m_rule.birthCount / (float)m_coinCount * 1.01f;
		m_particle.SetPos(m_pos);
		m_particle.Request();
		m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if (IsAlive())
		{
			// Counts living children, and the effect kills itself once the particle builder
			// reports none.
			int num = 0;
			m_particle.Update();
			num += (m_particle.IsAlive() ? 1 : 0);
			if (num == 0)
			{
				Kill();
			}
		}
	}
}
