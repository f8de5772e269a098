using System;
using UnityEngine;

/// <summary>
/// One burst of smoke puffs. Request places every puff at once on a sphere of baseRadius around
/// the position; each grows from birthSmokeSize to deadSmokeSize, sinks by gravity and fades over
/// its life. Only one burst at a time: Request fails while the previous one is alive.
/// </summary>
public class EffectBaseBurstBuilder : EffectBuilderBase
{
	[Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_smokeCount;

		public InitParam( int smokeCount )
		{
			m_smokeCount = smokeCount;
		}
	}

	[Serializable]
	public class Rule
	{
		public RangeF baseRadius;		// 中心からの距離
		public RangeF birthSmokeSize;	// 誕生時の大きさ
		public RangeF deadSmokeSize;	// 消滅時の大きさ
		public RangeF gravity;			// 重力
		public RangeF lifeSpanSec;		// 寿命
		public ColorSet[] color;
		public UVRect[] UV;
	}

	public struct Param
	{
		public Vector3 pos;
		public float velocityY;
		public float gravity;
		public float birthSize;
		public float deadSize;
		public float lifeSpanRate;
		public float lifeSpanSec;
		public ColorSet color;
	}

	protected int m_smokeCount;
	protected PrimBillboardBuilder m_billboard;
	protected Param[] m_param;
	protected Rule m_rule;
	protected Vector3 m_pos;

	public bool Construct( EffectMeshRenderer effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ) return false;
		return Construct( new EffectMeshRenderer[]{ effectRenderer }, initParam );
	}

	public bool Construct( EffectMeshRenderer[] effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ) return false;
		m_smokeCount = initParam.m_smokeCount;
		m_param = new Param[m_smokeCount];
		m_billboard = new PrimBillboardBuilder();
		m_billboard.Construct( effectRenderer, m_smokeCount );
		return true;
	}

	public void Dest()
	{
		m_billboard.Dest();
	}

	public void SetRule( Rule rule )
	{
		m_rule = rule;
	}

	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}

	public override bool Kill()
	{
		if( IsAlive() == false ) return false;
		for( int i = 0; i < m_smokeCount; i++ )
		{
			m_param[i].lifeSpanRate = 0.0f;
		}
		m_billboard.Minimize();
		m_billboard.enabled = false;
		base.Kill();
		return true;
	}

	public override bool Request()
	{
		if( IsAlive() == true ) return false;

		for( int i = 0; i < m_smokeCount; i++ )
		{
			// Directions are spread over the whole sphere; color and UV must be non-empty.
			Vector3 direction = Quaternion.Euler( Helper.GetFRandom( -90.0f, 90.0f ), Helper.GetFRandom( 0.0f, 360.0f ), 0.0f ) * Vector3.forward;
			m_param[i].pos = m_pos + direction * m_rule.baseRadius.GetRandom();
			m_param[i].velocityY = 0.0f;
			m_param[i].gravity = m_rule.gravity.GetRandom();
			m_param[i].birthSize = m_rule.birthSmokeSize.GetRandom();
			m_param[i].deadSize = m_rule.deadSmokeSize.GetRandom();
			m_param[i].lifeSpanRate = 1.0f;
			m_param[i].lifeSpanSec = m_rule.lifeSpanSec.GetRandom();
			m_param[i].color = m_rule.color[Helper.GetIRandom() % m_rule.color.Length];

			m_billboard.SetUV( i, m_rule.UV[Helper.GetIRandom() % m_rule.UV.Length] );
			m_billboard.SetRot( i, Helper.GetFRandom( 0.0f, 360.0f ) );
		}

		m_billboard.enabled = true;
		m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if( IsAlive() == false ) return;

		int aliveCount = 0;
		float rateDelta = EffectHelper.GetRateDelta( 1.0f );
		for( int i = 0; i < m_smokeCount; i++ )
		{
			if( m_param[i].lifeSpanRate <= 0.0f ) continue;

			m_param[i].lifeSpanRate -= EffectHelper.GetRateDelta( m_param[i].lifeSpanSec );
			if( m_param[i].lifeSpanRate <= 0.0f )
			{
				// A dead puff stays in the mesh, parked at the origin and clear.
				m_billboard.SetPos( i, Vector3.zero );
				m_billboard.SetWidth( i, 0.0f );
				m_billboard.SetHeight( i, 0.0f );
				m_billboard.SetColor( i, Color.clear );
				continue;
			}

			float rate = m_param[i].lifeSpanRate;
			Color color = m_param[i].color.GetReverseLerp( rate );
			// Fades out over the last half of its life.
			color.a *= Mathf.Clamp( rate * 2.0f, 0.0f, 1.0f );
			float size = Mathf.Lerp( m_param[i].deadSize, m_param[i].birthSize, rate );

			m_billboard.SetPos( i, m_param[i].pos );
			m_billboard.SetWidth( i, size );
			m_billboard.SetHeight( i, size );
			m_billboard.SetColor( i, color );

			m_param[i].pos.y += m_param[i].velocityY * rateDelta;
			m_param[i].velocityY -= m_param[i].gravity * rateDelta;
			aliveCount++;
		}

		m_billboard.Update();

		// Ends itself once every puff has died.
		if( aliveCount == 0 )
		{
			Kill();
		}
	}
}
