/*
 * Combines four one-shot sub-effects into a single blast: a core particle, a smoke burst, a sonic
 * ripple and a ground impact shockwave. Construct builds each child with its own rule object,
 * putting the core on the decal renderers and the other three on the additive ones. SetRule and
 * SetPos must come before Request. Request derives every child rule from the Rule's size and
 * lifeSpanSec and launches all four children. Update ticks the children and kills the group once
 * none of them is alive, and Dest releases them.
 */
using UnityEngine;
public class EffectWeapon_BarrelBurst_Builder : EffectBuilderBase
{
	/// <summary>
	/// Designer settings. size scales every radius and width below. lifeSpanSec is the lifetime of
	/// the core and the burst, and is halved for the sonic ripple and the impact. The color and UV
	/// arrays are assigned by reference to the child rules, so they are shared with this Rule.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float size;
		public float lifeSpanSec;
		public ColorSet[] coreColor;
		public UVRect[] coreUVRect;
		public ColorSet[] burstColor;
		public UVRect[] burstUVRect;
		public Color sonicColor;
		public UVRect sonicUVRect;
		public Color impactColor;
		public UVRect impactUVRect;
		public int impactUVRectRepeatCount;
	}
	/// <summary>
	/// Each child builder is paired with the rule object given to it in Construct, and Request
	/// edits these rule objects in place rather than creating new ones.
	/// </summary>
	protected EffectEasyParticle_2DBase_Builder m_core;
	protected EffectEasyParticle_Base_Builder.Rule m_coreRule;
	protected EffectBaseBurstBuilder m_burst;
	protected EffectBaseBurstBuilder.Rule m_burstRule;
	protected EffectBillboardRippleBuilder m_sonic;
	protected EffectBillboardRippleBuilder.Rule m_sonicRule;
	// ------ アース
	protected EffectImpactShockwaveBuilder m_impact;
	protected EffectImpactShockwaveBuilder.Rule m_impactRule;
	protected EffectWeapon_BarrelBurst_Builder.Rule m_rule;
	/// <summary>
	/// Position of the core, burst and sonic ripple; the impact keeps its x and z but takes
	/// m_groundHeight as y.
	/// </summary>
	protected Vector3 m_pos;
	protected float m_groundHeight;
	/// <summary>
	/// Wraps each single renderer in a one-element array and calls the array overload; a null
	/// renderer returns false before any child is built.
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive, int coreCount, int burstSmokeCount )
	{
		if( effectRenderer_Decal == null ) return false;
		if( effectRenderer_Additive == null ) return false;
		EffectMeshRenderer[] tmpDecal = new EffectMeshRenderer[1];
		EffectMeshRenderer[] tmpl = new EffectMeshRenderer[1];
		tmpDecal[0] = effectRenderer_Decal;
		tmpl[0] = effectRenderer_Additive;
		return Construct( tmpDecal, tmpl, coreCount, burstSmokeCount );
	}
	/// <summary>
	/// Only the renderer arrays are null-checked, and the counts go straight into the child
	/// InitParams. The ranges left at new RangeF() and the null colors and UVs are filled from
	/// m_rule in Request, so SetRule must be called before Request.
	/// </summary>
	public bool Construct( EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive, int coreCount, int burstSmokeCount )
	{
		if( effectRenderer_Decal == null ) return false;
		if( effectRenderer_Additive == null ) return false;
		m_coreRule = new EffectEasyParticle_Base_Builder.Rule();
		m_coreRule.birthRate = 1.0f;
		m_coreRule.birthRadius = new RangeF( 0, 0 );
		m_coreRule.birthRadiusScale = Vector3.one;
		m_coreRule.birthAngle = new RangeF( -180.0f, 180.0f );
		m_coreRule.birthWidth = new RangeF();
		m_coreRule.deadWidth = new RangeF();
		m_coreRule.birthHeight = new RangeF();
		m_coreRule.deadHeight = new RangeF();
		m_coreRule.velocty = new RangeF( 0.0f, 0.0f );
		m_coreRule.rotSpeed = new RangeF( 0.0f, 0.0f );
		m_coreRule.gravity = new RangeF( 0.0f, 0.0f );
		m_coreRule.accelerationRate = new RangeF( 0.0f, 0.0f );
		m_coreRule.lifeSpanSec = new RangeF();
		m_coreRule.isBlink = false;
		m_coreRule.blinkSpanSec = null;
		m_coreRule.color = null;
		m_coreRule.UV = null;
		m_core = new EffectEasyParticle_2DBase_Builder();
		m_core.Construct( effectRenderer_Decal, new EffectEasyParticle_Base_Builder.InitParam( coreCount ) );
		m_core.SetRule( m_coreRule );
		m_burstRule = new EffectBaseBurstBuilder.Rule();
		m_burstRule.baseRadius = new RangeF();
		m_burstRule.birthSmokeSize = new RangeF();
		m_burstRule.deadSmokeSize = new RangeF();
		m_burstRule.gravity = new RangeF( 0.0f, 0.0f );
		m_burstRule.lifeSpanSec = new RangeF();
		m_burstRule.color = null;
		m_burstRule.UV = null;
		m_burst = new EffectBaseBurstBuilder();
		m_burst.Construct( effectRenderer_Additive, new EffectBaseBurstBuilder.InitParam( burstSmokeCount ) );
		m_burst.SetRule( m_burstRule );
		m_sonicRule = new EffectBillboardRippleBuilder.Rule();
		m_sonicRule.moveType = EffectHelper.MOVE_TYPE.NORMAL;
		m_sonicRule.birthRate = 1.0f;
		m_sonicRule.birthRadius = new RangeF();
		m_sonicRule.deadRadius = new RangeF();
		m_sonicRule.lifeSpanSec = new RangeF();
		// The sonic rule owns one-element uv and color arrays whose slot 0 Request overwrites,
		// whereas the core and burst rules take the Rule's arrays directly.
		m_sonicRule.uv = new UVRect[1];
		m_sonicRule.uv[0] = new UVRect();
		m_sonicRule.color = new ColorSet[1];
		m_sonicRule.color[0] = new ColorSet();
		m_sonicRule.fadeInFlg = true;
		m_sonic = new EffectBillboardRippleBuilder();
		m_sonic.Construct( effectRenderer_Additive, new EffectBillboardRippleBuilder.InitParam( 1 ) );
		m_sonic.SetRule( m_sonicRule );
		m_impactRule = new EffectImpactShockwaveBuilder.Rule();
		m_impactRule.baseSize = 0.0f;
		m_impactRule.aspectRate = 1.0f;
		m_impactRule.lifeSpanSec = 0.0f;
		m_impactRule.moveType = EffectImpactShockwaveBuilder.MOVE_TYPE.SMALL_OUT;
		m_impact = new EffectImpactShockwaveBuilder();
		m_impact.Construct( effectRenderer_Additive, new EffectImpactShockwaveBuilder.InitParam( 10 ) );
		m_impact.SetRule( m_impactRule );
		return true;
	}
	/// <summary>
	/// Needs a successful Construct first, because each child field is dereferenced without a null
	/// check.
	/// </summary>
	public void Dest()
	{
		m_core.Dest();
		m_burst.Dest();
		m_sonic.Dest();
		m_impact.Dest();
	}
	public void SetRule( EffectWeapon_BarrelBurst_Builder.Rule rule )
	{
		m_rule = rule;
	}
	/// <summary>
	/// This overload puts the impact shockwave at ground height y = 0.
	/// </summary>
	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
		m_groundHeight = 0.0f;
	}
	public void SetPos( Vector3 pos, float groundHeight )
	{
		m_pos = pos;
		m_groundHeight = groundHeight;
	}
    /// <summary>
    /// Returns false when already dead; otherwise it stops all four children before calling the
    /// base Kill.
    /// </summary>
    override public bool Kill()
	{
		if( IsAlive() == false ) return false;
		m_core.Kill();
		m_burst.Kill();
		m_sonic.Kill();
		m_impact.Kill();
		base.Kill();
		return true;
	}
    override public bool Request()
	{
		// The effect is one-shot: a Request while alive is refused with false, so it can only be
		// retriggered after Kill or after it runs out.
		if( IsAlive() == true ) return false;
		// The core grows from half size to full size, with each bound spread by 0.8 and 1.2. For
		// size 2, the birth width is 0.8 to 1.2 and the dead width is 1.6 to 2.4.
		m_coreRule.birthWidth.min = m_rule.size*0.5f*0.8f;
		m_coreRule.birthWidth.max = m_rule.size*0.5f*1.2f;
		m_coreRule.deadWidth.min = m_rule.size*1.0f*0.8f;
		m_coreRule.deadWidth.max = m_rule.size*1.0f*1.2f;
		m_coreRule.birthHeight.min = m_rule.size*0.5f*0.8f;
		m_coreRule.birthHeight.max = m_rule.size*0.5f*1.2f;
		m_coreRule.deadHeight.min = m_rule.size*1.0f*0.8f;
		m_coreRule.deadHeight.max = m_rule.size*1.0f*1.2f;
		m_coreRule.lifeSpanSec.min = m_rule.lifeSpanSec;
		m_coreRule.lifeSpanSec.max = m_rule.lifeSpanSec;
		m_coreRule.color = m_rule.coreColor;
		m_coreRule.UV = m_rule.coreUVRect;
		// The burst radius spans 0.8 to 1.2 times size, and its smoke puffs grow from a quarter to
		// half of size with the same spread.
		m_burstRule.baseRadius.min = m_rule.size*0.8f;
		m_burstRule.baseRadius.max = m_rule.size*1.2f;
		m_burstRule.birthSmokeSize.min = m_rule.size*0.25f*0.8f;
		m_burstRule.birthSmokeSize.max = m_rule.size*0.25f*1.2f;
		m_burstRule.deadSmokeSize.min = m_rule.size*0.5f*0.8f;
		m_burstRule.deadSmokeSize.max = m_rule.size*0.5f*1.2f;
		m_burstRule.lifeSpanSec.min = m_rule.lifeSpanSec;
		m_burstRule.lifeSpanSec.max = m_rule.lifeSpanSec;
		m_burstRule.UV = m_rule.burstUVRect;
		m_burstRule.color = m_rule.burstColor;
		// The ripple widens from a quarter of size to twice size in half the lifetime. For size 2
		// and lifeSpanSec 1, the radius goes from 0.5 to 4 over 0.5 s.
		m_sonicRule.birthRadius.min = m_rule.size*0.25f;
		m_sonicRule.birthRadius.max = m_rule.size*0.25f;
		m_sonicRule.deadRadius.min = m_rule.size*2.0f;
		m_sonicRule.deadRadius.max = m_rule.size*2.0f;
		m_sonicRule.lifeSpanSec.min = m_rule.lifeSpanSec*0.5f;
		m_sonicRule.lifeSpanSec.max = m_rule.lifeSpanSec*0.5f;
		m_sonicRule.uv[0] = m_rule.sonicUVRect;
		// The birth and dead colors are both sonicColor, so the color itself does not change over
		// the ripple's life.
		m_sonicRule.color[0].birth = m_rule.sonicColor;
		m_sonicRule.color[0].dead = m_rule.sonicColor;
		m_impactRule.baseSize = m_rule.size*1.0f;
		m_impactRule.aspectRate = 1.0f;
		m_impactRule.lifeSpanSec = m_rule.lifeSpanSec*0.5f;
		m_impactRule.uv = m_rule.impactUVRect;
		m_impactRule.uvRepeatCount = m_rule.impactUVRectRepeatCount;
		m_impactRule.centerColor = m_rule.impactColor;
		// The rim color is the average of impactColor and yellow. Alpha is then restored because
		// averaging with yellow's alpha of 1 would shift it; for example, 0.4 would become 0.7.
		m_impactRule.outColor = (m_rule.impactColor+Color.yellow)*0.5f;
		m_impactRule.outColor.a = m_rule.impactColor.a;
		// The impact goes on the ground directly below m_pos and is given Euler rotation (-90, 0,
		// 0) before its Request.
		Vector3 groundPos = m_pos;
		groundPos.y = m_groundHeight;
		m_core.SetCenterPos( m_pos );
		m_core.Request();
		m_burst.SetPos( m_pos );
		m_burst.Request();
		m_sonic.SetPos( m_pos );
		m_sonic.Request();
		m_impact.SetPos( groundPos );
		m_impact.SetRot( Vector3.right*-90.0f );
		m_impact.Request();
		// Marks this builder alive only after all four children have been requested.
		m_isAlive = true;
		return true;
	}
	public void Update()
	{
		// Call this once per tick. Each child is updated and counted, and when none of the four is
		// alive the group kills itself, which lets the next Request through.
		if( IsAlive() == false ) return;
		int aliveCount = 0;
		m_core.Update();
		aliveCount += (m_core.IsAlive()? 1: 0);
		m_burst.Update();
		aliveCount += (m_burst.IsAlive()? 1: 0);
		m_sonic.Update();
		aliveCount += (m_sonic.IsAlive()? 1: 0);
		m_impact.Update();
		aliveCount += (m_impact.IsAlive()? 1: 0);
		if( aliveCount == 0 )
		{
			Kill();
		}
	}
}
