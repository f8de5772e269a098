/*
 * Builds hand-written JSON request bodies for a set of game-server calls and passes each one to
 * Request together with a request id, a parameter struct, the callback, the retry mode and an
 * optional list of silent errors. Most calls come in pairs: the overload taking a ...Param struct
 * unpacks its fields and forwards them to the field-by-field overload with silent_errors set to
 * null. That overload fills a fresh struct with the same values, writes the body with a
 * StringBuilder, and calls Request. In the body, integers are appended bare, strings are escaped
 * by GameServer.escapeSpecialChars and then quoted, int arrays go through JsonMapper.ToJson, and
 * floats are written with the invariant culture. No static fields are kept, so the calls do not
 * depend on each other's order.
 */
using UnityEngine;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using JsonReader = LitJson.JsonReader;

public static partial class GameServer
{
	public static partial class Gacha
	{
		/// <summary>
		/// Only the field-by-field form exists for this call. The body holds a single cardIds key,
		/// and its array text is produced by JsonMapper.ToJson rather than written by hand.
		/// </summary>
		public static void Flyingget(Callback callback, int[] cardIds, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			// Arrays are reference types, so param.cardIds and the caller's cardIds are the same
			// array. Changing that array after the call also changes what the struct holds.
			var param = new FlyinggetParam();
			param.cardIds = cardIds;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"cardIds\":");
			sb.Append(JsonMapper.ToJson(cardIds));
			sb.Append("}");
			Request(eWWWReqID.GachaFlyingget, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Mirrors the body's one key and is handed to Request alongside the body text.
		/// </summary>
		public struct FlyinggetParam
		{
			public int[] cardIds;
		}
		public struct Flyingget_ListParam
		{
			// dummy defined for I/F unification
			public int dummy;
		}
		public struct Get_ListParam
		{
			// dummy defined for I/F unification
			public int dummy;
		}
		public struct PlayParam
		{
			public int id;
			public int cnt;
		}
	}

	/// <summary>
	/// Two calls: one keyed by a player and town pair, and one that pages with limit and offset.
	/// </summary>
	public static class Like
	{
		/// <summary>
		/// Forwards with silent_errors set to null. A caller who needs errors silenced must use the
		/// field-by-field overload instead.
		/// </summary>
		public static void Send(Callback callback, SendParam param, eRetry retry = eRetry.None)
		{
			Send(callback, param.playerId, param.townCd, retry, null);
		}
		/// <summary>
		/// Both values are appended as bare numbers in parameter order. For example, playerId 12
		/// and townCd 5 give {"playerId":12,"townCd":5}.
		/// </summary>
		public static void Send(Callback callback, int playerId, int townCd, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new SendParam();
			param.playerId = playerId;
			param.townCd = townCd;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"playerId\":");
			sb.Append(playerId);
			sb.Append(",");
			sb.Append("\"townCd\":");
			sb.Append(townCd);
			sb.Append("}");
			Request(eWWWReqID.LikeSend, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Get_List(Callback callback, Get_ListParam param, eRetry retry = eRetry.None)
		{
			Get_List(callback, param.limit, param.offset, retry, null);
		}
		/// <summary>
		/// Neither limit nor offset is range-checked here, so negative or zero values go to the
		/// server as written. For example, limit 20 and offset 40 give {"limit":20,"offset":40}.
		/// </summary>
		public static void Get_List(Callback callback, int limit, int offset, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_ListParam();
			param.limit = limit;
			param.offset = offset;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"limit\":");
			sb.Append(limit);
			sb.Append(",");
			sb.Append("\"offset\":");
			sb.Append(offset);
			sb.Append("}");
			Request(eWWWReqID.LikeGet_List, sb.ToString(), param, callback, retry, silent_errors);
		}
		public struct SendParam
		{
			public int playerId;
			public int townCd;
		}
		public struct Get_ListParam
		{
			public int limit;
			public int offset;
		}
	}

	/// <summary>
	/// Card and battle calls whose bodies mix bare integers with arrays serialized by
	/// JsonMapper.ToJson.
	/// </summary>
	public static class Local_Battle
	{
		/// <summary>
		/// Unpacks the three fields in the same order the other overload declares them.
		/// </summary>
		public static void Getcard_With_Level(Callback callback, Getcard_With_LevelParam param, eRetry retry = eRetry.None)
		{
			Getcard_With_Level(callback, param.partyId, param.cardIds, param.cardLvs, retry, null);
		}
		/// <summary>
		/// Each array is serialized on its own. Nothing here checks that cardIds and cardLvs have
		/// the same length.
		/// </summary>
		public static void Getcard_With_Level(Callback callback, int partyId, int[] cardIds, int[] cardLvs, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Getcard_With_LevelParam();
			param.partyId = partyId;
			param.cardIds = cardIds;
			param.cardLvs = cardLvs;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"partyId\":");
			sb.Append(partyId);
			sb.Append(",");
			sb.Append("\"cardIds\":");
			sb.Append(JsonMapper.ToJson(cardIds));
			sb.Append(",");
			sb.Append("\"cardLvs\":");
			sb.Append(JsonMapper.ToJson(cardLvs));
			sb.Append("}");
			Request(eWWWReqID.Local_BattleGetcard_With_Level, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Getcard(Callback callback, GetcardParam param, eRetry retry = eRetry.None)
		{
			Getcard(callback, param.partyId, param.cardIds, retry, null);
		}
		/// <summary>
		/// Same as Getcard_With_Level without the cardLvs key. The body order is partyId, then
		/// cardIds.
		/// </summary>
		public static void Getcard(Callback callback, int partyId, int[] cardIds, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetcardParam();
			param.partyId = partyId;
			param.cardIds = cardIds;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"partyId\":");
			sb.Append(partyId);
			sb.Append(",");
			sb.Append("\"cardIds\":");
			sb.Append(JsonMapper.ToJson(cardIds));
			sb.Append("}");
			Request(eWWWReqID.Local_BattleGetcard, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Getbattlecard(Callback callback, GetbattlecardParam param, eRetry retry = eRetry.None)
		{
			Getbattlecard(callback, param.cardIds, param.battleId, retry, null);
		}
		/// <summary>
		/// Here the array comes first and the integer second, which matches the parameter order:
		/// cardIds, then battleId.
		/// </summary>
		public static void Getbattlecard(Callback callback, int[] cardIds, int battleId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetbattlecardParam();
			param.cardIds = cardIds;
			param.battleId = battleId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"cardIds\":");
			sb.Append(JsonMapper.ToJson(cardIds));
			sb.Append(",");
			sb.Append("\"battleId\":");
			sb.Append(battleId);
			sb.Append("}");
			Request(eWWWReqID.Local_BattleGetbattlecard, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Set_Support_Bonus(Callback callback, Set_Support_BonusParam param, eRetry retry = eRetry.None)
		{
			Set_Support_Bonus(callback, param.playerId, retry, null);
		}
		/// <summary>
		/// The body is a single bare integer key, for example {"playerId":7} for playerId 7.
		/// </summary>
		public static void Set_Support_Bonus(Callback callback, int playerId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Set_Support_BonusParam();
			param.playerId = playerId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"playerId\":");
			sb.Append(playerId);
			sb.Append("}");
			Request(eWWWReqID.Local_BattleSet_Support_Bonus, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Both array fields share their arrays with the caller, as in FlyinggetParam.
		/// </summary>
		public struct Getcard_With_LevelParam
		{
			public int partyId;
			public int[] cardIds;
			public int[] cardLvs;
		}
		public struct GetcardParam
		{
			public int partyId;
			public int[] cardIds;
		}
		public struct GetbattlecardParam
		{
			public int[] cardIds;
			public int battleId;
		}
		public struct Set_Support_BonusParam
		{
			public int playerId;
		}
	}

	/// <summary>
	/// Calls that send a player id, a quoted string, or a pair of float coordinates.
	/// </summary>
	public static class Location
	{
		public static void Getrecords(Callback callback, GetrecordsParam param, eRetry retry = eRetry.None)
		{
			Getrecords(callback, param.playerId, retry, null);
		}
		public static void Getrecords(Callback callback, int playerId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetrecordsParam();
			param.playerId = playerId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"playerId\":");
			sb.Append(playerId);
			sb.Append("}");
			Request(eWWWReqID.LocationGetrecords, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Post(Callback callback, PostParam param, eRetry retry = eRetry.None)
		{
			Post(callback, param.sns_otp, retry, null);
		}
		/// <summary>
		/// The value is escaped first and only then wrapped in quotes here, so the surrounding
		/// quotes are never themselves escaped.
		/// </summary>
		public static void Post(Callback callback, string sns_otp, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new PostParam();
			param.sns_otp = sns_otp;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"sns_otp\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(sns_otp)));
			sb.Append("}");
			Request(eWWWReqID.LocationPost, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Get_Area(Callback callback, Get_AreaParam param, eRetry retry = eRetry.None)
		{
			Get_Area(callback, param.lat, param.lng, retry, null);
		}
		/// <summary>
		/// Each float is formatted with CultureInfo.InvariantCulture. Under a culture that uses a
		/// comma as its decimal mark, 35.5f would otherwise become 35,5 and split the JSON value in
		/// two. With the invariant culture the body reads {"lat":35.5,"lng":...}.
		/// </summary>
		public static void Get_Area(Callback callback, float lat, float lng, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_AreaParam();
			param.lat = lat;
			param.lng = lng;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"lat\":");
			sb.Append(lat.ToString(CultureInfo.InvariantCulture));
			sb.Append(",");
			sb.Append("\"lng\":");
			sb.Append(lng.ToString(CultureInfo.InvariantCulture));
			sb.Append("}");
			Request(eWWWReqID.LocationGet_Area, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Checkin(Callback callback, CheckinParam param, eRetry retry = eRetry.None)
		{
			Checkin(callback, param.lat, param.lng, retry, null);
		}
		/// <summary>
		/// Builds exactly the same body shape as Get_Area; only the request id passed to Request
		/// differs.
		/// </summary>
		public static void Checkin(Callback callback, float lat, float lng, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new CheckinParam();
			param.lat = lat;
			param.lng = lng;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"lat\":");
			sb.Append(lat.ToString(CultureInfo.InvariantCulture));
			sb.Append(",");
			sb.Append("\"lng\":");
			sb.Append(lng.ToString(CultureInfo.InvariantCulture));
			sb.Append("}");
			Request(eWWWReqID.LocationCheckin, sb.ToString(), param, callback, retry, silent_errors);
		}
		public struct GetrecordsParam
		{
			public int playerId;
		}
		public struct PostParam
		{
			public string sns_otp;
		}
		public struct Get_AreaParam
		{
			public float lat;
			public float lng;
		}
		/// <summary>
		/// Same layout as Get_AreaParam, kept as a separate type for this call.
		/// </summary>
		public struct CheckinParam
		{
			public float lat;
			public float lng;
		}
	}

	/// <summary>
	/// Mail calls: send one mail with a free-text body, fetch one by id, or page a list.
	/// </summary>
	public static class Mail
	{
		public static void Send(Callback callback, SendParam param, eRetry retry = eRetry.None)
		{
			// Forwards the four fields in declared order: playerId, body, side, battleFieldId.
			Send(callback, param.playerId, param.body, param.side, param.battleFieldId, retry, null);
		}
		/// <summary>
		/// Only body is a string, so only body goes through escaping and quoting. The other three
		/// keys are bare integers, giving
		/// {"playerId":n,"body":"&lt;escaped&gt;","side":n,"battleFieldId":n}.
		/// </summary>
		public static void Send(Callback callback, int playerId, string body, int side, int battleFieldId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new SendParam();
			param.playerId = playerId;
			param.body = body;
			param.side = side;
			param.battleFieldId = battleFieldId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"playerId\":");
			sb.Append(playerId);
			sb.Append(",");
			sb.Append("\"body\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(body)));
			sb.Append(",");
			sb.Append("\"side\":");
			sb.Append(side);
			sb.Append(",");
			sb.Append("\"battleFieldId\":");
			sb.Append(battleFieldId);
			sb.Append("}");
			Request(eWWWReqID.MailSend, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Get(Callback callback, GetParam param, eRetry retry = eRetry.None)
		{
			Get(callback, param.mailId, retry, null);
		}
		/// <summary>
		/// The body is {"mailId":n} with the id appended bare.
		/// </summary>
		public static void Get(Callback callback, int mailId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetParam();
			param.mailId = mailId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"mailId\":");
			sb.Append(mailId);
			sb.Append("}");
			Request(eWWWReqID.MailGet, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Get_List(Callback callback, Get_ListParam param, eRetry retry = eRetry.None)
		{
			Get_List(callback, param.limit, param.offset, retry, null);
		}
		/// <summary>
		/// Same body shape as Like.Get_List and Notice.Get_List; only the request id differs.
		/// </summary>
		public static void Get_List(Callback callback, int limit, int offset, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_ListParam();
			param.limit = limit;
			param.offset = offset;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"limit\":");
			sb.Append(limit);
			sb.Append(",");
			sb.Append("\"offset\":");
			sb.Append(offset);
			sb.Append("}");
			Request(eWWWReqID.MailGet_List, sb.ToString(), param, callback, retry, silent_errors);
		}
		public struct SendParam
		{
			public int playerId;
			public string body;
			public int side;
			public int battleFieldId;
		}
		public struct GetParam
		{
			public int mailId;
		}
		public struct Get_ListParam
		{
			public int limit;
			public int offset;
		}
	}

	/// <summary>
	/// Merchant calls: a list request with no arguments and a four-value exchange.
	/// </summary>
	public static class Merchant
	{
		/// <summary>
		/// There is no struct overload, and nothing is appended to the builder. Request therefore
		/// receives an empty string as the body rather than {}, and a default GetlistParam.
		/// </summary>
		public static void Getlist(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetlistParam();
			var sb = new StringBuilder();
			Request(eWWWReqID.MerchantGetlist, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Exchange(Callback callback, ExchangeParam param, eRetry retry = eRetry.None)
		{
			Exchange(callback, param.kome, param.ryo, param.merchantId, param.zeni, retry, null);
		}
		/// <summary>
		/// The key order is kome, ryo, merchantId, zeni, following the parameters. Player.Exchange
		/// takes a different order (kome, sec, zeni, ryo), so positional arguments cannot simply be
		/// copied from one call to the other.
		/// </summary>
		public static void Exchange(Callback callback, int kome, int ryo, int merchantId, int zeni, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new ExchangeParam();
			param.kome = kome;
			param.ryo = ryo;
			param.merchantId = merchantId;
			param.zeni = zeni;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"kome\":");
			sb.Append(kome);
			sb.Append(",");
			sb.Append("\"ryo\":");
			sb.Append(ryo);
			sb.Append(",");
			sb.Append("\"merchantId\":");
			sb.Append(merchantId);
			sb.Append(",");
			sb.Append("\"zeni\":");
			sb.Append(zeni);
			sb.Append("}");
			Request(eWWWReqID.MerchantExchange, sb.ToString(), param, callback, retry, silent_errors);
		}
		public struct GetlistParam
		{
			// dummy defined for I/F unification
			public int dummy;
		}
		public struct ExchangeParam
		{
			public int kome;
			public int ryo;
			public int merchantId;
			public int zeni;
		}
	}

	/// <summary>
	/// Mission calls. Three of them send only a missionId, one pages with limit and offset, and one
	/// sends no body.
	/// </summary>
	public static class Mission
	{
		public static void Post(Callback callback, PostParam param, eRetry retry = eRetry.None)
		{
			Post(callback, param.missionId, param.sns_post, retry, null);
		}
		/// <summary>
		/// sns_post is an integer and is appended bare. This differs from Location.Post, whose
		/// sns_otp is a quoted string.
		/// </summary>
		public static void Post(Callback callback, int missionId, int sns_post, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new PostParam();
			param.missionId = missionId;
			param.sns_post = sns_post;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"missionId\":");
			sb.Append(missionId);
			sb.Append(",");
			sb.Append("\"sns_post\":");
			sb.Append(sns_post);
			sb.Append("}");
			Request(eWWWReqID.MissionPost, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Getlist(Callback callback, GetlistParam param, eRetry retry = eRetry.None)
		{
			Getlist(callback, param.limit, param.offset, retry, null);
		}
		/// <summary>
		/// Same limit and offset body as the other list calls, for example {"limit":10,"offset":0}.
		/// </summary>
		public static void Getlist(Callback callback, int limit, int offset, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetlistParam();
			param.limit = limit;
			param.offset = offset;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"limit\":");
			sb.Append(limit);
			sb.Append(",");
			sb.Append("\"offset\":");
			sb.Append(offset);
			sb.Append("}");
			Request(eWWWReqID.MissionGetlist, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// No arguments are taken and nothing is appended, so the body passed to Request is an
		/// empty string, as in Merchant.Getlist.
		/// </summary>
		public static void Getlimitedlist(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetlimitedlistParam();
			var sb = new StringBuilder();
			Request(eWWWReqID.MissionGetlimitedlist, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Clear(Callback callback, ClearParam param, eRetry retry = eRetry.None)
		{
			Clear(callback, param.missionId, retry, null);
		}
		/// <summary>
		/// Clear and Getreward build the identical body {"missionId":n}; the request id alone tells
		/// them apart.
		/// </summary>
		public static void Clear(Callback callback, int missionId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new ClearParam();
			param.missionId = missionId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"missionId\":");
			sb.Append(missionId);
			sb.Append("}");
			Request(eWWWReqID.MissionClear, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Getreward(Callback callback, GetrewardParam param, eRetry retry = eRetry.None)
		{
			Getreward(callback, param.missionId, retry, null);
		}
		/// <summary>
		/// Same body as Clear, sent under a different request id.
		/// </summary>
		public static void Getreward(Callback callback, int missionId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetrewardParam();
			param.missionId = missionId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"missionId\":");
			sb.Append(missionId);
			sb.Append("}");
			Request(eWWWReqID.MissionGetreward, sb.ToString(), param, callback, retry, silent_errors);
		}
		public struct PostParam
		{
			public int missionId;
			public int sns_post;
		}
		public struct GetlistParam
		{
			public int limit;
			public int offset;
		}
		public struct GetlimitedlistParam
		{
			// dummy defined for I/F unification
			public int dummy;
		}
		public struct ClearParam
		{
			public int missionId;
		}
		public struct GetrewardParam
		{
			public int missionId;
		}
	}

	/// <summary>
	/// Notice calls: page a list, or send one notice id.
	/// </summary>
	public static class Notice
	{
		public static void Get_List(Callback callback, Get_ListParam param, eRetry retry = eRetry.None)
		{
			Get_List(callback, param.limit, param.offset, retry, null);
		}
		public static void Get_List(Callback callback, int limit, int offset, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_ListParam();
			param.limit = limit;
			param.offset = offset;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"limit\":");
			sb.Append(limit);
			sb.Append(",");
			sb.Append("\"offset\":");
			sb.Append(offset);
			sb.Append("}");
			Request(eWWWReqID.NoticeGet_List, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Set_Read(Callback callback, Set_ReadParam param, eRetry retry = eRetry.None)
		{
			Set_Read(callback, param.id, retry, null);
		}
		/// <summary>
		/// The body uses the plain key id, for example {"id":3} for id 3.
		/// </summary>
		public static void Set_Read(Callback callback, int id, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Set_ReadParam();
			param.id = id;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"id\":");
			sb.Append(id);
			sb.Append("}");
			Request(eWWWReqID.NoticeSet_Read, sb.ToString(), param, callback, retry, silent_errors);
		}
		public struct Get_ListParam
		{
			public int limit;
			public int offset;
		}
		public struct Set_ReadParam
		{
			public int id;
		}
	}

	public static partial class Player
	{
		/// <summary>
		/// Forwards the five fields in declared order: name, gender, zeni, food, location.
		/// </summary>
		public static void Set(Callback callback, SetParam param, eRetry retry = eRetry.None)
		{
			Set(callback, param.name, param.gender, param.zeni, param.food, param.location, retry, null);
		}
		/// <summary>
		/// name is the only string, so it is the only value escaped and quoted. The four integers
		/// follow it bare, in parameter order.
		/// </summary>
		public static void Set(Callback callback, string name, int gender, int zeni, int food, int location, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new SetParam();
			param.name = name;
			param.gender = gender;
			param.zeni = zeni;
			param.food = food;
			param.location = location;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"name\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(name)));
			sb.Append(",");
			sb.Append("\"gender\":");
			sb.Append(gender);
			sb.Append(",");
			sb.Append("\"zeni\":");
			sb.Append(zeni);
			sb.Append(",");
			sb.Append("\"food\":");
			sb.Append(food);
			sb.Append(",");
			sb.Append("\"location\":");
			sb.Append(location);
			sb.Append("}");
			Request(eWWWReqID.PlayerSet, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Get_Specialities(Callback callback, Get_SpecialitiesParam param, eRetry retry = eRetry.None)
		{
			Get_Specialities(callback, param.playerId, retry, null);
		}
		/// <summary>
		/// playerId is an int here and is written bare, for example {"playerId":42}. Get below
		/// takes a string and writes {"playerId":"42"}.
		/// </summary>
		public static void Get_Specialities(Callback callback, int playerId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_SpecialitiesParam();
			param.playerId = playerId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"playerId\":");
			sb.Append(playerId);
			sb.Append("}");
			Request(eWWWReqID.PlayerGet_Specialities, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Exchange(Callback callback, ExchangeParam param, eRetry retry = eRetry.None)
		{
			Exchange(callback, param.kome, param.sec, param.zeni, param.ryo, retry, null);
		}
		/// <summary>
		/// The key order is kome, sec, zeni, ryo, which matches this method's parameters but not
		/// Merchant.Exchange.
		/// </summary>
		public static void Exchange(Callback callback, int kome, int sec, int zeni, int ryo, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new ExchangeParam();
			param.kome = kome;
			param.sec = sec;
			param.zeni = zeni;
			param.ryo = ryo;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"kome\":");
			sb.Append(kome);
			sb.Append(",");
			sb.Append("\"sec\":");
			sb.Append(sec);
			sb.Append(",");
			sb.Append("\"zeni\":");
			sb.Append(zeni);
			sb.Append(",");
			sb.Append("\"ryo\":");
			sb.Append(ryo);
			sb.Append("}");
			Request(eWWWReqID.PlayerExchange, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Enter_Invitation_Code(Callback callback, Enter_Invitation_CodeParam param, eRetry retry = eRetry.None)
		{
			Enter_Invitation_Code(callback, param.code, retry, null);
		}
		/// <summary>
		/// The code is escaped and quoted. It is the only key in the body.
		/// </summary>
		public static void Enter_Invitation_Code(Callback callback, string code, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Enter_Invitation_CodeParam();
			param.code = code;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"code\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(code)));
			sb.Append("}");
			Request(eWWWReqID.PlayerEnter_Invitation_Code, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Passes uuid, accessToken, pushRegistrationId and ralbenorId to the other overload in
		/// that order, with silent_errors set to null.
		/// </summary>
		public static void Login(Callback callback, LoginParam param, eRetry retry = eRetry.None)
		{
			Login(callback, param.uuid, param.accessToken, param.pushRegistrationId, param.ralbenorId, retry, null);
		}
		/// <summary>
		/// All four login values are strings, and each one is escaped and quoted separately. The
		/// key order in the body is uuid, accessToken, pushRegistrationId, ralbenorId.
		/// </summary>
		public static void Login(Callback callback, string uuid, string accessToken, string pushRegistrationId, string ralbenorId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			// The struct keeps the strings as given, unescaped. Only the copies written into the
			// body text go through escapeSpecialChars.
			var param = new LoginParam();
			param.uuid = uuid;
			param.accessToken = accessToken;
			param.pushRegistrationId = pushRegistrationId;
			param.ralbenorId = ralbenorId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"uuid\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(uuid)));
			sb.Append(",");
			sb.Append("\"accessToken\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(accessToken)));
			sb.Append(",");
			sb.Append("\"pushRegistrationId\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(pushRegistrationId)));
			sb.Append(",");
			sb.Append("\"ralbenorId\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(ralbenorId)));
			sb.Append("}");
			Request(eWWWReqID.PlayerLogin, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Takes no values and appends nothing, so Request gets an empty body and a default struct.
		/// </summary>
		public static void Increase_Friend_Capacity(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Increase_Friend_CapacityParam();
			var sb = new StringBuilder();
			Request(eWWWReqID.PlayerIncrease_Friend_Capacity, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Also sends an empty body, like Increase_Friend_Capacity.
		/// </summary>
		public static void Get_Items(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_ItemsParam();
			var sb = new StringBuilder();
			Request(eWWWReqID.PlayerGet_Items, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Get(Callback callback, GetParam param, eRetry retry = eRetry.None)
		{
			Get(callback, param.playerId, retry, null);
		}
		/// <summary>
		/// Unlike Get_Specialities, playerId is a string here. It is escaped and sent quoted, so
		/// the same id 42 appears as "42" rather than 42.
		/// </summary>
		public static void Get(Callback callback, string playerId, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new GetParam();
			param.playerId = playerId;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"playerId\":");
			sb.Append(string.Format("\"{0}\"",
				GameServer.escapeSpecialChars(playerId)));
			sb.Append("}");
			Request(eWWWReqID.PlayerGet, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Another call with an empty body and no struct overload.
		/// </summary>
		public static void Increase_Deck_Capacity(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Increase_Deck_CapacityParam();
			var sb = new StringBuilder();
			Request(eWWWReqID.PlayerIncrease_Deck_Capacity, sb.ToString(), param, callback, retry, silent_errors);
		}
		public static void Tutorial_Progress(Callback callback, Tutorial_ProgressParam param, eRetry retry = eRetry.None)
		{
			// The fields are passed in the order the other overload declares: flag1, flag3, flag2,
			// flag7, flag6, flag4, flag8, flag5. Reordering them into numeric order here would
			// silently move values onto different keys.
			Tutorial_Progress(callback, param.flag1, param.flag3, param.flag2, param.flag7, param.flag6, param.flag4, param.flag8, param.flag5, retry, null);
		}
		/// <summary>
		/// Keys are written in the same non-numeric order as the parameters. Each flag lands under
		/// its own key whatever position it takes. For example, calling with (1,0,1,0,0,0,0,0) puts
		/// 1 under flag1 and 1 under flag2, the third argument.
		/// </summary>
		public static void Tutorial_Progress(Callback callback, int flag1, int flag3, int flag2, int flag7, int flag6, int flag4, int flag8, int flag5, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Tutorial_ProgressParam();
			param.flag1 = flag1;
			param.flag3 = flag3;
			param.flag2 = flag2;
			param.flag7 = flag7;
			param.flag6 = flag6;
			param.flag4 = flag4;
			param.flag8 = flag8;
			param.flag5 = flag5;
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append("\"flag1\":");
			sb.Append(flag1);
			sb.Append(",");
			sb.Append("\"flag3\":");
			sb.Append(flag3);
			sb.Append(",");
			sb.Append("\"flag2\":");
			sb.Append(flag2);
			sb.Append(",");
			sb.Append("\"flag7\":");
			sb.Append(flag7);
			sb.Append(",");
			sb.Append("\"flag6\":");
			sb.Append(flag6);
			sb.Append(",");
			sb.Append("\"flag4\":");
			sb.Append(flag4);
			sb.Append(",");
			sb.Append("\"flag8\":");
			sb.Append(flag8);
			sb.Append(",");
			sb.Append("\"flag5\":");
			sb.Append(flag5);
			sb.Append("}");
			Request(eWWWReqID.PlayerTutorial_Progress, sb.ToString(), param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Takes no values and sends an empty body with a default Get_BuildingsParam.
		/// </summary>
		public static void Get_Buildings(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null)
		{
			var param = new Get_BuildingsParam();
			var sb = new StringBuilder();
			Request(eWWWReqID.PlayerGet_Buildings, sb.ToString(), param, callback, retry, silent_errors);
		}
	}
}
