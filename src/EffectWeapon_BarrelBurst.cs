/*
 * Plays a one-shot burst at a locator through an EffectWeapon_BarrelBurst_Builder that draws with
 * two renderer kinds, decal blend and additive decal blend. Awake picks renderers, either found on
 * the object or made from m_materialDecal and m_materialDecalAdd. It builds with m_coreCount and
 * m_burstSmokeCount, applies m_rule and sets up the locators. Request passes only the first
 * locator's position, and m_isAlive is set only when the builder accepts. Update steps the builder
 * and calls KillRequest when it ends.
 */
using UnityEngine;


public class EffectWeapon_BarrelBurst : EffectBase {
    //描画用
    protected	EffectMeshRenderer[]			m_effectRenderer;

    //ビルダー
    protected	EffectWeapon_BarrelBurst_Builder	m_builder;

    //インスペクタパラメータ(描画用)
    public		EffectMaterial[]				m_materialDecal;
    public		EffectMaterial[]				m_materialDecalAdd;

    //インスペクタパラメータ(パーティクル動作)
    public		EffectWeapon_BarrelBurst_Builder.Rule		m_rule;
    public		bool							m_isAutoResume;

    //インスペクタパラメータ(初期化用)
    public		int						m_coreCount				= 2;
    public		int						m_burstSmokeCount		= 8;



    public void Awake(){

        //描画
        //仕様の違いによる上書き
        //  デカールブレンドだけにします
        var isEnableAdd = true;

        //  デカールブレンド
        EffectMeshRenderer[] self = FindRendererComponents();
        if( self == null ) {
            isEnableAdd = false;
            self = GetRenderers(m_materialDecal);
        }

        //  デカール加算ブレンド
        EffectMeshRenderer[] selfEx = FindRendererComponents();
        if( selfEx == null ) {
            isEnableAdd = false;
            selfEx = GetRenderers(m_materialDecalAdd);
        }

        //データ設定
        m_builder = new EffectWeapon_BarrelBurst_Builder();
        if( isEnableAdd ) {
                 // With found renderers, self[0] and self[1] are passed as the two renderers when
                 // self has at least two entries; with a single entry, self[0] is paired with
                 // selfEx[0].
                 if( self.Length >= 2 ) m_builder.Construct( self[0], self[1], m_coreCount, m_burstSmokeCount);
            else                        m_builder.Construct( self[0], selfEx[0], m_coreCount, m_burstSmokeCount);
        } else {
            m_builder.Construct(self, selfEx, m_coreCount, m_burstSmokeCount);
        }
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
        return true;
    }

    public override bool Kill() {
        KillRequest();
        base.Kill();
        return true;
    }

    public override bool KillRequest() {
        // IsOneShotType always returns true here, so m_isActive is cleared on every KillRequest,
        // even when the effect is already dead and false is returned.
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
        var ret = m_builder.Request();

        // A refused request leaves m_isAlive unchanged and passes false back to the caller.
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
