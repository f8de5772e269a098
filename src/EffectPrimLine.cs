/*
 * Draws lines through a PrimLineBuilder that Start builds from this object's renderers, or from
 * EffectManager renderers for m_material, and m_originalData. The first renderer is kept as
 * m_effectRenderer, which SetTRS and RenderFlg control. LateUpdate advances the builder every
 * frame, and Dest, called from OnDestroy, releases it once the builder exists.
 */
using UnityEngine;

public class EffectPrimLine : MonoBehaviour {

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
	protected PrimLineBuilder m_primLineBuilder = null;

	//----------------------------------.
	//	マテリアル.
	//----------------------------------.
	public EffectMaterial[] m_material;

	//----------------------------------.
	//	線オリジナル情報.
	//----------------------------------.
	public PrimLineBuilder.LineData[] m_originalData;

	protected Transform m_thisTransform;


	//----------------------------------.
	//	エフェクトメッシュレンダラもしくはそれを備えた
	//	エフェクトベースを継承したコンポーネントが設定されているか
	//	ビルダー側で確定ができるので結局できるか.
	//	エフェクトビルダーを継承しているので、ビルダーに渡す形でもOK.
	//----------------------------------.
	virtual protected EffectMeshRenderer[] FindRendererComponents() {
		EffectMeshRenderer[] effectRenderer = gameObject.GetComponents<EffectMeshRenderer>();
		// An empty GetComponents result becomes null for the caller.
		if( effectRenderer.Length<=0 ) {
			return null;
		}
		return effectRenderer;
	}

	//----------------------------------.
	//	エフェクト用メッシュ描画管理を取得する.
	//----------------------------------.
	virtual public EffectMeshRenderer GetRenderer(EffectMaterial material) {
		// The single renderer for a material comes from the EffectManager singleton.
		return EffectManager.Instance.GetRenderer( material );
	}

	//----------------------------------.
	//	エフェクト用メッシュ描画管理を取得する 配列で.
	//----------------------------------.
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial material) {
		// A one-element array, so that both GetRenderers forms feed Construct the same way.
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[1];
		renderers[0] = EffectManager.Instance.GetRenderer( material );
		return renderers;
	}
	virtual public EffectMeshRenderer[] GetRenderers(EffectMaterial[] material) {
		EffectMeshRenderer[] renderers = new EffectMeshRenderer[material.Length];
		// The array returned by EffectManager for all materials is what this method returns.
		renderers = EffectManager.Instance.GetRenderer( material );
		return renderers;
	}


	/// <summary>
	/// Moves, rotates and scales the first renderer's transform locally; m_effectRenderer is set
	/// only in Start.
	/// </summary>
	public void SetTRS( Vector3 pos, Vector3 rot, Vector3 scale ) {
		m_effectRenderer.transform.localPosition = pos;
		m_effectRenderer.transform.localEulerAngles = rot;
		m_effectRenderer.transform.localScale = scale;
	}

	//----------------------------------.
	//	常に線分を描画させたかったりすると、レンダリングフラグを外したくなる.
	//	内部でレンダラを設定している.
	//----------------------------------.
	public bool RenderFlg {
		get {
			// False when Start found no renderer.
			if( m_effectRenderer == null ) {
				return false;
			}
			return m_effectRenderer.RenderFlg;
		}
		set {
			// A missing renderer makes the assignment a no-op.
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
		// Takes renderers from the materials when none are attached to this object.
		if( effectRenderer==null || effectRenderer.Length<=0 ) {
			effectRenderer = GetRenderers( m_material );
		}
		if( effectRenderer != null && effectRenderer.Length > 0 ) {
			// Only the first renderer is kept as m_effectRenderer; the builder gets the full
			// array.
			m_effectRenderer = effectRenderer[0];
		}

		//----------------------------------.
		//	線ビルダー.
		//----------------------------------.
		m_primLineBuilder = new PrimLineBuilder();
		// All line data goes to the single builder in one Construct call.
		m_primLineBuilder.Construct( effectRenderer, m_originalData );
		m_primLineBuilder.enabled = true;

	}

	//----------------------------------.
	//	カメラがすべて動いた後に、更新制御を行う.
	//----------------------------------.
	public void LateUpdate() {
		// Runs after all Update calls of the frame.
		m_primLineBuilder.Update();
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

		// Dest can be reached before Start has built the builder, and then it returns here.
		if( m_primLineBuilder == null ) {
			return;
		}

		m_primLineBuilder.Dest();
	}

}
