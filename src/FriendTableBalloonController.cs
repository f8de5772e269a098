/*
 * Shows a popup with a user's name and up to five action buttons, then reports which button was
 * pressed. The caller first calls SetDispState, which writes the button labels and sprites and
 * calls SetButtonNum. SetButtonNum resizes the background, shows buttons 3 to 5 as needed and sets
 * the lower clamp limits. SetWorldPosY then places the popup, keeping it between those limits and
 * moving the arrow by the amount that was clamped off, so SetDispState must run first. Clicks set
 * m_Answer through OnClickButton, which maps the button name to an action for the current state;
 * the caller polls GetAnswer, which clears the answer.
 */
using UnityEngine;

public class FriendTableBalloonController : CommonWindowController {
	/// <summary>
	/// Values handed out by GetAnswer; eNone means nothing is pending, and eClose is set by a tap
	/// on the touch blocker.
	/// </summary>
	public enum eAnswer
	{
		eNone,
		eClose,
		eVisit,
		eDetail,
		eFriendDelete,
		eMailSend,
		eMailReceive,
		eMailDelete,
		eFriendPropose,
		eFriendApproval,
		eFriendRejection,
		eFriendWithDraw,
		eBuilding,
		eDeckDetail,
		eToBattle,
		eAddFavorite,
		eRemoveFavorite,
	}

	/// <summary>
	/// Picks both the labels SetDispState writes and the answer OnClickButton gives for each
	/// button; each NoVisit variant drops the visit action and moves the remaining buttons up one
	/// slot.
	/// </summary>
	public enum eDispState
	{
		eFriendTable=0,					//盟友武将一覧
		eFriendTableFavorite,			//盟友お気に入り一覧
		eOthers,						//他ユーザー
		eProposed,						//申請中
		eFriendApprication,				//盟友申請
		eMailReceive,					//手紙受信一覧
		eMailReceiveAdmin,				//手紙受信一覧(運営)
		eIineHistory,					//いいね履歴(他人)
		eIineHistoryFriend,				//いいね履歴(盟友)
		eBuildingCooper,				//建造協力者
		eBattleFriendTable,				//フレンド救援盟友一覧
		eBattleUnitTable,				//盟友部隊一覧
		eBattleHelperTable,				//バトル救援選択
		eRankingTable,					//ランキング一覧
		eRankingTableProposing,			//ランキング一覧(申請中)
		eRankingTableFriend,			//ランキング一覧(盟友)
		eFriendTableNoVisit,			//盟友武将一覧	活動報告未
		eFriendTableFavoriteNoVisit,	//盟友お気に入り一覧	活動報告未
		eFriendAppricationNoVisit,		//盟友申請	活動報告未
		eProposedNoVisit,				//申請中	活動報告未
		eOthersNoVisit,					//他ユーザー	活動報告未
	}

	/// <summary>
	/// Read by OnClickButton, so it has to match the layout last built by SetDispState; it starts
	/// as eFriendTable, the zero value.
	/// </summary>
	private eDispState	m_DispState;
	private eAnswer		m_Answer;

	public UISprite		m_SpriteBack;				//背景

	public UISprite		m_SpriteArrow;				//吹き出し元をさす矢印

	public UILabel		m_LabelName;				//name

	public GameObject	m_Buttons;					//ボタン格納オブジェクト

	public UIButton		m_Button1;					//遊びに行くボタン
	public UILabel		m_LabelButton1;				//ボタン1のラベル
	public UILabel		m_LabelButton1Shadow;		//ボタン1のラベル(影)
	public UISprite		m_SpriteButton1;			//ボタン1の背景

	public UIButton		m_Button2;					//武将詳細ボタン
	public UILabel		m_LabelButton2;				//ボタン2のラベル
	public UILabel		m_LabelButton2Shadow;		//ボタン2のラベル(影)
	public UISprite		m_SpriteButton2;			//ボタン2の背景

	public UIButton		m_Button3;					//手紙送信ボタン
	public UILabel		m_LabelButton3;				//ボタン3のラベル
	public UILabel		m_LabelButton3Shadow;		//ボタン3のラベル(影)
	public UISprite		m_SpriteButton3;			//ボタン3の背景
	public UISprite		m_SpriteText3;				//ボタン3の文字

	public UIButton		m_Button4;					//「お気に入りに追加」ボタン
	public UILabel		m_LabelButton4;				//ボタン4のラベル
	public UILabel		m_LabelButton4Shadow;		//ボタン4のラベル(影)
	public UISprite		m_SpriteButton4;			//ボタン4の背景
	public UISprite		m_SpriteText4;				//ボタン4の状態別 文字

	public UIButton		m_Button5;					//「削除」ボタン
	public UILabel		m_LabelButton5;				//ボタン5のラベル
	public UILabel		m_LabelButton5Shadow;		//ボタン5のラベル(影)
	public UISprite		m_SpriteButton5;			//ボタン5の背景

	public GameObject	m_TouchBlocker;				//タッチブロッカー

	/// <summary>
	/// Local-space Y limits for the popup in the 3-button layout; the ARROW pair bounds the
	/// overshoot the arrow can still show before it is hidden.
	/// </summary>
	private const float POSY_MAX_3BUTTON		= 120.0f;
	private const float POSY_MIN_3BUTTON		= -80.0f;
	private const float POSY_MAX_3BUTTON_ARROW	=  125.0f;
	private const float POSY_MIN_3BUTTON_ARROW	= -152.0f;
	/// <summary>
	/// Height of one button row, used both to scale the background and to shift the clamp limits
	/// per button.
	/// </summary>
	private const float POS_OFFSET				= 90.0f;
	/// <summary>
	/// Used as the upper clamp for every NoVisit state in place of POSY_MAX_3BUTTON.
	/// </summary>
	private const float POSY_BOTTOM_4BUTTON		= 500.0f;

	/// <summary>
	/// Records the layout last chosen by SetButtonNum.
	/// </summary>
	private eButtonNum m_ButtonNum = eButtonNum.e3Button;

	public enum eButtonNum
	{
		e2Button,
		e3Button,
		e4Button,
		e5Button,
	}

	/// <summary>
	/// Background scale for three buttons; SetButtonNum changes y by POS_OFFSET per button, giving
	/// 290 for two, 470 for four and 560 for five.
	/// </summary>
	readonly Vector3 SIZE_SPRITEBACK_3BUTTON = new Vector3( 240.0f, 380.0f, 1.0f );

	/// <summary>
	/// Live clamp limits, starting at the 3-button values; SetDispState overwrites the max and
	/// SetButtonNum overwrites both mins, while m_PosYMaxArrow keeps its initial value in this
	/// class.
	/// </summary>
	private float m_PosYMax = POSY_MAX_3BUTTON;
	private float m_PosYMin = POSY_MIN_3BUTTON;
	private float m_PosYMaxArrow = POSY_MAX_3BUTTON_ARROW;
	private float m_PosYMinArrow = POSY_MIN_3BUTTON_ARROW;

	// オープン前.
	protected override void BeforeOpen()
	{
		// Only the name and the first two buttons are shown here; buttons 3 to 5 are left to
		// SetButtonNum, and clearing the answer keeps a click from an earlier opening from being
		// reported.
		m_TouchBlocker.SetActive( true );
		m_LabelName.gameObject.SetActive( true );
		m_Button1.gameObject.SetActive( true );
		m_Button2.gameObject.SetActive( true );
		m_Answer = eAnswer.eNone;
	}

	// クローズ前.
	protected override void BeforeClose()
	{
		// The touch blocker is not hidden here; JustClose turns it off. m_Button5 is null-checked
		// because it may not be assigned.
		m_LabelName.gameObject.SetActive( false );
		m_Button1.gameObject.SetActive( false );
		m_Button2.gameObject.SetActive( false );
		m_Button3.gameObject.SetActive( false );
		m_Button4.gameObject.SetActive( false );
		if ( m_Button5 != null ) {
			m_Button5.gameObject.SetActive( false );
		}
		m_Answer = eAnswer.eNone;
	}

	// 即クローズ.
	protected override void JustClose()
	{
		m_TouchBlocker.SetActive( false );
	}

	private void OnClickBlocker()
	{
		m_Answer = eAnswer.eClose;
	}

	// Y座標設定(からのY座標か、ボタン数による).
	public bool SetWorldPosY( float worldPosY )
	{
		// Moving in world space and then reading back the local position makes the clamp use the
		// parent's coordinate space.
		Vector3 worldPosition = transform.position;
		worldPosition.y = worldPosY;
		transform.position = worldPosition;

		Vector3 localPosition = transform.localPosition;
		// overY is the signed distance past the nearest limit, or zero inside the range; for
		// example, with the 3-button limits a local y of 150 gives overY 30 and the popup is
		// clamped to 120.
		float overY = 0.0f;
		if( localPosition.y > m_PosYMax )
		{
			overY = localPosition.y - m_PosYMax;
			localPosition.y = m_PosYMax;
			transform.localPosition = localPosition;
		}
		else if( localPosition.y < m_PosYMin )
		{
			overY = localPosition.y - m_PosYMin;
			localPosition.y = m_PosYMin;
			transform.localPosition = localPosition;
		}

		// The popup stays clamped even when this check fails; only the arrow is hidden. An overY
		// of 180 is past 125, so the method returns false.
		if( overY > m_PosYMaxArrow || overY < m_PosYMinArrow )
		{
			m_SpriteArrow.gameObject.SetActive( false );
			return false;
		}

		// 吹き出し矢印
		m_SpriteArrow.gameObject.SetActive( true );
		// The arrow is moved by the clamped-off amount so it still points at the requested height;
		// in the example above it sits at local y 30 and the method returns true.
		localPosition = m_SpriteArrow.transform.localPosition;
		localPosition.y = overY;
		m_SpriteArrow.transform.localPosition = localPosition;
		return true;
	}
	/// <summary>
	/// Works like the one-argument overload but also lays out the buttons, name and background from
	/// buttonNum. That argument is a count of buttons such as 2, not an eButtonNum value, and this
	/// overload leaves the clamp limits and m_ButtonNum as they are.
	/// </summary>
	public bool SetWorldPosY( float worldPosY,int buttonNum )
	{
		Vector3 worldPosition = transform.position;
		worldPosition.y = worldPosY;
		transform.position = worldPosition;

		Vector3 localPosition = transform.localPosition;
		float overY = 0.0f;
		if( localPosition.y > m_PosYMax )
		{
			overY = localPosition.y - m_PosYMax;
			localPosition.y = m_PosYMax;
			transform.localPosition = localPosition;
		}
		else if( localPosition.y < m_PosYMin )
		{
			overY = localPosition.y - m_PosYMin;
			localPosition.y = m_PosYMin;
			transform.localPosition = localPosition;
		}

		// Each missing button below four lowers the layout by 90; for example, 4 gives buttons at
		// 210, name at 340 and background at 410, and 2 gives 30, 160 and 230. This happens before
		// the arrow check, so it applies even when false is returned.
		float offset = ( 4 - buttonNum ) * POS_OFFSET;
		m_Buttons.transform.localPosition = new Vector3( 0.0f,210.0f - offset,0.0f ); 			//ボタン類
		m_LabelName.transform.localPosition = new Vector3( 0.0f,340.0f - offset,-2.0f );		//name
		m_SpriteBack.transform.localPosition = new Vector3( 0.0f,410.0f - offset,-1.0f );		//背景

		if( overY > m_PosYMaxArrow || overY < m_PosYMinArrow )
		{
			m_SpriteArrow.gameObject.SetActive( false );
			return false;
		}

		// 吹き出し矢印
		m_SpriteArrow.gameObject.SetActive( true );
		localPosition = m_SpriteArrow.transform.localPosition;
		localPosition.y = overY;
		m_SpriteArrow.transform.localPosition = localPosition;
		return true;
	}

	//ボタンが押されたら
	private void OnClickButton(GameObject go)
	{
		// The action is chosen first by m_DispState and then by the clicked object's name, Button1
		// to Button5. A name or state not listed leaves m_Answer unchanged, and each mapping must
		// mirror the labels SetDispState writes for that state.
		if( m_DispState == eDispState.eFriendTable ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eVisit;			break;
			case "Button2":	m_Answer = eAnswer.eDetail;			break;
			case "Button3":	m_Answer = eAnswer.eMailSend;		break;
			case "Button4":	m_Answer = eAnswer.eAddFavorite;	break;
			case "Button5":	m_Answer = eAnswer.eFriendDelete;	break;
			}
		}
		else if( m_DispState == eDispState.eFriendTableFavorite ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eVisit;			break;
			case "Button2":	m_Answer = eAnswer.eDetail;			break;
			case "Button3":	m_Answer = eAnswer.eMailSend;		break;
			case "Button4":	m_Answer = eAnswer.eRemoveFavorite;	break;
			case "Button5":	m_Answer = eAnswer.eFriendDelete;	break;
			}
		}
		else if( m_DispState == eDispState.eOthers ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendPropose;		break;
			case "Button2":	m_Answer = eAnswer.eVisit;				break;
			case "Button3":	m_Answer = eAnswer.eDetail;				break;
			}
		}
		else if( m_DispState == eDispState.eProposed ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendWithDraw;		break;
			case "Button2":	m_Answer = eAnswer.eVisit;				break;
			case "Button3":	m_Answer = eAnswer.eDetail;				break;
			}
		}
		else if( m_DispState == eDispState.eFriendApprication ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendApproval;		break;
			case "Button2":	m_Answer = eAnswer.eFriendRejection;	break;
			case "Button3":	m_Answer = eAnswer.eVisit;				break;
			case "Button4":	m_Answer = eAnswer.eDetail;				break;
			}
		}
		else if( m_DispState == eDispState.eMailReceive ||
				 m_DispState == eDispState.eMailReceiveAdmin ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eMailReceive;	break;
			case "Button2":	m_Answer = eAnswer.eVisit;			break;
			case "Button3":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eIineHistory ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendPropose;	break;
			case "Button2":	m_Answer = eAnswer.eVisit;			break;
			case "Button3":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eIineHistoryFriend ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eVisit;			break;
			case "Button2":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eBuildingCooper ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eBuilding;		break;
			case "Button2":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eBattleHelperTable ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eToBattle;		break;
			case "Button2":	m_Answer = eAnswer.eDeckDetail;		break;
			}
		}
		else if( m_DispState == eDispState.eBattleFriendTable ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eDeckDetail;		break;
			case "Button2":	m_Answer = eAnswer.eVisit;			break;
			}
		}
		else if( m_DispState == eDispState.eBattleUnitTable ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendPropose;	break;
			case "Button2":	m_Answer = eAnswer.eDeckDetail;		break;
			}
		}
		else if( m_DispState == eDispState.eRankingTable ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eVisit;			break;
			case "Button2":	m_Answer = eAnswer.eFriendPropose;	break;
			case "Button3":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eRankingTableProposing ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eVisit;			break;
			case "Button2":	m_Answer = eAnswer.eFriendWithDraw;	break;
			case "Button3":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eRankingTableFriend ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eVisit;			break;
			case "Button2":	m_Answer = eAnswer.eDetail;			break;
			}
		}
		else if( m_DispState == eDispState.eFriendTableNoVisit ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eDetail;			break;
			case "Button2":	m_Answer = eAnswer.eMailSend;		break;
			case "Button3":	m_Answer = eAnswer.eAddFavorite;	break;
			case "Button4":	m_Answer = eAnswer.eFriendDelete;	break;
			}
		}
		else if( m_DispState == eDispState.eFriendTableFavoriteNoVisit ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eDetail;			break;
			case "Button2":	m_Answer = eAnswer.eMailSend;		break;
			case "Button3":	m_Answer = eAnswer.eRemoveFavorite;	break;
			case "Button4":	m_Answer = eAnswer.eFriendDelete;	break;
			}
		}
		else if( m_DispState == eDispState.eFriendAppricationNoVisit ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendApproval;		break;
			case "Button2":	m_Answer = eAnswer.eFriendRejection;	break;
			case "Button3":	m_Answer = eAnswer.eDetail;				break;
			}
		}
		else if( m_DispState == eDispState.eProposedNoVisit ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendWithDraw;		break;
			case "Button2":	m_Answer = eAnswer.eDetail;				break;
			}
		}
		else if( m_DispState == eDispState.eOthersNoVisit ) {
			switch( go.name ) {
			case "Button1":	m_Answer = eAnswer.eFriendPropose;		break;
			case "Button2":	m_Answer = eAnswer.eDetail;				break;
			}
		}
	}

	/// <summary>
	/// Read-and-clear, so each click is reported once and a caller polling every frame sees eNone
	/// between clicks.
	/// </summary>
	public eAnswer GetAnswer()
	{
		eAnswer ret = m_Answer;
		m_Answer = eAnswer.eNone;
		return ret;
	}

	//一時的に
	public void SetName(string name)
	{
		m_LabelName.text = name;
	}

	//各カテゴリから受け取り
	public void SetFriendData(RDHTypes.Friendship data)
	{
		// Each of these setters copies only the name field into the label, so data must not be
		// null.
		m_LabelName.text = data.name;
	}
	public void SetMailData(RDHTypes.Mail data)
	{
		m_LabelName.text = data.name;
	}
	public void SetIineHistoryData(RDHTypes.LikeHistory data)
	{
		m_LabelName.text = data.name;
	}
	public void SetBattleFriendData(RDHTypes.BattleUnitData data)
	{
		m_LabelName.text = data.name;
	}

	public void SetDispState(eDispState state)
	{
		// The state is stored before the layout is built because OnClickButton reads it to
		// interpret later clicks.
		m_DispState = state;

		// NoVisit states get the upper limit 500 and all others get 120; eBattleUnitTable later
		// overrides this with 60.
		switch( m_DispState )
		{
			case eDispState.eFriendTableNoVisit:
			case eDispState.eFriendTableFavoriteNoVisit:
			case eDispState.eFriendAppricationNoVisit:
			case eDispState.eProposedNoVisit:
			case eDispState.eOthersNoVisit:
				m_PosYMax = POSY_BOTTOM_4BUTTON;		//通常サイズ(4ボタン)バージョン
				break;
			default:
				m_PosYMax = POSY_MAX_3BUTTON;			//通常サイズ(3ボタン)バージョン
				break;
		}

		//切り替わるボタンはデフォルトっぽい感じに
		m_Button2.isEnabled = true;
		// Resets buttons 2 and 3 here because the admin mail state disables them and later states
		// would otherwise inherit that.
		m_Button3.isEnabled = true;
		// Every sprite goes back to button_10 first, and the states that need button_11 replace it
		// afterwards.
		m_SpriteButton1.spriteName = "UI_main_button_10";
		m_SpriteButton2.spriteName = "UI_main_button_10";
		m_SpriteButton3.spriteName = "UI_main_button_10";
		m_SpriteButton4.spriteName = "UI_main_button_10";
		if ( m_SpriteButton5 != null ) {
			m_SpriteButton5.spriteName	= "UI_main_button_10";
		}

		if( state == eDispState.eFriendTable )
		{
			// Each label and its shadow are always given the same text so the two stay aligned.
			m_LabelButton1.text = "遊びに行く";			m_LabelButton1Shadow.text = "遊びに行く";
			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			m_LabelButton3.text = "手紙送信";			m_LabelButton3Shadow.text = "手紙送信";
			// Button 4 shows its text through m_SpriteText4 rather than the label; this state uses
			// text_134 while the favorite state uses text_135.
			m_LabelButton4.text = string.Empty;			m_LabelButton4Shadow.text = string.Empty;
			m_SpriteButton4.spriteName = "UI_main_button_11";
			if ( m_SpriteText4 != null )
			{
				m_SpriteText4.gameObject.SetActive( true );
				m_SpriteText4.spriteName = "UI_main_text_134";
			}

			// Button 5 is set up only when its label is assigned; otherwise SetButtonNum is not
			// called in this branch and the layout from the previous state stays.
			if ( m_LabelButton5 != null ) {
				m_LabelButton5.text = "削除";				m_LabelButton5Shadow.text = "削除";
				m_SpriteButton5.spriteName = "UI_main_button_11";
				SetButtonNum( eButtonNum.e5Button );
				// Restores the enabled, white look, because the favorite state leaves button 5
				// grey with its UIButton disabled.
				m_Button5.GetComponent<UIButton>().enabled = true;
				m_Button5.GetComponent<BoxCollider>().enabled = true;
				m_Button5.GetComponent<UIButton>().hover = Color.white;
				m_SpriteButton5.color = Color.white;;
			}
		}
		else if( state == eDispState.eFriendTableFavorite )
		{
			m_LabelButton1.text = "遊びに行く";			m_LabelButton1Shadow.text = "遊びに行く";
			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			m_LabelButton3.text = "手紙送信";			m_LabelButton3Shadow.text = "手紙送信";
			m_LabelButton4.text = string.Empty;			m_LabelButton4Shadow.text = string.Empty;
			m_SpriteButton4.spriteName = "UI_main_button_11";
			if ( m_SpriteText4 != null )
			{
				m_SpriteText4.gameObject.SetActive( true );
				m_SpriteText4.spriteName = "UI_main_text_135";
			}

			// Uses Unity's object-to-bool test, which is false for a missing or destroyed
			// reference.
			if ( m_LabelButton5 ) {
				m_LabelButton5.text = "削除";				m_LabelButton5Shadow.text = "削除";
				m_SpriteButton5.spriteName = "UI_main_button_11";
				SetButtonNum( eButtonNum.e5Button );
				// The UIButton component is disabled and tinted grey, but the collider stays
				// enabled.
				m_Button5.GetComponent<UIButton>().enabled = false;
				m_Button5.GetComponent<BoxCollider>().enabled = true;
				m_Button5.GetComponent<UIButton>().hover = Color.grey;
				m_SpriteButton5.color = Color.grey;
			}
		}
		else if( state == eDispState.eOthers )
		{
			m_LabelButton1.text = "盟友申請";			m_LabelButton1Shadow.text = "盟友申請";
			m_LabelButton2.text = "遊びに行く";			m_LabelButton2Shadow.text = "遊びに行く";
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eProposed )
		{
			m_LabelButton1.text = "申請取消";			m_LabelButton1Shadow.text = "申請取消";
			m_SpriteButton1.spriteName = "UI_main_button_11";

			m_LabelButton2.text = "遊びに行く";			m_LabelButton2Shadow.text = "遊びに行く";
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eFriendApprication )
		{
			m_LabelButton1.text = "承認";				m_LabelButton1Shadow.text = "承認";
			m_LabelButton2.text = "拒否";				m_LabelButton2Shadow.text = "拒否";
			m_SpriteButton2.spriteName = "UI_main_button_11";

			m_LabelButton3.text = "遊びに行く";			m_LabelButton3Shadow.text = "遊びに行く";
			m_LabelButton4.text = "武将詳細";			m_LabelButton4Shadow.text = "武将詳細";
			// Button 4 shows its action through the label in this state, so the text sprite is
			// hidden.
			if ( m_SpriteText4 ) {
				m_SpriteText4.gameObject.SetActive( false );
			}
			SetButtonNum( eButtonNum.e4Button );
		}
		else if( state == eDispState.eMailReceive )
		{
			m_LabelButton1.text = "手紙確認";			m_LabelButton1Shadow.text = "手紙確認";
			m_LabelButton2.text = "遊びに行く";			m_LabelButton2Shadow.text = "遊びに行く";
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eMailReceiveAdmin )
		{
			m_LabelButton1.text = "手紙確認";			m_LabelButton1Shadow.text = "手紙確認";
			m_LabelButton2.text = "遊びに行く";			m_LabelButton2Shadow.text = "遊びに行く";
			// Buttons 2 and 3 are disabled; the 2-button layout below also hides button 3.
			m_Button2.isEnabled = false;
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			m_Button3.isEnabled = false;
			SetButtonNum( eButtonNum.e2Button );	
		}
		else if( state == eDispState.eIineHistory )
		{
			m_LabelButton1.text = "盟友申請";			m_LabelButton1Shadow.text = "盟友申請";
			m_LabelButton2.text = "遊びに行く";			m_LabelButton2Shadow.text = "遊びに行く";
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eIineHistoryFriend )
		{
			m_LabelButton1.text = "遊びに行く";			m_LabelButton1Shadow.text = "遊びに行く";
			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eBuildingCooper )
		{
			m_LabelButton1.text = "選択";				m_LabelButton1Shadow.text = "選択";
			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eBattleHelperTable )
		{
			m_LabelButton1.text = "選択する";			m_LabelButton1Shadow.text = "選択する";
			m_LabelButton2.text = "デッキ詳細";			m_LabelButton2Shadow.text = "デッキ詳細";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eBattleFriendTable )
		{
			m_LabelButton1.text = "デッキ詳細";			m_LabelButton1Shadow.text = "デッキ詳細";
			m_LabelButton2.text = "遊びに行く";			m_LabelButton2Shadow.text = "遊びに行く";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eBattleUnitTable )
		{
			// Overrides the upper limit set by the switch at the top of this method.
			m_PosYMax = 60.0f;
			m_LabelButton1.text = "盟友申請";			m_LabelButton1Shadow.text = "盟友申請";
			m_LabelButton2.text = "部隊詳細";			m_LabelButton2Shadow.text = "部隊詳細";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eRankingTable )
		{
			m_LabelButton1.text = "遊びに行く";			m_LabelButton1Shadow.text = "遊びに行く";
			m_LabelButton2.text = "盟友申請";			m_LabelButton2Shadow.text = "盟友申請";
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eRankingTableProposing )
		{
			m_LabelButton1.text = "遊びに行く";			m_LabelButton1Shadow.text = "遊びに行く";
			m_LabelButton2.text = "申請取消";			m_LabelButton2Shadow.text = "申請取消";
			m_SpriteButton2.spriteName = "UI_main_button_11";
			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eRankingTableFriend )
		{
			m_LabelButton1.text = "遊びに行く";			m_LabelButton1Shadow.text = "遊びに行く";
			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eFriendTableNoVisit )
		{
			m_LabelButton1.text = "武将詳細";			m_LabelButton1Shadow.text = "武将詳細";
			m_LabelButton2.text = "手紙送信";			m_LabelButton2Shadow.text = "手紙送信";
			m_LabelButton3.text = string.Empty;			m_LabelButton3Shadow.text = string.Empty;
			m_SpriteButton3.spriteName = "UI_main_button_11";
			// m_SpriteText3 is used without a null check, so it must be assigned for the NoVisit
			// friend states.
			m_SpriteText3.gameObject.SetActive( true );
			m_SpriteText3.spriteName = "UI_main_text_134";

			m_LabelButton4.text = "削除";				m_LabelButton4Shadow.text = "削除";
			m_SpriteButton4.spriteName = "UI_main_button_11";
			// Restores the enabled, white look that the favorite NoVisit state changes to grey.
			m_Button4.GetComponent<UIButton>().enabled = true;
			m_Button4.GetComponent<BoxCollider>().enabled = true;
			m_Button4.GetComponent<UIButton>().hover = Color.white;
			// The delete text is carried by the label, so the button 4 text sprite is hidden.
			m_SpriteText4.gameObject.SetActive( false );
			m_SpriteButton4.color = Color.white;;
			SetButtonNum( eButtonNum.e4Button );
		}
		else if( state == eDispState.eFriendTableFavoriteNoVisit )
		{
			m_LabelButton1.text = "武将詳細";			m_LabelButton1Shadow.text = "武将詳細";
			m_LabelButton2.text = "手紙送信";			m_LabelButton2Shadow.text = "手紙送信";
			m_LabelButton3.text = string.Empty;			m_LabelButton3Shadow.text = string.Empty;
			m_SpriteButton3.spriteName = "UI_main_button_11";
			m_SpriteText3.gameObject.SetActive( true );
			m_SpriteText3.spriteName = "UI_main_text_135";

			m_LabelButton4.text = "削除";				m_LabelButton4Shadow.text = "削除";
			m_SpriteButton4.spriteName = "UI_main_button_11";
			// Same pattern as button 5 in eFriendTableFavorite: the UIButton is disabled, the
			// collider is kept and the button is tinted grey.
			m_Button4.GetComponent<UIButton>().enabled = false;
			m_Button4.GetComponent<BoxCollider>().enabled = true;
			m_Button4.GetComponent<UIButton>().hover = Color.grey;
			m_SpriteText4.gameObject.SetActive( false );
			m_SpriteButton4.color = Color.grey;
			SetButtonNum( eButtonNum.e4Button );
		}
		else if( state == eDispState.eFriendAppricationNoVisit )
		{
			m_LabelButton1.text = "承認";				m_LabelButton1Shadow.text = "承認";
			m_LabelButton2.text = "拒否";				m_LabelButton2Shadow.text = "拒否";
			m_SpriteButton2.spriteName = "UI_main_button_11";

			m_LabelButton3.text = "武将詳細";			m_LabelButton3Shadow.text = "武将詳細";
			// Button 3 shows its label text here, so the text sprite that the NoVisit friend
			// states enable is turned off.
			m_SpriteText3.gameObject.SetActive( false );
			SetButtonNum( eButtonNum.e3Button );
		}
		else if( state == eDispState.eProposedNoVisit )
		{
			m_LabelButton1.text = "申請取消";			m_LabelButton1Shadow.text = "申請取消";
			m_SpriteButton1.spriteName = "UI_main_button_11";

			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e2Button );
		}
		else if( state == eDispState.eOthersNoVisit )
		{
			m_LabelButton1.text = "盟友申請";			m_LabelButton1Shadow.text = "盟友申請";
			m_LabelButton2.text = "武将詳細";			m_LabelButton2Shadow.text = "武将詳細";
			SetButtonNum( eButtonNum.e2Button );
		}


	}

	/// <summary>
	/// Buttons 1 and 2 are not touched here; BeforeOpen shows them. Each button beyond three adds
	/// POS_OFFSET to the background height, raises the lower clamp by the same amount and lowers
	/// the arrow limit by it.
	/// </summary>
	private void SetButtonNum(eButtonNum state)
	{
		m_ButtonNum = state;

		switch( state ) {
		// Two buttons: scale y 290, lower limit -170 and arrow lower limit -62.
		case eButtonNum.e2Button:
			Vector3 size2 = SIZE_SPRITEBACK_3BUTTON;
			size2.y -= POS_OFFSET;
			m_SpriteBack.cachedTransform.localScale	= size2;			//背景サイズ
			m_PosYMin = POSY_MIN_3BUTTON - POS_OFFSET;
			m_PosYMinArrow = POSY_MIN_3BUTTON_ARROW + POS_OFFSET;
			m_Button3.gameObject.SetActive( false );
			m_Button4.gameObject.SetActive( false );
			if( m_Button5 != null ) {
				m_Button5.gameObject.SetActive( false );
			}
			break;
		// Three buttons use the constants unchanged.
		case eButtonNum.e3Button:													//オリジナル
			m_SpriteBack.cachedTransform.localScale	= SIZE_SPRITEBACK_3BUTTON;	//背景サイズ
			m_PosYMin = POSY_MIN_3BUTTON;
			m_PosYMinArrow = POSY_MIN_3BUTTON_ARROW;
			m_Button3.gameObject.SetActive( true );
			m_Button4.gameObject.SetActive( false );
			if( m_Button5 != null ) {
				m_Button5.gameObject.SetActive( false );
			}
			break;
		// Four buttons: scale y 470, lower limit 10 and arrow lower limit -242.
		case eButtonNum.e4Button:
			Vector3 size4 = SIZE_SPRITEBACK_3BUTTON;
			size4.y += POS_OFFSET;
			m_SpriteBack.cachedTransform.localScale	= size4;			//背景サイズ
			m_PosYMin = POSY_MIN_3BUTTON + POS_OFFSET;
			m_PosYMinArrow = POSY_MIN_3BUTTON_ARROW - POS_OFFSET;
			m_Button3.gameObject.SetActive( true );
			m_Button4.gameObject.SetActive( true );
			if( m_Button5 != null ) {
				m_Button5.gameObject.SetActive( false );
			}
			break;
		// Five buttons: scale y 560, lower limit 100 and arrow lower limit -332; button 5 is shown
		// only when assigned.
		case eButtonNum.e5Button:
			Vector3 size5 = SIZE_SPRITEBACK_3BUTTON;
			size5.y += POS_OFFSET*2.0f;
			m_SpriteBack.cachedTransform.localScale	= size5;			//背景サイズ
			m_PosYMin = POSY_MIN_3BUTTON + POS_OFFSET*2.0f;
			m_PosYMinArrow = POSY_MIN_3BUTTON_ARROW - POS_OFFSET*2.0f;
			m_Button3.gameObject.SetActive( true );
			m_Button4.gameObject.SetActive( true );
			if( m_Button5 != null ) {
				m_Button5.gameObject.SetActive( true );
			}
			break;
		}
	}
}
