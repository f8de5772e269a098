/*
 * Shows a coloured floating text over the battle field, optionally delayed and optionally moving
 * up or down, scaled to the current background zoom. SetParam stores the settings. Update counts
 * the delay down, then, when unDispAtTime is set, fades the label out near the end of its three
 * seconds and requests removal.
 */
using UnityEngine;

public class BattleUnitMessage : AnimEffectBase
{
	public enum eMoveType
	{
		NoMove = 0,
		FromUnder_ToUp = 1,
		FromUp_ToUnder = 2
	}

	private const float DISP_SECOND = 3f;

	public GameObject m_root;

	public UILabel m_label;

	public float interval = 0.5f;

	private float m_timeCnt;

	private float m_delayCnt;

	private bool m_UnDispAtTime;

	private eMoveType m_MoveType;

	public void SetParam(string text, Color color, float delay, bool unDispAtTime = false, eMoveType movetype = eMoveType.NoMove)
	{
		// Set before PlayMoveTween because that method reads it when there is no delay.
		m_MoveType = movetype;
		if (delay > 0f)
		{
			m_label.gameObject.SetActive(value: false);
		}
		else
		{
			PlayMoveTween();
		}
		m_label.text = text;
		m_label.color = color;
		m_delayCnt = delay;
		m_UnDispAtTime = unDispAtTime;
		float currentValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
		// The root scale follows the background zoom at creation time only; a later zoom change
		// does not rescale the message.
		m_root.transform.localScale = new Vector3(currentValue, currentValue, 1f);
		m_timeCnt = 0f;
	}

	private void PlayMoveTween()
	{
		if (m_MoveType != 0)
		{
			TweenPosition component = m_root.GetComponent<TweenPosition>();
			// The path runs from -interval to +interval; FromUp_ToUnder plays the same tween in
			// reverse.
			component.from = new Vector3(0f, 0f - interval, 0f);
			component.to = new Vector3(0f, interval, 0f);
			switch (m_MoveType)
			{
			case eMoveType.FromUnder_ToUp:
				component.Play(isForward: true);
				break;
			case eMoveType.FromUp_ToUnder:
				component.Play(isForward: false);
				break;
			}
			component.Reset();
			// The label jumps straight to its TweenScale end value and that tween is disabled, so
			// moving messages skip the scale animation.
			m_label.transform.localScale = m_label.GetComponent<TweenScale>().to;
			m_label.GetComponent<TweenScale>().enabled = false;
		}
	}

	private void Update()
	{
		// Without unDispAtTime only the delay counts down, so a delayed label still shows but the
		// message is never removed.
		if (!m_UnDispAtTime && m_delayCnt <= 0f)
		{
			return;
		}
		if (m_delayCnt > 0f)
		{
			m_delayCnt -= Time.deltaTime;
			if (m_delayCnt <= 0f)
			{
				m_label.gameObject.SetActive(value: true);
				PlayMoveTween();
			}
		}
		else
		{
			m_timeCnt += Time.deltaTime;
			// The fade-out starts once within the last 0.4 s; the enabled check keeps it from
			// being restarted every frame.
			if (m_timeCnt > 2.6f && m_timeCnt < 3f && !m_label.GetComponent<TweenAlpha>().enabled)
			{
				m_label.GetComponent<TweenAlpha>().Play(isForward: false);
			}
			if (m_timeCnt > 3f)
			{
				m_label.gameObject.SetActive(value: false);
				killRequest = true;
			}
		}
	}
}
