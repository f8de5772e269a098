/*
 * Drives a two-phase charge-up effect keyed on m_chargeRate, which runs from 0 to 1. While
 * charging, repeated Requests re-emit a contracting ripple and inward-moving wind, plus a core
 * sized by the current charge. Update advances the rate, and on the tick it reaches 1 it reverses
 * the ripple and wind outward and fires the emission ripple. After that, Requests emit the
 * emission ripple instead. Both Request and Update mutate the rule objects created in Construct,
 * so the first Request of a new charge restores them.
 */
using UnityEngine;
public class EffectWeapon_Charge_Builder : EffectBuilderBase
{
	/// <summary>
	/// concentrateSpanSec is the lifetime of each contracting ripple. maxChargeSpanSec is passed to
	/// EffectHelper.GetRateDelta to step the charge. emissionSpanSec is the lifetime of emission
	/// ripples once the charge is full.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float size;
		public float concentrateSpanSec;
		public float emissionSpanSec;
		public float maxChargeSpanSec;
		public UVRect[] windUVRect;
		public ColorSet[] windColor;
		public UVRect[] concentrateRippleUVRect;
		public ColorSet[] concentrateRippleColor;
		public UVRect[] emissionRippleUVRect;
		public ColorSet[] emissionRippleColor;
		public UVRect[] coreUVRect;
		public ColorSet[] coreColor;
	}
	protected EffectBillboardRippleBuilder m_concentrateRipple;
	protected EffectBillboardRippleBuilder.Rule m_concentrateRippleRule;
	protected EffectBillboardRippleBuilder m_emissionRipple;
	protected EffectBillboardRippleBuilder.Rule m_emissionRippleRule;
	protected EffectConcentrateWindBuilder m_wind;
	protected EffectConcentrateWindBuilder.Rule m_windRule;
	protected EffectSmokeTracerBuilder m_core;
	protected EffectSmokeTracerBuilder.Rule m_coreRule;
	protected EffectWeapon_Charge_Builder.Rule m_rule;
	protected Vector3 m_pos;
	/// <summary>
	/// Charge progress from 0 to 1. Update clamps it at 1, and both Kill and the first Request
	/// reset it to 0.
	/// </summary>
	protected float m_chargeRate;
	/// <summary>
	/// White color set for the first emission ripple. It is kept in its own array so that writing
	/// white into it never touches the Rule's color arrays.
	/// </summary>
	protected ColorSet[] m_firstEmissionColor;
	public bool Construct( EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive )
	{
		if( effectRenderer_Decal == null ) return false;
		if( effectRenderer_Additive == null ) return false;
		EffectMeshRenderer[] tmpDecal = new EffectMeshRenderer[1];
		EffectMeshRenderer[] tmpl = new EffectMeshRenderer[1];
		tmpDecal[0] = effectRenderer_Decal;
		tmpl[0] = effectRenderer_Additive;
		return Construct( tmpDecal, tmpl );
	}
	/// <summary>
	/// Only the renderer arrays are null-checked. The concentrate ripple uses the decal renderers
	/// and the other three children use the additive ones. Zeroed ranges and null UVs and colors
	/// are filled from m_rule in Request, so SetRule must come first.
	/// </summary>
	public bool Construct( EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive )
	{
		if( effectRenderer_Decal == null ) return false;
		if( effectRenderer_Additive == null ) return false;
		m_concentrateRippleRule = new EffectBillboardRippleBuilder.Rule();
		m_concentrateRippleRule.moveType = EffectHelper.MOVE_TYPE.NORMAL;
		m_concentrateRippleRule.birthRate = 1.0f;
		m_concentrateRippleRule.birthRadius = new RangeF();
		m_concentrateRippleRule.deadRadius = new RangeF();
		m_concentrateRippleRule.lifeSpanSec = new RangeF();
		m_concentrateRippleRule.uv = null;
		m_concentrateRippleRule.color = null;
		m_concentrateRippleRule.fadeInFlg = true;
		m_concentrateRipple = new EffectBillboardRippleBuilder();
		m_concentrateRipple.Construct( effectRenderer_Decal, new EffectBillboardRippleBuilder.InitParam( 1 ) );
		m_concentrateRipple.SetRule( m_concentrateRippleRule );
		m_emissionRippleRule = new EffectBillboardRippleBuilder.Rule();
		m_emissionRippleRule.moveType = EffectHelper.MOVE_TYPE.NORMAL;
		m_emissionRippleRule.birthRate = 1.0f;
		m_emissionRippleRule.birthRadius = new RangeF();
		m_emissionRippleRule.deadRadius = new RangeF();
		m_emissionRippleRule.lifeSpanSec = new RangeF();
		m_emissionRippleRule.uv = null;
		m_emissionRippleRule.color = null;
		m_emissionRippleRule.fadeInFlg = true;
		m_emissionRipple = new EffectBillboardRippleBuilder();
		m_emissionRipple.Construct( effectRenderer_Additive, new EffectBillboardRippleBuilder.InitParam( 1 ) );
		m_emissionRipple.SetRule( m_emissionRippleRule );
		m_windRule = new EffectConcentrateWindBuilder.Rule();
		m_windRule.birthRate = 0.1f;
		m_windRule.lengthRate = 0.25f;
		m_windRule.isBirthAngleSet = false;
		m_windRule.birthAngle = new RangeF();
		m_windRule.birthWidth = new RangeF();
		m_windRule.deadWidth = new RangeF();
		m_windRule.birthRadius = new RangeF();
		m_windRule.deadRadius = new RangeF();
		// These values are fixed here rather than taken from the Rule: the wind rotation speed
		// falls from the birth range to roughly half in the dead range, and each strand lives 0.4
		// to 0.45 s.
		m_windRule.birthRotateSpeed = new RangeF( 720.0f, 1080.0f );
		m_windRule.deadRotateSpeed = new RangeF( 360.0f, 540.0f );
		m_windRule.lifeSpanSec = new RangeF( 0.4f, 0.45f );
		m_windRule.windUVRect = null;
		m_windRule.windColor = null;
		m_wind = new EffectConcentrateWindBuilder();
		m_wind.Construct( effectRenderer_Additive, new EffectConcentrateWindBuilder.InitParam( 6, 8 ) );
		m_wind.SetRule( m_windRule );
		m_coreRule = new EffectSmokeTracerBuilder.Rule();
		m_coreRule.birthSize = new RangeF();
		m_coreRule.deadSize = new RangeF();
		m_coreRule.birthRadius = new RangeF( 0, 0 );
		m_coreRule.speed = new RangeF( 0, 0 );
		m_coreRule.rotSpeed = new RangeF( 0, 0 );
		m_coreRule.lifeSpanSec = 0.2f;
		m_coreRule.color = null;
		m_coreRule.UV = null;
		m_coreRule.notFadeFlg = false;
		m_core = new EffectSmokeTracerBuilder();
		m_core.Construct( effectRenderer_Additive, new EffectSmokeTracerBuilder.InitParam( 2 ) );
		m_core.SetRule( m_coreRule );
		m_firstEmissionColor = new ColorSet[1];
		m_firstEmissionColor[0] = new ColorSet();
		return true;
	}
	/// <summary>
	/// Needs a successful Construct, because the children are dereferenced without null checks.
	/// </summary>
	public void Dest()
	{
		m_wind.Dest();
		m_concentrateRipple.Dest();
		m_emissionRipple.Dest();
		m_core.Dest();
	}
	public void SetRule( EffectWeapon_Charge_Builder.Rule rule )
	{
		m_rule = rule;
	}
	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}
    /// <summary>
    /// Zeroes the charge so that the next Request starts from an empty charge, then stops all four
    /// children.
    /// </summary>
    override public bool Kill()
	{
		if( IsAlive() == false ) return false;
		m_chargeRate = 0.0f;
		m_wind.Kill();
		m_concentrateRipple.Kill();
		m_emissionRipple.Kill();
		m_core.Kill();
		base.Kill();
		return true;
	}
    /// <summary>
    /// Unlike a one-shot effect, this may be called repeatedly while alive. Each call re-emits the
    /// children for the current phase and resizes the core to the current charge.
    /// </summary>
    override public bool Request()
	{
		// Only the first Request of a charge rebuilds the rules. This undoes the edits Update
		// makes at full charge: outward radii, wind birthRate 1, and the Rule's emission colors
		// and lifetime.
		if( IsAlive() == false )
		{
			// While charging, the ripple contracts from twice size down to zero over
			// concentrateSpanSec.
			m_concentrateRippleRule.birthRadius.min = m_rule.size*2.0f;
			m_concentrateRippleRule.birthRadius.max = m_rule.size*2.0f;
			m_concentrateRippleRule.deadRadius.min = m_rule.size*0f;
			m_concentrateRippleRule.deadRadius.max = m_rule.size*0f;
			m_concentrateRippleRule.lifeSpanSec.min = m_rule.concentrateSpanSec;
			m_concentrateRippleRule.lifeSpanSec.max = m_rule.concentrateSpanSec;
			m_concentrateRippleRule.uv = m_rule.concentrateRippleUVRect;
			m_concentrateRippleRule.color = m_rule.concentrateRippleColor;
			// The first emission ripple goes from 0.75 to 3.5 times size over 0.3 s, using the
			// white set held in m_firstEmissionColor.
			m_emissionRippleRule.birthRadius.min = m_rule.size*0.75f;
			m_emissionRippleRule.birthRadius.max = m_rule.size*0.75f;
			m_emissionRippleRule.deadRadius.min = m_rule.size*3.5f;
			m_emissionRippleRule.deadRadius.max = m_rule.size*3.5f;
			m_emissionRippleRule.lifeSpanSec.min = 0.3f;
			m_emissionRippleRule.lifeSpanSec.max = 0.3f;
			m_emissionRippleRule.uv = m_rule.emissionRippleUVRect;
			m_emissionRippleRule.color = m_firstEmissionColor;
			m_firstEmissionColor[0].birth = Color.white;
			m_firstEmissionColor[0].dead = Color.white;
			// Wind starts at 3.5 times size and closes in on the center with a constant width of
			// 0.225 times size. birthRate returns to 0.1 from the 1 that Update may have left.
			m_windRule.birthRate = 0.1f;
			m_windRule.birthWidth.min = m_rule.size*0.225f;
			m_windRule.birthWidth.max = m_rule.size*0.225f;
			m_windRule.deadWidth.min = m_rule.size*0.225f;
			m_windRule.deadWidth.max = m_rule.size*0.225f;
			m_windRule.birthRadius.min = m_rule.size*3.5f;
			m_windRule.birthRadius.max = m_rule.size*3.5f;
			m_windRule.deadRadius.min = m_rule.size*0;
			m_windRule.deadRadius.max = m_rule.size*0;
			m_windRule.windUVRect = m_rule.windUVRect;
			m_windRule.windColor = m_rule.windColor;
			m_coreRule.birthSize.min = 0.0f;
			m_coreRule.birthSize.max = 0.0f;
			m_coreRule.deadSize.min = 0.0f;
			m_coreRule.deadSize.max = 0.0f;
			m_coreRule.color = m_rule.coreColor;
			m_coreRule.UV = m_rule.coreUVRect;
			m_chargeRate = 0.0f;
		}
		// Below full charge, the contracting ripple and inward wind are requested again. At full
		// charge, only the emission ripple is requested.
		if( m_chargeRate < 1.0f )
		{
			m_concentrateRipple.SetPos( m_pos );
			m_concentrateRipple.Request();
			m_wind.SetCenterPos( m_pos );
			m_wind.Request();
		} else
		{
			m_emissionRipple.SetPos( m_pos );
			m_emissionRipple.Request();
		}
		// The core scales with the charge. For size 2 and chargeRate 0.5, the birth size is 0.4 to
		// 0.6 and the dead size is 0.8 to 1.2. At chargeRate 0 both are zero, so the first
		// Request's core has no size.
		m_coreRule.birthSize.min = m_rule.size*0.5f*m_chargeRate*0.8f;
		m_coreRule.birthSize.max = m_rule.size*0.5f*m_chargeRate*1.2f;
		m_coreRule.deadSize.min = m_rule.size*m_chargeRate*0.8f;
		m_coreRule.deadSize.max = m_rule.size*m_chargeRate*1.2f;
		m_core.SetPos( m_pos );
		m_core.Request();
		m_isAlive = true;
		return true;
	}
	/// <summary>
	/// Call this once per tick. The charge advances whether or not Request is called, and the
	/// effect kills itself once none of the four children is alive.
	/// </summary>
	public void Update()
	{
		if( IsAlive() == false ) return;
		int aliveCount = 0;
		float preRate = m_chargeRate;
		m_chargeRate = m_chargeRate+EffectHelper.GetRateDelta( m_rule.maxChargeSpanSec );
		if( m_chargeRate >= 1.0f )
		{
			m_chargeRate = 1.0f;
			// This is true only on the tick the charge crosses 1, because preRate stays at 1
			// afterwards, so the switch below runs once per charge.
			if( preRate < 1.0f && m_chargeRate >= 1.0f )
			{
				// The ripple is killed and reissued in reverse, growing from zero to 3.5 times
				// size in 0.2 s.
				m_concentrateRippleRule.birthRadius.min = m_rule.size*0.0f;
				m_concentrateRippleRule.birthRadius.max = m_rule.size*0.0f;
				m_concentrateRippleRule.deadRadius.min = m_rule.size*3.5f;
				m_concentrateRippleRule.deadRadius.max = m_rule.size*3.5f;
				m_concentrateRippleRule.lifeSpanSec.min = 0.2f;
				m_concentrateRippleRule.lifeSpanSec.max = 0.2f;
				m_concentrateRipple.Kill();
				m_concentrateRipple.SetPos( m_pos );
				m_concentrateRipple.Request();
				// This request is issued before the emission rule is edited below, while the rule
				// still holds the values Request set up (0.75 to 3.5 times size, 0.3 s, white).
				// The edits are what later emission Requests find.
				m_emissionRipple.SetPos( m_pos );
				m_emissionRipple.Request();
				m_emissionRippleRule.birthRadius.min = m_rule.size*0.75f;
				m_emissionRippleRule.birthRadius.max = m_rule.size*0.75f;
				m_emissionRippleRule.deadRadius.min = m_rule.size*1.5f;
				m_emissionRippleRule.deadRadius.max = m_rule.size*1.5f;
				m_emissionRippleRule.lifeSpanSec.min = m_rule.emissionSpanSec;
				m_emissionRippleRule.lifeSpanSec.max = m_rule.emissionSpanSec;
				m_emissionRippleRule.color = m_rule.emissionRippleColor;
				// The wind is re-aimed to move from the center out to 3 times size at birthRate 1.
				// The old strands are killed, and six Requests are issued in a row.
				m_windRule.birthRate = 1.0f;
				m_windRule.birthRadius.min = m_rule.size*0;
				m_windRule.birthRadius.max = m_rule.size*0;
				m_windRule.deadRadius.min = m_rule.size*3.0f;
				m_windRule.deadRadius.max = m_rule.size*3.0f;
				m_wind.Kill();
				m_wind.SetCenterPos( m_pos );
				for( int loopCount = 0; loopCount < 6; loopCount++ )
				{
					m_wind.Request();
				}
			}
		}
		m_wind.Update();
		aliveCount += (m_wind.IsAlive()? 1: 0);
		m_concentrateRipple.Update();
		aliveCount += (m_concentrateRipple.IsAlive()? 1: 0);
		m_emissionRipple.Update();
		aliveCount += (m_emissionRipple.IsAlive()? 1: 0);
		m_core.Update();
		aliveCount += (m_core.IsAlive()? 1: 0);
		if( aliveCount == 0 )
		{
			Kill();
		}
	}
}
