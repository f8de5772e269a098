/*
 * Parses a JSON reply carrying a single DeckCard with serverTime, serverVersion and resultCode.
 * Serialize sets m_result from resultCode and logs the fields, using ERROR when anything throws.
 */
using UnityEngine;

public class RDHCommanderGetparam : RDHBase
{
	public ResponseParam m_param;

	public RDHCommanderGetparam(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			// A base-reported error forces resultCode to -1, matching the value left by a failed
			// parse.
			m_param.resultCode = -1;
		}
	}

	public RDHTypes.DeckCard card { get { return m_param.card; } }
	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int resultCode { get { return m_param.resultCode; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			// The log line relies on DeckCard's own string conversion.
			Debug.Log("card : " + card);
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
		} catch (System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);

			m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public RDHTypes.DeckCard card;
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
}
