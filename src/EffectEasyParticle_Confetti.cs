/*
 * Emits confetti through an EffectEasyParticle_Confetti_Builder set up in Awake with renderers
 * (from this object, or made from m_material), m_initParam and m_rule. Request copies the first
 * transform's position and rotation and m_colorScale onto the builder and then asks it to emit. It
 * marks the effect alive when the builder accepts. Update re-requests on every frame while
 * auto-resume or active holds, steps the builder while alive, and calls KillRequest when the
 * builder finishes. OnDestroy releases the builder through Dest.
 */
using UnityEngine;

public class EffectEasyParticle_Confetti : EffectBase {

	//======================================================================
	//	Function.
	//======================================================================

	//----------------------------------.
	//	エフェクトメッシュレンダラ.
	//----------------------------------.
	protected EffectMeshRenderer[] m_effectRenderer = null;
	//----------------------------------.
	//	ビルダー.
	//----------------------------------.
	protected EffectEasyParticle_Confetti_Builder m_builder = null;

	//----------------------------------.
	//	マテリアル.
	//----------------------------------.
	public EffectMaterial[] m_material;

	//----------------------------------.
	//	パーティクル初期化情報.
	//	生成時の一定値を設定する.
	//----------------------------------.
	public EffectEasyParticle_Confetti_Builder.InitParam m_initParam;

	//----------------------------------.
	//	ルール.
	//	実行時に変更できるパーティクル制御情報.
	//----------------------------------.
	public EffectEasyParticle_Confetti_Builder.Rule m_rule;

	//----------------------------------.
	//	自動再生フラグ.
	//----------------------------------.
	public bool m_isAutoResume;

	/// <summary>
	/// Multiplied color handed to the builder at each Request; it starts as white.
	/// </summary>
	public Color m_colorScale = Color.white;


	//----------------------------------.
	//	エフェクトメッシュレンダラをインスペクタ設定より検索する.
	//	無かったらプレファブのメソッドgetrendererをコールし割り当てる.
	//----------------------------------.
	public void Awake() {
		EffectMeshRenderer[] effectRenderer = FindRendererComponents();
		if( effectRenderer == null ) {
			// Fallback for an object with no EffectMeshRenderer components: the renderers are
			// built from the configured materials.
			effectRenderer = GetRenderers( m_material );
		}

		//----------------------------------.
		//	ビルダー準備.
		//----------------------------------.
		m_builder = new EffectEasyParticle_Confetti_Builder();
		// The builder is constructed once with m_initParam; only the values sent in Request change
		// between emissions.
		m_builder.Construct( effectRenderer, m_initParam );
		m_builder.SetRule( m_rule );			///< ビルダーにルール設定をわたしておく.
		
		//----------------------------------.
		//	通信用ローケータ情報取得.
		//----------------------------------.
		FindLocatorComponentsAndSetting();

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
		RenderersDestroy( m_effectRenderer );
		m_builder.Dest();
	}

	//======================================================================
	//	Override Function.
	//======================================================================


	//----------------------------------.
	//	挙動停止命令
	//----------------------------------.
	public override bool KillRequest() {
		if( IsOneShotType() ) {
			// Skipped in this class because IsOneShotType returns false, so m_isActive survives a
			// kill.
			m_isActive = false;
		}

		// If the effect is not alive, the call returns false without stopping the base or the
		// builder.
		if( !IsAlive() ) {
			return false;
		}

		base.KillRequest();
		m_builder.Kill();

		return true;
	}

    public override int GetLocatorCount()
    {
        // A single locator matches Request, which reads m_transformArr[0] only.
        return 1;
    }

    public override bool IsOneShotType() {
		return false;
	}

	public override bool Kill() {
		// Kill first stops the builder through KillRequest, then runs base.Kill, and always
		// returns true.
		KillRequest();
		base.Kill();
		return true;
	}

	public override bool Request() {
		// Position and rotation come from m_transformArr[0] on every Request, so each emission starts where
		// m_transformArr[0] is at that moment.
		Vector3 pos = m_transformArr[0].position;
		Vector3 angle = m_transformArr[0].eulerAngles;

		// Every setter runs before m_builder.Request so the new burst uses the current color scale
		// and transform.
		m_builder.SetColorScale( m_colorScale );
		m_builder.SetPos( pos);
		m_builder.SetRot( angle );

		bool res = m_builder.Request();

		if( res == true ) {
			// Only an accepted burst marks the effect alive, and that is what starts the builder
			// updates in Update.
			m_isAlive = true;
		}

		return res;
	}

	//======================================================================
	//	Event Function.
	//======================================================================

	//----------------------------------.
	//	エフェクトマネージャに更新制御を依頼する.
	//	エフェクト毎にフレーム更新を持たせると.
	//	それなりに重い.
	//----------------------------------.
	public void Update() {
		//----------------------------------.
		//	自動再生エフェクトなら今すぐ実行する.
		//----------------------------------.
		if( m_isAutoResume ||
			IsActive() )
		{
			// Called on each frame while auto-resume or active is set; each call pushes fresh
			// transform values and asks the builder to emit again.
			Request();
		}

		//----------------------------------.
		//	活動中でなければ何もしない.
		//----------------------------------.
		if( !IsAlive() ) {
			return;
		}

		//----------------------------------.
		//	一連の描画制御.
		//----------------------------------.
		m_builder.Update();

		//----------------------------------.
		//	生存中でなくなればKill.
		//----------------------------------.
		if( !m_builder.IsAlive() ) {
			// Once the builder reports it is no longer alive, KillRequest ends the effect.
			KillRequest();
		}
	}

}
