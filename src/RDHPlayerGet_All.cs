/// <summary>
/// Decodes a reply with a player record, arrays of commanders, friendships, presents and building
/// storage, id lists, a merchant, a battle record, a present count, and server time and version.
/// Serialize maps the whole JSON onto m_param in one step, sets m_result from resultCode and logs
/// all fourteen fields. If mapping or logging throws, the exception and the raw JSON are logged and
/// m_result becomes ERROR. The constructor forces resultCode to -1 when RDHBase reports an error.
/// </summary>
public class RDHPlayerGet_All : RDHBase
{
	public struct ResponseParam
	{
		public int serverVersion;

		public RDHTypes.Player player;

		public RDHTypes.DeckCard[] commanders;

		public RDHTypes.Friendship[] friendships;

		public int[] commander_opens;

		public RDHTypes.MerchantData merchant;

		/// <summary>
		/// present_cnt comes from the server as its own number and is not derived from
		/// presents.Length here.
		/// </summary>
		public int present_cnt;

		public int[] friendSpecialityIds;

		public RDHTypes.PresentBox[] presents;

		public RDHTypes.BattleRecord battlerecord;

		public int[] specialityIds;

		public RDHTypes.BuildingStorageData[] bldgStorage;

		public int resultCode;

		public global::System.DateTime serverTime;
	}

	/// <summary>
	/// Filled in one assignment by Serialize; until then every array field is null and present_cnt
	/// is 0.
	/// </summary>
	public RDHPlayerGet_All.ResponseParam m_param;

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public RDHTypes.Player player
	{
		get
		{
			return this.m_param.player;
		}
	}

	public RDHTypes.DeckCard[] commanders
	{
		get
		{
			// Returns the shared array from m_param, so callers that modify it change the stored
			// reply.
			return this.m_param.commanders;
		}
	}

	public RDHTypes.Friendship[] friendships
	{
		get
		{
			return this.m_param.friendships;
		}
	}

	public int[] commander_opens
	{
		get
		{
			return this.m_param.commander_opens;
		}
	}

	public RDHTypes.MerchantData merchant
	{
		get
		{
			return this.m_param.merchant;
		}
	}

	public int present_cnt
	{
		get
		{
			return this.m_param.present_cnt;
		}
	}

	public int[] friendSpecialityIds
	{
		get
		{
			return this.m_param.friendSpecialityIds;
		}
	}

	public RDHTypes.PresentBox[] presents
	{
		get
		{
			return this.m_param.presents;
		}
	}

	public RDHTypes.BattleRecord battlerecord
	{
		get
		{
			return this.m_param.battlerecord;
		}
	}

	public int[] specialityIds
	{
		get
		{
			return this.m_param.specialityIds;
		}
	}

	public RDHTypes.BuildingStorageData[] bldgStorage
	{
		get
		{
			return this.m_param.bldgStorage;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public global::System.DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public RDHPlayerGet_All(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		// Preset so that a mapping failure leaves -1 in resultCode while every other field keeps
		// its previous value.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHPlayerGet_All.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("player : " + this.player);
			// Arrays log as their type name rather than their contents; commander_opens, for
			// example, logs as "System.Int32[]".
			global::UnityEngine.Debug.Log("commanders : " + this.commanders);
			global::UnityEngine.Debug.Log("friendships : " + this.friendships);
			global::UnityEngine.Debug.Log("commander_opens : " + this.commander_opens);
			global::UnityEngine.Debug.Log("merchant : " + this.merchant);
			global::UnityEngine.Debug.Log("present_cnt : " + this.present_cnt);
			global::UnityEngine.Debug.Log("friendSpecialityIds : " + this.friendSpecialityIds);
			global::UnityEngine.Debug.Log("presents : " + this.presents);
			global::UnityEngine.Debug.Log("battlerecord : " + this.battlerecord);
			global::UnityEngine.Debug.Log("specialityIds : " + this.specialityIds);
			global::UnityEngine.Debug.Log("bldgStorage : " + this.bldgStorage);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
