using UnityEngine;

/// <summary>
/// 探索終了
/// </summary>
public class RDHSearchPost : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// Marks an errored request with -1 so 0 keeps meaning success only for parsed replies.
    /// </summary>
    public RDHSearchPost(string rdStr, string netErrorMsg)
        : base(rdStr, netErrorMsg)
    {
        //エラー時
        if (this.IsErrorHappened())
        {
            m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
        }
    }

	/// <summary>
	/// サーバー時間
	/// </summary>
	/// <value>サーバー時間.</value>
	public System.DateTime serverTime{get{return this.m_param.serverTime;}}
	/// <summary>
	/// サーバーバージョン
	/// </summary>
	/// <value>サーバーバージョン.</value>
	public int serverVersion{get{return this.m_param.serverVersion;}}
	/// <summary>
	/// フレンドポイント
	/// </summary>
	/// <value>フレンドポイント.</value>
	public int friendPoint{get{return this.m_param.friendPoint;}}
	/// <summary>
	/// 結果コード
	/// </summary>
	/// <value>結果コード.</value>
	public int resultCode{get{return this.m_param.resultCode;}}
	/// <summary>
	/// 獲得フレンドポイント
	/// </summary>
	/// <value>獲得フレンドポイント.</value>
	public int gainedFriendPoint{get{return this.m_param.gainedFriendPoint;}}

	/// <summary>
	/// friendPoint is the running total and gainedFriendPoint the amount added by this call; both
	/// read 0 when the key is absent.
	/// </summary>
	public struct ResponseParam
	{
		/// <summary>
		/// サーバー時間
		/// </summary>
		/// <value>サーバー時間.</value>
		public System.DateTime	serverTime;
		/// <summary>
		/// サーバーバージョン
		/// </summary>
		/// <value>サーバーバージョン</value>
		public int				serverVersion;
		/// <summary>
		/// フレンドポイント
		/// </summary>
		/// <value>フレンドポイント.</value>
		public int				friendPoint;
		/// <summary>
		/// 結果コード
		/// </summary>
		/// <value>成功時0.</value>
		public int				resultCode;
		/// <summary>
		/// 獲得フレンドポイント
		/// </summary>
		/// <value>獲得フレンドポイント.</value>
		public int				gainedFriendPoint;
	};
	
	/// <summary>
	/// Parses the end-of-run reply; on exception m_result is ERROR and resultCode stays -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// Preset because a failed parse leaves m_param untouched.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// The cast trusts the server's numbering to match GameServer.eResult.
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("friendPoint : " + friendPoint);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("gainedFriendPoint : " + gainedFriendPoint);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			m_result = GameServer.eResult.ERROR;
		}
	}

}
