/*
 * Builds camera-facing quads (billboards) for effects and keeps their vertex, UV and color data in
 * mesh buffers taken from one or more EffectMeshRenderer instances. Construct must run first: it
 * stores the per-billboard settings, takes a buffer sized for four vertices and six indices per
 * billboard from each renderer, and fixes the triangle indices once. The setters only edit
 * BillboardData entries and raise per-billboard and builder-wide dirty flags. Update then reads
 * the current camera axes, rebuilds only the dirty vertices, UVs and colors, and writes identical
 * data into every renderer's buffer. Dest hands the buffers back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// ビルボード生成
/// </summary>
public class PrimBillboardBuilder
{
	/// <summary>
	/// Renderers whose buffers receive identical copies of every quad; entry 0 alone decides
	/// whether Update runs at all.
	/// </summary>
	protected EffectMeshRenderer[]						m_effectRenderer		= null;
	/// <summary>
	/// One buffer per renderer, in the same order as m_effectRenderer.
	/// </summary>
	protected EffectMeshRenderer.MeshBuffer[]			m_meshBuffer			= null;
	/// <summary>
	/// Per-billboard settings; billboard i owns vertices i*4 to i*4+3 and indices i*6 to i*6+5 in
	/// every buffer.
	/// </summary>
	protected BillboardData[]							m_billboardData			= null;

	/// <summary>
	/// Builder-wide dirty flags that let Update skip a whole pass. The per-billboard flags then
	/// pick which quads get rewritten.
	/// </summary>
	protected bool										m_changeUV				= false;
	protected bool										m_changeColor			= false;
	protected bool										m_changeVertices		= false;

	/// <summary>
	/// Camera axes seen on the last Update. Any change marks every quad's vertices dirty, because
	/// the quads are built from these axes.
	/// </summary>
	protected Vector3									m_backUpCameraDir		= Vector3.zero;
	protected Vector3									m_backUpCameraRight		= Vector3.zero;

	/// <summary>
	/// Multiplied into every corner color when colors are written, so changing it marks every
	/// billboard's colors dirty.
	/// </summary>
	protected Color										m_colorScale			= Color.white;



	//--------------------------------
	//
	// 外部用
	//
	//--------------------------------
	/// <summary>
	/// ビルボード数
	/// </summary>
	public int						m_billboardCount { get; set; }

	/// <summary>
	/// 有効フラグ(表示非表示の切り替えにどうぞ)
	/// </summary>
	public bool enabled
	{
		// Reads buffer 0 only, so this throws before Construct has run.
		get
		{
			return m_meshBuffer[0].enabled;
		}
		set
		{
			// Compares against buffer 0 alone and, on a change, sets the same value on every
			// buffer.
			if( m_meshBuffer[0].enabled != value )
			{
				for( int i = 0; i < m_effectRenderer.Length; i++ )
				{
					m_meshBuffer[i].enabled = value;
				}
			}
		}
	}



	//--------------------------------
	//
	// SET/GET
	//
	//--------------------------------
	///////////////////////////////////////////////////////////////////////////////
	//　パラメータ
	///////////////////////////////////////////////////////////////////////////////
	public void SetType( int index, TYPE value )
	{
		// Only a real change marks the quad dirty, so setting the same value each frame costs
		// nothing. SetAnchor and SetPos follow the same rule, while the later setters always mark
		// the quad dirty.
		if( m_billboardData[index].type != value )
		{
			m_billboardData[index].type				= value;
			m_billboardData[index].changeVertices	= true;
			m_changeVertices						= true;
		}
	}

	public void SetAnchor( int index, ANCHOR value )
	{
		if( m_billboardData[index].anchor != value )
		{
			m_billboardData[index].anchor			= value;
			m_billboardData[index].changeVertices	= true;
			m_changeVertices						= true;
		}
	}

	public void SetPos( int index, Vector3 value )
	{
		if( m_billboardData[index].pos == value ) return;
		m_billboardData[index].pos				= value;
		m_billboardData[index].changeVertices	= true;
		m_changeVertices						= true;
	}

	public Vector3 GetPos( int index )
	{
		return m_billboardData[index].pos;
	}

	public void SetRot( int index, float value )
	{
		m_billboardData[index].rot				= value;
		m_billboardData[index].changeVertices	= true;
		m_changeVertices						= true;
	}

	public float GetRot( int index )
	{
		return m_billboardData[index].rot;
	}

	public void SetWidth( int index, float value )
	{
		m_billboardData[index].width			= value;
		m_billboardData[index].changeVertices	= true;
		m_changeVertices						= true;
	}

	public void SetHeight( int index, float value )
	{
		m_billboardData[index].height			= value;
		m_billboardData[index].changeVertices	= true;
		m_changeVertices						= true;
	}

	public void SetFixedRotAspectFlg( int index, bool value )
	{
		m_billboardData[index].isFixedRotAspect	= value;
		m_billboardData[index].changeVertices	= true;
		m_changeVertices						= true;
	}



	///////////////////////////////////////////////////////////////////////////////
	// UV
	///////////////////////////////////////////////////////////////////////////////
	public void SetUV( int index, UVRect value )
	{
		m_billboardData[index].UV				= value;
		m_billboardData[index].changeUV			= true;
		m_changeUV								= true;
	}



	///////////////////////////////////////////////////////////////////////////////
	//　カラー
	///////////////////////////////////////////////////////////////////////////////
	public void SetColor( int index, Color value )
	{
		// The same color goes to all four corners. Nothing is uploaded until Update runs.
		m_billboardData[index].colorLT	= value;
		m_billboardData[index].colorRT	= value;
		m_billboardData[index].colorLB	= value;
		m_billboardData[index].colorRB	= value;

		m_billboardData[index].changeColor	= true;
		m_changeColor						= true;
	}

	public void SetColor( int index, Color[] value )
	{
		// Needs at least four entries, in the order left-top, right-top, left-bottom,
		// right-bottom.
		m_billboardData[index].colorLT	= value[0];
		m_billboardData[index].colorRT	= value[1];
		m_billboardData[index].colorLB	= value[2];
		m_billboardData[index].colorRB	= value[3];

		m_billboardData[index].changeColor	= true;
		m_changeColor						= true;
	}

	public void SetColor( int index, int colorIndex, Color value )
	{
		// Indices 0 to 2 pick LT, RT and LB. Any other value, such as 3, -1 or 7, falls to RB.
		switch( colorIndex )
		{
		case 0: m_billboardData[index].colorLT	= value; break;
		case 1: m_billboardData[index].colorRT	= value; break;
		case 2: m_billboardData[index].colorLB	= value; break;
		default: m_billboardData[index].colorRB	= value; break;
		}

		m_billboardData[index].changeColor	= true;
		m_changeColor						= true;
	}



	//---------------
	// アルファ
	//---------------
	public void SetAlpha( int index, float value )
	{
		// Changes alpha only and keeps each corner's RGB.
		m_billboardData[index].colorLT.a	= value;
		m_billboardData[index].colorRT.a	= value;
		m_billboardData[index].colorLB.a	= value;
		m_billboardData[index].colorRB.a	= value;

		m_billboardData[index].changeColor	= true;
		m_changeColor						= true;
	}

	public void SetAlpha( int index, float[] value )
	{
		m_billboardData[index].colorLT.a	= value[0];
		m_billboardData[index].colorRT.a	= value[1];
		m_billboardData[index].colorLB.a	= value[2];
		m_billboardData[index].colorRB.a	= value[3];

		m_billboardData[index].changeColor	= true;
		m_changeColor						= true;
	}

	public void SetAlpha( int index, int colorIndex, float value )
	{
		switch( colorIndex )
		{
		// Uses the same index mapping as the single-corner SetColor: anything outside 0 to 2
		// writes RB.
		case 0: m_billboardData[index].colorLT.a	= value; break;
		case 1: m_billboardData[index].colorRT.a	= value; break;
		case 2: m_billboardData[index].colorLB.a	= value; break;
		default: m_billboardData[index].colorRB.a	= value; break;
		}

		m_billboardData[index].changeColor	= true;
		m_changeColor						= true;
	}



	//---------------
	// カラースケール
	//---------------
	public void SetColorScale( Color value )
	{
		if( m_colorScale == value ) return;
		m_colorScale	= value;

		// The scale is applied in Update rather than stored in the corner colors, so every
		// billboard must be rewritten for the new value to appear.
		for( int i = 0; i < m_billboardCount; i++ )
		{
			m_billboardData[i].changeColor = true;
		}
		m_changeColor = true;
	}



	//--------------------------------
	//
	// コンストラクト
	//
	//--------------------------------
	/// <summary>
	/// 生成
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer, int billboardCount )
	{
		// Single-renderer form: wraps the renderer in a one-element array and passes it on. Every
		// Construct overload ends in the array/array version.
		if( effectRenderer == null ) return false;
		if( billboardCount <= 0 ) return false;

		EffectMeshRenderer[] renderer	= new EffectMeshRenderer[1];
		renderer[0] = effectRenderer;
		return Construct( renderer, billboardCount );
	}

	public bool Construct( EffectMeshRenderer effectRenderer, BillboardData[] billboardData )
	{
		if( effectRenderer == null ) return false;
		if( billboardData == null ) return false;
		if( billboardData.Length <= 0 ) return false;

		EffectMeshRenderer[] renderer	= new EffectMeshRenderer[1];
		renderer[0] = effectRenderer;
		return Construct( renderer, billboardData );
	}

	public bool Construct( EffectMeshRenderer[] effectRenderer, int billboardCount )
	{
		if( effectRenderer == null ) return false;
		if( billboardCount <= 0 ) return false;

		// Makes one default BillboardData per slot. The defaults are a zero-size white quad that
		// faces the camera and is anchored at its center.
		BillboardData[] data = new BillboardData[billboardCount];
		for( int i = 0; i < billboardCount; i++ )
		{
			data[i] = new BillboardData();
		}
		return Construct( effectRenderer, data );
	}



	//--------------------------------
	/// <summary>
	/// 生成
	/// </summary>
	//--------------------------------
	public bool Construct( EffectMeshRenderer[] effectRenderer, BillboardData[] billboardData )
	{
		if( effectRenderer == null ) return false;
		if( billboardData == null ) return false;
		if( billboardData.Length <= 0 ) return false;

		// Stores the caller's array itself rather than a copy. Later direct edits to its entries
		// therefore affect the quads, but they only show after a setter or camera change marks
		// them dirty.
		m_billboardCount		= billboardData.Length;
		m_billboardData			= billboardData;
		m_effectRenderer		= effectRenderer;

		int i;
		m_meshBuffer			= new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for( i = 0; i < m_effectRenderer.Length; i++ )
		{
			// Each renderer gets its own buffer with four vertices and six triangle indices per
			// billboard.
			m_meshBuffer[i] = m_effectRenderer[i].AddBuffer( m_billboardCount * 4, m_billboardCount * 6 );
		}

		for( i = 0; i < m_billboardCount; i++ )
		{
			int tri	= i * 6;
			int vtx	= i * 4;
			for( int j = 0; j < m_effectRenderer.Length; j++ )
			{
				// Vertex order is 0 left-top, 1 right-top, 2 left-bottom, 3 right-bottom. The two
				// triangles are (0,2,1) and (1,2,3), built from the first three entries. For
				// example, billboard 1 gets indices 4,6,5,5,6,7.
				m_meshBuffer[j].triIndices[tri + 0] = vtx + 0;
				m_meshBuffer[j].triIndices[tri + 1] = vtx + 2;
				m_meshBuffer[j].triIndices[tri + 2] = vtx + 1;
				m_meshBuffer[j].triIndices[tri + 3] = m_meshBuffer[j].triIndices[tri + 2];
				m_meshBuffer[j].triIndices[tri + 4] = m_meshBuffer[j].triIndices[tri + 1];
				m_meshBuffer[j].triIndices[tri + 5] = m_meshBuffer[j].triIndices[tri + 1] + 1;
			}
			// Marks everything dirty so the first successful Update fills every vertex, UV and
			// color.
			m_billboardData[i].changeVertices	= true;
			m_billboardData[i].changeUV			= true;
			m_billboardData[i].changeColor		= true;
		}
		for( i = 0; i < m_effectRenderer.Length; i++ )
		{
			m_meshBuffer[i].UpdateTriIndices();
		}

		m_changeVertices	= true;
		m_changeUV			= true;
		m_changeColor		= true;

		// A sentinel no real camera axis can equal, so the first Update always records the camera
		// axes.
		m_backUpCameraDir = Vector3.one * 9999.0f;
		return true;
	}



	//--------------------------------
	//
	// デストラクト
	//
	//--------------------------------
	/// <summary>
	/// 破棄
	/// </summary>
	public void Dest()
	{
		// Requires a prior Construct. The buffers are removed, but the fields keep their
		// references.
		for( int i = 0; i < m_effectRenderer.Length; i++ )
		{
			m_meshBuffer[i].Remove();
		}
	}

	/// <summary>
	/// 縮小
	/// </summary>
	public void Minimize()
	{
		for( int i = 0; i < m_billboardCount; i++ )
		{
			// Collapses every quad to a zero-size point at the origin, which hides it without
			// releasing buffers. Update runs at once, but if it exits early the dirty flags stay
			// set and the change shows on a later Update.
			SetPos( i, Vector3.zero );
			SetWidth( i, 0.0f );
			SetHeight( i, 0.0f );
		}
		Update();
	}



	//--------------------------------
	//
	//　更新
	//
	//--------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// Exits before Construct, while renderer 0 is not rendering, or when no camera is
		// available. In each case the dirty flags stay set, so pending changes are kept until a
		// later call.
		if( m_effectRenderer == null ) return;
		if( !m_effectRenderer[0].RenderFlg ) return;

		Camera cam = EffectHelper.GetNowCamera();
		if( cam == null ) return;

		int i;
		// The rows of worldToCameraMatrix give the camera's right, up and z axes in world space.
		Matrix4x4 mat		= cam.worldToCameraMatrix;
		Vector4 row			= mat.GetRow( 2 );
		Vector3 cameraDir	= new Vector3( row.x, row.y, row.z );
		row					= mat.GetRow( 0 );
		Vector3 cameraRight	= new Vector3( row.x, row.y, row.z );
		// Exact comparison: the smallest turn or roll triggers a full vertex rebuild.
		if( cameraDir != m_backUpCameraDir || cameraRight != m_backUpCameraRight )
		{
			m_changeVertices = true;
			m_backUpCameraDir = cameraDir;
			m_backUpCameraRight = cameraRight;
			for( i = 0; i < m_billboardCount; i++ )
			{
				m_billboardData[i].changeVertices = true;
			}
		}



		// 頂点更新
		if( m_changeVertices )
		{
			// The second row gives the camera's up axis; with the right axis it spans the plane
			// the quads face.
			row					= mat.GetRow( 1 );
			Vector3 cameraUp	= new Vector3( row.x, row.y, row.z );

			// Example for an XY quad with width 2, height 1, no rotation and camera right (1,0,0),
			// up (0,1,0) at the origin. Corners are (-2,1), (2,1), (-2,-1) and (2,-1). Width and
			// height are therefore half-extents.
			for( i = 0; i < m_billboardCount; i++ )
			{
				if( m_billboardData[i].changeVertices )
				{
					int vtx					= i * 4;
					Vector3 right			= Vector3.zero;
					Vector3 up				= Vector3.zero;
					Vector3 pos				= m_billboardData[i].pos;
					if( m_billboardData[i].isFixedRotAspect )
					{
						// XY faces the camera fully and rolls about the camera's z axis. Rotation
						// values are in degrees.
						switch( m_billboardData[i].type )
						{
						case TYPE.XY:
							right	= cameraRight * m_billboardData[i].width;
							up		= cameraUp * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Quaternion q	= Quaternion.AngleAxis( m_billboardData[i].rot, cameraDir );
								right			= q * right;
								up				= q * up;
							}
							break;

						// X locks the horizontal edge to world X while the vertical edge follows
						// the camera. The roll axis drops its x component.
						case TYPE.X:
							right	= Vector3.right * m_billboardData[i].width;
							up		= cameraUp * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Vector3 axis	= cameraDir;
								axis.x			= 0.0f;
								Quaternion q	= Quaternion.AngleAxis( m_billboardData[i].rot, axis );
								right			= q * right;
								up				= q * up;
							}
							break;

						// Y locks the vertical edge to world up while the horizontal edge turns
						// with the camera. The roll axis drops its y component.
						case TYPE.Y:
							right	= cameraRight * m_billboardData[i].width;
							up		= Vector3.up * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Vector3 axis	= cameraDir;
								axis.y			= 0.0f;
								Quaternion q	= Quaternion.AngleAxis( m_billboardData[i].rot, axis );
								right			= q * right;
								up				= q * up;
							}
							break;

						// NONE, or any other value, gives a quad fixed in the world XY plane,
						// rotated about world Z.
						default:
							right	= Vector3.right * m_billboardData[i].width;
							up		= Vector3.up * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Quaternion q	= Quaternion.Euler( Vector3.forward * m_billboardData[i].rot );
								right			= q * right;
								up				= q * up;
							}
							break;
						}
					}
					else
					{
						switch( m_billboardData[i].type )
						{
						case TYPE.XY:
							right	= cameraRight * m_billboardData[i].width;
							up		= cameraUp * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Quaternion q	= Quaternion.AngleAxis( m_billboardData[i].rot, cameraDir );
								right			= q * right;
								up				= q * up;
							}
							break;

						case TYPE.X:
							right	= Vector3.right * m_billboardData[i].width;
							up		= cameraUp * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Vector3 axis	= cameraDir;
								axis.x			= 0.0f;
								Quaternion q	= Quaternion.AngleAxis( m_billboardData[i].rot, axis );
								right			= q * right;
								up				= q * up;
							}
							break;

						case TYPE.Y:
							right	= cameraRight * m_billboardData[i].width;
							up		= Vector3.up * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Vector3 axis	= cameraDir;
								axis.y			= 0.0f;
								Quaternion q	= Quaternion.AngleAxis( m_billboardData[i].rot, axis );
								right			= q * right;
								up				= q * up;
							}
							break;

						default:
							right	= Vector3.right * m_billboardData[i].width;
							up		= Vector3.up * m_billboardData[i].height;
							if( m_billboardData[i].rot != 0.0f )
							{
								Quaternion q	= Quaternion.Euler( Vector3.forward * m_billboardData[i].rot );
								right			= q * right;
								up				= q * up;
							}
							break;
						}
					}
					// TOP moves the center down by the half-height so the top edge sits at pos.
					// For example, height 1 and pos.y 5 put the center at 4 and the top edge at 5.
					// BOTTOM does the reverse, and CENTER and MAX leave pos as is.
					switch( m_billboardData[i].anchor )
					{
					case ANCHOR.TOP:
						pos = m_billboardData[i].pos - up;
						break;
					case ANCHOR.BOTTOM:
						pos = m_billboardData[i].pos + up;
						break;
					}
					
					for( int j = 0; j < m_effectRenderer.Length; j++ )
					{
						// The same corners are copied into every renderer's buffer. Their order
						// must match the indices set in Construct.
						m_meshBuffer[j].vertices[vtx + 0] = -right + up + pos;
						m_meshBuffer[j].vertices[vtx + 1] =  right + up + pos;
						m_meshBuffer[j].vertices[vtx + 2] = -right + -up + pos;
						m_meshBuffer[j].vertices[vtx + 3] =  right + -up + pos;
					}
					m_billboardData[i].changeVertices = false;
				}
			}
			// Each buffer's update call runs after all quads are written, so each pass ends with
			// one call per buffer.
			for( i = 0; i < m_effectRenderer.Length; i++ )
			{
				m_meshBuffer[i].UpdateVertices();
			}
			m_changeVertices = false;
		}



		// UV更新
		if( m_changeUV )
		{
			for( i = 0; i < m_billboardCount; i++ )
			{
				if( m_billboardData[i].changeUV )
				{
					int vtx		= i * 4;
					for( int j = 0; j < m_effectRenderer.Length; j++ )
					{
						// Corner UVs follow the vertex order, with y growing toward the bottom
						// row. For example, calcX 0.25, calcY 0.5, calcWidth 0.25 and calcHeight
						// 0.5 give the right-bottom corner (0.5, 1.0).
						m_meshBuffer[j].UVs[vtx + 0].x = m_billboardData[i].UV.calcX;
						m_meshBuffer[j].UVs[vtx + 0].y = m_billboardData[i].UV.calcY;

						m_meshBuffer[j].UVs[vtx + 1].x = m_billboardData[i].UV.calcX + m_billboardData[i].UV.calcWidth;
						m_meshBuffer[j].UVs[vtx + 1].y = m_billboardData[i].UV.calcY;

						m_meshBuffer[j].UVs[vtx + 2].x = m_billboardData[i].UV.calcX;
						m_meshBuffer[j].UVs[vtx + 2].y = m_billboardData[i].UV.calcY + m_billboardData[i].UV.calcHeight;

						m_meshBuffer[j].UVs[vtx + 3].x = m_billboardData[i].UV.calcX + m_billboardData[i].UV.calcWidth;
						m_meshBuffer[j].UVs[vtx + 3].y = m_billboardData[i].UV.calcY + m_billboardData[i].UV.calcHeight;
					}
					m_billboardData[i].changeUV = false;
				}
			}
			for( i = 0; i < m_effectRenderer.Length; i++ )
			{
				m_meshBuffer[i].UpdateUVs();
			}
			m_changeUV = false;
		}



		// カラー更新
		if( m_changeColor )
		{
			for( i = 0; i < m_billboardCount; i++ )
			{
				if( m_billboardData[i].changeColor )
				{
					int vtx		= i * 4;
					for( int j = 0; j < m_effectRenderer.Length; j++ )
					{
						// Multiplication is per component. For example, corner (1,1,1,0.8) times
						// scale (1,0.5,0.5,0.5) gives (1,0.5,0.5,0.4).
						m_meshBuffer[j].colors[vtx + 0] = m_billboardData[i].colorLT * m_colorScale;
						m_meshBuffer[j].colors[vtx + 1] = m_billboardData[i].colorRT * m_colorScale;
						m_meshBuffer[j].colors[vtx + 2] = m_billboardData[i].colorLB * m_colorScale;
						m_meshBuffer[j].colors[vtx + 3] = m_billboardData[i].colorRB * m_colorScale;
					}
					m_billboardData[i].changeColor = false;
				}
			}
			for( i = 0; i < m_effectRenderer.Length; i++ )
			{
				m_meshBuffer[i].UpdateColors();
			}
			m_changeColor = false;
		}
	}



	/// <summary>
	/// Settings for one billboard. The dirty flags are auto-properties, so Unity's serializer does
	/// not save them; Construct sets them all to true.
	/// </summary>
	[Serializable]
	public class BillboardData
	{
		public TYPE				type			= TYPE.XY;
		public ANCHOR			anchor			= ANCHOR.CENTER;
		public Vector3			pos				= Vector3.zero;
		public float			width			= 0.0f;
		public float			height			= 0.0f;
		public UVRect			UV				= new UVRect();
		public float			rot				= 0.0f;
		public Color			colorLT			= Color.white;
		public Color			colorRT			= Color.white;
		public Color			colorLB			= Color.white;
		public Color			colorRB			= Color.white;
		public bool				isFixedRotAspect	= false;
		public bool				changeUV		{ get; set; }
		public bool				changeColor		{ get; set; }
		public bool				changeVertices	{ get; set; }
		
	}



	/// <summary>
	/// Selects which quad axes follow the camera and which stay on world axes in Update.
	/// </summary>
	public enum TYPE
	{
		XY,
		X,
		Y,
		NONE,
	}

	/// <summary>
	/// Selects which point of the quad sits at pos. MAX is treated the same as CENTER.
	/// </summary>
	public enum ANCHOR
	{
		CENTER,
		TOP,
		BOTTOM,
		MAX,
	}
}
