/*
 * Plays one burst of blinking flash particles at a set point and ends once they have all died.
 * Construct fixes the parts of the particle rule that never change and creates the flash particle
 * builder. Request rewrites the remaining ranges from the user Rule, scaled by size, lifeSpanSec
 * and the flash dimensions, and then fires the particles at m_pos. Update drives the particles and
 * kills this effect once they are gone.
 */
using UnityEngine;
using System;

public class EffectDirection_SkyRocketBaseFireworks_Builder : EffectBuilderBase
{
	/// <summary>
	/// size scales the birth radius and the particle speed, and lifeSpanSec scales both particle
	/// life and speed. flashUVRect and flashColor are handed to the particles unchanged.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float			size;
		public float			lifeSpanSec;
		public float			flashWidth;
		public float			flashHeight;
		public float			flashGravity;

		public UVRect[]			flashUVRect;
		public ColorSet[]		flashColor;
	};



	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive, int flashPtclCount )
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
		return this.Construct( effectRendererList_Decal, effectRendererList_Additive, flashPtclCount );
	}


	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive, int flashPtclCount )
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

		// フラッシュビルダー
		m_flashRule					= new EffectEasyParticle_Base_Builder.Rule();
		// Fixed parts of the flash rule: particles spread in every direction (-180 to 180), blink
		// every 0.15 to 0.20 seconds and use an acceleration rate of -4. The empty ranges and the
		// null colour and UV are placeholders that Request fills from m_rule.
		m_flashRule.birthRate		= 1.0f;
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
		m_flashRule.accelerationRate= new RangeF(-4.0f,-4.0f);
		m_flashRule.lifeSpanSec		= new RangeF();
		m_flashRule.isBlink			= true;
		m_flashRule.blinkSpanSec	= new RangeF(0.15f,0.20f);
		m_flashRule.color			= null;
		m_flashRule.UV				= null;

		// The flash particles draw through the additive renderers.
		m_flash = new EffectEasyParticle_2DBase_Builder();
		m_flash.Construct( effectRenderer_Additive, new EffectEasyParticle_Base_Builder.InitParam( flashPtclCount ) );
		m_flash.SetRule( m_flashRule );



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
		m_rule	= rule;
	}



	//==============================================================================
	/*!
	  @brief	座標設定
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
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
		// Only one burst can play at a time; a live effect refuses the request and returns false.
		if ( IsAlive() )
		{
			return	false;
		}

		// フラッシュビルダー
		{
			// These ranges are rewritten in place on the rule object given to m_flash in
			// Construct. With size 10 the birth radius is 0 to 1. Width and height vary from 0.8
			// to 1.2, at half size at birth and three quarters at death, so flashWidth 8 gives 3.2
			// to 4.8 at birth and 4.8 to 7.2 at death.
			m_flashRule.birthRadius.min		= m_rule.size * 0.0f;
			m_flashRule.birthRadius.max		= m_rule.size * 0.1f;
			m_flashRule.birthWidth.min		= m_rule.flashWidth   * 0.80f     * 0.5f;
			m_flashRule.birthWidth.max		= m_rule.flashWidth   * 1.20f     * 0.5f;
			m_flashRule.deadWidth.min		= m_rule.flashWidth   * 0.80f     * 0.75f;
			m_flashRule.deadWidth.max		= m_rule.flashWidth   * 1.20f     * 0.75f;
			m_flashRule.birthHeight.min		= m_rule.flashHeight  * 0.80f     * 0.50f;
			m_flashRule.birthHeight.max		= m_rule.flashHeight  * 1.20f     * 0.50f;
			m_flashRule.deadHeight.min		= m_rule.flashHeight  * 0.80f     * 0.75f;
			m_flashRule.deadHeight.max		= m_rule.flashHeight  * 1.20f     * 0.75f;
			// Speed grows with size and shrinks as life grows: size 10 and lifeSpanSec 2 give
			// 10*0.2/2*4 = 4 up to 10*1.0/2*4 = 20.
			m_flashRule.velocty.min			= m_rule.size * 0.2f / m_rule.lifeSpanSec * 4;	// 4をかけてるのは時間調整
			m_flashRule.velocty.max			= m_rule.size * 1.0f / m_rule.lifeSpanSec * 4;	// 4をかけてるのは時間調整
			m_flashRule.gravity.min			= m_rule.flashGravity;
			m_flashRule.gravity.max			= m_rule.flashGravity;
			// Particle life ranges from 80% to 100% of lifeSpanSec.
			m_flashRule.lifeSpanSec.min		= m_rule.lifeSpanSec * 0.80f;
			m_flashRule.lifeSpanSec.max		= m_rule.lifeSpanSec * 1.00f;
			m_flashRule.color				= m_rule.flashColor;
			m_flashRule.UV					= m_rule.flashUVRect;
			// The centre must be set before Request so that the burst spawns at m_pos.
			m_flash.SetCenterPos( this.m_pos );
			m_flash.Request();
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

		// Counts the live children; with only the flash builder this is 0 or 1, and 0 ends the
		// effect.
		int	ptclCount = 0;

		// フラッシュビルダー
		m_flash.Update();
		ptclCount += m_flash.IsAlive() ? 1 : 0;


		// 全滅したら殺す
		if ( ptclCount == 0 )
		{
			Kill();
		}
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
		// Returns false when already dead; otherwise stops the flash particles before the base
		// kill.
		if ( !IsAlive() )
		{
			return	false;
		}

		// フラッシュビルダー
		m_flash.Kill();

		base.Kill();

		return	true;
	}



	//==============================================================================
	// 内部データ

	protected EffectEasyParticle_2DBase_Builder	m_flash;
	/// <summary>
	/// Created in Construct and handed to m_flash there; Request overwrites its ranges.
	/// </summary>
	protected EffectEasyParticle_Base_Builder.Rule			m_flashRule;

	protected Rule	m_rule;

	/// <summary>
	/// Burst centre set by SetPos and read only in Request.
	/// </summary>
	protected Vector3	m_pos;
}
