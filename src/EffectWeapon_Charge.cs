/*
 * Plays a charge effect that is not one-shot, at a locator, by driving an
 * EffectWeapon_Charge_Builder. Awake uses renderers found on the object when possible, otherwise
 * renderers made from m_materialDecal and m_materialDecalAdd. It builds the builder with no count
 * arguments, applies m_rule and sets up the locators. Request sends the first locator's position
 * and marks the effect alive only if the builder accepts. Update re-requests while active or
 * auto-resuming, steps the builder and calls KillRequest once the builder ends.
 */
using UnityEngine;


public class EffectWeapon_Charge : EffectBase {
    //描画用
    protected	EffectMeshRenderer[]			m_effectRenderer;

    //ビルダー
    protected	EffectWeapon_Charge_Builder	m_builder;

    //インスペクタパラメータ(描画用)
    public		EffectMaterial[]				m_materialDecal;
    public		EffectMaterial[]				m_materialDecalAdd;

    //インスペクタパラメータ(パーティクル動作)
    public		EffectWeapon_Charge_Builder.Rule		m_rule;
    public		bool							m_isAutoResume;



    public void Awake(){

        //描画
        //仕様の違いによる上書き
        //  デカールブレンドだけにします
        var isEnableAdd = true;

        //  デカールブレンド
        EffectMeshRenderer[] self = FindRendererComponents();
        // Falling back to material renderers for either kind clears isEnableAdd, which selects the
        // array overload of Construct.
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
        m_builder = new EffectWeapon_Charge_Builder();
        if( isEnableAdd ) {
                 // Found renderers are split into two single renderers: self[0] and self[1] if
                 // self has two or more entries, else self[0] and selfEx[0].
                 if( self.Length >= 2 ) m_builder.Construct( self[0], self[1]);
            else                        m_builder.Construct( self[0], selfEx[0]);
        } else {
            m_builder.Construct(self, selfEx);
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
        var root				= m_transformArr[0];

        m_builder.SetPos( root.position );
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
        // While m_isAutoResume is true or IsActive() holds, Request runs every frame before the
        // alive check, resending the current locator position.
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
