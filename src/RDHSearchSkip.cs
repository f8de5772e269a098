using UnityEngine;

/// <summary>
/// 探索返答
/// </summary>
public class RDHSearchSkip : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

    /// <summary>
    /// An errored request reports -1 rather than the default 0, which means success.
    /// </summary>
    public RDHSearchSkip(string rdStr, string netErrorMsg)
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
	/// 最後にryoが自然増加した日時
	/// </summary>
	/// <value>最後にryoが自然増加した日時.</value>
	public System.DateTime? ryoLastAddedAt{get{return this.m_param.ryoLastAddedAt;}}

	/// <summary>
	/// limitedRyo and unlimitedRyo are separate balances. ryoLastAddedAt is nullable, so a missing
	/// or null key yields null rather than a default date.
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
		/// 最後にryoが自然増加した日時
		/// </summary>
		/// <value>最後にryoが自然増加した日時.</value>
		public System.DateTime? ryoLastAddedAt;
	};
	
	/// <summary>
	/// Parses the skip reply with both balances; an exception sets ERROR and resultCode stays -1.
	/// </summary>
	override protected void Serialize(string json)
	{
		// A throw skips the assignment below, so this preset value remains.
		m_param.resultCode = -1;	//サーバーから不正な結果コードをセットしておく
		try
		{
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("limitedRyo : " + limitedRyo);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("unlimitedRyo : " + unlimitedRyo);
			// A null ryoLastAddedAt concatenates as an empty string in the log.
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
