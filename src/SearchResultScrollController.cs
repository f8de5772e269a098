/*
 * Plays a one-shot result scroll as a state machine: SetParams picks the result sprite and starts
 * the fade-in, and each tween-end handler advances only when the current state matches its step.
 * The sequence is fade in, unroll, text reveal, display, roll up, fade out, then End. Tween group
 * 140 on m_Contains handles the fades and group 141 on m_root the unroll and roll. Each group
 * plays forward to open and in reverse to close.
 */
using UnityEngine;

public class SearchResultScrollController : AnimEffectBase
{
	/// <summary>
	/// eIdle means not playing, and IsPlay reports every other state as busy.
	/// </summary>
	private enum eState
	{
		eIdle,
		eFadeIn,
		eUnroll,
		eTextIn,
		eDisp,
		eRoll,
		eFadeOut
	}

	private const float DISP_SEC = 6f;

	private SearchResultScrollController.eState m_State;

	private float m_DispSec;

	public GameObject m_ResultSuccessText;

	public GameObject m_ResultFailedText;

	public GameObject m_ResultAbortText;

	private UISprite m_ResultSprite;

	public GameObject m_TouchBlocker;

	public GameObject m_root;

	public GameObject m_Contains;

	private GameServer.eBattleResult m_result;

	/// <summary>
	/// corps and isAbort are not read, and a Draw result is shown through the abort text object.
	/// </summary>
	public void SetParams(GameServer.eBattleResult result, BattleUtil.eCorps corps, bool isAbort)
	{
		this.m_State = SearchResultScrollController.eState.eFadeIn;
		this.m_result = result;
		string spriteName = string.Empty;
		Vector3 localScale = new Vector3(224f, 48f, 1f);
		switch (result)
		{
		case GameServer.eBattleResult.Win:
			spriteName = "UI_main_text_815";
			this.m_ResultSprite = this.m_ResultSuccessText.GetComponentInChildren<UISprite>();
			break;
		case GameServer.eBattleResult.Lose:
			spriteName = "UI_main_text_816";
			this.m_ResultSprite = this.m_ResultFailedText.GetComponentInChildren<UISprite>();
			break;
		case GameServer.eBattleResult.Draw:
			spriteName = "UI_main_text_821";
			this.m_ResultSprite = this.m_ResultAbortText.GetComponentInChildren<UISprite>();
			break;
		}
		this.m_ResultSprite.spriteName = spriteName;
		this.m_ResultSprite.transform.localScale = localScale;
		// The sprite stays hidden until the unroll finishes, when OnRollTweenEnd shows it.
		this.m_ResultSprite.gameObject.SetActive(false);
		// Both groups are reset so a reused object starts from the beginning, but only the fade
		// plays here; OnFadeTweenEnd starts the unroll.
		BattleMainManager.ResetTween(this.m_Contains, true, 140);
		BattleMainManager.ResetTween(this.m_root, true, 141);
		BattleMainManager.PlayTween(this.m_Contains, true, 140);
		this.m_TouchBlocker.SetActive(true);
	}

	private void Update()
	{
		if (this.m_State == SearchResultScrollController.eState.eDisp)
		{
			// Time is counted only in eDisp, and the timer is zeroed when that state is entered.
			this.m_DispSec += Time.deltaTime;
			if (this.m_DispSec >= 6f)
			{
				this.PauseOff();
			}
		}
	}

	public void PauseOff()
	{
		// The guard lets the timer and clicks together start the roll at most once.
		if (this.m_State != SearchResultScrollController.eState.eDisp)
		{
			return;
		}
		BattleMainManager.PlayTween(this.m_root, false, 141);
		this.m_State = SearchResultScrollController.eState.eRoll;
	}

	private void End()
	{
		this.m_State = SearchResultScrollController.eState.eIdle;
		base.gameObject.SetActive(false);
		this.m_TouchBlocker.SetActive(false);
		this.killRequest = true;
	}

	public bool IsPlay()
	{
		return this.m_State != SearchResultScrollController.eState.eIdle;
	}

	/// <summary>
	/// Handles both fades of m_Contains: the fade-in leads to the unroll, and the fade-out leads to
	/// End.
	/// </summary>
	private void OnFadeTweenEnd()
	{
		if (this.m_State != SearchResultScrollController.eState.eFadeIn)
		{
			if (this.m_State == SearchResultScrollController.eState.eFadeOut)
			{
				this.End();
			}
		}
		else
		{
			this.m_State = SearchResultScrollController.eState.eUnroll;
			BattleMainManager.PlayTween(this.m_root, true, 141);
		}
	}

	/// <summary>
	/// Handles both directions of m_root: the unroll reveals the text, and the roll-up starts the
	/// reverse fade.
	/// </summary>
	private void OnRollTweenEnd()
	{
		if (this.m_State != SearchResultScrollController.eState.eUnroll)
		{
			if (this.m_State == SearchResultScrollController.eState.eRoll)
			{
				this.m_State = SearchResultScrollController.eState.eFadeOut;
				BattleMainManager.PlayTween(this.m_Contains, false, 140);
			}
		}
		else
		{
			this.m_State = SearchResultScrollController.eState.eTextIn;
			this.m_ResultSprite.gameObject.SetActive(true);
			// Win enables scale and alpha tweens, Lose enables position and alpha, and Draw
			// enables alpha only.
			if (this.m_result == GameServer.eBattleResult.Win)
			{
				this.m_ResultSuccessText.GetComponent<TweenScale>().enabled = true;
				this.m_ResultSuccessText.GetComponent<TweenAlpha>().enabled = true;
			}
			else if (this.m_result == GameServer.eBattleResult.Lose)
			{
				this.m_ResultFailedText.GetComponent<TweenPosition>().enabled = true;
				this.m_ResultFailedText.GetComponent<TweenAlpha>().enabled = true;
			}
			else if (this.m_result == GameServer.eBattleResult.Draw)
			{
				this.m_ResultAbortText.GetComponent<TweenAlpha>().enabled = true;
			}
		}
	}

	private void OnTextTweenEnd()
	{
		if (this.m_State == SearchResultScrollController.eState.eTextIn)
		{
			this.m_DispSec = 0f;
			this.m_State = SearchResultScrollController.eState.eDisp;
		}
	}

	private void OnClickCollider()
	{
		if (this.m_State == SearchResultScrollController.eState.eDisp)
		{
			// A tap 1.5 s into the display is ignored, while one at 2.0 s rolls the scroll up.
			if (this.m_DispSec >= 2f)
			{
				this.PauseOff();
			}
		}
	}
}
