/*
 * Builds a flat quad shadow on the ground under a point, growing and darkening as the point nears
 * the ground. Setters store position, size, ground height, colour and UV and raise dirty flags.
 * Update rebuilds only the flagged parts in every renderer's buffer, doing vertices before colour
 * because the alpha depends on the scale the vertex pass derives. Request and Kill switch the
 * buffers on and off, while Hide and Show blank the quad and later restore it without ending the
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;

//************************************************************
// 擬似シャドウ表現を利用するためのメッシュを構築
//************************************************************
public class EffectBlobShadowBuilder : EffectBuilderBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;

	/// <summary>
	/// The start height of 9999 sits far above any ground, so until SetPos is called the shadow
	/// takes its smallest, faintest setting.
	/// </summary>
	protected Vector3 m_pos = new Vector3( 0f , 9999f , 0f );
	protected float m_size = 3f;
	protected Color m_color = Color.black;
	protected float m_height;
	/// <summary>
	/// Nearness factor from 0 (far) to 1 (touching or below ground), shared by the vertex and
	/// colour passes.
	/// </summary>
	protected float m_scale;
	protected   bool m_changeVertices;
	protected UVRect m_UV = new UVRect( 0f , 1f , 0.125f , -0.125f );
	protected bool m_changeUV;
	protected bool m_changeColor;
    protected bool m_isHide;	//非表示チェック用

	public void SetPos( Vector3 pos )
	{
		if( m_pos != pos )
		{
			m_pos = pos;
			m_changeVertices = true;
		}
	}

	public void SetSize( float size )
	{
		if( m_size != size )
		{
			m_size = size;
			m_changeVertices = true;
		}
	}

	/// <summary>
	/// Stores the colour and marks it to be applied on the next update.
	/// </summary>
	public void SetColor( Color color )
	{
		m_color = color;
		m_changeColor = true;
	}

	public void SetUV( UVRect UV )
	{
		m_UV = UV;
		m_changeUV = true;
	}

	public void SetGroundHeight( float height )
	{
		if( m_height != height )
		{
			m_height = height;
			m_changeVertices = true;
			m_changeColor = true;
		}
	}

	//************************************************************
	// 構築
	//************************************************************
	public bool Construct( EffectMeshRenderer effectRenderer )
	{
		// 設定保存など
		if( effectRenderer == null ) { return false; }
		EffectMeshRenderer[] effectRendererArray = new EffectMeshRenderer[]{ effectRenderer };
		return Construct( effectRendererArray );
	}

	//************************************************************
	// 構築
	//************************************************************
	public bool Construct( EffectMeshRenderer[] effectRenderer )
	{
		// 設定保存など
		if( effectRenderer == null ) { return false; }
		
		// 頂点数計算
		int verticesCount = 4;
		
		//各useProceduralCamにVertex情報を設定
		m_effectRenderer  = effectRenderer;
		m_meshBuffer      = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			m_meshBuffer[i] = m_effectRenderer[i].AddBuffer( verticesCount , 6 );
			m_meshBuffer[i].triIndices[0] = 0;
			m_meshBuffer[i].triIndices[1] = 2;
			m_meshBuffer[i].triIndices[2] = 1;
			// Indices come out as (0, 2, 1) and (1, 2, 3), two triangles covering the quad whose
			// corners Update places.
			m_meshBuffer[i].triIndices[3] = m_meshBuffer[i].triIndices[2];
			m_meshBuffer[i].triIndices[4] = m_meshBuffer[i].triIndices[1];
			m_meshBuffer[i].triIndices[5] = m_meshBuffer[i].triIndices[1] + 1;
			
			m_meshBuffer[i].UpdateTriIndices();
		}
		
		m_changeVertices = true;
		m_changeUV       = true;
		m_changeColor    = true;

		return true;
	}

	//************************************************************
	// 消滅
	//************************************************************
	public void Dest()
	{
		for( int i = 0 ; i < m_meshBuffer.Length ; i++ )
		{
			m_meshBuffer[i].Remove();
		}
	}

	//************************************************************
	// Kill
	//************************************************************
	public override bool Kill()
	{
		if( IsAlive() == false )
		{
			return false;
		}
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled = false;
		}
		// Rebuild flags are raised so the first live Update after a new Request writes vertices
		// and colours again.
		m_changeVertices = true;
		m_changeColor = true;
		base.Kill();
		return true;
	}

	//************************************************************
	// Request
	//************************************************************
	public override bool Request()
	{
		// Requesting an already live shadow is refused with false; a fresh request resets m_scale
		// to 0 so a changed scale re-triggers the colour pass.
		if( IsAlive() == true )
		{
			return false;
		}
        m_isHide = false;
		m_isAlive = true;
		
		m_scale = 0;
		
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			m_meshBuffer[i].enabled = true;
		}
		return true;
	}

    //************************************************************
    // 非表示か
    //************************************************************
    public bool IsHide()
    {
        return m_isHide;
    }

	//************************************************************
	// 非表示
	//************************************************************
	public void Hide()
	{
		if( IsAlive() == false )
		{
			return;
		}
		if( IsHide() != false )
		{
			return;
		}
		// Hiding zeroes every corner and makes every colour clear; Update then skips the quad, so
		// flags raised meanwhile stay pending until Show.
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			m_meshBuffer[i].vertices[0] = Vector3.zero;
            m_meshBuffer[i].vertices[1] = Vector3.zero;
            m_meshBuffer[i].vertices[2] = Vector3.zero;
            m_meshBuffer[i].vertices[3] = Vector3.zero;

            m_meshBuffer[i].colors[0] = Color.clear;
            m_meshBuffer[i].colors[1] = Color.clear;
            m_meshBuffer[i].colors[2] = Color.clear;
            m_meshBuffer[i].colors[3] = Color.clear;

			m_meshBuffer[i].UpdateVertices();
			m_meshBuffer[i].UpdateColors();
		}
        m_isHide = true;
	}
    //************************************************************
    // 表示
    //************************************************************
    public void Show()
    {
        if (IsAlive() == false)
        {
            return;
        }
        if( IsHide() == false )
        {
            return;
        }
        //ちゃんと書き直す
        this.m_changeVertices = true;
        this.m_changeColor = true;

        // Show only raises flags; the quad reappears on the next Update, which rebuilds vertices
        // and colours from the stored values.
        this.m_isHide = false;
    }

	//************************************************************
	// 更新
	//************************************************************
	public void Update()
	{
		if( IsAlive() == false )
		{
			return;
		}

        if(this.IsHide() == true)
        {//非表示なら何もしない
            return;
        }

		if( m_changeVertices )
		{
			float distance = m_pos.y - m_height;
			
			// The height above ground is divided by 1.5 × size, then inverted and clamped: with
			// size 3, a height of 1.5 gives 1 − 1.5/4.5 = 2/3, and any height of 4.5 or more gives
			// 0.
			float scale = distance / ( m_size * 1.5f );
			if( scale < 0f )
			{
				// A point below the ground counts as touching it.
				scale = 1f;
			}
			else
			{
				scale = Mathf.Clamp( 1f - scale , 0f , 1f );
			}
			
			if( m_scale != scale )
			{
				m_changeColor = true;
			}
			
			m_scale = scale;
			
			// Half the side length scales from 25% to 100% of size: with size 3 and scale 2/3, 3 ×
			// 0.75 × 0.5 puts corners 1.125 either side of the point in x and z.
			float s = m_size * ( m_scale*0.75f + 0.25f );
			s *= 0.5f;

			// Corners lie at ground height, not at the point's height, ordered to match the
			// indices set in Construct.
			Vector3 pos0 = new Vector3( m_pos.x - s , m_height , m_pos.z - s );
            Vector3 pos1 = new Vector3( m_pos.x + s , m_height , m_pos.z - s );
            Vector3 pos2 = new Vector3( m_pos.x - s , m_height , m_pos.z + s );
            Vector3 pos3 = new Vector3( m_pos.x + s , m_height , m_pos.z + s );
			
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				m_meshBuffer[i].vertices[0] = pos0;
				m_meshBuffer[i].vertices[1] = pos1;
                m_meshBuffer[i].vertices[2] = pos2;
                m_meshBuffer[i].vertices[3] = pos3;
				m_meshBuffer[i].UpdateVertices();
			}
			
			m_changeVertices = false;
		}
		
		if( m_changeColor )
		{
			// A far shadow keeps half its alpha and a touching one all of it; scale 2/3 gives 0.5
			// × 2/3 + 0.5 ≈ 0.83 of the colour's alpha.
			float addScale = ( m_scale*0.50f + 0.50f );
			
			Color color = m_color;
			color.a *= addScale;
			
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				m_meshBuffer[i].colors[0] = color;
				m_meshBuffer[i].colors[1] = color;
				m_meshBuffer[i].colors[2] = color;
				m_meshBuffer[i].colors[3] = color;
				m_meshBuffer[i].UpdateColors();
			}
			
			m_changeColor = false;
		}
		
		if( m_changeUV )
		{
			// Corner 0 maps to the rect origin and corner 3 to origin plus size, matching the
			// vertex order above.
			Vector2 uv0 = new Vector2( m_UV.calcU                   , m_UV.calcV );
			Vector2 uv1 = new Vector2( m_UV.calcU + m_UV.calcUSize , m_UV.calcV );
			Vector2 uv2 = new Vector2( m_UV.calcU                   , m_UV.calcV + m_UV.calcVSize );
			Vector2 uv3 = new Vector2( m_UV.calcU + m_UV.calcUSize , m_UV.calcV + m_UV.calcVSize );
			
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				//それぞれに適用
				m_meshBuffer[i].UVs[0] = uv0;
				m_meshBuffer[i].UVs[1] = uv1;
                m_meshBuffer[i].UVs[2] = uv2;
                m_meshBuffer[i].UVs[3] = uv3;
				m_meshBuffer[i].UpdateUVs();
			}
			m_changeUV = false;
		}
	}

}
