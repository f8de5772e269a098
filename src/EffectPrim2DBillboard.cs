/*
 * Draws groups of 2D billboards, one Prim2DBillboardBuilder per entry in m_originalData. Start
 * takes the renderers attached to this object, or fetches them from EffectManager for m_material.
 * It then builds and enables one builder per BillBoardData, giving each its billboard list and
 * center. LateUpdate updates every builder after the rest of the frame, and Dest, called from
 * OnDestroy, releases them. The builders exist only from Start on, so Dest checks for null first.
 */
using UnityEngine;

public class EffectPrim2DBillboard : MonoBehaviour {

	//======================================================================
	//	Public Function.
	//======================================================================

	[System.Serializable]
	public class BillBoardData {
		/// <summary>
		/// Center handed to this group's builder through SetCenter in Start.
		/// </summary>
		public Vector3 m_center;

		/// <summary>
		/// Billboards of this group, passed to the builder's Construct.
		/// </summary>
		public Prim2DBillboardBuilder.BillboardData[] m_billboardData;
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
	protected Prim2DBillboardBuilder[] m_primBillboard = null;

	//----------------------------------.
	//	マテリアル.
	//----------------------------------.
	public EffectMaterial[] m_material;

	//----------------------------------.
	//	ビルボード情報.
	//----------------------------------.
	public BillBoardData[] m_originalData;

	//----------------------------------.
	//	チェーン状置き換え用トランス情報.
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
		// GetComponents returns an empty array when none are attached, and this maps that case to
		// null so that callers can test null alone.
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
		// Wraps the single renderer for one material in a one-element array.
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[1];
		renderers[0] = EffectManager.Instance.GetRenderer( material );
		return renderers;
	}
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial[] material) {
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[material.Length];
		// The renderer array comes from EffectManager.Instance for the whole material array in one
		// call.
		renderers = EffectManager.Instance.GetRenderer( material );
		return renderers;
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
		// Checks both null and empty, so the material fallback is taken whenever nothing was found
		// on this object.
		if( effectRenderer==null || effectRenderer.Length<=0 ) {
			effectRenderer = GetRenderers( m_material );
		}

		//----------------------------------.
		//	ビルボードビルダー.
		//----------------------------------.
		m_primBillboard = new Prim2DBillboardBuilder[m_originalData.Length];
		// Each group's builder receives the same renderer array.
		for( int i=0; i<m_primBillboard.Length; i++ ) {
			m_primBillboard[i] = new Prim2DBillboardBuilder();
			m_primBillboard[i].Construct( effectRenderer, m_originalData[i].m_billboardData );
			m_primBillboard[i].SetCenter( m_originalData[i].m_center );
			// Each builder is enabled right after construction.
			m_primBillboard[i].enabled = true;
		}
		
	}

	//----------------------------------.
	//	カメラがすべて動いた後に、ビルボード制御を行う.
	//----------------------------------.
	public void LateUpdate() {
		// Builders are updated in LateUpdate, after the Update calls of all components.
		for( int i=0; i<m_primBillboard.Length; i++ ) {
			m_primBillboard[i].Update();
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

		// m_primBillboard stays null until Start runs, so Dest returns here when it is called
		// before that.
		if( m_primBillboard == null ) {
			return;
		}

		for( int i=0; i<m_primBillboard.Length; i++ ) {
			m_primBillboard[i].Dest();
		}
	}

}
