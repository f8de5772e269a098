/*
 * Parses a JSON reply carrying an array of Deck entries with serverTime, serverVersion and
 * resultCode. Serialize stores it in m_param, sets the base's m_result from resultCode and logs
 * the fields.
 */
using UnityEngine;

public class RDHCommanderGetdeck : RDHBase
{
	public ResponseParam m_param;

	public RDHCommanderGetdeck(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	/// <summary>
	/// Null while m_param is a default struct; otherwise it is the same array the parse produced,
	/// not a copy.
	/// </summary>
	public RDHTypes.Deck[] decks { get { return m_param.decks; } }
	public int resultCode { get { return m_param.resultCode; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			// Only the array's type name reaches the log.
			Debug.Log("decks : " + decks);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
		} catch (System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);

			m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int serverVersion;
		public RDHTypes.Deck[] decks;
		public int resultCode;
	}
}
