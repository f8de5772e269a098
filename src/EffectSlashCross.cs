/*
 * Plays a one-shot crescent cross slash at one locator through an EffectSlashCrossBuilder driven
 * by an array of rules. Awake chooses renderers, builds with m_initParam, passes m_rule once, and
 * sets up locators. Request sends the locator's position, Euler rotation and local scale before
 * asking the builder to create, and sets m_isAlive only when it succeeds. Update repeats the
 * request while auto-resume or the active state holds, steps the builder once alive, and issues a
 * kill request after the builder dies. As a one-shot type, that kill request clears m_isActive.
 */
using UnityEngine;

/// <summary>
/// 三日月斬り(スラッシュクロス).
/// </summary> 
public class EffectSlashCross : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;
    protected EffectSlashCrossBuilder m_builder;

    //-----. 自分で設定する. -----//.
    public EffectMaterial[] m_material;
    public EffectSlashCrossBuilder.InitParam m_initParam;
    public EffectSlashCrossBuilder.Rule[] m_rule;
    public bool m_isAutoResume;

    public void Awake()
    {
        // レンダラーセッティング.
        EffectMeshRenderer[] temp = this.FindRendererComponents();
        if (temp == null) {
            temp = this.GetRenderers(m_material);
        }

        // 三日月斬り(スラッシュクロス)の構築.
        m_builder = new EffectSlashCrossBuilder();
        m_builder.Construct(temp, m_initParam);
        // The rule array is handed over only here, so changes to m_rule after Awake are not
        // forwarded by this class.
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
        
        // 三日月斬り(スラッシュクロス)の破棄.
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
            // Runs ahead of the alive check, so m_isActive is cleared even if nothing was ever
            // created and the call returns false.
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
        m_builder.SetPos(m_transformArr[0].position);
        m_builder.SetRot(m_transformArr[0].eulerAngles);
        // Local scale is passed as is; a locator scale of (2, 2, 2) sends (2, 2, 2).
        m_builder.ChangeScl(m_transformArr[0].localScale);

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

        // Starts true and turns false only when the builder reports it has died, which triggers
        // the kill request.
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
