/*
 * Plays a fireball as two EffectSmokeTracerBuilder instances, smoke and fire, each with its own
 * renderer list and pool count. Unlike the breath builder, it keeps no rule or position of its
 * own. SetRule and SetPos forward the same value to both tracers immediately. Update advances both
 * tracers and kills the effect once neither is alive.
 */
using UnityEngine;

public class EffectEnemy_Dragon_FireBall_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_smokeCount;
		public int m_fireCount;

		public InitParam(int smokeCount, int fireCount)
		{
			m_smokeCount = smokeCount;
			m_fireCount = fireCount;
		}
	}
	
	
	protected EffectSmokeTracerBuilder m_smoke = null;
	protected EffectSmokeTracerBuilder m_fire = null;


	public bool Construct(EffectMeshRenderer effectRendererSmoke, EffectMeshRenderer effectRendererFire, InitParam initParam)
	{
		if(effectRendererSmoke == null) return false;
		if(effectRendererFire == null) return false;
		
		EffectMeshRenderer[] effectRendererListSmoke = new EffectMeshRenderer[1];
		EffectMeshRenderer[] effectRendererListFire = new EffectMeshRenderer[1];
		effectRendererListSmoke[0] = effectRendererSmoke;
		effectRendererListFire[0] = effectRendererFire;
		
		return Construct(effectRendererListSmoke, effectRendererListFire, initParam);
	}
	
	/// <summary>
	/// Returns false only if a renderer array is null. No rule is set here, so SetRule must be
	/// called before Request.
	/// </summary>
	public bool Construct(EffectMeshRenderer[] effectRendererSmoke, EffectMeshRenderer[] effectRendererFire, InitParam initParam)
	{
		if(effectRendererSmoke == null) return false;
		if(effectRendererFire == null) return false;
		
		// 煙
		m_smoke = new EffectSmokeTracerBuilder();
		m_smoke.Construct(effectRendererSmoke, new EffectSmokeTracerBuilder.InitParam(initParam.m_smokeCount));

		// 炎
		m_fire = new EffectSmokeTracerBuilder();
		m_fire.Construct(effectRendererFire, new EffectSmokeTracerBuilder.InitParam(initParam.m_fireCount));

		return true;
	}

	public void Dest()
	{
		m_smoke.Dest();
		m_fire.Dest();
	}

	/// <summary>
	/// The same rule object goes to both smoke and fire, so they share sizes, speeds, colors and
	/// UVs.
	/// </summary>
	public void SetRule(EffectSmokeTracerBuilder.Rule rule)
	{
		m_smoke.SetRule(rule);
		m_fire.SetRule(rule);
	}

	public void SetPos(Vector3 pos)
	{
		m_smoke.SetPos(pos);
		m_fire.SetPos(pos);
	}

	public override bool Kill()
	{
		if(this.IsAlive() == false) return false;
		
		m_smoke.Kill();
		m_fire.Kill();
		
		base.Kill();

		return true;
	}
	
	/// <summary>
	/// Requests on both tracers every call, whether or not already alive, then marks this effect
	/// alive.
	/// </summary>
	public override bool Request()
	{
		m_smoke.Request();
		m_fire.Request();
		
		m_isAlive = true;

		return true;
	}
		
	/// <summary>
	/// Tracks liveness as the count of live tracers and kills this effect only when that count is
	/// zero.
	/// </summary>
	public void Update()
	{
		if(IsAlive() == false) return;
		
		int isAliveCount = 0;
		
		m_smoke.Update();
		isAliveCount += ((m_smoke.IsAlive()) ? (1) : (0));
		m_fire.Update();
		isAliveCount += ((m_fire.IsAlive()) ? (1) : (0));
		
		// 生存フラグの更新
		if(isAliveCount == 0)
		{
			Kill();
		}
	}
}
