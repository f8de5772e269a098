/*
 * Starts hidden, and each time it is enabled hands its object to CastleMainManager.ResetTween.
 */
using UnityEngine;

public class LocationLoadingObject : MonoBehaviour
{
	public UILabel m_Label;
	public UILabel m_LabelShadow;
	private float mSec;
	private int m_LastIndex = -1;
	
	void Start()
	{
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		CastleMainManager.ResetTween(gameObject, true, 20);
	}
}
