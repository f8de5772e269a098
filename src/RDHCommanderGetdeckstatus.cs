/*
 * Reads a JSON reply holding an int array named status plus serverTime, serverVersion and
 * resultCode into m_param. Serialize copies resultCode into m_result and logs all four fields, or
 * sets ERROR on an exception.
 */
using UnityEngine;

public class RDHCommanderGetdeckstatus : RDHBase
{
	public ResponseParam m_param;

	public RDHCommanderGetdeckstatus(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int resultCode { get { return m_param.resultCode; } }
	public int[] status { get { return m_param.status; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			// Any int casts to the enum, so -1 and codes the enum lacks are stored without
			// complaint.
			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			// The int array logs as its type name.
			Debug.Log("status : " + status);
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
		public int resultCode;
		public int[] status;
	}
}
