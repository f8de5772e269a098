/*
 * Parses the end-of-battle result reply, the largest of these responses. It holds the outcome
 * (result, reason, fieldId, end_date), player progress (lv, exp, lvupRyo), a ranking array, this
 * battle's record and total_record, and two reward groups, the reward values and the drop values,
 * each including commander cards. Every value is read through a get-only property over m_param,
 * and Serialize logs each one after the parse. Only resultCode decides m_result; result and reason
 * are plain payload.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetresult : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int lvupRyo;
		public int result;
		public int resultCode;
		public int exp;
		public RDHTypes.BattleRecord record;
		public DateTime end_date;
		public int rewardExp;
		public int dropKome;
		public RDHTypes.BattleRanking[] ranking;
		public int rewardSpecialitiesId;
		public int dropZeni;
		public int reason;
		public int rewardGachaTicketId;
		public int lv;
		/// <summary>
		/// rewardCommanders and dropCommanders are both DeckCard arrays. Either is null when the
		/// reply omits it, which differs from a zero-length array sent as an empty list.
		/// </summary>
		public RDHTypes.DeckCard[] rewardCommanders;
		public int rewardBuildingId;
		public int rewardRyo;
		public int rewardKome;
		public RDHTypes.DeckCard[] dropCommanders;
		public int rewardZeni;
		public int serverVersion;
		public RDHTypes.BattleRecord total_record;
		public int fieldId;
	}

	public RDHBattleGetresult.ResponseParam m_param;

	public RDHBattleGetresult(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			// Only resultCode is reset. Reward and drop values parsed before a maintenance result
			// remain readable through the properties, so GetResult is what tells them apart from a
			// normal result.
			this.m_param.resultCode = -1;
		}
	}

	public DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int lvupRyo
	{
		get
		{
			return this.m_param.lvupRyo;
		}
	}

	public int result
	{
		get
		{
			return this.m_param.result;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int exp
	{
		get
		{
			return this.m_param.exp;
		}
	}

	public RDHTypes.BattleRecord record
	{
		get
		{
			return this.m_param.record;
		}
	}

	public DateTime end_date
	{
		get
		{
			return this.m_param.end_date;
		}
	}

	public int rewardExp
	{
		get
		{
			return this.m_param.rewardExp;
		}
	}

	public int dropKome
	{
		get
		{
			return this.m_param.dropKome;
		}
	}

	public RDHTypes.BattleRanking[] ranking
	{
		get
		{
			return this.m_param.ranking;
		}
	}

	public int rewardSpecialitiesId
	{
		get
		{
			return this.m_param.rewardSpecialitiesId;
		}
	}

	public int dropZeni
	{
		get
		{
			return this.m_param.dropZeni;
		}
	}

	public int reason
	{
		get
		{
			return this.m_param.reason;
		}
	}

	public int rewardGachaTicketId
	{
		get
		{
			return this.m_param.rewardGachaTicketId;
		}
	}

	public int lv
	{
		get
		{
			return this.m_param.lv;
		}
	}

	public RDHTypes.DeckCard[] rewardCommanders
	{
		get
		{
			return this.m_param.rewardCommanders;
		}
	}

	public int rewardBuildingId
	{
		get
		{
			return this.m_param.rewardBuildingId;
		}
	}

	public int rewardRyo
	{
		get
		{
			return this.m_param.rewardRyo;
		}
	}

	public int rewardKome
	{
		get
		{
			return this.m_param.rewardKome;
		}
	}

	public RDHTypes.DeckCard[] dropCommanders
	{
		get
		{
			return this.m_param.dropCommanders;
		}
	}

	public int rewardZeni
	{
		get
		{
			return this.m_param.rewardZeni;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public RDHTypes.BattleRecord total_record
	{
		get
		{
			return this.m_param.total_record;
		}
	}

	public int fieldId
	{
		get
		{
			return this.m_param.fieldId;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHBattleGetresult.ResponseParam>(json);
			// Any resultCode, success or not, leaves every parsed reward field in place, since
			// nothing after the parse clears them.
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("lvupRyo : " + this.lvupRyo);
			Debug.Log("result : " + this.result);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
			Debug.Log("exp : " + this.exp);
			Debug.Log("record : " + this.record);
			Debug.Log("end_date : " + this.end_date);
			Debug.Log("rewardExp : " + this.rewardExp);
			Debug.Log("dropKome : " + this.dropKome);
			Debug.Log("ranking : " + this.ranking);
			Debug.Log("rewardSpecialitiesId : " + this.rewardSpecialitiesId);
			Debug.Log("dropZeni : " + this.dropZeni);
			Debug.Log("reason : " + this.reason);
			Debug.Log("rewardGachaTicketId : " + this.rewardGachaTicketId);
			Debug.Log("lv : " + this.lv);
			Debug.Log("rewardCommanders : " + this.rewardCommanders);
			Debug.Log("rewardBuildingId : " + this.rewardBuildingId);
			Debug.Log("rewardRyo : " + this.rewardRyo);
			Debug.Log("rewardKome : " + this.rewardKome);
			Debug.Log("dropCommanders : " + this.dropCommanders);
			Debug.Log("rewardZeni : " + this.rewardZeni);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("total_record : " + this.total_record);
			Debug.Log("fieldId : " + this.fieldId);
		}
		catch (Exception ex)
		{
			// A throw from any of the 24 log calls after the parse also lands here. ERROR is then
			// set over an m_param that already holds the full reply.
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
