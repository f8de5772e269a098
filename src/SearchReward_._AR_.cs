/*
 * Drives the result sequence of a search as a frame-polled state machine: the owner calls Setup,
 * starts it with FadeInTreasureBox (or PlayAbort), then calls UpdateMain every frame until IsEnd
 * is true and reads GetAnswer. The treasure-box and text effects lead to a win or failed
 * animation. A win shows the found cards on a scrolling banner and a character window, then offers
 * to continue the search or claim the reward. A failure offers a paid revive or a retire. Claiming
 * and retiring are server requests whose callbacks update the user data, save it and move the
 * state on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchReward
{
	private const float SCROLL_WIDTH = 270f;
	/// <summary>
	/// Current step of the sequence; UpdateMain dispatches on it each frame, and eNone (-1) makes
	/// UpdateMain do nothing.
	/// </summary>
	private SearchReward.State m_eState = SearchReward.State.eNone;
	/// <summary>
	/// Target chosen in the revive dialog, held while that window plays its close so the branch
	/// runs only once the window reports eClose; reset to eNone after use.
	/// </summary>
	private SearchReward.State m_eNextState = SearchReward.State.eNone;
	/// <summary>
	/// Outcome handed to the owner through GetAnswer; it is only meaningful once the state reaches
	/// eEnd.
	/// </summary>
	private SearchReward.Answer m_eAnswer;
	/// <summary>
	/// eNone after FadeInTreasureBox, eGet after callbackGetReward succeeds; waitGetCardSearchClose
	/// uses it to choose between the continue dialog and the unlock banner.
	/// </summary>
	private SearchReward.RewardType m_eRewardType;
	private CastleCharaWindowController m_CharaWindow;
	/// <summary>
	/// Buildings, backgrounds and castle effects granted by the last reward that were not yet
	/// opened before the reward was applied; if all three are empty the unlock banner is skipped.
	/// </summary>
	private List<BuildingParam.eID> m_BuildingIDList = new List<BuildingParam.eID>();
	private List<BGParam.eID> m_BGIDList = new List<BGParam.eID>();
	private List<CastleEffectParam.eID> m_EffectIDList = new List<CastleEffectParam.eID>();
	/// <summary>
	/// Cards parallel to the commanders array of the result, by position; slots with a null
	/// commander or cardId -1 stay null, so lookups by button index must check for null.
	/// </summary>
	private CardData[] m_CardDataArray;
	private SearchResultEffect m_SearchResultEffect;
	/// <summary>
	/// Result passed to FadeInTreasureBox; its result_status picks the success or failure path of
	/// the effects.
	/// </summary>
	private RDHTypes.SearchResultData m_SearchResultData;
	/// <summary>
	/// Yes/No dialog for continuing the search, polled by continueConfirm.
	/// </summary>
	private ConfirmWindowLight m_Dialog = new ConfirmWindowLight();
	/// <summary>
	/// Shop opened when the player lacks ryo for a revive; polled by reviveGemShop.
	/// </summary>
	private GemShopFlow m_GemShopFlow = new GemShopFlow();
	
	/// <summary>
	/// Caches the effect singleton and prepares it; FadeInTreasureBox and the effect wrappers below
	/// use m_SearchResultEffect, so this has to run before them.
	/// </summary>
	public void Setup()
	{
		this.m_SearchResultEffect = SearchResultEffect.Instance;
		this.m_SearchResultEffect.Setup();
	}
	
	/// <summary>
	/// Refreshes the window and effect references and queues the failed animation; the next
	/// UpdateMain runs initFailedAnim.
	/// </summary>
	public void PlayFailed()
	{
		this.m_CharaWindow = CastleCharaWindowController.Instance;
		this.m_SearchResultEffect = SearchResultEffect.Instance;
		this.m_eState = SearchReward.State.eInitFailedAnim;
	}
	
	/// <summary>
	/// Entry point for an aborted search: queues the abort animation, which ends in eWaitClose with
	/// answer eClose.
	/// </summary>
	public void PlayAbort()
	{
		this.m_CharaWindow = CastleCharaWindowController.Instance;
		this.m_SearchResultEffect = SearchResultEffect.Instance;
		this.m_eState = SearchReward.State.eInitAbortAnim;
	}
	
	/// <summary>
	/// Queues the win animation; textEffect calls this after a successful result, and winAnim then
	/// decides between the card banner and an immediate reward request.
	/// </summary>
	public void PlayWin()
	{
		this.m_CharaWindow = CastleCharaWindowController.Instance;
		this.m_SearchResultEffect = SearchResultEffect.Instance;
		this.m_eState = SearchReward.State.eInitWinAnim;
	}
	
	/// <summary>
	/// The owner polls this each frame; eEnd is reached on close, continue, revive, error and
	/// retire completion alike, so GetAnswer must be checked to know which.
	/// </summary>
	public bool IsEnd()
	{
		return this.m_eState == SearchReward.State.eEnd;
	}
	
	public SearchReward.Answer GetAnswer()
	{
		return this.m_eAnswer;
	}
	
	public void PlayPaperSnow()
	{
		this.m_SearchResultEffect.PlayPaperSnow();
	}
	
	public void StopPaperSnow()
	{
		this.m_SearchResultEffect.StopPaperSnow();
	}
	
	/// <summary>
	/// Each frame runs the handler for the current state; states without a case here
	/// (eWaitGetReward, eWaitRetire, eEnd, eNone and others) leave the frame idle, so server waits
	/// advance only when a callback changes m_eState.
	/// </summary>
	public void UpdateMain()
	{
		switch (this.m_eState)
		{
		case SearchReward.State.eContinueConfirm:
			this.continueConfirm();
			break;
		case SearchReward.State.eWaitContinueClose:
			this.waitContinueClose();
			break;
		case SearchReward.State.eWaitCancelClose:
			this.waitCancelClose();
			break;
		case SearchReward.State.eInitClearSearchOpenBuilding:
			this.initClearSearchOpenBuilding();
			break;
		case SearchReward.State.eWaitClearSearchOpenBuildingForward:
			this.waitClearSearchOpenBuildingForward();
			break;
		case SearchReward.State.eDispClearSearchOpenBuilding:
			this.dispClearSearchOpenBuilding();
			break;
		case SearchReward.State.eWaitClearSearchOpenBuildingClose:
			this.waitClearSearchOpenBuildingClose();
			break;
		case SearchReward.State.eInitGetCardSearchDirection:
			this.initGetCardSearchDirection();
			break;
		case SearchReward.State.eWaitGetCardSearchForward:
			this.waitGetCardSearchForward();
			break;
		case SearchReward.State.eWaitGetCardSearchPlayAnim:
			this.waitGetCardSearchPlayAnim();
			break;
		case SearchReward.State.eWaitGetCardSearchMessage:
			this.waitGetCardSearchMessage();
			break;
		case SearchReward.State.eWaitGetCardSearchClose:
			this.waitGetCardSearchClose();
			break;
		case SearchReward.State.eCommanderDetail:
			this.commanderDetail();
			break;
		case SearchReward.State.eInitFailedAnim:
			this.initFailedAnim();
			break;
		case SearchReward.State.eFailedAnim:
			this.failedAnim();
			break;
		case SearchReward.State.eInitFailedSearchDirection:
			this.initFailedSearchDirection();
			break;
		case SearchReward.State.eWaitFailedSearchForward:
			this.waitFailedSearchForward();
			break;
		case SearchReward.State.eDispFailedSearchMessage:
			this.dispFailedSearchMessage();
			break;
		case SearchReward.State.eWaitClose:
			this.waitClose();
			break;
		case SearchReward.State.eInitAbortAnim:
			this.initAbortAnim();
			break;
		case SearchReward.State.eAbortAnim:
			this.abortAnim();
			break;
		case SearchReward.State.eInitWinAnim:
			this.initWinAnim();
			break;
		case SearchReward.State.eWinAnim:
			this.winAnim();
			break;
		case SearchReward.State.eTreasureBoxFadeIn:
			this.treasureBoxFadeIn();
			break;
		case SearchReward.State.eTreasureBoxTouch:
			this.treasureBoxTouch();
			break;
		case SearchReward.State.eTextEffect:
			this.textEffect();
			break;
		case SearchReward.State.eWaitSearchScroll:
			this.updateWaitSearchScroll();
			break;
		case SearchReward.State.eWaitConfirmSearch:
			this.updateConfirmSearch();
			break;
		case SearchReward.State.eResultText:
			this.resultText();
			break;
		case SearchReward.State.eConfirmRevive:
			this.confirmRevive();
			break;
		case SearchReward.State.eReviveGemShop:
			this.reviveGemShop();
			break;
		case SearchReward.State.eUseGemFlow:
			this.useGemFlow();
			break;
		}
	}
	
	/// <summary>
	/// The null check covers an instance whose Setup or Play methods were never called, where the
	/// effect reference is still unset.
	/// </summary>
	public void Destroy()
	{
		if (this.m_SearchResultEffect != null)
		{
			this.m_SearchResultEffect.Destroy();
		}
	}
	
	/// <summary>
	/// The success, result and clear effects also start the paper snow; the failed effect does not.
	/// </summary>
	public void PlaySuccessEffect()
	{
		this.m_SearchResultEffect.PlaySuccessEffect();
		this.PlayPaperSnow();
	}
	
	public void PlayFailedEffect()
	{
		this.m_SearchResultEffect.PlayFailedEffect();
	}
	
	public void PlayResultEffect()
	{
		this.m_SearchResultEffect.PlayResultEffect();
		this.PlayPaperSnow();
	}
	
	public void PlayClearEffect()
	{
		this.m_SearchResultEffect.PlayClearEffect();
		this.PlayPaperSnow();
	}
	
	/// <summary>
	/// Stops both the current effect and the paper snow, so it pairs with any of the Play*Effect
	/// calls above.
	/// </summary>
	public void StopEffect()
	{
		this.m_SearchResultEffect.StopEffect();
		this.StopPaperSnow();
	}
	
	public void PlayTreasureBoxStartToWait()
	{
		this.m_SearchResultEffect.PlayTreasureBoxStartToWait();
	}
	
	public void PlayTreasureBoxWaitToEnd()
	{
		this.m_SearchResultEffect.PlayTreasureBoxWaitToEnd();
	}
	
	public void StopTreasureBox()
	{
		this.m_SearchResultEffect.StopTreasureBox();
	}
	
	public void ShakeTreasureBox(int count)
	{
		this.m_SearchResultEffect.ShakeTreasureBox(count);
	}
	
	public void TouchOpenTreasureBox(int count)
	{
		this.m_SearchResultEffect.TouchOpenTreasureBox(count);
	}
	
	public void PlayFlashOut()
	{
		this.m_SearchResultEffect.PlayFlashOut();
	}
	
	public void PlayFlashIn()
	{
		this.m_SearchResultEffect.PlayFlashIn();
	}
	
	private void dispClearSearchGetRewardConfirm()
	{
		if (ConfirmWindow.Instance.GetWindowState() != ConfirmWindow.eWindowState.eClose)
		{
			return;
		}

		if (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
		{
			CastleCharaWindowController.eAnswer answer = this.m_CharaWindow.GetAnswer();

			if (answer == CastleCharaWindowController.eAnswer.eSearchGetReward)
			{
				this.getRewardCommon();
			}

			if (answer == CastleCharaWindowController.eAnswer.eSearchContinue)
			{
				if (SystemDataManager.Instance.searchWarning)
				{
					if (this.isFinal())
					{
						this.getRewardCommon();
					}
					else
					{
						ScrollDirectionController.Instance.PauseOff();
						this.m_CharaWindow.Hide();
						this.m_eAnswer = SearchReward.Answer.eContinue;
						this.m_eState = SearchReward.State.eEnd;
					}
				}
				else
				{
					ScrollDirectionController.Instance.PauseOff();
					this.m_CharaWindow.HideImmidiate();

					SearchConfirmWindow.Instance.SetupText(SearchConfirmWindow.OpenType.eContinue);
					SearchConfirmWindow.Instance.Open();

					this.m_eState = SearchReward.State.eContinueConfirm;
				}
			}

			if (answer == CastleCharaWindowController.eAnswer.eClose)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_CharaWindow.Hide();
				ScrollDirectionController.Instance.PauseOff();

				this.m_eAnswer = SearchReward.Answer.eClose;
				this.m_eState = SearchReward.State.eWaitClose;
			}
		}
	}
	
	/// <summary>
	/// Starts the unlock banner: only the middle text is filled, and the scroll opens at width 200
	/// before a sound effect plays.
	/// </summary>
	private void initClearSearchOpenBuilding()
	{
		ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
		ScrollDirectionController.Instance.SetMiddleText(GameMessage.Get(GameMessage.eID.SearchText_Add_Building_Scroll), -190f);
		ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
		ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eItemAdd);
		ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
		ScrollDirectionController.Instance.Begin(true, 200f);
		SoundManager.Instance.PlaySe(9, 1f, 1f);

		this.m_eState = State.eWaitClearSearchOpenBuildingForward;
	}
	
	/// <summary>
	/// Waits until the scroll pauses open, then shows the character window in its building-unlock
	/// mode for the current reward data.
	/// </summary>
	private void waitClearSearchOpenBuildingForward()
	{
		ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();

		if (answer == ScrollDirectionController.eAnswer.ePauseOn)
		{
			CastleCharaWindowController.Instance.SetSearchID(UserDataManager.Instance.GetSearchManager().SearchRewardData);
			this.m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eLevelUpBuilding);
			this.m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			this.m_eState = State.eDispClearSearchOpenBuilding;
		}
	}
	
	/// <summary>
	/// Ticks the character window; once it is fully open, either the scroll being dismissed or the
	/// window's close answer hides both and ends the sequence with eClose.
	/// </summary>
	private void dispClearSearchOpenBuilding()
	{
		this.m_CharaWindow.UpdateMain();

		ScrollDirectionController.eAnswer scrollAnswer = ScrollDirectionController.Instance.GetAnswer();
		CastleCharaWindowController.eAnswer charaAnswer = this.m_CharaWindow.GetAnswer();

		if (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
		{
			if ((scrollAnswer == ScrollDirectionController.eAnswer.ePauseOff) || (charaAnswer == CastleCharaWindowController.eAnswer.eClose))
			{
				ScrollDirectionController.Instance.PauseOff();
				this.m_CharaWindow.Hide();
				this.resultEnd();
			}
		}
	}
	
	private void waitClearSearchOpenBuildingClose()
	{
		this.m_CharaWindow.UpdateMain();

		if ((ScrollDirectionController.Instance.IsPlay() == false) && (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
		{
			this.m_eAnswer = SearchReward.Answer.eClose;
			this.m_eState = SearchReward.State.eEnd;
			this.m_CharaWindow.Delete();
		}
	}
	
	/// <summary>
	/// The banner text depends on what the search found: both commander and treasure, commander
	/// only, or otherwise treasure.
	/// </summary>
	private void initGetCardSearchDirection()
	{
		SearchManager searchManger = UserDataManager.Instance.GetSearchManager();
		string text = string.Empty;

		// A result with neither commander nor treasure also falls through to the treasure text.
		if (searchManger.IsFindRewardCommander() && searchManger.IsFindRewardTreasure())
		{
			text = GameMessage.Get(GameMessage.eID.SearchText_Success_Find_Both);
		}
		else if (searchManger.IsFindRewardCommander())
		{
			text = GameMessage.Get(GameMessage.eID.SearchText_Success_Find_Commander);
		}
		else
		{
			text = GameMessage.Get(GameMessage.eID.SearchText_Success_Find_Treasure);
		}

		ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
		ScrollDirectionController.Instance.SetMiddleText(text, -190f);
		ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
		ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eSearchSuccess);
		ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
		// Wider scroll (260) than the unlock banner; the card window opens only after the scroll
		// reports ePauseOn.
		ScrollDirectionController.Instance.Begin(true, 260f);
		SoundManager.Instance.PlaySe(14, 1f, 1f);
		this.m_eState = State.eWaitGetCardSearchForward;
	}
	
	/// <summary>
	/// On ePauseOn, hands the card list, atlases and the stored result to the window and opens it
	/// in card mode; DispImmidiate and then Disp are called in that order.
	/// </summary>
	private void waitGetCardSearchForward()
	{
		ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();

		if (answer == ScrollDirectionController.eAnswer.ePauseOn)
		{
			CastleCharaWindowController charaWindow = CastleCharaWindowController.Instance;

			// 検索リワード表示処理
			CastleCharaWindowController.Instance.SetSearchCardList(this.m_CardDataArray, SearchTableManager.Instance.GetAtlasArray(), this.m_SearchResultData);
			charaWindow.SetDispState(CastleCharaWindowController.eDispState.eSearchGetCard);
			charaWindow.DispImmidiate();
			charaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			this.m_eState = State.eWaitGetCardSearchPlayAnim;
		}
	}
	
	/// <summary>
	/// Reacquires the window singleton before ticking it, then starts the card animation once the
	/// window reports fully open.
	/// </summary>
	private void waitGetCardSearchPlayAnim()
	{
		this.m_CharaWindow = CastleCharaWindowController.Instance;
		this.m_CharaWindow.UpdateMain();

		if (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
		{
			// アニメ再生開始
			CastleCharaWindowController.Instance.PlaySearchCardAnim();
			this.m_eState = State.eWaitGetCardSearchMessage;
		}
	}
	
	/// <summary>
	/// Only after the card animation ends are inputs accepted: a detail tap opens the commander
	/// screen, and dismissing the scroll closes the card view.
	/// </summary>
	private void waitGetCardSearchMessage()
	{
		ScrollDirectionController.eAnswer scrollAnswer = ScrollDirectionController.Instance.GetAnswer();

		if (CastleCharaWindowController.Instance.IsEndSearchCardAnim())
		{
			if (CastleCharaWindowController.Instance.GetAnswer() == CastleCharaWindowController.eAnswer.eDetail)
			{
				SearchTableManager.Instance.DisableTapText();

				// The tapped icon's name maps to an index, e.g. an icon named Card2 gives 1;
				// unknown names give -1, and empty slots are null, so both cases ignore the tap
				// and keep waiting.
				int cardIndex = this.getPressedCardIndex(CastleCharaWindowController.Instance.GetCardIcon());

				if (cardIndex < 0 || this.m_CardDataArray[cardIndex] == null)
				{
					return;
				}
				// The scroll, window, edit panel and touch blocker are hidden so the detail screen
				// receives input; commanderDetail restores them in the same set.
				ScrollDirectionController.Instance.gameObject.SetActive(false);
				this.m_CharaWindow.HideImmidiate();
				SearchTableManager.Instance.m_Edit.SetActive(false);
				CommanderDetailController.Instance.UpdateData(this.m_CardDataArray[cardIndex]);
				CommanderDetailController.Instance.Disp();
				ScrollDirectionController.Instance.m_TouchBlocker.SetActive(false);

				this.m_eState = State.eCommanderDetail;
			}
			else if (scrollAnswer == ScrollDirectionController.eAnswer.ePauseOff)
			{
				this.CardPauseOff();
			}
		}
	}
	
	/// <summary>
	/// True only while the card view is waiting for input and its animation has finished, which
	/// matches when waitGetCardSearchMessage accepts taps.
	/// </summary>
	public bool IsEnableCheckCard()
	{
		if (this.m_eState != SearchReward.State.eWaitGetCardSearchMessage)
		{
			return false;
		}
		return CastleCharaWindowController.Instance.IsEndSearchCardAnim();
	}

	/// <summary>
	/// Public so the owner can close the card view directly; it hides the window, releases the
	/// scroll and waits in eWaitGetCardSearchClose for both to finish.
	/// </summary>
	public void CardPauseOff()
	{
		SearchTableManager.Instance.DisableTapText();
		this.m_CharaWindow.Hide();
		ScrollDirectionController.Instance.PauseOff();
		this.m_eState = State.eWaitGetCardSearchClose;
	}

	/// <summary>
	/// Proceeds only when the scroll has stopped playing and the window has fully closed, so the
	/// next banner or dialog does not overlap them.
	/// </summary>
	private void waitGetCardSearchClose()
	{
		this.m_CharaWindow.UpdateMain();

		if ((ScrollDirectionController.Instance.IsPlay() == false) &&
			(this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
		{
			var searchManager = UserDataManager.Instance.GetSearchManager();
			// The status here is read from the search manager's result data, not from
			// m_SearchResultData.
			var resultStatus = (SearchTableManager.SearchResultStatus)searchManager.SearchResultData.result_status;
			switch (resultStatus)
			{
			case SearchTableManager.SearchResultStatus.eSuccess:
				// On a final search the reward is claimed at once; otherwise eGet means the reward
				// was already fetched, so only the unlock banner remains, and eNone means the
				// player still gets to choose whether to continue.
				if (this.isFinal())
				{
					this.getRewardCommon();
				}
				else if (this.m_eRewardType == SearchReward.RewardType.eGet)
				{
					if (!this.isNoneBuilding())
					{
						this.m_eState = State.eInitClearSearchOpenBuilding;
					}
					else
					{
						this.resultEnd();
					}
				}
				else
				{
					ScrollDirectionController.Instance.PauseOff();
					this.m_CharaWindow.HideImmidiate();

					this.openContinueDialog();

					this.m_eState = State.eContinueConfirm;
				}
				break;
			// A failed result offers the revive dialog; other status values leave the state
			// unchanged.
			case SearchTableManager.SearchResultStatus.eFailure:
				this.openReviveDialog();
				this.m_eState = State.eConfirmRevive;
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds the continue prompt for the search being rewarded, inserting that search's name into
	/// the text for the STR1 keyword; the dialog's answer is read by continueConfirm.
	/// </summary>
	private void openContinueDialog()
	{
		var searchManager = UserDataManager.Instance.GetSearchManager();
		SearchParam.eID id = searchManager.GetRewardSearchID();
		SearchParam.Element param = SearchParam.Get(id);

		ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
		arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.SearchText_Success_Continue_Confirm_SubTitle);
		arg.m_strText = GameMessage.Get(GameMessage.eID.SearchText_Success_Continue_Confirm_Text, GameMessage.eKeyword.STR1, param.m_Name);
		arg.m_size = new Vector2(24f, 24f);
		arg.m_strYesText = GameMessage.Get(GameMessage.eID.SearchText_Success_Continue_Confirm_Btn_Yes);
		arg.m_strNoText = GameMessage.Get(GameMessage.eID.SearchText_Success_Continue_Confirm_Btn_No);
		arg.m_bChangeBG = false;

		this.m_Dialog.Setup(arg);
		this.m_Dialog.Open();
	}
	
	/// <summary>
	/// Activates the effect object before playing, then lets failedAnim tick it until it ends.
	/// </summary>
	private void initFailedAnim()
	{
		UnityEngine.Debug.Log("initFailedAnim");
		this.m_SearchResultEffect.gameObject.SetActive(true);
		this.m_SearchResultEffect.PlayFailed();
		this.m_eState = State.eFailedAnim;
	}
	
	/// <summary>
	/// When the animation ends, level 1 of the selected search goes straight to a retire request;
	/// higher levels get the revive dialog first.
	/// </summary>
	private void failedAnim()
	{
		this.m_SearchResultEffect.UpdateMain();
		if (this.m_SearchResultEffect.IsEnd())
		{
			var data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
			if (data.iLevel == 1)
			{
				this.kickRetire();
			}
			else
			{
				this.openReviveDialog();
				this.m_eState = State.eConfirmRevive;
			}
		}
	}
	
	private void initFailedSearchDirection()
	{
		UnityEngine.Debug.Log("initFailedSearchDirection()");
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();
		SearchParam.eID id = searchManager.GetRewardSearchID();
		SearchParam.Element element = SearchParam.Get(id);
		ScrollDirectionController.Instance.SetForwardText(GameMessage.Get(GameMessage.eID.SearchText_Failed_Title_Top) + (int)id, -355f);
		ScrollDirectionController.Instance.SetMiddleText(element.m_Name, -190f);
		ScrollDirectionController.Instance.SetEndText(GameMessage.Get(GameMessage.eID.SearchText_Failed_Title_Bottom), -15f);
		ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eSearchFailure);
		ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
		ScrollDirectionController.Instance.Begin(true, SearchReward.SCROLL_WIDTH, false, false);
		SoundManager.Instance.PlaySe(9, 1f, 1f);
		this.m_eState = State.eWaitFailedSearchForward;
	}
	
	private void waitFailedSearchForward()
	{
		ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();
		if (answer == ScrollDirectionController.eAnswer.ePauseOn)
		{
			UnityEngine.Debug.Log("waitFailedSearchForward()");
			this.m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage);
			this.m_CharaWindow.DispImmidiate();
			this.m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			this.m_eState = State.eDispFailedSearchMessage;
		}
	}
	
	private void dispFailedSearchMessage()
	{
		this.m_CharaWindow.UpdateMain();
		ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();
		
		if (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
		{
			if (answer == ScrollDirectionController.eAnswer.ePauseOff)
			{
				UnityEngine.Debug.Log("dispFailedSearchMessage PauseOff");
				CommonBlackBoardController.Instance.Hide();
				ScrollDirectionController.Instance.PauseOff();
				this.m_CharaWindow.Hide();
				this.m_eAnswer = SearchReward.Answer.eClose;
				this.m_eState = SearchReward.State.eWaitClose;
			}
		}
	}
	
	/// <summary>
	/// Same pattern as the failed animation: activate, play, then tick in abortAnim.
	/// </summary>
	private void initAbortAnim()
	{
		UnityEngine.Debug.Log("initAbortAnim");
		this.m_SearchResultEffect.gameObject.SetActive(true);
		this.m_SearchResultEffect.PlayAbort();
		this.m_eState = State.eAbortAnim;
	}
	
	/// <summary>
	/// Once the abort effect finishes, the backdrop is hidden and the sequence waits in eWaitClose
	/// for the character window to close before ending with eClose.
	/// </summary>
	private void abortAnim()
	{
		this.m_SearchResultEffect.UpdateMain();
		if (this.m_SearchResultEffect.IsEnd())
		{
			CommonBlackBoardController.Instance.Hide();
			this.m_eAnswer = SearchReward.Answer.eClose;
			this.m_eState = SearchReward.State.eWaitClose;
		}
	}
	
	/// <summary>
	/// Activates and starts the win animation, which winAnim ticks.
	/// </summary>
	private void initWinAnim()
	{
		UnityEngine.Debug.Log("initWinAnim");
		this.m_SearchResultEffect.gameObject.SetActive(true);
		this.m_SearchResultEffect.PlayWin();
		this.m_eState = State.eWinAnim;
	}
	
	/// <summary>
	/// On a final search the reward is requested at once; callbackGetReward then moves on to the
	/// card banner without replaying the result effect.
	/// </summary>
	private void winAnim()
	{
		this.m_SearchResultEffect.UpdateMain();
		if (this.m_SearchResultEffect.IsEnd())
		{
			if (this.isFinal())
			{
				this.getRewardCommon();
			}
			else
			{
				this.StopEffect();
				this.m_eState = State.eInitGetCardSearchDirection;
			}
		}
	}
	
	/// <summary>
	/// Ends the sequence once the character window has finished closing; m_eAnswer must be set
	/// before entering this state.
	/// </summary>
	private void waitClose()
	{
		this.m_CharaWindow.UpdateMain();

		if (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
		{
			UnityEngine.Debug.Log("waitClose");
			this.m_eState = SearchReward.State.eEnd;
		}
	}

	/// <summary>
	/// Returns false when the selected search is not open, without asking the manager whether it is
	/// final; callbackGetReward calls this before SearchManager.Clear runs.
	/// </summary>
	private bool isFinal()
	{
		var searchManager = UserDataManager.Instance.GetSearchManager();

		if (searchManager.IsOpenSearch(searchManager.GetSelectedData().eID) == false)
		{
			return false;
		} 

		return searchManager.IsFinal(searchManager.GetSelectedData().eID);
	}

	/// <summary>
	/// Yes leads to the next-level start banner; No claims the reward now via getRewardCommon.
	/// </summary>
	private void continueConfirm()
	{
		this.m_Dialog.UpdateMain();

		if (this.m_Dialog.IsEnd())
		{
			switch (this.m_Dialog.GetAnswer())
			{
			case ConfirmWindow.eAnswer.eYes:
				this.m_eState = SearchReward.State.eWaitContinueClose;
				break;
			case ConfirmWindow.eAnswer.eNo:
				this.getRewardCommon();
				break;
			}
		}
	}
	
	/// <summary>
	/// Waits for the search confirm window to be closed, then shows the start banner for the next
	/// level of the selected search.
	/// </summary>
	private void waitContinueClose()
	{
		if (SearchConfirmWindow.Instance.GetWindowState() == SearchConfirmWindow.eWindowState.eClose)
		{
			SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
			SearchParam.Element param = SearchParam.Get(data.eID);
			
			Dictionary<GameMessage.eKeyword, string> dic = new Dictionary<GameMessage.eKeyword, string>();
			dic.Add(GameMessage.eKeyword.STR1, param.m_Name);
			// The level shown is one higher than iLevel, while the subtitle is indexed by iLevel
			// itself; with iLevel 0 the text shows 1 and uses m_SubTitle[0].
			dic.Add(GameMessage.eKeyword.NUM1, (data.iLevel + 1).ToString());
			dic.Add(GameMessage.eKeyword.STR2, param.m_SubTitle[data.iLevel]);

			string text = GameMessage.Get(GameMessage.eID.SearchText_Start_Scroll, dic);
			ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
			ScrollDirectionController.Instance.SetMiddleText(text, -190f);
			ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eSearchStart);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
			ScrollDirectionController.Instance.Begin(true, 280f);
			SoundManager.Instance.PlaySe(9, 1f, 1f);
			this.m_eState = State.eWaitSearchScroll;
		}
	}
	
	/// <summary>
	/// On ePauseOn opens the character window asking to start the search, with a message chosen by
	/// the selected search's level.
	/// </summary>
	private void updateWaitSearchScroll()
	{
		ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();
		
		if (answer == ScrollDirectionController.eAnswer.ePauseOn)
		{
			SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
			this.m_CharaWindow = CastleCharaWindowController.Instance;
			this.m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eSearchStartConfirm);
			// The message ID is the base 100065 plus iLevel, so each level reads a different
			// entry.
			this.m_CharaWindow.SetMessage(GameMessage.Get((GameMessage.eID)(100065 + data.iLevel)), CharaMessageParam.eEmission.eHappy);
			this.m_CharaWindow.DispImmidiate();
			this.m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			this.m_eState = State.eWaitConfirmSearch;
		}
	}
	
	/// <summary>
	/// While the window is opening or closing it is only ticked; answers are read only when it is
	/// settled.
	/// </summary>
	private void updateConfirmSearch()
	{
		if (this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpening ||
			this.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClosing)
		{
			this.m_CharaWindow.UpdateMain();
		}
		else
		{
			CastleCharaWindowController.eAnswer answer = this.m_CharaWindow.GetAnswer();

			switch (answer)
			{
			// Closing this window returns to the continue dialog instead of ending the sequence.
			case CastleCharaWindowController.eAnswer.eClose:
				ScrollDirectionController.Instance.PauseOff();
				this.m_CharaWindow.Hide();
				this.openContinueDialog();
				this.m_eState = State.eContinueConfirm;
				break;
			// Starting the search ends with answer eContinue; the owner is responsible for
			// starting the next level.
			case CastleCharaWindowController.eAnswer.eSearchStart:
				ScrollDirectionController.Instance.PauseOff();
				this.m_CharaWindow.Hide();
				this.m_eAnswer = SearchReward.Answer.eContinue;
				this.m_eState = SearchReward.State.eEnd;
				break;
			}
		}
	}
	
	private void waitCancelClose()
	{
		this.m_Dialog.UpdateMain();
		if (this.m_Dialog.IsEnd())
		{
			switch (this.m_Dialog.GetAnswer())
			{
			case ConfirmWindow.eAnswer.eYes:
				this.getRewardCommon();
				break;
			case ConfirmWindow.eAnswer.eNo:
				this.openContinueDialog();
				this.m_eState = State.eWaitContinueClose;
				break;
			}
		}
	}
	
	private void closeDialog()
	{
		ConfirmWindow.Instance.Close();
	}
	
	/// <summary>
	/// Sends the reward request for the selected search and its deck; the result arrives in
	/// callbackGetReward.
	/// </summary>
	private void kickGetReward()
	{
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		RDHTypes.SearchStartData startData = new RDHTypes.SearchStartData();
		startData.search_id = (int)data.eID;
		startData.deck_id = data.iDeckNo;
		GameServer.Search.Get_Reward(new GameServer.Callback(this.callbackGetReward), startData);
	}
	
	/// <summary>
	/// On an error, checkSearchError has already set eError and eEnd, so only the character window
	/// is hidden here.
	/// </summary>
	private void callbackGetReward(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		
		if (this.checkSearchError(rd))
		{
			this.m_CharaWindow.Hide();
			return;
		}
		RDHSearchGet_Reward rdhsearchGet_Reward = (RDHSearchGet_Reward)rd;
		RDHTypes.SearchRewardData rewardData = UserDataManager.Instance.GetSearchManager().SearchRewardData;
		PlayerDataManager playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
		rewardData = rdhsearchGet_Reward.rewardData;
		// Rebuilds the card array from the reward's commanders, overwriting the one made from the
		// result data, with the same null rules for empty slots.
		this.m_CardDataArray = new CardData[rewardData.commanders.Length];
		for (int i = 0; i < rewardData.commanders.Length; i++)
		{
			if (rewardData.commanders[i] != null && rewardData.commanders[i].cardId != -1)
			{
				CardData cardData = new CardData(rewardData.commanders[i]);
				this.m_CardDataArray[i] = cardData;
			}
		}
		// Slot num of the deck lines up with the num-th deck card of the reward; a level-up is
		// recorded when the levels differ, e.g. a stored lv 5 against a reward level of 7 records
		// prev 5 and next 7.
		int num = 0;
		foreach (RDHTypes.DeckCard deckCard in rewardData.deckcards)
		{
			if (playerDataManager.unitDataArray[rewardData.deck_id][num] != null && playerDataManager.unitDataArray[rewardData.deck_id][num].cardID > 0 && deckCard.level != playerDataManager.unitDataArray[rewardData.deck_id][num].lv)
			{
				SearchManager.LevelupCard levelupCard = default(SearchManager.LevelupCard);
				levelupCard.m_iManagementID = deckCard.manageId;
				levelupCard.m_iCardID = deckCard.cardId;
				levelupCard.m_iPrevLv = playerDataManager.unitDataArray[rewardData.deck_id][num].lv;
				levelupCard.m_iNextLv = deckCard.level;
				UserDataManager.Instance.GetSearchManager().AddLevelupCard(deckCard.manageId, levelupCard);
			}
			num++;
		}
		// Unlock lists are filtered before OnGetMissionReward is called below, so IsOpend reflects
		// the state before this reward; IDs of -1 are skipped.
		this.m_BuildingIDList.Clear();
		foreach (int num2 in rewardData.buildingIds)
		{
			if (num2 != -1)
			{
				if (!UserDataManager.Instance.GetBuildingLockManager().IsOpend((BuildingParam.eID)num2))
				{
					this.m_BuildingIDList.Add((BuildingParam.eID)num2);
				}
			}
		}
		this.m_BGIDList.Clear();
		foreach (int num2 in rewardData.bgIds)
		{
			if (num2 != -1)
			{
				if (!UserDataManager.Instance.GetBGManager().IsOpend((BGParam.eID)num2))
				{
					this.m_BGIDList.Add((BGParam.eID)num2);
				}
			}
		}
		this.m_EffectIDList.Clear();
		foreach (int num2 in rewardData.effectIds)
		{
			if (num2 != -1)
			{
				if (!UserDataManager.Instance.GetBGManager().IsOpend((CastleEffectParam.eID)num2))
				{
					this.m_EffectIDList.Add((CastleEffectParam.eID)num2);
				}
			}
		}
		// Level, ryo and friend points are overwritten with the server's values, while exp, zeni
		// and food are added to the current values.
		UserDataManager.Instance.GetPlayerDataManager().level = rewardData.lv;
		UserDataManager.Instance.GetPlayerDataManager().exp = UserDataManager.Instance.GetPlayerDataManager().exp + rewardData.exp;
		UserDataManager.Instance.GetPlayerDataManager().AddZeni(rewardData.zeni);
		UserDataManager.Instance.GetPlayerDataManager().AddKome(rewardData.food);
		UserDataManager.Instance.GetPlayerDataManager().ryo = rewardData.ryo_total;
		UserDataManager.Instance.GetPlayerDataManager().friendPoint = rewardData.gacha_point_total;
		UserDataManager.Instance.GetBuildingLockManager().OnGetMissionReward(rewardData);
		UserDataManager.Instance.GetBGManager().OnGetMissionReward(rewardData);
		// Deck slots are replaced with the rewarded card data only where the management IDs match;
		// this runs after the level-up loop, which needs the old levels still in place.
		int num3 = 0;
		foreach (RDHTypes.DeckCard deckCard2 in rewardData.deckcards)
		{
			if (playerDataManager.unitDataArray[rewardData.deck_id][num3] != null && playerDataManager.unitDataArray[rewardData.deck_id][num3].cardID > 0 && playerDataManager.unitDataArray[rewardData.deck_id][num3].managementID == deckCard2.manageId)
			{
				CardData cardData2 = new CardData(deckCard2);
				playerDataManager.unitDataArray[rewardData.deck_id][num3] = cardData2;
				UserDataManager.Instance.GetCardManager().Replace(cardData2);
			}
			num3++;
		}
		// Cards won from the search are added to the card collection, skipping the null slots.
		foreach (CardData cardData3 in this.m_CardDataArray)
		{
			if (cardData3 != null)
			{
				UserDataManager.Instance.GetCardManager().Add(cardData3);
			}
		}
		foreach (RDHTypes.DeckCard deckCard3 in rewardData.deckcards)
		{
			if (deckCard3 != null)
			{
				CardData cardDataByManageId = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(deckCard3.manageId);
				if (cardDataByManageId != null)
				{
					cardDataByManageId = new CardData(deckCard3);
				}
			}
		}
		// Marks the reward as fetched, which changes the branch taken later in
		// waitGetCardSearchClose.
		this.m_eRewardType = SearchReward.RewardType.eGet;

		// Final searches skip the result text effect and go to the card banner; other searches
		// play the result effect and wait in resultText for it to finish.
		if (this.isFinal())
		{
			this.StopEffect();
			this.m_eState = State.eInitGetCardSearchDirection;
		}
		else
		{
			this.PlayResultEffect();
			this.m_eState = State.eResultText;
		}

		// Runs after the state change and the isFinal check; the saved data then includes the
		// applied reward and the cleared search.
		UserDataManager.Instance.GetSearchManager().Clear(rewardData);
		UserDataManager.Instance.GetMissionManager().OnClearSearch();
		LocalSaveDataManager.Instance.Save();
	}
	
	private bool isNoneListAll()
	{
		return this.isNoneBuilding() && this.isNoneCard();
	}
	
	private bool isNoneBuilding()
	{
		return this.m_BuildingIDList.Count <= 0 && this.m_BGIDList.Count <= 0 && this.m_EffectIDList.Count <= 0;
	}
	
	private bool isNoneCard()
	{
		return this.m_CardDataArray.Length <= 0;
	}
	
	/// <summary>
	/// eWaitGetReward has no case in UpdateMain, so the sequence idles until callbackGetReward sets
	/// the next state.
	/// </summary>
	private void getRewardCommon()
	{
		this.kickGetReward();
		LoadingIndicater.Instance.Deactivate();
		this.m_eState = State.eWaitGetReward;
	}
	
	/// <summary>
	/// On Back, restores everything hidden when the detail opened, re-enables the tap hint at the
	/// card position and returns to waiting for input.
	/// </summary>
	private void commanderDetail()
	{
		CommanderDetailController.eAnswer answer = CommanderDetailController.Instance.GetAnswer();
		
		if (answer == CommanderDetailController.eAnswer.eBack)
		{
			CommanderDetailController.Instance.Hide();
			CommonBlackBoardController.Instance.DispImidiate();
			SearchTableManager.Instance.m_Edit.SetActive(true);
			ScrollDirectionController.Instance.gameObject.SetActive(true);
			this.m_CharaWindow.DispImmidiate();
			SearchTableManager.Instance.EnableTapText(SearchTableManager.GET_CARD_TAP_POS);
			this.m_eState = State.eWaitGetCardSearchMessage;
		}
	}
	
	/// <summary>
	/// Maps icon names Card1 through Card5 to indices 0 to 4; any other name returns -1.
	/// </summary>
	private int getPressedCardIndex(GameObject go)
	{
		string name;

		name = go.name;

		switch (name)
		{
		case "Card1":
			return 0;
		case "Card2":
			return 1;
		case "Card3":
			return 2;
		case "Card4":
			return 3;
		case "Card5":
			return 4;
		}
		return -1;
	}

	/// <summary>
	/// Checks the transport error first and the server result code second; either one shows the
	/// error window and ends with answer eError, returning true so the callback stops.
	/// </summary>
	private bool checkSearchError(RDHBase rd)
	{
		if (rd.IsErrorHappened())
		{
			LoadingIndicater.Instance.Deactivate();
			ErrorWindow.Instance.SetText(rd.GetNetErrorMsg());
			ErrorWindow.Instance.Open();
			this.m_eAnswer = SearchReward.Answer.eError;
			this.m_eState = SearchReward.State.eEnd;
			return true;
		}
		GameServer.eResult result = rd.GetResult();
		if (result != GameServer.eResult.SUCCESS)
		{
			LoadingIndicater.Instance.Deactivate();
			ErrorWindow.Instance.SetText(result.ToMessageString());
			ErrorWindow.Instance.Open();
			this.m_eAnswer = SearchReward.Answer.eError;
			this.m_eState = SearchReward.State.eEnd;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Entry point for a search result: stores it, clears the reward type, builds the card array
	/// and starts the treasure box, whose ready state treasureBoxFadeIn polls.
	/// </summary>
	public void FadeInTreasureBox(RDHTypes.SearchResultData result)
	{
		this.m_SearchResultData = result;
		this.m_eRewardType = SearchReward.RewardType.eNone;
		this.createCardDataArray(result);
		this.m_SearchResultEffect.PlayTreasureBoxStartToWait();
		this.m_eState = State.eTreasureBoxFadeIn;
	}
	
	/// <summary>
	/// Reads m_SearchResultData rather than the argument, so the field has to be assigned first, as
	/// FadeInTreasureBox does; null commanders produce an empty array.
	/// </summary>
	private void createCardDataArray(RDHTypes.SearchResultData result)
	{
		if (this.m_SearchResultData.commanders == null)
		{
			this.m_CardDataArray = new CardData[0];
			return;
		}

		this.m_CardDataArray = new CardData[this.m_SearchResultData.commanders.Length];

		for (int i = 0; i < this.m_SearchResultData.commanders.Length; i++)
		{
			if (this.m_SearchResultData.commanders[i] != null && this.m_SearchResultData.commanders[i].cardId != -1)
			{
				CardData cardData = new CardData(this.m_SearchResultData.commanders[i]);
				this.m_CardDataArray[i] = cardData;
			}
		}
	}
	
	/// <summary>
	/// Enables touch on the treasure box only once it reaches its waiting pose.
	/// </summary>
	private void treasureBoxFadeIn()
	{
		if (this.m_SearchResultEffect.IsWaitTreasureBox())
		{
			this.m_SearchResultEffect.SetActiveTreasureBoxTouch(true);
			this.m_eState = SearchReward.State.eTreasureBoxTouch;
		}
	}
	
	/// <summary>
	/// When the box has finished opening, plays the clear, success or failed effect according to
	/// the result status and whether the search is final.
	/// </summary>
	private void treasureBoxTouch()
	{
		if (this.m_SearchResultEffect.IsEndTreasureBox())
		{
			this.m_SearchResultEffect.StopTreasureBox();
			this.m_SearchResultEffect.SetActiveTreasureBoxTouch(false);
			SearchTableManager.SearchResultStatus searchResultStatus = (SearchTableManager.SearchResultStatus)this.m_SearchResultData.result_status;

			switch (searchResultStatus)
			{
			case SearchTableManager.SearchResultStatus.eSuccess:
				if (this.isFinal())
				{
					this.PlayClearEffect();
				}
				else
				{
					this.PlaySuccessEffect();
				}
				break;
			case SearchTableManager.SearchResultStatus.eFailure:
				this.PlayFailedEffect();
				break;
			}
			this.m_eState = State.eTextEffect;
		}
	}
	
	/// <summary>
	/// After the effect text finishes, hands over to the win or failed animation through PlayWin or
	/// PlayFailed, which set the next state.
	/// </summary>
	private void textEffect()
	{
		SearchTableManager.SearchResultStatus searchResultStatus = (SearchTableManager.SearchResultStatus)this.m_SearchResultData.result_status;
		if (this.m_SearchResultEffect.IsTextEnd())
		{
			switch (searchResultStatus)
			{
			case SearchTableManager.SearchResultStatus.eSuccess:
				this.StopEffect();
				this.PlayWin();
				break;
			case SearchTableManager.SearchResultStatus.eFailure:
				this.StopEffect();
				this.PlayFailed();
				break;
			}
		}
	}

	/// <summary>
	/// After the reward result text, plays a sound and moves to the card banner.
	/// </summary>
	private void resultText()
	{
		if (this.m_SearchResultEffect.IsTextEnd())
		{
			SoundManager.Instance.PlaySe(16, 1f, 1f);
			this.StopEffect();
			this.m_eState = State.eInitGetCardSearchDirection;
		}
	}

	/// <summary>
	/// Closes any open instance immediately before reopening it in revive mode over a backdrop,
	/// then waits in confirmRevive.
	/// </summary>
	private void openReviveDialog()
	{
		UseGemConfirmWindow.Instance.CloseImmediate();
		UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eSearchRevive);
		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

		this.m_eState = State.eConfirmRevive;
	}

	/// <summary>
	/// First records the player's choice and starts closing the window; the chosen branch runs on a
	/// later frame, once the window reports eClose.
	/// </summary>
	private void confirmRevive()
	{
		var add = UseGemConfirmWindow.Instance.GetAnswerState();

		if (add == UseGemConfirmWindow.eAnswerState.eClose)
		{
			UseGemConfirmWindow.Instance.Close();
			this.m_eNextState = State.eConfirmLost;
		}
		else if (add == UseGemConfirmWindow.eAnswerState.eYes)
		{
			UseGemConfirmWindow.Instance.Close();
			this.m_eNextState = State.eReviveGemShop;
		} 
		else if (add == UseGemConfirmWindow.eAnswerState.eReward)
		{
			UseGemConfirmWindow.Instance.Close();
			this.m_eNextState = State.eInitGetCardSearchDirection;
		}

		// When the window is closed with no choice recorded, m_eNextState is eNone and no branch
		// runs.
		if (UseGemConfirmWindow.Instance.GetWindowState() == UseGemConfirmWindow.eWindowState.eClose)
		{
			switch (this.m_eNextState)
			{
			case State.eReviveGemShop:
				this.reviveRequest();
				break;
			case State.eConfirmLost:
				this.kickRetire();
				break;
			case State.eInitGetCardSearchDirection:
				this.m_eState = this.m_eNextState;
				break;
			}

			this.m_eNextState = State.eNone;
		}
	}

	/// <summary>
	/// Reviving needs at least the continue cost in ryo: with 40 ryo against a cost of 60 the gem
	/// shop opens; with 60 or more the sequence ends with eRevived.
	/// </summary>
	private void reviveRequest()
	{
		if (UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetSearchContinueCost())
		{
			this.m_GemShopFlow.Open(SearchTableManager.Instance.GetEdit(), SearchTableManager.Instance.RyoLabel());
			this.m_eState = State.eReviveGemShop;
		}
		else
		{
			this.m_eAnswer = SearchReward.Answer.eRevived;
			this.m_eState = SearchReward.State.eEnd;
		}
	}

	/// <summary>
	/// When the shop closes, the revive dialog is shown again, so the player can retry with the new
	/// balance or pick another option.
	/// </summary>
	private void reviveGemShop()
	{
		this.m_GemShopFlow.UpdateMain();

		if (this.m_GemShopFlow.IsEnd())
		{
			this.openReviveDialog(); 
		}
	}

	private void useGemFlow()
	{
	}

	private string getJenderStr()
	{
		return (UserDataManager.Instance.GetPlayerDataManager().gender != 1) ? "姫" : "殿";
	}

	/// <summary>
	/// Shows the loading indicator and sends the retire request for the selected search and its
	/// deck; eWaitRetire has no UpdateMain case, so only callbackRetire moves on.
	/// </summary>
	private void kickRetire()
	{
		LoadingIndicater.Instance.Activate();
		var data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		GameServer.Search.RetireParam param = new GameServer.Search.RetireParam();
		param.startData = new RDHTypes.SearchStartData();
		param.startData.search_id = (int)data.eID;
		param.startData.deck_id = data.iDeckNo;
		GameServer.Search.Retire(new GameServer.Callback(this.callbackRetire), param);
		this.m_eState = SearchReward.State.eWaitRetire;
	}
	
	/// <summary>
	/// On success, cancels the selected search's data, saves it and ends with eClose; on error,
	/// checkSearchError has already set eError and eEnd.
	/// </summary>
	private void callbackRetire(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		
		if (this.checkSearchError(rd))
		{
			this.m_CharaWindow.Hide();
			return;
		}
		var data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		UserDataManager.Instance.GetSearchManager().GetData(data.eID).Cancel();

		LocalSaveDataManager.Instance.Save();
		CommonBlackBoardController.Instance.Hide();
		this.m_eAnswer = SearchReward.Answer.eClose;
		this.m_eState = SearchReward.State.eEnd;
	}
	
	/// <summary>
	/// Ends via eWaitClose, so the sequence finishes once the character window has closed.
	/// </summary>
	private void resultEnd()
	{
		CommonBlackBoardController.Instance.Hide();
		this.m_eAnswer = SearchReward.Answer.eClose;
		this.m_eState = SearchReward.State.eWaitClose;
	}
	
	private static Dictionary<string, int> hw;
	
	/// <summary>
	/// Outcome read by the owner after IsEnd: closed, continue to the next level, revived, or
	/// error.
	/// </summary>
	public enum Answer
	{
		eNone,
		eClose,
		eContinue,
		eRevived,
		eError
	}
	
	/// <summary>
	/// Whether the reward has been fetched from the server in this sequence.
	/// </summary>
	private enum RewardType
	{
		eNone,
		eGet
	}
	
	/// <summary>
	/// Steps of the sequence; eNone is -1, so the following members count up from 0.
	/// </summary>
	private enum State
	{
		eNone = -1,
		eContinueConfirm,
		eWaitContinueClose,
		eWaitCancelClose,
		eWaitGetReward,
		eInitClearSearchOpenBuilding,
		eWaitClearSearchOpenBuildingForward,
		eDispClearSearchOpenBuilding,
		eWaitClearSearchOpenBuildingClose,
		eInitGetCardSearchDirection,
		eWaitGetCardSearchForward,
		eWaitGetCardSearchPlayAnim,
		eWaitGetCardSearchMessage,
		eWaitGetCardSearchClose,
		eCommanderDetail,
		eInitFailedAnim,
		eFailedAnim,
		eInitFailedSearchDirection,
		eWaitFailedSearchForward,
		eDispFailedSearchMessage,
		eInitAbortAnim,
		eAbortAnim,
		eInitWinAnim,
		eWinAnim,
		eWaitClose,
		eEnd,
		eCommonError,
		eTreasureBoxFadeIn,
		eTreasureBoxTouch,
		eTextEffect,
		eTextEffectWait,
		eWaitSearchScroll,
		eWaitConfirmSearch,
		eResultText,
		eConfirmRevive,
		eWaitRevive,
		eReviveGemShop,
		eReviveAnnounce,
		eConfirmLost,
		eWaitFailedEnd,
		eUseGemFlow,
		eWaitRetire
	}
}
