/*
 * Drives an EffectWhirlwindBuilder to emit a burst of whirlwinds whose radius shrinks or grows
 * over their life. Construct creates the whirlwind builder with m_windCount slots and a private
 * whirlwind rule whose ranges start at zero. Each Request rewrites that rule from m_rule, derives
 * top and bottom radii and heights from the birth and dead radius ranges, and asks for several
 * whirlwinds, each with its own rotation. SetRule must come before Request, and Construct before
 * SetCenterPos, which forwards straight to the whirlwind builder. Update advances the whirlwind
 * builder and calls Kill once it is no longer alive.
 */
using UnityEngine;
using System;

public class EffectConcentrateWindBuilder : EffectBuilderBase
{
	// ウインドビルダー
	protected EffectWhirlwindBuilder m_wind;
	
	// ウインドルール
	protected EffectWhirlwindBuilder.Rule m_windRule;
	
	// ウインドの数
	protected int m_windCount;
	
	// ルール
	protected Rule m_rule;
	
	// 発生回転
	protected Vector3 m_birthRot;
	
	//=========================================================================
	// クラス
	//=========================================================================
	[Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_windCount;			// ウインドの数
		
		public int m_windVertexCount;	// ウインドの頂点数
		
		public InitParam( int windCount )
		{
			m_windCount = windCount;
			
			m_windVertexCount = 0;
		}
		
		public InitParam( int windCount, int windVertexCount )
		{
			m_windCount = windCount;
			
			m_windVertexCount = windVertexCount;
		}
	}
	
	[Serializable]
	public class Rule
	{
		/// <summary>
		/// Used twice in Request: divided by m_windCount for the per-whirlwind rate, and multiplied
		/// by it for the number of requests.
		/// </summary>
		public float birthRate;
		
		/// <summary>
		/// Copied into the whirlwind rule's windLengthRate.
		/// </summary>
		public float lengthRate;
		
		/// <summary>
		/// When true, rotations come from birthAngle around the direction set by SetBirthRot; when
		/// false, every axis gets a random degree.
		/// </summary>
		public bool isBirthAngleSet;
		
		public RangeF birthAngle;
		
		public RangeF birthWidth;
		
		public RangeF deadWidth;
		
		/// <summary>
		/// birthRadius and deadRadius choose the branch in Request: a dead range lying wholly below
		/// the birth range shrinks the whirlwind and reverses its rotation speeds.
		/// </summary>
		public RangeF birthRadius;
		
		public RangeF deadRadius;
		
		public RangeF birthRotateSpeed;
		
		public RangeF deadRotateSpeed;
		
		public RangeF lifeSpanSec;
		
		public UVRect[] windUVRect = null;
 		
		public ColorSet[] windColor = null;
	}
	//=========================================================================
	// メソッド
	//=========================================================================
	public EffectConcentrateWindBuilder()
	{
	}
	
	public bool Construct( EffectMeshRenderer effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ){
			return false;
		}
		
		EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[1];
		effectRenderers[0] = effectRenderer;
		
		return Construct( effectRenderers, initParam );
	}
	
	/// <summary>
	/// initParam is dereferenced without a check. Every range is created here so Request can
	/// overwrite its min and max in place; fadeInFlg and replaceYZFlg are fixed here for all
	/// whirlwinds.
	/// </summary>
	public bool Construct( EffectMeshRenderer[] effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null  ){
			return false;
		}
		
		InitParam param = initParam;
		
		// ウインドビルドルール初期化
		m_windRule = new EffectWhirlwindBuilder.Rule();
		
		m_windRule.birthTopRadiusRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.deadTopRadiusRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.birthBottomRadiusRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.deadBottomRadiusRange	= new RangeF( 0.0f, 0.0f );
		
		m_windRule.birthTopHeightRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.deadTopHeightRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.birthBottomHeightRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.deadBottomHeightRange = new RangeF( 0.0f, 0.0f );
		
		m_windRule.birthRotateSpeed = new RangeF( 0.0f, 0.0f );
		
		m_windRule.deadRotateSpeed = new RangeF( 0.0f, 0.0f );
		
		m_windRule.fadeInFlg = true;
		
		m_windRule.isBirthAngleRange = false;
		
		m_windRule.birthAngleRange = null;
		
		m_windRule.replaceYZFlg = true;
		
		// ウインドビルダー作成
		m_wind = new EffectWhirlwindBuilder();
		
		// The whirlwind builder holds the slots; this class keeps only the count for its
		// birth-rate arithmetic.
		m_wind.Construct( effectRenderer, new EffectWhirlwindBuilder.InitParam( param.m_windCount, param.m_windVertexCount ) );
		
		m_wind.SetRule( m_windRule );
		
		
		m_windCount = param.m_windCount;
		
		return true;
	}
	
	public void Dest()
	{
		m_wind.Dest();
	}
	
	public void SetRule( Rule rule )
	{
		m_rule = rule;
	}
	
	public void SetCenterPos( Vector3 pos )
	{
		m_wind.SetCenterPos( pos );
	}
	
	public void SetBirthRot( Vector3 rot )
	{
		m_birthRot = rot;
	}
	
	/// <summary>
	/// Kills the whirlwind builder before clearing this builder's own alive state.
	/// </summary>
	public override bool Kill()
	{
		if( IsAlive() == false ){
			return false;
		}
		
		m_wind.Kill();
		
		base.Kill();
		
		return true;
	}
	
	/// <summary>
	/// Each call rebuilds m_windRule from the current m_rule, so a SetRule takes effect on the next
	/// Request.
	/// </summary>
	public override bool Request()
	{
		// ウインドに引き継ぎ
		m_windRule.birthRate = m_rule.birthRate / m_windCount;
		
		m_windRule.birthWidthRange = m_rule.birthWidth;
		
		m_windRule.windLengthRate = m_rule.lengthRate;
		
		m_windRule.deadWidthRange = m_rule.deadWidth;
		
		// 半径逆にしているので・・・
		if( m_rule.deadRadius.max < m_rule.birthRadius.min ){
			
			m_windRule.birthTopRadiusRange.min = m_rule.birthRadius.min;
			
			m_windRule.birthTopRadiusRange.max = m_rule.birthRadius.max;
			
			m_windRule.deadTopRadiusRange.min = m_rule.deadRadius.min;
			
			m_windRule.deadTopRadiusRange.max = m_rule.deadRadius.max;
			
			m_windRule.birthTopHeightRange.min = m_rule.birthRadius.min;
			
			m_windRule.birthTopHeightRange.max = m_rule.birthRadius.max;
			
			m_windRule.deadTopHeightRange.min = m_rule.deadRadius.min;
			
			m_windRule.deadTopHeightRange.max = m_rule.deadRadius.max;
			
			m_windRule.birthBottomRadiusRange.min = m_rule.deadRadius.min + m_rule.birthRadius.min * 2.0f;
			
			m_windRule.birthBottomRadiusRange.max = m_rule.deadRadius.max + m_rule.birthRadius.max * 2.0f;
			
			m_windRule.deadBottomRadiusRange.min = m_rule.deadRadius.min + m_rule.birthRadius.min * 0.25f;
			
			m_windRule.deadBottomRadiusRange.max = m_rule.deadRadius.max + m_rule.birthRadius.max * 0.25f;
			
			m_windRule.birthBottomHeightRange.min = m_rule.deadRadius.min + m_rule.birthRadius.min * 2.0f;
			
			m_windRule.birthBottomHeightRange.max = m_rule.deadRadius.max + m_rule.birthRadius.max * 2.0f;
			
			m_windRule.deadBottomHeightRange.min = m_rule.deadRadius.min + m_rule.birthRadius.min * 0.25f;
			
			m_windRule.deadBottomHeightRange.max = m_rule.deadRadius.max + m_rule.birthRadius.max * 0.25f;
			
			m_windRule.birthRotateSpeed.min = -m_rule.birthRotateSpeed.min;
			
			m_windRule.birthRotateSpeed.max = -m_rule.birthRotateSpeed.max;
			
			m_windRule.deadRotateSpeed.min = -m_rule.deadRotateSpeed.min;
			
			m_windRule.deadRotateSpeed.max = -m_rule.deadRotateSpeed.max;
		}
		else{
			
			// Growing or overlapping case, e.g. birth 1..1 and dead 5..5: top goes from 1 to 5,
			// bottom from 1 + 5*0.1 = 1.5 to 1 + 5*2 = 11, and the rotation speeds keep their
			// sign.
			m_windRule.birthTopRadiusRange.min = m_rule.birthRadius.min;
			
			m_windRule.birthTopRadiusRange.max = m_rule.birthRadius.max;
			
			m_windRule.deadTopRadiusRange.min = m_rule.deadRadius.min;
			
			m_windRule.deadTopRadiusRange.max = m_rule.deadRadius.max;
			
			m_windRule.birthTopHeightRange.min = m_rule.birthRadius.min;
			
			m_windRule.birthTopHeightRange.max = m_rule.birthRadius.max;
			
			m_windRule.deadTopHeightRange.min = m_rule.deadRadius.min;
			
			m_windRule.deadTopHeightRange.max = m_rule.deadRadius.max;
			
			m_windRule.birthBottomRadiusRange.min = m_rule.birthRadius.min + m_rule.deadRadius.min * 0.1f;
			
			m_windRule.birthBottomRadiusRange.max = m_rule.birthRadius.max + m_rule.deadRadius.max * 0.1f;
			
			m_windRule.deadBottomRadiusRange.min = m_rule.birthRadius.min + m_rule.deadRadius.min * 2f;
			
			m_windRule.deadBottomRadiusRange.max = m_rule.birthRadius.max + m_rule.deadRadius.max * 2f;
			
			m_windRule.birthBottomHeightRange.min = m_rule.birthRadius.min + m_rule.deadRadius.min * 0.1f;
			
			m_windRule.birthBottomHeightRange.max = m_rule.birthRadius.max + m_rule.deadRadius.max * 0.1f;
			
			m_windRule.deadBottomHeightRange.min = m_rule.birthRadius.min + m_rule.deadRadius.min * 2f;
			
			m_windRule.deadBottomHeightRange.max = m_rule.birthRadius.max + m_rule.deadRadius.max * 2f;
			
			m_windRule.birthRotateSpeed.min = m_rule.birthRotateSpeed.min;
			
			m_windRule.birthRotateSpeed.max = m_rule.birthRotateSpeed.max;
			
			m_windRule.deadRotateSpeed.min = m_rule.deadRotateSpeed.min;
			
			m_windRule.deadRotateSpeed.max = m_rule.deadRotateSpeed.max;
		}
		
		m_windRule.lifeSpanSec = m_rule.lifeSpanSec;
		
		// The uv and color arrays are passed as the same array references, not copies.
		m_windRule.uv = m_rule.windUVRect;
		
		m_windRule.color = m_rule.windColor;
		
		// Identity unless isBirthAngleSet; otherwise it applies a -90 degree turn about X and then
		// the Euler angles given to SetBirthRot.
		Quaternion birthRotation = Quaternion.identity;
		
		if( m_rule.isBirthAngleSet == true ){
			
			// 引数から回転相当を計算
			birthRotation = Quaternion.Euler( m_birthRot ) * Quaternion.Euler( -90f, 0f, 0f );
		}
		
		// Example: birthRate 0.5 with 6 winds gives 3 requests; 0.1 with 6 gives (int)0.6 = 0,
		// raised to 1; products above m_windCount are capped.
		int count = (int)( m_rule.birthRate * m_windCount );
		
		if( count <= 0 ){
			
			count = 1;
		}
		
		// With m_windCount 0, this cap lowers the 1 back to 0, so no whirlwind is requested.
		if( count > m_windCount ){

			count = m_windCount;
		}
		
		for( int i = 0 ; i < count ; i ++ ){

			Vector3 rot;
			
			// Random y and z tilts within birthAngle are applied in the frame of birthRotation and
			// converted back to Euler angles for SetRot.
			if( m_rule.isBirthAngleSet == true ){
				
				rot.x = 0f;
				
				rot.y = m_rule.birthAngle.GetRandom();
				rot.z = m_rule.birthAngle.GetRandom();
			
				rot = ( birthRotation * Quaternion.Euler( rot ) ).eulerAngles;
			}
			else{
				
				// Fully random orientation on all three axes.
				rot.x = Helper.GetDegreeRandom();
				rot.y = Helper.GetDegreeRandom();
				rot.z = Helper.GetDegreeRandom();
			}
			
			// SetRot must precede each Request so that every whirlwind gets its own rotation.
			m_wind.SetRot( rot );
			 
			m_wind.Request();
		}
		
		m_isAlive = true;
		
		return true;
	}
	
	public void Update()
	{
		if( IsAlive() == false ){
			return;
		}
		
		int activeCount = 0;
		
		// activeCount becomes 1 while the whirlwind builder reports alive and stays 0 otherwise;
		// at 0, Kill ends the effect.
		m_wind.Update();
		
		activeCount += m_wind.IsAlive() == true ? 1 : 0;

		if( activeCount == 0 ){
			
			Kill();
		}
	}
}
