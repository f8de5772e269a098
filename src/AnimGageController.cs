/*
 * Animates the inherited m_Bar fill from a start value to a target. SetValueWithAnim stores both
 * ends and arms a countdown, and Update lerps fillAmount each frame until the countdown reaches
 * zero.
 */
using UnityEngine;

public class AnimGageController : CommonGageController
{
	private const float ANIM_WAIT = 0.3f;

	private const float ANIM_SEC = 1f;

	protected float m_animCnt;

	protected float m_fromW;

	protected float m_toW;

	public void SetValueWithAnim(float toW)
	{
		SetValueWithAnim(m_Bar.fillAmount, toW);
	}

	public void SetValueWithAnim(float fromW, float toW)
	{
		m_fromW = fromW;
		m_toW = toW;
		// While the counter is above 1, 1 - m_animCnt is negative and Mathf.Lerp clamps it to 0.
		// The bar therefore holds at fromW for 0.3 s, then moves over the last second.
		m_animCnt = 1.3f;
	}

	private void Update()
	{
		if (m_animCnt > 0f)
		{
			m_animCnt -= Time.deltaTime;
			if (m_animCnt < 0f)
			{
				m_animCnt = 0f;
			}
			m_Bar.fillAmount = Mathf.Lerp(m_fromW, m_toW, 1f - m_animCnt / 1f);
		}
	}
}
