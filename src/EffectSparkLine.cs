/*
 * Emits spark lines from one locator through an EffectSparkLineBuilder. Awake chooses renderers,
 * constructs the builder with m_initParam and m_rule, and sets up locators. Request reads the
 * locator's position and Euler rotation, sends both to the builder, and marks the effect alive
 * when the builder accepts. Update requests while auto-resume or the active state holds, steps the
 * builder once alive, and issues a kill request when it dies.
 */
using UnityEngine;

/// <summary>
/// エフェクトスパーク(線).
/// </summary>
public class EffectSparkLine : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;
    protected EffectSparkLineBuilder m_builder;

    //-----. 自分で設定する. -----//.
    public EffectMaterial[] m_material;
    /// <summary>
    /// Private yet serialized by Unity, so it is set in the Inspector but not reachable from other
    /// classes.
    /// </summary>
    [SerializeField]
    EffectSparkLineBuilder.InitParam m_initParam;
    public EffectSparkLineBuilder.Rule m_rule;
    public bool m_isAutoResume;

    public void Awake()
    {
        // レンダラーセッティング.
        EffectMeshRenderer[] temp = this.FindRendererComponents();
        if (temp == null) {
            temp = this.GetRenderers(m_material);
        }

        // エフェクトスパーク(線)用の構築.
        m_builder = new EffectSparkLineBuilder();
        m_builder.Construct(temp, m_initParam);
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
        // レンダラーの破棄.
        this.RenderersDestroy(m_effectRenderer);

        // エフェクトスパーク(線)用の破棄.
        m_builder.Dest();
    }

    //-----------. 設定. ----------//.
    public override int GetLocatorCount()
    {
        // エミッタの設定数を返す.
        return 1;
    }

    public override bool IsOneShotType()
    {
        // ワンショットタイプか.
        return false;
    }

    //-----------. メソッド. 汎用. ----------//.
    /// <summary>
    /// 削除.
    /// </summary>
    public override bool Kill()
    {
        // キルリクエストの発動.
        this.KillRequest();

        // 基底部分.
        base.Kill();

        return true;
    }

    public override bool KillRequest()
    {
        // ワンショットタイプなら削除.
        if (this.IsOneShotType()) {
            // Not reached while IsOneShotType returns false, as it does in this class.
            m_isActive = false;
        }
        // 失敗.
        if (!this.IsAlive()) {
            return false;
        }

        // 基底部分.
        base.KillRequest();

        // エミッタの破棄.
        m_builder.Kill();

        return true;
    }

    /// <summary>
    /// パーティクルの生成リクエスト.
    /// </summary>
    public override bool Request()
    {
        bool isCreate;

        // パラメータの更新.
        Vector3 pos = m_transformArr[0].position;
        // Position and rotation are both taken from the first locator and set before the request,
        // so a new spark starts from its current pose.
        Vector3 rot = m_transformArr[0].eulerAngles;

        // パラメータのセッティング.
        m_builder.SetPos(pos);
        m_builder.SetRot(rot);

        // リクエスト.
        isCreate = m_builder.Request();
        if (isCreate) {
            m_isAlive = true;
        }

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

        // 基底処理.
        m_builder.Update();

        // 死んだら削除.
        if (!m_builder.IsAlive()) {
            // m_isActive is kept for this type, so a later frame can request again.
            this.KillRequest();
        }
    }
}
