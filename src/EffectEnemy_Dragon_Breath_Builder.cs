/*
 * Plays a breath effect that uses two EffectSmokeTracerBuilder instances: one for smoke and one
 * for flame, each with its own renderer list and pool count. Construct creates both sub-builders
 * and gives them rule objects that this class keeps and edits later. When the effect is not alive,
 * Request fills those rule objects from m_rule, so SetRule must be called before the first
 * Request. Each Request then places both tracers midway between the current camera and m_pos.
 * Update advances both tracers and kills the whole effect once neither reports alive.
 */
using UnityEngine;

public class EffectEnemy_Dragon_Breath_Builder : EffectBuilderBase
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
		public float baseLifeSpanSec;
		public float baseRotSpeed;
		public UVRect[] smokeUVRect;
		public ColorSet[] smokeColor;
		public UVRect[] flameUVRect;
		public ColorSet[] flameColor;
	}
	
	
	// 煙
	protected EffectSmokeTracerBuilder m_smoke = null;
	protected EffectSmokeTracerBuilder.Rule m_smokeRule = null;

	// 炎
	protected EffectSmokeTracerBuilder m_flame = null;
	protected EffectSmokeTracerBuilder.Rule m_flameRule = null;

	protected Rule m_rule = null;
	protected Vector3 m_pos = Vector3.zero;


	/// <summary>
	/// Wraps each single renderer in a one-element array and forwards to the array overload. It
	/// returns false before building anything if either renderer is null.
	/// </summary>
	public bool Construct(EffectMeshRenderer effectRendererSmoke, EffectMeshRenderer effectRendererFlame, InitParam initParam)
	{
		if(effectRendererSmoke == null) return false;
		if(effectRendererFlame == null) return false;
		
		EffectMeshRenderer[] effectRendererListSmoke = new EffectMeshRenderer[1];
		EffectMeshRenderer[] effectRendererListFlame = new EffectMeshRenderer[1];
		effectRendererListSmoke[0] = effectRendererSmoke;
		effectRendererListFlame[0] = effectRendererFlame;
		
		return Construct(effectRendererListSmoke, effectRendererListFlame, initParam);
	}
	
	/// <summary>
	/// Returns false only when a renderer array is null, and returns true otherwise. The two rule
	/// objects handed to the sub-builders here are the same instances that Request later overwrites
	/// field by field.
	/// </summary>
	public bool Construct(EffectMeshRenderer[] effectRendererSmoke, EffectMeshRenderer[] effectRendererFlame, InitParam initParam)
	{
		if(effectRendererSmoke == null) return false;
		if(effectRendererFlame == null) return false;
		
		// 煙
		m_smokeRule = new EffectSmokeTracerBuilder.Rule();
		m_smokeRule.birthSize = new RangeF();
		m_smokeRule.deadSize = new RangeF();
		m_smokeRule.birthRadius = new RangeF();
		m_smokeRule.speed = new RangeF();
		m_smokeRule.rotSpeed = new RangeF();
		// The life span stays zero, and color and UV stay null, until the first Request copies
		// values from m_rule.
		m_smokeRule.lifeSpanSec = 0.0f;
		m_smokeRule.color = null;
		m_smokeRule.UV = null;
		m_smokeRule.notFadeFlg = false;

		m_smoke = new EffectSmokeTracerBuilder();
		m_smoke.Construct(effectRendererSmoke, new EffectSmokeTracerBuilder.InitParam(initParam.m_smokeCount));
		m_smoke.SetRule(m_smokeRule);

		// 炎
		m_flameRule = new EffectSmokeTracerBuilder.Rule();
		m_flameRule.birthSize = new RangeF();
		m_flameRule.deadSize = new RangeF();
		m_flameRule.birthRadius = new RangeF();
		m_flameRule.speed = new RangeF();
		m_flameRule.rotSpeed = new RangeF();
		m_flameRule.lifeSpanSec = 0.0f;
		m_flameRule.color = null;
		m_flameRule.UV = null;
		m_flameRule.notFadeFlg = false;

		m_flame = new EffectSmokeTracerBuilder();
		m_flame.Construct(effectRendererFlame, new EffectSmokeTracerBuilder.InitParam(initParam.m_flameCount));
		m_flame.SetRule(m_flameRule);

		return true;
	}

	/// <summary>
	/// Dereferences both sub-builders without a check, so call it only after a successful
	/// Construct.
	/// </summary>
	public void Dest()
	{
		m_smoke.Dest();
		m_flame.Dest();
	}

	public void SetRule(Rule rule)
	{
		m_rule = rule;
	}

	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}

	/// <summary>
	/// Returns false if already dead. Otherwise both tracers are killed before base.Kill runs.
	/// </summary>
	public override bool Kill()
	{
		if(this.IsAlive() == false) return false;
		
		m_smoke.Kill();
		m_flame.Kill();
		
		base.Kill();

		return true;
	}
	
	public override bool Request()
	{
		Camera camera = EffectHelper.GetNowCamera();
		if(camera == null) return false;
		// Midpoint between camera and m_pos, e.g. camera (0,10,0) and m_pos (4,0,0) give (2,5,0).
		// With no current camera, Request returns false and nothing is spawned.
		Vector3 pos = (camera.transform.position + m_pos) * 0.5f;
		
		// Ranges are rebuilt only when starting from a dead state, so a SetRule made while the
		// effect runs takes effect only on the next start.
		if(this.IsAlive() == false)
		{
			// 煙
			m_smokeRule.birthSize.min = (m_rule.size * 0);
			// All ranges scale with size. For size 2: birth size 0–1, dead size 1.5–2.5, birth
			// radius and speed 0–0.2.
			m_smokeRule.birthSize.max = (m_rule.size * 0.5f);
			m_smokeRule.deadSize.min = (m_rule.size * 0.75f);
			m_smokeRule.deadSize.max = (m_rule.size * 1.25f);
			m_smokeRule.birthRadius.min = (m_rule.size * 0);
			m_smokeRule.birthRadius.max = (m_rule.size * 0.1f);
			m_smokeRule.speed.min = (m_rule.size * 0);
			m_smokeRule.speed.max = (m_rule.size * 0.1f);
			// Rotation speed spans symmetrically from -baseRotSpeed to +baseRotSpeed.
			m_smokeRule.rotSpeed.min = (-m_rule.baseRotSpeed);
			m_smokeRule.rotSpeed.max = (m_rule.baseRotSpeed);
			// Smoke lives 90% of the base life span and flame lives 110%, e.g. a base of 1.0 gives
			// 0.9 s and 1.1 s.
			m_smokeRule.lifeSpanSec = m_rule.baseLifeSpanSec * 0.90f;
			m_smokeRule.color = m_rule.smokeColor;
			m_smokeRule.UV = m_rule.smokeUVRect;

			// 炎
			m_flameRule.birthSize.min = (m_rule.size * 0);
			m_flameRule.birthSize.max = (m_rule.size * 0.5f);
			m_flameRule.deadSize.min = (m_rule.size * 0.75f);
			m_flameRule.deadSize.max = (m_rule.size * 1.25f);
			m_flameRule.birthRadius.min = (m_rule.size * 0);
			m_flameRule.birthRadius.max = (m_rule.size * 0.1f);
			m_flameRule.speed.min = (m_rule.size * 0);
			m_flameRule.speed.max = (m_rule.size * 0.1f);
			m_flameRule.rotSpeed.min = (-m_rule.baseRotSpeed);
			m_flameRule.rotSpeed.max = (m_rule.baseRotSpeed);
			m_flameRule.lifeSpanSec = m_rule.baseLifeSpanSec * 1.10f;
			m_flameRule.color = m_rule.flameColor;
			m_flameRule.UV = m_rule.flameUVRect;
		}
		
		// Position is pushed on every Request, even while alive, so the midpoint follows camera
		// movement between requests.
		m_smoke.SetPos(pos);
		m_smoke.Request();
		m_flame.SetPos(pos);
		m_flame.Request();
		
		m_isAlive = true;

		return true;
	}
		
	public void Update()
	{
		// Does nothing while dead. Otherwise it updates both tracers and calls Kill only when the
		// alive count reaches zero.
		if(IsAlive() == false) return;
		
		int isAliveCount = 0;
		
		m_smoke.Update();
		isAliveCount += ((m_smoke.IsAlive()) ? (1) : (0));
		m_flame.Update();
		isAliveCount += ((m_flame.IsAlive()) ? (1) : (0));
		
		// 生存フラグの更新
		if(isAliveCount == 0)
		{
			Kill();
		}
	}
}
