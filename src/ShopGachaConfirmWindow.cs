/*
 * Shows a gacha purchase confirmation window and records which button the player pressed.
 * UpdateData fills the labels and buttons from a gacha entry and the player's current points or
 * ryo. It picks the point layout when friendPoint is positive and the ryo layout otherwise. Button
 * clicks go through OnClickButton into m_Answer, which a caller polls with GetAnswer. The open and
 * close hooks reset that answer and switch the two input blockers on and off.
 */
using UnityEngine;

/// <summary>
/// ガチャ確認ウィンドウ.
/// </summary>
public class ShopGachaConfirmWindow : CommonWindowController
{
	/// <summary>
	/// 戻り値列挙.
	/// </summary>
	public enum eAnswer{
		/// <summary>
		/// eNone means no choice yet; GetAnswer puts the value back to eNone after each read, so a
		/// caller polling every frame sees each press once.
		/// </summary>
		eNone = 0,	/// 待機中(デフォルト値)

		eClose,		/// 閉じる
		eFreeSingle,/// 無料ガチャ１回
		eFreeCombo,	/// 無料ガチャまとめて
		eRyo,		/// 有料ガチャ

	}

	/// <summary>
	/// Set only by OnClickButton, and cleared by BeforeOpen, BeforeClose and GetAnswer.
	/// </summary>
	eAnswer m_Answer = eAnswer.eNone;	/// <戻り値

	/// ウィンドウサイズ
	public UISprite m_SpriteWindow;

	public UILabel m_LabelTitle;		/// タイトル
	public UILabel m_LabelExplain;		/// 説明

	public UILabel m_LabelCostNum;		/// ガチャのコスト

	public UILabel m_LabelOwn;			/// 所持宝玉/ガチャ券表示
	public UILabel m_LabelOwnNum;		///　所持宝玉/ガチャ券数

	public UILabel m_LabelCaution;		/// 警告(宝玉/ガチャ券不足)

	/// ガチャ券で引く
	public UIButton m_ButtonSingle;
	public UILabel m_LabelButtonSingle;
	public UIButton m_ButtonCombo;
	public UILabel m_LabelButtonCombo;

	/// 宝玉で引く
	public UIButton m_ButtonRyo;
	public UISprite m_SpriteButtonRyo;
	public UILabel m_LabelButtonRyo;


	public UIButton m_ButtonClose;	/// 閉じるボタン

	public GameObject m_TouchBlocker;

	public GameObject m_ButtonBlocker;

	/// <summary>
	/// 開いた直後のダイアログ制御
	/// </summary>
	protected override void BeforeOpen()
	{
		m_Answer = eAnswer.eNone;

		// 表示した直後からタッチを受け取ってしまうので、表示〜演出完了までタッチをブロックする
		m_TouchBlocker.SetActive( true );
		m_ButtonBlocker.SetActive( true );
	}

	/// <summary>
	/// 開いたウィンドウの制御
	/// </summary>
	protected override void JustOpen()
	{
		// Only the button blocker is lowered here, so the buttons become pressable now, while the
		// touch blocker raised in BeforeOpen stays active until JustClose.
		m_ButtonBlocker.SetActive( false );
	}

	/// <summary>
	/// 閉じる前の処理
	/// </summary>
	protected override void BeforeClose()
	{
		m_Answer = eAnswer.eNone;
	}

	/// <summary>
	/// ウィンドウが閉じた後の処理
	/// </summary>
	protected override void JustClose()
	{
		m_TouchBlocker.SetActive( false );
	}

	/// <summary>
	/// データセット
	/// </summary>
	public void UpdateData( RDHTypes.Gacha data )
	{
		// Entries with a positive friendPoint cost are paid with points and get the single and
		// combo buttons; every other entry falls to the ryo layout, so this check also keeps the
		// divisions below from dividing by zero.
		if( data.friendPoint > 0 ){
			/// ウィンドウサイズ変更
			m_SpriteWindow.spriteName = "UI_main_window_menu_04b";
			
			m_ButtonSingle.gameObject.SetActive( true );
			m_ButtonCombo.gameObject.SetActive( true );

			m_ButtonRyo.gameObject.SetActive( false );

			m_LabelCostNum.text = data.friendPoint.ToString();
			m_LabelOwn.text = "所持ガチャP :";
			m_LabelOwnNum.text = UserDataManager.Instance.GetPlayerDataManager().friendPoint.ToString();

			m_LabelCaution.gameObject.SetActive( (UserDataManager.Instance.GetPlayerDataManager().friendPoint < data.friendPoint) );
			// ambo数
			int combo_count = UserDataManager.Instance.GetPlayerDataManager().friendPoint / data.friendPoint;
			// The number of affordable draws is owned points integer-divided by the cost, capped
			// at 10. For example, 350 owned at a cost of 100 gives 3 and the label "3回 連続ガチャ", 150
			// gives 1, which disables the combo button, and 5000 gives 50, clamped to 10.
			combo_count = Mathf.Clamp(combo_count, 0, 10);
			// A combo needs at least two affordable draws; in the disabled branch the label's
			// TweenColor is switched on and the shortage text replaces the draw count.
			if(combo_count > 1){
				m_ButtonCombo.isEnabled = true;
				m_ButtonCombo.UpdateColor( true, true );
				m_LabelButtonCombo.transform.localPosition = new Vector3(0.0f, -13.0f, -1.0f);
				m_LabelButtonCombo.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
				m_LabelButtonCombo.GetComponent<TweenColor>().enabled = false;
				m_LabelButtonCombo.effectColor = Color.black;
				m_LabelButtonCombo.color = Color.yellow;
				m_LabelButtonCombo.text = combo_count.ToString()+"回 連続ガチャ";
			}else{
				m_ButtonCombo.isEnabled = false;
				m_ButtonCombo.UpdateColor( false, true );
				m_LabelButtonCombo.transform.localPosition = new Vector3(0.0f, -10.0f, -1.0f);
				m_LabelButtonCombo.transform.localScale = new Vector3(26.0f, 26.0f, 1.0f);
				m_LabelButtonCombo.GetComponent<TweenColor>().enabled = true;
				m_LabelButtonCombo.effectColor = Color.white;
				m_LabelButtonCombo.text = "ポイントが足りません";
			}

			// One draw is allowed as soon as owned points reach the cost, so owning exactly the
			// cost still enables the single button.
			if( UserDataManager.Instance.GetPlayerDataManager().friendPoint >= data.friendPoint ){
				m_ButtonSingle.isEnabled = true;
				m_ButtonSingle.UpdateColor( true, true );	/// ボタンの色
				m_LabelButtonSingle.transform.localPosition = new Vector3(0.0f, -13.0f, -1.0f);
				m_LabelButtonSingle.transform.localScale = new Vector3(28.0f, 28.0f, 1.0f);
				m_LabelButtonSingle.GetComponent<TweenColor>().enabled = false;
				m_LabelButtonSingle.effectColor = Color.black;
				m_LabelButtonSingle.color = Color.yellow;
				m_LabelButtonSingle.text = "1回 ガチャ";
			}else{
				m_ButtonSingle.isEnabled = false;
				m_ButtonSingle.UpdateColor( false, true );	/// ボタンの色
				m_LabelButtonSingle.transform.localPosition = new Vector3(0.0f, -10.0f, -1.0f);
				m_LabelButtonSingle.transform.localScale = new Vector3(26.0f, 26.0f, 1.0f);
				m_LabelButtonSingle.GetComponent<TweenColor>().enabled = true;
				m_LabelButtonSingle.effectColor = Color.white;
				m_LabelButtonSingle.text = "ポイントが足りません";
			}

			// 警告
			m_LabelCaution.gameObject.SetActive( false );

		}else{
			/// ウィンドウサイズ変更
			m_SpriteWindow.spriteName = "UI_main_window_menu_04b";

			m_ButtonSingle.gameObject.SetActive( false );
			m_ButtonCombo.gameObject.SetActive( false );

			m_ButtonRyo.gameObject.SetActive( true );
			// 宝玉


			m_LabelCostNum.text = data.ryo.ToString();
			// The button label turns red when the cost is higher than the owned ryo and yellow
			// otherwise. The caution label below uses the same comparison, so a cost of 300 with
			// 250 owned gives red text and the warning.
			m_LabelButtonRyo.color = ( ( data.ryo > UserDataManager.Instance.GetPlayerDataManager().ryo ) ? Color.red : Color.yellow );

			m_LabelOwn.text = "所持宝玉 :";
			m_LabelOwnNum.text = UserDataManager.Instance.GetPlayerDataManager().ryo.ToString();

			m_LabelButtonRyo.text = data.ryo.ToString();

			m_LabelCaution.gameObject.SetActive( (UserDataManager.Instance.GetPlayerDataManager().ryo < data.ryo) );
			m_LabelCaution.text = "宝玉が足りません";
		}

		// While a TutorialMainManager instance exists, the title and explanation come from fixed
		// GameMessage texts instead of the entry's own name and description.
		if( TutorialMainManager.Instance == null ){
			// オフラインガチャの場合
			m_LabelTitle.text = data.name;			/// タイトル
			m_LabelExplain.text = data.description;	/// 説明
		}else{
			// チュートリアルガチャの場合
			m_LabelTitle.text = GameMessage.Get(GameMessage.eID.FlyingGetGacha_Title);			// タイトル
			m_LabelExplain.text = GameMessage.Get(GameMessage.eID.FlyingGetGacha_Explanation);	// 説明
		}
	}

	/// <summary>
	/// ボタンが押された
	/// </summary>
	private void OnClickButton( GameObject go )
	{
		// Buttons are told apart by their GameObject names, so a button renamed in the scene no
		// longer maps to an answer; any name not listed here leaves m_Answer unchanged.
		switch( go.name ){
		case "ButtonClose":		// @閉じる
			this.m_Answer = eAnswer.eClose;
			break;

		case "ButtonSingle":	// ガチャ券 单抽
			this.m_Answer = eAnswer.eFreeSingle;
			break;
		case "ButtonCombo":	// ガチャ券 连抽
			this.m_Answer = eAnswer.eFreeCombo;
			break;

		case "ButtonRyo":		// 有料ガチャ券
			this.m_Answer = eAnswer.eRyo;
			break;
		}

	}

	/// 戻り値获取
	public eAnswer GetAnswer()
	{
		// Reading the answer also clears it, so a second call before another click returns eNone.
		eAnswer ret = m_Answer;
		m_Answer = eAnswer.eNone;
		return ret;
	}


}
