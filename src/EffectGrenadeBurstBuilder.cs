/*
 * Construct builds the three parts and their rule objects once. Each Request then refills those
 * rules from the single Rule, scaled by size and lifeSpanSec, and fires all three at m_pos. Update
 * advances the parts and counts how many are still alive. SetRule and SetPos must come before
 * Request, because Request reads m_rule and m_pos directly.
 */
using UnityEngine;

/// <summary>
/// Grenade explosion: a fireball of additive flames, a burst of smoke on the decal renderers, and
/// a flat shockwave ring under the blast. One blast at a time; it kills itself once all three
/// parts have finished.
/// </summary>
public class EffectGrenadeBurstBuilder : EffectBuilderBase
{
	/// <summary>
	/// Sizes given to the InitParam of the fire, smoke and shockwave builders in Construct.
	/// </summary>
	private const int FIRE_COUNT = 6;
	private const int SMOKE_COUNT = 10;
	private const int SHOCKWAVE_VERTEX_COUNT = 16;

	[System.Serializable]
	public class Rule
	{
		public float size;
		public float lifeSpanSec;
		public ColorSet[] fireColor;
		public UVRect[] fireUVRect;
		public ColorSet[] smokeColor;
		public UVRect[] smokeUVRect;
		public Color impactColor;
		public UVRect impactUVRect;
		public int impactUVRectRepeatCount;
	}

	/// <summary>
	/// Each rule object is created in Construct and given to its builder there. Request then writes
	/// into these same objects rather than calling SetRule again.
	/// </summary>
	protected EffectEasyParticle_Base_Builder m_fire;
	protected EffectEasyParticle_Base_Builder.Rule m_fireRule;
	protected EffectBaseBurstBuilder m_smoke;
	protected EffectBaseBurstBuilder.Rule m_smokeRule;
	protected EffectImpactShockwaveBuilder m_impact;
	protected EffectImpactShockwaveBuilder.Rule m_impactRule;
	protected Rule m_rule;
	protected Vector3 m_pos;

	/// <summary>
	/// Wraps each renderer in a one-element array: fire and shockwave draw on the additive
	/// renderer, smoke on the decal one.
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive )
	{
		if( effectRenderer_Decal == null ) return false;
		if( effectRenderer_Additive == null ) return false;
		return Construct( new EffectMeshRenderer[]{ effectRenderer_Decal }, new EffectMeshRenderer[]{ effectRenderer_Additive } );
	}

	/// <summary>
	/// Ranges start empty and are filled from the rule on each Request.
	/// </summary>
	public bool Construct( EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive )
	{
		// Returns false before building anything if either array is null; every other member
		// assumes Construct succeeded.
		if( effectRenderer_Decal == null ) return false;
		if( effectRenderer_Additive == null ) return false;

		m_fireRule = new EffectEasyParticle_Base_Builder.Rule();
		m_fireRule.birthRate = 1.0f;
		m_fireRule.birthRadius = new RangeF();
		m_fireRule.birthRadiusScale = Vector3.one;
		m_fireRule.birthAngle = new RangeF( -180.0f, 180.0f );
		m_fireRule.birthWidth = new RangeF();
		m_fireRule.deadWidth = new RangeF();
		m_fireRule.birthHeight = new RangeF();
		m_fireRule.deadHeight = new RangeF();
		m_fireRule.velocty = new RangeF();
		// Spin (±90) and deceleration (-2) are fixed here and are not taken from the rule.
		m_fireRule.rotSpeed = new RangeF( -90.0f, 90.0f );
		m_fireRule.gravity = new RangeF( 0.0f, 0.0f );
		m_fireRule.accelerationRate = new RangeF( -2.0f, -2.0f );
		m_fireRule.lifeSpanSec = new RangeF();
		m_fireRule.isBlink = false;
		m_fireRule.blinkSpanSec = null;
		m_fireRule.color = null;
		m_fireRule.UV = null;
		m_fire = new EffectEasyParticle_Base_Builder();
		m_fire.Construct( effectRenderer_Additive, new EffectEasyParticle_Base_Builder.InitParam( FIRE_COUNT ) );
		m_fire.SetRule( m_fireRule );

		m_smokeRule = new EffectBaseBurstBuilder.Rule();
		m_smokeRule.baseRadius = new RangeF();
		m_smokeRule.birthSmokeSize = new RangeF();
		m_smokeRule.deadSmokeSize = new RangeF();
		m_smokeRule.gravity = new RangeF();
		m_smokeRule.lifeSpanSec = new RangeF();
		m_smokeRule.color = null;
		m_smokeRule.UV = null;
		m_smoke = new EffectBaseBurstBuilder();
		m_smoke.Construct( effectRenderer_Decal, new EffectBaseBurstBuilder.InitParam( SMOKE_COUNT ) );
		m_smoke.SetRule( m_smokeRule );

		m_impactRule = new EffectImpactShockwaveBuilder.Rule();
		m_impactRule.baseSize = 0.0f;
		m_impactRule.aspectRate = 1.0f;
		m_impactRule.lifeSpanSec = 0.0f;
		// Request only refills size, life, colours and UVs, so moveType stays SMALL_OUT.
		m_impactRule.moveType = EffectImpactShockwaveBuilder.MOVE_TYPE.SMALL_OUT;
		m_impact = new EffectImpactShockwaveBuilder();
		m_impact.Construct( effectRenderer_Additive, new EffectImpactShockwaveBuilder.InitParam( SHOCKWAVE_VERTEX_COUNT ) );
		m_impact.SetRule( m_impactRule );
		return true;
	}

	/// <summary>
	/// None of the three parts is null-checked, so this needs a successful Construct.
	/// </summary>
	public void Dest()
	{
		m_fire.Dest();
		m_smoke.Dest();
		m_impact.Dest();
	}

	public void SetRule( Rule rule )
	{
		m_rule = rule;
	}

	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}

	/// <summary>
	/// Returns false when no blast is running; otherwise stops all three parts before base.Kill.
	/// </summary>
	public override bool Kill()
	{
		if( IsAlive() == false ) return false;
		m_fire.Kill();
		m_smoke.Kill();
		m_impact.Kill();
		base.Kill();
		return true;
	}

	public override bool Request()
	{
		// A second Request while a blast runs is refused and leaves the running blast as it is.
		if( IsAlive() == true ) return false;

		// Flames burst out to about the blast size within their short life (40% of lifeSpanSec)
		// and swell from half size to full size.
		float fireLife = m_rule.lifeSpanSec * 0.4f;
		m_fireRule.birthRadius.min = 0.0f;
		m_fireRule.birthRadius.max = m_rule.size * 0.2f;
		m_fireRule.birthWidth.min = m_rule.size * 0.5f * 0.8f;
		m_fireRule.birthWidth.max = m_rule.size * 0.5f * 1.2f;
		m_fireRule.deadWidth.min = m_rule.size * 0.8f;
		m_fireRule.deadWidth.max = m_rule.size * 1.2f;
		m_fireRule.birthHeight.min = m_fireRule.birthWidth.min;
		m_fireRule.birthHeight.max = m_fireRule.birthWidth.max;
		m_fireRule.deadHeight.min = m_fireRule.deadWidth.min;
		m_fireRule.deadHeight.max = m_fireRule.deadWidth.max;
		// Example with size 2 and lifeSpanSec 1: fireLife is 0.4, and flames start 0.8 to 1.2
		// wide, end 1.6 to 2.4 wide, launch at 2.5 to 5 units per second and live 0.32 to 0.4
		// seconds.
		m_fireRule.velocty.min = m_rule.size * 0.5f / fireLife;
		m_fireRule.velocty.max = m_rule.size * 1.0f / fireLife;
		m_fireRule.lifeSpanSec.min = fireLife * 0.8f;
		m_fireRule.lifeSpanSec.max = fireLife;
		m_fireRule.color = m_rule.fireColor;
		m_fireRule.UV = m_rule.fireUVRect;

		// Smoke rises slowly (negative gravity) for the whole life.
		m_smokeRule.baseRadius.min = m_rule.size * 0.3f;
		// With size 2 the base radius is 0.6 to 1.2, and smoke grows from 0.8–1.2 to 1.92–2.88.
		m_smokeRule.baseRadius.max = m_rule.size * 0.6f;
		m_smokeRule.birthSmokeSize.min = m_rule.size * 0.5f * 0.8f;
		m_smokeRule.birthSmokeSize.max = m_rule.size * 0.5f * 1.2f;
		m_smokeRule.deadSmokeSize.min = m_rule.size * 1.2f * 0.8f;
		m_smokeRule.deadSmokeSize.max = m_rule.size * 1.2f * 1.2f;
		m_smokeRule.gravity.min = -m_rule.size * 0.5f;
		m_smokeRule.gravity.max = -m_rule.size * 1.0f;
		m_smokeRule.lifeSpanSec.min = m_rule.lifeSpanSec * 0.8f;
		m_smokeRule.lifeSpanSec.max = m_rule.lifeSpanSec;
		m_smokeRule.color = m_rule.smokeColor;
		m_smokeRule.UV = m_rule.smokeUVRect;

		// The ring spans twice the blast size and lasts half of lifeSpanSec, shorter than the
		// smoke's minimum of 80%.
		m_impactRule.baseSize = m_rule.size * 2.0f;
		m_impactRule.aspectRate = 1.0f;
		m_impactRule.lifeSpanSec = m_rule.lifeSpanSec * 0.5f;
		m_impactRule.uv = m_rule.impactUVRect;
		m_impactRule.uvRepeatCount = m_rule.impactUVRectRepeatCount;
		m_impactRule.centerColor = m_rule.impactColor;
		m_impactRule.outColor = m_rule.impactColor;
		// Color is a struct, so only outColor loses its alpha; centerColor keeps impactColor's
		// alpha.
		m_impactRule.outColor.a = 0.0f;

		// The flames always start unrotated.
		m_fire.SetPos( m_pos );
		m_fire.SetRot( Vector3.zero );
		m_fire.Request();
		m_smoke.SetPos( m_pos );
		m_smoke.Request();
		// The ring lies flat under the blast.
		m_impact.SetPos( m_pos );
		m_impact.SetRot( Vector3.right * -90.0f );
		m_impact.Request();

		m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if( IsAlive() == false ) return;
		// Each part still alive adds one, and the blast kills itself on the first frame when all
		// three report dead.
		int aliveCount = 0;
		m_fire.Update();
		aliveCount += (m_fire.IsAlive() ? 1 : 0);
		m_smoke.Update();
		aliveCount += (m_smoke.IsAlive() ? 1 : 0);
		m_impact.Update();
		aliveCount += (m_impact.IsAlive() ? 1 : 0);
		if( aliveCount == 0 )
		{
			Kill();
		}
	}
}
