using UnityEngine;

/// <summary>
/// 実行中探索の進捗状況取得
/// </summary>
public class RDHSearchGet_Status : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// Without this, an errored request would report resultCode 0, the success value.
    /// </summary>
    public RDHSearchGet_Status(string rdStr, string netErrorMsg)
        : base(rdStr, netErrorMsg)
    {
        //エラー時
        if (this.IsErrorHappened())
        {
            m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
        }
    }

	/// <summary>
	/// 探索の現在の状態
	/// </summary>
	/// <value>探索の現在の状態.</value>
	public RDHTypes.SearchResultData resultData{get{return this.m_param.resultData;}}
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
	/// 結果コード
	/// </summary>
	/// <value>結果コード.</value>
	public int resultCode{get{return this.m_param.resultCode;}}

	/// <summary>
	/// Field names are the JSON keys read by LitJSON; a key missing from the reply leaves its field
	/// at the default.
	/// </summary>
	public struct ResponseParam
	{
		/// <summary>
		/// 探索の現在の状態
		/// </summary>
		/// <value>探索の現在の状態.</value>
		public RDHTypes.SearchResultData	resultData;
		/// <summary>
		/// サーバー時間
		/// </summary>
		/// <value>サーバー時間.</value>
		public System.DateTime		serverTime;
		/// <summary>
		/// サーバーバージョン
		/// </summary>
		/// <value>サーバーバージョン</value>
		public int					serverVersion;
		/// <summary>
		/// 結果コード
		/// </summary>
		/// <value>成功時0.</value>
		public int					resultCode;
	};
	
	/// <summary>
	/// Parses the progress reply; any exception turns m_result into ERROR and keeps resultCode at
	/// -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// Preset because a failed ToObject never reaches the assignment below.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// m_result is taken from the parsed code, so a reply with a nonzero code still counts
			// as parsed but not successful.
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("resultData : " + resultData);
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			m_result = GameServer.eResult.ERROR;
		}
	}

}
