/*
 * Runs the treasure-box tap sequence on top of a SearchTreasureEffect found under the effect
 * prefab. PlayStartToWait starts the effect and stays in eFadeIn until the effect reports its wait
 * pose, then idles in eTouchWait. Each Shake or ShakeTreasureBox jitters this object toward random
 * offsets for SHAKE_TIME seconds, asks the effect to partly open near the end, and returns to
 * eTouchWait once the effect waits again. PlayWaitToEnd and PlayFlashToEnd start the flash tweens
 * and the effect's opening, then eFadeOut waits for the effect to end. Setup must run before the
 * flash methods, because it caches the tweens they reset and play.
 */
using UnityEngine;

public class SearchTreasureBox : MonoBehaviour {
	private enum State
	{
		eNone = 0,
		eFadeIn,
		eTouchWait,
		eTouch,
		eTouchOpen,
		eOpenEffect,
		eFadeOut,
		eEnd,
	};

	public GameObject m_battleTreasureBoxEffectPrefab;  //! ƒoƒgƒ‹ i•ñ
	private State m_eState;
	private int m_TouchCount = -1;
	/// <summary>
	/// With the value 1, IsTouchEnd is true only while m_iShakeCount is 0.
	/// </summary>
	private int m_TouchNum = 1;

	private SearchTreasureEffect	m_Effect;

	/*************************************************************
	   U    I    ‰æ–Ê
	*************************************************************/
	public GameObject m_Flash;					// ƒtƒ‰ƒbƒVƒ…
	public GameObject m_FlashPlane;
	private TweenAlpha m_FlashPlaneAlphaIn;
	private TweenAlpha m_FlashPlaneAlphaOut;

	public GameObject m_FlashCircle;
	private TweenScale m_FlashCircleScale;
	private TweenAlpha m_FlashCircleAlphaIn;
	private TweenAlpha m_FlashCircleAlphaOut;
	private TweenRotation m_FlashCircleRotation;

	
	public void Setup()
	{
		Stop();

		// The flash objects are switched on during lookup because GetComponentsInChildren without
		// the includeInactive flag skips inactive children; m_Flash is hidden again at the end.
		m_Flash.SetActive(true);
		TweenAlpha[] tas = m_FlashPlane.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha ta in tas)
		{
			// Tweens are told apart by tweenGroup: group 0 is the fade-out and group 1 the
			// fade-in. Other groups are ignored, and if several tweens share a group, the last one
			// found wins.
			if(ta.tweenGroup == 0){
				m_FlashPlaneAlphaOut = ta;
			}else if(ta.tweenGroup == 1){
				m_FlashPlaneAlphaIn = ta;
			}
		}
		
		m_FlashCircle.SetActive(true);
		m_FlashCircleScale = m_FlashCircle.GetComponentInChildren<TweenScale>();
		TweenAlpha[] cas = m_FlashCircle.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha ca in cas)
		{
			if(ca.tweenGroup == 0){
				m_FlashCircleAlphaOut = ca;
			}else if(ca.tweenGroup == 1){
				m_FlashCircleAlphaIn = ca;
			}
		}
		m_FlashCircleRotation = m_FlashCircle.GetComponentInChildren<TweenRotation>();

		m_Flash.SetActive(false);
	}

	
	public void PlayStartToWait()
	{
		m_battleTreasureBoxEffectPrefab.SetActive( true );
		getEffect().PlayStartToWait();
		m_TouchCount = -1;
		// Shake increments before reading the tables, so after this reset the first Shake uses
		// index 1 for timing and power but index 0 for pitch.
		m_iShakeCount = 0;
		m_eState = State.eFadeIn;
	}
	
	public void PlayWaitToEnd()
	{
		SoundManager.Instance.PlaySe( (int)SoundManager.eSE.OBJECT_SEARCH_BOX_FLASH, 1.0f,1.0f );
		PlayFlashOut();
		getEffect().PlayWaitToEnd();
		// Set after PlayFlashOut, which itself sets eNone; this order leaves the box in eFadeOut.
		m_eState = State.eFadeOut;
	}
	
	public void PlayFlashToEnd()
	{
		SoundManager.Instance.PlaySe( (int)SoundManager.eSE.OBJECT_SEARCH_BOX_FLASH, 1.0f,1.0f );
		PlayFlashOut();
		// The only difference from PlayWaitToEnd: the effect switches to eOpen without resetting
		// the light offsets or jumping its frame counter.
		getEffect().DummyWaitToEnd();
		m_eState = State.eFadeOut;
	}

	public void Stop()
	{
		m_battleTreasureBoxEffectPrefab.SetActive( false );
	}


   	/// <summary>
   	/// Every table has five entries indexed by m_iShakeCount. Shake increments the count before it
   	/// reads SHAKE_MOVE_POWER, so one index past the end is reached on the fifth Shake after
   	/// PlayStartToWait.
   	/// </summary>
   	private float[] SHAKE_TIME = { 1.0f,1.0f,1.0f,1.0f,1.0f};			// ˜gUŽžŠÔ
	private float[] MOVE_TIME = { 0.2f,0.2f,0.2f,0.2f, 0.2f };			// ˜gUŽžˆÚ“®ŠÔ
   	private float[] SHAKE_MOVE_POWER = { 10.0f,20.0f,30.0f,40.0f,50.0f };	// ˜gU‚Ì‹­‚³
  	private float[] DISSHAKE_TIME = { 0.3f,0.3f,0.3f,0.3f,0.3f };			// ˜gU‰ðœŽžŠÔ
	private float[] BOX_OPEN_RATE = { 0.19f,0.192f,0.194f,0.196f,0.198f };	// Ø‚è‘Ö‚¦ƒ^ƒCƒ~ƒ“ƒOŠ„‡
	private float[] BOX_OPEN_WAIT_RATE = { 0.25f,0.25f,0.25f,0.25f,0.25f };	// Ø‚è‘Ö‚¦Žžü‹xŽžŠÔŠ„‡
	private float[] BOX_SE_PITCH = { 1.0f,1.2f,1.4f,1.6f,1.8f };	// ”üÕŽžŠÔŠ„‡


	private float m_shakeTimer;			// ˜gUŠÔ‰ÁŽZŽžŠÔ
	private Vector2	m_moveSrc = new Vector2( 0, 0 );
	private Vector2 m_moveDst = new Vector2( 0, 0 );
   	private float m_moveTimer;			// ˜gUˆÚ“®ŠÔ‰ÁŽZŽžŠÔ
	private int m_iShakeCount;
	private bool m_openBox;				// Øè‚à‚Á‚½

	private void setNextPosition()
	{
		// Restarting the move timer makes the interpolation in touch begin again from the current
		// position.
		m_moveTimer = 0;
		m_moveSrc = gameObject.transform.localPosition;
		// Each axis steps toward the center: a zero or positive coordinate moves down and a
		// negative one moves up by a random amount up to the current power. For example, x = 5
		// with power 20 gives a target between -15 and 5.
		if( m_moveSrc.x >= 0 ){
			m_moveDst.x = gameObject.transform.localPosition.x - Random.Range( 0, SHAKE_MOVE_POWER[m_iShakeCount] );
		}else{
			m_moveDst.x = gameObject.transform.localPosition.x + Random.Range( 0, SHAKE_MOVE_POWER[m_iShakeCount] );			
		}
		if( m_moveSrc.y >= 0 ){
			m_moveDst.y = gameObject.transform.localPosition.y - Random.Range( 0, SHAKE_MOVE_POWER[m_iShakeCount] );
		}else{
			m_moveDst.y = gameObject.transform.localPosition.y + Random.Range( 0, SHAKE_MOVE_POWER[m_iShakeCount] );			
		}
	}
	
	public bool IsWait()
	{
		return m_eState == State.eTouchWait;
	}

	public bool IsEnd()
	{
		return m_eState == State.eEnd;
	}

	public void Update()
	{
		switch(m_eState){
		case State.eFadeIn:		fadeIn();		break;
		case State.eTouchWait:	break;			
		case State.eTouch:		touch();		break;			
		case State.eTouchOpen:	touchOpen();	break;
		case State.eOpenEffect:	openEffect();	break;
		case State.eFadeOut:	fadeOut();		break;
		}
	}

	private void fadeIn()
	{
		if( getEffect().IsWait() ){
			m_eState = State.eTouchWait;
		}
	}
	
	// ƒ^ƒbƒ`Žž
	private void touch()
	{
		m_shakeTimer += Time.deltaTime;
       	m_moveTimer += Time.deltaTime;
		// When the shake time has elapsed, the box snaps back to the origin and hands off to
		// eTouchOpen.
		if( m_shakeTimer >= SHAKE_TIME[m_iShakeCount] )
		{
			gameObject.transform.localPosition = new Vector2( 0, 0 );						
			m_eState = State.eTouchOpen;
		}else{
			// With MOVE_TIME 0.2 and m_moveTimer 0.1, rate is 0.5, halfway from source to target.
			// When rate reaches 1, a new target is picked while rate stays 1, so this frame places
			// the box on that new target and the timer restarts from 0.
			float rate = m_moveTimer / MOVE_TIME[ m_iShakeCount ];
			if(rate >= 1.0f){
				rate = 1.0f;
				setNextPosition();
			}

			var newPos = new Vector3( 0, 0, 0 );
			newPos.x =  m_moveSrc.x * (1.0f - rate) + m_moveDst.x * rate;
			newPos.y =  m_moveSrc.y * (1.0f - rate) + m_moveDst.y * rate;
			gameObject.transform.localPosition = newPos;
			
			// Øè‚à‚Á‚Ä‚¢‚é‚±‚ë(ÝXˆ—
			if( SHAKE_TIME[m_iShakeCount] - m_shakeTimer < DISSHAKE_TIME[m_iShakeCount] && !m_openBox )
			{
				TouchOpenTreasureBox( m_iShakeCount );
				m_openBox = true;
			}
		}
	}

	private void touchOpen()
	{
		// Waits for the effect to come back to eWait after PlayTouchOpen has scrubbed it open and
		// closed.
		if( getEffect().IsWait() ){
			m_eState = State.eTouchWait;
		}
	}

	private void openEffect()
	{
		;
	}
	
	private void fadeOut()
	{
		if( getEffect().IsEnd() ){
			m_eState = State.eEnd;
		}
	}

	public void Shake()
	{
		m_eState = State.eTouch;
		m_iShakeCount ++;
		m_shakeTimer = 0;
		m_openBox = false;
		setNextPosition();
		// Pitch uses the count before the increment; the first Shake after a reset has count 1 and
		// plays at pitch 1.0.
		SoundManager.Instance.PlaySe( (int)SoundManager.eSE.OBJECT_SEARCH_BOX_SHAKE, 1.0f,BOX_SE_PITCH[m_iShakeCount-1] );
	}

	public bool IsTouchEnd()
	{
		return m_iShakeCount == m_TouchNum - 1;
	}

	public void ShakeTreasureBox(int count)
	{
		m_eState = State.eTouch;
		// Sets the count directly, with no increment and no sound, so the tables are read at index
		// count.
		m_iShakeCount = count;
		m_shakeTimer = 0;
		m_openBox = false;
		setNextPosition();
	}

	// “x
	public void TouchOpenTreasureBox(int count)
	{
		// count indexes both rate tables; count 2, for example, opens by 0.194 and holds for 0.25.
		getEffect().PlayTouchOpen( BOX_OPEN_RATE[count] ,BOX_OPEN_WAIT_RATE[count]);
	}
	
	private SearchTreasureEffect getEffect()
	{
		// Looked up once from the prefab's children and cached for later calls.
		if(m_Effect == null){
			m_Effect = m_battleTreasureBoxEffectPrefab.GetComponentInChildren<SearchTreasureEffect>();
		}
		return m_Effect;
	}
	

	public void PlayFlashOut()
	{
		m_Flash.SetActive(true);
		m_FlashPlaneAlphaIn.Reset();
		m_FlashPlaneAlphaOut.Reset();
		m_FlashCircleScale.Reset();
		m_FlashCircleAlphaIn.Reset();
		m_FlashCircleAlphaOut.Reset();
		m_FlashCircleRotation.Reset();
		
		// Only the plane fade-out and the circle tweens start here; the plane fade-in is reset but
		// left stopped.
		m_FlashPlaneAlphaOut.Play(true,0);

		m_FlashCircle.SetActive(true);
		m_FlashCircleScale.Play(true,0);
		m_FlashCircleAlphaOut.Play(true,0);
		m_FlashCircleRotation.Play(true,0);

		// With eNone, Update does nothing until a caller sets another state.
		m_eState = State.eNone;
	}
	public void PlayFlashIn()
	{
		m_Flash.SetActive(true);
		m_FlashPlaneAlphaIn.Reset();
		m_FlashPlaneAlphaOut.Stop(0);

		m_FlashCircle.SetActive(false);
		m_FlashPlaneAlphaIn.Play(true,1);

		m_eState = State.eNone;
	}
	private void StopFlash()
	{
		m_Flash.SetActive(false);
	}
	/// <summary>
	/// Hides the effect, starts the plane fade-in, then sets eEnd, overriding the eNone that
	/// PlayFlashIn leaves.
	/// </summary>
	private void OnEndFlashOut()
	{
		Stop();
		PlayFlashIn();
		m_eState = State.eEnd;
	}
	private void OnEndFlashIn()
	{
	}
}
