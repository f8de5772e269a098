/*
 * Animates the treasure box by setting its Animation clip times directly and by fading and
 * scrolling the two light materials at LIGHT_INDEX and LIGHT_INDEX+1. PlayStartToWait plays the
 * clip until about 0.77 s, freezes it there, shows the tap prompt and waits in eWait.
 * PlayTouchOpen scrubs the clip forward by a given time, holds, then scrubs back to the frozen
 * point and returns to eWait. PlayWaitToEnd or DummyWaitToEnd move to eOpen, where the frame
 * counter m_StateCnt times sounds, the light fade-in and the light scrolling.
 */
using UnityEngine;

public class SearchTreasureEffect : AnimEffectBase {

	public SkinnedMeshRenderer[] m_SkinMeshRenderer;
	public MeshRenderer m_MeshRenderer;
	private float		m_scale;

	private int 			m_StateCnt;
	private float 			m_fOpenTime;

	private const int 	LIGHT_INDEX = 2;
	private const float	WAITTIME = 0.7702293f;
	private const int	WAITCOUNT = 20;
	
	private enum State
	{
		eNone = 0,
		eFadeIn,
		eWait,
		eTouchOpenIn,
		eTouchOpenWait,
		eTouchOpenOut,
		eOpen,
		eEnd,
	};

	private State m_eState;

	public override void Activate()
	{
		m_StateCnt = 0;
		// Both lights start fully transparent. The upward shift uses m_scale from the last SetPos
		// (0 if SetPos never ran, giving no shift); m_scale 1 lifts the object by 48 units.
		m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		m_SkinMeshRenderer[LIGHT_INDEX+1].renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + (48 * m_scale), gameObject.transform.localPosition.z);
	}
	public void SetPos(Vector3 pos, float zoom_scale)
	{
		gameObject.transform.position = pos;
		m_scale = zoom_scale;
	}
	public void PlayStartToWait()
	{
		var anim = getAnimation();
		anim.Stop();
		anim.Play();
		// Speed 1 restores normal playback after an earlier freeze set it to 0.
		setBoxSpeed(1);
		SetPos(new Vector3(0, -0.25f, 0), 1.0f);
		m_StateCnt = 0;
		m_fOpenTime = 0;
		m_eState = State.eFadeIn;
	}
	
	public void PlayWaitToEnd()
	{
		SearchTableManager.Instance.DisableTapText();
		setBoxSpeed(1.0f);
		this.m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.mainTextureOffset = new Vector2(0, 0);
		this.m_SkinMeshRenderer[LIGHT_INDEX+1].renderer.material.mainTextureOffset = new Vector2(0, 0);
		// Jumping the counter to 20 brings the cues closer: eOpen frames reach 26 and 30 after 6
		// and 10 updates. Both lights' scroll offsets are also rewound to 0 first.
		m_StateCnt = WAITCOUNT;
		m_eState = State.eOpen;
	}

	public void DummyWaitToEnd()
	{
		SearchTableManager.Instance.DisableTapText();
		m_eState = State.eOpen;
	}
	private const float scroll_speed = 0.0005f;		// ƒUƒ‰ƒOƒ‰˜gUX‘¬“x
	public void PlayTouchOpen( float openTime, float openWaitTime )
	{
		setBoxSpeed(0.05f);
		// Scrubbing starts at the frozen time and advances by openTime; with m_waitTime 0.7702293
		// and openTime 0.19, the target is about 0.9602293. The 0.05 speed slows playback while
		// the time is set by hand.
		m_openSrcTime = m_waitTime;
		m_openDstTime = m_waitTime + openTime;
		m_openTimer = m_openSrcTime;
		m_openWaitTime = openWaitTime;
		m_openWaitTimer = 0.0f;
		m_eState = State.eTouchOpenIn;
	}



	private float m_waitTime;
	private float m_openSrcTime;		// —¼•ûŠJ‚¢‚½ŽžŠÔ
	private float m_openDstTime;		// ŠJu–Ú
	private float m_openTimer;			// ŠJuŽž‚Ì˜gUƒ_ƒ~[ƒ^ƒCƒ}[
	private float m_openWaitTime;		// ŠJuŽž‚Ì˜gUƒ_ƒ~[ƒ^ƒCƒ}[
	private float m_openWaitTimer;		// ŠJuŽž‚Ì˜gUƒ_ƒ~[ƒ^ƒCƒ}[
	private Animation getAnimation()
	{
		if(m_Anim == null){
			m_Anim = gameObject.GetComponentInChildren<Animation>();
		}
		return m_Anim;
	}

	private void setBoxSpeed(float speed)
	{
		var anim = getAnimation();
		// Iterating an Animation yields each of its AnimationStates, so every clip gets the same
		// speed.
		foreach( AnimationState anim_state in anim )
		{
			anim_state.speed = speed;	// Œø‰Ê‰¹
		}		
	}

	private Animation m_Anim;
	public bool IsWait()
	{
		return m_eState == State.eWait;
	}

	public bool IsEnd()
	{
		return m_eState == State.eEnd;
	}

	private void Update()
	{
		switch(m_eState){
		case State.eFadeIn:			// •Â‚¶‚½ó‘Ô‚©‚çŠJ‚¢‚Ä‚¢‚é‚Ü‚Å‚Ìó‘Ô
			// m_fOpenTime accumulates seconds, while m_StateCnt counts frames.
			m_fOpenTime += Time.deltaTime;	// 1.0000‚«‚Á‚©‚è‚Éƒvƒ‰ƒXŒù‚³‚ê‚Ä‚¢‚é‚Ì‚ÅmÂ°ƒ‹Β°)mÂ°ƒ‹Β°)mQj
			
			if(m_fOpenTime >= 0.7702293f)	// Žw’è•b”‚Æ“¯Žž‚ÉÝXó‘Ô‚Éˆ—‚ð”ò‚Î‚·
			{
				SearchTableManager.Instance.EnableTapText(SearchTableManager.TREASURE_BOX_TAP_POS);
				m_eState = State.eWait;
				
				var anim = getAnimation();
				foreach( AnimationState anim_state in anim )			// CÓ‚ÅŽ~‚ß‚é
				{
					anim_state.speed = 0.0f;
					// Every state is stopped and pinned to the same time, and m_waitTime records
					// that time as the base for PlayTouchOpen and touchOpenOut.
					anim_state.time = 0.7702293f;
					m_waitTime = 0.7702293f;
				}
			}
			m_StateCnt ++;
			break;
		case State.eWait:
			break;
		case State.eTouchOpenIn:
			touchOpenIn();
			break;
		case State.eTouchOpenWait:
			touchOpenWait();
			break;
		case State.eTouchOpenOut:
			touchOpenOut();
			break;
		case State.eOpen:
			m_StateCnt ++;
			break;
		case State.eNone:
			break;
		case State.eEnd:
			m_StateCnt ++;
			break;
		}

		// The counter advances only in eFadeIn, eOpen and eEnd, so this sound plays on the third
		// counted frame of the fade-in in any state.
		if( m_StateCnt == 3 ){
			SoundManager.Instance.PlaySe( (int)SoundManager.eSE.OBJECT_SEARCH_BOX_OPEN2, 1.0f,1.0f );			
		}
		if( m_StateCnt == 26 && m_eState == State.eOpen ){
			SoundManager.Instance.PlaySe( (int)SoundManager.eSE.OBJECT_SEARCH_BOX_OPEN3, 1.0f,1.0f );			
		}
		if( m_StateCnt == 30 && m_eState == State.eOpen ){
			SoundManager.Instance.PlaySe( (int)SoundManager.eSE.OBJECT_SEARCH_BOX_OPEN4, 1.0f,1.0f );			
		}
		
		// Œõ
		if((m_StateCnt >= 29) && (m_StateCnt <= 33))
		{
			this.m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.color = new Color(1.0f, 1.0f, 1.0f, ((m_StateCnt - 29) * 0.2f));
			this.m_SkinMeshRenderer[LIGHT_INDEX+1].renderer.material.color = new Color(1.0f, 1.0f, 1.0f, ((m_StateCnt - 29) * 0.2f));
		}
		if((m_StateCnt >= 30) && (m_StateCnt <= 90))
		{
			// Each frame from 30 to 90 shifts the offset left by (count - 29) * 0.0005, so the
			// step grows from 0.0005 at 30 to 0.0305 at 90.
			float scroll = this.m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.mainTextureOffset.x - ((m_StateCnt - 29) * scroll_speed);
			this.m_SkinMeshRenderer[LIGHT_INDEX].renderer.material.mainTextureOffset = new Vector2(scroll, 0);
			scroll = this.m_SkinMeshRenderer[LIGHT_INDEX+1].renderer.material.mainTextureOffset.x - ((m_StateCnt - 29) * scroll_speed);
			this.m_SkinMeshRenderer[LIGHT_INDEX+1].renderer.material.mainTextureOffset = new Vector2(scroll, 0);
		}
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
	}


	private void touchOpenIn()
	{
		m_openTimer += Time.deltaTime;
		// Clamps at the target time and moves on to the hold.
		if(m_openTimer >= m_openDstTime)
		{
			m_openTimer = m_openDstTime;
			m_eState = State.eTouchOpenWait;
		}
		var anim = getAnimation();
		foreach( AnimationState anim_state in anim )	// •ÏXŽž‚É‚¿‚å‚©‚¬‚è‚·‚é‚Æ‚±‚ë‚ª‚ ‚é‚Ì‚ÅCÓ‚ÅŽ‚Ä‚é
		{
			// Setting the time every frame drives the pose directly rather than through playback.
			anim_state.time = m_openTimer;
		}		
	}

	private void touchOpenWait()
	{
		m_openWaitTimer += Time.deltaTime;
		if(m_openWaitTimer >= m_openWaitTime)
		{
			m_eState = State.eTouchOpenOut;
		}
	}

	private void touchOpenOut()
	{
		m_openTimer -= Time.deltaTime;
		// On undershoot, the time is clamped back to the frozen point, playback stops, and the
		// state returns to eWait, which SearchTreasureBox.touchOpen polls.
		if(m_openTimer < m_openSrcTime)
		{
			setBoxSpeed(0.0f);			// ƒAƒjƒ‚ð~‚ß‚é
			m_openTimer = m_openSrcTime;
			m_eState = State.eWait;
		}
		var anim = getAnimation();
		foreach( AnimationState anim_state in anim )	// •ÏXŽž‚É‚¿‚å‚©‚¬‚è‚·‚é‚Æ‚±‚ë‚ª‚ ‚é‚Ì‚ÅCÓ‚ÅŽ‚Ä‚é
		{
			anim_state.time = m_openTimer;
		}		
	}
	
	/// <summary>
	/// Jumps straight to eEnd, which SearchTreasureBox.fadeOut polls through IsEnd.
	/// </summary>
	public void SetEnd()
	{
		m_eState = State.eEnd;
	}
}
