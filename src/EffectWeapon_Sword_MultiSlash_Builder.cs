/*
 * Plays a sword hit as one spark emitter plus a fixed number of cross-slash sub-effects, all built
 * on the renderers passed to Construct. Construct creates the sub-builders with placeholder rules,
 * and SetRule and SetPos must be called before Request. When the effect is not alive, Request
 * copies the shared rule into the sub-rules. It then starts the spark and restarts each finished
 * slash with random size, tilt and lifetime, rotated to face the current camera. Update advances
 * every sub-effect and calls Kill once none is alive.
 */
using System;
using UnityEngine;


/*
 * **********************************
 * エフェクト
 * 剣　斬撃
 * **********************************
 */
public class EffectWeapon_Sword_MultiSlash_Builder : EffectBuilderBase
{
	/// <summary>
	/// Shared tuning: slash values are base sizes that Request randomizes per slash, and the
	/// hitmark arrays are handed to the spark rule as they are.
	/// </summary>
	[Serializable]
	public class Rule
	{
		public float			slashRadius;
		public float			slashWidth;

		public float			slashLifeSpanSec;
		public UVRect			slashUVRect;
		public Color			slashColor;

		// 火花
		public float			hitmarkSize;
		public float			hitmarkLifeSpanSec;
		public UVRect[]			hitmarkUVRect;
		public ColorSet[]		hitmarkColor;

		public Rule()
		{
		}
	}


	
	protected EffectSmokeTracerBuilder		m_hitmark;
	protected EffectSmokeTracerBuilder.Rule	m_hitmarkRule;
	

	/// <summary>
	/// Parallel with m_slashRule, both of length m_slashCount; Request edits these rule objects in
	/// place and never calls SetRule again.
	/// </summary>
	protected EffectSlashCrossBuilder[]		m_slash;
	protected EffectSlashCrossBuilder.Rule[]m_slashRule;


	protected Rule							m_rule;
	protected Vector3						m_pos;


	protected int							m_slashCount;


	public EffectWeapon_Sword_MultiSlash_Builder()
	:	base()
	{
	}


	/// <summary>
	/// Single-renderer overload; a null renderer returns false and builds nothing.
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer, int slashCount, int slashVertexCount )
	{
		if( effectRenderer==null )
		{
			return( false );
		}
		return( Construct( new EffectMeshRenderer[]{ effectRenderer }, slashCount, slashVertexCount ) );
	}
	/// <summary>
	/// 構築
	/// </summary>
	/// <returns>成功：真</returns>
	/// <param name="slashCount">斬撃数</param>
	public bool Construct( EffectMeshRenderer[] effectRenderer, int slashCount, int slashVertexCount )
	{
		// Returning false here creates no sub-builders, so the other methods may only run after a
		// successful Construct.
		if( effectRenderer==null )
		{
			return( false );
		}
		// --------------------------------------------------
		// 火花
		m_hitmarkRule					= new EffectSmokeTracerBuilder.Rule();
		// Placeholder sizes; Request fills birthRadius and both sizes from hitmarkSize, while
		// speed stays zero.
		m_hitmarkRule.birthSize			= new RangeF();
		m_hitmarkRule.deadSize			= new RangeF();
		m_hitmarkRule.birthRadius		= new RangeF( 0.0f, 0.0f );
		m_hitmarkRule.speed				= new RangeF( 0.0f, 0.0f );
		m_hitmarkRule.notFadeFlg		= true;

		m_hitmark						= new EffectSmokeTracerBuilder();
		m_hitmark.Construct( effectRenderer, new EffectSmokeTracerBuilder.InitParam( 1 ) );
		m_hitmark.SetRule( m_hitmarkRule );


		// --------------------------------------------------
		// 斬撃
		m_slashCount				= slashCount;

		m_slashRule					= new EffectSlashCrossBuilder.Rule[ slashCount ];
		m_slash						= new EffectSlashCrossBuilder[ slashCount ];
		for( int i=0; i<m_slashCount; ++i )
		{
			m_slashRule[i]					= new EffectSlashCrossBuilder.Rule();
			m_slashRule[i].radiusIn			= 0.0f;
			m_slashRule[i].radiusOut		= 0.0f;
			m_slashRule[i].heightIn			= 0.0f;
			m_slashRule[i].heightOut		= 0.0f;
			m_slashRule[i].heightOffsetBottom= 0.0f;
			m_slashRule[i].heightOffsetTop	= 0.0f;
			m_slashRule[i].widthOffsetBottom= 0.0f;
			m_slashRule[i].widthOffsetTop	= 0.0f;
			m_slashRule[i].width			= 0.0f;
			// Each slash sweeps from -30 to 210, an arc of 240.
			m_slashRule[i].birthAngle		= -30.0f;
			m_slashRule[i].deadAngle		= 180.0f + 30.0f;
			m_slashRule[i].color			= Color.white;
			m_slashRule[i].UV				= null;
			m_slashRule[i].crossColor		= Color.white;
			m_slashRule[i].type				= EffectSlashCrossBuilder.CROSS_TYPE.X;
			m_slashRule[i].uvLoopDirR		= false;
			// Zero until Request picks a random lifetime.
			m_slashRule[i].lifeSpanSec		= 0.0f;

			m_slash[i]						= new EffectSlashCrossBuilder();
			m_slash[i].Construct( effectRenderer, new EffectSlashCrossBuilder.InitParam( 1, slashVertexCount ) );
			m_slash[i].SetRule( m_slashRule[i] );
		}

		
		
		return( true );
	}
	
	
	/// <summary>
	/// 解体
	/// </summary>
	public void Dest()
	{
		m_hitmark.Dest();

		for( int i=0; i<m_slashCount; ++i )
		{
			m_slash[i].Dest();
		}
	}
	
	
	/// <summary>
	/// 規則の設定
	/// </summary>
	/// <param name="rule">規則</param>
	public void SetRule( Rule rule )
	{
		m_rule	= rule;
	}
	

	/// <summary>
	/// 座標の設定
	/// </summary>
	/// <param name="pos">座標</param>
	public void SetPos( Vector3 pos )
	{
		m_pos	= pos;

		// Request also reads m_pos to point every slash toward the camera.
		m_hitmark.SetPos( pos );

		for( int i=0; i<m_slashCount; ++i )
		{
			m_slash[i].SetPos( pos );
		}
	}


	/// <summary>
	/// 中断
	/// </summary>
	/// <returns>中断したならば真</returns>
	public override bool Kill()
	{
		// An effect that is already dead returns false and its children are left as they are.
		if( !IsAlive() )
		{
			return( false );
		}
		
		m_hitmark.Kill();

		for( int i=0; i<m_slashCount; ++i )
		{
			m_slash[i].Kill();
		}

		base.Kill();

		return( true );
	}
	
	
	/// <summary>
	/// 要求
	/// </summary>
	/// <returns>要求できたならば真</returns>
	public override bool Request()
	{
		// Rule values are copied only when the effect is not alive, so a Request on a running
		// effect keeps the earlier colors and sizes.
		if( !IsAlive() )
		{
			Camera cam = EffectHelper.GetNowCamera();
			if( cam==null )
			{
				return( false );
			}
			float len = ( m_pos-cam.transform.position ).magnitude;
			Vector3 flecQ = ( Quaternion.LookRotation( cam.transform.position-m_pos ) ).eulerAngles;
			
			// 火花
			m_hitmarkRule.birthRadius.min	= ( m_rule.hitmarkSize*0.0f );
			// With hitmarkSize 10 the spawn radius is 0 to 2, the birth size 4 to 6 and the final
			// size 8 to 12, so each spark roughly doubles in size.
			m_hitmarkRule.birthRadius.max	= ( m_rule.hitmarkSize*0.2f );
			m_hitmarkRule.birthSize.min		= ( m_rule.hitmarkSize*0.5f*0.8f );
			m_hitmarkRule.birthSize.max		= ( m_rule.hitmarkSize*0.5f*1.2f );
			m_hitmarkRule.deadSize.min		= ( m_rule.hitmarkSize*1.0f*0.8f );
			m_hitmarkRule.deadSize.max		= ( m_rule.hitmarkSize*1.0f*1.2f );
			m_hitmarkRule.lifeSpanSec		= m_rule.hitmarkLifeSpanSec;
			// The color and UV arrays are assigned as references, not copied.
			m_hitmarkRule.color				= m_rule.hitmarkColor;
			m_hitmarkRule.UV				= m_rule.hitmarkUVRect;


			// スラッシュ
			for( int i=0; i<m_slashCount; ++i )
			{
				m_slashRule[i].color		= m_rule.slashColor;
				m_slashRule[i].UV			= m_rule.slashUVRect;
				// Halfway between white and the slash color, so pure red (1,0,0,1) gives
				// (1,0.5,0.5,1).
				m_slashRule[i].crossColor	= ( Color.white+m_rule.slashColor )*0.5f;
			}
		}
		
		// 火花
		{
			m_hitmark.Request();
		}

		
		// スラッシュ
		{
			for( int i=0; i<m_slashCount; ++i )
			{
				// Only finished slashes are restarted, so a repeated Request replaces ended
				// slashes and leaves live ones untouched.
				if( !m_slash[i].IsAlive() )
				{
					Camera cam = EffectHelper.GetNowCamera();
					if( cam==null )
					{
						return( false );
					}
					Quaternion flecQ = Quaternion.LookRotation( cam.transform.position-m_pos );
					
					// One factor scales both radii and the width so each slash keeps its
					// proportions; slashRadius 2 with rnd 1.05 gives an inner radius of 1.05 and
					// an outer radius of 2.1.
					float rnd						= Helper.GetFRandom( 0.9f, 1.1f );
					m_slashRule[i].radiusIn			= ( m_rule.slashRadius*0.5f )*rnd;
					m_slashRule[i].radiusOut		= ( m_rule.slashRadius )*rnd;
					m_slashRule[i].heightIn			= Helper.GetFRandom( -0.5f, +0.5f )*( m_rule.slashWidth );
					m_slashRule[i].heightOut		= Helper.GetFRandom( -0.5f, +0.5f )*( m_rule.slashWidth );
					m_slashRule[i].heightOffsetBottom= Helper.GetFRandom( -0.5f, +0.5f )*( m_rule.slashRadius );
					m_slashRule[i].heightOffsetTop	= Helper.GetFRandom( -0.5f, +0.5f )*( m_rule.slashRadius );
					m_slashRule[i].widthOffsetBottom= 0.0f;
					m_slashRule[i].widthOffsetTop	= Helper.GetFRandom( 0.0f, +0.75f )*( m_rule.slashRadius );
					m_slashRule[i].width			= ( m_rule.slashWidth )*rnd;
					// Lifetimes of 1 to 1.25 times the base make the slashes end at staggered
					// times.
					m_slashRule[i].lifeSpanSec		= Helper.GetFRandom( 1.0f, 1.25f )*m_rule.slashLifeSpanSec;
					
					// Combines the camera-facing turn, a random roll and a fixed (0,90,90) turn,
					// then passes the result as Euler angles to SetRot.
					Quaternion q					= flecQ*Quaternion.Euler( 0.0f, 0.0f, Helper.GetDegreeRandom() )*Quaternion.Euler( 0.0f, 90.0f, 90.0f );
					Vector3 xq						= q.eulerAngles;
					
					m_slash[i].SetRot( xq );
					m_slash[i].Request();
				}
			}
		}
		

		m_isAlive		= true;
		
		return( true );
	}
	
	
	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		if( !IsAlive() )
		{
			return;
		}

		// Counts the sub-effects that are still alive after this frame's update.
		int isAliveCount	= 0;

		// 中心
		{
			m_hitmark.Update();
			isAliveCount		+= ( m_hitmark.IsAlive() )	?	1	:	0;
		}

		for( int i=0; i<m_slashCount; ++i )
		{
			m_slash[i].Update();
			isAliveCount		+= ( m_slash[i].IsAlive() )	?	1	:	0;
		}

		// Once every part has finished, Kill ends the effect, and the next Request copies the rule
		// values again.
		if( isAliveCount==0 )
		{
			Kill();
		}
	}

}
