/*
 * Draws a curved line through the locator transforms as a one-shot effect, with an
 * EffectCurvedLineBuilder holding the mesh work. Awake builds it with the renderers found on this
 * object, or made from m_material, and the divide count. When Request is accepted, width, colors,
 * UV and the control-point transforms are set on the builder. Each Update pushes m_straightRate
 * and advances the builder, and KillRequest runs when the builder stops being alive. Because the
 * effect is one-shot, KillRequest clears m_isActive, and Request refuses while the line is already
 * alive.
 */
using UnityEngine;

public class EffectCurvedLine : EffectBase {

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
	protected EffectCurvedLineBuilder m_builder = null;

	//----------------------------------.
	//	マテリアル.
	//----------------------------------.
	public EffectMaterial[] m_material;


	//----------------------------------.
	//	分割数.
	//----------------------------------.
	public int m_divideCount;

	/// <summary>
	/// Width handed to the builder only when a Request is accepted, so changing it during a live
	/// line shows from the next accepted request on.
	/// </summary>
	public float m_width	= 0.1f;

	//----------------------------------.
	//	開始地点の色.
	//----------------------------------.
	public Color m_startColor;
	//----------------------------------.
	//	終了地点の色.
	//----------------------------------.
	public Color m_endColor;

	//----------------------------------.
	//	UV.
	//----------------------------------.
	public UVRect m_uvRect;

	//----------------------------------.
	//	直線率.
	//----------------------------------.
	public float m_straightRate;

	//----------------------------------.
	//	自動再生フラグ.
	//----------------------------------.
	public bool m_isAutoResume;

	//----------------------------------.
	//	Transは最低4つ以上制御ができる状態にしておくこと.
	//----------------------------------.
	[SerializeField]
	protected Transform[] m_transLocator;




	//----------------------------------.
	//	エフェクトメッシュレンダラをインスペクタ設定より検索する.
	//	無かったらプレファブのメソッドgetrendererをコールし割り当てる.
	//----------------------------------.
	public void Awake() {
		EffectMeshRenderer[] effectRenderer = FindRendererComponents();
		if( effectRenderer == null ) {
			effectRenderer = GetRenderers( m_material );
		}

		//----------------------------------.
		//	ビルダー準備.
		//----------------------------------.
		m_builder = new EffectCurvedLineBuilder();
		// m_divideCount is used only at construction; changing it after Awake does not change the
		// builder.
		m_builder.Construct( effectRenderer, m_divideCount );
		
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
		m_builder.Dest();
	}

	//======================================================================
	//	Override Function.
	//======================================================================

    public override int GetLocatorCount()
    {
        // The locator count is the length of m_transLocator, not a fixed number.
        return m_transLocator.Length;
    }

    //=========================================
    /*! 指定したローケータ情報を取得する.
     	@param[in]	id
     	@return トランスフォーム情報 範囲外はnull.
     */
    //=========================================
    public override Transform GetLocator(int id)
    {
        // Ids from the count upward give null; with four locators, id 3 returns m_transLocator[3]
        // and id 4 returns null.
        if (id >= GetLocatorCount())
        {
            return null;
        }
        else
        {
            return m_transLocator[id];
        }
    }

    public override bool IsOneShotType() {
		// Returning true makes KillRequest clear m_isActive, so an active line is not requested
		// again after it is stopped.
		return true;
	}

	public override bool Kill() {
		// KillRequest clears the active flag and stops the builder before base.Kill runs; the
		// result is true in every case.
		KillRequest();
		base.Kill();
		return true;
	}

	//======================================================================
	//	Event Function.
	//======================================================================


	//----------------------------------.
	//	挙動停止命令
	//----------------------------------.
	public override bool KillRequest() {
		if( IsOneShotType() ) {
			// This line is reached on every KillRequest because IsOneShotType is true here.
			m_isActive = false;
		}

		// A line that is no longer alive only loses its active flag; false is returned and the
		// builder is not told to stop.
		if( !IsAlive() ) {
			return false;
		}

		base.KillRequest();
		m_builder.Kill();

		return true;
	}

	//----------------------------------.
	//	再生発動命令.
	//----------------------------------.
	public override bool Request() {
		// Update calls Request on every frame while auto-resume or active holds, so this check
		// keeps a live line from being restarted.
		if( IsAlive() ) {
			return false;
		}

		bool res = m_builder.Request();

		if( res == true ) {
			
			//-------------------------.
			//	初期情報セット.
			//-------------------------.
			m_builder.SetControlPointTransform( m_transLocator );
			// These setters run only after the builder has accepted the request, so a refused
			// request leaves the builder's previous settings in place.
			m_builder.SetWidth( m_width );
			m_builder.SetColor( m_startColor, m_endColor );
			m_builder.SetUV( m_uvRect );

			// The effect becomes alive only after all initial settings are on the builder.
			m_isAlive = true;
		}

		return res;
	}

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
			// After a successful start, later calls from here return false at the alive check
			// until the line ends.
			Request();
		}

		//----------------------------------.
		//	活動中でなければ何もしない.
		//----------------------------------.
		if( !IsAlive() ) {
			// The straight rate is pushed on every frame before the builder's update, so changes
			// to m_straightRate apply while the line is live.
			return;
		}

		//----------------------------------.
		//	線の更新情報を見たす.
		//----------------------------------.
		m_builder.SetStraightRate( m_straightRate );
		
		//----------------------------------.
		//	一連の描画制御.
		//----------------------------------.
		m_builder.Update();

		//----------------------------------.
		//	生存中でなくなればKill.
		//----------------------------------.
		if( !m_builder.IsAlive() ) {
			// When the builder finishes, KillRequest clears m_isActive here, so an effect without
			// auto-resume is not requested again.
			KillRequest();
		}
	}

}
