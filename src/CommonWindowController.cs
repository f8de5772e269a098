/*
 * Drives a popup window through a closed/opening/open/closing cycle. Open activates the object and
 * marks it for opening, and Update waits one frame before starting the opening tween through
 * whichever scene manager is active. OnTweenEnd then completes the move to open, or finishes
 * closing and deactivates the object. Subclasses hook in through BeforeOpen, JustOpen,
 * BeforeClose, JustClose and UpdateMain. On its first Update the window hides itself.
 */
using UnityEngine;

public class CommonWindowController : MonoBehaviour
{
	public enum eWindowState {
		eClose,
		eInitOpening,
		eStartOpening,
		eOpening,
		eOpen,
		eClosing,
	};


	/// <summary>
	/// Open proceeds only from eClose and Close only from eOpen, and IsTweening reports every other
	/// state as tweening.
	/// </summary>
	protected eWindowState m_WindowState = eWindowState.eClose;
	bool m_bInitialized = false;
	/// <summary>
	/// Subclasses can set this to false so the first-frame hiding keeps the authored scale and only
	/// clears alpha and active state.
	/// </summary>
	protected bool m_bZeroClear = true;

	void Start(){
		clsNguiRenderSupport.DispOn(this.gameObject);

		m_WindowState = eWindowState.eClose;
		m_bInitialized = false;
	}
	void Update(){
		// Initialize
		if(!m_bInitialized){
			// Runs once, on the first frame: the window starts shrunk to zero scale, fully
			// transparent and inactive.
			if( m_bZeroClear ){
				this.gameObject.transform.localScale = Vector3.zero;
			}
			UIPanel panel = this.GetComponent<UIPanel>();
			if( panel ){ panel.alpha = 0.0f; }
			this.gameObject.SetActive(false);
			m_bInitialized = true;
		}

		// Opening sequence
		if( m_WindowState == eWindowState.eInitOpening ){
			// eInitOpening is held for one frame, so the tween starts on the frame after Open
			// rather than in the same call.
			m_WindowState = eWindowState.eStartOpening;
			return;
		}
		else if( m_WindowState == eWindowState.eStartOpening ){

			// The castle manager is used when its instance exists and is active, and the battle
			// manager otherwise.
			if(CastleMainManager.Instance != null && CastleMainManager.Instance.gameObject.activeSelf){
				CastleMainManager.PlayTweenLight(this.gameObject, true, 90);
			}
			else{
				BattleMainManager.PlayTween(this.gameObject, true, 90);
			}
			m_WindowState = eWindowState.eOpening;
			return;
		}

		// Reached in every state except the two pre-tween opening steps, so subclass updates also
		// run while closed, opening or closing.
		UpdateMain();
	}
	protected virtual void UpdateMain(){
	}

	/// <summary>
	/// Rewinds the tween and forces the closed, inactive state without calling any close hook.
	/// </summary>
	public void Reset(){
		if(CastleMainManager.Instance != null && CastleMainManager.Instance.gameObject.activeSelf){
			CastleMainManager.ResetTween(this.gameObject, true, 90);
		}
		else{
			BattleMainManager.ResetTween(this.gameObject, true, 90);
		}
		m_WindowState = eWindowState.eClose;
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// Ignored unless fully closed; BeforeOpen runs with the object already active.
	/// </summary>
	public virtual void Open(){
		if( m_WindowState != eWindowState.eClose ){
			// window状態がCloseではないので処理しない
			return;
		}

		this.gameObject.SetActive(true);
		this.BeforeOpen();
		m_WindowState = eWindowState.eInitOpening;
	}
	protected virtual void BeforeOpen(){
	}
	protected virtual void JustOpen(){
	}

	public void Close(){
		// A window that is still opening or already closing cannot be closed here; only the log
		// line results.
		if( m_WindowState != eWindowState.eOpen ){
			// window状態がOpenではないので処理しない
			Debug.Log("window close Failed: windowState=" + m_WindowState);
			return;
		}
		// Close adds a third fallback to the title manager when neither the castle nor the battle
		// manager is active.
		if(CastleMainManager.Instance != null && CastleMainManager.Instance.gameObject.activeSelf){
			CastleMainManager.PlayTweenLight(this.gameObject, false, 90);
		}
		else if(BattleMainManager.Instance != null && BattleMainManager.Instance.gameObject.activeSelf){
			BattleMainManager.PlayTween(this.gameObject, false, 90);
		}
		else{
			TitleMainManager.PlayTweenLight(this.gameObject, false, 90);
		}

		m_WindowState = eWindowState.eClosing;
		this.BeforeClose();
	}

	/// <summary>
	/// Skips the state check, so a closing tween starts from any state and OnTweenEnd finishes it.
	/// </summary>
	public void ForceClose(){
		if(CastleMainManager.Instance != null && CastleMainManager.Instance.gameObject.activeSelf){
			CastleMainManager.PlayTweenLight(this.gameObject, false, 90);
		}
		else{
			BattleMainManager.PlayTween(this.gameObject, false, 90);
		}
		m_WindowState = eWindowState.eClosing;
		this.BeforeClose();
	}

	/// <summary>
	/// Plays the closing tween but marks the window closed at once and runs both close hooks now;
	/// the object stays active, and OnTweenEnd in eClose does nothing.
	/// </summary>
	public void ForceCloseOnClosed(){
		if(CastleMainManager.Instance != null && CastleMainManager.Instance.gameObject.activeSelf){
			CastleMainManager.PlayTweenLight(this.gameObject, false, 90);
		}
		else{
			BattleMainManager.PlayTween(this.gameObject, false, 90);
		}
		m_WindowState = eWindowState.eClose;
		this.BeforeClose();
		this.JustClose();
	}

	/// <summary>
	/// No tween: the hooks run and the object is deactivated within this call.
	/// </summary>
	public void CloseImmediate(){
		this.BeforeClose();
		m_WindowState = eWindowState.eClose;
		this.JustClose();
		this.gameObject.SetActive(false);
	}

	protected virtual void BeforeClose(){
	}
	protected virtual void JustClose(){
	}

	/// <summary>
	/// Completes whichever transition a tween began; in any other state it does nothing.
	/// </summary>
	void OnTweenEnd(){
		if( m_WindowState == eWindowState.eOpening ){
			m_WindowState = eWindowState.eOpen;
			this.JustOpen();
		}
		else if( m_WindowState == eWindowState.eClosing ){
			m_WindowState = eWindowState.eClose;
			this.JustClose();
			this.gameObject.SetActive(false);
		}
	}

	public eWindowState GetWindowState(){
		return m_WindowState;
	}
	/// <summary>
	/// True for eInitOpening and eStartOpening as well, even though no tween has started yet in
	/// those states.
	/// </summary>
	public bool IsTweening(){
		if( m_WindowState == eWindowState.eClose ){
			return false;
		}
		else if( m_WindowState == eWindowState.eOpen ){
			return false;
		}
		return true;
	}

	/// <summary>
	/// True in every state except eClose, so a window that is still opening or closing counts as
	/// open.
	/// </summary>
	public bool isOpen {  get { return m_WindowState!=eWindowState.eClose; } }
}
