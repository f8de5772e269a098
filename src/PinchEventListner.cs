/*
 * Detects two-finger pinches and reports them through SendMessage, passing this component so
 * receivers can query distance, ratio and focus. A static m_CurrentListener holds one listener at
 * a time; a press or drag on a listener that is not yet listening makes it current, and only the
 * current one sends. Messages go out at pinch start with ratio 1, on each ratio change, and at the
 * end with ratio -1. While pinching, sibling drag, button and drag-panel components can be
 * disabled until all touches lift.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinchEventListner : MonoBehaviour {
	/// <summary>
	/// Shared by all instances; cleared when the current listener sees every touch lift.
	/// </summary>
	static private PinchEventListner m_CurrentListener = null;

	public GameObject target;
	public string functionName;
	public bool includeChildren;
	public bool m_bDisableOtherMessage = true;


	private List< MonoBehaviour > m_ListnerList;
	private bool[] m_bListnerEnabledArray;
	private bool m_bOtherListenerEnabled = true;
	private bool m_bListenPinchEvent = false;
	private bool m_bPinching = false;
	private float m_InitialPinchDist = 0.0f;
	private float m_CurrentPinchDist = 0.0f;
	private float m_PinchRatio = 0.0f;
	private float m_OldPinchRatio = 0.0f;
	private Vector2 m_FocusPos;

	public float GetInitialPinchDist(){ return m_InitialPinchDist; }
	public float GetCurrentPinchDist(){ return m_CurrentPinchDist; }
	public float GetPinchRatio(){ return m_PinchRatio; }
	public Vector2 GetFocusPos(){ return m_FocusPos; }

	public bool IsPinching(){ return m_bPinching; }

	void Start(){
		m_bListenPinchEvent = false;
		m_bOtherListenerEnabled = true;

		// Collects components on this object only, not on its children.
		m_ListnerList = new List< MonoBehaviour >();
		DragEventListener[] DragEvent = GetComponents<DragEventListener>();
		foreach(DragEventListener evt in DragEvent){
			m_ListnerList.Add(evt);
		}
		UIButtonMessage[] BtnEvent = GetComponents<UIButtonMessage>();
		foreach(UIButtonMessage btn in BtnEvent){
			m_ListnerList.Add(btn);
		}
		UIButtonMessageLight[] BtnEventLight = GetComponents<UIButtonMessageLight>();
		foreach(UIButtonMessageLight btn in BtnEventLight){
			m_ListnerList.Add(btn);
		}
		UIDragPanelContents[] contents = GetComponents<UIDragPanelContents>();
		foreach(UIDragPanelContents cnt in contents){
			m_ListnerList.Add(cnt);
		}
	}

	// Update is called once per frame
	void Update () {
		// Stays idle until a press or drag starts listening.
		if( !m_bListenPinchEvent ){
			return;
		}

		if( UICamera.touchCount >= 2 ){
			if( !m_bPinching ){
				// Each listener's enabled flag is saved before disabling, so restoring returns it
				// to its earlier state rather than enabling all.
				if( m_bDisableOtherMessage && m_bOtherListenerEnabled ){
					m_bListnerEnabledArray = new bool[m_ListnerList.Count];
					for( int i = 0; i < m_ListnerList.Count ; ++i ){
						m_bListnerEnabledArray[i] = m_ListnerList[i].enabled;
						m_ListnerList[i].enabled = false;
					}
					m_bOtherListenerEnabled = false;
				}
				// The start distance is the ratio's reference; the focus midpoint is taken here
				// only and is not updated while pinching.
				m_InitialPinchDist = CalcPinchDist();
				m_CurrentPinchDist = m_InitialPinchDist;
				m_PinchRatio = 1.0f;
				m_FocusPos = CalcFocusPos();
				m_bPinching = true;
				this.Send();
			}
			else{
				m_OldPinchRatio = m_PinchRatio;
				m_CurrentPinchDist = CalcPinchDist();
				// For example, a start distance of 200 and a current distance of 300 give 1.5; an
				// unchanged ratio sends nothing.
				m_PinchRatio = m_CurrentPinchDist / m_InitialPinchDist;
				if( m_OldPinchRatio != m_PinchRatio ){
					this.Send();
				}
			}
		}
		else{
			if( m_bPinching ){
				// The end is marked by ratio -1, with both distances reset to 1.
				m_CurrentPinchDist = 1.0f;
				m_InitialPinchDist = 1.0f;
				m_PinchRatio = -1.0f;
				m_bPinching = false;
				this.Send();
			}
			else{
				// Dropping to one finger ends the pinch but keeps listening; components are
				// restored and the listener released only when no touch remains.
				if( UICamera.touchCount <= 0 ){
					if( m_bDisableOtherMessage && !m_bOtherListenerEnabled ){
						for( int i = 0; i < m_ListnerList.Count ; ++i ){
							m_ListnerList[i].enabled = m_bListnerEnabledArray[i];
						}
						m_bOtherListenerEnabled = true;
					}
					m_bListenPinchEvent = false;
					m_CurrentListener = null;
				}
			}
		}
	}

	/// <summary>
	/// Uses touches 0 and 1 as NGUI indexes them, so the midpoint is taken between those two.
	/// </summary>
	private Vector2 CalcFocusPos(){
		UICamera.MouseOrTouch touch0 = UICamera.GetTouch(0);
		UICamera.MouseOrTouch touch1 = UICamera.GetTouch(1);
		Vector2 focuspos = (touch0.pos + touch1.pos) / 2.0f;
		return focuspos;
	}

	private float CalcPinchDist(){
		UICamera.MouseOrTouch touch0 = UICamera.GetTouch(0);
		UICamera.MouseOrTouch touch1 = UICamera.GetTouch(1);
		float dist = (touch0.pos - touch1.pos).magnitude;
		return dist;
	}

	void OnPress( bool isDown ){
		if( isDown ){
			// A press claims the shared slot when it is empty or when this listener is not yet
			// listening.
			if( m_CurrentListener == null || !m_bListenPinchEvent ){
				m_bListenPinchEvent = true;
				m_CurrentListener = this;
			}
		}
	}

	void OnDrag(){
		if( m_CurrentListener == null || !m_bListenPinchEvent ){
			m_bListenPinchEvent = true;
			m_CurrentListener = this;
		}
	}

	void Send(){
		// Non-current listeners still track the pinch but stay silent.
		if( m_CurrentListener != this ){
			return;
		}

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
				t.gameObject.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
			}
		} else {
			target.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
