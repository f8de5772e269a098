/*
 * Keeps a rolling history of positions and draws a line that follows it, bending along a
 * Catmull-Rom curve and fading out once it stops being fed. Construct makes the line builder and
 * the history array. Each Request pushes the point last given to SetPos onto the front of the
 * history. Each Update places every line vertex on a curve through that history and lowers alpha,
 * and the effect kills itself when alpha reaches zero. Callers are expected to call SetRule before
 * the first Request and to call SetPos before each Request.
 */
using UnityEngine;
using System;

/// <summary>
/// 単純な線
/// </summary>
public class EffectDirection_EasyLine_Builder : EffectBuilderBase
{
	/// <summary>
	/// Read on every Request and Update; uvRect is read through its calc members, so it must be set
	/// before the first Request.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float		width;
		/// <summary>
		/// Passed to EffectHelper.GetRateDelta on each Update to decide how much alpha is lost per
		/// update.
		/// </summary>
		public float		fadeSpeed;

		public UVRect		uvRect;

		/// 色
		public Color		topColor;
		/// 色
		public Color		bottomColor;
	};


	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer effectRenderer, int vertexCount, int historyCount )
	{
		// Wraps the single renderer in a one-element array and defers to the array overload.
		if ( effectRenderer == null )
		{
			return false;
		}

		EffectMeshRenderer[]	effectRendererList = new EffectMeshRenderer[1];
		effectRendererList[0] = effectRenderer;
		return this.Construct( effectRendererList, vertexCount, historyCount );
	}

	//==============================================================================
	/*!
	  @brief	構築
	  @param	値
	  @retval	なし
	 */
	//------------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer, int vertexCount, int historyCount )
	{
		if ( effectRenderer == null )
		{
			return false;
		}


		// The history length and the line's vertex count need not match, because Update resamples
		// the history for each vertex.
		m_historyCount	= historyCount;


		// 線
		{
			// Request and Update only address index 0 of this builder.
			m_primLine	= new PrimLineBuilder();
			m_primLine.Construct( effectRenderer, 1, vertexCount );
		}

		m_path = new Vector3[m_historyCount];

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
		// 線ビルダー
		m_primLine.Dest();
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
	  @brief	殺す
	  @param	なし
	  @retval	殺せたか
	 */
	//------------------------------------------------------------------------------
	public override bool Kill()
	{
		// Returns false when already dead. Zeroing m_nowCount empties the history, so the next
		// Request starts a fresh trail and, because the effect is then not alive, lays the UVs out
		// again.
		if ( !IsAlive() )
		{
			return	false;
		}

		m_primLine.Minimize();
		m_primLine.enabled = false;

		m_nowCount = 0;

		base.Kill();

		return	true;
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
		if ( !IsAlive() )
		{
			// UVs are laid once per life, with u running evenly from calcX to calcX plus
			// calcWidth. Because t is i divided by count minus one, both ends are reached: 5
			// vertices give t of 0, 0.25, 0.5, 0.75 and 1.
			for ( int i = 0; i < m_primLine.GetVertexCount( 0 ); ++i )
			{
				float	t = (float)i / ( m_primLine.GetVertexCount( 0 ) - 1 );
				m_primLine.SetUV	( 0, i, new Vector2( m_rule.uvRect.calcX + m_rule.uvRect.calcWidth * t, m_rule.uvRect.calcY ) );
				m_primLine.SetVWidth( 0, i, m_rule.uvRect.calcHeight );
			}
		}

		// m_nowCount counts the valid history entries and stops at m_historyCount, so once the
		// history is full the oldest point drops off the end.
		++m_nowCount;
		if ( m_nowCount >= m_historyCount )
		{
			m_nowCount = m_historyCount;
		}

		// Moves older points back one slot so the newest sits at m_path[0]; running from the top
		// down copies each point before it is overwritten.
		for ( int i = m_nowCount-1; i > 0; --i )
		{
			m_path[i] = m_path[i-1];
		}
		m_path[0]	= m_pos;
		
		// 最低3ポイントで描画
		if ( m_nowCount >= 3 )
		{
			m_primLine.enabled	= true;
		}

		// Every Request restores full alpha, so the fade in Update only makes progress once
		// Requests stop arriving.
		m_alphaRate = 1.0f;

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


		// 線ビルダー
		if ( m_primLine.enabled )
		{
			// Four-point scratch window, reused for every vertex.
			Vector3[]	path	= new Vector3[4];
			for ( int i = 0; i < m_primLine.GetVertexCount( 0 ); ++i )
			{
				Vector3	pos;
				// Here t is i divided by count, unlike in Request, so the last vertex stays short
				// of 1. The same t chooses both the colour blend from topColor to bottomColor and
				// the position in the history.
				float	t		= (float)i / m_primLine.GetVertexCount( 0 );

				Color	color	= Color.Lerp( m_rule.topColor, m_rule.bottomColor, t );
				color.a			= color.a * m_alphaRate;

				// Example: with m_nowCount 10, 20 vertices and i 5, t is 0.25, index is 2.5,
				// index0 is 2, t2 is 0.5, and the window uses entries 1, 2, 3 and 4. Near either
				// end the indices are clamped into 0 to m_nowCount minus 1, so the end points
				// repeat.
				float	index = (float)m_nowCount * t;

				int	index0	= (int)index;
				float t2	= index - index0;
				int	index1	= index0 - 1;
				if ( index1 < 0 )
				{
					index1 = 0;
				}
				int	index2	= index0;
				if ( index2 > m_nowCount-1 )
				{
					index2 = m_nowCount-1;
				}
				int	index3	= index0 + 1;
				if ( index3 > m_nowCount-1 )
				{
					index3 = m_nowCount-1;
				}
				int	index4	= index0 + 2;
				if ( index4 > m_nowCount-1 )
				{
					index4 = m_nowCount-1;
				}

				// スプライン
				path[0]	= m_path[index1];
				path[1]	= m_path[index2];
				path[2]	= m_path[index3];
				path[3]	= m_path[index4];
				// m_path[0] is the newest point, so vertex 0 lies at the head of the trail.
				MathFunc.CatmullRom( out pos, path, t2 );

				{
					m_primLine.SetPos	( 0, i, pos );
					m_primLine.SetWidth	( 0, i, m_rule.width );
					m_primLine.SetColor	( 0, i, color );
				}
			}


			// 線ビルダー
			m_primLine.Update();
		}


		// 一定スピードで消えていく
		m_alphaRate -= EffectHelper.GetRateDelta( m_rule.fadeSpeed );
		// The kill also empties the history.
		if ( m_alphaRate <= 0.0f )
		{
			Kill();
		}
	}





	protected PrimLineBuilder	m_primLine;
	protected Rule	m_rule;

	protected Vector3	m_pos;
	/// <summary>
	/// Newest point at index 0; only the first m_nowCount entries are valid.
	/// </summary>
	protected Vector3[]	m_path;
	protected float		m_alphaRate;
	protected int	m_historyCount;
	protected int	m_nowCount;
}
