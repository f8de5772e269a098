/*
 * Builds the client's search, shop and town requests to the game server, and declares the
 * delegate, request record and shared enums they use. Each sending method copies its arguments
 * into a matching Param struct, writes the same values into a hand-built JSON object string, and
 * passes both to Request. Request also receives an eWWWReqID, the caller's Callback, an eRetry
 * mode and an optional list of eResult codes. Every overload that takes a Param struct unpacks its
 * fields into the argument form and passes null for that list. Calls with no arguments send an
 * empty string instead of a JSON object.
 */
using System;
using System.Collections.Generic;

public static partial class GameServer {
	public static partial class Search {
		/// <summary>
		/// Payload that Abort hands to Request. Abort fills it with the same startData it
		/// serializes into the JSON body, so the struct and the string describe one request.
		/// </summary>
		public struct AbortParam {
			public RDHTypes.SearchStartData startData;
		}
		/// <summary>
		/// Sends SearchAbort with the body {"startData": &lt;serialized startData&gt;}. The
		/// silent_errors list is handed to Request unchanged, and a null list is the default.
		/// </summary>
		public static void Abort(Callback callback, RDHTypes.SearchStartData startData, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new AbortParam();
			param.startData = startData;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"startData\":";
			// JsonMapper.ToJson produces the nested object text, which is spliced in without
			// quotes. The key is therefore followed directly by structured JSON and not by a
			// string value.
			jsonstr += JsonMapper.ToJson(startData);
			jsonstr += "}";
			Request(eWWWReqID.SearchAbort, jsonstr, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Like AbortParam, this struct holds a single startData field.
		/// </summary>
		public struct ContParam {
			public RDHTypes.SearchStartData startData;
		}
		public struct Force_ClearParam {
			public RDHTypes.SearchStartData startData;
		}
		public struct Get_HistoriesParam {
			/// <summary>
			/// This is the struct's only member and the only value it carries.
			/// </summary>
			public int dummy;
		}
		public struct Get_RewardParam {
			public RDHTypes.SearchStartData startData;
		}
		public struct Get_StatusParam {
			public RDHTypes.SearchStartData startData;
		}
		public struct Get_Status_ListParam {
			public int dummy;
		}
		/// <summary>
		/// Both fields are ints, and Post writes them as bare JSON numbers.
		/// </summary>
		public struct PostParam {
			public int search_id;
			public int sns_post;
		}
		public struct ProceedParam {
			public RDHTypes.SearchStartData startData;
		}
		public struct RetireParam {
			public RDHTypes.SearchStartData startData;
		}
		/// <summary>
		/// Forwards param.startData and fixes silent_errors to null. A caller that needs to
		/// suppress specific eResult codes must call the argument form below instead.
		/// </summary>
		public static void Retire(Callback callback, RetireParam param, eRetry retry = eRetry.None) {
			Retire(callback, param.startData, retry, null);
		}
		/// <summary>
		/// Sends SearchRetire with the body {"startData": &lt;serialized startData&gt;}. It builds
		/// the body exactly as Abort and Skip do; only the request id and the Param struct type
		/// differ.
		/// </summary>
		public static void Retire(Callback callback, RDHTypes.SearchStartData startData, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new RetireParam();
			param.startData = startData;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"startData\":";
			jsonstr += JsonMapper.ToJson(startData);
			jsonstr += "}";
			Request(eWWWReqID.SearchRetire, jsonstr, param, callback, retry, silent_errors);
		}

		public struct SkipParam {
			public RDHTypes.SearchStartData startData;
		}
		/// <summary>
		/// Forwards param.startData with a null silent_errors list, so this form cannot suppress
		/// any result codes.
		/// </summary>
		public static void Skip(Callback callback, SkipParam param, eRetry retry = eRetry.None) {
			Skip(callback, param.startData, retry, null);
		}
		/// <summary>
		/// Sends SearchSkip with the same single-key startData body as Abort and Retire.
		/// </summary>
		public static void Skip(Callback callback, RDHTypes.SearchStartData startData, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new SkipParam();
			param.startData = startData;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"startData\":";
			jsonstr += JsonMapper.ToJson(startData);
			jsonstr += "}";
			Request(eWWWReqID.SearchSkip, jsonstr, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Holds only startData, matching the other search payloads.
		/// </summary>
		public struct StartParam {
			public RDHTypes.SearchStartData startData;
		}
		/// <summary>
		/// Unpacks search_id and sns_post in that order and passes null for silent_errors.
		/// </summary>
		public static void Post(Callback callback, PostParam param, eRetry retry = eRetry.None) {
			Post(callback, param.search_id, param.sns_post, retry, null);
		}
		/// <summary>
		/// Sends SearchPost. For example, search_id 7 and sns_post 1 produce
		/// {"search_id":7,"sns_post":1}. The comma belongs to the literal that opens the second
		/// key, so keys must keep this order when one is added or removed.
		/// </summary>
		public static void Post(Callback callback, int search_id, int sns_post, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new PostParam();
			param.search_id = search_id;
			param.sns_post = sns_post;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"search_id\":";
			// The int is written as its ToString text without quotes, so the server receives a
			// JSON number rather than a string.
			jsonstr += search_id.ToString();
			jsonstr += ",\"sns_post\":";
			jsonstr += sns_post.ToString();
			jsonstr += "}";
			Request(eWWWReqID.SearchPost, jsonstr, param, callback, retry, silent_errors);
		}
	}
	/// <summary>
	/// In these shop calls, string arguments are passed through escapeSpecialChars and wrapped in
	/// double quotes, while int arguments are written bare. Three of the calls send no arguments at
	/// all.
	/// </summary>
	public static class Shop {
		public struct Consume_Ryo_StartParam {
			public int dummy;
		}
		/// <summary>
		/// Payload for Finish_Ryo_Consumption. Three fields are ints, and transactionId is the only
		/// string, so it is the only quoted value in the body.
		/// </summary>
		public struct Finish_Ryo_ConsumptionParam {
			public int ryo;
			public int subId;
			public string transactionId;
			public int usageId;
		}
		public struct Get_ListParam {
			public int dummy;
		}
		public struct Get_PayloadParam {
			public int dummy;
		}
		/// <summary>
		/// productId is sent as a quoted string and platform as a bare number.
		/// </summary>
		public struct Prepare_PurchaseParam {
			public string productId;
			public int platform;
		}
		/// <summary>
		/// Holds the single receipt string that Purchase_At_App_Store quotes into its body.
		/// </summary>
		public struct Purchase_At_App_StoreParam {
			public string receipt;
		}
		/// <summary>
		/// Forwards param.receipt with a null silent_errors list.
		/// </summary>
		public static void Purchase_At_App_Store(Callback callback, Purchase_At_App_StoreParam param, eRetry retry = eRetry.None) {
			Purchase_At_App_Store(callback, param.receipt, retry, null);
		}
		/// <summary>
		/// Sends ShopPurchase_At_App_Store with the body {"receipt":"&lt;escaped receipt&gt;"}. The
		/// JSON wrapper around the receipt is fixed, and only the receipt text varies.
		/// </summary>
		public static void Purchase_At_App_Store(Callback callback, string receipt, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Purchase_At_App_StoreParam();
			param.receipt = receipt;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"receipt\":";
			// The quotes are added here, not by escapeSpecialChars. Its result is placed between
			// them exactly as returned, so it must already be valid JSON string content.
			jsonstr += "\"" + escapeSpecialChars(receipt) + "\"";
			jsonstr += "}";
			Request(eWWWReqID.ShopPurchase_At_App_Store, jsonstr, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Holds the two strings that Purchase_At_Google_Play writes into its body, both escaped
		/// and quoted.
		/// </summary>
		public struct Purchase_At_Google_PlayParam {
			public string productId;
			public string purchaseToken;
		}
		/// <summary>
		/// Forwards productId and purchaseToken in that order with a null silent_errors list.
		/// </summary>
		public static void Purchase_At_Google_Play(Callback callback, Purchase_At_Google_PlayParam param, eRetry retry = eRetry.None) {
			Purchase_At_Google_Play(callback, param.productId, param.purchaseToken, retry, null);
		}
		/// <summary>
		/// Sends ShopPurchase_At_Google_Play with productId first and purchaseToken second. Each
		/// value goes through escapeSpecialChars before it is quoted.
		/// </summary>
		public static void Purchase_At_Google_Play(Callback callback, string productId, string purchaseToken, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Purchase_At_Google_PlayParam();
			param.productId = productId;
			param.purchaseToken = purchaseToken;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"productId\":";
			jsonstr += "\"" + escapeSpecialChars(productId) + "\"";
			jsonstr += ",\"purchaseToken\":";
			jsonstr += "\"" + escapeSpecialChars(purchaseToken) + "\"";
			jsonstr += "}";
			Request(eWWWReqID.ShopPurchase_At_Google_Play, jsonstr, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Sends an empty body string rather than "{}". A default Get_ListParam is still passed, so
		/// Request always receives a param object.
		/// </summary>
		public static void Get_List(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Get_ListParam();
			var jsonstr = string.Empty;
			Request(eWWWReqID.ShopGet_List, jsonstr, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Works the same way as Get_List: an empty body and a default Consume_Ryo_StartParam.
		/// </summary>
		public static void Consume_Ryo_Start(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Consume_Ryo_StartParam();
			var jsonstr = string.Empty;
			Request(eWWWReqID.ShopConsume_Ryo_Start, jsonstr, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Unpacks the four fields in declaration order and passes null for silent_errors.
		/// </summary>
		public static void Finish_Ryo_Consumption(Callback callback, Finish_Ryo_ConsumptionParam param, eRetry retry = eRetry.None) {
			Finish_Ryo_Consumption(callback, param.ryo, param.subId, param.transactionId, param.usageId, retry, null);
		}
		/// <summary>
		/// Sends ShopFinish_Ryo_Consumption with keys in the fixed order ryo, subId, transactionId,
		/// usageId. Given ryo 100, subId 2 and usageId 5, the numeric parts read "ryo":100,
		/// ,"subId":2 and ,"usageId":5, with the quoted transactionId between subId and usageId.
		/// </summary>
		public static void Finish_Ryo_Consumption(Callback callback, int ryo, int subId, string transactionId, int usageId, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Finish_Ryo_ConsumptionParam();
			param.ryo = ryo;
			param.subId = subId;
			param.transactionId = transactionId;
			param.usageId = usageId;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"ryo\":";
			jsonstr += ryo.ToString();
			jsonstr += ",\"subId\":";
			jsonstr += subId.ToString();
			jsonstr += ",\"transactionId\":";
			// transactionId is the only string in this body, so it is the only value that is
			// escaped and quoted.
			jsonstr += "\"" + escapeSpecialChars(transactionId) + "\"";
			jsonstr += ",\"usageId\":";
			jsonstr += usageId.ToString();
			jsonstr += "}";
			Request(eWWWReqID.ShopFinish_Ryo_Consumption, jsonstr, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Sends an empty body string with a default Get_PayloadParam, like the other argument-free
		/// shop calls.
		/// </summary>
		public static void Get_Payload(Callback callback, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Get_PayloadParam();
			var jsonstr = string.Empty;
			Request(eWWWReqID.ShopGet_Payload, jsonstr, param, callback, retry, silent_errors);
		}
		/// <summary>
		/// Forwards productId and platform with a null silent_errors list.
		/// </summary>
		public static void Prepare_Purchase(Callback callback, Prepare_PurchaseParam param, eRetry retry = eRetry.None) {
			Prepare_Purchase(callback, param.productId, param.platform, retry, null);
		}
		/// <summary>
		/// Sends ShopPrepare_Purchase. Its body is the quoted, escaped productId followed by
		/// platform as a number; platform 2, for example, appends ,"platform":2 before the closing
		/// brace.
		/// </summary>
		public static void Prepare_Purchase(Callback callback, string productId, int platform, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new Prepare_PurchaseParam();
			param.productId = productId;
			param.platform = platform;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"productId\":";
			jsonstr += "\"" + escapeSpecialChars(productId) + "\"";
			jsonstr += ",\"platform\":";
			jsonstr += platform.ToString();
			jsonstr += "}";
			Request(eWWWReqID.ShopPrepare_Purchase, jsonstr, param, callback, retry, silent_errors);
		}
	}
	/// <summary>
	/// Town requests. Load and Visit send only numbers, while Save mixes escaped strings with
	/// numbers.
	/// </summary>
	public static class Town {
		public struct LoadParam {
			public int townCd;
		}
		/// <summary>
		/// Forwards param.townCd with a null silent_errors list.
		/// </summary>
		public static void Load(Callback callback, LoadParam param, eRetry retry = eRetry.None) {
			Load(callback, param.townCd, retry, null);
		}
		/// <summary>
		/// Sends TownLoad. For example, townCd 3 produces the body {"townCd":3}.
		/// </summary>
		public static void Load(Callback callback, int townCd, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new LoadParam();
			param.townCd = townCd;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"townCd\":";
			jsonstr += townCd.ToString();
			jsonstr += "}";
			Request(eWWWReqID.TownLoad, jsonstr, param, callback, retry, silent_errors);
		}

		public struct VisitParam {
			public int playerId;
			public int townCd;
		}
		/// <summary>
		/// Unpacks playerId then townCd and passes null for silent_errors.
		/// </summary>
		public static void Visit(Callback callback, VisitParam param, eRetry retry = eRetry.None) {
			Visit(callback, param.playerId, param.townCd, retry, null);
		}
		/// <summary>
		/// Sends TownVisit. For example, playerId 42 and townCd 3 produce
		/// {"playerId":42,"townCd":3}; the key order follows the field order.
		/// </summary>
		public static void Visit(Callback callback, int playerId, int townCd, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new VisitParam();
			param.playerId = playerId;
			param.townCd = townCd;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"playerId\":";
			jsonstr += playerId.ToString();
			jsonstr += ",\"townCd\":";
			jsonstr += townCd.ToString();
			jsonstr += "}";
			Request(eWWWReqID.TownVisit, jsonstr, param, callback, retry, silent_errors);
		}

		// Town
		public struct SaveParam {
			/// <summary>
			/// Sent as an escaped, quoted JSON string.
			/// </summary>
			public string name;
			/// <summary>
			/// Also sent as one escaped string, so even structured text here reaches the server as
			/// a single string value, not as nested JSON.
			/// </summary>
			public string gridData;
			public int townCd;
			public int playersCommanderId;
			public int selectedTownCd;
		}
		/// <summary>
		/// Passes all five fields in declaration order with a null silent_errors list.
		/// </summary>
		public static void Save(Callback callback, SaveParam param, eRetry retry = eRetry.None) {
			Save(callback, param.name, param.gridData, param.townCd, param.playersCommanderId, param.selectedTownCd, retry, null);
		}
		/// <summary>
		/// Sends TownSave with five keys in a fixed order: name, gridData, townCd,
		/// playersCommanderId, selectedTownCd. The first two are escaped and quoted, and the three
		/// ints are written bare.
		/// </summary>
		public static void Save(Callback callback, string name, string gridData, int townCd, int playersCommanderId, int selectedTownCd, eRetry retry = eRetry.None, List<eResult> silent_errors = null) {
			var param = new SaveParam();
			param.name = name;
			param.gridData = gridData;
			param.townCd = townCd;
			param.playersCommanderId = playersCommanderId;
			param.selectedTownCd = selectedTownCd;
			var jsonstr = string.Empty;
			jsonstr += "{";
			jsonstr += "\"name\":";
			jsonstr += "\"" + escapeSpecialChars(name) + "\"";
			jsonstr += ",\"gridData\":";
			// gridData goes through the same escape-and-quote path as name. This is the difference
			// between it and startData, which the search calls splice in as serialized structure.
			jsonstr += "\"" + escapeSpecialChars(gridData) + "\"";
			jsonstr += ",\"townCd\":";
			jsonstr += townCd.ToString();
			jsonstr += ",\"playersCommanderId\":";
			jsonstr += playersCommanderId.ToString();
			jsonstr += ",\"selectedTownCd\":";
			jsonstr += selectedTownCd.ToString();
			jsonstr += "}";
			Request(eWWWReqID.TownSave, jsonstr, param, callback, retry, silent_errors);
		}
	} // public class Town

	/// <summary>
	/// Signature every request method here accepts. It receives an RDHBase when invoked.
	/// </summary>
	public delegate void Callback(RDHBase rd);

	/// <summary>
	/// Bundles the same six pieces that the request methods pass to Request: id, param, the
	/// hand-built JSON in jsonparam, callback, retry and silent_errors.
	/// </summary>
	public struct WWWReq {
		public eWWWReqID id;
		/// <summary>
		/// Typed as object so that any Param struct can be stored here. Assigning a struct to it
		/// boxes a copy, so later changes to the original struct do not show up here.
		/// </summary>
		public object param;
		public string jsonparam;
		public Callback callback;
		public eRetry retry;
		public List<eResult> silent_errors;
	}

	/// <summary>
	/// Explicit values 0 through 7. CollideEnemy here is 7, not the 1 used by
	/// eMoveEventParam.CollideEnemy.
	/// </summary>
	public enum eAct {
		Wait = 0,
		Attack = 1,
		Skill = 2,
		Tower = 3,
		Revive = 4,
		Transfer = 5,
		DoomCancel = 6,
		CollideEnemy = 7,
	};

	/// <summary>
	/// UNDECIDED is 0, so an unset value of this type reads as UNDECIDED.
	/// </summary>
	public enum eBattleEntryStatus {
		UNDECIDED = 0,									// 未定
		IN_BATTLE = 1,									// 進行中
		WIN = 2,										// 勝利
		LOSE = 3,										// 敗北
		DRAW = 4,										// 時間切れによる引分
	};

	/// <summary>
	/// Normal is 0, so it is the default value of the type.
	/// </summary>
	public enum eBattleEnvironment {
		Normal = 0,
		Night = 1,
		Rain = 2,
		Snow = 3,
		Fog = 4,
	};

	/// <summary>
	/// Win is 0, so default(eBattleResult) reads as Win. Code that needs to tell "no result yet"
	/// apart from a win cannot rely on the default value.
	/// </summary>
	public enum eBattleResult {
		Win					= 0,
		Lose				= 1,
		Draw				= 2,
	}

	/// <summary>
	/// Abort is 0 and is therefore what an unassigned value reads as.
	/// </summary>
	public enum eBattleResultReason {
		Abort				= 0,
		Timeup				= 1,
		Destroy				= 2,
		Fall				= 3,
	}

	/// <summary>
	/// Unknown is 0, which keeps the default value distinct from any real rule.
	/// </summary>
	public enum eBattleRule {
		Unknown				= 0,
		Extermination		= 1,
		Occupy				= 2,
		CaptureFlag			= 3,
	}

	/// <summary>
	/// Unknown is 0, so Normal and Event must be set explicitly.
	/// </summary>
	public enum eBattleType {
		Unknown				= 0,
		Normal				= 1,
		Event				= 2,
	}

	/// <summary>
	/// A bit-flag set whose members are 2, 4, 8 and 16. No member is 1 or 0, so the empty set
	/// formats as 0 and bit 1 has no name. Lancer | Archer, for example, equals 10 and formats as
	/// "Lancer, Archer".
	/// </summary>
	[Flags]
		public enum eBattleUnitTypeFlags {
		Lancer				= 2,
		Cavalry				= 4,
		Archer				= 8,
		Gunner				= 16,
	}

	/// <summary>
	/// East 1 and West 2 match the values of eSide.East and eSide.West. Draw 3 has no eSide
	/// counterpart, and None 0 matches eSide.Unknown numerically.
	/// </summary>
	public enum eBattleWinSide {
		None = 0,
		East = 1,
		West = 2,
		Draw = 3,
	}

	/// <summary>
	/// First = 0 is the only member, so the default value and First are the same.
	/// </summary>
	public enum eCommanderCardDeck {						// ＜カードデッキ＞
		First				= 0,
	}

	/// <summary>
	/// NotProtected is 0, so an unset value reads as not protected.
	/// </summary>
	public enum eCommanderProtect {
		NotProtected = 0,				// 保護されていない
		Protected = 1,					// 保護されている
	}

	/// <summary>
	/// Unknown is 0, followed by iOS 1 and Android 2.
	/// </summary>
	public enum eDevicePlatform {
		Unknown = 0,
		iOS = 1,
		Android = 2,
	}

	/// <summary>
	/// WWW_ERROR takes the implicit value 1, after None.
	/// </summary>
	public enum eError {
		None = 0,			// 正常終了
		WWW_ERROR,			// HTTP通信エラー
	}

	/// <summary>
	/// The values are implicit, None 0 through Declined 4, so inserting a member in the middle
	/// renumbers every member after it.
	/// </summary>
	public enum eFriendState {									// ＜仲間とのやりとり状態＞
		None,													// --：フレンドリストにない
		Proposing,												// [→]：フレンドリストにあり、相手にはフレンド申請していない、または、すれ違っている。
		Proposed,												// [←]：フレンドリストにあり、相手からはフレンド申請を未承認、または、すれ違っている。
		Accepted,												// [→|←]：フレンド承認された
		Declined,												// --：フレンド拒否された
	};

	/// <summary>
	/// Unknown is 0 and is the default value.
	/// </summary>
	public enum eGender {
		Unknown					= 0,
		Male					= 1,
		Female					= 2,
	}

	/// <summary>
	/// Explicit values 0 through 3, one for each kind of limited-time event.
	/// </summary>
	public enum eLimitedTimeParam {													// 期間限定イベントのタイプ
		CHECKIN_ZENI_BONUS			 = 0,											// ログインボーナスのゼニー配布イベント
		CHECKIN_FRIENDPOINT_BONUS	 = 1,											// ログインボーナスの友情ポイント配布イベント
		BUILDING_COST_DISCOUNT		 = 2,											// 城の建築・強化コスト値引きイベント
		POWERUP_HUGE_SUCCESS_RATE	 = 3,											// 武将強化時の大成功率アップイベント
	}

	/// <summary>
	/// CollideEnemy here is 1, while eAct.CollideEnemy is 7. A numeric cast between the two enums
	/// does not map one to the other.
	/// </summary>
	public enum eMoveEventParam {
		None					= 0,
		CollideEnemy			= 1,
	}

	/// <summary>
	/// Result codes, and the element type of every silent_errors list. ERROR is the only negative
	/// value and SUCCESS is 0. The remaining codes sit in numeric bands marked by the block
	/// comments, with gaps between them. Casting an integer that no member defines gives an unnamed
	/// value, not UNKNOWN_ERROR.
	/// </summary>
	public enum eResult {
		ERROR = -1,															// エラー。
		SUCCESS = 0,														// 成功。
		OUTDATED = 1,														// 更新が必要
		APPLYING = 2,														// 更新中
		ACCESS_LIMITATION = 3,												// アクセス制限 
		MAINTENANCE = 10,
		UNAVAILABLE = 20,													// サービス利用不可
		/* API共通 (API Common) 100 ～ 200番台 */						
		INVALID_REQUEST_HASH = 101,											// リクエストハッシュ値不正
		INVALID_PARAMETERS = 102,											// 不正なパラメータ(ストリング長、数値チェック、NULLチェック等の事前チェック)
		INSUFFICIENT_PARAMETERS = 103,										// パラメータ不足
		INVALID_JSON_SCHEMA = 104,											// Jsonスキーマ不正
		DB_ERROR = 105,														// DBエラー
		DB_SHARDING_ERROR = 106,											// DBシャーディングに失敗
		NG_WORD = 107,														// NGワード
		TRANSACTION_NOT_FOUND = 108,										// 追加課金API(PurchaseAtXX)通信時に発行したトークンがキャッシュ内に存在しない、既にコミットされたトークンの場合に発生するエラー。要観察。
		TRANSACTION_ALREADY_COMMITED = 109,									// 既にコミットされているトークン
		/* プレイヤー、タウン、リソース関連 201～  */
		PLAYER_ALREADY_EXISTS = 201,										// プレイヤーが既に存在する
		PLAYER_NOT_FOUND = 202,												// プレイヤーが見つからない
		INVALID_ACCESS_TOKEN = 203,											// プレイヤーのアクセストークンが不正
		INVALID_PLAYER_IDENTITY_KIND = 204,									// プレイヤー識別方法不正(Ex. ゲストがニックネーム登録、アカウント引き継ぎを行おうとした。)
		INVALID_TARGET_PLAYER = 205,										// 対象となるプレイヤーが不正(Ex. 対象のプレイヤーが存在しない)
		TOWN_NOT_FOUND = 206,												// プレイヤーの城が見つからない
		TOWN_CD_OUT_OF_RANGE = 207,											// 城状態通知のタウンコード番号が不正
		PLAYER_BANNED = 208,												// アカウントが凍結されている
		RYO_SHORTAGE = 209,													// 金貨が足りない
		RYO_OVERFLOW = 210,													// 金貨の最大値を超える
		INVALID_RYO = 211,													// 金貨の値が不正（マイナス値）
		FRIEND_POINT_SHORTAGE = 212,										// 友情ポイント不足
		ITEM_SHORTAGE = 213,												// 個数指定しているアイテムの所持数不足
		COMMANDER_NOT_EXIST = 214,											// 指定した武将 or 拡張枠がプレイヤーの保持する武将配列内に存在しない
		BUILDING_NOT_EXIST = 215,											// 所持していない建築物を操作しようとした。
		SPECIALITY_NOT_EXIST = 216,											// マスタデータ内に該当の特性が存在しない
		ITEM_NOT_EXIST = 217,												// マスタデータ内に該当のアイテム情報が存在しない
		GACHA_NOT_AVAILABLE = 218,											// 現在選択されているガチャは引くことができない（期間切れ等）
		LOGIN_REQUIRED = 219,												// ログインが必要(ログインしていないと特定のリクエスト発行はできない。)
		FOOD_SHORTAGE = 220,												// 兵糧不足
		GACHA_COUNT_EXCEEDED = 221,											// ガチャの回数オーバー
		GACHA_FLYING_GET_LIMIT_EXCEEDED = 222,								// 上限に達しているため、飛びキャラ取得不可
		GACHA_FLYING_CARD_NOT_EXIST = 223,									// 飛びキャラが存在していないのに、ガシャに参加しようとした
		EXCHANGE_RATE_MISMATCH = 224,										// 金額によるレート変更
		EXTRA_TOWN_CAPACITY_MAX_EXCEEDED = 225,								// タウン拡張枠加算がマックス
		INVITATION_CODE_ALREADY_USED = 226,									// すでに招待コードが登録済み
		PLAYER_SAVE_NOT_EXIST = 227,										// 雛形が存在しない
		EXTRA_BLDGSTORAGE_CAPACITY_MAX_EXCEEDED = 228,						// 城のストレージ追加枠加算がマックス
		EXTRA_BLDG_INCREASE_CAPACITY_MISMATCH = 229,						// 城のストレージ追加枠加算が更新されていてミスマッチ
		PLAYER_SIDE_CANT_CHANGE_UNDER_BATTLE = 230,							// 対戦中の陣営変更
		PLAYER_SAME_SIDE_SPECIFIED = 231,									// 現在と同じサイドを陣営変更時にリクエストした
		/* プレゼントボックス関連 251～ */
		PRESENT_BOX_ENTRY_NOT_FOUND = 251,									// 受け取り可能なプレゼントボックス受取待ちデータが存在しない
		PRESENT_BOX_ENTRY_ALREADY_TAKEN = 252,								// 受け取りが完了しているプレゼントを受け取ろうとした
		INVALID_PRESENT_BOX_ENTRY_KIND = 253,								// 存在しないプレゼント種別が指定された
		TOO_MANY_PRESENT_BOX_ENTRIES = 254,									// プレゼント付与対象がプレゼントボックス上限数に達している
		/* バトル関連 301～ */
		BATTLE_FIELD_NOT_EXIST = 301,										// 指定したバトルフィールドのロビーが存在しない
		BATTLE_FIELD_ENTRY_FULL = 302,										// エントリー数上限に達してしまったため、バトルに参加できない
		BATTLE_FIELD_ENTRY_NOT_STARTED = 303,
		BATTLE_FIELD_ENTRY_CLOSEED = 304,
		BATTLE_MAP_NOT_EXIST = 305,											// マスターDB内に存在しないマップIDが存在している。
		BATTLE_REGULATION_NOT_EXIST = 306,									// マスターDB内に存在しない戦場ルールのIDが存在している。
		BATTLE_FIELD_NOT_STARTED = 307,										// 指定したフィールドが開始されていない
		BATTLE_FIELD_CLOSED = 308,											// 指定したフィールドが閉店している
		BATTLE_NOT_MY_TURN = 309,											// ターンの開始時刻がまだ更新されていない。
		BATTLE_UNIT_MOVE_FAILED = 310,										// 要求したユニットを指定箇所に移動させることができなかった。
		BATTLE_TARGET_NOT_EXIST = 311,										// 要求した攻撃対象が存在しない（すでに存在時刻までに倒してしまっている場合等が発生理由）
		BATTLE_NOT_ENTRY = 312,												// エントリーしていないバトル戦場に参加しようとした
		BATTLE_FIELD_NO_ENTRY = 313,										// エントリーしないバトル戦場に参加しようとした
		BATTLE_NOT_FINISHED = 314,											// バトルが終了していないので報酬確定できない
		BATTLE_REWARD_ALREADY_COLLECTED = 315,								// バトル報酬獲得済
		BATTLE_HISTORY_NOT_EXIST = 316,										// 指定大戦履歴が存在しない
		BATTLE_IN_JUDGEMENT = 317,											// 戦場が締め処理中
		BATTLE_ENTRY_TYPE_INCONSISTENT = 318,								// エントリー資格適合時刻以降「一般」ルールを選択できなかった
		BATTLE_ENTRY_UNDER_LV = 319,										// エントリー資格未満
		BATTLE_ENTRY_OVER_LV = 320,											// エントリー資格超過
		BATTLE_ENTRY_UNDER_BATTLECOUNT = 321,								// 指定キャラ数未満
		BATTLE_ENTRY_OVER_BATTLECOUNT = 322,								// 指定キャラ数超
		BATTLE_ENTRY_CLAN_INCONSISTENT = 323,								// 所属勢力不一致エラー
		BATTLE_CONTINUE_NOT_RETIRED = 324,									// 続きからを、途中リタイアしていない戦場で行おうと行おうとした。
		BATTLE_SKILL_NOT_EXIST = 325,										// 要求した武将が指定スキルをもっていない
		BATTLE_CANNOT_BUILDING = 326,										// その場所に城は建てられません
		BATTLE_UNITTYPE_CANNOT_BUILDING = 327,								// 城が建築用ユニット以外から指示された
		BATTLE_CANNOT_ENTER_TOWER = 328,									// 城が立っていないマスには入れません。
		BATTLE_TYPE_CARD_DROP_NOT_EXIST = 329,								// 宝箱のルールが設定されいない
		BATTLE_TYPE_KOME_DROP_NOT_EXIST = 330,								// 米のドロップが設定されていない
		BATTLE_TYPE_ZENI_DROP_NOT_EXIST = 331,								// ゼニーのドロップが設定されていない
		BATTLE_SKILL_POINT_SHORTAGE = 332,									// スキルポイント不足
		BATTLE_ENTRY_CANNOT_CANCEL = 333,									// バトル中、参加後はエントリーキャンセルできない
		BATTLE_TURN_ENDED = 334,											// ターンが締め切られた 
		BATTLE_FIELD_ABORT = 335,											// 空間消失
		BATTLE_ENTRY_OVER_UNITS = 336,										// 最大ユニット数を超えてエントリーしていた
		BATTLE_ENTRY_DECK_NOT_SPECIFIED = 337,								// リクエストでデッキ番号が指定されなかった
		BATTLE_ENTRY_DECK_NOT_EXIST = 338,									// 武将デッキが存在しない
		BATTLE_ENTRY_DECK_EMPTY = 339,										// 設定されたデッキにメインデッキが設定されていない
		BATTLE_UNIT_INVALID_ID = 340,										// ユニットIDが不正
		BATTLE_UNIT_NOT_EXIST = 341,										// ゲームサーバが保持する戦場情報対戦内に存在しないユニット
		BATTLE_REWARD_NOT_COLLECTED = 342,									// 大戦報酬を未回収
		BATTLE_ENTRY_CANT_DUPLICATE = 343,									// バトル参加中に多重参加しようと行おうとした が、武将が完全に同人物とは限らないためクライアントからは謎エラー
		BATTLE_SKILL_LV_NOT_EXIST = 344,									// 要求したスキルレベルが存在しない
		BATTLE_LOCAL_PARTY_NOT_EXIST = 345,									// 場所指定したパーティが存在しない
		BATTLE_LOCAL_GET_CARDS_FAILED = 346,								// カード情報の取得に失敗した
		BATTLE_LOCAL_NOT_EXIST = 347,										// 場所指定したものが存在しない
		BATTLE_ALREADY_HIT_THE_ENEMY = 348,									// すでに接弓を発動しています
		BATTLE_FIELD_TURN_ADVANCE_PROCESSING = 349,							// ターンの進行処理が走っている
		BATTLE_BUILDING_UNIT_INVALID_ID = 350,								// 城/かがり火が未建築
		BATTLE_DECK_USING_IN_SEARCH = 351,									// 拠点探索発動中で編成できない
		BATTLE_CITY_SKILL_NOT_EXIST = 352,									// 城の性能が設定されていない
		BATTLE_CITY_SKILL_LV_NOT_EXIST = 353,								// 城の性能レベル情報が無い
		BATTLE_STATUS_CHANGE_SEALSKILL = 354,								// アイテムによるスキルの封印・発動
		BATTLE_UNIT_MOVE_COLLIDED = 355,									// ユニット移動上書き ※進捗大戦のみの処理
		BATTLE_ENTRY_DECK_COST_OVER = 356,									// 参加しようとしている勢力の合計コストが枠を超えている
		/* 武将・指揮官関連 401～ */
		COMMANDER_MANAGEID_NOT_EXIST = 401,									// 指定したmanage_idの武将がプレイヤーの所持配列に存在しない
		COMMANDER_DECK_CANT_MODIFY_UNDER_BATTLE = 402,						// バトル中デッキの編成不可
		COMMANDER_DECK_NOT_EXIST = 403,										// 指定したデッキが存在しない
		COMMANDER_PROTECTED = 404,											// プロテクト解除ではないアクションを受け取った
		COMMANDER_INVALID_RARITY = 405,										// 無効なレアリティのカードを配置仕様した
		COMMANDER_INVALID_ID = 406,											// 無効な武将IDのカードを指定した
		COMMANDER_NEED_LIMITBREAK = 407,									// 限界を突破して下さい
		COMMANDER_LV_MAX = 408,												// 武将はこれ以上レベルを上げれません
		COMMANDER_CANT_ADD_BASECARD = 409,									// ベースカードは素材に使用できません
		COMMANDER_ALREADY_ASSIGNED = 410,									// 既にリーダーに指定されているカードが追加されました(登用、合成、限界突破)
		EXTRA_COMMANDER_CAPACITY_MAX_EXCEEDED = 411,						// 武将カード保持枠拡張の上限
		COMMANDER_UNUSABLE_ADDCARD = 412,									// 合成に使用できないカードを合成素材に指定しました
		COMMANDER_LESS_CARD_LIMITBREAK = 413,								// 限界突破に必要な素材の必要枚数未満
		COMMANDER_DECK_MAIN_EMPTY = 414,									// メイン布陣なしのデッキが格納されている
		COMMANDER_DECK_LEADER_UNASSIGNED = 415,								// デッキにリーダー未指定
		COMMANDER_MAX_COUNT = 416,											// 武将カードの所持上限
		COMMANDER_DECK_CANT_MODIFY_UNDER_SEARCH = 417,						// 拠点探索発動中でデッキを編成できない
		COMMANDER_LV_EXP_UNKNOWN = 418,										// レベル9以上のカードに対して経験値加算を要求してしまったことでレベル・経験値が正しくなくなった（レベル9以上のカードは経験値加算不可）
		EXTRA_DECK_CAPACITY_MAX_EXCEEDED = 419,								// デッキ保持枠の上限
		/* 人脈 フレンド/メール関連 501～ */   						
		INVALID_FRIENDSHIP_STATE = 501,										// 無効なフレンド状態検知
		FRIENDSHIP_NOT_FOUND = 502,											// フレンド関係がシステム上存在しない
		FRIENDSHIP_MAX_COUNT_EXCEEDED = 503,								// フレンドの上限数に達しています
		MAIL_NOT_FOUND = 504,												// 指定メールが見つからない(メール0通)
		LIKE_ALREADY_SENT = 505,											// すでに一日の最大送信数を満たしています
		FRIENDSHIP_PROPOSAL_MAX_COUNT_EXCEEDED = 506,						// フレンド申請対象がフレンド申請受取可能上限に達しているため、これ以上フレンド申請を送信できない
		EXTRA_FRIEND_CAPACITY_MAX_EXCEEDED = 507,							// フレンド保持枠の上限
		FRIEND_NOT_FOUND = 508,												// 指定フレンドが見つからない
		FRIENDSHIP_TARGET_MAX_COUNT_EXCEEDED = 509,							// フレンドの上限数に達しています
		MAIL_TOO_LONG = 510,												// メールの文字数が指定数を超えている(Ex. 250文字で輪切りして文字数をオーバーした)
		MAIL_DESTINATION_NOT_FRIEND = 511,									// 送信対象がフレンドでない
		/* 通信 601～*/
		CURL_CONNECTION_TIMEOUT = 601,										// cURLタイムアウト
		CURL_CONNETION_ERROR = 602,											// cURL接続エラー
		APP_STORE_ERROR = 603,												// appStore側エラー
		GOOGLE_PLAY_ERROR = 604,											// googlePlay側エラー
		APP_STORE_INVALID_RECEIPT = 605,									// appStore無効レシート
		GOOGLE_PLAY_INVALID_STATUS = 606,									// googlePlay無効ステータス
		SHOP_ITEM_NOT_FOUND = 607,											// 指定したアイテムがコースに存在しない
		RALBENOR_ERROR = 608,												// 武者Mobagateから不具合の報告
		PURCHASE_RYO_OVERFLOW = 609,										// 購入した金貨の結果、金貨最大保持数超
		/* クエスト(ミッション)関連 701～ */  						
		MISSION_ALREADY_CLEARED = 701,										// 大戦停止、報酬引き渡し前に、クエストを停止しようとした。
		MISSION_NOT_CLEARED = 702,											// あたいはそんな報酬はあげられないよ
		MISSION_ALREADY_POSTED_SNS = 703,									// 同じクエスト(ミッション)で複数回SNSに投稿した
		MISSION_POST_INVALID = 704,											// SNSに投稿していないのに、投稿したと要求
		MISSION_NOT_EXIST = 705,											// 指定番号のクエスト・掲示板が存在しない
		MISSION_REWARD_ALREADY_COLLECTED = 706,								// 掲示板報酬を回収済みなのに要求した
		/* 行商人関連 750～ */
		MERCHANT_NOT_AVAILABLE = 750,										// 行商人の配置時刻境界の制御ミス
		/* お知らせ情報 751～ */ 						
		NOTICE_NOT_FOUND = 751,												// お知らせが見つからない
		NOTICE_ALREADY_READ = 752,											// お知らせが既読済み
		/* プロモーションコード 761～ */ 						
		PROMOTION_CODE_NOT_FOUND = 761,										// コードに該当するキャンペーンがシステム上存在しない
		PROMOTION_CODE_ALREADY_USED = 762,									// 既にコードを使用名済み
		PROMOTION_CODE_OF_SAME_CAMPAIGN = 763,								// 同一キャンペーンのコードは使えない。
		PROMOTION_CAMPAIGN_NOT_OPEN = 764,									// 未開始キャンペーンコードを使用した
		PROMOTION_CAMPAIGN_ALREADY_OPEN = 765,								// 終了済みキャンペーンコードを使用した
		/* 城ストレージ関連 771～ */ 						
		BUILDING_STORAGE_NOT_EMPTY = 771,									// ストレージが空ではない
		BUILDING_STORAGE_EMPTY = 772,										// ストレージが空
		BUILDING_STORAGE_INVALID_PARAMETER = 773,							// 無効なパラメータ
		BUILDING_STORAGE_INVALID_SLOT = 774,								// 無効なストレージスロット
		BUILDING_STORAGE_NOT_EXIST = 775,									// ストレージが存在しない
		BUILDING_STORAGE_DIFFERENT_EXIST = 776,								// 指定アイテムと別のアイテムが格納されている
		BUILDING_STORAGE_FULL = 777,										// ストレージが満杯
		/* 拠点探索関連 781～ */
		SEARCH_DECK_USING_IN_SEARCH = 781,									// 拠点探索発動中のデッキを布陣を変更できない
		SEARCH_DECK_USING_IN_BATTLE = 782,									// 大戦参加したユニットを編成しようとした
		SEARCH_AREA_NOT_EXIST = 783,										// マスターデータに存在しない地域の拠点
		SEARCH_FINISHED = 784,												// 終了済みの探索をスキップ・進捗したい
		SEARCH_NOT_EXIST = 785,												// 探索が存在しない
		SEARCH_AREA_NOT_CLEARED = 786,										// 地域をクリアしていないのに要求した
		SEARCH_AREA_ALREADY_POSTED_SNS = 787,								// 拠点探索報酬でSNS投降の複数回要求
		SEARCH_POST_INVALID = 788,											// SNSに投稿していないのに、投稿したと要求
		SEARCH_DEPTH_MAX = 789,												// 城のレベルが上限に達しているため、拠点探索報酬経験値はもらえない
		SEARCH_NOT_FINISHED = 790,											// 探索終了せずに、リワードを要求した
		SEARCH_AREA_MISMATCH = 791,											// 探索とマスターデータがマッチしていない
		SEARCH_CANT_SKIP = 792,												// 2階以降の探索のスキップは不可能(クライアントが2回連続で探索スキップを要求する不具合を修正した)
		SEARCH_SUCCEEDED = 793,												// 成功してしまったら別の手段を要求出来ない
		SEARCH_FAILED = 794,												// 失敗してしまったら別の手段を要求出来ない
		SEARCH_PRIZE_NOT_FOUND = 795,										// 引き当てに該当しない（Ex. サムオリでトークン数が存在しない値）
		/* チェックイン(ログインボーナス)関連 801～ */
		CHECKIN_INTERVAL = 801,												// 連続でログインボーナス取得(１日２回目)の時刻がまだ境界に達していない
		CHECKIN_SNS_REWARD_FAILED = 802,									// ログインボーナスSNSキャンペーンの時間範囲外にSNS報酬を要求した
		UNKNOWN_ERROR = 999,												// 不明なエラー
	}

	/// <summary>
	/// None is 0 and is the default retry argument of every request method in this class.
	/// </summary>
	public enum eRetry {
		None = 0,
		DialogRetry = 1,
		DialogCancel = 2,
		DialogRetryAll = 3,
	}

	/// <summary>
	/// East and West take the implicit values 1 and 2 after Unknown 0.
	/// </summary>
	public enum eSide {
		Unknown					= 0,
		East,
		West,
	}

	/// <summary>
	/// Random is 0, so an unset value reads as random. East 1 and West 2 share their numbers with
	/// eSide.
	/// </summary>
	public enum eSideFirst {										// マスターに保持する先行情報のsideフラグ
		Random = 0,													// ランダム判定
		East,														// 東陣営を先行とする
		West,														// 西陣営を先行とする
	}
}
