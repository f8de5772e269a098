/*
 * A multipurpose popup that switches between four panels through SetDispState: location, money,
 * special item and help. Setters fill each panel's labels and sprite. The OK and close buttons
 * record an answer that the caller reads once through GetAnswor, which resets it. BeforeOpen and
 * BeforeClose also clear the answer.
 */
using UnityEngine;

public class LocationInfoWindow : CommonWindowController {

	public enum eAnsworState {
		eNone,
		eOK,
		eClose,
	};

	public enum eDispState {
		eLocation,
		eMoney,
		eSPItem,
		eHelp,
	};
	
	private eAnsworState m_Answor = eAnsworState.eNone;
	private eDispState m_DispState = eDispState.eLocation;

	public UIButton m_ButtonClose;
	public UIButton m_ButtonOK;
	public UISprite m_SpriteButtonText;
	public UILabel m_LabelSubTitle;

	public GameObject m_LocationObject;
	public UILabel m_LabelLastLocation;
	public UILabel m_LabelLastLocationShadow;
	public UILabel m_LabelCurrentLocation;
	public UILabel m_LabelCurrentLocationShadow;
	public UILabel m_LabelDistance;
	public UILabel m_LabelTime;
	public LocationLoadingObject m_LoadingObject;

	public GameObject m_MoneyObject;
	public UILabel m_LabelMoney;
	public UILabel m_LabelGachaP;

	public GameObject m_SPItemObject;
	public UILabel m_LabelName;
	public UILabel m_LabelKomeNum;
	public UILabel m_LabelZeniNum;
	public UILabel m_LabelExplain;
	public UILabel m_LabelGet;
	public UISprite m_SpriteItem;

	public GameObject m_HelpObject;

	public GameObject m_IconNew;

	/// <summary>
	/// Exactly one panel is active for each state. The OK button is shown only for eLocation and
	/// eSPItem.
	/// </summary>
	public void SetDispState( eDispState state ) {
		m_DispState = state;
		switch( state ) {
		case eDispState.eLocation:
			m_LocationObject.SetActive( true );
			m_MoneyObject.SetActive( false );
			m_SPItemObject.SetActive( false );
			m_HelpObject.SetActive( false );
			m_ButtonOK.gameObject.SetActive( true );
			break;
		case eDispState.eMoney:
			m_LocationObject.SetActive( false );
			m_MoneyObject.SetActive( true );
			m_SPItemObject.SetActive( false );
			m_HelpObject.SetActive( false );
			m_ButtonOK.gameObject.SetActive( false );
			break;
		case eDispState.eSPItem:
			m_LocationObject.SetActive( false );
			m_MoneyObject.SetActive( false );
			m_SPItemObject.SetActive( true );
			m_HelpObject.SetActive( false );
			m_ButtonOK.gameObject.SetActive( true );
			break;
		case eDispState.eHelp:
			m_LocationObject.SetActive( false );
			m_MoneyObject.SetActive( false );
			m_SPItemObject.SetActive( false );
			m_HelpObject.SetActive( true );
			m_ButtonOK.gameObject.SetActive( false );
			break;
		}
	}

	protected override void BeforeOpen() {
		m_Answor = eAnsworState.eNone;
	}
	
	protected override void BeforeClose() {
		m_Answor = eAnsworState.eNone;
	}
	
	public void OnClickOKButton () {
		m_Answor = eAnsworState.eOK;
	}
	
	public void OnClickCloseButton () {
		m_Answor = eAnsworState.eClose;
	}
	
	/// <summary>
	/// Reading the answer consumes it, so polling again returns eNone until a button is pressed.
	/// </summary>
	public eAnsworState GetAnswor() {
		eAnsworState answor = m_Answor;
		m_Answor = eAnsworState.eNone;
		return answor;
	}

	/// <summary>
	/// Enabling is ignored while TutorialMainManager.Instance is non-null. Disabling is applied in
	/// every case.
	/// </summary>
	public void SetButtonCloseEnabled( bool flg ) {
		if( ( flg == true ) &&
		    ( TutorialMainManager.Instance != null ) ) {
			return;
		}

		// Writes only on change, so repeated calls with the same flag leave the button untouched.
		if( m_ButtonClose.isEnabled != flg ) {
			m_ButtonClose.isEnabled = flg;
		}
	}
	
	public void SetButtonOKEnabled( bool flg ) {
		if( m_ButtonOK.isEnabled != flg ) {
			m_ButtonOK.isEnabled = flg;
		}
	}

	public void SetButtonTextureName( string text ) {
		m_SpriteButtonText.spriteName = text;
	}
	
	public void SetSubTitle( string text ) {
		m_LabelSubTitle.text = text;
	}

	/// <summary>
	/// The label and its shadow get the same text so the two stay matched.
	/// </summary>
	public void SetLastLocation( string text ) {
		m_LabelLastLocation.text = text;
		m_LabelLastLocationShadow.text = text;
	}

	public void SetCurrentLocation( string text ) {
		m_LabelCurrentLocation.text = text;
		m_LabelCurrentLocationShadow.text = text;
	}

	public void SetDistance( string text ) {
		m_LabelDistance.text = text;
	}

	public void SetTime( string text ) {
		m_LabelTime.text = text;
	}

	public void SetLocationLoadingObjActive( bool flg ) {
		m_LoadingObject.gameObject.SetActive( flg );
	}

	public void SetMoneyNum( string text ) {
		m_LabelMoney.text = text;
	}

	public void SetGachaP( string text ) {
		m_LabelGachaP.text = text;
	}

	public void SetItemName( string text ) {
		m_LabelName.text = text;
	}

	/// <summary>
	/// Zero shows dashes, while negative values print as plain numbers. SetZeniNum follows the same
	/// rule.
	/// </summary>
	public void SetKomeNum( int num ) {
		if( num == 0 ) {
			m_LabelKomeNum.text = "----";
		} else {
			m_LabelKomeNum.text = num.ToString();
		}
	}
	
	public void SetZeniNum( int num ) {
		if( num == 0 ) {
			m_LabelZeniNum.text = "----";
		} else {
			m_LabelZeniNum.text = num.ToString();
		}
	}

	public void SetItemExplain( string text ) {
		m_LabelExplain.text = text;
	}

	public void SetGetText( string text ) {
		m_LabelGet.text = text;
	}
	
	/// <summary>
	/// Uses size class 2 for the clip calculation and a fixed 128×128 base, then scales by the clip
	/// fractions. For example, z at 0.75 and w at 1 give 96×128.
	/// </summary>
	public void SetItemTexture( UIAtlas atlas, string textureName ) {
		m_SpriteItem.atlas = atlas;
		m_SpriteItem.spriteName = textureName;
		Vector4 clipUV = BuildingUtil.CalcClippedGeometry( 2, atlas.GetSprite( textureName ) );
		Vector2 textureSize = new Vector2(128.0f, 128.0f);
		textureSize.x *= clipUV.z;
		textureSize.y *= clipUV.w;
		m_SpriteItem.transform.localScale = textureSize;
	}

	public UILabel GetTimeText() {
		return m_LabelTime;
	}

	public void SetDispNew( bool bDisp ) {
		m_IconNew.SetActive( bDisp );
	}
}
