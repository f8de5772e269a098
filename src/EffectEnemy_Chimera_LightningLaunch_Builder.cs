/*
 * Fires a single lightning bolt from m_pos along the rotated up axis, with one expanding bulge
 * ripple at its base tilted toward the camera. Request runs only when the effect is idle and a
 * current camera exists. It fills both child rules from m_rule and starts both children. Update
 * advances them and kills the effect when both have finished. SetRule, SetPos and SetRot must be
 * set before Request, which reads them once at launch.
 */
using UnityEngine;

public class EffectEnemy_Chimera_LightningLaunch_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		public float width;
		public float length;
		/// <summary>
		/// The ripple grows from radius 0 to this value over its lifespan.
		/// </summary>
		public float rippleSize;
		public UVRect[] lightningUVRect;
		public ColorSet[] lightningColor;
		public ColorSet[] flashColor;
		public UVRect rippleUVRect;
		public ColorSet rippleColor;
	}

	protected EffectStraightLightningBuilder m_lightning;
	protected EffectStraightLightningBuilder.Rule m_lightningRule;
	protected EffectBulgeRippleBuilder m_ripple;
	protected EffectBulgeRippleBuilder.Rule m_rippleRule;
	protected EffectEnemy_Chimera_LightningLaunch_Builder.Rule m_rule;
	protected Vector3 m_pos;
	protected Vector3 m_rot;

	public bool Construct(EffectMeshRenderer effectRenderer, int lightningLineCount, int lightningJointCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		EffectMeshRenderer[] tmpEffectRenderer = new EffectMeshRenderer[1];
		tmpEffectRenderer[0] = effectRenderer;

		return Construct(tmpEffectRenderer, lightningLineCount, lightningJointCount);
	}

	public bool Construct(EffectMeshRenderer[] effectRenderer, int lightningLineCount, int lightningJointCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		//============
		// 1.
		//============

		m_lightningRule = new EffectStraightLightningBuilder.Rule();

		// This refresh timing is fixed here, unlike the randomised value in the charge effect.
		m_lightningRule.updateFrameTiming = 0.3f;
		m_lightningRule.widthRange        = new RangeF();
		m_lightningRule.zigzagRange       = new RangeF();
		m_lightningRule.isZigzagMove      = true;
		m_lightningRule.zigzagMoveLevel   = new RangeF();
		m_lightningRule.startPointFixFlg  = true;
		m_lightningRule.endPointFixFlg    = true;
		m_lightningRule.bundleFlg         = true;
		m_lightningRule.fadeFlg           = true;
		m_lightningRule.flashWidthScale   = 3f;
		m_lightningRule.UV                = null;
		m_lightningRule.scrollUVSpeed     = new RangeF(0f, 0f);
		m_lightningRule.color             = null;
		m_lightningRule.flashColor        = null;

		m_lightning = new EffectStraightLightningBuilder();
		m_lightning.Construct(effectRenderer, new EffectStraightLightningBuilder.InitParam(lightningLineCount, lightningJointCount, true));
		m_lightning.SetRule(m_lightningRule);

		//============
		// 2.
		//============
		
		m_rippleRule = new EffectBulgeRippleBuilder.Rule();
		
		m_rippleRule.moveType         = EffectHelper.MOVE_TYPE.NORMAL;
		m_rippleRule.birthRate        = 1f;
		m_rippleRule.birthRadius      = new RangeF(0f, 0f);
		m_rippleRule.deadRadius       = new RangeF(0f, 0f);
		m_rippleRule.birthHeight      = new RangeF(0f, 0f);
		m_rippleRule.deadHeight       = new RangeF(0f, 0f);
		// Each ripple lasts exactly 0.3 seconds.
		m_rippleRule.lifeSpanSec      = new RangeF(0.3f, 0.3f);
		// One-element arrays are allocated once, and Request overwrites slot 0 on each launch.
		m_rippleRule.uv               = new UVRect[1];
		m_rippleRule.color            = new ColorSet[1];
		m_rippleRule.fadeInFlg        = false;
		
		m_ripple = new EffectBulgeRippleBuilder();
		m_ripple.Construct(effectRenderer, new EffectBulgeRippleBuilder.InitParam(1));
		m_ripple.SetRule(m_rippleRule);

		return true;
	}

	public void Dest()
	{
		m_lightning.Dest();
		m_ripple.Dest();
	}

	public void SetRule(EffectEnemy_Chimera_LightningLaunch_Builder.Rule rule)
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
		if (!IsAlive())
		{
			return false;
		}

		m_lightning.Kill();
		m_ripple.Kill();

		base.Kill();

		return true;
	}

	public override bool Request()
	{
		// A launch cannot restart until the current one finishes or is killed.
		if (IsAlive())
		{
			return false;
		}

		// Without a camera, nothing is requested and the effect stays dead.
		Camera camera = EffectHelper.GetNowCamera();
		if (camera == null)
		{
			return false;
		}

		// Looks from m_pos toward the camera, then pitches 30 degrees about the local X axis. The
		// resulting Euler angles orient the ripple.
		Vector3 rippleRot = (Quaternion.LookRotation(camera.transform.position - m_pos) * Quaternion.Euler(30f, 0f, 0f)).eulerAngles;

		// For example, width 2 gives bolt widths of 1–2, a zigzag of 0–4 and a move level of 0–2.
		m_lightningRule.widthRange.min       = m_rule.width * 0.5f;
		m_lightningRule.widthRange.max       = m_rule.width * 1f;
		m_lightningRule.zigzagRange.min      = m_rule.width * 0;
		m_lightningRule.zigzagRange.max      = m_rule.width * 2f;
		m_lightningRule.zigzagMoveLevel.min  = m_rule.width * 0;
		m_lightningRule.zigzagMoveLevel.max  = m_rule.width * 1f;
		m_lightningRule.UV                   = m_rule.lightningUVRect;
		m_lightningRule.color                = m_rule.lightningColor;
		m_lightningRule.flashColor           = m_rule.flashColor;

		Vector3 posA = m_pos;
		// The endpoint lies m_rule.length along the up axis rotated by m_rot. For example, zero
		// rotation and length 10 put it 10 units straight above m_pos.
		Vector3 posB = Quaternion.Euler(m_rot) * Vector3.up * m_rule.length + m_pos;
		m_lightning.SetPos(posA, posB);
		m_lightning.Request();

		m_rippleRule.deadRadius.min = m_rule.rippleSize;
		m_rippleRule.deadRadius.max = m_rule.rippleSize;
		m_rippleRule.uv[0]          = m_rule.rippleUVRect;
		m_rippleRule.color[0]       = m_rule.rippleColor;

		m_ripple.SetPos(m_pos);
		m_ripple.SetRot(rippleRot);
		m_ripple.Request();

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

		m_lightning.Update();
		count += m_lightning.IsAlive() ? 1 : 0;

		m_ripple.Update();
		count += m_ripple.IsAlive() ? 1 : 0;

		// The effect dies only after both the bolt and the ripple report dead.
		if (count == 0)
		{
			Kill();
		}
	}
}
