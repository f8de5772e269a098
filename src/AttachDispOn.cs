/*
 * Calls clsNguiRenderSupport.DispOn in Awake, then sets active from m_LateActive in Start.
 */
using UnityEngine;

public class AttachDispOn : MonoBehaviour {

	public bool	m_LateActive = true;

	// Use this for initialization
	void Awake () {
		clsNguiRenderSupport.DispOn(gameObject);
	}
	
	void Start () {
		gameObject.SetActive(m_LateActive);
	}
}
