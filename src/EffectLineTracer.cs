/*
 * Draws a line trail that follows a single locator through an EffectLineTracerBuilder. Awake
 * chooses renderers, constructs the builder with m_initParam and sets up locators. While
 * auto-resume or the active state holds, Update requests generation, which marks the effect alive
 * on every call. Once alive, Update pushes erase speed, width, colours and UV from m_rule plus the
 * locator position, then steps the builder. It clears m_isAlive directly when the builder reports
 * it has died.
 */
using UnityEngine;

/// <summary>
/// ライントレーサー.
/// </summary> 
public class EffectLineTracer : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;
    protected EffectLineTracerBuilder m_builder;

    //-----. 自分で設定する. -----//.
    public EffectMaterial[] m_material;
    public EffectLineTracerBuilder.InitParam m_initParam;
    public EffectLineTracerBuilder.Rule m_rule;
    public bool m_isAutoResume;

    void Awake()
    {
        // レンダラーセッティング.
        EffectMeshRenderer[] temp = this.FindRendererComponents();
        if (temp == null) {
            temp = this.GetRenderers(m_material);
        }

        // ライントレーサーの構築.
        m_builder = new EffectLineTracerBuilder();
        m_builder.Construct(temp, m_initParam);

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
        
        // ライントレーサーの破棄.
        m_builder.Dest();
    }

    //-----------. 設定. ----------//.
    public override int GetLocatorCount()
    {
        // 1つ.
        return 1;
    }

    /// <summary>
    /// ワンショットタイプかのフラグ.
    /// </summary>
    public override bool IsOneShotType()
    {
        // ワンショットタイプではない.
        return false;
    }

    //-----------. メソッド. 汎用. ----------//.
    /// <summary>
    /// 生成リクエスト.
    /// </summary>
    public override bool Request()
    {
        // The builder's result is discarded; this method marks the effect alive and returns true
        // on every call.
        m_builder.Request();

        m_isAlive = true;

        return true;
    }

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
    /// 位置あわせ.
    /// </summary>
    public void SetTrans(Vector3 trans)
    {
        // Moves the transform that Update reads as the line's locator position.
        m_transformArr[0].position = trans;
    }

    void Update()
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
      
        // Rule values are sent each frame, so edits to m_rule reach the builder on the next
        // Update.
        m_builder.SetEraseSpeed(m_rule.eraseSpeed);
        m_builder.SetWidth(m_rule.width);
        m_builder.SetTipColor(m_rule.tipColor);
        m_builder.SetLastColor(m_rule.lastColor);
        m_builder.SetUV(m_rule.UV);

        m_builder.SetLocatorPos(m_transformArr[0].position);

        m_builder.Update();

        // 死んだら消す.
        if (!m_builder.IsAlive()) {
            // Only the alive flag is cleared here; base.KillRequest and the builder's Kill are not
            // called, unlike the kill request path.
            m_isAlive = false;
        }
    }
}
