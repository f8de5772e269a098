/*
 * Drives a Twitter post through Prime31. Init sets up the plugin and shows the touch blocker, and
 * LogIn either posts at once or opens the login dialog. The plugin's events then move m_State
 * through its waiting, error and success values. Each result is shown in ErrorWindow, and Update
 * waits for that window to close before settling on eSuccess or eError, which callers read through
 * GetState. End returns to eIdle, hides the blocker and removes the login-failure handler that
 * SetLoginFailedEvent adds, so those two calls belong together.
 */
using UnityEngine;

public class TwitterAccess : MonoBehaviour
{

	//-----------------------------------------
	//■ 定数
	//-----------------------------------------
	public enum eState
	{
		eIdle,
		eWaitLogin,
		eWaitPost,
		eSuccess,
		eError,
		eErrorLogin,
		eErrorPost,
		eSuccessTweet,
	}

	//-----------------------------------------
	//■ 変数
	//-----------------------------------------
	//投稿するテキスト
	private string m_PostText = "テスト";

	//state
	private eState m_State;
	
	//画面制御用
	public GameObject m_TouchBlocker = null;
	
	
	//-----------------------------------------
	//■ メソッド
	//-----------------------------------------
	
	//投稿テキストの設定
	public void SetPostText( string text )
	{
		m_PostText = text;
	}

	// Update is called once per frame
	void Update () 
	{
		//Idleの時には何もしない
		if( m_State == eState.eIdle )
			return;

		switch( m_State )
		{
			// Waiting and final states need no per-frame work; they change only through the plugin
			// callbacks, End or OnDisable.
			case eState.eWaitLogin:break;		//ログイン待ち
			case eState.eWaitPost:break;		//投稿待ち
			case eState.eSuccess:break;			//成功
			case eState.eError:break;			//失敗
			case eState.eErrorLogin:			//ログイン失敗
			// All three result states follow one pattern: a button press closes ErrorWindow, and
			// the state moves to its final value only once the window reports eClose, so the
			// message stays until dismissed.
			if( ErrorWindow.Instance.IsPushButton() )
			{
				ErrorWindow.Instance.Close();
			}
			if( ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose )
			{
				m_State = eState.eError;
			}break;
			case eState.eErrorPost:				//投稿失敗
			if( ErrorWindow.Instance.IsPushButton() )
			{
				ErrorWindow.Instance.Close();
			}
			if( ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose )
			{
				m_State = eState.eError;
			}break;
			case eState.eSuccessTweet:			//投稿成功
			if( ErrorWindow.Instance.IsPushButton() )
			{
				ErrorWindow.Instance.Close();
			}
			if( ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose )
			{
				m_State = eState.eSuccess;
			}break;
		}
	}

	public void Init()
	{
		Prime31.TwitterCombo.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET" );

		//画面制御を入れる
		if( m_TouchBlocker != null )
			m_TouchBlocker.SetActive( true );
	}
	
	//ログイン要求
	public void LogIn()
	{
		// When a session already exists, the status is posted straight away and the dialog is not
		// shown.
		if(Prime31.TwitterCombo.isLoggedIn() == true)
		{
			//投稿に行く
			Post();
			m_State = eState.eWaitLogin;
		}
		else
		{
			Prime31.TwitterCombo.showLoginDialog();
			m_State = eState.eWaitLogin;
		}
	}
	
	//投稿
	private void Post()
	{
		// Sends whatever text SetPostText last stored, or the default text if it was never called.
		Prime31.TwitterCombo.postStatusUpdate( m_PostText );
	}
	
	//終了
	public void End()
	{
		Prime31.TwitterManager.loginFailedEvent -= this.loginFailed;
		
		m_State = eState.eIdle;
		
		//画面制御を外す
		if( m_TouchBlocker != null )
			m_TouchBlocker.SetActive( false );
	}
	
	//ステータス取得
	public eState GetState()
	{
		return m_State;
	}

	public void SetLoginFailedEvent()
	{
		Prime31.TwitterManager.loginFailedEvent += this.loginFailed;
	}

	//******************************************************************
	//コールバック系
	//******************************************************************
	void OnEnable()
	{
		// These handlers live from enable to disable, while loginFailed is added separately by
		// SetLoginFailedEvent.
		Prime31.TwitterManager.loginSucceededEvent += this.loginSucceeded;

		Prime31.TwitterManager.requestDidFinishEvent += this.requestDidFinishEvent;
		Prime31.TwitterManager.requestDidFailEvent += this.requestDidFailEvent;

		Prime31.TwitterManager.tweetSheetCompletedEvent += this.tweetSheetCompletedEvent;
	}

	void OnDisable()
	{
		Prime31.TwitterManager.loginSucceededEvent -= this.loginSucceeded;

		Prime31.TwitterManager.requestDidFinishEvent -= this.requestDidFinishEvent;
		Prime31.TwitterManager.requestDidFailEvent -= this.requestDidFailEvent;

		Prime31.TwitterManager.tweetSheetCompletedEvent -= this.tweetSheetCompletedEvent;

		//状態を元に戻す
		m_State = eState.eIdle;
	}


	//ログイン成功
	void loginSucceeded( string username )
	{
		//投稿の方に行く
		Post();

		m_State = eState.eWaitPost;
	}

	//ログイン失敗
	void loginFailed( string error )
	{
		ErrorWindow.Instance.SetText( "ログインに失敗しました。" );
		ErrorWindow.Instance.Open();
		
		m_State = eState.eErrorLogin;
	}

	//投稿失敗
	void requestDidFailEvent( string error )
	{
		// Each failure path logs out, so the next LogIn shows the login dialog again.
		Prime31.TwitterCombo.logout();

		ErrorWindow.Instance.SetText( "投稿を失敗しました。" );
		ErrorWindow.Instance.Open();

		m_State = eState.eErrorPost;
	}

	//投稿完了
	void requestDidFinishEvent( object result )
	{
		//投稿結果
		if( result != null ){
			// The response is turned back into JSON text so it can be searched with plain
			// substring checks.
			string resultText = Prime31.Json.jsonEncode( result );
			// A response that mentions "errors" but neither "OAuth" nor "duplicate" falls out of
			// this block to the generic failure below.
			if (resultText.Contains ("errors")) {
				if (resultText.Contains ("OAuth")) {
					//OAuthの認証がおかしい
					Prime31.TwitterCombo.logout ();
					ErrorWindow.Instance.SetText ("認証エラーです。");
					ErrorWindow.Instance.Open ();
					m_State = eState.eErrorPost;
					return;
				}
				if (resultText.Contains ("duplicate")) {
					//重複投稿です
					Prime31.TwitterCombo.logout ();
					ErrorWindow.Instance.SetText ("多重投稿はできません。");
					ErrorWindow.Instance.Open ();
					m_State = eState.eErrorPost;
					return;
				}
			} else {
				//投稿完了
				ErrorWindow.Instance.SetText ("投稿しました。");
				ErrorWindow.Instance.Open ();
				
				m_State = eState.eSuccessTweet;
				return;
			}
		}

		// Reached when result is null or when an error text matched neither known case.
		Prime31.TwitterCombo.logout();
		//結果がなにもなかった
		ErrorWindow.Instance.SetText( "投稿できませんでした。" );
		ErrorWindow.Instance.Open();
		m_State = eState.eErrorPost;
		return;
	}

	
	void tweetSheetCompletedEvent(  bool didSucceed )
	{
		
	}
}
