/*
 * Drives a pull-out battle panel with two tabs. One tab shows battle info, built as formatted text
 * from BattleEntryInfo.regulation and the unit lists. The other shows a log made of one LogPage
 * per turn. Log calls turn a 1-based turn into a page index, create pages up to that index on
 * demand and pass the entry to that page; CreatePage then has DispPage bring the page into view.
 * DispPage either stores a request while m_root is inactive, which DispOn replays later, or slides
 * the new page in and the old one out, keeping pageNo, the arrows and the page counter in step.
 * ChangeState swaps the widgets of the two tabs, and Update syncs the touch blocker and the scroll
 * arrows every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogWindow : MonoBehaviour {

	//==============================================================================
	// 定数
	//==============================================================================
	public const int TWGRP_BUTTON_GRP			= 5;
	/// <summary>
	/// Width that SetBattleInfo pads the dashed title line to, measured in the same units as the
	/// label's scaled size.
	/// </summary>
	public const float BATTLEINFO_TEXT_MAX_WIDTH	= 450f;

	//==============================================================================
	// 列挙
	//==============================================================================
	public enum eState {
		eBattleInfo,
		eLog
	}

	// 戦報表示物
	private enum eRewardType {
		eHougyoku = 0,
		eRyo,
		eKome,
		eTreasure
	}

	//==============================================================================
	// 変数
	//==============================================================================
	public int pageNo {
		get ; set ;
	}

	//=====================================================
	// UI登録
	public GameObject		m_root;
	public BGBarrierController	m_touchBlocker;
	public GameObject		m_prefab;
	public GameObject		m_logContents;

	public UIButton				m_buttonEnter;
	public UIButton				m_buttonNext;
	public UIButton				m_buttonPrev;

	public UISprite			m_spriteUp;
	public UISprite			m_spriteDown;
	/// <summary>
	/// The arrow visibility the window wants. Update flips these flags when an edge check changes.
	/// The tween end handlers deactivate an arrow only if its flag still says hidden.
	/// </summary>
	public bool dispButtonUp {
		get ; private set;
	}
	public bool dispButtonDown {
		get ; private set;
	}
	/// <summary>
	/// Set once a horizontal drag has turned a page and cleared on release, so one drag turns at
	/// most one page.
	/// </summary>
	public bool flicked {
		get ; private set;
	}
	/// <summary>
	/// The panel counts as open whenever its root has moved to a positive x.
	/// </summary>
	public bool isOpened {
		get { return m_root.transform.localPosition.x > 0f; }
	}
	public UILabel			m_labelTurn			= null;
	public UILabel			m_textlabelTurn		= null;
	public UIInput			m_input				= null;

	// タブボタン
	public UIButton			m_buttonLog;
	public UIButton			m_buttonInfo;

	// 戦報
	public GameObject		m_battleInfoRoot;
	public UILabel			m_labelBattleInfo;
	public UIPanel			m_battleInfoPanel;
	public GameObject		m_rewardTitle;
	public GameObject[]		m_rewardItems;
	public UILabel[]		m_rewardLabels;
	public UISprite[]		m_spriteBtnlog;
	public UISprite[]		m_spriteBtnInfo;

	/// <summary>
	/// Holds eBattleInfo, the enum's default value, until ChangeState first runs. Update reads it
	/// every frame.
	/// </summary>
	private eState			m_State;

	private Transform		m_pagesRoot				= null;
	/// <summary>
	/// Page index waiting to be shown while m_root is inactive, or -1 when nothing is pending.
	/// </summary>
	private int				m_dispRequest;

	private List< LogPage > m_pages					= new List<LogPage>();
	private CommonPullTabController m_pullTabCtrl 	= null;

	private int				m_turn					= 0;		// ターン管理

	/// <summary>
	/// Records whether the up [0] and down [1] arrows were visible when the info tab was chosen, so
	/// the log tab can bring them back.
	/// </summary>
	private bool[]			m_arrowDisp				= new bool[2];

	//表示位置
	private readonly float[,] BATTLEINFO_TEXT_POS = 
	{{104f,-232f}, {246f,-232f},
	{104f,-272f}, {246f,-272f}
	}; 

	//==============================================================================
	/**
	 */
	private void Awake() {
		// Pages are parented under this child. The lookup must succeed before Start creates page
		// 0.
		m_pagesRoot		= transform.FindChild( "root/Contents" );
		m_pullTabCtrl	= gameObject.GetComponent<CommonPullTabController>();
	}

	//==============================================================================
	/**
	 * 初期化
	 */
	private void Start(){
		// -1 means no pending request and no current page, so the CreatePage call below sets
		// pageNo to 0.
		m_dispRequest = -1;
		pageNo = -1;

		CreatePage( 0 );
	}

	//==============================================================================
	/**
	 * 情報表示更新
	 */
	public void UpdateInfo(){

		ChangeState( eState.eBattleInfo, BattleMainManager.Instance.turnCount );
	}

	//==============================================================================
	/**
	 * ログ記録(パーティー）
	 */
	public void Log( int turn, LogItem.eType type, string text )
	{
		// Turns are 1-based and pages are 0-based, so turn 3 writes to page 2. A turn of 0 or
		// below goes to page 0.
		turn--;

		if( turn < 0 ){
			turn = 0;
		}

		// Creates any missing pages up to this turn and also switches the display to its page.
		// Each new entry therefore brings its turn's page into view.
		CreatePage( turn );

		LogPage page = m_pages[ turn ];
		page.Log( type, 0, 0, text );
	}
	//==============================================================================
	/**
	 * ログ記録（ユニット）
	 */
	public void Log( int turn, LogItem.eType type, BattleUnit unit, string text )
	{
		turn--;

		if( turn < 0 ){
			turn = 0;
		}

		CreatePage( turn );

		LogPage page = m_pages[ turn ];
		// Unit entries carry the unit's user and deck ids into LogPage's duplicate check. Party
		// entries pass 0 for both.
		page.Log( type, unit.userID, unit.deckID, text );
	}

	//==============================================================================
	/**
	 * ログの数
	 */
	public int LogCount( int turn ){

		// A turn of 0 or below, or a turn with no page yet, counts as 0 entries. Otherwise turn n
		// reads page n-1.
		if( turn <= 0 ){
			return 0;
		}

		turn--;

		if( m_pages.Count <= turn ){
			return 0;
		}

		LogPage page = m_pages[ turn ];

		return page.count;
	}
	//==============================================================================
	/**
	 * ページ作成
	 */
	private void CreatePage( int newPageNo ){

		// Appends pages until index newPageNo exists. For example, with 2 pages and newPageNo 4,
		// it adds three pages.
		if( m_pages.Count <= newPageNo ){
			for(int i = 1;; i ++ ){
				GameObject go = Instantiate( m_prefab ) as GameObject;
				go.transform.parent = m_pagesRoot;

				LogPage page	= go.GetComponent<LogPage>();
				// Init points the page's drag and click forwarding at this window.
				page.Init( this );

				m_pages.Add( page );

				if( m_pages.Count > newPageNo ){
					break;
				}
			}
		}

		// Once at least one page exists, pageNo becomes a valid index.
		if( pageNo < 0 ){
			pageNo = 0;
		}

		if( newPageNo < 0 ){
			newPageNo = 0;
		}

		// Every call ends in DispPage, even when no page was added.
		DispPage( newPageNo );
	}

	//==============================================================================
	/**
	 * 削除
	 */
	public void Delete(){
		
		// Iterates over an array copy and skips null entries before the list is cleared.
		LogPage[]	pages = m_pages.ToArray();

		foreach( LogPage page in pages ){
			if( page != null ){
				Destroy( page.gameObject );
			}
		}

		m_pages.Clear();

		// With no pages left, DispPage only resets the arrows and shows the counter as 1/1. If
		// m_root is inactive, it instead stores -1 as the request.
		pageNo = -1;
		DispPage( pageNo );
	}
	//==============================================================================
	/**
	 * ページ表示
	 */
	public void DispPage( int newPageNo ){

		// While the root is inactive nothing is shown. The latest request replaces any earlier
		// one, and the earlier requested page is hidden at once.
		if( ! m_root.activeInHierarchy ){
			/// 非アクティブなら表示要求として格納
			if( m_dispRequest != newPageNo ){
				if( m_dispRequest != -1 ){
					if( m_pages.Count > m_dispRequest ){
						LogPage page = m_pages[ m_dispRequest ];
						page.HideImmediate();
					}
				}
				
				m_dispRequest = newPageNo;
			}

			return;
		}

		// 表示ページ
		if( m_pages.Count <= newPageNo ){
			newPageNo = m_pages.Count - 1;
		}
		if( newPageNo < 0 ){
			newPageNo = 0;
		}

		// 矢印制御
		m_buttonNext.gameObject.SetActive( ( m_pages.Count - 1 > newPageNo ) );
		m_buttonPrev.gameObject.SetActive( ( 0 < newPageNo ) );
		m_labelTurn.text = "" + ( newPageNo + 1 ) + "/" + ( m_pages.Count == 0 ? 1 : m_pages.Count );

		if( m_pages.Count == 0 ){
			return ;
		}


		// A single page is simply shown. pageNo is left as set by CreatePage.
		if( m_pages.Count == 1 ){
			m_pages[ 0 ].Disp( LogPage.eChangeDirection.Left );
			return;
		}


		// Switching needs a valid current page to hide. After CloseImmediate, pageNo is -1 until
		// CreatePage sets it again.
		if( newPageNo < 0 || pageNo < 0 ){
			return ;
		}

		LogPage newPage = m_pages[ newPageNo ];
		LogPage oldPage = m_pages[ pageNo ];

		newPage.gameObject.SetActive( true );

		// Moving to a later page slides with Left; moving to an earlier page slides with Right.
		LogPage.eChangeDirection dir = LogPage.eChangeDirection.Left;

		if( newPageNo < pageNo ){
			dir = LogPage.eChangeDirection.Right;
		}


		// Disp returns at once for a page that is already shown, so redisplaying the current page
		// only makes sure it is active.
		newPage.Disp( dir );

		// When the page stays the same, nothing is hidden and pageNo keeps its value.
		if( newPageNo == pageNo ){
			return ;
		}
		
		oldPage.Hide( dir );

		// pageNo changes only after a real switch, once the old page has been told to hide.
		pageNo = newPageNo;
	}

	//==============================================================================
	/**
	 * 情報表示制御
	 */

	private void SetBattleInfo(int turn)
	{
		// Shows the info label and rebuilds its entire text from the regulation, the turn and the
		// unit lists.
		m_labelBattleInfo.gameObject.SetActive(true);
		
		string strInfo = string.Empty;
		
		// ルール名をそのまま表示
		m_labelBattleInfo.text = BattleEntryInfo.regulation.name;
		
		// "-"でセンター表示にしたい・・
		float textWidth = m_labelBattleInfo.relativeSize.x * m_labelBattleInfo.transform.localScale.x;
		m_labelBattleInfo.text = null;
		
		// Gives the number of dashes on each side: the free width divided by the label's x scale.
		// For example, a maximum of 450, a text width of 250 and a scale of 20 give 10 dashes on
		// each side of the name.
		int cntLine = (int)(( BATTLEINFO_TEXT_MAX_WIDTH - textWidth ) / m_labelBattleInfo.transform.localScale.x);
		
		//"-"センター表示
		for ( int i = 0; i < cntLine; i++ )
		{
			strInfo += "-";
		}
		strInfo = strInfo + " " + BattleEntryInfo.regulation.name + " ";
		for ( int i = 0; i < cntLine; i++ )
		{
			strInfo += "-";
		}
		strInfo += "\n\n";
		strInfo += "■合戦ルール　";
		// A rule value of 2 selects the first wording for both the rule line and the victory line.
		// Any other value selects the second wording.
		if ( BattleEntryInfo.regulation.rule == 2 )
		{
			strInfo += "陣取り戦";
		}
		else 
		{
			strInfo += "全滅戦";
		}
		strInfo += "\n";
		strInfo += "■勝利条件　　";
		if ( BattleEntryInfo.regulation.rule == 2 )
		{
			strInfo += "敵陣制圧";
		}
		else 
		{
			strInfo += "敵軍全滅";
		}
		strInfo += "\n";
		
		// ユニットのレベル帯チェック
		if ( BattleEntryInfo.regulation.lv_min == 0 )
		{
			// A level bound of 0 is written back to the shared regulation as 1. Both bounds at 1
			// read as no condition, equal bounds as a single level, and different bounds as a
			// range.
			BattleEntryInfo.regulation.lv_min = 1;
		}
		if ( BattleEntryInfo.regulation.lv_max == 0 )
		{
			BattleEntryInfo.regulation.lv_max = 1;
		}
		
		// 参加条件
		if ( BattleEntryInfo.regulation.lv_min == 1 && BattleEntryInfo.regulation.lv_max == 1 )
		{
			strInfo += "■参加条件　　なし";
		}
		else
		{
			if ( BattleEntryInfo.regulation.lv_min == BattleEntryInfo.regulation.lv_max )
			{
				strInfo += "■参加条件　　城主レベル " + BattleEntryInfo.regulation.lv_min;
			}
			else
			{
				strInfo += "■参加条件　　城主レベル " + BattleEntryInfo.regulation.lv_min + " ~ " + BattleEntryInfo.regulation.lv_max;
			}
		}
		strInfo += "\n";
		
		// 合戦規模(部隊)
		strInfo += "■合戦規模　　西軍 " + BattleEntryInfo.regulation.west_unit_max + " vs 東軍 " + BattleEntryInfo.regulation.east_unit_max;
		strInfo += "\n";
		// 合戦時間
		strInfo += "■合戦時間　　" + BattleEntryInfo.regulation.battle_start_date.Hour + ":";
		// Minutes are zero-padded and hours are not, so 9 h 5 min reads 9:05. turn_time is divided
		// by 60 with integer division, so 150 shows as 2.
		if ( BattleEntryInfo.regulation.battle_start_date.Minute < 10 )
		{
			strInfo += "0" + BattleEntryInfo.regulation.battle_start_date.Minute;
		}
		else
		{
			strInfo += BattleEntryInfo.regulation.battle_start_date.Minute.ToString();
		}
		strInfo += " ~  1 ターン "  + BattleEntryInfo.regulation.turn_time / 60 + "分\n";
		
		// 説明
		strInfo += "■合戦説明\n";
		strInfo += "　" + BattleEntryInfo.regulation.description + "\n\n";
		
		//現在の表示
		strInfo += "[ffe400]";
		strInfo += "■現在の行動勢力　　";
		if ( BattleEntryInfo.GetTurnSide( turn ) == BattleEntryInfo.eSide.East )
		{
			strInfo += "東軍";
		}
		else
		{
			strInfo += "西軍";
		}
		strInfo += "\n";
		strInfo += "■現在のターン　　　" + turn + " / " + BattleEntryInfo.regulation.turn_max + " ターン目";
		strInfo += "\n";
		
		// Living units are counted for each side and shown against the list size. For example, 3
		// of 5 west units alive reads 3 / 5.
		int pCnt = 0;
		// 生存部隊数(守備)
		foreach (BattleUnit unit in BattleMainManager.Instance.GetUnitManager().westUnitList)
		{
			if (!unit.isDead)
			{
				pCnt++;
			}
		}
		strInfo += "■残存部隊数　　　　西軍 " + pCnt + " / " + BattleMainManager.Instance.GetUnitManager().westUnitList.Count + "\n";
		pCnt = 0;
		// 生存部隊数(攻撃)
		foreach (BattleUnit unit in BattleMainManager.Instance.GetUnitManager().eastUnitList)
		{
			if (!unit.isDead)
			{
				pCnt++;
			}
		}
		strInfo += "　　　　　　　　　　東軍 " + pCnt + " / " + BattleMainManager.Instance.GetUnitManager().eastUnitList.Count + "\n";
		
		m_labelBattleInfo.text = strInfo;
		
		int cnt = 0;
		
		// The reward title is placed just below the rendered text: the label's y minus its height
		// times its y scale.
		float posY = m_labelBattleInfo.transform.localPosition.y - ( m_labelBattleInfo.relativeSize.y ) * m_labelBattleInfo.transform.localScale.y ;
		m_rewardTitle.transform.localPosition = new Vector3( m_rewardTitle.transform.localPosition.x , posY );
		
		// Reward rows start two label-scale units lower than the title.
		posY -= 2f * m_labelBattleInfo.transform.localScale.y;
		// There are four reward slots. A slot is shown only when its regulation value is set: an
		// amount above 0, or a card id of at least 1000.
		for( int i = 0; i < 4; i ++ )
		{
			bool act = false;
			string str = string.Empty;
			
			if(( i == 0 && BattleEntryInfo.regulation.ryo > 0 ) || ( i == 1 && BattleEntryInfo.regulation.zeni > 0 ) || ( i == 2 && BattleEntryInfo.regulation.kome > 0 ) || ( i == 3 && BattleEntryInfo.regulation.card_id >= 1000 ) )
			{
				act = true;
				switch( i )
				{
				case 0:
					str = BattleEntryInfo.regulation.ryo.ToString();
					break;
				case 1:
					str = BattleEntryInfo.regulation.zeni.ToString();
					break;
				case 2:
					str =  BattleEntryInfo.regulation.kome.ToString();
					break;
				case 3:
					// If the card lookup returns null, the slot is still shown with an empty
					// label.
					CardParam.Element param = CardParam.Get( ( CardParam.eID )BattleEntryInfo.regulation.card_id );
					if( param != null ){
						str = param.m_Name + " " + CardUtil.RARITY_NAME[ param.m_Rarity ];
					}
					break;
				}
				
			}
			
			m_rewardItems[ i ].gameObject.SetActive( act );
			
			if( act )
			{
				
				m_rewardLabels[ i ].text = str;
				// The x position comes from cnt, the count of slots shown so far, so hidden slots
				// leave no gap. posY moves down after slot indexes 0 and 2 are shown.
				m_rewardItems[ i ].transform.localPosition = new Vector3( BATTLEINFO_TEXT_POS[cnt, 0], posY);
				if( i % 2 == 0 )
				{
					posY -= m_rewardLabels[ i ].transform.localScale.y * 1.5f;
				}
				cnt++;
			}
			
			//表示制限
			if ( posY < -270f )
			{
				m_battleInfoPanel.GetComponent<UIDraggablePanel>().enabled = true;
				m_spriteDown.gameObject.SetActive( true );
			}
			else
			{
				m_battleInfoPanel.GetComponent<UIDraggablePanel>().enabled = false;
			}
		}
		
	}
	
	
	//==============================================================================
	/**
	 * 改行数を取得
	 */
	private int GetCntLinebreak( string str ){
		
		int posIndex = 0;
		int retLineCnt = 0;
		while ( posIndex >= str.Length )
		{
			int cr = -1;
			bool match = false;
			if( ( cr = str.IndexOf( "\n", posIndex ) ) >= 0 ){
				match = true;
			}
			else if( ( cr = str.IndexOf( "\r", posIndex ) ) >= 0 ){
				match = true;
			}
			else if( ( cr = str.IndexOf( "\r\n", posIndex ) ) >= 0 ){
				match = true;
			}
			
			if( match ){
				posIndex = cr + 1;
				if( str[ posIndex ].Equals( '\n' ) ){
					posIndex ++;
				}
				retLineCnt++;
			}
			else
			{
				break;
			}
		}
		return retLineCnt;
	}
	
	//==============================================================================
	/**
	 * タブボタン押下時
	 */
	private void OnDragTab() {
		// Comment permission is rechecked only when the tab is not being dragged. Both tab
		// handlers then turn on the log player list and refresh the info tab.
		if( ! m_pullTabCtrl.dragging ){
			CheckComment();
		}
		
		BattleMainManager.Instance.SetDispLogPlayerList(true);
		UpdateInfo();
	}

	private void OnClickTab() {
		BattleMainManager.Instance.SetDispLogPlayerList(true);
		CheckComment();
		UpdateInfo();
	}
	
	
	//==============================================================================
	/**
	 * ログページめくるボタンを押したとき
	 */
	private void OnClickNext(){
		// DispPage clamps the index, so stepping past either end shows the first or last page.
		DispPage( pageNo + 1 );
	}
	//==============================================================================
	/**
	 * ログページ戻るボタンを押したとき
	 */
	private void OnClickPrev(){
		DispPage( pageNo - 1 );
	}

	//==============================================================================
	/**
	 * コメント送信ボタン
	 */
	private void OnClickEnter(){
		// Empty input sends nothing. After sending, the field is cleared and comment permission is
		// rechecked.
		if( string.IsNullOrEmpty( m_input.text ) ){
			return;
		}

		BattleMainManager.Instance.SendComment( m_input.text );

		m_input.text = string.Empty;

		CheckComment();
	}

	//==============================================================================
	/**
	 * 情報表示ボタンを押したとき
	 */
	private void OnClickInfo(){

		ChangeState( eState.eBattleInfo, BattleMainManager.Instance.turnCount );
	}
	
	//==============================================================================
	/**
	 * 戦闘ログボタンを押したとき
	 */
	private void OnClickLog(){
		
		// Only the info state stores the turn in m_turn, so switching to the log tab leaves it
		// unchanged.
		ChangeState( eState.eLog , BattleMainManager.Instance.turnCount );

		CheckComment();

		// Redisplaying the current page corrects the Next and Prev buttons that ChangeState turned
		// on unconditionally, and it refreshes the counter.
		DispPage( pageNo );
	}

	//==============================================================================
	/**
	 * 表示切替
	 */
	private void ChangeState( eState state , int turn ){

		m_State = state;

		if( m_State == eState.eBattleInfo ){

			m_arrowDisp[ 0 ] = false;
			m_arrowDisp[ 1 ] = false;
			m_logContents.SetActive( false );

			m_buttonEnter.gameObject.SetActive( false );
			m_buttonNext.gameObject.SetActive( false );
			m_buttonPrev.gameObject.SetActive( false );
			// Arrows that are visible when leaving the log tab are hidden and recorded in
			// m_arrowDisp. Arrows that are already hidden stay unrecorded.
			if( m_spriteUp.gameObject.activeSelf ){
				m_arrowDisp[ 0 ] = true;
				m_spriteUp.gameObject.SetActive( false );
			}
			if( m_spriteDown.gameObject.activeSelf ){
				m_arrowDisp[ 1 ] = true;
				m_spriteDown.gameObject.SetActive( false );
			}
			m_labelTurn.gameObject.SetActive( false );
			m_textlabelTurn.gameObject.SetActive( false );
			m_input.gameObject.SetActive( false );

			m_battleInfoRoot.SetActive( true );

			// The info text is rebuilt only when the turn has changed since it was last built.
			if( m_turn != turn ){
				//現在のターンとすべて異なったら戦報表示
				SetBattleInfo( turn );
			}

			// The tab sprite names and label colours swap between the two tabs, marking which tab
			// is current.
			m_spriteBtnlog[ 0 ].spriteName = "UI_main_window_menu_tab04";
			m_spriteBtnlog[ 1 ].color = Color.white;
			m_spriteBtnInfo[ 0 ].spriteName = "UI_main_window_menu_tab05";
			m_spriteBtnInfo[ 1 ].color = new Color( 240, 255, 0 );

		}else{

			m_logContents.SetActive( true );

			m_buttonEnter.gameObject.SetActive( true );
			m_buttonNext.gameObject.SetActive( true );
			m_buttonPrev.gameObject.SetActive( true );
			if( m_arrowDisp[ 0 ] ){
				m_spriteUp.gameObject.SetActive( true );
				m_arrowDisp[ 0 ] = false;
			}
			if( m_arrowDisp[ 1 ] ){
				m_spriteDown.gameObject.SetActive( true );
				m_arrowDisp[ 1 ] = false;
			}
			m_labelTurn.gameObject.SetActive( true );
			m_textlabelTurn.gameObject.SetActive( true );
			m_input.gameObject.SetActive( true );

			m_battleInfoRoot.SetActive( false );

			m_spriteBtnlog[ 0 ].spriteName = "UI_main_window_menu_tab05";
			m_spriteBtnlog[ 1 ].color = new Color( 240, 255, 0 );
			m_spriteBtnInfo[ 0 ].spriteName = "UI_main_window_menu_tab04";
			m_spriteBtnInfo[ 1 ].color = Color.white;
		}

		if( m_State == eState.eBattleInfo ){
			m_turn = turn;
		}
	}

	//==============================================================================
	/**
	 *ログ書き込み許可
	 */
	public void EnableComment(){
		// Comment input is blocked by switching its collider off and the send button off through
		// isEnabled. DisableComment reverses both.
		m_input.gameObject.collider.enabled = true;
		m_buttonEnter.isEnabled = true;
	}
	//==============================================================================
	/**
	 *ログ書き込み不許可
	 */
	public void DisableComment(){
		m_input.gameObject.collider.enabled = false;
		m_buttonEnter.isEnabled = false;
	}

	//==============================================================================
	/**
	 * ログを開く
	 */ 
	public void Open(){
		m_pullTabCtrl.Open();

		// Comment permission is rechecked each time the panel opens.
		CheckComment();
	}	
	//==============================================================================
	/**
	 * ログを閉じる
	 */ 
	public void Close( bool force = false ){
		m_pullTabCtrl.Close( force );
	}	
	//==============================================================================
	/**
	 * 一瞬で閉じた状態に
	 */
	public void CloseImmediate(){
		// Clears the current page and any pending request before the tab controller closes the
		// panel at once.
		pageNo = -1;
		m_dispRequest = -1;
		m_pullTabCtrl.CloseImmediate();
	}
	//==============================================================================
	/**
	 * 表示オン
	 */
	public void DispOn(){
		m_root.SetActive( true );

		// A page requested while the root was inactive is shown now, and the request is then
		// cleared.
		if( m_dispRequest != -1 ){
			DispPage( m_dispRequest );
			m_dispRequest = -1;
		}
	}
	//==============================================================================
	/**
	 * 表示オフ
	 */
	public void DispOff(){
		m_root.SetActive( false );
	}

	//==============================================================================
	/**
	 * コメント機能表示制御
	 */
	private void CheckComment(){
		BattleUnit[] units = BattleMainManager.Instance.GetPlayerUnit();

		// Comments are allowed only when the first player unit belongs to the local player. A null
		// array disables them.
		if( units != null && units[ 0 ].isSelf ){
			EnableComment();
		}else{
			DisableComment();
		}
	}

	//==============================================================================
	/**
	 * フレーム更新
	 */
	private void Update ()
	{
		// The touch blocker collider follows the open state. It is toggled only when the two
		// differ.
		if( isOpened && ! m_touchBlocker.isEnabled ){
			m_touchBlocker.EnableCollider();
		}else if( ! isOpened && m_touchBlocker.isEnabled ){
			m_touchBlocker.DisableCollider();
		}

		if( m_State == eState.eBattleInfo ){
			// An arrow is wanted whenever the view is not at that edge. The flag flips only when
			// this changes. The sprite is activated so its tween can play, and the tween end
			// handler deactivates it if the flag says hidden.
			if( dispButtonUp != ! IsBattleInfoTopEnd() ){
				dispButtonUp = ! dispButtonUp;
				m_spriteUp.gameObject.SetActive( true );

				BattleMainManager.PlayTween( m_spriteUp.gameObject, dispButtonUp, TWGRP_BUTTON_GRP );
			}

			if( dispButtonDown != ! IsBattleInfoBottomEnd() ){
				dispButtonDown = ! dispButtonDown;
				m_spriteDown.gameObject.SetActive( true );

				BattleMainManager.PlayTween( m_spriteDown.gameObject, dispButtonDown, TWGRP_BUTTON_GRP );
			}
		}else{

			// The log view needs an existing current page before its edges can be checked.
			if( m_pages.Count == 0 ){
				return;
			}

			if( pageNo < 0 ){
				return;
			}

			LogPage page = m_pages[ pageNo ];
			if( dispButtonUp != ! page.IsTopEnd() ){
				dispButtonUp = ! dispButtonUp;
				m_spriteUp.gameObject.SetActive( true );

				BattleMainManager.PlayTween( m_spriteUp.gameObject, dispButtonUp, TWGRP_BUTTON_GRP );
			}

			if( dispButtonDown != ! page.IsBottomEnd() ){
				dispButtonDown = ! dispButtonDown;
				m_spriteDown.gameObject.SetActive( true );

				BattleMainManager.PlayTween( m_spriteDown.gameObject, dispButtonDown, TWGRP_BUTTON_GRP );
			}
		}

	}

	//==============================================================================
	/**
	 * 指定のコメント登録検索
	 */
	public string GetTargetComment( int userid, int turn ){

		string ret = null;

		// Turn n reads page n-1. The first Comment entry by that user is returned; the result is
		// null if there is none or the turn has no page.
		if( turn > 0 && m_pages.Count >= turn ){

			List< LogItem > logs = m_pages[ turn - 1 ].GetLogs();

			foreach( LogItem item in logs ){
				if( item.userID == userid && item.type == LogItem.eType.Comment ){

					ret = item.text;
					break;
				}
			}

		}

		return ret;
	}
	//==============================================================================
	/**
	 * 上矢印のトウイーン終了時
	 */
	private void ButtonUpTweenEnd(){
		// Runs when the up-arrow tween ends. The sprite is deactivated only if the latest
		// requested state is hidden.
		if( ! dispButtonUp ){
			m_spriteUp.gameObject.SetActive( false );
		}
	}
	//==============================================================================
	/**
	 * 下矢印のトウイーン終了時
	 */
	private void ButtonDownTweenEnd(){
		if( ! dispButtonDown ){
			m_spriteDown.gameObject.SetActive( false );
		}
	}

	//==============================================================================
	/**
	 * 横移動
	 */
	private void OnDragPanelHorizontal(){
		// Touches with an id above 0 are ignored, so only one pointer turns pages.
		if( UICamera.currentTouchID > 0 ){
			return;
		}

		if( flicked ){
			return;
		}

		// A drag of more than 100 units to the right shows the previous page, and more than 100 to
		// the left shows the next. flicked then blocks further turns until OnReleaseDragPanel.
		if( UICamera.currentTouch.totalDelta.x > 100f ){
			DispPage( pageNo -1 );
			flicked = true ;

		}else if( UICamera.currentTouch.totalDelta.x < -100f ){

			DispPage( pageNo + 1 );
			flicked = true ;
		
		}
	}

	//==============================================================================
	/**
	 * 横移動解除
	 */
	private void OnReleaseDragPanel(){

		flicked = false;
	}

	//==============================================================================
	/**
	 * 上限
	 */
	private bool IsBattleInfoTopEnd(){
		// Uses the same edge test as LogPage.IsTopEnd, applied to the battle-info panel's clip
		// range and content bounds.
		UIDraggablePanel panel	= m_battleInfoPanel.GetComponent<UIDraggablePanel>();
		Vector4 clipRange		= m_battleInfoPanel.clipRange;
		Bounds pb				= panel.bounds;

		float hh = clipRange.z == 0f ? Screen.width : clipRange.z * 0.5f;
		float hv = clipRange.w == 0f ? Screen.height : clipRange.w * 0.5f;

		if( ! Mathf.Approximately( panel.scale.y , 0f )){
			if( pb.max.y > clipRange.y + hv ){
				return false;
			}
		}

		return true;

	}
	//==============================================================================
	/**
	 * 下限
	 */
	private bool IsBattleInfoBottomEnd(){
		// Uses the same bottom-edge test as LogPage.IsBottomEnd on the battle-info panel. It
		// returns false while content extends below the clip bottom.
		UIDraggablePanel panel = m_battleInfoPanel.GetComponent<UIDraggablePanel>();
		Vector4 clipRange = m_battleInfoPanel.clipRange;
		Bounds pb = panel.bounds;

		float hh = clipRange.z == 0f ? Screen.width : clipRange.z * 0.5f;
		float hv = clipRange.w == 0f ? Screen.height : clipRange.w * 0.5f;

		if( ! Mathf.Approximately( panel.scale.y , 0f )){
			if( pb.min.y < clipRange.y - hv ){
				return false;
			}
		}

		return true;
	}
}
