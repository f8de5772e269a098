/*
 * Runs the battle deck selection screen as a per-frame state machine that its owner drives by
 * calling Setup once, then UpdateMain every frame, and polling GetAnswer for the outcome. Setup
 * restores the saved sortie selection into m_bSortyArray and requests one commander atlas per
 * deck. eWaitLoadTexture and eSetup then wait for those atlases and draw the list before settling
 * in eMain. Button handlers act only from eMain: they toggle deck flags, open confirm or error
 * windows, or start server requests whose callbacks choose the next state. There are three request
 * chains: battle entry (Setdecks, then Entryfield or a CPU transition), search dispatch (scroll,
 * confirm, Setdecks, Search.Start, save upload) and deck capacity increase (gem confirm, shop
 * flow, server call). Delete or DestructForReturnTitle release the atlases.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUnitSelectManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake, so the most recently awakened instance wins; DestructForReturnTitle sets it
	/// back to null.
	/// </summary>
	public static BattleUnitSelectManager mInstance = null;
	/// <summary>
	/// Sets the flag that UpdateMain reads to close the press balloon once it has finished opening.
	/// </summary>
	public void CloseBallooninUpdate( bool flg ){ m_CloseBallooninUpdate = flg; }
	public static BattleUnitSelectManager Instance { get { return mInstance; }}
	void Awake() { mInstance = this; }


	//==============================================================
	// enum

	private enum eState
	{
		eWaitLoadTexture,
		/// <summary>
		/// eCommonError and eDeckError are dispatched to the same commonError handler in
		/// UpdateMain.
		/// </summary>
		eSetup, eMain, eWaitConfirmSortie, eSetSortie, eCommonError, eWaitTween, eWaitLoadAnim,
		eWaitSearchScroll, eWaitConfirmSearch, eWaitSearchDecks, eWaitStart, eWaitSaveUpload, eSearchStarted,
		eConfirmAddDeckLimit, eGemShopFlow, eWaitAddDeckLimit, eDeckError, eDeckErrorRetry
	};

	/// <summary>
	/// Outcome handed to the owner through GetAnswer; eNone means nothing is pending.
	/// </summary>
	public enum eAnswer
	{
		eNone, eReturn, eClose, eSortie,
		eSelectHelper, eInvite, eBattle, eMemberInfo,
	}


	//==============================================================
	// local val

	private eState m_State = eState.eMain;

	/// <summary>
	/// Driven by the eGemShopFlow state when the player's ryo is below the add-deck cost.
	/// </summary>
	private GemShopFlow m_GemShopFlow = new GemShopFlow();	// ジェムショップフロー
    /// <summary>
    /// Used only by the deck capacity error path; eDeckErrorRetry polls it every frame.
    /// </summary>
    private ConfirmWindowLight m_Dialog = new ConfirmWindowLight();	// 確認ダイアログ

	private UIAtlas[]		m_AtlasUnitIcon;		// ユニット用アトラス
	/// <summary>
	/// Indexed by deck number; uint.MaxValue marks a deck with no atlas. deleteAtlas deduplicates
	/// the handles before destroying them.
	/// </summary>
	private uint[]			m_AtlasHandleArray;		// ユニット用のハンドル
	/// <summary>
	/// True only for decks whose atlas creation was requested; waitLoadTexture and GetAtlas skip
	/// the false entries.
	/// </summary>
	private bool[]			m_bTextureLoadArray;	// テクスチャロード
	/// <summary>
	/// Sortie flag per deck index, sized to GetMaxDeckNum in Setup and read by every count and ID
	/// builder below.
	/// </summary>
	private bool[]			m_bSortyArray;			// 出撃の有無
	private eAnswer			m_Answer;				// 回答
	/// <summary>
	/// Staged answer that waitLoadAnim copies into m_Answer once the fade-in has finished.
	/// </summary>
	private eAnswer			m_NextAnswer;			// 次の回答
	private eState			m_OldState = eState.eMain;		// 呼び戻し用
	/// <summary>
	/// Consumed by waitTween, which jumps straight to this state.
	/// </summary>
	private eState			m_NextState = eState.eMain;		// 次のステート
	/// <summary>
	/// Stays 0 when not in search mode and the entry side is neither 1 nor 2.
	/// </summary>
	private int				m_LimitUnitNum = 0;		// 出撃制限ユニット数
	private bool			m_CloseBallooninUpdate = false;	// バルーンの表示を消すアップデート

	// GUIオブジェクト
	public GameObject				m_EditObject;			// 編集
	public UILabel					m_LabelSortieNum;		// ユニットの出撃数
	public GameObject				m_CostObj;				// コストのオブジェクト
	public UILabel[]				m_LabelCost;			// 最大コスト
	public BattleUnitSelectListController	m_List;				// リスコン
	public ListArrowController		m_ArrowController;		// 矢印コン
	public UIButton					m_ButtonDecide;			// 決定ボタン
	public UIButton					m_ButtonDecideDisable;	// 決定ボタン（無効）
	public UIButton					m_ButtonSearch;			//探索ボタン
	public UIButton					m_ButtonSearchDisable;	//探索ボタン（無効）
	public CastleBottomTextController		m_Terop;			// 右下の吹き出しテキスト
	public GameObject				m_TouchBlocker;			// タッチブロッカー
	private CastleCharaWindowController m_CharaWindow;
	public UILabel m_RyoLabel;	// 銭の表示面

	//探索用
	private RDHSearchStart m_searchStart=null;	//探索受信データ


	//==============================================================
	// global method

	// セットアップ
	public void Setup()
	{
		// Both answers are cleared so that no outcome from a previous session reaches the owner.
		m_Answer = eAnswer.eNone;
		m_NextAnswer = eAnswer.eNone;

		int iMaxDeckNum = GlobalData.GetInstance().GetMaxDeckNum();
		// A freshly allocated array starts all false; setupSortieArray sets the saved selections
		// afterwards.
		m_bSortyArray = new bool[iMaxDeckNum];

		// 出撃可能な部隊数の設定
		m_LimitUnitNum = 0;
		// Search mode takes precedence over the battle regulation limits.
		if( this.isSearchDisp() == true ){
			m_LimitUnitNum = UserDataManager.Instance.GetSearchManager().GetMaxSelectNum();
		}
		else if (GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide == 1) {
			m_LimitUnitNum = GlobalData.GetInstance().tempBattleEntryInfo.regulation.east_unit_max;
		}
		else if (GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide == 2) {
			m_LimitUnitNum = GlobalData.GetInstance().tempBattleEntryInfo.regulation.west_unit_max;
		}


		// 不正に選択済みユニットが入っているので修正する
		int[] iSelectedUnitIDArray = UserDataManager.Instance.GetPlayerDataManager().selectedUnitIDArray;
		CardData[][] unitDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		// Any saved deck index whose deck has no first card, or whose first card has managementID
		// 0, is replaced by -1. For example, a saved [0,3] where deck 3 is empty becomes [0,-1];
		// -1 never matches a deck index in setupSortieArray.
		for ( int i = 0;i < iSelectedUnitIDArray.Length;i++ )
		{
			if (iSelectedUnitIDArray[i] >= 0) {
				if (unitDataArray[iSelectedUnitIDArray[i]] == null || unitDataArray[iSelectedUnitIDArray[i]][0] == null || unitDataArray[iSelectedUnitIDArray[i]][0].managementID == 0) {
					// 不正
					iSelectedUnitIDArray[i] = -1;
				}
			}
		}

		// コストの表示
		if (GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost > 0 && GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost < 999) {
			// The cost display appears only when the regulation cost is strictly between 0 and
			// 999; a cost of 0 or 999 hides it.
			m_CostObj.SetActive(true);
			m_LabelCost[0].text = GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost.ToString();
			m_LabelCost[1].text = GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost.ToString();
		}
		else {
			m_CostObj.SetActive(false);
		}

		// The sortie flags are restored before the list is built and the arrow and ryo displays
		// are refreshed.
		this.setupSortieArray();
		m_List.Setup();
		this.UpdateArrowDisp();
		this.updateRyoLabel();
		m_TouchBlocker.SetActive(false);
		m_CloseBallooninUpdate = false;
		m_Terop.UpdateText(clsCastleManage.eState.BattleUnitSelect);

		// テクスチャのロード
		this.LoadCommanderAtlas();
		// Waits for the atlas loads started just above; setup() draws the commander list once
		// every atlas has synced.
		m_State = eState.eWaitLoadTexture;
	}


	// デッキ毎にテクスチャロード
	private void LoadCommanderAtlas()
	{
		int iMaxDeckNum = GlobalData.GetInstance().GetMaxDeckNum();
		// Both arrays are sized to the maximum deck count and reset, so a deck with no data keeps
		// handle uint.MaxValue and load flag false.
		m_AtlasHandleArray = new uint[iMaxDeckNum];
		m_bTextureLoadArray = new bool[iMaxDeckNum];
		for( int i = 0;i < m_AtlasHandleArray.Length;i++ )
		{
			m_AtlasHandleArray[i] = uint.MaxValue;
			m_bTextureLoadArray[i] = false;
		}

		CardData[][] unitDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		// A deck is skipped if its array is null, its first slot is null, or its first card has no
		// CardParam entry.
		for( int i = 0;i < unitDataArray.Length;i++ )
		{
			if( unitDataArray[i] == null )
			{
				m_bTextureLoadArray[i] = false;
				continue;
			}
			if( unitDataArray[i][0] == null )
			{
				m_bTextureLoadArray[i] = false;
				continue;
			}

			// Each deck's atlas comes from the texture of the card in its first slot.
			CardParam.Element element = CardParam.Get( unitDataArray[i][0].cardID );
			if( element == null )
			{
				m_bTextureLoadArray[i] = false;
				continue;
			}

			ABVersionParam.Element elementA = ABVersionParam.Get( element.m_CardTextureID );
			// Requests a 512 by 512 atlas from an asset bundle path and version; the handle is
			// stored so waitLoadTexture can poll it.
			m_AtlasHandleArray[i] = DynamicAssetMaker.Instance.CreateAtlas( elementA.m_FolderName + elementA.m_FileName, elementA.m_Version,
																			AtlasDynamicMaker.eLoadType.ABundle,
																			clsCommonDefine.eRenderOrder.CommonTexLow, 512.0f, 512.0f, 0,
																			AtlasDynamicMaker.eShader.ZOff );
			m_bTextureLoadArray[i] = true;
		}


		// The loading indicator stays active until setup() deactivates it after every atlas has
		// synced.
		LoadingIndicater.Instance.Activate( true );
	}


	// 更新
	public void UpdateMain()
	{
		// States with empty cases (eWaitSearchDecks, eWaitStart, eWaitAddDeckLimit) do nothing
		// here. Their server callbacks move m_State on, and eWaitSaveUpload is handled the same
		// way.
		switch( m_State )
		{
		case eState.eWaitLoadTexture:		waitLoadTexture();	break;
		case eState.eSetup:					setup();			break;
		case eState.eMain:																break;
		case eState.eWaitConfirmSortie:		waitConfirmSortie();break;
		case eState.eSetSortie:				setSortie();		break;
		case eState.eCommonError:
		case eState.eDeckError:				commonError();		break;
		case eState.eWaitTween:				waitTween();		break;
		case eState.eWaitLoadAnim:			waitLoadAnim();		break;

		case eState.eWaitSearchScroll:		updateWaitSearchScroll();break;
		case eState.eWaitConfirmSearch:		updateConfirmSearch();break;
		case eState.eWaitSearchDecks:		break;
		case eState.eWaitStart:				break;
		case eState.eSearchStarted:			updateSearchStarted();break;

		case eState.eConfirmAddDeckLimit:	confirmDeckLimit();	break;
		case eState.eGemShopFlow:			gemShopFlow();		break;
		case eState.eWaitAddDeckLimit:		break;
		case eState.eDeckErrorRetry:		deckErrorRetry();	break;
		}

		// A balloon released while it was still opening is closed here as soon as it reaches the
		// open state.
		if( m_CloseBallooninUpdate == true )
		{
			if( PressBalloon.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
			{
				m_CloseBallooninUpdate = false;
				PressBalloon.Instance.Close();
			}
		}
		// If the balloon is already closed or closing, the pending close is dropped so that a
		// later balloon is not closed by mistake.
		if( m_CloseBallooninUpdate == true )
		{
			if( PressBalloon.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose || PressBalloon.Instance.GetWindowState() == CommonWindowController.eWindowState.eClosing )
			{
				m_CloseBallooninUpdate = false;
			}
		}
	}


	// 削除
	public void Delete()
	{
		m_State = eState.eMain;
		m_Answer= eAnswer.eNone;
		m_NextAnswer = eAnswer.eNone;
		// Stores the chosen deck indices, for example [1,2], so that the next Setup restores them;
		// this runs before the atlases are released.
		UserDataManager.Instance.GetPlayerDataManager().selectedUnitIDArray = CreateSortieUnitIDArray();
		deleteAtlas();
	}

	private void KickSetDecks()
	{
		// Sends every deck's card list; CallbackSetDecks then branches to the CPU transition or to
		// field entry.
		GameServer.Commander.Setdecks( CallbackSetDecks,
									   CreateSortieDeckCardArray(),
									   GameServer.eRetry.None );
	}
	private void CallbackSetDecks( RDHBase rd )
	{
		RDHCommanderSetdecks setDecks = (RDHCommanderSetdecks)rd;
		GameServer.eResult l_result = (GameServer.eResult)setDecks.resultCode;
		// エラー時の処理
		if (setDecks.IsErrorHappened()) {
			// On a communication error the queued requests are cleared and the error window
			// returns the screen to eMain once it closes.
			GameServer.ClearAllRequest();
			ErrorWindow.Instance.SetText( "通信エラーが発生しました" );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;
			return;
		}
		else if (l_result != GameServer.eResult.SUCCESS) {
			// A non-success result code is shown as its message and handled the same way as a
			// communication error.
			ErrorWindow.Instance.SetText(l_result.ToMessageString());
			ErrorWindow.Instance.Open();
			GameServer.ClearAllRequest();
			m_State = eState.eCommonError;
			return;
		}
		// 成功時の処理
		if (GlobalData.GetInstance().tempBattleEntryInfo.vsCPU)
		{
			// CPU battles skip field entry and move straight to the helper or battle transition.
			TransitionVsCPU();
		}
		else {
			// PvP registers for the field; eSetSortie waits for the request queue to empty, while
			// CallbackEntryField sets the answer.
			KickEntryField();
			m_State = eState.eSetSortie;
		}
	}


	private void TransitionVsCPU()
	{
		// CPU戦なら救援選択へ遷移
		CommonBlackBoardController.Instance.Hide();
		LoadAnimManager.Instance.FadeIn();
		cpu_battle_list.Element cpuBattle = cpu_battle_list.Get((cpu_battle_list.eID)GlobalData.GetInstance().tempBattleEntryInfo.regulation.battle_id);
		// CPU battles with reinforcements go to helper selection, and BattleEntryInfo is not
		// filled here.
		if ( cpuBattle != null && cpuBattle.m_reinforce )
		{
			// 救援あり
			m_NextAnswer = eAnswer.eSelectHelper;
			m_State = eState.eWaitLoadAnim;
		}
		else {
			// 救援なし
			m_NextAnswer = eAnswer.eBattle;
			m_State = eState.eWaitLoadAnim;
			// Battle entry data is rebuilt from the temporary entry info, with the AI level,
			// factor types and BGM numbers taken from the CPU battle table.
			BattleEntryInfo.Clear( false );
			BattleEntryInfo.battleEntrySide = GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide;
			BattleEntryInfo.regulation = GlobalData.GetInstance().tempBattleEntryInfo.regulation;
			BattleEntryInfo.vsCPU = GlobalData.GetInstance().tempBattleEntryInfo.vsCPU;
			BattleEntryInfo.enemyAILevel = cpuBattle.m_Intelligence;
			BattleEntryInfo.enemyFactorTypeID = cpuBattle.m_enemyFactorTypeID;
			BattleEntryInfo.playerFactorTypeID = cpuBattle.m_playerFactorTypeID;
			BattleEntryInfo.settingBGMnumber = cpuBattle.m_setBGMnumber;
			BattleEntryInfo.playBGMnumber = cpuBattle.m_playBGMnumber;
			BattleEntryInfo.isEntry = true;
			// Only the decks flagged for sortie hold real card data; the others are placeholders.
			BattleEntryInfo.battleEntryDecks = CreateBattleEntryDecks();
			// The helper is cleared because this battle has no reinforcements.
			UserDataManager.Instance.GetPlayerDataManager().battleHelper = null;
			BattleEntryInfo.StoreToPlayerData();
			// The entry state is written to local save before the owner leaves this screen.
			LocalSaveDataManager.Instance.Save( 0 );
		}
	}


	// エントリーフィールド
	private void KickEntryField()
	{
		// Sends the regulation id, the flagged deck indices in ascending order, and the entry
		// side.
		GameServer.Battle.Entryfield( CallbackEntryField,
									  GlobalData.GetInstance().tempBattleEntryInfo.regulation.id,
									  CreateSortieUnitIDArray(),
									  GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide,
									  GameServer.eRetry.None );
	}
	private void CallbackEntryField( RDHBase rd )
	{
		RDHBattleEntryfield entryFiled = (RDHBattleEntryfield)rd;
		GameServer.eResult result = (GameServer.eResult)entryFiled.resultCode;
		if( result == GameServer.eResult.SUCCESS )
		{
			// The answer is set directly rather than through waitLoadAnim, so the owner sees
			// eBattle on its next poll while the fade-in is starting.
			m_Answer = eAnswer.eBattle;

			LoadAnimManager.Instance.FadeIn();
			CommonBlackBoardController.Instance.Hide();

			BattleEntryInfo.Clear( false );
			BattleEntryInfo.battleEntrySide = GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide;
			BattleEntryInfo.regulation = GlobalData.GetInstance().tempBattleEntryInfo.regulation;
			// For PvP the field id is the regulation id.
			BattleEntryInfo.battleFieldId = BattleEntryInfo.regulation.id;
			BattleEntryInfo.vsCPU = GlobalData.GetInstance().tempBattleEntryInfo.vsCPU;
			BattleEntryInfo.settingBGMnumber = 7;	// キャッスルの通常BGM
			BattleEntryInfo.playBGMnumber = 10;		// 対人戦BGM
			BattleEntryInfo.isEntry = true;

			BattleEntryInfo.StoreToPlayerData();

			// LTV計測（対戦開始/砦戦フロー）
			FoxPlugin.sendLtv(6031);
			Debug.Log("FoxPlugin.sendLtv(6031)");
			
			LocalSaveDataManager.Instance.Save( 0 );
			// Releases the touch blocker raised by OnClickStartButton.
			m_TouchBlocker.SetActive( false );
		}
		else if (result == GameServer.eResult.BATTLE_REWARD_NOT_COLLECTED) {
			// When a previous battle reward has not been collected, the result is fetched first
			// and the entry error is shown whatever that request returns.
			GameServer.Battle.Getresult(
				(rd2) => {
					// 成功しても状態は変わらない
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					ErrorWindow.Instance.SetText("エントリーできませんでした");
					ErrorWindow.Instance.Open();
					m_State = eState.eCommonError;
				},
				GameServer.eRetry.None
			);
		}
		else if (result == GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED) {
			// A closed entry period shows its own message and returns to eMain through
			// commonError.
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			ErrorWindow.Instance.SetText("エントリーは終了しています");
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;
		}
		else {
			// Any other result code is shown using the response's own result message.
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			ErrorWindow.Instance.SetText( entryFiled.GetResult().ToMessageString() );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;
		}
	}


	// 出撃数の計算
	public int CalcSortieNum()
	{
		// Counts the true flags; for example, [true,false,true] gives 2.
		int iSortieNum = 0;
		for( int i = 0;i < m_bSortyArray.Length;i++ )
		{
			if( m_bSortyArray[i] == true )
			{
				iSortieNum++;
			}
		}

		return iSortieNum;
	}


	// 制限ユニット数取得
	public int GetLimitUnitNum()
	{
		return m_LimitUnitNum;
	}

	// 出撃しているか
	public bool IsSortie( int iDeckNo )
	{
		// iDeckNo must be below the flag array length, which is GetMaxDeckNum.
		return m_bSortyArray[iDeckNo];
	}

	// 強制出撃解除
	public void DisableSortie( int iDeckNo )
	{
		// Only clears the flag; the count label and buttons are not refreshed here.
		m_bSortyArray[iDeckNo] = false;
	}

	// 出撃部隊情報を得る
	public int[] CreateSortieUnitIDArray()
	{
		// Returns the flagged deck indices in ascending order, for example flags [F,T,T] give
		// [1,2]; returns an empty array when nothing is flagged.
		List<int> iSortieID = new List<int>();

		for( int i = 0;i < m_bSortyArray.Length;i++ )
		{
			if( m_bSortyArray[i] == true )
			{
				iSortieID.Add( i );
			}
		}

		return iSortieID.ToArray();
	}


	// 出撃部隊情報を得る
	private RDHTypes.Deck[] CreateSortieDeckCardArray()
	{
		// Covers the current deck count, not the maximum. Decks beyond unitDataArray, or null
		// decks, are sent as null entries.
		int maxDeckNum = GlobalData.GetInstance().GetDeckNum();
		RDHTypes.Deck[] packedDecks = new RDHTypes.Deck[maxDeckNum];
		CardData[][] allDecks = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		List<int> deckCards = new List<int>();
		for (int deckIndex = 0; deckIndex < maxDeckNum; ++deckIndex) {
			// カードがないので送らない
			if (deckIndex >= allDecks.Length || allDecks[deckIndex] == null) {
				packedDecks[deckIndex] = null;
				continue;
			}
			// 1部隊ぶん
			deckCards.Clear();
			// Every deck is sent with battle_entry 0, its index as id, and a name made of a fixed
			// prefix plus that index.
			RDHTypes.Deck deck = new RDHTypes.Deck();
			deck.battle_entry = 0;
			deck.id = deckIndex;
			deck.name = "部隊" + deck.id;
			// Keeps, in slot order, only the cards with a positive managementID; for example,
			// slots with ids 15, 0 and null give manageIds [15].
			for (int index = 0; index < allDecks[deckIndex].Length; ++index) {
				if (allDecks[deckIndex][index] != null && allDecks[deckIndex][index].managementID > 0) {
					deckCards.Add(allDecks[deckIndex][index].managementID);
				}
			}
			deck.manageIds = deckCards.ToArray();
			packedDecks[deckIndex] = deck;
		}
		return packedDecks;
	}

    /// <summary>
    /// 出撃部隊情報を得る（自分と救援）
    /// </summary>
	/// <returns>The battle entry decks.</returns>
	private CardData[][] CreateBattleEntryDecks()
	{
        // The result has room for helper decks too; every slot is first filled with an empty
        // CardData so unused decks and helper slots are never null.
        int iMaxDeckNum = GlobalData.GetInstance().GetDeckNum();
        int iMaxDeckAndHelperNum = GlobalData.GetInstance().GetDeckAndHelperNum();
        int iMaxDeckCardNum = GlobalData.GetInstance().GetDeckCardNum();
		int[] sortiedIndexes = CreateSortieUnitIDArray();

		CardData[][] unitDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		CardData[][] battleEntryDecks = new CardData[iMaxDeckAndHelperNum][];
        for ( int i = 0; i < iMaxDeckAndHelperNum; i++ )
        {
            battleEntryDecks[i] = new CardData[iMaxDeckCardNum];
            for (int unitIdx = 0; unitIdx < iMaxDeckCardNum; unitIdx++ )
            {
                battleEntryDecks[i][unitIdx] = new CardData();
            }
        }


        // A valid, flagged deck's slot is replaced by the player's own deck array, which is the
        // same array object. For example, with flags on deck 1 only, index 1 holds the player's
        // deck 1 and every other index holds placeholders.
        for (int deckIdx = 0; deckIdx < iMaxDeckNum; ++deckIdx)
        {
            if ( unitDataArray[deckIdx] != null && unitDataArray[deckIdx][0] != null && unitDataArray[deckIdx][0].managementID != 0 )
            {
			    for ( int i = 0; i < sortiedIndexes.Length; i++ ) {
				    if ( deckIdx == sortiedIndexes[i] ) {
					    // このデッキは出撃している
					    battleEntryDecks[deckIdx] = unitDataArray[deckIdx];
					    break;
				    }
			    }
            }
		}
		return battleEntryDecks;
	}
	public static CardData[][] CreateBattleEntryDecks(int iDeckNo )
	{
		// Same layout as the instance version, but the only deck filled in is iDeckNo, and only if
		// it is a valid deck.
		int iMaxDeckNum = GlobalData.GetInstance().GetDeckNum();
		int iMaxDeckAndHelperNum = GlobalData.GetInstance().GetDeckAndHelperNum();
		int iMaxDeckCardNum = GlobalData.GetInstance().GetDeckCardNum();

		CardData[][] unitDataArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		CardData[][] battleEntryDecks = new CardData[iMaxDeckAndHelperNum][];
		for ( int i = 0; i < iMaxDeckAndHelperNum; i++ )
		{
			battleEntryDecks[i] = new CardData[iMaxDeckCardNum];
			for (int unitIdx = 0; unitIdx < iMaxDeckCardNum; unitIdx++ )
			{
				battleEntryDecks[i][unitIdx] = new CardData();
			}
		}

		
		for ( int deckIdx = 0; deckIdx < iMaxDeckNum; ++deckIdx )
		{
			if ( unitDataArray[deckIdx] != null && unitDataArray[deckIdx][0] != null && unitDataArray[deckIdx][0].managementID != 0 )
			{
				for ( int i = 0; i < iMaxDeckNum; i++ ) {
					if ( deckIdx == iDeckNo ) {
						// このデッキは出撃している
						battleEntryDecks[deckIdx] = unitDataArray[deckIdx];
						break;
					}
				}
			}
		}
		return battleEntryDecks;
	}


	// 決定ボタンの表示更新
	private void UpdateDecideButtonDisp()
	{
		int iSortieNum = CalcSortieNum();

		// In search mode the decide pair is hidden and the search pair is shown instead.
		if( this.isSearchDisp() == true ){
			//探索の場合
			m_ButtonDecide.gameObject.SetActive(false);
			m_ButtonDecideDisable.gameObject.SetActive(false);
			m_ButtonSearch.gameObject.SetActive(true);
			m_ButtonSearchDisable.gameObject.SetActive(true);
			// Exactly one button of the pair stays active: the enabled one when at least one deck
			// is flagged, otherwise the disabled one.
			if( iSortieNum > 0 ){
				m_ButtonSearch.gameObject.SetActive(true);
				m_ButtonSearchDisable.gameObject.SetActive(false);
			}
			else{
				m_ButtonSearch.gameObject.SetActive(false);
				m_ButtonSearchDisable.gameObject.SetActive(true);
			}
			return;
		}

		//通常の場合
		m_ButtonDecide.gameObject.SetActive(true);
		m_ButtonDecideDisable.gameObject.SetActive(true);
		m_ButtonSearch.gameObject.SetActive(false);
		m_ButtonSearchDisable.gameObject.SetActive(false);

		// The normal battle case follows the same rule with the decide buttons.
		if( iSortieNum > 0 )
		{
			m_ButtonDecide.gameObject.SetActive(true);
			m_ButtonDecideDisable.gameObject.SetActive(false);
		}
		else
		{
			m_ButtonDecide.gameObject.SetActive(false);
			m_ButtonDecideDisable.gameObject.SetActive(true);
		}
	}


	// 出撃ユニット数表示の更新
	public void UpdateSortieNumDisp()
	{
		int iSortieNum = CalcSortieNum();

		// Shows the count over the limit, for example "2/3".
		m_LabelSortieNum.text = iSortieNum.ToString()+ "/" + m_LimitUnitNum.ToString();
	}


	// ボタンが押された時
	private void OnClickReturnButton()
	{
		// Ignored outside eMain, so clicks during dialogs, loads or server waits do nothing.
		if( m_State != eState.eMain ){ return; }

		// The return answer reaches the owner only after the fade-in completes in waitLoadAnim.
		m_NextAnswer = eAnswer.eReturn;
		m_State = eState.eWaitLoadAnim;
		LoadAnimManager.Instance.FadeIn();
	}
	private void OnClickCloseButton()
	{
		// Clears the selected search before answering, so the next Setup is not in search mode.
		this.resetSelectedSearch();
		m_Answer = eAnswer.eClose;
	}
	private void OnClickCommander( GameObject go )
	{
		// 自分がなんばんめか探す
		int iButtonObjectIndex = m_List.GetPushedIndex( go );

		// 押されたのは村正の何番目か
		// リストが上にスクロールしている場合は、
		//+m_Lis.GetTopIndex()で位置補正
		int iUnitObjectIndex = iButtonObjectIndex + m_List.GetTopIndex();
		BattleUnitSelectCommanderDispController commanderObject = m_List.GetButtonObject( iButtonObjectIndex );

		switch( commanderObject.GetDispState() )
		{
		// An empty slot opens unit editing for that deck through selectedUnitID.
		case BattleUnitSelectCommanderDispController.eDispState.eEmpty:
			// 新規ユニット
			UserDataManager.Instance.GetPlayerDataManager().selectedUnitID = iUnitObjectIndex;
			m_NextAnswer = eAnswer.eSortie;
			m_State = eState.eWaitLoadAnim;
			LoadAnimManager.Instance.FadeIn();
			break;
		// A reserve slot starts the deck capacity increase flow.
		case BattleUnitSelectCommanderDispController.eDispState.eReserve:
			// 増枠
			this.openDeckLimitInclease();
			break;
		default:
			// 通常
			onClickCommanderNormal( iButtonObjectIndex );
			break;
		}
	}
	private void OnClickUnitEditButton( GameObject go )
	{
		// Goes to unit editing after the fade-in, without checking the current state.
		m_NextAnswer = eAnswer.eSortie;
		m_State = eState.eWaitLoadAnim;
		LoadAnimManager.Instance.FadeIn();
	}
	private void OnClickStartButton()
	{
		if( m_State != eState.eMain ){ return; }
		// The blocker and blackboard go up before validation; the error paths take them down again
		// through commonError.
		m_TouchBlocker.SetActive( true );

		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
		
		// 出撃ユニット数を数える
		int iSortieNum = CalcSortieNum();

		// 一体も出撃していなかったらエラー
		if( iSortieNum == 0 )
		{
			this.UpdateDecideButtonDisp();
			ErrorWindow.Instance.SetText("出撃部隊を選択してください。");
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;
		}
		else if( GlobalData.GetInstance().tempBattleEntryInfo.vsCPU == false &&
		 		 m_LimitUnitNum > 1 && iSortieNum != m_LimitUnitNum)
		{
            //CPU戦以外で出撃数足りなかったら
			ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.SelectMaxUnitsToBattle));
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;

		}
		else{
			GameMessage.eID eGameMessage = GameMessage.eID.StartBattleConfirm;
			// Battles without reinforcements use a different confirmation message.
			cpu_battle_list.Element cpuBattle = cpu_battle_list.Get((cpu_battle_list.eID)GlobalData.GetInstance().tempBattleEntryInfo.regulation.battle_id);
			if (GlobalData.GetInstance().tempBattleEntryInfo.vsCPU && cpuBattle.m_reinforce == false)
			{
				// 救援なし
				eGameMessage = GameMessage.eID.StartBattleConfirmNoReinforce;
			}

			// とりあえずアラート
			ConfirmWindow.Instance.SetSubTitle("出撃確認");
			ConfirmWindow.Instance.SetText( GameMessage.Get( eGameMessage ) );
			ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
			ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
			ConfirmWindow.Instance.Open();
			
			// waitConfirmSortie polls the confirm window's answer on the following frames.
			m_State = eState.eWaitConfirmSortie;

			// Advances the tutorial step when a tutorial is running.
			if( TutorialMainManager.Instance != null  ){
				TutorialMainManager.Instance.gotoNextState();
			}
		}
	}
	private void OnClickSearchButton(){	//探索ボタンのハンドリング（編成画面の下に探索ボタンを追加）
		if( m_State != eState.eMain ){ return; }
		m_TouchBlocker.SetActive( true );
		// The blackboard uses a different layer than the start button, and waitSearchScroll waits
		// for the scroll to pause.
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

		this.playSearchScroll();	//スクロールオープン

		m_State = eState.eWaitSearchScroll;
	}
	private void OnClickStartDisableButton()
	{
		// Gives the same result as pressing start with nothing flagged.
		if( m_State != eState.eMain ){ return; }
		m_TouchBlocker.SetActive( true );
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

		this.UpdateDecideButtonDisp();
		ErrorWindow.Instance.SetText("出撃部隊を選択してください。");
		ErrorWindow.Instance.Open();
		m_State = eState.eCommonError;
	}

	/// <summary>
	/// 特技がおされた場合
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnPressLord( GameObject obj )
	{
		// Acts only when the balloon is fully closed, so it is never set up again partway through
		// an animation.
		if (PressBalloon.Instance.GetWindowState() != CommonWindowController.eWindowState.eClose) {
			return;
		}
		BattleUtil.SetCityBattleSkillParam();	// 起動しているときだけ参照できる

		// ドラッグパネルの位置から、現在のスクロール位置に対応するロゴの位置を割り出すのは面倒...
		Vector3 touchPos = new Vector3(m_List.m_DraggablePanel.transform.localPosition.x, -140, 0);	// 村正のX座標に吹き出しを合わせる
		Vector3 touchDir = Vector3.zero;
		switch (obj.name)
		{
		// The offsets grow by 180 per lord; for example, Lord02 with the panel at x 0 puts the
		// balloon at x 219.
		case "Lord00":	touchPos.x += -141;	break;
		case "Lord01":	touchPos.x += 39;	break;
		case "Lord02":	touchPos.x += 219;	break;
		case "Lord03":	touchPos.x += 399;	break;
		case "Lord04":	touchPos.x += 579;	break;
		case "Lord05":	touchPos.x += 759;	break;
		case "Lord06":	touchPos.x += 939;	break;
		case "Lord07":	touchPos.x += 1119;	break;
		}
		// Above x 5 the balloon points left (-1); otherwise it points right (1).
		if (touchPos.x > 5) {	touchDir.x = -1;	}	// 画面の右半分
		else {					touchDir.x = 1;		}
		Debug.Log("============== touchPos:" + touchPos.x + ", " + touchPos.y + "; ==============");
		// The title is the skill name followed by " Lv." and the level.
		PressBalloon.Instance.SetUp(BattleUtil.CBattleSkillParam.m_Name + " Lv." + BattleUtil.CBattleSkillParam.m_Lv,
		                            BattleUtil.CBattleSkillParam.m_Explanation, touchPos, touchDir);
		PressBalloon.Instance.Open();
	}
	private void OnReleaseLord()
	{
		// If the balloon is opening or closing, the flag makes UpdateMain close it once it is
		// open, because this Close may not take effect mid-transition.
		if (PressBalloon.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen &&
			PressBalloon.Instance.GetWindowState() != CommonWindowController.eWindowState.eClose)
		{	// 今OPENしている、あるいは次フレームでOPENするかもしれない
			m_CloseBallooninUpdate = true;
		}
		PressBalloon.Instance.Close();
	}

	/// <summary>
	/// 探索スクロールの場合、
	/// スクロール演出が終わるまで戻るボタンを無効にする
	/// </summary>
	/// <returns></returns>
	public bool IsReturnTitleEnable()
	{
		// Also false while any dialog, load or server request is pending, since all of those leave
		// eMain.
		return (m_State == eState.eMain);
	}

	/// <summary>
	/// タイトルに戻る為の後始末
	/// </summary>
	public void DestructForReturnTitle()
	{
		// Releases the atlases, closes any pending balloon, and destroys this object, clearing the
		// singleton; the search selection is reset even if the object is already gone.
		if (this.gameObject != null) {
			deleteAtlas();
			// バルーンを消す
			if (m_CloseBallooninUpdate == true) {
				PressBalloon.Instance.Close();
			}
			GameObject.Destroy(this.gameObject);
			mInstance = null;
		}

		// 探索用キューを破棄
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();
	}


	// アンサーを返す
	public eAnswer GetAnswer()
	{
		// Read-once: a second call returns eNone until a new answer is set.
		eAnswer	ansRet		= m_Answer;
		m_Answer = eAnswer.eNone;
		return	ansRet;
	}


	/// <summary>
	/// 先頭可視指揮官の取得
	/// </summary>
	public BattleUnitSelectCommanderDispController GetTopCommander() {
		// Returns the first visible button, which is not necessarily deck 0 after scrolling.
		return m_List.GetButtonObject( 0 );
	}


	// 前後矢印の表示を更新
	private void UpdateArrowDisp()
	{
		m_ArrowController.Disp();
	}


	// atlasを得る
	public UIAtlas GetAtlas( int iDeckNo )
	{
		// Returns null before LoadCommanderAtlas has run, and for decks that had no atlas
		// requested.
		if( m_AtlasHandleArray == null ){ return null; }

		if( m_bTextureLoadArray[iDeckNo] == false ){ return null; }

		UIAtlas[] AtlasArray = DynamicAssetMaker.Instance.GetAtlasArray( m_AtlasHandleArray[iDeckNo] );
		// Returns the first atlas of the handle's array.
		return AtlasArray[0];
	}


	/// <summary>
	/// 制限部隊数に対して、出撃中隊数が足りているか
	/// </summary>
	public bool IsSortieFull()
	{
		int nPreSortieChange = CalcSortieNum();
		int nSortieNum = CalcSortieNum();
		// True exactly when the count equals the limit; for example, with a limit of 3, a count of
		// 3 gives true and counts of 2 or 4 give false.
		bool bRet = ( ( nPreSortieChange <= m_LimitUnitNum ) && ( nSortieNum >= m_LimitUnitNum ) );
		return ( bRet );
	}

	private bool isEnableDeck(int iDeckNo) {
		// Requires the deck array itself to be non-null; checks that the first slot has a nonzero
		// managementID.
		return ( UserDataManager.Instance.GetPlayerDataManager().unitDataArray[iDeckNo][0] != null && UserDataManager.Instance.GetPlayerDataManager().unitDataArray[iDeckNo][0].managementID != 0 );
	}

	private void onClickCommanderNormal(int pushedIndex) {
		// The count before the toggle is kept to detect a drop below the limit later.
		int nPreSortieChange = CalcSortieNum();
		int iUnitObjectIndex = pushedIndex + m_List.GetTopIndex();
		
		// 出撃フラグを反転させる
		if( m_bSortyArray[iUnitObjectIndex] == true ){
			m_bSortyArray[iUnitObjectIndex] = false;
		}
		else{
			m_bSortyArray[iUnitObjectIndex] = true;
		}

		// 見た目を更新
		m_List.SetSortieState(pushedIndex, iUnitObjectIndex, m_bSortyArray[iUnitObjectIndex]);

		this.UpdateSortieNumDisp();
		this.UpdateDecideButtonDisp();
		// 出撃ユニット数を数える
		int nSortieNum = CalcSortieNum();
		int nListTopIndex = m_List.GetTopIndex();
		//全部よびなおす。
		// 制限部隊数まで出撃したか
		if( IsSortieFull() == true ){
			for( int i = 0;i < m_bSortyArray.Length;i++ ){
				if( m_bSortyArray[i] == false ){
					if( m_bSortyArray[i] == false ){
						int indexForList = i - nListTopIndex;	// リストのどのボタンに対応するか
						if (indexForList < 0) {
							continue;
						}
						m_List.UpdateDeckState(indexForList, i);
					}
				}
			}
		}
		else {
			// When the count falls from at least the limit to below it, the unflagged decks are
			// refreshed again so their buttons follow the new state.
			if (nPreSortieChange >= m_LimitUnitNum && nSortieNum < m_LimitUnitNum) {
				for (int i = 0 ; i < m_bSortyArray.Length; ++i) {
					// 編成されていないデッキは考慮対象外
					if (m_bSortyArray[i] == false) {
						int indexForList = i - nListTopIndex;
						if (indexForList < 0) {
							continue;
						}
						m_List.UpdateDeckState(indexForList, i);
					}
				}
			}
		}
		
		// Advances the tutorial after every toggle while a tutorial is running.
		if( TutorialMainManager.Instance != null  ){
			TutorialMainManager.Instance.gotoNextState();
		}

	}

	private void confirmDeckLimit()
	{
		// Polled every frame in eConfirmAddDeckLimit; closing the window returns to eMain with the
		// blocker and blackboard removed.
		UseGemConfirmWindow.eAnswerState answerState = UseGemConfirmWindow.Instance.GetAnswerState();
		if ( answerState == UseGemConfirmWindow.eAnswerState.eClose)
		{
			m_TouchBlocker.SetActive( false );
			CommonBlackBoardController.Instance.Hide();
			UseGemConfirmWindow.Instance.Close();
			m_State = eState.eMain;
		}
		else if (answerState == UseGemConfirmWindow.eAnswerState.eYes)
		{
			UseGemConfirmWindow.Instance.Close();

			// 未所持なら購入フローを起動する。
			if (UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetAddDeckCost()) {
				// If ryo is below the add-deck cost (for example 40 against 50), the gem shop flow
				// opens instead of the server call.
				m_TouchBlocker.SetActive( true );
				m_GemShopFlow.Open( this.gameObject, m_RyoLabel );
				m_State = eState.eGemShopFlow;
			}
			else {
				m_TouchBlocker.SetActive( true );
				// Otherwise the capacity increase is requested and eWaitAddDeckLimit waits for
				// callbackAddDeck.
				kickAddDeck();
				LoadingIndicater.Instance.Activate( true );
				m_State = eState.eWaitAddDeckLimit;
			}
		}
	}

	private void gemShopFlow()
	{
		// When the shop flow ends, the confirmation reopens so the player decides again with the
		// updated balance.
		m_GemShopFlow.UpdateMain();
		if (m_GemShopFlow.IsEnd())
		{
			this.openDeckLimitInclease();
		}
	}

	private void kickAddDeck()
	{
		// The result is handled in callbackAddDeck.
		GameServer.Player.Increase_Deck_Capacity( callbackAddDeck, GameServer.eRetry.None );
	}
	private void callbackAddDeck( RDHBase rd )
	{
		RDHPlayerIncrease_Deck_Capacity dataRcv = (RDHPlayerIncrease_Deck_Capacity)rd;
		// The indicator is turned off before the error check so that error dialogs are not hidden
		// behind it.
		LoadingIndicater.Instance.Deactivate();
		if (checkDeckError(rd)) {
			// エラー終了
			GlobalData.GetInstance().UpdateDeckExtra(dataRcv.deckExtra);
			return;
		}

		// 以下のようにしているのは Player.Get で得られるデータはセーブや状態取得のために頻繁に取得しているので、↓の部分だけ差し替えたい
		RDHTypes.Player sPlayer = GlobalData.GetInstance().playerGet;
		sPlayer.extraDeckCapacity = dataRcv.extraDeckCapacity;
		GlobalData.GetInstance().playerGet = sPlayer;


		// こちらでも別途保持しているのでセット
		UserDataManager.Instance.GetPlayerDataManager().UpdateDeckCapacity( sPlayer.extraDeckCapacity );

		// 銭数update
		UserDataManager.Instance.GetPlayerDataManager().ryo = dataRcv.limitedRyo + dataRcv.unlimitedRyo;
		
		// The list is rebuilt so that the new deck slot appears.
		m_List.Setup();
		this.UpdateArrowDisp();
		this.updateRyoLabel();

		m_TouchBlocker.SetActive( false );
		CommonBlackBoardController.Instance.Hide();
		LoadingIndicater.Instance.Deactivate();
		LocalSaveDataManager.Instance.Save( 0 );
		
		// Success is shown through the error window with the new deck count; eCommonError returns
		// to eMain once it closes.
		ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.AddDeckSuccess, GameMessage.eKeyword.NUM1, GlobalData.GetInstance().GetDeckNum().ToString()));
		ErrorWindow.Instance.Open();
		m_State = eState.eCommonError;
	}

	/// <summary>
	/// デッキ増量のエラーチェック
	/// </summary>
	/// <param name="rd"></param>
	/// <returns></returns>
	private bool checkDeckError( RDHBase rd )
	{
		if (rd.IsErrorHappened()) { // Cancel系も含めてリトライ扱い
            LoadingIndicater.Instance.Deactivate();
			// A network error opens a Yes/No retry dialog, and eDeckErrorRetry handles the answer.
			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
			arg.m_strText = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_Text );
			arg.m_strSubTitle = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_SubTitle );
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup( arg );
            m_Dialog.Open();
			m_State = BattleUnitSelectManager.eState.eDeckErrorRetry;
			return true;
		}
		
		GameServer.eResult result = rd.GetResult();
		if (result != GameServer.eResult.SUCCESS) {
            LoadingIndicater.Instance.Deactivate();
			// A non-success result shows its message in a single-button dialog and moves to
			// eDeckError.
			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYes;
			arg.m_strText = result.ToMessageString();
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup( arg );
			m_Dialog.Open();
			m_State = eState.eDeckError;
			return true;
		}
		return false;
	}

	private void updateRyoLabel()
	{
		PlayerDataManager playerData = UserDataManager.Instance.GetPlayerDataManager();
		// Shows the current ryo from the player data.
		m_RyoLabel.text = playerData.ryo.ToString();
	}

	private void openDeckLimitInclease()
	{
		// 確認ウインドウ(ジェム消費前に必要なジェム量を確認させる)
		UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eDeckLimitInclease);

		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

		m_State = eState.eConfirmAddDeckLimit;
	}

	private void deckErrorRetry()
	{
		// The dialog must be updated every frame for it to finish; Yes sends the request again and
		// No returns to eMain.
		m_Dialog.UpdateMain();
		if (m_Dialog.IsEnd())
		{
			switch( m_Dialog.GetAnswer() )
			{
			case ConfirmWindow.eAnswer.eYes:
				kickAddDeck();
				LoadingIndicater.Instance.Activate( true );
				m_State = eState.eWaitAddDeckLimit;
				break;
			
			case ConfirmWindow.eAnswer.eNo:	// キャンセルも含む
				// 一旦キャンセル
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
				break;
			}
		}
	}

	//==============================================================
	// local method
	// ロード中
	private void waitLoadTexture()
	{
		// Returns on the first atlas that has not synced, so the check repeats next frame; decks
		// without an atlas are skipped.
		int iMaxDeckNum = GlobalData.GetInstance().GetMaxDeckNum();
		for ( int i = 0; i < iMaxDeckNum; i++ ) {
			if ( m_bTextureLoadArray[i] == false ) { continue; }
			
			if ( DynamicAssetMaker.Instance.Sync( m_AtlasHandleArray[i] ) == false ) {
				// ロード中
				return;
			}
		}

		// Reached only when every requested atlas has synced.
		m_State = eState.eSetup;
	}

	// セットアップ
	private void setup()
	{
		// Buttons and the count label are drawn before the commander cells.
		this.UpdateDecideButtonDisp();
		this.UpdateSortieNumDisp();

		CardData[][] cardData = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		// Makes one pass per visible cell, with the deck index being the top index plus the cell
		// position.
		int iMaxListNum = m_List.GetCellNum();
		// 1列ずつ表示する
		for( int i = 0;i < iMaxListNum;i++ )
		{
			// 列の何番目か
			int iUnitIndex = m_List.GetTopIndex() + i;

			// Cells whose deck data at position i is missing, or whose first card has cardID 0,
			// are left undrawn.
			if( cardData.Length <= i || cardData[i] == null || cardData[i][0] == null || cardData[i][0].cardID == 0 ) {
				continue;
			}

			// 村正の種類
			if (TutorialMainManager.Instance == null && cardData[i][0].managementID == 0) {
				// 中隊は部隊としてカウントしない
				continue;
			}

			// 押されたのは村正の何番目か
			BattleUnitSelectCommanderDispController commanderObject = m_List.GetButtonObject( i );

			// Search mode and battle mode use different cell layouts.
			if( isSearchDisp() == true )	//探索場合の表示
			{
				m_List.SetupCommanderDispSearch( i, iUnitIndex );
			}
			else	//通常時の表示
			{
				m_List.SetupCommanderDispBattle( i, iUnitIndex );
			}

			commanderObject.UpdateData( cardData[i] );
			UIAtlas[] AtlasArray = DynamicAssetMaker.Instance.GetAtlasArray( m_AtlasHandleArray[i] );
			m_List.UpdateAtlas( i, iUnitIndex );
		}

		// The fade-out runs only if a fade-in has finished, for example after returning from unit
		// editing.
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
		{
			LoadAnimManager.Instance.FadeOut();
		}
        // Turns off the indicator that LoadCommanderAtlas turned on.
        LoadingIndicater.Instance.Deactivate();
		m_State = eState.eMain;
	}

	private void waitConfirmSortie()
	{
		// Polled each frame while the sortie confirmation is open.
		ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
		if( answer == ConfirmWindow.eAnswer.eYes )
		{
			m_TouchBlocker.SetActive( true );
			ConfirmWindow.Instance.Close();
			// The tutorial goes straight to helper selection without any server request.
			if( TutorialMainManager.Instance != null  ){
				m_NextAnswer = eAnswer.eSelectHelper;
				m_State = eState.eWaitLoadAnim;
				LoadAnimManager.Instance.FadeIn();
				
				TutorialMainManager.Instance.gotoNextState();
			}
			else if( BattleEntryInfo.isEntry == false ){
				// Not yet entered: decks are saved first, and CallbackSetDecks overwrites the
				// state on success or error.
				KickSetDecks();
				m_State = eState.eWaitLoadAnim;
			}
			else{
				// もうエントリー済み
				if (GlobalData.GetInstance().tempBattleEntryInfo.vsCPU)
				{
					// Already entered for a CPU battle, so the transition runs without resending
					// decks.
					TransitionVsCPU();
				}
			}


		}
		else if( answer == ConfirmWindow.eAnswer.eNo )
		{
			// No cancels the sortie and returns to eMain with the blocker and blackboard removed.
			m_TouchBlocker.SetActive( false );
			ConfirmWindow.Instance.Close();
			m_State = eState.eMain;
			CommonBlackBoardController.Instance.Hide();
		}
	}

	// 出撃処理中
	private void setSortie()
	{
		// Returns to eMain once the request queue is empty, leaving CallbackEntryField's answer
		// for the owner.
		if( GameServer.IsCalcRequest() == false )
		{
			m_State = eState.eMain;
		}
	}

	// 汎用エラー
	private void commonError()
	{
		// The window is closed when its button is pressed; the state returns to eMain only after
		// it has fully closed.
		if( ErrorWindow.Instance.IsPushButton() == true )
		{
			CommonBlackBoardController.Instance.Hide();
			ErrorWindow.Instance.Close();
		}

		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			m_TouchBlocker.SetActive( false );
			m_State = eState.eMain;
		}
	}

	// ターン待ち
	private void waitTween()
	{
		// A single-frame hop to the staged state.
		m_State = m_NextState;
	}

	// ロード待ち
	private void waitLoadAnim()
	{
		// The staged answer is released only after the fade-in completes, so the owner switches
		// screens behind a full fade.
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
		{
			m_Answer = m_NextAnswer;
			m_State = eState.eMain;
		}
	}

	// アトラス破棄
	void deleteAtlas()
	{
		// 同じアトラスを二重に破棄しないように、ハンドルをまとめてから破棄する
		List<uint> handleList = new List<uint>();
		// Several decks can share a handle; for example, handles [5,5,MaxValue] destroy handle 5
		// once. Every handle is reset to MaxValue, so a second call destroys nothing.
		for (int i = 0 ; i < m_AtlasHandleArray.Length ; ++i)
		{
			if (m_AtlasHandleArray[i] != uint.MaxValue)
			{
				if (!handleList.Contains(m_AtlasHandleArray[i]))
				{
					handleList.Add(m_AtlasHandleArray[i]);
				}
				m_AtlasHandleArray[i] = uint.MaxValue;
			}
		}
		foreach (uint handle in handleList)
		{
			DynamicAssetMaker.Instance.DestroyAsset(handle);
		}
		for( int i = 0;i < m_bTextureLoadArray.Length;i++ )
		{
			m_bTextureLoadArray[i] = false;
		}
	}

	/// <summary>
	/// 探索か否かを問う関数
	/// </summary>
	/// <returns></returns>
	private bool isSearchDisp(){
		// Search mode means the search manager has selected data.
		return ( UserDataManager.Instance.GetSearchManager().GetSelectedData() != null );
	}
	/*探索用メソッド*/
	private void playSearchScroll(){
		// The middle text of the scroll is built from the search's name, a fixed NUM1 of 1, and
		// its first subtitle.
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		SearchParam.Element element = SearchParam.Get( data.eID );
		Dictionary<GameMessage.eKeyword,string> key_pairs = new Dictionary<GameMessage.eKeyword, string>();
		key_pairs.Add( GameMessage.eKeyword.STR1, element.m_Name );	
		key_pairs.Add( GameMessage.eKeyword.NUM1, 1.ToString() );		//固定値「必要兵数の下限」です
		key_pairs.Add( GameMessage.eKeyword.STR2, element.m_SubTitle[0] );
		string beginText = GameMessage.Get( GameMessage.eID.SearchText_Start_Scroll, key_pairs );
		// The forward and end texts are empty; only the middle text is shown.
		ScrollDirectionController.Instance.SetForwardText( string.Empty, -355.0f );
		ScrollDirectionController.Instance.SetMiddleText( beginText, -190.0f, new Color[0] );
		ScrollDirectionController.Instance.SetEndText( string.Empty, -15.0f );
		ScrollDirectionController.Instance.SetTextState( ScrollDirectionController.eTextState.eSearchStart );
		ScrollDirectionController.Instance.SetPos( new Vector3( 0.0f, 195.0f, 0.0f ) );
		ScrollDirectionController.Instance.Begin( true, 280.0f );
		
		//SE
		SoundManager.Instance.PlaySe(44, 1.0f, 1.0f);	// スクロール全般SE
	}
	
	private void updateWaitSearchScroll(){
		
		ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();
		// When the scroll pauses, the character window asks the player to confirm the search.
		if( answer == ScrollDirectionController.eAnswer.ePauseOn ){
			m_CharaWindow = CastleCharaWindowController.Instance;
			m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eSearchStartConfirm, false );
			m_CharaWindow.SetMessage( GameMessage.Get( GameMessage.eID.SearchText_Start_Text1 ), CharaMessageParam.eEmission.eHappy, false );
			m_CharaWindow.Disp( clsCommonDefine.eLayer.NguiHeightGame );

			m_State = eState.eWaitConfirmSearch;
		}
	}
	
	private void updateConfirmSearch(){
		
		// While the window is opening or closing, only its animation is advanced.
		if( m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpening || m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClosing ){
			m_CharaWindow.UpdateMain();
			return;
		}
		
		CastleCharaWindowController.eAnswer answer = m_CharaWindow.GetAnswer();
		switch( answer ){
		// Closing resumes the scroll and returns to eMain.
		case CastleCharaWindowController.eAnswer.eClose:
			ScrollDirectionController.Instance.PauseOff();
			m_CharaWindow.Hide();
			CommonBlackBoardController.Instance.Hide();
			m_TouchBlocker.SetActive( false );

			m_State = eState.eMain;
			break;

		// Starting saves the decks first; callbackSearchDecks then issues Search.Start.
		case CastleCharaWindowController.eAnswer.eSearchStart:
			ScrollDirectionController.Instance.PauseOff();
			m_CharaWindow.Hide();
			LoadingIndicater.Instance.Activate( true );
			
			this.kickSearchDecks();
			m_State = eState.eWaitSearchDecks;
			break;
		}
	}
	
	private void updateSearchStarted(){
		// Once the start message is closed, the screen fades and returns eReturn; the blocker
		// stays up until the owner leaves.
		if( ErrorWindow.Instance.IsPushButton() == true ){
			CommonBlackBoardController.Instance.Hide();
			ErrorWindow.Instance.Close();
		}
		
		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ){
			m_TouchBlocker.SetActive( true );
			ConfirmWindow.Instance.Close();
			LoadAnimManager.Instance.FadeIn();
			
			m_NextAnswer = eAnswer.eReturn;
			m_State = eState.eWaitLoadAnim;
		}

	}
	
	private void resetSelectedSearch(){
		// Clears both the selected search data and the search table's id.
		UserDataManager.Instance.GetSearchManager().ResetSelectedData();
		SearchTableManager.ResetSearchID();
	}

	private void startSearch(){
		// Picks the last flagged deck among the current deck count; for example, flags [T,F,T]
		// give 2, and -1 when none is flagged.
		int nSortieNum = GlobalData.GetInstance().GetDeckNum();
		int nSortieIndex = -1;
		
		// 一応選ばれた1部隊を探す
		for( int i = 0;i < nSortieNum;i++ )
		{
			if( m_bSortyArray[i] == true )
			{
				nSortieIndex = i;
			}
		}

		this.kickSearchStart( nSortieIndex );
	}

	// 出撃フラグの初期化
	private void setupSortieArray()
	{
		// Sets the flag for each saved index; -1 and unmatched values set nothing, and flags that
		// are already true are not cleared. For example, saved [0,2] gives flags [T,F,T,...].
		int[] iSortieIDArray = UserDataManager.Instance.GetPlayerDataManager().selectedUnitIDArray;
		for( int i = 0;i < m_bSortyArray.Length;i++ )
		{
			for(int j = 0;j < iSortieIDArray.Length;j++ )
			{
				if( i == iSortieIDArray[j] )
				{
					m_bSortyArray[i] = true;
				}
			}
		}
	}

	private int getSearchSortieIndex(){
		// Returns the first flagged deck; for example, [F,T,T] gives 1, and -1 when none is
		// flagged.
		int nSortieNum = GlobalData.GetInstance().GetDeckNum();
		int nSortieIndex = -1;
		
		// 一応選ばれた1部隊を探す
		for( int i = 0;i < nSortieNum;i++ )
		{
			if( m_bSortyArray[i] == true )
			{
				nSortieIndex = i;
				break;
			}
		}
		return nSortieIndex;
	}

	private void kickSearchDecks(){
		// The deck contents are sent before the search is started, using the same packing as
		// battle entry.
		RDHTypes.Deck[] units = this.CreateSortieDeckCardArray();
		GameServer.Commander.Setdecks( this.callbackSearchDecks,
									  units, 
									  GameServer.eRetry.None );
	}

	private void callbackSearchDecks( RDHBase rd ){
		// On error, checkSearchError has already shown a message and set eCommonError.
		if( this.checkSearchError( rd ) == true ){ return; }
		int nSortieIndex = this.getSearchSortieIndex();
		this.kickSearchStart( nSortieIndex );									
		m_State = eState.eWaitStart;
	}
										   
	private void kickSearchStart( int iSortieIndex ){
		SearchData data = UserDataManager.Instance.GetSearchManager().GetSelectedData();
		RDHTypes.SearchStartData sendData  = new RDHTypes.SearchStartData();
		// Sends the selected search's id as an int together with the chosen deck index.
		sendData.search_id = (int)data.eID;
		sendData.deck_id = iSortieIndex;
		GameServer.Search.Start( this.callbackSearchStart, sendData, GameServer.eRetry.None );
	}
	
	private void callbackSearchStart( RDHBase rd ){
		if( this.checkSearchError( rd ) == true ){ return; }
		var sManager = UserDataManager.Instance.GetSearchManager();
		// Kept for searchStarted, which runs only after the save upload callback.
		m_searchStart = ( RDHSearchStart )rd;
		var sData = m_searchStart.startResult;
		sManager.Start( sData );

		// Saved locally first, then uploaded with dialog retries; eWaitSaveUpload waits for
		// callbackPlayerSave.
		LocalSaveDataManager.Instance.Save( 0 );
		this.kickPlayerSave();

		m_State = eState.eWaitSaveUpload;
	}

	private void kickPlayerSave() {
		GameServer.Player.SaveParam param = new GameServer.Player.SaveParam();
		param.data = UserDataManager.Instance.ExportJson(false);
		GameServer.Player.Save( callbackPlayerSave, param, GameServer.eRetry.DialogRetryAll );
	}

	private void callbackPlayerSave( RDHBase rd ){
		if( this.checkSearchError( rd ) == true ){ return; }
		// The start message appears only after the upload has succeeded.
		this.searchStarted();
	}

	private void searchStarted(){
		LoadingIndicater.Instance.Deactivate();
		SearchManager sManager = UserDataManager.Instance.GetSearchManager();
		RDHTypes.SearchScheduleData sData = m_searchStart.startResult;
		// The message contains the return text derived from the search id and the count in the
		// start result.
		string text = GameMessage.Get( GameMessage.eID.SearchText_Started_Text, GameMessage.eKeyword.STR1, sManager.GetReturnStr( (SearchParam.eID)sData.search_id, sData.count ) );
		ErrorWindow.Instance.SetText( text );
		ErrorWindow.Instance.Open();
		m_State = eState.eSearchStarted;
	}
	

	private bool checkSearchError( RDHBase rd ){
		// A network error shows the response's network message; a non-success result shows its
		// result message. Both turn off the indicator and go to eCommonError.
		if( rd.IsErrorHappened() == true ){
			LoadingIndicater.Instance.Deactivate();
			ErrorWindow.Instance.SetText( rd.GetNetErrorMsg() );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;
			return true;
		}
		
		GameServer.eResult result = rd.GetResult();
		if( result != GameServer.eResult.SUCCESS ){
			LoadingIndicater.Instance.Deactivate();
			ErrorWindow.Instance.SetText( result.ToMessageString() );
			ErrorWindow.Instance.Open();
			m_State = eState.eCommonError;
			return true;
		}

		return false;
	}


}
