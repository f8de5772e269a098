/*
 * Plays a repeating spray effect by handing all particle work to one EffectTrap_SprayBase2_Builder
 * that every method shares. Awake uses the renderers already on the object, or makes them from
 * m_material when none are found. It then builds the builder with the line, line-vertex and
 * billboard counts, applies m_rule and sets up the locators. Request feeds the first locator's
 * world position and Euler rotation to the builder. Update steps the builder each frame and calls
 * KillRequest once the builder is no longer alive.
 */
using UnityEngine;


public class EffectTrap_SprayBase2 : EffectBase {
    //描画用
    protected	EffectMeshRenderer[]			m_effectRenderer;

    //ビルダー
    protected	EffectTrap_SprayBase2_Builder	m_builder;

    //インスペクタパラメータ(描画用)
    public		EffectMaterial[]				m_material;

    //インスペクタパラメータ(パーティクル動作)
    public		EffectTrap_SprayBase2_Builder.Rule		m_rule;
    public		bool							m_isAutoResume;

    //インスペクタパラメータ(初期化用)
    public		int						m_lineCount				= 2;
    public		int						m_lineVertexCount		= 2;
    public		int						m_billboardCount		= 2;



    public void Awake(){

        // 自ら持つ描画器
        EffectMeshRenderer[] self = FindRendererComponents();
        // Renderers found on the object win; m_material is only turned into renderers when the
        // search returns null.
        if( self == null ) {
            self = GetRenderers(m_material);
        }


        //データ設定
        m_builder = new EffectTrap_SprayBase2_Builder();
        m_builder.Construct(self, m_lineCount, m_lineVertexCount, m_billboardCount);
        m_builder.SetRule( m_rule );


        FindLocatorComponentsAndSetting();
    }

    private void OnDestroy() {
        Dest();
    }

    public void Dest() {
        RenderersDestroy(m_effectRenderer);

        m_builder.Dest();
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
        // IsOneShotType returns false here, so m_isActive is left as it is and only the alive
        // state decides the result.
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
        var root				= m_transformArr[0];

        m_builder.SetRootPos( root.position );
        m_builder.SetRootRot( root.eulerAngles );
        // The builder's own Request result is not looked at, so this method sets m_isAlive and
        // returns true on every call.
        m_builder.Request();
        m_isAlive				= true;

        return true;
    }

    /*
        1フレームの更新
    */
    public void Update() {
        // When m_isAutoResume is set, a new request goes out every frame, taking position and
        // rotation from m_transformArr[0] again each time.
        if( m_isAutoResume || IsActive() ){
            Request();
        }
        if( !IsAlive() ) {
            return;
        }

        //builder
        m_builder.Update();
        // The builder ending is what stops the effect: KillRequest then passes the end on to the
        // base class and kills the builder.
        if( !m_builder.IsAlive() ) KillRequest();

    }



}
