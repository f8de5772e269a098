/*
 * Animates a gauge bar's fill, and an optional number shown with it, from a start value to a
 * target value over a fixed countdown. isPlaying and numberValue let callers follow the animation.
 */
using UnityEngine;

public class BattleDamageGageController : CommonGageController
{
	private const float ANIM_WAIT = 0.3f;

	private const float ANIM_SEC = 1f;

	protected float m_animCnt;

	protected float m_fromW;

	protected float m_toW;

	protected float m_fromW_num;

	protected float m_toW_num;

	protected float m_nowW_num;

	public bool isPlaying => m_animCnt > 0f;

	public float numberValue => m_nowW_num;

	public void SetValueWithAnim(float toW, float fromW_num, float toW_num)
	{
		// Starts from whatever fill the bar shows now, so a new call in mid-animation continues
		// from the current position without a jump.
		SetValueWithAnim(m_Bar.fillAmount, toW);
		m_fromW_num = fromW_num;
		m_nowW_num = fromW_num;
		m_toW_num = toW_num;
	}

	public void SetValueWithAnim(float fromW, float toW)
	{
		m_fromW = fromW;
		m_toW = toW;
		// The countdown is 1.3 s, but t = 1 - cnt stays negative for the first 0.3 s. Mathf.Lerp
		// clamps t, so the bar holds still during that wait. At cnt 0.5, t is 0.5 and the bar is
		// halfway.
		m_animCnt = 0.3f + 1f;
	}

	public void Init()
	{
		m_animCnt = 0f;
		m_fromW = m_Bar.fillAmount;
		m_toW = m_Bar.fillAmount;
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
			float t = 1f - m_animCnt / 1f;
			m_Bar.fillAmount = Mathf.Lerp(m_fromW, m_toW, t);
			m_nowW_num = Mathf.Lerp(m_fromW_num, m_toW_num, t);
		}
	}
}
