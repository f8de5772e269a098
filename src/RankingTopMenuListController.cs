/*
 * Shows the ranking top menu as a vertical scrolling list with one button for each ranking
 * category that the player's login flag enables. AfterSetup fills m_ButtonList from the flag bits,
 * sizes the scroll list to that count, and labels the matching buttons. A click records the chosen
 * category and starts a fade-in. GetAnswer then reports that choice once and resets it to eMax,
 * which stands for no selection.
 */
using UnityEngine;

public class RankingTopMenuListController : CastleMenuListController {

	private enum eState {
		eMain,
	}

	public enum eAnswerState {
		eList,
		eIine,
		eVisitor,
		eDistance,
		eGetSpeciality,
		eKills,
		eActivePoint,
		eMax
	}
	/// <summary>
	/// Public copy of the last chosen category; unlike m_AnswerState it is not cleared by
	/// GetAnswer.
	/// </summary>
	public eAnswerState selectAnswerState { get; private set; }

	private const int CELLNUM = 4;
	private const int CELLHEIGHT = 240;                  // 1セルの高さ	
	private const int CELLMAXPERLINE = 3;			     // 1ラインのセル数
	private const int CELLCHANGEOFFSET = -250;
	
	private eState m_State = eState.eMain;

	public UIButton[] m_ButtonArray = null;

	public GameObject m_TouchBlocker = null;
	
	private CastleListManager.eState			m_ParentState;
	
	private readonly Vector4 CLIPRANGE = new Vector4( 0f, 0f, 900f, 492f );

	private eAnswerState		m_AnswerState = eAnswerState.eMax;

	/// <summary>
	/// Indexed by category value minus one, because eList has no entry: eIine maps to index 0 and
	/// eActivePoint to index 5.
	/// </summary>
	GameMessage.eID[] INIT_MENUTEXT_ARRAY = new GameMessage.eID[]{
		GameMessage.eID.Ranking_Iine_Text,
		GameMessage.eID.Ranking_Visitor_Text,
		GameMessage.eID.Ranking_Distance_Text,
		GameMessage.eID.Ranking_Speciality_Text,
		GameMessage.eID.Ranking_Kills_Text,
		GameMessage.eID.Ranking_ActivePoint_Text
	};

	System.Collections.Generic.List<eAnswerState>	m_ButtonList = new System.Collections.Generic.List<eAnswerState>();

	protected override void AfterSetup( CastleListManager.eState state ) {
		// Any other parent state hides this menu and skips the whole setup.
		if ( CastleListManager.eState.eRankingTop != state ){
			gameObject.SetActive( false );
			return;
		}
		
		gameObject.SetActive( true );
		
		m_ParentState = state;
		createButtonArray();

		SetupRoop( m_ButtonList.Count,
		          CELLNUM,
		          CELLHEIGHT,
		          CELLMAXPERLINE,
		          CELLCHANGEOFFSET,
		          CLIPRANGE,
		          ListControler.ScrollType.eVertical );
		
		// eMax means nothing is chosen yet, so GetAnswer returns it until a button is clicked.
		m_AnswerState = eAnswerState.eMax;
		
		selectAnswerState = m_AnswerState;
		UpdateCell();

		initButtonDisp();
		
		m_State = eState.eMain;
		
		m_ArrowController.Hide();
		m_ArrowController.m_DraggeblePanel = m_DraggablePanel;

		if ( LoadAnimManager.Instance.IsEndFadeIn() ){
			LoadAnimManager.Instance.FadeOut();
		}
	}

	protected override void AfterUpdateMain() {
		switch( m_State ){
		case eState.eMain:
			break;
		default:
			break;
		}
	}
	
	void OnClickButton( GameObject go ){

		for( int i=0; i<m_ButtonArray.Length; ++i ){
			// The button index i also indexes m_ButtonList, because initButtonDisp labels the
			// buttons in the same order as that list.
			if ( go == m_ButtonArray[i].gameObject ){
				m_AnswerState = m_ButtonList[i];
				selectAnswerState = m_AnswerState;

				if ( !LoadAnimManager.Instance.IsPlaying() ){
					LoadAnimManager.Instance.FadeIn();
				}
				break;
			}
		}
	}

	public override int GetAnswer()
	{
		eAnswerState answerState = m_AnswerState;
		// Cleared after reading, so each click is reported only once.
		m_AnswerState = eAnswerState.eMax;
		
		return (int)answerState;
	}
	
	protected override void UpdateCell(){
	}

	protected override void AfterDelete()
	{
		m_State = eState.eMain;
		
		m_DraggablePanel.restrictWithinPanel = true;
		m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
	}
	
	public override bool IsReturnTitleEnable(){
		return ( m_State == eState.eMain ) ? true : false;
	}
	
	//	ボタンをリストに格納
	int createButtonArray(){
		m_ButtonList.Clear();

		// eList is skipped, and every other category is kept only if its flag bit is set; with
		// flag 5 (binary 101), bits 0 and 2 give the list [eIine, eDistance].
		for( int i=0; i<(int)eAnswerState.eMax; ++i ){
			
			if ( i == (int)eAnswerState.eList ){
				continue;
			}
			
			if ( true == isEnableButton((eAnswerState)i) ){
				m_ButtonList.Add((eAnswerState)i);
			}
		}

		Debug.Log( "ButtonList Count:" + m_ButtonList.Count );
		return m_ButtonList.Count;
	}

	// ボタンが表示できるかどうか
	bool isEnableButton( eAnswerState state ){
		// Bit 0 belongs to eIine and bit 5 to eActivePoint, one below each enum value.
		int bitpos = (int)state - 1;	// eListを飛ばした分だけ調整
		int flag = GlobalData.GetInstance().playerLogin.flag;
		if ( 0 == ( flag & ( 1 << bitpos ))){
			return false;
		}

		return true;
	}

	//	ボタンの内容を初期化
	void initButtonDisp(){
		for(int i=0; i<m_ButtonArray.Length; ++i ){

			// Buttons beyond the enabled count are hidden, so only the filled ones can be clicked.
			if ( i < m_ButtonList.Count ){
				m_ButtonArray[i].gameObject.SetActive( true );

				int offset = (int)m_ButtonList[i] - 1 ;
				m_ButtonArray[i].GetComponentInChildren<UILabel>().text = GameMessage.Get( INIT_MENUTEXT_ARRAY[offset] );
			}else{
				m_ButtonArray[i].gameObject.SetActive( false );
			}
		}
	}
}
