/*
 * Sends one POST request at a time to a game API and lets callers poll for the result; the first
 * instance to wake becomes the shared Instance. Request resets per-request state and starts either
 * Kick, which signs and sends the request, or Kick_Fake, which sends nothing and only waits a
 * second. Kick builds a SHA-256 request hash from the session ID, API path, parameters and a
 * secret, then watches progress for stalls. It stores any session ID and Date header the server
 * returns. Callers poll IsDone, then read error, GetTextFromResponse or GetNetErrorMsg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

public partial class BBwww : MonoBehaviour 
{

	/// <summary>
	/// Kick uses Version.IsApplying to choose between the two URL and secret pairs; the
	/// GAME_SERVER_URL environment variable replaces only the URL, never the secret.
	/// </summary>
	private static string SERVER_APPLYING_URL	= "https://dev-api.example/api/";
	private static readonly string REQUESTHASH_SECRET_APPLYING = "REQUESTHASH_SECRET_DEV_PLACEHOLDER";
	private static string SERVER_URL = "https://gs-api.example/api/";
	private static readonly string REQUESTHASH_SECRET = "REQUESTHASH_SECRET_PLACEHOLDER";
	private static ThreadPriority THREAD_PRIO;
	/// <summary>
	/// The timer measures time since download progress last changed, not since the request began,
	/// so a slow transfer that keeps moving never times out.
	/// </summary>
	private const float TIME_OUT_SEC = 20;
	/// <summary>
	/// Kick decrements the counter before testing it, so a value of 1 means the first failed
	/// attempt gives up; a value of 2 would wait five seconds and send once more.
	/// </summary>
	private const int   RETRY_NUM = 1;

	// エラー
	public enum eError
	{
		None,				// なし
		Timeout,			// タイムアウト
		Unknown,			// 不明
	}

	/// <summary>
	/// Set by the first instance whose Awake runs; later instances leave it unchanged.
	/// </summary>
	private static BBwww m_Instance;				// インスタンス

	/// <summary>
	/// Empty until a response carries X-BC-SESSIONID; once set, it starts the hash base string and
	/// is sent as a header on later requests.
	/// </summary>
	private string m_sessionID = string.Empty;

	public static DateTime lastAccessTime { get; set; }

	private WWW m_WWW;								// ダウンロードのためのwwwクラスインスタンス			
	private Hashtable m_HTTPHeader;					// HTTPヘッダ

	/// <summary>
	/// True means the current request is finished, whether by success, error, timeout or mock;
	/// Request clears it and IsDone falls back to it.
	/// </summary>
	protected bool m_bSync = false;					// 処理中
	protected eError m_error;						// エラー種別
	private string m_API;
	private string m_requestParam;

	/// <summary>
	/// Records which coroutine Request started, so Finalyze stops the matching one by name.
	/// </summary>
	private bool m_isKickFake;

	public eError error{
		get{return this.m_error;}
	}
	
	public static BBwww Instance
	{
		get
		{
			return m_Instance;
		}
	}

	private void Awake()
	{
		if( m_Instance == null )
		{
			m_Instance = this;
		}
	}

	/// <summary>
	/// The header table is only created here, so a request made before Start has run would fail
	/// when Kick writes headers.
	/// </summary>
	void Start () {
		m_WWW = null;
		this.m_HTTPHeader = new Hashtable();

		string tempUserAgent = "shirokuro/2.7.1";
		tempUserAgent += "; " + SystemInfo.operatingSystem;
		tempUserAgent += "; " + SystemInfo.deviceModel;
		tempUserAgent += ";";

		this.m_HTTPHeader["User-Agent"] = tempUserAgent;
	}

	private bool m_forceDisconnect;

	/// <summary>
	/// On a timeout, Kick only raises this flag; the handle is disposed here on a later frame, and
	/// only then can IsDone report completion.
	/// </summary>
	void Update()
	{
		if (m_forceDisconnect)
		{
		    m_forceDisconnect = false;
		    Debug.Log("timeout");
		    Finalyze();
		}
	}



	// 終了処理
	public void Finalyze()
	{
		// After disposal m_WWW is null, so GetTextFromResponse returns an empty string and
		// GetNetErrorMsg returns null unless the error is Timeout.
		if( m_WWW != null )
		{
			m_WWW.Dispose();
			m_WWW = null;
		}
		// Only an unfinished request still has a running coroutine to stop; in both cases the
		// request is then marked finished.
		if( m_bSync == false )
		{
			// コルーチンをストップさせる
			if (m_isKickFake)
			{
				StopCoroutine("Kick_Fake");
			}
			else
			{
				StopCoroutine("Kick");
			}
		}
		m_bSync = true;
	}

	private IEnumerator Kick()
	{
		int retryCnt = RETRY_NUM;

		// Each pass rebuilds the hash and the request, so a retry includes any session ID received
		// since the last attempt.
		for( ; ; )
		{
			DateTime now = DateTime.Now;

			long startTicks = now.Ticks;
			
			float progressPrev = 0.0f;

			// A null or empty parameter becomes "0" in both the hash and the POST body, so the two
			// always agree.
			if( string.IsNullOrEmpty(this.m_requestParam) )
			{
				this.m_requestParam = "0";
			}

			// With no session and API "login", the base string is "/api/login 0 " followed by the
			// secret; with a session, the ID and a space come first.
			string basestring = this.m_sessionID;
			if ( 0 < basestring.Length)
			{
				basestring += " ";
			}
			basestring += ("/api/"+this.m_API);
			basestring += " ";
			basestring += this.m_requestParam;
			basestring += " ";
			basestring += (Version.IsApplying ? REQUESTHASH_SECRET_APPLYING : REQUESTHASH_SECRET);

			SHA256 crypto = new SHA256CryptoServiceProvider();
			byte[] requesthash = crypto.ComputeHash(System.Text.Encoding.UTF8.GetBytes(basestring));
			crypto.Clear();
			
			StringBuilder requesthashText = new StringBuilder() ;
			foreach(byte b in requesthash) {
				requesthashText.Append(b.ToString("x2")) ;
			}
			// The SHA-256 digest becomes 64 lowercase hex characters, two for each of its 32
			// bytes.
			this.m_HTTPHeader["X-BC-REQUESTHASH"] = requesthashText;
			if ( !string.IsNullOrEmpty(this.m_sessionID))
			{
				this.m_HTTPHeader["X-BC-SESSIONID"] = this.m_sessionID;
			}
			byte[] postdata = System.Text.Encoding.UTF8.GetBytes(this.m_requestParam);		
			
			string server_url = null;

			if (Version.IsApplying)
			{
				server_url = SERVER_APPLYING_URL;
			}
			else
			{
				server_url = SERVER_URL;
			}
			// GAME_SERVER_URL (e.g. http://127.0.0.1:8931/api/) points the game at a server on this machine.
			string envServerUrl = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (!string.IsNullOrEmpty(envServerUrl))
			{
				server_url = envServerUrl.EndsWith("/") ? envServerUrl : envServerUrl + "/";
			}

			if (0 < this.m_HTTPHeader.Count)
			{
				this.m_WWW = new WWW(server_url+this.m_API, postdata, this.m_HTTPHeader);
			}
			else
			{
				this.m_WWW = new WWW(server_url+this.m_API, postdata);
			}
			Debug.Log(this.m_WWW.url);
			this.m_WWW.threadPriority = THREAD_PRIO;

	    	// The loop ends when the transfer completes, reports an error, or Finalyze nulls
	    	// m_WWW; yielding each frame lets Unity advance the download.
	    	while( (this.m_WWW != null) && ((this.m_WWW.isDone == false) && (this.m_WWW.error == null)) )
			{
				DateTime now2 = DateTime.Now;

				long nowTicks = now2.Ticks;
				
				// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds. For
				// example, no progress change for more than 20 s triggers the timeout.
				if( this.m_WWW.progress != progressPrev )
				{
					startTicks = nowTicks;
					progressPrev = this.m_WWW.progress;
				}
				
				float elapsedSec = (float)(nowTicks-startTicks)/10000000f;
				if( elapsedSec > TIME_OUT_SEC )			// 一定時間内にデータの転送が止まったらタイムアウト
				{
					m_forceDisconnect = true;
					m_error = eError.Timeout;
					break;
				}
				yield return 0;
			}
		
			// A timeout ends the request at once, without a retry.
			if(this.m_error == eError.Timeout)
			{
				break;
			}
			
			// とりあえず0.5秒だけ待たせとく。これを入れないと負荷をかけると同じセッションで見に行くのか取得に失敗する
			if (this.m_WWW == null)
			{
				// Reached when Finalyze disposed the handle mid-transfer; after the pause the loop
				// sends the request again.
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				if(this.m_WWW.error == null)
				{
					// The Date key matches in any case, needs the exact pattern with a literal
					// GMT, and is moved nine hours ahead. The session key must match case exactly.
					Dictionary<string, string> headers = this.m_WWW.responseHeaders;
					foreach(KeyValuePair<String, String> kvPair in headers){
						if (kvPair.Key.ToLower().Equals("date"))
						{
							var tempDt = DateTime.ParseExact(kvPair.Value, "ddd, d MMM yyyy HH':'mm':'ss 'GMT'",
						                        CultureInfo.InvariantCulture.DateTimeFormat,
						                        DateTimeStyles.None );

							lastAccessTime = tempDt.AddHours(9);
						}
						if (kvPair.Key.Equals("X-BC-SESSIONID"))
						{
							Debug.Log("http header X-BC-SESSIONID>");
							this.m_sessionID = kvPair.Value;
							this.m_HTTPHeader["X-BC-SESSIONID"] = kvPair.Value;
						}
					}
					break;
				}
				else
				{
					Debug.Log("ERROR>"+this.m_WWW.error);
					if(--retryCnt <= 0)
					{
					    const string RESPONSE_CODE = @"\d{3}";
					    // The first three-digit run in the error text is taken as the status code;
					    // the cases differ only in logging, and every exhausted failure ends as
					    // eError.Unknown.
					    var  m = Regex.Match(this.m_WWW.error, RESPONSE_CODE);
                        if (m.Success)
                        {
                            switch (m.Value)
                            {
                                case "403":
                                    break;
                                case "500":
                                default:
                                    Debug.Log("ERROR>" + this.m_WWW.error);
                                    break;
                            }
                        }
                        else
                        {
                            Debug.Log("ERROR>" + this.m_WWW.error);
                        }
						this.m_error = eError.Unknown;
						break;
					}
					yield return new WaitForSeconds(5f);
				}
			}
		}
		
		// This runs after success, timeout and final failure alike, so IsDone alone does not mean
		// success.
		this.m_bSync = true;
	}

	private IEnumerator Kick_Fake()
	{
		yield return new WaitForSeconds(1f);
		// No network access happens here, so lastAccessTime comes from the local clock instead of
		// a Date header.
		lastAccessTime = LocalClock.GetNowTime();
		this.m_bSync = true;
	}


	// リクエスト
	public void Request( string nameAPI, string param, bool ismock, bool isget = false )
	{
		// Error state, finish flag and timeout flag are all cleared before the coroutine starts,
		// so values from an earlier request are not read.
		this.m_API = nameAPI;
		this.m_requestParam = param;
		this.m_bSync = false;
		this.m_error = eError.None;
		this.m_forceDisconnect = false;
		
		if( ismock )
		{
			this.m_isKickFake = true;
			StartCoroutine( "Kick_Fake" );
		}
		else
		{
			this.m_isKickFake = false;
			StartCoroutine( "Kick" );
		}
	}


	/// <summary>
	/// A live handle that is still downloading reports not done, even if m_bSync was set.
	/// </summary>
	public bool IsDone()
	{
		if( m_WWW != null )
		{
			if( m_WWW.isDone == false )
			{
				return false;
			}
		}
		return m_bSync;
	}

	/// <summary>
	/// A timeout always reports "timeout"; otherwise the handle's own error text is returned, or
	/// null when there is no handle.
	/// </summary>
	public string GetNetErrorMsg()
	{
		if(error == eError.Timeout)
		{
			return "timeout";
		}
		else
		{
			return (m_WWW != null) ? m_WWW.error : null;
		}
	}

	/// <summary>
	/// Returns null while a request is pending or after an HTTP error, and an empty string when no
	/// handle exists, such as before any request or after Finalyze.
	/// </summary>
	public string GetTextFromResponse()
	{
		if( m_WWW != null )
		{
			if( IsDone() == false )
			{
				return null;
			}

			if( m_WWW.error != null )
			{
				return null;
			}

			return m_WWW.text;
		}

		return string.Empty;
	}

	public string sessionID
	{
		get
		{
			return this.m_sessionID;
		}
		// A new value changes the hash and the header on the next Kick. An empty value is left out
		// of the hash and adds no header, but a header set earlier stays in m_HTTPHeader.
		set
		{
			this.m_sessionID = value;
		}
	}

}
