/*
 * Steps a state machine from a "not enough gems" prompt to the gem shop and back; the owner calls
 * UpdateMain every frame until IsEnd is true. Open starts with a yes/no prompt and OpenNoConfirm
 * skips it; both then ask for age confirmation unless SystemDataManager already records the user
 * as adult. Going to the shop fades in a load screen, hides m_EditObject, fetches the shop list,
 * opens CommonChargeMenu and fades out. On Back it fades in, closes the menu, shows m_EditObject
 * again, refreshes m_Label with the player's current gems and waits for the fade-out.
 */
using UnityEngine;

/// <summary>
/// ジェム(宝玉)のショップへ行く際のフロー
/// </summary>
public class GemShopFlow : MonoBehaviour {

	/// <summary>
	/// 状態
	/// </summary>
	private enum eState
	{
		eNone,
		eShortRyo,				//宝玉不足
		eConfirmAdult,			//成人しているかの確認
		eWaitLoadAnimForRyoShop,//ショップ画面の準備前にロード画面
		eWaitShopGetList,		//ジェムのショップ情報を取得してる
		eRyoShop,				//ジェムのショップ
		eWaitLoadAnimCloseForRyoShopReturn,	//ショップ画面から戻った時のロード画面
		eWaitLoadAnimOpenForRyoShopReturn,	//ショップ画面から戻った時のロード画面
		eEnd,					//終了
	}
	/// <summary>
	/// Stays eNone until Open or OpenNoConfirm; UpdateMain has no case for eNone or eEnd, so it
	/// does nothing in those states.
	/// </summary>
	private eState m_State;


	/// <summary>
	/// Hidden while the shop is shown and re-enabled on the way back.
	/// </summary>
	UnityEngine.GameObject m_EditObject;



	/// <summary>
	/// 開く
	/// </summary>
	public void Open( GameObject editObject ,UILabel label )
	{
		m_Label = label;
		m_EditObject = editObject;

		ConfirmWindow.Instance.SetText ("宝玉が足りません。\nお店で購入しますか？");
		ConfirmWindow.Instance.SetSubTitle ("宝玉不足");
		ConfirmWindow.Instance.SetYesButtonText (ConfirmWindow.eButtonText.eYes);
		ConfirmWindow.Instance.SetNoButtonText (ConfirmWindow.eButtonText.eNo);
		ConfirmWindow.Instance.Open();
		
		m_State = eState.eShortRyo;
	}

	/// <summary>
	/// 開くが確認窓なしで
	/// </summary>
	public void OpenNoConfirm( GameObject editObject , UILabel label )
	{
		m_Label = label;
		if (SystemDataManager.Instance.adult) {
			CommonBlackBoardController.Instance.Hide ();					
			LoadAnimManager.Instance.FadeIn ();
			m_State = eState.eWaitLoadAnimForRyoShop;
		} else {
			ChargeConfirmWindow.Instance.Open();
			m_State = eState.eConfirmAdult;
		}
		m_EditObject = editObject;
	}

	/// <summary>
	/// 終了しているかどうか
	/// </summary>
	public bool IsEnd()
	{
		return m_State == eState.eEnd;
	}

	/// <summary>
	/// Optional; when null, the gem count refresh on return is skipped.
	/// </summary>
	UILabel m_Label;
	
	/// <summary>
	/// メイン更新
	/// </summary>
	public void UpdateMain( ) {
		
		PlayerDataManager pm;
		
		switch( m_State )
		{
		case eState.eShortRyo:
			//宝玉足りないので購入するか
			ConfirmWindow.eAnswer ans1 = ConfirmWindow.Instance.GetAnswer();
			if(ans1 == ConfirmWindow.eAnswer.eYes)
			{
				if(SystemDataManager.Instance.adult)
				{
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();					
					LoadAnimManager.Instance.FadeIn();
					m_State = eState.eWaitLoadAnimForRyoShop;
				}else
				{
					ConfirmWindow.Instance.Close();
					ChargeConfirmWindow.Instance.Open();
					m_State = eState.eConfirmAdult;
				}
			}
			else if(ans1 == ConfirmWindow.eAnswer.eNo)
			{
				CommonBlackBoardController.Instance.Hide();
				ConfirmWindow.Instance.Close();
			}
			// This closed-window check runs every frame in this state, after the answer handling.
			if(ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_State = eState.eEnd;
			}
			break;
			
		case eState.eConfirmAdult:
			ChargeConfirmWindow.eAnswerState ans2 = ChargeConfirmWindow.Instance.GetAnswerState();
			if(ans2 == ChargeConfirmWindow.eAnswerState.eYes)
			{
				// The checkbox only decides whether the adult flag is stored; answering Yes goes
				// on to the shop either way.
				if(ChargeConfirmWindow.Instance.IsCheckedAdult())
				{
					SystemDataManager.Instance.adult=true;
					// Stores the flag, so later flows open the shop without the age step.
					LocalSaveDataManager.Instance.Save(0);
				}
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();					
				LoadAnimManager.Instance.FadeIn();
				m_State = eState.eWaitLoadAnimForRyoShop;
			}
			else if(ans2 == ChargeConfirmWindow.eAnswerState.eClose ||
					ans2 == ChargeConfirmWindow.eAnswerState.eNo )
			{
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();					
			}
			if(ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				m_State = eState.eEnd;
			}
			break;
			//ションプ画面へ遷移
		case eState.eWaitLoadAnimForRyoShop:
			if(LoadAnimManager.Instance.IsEndFadeIn() )
			{
				m_EditObject.SetActive(false);
				//ここでジェムのショップ情報を取得してる
				CommonChargeMenu.Instance.KickShopGetList();
				m_State = eState.eWaitShopGetList;
			}
			break;
		case eState.eWaitShopGetList:
			CommonChargeMenu.eAnswerState ans3 = CommonChargeMenu.Instance.GetAnswerState();
			// On Ready the menu is set up and opened; the state only moves on once the menu
			// reports eOpen, which can take several frames.
			if(ans3 == CommonChargeMenu.eAnswerState.eReady)
			{
				CommonChargeMenu.Instance.Setup();
				CommonChargeMenu.Instance.Open();
			}else if(ans3 == CommonChargeMenu.eAnswerState.eError)
			{
				// The fade-in has already finished to reach this state, so the return path starts
				// at once and restores the editor without showing the shop.
				m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
			}
			if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
			{
				LoadAnimManager.Instance.FadeOut();
					m_State = eState.eRyoShop;
			}
			break;
		case eState.eRyoShop:
			CommonChargeMenu.eAnswerState ans4 = CommonChargeMenu.Instance.GetAnswerState();
			if(ans4 == CommonChargeMenu.eAnswerState.eBack)
			{
				LoadAnimManager.Instance.FadeIn();
				m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
			}
			break;
		case eState.eWaitLoadAnimCloseForRyoShopReturn:
			if(LoadAnimManager.Instance.IsEndFadeIn())
			{
				// Close and the closed check run in the same frame; if closing takes longer, this
				// state repeats until the menu reports eClose.
				if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					CommonChargeMenu.Instance.Close();
				}
				if(CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose)
				{
					LoadAnimManager.Instance.FadeOut();
					m_EditObject.SetActive(true);
					if( m_Label != null )
					{
						pm =  UserDataManager.Instance.GetPlayerDataManager();
						m_Label.text = pm.ryo.ToString();
					}
					m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;
				}
			}
			break;
		case eState.eWaitLoadAnimOpenForRyoShopReturn:
			if(LoadAnimManager.Instance.IsEndFadeOut())
			{
				m_State = eState.eEnd;
			}
			break;
		}
	}
}
