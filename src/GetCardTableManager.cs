/*
 * Screen that lists the cards just obtained, picks one of three list views by card count and opens
 * a card detail view when an icon is tapped. The owner calls SetCardDataList, then Setup, then
 * UpdateMain every frame. Setup only sets eSetup; the layout is chosen on the next UpdateMain,
 * after which the screen stays in eMain. Button handlers write m_Answer, which the owner reads
 * with GetAnswer. A tapped icon switches to eCommanderDetail until the detail view answers Back,
 * which restores the state saved in m_OldState.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// カード取得結果の一覧
/// </summary>
public class GetCardTableManager : MonoBehaviour {

	public enum eAnswer
	{
		eNone,
		eClose,
		eBack,
		eConfirm,
		eRetry,
	}
	private eAnswer m_Answer = eAnswer.eNone;

	/// <summary>
	/// ステート
	/// </summary>
	private enum eState
	{
		eWaitLoadTexture,

		eSetup,			//初期スタート・編成後のセットアップ指示用
		eMain,
		eCommanderDetail,	//カード詳細
		eWaitTween,		//TweenのAnimation終了を待つ
	}
	private eState m_State = eState.eMain;
	/// <summary>
	/// Holds the state to return to when the detail view closes.
	/// </summary>
	private eState m_OldState = eState.eMain;		//カード詳細から戻った時に戻る為に使う
	private eState m_NextState = eState.eMain;

	//ユニット一覧アイコン
    public GameObject m_EditObject;
	public GetCardTableListFor10 m_IconListFor10;
	public GetCardTableListFor10 m_IconListFor11;
	public UnitEditListController m_IconList;

	public ListArrowController m_ArrowController;
	public GameObject m_ListObjrct;

	public CastleBottomTextController m_Terop;

	CardData m_SelectedCardData;
	public Collider m_TouchBlocker;

	public UISprite m_SpriteConfirm;
	public UIButton m_ButtonBack;

	public static GetCardTableManager mInstance = null;
	
	///--------------------------------------------
	//!@brief 今の押下情報を取得
	public eAnswer GetAnswer()
	{
		// Read-once: each press is reported to one call, then the answer goes back to eNone.
		eAnswer ans = m_Answer;
		m_Answer = eAnswer.eNone;
		return ans;
	}
	///--------------------------------------------
	//!@brief インスタンス
	public static GetCardTableManager Instance
	{
		get
		{
			return mInstance;
		}
	}

	///--------------------------------------------
	// Use this for initialization
	private void Awake()
	{
		// Each Awake overwrites the singleton, so the last instance to wake is the one returned.
		mInstance = this;
	}


	///--------------------------------------------
	// Use this for initialization
	void Start () 
	{
        clsNguiRenderSupport.DispOn(this.gameObject);

		// After the NGUI render setup the object is deactivated, so the screen stays hidden until
		// the owner shows it.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void  Setup()
	{
		m_EditObject.SetActive(false);
		m_State = eState.eSetup;

		m_Terop.UpdateText(GameMessage.Get(GameMessage.eID.BottomText_CardGetResult));

	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public void UpdateMain()
	{
		switch( m_State )
		{
		case eState.eWaitLoadTexture:
			m_State = eState.eSetup;
			break;
		case eState.eSetup:
			{	
				// Layout by card count: 41 cards give the scrollable level-sorted list with
				// arrows, 25 give that list without arrows, 11 use the eleven-slot view, and 10 or
				// fewer, including 0, use the ten-slot view.
				if( m_IconList.GetCardDataArray().Length > 11 )
				{					
					m_IconList.SetUp( UnitEditListController.eSortState.eLevel );
					if(m_IconList.GetCardDataArray().Length >40)
					{
						m_ArrowController.Disp();
					}else
					{
						m_ArrowController.Hide();
					}
					m_IconList.m_DraggablePanel.gameObject.SetActive(true);
					m_IconListFor11.gameObject.SetActive(false);
					m_IconListFor10.gameObject.SetActive(false);

					m_ListObjrct.SetActive(true);
				}
				else if(m_IconList.GetCardDataArray().Length==11){
					m_IconListFor11.SetUp();
					m_ArrowController.Hide();
					m_ListObjrct.SetActive(false);

					m_IconList.m_DraggablePanel.gameObject.SetActive(false);
					m_IconListFor11.gameObject.SetActive(true);
					m_IconListFor10.gameObject.SetActive(false);

				}
				else{
					m_IconListFor10.SetUp();
					m_ArrowController.Hide();
					m_ListObjrct.SetActive(false);

					m_IconList.m_DraggablePanel.gameObject.SetActive(false);
					m_IconListFor10.gameObject.SetActive(true);
					m_IconListFor11.gameObject.SetActive(false);
				}
			}
			// The editor object is shown only after a layout has been chosen, and the screen then
			// waits in eMain.
			m_EditObject.SetActive(true);
			m_State = eState.eMain;
			break;
			//メイン----------------------------------------------
		case eState.eMain:
			break;

			//----------------------------------------------
		case eState.eCommanderDetail:
			CommanderDetailController.eAnswer detailAns = CommanderDetailController.Instance.GetAnswer();
			if(detailAns == CommanderDetailController.eAnswer.eBack)
			{
				// Returning from the detail view restores the black board at once, the saved state
				// and the editor object.
				CommonBlackBoardController.Instance.DispImidiate();
				m_State = m_OldState;
				CommanderDetailController.Instance.Hide();
				m_EditObject.SetActive(true);
			}
			break;
		case eState.eWaitTween:
			// Moves to m_NextState after one frame in eWaitTween.
			m_State = m_NextState;
			break;
		}
	}
	/// <summary>
	/// リストの削除
	/// </summary>
	public void Delete()
	{
		// All three views are reset, whichever one was in use, and the state goes back to eMain.
		m_IconList.Delete();
		m_IconListFor10.Delete();
		m_IconListFor11.Delete();
        
		m_State = eState.eMain;
    }//end Delete

	///--------------------------------------------
	//!@brief ReturnTitle時のデストラクト
	public void DestructForReturnTitle()
	{
	}
	///--------------------------------------------
	//!@brief コマンダーアトラスの取得
	public UIAtlas[] GetCommanderIconAtlas()
	{
		return null;
	}

	/// <summary>
	/// 返るボタンのイベント
	/// </summary>
	void OnClickReturnButton()
	{
		//まだOpenしていない時は何もしない
		//編成準備待ち
		if(m_State != eState.eMain)
		{
			return;
		}	

		m_Answer = eAnswer.eBack;
	}
	/// <summary>
	/// 閉じるボタンのイベント
	/// </summary>
	void OnClickCloseButton()
	{
		
		// Close is recorded in any state, unlike Back.
		m_Answer = eAnswer.eClose;
	}

	/// <summary>
	/// 一覧ボタンが押されたイベント
	/// </summary>
	void OnClickListButton(GameObject go )
	{
		if(m_State != eState.eMain)
		{
			//カード詳細やフィルターなどが出ている時は反応しない
			return;
		}
		
		// NGUI gives mouse input negative touch ids and the first finger id 0, so only those
		// inputs open a detail view.
		if (UICamera.currentTouchID > 0)
		{
			return;
		}
		
		CardData	cardData = null;
		// The same count test used in eSetup decides which view owns the pressed button.
		if( m_IconList.GetCardDataArray().Length > 11 )
		{
			// カードデータ確認
			cardData = m_IconList.GetPushedButtonData(go);
			
			// A tap on an empty slot gives no card and opens nothing.
			if( cardData == null )
			{
				return;
			}
			// Marks the card old by its managementID, then refreshes that view so its icons
			// reflect the change.
			UserDataManager.Instance.GetCardManager().MarkOldCard(cardData.managementID);
			m_IconList.UpdateCard();
		}
		else if(m_IconList.GetCardDataArray().Length==11)
		{
			// カードデータ確認
			cardData = m_IconListFor11.GetPushedButtonData(go);
			
			UserDataManager.Instance.GetCardManager().MarkOldCard(cardData.managementID);
			m_IconListFor11.UpdateCard();
		}
		else{
			// カードデータ確認
			cardData = m_IconListFor10.GetPushedButtonData(go);
			
			UserDataManager.Instance.GetCardManager().MarkOldCard(cardData.managementID);
			m_IconListFor10.UpdateCard();
		}
		

		// Saves eMain, hides the editor and opens the detail view for the tapped card.
		m_OldState = m_State;
		m_EditObject.SetActive(false);
		CommanderDetailController.Instance.UpdateData(cardData);
		CommanderDetailController.Instance.Disp();
		m_State = eState.eCommanderDetail;
	}
		
	void OnClickConfirmButton()
	{
		m_Answer = eAnswer.eConfirm;
	}
	void OnClickRetryButton()
	{
		m_Answer = eAnswer.eRetry;
	}

	//----------------------------------

	/// <summary>
	/// カードデータ管理クラスのセット.
	/// </summary>
	public void SetCardDataList(List<CardData> list )
	{
		// All three views get the same list, so whichever one eSetup picks reads the same cards.
		m_IconList.SetCardList( list );
		m_IconListFor10.SetCardList( list );
			m_IconListFor11.SetCardList( list );
	}
}
