/*
 * One button of the building menu. Setup records the answer the button stands for, picks its
 * sprite from that answer, shows or hides the number plate, and re-enables the button. Disable
 * greys the button and turns off its hit area until the next Setup.
 */
using UnityEngine;

/// <summary>
/// 建物メニューのボタン1つ分
/// Holds the answer the button gives when pressed (CastleBuildingMenuController reads it in
/// OnClickButton). eNone hides the button; a param of -1 or less hides the number plate.
/// </summary>
public class CastleBuildingMenuButtonController : MonoBehaviour {

	public UISprite		m_SpriteIcon;			// ボタンの絵
	public string[]		m_IconNameArray;		// 返答ごとの絵の名前（eAnswor順）
	public GameObject	m_ParamObject;			// 数値の台座
	public UILabel		m_LabelParam;			// 数値

	private CastleBuildingMenuController.eAnswor m_Answer = CastleBuildingMenuController.eAnswor.eNone;

	public void Setup( CastleBuildingMenuController.eAnswor answer ) {
		// The value -1 means no number, so the plate is hidden.
		Setup( answer, -1 );
	}

	public void Setup( CastleBuildingMenuController.eAnswor answer, int param ) {
		// Any negative value becomes null and hides the plate, while 0 still shows as "0".
		Setup( answer, ( param < 0 ) ? null : param.ToString() );
	}

	public void Setup( CastleBuildingMenuController.eAnswor answer, string param ) {
		m_Answer = answer;

		if( answer == CastleBuildingMenuController.eAnswor.eNone ) {
			gameObject.SetActive( false );
			return;
		}
		gameObject.SetActive( true );

		// The answer's integer value indexes the name array; an answer past its end keeps the
		// previous sprite.
		if( m_SpriteIcon != null && m_IconNameArray != null && (int)answer < m_IconNameArray.Length ) {
			m_SpriteIcon.spriteName = m_IconNameArray[ (int)answer ];
		}

		if( m_ParamObject != null ) {
			m_ParamObject.SetActive( param != null );
		}
		if( m_LabelParam != null && param != null ) {
			m_LabelParam.text = param;
			// The color goes back to white, so a color from SetNumColor does not carry over; with
			// a null param the label keeps its old text and color.
			m_LabelParam.color = Color.white;
		}

		SetEnable( true );
	}

	public void SetNumColor( Color color ) {
		if( m_LabelParam != null ) {
			m_LabelParam.color = color;
		}
	}

	public CastleBuildingMenuController.eAnswor GetAnswer() {
		return m_Answer;
	}

	/// <summary>
	/// 押せなくする：灰色にして当たりを切る。次の Setup で戻る
	/// </summary>
	public void Disable() {
		SetEnable( false );
	}

	/// <summary>
	/// The UIButton, the collider and the sprite tint switch together, and any of them that is
	/// missing is skipped.
	/// </summary>
	private void SetEnable( bool flg ) {
		UIButton button = GetComponent<UIButton>();
		if( button != null ) {
			button.isEnabled = flg;
		}
		Collider col = GetComponent<Collider>();
		if( col != null ) {
			col.enabled = flg;
		}
		if( m_SpriteIcon != null ) {
			m_SpriteIcon.color = flg ? Color.white : Color.gray;
		}
	}
}
