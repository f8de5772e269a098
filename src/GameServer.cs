/*
 * Queues server requests and runs them one at a time from a per-frame Update. Request only
 * enqueues a WWWReq. Update peeks the head, passes it to SetupRequest and makes it s_CurReq, and
 * WaitWWWRequest then polls WaitRequest on s_CurRDH until a result exists. On failure the result
 * code and the request's retry mode choose an error or confirm dialog, and the queue is held until
 * the player answers. A retry leaves the head queued so the next Update resends it; an exit clears
 * all state and returns to title. The queue, current request, RDH and the status fields are static
 * state shared by every method here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static partial class GameServer
{
	public const int PLAYER_ID_MANAGEMENT = 1;

	/// <summary>
	/// Holds boxed WWWReq entries; the head is the one in flight and is dequeued only after it
	/// completes without a pending retry.
	/// </summary>
	static Queue		s_WWWReq		= new Queue();			//リクエスト情報リスト
	/// <summary>
	/// An id of eWWWReqID.None means nothing is in flight, and WaitWWWRequest then returns false at
	/// once.
	/// </summary>
	static WWWReq		s_CurReq;								//現在処理中のリクエスト情報
	/// <summary>
	/// Filled through ref by WaitRequest and set to null before each send, so a retried request
	/// gets a fresh RDH.
	/// </summary>
	static RDHBase		s_CurRDH;								//現在構築中のRDH
	/// <summary>
	/// While this is not None, Update starts no new request.
	/// </summary>
	static eError		s_serverError;							//通信エラー情報
	/// <summary>
	/// When set, unused assets are unloaded once a request finishes and the queue is empty.
	/// </summary>
	static bool			s_isResUnloadRequired = false;			//リソースアンロードのフラグ

	/// <summary>
	/// サーバからのダイアログ要求の結果の状態
	/// </summary>
	enum eRequestStatus
	{
		Wating = 0,		//サーバからの呼び出し待ち(呼び出し処理をしてない)
		InProgress,		//サーバからの呼び出し中
		Result,			//サーバからの呼び出し結果待ち
		End,			//サーバからの呼び出し終り
	}

	/// <summary>
	/// リトライの状態
	/// </summary>
	enum eRetryStatus
	{
		None = 0,		//リトライ解除
		NeedToRetry,	//リトライ必要
		NeedToExit,		//脱出必要
	}

	/// <summary>
	/// ダイアログの状態
	/// </summary>
	enum eDialog
	{
		None = 0,
		Error,
		Confirm,
	}
	/// <summary>
	/// Set to InProgress by Request and back to Wating only when an Update finds the queue empty;
	/// IsCalcRequest reads it.
	/// </summary>
	static eRequestStatus requestStatus { get; set; }
	/// <summary>
	/// Read when a request finishes: None runs the callback, NeedToRetry keeps the head queued for
	/// resending.
	/// </summary>
	static eRetryStatus retryStatus { get; set; }
	static eDialog openDialogStatus { get; set; }
	static bool IsOpenDialog()
	{
		return (openDialogStatus != eDialog.None);
	}

	/// <summary>
	/// エラー状態を返す
	/// </summary>
	/// <returns>The server error.</returns>
	public static eError serverError
	{
		get {
			return s_serverError;
		}
		set {
			s_serverError = value;
		}
	}

	/// <summary>
	/// サーバエラー状態を解除してリクエストを有効化
	/// </summary>
	public static void ClearError()
	{
		// Retry state is reset too, so a leftover NeedToRetry cannot block the next callback.
		serverError = eError.None;
		retryStatus = eRetryStatus.None;
	}

	/// <summary>
	/// 積まれているリクエストをすべて解除
	/// </summary>
	public static void ClearAllRequest()
	{
		s_WWWReq.Clear();

		// Clearing the id is what makes WaitWWWRequest treat the slot as idle.
		s_CurReq.id				= eWWWReqID.None;
		s_CurReq.param			= null;
		s_CurReq.jsonparam		= null;
		s_CurReq.callback		= null;
		s_CurReq.silent_errors  = null;

		s_CurRDH				= null;

		BBwww.Instance.Finalyze();

		requestStatus = eRequestStatus.Wating;
		retryStatus = eRetryStatus.None;
	}
	
	/// <summary>
	/// サーバにリクエストを発信
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="callback">Callback.</param>
	static void Request(eWWWReqID id, string jsonparam, System.Object param, Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors=null)
	{
		// Nothing is sent here; the entry waits until Update reaches it. silent_errors only
		// suppresses the dialog for results that are not retried.
		WWWReq	reqinfo	= new WWWReq();
		reqinfo.id		= id;
		reqinfo.param	= param;
		reqinfo.jsonparam = jsonparam;
		reqinfo.callback= callback;
		reqinfo.retry	= retry;
		reqinfo.silent_errors=silent_errors;
		s_WWWReq.Enqueue( reqinfo );
		requestStatus = eRequestStatus.InProgress;
	}
	
	/// <summary>
	/// サーバとの通信を行い、定期的に呼び出してください。
	/// </summary>
	public static void Update()
	{
		//前の要求が完了したか
		if( WaitWWWRequest() )		return;

		//サーバからの応答を待つ処理
		if( s_WWWReq.Count == 0 ){
			requestStatus = eRequestStatus.Wating;
			return;
		}
			
		//エラーあり
		if( serverError != eError.None )	return;

		//１つ取り出してリクエスト
		s_CurRDH				= null;		//現在構築中のRDHを解除
		// Peek rather than Dequeue, so the entry stays queued during the exchange and a retry can
		// reuse it.
		WWWReq	reqinfo	= (WWWReq)s_WWWReq.Peek();		//get first
		SetupRequest( ref reqinfo );
		s_CurReq		= reqinfo;				//現在のリクエスト情報にする
	}

	static bool IsNeedFadeout( eResult result )
	{
		// These two results lead to an error dialog and a return to title.
		return ((result == eResult.MAINTENANCE) || (result == eResult.LOGIN_REQUIRED));
	}

	/// <summary>
	/// 送って帰ってくるのを待つ
	/// </summary>
	/// <returns><c>true</c>, if www request was waited, <c>false</c> otherwise.</returns>
	static bool WaitWWWRequest()
	{
		if( s_CurReq.id == eWWWReqID.None )		return false;

		if (IsOpenDialog()) {
			//ダイヤログが出てる状態
		}

		// Error dialog path: waits for the fade-in, the window opening and a button press, one
		// frame at a time.
		if( openDialogStatus == eDialog.Error )
		{
			//エラーダイアログがすでに表示されています。
			if (CharaMessage.Instance.GetWindowState() != CommonWindowController.eWindowState.eClose)
			{
				CharaMessage.Instance.Close ();
			}

			// エラー内容にセーブ起因のものがあるようなら、一旦ローディングイメージをフェードインさせる
			if (GameServer.IsNeedFadeout(s_CurRDH.GetResult()))
			{
				if (LoadAnimManager.Instance.IsEndFadeIn() == false) 
				{
					return true;
				}
			}			

			if( ErrorWindow.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen )		return true;
			
			if( ErrorWindow.Instance.IsPushButton() == false)					return true;

			ErrorWindow.Instance.Close();
			openDialogStatus = eDialog.None;
			LoadingIndicater.Instance.Activate( true );


			// Exit tears down every request and forces the title screen; on NeedToRetry control
			// falls through with the head still queued.
			if( retryStatus == eRetryStatus.NeedToExit )
			{
				//ゲーム終了

				ClearAllRequest();

				// フェードアウトを行い、タイトルに移行
				LoadAnimManager.Instance.FadeOut();
				clsGameMaster.ForceReturnTitle();
				clsGameMaster.SetMasterMode( clsGameMaster.eGameMasterMode.Title );
				return true;
			}
			else if( retryStatus == eRetryStatus.NeedToRetry )
			{
				//リトライ
			}
		}
		else if( openDialogStatus == eDialog.Confirm )
		{
			// エラー内容にセーブ起因のものがあるようなら、一旦ローディングイメージをフェードインさせる
			if (GameServer.IsNeedFadeout(s_CurRDH.GetResult()))
			{
				if (LoadAnimManager.Instance.IsEndFadeIn() == false) 
				{
					return true;
				}
			}			

			// Confirm dialog path: waits each frame until Yes or No is chosen.
			if (ConfirmWindow.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen )		return true;
			ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
			if( answer == ConfirmWindow.eAnswer.eYes )
			{
				// Yes keeps NeedToRetry, so the head is not dequeued and the next Update sends it
				// again.
				ConfirmWindow.Instance.Close();
				openDialogStatus = eDialog.None;
				LoadingIndicater.Instance.Activate( true );
			}
			else if( answer == ConfirmWindow.eAnswer.eNo )
			{
				ConfirmWindow.Instance.Close();
				openDialogStatus = eDialog.None;
				// No on a retry prompt sets retryStatus to None, so the callback receives the
				// failed RDH and the request is dequeued.
				if ( retryStatus == eRetryStatus.NeedToExit )
				{
					//ゲーム終了
					ClearAllRequest();

					// フェードアウトを行い、タイトルに移行
					LoadAnimManager.Instance.FadeOut();
					clsGameMaster.ForceReturnTitle();
					clsGameMaster.SetMasterMode( clsGameMaster.eGameMasterMode.Title );
					return true;
				}
				else if( retryStatus == eRetryStatus.NeedToRetry )
				{
					//リトライ
					retryStatus = eRetryStatus.None;
				}
			}
			else
			{
				//YES or NOを待つ
				return true;
			}
		}
		else
		{
			//エラーダイヤログとの共存は許されません。
			if( ErrorWindow.Instance.GetWindowState() != 0 )
			{
				// Any error or confirm window already open pauses polling until it closes.
				return true;
			}
			//エラーダイヤログとの共存は許されません。
			if( ConfirmWindow.Instance.GetWindowState() != 0 )
			{
				return true;
			}

			//応答待ち
			if( WaitRequest( ref s_CurRDH ) == true ){		return true;}				//送信中		

			//リクエスト成功した場合はawake処理
			if( s_CurRDH.GetResult() == eResult.SUCCESS )
			{
				//ネットワークのエラーは発生していないので一番最初のエラー状態を解除する
				retryStatus = eRetryStatus.None;

				//サーバから時刻情報を貰ったので
				LocalClock.SetServerTime(BBwww.lastAccessTime);
			}
			//リクエスト失敗した場合はエラーコードごとにリトライ状態に遷移
			else
			{
				//メンテナンスとログイン認証の場合はタイトルに戻ってリトライ
				if( (s_CurRDH.GetResult() == eResult.MAINTENANCE) || (s_CurRDH.GetResult() == eResult.LOGIN_REQUIRED ) )
				{
					//エラーダイアログ表示準備
					if (s_CurRDH.GetResult() == eResult.MAINTENANCE)
					{
						// Maintenance shows the server's own message; login-required shows the
						// message mapped from the result code.
						ErrorWindow.Instance.SetText( s_CurRDH.GetNetErrorMsg() );

					}
					else
					{
						ErrorWindow.Instance.SetText( s_CurRDH.GetResult().ToMessageString() );
					}
					ErrorWindow.Instance.Open();
					if (LoadAnimManager.Instance.IsEndFadeIn() == false) 
					{
						LoadAnimManager.Instance.FadeIn();
					}
					// NeedToExit makes the button press end in a return to title.
					retryStatus = eRetryStatus.NeedToExit;
					openDialogStatus = eDialog.Error;
				}
				//エラーの場合は常にリトライ状態へ
				else if( s_CurReq.retry == eRetry.DialogRetryAll )
				{
					//エラーダイアログ表示準備
					ErrorWindow.Instance.SetText( s_CurRDH.GetResult().ToMessageString() );
					ErrorWindow.Instance.Open();
					retryStatus = eRetryStatus.NeedToRetry;
					openDialogStatus = eDialog.Error;
				}
				else if( IsNeedRetry( s_CurRDH.GetResult() ) == true )
				{
					// MAINTENANCE is handled above, so of the two retryable results only ERROR
					// reaches this test.
					if( s_CurReq.retry == eRetry.DialogCancel )
					{
						//確認ダイアログ表示準備
						string msg = s_CurRDH.GetResult().ToMessageString() + "\nリトライしますか？";
						ConfirmWindow.Instance.SetText( msg );
						ConfirmWindow.Instance.SetSubTitle( "エラー" );
						ConfirmWindow.Instance.Open();
						retryStatus = eRetryStatus.NeedToRetry;
						openDialogStatus = eDialog.Confirm;
					}
					else if( s_CurReq.retry == eRetry.DialogRetry )
					{
						//エラーダイアログ表示準備
						ErrorWindow.Instance.SetText( s_CurRDH.GetResult().ToMessageString() );
						ErrorWindow.Instance.Open();
						retryStatus = eRetryStatus.NeedToRetry;
						openDialogStatus = eDialog.Error;
					}
				}
				else
				{
					// For results that are not retried a dialog opens unless the result is listed
					// in silent_errors; the callback then runs with the failed result.
					retryStatus = eRetryStatus.None;
					if( s_CurReq.silent_errors == null || !s_CurReq.silent_errors.Contains( s_CurRDH.GetResult() ) )
					{
						//自分では抑止出来ないのでダイアログを表示
						if( s_CurReq.retry == eRetry.DialogCancel || s_CurReq.retry == eRetry.DialogRetry )
						{
							ErrorWindow.Instance.SetText( s_CurRDH.GetResult().ToMessageString() );
							ErrorWindow.Instance.Open();
							openDialogStatus = eDialog.Error;
						}
					}
				}

				// With a dialog open the loading indicator is hidden and the request stays current
				// until the dialog is answered.
				if( openDialogStatus != eDialog.None )
				{
					LoadingIndicater.Instance.Deactivate();
					return true;
				}
			}
		}
		
		//エラーじゃないかリトライじゃない場合は
		//成功コールバック実行
		if( retryStatus == eRetryStatus.None && s_CurReq.callback != null )
		{
			// Runs only when no retry is pending, whether the result succeeded or failed.
			s_CurReq.callback( s_CurRDH );
		}
		//リトライじゃないなら積まれているリクエストをデキュー
		if( retryStatus != eRetryStatus.NeedToRetry && s_WWWReq.Count > 0 )
		{	s_WWWReq.Dequeue();		}		//リクエストから外す

		// Marks the slot idle so the next Update peeks the head again, which is the same entry
		// when a retry is pending.
		s_CurReq.id		= eWWWReqID.None;
		s_CurReq.param	= null;
		s_CurReq.callback = null;

		// 全リクエストが終了し、リソースアンロード要求があった場合は、アンロードを行う
		if (s_isResUnloadRequired && s_WWWReq.Count == 0)
		{
			// Unloading waits until the queue is empty, so no later request in the batch is still
			// running.
			s_isResUnloadRequired = false;
			Resources.UnloadUnusedAssets ();
		}

		return false;
	}

	/// <summary>
	/// リトライが必要かどうかを返す
	/// </summary>
	/// <param name="result">Result.</param>
	static bool IsNeedRetry( eResult result )
	{
		// Only ERROR and MAINTENANCE count as retryable.
		if( ( result == eResult.ERROR) || (result == eResult.MAINTENANCE ) )		return true;
		
		return false;
	}

	/// <summary>
	/// WEBリクエストの残量
	/// </summary>
	/// <returns><c>true</c>, if has request was ised, <c>false</c> otherwise.</returns>
	public static bool IsHasRequest()
	{
		return s_WWWReq.Count > 0 ? true : false;
	}

	/// <summary>
	/// キュー内にリクエストが存在するかチェック
	/// </summary>
	/// <returns><c>true</c>, if has request was checked, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public static bool CheckHasRequest(eWWWReqID id)
	{
		// Matches the request in flight first, then scans a snapshot of the queue for the same id.
		if(IsCalcRequest(id))
		{
			return true;
		}

		object[] objects = s_WWWReq.ToArray();
		int size = objects.Length;
		for( int i=0; i<size; ++i )
		{
			if( ((WWWReq)objects[i]).id == id )		return true;
		}
		return false;
	}

	/// <summary>
	/// WEBリクエストの残量
	/// </summary>
	/// <returns><c>true</c>, if has request was ised, <c>false</c> otherwise.</returns>
	public static bool hasRequest
	{
		get	{	return s_WWWReq.Count > 0;	}
	}

	/// <summary>
	/// 計算中かどうかを返す
	/// </summary>
	public static bool IsCalcRequest()
	{
		// Stays true after the queue empties until an Update sets requestStatus back to Wating.
		if( s_WWWReq.Count > 0 )
		{
			return true;
		}
		if( requestStatus == eRequestStatus.InProgress )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 指定したリクエスト中かどうかを返す
	/// </summary>
	/// <returns><c>true</c>, if calc request was ised, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public static bool IsCalcRequest(eWWWReqID id)
	{
		// Compares only the current slot, so an id that is only queued returns false.
		return id == s_CurReq.id ? true : false;
	}

	/// <summary>
	/// json形式で送られてくる文字列の特殊文字をエスケープ処理する
	/// </summary>
	/// <returns>The special chars.</returns>
	/// <param name="text">Text.</param>
	public static string escapeSpecialChars(string text)
	{
		// Null or empty text is returned unchanged.
		if (string.IsNullOrEmpty(text)) {
			return text;
		}

		// Backslashes are escaped first so later escapes are not doubled, and CRLF is replaced
		// before lone CR or LF; e.g. "a\r\nb" becomes a, backslash, n, b rather than two escaped
		// line breaks.
		string result =
			text.Replace("\\", "\\\\")
				.Replace("\r\n", "\\n")
				.Replace("\r", "\\n")
				.Replace("\n", "\\n")
				.Replace("\"", "\\\"")
				.Replace("/", "\\/")
				.Replace("\b", "\\b")
				.Replace("\f", "\\f")
				.Replace("\t", "\\t");
		return result;
	}
}
