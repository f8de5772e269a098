/*
 * Builds and refreshes a camera-facing quad mesh for a set of billboards, writing the same
 * geometry into one MeshBuffer per EffectMeshRenderer. Construct allocates four vertices and six
 * triangle indices per billboard, and it must run before any setter, enabled or Update is used.
 * Setters only store new values in the shared BillboardData array and raise a per-billboard flag
 * plus a per-category flag for vertices, UVs or colors. Update, called each frame, also flags all
 * vertices when the camera rotation changes, then rewrites only the flagged billboards and pushes
 * each changed category to every buffer.
 */
using UnityEngine;
using System;

public class Prim2DBillboardBuilder{

	protected EffectMeshRenderer[] m_effectRenderer;
	/// <summary>
	/// Parallel to m_effectRenderer: entry di is the buffer that renderer's AddBuffer returned, and
	/// every write loop indexes both arrays with the same di.
	/// </summary>
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;
	[Serializable]
	public class BillboardData{	
	
		public BillboardData(){
		}

		public bool changeUV{ get; set; }
	
		public bool changeColor{ get; set; }
	
		public bool changeVertices{ get; set; }			
		
		// 変更するデータ
	    public Vector3 pos;
	    public float width = 0.0f;
	    public float height = 0.0f;
		public float rot = 0.0f;
		public bool isFixedRotAspect = false;
		public UVRect UV = new UVRect();
	    public Color	colorLT = Color.white;
	    public Color	colorRT = Color.white;
	    public Color	colorLB = Color.white;
	    public Color	colorRB = Color.white;
		
	}
	
	/// <summary>
	/// Construct sets this to the billboard array length, and every loop over billboards uses it as
	/// its bound.
	/// </summary>
	public int m_billboardCount{ get; set; }
	
	protected BillboardData[] m_billboardData;
	
	protected Vector3 m_center = new Vector3(0.0f , 0.0f , 0.0f); // 常に面が相機に向くように求められるため回転はつかない
	
	/// <summary>
	/// These category flags let Update skip the whole per-billboard scan for a category when no
	/// billboard in it changed.
	/// </summary>
	protected bool m_changeUV = false;
	protected bool m_changeColor = false;
	protected bool m_changeVertices = false;
	
	/// <summary>
	/// Camera rows seen by the last Update that got past its early returns, compared against the
	/// current rows to detect a turn.
	/// </summary>
	protected Vector3 m_backUpCameraDir = new Vector3();
	protected Vector3 m_backUpCameraRow0 = new Vector3();
	
	/// <summary>
	/// Multiplied component-wise into each corner color at upload time only; the stored corner
	/// colors stay unscaled.
	/// </summary>
	protected Color m_colorScale = Color.white;
	
	/// <summary>
	/// Reads only buffer 0, and the setter skips every write when buffer 0 already matches, so all
	/// buffers are expected to be toggled together through this property. Needs Construct to have
	/// run first.
	/// </summary>
	public bool enabled{
		get{
			return( m_meshBuffer[ 0 ].enabled );
		}
		set{
			if( m_meshBuffer[ 0 ].enabled == value ) return;
			
			for( int i = 0; i < m_effectRenderer.Length; i++ ){
				m_meshBuffer[ i ].enabled = value;
			}
		}
	}
	
	/// <summary>
	/// The center becomes the translation of the matrix that places every vertex, so a change
	/// forces all vertices to be rebuilt; an equal center does nothing.
	/// </summary>
	public void SetCenter(Vector3 center){
		if(m_center != center){
			
			m_center = center;
			
			for(int i = 0 ; i < m_billboardCount ; i++){ 
				 m_billboardData[ i ].changeVertices = true;
			}
			m_changeVertices = true;			
		}
	}
	
	/// <summary>
	/// This parameterless overload returns the stored center and changes nothing.
	/// </summary>
	public Vector3 SetCenter(){
		return m_center;
	}
	
	/// <summary>
	/// pos is an offset from m_center along the camera's axes, not a world position, because Update
	/// applies the camera rotation and then adds m_center. index must be below m_billboardCount.
	/// </summary>
	public void SetPos(int index,Vector3 value){
			m_billboardData[ index ].pos = value;

			m_billboardData[ index ].changeVertices = true;
			m_changeVertices = true;
	}
	
	public Vector3 GetPos(int index){
		return m_billboardData[ index ].pos;
	}
	
	/// <summary>
	/// Degrees about the camera's view axis, applied to the right and up vectors in Update; a value
	/// of 0 skips the rotation.
	/// </summary>
	public void SetRot(int index,float value){
			m_billboardData[ index ].rot = value;

			m_billboardData[ index ].changeVertices = true;
			m_changeVertices = true;
	}
	
	public float GetRot(int index){
		return m_billboardData[ index ].rot;
	}
	
	public void SetWidth(int index,float value){		
			m_billboardData[ index ].width = value;

			m_billboardData[ index ].changeVertices = true;
			m_changeVertices = true;
	}
	
	public void SetHeight(int index,float value){
			m_billboardData[ index ].height = value;

			m_billboardData[ index ].changeVertices = true;
			m_changeVertices = true;
	}
	
	public void SetFixedRotAspectFlg(int index, bool value){
	
		m_billboardData[ index ].isFixedRotAspect = value;
		
		m_billboardData[ index ].changeVertices = true;
		m_changeVertices = true;
	}
	
	/// <summary>
	/// Update reads calcX, calcY, calcWidth and calcHeight from this value only when it next copies
	/// UVs.
	/// </summary>
	public void SetUV(int index,UVRect value){
			m_billboardData[ index ].UV = value;
			
			m_billboardData[ index ].changeUV = true;
			m_changeUV = true;
	}
	
	public void SetColor(int index, Color value){

				m_billboardData[ index ].colorLT = value;
				m_billboardData[ index ].colorRT = value;
				m_billboardData[ index ].colorLB = value;
				m_billboardData[ index ].colorRB = value;
				
				m_billboardData[ index ].changeColor = true;
				m_changeColor = true;
	}
	
	/// <summary>
	/// value needs at least four entries, in the order LT, RT, LB, RB, which matches vertex slots s
	/// to s+3.
	/// </summary>
	public void SetColor(int index, Color[] value){

			m_billboardData[ index ].colorLT = value[ 0 ];
			m_billboardData[ index ].colorRT = value[ 1 ];
			m_billboardData[ index ].colorLB = value[ 2 ];
			m_billboardData[ index ].colorRB = value[ 3 ];
			
			m_billboardData[ index ].changeColor = true;
			m_changeColor = true;
	}
	
	/// <summary>
	/// colorIndex 0 to 2 selects LT, RT or LB; any other value, including a negative one, sets RB.
	/// </summary>
	public void SetColor(int index,int colorIndex, Color value){
	    switch(colorIndex){
	    	case(0):
				m_billboardData[ index ].colorLT = value;
				break;
		    case(1):
				m_billboardData[ index ].colorRT = value;
	    		break;
	    	case(2):
				m_billboardData[ index ].colorLB = value;
	    		break;
	    	default:
				m_billboardData[ index ].colorRB = value;
	    		break;
	    }
				
				m_billboardData[ index ].changeColor = true;
				m_changeColor = true;		
	}

	/// <summary>
	/// Only alpha changes; the RGB of all four corners is kept.
	/// </summary>
	public void SetAlpha(int index, float value){

				m_billboardData[ index ].colorLT.a = value;
				m_billboardData[ index ].colorRT.a = value;
				m_billboardData[ index ].colorLB.a = value;
				m_billboardData[ index ].colorRB.a = value;
			
				m_billboardData[ index ].changeColor = true;
				m_changeColor = true;	
	}
	
	public void SetAlpha(int index, float[] value){

			m_billboardData[ index ].colorLT.a = value[ 0 ];
			m_billboardData[ index ].colorRT.a = value[ 1 ];
			m_billboardData[ index ].colorLB.a = value[ 2 ];
			m_billboardData[ index ].colorRB.a = value[ 3 ];
				
				m_billboardData[ index ].changeColor = true;
				m_changeColor = true;
	}
	
	public void SetAlpha(int index,int colorIndex, float value){
	    switch(colorIndex){
	    	case(0):
				m_billboardData[ index ].colorLT.a = value;
				break;
		    case(1):
				m_billboardData[ index ].colorRT.a = value;
	    		break;
	    	case(2):
				m_billboardData[ index ].colorLB.a = value;
	    		break;
	    	default:
				m_billboardData[ index ].colorRB.a = value;
	    		break;
	    }
				
				m_billboardData[ index ].changeColor = true;
				m_changeColor = true;		
	}	

	
	/// <summary>
	/// An equal scale returns early. Otherwise every billboard is re-uploaded, because the scale is
	/// applied per corner in Update. Example: corner (1, 0.5, 0, 1) with scale (0.5, 1, 1, 0.5)
	/// uploads (0.5, 0.5, 0, 0.5).
	/// </summary>
	public void SetColorScale(Color value){
		if(m_colorScale == value) return;
		
		m_colorScale = value;
		
		for(int i = 0 ; i < m_billboardCount ; i++){ 
			 m_billboardData[ i ].changeColor = true;
		}
		m_changeColor = true;			
	}
////////////////////////
    ///初期化/////////
    ///////////////////////
    
	public bool Construct(EffectMeshRenderer effectRenderer, int billboardCount){
		// Wraps a single renderer so that the array overload does the work; on bad input it
		// returns false without changing any state.
		if(effectRenderer == null)return false;
		if(billboardCount <= 0) return false;
		
		return(Construct(new EffectMeshRenderer[]{effectRenderer} , billboardCount));
	}
	
	public bool Construct(EffectMeshRenderer effectRenderer, BillboardData[] billboardData){
		if(effectRenderer == null)return false;
		if(billboardData== null) return false;
		if(billboardData.Length  <= 0) return false;
		
		return(Construct(new EffectMeshRenderer[] { effectRenderer } , billboardData));
	}
	public bool Construct(EffectMeshRenderer[] effectRenderer, int billboardCount){
		if(effectRenderer == null)return false;
		if(billboardCount <= 0) return false;
		
		// Fresh BillboardData objects have zero size, white corners and a default UVRect.
		BillboardData[] bdList = new BillboardData[ billboardCount ];
		
		for(int i = 0; i < billboardCount ; i ++){
			
			bdList[ i ] = new BillboardData();
		}
		
		return( Construct( effectRenderer, bdList  ) );
	}
	
	public bool Construct(EffectMeshRenderer[] effectRenderer, BillboardData[] billboardData){
		if(effectRenderer == null)return false;
		if(billboardData== null) return false;
		if(billboardData.Length  <= 0) return false;
		
		m_billboardCount = billboardData.Length;
		// Stores the caller's array without copying it. Fields changed directly on its objects
		// reach the mesh only once that billboard and category are flagged.
		m_billboardData = billboardData;
		m_effectRenderer = effectRenderer;
		
    	m_meshBuffer = new EffectMeshRenderer.MeshBuffer[ m_effectRenderer.Length ];
    	
    	for( int di = 0; di < m_effectRenderer.Length; di++ ){
    		// Four vertices and six indices per billboard in each buffer: billboard i owns
    		// vertices 4i to 4i+3 and indices 6i to 6i+5.
    		m_meshBuffer[ di ] = m_effectRenderer[ di ].AddBuffer( m_billboardCount*4, m_billboardCount*6 );
    	}
    	       
    	for( int i = 0 ; i < m_billboardCount; i++){
    		int ti = i * 6;
    		int vi = i * 4;
    		
    		for( int di = 0; di < m_effectRenderer.Length; di++ ){
	    		// Two triangles per quad, built from corners LT=vi, RT=vi+1, LB=vi+2 and RB=vi+3,
	    		// with the later entries copied from earlier ones. For i=1, vi=4 gives the
	    		// triangles 4,6,5 and 5,6,7.
	    		m_meshBuffer[ di ].triIndices[ ti     ] = vi;
	    		m_meshBuffer[ di ].triIndices[ ti + 1 ] = vi + 2;
	    		m_meshBuffer[ di ].triIndices[ ti + 2 ] = vi + 1;
	    		m_meshBuffer[ di ].triIndices[ ti + 3 ] = m_meshBuffer[ di ].triIndices[ ti + 2 ];
	    		m_meshBuffer[ di ].triIndices[ ti + 4 ] = m_meshBuffer[ di ].triIndices[ ti + 1 ];
	    		m_meshBuffer[ di ].triIndices[ ti + 5 ] = m_meshBuffer[ di ].triIndices[ ti + 1 ] + 1;
  			}
    		// Every category is flagged so that the first Update writes every vertex, UV and
    		// color.
    		m_billboardData[i].changeVertices = true;
    		m_billboardData[i].changeUV = true;
    		m_billboardData[i].changeColor = true;
    
    	}
    	    	
		for( int i = 0; i < m_effectRenderer.Length; i++ ){
	    	m_meshBuffer[ i ].UpdateTriIndices();
    	}
    	
    	m_changeVertices = true;
    	m_changeUV = true;
    	m_changeColor = true;
    	
    	// No unit camera row can equal this value, so the first Update always takes the
    	// rotation-change branch and stores the real rows.
    	m_backUpCameraDir = Vector3.one*9999;
    	
    	return true;
	}
    
    ///////////////////////
    ///破棄/////////
    ///////////////////////
	
	public void Dest(){
		// Removes each buffer this builder added in Construct.
		for( int i = 0; i < m_meshBuffer.Length; i++ ){
			m_meshBuffer[ i ].Remove();
		}
	}
    	
    ///////////////////////
    ///最小化/////////
    ///////////////////////
	public void Minimize(){
		// Collapses every quad to zero size at offset zero, so after the matrix all four corners
		// land on m_center; UVs and colors are left unchanged.
		for(int i = 0 ; i < m_billboardCount ; i ++){
			
			SetPos(i, Vector3.zero);
			SetRot(i, 0.0f);
			SetWidth(i, 0.0f);
			SetHeight(i, 0.0f);
		}

		// Applies the collapse now instead of waiting for the next frame's Update, though Update's
		// early returns still apply.
		Update();
	}
    
    ///////////////////////
    ///更新/////////
    ///////////////////////

	public void Update(){
	
		// Each early return leaves the dirty flags set, so pending changes are written by a later
		// Update that gets through.
		if(m_effectRenderer == null) return;
		
		if(!m_effectRenderer[ 0 ].RenderFlg) return;
	
		if(!enabled) return;

		Camera nowCamera = EffectHelper.GetNowCamera();
		if( nowCamera == null ) return;

		Matrix4x4 cameraMatrix = nowCamera.cameraToWorldMatrix;
		
		// Rows 0 and 2 of cameraToWorldMatrix together fix the camera rotation; only their change
		// is tested below, so a camera that moves without turning keeps the cached vertices.
		Vector4 v4temp = cameraMatrix.GetRow( 2 );// 向いている方向
		Vector3 cameraDir = new Vector3( v4temp.x, v4temp.y, v4temp.z );
		Vector4 v4row0 = cameraMatrix.GetRow( 0 );
		Vector3 cameraRow0 = new Vector3( v4row0.x, v4row0.y, v4row0.z );
			
		Matrix4x4 marixCache = cameraMatrix;
		// Replacing column 3 makes the translation m_center instead of the camera position, so
		// MultiplyPoint(p) rotates p by the camera rotation and adds m_center. Example: p = (1, 0,
		// 0) lands one unit along the camera's x axis from m_center.
		marixCache.SetColumn( 3, new Vector4( m_center.x, m_center.y, m_center.z, 1.0f ) );
		
		// Exact Vector3 comparison, so any change in camera direction or roll marks every billboard
		// for a vertex rebuild.
		if( cameraDir != m_backUpCameraDir || cameraRow0 != m_backUpCameraRow0 ) {
			m_changeVertices = true;
			m_backUpCameraDir = cameraDir;
			m_backUpCameraRow0 = cameraRow0;
			
			for(int i = 0 ; i < m_billboardCount ; i ++){
			
				m_billboardData[ i ].changeVertices = true;
			
			}
		}

		//	--------------					
		//	VertexBuffer更新
		//	--------------
		

		if(m_changeVertices){
				for( int i = 0 ; i < m_billboardCount ; i ++ ){
				
					if(m_billboardData[ i ].changeVertices){
						// Slots s to s+3 hold LT, RT, LB and RB, matching the index pattern from
						// Construct and the order of the corner colors.
						int s = i * 4;
						
						Vector3 rightVec, upVec, centerPos;
						
						if( m_billboardData[ i ].isFixedRotAspect ){
							rightVec = Vector3.right * m_billboardData[ i ].width;
							upVec = Vector3.up * m_billboardData[ i ].height;
							centerPos = m_billboardData[ i ].pos;
							
							// Quaternion.Euler takes degrees, and turning both vectors about the
							// forward axis rotates the quad within the camera plane. Example: rot
							// 90 turns right (w, 0, 0) into (0, w, 0).
							if( m_billboardData[ i ].rot != 0.0f ){
								Quaternion rotQ = Quaternion.Euler( Vector3.forward * m_billboardData[ i ].rot );
								
								rightVec = rotQ * rightVec;
								upVec = rotQ * upVec;
							}
							
						}else{
							
							rightVec = Vector3.right * m_billboardData[ i ].width;
							upVec = Vector3.up * m_billboardData[ i ].height;
							
							centerPos = m_billboardData[ i ].pos;
							
							if( m_billboardData[ i ].rot != 0.0f ){
								Quaternion rotQ = Quaternion.Euler( Vector3.forward * m_billboardData[ i ].rot );
								
								rightVec = rotQ * rightVec;
								upVec = rotQ * upVec;	
							} 	
						}		
										
						// Vertice変換行列
						for( int di = 0; di < m_effectRenderer.Length; di++ ){
							// Corners are the center plus or minus right and up, in camera-axis
							// units. Example: width 1, height 0.5 and rot 0 give offsets (-1,
							// 0.5), (1, 0.5), (-1, -0.5) and (1, -0.5) around pos.
							m_meshBuffer[ di ].vertices[ s ] 	 = marixCache.MultiplyPoint( -rightVec +  upVec + centerPos );
							m_meshBuffer[ di ].vertices[ s + 1 ] = marixCache.MultiplyPoint( rightVec +  upVec + centerPos );
							m_meshBuffer[ di ].vertices[ s + 2 ] = marixCache.MultiplyPoint( -rightVec +  -upVec + centerPos );
							m_meshBuffer[ di ].vertices[ s + 3 ] = marixCache.MultiplyPoint( rightVec +  -upVec + centerPos );
						}
						
						m_billboardData[ i ].changeVertices = false;						
					}
				}
			
			// Pushes each buffer's whole vertex array once, after all flagged billboards have been
			// written.
			for( int i = 0; i < m_effectRenderer.Length; i++ ){
   				m_meshBuffer[ i ].UpdateVertices();
   	   		}
			m_changeVertices = false;
		}
		

		//	----------
		//	UV更新
		//	----------		
		if(m_changeUV){	
				for( int i = 0 ; i < m_billboardCount ; i ++ ){
				
					if(m_billboardData[ i ].changeUV){
						int s = i * 4;
						for( int di = 0; di < m_effectRenderer.Length; di++ ){
		    				// Example: calcX 0.25, calcY 0.5, calcWidth 0.25 and calcHeight 0.5
		    				// give LT (0.25, 0.5), RT (0.5, 0.5), LB (0.25, 1.0) and RB (0.5,
		    				// 1.0).
		    				m_meshBuffer[ di ].UVs[ s ].x = m_billboardData[ i ].UV.calcX;
		   					m_meshBuffer[ di ].UVs[ s ].y = m_billboardData[ i ].UV.calcY;
		    				m_meshBuffer[ di ].UVs[ s + 1 ].x = m_billboardData[ i ].UV.calcX + m_billboardData[ i ].UV.calcWidth;
		   					m_meshBuffer[ di ].UVs[ s + 1 ].y = m_billboardData[ i ].UV.calcY;
		    				m_meshBuffer[ di ].UVs[ s + 2 ].x = m_billboardData[ i ].UV.calcX;
		   					m_meshBuffer[ di ].UVs[ s + 2 ].y = m_billboardData[ i ].UV.calcY + m_billboardData[ i ].UV.calcHeight;
		    				m_meshBuffer[ di ].UVs[ s + 3 ].x = m_billboardData[ i ].UV.calcX + m_billboardData[ i ].UV.calcWidth;
		   					m_meshBuffer[ di ].UVs[ s + 3 ].y = m_billboardData[ i ].UV.calcY + m_billboardData[ i ].UV.calcHeight;
						}
						m_billboardData[ i ].changeUV = false;						
					}
				}
			
			for( int i = 0; i < m_effectRenderer.Length; i++ ){
				m_meshBuffer[ i ].UpdateUVs();
   	   		}
			m_changeUV = false;
		}
		
		//	----------
		//	Color更新
		//	---------		
		if(m_changeColor){
				for( int i = 0 ; i < m_billboardCount ; i ++ ){
				
					if(m_billboardData[ i ].changeColor){
						int s = i * 4;
						for( int di = 0; di < m_effectRenderer.Length; di++ ){
	    					// The scale is applied here at upload, so a change to m_colorScale
	    					// needs every billboard flagged, as SetColorScale does.
	    					m_meshBuffer[ di ].colors[ s ] = m_billboardData[ i ].colorLT * m_colorScale;
							m_meshBuffer[ di ].colors[ s + 1 ] = m_billboardData[ i ].colorRT * m_colorScale;
    						m_meshBuffer[ di ].colors[ s + 2 ]= m_billboardData[ i ].colorLB * m_colorScale;
    						m_meshBuffer[ di ].colors[ s + 3 ] = m_billboardData[ i ].colorRB * m_colorScale;
    					}
    
						m_billboardData[ i ].changeColor = false;						
					}
				}
			
			for( int i = 0; i < m_effectRenderer.Length; i++ ){
				m_meshBuffer[ i ].UpdateColors();
   	   		}
			m_changeColor = false;
		}

	}
		
}
