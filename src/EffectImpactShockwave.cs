/*
 * Plays a one-shot impact shockwave at one locator through an EffectImpactShockwaveBuilder. Awake
 * chooses renderers, constructs the builder with m_initParam, hands it m_rule, and sets up
 * locators. Request sends the locator's position, Euler rotation and a scale offset to the builder
 * before asking it to create, and marks the effect alive only on success. Update requests while
 * auto-resume or the active state holds, then steps the builder once alive. When the builder dies,
 * Update issues a kill request, which also clears m_isActive.
 */
using UnityEngine;

/// <summary>
/// 着弾ダメージ(波紋).
/// </summary>
public class EffectImpactShockwave : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;
    protected EffectImpactShockwaveBuilder m_builder;

    // 自分で設定する.
    public EffectMaterial[] m_material;
    public EffectImpactShockwaveBuilder.InitParam m_initParam;
    public EffectImpactShockwaveBuilder.Rule m_rule;
    public bool m_isAutoResume;

    public void Awake()
    {
        // レンダラーセッティング.
        EffectMeshRenderer[] temp = this.FindRendererComponents();
        if (temp == null) {
            temp = this.GetRenderers(m_material);
        }

        // 着弾ダメージの構築.
        m_builder = new EffectImpactShockwaveBuilder();
        m_builder.Construct(temp, m_initParam);
        // The rule is handed over once after construction; later edits to m_rule are not passed on
        // by this class.
        m_builder.SetRule(m_rule);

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
        
        // 着弾ダメージの破棄.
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
            // Runs before the alive check, so the flag is cleared even when this call returns
            // false.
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

        return true;
    }

    /// <summary>
    /// 生成リクエスト.
    /// </summary>
    public override bool Request()
    {
        bool isCreate = false;

        // パラメータのセッティング.
        Vector3 rot = m_transformArr[0].eulerAngles;
        // Scale is sent as an offset from unit scale: a locator scale of (1.5, 1, 1) gives (0.5,
        // 0, 0), and an unscaled locator gives zero.
        Vector3 scl = m_transformArr[0].localScale - Vector3.one;
        m_builder.SetPos(m_transformArr[0].position);
        m_builder.SetRot(rot);
        m_builder.SetSclOffset(scl);

        // 構築の発動.
        isCreate = m_builder.Request();
        if (isCreate) {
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

        // Local flag that mirrors the builder's alive state; the kill request is issued only when
        // it ends up false.
        bool isAlive = true;

        //-----------. 制御部分. ----------//.
        // 更新処理.
        m_builder.Update();

        // 死んでいたら,削除リクエスト.
        if (!m_builder.IsAlive()) {
            isAlive = false;
        }
        if (!isAlive) {
            this.KillRequest();
        }
    }
}
