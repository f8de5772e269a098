/*
 * Plays a whirlwind effect through an EffectWhirlwindBuilder, passing the first locator's
 * position, rotation, scale offset and m_colorScale on each Request. Awake returns before creating
 * the builder when m_initParam has a negative wind count or wind vertex count. Otherwise it picks
 * renderers, builds with m_initParam, applies m_rule and sets up the locators. Update steps the
 * builder and calls KillRequest once it ends.
 */
using UnityEngine;



public class EffectWhirlwind : EffectBase {
    //描画用
    protected	EffectMeshRenderer[]			m_effectRenderer;

    //ビルダー
    protected	EffectWhirlwindBuilder	m_builder;

    //インスペクタパラメータ(描画用)
    public		EffectMaterial[]				m_material;

    //インスペクタパラメータ(初期化用)
    [SerializeField]
    private		EffectWhirlwindBuilder.InitParam	m_initParam;

    //インスペクタパラメータ(パーティクル動作)
    public		EffectWhirlwindBuilder.Rule		m_rule;
    public		bool							m_isAutoResume;
    public		Color							m_colorScale		= Color.white;



    public void Awake(){

        // A negative count stops Awake early, leaving m_builder null and the locators not set up,
        // so Request then always returns false.
        if(m_initParam.m_windCount < 0) return;
        if(m_initParam.m_windVertexCount < 0) return;


        // 自ら持つ描画器
        EffectMeshRenderer[] self = FindRendererComponents();
        if( self == null ) {
            self = GetRenderers(m_material);
        }


        //データ設定
        m_builder = new EffectWhirlwindBuilder();
        m_builder.Construct(self, m_initParam);
        m_builder.SetRule( m_rule );


        FindLocatorComponentsAndSetting();
    }

    private void OnDestroy() {
        Dest();
    }

    public void Dest() {
        RenderersDestroy(m_effectRenderer);

        // The null check covers an Awake that returned early without creating a builder.
        if( m_builder != null ) m_builder.Dest();
    }

    public override int GetLocatorCount() {
        return 1;
    }

    public override bool IsOneShotType() {
        return false;
    }

    public override bool Kill() {
        KillRequest();
        base.Kill();
        return true;
    }

    public override bool KillRequest() {
        if( IsOneShotType() ){
            m_isActive = false;
        }
        if( !IsAlive() ) {
            return false;
        }

        //base
        base.KillRequest();

        //builder
        m_builder.Kill();

        return true;
    }

    /*
        再生リクエスト
    */
    public override bool Request() {
        if( m_builder == null ) return false;
        var ret			= false;
        var root		= m_transformArr[0];
        var pos			= root.position;
        var rot			= root.eulerAngles;
        // The builder gets the local scale as an offset from one: a localScale of (2, 1, 0.5)
        // becomes (1, 0, -0.5), and an unscaled locator gives zero.
        var scl			= root.localScale - Vector3.one;

        m_builder.SetPos( pos );
        m_builder.SetRot( rot );
        m_builder.SetSclOffset( scl );
        m_builder.SetColorScale( m_colorScale );
        ret				= m_builder.Request();
        if( ret ){
          m_isAlive		= true;
        }
        return ret;
    }

    /*
        1フレームの更新
    */
    public void Update() {
        if( m_isAutoResume || IsActive() ){
            Request();
        }
        if( !IsAlive() ) {
            return;
        }

        //builder
        m_builder.Update();
        if( !m_builder.IsAlive() ) KillRequest();

    }



}
