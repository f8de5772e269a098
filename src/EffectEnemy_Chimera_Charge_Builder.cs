/*
 * Builds a charging glow from one flickering billboard at m_pos and a pool of straight-lightning
 * arcs scattered around a sphere of the rule radius. Construct creates the billboard and
 * lightningCount arc builders that all receive the same m_lightningRule. Each Request fills that
 * rule from m_rule on a fresh start, then launches at most one idle arc at a random orientation,
 * so repeated Requests keep spawning arcs. Update jitters the billboard, advances the arcs and
 * kills the effect once no arc is alive. The billboard does not count toward that check.
 */
using UnityEngine;

public class EffectEnemy_Chimera_Charge_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		/// <summary>
		/// Sets the billboard's width and height and the sphere the arcs are scattered in.
		/// </summary>
		public float radius;
		public float lightningWidth;
		/// <summary>
		/// The base arc length, randomised to 0.5–1.5×. It also sets the zigzag range of 0–0.4×.
		/// </summary>
		public float lightningLength;
		public UVRect[] lightningUVRect;
		public ColorSet[] lightningColor;
		public ColorSet[] flashColor;
		public UVRect dimLightUVRect;
		/// <summary>
		/// Its alpha is jittered by ±5% on each Update.
		/// </summary>
		public Color dimLightColor;
	}

	protected EffectStraightLightningBuilder[] m_lightning;
	protected EffectStraightLightningBuilder.Rule m_lightningRule;
	protected PrimBillboardBuilder m_primBillboard;
	protected EffectEnemy_Chimera_Charge_Builder.Rule m_rule;
	protected Vector3 m_pos;

	public bool Construct(EffectMeshRenderer effectRenderer, int lightningCount, int lightningLineCount, int lightningJointCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		EffectMeshRenderer[] tmpEffectRenderer = new EffectMeshRenderer[1];
		tmpEffectRenderer[0] = effectRenderer;

		return Construct(tmpEffectRenderer, lightningCount, lightningLineCount, lightningJointCount);
	}

	public bool Construct(EffectMeshRenderer[] effectRenderer, int lightningCount, int lightningLineCount, int lightningJointCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		m_primBillboard = new PrimBillboardBuilder();
		// The billboard has one entry, and index 0 is used throughout.
		m_primBillboard.Construct(effectRenderer, 1);

		//============
		// 1.
		//============

		m_lightningRule = new EffectStraightLightningBuilder.Rule();

		// Zero is a placeholder. Request sets a random 0.1–0.2 just before launching each arc.
		m_lightningRule.updateFrameTiming = 0f;
		m_lightningRule.widthRange        = new RangeF();
		m_lightningRule.zigzagRange       = new RangeF();
		m_lightningRule.isZigzagMove      = false;
		m_lightningRule.zigzagMoveLevel   = new RangeF();
		m_lightningRule.startPointFixFlg  = false;
		m_lightningRule.endPointFixFlg    = false;
		m_lightningRule.bundleFlg         = true;
		m_lightningRule.fadeFlg           = true;
		m_lightningRule.flashWidthScale   = 3f;
		m_lightningRule.UV                = null;
		m_lightningRule.scrollUVSpeed     = new RangeF(0f, 0f);
		m_lightningRule.color             = null;
		m_lightningRule.flashColor        = null;

		// With lightningCount 0, Request launches nothing, and the first Update kills the effect.
		m_lightning = new EffectStraightLightningBuilder[lightningCount];

		for (int i = 0; i < m_lightning.Length; i ++)
		{
			m_lightning[i] = new EffectStraightLightningBuilder();
			m_lightning[i].Construct(effectRenderer, new EffectStraightLightningBuilder.InitParam(lightningLineCount, lightningJointCount, true));
			m_lightning[i].SetRule(m_lightningRule);
		}

		return true;
	}

	public void Dest()
	{
		m_primBillboard.Dest();

		for (int i = 0; i < m_lightning.Length; i ++)
		{
			m_lightning[i].Dest();
		}
	}

	public void SetRule(EffectEnemy_Chimera_Charge_Builder.Rule rule)
	{
		m_rule = rule;
	}

	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}

	public override bool Kill()
	{
		if (!IsAlive())
		{
			return false;
		}

		// The billboard is hidden explicitly because Update stops refreshing it once the effect is
		// dead.
		m_primBillboard.Minimize();
		m_primBillboard.enabled = false;

		for (int i = 0; i < m_lightning.Length; i ++)
		{
			m_lightning[i].Kill();
		}

		base.Kill();

		return true;
	}

	public override bool Request()
	{
		if (!IsAlive())
		{
			m_lightningRule.widthRange.min  = m_rule.lightningWidth * 0.8f;
			m_lightningRule.widthRange.max  = m_rule.lightningWidth * 1.2f;
			// The zigzag spans 0 to 0.4 × length. For example, a length of 5 gives 0–2.
			m_lightningRule.zigzagRange.min = m_rule.lightningLength * 0;
			m_lightningRule.zigzagRange.max = m_rule.lightningLength * 0.4f;
			m_lightningRule.UV              = m_rule.lightningUVRect;
			m_lightningRule.color           = m_rule.lightningColor;
			m_lightningRule.flashColor      = m_rule.flashColor;

			// Set only on a fresh start, like the rule fields above.
			m_primBillboard.SetUV(0, m_rule.dimLightUVRect);
		}

		for (int i = 0; i < m_lightning.Length; i ++)
		{
			// Only the first idle arc is launched; the break enforces one per call. When every arc
			// is busy, nothing new starts, but the effect is still marked alive.
			if (!m_lightning[i].IsAlive())
			{
				m_lightningRule.updateFrameTiming = Helper.GetFRandom(0.1f, 0.2f);

				// For example, lightningLength 4 gives an arc length between 2 and 6.
				float length = m_rule.lightningLength * Helper.GetFRandom(0.5f, 1.5f);
				Quaternion rot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0f);
				Quaternion pivotRot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0f);
				// The arc is built as a segment along Z centred on the origin, then turned by the
				// random rotation rot.
				Vector3 posB = new Vector3(0f, 0f, -length * 0.5f);
				Vector3 posE = new Vector3(0f, 0f,  length * 0.5f);
				// The arc centre moves inward as arcs get longer. With radius 5, a length of 3
				// puts the centre 2 from m_pos, and any length of 5 or more puts it at m_pos.
				Vector3 pivotPos = new Vector3(0f, 0f, Mathf.Max(0f, m_rule.radius - length));

				posB = rot * posB;
				posE = rot * posE;
				// The pivot is pushed out in a random direction, then offset to world space by
				// m_pos.
				pivotPos = pivotRot * pivotPos + m_pos;

				posB = pivotPos + posB;
				posE = pivotPos + posE;

				m_lightning[i].SetPos(posB, posE);
				m_lightning[i].Request();
				break;
			}
		}

		m_primBillboard.enabled = true;
		m_isAlive = true;

		return true;
	}

	public void Update()
	{
		if (!IsAlive())
		{
			return;
		}

		int count = 0;

		// The billboard follows m_pos on every Update, so SetPos after Request moves the glow.
		// Arcs already launched keep their endpoints.
		m_primBillboard.SetPos(0, m_pos);
		// A ±2% flicker. For example, radius 5 gives a size between 4.9 and 5.1.
		m_primBillboard.SetWidth(0, m_rule.radius * Helper.GetFRandom(0.98f, 1.02f));
		m_primBillboard.SetHeight(0, m_rule.radius * Helper.GetFRandom(0.98f, 1.02f));
		m_primBillboard.SetColor(0, m_rule.dimLightColor);
		m_primBillboard.SetAlpha(0, m_rule.dimLightColor.a * Helper.GetFRandom(0.95f, 1.05f));

		m_primBillboard.Update();

		for (int i = 0; i < m_lightning.Length; i ++)
		{
			m_lightning[i].Update();
			count += m_lightning[i].IsAlive() ? 1 : 0;
		}

		if (count == 0)
		{
			Kill();
		}
	}
}
