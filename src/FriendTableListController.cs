/*
 * Drives one scrolling list screen that serves many castle-menu modes: the friend list, friend
 * requests, player search, mail inbox, like history, building cooperation, battle invites, battle
 * member tables and battle helper selection. AfterSetup picks the mode from the parent state,
 * builds the display list from the arrays handed in through the Set methods, and sizes the cell
 * loop; UpdateCell then maps each pooled button to a data row. Taps open a balloon or window, and
 * AfterUpdateMain, run every frame, drives a private state machine that reacts to their answers,
 * starts server calls and handles the callbacks. Results reach the parent as a one-shot eAnswer
 * read through GetAnswer, while m_SelectedDataIndex ties every balloon action to the tapped row.
 */
using UnityEngine;
using System.Collections.Generic;
using RDHTypes;
using static GameServer;

//-----------------------------------------------------
// 名前解決。
//-----------------------------------------------------
using Friendship  = RDHTypes.Friendship;
using LikeHistory = RDHTypes.LikeHistory;
using Player      = RDHTypes.Player;
using Mail        = RDHTypes.Mail;


/// <summary>
/// 盟友一覧画面のコントローラ
/// </summary>
public class FriendTableListController : CastleMenuListController
{
	/// <summary>
	/// 運営（管理人さん）のプレイヤーID: mail from it opens the admin balloon. (Ids below 10 are
	/// the admin's; FriendTableCellController shows them with the admin icon.)
	/// </summary>
	private const int PLAYER_ADMIN = 1;

	/// <summary>
	/// ボタン情報用　戻り値（親クラスの同名変数と似たつくりになっている）
	/// </summary>
	public enum eAnswer
	{
		/// <summary>
		/// Value returned by GetAnswer when nothing is pending; GetAnswer resets m_Answer to this
		/// after each read, so every other value reaches the parent exactly once.
		/// </summary>
		eNone = 0,
		eMailReceive,
		eMailSend,
		eCommanderDetail,
		eBuilding,
		eVisit,
		eDeckDetail,
		eRyoShop,
		/// <summary>
		/// Set when the screen should be left: after the empty-list error or an eErrorReturn error
		/// is dismissed, or when a friend action removes the last row from m_FriendDispList.
		/// </summary>
		eBack,
		/// <summary>
		/// Like eVisit, this is never written to m_Answer directly; it is parked in m_NextAnswer
		/// and published by the eWaitLoadAnim state once the fade-in has ended.
		/// </summary>
		eBattle,
	}

	/// <summary>
	/// メニュー状態
	/// </summary>
	private enum eState
	{
		/// <summary>
		/// Entered by AfterSetup when the chosen mode has no rows (except eBattleFriendTable);
		/// pressing the error window button then sends eBack.
		/// </summary>
		eErrorDataEmpty = 0,
		/// <summary>
		/// Idle state in which balloon answers are polled; IsReturnTitleEnable also requires it.
		/// </summary>
		eMain,
		/// <summary>
		/// Either the prefecture filter window or the deck sort window is open; AfterUpdateMain
		/// checks which one is open before reading its answer.
		/// </summary>
		eSortSelect,
		/// <summary>
		/// Gem confirmation for raising the friend cap; the ryo shop branches of eErrorShortGem and
		/// eConfirmAdult also return to this state.
		/// </summary>
		eIncleaseLimit,
		eErrorShortGem,
		eConfirmAdult,
		/// <summary>
		/// Set by AfterOpenDialog; leaving it fades the load screen out and advances the tutorial.
		/// </summary>
		eWaitDispInfoHelper,
		/// <summary>
		/// These server-wait states do nothing in AfterUpdateMain; only the matching callback, or
		/// ProcessFriendAPIError on failure, moves the state on.
		/// </summary>
		eWaitFriendPropose,
		eWaitFriendAccept,
		eWaitFriendDecline,
		eWaitFriendWithDraw,
		eWaitFriendCancel,
		eWaitMailGet,
		eWaitBattleGetFieldInfo,
		/// <summary>
		/// Waits for an answer from either m_UnitDetailWindow or the shared ConfirmWindow.
		/// </summary>
		eWaitConfirmSortie,
		eErrorNormal,
		eErrorReturn,
		/// <summary>
		/// Waits for LoadAnimManager to report the fade-in has ended, then copies m_NextAnswer into
		/// m_Answer.
		/// </summary>
		eWaitLoadAnim,
		/// <summary>
		/// Both delete states pump m_Dialog each frame until it reports the end.
		/// </summary>
		eFriendDeleteError,
		eFriendDeleteConfirm,
	}

	/// <summary>
	/// Pooled cell count, cell height, cells per row and change offset, passed unchanged to every
	/// SetupRoop call in this class.
	/// </summary>
	private const int CELLNUM = 7;
	private const int CELLHEIGHT = 96;
	private const int CELLMAXPERLINE = 1;
	private const int CELLCHANGEOFFSET = 120;

	/// <summary>
	/// Reset by AfterSetup; after that only AfterUpdateMain, the server callbacks and the tap
	/// handlers change it.
	/// </summary>
	private eState m_State =  eState.eMain;
	private	eAnswer m_Answer = eAnswer.eNone;	//! 親クラスの同名変数との関係性
	/// <summary>
	/// Answer held back until a fade-in completes, so the parent switches scenes only after the
	/// screen is covered.
	/// </summary>
	private eAnswer m_NextAnswer = eAnswer.eNone;

	/// <summary>
    /// ボタン参照
    /// </summary>
    public FriendTableCellController[] m_ButtonArray;

	/// <summary>
	/// ふきだし
	/// </summary>
	public FriendTableBalloonController m_Balloon;

	/// <summary>
	/// ソートボタン
	/// </summary>
	public GameObject m_SortObject;

	/// <summary>
	/// Prefecture filter window, opened by the sort button in every mode except eBattleHelperList.
	/// </summary>
	public FriendTableSortSelectWindow m_SortSelectWindow;
	/// <summary>
	/// Deck sort window, opened by the sort button only in eBattleHelperList.
	/// </summary>
	public UnitEditSortSelectController m_DeckSortWindow;
	/// <summary>
	/// Helper detail and sortie confirmation window: hidden by AfterSetup, opened from
	/// OnClickButton in helper selection, and polled in eWaitConfirmSortie.
	/// </summary>
	public UnitDetailWindow m_UnitDetailWindow;

	/// <summary>
	/// Shows accepted friends over the friend cap, written by UpdateFriendNumDisp.
	/// </summary>
	public UILabel	m_LabelFriendNum;
	/// <summary>
	/// Cap-raising button: shown only in friend-based modes and hidden again for the helper list.
	/// </summary>
	public GameObject m_ObjectNumButton;
	/// <summary>
	/// Shows "設定なし", the chosen prefecture name, or the current deck sort key.
	/// </summary>
	public UILabel	m_LabelFilterState;
	public GameObject m_ObjectFilter;
	/// <summary>
	/// Turned on whenever a window, dialog or server call is pending and off again on the way back
	/// to eMain; any new path that turns it on needs one that turns it off, or the list stays
	/// untouchable.
	/// </summary>
	public GameObject	m_TouchBlocker;

	/// <summary>
	/// Castle owner display, set up in AfterSetup and refreshed after a successful cap purchase.
	/// </summary>
	public CastleEstateDispController m_EstateDisp;

	/// <summary>
	/// Full, unfiltered Friendship rows from SetFriendDataArray; successful friend actions remove
	/// the handled row from this list and from m_FriendDispList.
	/// </summary>
	private List<Friendship>	m_FriendDataArray = new List<Friendship>();
	/// <summary>
	/// Rows shown in friend-based modes, rebuilt by SetupDataArray from m_FriendDataArray; cell
	/// data indexes and m_SelectedDataIndex point into it.
	/// </summary>
	private List<Friendship>	m_FriendDispList = new List<Friendship>();
	/// <summary>
	/// Filled only in eBattleHelperList, one entry added right after each friend row, so at build
	/// time entry i holds the stats of friend i's deck.
	/// </summary>
	private List<HelperUnitData> m_HelperUnitDataList = new List<HelperUnitData>();

	/// <summary>
	/// Clip rectangle passed to every SetupRoop call.
	/// </summary>
	private readonly Vector4 CLIPRANGE = new Vector4(0.0f,0.0f, 902f, 492f);

	// 内部計算用変数
	private CastleListManager.eState m_ParentState;
	/// <summary>
	/// -1 means no row chosen; OnClickButton and OnLongTouchIcon set it from GetDataIndex, and
	/// every balloon action and server callback indexes with it, so they need a tap to have set it
	/// first.
	/// </summary>
	private int m_SelectedDataIndex = -1;
	/// <summary>
	/// eInvalid turns the prefecture filter off; any other value makes SetupDataArray keep only
	/// rows whose location equals it.
	/// </summary>
	private AreaParam.ePref	m_SelectedPref = AreaParam.ePref.eInvalid;

	/// <summary>
	/// Stored by reference by the setters, not copied; AfterSetup reads the length of the array for
	/// the current mode, so it has to be set before setup.
	/// </summary>
	private RDHTypes.Mail[]				m_MailArray;
	private RDHTypes.LikeHistory[]		m_IineHistoryArray;
	private RDHTypes.BattleUnitData[]	m_BattleFriendArray;
	/// <summary>
	/// Replaced by a new list in SetupDataArray for the two battle table modes; it is only read in
	/// those modes.
	/// </summary>
	private List<BattleUnitData>		m_BattleDispList;

	/// <summary>
	/// Friend chosen for building cooperation, returned by GetCooperateFriend once eBuilding is
	/// answered.
	/// </summary>
	private Friendship					m_CooprateFriend;

	/// <summary>
	/// Dialog for the friend delete flows; its UpdateMain is driven from AfterUpdateMain in the two
	/// delete states.
	/// </summary>
	private ConfirmWindowLight			m_Dialog = new ConfirmWindowLight();

	/// <summary>
	/// Current helper sort key: eLevel on setup, then whatever the deck sort window returns.
	/// </summary>
	private UnitEditListController.eSortState	m_DeckSortState;

	/// <summary>
	/// Read only by AfterSetup for eBattleHelperList outside the tutorial.
	/// </summary>
	private bool	m_bSkipHelperSelect = false;

	/// <summary>
	/// 援軍選択を受けるのか
	/// </summary>
	public void SetSkipHelperSelect(bool flg)
	{
		// Must be called before AfterSetup to take effect; true makes helper selection go straight
		// to battle without a helper.
		m_bSkipHelperSelect = flg;
	}

	/// <summary>
	/// 盟友事前データ
	/// </summary>
	public class HelperUnitData
	{
		/// <summary>
		/// Sums deck stats: the first slot counts in full and each later slot at half, rounded
		/// down. Example: leader soldier 300 and two others at 200 and 150 give 300 + 100 + 75 =
		/// 475.
		/// </summary>
		public HelperUnitData(Friendship deck)
		{
			// Every slot up to the deck card count is read, so deck_ids and deck_levels must be at
			// least that long.
			int deckNum = GlobalData.GetInstance().GetDeckCardNum();
			this.soldier = 0;
			this.attack = 0;
			this.defense = 0;
			this.intelligence = 0;
			CardData[] deckData = new CardData[deckNum];
			for(int i = 0; i < deckNum; i++)
			{
				deckData[i] = new CardData((CardParam.eID)deck.deck_ids[i],deck.deck_levels[i],deck.commanderBreakCount);
				// Slots whose card id is 0 or less add nothing, so empty slots do not count.
				if((int)deckData[i].cardID <= 0)
				{
					continue;
				}
				// Integer division: a non-leader card with attack 85 adds 42.
				if(i == 0)
				{
					this.soldier += deckData[i].soldier;
					this.attack += deckData[i].attack;
					this.defense += deckData[i].defence;
					this.intelligence += deckData[i].inteligence;
				}
				else
				{
					this.soldier += deckData[i].soldier / 2;
					this.attack += deckData[i].attack / 2;
					this.defense += deckData[i].defence / 2;
					this.intelligence += deckData[i].inteligence / 2;
				}
			}
			// The job always comes from slot 0; when CardParam.Get returns null, job keeps the
			// enum's default value.
			CardParam.Element cardParam = CardParam.Get((CardParam.eID)deck.deck_ids[0]);
			if(cardParam != null)
			{
				this.job = cardParam.m_JobType;
			}
		}

		public int soldier { get; private set; }
		public int attack { get; private set; }
		public int defense { get; private set; }
		public int intelligence { get; private set; }
		public CardParam.eJobType job { get; private set; }
		/// <summary>
		/// Written by the helper sort code, which also stores the same number in the matching
		/// Friendship.gender.
		/// </summary>
		public int sortValue = 0;
	}

	/// <summary>
	/// Runs when the parent switches to a list state. It either deactivates the screen, starts a
	/// battle at once (helper skip), shows the empty-list error, or builds the list and waits in
	/// eMain.
	/// </summary>
	protected override void AfterSetup(CastleListManager.eState state)
	{
		// Any state not listed here hides this screen and does nothing else.
		if(state != CastleListManager.eState.eFriendTable &&
			state != CastleListManager.eState.eFriendApplication &&
			state != CastleListManager.eState.eFriendSearch &&
			state != CastleListManager.eState.eFriendMailSend &&
			state != CastleListManager.eState.eFriendMailReceive &&
			state != CastleListManager.eState.eFriendIineHistory &&
			state != CastleListManager.eState.eShopBuildingCooper &&
			state != CastleListManager.eState.eBattleFriendInvite &&
			state != CastleListManager.eState.eBattleFriendTable &&
			state != CastleListManager.eState.eBattleMemberTable &&
			state != CastleListManager.eState.eBattleHelperList &&
			state != CastleListManager.eState.eShopPlayerSearch)
		{
			this.gameObject.SetActive(false);
			return;
		}

		this.gameObject.SetActive(true);

		// 城主表示情報をセットアップ
		m_EstateDisp.Setup();

		// Helper selection with skipping on and no tutorial: the list is not built, and battle
		// entry is prepared at once without a helper.
		if(TutorialMainManager.Instance == null && state == CastleListManager.eState.eBattleHelperList)
		{
			if(m_bSkipHelperSelect)
			{
				m_Answer = FriendTableListController.eAnswer.eNone;
				m_ParentState = state;
				m_SelectedPref = AreaParam.ePref.eInvalid;
				m_LabelFilterState.text = "設定なし";
				m_FriendDispList.Clear();
				m_HelperUnitDataList.Clear();
				m_ObjectNumButton.SetActive(false);
				m_ObjectFilter.SetActive(false);
				m_UnitDetailWindow.gameObject.SetActive(false);

				// This path starts no fade itself; eWaitLoadAnim publishes eBattle once
				// LoadAnimManager reports the fade-in ended.
				m_NextAnswer = FriendTableListController.eAnswer.eBattle;
				m_State = eState.eWaitLoadAnim;

				// Same battle entry setup as the sortie Yes branch, except decks are built without
				// a helper and battleHelper is cleared.
				BattleEntryInfo.Clear(false);
				BattleEntryInfo.battleEntrySide = GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide;
				BattleEntryInfo.regulation = GlobalData.GetInstance().tempBattleEntryInfo.regulation;
				BattleEntryInfo.vsCPU = GlobalData.GetInstance().tempBattleEntryInfo.vsCPU;
				cpu_battle_list.Element battleParam = cpu_battle_list.Get((cpu_battle_list.eID)(BattleEntryInfo.regulation).battle_id);
				BattleEntryInfo.enemyAILevel = battleParam.m_Intelligence;
				BattleEntryInfo.enemyFactorTypeID = battleParam.m_enemyFactorTypeID;
				BattleEntryInfo.playerFactorTypeID = battleParam.m_playerFactorTypeID;
				BattleEntryInfo.settingBGMnumber = battleParam.m_setBGMnumber;
				BattleEntryInfo.playBGMnumber = battleParam.m_playBGMnumber;
				BattleEntryInfo.isEntry = true;
				BattleEntryInfo.battleEntryDecks = CreateBattleEntryDecks(false);
				UserDataManager.Instance.GetPlayerDataManager().battleHelper = null;
				// Entry info is stored into player data before the local save, so the saved data
				// includes it.
				BattleEntryInfo.StoreToPlayerData();

				LocalSaveDataManager.Instance.Save(0);
				return;
			}
			else
			{
				m_State = eState.eMain;
			}
		}
		else
		{
			m_State = eState.eMain;
		}
		// Common reset for every shown mode: no pending answer, no prefecture filter, empty
		// display lists.
		m_Answer = FriendTableListController.eAnswer.eNone;
		m_ParentState = state;
		m_SelectedPref = AreaParam.ePref.eInvalid;
		m_LabelFilterState.text = "設定なし";
		m_FriendDispList.Clear();
		m_HelperUnitDataList.Clear();

		// Order matters: the lists must be filled before the counts below are read, and the loop
		// is reset before SetupRoop sizes it.
		this.SetupDataArray();
		this.ResetLoop();
		this.UpdateCell();			// 情報をボタンに反映する必要があるため

		int setupCount = 0;

		// メール受取
		if(state == CastleListManager.eState.eFriendMailReceive)
		{
			// Mail mode uses m_MailArray directly, with no filter and no capacity button or
			// filter.
			setupCount = m_MailArray.Length;
			this.SetupRoop(setupCount, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);

			m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eMailReceive);
			m_ObjectNumButton.SetActive(false);
			m_ObjectFilter.SetActive(false);
		}
		else if(state == CastleListManager.eState.eFriendIineHistory)
		{
			setupCount = m_IineHistoryArray.Length;
			this.SetupRoop(setupCount, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			// Every pooled cell starts as eNormal; UpdateCell then sets the per-row friendship
			// state.
			for(int i = 0;i < m_ButtonArray.Length;i++)
			{
				m_ButtonArray[i].SetDispState(FriendTableCellController.eDispState.eNormal);
			}
			m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eIineHistory);
			m_ObjectNumButton.SetActive(false);
			m_ObjectFilter.SetActive(false);
		}
		else if(state == CastleListManager.eState.eBattleFriendTable ||
				state == CastleListManager.eState.eBattleMemberTable)
		{
			// Both battle table modes count m_BattleDispList, which SetupDataArray just rebuilt.
			setupCount = m_BattleDispList.Count;
			this.SetupRoop(setupCount, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			for(int i = 0;i < m_ButtonArray.Length;i++)
			{
				m_ButtonArray[i].SetDispState(FriendTableCellController.eDispState.eNormal);
			}
			m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eBattleFriendTable);
			m_ObjectNumButton.SetActive(false);
			m_ObjectFilter.SetActive(false);
		}
		// それ以外
		else 
		{
			// Friend-based modes: the capacity button is shown, and the filter everywhere except
			// eFriendSearch.
			setupCount = m_FriendDispList.Count;
			this.SetupRoop(setupCount, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			m_ObjectNumButton.SetActive(true);
			m_ObjectFilter.SetActive(state != CastleListManager.eState.eFriendSearch);

			this.UpdateFriendNumDisp();
		}
		
		m_UnitDetailWindow.gameObject.SetActive(false);

		// eBattleFriendTable is exempt, so an empty battle friend table still opens as an empty
		// list. eFriendMailSend, eShopBuildingCooper, eBattleMemberTable and eBattleHelperList use
		// the default message.
		if(state != CastleListManager.eState.eBattleFriendTable &&
			setupCount <= 0)
		{
			switch(state)
			{
			case CastleListManager.eState.eFriendTable:
			case CastleListManager.eState.eBattleFriendInvite:
				ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotHaveFriend);
				break;
			case CastleListManager.eState.eFriendApplication:
				ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotHaveFriendApplication);
				break;
			case CastleListManager.eState.eFriendMailReceive:
				ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotRecievedMail);
				break;
			case CastleListManager.eState.eFriendIineHistory:
				ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotHaveIineHistory);
				break;
			case CastleListManager.eState.eShopPlayerSearch:
				ErrorWindow.Instance.SetText(
					"建物を建築可能にする特産品を\n持っている城主がいません。");
				break;
			case CastleListManager.eState.eFriendSearch:
				ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotApplicableUser);
				break;
			default:
				ErrorWindow.Instance.SetText(GameMessage.eID.ErrorNotHaveFriend);
				break;
			}

			// The touch blocker stays on until eErrorDataEmpty sees the button press.
			ErrorWindow.Instance.Open();
			m_TouchBlocker.SetActive(true);
			
			m_State = eState.eErrorDataEmpty;
			return;
		}

		// Scroll arrows are shown and bound to the draggable panel only when there are more than 5
		// rows; otherwise the binding is cleared.
		if(setupCount > 5)
		{
			m_ArrowController.Disp();
			m_ArrowController.m_DraggeblePanel = m_DraggablePanel;			
		}
		else
		{
			m_ArrowController.Hide();
			m_ArrowController.m_DraggeblePanel = null;
		}

		// Refreshes cells again now that SetupRoop has set the row count.
		this.UpdateCell();

		m_SortObject.SetActive(true);

		// Helper selection starts sorted by owner level, descending, with the capacity button
		// hidden.
		if(state == CastleListManager.eState.eBattleHelperList)
		{
			m_ObjectNumButton.SetActive(false);
			m_DeckSortState = UnitEditListController.eSortState.eLevel;
			for(int i = 0; i < m_FriendDispList.Count; i++)
			{
				// とりあえず数値で大雑把にソート
				int value = 0;
				// Each row gets key × 1000 plus level. Example with eLevel: level 12 gives 12 ×
				// 1000 + 12 = 12012.
				switch(m_DeckSortState)
				{
				case UnitEditListController.eSortState.eLevel:
					value = m_FriendDispList[i].level * 1000;
					break;
				case UnitEditListController.eSortState.eSoldier:
					value = m_HelperUnitDataList[i].soldier * 1000;
					break;
				case UnitEditListController.eSortState.eAttack:
					value = m_HelperUnitDataList[i].attack * 1000;
					break;
				case UnitEditListController.eSortState.eDefence:
					value = m_HelperUnitDataList[i].defense * 1000;
					break;
				case UnitEditListController.eSortState.eInteligence:
					value = m_HelperUnitDataList[i].intelligence * 1000;
					break;
				case UnitEditListController.eSortState.eJob:
					value = (int)m_HelperUnitDataList[i].job * 1000;
					break;
				}
				// Level acts as the tie-breaker: two helpers with attack 420 at levels 30 and 12
				// get 420030 and 420012, so the level 30 one sorts first.
				value += m_FriendDispList[i].level;
				// sortValueはUI表示で参照する可能性あるため別に用意します。
				m_HelperUnitDataList[i].sortValue = value;
				// The key is stored in Friendship.gender so the Friendship list can be sorted by
				// it.
				m_FriendDispList[i].gender = value;
			}
			// Both lists are sorted descending by the same per-row value.
			m_FriendDispList.Sort((Friendship a, Friendship b)=>
			{
				return b.gender - a.gender;
			});
			m_HelperUnitDataList.Sort((HelperUnitData a, HelperUnitData b)=>
			{
				return b.sortValue - a.sortValue;
			});
			this.UpdateCell();

			if(m_DeckSortState == UnitEditListController.eSortState.eLevel)
			{
				m_LabelFilterState.text = "城主Lv";
			}
			else
			{
				m_LabelFilterState.text = UnitEditListController.SORTTYPE[(int)m_DeckSortState];
			}
		}

		if(m_State == eState.eMain && LoadAnimManager.Instance.IsEndFadeIn() == true)
		{
			LoadAnimManager.Instance.FadeOut();
		}

		// Cleared so no earlier selection carries into the new mode.
		m_SelectedDataIndex = -1;

		CommonBlackBoardController.Instance.Hide();
	}

	/// <summary>
	/// Label is accepted friends over the cap. Example: 18 accepted, level cap 20, extra capacity 5
	/// gives "18/25".
	/// </summary>
	private void UpdateFriendNumDisp()
	{
		int friendNum = 0;
		// Counts the global friend list, not the filtered display list, so the prefecture filter
		// does not change the count.
		foreach(var friendData in GlobalData.GetInstance().friendList)
		{
			if(friendData.state == (int)GameServer.eFriendState.Accepted)
			{
				friendNum++;
			}
		}
		int maxFriendNum = (int)LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level).friend_num
						+ GlobalData.GetInstance().playerGet.extraFriendCapacity;
		m_LabelFriendNum.text = friendNum.ToString() + "/" + maxFriendNum.ToString();
	}

	/// <summary>
    /// 配列データの作成
    /// 表示開始前に実行すると思う
    /// チュートリアルでボタンデータがこのタイミングで追加になる事あり。作成される度に（主にタイトルへ戻る）リストが増えては困る。
    /// </summary>
    private void SetupDataArray()
    {
		// Rebuilds the display list for the current mode. Mail and like-history modes fall to
		// default and use their arrays directly.
		switch(m_ParentState)
		{
		// Only accepted friends, optionally filtered by prefecture.
		case CastleListManager.eState.eFriendTable:
		case CastleListManager.eState.eFriendMailSend:
		case CastleListManager.eState.eBattleFriendInvite:
			m_FriendDispList.Clear();
			for(int i = 0;i < m_FriendDataArray.Count;i++)
			{
				if(m_FriendDataArray[i].state != (int)GameServer.eFriendState.Accepted)
				{
					continue;
				}
				if(m_SelectedPref == AreaParam.ePref.eInvalid ||
					m_FriendDataArray[i].location == (int)m_SelectedPref)
				{
					m_FriendDispList.Add(m_FriendDataArray[i]);
				}
			}
			break;
		// No friendship-state filter here; search and shop rows are shown whatever their state.
		case CastleListManager.eState.eShopBuildingCooper:
		case CastleListManager.eState.eShopPlayerSearch:
		case CastleListManager.eState.eFriendSearch:
		case CastleListManager.eState.eBattleHelperList:
			m_FriendDispList.Clear();
			m_HelperUnitDataList.Clear();
			for(int i = 0;i < m_FriendDataArray.Count;i++)
			{
				if(m_SelectedPref == AreaParam.ePref.eInvalid ||
					m_FriendDataArray[i].location == (int)m_SelectedPref)
				{
					// Add List
					if(m_ParentState == CastleListManager.eState.eBattleHelperList)
					{
						// Helpers need a card in the first deck slot; the friend row and its
						// HelperUnitData are added together, keeping the indexes paired.
						if(m_FriendDataArray[i].deck_ids[0] > 0)
						{
							m_FriendDispList.Add(m_FriendDataArray[i]);
							var helperData = new HelperUnitData(m_FriendDataArray[i]);
							m_HelperUnitDataList.Add(helperData);
						}
					}
					else
					{
						m_FriendDispList.Add(m_FriendDataArray[i]);
					}
				}
			}
			break;
		// Requests received (Proposed) are listed first, then requests sent (Proposing), each pass
		// with the same prefecture filter.
		case CastleListManager.eState.eFriendApplication:
			m_FriendDispList.Clear();
			for(int i = 0;i < m_FriendDataArray.Count;i++)
			{
				if(m_FriendDataArray[i].state != (int)GameServer.eFriendState.Proposed)
				{
					continue;
				}
				if(m_SelectedPref == AreaParam.ePref.eInvalid ||
					m_FriendDataArray[i].location == (int)m_SelectedPref)
				{
					m_FriendDispList.Add(m_FriendDataArray[i]);
				}
			}
			for(int i = 0;i < m_FriendDataArray.Count;i++)
			{
				if(m_FriendDataArray[i].state != (int)GameServer.eFriendState.Proposing)
				{
					continue;
				}
				if(m_SelectedPref == AreaParam.ePref.eInvalid ||
					m_FriendDataArray[i].location == (int)m_SelectedPref)
				{
					m_FriendDispList.Add(m_FriendDataArray[i]);
				}
			}
			break;
		// Only units on the player's own battle side; m_BattleFriendArray has to be set before
		// this runs.
		case CastleListManager.eState.eBattleFriendTable:
			m_BattleDispList = new List<BattleUnitData>();
			foreach(var data in m_BattleFriendArray)
			{
				if(data.side == BattleEntryInfo.battleEntrySide)
				{
					m_BattleDispList.Add(data);
				}
			}
			break;
		// Member table: every unit, whatever its side.
		case CastleListManager.eState.eBattleMemberTable:
			m_BattleDispList = new List<BattleUnitData>();
			foreach(var data in m_BattleFriendArray)
			{
				m_BattleDispList.Add(data);
			}
			break;
		default:
			break;
		}
    }

	/// <summary>
	/// Called every frame; each case polls the window or dialog that its state opened and moves to
	/// the next state.
	/// </summary>
	protected override void AfterUpdateMain()
	{
		switch(m_State)
		{
		// Any press on the empty-list error closes it and asks the parent to go back.
		case eState.eErrorDataEmpty:
			if(ErrorWindow.Instance.IsPushButton() == true)
			{
				ErrorWindow.Instance.Close();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
				m_Answer = FriendTableListController.eAnswer.eBack;
			}
			break;
		case eState.eMain:
			// Each balloon answer is handled once; most branches close the balloon before acting.
			switch(m_Balloon.GetAnswer())
			{
			case FriendTableBalloonController.eAnswer.eClose:
			{
				m_Balloon.Close();
				break;
			}
			// Ordinary mail: sortie flag off, recipient is the selected friend row.
			case FriendTableBalloonController.eAnswer.eMailSend:
			{
				m_Balloon.Close();
				MailSendManager.SetSortie(false);
				MailSendManager.SetFriendData(m_FriendDispList[m_SelectedDataIndex]);
				m_Answer = FriendTableListController.eAnswer.eMailSend;
				break;
			}
			// Starts the mail fetch; CallbackMailGet or CallbackBattleFieldInfo later clears the
			// blocker.
			case FriendTableBalloonController.eAnswer.eMailReceive:
			{
				m_Balloon.Close();
				this.KickMailGet();
				m_TouchBlocker.SetActive(true);
				LoadingIndicater.Instance.Activate(true);
				m_State = eState.eWaitMailGet;
				break;
			}
			// Reads the commander from the array that matches the mode, since m_SelectedDataIndex
			// points into a different list per mode.
			case FriendTableBalloonController.eAnswer.eDetail:
			{
				CardData tmpCardData = new CardData();
				if(m_ParentState == CastleListManager.eState.eBattleFriendTable ||
					m_ParentState == CastleListManager.eState.eBattleMemberTable)
				{
					// Battle rows use the first deck card with break count 0.
					tmpCardData.SetParameterByLevel((CardParam.eID)m_BattleDispList[m_SelectedDataIndex]
						.deck_cards[0].cardId, m_BattleDispList[m_SelectedDataIndex].deck_cards[0].lv, 0);
				}
				else if(m_ParentState == CastleListManager.eState.eFriendMailReceive)
				{
					tmpCardData.SetParameterByLevel((CardParam.eID)m_MailArray[m_SelectedDataIndex].commanderId,
						m_MailArray[m_SelectedDataIndex].commanderLevel,
						m_MailArray[m_SelectedDataIndex].commanderBreakCount);
				}
				else if(m_ParentState == CastleListManager.eState.eFriendIineHistory)
				{
					tmpCardData.SetParameterByLevel((CardParam.eID)m_IineHistoryArray[m_SelectedDataIndex].commanderId,
						m_IineHistoryArray[m_SelectedDataIndex].commanderLevel,
						m_IineHistoryArray[m_SelectedDataIndex].commanderBreakCount);
				}
				else
				{
					tmpCardData.SetParameterByLevel((CardParam.eID)m_FriendDispList[m_SelectedDataIndex].commanderId,
						m_FriendDispList[m_SelectedDataIndex].commanderLevel,
						m_FriendDispList[m_SelectedDataIndex].commanderBreakCount);
				}
				
				CommanderDetailController.Instance.UpdateData(tmpCardData);
				m_Answer = FriendTableListController.eAnswer.eCommanderDetail;
				break;
			}
			// The request, accept, decline and withdraw branches share one pattern: start the
			// call, enter the wait state and block input; the callback returns to eMain or hands
			// off to ProcessFriendAPIError.
			case FriendTableBalloonController.eAnswer.eFriendPropose:
			{
				this.KickFriendPropose();
				m_State = eState.eWaitFriendPropose;
				LoadingIndicater.Instance.Activate(true);
				m_TouchBlocker.SetActive(true);
				m_Balloon.Close();
				break;
			}
			case FriendTableBalloonController.eAnswer.eFriendApproval:
			{
				this.KickFriendAccept();
				m_State = eState.eWaitFriendAccept;
				LoadingIndicater.Instance.Activate(true);
				m_TouchBlocker.SetActive(true);
				m_Balloon.Close();
				break;
			}
			case FriendTableBalloonController.eAnswer.eFriendRejection:
			{
				this.KickFriendDecline();
				m_State = eState.eWaitFriendDecline;
				LoadingIndicater.Instance.Activate(true);
				m_TouchBlocker.SetActive(true);
				m_Balloon.Close();
				break;
			}
			case FriendTableBalloonController.eAnswer.eFriendWithDraw:
			{
				this.KickFriendWithDraw();
				m_State = eState.eWaitFriendWithDraw;
				LoadingIndicater.Instance.Activate(true);
				m_TouchBlocker.SetActive(true);
				m_Balloon.Close();
				break;
			}
			// Favourite friends cannot be deleted: they get a Yes-only error dialog, and all
			// others get a Yes/No confirmation.
			case FriendTableBalloonController.eAnswer.eFriendDelete:
				m_TouchBlocker.SetActive(true);
				if(UserDataManager.Instance.GetPlayerDataManager().IsFavoriteFriend(
					m_FriendDispList[m_SelectedDataIndex].playerId))
				{
					m_Balloon.Close();
					var dialog = new ConfirmWindowLight.DIALOG_ARG();
					dialog.m_eType = ConfirmWindowLight.DialogType.eYes;
					dialog.m_strText = GameMessage.Get(GameMessage.eID.FavoriteFriendDeleteError_Text);
					m_Dialog.Setup(dialog);
					m_Dialog.Open();
					m_State = eState.eFriendDeleteError;
				}
				else
				{
					var dialog = new ConfirmWindowLight.DIALOG_ARG();
					dialog.m_eType = ConfirmWindowLight.DialogType.eYesNo;
					dialog.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
					dialog.m_strSubTitle = GameMessage.Get(GameMessage.eID.FavoriteFriendDeleteConfirm_SubTitle);
					dialog.m_strText = GameMessage.Get(GameMessage.eID.FavoriteFriendDeleteConfirm_Text);
					m_Dialog.Setup(dialog);
					m_Dialog.Open();

					m_Balloon.Close();
					m_State = eState.eFriendDeleteConfirm;
				}
				break;
			// Keeps the chosen friend for GetCooperateFriend before the answer is read.
			case FriendTableBalloonController.eAnswer.eBuilding:
			{
				m_CooprateFriend = m_FriendDispList[m_SelectedDataIndex];

				m_Balloon.Close();
				m_Answer = FriendTableListController.eAnswer.eBuilding;

				if(TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
				break;
			}
			// Collects the visit target from the array for the mode; rankingorder is 0 in every
			// branch.
			case FriendTableBalloonController.eAnswer.eVisit:
			{
				int	playerID;
				int	level;
				string name;
				int rankingorder;
				if(m_ParentState == CastleListManager.eState.eBattleFriendTable ||
					m_ParentState == CastleListManager.eState.eBattleMemberTable)
				{
					playerID = m_BattleDispList[m_SelectedDataIndex].playerId;
					level = m_BattleDispList[m_SelectedDataIndex].playerLv;
					name = m_BattleDispList[m_SelectedDataIndex].name;
					rankingorder = 0;
				}
				else if(m_ParentState == CastleListManager.eState.eFriendMailReceive)
				{
					playerID = m_MailArray[m_SelectedDataIndex].playerId;
					level = m_MailArray[m_SelectedDataIndex].level;
					name = m_MailArray[m_SelectedDataIndex].name;
					rankingorder = 0;
				}
				else if(m_ParentState == CastleListManager.eState.eFriendIineHistory)
				{
					playerID = m_IineHistoryArray[m_SelectedDataIndex].playerId;
					level = m_IineHistoryArray[m_SelectedDataIndex].level;
					name = m_IineHistoryArray[m_SelectedDataIndex].name;
					rankingorder = 0;
				}
				else
				{
					playerID = m_FriendDispList[m_SelectedDataIndex].playerId;
					level = m_FriendDispList[m_SelectedDataIndex].level;
					name = m_FriendDispList[m_SelectedDataIndex].name;
					rankingorder = 0;
				}

				CastleMainManager.Instance.SetVisitParam(playerID, level, name, rankingorder);

				m_Balloon.Close();
				// The visit answer is held in m_NextAnswer until the fade-in ends.
				LoadAnimManager.Instance.FadeIn();
				m_NextAnswer = FriendTableListController.eAnswer.eVisit;
				m_State = eState.eWaitLoadAnim;

				if(TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
				break;
			}
			case FriendTableBalloonController.eAnswer.eDeckDetail:
			{
				m_Balloon.Close();

				// One deck of 6 slots; slots beyond the source length stay null.
				CardData[][] tmpCardDataArray = new CardData[1][];
				tmpCardDataArray[0] = new CardData[6];
				// Helper selection builds cards from the friend's deck ids and levels; other modes
				// copy battle unit deck cards.
				if(m_ParentState == CastleListManager.eState.eBattleHelperList)
				{
					for(int i = 0; i < m_FriendDispList[m_SelectedDataIndex].deck_ids.Length; i++)
					{
						tmpCardDataArray[0][i] = new CardData((CardParam.eID)m_FriendDispList[m_SelectedDataIndex].deck_ids[i],
														   	   m_FriendDispList[m_SelectedDataIndex].deck_levels[i],
														       m_FriendDispList[m_SelectedDataIndex].commanderBreakCount);
					}
				}
				else
				{
					for(int i = 0; i < m_BattleDispList[m_SelectedDataIndex].deck_cards.Length; i++)
					{
						tmpCardDataArray[0][i] = new CardData(m_BattleDispList[m_SelectedDataIndex].deck_cards[i]);
					}

				}

				UnitEditManager.SetFriendUnitArray(tmpCardDataArray);

				m_Answer = FriendTableListController.eAnswer.eDeckDetail;
				break;
			}
			// Opens the shared ConfirmWindow over a black board; the answer is read in
			// eWaitConfirmSortie.
			case FriendTableBalloonController.eAnswer.eToBattle:
			{
				m_Balloon.Close();
				m_TouchBlocker.SetActive(true);

				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
				ConfirmWindow.Instance.SetSubTitle("出撃確認");
				ConfirmWindow.Instance.SetText("この部隊と一緒に出撃します。\nよろしいですか？");
				ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
				ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
				ConfirmWindow.Instance.Open();
				m_State = eState.eWaitConfirmSortie;
				break;
			}
			case FriendTableBalloonController.eAnswer.eAddFavorite:
			{
				var playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
				playerDataManager.AddFavoriteFriend(m_FriendDispList[m_SelectedDataIndex].playerId);
				m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTableFavorite);
				this.UpdateCell();
				break;
			}
			case FriendTableBalloonController.eAnswer.eRemoveFavorite:
			{
				var playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
				playerDataManager.RemoveFavoriteFriend(m_FriendDispList[m_SelectedDataIndex].playerId);
				m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTable);
				this.UpdateCell();
				break;
			}
			default:
				break;
			}
			break;
		case eState.eWaitConfirmSortie:
			// The sortie confirmation is answered through m_UnitDetailWindow, or through the
			// ConfirmWindow opened in the eToBattle branch.
			UnitDetailWindow.eAnswer sortieAnswer = m_UnitDetailWindow.GetAnswer();
			// When the ConfirmWindow is open, its Yes or No replaces the unit window's answer;
			// with no answer yet, the unit window's answer is used.
			if(ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
			{
				switch(ConfirmWindow.Instance.GetAnswer())
				{
				case ConfirmWindow.eAnswer.eYes:
					ConfirmWindow.Instance.Close();
					sortieAnswer = UnitDetailWindow.eAnswer.Yes;
					break;
				case ConfirmWindow.eAnswer.eNo:
					ConfirmWindow.Instance.Close();
					sortieAnswer = UnitDetailWindow.eAnswer.No;
					break;
				}
			}
			switch(sortieAnswer)
			{
			// Confirmed sortie: fill BattleEntryInfo with the chosen helper and fade toward
			// battle.
			case UnitDetailWindow.eAnswer.Yes:
			{
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive(false);

				m_NextAnswer = FriendTableListController.eAnswer.eBattle;
				m_State = eState.eWaitLoadAnim;
				LoadAnimManager.Instance.FadeIn();

				// Entry side, regulation and CPU flag come from the temporary entry info; AI
				// level, factor types and BGM come from the cpu_battle_list row for the
				// regulation's battle_id.
				BattleEntryInfo.Clear(false);
				BattleEntryInfo.battleEntrySide = GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide;
				BattleEntryInfo.regulation = GlobalData.GetInstance().tempBattleEntryInfo.regulation;
				BattleEntryInfo.vsCPU = GlobalData.GetInstance().tempBattleEntryInfo.vsCPU;
				cpu_battle_list.Element battleParam = cpu_battle_list.Get((cpu_battle_list.eID)(BattleEntryInfo.regulation).battle_id);
				BattleEntryInfo.enemyAILevel = battleParam.m_Intelligence;
				BattleEntryInfo.enemyFactorTypeID = battleParam.m_enemyFactorTypeID;
				BattleEntryInfo.playerFactorTypeID = battleParam.m_playerFactorTypeID;
				BattleEntryInfo.settingBGMnumber = battleParam.m_setBGMnumber;
				BattleEntryInfo.playBGMnumber = battleParam.m_playBGMnumber;
				BattleEntryInfo.isEntry = true;
				BattleEntryInfo.battleEntryDecks = CreateBattleEntryDecks(true);
				// The chosen friend row becomes the battle helper, and the same row fills the
				// helper deck slot.
				UserDataManager.Instance.GetPlayerDataManager().battleHelper = m_FriendDispList[m_SelectedDataIndex];

				// In the tutorial the regulation is opened around now, starting a minute ago and
				// ending a day later; outside it, the helper's id and the use time are recorded in
				// the list manager's helper history.
				if(TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
					BattleEntryInfo.regulation.battle_start_date = System.DateTime.Now.AddMinutes(-1.0);
					BattleEntryInfo.regulation.end_date = System.DateTime.Now.AddDays(1.0);
				}
				else
				{
					CastleListManager.BattleHelperData helperList = new CastleListManager.BattleHelperData();
					helperList.userID = m_FriendDispList[m_SelectedDataIndex].playerId;
					helperList.useTime = System.DateTime.Now;
					CastleMainManager.Instance.m_List.AddBattleHelperList(helperList);
				}

				// Entry data is stored into player data before the local save, so the save
				// includes it.
				BattleEntryInfo.StoreToPlayerData();

				LocalSaveDataManager.Instance.Save(0);


				m_UnitDetailWindow.CloseImmediate();
			}
			break;

			// 「いいえ」
			case UnitDetailWindow.eAnswer.No:
			{
				m_TouchBlocker.SetActive(false);
				m_UnitDetailWindow.Close();
				m_State = eState.eMain;
				CommonBlackBoardController.Instance.Hide();
			}
			break;

			// カードの詳細を確認
			case UnitDetailWindow.eAnswer.OpenCommanderDetail:
			{
				m_TouchBlocker.SetActive(false);
				CommonBlackBoardController.Instance.Hide();

				// Scaling to zero hides this list and the main list while commander detail shows;
				// the state stays eWaitConfirmSortie.
				this.gameObject.transform.localScale = Vector3.zero;
				CastleMainManager.Instance.m_List.transform.localScale = Vector3.zero;
			}
			break;

			// カードの詳細を閉じる
			case UnitDetailWindow.eAnswer.CloseCommanderDetail:
			{
				m_TouchBlocker.SetActive(true);
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

				// Restores both lists when commander detail closes, and puts the blocker and black
				// board back.
				this.gameObject.transform.localScale = Vector3.one;
				CastleMainManager.Instance.m_List.transform.localScale = Vector3.one;
			}
			break;
			}
			break;

		case eState.eSortSelect:
			// Only the window currently open is read, so its answer does not collide with the
			// other sort window.
			if (m_SortSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen){
				switch (m_SortSelectWindow.GetAnswer()) {
					case FriendTableSortSelectWindow.eAnswer.eClose: {
							m_TouchBlocker.SetActive(false);
							CommonBlackBoardController.Instance.Hide();
							m_SortSelectWindow.Close();
							m_State = eState.eMain;
						}
						break;

					case FriendTableSortSelectWindow.eAnswer.eDecide: {
							// A new prefecture re-filters the list and resizes the loop to the new
							// count.
							m_SelectedPref = m_SortSelectWindow.GetSelectedPref();
							this.SetupDataArray();
							SetupRoop(m_FriendDispList.Count,
								FriendTableListController.CELLNUM,
								FriendTableListController.CELLHEIGHT,
								FriendTableListController.CELLMAXPERLINE,
								FriendTableListController.CELLCHANGEOFFSET,
								CLIPRANGE, ListControler.ScrollType.eVertical);

							this.UpdateCell(); // SetupRoopした時点で動いてるか、少し挙動が怪しいので追加

							if(m_SelectedPref == AreaParam.ePref.eInvalid) {
								m_LabelFilterState.text = "設定なし";
							}
							else
							{
								m_LabelFilterState.text = AreaUtil.PREF_NAME[(int)m_SelectedPref];
							}

							m_TouchBlocker.SetActive(false);
							CommonBlackBoardController.Instance.Hide();
							m_SortSelectWindow.Close();
							m_State = eState.eMain;
						}
						break;
					default:
						break;
				}
			}
			else if (m_DeckSortWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				switch (m_DeckSortWindow.GetAnswor()) {
					case UnitEditSortSelectController.eAnswer.eClose:
						m_TouchBlocker.SetActive(false);
						CommonBlackBoardController.Instance.Hide();
						m_DeckSortWindow.Close();
						m_State = eState.eMain;
						break;
					case UnitEditSortSelectController.eAnswer.eDecide:
						m_DeckSortState = m_DeckSortWindow.GetSelectedSortState();
						// eMax means no key was chosen: sorting is skipped but the window still
						// closes.
						if (m_DeckSortState != UnitEditListController.eSortState.eMax)
						{
							for (int i = 0; i < m_FriendDispList.Count; i++) 
							{
								// とりあえず数値で大雑把にソート
								int value = 0;
								// Same key × 1000 + level scheme as in AfterSetup.
								switch (m_DeckSortState) {
									case UnitEditListController.eSortState.eLevel:
										value = m_FriendDispList[i].level * 1000;
										break;
									case UnitEditListController.eSortState.eSoldier:
										value = m_HelperUnitDataList[i].soldier * 1000;
										break;
									case UnitEditListController.eSortState.eAttack:
										value = m_HelperUnitDataList[i].attack * 1000;
										break;
									case UnitEditListController.eSortState.eDefence:
										value = m_HelperUnitDataList[i].defense * 1000;
										break;
									case UnitEditListController.eSortState.eInteligence:
										value = m_HelperUnitDataList[i].intelligence * 1000;
										break;
									case UnitEditListController.eSortState.eJob:
										value = (int)m_HelperUnitDataList[i].job * 1000;
										break;
									default:
										break;
								}
								value += m_FriendDispList[i].level;
								// sortValueはUI表示で参照する可能性あるため別に用意します。
								m_HelperUnitDataList [i].sortValue = value;
								m_FriendDispList [i].gender = value;
							}
							
							m_FriendDispList.Sort((Friendship a, Friendship b)=>
							                      {
								return b.gender - a.gender;
							});

							m_HelperUnitDataList.Sort((HelperUnitData a, HelperUnitData b)=>
							                          {
								return b.sortValue - a.sortValue;
							});
							
							this.UpdateCell();
							
							if (m_DeckSortState == UnitEditListController.eSortState.eLevel) {
								m_LabelFilterState.text = "城主Lv";
							} else {
								m_LabelFilterState.text = UnitEditListController.SORTTYPE [(int)m_DeckSortState];
							}
						}
						
						m_TouchBlocker.SetActive (false);
						CommonBlackBoardController.Instance.Hide ();
						m_DeckSortWindow.Close ();
						m_State = eState.eMain;
						
						break;
					default:
						break;
				}
			}
			break;
		// Answers of the gem window for raising the friend cap.
		case eState.eIncleaseLimit:
			switch(UseGemConfirmWindow.Instance.GetAnswerState())
			{
			case UseGemConfirmWindow.eAnswerState.eClose:
				m_TouchBlocker.SetActive(false);
				UseGemConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_State = eState.eMain;
				break;
			case UseGemConfirmWindow.eAnswerState.eYes:
				UseGemConfirmWindow.Instance.Close();
				m_TouchBlocker.SetActive(true);
				// Not enough ryo for the cap cost: ask whether to buy more and switch to
				// eErrorShortGem.
				if(UserDataManager.Instance.GetPlayerDataManager().ryo <
					GlobalData.GetInstance().GetFriendExtraCost())
				{
					ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
					ConfirmWindow.Instance.SetSubTitle("宝玉不足");
					ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
					ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
					ConfirmWindow.Instance.Open();
					m_State = eState.eErrorShortGem;
				}
				else
				{
					// The request uses the DialogCancel retry mode; its callback always clears the
					// loader, black board and blocker and returns to eMain.
					LoadingIndicater.Instance.Activate(true);
					GameServer.Player.Increase_Friend_Capacity(
						(rd)=>{
							LoadingIndicater.Instance.Deactivate();
							// On a transport error nothing is updated; only the common reset after
							// the branches runs.
							if(rd.IsErrorHappened()==true)
							{
							}
							else
							{
								var nodeData = (RDHPlayerIncrease_Friend_Capacity)rd;
								var apiResult = (GameServer.eResult)nodeData.resultCode;
								// Friend extra data is updated from the response before the result
								// code is checked.
								GlobalData.GetInstance().UpdateFriendExtra(nodeData.friendExtra);
								
								if(apiResult == GameServer.eResult.SUCCESS) // API成功
								{	// SUCCESS
									// The player record is read, changed and assigned back through
									// playerGet.
									var playerTemp = GlobalData.GetInstance().playerGet;
									playerTemp.extraFriendCapacity = nodeData.extraFriendCapacity;
									GlobalData.GetInstance().playerGet = playerTemp;
									// 宝玉は減っている
									UserDataManager.Instance.GetPlayerDataManager().ryo =
										nodeData.limitedRyo + nodeData.unlimitedRyo;
									var maxFriendNum = (int)LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level).friend_num
										+ GlobalData.GetInstance().playerGet.extraFriendCapacity;
									if(m_ParentState == CastleListManager.eState.eFriendTable)
									{
										m_LabelFriendNum.text = m_FriendDispList.Count.ToString() + "/" + maxFriendNum.ToString();
									}
									// Recounts from the global friend list and rewrites the label
									// set just above.
									this.UpdateFriendNumDisp();
									m_EstateDisp.UpdateDisp();
								}
							}
							CommonBlackBoardController.Instance.Hide();
							m_State = eState.eMain;
							m_TouchBlocker.SetActive(false);
						},GameServer.eRetry.DialogCancel,null);
				}
				break;
			}
			break;
		// Answers of the buy-gems prompt.
		case eState.eErrorShortGem:
			switch(ConfirmWindow.Instance.GetAnswer())
			{
			case ConfirmWindow.eAnswer.eNo:
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
				break;
			case ConfirmWindow.eAnswer.eYes:
				// Adult confirmation already saved: request the ryo shop; otherwise close the
				// prompt so the check below opens the charge confirmation.
				if(SystemDataManager.Instance.adult)
				{	// 成人確認済み
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_TouchBlocker.SetActive(false);
					m_Answer = eAnswer.eRyoShop;
					m_State = eState.eIncleaseLimit;
				}
				else
				{
					ConfirmWindow.Instance.Close();
				}
				break;
			}	

			// Runs every frame in this state, after the answer switch.
			if(ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{// 選択肢のダイアログが現在開いてない = 成人指定チェックボックスを選択して「はい」を選んだ。
				ChargeConfirmWindow.Instance.Open();
				m_State = eState.eConfirmAdult;
			}
			break;
		// Answers of the charge confirmation; Yes with the adult box checked saves the adult flag
		// locally.
		case eState.eConfirmAdult:
			switch(ChargeConfirmWindow.Instance.GetAnswerState())
			{
			case ChargeConfirmWindow.eAnswerState.eYes:
				if(ChargeConfirmWindow.Instance.IsCheckedAdult())
				{
					// Saved right away so the flag persists without any other save.
					SystemDataManager.Instance.adult = true;
					LocalSaveDataManager.Instance.Save(0);
				}
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive(false);
				m_Answer = eAnswer.eRyoShop;
				m_State = eState.eIncleaseLimit;
				break;
			case ChargeConfirmWindow.eAnswerState.eClose:
			case ChargeConfirmWindow.eAnswerState.eNo:
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
				break;
			default:
				break;
			}
			break;
		// Dismissing the helper prompt fades out a finished load screen and steps the tutorial.
		case eState.eWaitDispInfoHelper:
			if(ErrorWindow.Instance.IsPushButton() == true)
			{				
				CommonBlackBoardController.Instance.Hide();
				
				ErrorWindow.Instance.Close();
				if(LoadAnimManager.Instance.IsEndFadeIn() == true)
				{
					LoadAnimManager.Instance.FadeOut();
				}
				m_State = eState.eMain;

				if(TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			break;
		// Server waits: the callbacks leave these states.
		case eState.eWaitFriendPropose:
			break;
		case eState.eWaitFriendAccept:
			break;
		case eState.eWaitFriendDecline:
			break;
		case eState.eWaitFriendWithDraw:
			break;
		case eState.eWaitFriendCancel:
			break;
		case eState.eWaitMailGet:
			break;
		case eState.eWaitBattleGetFieldInfo:
			break;
		// eErrorNormal keeps the screen open, while eErrorReturn also sends eBack.
		case eState.eErrorNormal:
			if(ErrorWindow.Instance.IsPushButton() == true)
			{
				CommonBlackBoardController.Instance.Hide();
				ErrorWindow.Instance.Close();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
			}
			break;
		case eState.eErrorReturn:
			if(ErrorWindow.Instance.IsPushButton() == true)
			{
				CommonBlackBoardController.Instance.Hide();
				ErrorWindow.Instance.Close();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
				m_Answer = FriendTableListController.eAnswer.eBack;
			}
			break;
		// Nothing is published until the fade-in has ended.
		case eState.eWaitLoadAnim:
			if(LoadAnimManager.Instance.IsEndFadeIn() == false)
			{
				break;
			}
			m_State = eState.eMain;
			m_Answer = m_NextAnswer;
			break;
		// The favourite-delete error closes back to eMain with no server call.
		case eState.eFriendDeleteError:
			{
				m_Dialog.UpdateMain();
				if(m_Dialog.IsEnd())
				{
					m_TouchBlocker.SetActive(false);
					m_State = eState.eMain;
				}
			}
			break;
		// Yes starts the cancel call; No just returns to eMain.
		case eState.eFriendDeleteConfirm:
			{
				m_Dialog.UpdateMain();
				if(m_Dialog.IsEnd())
				{
					switch(m_Dialog.GetAnswer())
					{
					case ConfirmWindow.eAnswer.eYes:
						{
							this.KickFriendCancel();
							LoadingIndicater.Instance.Activate(true);
							m_TouchBlocker.SetActive(true);
							m_State = eState.eWaitFriendCancel;
						}
						break;
					case ConfirmWindow.eAnswer.eNo:
						{
							m_TouchBlocker.SetActive(false);
							m_State = eState.eMain;
						}
						break;
					}
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 盟友交際申請
	/// </summary>
	private void KickFriendPropose()
	{
		// In like history the target comes from the history entry; otherwise it comes from the
		// display list.
		if(m_ParentState == CastleListManager.eState.eFriendIineHistory)
		{
			GameServer.Friend.Propose(CallbackFriendPropose, this.m_IineHistoryArray[m_SelectedDataIndex].playerId);
		}
		else
		{
			GameServer.Friend.Propose(CallbackFriendPropose, this.m_FriendDispList[m_SelectedDataIndex].playerId);
		}
	}

	/// <summary>
	/// 盟友交際申請成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackFriendPropose(RDHBase rd)
	{
		// Common callback start: hide the loader, map a transport error to UNKNOWN_ERROR, and send
		// any non-success result to ProcessFriendAPIError, which also sets the error state.
		LoadingIndicater.Instance.Deactivate();
		RDHFriendPropose node = (RDHFriendPropose)rd;
		if(node.IsErrorHappened())
		{
			ProcessFriendAPIError(eResult.UNKNOWN_ERROR);
			return;
		}
		if(node.GetResult() != eResult.SUCCESS)
		{
			ProcessFriendAPIError(node.GetResult());
			return;
		}

		var friendData = GlobalData.GetInstance().friendList;
		var addPlayerFlag = false;
		// Like history keeps its row: the player is added to the global list as Proposing if
		// missing, otherwise that entry is switched to Proposing.
		if(m_ParentState == CastleListManager.eState.eFriendIineHistory)
		{
			addPlayerFlag = GlobalData.GetInstance().SearchFriendData(this.m_IineHistoryArray[m_SelectedDataIndex].playerId) != null;
			if(addPlayerFlag == false)
			{
				// Only the commander fields, player id and state are copied into the new entry;
				// the remaining fields keep their defaults.
				var newData = new RDHTypes.Friendship();
				var addData = this.m_IineHistoryArray[m_SelectedDataIndex];
				newData.commanderId = addData.commanderId;
				newData.commanderLevel = addData.commanderLevel;
				newData.commanderBreakCount = addData.commanderBreakCount;
				newData.playerId = addData.playerId;
				newData.state = (int)GameServer.eFriendState.Proposing;
				friendData.Add(newData);
			}
			else
			{
				GlobalData.GetInstance().UpdateFriendState(this.m_IineHistoryArray[m_SelectedDataIndex].playerId, GameServer.eFriendState.Proposing);
			}
			this.UpdateCell();
		}
		else
		{
			// Other modes add the row to the global list if missing, mark it Proposing, and remove
			// it from both screen lists.
			addPlayerFlag = GlobalData.GetInstance().SearchFriendData(this.m_FriendDispList[m_SelectedDataIndex].playerId) != null;
			if(addPlayerFlag == false)
			{
				friendData.Add(this.m_FriendDispList[m_SelectedDataIndex]);
			}
			GlobalData.GetInstance().UpdateFriendState(this.m_FriendDispList[m_SelectedDataIndex].playerId, GameServer.eFriendState.Proposing);
			m_FriendDataArray.Remove(m_FriendDispList[m_SelectedDataIndex]);
			m_FriendDispList.RemoveAt(m_SelectedDataIndex);
			// No rows left sends eBack; otherwise the loop is reset and sized to the new count
			// before cells refresh.
			if(m_FriendDispList.Count <=0)
			{
				m_Answer = FriendTableListController.eAnswer.eBack;
			}
			else
			{
				this.ResetLoop();
				this.SetupRoop(m_FriendDispList.Count, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
								FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
								CLIPRANGE, ListControler.ScrollType.eVertical);
				this.UpdateCell();
			}
		}
		// Only the success paths reach this point; the error paths keep the blocker on until the
		// error window is dismissed.
		m_TouchBlocker.SetActive(false);
		m_State = eState.eMain;

		UpdateFriendNumDisp();
	}

	/// <summary>
	/// 盟友APIが失敗
	/// </summary>
	/// <param name="result"></param>
	private void ProcessFriendAPIError(eResult result)
	{
		// Shows an error over a black board and picks whether dismissal returns to the parent.
		switch(result)
		{
		// Friendship or mail that no longer exists uses eErrorReturn, so the screen is left after
		// dismissal.
		case eResult.INVALID_FRIENDSHIP_STATE:
		case eResult.FRIENDSHIP_NOT_FOUND:
		case eResult.FRIEND_NOT_FOUND:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_FriendShip));
			ErrorWindow.Instance.Open();
			m_State = eState.eErrorReturn;
			break;
		case eResult.MAIL_NOT_FOUND:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_Mail));
			ErrorWindow.Instance.Open();
			m_State = eState.eErrorReturn;
			break;
		// Unknown and other errors use eErrorNormal and stay on this screen.
		case eResult.UNKNOWN_ERROR:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_Unknown));
			ErrorWindow.Instance.Open();
			m_State = eState.eErrorNormal;
			break;
		default:
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			// Any other result code is shown through its message string.
			ErrorWindow.Instance.SetText(eResultExtension.ToMessageString(result));
			ErrorWindow.Instance.Open();
			m_State = eState.eErrorNormal;
			break;
		}
	}

	/// <summary>
	/// 盟友承認
	/// </summary>
	private void KickFriendAccept()
	{
		// Accepts the selected row's incoming request.
		GameServer.Friend.Accept(CallbackFriendAccept, this.m_FriendDispList[m_SelectedDataIndex].playerId);
	}

	/// <summary>
	/// 盟友承認成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackFriendAccept(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendAccept node = (RDHFriendAccept)rd;
		if(node.IsErrorHappened())
		{
			ProcessFriendAPIError(eResult.UNKNOWN_ERROR);
			return;
		}
		if(node.GetResult() != eResult.SUCCESS)
		{
			ProcessFriendAPIError(node.GetResult());
			return;
		}

		// Marks the player Accepted globally, then removes the row from this screen's lists, as
		// the other friend callbacks do with their own states.
		GlobalData.GetInstance().UpdateFriendState(this.m_FriendDispList[m_SelectedDataIndex].playerId, GameServer.eFriendState.Accepted);
		m_FriendDataArray.Remove(m_FriendDispList[m_SelectedDataIndex]);
		m_FriendDispList.RemoveAt(m_SelectedDataIndex);
		if(m_FriendDispList.Count <=0)
		{
			m_Answer = FriendTableListController.eAnswer.eBack;
		}
		else
		{
			this.ResetLoop();
			this.SetupRoop(m_FriendDispList.Count, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			this.UpdateCell();
		}

		m_TouchBlocker.SetActive(false);
		m_State = eState.eMain;

		UpdateFriendNumDisp();
	}

	/// <summary>
	/// 盟友拒絶
	/// </summary>
	private void KickFriendDecline()
	{
		// Declines the selected row's incoming request.
		GameServer.Friend.Decline(CallbackFriendDecline, this.m_FriendDispList[m_SelectedDataIndex].playerId);
	}

	/// <summary>
	/// 盟友拒絶成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackFriendDecline(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendDecline node = (RDHFriendDecline)rd;
		if(node.IsErrorHappened())
		{
			ProcessFriendAPIError(eResult.UNKNOWN_ERROR);
			return;
		}
		if(node.GetResult() != eResult.SUCCESS)
		{
			ProcessFriendAPIError(node.GetResult());
			return;
		}

		// Same flow as accept, with the global state set to Declined.
		GlobalData.GetInstance().UpdateFriendState(this.m_FriendDispList[m_SelectedDataIndex].playerId, GameServer.eFriendState.Declined);
		m_FriendDataArray.Remove(m_FriendDispList[m_SelectedDataIndex]);
		m_FriendDispList.RemoveAt(m_SelectedDataIndex);
		if(m_FriendDispList.Count <=0)
		{
			m_Answer = FriendTableListController.eAnswer.eBack;
		}
		else
		{
			this.ResetLoop();
			this.SetupRoop(m_FriendDispList.Count, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			this.UpdateCell();
		}

		m_TouchBlocker.SetActive(false);
		m_State = eState.eMain;

		UpdateFriendNumDisp();
	}

	/// <summary>
	/// 盟友取消
	/// </summary>
	private void KickFriendWithDraw()
	{
		// Withdraws the selected row's sent request.
		GameServer.Friend.Withdraw(CallbackFriendWithDraw, this.m_FriendDispList[m_SelectedDataIndex].playerId);
	}

	/// <summary>
	/// 盟友取消成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackFriendWithDraw(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendWithdraw node = (RDHFriendWithdraw)rd;
		if(node.IsErrorHappened())
		{
			ProcessFriendAPIError(eResult.UNKNOWN_ERROR);
			return;
		}
		if(node.GetResult() != eResult.SUCCESS)
		{
			ProcessFriendAPIError(node.GetResult());
			return;
		}
		// Same flow, with the global state set back to None.
		GlobalData.GetInstance().UpdateFriendState(this.m_FriendDispList[m_SelectedDataIndex].playerId, GameServer.eFriendState.None);
		m_FriendDataArray.Remove(m_FriendDispList[m_SelectedDataIndex]);
		m_FriendDispList.RemoveAt(m_SelectedDataIndex);
		if(m_FriendDispList.Count <=0)
		{
			m_Answer = FriendTableListController.eAnswer.eBack;
		}
		else
		{
			this.ResetLoop();
			this.SetupRoop(m_FriendDispList.Count, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			this.UpdateCell();
		}

		m_TouchBlocker.SetActive(false);
		m_State = eState.eMain;

		UpdateFriendNumDisp();
	}

	/// <summary>
	/// 盟友キャンセル
	/// </summary>
	private void KickFriendCancel()
	{
		// Only reached from the delete confirmation's Yes.
		GameServer.Friend.Cancel(CallbackFriendCansel, this.m_FriendDispList[m_SelectedDataIndex].playerId);
	}

	/// <summary>
	/// 盟友受諾キャンセル成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackFriendCansel(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHFriendCancel node = (RDHFriendCancel)rd;
		if(node.IsErrorHappened())
		{
			ProcessFriendAPIError(eResult.UNKNOWN_ERROR);
			return;
		}
		if(node.GetResult() != eResult.SUCCESS)
		{
			ProcessFriendAPIError(node.GetResult());
			return;
		}
		// Deleting a friend resets its global state to None and removes the row.
		GlobalData.GetInstance().UpdateFriendState(this.m_FriendDispList[m_SelectedDataIndex].playerId, GameServer.eFriendState.None);
		m_FriendDataArray.Remove(m_FriendDispList[m_SelectedDataIndex]);
		m_FriendDispList.RemoveAt(m_SelectedDataIndex);
		if(m_FriendDispList.Count <=0)
		{
			m_Answer = FriendTableListController.eAnswer.eBack;
		}
		else
		{
			this.ResetLoop();
			this.SetupRoop(m_FriendDispList.Count, FriendTableListController.CELLNUM, FriendTableListController.CELLHEIGHT,
							FriendTableListController.CELLMAXPERLINE, FriendTableListController.CELLCHANGEOFFSET,
							CLIPRANGE, ListControler.ScrollType.eVertical);
			this.UpdateCell();
		}

		m_TouchBlocker.SetActive(false);
		m_State = eState.eMain;

		UpdateFriendNumDisp();
	}

	/// <summary>
	/// メール受取
	/// </summary>
	private void KickMailGet()
	{
		// Requests the mail body for the selected mail id.
		GameServer.Mail.Get(CallbackMailGet, this.m_MailArray[m_SelectedDataIndex].id);
	}

	/// <summary>
	/// メール受取成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackMailGet(RDHBase rd)
	{
		LoadingIndicater.Instance.Deactivate();
		RDHMailGet node = (RDHMailGet)rd;
		if(node.IsErrorHappened())
		{
			this.ProcessFriendAPIError(eResult.UNKNOWN_ERROR);
			return;
		}
		if(node.GetResult() != eResult.SUCCESS)
		{
			this.ProcessFriendAPIError(node.GetResult());
			return;
		}

		// Response and mail row are stored for the mail screen before any battle-field lookup.
		MailReceiveManager.SetRDHMailGet(node);
		MailReceiveManager.SetMailData(m_MailArray[m_SelectedDataIndex]);

		// Mail with a battle field id fetches that field first; the mail is marked read and opened
		// only in CallbackBattleFieldInfo.
		if(node.battleFieldId > 0)
		{
			// 対戦場情報取得
			this.KickBattleFieldInfo(node.battleFieldId);
			m_State = eState.eWaitBattleGetFieldInfo;
		}
		else
		{
			// The read count goes up only the first time a mail is opened.
			if(!m_MailArray[m_SelectedDataIndex].isRead)
			{
				m_MailArray[m_SelectedDataIndex].isRead = true;
				GlobalData.GetInstance().mailReadNum++;
			}
			this.UpdateCell();
			m_TouchBlocker.SetActive(false);
			m_State = eState.eMain;
			m_Answer = FriendTableListController.eAnswer.eMailReceive;
		}
	}

	/// <summary>
	/// 対戦場情報取得
	/// </summary>
	/// <param name="id"></param>
	private void KickBattleFieldInfo(int id)
	{
		// Uses the DialogCancel retry mode, as the cap request does.
		GameServer.Battle.Getfieldinfo(CallbackBattleFieldInfo, id, GameServer.eRetry.DialogCancel, null);
	}

	/// <summary>
	/// 対戦場情報取得成否
	/// </summary>
	/// <param name="rd"></param>
	private void CallbackBattleFieldInfo(RDHBase rd)
	{
		// On failure the mail stays unread and no eMailReceive answer is set, so the mail screen
		// does not open.
		RDHBattleGetfieldinfo node = (RDHBattleGetfieldinfo)rd;
		if(node.IsErrorHappened() || node.GetResult() != eResult.SUCCESS)
		{
			// エラーだがユーザーには影響を与えないので握りつぶしてよい
			m_TouchBlocker.SetActive(false);
			m_State = eState.eMain;
			return;
		}
		// 対戦場情報を格納する
		MailReceiveManager.SetRegulation(node.info);

		// メール開封処理
		m_MailArray[m_SelectedDataIndex].isRead = true;
		GlobalData.GetInstance().mailReadNum++;

		this.UpdateCell();
		m_TouchBlocker.SetActive(false);
		LoadingIndicater.Instance.Deactivate();
		m_State = eState.eMain;
		// The field info is stored before the parent opens the mail screen.
		m_Answer = FriendTableListController.eAnswer.eMailReceive;
	}

	/// <summary>
	/// ボタンをTapした場合に呼び出されるコールバック
	/// </summary>
    /// <param name="go">TapされたButton</param>
    private void OnClickButton(GameObject go)
	{
		// Finds the pooled button that was tapped and maps it to a data row through GetDataIndex.
		for(int i = 0; i < m_ButtonArray.Length; i++)
		{
			if(go == m_ButtonArray[i].gameObject)
			{
				m_SelectedDataIndex = this.GetDataIndex(i);
				switch(m_ParentState)
				{
				case CastleListManager.eState.eFriendTable:
				case CastleListManager.eState.eFriendApplication:
				case CastleListManager.eState.eFriendSearch:
					var friendData = this.m_FriendDispList[m_SelectedDataIndex];
					if(m_ParentState == CastleListManager.eState.eFriendTable)
					{
						// Friend table taps record the player as already seen and drop the new
						// badge on that cell.
						UserDataManager.Instance.GetPlayerDataManager().AddOldFriend(friendData.playerId);
						m_ButtonArray[i].SetActiveNew(false);
					}

					m_Balloon.SetFriendData(this.m_FriendDispList[m_SelectedDataIndex]);
					// Balloon layout follows the friendship state: incoming request, sent request,
					// not a friend (None or Declined), or friend with or without favourite.
					if(friendData.state == (int)GameServer.eFriendState.Proposed)
					{	// 申請着
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendApprication);
					}
					else if(friendData.state == (int)GameServer.eFriendState.Proposing)
					{	// 申請中
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eProposed);
					}
					else if((friendData.state == (int)GameServer.eFriendState.None) ||
							(friendData.state == (int)GameServer.eFriendState.Declined))
					{	// ここの可能性が高い
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eOthers);
					}
					else
					{
						var playerDataManager = UserDataManager.Instance.GetPlayerDataManager();
						if(playerDataManager.IsFavoriteFriend(friendData.playerId))
						{
							m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTableFavorite);
						}
						else
						{
							m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eFriendTable);
						}
						// ここでも分岐です
						if(TutorialMainManager.IsStartFriendCastleTutorial() == true)
						{
							// In the friend castle tutorial the balloon is only positioned and the
							// tutorial restarts from the saved state; the balloon is not opened
							// here.
							m_Balloon.SetWorldPosY(go.transform.position.y);
							TutorialMainManager.RestartTutorial();
							TutorialMainManager.Instance.startState =
								(TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState;

							TutorialMainManager.Instance.Setup();
							TutorialMainManager.Instance.gameObject.SetActive(true);
							clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
							TutorialMainManager.Instance.StartProc();
							return;
						}
					}
					m_Balloon.SetWorldPosY(go.transform.position.y);
					m_Balloon.Open();

					if(TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
					break;
				// Building cooperation and ranking search each open the balloon in a fixed layout.
				case CastleListManager.eState.eShopBuildingCooper:
					m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eBuildingCooper);
					m_Balloon.SetFriendData(this.m_FriendDispList[m_SelectedDataIndex]);
					m_Balloon.SetWorldPosY(go.transform.position.y);
					m_Balloon.Open();

					if(TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
					break;
				case CastleListManager.eState.eShopPlayerSearch:
					m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eRankingTable);
					m_Balloon.SetFriendData(this.m_FriendDispList[m_SelectedDataIndex]);
					m_Balloon.SetWorldPosY(go.transform.position.y);
					m_Balloon.Open();
					break;
				case CastleListManager.eState.eFriendMailReceive:
					m_Balloon.SetMailData(this.m_MailArray[m_SelectedDataIndex]);
					m_Balloon.SetWorldPosY(go.transform.position.y);
					m_Balloon.Open();
					// Mail from the admin id gets the admin layout.
					if(m_MailArray[m_SelectedDataIndex].playerId == PLAYER_ADMIN)
					{
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eMailReceiveAdmin);
					}
					else
					{
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eMailReceive);
					}
					break;
				case CastleListManager.eState.eFriendIineHistory:
					var likeHistory = this.m_IineHistoryArray[m_SelectedDataIndex];
					// The history balloon shows the friend layout when the player is an accepted
					// friend or either side has a request pending.
					var searchFriend = GlobalData.GetInstance().SearchFriendData(likeHistory.playerId);
					if(searchFriend == null)
					{
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eIineHistory);
					}
					else if(searchFriend.state == (int)GameServer.eFriendState.Accepted ||
							searchFriend.state == (int)GameServer.eFriendState.Proposed ||
							searchFriend.state == (int)GameServer.eFriendState.Proposing)
					{
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eIineHistoryFriend);
					}
					else
					{
						m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eIineHistory);
					}
					m_Balloon.SetIineHistoryData(likeHistory);

					m_Balloon.SetWorldPosY(go.transform.position.y);
					m_Balloon.Open();
					break;
				case CastleListManager.eState.eBattleFriendInvite:
					// Battle invite skips the balloon and goes straight to a sortie mail for the
					// tapped friend.
					MailSendManager.SetSortie(true);
					MailSendManager.SetFriendData(m_FriendDispList[m_SelectedDataIndex]);
					m_Answer = FriendTableListController.eAnswer.eMailSend;
					break;
				case CastleListManager.eState.eBattleHelperList:
					// Opens the helper detail with the paired HelperUnitData; rows without a first
					// deck card do nothing.
					if(m_FriendDispList[m_SelectedDataIndex].deck_ids[0] > 0)
					{
						m_TouchBlocker.SetActive(true);
						CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
						m_UnitDetailWindow.gameObject.SetActive(true);
						m_UnitDetailWindow.UpdateInfo(m_FriendDispList[m_SelectedDataIndex], m_HelperUnitDataList[m_SelectedDataIndex]);
						m_UnitDetailWindow.Open();
						m_State = eState.eWaitConfirmSortie;
					
						if(TutorialMainManager.Instance != null)
						{
							TutorialMainManager.Instance.gotoNextState();
						}
					
					}
					
					break;
				// Battle tables show the balloon with the tapped battle unit.
				case CastleListManager.eState.eBattleFriendTable:
				case CastleListManager.eState.eBattleMemberTable:
					m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eBattleFriendTable);
					m_Balloon.SetBattleFriendData(this.m_BattleDispList[m_SelectedDataIndex]);
					m_Balloon.SetWorldPosY(go.transform.position.y);
					m_Balloon.Open();
					break;
				}
			}
		}
	}

	/// <summary>
	/// リストアイテム上でロングタップを識別した結果呼び出されるコールバック
	/// </summary>
	/// <param name="go">Itemのボタン</param>
	private void OnLongTouchIcon(GameObject go)
	{
		// Long presses do nothing during the tutorial.
		if(TutorialMainManager.Instance != null)
		{
			return;
		}
		CardData tmpCardData = new CardData();
		for(int i = 0; i < m_ButtonArray.Length; i++)
		{
			// The long press arrives on a child of the cell, so its parent is compared with the
			// pooled buttons.
			if(go.transform.parent.gameObject == m_ButtonArray[i].gameObject)
			{
				m_SelectedDataIndex = this.GetDataIndex(i);
				switch(m_ParentState)
				{
				case CastleListManager.eState.eShopBuildingCooper:
				case CastleListManager.eState.eShopPlayerSearch:
				case CastleListManager.eState.eFriendTable:
				case CastleListManager.eState.eFriendApplication:
				case CastleListManager.eState.eFriendSearch:
				case CastleListManager.eState.eBattleFriendInvite:
				case CastleListManager.eState.eBattleHelperList:
					var friendData = this.m_FriendDispList[m_SelectedDataIndex];
					tmpCardData.SetParameterByLevel((CardParam.eID)friendData.commanderId, friendData.commanderLevel,
					                                friendData.commanderBreakCount);

					break;
				case CastleListManager.eState.eFriendMailReceive:
					var mailData = this.m_MailArray[m_SelectedDataIndex];
					// Admin mail opens no commander detail.
					if(mailData.playerId == PLAYER_ADMIN)
					{
						return;
					}
					tmpCardData.SetParameterByLevel((CardParam.eID)mailData.commanderId, mailData.commanderLevel,
					                                mailData.commanderBreakCount);
					break;
				case CastleListManager.eState.eFriendIineHistory:
					var iineData = this.m_IineHistoryArray[this.m_SelectedDataIndex];
					tmpCardData.SetParameterByLevel((CardParam.eID)iineData.commanderId, iineData.commanderLevel,
					                                iineData.commanderBreakCount);
					
					break;
				case CastleListManager.eState.eBattleFriendTable:
				case CastleListManager.eState.eBattleMemberTable:
					var battleData = this.m_BattleDispList[m_SelectedDataIndex];
					// Battle rows build the card from the unit's first deck card.
					tmpCardData = new CardData(battleData.deck_cards[0]);
					break;
				}
			}
		}
		// Whatever tmpCardData holds after the loop is sent to commander detail.
		CommanderDetailController.Instance.UpdateData(tmpCardData);
		m_Answer = FriendTableListController.eAnswer.eCommanderDetail;
	}

	/// <summary>
	/// 返事を取得する（子クラス独自の型）
	/// </summary>
	/// <returns>eAnswerでキャストして</returns>
	public override int GetAnswer()
	{
		// Read-and-clear: a second call in the same frame returns eNone.
		int answer = (int)m_Answer;
		m_Answer = eAnswer.eNone;
		return answer;
	}

	/// <summary>
	/// セル内部を更新する
	/// </summary>
	protected override void UpdateCell()
	{
		// Refreshes every pooled button with the row it currently maps to.
		for(int i = 0; i < m_ButtonArray.Length; i++)
		{
			int dataIndex = this.GetDataIndex(i);
			this.UpdateCell(i, dataIndex);
		}
	}

	/// <summary>
	/// それぞれのセルを更新
	/// </summary>
	/// <param name="cellIndex"></param>
	/// <param name="dataIndex"></param>
	protected override void UpdateCell(int cellIndex, int dataIndex)
	{
		// Chooses the data source and cell look per mode; a data index past the end hides the
		// cell.
		switch(m_ParentState)
		{
		case CastleListManager.eState.eFriendTable:
		case CastleListManager.eState.eFriendApplication:
		case CastleListManager.eState.eFriendMailSend:
		case CastleListManager.eState.eBattleFriendInvite:
			if(dataIndex < m_FriendDispList.Count && m_FriendDispList[dataIndex] != null)
			{
				Friendship data = m_FriendDispList[dataIndex];
				if(data.state == (int)GameServer.eFriendState.Proposed)
				{	// 申請着
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eApplication);
				}
				else if(data.state == (int)GameServer.eFriendState.Proposing)
				{	// 申請中
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eProposed);
				}
				else
				{
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eNormal);
				}

				m_ButtonArray[cellIndex].gameObject.SetActive(true);
				// A commander level of 0 or less is raised to 1 in the row itself before drawing.
				if(m_FriendDispList[dataIndex].commanderLevel <= 0)
				{
					m_FriendDispList[dataIndex].commanderLevel = 1;
				}
				m_ButtonArray[cellIndex].UpdateData(m_FriendDispList[dataIndex], m_ParentState, null);
			}
			else
			{
				m_ButtonArray[cellIndex].gameObject.SetActive(false);
			}
			break;
		case CastleListManager.eState.eShopBuildingCooper:
		case CastleListManager.eState.eShopPlayerSearch:
		case CastleListManager.eState.eFriendSearch:
		case CastleListManager.eState.eBattleHelperList:
			if(dataIndex < m_FriendDispList.Count && m_FriendDispList[dataIndex] != null)
			{
				Friendship data = m_FriendDispList[dataIndex];
				// Search-style modes also show an accepted badge, which the friend table modes do
				// not set.
				if(data.state == (int)GameServer.eFriendState.Accepted)
				{	// 承認済み
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eAccepted);
				}
				else if(data.state == (int)GameServer.eFriendState.Proposed)
				{	// 申請着
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eApplication);
				}
				else if(data.state == (int)GameServer.eFriendState.Proposing)
				{	// 申請中
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eProposed);
				}
				else
				{
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eNormal);
				}

				m_ButtonArray[cellIndex].gameObject.SetActive(true);
				if(m_FriendDispList[dataIndex].commanderLevel <= 0)
				{
					m_FriendDispList[dataIndex].commanderLevel = 1;
				}
				// Only helper selection passes the paired HelperUnitData, indexed by the same data
				// index.
				if(this.m_ParentState == CastleListManager.eState.eBattleHelperList)
				{
					m_ButtonArray[cellIndex].UpdateData(m_FriendDispList[dataIndex], m_ParentState, m_HelperUnitDataList[dataIndex]);
				}
				else
				{
					m_ButtonArray[cellIndex].UpdateData(m_FriendDispList[dataIndex], m_ParentState, null);
				}

			}
			else
			{
				m_ButtonArray[cellIndex].gameObject.SetActive(false);
			}
			break;
		case CastleListManager.eState.eFriendMailReceive:
			// Mail cells always use the mail layout.
			if(dataIndex < m_MailArray.Length)
			{
				m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eMail);
				m_ButtonArray[cellIndex].gameObject.SetActive(true);
				if(m_MailArray[dataIndex].commanderLevel <= 0)
				{
					m_MailArray[dataIndex].commanderLevel = 1;
				}
				m_ButtonArray[cellIndex].UpdateData(m_MailArray[dataIndex]);
				
			}
			else
			{
				m_ButtonArray[cellIndex].gameObject.SetActive(false);
			}
			break;
		case CastleListManager.eState.eFriendIineHistory:
			if(dataIndex < m_IineHistoryArray.Length)
			{
				var iineData =m_IineHistoryArray[dataIndex];
				// Like history looks up each player in the global friend list; unknown players
				// draw as eNormal.
				var friendData = GlobalData.GetInstance().SearchFriendData(iineData.playerId);
				if(friendData == null)
				{
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eNormal);
				}
				else if(friendData.state == (int)GameServer.eFriendState.Accepted)
				{	// 承認済み
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eAccepted);
				}
				else if(friendData.state == (int)GameServer.eFriendState.Proposed)
				{	// 申請着
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eApplication);
				}
				else if(friendData.state == (int)GameServer.eFriendState.Proposing)
				{	// 申請中
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eProposed);
				}
				else
				{
					m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eNormal);
				}

				m_ButtonArray[cellIndex].gameObject.SetActive(true);
				if(iineData.commanderLevel <= 0)
				{
					iineData.commanderLevel = 1;
				}
				m_ButtonArray[cellIndex].UpdateData(iineData);
			}
			else
			{
				m_ButtonArray[cellIndex].gameObject.SetActive(false);
			}
			break;
		case CastleListManager.eState.eBattleFriendTable:
		case CastleListManager.eState.eBattleMemberTable:
			// The player's own row still takes a data index, so its cell stays empty.
			if(dataIndex < m_BattleDispList.Count)
			{
				// The player's own row is skipped and its cell is hidden.
				if(m_BattleDispList[dataIndex].playerId == SystemDataManager.Instance.playerID)
				{
					m_ButtonArray[cellIndex].gameObject.SetActive(false);
					return;
				}
				m_ButtonArray[cellIndex].SetDispState(FriendTableCellController.eDispState.eNormal);
				m_ButtonArray[cellIndex].gameObject.SetActive(true);
				m_ButtonArray[cellIndex].UpdateData(m_BattleDispList[dataIndex]);
			}
			else
			{
				m_ButtonArray[cellIndex].gameObject.SetActive(false);
			}

			break;
		default:
			break;
		}
		
	}
	
	/// <summary>
	/// リストから何か情報が削除された際にリストエンジン側から子クラスに通知される
	/// </summary>
	protected override void AfterDelete()
	{
		// Hides sorting, restores panel drag limits, drops any pending answer and releases the
		// balloon's blocker once the balloon is closed or closing.
		m_SortObject.SetActive(false);
		m_DraggablePanel.restrictWithinPanel = true;
		m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
		m_Answer = eAnswer.eNone;

		if(m_Balloon.GetWindowState() == CommonWindowController.eWindowState.eClose || 
			m_Balloon.GetWindowState() == CommonWindowController.eWindowState.eClosing)
		{
			m_Balloon.m_TouchBlocker.SetActive(false);
		}
	}

	/// <summary>
	/// バトルユニット編成後の更新
	/// </summary>
	/// <param name="isExistHelper"></param>
	private CardData[][] CreateBattleEntryDecks(bool isExistHelper)
	{
		// Builds deckAndHelperNum decks; the last slot is the helper. Example: 3 decks plus helper
		// with pickupID {0, 2} gives slots 0 and 2 from player data, slot 1 blank, and slot 3
		// blank or the helper.
		int deckNum = GlobalData.GetInstance().GetDeckNum();
		int deckAndHelperNum = GlobalData.GetInstance().GetDeckAndHelperNum();
		int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();
		// 全デッキ交えて、今選択中のデッキIDとのマッチング
		int[] pickupID = UserDataManager.Instance.GetPlayerDataManager().selectedUnitIDArray;
		// PlayerDataManagerのデッキ構成状態を取得
		CardData[][] unitArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		// 変数設定
		CardData[][] returnArray = new CardData[deckAndHelperNum][];
		// 箱と初期値セット
		for(int i = 0; i < deckAndHelperNum; i++)
		{
			returnArray[i] = new CardData[deckCardNum];
			for(int j = 0; j < deckCardNum; j++)
			{
				// Only the last slot gets helper cards, built from the selected friend's deck ids
				// and levels.
				if(i == deckAndHelperNum - 1)
				{	// 援軍
					if(isExistHelper)
					{	// 援軍選択された
						returnArray[i][j] = new CardData((CardParam.eID)m_FriendDispList[m_SelectedDataIndex].deck_ids[j],
						                                 m_FriendDispList[m_SelectedDataIndex].deck_levels[j],
						                                 m_FriendDispList[m_SelectedDataIndex].commanderBreakCount);
					}
					else
					{	// 援軍未指定
						returnArray[i][j] = new CardData();
					}
				}
				else
				{	// 援軍以外のデッキは違うルートで更新してくる
					returnArray[i][j] = new CardData();
				}
			}
		}

		// 援軍はsetPickupIDArrayしないので、それ以外ね
		for(int i = 0; i < deckNum; i++)
		{
			// A deck is used only if its first card exists with a nonzero managementID and its
			// index appears in pickupID.
			if(unitArray[i] != null && unitArray[i][0] != null && unitArray[i][0].managementID != 0)
			{
				for(int j = 0; j < pickupID.Length; j++)
				{
					if(i == pickupID[j])
					{
						// The player's own array object goes into the result; it is not copied.
						returnArray[i] = unitArray[i];
						break;
					}
				}
			}
		}

		return returnArray;
	}

	/// <summary>
	/// Set Friend ListのmailData
	/// </summary>
	/// <param name="friendArray"></param>
	public void SetFriendDataArray(RDHTypes.Friendship[] friendArray)
	{
		// The list is cleared and refilled; the Friendship objects themselves are shared with the
		// caller.
		m_FriendDataArray.Clear ();
		foreach (var friend in friendArray) {
			m_FriendDataArray.Add (friend);
		}
	}

	/// <summary>
	/// Mail ListのmailData
	/// </summary>
	/// <param name="mailArray"></param>
	public void SetMailArray(RDHTypes.Mail[] mailArray)
	{
		// Kept by reference; AfterSetup and UpdateCell read it in mail mode.
		m_MailArray = mailArray;
	}

	/// <summary>
	/// キャスル「いいね」履歴リストのmailData
	/// </summary>
	/// <param name="historyArray"></param>
	public void SetIineHistoryArray(RDHTypes.LikeHistory[] historyArray)
	{
		// Kept by reference and read in like-history mode.
		m_IineHistoryArray = historyArray;
	}

	/// <summary>
	/// 盟友/メンバー招待状態のmailData
	/// </summary>
	/// <param name="unitArray"></param>
	public void SetBattleFriendArray(RDHTypes.BattleUnitData[] unitArray)
	{
		// Kept by reference; SetupDataArray copies it into m_BattleDispList.
		m_BattleFriendArray = unitArray;
	}

	/// <summary>
	/// メイン制御で使用
	/// </summary>
	public RDHTypes.Friendship GetCooperateFriend()
	{
		return m_CooprateFriend;
	}

	/// <summary>
	/// ソートタップ動作
	/// </summary>
	private void OnClickSortButton()
	{
		// Helper selection sorts by deck stat; every other mode filters by prefecture.
		if (m_ParentState == CastleListManager.eState.eBattleHelperList) {
			m_DeckSortWindow.SetSortState (m_DeckSortState);
			m_DeckSortWindow.Open ();
		} else {
			m_SortSelectWindow.SetSelectedPref(m_SelectedPref);
			m_SortSelectWindow.Open();
		}

		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		m_State = eState.eSortSelect;
		m_TouchBlocker.SetActive(true);
	}

	/// <summary>
	/// フレンドのナンバーをタップしたら、フレンドのインクリースLimitを実行.
	/// </summary>
	private void OnClickNumButton(){
		// At the extra-capacity limit an error is shown instead of the gem window.
		if(GlobalData.GetInstance().playerGet.extraFriendCapacity >= GlobalData.GetInstance().GetFriendExtraLimit())
		{
			ErrorWindow.Instance.SetText("これ以上最大盟友数を\n増やすことができません。");
			ErrorWindow.Instance.Open();
			m_TouchBlocker.SetActive(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			m_State = eState.eErrorNormal;
			return;
		}
		
		UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eFriendLimitInclease);
		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		m_State = eState.eIncleaseLimit;
	}

	/// <summary>
	/// ヘルパー選択でのみ使用
	/// </summary>
	public void AfterOpenDialog()
	{
		// Prompts for a helper choice and waits for the button press in eWaitDispInfoHelper.
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		ErrorWindow.Instance.SetText("援軍を選んでください。");
		ErrorWindow.Instance.Open();
		m_State = eState.eWaitDispInfoHelper;
	}

	/// <summary>
	/// タイトルに戻るが有効な状態かどうか
	/// </summary>
	public override bool IsReturnTitleEnable()
	{
		// Returning to the title is allowed only in eMain with the balloon fully closed.
		return m_State == eState.eMain && m_Balloon.GetWindowState() == CommonWindowController.eWindowState.eClose;
	}

	/// <summary>
	/// Friend list
	/// </summary>
	public List<Friendship> GetFriendDataArray()
	{
		// Returns the live list, so changes by the caller show here.
		return m_FriendDataArray;
	}
	public List<Friendship> GetFriendDispList()
	{
		return m_FriendDispList;
	}
	public int GetFriendDataArrayCount()
	{
		return m_FriendDataArray.Count;
	}
	public int GetFriendDispListCount()
	{
		return m_FriendDispList.Count;
	}
	public void SetSelectedDataIndex(int iIndex)
	{
		m_SelectedDataIndex = iIndex;
	}
	public int GetSelectedDataIndex()
	{
		return m_SelectedDataIndex;
	}
	/// <summary>
	/// Adds to both lists with no state or prefecture filter; cells are not refreshed here.
	/// </summary>
	public void AddFriend(Friendship friendShip)
	{
		m_FriendDataArray.Add(friendShip);
		m_FriendDispList.Add(friendShip);
	}
	public void RemoveSelectFriend()
	{
		// Needs a valid m_SelectedDataIndex; removes that row from both lists.
		m_FriendDataArray.Remove(m_FriendDispList[m_SelectedDataIndex]);
		m_FriendDispList.RemoveAt(m_SelectedDataIndex);
	}
	public CastleListManager.eState	GetParentState()
	{
		return m_ParentState;
	}
}
