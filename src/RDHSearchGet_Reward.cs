using UnityEngine;

/// <summary>
/// 報酬獲得
/// </summary>
public class RDHSearchGet_Reward : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// When the base reports an error, resultCode is forced to -1 so callers never read the default
    /// 0, which the struct documents as success.
    /// </summary>
    public RDHSearchGet_Reward(string rdStr, string netErrorMsg)
        : base(rdStr, netErrorMsg)
    {
        //エラー時
        if (this.IsErrorHappened())
        {
            // The -1 stands until a successful parse replaces the whole struct.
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
	/// 結果コード
	/// </summary>
	/// <value>結果コード.</value>
	public int resultCode{get{return this.m_param.resultCode;}}
	/// <summary>
	/// 報酬データ
	/// </summary>
	/// <value>報酬データ.</value>
	public RDHTypes.SearchRewardData rewardData{get{return this.m_param.rewardData;}}

	/// <summary>
	/// LitJSON maps JSON keys to these fields by name, so a renamed field stops receiving its value
	/// and silently keeps its default.
	/// </summary>
	public struct ResponseParam
	{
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

		/// <summary>
		/// 報酬データ
		/// </summary>
		/// <value>報酬データ.</value>
		public RDHTypes.SearchRewardData	rewardData;
	};
	
	/// <summary>
	/// Fills m_param from the reply and sets m_result from its resultCode; on any exception
	/// m_result becomes ERROR instead.
	/// </summary>
	override protected void Serialize(string json)
	{
		// Set before parsing because a throw leaves m_param unassigned, so resultCode then reads
		// -1 rather than a stale or default 0.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// The raw server code is cast directly, so the enum values must match the server's
			// numbering.
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("rewardData : " + rewardData);
		}
		catch(System.Exception e)
		{
			// Both the exception and the raw reply are logged so a malformed reply can be
			// inspected.
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			m_result = GameServer.eResult.ERROR;
		}
	}

}
