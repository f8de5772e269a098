/*
 * Parses a JSON reply with track, drop and action-result arrays alongside serverTime,
 * serverVersion and resultCode into m_param, then copies resultCode into m_result and logs each
 * field. Any exception in that sequence turns m_result into ERROR and logs the exception and the
 * raw JSON.
 */
using UnityEngine;

public class RDHBattleSetact : RDHBase
{
	public ResponseParam m_param;

	public RDHBattleSetact(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		// When the base reports an error, resultCode is forced to -1 so the property matches the
		// value Serialize leaves on a failed parse.
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public RDHTypes.TrackData[] tracks { get { return m_param.tracks; } }
	public int resultCode { get { return m_param.resultCode; } }
	public RDHTypes.DropData[] drops { get { return m_param.drops; } }
	public RDHTypes.ActResult[] actResult { get { return m_param.actResult; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			// Array values log as their type name only.
			Debug.Log("tracks : " + tracks);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("drops : " + drops);
			Debug.Log("actResult : " + actResult);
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
		public RDHTypes.TrackData[] tracks;
		public int resultCode;
		public RDHTypes.DropData[] drops;
		public RDHTypes.ActResult[] actResult;
	}
}
