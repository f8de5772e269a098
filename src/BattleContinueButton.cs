/*
 * Shows a button whose two text sprites keep taking turns once it is open. Open plays the root
 * tween forward and shows sprite 0. When that forward play ends, sprite 0's tween is played with
 * false. After that, each font handler, on a backward end, hides its own sprite and plays the
 * other one forward, so the two keep swapping. Close plays the root tween backward, and the end of
 * that play deactivates the whole object.
 */
using UnityEngine;

public class BattleContinueButton : MonoBehaviour
{
	public UISprite[] m_spriteFont = new UISprite[2];

	public bool disp { get; private set; }

	private void Start()
	{
		m_spriteFont[0].gameObject.SetActive(value: false);
		m_spriteFont[1].gameObject.SetActive(value: false);
	}

	private void OnTweenEnd(UITweener tween)
	{
		if (tween.direction == AnimationOrTween.Direction.Forward)
		{
			disp = true;
			BattleMainManager.PlayTween(m_spriteFont[0].gameObject, false, 151);
		}
		else
		{
			disp = false;
			base.gameObject.SetActive(value: false);
		}
	}

	private void OnTweenEnd_Font00(UITweener tween)
	{
		if (tween.direction == AnimationOrTween.Direction.Forward)
		{
			// A forward end on a sprite is turned straight into a backward play of the same
			// sprite, which later lands in the other branch.
			BattleMainManager.PlayTween(m_spriteFont[0].gameObject, false, 151);
			return;
		}
		m_spriteFont[0].gameObject.SetActive(value: false);
		m_spriteFont[1].gameObject.SetActive(value: true);
		BattleMainManager.PlayTween(m_spriteFont[1].gameObject, true, 151);
	}

	private void OnTweenEnd_Font01(UITweener tween)
	{
		if (tween.direction == AnimationOrTween.Direction.Forward)
		{
			BattleMainManager.PlayTween(m_spriteFont[1].gameObject, false, 151);
			return;
		}
		m_spriteFont[1].gameObject.SetActive(value: false);
		m_spriteFont[0].gameObject.SetActive(value: true);
		BattleMainManager.PlayTween(m_spriteFont[0].gameObject, true, 151);
	}

	public void Open()
	{
		Open(reset: true);
	}

	public void Open(bool reset)
	{
		if (reset)
		{
			BattleMainManager.ResetTween(base.gameObject, true, 120);
		}
		BattleMainManager.PlayTween(base.gameObject, true, 120);
		m_spriteFont[0].gameObject.SetActive(value: true);
		m_spriteFont[1].gameObject.SetActive(value: false);
	}

	public void Close()
	{
		BattleMainManager.PlayTween(base.gameObject, false, 120);
	}
}
