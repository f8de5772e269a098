using UnityEngine;

/// <summary>
/// タウン概要の取得(1件)
/// </summary>
public class RDHTownLoad : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// Marks errored requests with -1 so a default town (null name and grid, zero counts) is not
    /// taken as loaded.
    /// </summary>
    public RDHTownLoad(string rdStr, string netErrorMsg)
        : base(rdStr, netErrorMsg)
    {
        //エラー時
        if (this.IsErrorHappened())
        {
            m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
        }
    }

	/// <summary>
	/// タウン名
	/// </summary>
	/// <value>タウン名.</value>
	public string name{get{return this.m_param.name;}}
	/// <summary>
	/// タウンのグリッドデータ(文字列表現)
	/// </summary>
	/// <value>タウンのグリッドデータ(文字列表現).</value>
	public string gridData{get{return this.m_param.gridData;}}
	/// <summary>
	/// タウン種類
	/// </summary>
	/// <value>タウン種類.</value>
	public int townCd{get{return this.m_param.townCd;}}
	/// <summary>
	/// いいね数
	/// </summary>
	/// <value>いいね数.</value>
	public int liked{get{return this.m_param.liked;}}
	/// <summary>
	/// サーバー時間
	/// </summary>
	/// <value>サーバー時間.</value>
	public System.DateTime serverTime{get{return this.m_param.serverTime;}}
	/// <summary>
	/// 結果コード
	/// </summary>
	/// <value>結果コード.</value>
	public int resultCode{get{return this.m_param.resultCode;}}
	/// <summary>
	/// サーバーバージョン
	/// </summary>
	/// <value>サーバーバージョン.</value>
	public int serverVersion{get{return this.m_param.serverVersion;}}

	/// <summary>
	/// gridData is kept as the raw string from the reply; parsing it is left to the caller. name
	/// and gridData are null when their keys are absent.
	/// </summary>
	public struct ResponseParam
	{
		/// <summary>
		/// タウン名
		/// </summary>
		/// <value>タウン名.</value>
		public string			name;
		/// <summary>
		/// タウンのグリッドデータ(文字列表現)
		/// </summary>
		/// <value>タウンのグリッドデータ(文字列表現).</value>
		public string			gridData;
		/// <summary>
		/// タウン種類
		/// </summary>
		/// <value>タウン種類.</value>
		public int				townCd;
		/// <summary>
		/// いいね数
		/// </summary>
		/// <value>いいね数.</value>
		public int				liked;
		/// <summary>
		/// サーバー時間
		/// </summary>
		/// <value>サーバー時間.</value>
		public System.DateTime	serverTime;
		/// <summary>
		/// 結果コード
		/// </summary>
		/// <value>成功時0.</value>
		public int				resultCode;
		/// <summary>
		/// サーバーバージョン
		/// </summary>
		/// <value>サーバーバージョン</value>
		public int				serverVersion;
	};

	/// <summary>
	/// Parses one town; any exception sets ERROR and resultCode stays -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// Preset because a failed parse never assigns m_param.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("name : " + name);
			// The whole grid string is written to the log, so a large town produces a long log
			// line.
			Debug.Log("gridData : " + gridData);
			Debug.Log("townCd : " + townCd);
			Debug.Log("liked : " + liked);
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("serverVersion : " + serverVersion);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			m_result = GameServer.eResult.ERROR;
		}
	}

}
