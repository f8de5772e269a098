/*
 * Drives a trap's spray gas effect through EffectTrap_SprayBase_Builder, spanning two locators.
 * Awake builds the builder from renderers and three geometry counts, then sets the rule. Request
 * sends the positions of locator 0 and locator 1 to the builder as root and top, then marks the
 * effect alive. Update re-requests while auto-resume or the active flag holds, steps the builder,
 * and calls KillRequest once the builder is no longer alive.
 */
using UnityEngine;


//----------------------------------
// EffectTrap_SprayBase はがねトラップのガス
//----------------------------------
public class EffectTrap_SprayBase : EffectBase
{
  //----------------
  // Inspector用.
  //----------------
  // Mesh描画レンダラ.
  protected EffectMeshRenderer[] m_effectRenderer;
  // エフェクトビルダー.
  protected EffectTrap_SprayBase_Builder m_builder;

  public EffectMaterial[]               m_material;                   // マテリアル.
  public EffectTrap_SprayBase_Builder.Rule m_rule;                    // エフェクト表示の際のルール.
  public bool                         m_isAutoResume;               // 自己再生？(Inspectorで設定)
  /// <summary>
  /// The three counts below are passed to Construct only once, in Awake; changing them afterwards
  /// is not forwarded by this class. Each defaults to 2.
  /// </summary>
  public int                          m_lineCount = 2;
  public int                          m_lineVertexCount = 2;
  public int                          m_billboardCount = 2;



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
    m_builder = new EffectTrap_SprayBase_Builder();
    // Unlike the other effects, the builder gets element counts here instead of an InitParam.
    m_builder.Construct(e,
                        m_lineCount,
                        m_lineVertexCount,
                        m_billboardCount);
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
    // Request reads both m_transformArr[0] and m_transformArr[1], so two locators are required.
    return 2;
  }


  // 一度発生したら、設定に従って、ひとりでに終了するのか.
  public override bool IsOneShotType()
  {
    return false;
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
      // IsOneShotType returns false, so this line is skipped and the active flag survives a kill
      // request.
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
    // Locator 0 sets the spray's root and locator 1 its top, so the spray follows both points
    // every time it is requested.
    m_builder.SetRootPos(m_transformArr[0].position);
    m_builder.SetTopPos( m_transformArr[1].position );
    // The builder's return value is discarded; Request always reports success and marks the effect
    // alive.
    m_builder.Request();

    m_isAlive = true;

    return true;
  }


  // 毎週更新処理.
  public void Update()
  {
    // 要求を受けた場合.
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
      // Once the builder finishes, the effect stops being alive; m_isActive still holds, so an
      // active effect is requested again next frame.
      KillRequest();
    }
  }
}
