/*
 * Builds client calls for game server endpoints, grouped into nested classes for the player,
 * present box, promotion codes, rankings, a sample echo and location call, and search. Most
 * endpoints have two overloads. One takes a ...Param struct and forwards its fields. The other
 * takes the values directly, copies them into a fresh Param struct, writes a JSON object by string
 * concatenation, and hands the request ID, JSON text, struct, callback, retry mode and silent
 * error list to GameServer.Request. Endpoints with no arguments skip the JSON and send an empty
 * string body. No method here keeps state between calls.
 */
using UnityEngine;
using RDHTypes;
public static partial class GameServer
{
	public static partial class Player
	{
		/// <summary>
		/// Takes no arguments. The Param struct is created with its dummy field left at 0, and the
		/// body is string.Empty, not "{}". retry defaults to DialogCancel and silent_errors to
		/// null; both reach Request unchanged.
		/// </summary>
		public static void Increase_Commander_Capacity(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Increase_Commander_CapacityParam param = new Increase_Commander_CapacityParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.PlayerIncrease_Commander_Capacity, request, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Same no-argument shape as Increase_Commander_Capacity, with only the request ID
		/// different. Increase_Building_Storage_Capacity_Multi is the variant that sends an amount.
		/// </summary>
		public static void Increase_Building_Storage_Capacity(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Increase_Building_Storage_CapacityParam param = new Increase_Building_Storage_CapacityParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.PlayerIncrease_Building_Storage_Capacity, request, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Unpacks all nine SignupParam fields, in declaration order, into the expanded overload.
		/// This overload has no silent_errors parameter, so calls made through it always pass null
		/// for that list.
		/// </summary>
		public static void Signup(GameServer.Callback callback,
		                     SignupParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Signup (callback, param.accessToken, param.name, param.location, param.devicePlatform, param.uuid, param.ralbenorId, param.invitationId, param.pushRegistrationId, param.gender, retry);
		}

		/// <summary>
		/// Expanded Signup: fills a SignupParam, writes the JSON body from the same values, then
		/// calls Request with PlayerSignup.
		/// </summary>
		public static void Signup(GameServer.Callback callback,
		                     string accessToken,
		                     string name,
		                     int location,
		                     int devicePlatform,
		                     string uuid,
		                     string ralbenorId,
		                     string invitationId,
		                     string pushRegistrationId,
		                     int gender,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			// The struct mirrors the arguments so Request receives the typed values alongside the
			// JSON text. Because param is a struct passed without ref, Request works on its own
			// copy of these fields.
			SignupParam param = new SignupParam ();
			param.accessToken = accessToken;
			param.name = name;
			param.location = location;
			param.devicePlatform = devicePlatform;
			param.uuid = uuid;
			param.ralbenorId = ralbenorId;
			param.invitationId = invitationId;
			param.pushRegistrationId = pushRegistrationId;
			param.gender = gender;

			// String values are wrapped in double quotes after going through escapeSpecialChars;
			// int values are appended unquoted in their default string form. Keys follow the
			// parameter order, e.g. location 3, devicePlatform 1 and gender 2 give
			// ,"location":3,"devicePlatform":1, and the body ends ,"gender":2}.
			string request = string.Empty;
			request += "{";
			// The first key has no leading comma, and every later key starts with one. A new field
			// therefore needs its own ,"key": fragment, or the resulting JSON is malformed.
			request += "\"accessToken\":";
			request += "\"" + escapeSpecialChars (accessToken) + "\"";
			request += ",\"name\":";
			request += "\"" + escapeSpecialChars (name) + "\"";
			request += ",\"location\":";
			request += location;
			request += ",\"devicePlatform\":";
			request += devicePlatform;
			request += ",\"uuid\":";
			request += "\"" + escapeSpecialChars (uuid) + "\"";
			request += ",\"ralbenorId\":";
			request += "\"" + escapeSpecialChars (ralbenorId) + "\"";
			request += ",\"invitationId\":";
			request += "\"" + escapeSpecialChars (invitationId) + "\"";
			request += ",\"pushRegistrationId\":";
			request += "\"" + escapeSpecialChars (pushRegistrationId) + "\"";
			request += ",\"gender\":";
			request += gender;
			request += "}";

			// Request receives the request ID, the body text and the struct, together with
			// callback, retry and silent_errors exactly as the caller passed them.
			GameServer.Request (GameServer.eWWWReqID.PlayerSignup, request, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Holds the same nine values as the expanded Signup arguments. The struct overload reads
		/// them back field by field, so a field added here must also be added to that forwarding
		/// call and to the JSON body.
		/// </summary>
		public struct SignupParam {
			public string accessToken;
			public string name;
			public int location;
			public int devicePlatform;
			public string uuid;
			public string ralbenorId;
			public string invitationId;
			public string pushRegistrationId;
			public int gender;
		}
		/// <summary>
		/// No-argument call: Get_AllParam with dummy at 0 and an empty body, sent under
		/// PlayerGet_All.
		/// </summary>
		public static void Get_All(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_AllParam param = new Get_AllParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.PlayerGet_All, request, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Forwards the single side field to the expanded overload; silent_errors stays at its null
		/// default.
		/// </summary>
		public static void Change_Side(GameServer.Callback callback,
		                     Change_SideParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Change_Side (callback, param.side, retry);
		}

		/// <summary>
		/// Sends side unquoted, so side 2 gives {"side":2}. No range check happens here, and any
		/// int is sent as given.
		/// </summary>
		public static void Change_Side(GameServer.Callback callback,
		                     int side,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Change_SideParam param = new Change_SideParam ();
			param.side = side;

			string request = string.Empty;
			request += "{";
			request += "\"side\":";
			request += side;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PlayerChange_Side, request, param, callback, retry, silent_errors);
		}
		public struct Change_SideParam {
			public int side;
		}
		/// <summary>
		/// Forwards pushRegistrationId and retry only, so silent_errors takes its null default.
		/// </summary>
		public static void Set_Push_Notification(GameServer.Callback callback,
		                     Set_Push_NotificationParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Set_Push_Notification (callback, param.pushRegistrationId, retry);
		}

		/// <summary>
		/// Sends one quoted, escaped string, e.g. {"pushRegistrationId":"..."}. Signup sends the
		/// same key as part of its larger body.
		/// </summary>
		public static void Set_Push_Notification(GameServer.Callback callback,
		                     string pushRegistrationId,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Set_Push_NotificationParam param = new Set_Push_NotificationParam ();
			param.pushRegistrationId = pushRegistrationId;

			string request = string.Empty;
			request += "{";
			request += "\"pushRegistrationId\":";
			request += "\"" + escapeSpecialChars (pushRegistrationId) + "\"";
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PlayerSet_Push_Notification, request, param, callback, retry, silent_errors);
		}
		public struct Set_Push_NotificationParam {
			public string pushRegistrationId;
		}
		/// <summary>
		/// Forwards the data string to the expanded Save overload.
		/// </summary>
		public static void Save(GameServer.Callback callback,
		                     SaveParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Save (callback, param.data, retry);
		}

		/// <summary>
		/// data is sent as a JSON string value, not as nested JSON. Any text the caller passes,
		/// including JSON text of its own, is escaped and quoted as a single string under "data".
		/// </summary>
		public static void Save(GameServer.Callback callback,
		                     string data,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			SaveParam param = new SaveParam ();
			param.data = data;

			string request = string.Empty;
			request += "{";
			request += "\"data\":";
			request += "\"" + escapeSpecialChars (data) + "\"";
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PlayerSave, request, param, callback, retry, silent_errors);
		}
		public struct SaveParam {
			public string data;
		}
		/// <summary>
		/// Forwards the seven Set_AllParam fields in the expanded overload's order: selectedTownCd,
		/// gender, zeni, bldgStorage, food, location, town. Five of them are ints, so a swapped
		/// pair would still compile and send the wrong values.
		/// </summary>
		public static void Set_All(GameServer.Callback callback,
		                     Set_AllParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Set_All (callback, param.selectedTownCd, param.gender, param.zeni, param.bldgStorage, param.food, param.location, param.town, retry);
		}

		/// <summary>
		/// Uses two encodings. Scalar ints are appended directly, while the two arrays are
		/// serialized with LitJson.JsonMapper.ToJson and inserted as raw JSON. For example,
		/// bldgStorage {10, 20} becomes "bldgStorage":[10,20], and town becomes whatever JSON array
		/// LitJson writes for the TownData elements.
		/// </summary>
		public static void Set_All(GameServer.Callback callback,
		                     int selectedTownCd,
		                     int gender,
		                     int zeni,
		                     int[] bldgStorage,
		                     int food,
		                     int location,
		                     TownData[] town,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Set_AllParam param = new Set_AllParam ();
			param.selectedTownCd = selectedTownCd;
			param.gender = gender;
			param.zeni = zeni;
			// Arrays are reference types, so param holds the caller's bldgStorage and town arrays
			// themselves, not copies of them.
			param.bldgStorage = bldgStorage;
			param.food = food;
			param.location = location;
			param.town = town;

			string request = string.Empty;
			request += "{";
			request += "\"selectedTownCd\":";
			request += selectedTownCd;
			request += ",\"gender\":";
			request += gender;
			request += ",\"zeni\":";
			request += zeni;
			request += ",\"bldgStorage\":";
			request += LitJson.JsonMapper.ToJson(bldgStorage);
			request += ",\"food\":";
			request += food;
			request += ",\"location\":";
			request += location;
			request += ",\"town\":";
			request += LitJson.JsonMapper.ToJson(town);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PlayerSet_All, request, param, callback, retry, silent_errors);
		}
		public struct Set_AllParam {
			public int selectedTownCd;
			public int gender;
			public int zeni;
			public int[] bldgStorage;
			public int food;
			public int location;
			public TownData[] town;
		}
		/// <summary>
		/// No-argument call sent under PlayerIncrease_Town_Capacity with an empty body and a
		/// default Increase_Town_CapacityParam.
		/// </summary>
		public static void Increase_Town_Capacity(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Increase_Town_CapacityParam param = new Increase_Town_CapacityParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.PlayerIncrease_Town_Capacity, request, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// No-argument call sent under PlayerLoad. Its counterpart Save sends a data string, while
		/// this one sends an empty body.
		/// </summary>
		public static void Load(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			LoadParam param = new LoadParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.PlayerLoad, request, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Forwards extraCapacity to the expanded overload; silent_errors stays null.
		/// </summary>
		public static void Increase_Building_Storage_Capacity_Multi(GameServer.Callback callback,
		                     Increase_Building_Storage_Capacity_MultiParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Increase_Building_Storage_Capacity_Multi (callback, param.extraCapacity, retry);
		}

		/// <summary>
		/// Unlike Increase_Building_Storage_Capacity, this call carries an amount, e.g.
		/// extraCapacity 3 gives {"extraCapacity":3}. The value is not checked for sign or size
		/// here.
		/// </summary>
		public static void Increase_Building_Storage_Capacity_Multi(GameServer.Callback callback,
		                     int extraCapacity,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Increase_Building_Storage_Capacity_MultiParam param = new Increase_Building_Storage_Capacity_MultiParam ();
			param.extraCapacity = extraCapacity;

			string request = string.Empty;
			request += "{";
			request += "\"extraCapacity\":";
			request += extraCapacity;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PlayerIncrease_Building_Storage_Capacity_Multi, request, param, callback, retry, silent_errors);
		}
		public struct Increase_Building_Storage_Capacity_MultiParam {
			public int extraCapacity;
		}
		public static void Change_Kind(GameServer.Callback callback,
		                     Change_KindParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Arguments are passed as ralbenorId first and then accessToken. Both are strings, so
			// their order has to match the overload below or the values are silently swapped.
			Change_Kind (callback, param.ralbenorId, param.accessToken, retry);
		}

		/// <summary>
		/// The body lists ralbenorId before accessToken, the same order as the parameters, and both
		/// values are quoted after escapeSpecialChars.
		/// </summary>
		public static void Change_Kind(GameServer.Callback callback,
		                     string ralbenorId,
		                     string accessToken,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Change_KindParam param = new Change_KindParam ();
			param.ralbenorId = ralbenorId;
			param.accessToken = accessToken;

			string request = string.Empty;
			request += "{";
			request += "\"ralbenorId\":";
			request += "\"" + escapeSpecialChars (ralbenorId) + "\"";
			request += ",\"accessToken\":";
			request += "\"" + escapeSpecialChars (accessToken) + "\"";
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PlayerChange_Kind, request, param, callback, retry, silent_errors);
		}
		public struct Change_KindParam {
			public string ralbenorId;
			public string accessToken;
		}
		/// <summary>
		/// Further Param structs follow the same convention, with one public field per request
		/// value. Structs whose only field is dummy go with calls that send no arguments, and no
		/// method in this file assigns that field, so it stays 0.
		/// </summary>
		public struct Enter_Invitation_CodeParam {
			public string code;
		}
		public struct ExchangeParam {
			public int kome;
			public int sec;
			public int zeni;
			public int ryo;
		}
		public struct GetParam {
			public string playerId;
		}
		/// <summary>
		/// Get_All passes this struct to Request with dummy unset.
		/// </summary>
		public struct Get_AllParam {
			public int dummy;
		}
		public struct Get_BuildingsParam {
			public int dummy;
		}
		public struct Get_ItemsParam {
			public int dummy;
		}
		public struct Get_SpecialitiesParam {
			public int playerId;
		}
		public struct Increase_Building_Storage_CapacityParam {
			public int dummy;
		}
		public struct Increase_Commander_CapacityParam {
			public int dummy;
		}
		public struct Increase_Deck_CapacityParam {
			public int dummy;
		}
		public struct Increase_Friend_CapacityParam {
			public int dummy;
		}
		public struct Increase_Town_CapacityParam {
			public int dummy;
		}
		public struct LoadParam {
			public int dummy;
		}
		public struct LoginParam {
			public string uuid;
			public string accessToken;
			public string pushRegistrationId;
			public string ralbenorId;
		}
		public struct SetParam {
			public string name;
			public int gender;
			public int zeni;
			public int food;
			public int location;
		}
		/// <summary>
		/// The fields are declared out of numeric order (flag1, flag3, flag2, flag7, flag6, flag4,
		/// flag8, flag5). Access by name is unaffected; only code that depends on declaration order
		/// sees this sequence.
		/// </summary>
		public struct Tutorial_ProgressParam {
			public int flag1;
			public int flag3;
			public int flag2;
			public int flag7;
			public int flag6;
			public int flag4;
			public int flag8;
			public int flag5;
		}
	}
	/// <summary>
	/// Present box calls: a paged list query, and taking either one entry or several entries by id.
	/// </summary>
	public static class Present_Box
	{
		public static void Get_List(GameServer.Callback callback,
		                     Get_ListParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards kind, limit and offset in that order. All three are ints, so this order
			// must match the expanded overload's parameter list.
			Get_List (callback, param.kind, param.limit, param.offset, retry);
		}

		/// <summary>
		/// Sends all three values as unquoted ints without validation, e.g. kind 0, limit 20 and
		/// offset 40 give {"kind":0,"limit":20,"offset":40}. Fetching another page means calling
		/// again with a different offset.
		/// </summary>
		public static void Get_List(GameServer.Callback callback,
		                     int kind,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_ListParam param = new Get_ListParam ();
			param.kind = kind;
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"kind\":";
			request += kind;
			request += ",\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.Present_BoxGet_List, request, param, callback, retry, silent_errors);
		}
		public struct Get_ListParam {
			public int kind;
			public int limit;
			public int offset;
		}
		public static void Take_Many(GameServer.Callback callback,
		                     Take_ManyParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards the ids array as is, without copying it.
			Take_Many (callback, param.ids, retry);
		}

		/// <summary>
		/// ids goes through LitJson.JsonMapper.ToJson, so {4, 7} is sent as {"ids":[4,7]} and an
		/// empty array as {"ids":[]}.
		/// </summary>
		public static void Take_Many(GameServer.Callback callback,
		                     int[] ids,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Take_ManyParam param = new Take_ManyParam ();
			param.ids = ids;

			string request = string.Empty;
			request += "{";
			request += "\"ids\":";
			request += LitJson.JsonMapper.ToJson(ids);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.Present_BoxTake_Many, request, param, callback, retry, silent_errors);
		}
		public struct Take_ManyParam {
			public int[] ids;
		}
		public static void Take(GameServer.Callback callback,
		                     TakeParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Take (callback, param.id, retry);
		}

		/// <summary>
		/// Single-entry form of Take_Many under its own request ID: id 4 gives {"id":4}.
		/// </summary>
		public static void Take(GameServer.Callback callback,
		                     int id,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			TakeParam param = new TakeParam ();
			param.id = id;

			string request = string.Empty;
			request += "{";
			request += "\"id\":";
			request += id;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.Present_BoxTake, request, param, callback, retry, silent_errors);
		}
		public struct TakeParam {
			public int id;
		}
	}
	/// <summary>
	/// Promotion calls: a single endpoint that submits a code string.
	/// </summary>
	public static class Promotion
	{
		public static void Enter_Code(GameServer.Callback callback,
		                     Enter_CodeParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Enter_Code (callback, param.code, retry);
		}

		/// <summary>
		/// The code is sent as a quoted string after escapeSpecialChars, e.g. {"code":"..."}, under
		/// PromotionEnter_Code.
		/// </summary>
		public static void Enter_Code(GameServer.Callback callback,
		                     string code,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Enter_CodeParam param = new Enter_CodeParam ();
			param.code = code;

			string request = string.Empty;
			request += "{";
			request += "\"code\":";
			request += "\"" + escapeSpecialChars (code) + "\"";
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.PromotionEnter_Code, request, param, callback, retry, silent_errors);
		}
		public struct Enter_CodeParam {
			public string code;
		}
	}
	/// <summary>
	/// Every ranking query sends limit and offset, and Get_Daily_Battle_Ranking adds a leading
	/// type. The methods otherwise differ only in request ID and struct type, so a change to the
	/// body layout must be repeated in each one.
	/// </summary>
	public static class Ranking
	{
		public static void Get_Daily_Visitor_Ranking(GameServer.Callback callback,
		                     Get_Daily_Visitor_RankingParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Daily_Visitor_Ranking (callback, param.limit, param.offset, retry);
		}

		/// <summary>
		/// limit 50 and offset 100 give {"limit":50,"offset":100}. Neither value is checked here.
		/// </summary>
		public static void Get_Daily_Visitor_Ranking(GameServer.Callback callback,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Daily_Visitor_RankingParam param = new Get_Daily_Visitor_RankingParam ();
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.RankingGet_Daily_Visitor_Ranking, request, param, callback, retry, silent_errors);
		}
		public struct Get_Daily_Visitor_RankingParam {
			public int limit;
			public int offset;
		}
		/// <summary>
		/// Struct overload for the daily speciality ranking; forwards limit, then offset.
		/// </summary>
		public static void Get_Daily_Speciality_Ranking(GameServer.Callback callback,
		                     Get_Daily_Speciality_RankingParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Daily_Speciality_Ranking (callback, param.limit, param.offset, retry);
		}

		/// <summary>
		/// Same body as Get_Daily_Visitor_Ranking; only the request ID and struct type differ.
		/// </summary>
		public static void Get_Daily_Speciality_Ranking(GameServer.Callback callback,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Daily_Speciality_RankingParam param = new Get_Daily_Speciality_RankingParam ();
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.RankingGet_Daily_Speciality_Ranking, request, param, callback, retry, silent_errors);
		}
		public struct Get_Daily_Speciality_RankingParam {
			public int limit;
			public int offset;
		}
		public static void Get_Daily_Movement_Ranking(GameServer.Callback callback,
		                     Get_Daily_Movement_RankingParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Daily_Movement_Ranking (callback, param.limit, param.offset, retry);
		}

		/// <summary>
		/// Same limit/offset body, sent under RankingGet_Daily_Movement_Ranking.
		/// </summary>
		public static void Get_Daily_Movement_Ranking(GameServer.Callback callback,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Daily_Movement_RankingParam param = new Get_Daily_Movement_RankingParam ();
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.RankingGet_Daily_Movement_Ranking, request, param, callback, retry, silent_errors);
		}
		public struct Get_Daily_Movement_RankingParam {
			public int limit;
			public int offset;
		}
		public static void Get_Total_Movement_Ranking(GameServer.Callback callback,
		                     Get_Total_Movement_RankingParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Total_Movement_Ranking (callback, param.limit, param.offset, retry);
		}

		/// <summary>
		/// Same limit/offset body. Only the request ID separates this total ranking from the daily
		/// movement ranking.
		/// </summary>
		public static void Get_Total_Movement_Ranking(GameServer.Callback callback,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Total_Movement_RankingParam param = new Get_Total_Movement_RankingParam ();
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.RankingGet_Total_Movement_Ranking, request, param, callback, retry, silent_errors);
		}
		public struct Get_Total_Movement_RankingParam {
			public int limit;
			public int offset;
		}
		public static void Get_Daily_Battle_Ranking(GameServer.Callback callback,
		                     Get_Daily_Battle_RankingParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards type, limit and offset in that order. All three are ints, so a reordering
			// here would compile and send the wrong values.
			Get_Daily_Battle_Ranking (callback, param.type, param.limit, param.offset, retry);
		}

		/// <summary>
		/// type comes first in both the parameters and the body: type 1, limit 10 and offset 0 give
		/// {"type":1,"limit":10,"offset":0}.
		/// </summary>
		public static void Get_Daily_Battle_Ranking(GameServer.Callback callback,
		                     int type,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Daily_Battle_RankingParam param = new Get_Daily_Battle_RankingParam ();
			param.type = type;
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"type\":";
			request += type;
			request += ",\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.RankingGet_Daily_Battle_Ranking, request, param, callback, retry, silent_errors);
		}
		public struct Get_Daily_Battle_RankingParam {
			public int type;
			public int limit;
			public int offset;
		}
		public static void Get_Daily_Like_Ranking(GameServer.Callback callback,
		                     Get_Daily_Like_RankingParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Daily_Like_Ranking (callback, param.limit, param.offset, retry);
		}

		/// <summary>
		/// Same limit/offset body, sent under RankingGet_Daily_Like_Ranking.
		/// </summary>
		public static void Get_Daily_Like_Ranking(GameServer.Callback callback,
		                     int limit,
		                     int offset,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Daily_Like_RankingParam param = new Get_Daily_Like_RankingParam ();
			param.limit = limit;
			param.offset = offset;

			string request = string.Empty;
			request += "{";
			request += "\"limit\":";
			request += limit;
			request += ",\"offset\":";
			request += offset;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.RankingGet_Daily_Like_Ranking, request, param, callback, retry, silent_errors);
		}
		public struct Get_Daily_Like_RankingParam {
			public int limit;
			public int offset;
		}
	}
	/// <summary>
	/// Sample calls: one sends a text message, the other a pair of coordinates.
	/// </summary>
	public static class Sample
	{
		public static void Echo_Message(GameServer.Callback callback,
		                     Echo_MessageParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Echo_Message (callback, param.message, retry);
		}

		/// <summary>
		/// Sends a single escaped, quoted string under "message".
		/// </summary>
		public static void Echo_Message(GameServer.Callback callback,
		                     string message,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Echo_MessageParam param = new Echo_MessageParam ();
			param.message = message;

			string request = string.Empty;
			request += "{";
			request += "\"message\":";
			request += "\"" + escapeSpecialChars (message) + "\"";
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SampleEcho_Message, request, param, callback, retry, silent_errors);
		}
		public struct Echo_MessageParam {
			public string message;
		}
		public static void Whereis(GameServer.Callback callback,
		                     WhereisParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Whereis (callback, param.lat, param.lng, retry);
		}

		/// <summary>
		/// lat and lng are floats appended unquoted in their default string form, lat first and
		/// then lng.
		/// </summary>
		public static void Whereis(GameServer.Callback callback,
		                     float lat,
		                     float lng,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			WhereisParam param = new WhereisParam ();
			param.lat = lat;
			param.lng = lng;

			string request = string.Empty;
			request += "{";
			request += "\"lat\":";
			request += lat;
			request += ",\"lng\":";
			request += lng;
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SampleWhereis, request, param, callback, retry, silent_errors);
		}
		public struct WhereisParam {
			public float lat;
			public float lng;
		}
	}
	public static partial class Search
	{
		/// <summary>
		/// Forwards startData to the expanded Start overload, with silent_errors left at null.
		/// </summary>
		public static void Start(GameServer.Callback callback,
		                     StartParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Start (callback, param.startData, retry);
		}

		/// <summary>
		/// Serializes the whole SearchStartData with LitJson.JsonMapper.ToJson and nests the result
		/// as raw JSON under "startData". The object's shape is whatever LitJson writes for that
		/// type.
		/// </summary>
		public static void Start(GameServer.Callback callback,
		                     RDHTypes.SearchStartData startData,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			StartParam param = new StartParam ();
			param.startData = startData;

			string request = string.Empty;
			request += "{";
			request += "\"startData\":";
			request += LitJson.JsonMapper.ToJson(startData);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SearchStart, request, param, callback, retry, silent_errors);
		}
		public static void Get_Status(GameServer.Callback callback,
		                     Get_StatusParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Status (callback, param.startData, retry);
		}

		/// <summary>
		/// Sends the same {"startData":...} body as Start. Only the SearchGet_Status request ID
		/// tells this call apart.
		/// </summary>
		public static void Get_Status(GameServer.Callback callback,
		                     RDHTypes.SearchStartData startData,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_StatusParam param = new Get_StatusParam ();
			param.startData = startData;

			string request = string.Empty;
			request += "{";
			request += "\"startData\":";
			request += LitJson.JsonMapper.ToJson(startData);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SearchGet_Status, request, param, callback, retry, silent_errors);
		}
		public static void Force_Clear(GameServer.Callback callback,
		                     Force_ClearParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Force_Clear (callback, param.startData, retry);
		}

		/// <summary>
		/// Same startData body as Start and Get_Status, sent under SearchForce_Clear.
		/// </summary>
		public static void Force_Clear(GameServer.Callback callback,
		                     RDHTypes.SearchStartData startData,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Force_ClearParam param = new Force_ClearParam ();
			param.startData = startData;

			string request = string.Empty;
			request += "{";
			request += "\"startData\":";
			request += LitJson.JsonMapper.ToJson(startData);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SearchForce_Clear, request, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Takes no startData. Like the other no-argument calls, it sends an empty string body with
		/// a default Param struct.
		/// </summary>
		public static void Get_Status_List(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_Status_ListParam param = new Get_Status_ListParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.SearchGet_Status_List, request, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Also takes no arguments and sends an empty body, under SearchGet_Histories.
		/// </summary>
		public static void Get_Histories(GameServer.Callback callback,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_HistoriesParam param = new Get_HistoriesParam ();
			string request = string.Empty;

			GameServer.Request (GameServer.eWWWReqID.SearchGet_Histories, request, param, callback, retry, silent_errors);
		}

		public static void Get_Reward(GameServer.Callback callback,
		                     Get_RewardParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Get_Reward (callback, param.startData, retry);
		}

		/// <summary>
		/// Same startData body, sent under SearchGet_Reward, so the caller supplies the
		/// SearchStartData the reward request refers to.
		/// </summary>
		public static void Get_Reward(GameServer.Callback callback,
		                     RDHTypes.SearchStartData startData,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			Get_RewardParam param = new Get_RewardParam ();
			param.startData = startData;

			string request = string.Empty;
			request += "{";
			request += "\"startData\":";
			request += LitJson.JsonMapper.ToJson(startData);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SearchGet_Reward, request, param, callback, retry, silent_errors);
		}
		public static void Cont(GameServer.Callback callback,
		                     ContParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Cont (callback, param.startData, retry);
		}

		/// <summary>
		/// Same startData body, sent under SearchCont.
		/// </summary>
		public static void Cont(GameServer.Callback callback,
		                     RDHTypes.SearchStartData startData,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			ContParam param = new ContParam ();
			param.startData = startData;

			string request = string.Empty;
			request += "{";
			request += "\"startData\":";
			request += LitJson.JsonMapper.ToJson(startData);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SearchCont, request, param, callback, retry, silent_errors);
		}
		public static void Proceed(GameServer.Callback callback,
		                     ProceedParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Proceed (callback, param.startData, retry);
		}

		/// <summary>
		/// Same startData body, sent under SearchProceed.
		/// </summary>
		public static void Proceed(GameServer.Callback callback,
		                     RDHTypes.SearchStartData startData,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel,
		                     System.Collections.Generic.List<GameServer.eResult> silent_errors = null)
		{
			ProceedParam param = new ProceedParam ();
			param.startData = startData;

			string request = string.Empty;
			request += "{";
			request += "\"startData\":";
			request += LitJson.JsonMapper.ToJson(startData);
			request += "}";

			GameServer.Request (GameServer.eWWWReqID.SearchProceed, request, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Forwards startData and retry to the expanded Abort overload, which therefore receives
		/// its default silent_errors, matching the other Search struct overloads.
		/// </summary>
		public static void Abort(GameServer.Callback callback,
		                     AbortParam param,
		                     GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Abort (callback, param.startData, retry);
		}
	}
}
