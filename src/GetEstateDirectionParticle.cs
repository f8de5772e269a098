/*
 * One token of the collect effect, driven by a Rigidbody. Launch places it at the departure point
 * with a push near straight up. FixedUpdate damps it at first, then after SEC seconds pulls it
 * toward the destination. Touching the destination trigger, leaving the screen bounds or ForceKill
 * deactivates it and sets eKill once, which GetEstateDirection reads through GetAnswer.
 */
using UnityEngine;

/// <summary>
/// お宝獲得表現用パーティクル
/// </summary>
public class GetEstateDirectionParticle : MonoBehaviour
{
  public enum eAnswer
  {
    eNone,
    eKill,//画面中心に到達して削除
  }

  const float SEC = 0.4f;//着点へ向かい始めるまでの時間
  eAnswer m_Answer = eAnswer.eNone;//回答

  MeteoAnimationManagerNotEditor m_anim;
  GetEstateDirection.ParticleParam m_param;//プロパティパラメータ
  Transform m_DestTrans;//着点
  Transform m_DeprTrans;//出点

  Rigidbody m_CashedRigidbody;
  UISprite m_Sprite;

  float m_sec;
  bool m_bAlive = false;
  GetEstateDirection.eAnim m_AnimState;

	// Use this for initialization
  public void Setup(GetEstateDirection.ParticleParam param)
  {
    m_anim = GetComponent<MeteoAnimationManagerNotEditor>();
    m_param = param;
    // Setup must run before Launch, which uses the cached animator, rigidbody and sprite.
    m_CashedRigidbody = base.gameObject.rigidbody;
    m_Sprite = GetComponent<UISprite>();
	}

  public void Launch(Transform dest , Transform depr , GetEstateDirection.eAnim anim)
  {
    m_AnimState = anim;
    m_anim.Play( GetEstateDirection.ANIMNAME_ARRAY[(int)anim] , true );

    m_DestTrans = dest;
    m_DeprTrans = depr;

    m_CashedRigidbody.transform.position = depr.position;

    //速度をゼロに
    m_CashedRigidbody.velocity = Vector3.zero;
    m_CashedRigidbody.angularVelocity = Vector3.zero;

    //発射角度設定
    Vector3 dir = Vector3.up;
    dir.Normalize();
    // The up vector is turned about z by an angle from Helper.GetFRandom within ±m_EmitAngle
    // degrees. It is then scaled by a value between m_MinSpeed and m_MaxSpeed.
    Quaternion q = Quaternion.Euler(0.0f, 0.0f, Helper.GetFRandom(-m_param.m_EmitAngle , m_param.m_EmitAngle) );
    dir = Matrix4x4.TRS(Vector3.zero, q, Vector3.one).MultiplyVector(dir);

    //力を加える
    dir  *= Helper.GetFRandom(m_param.m_MinSpeed , m_param.m_MaxSpeed);
    m_CashedRigidbody.AddForce(dir);

    //見た目の向きもセットしておく
    this.transform.up = dir;
    m_sec = 0.0f;
    m_Sprite.transform.localScale = Vector3.one*48.0f;



    m_bAlive = true;
	}

  void Update()
  {
    m_sec += Time.deltaTime;

    //着点の方を向かせる
    Vector3 dir = m_DestTrans.position - this.transform.position;
    dir *= UIRoot.GetPixelSizeAdjustment(this.gameObject);
    float dirlen = dir.magnitude;
    // Within one unit of the destination after pixel-size scaling, the sprite shrinks linearly
    // from 48; for example, 0.5 units away gives 24.
    if(dirlen < 1.0f)
    {
      m_Sprite.transform.localScale = Vector3.one*48.0f*(dirlen/1.0f);
    }

    //画面外に出ていたら回収
    if(m_Sprite.cachedTransform.position.y > 1.0f
       || m_Sprite.cachedTransform.position.x > 2.0f || m_Sprite.cachedTransform.position.x < -2.0f)
    {
      OnTriggerEnter(m_DestTrans.collider);
    }
  }

  void FixedUpdate()
  {
    if(m_sec > SEC)
    {
      //着点の方を向かせる
      Vector3 dir = m_DestTrans.position - this.transform.position;
      dir *= UIRoot.GetPixelSizeAdjustment(this.gameObject);

      //もう目的地に付くならブレーキかける
      float distSQR = dir.sqrMagnitude;
      float denomi = 8.0f;//分母
      distSQR /= denomi;
      if(distSQR > 1.0f)
      {
        distSQR = 1.0f;
      }
      // The pull is dir divided by the squared distance over 8, capped at 1. Far away the force is
      // dir times mass, and nearer it grows; for example, distance 2 gives 4/8 = 0.5, which
      // doubles the pull.
      m_CashedRigidbody.AddForce(dir/(distSQR)*rigidbody.mass);
    }
    else
    {
      // Before SEC, a fixed force against the velocity plus a small downward push slows the
      // initial burst.
      Vector3 add = -m_CashedRigidbody.velocity.normalized
                    *(0.05f);
      add.y -= 0.01f;
      m_CashedRigidbody.AddForce(add);
    }
  }

  void OnTriggerEnter(Collider other)
  {
    if(other.transform == m_DestTrans)
    {
      // m_bAlive makes sure eKill is set only once per launch, even when the trigger and the
      // off-screen check both fire.
      if(m_bAlive)
      {
        m_bAlive = false;
        m_Answer = eAnswer.eKill;
      }
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// 回答
  /// </summary>
  /// <returns></returns>
  public eAnswer GetAnswer()
  {
    // Read-and-clear, so the owner sees each kill once.
    eAnswer ret = m_Answer;
    m_Answer = eAnswer.eNone;
    return ret;
  }

  /// <summary>
  /// エフェクト再生中止
  /// </summary>
  public void ForceKill()
  {
    OnTriggerEnter(m_DestTrans.collider);
  }
  
  public GetEstateDirection.eAnim GetAnimState(){ return m_AnimState; }
}
