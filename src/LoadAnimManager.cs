/*
 * Runs a loading-screen animation through LoadAnimController as a four-state machine. FadeIn plays
 * the clip from 0 and shows the camera and the touch blocker. Update pauses the clip once it
 * passes PAUSE_SEC and enters eWait. FadeOut resumes by replaying from RESTART_SEC. When the
 * controller reports that it has stopped, Update hides the camera and the blocker and returns to
 * idle. Callers poll IsEndFadeIn and IsEndFadeOut to sequence their loading around these phases.
 */
using UnityEngine;

//ロードアニメーション管理
public class LoadAnimManager : MonoBehaviour {

    //====================================
    // 公開変数

    //アニメーションコントロール
    public LoadAnimController m_Anim;

    //表示カメラ
    public GameObject m_AnimCamera;

    //ユーザー入力遮断オブジェクト
    public GameObject m_TouchBlocker;


    //====================================
    // 非公開変数

    //これだけ定数
    const float PAUSE_SEC = 0.9f;
    /// <summary>
    /// FadeOut restarts here, so clip time between 0.9 and 2.5 seconds is never shown after the
    /// pause.
    /// </summary>
    const float RESTART_SEC = 2.5f;

    //現在状態
    enum eState : int
    {
        eIdle = 0,      //待機中（非表示）
        eFadeIn,        //FadeIn
        eWait,          //停止中
        eFadeOut,       //FadeOut
    };
    /// <summary>
    /// Starts idle, so Update does nothing until FadeIn or FadeOut is called.
    /// </summary>
    eState m_State = eState.eIdle;

    //==========================================================
    // 公開変数

    //シングルトン
    public static LoadAnimManager mInstance = null;
    public static LoadAnimManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    //==========================================================
    //起動時に作成

    private void Awake()
    {
        // No duplicate check is made: the most recent Awake becomes the instance.
        mInstance = this;
    }




    //==========================================================
    //初期化

    //==========================================================
    public void Start()
    {
        //カメラの上下するFOV（実際これ一つでよかったわ・・・）
        m_AnimCamera.GetComponent<Camera>().fieldOfView = 32.5f;

        //タッチブロック停止
        m_TouchBlocker.SetActive(false);

        //アニメ用カメラを非表示
        m_AnimCamera.SetActive(false);
    }




    //==========================================================
    //ステートに応じてアニメ状態を更新

    //==========================================================
    public void Update()
    {
        // Idle and wait states need no polling. Wait ends only through FadeOut.
        if( m_State == eState.eIdle ||
            m_State == eState.eWait ) return;

        switch( m_State )
        {
            case eState.eFadeIn:
                // The comparison is in clip seconds. At the controller's 1.4 speed, 0.9 clip
                // seconds takes about 0.64 real seconds.
                if( m_Anim.GetAnimTime() > PAUSE_SEC )
                {
                    m_Anim.Pause(true);
                    m_State = eState.eWait;
                }
                break;

            case eState.eFadeOut:
                // The controller clears its playing flag in End, once the clip time has passed the
                // clip length.
                if( !m_Anim.IsPlaying() )
                {
                    m_AnimCamera.SetActive(false); //非表示／アニメーション
                    m_State = eState.eIdle;
                    // Input is unblocked only after the whole fade-out has finished.
                    m_TouchBlocker.SetActive(false);
                }
                break;
        }
    }




    //==========================================================
    // 公開メソッド

    //==========================================================
    public void FadeIn()
    {
        m_State = eState.eFadeIn;

        // Play also clears any pause left over from an earlier eWait.
        m_Anim.Play(0.0f);

        //表示／アニメーション
        m_TouchBlocker.SetActive(true);
        m_AnimCamera.SetActive(true);
    }

    //==========================================================
    public void FadeOut()
    {
        // In eWait the camera is already on. From idle or mid fade-in it has to be switched on
        // here.
        if( m_State != eState.eWait )
        {
            m_AnimCamera.SetActive(true);
        }

        m_TouchBlocker.SetActive(true);

        m_State = eState.eFadeOut;
        // Replaying from 2.5 seconds unpauses the clip. If it is called during fade-in, the clip
        // jumps ahead and never reaches eWait.
        m_Anim.Play(RESTART_SEC);
    }




    //==========================================================
    // ステータス取得

    //==========================================================
    public bool IsEndFadeIn()
    {
        // True only after the fade-in has paused at PAUSE_SEC.
        return m_State == eState.eWait;
    }

    //==========================================================
    public bool IsEndFadeOut()
    {
        return m_State == eState.eIdle;
    }

    //==========================================================
    public bool IsFadeIn()
    {
        return m_State == eState.eFadeIn;
    }

    //==========================================================
    public bool IsFadeOut()
    {
        return m_State == eState.eFadeOut;
    }

    //==========================================================
    // 実際にアニメーションしているか
    public bool IsPlaying()
    {
        // True in every state but idle, including the paused wait.
        return m_State != eState.eIdle;
    }

}
