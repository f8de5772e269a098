/*
 * Forwards single-pointer drags to a named method through SendMessage, passing the dragged object.
 * Optionally, sibling UIButtonMessage components are switched off once dragging starts, and back
 * on at release, so a drag is not also handled as a click. With m_bOnece set, only the first
 * qualifying drag event of each press is sent.
 */
using UnityEngine;

public class DragEventListener : MonoBehaviour {
	public GameObject target;
	public string functionName;
	public bool includeChildren;
	public bool m_bDisableClickMessage;
	public bool m_bOnece;

	private UIButtonMessage[] m_ButtonMessage;
	private bool m_bSend;
	private bool m_bMessagerEnabled = true;

	void Start(){
		if( m_bDisableClickMessage ){
			m_ButtonMessage = GetComponents<UIButtonMessage>();
		}
	}
	/// <summary>
	/// Reapplies m_bMessagerEnabled to every UIButtonMessage each frame; OnDrag clears the flag and
	/// a release in OnPress sets it again.
	/// </summary>
	void Update(){
		if( !m_bDisableClickMessage ){
			return;
		}
		foreach( UIButtonMessage msg in m_ButtonMessage ){
			if( msg.enabled != m_bMessagerEnabled ){
				msg.enabled = m_bMessagerEnabled;
			}
		}
	}

	void OnPress( bool isDown ){
		if( m_bDisableClickMessage && !isDown ){
			m_bMessagerEnabled = true;
		}
		m_bSend = false;
	}

	void OnDrag(Vector2 delta){
		// Touch IDs above zero are ignored, so only IDs of zero or below drive the drag.
		if( UICamera.currentTouchID > 0 ){
			return;
		}

		// 2点タッチ中はイベント発生させない
		if( UICamera.touchCount > 1 ){
			return;
		}

		if( m_bOnece && m_bSend ){
			return;
		}
		// Lets NGUI decide from the drag distance whether a click is still reported on release.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
		if( m_bDisableClickMessage ){
			m_bMessagerEnabled = false;
		}
		// A single event moving more than 100 units is dropped; squares are compared to avoid a
		// root, e.g. delta (80,70) gives 11300 > 10000.
		if( delta.sqrMagnitude <= 100.0f * 100.0f ){
			this.Send();
			m_bSend = true;
		}
	}

	/// <summary>
	/// The target defaults to this object; with includeChildren, the target and each descendant
	/// receive the message.
	/// </summary>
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
}
