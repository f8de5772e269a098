/*
 * Drops a lightning bolt from a point above m_pos straight down to m_pos, with a particle burst at
 * the impact point oriented from the camera. Request does nothing while the effect is alive or
 * when no camera is current. Otherwise it fills the bolt and particle rules from m_rule and starts
 * both children. Update advances them and kills the effect once neither is alive. SetRule and
 * SetPos must come before Request.
 */
using UnityEngine;

public class EffectEnemy_Chimera_LightningStrike_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		public float width;
		public float length;
		/// <summary>
		/// Scales particle size, speed and gravity. For example, 2 gives sizes of 0.2–0.3,
		/// velocities of 4–8 and gravity 8.
		/// </summary>
		public float particleBurstSize;
		public UVRect[] lightningUVRect;
		public ColorSet[] lightningColor;
		public ColorSet[] flashColor;
		public UVRect[] particleUVRect;
		public ColorSet[] particleColor;
	}

	protected EffectStraightLightningBuilder m_lightning;
	protected EffectStraightLightningBuilder.Rule m_lightningRule;
	protected EffectEasyParticle_Base_Builder m_particle;
	protected EffectEasyParticle_Base_Builder.Rule m_particleRule;
	protected EffectEnemy_Chimera_LightningStrike_Builder.Rule m_rule;
	protected Vector3 m_pos;
	protected Vector3 m_rot;

	public bool Construct(EffectMeshRenderer effectRenderer, int lightningLineCount, int lightningJointCount, int particleCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		EffectMeshRenderer[] tmpEffectRenderer = new EffectMeshRenderer[1];
		tmpEffectRenderer[0] = effectRenderer;

		return Construct(tmpEffectRenderer, lightningLineCount, lightningJointCount, particleCount);
	}

	public bool Construct(EffectMeshRenderer[] effectRenderer, int lightningLineCount, int lightningJointCount, int particleCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		//============
		// 1.
		//============

		m_lightningRule = new EffectStraightLightningBuilder.Rule();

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
		
		m_particleRule = new EffectEasyParticle_Base_Builder.Rule();

		m_particleRule.birthRate       = 1f;
		m_particleRule.birthRadius     = new RangeF(0f, 0f);
		// Particles spawn within a 0–45 degree spread.
		m_particleRule.birthAngle      = new RangeF(0f, 45f);
		m_particleRule.birthWidth      = new RangeF();
		m_particleRule.deadWidth       = new RangeF();
		m_particleRule.birthHeight     = new RangeF();
		m_particleRule.deadHeight      = new RangeF();
		m_particleRule.velocty         = new RangeF();
		m_particleRule.rotSpeed        = new RangeF();
		m_particleRule.gravity         = new RangeF();
		m_particleRule.accelerationRate= new RangeF(-1f, -1f);
		// Each particle lives 1 second.
		m_particleRule.lifeSpanSec     = new RangeF(1f, 1f);
		m_particleRule.isBlink         = false;
		m_particleRule.blinkSpanSec    = new RangeF();
		m_particleRule.color           = null;
		m_particleRule.UV              = null;
		
		m_particle = new EffectEasyParticle_Base_Builder();
		// particleCount sets the particle capacity.
		m_particle.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(particleCount));
		m_particle.SetRule(m_particleRule);

		return true;
	}

	public void Dest()
	{
		m_lightning.Dest();
		m_particle.Dest();
	}

	public void SetRule(EffectEnemy_Chimera_LightningStrike_Builder.Rule rule)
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

		m_lightning.Kill();
		m_particle.Kill();

		base.Kill();

		return true;
	}

	public override bool Request()
	{
		// A strike cannot retrigger until the current one ends.
		if (IsAlive())
		{
			return false;
		}
		
		Camera camera = EffectHelper.GetNowCamera();
		// With no camera, the method returns before any child is requested.
		if (camera == null)
		{
			return false;
		}
		
		// Takes the camera's rotation pitched by -60 degrees about its local X axis. The Euler
		// angles orient the particle burst.
		Vector3 particleRot = (camera.transform.rotation * Quaternion.Euler(-60f, 0f, 0f)).eulerAngles;

		m_lightningRule.widthRange.min       = m_rule.width * 0.5f;
		m_lightningRule.widthRange.max       = m_rule.width * 1f;
		m_lightningRule.zigzagRange.min      = m_rule.width * 0;
		m_lightningRule.zigzagRange.max      = m_rule.width * 2f;
		m_lightningRule.zigzagMoveLevel.min  = m_rule.width * 0;
		m_lightningRule.zigzagMoveLevel.max  = m_rule.width * 1f;
		m_lightningRule.UV                   = m_rule.lightningUVRect;
		m_lightningRule.color                = m_rule.lightningColor;
		m_lightningRule.flashColor           = m_rule.flashColor;

		// The bolt runs from m_rule.length above m_pos down to m_pos along world up, whatever the
		// rotation.
		Vector3 posA = Vector3.up * m_rule.length + m_pos;
		Vector3 posB = m_pos;
		m_lightning.SetPos(posA, posB);
		m_lightning.Request();

		// The birth and dead size ranges are identical, 0.1–0.15 × burst size for both width and
		// height.
		m_particleRule.birthWidth.min  = m_rule.particleBurstSize * 0.1f;
		m_particleRule.birthWidth.max  = m_rule.particleBurstSize * 0.15f;
		m_particleRule.deadWidth.min   = m_rule.particleBurstSize * 0.1f;
		m_particleRule.deadWidth.max   = m_rule.particleBurstSize * 0.15f;
		m_particleRule.birthHeight.min = m_rule.particleBurstSize * 0.1f;
		m_particleRule.birthHeight.max = m_rule.particleBurstSize * 0.15f;
		m_particleRule.deadHeight.min  = m_rule.particleBurstSize * 0.1f;
		m_particleRule.deadHeight.max  = m_rule.particleBurstSize * 0.15f;
		m_particleRule.velocty.min     = m_rule.particleBurstSize * 2f;
		m_particleRule.velocty.max     = m_rule.particleBurstSize * 4f;
		// Particles do not spin.
		m_particleRule.rotSpeed.min    = 0f;
		m_particleRule.rotSpeed.max    = 0f;
		m_particleRule.gravity.min     = m_rule.particleBurstSize * 4f;
		m_particleRule.gravity.max     = m_rule.particleBurstSize * 4f;
		m_particleRule.color           = m_rule.particleColor;
		m_particleRule.UV              = m_rule.particleUVRect;

		// The burst sits at the bolt's lower endpoint.
		m_particle.SetPos(m_pos);
		m_particle.SetRot(particleRot);
		m_particle.Request();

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

		m_particle.Update();
		count += m_particle.IsAlive() ? 1 : 0;

		// The effect ends once both the bolt and the burst have finished.
		if (count == 0)
		{
			Kill();
		}
	}
}
