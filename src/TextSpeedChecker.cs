/*
 * Each frame, moves the attached UILabel 5 units right in local space, wrapping it from past x 800
 * back to -800.
 */
using UnityEngine;

public class TextSpeedChecker : MonoBehaviour
{
	private UILabel m_Label;
	
	void Start()
	{
		m_Label = GetComponent<UILabel>();
	}
	
	void Update()
	{
		Vector3 pos = m_Label.cachedTransform.localPosition;
		pos.x += 5.0f;
		
		if(800.0f < pos.x)
		{
			pos.x = -800.0f;
		}
		
		m_Label.cachedTransform.localPosition = pos;
	}
}
