/*
 * Blinking loading indicator. It keeps one static instance and destroys any later copy's
 * GameObject. Update advances a timer that drives the sprite's fill and flips its invert flag on
 * each whole second. Activate and Deactivate start show and hide tweens through
 * CastleMainManager.PlayTween, with flags tracking whether a hide is in progress. OnTweenEnd then
 * settles the flags as hidden or fully shown.
 */
using UnityEngine;

public class LoadingIndicater : MonoBehaviour {

    public UISprite m_sprite;       //点滅画像

    /// <summary>
    /// Seconds since the last reset, used for both the fill and the invert parity.
    /// </summary>
    float   mSec;

    //状態管理
    bool m_bHiding = false;             //非表示中
    bool m_bDisp   = false;             //完全表示中

    /// <summary>
    /// Starts as hidden, so the first Activate passes the early return.
    /// </summary>
    bool m_bHide = true;                //非表示にするかどうか

    //シングルトン
    private static LoadingIndicater mInstance = null;
    public static LoadingIndicater Instance
    {
        get
        {
            return mInstance;
        }
    }

    //起動時に作成
    private void Awake()
    {
        if(mInstance == null)
        {
            mInstance = this;
        }
        else
        {
            // Only the first instance survives; a duplicate removes its whole GameObject, not just
            // this component.
            Destroy(this.gameObject);
        }
    }

	// Use this for initialization
	void Start () {

        //InputBlockerにもつけておく
        clsNguiRenderSupport.DispOn(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {

        //1秒ごとに反転
        m_sprite.invert = ((int)mSec%2==0);

        // 0 - 1の値でpingpongするらしい
        m_sprite.fillAmount = MathFunc.PingPong(mSec, 1.0f);

		//時間更新 
		mSec += Time.deltaTime;
	}

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="bResetTime">時間をリセットするか デフォルトリセット</param>
	public void Activate( bool bResetTime=true ){

        //すでにアクティブの場合は処理し無い
        if(!m_bHide && !m_bHiding)
        {
            // Already shown with no hide pending, so nothing is done. Activate during a hide goes
            // on and reverses it.
            return;
        }

        if( bResetTime )
            mSec = 0;

        //最初はtrueでスタート
        m_sprite.invert = true;
        // Runs one Update now so fill and invert match mSec before the show tween starts. This
        // also advances mSec by one frame's deltaTime.
        Update();

        //Hide状態でなくてもTweenOnFinishedの関係でこちらにきそう
        //そんときは元々非アクティブなのでTweenは発動もしないので問題ないかな・・

        //状態更新
        m_bHiding = false;
        m_bHide = false;

        CastleMainManager.PlayTween( gameObject, true, 70 );

	}

    /// <summary>
    /// 非表示
    /// </summary>
	public void Deactivate(){
        if(m_bHiding){
            return;
        }
        //状態更新
        m_bHiding = true;
        CastleMainManager.PlayTween( this.gameObject, false, 70 );

        // Clears the fully-shown flag as soon as hiding starts, not when the hide tween ends.
        m_bDisp   = false;
	}
    void OnTweenEnd(){

        //非表示処理終了
        if(m_bHiding){
            // A finished hide tween marks the indicator as hidden.
            m_bHiding = false;
            m_bHide   = true;
        }
        //形成表示開始
        else{
            // Any tween ending while not hiding counts as the show having completed.
            m_bDisp = true;
        }
    }

    //---------------------------------------------
    //状態取得

    //ロード表示中
    public bool IsHide(){
        // Returns true while the indicator is not in the hidden state.
        return !m_bHide;
    }

    //表示状態中
    public bool IsDisp(){
        // Returns true while the fully-shown flag is false.
        return !m_bDisp;
    }
}
