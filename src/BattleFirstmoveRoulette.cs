/*
 * Runs a first-move roulette as a frame-counted state machine. Roulette fades in and spins the
 * drums, Scrolling shows the result banner, EndScroll fades everything out, and Idle requests
 * removal. SetParam must run before the first Update: it stores the side that moves first, hides
 * the panel and resets the counters. RouletteProc's timeline is keyed on exact m_Cnt values, and
 * the looping rolling sound in m_rollingSe is stopped either at the result or in Deactivate.
 */
using UnityEngine;

public class BattleFirstmoveRoulette : AnimEffectBase
{
	// 状態
	enum eState
	{
		Roulette,
		Scrolling,
		EndScroll,
		Idle,
	}
	// ドラム種類
	const int EAST = 0;
	const int WEST = 1;
	const int MIX = 2;
	
	/// <summary>
	/// Index 0 is shown for East and index 1 for West; index 2 is the spinning drum shown between
	/// frames 20 and 53.
	/// </summary>
	public UnityEngine.MeshRenderer[] m_DrumMesh = new UnityEngine.MeshRenderer[3];

	public UISprite m_BG;
	public UILabel m_Explain;
	public GameObject m_root;
	public TweenAlpha m_startTween;
	public TweenAlpha m_endTween;
	UIPanel m_panel;
	AudioSource m_rollingSe;	// ローリングSE
	BattleUtil.eCorps m_fmCorps;

	eState m_State;
	int m_Distance;		// UV値のオフセット
	int m_DecideCnt;	// 先攻後攻が決まるまでのUVスクロールカウント
	int m_Cnt;

	public BattleFirstmoveRoulette()
	{
	}

	public void SetParam(BattleUtil.eCorps fm_corps)
	{
		m_fmCorps = fm_corps;
		m_panel = m_root.GetComponent<UIPanel>();
		m_panel.alpha = 0;

		// 最初は東側から始まる
		m_DrumMesh[0].gameObject.SetActive(true);
		m_DrumMesh[1].gameObject.SetActive(false);
		m_DrumMesh[2].gameObject.SetActive(false);
		// The east drum starts transparent; RouletteProc copies the panel alpha into it while
		// fading in.
		m_DrumMesh[0].material.color = new Color(1, 1, 1, 0);
		
		m_startTween.enabled = false;
		m_endTween.enabled = false;

		m_Distance = 4;
		m_Cnt = 0;
		m_DecideCnt = 1000;
		m_State = eState.Roulette;
	}

	void Update()
	{
		switch (m_State)
		{
		case eState.Roulette:
			RouletteProc();
			break;
		case eState.Scrolling:
			ScrollingProc();
			break;
		case eState.EndScroll:
			{
				// For 15 frames the drums follow the fading panel alpha. Then the tweens are
				// disabled, the banner's sprite text is shown again and the state moves to Idle.
				m_Cnt++;
				float alpha = m_panel.alpha;
				m_DrumMesh[0].material.color = new Color(1, 1, 1, alpha);
				m_DrumMesh[1].material.color = new Color(1, 1, 1, alpha);
				m_DrumMesh[2].material.color = new Color(1, 1, 1, alpha);

				if (m_Cnt >= 15)
				{
					m_panel.GetComponent<TweenScale>().enabled = false;
					m_panel.GetComponent<TweenAlpha>().enabled = false;
					m_startTween.enabled = false;
					m_endTween.enabled = false;

                    ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(true);
					m_State = eState.Idle;
				}
				break;
			}
		case eState.Idle:
			// Idle only raises killRequest, on every frame it is reached.
			killRequest = true;
			break;
		}
	}

	void RouletteProc()
	{
		m_Cnt++;
		// Frame 5 starts the fade-in tween and the looping rolling sound.
		if (m_Cnt == 5)
		{
			// フェードイン開始
			BattleMainManager.PlayTween(m_root, true, BattleMainManager.eUIDepth.GameInfo);
			m_rollingSe = SoundManager.Instance.PlaySeLoop(SoundManager.eSE.SE_ROULETTE_ROLLING_1, 1f, 1f);
		}
		// Panel alpha is copied into drum 0 only below frame 20, because at 20 drum 0 is hidden
		// and drum 2 takes over.
		if (m_Cnt < 20)
		{
			float alpha = m_panel.alpha;
			m_DrumMesh[0].material.color = new Color(1, 1, 1, alpha);
		}

		if (m_Cnt >= 10)
		{
			if (m_Cnt == 10)
			{
				m_startTween.Reset();
				m_startTween.enabled = true;
			}
			if (m_Cnt == 20)
			{
				m_DrumMesh[0].gameObject.SetActive(false);
				m_DrumMesh[2].gameObject.SetActive(true);
			}
			if (m_Cnt <= 20)
			{
				// ドラム０
				m_DrumMesh[0].renderer.material.mainTextureOffset = new Vector2(0f, m_startTween.alpha);
			}
			else if (m_Cnt < 53)
			{
				// ドラム２
				m_DrumMesh[2].renderer.material.mainTextureOffset = new Vector2(0f, m_DrumMesh[2].renderer.material.mainTextureOffset.y + 0.1f);
				// Drum 2's offset moves up 0.1 per frame and wraps back by 0.3 once past 0.3, so
				// 0.3 becomes 0.4, then 0.1.
				if (m_DrumMesh[2].renderer.material.mainTextureOffset.y > 0.3f)
				{
					m_DrumMesh[2].renderer.material.mainTextureOffset = new Vector2(0f, m_DrumMesh[2].renderer.material.mainTextureOffset.y - 0.3f);
				}
				// A skip touch during the spin is consumed and shows the winning drum at offset
				// zero. It also sets m_Cnt to 85, so the result block below runs in this same
				// frame.
				if (BattleMainManager.Instance.skipTouch)
				{
					BattleMainManager.Instance.skipTouch = false;
					m_startTween.enabled = false;
					m_DrumMesh[2].gameObject.SetActive(false);
					if (m_fmCorps == BattleUtil.eCorps.East)
					{
						m_DrumMesh[0].gameObject.SetActive(true);
						m_DrumMesh[0].renderer.material.mainTextureOffset = new Vector2(0, 0);
					}
					else
					{
						m_DrumMesh[1].gameObject.SetActive(true);
						m_DrumMesh[1].renderer.material.mainTextureOffset = new Vector2(0, 0);
					}
					m_Cnt = 85;
				}
			}

			// 決定側のドラム
			if (m_Cnt == 45)
			{
				// From frame 45 the winning drum appears at -0.8 and scrolls by the end tween's
				// alpha until frame 85, overlapping drum 2 until that hides at 53.
				if (m_fmCorps == BattleUtil.eCorps.East)
				{
					m_DrumMesh[0].gameObject.SetActive(true);
					m_DrumMesh[0].renderer.material.mainTextureOffset = new Vector2(0f, -0.8f);
				}
				else
				{
					m_DrumMesh[1].gameObject.SetActive(true);
					m_DrumMesh[1].renderer.material.mainTextureOffset = new Vector2(0f, -0.8f);
				}
				m_endTween.Reset();
				m_endTween.enabled = true;
			}
			if (m_Cnt == 53)
			{
				m_DrumMesh[2].gameObject.SetActive(false);
			}
			if (m_Cnt >= 45 && m_Cnt < 85)
			{
				if (m_fmCorps == BattleUtil.eCorps.East)
				{
					m_DrumMesh[0].renderer.material.mainTextureOffset = new Vector2(0f, -0.8f + m_endTween.alpha);
				}
				else
				{
					m_DrumMesh[1].renderer.material.mainTextureOffset = new Vector2(0f, -0.8f + m_endTween.alpha);
				}
			}
			if (m_Cnt == 85)
			{
				m_startTween.GetComponentInChildren<UISprite>().alpha = 0;
				m_endTween.GetComponentInChildren<UISprite>().alpha = 0;
				m_Distance = 10;

				// The counter restarts so ScrollingProc counts frames from the result.
				m_Cnt = 0;
				m_Explain.alpha = 0;

                string checkText = "UI_main_text_806";

                // The chosen sprite key is placed between the two text pieces of the banner.
                if (m_fmCorps == BattleUtil.eCorps.West)
                {
                    checkText = "UI_main_text_807";
				}

                ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(false);
                ScrollDirectionController.Instance.SetForwardText("先攻は", -355f);
                ScrollDirectionController.Instance.SetMiddleSprite(BattleMainManager.Instance.m_battleAtlasHi, checkText);       
				ScrollDirectionController.Instance.SetEndText("となりました!!", -15f);
				ScrollDirectionController.Instance.SetPos(new Vector3(0, 180, -10));
				ScrollDirectionController.Instance.Begin(false, false);
				// The rolling sound stops here, which is why Deactivate stops it only while still
				// in Roulette.
				if (m_rollingSe != null)
					SoundManager.Instance.StopSeLoop(m_rollingSe);
				SoundManager.Instance.PlaySe(SoundManager.eSE.SE_ROULETTE_STOP_1, 1f, 1f);
				m_State = eState.Scrolling;
			}
		}
	}

	void ScrollingProc()
	{
		m_Cnt++;
		// A skip touch counts only after 20 frames and while the banner is displayed; it jumps
		// straight to the 60-frame end.
		if (BattleMainManager.Instance.skipTouch && ScrollDirectionController.Instance.IsDisp() && m_Cnt > 20)
		{
			BattleMainManager.Instance.skipTouch = false;
			m_Cnt = 60;
		}

		if (m_Cnt >= 60)
		{
			m_Cnt = 0;
			// ポーズを解除
			if (ScrollDirectionController.Instance.IsPlay())
			{
				ScrollDirectionController.Instance.PauseOff();
			}

			// 光フェードアウト開始
			BattleMainManager.PlayTween(m_root, false, BattleMainManager.eUIDepth.GameInfo);
			m_State = eState.EndScroll;
		}
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		// Deactivate repeats the EndScroll cleanup, so removal in any state still unpauses the
		// banner, disables the tweens and shows the sprite text again.
		if (ScrollDirectionController.Instance.IsPlay())
		{
			ScrollDirectionController.Instance.PauseOff();
		}
		m_panel.GetComponent<TweenScale>().enabled = false;
		m_panel.GetComponent<TweenAlpha>().enabled = false;
		m_startTween.enabled = false;
		m_endTween.enabled = false;
		ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(true);
		if (m_State == eState.Roulette && m_rollingSe != null)
			SoundManager.Instance.StopSeLoop(m_rollingSe);
		m_rollingSe = null;
	}
}
