/*
 * Parses a JSON reply into m_param: a DeckCard, the success, limitbreak, food and foodTotal
 * counts, serverTime, serverVersion and resultCode. Serialize copies resultCode into the base's
 * m_result and logs every field. If parsing or logging throws, the exception and the raw JSON are
 * logged and m_result becomes ERROR.
 */
using UnityEngine;

public class RDHCommanderPowerup : RDHBase
{
	public ResponseParam m_param;

	public RDHCommanderPowerup(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	/// <summary>
	/// Each property reads m_param on every call, so it reflects the struct's current contents.
	/// </summary>
	public int limitbreak { get { return m_param.limitbreak; } }
	public int serverVersion { get { return m_param.serverVersion; } }
	public RDHTypes.DeckCard card { get { return m_param.card; } }
	public int success { get { return m_param.success; } }
	public int food { get { return m_param.food; } }
	public int resultCode { get { return m_param.resultCode; } }
	public int foodTotal { get { return m_param.foodTotal; } }
	public System.DateTime serverTime { get { return m_param.serverTime; } }

	protected override void Serialize(string json)
	{
		// Keeps -1 if ToObject throws before m_param is assigned.
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("limitbreak : " + limitbreak);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("card : " + card);
			Debug.Log("success : " + success);
			Debug.Log("food : " + food);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("foodTotal : " + foodTotal);
			Debug.Log("serverTime : " + serverTime);
		} catch (System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);

			m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public int limitbreak;
		public int serverVersion;
		public RDHTypes.DeckCard card;
		public int success;
		public int food;
		public int resultCode;
		public int foodTotal;
		public System.DateTime serverTime;
	}
}
