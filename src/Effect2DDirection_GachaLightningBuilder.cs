/*
 * Builds three screen effects from mesh-renderer primitives. The first is a burst of straight
 * lightning bolts between two jittered points. The second is diagonal bands of light that sweep
 * across a rectangle, and the third adds a flash and ring billboard where each band ends. Every
 * builder follows one cycle: Construct allocates its pieces against one or more EffectMeshRenderer
 * instances, SetRule and the position setters supply parameters, Request starts one new element
 * and marks the effect alive, Update advances every element and calls Kill when nothing is left
 * alive, and Dest releases the pieces. Request and Update read the rule, so SetRule must come
 * before either.
 */
using UnityEngine;
using System.Collections.Generic;

//=================================================================================================================================
/*!
@brief  エフェクト:2DDirection_GachaLightning管理クラス
*/
//=================================================================================================================================
public class Effect2DDirection_GachaLightningBuilder : EffectBuilderBase
{
	//-------------------------------------------------------------------------
	// メンバ変数.
	protected EffectStraightLightningBuilder[] m_lightning;
	/// <summary>
	/// One rule object is built in Construct and handed to every bolt. Request later writes the
	/// width-derived ranges, UVs, colours and update timing into it.
	/// </summary>
	protected EffectStraightLightningBuilder.Rule m_lightningRule;

	/// <summary>
	/// Caller-supplied parameters. Request reads width, radii, UVs and colours from it, so SetRule
	/// must come before the first Request.
	/// </summary>
	protected Rule m_rule;

	/// <summary>
	/// Centre of the area where bolts start; each bolt's actual start is offset from it by up to
	/// startRadius.
	/// </summary>
	protected Vector3 m_startPos;
	/// <summary>
	/// Centre of the area where bolts end; each bolt's actual end is offset from it by up to
	/// endRadius.
	/// </summary>
	protected Vector3 m_endPos;

	
	//-------------------------------------------------------------------------
	/*!
	@brief  構築関数[EffectMeshRenderer]
	@param[in]  effectRenderer	= 構築対象のEffectMeshRendererクラス
	@param[in]  lightningCount	= 稲妻数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer effectRenderer, int lightningCount ,int lightningLineCount ,int lightningJointCount)
	{
		// Wraps the single renderer into a one-element array so both overloads share the array
		// path.
		if( effectRenderer == null ){ return false; }

		return Construct( new EffectMeshRenderer[]{ effectRenderer }, lightningCount, lightningLineCount, lightningJointCount );
	}


	//-------------------------------------------------------------------------
	/*!
	@brief  構築関数[EffectMeshRenderer]
	@param[in]  effectRenderer	= 構築対象のEffectMeshRendererクラス
	@param[in]  lightningCount	= 稲妻数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer, int lightningCount ,int lightningLineCount ,int lightningJointCount)
	{
		// lightningCount sizes the bolt array, so it must not be negative. A count of zero builds
		// no bolts, and the first Update after a Request then kills the effect.
		if( effectRenderer == null ){ return false; }


		//-------------------------------------------------------------------------
		// 稲妻設定
		m_lightningRule = new EffectStraightLightningBuilder.Rule();
		// Ranges start empty here and Request fills them from m_rule.width, because m_rule may be
		// set only after Construct.
		m_lightningRule.widthRange			= new RangeF();
		m_lightningRule.zigzagRange			= new RangeF();
		

		m_lightningRule.isZigzagMove		= true;
		m_lightningRule.zigzagMoveLevel		= new RangeF();
		m_lightningRule.startPointFixFlg	= true;
		m_lightningRule.endPointFixFlg		= true;
		m_lightningRule.bundleFlg			= false;
		m_lightningRule.fadeFlg				= true;
		m_lightningRule.flashWidthScale		= 3.0f;
		// UV and both colour sets stay null until Request copies them from m_rule.
		m_lightningRule.UV					= null;
		m_lightningRule.scrollUVSpeed		= new RangeF( 0.0f ,0.0f );
		m_lightningRule.color				= null;
		m_lightningRule.flashColor			= null;


		//-------------------------------------------------------------------------
		// 稲妻コール初期化
		m_lightning = new EffectStraightLightningBuilder[lightningCount];
		for( int i=0 ; i<m_lightning.Length ; i++ )
		{
			// Every bolt is built on the same renderer array and receives the same rule instance.
			m_lightning[i] = new EffectStraightLightningBuilder();
			m_lightning[i].Construct( effectRenderer, new EffectStraightLightningBuilder.InitParam( lightningLineCount ,lightningJointCount ,true ) );
			m_lightning[i].SetRule( m_lightningRule );
		}

		return true;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  破棄関数
	*/
	//-------------------------------------------------------------------------
	public void Dest()
	{
		// Requires Construct to have run, because m_lightning is only allocated there.
		for( int i=0 ; i<m_lightning.Length ; i++ )
		{
			m_lightning[i].Dest();
		}
	}


	//-------------------------------------------------------------------------
	/*!
	@brief  ルール設定
	@param[in]  rule = エフェクトルール
	*/
	//-------------------------------------------------------------------------
	public void SetRule( Rule rule )
	{
		// Only the reference is stored, so later edits to the caller's Rule are seen by subsequent
		// Request calls.
		m_rule = rule;
	}



	//-------------------------------------------------------------------------
	/*!
	@brief  始点設定
	@param[in]  pos	= 遷移位置
	*/
	//-------------------------------------------------------------------------
	public void SetStartPos( Vector3 pos )
	{
		m_startPos = pos;
	}
	//-------------------------------------------------------------------------
	/*!
	@brief  終点設定
	@param[in]  pos	= 遷移位置
	*/
	//-------------------------------------------------------------------------
	public void SetEndPos( Vector3 pos )
	{
		m_endPos = pos;
	}



	//-------------------------------------------------------------------------
	/*!
	@brief  キル関数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public override bool Kill()
	{
		// Returns false when already dead, so repeated Kill calls do nothing. Otherwise every bolt
		// is stopped before the base class clears the alive flag.
		if( !IsAlive() ){ return false; }

		for( int i=0 ; i<m_lightning.Length ; i++ )
		{
			m_lightning[i].Kill();
		}

		base.Kill();

		return true;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  生成要求関数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public override bool Request()
	{
		// Ranges are refreshed only while the effect is not alive, so a Request during a running
		// burst keeps the current sizes. Example: width 10 gives bolt width 5 to 10, zigzag 0 to
		// 20 and zigzag movement 0 to 16.
		if( !IsAlive() )
		{
			m_lightningRule.widthRange.min	= m_rule.width * 0.5f;
			m_lightningRule.widthRange.max	= m_rule.width * 1.0f;

			m_lightningRule.zigzagRange.min	= m_rule.width * 0.0f;
			m_lightningRule.zigzagRange.max	= m_rule.width * 2.0f;

			m_lightningRule.zigzagMoveLevel.min		= m_rule.width * 0.0f;
			m_lightningRule.zigzagMoveLevel.max		= m_rule.width * 1.6f;

			m_lightningRule.UV				= m_rule.lightningUVRect;
			m_lightningRule.color			= m_rule.lightningColor;
			m_lightningRule.flashColor		= m_rule.flashColor;
		}



		// Starts at most one bolt per call, the first idle one. If every bolt is busy nothing new
		// appears, but the effect is still marked alive.
		for( int i=0 ; i<m_lightning.Length ; i++ )
		{
			if( !m_lightning[i].IsAlive() )
			{
				// Rotating Vector3.right about the Y axis gives a random unit direction in the XZ
				// plane. The same direction offsets both ends, so start and end shift in parallel,
				// each by an independently random fraction of its radius.
				Vector3		vStartRand = Quaternion.Euler(0,Helper.GetDegreeRandom(),0) * Vector3.right;	// 方向生成
				// Example: startRadius 2 and a random factor 0.5 place the start 1 unit from
				// m_startPos along that direction.
				Vector3		startPos	= m_startPos + vStartRand * m_rule.startRadius * Helper.GetFRandom( 0.0f, 1.0f );	// 半径 * 方向
				Vector3		endPos		= m_endPos   + vStartRand * m_rule.endRadius   * Helper.GetFRandom( 0.0f, 1.0f );

				// Written into the shared rule before this bolt is positioned and requested, so
				// each new bolt starts with a fresh value between 0.2 and 0.3 in that field.
				m_lightningRule.updateFrameTiming	= Helper.GetFRandom(0.2f, 0.3f);
				m_lightning[i].SetPos( startPos, endPos );
				m_lightning[i].Request();

				break;
			}
		}

		// Set after the bolt request, so Update runs from the next call even when no bolt could be
		// started.
		m_isAlive = true;

		return true;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief 更新関数
	*/
	//-------------------------------------------------------------------------
	public void Update()
	{
		if( !IsAlive() ){ return; }
		
		//-------------------------------------------------------------------------
		// 稲妻
		int		aliveLightningCnt = 0;
		for( int i=0 ; i<m_lightning.Length ; i++ )
		{
			m_lightning[i].Update();
			aliveLightningCnt += m_lightning[i].IsAlive()? 1:0;
		}
		// Once no bolt is alive the effect kills itself; Request must be called again to restart
		// it.
		if( aliveLightningCnt == 0 ) { Kill(); }
	}


	/// <summary>
	/// Serializable so Unity can store it inside another object. width drives every bolt size range
	/// in Request.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		//-------------------------------------------------------------------------
		// 稲妻設定.
		public float		width;
		/// <summary>
		/// Radius of the random offset around m_startPos; 0 keeps every bolt start exactly at
		/// m_startPos.
		/// </summary>
		public float		startRadius;
		public float		endRadius;
		public UVRect[]		lightningUVRect;							// 稲妻メッシュの描く矩形のUV
		/// <summary>
		/// Copied into the lightning rule as its colour set on Request, alongside the UV rects and
		/// flash colours.
		/// </summary>
		public ColorSet[]	lightningColor;
		public ColorSet[]	flashColor;									// 稲妻の明滅色
	}
}




/// <summary>
/// Draws up to grossCount diagonal light bands that sweep across a width-by-height rectangle
/// centred on m_pos and rotated by m_rot. In every mesh buffer, each band slot owns eight vertices
/// forming two stacked quads, an outer half and an inner half. Request fills one free slot, and
/// Update moves every live slot and retires it when its lifetime runs out.
/// </summary>
public class Effect2DDirection_CardGrossBuilder : EffectBuilderBase
{
	//-------------------------------------------------------------------------
	// メンバ変数.
	protected EffectMeshRenderer.MeshBuffer[]	m_meshBuffer;
	protected Rule								m_rule;
	/// <summary>
	/// One entry per band slot; a lifeSpanRate of 0 or below marks the slot free for Request. Param
	/// is a struct, so its fields are written in place through the array index.
	/// </summary>
	protected Param[]							m_param;
	protected Vector3							m_pos;
	/// <summary>
	/// Euler angles in degrees, applied to the band rectangle in Update through Quaternion.Euler.
	/// </summary>
	protected Vector3							m_rot;

	
	//-------------------------------------------------------------------------
	/*!
	@brief  構築関数[EffectMeshRenderer]
	@param[in]  effectRenderer	= 構築対象のEffectMeshRendererクラス
	@param[in]  grossCount		= 光の帯数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public virtual bool Construct( EffectMeshRenderer effectRenderer, int grossCount )
	{
		// Single-renderer convenience. Construct(array) is virtual, so a subclass override of it
		// is reached through this call.
		if( effectRenderer == null ){ return false; }

		return Construct( new EffectMeshRenderer[]{ effectRenderer }, grossCount );
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  構築関数[EffectMeshRenderer]
	@param[in]  effectRenderer	= 構築対象のEffectMeshRendererクラス
	@param[in]  grossCount		= 光の帯数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public virtual bool Construct( EffectMeshRenderer[] effectRenderer, int grossCount )
	{
		// grossCount sizes both the slot array and the buffers. Zero yields empty buffers, and the
		// effect then kills itself on its first Update after a Request.
		if( effectRenderer == null ){ return false; }

		//-------------------------------------------------------------------------
		// 光の帯コール初期化
		m_param = new Param[grossCount];
		// New struct arrays are already zeroed, so this only restates the free state of every
		// slot.
		for( int i=0 ; i<m_param.Length ; i++ ){ m_param[i].lifeSpanRate = 0.0f; }


		//-------------------------------------------------------------------------
		// 光の帯メッシュ作成
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[ effectRenderer.Length ];
		for( int i=0 ; i<m_meshBuffer.Length ; i++ )
		{
			// Each band takes two quads, so 4*2 vertices and 6*2 indices per slot. Example: 3
			// bands need 24 vertices and 36 indices per buffer.
			m_meshBuffer[i] = effectRenderer[i].AddBuffer( m_param.Length * 4 * 2, m_param.Length * 6 * 2 );

			// Quad j uses vertices 4j to 4j+3 as the triangles (4j, 4j+2, 4j+1) and (4j+1, 4j+2,
			// 4j+3), so slot i owns quads 2i and 2i+1. Example: j = 1 gives the indices 4, 6, 5,
			// 5, 6, 7.
			for( int j=0 ; j<m_param.Length * 2 ; j++ )
			{
				m_meshBuffer[i].triIndices[j*6 + 0] = j*4;
				m_meshBuffer[i].triIndices[j*6 + 1] = j*4 + 2;
				m_meshBuffer[i].triIndices[j*6 + 2] = j*4 + 1;
				// Indices 3 and 4 reuse the second and third indices, so the two triangles share
				// the diagonal from 4j+1 to 4j+2.
				m_meshBuffer[i].triIndices[j*6 + 3] = m_meshBuffer[i].triIndices[j*6 + 2];
				m_meshBuffer[i].triIndices[j*6 + 4] = m_meshBuffer[i].triIndices[j*6 + 1];
				m_meshBuffer[i].triIndices[j*6 + 5] = m_meshBuffer[i].triIndices[j*6 + 1] + 1;			
			}
		}

		return true;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  破棄関数
	*/
	//-------------------------------------------------------------------------
	public virtual void Dest()
	{		
		// Requires Construct to have run; Remove is called on every buffer this builder added.
		for( int i=0 ; i<m_meshBuffer.Length ; i++ )
		{
			m_meshBuffer[i].Remove();
		}
	}


	//-------------------------------------------------------------------------
	/*!
	@brief  ルール設定
	@param[in]  rule = エフェクトルール
	*/
	//-------------------------------------------------------------------------
	public virtual void SetRule( Rule rule )
	{
		// Only the reference is stored, so later edits to the caller's Rule take effect on the
		// next Request or Update.
		m_rule = rule;
	}



	//-------------------------------------------------------------------------
	/*!
	@brief  位置設定
	@param[in]  pos = エフェクト位置
	*/
	//-------------------------------------------------------------------------
	public virtual void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  回転設定
	@param[in]  rot = エフェクト向き
	*/
	//-------------------------------------------------------------------------
	public virtual void SetRot( Vector3 rot )
	{
		m_rot = rot;
	}



	//-------------------------------------------------------------------------
	/*!
	@brief  キル関数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public override bool Kill()
	{
		if( !IsAlive() ){ return false; }

		// Buffers are minimized and disabled rather than removed, so the same builder can be
		// requested again; Dest is what removes them.
		for( int i=0 ; i<m_meshBuffer.Length ; i++ )
		{
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled = false;
		}

		// 光の帯生存時間初期化.
		for( int i=0 ; i<m_param.Length ; i++ ){ m_param[i].lifeSpanRate = 0.0f; }

		// Every slot has just been freed, so the next Request can reuse any of them.
		base.Kill();

		return true;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  生成要求関数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public override bool Request()
	{
		//-------------------------------------------------------------------------
		// 光の帯の生成.
		if( m_rule.birthRate >= Helper.GetFRandom( 0.0f, 1.0f ) )
		{
			// Reached only when birthRate is at least a value from GetFRandom(0,1). It fills the
			// first free slot and stops; when every slot is live, this birth is lost.
			for( int i=0 ; i<m_param.Length ; i++ )
			{
				if( m_param[i].lifeSpanRate <= 0.0f )
				{
					// Both levels are clamped to 0..1 because Update uses them as fractions of the
					// rectangle height and slope.
					m_param[i].grossWidthLevel		= Mathf.Clamp( m_rule.grossWidthLevel.GetRandom(), 0.0f, 1.0f );
					m_param[i].slopeAngleLevel		= Mathf.Clamp( m_rule.slopeAngleLevel.GetRandom(), 0.0f, 1.0f );
					// The slot goes from rate 1 to below 0 in about this many seconds, with Update
					// subtracting EffectHelper.GetRateDelta each call.
					m_param[i].lifeSpanSec			= m_rule.lifeSpanSec.GetRandom();
					m_param[i].lifeSpanRate			= 1.0f;
					// color and uvRect must each hold at least one entry, because their lengths
					// are used as modulo divisors.
					m_param[i].color				= m_rule.color[ Helper.GetIRandom() % m_rule.color.Length ];

					UVRect calcUV	= m_rule.uvRect[ Helper.GetIRandom() % m_rule.uvRect.Length ];

					for( int j=0 ; j<m_meshBuffer.Length ; j++ )
					{
						// The outer quad (vertices 0 to 3) maps the first half of the UV
						// rectangle's height and the inner quad (4 to 7) maps the second half, so
						// vertices 2 to 5 share the middle UV row. Example: calcY 0 and calcHeight
						// 1 give the rows 0, 0.5, 0.5 and 1.
						m_meshBuffer[j].UVs[i*4*2+0] = new Vector2( calcUV.calcX,					calcUV.calcY );
						m_meshBuffer[j].UVs[i*4*2+1] = new Vector2( calcUV.calcX + calcUV.calcWidth,calcUV.calcY );
						m_meshBuffer[j].UVs[i*4*2+2] = new Vector2( calcUV.calcX,					calcUV.calcY + calcUV.calcHeight * 0.5f );
						m_meshBuffer[j].UVs[i*4*2+3] = new Vector2( calcUV.calcX + calcUV.calcWidth,calcUV.calcY + calcUV.calcHeight * 0.5f );
						m_meshBuffer[j].UVs[i*4*2+4] = new Vector2( calcUV.calcX,					calcUV.calcY + calcUV.calcHeight * 0.5f );
						m_meshBuffer[j].UVs[i*4*2+5] = new Vector2( calcUV.calcX + calcUV.calcWidth,calcUV.calcY + calcUV.calcHeight * 0.5f );
						m_meshBuffer[j].UVs[i*4*2+6] = new Vector2( calcUV.calcX,					calcUV.calcY + calcUV.calcHeight * 1.0f );
						m_meshBuffer[j].UVs[i*4*2+7] = new Vector2( calcUV.calcX + calcUV.calcWidth,calcUV.calcY + calcUV.calcHeight * 1.0f );
					}

					break;
				}
			}
		}



		// UVs are uploaded and buffers enabled on every Request, whether or not a band was
		// spawned.
		for( int i=0 ; i<m_meshBuffer.Length ; i++ )
		{
			m_meshBuffer[i].UpdateUVs();
			m_meshBuffer[i].enabled = true;
		}

		// Set unconditionally, so Update runs even if the birth roll failed. With no live slot,
		// the next Update then calls Kill.
		m_isAlive = true;

		return true;
	}

	//-------------------------------------------------------------------------
	/*!
	@brief 更新関数
	*/
	//-------------------------------------------------------------------------
	public virtual void Update()
	{
		if( !IsAlive() ){ return; }


		//-------------------------------------------------------------------------
		// 光の帯の更新.
		int		aliveGrossCnt = 0;
		// Offset of the rectangle's bottom-left corner from its centre, so band coordinates in
		// 0..width and 0..height end up centred on m_pos. Example: width 4 and height 2 give (-2,
		// -1).
		Vector3   calcPos = -(Vector3.right * m_rule.width + Vector3.up * m_rule.height) * 0.5f;
		Quaternion	calcRot = Quaternion.Euler( m_rot );

		for( int i=0 ; i<m_param.Length ; i++ )
		{				
			// Only live slots are rebuilt; free slots keep the vertices last written, which are
			// zero after expiry.
			if( m_param[i].lifeSpanRate > 0.0f )
			{
				Color		color = m_param[i].color.GetReverseLerp( m_param[i].lifeSpanRate );
							

				// calcRate rises from 0 to 1 over the band's life and drives the sweep.
				float	calcRate		= 1.0f - m_param[i].lifeSpanRate;					
				// Slope of both band edges, falling to the right when width and height are
				// positive. A level of 1 gives the diagonal slope and 0 gives a flat edge.
				// Example: height 2, width 4 and level 0.5 give -0.25.
				float	paramSlopeLevel	= -m_rule.height / m_rule.width * m_param[i].slopeAngleLevel;
				float	calcPosY;
				// Vertical gap between the outer and inner edge, at most a quarter of the height.
				float	calcOffset		= m_param[i].grossWidthLevel * m_rule.height * 0.25f;
				

				/*	三角形のイメージ
				　　　最大値は遠い場合0.707(約0.7)		
				
				　　　／　	<- (1.0)		最大
				　　／		<- (0.7)		
				　／		<- (0.0)		最小
				 */







				// 外側
				calcPosY	= ( m_rule.height - paramSlopeLevel * m_rule.width + calcOffset ) * calcRate;
				
				

				// The outer edge is the line y = slope*x + calcPosY. At rate 0, calcPosY is 0, so
				// the line starts at the bottom-left corner and runs below the rectangle. At rate
				// 1 it reaches height - slope*width + offset, which puts even the inner edge at or
				// above the top. Example: height 2, width 4, slope -0.25, offset 0.5 and rate 0.5
				// give calcPosY 1.75 with ends (0, 1.75) and (4, 0.75).
				Vector3 calcPos00 = new Vector2( 0.0f, 0.0f * m_rule.width + calcPosY );		// 左下
				Vector3 calcPos01 = new Vector2( m_rule.width, paramSlopeLevel * m_rule.width + calcPosY );	// 右上

				// Points where the edge line crosses the bottom (R00) and the top (R01) of the
				// rectangle; they replace an end that falls outside vertically.
				Vector3 calcPosR00 = new Vector2( -calcPosY / paramSlopeLevel,	0.0f );					// 交差点1
				Vector3 calcPosR01 = new Vector2( ( m_rule.height - calcPosY ) / paramSlopeLevel,	m_rule.height );		// 交差点2

				// Clamping keeps each end on the rectangle border: a left end above the top moves
				// to the top crossing, and a right end below the bottom moves to the bottom
				// crossing. Example: at rate 0.2 the outer calcPosY is 0.7, so the right end (4,
				// -0.3) becomes R00 = (2.8, 0).
				if( calcPos00.y < 0.0f ){ calcPos00.y = 0.0f; }
				if( calcPos00.x < 0.0f ){ calcPos00.x = 0.0f; }
				if( calcPos00.y > m_rule.height ){ calcPos00 = calcPosR01; }
				if( calcPos00.x > m_rule.width ){ calcPos00.x = m_rule.width; }

				if( calcPos01.y < 0.0f ){ calcPos01 = calcPosR00; }
				if( calcPos01.x < 0.0f ){ calcPos01.x = 0.0f; }
				if( calcPos01.y > m_rule.height ){ calcPos01.y = m_rule.height; }
				if( calcPos01.x > m_rule.width ){ calcPos01.x = m_rule.width; }


				// 内側
				calcPosY	= ( m_rule.height - paramSlopeLevel * m_rule.width + calcOffset ) * calcRate - calcOffset;
								

				// The inner edge is the outer one shifted down by calcOffset and clipped the same
				// way. Example: at rate 0 with offset 0.5, the left end clamps to (0, 0), and the
				// right end becomes R10 = (-2, 0) and then clamps to (0, 0).
				Vector3 calcPos10 = new Vector2( 0.0f, 0.0f * m_rule.width + calcPosY );
				Vector3 calcPos11 = new Vector2( m_rule.width, paramSlopeLevel * m_rule.width + calcPosY );
				
				Vector3 calcPosR10 = new Vector2( -calcPosY / paramSlopeLevel,	0.0f );
				Vector3 calcPosR11 = new Vector2( ( m_rule.height - calcPosY) / paramSlopeLevel,	m_rule.height );

				if( calcPos10.y < 0.0f ){ calcPos10.y = 0.0f; }
				if( calcPos10.x < 0.0f ){ calcPos10.x = 0.0f; }
				if( calcPos10.y > m_rule.height ){ calcPos10 = calcPosR11; }
				if( calcPos10.x > m_rule.width ){ calcPos10.x = m_rule.width; }

				if( calcPos11.y < 0.0f ){ calcPos11 = calcPosR10; }
				if( calcPos11.x < 0.0f ){ calcPos11.x = 0.0f; }
				if( calcPos11.y > m_rule.height ){ calcPos11.y = m_rule.height; }
				if( calcPos11.x > m_rule.width ){ calcPos11.x = m_rule.width; }



				// vertices
				for( int j=0 ; j<m_meshBuffer.Length ; j++ )
				{
					// Vertices 2-3 and 4-5 both sit on the midline between the outer and inner
					// edges, giving the two quads their separate UV halves along a shared seam.
					// Each point is rotated about the rectangle centre and then moved to m_pos.
					m_meshBuffer[j].vertices[i*4*2+0] = m_pos + calcRot * (calcPos + calcPos00);
					m_meshBuffer[j].vertices[i*4*2+1] = m_pos + calcRot * (calcPos + calcPos01);
					m_meshBuffer[j].vertices[i*4*2+2] = m_pos + calcRot * (calcPos + (calcPos00 + calcPos10)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+3] = m_pos + calcRot * (calcPos + (calcPos01 + calcPos11)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+4] = m_pos + calcRot * (calcPos + (calcPos00 + calcPos10)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+5] = m_pos + calcRot * (calcPos + (calcPos01 + calcPos11)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+6] = m_pos + calcRot * (calcPos + calcPos10);
					m_meshBuffer[j].vertices[i*4*2+7] = m_pos + calcRot * (calcPos + calcPos11);
					

					// All eight vertices take one colour for this call, read from the slot's
					// ColorSet at the current lifeSpanRate.
					m_meshBuffer[j].colors[i*4*2+0] = color;
					m_meshBuffer[j].colors[i*4*2+1] = color;
					m_meshBuffer[j].colors[i*4*2+2] = color;
					m_meshBuffer[j].colors[i*4*2+3] = color;
					m_meshBuffer[j].colors[i*4*2+4] = color;
					m_meshBuffer[j].colors[i*4*2+5] = color;
					m_meshBuffer[j].colors[i*4*2+6] = color;
					m_meshBuffer[j].colors[i*4*2+7] = color;
				}



				// 光の帯生存時間更新
				m_param[i].lifeSpanRate = m_param[i].lifeSpanRate - EffectHelper.GetRateDelta( m_param[i].lifeSpanSec );
				// A slot expires once its rate drops below 0. Its vertices are zeroed, so it
				// collapses to a point and Request may reuse it.
				if( m_param[i].lifeSpanRate < 0.0f )
				{
					// データ初期化
					for( int j=0 ; j<m_meshBuffer.Length ; j++ )
					{
						m_meshBuffer[j].vertices[i*4*2+0] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+1] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+2] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+3] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+4] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+5] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+6] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+7] = Vector3.zero;
					}
				}

				// Counts slots that were live at the start of this pass, including one that just
				// expired, so Kill comes on the following Update.
				aliveGrossCnt++;
			}
			

			for( int j=0 ; j<m_meshBuffer.Length ; j++ )
			{
				// Runs inside the slot loop, so the vertex and colour uploads repeat once per slot
				// on each Update.
				m_meshBuffer[j].UpdateVertices();
				m_meshBuffer[j].UpdateColors();
			}
		}
		
		// With no live slot the effect kills itself; Request must be called again to restart it.
		if( aliveGrossCnt == 0 ) { Kill(); }
	}


	/// <summary>
	/// Serializable parameter set held by reference. Request reads birthRate, the levels, lifetime,
	/// uvRect and color, and Update reads width and height.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float        birthRate;                      // 生成率.
		public float		width;							// 帯の幅.
		public float		height;							// 帯の高さ.
		/// <summary>
		/// Random range. Each draw is clamped to 0..1 and scales the band thickness up to a quarter
		/// of the height.
		/// </summary>
		public RangeF		grossWidthLevel;				// 帯の光の太さ.
		/// <summary>
		/// Random range clamped to 0..1; a draw of 1 makes the edges run parallel to the rectangle
		/// diagonal.
		/// </summary>
		public RangeF		slopeAngleLevel;				// 帯の背景傾斜具合.
		public RangeF		lifeSpanSec;					// 帯の生存時間.
		public UVRect[]		uvRect;							// 光の帯メッシュの描く矩形のUV.
		public ColorSet[]	color;							// 光の帯色.		
	}

	/// <summary>
	/// Per-slot state drawn at spawn; only lifeSpanRate changes afterwards, falling from 1 to below
	/// 0.
	/// </summary>
	public struct Param
	{
		public float	grossWidthLevel;		// 帯の光の太さ.
		public float	slopeAngleLevel;		// 帯の背景傾斜具合.
		public float	lifeSpanSec;			// 帯の生存時間.
		public float	lifeSpanRate;			// 帯の生存時間比率.
		public ColorSet	color;					// 光の帯色.
	}
}	
	
	
	
	
	
	
	
/// <summary>
/// Extends the band effect so that each band, when it expires, launches a flash billboard and a
/// ring billboard at the rectangle corner the bands sweep toward. The effect stays alive until both
/// the bands and these billboards are done. It reuses the base slot arrays and mesh buffers, and
/// adds one billboard index per band slot in each billboard builder.
/// </summary>
public class Effect2DDirection_CardGrossAndFlashBuilder : Effect2DDirection_CardGrossBuilder
{	
	//-------------------------------------------------------------------------
	// メンバ変数.
	protected PrimBillboardBuilder		m_primBillboardFlash;			// 光
	/// <summary>
	/// Indexed by band slot like the flash; drawn at the same spot and size but never rotated.
	/// </summary>
	protected PrimBillboardBuilder		m_primBillboardRipple;			// 円
	protected FlashRule					m_flashRule;									// 光りのエフェクトルール
	/// <summary>
	/// One entry per band slot, sized like m_param; a lifeSpanRate above 0 marks a live flash.
	/// </summary>
	protected FlashParam[]				m_flashParam;
	

	
	//-------------------------------------------------------------------------
	/*!
	@brief  破棄関数
	*/
	//-------------------------------------------------------------------------
	public override void Dest()
	{		
		// Base buffers are removed first, then both billboard builders. Requires Construct to have
		// run.
		base.Dest();

		m_primBillboardFlash.Dest();
		m_primBillboardRipple.Dest();
	}

	//-------------------------------------------------------------------------
	/*!
	@brief  構築関数[EffectMeshRenderer]
	@param[in]  grossCount		= 光の帯数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public override bool Construct( EffectMeshRenderer[] effectRenderer, int grossCount )
	{
		// Overrides the array path, so the base single-renderer overload also lands here through
		// virtual dispatch.
		if( effectRenderer == null ){ return false; }

		base.Construct( effectRenderer, grossCount );

		//-------------------------------------------------------------------------
		// 光りのコール初期化
		m_flashParam = new FlashParam[grossCount];
		// Same slot count as the bands, so band slot i and its flash share index i.
		for( int i=0 ; i<m_flashParam.Length ; i++ ){ m_flashParam[i].lifeSpanRate = 0.0f; }

		//-------------------------------------------------------------------------
		// 光りのメッシュ作成
		m_primBillboardFlash = new PrimBillboardBuilder();
		// Each billboard builder gets grossCount primitives, one per band slot.
		m_primBillboardFlash.Construct( effectRenderer, grossCount );

		m_primBillboardRipple = new PrimBillboardBuilder();
		m_primBillboardRipple.Construct( effectRenderer, grossCount );

		return true;
	}


	//-------------------------------------------------------------------------
	/*!
	@brief  光りのルール設定
	@param[in]  rule = エフェクトルール
	*/
	//-------------------------------------------------------------------------
	public virtual void SetFlashRule( FlashRule rule )
	{
		// Only the reference is stored. It must be set before any band can expire in Update,
		// because expiry reads size, lifetime, UVs and colours from it.
		m_flashRule = rule;
	}



	
	//-------------------------------------------------------------------------
	/*!
	@brief  キル関数
	@return 成功したらtrue.
	*/
	//-------------------------------------------------------------------------
	public override bool Kill()
	{
		if( !IsAlive() ){ return false; }


		// 光りメッシュ
		m_primBillboardFlash.Minimize();
		// Billboards are minimized and hidden like the band buffers, so the builder can be
		// requested again.
		m_primBillboardFlash.enabled = false;

		m_primBillboardRipple.Minimize();
		m_primBillboardRipple.enabled = false;



		// 光りの生存時間初期化.
		for( int i=0 ; i<m_flashParam.Length ; i++ ){ m_flashParam[i].lifeSpanRate = 0.0f; }

		// The base Kill still sees the effect alive, so it also clears the band buffers and slots
		// before resetting the alive flag.
		base.Kill();

		return true;
	}
	


	//-------------------------------------------------------------------------
	/*!
	@brief 更新関数
	*/
	//-------------------------------------------------------------------------
	public override void Update()
	{
		if( !IsAlive() ){ return; }


		//-------------------------------------------------------------------------
		// 光の帯の更新.
		int		aliveGrossCnt = 0;
		// The band pass repeats the base Update exactly, with flash creation added at expiry. Any
		// change to band geometry has to be made in both places to keep the two effects alike.
		Vector3   calcPos = -(Vector3.right * m_rule.width + Vector3.up * m_rule.height) * 0.5f;
		Quaternion	calcRot = Quaternion.Euler( m_rot );

		for( int i=0 ; i<m_param.Length ; i++ )
		{				
			if( m_param[i].lifeSpanRate > 0.0f )
			{
				Color		color = m_param[i].color.GetReverseLerp( m_param[i].lifeSpanRate );
							

				float	calcRate		= 1.0f - m_param[i].lifeSpanRate;					
				float	paramSlopeLevel	= -m_rule.height / m_rule.width * m_param[i].slopeAngleLevel;
				float	calcPosY;
				float	calcOffset		= m_param[i].grossWidthLevel * m_rule.height * 0.25f;
				

				/*	三角形のイメージ
				　　　最大値は遠い場合0.707(約0.7)		
				
				　　　／　	<- (1.0)		最大
				　　／		<- (0.7)		
				　／		<- (0.0)		最小
				 */







				// 外側
				calcPosY	= ( m_rule.height - paramSlopeLevel * m_rule.width + calcOffset ) * calcRate;
				
				

				Vector3 calcPos00 = new Vector2( 0.0f, 0.0f * m_rule.width + calcPosY );		// 左下
				Vector3 calcPos01 = new Vector2( m_rule.width, paramSlopeLevel * m_rule.width + calcPosY );	// 右上

				Vector3 calcPosR00 = new Vector2( -calcPosY / paramSlopeLevel,	0.0f );					// 交差点1
				Vector3 calcPosR01 = new Vector2( ( m_rule.height - calcPosY ) / paramSlopeLevel,	m_rule.height );		// 交差点2

				if( calcPos00.y < 0.0f ){ calcPos00.y = 0.0f; }
				if( calcPos00.x < 0.0f ){ calcPos00.x = 0.0f; }
				if( calcPos00.y > m_rule.height ){ calcPos00 = calcPosR01; }
				if( calcPos00.x > m_rule.width ){ calcPos00.x = m_rule.width; }

				if( calcPos01.y < 0.0f ){ calcPos01 = calcPosR00; }
				if( calcPos01.x < 0.0f ){ calcPos01.x = 0.0f; }
				if( calcPos01.y > m_rule.height ){ calcPos01.y = m_rule.height; }
				if( calcPos01.x > m_rule.width ){ calcPos01.x = m_rule.width; }


				// 内側
				calcPosY	= ( m_rule.height - paramSlopeLevel * m_rule.width + calcOffset ) * calcRate - calcOffset;
								

				Vector3 calcPos10 = new Vector2( 0.0f, 0.0f * m_rule.width + calcPosY );
				Vector3 calcPos11 = new Vector2( m_rule.width, paramSlopeLevel * m_rule.width + calcPosY );
				
				Vector3 calcPosR10 = new Vector2( -calcPosY / paramSlopeLevel,	0.0f );
				Vector3 calcPosR11 = new Vector2( ( m_rule.height - calcPosY) / paramSlopeLevel,	m_rule.height );

				if( calcPos10.y < 0.0f ){ calcPos10.y = 0.0f; }
				if( calcPos10.x < 0.0f ){ calcPos10.x = 0.0f; }
				if( calcPos10.y > m_rule.height ){ calcPos10 = calcPosR11; }
				if( calcPos10.x > m_rule.width ){ calcPos10.x = m_rule.width; }

				if( calcPos11.y < 0.0f ){ calcPos11 = calcPosR10; }
				if( calcPos11.x < 0.0f ){ calcPos11.x = 0.0f; }
				if( calcPos11.y > m_rule.height ){ calcPos11.y = m_rule.height; }
				if( calcPos11.x > m_rule.width ){ calcPos11.x = m_rule.width; }



				// vertices
				for( int j=0 ; j<m_meshBuffer.Length ; j++ )
				{
					m_meshBuffer[j].vertices[i*4*2+0] = m_pos + calcRot * (calcPos + calcPos00);
					m_meshBuffer[j].vertices[i*4*2+1] = m_pos + calcRot * (calcPos + calcPos01);
					m_meshBuffer[j].vertices[i*4*2+2] = m_pos + calcRot * (calcPos + (calcPos00 + calcPos10)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+3] = m_pos + calcRot * (calcPos + (calcPos01 + calcPos11)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+4] = m_pos + calcRot * (calcPos + (calcPos00 + calcPos10)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+5] = m_pos + calcRot * (calcPos + (calcPos01 + calcPos11)*0.5f);
					m_meshBuffer[j].vertices[i*4*2+6] = m_pos + calcRot * (calcPos + calcPos10);
					m_meshBuffer[j].vertices[i*4*2+7] = m_pos + calcRot * (calcPos + calcPos11);
					

					m_meshBuffer[j].colors[i*4*2+0] = color;
					m_meshBuffer[j].colors[i*4*2+1] = color;
					m_meshBuffer[j].colors[i*4*2+2] = color;
					m_meshBuffer[j].colors[i*4*2+3] = color;
					m_meshBuffer[j].colors[i*4*2+4] = color;
					m_meshBuffer[j].colors[i*4*2+5] = color;
					m_meshBuffer[j].colors[i*4*2+6] = color;
					m_meshBuffer[j].colors[i*4*2+7] = color;
				}



				// 光の帯生存時間更新
				m_param[i].lifeSpanRate = m_param[i].lifeSpanRate - EffectHelper.GetRateDelta( m_param[i].lifeSpanSec );
				// Besides zeroing the band, expiry starts this slot's flash and ring. A flash
				// still running in the slot is restarted from the beginning.
				if( m_param[i].lifeSpanRate < 0.0f )
				{
					// 光の帯データ初期化
					for( int j=0 ; j<m_meshBuffer.Length ; j++ )
					{
						m_meshBuffer[j].vertices[i*4*2+0] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+1] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+2] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+3] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+4] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+5] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+6] = Vector3.zero;
						m_meshBuffer[j].vertices[i*4*2+7] = Vector3.zero;
					}



					// 光りの生成.
					Vector3		flashPos = m_pos + calcRot * -calcPos;
					
					// flashPos is -calcPos rotated, which is the corner at (+width/2, +height/2)
					// from the centre and the last corner the band crosses. Example: width 4 and
					// height 2 place it 2 right and 1 up before rotation.
					m_flashParam[i].size				= m_flashRule.size.GetRandom();
					m_flashParam[i].lifeSpanSec			= m_flashRule.lifeSpanSec.GetRandom();
					// Rate 1 means the flash starts at zero size in the flash pass below, since
					// size scales with (1 - rate) squared.
					m_flashParam[i].lifeSpanRate		= 1.0f;

					// 光り
					m_primBillboardFlash.SetPos( i, flashPos );
					m_primBillboardFlash.SetUV( i, m_flashRule.flashUVRect );
					// The colour set here is overwritten later in this same Update by the flash
					// pass with a faded copy.
					m_primBillboardFlash.SetColor( i, m_flashRule.flashColor );
					m_primBillboardFlash.enabled = true;

					// 円
					m_primBillboardRipple.SetPos( i, flashPos );
					m_primBillboardRipple.SetUV( i, m_flashRule.rippleUVRect );
					m_primBillboardRipple.SetColor( i, m_flashRule.rippleColor );
					m_primBillboardRipple.enabled = true;
				}

				aliveGrossCnt++;
			}
			

			for( int j=0 ; j<m_meshBuffer.Length ; j++ )
			{
				m_meshBuffer[j].UpdateVertices();
				m_meshBuffer[j].UpdateColors();
			}
		}


		// Flash pass: runs over the same slot count and reads m_flashParam independently of the
		// band state.
		for( int i=0 ; i<m_param.Length ; i++ )
		{
			if( m_flashParam[i].lifeSpanRate > 0.0f )
			{
				Color		color;
				// Size grows with the square of the elapsed fraction. Example: rate 0.5 gives a
				// quarter of the full size, and rate 0.1 gives 0.81 of it.
				float		size	= m_flashParam[i].size * ( (1.0f-m_flashParam[i].lifeSpanRate) * (1.0f-m_flashParam[i].lifeSpanRate) ); 
				
				color			= m_flashRule.flashColor;
				// Alpha stays at the rule's alpha until the rate falls to 1/3, then fades linearly
				// to 0. Example: rate 0.2 keeps 0.6 of it.
				color.a			*= Mathf.Min( 1.0f, m_flashParam[i].lifeSpanRate * 3.0f );
				// The flash angle runs from 120 down to 0 over its life, while the ring stays
				// unrotated.
				m_primBillboardFlash.SetRot( i, 120.0f * m_flashParam[i].lifeSpanRate );
				m_primBillboardFlash.SetWidth( i, size );
				m_primBillboardFlash.SetHeight( i, size );
				// i is below m_param.Length, so the modulo leaves it unchanged.
				m_primBillboardFlash.SetColor( i%(m_param.Length), color );

				color			= m_flashRule.rippleColor;
				color.a			*= Mathf.Min( 1.0f, m_flashParam[i].lifeSpanRate * 3.0f );
				m_primBillboardRipple.SetRot( i, 0.0f );
				m_primBillboardRipple.SetWidth( i, size );
				m_primBillboardRipple.SetHeight( i, size );
				m_primBillboardRipple.SetColor( i%(m_param.Length), color );


				m_flashParam[i].lifeSpanRate = m_flashParam[i].lifeSpanRate - EffectHelper.GetRateDelta( m_flashParam[i].lifeSpanSec );
				// On expiry both primitives shrink to zero size; they stay enabled until Kill.
				if( m_flashParam[i].lifeSpanRate < 0.0f )
				{
					m_primBillboardFlash.SetWidth( i, 0.0f );
					m_primBillboardFlash.SetHeight( i, 0.0f );

					m_primBillboardRipple.SetWidth( i, 0.0f );
					m_primBillboardRipple.SetHeight( i, 0.0f );
				}

				// Live flashes count toward the same total as bands, so Kill waits until the last
				// flash has expired.
				aliveGrossCnt++;
			}
		}
		// Both billboard builders are updated once per call, after all slots have been written.
		m_primBillboardRipple.Update();
		m_primBillboardFlash.Update();


		if( aliveGrossCnt == 0 ) { Kill(); }
	}
	
	
	
	/// <summary>
	/// Serializable flash settings. size and lifeSpanSec are drawn per flash at band expiry, while
	/// the colours and UV rects are shared by every flash.
	/// </summary>
	[System.Serializable]
	public class FlashRule
	{
		//-------------------------------------------------------------------------
		// 光りの表示用.
		public	RangeF		size;				
		public	RangeF		lifeSpanSec;		// 生存時間
		public	UVRect		flashUVRect;		// 光りメッシュの描く矩形のUV
		public	Color		flashColor;			// 光りの色
		public	UVRect		rippleUVRect;		// 円メッシュの描く矩形のUV
		public	Color		rippleColor;		// 円の色
	}
	
	/// <summary>
	/// Per-slot flash state; size is the full size, reached as the rate approaches 0.
	/// </summary>
	public struct FlashParam
	{
		public float			size;				// 光りの幅.
		public float			lifeSpanSec;		// 光りの生存時間.
		public float			lifeSpanRate;		// 光りの生存時間比率.
	}
}
