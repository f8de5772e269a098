using UnityEngine;

/// <summary>
/// 工場タイマー経過時間短縮
/// </summary>
public class RDHTownReducetime : RDHBase {
	/// <summary>
	/// 戻り値パラメータ
	/// </summary>
	public ResponseParam m_param;

	/// <summary>
	/// Initializes a new instance of the <see cref="RDHTownReducetime"/> class.
	/// Use this class to build fake data for debug.
	/// </summary>
	public RDHTownReducetime(string rdStr,string netErrorMsg)
	{
		// Fixed reply parsed in place of server data; both constructor arguments are ignored.
		var json ="{\"serverTime\":\"09/18/2013 20:49:38\",\"ryo\":100,\"serverVersion\":0,\"resultCode\":0}";
		// Called directly because this constructor does not pass rdStr to the base.
		Serialize(json);
	}

	/// <summary>
	/// サーバー時間
	/// </summary>
	/// <value>サーバー時間.</value>
	public System.DateTime serverTime{get{return this.m_param.serverTime;}}
	/// <summary>
	/// galcon残高
	/// </summary>
	/// <value>galcon残高.</value>
	public int ryo{get{return this.m_param.ryo;}}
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
	/// ryo is a single balance here, not the limited and unlimited pair used elsewhere.
	/// </summary>
	public struct ResponseParam
	{
		/// <summary>
		/// サーバー時間
		/// </summary>
		/// <value>サーバー時間.</value>
		public System.DateTime	serverTime;
		/// <summary>
		/// galcon残高
		/// </summary>
		/// <value>galcon残高.</value>
		public int				ryo;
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
	/// Parses the reply into m_param and sets m_result from its resultCode.
	/// </summary>
	override protected void Serialize(string json)
	{
		try
		{
			// When this throws, m_param keeps its prior contents.
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("ryo : " + ryo);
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
