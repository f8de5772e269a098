/*
 * Pops up a number drawn with one label per digit. An Activate overload must run first, because it
 * stores the value, gets the Animation and sizes the digit array. Update then waits out the delay,
 * plays the animation clip once, redraws the digits every frame and deactivates the effect after
 * 1.5 s.
 */
using UnityEngine;

public class NumericsEffect : AnimEffectBase
{
	public enum eNumColor
	{
		Damage = 0,
		Recovery = 1,
		UP = 2,
		DOWN = 3,
		FIXED = 4,
		PERCENT = 5
	}

	private const float DISP_TIME = 1.5f;

	private const float COUNTUP_TIME = 0.5f;

	public UILabel[] m_labelNum;

	private int m_value;

	private int[] m_digits;

	private int m_digitCount;

	private float m_dispTimeCnt;

	private float m_delay;

	private Animation m_animation;

	private bool m_init;

	private bool m_damage;

	private readonly Color[] NumColor = new Color[6]
	{
		Color.white,
		new Color(0f, 1f, 0.5f),
		BattleUtil.LABELCOLOR_UP,
		BattleUtil.LABELCOLOR_DOWN,
		BattleUtil.LABELCOLOR_FIXED,
		BattleUtil.LABELCOLOR_PERCENT
	};

	public void Activate(int num)
	{
		m_value = num;
		m_animation = base.animation;
		m_digits = new int[m_labelNum.Length];
		m_damage = true;
		for (int i = 0; i < m_labelNum.Length; i++)
		{
			m_labelNum[i].gameObject.SetActive(value: false);
		}
	}

	public void Activate(int num, float delay)
	{
		m_value = num;
		m_delay = delay;
		m_animation = base.animation;
		m_digits = new int[m_labelNum.Length];
		m_damage = true;
		for (int i = 0; i < m_labelNum.Length; i++)
		{
			m_labelNum[i].gameObject.SetActive(value: false);
		}
	}

	public void Activate(int num, float delay, eNumColor color, float size)
	{
		m_value = num;
		m_delay = delay;
		m_animation = base.animation;
		m_digits = new int[m_labelNum.Length];
		// Only the Damage colour turns on the count-up in UpdateNumerics; the colour value indexes
		// NumColor directly.
		if (color == eNumColor.Damage)
		{
			m_damage = true;
		}
		else
		{
			m_damage = false;
		}
		for (int i = 0; i < m_labelNum.Length; i++)
		{
			m_labelNum[i].gameObject.SetActive(value: false);
			m_labelNum[i].color = NumColor[(int)color];
			m_labelNum[i].transform.localScale = new Vector3(size, size, size);
		}
	}

	private void UpdateNumerics()
	{
		float num = 1f;
		// Damage values above 10 count up over 0.5 s: a value of 200 shows 100 at 0.25 s and 200
		// from 0.5 s on. Values of 10 or less, and all non-damage values, appear in full at once.
		if (m_value > 10)
		{
			num = Mathf.Clamp(m_dispTimeCnt / 0.5f, 0f, 1f);
		}
		int num2 = m_value;
		if (m_damage)
		{
			num2 = (int)((float)m_value * num);
		}
		bool flag = false;
		// Digits fill the labels from the lowest place up: 305 sets labels 0, 1 and 2 to 5, 0 and
		// 3 and hides the rest. A value of 0 still shows one digit.
		for (int i = 0; i < m_labelNum.Length; i++)
		{
			if (!flag)
			{
				m_digitCount++;
				m_digits[i] = num2 % 10;
				num2 /= 10;
				m_labelNum[i].text = m_digits[i].ToString();
				m_labelNum[i].gameObject.SetActive(value: true);
			}
			else
			{
				m_labelNum[i].gameObject.SetActive(value: false);
			}
			if (num2 == 0)
			{
				flag = true;
			}
		}
	}

	public void Update()
	{
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
			if (m_delay > 0f)
			{
				return;
			}
		}
		if (!m_init)
		{
			m_init = true;
			// Played once, on the first frame after the delay runs out.
			m_animation.Play(m_animation.clip.name);
		}
		m_dispTimeCnt += Time.deltaTime;
		UpdateNumerics();
		if (m_dispTimeCnt > 1.5f)
		{
			Deactivate();
		}
	}
}
