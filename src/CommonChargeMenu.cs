/*
 * Runs a shop window that lists ryo items. BeforeOpen puts the menu in eMain, where UpdateMain
 * drives the item list and refreshes the estate display when the list answers 1. KickShopGetList
 * asks the server for the shop list, and its callback stores the items and records eReady or
 * eError. The close button records eBack. Callers read the result once through GetAnswerState,
 * which clears it.
 */
using UnityEngine;
using static GameServer;

public class CommonChargeMenu : CommonWindowController {
	public enum eAnswerState{
		eNone = 0,
		eReady,
		eError,
		eBack,
	};

	public ShopRyoListControler m_RyoList;
	public CastleEstateDispController m_Param;
	public CastleBottomTextController m_Terop;
	public GameObject m_TouchBlocker;

	//	----------------------------------------------------------------


	public static CommonChargeMenu mInstance = null;



	
	/// <summary>
	/// eMain is the only state in which UpdateMain and the close button act.
	/// </summary>
	private eState						m_State = eState.eMain;
	private eAnswerState m_AnswerState;
	public static CommonChargeMenu Instance{
		
		get{
			return mInstance;
		}
	}
	
	
	//	---------------------------------------------------------------------------------------------
	
	void Awake(){
		
		mInstance = this;
	}

	public void Setup(){
		m_State = eState.eIdle;
		m_RyoList.Setup( CastleListManager.eState.eShopRyo );
		
		m_Terop.UpdateText( CastleListManager.eState.eShopRyo );
	}

	protected override void UpdateMain(){
		int Answer = -1;
		switch( m_State ){
		case eState.eMain:

			m_RyoList.UpdateMain();
			Answer = m_RyoList.GetAnswer();
			// An answer of 1 from the list is the only value that triggers a refresh of the
			// displayed estate.
			if( Answer == 1) {
				m_Param.UpdateDisp();
			}
			
			break;
		}
	}

	public void KickShopGetList(){
		
		GameServer.Shop.Get_List( CallbackShopGetList, eRetry.DialogCancel );
		m_State = eState.eWaitShopGetList;
		
		LoadingIndicater.Instance.Activate( true );
		// The touch blocker and loading indicator stay up until CallbackShopGetList clears them,
		// on success or on failure.
		m_TouchBlocker.SetActive( true );
	}
	
	private void CallbackShopGetList( RDHBase rd ){
		
		LoadingIndicater.Instance.Deactivate();
		m_TouchBlocker.SetActive( false );
		
		RDHShopGet_List Rd = (RDHShopGet_List)rd;
		
		// A transport error and a non-SUCCESS result are both reported to the caller as eError.
		if( Rd.IsErrorHappened() ){
			
			m_State = eState.eError;
			m_AnswerState = eAnswerState.eError;
			return;
		}
		
		if( Rd.GetResult() != eResult.SUCCESS ){
			
			m_State = eState.eError;
			m_AnswerState = eAnswerState.eError;
			return;
		}
		
		m_RyoList.SetItemList( Rd.shopItems );
		
		// The menu leaves eMain here, so UpdateMain stops driving the list until BeforeOpen sets
		// eMain again.
		m_State = eState.eReady;
		m_AnswerState = eAnswerState.eReady;

	}
	protected override void BeforeOpen(){
		m_AnswerState = eAnswerState.eNone;
		m_State = eState.eMain;
		m_Param.Setup();
		m_TouchBlocker.SetActive( true );
	}
	
	protected override void JustOpen(){
		m_TouchBlocker.SetActive( false );
	}
	
	protected override void BeforeClose(){
		m_AnswerState = eAnswerState.eNone;
		m_State = eState.eIdle;
		m_TouchBlocker.SetActive( true );
	}

	protected override void JustClose(){
		m_TouchBlocker.SetActive( false );
	}
	
	/// <summary>
	/// Read-once: a second call returns eNone until the callback or the close button sets a new
	/// answer.
	/// </summary>
	public eAnswerState GetAnswerState(){
		eAnswerState answer = m_AnswerState;
		m_AnswerState = eAnswerState.eNone;
		return answer;
	}

	public enum eState{
		
		eIdle = 0,
		eWaitShopGetList,
		eReady,
		eError,
		eMain,
		eMax,
	};
	
	

	private void OnClickCloseButton()
	{
		// Clicks are ignored while loading, idle or in error.
		if (m_State != eState.eMain)
		{
			return;
		}
		
		m_AnswerState = eAnswerState.eBack;
	}
}
