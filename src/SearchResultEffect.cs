/**
  * 結果演出
 */
using UnityEngine;

/** 結果演出クラス */
public class SearchResultEffect : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so Instance returns the instance that woke last.
	/// </summary>
	public static SearchResultEffect mInstance = null;
	public static SearchResultEffect Instance { get { return mInstance; } }

	private const float	WAIT_ANIM_TIME	= 4.0f;		/** 演出終了後、終了するまでの時間 */
	
	/** 状態 */
	private enum State
	{
		/// <summary>
		/// A Play* call sets an Init state; its handler activates the clones and moves to Anim;
		/// Anim moves to Wait once either effect finishes; Wait moves to eEnd once the message
		/// window is closed. eInitFailedEnd shares the Failed Anim and Wait steps. eTextEnd and
		/// eEnd have no handler, so UpdateMain does nothing in them.
		/// </summary>
		eNone = 0,
		//
		eInitFailed,
		eFailedAnim,
		eWaitFailedEnd,
		//
		eInitFailedEnd,
		//
		eInitAbort,
		eAbortAnim,
		eWaitAbortEnd,
		//
		eInitWin,
		eWinAnim,
		eWaitWinEnd,
		//
		eTextEnd,
		//
		eEnd
	}

	private State		m_eState		= State.eNone;

	// ----- ゲームオブジェクト ----- //

	public GameObject			m_ResultCommon	= null;			/** 共通演出 */
	public GameObject			m_ResultLose	= null;			/** リザルト「負け」 */
	public GameObject			m_ResultAbort	= null;			/** リザルト「引き分け」 */
	public GameObject			m_ResultWin		= null;			/** リザルト「勝ち」 */
	/// <summary>
	/// Set by each init handler to the battle effect's m_root and hidden when the Anim phase or
	/// CloseFailed ends.
	/// </summary>
	private GameObject			m_ResultRoot	= null;

	/// <summary>
	/// Created by the Play* requests under this object and destroyed by Destroy; the serialized
	/// templates above are never changed.
	/// </summary>
	private GameObject			m_ResultCommonClone	= null;
	private GameObject			m_ResultLoseClone	= null;
	private GameObject			m_ResultAbortClone	= null;
	private GameObject			m_ResultWinClone	= null;

	public GameObject			m_EffectPaperSnowPrefab;
	/// <summary>
	/// Created by PlayPaperSnow and destroyed by DestroySnowPaper, which keeps at most one live
	/// clone.
	/// </summary>
	public GameObject			m_EffectPaperSnowPrefabClone;
	/// <summary>
	/// The Play* requests point this at the prefab's own particle system; PlayPaperSnow replaces it
	/// with the clone's.
	/// </summary>
	private ParticleSystem		m_EffectPaperSnow;		//雪エフェクト

	public GameObject	m_SuccessEffect	= null;					//サーチ成功演出
	public GameObject	m_FailedEffect	= null;					//サーチ失敗演出
	public GameObject	m_ResultEffect	= null;					//リザルト演出
	public GameObject	m_ClearEffect	= null;					//クリア演出
	private TweenScale	m_SuccessScale	= null;
	private TweenScale	m_FailedScale	= null;
	private TweenPosition m_FailedPosition = null;
	private TweenScale	m_ResultScale	= null;
	private TweenScale	m_ClearScale	= null;

	public SearchTreasureBox m_SearchTreasureBox = null;	/** 宝箱 */
	public GameObject	m_TreasureBoxTouch	= null;			/** タッチ範囲に指定されている箱 */
	public GameObject	m_ResultTextTouch	= null;			/** リザルトテキスト用タッチ判定 */

	private float		m_fWaitTime		= 0;			/** 演出終了後、終了するまでの時間 */

	//----------------------
	void Awake()
	{
		mInstance = this;
	}

	/** シーンインスタンス生成 */
	public void Setup()
	{
		// GetComponentInChildren without arguments skips inactive objects, so each effect is
		// switched on only long enough to find its tweens and is then hidden again.
		m_SuccessEffect.SetActive(true);
		m_FailedEffect.SetActive(true);
		m_ResultEffect.SetActive(true);
		m_ClearEffect.SetActive(true);
		
		m_SuccessScale		= m_SuccessEffect.GetComponentInChildren<TweenScale>();
		m_FailedScale		= m_FailedEffect.GetComponentInChildren<TweenScale>();
		m_FailedPosition	= m_FailedEffect.GetComponentInChildren<TweenPosition>();
		m_ResultScale		= m_ResultEffect.GetComponentInChildren<TweenScale>();
		m_ClearScale		= m_ClearEffect.GetComponentInChildren<TweenScale>();

		m_SuccessEffect.SetActive(false);
		m_FailedEffect.SetActive(false);
		m_ResultEffect.SetActive(false);
		m_ClearEffect.SetActive(false);

		// The treasure box is set up with touch disabled; the result-text touch area also starts
		// hidden until enalbeTextTouch runs.
		m_SearchTreasureBox.Setup();
		SetActiveTreasureBoxTouch(false);

		m_ResultTextTouch.SetActive(false);
	}

	/** 失敗演出の開始要求 */
	public void PlayFailed()
	{
		// Clones stay inactive until the matching init state runs on the next UpdateMain call;
		// from then on, UpdateMain must be called every frame to move the sequence forward.
		m_ResultCommonClone = Instantiate(m_ResultCommon) as GameObject;
		m_ResultCommonClone.transform.parent = this.gameObject.transform;
		m_ResultCommonClone.SetActive(false);

		m_ResultLoseClone = Instantiate(m_ResultLose) as GameObject;
		m_ResultLoseClone.transform.parent = this.gameObject.transform;
		m_ResultLoseClone.SetActive(false);

		m_EffectPaperSnow = m_EffectPaperSnowPrefab.GetComponentInChildren<ParticleSystem>();
		m_eState = State.eInitFailed;
	}
	
	/** 失敗演出(トレジャーエンド)の開始要求 */
	public void PlayFailedEnd()
	{
		m_ResultCommonClone = Instantiate(m_ResultCommon) as GameObject;
		m_ResultCommonClone.transform.parent = this.gameObject.transform;
		m_ResultCommonClone.SetActive(false);
		
		m_ResultLoseClone = Instantiate(m_ResultLose) as GameObject;
		m_ResultLoseClone.transform.parent = this.gameObject.transform;
		m_ResultLoseClone.SetActive(false);

		m_EffectPaperSnow = m_EffectPaperSnowPrefab.GetComponentInChildren<ParticleSystem>();
		m_eState = State.eInitFailedEnd;
	}

	/** 引き分け演出の開始要求 */
	public void PlayAbort()
	{
		m_ResultCommonClone = Instantiate(m_ResultCommon) as GameObject;
		m_ResultCommonClone.transform.parent = this.gameObject.transform;
		m_ResultCommonClone.SetActive(false);

		m_ResultAbortClone = Instantiate(m_ResultAbort) as GameObject;
		m_ResultAbortClone.transform.parent = this.gameObject.transform;
		m_ResultAbortClone.SetActive(false);

		m_EffectPaperSnow = m_EffectPaperSnowPrefab.GetComponentInChildren<ParticleSystem>();
		m_eState = State.eInitAbort;
	}

	/** 成功演出の開始要求 */
	public void PlayWin()
	{
		m_ResultCommonClone = Instantiate(m_ResultCommon) as GameObject;
		m_ResultCommonClone.transform.parent = this.gameObject.transform;
		m_ResultCommonClone.SetActive(false);

		m_ResultWinClone = Instantiate(m_ResultWin) as GameObject;
		m_ResultWinClone.transform.parent = this.gameObject.transform;
		m_ResultWinClone.SetActive(false);

		m_EffectPaperSnow = m_EffectPaperSnowPrefab.GetComponentInChildren<ParticleSystem>();
		m_eState = State.eInitWin;
	}

	public void PlayPaperSnow()
	{
		// Stops and removes any earlier snow clone first, so repeated calls never stack particle
		// systems.
		DestroySnowPaper();
			
		m_EffectPaperSnowPrefabClone = Instantiate(m_EffectPaperSnowPrefab) as GameObject;
		m_EffectPaperSnow = m_EffectPaperSnowPrefabClone.GetComponentInChildren<ParticleSystem>();
		// Playback is skipped if the prefab has no ParticleSystem in its hierarchy.
		if (m_EffectPaperSnow != null)
		{
			m_EffectPaperSnow.Play();
		}
	}

	public void StopPaperSnow()
	{
		if (m_EffectPaperSnow != null)
		{
			m_EffectPaperSnow.Stop();
		}
	}

	/** 主処理 */
	public void UpdateMain()
	{
		// Runs exactly one state handler per call; the handlers change m_eState themselves, so a
		// new state takes effect on the next call.
		switch (m_eState)
		{
		case State.eInitFailed:			initFailed();			break;
		case State.eFailedAnim:			failedAnim();			break;
		case State.eWaitFailedEnd:		waitFailedEnd();		break;
	
		case State.eInitFailedEnd:		initFailedEnd();		break;

		case State.eInitAbort:			initAbort();			break;
		case State.eAbortAnim:			abortAnim();			break;
		case State.eWaitAbortEnd:		waitAbortEnd();			break;

		case State.eInitWin:			initWin();				break;
		case State.eWinAnim:			winAnim();				break;
		case State.eWaitWinEnd:			waitWinEnd();			break;

		case State.eNone:			break;
		}
	}

	/** 終了しているかどうか */
	public bool IsEnd()
	{
		// Only the wait handlers set eEnd, after the character message window has closed.
		return m_eState == State.eEnd;
	}
	
	/** 破棄 */
	public void Destroy()
	{
		// Only the clone GameObjects and the snow clone are removed; m_eState and the cached tween
		// references are left as they are.
		DestroySnowPaper();
		
		if (m_ResultCommonClone != null)
		{
			GameObject.Destroy(m_ResultCommonClone);
		}
		if (m_ResultLoseClone != null)
		{
			GameObject.Destroy(m_ResultLoseClone);
		}
		if (m_ResultAbortClone != null)
		{
			GameObject.Destroy(m_ResultAbortClone);
		}
		if (m_ResultWinClone != null)
		{
			GameObject.Destroy(m_ResultWinClone);
		}
	}

	/** 雪の紙吹雪の破棄 */
	public void DestroySnowPaper()
	{
		StopPaperSnow();
			
		if (m_EffectPaperSnowPrefabClone != null)
		{
			GameObject.Destroy(m_EffectPaperSnowPrefabClone);
		}
	}

	/// <summary>
	/// The four Play*Effect methods each show one overlay, rewind its tween, play it forward and
	/// start a numbered sound effect.
	/// </summary>
	public void PlaySuccessEffect()
	{
		m_SuccessEffect.SetActive(true);
		m_SuccessScale.ForceReset(true);
		m_SuccessScale.Play(true);
		SoundManager.Instance.PlaySe(9, 1.0f, 1.0f);	//SE:回想メッセージ表示
		// Setting eNone stops UpdateMain from advancing any result sequence that is still running.
		m_eState = State.eNone;
	}
	
	public void PlayFailedEffect()
	{
		m_FailedEffect.SetActive(true);
		m_FailedScale.ForceReset(true);
		m_FailedScale.Play(true);
		m_FailedPosition.ForceReset(true);
		m_FailedPosition.Play(true);
		SoundManager.Instance.PlaySe(51, 1.0f, 1.0f);	//SE:紙が裂けるような音
		m_eState = State.eNone;
	}
	
	public void PlayResultEffect()
	{
		m_ResultEffect.SetActive(true);
		m_ResultScale.ForceReset(true);
		m_ResultScale.Play(true);
		SoundManager.Instance.PlaySe(43, 1.0f, 1.0f);	//SE:入手ポイント
		m_eState = State.eNone;
	}
	
	public void PlayClearEffect()
	{
		m_ClearEffect.SetActive(true);
		m_ClearScale.ForceReset(true);
		m_ClearScale.Play(true);
		SoundManager.Instance.PlaySe(50, 1.0f, 1.0f);	//SE:クリア
		m_eState = State.eNone;
	}

	public void StopEffect()
	{
		// Hides every overlay and the result-text touch area together with the table's tap text,
		// undoing both the Play*Effect methods and enalbeTextTouch.
		SearchTableManager.Instance.DisableTapText();

		m_SuccessEffect.SetActive(false);
		m_FailedEffect.SetActive(false);
		m_ResultEffect.SetActive(false);
		m_ClearEffect.SetActive(false);

		m_ResultTextTouch.SetActive(false);
	}

	public void PlayTreasureBoxStartToWait()
	{
		m_SearchTreasureBox.PlayStartToWait();
	}

	public void PlayTreasureBoxWaitToEnd()
	{
		m_SearchTreasureBox.PlayWaitToEnd();
	}

	public void StopTreasureBox()
	{
		m_SearchTreasureBox.Stop();
	}

	/** Wait状態かどうか */
	public bool IsWaitTreasureBox()
	{
		return m_SearchTreasureBox.IsWait();
	}

	/** 演出終了状態かどうか */
	public bool IsEndTreasureBox()
	{
		return m_SearchTreasureBox.IsEnd();
	}

	public void ShakeTreasureBox(int count)
	{
		m_SearchTreasureBox.ShakeTreasureBox(count);
	}

	public void TouchOpenTreasureBox(int count)
	{
		m_SearchTreasureBox.TouchOpenTreasureBox(count);
	}

	public void SetActiveTreasureBoxTouch(bool bActive)
	{
		m_TreasureBoxTouch.SetActive(bActive);
	}

	private void OnClickTreasureBox()
	{
		// Clicks count only while the box is in its wait state; otherwise they are ignored.
		if (m_SearchTreasureBox.IsWait())
		{
			if (m_SearchTreasureBox.IsTouchEnd())
			{
				Debug.Log("TouchEnd");
				// Any non-zero result_status counts as a win: 1 or 2 lead to PlayWaitToEnd, and 0
				// leads to PlayFlashToEnd.
				bool bWin = UserDataManager.Instance.GetSearchManager().SearchResultData.result_status == 0 ? false : true;
				if (bWin)
				{
					m_SearchTreasureBox.PlayWaitToEnd();
				}
				else
				{
					m_SearchTreasureBox.PlayFlashToEnd();
				}
			}
			else
			{
				// Before the box reports touch-end, each click only shakes it.
				m_SearchTreasureBox.Shake();
			}		
		}
	}

	/// <summary>
	/// Ends the Failed sequence at once with the same steps failedAnim uses on finish, except that
	/// auto-close is not switched back on. It needs m_ResultRoot and the Lose clone, so initFailed
	/// or initFailedEnd must already have run.
	/// </summary>
	public void CloseFailed()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultLoseClone.GetComponent<SearchBattleResultEffect>();
							
		effectScrollController.Deactivate();
		effectScrollController.PauseOff();

		m_ResultRoot.SetActive(false);
		effectBattleResult.Deactivate();

		// 待たせる
		m_eState = State.eWaitFailedEnd;
	}

	/// <summary>
	/// Activates both clones and gives each the Lose outcome. It builds the message with the
	/// commander name of the reward deck in place of STR1, and then enters the animation phase.
	/// </summary>
	private void initFailed()
	{
		m_ResultCommonClone.SetActive(true);
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		effectScrollController.SetParams(GameServer.eBattleResult.Lose, BattleUtil.eCorps.East, false);
		
		m_ResultLoseClone.SetActive(true);
		SearchBattleResultEffect effectBattleResult = m_ResultLoseClone.GetComponent<SearchBattleResultEffect>();
		effectBattleResult.SetParams(GameServer.eBattleResult.Lose, false);

		RDHTypes.SearchRewardData searchRewardData = UserDataManager.Instance.GetSearchManager().SearchRewardData;

		string message = GameMessage.Get(GameMessage.eID.SearchText_Failed_Text
									   , GameMessage.eKeyword.STR1
									   , UserDataManager.Instance.GetPlayerDataManager().GetCommanderName(searchRewardData.deck_id)
									   );

		CharaMessage.Instance.SetUp(message, 0.4f);

		// With auto-close off, the battle effect closes only when the message answer reaches eEnd
		// after frame 60, not at frame 180.
		effectBattleResult.SetAutoClose(false);
		m_ResultRoot = effectBattleResult.m_root;

		m_fWaitTime = 0;
		m_eState = State.eFailedAnim;
	}
	
	private void failedAnim()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultLoseClone.GetComponent<SearchBattleResultEffect>();

		// Whichever of the two effects reports finished first ends the phase.
		if (effectScrollController.finished
		||  effectBattleResult.finished)
		{
			effectScrollController.Deactivate();
			effectScrollController.PauseOff();
			
			m_ResultRoot.SetActive(false);

			// Auto-close is switched back on before Deactivate runs.
			effectBattleResult.SetAutoClose(true);
			effectBattleResult.Deactivate();

			// 待たせる
			m_eState = State.eWaitFailedEnd;
		}
	}

	private void waitFailedEnd()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultLoseClone.GetComponent<SearchBattleResultEffect>();

		// The effects are destroyed only after the message window has fully closed, so the text is
		// never left without its background.
		if (CharaMessage.Instance.GetWindowState() == CharaMessage.eWindowState.eClose)
		{
			effectScrollController.Destroy();
			effectBattleResult.Destroy();

			m_eState = State.eEnd;
		}
	}

	/// <summary>
	/// Same flow as initFailed, but with the Draw outcome, the Abort clone and a message without
	/// keywords.
	/// </summary>
	private void initAbort()
	{
		m_ResultCommonClone.SetActive(true);
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		effectScrollController.SetParams(GameServer.eBattleResult.Draw, BattleUtil.eCorps.East, false);

		m_ResultAbortClone.SetActive(true);
		SearchBattleResultEffect effectBattleResult = m_ResultAbortClone.GetComponent<SearchBattleResultEffect>();
		effectBattleResult.SetParams(GameServer.eBattleResult.Draw, false);

		RDHTypes.SearchRewardData searchRewardData = UserDataManager.Instance.GetSearchManager().SearchRewardData;

		string message = GameMessage.Get(GameMessage.eID.SearchText_Abort_Text);

		CharaMessage.Instance.SetUp(message, 0.4f);

		effectBattleResult.SetAutoClose(false);
		m_ResultRoot = effectBattleResult.m_root;

		m_fWaitTime = 0;
		m_eState = State.eAbortAnim;
	}
	
	private void abortAnim()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultAbortClone.GetComponent<SearchBattleResultEffect>();

		if (effectScrollController.finished
		||  effectBattleResult.finished)
		{
			effectScrollController.Deactivate();
			effectScrollController.PauseOff();
			
			m_ResultRoot.SetActive(false);

			effectBattleResult.SetAutoClose(true);
			effectBattleResult.Deactivate();

			// 待たせる
			m_eState = State.eWaitAbortEnd;
		}
	}

	private void waitAbortEnd()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultAbortClone.GetComponent<SearchBattleResultEffect>();

		if (CharaMessage.Instance.GetWindowState() == CharaMessage.eWindowState.eClose)
		{
			effectScrollController.Destroy();
			effectBattleResult.Destroy();

			m_eState = State.eEnd;
		}
	}

	/// <summary>
	/// Uses the Lose clone with the end-of-treasure message, then jumps to eFailedAnim, so it
	/// shares failedAnim and waitFailedEnd.
	/// </summary>
	private void initFailedEnd()
	{
		m_ResultCommonClone.SetActive(true);
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		effectScrollController.SetParams(GameServer.eBattleResult.Lose, BattleUtil.eCorps.East, false);
		
		m_ResultLoseClone.SetActive(true);
		SearchBattleResultEffect effectBattleResult = m_ResultLoseClone.GetComponent<SearchBattleResultEffect>();
		effectBattleResult.SetParams(GameServer.eBattleResult.Lose, false);

		RDHTypes.SearchRewardData searchRewardData = UserDataManager.Instance.GetSearchManager().SearchRewardData;

		string message = GameMessage.Get(GameMessage.eID.SearchText_Failed_End_Text);

		CharaMessage.Instance.SetUp(message, 0.4f);

		effectBattleResult.SetAutoClose(false);
		m_ResultRoot = effectBattleResult.m_root;

		m_fWaitTime = 0;
		m_eState = State.eFailedAnim;
	}

	/// <summary>
	/// Same flow as initFailed, but with the Win outcome, the Win clone and the win message, which
	/// also takes the commander name.
	/// </summary>
	private void initWin()
	{
		m_ResultCommonClone.SetActive(true);
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		effectScrollController.SetParams(GameServer.eBattleResult.Win, BattleUtil.eCorps.East, false);

		m_ResultWinClone.SetActive(true);
		SearchBattleResultEffect effectBattleResult = m_ResultWinClone.GetComponent<SearchBattleResultEffect>();
		effectBattleResult.SetParams(GameServer.eBattleResult.Win, false);

		RDHTypes.SearchRewardData searchRewardData = UserDataManager.Instance.GetSearchManager().SearchRewardData;

		string message = GameMessage.Get(GameMessage.eID.SearchText_Win_Text
									   , GameMessage.eKeyword.STR1
									   , UserDataManager.Instance.GetPlayerDataManager().GetCommanderName(searchRewardData.deck_id)
									   );

		CharaMessage.Instance.SetUp(message, 0.4f);
		
		effectBattleResult.SetAutoClose(false);
		m_ResultRoot = effectBattleResult.m_root;

		m_fWaitTime = 0;
		m_eState = State.eWinAnim;
	}
	
	private void winAnim()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultWinClone.GetComponent<SearchBattleResultEffect>();

		if (effectScrollController.finished
		||  effectBattleResult.finished)
		{
			effectScrollController.Deactivate();
			effectScrollController.PauseOff();

			m_ResultRoot.SetActive(false);

			effectBattleResult.SetAutoClose(true);
			effectBattleResult.Deactivate();

			// 待たせる
			m_eState = State.eWaitWinEnd;
		}
	}

	private void waitWinEnd()
	{
		SearchResultScrollController effectScrollController = m_ResultCommonClone.GetComponent<SearchResultScrollController>();
		SearchBattleResultEffect effectBattleResult = m_ResultWinClone.GetComponent<SearchBattleResultEffect>();

		if (CharaMessage.Instance.GetWindowState() == CharaMessage.eWindowState.eClose)
		{
			effectScrollController.Destroy();
			effectBattleResult.Destroy();

			m_eState = State.eEnd;
		}
	}

	private void CallbackEndText()
	{
		// Hands input over from the treasure box to the result text.
		enalbeTextTouch();
	}

	private void enalbeTextTouch()
	{
		// Disabling the box's touch area first means a tap now reaches only the result text.
		m_TreasureBoxTouch.SetActive(false);

		SearchTableManager.Instance.EnableTapText(SearchTableManager.RESULT_EFFECT_TAP_POS);
		m_ResultTextTouch.SetActive(true);
	}
	


	/// <summary>
	/// eTextEnd has no handler in UpdateMain, so the state holds until a new Play* request; callers
	/// detect it through IsTextEnd.
	/// </summary>
	private void OnClickResultText()
	{
		// 終了
		m_eState = State.eTextEnd;
	}

	public bool IsTextEnd()
	{
		return m_eState == State.eTextEnd;
	}

	public void PlayFlashOut()
	{
		// The flash methods pass straight to the treasure box, with no change to m_eState.
		m_SearchTreasureBox.PlayFlashOut();
	}

	public void PlayFlashIn()
	{
		m_SearchTreasureBox.PlayFlashIn();
	}
}
