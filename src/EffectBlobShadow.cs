/*
 * Shows a round shadow at one locator's position through an EffectBlobShadowBuilder, using the
 * colour, UV and size set on the component. Awake chooses renderers, builds the shadow and sets up
 * locators. Request asks the builder to create the shadow and, only on success, applies colour and
 * UV and marks the effect alive. Each Update then sets size and position from the first locator
 * and steps the builder. When the builder reports it is no longer alive, Update issues a kill
 * request, which for this one-shot type also clears m_isActive.
 */
using UnityEngine;
/// <summary>
/// 丸影エフェクト.
/// </summary>
public class EffectBlobShadow : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;
    protected EffectBlobShadowBuilder m_builder;

    // 自分で設定する.
    public EffectMaterial[] m_material;
    public float m_size;
    public Color m_color;
    public UVRect m_UV;
    public bool m_isAutoResume;

    public void Awake()
    {
        // レンダラーセッティング.
        EffectMeshRenderer[] temp = this.FindRendererComponents();
        if (temp == null) {
            temp = this.GetRenderers(m_material);
        }

        // 丸影の構築.
        m_builder = new EffectBlobShadowBuilder();
        m_builder.Construct(temp);

        // ロケーターのセッティング.
        this.FindLocatorComponentsAndSetting();
    }

    void OnDestroy()
    {
        this.Dest();
    }

    public void Dest()
    {
        // レンダラー破棄.
        this.RenderersDestroy(m_effectRenderer);
        
        // 丸影の破棄.
        m_builder.Dest();
    }

    //-----------. 設定. ----------//.
    /// <summary>
    /// ロケーターカウントの設定.
    /// </summary>
    public override int GetLocatorCount()
    {
        // 設定するロケーターの数を返す.
        return 1;
    }

    /// <summary>
    /// ワンショットタイプかのフラグ.
    /// </summary>
    public override bool IsOneShotType()
    {
        // 1回再生のタイプかを返す.
        return true;
    }

    //-----------. フロー. ----------//.
    /// <summary>
    /// 削除.
    /// </summary>
    public override bool Kill()
    {
        // 消滅リクエスト.
        this.KillRequest();

        // 基底処理.
        base.Kill();

        // 成功.
        return true;
    }

    /// <summary>
    /// 削除するリクエスト.
    /// </summary>
    public override bool KillRequest()
    {
        // ワンショットタイプなら、最初から生成状態を切る.
        if (this.IsOneShotType()) {
            // Runs before the alive check, so m_isActive is cleared even when the call then
            // returns false because nothing was created.
            m_isActive = false;
        }

        // 生成していなければ止める.
        if (!this.IsAlive()) {
            return false;
        }

        // 基底処理.
        base.KillRequest();

        // ビルダー破棄リクエスト.
        m_builder.Kill();

        // Returns true whenever something was alive, so a second call after the effect has died
        // returns false.
        return true;
    }

    /// <summary>
    /// 隠し.
    /// </summary>
    public void Hide()
    {
        m_builder.Hide();
    }

    /// <summary>
    /// 見せる.
    /// </summary>
    public void Show()
    {
        m_builder.Show();
    }

    /// <summary>
    /// 生成リクエスト.
    /// </summary>
    public override bool Request()
    {
        // 構築.
        bool isCreate = m_builder.Request();
        // Colour and UV are applied only when the builder accepts the request; a refused request
        // leaves both untouched and m_isAlive as it was.
        if (isCreate) {
            // 初期パラメータ.
            m_builder.SetColor(m_color);
            m_builder.SetUV(m_UV);
            // 生成.
            m_isAlive = true;
        }

        // OKを返す.
        return isCreate;
    }

    public void Update()
    {
        // アクティブのフラグが立っているなら.
        if (m_isAutoResume || this.IsActive()) {
            // パーティクルの生成リクエスト.
            this.Request();
        }

        // 生成が開始していないなら,終了.
        if (!this.IsAlive()) {
            return;
        }

        // パラメータのセッティング.
        m_builder.SetSize(m_size);

        // Size and position are set every frame, so moving the locator or editing m_size changes
        // the shadow while it lives.
        m_builder.SetPos(m_transformArr[0].position);

        //-----------. 制御部分. ----------//.
        // 更新処理.
        m_builder.Update();

        // 死んでいたら,削除リクエスト.
        if (!m_builder.IsAlive()) {
            // Ends the effect through the same path as an outside kill request, which also calls
            // the builder's Kill.
            this.KillRequest();
        }
    }
}
