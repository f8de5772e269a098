/*
 * Shows the end-of-battle result window. SetResult fills it from the server response: it picks the
 * result and army sprites, sets the ryo, kome and EXP gauges, spawns up to ten reward card icons
 * and passes the top ranking to the rank list. A small state machine in m_DispState then drives
 * it. eWait holds until the card scale tweens end, eDesc animates the gauges once JustOpen has
 * armed them, ePersonal forwards rank-list choices to the unit detail window, and eCommanderDetail
 * waits for the commander detail view to report back. The return button is greyed and loses its
 * collider in SetResult, and is enabled again when the gauge animation ends, or in JustOpen when
 * there is none. Delete destroys the spawned icons and resets the counters between results.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultWindow : CommonWindowController
{
	/// <summary>
	/// Cap on spawned reward icons; the layout below fits exactly two rows of five.
	/// </summary>
	private const int UNITICON_MAX = 10;
	private const int REWARD_INDEX_RYO = 3;
	private const int REWARD_INDEX_KOME = 7;
	private const int REWARD_INDEX_CARD_LIST = 8;

	private const float REWARD_RYO_CPU_POS_Y = 140.0f;
	private const float REWARD_RYO_DEFAULT_POS_Y = -40.0f;
	/// <summary>
	/// The first icon sits at x = -196 and each next one moves 98 to the right, so the fifth lands
	/// at 196 and the sixth wraps to a second row.
	/// </summary>
	private const float UNITICON_START_POS_X = -196.0f;
	private const float UNITICON_WIDTH = 98.0f;


	/// <summary>
	/// Not const because SetResult sets it to 0.50 or 0.75 seconds for each result, depending on
	/// how many levels are gained.
	/// </summary>
	private float ANIMATION_TIME_REWARD = 0.50f;

	private readonly string SPRITENAME_TAB_YELLOW = "UI_main_window_menu_tab02";		//黄色タブ
	private readonly string SPRITENAME_TAB_BLACK = "UI_main_window_menu_tab03";		//黒色タブ

	/// <summary>
	/// eNone and eWait are negative so that eDesc (0) and ePersonal (1) can be used directly as
	/// indices into m_DispRoot in ChangeState.
	/// </summary>
	public enum eDispState
	{
		eNone = -2,
		eWait = -1,
		eDesc,
		ePersonal,
		eCommanderDetail,
	}

	public enum eAnswer
	{
		eNone = 0,
		eEast,
		eWest,
		eInfo,
		eInvite,
		eCancel,
		eClose,
	};

	private eAnswer m_Answer;
	/// <summary>
	/// The response stores the result as an int; this casts it back to the server enum.
	/// </summary>
	public GameServer.eBattleResult GetResult
	{
		get
		{
			return (GameServer.eBattleResult)m_param.result;
		}
	}

	/// <summary>
	/// Set to true when the ranking tab opens the unit detail window and hides this one; cleared by
	/// UpdateData and SetResult.
	/// </summary>
	public bool dispUnitDetail{ get; set; }

	public eDispState dispState
	{
		get { return m_DispState; }
	}

	public UISprite m_spriteBaseFrame;
	public UISprite m_spriteBaseTitleFrame;
	public UISprite m_spriteBaseTitle;
	public UISprite m_spriteBaseDetail;
	public UISprite m_spriteCardBLight;

	public UILabel m_labelTitle;		//合戦名
	public UILabel m_labelTitleShadow;
	public UILabel m_labelDetailTitle;
	public UISprite m_spriteDetailBack;
	public UISprite m_spriteTitleBG;
	public UISprite m_spriteCoprsL;
	public UISprite m_spriteCoprsR;
	public UISprite m_spriteResult;
	public UIButton m_buttonReplay;
	public UIButton m_buttonReturn;
	public UIButton m_buttonUpdate;

	public GameObject m_UnitIconPrefab;

	public GameObject[] m_DispRoot;

	public GameObject m_SelectButton;
	public GameObject m_BattleTitle;
	public GameObject m_ResultTitle;

	public GameObject[]	m_DetailItems;

	public UILabel[] m_detail;

	public UILabel m_labelEmpty;
	public UIButton[] m_TabButtons;	//個人/隊表示切り替えボタン
	public UILabel[] m_TabLabels;	//タブのラベル
	public UISprite[] m_TabSprite;	//タブのスプライト

	public GameObject m_LeadObject;
	public CommonGageController m_GageRyo;	//銭ゲージ
	public UILabel m_LabelRyoNum;			//銭数値
	public UILabel m_LabelRyoAddNum;		//増加銭数値
	public CommonGageController m_GageKome;	//米ゲージ
	public UILabel m_LabelKomeNum;			//米数値
	public UILabel m_LabelKomeAddNum;		//増加米数値
	public CommonGageController m_GageEXP;	//経験値ゲージ
	public UILabel m_LabelLVNum;			//レベル数値
	public UILabel m_LabelEXPNum;			//増加経験値数値
	public GameObject m_objLvUp;

	public ResultRankListController m_RankListController;
	public GameObject m_TouchBlocker;
	public GameObject m_TouchAnyWhere;
	private BattleResultWindow.eDispState m_DispState = BattleResultWindow.eDispState.eNone;
	/// <summary>
	/// Last response passed to SetResult; UpdateRewardGageAnim reads its rewardExp to decide
	/// whether to animate EXP.
	/// </summary>
	private RDHBattleGetresult.ResponseParam m_param;
	/// <summary>
	/// Spawned icon components and the card data behind them; the same index in both arrays refers
	/// to the same card.
	/// </summary>
	private UnitIcon[] m_GetCardList;
	private RDHTypes.DeckCard[] m_GetCards;

	// 報酬アニメーション用
	private float m_RewardAnimationTime;
	private int m_CurrentLv;
	private int m_NextLv;
	private int m_CurrentRyoNum;
	private int m_NextRyoNum;
	private int m_CurrentKomeNum;
	private int m_NextKomeNum;
	private int m_CurrentEXPNum;
	private int m_NextEXPNum;
	private bool m_bRewardAnimate;
	private bool m_bIncreaseAnimation;

	public void UpdateData( RDHTypes.BattleRegulation regulation )
	{
		m_labelTitle.text = regulation.name;		//合戦名
		m_labelTitleShadow.text = regulation.name;
		dispUnitDetail = false;
	}
	/// <summary>
	/// Only the main title label changes here; the shadow label keeps its previous text.
	/// </summary>
	public void SetResultForMini( bool end )
	{
		m_labelTitle.text = end ? "合戦が終了しました" : "合戦は継続中です";
	}

	private readonly int[] MEMBERS_TBL =
		{
		1000,
		1005,
		3001,
		4005,
		5001,
		6000,
		6005,
		7001,
		8001,
		9000,
		9004,
		9005,
		10001,
		11001,
		12001,
		12003,
		12004,
		13002,
		13003,
		13004,
		14000,
		15000,
		15002,
		15003,
		15004,
		15005,
		16002,
		16003,
		17002,
		17003,
		18002,
		18003,
		19001,
		19002,
		21003,
		28003,
		28004,
		44001,
		54005,
		59001,
		62004,
		64003,
		65003,
		68003,
		69004,
		71000,
	};

	/// <summary>
	/// Picks an entry from MEMBERS_TBL at random; it is used only by the fill loop in SetResult.
	/// </summary>
	private int GetTempUnitID()
	{
		int idx = Random.Range( 0, MEMBERS_TBL.Length - 1 );
		return MEMBERS_TBL[idx];
	}

	/// <summary>
	/// Builds the whole window from one response and ends by switching to eWait when a gain
	/// animation is pending, or to eDesc otherwise.
	/// </summary>
	public void SetResult( RDHBattleGetresult.ResponseParam param )
	{//比較結果受け取り
		m_DispState = eDispState.eNone;

		// A null or empty drop list is replaced with an empty array so the length reads further
		// down see zero.
		if( param.dropCommanders == null || param.dropCommanders.Length == 0 ) {
			int num = 0;
			param.dropCommanders = new RDHTypes.DeckCard[num];
			for( int cnt = 0; cnt < num; cnt++ ) {
				param.dropCommanders[cnt] = new RDHTypes.DeckCard();
				param.dropCommanders[cnt].cardId = GetTempUnitID();
				param.dropCommanders[cnt].level = Random.Range( 1, 100 );
				param.dropCommanders[cnt].date = System.DateTime.Now;
			}
		}
		m_param = param;
		dispUnitDetail = false;

		// CPU battles hide both tab buttons and get a default title when the regulation has no
		// name.
		if( BattleEntryInfo.vsCPU ) {
			m_TabButtons[0].gameObject.SetActive( false );	//COM戦は個人/隊表示ボタン非表示
			m_TabButtons[1].gameObject.SetActive( false );
			if( BattleEntryInfo.regulation.name == null || BattleEntryInfo.regulation.name == string.Empty ) {
				BattleEntryInfo.regulation.name = "CPU合戦　１";		//合戦名
			}
		} else {
			m_TabButtons[0].gameObject.SetActive( true );
			m_TabButtons[1].gameObject.SetActive( true );
		}

		// Win and Lose use a 144-wide result sprite with the army sprites at ±110; any other
		// result uses a 256-wide sprite, so the armies move out to ±166.
		if( param.result == ( int )GameServer.eBattleResult.Win ) {//戦闘結果
			m_spriteResult.spriteName = "UI_battle_result_00";	//戦闘結果
			m_spriteResult.transform.localScale = new Vector3( 144.0f, 80.0f, 0.0f );
			m_spriteResult.transform.localPosition = new Vector3( 0.0f, 17.0f, 0.0f );
			m_spriteCoprsL.transform.localPosition = new Vector3( -110.0f, 17.0f, 0.0f );
			m_spriteCoprsR.transform.localPosition = new Vector3( 110.0f, 17.0f, 0.0f );
		} else if( param.result == ( int )GameServer.eBattleResult.Lose ) {
			m_spriteResult.spriteName = "UI_battle_result_01";	//戦闘結果
			m_spriteResult.transform.localScale = new Vector3( 144.0f, 80.0f, 0.0f );
			m_spriteResult.transform.localPosition = new Vector3( 0.0f, 17.0f, 0.0f );
			m_spriteCoprsL.transform.localPosition = new Vector3( -110.0f, 17.0f, 0.0f );
			m_spriteCoprsR.transform.localPosition = new Vector3( 110.0f, 17.0f, 0.0f );
		} else {
			// For a result that is neither win nor lose, the sprite depends only on whether reason
			// is zero.
			if ( param.reason == 0 ) {
				m_spriteResult.spriteName = "UI_battle_result_04";	//戦闘結果
			} else {
				m_spriteResult.spriteName = "UI_battle_result_02";	//戦闘結果
			}
			m_spriteResult.transform.localScale = new Vector3( 256.0f, 80.0f, 0.0f );
			m_spriteResult.transform.localPosition = new Vector3( 0.0f, 17.0f, 0.0f );
			m_spriteCoprsL.transform.localPosition = new Vector3( -166.0f, 17.0f, 0.0f );
			m_spriteCoprsR.transform.localPosition = new Vector3( 166.0f, 17.0f, 0.0f );
		}

		// Both flank sprites show the army of the side the player entered on.
		if( BattleEntryInfo.battleEntrySide == ( int )GameServer.eSide.East ) {
			m_spriteCoprsL.spriteName = "UI_battle_army_00";
			m_spriteCoprsR.spriteName = "UI_battle_army_00";
		} else {
			m_spriteCoprsL.spriteName = "UI_battle_army_01";
			m_spriteCoprsR.spriteName = "UI_battle_army_01";
		}

		// The return button is greyed and its collider disabled; UpdateRewardGageAnim or JustOpen
		// restores it.
		UISprite[] spList = m_buttonReturn.GetComponentsInChildren<UISprite>();
		foreach( UISprite sp in spList ) {
			sp.color = Color.gray;
		}
		m_buttonReturn.GetComponent<BoxCollider>().enabled = false;

		m_labelTitle.text = BattleEntryInfo.regulation.name;		//合戦名
		m_labelTitleShadow.text = BattleEntryInfo.regulation.name;

		//合戦名の背景を文字列の長さに合わせて調整
		m_spriteTitleBG.transform.localScale = new Vector2( m_labelTitle.relativeSize.x * m_labelTitle.transform.localScale.x + 64.0f, m_spriteTitleBG.transform.localScale.y );

		int prm;

		// 最後の統計情報以外の名目を消す
		foreach( GameObject obj in m_DetailItems ) {
			obj.SetActive( false );
		}

		m_DetailItems[8].SetActive( true );

		//レベルアニメ用のデータ取得
		m_CurrentLv = UserDataManager.Instance.GetPlayerDataManager().level;

		// With no EXP reward the target level equals the current one, so the level-up branch in
		// UpdateRewardGageAnim can never fire.
		if( param.rewardExp == 0 ) {
			m_NextLv = m_CurrentLv;
		} else {
			m_NextLv = param.lv;
		}
		m_LabelLVNum.text = m_CurrentLv.ToString();

		LevelParam.Element level_element = LevelParam.Get( m_CurrentLv );

		long Nowzeni = UserDataManager.Instance.GetPlayerDataManager().zeni;
		// Negative stored totals are clamped to zero so the gauges start from an empty bar.
		if( Nowzeni <= 0 ) {
			Nowzeni = 0;
		}
		long Nowkome = UserDataManager.Instance.GetPlayerDataManager().kome;
		if( Nowkome <= 0 ) {
			Nowkome = 0;
		}
		// m_NextRyoNum still holds the target from the previous SetResult call; Delete resets it
		// to zero. The gain is animated unless the player's zeni already equals that old non-zero
		// target, for example a previous target of 1250 and a current zeni of 1250.
		if( Nowzeni == 0 || m_NextRyoNum != Nowzeni ) {
			// Only a zero resultCode animates gains. Targets are the current value plus drop and
			// reward: zeni 1000 with drop 50 and reward 200 gives a target of 1250 and the label
			// "+250".
			if( param.resultCode == 0 ) {
				m_bIncreaseAnimation = true;
				m_CurrentRyoNum = (int)Nowzeni;
				m_NextRyoNum = (int)Nowzeni + (param.dropZeni + param.rewardZeni);
				m_CurrentKomeNum = (int)Nowkome;
				m_NextKomeNum = (int)Nowkome + (param.dropKome + param.rewardKome);
				m_CurrentEXPNum = UserDataManager.Instance.GetPlayerDataManager().exp;
				m_NextEXPNum = param.exp;

				//初期ゲージ設定
				m_GageRyo.AdjustSize( (float)m_CurrentRyoNum / (float)level_element.trade_max );
				m_LabelRyoNum.text = m_CurrentRyoNum.ToString();
				m_LabelRyoAddNum.text = "+" + (param.dropZeni + param.rewardZeni).ToString();
				m_GageKome.AdjustSize( (float)m_CurrentKomeNum / (float)level_element.food_max );
				m_LabelKomeNum.text = m_CurrentKomeNum.ToString();
				m_LabelKomeAddNum.text = "+" + (param.dropKome + param.rewardKome).ToString();
				// The EXP bar shows progress within the current level: with a level base of 100,
				// exp_next of 50 and current EXP of 120, it fills to (120-100)/50 = 0.4.
				m_GageEXP.AdjustSize( (float)(m_CurrentEXPNum - level_element.exp) / (float)level_element.exp_next );
				m_LabelLVNum.text = m_CurrentLv.ToString();
				m_LabelEXPNum.text = "+" + param.rewardExp.ToString();

				// A gain of two or more levels (for example 5 to 7) stretches the gauge animation
				// to 0.75 s so each level-up stays visible.
				if( m_NextLv >= m_CurrentLv + 2 ) {
					//レベルが2以上差があった場合はアニメ時間伸ばす
					ANIMATION_TIME_REWARD = 0.75f;
				} else {
					ANIMATION_TIME_REWARD = 0.50f;
				}

				m_bRewardAnimate = false;
				m_RewardAnimationTime = 0;

				// Cleared here so it can be rebuilt below; the card branch repopulates it only
				// when new icons are spawned.
				m_GetCards = null;
			} else {
				m_bIncreaseAnimation = false;

				m_GageRyo.AdjustSize( (float)Nowzeni / (float)level_element.trade_max );
				m_GageKome.AdjustSize( (float)Nowkome / (float)level_element.food_max );
				m_LabelRyoNum.text = Nowzeni.ToString();
				m_LabelRyoAddNum.text = string.Empty;
				m_LabelKomeNum.text = Nowkome.ToString();
				m_LabelKomeAddNum.text = string.Empty;
				m_LabelEXPNum.text = "+0";
			}
		} else {
			m_bIncreaseAnimation = false;

			m_GageRyo.AdjustSize( (float)Nowzeni / (float)level_element.trade_max );
			m_GageKome.AdjustSize( (float)Nowkome / (float)level_element.food_max );
			m_LabelRyoNum.text = Nowzeni.ToString();
			m_LabelRyoAddNum.text = string.Empty;
			m_LabelKomeNum.text = Nowkome.ToString();
			m_LabelKomeAddNum.text = string.Empty;
			m_LabelEXPNum.text = "+0";
		}

		m_spriteCardBLight.enabled = false;

		//戦闘報酬のカード演出
		int rewardNum = param.rewardCommanders != null ? param.rewardCommanders.Length : 0;
		int dropNum = param.dropCommanders != null ? param.dropCommanders.Length : 0;
		// Icons are built only for a zero resultCode, at least one card, and no icons left over
		// from a previous call. The empty label appears only when no icons exist at all.
		if( param.resultCode != 0 || rewardNum + dropNum == 0 || m_GetCardList != null ) {
			if( m_GetCardList == null || m_GetCardList.Length == 0 ) {
				m_labelEmpty.gameObject.SetActive( true );
			}
		} else {
			m_labelEmpty.gameObject.SetActive( false );

			// Reward commanders come first and drops after, so the clicked icon index maps
			// straight into this array.
			m_GetCards = new RDHTypes.DeckCard[rewardNum + dropNum];
			int count = 0;
			for( prm = 0; prm < rewardNum; prm++ ) {
				m_GetCards[count++] = param.rewardCommanders[prm];
			}
			for( prm = 0; prm < dropNum; prm++ ) {
				m_GetCards[count++] = param.dropCommanders[prm];
			}

			//レアカードがあった場合にエフェクト追加
			if( rewardNum > 0 ) {
				m_spriteCardBLight.enabled = true;
			}

			//最大数表示固定なのでForは最大数
			if( count <= UNITICON_MAX ) {
				m_GetCardList = new UnitIcon[count];
			} else {
				m_GetCardList = new UnitIcon[UNITICON_MAX];
			}

			float posX = UNITICON_START_POS_X;
			float posY = -95.0f;

			//戦闘報酬のカード生成
			for( int i = 0; i < count; i++ ) {
				if( i >= UNITICON_MAX ) {
					break;
				}

				CardData card = new CardData( m_GetCards[i] );

				GameObject obj = Instantiate( m_UnitIconPrefab ) as GameObject;
				obj.transform.parent = m_DetailItems[REWARD_INDEX_CARD_LIST].transform;
				obj.transform.localPosition = new Vector3( posX, posY, -5.0f );
				// OnClickCardList identifies the clicked card by parsing this name, so the two
				// must stay in step.
				obj.name = "UnitIcon" + i;
				// Each icon's scale tween starts 0.15 s after the previous one; icon 3 waits 0.45
				// s. eWait and OnClickAnyWhere block until every tween has finished.
				obj.GetComponent<TweenScale>().forwardDelay = ((float)i) * 0.15f;
				obj.GetComponent<TweenScale>().Reset();
				obj.GetComponent<TweenScale>().Play( true );
				// UIButtonMessage sends the click back to this window, which handles it in
				// OnClickCardList.
				obj.GetComponent<UIButtonMessage>().target = base.gameObject;
				m_GetCardList[i] = obj.GetComponent<UnitIcon>();
				m_GetCardList[i].gameObject.SetActive( true );
				m_GetCardList[i].Set( card );

				posX += UNITICON_WIDTH;
				if( posX > 196.0f ) {
					posX = UNITICON_START_POS_X;
					posY = -185.0f;
				}
			}
		}

		// Takes at most the first three ranking entries and stops at the first player with no unit
		// in the battle.
		if( param.ranking != null ) {
			int unitCount = param.ranking.Length;
			if( unitCount > 3 ) {
				unitCount = 3;
			}

			List<BattleUnit> unitList = new List<BattleUnit>();
			List<int> scoreList = new List<int>();
			List<int> rankingIDList = new List<int>();

			bool isRankingUnit = false;
			for( int i = 0; i < unitCount; i++ ) {
				int playerid = param.ranking[i].playerId;
				int score = param.ranking[i].score;
				int rankingID = param.ranking[i].id;
				if( playerid == BattleMainManager.Instance.playerID ) {
					isRankingUnit = true;
				}
				if( BattleMainManager.Instance.GetUnitManager().GetUnit( playerid ) == null ) {
					break;
				}
				BattleUnit unit = BattleMainManager.Instance.GetUnitManager().GetUnit( playerid )[0];
				unitList.Add( unit );
				scoreList.Add( score );
				rankingIDList.Add( rankingID );
			}

			// If the local player is not in the top three, their own entry is searched for further
			// down and appended as an extra row.
			if( !isRankingUnit ) {
				for( int i = 3; i < param.ranking.Length; i++ ) {
					if( param.ranking[i].playerId == BattleMainManager.Instance.playerID ) {
						BattleUnit unit = BattleMainManager.Instance.GetUnitManager().GetUnit( param.ranking[i].playerId )[0];
						unitList.Add( unit );
						scoreList.Add( param.ranking[i].score );
						rankingIDList.Add( param.ranking[i].id );
						break;
					}
				}
			}

			m_RankListController.SetRankDataArray( unitList.ToArray(), scoreList.ToArray(),rankingIDList.ToArray() );
		}
		// Called even when there is no ranking data, so the rank list always finishes its setup.
		m_RankListController.AfterSetup();

		if( m_bIncreaseAnimation ) {
			//報酬系のアニメが終わるまで出力を待機させる
			ChangeState( eDispState.eWait );
		} else {
			//待機演出が入らないパターンは通常の出力をする
			ChangeState( eDispState.eDesc );
		}
	}

	/// <summary>
	/// Does nothing until the display roots are assigned; each state is polled once per frame.
	/// </summary>
	protected override void UpdateMain()
	{
		if( m_DispRoot == null || m_DispRoot.Length < 1 )
			return;

		switch( m_DispState ) {
		case eDispState.eWait:
			{
				//カード演出が終わるまで待機
				if( m_GetCardList != null ) {
					for( int i = 0; i < m_GetCardList.Length; i++ ) {
						if( m_GetCardList[i].GetComponent<TweenScale>().enabled == true ) {
							return;
						}
					}
				}
				//個人ボタンの光演出表示
				if( m_LeadObject.activeSelf == false ) {
					m_LeadObject.SetActive( true );
					m_LeadObject.GetComponent<TweenAlpha>().Play( true );
				}
			}
			break;
		case eDispState.eDesc:
			{
				// m_bRewardAnimate is armed by JustOpen and cleared by UpdateRewardGageAnim when
				// the animation reaches the end.
				if( m_bRewardAnimate == true ) {
					UpdateRewardGageAnim();
				}
			}
			break;
		case eDispState.ePersonal:
			// Rank list input is processed only while the personal panel is visible. Choosing a
			// deck hides this window and opens the unit detail window for the selected unit.
			if( m_DispRoot[1].gameObject.activeSelf == true ) {
				m_RankListController.AfterUpdateMain();
				ResultRankListController.eAnswer out_answer = m_RankListController.GetAnswer();
				switch( out_answer ) {
				case ResultRankListController.eAnswer.eDeckDetail:
					{
						BattleUnit unit = m_RankListController.SeletedUnit;
						if( unit != null ) {
							BattleMainManager.Instance.m_UnitDetailWindow.gameObject.SetActive( true );
							BattleMainManager.Instance.m_UnitDetailWindow.UpdateInfo( unit, true );
							BattleMainManager.Instance.m_UnitDetailWindow.Open();

							gameObject.SetActive( false );
							dispUnitDetail = true;
						}
					}
					break;
				}
			}
			break;
		case eDispState.eCommanderDetail:
			// When commander detail reports back, the window returns from its raised position to
			// the origin at z -11 and the tabs are reset through eDesc.
			switch( CommanderDetailController.Instance.GetAnswer() ) {
			case CommanderDetailController.eAnswer.eBack:
				CommanderDetailController.Instance.Hide();
				BattleMainManager.Instance.m_resultWindow.transform.localPosition = new Vector3( 0.0f, 0.0f, -11.0f );
				ChangeState( eDispState.eDesc );
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Progress = (elapsed - 0.3) / duration, clamped to 0..1, so nothing moves for the first 0.3
	/// s. With a 0.5 s duration and 0.55 s elapsed, progress is 0.5; it completes at 0.8 s, which
	/// re-enables the return button.
	/// </summary>
	private void UpdateRewardGageAnim()
	{
		float per = m_RewardAnimationTime - 0.3f;
		per /= ANIMATION_TIME_REWARD;
		per = Mathf.Clamp01( per );
		if( per >= 1.0f ) {
			per = 1.0f;
			m_bRewardAnimate = false;

			UISprite[] spList = m_buttonReturn.GetComponentsInChildren<UISprite>();
			foreach( UISprite sp in spList ) {
				sp.color = Color.white;
			}
			m_buttonReturn.GetComponent<BoxCollider>().enabled = true;
		}

		LevelParam.Element level_element = LevelParam.Get( m_CurrentLv );

		// Shown values are clamped to the level's capacity, so a gain past food_max or trade_max
		// leaves a full bar.
		int Nowparam = (int)Mathf.Lerp( (float)m_CurrentKomeNum, (float)m_NextKomeNum, per );
		Nowparam = Mathf.Clamp( Nowparam, 0, level_element.food_max );
		m_GageKome.AdjustSize( (float)Nowparam / (float)level_element.food_max );
		m_LabelKomeNum.text = Nowparam.ToString();
		Debug.Log( "m_GageKome num : " + Nowparam );

		Nowparam = (int)Mathf.Lerp( (float)m_CurrentRyoNum, (float)m_NextRyoNum, per );
		Nowparam = Mathf.Clamp( Nowparam, 0, level_element.trade_max );
		m_GageRyo.AdjustSize( (float)Nowparam / (float)level_element.trade_max );
		m_LabelRyoNum.text = Nowparam.ToString();

		//CPU戦はEXP表示１出ないのでアニメしない
		if( !BattleEntryInfo.vsCPU && m_param.rewardExp > 0 ) {
			Nowparam = (int)Mathf.Lerp( (float)m_CurrentEXPNum, (float)m_NextEXPNum, per );

			// At most one level is gained per frame. Once the interpolated EXP reaches this
			// level's base plus exp_next, the level rises, the row for the new level is loaded,
			// and the gauge is measured from the new base.
			if( m_NextLv > m_CurrentLv && Nowparam >= level_element.exp + level_element.exp_next ) {
				//レベルアップ
				m_CurrentLv++;
				m_LabelLVNum.text = m_CurrentLv.ToString();
				if( !m_LabelLVNum.GetComponent<TweenColor>().enabled ) {
					m_LabelLVNum.GetComponent<TweenColor>().Play( true );
					m_LabelLVNum.GetComponent<TweenColor>().Reset();
				}
				level_element = LevelParam.Get( m_CurrentLv );

				//再生位置を0からに
				m_objLvUp.GetComponent<TweenPosition>().Play( true );
				m_objLvUp.GetComponent<TweenPosition>().Reset();
				m_objLvUp.GetComponent<TweenAlpha>().Play( true );
				m_objLvUp.GetComponent<TweenAlpha>().Reset();
			}
			m_GageEXP.AdjustSize( (float)(Nowparam - level_element.exp) / (float)level_element.exp_next );
		}

		// Advanced after drawing, so the first frame draws with an elapsed time of zero.
		m_RewardAnimationTime += Time.deltaTime;
	}

	// 「次へ進む」ボタンコールバック
	private void OnClickNext( GameObject go )
	{
		Close();
	}
	/// <summary>
	/// Desc tab handler; ignored while a tutorial manager exists.
	/// </summary>
	void OnClickDesc()
	{
		// チュートリアル中の場合はチュートリアル側から進めるので反応しない
		if( TutorialMainManager.Instance != null ) {
			return;
		}

		ChangeState( eDispState.eDesc );
	}

	void OnClickPersonal()
	{
		// チュートリアル中の場合はチュートリアル側から進めるので反応しない
		if( TutorialMainManager.Instance != null ) {
			return;
		}
		ChangeState( eDispState.ePersonal );
	}

	/// <summary>
	/// Does nothing when the state is unchanged. For eDesc and ePersonal it shows the matching
	/// root, and the active tab gets the yellow sprite with depth 6, above the other tab at 5.
	/// </summary>
	private void ChangeState( BattleResultWindow.eDispState nextState )
	{
		if( m_DispState != nextState ) {
			m_DispState = nextState;
			switch( m_DispState ) {
			case BattleResultWindow.eDispState.eWait:
				// While waiting, the full-screen touch catcher is shown so a tap can skip to
				// eDesc.
				m_TouchAnyWhere.SetActive( true );
				m_LeadObject.SetActive( false );
				break;
			case BattleResultWindow.eDispState.eDesc:
				m_TouchAnyWhere.SetActive( false );
				m_LeadObject.SetActive( false );
				m_DispRoot[(int)BattleResultWindow.eDispState.eDesc].SetActive( true );
				m_DispRoot[(int)BattleResultWindow.eDispState.ePersonal].SetActive( false );
				m_TabSprite[0].spriteName = SPRITENAME_TAB_YELLOW;		//黄色タブ
				m_TabSprite[0].depth = 6;								//タブのdepth
				m_TabLabels[0].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				m_TabSprite[1].spriteName = SPRITENAME_TAB_BLACK;		//黒色タブ
				m_TabSprite[1].depth = 5;								//タブのdepth
				m_TabLabels[1].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				break;
			case BattleResultWindow.eDispState.ePersonal:
				m_DispRoot[(int)BattleResultWindow.eDispState.eDesc].SetActive( false );
				m_DispRoot[(int)BattleResultWindow.eDispState.ePersonal].SetActive( true );
				m_TabSprite[0].spriteName = SPRITENAME_TAB_BLACK;		//黒色タブ
				m_TabSprite[0].depth = 5;								//タブのdepth
				m_TabLabels[0].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabSprite[1].spriteName = SPRITENAME_TAB_YELLOW;		//黄色タブ
				m_TabSprite[1].depth = 6;								//タブのdepth
				m_TabLabels[1].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				break;
			}
		}
	}

	/// <summary>
	/// 戦闘報酬のカード押下
	/// </summary>
	/// <param name="go"> カード </param>
	private void OnClickCardList( GameObject go )
	{
		if( TutorialMainManager.Instance != null ) {
			return;
		}

		// Turns the name given at spawn time back into an index; unknown names fall back to 0 and
		// the bounds check below discards indices past the card count.
		int index = 0;
		switch( go.name ) {
		case "UnitIcon0":
			index = 0;
			break;
		case "UnitIcon1":
			index = 1;
			break;
		case "UnitIcon2":
			index = 2;
			break;
		case "UnitIcon3":
			index = 3;
			break;
		case "UnitIcon4":
			index = 4;
			break;
		case "UnitIcon5":
			index = 5;
			break;
		case "UnitIcon6":
			index = 6;
			break;
		case "UnitIcon7":
			index = 7;
			break;
		case "UnitIcon8":
			index = 8;
			break;
		case "UnitIcon9":
			index = 9;
			break;
		default:
			index = 0;
			break;
		}

		if( m_GetCards == null || index >= m_GetCards.Length ) {
			return;
		}

		CardData card = new CardData( m_GetCards[index] );
		CommanderDetailController.Instance.UpdateData( card );
		CommanderDetailController.Instance.Disp();
		// Moves this window 2180 units up while commander detail is shown; eCommanderDetail moves
		// it back.
		BattleMainManager.Instance.m_resultWindow.transform.localPosition = new Vector3( 0.0f, 2180.0f, -11.0f );
		// Set directly rather than through ChangeState, so the tabs and display roots stay as they
		// were.
		m_DispState = eDispState.eCommanderDetail;
	}

	/// <summary>
	/// Starts the gauge animation only once the window is open. Without a pending gain, the return
	/// button is enabled right away.
	/// </summary>
	protected override void JustOpen()
	{
		m_bRewardAnimate = m_bIncreaseAnimation;
		if( !m_bRewardAnimate ) {
			UISprite[] spList = m_buttonReturn.GetComponentsInChildren<UISprite>();
			foreach( UISprite sp in spList ) {
				sp.color = Color.white;
			}
			m_buttonReturn.GetComponent<BoxCollider>().enabled = true;
		}
	}

	protected override void BeforeOpen()
	{
		m_Answer = eAnswer.eNone;

		m_TouchBlocker.SetActive( true );

		// Replay is hidden for CPU battles and when no second turn history exists. The update
		// button shows only while the battle is not finished.
		if( BattleEntryInfo.vsCPU ) {
			m_buttonReplay.gameObject.SetActive( false );
		} else {
			if( BattleMainManager.Instance.turnHistories[1] == null ) { //ターン履歴が存在しなかったら再生ボタン非表示
				m_buttonReplay.gameObject.SetActive( false );
			} else {
				m_buttonReplay.gameObject.SetActive( true );
			}

			if( m_buttonUpdate != null ) { //更新ボタン存在していたら
				m_buttonUpdate.gameObject.SetActive( !BattleMainManager.Instance.isFinished );
			}
		}
		
		// When watching, the visible buttons are spread out: one button is centered, two sit at
		// ±75, and three sit at -150, 0 and 150.
		if ( BattleMainManager.Instance.watchingMode ) { //観戦中であれば
			float interval = 75.0f;
			if ( !m_buttonUpdate.gameObject.activeSelf ) { //更新ボタンが消えていた
				if ( !m_buttonReplay.gameObject.activeSelf ) { //再生ボタンす消えていた
					m_buttonReturn.transform.localPosition = new Vector3(
						0.0f,
						m_buttonReturn.transform.localPosition.y,
						m_buttonReturn.transform.localPosition.z );
				} else { //再生ボタンは見えていた
					m_buttonReplay.transform.localPosition = new Vector3(
						-interval,
						m_buttonReplay.transform.localPosition.y,
						m_buttonReplay.transform.localPosition.z );
					m_buttonReturn.transform.localPosition = new Vector3(
						interval,
						m_buttonReturn.transform.localPosition.y,
						m_buttonReturn.transform.localPosition.z );
				}
			} else { //更新ボタンが見えていた
				interval = 150.0f;
				m_buttonUpdate.transform.localPosition = new Vector3(
					-interval,
					m_buttonUpdate.transform.localPosition.y,
					m_buttonUpdate.transform.localPosition.z );
				m_buttonReplay.transform.localPosition = new Vector3(
					0.0f,
					m_buttonReplay.transform.localPosition.y,
					m_buttonReplay.transform.localPosition.z );
				m_buttonReturn.transform.localPosition = new Vector3(
					interval,
					m_buttonReturn.transform.localPosition.y,
					m_buttonReturn.transform.localPosition.z );
			}
		}
	}

	protected override void BeforeClose()
	{
		m_Answer = eAnswer.eNone;
	}

	protected override void JustClose()
	{
		m_TouchBlocker.SetActive( false );
	}

	/// <summary>
	/// Returns the pending answer and clears it, so each answer is read only once.
	/// </summary>
	public eAnswer GetAnswer()
	{
		eAnswer tmp = m_Answer;
		m_Answer = eAnswer.eNone;
		return tmp;
	}

	/// <summary>
	/// Destroys the spawned icons and clears the list, so the next SetResult builds new ones. It
	/// also zeroes m_NextRyoNum, which the zeni comparison in SetResult reads.
	/// </summary>
	public void Delete()
	{
		if( m_GetCardList != null ) {
			for( int i = 0; i < m_GetCardList.Length; i++ ) {
				Destroy( m_GetCardList[i].gameObject );
			}
			m_GetCardList = null;
		}

		m_CurrentLv = 1;
		m_CurrentRyoNum = 0;
		m_NextRyoNum = 0;
		m_CurrentKomeNum = 0;
		m_NextKomeNum = 0;
		m_CurrentEXPNum = 0;
	}

	/// <summary>
	/// TouchAnyWhereをクリックした時に呼び出す
	/// </summary>
	void OnClickAnyWhere()
	{
		if( m_GetCardList != null ) {
			for( int i = 0; i < m_GetCardList.Length; i++ ) {
				if( m_GetCardList[i].GetComponent<TweenScale>().enabled == true ) {
					return;
				}
			}
		}
		if( m_DispState == eDispState.eWait ) {
			ChangeState( eDispState.eDesc );
		}
	}

}
