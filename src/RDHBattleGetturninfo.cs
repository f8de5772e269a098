/*
 * Parses one JSON server reply into a ResponseParam struct of turn, tower, unit, player, hp and
 * history data, and exposes each field through a read-only property. Serialize fills m_param,
 * copies resultCode into the base's m_result and logs every value. If anything in that block
 * throws, m_result becomes ERROR instead. A resultCode of -1 marks a reply that was never parsed;
 * the constructor sets it after an error reported by the base, and Serialize sets it before it
 * parses.
 */
using UnityEngine;

public class RDHBattleGetturninfo : RDHBase
{
	public ResponseParam m_param;

	public RDHBattleGetturninfo(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (IsErrorHappened()) {
			m_param.resultCode = -1;
		}
	}

	public int serverVersion { get { return m_param.serverVersion; } }
	public int turn { get { return m_param.turn; } }
	/// <summary>
	/// Array properties return the arrays held in m_param itself, not copies, and these are null in
	/// a struct that no parse has filled.
	/// </summary>
	public RDHTypes.TowerData[] towers { get { return m_param.towers; } }
	public int[] east_hp { get { return m_param.east_hp; } }
	public int wait_time { get { return m_param.wait_time; } }
	public RDHTypes.BattlePlayerData[] players { get { return m_param.players; } }
	public int resultCode { get { return m_param.resultCode; } }
	public RDHTypes.TowerData[] initial_towers { get { return m_param.initial_towers; } }
	public RDHTypes.BattleUnitData[] initial_units { get { return m_param.initial_units; } }
	public RDHTypes.BattleHistory[] history { get { return m_param.history; } }
	public RDHTypes.BattleUnitData[] units { get { return m_param.units; } }
	public int[] west_hp { get { return m_param.west_hp; } }
	public System.DateTime serverTime { get { return m_param.serverTime; } }

	protected override void Serialize(string json)
	{
		// Set first so that if ToObject throws, m_param is never assigned and resultCode still
		// reads -1.
		m_param.resultCode = -1;

		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);

			m_result = (GameServer.eResult)resultCode;

			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("turn : " + turn);
			// Concatenating an array logs only its type name.
			Debug.Log("towers : " + towers);
			Debug.Log("east_hp : " + east_hp);
			Debug.Log("wait_time : " + wait_time);
			Debug.Log("players : " + players);
			Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("initial_towers : " + initial_towers);
			Debug.Log("initial_units : " + initial_units);
			Debug.Log("history : " + history);
			Debug.Log("units : " + units);
			Debug.Log("west_hp : " + west_hp);
			Debug.Log("serverTime : " + serverTime);
		} catch (System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);

			m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public int serverVersion;
		public int turn;
		public RDHTypes.TowerData[] towers;
		public int[] east_hp;
		public int wait_time;
		public RDHTypes.BattlePlayerData[] players;
		public int resultCode;
		public RDHTypes.TowerData[] initial_towers;
		public RDHTypes.BattleUnitData[] initial_units;
		public RDHTypes.BattleHistory[] history;
		public RDHTypes.BattleUnitData[] units;
		public int[] west_hp;
		public System.DateTime serverTime;
	}
}
