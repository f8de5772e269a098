using UnityEngine;

/// <summary>
/// Google Playでの商品購入
/// </summary>
public class RDHShopPurchase_At_Google_Play : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// Forces -1 on error so the zero balances are not read as the real ones.
    /// </summary>
    public RDHShopPurchase_At_Google_Play(string rdStr, string netErrorMsg)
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
	/// 結果コード
	/// </summary>
	/// <value>結果コード.</value>
	public int resultCode{get{return this.m_param.resultCode;}}

	/// <summary>
	/// Both balances come back after a Google Play purchase and read 0 when a key is missing.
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
		/// 結果コード
		/// </summary>
		/// <value>成功時0.</value>
		public int				resultCode;
	};
	
	/// <summary>
	/// Parses the purchase result; an exception sets ERROR and keeps resultCode at -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// A throwing ToObject skips the assignment, leaving this value.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// Check m_result before applying the balances, since a nonzero code still parses.
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("limitedRyo : " + limitedRyo);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("unlimitedRyo : " + unlimitedRyo);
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
