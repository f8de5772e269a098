/// <summary>
/// 陸上ワニ用トレイル(波紋).
/// </summary>
public class EffectLandCrawlTracerShockwave : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;
    /// <summary>
    /// Assigned in Awake and used by every later call, so Request, Update, KillRequest and Dest all
    /// rely on Awake having run.
    /// </summary>
    protected EffectLandCrawlTracerShockwaveBuilder m_builder;

    // 自分で設定する.
    public EffectMaterial[] m_material;
    public EffectLandCrawlTracerShockwaveBuilder.InitParam m_initParam;
    public EffectLandCrawlTracerShockwaveBuilder.Rule m_rule;
    public bool m_isAutoResume;

    public void Awake()
    {
        // レンダラーセッティング.
        EffectMeshRenderer[] temp = this.FindRendererComponents();
        // A null result means no renderer components were found, so renderers are built from
        // m_material instead.
        if (temp == null) {
            temp = this.GetRenderers(m_material);
        }

        // 陸上ワニ用トレイルの構築.
        m_builder = new EffectLandCrawlTracerShockwaveBuilder();
        m_builder.Construct(temp, m_initParam);
        // The rule is set once here, before locators are set up; later changes to m_rule are not
        // passed on by this class.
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
        
        // 陸上ワニ用トレイルの破棄.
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
        return false;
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
            // Not reached while IsOneShotType returns false, as it does in this class.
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
        // パラメータのセッティング.
        m_builder.SetPos(m_transformArr[0].position);

        // 構築の発動.
        bool isCreate = m_builder.Request();
        // m_isAlive is set only on successful creation; a refused request leaves it unchanged, so
        // Update may still return early.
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
            // Until some request succeeds, the builder is not stepped at all.
            return;
        }

        //-----------. 制御部分. ----------//.
        // 更新処理.
        m_builder.Update();

        // 死んでいたら,削除リクエスト.
        if (!m_builder.IsAlive()) {
            // Also calls the builder's Kill; because m_isActive is not cleared for this type, a
            // later frame can request again if auto-resume or the active state holds.
            this.KillRequest();
        }
    }
}
