/*
 * Turns the server's JSON replies for player and present-box requests into typed result objects,
 * with one RDHBase subclass per reply shape. Each class declares a ResponseParam struct whose
 * field names must match the JSON keys, because LitJson's JsonMapper.ToObject maps members by
 * name. Serialize fills that struct, copies resultCode into the base class's m_result as a
 * GameServer.eResult, and logs each field. The constructor forces resultCode to -1 when the base
 * reports an error. Callers read the reply through read-only properties that forward to m_param.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// Reply to a building storage capacity increase. It carries the unlimited and limited ryo
/// balances, the new extra capacity and the storage array, plus the server time, version and result
/// code found in every reply in this file.
/// </summary>
public class RDHPlayerIncrease_Building_Storage_Capacity : RDHBase
{
	/// <summary>
	/// Field names double as JSON keys, so renaming a field breaks its match with the server's key.
	/// A key absent from the reply leaves its field at the type's default.
	/// </summary>
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public int extraBldgStorCapacity;
		/// <summary>
		/// Nullable, so an absent key leaves it null instead of DateTime.MinValue. Concatenating a
		/// null Nullable into the log message prints an empty string.
		/// </summary>
		public Nullable<System.DateTime> ryoLastAddedAt;
		public int limitedRyo;
		public int[] bldgStorage;
		public int resultCode;
		public System.DateTime serverTime;
	}
	/// <summary>
	/// m_param is public and a struct, so callers can overwrite it directly. Value fields read
	/// through the properties are copies, but the arrays are shared references: changing an element
	/// through bldgStorage changes m_param's array too.
	/// </summary>
	public ResponseParam m_param;
	public int unlimitedRyo{ get { return m_param.unlimitedRyo; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int extraBldgStorCapacity{ get { return m_param.extraBldgStorCapacity; } }
	public Nullable<System.DateTime> ryoLastAddedAt{ get { return m_param.ryoLastAddedAt; } }
	public int limitedRyo{ get { return m_param.limitedRyo; } }
	public int[] bldgStorage{ get { return m_param.bldgStorage; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	/// <summary>
	/// The base constructor runs before this body. If it reports an error, resultCode is set to -1
	/// so that callers checking resultCode see a failure.
	/// </summary>
	public RDHPlayerIncrease_Building_Storage_Capacity(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Pre-set to -1 so that, if ToObject throws, m_param is never replaced and resultCode
		// stays -1 alongside m_result ERROR.
		m_param.resultCode = -1;
		try {
			// Builds a fresh struct and replaces all of m_param. Keys missing from the JSON come
			// back as defaults, so a reply with no resultCode key reads as 0, not -1.
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// Casting an int to an enum never fails. An unlisted code such as 9999 becomes an
			// unnamed eResult value rather than ERROR.
			m_result = (GameServer.eResult)(resultCode);
				// These log calls sit inside the try, so an exception raised while building a
				// message still reaches the catch. The catch sets m_result to ERROR even though
				// m_param already holds the parsed reply.
				Debug.Log("unlimitedRyo : " +unlimitedRyo);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("extraBldgStorCapacity : " +extraBldgStorCapacity);
					Debug.Log("ryoLastAddedAt : " +ryoLastAddedAt);
					Debug.Log("limitedRyo : " +limitedRyo);
					// Concatenating an array prints only its type name, System.Int32[], not its
					// elements; a null array prints nothing.
					Debug.Log("bldgStorage : " +bldgStorage);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("serverTime : " +serverTime);
		} catch(System.Exception e) {
			// On failure the exception and the full JSON body are logged, then m_result is set to
			// ERROR.
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply with exactly the same fields, properties, constructor and parsing as
/// RDHPlayerIncrease_Building_Storage_Capacity, declared as a separate type.
/// </summary>
public class RDHPlayerIncrease_Building_Storage_Capacity_Multi : RDHBase
{
	/// <summary>
	/// Field names must match the JSON keys, just as in the single-request reply.
	/// </summary>
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public int extraBldgStorCapacity;
		public Nullable<System.DateTime> ryoLastAddedAt;
		public int limitedRyo;
		public int[] bldgStorage;
		public int resultCode;
		public System.DateTime serverTime;
	}
	public ResponseParam m_param;
	public int unlimitedRyo{ get { return m_param.unlimitedRyo; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int extraBldgStorCapacity{ get { return m_param.extraBldgStorCapacity; } }
	public Nullable<System.DateTime> ryoLastAddedAt{ get { return m_param.ryoLastAddedAt; } }
	public int limitedRyo{ get { return m_param.limitedRyo; } }
	public int[] bldgStorage{ get { return m_param.bldgStorage; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public RDHPlayerIncrease_Building_Storage_Capacity_Multi(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 pre-set as the single-request reply, so a parse failure leaves resultCode at -1.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("unlimitedRyo : " +unlimitedRyo);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("extraBldgStorCapacity : " +extraBldgStorCapacity);
					Debug.Log("ryoLastAddedAt : " +ryoLastAddedAt);
					Debug.Log("limitedRyo : " +limitedRyo);
					Debug.Log("bldgStorage : " +bldgStorage);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("serverTime : " +serverTime);
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a commander capacity increase. It differs from the building storage replies in carrying
/// extraCommanderCapacity and the commanderExtra array instead of the storage fields.
/// </summary>
public class RDHPlayerIncrease_Commander_Capacity : RDHBase
{
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public int extraCommanderCapacity;
		/// <summary>
		/// Left null when the key is absent, so code indexing into commanderExtra must handle a
		/// missing array.
		/// </summary>
		public int[] commanderExtra;
		public int limitedRyo;
		public Nullable<System.DateTime> ryoLastAddedAt;
		public int resultCode;
		public System.DateTime serverTime;
	}
	public ResponseParam m_param;
	public int unlimitedRyo{ get { return m_param.unlimitedRyo; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int extraCommanderCapacity{ get { return m_param.extraCommanderCapacity; } }
	public int[] commanderExtra{ get { return m_param.commanderExtra; } }
	public int limitedRyo{ get { return m_param.limitedRyo; } }
	public Nullable<System.DateTime> ryoLastAddedAt{ get { return m_param.ryoLastAddedAt; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public RDHPlayerIncrease_Commander_Capacity(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Sentinel set before parsing, so the value is -1 only when ToObject fails or the
		// constructor path marks an error.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("unlimitedRyo : " +unlimitedRyo);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("extraCommanderCapacity : " +extraCommanderCapacity);
					// Logs the array's type name, not its contents.
					Debug.Log("commanderExtra : " +commanderExtra);
					Debug.Log("limitedRyo : " +limitedRyo);
					Debug.Log("ryoLastAddedAt : " +ryoLastAddedAt);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("serverTime : " +serverTime);
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a deck capacity increase, carrying extraDeckCapacity and the deckExtra array along with
/// the ryo balances.
/// </summary>
public class RDHPlayerIncrease_Deck_Capacity : RDHBase
{
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public int limitedRyo;
		public Nullable<System.DateTime> ryoLastAddedAt;
		/// <summary>
		/// Reference field: null when the reply omits it.
		/// </summary>
		public int[] deckExtra;
		public int extraDeckCapacity;
		public int resultCode;
		public System.DateTime serverTime;
	}
	public ResponseParam m_param;
	public int unlimitedRyo{ get { return m_param.unlimitedRyo; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int limitedRyo{ get { return m_param.limitedRyo; } }
	public Nullable<System.DateTime> ryoLastAddedAt{ get { return m_param.ryoLastAddedAt; } }
	public int[] deckExtra{ get { return m_param.deckExtra; } }
	public int extraDeckCapacity{ get { return m_param.extraDeckCapacity; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public RDHPlayerIncrease_Deck_Capacity(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;
		try {
			// Keys not present in the reply leave their fields at defaults, for example
			// extraDeckCapacity 0.
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("unlimitedRyo : " +unlimitedRyo);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("limitedRyo : " +limitedRyo);
					Debug.Log("ryoLastAddedAt : " +ryoLastAddedAt);
					Debug.Log("deckExtra : " +deckExtra);
					Debug.Log("extraDeckCapacity : " +extraDeckCapacity);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("serverTime : " +serverTime);
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a friend capacity increase, carrying extraFriendCapacity and the friendExtra array
/// along with the ryo balances.
/// </summary>
public class RDHPlayerIncrease_Friend_Capacity : RDHBase
{
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public int limitedRyo;
		public int extraFriendCapacity;
		/// <summary>
		/// Reference field: null when the reply omits it.
		/// </summary>
		public int[] friendExtra;
		public Nullable<System.DateTime> ryoLastAddedAt;
		public int resultCode;
		public System.DateTime serverTime;
	}
	public ResponseParam m_param;
	public int unlimitedRyo{ get { return m_param.unlimitedRyo; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int limitedRyo{ get { return m_param.limitedRyo; } }
	public int extraFriendCapacity{ get { return m_param.extraFriendCapacity; } }
	public int[] friendExtra{ get { return m_param.friendExtra; } }
	public Nullable<System.DateTime> ryoLastAddedAt{ get { return m_param.ryoLastAddedAt; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public RDHPlayerIncrease_Friend_Capacity(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;
		try {
			// A malformed body throws here and skips every log line below, jumping straight to the
			// catch.
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("unlimitedRyo : " +unlimitedRyo);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("limitedRyo : " +limitedRyo);
					Debug.Log("extraFriendCapacity : " +extraFriendCapacity);
					Debug.Log("friendExtra : " +friendExtra);
					Debug.Log("ryoLastAddedAt : " +ryoLastAddedAt);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("serverTime : " +serverTime);
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a town capacity increase, carrying extraTownCapacity and the townExtra array along with
/// the ryo balances.
/// </summary>
public class RDHPlayerIncrease_Town_Capacity : RDHBase
{
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public int limitedRyo;
		public int extraTownCapacity;
		public Nullable<System.DateTime> ryoLastAddedAt;
		/// <summary>
		/// Reference field: null when the reply omits it.
		/// </summary>
		public int[] townExtra;
		public int resultCode;
		public System.DateTime serverTime;
	}
	public ResponseParam m_param;
	public int unlimitedRyo{ get { return m_param.unlimitedRyo; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int limitedRyo{ get { return m_param.limitedRyo; } }
	public int extraTownCapacity{ get { return m_param.extraTownCapacity; } }
	public Nullable<System.DateTime> ryoLastAddedAt{ get { return m_param.ryoLastAddedAt; } }
	public int[] townExtra{ get { return m_param.townExtra; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public RDHPlayerIncrease_Town_Capacity(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// The eResult value is derived from resultCode as a raw cast, with no range check.
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("unlimitedRyo : " +unlimitedRyo);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("limitedRyo : " +limitedRyo);
					Debug.Log("extraTownCapacity : " +extraTownCapacity);
					Debug.Log("ryoLastAddedAt : " +ryoLastAddedAt);
					Debug.Log("townExtra : " +townExtra);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("serverTime : " +serverTime);
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a load request. The player data comes back as one string, which nothing here parses
/// further.
/// </summary>
public class RDHPlayerLoad : RDHBase
{
	public struct ResponseParam {
		/// <summary>
		/// A string field, so it is null when the key is absent; logging a null string prints an
		/// empty value.
		/// </summary>
		public string data;
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public string data{ get { return m_param.data; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerLoad(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				// The whole data string is written to the log, however long it is.
				Debug.Log("data : " +data);
					Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a login request. It has the widest shape here, holding nested RDHTypes records, several
/// capacity and storage arrays, the player id, a session id, a mail count and an info message.
/// </summary>
public class RDHPlayerLogin : RDHBase
{
	public struct ResponseParam {
		/// <summary>
		/// Nested RDHTypes members are deserialized recursively by JsonMapper, so their own member
		/// names must match the nested JSON keys as well.
		/// </summary>
		public RDHTypes.LoginBonus loginBonus;
		public System.DateTime serverTime;
		public int[] townExtra;
		public RDHTypes.LimitedTimeParam[] limited_params;
		public string infomsg;
		/// <summary>
		/// Reference field: null when the reply omits it, like the other array fields here.
		/// </summary>
		public int[] param;
		public int playerId;
		public RDHTypes.LvupCommanders[] lvup_commanders;
		public int resultCode;
		public int[] bldgStorage;
		public int mailCount;
		public RDHTypes.SocialBonus socialBonus;
		public RDHTypes.DeckCard playersCommander;
		public int serverVersion;
		public int[] exchangeRate;
		public int[] friendExtra;
		/// <summary>
		/// The session id is kept in m_param in plain form and is exposed by the sessionId
		/// property.
		/// </summary>
		public string sessionId;
		public RDHTypes.PlayersItem playersItem;
		public int flag;
		public int[] commanderExtra;
		public int[] deckExtra;
	}
	public ResponseParam m_param;
	public RDHTypes.LoginBonus loginBonus{ get { return m_param.loginBonus; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int[] townExtra{ get { return m_param.townExtra; } }
	public RDHTypes.LimitedTimeParam[] limited_params{ get { return m_param.limited_params; } }
	public string infomsg{ get { return m_param.infomsg; } }
	public int[] param{ get { return m_param.param; } }
	public int playerId{ get { return m_param.playerId; } }
	public RDHTypes.LvupCommanders[] lvup_commanders{ get { return m_param.lvup_commanders; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public int[] bldgStorage{ get { return m_param.bldgStorage; } }
	public int mailCount{ get { return m_param.mailCount; } }
	public RDHTypes.SocialBonus socialBonus{ get { return m_param.socialBonus; } }
	public RDHTypes.DeckCard playersCommander{ get { return m_param.playersCommander; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int[] exchangeRate{ get { return m_param.exchangeRate; } }
	public int[] friendExtra{ get { return m_param.friendExtra; } }
	public string sessionId{ get { return m_param.sessionId; } }
	public RDHTypes.PlayersItem playersItem{ get { return m_param.playersItem; } }
	public int flag{ get { return m_param.flag; } }
	public int[] commanderExtra{ get { return m_param.commanderExtra; } }
	public int[] deckExtra{ get { return m_param.deckExtra; } }
	public RDHPlayerLogin(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Sentinel -1, set as in the other replies, so a parse failure leaves resultCode negative.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				// Objects without a ToString override log only their type name, so these lines
				// show whether a value is present, not its contents.
				Debug.Log("loginBonus : " +loginBonus);
					Debug.Log("serverTime : " +serverTime);
					Debug.Log("townExtra : " +townExtra);
					Debug.Log("limited_params : " +limited_params);
					Debug.Log("infomsg : " +infomsg);
					Debug.Log("param : " +param);
					Debug.Log("playerId : " +playerId);
					Debug.Log("lvup_commanders : " +lvup_commanders);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
					Debug.Log("bldgStorage : " +bldgStorage);
					Debug.Log("mailCount : " +mailCount);
					Debug.Log("socialBonus : " +socialBonus);
					Debug.Log("playersCommander : " +playersCommander);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("exchangeRate : " +exchangeRate);
					Debug.Log("friendExtra : " +friendExtra);
					// Logs *** for any non-empty session id and an empty string otherwise, so the
					// id itself never appears in the log.
					Debug.Log("sessionId : " +(string.IsNullOrEmpty(sessionId) ? "" : "***"));
					Debug.Log("playersItem : " +playersItem);
					Debug.Log("flag : " +flag);
					Debug.Log("commanderExtra : " +commanderExtra);
					Debug.Log("deckExtra : " +deckExtra);
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			// Unlike the other replies, this logs only the body's length, and 0 for a null body,
			// so a session id inside a failed body is kept out of the log.
			Debug.Log("json length:"+(json == null ? 0 : json.Length));
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a save request, carrying only the server time, version and result code.
/// </summary>
public class RDHPlayerSave : RDHBase
{
	public struct ResponseParam {
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerSave(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Sentinel -1, so a parse failure is visible through resultCode as well as m_result.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a set request, carrying only the server time, version and result code.
/// </summary>
public class RDHPlayerSet : RDHBase
{
	public struct ResponseParam {
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerSet(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 sentinel and parse-then-cast sequence as the other replies.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a set-all request, carrying only the server time, version and result code.
/// </summary>
public class RDHPlayerSet_All : RDHBase
{
	public struct ResponseParam {
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerSet_All(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 sentinel and parse-then-cast sequence as the other replies.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a push notification setting request, carrying only the server time, version and result
/// code.
/// </summary>
public class RDHPlayerSet_Push_Notification : RDHBase
{
	public struct ResponseParam {
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerSet_Push_Notification(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 sentinel and parse-then-cast sequence as the other replies.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a signup request, adding the new playerId to the usual time, version and result code.
/// </summary>
public class RDHPlayerSignup : RDHBase
{
	public struct ResponseParam {
		/// <summary>
		/// An int, so an absent key yields 0, which reads the same as a server-sent id of 0.
		/// </summary>
		public int playerId;
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public int playerId{ get { return m_param.playerId; } }
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerSignup(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 sentinel and parse-then-cast sequence as the other replies.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("playerId : " +playerId);
					Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply to a tutorial progress request, carrying only the server time, version and result code.
/// </summary>
public class RDHPlayerTutorial_Progress : RDHBase
{
	public struct ResponseParam {
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPlayerTutorial_Progress(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 sentinel and parse-then-cast sequence as the other replies.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("serverTime : " +serverTime);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}

/// <summary>
/// Reply listing present-box entries. It holds both the entries array and a separate entryCount
/// from the server.
/// </summary>
public class RDHPresent_BoxGet_List : RDHBase
{
	public struct ResponseParam {
		public System.DateTime serverTime;
		public RDHTypes.PresentBox[] entries;
		public int serverVersion;
		/// <summary>
		/// Parsed independently of entries, and nothing here checks that it equals entries.Length.
		/// Code iterating the list should use the array's own length.
		/// </summary>
		public int entryCount;
		public int resultCode;
	}
	public ResponseParam m_param;
	public System.DateTime serverTime{ get { return m_param.serverTime; } }
	public RDHTypes.PresentBox[] entries{ get { return m_param.entries; } }
	public int serverVersion{ get { return m_param.serverVersion; } }
	public int entryCount{ get { return m_param.entryCount; } }
	public int resultCode{ get { return m_param.resultCode; } }
	public RDHPresent_BoxGet_List(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg) 
	{
		if(IsErrorHappened()) {
			m_param.resultCode = -1;
			return;
		}
	}
	protected override void Serialize(string json)
	{
		// Same -1 sentinel and parse-then-cast sequence as the other replies.
		m_param.resultCode = -1;
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)(resultCode);
				Debug.Log("serverTime : " +serverTime);
					// Logs only the array's type name, so individual entries are not visible in
					// the log.
					Debug.Log("entries : " +entries);
					Debug.Log("serverVersion : " +serverVersion);
					Debug.Log("entryCount : " +entryCount);
					Debug.Log("resultCode : " +resultCode.ToString() +" " +((GameServer.eResult)resultCode).ToDebugString());
		} catch(System.Exception e) {
			Debug.Log(e.ToString());
			Debug.Log("json:"+json);
			m_result = GameServer.eResult.ERROR;
			return;
		}
	}
}
