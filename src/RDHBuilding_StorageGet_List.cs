/*
 * Parses a JSON reply listing BuildingStorageData entries with serverTime, serverVersion and
 * resultCode. Serialize sets the base's m_result from resultCode and logs each value, turning any
 * exception into an ERROR result.
 */
using UnityEngine;

public class RDHBuilding_StorageGet_List : RDHBase
{
	public ResponseParam m_param;

	public RDHBuilding_StorageGet_List(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public System.DateTime serverTime { get { return m_param.serverTime; } }
	/// <summary>
	/// Gives the caller the same array m_param holds, so edits to its elements change the stored
	/// reply.
	/// </summary>
	public RDHTypes.BuildingStorageData[] buildings { get { return m_param.buildings; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public int resultCode { get { return m_param.resultCode; } }

	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverTime : " + serverTime);
			// Logs the array's type name, not its entries.
			Debug.Log("buildings : " + buildings);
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
		public RDHTypes.BuildingStorageData[] buildings;
		public int serverVersion;
		public int resultCode;
	}
}
