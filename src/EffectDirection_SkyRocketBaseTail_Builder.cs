/*
 * Draws a rising trail from a start point to an end point and leaves smoke puffs and flash sparks
 * along the way. Request fills the smoke and flash rules from the user Rule and builds a
 * four-point curve between the two points, bent by a random amount. Update moves a rate from 1
 * toward 0 over lifeSpanSec and, while it stays positive, emits one smoke puff and one flash at
 * the curve point for that rate. The children keep playing after the rise ends, and the tail kills
 * itself once both have died. IsRising lets a caller detect the moment the rise ends.
 */
using UnityEngine;
using System;

public class EffectDirection_SkyRocketBaseTail_Builder : EffectBuilderBase
{
	/// <summary>
	/// ragLevel sets how far the outer control points may stray, as a fraction of the distance from
	/// start to end. smokeCycleSpanSec becomes the life of each smoke puff.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float			lifeSpanSec;
		public float			ragLevel;
		public float			flashWidth;
		public float			flashHeight;
		public float			smokeSize;
		public float			smokeCycleSpanSec;

		public UVRect[]			flashUVRect;
		public ColorSet[]		flashColor;
		public UVRect[]			smokeUVRect;
		public ColorSet[]		smokeColor;
	};



	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive, int flashPtclCount, int smokeCount )
	{
		// Wraps each renderer in a one-element array and defers to the array overload; if either
		// renderer is null, the call fails.
		if ( effectRenderer_Decal == null )
		{
			return false;
		}
		if ( effectRenderer_Additive == null )
		{
			return false;
		}

		EffectMeshRenderer[]	effectRendererList_Decal	= new EffectMeshRenderer[1];
		EffectMeshRenderer[]	effectRendererList_Additive	= new EffectMeshRenderer[1];
		effectRendererList_Decal[0] = effectRenderer_Decal;
		effectRendererList_Additive[0] = effectRenderer_Additive;
		return this.Construct( effectRendererList_Decal, effectRendererList_Additive, flashPtclCount, smokeCount );
	}

	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive, int flashPtclCount, int smokeCount )
	{
		if ( effectRenderer_Decal == null )
		{
			return false;
		}
		if ( effectRenderer_Additive == null )
		{
			return false;
		}



		////////////////////////////////////////////////////////

		// 煙ビルダー
		m_smokeRule					= new EffectSmokeTracerBuilder.Rule();
		// Smoke placeholders; Request fills all the ranges, the life, the colour and the UV.
		m_smokeRule.birthSize		= new RangeF();
		m_smokeRule.deadSize		= new RangeF();
		m_smokeRule.birthRadius		= new RangeF();
		m_smokeRule.speed			= new RangeF();
		m_smokeRule.rotSpeed		= new RangeF();
		m_smokeRule.lifeSpanSec		= 0;
		m_smokeRule.color			= null;
		m_smokeRule.UV				= null;
		m_smokeRule.notFadeFlg		= false;

		m_smoke = new EffectSmokeTracerBuilder();
		// Smoke draws through the decal renderers, and the flash draws through the additive ones.
		m_smoke.Construct( effectRenderer_Decal, new EffectSmokeTracerBuilder.InitParam( smokeCount ) );
		m_smoke.SetRule( m_smokeRule );



		// フラッシュビルダー
		m_flashRule					= new EffectEasyParticle_Base_Builder.Rule();
		// Flash particles use a birth rate of 1/flashPtclCount, zero rotation speed and gravity,
		// no blinking, and an acceleration rate of -1. Their sizes, life, colour and UV come from
		// Request.
		m_flashRule.birthRate		= 1.0f / flashPtclCount;
		m_flashRule.birthRadius		= new RangeF(0,0);
		m_flashRule.birthRadiusScale= Vector3.one;
		m_flashRule.birthAngle		= new RangeF(-180,180);
		m_flashRule.birthWidth		= new RangeF();
		m_flashRule.deadWidth		= new RangeF();
		m_flashRule.birthHeight		= new RangeF();
		m_flashRule.deadHeight		= new RangeF();
		m_flashRule.velocty			= new RangeF();
		m_flashRule.rotSpeed		= new RangeF(0,0);
		m_flashRule.gravity			= new RangeF(0,0);
		m_flashRule.accelerationRate= new RangeF(-1.0f,-1.0f);
		m_flashRule.lifeSpanSec		= new RangeF();
		m_flashRule.isBlink			= false;
		m_flashRule.blinkSpanSec	= null;
		m_flashRule.color			= null;
		m_flashRule.UV				= null;

		m_flash = new EffectEasyParticle_2DBase_Builder();
		m_flash.Construct( effectRenderer_Additive, new EffectEasyParticle_Base_Builder.InitParam( flashPtclCount ) );
		m_flash.SetRule( m_flashRule );

		// Control points for the rise curve, filled by Request.
		m_path	= new Vector3[4];


		return	true;
	}

	//==============================================================================
	/*!
	  @brief	破棄
	  @param	なし
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public void Dest()
	{
		// 煙ビルダーの破棄
		m_smoke.Dest();

		// フラッシュビルダーの破棄
		m_flash.Dest();
	}



	//==============================================================================
	/*!
	  @brief	ルール設定
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public void SetRule( Rule rule )
	{
		m_rule = rule;
	}



	//==============================================================================
	/*!
	  @brief	座標設定
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public void SetPos( Vector3 startPos, Vector3 endPos )
	{
		// Must be called before Request, which builds the curve from these two points.
		m_startPos	= startPos;
		m_endPos	= endPos;
	}





	//==============================================================================
	/*!
	  @brief	座標取得
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public void GetPos( out Vector3 startPos, out Vector3 endPos )
	{
		// Returns the points last given to SetPos, not the current position on the curve.
		startPos= m_startPos;
		endPos	= m_endPos;
	}

	//==============================================================================
	/*!
	  @brief	殺す
	  @param	なし
	  @retval	殺せたか
	 */
	//------------------------------------------------------------------------------
	public override bool Kill()
	{
		// Zeroing m_lifeSpanRate keeps IsRising false after a kill.
		if ( !IsAlive() )
		{
			return	false;
		}

		// 煙ビルダー
		m_smoke.Kill();
		// フラッシュビルダー
		m_flash.Kill();

		m_lifeSpanRate = 0;

		base.Kill();

		return	true;
	}


	//==============================================================================
	/*!
	  @brief	上がっているか
	  @param	なし
	  @retval	上がっているか
	 */
	//------------------------------------------------------------------------------
	public bool IsRising()
	{
		if ( !IsAlive() )
		{
			return false;
		}

		// True only while the effect is alive and the rise has time left. It turns false on the
		// update where the rate reaches zero, even while smoke and flash are still playing out.
		return m_lifeSpanRate > 0.0f;
	}

	//==============================================================================
	/*!
	  @brief	アクティブに出来るかどうか
	  @param	なし
	  @retval	可否
	 */
	//------------------------------------------------------------------------------
	public override bool Request()
	{
		// A live tail refuses a new request.
		if ( IsAlive() )
		{
			return	false;
		}

		// 煙ビルダー
		{
			// Puffs start at 0.8 to 1.2 of smokeSize and grow by half again by the time they die,
			// so smokeSize 2 gives 1.6 to 2.4 at birth and 2.4 to 3.6 at death. Their drift speed
			// runs from 0 to a tenth of smokeSize.
			m_smokeRule.birthSize.min	= m_rule.smokeSize   * 0.80f;
			m_smokeRule.birthSize.max	= m_rule.smokeSize   * 1.20f;
			m_smokeRule.deadSize.min	= m_smokeRule.birthSize.min * 1.5f;
			m_smokeRule.deadSize.max	= m_smokeRule.birthSize.max * 1.5f;
			m_smokeRule.birthRadius.min	= 0.0f;
			m_smokeRule.birthRadius.max	= 0.0f;
			m_smokeRule.speed.min		= m_rule.smokeSize * 0.0f;
			m_smokeRule.speed.max		= m_rule.smokeSize * 0.1f;
			m_smokeRule.rotSpeed.min	= 0.0f;
			m_smokeRule.rotSpeed.max	= 0.0f;
			m_smokeRule.lifeSpanSec		= m_rule.smokeCycleSpanSec;
			m_smokeRule.color			= m_rule.smokeColor;
			m_smokeRule.UV				= m_rule.smokeUVRect;
		}

		// フラッシュビルダー
		{
			// Flash sprites start at 0.475 to 0.525 of flashWidth and flashHeight and end at 0.95
			// to 1.05, with a fixed life of 0.2 to 0.3 seconds.
			m_flashRule.birthWidth.min		= m_rule.flashWidth   * 0.95f     * 0.5f;
			m_flashRule.birthWidth.max		= m_rule.flashWidth   * 1.05f     * 0.5f;
			m_flashRule.deadWidth.min		= m_rule.flashWidth   * 0.95f     * 1.0f;
			m_flashRule.deadWidth.max		= m_rule.flashWidth   * 1.05f     * 1.0f;
			m_flashRule.birthHeight.min		= m_rule.flashHeight  * 0.95f     * 0.5f;
			m_flashRule.birthHeight.max		= m_rule.flashHeight  * 1.05f     * 0.5f;
			m_flashRule.deadHeight.min		= m_rule.flashHeight  * 0.95f     * 1.0f;
			m_flashRule.deadHeight.max		= m_rule.flashHeight  * 1.05f     * 1.0f;
			m_flashRule.lifeSpanSec.min		= 0.2f;
			m_flashRule.lifeSpanSec.max		= 0.3f;
			m_flashRule.color				= m_rule.flashColor;
			m_flashRule.UV					= m_rule.flashUVRect;
		}




		{
			// The curve extends a third of the start-to-end vector past each end. Both outer
			// points are then pushed along one shared random direction, each by its own random
			// distance of up to the total distance times ragLevel. Example: start (0,0,0), end
			// (0,90,0) and ragLevel 0.1 give a stride of (0,30,0), outer points near (0,-30,0) and
			// (0,120,0), and offsets of up to 9.
			Vector3	toVec	= m_endPos - m_startPos;
			Vector3	stride	= toVec    / 3.0f;
			float	range	= (m_endPos - m_startPos).magnitude* m_rule.ragLevel;
			Quaternion	rot	= Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0);
			// Points are stored end first: index 3 lies beyond the start and index 0 beyond the
			// end. Update samples them with a rate that falls from 1 toward 0.
			m_path[3]	= m_startPos - stride + rot * Vector3.forward * Helper.GetFRandom( 0, range );
			m_path[2]	= m_startPos;
			m_path[1]	= m_endPos;
			m_path[0]	= m_endPos   + stride + rot * Vector3.forward * Helper.GetFRandom( 0, range );

			m_lifeSpanRate	= 1.0f;
		}


		m_isAlive	= true;

		return	true;
	}

	//==============================================================================
	/*!
	  @brief	更新
	  @param	なし
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public void Update()
	{
		// 死んでいたら何もしない
		if ( !IsAlive() )
		{
			return;
		}



		// The rate drops by a step taken from lifeSpanSec on each update; while it stays positive,
		// the sampled point feeds one smoke request and one flash request.
		m_lifeSpanRate -= EffectHelper.GetRateDelta( m_rule.lifeSpanSec );
		if ( m_lifeSpanRate > 0.0f )
		{
			Vector3	pos;
			MathFunc.CatmullRom( out pos, m_path, m_lifeSpanRate );

			// 煙ビルダー
			{
				m_smoke.SetPos( pos );
				m_smoke.Request();
			}

			// フラッシュビルダー
			{
				m_flash.SetCenterPos( pos );
				m_flash.Request();
			}
		}

		// Children keep updating after the rise so that the puffs and flashes already emitted can
		// finish.
		m_smoke.Update();
		m_flash.Update();


		// The tail ends only when both children have died out.
		if ( !m_smoke.IsAlive() && !m_flash.IsAlive() )
		{
			Kill();
		}
	}





	protected EffectEasyParticle_2DBase_Builder	m_flash;
	protected EffectEasyParticle_Base_Builder.Rule			m_flashRule;
	protected EffectSmokeTracerBuilder				m_smoke;
	protected EffectSmokeTracerBuilder.Rule			m_smokeRule;

	protected Rule	m_rule;

	protected Vector3	m_startPos;
	protected Vector3	m_endPos;
	protected Vector3[]	m_path;
	/// <summary>
	/// Set to 1 by Request and falls toward 0; a positive value means the tail is still rising.
	/// </summary>
	protected float		m_lifeSpanRate;
}
