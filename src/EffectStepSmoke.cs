/*
 * Plays footstep smoke as a one-shot effect through EffectStepSmokeBuilder. On each Request it
 * passes locator 0's position and m_requestCount to the builder, and it marks the effect alive
 * only if the builder accepts. Update re-requests while auto-resume or the active flag is set,
 * steps the builder, and calls KillRequest when the builder finishes. Because the effect is
 * one-shot, that KillRequest clears m_isActive, which stops further requests unless auto-resume is
 * on.
 */
using UnityEngine;


//-------------------------------
// EffectStepSmoke 足元の煙エフェクト
//-------------------------------
public class EffectStepSmoke : EffectBase
{
  //--------------------
  // 　Inspector用
  //--------------------
  // 　Mesh描画レンダラ.
  protected EffectMeshRenderer[]      m_effectRenderer;
  // 　エフェクトビルダー.
  protected EffectStepSmokeBuilder    m_builder;

  public EffectMaterial[]             m_material;                       // マテリアル.
  /// <summary>
  /// The field is private but serialized, so it can still be edited in the Inspector; it reaches
  /// the builder only once, in Awake.
  /// </summary>
  [SerializeField]
  private EffectStepSmokeBuilder.InitParam m_initParam;				    // 　エフェクト初期化パラメータ.
  public EffectStepSmokeBuilder.Rule  m_rule;                           // エフェクト表示の際のルール.
  public bool                         m_isAutoResume;                   // 　自己再生？(Inspectorで設定)
  /// <summary>
  /// This value is forwarded to the builder on every Request through SetReqCount; it defaults to 1.
  /// </summary>
  public int                          m_requestCount = 1;               // 　エフェクトリクエスト数



  // 生成.
  public void Awake()
  {
    // レンダラコンポーネント.
    EffectMeshRenderer[] e = FindRendererComponents();

    // 自身がレンダラを持っていない場合はデータのみを保持し、描画はマテリアルを介して行う。
    if (e == null)
    {
      e = GetRenderers(m_material);
    }

    // 計算クラス.
    m_builder = new EffectStepSmokeBuilder();
    m_builder.Construct(e,
                        m_initParam);
    m_builder.SetRule(m_rule);

    // ロケーターコンポーネントの検索と、それにそった平行移動、回転の実行.
    FindLocatorComponentsAndSetting();
  }

  // 破棄し忘れた場合のエラー処理のために.
  private void OnDestroy()
  {
    Dest();
  }

  // 破棄.
  public void Dest()
  {
    RenderersDestroy(m_effectRenderer);
    m_builder.Dest();
  }


  // 必要なロケータの数を取得.
  public override int GetLocatorCount()
  {
    return 1;
  }


  // 一度発生したら、設定に従って、ひとりでに終了するのか.
  public override bool IsOneShotType()
  {
    // Returning true makes KillRequest set m_isActive to false, so after one run Update stops
    // re-requesting unless m_isAutoResume is set.
    return true;			// 　1Hitのみ
  }


  // エフェクト停止.(すぐ破棄)
  public override bool Kill()
  {
    KillRequest();
    base.Kill();
    return true;
  }


  // エフェクト終了要求.
  public override bool KillRequest()
  {
    if (IsOneShotType()) // 一度発生したら、設定に従って、ひとりでに終了する様に設定されているタイプのエフェクトなら。
    {
      m_isActive = false; // 続けて発動はしない.
    }

    // Requestが呼ばれてない場合
    if (!IsAlive())
    {
      // 終了.
      return false;
    }

    // 生存状態フラグをoff.
    base.KillRequest();

    // オブジェクトをインスタンス化したエフェクトをシーンから削除.
    m_builder.Kill();
    return true;
  }


  // エフェクト発生要求.
  public override bool Request()
  {
    bool result;

    // Only the position is forwarded; unlike the shockwave effects, the locator's rotation is not
    // used.
    Vector3 pos = m_transformArr[0].position;	// 発生オブジェクト座標
    m_builder.SetPos(pos);
    m_builder.SetReqCount(m_requestCount);
    result = m_builder.Request();
    
    // If the builder refuses, m_isAlive keeps its earlier value, so a failed first request leaves
    // Update returning early.
    if ( result )
    {
      m_isAlive = true;
    }

    return result;
  }


  // 毎週更新処理.
  public void Update()
  {
    // 要求を受けた場合
    if (m_isAutoResume || IsActive())
    {
      // 再要求.
      Request();
    }

    // Requestが呼ばれている場合
    if (!IsAlive())
    {
      return;
    }

    // 更新.
    m_builder.Update();

    // 終了判定
    if (!m_builder.IsAlive())
    {
      // Clearing m_isActive here is what stops the one-shot from replaying on the next frame.
      KillRequest();
    }
  }

}
