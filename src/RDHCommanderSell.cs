/*
 * Parses a JSON reply of food and foodTotal counts plus serverTime, serverVersion and resultCode
 * into m_param. Serialize sets the base's m_result from resultCode and logs each value, with an
 * exception turning the result into ERROR.
 */
using UnityEngine;

public class RDHCommanderSell : RDHBase
{
	public ResponseParam m_param;

	public RDHCommanderSell(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			// Reached only when the base reports an error; resultCode then reads -1 like an
			// unparsed reply.
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int foodTotal { get { return m_param.foodTotal; } }
	public int resultCode { get { return m_param.resultCode; } }
	public int food { get { return m_param.food; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			// Unchecked enum cast: an undefined code still becomes an eResult.
			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("foodTotal : " + foodTotal);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("food : " + food);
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
		public int foodTotal;
		public int resultCode;
		public int food;
	}
}
