/*
 * Draws a rising rocket tail: a fading line that follows the moving head, plus flash sparks left
 * along the way, on one set of renderers. Request fills the line and flash rules from the user
 * Rule and builds a four-point curve from start to end, bent by a random amount. Update moves a
 * rate from 1 toward 0 over lifeSpanSec. While the rate is positive, the curve point is pushed
 * into the line's history and a spark is requested there. Once the rise ends, the line fades on
 * its own, and the tail kills itself when both the line and the sparks are gone.
 */
using UnityEngine;
using System;

public class EffectDirection_SkyRocketTail_Builder : EffectBuilderBase
{
	/// <summary>
	/// lineWidth, lineUVRect and lineColor shape the trailing line, and the flash fields shape the
	/// sparks. ragLevel sets how far the curve bends, as a fraction of the distance from start to
	/// end.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float			lifeSpanSec;
		public float			ragLevel;
		public float			flashWidth;
		public float			flashHeight;
		public float			lineWidth;

		public UVRect[]			flashUVRect;
		public ColorSet[]		flashColor;
		public UVRect			lineUVRect;
		public Color			lineColor;
	};



	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer effectRenderer, int flashPtclCount, int lineVertexCount, int lineHistoryCount )
	{
		// Wraps the renderer in a one-element array and defers to the array overload.
		if ( effectRenderer == null )
		{
			return false;
		}

		EffectMeshRenderer[]	effectRendererList = new EffectMeshRenderer[1];
		effectRendererList[0] = effectRenderer;
		return this.Construct( effectRendererList, flashPtclCount, lineVertexCount, lineHistoryCount );
	}

	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer, int flashPtclCount, int lineVertexCount, int lineHistoryCount )
	{
		if ( effectRenderer == null )
		{
			return false;
		}



		////////////////////////////////////////////////////////

		// 線ビルダー
		m_lineRule					= new EffectDirection_EasyLine_Builder.Rule();
		// Line placeholders: Request fills the width, UV and colour. fadeSpeed 0.2 sets how fast
		// the line fades once the rise stops feeding it.
		m_lineRule.width			= 0.0f;
		m_lineRule.fadeSpeed		= 0.2f;
		m_lineRule.uvRect			= null;
		m_lineRule.topColor			= Color.white;
		m_lineRule.bottomColor		= Color.white;

		m_line = new EffectDirection_EasyLine_Builder();
		// The line and the flash share the same renderers.
		m_line.Construct( effectRenderer, lineVertexCount, lineHistoryCount );
		m_line.SetRule( m_lineRule );



		// フラッシュビルダー
		m_flashRule					= new EffectEasyParticle_Base_Builder.Rule();
		// Sparks use a birth rate of 1/flashPtclCount, zero speed, rotation and gravity, no
		// blinking, and an acceleration rate of -1. Their sizes, life, colour and UV come from
		// Request.
		m_flashRule.birthRate		= 1.0f / flashPtclCount;
		m_flashRule.birthRadius		= new RangeF(0,0);
		m_flashRule.birthRadiusScale= Vector3.one;
		m_flashRule.birthAngle		= new RangeF(-180,180);
		m_flashRule.birthWidth		= new RangeF();
		m_flashRule.deadWidth		= new RangeF();
		m_flashRule.birthHeight		= new RangeF();
		m_flashRule.deadHeight		= new RangeF();
		m_flashRule.velocty			= new RangeF(0,0);
		m_flashRule.rotSpeed		= new RangeF(0,0);
		m_flashRule.gravity			= new RangeF(0,0);
		m_flashRule.accelerationRate= new RangeF(-1.0f,-1.0f);
		m_flashRule.lifeSpanSec		= new RangeF();
		m_flashRule.isBlink			= false;
		m_flashRule.blinkSpanSec	= null;
		m_flashRule.color			= null;
		m_flashRule.UV				= null;


		m_flash = new EffectEasyParticle_2DBase_Builder();
		m_flash.Construct( effectRenderer, new EffectEasyParticle_Base_Builder.InitParam( flashPtclCount ) );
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
		// 線ビルダーの破棄
		m_line.Dest();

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
		// Returns the points last given to SetPos; SkyRocketBase uses the end point as the burst
		// centre.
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
		if ( !IsAlive() )
		{
			return	false;
		}

		// ここが呼ばれたら終わってるから
		m_line.Kill();
		m_flash.Kill();

		// Zeroing the rate keeps IsRising false after a kill.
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
		// update where the rate reaches zero, even while the line is still fading.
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
			return false;
		}


		//----------------------------------------
		// 線ビルダーの記入
		{
			// The same colour goes to both ends, so the line has no gradient along its length.
			m_lineRule.width		= m_rule.lineWidth;
			m_lineRule.uvRect		= m_rule.lineUVRect;
			m_lineRule.topColor		= m_rule.lineColor;
			m_lineRule.bottomColor	= m_rule.lineColor;
		}


		//----------------------------------------
		// フラッシュビルダーの記入
		{
			// With flashWidth 10, sparks start 4.75 to 5.25 wide and end 9.5 to 10.5 wide; they
			// live a fixed 0.15 to 0.2 seconds and are marked not to fade.
			m_flashRule.birthWidth.min		= m_rule.flashWidth   * 0.95f     * 0.5f;
			m_flashRule.birthWidth.max		= m_rule.flashWidth   * 1.05f     * 0.5f;
			m_flashRule.deadWidth.min		= m_rule.flashWidth   * 0.95f     * 1.0f;
			m_flashRule.deadWidth.max		= m_rule.flashWidth   * 1.05f     * 1.0f;
			m_flashRule.birthHeight.min		= m_rule.flashHeight  * 0.95f     * 0.5f;
			m_flashRule.birthHeight.max		= m_rule.flashHeight  * 1.05f     * 0.5f;
			m_flashRule.deadHeight.min		= m_rule.flashHeight  * 0.95f     * 1.0f;
			m_flashRule.deadHeight.max		= m_rule.flashHeight  * 1.05f     * 1.0f;
			m_flashRule.lifeSpanSec.min		= 0.15f;
			m_flashRule.lifeSpanSec.max		= 0.2f ;
			m_flashRule.color				= m_rule.flashColor;
			m_flashRule.UV					= m_rule.flashUVRect;
			m_flashRule.notFadeFlg			= true;
		}





		{
			// The curve extends a third of the start-to-end vector past each end. Both outer
			// points are pushed along one shared random direction, each by its own random distance
			// of up to the total distance times ragLevel. Points are stored end first to match a
			// rate that falls from 1 toward 0.
			Vector3	toVec	= m_endPos - m_startPos;
			Vector3	stride	= toVec    / 3.0f;
			float	range	= (m_endPos - m_startPos).magnitude* m_rule.ragLevel;
			Quaternion	rot	= Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0);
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



		// While the rate is positive, each update calls the line's SetPos and Request. This
		// appends the point to the line's history and restores the line's alpha, so the line only
		// starts fading once the rise ends.
		m_lifeSpanRate = m_lifeSpanRate - EffectHelper.GetRateDelta( m_rule.lifeSpanSec );
		if ( m_lifeSpanRate > 0.0f )
		{
			Vector3	pos;
			MathFunc.CatmullRom( out pos, m_path, m_lifeSpanRate );

			// 線ビルダー
			{
				m_line.SetPos( pos );
				m_line.Request();
			}

			// フラッシュビルダー
			{
				m_flash.SetCenterPos( pos );
				m_flash.Request();
			}
		}

		// Both children keep updating after the rise so that the line can fade out and the sparks
		// can expire.
		m_line.Update();
		m_flash.Update();


		// The tail ends only when both the line and the sparks are gone.
		if ( !m_line.IsAlive() && !m_flash.IsAlive() )
		{
			Kill();
		}
	}


	protected EffectEasyParticle_2DBase_Builder	m_flash;
	protected EffectEasyParticle_Base_Builder.Rule			m_flashRule;
	protected EffectDirection_EasyLine_Builder		m_line;
	protected EffectDirection_EasyLine_Builder.Rule			m_lineRule;

	protected Rule	m_rule;

	protected Vector3	m_startPos;
	protected Vector3	m_endPos;
	protected Vector3[]	m_path;
	/// <summary>
	/// Set to 1 by Request and falls toward 0; a positive value means the tail is still rising.
	/// </summary>
	protected float		m_lifeSpanRate;
}
