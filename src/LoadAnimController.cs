/*
 * Plays one clip, taken from a one-entry table, on a child Animation component, and turns this
 * object on and off around playback. Start finds the Animation and hides the object. Play shows
 * the object, requests the clip through Req, seeks to a start second and sets the speed. Update
 * then calls End, which rewinds, stops and hides, on the first frame the clip time passes its
 * length. Play must run before Pause or GetAnimTime, because m_AnimStat stays null until Req fills
 * it.
 */
using UnityEngine;

public class LoadAnimController : MonoBehaviour {

    /// <summary>
    /// Clip seconds advanced per real second, used on every Play and unpause. For example, a
    /// 2-second clip played from 0 ends after about 1.43 real seconds.
    /// </summary>
    const float ANIM_SPEED = 1.4f;

	//--------------------------------
	//==アニメ情報
	protected struct ANIM_INFO {
		/// <summary>
		/// The third value is handed to Helper.InterpolateAnimation unchanged.
		/// </summary>
		public string m_Name;
		public WrapMode m_WrapMode;
		public float m_Interpolate;

		public ANIM_INFO(string name, WrapMode wrap, float interpolate)
		{
			m_Name = name;
			m_WrapMode = wrap;
			m_Interpolate = interpolate;
		}
	};

	//--------------------------------
	Animation	m_ThisAnimation = null;		//アニメ管理
	/// <summary>
	/// Null until the first Req, and every method that reads it depends on Play having run.
	/// </summary>
	AnimationState	m_AnimStat = null;		//アニメ状態

	//標準-共通アニメ表-
	ANIM_INFO[] m_AnimInfoArray = new ANIM_INFO[]
	{
		new ANIM_INFO("00",	WrapMode.ClampForever,	1.0f),
	};

	bool m_bPlaying = false;	//アニメ再生中
	bool m_bPause = false;      //一時停止中

	//--------------------------------
	//--------------------------------
	//==リクエスト
	void Req()
	{
		//アニメ再生
		m_AnimStat = Helper.InterpolateAnimation(m_ThisAnimation, m_AnimInfoArray[0].m_Name, m_AnimInfoArray[0].m_Interpolate, m_AnimInfoArray[0].m_WrapMode);

		//--再生速度
		m_AnimStat.time  = 0.0f;
		// Play overwrites both the time and the speed right after this call, so these values do
		// not last past Play.
		m_AnimStat.speed = ANIM_SPEED;
	}

	//--------------------------------
    //==初期化処理
    public void Start()
	{
		//アニメ切替え
		m_ThisAnimation = GetComponentInChildren<Animation>();
		// An inactive object gets no Update calls, so nothing is polled until Play turns it back
		// on.
		gameObject.SetActive(false);
	}

	//--------------------------------
	//==更新処理
	void Update()
	{
		if(!m_bPlaying){
            return;
		}

        if(m_bPause){
            return;
        }

		//--アニメイベント-
		float time = m_AnimStat.time;

		// Only a time strictly past the length ends playback.
		if(time > m_AnimStat.length){
			//アニメ終了
			End();
		}
	}

	//--------------------------------
	public void Play()
	{
		Play(0);
	}

	//--------------------------------
	//==演出開始
	public void Play(float startSec)
	{
		gameObject.SetActive(true);

		//--リクエスト
		Req();
		// The start offset replaces the zero time Req set.
		m_AnimStat.time = startSec;

		//--再生速度
		m_AnimStat.speed = ANIM_SPEED;

        //各種フラグ切替
        m_bPlaying = true;
        m_bPause = false;

		// Checking at once ends playback in the same call when startSec is already past the clip
		// length.
		Update();
	}

    //--------------------------------
    //一時停止切替
    public void Pause(bool bOn)
    {
        m_bPause = bOn;

        // A zero speed holds the clip time where it is, so GetAnimTime keeps returning the same
        // value while paused.
        m_AnimStat.speed = bOn ? 0.0f : ANIM_SPEED;
    }

	//--------------------------------
	//==現在のアニメ時刻
	public float GetAnimTime()
	{
		return m_AnimStat.time;
	}

	//==演出終了
	void End()
	{
		//--アニメ停止
		m_AnimStat.time = 0;
		m_AnimStat.speed = 0;

		Update();

		//--各種フラグクリア
		m_bPlaying = false;

		// m_bPause is not cleared here; only Play and Pause reset it.
		gameObject.SetActive(false);
	}

	//---------------------------------------------------------
	//==状態取得
	//---------------------------------------------------------
	//再生中
	public bool IsPlaying()
	{
		return m_bPlaying;
	}

    //一時停止中
    public bool IsPause()
    {
        return m_bPause;
    }
}
