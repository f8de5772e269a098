/*
 * Fades a black overlay in and out on one of three NGUI layers (low, high or front). The overlay
 * follows a state machine. Disp or ExclusiveDisp moves it to eDisping and plays the layer object's
 * tween forward. Hide moves eDisp to eHiding and plays the tween in reverse. The state only
 * advances when OnEndTween is called with the finished tweener. HideImidiate and DispImidiate skip
 * the tweens by toggling the object through eForceHide, and m_DispLayer records which object is in
 * use.
 */
using UnityEngine;

public class CommonBlackBoardController : MonoBehaviour {
	public enum eState{

		eDisping = 0,
		eDisp = 1,
		eForceHide,
		eHiding,
		eHide,
	};

	/// <summary>
	/// Set by every Awake, so the last instance to wake is the one Instance returns.
	/// </summary>
	public static CommonBlackBoardController mInstance = null;

	private bool m_bInitialized;
	private eState m_State = eState.eHide;
	/// <summary>
	/// Invalid means no overlay object is in use; the hide paths switch on this value to find which
	/// object to fade or toggle.
	/// </summary>
	private clsCommonDefine.eLayer m_DispLayer = clsCommonDefine.eLayer.Invalid;

	public GameObject m_LowObject;
	public GameObject m_HeightObject;
	public GameObject m_FrontObject;
	

	/// <summary>
	/// True while fading in, while shown and while fading out; false in eHide and also in
	/// eForceHide.
	/// </summary>
	public bool isDisplayed{

		get{
			return ( m_State == eState.eDisp
			      || m_State == eState.eDisping
			      || m_State == eState.eHiding );
		}
	}


	public static CommonBlackBoardController Instance{

		get{
			return mInstance;
		}
	}

	
	//	=============================================================================================
	
	void Awake(){

		mInstance = this;
	}

	// Use this for initialization
	void Start () {

		//	初期化
		clsNguiRenderSupport.DispOn( this.gameObject );
		
		// Start resets the state, and the first Update after it then deactivates all three objects
		// once.
		m_bInitialized = false;
		m_State = eState.eHide;
	}
	
	// Update is called once per frame
	void Update () {

		if( !m_bInitialized ){

			m_LowObject.SetActive( false );
			m_HeightObject.SetActive( false );
			m_FrontObject.SetActive( false );

			m_bInitialized = true;
		}
	}

	/// <summary>
	/// Ignored unless fully hidden. A layer other than the three sets eDisping without starting any
	/// tween, so no OnEndTween follows.
	/// </summary>
	public void Disp( clsCommonDefine.eLayer layer ){

		if( m_State != eState.eHide ){

			return;
		}

		m_State = eState.eDisping;

		switch( layer ){

		case clsCommonDefine.eLayer.NguiLowGame:
		
			m_LowObject.SetActive( true );
			// Sets full opacity as the forward end value before playing, because the alpha
			// overload may have left a lower value there.
			m_LowObject.GetComponent<TweenAlpha>().to = 1.0f;
			CastleMainManager.PlayTween( m_LowObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiLowGame;
			break;
		
		case clsCommonDefine.eLayer.NguiHeightGame:

			m_HeightObject.SetActive( true );
			m_HeightObject.GetComponent<TweenAlpha>().to = 1.0f;
			CastleMainManager.PlayTween( m_HeightObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiHeightGame;
			break;
		
		case clsCommonDefine.eLayer.NguiFrontGame:

			m_FrontObject.SetActive( true );
			m_FrontObject.GetComponent<TweenAlpha>().to = 1.0f;
			CastleMainManager.PlayTween( m_FrontObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiFrontGame;
			break;
		}
	}

	/// <summary>
	/// Same as Disp, but fades to the given alpha, for example 0.5 for a half-dark overlay.
	/// </summary>
	public void Disp( clsCommonDefine.eLayer layer, float alpha ){

		if( m_State != eState.eHide ){

			return;
		}

		m_State = eState.eDisping;
		
		switch( layer ){
			
		case clsCommonDefine.eLayer.NguiLowGame:
			
			m_LowObject.SetActive( true );
			m_LowObject.GetComponent<TweenAlpha>().to = alpha;
			CastleMainManager.PlayTween( m_LowObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiLowGame;
			break;
			
		case clsCommonDefine.eLayer.NguiHeightGame:
			
			m_HeightObject.SetActive( true );
			m_HeightObject.GetComponent<TweenAlpha>().to = alpha;
			CastleMainManager.PlayTween( m_HeightObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiHeightGame;
			break;
			
		case clsCommonDefine.eLayer.NguiFrontGame:
			
			m_FrontObject.SetActive( true );
			m_FrontObject.GetComponent<TweenAlpha>().to = alpha;
			CastleMainManager.PlayTween( m_FrontObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiFrontGame;
			break;
		}
	}

	/// <summary>
	/// Switches the overlay to another layer. It returns early if that layer is already chosen or a
	/// fade is in progress. Example: shown on low, called with front: low plays in reverse, the
	/// state becomes eDisping and front plays forward. When low's reverse ends, OnEndTween
	/// deactivates low and leaves the state alone, because it is not eHiding. Front's forward end
	/// then sets eDisp.
	/// </summary>
	public void ExclusiveDisp( clsCommonDefine.eLayer layer ){

		if( m_DispLayer == layer ){
			return;
		}

		if( m_State == eState.eHiding || m_State == eState.eDisping ){
			return;
		}

		if( m_State == eState.eDisp ){

			switch( m_DispLayer ){

			case clsCommonDefine.eLayer.NguiLowGame:
				CastleMainManager.PlayTween( m_LowObject, false );
				break;
			
			case clsCommonDefine.eLayer.NguiHeightGame:
				CastleMainManager.PlayTween( m_HeightObject, false );
				break;
			
			case clsCommonDefine.eLayer.NguiFrontGame:
				CastleMainManager.PlayTween( m_FrontObject, false );
				break;
			}
		}

		m_State = eState.eDisping;

		switch( layer ){

		case clsCommonDefine.eLayer.NguiLowGame:
		
			m_LowObject.SetActive( true );
			m_LowObject.GetComponent<TweenAlpha>().to = 1.0f;
			CastleMainManager.PlayTween( m_LowObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiLowGame;
			break;
		
		case clsCommonDefine.eLayer.NguiHeightGame:

			m_HeightObject.SetActive( true );
			m_HeightObject.GetComponent<TweenAlpha>().to = 1.0f;
			CastleMainManager.PlayTween( m_HeightObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiHeightGame;
			break;
		
		case clsCommonDefine.eLayer.NguiFrontGame:

			m_FrontObject.SetActive( true );
			m_FrontObject.GetComponent<TweenAlpha>().to = 1.0f;
			CastleMainManager.PlayTween( m_FrontObject, true );
			m_DispLayer = clsCommonDefine.eLayer.NguiFrontGame;
			break;
		}
	}



	/// <summary>
	/// Only a fully shown overlay can start fading out; OnEndTween completes the change to eHide.
	/// </summary>
	public void Hide(){

		if( m_State != eState.eDisp ){

			return;
		}

		if( m_DispLayer == clsCommonDefine.eLayer.Invalid ){

			return;
		}

		m_State = eState.eHiding;

		switch( m_DispLayer ){

		case clsCommonDefine.eLayer.NguiLowGame:
		
			CastleMainManager.PlayTween( m_LowObject, false );
			break;

		case clsCommonDefine.eLayer.NguiHeightGame:
		
			CastleMainManager.PlayTween( m_HeightObject, false );
			break;

		case clsCommonDefine.eLayer.NguiFrontGame:
		
			CastleMainManager.PlayTween( m_FrontObject, false );
			break;
		}
	}

	/// <summary>
	/// Deactivates the object with no tween and keeps m_DispLayer, so DispImidiate can bring back
	/// the same layer.
	/// </summary>
	public void HideImidiate(){

		if( m_State != eState.eDisp ){

			return;
		}

		m_State = eState.eForceHide;

		switch( m_DispLayer ){
			
		case clsCommonDefine.eLayer.NguiLowGame:
			
			m_LowObject.SetActive( false );
			break;
			
		case clsCommonDefine.eLayer.NguiHeightGame:
			
			m_HeightObject.SetActive( false );
			break;
			
		case clsCommonDefine.eLayer.NguiFrontGame:
			
			m_FrontObject.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// Only undoes HideImidiate, and goes straight to eDisp with whatever alpha the object last
	/// had.
	/// </summary>
	public void DispImidiate(){

		if( m_State != eState.eForceHide ){

			return;
		}

		m_State = eState.eDisp;

		switch( m_DispLayer ){
			
		case clsCommonDefine.eLayer.NguiLowGame:
			
			m_LowObject.SetActive( true );
			break;
			
		case clsCommonDefine.eLayer.NguiHeightGame:
			
			m_HeightObject.SetActive( true );
			break;
			
		case clsCommonDefine.eLayer.NguiFrontGame:

			m_FrontObject.SetActive( true );
			break;
		}
	}


	void OnEndTween( UITweener tweener ){

		// A forward end only completes a fade-in. A reverse end always deactivates the tweened
		// object, even during an ExclusiveDisp switch.
		if( tweener.direction == AnimationOrTween.Direction.Forward ){

			if( m_State == eState.eDisping ){

				m_State = eState.eDisp;
			}
		}
		else if( tweener.direction == AnimationOrTween.Direction.Reverse ){

			tweener.gameObject.SetActive( false );

			if( m_State == eState.eHiding ){

				m_State = eState.eHide;
				m_DispLayer = clsCommonDefine.eLayer.Invalid;
			}
		}
	}

	public eState GetState(){

		return m_State;
	}

	/// <summary>
	/// Unconditional reset with no SetActive, for use after HideImidiate has already deactivated
	/// the object.
	/// </summary>
	public void ForceHideEnd(){

		m_State = eState.eHide;
		m_DispLayer = clsCommonDefine.eLayer.Invalid;
	}
}
