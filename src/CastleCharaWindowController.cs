/*
 * Drives a castle dialog window with a companion character and up to two buttons, and reports the
 * player's choice back to the caller. Each frame the owner calls UpdateMain, which runs the
 * opening sequence in a fixed order: window frame, then character entrance, then buttons, then a
 * button glow. It also steps the reward gauge count-up animations. A typical caller fills content
 * with SetMissionID, SetSearchID or SetLocationInfo, picks a layout with SetDispState, opens with
 * Disp, and then polls GetWindowState and GetAnswer. The button click handlers only record an
 * answer, so GetAnswer is how a choice reaches the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 城内キャラクター付きの汎用ウィンドウ
/// </summary>
public class CastleCharaWindowController : MonoBehaviour
{
	/// <summary>
	/// Answer recorded by the click handlers and handed out once through GetAnswer; eNone means
	/// nothing has been chosen since the last read, Disp or Hide.
	/// </summary>
	public enum eAnswer
	{
		eNone = 0,

		eDetail,	// 詳細を見る
		eConfirm,	// 確認する
		eClose,	// 閉じる
		eGetReward,	// 報酬を受け取る
		eCancelReward,	// 報酬を受け取らない
		eTweet,	// つぶやく
		eCancelTweet,	// つぶやかない
		eTweetTwitter,	// つぶやく(Twitter)
		eTweetFaceBook,	// つぶやく(FaceBook)
		eSearchContinue,// 捜索継続
		eSearchCancel,	// 捜索中止
		eSearchGetReward,	// 報酬を受け取る
		eSearchStart,// 捜索開始
	}

	/// <summary>
	/// Layout selector: SetDispState toggles panels, button colours and button text for each value,
	/// the click handlers map clicks to answers by it, and UpdateMain uses it to decide which
	/// buttons appear once the entrance ends.
	/// </summary>
	public enum eDispState
	{
		eMessage,
		eLevelUpBuilding,	// レベルアップによる建物開放
		eMissionDetail,	// ミッションの詳細
		eMissionClearConfirm,// ミッションクリア確認
		eMissionDispAnim,// ミッション完了時アニメ
		eMissionTweetConfirm,	// ミッションクリアのつぶやき確認
		eMissionListTweetConfirm,	// ミッションクリアのつぶやき確認
		eMissionTweetSelect,	// ミッションクリアのつぶやき種類選択
		eLocationBuilding,	// 位置情報登録による建物開放
		eLocationRewardDisp,	// 位置情報登録による報酬獲得
		eLocationDispAnim,// 位置情報登録時アニメ
		eLocationTweetConfirm,	// 位置情報報酬のつぶやき確認
		eLocationTweetSelect,	// 位置情報報酬のつぶやき種類選択
		eSearchGetCard,	// 捜索成功した報酬乗媒体を入手した直後
		eSearchStartConfirm,	// 捜索開始
		eSearchEnd,	// 捜索結果
	}

	/// <summary>
	/// Step of the opening sequence that UpdateMain is waiting on; eIdle means no opening is in
	/// progress.
	/// </summary>
	private enum eTweenState
	{
		eIdle = 0,
		eWindow,
		eJiJi,
		eButton,
	}

	/// <summary>
	/// Lifecycle that callers poll: Disp sets eOpening, UpdateMain moves it to eOpen, Hide sets
	/// eClosing, and UpdateMain moves it to eClose once the inner window reports closed.
	/// </summary>
	public enum eWindowState
	{
		eOpening = 0,	// 開いている途中
		eOpen,

		eClosing,	// 閉じている途中
		eClose,
	}

	/// <summary>
	/// Length in seconds of the gauge count-up, measured after the fixed 0.3 second delay used in
	/// both gauge updaters.
	/// </summary>
	private const float ANIMATION_TIME_REWARD = 0.5f;
	
	/// <summary>
	/// Only advanced by UpdateMain while m_WindowState is eOpening.
	/// </summary>
	private eTweenState m_TweenState = eTweenState.eIdle;
	private eWindowState m_WindowState = eWindowState.eClose;
	/// <summary>
	/// Read by UpdateMain at the eWindow and eJiJi steps, so it must be set before the opening
	/// reaches those steps.
	/// </summary>
	private eDispState m_DispState = eDispState.eMessage;
	/// <summary>
	/// One-shot result slot; cleared by GetAnswer, Disp and Hide.
	/// </summary>
	private eAnswer m_Answer = eAnswer.eNone;

	/// <summary>
	/// Copied into the tweet input only when SetDispState enters a tweet layout, so SetMissionID or
	/// SetLocationInfo has to run before that call.
	/// </summary>
	private string m_DefaultTweetText = string.Empty;

	/// <summary>
	/// Shown or hidden per layout, and given an expression through ChangeEmissionAddEvent.
	/// </summary>
	public CharaDispController m_Chara;	// 娘キャラ

	// ダイアログ
	public CommonWindowController m_Window;
	/// <summary>
	/// Title row; SetMissionID, SetSearchFailed and SetLocationInfo turn it on, and the message,
	/// building, card and search layouts turn it off again.
	/// </summary>
	public GameObject m_TitleObject;
	public UILabel m_LabelTitle;
	/// <summary>
	/// Panel holding m_BuildingContents, used by the building-unlock layouts.
	/// </summary>
	public GameObject m_BuildingObject;
	public UILabel m_LabelBuildingText;
	public LevelUpRewardBuildContents m_BuildingContents;
	/// <summary>
	/// Carries a SearchCardController that SetSearchCardList, PlaySearchCardAnim and
	/// IsEndSearchCardAnim reach through GetComponent.
	/// </summary>
	public GameObject m_CardObject;
	public GameObject m_MessageObject;
	public UILabel m_LabelMessage;
	/// <summary>
	/// Tweet panel whose input m_InputTweetText is reset to m_DefaultTweetText on entering a tweet
	/// layout and read back by GetTweetText.
	/// </summary>
	public GameObject m_TweetObject;
	public UIInput m_InputTweetText;
	/// <summary>
	/// Mission reward panel whose gauges and labels are filled by SetMissionID and then animated by
	/// UpdateRewardGageAnim.
	/// </summary>
	public GameObject m_MissionDetailObject;
	public CommonGageController m_GageRyo;
	public UILabel m_LabelMissionRyoNum;
	public UILabel m_LabelMissionRyoAddNum;
	public CommonGageController m_GageKome;
	public UILabel m_LabelMissionKomeNum;
	public UILabel m_LabelMissionKomeAddNum;
	public UILabel m_LabelMissionHoujuNum;
	public UILabel m_LabelMissionHoujuAddNum;
	public UILabel m_LabelMissionEXPNum;
	public UILabel m_LabelMissionItem;
	/// <summary>
	/// Location reward panel, animated by UpdateLocationRewardGageAnim.
	/// </summary>
	public GameObject m_LocationRewardObject;
	public CommonGageController m_LocationGageRyo;
	public UILabel m_LabelLocationRyoNum;
	public UILabel m_LabelLocationRyoAddNum;
	public UILabel m_LabelLocationGachaPNum;
	public UILabel m_LabelLocationGachaPAddNum;
	/// <summary>
	/// Close button; OnClickCloseButton records eClose regardless of layout.
	/// </summary>
	public UIButton m_ButtonClose;
	public UIButton m_ButtonLeft;
	public UISprite m_SpriteLeftButtonBack;
	public UISprite m_SpriteLeftButtonText;
	public UISprite m_SpriteTwitter;
	/// <summary>
	/// Hidden on every SetDispState call and turned on by nothing in this class.
	/// </summary>
	public UISprite m_SpriteSearchContinue;
	public UILabel m_ButtonLeftLabel;
	public UIButton m_ButtonRight;
	public UISprite m_SpriteRightButtonBack;
	public UISprite m_SpriteRightButtonText;
	public UISprite m_SpriteFaceBook;
	public UISprite m_SpriteSearchCancel;
	public UILabel m_ButtonRightLabel;

	// ************
	// 報酬獲得アニメ
	// ************
	private float m_RewardAnimationTime = 0;
	/// <summary>
	/// Set by BeginRewardGageAnimation and cleared by UpdateRewardGageAnim once the count-up
	/// reaches its end.
	/// </summary>
	private bool m_bRewardAnimate = false;
	/// <summary>
	/// Same as m_bRewardAnimate but for the location panel; both animations share
	/// m_RewardAnimationTime.
	/// </summary>
	private bool m_bLocationRewardAnimate = false;
	/// <summary>
	/// Player level captured by the SetUp methods; the gauge updaters take the gauge maxima from
	/// it.
	/// </summary>
	private int m_CurrentLv;
	private int m_CurrentRyoNum;
	private int m_NextRyoNum;
	private int m_CurrentKomeNum;
	private int m_NextKomeNum;
	/// <summary>
	/// Start and end values of the third mission reward counter, which is shown only as a number
	/// and has no gauge or clamp.
	/// </summary>
	private int m_CurrentHoujuNum;
	private int m_NextHoujuNum;
	// 位置情報用
	private int m_CurrentGachaPNum;
	/// <summary>
	/// Target for the location gacha point counter, which is shown as a number only.
	/// </summary>
	private int m_NextGachaPNum;

	// ************
	// Tween
	// ************
	private bool m_bTweenJiji = false;	// もじもじ
	/// <summary>
	/// True from StartTweenRightButton until OnTweenEndRightButton; UpdateMain waits in eButton
	/// until both button flags are false.
	/// </summary>
	private bool m_bTweenRightButton = false;	// 右ボタン
	private bool m_bTweenLeftButton = false;	// 左ボタン

	/// <summary>
	/// Turned on only in the two building-unlock layouts and off in the others that set it.
	/// </summary>
	public GameObject m_TouchSencer = null;
	/// <summary>
	/// Set by OnLongTouchCardIcon and returned by GetCardIcon.
	/// </summary>
	public GameObject m_CardIcon = null;

	// シングルトンアクセス用
	public static CastleCharaWindowController mInstance = null;
	/// <summary>
	/// Returns whichever instance last ran Awake, or null before any has.
	/// </summary>
	public static CastleCharaWindowController Instance
	{
		get
		{
			return mInstance;
		}
	}

	/// <summary>
	/// Registers this object as the shared instance; a later instance replaces it.
	/// </summary>
	void Awake()
	{
		mInstance = this;
	}

	// ウィンドウの状態取得
	public eWindowState GetWindowState()
	{
		return m_WindowState;
	}

	// ボタンの選択結果を取得(取得するとNoneになるぜ
	public eAnswer GetAnswer()
	{
		// Reads and clears the answer in one step, so a second call in the same frame returns
		// eNone.
		eAnswer answer = m_Answer;
		m_Answer = eAnswer.eNone;
		return answer;
	}
	/// <summary>
	/// Prepares the character and starts with both buttons hidden; UpdateMain shows them later.
	/// </summary>
	public void Setup()
	{
		m_Chara.Setup();

		m_ButtonLeft.gameObject.SetActive(false);
		m_ButtonRight.gameObject.SetActive(false);
		return;
	}
	/// <summary>
	/// Advances both gauge animations if they are flagged, then the opening steps and the closing
	/// check. Each opening step only moves on when the thing it waits for has finished, so a full
	/// opening takes several frames. The owner must call this every frame, or the window never
	/// reaches eOpen or eClose.
	/// </summary>
	public void UpdateMain()
	{
		// うぃんどうの状態更新
		if (m_bRewardAnimate)
		{
			UpdateRewardGageAnim();
		}
		if(m_bLocationRewardAnimate)
		{
			UpdateLocationRewardGageAnim();
		}
		// Opening order: inner window fully open, then character tween, then button tweens, then
		// the glow; each waits on the previous one.
		if (m_WindowState == eWindowState.eOpening)
		{
			switch (m_TweenState)
			{
				// ひらからとりあえず中身だす
				case eTweenState.eWindow:
					// Waits for the inner CommonWindowController to finish its own open animation
					// before showing any content.
					if (m_Window.GetWindowState() == CommonWindowController.eWindowState.eOpen)
					{
						// レアレベルアップ時はCharaは表示なし
						if (m_DispState != eDispState.eLevelUpBuilding &&
							m_DispState != eDispState.eLocationBuilding &&
							m_DispState != eDispState.eSearchGetCard)
						{
							// The building and card layouts keep the character hidden and start no
							// character tween, so m_bTweenJiji stays false and the next step
							// passes on the following frame.
							m_Chara.Disp();
							StartTweenJiJi();
						}
						// Moves to eJiJi even when no character tween was started.
						m_TweenState = eTweenState.eJiJi;
						// Scrolls the unlock list back to its start each time the window opens.
						m_BuildingContents.m_DraggablePanel.ResetPosition();
					}
					break;

				// ボタンも開く
				case eTweenState.eJiJi:
					// Button visibility is decided here from m_DispState, because Disp hid both
					// buttons. These two lists, not the SetActive calls in SetDispState, decide
					// what the player sees after an opening. The left button appears only for
					// mission clear confirm, the three tweet confirm layouts and search start
					// confirm. The right button appears in every layout except the building, card,
					// message and the two animation-only layouts.
					if (m_bTweenJiji == false)
					{
						// ボタン表示
						if( m_DispState != eDispState.eLevelUpBuilding &&
							m_DispState != eDispState.eLocationBuilding &&
							m_DispState != eDispState.eMessage &&
							m_DispState != eDispState.eMissionDetail &&
							m_DispState != eDispState.eMissionDispAnim &&
							m_DispState != eDispState.eLocationRewardDisp &&
							m_DispState != eDispState.eLocationDispAnim &&
							m_DispState != eDispState.eLocationTweetSelect &&
							m_DispState != eDispState.eMissionTweetSelect &&
							m_DispState != eDispState.eSearchGetCard &&
							m_DispState != eDispState.eSearchEnd)
						{
							// Activating the button before starting its tween lets the tween run
							// on a visible object.
							m_ButtonLeft.gameObject.SetActive(true);
							StartTweenLeftButton();
						}

						// レアレベルアップ時はボタン無し
						if( m_DispState != eDispState.eLevelUpBuilding &&
							m_DispState != eDispState.eLocationBuilding &&
							m_DispState != eDispState.eMessage &&
							m_DispState != eDispState.eMissionDispAnim &&
							m_DispState != eDispState.eLocationDispAnim && 
							m_DispState != eDispState.eSearchGetCard)
						{
							m_ButtonRight.gameObject.SetActive(true);
							StartTweenRightButton();
						}

						// Moves on even if neither button was shown; both flags are then false and
						// the glow step runs at once.
						m_TweenState = eTweenState.eButton;
					}
					break;

				// 光る
				case eTweenState.eButton:
					// Both entrance tweens have finished; the glow is restarted on both buttons,
					// whether or not they are visible.
					if (m_bTweenLeftButton == false && m_bTweenRightButton == false)
					{
						CastleMainManager.ResetTween(m_ButtonLeft.gameObject, true, 52);
						CastleMainManager.PlayTweenLight(m_ButtonLeft.gameObject, true, 52);
						CastleMainManager.ResetTween(m_ButtonRight.gameObject, true, 52);
						CastleMainManager.PlayTweenLight(m_ButtonRight.gameObject, true, 52);

						// Only here does the window become eOpen, so callers polling
						// GetWindowState see eOpen after the glow starts.
						m_TweenState = eTweenState.eIdle;
						m_WindowState = eWindowState.eOpen;
					}
					break;
			}
		}

		// Closing finishes only after the inner window reports fully closed; SetWindowStateClose
		// forces eClose without waiting.
		if (m_WindowState == eWindowState.eClosing)
		{
			if (m_Window.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_WindowState = eWindowState.eClose;
			}
		}
	}

	// 報酬獲得アニメ更新
	void UpdateRewardGageAnim()
	{
		//--- 数値 ---
		// Factor決定
		float factor = m_RewardAnimationTime - 0.3f;
		// Worked example: at accumulated time 0.55, factor is (0.55 - 0.3) / 0.5 = 0.5; before 0.3
		// the clamp holds it at 0, and from 0.8 onwards it is 1.
		factor /= ANIMATION_TIME_REWARD;
		factor = Mathf.Clamp01(factor);
		// Reaching 1 stops the animation; this call still draws the final values before the flag
		// is checked again.
		if (factor >= 1.0f)
		{
			factor = 1.0f;
			m_bRewardAnimate = false;
		}
		
		// Gauge maxima come from the level captured at setup, not the level at the time of
		// drawing.
		LevelParam.Element level = LevelParam.Get(m_CurrentLv);

		// 米
		int currentValue = (int)Mathf.Lerp(m_CurrentKomeNum, m_NextKomeNum, factor);
		// Worked example: with current 100, next 300 and factor 0.5, Lerp gives 200, which is then
		// clamped to 0..food_max. The gauge fill is that value divided by food_max.
		currentValue = Mathf.Clamp(currentValue, 0, level.food_max);
		m_GageKome.AdjustSize((float)currentValue / level.food_max);
		m_LabelMissionKomeNum.text = currentValue.ToString();
		{
			// The "+" label shrinks from the full reward to 0: with a reward of 200 and factor 0.5
			// it shows +100, and at factor 1 it shows +0.
			int increase = (int)Mathf.Lerp(m_NextKomeNum - m_CurrentKomeNum, 0, factor);
			m_LabelMissionKomeAddNum.text = "+" + increase.ToString();
		}
		// 両
		currentValue = (int)Mathf.Lerp(m_CurrentRyoNum, m_NextRyoNum, factor);
		currentValue = Mathf.Clamp(currentValue, 0, level.trade_max);
		m_GageRyo.AdjustSize((float)currentValue / level.trade_max);
		m_LabelMissionRyoNum.text = currentValue.ToString();
		{
			int increase = (int)Mathf.Lerp(m_NextRyoNum - m_CurrentRyoNum, 0, factor);
			m_LabelMissionRyoAddNum.text = "+" + increase.ToString();
		}

		// 報奨品
		currentValue = (int)Mathf.Lerp(m_CurrentHoujuNum, m_NextHoujuNum, factor);
		m_LabelMissionHoujuNum.text = currentValue.ToString();
		{
			// Unlike the two gauged counters, the remaining amount here is the target minus the
			// shown value, so it reaches +0 together with the number.
			int increase = m_NextHoujuNum - currentValue;
			m_LabelMissionHoujuAddNum.text = "+" + increase.ToString();
		}

		// 更新
		m_RewardAnimationTime += Time.deltaTime;
	}

	// 報酬獲得アニメ更新
	void UpdateLocationRewardGageAnim()
	{
		//--- 数値 ---
		// Factor決定
		float factor = m_RewardAnimationTime - 0.3f;
		// Same timing as UpdateRewardGageAnim: a 0.3 second delay, then 0.5 seconds of count-up.
		factor /= ANIMATION_TIME_REWARD;
		factor = Mathf.Clamp01(factor);
		if (factor >= 1.0f)
		{
			factor = 1.0f;
			m_bLocationRewardAnimate = false;
		}

		// Same gauge maxima rule as the mission animation, using the level captured at setup.
		LevelParam.Element level = LevelParam.Get(m_CurrentLv);

		// 両
		int currentValue = (int)Mathf.Lerp(m_CurrentRyoNum, m_NextRyoNum, factor);
		// The displayed value is clamped to trade_max before filling the gauge, so the gauge stops
		// at full even if the target is higher.
		currentValue = Mathf.Clamp(currentValue, 0, level.trade_max);
		m_LocationGageRyo.AdjustSize((float)currentValue / level.trade_max);
		m_LabelLocationRyoNum.text = currentValue.ToString();
		{
			int increase = (int)Mathf.Lerp(m_NextRyoNum - m_CurrentRyoNum, 0, factor);
			m_LabelLocationRyoAddNum.text = "+" + increase.ToString();
		}

		// 召喚P
		currentValue = (int)Mathf.Lerp(m_CurrentGachaPNum, m_NextGachaPNum, factor);
		// Gacha points have no gauge and no clamp; the label shows the interpolated value and the
		// remainder up to the target.
		m_LabelLocationGachaPNum.text = currentValue.ToString();
		{
			int increase = m_NextGachaPNum - currentValue;
			m_LabelLocationGachaPAddNum.text = "+" + increase.ToString();
		}
		
		// 更新
		m_RewardAnimationTime += Time.deltaTime;
	}

	/// <summary>
	/// Takes the event-character flag from the mission element; a null element is treated as a
	/// non-event character.
	/// </summary>
	public void SetDispState(eDispState state, MissionParam.Element elem)
	{
		if (elem != null)
		{
			SetDispState(state, elem.IsEventChara());
		}
		else
		{
			SetDispState(state, false);
		}
	}
	// 表示状態切り替え
	public void SetDispState(eDispState state, bool bEvent = false)
	{
		// Stored first so the click handlers and UpdateMain act on the new layout.
		m_DispState = state;
		// The search sprites and text labels are hidden on every call, so each layout only turns
		// on what it needs.
		m_SpriteSearchContinue.gameObject.SetActive(false);
		m_SpriteSearchCancel.gameObject.SetActive(false);
		m_ButtonLeftLabel.gameObject.SetActive(false);
		m_ButtonRightLabel.gameObject.SetActive(false);
		// Both buttons get the standard click sound here; only search start confirm swaps the left
		// one.
		var leftSE = m_ButtonLeft.GetComponent<UIButtonSound>();
		var rightSE = m_ButtonRight.GetComponent<UIButtonSound>();
		// デフォルト
		leftSE.audioClip = SoundManager.Instance.GetAudioClip((int)SoundManager.eSE.SYSTEM_BUTTON01);
		rightSE.audioClip = SoundManager.Instance.GetAudioClip((int)SoundManager.eSE.SYSTEM_BUTTON01);
		// Each case sets the visibility of every content panel, so no panel from the previous
		// layout stays visible. Button visibility set here is replaced by Disp and UpdateMain, but
		// colours, text sprites and sounds set here persist.
		switch(state)
		{
			// Plain message layout: character shown, only the message panel shown, no buttons and
			// no title.
			case eDispState.eMessage:

				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(true);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// タイトル無
				m_TitleObject.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);
				break;
			// Unlock list without a character; the close button and touch sensor are the way out,
			// and the text above the list is cleared.
			case eDispState.eLevelUpBuilding:
				m_Chara.Hide(); // 非表示

				// Setup runs before the list is shown; the ID lists come from SetBuildingIDList
				// and its siblings, or from SetMissionID and SetSearchID.
				m_BuildingContents.Setup();
				m_LabelBuildingText.text = string.Empty;
				m_BuildingObject.SetActive(true);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(true);
				m_TouchSencer.SetActive(true);
				// タイトル無
				m_TitleObject.SetActive(false);
				m_BuildingContents.m_DraggablePanel.ResetPosition();
				break;
			// Same as the level-up layout except for the fixed explanatory text about the unlock.
			case eDispState.eLocationBuilding:
				m_Chara.Hide(); // 非表示

				m_BuildingContents.Setup();
				m_LabelBuildingText.text = "特産品を獲得したことにより、\n以下の建物が開放されました。";
				m_BuildingObject.SetActive(true);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(true);
				m_TouchSencer.SetActive(true);
				// タイトル無
				m_TitleObject.SetActive(false);
				m_BuildingContents.m_DraggablePanel.ResetPosition();
				break;
			// Mission detail: normal expression and the mission panel. In the opening only the
			// right button appears, which answers eConfirm.
			case eDispState.eMissionDetail:
				// Text sprites may have been hidden by a tweet select layout, so they are turned
				// back on here.
				m_SpriteRightButtonText.cachedGameObject.SetActive(true);

				// エモーション変更
				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eNormal, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(true);
				// 「詳しく見る」ボタンのみ表示
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(true);
				// Colour is set both as the button's default and on the background sprite, and
				// UpdateColor applies it at once.
				m_ButtonRight.defaultColor = Color.white;
				m_ButtonRight.UpdateColor(true, true);
				m_SpriteRightButtonBack.color = Color.white;
				m_SpriteRightButtonText.spriteName = "UI_main_text_112";
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);
				break;
			// Location reward: happy expression and the location panel; the right button answers
			// eGetReward.
			case eDispState.eLocationRewardDisp:
				m_SpriteRightButtonText.cachedGameObject.SetActive(true);

				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(true);
				m_MissionDetailObject.SetActive(false);
				// 「報酬獲得」ボタンのみ表示
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(true);
				m_ButtonRight.defaultColor = Color.white;
				m_ButtonRight.UpdateColor(true, true);
				m_SpriteRightButtonBack.color = Color.white;
				m_SpriteRightButtonText.spriteName = "UI_main_text_128";
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);
				break;
			// Mission clear confirm: both buttons, left in cyan answering eGetReward, right in
			// white answering eCancelReward.
			case eDispState.eMissionClearConfirm:
				m_SpriteLeftButtonText.cachedGameObject.SetActive(true);
				m_SpriteRightButtonText.cachedGameObject.SetActive(true);

				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(true);
				// 「報酬獲得」「報酬を受け取らない」
				m_ButtonLeft.gameObject.SetActive(true);
				// The left button takes the same text sprite that the location reward layout puts
				// on its right button.
				m_ButtonLeft.defaultColor = Color.cyan;
				m_ButtonLeft.UpdateColor(true, true);
				m_SpriteLeftButtonBack.color = Color.cyan;
				m_SpriteLeftButtonText.spriteName = "UI_main_text_128";
				m_ButtonRight.gameObject.SetActive(true);
				m_ButtonRight.defaultColor = Color.white;
				m_ButtonRight.UpdateColor(true, true);
				m_SpriteRightButtonBack.color = Color.white;
				m_SpriteRightButtonText.spriteName = "UI_main_text_112";
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);
				break;
			// Animation-only layouts: no buttons, and only the reward panel for the matching
			// source (mission or location) is shown while a gauge animation plays.
			case eDispState.eMissionDispAnim:
			case eDispState.eLocationDispAnim:
				// ボタン類はすべて非表示
				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				// The boolean comparisons pick the panel directly from the state, so one case
				// serves both sources.
				m_LocationRewardObject.SetActive(state == eDispState.eLocationDispAnim); // 位置情報の場合だけ利用
				m_MissionDetailObject.SetActive(state == eDispState.eMissionDispAnim); // ミッションの場合だけ利用
				// ボタン無
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				break;
			// Tweet confirm for a mission or location reward: the reward panel stays visible and
			// both buttons are shown; left answers eCancelTweet and right answers eTweet.
			case eDispState.eMissionTweetConfirm:
			case eDispState.eLocationTweetConfirm:
				m_SpriteLeftButtonText.cachedGameObject.SetActive(true);
				m_SpriteRightButtonText.cachedGameObject.SetActive(true);

				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(state == eDispState.eLocationTweetConfirm);
				m_MissionDetailObject.SetActive(state == eDispState.eMissionTweetConfirm);
				// 「つぶやく」「つぶやかない」ボタンのみ表示
				m_ButtonLeft.gameObject.SetActive(true);
				m_ButtonLeft.defaultColor = Color.white;
				m_ButtonLeft.UpdateColor(true, true);
				m_SpriteLeftButtonBack.color = Color.white;
				m_SpriteLeftButtonText.spriteName = "UI_main_text_112";
				m_ButtonRight.gameObject.SetActive(true);
				m_ButtonRight.defaultColor = Color.cyan;
				m_ButtonRight.UpdateColor(true, true);
				m_SpriteRightButtonBack.color = Color.cyan;
				m_SpriteRightButtonText.spriteName = "UI_main_text_129";
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);
				break;

			// Tweet confirm from the mission list: shows the editable tweet panel instead of the
			// reward panel, and resets its text to m_DefaultTweetText.
			case eDispState.eMissionListTweetConfirm:
				m_SpriteLeftButtonText.cachedGameObject.SetActive(true);
				m_SpriteRightButtonText.cachedGameObject.SetActive(true);

				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(true);
				// Any text the player typed earlier is replaced on every entry into this layout.
				m_InputTweetText.text = m_DefaultTweetText;
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);	
				//「つぶやく」「つぶやかない」ボタンのみ表示
				m_ButtonLeft.gameObject.SetActive(true);
				m_ButtonLeft.defaultColor = Color.white;
				m_ButtonLeft.UpdateColor(true, true);
				m_SpriteLeftButtonBack.color = Color.white;
				m_SpriteLeftButtonText.spriteName = "UI_main_text_112";
				m_ButtonRight.gameObject.SetActive(true);
				m_ButtonRight.defaultColor = Color.cyan;
				m_ButtonRight.UpdateColor(true, true);
				m_SpriteRightButtonBack.color = Color.cyan;
				m_SpriteRightButtonText.spriteName = "UI_main_text_129";
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);
				break;

			// Service choice: tweet panel with default text, close button on, and the button text
			// sprites replaced by the Twitter and Facebook sprites. In the opening only the right
			// button appears.
			case eDispState.eMissionTweetSelect:
			case eDispState.eLocationTweetSelect:
				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(true);
				// Resets the input text, as in the list tweet confirm layout.
				m_InputTweetText.text = m_DefaultTweetText;
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				// 左ボタン非表示
				m_ButtonLeft.gameObject.SetActive(false);
				// Colours are still set on the hidden left button so it looks right if another
				// layout shows it.
				m_ButtonLeft.defaultColor = Color.white;
				m_ButtonLeft.UpdateColor(true, true);
				m_SpriteLeftButtonBack.color = Color.white;
				m_ButtonRight.gameObject.SetActive(true);
				m_ButtonRight.defaultColor = Color.white;
				m_ButtonRight.UpdateColor(true, true);
				m_SpriteRightButtonBack.color = Color.white;
				m_ButtonClose.gameObject.SetActive(true);
				m_TouchSencer.SetActive(false);
				// ボタンテキスト非表示
				m_SpriteLeftButtonText.cachedGameObject.SetActive(false);
				m_SpriteRightButtonText.cachedGameObject.SetActive(false);
				// Twitter有
				m_SpriteFaceBook.cachedGameObject.SetActive(true);
				m_SpriteTwitter.cachedGameObject.SetActive(true);
				break;

			// Acquired card display: character hidden, only the card panel shown, no buttons, no
			// close button and no touch sensor. The answer comes from OnLongTouchCardIcon.
			case eDispState.eSearchGetCard:
				m_Chara.Hide(); // 非表示

				// The unlock contents are set up and its text cleared even though the building
				// panel stays hidden here.
				m_BuildingContents.Setup();
				m_LabelBuildingText.text = string.Empty;
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(true);
				m_MessageObject.SetActive(false);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// タイトル無
				m_TitleObject.SetActive(false);
				m_BuildingContents.m_DraggablePanel.ResetPosition();
				break;


			// Search start confirm: message panel with happy expression; both button text sprites
			// are swapped for text labels.
			case eDispState.eSearchStartConfirm:
				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(true);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// タイトル無
				m_TitleObject.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);


				// 「探索する」「探索しない」ボタンのみ表示
				m_ButtonLeft.gameObject.SetActive(true);
				// Green left button answering eSearchStart; the right button, which UpdateMain
				// also shows, answers eClose.
				m_ButtonLeft.defaultColor = Color.green;
				m_ButtonLeft.UpdateColor(true, true);
				// Labels are used instead of sprites here; their text is not set in this class.
				m_ButtonLeftLabel.gameObject.SetActive(true);
				m_SpriteLeftButtonText.cachedGameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonRight.defaultColor = Color.white;
				m_ButtonRight.UpdateColor(true, true);
				m_ButtonRightLabel.gameObject.SetActive(true);
				m_SpriteRightButtonText.cachedGameObject.SetActive(false);

				// Replaces the default click sound on the left button only for this layout; the
				// next SetDispState call restores the default.
				leftSE.audioClip = SoundManager.Instance.GetAudioClip((int)SoundManager.eSE.SYSTEM_BUTTON02);

				break;

			// Search result: message panel with a text label on the right button. In the opening
			// only the right button appears, which answers eClose.
			case eDispState.eSearchEnd:
				m_Chara.ChangeEmissionAddEvent(CharaMessageParam.eEmission.eHappy, bEvent);
				m_Chara.Disp();
				m_BuildingObject.SetActive(false);
				m_CardObject.SetActive(false);
				m_MessageObject.SetActive(true);
				m_TweetObject.SetActive(false);
				m_LocationRewardObject.SetActive(false);
				m_MissionDetailObject.SetActive(false);
				m_ButtonClose.gameObject.SetActive(false);
				m_TouchSencer.SetActive(false);
				// タイトル無
				m_TitleObject.SetActive(false);
				// Twitter無
				m_SpriteTwitter.cachedGameObject.SetActive(false);
				m_SpriteFaceBook.cachedGameObject.SetActive(false);

				// The left button is hidden here, and UpdateMain also leaves it hidden for this
				// layout.
				m_ButtonLeft.gameObject.SetActive(false);
				m_ButtonRight.gameObject.SetActive(false);
				m_ButtonRight.defaultColor = Color.white;
				m_ButtonRight.UpdateColor(true, true);
				// Right button text comes from its label; the sprite text is hidden.
				m_ButtonRightLabel.gameObject.SetActive(true);
				m_SpriteRightButtonText.cachedGameObject.SetActive(false);


				break;

		}

		// 一度リセット
		CastleMainManager.ResetTween(m_ButtonLeft.gameObject, true, 52);
		// Together with the reset just before it, restarts the glow on both buttons so a layout
		// switch while the window is open does not leave an old glow running.
		CastleMainManager.PlayTweenLight(m_ButtonLeft.gameObject, true, 52);
		CastleMainManager.ResetTween(m_ButtonRight.gameObject, true, 52);
		CastleMainManager.PlayTweenLight(m_ButtonRight.gameObject, true, 52);	
	}

	// メッセージ設定
	public void SetMessage(string text, CharaMessageParam.eEmission emission, bool bEvent = false)
	{
		// Sets the message text and the character expression together; the expression is applied
		// through the same event-aware call the layouts use.
		m_LabelMessage.text = text;
		m_Chara.ChangeEmissionAddEvent(emission, bEvent);
	}
	/// <summary>
	/// Looks up both the text and the matching expression from the message ID, so the two always
	/// come from the same entry.
	/// </summary>
	public void SetMessage(GameMessage.eID id, bool bEvent = false)
	{
		m_LabelMessage.text = GameMessage.Get(id);
		m_Chara.ChangeEmissionAddEvent(GameMessage.GetExpression(id), bEvent);
	}
	// 建物開放リスト
	public void SetBuildingIDList( List<BuildingParam.eID> idList )
	{
		// Passes the list through; shown the next time an unlock layout sets up and displays the
		// contents.
		m_BuildingContents.SetBuildingIDList(idList);
	}
	// 背景開放リスト
	public void SetBGIDList( List<BGParam.eID> idList )
	{
		// Passes the background list through to the same unlock contents.
		m_BuildingContents.SetBGIDList(idList);
	}
	// 演出開放リスト
	public void SetEffectIDList( List<CastleEffectParam.eID> idList )
	{
		// Passes the effect list through to the same unlock contents.
		m_BuildingContents.SetEffectIDList(idList);
	}

	// ミッションクリアした場合、そのウインドウの中身をセットアップ
	public void SetMissionID(MissionParam.eID missionId, bool bDispTitle = false)
	{
		// Fills every mission panel field from the mission data and the player's current totals,
		// then primes the gauge animation. A missing mission leaves the panel as it was, but the
		// level is still captured.
		MissionParam.Element elem = MissionParam.Get(missionId);

		// With a null element none of the fields below are touched, including the default tweet
		// text.
		if (elem != null)
		{
			// ミッションデータから娘のセリフ設定
			SetMessage(GameMessage.Get(elem.m_ScenarioID), GameMessage.GetExpression(elem.m_ScenarioID), elem.IsEventChara());

			// Title visibility follows the argument, but a later SetDispState to a layout that
			// hides the title overrides it.
			m_TitleObject.SetActive(bDispTitle);
			m_LabelTitle.text = elem.m_Name;

			// 報酬情報
			LevelParam.Element levelElem = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
			// 両
			m_GageRyo.AdjustSize((float)((float)UserDataManager.Instance.GetPlayerDataManager().zeni / (float)levelElem.trade_max));
			// Gauges start at the player's current totals; the "+" labels show the full reward
			// before any animation runs.
			m_LabelMissionRyoNum.text = UserDataManager.Instance.GetPlayerDataManager().zeni.ToString();
			// The zeni reward appears on the gauge whose animated counterpart is m_CurrentRyoNum.
			m_LabelMissionRyoAddNum.text = "+" + elem.m_RewardZeni.ToString();
			// 米
			m_GageKome.AdjustSize((float)((float)UserDataManager.Instance.GetPlayerDataManager().kome / (float)levelElem.food_max));
			m_LabelMissionKomeNum.text = UserDataManager.Instance.GetPlayerDataManager().kome.ToString();
			m_LabelMissionKomeAddNum.text = "+" + elem.m_RewardRice.ToString();
			// （配分品
			m_LabelMissionHoujuNum.text = UserDataManager.Instance.GetPlayerDataManager().ryo.ToString();
			// The player's ryo total appears in the number-only counter, matching
			// m_CurrentHoujuNum in the animation setup.
			m_LabelMissionHoujuAddNum.text = "+" + elem.m_RewardRyo.ToString();
			// 経験値
			m_LabelMissionEXPNum.text = elem.m_RewardEXP.ToString();
			// アイテム・建物解放
			if( elem.m_RewardCardID != CardParam.eID.eInvalid )
			{
				// Only the first valid reward in the order card, building, background, effect is
				// described; the others are ignored even if set.
				CardParam.Element cardData = CardParam.Get(elem.m_RewardCardID);
				// Example: a card named A with rarity index 2 shows "武将カード『A" + RARITY_NAME[2] +
				// "』獲得".
				m_LabelMissionItem.text = "武将カード『" + cardData.m_Name + CardUtil.RARITY_NAME[cardData.m_Rarity] + "』獲得";
			}
			else if(elem.m_RewardBuildingID != BuildingParam.eID.eInvalid)
			{
				// A building reward also loads the unlock contents with that single building and
				// empty background and effect lists, so nothing from a previous unlock remains.
				BuildingParam.Element buildingParam = BuildingParam.Get(elem.m_RewardBuildingID);
				m_LabelMissionItem.text = "建物『" + buildingParam.m_Name + "』開放";

				// 建物開放
				List<BuildingParam.eID> idList = new List<BuildingParam.eID>();
				// A one-item list built from the reward ID.
				idList.Add(elem.m_RewardBuildingID);

				// Each of the three lists is set every time, so earlier entries in the other two
				// are cleared.
				m_BuildingContents.SetBuildingIDList(idList);
				m_BuildingContents.SetBGIDList(new List<BGParam.eID>());
				m_BuildingContents.SetEffectIDList(new List<CastleEffectParam.eID>());
			}
			else if(elem.m_RewardBGID != BGParam.eID.eInvalid)
			{
				BGParam.Element bgParam = BGParam.Get(elem.m_RewardBGID);
				m_LabelMissionItem.text = "背景『" + bgParam.m_Name + "』開放";

				// 背景開放
				List<BGParam.eID> idList = new List<BGParam.eID>();
				idList.Add(elem.m_RewardBGID);

				m_BuildingContents.SetBuildingIDList(new List<BuildingParam.eID>());
				m_BuildingContents.SetBGIDList(idList);
				m_BuildingContents.SetEffectIDList(new List<CastleEffectParam.eID>());
			}
			else if(elem.m_RewardEffectID != CastleEffectParam.eID.eInvalid)
			{
				CastleEffectParam.Element effectParam = CastleEffectParam.Get(elem.m_RewardEffectID);
				m_LabelMissionItem.text = "演出『" + effectParam.m_Name + "』開放";

				// 演出開放
				List<CastleEffectParam.eID> idList = new List<CastleEffectParam.eID>();
				idList.Add(elem.m_RewardEffectID);

				m_BuildingContents.SetBuildingIDList(new List<BuildingParam.eID>());
				m_BuildingContents.SetBGIDList(new List<BGParam.eID>());
				m_BuildingContents.SetEffectIDList(idList);
			}
			else
			{
				// With no item reward, the item label is blanked so a previous mission's text does
				// not remain.
				m_LabelMissionItem.text = string.Empty;
			}
			// The mission name is substituted into the tweet template message, to be copied into
			// the input by a later tweet layout.
			m_DefaultTweetText = string.Format(GameMessage.Get(GameMessage.eID.MissionTweet), elem.m_Name);
		}

		// 計算しやすいよう裏で報酬獲得処理行っておく
		SetUpRewardGageAnimation(missionId);
	}
	// 捜索した場合、そのウインドウの中身をセットアップ
	public void SetSearchID(RDHTypes.SearchRewardData data, bool bDispTitle = false)
	{		
		// Fills the unlock contents from a search reward, taking the first non-empty array in the
		// order buildings, backgrounds, effects.
		SearchParam.Element searchParam = SearchParam.Get((SearchParam.eID)data.search_id);

		// 開放物	
		if(data.buildingIds != null && data.buildingIds.Length > 0)// 建物解放情報がある場合
		{
			// Entries equal to eInvalid are skipped, so an array of only invalid IDs yields an
			// empty list.
			List<BuildingParam.eID> idList = new List<BuildingParam.eID>();
			// Each ID is copied in array order; duplicates are kept.
			foreach(int item in data.buildingIds)
			{
				// The shown comment gives the eInvalid value as -1.
				if(item != (int)BuildingParam.eID.eInvalid)// -1以外(建物IDが入ってる)
				{
					BuildingParam.Element p = BuildingParam.Get((BuildingParam.eID)item);
					idList.Add((BuildingParam.eID)item);
				}
			}
			// The other two lists are emptied so a previous unlock does not mix in.
			m_BuildingContents.SetBuildingIDList(idList);
			m_BuildingContents.SetBGIDList(new List<BGParam.eID>());
			m_BuildingContents.SetEffectIDList(new List<CastleEffectParam.eID>());
		}
		else if(data.bgIds != null && data.bgIds.Length > 0)// 背景開放情報がある場合
		{
			// Same filtering as the building branch, for background IDs.
			List<BGParam.eID> idList = new List<BGParam.eID>();
			foreach(int item in data.bgIds)
			{
				if(item != (int)BGParam.eID.eInvalid)// -1以外(背景IDが入ってる)
				{
					BGParam.Element p = BGParam.Get((BGParam.eID)item);
					idList.Add((BGParam.eID)item);
				}
			}
			// Building and effect lists are cleared alongside.
			m_BuildingContents.SetBuildingIDList(new List<BuildingParam.eID>());
			m_BuildingContents.SetBGIDList(idList);
			m_BuildingContents.SetEffectIDList(new List<CastleEffectParam.eID>());
		}
		else if(data.effectIds != null && data.effectIds.Length > 0)// 演出開放情報がある場合
		{
			// Same filtering again, for effect IDs.
			List<CastleEffectParam.eID> idList = new List<CastleEffectParam.eID>();
			foreach(int item in data.effectIds)
			{
				if(item != (int)CastleEffectParam.eID.eInvalid )// -1以外(演出IDが入ってる)
				{
					CastleEffectParam.Element p = CastleEffectParam.Get((CastleEffectParam.eID)item);
					idList.Add((CastleEffectParam.eID)item);
				}
			}
			// Building and background lists are cleared alongside.
			m_BuildingContents.SetBuildingIDList(new List<BuildingParam.eID>());
			m_BuildingContents.SetBGIDList(new List<BGParam.eID>());
			m_BuildingContents.SetEffectIDList(idList);
		}
		else
		{
			// With no unlock arrays, only the item label is cleared; the unlock contents keep
			// whatever they held before.
			m_LabelMissionItem.text = string.Empty;
		}
	}

	// 捜索結果時の武将カードデータ取得
	public void SetSearchCardList(CardData[] cardData, UIAtlas[] atlasArray, RDHTypes.SearchResultData result)
	{	
		// Passes the card data, atlases and result to the card panel's controller.
		m_CardObject.GetComponent<SearchCardController>().Setup(cardData, atlasArray, result);

	}
	// 捜索失敗時の取得ステータス取得
	public void SetSearchFailed(RDHTypes.SearchRewardData data, bool bDispTitle = false)
	{		
		// Uses the search data for the title and the commander name for the failure message.
		SearchParam.Element p = SearchParam.Get((SearchParam.eID)data.search_id);

		// The commander name from the deck is inserted into the failure text, and the character is
		// given a sad expression.
		SetMessage(GameMessage.Get(GameMessage.eID.SearchText_Failed_Text, GameMessage.eKeyword.STR1, UserDataManager.Instance.GetPlayerDataManager().GetCommanderName(data.deck_id) ), CharaMessageParam.eEmission.eSad);

		// As with SetMissionID, a later layout change that hides the title overrides this.
		m_TitleObject.SetActive(bDispTitle);
		m_LabelTitle.text = p.m_Name;	
	}
	

	// ゲージのアニメーション情報を更新
	public void SetUpRewardGageAnimation(MissionParam.eID missionID)
	{
		// 一応ここに入れておこう
		m_CurrentLv = UserDataManager.Instance.GetPlayerDataManager().level;

		// ミッションデータから現在の情報と目標の情報を設定
		MissionParam.Element missionData = MissionParam.Get(missionID);
		// なかったら都合上元に戻しちゃう
		if (missionData == null)
		{
			// A missing mission keeps the previous start and end values and does not reset the
			// timer.
			return;
		}
		// Totals are cast to int before the reward is added.
		m_CurrentRyoNum = (int)UserDataManager.Instance.GetPlayerDataManager().zeni;
		// 現在値+報酬量
		m_NextRyoNum = m_CurrentRyoNum + missionData.m_RewardZeni;

		// Example: 500 rice with a reward of 120 gives a count-up from 500 to 620.
		m_CurrentKomeNum = (int)UserDataManager.Instance.GetPlayerDataManager().kome;
		m_NextKomeNum = m_CurrentKomeNum + missionData.m_RewardRice;

		// The third counter starts at the player's ryo total and goes up by the mission's ryo
		// reward.
		m_CurrentHoujuNum = (int)UserDataManager.Instance.GetPlayerDataManager().ryo;
		m_NextHoujuNum = m_CurrentHoujuNum + missionData.m_RewardRyo;

		// 時間リセット
		m_RewardAnimationTime = 0;
	}
	// ゲージのアニメーション情報を更新
	public void SetUpRewardGageAnimation(RDHTypes.SearchRewardData data)
	{
		// 一応ここに入れておこう
		m_CurrentLv = UserDataManager.Instance.GetPlayerDataManager().level;
		// The search result supplies the rewards; zeni and rice start from the player's current
		// totals.
		m_CurrentRyoNum = (int)UserDataManager.Instance.GetPlayerDataManager().zeni;
		// 現在値+報酬量
		m_NextRyoNum = m_CurrentRyoNum + data.zeni;
		// Same pattern: the end value is the start value plus the reward.
		m_CurrentKomeNum = (int)UserDataManager.Instance.GetPlayerDataManager().kome;
		m_NextKomeNum = m_CurrentKomeNum + data.food;
		// The start value is derived from the server total: with ryo_total 50 and ryo 10 the
		// counter animates from 40 to 50.
		m_CurrentHoujuNum = data.ryo_total - data.ryo;
		m_NextHoujuNum = data.ryo_total;
		// 時間リセット
		m_RewardAnimationTime = 0;
	}

	// ゲージのアニメーション情報を更新
	public void SetUpLocationRewardGageAnimation(int currentRyoNum, int nextRyoNum, int currentGachaPNum, int nextGachaPNum)
	{
		// 一応ここに入れておこう
		m_CurrentLv = UserDataManager.Instance.GetPlayerDataManager().level;
		// All four endpoints come from the caller rather than from player data.
		m_CurrentRyoNum = currentRyoNum;
		m_NextRyoNum = nextRyoNum;
		m_CurrentGachaPNum = currentGachaPNum;
		m_NextGachaPNum = nextGachaPNum;

		// まずはゲージ等の初期値を設定しておく
		m_RewardAnimationTime = 0.0f;
		// Draws the start state immediately, so the panel is correct before
		// BeginLocationRewardGageAnimation starts the count-up.
		LevelParam.Element level = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
		// Example: 300 zeni with trade_max 1000 fills the gauge to 0.3.
		m_LocationGageRyo.AdjustSize((float)m_CurrentRyoNum / (float)level.trade_max);
		m_LabelLocationRyoNum.text = m_CurrentRyoNum.ToString();
		// The "+" labels start at the full difference, which the animation counts down to 0.
		m_LabelLocationRyoAddNum.text = "+" + (m_NextRyoNum - m_CurrentRyoNum).ToString();
		m_LabelLocationGachaPNum.text = currentGachaPNum.ToString();
		m_LabelLocationGachaPAddNum.text = "+" + (m_NextGachaPNum - m_CurrentGachaPNum).ToString();
	}

	// 位置情報報酬情報のセットアップ
	public void SetLocationInfo(RDHLocationCheckin rdhLocationCheckIn, string tweetText)
	{
		// Location rewards always show the title, with fixed text.
		m_TitleObject.SetActive(true);
		// Only the title and tweet text are set here; the gauge values come from
		// SetUpLocationRewardGageAnimation.
		m_LabelTitle.text = "報酬獲得";

		// つぶやき文言設定
		m_DefaultTweetText = tweetText;
	}
	// ゲージアニメーションの開始命令
	public void BeginRewardGageAnimation()
	{
		// The first update runs immediately rather than on the next frame, so the panel shows the
		// start values at once.
		m_bRewardAnimate = true;
		// ゲージアニメの切り替えミスが止まらないように明示的に更新
		UpdateMain();
	}
	/// <summary>
	/// True until UpdateRewardGageAnim reaches the end value.
	/// </summary>
	public bool IsPlayRewardGageAnimation()
	{
		return m_bRewardAnimate;
	}
	// 位置情報登録時ゲージアニメーションの開始命令
	public void BeginLocationRewardGageAnimation()
	{
		// Same as BeginRewardGageAnimation, for the location panel.
		m_bLocationRewardAnimate = true;
		// ゲージアニメの切り替えミスが止まらないように明示的に更新
		UpdateMain();
	}
	/// <summary>
	/// True until UpdateLocationRewardGageAnim reaches the end value.
	/// </summary>
	public bool IsPlayLocationRewardGageAnimation()
	{
		return m_bLocationRewardAnimate;
	}

	// Window表示
	public void Disp(clsCommonDefine.eLayer layer = clsCommonDefine.eLayer.NguiHeightGame)
	{
		// Activates the object, resets the inner window and stops the button glow, then starts the
		// opening sequence that UpdateMain drives.
		DispImmidiate();
		m_Window.Reset();
		// Stops the glow left over from a previous opening or from SetDispState.
		CastleMainManager.StopTween(m_ButtonLeft.gameObject, 52);
		CastleMainManager.StopTween(m_ButtonRight.gameObject, 52);

		// Clears any answer left from before, so an earlier click cannot be read as a choice in
		// this window.
		m_Answer = eAnswer.eNone;
		m_Window.Open();	
		// m_TweenState starts at eWindow, so UpdateMain first waits for the inner window to open.
		m_WindowState = eWindowState.eOpening;
		m_TweenState = eTweenState.eWindow;
		// 表示後(表示開始時点)は非表示にしておく
		m_ButtonLeft.gameObject.SetActive(false);
		// The buttons and character are hidden now and shown again by UpdateMain in order.
		m_ButtonRight.gameObject.SetActive(false);
		m_Chara.Hide();

		// Moves this object and all its descendants onto the requested layer.
		changeLayer(transform, (int)layer);
	}

	/// <summary>
	/// Sets the layer of root and every descendant using an explicit stack instead of recursion.
	/// Children are visited after their parent, in reverse child order, which has no effect since
	/// every node gets the same layer.
	/// </summary>
	void changeLayer(Transform root, int layer)
	{
		// Holds transforms still to be visited; it starts with only the root.
		Stack<Transform> stack = new Stack<Transform>();

		stack.Push(root);

		Transform pT = null;
		// Each pop handles one transform and pushes its direct children, so the loop ends when the
		// whole subtree is covered.
		while (stack.Count != 0)
		{
			pT = stack.Pop();
			// The layer is set on the GameObject, and its children are pushed after it.
			pT.gameObject.layer = layer;
 
			// 子をスタックへ
			foreach (Transform child in pT)
			{
				stack.Push(child);
			}
		}
	}


	// Window非表示
	public void Hide()
	{
		// Stops the glow and clears any pending answer, then starts the close; UpdateMain moves
		// the state to eClose when the inner window finishes.
		CastleMainManager.StopTween(m_ButtonLeft.gameObject, 52);
		CastleMainManager.StopTween(m_ButtonRight.gameObject, 52);

		// An answer not yet read is dropped on close.
		m_Answer = eAnswer.eNone;
		m_Chara.Hide();
		// Set before Close is called, so UpdateMain's closing check applies from the next update.
		m_WindowState = eWindowState.eClosing;
		m_Window.Close();
	}

	/// <summary>
	/// Activates the object without running the opening sequence or changing m_WindowState.
	/// </summary>
	public void DispImmidiate()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Deactivates at once without the closing animation, leaving m_WindowState unchanged.
	/// </summary>
	public void HideImmidiate()
	{
		gameObject.SetActive(false);
	}

	// 閉じきったらWindowStateを閉じるに
	public void SetWindowStateClose()
	{
		// Skips the wait for the inner window in UpdateMain.
		m_WindowState = eWindowState.eClose;
	}

	/// <summary>
	/// Records eClose in every layout, unlike the left and right buttons, which depend on the
	/// layout.
	/// </summary>
	public void OnClickCloseButton()
	{
		m_Answer = eAnswer.eClose;
	}

	//消す
	public void Delete()
	{
		// Passes the delete on to the unlock contents only.
		m_BuildingContents.Delete();
	}

	/// <summary>
	/// Maps a right click to an answer by the current layout; layouts not listed leave the previous
	/// answer unchanged.
	/// </summary>
	public void OnClickRightButton()
	{
		// The result depends on m_DispState at the time of the click, not on what the button
		// shows.
		switch (m_DispState)
		{
			// In mission clear confirm the right button declines the reward.
			case eDispState.eMissionClearConfirm:
				m_Answer = eAnswer.eCancelReward;
				break;
			case eDispState.eLocationRewardDisp:
				m_Answer = eAnswer.eGetReward;
				break;
			case eDispState.eMissionTweetConfirm:
			case eDispState.eMissionListTweetConfirm:
			case eDispState.eLocationTweetConfirm:
				m_Answer = eAnswer.eTweet;
				break;
			case eDispState.eMissionTweetSelect:
			case eDispState.eLocationTweetSelect:
				// Both service-select layouts report eTweetTwitter from this button.
				m_Answer = eAnswer.eTweetTwitter;
				break;
			case eDispState.eMissionDetail:
				m_Answer = eAnswer.eConfirm;
				break;
			// 捜索
			case eDispState.eSearchStartConfirm:
			// Both search layouts close from the right button.
			case eDispState.eSearchEnd:
				m_Answer = eAnswer.eClose;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Maps a left click to an answer by the current layout; layouts not listed leave the answer as
	/// it was.
	/// </summary>
	public void OnClickLeftButton()
	{
		switch (m_DispState)
		{
			case eDispState.eMissionClearConfirm:
				{
					// Accepting the reward also hides the tutorial's circle highlight when a
					// tutorial manager exists.
					m_Answer = eAnswer.eGetReward;
					// Outside the tutorial there is no manager instance, so the hide call is
					// skipped.
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.HideCircleScope(false);
					}
				}
				break;
			case eDispState.eMissionTweetConfirm:
			case eDispState.eMissionListTweetConfirm:
			case eDispState.eLocationTweetConfirm:
				m_Answer = eAnswer.eCancelTweet;
				break;
			case eDispState.eMissionTweetSelect:
			case eDispState.eLocationTweetSelect:
				// Same answer as the right button in these layouts.
				m_Answer = eAnswer.eTweetTwitter;
				break;
			case eDispState.eMissionDetail:
				m_Answer = eAnswer.eDetail;
				break;
			// 捜索
			case eDispState.eSearchStartConfirm:
				m_Answer = eAnswer.eSearchStart;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Long press on a card icon: in the card layout it records eDetail and keeps the touched
	/// object for GetCardIcon; in any other layout it clears the stored icon and leaves the answer
	/// unchanged.
	/// </summary>
	private void OnLongTouchCardIcon(GameObject go)
	{
		switch (m_DispState)
		{
			case eDispState.eSearchGetCard:
				m_Answer = eAnswer.eDetail;
				m_CardIcon = go;
				break;

			// Clearing here stops GetCardIcon from returning an icon from an earlier card screen.
			default:
				m_CardIcon = null;
				break;
		}
	}
	

	// ほわほわのTween開始
	private void StartTweenJiJi()
	{		
			// Restarts the character tween from its start and sets the flag that UpdateMain waits
			// on in the eJiJi step.
			CastleMainManager.ResetTween(m_Chara.gameObject, true, 51);
			CastleMainManager.PlayTweenLight(m_Chara.gameObject, true, 51);
			m_bTweenJiji = true;
	}
	/// <summary>
	/// Clearing this flag lets UpdateMain leave the eJiJi step.
	/// </summary>
	private void OnTweenEndJiJi()
	{
		m_bTweenJiji = false;
	}

	// 左ボタンTween開始
	private void StartTweenLeftButton()
	{
		// Restarts the left button's entrance tween and marks it as running for the eButton step.
		CastleMainManager.ResetTween(m_ButtonLeft.gameObject, true, 51);
		CastleMainManager.PlayTweenLight(m_ButtonLeft.gameObject, true, 51);
		m_bTweenLeftButton = true;
	}
	/// <summary>
	/// One of the two flags UpdateMain checks before starting the glow.
	/// </summary>
	private void OnTweenEndLeftButton()
	{
		m_bTweenLeftButton = false;
	}

	// 右ボタンTween開始
	private void StartTweenRightButton()
	{
		// Restarts the right button's entrance tween and marks it as running for the eButton step.
		CastleMainManager.ResetTween(m_ButtonRight.gameObject, true, 51);
		CastleMainManager.PlayTweenLight(m_ButtonRight.gameObject, true, 51);
		m_bTweenRightButton = true;
	}
	/// <summary>
	/// Once this and the left flag are both false, UpdateMain starts the glow and reports eOpen.
	/// </summary>
	private void OnTweenEndRightButton()
	{
		m_bTweenRightButton = false;
	}

	// つぶやき取得
	public string GetTweetText()
	{
		// Returns the input's current text, which starts as m_DefaultTweetText and may have been
		// edited.
		return m_InputTweetText.text;
	}

	// 捜索捜索した武将取得を演出再生
	public void PlaySearchCardAnim()
	{
		// Stops the card panel's tweens before handing over to the card controller's animation.
		CastleMainManager.StopTween(m_CardObject.gameObject, 0);
		m_CardObject.GetComponent<SearchCardController>().PlayCardAnim();
	}

	// 捜索捜索した武将取得を演出再生終了確認
	public bool IsEndSearchCardAnim()
	{
		// Polled by the caller; true when the card controller reports that its animation has
		// ended.
		return m_CardObject.GetComponent<SearchCardController>().IsEnd();
	}

	// アバター画像取得
	public GameObject GetCardIcon()
	{
		// The icon from the last long press in the card layout, or null after a long press in any
		// other layout.
		return m_CardIcon;
	}
}
