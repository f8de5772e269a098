/*
 * Shows an information window that fills an explanation label and two count labels from a player
 * response, and reports eClose when the confirm button is clicked. The answer is cleared by
 * BeforeOpen and BeforeClose rather than on read, so GetAnswerState keeps returning eClose until
 * the window opens or closes again.
 */
using UnityEngine;

/// <summary>
/// Menu.InfoWindow.
/// </summary>
public class OtherHougyokuInfoWindow : CommonWindowController
{

	//=========================================================
	//■列挙子、構造体
	//=========================================================

	//戻り値
	public enum eAnswerState
	{
		eNone = 0,
		eClose,
	}

	//=========================================================
	//■メンバ変数
	//	※自分の変数は原則"M_"で始める
	//=========================================================

	//自分の状態
	private eAnswerState m_AnswerState;

	public UILabel m_TextExplain;							//説明文のラベル

	public	UILabel		m_LabelFreeNum;						//フリー宝玉数
	public	UILabel		m_LabelPayedNum;					//常設宝玉数

	//=========================================================
	//■関数
	//=========================================================

	#region 派生クラスオーバーライド

	//平常時処理の前に1回だけ挟み込まれる処理
	protected override void BeforeOpen ()
	{
		m_AnswerState = eAnswerState.eNone;
	}

	//閉じる前に1回だけ挟み込まれる処理
	protected override void BeforeClose()
	{
		m_AnswerState = eAnswerState.eNone;
	}
	
	#endregion 派生クラスオーバーライド
	#region 通知受け取り

	//--------------------------------------------------------------------
	//ユーザーの選択内容を取得する
	public eAnswerState GetAnswerState() {
		return m_AnswerState;
	}

	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
			//---------------------------------------------
			//とじる
		case "ButtonConfirm":{
				m_AnswerState = eAnswerState.eClose;
				break;
			}
		}
	}
	#endregion 通知受け取り

	public void SetupData(RDHPlayerGet rdh)
	{
		(m_TextExplain as UILabel).text = GameMessage.Get(GameMessage.eID.InfoOtherHougyokuExplain);
		(m_LabelFreeNum as UILabel).text = rdh.player.limitedRyo.ToString();
		(m_LabelPayedNum as UILabel).text = rdh.player.unlimitedRyo.ToString();
	}		
}
