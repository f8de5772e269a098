/*
 * Drives the two-mode top menu list that the castle menu manager shows as either the shop top or
 * the battle top, filling each list cell from parallel per-mode tables of answers, icons, titles
 * and descriptions. AfterSetup picks the mode from the parent state, sets up the scrolling list,
 * fills the cells and refreshes the new-item badges. OnClickButton maps a pressed button's index
 * to an answer. Plain entries store it in m_AnswerState for the parent to collect through
 * GetAnswer, which clears it. Capacity purchases move m_State into a confirm state that
 * AfterUpdateMain polls every frame; the server callback updates player data, sets eUpdateParam
 * and shows the result window, and closing that window returns m_State to eMain.
 */
using UnityEngine;

public class ShopAndBattleTopListController : CastleMenuListController {
	/// <summary>
	/// Answers handed to the parent as ints by GetAnswer, counted from eShopMeal = 0 up to eMax =
	/// 18. eUpdateParam (17) marks that a purchase changed player data, and eMax means nothing has
	/// been selected.
	/// </summary>
	public enum eAnswerState {
		eShopMeal,
		eShopCommerce,
		eShopDecorate,
		eShopCastle,
		eShopBG,
		eShopRyo,
		eShopAddCastle,
		eShopAddCard,
		eShopAddFriend,
		eShopAddStore,
		eShopGacha,
		eShopAddDeck,
		eBattleTable,
		eBattleUnitEdit,
		eBattleCardEnpower,
		eBattleCardSale,
		eBattleCardTable,
		eUpdateParam,

		eMax,
	};


	private const int	CELLNUM			= 12;	//リストをスクロールさせる処理を使うので、（項目数 + 8）にするといい感じになる
	/// <summary>
	/// Height of one list row, passed to the list setup together with the per-line count and the
	/// row-swap offset below.
	/// </summary>
	private const int	CELLHEIGHT		= 240;
	private const int	CELLMAXPERLINE	= 3;
	private const int	CELLCHANGEOFFSET = -250;	//上下入れ替わる際のオフセット補正値

	/// <summary>
	/// Flow states polled by AfterUpdateMain. Only eMain accepts button clicks, and it is the only
	/// state in which IsReturnTitleEnable allows returning to the title.
	/// </summary>
	private enum eState {
		eMain,
		eWaitCastleError,
		eWaitBattleError,
		eWaitAdultConfirm,
		eConfirmAddCastle,
		eWaitAddCastle,
		eConfirmAddCardLimit,
		eWaitAddCardLimit,
		eConfirmAddFriendLimit,
		eWaitAddFriendLimit,
		eConfirmAddStoreLimit,
		eWaitAddStoreLimit,

		eConfirmAddDeckLimit,
		eWaitAddDeckLimit,

		eCommonError,
		eDeckError,
		eDeckErrorRetry
	}

	/// <summary>
	/// Clip rectangle passed to the list setup in both modes; the last two components give a 900 by
	/// 492 area.
	/// </summary>
	private readonly Vector4 CLIPRANGE = new Vector4( 0.0f, 0.0f, 900, 492 );

	/// <summary>
	/// Current dialog or server flow. Confirm states move to wait states while a server request is
	/// pending, and result windows use the error states until they close.
	/// </summary>
	private eState	m_State;
	/// <summary>
	/// Buttons are matched by index: button i shows entry i of the active mode's tables and answers
	/// with entry i of its answer table.
	/// </summary>
	public UIButton[]	m_ButtonArray;
	public UISprite[]	m_SpriteIconArray;
	public UILabel[]	m_LabelMenuNameArray;
	public UILabel[]	m_LabelMenuArray;
	public UISprite[]	m_SpriteNewIconArray;
	public CastleBadgeController[]		m_BadgeArray;
	public UISprite		m_SpriteCastleBack;
	public UISprite		m_SpriteCastleIcon;
	public UILabel		m_LabelCastleText;
	public UISprite		m_SpriteCastleTextBar;
	public UISprite		m_SpriteCastleLock;
	public UILabel		m_LabelCastleInfo;
	public UISprite[]	m_SpriteLock;
	/// <summary>
	/// Enabled whenever a dialog or server flow is running so that the list underneath cannot be
	/// touched, and disabled again when the flow returns to eMain.
	/// </summary>
	public GameObject	m_TouchBlocker;
	/// <summary>
	/// Used by the deck-capacity purchase for its network retry and result dialogs; it is driven
	/// manually through UpdateMain in deckErrorRetry.
	/// </summary>
	private ConfirmWindowLight m_Dialog = new ConfirmWindowLight();

	/// <summary>
	/// Mode chosen in AfterSetup (eShopTop or eBattleTop). UpdateCell, UpdateBadge and
	/// OnClickButton all branch on it.
	/// </summary>
	private CastleListManager.eState	m_ParentState;

	/// <summary>
	/// Pending answer for the parent. It is read and reset to eMax by GetAnswer.
	/// </summary>
	private eAnswerState	m_AnswerState		= eAnswerState.eMax;

	/// <summary>
	/// Order follows the shop buttons, not the enum. eShopGacha is absent, so eShopAddDeck sits at
	/// index 10. All four SHOP tables must keep the same 11-entry order.
	/// </summary>
	private eAnswerState[] SHOP_ANSWER_ARRAY = new eAnswerState[]
	{
		eAnswerState.eShopMeal,
		eAnswerState.eShopCommerce,
		eAnswerState.eShopDecorate,
		eAnswerState.eShopCastle,
		eAnswerState.eShopBG,
		eAnswerState.eShopRyo,
		eAnswerState.eShopAddCastle,
		eAnswerState.eShopAddCard,
		eAnswerState.eShopAddFriend,
		eAnswerState.eShopAddStore,
		eAnswerState.eShopAddDeck,
	};

	private string[] SHOP_ICONNAME_ARRAY = new string[]
	{
		"UI_main_button_R_20",
		"UI_main_button_R_21",
		"UI_main_button_R_22",
		"UI_main_button_R_33",
		"UI_main_button_R_23",
		"UI_main_button_R_25",
		"UI_main_button_R_34",
		"UI_main_button_R_35",
		"UI_main_button_R_36",
		"UI_main_button_R_37",
		"UI_main_button_R_40",
	};

	private GameMessage.eID[] SHOP_TEXTNAME_ARRAY = new GameMessage.eID[]
	{
		GameMessage.eID.TitleShopMeal,
		GameMessage.eID.TitleShopCommerce,
		GameMessage.eID.TitleShopDecolation,
		GameMessage.eID.TitleShopCastle,
		GameMessage.eID.TitleShopBG,
		GameMessage.eID.TitleShopHogyoku,
		GameMessage.eID.TitleShopAddCastle,
		GameMessage.eID.TitleShopAddCard,
		GameMessage.eID.TitleShopAddFriend,
		GameMessage.eID.TitleShopAddStore,
		GameMessage.eID.TitleShopDeck
	};
	
	private GameMessage.eID[] SHOP_MENUTEXT_ARRAY = new GameMessage.eID[]
	{
		GameMessage.eID.InfoShopMeal,
		GameMessage.eID.InfoShopCommerce,
		GameMessage.eID.InfoShopDecolation,
		GameMessage.eID.InfoShopCastle,
		GameMessage.eID.InfoShopBG,
		GameMessage.eID.InfoShopHogyoku,
		GameMessage.eID.InfoShopAddCastle,
		GameMessage.eID.InfoShopAddCard,
		GameMessage.eID.InfoShopAddFriend,
		GameMessage.eID.InfoShopAddStore,
		GameMessage.eID.InfoShopDeck
	};
	
	/// <summary>
	/// Six battle entries, with eShopGacha last at index 5. The three BATTLE tables below must stay
	/// aligned with this order.
	/// </summary>
	private eAnswerState[] BATTLE_ANSWER_ARRAY = new eAnswerState[]
	{
		eAnswerState.eBattleTable,
		eAnswerState.eBattleUnitEdit,
		eAnswerState.eBattleCardEnpower,
		eAnswerState.eBattleCardSale,
		eAnswerState.eBattleCardTable,
		eAnswerState.eShopGacha
	};
	
	private string[] BATTLE_ICONNAME_ARRAY = new string[]
	{
		"UI_main_button_R_26",
		"UI_main_button_R_27",
		"UI_main_button_R_31",
		"UI_main_button_R_29",
		"UI_main_button_R_28",
		"UI_main_button_R_30",
	};

	private GameMessage.eID[] BATTLE_TEXTNAME_ARRAY = new GameMessage.eID[]
	{
		GameMessage.eID.TitleBattleBattleTable,
		GameMessage.eID.TitleBattleUnitEdit,
		GameMessage.eID.TitleBattleCardEnpower,
		GameMessage.eID.TitleBattleCardSale,
		GameMessage.eID.TitleBattleCardTable,
		GameMessage.eID.TitleBattleGacha,
	};
	
	private GameMessage.eID[] BATTLE_MENUTEXT_ARRAY = new GameMessage.eID[]
	{
		GameMessage.eID.InfoBattleBattleTable,
		GameMessage.eID.InfoBattleUnitEdit,
		GameMessage.eID.InfoBattleCardEnpower,
		GameMessage.eID.InfoBattleCardSale,
		GameMessage.eID.InfoBattleCardTable,
		GameMessage.eID.InfoBattleGacha,
	};
	
	/// <summary>
	/// Cached in AfterSetup from the building lock manager. OnClickButton reads it to refuse the
	/// castle shop while it is locked.
	/// </summary>
	private bool	m_bCastleEnabled;



	// Use this for initialization
	protected override void AfterSetup( CastleListManager.eState state )
	{
		// Any parent state other than the two top menus hides this list and returns early, leaving
		// m_ParentState and the other fields as they were.
		if( (state != CastleListManager.eState.eShopTop) && (state != CastleListManager.eState.eBattleTop) ) {
			this.gameObject.SetActive( false );
			return;
		} else {
			this.gameObject.SetActive( true );
		}

		m_ParentState = state;


		if( state == CastleListManager.eState.eShopTop ) {
			// The shop passes CELLNUM (12) as the first count, while the battle branch passes the
			// battle table length (6). The remaining arguments are shared by both modes.
			SetupRoop( CELLNUM, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ListControler.ScrollType.eVertical );
			// Only the shop list shows the scroll arrows, and the arrows are bound to the
			// draggable panel so they follow the scroll. The battle branch hides them and unbinds
			// the panel.
			m_ArrowController.Disp();
			m_ArrowController.m_DraggeblePanel	= m_DraggablePanel;

			EnableShopTopButtonArray();

			//城関連の制御----------------------------------------------------------------
			m_bCastleEnabled	= UserDataManager.Instance.GetBuildingLockManager().IsShopCastleMenuOpened();
			if( m_bCastleEnabled == true ) {
				m_SpriteCastleBack.spriteName		= "UI_main_window_menu_11";
				m_SpriteCastleIcon.color			= Color.white;
				m_LabelCastleText.color				= Color.white;
				m_SpriteCastleTextBar.color			= Color.white;
				m_LabelCastleInfo.color				= new Color( 108.0f / 255.0f, 64.0f / 255.0f, 1.0f / 255.0f );
				m_SpriteCastleLock.gameObject.SetActive( false );
			} else {
				m_SpriteCastleBack.spriteName		= "UI_main_window_menu_11d";
				m_SpriteCastleIcon.color			= Color.gray;
				m_LabelCastleText.color				= Color.gray;
				m_SpriteCastleTextBar.color			= Color.gray;
				m_LabelCastleInfo.color				= new Color( 54.0f / 255.0f, 32.0f / 255.0f, 1.0f / 255.0f );
				m_SpriteCastleLock.gameObject.SetActive( true );
			}
			//----------------------------------------------------------------------------
		} else if( state == CastleListManager.eState.eBattleTop ) {
			SetupRoop( BATTLE_ICONNAME_ARRAY.Length, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ListControler.ScrollType.eVertical );
			m_ArrowController.Hide();
			m_ArrowController.m_DraggeblePanel = null;

			// The battle top always shows the castle panel in its unlocked look, whatever the lock
			// state is, so returning from a locked shop view does not leave it gray.
			m_SpriteCastleBack.spriteName		= "UI_main_window_menu_11";
			m_SpriteCastleIcon.color			= Color.white;
			m_LabelCastleText.color				= Color.white;
			m_SpriteCastleTextBar.color			= Color.white;
			m_LabelCastleInfo.color				= new Color( 108.0f / 255.0f, 64.0f / 255.0f, 1.0f / 255.0f );
			m_SpriteCastleLock.gameObject.SetActive( false );
			
			// Clears any lock sprites, disabled colliders and gray tint left on the first six
			// buttons.
			EnableBattleTopButtonArray();
		}

		// Drops any selection left over from an earlier visit so that the parent does not act on a
		// stale answer.
		m_AnswerState	= eAnswerState.eMax;
		UpdateCell();
		m_State			= eState.eMain;

		// The condition reduces to: no tutorial manager exists, or it is not in the prologue
		// explanation state. In that case the loading fade is removed, but only after its fade-in
		// has finished.
		if( TutorialMainManager.Instance == null || (TutorialMainManager.Instance != null
		 && TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.ePrologue_00_Explanation ) ) {
			if( LoadAnimManager.Instance.IsEndFadeIn() == true ) {
				LoadAnimManager.Instance.FadeOut();
			}
		}

		UpdateBadge();
	}


	/// <summary>
	/// Sets each badge count and new-icon by button index for the current mode. Indices without a
	/// source get 0, and their new-icon is hidden because it shows only for counts above 0.
	/// </summary>
	private void UpdateBadge()
	{
		switch( m_ParentState ) {
			case CastleListManager.eState.eShopTop:	
				for( int i = 0; i < m_BadgeArray.Length; i++ ) {
					int num = 0;
					switch( i ) {
						case 0:
							// Indices 0 to 2 match the meal, commerce and decoration shop entries.
							num = UserDataManager.Instance.GetBuildingLockManager().GetNewBuildingNumByItem( BuildingParam.eBuildingItem.eMeal );
							break;
						case 1:
							num = UserDataManager.Instance.GetBuildingLockManager().GetNewBuildingNumByItem( BuildingParam.eBuildingItem.eCommerce );
							break;
						case 2:
							num = UserDataManager.Instance.GetBuildingLockManager().GetNewBuildingNumByItem( BuildingParam.eBuildingItem.eDecoration );
							break;
						case 3:
							// The castle badge counts new buildings only once the castle shop menu
							// is open, so a locked castle entry never shows a count.
							if( UserDataManager.Instance.GetBuildingLockManager().IsShopCastleMenuOpened() == true ) {
								num = UserDataManager.Instance.GetBuildingLockManager().GetNewBuildingNumByItem( BuildingParam.eBuildingItem.eCastle );
							}
							break;
						case 4:
							// The background entry adds two counts, for example 2 new backgrounds
							// plus 1 new effect shows 3.
							num = UserDataManager.Instance.GetBGManager().GetNewBGNum()
								+ UserDataManager.Instance.GetBGManager().GetNewEffectNum();
							break;
						// Index 11 lies past the 11 shop entries (0 to 10), so this badge belongs
						// to a button that UpdateCell hides in shop mode.
						case 11:
							num = UserDataManager.Instance.GetLocationManager().GetNewSpecialityNum();
							break;
					}
					m_BadgeArray[i].SetNum( num, true );
					m_SpriteNewIconArray[i].cachedGameObject.SetActive( num > 0 );
				}
				break;

			case CastleListManager.eState.eBattleTop:
				for( int i = 0; i < m_BadgeArray.Length; i++ ) {
					// In battle mode only index 4, the card table entry, counts new cards. Every
					// other badge is hidden outright instead of set to 0.
					if( i == 4 ) {
						int num = UserDataManager.Instance.GetCardManager().GetNewCardNum();
						m_BadgeArray[i].SetNum( num, true );
						m_SpriteNewIconArray[i].cachedGameObject.SetActive( num > 0 );
					} else {
						m_BadgeArray[i].Hide();
						m_SpriteNewIconArray[i].cachedGameObject.SetActive( false );
					}
				}
				break;

			default:
				break;
		}
	}


	// Update is called once per frame
	protected override void AfterUpdateMain()
	{
		// eMain does nothing here because clicks arrive through OnClickButton. The eWait* states
		// fall to default and simply wait for the server callback to change m_State.
		switch( m_State ) {
			case eState.eMain:			break;
			case eState.eWaitCastleError:
			case eState.eWaitBattleError:	
			case eState.eCommonError:
			case eState.eDeckError:
				// Pressing the window's button starts closing it, but the state only returns to
				// eMain once the window reports eClose, so the touch blocker stays up during the
				// close.
				if( ErrorWindow.Instance.IsPushButton() ) {
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				if( ErrorWindow.Instance.GetWindowState() == ConfirmWindow.eWindowState.eClose ) {
					m_TouchBlocker.SetActive( false );
					m_State		= eState.eMain;
				}
				break;

			// Purchase-age confirmation shown before the gem shop when the local adult flag is not
			// set.
			case eState.eWaitAdultConfirm:
				ChargeConfirmWindow.eAnswerState	answer;
				answer		= ChargeConfirmWindow.Instance.GetAnswerState();
				switch( answer ) {
					case ChargeConfirmWindow.eAnswerState.eYes:
						CommonBlackBoardController.Instance.Hide();
						// Saving the flag makes later taps on the gem shop skip this dialog,
						// because OnClickButton checks the same system data.
						if( ChargeConfirmWindow.Instance.IsCheckedAdult() ) {
							//20歳以上であることをローカルに保存する
							SystemDataManager	systemParam;
							systemParam		= LocalSaveDataManager.Instance.GetSystemData();
							systemParam.adult	= true;
							LocalSaveDataManager.Instance.SaveSystem();
						}
						ChargeConfirmWindow.Instance.Close();

						// Only a Yes answer sets the gem shop answer. No or Close just closes the
						// window, and the state is restored below once the window has closed.
						m_AnswerState	= eAnswerState.eShopRyo;
						m_State			= eState.eMain;
						m_TouchBlocker.SetActive( false );
						break;

					case ChargeConfirmWindow.eAnswerState.eNo:
					case ChargeConfirmWindow.eAnswerState.eClose:
						CommonBlackBoardController.Instance.Hide();
						ChargeConfirmWindow.Instance.Close();
						break;

					default:	break;
				}

				// Covers both Yes and No: whichever closed the window, the flow returns to eMain
				// once the window state reaches eClose.
				if( ChargeConfirmWindow.Instance.GetWindowState() == ChargeConfirmWindow.eWindowState.eClose ) {
					m_State		= eState.eMain;
					m_TouchBlocker.SetActive( false );
				}
				break;

			// Friend-capacity purchase. Close cancels. Yes checks the player's gems against the
			// cost before calling the server.
			case eState.eConfirmAddFriendLimit:
				UseGemConfirmWindow.eAnswerState	friend_limit_answer;
				friend_limit_answer		= UseGemConfirmWindow.Instance.GetAnswerState();
				if( friend_limit_answer == UseGemConfirmWindow.eAnswerState.eClose ) {
					m_TouchBlocker.SetActive( false );
					UseGemConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_State		= eState.eMain;
				} else if( friend_limit_answer == UseGemConfirmWindow.eAnswerState.eYes ) {
					UseGemConfirmWindow.Instance.Close();
					m_TouchBlocker.SetActive( true );

					// The local gem check uses the player data manager's ryo. A shortfall shows
					// the error text in the error window, and eCommonError clears the blocker
					// after that window closes.
					if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetFriendExtraCost() ) {
						ErrorWindow.Instance.SetText( "宝玉が足りません。" );
						ErrorWindow.Instance.Open();

						m_State			= eState.eCommonError;
					} else {
						//サーバー保存
						LoadingIndicater.Instance.Activate( true );
						// The request uses GameServer.eRetry.DialogCancel. Both a transport error
						// and a non-SUCCESS result hide the backdrop, drop the blocker and return
						// to eMain without a message.
						GameServer.Player.Increase_Friend_Capacity( (rd) => {
							LoadingIndicater.Instance.Deactivate();
							if( rd.IsErrorHappened() ) {
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								m_TouchBlocker.SetActive(false);
								return;
							}

							RDHPlayerIncrease_Friend_Capacity playerGet = (RDHPlayerIncrease_Friend_Capacity)rd;
							GameServer.eResult result = (GameServer.eResult)playerGet.resultCode;
							
							// The extra-friend info from the response is stored before the result
							// code is checked, so it is applied even when the result is not
							// SUCCESS.
							GlobalData.GetInstance().UpdateFriendExtra(playerGet.friendExtra);
							
							//	エラーチェック
							if( result != GameServer.eResult.SUCCESS ) {
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								m_TouchBlocker.SetActive(false);
								return;
							}
							
							// Reads the player record, replaces only the friend capacity field
							// with the server value and stores it back through playerGet.
							RDHTypes.Player updatePlayer = GlobalData.GetInstance().playerGet;
							updatePlayer.extraFriendCapacity = playerGet.extraFriendCapacity;
							GlobalData.GetInstance().playerGet = updatePlayer;

							// Gems become the sum of the two server balances, for example 100
							// limited plus 50 unlimited gives 150.
							UserDataManager.Instance.GetPlayerDataManager().ryo = playerGet.limitedRyo + playerGet.unlimitedRyo;

							// Tells the parent through GetAnswer that player data changed.
							m_AnswerState	= eAnswerState.eUpdateParam;

							// The shown limit is the level's base friend count plus the purchased
							// extra, for example 20 + 5 = 25.
							int newFriendLimit = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level ).friend_num + GlobalData.GetInstance().playerGet.extraFriendCapacity;

							ErrorWindow.Instance.SetText( "盟友上限数を追加しました。\n現在の上限 : " + newFriendLimit.ToString() );
							ErrorWindow.Instance.Open();

							m_State			= eState.eCommonError;
						}, GameServer.eRetry.DialogCancel, null );
						// The screen waits in this state until the callback moves it to eMain or
						// eCommonError.
						m_State			= eState.eWaitAddFriendLimit;
					}
				}
				break;
			
			// Card-capacity purchase, following the same steps as the friend flow above but with
			// the commander cost and capacity fields.
			case eState.eConfirmAddCardLimit:
				UseGemConfirmWindow.eAnswerState	card_limit_answer;
				card_limit_answer		= UseGemConfirmWindow.Instance.GetAnswerState();
				if( card_limit_answer == UseGemConfirmWindow.eAnswerState.eClose ) {
					m_TouchBlocker.SetActive( false );
					CommonBlackBoardController.Instance.Hide();
					UseGemConfirmWindow.Instance.Close();
					m_State		= eState.eMain;
				} else if( card_limit_answer == UseGemConfirmWindow.eAnswerState.eYes ) {
					m_TouchBlocker.SetActive( true );
					UseGemConfirmWindow.Instance.Close();

					if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCommanderExtraCost() ) {
						ErrorWindow.Instance.SetText( "宝玉が足りません。" );
						ErrorWindow.Instance.Open();

						m_State			= eState.eCommonError;
					} else {
						//サーバー保存
						LoadingIndicater.Instance.Activate( true );
						GameServer.Player.Increase_Commander_Capacity( (rd) => {
							LoadingIndicater.Instance.Deactivate();
							if( rd.IsErrorHappened() ) {
								m_TouchBlocker.SetActive(false);
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								return;
							}

							RDHPlayerIncrease_Commander_Capacity playerGet = (RDHPlayerIncrease_Commander_Capacity)rd;
							GameServer.eResult result = (GameServer.eResult)playerGet.resultCode;
							
							GlobalData.GetInstance().UpdateCommanderExtra(playerGet.commanderExtra);
							
							//	エラーチェック
							if( result != GameServer.eResult.SUCCESS ) {
								m_TouchBlocker.SetActive(false);
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								return;
							}
							
							RDHTypes.Player updatePlayer = GlobalData.GetInstance().playerGet;
							updatePlayer.extraCommanderCapacity = playerGet.extraCommanderCapacity;
							GlobalData.GetInstance().playerGet = updatePlayer;

							UserDataManager.Instance.GetPlayerDataManager().ryo = playerGet.limitedRyo + playerGet.unlimitedRyo;

							m_AnswerState	= eAnswerState.eUpdateParam;

							// The shown limit is the level's commander_max plus the purchased
							// extra, for example 100 + 10 = 110.
							int newCardLimit = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level ).commander_max + GlobalData.GetInstance().playerGet.extraCommanderCapacity;

							ErrorWindow.Instance.SetText( "武将カード所持上限数を\n追加しました。\n現在の上限 : " + newCardLimit.ToString() );
							ErrorWindow.Instance.Open();

							m_State			= eState.eCommonError;
						}, GameServer.eRetry.DialogCancel, null );
						m_State			= eState.eWaitAddCardLimit;
					}
				}
				break;

			// Town-capacity purchase, following the same confirm, gem check and server steps as
			// the flows above.
			case eState.eConfirmAddCastle:
				UseGemConfirmWindow.eAnswerState	answerCastle;
				answerCastle		= UseGemConfirmWindow.Instance.GetAnswerState();
				if( answerCastle == UseGemConfirmWindow.eAnswerState.eClose ) {
					CommonBlackBoardController.Instance.Hide();
					UseGemConfirmWindow.Instance.Close();
					m_State		= eState.eMain;
					m_TouchBlocker.SetActive(false);
				} else if( answerCastle == UseGemConfirmWindow.eAnswerState.eYes ) {
					m_TouchBlocker.SetActive( true );
					UseGemConfirmWindow.Instance.Close();

					if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetTownExtraCost() ) {
						ErrorWindow.Instance.SetText( "宝玉が足りません。" );
						ErrorWindow.Instance.Open();

						m_State			= eState.eCommonError;
					} else {
						LoadingIndicater.Instance.Activate( true );
						GameServer.Player.Increase_Town_Capacity( (rd) => {
							LoadingIndicater.Instance.Deactivate();
							if( rd.IsErrorHappened() ) {
								m_TouchBlocker.SetActive( false );
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								return;
							}

							RDHPlayerIncrease_Town_Capacity playerGet = (RDHPlayerIncrease_Town_Capacity)rd;
							GameServer.eResult result = (GameServer.eResult)playerGet.resultCode;
							
							// As in the other flows, the town extra info is stored before the
							// result code is checked.
							GlobalData.GetInstance().UpdateTownExtra(playerGet.townExtra);
							
							//	エラーチェック
							if( result != GameServer.eResult.SUCCESS ) {
								m_TouchBlocker.SetActive( false );
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								return;
							}
							
							RDHTypes.Player updatePlayer = GlobalData.GetInstance().playerGet;
							updatePlayer.extraTownCapacity = playerGet.extraTownCapacity;
							GlobalData.GetInstance().playerGet = updatePlayer;

							UserDataManager.Instance.GetPlayerDataManager().ryo = playerGet.limitedRyo + playerGet.unlimitedRyo;

							m_AnswerState	= eAnswerState.eUpdateParam;
							//ここで新規の城を保存しておかないと保存処理が実行できない
							UserDataManager.Instance.GetCastleDataManager( updatePlayer.extraTownCapacity + 3 - 1 ).Initialize();

							// The shown count is the level's town_num plus the purchased extra,
							// for example 3 + 1 = 4.
							int newCastleLimit = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level ).town_num + GlobalData.GetInstance().playerGet.extraTownCapacity;

							ErrorWindow.Instance.SetText( "城下町を追加しました。\n現在の所持数 : " + newCastleLimit.ToString() );
							ErrorWindow.Instance.Open();

							m_State			= eState.eCommonError;
						}, GameServer.eRetry.DialogCancel, null );
						m_State			= eState.eWaitAddCastle;
					}
				}
				break;

			// Building-storage purchase. Its cost is read from element 0 of the login storage
			// table, while OnClickButton reads its limit from element 2.
			case eState.eConfirmAddStoreLimit:
				UseGemConfirmWindow.eAnswerState	store_limit_answer;
				store_limit_answer		= UseGemConfirmWindow.Instance.GetAnswerState();
				if( store_limit_answer == UseGemConfirmWindow.eAnswerState.eClose ) {
					m_TouchBlocker.SetActive( false );
					UseGemConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_State		= eState.eMain;
				} else if( store_limit_answer == UseGemConfirmWindow.eAnswerState.eYes ) {
					UseGemConfirmWindow.Instance.Close();
					m_TouchBlocker.SetActive( true );

					if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().playerLogin.bldgStorage[0] ) {
						ErrorWindow.Instance.SetText( "宝玉が足りません。" );
						ErrorWindow.Instance.Open();

						m_State			= eState.eCommonError;
					} else {
						//サーバー保存
						LoadingIndicater.Instance.Activate( true );
						GameServer.Player.Increase_Building_Storage_Capacity( (rd) => {
							LoadingIndicater.Instance.Deactivate();
							if( rd.IsErrorHappened() ) {
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								m_TouchBlocker.SetActive(false);
								return;
							}

							RDHPlayerIncrease_Building_Storage_Capacity playerGet = (RDHPlayerIncrease_Building_Storage_Capacity)rd;
							GameServer.eResult result = (GameServer.eResult)playerGet.resultCode;
							
							// The storage info from the response is applied before the result code
							// is checked.
							GlobalData.GetInstance().UpdateStorageExtra(playerGet.bldgStorage);
							
							//	エラーチェック
							if( result != GameServer.eResult.SUCCESS ) {
								CommonBlackBoardController.Instance.Hide();
								m_State = eState.eMain;
								m_TouchBlocker.SetActive(false);
								return;
							}
							
							RDHTypes.Player updatePlayer = GlobalData.GetInstance().playerGet;
							updatePlayer.extraBldgStorCapacity = playerGet.extraBldgStorCapacity;
							GlobalData.GetInstance().playerGet = updatePlayer;

							UserDataManager.Instance.GetPlayerDataManager().ryo = playerGet.limitedRyo + playerGet.unlimitedRyo;

							m_AnswerState	= eAnswerState.eUpdateParam;

							// The new capacity is read back from the building store manager
							// instead of being added up here.
							int newStoreLimit = UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();

							ErrorWindow.Instance.SetText( "建物倉庫を拡張しました。\n現在の収容数 : " + newStoreLimit.ToString() );
							ErrorWindow.Instance.Open();

							m_State			= eState.eCommonError;
						}, GameServer.eRetry.DialogCancel, null );
						// The screen waits in this state until the callback below sets eMain or
						// eCommonError.
						m_State			= eState.eWaitAddFriendLimit;
					}
				}
				break;
			
			// The deck purchase is split into helper methods so that a failed request can be
			// retried through m_Dialog.
			case eState.eConfirmAddDeckLimit:
				confirmAddDeck();
				break;

			// Polls the retry dialog opened by checkDeckError after a network error.
			case eState.eDeckErrorRetry:
				deckErrorRetry();
				break;

			default:	break;
		}
	}


	/// <summary>
	/// Button click handler. It is ignored while any dialog or server flow runs, so only one flow
	/// can be active at a time.
	/// </summary>
	private void OnClickButton( GameObject go )
	{
		if( m_State != eState.eMain )	return;

		// Finds the pressed button's index, which selects the entry in the active mode's answer
		// table. Buttons past the table length are hidden by UpdateCell.
		for( int i = 0; i < m_ButtonArray.Length; i++ ) {
			if( go == m_ButtonArray[i].gameObject ) {
				if( m_ParentState == CastleListManager.eState.eShopTop ) {
					// The gem shop first asks for purchase-age confirmation unless the adult flag
					// was saved earlier. The answer is set only after Yes in AfterUpdateMain.
					if( SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopRyo && LocalSaveDataManager.Instance.GetSystemData().adult == false ) {
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
						ChargeConfirmWindow.Instance.Open();
						m_State			= eState.eWaitAdultConfirm;
						m_TouchBlocker.SetActive( true );
					} else if( SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopCastle && m_bCastleEnabled == false ) {
						ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_NotOpen_Castle ) );
						ErrorWindow.Instance.Open();
						m_TouchBlocker.SetActive( true );

						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
						m_State = eState.eWaitCastleError;
					} else if( SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopAddCard ) {
						//限界チェック & 確認画面
						if( GlobalData.GetInstance().playerGet.extraCommanderCapacity >= GlobalData.GetInstance().GetCommanderExtraLimit() ) {
							ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_Error_Card_Limit ) );
							ErrorWindow.Instance.Open();
							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
							m_TouchBlocker.SetActive( true );

							m_State		= eState.eCommonError;
							return;
						} else {
							UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eCardLimitInclease );
							UseGemConfirmWindow.Instance.Open();

							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
							m_State		= eState.eConfirmAddCardLimit;
						}
					} else if( SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopAddFriend ) {
						//限界チェック & 確認画面
						if( GlobalData.GetInstance().playerGet.extraFriendCapacity >= GlobalData.GetInstance().GetFriendExtraLimit() ) {
							ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_Error_Friend_Limit ) );
							ErrorWindow.Instance.Open();

							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
							m_TouchBlocker.SetActive( true );
							m_State		= eState.eCommonError;
							return;
						} else {
							UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eFriendLimitInclease );
							UseGemConfirmWindow.Instance.Open();

							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
							m_State		= eState.eConfirmAddFriendLimit;
						}
					} else if( SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopAddCastle ) {
						//限界チェック & 確認画面
						if( GlobalData.GetInstance().playerGet.extraTownCapacity >= GlobalData.GetInstance().GetTownExtraLimit() ) {
							ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_Error_Castle_Limit ) );
							ErrorWindow.Instance.Open();

							m_State			= eState.eCommonError;
							m_TouchBlocker.SetActive( true );
							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
							return;
						} else {
							UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eCastleLimitInclease );
							UseGemConfirmWindow.Instance.Open();

							m_State			= eState.eConfirmAddCastle;
							m_TouchBlocker.SetActive( true );
							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
						}
					} else if( SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopAddStore ) {
						//限界チェック
						if( GlobalData.GetInstance().playerGet.extraBldgStorCapacity >= GlobalData.GetInstance().playerLogin.bldgStorage[2] ) {
							ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_Error_Storage_Limit ) );
							ErrorWindow.Instance.Open();

							m_State			= eState.eCommonError;
							m_TouchBlocker.SetActive( true );
							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
							return;
						} else {
							UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eBuildingStoreLimitInclease );
							UseGemConfirmWindow.Instance.Open();

							m_State			= eState.eConfirmAddStoreLimit;
							m_TouchBlocker.SetActive( true );
							CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
						}
					} else if (SHOP_ANSWER_ARRAY[i] == eAnswerState.eShopAddDeck) {
						if (!isEnableAddDeck()) {
							openErrorAddDeckDialog();
							return;
						}
						openConfirmAddDeckDialog();
					} else {
						//tutorial
						m_AnswerState	= SHOP_ANSWER_ARRAY[i];
						if(TutorialMainManager.Instance != null) {
							TutorialMainManager.Instance.gotoNextState();
						}
					}
				} else {
					// While a tutorial is running, battle entries skip the enhancement and
					// capacity checks, but the answer is still set below.
					if( TutorialMainManager.Instance != null ) {
						TutorialMainManager.Instance.gotoNextState();
					} else {
						// When the enhancement tutorial is due, it restarts the tutorial at the
						// player's saved step. The break leaves the loop without setting an
						// answer, so the tutorial takes over.
						if( BATTLE_ANSWER_ARRAY[i] == eAnswerState.eBattleCardEnpower && TutorialMainManager.IsStartEnpowerTutorial() ) {
							//強化合成チュートリアルへ飛ぶ
							TutorialMainManager.RestartTutorial();
							TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState;
							TutorialMainManager.Instance.Setup();
							TutorialMainManager.Instance.gameObject.SetActive( true );
							clsNguiRenderSupport.DispOn( TutorialMainManager.Instance.gameObject );
							TutorialMainManager.Instance.StartProc();
							break;
						} else if( BATTLE_ANSWER_ARRAY[i] == eAnswerState.eBattleTable || BATTLE_ANSWER_ARRAY[i] == eAnswerState.eShopGacha ) {
							//上限チェック
							int	capacity = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level).commander_max;
							capacity	+= GlobalData.GetInstance().playerGet.extraCommanderCapacity;
							if( TutorialMainManager.Instance == null	//武将貰えるので、チュートリアルのときはchange
								&& UserDataManager.Instance.GetCardManager().GetCardNum() > capacity
							) {
								ErrorWindow.Instance.SetText( "武将カード所持枠が一杯です。\n合成や売却でカードを\n減らしてください。" );
								ErrorWindow.Instance.Open();
								m_TouchBlocker.SetActive( true );
								CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

								m_State	= eState.eWaitBattleError;
								return;
							}
						}
					}

					// The friend unit selection is cleared for every battle answer. Battle table
					// also resets to no mission and condition index 0.
					m_AnswerState	= BATTLE_ANSWER_ARRAY[i];
					UnitEditManager.SetFriendUnitArray( null );
					if( m_AnswerState == eAnswerState.eBattleTable ) {
						BattleTableManager.SetMissionID( MissionParam.eID.eInvalid );
						BattleTableManager.SetConditionIndex( 0 );
					}
				}
				break;
			}
		}
	}
	//チュートリアルで強化画面に飛ぶ用
	public void	OpenEnpowerScene()
	{
		// Tutorial entry point that sets the enhancement answer directly, without the checks in
		// OnClickButton.
		m_AnswerState	= ShopAndBattleTopListController.eAnswerState.eBattleCardEnpower;
		UnitEditManager.SetFriendUnitArray( null );
	}
	//チュートリアルでバトルに飛ぶ用
	public void	OpenBattleTableScene()
	{
		// Tutorial entry point that sets up the battle table answer the same way OnClickButton
		// does, without the card capacity check.
		m_AnswerState		= ShopAndBattleTopListController.eAnswerState.eBattleTable;
		BattleTableManager.SetMissionID( MissionParam.eID.eInvalid );
		BattleTableManager.SetConditionIndex( 0 );
		UnitEditManager.SetFriendUnitArray( null );
	}

	/// <summary>
	/// Read-once answer for the parent. For example, after a gem shop selection it returns 5 a
	/// single time and 18 (eMax) on later calls until a new selection is made.
	/// </summary>
	public override int GetAnswer()
	{
		eAnswerState answer	= m_AnswerState;
		m_AnswerState		= eAnswerState.eMax;
		return (int)( answer );
	}


	/// <summary>
	/// Shows one button for each entry in the active mode's tables and hides the rest. With 12
	/// buttons in battle mode, buttons 0 to 5 are filled and 6 to 11 are hidden.
	/// </summary>
	protected override void UpdateCell()
	{
		for( int i = 0; i < m_ButtonArray.Length; i++ ) {
			if( m_ParentState == CastleListManager.eState.eShopTop ) {
				if( i < SHOP_ICONNAME_ARRAY.Length ) {
					m_ButtonArray[i].gameObject.SetActive( true );
					m_SpriteIconArray[i].spriteName	= SHOP_ICONNAME_ARRAY[i];
					m_LabelMenuNameArray[i].text	= GameMessage.Get( SHOP_TEXTNAME_ARRAY[i] );
					m_LabelMenuArray[i].text		= GameMessage.Get( SHOP_MENUTEXT_ARRAY[i] );
				} else {
					m_ButtonArray[i].gameObject.SetActive( false );
				}
			} else {
				if( i < BATTLE_ICONNAME_ARRAY.Length ) {
					m_ButtonArray[i].gameObject.SetActive( true );
					m_SpriteIconArray[i].spriteName	= BATTLE_ICONNAME_ARRAY[i];
					m_LabelMenuNameArray[i].text	= GameMessage.Get( BATTLE_TEXTNAME_ARRAY[i] );
					m_LabelMenuArray[i].text		= GameMessage.Get( BATTLE_MENUTEXT_ARRAY[i] );
				} else {
					m_ButtonArray[i].gameObject.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Battle mode only. It locks and grays the first five battle buttons by showing their lock
	/// sprites, disabling their colliders and tinting their sprites. The loop stops at index 5, so
	/// the gacha entry stays usable.
	/// </summary>
	private void DisableNotGachaButton()
	{
		if( m_ParentState == CastleListManager.eState.eShopTop )	return;

		for( int i = 0; i < m_ButtonArray.Length; i++ ) {
			if( i >= BATTLE_ICONNAME_ARRAY.Length )	break;
			if( i == 5 )	break;

			if( m_SpriteLock != null && i < m_SpriteLock.Length ) {
				m_SpriteLock[i].gameObject.SetActive( true );
			}

			BoxCollider[] boxCollider = m_ButtonArray[i].GetComponentsInChildren<BoxCollider>();
			foreach( BoxCollider col in boxCollider ) {
				col.enabled = false;
			}

			UISprite[] spriteArray = m_ButtonArray[i].GetComponentsInChildren<UISprite>();
			foreach( UISprite sprite in spriteArray ) {
				sprite.color = Color.gray;
			}
		}
	}

	/// <summary>
	/// Undoes the locking for every battle entry. It returns early in shop mode, so it must run
	/// after m_ParentState has been set.
	/// </summary>
	private void EnableBattleTopButtonArray()
	{
		if( m_ParentState == CastleListManager.eState.eShopTop )	return;

		for( int i = 0; i < m_ButtonArray.Length; i++ ) {
			if( i >= BATTLE_ICONNAME_ARRAY.Length )	break;

			if( m_SpriteLock != null && i < m_SpriteLock.Length ) {
				m_SpriteLock[i].gameObject.SetActive( false );
			}

			BoxCollider[] boxCollider = m_ButtonArray[i].GetComponentsInChildren<BoxCollider>();
			foreach( BoxCollider col in boxCollider ) {
				col.enabled = true;
			}
			
			UISprite[] spriteArray = m_ButtonArray[i].GetComponentsInChildren<UISprite>();
			foreach( UISprite sprite in spriteArray ) {
				sprite.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Same unlocking for the 11 shop entries. It does not check the mode, and AfterSetup calls it
	/// only for the shop.
	/// </summary>
	private void EnableShopTopButtonArray()
	{
		for( int i = 0; i < m_ButtonArray.Length; i++ ) {
			if( i >= SHOP_ICONNAME_ARRAY.Length )	break;

			if( m_SpriteLock != null && i < m_SpriteLock.Length ) {
				m_SpriteLock[i].gameObject.SetActive( false );
			}

			BoxCollider[] boxCollider = m_ButtonArray[i].GetComponentsInChildren<BoxCollider>();
			foreach( BoxCollider col in boxCollider ) {
				col.enabled = true;
			}
			
			UISprite[] spriteArray = m_ButtonArray[i].GetComponentsInChildren<UISprite>();
			foreach( UISprite sprite in spriteArray ) {
				sprite.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Returns to eMain and restores the panel's drag restriction and momentum-and-spring effect
	/// when the list is deleted.
	/// </summary>
	protected override void AfterDelete()
	{
		m_State							= eState.eMain;
		m_DraggablePanel.restrictWithinPanel	= true;
		m_DraggablePanel.dragEffect		= UIDraggablePanel.DragEffect.MomentumAndSpring;
	}

	public override bool IsReturnTitleEnable()
	{
		return ( m_State == eState.eMain );
	}

	/// <summary>
	/// Badges are refreshed each time the list is enabled again, so new-item counts stay current
	/// after returning from other screens.
	/// </summary>
	public override void AfterOnEnable()
	{
		UpdateBadge();
	}
    

	/// <summary>
	/// Uses a strict comparison, so 2 of 3 extra decks allows a purchase and 3 of 3 does not.
	/// </summary>
	private bool isEnableAddDeck()
	{
		return GlobalData.GetInstance().GetAddDeckNum() < GlobalData.GetInstance().GetAddDeckExtraLimit();
	}
	
	/// <summary>
	/// Opens the deck-capacity gem confirmation and enters the state that confirmAddDeck polls.
	/// </summary>
	private void openConfirmAddDeckDialog()
	{
		UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eDeckLimitInclease);
		UseGemConfirmWindow.Instance.Open();
		
		m_TouchBlocker.SetActive(true);
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		m_State = eState.eConfirmAddDeckLimit;
	}
	
	/// <summary>
	/// Shows the deck limit message. eCommonError returns to eMain once the error window closes.
	/// </summary>
	private void openErrorAddDeckDialog()
	{
		ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.Shop_Error_Deck_Limit));
		ErrorWindow.Instance.Open();
		
		m_TouchBlocker.SetActive(true);
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		m_State = eState.eCommonError;
	}

	/// <summary>
	/// Polled in eConfirmAddDeckLimit. Close cancels. Yes checks gems against the deck cost and
	/// then starts the request with the loading indicator.
	/// </summary>
	private void confirmAddDeck()
	{
		UseGemConfirmWindow.eAnswerState deck_limit_answer = UseGemConfirmWindow.Instance.GetAnswerState();
		if(deck_limit_answer == UseGemConfirmWindow.eAnswerState.eClose) {
			m_TouchBlocker.SetActive(false);
			UseGemConfirmWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
			m_State = eState.eMain;
		} else if(deck_limit_answer == UseGemConfirmWindow.eAnswerState.eYes) {
			UseGemConfirmWindow.Instance.Close();
			m_TouchBlocker.SetActive(true);
			
			if(UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetAddDeckCost()) {
				ErrorWindow.Instance.SetText("宝玉が足りません。");
				ErrorWindow.Instance.Open();
				
				m_State = eState.eCommonError;
			} else {
				kickAddDeck();
				LoadingIndicater.Instance.Activate(true);
				m_State = eState.eWaitAddDeckLimit;
			}
		}
	}
	
	/// <summary>
	/// Uses GameServer.eRetry.None, so failures come straight back to callbackAddDeck, and
	/// checkDeckError offers its own retry.
	/// </summary>
	private void kickAddDeck() {
		GameServer.Player.Increase_Deck_Capacity( callbackAddDeck, GameServer.eRetry.None, null );
	}

	/// <summary>
	/// On failure, checkDeckError has already opened a dialog and set the state, and only the deck
	/// extra info is applied here. On success, it updates the player record, deck capacity and
	/// gems, saves local data, and shows the new deck count.
	/// </summary>
	private void callbackAddDeck( RDHBase rd )
	{
		RDHPlayerIncrease_Deck_Capacity playerGet = (RDHPlayerIncrease_Deck_Capacity) rd;
		LoadingIndicater.Instance.Deactivate();
		// The cast above happens before this check, so playerGet is the same response object in
		// both paths.
		if( checkDeckError( rd ) ) {
			GlobalData.GetInstance().UpdateDeckExtra( playerGet.deckExtra );
			return;
		}
		
		RDHTypes.Player updatePlayer = GlobalData.GetInstance().playerGet;
		updatePlayer.extraDeckCapacity = playerGet.extraDeckCapacity;
		GlobalData.GetInstance().playerGet	= updatePlayer;
		UserDataManager.Instance.GetPlayerDataManager().UpdateDeckCapacity( updatePlayer.extraDeckCapacity );
		UserDataManager.Instance.GetPlayerDataManager().ryo = playerGet.limitedRyo + playerGet.unlimitedRyo;
		
		m_TouchBlocker.SetActive(false);
		CommonBlackBoardController.Instance.Hide();
		LoadingIndicater.Instance.Deactivate();
		// Local save runs only on success, after the player data has been updated.
		LocalSaveDataManager.Instance.Save( 0 );
		
		ErrorWindow.Instance.SetText( GameMessage.Get(GameMessage.eID.AddDeckSuccess, GameMessage.eKeyword.NUM1, GlobalData.GetInstance().GetDeckNum().ToString()) );
		ErrorWindow.Instance.Open();
		
		// The success message uses the error window, so eCommonError returns to eMain once the
		// window closes.
		m_State		= eState.eCommonError;
		
		m_AnswerState	= eAnswerState.eUpdateParam;
	}

	/// <summary>
	/// Returns true when the request failed, after opening m_Dialog. A network error opens a Yes/No
	/// retry dialog and enters eDeckErrorRetry. A non-SUCCESS result opens a Yes-only dialog with
	/// the result's message and enters eDeckError.
	/// </summary>
	private bool checkDeckError( RDHBase rd )
	{
		if( rd.IsErrorHappened() ) {
			LoadingIndicater.Instance.Deactivate();
			
			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType     = ConfirmWindowLight.DialogType.eYesNo;
			arg.m_strText   = GameMessage.Get(GameMessage.eID.SearchText_Network_Error_Retry_Text);
			arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.SearchText_Network_Error_Retry_SubTitle);
			arg.m_size      = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup(arg);
			m_Dialog.Open();
			
			m_State = eState.eDeckErrorRetry;
			return true;
		}
		
		GameServer.eResult result = rd.GetResult();
		if( result != GameServer.eResult.SUCCESS ) {
			LoadingIndicater.Instance.Deactivate();
			
			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType     = ConfirmWindowLight.DialogType.eYes;
			arg.m_strText   = result.ToMessageString();
			arg.m_size      = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup(arg);
			m_Dialog.Open();
			
			m_State = eState.eDeckError;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Advances m_Dialog each frame. Yes resends the request and waits again. No hides the backdrop
	/// and blocker and returns to eMain. Any other answer leaves the state as it is.
	/// </summary>
	private void deckErrorRetry()
	{
		m_Dialog.UpdateMain();
		if( m_Dialog.IsEnd() ) {
			switch( m_Dialog.GetAnswer() ) {
			case ConfirmWindow.eAnswer.eYes:
				kickAddDeck();
				LoadingIndicater.Instance.Activate(true);
				m_State = eState.eWaitAddDeckLimit;
				break;
			case ConfirmWindow.eAnswer.eNo:
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive(false);
				m_State = eState.eMain;
				break;
			}
		}
	}
}
