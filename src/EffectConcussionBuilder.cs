/*
 * Builds a shockwave-like effect from one whirlwind ring and two smoke tracers, all sized from a
 * single rule radius. Construct creates the child builders with template rules whose size ranges
 * start empty. Request fills those ranges from m_rule only when the effect is idle, then centres
 * the whirlwind on m_pos and places the tracers on a circle of that radius around it. Update
 * advances every child, turns the tracer angle and kills the whole effect once no child is alive.
 * SetRule must run before Request, because Request and Update read m_rule without a null check.
 */
using UnityEngine;

public class EffectConcussionBuilder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		/// <summary>
		/// Scales every size in the effect. For example, radius 10 gives wind widths of 1, ring
		/// radii of 8–12, ring heights of -2 to 2, a tracer size of 2 shrinking to 1, and tracers
		/// placed 10 units from the centre.
		/// </summary>
		public float radius;
		/// <summary>
		/// Added to m_tracerRot on each Update, scaled by EffectHelper.GetRateDelta(1f), so the
		/// tracers orbit the centre on later Requests.
		/// </summary>
		public float rotSpeed;
		public ColorSet[] windColor;
		public UVRect[] windUVRect;
		public ColorSet[] tracerColor;
		public UVRect[] tracerUVRect;
	}

	protected EffectWhirlwindBuilder m_wind;
	protected EffectWhirlwindBuilder.Rule m_windRule;
	protected EffectSmokeTracerBuilder[] m_tracer;
	protected EffectSmokeTracerBuilder.Rule m_tracerRule;
	protected EffectConcussionBuilder.Rule m_rule;
	protected Vector3 m_pos;
	protected Vector3 m_rot;
	/// <summary>
	/// Orbit angle in degrees about the Y axis. Update wraps it back into the range -180 to 180.
	/// </summary>
	protected float m_tracerRot;

	/// <summary>
	/// Wraps the single renderer in a one-element array and delegates to the array overload.
	/// </summary>
	public bool Construct(EffectMeshRenderer effectRenderer, int windCount, int windVertexCount, int tracerCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		EffectMeshRenderer[] tmpEffectRenderer = new EffectMeshRenderer[1];
		tmpEffectRenderer[0] = effectRenderer;

		return Construct(tmpEffectRenderer, windCount, windVertexCount, tracerCount);
	}

	/// <summary>
	/// windCount and windVertexCount size the whirlwind. tracerCount sizes each tracer and also
	/// sets its lifespan. Returns false only when the renderer array is null.
	/// </summary>
	public bool Construct(EffectMeshRenderer[] effectRenderer, int windCount, int windVertexCount, int tracerCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		//============
		// Wind.
		//============

		m_windRule = new EffectWhirlwindBuilder.Rule();

		m_windRule.birthRate              = 1f;
		m_windRule.windLengthRate         = 0.5f;
		// Empty ranges are placeholders. Request overwrites them from m_rule.radius.
		m_windRule.birthWidthRange        = new RangeF();
		m_windRule.deadWidthRange         = new RangeF();
		m_windRule.birthTopRadiusRange    = new RangeF();
		m_windRule.deadTopRadiusRange     = new RangeF();
		m_windRule.birthBottomRadiusRange = new RangeF();
		m_windRule.deadBottomRadiusRange  = new RangeF();
		m_windRule.birthTopHeightRange    = new RangeF(0f, 0f);
		m_windRule.deadTopHeightRange     = new RangeF(0f, 0f);
		m_windRule.birthBottomHeightRange = new RangeF(0f, 0f);
		m_windRule.deadBottomHeightRange  = new RangeF(0f, 0f);
		m_windRule.birthRotateSpeed       = new RangeF(540f, 720f);
		m_windRule.deadRotateSpeed        = new RangeF(540f, 720f);
		m_windRule.lifeSpanSec            = new RangeF(0.5f, 1f);
		m_windRule.uv                     = null;
		m_windRule.color                  = null;
		m_windRule.fadeInFlg              = true;
		m_windRule.isBirthAngleRange      = false;
		m_windRule.birthAngleRange        = null;
		m_windRule.replaceYZFlg           = true;

		m_wind = new EffectWhirlwindBuilder();
		m_wind.Construct(effectRenderer, new EffectWhirlwindBuilder.InitParam(windCount, windVertexCount));
		m_wind.SetRule(m_windRule);

		//============
		// Tracer.
		//============

		m_tracerRule = new EffectSmokeTracerBuilder.Rule();

		m_tracerRule.birthSize     = new RangeF();
		m_tracerRule.deadSize      = new RangeF();
		m_tracerRule.birthRadius   = new RangeF(0f, 0f);
		m_tracerRule.speed         = new RangeF(0f, 0f);
		m_tracerRule.rotSpeed      = new RangeF(0f, 0f);
		// Lifespan grows with tracer capacity. For example, tracerCount 20 gives 0.05 × 20 = 1
		// second.
		m_tracerRule.lifeSpanSec   = 0.05f * tracerCount;
		m_tracerRule.color         = null;
		m_tracerRule.UV            = null;
		m_tracerRule.notFadeFlg    = false;

		// The tracer count is fixed at two, whatever the parameters. Request spaces them 360/2 =
		// 180 degrees apart.
		m_tracer = new EffectSmokeTracerBuilder[2];

		for (int i = 0; i < m_tracer.Length; i ++)
		{
			m_tracer[i] = new EffectSmokeTracerBuilder();
			m_tracer[i].Construct(effectRenderer, new EffectSmokeTracerBuilder.InitParam(tracerCount));
			m_tracer[i].SetRule(m_tracerRule);
		}

		return true;
	}

	/// <summary>
	/// Needs a prior successful Construct, since m_wind and m_tracer are null until then.
	/// </summary>
	public void Dest()
	{
		m_wind.Dest();
		for (int i = 0; i < m_tracer.Length; i ++)
		{
			m_tracer[i].Dest();
		}
	}

	public void SetRule(EffectConcussionBuilder.Rule rule)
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

	/// <summary>
	/// Returns false when the effect is already dead. Otherwise it kills every child before
	/// clearing the base alive state.
	/// </summary>
	public override bool Kill()
	{
		if (!IsAlive())
		{
			return false;
		}

		m_wind.Kill();
		for (int i = 0; i < m_tracer.Length; i ++)
		{
			m_tracer[i].Kill();
		}

		base.Kill();

		return true;
	}

	public override bool Request()
	{
		// Rule-derived ranges are recomputed only on a fresh start. A Request on a live effect
		// re-requests the children with the ranges they already have.
		if (!IsAlive())
		{
			m_windRule.birthWidthRange.min       = m_rule.radius * 0.1f;
			m_windRule.birthWidthRange.max       = m_rule.radius * 0.1f;
			m_windRule.deadWidthRange.min        = m_rule.radius * 0.1f;
			m_windRule.deadWidthRange.max        = m_rule.radius * 0.1f;
			m_windRule.birthTopRadiusRange.min   = m_rule.radius * 0.8f;
			m_windRule.birthTopRadiusRange.max   = m_rule.radius * 1.2f;
			m_windRule.deadTopRadiusRange.min    = m_rule.radius * 0.8f;
			m_windRule.deadTopRadiusRange.max    = m_rule.radius * 1.2f;
			m_windRule.birthBottomRadiusRange.min = m_rule.radius * 0.8f;
			m_windRule.birthBottomRadiusRange.max = m_rule.radius * 1.2f;
			m_windRule.deadBottomRadiusRange.min = m_rule.radius * 0.8f;
			m_windRule.deadBottomRadiusRange.max = m_rule.radius * 1.2f;
			m_windRule.birthTopHeightRange.min    = -m_rule.radius * 0.2f;
			m_windRule.birthTopHeightRange.max    =  m_rule.radius * 0.2f;
			m_windRule.deadTopHeightRange.min     = -m_rule.radius * 0.2f;
			m_windRule.deadTopHeightRange.max     =  m_rule.radius * 0.2f;
			m_windRule.birthBottomHeightRange.min = -m_rule.radius * 0.2f;
			m_windRule.birthBottomHeightRange.max =  m_rule.radius * 0.2f;
			m_windRule.deadBottomHeightRange.min  = -m_rule.radius * 0.2f;
			m_windRule.deadBottomHeightRange.max  =  m_rule.radius * 0.2f;
			m_windRule.uv                         = m_rule.windUVRect;
			m_windRule.color                      = m_rule.windColor;

			m_tracerRule.birthSize.min = m_rule.radius * 0.2f;
			m_tracerRule.birthSize.max = m_rule.radius * 0.2f;
			// The dead size is half the birth size. For example, radius 10 gives a tracer that
			// shrinks from 2 to 1.
			m_tracerRule.deadSize.min  = m_rule.radius * 0.2f * 0.5f;
			m_tracerRule.deadSize.max  = m_rule.radius * 0.2f * 0.5f;
			m_tracerRule.color         = m_rule.tracerColor;
			m_tracerRule.UV            = m_rule.tracerUVRect;
		}

		m_wind.SetCenterPos(m_pos);
		m_wind.SetCenterRot(m_rot);
		m_wind.Request();

		for (int i = 0; i < m_tracer.Length; i ++)
		{
			// Tracer i sits at m_tracerRot + i/2 × 360 degrees. For example, m_tracerRot 30 puts
			// the two tracers at 30 and 210 degrees.
			Quaternion rot = Quaternion.Euler(0f, m_tracerRot + (float)i / (float)m_tracer.Length * 360f, 0f);
			// Rotating forward by that yaw and scaling by the radius gives a point on a horizontal
			// circle around m_pos. m_rot is not applied to the tracers.
			m_tracer[i].SetPos(rot * Vector3.forward * m_rule.radius + m_pos);
			m_tracer[i].Request();
		}

		m_isAlive = true;

		return true;
	}

	public void Update()
	{
		if (!IsAlive())
		{
			return;
		}

		// Counts children that are still alive after this frame's update.
		int count = 0;

		m_wind.Update();
		count += m_wind.IsAlive() ? 1 : 0;

		for (int i = 0; i < m_tracer.Length; i ++)
		{
			m_tracer[i].Update();
			count += m_tracer[i].IsAlive() ? 1 : 0;
		}

		m_tracerRot += m_rule.rotSpeed * EffectHelper.GetRateDelta(1f);
		// One ±360 step keeps the angle in range. For example, 190 becomes -170.
		if (m_tracerRot > 180f)
		{
			m_tracerRot -= 360f;
		}
		else
		if (m_tracerRot < -180f)
		{
			m_tracerRot += 360f;
		}

		// All children have finished, so the composite shuts itself down.
		if (count == 0)
		{
			Kill();
		}
	}
}
