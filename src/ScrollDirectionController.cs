/*
 * Drives a one-shot banner that fades in, unrolls, slides its text in, holds, then rolls up and
 * fades out, moving through eState as tween-finished callbacks arrive. Callers first fill the
 * slots: a text sprite chosen by eTextState, then the front, forward and end labels and either a
 * middle label or a middle sprite. They then call one Begin overload, which resets tween groups 40
 * to 43 and plays group 40 forward; each later callback starts the next group. In the hold the
 * banner either closes itself after DISP_SEC or, in pause mode, waits while the caller polls
 * IsPlay, IsDisp and GetAnswer. Taps on the collider skip ahead or close early.
 */
using UnityEngine;

public class ScrollDirectionController : MonoBehaviour
{
    /// <summary>
    /// Result left for the caller and read once through GetAnswer: ePauseOn when a paused banner
    /// reaches eDisp, ePauseOff when a paused hold is tapped, eClose when a tap cuts the roll-up or
    /// fade-out short.
    /// </summary>
    public enum eAnswer {
        eNone,
        eClose,
        ePauseOn,
        ePauseOff,
    }

    /// <summary>
    /// Phases in play order; Begin enters eFadeIn, each tween callback or PauseOff moves one step
    /// on, and End returns to eIdle.
    /// </summary>
    private enum eState {
        eIdle,
        eFadeIn,
        eUnroll,
        eTextIn,
        eDisp,
        eRoll,
        eFadeOut,
    }
  
    /// <summary>
    /// Chooses which SPRITENAME_ field SetTextState puts into m_SpriteText, one field per value.
    /// </summary>
    public enum eTextState
    {
		eLevel,
		eMission,
        eLogin,
//      ライブ関連
		eItemAdd,
		eMIssionAdd,
//      合成関連
		eCardAdd,
		eCardLevelup,
//      捜索関連
		eSearchSuccess,
		eSearchFailure,
		eSearchAdd,
		eSearchOpen,
		eSearchStart,
		eSearchResult
    }
    
    /// <summary>
    /// SetForwardText and SetEndText always use these y values and take these x values by default;
    /// the x values equal what SetScrollWidth works out for a width of 200.
    /// </summary>
    public const float FORWARDTEXT_STANDARD_POS_X = -355f;
    public const float FORWARDTEXT_STANDARD_POS_Y = 20f;
    public const float MIDDLETEXT_STANDARD_POS_X = -190f;
    public const float MIDDLETEXT_STANDARD_POS_Y = -12f;
    public const float ENDTEXT_STANDARD_POS_X = -15f;
    public const float ENDTEXT_STANDARD_POS_Y = -36f;
    public const float FONT_SIZE = 18f;

    /// <summary>
    /// Width used by the Begin overload that takes no width argument.
    /// </summary>
    private const float SCROLL_WIDTH_NORMAL = 200f;
    /// <summary>
    /// Seconds a non-paused banner stays in eDisp before Update starts the roll-up.
    /// </summary>
    private const float DISP_SEC = 2f;

    private eState m_State = eState.eIdle;

    public UILabel m_LabelFront;

    public UILabel m_LabelForward;
    public UILabel m_LabelMiddle;
    public UILabel m_LabelEnd;

    public UISprite m_SpriteText;
    public UISprite m_SpriteMiddle;


    public TweenPosition m_TweenSpriteRoll;
    public TweenPosition m_TweenContaints;
    public TweenClipingSize m_TweenClipingSize;
    /// <summary>
    /// Pending answer; while it is anything but eNone, OnClickCollider ignores taps.
    /// </summary>
    eAnswer                     m_Answer            = eAnswer.eNone;
    /// <summary>
    /// Set by the first Update, which deactivates the object exactly once so it stays hidden until
    /// Begin.
    /// </summary>
    bool                        m_bInitialize       = false;
    bool                        m_bPause            = false;
    /// <summary>
    /// Seconds spent in the non-paused hold; reset to 0 when the text tween ends without pause.
    /// </summary>
    float                       m_DispSec           = 0f;

    // タッチで飛ばすために
    public GameObject 			m_TouchBlocker;

    // デフォ
    private readonly Vector3[] DefaultTextPos = new Vector3[4] {
		new Vector3 (-445f, ScrollDirectionController.FORWARDTEXT_STANDARD_POS_Y, -1f),
        new Vector3 (-445f, ScrollDirectionController.FORWARDTEXT_STANDARD_POS_Y, -1f),
        new Vector3 (-240f, ScrollDirectionController.MIDDLETEXT_STANDARD_POS_Y, -1f),
        new Vector3 (-15f, ScrollDirectionController.ENDTEXT_STANDARD_POS_Y, -1f)
    };

    // デフォ
    private readonly Vector3[] DefaultTextSize = new Vector3[4] {
        new Vector3(16f, 16f, 1f),
        new Vector3(16f, 16f, 1f),
        new Vector3(27f, 27f, 1f),
        new Vector3(16f, 16f, 1f)
    };

//  アトラスのエレメント名
	private readonly string SPRITENAME_LOGIN = "UI_main_text_802";
	private readonly string SPRITENAME_LEVEL = "UI_main_text_801";
	private readonly string SPRITENAME_MISSION = "UI_main_text_800";
    
//  ライブ関連
	private readonly string SPRITENAME_ITEM_ADD = "UI_main_text_812";
	private readonly string SPRITENAME_MISSION_ADD = "UI_main_text_800a";
	
//  合成関連
	private readonly string SPRITENAME_CARD_ADD = "UI_main_text_813";
	private readonly string SPRITENAME_CARD_LEVELUP = "UI_main_text_814";
	
//  捜索関連
	private readonly string SPRITENAME_SEARCH_SUCCESS = "UI_main_text_815";
	private readonly string SPRITENAME_SEARCH_FAILURE = "UI_main_text_816";
	private readonly string SPRITENAME_SEARCH_ADD = "UI_main_text_817";
	private readonly string SPRITENAME_SEARCH_OPEN = "UI_main_text_818";
	private readonly string SPRITENAME_SEARCH_START = "UI_main_text_819";
	private readonly string SPRITENAME_SEARCH_RESULT = "UI_main_text_820";

    /// <summary>
    /// Middle label color used when SetMiddleText receives no color.
    /// </summary>
    private readonly Color DEFAULT_COLOR_CENTER_STRING = new Color(13f / 255f, 161f / 255f, 5f / 255f);

    //-------------------------------------------
    #region MonoBehavior

	private static ScrollDirectionController mInstance = null;
	/// <summary>
	/// Holds the first instance that ran Awake, and is null before that.
	/// </summary>
	public	static ScrollDirectionController Instance 
	{
		get{ return mInstance; }
	}

	/// <summary>
	/// Keeps only the first instance; any later one destroys its whole GameObject, not just this
	/// component.
	/// </summary>
	void Awake()
    {
		if ( mInstance == null )
       	{
			mInstance = this;
       	}
        else
        {
            Destroy( gameObject );
        }
    }

    void Start()
    {
        m_State = eState.eIdle;
        clsNguiRenderSupport.DispOn(gameObject);
        m_LabelFront.gameObject.SetActive(false);
    }

    void Update()
    {
        // Runs once. If Begin is called before this first Update, this step hides the object
        // again.
        if( !m_bInitialize ) {
            gameObject.SetActive( false );
            m_bInitialize = true;
        }

        switch(m_State) {
        // Only a non-paused hold counts time. With DISP_SEC at 2 and 60 frames per second, about
        // 120 frames pass before PauseOff starts the roll-up.
        case eState.eDisp:
            if( !m_bPause ) {
                m_DispSec += Time.deltaTime;
                if( m_DispSec >= DISP_SEC ) {
                    PauseOff();
                }
            }
            break;
        }
    }
    #endregion MonoBehavior

    //-------------------------------------------
    #region Public

    public void Begin( bool bPause , bool bBlocker = true )
    {
        // Uses the 200 width and moves the labels to match it. All four groups are reset, but only
        // group 40 plays here; the others start from the fade and roll callbacks.
        SetScrollWidth(SCROLL_WIDTH_NORMAL, true);
        // True means the hold waits for the caller; false means it closes by itself after
        // DISP_SEC.
        m_bPause = bPause;
        gameObject.SetActive(true);
        m_State = eState.eFadeIn;
        CastleMainManager.ResetTween(gameObject, true, 40);
        CastleMainManager.ResetTween(gameObject, true, 41);
        CastleMainManager.ResetTween(gameObject, true, 42);
        CastleMainManager.ResetTween(gameObject, true, 43);
        CastleMainManager.PlayTween(gameObject, true, 40);
        // End hides the blocker again, whatever was chosen here.
        m_TouchBlocker.SetActive( bBlocker );
    }

    public void Begin( bool bPause, float scrollWidth )
    {
        // Uses a custom width and also repositions the labels; unlike the other overloads, the
        // touch blocker is always shown.
        SetScrollWidth(scrollWidth, true);
        m_bPause = bPause;
        gameObject.SetActive( true );
        m_State = eState.eFadeIn;
        CastleMainManager.ResetTween( gameObject, true, 40 );
        CastleMainManager.ResetTween( gameObject, true, 41 );
        CastleMainManager.ResetTween( gameObject, true, 42 );
        CastleMainManager.ResetTween( gameObject, true, 43 );
        CastleMainManager.PlayTween( gameObject, true, 40 );
        m_TouchBlocker.SetActive( true );
    }

    public void Begin( bool bPause, float scrollWidth, bool bBlocker, bool bUpdateTextPos = false )
    {
        // Passing false keeps the labels where they are unless bUpdateTextPos asks for the same
        // repositioning below.
        SetScrollWidth(scrollWidth, false);
        m_bPause = bPause;
        gameObject.SetActive(true);
        m_State = eState.eFadeIn;
        CastleMainManager.ResetTween(gameObject, true, 40);
        CastleMainManager.ResetTween(gameObject, true, 41);
        CastleMainManager.ResetTween(gameObject, true, 42);
        CastleMainManager.ResetTween(gameObject, true, 43);
        CastleMainManager.PlayTween(gameObject, true, 40);
        m_TouchBlocker.SetActive(bBlocker);

        // The block below repeats SetScrollWidth's label math for the width just stored in
        // m_TweenClipingSize.
        if (!bUpdateTextPos)
            return;
        // 幅が変わったときのみ使う
        Vector3 updatePos = m_LabelForward.cachedTransform.localPosition;
        // The forward and front labels share one position, 25 units inside the left clip edge.
        updatePos.x = -(m_TweenClipingSize.to.z - 25);
        m_LabelForward.cachedTransform.localPosition = updatePos;
        m_LabelFront.cachedTransform.localPosition = updatePos;

        updatePos = m_LabelMiddle.cachedTransform.localPosition;
        updatePos.x = m_TweenClipingSize.to.x;
        m_LabelMiddle.cachedTransform.localPosition = updatePos;
        m_SpriteMiddle.cachedTransform.localPosition = new Vector3(updatePos.x, 0, updatePos.z);

        updatePos = m_LabelEnd.cachedTransform.localPosition;
        updatePos.x = ScrollDirectionController.ENDTEXT_STANDARD_POS_X;
        m_LabelEnd.cachedTransform.localPosition = updatePos;
    }

    /// <summary>
    /// Starts the roll-up from the hold: groups 41 and 42 play backward and the state becomes
    /// eRoll, after which OnRollTweenEnd starts the fade-out. In any other state it does nothing,
    /// so repeated or early calls are harmless.
    /// </summary>
    public void PauseOff() 
    {
        if( m_State != eState.eDisp ) {
            return;
        }
        CastleMainManager.PlayTween( gameObject, false, 41 );
        CastleMainManager.PlayTween( gameObject, false, 42 );
        m_State = eState.eRoll;
    }

    /// <summary>
    /// Public entry to End: it skips the roll-up and fade-out and leaves m_Answer untouched.
    /// </summary>
    public void EndImmediate() 
    {
        End();
    }

    /// <summary>
    /// Returns to eIdle and hides everything. m_Answer is left as it is, so an eClose set just
    /// before stays readable through GetAnswer.
    /// </summary>
    void End() {
        m_State = eState.eIdle;
        m_LabelFront.gameObject.SetActive(false);
        // Clearing the atlas drops any sprite that SetMiddleSprite placed in the middle slot.
        m_SpriteMiddle.atlas = null;
        gameObject.SetActive( false );
        m_TouchBlocker.SetActive( false );
    }

    /// <summary>
    /// True from Begin until End, including the whole hold.
    /// </summary>
    public bool IsPlay() 
    {
        return (m_State != eState.eIdle);
    }

    public bool IsDisp() 
    {
        return (m_State == eState.eDisp);
    }

    /// <summary>
    /// Fade callback. After the fade-in it starts group 41 and enters eUnroll; after the fade-out
    /// it closes the banner. Other states ignore it.
    /// </summary>
    void OnFadeTweenEnd()
    {
        switch (m_State)
        {
            case eState.eFadeIn:
                m_State = eState.eUnroll;
                CastleMainManager.PlayTween(gameObject, true, 41);
                break;
            case eState.eFadeOut:
                End();
                break;
        }
    }

    /// <summary>
    /// Roll callback. After the unroll it starts groups 43 and 42 and enters eTextIn; after the
    /// roll-up it plays group 40 backward and enters eFadeOut.
    /// </summary>
    void OnRollTweenEnd()
    {
        switch (m_State)
        {
            case eState.eUnroll:
                m_State = eState.eTextIn;
                CastleMainManager.PlayTween(gameObject, true, 43);
                CastleMainManager.PlayTween(gameObject, true, 42);
                break;
            case eState.eRoll:
                m_State = eState.eFadeOut;
                CastleMainManager.PlayTween(gameObject, false, 40);
                break;
        }
    }

    /// <summary>
    /// Text callback; it only acts in eTextIn, where it enters the hold.
    /// </summary>
    void OnTextTweenEnd()
    {
        switch (m_State)
        {
            case eState.eTextIn:
                if (m_bPause)
                {
                    // The pause hold does not use the timer; the caller has to react to ePauseOn.
                    m_Answer = eAnswer.ePauseOn;
                }
                else
                {
                    m_DispSec = 0f;
                }
                m_State = eState.eDisp;
                break;
        }
    }

    /// <summary>
    /// Tap handler. What a tap does depends on the phase: skip to the hold, leave the hold, or
    /// close at once.
    /// </summary>
    void OnClickCollider()
    {
        // Until GetAnswer clears the pending answer, every tap is dropped.
        if (m_Answer != eAnswer.eNone)
        {
            return;
        }
        switch (m_State)
        {
            case eState.eFadeIn:
            case eState.eUnroll:
            case eState.eTextIn:
                // Groups 41 to 43 are started forward and then force-ended right away, and the
                // state jumps to eDisp without waiting for the text callback. m_DispSec is not
                // reset on this path.
                CastleMainManager.PlayTween(gameObject, true, 41);
                CastleMainManager.PlayTween(gameObject, true, 43);
                CastleMainManager.PlayTween(gameObject, true, 42);
                CastleMainManager.ForceEndTween(gameObject, 41);
                CastleMainManager.ForceEndTween(gameObject, 42);
                CastleMainManager.ForceEndTween(gameObject, 43);
                m_State = eState.eDisp;
                if (m_bPause)
                {
                    m_Answer = eAnswer.ePauseOn;
                }
                break;

            case eState.eDisp:
                // In pause mode a tap only reports ePauseOff; the banner stays in eDisp until
                // someone calls PauseOff.
                if (m_bPause)
                {
                    m_Answer = eAnswer.ePauseOff;
                }
                else
                {
                    PauseOff();
                }
                break;

            // Tapping during the roll-up or fade-out closes the banner at once and reports eClose.
            case eState.eRoll:
            case eState.eFadeOut:
                CastleMainManager.PlayTween(gameObject, false, 40);
                CastleMainManager.ForceEndTween(gameObject, 40);
                CastleMainManager.ForceEndTween(gameObject, 41);
                CastleMainManager.ForceEndTween(gameObject, 42);
                m_Answer = eAnswer.eClose;
                End();
                break;
        }
    }


//  テキストスプライト表示準備関数
    public void SetTextState(eTextState state)
    {
        // A value outside the listed cases leaves the current sprite unchanged.
        switch( state ){
        case eTextState.eLevel:
            m_SpriteText.spriteName = SPRITENAME_LEVEL;
            break;
        case eTextState.eMission:
            m_SpriteText.spriteName = SPRITENAME_MISSION;
            break;
        case eTextState.eLogin:
            m_SpriteText.spriteName = SPRITENAME_LOGIN;
            break;
        case eTextState.eItemAdd:
            m_SpriteText.spriteName = SPRITENAME_ITEM_ADD;
            break;
        case eTextState.eMIssionAdd:
            m_SpriteText.spriteName = SPRITENAME_MISSION_ADD;
            break;
        case eTextState.eCardAdd:
            m_SpriteText.spriteName = SPRITENAME_CARD_ADD;
            break;
        case eTextState.eCardLevelup:
            m_SpriteText.spriteName = SPRITENAME_CARD_LEVELUP;
            break;
        case eTextState.eSearchSuccess:
            m_SpriteText.spriteName = SPRITENAME_SEARCH_SUCCESS;
            break;
        case eTextState.eSearchFailure:
            m_SpriteText.spriteName = SPRITENAME_SEARCH_FAILURE;
            break;
        case eTextState.eSearchAdd:
            m_SpriteText.spriteName = SPRITENAME_SEARCH_ADD;
            break;
        case eTextState.eSearchOpen:
            m_SpriteText.spriteName = SPRITENAME_SEARCH_OPEN;
            break;
        case eTextState.eSearchStart:
            m_SpriteText.spriteName = SPRITENAME_SEARCH_START;
            break;
        case eTextState.eSearchResult:
            m_SpriteText.spriteName = SPRITENAME_SEARCH_RESULT;
            break;
		}
    }
    
    /// <summary>
    /// Shows the front label, which Start and End hide.
    /// </summary>
    public void SetFrontText(string text, Color color)
    {
        m_LabelFront.gameObject.SetActive(true);
        m_LabelFront.text = text;
        m_LabelFront.color = color;
    }

    /// <summary>
    /// Only x can change; y stays FORWARDTEXT_STANDARD_POS_Y and z is -1.
    /// </summary>
    public void SetForwardText(string text, float x = FORWARDTEXT_STANDARD_POS_X)
    {
        m_LabelForward.text = text;
        m_LabelForward.gameObject.transform.localPosition = new Vector3(x, FORWARDTEXT_STANDARD_POS_Y, -1f);
    }

    /// <summary>
    /// Switches the middle slot to text and clears any middle sprite. Only the first color is used;
    /// passing none, or null, falls back to DEFAULT_COLOR_CENTER_STRING.
    /// </summary>
    public void SetMiddleText(string text, float x = MIDDLETEXT_STANDARD_POS_X , params Color[] color)
    {
        m_LabelMiddle.enabled = true;
        m_LabelMiddle.text = text;
        m_SpriteMiddle.enabled = false;
        m_SpriteMiddle.atlas = null;
        if (color != null && color.Length > 0)
        {
			m_LabelMiddle.color = color[0];
        }
        else
        {
            m_LabelMiddle.color = DEFAULT_COLOR_CENTER_STRING;
        }
    }

    /// <summary>
    /// The reverse of SetMiddleText: it hides the middle label and shows the sprite. End clears the
    /// atlas again.
    /// </summary>
    public void SetMiddleSprite(UIAtlas atlas, string spriteName)
    {
        m_LabelMiddle.enabled = false;
        m_SpriteMiddle.enabled = true;
        m_SpriteMiddle.atlas = atlas;
        m_SpriteMiddle.spriteName = spriteName;
    }

    /// <summary>
    /// Only x can change; y stays ENDTEXT_STANDARD_POS_Y and z is -1.
    /// </summary>
    public void SetEndText(string text, float x = ENDTEXT_STANDARD_POS_X)
    {
        m_LabelEnd.text = text;
        m_LabelEnd.gameObject.transform.localPosition = new Vector3(x, ENDTEXT_STANDARD_POS_Y, -1f);
    }

    /// <summary>
    /// Read-and-clear: returns the pending answer once and resets it to eNone, which also lets
    /// OnClickCollider accept taps again.
    /// </summary>
    public eAnswer GetAnswer()
    {
        eAnswer answer = m_Answer;
        m_Answer = eAnswer.eNone;
        return answer;
    }

    /// <summary>
    /// Moves the whole banner and restores the four labels from DefaultTextPos and DefaultTextSize,
    /// in the order front, forward, middle, end. These defaults differ from the standard constants;
    /// forward x, for example, is -445 rather than -355.
    /// </summary>
    public void SetPos(Vector3 pos)
    {
        this.transform.localPosition = pos;

        m_LabelFront.transform.localPosition = this.DefaultTextPos[0];
        m_LabelForward.transform.localPosition = this.DefaultTextPos[1];
        m_LabelMiddle.transform.localPosition = this.DefaultTextPos[2];
        m_LabelEnd.transform.localPosition = this.DefaultTextPos[3];

        m_LabelFront.transform.localScale = this.DefaultTextSize[0];
        m_LabelForward.transform.localScale = this.DefaultTextSize[1];
        m_LabelMiddle.transform.localScale = this.DefaultTextSize[2];
        m_LabelEnd.transform.localScale = this.DefaultTextSize[3];
    }

    /// <summary>
    /// テキストの座標を変更する。
    /// </summary>
    public void SetTextPosition(Vector3[] pos_s, ref Vector3[] past_pos)
    {
        // Both arrays need at least four entries, in the order front, forward, middle, end, or
        // nothing changes. Each old position goes into past_pos before the new one is applied, so
        // passing past_pos back later restores the layout. Entries after index 3 are ignored.
        if( pos_s == null || pos_s.Length < 4 || past_pos == null || past_pos.Length < 4 )
            return;

        Vector3 temporary = new Vector3(
            this.m_LabelFront.transform.localPosition.x,
            this.m_LabelFront.transform.localPosition.y,
            this.m_LabelFront.transform.localPosition.z);
        past_pos[0] = temporary;
        this.m_LabelFront.transform.localPosition = pos_s[0];

        temporary = new Vector3(
            this.m_LabelForward.transform.localPosition.x,
            this.m_LabelForward.transform.localPosition.y,
            this.m_LabelForward.transform.localPosition.z);
        past_pos[1] = temporary;
        this.m_LabelForward.transform.localPosition = pos_s[1];

        temporary = new Vector3(
            this.m_LabelMiddle.transform.localPosition.x,
            this.m_LabelMiddle.transform.localPosition.y,
            this.m_LabelMiddle.transform.localPosition.z);
        past_pos[2] = temporary;
        this.m_LabelMiddle.transform.localPosition = pos_s[2];


        temporary = new Vector3(
            this.m_LabelEnd.transform.localPosition.x,
            this.m_LabelEnd.transform.localPosition.y,
            this.m_LabelEnd.transform.localPosition.z);
        past_pos[3] = temporary;
        this.m_LabelEnd.transform.localPosition = pos_s[3];
    }

    /// <summary>
    /// テキストのサイズを変更する。
    /// </summary>
    public void SetTextSize(Vector3[] size, ref Vector3[] past_size)
    {
        // Same contract as SetTextPosition, applied to localScale instead of localPosition.
        if (size == null || size.Length < 4 || past_size == null || past_size.Length < 4)
            return;

        Vector3 temporary = new Vector3(
            this.m_LabelFront.transform.localScale.x,
            this.m_LabelFront.transform.localScale.y,
            this.m_LabelFront.transform.localScale.z);
        past_size[0] = temporary;
        this.m_LabelFront.transform.localScale = size[0];

        temporary = new Vector3(
            this.m_LabelForward.transform.localScale.x,
            this.m_LabelForward.transform.localScale.y,
            this.m_LabelForward.transform.localScale.z);
        past_size[1] = temporary;
        this.m_LabelForward.transform.localScale = size[1];

        temporary = new Vector3(
            this.m_LabelMiddle.transform.localScale.x,
            this.m_LabelMiddle.transform.localScale.y,
            this.m_LabelMiddle.transform.localScale.z);
        past_size[2] = temporary;
        this.m_LabelMiddle.transform.localScale = size[2];


        temporary = new Vector3(
            this.m_LabelEnd.transform.localScale.x,
            this.m_LabelEnd.transform.localScale.y,
            this.m_LabelEnd.transform.localScale.z);
        past_size[3] = temporary;
        this.m_LabelEnd.transform.localScale = size[3];
    }

    /// <summary>
    /// Stores the target width in the three tweens and can move the labels to match it; the 20 used
    /// in the formulas is FORWARDTEXT_STANDARD_POS_Y.
    /// </summary>
    private void SetScrollWidth(float scrollWidth, bool bUpdateTextPos)
    {
        this.m_TweenContaints.to.x = scrollWidth;
        this.m_TweenSpriteRoll.to.x = -(scrollWidth - FORWARDTEXT_STANDARD_POS_Y);
        // Example with 200: m_TweenContaints.to.x is 200, the roll target is -(200 - 20) = -180,
        // the clip width is 400 - 20 = 380 and the clip x is -190.
        this.m_TweenClipingSize.to.z = scrollWidth * 2 - FORWARDTEXT_STANDARD_POS_Y;
        this.m_TweenClipingSize.to.x = -this.m_TweenClipingSize.to.z / 2;
        if (!bUpdateTextPos)
            return;
        Vector3 updatePos = m_LabelForward.cachedTransform.localPosition;
        // For 200 this gives -(380 - 25) = -355, and the middle x below is -190, so both match the
        // STANDARD_POS_X constants. The end label always goes back to -15.
        updatePos.x = -(m_TweenClipingSize.to.z - 25);
        m_LabelForward.cachedTransform.localPosition = updatePos;
        m_LabelFront.cachedTransform.localPosition = updatePos;

        updatePos = m_LabelMiddle.cachedTransform.localPosition;
        updatePos.x = m_TweenClipingSize.to.x;
        m_LabelMiddle.cachedTransform.localPosition = updatePos;
        m_SpriteMiddle.cachedTransform.localPosition = new Vector3(updatePos.x, 0, updatePos.z);

        updatePos = m_LabelEnd.cachedTransform.localPosition;
        updatePos.x = ScrollDirectionController.ENDTEXT_STANDARD_POS_X;
        m_LabelEnd.cachedTransform.localPosition = updatePos;
    }

    #endregion Public
}
