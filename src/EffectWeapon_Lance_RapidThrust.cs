/*
 * Plays a rapid-thrust effect at a locator through the EffectWeapon_Lance_RapidThrust_Builder kept
 * in m_builder. Awake takes renderers from the object or, if none are found, from m_material. It
 * then builds with m_lineCount, applies m_rule and sets up the locators. Request passes the first
 * locator's position and sets m_isAlive only on success. Update steps the builder and calls
 * KillRequest when it has ended.
 */
using UnityEngine;


public class EffectWeapon_Lance_RapidThrust : EffectBase {
    //描画用
    protected	EffectMeshRenderer[]			m_effectRenderer;

    //ビルダー
    protected	EffectWeapon_Lance_RapidThrust_Builder	m_builder;

    //インスペクタパラメータ(描画用)
    public		EffectMaterial[]				m_material;

    //インスペクタパラメータ(パーティクル動作)
    public		EffectWeapon_Lance_RapidThrust_Builder.Rule		m_rule;
    public		bool							m_isAutoResume;

    //インスペクタパラメータ(初期化用)
    public		int						m_lineCount	= 0;



    public void Awake(){

        // 自ら持つ描画器
        EffectMeshRenderer[] self = FindRendererComponents();
        if( self == null ) {
            self = GetRenderers(m_material);
        }


        //データ設定
        m_builder = new EffectWeapon_Lance_RapidThrust_Builder();
        // m_lineCount defaults to 0 and goes to the builder unchanged, so the inspector value
        // alone decides the line count.
        m_builder.Construct(self, m_lineCount);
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
        // IsOneShotType returns false, so this branch does nothing and m_isActive survives a
        // KillRequest.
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

        m_builder.SetPos( root.position );
        // A false result leaves m_isAlive as it was, so a refused request does not by itself start
        // the per-frame builder update.
        var ret = m_builder.Request();

        if( ret ) {
          m_isAlive				= true;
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
