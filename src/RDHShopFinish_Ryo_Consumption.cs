using UnityEngine;

/// <summary>
/// galcon消費手続き終了
/// </summary>
public class RDHShopFinish_Ryo_Consumption : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// An errored request reports -1 so its balances, still 0, are not read as real.
    /// </summary>
    public RDHShopFinish_Ryo_Consumption(string rdStr, string netErrorMsg)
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
	/// 無償galcon
	/// </summary>
	/// <value>無償galcon.</value>
	public int limitedRyo{get{return this.m_param.limitedRyo;}}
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
	/// 有償galcon
	/// </summary>
	/// <value>有償galcon.</value>
	public int unlimitedRyo{get{return this.m_param.unlimitedRyo;}}
	/// <summary>
	/// galconが最終増加した時間
	/// </summary>
	/// <value>galconが最終増加した時間.</value>
	public System.DateTime? ryoLastAddedAt{get{return this.m_param.ryoLastAddedAt;}}

	/// <summary>
	/// The balances are returned as two values rather than a total. ryoLastAddedAt is null when the
	/// key is missing or null.
	/// </summary>
	public struct ResponseParam
	{
		/// <summary>
		/// サーバー時間
		/// </summary>
		/// <value>サーバー時間.</value>
		public System.DateTime	serverTime;
		/// <summary>
		/// 無償galcon
		/// </summary>
		/// <value>無償galcon.</value>
		public int				limitedRyo;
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
		/// <summary>
		/// 有償galcon
		/// </summary>
		/// <value>有償galcon.</value>
		public int				unlimitedRyo;
		/// <summary>
		/// galconが最終増加した時間
		/// </summary>
		/// <value>galconが最終増加した時間.</value>
		public System.DateTime? ryoLastAddedAt;
	};
	
	/// <summary>
	/// Parses the end of a spend with the new balances; any exception sets ERROR and resultCode
	/// stays -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// A throwing parse never replaces m_param, so resultCode stays -1.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// A nonzero code still parses normally, so callers must check m_result before trusting
			// the balances.
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("limitedRyo : " + limitedRyo);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("unlimitedRyo : " + unlimitedRyo);
			Debug.Log("ryoLastAddedAt : " + ryoLastAddedAt);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			m_result = GameServer.eResult.ERROR;
		}
	}

}
