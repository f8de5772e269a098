/*
 * Parses a JSON reply listing DeckCard entries under commanders, together with serverTime,
 * serverVersion and resultCode. Serialize then sets the base's m_result from resultCode and logs
 * each field.
 */
using UnityEngine;

public class RDHCommanderGetlist : RDHBase
{
	public ResponseParam m_param;

	public RDHCommanderGetlist(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	/// <summary>
	/// Returns m_param's own array, so changes to its elements are visible through later reads.
	/// </summary>
	public RDHTypes.DeckCard[] commanders { get { return m_param.commanders; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int resultCode { get { return m_param.resultCode; } }

	protected override void Serialize(string json)
	{
		// Set before parsing so a throwing ToObject leaves -1 in place.
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("commanders : " + commanders);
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
		public System.DateTime serverTime;
		public RDHTypes.DeckCard[] commanders;
		public int serverVersion;
		public int resultCode;
	}
}
