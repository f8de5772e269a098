using UnityEngine;

/// <summary>
/// 探索状態取得
/// </summary>
public class RDHSearchGet_Status_List : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// An errored request gets resultCode -1 so it cannot be mistaken for success.
    /// </summary>
    public RDHSearchGet_Status_List(string rdStr, string netErrorMsg)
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
	/// 結果コード
	/// </summary>
	/// <value>結果コード.</value>
	public int resultCode{get{return this.m_param.resultCode;}}
	/// <summary>
	/// 実行状態の配列
	/// </summary>
	/// <value>実行状態の配列.</value>
	public RDHTypes.SearchScheduleData[] searchs{get{return this.m_param.searchs;}}

	/// <summary>
	/// searchs is an array and stays null when the reply omits it, so callers must check for null
	/// before iterating.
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
		/// 結果コード
		/// </summary>
		/// <value>成功時0.</value>
		public int				resultCode;
		/// <summary>
		/// 実行状態の配列
		/// </summary>
		/// <value>実行状態の配列.</value>
		public RDHTypes.SearchScheduleData[]	searchs;
	};
	
	/// <summary>
	/// Any exception sets ERROR; resultCode is preset to -1 for that case.
	/// </summary>
	override protected void Serialize(string json)
	{
		// A throw inside ToObject skips the assignment, so this value survives.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			// An array concatenated into a string prints its type name, not its elements.
			Debug.Log("searchs : " + searchs);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			m_result = GameServer.eResult.ERROR;
		}
	}

}
