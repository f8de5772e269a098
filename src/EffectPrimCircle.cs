/*
 * Draws ring-shaped meshes, one PrimCircleBuilder per Circle in m_originalData, and lets other
 * code adjust each ring at runtime. Start gathers renderers from this object, or from
 * EffectManager for m_material, and keeps the first as m_effectRenderer. It then builds and
 * enables one builder per Circle from that Circle's vertex count, angle, rate and data. The public
 * setters forward to the chosen builder, while SetTRS and RenderFlg act on m_effectRenderer.
 * LateUpdate updates every builder, and Dest, called from OnDestroy, releases them.
 */
using UnityEngine;

public class EffectPrimCircle : MonoBehaviour {

	//======================================================================
	//	Public Function.
	//======================================================================

	[System.Serializable]
	public class Circle {
		/// <summary>
		/// Passed to the builder's Construct together with circleAngle, circleRate and circle.
		/// </summary>
		public int vertexCount;

		public float circleAngle;

		public float circleRate;

		/// <summary>
		/// Circle data for this ring, handed to the builder's Construct.
		/// </summary>
		public PrimCircleBuilder.CircleData[] circle;
	}



	//======================================================================
	//	Function.
	//======================================================================

	//----------------------------------.
	//	エフェクトメッシュレンダラ.
	//----------------------------------.
	protected EffectMeshRenderer m_effectRenderer = null;
	//----------------------------------.
	//	ビルダー.
	//----------------------------------.
	protected PrimCircleBuilder[] m_primCircleBuilder = null;

	//----------------------------------.
	//	マテリアル.
	//----------------------------------.
	public EffectMaterial[] m_material;

	//----------------------------------.
	//	円情報.
	//----------------------------------.
	public Circle[] m_originalData;

	//----------------------------------.
	//	変形用転送情報.
	//----------------------------------.
	protected Transform m_thisTransform;


	//----------------------------------.
	//	エフェクトメッシュレンダラもしくはそれを備えた
	//	エフェクトベースを継承したコンポーネントが設定されているか
	//	ビルダー側で確定ができるので結局できるか.
	//	エフェクトビルダーを継承しているので、ビルダーに渡す形でもOK.
	//----------------------------------.
	virtual protected EffectMeshRenderer[] FindRendererComponents() {
		EffectMeshRenderer[] effectRenderer = gameObject.GetComponents<EffectMeshRenderer>();
		// No attached renderer components gives null rather than an empty array.
		if( effectRenderer.Length<=0 ) {
			return null;
		}
		return effectRenderer;
	}

	//----------------------------------.
	//	エフェクト用メッシュ描画管理を取得する.
	//----------------------------------.
	virtual public EffectMeshRenderer GetRenderer(EffectMaterial material) {
		return EffectManager.Instance.GetRenderer( material );
	}

	//----------------------------------.
	//	エフェクト用メッシュ描画管理を取得する 配列で.
	//----------------------------------.
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial material) {
		// Single-material form, returning a one-element array.
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[1];
		renderers[0] = EffectManager.Instance.GetRenderer( material );
		return renderers;
	}
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial[] material) {
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[material.Length];
		// All materials are resolved by one EffectManager call, and its array is what gets
		// returned.
		renderers = EffectManager.Instance.GetRenderer( material );
		return renderers;
	}



	/// <summary>
	/// Each per-ring setter picks the builder by iIndex, the position in m_originalData, and passes
	/// 0 as the builder's first argument. m_primCircleBuilder is created in Start, so these need
	/// Start to have run.
	/// </summary>
	public void SetRadiusIn( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetRadiusIn( 0, value );
	}
	public void SetRadiusOut( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetRadiusOut( 0, value );
	}
	public void SetHeightIn( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetHeightIn( 0, value );
	}
	public void SetHeightOut( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetHeightOut( 0, value );
	}
	
	public void SetWidthOffsetTop( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetWidthOffsetTop( 0, value );
	}
	public void SetWidthOffsetBottom( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetWidthOffsetBottom( 0, value );
	}
	public void SetHeightOffsetTop( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetHeightOffsetTop( 0, value );
	}
	public void SetHeightOffsetBottom( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetHeightOffsetBottom( 0, value );
	}
	
	public void SetOffsetPos( int iIndex, Vector3 value ) {
		m_primCircleBuilder[iIndex].SetOffsetPos( 0, value );
	}
	public void SetOffsetRot( int iIndex, Vector3 value ) {
		m_primCircleBuilder[iIndex].SetOffsetRot( 0, value );
	}
	public void SetOffsetScl( int iIndex, Vector3 value ) {
		m_primCircleBuilder[iIndex].SetOffsetScl( 0, value );
	}
	/// <summary>
	/// The one setter that passes the value on without a 0 argument.
	/// </summary>
	public void SetCircleAngle( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetCircleAngle( value );
	}
	public void SetBaseAngle( int iIndex, float value ) {
		m_primCircleBuilder[iIndex].SetBaseAngle( 0, value );
	}

	public void SetUV( int iIndex, UVRect value ) {
		m_primCircleBuilder[iIndex].SetUV( 0, value );
	}

	public void SetUVLoopDirR( int iIndex, bool value ) {
		m_primCircleBuilder[iIndex].SetUVLoopDirR( 0, value );
	}
	public void SetColorLoopDirR( int iIndex, bool value ) {
		m_primCircleBuilder[iIndex].SetColorLoopDirR( 0, value );
	}

	public void SetColorIn( int iIndex, Color value ) {
		m_primCircleBuilder[iIndex].SetColorIn( 0, value );
	}

	public void SetColorOut( int iIndex, Color value ) {
		m_primCircleBuilder[iIndex].SetColorOut( 0, value );
	}


	/// <summary>
	/// Sets the local position, Euler rotation and scale of m_effectRenderer's transform.
	/// m_effectRenderer is assigned only in Start, from the first renderer found.
	/// </summary>
	public void SetTRS( Vector3 pos, Vector3 rot, Vector3 scale ) {
		m_effectRenderer.transform.localPosition = pos;
		m_effectRenderer.transform.localEulerAngles = rot;
		m_effectRenderer.transform.localScale = scale;
	}

	//----------------------------------.
	//	オリジナルエフェクトとは違い内部でレンダラを設定している.
	//----------------------------------.
	public bool RenderFlg {
		get {
			// Reads false when no renderer has been taken in Start.
			if( m_effectRenderer == null ) {
				return false;
			}
			return m_effectRenderer.RenderFlg;
		}
		set {
			// With no renderer, the assigned value is dropped.
			if( m_effectRenderer == null ) {
				return;
			}
			m_effectRenderer.RenderFlg = value;
		}
	}

	//----------------------------------.
	//	初期化.
	//----------------------------------.
	public void Awake() {
		
		//----------------------------------.
		//	変形用トランスビュー.
		//----------------------------------.
		m_thisTransform = gameObject.transform;

	}

	//----------------------------------.
	//	メッシュを使い回すので、ゲームオブジェクトが持たなくて良いはずです.
	//----------------------------------.
	public void Start() {

		//----------------------------------.
		//	エフェクトメッシュレンダラをインスペクタ設定より検索する.
		//	無かったらプレファブのメソッドgetrendererをコールし割り当てる.
		//----------------------------------.
		EffectMeshRenderer[] effectRenderer = FindRendererComponents();
		// Falls back to the materials when this object has no EffectMeshRenderer component.
		if( effectRenderer==null || effectRenderer.Length<=0 ) {
			effectRenderer = GetRenderers( m_material );
		}
		if( effectRenderer!=null && effectRenderer.Length>0 ) {
			// Only the first renderer is kept for SetTRS and RenderFlg; all builders still receive
			// the whole array.
			m_effectRenderer = effectRenderer[0];
		}

		//----------------------------------.
		//	円ビルダー.
		//----------------------------------.
		m_primCircleBuilder = new PrimCircleBuilder[m_originalData.Length];
		// One builder per Circle, in the same order as m_originalData, so iIndex in the setters
		// matches the inspector order.
		for( int i=0; i<m_primCircleBuilder.Length; i++ ) {
			m_primCircleBuilder[i] = new PrimCircleBuilder();
			m_primCircleBuilder[i].Construct( effectRenderer, m_originalData[i].circle, m_originalData[i].vertexCount, m_originalData[i].circleAngle, m_originalData[i].circleRate );
			m_primCircleBuilder[i].enabled = true;
		}
		
	}

	//----------------------------------.
	//	カメラがすべて動いた後に、更新制御を行う.
	//----------------------------------.
	public void LateUpdate() {
		// Updating in LateUpdate applies any setter changes made during this frame's Update calls.
		for( int i=0; i<m_primCircleBuilder.Length; i++ ) {
			m_primCircleBuilder[i].Update();
		}
	}

	//----------------------------------.
	//	メモリ破壊忘れのないよう念押しでDest呼び出し.
	//----------------------------------.
	void OnDestroy() {
		Dest();
	}

	//======================================================================
	//	Public Function.
	//======================================================================

	//----------------------------------.
	//	解放処理.
	//----------------------------------.
	public void Dest() {
		
		// Returns early when Start has not created the builders yet.
		if( m_primCircleBuilder == null ) {
			return;
		}

		for( int i=0; i<m_primCircleBuilder.Length; i++ ) {
			m_primCircleBuilder[i].Dest();
		}
	}

}
