/*
 * Draws one set of billboards through a single PrimBillboardBuilder. Start builds the builder from
 * the renderers on this object, or from renderers fetched from EffectManager for m_material,
 * together with m_originalData. LateUpdate advances the builder every frame after the Update
 * calls, and Dest, called from OnDestroy, releases it. The builder exists only after Start, which
 * is why Dest checks it for null.
 */
using UnityEngine;

public class EffectPrimBillboard : MonoBehaviour {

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
	protected PrimBillboardBuilder m_primBillboard = null;

	//----------------------------------.
	//	マテリアル.
	//----------------------------------.
	public EffectMaterial[] m_material;

	//----------------------------------.
	//	ビルボード情報.
	//----------------------------------.
	public PrimBillboardBuilder.BillboardData[] m_originalData;

	protected Transform m_thisTransform;


	//----------------------------------.
	//	エフェクトメッシュレンダラもしくはそれを備えた
	//	エフェクトベースを継承したコンポーネントが設定されているか
	//	ビルダー側で確定ができるので結局できるか.
	//	エフェクトビルダーを継承しているので、ビルダーに渡す形でもOK.
	//----------------------------------.
	virtual protected EffectMeshRenderer[] FindRendererComponents() {
		EffectMeshRenderer[] effectRenderer = gameObject.GetComponents<EffectMeshRenderer>();
		// An empty component array is returned as null, so Start needs only one condition to fall
		// back to the materials.
		if( effectRenderer.Length<=0 ) {
			return null;
		}
		return effectRenderer;
	}

	//----------------------------------.
	//	エフェクト用メッシュ描画管理を取得する.
	//----------------------------------.
	virtual public EffectMeshRenderer GetRenderer(EffectMaterial material) {
		// Renderer lookup for one material goes through the EffectManager singleton.
		return EffectManager.Instance.GetRenderer( material );
	}

	//----------------------------------.
	//	エフェクト用メッシュ描画管理を取得する 配列で.
	//----------------------------------.
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial material) {
		// The single-material form returns a one-element array so that both forms can feed
		// Construct.
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[1];
		renderers[0] = EffectManager.Instance.GetRenderer( material );
		return renderers;
	}
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial[] material) {
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[material.Length];
		// The whole material array is resolved by one EffectManager call, whose result is
		// returned.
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
		if( effectRenderer==null || effectRenderer.Length<=0 ) {
			// Materials are the fallback when no EffectMeshRenderer component is on this object.
			effectRenderer = GetRenderers( m_material );
		}

		//----------------------------------.
		//	ビルボードビルダー.
		//----------------------------------.
		m_primBillboard = new PrimBillboardBuilder();
		// The builder gets the renderer array and all of m_originalData at once.
		m_primBillboard.Construct( effectRenderer, m_originalData );
		m_primBillboard.enabled = true;
	}

	//----------------------------------.
	//	カメラがすべて動いた後に、ビルボード制御を行う.
	//----------------------------------.
	public void LateUpdate() {
		// Runs after Update, so the builder works with the frame's final transforms.
		m_primBillboard.Update();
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

		// Guards against Dest running before Start has created the builder.
		if( m_primBillboard == null ) {
			return;
		}

		m_primBillboard.Dest();
	}

}
