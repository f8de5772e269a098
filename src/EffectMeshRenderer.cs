/*
 * Combines many small mesh slices into one Unity Mesh that a single MeshRenderer draws, and pushes
 * the data to the Mesh only when UpdateBuffer is called. AddBuffer hands out a MeshBuffer with its
 * own vertex, UV, color and index arrays and reserves a contiguous range for it in the renderer's
 * shared arrays. The buffer's Update methods copy its data into that range and raise change flags.
 * UpdateBuffer then uploads the flagged arrays; when a triangle cap is set and exceeded, it first
 * packs only the enabled buffers into fixed-size work arrays. Removing a buffer shrinks the shared
 * arrays and re-packs every remaining buffer from offset zero.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// バッファー配置クラス
/// UpdateBuffer関数を実行したら手動更新する
/// </summary>
[AddComponentMenu("EffectRenderer/ManualUpdateRenderer")]
public class EffectMeshRenderer : MonoBehaviour
{
    /// <summary>
    /// One slice of the combined mesh, created only through AddBuffer, which sets effectRenderer
    /// and the offsets. Callers edit the public arrays in place and then call the matching Update
    /// method to copy them into the shared arrays.
    /// </summary>
    public class MeshBuffer
    {
        internal EffectMeshRenderer effectRenderer;

        /// <summary>
        /// 全体の頂点配列での開始番号
        /// </summary>
        internal int vTopIndex;
        /// <summary>
        /// Start of this buffer's range in the shared index array.
        /// </summary>
        internal int iTopIndex;

        /// <summary>
        /// Offsets that SetVertices and the other copy methods actually use; AddBuffer and both
        /// RemoveBuffer overloads always set them equal to vTopIndex and iTopIndex.
        /// </summary>
        internal int vTopIndexWork;
        internal int iTopIndexWork;

        /// <summary>
        /// 頂点バッファー配列
        /// </summary>
        public Vector3[] vertices;

        /// <summary>
        /// UVバッファー配列
        /// </summary>
		public Vector2[] UVs;
        
        /// <summary>
        /// カラーバッファー配列
        /// </summary>
        public Color[] colors;

        /// <summary>
        /// インデックスバッファー配列
        /// </summary>
        public int[] triIndices;
		
		// dirty flags
		internal bool isDirtyVerts;
		/// <summary>
		/// The dirty flags are raised whenever the buffer's data is copied into the shared arrays.
		/// The capped path in UpdateBuffer copies only dirty data into the work arrays and then
		/// clears all four flags.
		/// </summary>
		internal bool isDirtyUVs;
		internal bool isDirtyColors;
		internal bool isDirtyIndices;
		
        
        public void Remove()
        {
            // Delegates to the owning renderer, which disables this buffer and re-packs the
            // remaining ones.
            effectRenderer.RemoveBuffer(this);
        }
        
        /// <summary>
        /// 頂点配列を更新
        /// </summary>
        public void UpdateVertices()
        {
            effectRenderer.SetVertices(this);
        }
        
        /// <summary>
        /// UV配列を更新
        /// </summary>
        public void UpdateUVs()
        {
            effectRenderer.SetUVs(this);
        }
        
        /// <summary>
        /// カラーを更新
        /// </summary>
        public void UpdateColors()
        {
            effectRenderer.SetColors(this);
        }
        
        /// <summary>
        /// インデックス配列を更新
        /// </summary>
        public void UpdateTriIndices()
        {
            effectRenderer.SetTriIndices(this);
        }
        
        /// <summary>
        /// バッファー配列を無効なポジションで全体を埋める
        /// </summary>
        public void Minimize()
        {
			// Zeroing every vertex collapses each of this buffer's triangles to a point at the
			// origin, so it draws nothing but keeps its slot; its UVs, colors and indices are left
			// unchanged.
			for (int i = 0; i < this.vertices.Length; ++i) {
				this.vertices[i] = Vector3.zero;
			}
			
			this.UpdateVertices();
        }
		
		
		/// <summary>
		/// Starts false, so a new buffer is neither in the active list nor drawn until a caller
		/// enables it.
		/// </summary>
		private bool m_enabled = false;
		
        public bool enabled
        {
            get { return m_enabled; }
            set {
                // Setting the current value again returns early, which keeps the buffer from being
                // added to the active list twice.
                if (this.m_enabled == value) {
                    return;
                }
                this.m_enabled = value;
                if (m_enabled == true) {
                    // Enabling also turns the MeshRenderer back on, undoing the hiding that
                    // UpdateBuffer applies when no buffer is enabled.
                    effectRenderer.RenderFlg = true;
                    effectRenderer.AddActiveBufferList(this);
                }
                else {
                    effectRenderer.RemoveActiveBufferList(this);
                }
                // The set of active buffers has changed, so the capped path in UpdateBuffer must
                // re-pack every buffer and not only the dirty ones.
                effectRenderer.m_maxTriangleBufferChanged = true;
                // SetVertices writes the real vertices when the buffer is enabled and zeros when
                // it is disabled; SetColors copies only when the buffer is enabled.
                this.UpdateVertices();
                this.UpdateColors();
            }
        }
    }
	
    /// <summary>
    /// バッファー数上限
    /// </summary>
    private const int MAX_ACTIVE_MESHBUFFER = 32;

    /// <summary>
    /// 参照するマテリアル
    /// </summary>
    public Material m_defaultMaterial;

    /// <summary>
    /// Triangle cap for the packed path; a value of 0 or less turns that path off. Awake sizes each
    /// work array to six times this value, so 100 gives 600 vertices, UVs, colors and indices.
    /// </summary>
    public int m_maxTriangleCount;
    /// <summary>
    /// Copied once in Awake, so later changes to m_maxTriangleCount do not resize the work arrays.
    /// </summary>
    protected int m_maxTriangleCountWork;

    /// <summary>
    /// Meshを保持しているMeshRendererの参照
    /// </summary>
    protected MeshRenderer m_meshRenderer = null;
    protected MeshFilter m_meshFilter = null;
    /// <summary>
    /// Mesh from the MeshFilter; UpdateBuffer writes into it.
    /// </summary>
    protected Mesh m_mesh = null;

    /// <summary>
    /// バッファー参照リスト
    /// </summary>
    protected ArrayList m_meshBufferList = new ArrayList();
    /// <summary>
    /// Enabled buffers, in the order they were enabled; the capped path packs them in this order.
    /// The capacity of 32 is only an initial size, and the ArrayList grows beyond it.
    /// </summary>
    protected ArrayList m_activeMeshBufferList = new ArrayList(MAX_ACTIVE_MESHBUFFER);
    /// <summary>
    /// Running totals of vertices and indices over all buffers, which is also where the next
    /// AddBuffer places its range.
    /// </summary>
    protected int m_vTopIndex = 0;
    protected int m_iTopIndex = 0;

    /// <summary>
    /// 頂点配列
    /// </summary>
    protected Vector3[] m_vertices;
	/// <summary>
    /// UV配列
    /// </summary>
	protected Vector2[] m_UVs;
    /// <summary>
    /// カラーバッファー配列
    /// </summary>
    protected Color[] m_colors;
    /// <summary>
    /// インデックス値配列
    /// </summary>
    protected int[] m_triIndices;
	
	/// <summary>
	/// Change flags raised by the copy methods and cleared by UpdateBuffer only after the matching
	/// upload.
	/// </summary>
	protected bool m_vertsChanged { get; set; }
	protected bool m_uvsChanged { get; set; }
	protected bool m_colorsChanged { get; set; }
	protected bool m_triIndicesChanged { get; set; }
	

    /// <summary>
    /// 頂点配列
    /// </summary>
    protected Vector3[] m_verticesWork;
	/// <summary>
    /// UV配列
    /// </summary>
	protected Vector2[] m_UVsWork;
    /// <summary>
    /// カラーバッファー配列
    /// </summary>
    protected Color[] m_colorsWork;
    /// <summary>
    /// インデックス値配列
    /// </summary>
    protected int[] m_triIndicesWork;

    public int meshBufferCount { get { return m_meshBufferList.Count; } }
    /// <summary>
    /// Returns zero before the first AddBuffer and after every buffer has been removed, when the
    /// shared arrays are null.
    /// </summary>
    public int vertexBufferCount { get { if (m_vertices == null) return 0; return m_vertices.Length; } }
    public int indexBufferCount { get { if (m_triIndices == null) return 0; return m_triIndices.Length; } }

    /// <summary>
    /// アクティブバッファー数
    /// </summary>
    protected int m_activeBufferCount = 0;

    /// <summary>
    /// The index total divided by three, kept up to date by AddBuffer and RemoveBuffer;
    /// SerializeField shows it in the inspector.
    /// </summary>
    [SerializeField]
    private int m_triangleCount = 0;
    public int triangleCount { get { return m_triangleCount; } }

    /// <summary>
    /// Becomes true after UpdateBuffer first widens the mesh bounds.
    /// </summary>
    private bool bInit;

	// 有効化されているバッファー参照を監視
	internal void AddActiveBufferList(MeshBuffer meshBuffer) {
		// Called only from MeshBuffer.enabled, whose equality check prevents duplicate entries.
		m_activeMeshBufferList.Add(meshBuffer);
	}
	internal void RemoveActiveBufferList(MeshBuffer meshBuffer) {
		m_activeMeshBufferList.Remove(meshBuffer);
	}


    /// <summary>
    /// Set by any enable or disable and cleared by the capped path in UpdateBuffer once it has
    /// re-packed.
    /// </summary>
    public bool m_maxTriangleBufferChanged { get; set; }


    void Awake()
    {
        // Adds the mesh components at runtime, so the prefab needs neither; reading
        // MeshFilter.mesh gives this object its own Mesh to modify.
        gameObject.AddComponent("MeshFilter");
		m_meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		m_mesh = m_meshFilter.mesh;
		
        gameObject.AddComponent("MeshRenderer");
		m_meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
        if (m_defaultMaterial != null) {
			m_meshRenderer.material = m_defaultMaterial;
        }

        // transform初期化
		m_thisTransform = gameObject.transform;
        
	    // 変更フラグを初期化
	    m_vertsChanged = false;
	    m_uvsChanged = false;
	    m_colorsChanged = false;
	    m_triIndicesChanged = false;
		
        m_vTopIndex = 0;
        m_iTopIndex = 0;
        
		m_triangleCount = 0;

		// Work arrays exist only when the cap is positive; the packed path in UpdateBuffer checks
		// the same condition, so it never runs without them.
		m_maxTriangleCountWork = m_maxTriangleCount;
        if (m_maxTriangleCountWork > 0) {
			m_verticesWork = new Vector3[m_maxTriangleCountWork * 6];
			m_UVsWork = new Vector2[m_maxTriangleCountWork * 6];
			m_colorsWork = new Color[m_maxTriangleCountWork * 6];
			m_triIndicesWork = new int[m_maxTriangleCountWork * 6];
		}
	}

    public Material material
    {
        get { return m_meshRenderer.material; }
        set { m_meshRenderer.material = value; }
    }

    protected Transform m_thisTransform;


    /// <summary>
    /// Valid only after Awake has cached the transform.
    /// </summary>
    public Transform GetTransform()
    {
        return m_thisTransform;
    }

    /// <summary>
    /// Copies the other transform's world position and rotation, but its local scale.
    /// </summary>
    public void SetTransform(Transform trans)
    {
        m_thisTransform.position = trans.position;
        m_thisTransform.eulerAngles = trans.eulerAngles;
        m_thisTransform.localScale = trans.localScale;
    }

    /// <summary>
    /// transformを初期状態に戻す
    /// </summary>
    public void ResetTransform()
    {
        m_thisTransform.position = Vector3.zero;
        m_thisTransform.eulerAngles = Vector3.zero;
        m_thisTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// バッファー追加
    /// </summary>
    /// <param name='vertexCount'>
    /// 頂点配列分の長さ
    /// </param>
    /// <param name='indexCount'>
    /// インデックス配列分の長さ
    /// </param>
    public MeshBuffer AddBuffer(int vertexCount, int indexCount)
    {
        // 新規バッファー作成
		MeshBuffer newMeshBuffer = new MeshBuffer();
		// 新規バッファーを初期化
		newMeshBuffer.vertices = new Vector3[vertexCount];
		newMeshBuffer.UVs = new Vector2[vertexCount];
		newMeshBuffer.colors = new Color[vertexCount];
		newMeshBuffer.triIndices = new int[indexCount];
		// The new range starts at the current totals. Example: with 8 vertices and 12 indices
		// already in use, AddBuffer(4, 6) gets vTopIndex 8 and iTopIndex 12, and the totals become
		// 12 and 18.
		newMeshBuffer.vTopIndex = m_vTopIndex;
		newMeshBuffer.iTopIndex = m_iTopIndex;
		newMeshBuffer.vTopIndexWork = newMeshBuffer.vTopIndex;
		newMeshBuffer.iTopIndexWork = newMeshBuffer.iTopIndex;
		m_vTopIndex += vertexCount;
		m_iTopIndex += indexCount;

		// バッファー配列の最大値を設定
		int vMaxIndex = newMeshBuffer.vTopIndex + vertexCount;
		int iMaxIndex = newMeshBuffer.iTopIndex + indexCount;

		Vector3[] vertices = new Vector3[vMaxIndex];
		Vector2[] UVs = new Vector2[vMaxIndex];
		Color[] colors = new Color[vMaxIndex];
		int[] triIndices = new int[iMaxIndex];
		
		// 配列値を設定
		if (this.meshBufferCount != 0)
		{
			m_vertices.CopyTo(vertices, 0);
			m_UVs.CopyTo(UVs, 0);
			m_colors.CopyTo(colors, 0);
			m_triIndices.CopyTo(triIndices, 0);
		}
		m_vertices = vertices;
		m_UVs = UVs;
		m_colors = colors;
		m_triIndices = triIndices;
		
		// Must be set before the Update calls below, which reach the shared arrays through this
		// reference.
		newMeshBuffer.effectRenderer = this;
		newMeshBuffer.enabled = false;
        
		// メッシュバッファーリストに追加
		m_meshBufferList.Add(newMeshBuffer);


		// 更新
		this.m_triangleCount = iMaxIndex / 3;

		// Writes the new slot: zeros for the vertices because the buffer is disabled, its
		// still-default UVs and indices with the indices offset by vTopIndexWork, and no colors.
		// With 18 indices the triangle count above is 6.
		newMeshBuffer.UpdateVertices();
		newMeshBuffer.UpdateUVs();
		newMeshBuffer.UpdateColors();
		newMeshBuffer.UpdateTriIndices();

		// Forces the next UpdateBuffer through its bookkeeping even while the renderer is hidden.
		this.bufferChangeFlg = true;
		return newMeshBuffer;
    }
    
    /// <summary>
    ///　バッファーを破棄する
    /// </summary>
    /// <param name='meshBuffer'>
    /// MeshBuffer
    /// </param>
    public void RemoveBuffer(MeshBuffer meshBuffer)
    {

		//バッファーを無効化
		meshBuffer.enabled = false;
		
        // メッシュバッファーリストの中に入っているか確認して削除
		int index = m_meshBufferList.IndexOf(meshBuffer);
		// Disabling above has already taken the buffer out of the active list and zeroed its slot
		// in the old layout. A buffer this renderer does not own skips the rebuild but still gets
		// the triangle reset at the end.
		if (index >= 0)
		{
			int newVTopIndex = 0;
			int newITopIndex = 0;
			int vCount = meshBuffer.vertices.Length;
			int iCount = meshBuffer.triIndices.Length;
			
			// Lengths after the removal; they equal the updated totals.
			int vertexBufferLength = m_vertices.Length - vCount;
			int indexbufferLength = m_triIndices.Length - iCount;
			m_vTopIndex -= vCount;
			m_iTopIndex -= iCount;
			this.m_triangleCount = indexbufferLength / 3;
			
			// If either length reaches zero, the shared arrays are set to null.
			if (vertexBufferLength > 0 && indexbufferLength > 0)
			{
				Vector3[] vertices = new Vector3[vertexBufferLength];
				Vector2[] UVs = new Vector2[vertexBufferLength];
				Color[] colors = new Color[vertexBufferLength];
				int[] triIndices = new int[indexbufferLength];
				
				// The fresh arrays hold only zeros; the loop below refills them from each
				// remaining buffer's own arrays.
				m_vertices = vertices;
				m_UVs = UVs;
				m_colors = colors;
				m_triIndices = triIndices;
			}
			else
			{
				m_vertices = null;
				m_UVs = null;
				m_colors = null;
				m_triIndices = null;
			}
			
			m_meshBufferList.RemoveAt(index);
			
			newVTopIndex = 0;
			newITopIndex = 0;
			
			// Re-packs the remaining buffers contiguously in list order. Example: with buffers A,
			// B and C of 4 vertices and 6 indices each, removing B leaves A at 0 and 0 and moves C
			// to 4 and 6, with C's indices re-offset by 4.
			foreach (MeshBuffer eachBuffer in m_meshBufferList) {
				eachBuffer.vTopIndex = newVTopIndex;
				eachBuffer.iTopIndex = newITopIndex;
				eachBuffer.vTopIndexWork = eachBuffer.vTopIndex;
				eachBuffer.iTopIndexWork = eachBuffer.iTopIndex;

				eachBuffer.UpdateVertices();
				eachBuffer.UpdateUVs();
				eachBuffer.UpdateColors();
				eachBuffer.UpdateTriIndices();
				this.bufferChangeFlg = true;
				
				newVTopIndex += eachBuffer.vertices.Length;
				newITopIndex += eachBuffer.triIndices.Length;
			}
		}
		
		// Replaces the mesh's triangles with a single triangle (0, 0, 0), so no index from the
		// larger layout points past the smaller vertex array that UpdateBuffer assigns next.
		if (m_mesh.triangles == null) return;
		if (m_mesh.triangles.Length <= 0) return;
		int[] newTriangles = new int[3];
		m_mesh.triangles = newTriangles;
    }

	public void RemoveBuffer(MeshBuffer[] meshBuffer)
	{
		// Reads the current lengths, so at least one buffer must have been added. The sizes of all
		// removed buffers are subtracted first, and then the arrays are reallocated and re-packed
		// once instead of once per buffer.
		int vertexBufferLength = m_vertices.Length;
		int indexbufferLength = m_triIndices.Length;
		for (int i = 0; i < meshBuffer.Length; i++) 
		{

	        //バッファーを無効化
			meshBuffer[i].enabled = false;
			
	        // メッシュバッファーリストの中に入っているか確認して削除
			int index = m_meshBufferList.IndexOf(meshBuffer[i]);
			// Buffers not in the list, including a repeat of one already removed in this call, are
			// disabled but change no sizes.
			if (index >= 0)
			{
				int vCount = meshBuffer[i].vertices.Length;
				int iCount = meshBuffer[i].triIndices.Length;

				vertexBufferLength -= vCount;
				indexbufferLength -= iCount;
				m_vTopIndex -= vCount;
				m_iTopIndex -= iCount;

				m_meshBufferList.RemoveAt(index);
			}
		}
		
		this.m_triangleCount = indexbufferLength / 3;
		
		if (vertexBufferLength > 0 && indexbufferLength > 0)
		{
			Vector3[] vertices = new Vector3[vertexBufferLength];
			Vector2[] UVs = new Vector2[vertexBufferLength];
			Color[] colors = new Color[vertexBufferLength];
			int[] triIndices = new int[indexbufferLength];
			
			m_vertices = vertices;
			m_UVs = UVs;
			m_colors = colors;
			m_triIndices = triIndices;
		}
		else
		{
			m_vertices = null;
			m_UVs = null;
			m_colors = null;
			m_triIndices = null;
		}
		
		// Same contiguous re-pack as in the single-buffer RemoveBuffer.
		int newVTopIndex2 = 0;
		int newITopIndex2 = 0;

		foreach (MeshBuffer eachBuffer in m_meshBufferList) {
			eachBuffer.vTopIndex = newVTopIndex2;
			eachBuffer.iTopIndex = newITopIndex2;
			eachBuffer.vTopIndexWork = eachBuffer.vTopIndex;
			eachBuffer.iTopIndexWork = eachBuffer.iTopIndex;

			eachBuffer.UpdateVertices();
			eachBuffer.UpdateUVs();
			eachBuffer.UpdateColors();
			eachBuffer.UpdateTriIndices();
			this.bufferChangeFlg = true;

			newVTopIndex2 += eachBuffer.vertices.Length;
			newITopIndex2 += eachBuffer.triIndices.Length;
		}
		
		// Same reset to one degenerate triangle as in the single-buffer RemoveBuffer.
		if (m_mesh.triangles == null) return;
		if (m_mesh.triangles.Length <= 0) return;
		int[] newTriangles = new int[3];
		m_mesh.triangles = newTriangles;
	}
    
    
    /// <summary>
    /// 頂点配列を更新する
    /// </summary>
    /// <param name='meshBuffer'>
    /// MeshBuffer
    /// </param>
    internal void SetVertices(MeshBuffer meshBuffer)
    {
		// An enabled buffer copies its vertices into its range; a disabled one zeroes that range,
		// which collapses its triangles so they draw nothing.
		if (meshBuffer.enabled == true) {
			// 一時配列へセット
			meshBuffer.vertices.CopyTo(m_vertices, meshBuffer.vTopIndexWork);
			meshBuffer.isDirtyVerts = true;
		}
		else {
			for (int i = 0; i < meshBuffer.vertices.Length; ++i) {
				m_vertices[i + meshBuffer.vTopIndexWork] = Vector3.zero;
			}
			meshBuffer.isDirtyVerts = true;
		}
		m_vertsChanged = true;
	}

    /// <summary>
    /// UV配列を更新する
    /// </summary>
    /// <param name='meshBuffer'>
    /// MeshBuffer
    /// </param>
    internal void SetUVs(MeshBuffer meshBuffer)
    {
		// UVs are copied whether or not the buffer is enabled.
		meshBuffer.UVs.CopyTo(m_UVs, meshBuffer.vTopIndexWork);
        m_uvsChanged = true;
		
		meshBuffer.isDirtyUVs = true;
    }
    
    /// <summary>
    /// カラー配列を更新する
    /// </summary>
    /// <param name='meshBuffer'>
    /// MeshBuffer
    /// </param>
    internal void SetColors(MeshBuffer meshBuffer)
    {
		// A disabled buffer leaves its old colors in the shared array, but the changed flag is
		// raised either way.
		if (meshBuffer.enabled == true) {
			meshBuffer.colors.CopyTo(m_colors, meshBuffer.vTopIndexWork);
			meshBuffer.isDirtyColors = true;
		}
		m_colorsChanged = true;
    }

    /// <summary>
    /// インデックス配列を更新する
    /// </summary>
    /// <param name='meshBuffer'>
    /// MeshBuffer
    /// </param>
    internal void SetTriIndices(MeshBuffer meshBuffer)
    {
		for (int i = 0; i < meshBuffer.triIndices.Length; i++)
		{
			// A buffer's indices are local to its own vertex array, and adding vTopIndexWork
			// points them into the shared array. Example: local index 2 in a buffer that starts at
			// vertex 8 becomes 10. Indices are copied even while the buffer is disabled.
			m_triIndices[i + meshBuffer.iTopIndexWork] = meshBuffer.triIndices[i] + meshBuffer.vTopIndexWork;
		}
		meshBuffer.isDirtyIndices = true;
		m_triIndicesChanged = true;
    }
    
    
	public bool RenderFlg
	{
		get {
            // Reports false before Awake has added the MeshRenderer.
            if (m_meshRenderer == null) return false;
            return m_meshRenderer.enabled;
		}
		
		set {
			if (m_meshRenderer != null) {
				m_meshRenderer.enabled = value;
			}
		}
	}

    // バッファ更新フラグ
    public bool bufferChangeFlg { get; set; }
	
	
	/// <summary>
	/// バッファー配列を更新する（手動更新）
	/// </summary>
	public void UpdateBuffer()
	{
		// With no triangles there is nothing to upload, and the mesh keeps its last contents.
		if (m_triangleCount <= 0) return;

		// The full shared arrays are sent by default; the capped path swaps in the work arrays.
		Vector3[] sendVertices = m_vertices;
		Vector2[] sendUVs = m_UVs;
		Color[] sendColors = m_colors;
		int[] sendTriIndices = m_triIndices;

		// マネージド対応
		if (RenderFlg == true || this.bufferChangeFlg == true) {
			this.bufferChangeFlg = true;

			// MinumumManaged
			if (m_maxTriangleCountWork > 0 && m_triangleCount > m_maxTriangleCountWork) {

				int newVCount = 0, newICount = 0;

				foreach (MeshBuffer eachBuf in m_activeMeshBufferList) {
					// Stops at the first buffer whose data would reach or pass a work array's
					// length; that buffer and every later active buffer are left out of this call.
					// The strict limit also keeps newVCount below the array length for the tail
					// fill below.
					if (newVCount + eachBuf.vertices.Length >= m_verticesWork.Length || newICount + eachBuf.triIndices.Length >= m_triIndicesWork.Length) {
						break;
					}
					if (eachBuf.enabled == true) {
						// After an enable or disable, packed positions may have shifted, so every
						// buffer is marked dirty and fully re-copied.
						if (m_maxTriangleBufferChanged == true) {
							eachBuf.isDirtyVerts = true;
							eachBuf.isDirtyUVs = true;
							eachBuf.isDirtyColors = true;
							eachBuf.isDirtyIndices = true;
						}
						// Clean buffers are skipped on the basis that their data already sits at
						// the same packed position from an earlier call.
						if (eachBuf.isDirtyVerts == true) {
							eachBuf.vertices.CopyTo(m_verticesWork, newVCount);
							m_vertsChanged = true;
						}
						if (eachBuf.isDirtyUVs == true) {
							eachBuf.UVs.CopyTo(m_UVsWork, newVCount);
							m_uvsChanged = true;
						}
						if (eachBuf.isDirtyColors == true) {
							eachBuf.colors.CopyTo(m_colorsWork, newVCount);
							m_colorsChanged = true;
						}
						if (eachBuf.isDirtyIndices == true) {
							for (int i = 0; i < eachBuf.triIndices.Length; i++) {
								// Indices are rebased to the packed position newVCount rather than
								// the buffer's vTopIndexWork.
								m_triIndicesWork[i + newICount] = eachBuf.triIndices[i] + newVCount;
							}
							m_triIndicesChanged = true;
						}

						newVCount += eachBuf.vertices.Length;
						newICount += eachBuf.triIndices.Length;

						eachBuf.isDirtyVerts = false;
						eachBuf.isDirtyUVs = false;
						eachBuf.isDirtyColors = false;
						eachBuf.isDirtyIndices = false;
					}
				}

				// Clears what earlier packs left beyond the packed data: spare vertices become
				// zero, and every spare index points at vertex newVCount, giving triangles with
				// three equal corners that draw nothing.
				if (m_maxTriangleBufferChanged == true) {
					for (int i = newVCount; i < m_verticesWork.Length; ++i) {
						m_verticesWork[i] = Vector3.zero;
					}
					for (int i = newICount; i < m_triIndicesWork.Length; ++i) {
						m_triIndicesWork[i] = newVCount;
					}
				}

				sendVertices = m_verticesWork;
				sendUVs = m_UVsWork;
				sendColors = m_colorsWork;
				sendTriIndices = m_triIndicesWork;

				m_maxTriangleBufferChanged = false;
			}

			// activeMeshBufferListが１つもなかったら強制非表示
			if (m_meshBufferList != null) {
				int temp = 0;
				foreach (MeshBuffer eachBuf in m_meshBufferList) {
					if (eachBuf.enabled == true) temp++;
				}
				
				if (temp == 0) {
					RenderFlg = false;
				}
			}
		}


		// 頂点配列の更新
		if (m_vertsChanged == true) {
			m_mesh.vertices = sendVertices;
			// If the mesh ends up with a different vertex count than the array sent, the method
			// returns with m_vertsChanged still set and sends none of the other arrays, so the
			// upload is retried on the next call.
			if (m_mesh.vertices.Length != sendVertices.Length) return;
			m_vertsChanged = false;

			// マネージド対応
			if (bInit == false || m_mesh.bounds.size.x < 100) {
				Bounds tempBounds = m_mesh.bounds;
				tempBounds.size = Vector3.one * 1000;
				m_mesh.bounds = tempBounds;
				bInit = true;
			}
		}
		
		// UVs, colors and indices are sent only once the mesh holds vertices; otherwise their
		// flags stay set for a later call.
		bool isEnabledVethexThisBuffer = m_mesh.vertices.Length > 0;
		
		if (m_uvsChanged == true && isEnabledVethexThisBuffer) {
			m_mesh.uv = sendUVs;
			m_uvsChanged = false;
		}
		
		if (m_colorsChanged == true && isEnabledVethexThisBuffer) {
			m_mesh.colors = sendColors;
			m_colorsChanged = false;
		}
		
		if (m_triIndicesChanged == true && isEnabledVethexThisBuffer) {
			// Indices are sent last, after the vertices, so they refer to a vertex array that is
			// already in place.
			m_mesh.triangles = sendTriIndices;
			m_triIndicesChanged = false;
		}
    }
}
