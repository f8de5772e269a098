/*
 * Sends a named message once when a press is held for more than half a second while exactly one
 * touch is on screen. A new press restarts the timer, and a drag or release cancels it. The
 * message carries this object and goes to the target, or to the target and all its descendants.
 */
using UnityEngine;

public class LongTouchEventListener : MonoBehaviour {
	private const float LONGPUSH_SEC = 0.5f;
	public GameObject target;
	public string functionName;
	public bool includeChildren;

	bool m_bPress;
	bool m_bSend;
	float m_PressingSec;


	void Start(){
		m_bPress = false;
		m_PressingSec = 0.0f;
	}
	void Update(){
		if( m_bPress ){
			m_PressingSec += Time.deltaTime;
			// m_bSend limits each press to one message; the timer keeps counting afterwards. A
			// hold of exactly 0.5 seconds does not qualify.
			if( !m_bSend && m_PressingSec > LONGPUSH_SEC && UICamera.touchCount == 1){
				this.Send();
				m_bSend = true;
			}
		}
	}
	
	void OnDrag(){
		m_bPress = false;
	}

	void OnPress(bool isDown){
		// Touch IDs above zero are ignored for both press and release.
		if (UICamera.currentTouchID > 0) { return; }

		m_bPress = isDown;
		if( isDown ){
			m_PressingSec = 0.0f;
			m_bSend = false;
		}
	}
	
	void Send(){
		if(string.IsNullOrEmpty(functionName)){
			return ;
		}
		if (target == null) {
			target = gameObject;
		}
		if (includeChildren) {
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = transforms.Length; i < imax; ++i){
				Transform t = transforms[i];
				t.gameObject.SendMessage(functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
			}
		} else {
			target.SendMessage(functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Disabling is treated as a release, so the timer stops.
	/// </summary>
	void OnDisable(){
		this.OnPress(false);
	}
}
