/*
 * Shows a rapid lance thrust as a hitmark puff at the hit point plus spark lines laid out from the
 * current camera's distance and direction to that point. A Request on a dead effect reads the
 * camera once and derives both child rules from it; later Requests while alive reuse that setup
 * and only re-emit. Update ticks both children and kills the pair once neither is alive.
 */
using UnityEngine;
public class EffectWeapon_Lance_RapidThrust_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class Rule
	{
		public float lineWidth;
		public float lineBirthRate;
		public float lineBirthAngle;
		public float lineLifeSpanSec;
		public UVRect[] lineUVRect;
		public ColorSet[] lineColor;
		public float hitmarkSize;
		public float hitmarkLifeSpanSec;
		public UVRect[] hitmarkUVRect;
		public ColorSet[] hitmarkColor;
	}
	// ------ hitmark(今回のヒットポイントの目立たせるように見た目本質とは無関係に見せる)
	protected EffectSmokeTracerBuilder m_hitmark;
	protected EffectSmokeTracerBuilder.Rule m_hitmarkRule;
	// ------ line(プレイヤーから刺した場所に伸びるもの)
	protected EffectSparkLineBuilder m_line;
	protected EffectSparkLineBuilder.Rule m_lineRule;
	// ------ 全体
	protected EffectWeapon_Lance_RapidThrust_Builder.Rule m_rule;
	protected Vector3 m_pos;
	/// <summary>
	/// Wraps the single renderer in an array and calls the array overload; a null renderer returns
	/// false.
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer, int lineCount )
	{
		if( effectRenderer == null ) return false;
		EffectMeshRenderer[] tmp = { effectRenderer };
		return Construct( tmp, lineCount );
	}
	/// <summary>
	/// Only the renderer array is null-checked. lineCount sizes the line builder, while the hitmark
	/// gets a fixed InitParam of 1.
	/// </summary>
	public bool Construct( EffectMeshRenderer[] effectRenderer, int lineCount )
	{
		if( effectRenderer == null ) return false;
		m_hitmarkRule = new EffectSmokeTracerBuilder.Rule();
		m_hitmarkRule.birthSize = new RangeF();
		m_hitmarkRule.deadSize = new RangeF();
		m_hitmarkRule.birthRadius = new RangeF( 0, 0 );
		m_hitmarkRule.speed = new RangeF( 0, 0 );
		m_hitmarkRule.notFadeFlg = true;
		m_hitmark = new EffectSmokeTracerBuilder();
		m_hitmark.Construct( effectRenderer, new EffectSmokeTracerBuilder.InitParam( 1 ) );
		m_hitmark.SetRule( m_hitmarkRule );
		m_lineRule = new EffectSparkLineBuilder.Rule();
		m_lineRule.birthRate = 1.0f;
		m_lineRule.birthRadiusRange = new RangeF();
		m_lineRule.birthRotRange = new RangeF( 30.0f, 30.0f );
		m_lineRule.width = new RangeF();
		m_lineRule.velocity = new RangeF();
		m_lineRule.velocityDif = new RangeF( 0, 0 );
		m_lineRule.gravity = new RangeF( 0, 0 );
		m_lineRule.accelerationRate = 0.0f;
		m_lineRule.lifeSpanSec = new RangeF();
		m_line = new EffectSparkLineBuilder();
		m_line.Construct( effectRenderer, new EffectSparkLineBuilder.InitParam( lineCount ) );
		m_line.SetRule( m_lineRule );
		return true;
	}
	public void Dest()
	{
		m_hitmark.Dest();
		m_line.Dest();
	}
	public void SetRule( EffectWeapon_Lance_RapidThrust_Builder.Rule rule )
	{
		m_rule = rule;
	}
	/// <summary>
	/// Unlike the other weapon builders, this forwards the position to both children immediately
	/// instead of waiting for Request.
	/// </summary>
	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
		m_hitmark.SetPos( pos );
		m_line.SetPos( pos );
	}
    override public bool Kill()
	{
		if( IsAlive() == false ) return false;
		m_hitmark.Kill();
		m_line.Kill();
		base.Kill();
		return true;
	}
    /// <summary>
    /// When the effect is not alive and EffectHelper.GetNowCamera returns null, this returns false
    /// and emits nothing.
    /// </summary>
    override public bool Request()
	{
		if( IsAlive() == false )
		{
			Camera nowCamera = EffectHelper.GetNowCamera();
			if( nowCamera == null ) return false;
			// Distance and camera-facing rotation are measured only here, so camera movement while
			// the effect is alive is not picked up.
			float target2CameraDistance = (m_pos-nowCamera.transform.position).magnitude;
			Vector3 rot = 	Quaternion.LookRotation( nowCamera.transform.position-m_pos ).eulerAngles;
			// Hitmark puffs appear within 0.2 times hitmarkSize of the point and grow from half to
			// full size with a 0.8 to 1.2 spread.
			m_hitmarkRule.birthRadius.min = m_rule.hitmarkSize*0f;
			m_hitmarkRule.birthRadius.max = m_rule.hitmarkSize*0.2f;
			m_hitmarkRule.birthSize.min = m_rule.hitmarkSize*0.5f*0.8f;
			m_hitmarkRule.birthSize.max = m_rule.hitmarkSize*0.5f*1.2f;
			m_hitmarkRule.deadSize.min = m_rule.hitmarkSize*1.0f*0.8f;
			m_hitmarkRule.deadSize.max = m_rule.hitmarkSize*1.0f*1.2f;
			m_hitmarkRule.lifeSpanSec = m_rule.hitmarkLifeSpanSec;
			m_hitmarkRule.color = m_rule.hitmarkColor;
			m_hitmarkRule.UV = m_rule.hitmarkUVRect;
			m_lineRule.birthRate = m_rule.lineBirthRate;
			// Lines start at the camera distance, and their speed equals that distance divided by
			// their lifetime, so they cover it in one life. For distance 10 and lineLifeSpanSec
			// 0.2, the velocity is -50. A zero lineLifeSpanSec gives an infinite float velocity.
			m_lineRule.birthRadiusRange.min = target2CameraDistance;
			m_lineRule.birthRadiusRange.max = target2CameraDistance;
			// Both bounds are half of lineBirthAngle, so a lineBirthAngle of 60 gives a fixed 30.
			m_lineRule.birthRotRange.min = m_rule.lineBirthAngle*0.5f;
			m_lineRule.birthRotRange.max = m_rule.lineBirthAngle*0.5f;
			m_lineRule.width.min = m_rule.lineWidth;
			m_lineRule.width.max = m_rule.lineWidth;
			m_lineRule.velocity.min = -target2CameraDistance/m_rule.lineLifeSpanSec;
			m_lineRule.velocity.max = m_lineRule.velocity.min;
			m_lineRule.lifeSpanSec.min = m_rule.lineLifeSpanSec;
			m_lineRule.lifeSpanSec.max = m_rule.lineLifeSpanSec;
			m_lineRule.uv = m_rule.lineUVRect;
			m_lineRule.color = m_rule.lineColor;
			m_line.SetRot( rot );
		}
		m_hitmark.Request();
		m_line.Request();
		m_isAlive = true;
		return true;
	}
	/// <summary>
	/// Call this once per tick. Both children are updated and counted, and when neither is alive
	/// the effect kills itself so that the next Request rereads the camera.
	/// </summary>
	public void Update()
	{
		if( IsAlive() == false ) return;
		int aliveCount = 0;
		m_hitmark.Update();
		aliveCount += (m_hitmark.IsAlive()? 1: 0);
		m_line.Update();
		aliveCount += (m_line.IsAlive()? 1: 0);
		if( aliveCount == 0 )
		{
			Kill();
		}
	}
}
