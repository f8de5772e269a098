/*
 * Plays a wind effect as one EffectWhirlwindBuilder whose ring shapes scale with a base radius and
 * height. Construct creates the whirlwind with empty ranges and fixed flags. Request fills all
 * ranges from m_rule only when starting from a dead state, so SetRule must come before the first
 * Request. SetPos goes straight to the whirlwind's center, while the rule is applied lazily.
 * Update advances the whirlwind and kills this effect once it stops being alive.
 */
using UnityEngine;

public class EffectEnemy_Dragon_Wing_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_windCount;
		public int m_windVertexCount;
		
		public InitParam(int windCount, int windVertexCount)
		{
			m_windCount = windCount;
			m_windVertexCount = windVertexCount;
		}
	}

	[System.Serializable]
	public class Rule
	{
		public float baseRadius;
		public float baseHeight;
		public float baseLifeSpanSec;
		public float baseRotSpeed;
		public UVRect[] windUVRect;
		public ColorSet[] windColor;
	}
	
	
	// 風
	protected EffectWhirlwindBuilder m_wind = null;
	protected EffectWhirlwindBuilder.Rule m_windRule = null;

	protected Rule m_rule = null;
	/// <summary>
	/// Pool size kept from InitParam because Request uses it to derive the birth rate.
	/// </summary>
	protected int m_windCount = 0;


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
		
		// Stored before building, since Request divides by this count.
		m_windCount = initParam.m_windCount;
		
		// 風
		m_windRule = new EffectWhirlwindBuilder.Rule();
		m_windRule.birthWidthRange = new RangeF();
		m_windRule.deadWidthRange = new RangeF();
		m_windRule.birthTopRadiusRange = new RangeF();
		m_windRule.deadTopRadiusRange = new RangeF();
		m_windRule.birthBottomRadiusRange = new RangeF();
		m_windRule.deadBottomRadiusRange = new RangeF();
		m_windRule.birthTopHeightRange = new RangeF();
		m_windRule.deadTopHeightRange = new RangeF();
		m_windRule.birthBottomHeightRange = new RangeF();
		m_windRule.deadBottomHeightRange = new RangeF();
		m_windRule.birthRotateSpeed = new RangeF();
		m_windRule.deadRotateSpeed = new RangeF();
		m_windRule.lifeSpanSec = new RangeF();
		// Fade-in is on, no birth angle range is used, and Y and Z are swapped. These flags are
		// never changed by Request.
		m_windRule.fadeInFlg = true;
		m_windRule.isBirthAngleRange = false;
		m_windRule.birthAngleRange = null;
		m_windRule.replaceYZFlg = true;
		
		m_wind = new EffectWhirlwindBuilder();
		m_wind.Construct(effectRenderer, new EffectWhirlwindBuilder.InitParam(initParam.m_windCount, initParam.m_windVertexCount));
		m_wind.SetRule(m_windRule);

		return true;
	}

	public void Dest()
	{
		m_wind.Dest();
	}

	public void SetRule(Rule rule)
	{
		m_rule = rule;
	}

	/// <summary>
	/// Applies the position immediately to the whirlwind, unlike the rule, which waits for Request.
	/// </summary>
	public void SetPos(Vector3 pos)
	{
		m_wind.SetCenterPos(pos);
	}

	public override bool Kill()
	{
		if(this.IsAlive() == false) return false;
		
		m_wind.Kill();
		
		base.Kill();

		return true;
	}
	
	public override bool Request()
	{
		if(this.IsAlive() == false)
		{
			// Spreads one pool's worth of births over a base life span, e.g. 10 winds and 2 s give
			// 0.05. A count or life span of zero yields infinity through float division.
			m_windRule.birthRate = 1.0f/m_windCount/(m_rule.baseLifeSpanSec);
			m_windRule.windLengthRate = 0.8f;
			// Band width is ±20% around a tenth of baseHeight, e.g. baseHeight 5 gives 0.4–0.6 at
			// both birth and death.
			m_windRule.birthWidthRange.min = (m_rule.baseHeight * 0.1f * 0.8f);
			m_windRule.birthWidthRange.max = (m_rule.baseHeight * 0.1f * 1.2f);
			m_windRule.deadWidthRange.min = (m_rule.baseHeight * 0.1f * 0.8f);
			m_windRule.deadWidthRange.max = (m_rule.baseHeight * 0.1f * 1.2f);
			// The top radius widens from 0.5–0.7 to 1.0–1.5 of baseRadius, while the bottom radius
			// keeps its 0.2–0.7 range.
			m_windRule.birthTopRadiusRange.min = (m_rule.baseRadius * 0.5f);
			m_windRule.birthTopRadiusRange.max = (m_rule.baseRadius * 0.7f);
			m_windRule.deadTopRadiusRange.min = (m_rule.baseRadius * 1.0f);
			m_windRule.deadTopRadiusRange.max = (m_rule.baseRadius * 1.5f);
			m_windRule.birthBottomRadiusRange.min = (m_rule.baseRadius * 0.2f);
			m_windRule.birthBottomRadiusRange.max = (m_rule.baseRadius * 0.7f);
			m_windRule.deadBottomRadiusRange.min = (m_rule.baseRadius * 0.2f);
			m_windRule.deadBottomRadiusRange.max = (m_rule.baseRadius * 0.7f);
			// The top rises from 0–0.3 to 1.0–1.2 of baseHeight, while the bottom starts at 0 and
			// may lift to 0.3.
			m_windRule.birthTopHeightRange.min = (m_rule.baseHeight * 0.0f);
			m_windRule.birthTopHeightRange.max = (m_rule.baseHeight * 0.3f);
			m_windRule.deadTopHeightRange.min = (m_rule.baseHeight * 1.0f);
			m_windRule.deadTopHeightRange.max = (m_rule.baseHeight * 1.2f);
			m_windRule.birthBottomHeightRange.min = (m_rule.baseHeight * 0.0f);
			m_windRule.birthBottomHeightRange.max = (m_rule.baseHeight * 0.0f);
			m_windRule.deadBottomHeightRange.min = (m_rule.baseHeight * 0.0f);
			m_windRule.deadBottomHeightRange.max = (m_rule.baseHeight * 0.3f);
			m_windRule.birthRotateSpeed.min = (m_rule.baseRotSpeed * 0.8f);
			m_windRule.birthRotateSpeed.max = (m_rule.baseRotSpeed * 1.2f);
			m_windRule.deadRotateSpeed.min = (m_rule.baseRotSpeed * 0.8f);
			m_windRule.deadRotateSpeed.max = (m_rule.baseRotSpeed * 1.2f);
			// Life span and both rotation speeds vary ±20% around their base values.
			m_windRule.lifeSpanSec.min = (m_rule.baseLifeSpanSec * 0.8f);
			m_windRule.lifeSpanSec.max = (m_rule.baseLifeSpanSec * 1.2f);
			m_windRule.uv = m_rule.windUVRect;
			m_windRule.color = m_rule.windColor;
		}

		// Requests on every call, even while alive. The ranges are refreshed only when starting
		// from a dead state.
		m_wind.Request();
		
		m_isAlive = true;

		return true;
	}
		
	public void Update()
	{
		// Skipped while dead. Otherwise it calls Kill once the whirlwind stops reporting alive.
		if(IsAlive() == false) return;
		
		int isAliveCount = 0;
		
		m_wind.Update();
		isAliveCount += ((m_wind.IsAlive()) ? (1) : (0));
		
		// 生存フラグの更新
		if(isAliveCount == 0)
		{
			Kill();
		}
	}
}
