/*
 * Reads a three-field JSON reply into m_param and exposes serverTime, serverVersion and resultCode
 * as properties. Serialize also sets the base's m_result from resultCode and logs the fields.
 */
using UnityEngine;

public class RDHBuilding_StorageTake : RDHBase
{
	public ResponseParam m_param;

	public RDHBuilding_StorageTake(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int resultCode { get { return m_param.resultCode; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
		} catch (System.Exception e) {
			// The exception and the raw JSON text are both logged before m_result is set to ERROR;
			// m_param keeps whatever state it had reached.
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);

			m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
}
