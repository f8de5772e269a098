/*
 * Builds camera-facing ribbon meshes from one or more polylines and writes identical data into
 * mesh buffers taken from one or more EffectMeshRenderer instances. Construct copies the line
 * data, reserves 2N vertices and 6(N-1) triangle indices per line of N points, and fills the
 * indices once. Setters store per-point values and raise per-line and global dirty flags. An
 * Update overload then rebuilds only the vertex, color or UV streams whose flags are set, uploads
 * them and clears those flags. Ribbon edges depend on the view direction, so a change of direction
 * marks every line's vertices dirty.
 */
using UnityEngine;

public class PrimLineBuilder {
	
	[System.Serializable]
	public class LineData {
		[System.Serializable]
		public class LineVertex {
			public Vector3	pos;
			public float	width;
			public Vector2	uv;
			/// <summary>
			/// Added to the first edge's UV coordinate to give the second edge's coordinate, so it
			/// sets how much texture spans the ribbon's width.
			/// </summary>
			public float	v_width;
			public Color	color;
		}
		
		public LineVertex[]	lineVertex;
		/// <summary>
		/// When set, Update rotates the UVs so the texture runs across the ribbon instead of along
		/// it.
		/// </summary>
		public bool uvSwapFlg;
		
		/// <summary>
		/// After Construct this equals lineVertex.Length of the copied line and is at least 2.
		/// </summary>
		public int lineVertexCount	{ get; set; }
		public bool changeUV		{ get; set; }
		public bool changeColor		{ get; set; }
		public bool changeVertices	{ get; set; }
	}

	/// <summary>
	/// Every loop over buffers uses this array's length, so it must stay as long as m_meshBuffer.
	/// </summary>
	protected EffectMeshRenderer[]			m_effectRenderer	= null;
	protected EffectMeshRenderer.MeshBuffer[]	m_meshBuffer		= null;
	protected LineData[]					m_lineData			= null;

	/// <summary>
	/// Global dirty flags: Update skips a whole pass unless its flag is set, then checks each
	/// line's own flag.
	/// </summary>
	protected bool	m_changeUV		= false;
	protected bool	m_changeColor	= false;
	protected bool	m_changeVertices= false;
	public int m_lineCount { get; set; }
	
	/// <summary>
	/// Multiplied into every point color when colors are rebuilt.
	/// </summary>
	protected Color m_colorScale = Color.white;

	/// <summary>
	/// Last view direction used for the ribbon edges; a different direction forces all vertices to
	/// be rebuilt.
	/// </summary>
	protected Vector3 m_backUpCameraDir   = Vector3.zero;

	/// <summary>
	/// Reads only the first buffer, and the setter returns early when that buffer already matches,
	/// so buffers are assumed to share one state.
	/// </summary>
	public bool enabled {
		get { return m_meshBuffer[0].enabled; }
		set {
			if(m_meshBuffer[0].enabled == value){
				return;
			}
			for(int i= 0; i<m_effectRenderer.Length; ++i){
				m_meshBuffer[i].enabled = value;
			}
		}
	}


	public int GetVertexCount(int lineIndex){
		return (m_lineData[lineIndex].lineVertexCount);
	}
	
	/// <summary>
	/// Unlike SetUV and SetColor, this and SetWidth raise no flag when the value is unchanged.
	/// </summary>
	public void SetPos(int iIndex,int iVertexID,Vector3 value) {
		if(m_lineData[iIndex].lineVertex[iVertexID].pos == value) {
			return;
		}
		m_lineData[iIndex].lineVertex[iVertexID].pos = value;
		m_lineData[iIndex].changeVertices = true;
		m_changeVertices = true;
	}
	
	public void SetWidth(int iIndex,int iVertexID,float value) {
		if(m_lineData[iIndex].lineVertex[iVertexID].width == value){
			return;
		}
		m_lineData[iIndex].lineVertex[iVertexID].width = value;
		m_lineData[iIndex].changeVertices = true;
		m_changeVertices = true;
	}

	/// <summary>
	/// Always marks the line dirty, even for an equal value.
	/// </summary>
	public void SetUV(int iIndex,int iVertexID,Vector2 value) {
		m_lineData[iIndex].lineVertex[iVertexID].uv = value;
		m_lineData[iIndex].changeUV = true;
		m_changeUV = true;
	}
	
	public void SetVWidth(int iIndex,int iVertexID,float value) {
		m_lineData[iIndex].lineVertex[iVertexID].v_width = value;
		m_lineData[iIndex].changeUV = true;
		m_changeUV = true;
	}
	
	/// <summary>
	/// Marks only the line iIndex; the loop sets that same flag on each pass.
	/// </summary>
	public void SetUVSwap(int iIndex,bool value)
	{
		if(m_lineData[iIndex].uvSwapFlg == value){
			return;
		}
		m_lineData[iIndex].uvSwapFlg = value;
		for(int i = 0; i < m_lineData.Length; i++){
			m_lineData[iIndex].changeUV = true;
		}
		m_changeUV = true;
	}

	public void GetUV(int iIndex,int iVertexID,out Vector2 value) {
		value = m_lineData[iIndex].lineVertex[iVertexID].uv;
	}
	
	public void SetColor(int iIndex,int iVertexID,Color value) {
		m_lineData[iIndex].lineVertex[iVertexID].color = value;
		m_lineData[iIndex].changeColor = true;
		m_changeColor = true;
	}
	
	/// <summary>
	/// The scale applies to all colors, so every line is marked for a color rebuild.
	/// </summary>
	public void SetColorScale(Color value)
	{
		if(m_colorScale == value){
			return;
		}
		m_colorScale = value;
		for(int i = 0; i < m_lineData.Length; i++){
			m_lineData[i].changeColor = true;
		}
		m_changeColor = true;
	}
	
	/// <summary>
	/// Wraps the single renderer in an array; rejects fewer than two points per line, while the
	/// LineData overload pads short lines instead.
	/// </summary>
	public bool Construct(EffectMeshRenderer effectRenderer,int lineDataCount,int lineVertexCount) {
		if(effectRenderer == null){
			return false;
		}
		if(lineDataCount <= 0){
			return false;
		}
		if(lineVertexCount <= 1){
			return false;
		}
		EffectMeshRenderer[] arrayEffectRenderer = new EffectMeshRenderer[1];
		arrayEffectRenderer[0] = effectRenderer;
		return Construct(arrayEffectRenderer,lineDataCount,lineVertexCount);
	}

	public bool Construct(EffectMeshRenderer effectRenderer,LineData[] lineData) {

		if(effectRenderer == null){
			return false;
		}
		if(lineData == null){
			return false;
		}
		if(lineData.Length <= 0){
			return false;
		}

		EffectMeshRenderer[] arrayEffectRenderer = new EffectMeshRenderer[1];
		arrayEffectRenderer[0] = effectRenderer;
		return Construct(arrayEffectRenderer,lineData);
	}
	
	/// <summary>
	/// Allocates blank lines of lineVertexCount default points and hands them to the main
	/// Construct, which copies them.
	/// </summary>
	public bool Construct(EffectMeshRenderer[] effectRenderer,int lineDataCount,int lineVertexCount) {
		if(effectRenderer == null){
			return false;
		}
		if(lineDataCount <= 0){
			return false;
		}
		if(lineVertexCount <= 1){
			return false;
		}

		LineData[]	lineData;
		lineData = new LineData[lineDataCount];
		for(int j=0;j<lineDataCount;j++) {
			lineData[j] = new LineData();
			lineData[j].lineVertex = new LineData.LineVertex[lineVertexCount];
			for(int k=0;k<lineVertexCount;k++) {
				lineData[j].lineVertex[k] = new LineData.LineVertex();
			}
		}

		return Construct(effectRenderer,lineData);
	}
	
	/// <summary>
	/// Main setup: copies the source lines, sizes and fills the triangle indices, and marks
	/// everything dirty so the next Update writes all streams.
	/// </summary>
	public bool Construct(EffectMeshRenderer[] effectRenderer,LineData[] lineData) {
		
		if(effectRenderer == null){
			return false;
		}
		if(lineData == null){
			return false;
		}
		if(lineData.Length <= 0){
			return false;
		}

		m_lineCount = lineData.Length;
		m_lineData = new LineData[m_lineCount];
		for(int j=0;j<m_lineCount;j++) {
			m_lineData[j] = new LineData();
			// A line with 0 or 1 source points still becomes a two-point line.
			m_lineData[j].lineVertexCount = lineData[j].lineVertex.Length;
			if(m_lineData[j].lineVertexCount < 2){
				m_lineData[j].lineVertexCount = 2;
			}
			m_lineData[j].lineVertex = new LineData.LineVertex[m_lineData[j].lineVertexCount];
			int srcCount = lineData[j].lineVertex.Length;

			for(int k=0;k<m_lineData[j].lineVertexCount;k++) {
				m_lineData[j].lineVertex[k] = new LineData.LineVertex();
				// An empty source line leaves its two points at their default values.
				if(srcCount == 0){
					continue;
				}
				// Source points repeat when the copy is longer than the source: with one source
				// point, both copied points equal it.
				m_lineData[j].lineVertex[k].pos		= lineData[j].lineVertex[k%srcCount].pos;
				m_lineData[j].lineVertex[k].width	= lineData[j].lineVertex[k%srcCount].width;
				m_lineData[j].lineVertex[k].uv.x	= lineData[j].lineVertex[k%srcCount].uv.x;
				m_lineData[j].lineVertex[k].uv.y	= lineData[j].lineVertex[k%srcCount].uv.y;
				m_lineData[j].lineVertex[k].v_width	= lineData[j].lineVertex[k%srcCount].v_width;
				m_lineData[j].lineVertex[k].color	= lineData[j].lineVertex[k%srcCount].color;
			}

			m_lineData[j].uvSwapFlg			= lineData[j].uvSwapFlg;
			m_lineData[j].changeUV			= true;
			m_lineData[j].changeColor		= true;
			m_lineData[j].changeVertices	= true;
		}

		// allVertexCount totals the points of every line; allTrageleCount is reassigned before it
		// is read.
		int allVertexCount = 0;
		int allTrageleCount = 0;
		for(int j=0;j<m_lineCount;j++) {
			allVertexCount	+=  m_lineData[j].lineVertexCount;
		}

		m_effectRenderer = effectRenderer;

		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
			// Two mesh vertices per point, and six indices for each of the (points - lineCount)
			// segments. Lines of 3 and 4 points give 14 vertices and 30 indices.
			m_meshBuffer[ii] = m_effectRenderer[ii].AddBuffer(allVertexCount*2,(allVertexCount-m_lineCount)*6);
		}
		allVertexCount	= 0;
		allTrageleCount = 0;
		// Here allVertexCount counts segments, giving each segment its slot of six indices, while
		// allTrageleCount is the first mesh vertex of the current point.
		for(int j=0;j<m_lineCount;j++) {
			for(int k=0;k<m_lineData[j].lineVertexCount-1;k++) {
				int index = allVertexCount+k;
				for(int i= 0; i<m_effectRenderer.Length; ++i){
					// Each segment is two triangles joining points k and k+1 of the first edge
					// with the same points of the second edge, which sits N vertices later. For a
					// 3-point line at base 0, segment 0 is 0,1,3 and 1,3,4.
					m_meshBuffer[i].triIndices[index* 6+ 0]	= allTrageleCount;
					m_meshBuffer[i].triIndices[index* 6+ 1] = allTrageleCount+1;
					m_meshBuffer[i].triIndices[index* 6+ 2] = allTrageleCount+m_lineData[j].lineVertexCount;
					m_meshBuffer[i].triIndices[index* 6+ 3] = m_meshBuffer[i].triIndices[index* 6+ 1];
					m_meshBuffer[i].triIndices[index* 6+ 4] = m_meshBuffer[i].triIndices[index* 6+ 2];
					m_meshBuffer[i].triIndices[index* 6+ 5] = allTrageleCount+m_lineData[j].lineVertexCount+1;
				}
				allTrageleCount	+= 1;
			}
			allVertexCount	+= m_lineData[j].lineVertexCount-1;
			// Over the loop the base moved N-1; adding N+1 moves it to the next line's block of 2N
			// vertices. After a 3-point line it goes from 0 to 6.
			allTrageleCount	= allTrageleCount+m_lineData[j].lineVertexCount+1;

			m_lineData[j].changeUV			= true;
			m_lineData[j].changeColor		= true;
			m_lineData[j].changeVertices	= true;
		}

		// Indices are uploaded once here; Update only rewrites vertices, colors and UVs.
		for(int i= 0; i<m_effectRenderer.Length; ++i){
			m_meshBuffer[i].UpdateTriIndices();
		}

		m_changeUV			= true;
		m_changeColor		= true;
		m_changeVertices	= true;

		
		// Sentinel direction; vertices are rebuilt on the first Update in any case because of the
		// flags set above.
		m_backUpCameraDir   = new Vector3(9999.0f,0.0f,0.0f);
		
		return true;
	}

	/// <summary>
	/// Removes every buffer from its renderer; the arrays still reference them, so neither Update
	/// nor the setters should be used afterwards.
	/// </summary>
	public void Dest() {
		for(int i= 0; i<m_effectRenderer.Length; ++i){
			m_meshBuffer[i].Remove();
		}
	}

	/// <summary>
	/// With every width zero, Update collapses each line's vertices to the origin; if Update
	/// returns early, the dirty flags stay set for a later call.
	/// </summary>
	public void Minimize()
	{
		for(int i = 0; i<m_lineCount; ++i){
			for(int j = 0; j<m_lineData[i].lineVertexCount; ++j){
				SetPos(i,j,Vector3.zero);
				SetWidth(i,j,0.0f);
			}
		}
		Update ();
	}


	/// <summary>
	/// Uses the current camera to derive the view direction and keeps positions in the space the
	/// points are given in.
	/// </summary>
	public void Update()
	{
		// Only the first renderer's RenderFlg is checked; returning here leaves all dirty flags
		// set, so the work waits for a later call.
		if(m_effectRenderer == null|| m_effectRenderer[0].RenderFlg == false){
			return;
		}
		Camera nowCamera = EffectHelper.GetNowCamera();
		if(nowCamera == null){
			return;
		}

		// Row 2 of the view matrix is the camera-space z axis in world coordinates, used as the
		// viewing direction for the ribbon edges.
		Vector4 forward = nowCamera.worldToCameraMatrix.GetRow(2);
		Vector3 cameraForward = new Vector3(forward.x,forward.y,forward.z);
		if(cameraForward != m_backUpCameraDir){
			m_backUpCameraDir   = cameraForward;
			m_changeVertices = true;
			for(int i = 0; i<m_lineCount; ++i){
				m_lineData[i].changeVertices = true;
			}
		}
		// allVertexCount sums the points of earlier lines, and twice it is the first mesh vertex
		// of line i; clean lines still add their count so later offsets stay right.
		if(m_changeVertices) {
			Vector3 diff	= Vector3.up;
			Vector3 cross	= Vector3.up;
			int allVertexCount = 0;
			for(int i= 0; i<m_lineCount; ++i) {
				if(false == m_lineData[i].changeVertices){
					allVertexCount	+= m_lineData[i].lineVertexCount;
					continue;
				}
				// A line whose widths are all zero is written as degenerate vertices at the origin
				// instead of a ribbon.
				bool isWidth = false;
				for(int j = 0; j < m_lineData[i].lineVertexCount; ++j){
					if(m_lineData[i].lineVertex[j].width != 0.0f){
						isWidth = true;
						break;
					}
				}
				if(isWidth)
				{
					// The side direction is the segment direction crossed with the view direction,
					// so the ribbon faces the camera. For points (0,0,0) to (1,0,0), view (0,0,1)
					// and width 2, the first edge gets (0,1,0) and the second (0,-1,0).
					for(int j=0;j<m_lineData[i].lineVertexCount-1;j++) {
						cross	= m_lineData[i].lineVertex[j].pos-m_lineData[i].lineVertex[j+1].pos;
						cross	= Vector3.Cross(cross,cameraForward);
						// Vector3.Normalize returns zero for a near-zero vector, so coincident
						// points or a segment along the view direction give zero width there.
						cross	= Vector3.Normalize(cross);
						
						diff = cross*m_lineData[i].lineVertex[j].width/2.0f;

						for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
							m_meshBuffer[ii].vertices[j+allVertexCount*2]	= m_lineData[i].lineVertex[j].pos+diff;
							m_meshBuffer[ii].vertices[j+m_lineData[i].lineVertexCount+allVertexCount*2]	= m_lineData[i].lineVertex[j].pos-diff;
						}
					}
					// The last point has no following segment and reuses the side direction of the
					// final segment from the loop.
					int lastID = m_lineData[i].lineVertexCount-1;
					diff = cross*m_lineData[i].lineVertex[lastID].width/2.0f;
					for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
						m_meshBuffer[ii].vertices[lastID+allVertexCount*2]	= m_lineData[i].lineVertex[lastID].pos+diff;
						m_meshBuffer[ii].vertices[lastID+m_lineData[i].lineVertexCount+allVertexCount*2]= m_lineData[i].lineVertex[lastID].pos-diff;
					}
				}
				else
				{
					// Both edges of every point of this line are set to the origin.
					for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
						for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
							m_meshBuffer[ii].vertices[j+allVertexCount*2]	= Vector3.zero;
							m_meshBuffer[ii].vertices[j+m_lineData[i].lineVertexCount+allVertexCount*2]	= Vector3.zero;
						}
					}
				}
				m_lineData[i].changeVertices = false;
				allVertexCount	+= m_lineData[i].lineVertexCount;
			}

			for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
				m_meshBuffer[ii].UpdateVertices();
			}
			m_changeVertices = false;
		}
	
		// Both mesh vertices of a point take its color times m_colorScale; color (1,0.5,0,1) with
		// scale (0.5,0.5,0.5,1) gives (0.5,0.25,0,1).
		if(m_changeColor) {
			int allVertexCount = 0;
			for(int i= 0; i<m_lineCount; ++i){
				if(m_lineData[i].changeColor) {
					for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
						for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
							m_meshBuffer[ii].colors[j+allVertexCount*2]						= m_lineData[i].lineVertex[j].color * m_colorScale;
							m_meshBuffer[ii].colors[j+m_lineData[i].lineVertexCount+allVertexCount*2]	= m_lineData[i].lineVertex[j].color * m_colorScale;
						}
					}
					m_lineData[i].changeColor = false;
				}
				allVertexCount	+= m_lineData[i].lineVertexCount;
			}

			for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
				m_meshBuffer[ii].UpdateColors();
			}
			m_changeColor = false;
		}
	
		if(m_changeUV) {
			int allVertexCount = 0;
			for(int i= 0; i<m_lineCount; ++i) {
				if(m_lineData[i].changeUV) {
					// Swapped: the first edge gets (uv.y, 1-uv.x), and the second edge the same y
					// with x reduced by v_width. With uv (0.25,0.5) and v_width 0.5: (0.5,0.75)
					// and (0,0.75).
					if(m_lineData[i].uvSwapFlg) {
						for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
							for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
								m_meshBuffer[ii].UVs[j+allVertexCount*2].y					= 1.0f - m_lineData[i].lineVertex[j].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2].x					= m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].uv.y;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].y	= 1.0f - m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].x	= m_meshBuffer[ii].UVs[j+allVertexCount*2].x - m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].v_width;
							}
						}
					} else {
						// Unswapped: the first edge gets uv, the second edge the same x with y
						// increased by v_width. With uv (0.25,0.5) and v_width 0.5: (0.25,0.5) and
						// (0.25,1).
						for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
							for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
								m_meshBuffer[ii].UVs[j+allVertexCount*2].x					= m_lineData[i].lineVertex[j].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2].y					= m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].uv.y;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].x	= m_lineData[i].lineVertex[j].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].y	= m_meshBuffer[ii].UVs[j+allVertexCount*2].y + m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].v_width;
							}
						}
					}
					m_lineData[i].changeUV = false;
				}
				allVertexCount	+= m_lineData[i].lineVertexCount;
			}

			for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
				m_meshBuffer[ii].UpdateUVs();
			}
			m_changeUV = false;
		}
	}
	
	//**	カメラ取得負荷の軽減版（エフェクト用）
	public void Update(Vector3 dir,Matrix4x4 matrix)
	{
		// Takes the view direction dir in the points' own space and the matrix that maps that
		// space to output space, instead of querying the camera.
		if(m_effectRenderer == null || m_effectRenderer[0].RenderFlg == false){
			return;
		}
		// Change detection compares the direction mapped by the matrix; MultiplyVector ignores
		// translation, so a change in the matrix's translation alone does not mark lines dirty.
		Vector3 cameraForward = matrix.MultiplyVector(dir);
		if(cameraForward != m_backUpCameraDir){
			m_backUpCameraDir   = cameraForward;
			m_changeVertices = true;
			for(int i = 0; i<m_lineCount; ++i){
				m_lineData[i].changeVertices = true;
			}
		}
		if(m_changeVertices) {
			Vector3 diff	= Vector3.up;
			Vector3 cross	= Vector3.up;
			int allVertexCount = 0;
			for(int i= 0; i<m_lineCount; ++i) {
				if(false == m_lineData[i].changeVertices){
					allVertexCount	+= m_lineData[i].lineVertexCount;
					continue;
				}
				bool isWidth = false;
				for(int j = 0; j < m_lineData[i].lineVertexCount; ++j){
					if(m_lineData[i].lineVertex[j].width != 0.0f){
						isWidth = true;
						break;
					}
				}
				if(isWidth){
					for(int j=0;j<m_lineData[i].lineVertexCount-1;j++) {
						cross	= m_lineData[i].lineVertex[j].pos-m_lineData[i].lineVertex[j+1].pos;
						// Edges are computed in the points' own space with the untransformed dir,
						// and each vertex is then mapped with matrix.MultiplyPoint.
						cross	= Vector3.Cross(cross,dir);
						cross	= Vector3.Normalize(cross);
						
						diff = cross*m_lineData[i].lineVertex[j].width/2.0f;
						
						for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
							m_meshBuffer[ii].vertices[j+allVertexCount*2]	= m_lineData[i].lineVertex[j].pos+diff;
							m_meshBuffer[ii].vertices[j+m_lineData[i].lineVertexCount+allVertexCount*2]	= m_lineData[i].lineVertex[j].pos-diff;
							m_meshBuffer[ii].vertices[j+allVertexCount*2]=matrix.MultiplyPoint(m_meshBuffer[ii].vertices[j+allVertexCount*2]);
							m_meshBuffer[ii].vertices[j+m_lineData[i].lineVertexCount+allVertexCount*2]=matrix.MultiplyPoint(m_meshBuffer[ii].vertices[j+m_lineData[i].lineVertexCount+allVertexCount*2]);
						}
					}
					int lastID = m_lineData[i].lineVertexCount-1;
					diff = cross*m_lineData[i].lineVertex[lastID].width/2.0f;
					for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
						m_meshBuffer[ii].vertices[lastID+allVertexCount*2]	= m_lineData[i].lineVertex[lastID].pos+diff;
						m_meshBuffer[ii].vertices[lastID+m_lineData[i].lineVertexCount+allVertexCount*2]= m_lineData[i].lineVertex[lastID].pos-diff;
						m_meshBuffer[ii].vertices[lastID+allVertexCount*2]=matrix.MultiplyPoint(m_meshBuffer[ii].vertices[lastID+allVertexCount*2]);
						m_meshBuffer[ii].vertices[lastID+m_lineData[i].lineVertexCount+allVertexCount*2]=matrix.MultiplyPoint(m_meshBuffer[ii].vertices[lastID+m_lineData[i].lineVertexCount+allVertexCount*2]);
					}
				}
				else
				{
					// Zero-width lines are written as Vector3.zero without passing through the
					// matrix.
					for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
						for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
							m_meshBuffer[ii].vertices[j+allVertexCount*2]	= Vector3.zero;
							m_meshBuffer[ii].vertices[j+m_lineData[i].lineVertexCount+allVertexCount*2]	= Vector3.zero;
						}
					}
				}
				m_lineData[i].changeVertices = false;
				allVertexCount	+= m_lineData[i].lineVertexCount;
			}
			
			for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
				m_meshBuffer[ii].UpdateVertices();
			}
			m_changeVertices = false;
		}
		
		// Colors and UVs do not depend on the matrix and are built exactly as in the camera-based
		// Update.
		if(m_changeColor) {
			int allVertexCount = 0;
			for(int i= 0; i<m_lineCount; ++i){
				if(m_lineData[i].changeColor) {
					for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
						for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
							m_meshBuffer[ii].colors[j+allVertexCount*2]						= m_lineData[i].lineVertex[j].color * m_colorScale;
							m_meshBuffer[ii].colors[j+m_lineData[i].lineVertexCount+allVertexCount*2]	= m_lineData[i].lineVertex[j].color * m_colorScale;
						}
					}
					m_lineData[i].changeColor = false;
				}
				allVertexCount	+= m_lineData[i].lineVertexCount;
			}
			
			for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
				m_meshBuffer[ii].UpdateColors();
			}
			m_changeColor = false;
		}
		
		if(m_changeUV) {
			int allVertexCount = 0;
			for(int i= 0; i<m_lineCount; ++i) {
				if(m_lineData[i].changeUV) {
					if(m_lineData[i].uvSwapFlg) {
						for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
							for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
								m_meshBuffer[ii].UVs[j+allVertexCount*2].y					= 1.0f - m_lineData[i].lineVertex[j].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2].x					= m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].uv.y;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].y	= 1.0f - m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].x	= m_meshBuffer[ii].UVs[j+allVertexCount*2].x - m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].v_width;
							}
						}
					} else {
						for(int j=0;j<m_lineData[i].lineVertexCount;j++) {
							for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
								m_meshBuffer[ii].UVs[j+allVertexCount*2].x					= m_lineData[i].lineVertex[j].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2].y					= m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].uv.y;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].x	= m_lineData[i].lineVertex[j].uv.x;
								m_meshBuffer[ii].UVs[j+allVertexCount*2+m_lineData[i].lineVertexCount].y	= m_meshBuffer[ii].UVs[j+allVertexCount*2].y + m_lineData[i].lineVertex[j%m_lineData[i].lineVertexCount].v_width;
							}
						}
					}
					m_lineData[i].changeUV = false;
				}
				allVertexCount	+= m_lineData[i].lineVertexCount;
			}
			
			for(int ii= 0; ii<m_effectRenderer.Length; ++ii){
				m_meshBuffer[ii].UpdateUVs();
			}
			m_changeUV = false;
		}
	}
}
