/*
 * Runs a prefecture picker window. Close and decide clicks become a one-shot answer. Any other
 * click selects the prefecture for that button's position and highlights only that button's
 * background sprite. The caller polls GetAnswer, which clears the answer on read, then reads
 * GetSelectedPref. BeforeOpen and BeforeClose also clear the answer so none carries over between
 * openings.
 */
using UnityEngine;

/// <summary>
/// ソートウィンドウ
/// </summary>
public class FriendTableSortSelectWindow : CommonWindowController {

	//=========================================================
	//■列挙子、構造体
	//=========================================================

	public enum eAnswer {
		eNone = 0,
		eDecide,	//決定
		eClose,		//閉じる
	}

	//=========================================================
	//■メンバ変数
	//	※自分の変数は原則"M_"で始める
	//=========================================================

	eAnswer m_Answor;

	public UIButton[] m_ButtonArray;		//都道府県選択ボタン

	public UISprite[] m_SpriteButtonBackArray;	//ボタンの背景
	/// <summary>
	/// Starts at eInvalid and keeps the last selection across openings, since neither BeforeOpen
	/// nor BeforeClose resets it.
	/// </summary>
	AreaParam.ePref m_SerectedPref = AreaParam.ePref.eInvalid;	//選択した都道府県の値
	readonly string SPRITENAME_BUTTON_ON = "UI_main_button_11";
	readonly string SPRITENAME_BUTTON_OFF = "UI_main_button_13";

	//=========================================================
	//■関数
	//=========================================================

	#region 外部参照関数


	//--------------------------------------------------------------------
	/*
	 *@Desc　ユーザーの選択内容を取得する
	 */
	public eAnswer GetAnswer() {
		eAnswer ans = m_Answor;
		m_Answor = eAnswer.eNone;//Prepareは正解の取得は一度しかできない。
		return ans;
	}

	//--------------------------------------------------------------------
	/*
	 *@Desc　ユーザーが選択した都道府県の値を取得する
	 */
	public AreaParam.ePref GetSelectedPref() {
		return m_SerectedPref;
	}

	#endregion 外部参照関数

	#region 派生クラスオーバーライド	
	
	//平常時処理の前に1回だけ挟み込まれる処理
	protected override void BeforeOpen ()
	{
		m_Answor = eAnswer.eNone;
	}

	//閉じる前に1回だけ挟み込まれる処理
	protected override void BeforeClose()
	{
		m_Answor = eAnswer.eNone;
	}
	#endregion 派生クラスオーバーライド

	#region 関数群

	//都道府県を選択する
	public void SetSelectedPref(AreaParam.ePref pref) {

		//ボタンを初期化する
		foreach (UISprite sprite in m_SpriteButtonBackArray) {
			sprite.spriteName = SPRITENAME_BUTTON_OFF;
		}

		// The sprite index is pref + 1, the inverse of the i - 1 in OnClickButton, so button index
		// i and sprite index i stay paired; for example the button at index 3 selects (ePref)2,
		// which lights sprite 3.
		m_SpriteButtonBackArray[(int)(pref + 1)].spriteName = SPRITENAME_BUTTON_ON;	//選択したボタンの背景のみ、変える

		//選択状態にセットする
		m_SerectedPref = pref;
	}

	#endregion 関数群
	#region 通知受け取り

	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
			case "ButtonClose":	{//閉じる
				m_Answor = eAnswer.eClose;
				break;
			}
			case "ButtonDecide": {//決定
				m_Answor = eAnswer.eDecide;
				break;
			}
			
			default: {//都道府県選択
				// Buttons are matched by object identity, not by name, and a click on an object
				// outside m_ButtonArray changes nothing.
				for (int i = 0; i < m_ButtonArray.Length; i++) {
					if (go == m_ButtonArray[i].gameObject) {
						this.SetSelectedPref((AreaParam.ePref)(i - 1));
						break;
					}
				}
				break;
			}
		}
	}
	#endregion 通知受け取り
}
