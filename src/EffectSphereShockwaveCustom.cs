/*
 * Drives a custom sphere shockwave through EffectSphereShockwaveCustomBuilder. Awake creates the
 * builder from renderers, InitParam and Rule. Request places the builder at locator 0's position
 * and rotation and marks the effect alive. Update repeats Request while auto-resume or the active
 * flag holds, steps the builder, and calls KillRequest when the builder is done. Kill and
 * OnDestroy both pass through Dest, which releases renderers and the builder.
 */
using UnityEngine;


//-------------------------------
// EffectSphereShockwaveCustom：不死の軍団のマントひらひら、とかの衝撃波
//-------------------------------
public class EffectSphereShockwaveCustom : EffectBase
{
  //----------------
  // Inspector用.
  //----------------
  // Mesh描画レンダラ.
  protected EffectMeshRenderer[] m_effectRenderer;
  // エフェクトビルダー.
  protected EffectSphereShockwaveCustomBuilder m_builder;

  public EffectMaterial[]                        m_material;                       // マテリアル.
  public EffectSphereShockwaveCustomBuilder.InitParam m_initParam;                 // エフェクト初期化パラメータ.
  public EffectSphereShockwaveCustomBuilder.Rule      m_rule;                      // エフェクト表示の際のルール.
  public bool                                    m_isAutoResume;               // 自己再生？(Inspectorで設定)



  // 生成.
  public void Awake()
  {
    // レンダラコンポーネント.
    EffectMeshRenderer[] e = FindRendererComponents();

    // 自身がレンダラを持っていない場合はデータのみを保持し、描画はマテリアルを介して行う。
    if (e == null)
    {
      // The object carries no renderer components of its own, so renderers are obtained from the
      // material list instead.
      e = GetRenderers(m_material);
    }

    // 計算クラス.
    m_builder = new EffectSphereShockwaveCustomBuilder();
    m_builder.Construct(e,
                        m_initParam);
    // The rule must be set after Construct, because it is applied to the builder that Construct
    // has just prepared.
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
    // Request indexes only m_transformArr[0], so one locator is enough.
    return 1;
  }


  // 一度発生したら、設定に従って、ひとりでに終了するのか.
  public override bool IsOneShotType()
  {
    // Since this is false, the m_isActive reset in KillRequest never runs, and an active effect is
    // re-requested every frame.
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
    bool result = false;

    m_builder.SetPos(m_transformArr[0].position);
    m_builder.SetRot(m_transformArr[0].eulerAngles);
    // The builder's result is returned, but m_isAlive is set to true even on failure.
    result = m_builder.Request();

    m_isAlive = true;

    return result;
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
      // Nothing is alive yet, so the builder is neither updated nor checked.
      return;
    }

    // 更新.
    m_builder.Update();

    // 終了判定
    if (!m_builder.IsAlive())
    {
      // The builder has finished, so the alive flag is cleared and the builder is killed.
      KillRequest();
    }
  }

}
