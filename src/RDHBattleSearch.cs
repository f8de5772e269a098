/*
 * Parses a JSON reply holding an array of BattleRegulation entries plus serverTime, serverVersion
 * and resultCode, then sets the base's m_result from resultCode and logs each field.
 */
using UnityEngine;

public class RDHBattleSearch : RDHBase
{
	public ResponseParam m_param;

	public RDHBattleSearch(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	/// <summary>
	/// Returns the array stored in m_param, not a copy; it is null while m_param is still a default
	/// struct.
	/// </summary>
	public RDHTypes.BattleRegulation[] fields { get { return m_param.fields; } }
	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int resultCode { get { return m_param.resultCode; } }

	protected override void Serialize(string json)
	{
		// Primes the failure code so a throw inside ToObject leaves resultCode at -1.
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("fields : " + fields);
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
		public RDHTypes.BattleRegulation[] fields;
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
}
