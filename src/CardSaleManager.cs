/*
 * Runs a card-selling screen as a frame-driven state machine. Setup builds the card list, the ten
 * sale slots and the auto-select flags. An outside caller then calls UpdateMain every frame, which
 * polls whichever window the current eState is waiting on and moves to the next state. NGUI event
 * handlers let the player move cards between the list and the slots by tapping or dragging; they
 * act only while the state is eMain. Selling sends the slot cards' management IDs to the server,
 * and the callback removes the sold cards locally and rebuilds the list. GetMoveState reports a
 * scene-change code, which stays -1 while the screen should remain.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CardSaleManager : MonoBehaviour
{

	/// <summary>
	/// Number of sale slots. It sizes m_UnitFilledArray, bounds the slot loops and is the
	/// denominator of the "n/10" count label.
	/// </summary>
	private const int ICON_NUM = 10;

	public GameObject m_EditObject;
	public CastleEstateDispController m_MoneyDisp;
	public UnitEditIconListButtonController[] m_UnitDispArray;
	public GameObject m_NumberObject;
	public UILabel m_LabelMoney;
	public UILabel m_LabelSaleNum;
	public UILabel m_LabelExplain;
	public CardEnpowerAutoStateSelectWindow m_AutoSelect;
	public UISprite[] m_SpriteAutoStateArray;
	readonly string AUTOSTATE_ENABLED_TEXTURENAME = "UI_main_check_setting_01";
	readonly string AUTOSTATE_DISABLED_TEXTURENAME = "UI_main_check_setting_00";
	/// <summary>
	/// One flag per auto-select option, sized from m_SpriteAutoStateArray. OnClickAutoButton reads
	/// indexes 0, 2 and 3, so at least four sprites are needed.
	/// </summary>
	private bool[] m_bAutoStateArray;
	public UIButton m_ButtonSale;
	public UnitEditListController m_IconList;
	public UnitEditSortSelectController m_SortSelect;
	public UnitEditDetailWindowController m_DetailWindow;
	public UILabel m_LabelSortType;
	public ListArrowController m_ArrowController;
	public CastleBottomTextController m_Terop;

	public Collider m_TouchBlocker;

	public GameObject m_DragIconPrefab;

	private GameObject m_DragIcon;
	/// <summary>
	/// Object under the current press, either a list button or a sale slot. It is cleared on
	/// release.
	/// </summary>
	private GameObject m_PressedObject;
	/// <summary>
	/// Card carried by the current press or drag. It is null when the pressed list button has no
	/// card, and then no drag icon is created.
	/// </summary>
	private CardData m_DraggingUnitData;
	/// <summary>
	/// Position, in the drag icon's local UI units, where the drag began. The accumulated touch
	/// delta is added to it each drag frame.
	/// </summary>
	private Vector3 m_DragStartedPos;
	private bool m_bDragStarted;
	/// <summary>
	/// True from a press until a drag or long touch happens. On release it decides whether the
	/// gesture was a tap.
	/// </summary>
	private bool m_bClickEnabled;

	private eState m_State = eState.eMain;
	/// <summary>
	/// Set by OnClickDecideButton when any slot card has rarity 2 or more. It decides whether the
	/// rarity warning follows the food-limit warning.
	/// </summary>
	private bool m_bRareSale;

	/// <summary>
	/// The ten sale slots. Filled entries are kept packed from index 0: AddUnitData fills the first
	/// empty slot, RemoveUnitData shifts later cards down, and auto-select fills from the front.
	/// Because of this, slot 0 alone tells whether anything is selected.
	/// </summary>
	private CardData[] m_UnitFilledArray;
	/// <summary>
	/// Half the screen size in UI units. Subtracting it turns a touch position into an offset from
	/// the screen centre.
	/// </summary>
	private Vector3 m_ScreenCenter;
	/// <summary>
	/// Card shown in the detail window. The favourite toggle and the detail view in UpdateMain act
	/// on it.
	/// </summary>
	private CardData m_SelectedCardData;

	/// <summary>
	/// Cards in any unit formation. Auto-select skips them.
	/// </summary>
	private CardData[] m_SortieCardDataArray;
	/// <summary>
	/// One entry per castle, holding that castle's lord card; entries can be null. Auto-select
	/// skips them.
	/// </summary>
	private CardData[] m_LordCardDataArray;

	//次シーンへデータ渡し用
	private int m_MoveState;
	/// <summary>
	/// Scene-change code that eWaitLoadAnim copies into m_MoveState once the fade-in has finished.
	/// </summary>
	private int m_NextMoveState;

	//編成一覧のソートタイプ
	private UnitEditListController.eSortState m_SortState;

	/// <summary>
	/// Assigned in Awake and cleared in DestructForReturnTitle. Instance returns null before Awake
	/// and after destruction.
	/// </summary>
	public static CardSaleManager mInstance = null;
	public static CardSaleManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	private void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// Builds the whole screen from current player data and sets the state to eSetup, so the next
	/// UpdateMain runs the fade-out. It must run before UpdateMain, because UpdateMain reads
	/// m_UnitFilledArray. Delete clears what this builds.
	/// </summary>
	public void Setup()
	{
		m_MoneyDisp.Setup();

		m_UnitFilledArray = new CardData[ICON_NUM];
		for (int i = 0; i < ICON_NUM; ++i)
		{
			m_UnitFilledArray[i] = null;
		}
		//配置スクリーン座標取得
		m_ScreenCenter = new Vector3(Screen.width, Screen.height, 0f);
		// GetPixelSizeAdjustment converts screen pixels into UI units, and halving gives the
		// centre. For example, a 1280x720 screen with adjustment 1 gives (640, 360).
		m_ScreenCenter *= UIRoot.GetPixelSizeAdjustment(gameObject) / 2f;
		//出撃中の武将配列作成
		CreateSortieCardArray();
		//城主武将を作成
		CreateLordCardArray();
		//カード一覧アイコンの作成
		m_IconList.SetFavoriteDisable(true);
		// m_SortState still holds its enum default on the first call. A sort chosen earlier by the
		// player is reused when Setup runs again.
		m_IconList.SetUp(m_SortState);
		m_IconList.SetSortieCardArray(m_SortieCardDataArray);
		m_IconList.SetLordCardArray(m_LordCardDataArray);
		m_IconList.UpdateSelectedDisp();
		// The scroll arrows appear only when the list holds more than 20 cards. With exactly 20
		// they are hidden.
		if (m_IconList.GetCardDataArray().Length > 20)
		{
			m_ArrowController.Disp();
		}
		else
		{
			m_ArrowController.Hide();
		}
		//編成アイコンの作成
		foreach (UnitEditIconListButtonController un in m_UnitDispArray)
		{
			un.Setup();
		}
		UpdateUnitsDisp();

		// Option 0 starts on and the rest start off. With these defaults, auto-select skips cards
		// above level 1 and cards of rarity 2 or more.
		m_bAutoStateArray = new bool[m_SpriteAutoStateArray.Length];
		for (int i = 0; i < m_bAutoStateArray.Length; i++)
		{
			if (i == 0)
			{
				m_bAutoStateArray[i] = true;
			}
			else
			{
				m_bAutoStateArray[i] = false;
			}
		}
		UpdateAutoStateDisp();

		m_Terop.UpdateText(clsCastleManage.eState.CardSale);

		// -1 means stay on this screen. GetMoveState callers see a real code only after a return
		// button or the error fade-out.
		m_MoveState = -1;
		m_State = eState.eSetup;
	}

	/// <summary>
	/// Flattens the player's jagged formation array into one list. It skips null rows and null
	/// cards, and skips cards already in the list, so a card in two formations appears once.
	/// </summary>
	private void CreateSortieCardArray()
	{
		CardData[][] dataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		List<CardData> dataList = new List<CardData>();
		for (int i = 0; i < dataArray.Length; i++)
		{
			if (dataArray[i] != null)
			{
				for (int j = 0; j < dataArray[i].Length; j++)
				{
					if (dataArray[i][j] != null)
					{
						if (!dataList.Contains(dataArray[i][j]))
						{
							dataList.Add(dataArray[i][j]);
						}
					}
				}
			}
		}
		m_SortieCardDataArray = dataList.ToArray();
	}

	/// <summary>
	/// Looks up each castle's lord card by its loadManageID. Whatever the card lookup returns is
	/// added, null included, which is why the auto-select loop skips null lords.
	/// </summary>
	private void CreateLordCardArray()
	{
		List<CardData> dataList = new List<CardData>();
		int castleDataManagerCount = UserDataManager.Instance.GetCastleDataManagerCount();
		for(int i=0; i<castleDataManagerCount; i++)
		{
			CastleDataManager dataManager = UserDataManager.Instance.GetCastleDataManager(i);
			CardData card = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(dataManager.loadManageID);
			dataList.Add(card);
		}
		m_LordCardDataArray = dataList.ToArray();
	}



	/// <summary>
	/// Advances the screen by one step. Each case polls the window or async operation the state
	/// waits on and changes m_State once it answers. eWaitCommanderSale and eWaitLimitInclease do
	/// nothing here; their server callbacks set the next state.
	/// </summary>
	public void UpdateMain()
	{
		switch (m_State)
		{
			case eState.eSetup:
				// The explanation label is shown here because the slots start empty.
				// UpdateUnitsDisp hides it again once a card is added.
				m_LabelExplain.gameObject.SetActive(true);
				//明転
				if (LoadAnimManager.Instance.IsEndFadeIn())
				{
					LoadAnimManager.Instance.FadeOut();
				}
				// Moves to eMain in the first frame whether or not the fade-in had finished, so
				// FadeOut is requested at most once.
				m_State = eState.eMain;
				break;
			case eState.eMain:
				// The sort, auto-select and detail windows are polled independently in the same
				// frame. Each answer closes its window and hides the black board that the opening
				// handler showed.
				if (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					UnitEditSortSelectController.eAnswer answer = m_SortSelect.GetAnswor();
					if (answer == UnitEditSortSelectController.eAnswer.eClose)
					{
						CommonBlackBoardController.Instance.Hide();
						m_SortSelect.Close();
					}
					else if (answer == UnitEditSortSelectController.eAnswer.eDecide)
					{
						m_SortState = m_SortSelect.GetSelectedSortState();
						m_IconList.Sort(m_SortState);
						m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
						m_SortSelect.Close();
						CommonBlackBoardController.Instance.Hide();

						m_IconList.UpdateSelectedDisp();
					}
				}
				if (m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					CardEnpowerAutoStateSelectWindow.eAnswer answer = m_AutoSelect.GetAnswer();
					if (answer == CardEnpowerAutoStateSelectWindow.eAnswer.eClose)
					{
						CommonBlackBoardController.Instance.Hide();
						m_AutoSelect.Close();
					}
					else if (answer == CardEnpowerAutoStateSelectWindow.eAnswer.eDecide)
					{
						// Replaces the flags with the array from the window. From then on,
						// indexing the flags in OnClickAutoButton depends on that array's length.
						m_bAutoStateArray = m_AutoSelect.GetFlgArray();
						UpdateAutoStateDisp();
						CommonBlackBoardController.Instance.Hide();
						m_AutoSelect.Close();
					}
				}
				if (m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					switch (m_DetailWindow.GetAnswer())
					{
						case UnitEditDetailWindowController.eAnswer.eFavorite:
							// After toggling, the detail window and list are refreshed. A card
							// that has just become a favourite is also taken out of the sale
							// slots, so a favourite never stays selected for sale.
							m_SelectedCardData.isFavorite = !m_SelectedCardData.isFavorite;
							m_DetailWindow.UpdateData(m_SelectedCardData);
							m_IconList.UpdateCard();
							if (m_SelectedCardData.isFavorite)
							{
								RemoveUnitData(m_SelectedCardData);
								UpdateUnitsDisp();
							}
							break;
						case UnitEditDetailWindowController.eAnswer.eDetail:
							// The edit UI is hidden while the commander detail view is open.
							// eCommanderDetail restores it and the black board when the view
							// answers Back.
							CommonBlackBoardController.Instance.HideImidiate();
							m_EditObject.SetActive(false);
							CommanderDetailController.Instance.UpdateData(m_SelectedCardData);
							CommanderDetailController.Instance.Disp();
							m_State = eState.eCommanderDetail;
							break;
						case UnitEditDetailWindowController.eAnswer.eBack:
							CommonBlackBoardController.Instance.Hide();
							m_DetailWindow.Close();
							break;
						default:
							break;
					}
				}
				// The sale button is enabled only when slot 0 holds a card, which relies on the
				// slots being packed. It is written only when the value differs from the current
				// one.
				if (m_ButtonSale.isEnabled != (m_UnitFilledArray[0] != null))
				{
					m_ButtonSale.isEnabled = m_UnitFilledArray[0] != null;
				}
				break;
			case eState.eCommanderDetail:
				CommanderDetailController.eAnswer answer5 = CommanderDetailController.Instance.GetAnswer();
				if (answer5 == CommanderDetailController.eAnswer.eBack)
				{
					CommonBlackBoardController.Instance.DispImidiate();
					m_State = eState.eMain;
					CommanderDetailController.Instance.Hide();
					m_EditObject.SetActive(true);
				}
				break;
			// Food-limit warning. Yes only closes the window; once it reports closed, the flow
			// moves on to the rarity warning if needed, otherwise it starts the sale. No returns
			// to eMain and unblocks touches.
			case eState.eWaitMoneyCaution:
				ConfirmWindow.eAnswer answer2 = ConfirmWindow.Instance.GetAnswer();
				switch (answer2)
				{
					case ConfirmWindow.eAnswer.eYes:
						ConfirmWindow.Instance.Close();
						break;
					case ConfirmWindow.eAnswer.eNo:
						CommonBlackBoardController.Instance.Hide();
						m_TouchBlocker.enabled = false;
						ConfirmWindow.Instance.Close();
						m_State = eState.eMain;
						break;
					default:
						break;
				}
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					if (m_bRareSale)
					{
						ConfirmWindow.Instance.SetSubTitle("売却確認");
						ConfirmWindow.Instance.SetText("レア度R以上の武将を売却しますが、\n本当によろしいですか？");
						ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
						ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
						ConfirmWindow.Instance.Open();
						m_State = eState.eWaitRareCaution;
					}
					else
					{
						KickCommanderSale();
						LoadingIndicater.Instance.Activate(true);
						m_State = eState.eWaitCommanderSale;
					}
				}
				break;
			case eState.eWaitRareCaution:
			// The rarity warning and the plain confirmation share one handler. Yes starts the sale
			// and shows the loading indicator; No unblocks touches and returns to eMain.
			case eState.eWaitConfirm:
				ConfirmWindow.eAnswer answer1 = ConfirmWindow.Instance.GetAnswer();
				switch (answer1)
				{
					case ConfirmWindow.eAnswer.eYes:
						ConfirmWindow.Instance.Close();
						KickCommanderSale();
						LoadingIndicater.Instance.Activate(true);
						m_State = eState.eWaitCommanderSale;
						break;
					case ConfirmWindow.eAnswer.eNo:
						CommonBlackBoardController.Instance.Hide();
						m_TouchBlocker.enabled = false;
						ConfirmWindow.Instance.Close();
						m_State = eState.eMain;
						break;
					default:
						break;
				}
				break;
			case eState.eWaitCommanderSale:
				break;

			// Gem-use confirmation for raising the card limit. Yes blocks touches and checks the
			// balance first: too little ryo leads to the shortage prompt, otherwise the capacity
			// request is sent and the state waits in eWaitLimitInclease until the callback returns
			// it to eMain.
			case eState.eConfirmLimitInclease:
				UseGemConfirmWindow.eAnswerState answer3 = UseGemConfirmWindow.Instance.GetAnswerState();
				if (answer3 == UseGemConfirmWindow.eAnswerState.eClose)
				{
					CommonBlackBoardController.Instance.Hide();
					UseGemConfirmWindow.Instance.Close();
					m_State = eState.eMain;
				}
				else if (answer3 == UseGemConfirmWindow.eAnswerState.eYes)
				{
					m_TouchBlocker.enabled = true;
					UseGemConfirmWindow.Instance.Close();
					// The comparison is strict, so a balance equal to the cost is enough. For
					// example, with a cost of 50, a ryo of 50 proceeds and a ryo of 49 shows the
					// shortage prompt.
					if (UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCommanderExtraCost())
					{
						ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
						ConfirmWindow.Instance.SetSubTitle("宝玉不足");
						ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
						ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
						ConfirmWindow.Instance.Open();
						m_State = eState.eShortRyo;
					}
					else
					{
						LoadingIndicater.Instance.Activate(true);
						GameServer.Player.Increase_Commander_Capacity(delegate(RDHBase rd)
						{
							LoadingIndicater.Instance.Deactivate();
							if (rd.IsErrorHappened())
							{
								m_TouchBlocker.enabled = false;
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
							}
							else
							{
								RDHPlayerIncrease_Commander_Capacity rDHPlayerIncrease_Commander_Capacity = (RDHPlayerIncrease_Commander_Capacity)rd;
								GameServer.eResult result = (GameServer.eResult)rDHPlayerIncrease_Commander_Capacity.resultCode;
								// The extra-commander count is updated before the result code is
								// checked, so it changes on failure results too.
								GlobalData.GetInstance().UpdateCommanderExtra(rDHPlayerIncrease_Commander_Capacity.commanderExtra);
								if (result != GameServer.eResult.SUCCESS)
								{
									m_TouchBlocker.enabled = false;
									CommonBlackBoardController.Instance.Hide();
									m_State = eState.eMain;
								}
								else
								{
									RDHTypes.Player playerGet = GlobalData.GetInstance().playerGet;
									playerGet.extraCommanderCapacity = rDHPlayerIncrease_Commander_Capacity.extraCommanderCapacity;
									GlobalData.GetInstance().playerGet = playerGet;
									// The local ryo total becomes the sum of the two balances
									// returned by the server.
									UserDataManager.Instance.GetPlayerDataManager().ryo = rDHPlayerIncrease_Commander_Capacity.limitedRyo + rDHPlayerIncrease_Commander_Capacity.unlimitedRyo;
									// The card list is rebuilt and re-sorted so that the raised
									// capacity is reflected.
									m_IconList.CreateCardList();
									m_IconList.SetupRoop();
									m_IconList.Sort(m_SortState);
									m_IconList.UpdateCard();
									m_TouchBlocker.enabled = false;
									CommonBlackBoardController.Instance.Hide();
									m_State = eState.eMain;
								}
							}
						}, GameServer.eRetry.DialogCancel, null);
						m_State = eState.eWaitLimitInclease;
					}
				}
				break;

			// Shortage prompt. Yes goes straight to the shop when the adult flag is already set,
			// otherwise it opens the charge confirmation first. No closes the prompt. When the
			// prompt has closed while still in this state, touches are unblocked and the state
			// returns to eMain.
			case eState.eShortRyo:
				ConfirmWindow.eAnswer answer4 = ConfirmWindow.Instance.GetAnswer();
				if (answer4 == ConfirmWindow.eAnswer.eYes)
				{
					if (SystemDataManager.Instance.adult)
					{
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						LoadAnimManager.Instance.FadeIn();
						m_State = eState.eWaitLoadAnimForRyoShop;
					}
					else
					{
						ConfirmWindow.Instance.Close();
						ChargeConfirmWindow.Instance.Open();
						m_State = eState.eConfirmAdult;
					}
				}
				else if (answer4 == ConfirmWindow.eAnswer.eNo)
				{
					CommonBlackBoardController.Instance.Hide();
					ConfirmWindow.Instance.Close();
				}
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					m_State = eState.eMain;
					m_TouchBlocker.enabled = false;
				}
				break;

			case eState.eConfirmAdult:
				ChargeConfirmWindow.eAnswerState answer6 = ChargeConfirmWindow.Instance.GetAnswerState();
				if (answer6 == ChargeConfirmWindow.eAnswerState.eYes)
				{
					// The adult flag is saved only if the checkbox was ticked; the shop opens
					// either way. Close or No falls back to eMain once the window reports closed.
					if (ChargeConfirmWindow.Instance.IsCheckedAdult())
					{
						SystemDataManager.Instance.adult = true;
						LocalSaveDataManager.Instance.Save();
					}
					ChargeConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					LoadAnimManager.Instance.FadeIn();
					m_State = eState.eWaitLoadAnimForRyoShop;
				}
				else if (answer6 == ChargeConfirmWindow.eAnswerState.eClose || answer6 == ChargeConfirmWindow.eAnswerState.eNo)
				{
					ChargeConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				if (ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					m_TouchBlocker.enabled = false;
					m_State = eState.eMain;
				}
				break;
			// Shop sequence: fade in, hide the edit UI, request the shop list, open the shop when
			// it is ready, then fade out. An error while loading the list goes straight to the
			// return sequence.
			case eState.eWaitLoadAnimForRyoShop:
				if (LoadAnimManager.Instance.IsEndFadeIn())
				{
					m_EditObject.SetActive(false);
					CommonChargeMenu.Instance.KickShopGetList();
					m_State = eState.eWaitShopGetList;
				}
				break;

			case eState.eWaitShopGetList:
				CommonChargeMenu.eAnswerState state = CommonChargeMenu.Instance.GetAnswerState();
				if (state == CommonChargeMenu.eAnswerState.eReady)
				{
					CommonChargeMenu.Instance.Setup();
					CommonChargeMenu.Instance.Open();
				}
				else if (state == CommonChargeMenu.eAnswerState.eError)
				{
					m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
				}

				if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					LoadAnimManager.Instance.FadeOut();
					m_State = eState.eRyoShop;
				}
				break;
			case eState.eRyoShop:
				CommonChargeMenu.eAnswerState state2 = CommonChargeMenu.Instance.GetAnswerState();
				if (state2 == CommonChargeMenu.eAnswerState.eBack)
				{
					LoadAnimManager.Instance.FadeIn();
					m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
				}
				break;
			// Return sequence: after the fade-in, the shop is closed, then the screen fades out
			// and the edit UI is shown. When the fade-out ends, the gem confirmation is reopened,
			// so the player is back where the shop trip started.
			case eState.eWaitLoadAnimCloseForRyoShopReturn:
				if (LoadAnimManager.Instance.IsEndFadeIn())
				{
					if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
					{
						CommonChargeMenu.Instance.Close();
					}
					if (CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
					{
						LoadAnimManager.Instance.FadeOut();
						m_EditObject.SetActive(true);
						m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;
					}
				}
				break;
			case eState.eWaitLoadAnimOpenForRyoShopReturn:
				if (LoadAnimManager.Instance.IsEndFadeOut())
				{
					m_TouchBlocker.enabled = false;
					UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCardLimitInclease);
					UseGemConfirmWindow.Instance.Open();
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					m_State = eState.eConfirmLimitInclease;
				}
				break;


			// Both error windows share one handler. Pressing the button clears the black board and
			// touch blocker and returns to eMain.
			case eState.eCardLimitOver:
			case eState.eWaitErrorWindow:
				if (ErrorWindow.Instance.IsPushButton())
				{
					CommonBlackBoardController.Instance.Hide();
					m_TouchBlocker.enabled = false;
					ErrorWindow.Instance.Close();
					m_State = eState.eMain;
				}
				break;
			// Retry prompt after a failed sale. Yes closes the window, and once it reports closed
			// the same slot cards are sent again. No breaks out straight away so the resend check
			// below never runs.
			case eState.eErrorCommanderSale:
				ConfirmWindow.eAnswer answer7 = ConfirmWindow.Instance.GetAnswer();
				if (answer7 == ConfirmWindow.eAnswer.eYes)
				{
					ConfirmWindow.Instance.Close();
					LoadingIndicater.Instance.Activate(true);
				}
				else if (answer7 == ConfirmWindow.eAnswer.eNo)
				{
					CommonBlackBoardController.Instance.Hide();
					ConfirmWindow.Instance.Close();
					m_TouchBlocker.enabled = false;
					m_State = eState.eMain;
					break;
				}
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					KickCommanderSale();
					m_State = eState.eWaitCommanderSale;
				}
				break;
			// Mismatch error after a sale. Closing it starts a fade-in and stores the next move
			// code; eWaitLoadAnim publishes that code once the fade-in has finished.
			case eState.eErrorNotExistCardofCommanderSale:
				if (ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				if (ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					LoadAnimManager.Instance.FadeIn();
					m_TouchBlocker.enabled = false;
					m_NextMoveState = 38;
					m_State = eState.eWaitLoadAnim;
				}
				break;

			// m_MoveState is written only after the fade-in finishes, so the caller reading
			// GetMoveState changes scene behind a covered screen.
			case eState.eWaitLoadAnim:
				if (LoadAnimManager.Instance.IsEndFadeIn())
				{
					m_MoveState = m_NextMoveState;
				}
				break;
		}
	}

	/// <summary>
	/// Sends the filled slots' management IDs together with the current local kome total. Retries
	/// are off here because CallbackCommanderSale handles errors itself through its own windows and
	/// states.
	/// </summary>
	private void KickCommanderSale()
	{
		List<int> idList = new List<int>();
		foreach (CardData cd in m_UnitFilledArray)
		{
			if (cd != null)
			{
				idList.Add(cd.managementID);
			}
		}

		GameServer.Commander.SellParam param = new GameServer.Commander.SellParam();
		param.manageIds = idList.ToArray();
		param.foodTotal = (int)UserDataManager.Instance.GetPlayerDataManager().kome;
		GameServer.Commander.Sell(CallbackCommanderSale, param, GameServer.eRetry.None);
	}

	/// <summary>
	/// Handles the sale reply in three ways. A timeout or a missing-card result leads to the
	/// mismatch error and the fade-out; any other failure offers a retry; success applies the
	/// server's food total and removes the sold cards locally.
	/// </summary>
	private void CallbackCommanderSale(RDHBase rd)
	{
		RDHCommanderSell rd2 = (RDHCommanderSell)rd;
		if (rd2.IsErrorHappened())
		{
			LoadingIndicater.Instance.Deactivate();
			if (BBwww.Instance.error == BBwww.eError.Timeout)
			{
				string text = "サーバーのデータと\n不整合が発生しました。\n再ログインしてください";
				ErrorWindow.Instance.SetText(text);
				ErrorWindow.Instance.Open();
				//食糧ダミー増減をマイナスしておく
				UserDataManager.Instance.GetPlayerDataManager().AddKome(CalcSaleMoney());
				m_State = eState.eErrorNotExistCardofCommanderSale;
			}
			else
			{
				string text = "通信エラーが発生しました。\nリトライしますか？";
				ConfirmWindow.Instance.SetText(text);
				ConfirmWindow.Instance.SetSubTitle("エラー");
				ConfirmWindow.Instance.Open();
				m_State = eState.eErrorCommanderSale;
			}
			return;
		}

		if (rd2.GetResult() != GameServer.eResult.SUCCESS)
		{
			LoadingIndicater.Instance.Deactivate();
			if (rd2.GetResult() == GameServer.eResult.COMMANDER_MANAGEID_NOT_EXIST)
			{
				string text = "サーバーのデータと\n不整合が発生しました。\n再ログインしてください";
				ErrorWindow.Instance.SetText(text);
				ErrorWindow.Instance.Open();
				//食糧ダミー増減をマイナスしておく
				UserDataManager.Instance.GetPlayerDataManager().AddKome(CalcSaleMoney());
				m_State = eState.eErrorNotExistCardofCommanderSale;
			}
			else
			{
				string text = "通信エラーが発生しました。\nリトライしますか？";
				ConfirmWindow.Instance.SetText(text);
				ConfirmWindow.Instance.SetSubTitle("エラー");
				ConfirmWindow.Instance.Open();
				m_State = eState.eErrorCommanderSale;
			}
			return;
		}


		CommonBlackBoardController.Instance.Hide();
		LoadingIndicater.Instance.Deactivate();

		//食糧の正しい数を反映
		UserDataManager.Instance.GetPlayerDataManager().UpdateKome(rd2.foodTotal);

		// Both save calls run right after the food total changes and before the sold cards are
		// removed.
		LocalSaveDataManager.Instance.Save();
		LocalSaveDataManager.Instance.SaveSystem();

		//端末保持から外す
		CardManager cardManager = UserDataManager.Instance.GetCardManager();
		foreach (CardData cd in m_UnitFilledArray)
		{
			if (cd != null)
			{
				cardManager.Remove(cd);
			}
		}
		// The state must be eMain before OnClickResetButton, because that method returns without
		// clearing the slots in any other state.
		m_State = eState.eMain;

		//枠削除
		OnClickResetButton();
		//カードリストを削除したので再作成
		m_IconList.CreateCardList();
		m_IconList.Sort(m_SortState);
		m_IconList.SetupRoop();
		m_IconList.UpdateCard();
		m_MoneyDisp.UpdateDisp();
		if (m_IconList.GetCardDataArray().Length > 20)
		{
			m_ArrowController.Disp();
		}
		else
		{
			m_ArrowController.Hide();
		}
		m_TouchBlocker.enabled = false;
		m_ButtonSale.isEnabled = false;
	}

	/// <summary>
	/// Shows each option's flag as a checked or unchecked sprite, index by index. m_bAutoStateArray
	/// must be at least as long as the sprite array.
	/// </summary>
	private void UpdateAutoStateDisp()
	{
		for (int i = 0; i < m_SpriteAutoStateArray.Length; i++)
		{
			m_SpriteAutoStateArray[i].spriteName = m_bAutoStateArray[i] ? AUTOSTATE_ENABLED_TEXTURENAME : AUTOSTATE_DISABLED_TEXTURENAME;
		}
	}

	/// <summary>
	/// Tears the screen down for reuse: it clears the list, slots and move code, and resets the
	/// number panel without its tween. After this, Setup must run again before UpdateMain.
	/// </summary>
	public void Delete()
	{
		m_IconList.Delete();
		for (int i = 0; i < m_UnitFilledArray.Length; ++i)
		{
			m_UnitFilledArray[i] = null;
		}

		m_MoveState = -1;
		CloseNumberWindowImmidiate();
	}

	private void AddUnitData(CardData data)
	{
		AddUnitData(data, -1);
	}
	/// <summary>
	/// With an index whose slot is filled, the card replaces the one there. Otherwise it goes into
	/// the first empty slot, and nothing is added when all ten are full. For example, with slots 0
	/// to 2 filled, dropping on slot 5 puts the card in slot 3, and dropping on slot 1 replaces
	/// that card.
	/// </summary>
	private void AddUnitData(CardData data, int index)
	{
		if (index >= 0 && m_UnitFilledArray[index] != null)
		{
			m_UnitFilledArray[index] = data;
		}
		else
		{
			for (int i = 0; i < ICON_NUM; ++i)
			{
				if (m_UnitFilledArray[i] == null)
				{
					if (m_UnitFilledArray[i] == data)
					{
						return;
					}
					m_UnitFilledArray[i] = data;
					break;
				}
			}
		}
		// Every change to the slots is pushed to the list so its selected-card display can follow.
		m_IconList.SetSaleCardArray(m_UnitFilledArray);
	}
	/// <summary>
	/// Clears the first slot holding the card and shifts every later slot down by one, keeping the
	/// slots packed. For example, [A,B,C,null,...] minus B gives [A,C,null,...]. If the card is
	/// absent, nothing changes.
	/// </summary>
	private void RemoveUnitData(CardData data)
	{
		bool find = false;
		for (int i = 0; i < ICON_NUM; ++i)
		{
			if (!find && m_UnitFilledArray[i] == data)
			{
				m_UnitFilledArray[i] = null;
				find = true;
			}
			else if (find)
			{
				m_UnitFilledArray[i - 1] = m_UnitFilledArray[i];
				if (i == m_UnitFilledArray.Length - 1)
				{
					m_UnitFilledArray[i] = null;
				}
			}
		}
		m_IconList.SetSaleCardArray(m_UnitFilledArray);
	}
	/// <summary>
	/// Swaps two slots only when both hold cards. A drag onto an empty slot therefore leaves the
	/// order unchanged.
	/// </summary>
	private void TradeUnitData(int dept, int dest)
	{
		if (m_UnitFilledArray[dept] == null || m_UnitFilledArray[dest] == null)
		{
			return;
		}
		CardData temp = m_UnitFilledArray[dept];
		m_UnitFilledArray[dept] = m_UnitFilledArray[dest];
		m_UnitFilledArray[dest] = temp;
	}

	//次シーンへデータ渡し用
	void OnClickReturnButton() { m_MoveState = 101; }
	/// <summary>
	/// This code and the one set by OnClickReturnButton are read from outside through GetMoveState.
	/// Neither button checks the current state.
	/// </summary>
	void OnClickCloseButton() { m_MoveState = 100; }


	/// <summary>
	/// Starts a possible tap or drag on a list card and records the touch position as an offset
	/// from the screen centre in UI units. Touches with an ID above zero are ignored, so a second
	/// finger cannot start another gesture.
	/// </summary>
	private void OnPressListButton(GameObject go)
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		m_PressedObject = go;
		m_DraggingUnitData = m_IconList.GetPushedButtonData(m_PressedObject);
		m_bDragStarted = false;
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		// For example, with adjustment 1 and a 1280x720 screen, a touch at (700, 400) becomes (60,
		// 40) after the centre is subtracted.
		m_DragStartedPos = (Vector3)touch.pos * UIRoot.GetPixelSizeAdjustment(gameObject);
		m_DragStartedPos -= m_ScreenCenter;
		m_bClickEnabled = true;
	}
	private void OnDragListButton()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		// Any drag event cancels the tap, even one too short to create the drag icon.
		m_bClickEnabled = false;
		if (m_DraggingUnitData == null)
		{
			return;
		}
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		// A card leaves the list only after moving more than 80 units sideways, so vertical
		// movement can still scroll the list. When it does, the list button is hidden and stops
		// scrolling the panel, and the list's own drag is ended.
		if (Mathf.Abs(touch.totalDelta.x) > 80f && !m_bDragStarted)
		{
			m_DragIcon = Instantiate(m_DragIconPrefab) as GameObject;
			m_DragIcon.transform.parent = transform;
			Vector3 scale = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			scale.z = 1f;
			m_DragIcon.transform.localScale = scale;
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData(m_DraggingUnitData, m_IconList.GetSortState());
			m_PressedObject.GetComponent<UnitEditIconListButtonController>().SetActiveDisp(false);
			m_PressedObject.GetComponent<UIDragPanelContents>().enabled = false;
			m_IconList.ForceDragEnd();
			m_bDragStarted = true;
		}
		if (m_bDragStarted && m_DragIcon != null)
		{
			Vector3 pos = m_DragStartedPos;
			Vector2 delta = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment(gameObject);
			pos.x += delta.x;
			pos.y += delta.y;
			// The icon is given a fixed z of -50, and its x and y follow the start position plus
			// the scaled total touch delta.
			pos.z = -50f;
			m_DragIcon.transform.localPosition = pos;
		}
	}
	/// <summary>
	/// A long press on a list card opens the detail window. It also turns off the list panel's
	/// dragging and the tap flag, so the release that follows neither adds the card nor scrolls;
	/// OnReleaseListButton turns dragging back on.
	/// </summary>
	private void OnLongTouchListButton(GameObject go)
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		if (m_PressedObject == null || !m_bClickEnabled)
		{
			return;
		}
		m_SelectedCardData = m_IconList.GetPushedButtonData(go);
		if (m_SelectedCardData == null)
		{
			return;
		}
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		UserDataManager.Instance.GetCardManager().MarkOldCard(m_SelectedCardData.managementID);
		m_DetailWindow.UpdateData(m_SelectedCardData);
		m_DetailWindow.Open();
		m_IconList.ForceDragEnd();
		m_IconList.m_DraggablePanel.enabled = false;
		m_bClickEnabled = false;
		m_IconList.UpdateCard();
		m_IconList.UpdateSelectedDisp();
		m_DraggingUnitData = null;
	}
	private void OnLongTouchDisableListButton(GameObject go)
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		// The card is looked up from the pressed object's parent, unlike OnLongTouchListButton,
		// which passes the pressed object itself.
		m_SelectedCardData = m_IconList.GetPushedButtonData(go.transform.parent.gameObject);
		if (m_SelectedCardData == null)
		{
			return;
		}
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
		m_DetailWindow.UpdateData(m_SelectedCardData);
		m_DetailWindow.Open();
		m_IconList.ForceDragEnd();
		UserDataManager.Instance.GetCardManager().MarkOldCard(m_SelectedCardData.managementID);
		m_bClickEnabled = false;
		m_IconList.UpdateCard();
		m_IconList.UpdateSelectedDisp();
		m_DraggingUnitData = null;
	}
	/// <summary>
	/// A tap adds the pressed card to the first free slot, and nothing happens while the sort
	/// window is not closed. A finished drag removes the icon, re-enables panel scrolling on the
	/// button and, when the touch ended over a sale slot, places the card using AddUnitData's index
	/// rule.
	/// </summary>
	private void OnReleaseListButton(GameObject go)
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		if (m_bClickEnabled)
		{
			if (m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose)
			{
				return;
			}
			CardData data = m_IconList.GetPushedButtonData(m_PressedObject);
			AddUnitData(data);
			if (data != null)
			{
				UserDataManager.Instance.GetCardManager().MarkOldCard(data.managementID);
			}
			m_bClickEnabled = false;
			m_IconList.UpdateCard();
			m_IconList.UpdateSelectedDisp();
			UpdateUnitsDisp();
		}
		else if (m_bDragStarted)
		{
			if (m_DragIcon != null)
			{
				Destroy(m_DragIcon);
				m_DragIcon = null;
			}
			m_PressedObject.GetComponent<UIDragPanelContents>().enabled = true;
			if (UICamera.lastHit.collider != null)
			{
				// GetPressedUnitIndex returns -1 for anything that is not a slot object, so a drop
				// outside the slots adds nothing.
				int index = GetPressedUnitIndex(UICamera.lastHit.collider.gameObject);
				if (index >= 0)
				{
					UserDataManager.Instance.GetCardManager().MarkOldCard(m_DraggingUnitData.managementID);
					AddUnitData(m_DraggingUnitData, index);
					UpdateUnitsDisp();
				}
			}
			m_IconList.UpdateCard();
			m_IconList.UpdateSelectedDisp();
			m_DraggingUnitData = null;
		}
		m_PressedObject = null;
		m_IconList.m_DraggablePanel.enabled = true;
	}



	/// <summary>
	/// Starts a gesture on a filled sale slot. Empty slots and objects that are not slots are
	/// ignored, so the drag and release handlers see m_PressedObject as null for them.
	/// </summary>
	private void OnPressUnitIcon(GameObject go)
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		int pressedIndex = GetPressedUnitIndex(go);
		if (pressedIndex < 0 || m_UnitFilledArray[pressedIndex] == null)
		{
			return;
		}
		m_PressedObject = go;
		m_DraggingUnitData = m_UnitFilledArray[pressedIndex];
		m_bDragStarted = false;
		m_DragStartedPos = go.transform.position;
		// The start position is the slot's world position converted into the list panel's local
		// space.
		m_DragStartedPos = m_IconList.GetPanel().worldToLocal.MultiplyVector(go.transform.position);
		m_bClickEnabled = true;
		UpdateUnitsDisp();
	}
	private void OnDragUnitIcon()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		m_bClickEnabled = false;
		if (m_PressedObject == null)
		{
			return;
		}
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		// A slot drag starts after more than 20 units of movement in any direction, a smaller
		// threshold than the list's horizontal 80. The slot's own icon is hidden while the drag
		// icon is shown.
		if (Mathf.Abs(touch.totalDelta.magnitude) > 20f && !m_bDragStarted)
		{
			int index = GetPressedUnitIndex(m_PressedObject);
			if (index < 0 || m_UnitFilledArray[index] == null)
			{
				return;
			}
			m_UnitDispArray[index].SetActiveDisp(false);
			m_DragIcon = Instantiate(m_DragIconPrefab) as GameObject;
			m_DragIcon.transform.parent = transform;
			Vector3 scale = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			scale.z = 1f;
			m_DragIcon.transform.localScale = scale;
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData(m_DraggingUnitData, m_IconList.GetSortState());
			m_bDragStarted = true;
		}
		if (m_bDragStarted && m_DragIcon != null)
		{
			Vector3 pos = m_DragStartedPos;
			Vector2 delta = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment(gameObject);
			pos.x += delta.x;
			pos.y += delta.y;
			pos.z = -50f;
			m_DragIcon.transform.localPosition = pos;
		}
	}
	/// <summary>
	/// A long press on a filled slot opens the commander detail view. That changes the state, so
	/// the following release handler returns early and the card stays in its slot.
	/// </summary>
	private void OnLongTouchUnitIcon()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		if (m_PressedObject == null || !m_bClickEnabled)
		{
			return;
		}
		int pressedIndex = GetPressedUnitIndex(m_PressedObject);
		if (pressedIndex < 0 || m_UnitFilledArray[pressedIndex] == null)
		{
			return;
		}
		m_EditObject.SetActive(false);
		CommanderDetailController.Instance.UpdateData(m_UnitFilledArray[pressedIndex]);
		CommanderDetailController.Instance.Disp();
		m_State = eState.eCommanderDetail;
		m_bClickEnabled = false;
	}
	private void OnReleaseUnitIcon(GameObject go)
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		if (m_PressedObject == null)
		{
			return;
		}
		// After a drag: dropping on another slot swaps the two cards when both are filled, and
		// dropping on any other collider removes the card. With no collider hit, nothing changes
		// except that the slot icon is shown again.
		if (m_bDragStarted)
		{
			if (m_DragIcon != null)
			{
				Destroy(m_DragIcon);
				m_DragIcon = null;
			}
			int pressedIndex = GetPressedUnitIndex(m_PressedObject);
			if (UICamera.lastHit.collider != null)
			{
				int index = GetPressedUnitIndex(UICamera.lastHit.collider.gameObject);
				if (index >= 0)
				{
					if (pressedIndex != index)
					{
						TradeUnitData(pressedIndex, index);
					}
				}
				else
				{
					RemoveUnitData(m_DraggingUnitData);
					m_IconList.UpdateSelectedDisp();
				}
				UpdateUnitsDisp();
			}
			m_UnitDispArray[pressedIndex].SetActiveDisp(true);
		}
		else
		{
			// A tap without a drag removes the card from the sale slots.
			RemoveUnitData(m_DraggingUnitData);
			m_IconList.UpdateSelectedDisp();
			UpdateUnitsDisp();
		}
		m_PressedObject = null;
		m_DraggingUnitData = null;
	}

	/// <summary>
	/// Clears all slots only in eMain. CallbackCommanderSale depends on this and sets eMain before
	/// calling it.
	/// </summary>
	private void OnClickResetButton()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		for (int i = 0; i < ICON_NUM; ++i)
		{
			m_UnitFilledArray[i] = null;
		}
		UpdateUnitsDisp();
		m_IconList.UpdateSelectedDisp();
	}
	/// <summary>
	/// Refills the slots from the sorted list. Here i counts skipped cards and num indexes the
	/// list, so num - i is the number of slots filled so far; the loop stops at ten or at the end
	/// of the list. For example, if cards 0 and 2 are skipped, card 1 goes to slot 0 and card 3 to
	/// slot 1.
	/// </summary>
	private void OnClickAutoButton()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		for (int i = 0; i < m_UnitFilledArray.Length; i++)
		{
			m_UnitFilledArray[i] = null;
		}
		CardData[] allUnitDataArray = m_IconList.GetCardDataArray();
		for (int i = 0, num = 0; num - i < m_UnitFilledArray.Length; num++)
		{
			bool bAdd = false;
			//編成カードを超えた時点でloop抜け
			if (num >= allUnitDataArray.Length)
			{
				break;
			}

			//お気に入りの武将は自動登録しない
			if (allUnitDataArray[num].isFavorite)
			{
				bAdd = true;
			}
			//出撃中の武将の場合は自動登録しない
			foreach (CardData sortie in m_SortieCardDataArray)
			{
				if (allUnitDataArray[num].managementID == sortie.managementID)
				{
					bAdd = true;
				}
			}
			//城主武将の場合は自動登録しない
			foreach (CardData lord in m_LordCardDataArray)
			{
				if (lord == null)
				{
					continue;
				}
				if (allUnitDataArray[num].managementID == lord.managementID)
				{
					bAdd = true;
				}
			}
			// Flag 0 skips cards above level 1. Flags 2 and 3, when off, skip rarity 2 and rarity
			// 3 or more. Flag 1 is not read here. Favourites, formation cards and lord cards are
			// skipped whatever the flags say.
			if (m_bAutoStateArray[0] && allUnitDataArray[num].lv > 1)
			{
				bAdd = true;
			}
			CardParam.Element e = CardParam.Get(allUnitDataArray[num].cardID);
			if (!m_bAutoStateArray[2] && (int)e.m_Rarity == 2)
			{
				bAdd = true;
			}
			if (!m_bAutoStateArray[3] && (int)e.m_Rarity >= 3)
			{
				bAdd = true;
			}
			if (bAdd)
			{
				i++;
			}
			else
			{
				m_UnitFilledArray[num - i] = allUnitDataArray[num];
			}

		}
		// Whether or not the options window is open, it is closed after filling.
		m_AutoSelect.Close();
		m_IconList.SetSaleCardArray(m_UnitFilledArray);
		UpdateUnitsDisp();
		m_IconList.UpdateSelectedDisp();
	}
	/// <summary>
	/// Toggles the options window. Opening it shows the black board and hands over the current
	/// flags; UpdateMain's polling copies the window's flags back on Decide.
	/// </summary>
	private void OnClickAutoSelectButton()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			//クリック制限かける
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			m_AutoSelect.SetFlgArray(m_bAutoStateArray);
			m_AutoSelect.Open();
		}
		else if (m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			m_AutoSelect.Close();
		}
	}
	/// <summary>
	/// Toggles the sort window and opens it with the list's current sort. UpdateMain applies the
	/// chosen sort and updates the sort label.
	/// </summary>
	private void OnClickSortButton()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		if (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			//クリック制限かける
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			m_SortSelect.SetSortState(m_IconList.GetSortState());
			m_SortSelect.Open();
		}
		else if (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			m_SortSelect.Close();
		}
	}
	/// <summary>
	/// Starts the sale confirmation chain once at least one slot is filled. The food-limit warning
	/// comes first, then the rarity warning, then the plain confirmation; each step moves the state
	/// so that UpdateMain continues the chain.
	/// </summary>
	private void OnClickDecideButton()
	{
		if (m_State != eState.eMain)
		{
			return;
		}
		//金額が0円または、編成を空にして売却を決定すると何もできない（返品不可のためここでも決定させるわけにはいかない
		int n = 0;
		foreach (CardData d in m_UnitFilledArray)
		{
			if (d == null)
			{
				n++;
			}
		}
		if (n == m_UnitFilledArray.Length)
		{
			//ここまで来ているはずはないが念のための確認
			return;
		}
		// Touches are blocked from here until the sale finishes or a No answer returns the screen
		// to eMain.
		m_TouchBlocker.enabled = true;
		m_bRareSale = false;
		//配置配列が空ではない
		int sum = 0;
		foreach (CardData d in m_UnitFilledArray)
		{
			if (d == null)
			{
				continue;
			}
			CardParam.Element e = CardParam.Get(d.cardID);
			if ((int)e.m_Rarity >= 2)
			{
				//rare以上が売却に含まれるか確認
				m_bRareSale = true;
			}
			sum += d.GetSellPrice();
		}

		//クリック制限かける
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

		LevelParam.Element level = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
		// The warning shows when food plus the sale total would exceed trade_max. For example,
		// with trade_max 1000, kome 900 and a sale total of 150, 1050 exceeds 1000. A total of
		// exactly 1000 does not warn.
		if (level.trade_max < UserDataManager.Instance.GetPlayerDataManager().kome + sum)
		{
			ConfirmWindow.Instance.SetSubTitle("売却確認");
			ConfirmWindow.Instance.SetText("売却すると食糧の所持限界を超えます。\n超えた分は切り捨てられますが、\n本当に売却しますか？");
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();
			m_State = eState.eWaitMoneyCaution;
		}
		else if (m_bRareSale)
		{
			ConfirmWindow.Instance.SetSubTitle("売却確認");
			ConfirmWindow.Instance.SetText("レア度R以上の武将を売却しますが、\n本当によろしいですか？");
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();
			m_State = eState.eWaitRareCaution;
		}
		else
		{
			OpenConfirmWindow();
			m_State = eState.eWaitConfirm;
		}
	}

	private void OpenConfirmWindow()
	{
		ConfirmWindow.Instance.SetSubTitle("売却確認");
		ConfirmWindow.Instance.SetText("本当に売却しますか？");
		ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
		ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
		ConfirmWindow.Instance.Open();
	}

	/// <summary>
	/// Checks the capacity cap before offering the gem window. When the extra capacity is already
	/// at or above the limit, an error window opens and touches are blocked until eCardLimitOver
	/// sees its button pressed. This handler does not check the current state.
	/// </summary>
	private void OnClickLimitIncleaseButton()
	{
		//拡張制限を超えていないかチェック
		if (GlobalData.GetInstance().playerGet.extraCommanderCapacity >= GlobalData.GetInstance().GetCommanderExtraLimit())
		{
			ErrorWindow.Instance.SetText("これ以上武将カード最大数を\n増やすことができません");
			ErrorWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			m_TouchBlocker.enabled = true;
			m_State = eState.eCardLimitOver;
		}
		else
		{
			UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eCardLimitInclease);
			UseGemConfirmWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			m_State = eState.eConfirmLimitInclease;
		}
	}

	/// <summary>
	/// Redraws the ten slot icons, the sale total and the count label. For example, three cards
	/// give "3/10". The number panel opens while any card is selected and closes, showing the
	/// explanation label again, when none is.
	/// </summary>
	private void UpdateUnitsDisp()
	{
		for (int i = 0; i < ICON_NUM; ++i)
		{
			m_UnitDispArray[i].UpdateData(m_UnitFilledArray[i], UnitEditListController.eSortState.eLevel);
		}

		int sum = CalcSaleMoney();
		int unitCount = 0;
		foreach (CardData d in m_UnitFilledArray)
		{
			if (d != null)
			{
				unitCount++;
			}
		}
		m_LabelMoney.text = sum.ToString();
		m_LabelSaleNum.text = unitCount.ToString() + "/" + ICON_NUM.ToString();
		if (unitCount > 0)
		{
			OpenNumberWindow();
		}
		else
		{
			CloseNumberWindow();
		}
	}

	/// <summary>
	/// Adds up GetSellPrice over the filled slots; empty slots count as zero, so all-empty slots
	/// give 0.
	/// </summary>
	private int CalcSaleMoney()
	{
		int sum = 0;
		foreach (CardData d in m_UnitFilledArray)
		{
			if (d == null)
			{
				continue;
			}
			sum += d.GetSellPrice();
		}
		return sum;
	}

	private void OpenNumberWindow()
	{
		m_LabelExplain.gameObject.SetActive(false);
		// PlayTween with true opens the number panel and with false closes it.
		// CloseNumberWindowImmidiate resets the tween instead of playing it, so no animation runs.
		CastleMainManager.PlayTween(m_NumberObject, true, ICON_NUM);
	}
	private void CloseNumberWindow()
	{
		m_LabelExplain.gameObject.SetActive(true);
		CastleMainManager.PlayTween(m_NumberObject, false, ICON_NUM);
	}
	private void CloseNumberWindowImmidiate()
	{
		m_LabelExplain.gameObject.SetActive(true);
		CastleMainManager.ResetTween(m_NumberObject, true, ICON_NUM);
	}
	/// <summary>
	/// Leaving to the title is allowed only in eMain with the sort, auto-select and detail windows
	/// all closed.
	/// </summary>
	public bool IsReturnTitleEnable()
	{
		return (m_State == eState.eMain && 
				m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose && 
				m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eClose && 
				m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eClose);
	}

	public void DestructForReturnTitle()
	{
		if (gameObject != null)
		{
			Destroy(gameObject);
			mInstance = null;
		}
	}
	/// <summary>
	/// On pause, any drag icon in flight is destroyed, and an OnPress(false) message is sent to the
	/// pressed object so that the gesture ends. No receiver is required for the message.
	/// </summary>
	public void OnAppricationPauseForCommonManage()
	{
		if (m_DragIcon != null)
		{
			Destroy(m_DragIcon);
			m_DragIcon = null;
			if (m_PressedObject != null)
			{
				m_PressedObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	//公開編成よりの移植
	private int GetPressedUnitIndex(GameObject go)
	{
		switch (go.name)
		{
			case "Icon1":
				{
					return 0;
				}
			case "Icon2":
				{
					return 1;
				}
			case "Icon3":
				{
					return 2;
				}
			case "Icon4":
				{
					return 3;
				}
			case "Icon5":
				{
					return 4;
				}
			case "Icon6":
				{
					return 5;
				}
			case "Icon7":
				{
					return 6;
				}
			case "Icon8":
				{
					return 7;
				}
			case "Icon9":
				{
					return 8;
				}
			case "Icon10":
				{
					return 9;
				}
		}
		return -1;
	}

	//外部から次画面情報を参照
	public int GetMoveState() { return m_MoveState; }

	/// <summary>
	/// Screen states stepped by UpdateMain. The touch and button handlers act only in eMain.
	/// </summary>
	private enum eState
	{
		eSetup,
		eMain,
		eCommanderDetail,
		eConfirmLimitInclease,
		eWaitLimitInclease,
		eShortRyo,
		eConfirmAdult,
		eWaitLoadAnimForRyoShop,
		eWaitShopGetList,
		eRyoShop,
		eWaitLoadAnimCloseForRyoShopReturn,
		eWaitLoadAnimOpenForRyoShopReturn,
		eCardLimitOver,
		eWaitMoneyCaution,
		eWaitRareCaution,
		eWaitConfirm,
		eWaitCommanderSale,
		eWaitErrorWindow,
		eErrorCommanderSale,
		eErrorNotExistCardofCommanderSale,
		eWaitLoadAnimForReturnTitle,
		eWaitTween,
		eWaitLoadAnim,
	}
}
