/*
 * Runs a sphere shockwave effect. Awake chooses renderers and builds an
 * EffectSphereShockwaveBuilder from the Inspector settings, then positions the locators. Each
 * frame, Update re-requests the effect while auto-resume is set or the effect is active, advances
 * the builder, and ends the effect once the builder stops being alive. Request copies the first
 * locator's position and rotation into the builder, so Awake must have filled m_transformArr
 * first.
 */
using UnityEngine;


//----------------------------------
// EffectSphereShockwave 衝撃波.
//----------------------------------
public class EffectSphereShockwave : EffectBase
{
  //----------------
  // Inspector用.
  //----------------
  // Mesh描画レンダラ.
  protected EffectMeshRenderer[] m_effectRenderer;
  // エフェクトビルダー.
  protected EffectSphereShockwaveBuilder m_builder;

  public EffectMaterial[]                  m_material;                       // マテリアル.
  public EffectSphereShockwaveBuilder.InitParam m_initParam;                 // エフェクト初期化パラメータ.
  public EffectSphereShockwaveBuilder.Rule      m_rule;                      // エフェクト表示の際のルール.
  public bool                              m_isAutoResume;               // 自己再生？(Inspectorで設定)



  // 生成.
  public void Awake()
  {
    // レンダラコンポーネント.
    EffectMeshRenderer[] e = FindRendererComponents();

    // 自身がレンダラを持っていない場合はデータのみを保持し、描画はマテリアルを介して行う。
    if (e == null)
    {
      // This is the fallback when FindRendererComponents returns null; the renderers then come
      // from the Inspector materials.
      e = GetRenderers(m_material);
    }

    // 計算クラス.
    m_builder = new EffectSphereShockwaveBuilder();
    // The builder is created and given its rule here, before Request, Update or Dest can use it.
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
    // Request reads only m_transformArr[0], so this count must match that index.
    return 1;
  }


  // 一度発生したら、設定に従って、ひとりでに終了するのか.
  public override bool IsOneShotType()
  {
    // Because this returns false, KillRequest leaves m_isActive untouched, so Update keeps calling
    // Request for as long as IsActive() stays true.
    return false;
  }


  // エフェクト停止.(すぐ破棄)
  public override bool Kill()
  {
    KillRequest();

    // KillRequest's result is ignored, so Kill returns true even when nothing was alive.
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
    result = m_builder.Request();

    // The effect is marked alive whatever the builder returned, so the builder is advanced in this
    // same frame's Update.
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
      return;
    }

    // 更新.
    m_builder.Update();

    // 終了判定
    if (!m_builder.IsAlive())
    {
      // This runs once the builder finishes; with m_isAutoResume set, the next frame's Update
      // requests the effect again.
      KillRequest();
    }
  }

}
