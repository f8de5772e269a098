using UnityEngine;

public class DynamicFontObserver  : MonoBehaviour{
	UILabel m_label = null;
	float m_initW = 0;
	string m_text;

	// Use this for initialization
	void Start (){
		m_label = this.gameObject.GetComponent<UILabel>();
		m_text = m_label.text;
		m_initW = m_label.relativeSize.x;
	}
	
	// Update is called once per frame
	void Update (){
		// Clearing the text first makes the second assignment a change, forcing a rebuild.
		if( m_initW > m_label.relativeSize.x ){
			m_label.text = "";
			m_label.text = m_text;
		}
	}
}
