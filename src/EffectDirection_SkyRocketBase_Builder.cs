/*
 * Drives one complete rocket: a rising tail, then a fireworks burst where the tail stops, plus a
 * glow state that callers can read. Request picks a random launch point around m_pos and a random
 * burst point above it, then starts the tail with a randomly chosen tail rule. Update watches for
 * the single update on which the tail stops rising. At that moment it starts the fireworks at the
 * tail's end point with a randomly chosen fireworks rule and sets up the glow in BurstParam. The
 * rocket kills itself when the tail, the fireworks and the glow have all finished.
 */
using UnityEngine;
using System;

public class EffectDirection_SkyRocketBase_Builder : EffectBuilderBase
{
	/// <summary>
	/// Sizes handed through Construct: the layer and particle counts go to the fireworks builder,
	/// and the rest go to the tail.
	/// </summary>
	[System.Serializable]
	public class InitParam : InitParamBase
	{
		public int	m_layerCount;
		public int[]	m_particleCount;
		public int	m_flashPtclCount;
		public int	m_lineVertexCount;
		public int	m_lineHistoryCount;

		public InitParam( int layerCount, int[] particleCount, int flashPtclCount, int lineVertexCount, int lineHistoryCount )
		{
			m_layerCount		= layerCount;
			m_particleCount		= particleCount;
			m_flashPtclCount	= flashPtclCount;
			m_lineVertexCount	= lineVertexCount;
			m_lineHistoryCount	= lineHistoryCount;
		}
	}

	[System.Serializable]
	public class Rule
	{
		/// <summary>
		/// birthRange is the box, centred on the SetPos point, that the launch point is drawn from.
		/// birthAngle is the random tilt in degrees about z, and burstHeight is the random distance
		/// from launch to burst.
		/// </summary>
		public Vector3	birthRange;
		public RangeF	birthAngle;
		public RangeF	burstHeight;
		/// <summary>
		/// One entry of each array is picked at random per launch; an empty array makes the modulo
		/// throw DivideByZeroException.
		/// </summary>
		public EffectDirection_SkyRocketTail_Builder.Rule[]				tailRule;
		public EffectDirection_SkyRocketMultiLayer_Builder.Rule[]		fireworksRule;
	};

	/// <summary>
	/// Glow state exposed through GetBurst. Update advances isAlive and lifeSpanRate, and the other
	/// fields are copied from the chosen fireworks rule at the moment of the burst.
	/// </summary>
	public class BurstParam
	{
		public bool	isAlive;
		public Vector3	pos;
		public float	size;
		public float	lifeSpanSec;
		public float	lifeSpanRate;
		public Color	flashColor;
	};


	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive, InitParam initParam )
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
		return this.Construct( effectRendererList_Decal, effectRendererList_Additive, initParam );
	}


	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive, InitParam initParam )
	{
		if ( effectRenderer_Decal == null )
		{
			return false;
		}
		if ( effectRenderer_Additive == null )
		{
			return false;
		}


		// 尾ビルダー
		m_tail = new EffectDirection_SkyRocketTail_Builder();
		// Both child builders use the additive renderers. Their null rules are placeholders until
		// Request, or the moment of the burst, sets real ones.
		m_tail.Construct( effectRenderer_Additive, initParam.m_flashPtclCount, initParam.m_lineVertexCount, initParam.m_lineHistoryCount );
		m_tail.SetRule( null );

		// 花火ビルダー
		m_fireworks = new EffectDirection_SkyRocketMultiLayer_Builder();
		m_fireworks.Construct( effectRenderer_Additive, new EffectDirection_SkyRocketMultiLayer_Builder.InitParam( initParam.m_layerCount, initParam.m_particleCount ) );
		m_fireworks.SetRule( null );


		// isAlive starts out false, so no glow is reported before the first burst.
		m_burstParam = new BurstParam();

		return true;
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
		// 尾ビルダーの破棄
		m_tail.Dest();

		// 花火ビルダーの破棄
		m_fireworks.Dest();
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
	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}


	//==============================================================================
	/*!
	  @brief	花火のワンショット状態を取得
	  @param	なし
	  @retval	状態
	 */
	//------------------------------------------------------------------------------
	public BurstParam GetBurst()
	{
		// Returns the live object, so callers see later updates without calling again.
		return m_burstParam;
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
		// A live rocket refuses a new launch.
		if ( IsAlive() )
		{
			return	false;
		}
		

		{
			Vector3	birthPos;
			// The launch point is uniform in a box of size birthRange centred on m_pos: birthRange
			// (10,0,4) gives x in -5 to 5, y of 0 and z in -2 to 2.
			birthPos.x	= Helper.GetFRandom( -m_rule.birthRange.x * 0.5f, m_rule.birthRange.x * 0.5f );
			birthPos.y	= Helper.GetFRandom( -m_rule.birthRange.y * 0.5f, m_rule.birthRange.y * 0.5f );
			birthPos.z	= Helper.GetFRandom( -m_rule.birthRange.z * 0.5f, m_rule.birthRange.z * 0.5f );
			birthPos += m_pos;

			// The up vector is tilted about z by a random birthAngle and then turned about y by a
			// random yaw (Unity's Euler applies z, then x, then y). It is then scaled to a random
			// burstHeight and added to the launch point.
			Vector3	burstPos = Quaternion.Euler(0, Helper.GetDegreeRandom(), m_rule.birthAngle.GetRandom()) * Vector3.up * m_rule.burstHeight.GetRandom() + birthPos;

			// The rule is set before SetPos and Request, because the tail's Request reads it.
			m_tail.SetRule( m_rule.tailRule[Helper.GetIRandom() % m_rule.tailRule.Length] );
			m_tail.SetPos( birthPos, burstPos );
			m_tail.Request();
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
		if ( !IsAlive() )
		{
			return;
		}

		int	ptclCount = 0;

		if ( m_tail.IsAlive() )
		{
			// Reading the rising state before and after the tail's Update catches the single
			// update on which the rise ends. The fireworks check prevents a second burst while one
			// is still playing.
			bool	isRising = m_tail.IsRising();
			m_tail.Update();
			if ( isRising && !m_tail.IsRising() && !m_fireworks.IsAlive() )
			{
				Vector3	pos;
				Vector3	pos2;
				// pos2, the tail's end point, becomes the burst centre.
				m_tail.GetPos( out pos, out pos2 );

				EffectDirection_SkyRocketMultiLayer_Builder.Rule		fireworksBuilderRule = m_rule.fireworksRule[Helper.GetIRandom() % m_rule.fireworksRule.Length];
				m_fireworks.SetRule( fireworksBuilderRule );
				m_fireworks.SetPos( pos2 );
				m_fireworks.Request();

				// ビッグサイズに光る
				m_burstParam.isAlive		= true;
				// The glow lasts 80% of the fireworks rule's lifeSpanSec, so 2 seconds gives 1.6.
				m_burstParam.lifeSpanSec	= fireworksBuilderRule.lifeSpanSec * 0.8f;
				m_burstParam.lifeSpanRate	= 1.0f;
				m_burstParam.pos			= pos2;
				m_burstParam.size			= fireworksBuilderRule.basicSize;
				m_burstParam.flashColor		= fireworksBuilderRule.flashColor;
			}
			++ptclCount;
		}

		// Fireworks are updated every frame, whether or not the tail is still alive.
		m_fireworks.Update();
		if ( m_fireworks.IsAlive() )
		{
			++ptclCount;
		}


		if ( m_burstParam.isAlive )
		{
			// The glow rate falls from 1; once it reaches zero the glow ends and stops counting as
			// live.
			m_burstParam.lifeSpanRate -= EffectHelper.GetRateDelta( m_burstParam.lifeSpanSec );

			if ( m_burstParam.lifeSpanRate > 0.0f )
			{
				++ptclCount;
			}
			else
			{
				m_burstParam.isAlive = false;
			}
		}


		// Zero means the tail, the fireworks and the glow have all finished.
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
		// Returns false when already dead; otherwise stops both children and clears the glow
		// before the base kill.
		if ( !IsAlive() )
		{
			return	false;
		}

		// 尾
		m_tail.Kill();
		// 花火
		m_fireworks.Kill();
		// ビッグサイズに光る
		m_burstParam.isAlive = false;

		base.Kill();

		return	true;
	}



	protected EffectDirection_SkyRocketTail_Builder	m_tail;

	protected EffectDirection_SkyRocketMultiLayer_Builder	m_fireworks;

	protected BurstParam	m_burstParam;


	protected Rule	m_rule;

	protected Vector3	m_pos;
}
