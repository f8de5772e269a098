/*
 * Plays the effect of collected rice or money flying from a departure point to a destination.
 * Launch activates idle particles and shows a "+amount" label at the departure point. Each frame,
 * Update polls every particle. It records those that reached the destination in the killed list
 * and sets the answer to eEnd, and it reports eAllEnd once none of the emitted particles is still
 * active. Callers read GetAnswer, which clears on read, and GetKilledAnimList.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetEstateDirection : MonoBehaviour
{
  //パーティクルパラメータ
  [System.Serializable]
  public class ParticleParam
  {
    public float m_MinSpeed;
    public float m_MaxSpeed;
    public float m_EmitAngle;
  }

  public enum eAnim
  {
    eZeni,
    eKome,
  }
  /// <summary>
  /// The array is indexed by the value of eAnim, so its order must match the enum.
  /// </summary>
  public static readonly string[] ANIMNAME_ARRAY = new string[] { "zeni" , "kome" };

  public enum eAnswer
  {
    eNone,//回答なし
    eEnd,//エフェクト終了まで到達したもの
    eAllEnd,//全パーティクルの動きが終了した
  };


  eAnswer m_Answer = eAnswer.eNone;//回答

  public ParticleParam m_Param;

  public GetEstateDirectionParticle[] m_ParticleArray;
  public Transform m_DeprTrans;
  public Transform m_DestTrans;

  public GameObject m_KomeNumObject;
  public UILabel m_LabelKomeNum;
  public GameObject m_RyoNumObject;
  public UILabel m_LabelRyoNum;

  int m_EmitNum = 0;//いくつエミッションさせたか
  List<eAnim> m_KilledList = new List<eAnim>();//エフェクト終了したパーティクルが入ったリスト

	// Use this for initialization
	void Start ()
  {
    foreach(GetEstateDirectionParticle particle in m_ParticleArray)
    {
      particle.Setup(m_Param);
      particle.gameObject.SetActive(false);
    }

    clsNguiRenderSupport.DispOn( m_KomeNumObject );
    m_KomeNumObject.SetActive(false);
    clsNguiRenderSupport.DispOn( m_RyoNumObject );
    m_RyoNumObject.SetActive(false);
  }
  
  // Update is called once per frame
  void Update ()
  {
    // The list is rebuilt every frame, so GetKilledAnimList returns only the kills seen in the
    // latest Update.
    m_KilledList.Clear();

    int count = 0;
    //アクティブになっているパーティクルを探し
    if(m_EmitNum > 0)
    {
      for(int i=0;i<m_ParticleArray.Length;i++)
      {
        if(m_ParticleArray[i].gameObject.activeSelf)
        {
          count++;
        }
        // Reading the particle's answer also clears it, so each arrival is recorded in one frame
        // only.
        if(m_ParticleArray[i].GetAnswer() == GetEstateDirectionParticle.eAnswer.eKill)
        {
          //削除されたパーティクルが入っている
          m_Answer = eAnswer.eEnd;
          m_KilledList.Add(m_ParticleArray[i].GetAnimState());
        }
      }
      // m_EmitNum only ever shrinks here, following the active count; for example, 5 emitted with
      // 3 still active sets it to 3.
      if(count < m_EmitNum)
      {
        m_EmitNum = count;
      }

      if(m_EmitNum == 0)
      {
        m_Answer = eAnswer.eAllEnd;
      }
    }
  }

  /// <summary>
  /// 出発
  /// </summary>
  public void Launch(eAnim anim , int emitNum , int addNum)
  {
    m_Answer = eAnswer.eNone;
    m_KilledList.Clear();

    // Only inactive particles are reused; if fewer are idle than requested, the rest are not
    // emitted. Because the check comes after an activation, an emitNum of zero or less can still
    // emit one particle.
    for(int i=0;i<m_ParticleArray.Length;i++)
    {
      if(!m_ParticleArray[i].gameObject.activeSelf)
      {
        m_ParticleArray[i].gameObject.SetActive(true);
        m_ParticleArray[i].Launch(m_DestTrans,m_DeprTrans,anim);
        --emitNum;
        ++m_EmitNum;
      }

      if(emitNum <= 0)
      {
        break;
      }
    }

    if(anim == eAnim.eKome)
    {
      m_KomeNumObject.SetActive(true);
      m_LabelKomeNum.text = "+" + addNum.ToString();
      // Resetting before playing restarts the label's tween group 50 from its start on every
      // launch.
      CastleMainManager.ResetTween(m_KomeNumObject , true , 50);
      CastleMainManager.PlayTween(m_KomeNumObject , true , 50);
      var pos = m_DeprTrans.position;
      pos.z = -0.1f;
      m_KomeNumObject.transform.position = pos;
    }
    else if(anim == eAnim.eZeni)
    {
      m_RyoNumObject.SetActive(true);
      m_LabelRyoNum.text = "+" + addNum.ToString();
      CastleMainManager.ResetTween(m_RyoNumObject , true , 50);
      CastleMainManager.PlayTween(m_RyoNumObject , true , 50);
      var pos = m_DeprTrans.position;
      pos.z = -0.1f;
      m_RyoNumObject.transform.position = pos;
    }
  }

  /// <summary>
  /// 再生中か
  /// </summary>
  /// <returns></returns>
  public bool IsPlay()
  {
    return m_EmitNum > 0;
  }

  /// <summary>
  /// 出点をセット
  /// </summary>
  public void SetDeperturePos(Vector3 worldPos)
  {
    worldPos.z = 0;
    m_DeprTrans.position = worldPos;
  }

  /// <summary>
  /// 着点をセット
  /// </summary>
  /// <param name="worldPos"></param>
  public void SetDestinationPos(Vector3 worldPos)
  {
    worldPos.z = 0;
    m_DestTrans.position = worldPos;
  }

  /// <summary>
  /// 回答
  /// </summary>
  /// <returns></returns>
  public eAnswer GetAnswer()
  {
    // Read-and-clear: a result is returned once, then eNone until Update sets a new one.
    eAnswer ret = m_Answer;
    m_Answer = eAnswer.eNone;
    return ret;
  }

  /// <summary>
  /// エフェクト再生中止
  /// </summary>
  public void ForceKill()
  {
    // Each active particle goes through its destination-trigger path, so forced kills show up as
    // eKill on the next Update, just like arrivals.
    foreach(GetEstateDirectionParticle particle in m_ParticleArray)
    {
      if(particle.gameObject.activeSelf)
      {
        particle.ForceKill();
      }
    }
  }

  /// <summary>
  /// エフェクト再生が終了したパーティクルのステータスを取得
  /// </summary>
  public List<eAnim> GetKilledAnimList()
  {
    return m_KilledList;
  }
}
