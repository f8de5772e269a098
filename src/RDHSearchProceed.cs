using UnityEngine;

/// <summary>
/// 探索の続開
/// </summary>
public class RDHSearchProceed : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// An errored request reports -1 instead of the default success value 0.
    /// </summary>
    public RDHSearchProceed(string rdStr, string netErrorMsg)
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
	/// 探索状態の詳細
	/// </summary>
	/// <value>探索状態の詳細.</value>
	public RDHTypes.SearchScheduleData startResult{get{return this.m_param.startResult;}}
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
	/// Field names must match the reply keys exactly for LitJSON to fill them.
	/// </summary>
	public struct ResponseParam
	{
		/// <summary>
		/// サーバー時間
		/// </summary>
		/// <value>サーバー時間.</value>
		public System.DateTime	serverTime;
		/// <summary>
		/// 探索状態の詳細
		/// </summary>
		/// <value>探索状態の詳細.</value>
		public RDHTypes.SearchScheduleData startResult;
		/// <summary>
		/// サーバーバージョン
		/// </summary>
		/// <value>サーバーバージョン</value>
		public int				serverVersion;
		/// <summary>
		/// 結果コード
		/// </summary>
		/// <value>成功時0.</value>
		public int				resultCode;
	};

	/// <summary>
	/// Parses the resume reply into startResult; any exception sets ERROR with resultCode left at
	/// -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// Must come before the try, since a throw skips the assignment to m_param.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("startResult : " + startResult);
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
