/*
 * Zooms the map with two tweens on its own object: Begin restarts the scale and position tweens,
 * moving from (0,0,1) toward the given point, and Reset snaps back to the origin at 0.35 scale.
 */
using UnityEngine;

public class SpecialityMapScalar : MonoBehaviour 
{
	public TweenScale		m_ScalarScale;
	public TweenPosition	m_ScalarPosition;

	void Start ()
	{
		m_ScalarScale = GetComponent<TweenScale>();
		m_ScalarPosition = GetComponent<TweenPosition>();
	}

	public void Begin (Vector3 position)
	{
		m_ScalarPosition.from = new Vector3(0,0,1);
		m_ScalarPosition.to = position;

		m_ScalarScale.Reset();
		m_ScalarPosition.Reset();
		m_ScalarScale.Play(true);
		m_ScalarPosition.Play(true);
	}

	public void Reset ()
	{
		transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		transform.localScale = new Vector3(0.35f, 0.35f, 1.0f);
	}

}
