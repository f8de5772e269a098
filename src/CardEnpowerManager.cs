/*
 * Runs the card enhancement screen as a state machine. The caller invokes Setup once and then
 * UpdateMain repeatedly. The list, base and material icon handlers take input mainly in the two
 * selection states. A chosen base opens the material window. Materials are dropped or tapped into
 * a fixed slot array, which UpdateMaterialDisp turns into projected EXP and rice cost. The decide
 * button checks rice and rarity before KickCommanderPowerUp sends the request. Its callback writes
 * the server result into player data and walks the state through texture load, animation and
 * level-up direction back to material selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameServer;

/// <summary>
/// カード強化
/// </summary>
public class CardEnpowerManager : MonoBehaviour
{
	//****************************************************************
	// メンバ変数
	//****************************************************************

	//Atlasユニットアイコン枠
	private UIAtlas[] m_AtlasUnitIcon = null;

	public GameObject				m_EditObject = null;					//編集するカードリスト
	public GameObject				m_FooterObject = null;					//アイコンリスト

	/// <summary>
	/// The confirm, request, tween and error flows enable this, and their exit paths in UpdateMain
	/// disable it again.
	/// </summary>
	public Collider					m_TouchBlocker = null;
	public CastleEstateDispController m_RiceDisp = null;						// 米の表示

	/// <summary>
	/// Null until a base is chosen. After a successful enhancement it is replaced by the card
	/// rebuilt from the server response.
	/// </summary>
	private CardData				m_BaseCardData = null;					//データ（ベース側）
	public CardEnpowerBaseDispController	m_BaseDispController = null;	//表示用（ベース側）


	/// <summary>
	/// One slot per material icon, and a null slot is empty. RemoveMaterialData keeps the filled
	/// slots packed toward index 0. The array is passed to m_IconList after every change.
	/// </summary>
	private CardData[]				m_MaterialCardDataArray = null;			//データ（素材側）
	public UnitEditIconListButtonController[]
									m_MaterialIconArray = null;				//表示用（素材側）

	public GameObject				m_MaterialObject = null;				//強化素材のベース

	/// <summary>
	/// Set true when a material-window tween starts and cleared by OnEndMaterialTween. eWaitTween
	/// holds while it is true.
	/// </summary>
	private bool 					m_bMaterialTweening = false;			//素材ウィンドウのトゥイン中フラグ

	//自動選択UI
	public CardEnpowerAutoStateSelectWindow		m_AutoSelect;
	public UISprite[]				m_SpriteAutoStateArray = null;
	/// <summary>
	/// One auto-select flag per sprite. OnClickAutoButton reads index 0 as the level filter and
	/// indexes 2 and 3 as rarity allowances.
	/// </summary>
	private bool[] 					m_bAutoStateArray = null;

	public UILabel					m_LabelCost = null;						//必要米ラベル
	public UILabel					m_LabelEXP = null;						//獲得EXPラベル
	public UILabel					m_LabelExplain = null;					//説明文

	public UnitEditListController 	m_IconList = null;						//回転リスト
	public UnitEditSortSelectController 
									m_SortSelect = null;					//ソート選択ウィンドウ
	public UnitEditDetailWindowController
									m_DetailWindow = null;					//詳細情報ウィンドウ

	public UILabel					m_LabelSortType = null;
	public ListArrowController		m_ArrowController = null;
	public UIButton					m_ButtonDecide = null;
	public UISprite					m_SpriteDecideButtonText = null;
	public UIButton					m_ButtonReset = null;
	public UIButton					m_ButtonAuto = null;
	public UIButton					m_ButtonConfig = null;
	public UIButton					m_ButtonListNum = null;					//所持数ボタン

	public CardEnpowerAnimManager	m_Anim = null;
	public GameObject				m_AnimCamera = null;
	/// <summary>
	/// Handle of the large character atlas requested on success. It is synced in eWaitLoadTexture
	/// and destroyed once the animation stops.
	/// </summary>
	private UInt32					m_LargeCharaHandle = 0;

	//スキップボタン
	public GameObject				m_SkipObject = null;

	//画面上部押下不能文吹き出し
	public CastleBottomTextController m_Terop = null;

	//ドラッグ中のアイコン
	public GameObject				m_DragIconPrefab = null;

	//ドラッグ中のアイコン実体
	private GameObject				m_DragIcon = null;

	//ドラッグ関連[private]
	private GameObject				m_PressedObject = null;
	/// <summary>
	/// Card carried by the current press. The three press handlers set it, and release or long
	/// touch clears it.
	/// </summary>
	private CardData				m_DraggingUnitData = null;
	/// <summary>
	/// UI-local start point of a gesture. Drag icons are placed at this point plus the scaled touch
	/// delta.
	/// </summary>
	private Vector3					m_DragStartedPos = new Vector3();
	/// <summary>
	/// True once movement passes the drag threshold, so the release handlers treat the gesture as a
	/// drop.
	/// </summary>
	private bool					m_bDragStarted = false;
	/// <summary>
	/// True from a press until a drag event or long touch, so the release handlers treat the
	/// gesture as a tap.
	/// </summary>
	private bool					m_bClickEnabled = false;

	//スクリーン座標系を解決するために必要
	private Vector3 				m_ScreenCenter = new Vector3();

	/// <summary>
	/// The list, base and material handlers act only in eSelectBase and eSelectMaterial (some only
	/// in the latter). Every other state therefore ignores those gestures.
	/// </summary>
	private eState					m_State = eState.eSelectBase;
	/// <summary>
	/// State to resume after the detail view, the capacity flow or the shop flow.
	/// </summary>
	private eState					m_OldState = eState.eSelectBase;
	/// <summary>
	/// Target state that eWaitTween applies when the tween ends. OpenMaterialWindow applies it
	/// directly when no tween runs.
	/// </summary>
	private eState					m_NextState = eState.eSelectBase;

	/// <summary>
	/// Card shown in the detail window. The favorite toggle in UpdateMain edits it.
	/// </summary>
	private CardData				m_SelectedCardData = null;				//選ばれているユニットのデータ
	
	/// <summary>
	/// Flattened deck cards. They are excluded from auto-selection and passed to the list only
	/// while a base is chosen.
	/// </summary>
	private CardData[]				m_SortieCardDataArray = null;			//出撃に編成してあるカードの配列
	/// <summary>
	/// One entry per castle. OnClickAutoButton null-checks its entries.
	/// </summary>
	private CardData[]				m_LordCardDataArray = null;				//君主の家宝に編成してあるカードの配列

	/// <summary>
	/// States walked by UpdateMain. eWaitLimitInclease has no case there and eWaitCommanderPowerUp
	/// does nothing, so only the server callbacks leave them.
	/// </summary>
	public enum eState
	{
		eSetup,
		eSelectBase,
		eSelectMaterial,
		eCommanderDetail,
		eConfirmLimitInclease,
		eWaitLimitInclease,
		eCardLimitOver,
		eShortRyo,
		eConfirmAdult,
		eWaitLoadAnimForRyoShop,
		eWaitShopGetList,
		eRyoShop,
		eWaitLoadAnimCloseForRyoShopReturn,
		eWaitLoadAnimOpenForRyoShopReturn,
		eWaitCommanderPowerUp,
		eWaitLoadTexture,
		eWaitAnimation,
		eWaitLvUPDirection,
		eWaitTween,
		eWaitLoadAnim,
		eErrorCommanderPowerUp,
		eErrorNotExistCardofCommanderPowerUp,
		eErrorShortKome,
		eRareWarning
	}

	/// <summary>
	/// Sprite names for checked and unchecked auto-select boxes, chosen per flag by
	/// UpdateAutoStateDisp.
	/// </summary>
	private readonly string AUTOSTATE_ENABLED_TEXTURENAME = "UI_main_check_setting_01";
	private readonly string AUTOSTATE_DISABLED_TEXTURENAME = "UI_main_check_setting_00";

	/// <summary>
	/// Decide-button caption sprites. The limit-break one is shown whenever
	/// CardUtil.JudgeLimitBreakEnable holds for the base.
	/// </summary>
	private readonly string TEXTURE_NAME_NORMAL = "UI_main_text_136";
	private readonly string TEXTURE_NAME_LIMIT_BREAK = "UI_main_text_163";

	/// <summary>
	/// Cards in decks that are out searching. They are passed to the list in Setup and again after
	/// each enhancement.
	/// </summary>
	private CardData[]				m_SearchCardDataArray = null;			//探索に編成してあるカードの配列

	/// <summary>
	/// Last enhancement response. It is kept so eWaitAnimation can rebuild the card once the
	/// animation ends.
	/// </summary>
	private RDHCommanderPowerup		m_RDHCommanderPowerUp = null;			//強化用のRDH

	//ソート用
	private UnitEditListController.eSortState
									m_SortState = UnitEditListController.eSortState.eCost;

	/// <summary>
	/// Value polled by the owner through GetMoveState. Setup and Delete reset it to -1, and the
	/// close button, return button and forced exit set it.
	/// </summary>
	private int						m_MoveState = -1;
	/// <summary>
	/// Held until the fade-in finishes, then copied into m_MoveState by eWaitLoadAnim.
	/// </summary>
	private int						m_NextMoveState = -1;

	/// <summary>
	/// Rice cost computed by UpdateMaterialDisp. OnClickDecideButton compares it with the player's
	/// rice.
	/// </summary>
	private int						m_Cost = 0;								//強化素材投入による消費コスト

	/// <summary>
	/// 状態を取得
	/// </summary>
	public eState state { get { return m_State; } }

	//****************************************************************
	// 関数
	//****************************************************************

	//****************************************************************
	/// <summary>
	/// 初期化
	/// </summary>
	//****************************************************************
	public void Setup()
	{
		// Must run before UpdateMain, because it builds the material slot and auto-flag arrays
		// that later methods index directly.
		m_Cost = 0;
		m_ScreenCenter = new Vector3( (float)Screen.width, (float)Screen.height, 0 );

		// Half the screen size in UI units, used to shift touch positions so the origin is the
		// screen center. Example: 1280x720 with an adjustment of 1 gives (640, 360), so a touch at
		// (640, 360) becomes (0, 0).
		m_ScreenCenter *= UIRoot.GetPixelSizeAdjustment( gameObject ) / 2f;

		//----------------------------------------------------------------
		//----------------------------------------------------------------
		//メインカード
		m_BaseDispController.Setup();

		//----------------------------------------------------------------
		//カードリスト
		m_IconList.SetUp( m_SortState );

		// Scroll arrows appear only when more than 20 cards are listed. The same check runs again
		// after each enhancement.
		if( m_IconList.GetCardDataArray().Length > 20 )
		{
			m_ArrowController.Disp();
		}
		else
		{
			m_ArrowController.Hide();
		}

		//----------------------------------------------------------------
		//所持米
		m_RiceDisp.Setup();

		//----------------------------------------------------------------
		//素材ウィンドウ
		m_MaterialCardDataArray = new CardData[ m_MaterialIconArray.Length ];
		for( int i = 0; i < m_MaterialCardDataArray.Length; i++ )
		{
			m_MaterialCardDataArray[ i ] = null;
		}
		// The list receives the empty slot array here and again after every slot change.
		m_IconList.SetEnpowerMaterialCardArray( m_MaterialCardDataArray );

		//素材ウィンドウのアイコンリスト
		foreach( UnitEditIconListButtonController iconListButton in m_MaterialIconArray )
		{
			iconListButton.Setup();
			iconListButton.SetDisp( false );
		}


		//自動選択フラグ
		m_bAutoStateArray = new bool[ m_SpriteAutoStateArray.Length ];
		for( int i = 0; i < m_bAutoStateArray.Length; i++ )
		{
			//[0]のみONを初期値とする
			m_bAutoStateArray[ i ] = ( i == 0 );
		}
		// Sprites must match the initial flags. The auto-select window later replaces the whole
		// flag array on Decide.
		UpdateAutoStateDisp();

		m_IconList.SetFavoriteDisable( false );

		//素材ウィンドウに表示するステータス
		m_BaseCardData = null;
		// With no base, UpdateMaterialDisp hides every slot and zeroes the cost and EXP labels.
		m_IconList.SetEnpowerBaseCard( m_BaseCardData );
		UpdateMaterialDisp();

		//出撃に編成してあるカードの配列を生成
		CreateSortieCardArray();
		// Deck and lord arrays are built now but reach the list only once a base is chosen, in
		// OnReleaseListButton and eWaitLvUPDirection. Searching cards reach it at once.
		m_IconList.SetSortieCardArray( null );
		//君主の家宝に編成してあるカードの配列を生成
		CreateLordCardArray();
		m_IconList.SetLordCardArray( null );

		//探索に編成してあるカードの配列を生成
		CreateSearchCardArray();
		m_IconList.SetSearchCardArray( m_SearchCardDataArray );


		m_IconList.UpdateSelectedDisp();

		m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_NORMAL;


		//----------------------------------------------------------------
		//ボタン
		m_ButtonDecide.isEnabled = false;
		m_ButtonAuto.isEnabled = false;
		m_ButtonConfig.isEnabled = false;
		m_ButtonReset.isEnabled = false;


		//----------------------------------------------------------------
		m_State = eState.eSetup;
		m_MoveState = -1;

		m_AnimCamera.SetActive( false );

		m_LabelExplain.text = "強化したい武将を選んでください";
		m_LabelExplain.gameObject.SetActive( true );

		m_SkipObject.SetActive( false );

		m_Terop.UpdateText(clsCastleManage.eState.CardEnpower);
	}

	//****************************************************************
	/// <summary>
	/// 出撃カードの配列を生成
	/// </summary>
	//****************************************************************
	private void CreateSortieCardArray()
	{
		// Flattens every deck into one list, skipping null slots and cards already added, so a
		// card used in two decks appears once.
		CardData[][] unitDataArray = UserDataManager. Instance.GetPlayerDataManager().unitDataArray;

		List<CardData>	cardDataList = new List<CardData>();
		for( int i = 0; i < unitDataArray.Length; i++ )
		{
			if( unitDataArray[ i ] != null )
			{
				for( int j = 0; j < unitDataArray[ i ].Length; j++ )
				{
					if( unitDataArray[ i ][ j ] != null && !cardDataList.Contains( unitDataArray[ i ][ j ] ) )
					{
						cardDataList.Add( unitDataArray[ i ][ j ] );
					}
				}
			}
		}

		m_SortieCardDataArray = cardDataList.ToArray();
	}

	//****************************************************************
	/// <summary>
	/// 君主の家宝に編成してあるカードの配列を生成
	/// </summary>
	//****************************************************************
	private void CreateLordCardArray()
	{
		List<CardData>	cardDataList = new List<CardData>();

		// Adds one entry per castle by looking up the card for the castle's manage ID. The lookup
		// result is added as returned.
		for( int i = 0; i < UserDataManager.Instance. GetCastleDataManagerCount(); ++i )
		{
			CastleDataManager	castleDataManager = UserDataManager. Instance. GetCastleDataManager( i );
			
			CardData	cardData = UserDataManager. Instance.GetCardManager().GetCardDataByManageId( castleDataManager.loadManageID );

			cardDataList.Add( cardData );
		}

		m_LordCardDataArray = cardDataList.ToArray();
	}

	//****************************************************************
	/// <summary>
	/// 探索配置カードの配列を生成
	/// </summary>
	//****************************************************************
	private void CreateSearchCardArray()
	{
		int						deckNum = GlobalData.GetInstance().GetDeckNum();
		int						deckCardNum = GlobalData.GetInstance().GetDeckCardNum();
		CardData[][] 			unitDataArray = UserDataManager. Instance.GetPlayerDataManager().unitDataArray;
		List<CardData>			cardDataList = new List<CardData>();

		// Only decks whose search is running contribute, and each adds its first deckCardNum
		// slots.
		for( int i = 0; i < deckNum; ++i )
		{
			if( UserDataManager.Instance.GetSearchManager().IsSearching( i ) == true )
			{
				for( int j = 0; j < deckCardNum; ++j )
				{
					cardDataList.Add( unitDataArray[ i ][ j ] );
				}
			}
		}

		m_SearchCardDataArray = cardDataList.ToArray();
	}


	//****************************************************************
	/// <summary>
	/// 状態に応じたメイン処理
	/// </summary>
	//****************************************************************
	public void UpdateMain()
	{
		// Each call handles only the current state. It polls a window answer, an asset load, a
		// fade or a flag, and moves on when that resolves, so the caller must keep calling it.
		switch( m_State )
		{
			case eState.eSetup:
				//フェードインが終了していたら、ここでフェードアウトする
				if( LoadAnimManager.Instance.IsEndFadeIn() )
				{
					LoadAnimManager.Instance.FadeOut();
				}
				m_State = eState.eSelectBase;
				break;

			//********************************************
			//強化選択中
			case eState.eSelectBase:
			// Both selection states poll the same three popups, and more than one can be handled
			// in a single call.
			case eState.eSelectMaterial:

				//------------------------------------------------
				//自動選択ウィンドウ
				if( m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					CardEnpowerAutoStateSelectWindow.eAnswer answer = m_AutoSelect.GetAnswer();
					if( answer == CardEnpowerAutoStateSelectWindow.eAnswer.eClose )
					{
						CommonBlackBoardController.Instance.Hide();
						m_AutoSelect.Close();
					}
					else if( answer == CardEnpowerAutoStateSelectWindow.eAnswer.eDecide )
					{
						// Decide copies the window's flags into m_bAutoStateArray, which
						// OnClickAutoButton reads on its next press.
						m_bAutoStateArray = m_AutoSelect.GetFlgArray();
						UpdateAutoStateDisp();

						CommonBlackBoardController.Instance.Hide();
						m_AutoSelect.Close();
					}
				}

				//------------------------------------------------
				//ソート選択ウィンドウ
				if( m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					UnitEditSortSelectController.eAnswer answer = m_SortSelect.GetAnswor();
					if( answer == UnitEditSortSelectController.eAnswer.eClose )
					{
						CommonBlackBoardController.Instance.Hide();
						m_SortSelect.Close();
					}
					else if( answer == UnitEditSortSelectController.eAnswer.eDecide )
					{
						// The chosen sort is applied to the list. Its name is taken from SORTTYPE,
						// indexed by the enum's integer value.
						m_SortState = m_SortSelect.GetSelectedSortState();
						m_IconList.Sort(m_SortState);

						m_LabelSortType.text = UnitEditListController.SORTTYPE[ (int)m_SortState ];

						//ウィンドウを隠す
						m_SortSelect.Close();

						CommonBlackBoardController.Instance.Hide();

						m_IconList.UpdateSelectedDisp();
					}
				}

				//------------------------------------------------
				//ステータスウィンドウ
				if( m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					UnitEditDetailWindowController.eAnswer answer = m_DetailWindow.GetAnswer();
					if( answer == UnitEditDetailWindowController.eAnswer.eFavorite )
					{
						//お気に入り情報を反転
						m_SelectedCardData.isFavorite = ( m_SelectedCardData.isFavorite ) ? false : true;	//データ
						m_DetailWindow.UpdateData( m_SelectedCardData );					//表示を一旦消す（即時開閉を繰り返したときに、お気に入り情報が反映されなくなるため対処）

						if( m_SelectedCardData.isFavorite == true )
						{
							RemoveMaterialData( m_SelectedCardData );
							UpdateMaterialDisp();
						}

						//アイコンも更新
						m_IconList.UpdateCard();
					}
					else if( answer == UnitEditDetailWindowController.eAnswer.eDetail )
					{
						// m_OldState records which selection state eCommanderDetail restores on
						// Back.
						m_OldState = m_State;
						m_EditObject.SetActive( false );

						// The black board is hidden at once here and shown at once when
						// eCommanderDetail returns, in step with the edit view being switched off
						// and on.
						CommonBlackBoardController.Instance.HideImidiate();

						CommanderDetailController.Instance.UpdateData( m_SelectedCardData );
						CommanderDetailController.Instance.Disp();

						m_State = eState.eCommanderDetail;
					}
					else if( answer == UnitEditDetailWindowController.eAnswer.eBack )
					{
						CommonBlackBoardController.Instance.Hide();
						m_DetailWindow.Close();
					}
				}
				
				break;
			
			//********************************************
			case eState.eCommanderDetail:
				// Back restores the saved selection state and re-shows the edit view. Any other
				// answer keeps waiting.
				CommanderDetailController.eAnswer answer_detail = CommanderDetailController.Instance.GetAnswer();
				if( answer_detail == CommanderDetailController.eAnswer.eBack )
				{
					m_State = m_OldState;
					CommonBlackBoardController.Instance.DispImidiate();
					CommanderDetailController.Instance.Hide();
					m_EditObject.SetActive( true );
				}
				break;

			//********************************************
			case eState.eWaitCommanderPowerUp:
				// Nothing to poll here, because CallbackCommanderPowerUP moves the state on.
				break;

			//********************************************
			case eState.eWaitLoadTexture:
				// Sync reports whether the large character atlas has finished loading. Until it
				// does, the loading indicator stays up.
				if( DynamicAssetMaker.Instance.Sync( m_LargeCharaHandle ) )
				{
					LoadingIndicater.Instance.Deactivate();

					m_EditObject.SetActive( false );
					m_FooterObject.SetActive( false );
					m_AnimCamera.SetActive( true );

					//立ち絵の切り出し
					UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray( m_LargeCharaHandle );

					// The handle's first atlas is used as the large character image.
					m_Anim.SetLargeChara( atlasArray[ 0 ] );

					m_Anim.Play();
					m_State = eState.eWaitAnimation;

					// BGM is muted for the enhancement animation and restored to full volume in
					// eWaitAnimation when it ends.
					SoundManager.Instance.SetVolumBgm( 0f, 1f );
				}
				break;

			//********************************************
			case eState.eWaitAnimation:
				if( m_Anim.IsPlaying() == false )
				{
					// The atlas is released as soon as the animation stops, so m_LargeCharaHandle
					// is stale afterwards.
					DynamicAssetMaker.Instance.DestroyAsset( m_LargeCharaHandle );

					//キックした時点のデータを保持（RDHはリトライで上書きされるため）
					CardData data = new CardData( m_RDHCommanderPowerUp.card );

					m_EditObject.SetActive( true );
					m_FooterObject.SetActive( true );
					m_AnimCamera.SetActive( false );

					//カードリストを再生成（所持数の変更を反映）
					m_IconList.CreateCardList();
					m_IconList.SetupRoop();

					//カードソート
					m_IconList.Sort(m_SortState);

					//--------------------------------------------------------
					//リストへの配置カードを解除（カードの装備状態の解除が反映されないため、フラグを使って更新タイミングを制御）
					m_IconList.SetSortieCardArray( null );
					m_IconList.SetLordCardArray( null );

					m_IconList.SetEnpowerMaterialCardArray( null );

					//--------------------------------------------------------
					m_IconList.UpdateCard();

					//更新
					m_BaseDispController.SetNextData( data );
					// The enhanced card goes to the base display before StartDirection and becomes
					// the base for any further enhancement.
					m_BaseCardData = data;


					m_BaseDispController.StartDirection();
					m_State = eState.eWaitLvUPDirection;

					// The skip button is shown only while the direction plays, and
					// OnClickSkipButton ends the direction early.
					m_SkipObject.SetActive( true );

					SoundManager.Instance.SetVolumBgm( 1f, 1f );
				}
				break;

			//********************************************
			case eState.eWaitLvUPDirection:
				// When the direction ends, the material window reopens for the same base.
				if( m_BaseDispController.IsPlayDirection() == false )
				{
					m_SkipObject.SetActive( false );
					m_TouchBlocker.enabled = false;
					
					// OpenMaterialWindow may set m_State itself, but the lines below set
					// eWaitTween with eSelectMaterial next in any case. For a max-level base no
					// tween starts, so eWaitTween exits once m_bMaterialTweening is false.
					OpenMaterialWindow();
					
					m_IconList.SetEnpowerBaseCard( m_BaseCardData );

					// The caption is recomputed for the refreshed base card.
					if( CardUtil.JudgeLimitBreakEnable( m_BaseCardData ) )
					{
						m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_LIMIT_BREAK;
					}
					else
					{
						m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_NORMAL;
					}

					if( m_IconList.GetCardDataArray().Length > 20 )
					{
						m_ArrowController.Disp();
					}
					else
					{
						m_ArrowController.Hide();
					}

					m_IconList.SetSortieCardArray( m_SortieCardDataArray );
					m_IconList.SetLordCardArray( m_LordCardDataArray );

					m_IconList.SetSearchCardArray( m_SearchCardDataArray );

					m_IconList.UpdateSelectedDisp();

					m_NextState = eState.eSelectMaterial;
					m_State = eState.eWaitTween;
				}
				break;

			//********************************************
			//武将の所持数を増やして良いか確認
			case eState.eConfirmLimitInclease:
				// Close returns to m_OldState. Yes checks the gem balance before sending the
				// capacity request.
				UseGemConfirmWindow.eAnswerState answerState = UseGemConfirmWindow.Instance.GetAnswerState();
				if( answerState == UseGemConfirmWindow.eAnswerState.eClose )
				{
					CommonBlackBoardController.Instance.Hide();
					UseGemConfirmWindow.Instance.Close();
					m_State = m_OldState;
				}
				else if( answerState == UseGemConfirmWindow.eAnswerState.eYes )
				{ 
					m_TouchBlocker.enabled = true;
					UseGemConfirmWindow.Instance.Close();
					
					//必要リョウの確認
					//先にリョウが足りるかを見る
					if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCommanderExtraCost() )
					{
						//後でリョウショップを見てくる
						ConfirmWindow.Instance.SetText( "宝玉が足りません。\nお店で購入しますか？" );
						ConfirmWindow.Instance.SetSubTitle( "宝玉不足" );
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
						m_State = eState.eShortRyo;
					}
					else
					{
						LoadingIndicater.Instance.Activate( true );
						// サーバーに武将の最大所持数を増やすRPCを投げないといけない
						Player.Increase_Commander_Capacity( ( RDHBase rd ) => {
							LoadingIndicater.Instance.Deactivate();

							if( rd.IsErrorHappened() == true )
							{
								m_TouchBlocker.enabled = false;
								CommonBlackBoardController.Instance.Hide();
								m_State = m_OldState;
							}
							else 
							{
								RDHPlayerIncrease_Commander_Capacity tRDH = (RDHPlayerIncrease_Commander_Capacity)rd;
								eResult tResult = (eResult) tRDH.resultCode;
																
								// Extra-count data from the response is stored before the result
								// is checked, so it is updated even on a failure result.
								GlobalData.GetInstance().UpdateCommanderExtra( tRDH.commanderExtra ); 
								
								// サーバー処理成功
								if( tResult == eResult.SUCCESS )
								{
									//保持している武将の最大所持数を增やす
									RDHTypes.Player tPlayer = GlobalData.GetInstance().playerGet;
									tPlayer.extraCommanderCapacity = tRDH.extraCommanderCapacity;
									GlobalData.GetInstance().playerGet = tPlayer;

									//保持しているリョウを更新
									UserDataManager.Instance.GetPlayerDataManager().ryo = tRDH.limitedRyo + tRDH.unlimitedRyo;

									//カードリストを再生成（所持数の変更を反映）
									m_IconList.CreateCardList();
									m_IconList.SetupRoop();

									//カードソート
									m_IconList.Sort(m_SortState);
									m_IconList.UpdateCard();

									m_TouchBlocker.enabled = false;
									CommonBlackBoardController.Instance.Hide();

									m_State = m_OldState;
								}
								else
								{
									m_TouchBlocker.enabled = false;
									CommonBlackBoardController.Instance.Hide();
									m_State = m_OldState;
								}
							}
						}, eRetry.DialogCancel, null );

						// Set after the request is issued. UpdateMain has no case for this state,
						// so the screen waits for the callback.
						m_State = eState.eWaitLimitInclease;
					}
				} 
				break;

			//********************************************
			//リョウの確認
			case eState.eShortRyo:
				// Yes goes straight to the shop when the adult flag is stored, otherwise through
				// the guardian confirm window. No only closes the window.
				ConfirmWindow.eAnswer answer_shortRyo = ConfirmWindow.Instance.GetAnswer();
				if( answer_shortRyo == ConfirmWindow.eAnswer.eYes )
				{
				    //年齢の確認
				    if(SystemDataManager.Instance.adult == true)
				    {
				        //リョウショップへ
				        ConfirmWindow.Instance.Close();
				        CommonBlackBoardController.Instance.Hide();
				        LoadAnimManager.Instance.FadeIn();

				        m_State = eState.eWaitLoadAnimForRyoShop;
				    }
				    else
				    {
				        //保護者確認ウィンドウへ
				        ConfirmWindow.Instance.Close();
				        ChargeConfirmWindow.Instance.Open();
				        m_State = eState.eConfirmAdult;
				    }
				}
				else if( answer_shortRyo == ConfirmWindow.eAnswer.eNo )
				{
					CommonBlackBoardController.Instance.Hide();
					ConfirmWindow.Instance.Close();
				}

				// Once the confirm window reports closed, the flow returns to m_OldState and
				// touches are unblocked.
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					m_State = m_OldState;
					m_TouchBlocker.enabled = false;
				}

				break;

			//********************************************
			//年齢確認
			case eState.eConfirmAdult:
			    ChargeConfirmWindow.eAnswerState answer_confirmAdult = ChargeConfirmWindow.Instance.GetAnswerState();
			    if( answer_confirmAdult == ChargeConfirmWindow.eAnswerState.eYes)
			    {
			        // The adult flag is saved only when the checkbox is ticked. Either way, this
			        // visit continues to the shop.
			        if(ChargeConfirmWindow.Instance.IsCheckedAdult() == true)
			        {
			            SystemDataManager.Instance.adult = true;
			            LocalSaveDataManager.Instance.Save(0);
			        }
			        //リョウショップへ
			        ChargeConfirmWindow.Instance.Close();
			        CommonBlackBoardController.Instance.Hide();
			        LoadAnimManager.Instance.FadeIn();
					m_State = eState.eWaitLoadAnimForRyoShop;
			    }
			    else if(answer_confirmAdult == ChargeConfirmWindow.eAnswerState.eClose ||
			       answer_confirmAdult == ChargeConfirmWindow.eAnswerState.eNo)
			    {
			        ChargeConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
			    }

			    // A closed charge window returns to m_OldState, whichever answer closed it.
			    if(ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			    {
			        //何もせずに元に戻る
					m_TouchBlocker.enabled = false;
					m_State = m_OldState;
			    }
			    break;

			//********************************************
			case eState.eWaitLoadAnimForRyoShop:
				// After the fade-in covers the screen, the edit view is hidden and the shop list
				// is requested.
				if( LoadAnimManager.Instance.IsEndFadeIn() == true )
				{
					m_EditObject.SetActive( false );
					
					CommonChargeMenu.Instance.KickShopGetList();
					m_State = eState.eWaitShopGetList;
				}
				break;

			//********************************************
			case eState.eWaitShopGetList:
				// eReady opens the shop, and eError skips to the return fade. The fade-out starts
				// once the shop reports open.
				CommonChargeMenu.eAnswerState answerCharge = CommonChargeMenu.Instance.GetAnswerState();
				//取得無事完了かエラーか
				if( answerCharge == CommonChargeMenu.eAnswerState.eReady )
				{
				    CommonChargeMenu.Instance.Setup();
				    CommonChargeMenu.Instance.Open();
				}
				//エラーの場合は戻る
				else if( answerCharge == CommonChargeMenu.eAnswerState.eError)
				{
					m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
				}
				//ショップが開いたらフェードアウトして宝玉ショップへ
				if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					LoadAnimManager.Instance.FadeOut();
					m_State = eState.eRyoShop;
				}
				break;

			//********************************************
			case eState.eRyoShop:
				// Back starts the fade-in that covers closing the shop.
				CommonChargeMenu.eAnswerState answerRyoShop = CommonChargeMenu.Instance.GetAnswerState();
				//戻るが押されたらフェードインする
				if( answerRyoShop == CommonChargeMenu.eAnswerState.eBack )
				{
					LoadAnimManager.Instance.FadeIn();
					m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
				}
			break;

			//********************************************
			case eState.eWaitLoadAnimCloseForRyoShopReturn:
				// Close is requested while the shop is open. Once it reports closed, the fade-out
				// starts and the edit view returns.
				if( LoadAnimManager.Instance.IsEndFadeIn() == true )
				{
				    if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				    {
					    CommonChargeMenu.Instance.Close();
				    }

				    if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				    {
						LoadAnimManager.Instance.FadeOut();
						m_EditObject.SetActive( true );
						m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;
				    }
				}
				break;

			//********************************************
			case eState.eWaitLoadAnimOpenForRyoShopReturn:
				// After the shop, the capacity confirm window opens again, so the request can be
				// retried with the new gem balance.
				if( LoadAnimManager.Instance.IsEndFadeOut() == true )
				{
					m_TouchBlocker.enabled = false;

					//武将所持上限強化確認
					UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eCardLimitInclease );
					UseGemConfirmWindow.Instance.Open();
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

					m_State = eState.eConfirmLimitInclease;
				}
				break;

			//********************************************
			case eState.eCardLimitOver:
				// A button press closes the error. The state reverts only after the window reports
				// closed.
				if( ErrorWindow.Instance.IsPushButton() == true )
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					m_TouchBlocker.enabled = false;
					m_State = m_OldState;
				}
				break;
			
			//********************************************
			case eState.eWaitTween:
				// Holds until OnEndMaterialTween clears the flag, then applies m_NextState.
				if( !m_bMaterialTweening )
				{
					m_TouchBlocker.enabled = false;
					m_State = m_NextState;
				}
				break;

			//********************************************
			case eState.eErrorCommanderPowerUp:
				// Yes closes the window and shows the loading indicator, and the request is
				// re-sent once the window reports closed. No returns to material selection, and
				// the early return keeps the closed-window check from re-sending.
				ConfirmWindow.eAnswer answer_power = ConfirmWindow.Instance.GetAnswer();
				if( answer_power == ConfirmWindow.eAnswer.eYes )
				{
					ConfirmWindow.Instance.Close();

					LoadingIndicater.Instance.Activate( true );
				}
				else if( answer_power == ConfirmWindow.eAnswer.eNo )
				{
					CommonBlackBoardController.Instance.Hide();
					ConfirmWindow.Instance.Close();
					m_TouchBlocker.enabled = false;
					m_State = eState.eSelectMaterial;
					return;
				}

				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					KickCommanderPowerUp();
					m_State = eState.eWaitCommanderPowerUp;
				}
				break;
			
			//********************************************
			case eState.eErrorNotExistCardofCommanderPowerUp:
				if( ErrorWindow.Instance.IsPushButton() == true )
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				
				// Once the error closes, the fade-in starts and m_NextMoveState is set.
				// eWaitLoadAnim publishes that value after the fade.
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					LoadAnimManager.Instance.FadeIn();
					m_TouchBlocker.enabled = false;

					//タイトルへ戻る
					m_NextMoveState = 38;
					m_State = CardEnpowerManager.eState.eWaitLoadAnim;
				}
				break;

			//********************************************
			case eState.eWaitLoadAnim:
				// m_MoveState changes only after the fade-in has covered the screen.
				if( LoadAnimManager.Instance.IsEndFadeIn() )
				{
					m_MoveState = m_NextMoveState;
				}
				break;

			//********************************************
			case eState.eErrorShortKome:
				// A rice shortage returns to material selection with the slots left intact.
				if( ErrorWindow.Instance.IsPushButton() == true )
				{
					CommonBlackBoardController.Instance.Hide();
					ErrorWindow.Instance.Close();
				}
				
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					m_TouchBlocker.enabled = false;
					m_State = eState.eSelectMaterial;
				}
				break;
			
			//********************************************
			case eState.eRareWarning:
				// Yes sends the request. No closes the window, and the closed-window branch then
				// returns to eSelectMaterial.
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					ConfirmWindow.eAnswer answer_rareWarning = ConfirmWindow.Instance.GetAnswer();
					if( answer_rareWarning == ConfirmWindow.eAnswer.eYes )
					{
						ConfirmWindow.Instance.Close();
						LoadingIndicater.Instance.Activate( true );

						KickCommanderPowerUp();

						m_State = eState.eWaitCommanderPowerUp;
					}
					else if( answer_rareWarning == ConfirmWindow.eAnswer.eNo )
					{
						CommonBlackBoardController.Instance.Hide();
						ConfirmWindow.Instance.Close();
					}
				}
				else if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					m_TouchBlocker.enabled = false;
					m_State = eState.eSelectMaterial;
				}

				break;
		}
	}

	//****************************************************************
	/// <summary>
	/// 君主武将強化リクエスト
	/// </summary>
	//****************************************************************
	private void KickCommanderPowerUp()
	{
		//サーバーに投げるデータを作る
		GameServer.Commander.PowerupParam param = new GameServer.Commander.PowerupParam();

		// Requires a chosen base. The request carries the base's manage ID, the filled material
		// slots in slot order, and the current rice total cast to int.
		param.baseCommander = m_BaseCardData.managementID;

		List<int>	tMaterialManageIdList = new List<int>();
		foreach( CardData materialData in m_MaterialCardDataArray )
		{
			if( materialData != null )
			{
				tMaterialManageIdList.Add( materialData.managementID );
			}
		}

		param.manageIds = tMaterialManageIdList.ToArray();

		param.foodTotal = (int)UserDataManager.Instance.GetPlayerDataManager().kome;

		// eRetry.None leaves failures to CallbackCommanderPowerUP, which offers its own retry
		// dialog.
		GameServer.Commander.Powerup( CallbackCommanderPowerUP, param, eRetry.None );
	}

	//****************************************************************
	/// <summary>
	/// 君主強化結果
	/// </summary>
	/// <param name="rd">Rd.</param>
	//****************************************************************
	private void CallbackCommanderPowerUP( RDHBase rd )
	{
		// The cast response is kept in a field so eWaitAnimation can rebuild the card later.
		m_RDHCommanderPowerUp = (RDHCommanderPowerup)rd;

		if( m_RDHCommanderPowerUp.IsErrorHappened() == true )
		{
			LoadingIndicater.Instance.Deactivate();

			// A transport error reported as Timeout is handled like COMMANDER_MANAGEID_NOT_EXIST,
			// with a message to log in again. Other transport errors and other non-success results
			// offer a retry.
			if( BBwww.Instance.error == BBwww.eError.Timeout )
			{
				ErrorWindow.Instance.SetText( "サーバーのデータと\n不整合が発生しました。\n再ログインしてください" );
				ErrorWindow.Instance.Open();

				m_State = eState.eErrorNotExistCardofCommanderPowerUp;
			}
			else
			{
				string text = "通信エラーが発生しました。\nリトライしますか？";
				ConfirmWindow.Instance.SetText( text );
				ConfirmWindow.Instance.SetSubTitle( "エラー" );
				ConfirmWindow.Instance.Open();

				m_State = eState.eErrorCommanderPowerUp;
			}
		}
		else
		{
			eResult tResult = m_RDHCommanderPowerUp.GetResult();
			if( tResult != eResult.SUCCESS )
			{
				LoadingIndicater.Instance.Deactivate();

				if( tResult == eResult.COMMANDER_MANAGEID_NOT_EXIST )
				{
					ErrorWindow.Instance.SetText( "サーバーのデータと\n不整合が発生しました。\n再ログインしてください" );
					ErrorWindow.Instance.Open();

					m_State = eState.eErrorNotExistCardofCommanderPowerUp;
				}
				else
				{
					string text = "通信エラーが発生しました。\nリトライしますか？";
					ConfirmWindow.Instance.SetText( text );
					ConfirmWindow.Instance.SetSubTitle( "エラー" );
					ConfirmWindow.Instance.Open();

					m_State = eState.eErrorCommanderPowerUp;
				}
			}
			else
			{
				m_IconList.ResetScroll();

				CommonBlackBoardController.Instance.Hide();

				//リソースを反映
				UserDataManager.Instance.GetPlayerDataManager().kome = m_RDHCommanderPowerUp.foodTotal; 
				m_RiceDisp.UpdateDisp();

				//セーブデータ保存
				LocalSaveDataManager.Instance.Save( 0 );
				LocalSaveDataManager.Instance.SaveSystem();

				//強化後のカードデータ
				CardData data = new CardData( m_RDHCommanderPowerUp.card );

				//データを反映
				UserDataManager.Instance.GetCardManager().Replace( data );

				// Deck slots holding the base card are matched by manage ID and swapped for the
				// new instance, so the decks point to the enhanced data.
				CardData[][] unitDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
				for( int i = 0; i < unitDataArray.Length; i++ )
				{
					for( int j = 0; j < unitDataArray[ i ].Length; j++ )
					{
						if( unitDataArray[ i ][ j ] != null && unitDataArray[ i ][ j ].managementID == data.managementID )
						{
							unitDataArray[ i ][ j ] = data;
						}
					}
				}
				UserDataManager.Instance.GetPlayerDataManager().unitDataArray = unitDataArray;

				//素材のカードを破棄
				for( int i = 0; i < m_MaterialCardDataArray.Length; i++ )
				{
					// Each used material is removed from the card manager, and empty slots are
					// skipped.
					if( m_MaterialCardDataArray[ i ] == null )
					{
						continue;
					}

					//素材を破棄
					UserDataManager.Instance.GetCardManager().Remove( m_MaterialCardDataArray[ i ] );
				}

				//リミットブレイク回数を更新
				if( m_RDHCommanderPowerUp.limitbreak == 1 )
				{
					UserDataManager.Instance.GetPlayerDataManager().limitBreakCount++;
				}

				// The animation receives the materials and result flags before ResetMaterial
				// clears the slots.
				m_Anim.SetMaterialArray( m_MaterialCardDataArray );
				m_Anim.SetFeverFlg( ( m_RDHCommanderPowerUp.success == 1 ) ? true : false );
				m_Anim.SetLimitBreakFlg( ( m_RDHCommanderPowerUp.limitbreak == 1 ) ? true : false );

				// ResetMaterial's guard admits eWaitCommanderPowerUp, the state set around each
				// request, so the slots are cleared here.
				ResetMaterial();

				CloseMaterialWindow();
				m_LabelExplain.gameObject.SetActive( false );

				// Overrides the eWaitTween that CloseMaterialWindow just set. The tween flag still
				// clears later in OnEndMaterialTween.
				m_State = eState.eWaitLoadTexture;

				CardParam.Element elm = CardParam.Get( m_BaseCardData.cardID );
				ABVersionParam.Element elmAb = ABVersionParam.Get( elm.m_CardTextureID );
				// The large character atlas is requested at 512 by 512 through the asset-bundle
				// table entry for the card's texture ID. eWaitLoadTexture polls its handle.
				m_LargeCharaHandle = DynamicAssetMaker.Instance.CreateAtlas( elmAb.m_FolderName + elmAb.m_FileName
							, elmAb.m_Version
							, AtlasDynamicMaker.eLoadType.ABundle
							, clsCommonDefine.eRenderOrder.BackGround
							, 512f, 512f
							, 0
							, AtlasDynamicMaker.eShader.ZOff );
			}
		}
	}

	//****************************************************************
	/// <summary>
	/// 自動選択の状態表示を更新
	/// </summary>
	//****************************************************************
	private void UpdateAutoStateDisp()
	{
		// Assumes the flag array is at least as long as the sprite array.
		for( int i = 0; i < m_SpriteAutoStateArray.Length; i++ )
		{
			m_SpriteAutoStateArray[ i ].spriteName = ( m_bAutoStateArray[ i ] == true ) ? AUTOSTATE_ENABLED_TEXTURENAME : AUTOSTATE_DISABLED_TEXTURENAME;
		}
	}

	//****************************************************************
	/// <summary>
	/// 素材ウィンドウの表示を更新
	/// </summary>
	//****************************************************************
	private void UpdateMaterialDisp()
	{
		//対象のCardParam
		CardParam.Element cardParamElementTarget = null;
		// Each material's EXP depends on the base's job type. Without a base, every slot is
		// hidden.
		if( m_BaseCardData != null )
		{
			cardParamElementTarget = CardParam.Get( m_BaseCardData.cardID );
		}

		//ここのパラメータは素材数や経験値に依存するから毎回計算
		int num = 0;
		int insertedExp = 0;
		// Example: two filled slots worth 120 and 80 EXP for the base's job type give num 2 and
		// insertedExp 200.
		for( int i = 0; i < m_MaterialIconArray.Length; i++ )
		{
			if( m_MaterialCardDataArray[ i ] == null || cardParamElementTarget == null )
			{
				m_MaterialIconArray[ i ].SetDisp( false );
			}
			else
			{
				m_MaterialIconArray[ i ].SetDisp( true );
				m_MaterialIconArray[ i ].UpdateData( m_MaterialCardDataArray[ i ], UnitEditListController.eSortState.eLevel );

				//経験値を加算
				insertedExp += m_MaterialCardDataArray[ i ].GetEnpowerExp( cardParamElementTarget.m_JobType );
				num++;
			}
		}

		//各素材によってパラメータ入力
		if( num > 0 )
		{
			//強化後のステータスを表示
			CardData nextData = new CardData( m_BaseCardData.m_dataRaw );

			//経験値
			nextData.exp += insertedExp;
			// The preview is a copy of the base built from its raw data, with the EXP added, so
			// m_BaseCardData itself is unchanged. With no materials, the preview is cleared.
			m_BaseDispController.SetNextData( nextData );
		}
		else
		{
			m_BaseDispController.SetNextData( null );
		}

		//コストを加算
		if( m_BaseCardData == null )
		{
			m_LabelCost.text = "0";
			m_LabelCost.color = Color.white;

			m_LabelEXP.text = "0";

			m_Cost = 0;
		}
		else
		{
			// The cost depends only on the material count, through the base's GetEnpowerCost.
			m_Cost = m_BaseCardData.GetEnpowerCost( num );

			m_LabelCost.text = m_Cost.ToString();
			m_LabelEXP.text = insertedExp.ToString();

			//米の数に応じてカラー変更
			if( m_Cost > UserDataManager.Instance.GetPlayerDataManager().kome )
			{
				// The label turns red when the cost exceeds the player's rice, the same test
				// OnClickDecideButton uses to refuse.
				m_LabelCost.color = Color.red;
			}
			else
			{
				m_LabelCost.color = Color.white;
			}
		}
	}

	//****************************************************************
	/// <summary>
	/// 強化素材にデータを挿入
	/// </summary>
	/// <param name="data">挿入するデータ</param>
	//****************************************************************
	private void AddMaterialData( CardData data )
	{
		// Index -1 means no target slot, so the card goes into the first empty slot.
		AddMaterialData( data, -1 );
	}

	private void AddMaterialData( CardData data, int index )
	{
		// A non-negative index replaces an occupied slot. An empty target slot falls through to
		// the first free slot, which keeps the slots packed. With every slot full, the fallback
		// inserts nothing.
		if( index >= 0 && m_MaterialCardDataArray[ index ] != null )
		{
			m_MaterialCardDataArray[ index ] = data;
		}
		else
		{
			for( int i = 0; i < m_MaterialCardDataArray.Length; i++ )
			{
				if( m_MaterialCardDataArray[ i ] == null )
				{
					m_MaterialCardDataArray[ i ] = data;
					break;
				}
			}
		}

		//リストを更新
		m_IconList.SetEnpowerMaterialCardArray( m_MaterialCardDataArray );

		//初挿入なら強化実行ボタンのトゥイン
		if( !m_ButtonDecide.isEnabled )
		{
			// The decide button is enabled and tweened only on the change from no materials to
			// some.
			m_ButtonDecide.isEnabled = true;
			CastleMainManager.PlayTween( m_ButtonDecide.gameObject, true, 20 );
		}
	}

	//****************************************************************
	/// <summary>
	/// 素材リストから、指定したデータを削除し、素材ウィンドウのデータを更新
	/// </summary>
	/// <param name="data">削除対象</param>
	//****************************************************************
	private void RemoveMaterialData( CardData data )
	{
		//挿入されているアイコンが、削除対象になったら、末尾のアイコンも含め、配列を前に詰める
		bool isRemoved = false;
		// Example: removing B from [A, B, C, null] clears slot 1, then C shifts to slot 1 and the
		// last slot is nulled, giving [A, C, null, null]. Only the first occurrence is removed,
		// and a card not in the slots leaves the array unchanged.
		for( int i = 0; i < m_MaterialCardDataArray.Length; i++ )
		{
			if( !isRemoved )
			{
				if( m_MaterialCardDataArray[ i ] == data )
				{
					m_MaterialCardDataArray[ i ] = null;
					isRemoved = true;
				}
			}
			else
			{
				m_MaterialCardDataArray[ i - 1 ] = m_MaterialCardDataArray[ i ];
				if( i == m_MaterialCardDataArray.Length - 1 )
				{
					m_MaterialCardDataArray[ i ] = null;
				}
			}
		}

		//リストを更新
		m_IconList.SetEnpowerMaterialCardArray( m_MaterialCardDataArray );

		//素材が無くなった場合、強化実行ボタンを無効にする
		if( m_MaterialCardDataArray[ 0 ] == null )
		{
			// An empty slot 0 means no materials remain, which holds because removal keeps the
			// slots packed.
			m_ButtonDecide.isEnabled = false;
			CastleMainManager.ForceEndTween( m_ButtonDecide.gameObject, 20 );
			CastleMainManager.ResetTween( m_ButtonDecide.gameObject, true, 20 );
		}
	}

	//****************************************************************
	/// <summary>
	/// 強化素材コライダからインデックスを取得
	/// </summary>
	/// <returns>インデックス</returns>
	/// <param name="col">コライダ</param>
	//****************************************************************
	private int GetPressedMaterialIndex( Collider col )
	{
		// Maps collider names Icon1 to Icon10 onto slots 0 to 9 and any other name onto -1.
		// Callers treat -1 as a drop outside the material slots.
		int index = -1;
		switch( col.name )
		{
			case "Icon1":
				index = 0;
				break;
			case "Icon2":
				index = 1;
				break;
			case "Icon3":
				index = 2;
				break;
			case "Icon4":
				index = 3;
				break;
			case "Icon5":
				index = 4;
				break;
			case "Icon6":
				index = 5;
				break;
			case "Icon7":
				index = 6;
				break;
			case "Icon8":
				index = 7;
				break;
			case "Icon9":
				index = 8;
				break;
			case "Icon10":
				index = 9;
				break;
		}
		return index;
	}

	//****************************************************************
	/// <summary>
	/// 素材ウィンドウを開く トゥイン処理
	/// </summary>
	//****************************************************************
	private void OpenMaterialWindow()
	{
		//レベルカンストの武将が選ばれたら強化できない旨を表示して
		//トゥインはしない
		if( CardUtil.JudgeMaxLevel( m_BaseCardData ) )
		{
			m_LabelExplain.gameObject.SetActive( true );
			m_LabelExplain.text = "この武将はこれ以上強化できません";
			// No tween runs in this branch, so the state moves straight to m_NextState.
			m_State = m_NextState;
		}
		else
		{
			m_LabelExplain.gameObject.SetActive( false );

			//トゥインを開始
			CastleMainManager.PlayTween( m_MaterialObject, true, 10 );
			// eWaitTween holds, with touches blocked, until OnEndMaterialTween.
			m_State = eState.eWaitTween;

			m_bMaterialTweening = true;
			m_TouchBlocker.enabled = true;

			// The auto, config and reset buttons stay disabled during the tutorial.
			if( TutorialMainManager.Instance == null )
			{
				m_ButtonAuto.isEnabled = true;
				m_ButtonConfig.isEnabled = true;
				m_ButtonReset.isEnabled = true;
			}
		}
	}

	//****************************************************************
	/// <summary>
	/// 素材ウィンドウを閉じる トゥイン処理
	/// </summary>
	//****************************************************************
	private void CloseMaterialWindow()
	{
		m_LabelExplain.text = "強化したい武将を選んでください";
		m_LabelExplain.gameObject.SetActive( true );

		// Callers set m_NextState before calling this, because eWaitTween applies it when the
		// tween ends.
		CastleMainManager.PlayTween( m_MaterialObject, false, 10 );
		m_State = eState.eWaitTween;
		m_bMaterialTweening = true;
		m_ButtonAuto.isEnabled = false;
		m_ButtonConfig.isEnabled = false;
		m_ButtonReset.isEnabled = false;

		//ベースカードが未選択でウィンドウを閉じようとしたら
		//即トゥインを終了させてエラーを防ぐ
		if( m_BaseCardData == null )
		{
			m_bMaterialTweening = false;
		}
	}

	//****************************************************************
	/// <summary>
	/// 素材ウィンドウを閉じる（トゥインなし）
	/// </summary>
	//****************************************************************
	private void CloseMaterialWindowImmidiate()
	{
		m_LabelExplain.gameObject.SetActive( true );
		m_ButtonAuto.isEnabled = false;
		m_ButtonConfig.isEnabled = false;
		m_ButtonReset.isEnabled = false;
		// The material window's tween is reset rather than played.
		CastleMainManager.ResetTween( m_MaterialObject, true, 10 );
	}

	/// <summary>
	/// Tears down the display and returns the state machine to eSetup, so Setup must run again
	/// before UpdateMain.
	/// </summary>
	public void Delete()
	{
		m_BaseDispController.UpdateData( null );
		m_IconList.Delete();
		CloseMaterialWindowImmidiate();

		m_State = eState.eSetup;
		m_MoveState = -1;
	}

	//****************************************************************
	/// <summary>
	/// 戻るUIをクリック
	/// </summary>
	//****************************************************************
	private void OnClickReturnButton()
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		// The owner reads this through GetMoveState. It is set only from the two selection states,
		// while OnClickCloseButton sets its value unconditionally.
		m_MoveState = 101;
	}
	private void OnClickCloseButton()
	{
		m_MoveState = 100;
	}

	//****************************************************************
	/// <summary>
	/// 回転リスト内アイコンをプレス
	/// </summary>
	/// <param name="go">プレスしたGO</param>
	//****************************************************************
	private void OnPressListButton( GameObject go )
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 )			return;

		//プレスされたボタンを記録
		m_PressedObject = go;
		// The card under the press is saved so a later drag or release knows which card moves.
		m_DraggingUnitData = m_IconList.GetPushedButtonData( m_PressedObject );

		//プレス情報を初期化
		m_bDragStarted = false;
		UICamera.MouseOrTouch touch = UICamera.currentTouch;

		//NGUIの問題を解決（プレスしたオブジェクトを該当のResolutionの座標系に移動）
		m_DragStartedPos = touch.pos * UIRoot.GetPixelSizeAdjustment( gameObject );
		// The touch position is scaled to UI units and shifted by m_ScreenCenter, giving
		// coordinates relative to the screen center.
		m_DragStartedPos -= m_ScreenCenter;

		// The press counts as a tap until a drag event or long touch clears this.
		m_bClickEnabled = true;
	}

	//****************************************************************
	/// <summary>
	/// 回転リスト内アイコンをドラッグ
	/// </summary>
	//****************************************************************
	private void OnDragListButton()
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//クリック無効
		m_bClickEnabled = false;

		//何もプレスされていなかったらここまで処理されない
		//念のため
		if( m_DraggingUnitData == null )
		{
			return;
		}

		//全体の移動距離が一定以上になったらドラッグ開始とみなす（ドラッグ中のカードのマウスへの追従を開始）
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		// Only horizontal travel counts. The card drag starts once the absolute x delta exceeds
		// 80, and only once per gesture.
		if( Mathf.Abs( touch.totalDelta.x ) > 80.0f && !m_bDragStarted )
		{
			//ドラッグ中アイコンを設置
			m_DragIcon = Instantiate( m_DragIconPrefab ) as GameObject;
			m_DragIcon.transform.parent = transform;
			// The drag icon is 1.2 times the horizontal scale from HorizontalScaleAdjuster.
			Vector3 scaleChange = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			m_DragIcon.transform.localScale = scaleChange;
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData( m_DraggingUnitData, m_IconList.GetSortState() );

			//プレスされたアイコンをすけすけにする
			m_PressedObject.GetComponent<UnitEditListButtonController>().SetActiveDisp( false );
			
			//ドラッグ中はMoveを止める
			( m_PressedObject.GetComponent<UIDragPanelContents>() ).enabled = false;

			//念のためリストのドラッグを停止（ドラッグ情報とNGUI側の判定の食い違いの対策）
			m_IconList.ForceDragEnd();

			//ドラッグ開始フラグを立てる
			m_bDragStarted = true;
		}

		//ドラッグ中のアイコンを、タッチ位置に追従させる（移動量はタッチベースの物を適用）
		if( ( m_bDragStarted == true ) && ( m_DragIcon != null ) )
		{
			// Example: a start of (100, 50), a totalDelta of (90, 0) and an adjustment of 1 place
			// the icon at (190, 50, -50).
			Vector3 pos = m_DragStartedPos;
			Vector2 cameraDeltaSize = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment( gameObject );
			pos.x += cameraDeltaSize.x;
			pos.y += cameraDeltaSize.y;
			pos.z = -50.0f;
			m_DragIcon.transform.localPosition = pos;
		}
	}

	//****************************************************************
	/// <summary>
	/// 回転リスト内アイコン長押し
	/// </summary>
	/// <param name="go">長押しされたオブジェクト</param>
	//****************************************************************
	private void OnLongTouchListButton( GameObject go )
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 ) return;

		//予めドラッグがキャンセルされているか
		if( m_PressedObject == null || !m_bClickEnabled )
		{
			return;
		}

		// Reached only while the press is still a tap. The list panel's dragging is switched off
		// here, and OnReleaseListButton switches it back on.
		m_SelectedCardData = m_IconList.GetPushedButtonData( go );
		if( m_SelectedCardData == null )										return;
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
		UserDataManager.Instance.GetCardManager().MarkOldCard( m_SelectedCardData.managementID );
		//ステータスウィンドウを表示
		m_DetailWindow.UpdateData( m_SelectedCardData );
		m_DetailWindow.Open();
		//ドラッグ終了
		m_IconList.ForceDragEnd();
		//ドラッグされたパネル
		m_IconList.m_DraggablePanel.enabled = false;
		//クリック無効
		m_bClickEnabled = false;
		//新情報をなくす
		m_IconList.UpdateCard();
		m_IconList.UpdateSelectedDisp();
		//ドラッグ中データ解除
		m_DraggingUnitData = null;
	}

    /// <summary>
    /// Handles long touches on a child of a list button, so the card is looked up through the
    /// parent. Unlike OnLongTouchListButton, it needs no press record and leaves the list panel's
    /// dragging on.
    /// </summary>
    private void OnLongTouchDisableListButton( GameObject go )
    {
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;
        //マルチタッチは無視
        if( UICamera.currentTouchID > 0 )											return;

        m_SelectedCardData = m_IconList.GetPushedButtonData( go.transform.parent.gameObject );
        if( m_SelectedCardData == null )										return;
        CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
        //ステータスウィンドウを表示
        m_DetailWindow.UpdateData( m_SelectedCardData );
        m_DetailWindow.Open();
        //ドラッグ終了
        m_IconList.ForceDragEnd();

		UserDataManager.Instance.GetCardManager().MarkOldCard( m_SelectedCardData.managementID );
        //クリック無効
        m_bClickEnabled = false;
        //新情報をなくす
        m_IconList.UpdateCard();
        m_IconList.UpdateSelectedDisp();
        //ドラッグ中データ解除
        m_DraggingUnitData = null;
    }

	//****************************************************************
	/// <summary>
	/// 回転リスト内アイコンを離す
	/// </summary>
	//****************************************************************
	private void OnReleaseListButton( GameObject go )
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 ) return;

		// A tap selects a card. In eSelectBase it sets the base, and in eSelectMaterial it inserts
		// the pressed card into the first free slot.
		if( m_bClickEnabled )
		{
			//ソート選択が入ってたら処理されない
			if( m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose )
			{
				return;
			}

			CardData data = m_IconList.GetPushedButtonData( go );
			if( data == null )	return;
			UserDataManager.Instance.GetCardManager().MarkOldCard( data.managementID );
			
			switch( m_State )
			{
				//ベースを選択するフェーズ
				case eState.eSelectBase:
					//ベースを編集
					m_BaseCardData = data;
					// A limit-break base backs up the list scroll, which OnClickResetButton
					// restores through ResumeScroll.
					if( CardUtil.JudgeLimitBreakEnable( m_BaseCardData ) )
					{
						m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_LIMIT_BREAK;
						//リミットブレイク可能な武将を選択したときのみ、効果音を出す
						SoundManager.Instance.PlaySe(44);

						//戻ったときにスクロール位置を保持
						m_IconList.BackupScroll();
					}
					else
					{
						m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_NORMAL;
					}
					//ベースの表示を更新
					m_BaseDispController.UpdateData( data );

					if( m_State == eState.eSelectBase )
					{
						//ベースを編集して素材ウィンドウを開く
						m_NextState = eState.eSelectMaterial;
						OpenMaterialWindow();
						// Deck and lord arrays go to the list now that a base exists, and
						// OnClickResetButton unsets them.
						m_IconList.SetSortieCardArray( m_SortieCardDataArray );
						m_IconList.SetLordCardArray( m_LordCardDataArray );
					}

					//ベースが選ばれたら、リストにお気に入りの1~9を表示しない
					m_IconList.SetFavoriteDisable( true );
					m_IconList.SetEnpowerBaseCard( m_BaseCardData );

					//ドラッグされたアイコンを更新
					m_IconList.UpdateCard();

					//新情報をなくす
					m_IconList.UpdateSelectedDisp();

					break;

				//素材カードを選択するフェーズ
				case eState.eSelectMaterial:
					// The card recorded at press time is inserted, not the one under the release.
					AddMaterialData( m_DraggingUnitData );

					//ステータスも更新
					UpdateMaterialDisp();
					//ドラッグされたアイコンを更新
					m_IconList.UpdateCard();
					//新情報をなくす
					m_IconList.UpdateSelectedDisp();

					break;
			}
		}
		else if( m_bDragStarted )
		{
			//ドラッグされたアイコンを削除
			if( m_DragIcon != null )
			{
				Destroy( m_DragIcon );
				m_DragIcon = null;
			}

			//プレスされたオブジェクトのドラッグを再開
			( m_PressedObject.GetComponent<UIDragPanelContents>() ).enabled = true;

			//マウスカーソルの当たり判定を見る
			Collider col = UICamera.lastHit.collider;
			// Drops are resolved by the collider under the last touch. A drop on nothing only
			// cleans up.
			if( col != null )
			{
				//ベース操作パネル
				if( col.name == "BaseIcon" )
				{
					//リミットブレイク可能であればNGだ
					//ただし、ドラッグの始点がリミットブレイク不可であればＯＫだ
					if( m_BaseCardData != null && CardUtil.JudgeLimitBreakEnable( m_BaseCardData ) )
					{
						//新情報をなくす
						m_IconList.UpdateSelectedDisp();
						// A limit-break base cannot be replaced by dropping onto it, so the
						// gesture ends here with the panel re-enabled.
						m_IconList.m_DraggablePanel.enabled = true;
						m_PressedObject = null;
						return;
					}
					//リミットブレイクが不可能になったら、素材をリセット
					if( m_BaseCardData != null && CardUtil.JudgeLimitBreakEnable( m_BaseCardData ) != CardUtil.JudgeLimitBreakEnable( m_DraggingUnitData ) )
					{
						// Reached only when the base is empty or cannot limit-break, so a mismatch
						// means the dropped card can. The slots are then cleared, so materials
						// chosen for the other kind of base are not carried over.
						ResetMaterial();
					}
					//ベースを編集
					m_BaseCardData = m_DraggingUnitData;
					//ベースの表示を更新
					m_BaseDispController.UpdateData( m_BaseCardData );
					//新情報をなくす
					UserDataManager.Instance.GetCardManager().MarkOldCard( m_DraggingUnitData.managementID );

					//ベース選択フェーズなら遷移
					if( m_State == eState.eSelectBase )
					{
						//ベースが選ばれたら、リストにお気に入りの1~9を表示しない
						m_IconList.SetFavoriteDisable( true );

						//素材選択画面に遷移
						m_NextState = eState.eSelectMaterial;
						// The same transition as a tap in eSelectBase.
						OpenMaterialWindow();

						m_IconList.SetSortieCardArray( m_SortieCardDataArray );
						m_IconList.SetLordCardArray( m_LordCardDataArray );
					}
					//素材リストなら、レベルカンストかどうかを見る
					else if( m_State == eState.eSelectMaterial && CardUtil.JudgeMaxLevel( m_BaseCardData ) )
					{
						//レベルカンストの武将が選ばれたら素材ウィンドウを閉じる
						m_NextState = eState.eSelectMaterial;
						// A max-level base in eSelectMaterial closes the window, and m_NextState
						// keeps the material state after the tween.
						ResetMaterial();
						CloseMaterialWindow();
						m_LabelExplain.text = "この武将はこれ以上強化できません";
					}

					//リミットブレイク可能ならば、強化実行ボタンを変更
					if( CardUtil.JudgeLimitBreakEnable( m_BaseCardData ) )
					{
						m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_LIMIT_BREAK;
					}
					else
					{
						m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_NORMAL;
					}

					m_IconList.SetEnpowerBaseCard( m_BaseCardData );
					//ドラッグされたアイコンを更新
					m_IconList.UpdateCard();
					//新情報をなくす
					m_IconList.UpdateSelectedDisp();

					//素材ウィンドウを書き換え
					UpdateMaterialDisp();
				}
				//素材選択UI
				else if( m_State == eState.eSelectMaterial && !m_DraggingUnitData.isFavorite )
				{
					// Material drops need eSelectMaterial and a non-favorite card. The slot is
					// taken from the drop collider's name.
					int index = GetPressedMaterialIndex( col );
					
					if( index >= 0 )
					{
						AddMaterialData( m_DraggingUnitData, index );
						UserDataManager.Instance.GetCardManager().MarkOldCard( m_DraggingUnitData.managementID );

						//素材ウィンドウを書き換え
						UpdateMaterialDisp();
					}
				}
			}
			m_IconList.UpdateCard();
			m_IconList.UpdateSelectedDisp();
		}
		// Runs for taps and drops alike, so the next press starts clean.
		m_DraggingUnitData = null;

		m_IconList.m_DraggablePanel.enabled = true;
		m_PressedObject = null;
	}

	//****************************************************************
	/// <summary>
	/// ベースアイコンをプレス
	/// </summary>
	/// <param name="go">プレスしたGO</param>
	//****************************************************************
	private void OnPressBaseIcon( GameObject go )
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 )	return;
		
		//ベースが選ばれている場合のみ
		if( m_BaseCardData == null )		return;

		//プレスされたボタンを記録
		m_PressedObject = go;
		// The base card itself is the carried card, and release decides whether it is removed.
		m_DraggingUnitData = m_BaseCardData;

		//プレス情報を初期化
		m_bDragStarted = false;

		m_DragStartedPos = go.transform.position;
		// The start point is the icon's world position mapped through the list panel's
		// worldToLocal matrix, replacing the value set on the line above.
		m_DragStartedPos = m_IconList.GetPanel().worldToLocal.MultiplyVector( go.transform.position );

		m_bClickEnabled = true;
	}

	//****************************************************************
	/// <summary>
	/// ベースアイコンをドラッグ
	/// </summary>
	//****************************************************************
	private void OnDragBaseIcon()
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//クリック無効
		m_bClickEnabled = false;

		// 念のため
		if( m_PressedObject == null )		return;

		//全体の移動距離が一定以上になったらドラッグ開始とみなす（ドラッグ中のカードのマウスへの追従を開始）
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		// Base and material icons start dragging after 20 units of travel in any direction.
		if( !m_bDragStarted && ( touch.totalDelta.magnitude > 20.0f ))
		{
			if( m_BaseCardData == null )
			{
				return;
			}

			m_DragIcon = Instantiate( m_DragIconPrefab ) as GameObject;
			m_DragIcon.transform.parent = transform;
			Vector3 scaleChange = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			m_DragIcon.transform.localScale = scaleChange;
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData( m_DraggingUnitData, m_IconList.GetSortState() );

			m_bDragStarted = true;

			//プレスされたアイコンを非表示
			m_BaseDispController.SetActiveDisp( false );
		}

		//ドラッグ中のアイコンを、タッチ位置に追従させる
		if( ( m_bDragStarted == true ) && ( m_DragIcon != null ) )
		{
			Vector3 pos = m_DragStartedPos;
			Vector2 cameraDeltaSize = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment( gameObject );
			pos.x += cameraDeltaSize.x;
			pos.y += cameraDeltaSize.y;
			pos.z = -50.0f;
			m_DragIcon.transform.localPosition = pos;
		}
	}

	//****************************************************************
	/// <summary>
	/// ベースアイコンを長押し
	/// </summary>
	//****************************************************************
	private void OnLongTouchBaseIcon()
	{
		if( m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 ) return;

		if( m_PressedObject == null || !m_bClickEnabled )
		{
			return;
		}

		// Opens the full detail view for the base, and eCommanderDetail restores m_OldState on
		// Back.
		m_OldState = m_State;
		m_EditObject.SetActive( false );

		CommanderDetailController.Instance.UpdateData( m_BaseCardData );
		CommanderDetailController.Instance.Disp();

		m_State = eState.eCommanderDetail;
		m_bClickEnabled = false;
	}

	//****************************************************************
	/// <summary>
	/// ベースアイコンを離す
	/// </summary>
	//****************************************************************
	private void OnReleaseBaseIcon( GameObject go )
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 ) return;

		if( m_PressedObject == null )		return;

		// チュートリアル中はリセットには入らないように
		if(TutorialMainManager.Instance == null){
			// A tap clears base and materials through OnClickResetButton. A drop onto any collider
			// other than BaseIcon does the same, while a drop onto nothing keeps the base.
			if( m_bClickEnabled )
			{
				OnClickResetButton();
			}
			else if( m_bDragStarted == true )
			{	
				//ドラッグされたアイコンを削除
				if( m_DragIcon != null )
				{
					Destroy( m_DragIcon );
					m_DragIcon = null;
				}

				//当たり判定が外れたら、削除処理
				if( UICamera.lastHit.collider != null && UICamera.lastHit.collider.name != "BaseIcon" )
				{
					OnClickResetButton();
				}

				//プレスされたアイコンを隠してるのを解除
				m_BaseDispController.SetActiveDisp( true );
			}
		}

		// Cleared even during the tutorial, where a tap or drop has no effect.
		m_PressedObject = null;
		m_DraggingUnitData = null;
	}

	//****************************************************************
	/// <summary>
	/// 素材データアイコンをプレス
	/// </summary>
	/// <param name="go">プレスしたGO</param>
	//****************************************************************
	private void OnPressMaterialIcon( GameObject go )
	{
		if( m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 )	return;

		int index = GetPressedMaterialIndex( go.collider );
		
		// Only occupied slots respond to a press.
		if( index < 0 || m_MaterialCardDataArray[ index ] == null )	return;

		//プレスされたボタンを記録
		m_PressedObject = go;
		m_DraggingUnitData = m_MaterialCardDataArray[ index ];

		//プレス情報を初期化
		m_bDragStarted = false;

		m_DragStartedPos = m_IconList.GetPanel().worldToLocal.MultiplyVector( go.transform.position );

		m_bClickEnabled = true;
	}

	//****************************************************************
	/// <summary>
	/// 素材データアイコンをドラッグ
	/// </summary>
	//****************************************************************
	private void OnDragMaterialIcon()
	{
		if( m_State != eState.eSelectMaterial )		return;

		//クリック無効
		m_bClickEnabled = false;

		// 念のため
		if( m_PressedObject == null )	return;

		//全体の移動距離が一定以上になったらドラッグ開始とみなす（ドラッグ中のカードのマウスへの追従を開始）
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		if( !m_bDragStarted && ( touch.totalDelta.magnitude > 20.0f ))
		{
			int index = GetPressedMaterialIndex( m_PressedObject.collider );
			if( index < 0 || m_MaterialCardDataArray[ index ] == null )	return;

			// The slot icon is hidden while its card is carried, and OnReleaseMaterialIcon shows
			// it again.
			m_MaterialIconArray[ index ].SetActiveDisp( false );

			//ドラッグ中アイコンを設置
			m_DragIcon = Instantiate( m_DragIconPrefab ) as GameObject;
			m_DragIcon.transform.parent = transform;
			Vector3 scaleChange = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			m_DragIcon.transform.localScale = scaleChange;
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData( m_DraggingUnitData, m_IconList.GetSortState() );

			//ドラッグ開始フラグを立てる
			m_bDragStarted = true;
		}

		//ドラッグ中のアイコンを、タッチ位置に追従させる
		if( ( m_bDragStarted == true ) && ( m_DragIcon != null ) )
		{
			Vector3 pos = m_DragStartedPos;
			Vector2 cameraDeltaSize = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment( gameObject );
			pos.x += cameraDeltaSize.x;
			pos.y += cameraDeltaSize.y;
			pos.z = -50.0f;
			m_DragIcon.transform.localPosition = pos;
		}
	}

	//****************************************************************
	/// <summary>
	/// 素材データアイコンを長押し
	/// </summary>
	//****************************************************************
	private void OnLongTouchMaterialIcon()
	{
		if( m_State != eState.eSelectMaterial )
		{
			return;
		}

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 ) return;

		if( m_PressedObject == null || !m_bClickEnabled )
		{
			return;
		}

		int index = GetPressedMaterialIndex( m_PressedObject.collider );
		if( index < 0 || m_MaterialCardDataArray[ index ] == null )
		{
			return;
		}

		m_OldState = m_State;
		m_EditObject.SetActive( false );

		// Shows the slot's card in the full detail view. The state was saved above for the return.
		CommanderDetailController.Instance.UpdateData( m_MaterialCardDataArray[ index ] );
		CommanderDetailController.Instance.Disp();

		m_State = eState.eCommanderDetail;
		m_bClickEnabled = false;
	}

	//****************************************************************
	/// <summary>
	/// 素材データアイコンを離す
	/// </summary>
	//****************************************************************
	private void OnReleaseMaterialIcon( GameObject go )
	{
		if( m_State != eState.eSelectMaterial )	return;

		//マルチタッチは無視
		if( UICamera.currentTouchID > 0 ) return;

		if( m_PressedObject == null )		return;

		// A tap removes the slot's card outside the tutorial. RemoveMaterialData repacks the
		// slots, so later cards shift down by one.
		if( m_bClickEnabled )
		{
			int index = GetPressedMaterialIndex( m_PressedObject.collider );
			if( index < 0 || m_MaterialCardDataArray[ index ] == null )	return;

			//チュートリアル中はひっこめられないように
			if(TutorialMainManager.Instance == null){
				//押されたら素材リストから削除し、素材ウィンドウを書き換え
				RemoveMaterialData( m_MaterialCardDataArray[ index ] );
				m_IconList.UpdateSelectedDisp();
				UpdateMaterialDisp();
			}
		}
		else if( m_bDragStarted )
		{
			//ドラッグされたアイコンを削除
			if( m_DragIcon != null )
			{
				Destroy( m_DragIcon );
				m_DragIcon = null;
			}

			//マウスカーソルの当たり判定を見る
			int index = GetPressedMaterialIndex( m_PressedObject.collider );
			Collider col = UICamera.lastHit.collider;
			if( col != null )
			{
				// A drop onto any material slot, including another one, leaves the slots
				// unchanged. A drop onto a collider that is not a slot removes the card.
				int colIndex = GetPressedMaterialIndex( UICamera.lastHit.collider );

				//チュートリアル中はひっこめられないように
				if( colIndex < 0  && TutorialMainManager.Instance == null)
				{
					//素材リストから削除し、素材ウィンドウを書き換え
					RemoveMaterialData( m_DraggingUnitData );
					m_IconList.UpdateSelectedDisp();
					UpdateMaterialDisp();
				}
			}


			// The pressed slot's icon is shown again. After a removal that slot holds the next
			// card or is empty.
			m_MaterialIconArray[ index ].SetActiveDisp( true );
		}

		m_PressedObject = null;
		m_DraggingUnitData = null;
	}

	//****************************************************************
	/// <summary>
	/// 強化素材とベースのリセットUI
	/// </summary>
	//****************************************************************
	private void OnClickResetButton()
	{
		// Runs only in eSelectMaterial or eWaitCommanderPowerUp. OnReleaseBaseIcon calls it for
		// taps and for drops off the base.
		if( m_State != eState.eSelectMaterial && m_State != eState.eWaitCommanderPowerUp )		return;

		//お気に入りを表示
		m_IconList.SetFavoriteDisable( false );

		//ベースを削除
		m_BaseDispController.UpdateData( null );
		m_BaseCardData = null;
		m_SpriteDecideButtonText.spriteName = TEXTURE_NAME_NORMAL;
		m_IconList.SetEnpowerBaseCard( m_BaseCardData );

		//武将のフラグ
		m_IconList.SetSortieCardArray( null );
		m_IconList.SetLordCardArray( null );

		//素材削除処理
		ResetMaterial();

		//ベース選択画面に遷移
		m_NextState = eState.eSelectBase;
		// CloseMaterialWindow moves to eWaitTween, which then lands in eSelectBase.
		CloseMaterialWindow();

		//リセット時、スクロール位置を戻す
		m_IconList.ResumeScroll();
	}
	/// <summary>
	/// Clears every slot and disables the decide button. The guard makes it do nothing outside
	/// eSelectMaterial and eWaitCommanderPowerUp, including in eSelectBase.
	/// </summary>
	private void ResetMaterial()
	{
		if( m_State != eState.eSelectMaterial && m_State != eState.eWaitCommanderPowerUp )		return;

		for( int i = 0; i < m_MaterialCardDataArray.Length; i++ )
		{
			m_MaterialCardDataArray[ i ] = null;
		}

		UpdateMaterialDisp();
		m_IconList.SetEnpowerMaterialCardArray( m_MaterialCardDataArray );
		m_IconList.UpdateSelectedDisp();

		if( m_ButtonDecide.isEnabled )
		{
			m_ButtonDecide.isEnabled = false;
			CastleMainManager.ForceEndTween( m_ButtonDecide.gameObject, 20 );
			CastleMainManager.ResetTween( m_ButtonDecide.gameObject, true, 20 );
		}
	}

	//****************************************************************
	/// <summary>
	/// 自動設定UIをクリック
	/// </summary>
	//****************************************************************
	private void OnClickAutoButton()
	{
		if( m_State != eState.eSelectMaterial )		return;

		//素材データが入力されていたら、消す
		for( int i = 0; i < m_MaterialCardDataArray.Length; i++ )
		{
			m_MaterialCardDataArray[ i ] = null;
		}

		// Candidates come from the list in its current sort order, so the filled slots follow that
		// order.
		CardData[] cardArray = m_IconList.GetCardDataArray();
		int deletedNum = 0;

		for( int i = 0; i < cardArray.Length; i++ )
		{
			bool delete = false;

			//お気に入り設定されていたら除外
			if( cardArray[ i ].isFavorite )
			{
				delete = true;
			}

			//出撃に編成しているカードは除外
			foreach( CardData card in m_SortieCardDataArray )
			{
				// Deck cards are matched by manage ID, not by reference.
				if( cardArray[ i ].managementID == card.managementID )
				{
					delete = true;
				}
			}

			//君主の家宝に編成しているカードは除外
			foreach (CardData card in m_LordCardDataArray)
			{
				if (card != null)
				{
					if (cardArray[i].managementID == card.managementID)
					{
						delete = true;
					}
				}
			}

			//ベースは除外
			if( cardArray[ i ] != null && m_BaseCardData.managementID == cardArray[ i ].managementID )
			{
				delete = true;
			}

			//各フラグを見て判断
			if( m_bAutoStateArray[ 0 ] && cardArray[ i ].lv > 1 )
			{
				// Flag 0 keeps only level-1 cards. Flags 2 and 3 allow rarity 2 and rarity 3 or
				// above, so lower rarities face only the level filter.
				delete = true;
			}
			CardParam.Element cardParamElement = CardParam.Get( cardArray[ i ].cardID );
			if( !m_bAutoStateArray[ 2 ] && cardParamElement.m_Rarity == 2 )
			{
				delete = true;
			}
			if( !m_bAutoStateArray[ 3 ] && cardParamElement.m_Rarity >= 3 )
			{
				delete = true;
			}

			//仕分け
			if( delete )
			{
				deletedNum++;
			}
			else
			{
				// Kept cards are packed from slot 0. Example: with candidates [favorite, X, Y],
				// the favorite raises deletedNum to 1, so X goes to slot 0 and Y to slot 1.
				m_MaterialCardDataArray[ i - deletedNum ] = cardArray[ i ];

				if( CardUtil.JudgeLimitBreakEnable( m_BaseCardData ) )
				{
					//リミットブレイク可能な武将は、
					//　素材挿入が不可
					//　かつ、自動挿入時もマテリアル配列の0番目（強化配列の先頭）にしか挿入されていないので、
					//　ここでループを抜ける
					break;
				}
				// Stops once the last slot is filled, so with 10 slots at most 10 cards are taken.
				if( i - deletedNum >= m_MaterialCardDataArray.Length - 1 )
				{
					break;
				}
			}
		}

		//候補ウィンドウを閉じる
		m_AutoSelect.Close();

		//リストに反映
		m_IconList.SetEnpowerMaterialCardArray( m_MaterialCardDataArray );

		//素材ウィンドウを書き換え
		UpdateMaterialDisp();
		//新情報をなくす
		m_IconList.UpdateSelectedDisp();

		// deletedNum below the candidate count means at least one card was placed.
		if( !m_ButtonDecide.isEnabled && deletedNum < cardArray.Length )
		{
			m_ButtonDecide.isEnabled = true;
			CastleMainManager.PlayTween( m_ButtonDecide.gameObject, true, 20 );
		}
	}

	//****************************************************************
	/// <summary>
	/// 自動設定窓の開閉ボタンをクリック
	/// </summary>
	//****************************************************************
	private void OnClickAutoSelectButton()
	{
		if( m_State != eState.eSelectMaterial )		return;

		//画面手前を暗転
		if( m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			
			// The window starts from the current flags, and UpdateMain copies them back on Decide.
			m_AutoSelect.SetFlgArray( m_bAutoStateArray );
			m_AutoSelect.Open();
		}
		else if( m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			m_AutoSelect.Close();
		}
	}

	//****************************************************************
	/// <summary>
	/// ソート設定UIをクリック
	/// </summary>
	//****************************************************************
	private void OnClickSortButton()
	{
		if( m_State != eState.eSelectBase && m_State != eState.eSelectMaterial )		return;

		//画面手前を暗転
		if( m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

			// The window opens on the list's current sort.
			m_SortSelect.SetSortState( m_IconList.GetSortState() );
			m_SortSelect.Open();
		}
		else if( m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			m_SortSelect.Close();
		}
	}

	//****************************************************************
	/// <summary>
	/// 強化決定ボタンをクリック
	/// </summary>
	//****************************************************************
	private void OnClickDecideButton()
	{
		//ここにくるのは、素材が挿入されているときのみ
		//念のため、本当に素材が入っているかを確認
		//素材が挿入されていなかったらここで返す
		int nSetupCounter = 0;
		foreach( CardData data in m_MaterialCardDataArray )
		{
			if( data == null )
			{
				nSetupCounter++;
			}
		}
		// If every slot is empty there is nothing to send.
		if( nSetupCounter == m_MaterialCardDataArray.Length )		return;

		// Touches stay blocked through the warning, error and request states until those states
		// hand back control.
		m_TouchBlocker.enabled = true;

		//だめな要素を見ておく
		bool result_Rare = false;
		foreach( CardData data in m_MaterialCardDataArray )
		{
			if( data == null )	continue;

			CardParam.Element elm = CardParam.Get( data.cardID );
			// Any material of rarity 2 or above triggers the confirmation.
			if( elm.m_Rarity >= 2 )
			{
				result_Rare = true;
				continue;
			}
		}

		//消費しようとするコストがあり、且つその合計値が所持量を超えていたら
		if( m_Cost > UserDataManager.Instance.GetPlayerDataManager().kome )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

			ErrorWindow.Instance.SetText( "強化に必要な米が足りません。" );
			ErrorWindow.Instance.Open();

			// Rice is checked before rarity, so a player short on rice sees only the rice error.
			// Example: a cost of 500 with 300 rice stops here.
			m_State = eState.eErrorShortKome;
		}
		//レア度が規定以上の物が含まれているかどうか
		else if( result_Rare )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

			ConfirmWindow.Instance.SetText( "レア度R以上の武将が含まれています。\n合成してもよろしいですか?" );
			ConfirmWindow.Instance.SetSubTitle( "合成確認" );
			ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
			ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
			ConfirmWindow.Instance.Open();

			m_State = eState.eRareWarning;
		}
		else
		{
			LoadingIndicater.Instance.Activate( true );

			KickCommanderPowerUp();
			m_State = eState.eWaitCommanderPowerUp;
		}
	}

	//****************************************************************
	/// <summary>
	/// 素材ウィンドウのトゥインが終了したと受け取る
	/// </summary>
	//****************************************************************
	private void OnEndMaterialTween()
	{
		// Called when a material-window tween finishes, and eWaitTween waits on this flag.
		m_bMaterialTweening = false;
	}

	//****************************************************************
	/// <summary>
	/// スキップボタンを押す
	/// </summary>
	//****************************************************************
	private void OnClickSkipButton()
	{
		m_BaseDispController.SkipDirection();
		// Running UpdateMain at once lets eWaitLvUPDirection see the skipped direction in the same
		// call.
		UpdateMain();
	}
	
	//****************************************************************
	/// <summary>
	/// 上限強化ボタンを押す
	/// </summary>
	//****************************************************************
	private void OnClickLimitIncleaseButton()
	{
		//元の状態を保持
		m_OldState  = m_State;
		
		//所持数上限がオーバーしていたらだめ
		if( GlobalData.GetInstance().playerGet.extraCommanderCapacity >= GlobalData.GetInstance().GetCommanderExtraLimit() )
		{
			//エラーを表示
			ErrorWindow.Instance.SetText( "これ以上武将カード最大数を\n増やすことができません" );
			// When capacity is already at the limit, an error is shown, and eCardLimitOver later
			// returns to the state saved above.
			ErrorWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			m_TouchBlocker.enabled = true;
			
			m_State = eState.eCardLimitOver;
		}
		else
		{
			//確認ウィンドウ
			UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eCardLimitInclease );
			// Otherwise the gem confirmation opens, and eConfirmLimitInclease handles the answer.
			UseGemConfirmWindow.Instance.Open();

			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			
			//ウィンドウ反応待ち
			m_State = eState.eConfirmLimitInclease;
		}
	}

	//****************************************************************
	/// <summary>
	/// 戻るフラグ
	/// </summary>
	/// <returns><c>true</c>, if return title enable was ised, <c>false</c> otherwise.</returns>
	//****************************************************************
	public bool IsReturnTitleEnable()
	{
		//戻れるフラグ
		if( ( m_State == eState.eSelectBase || m_State == eState.eSelectMaterial ) &&
		    (m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose) &&
			(m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eClose) &&
		    (m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eClose))
		{
			// True only in a selection state with the sort, auto-select and detail windows all
			// closed.
			return true;
		}
		return false;
	}

	//****************************************************************
	/// <summary>
	/// タイトルへ戻る際の消去処理
	/// </summary>
	//****************************************************************
	public void DestructForReturnTitle()
	{
		if( gameObject != null )
		{
			// The full detail view is hidden if it is up, since it is shown through
			// CommanderDetailController.Instance.
			if( m_State == eState.eCommanderDetail )
			{
				CommanderDetailController.Instance.Hide();
			}

			m_Anim.DestructForReturnTitle();
			Destroy( gameObject );
			// Clearing the static reference stops Instance from returning the destroyed manager.
			mInstance = null;
		}
	}
	
	//****************************************************************
	/// <summary>
	/// ポーズ時の処理
	/// </summary>
	//****************************************************************
	public void OnAppricationPauseForCommonManage()
	{
		// ドラッグ中だったら、キャンセルする
		if( m_DragIcon != null )
		{
			Destroy( m_DragIcon );
			m_DragIcon = null;
		
			// The pressed object receives OnPress(false), so its press handling ends as if it were
			// released. DontRequireReceiver allows objects without that handler.
			if( m_PressedObject != null )
			{
				// プレス解除を通知する
				m_PressedObject.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	//****************************************************************
	/// <summary>
	/// チュートリアル用の関数
	/// </summary>
	//****************************************************************
	public void OnClickClose_Proc(){
		// Lets tutorial code take the close-button path.
		OnClickCloseButton();
	}

	//****************************************************************
	// get / set
	//****************************************************************
	public int GetMoveState() { return m_MoveState; }


	/// <summary>
	/// Set in Awake, so the most recently awoken manager is the one returned.
	/// DestructForReturnTitle clears it.
	/// </summary>
	public static CardEnpowerManager mInstance = null;
	public static CardEnpowerManager Instance{
		get{
			return mInstance;
		}
	}
	void Awake(){
		mInstance = this;
	}
}
