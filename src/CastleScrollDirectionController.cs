/*
 * Runs the castle screen's notification sequences as one per-frame state machine. These cover
 * level-ups, mission-clear rewards, newly added missions and searches, login bonuses, unlocked
 * buildings and card level-ups. Judge picks the next pending notification by a fixed priority and
 * sets m_State. UpdateMain, called every frame, then advances that sequence: it usually starts a
 * scroll through ScrollDirectionController, opens the character window when the scroll pauses, and
 * waits until both have finished. Most sequences call Judge again as they end, so several pending
 * notices chain together, and eEnd is reported through GetAnswer once Judge finds nothing; the
 * login, speciality and friend-building sequences report eEnd directly. Mission-clear sequences
 * also send server requests whose callbacks set m_State themselves, and Setup must run before
 * UpdateMain because the states use the window and particle system it resolves.
 */
using System.Collections.Generic;
using UnityEngine;
using RDHTypes;

/// <summary>
/// Holds the active step in m_State and a read-once result in m_Anser; the state accessor and
/// GetAnswer expose progress to whatever calls UpdateMain.
/// </summary>
public class CastleScrollDirectionController : MonoBehaviour 
{
	/// <summary>
	/// Result handed out by GetAnswer: eEnd when a sequence has finished with nothing further
	/// chained, eUpdatePlayerState after mission reward data has been applied to the player data,
	/// and eNone otherwise or after a read.
	/// </summary>
	public enum eAnswer : int
	{
		eNone = 0,
		eEnd,
		eUpdatePlayerState,
	}

	/// <summary>
	/// Most notifications use a run of states: Init sets texts and starts the scroll, WaitForward
	/// waits for the scroll's pause, Disp shows the window, and WaitEnd waits for the scroll and
	/// the window to finish. No case handles eIdle, so UpdateMain does nothing while idle.
	/// </summary>
	public enum eState : int
	{
		eIdle = 0,
		eInitLevelDirection,
		eWaitLevelUpParamForward,
		eDispLevelUpParam,
		eWaitLevelUpParamEnd,
		eWaitLevelUpItemForward,
		eDispLevelUpItem,
		eWaitLevelUpItemEnd,
		eInitClearMissionDirection,
		eWaitClearMissionLoadEventChara,
		eWaitClearMissionForward,
		eDispClearMissionMessage,
		eDispClearMissionGetRewardConfirm,
		/// <summary>
		/// eWaitMissionClear and eWaitMissionGetReward have no case in UpdateMain; they hold while
		/// a server request is in flight, and only the request callbacks move the state out of
		/// them.
		/// </summary>
		eWaitMissionClear,
		eErrorMissionClear,
		eWaitMissionGetReward,
		eErrorMissionGetReward,
		eErrorGotReward,
		eWaitMissionCardGetDirection,
		/// <summary>
		/// Reached both from the no-card reward path in CallbackMissionGetReward and after the card
		/// gacha animation; it waits for the reward gauge animation to stop.
		/// </summary>
		eWaitClearMIssionMoveGage,
		eDispClearMissionContributionConfirm,
		eDispClearMissionContributionSelect,
		eWaitClearMissionTwitter,
		eWaitClearMissionFacebook,
		eWaitClearMissionPost,
		eDispClearMissionPostRewardGachaP,
		eWaitClearMissionEnd,
		eInitClearMissionOpenBuilding,
		eWaitClearMissionOpenBuildingForward,
		eDispClearMissionOpenBuilding,
		eWaitClearMissionOpenBuildingClose,
		eWaitLoadEventChara,
		eInitNewEventMissionDirection,
		eWaitNewEventMissionForward,
		eDispNewEventMission,
		eWaitNewEventMissionEnd,
		eInitNewMissionDirection,
		eWaitNewMissionForward,
		eDispNewMission,
		eWaitNewMissionEnd,
		eInitLoginBonusDirection,
		eWaitLoginBonusDirectionForward,
		eDispLoginBonusItem,
		eWaitLoginBonusDirectionEnd,
		eInitLoginSpecialityInfo,
		eDispLoginSpecialityInfo,
		eWaitLoginSpecialityEnd,
		eInitLoginDummyRewardInfo,
		eDispLoginDummyRewardInfo,
		eWaitLoginDummyRewardEnd,
		eInitLoginGachaPInfo,
		eDispLoginGachaPInfo,
		eWaitLoginGachaPInfoEnd,
		eInitLoginLordInfo,
		eDispLoginLordInfo,
		eWaitLoginLordInfoEnd,
		eInitSpecialtyDirection,
		eWaitSpecialtyDirection,
		eInitFriendOpenBuildingDirection,
		eWaitFriendOpenBuildingDirection,
		eInitFriendCloseBuildingDirection,
		eWaitFriendCloseBuildingDirection,
		eInitLevelUpCard,
		eWaitLevelUpCardForward,
		eDispLevelUpCard,
		eWaitLevelUpCardEnd,
		eInitSearchAnnounce,
		eWaitSearchAnnounce,
		eDispSearchAnnounce,
		eWaitSearchAnnounceEnd,
		eInitNewSearchDirection,
		eWaitNewSearchForward,
		eDispNewSearch,
		eWaitNewSearchEnd,
		/// <summary>
		/// Entered when a mission's success state is eTimeOver; m_Dialog is pumped here until it
		/// ends, then the normal mission end follows.
		/// </summary>
		eMissionTimeOver,
	};

	/// <summary>
	/// Scene references set on the component; m_CharaWindow is replaced in Setup and
	/// m_EffectPaperSnowPrefab is only read for its child particle system.
	/// </summary>
	public LevelUpRewardWindow			m_LevelupRewardWindow;
	public CastleLoginBonusWindow		m_LoginBonusWindow;
	/// <summary>
	/// Overwritten in Setup with CastleCharaWindowController.Instance, so any value assigned on the
	/// component is not used after Setup.
	/// </summary>
	public CastleCharaWindowController	m_CharaWindow;
	public CastleGridFlicker			m_GridFlicker;
	public TwitterAccess				m_TwitterAccess;
	public GameObject					m_EffectPaperSnowPrefab;

	/// <summary>
	/// Looked up once in Setup; it is restarted when a level-up sequence begins and stopped when
	/// the level-up or card level-up sequences end.
	/// </summary>
	private ParticleSystem				m_EffectPaperSnow;

	/// <summary>
	/// Current step; written by UpdateMain, Judge, BeginLoginBonusDirection and the three server
	/// callbacks.
	/// </summary>
	private eState						m_State;
	/// <summary>
	/// Read-once result: GetAnswer returns it and resets it to eNone, so each eEnd or
	/// eUpdatePlayerState is seen by a single read.
	/// </summary>
	private eAnswer						m_Anser;

	/// <summary>
	/// IDs shown as newly unlocked. The level-up path fills them from the managers' not-notified
	/// queues, the mission reward callback fills them from the single IDs in its response, and the
	/// friend-building paths fill m_BuildingIDList from their own queues. The Create methods assign
	/// new list objects instead of clearing the old ones.
	/// </summary>
	private List<BuildingParam.eID>		m_BuildingIDList = new List<BuildingParam.eID>();
	/// <summary>
	/// Filled only by CreateBuildingIDList and shown by the speciality reward window.
	/// </summary>
	private List<BuildingParam.eID>		m_BuildingIDListOfSpeciality = new List<BuildingParam.eID>();
	private List<BGParam.eID>			m_BGIDList = new List<BGParam.eID>();
	private List<CastleEffectParam.eID>	m_EffectIDList = new List<CastleEffectParam.eID>();

	/// <summary>
	/// Pages of added mission names, at most seven per page, stepped through with m_CurrentIndex.
	/// </summary>
	private List<string>				m_MissionStringList = new List<string>();
	/// <summary>
	/// Set by Judge before a new-mission sequence starts; isEvent also scans it.
	/// </summary>
	private MissionParam.eID[]			m_AddedMissionIDArray;
	/// <summary>
	/// Page index shared by the mission and search paging, since only one sequence runs at a time.
	/// </summary>
	private int							m_CurrentIndex;
	/// <summary>
	/// Card level-up entries taken from the search manager in Judge and rendered as one message in
	/// eWaitLevelUpCardForward.
	/// </summary>
	private List<SearchManager.LevelupCard>	m_LevelupCardList = new List<SearchManager.LevelupCard>();
	private List<string>				m_SearchStringList = new List<string>();
	private SearchParam.eID[]			m_AddedSearchIDArray;
	/// <summary>
	/// Mission being presented; every server call, parameter lookup and window setup in the clear
	/// sequence uses this ID.
	/// </summary>
	private MissionParam.eID			m_CleardMIssionID;
	private SearchParam.eID				m_CleardSearchID;

	/// <summary>
	/// Seconds to wait after TwitterAccess.Init before logging in; the countdown itself lives in
	/// m_waitCnt.
	/// </summary>
	private readonly float				WAIT_TWITTER_INIT = 0.25f;
	/// <summary>
	/// While positive, UpdateMain only counts it down and skips the state machine entirely.
	/// </summary>
	private float						m_waitCnt;
	/// <summary>
	/// Event character whose title and closing messages are chosen in the event new-mission
	/// sequence.
	/// </summary>
	private int							m_EventCharaId;

	/// <summary>
	/// Yes-only dialog for the mission time-over notice, set up in openMissionTimerOverDialog and
	/// pumped by missionTimerOver.
	/// </summary>
	private ConfirmWindowLight			m_Dialog = new ConfirmWindowLight();

	//----------------------------------------------------------------------
	// アクセサ.
	//----------------------------------------------------------------------
	public eState state { get { return m_State; } }

	/// <summary>
	/// Must run before UpdateMain. It binds the character window singleton, sets up the grid
	/// flicker with gridSize, and finds the particle system under m_EffectPaperSnowPrefab; the
	/// per-frame states use all three.
	/// </summary>
	public void Setup(float gridSize)
	{
		m_CharaWindow = CastleCharaWindowController.Instance;

		m_CharaWindow.Setup();

		m_GridFlicker.Setup(gridSize);

		m_EffectPaperSnow = this.m_EffectPaperSnowPrefab.GetComponentInChildren<ParticleSystem>();
	}

	/// <summary>
	/// Advances the current state by at most one step per call. Waiting states poll the scroll,
	/// windows or loaders and leave until their condition holds, while ending states may hand over
	/// to another sequence within the same call through Judge.
	/// </summary>
	public void UpdateMain()
	{
		// The Twitter delay blocks every state: while it is positive nothing else is updated. At
		// 60 frames per second, 0.25 s is about 15 calls.
		if (m_waitCnt > 0f)
		{
			m_waitCnt -= Time.deltaTime;

			if (m_waitCnt <= 0f)
			{
				m_waitCnt = 0f;

				// Only the Twitter wait arms this timer, so the login starts when the countdown
				// ends in that state.
				if (m_State == eState.eWaitClearMissionTwitter)
				{
					m_TwitterAccess.SetLoginFailedEvent();
					m_TwitterAccess.LogIn();
				}
			}

			return;
		}

		switch(m_State)
		{
		case eState.eInitLevelDirection:
            {
                // レベルアップ直後であることは、通知済みレベルと現在のレベルの差から判定できる.

                int nextLevel = UserDataManager.Instance.GetPlayerDataManager().notifiedLevel;
                // Rows n and n+1 of LevelParam are compared, where n is the notified level. For
                // example, notified 3 and actual level 5 shows the 3→4 changes now; notifiedLevel
                // becomes 4 below, Judge later finds 4 < 5, and this state runs again for 4→5.
                LevelParam.Element oldLevel = LevelParam.Get(nextLevel);
                LevelParam.Element newLevel = LevelParam.Get(nextLevel + 1);

                //----------------------------------------------------------------------.

                CastleMainManager.Instance.GetGridManager().ChangeGridSize(newLevel.grid_num);
                // The grid manager is resized to the new level first; the flicker is given both
                // the old and the new grid size.
                m_GridFlicker.SetSize(oldLevel.grid_num, newLevel.grid_num);

                // コメント取得.

                string strMessage = string.Empty;
                // Each stat that grew adds one line formatted with the increase, and every line
                // after the first is prefixed with a newline.
                System.Text.StringBuilder comment = new System.Text.StringBuilder();

                if (newLevel.friend_num > oldLevel.friend_num)
                {
                    string count = GameMessage.Get(GameMessage.eID.LevelupTextFriend);
                    comment.AppendFormat(count, (newLevel.friend_num - oldLevel.friend_num));
                }

                if (newLevel.food_max > oldLevel.food_max)
                {
                    if (comment.Length > 0) comment.Append("\n");

                    string count = GameMessage.Get(GameMessage.eID.LevelupTextKomeMax);
                    comment.AppendFormat(count, (newLevel.food_max - oldLevel.food_max));
                }

                if (newLevel.trade_max > oldLevel.trade_max)
                {
                    if (comment.Length > 0) comment.Append("\n");

                    string count = GameMessage.Get(GameMessage.eID.LevelupTextRyoMax);
                    comment.AppendFormat(count, (newLevel.trade_max - oldLevel.trade_max));
                }

                if (newLevel.cost_max > oldLevel.cost_max)
                {
                    if (comment.Length > 0) comment.Append("\n");

                    string count = GameMessage.Get(GameMessage.eID.LevelupTextUnitCost);
                    comment.AppendFormat(count, (newLevel.cost_max - oldLevel.cost_max));
                }

                if (newLevel.grid_num > oldLevel.grid_num)
                {
                    if (comment.Length > 0) comment.Append("\n");

                    string count = GameMessage.Get(GameMessage.eID.LevelupTextGrid);
                    // The grid line reports the gain in cells, not in side length: old 6 and new 7
                    // gives 49 - 36 = 13.
                    comment.AppendFormat(count, (newLevel.grid_num * newLevel.grid_num - oldLevel.grid_num * oldLevel.grid_num));
                }

                // Unlike the other lines, this one uses the new level's reward_ryo itself rather
                // than a difference between levels.
                if (newLevel.reward_ryo > 0)
                {
                    if (comment.Length > 0) comment.Append("\n");

                    string count = GameMessage.Get(GameMessage.eID.LevelupTextJewel);
                    comment.AppendFormat(count, newLevel.reward_ryo);
                }

                if (newLevel.town_num > oldLevel.town_num)
                {
                    if (comment.Length > 0) comment.Append("\n");

                    strMessage = GameMessage.Get(GameMessage.eID.LevelupTextGetCastle);
                    comment.Append(strMessage);
                    // Castle data managers are indexed from zero, so town_num 2 initializes the
                    // manager at index 1.
                    UserDataManager.Instance.GetCastleDataManager(newLevel.town_num - 1).Initialize();
                }

                //----------------------------------------------------------------------.

                {
                    // Advances notifiedLevel by exactly one and persists it with SaveSystem before
                    // the building-lock and BG managers apply the new level.
                    nextLevel++;

                    UserDataManager.Instance.GetPlayerDataManager().notifiedLevel = nextLevel;
                    LocalSaveDataManager.Instance.SaveSystem();

                    UserDataManager.Instance.GetBuildingLockManager().OnLevelUp(nextLevel);
                    UserDataManager.Instance.GetBGManager().OnLevelUp(nextLevel);
                }

                ScrollDirectionController.Instance.SetForwardText("城主レベルが", -355f);
                // The level shown is the incremented value, the level just reached.
                ScrollDirectionController.Instance.SetMiddleText("レベル" + nextLevel.ToString(), -190f);
                ScrollDirectionController.Instance.SetEndText("にアップしました!!", -15f);
                ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eLevel);
                ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));

                // Must run before the list setters below, because it assigns new list objects;
                // handing the lists over earlier would give the window the previous ones.
                CreateBuildingIDList();

                UserDataManager.Instance.GetMissionManager().CreateMissionList();

                //----------------------------------------------------------------------.

                m_CharaWindow.SetMessage(comment.ToString(), CharaMessageParam.eEmission.eHappy, false);
                m_CharaWindow.SetBuildingIDList(m_BuildingIDList);
                m_CharaWindow.SetBGIDList(m_BGIDList);
                m_CharaWindow.SetEffectIDList(m_EffectIDList);

                ScrollDirectionController.Instance.Begin(true, 200f);

                m_State = eState.eWaitLevelUpParamForward;

                // Clear, Stop and then Play restart the paper-snow from its beginning even if it
                // was still playing.
                m_EffectPaperSnow.Clear();
                m_EffectPaperSnow.Stop();
                m_EffectPaperSnow.Play();

                SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_078_LEVELUP, 1f, 1f);
            }
			break;

		// Common step: once the scroll reports ePauseOn, the character window opens in message
		// mode on the game layer.
		case eState.eWaitLevelUpParamForward:
			ScrollDirectionController.eAnswer eAnswerForward = ScrollDirectionController.Instance.GetAnswer();
			if (eAnswerForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispLevelUpParam;
			}
			break;
		
		case eState.eDispLevelUpParam:
			m_CharaWindow.UpdateMain();

			ScrollDirectionController.eAnswer eAnswerParam = ScrollDirectionController.Instance.GetAnswer();

			// ePauseOff is acted on only while the window's state is eOpen; the window is then
			// hidden and the scroll resumed together.
			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && eAnswerParam == ScrollDirectionController.eAnswer.ePauseOff)
			{
				m_CharaWindow.Hide();
				ScrollDirectionController.Instance.PauseOff();
				m_State = eState.eWaitLevelUpParamEnd;
			}
			break;

		case eState.eWaitLevelUpParamEnd:
			m_CharaWindow.UpdateMain();

			// Both the scroll and the window must have finished before the sequence moves on.
			if(ScrollDirectionController.Instance.IsPlay() == false && 
			   m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				// Only the building list decides whether a second "new buildings" scroll follows.
				// Otherwise the sequence ends here, and Judge either starts another pending
				// notification or the controller goes idle with eEnd.
				if (m_BuildingIDList.Count > 0)
				{
					ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
					ScrollDirectionController.Instance.SetMiddleText("新しい建物が\n追加されました", -190f);
					ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
					ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eItemAdd);
					ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
					ScrollDirectionController.Instance.Begin(true, 200f,false,true);

					m_State = eState.eWaitLevelUpItemForward;
				}
				else 
				{
					m_EffectPaperSnow.Stop();

					// チュートリアル時は一旦Idleに戻ってもらいます.
					if (Judge() == false)
					{
						m_CharaWindow.Delete();
						m_Anser = eAnswer.eEnd;
						m_State = eState.eIdle;

						//チュートリアルイベントが存在したら止める.
						if (TutorialMainManager.Instance != null)
						{
							TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
						}
					}
				}
			}
			break;

		case eState.eWaitLevelUpItemForward:
			ScrollDirectionController.eAnswer eAnswerItemForward = ScrollDirectionController.Instance.GetAnswer();
			if(eAnswerItemForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eLevelUpBuilding, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispLevelUpItem;
			}
			break;

		// This state closes on either the scroll's ePauseOff or the window's own eClose answer,
		// whereas the parameter state listens only to the scroll.
		case eState.eDispLevelUpItem:
			m_CharaWindow.UpdateMain();

			ScrollDirectionController.eAnswer eAnswerItem = ScrollDirectionController.Instance.GetAnswer();
			CastleCharaWindowController.eAnswer eAnswerTalk = m_CharaWindow.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
			{
				if (eAnswerItem == ScrollDirectionController.eAnswer.ePauseOff || eAnswerTalk == CastleCharaWindowController.eAnswer.eClose)
				{
					m_CharaWindow.Hide();
					ScrollDirectionController.Instance.PauseOff();
					m_State = eState.eWaitLevelUpItemEnd;

					// The paper-snow is stopped here on the building path; the no-building path
					// stops it in eWaitLevelUpParamEnd.
					m_EffectPaperSnow.Stop();
				}
			}
			break;
			
		case eState.eWaitLevelUpItemEnd:
			m_CharaWindow.UpdateMain();

			// Judge is evaluated only after the first two conditions hold; if it returns true it
			// has already set the next sequence's first state.
			if(ScrollDirectionController.Instance.IsPlay() == false && 
			   m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose &&
			   Judge() == false) 
			{
				m_Anser = eAnswer.eEnd;
				m_State = eState.eIdle;
				m_CharaWindow.Delete();

				//チュートリアルイベントが存在したら止める.
				if (TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
				}
			}
			break;
			
		// Start of the mission-clear sequence. A mission with an event character first loads that
		// character; any other mission, including an unknown ID, starts the scroll immediately.
		case eState.eInitClearMissionDirection:
			// 依頼クリア直後であることは、通知したかどうかのフラグとクリア依頼からわかる.
			m_CleardMIssionID = UserDataManager.Instance.GetMissionManager().GetCleardMissionID();

			if(TutorialMainManager.Instance != null)
			{
				if (TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMission_01_DispMissionScroll)
				{
					if(m_CleardMIssionID == MissionParam.eID.eInvalid)
					{//とれていなかったら、仮で依頼を更新.データ取りでチュートリアル専用依頼が取れなかった場合の対処.
						m_CleardMIssionID = MissionParam.eID.eMission_00001;
					}
				}
			}

			// クリア依頼が特別バージョンかどうか確認する.
			MissionParam.Element missionParam = MissionParam.Get(m_CleardMIssionID);
			// missionParam is null for an ID with no entry; playClearMissionScroll then shows an
			// empty name.
			if (missionParam != null && missionParam.IsEventChara())
			{
				loadClearMissionEventChara(missionParam.GetEventChara());
			}
			else
			{
				playClearMissionScroll();
			}
			break;

		case eState.eWaitClearMissionLoadEventChara:
			waitLoadClearMissionEventChara();
			break;

		case eState.eWaitClearMissionForward:
			ScrollDirectionController.eAnswer eAnswerClearForward = ScrollDirectionController.Instance.GetAnswer();
			if (eAnswerClearForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage,mission);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispClearMissionMessage;
			}
			break;

		case eState.eDispClearMissionMessage:
			m_CharaWindow.UpdateMain();

			ScrollDirectionController.eAnswer eAnswerClearMessage = ScrollDirectionController.Instance.GetAnswer();

			// After the message, the same window switches to the reward confirmation for this
			// mission instead of closing.
			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && eAnswerClearMessage == ScrollDirectionController.eAnswer.ePauseOff)
			{
				MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);//依頼情報.
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionClearConfirm, mission);
				m_State = eState.eDispClearMissionGetRewardConfirm;

				// チュートリアル用. ここで演出を終える.
				if (TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			break;

		case eState.eDispClearMissionGetRewardConfirm:
			// Leaves UpdateMain while any ConfirmWindow is not closed, so the character window's
			// answer is not read until that dialog has gone.
			if (ConfirmWindow.Instance.GetWindowState() != CommonWindowController.eWindowState.eClose)
			{
				return;
			}

			CastleCharaWindowController.eAnswer eAnswerClearMissionGetClearConfirm = m_CharaWindow.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
			{
				// Cancelling still checks the success state, so an expired mission shows the limit
				// dialog before the sequence ends.
				if (eAnswerClearMissionGetClearConfirm == CastleCharaWindowController.eAnswer.eCancelReward)
				{
					if (UserDataManager.Instance.GetMissionManager().GetSuccessState(m_CleardMIssionID) == MissionManager.eSuccessState.eTimeOver)
					{
						openMissionTimerOverDialog();
					}
					else
					{
						missionEnd();
					}
				}
				else if (eAnswerClearMissionGetClearConfirm == CastleCharaWindowController.eAnswer.eGetReward)
				{
					// The request depends on the mission manager's success state. eWaitComplete
					// needs Clear and then Getreward, which the Clear callback chains itself.
					// eConplete needs only Getreward, and eTimeOver shows the limit dialog. Any
					// other value leaves the state unchanged.
					MissionManager.eSuccessState eMissionSuccessState = UserDataManager.Instance.GetMissionManager().GetSuccessState(m_CleardMIssionID);
					if (eMissionSuccessState == MissionManager.eSuccessState.eWaitComplete)
					{
						KickMissionClear();
						LoadingIndicater.Instance.Activate(true);
						// The indicator stays on until CallbackMissionGetReward succeeds or an
						// error path deactivates it.
						m_State = eState.eWaitMissionClear;
					}
					else if (eMissionSuccessState == MissionManager.eSuccessState.eConplete)
					{
						KickMissionGetReward();
						LoadingIndicater.Instance.Activate(true);
						m_State = eState.eWaitMissionGetReward;
					}
					else if (eMissionSuccessState == MissionManager.eSuccessState.eTimeOver)
					{
						openMissionTimerOverDialog();
					}
				}
			}

			break;

		// Retry dialog after a failed Clear. Yes closes the dialog and shows the loading
		// indicator. No closes it, shows the character window again and returns to the reward
		// confirmation.
		case eState.eErrorMissionClear:
			{
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				if (answer == ConfirmWindow.eAnswer.eYes)
				{
					ConfirmWindow.Instance.Close();
					LoadingIndicater.Instance.Activate(true);
				}
				else if (answer == ConfirmWindow.eAnswer.eNo)
				{
					ConfirmWindow.Instance.Close();
					m_CharaWindow.DispImmidiate();
					m_State = eState.eDispClearMissionGetRewardConfirm;
				}

				// The Clear request is re-sent on the frame the dialog's state reads eClose, and
				// the state returns to waiting for the callback.
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					KickMissionClear();
					m_State = eState.eWaitMissionClear;
				}
			}
			break;

		case eState.eErrorMissionGetReward:
			{
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				if (answer == ConfirmWindow.eAnswer.eYes)
				{
					ConfirmWindow.Instance.Close();
					LoadingIndicater.Instance.Activate(true);
				}
				else if (answer == ConfirmWindow.eAnswer.eNo)
				{
					ConfirmWindow.Instance.Close();
					m_CharaWindow.DispImmidiate();
					m_State = eState.eDispClearMissionGetRewardConfirm;
				}

				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					KickMissionGetReward();
					m_State = eState.eWaitMissionGetReward;
				}
			}
			break;

		// Reached when the server reports the reward as already collected. After the error
		// window's button, the sequence skips the gauge animation and goes straight to the posting
		// confirmation.
		case eState.eErrorGotReward:
			{
				if (ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					m_CharaWindow.DispImmidiate();

					MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);//依頼情報.
					m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionTweetConfirm, mission);
					m_State = eState.eDispClearMissionContributionConfirm;
				}
			}
			break;
		// Entered from CallbackMissionGetReward when the reward includes cards. It drives the
		// gacha animation every frame and, once the animation stops, re-enables each object that
		// callback hid before starting the reward gauge.
		case eState.eWaitMissionCardGetDirection:

			ShopGachaAnimManager.Instance.UpdateMain();

			if (ShopGachaAnimManager.Instance.IsPlaying())
			{
				//ガチャアニメが終了するのを待つ.
				break;
			}

			//以下、ガチャアニメ終了時状態復帰処理.
			ScrollDirectionController.Instance.m_TouchBlocker.SetActive(true);
			ScrollDirectionController.Instance.gameObject.SetActive(true);

			CastleMainManager.Instance.gameObject.SetActive(true);

			CommonBlackBoardController.Instance.DispImidiate();
			m_CharaWindow.DispImmidiate();

			{
				MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionDispAnim, mission);
			}
			// The gauge was prepared in CallbackMissionGetReward by SetUpRewardGageAnimation; this
			// call only starts it.
			m_CharaWindow.BeginRewardGageAnimation();

			//確認ウインドウから.
			m_State = eState.eWaitClearMIssionMoveGage;
			// On the card path eUpdatePlayerState is reported here; the no-card path sets it
			// inside the callback.
			m_Anser = eAnswer.eUpdatePlayerState;

			break;

		case eState.eWaitClearMIssionMoveGage:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.IsPlayRewardGageAnimation() == false)
			{
				MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionTweetConfirm, mission);
				m_State = eState.eDispClearMissionContributionConfirm;
			}
			break;
		case eState.eDispClearMissionContributionConfirm:
			CastleCharaWindowController.eAnswer eAnswerClearMissionContributionConfirm = m_CharaWindow.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
			{
				// Declining to post releases the event character, resumes the scroll and heads to
				// the common mission end; a running tutorial is advanced at the same point.
				if (eAnswerClearMissionContributionConfirm == CastleCharaWindowController.eAnswer.eCancelTweet)
				{
					m_CharaWindow.Hide();
					// 依頼ボイスカット
					clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];
					castle.GetEventChara().ReleaseChara();

					ScrollDirectionController.Instance.PauseOff();
					m_State = eState.eWaitClearMissionEnd;

					// チュートリアル用
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
				}
				else if (eAnswerClearMissionContributionConfirm == CastleCharaWindowController.eAnswer.eTweet)
				{
					m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionTweetSelect, false);
					m_State = eState.eDispClearMissionContributionSelect;
				}
			}
			break;

		case eState.eDispClearMissionContributionSelect:
			CastleCharaWindowController.eAnswer eAnswerClearMissionContributionSelect = m_CharaWindow.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
			{
				// For Twitter, the post text is taken from the window, and the window and scroll
				// are removed immediately. TwitterAccess is then initialized, and the login itself
				// waits WAIT_TWITTER_INIT seconds through the timer at the top of UpdateMain.
				if (eAnswerClearMissionContributionSelect == CastleCharaWindowController.eAnswer.eTweetTwitter)
				{
					m_TwitterAccess.SetPostText( m_CharaWindow.GetTweetText() );
					m_waitCnt = WAIT_TWITTER_INIT;
					m_State = eState.eWaitClearMissionTwitter;
					m_CharaWindow.HideImmidiate();
					ScrollDirectionController.Instance.EndImmediate();

					// Init runs after the state and timer are already set, so the login happens
					// only after the countdown and only if the state is still the Twitter wait.
					m_TwitterAccess.Init();
				}
				else if (eAnswerClearMissionContributionSelect == CastleCharaWindowController.eAnswer.eTweetFaceBook)
				{
					m_State = eState.eWaitClearMissionFacebook;
					m_CharaWindow.HideImmidiate();
					// Facebook hides the window and deactivates the scroll object rather than
					// ending it.
					ScrollDirectionController.Instance.gameObject.SetActive(false);
				}
				else if (eAnswerClearMissionContributionSelect == CastleCharaWindowController.eAnswer.eClose)
				{
					MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);
					m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionTweetConfirm, mission);
					m_State = eState.eDispClearMissionContributionConfirm;
				}
			}
			break;

		case eState.eWaitClearMissionTwitter:
			// On success, both Twitter and Facebook are marked as used for this mission, and the
			// post request follows; its callback grants the gacha points.
			if (m_TwitterAccess.GetState() == TwitterAccess.eState.eSuccess)
			{
				// 依頼ボイスカット
				clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];   //城壁紙を取得
				castle.GetEventChara().ReleaseChara(); //城壁紙を破棄	
	
				m_TwitterAccess.End();
				UserDataManager.Instance.GetMissionManager().UseTwitter(m_CleardMIssionID);
				UserDataManager.Instance.GetMissionManager().UseFaceBook(m_CleardMIssionID);//Facebookも合わせて、提供済みにする.

				KickMissionPost();
				m_State = eState.eWaitClearMissionPost;
				// The loading indicator covers the post request until CallbackMissionPost turns it
				// off.
				LoadingIndicater.Instance.Activate(true);
			}
			else if (m_TwitterAccess.GetState() == TwitterAccess.eState.eError)
			{
				// On error the select menu returns, with the window shown again and the scroll
				// object re-enabled, so another choice can be made.
				m_TwitterAccess.End();
				m_State = eState.eDispClearMissionContributionSelect;
				m_CharaWindow.DispImmidiate();
				ScrollDirectionController.Instance.gameObject.SetActive(true);
			}
			break;

		case eState.eWaitClearMissionFacebook:
			{
				//ssconnect側で終了しました検知してステートが動くのでここでは何もしない
			}
			break;

		// Waits for the reward message's button, then for the error window to finish closing,
		// before moving to the mission end step.
		case eState.eDispClearMissionPostRewardGachaP:
			if (ErrorWindow.Instance.IsPushButton())
			{
				ErrorWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			if (ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_State = eState.eWaitClearMissionEnd;
			}

			break;
		case eState.eWaitClearMissionEnd:
			m_CharaWindow.UpdateMain();
			
			if(ScrollDirectionController.Instance.IsPlay() == false && 
			  (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
			{
				// With no building, BG or effect unlocked by the reward, the sequence ends. Any
				// entry in one of the three lists leads to the new-building scroll instead.
				if (m_BuildingIDList.Count <= 0 && m_BGIDList.Count <= 0 && m_EffectIDList.Count <= 0)
				{
					// With a tutorial running, || skips Judge and the sequence ends straight away;
					// otherwise Judge may chain into another notification.
					if (TutorialMainManager.Instance != null || Judge() == false)
					{
						m_Anser = eAnswer.eEnd;
						m_State = eState.eIdle;
						m_CharaWindow.Delete();
					}
				}
				else
				{
					m_State = eState.eInitClearMissionOpenBuilding;
				}
			}
			break;

		case eState.eInitClearMissionOpenBuilding:
			ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
			ScrollDirectionController.Instance.SetMiddleText("新しい建物が\n追加されました", -190f);
			ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eItemAdd);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
			ScrollDirectionController.Instance.Begin(true, 200f, false, true);
			m_State = eState.eWaitClearMissionOpenBuildingForward;
			break;

		case eState.eWaitClearMissionOpenBuildingForward:
			ScrollDirectionController.eAnswer openBuildingAnswerForward = ScrollDirectionController.Instance.GetAnswer();
			if (openBuildingAnswerForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eLevelUpBuilding, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispClearMissionOpenBuilding;
			}
			break;

		case eState.eDispClearMissionOpenBuilding:
			m_CharaWindow.UpdateMain();

			ScrollDirectionController.eAnswer eAnswerOpenBuilding = ScrollDirectionController.Instance.GetAnswer();
			CastleCharaWindowController.eAnswer eAnswerOpenBuildingTalk = m_CharaWindow.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen)
			{
				if (eAnswerOpenBuilding == ScrollDirectionController.eAnswer.ePauseOff || eAnswerOpenBuildingTalk == CastleCharaWindowController.eAnswer.eClose)
				{
					m_CharaWindow.Hide();
					ScrollDirectionController.Instance.PauseOff();
					m_State = eState.eWaitClearMissionOpenBuildingClose;
				}
			}
			break;

		case eState.eWaitClearMissionOpenBuildingClose:
			m_CharaWindow.UpdateMain();

			if(ScrollDirectionController.Instance.IsPlay() == false && 
			   (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
			{
				// Same tutorial rule as in eWaitClearMissionEnd: Judge runs only without a
				// tutorial.
				if (TutorialMainManager.Instance != null || Judge() == false)
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					m_CharaWindow.Delete();
				}
			}
			
			break;

		case eState.eWaitLoadEventChara:
			// Polls the character load that Judge started for an event mission.
			waitLoadEventChara();
			break;

		case eState.eInitNewEventMissionDirection:
			initNewEventMissionDirection();
			break;

		case eState.eWaitNewEventMissionForward:
			waitNewEventMissionForward();
			break;

		case eState.eDispNewEventMission:
			dispNewEventMission();
			break;

		case eState.eWaitNewEventMissionEnd:
			waitNewEventMissionEnd();
			break;
			
		case eState.eInitNewMissionDirection:
			ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
			ScrollDirectionController.Instance.SetMiddleText("新しい依頼が\n追加されました", -190f);
			ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eMIssionAdd);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
			ScrollDirectionController.Instance.Begin(true, 200f);

			// Builds pages from the added IDs, flushing a page once its count passes 6, so each
			// page holds seven names. For example, ten missions give one page of 7 and one page of
			// 3.
			m_MissionStringList.Clear();
			System.Text.StringBuilder missionNames= new System.Text.StringBuilder();
			int	i = 0;
			foreach(MissionParam.eID id in m_AddedMissionIDArray)
			{
				if(missionNames.Length > 0)
				{
					missionNames.Append("\n");
					
				}
				
				MissionParam.Element mission = MissionParam.Get(id);

				if (mission == null)
				{
					continue;
				}

				missionNames.Append("『"+mission.m_Name+"』");
				i++;

				if(i > 6)
				{
					m_MissionStringList.Add(missionNames.ToString());
					missionNames= new System.Text.StringBuilder();
					i = 0;
				}
			}
			
			if(missionNames.Length > 0)
			{
				m_MissionStringList.Add(missionNames.ToString());
			}
			
			m_CurrentIndex = 0;
			// Page 0 is read without a count check, so this state expects at least one named
			// mission. The closing line is added only when the first page is also the last.
			string missionText = m_MissionStringList[m_CurrentIndex];
			if(m_CurrentIndex == m_MissionStringList.Count-1)
			{
				missionText += "\n以上、頼みましたぞ。";
			}
			
			// The first page is set before the scroll pauses, so it is ready when the window opens
			// in eWaitNewMissionForward.
			m_CharaWindow.SetMessage(missionText, CharaMessageParam.eEmission.eNormal, false);
			m_State = eState.eWaitNewMissionForward;
			// SE 演出開始時に再生
			SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_037_GET_MISSON, 1f, 1f);
			break;
	
		case eState.eWaitNewMissionForward:
			ScrollDirectionController.eAnswer eAnswerMissionForward = ScrollDirectionController.Instance.GetAnswer();
			if(eAnswerMissionForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispNewMission;
			}
			break;
		
		case eState.eDispNewMission:
			m_CharaWindow.UpdateMain();
			ScrollDirectionController.eAnswer eAnswerItemMission= ScrollDirectionController.Instance.GetAnswer();
			// Each ePauseOff while the window is open moves to the next page. Stepping past the
			// last page hides the window and resumes the scroll, and the closing line is appended
			// when the last page is reached.
			if(m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && eAnswerItemMission == ScrollDirectionController.eAnswer.ePauseOff)
			{
				m_CurrentIndex++;
				if(m_CurrentIndex >= m_MissionStringList.Count)
				{
					m_CharaWindow.Hide();
					ScrollDirectionController.Instance.PauseOff();
					m_State = eState.eWaitNewMissionEnd;
				}
				else
				{
					string mission = m_MissionStringList[m_CurrentIndex];
					if(m_CurrentIndex == m_MissionStringList.Count-1)
					{
						mission += "\n以上、頼みましたぞ。";
					}
					
					m_CharaWindow.SetMessage(mission, CharaMessageParam.eEmission.eNormal, false);
				}
			}
			break;
			
		case eState.eWaitNewMissionEnd:
			m_CharaWindow.UpdateMain();
			
			if(ScrollDirectionController.Instance.IsPlay() == false && 
			   (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
			{
				// チュートリアル時は一旦Idleに戻ってもらいます.
				if(Judge() == false)
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					
					//チュートリアルイベントが存在したら止める.
					if(TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
					}
				}
			}
			break;
			
		case eState.eInitLoginBonusDirection:
			RDHTypes.Player rd_load = GlobalData.GetInstance().playerGet;
			
			// ログインボーナス.
			ScrollDirectionController.Instance.SetForwardText(GameMessage.Get(GameMessage.eID.Castle_Login_Top), -355f);
			// The middle line substitutes the login streak count for the NUM1 keyword.
			ScrollDirectionController.Instance.SetMiddleText(GameMessage.Get(
				GameMessage.eID.Castle_Login_Text, GameMessage.eKeyword.NUM1, GlobalData.GetInstance().playerGet.loginStreakCount.ToString()), -190f);
			ScrollDirectionController.Instance.SetEndText(GameMessage.Get(GameMessage.eID.Castle_Login_Bottom), -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eLogin);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f, 135f, 0f));
			ScrollDirectionController.Instance.Begin(true, 200f);

			m_State = eState.eWaitLoginBonusDirectionForward;
			// SE 演出開始時に再生
			SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_028_MAIL_HISTORY, 1f, 1f);
			break;
			
		case eState.eWaitLoginBonusDirectionForward:
			ScrollDirectionController.eAnswer eAnswerLoginForward = ScrollDirectionController.Instance.GetAnswer();

			if(eAnswerLoginForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				// The bonus window receives both the login data and the get data from GlobalData.
				m_LoginBonusWindow.SetData(GlobalData.GetInstance().playerLogin, GlobalData.GetInstance().playerGet);
				m_LoginBonusWindow.Open();
				m_State = eState.eDispLoginBonusItem;
			}
			break;
			
		case eState.eDispLoginBonusItem:
			ScrollDirectionController.eAnswer eAnswerLoginBonusItem = ScrollDirectionController.Instance.GetAnswer();
			
			if(m_LoginBonusWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen && eAnswerLoginBonusItem == ScrollDirectionController.eAnswer.ePauseOff)
			{
				m_LoginBonusWindow.Close();
				ScrollDirectionController.Instance.PauseOff();
				m_State = eState.eWaitLoginBonusDirectionEnd;
			}
			break;
			
		case eState.eWaitLoginBonusDirectionEnd:
			// Follow-up panels after the login bonus come in a fixed order: speciality income,
			// dummy battle rewards, gacha points, then lord level-ups. A null socialBonus ends the
			// chain at once, and each later end state checks only the panels after its own.
			if(ScrollDirectionController.Instance.IsPlay() == false && 
			   m_LoginBonusWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				if(GlobalData.GetInstance().playerLogin.socialBonus == null)
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					// justTutorialEnd is cleared when the login chain ends here.
					GlobalData.GetInstance().justTutorialEnd = false;
				}
				else if (UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityRyo() > 0 || UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityKome() > 0)
				{
					m_State = eState.eInitLoginSpecialityInfo;
				}
				else if(GlobalData.GetInstance().playerLogin.socialBonus.dummyEntryCount > 0)
				{
					m_State = eState.eInitLoginDummyRewardInfo;
				}
				else if (GlobalData.GetInstance().playerLogin.socialBonus.buildFriendPt > 0 || 
						GlobalData.GetInstance().playerLogin.socialBonus.supportFriendPt > 0 || 
						GlobalData.GetInstance().playerLogin.socialBonus.likeFriendPt > 0)
				{
					m_State = eState.eInitLoginGachaPInfo;
				}
				else if (GlobalData.GetInstance().playerLogin.lvup_commanders != null &&
					GlobalData.GetInstance().playerLogin.lvup_commanders.Length > 0)
				{
					m_State = eState.eInitLoginLordInfo;
				}
				else
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					GlobalData.GetInstance().justTutorialEnd = false;
				}
			}
			break;

		case eState.eInitLoginSpecialityInfo:
			{
				int specialityCount = 0;
				System.Text.StringBuilder specialityText = new System.Text.StringBuilder();

				// The gross speciality amounts are recalculated through the location manager at
				// each use rather than stored.
				if (UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityRyo() > 0)
				{
					string strText = GameMessage.Get(GameMessage.eID.LoginSpecialityGetRyo);
					specialityText.AppendFormat(strText, UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityRyo());
					specialityCount++;
				}

				if (UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityKome() > 0)
				{
					if (specialityText.Length > 0) specialityText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginSpecialityGetKome);
					specialityText.AppendFormat(strText, UserDataManager.Instance.GetLocationManager().CalcGrossSpecialityKome());
					specialityCount++;
				}

				{
					m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
					// The close button is turned on explicitly, because these info panels end on
					// the window's eClose answer rather than on a scroll.
					m_CharaWindow.m_ButtonClose.gameObject.SetActive(true);
					m_CharaWindow.SetMessage(specialityText.ToString(), CharaMessageParam.eEmission.eHappy, false);
					m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
					m_State = eState.eDispLoginSpecialityInfo;
				}
			}
			break;

		case eState.eDispLoginSpecialityInfo:
			m_CharaWindow.UpdateMain();

			// These panels ignore the scroll; they wait for the window's eClose answer and then
			// for the close to finish.
			if (m_CharaWindow.GetAnswer() == CastleCharaWindowController.eAnswer.eClose)
			{
				m_CharaWindow.Hide();

				m_State = eState.eWaitLoginSpecialityEnd;
			}
			break;

		case eState.eWaitLoginSpecialityEnd:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				// socialBonus is read without a null check here; this state is reached only after
				// eWaitLoginBonusDirectionEnd found it non-null.
				if (GlobalData.GetInstance().playerLogin.socialBonus.dummyEntryCount > 0)
				{
					m_State = eState.eInitLoginDummyRewardInfo;
				}
				else if (GlobalData.GetInstance().playerLogin.socialBonus.buildFriendPt > 0 ||
					GlobalData.GetInstance().playerLogin.socialBonus.supportFriendPt > 0 ||
					GlobalData.GetInstance().playerLogin.socialBonus.likeFriendPt > 0)
				{
					m_State = eState.eInitLoginGachaPInfo;
				}
				else if (GlobalData.GetInstance().playerLogin.lvup_commanders != null &&
					GlobalData.GetInstance().playerLogin.lvup_commanders.Length > 0)
				{
					m_State = eState.eInitLoginLordInfo;
				}
				else
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					GlobalData.GetInstance().justTutorialEnd = false;
				}
			}
			break;

		case eState.eInitLoginDummyRewardInfo:
			{
				System.Text.StringBuilder dummyRewardText = new System.Text.StringBuilder();

				if (GlobalData.GetInstance().playerLogin.socialBonus.dummyEntryCount > 0)
				{
					string strText = GameMessage.Get(GameMessage.eID.LoginDummyBattleCount);
					dummyRewardText.AppendFormat(strText, GlobalData.GetInstance().playerLogin.socialBonus.dummyEntryCount);
				}

				// This newline is unconditional, so Length is already positive at the next check.
				// Any kome, zeni, ryo or exp line after it is therefore preceded by two newlines.
				dummyRewardText.Append("\n");

				int rewardKome = GlobalData.GetInstance().playerLogin.socialBonus.dummyRewardKome;
				if (rewardKome > 0)
				{
					if (dummyRewardText.Length > 0) dummyRewardText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginDummyRewardGetKome);
					dummyRewardText.AppendFormat(strText, rewardKome);

					// Only kome and zeni are added to the player data here; ryo and exp are shown
					// but not written by this code.
					UserDataManager.Instance.GetPlayerDataManager().UpdateKome(UserDataManager.Instance.GetPlayerDataManager().kome + rewardKome);
				}

				int rewardZeni = GlobalData.GetInstance().playerLogin.socialBonus.dummyRewardZeni;
				if (rewardZeni > 0)
				{
					if (dummyRewardText.Length > 0) dummyRewardText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginDummyRewardGetZeni);
					dummyRewardText.AppendFormat(strText, rewardZeni);

					UserDataManager.Instance.GetPlayerDataManager().UpdateZeni(UserDataManager.Instance.GetPlayerDataManager().zeni + rewardZeni);
				}

				if (GlobalData.GetInstance().playerLogin.socialBonus.dummyRewardRyo > 0)
				{
					if (dummyRewardText.Length > 0) dummyRewardText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginDummyRewardGetRyo);
					dummyRewardText.AppendFormat(strText, GlobalData.GetInstance().playerLogin.socialBonus.dummyRewardRyo);
				}

				if (GlobalData.GetInstance().playerLogin.socialBonus.dummyRewardExp > 0)
				{
					if (dummyRewardText.Length > 0) dummyRewardText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginDummyRewardGetExp);
					dummyRewardText.AppendFormat(strText, GlobalData.GetInstance().playerLogin.socialBonus.dummyRewardExp);
				}

				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.m_ButtonClose.gameObject.SetActive(true);
				m_CharaWindow.SetMessage(dummyRewardText.ToString(), CharaMessageParam.eEmission.eHappy, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispLoginDummyRewardInfo;
			}
			break;

		case eState.eDispLoginDummyRewardInfo:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetAnswer() == CastleCharaWindowController.eAnswer.eClose)
			{
				m_CharaWindow.Hide();

				m_State = eState.eWaitLoginDummyRewardEnd;
			}
			break;

		case eState.eWaitLoginDummyRewardEnd:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				if (GlobalData.GetInstance().playerLogin.socialBonus.buildFriendPt > 0 ||
					GlobalData.GetInstance().playerLogin.socialBonus.supportFriendPt > 0 ||
					GlobalData.GetInstance().playerLogin.socialBonus.likeFriendPt > 0)
				{
					m_State = eState.eInitLoginGachaPInfo;
				}
				else if (GlobalData.GetInstance().playerLogin.lvup_commanders != null &&
					GlobalData.GetInstance().playerLogin.lvup_commanders.Length > 0)
				{
					m_State = eState.eInitLoginLordInfo;
				}
				else
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					GlobalData.GetInstance().justTutorialEnd = false;
				}
			}
			break;

		case eState.eInitLoginGachaPInfo:
			{
				int gachaPCount = 0;
				System.Text.StringBuilder gachaPText = new System.Text.StringBuilder();

				RDHTypes.SocialBonus bonus = GlobalData.GetInstance().playerLogin.socialBonus;

				if (bonus.buildFriendPt > 0)
				{
					string strText = GameMessage.Get(GameMessage.eID.LoginGachaPGetBuilding);
					gachaPText.AppendFormat(strText, bonus.buildFriendPt);

					gachaPCount++;
				}

				if (bonus.supportFriendPt > 0)
				{
					if (gachaPText.Length > 0) gachaPText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginGachaPGetBattleSupport);
					gachaPText.AppendFormat(strText, bonus.supportFriendPt);

					gachaPCount++;
				}

				if (bonus.likeFriendPt > 0)
				{
					if (gachaPText.Length > 0) gachaPText.Append("\n");

					string strText = GameMessage.Get(GameMessage.eID.LoginGachaPGetIine);
					gachaPText.AppendFormat(strText, bonus.likeFriendPt);

					gachaPCount++;
				}

				// gachaPCount only decides whether the total line is added. The total is the sum
				// of all three values, for example 10 + 5 + 0 = 15.
				if (gachaPCount > 0)
				{
					gachaPText.Append("\n");
					string strText = GameMessage.Get(GameMessage.eID.LoginGachaPGetTotal);
					gachaPText.AppendFormat(strText, (bonus.supportFriendPt + bonus.buildFriendPt + bonus.likeFriendPt));
				}

				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.m_ButtonClose.gameObject.SetActive(true);
				m_CharaWindow.SetMessage(gachaPText.ToString(), CharaMessageParam.eEmission.eHappy, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispLoginGachaPInfo;
			}
			break;

		case eState.eDispLoginGachaPInfo:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetAnswer() == CastleCharaWindowController.eAnswer.eClose)
			{
				m_CharaWindow.Hide();

				m_State = eState.eWaitLoginGachaPInfoEnd;
			}
			break;

		case eState.eWaitLoginGachaPInfoEnd:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				if (GlobalData.GetInstance().playerLogin.lvup_commanders != null &&
					GlobalData.GetInstance().playerLogin.lvup_commanders.Length > 0)
				{
					m_State = eState.eInitLoginLordInfo;
				}
				else
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					GlobalData.GetInstance().justTutorialEnd = false;
				}
			}
			break;

		case eState.eInitLoginLordInfo:
			{
				System.Text.StringBuilder lordText = new System.Text.StringBuilder();

				RDHTypes.LvupCommanders[] lvupCommanders = GlobalData.GetInstance().playerLogin.lvup_commanders;

				if (lvupCommanders != null)
				{
					for (int index = 0; index < lvupCommanders.Length; index++)
					{
						// Each entry becomes one line: commander_id is cast to CardParam.eID to
						// look up the name, and uplv is shown beside it.
						CardParam.Element cardElement = CardParam.Get((CardParam.eID)lvupCommanders[index].commander_id);

						if (lordText.Length > 0) lordText.Append("\n");
						string strText = GameMessage.Get(GameMessage.eID.LoginLordLevelUp);
						lordText.AppendFormat(strText, cardElement.m_Name, lvupCommanders[index].uplv);
					}
				}

				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.m_ButtonClose.gameObject.SetActive(true);
				m_CharaWindow.SetMessage(lordText.ToString(), CharaMessageParam.eEmission.eHappy, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispLoginLordInfo;
			}
			break;

		case eState.eDispLoginLordInfo:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetAnswer() == CastleCharaWindowController.eAnswer.eClose)
			{
				m_CharaWindow.Hide();

				m_State = eState.eWaitLoginLordInfoEnd;
			}
			break;

		case eState.eWaitLoginLordInfoEnd:
			m_CharaWindow.UpdateMain();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				m_Anser = eAnswer.eEnd;
				m_State = eState.eIdle;
			}
			break;


		// Besides the speciality IDs, CreateBuildingIDList also moves the other not-notified
		// building, BG and effect IDs into their fields and clears them in the managers; this
		// window is given only the speciality list.
		case eState.eInitSpecialtyDirection:
			CreateBuildingIDList();

			m_LevelupRewardWindow.SetIDList(m_BuildingIDListOfSpeciality);
			m_LevelupRewardWindow.SetDispState(LevelUpRewardWindow.eDispState.eGetSpeciality);
			m_LevelupRewardWindow.SetUp();
			m_LevelupRewardWindow.Open();
			m_State = eState.eWaitSpecialtyDirection;
			break;
			
		case eState.eWaitSpecialtyDirection:
			LevelUpRewardWindow.eAnswer rewardWindowAnswer = m_LevelupRewardWindow.GetAnswer();
			
			// Close is requested when the window is open and answers eClose. The sequence ends
			// once the window's state reads eClose, and it does not call Judge again.
			if(m_LevelupRewardWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen && rewardWindowAnswer == LevelUpRewardWindow.eAnswer.eClose)
			{
				m_LevelupRewardWindow.Close();
			}
			
			if( m_LevelupRewardWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_Anser = eAnswer.eEnd;
				m_State = eState.eIdle;
			}
			break;
			
		case eState.eInitFriendOpenBuildingDirection:
			// Same pattern as the speciality window, using the friend-opened building queue
			// drained into m_BuildingIDList.
			CreateOpendFriendBuildingIDList();
			m_LevelupRewardWindow.SetIDList(m_BuildingIDList);
			m_LevelupRewardWindow.SetDispState(LevelUpRewardWindow.eDispState.eFriendOpenBuilding);
			m_LevelupRewardWindow.SetUp();
			m_LevelupRewardWindow.Open();
			m_State = eState.eWaitFriendOpenBuildingDirection;
			break;
			
		case eState.eWaitFriendOpenBuildingDirection:
			LevelUpRewardWindow.eAnswer olRewardWindowAnswer = m_LevelupRewardWindow.GetAnswer();
			
			if(m_LevelupRewardWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen && olRewardWindowAnswer == LevelUpRewardWindow.eAnswer.eClose)
			{
				m_LevelupRewardWindow.Close();
			}
			
			if( m_LevelupRewardWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_Anser = eAnswer.eEnd;
				m_State = eState.eIdle;
			}
			break;
			
		case eState.eInitFriendCloseBuildingDirection:
			CreateClosedFriendBuildingIDList();
			m_LevelupRewardWindow.SetIDList(m_BuildingIDList);
			m_LevelupRewardWindow.SetDispState(LevelUpRewardWindow.eDispState.eFriendCloseBuilding);
			m_LevelupRewardWindow.SetUp();
			m_LevelupRewardWindow.Open();
			m_State = eState.eWaitFriendCloseBuildingDirection;
			break;
			
		case eState.eWaitFriendCloseBuildingDirection:
			LevelUpRewardWindow.eAnswer clRewardWindowAnswer = m_LevelupRewardWindow.GetAnswer();
			
			if(m_LevelupRewardWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen && clRewardWindowAnswer == LevelUpRewardWindow.eAnswer.eClose)
			{
				m_LevelupRewardWindow.Close();
			}
			
			if( m_LevelupRewardWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_Anser = eAnswer.eEnd;
				m_State = eState.eIdle;
			}
			break;

		case eState.eInitLevelUpCard:
			//手紙風のメッセージ画面.
			ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
			ScrollDirectionController.Instance.SetMiddleText("武将が\nレベルアップしました", -190f);
			ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eCardLevelup);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f,195f,0f));
			ScrollDirectionController.Instance.Begin(true,200f);
			SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_078_LEVELUP, 1f, 1f);
			m_State = eState.eWaitLevelUpCardForward;

			break;

		case eState.eWaitLevelUpCardForward:
			ScrollDirectionController.eAnswer lc_answerForward = ScrollDirectionController.Instance.GetAnswer();
			if(lc_answerForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				//メッセージ123ウインドウ表示
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				string new_text = string.Empty;
				// One line per card, from its previous to its next level; every line, including
				// the last, ends with a newline.
				foreach(SearchManager.LevelupCard member in m_LevelupCardList)
				{
					CardParam.Element param = CardParam.Get((CardParam.eID)member.m_iCardID);
					new_text += "『"+param.m_Name+"』がレベル"+member.m_iPrevLv.ToString()+"から"+member.m_iNextLv.ToString()+"になりました\n";
				}
				m_CharaWindow.SetMessage(new_text, CharaMessageParam.eEmission.eHappy, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispLevelUpCard;
			}
			break;
		
		case eState.eDispLevelUpCard:
			m_CharaWindow.UpdateMain();

			ScrollDirectionController.eAnswer lc_eAnswerParam = ScrollDirectionController.Instance.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && lc_eAnswerParam == ScrollDirectionController.eAnswer.ePauseOff)
			{
				m_CharaWindow.Hide();
				ScrollDirectionController.Instance.PauseOff();
				m_State = eState.eWaitLevelUpCardEnd;

				// クリアしておく
				UserDataManager.Instance.GetSearchManager().ClearLevelupCardDictionary();
			}
			break;

		case eState.eWaitLevelUpCardEnd:
			m_CharaWindow.UpdateMain();

			if(ScrollDirectionController.Instance.IsPlay() == false && m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				m_EffectPaperSnow.Stop();

				// チュートリアル時は一旦Idleに戻ってもらいます.
				if (Judge() == false)
				{
					m_CharaWindow.Delete();
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;

					//チュートリアルイベントが存在したら止める.
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
					}
				}
			}
			break;

		// Unlike the paged mission text, the window message here is a single fixed message set
		// before the scroll pauses.
		case eState.eInitSearchAnnounce:
			//手紙風のメッセージ画面.
			ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
			ScrollDirectionController.Instance.SetMiddleText(GameMessage.Get(GameMessage.eID.SearchText_Open_Title), -190f);
			ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eSearchOpen);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f,195f,0f));
			ScrollDirectionController.Instance.Begin(true,200f);
			m_CharaWindow.SetMessage(GameMessage.Get(GameMessage.eID.SearchText_Open_Text), CharaMessageParam.eEmission.eHappy, false);
			SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_037_GET_MISSON, 1f, 1f);
			m_State = eState.eWaitSearchAnnounce;
			break;

		case eState.eWaitSearchAnnounce:
			ScrollDirectionController.eAnswer sa_answerForward = ScrollDirectionController.Instance.GetAnswer();
			if(sa_answerForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispSearchAnnounce;
			}
			break;
		
		case eState.eDispSearchAnnounce:
			m_CharaWindow.UpdateMain();

			ScrollDirectionController.eAnswer sa_eAnswerParam = ScrollDirectionController.Instance.GetAnswer();

			if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && sa_eAnswerParam == ScrollDirectionController.eAnswer.ePauseOff)
			{
				m_CharaWindow.Hide();
				ScrollDirectionController.Instance.PauseOff();
				m_State = eState.eWaitSearchAnnounceEnd;
			}
			break;

		case eState.eWaitSearchAnnounceEnd:
			m_CharaWindow.UpdateMain();

			if(ScrollDirectionController.Instance.IsPlay() == false && m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
			{
				LocalSaveDataManager.Instance.Save();
			
				// チュートリアル時は一旦Idleに戻ってもらいます.
				if (Judge() == false)
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;

					//チュートリアルイベントが存在したら止める.
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
					}
				}
			}
			break;
		
			case eState.eInitNewSearchDirection:
			ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
			ScrollDirectionController.Instance.SetMiddleText(GameMessage.Get(GameMessage.eID.SearchText_Add), -190f);
			ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
			ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eSearchAdd);
			ScrollDirectionController.Instance.SetPos(new Vector3(0f,195f,0f));
			ScrollDirectionController.Instance.Begin(true,200f);

			// Uses the same seven-per-page paging as new missions, with each name inserted into
			// SearchText_Add_Item through the STR1 keyword.
			m_SearchStringList.Clear();
			System.Text.StringBuilder searchNames= new System.Text.StringBuilder();
			int	search_i = 0;
			foreach(SearchParam.eID id in m_AddedSearchIDArray)
			{
				if(searchNames.Length > 0)
				{
					searchNames.Append("\n");
				}

				SearchParam.Element search = SearchParam.Get(id);
				searchNames.Append(GameMessage.Get(GameMessage.eID.SearchText_Add_Item, GameMessage.eKeyword.STR1, search.m_Name));
				search_i++;

				if(search_i> 6)
				{
					m_SearchStringList.Add(searchNames.ToString());
					searchNames= new System.Text.StringBuilder();
					search_i = 0;
				}
			}
			
			if(searchNames.Length > 0)
			{
				m_SearchStringList.Add(searchNames.ToString());
			}
			
			m_CurrentIndex = 0;
			string searchText = m_SearchStringList[m_CurrentIndex];
			if(m_CurrentIndex == m_SearchStringList.Count-1)
			{
				// The end message is appended only to the last page, as with missions.
				searchText += GameMessage.Get(GameMessage.eID.SearchText_Add_End);
			}
			
			m_CharaWindow.SetMessage(searchText, CharaMessageParam.eEmission.eNormal, false);
			m_State = eState.eWaitNewSearchForward;
			// SE 演出開始時に再生
			SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_037_GET_MISSON, 1f, 1f);
			break;
	
		case eState.eWaitNewSearchForward:
			ScrollDirectionController.eAnswer eAnswerSearchForward = ScrollDirectionController.Instance.GetAnswer();
			if(eAnswerSearchForward == ScrollDirectionController.eAnswer.ePauseOn)
			{
				m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
				m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
				m_State = eState.eDispNewSearch;
			}
			break;
		
		case eState.eDispNewSearch:
			m_CharaWindow.UpdateMain();
			ScrollDirectionController.eAnswer eAnswerItemSearch= ScrollDirectionController.Instance.GetAnswer();
			if(m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && eAnswerItemSearch == ScrollDirectionController.eAnswer.ePauseOff)
			{
				m_CurrentIndex++;
				if(m_CurrentIndex >= m_SearchStringList.Count)
				{
					m_CharaWindow.Hide();
					ScrollDirectionController.Instance.PauseOff();
					m_State = eState.eWaitNewSearchEnd;
				}
				else
				{
					string search = m_SearchStringList[m_CurrentIndex];
					if(m_CurrentIndex == m_SearchStringList.Count-1)
					{
						search += GameMessage.Get(GameMessage.eID.SearchText_Add_End);
					}
					
					m_CharaWindow.SetMessage(search, CharaMessageParam.eEmission.eNormal, false);
				}
			}
			break;
			
		case eState.eWaitNewSearchEnd:
			m_CharaWindow.UpdateMain();
			
			if(ScrollDirectionController.Instance.IsPlay() == false && 
			   (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
			{
				// チュートリアル時は一旦Idleに戻ってもらいます.
				if(Judge() == false)
				{
					m_Anser = eAnswer.eEnd;
					m_State = eState.eIdle;
					
					//チュートリアルイベントが存在したら止める.
					if(TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
					}
				}
			}
			break;
		
		case eState.eMissionTimeOver:
			missionTimerOver();
			break;
		}
	}

	/// <summary>
	/// Picks the next pending notification in a fixed priority. The order is speciality buildings,
	/// the one-time login social panels, friend-opened and then friend-closed buildings, a cleared
	/// mission, the tutorial's forced mission, a level-up, added missions, card level-ups, then the
	/// search announce and added searches. It sets m_State to that sequence's first state and
	/// returns true, or returns false with m_State unchanged. The character window is deleted first
	/// on every call.
	/// </summary>
	public bool Judge()//どの演出を再生するか＋要素獲得.
	{
		m_CharaWindow.Delete();

		// 特別
		if (UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedBuildingDataForSpeciality() != null)
		{
			// Chosen while the speciality queue is non-null; eInitSpecialtyDirection drains that
			// queue through CreateBuildingIDList, so the next Judge moves past it.
			m_State = eState.eInitSpecialtyDirection;
			return true;
		}

		// bPlayLoginBonusDirection limits these panels to one showing. Only dummy rewards and
		// gacha points are offered from here, not speciality income or lord level-ups.
		if(!GlobalData.GetInstance().bPlayLoginBonusDirection && GlobalData.GetInstance().playerLogin.socialBonus != null)
		{
			//LoginBonus

			if (GlobalData.GetInstance().playerLogin.socialBonus.dummyEntryCount > 0)
			{
				m_State = eState.eInitLoginDummyRewardInfo;
				GlobalData.GetInstance().bPlayLoginBonusDirection = true;
				return true;
			}

			if (GlobalData.GetInstance().playerLogin.socialBonus.buildFriendPt > 0 ||
				GlobalData.GetInstance().playerLogin.socialBonus.supportFriendPt > 0 ||
				GlobalData.GetInstance().playerLogin.socialBonus.likeFriendPt > 0)
			{
				m_State = eState.eInitLoginGachaPInfo;
				GlobalData.GetInstance().bPlayLoginBonusDirection = true;
				return true;
			}
		}

		//友達からたてる確認
		if (UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedOpendFriendBuildingData() != null)
		{
			m_State = eState.eInitFriendOpenBuildingDirection;
			return true;
		}

		if (UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedClosedFriendBuildingData() != null)
		{
			m_State = eState.eInitFriendCloseBuildingDirection;
			return true;
		}

		//依頼達成確認
		if(UserDataManager.Instance.GetMissionManager().IsExistCleardMission())
		{//依頼クリア確認
			m_State = eState.eInitClearMissionDirection;
			return true;
		}

		// チュートリアル依頼強制
		if(TutorialMainManager.Instance != null)
		{
			if (TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eMission_01_DispMissionScroll)
			{
				m_State = eState.eInitClearMissionDirection;
				return true;
			}
		}

		// Compared with <, so each level gained gets its own sequence until notifiedLevel catches
		// up.
		if(UserDataManager.Instance.GetPlayerDataManager().notifiedLevel < UserDataManager.Instance.GetPlayerDataManager().level)
		{//レベルアップ確認id
			m_State = eState.eInitLevelDirection;
			return true;
		}

		if(UserDataManager.Instance.GetMissionManager().IsAddedNewMission())
		{
			// 依頼追加演出.
			if (UserDataManager.Instance.GetMissionManager().IsAddedNewEventMission())
			{
				// Event missions take precedence. The character is loaded, and only that
				// character's added missions are taken and its flag reset; ordinary additions are
				// not read on this call.
				int eventCharaId = UserDataManager.Instance.GetMissionManager().GetAddedNewEventMissionCharaId();
				loadEventChara(eventCharaId);
				m_State = eState.eWaitLoadEventChara;
				m_AddedMissionIDArray = UserDataManager.Instance.GetMissionManager().GetAddedEventMissionList(eventCharaId);
				UserDataManager.Instance.GetMissionManager().ResetAddedEventMissionFlg(eventCharaId);
			}
			else
			{
				m_State = eState.eInitNewMissionDirection;
				m_AddedMissionIDArray = UserDataManager.Instance.GetMissionManager().GetAddedMissionList();
				UserDataManager.Instance.GetMissionManager().ResetAddedMissionFlg();
			}

			return true;
		}

		//レベルアップカード確認
		if(UserDataManager.Instance.GetSearchManager().IsNotifiedLevelupCard())
		{
			m_State = eState.eInitLevelUpCard;
			m_LevelupCardList = UserDataManager.Instance.GetSearchManager().GetLevelupCardDictionary();
			return true;
		}

		// Search notices need both search to be open and the main tutorial to have ended. The
		// announce comes before any added-search list, and OpenAnnounce is called at once so the
		// announce is not picked again.
		if(GlobalData.GetInstance().IsSearchOpen() && TutorialMainManager.IsEndMainTutorial())
		{
			if(UserDataManager.Instance.GetSearchManager().IsOpenAnnounce() == false)
			{
				m_State = eState.eInitSearchAnnounce;
				UserDataManager.Instance.GetSearchManager().OpenAnnounce();
				return true;
			}

			if(UserDataManager.Instance.GetSearchManager().IsAddedNewSearch())
			{
				m_State = eState.eInitNewSearchDirection;
				// The added-search list is taken and its flag reset in the same step.
				m_AddedSearchIDArray = UserDataManager.Instance.GetSearchManager().GetAddedSearchList();
				UserDataManager.Instance.GetSearchManager().ResetAddedSearchFlg();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Entry point for the login bonus sequence, which Judge never selects; it only sets the first
	/// state, and UpdateMain runs the rest.
	/// </summary>
	public void BeginLoginBonusDirection()
	{
		m_State = eState.eInitLoginBonusDirection;
	}
	
	private void KickMissionClear()
	{
		// チュートリアルバトル待機中にリトライ(インターネット不通になると失敗して戻ってくる)をやり直すとお城でフリーズしてしまう
		// ダイアログを見させるようにしておく
		if(TutorialMainManager.Instance != null)
		{
			GameServer.Mission.Clear(CallbackMissionClear, (int)m_CleardMIssionID, GameServer.eRetry.DialogRetryAll);
		}
		else
		{
			GameServer.Mission.Clear(CallbackMissionClear, (int)m_CleardMIssionID, GameServer.eRetry.None);
		}
	}
	
	/// <summary>
	/// On SUCCESS, the level, exp and ryo from the response are applied and the mission completed
	/// before the reward is requested. MISSION_ALREADY_CLEARED completes it without touching player
	/// stats and continues the same way. Other results and transport errors show a retry
	/// ConfirmWindow and enter eErrorMissionClear.
	/// </summary>
	private void CallbackMissionClear(RDHBase rd)
	{
		if(rd.IsErrorHappened() == false)
		{
			RDHMissionClear rdh = (RDHMissionClear)rd;
			
			GameServer.eResult result = (GameServer.eResult)rdh.resultCode;
			
			if (result == GameServer.eResult.SUCCESS)
			{
				// The level written here can exceed notifiedLevel, which is what lets a later
				// Judge start the level-up sequence.
				UserDataManager.Instance.GetPlayerDataManager().level = rdh.lv;
				UserDataManager.Instance.GetPlayerDataManager().exp = rdh.exp;
				// level and exp are replaced by the response values, while ryo is increased by
				// lvupRyo.
				UserDataManager.Instance.GetPlayerDataManager().ryo += rdh.lvupRyo;
				UserDataManager.Instance.GetMissionManager().Compleate(m_CleardMIssionID);
				KickMissionGetReward();
				m_State = eState.eWaitMissionGetReward;
			}
			else if(result == GameServer.eResult.MISSION_ALREADY_CLEARED)
			{
				UserDataManager.Instance.GetMissionManager().Compleate(m_CleardMIssionID);
				KickMissionGetReward();
				m_State = eState.eWaitMissionGetReward;
			}
			else
			{
				// The indicator is turned off here because the flow now waits on the retry dialog;
				// the success paths above leave it on while the reward request runs.
				LoadingIndicater.Instance.Deactivate();
				string str = rdh.GetResult().ToMessageString();
				str += "\nリトライしますか？";
				ConfirmWindow.Instance.SetText(str);
				ConfirmWindow.Instance.SetSubTitle("エラー");
				ConfirmWindow.Instance.Open();
				m_State = eState.eErrorMissionClear;
			}
		}
		else
		{
			LoadingIndicater.Instance.Deactivate();
			string str = "通信エラーが発生しました。\nリトライしますか？";
			ConfirmWindow.Instance.SetText(str);
			ConfirmWindow.Instance.SetSubTitle("エラー");
			ConfirmWindow.Instance.Open();
			m_State = eState.eErrorMissionClear;
		}
	}
	
	private void KickMissionGetReward()
	{
		// チュートリアルバトル待機中にリトライ(インターネット不通になると失敗して戻ってくる)をやり直すとお城でフリーズしてしまう
		// ダイアログを見させるようにしておく
		if(TutorialMainManager.Instance != null)
		{
			GameServer.Mission.Getreward(CallbackMissionGetReward, (int)m_CleardMIssionID, GameServer.eRetry.DialogRetryAll);
		}
		else
		{
			GameServer.Mission.Getreward(CallbackMissionGetReward, (int)m_CleardMIssionID, GameServer.eRetry.None);
		}
	}
	
	/// <summary>
	/// SUCCESS applies the rewards, rebuilds the unlock lists and saves, then plays either the card
	/// animation or the reward gauge. An already-collected result finalizes the mission locally and
	/// shows a notice. MISSION_NOT_CLEARED restarts from the Clear request, and anything else
	/// offers a retry.
	/// </summary>
	private void CallbackMissionGetReward(RDHBase rd)
	{
		if(rd.IsErrorHappened() == false)
		{
			RDHMissionGetreward rdh = (RDHMissionGetreward)rd;
			
			GameServer.eResult result = (GameServer.eResult)rdh.resultCode;
			
			if (result == GameServer.eResult.SUCCESS)
			{
				LoadingIndicater.Instance.Deactivate();

				// The gauge is set up before the player data changes; BeginRewardGageAnimation
				// starts it later.
				m_CharaWindow.SetUpRewardGageAnimation(m_CleardMIssionID);//ゲージのアニメーションじゃない部分をセットアップ.
				UserDataManager.Instance.GetPlayerDataManager().UpdateZeni(UserDataManager.Instance.GetPlayerDataManager().zeni + rdh.gainedZeni);
				UserDataManager.Instance.GetPlayerDataManager().UpdateKome(UserDataManager.Instance.GetPlayerDataManager().kome + rdh.gainedKome);
				UserDataManager.Instance.GetPlayerDataManager().ryo += rdh.gainedRyo;
				UserDataManager.Instance.GetBuildingLockManager().OnGetMissionReward(rdh);//建物チェック.
				UserDataManager.Instance.GetBGManager().OnGetMissionReward(rdh);//BGチェック.
				
				
				UserDataManager.Instance.GetMissionManager().GetReward(m_CleardMIssionID);	// 依頼カウントを進めた状態にしておく
				
				// Each response carries at most one building, BG and effect ID, with -1 for none.
				// For example, buildingId 12 and bgId -1 leave one building entry and an empty BG
				// list, and eWaitClearMissionEnd uses these lists to decide on the building
				// scroll.
				m_BuildingIDList.Clear();
				if(rdh.buildingId != -1)
				{
					m_BuildingIDList.Add((BuildingParam.eID)rdh.buildingId);
				}
				
				m_BGIDList.Clear();
				if(rdh.bgId != -1)
				{
					m_BGIDList.Add((BGParam.eID)rdh.bgId);
				}
	
				m_EffectIDList.Clear();
				if(rdh.effectId != -1)
				{
					m_EffectIDList.Add((CastleEffectParam.eID)rdh.effectId);
				}

				// Local data is saved after every reward field has been applied and before the
				// card or gauge presentation begins.
				LocalSaveDataManager.Instance.Save();
				LocalSaveDataManager.Instance.SaveSystem(); // 依頼追加演出用.

				//他のガチャアニメにそろえて,ガチャを引いたかのように,highstreamの上に,ガチャアニメを出す.その後,エフェクトを再生.途中でスキップしたら,エフェクトのみ段階的にスキップする.
				
				
				// カードを追加
				if(rdh.commander != null && rdh.commander.Length > 0)
				{
					// Cards path: each card is flagged as new or not for the gacha animation,
					// added to the card manager, and the short animation is played.
					List<CardData> lc_cards = new List<CardData>();
					ShopGachaAnimManager.Instance.Setup();
					foreach(RDHTypes.DeckCard card in rdh.commander)
					{
						// The new flag is computed from IsGotCard before Add below, so it reflects
						// ownership before this reward.
						CardData cardData = new CardData(card);
						
						//new判定.
						ShopGachaAnimManager.Instance.SetCardData(cardData, !UserDataManager.Instance.GetCardManager().IsGotCard(cardData.cardID));
						
						UserDataManager.Instance.GetCardManager().Add(cardData);
						lc_cards.Add( cardData );
					}
					ShopGachaAnimManager.Instance.ShortPlay();

					//ガチャアニメ中に他の部分を消す.
					CastleMainManager.Instance.gameObject.SetActive(false);
					// The castle, the scroll with its touch blocker, the black board and the
					// character window are hidden for the animation; eWaitMissionCardGetDirection
					// reverses each of these.
					ScrollDirectionController.Instance.m_TouchBlocker.SetActive(false);
					ScrollDirectionController.Instance.gameObject.SetActive(false);
					
					CommonBlackBoardController.Instance.HideImidiate();
					m_CharaWindow.HideImmidiate();
					
					m_State = eState.eWaitMissionCardGetDirection;
				}
				else
				{
					m_Anser = eAnswer.eUpdatePlayerState;

					MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);
					m_CharaWindow.DispImmidiate();
					m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionDispAnim, mission);
					m_CharaWindow.BeginRewardGageAnimation();

					m_State = eState.eWaitClearMIssionMoveGage;


					//チュートリアル用.演出終わっても確認ウィンドウ最初を押さないとチュートリアルを抜けない.
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
				}
				
			}
			else if (result == GameServer.eResult.MISSION_REWARD_ALREADY_COLLECTED)//スキップしてリワード受け取りに成功しても、それが成功したと,checkの画面から来たらCLIENTに伝えられない.バトルに行こうとした時に通信失敗してフリーズするトラブルの対処.
			{
				//報酬を受け取ったくせに,こっちでは受け取っていないようになっていると.通信エラーと同等に扱おうかと思ったのだが、それだと依頼状態が巻き戻ってしまい,このパターンではほぼ間違いなくバトル中だ.
				//つまり最悪だ.こうなったら「すでに依頼報酬は獲得済みです」とメッセージを表示し、依頼が確定完了するようにしておく.
				LoadingIndicater.Instance.Deactivate();
				ErrorWindow.Instance.SetText("すでに報酬を受け取り済みです。");
				ErrorWindow.Instance.Open();
				UserDataManager.Instance.GetMissionManager().GetReward(m_CleardMIssionID);	// 依頼カウントを進めた状態にしておく
				UserDataManager.Instance.GetBuildingLockManager().CorrectMissionClear(m_CleardMIssionID);//報酬建物削除(unlock)不足分の補正.
				UserDataManager.Instance.GetBGManager().CorrectMissionClear(m_CleardMIssionID);//報酬BG削除(unlock)不足分の補正.
				// The unlock lists stay as playClearMissionScroll cleared them, so the later end
				// step skips the building scroll.
				m_State = eState.eErrorGotReward;

				LocalSaveDataManager.Instance.Save();
				LocalSaveDataManager.Instance.SaveSystem(); // 依頼追加演出用.
			}
			else if (result == GameServer.eResult.MISSION_NOT_CLEARED)	// 依頼未達成の場合.
			{
				// 依頼クリアからもう一度やり直し.
				KickMissionClear();
				// MISSION_NOT_CLEARED goes back through Clear, and its success callback requests
				// the reward again.
				m_State = eState.eWaitMissionClear;
			}
			else
			{
				LoadingIndicater.Instance.Deactivate();
				string str = rdh.GetResult().ToMessageString();
				str += "\nリトライしますか？";
				ConfirmWindow.Instance.SetText(str);
				ConfirmWindow.Instance.SetSubTitle("エラー");
				ConfirmWindow.Instance.Open();
				m_State = eState.eErrorMissionGetReward;
			}
		}
		else
		{
			LoadingIndicater.Instance.Deactivate();
			string str = "通信エラーが発生しました。\nリトライしますか？";
			ConfirmWindow.Instance.SetText(str);
			ConfirmWindow.Instance.SetSubTitle("エラー");
			ConfirmWindow.Instance.Open();
			m_State = eState.eErrorMissionGetReward;
		}
	}

	/// <summary>
	/// Uses DialogRetryAll regardless of the tutorial, unlike the Clear and Getreward requests.
	/// </summary>
	private void KickMissionPost()
	{
		GameServer.Mission.Post(CallbackMissionPost, (int)m_CleardMIssionID, 1, GameServer.eRetry.DialogRetryAll);
	}
	
	/// <summary>
	/// Any error or non-SUCCESS result returns to the share select menu with the window shown.
	/// Success stores the new friendPoint total and shows the gained amount in the error window.
	/// </summary>
	private void CallbackMissionPost(RDHBase rd)
	{
		RDHMissionPost rdh = (RDHMissionPost)rd;

		if (rdh.IsErrorHappened() == true || rdh.GetResult() != GameServer.eResult.SUCCESS)
		{
			LoadingIndicater.Instance.Deactivate();
			m_State = eState.eDispClearMissionContributionSelect;
			m_CharaWindow.DispImmidiate();
		}
		else
		{
			LoadingIndicater.Instance.Deactivate();
			UserDataManager.Instance.GetPlayerDataManager().friendPoint = rdh.friendPoint;

			// The window is marked closed so eWaitClearMissionEnd can proceed once the message is
			// dismissed.
			m_CharaWindow.SetWindowStateClose();

			// ErrorWindow serves as a plain message box here; eDispClearMissionPostRewardGachaP
			// closes it on its button.
			ErrorWindow.Instance.SetText(string.Format("{0}ガチャPを手に入れました。",rdh.gainedFriendPoint));
			ErrorWindow.Instance.Open();
			m_State = eState.eDispClearMissionPostRewardGachaP;
		}
	}
	
	/// <summary>
	/// Moves each not-notified queue (buildings, speciality buildings, BGs and effects) into fresh
	/// lists and clears that queue in its manager, so each unlock is presented once. A null array
	/// leaves an empty list and clears nothing.
	/// </summary>
	private void CreateBuildingIDList()
	{
		m_BuildingIDList = new List<BuildingParam.eID>();
		BuildingParam.eID[] idArray = UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedBuildingData();
		if (idArray != null)
		{
			foreach (BuildingParam.eID id in idArray)
			{
				m_BuildingIDList.Add(id);
			}
			UserDataManager.Instance.GetBuildingLockManager().ClearNotNotifiedBuildingData();
		}
		
		m_BuildingIDListOfSpeciality = new List<BuildingParam.eID>();
		BuildingParam.eID[] idArrayOfSpeciality = UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedBuildingDataForSpeciality();
		if(idArrayOfSpeciality != null)
		{
			foreach(BuildingParam.eID id in idArrayOfSpeciality)
			{
				m_BuildingIDListOfSpeciality.Add(id);
			}
			UserDataManager.Instance.GetBuildingLockManager().ClearNotNotifiedBuildingDataForSpeciality();
		}
		
		m_BGIDList = new List<BGParam.eID>();
		BGParam.eID[] BGIdArray = UserDataManager.Instance.GetBGManager().GetNotNotifiedBGArray();
		if(BGIdArray != null)
		{
			foreach(BGParam.eID id in BGIdArray)
			{
				m_BGIDList.Add(id);
			}
			UserDataManager.Instance.GetBGManager().CrearNotNotifiedBGList();
		}
		
		m_EffectIDList = new List<CastleEffectParam.eID>();
		CastleEffectParam.eID[] EffectIdArray = UserDataManager.Instance.GetBGManager().GetNotNotifiedEffectList();
		if(EffectIdArray != null)
		{
			foreach(CastleEffectParam.eID id in EffectIdArray)
			{
				m_EffectIDList.Add(id);
			}
			UserDataManager.Instance.GetBGManager().CrearNotNotifiedEffectList();
		}
	}

	private void CreateOpendFriendBuildingIDList()
	{
		m_BuildingIDList = new List<BuildingParam.eID>();
		BuildingParam.eID[] idArray = UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedOpendFriendBuildingData();
		if(idArray != null)
		{
			foreach(BuildingParam.eID id in idArray)
			{
				m_BuildingIDList.Add(id);
			}
			UserDataManager.Instance.GetBuildingLockManager().ClearNotNotifiedOpendFriendBuildingData();
		}
		
	}

	private void CreateClosedFriendBuildingIDList()
	{
		m_BuildingIDList = new List<BuildingParam.eID>();
		BuildingParam.eID[] idArray = UserDataManager.Instance.GetBuildingLockManager().GetNotNotifiedClosedFriendBuildingData();
		if(idArray != null)
		{
			foreach(BuildingParam.eID id in idArray)
			{
				m_BuildingIDList.Add(id);
			}
			UserDataManager.Instance.GetBuildingLockManager().ClearNotNotifiedClosedFriendBuildingData();
		}
		
	}

	/// <summary>
	/// Read-and-reset: a second call before the next result returns eNone.
	/// </summary>
	public eAnswer GetAnswer()
	{
		eAnswer answer = m_Anser;
		m_Anser = eAnswer.eNone;
		return answer;
	}

	/// <summary>
	/// Stops the effect and destroys the whole m_EffectPaperSnowPrefab object, including the
	/// particle system found in Setup.
	/// </summary>
	public void DestroyForReturnTitle()
	{
		m_EffectPaperSnow.Stop();
		
		Destroy(m_EffectPaperSnowPrefab);
	}

	/// <summary>
	/// Shows the mission-cleared scroll with the mission number and name, binds the mission to the
	/// character window, and empties the unlock lists so only the reward response can refill them.
	/// </summary>
	private void playClearMissionScroll()
	{
		MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);
		
		// チュートリアル用に無効値のときは適当に演出を作る.
		string	name = string.Empty;
		if (mission != null)
		{
			name = mission.m_Name;
		}

		// The number is the enum's integer value; an ID whose value is 5 shows No.5.
		ScrollDirectionController.Instance.SetForwardText("依頼 No."+((int)m_CleardMIssionID), -355f);
		ScrollDirectionController.Instance.SetMiddleText(name, -190f);
		ScrollDirectionController.Instance.SetEndText("を解決しました!!", -15f);
		ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eMission);
		ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
		ScrollDirectionController.Instance.Begin(true, 270f);

		m_CharaWindow.SetMissionID(m_CleardMIssionID, false);
		
		SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_022_SYSTEM_MEDAL_GET, 1f, 1f);
		m_BuildingIDList.Clear();
		m_EffectIDList.Clear();
		m_BGIDList.Clear();

		m_State = eState.eWaitClearMissionForward;
	}

	/// <summary>
	/// 依頼解消情報から城壁紙イベントの有無をチェックしてあった場合にイベント演出を再生.
	/// </summary>
	private void loadClearMissionEventChara(int eventCharaId)
	{
		// 特別演出で使用するキャラクター読み込み.
		clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];

		// Both the normal and the happy expression are loaded, while loadEventChara for new
		// missions loads only normal. The loading indicator stays on until
		// waitLoadClearMissionEventChara sees IsEndChara.
		castle.GetEventChara().LoadChara(CharaMessageParam.eEmission.eNormal, eventCharaId);
		castle.GetEventChara().LoadChara(CharaMessageParam.eEmission.eHappy, eventCharaId);

		LoadingIndicater.Instance.Activate(true);

		m_State = eState.eWaitClearMissionLoadEventChara;
	}

	private void waitLoadClearMissionEventChara()
	{
		clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];

		// Polled each frame from eWaitClearMissionLoadEventChara; when loading completes, the
		// atlas is built before the scroll starts.
		if (castle.GetEventChara().IsEndChara())
		{
			LoadingIndicater.Instance.Deactivate();
			castle.GetEventChara().CreateAtlas();

			playClearMissionScroll();
		}
	}

	/// <summary>
	/// Builds a yes-only dialog with the mission's limit end time in STR1; it dereferences the
	/// mission element, so m_CleardMIssionID must have a MissionParam entry.
	/// </summary>
	private void openMissionTimerOverDialog()
	{
		MissionParam.Element mission = MissionParam.Get(m_CleardMIssionID);//依頼情報.

		ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
		arg.m_eType = ConfirmWindowLight.DialogType.eYes;
		arg.m_strText = GameMessage.Get(GameMessage.eID.Mission_TimeOver, GameMessage.eKeyword.STR1, mission.m_LimitEndDateTime.ToString());;
		arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
		m_Dialog.Setup(arg);
		m_Dialog.Open();

		m_State = eState.eMissionTimeOver;
	}

	/// <summary>
	/// Pumps m_Dialog each frame; when the dialog ends, the mission sequence closes the same way a
	/// cancel does.
	/// </summary>
	private void missionTimerOver()
	{
		m_Dialog.UpdateMain();
		if (m_Dialog.IsEnd())
		{
			missionEnd();
		}
	}
	
	/// <summary>
	/// Common end of the clear sequence: releases the event character, hides the window and resumes
	/// the scroll. eWaitClearMissionEnd then decides between the building scroll, Judge and idle.
	/// </summary>
	private void missionEnd()
	{
		// 依頼ボイスカット
		clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];
		castle.GetEventChara().ReleaseChara();
		
		m_CharaWindow.Hide();
		ScrollDirectionController.Instance.PauseOff();
		m_State = eState.eWaitClearMissionEnd;
	}

	/// <summary>
	/// 新規依頼のイベント演出に必要なキャラクターの読み込み処理.
	/// </summary>
	private void loadEventChara(int eventCharaId)
	{
		// 特別演出で使用するキャラクター読み込み.
		clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];
		castle.GetEventChara().LoadChara(CharaMessageParam.eEmission.eNormal, eventCharaId);

		LoadingIndicater.Instance.Activate(true);
	}

	/// <summary>
	/// イベント演出に必要なキャラクターの読み込み完了待ち.
	/// </summary>
	private void waitLoadEventChara()
	{
		clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];

		// Unlike the clear path, completion moves to eInitNewEventMissionDirection, and the scroll
		// starts on the next call.
		if (castle.GetEventChara().IsEndChara())
		{
			LoadingIndicater.Instance.Deactivate();
			castle.GetEventChara().CreateAtlas();

			m_State = eState.eInitNewEventMissionDirection;
		}
	}

	/// <summary>
	/// イベント用演出の初期化処理.
	/// </summary>
	private void initNewEventMissionDirection()
	{
		// Like eInitNewMissionDirection, but the middle title and closing line come from
		// per-character messages. isEvent tells the window whether any added mission has an event
		// character.
		ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
		ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
		ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eMIssionAdd);
		ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
		ScrollDirectionController.Instance.Begin(true, 200f);

		m_MissionStringList.Clear();
		System.Text.StringBuilder missionNames = new System.Text.StringBuilder();
		int i = 0;
		foreach (MissionParam.eID id in m_AddedMissionIDArray)
		{
			if (missionNames.Length > 0)
			{
				missionNames.Append("\n");
			}

			MissionParam.Element mission = MissionParam.Get(id);

			if (mission == null)
			{
				continue;
			}

			// Overwritten by each named mission, so the last one in the array decides which
			// messages are used.
			m_EventCharaId = mission.GetEventChara();
			missionNames.Append("『" + mission.m_Name + "』");
			i++;

			if (i > 6)
			{
				m_MissionStringList.Add(missionNames.ToString());
				missionNames = new System.Text.StringBuilder();
				i = 0;
			}
		}

		if (missionNames.Length > 0)
		{
			m_MissionStringList.Add(missionNames.ToString());
		}

		m_CurrentIndex = 0;
		string missionText = m_MissionStringList[m_CurrentIndex];
		if(m_CurrentIndex == m_MissionStringList.Count-1)
		{
			// Message IDs step by two per character: character 1 uses AddedEventMission01_Bottom
			// itself, and character 3 uses it plus 4. The title below applies the same offset to
			// AddedEventMission01_Title.
			missionText += "\n" + GameMessage.Get(GameMessage.eID.AddedEventMission01_Bottom + 2 * (m_EventCharaId - 1));
		}

		m_CharaWindow.SetMessage(missionText, CharaMessageParam.eEmission.eNormal, isEvent());
		ScrollDirectionController.Instance.SetMiddleText(GameMessage.Get(GameMessage.eID.AddedEventMission01_Title + 2 * (m_EventCharaId - 1)), -190f);
		
		// SE 演出開始時に再生
		SoundManager.Instance.PlaySe((int)SoundManager.eSE.SE_037_GET_MISSON, 1f, 1f);
		m_State = eState.eWaitNewEventMissionForward;
	}

	/// <summary>
	/// イベント演出開始直後の待機処理.
	/// </summary>
	private void waitNewEventMissionForward()
	{
		ScrollDirectionController.eAnswer answerForward = ScrollDirectionController.Instance.GetAnswer();
		if (answerForward == ScrollDirectionController.eAnswer.ePauseOn)
		{
			m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMessage, false);
			m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiHeightGame);
			m_State = eState.eDispNewEventMission;
		}
	}

	/// <summary>
	/// ウィンドウ表示の更新処理.
	/// </summary>
	private void dispNewEventMission()
	{
		m_CharaWindow.UpdateMain();

		ScrollDirectionController.eAnswer answerMission = ScrollDirectionController.Instance.GetAnswer();
		if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen && answerMission == ScrollDirectionController.eAnswer.ePauseOff)
		{
			m_CurrentIndex++;
			// Same page stepping as eDispNewMission, but the closing line on the last page uses
			// the per-character message.
			if (m_CurrentIndex >= m_MissionStringList.Count)
			{
				m_CharaWindow.Hide();
				ScrollDirectionController.Instance.PauseOff();
				m_State = eState.eWaitNewEventMissionEnd;
			}
			else
			{
				string mission = m_MissionStringList[m_CurrentIndex];
				if (m_CurrentIndex == m_MissionStringList.Count - 1)
				{
					mission += "\n" + GameMessage.Get(GameMessage.eID.AddedEventMission01_Bottom + 2 * (m_EventCharaId - 1));
				}

				m_CharaWindow.SetMessage(mission, CharaMessageParam.eEmission.eNormal, isEvent());
			}
		}
	}

	/// <summary>
	/// 演出終了処理.
	/// </summary>
	private void waitNewEventMissionEnd()
	{
		m_CharaWindow.UpdateMain();

		if (ScrollDirectionController.Instance.IsPlay() == false &&
					(m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose))
		{
			// The event character is released once both the scroll and the window are done, before
			// Judge may start another sequence.
			clsCastleManage castle = (clsCastleManage)clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Castle];
			castle.GetEventChara().ReleaseChara(); //城壁紙を破棄	

			// チュートリアル時は一旦Idleに戻ってもらいます.
			if (Judge() == false)
			{
				m_Anser = eAnswer.eEnd;
				m_State = eState.eIdle;

				//チュートリアルイベントが存在したら止める.
				if (TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.m_BarrierFront.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// 新規依頼にイベント演出の依頼が含まれているかを判定する.
	/// </summary>
	/// <returns>true:イベント演出を含む false:含まない</returns>
	private bool isEvent()
	{
		// Scans the whole added array, skipping IDs without an element; the first mission with an
		// event character returns true.
		foreach (MissionParam.eID id in m_AddedMissionIDArray)
		{
			MissionParam.Element mission = MissionParam.Get(id);
			if (mission == null)
			{
				continue;
			}

			if (mission.IsEventChara())
			{
				return true;
			}
		}

		return false;
	}
}
