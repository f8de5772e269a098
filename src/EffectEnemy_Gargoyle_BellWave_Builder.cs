/*
 * Plays a bell wave as expanding rings on an EffectSmokeTracerBuilder plus radial sparks on an
 * EffectSparkLineBuilder, both sharing one renderer array and position. Construct fixes the birth
 * values and the spark spread. Request fills the size-dependent ranges from m_rule only when
 * starting from a dead state, then emits both at m_pos. Update kills the effect once neither part
 * is alive.
 */
using UnityEngine;

public class EffectEnemy_Gargoyle_BellWave_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		public float size;
		public float unitLifeSpanSec;
		public UVRect[] waveUVRect;
		public ColorSet[] waveColor;
		public UVRect[] sparkUVRect;
		public ColorSet[] sparkColor;
	}
	
	
	// 波
	protected EffectSmokeTracerBuilder m_smoke = null;
	protected EffectSmokeTracerBuilder.Rule m_smokeRule = null;
	
	// スパーク
	protected EffectSparkLineBuilder m_spark = null;
	protected EffectSparkLineBuilder.Rule m_sparkRule = null;

	
	protected Rule m_rule = null;
	protected Vector3 m_pos = Vector3.zero;
	/// <summary>
	/// Wave count kept from Construct so the wave life span can scale with it.
	/// </summary>
	protected int m_smokeCount;


	public bool Construct(EffectMeshRenderer effectRenderer, int waveCount, int sparkCount)
	{
		if(effectRenderer == null) return false;

		EffectMeshRenderer[] effectRendererList = new EffectMeshRenderer[1];
		effectRendererList[0] = effectRenderer;

		return Construct(effectRendererList, waveCount, sparkCount);
	}
	
	public bool Construct(EffectMeshRenderer[] effectRenderer, int waveCount, int sparkCount)
	{
		if(effectRenderer == null) return false;

		m_smokeRule = new EffectSmokeTracerBuilder.Rule();
		// Waves always start at zero size and radius with no speed or spin, so they grow in place.
		m_smokeRule.birthSize = new RangeF(0.0f, 0.0f);
		m_smokeRule.deadSize = new RangeF();
		m_smokeRule.birthRadius = new RangeF(0.0f, 0.0f);
		m_smokeRule.speed = new RangeF(0.0f, 0.0f);
		m_smokeRule.rotSpeed = new RangeF(0.0f, 0.0f);
		m_smokeRule.lifeSpanSec = 0.0f;
		m_smokeRule.notFadeFlg = false;

		m_smoke = new EffectSmokeTracerBuilder();
		m_smoke.Construct(effectRenderer, new EffectSmokeTracerBuilder.InitParam(waveCount));
		m_smoke.SetRule(m_smokeRule);

		m_sparkRule = new EffectSparkLineBuilder.Rule();
		// Rate is one over the spark count, e.g. 10 sparks give 0.1. Sparks fan out over the full
		// -180 to 180 degree range.
		m_sparkRule.birthRate = 1.0f/sparkCount;
		m_sparkRule.birthRadiusRange = new RangeF(0.0f, 0.0f);
		m_sparkRule.birthRotRange = new RangeF(-180.0f, 180.0f);
		m_sparkRule.width = new RangeF();
		m_sparkRule.velocity = new RangeF();
		m_sparkRule.velocityDif = new RangeF();
		m_sparkRule.gravity = new RangeF();
		// Set once here and never touched by Request.
		m_sparkRule.accelerationRate = -1.0f;
		m_sparkRule.lifeSpanSec = new RangeF();

		m_spark = new EffectSparkLineBuilder();
		m_spark.Construct(effectRenderer, new EffectSparkLineBuilder.InitParam(sparkCount));
		m_spark.SetRule(m_sparkRule);

		m_smokeCount = waveCount;

		return true;
	}

	public void Dest()
	{
		m_smoke.Dest();
		m_spark.Dest();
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
		if(this.IsAlive() == false) return false;
		
		m_smoke.Kill();
		m_spark.Kill();
		
		base.Kill();

		return true;
	}
	
	public override bool Request()
	{
		if(this.IsAlive() == false)
		{
			// 波
			m_smokeRule.deadSize.min = (m_rule.size * 0.8f);
			m_smokeRule.deadSize.max = (m_rule.size * 1.2f);
			// Total wave life is the wave count times the unit span, e.g. 4 waves of 0.5 s give 2
			// s.
			m_smokeRule.lifeSpanSec = (m_smokeCount * m_rule.unitLifeSpanSec);
			m_smokeRule.UV = m_rule.waveUVRect;
			m_smokeRule.color = m_rule.waveColor;

			m_sparkRule.lifeSpanSec.min = 0.30f;
			m_sparkRule.lifeSpanSec.max = 0.35f;
			m_sparkRule.width.min = m_rule.size * 0.025f * 0.8f;
			m_sparkRule.width.max = m_rule.size * 0.05f * 1.2f;
			// Speed is twice size divided by life span. For size 1 that is 2/0.30≈6.67 for min and
			// 2/0.35≈5.71 for max.
			m_sparkRule.velocity.min = m_rule.size * 2.0f / m_sparkRule.lifeSpanSec.min;
			m_sparkRule.velocity.max = m_rule.size * 2.0f / m_sparkRule.lifeSpanSec.max;
			m_sparkRule.velocityDif.min = 0.10f;
			m_sparkRule.velocityDif.max = 0.20f;
			// Gravity is four times size over life span, e.g. 13.33 and 11.43 for size 1.
			m_sparkRule.gravity.min = m_rule.size * 4.0f / m_sparkRule.lifeSpanSec.min;
			m_sparkRule.gravity.max = m_rule.size * 4.0f / m_sparkRule.lifeSpanSec.max;
			m_sparkRule.uv = m_rule.sparkUVRect;
			m_sparkRule.color = m_rule.sparkColor;
		}
		
		// Position is pushed to both parts on every Request, even while alive.
		m_smoke.SetPos(m_pos);
		m_smoke.Request();
		m_spark.SetPos(m_pos);
		m_spark.Request();

		m_isAlive = true;

		return true;
	}
		
	public void Update()
	{
		// Counts live parts after updating each one, and calls Kill when none remain.
		if(IsAlive() == false) return;
		
		int isAliveCount = 0;
		
		m_smoke.Update();
		isAliveCount += ((m_smoke.IsAlive()) ? (1) : (0));
		
		m_spark.Update();
		isAliveCount += ((m_spark.IsAlive()) ? (1) : (0));
		
		// 生存フラグの更新
		if(isAliveCount == 0)
		{
			Kill();
		}
	}
}
