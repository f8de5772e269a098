// Stands in for the game's server: what it keeps in memory of each player (sign-up, login session, town, deck and
// cards, mail, friend requests, likes, missions, searches, specialities, the saved data) and the reply each API
// sends, in the shape its RDH* class reads. Result codes are those of GameServer.eResult; an API it does not know is
// answered UNKNOWN_ERROR. Prices, costs and rewards come from the game's own master data (Resources/xlsDB), read
// as the game's UnicodeCSVReader reads it. Purchases are not verified here: a purchase is answered with the store's
// "invalid receipt" code, as for an unpaid one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServerStub
{
	public partial class Store
	{
		// GameServer.eResult
		const int SUCCESS = 0, INVALID_PARAMETERS = 102, PLAYER_NOT_FOUND = 202, INVALID_TARGET_PLAYER = 205,
			TOWN_NOT_FOUND = 206, RYO_SHORTAGE = 209, FRIEND_POINT_SHORTAGE = 212, COMMANDER_NOT_EXIST = 214,
			GACHA_NOT_AVAILABLE = 218, FOOD_SHORTAGE = 220, EXTRA_TOWN_CAPACITY_MAX_EXCEEDED = 225,
			INVITATION_CODE_ALREADY_USED = 226, EXTRA_BLDGSTORAGE_CAPACITY_MAX_EXCEEDED = 228,
			PRESENT_BOX_ENTRY_NOT_FOUND = 251, COMMANDER_MANAGEID_NOT_EXIST = 401,
			EXTRA_COMMANDER_CAPACITY_MAX_EXCEEDED = 411, EXTRA_DECK_CAPACITY_MAX_EXCEEDED = 419,
			INVALID_FRIENDSHIP_STATE = 501, MAIL_NOT_FOUND = 504, LIKE_ALREADY_SENT = 505,
			EXTRA_FRIEND_CAPACITY_MAX_EXCEEDED = 507, FRIEND_NOT_FOUND = 508, APP_STORE_INVALID_RECEIPT = 605,
			GOOGLE_PLAY_INVALID_STATUS = 606, SHOP_ITEM_NOT_FOUND = 607, RALBENOR_ERROR = 608, MISSION_NOT_CLEARED = 702,
			MISSION_NOT_EXIST = 705, MISSION_REWARD_ALREADY_COLLECTED = 706, MERCHANT_NOT_AVAILABLE = 750,
			PROMOTION_CODE_NOT_FOUND = 761, PROMOTION_CODE_ALREADY_USED = 762, SEARCH_NOT_EXIST = 785,
			UNKNOWN_ERROR = 999;
		// GameServer.eFriendState, as seen by the first player of a pair
		const int NONE = 0, PROPOSING = 1, PROPOSED = 2, ACCEPTED = 3, DECLINED = 4;
		const int FRIEND_POINT_PER_LIKE = 10;
		const int SEARCH_SECONDS = 60;
		static readonly int[] CARD_POOL = { 1000, 1003, 2001, 2002, 3001, 4002, 5001, 6000, 7001, 8001, 9002, 10001 };
		// The login's cost arrays (cost in ryo, amount added, limit), and "param": the ryo a side change, a search
		// skip and a search continue cost (GlobalData.GetCorpsChangeCost, GetSearchSkipCost, GetSearchContinueCost).
		static readonly int[] TOWN_EXTRA = { 100, 1, 5 }, FRIEND_EXTRA = { 100, 5, 50 }, COMMANDER_EXTRA = { 100, 10, 300 },
			DECK_EXTRA = { 100, 1, 10 }, BLDG_STORAGE = { 100, 10, 100 }, PARAM = { 100, 10, 10 };
		// Login flag bits (RankingTopMenuListController.isEnableButton, GlobalData.IsSearchOpen): the rankings this
		// stand-in computes (likes, visitors, specialities), and search.
		const int FLAG_LIKE_RANKING = 1, FLAG_VISITOR_RANKING = 2, FLAG_SPECIALITY_RANKING = 8, FLAG_SEARCH = 1024;
		// The one serial code this stand-in holds (16 characters, the only length the entry window takes), and the present it puts in the box (RDHTypes.PresentBox, kind 3: ryo).
		public const string SERIAL_CODE = "STANDIN-00000001";
		const int SERIAL_PRESENT_KIND = 3, SERIAL_PRESENT_AMOUNT = 50;
		// Products of the gem shop (RDHTypes.ShopItem), each offered for iOS (platform 1) and Android (platform 2).
		static readonly (string productId, int quantity, int price)[] PRODUCTS = { ("ryo_0060", 60, 120), ("ryo_0300", 300, 600), ("ryo_1500", 1500, 3000) };
		// The two other lords' towns: buildings of the seed town (CastleDataManager.Initialize), as
		// (buildingId, gridX, gridY, direction, chipState).
		static readonly (int, int, int, int, int)[] LORD_TOWN = { (1001, 13, 13, 3, 0), (200001, 10, 10, 3, 0), (201001, 10, 14, 3, 0),
			(2502001, 14, 12, 2, 1), (2201001, 14, 11, 3, 0), (2201001, 14, 10, 3, 0) };

		class PlayerRec
		{
			public int Id;
			public JsonObject P;											// RDHTypes.Player
			public string AccessToken, Uuid, SaveData;
			public DateTime LastLoginAt;
			public Dictionary<int, JsonObject> Towns = new Dictionary<int, JsonObject>();	// RDHTypes.TownData by townCd
			public List<JsonObject> Cards = new List<JsonObject>();		// RDHTypes.DeckCard
			public JsonArray Decks = new JsonArray();						// RDHTypes.Deck
			public int NextManageId = 1;
			public List<int> Specialities = new List<int>(), FriendSpecialities = new List<int>();
			public Dictionary<int, JsonObject> Missions = new Dictionary<int, JsonObject>();	// RDHTypes.Mission
			public List<JsonObject> Searches = new List<JsonObject>();		// RDHTypes.SearchScheduleData
			public List<JsonObject> Histories = new List<JsonObject>();	// RDHTypes.SearchHistory
			public List<JsonObject> Storage = new List<JsonObject>();		// RDHTypes.BuildingStorageData
			public JsonObject BattleConfig = new JsonObject { ["notification"] = 1, ["autoplay"] = 0, ["dummy_candidate"] = 0 };
			public List<JsonObject> Presents = new List<JsonObject>();		// RDHTypes.PresentBox
			public List<string> Codes = new List<string>();				// serial codes entered
			public string InvitedBy, PushRegistrationId;
			public JsonObject Tutorial = new JsonObject();					// player/tutorial_progress flags
		}

		readonly Dictionary<int, PlayerRec> m_Players = new Dictionary<int, PlayerRec>();
		readonly Dictionary<string, int> m_Sessions = new Dictionary<string, int>();
		readonly Dictionary<(int, int), int> m_Friend = new Dictionary<(int, int), int>();
		readonly List<JsonObject> m_Mails = new List<JsonObject>();
		readonly List<JsonObject> m_Likes = new List<JsonObject>();
		readonly List<JsonObject> m_Visits = new List<JsonObject>();
		readonly Random m_Random = new Random();
		int m_NextPlayerId = 1001, m_NextMailId = 1, m_NextPresentId = 1, m_LastPlayerId;

		public Store()
		{
			// Two other lords, so that searches, helpers, friend requests and visits have someone to reach.
			foreach (var (name, location, cardId) in new[] { ("城主甲", 13, 2001), ("城主乙", 27, 3001) })
			{
				PlayerRec p = NewPlayer(name, 1, location);
				JsonObject card = AddCard(p, cardId, 5);
				p.Decks.Add(new JsonObject { ["id"] = 1, ["name"] = "第一部隊", ["battle_entry"] = 0, ["manageIds"] = new JsonArray((int)card["manageId"]) });
				p.Towns[1] = new JsonObject { ["townCd"] = 1, ["name"] = name + "の城", ["playersCommanderId"] = cardId, ["gridData"] = LordTown((int)card["manageId"]) };
			}
			m_LastPlayerId = 0;
		}

		public JsonObject Handle(string api, JsonObject q, string sessionId, out string newSessionId)
		{
			newSessionId = null;
			JsonObject r = new JsonObject();
			int code = SUCCESS;
			PlayerRec me = api == "player/signup" || api == "player/login" ? null : Me(sessionId);
			PlayerRec other;
			JsonObject found;
			switch (api)
			{
			case "app/check_version":
				r["abVer"] = 1;
				break;

			// ---- player
			case "player/signup":
				me = NewPlayer(S(q, "name"), I(q, "gender"), I(q, "location"));
				me.AccessToken = S(q, "accessToken");
				me.Uuid = S(q, "uuid");
				r["playerId"] = me.Id;
				break;
			case "player/login":
				me = m_Players.Values.FirstOrDefault(p => (!string.IsNullOrEmpty(p.AccessToken) && p.AccessToken == S(q, "accessToken"))
					|| (!string.IsNullOrEmpty(p.Uuid) && p.Uuid == S(q, "uuid")));
				if (me == null) { code = PLAYER_NOT_FOUND; break; }
				m_LastPlayerId = me.Id;
				me.LastLoginAt = DateTime.UtcNow;
				me.P["loginCount"] = I(me.P, "loginCount") + 1;
				newSessionId = Guid.NewGuid().ToString("N");
				m_Sessions[newSessionId] = me.Id;
				r["playerId"] = me.Id;
				r["sessionId"] = newSessionId;
				r["flag"] = FLAG_SEARCH | FLAG_LIKE_RANKING | FLAG_VISITOR_RANKING | FLAG_SPECIALITY_RANKING;
				r["infomsg"] = "";
				r["mailCount"] = m_Mails.Count(m => I(m, "to") == me.Id && !(bool)m["isRead"]);
				// extra-capacity arrays: cost, amount added, limit
				r["townExtra"] = Ints(TOWN_EXTRA);
				r["friendExtra"] = Ints(FRIEND_EXTRA);
				r["commanderExtra"] = Ints(COMMANDER_EXTRA);
				r["deckExtra"] = Ints(DECK_EXTRA);
				r["bldgStorage"] = Ints(BLDG_STORAGE);
				r["exchangeRate"] = new JsonArray(1, 1000, 600);
				r["param"] = Ints(PARAM);
				r["limited_params"] = new JsonArray();
				r["lvup_commanders"] = new JsonArray();
				r["socialBonus"] = new JsonObject { ["likeCnt"] = 0, ["likeFriendPt"] = 0, ["buildCnt"] = 0, ["buildFriendPt"] = 0, ["supportCnt"] = 0, ["supportFriendPt"] = 0 };
				if (me.Cards.Count > 0) r["playersCommander"] = me.Cards[0].DeepClone();
				break;
			case "player/get":
				other = I(q, "playerId") == 0 ? me : Find(I(q, "playerId"));
				if (other == null) { code = PLAYER_NOT_FOUND; break; }
				r["player"] = other.P.DeepClone();
				break;
			case "player/get_all":
				r["player"] = me.P.DeepClone();
				r["commanders"] = Arr(me.Cards);
				r["friendships"] = Arr(Friendships(me, false));
				r["commander_opens"] = new JsonArray();
				r["present_cnt"] = me.Presents.Count;
				r["presents"] = Arr(me.Presents);
				r["specialityIds"] = Ints(me.Specialities);
				r["friendSpecialityIds"] = Ints(me.FriendSpecialities);
				r["battlerecord"] = Record();
				r["bldgStorage"] = Arr(me.Storage);
				break;
			case "player/set":
			case "player/set_all":
				foreach (string k in new[] { "name", "gender", "zeni", "food", "location" })
				{
					if (q[k] != null) me.P[k] = q[k].DeepClone();
				}
				if (q["town"] is JsonArray towns)
				{
					foreach (JsonNode t in towns)
					{
						if (t is JsonObject town) me.Towns[I(town, "townCd")] = (JsonObject)town.DeepClone();
					}
				}
				// The storehouse: the building ids in it, one slot each.
				if (q["bldgStorage"] is JsonArray)
				{
					me.Storage = Ids(q, "bldgStorage").Select((id, i) => new JsonObject { ["id"] = i + 1, ["buildingId"] = id }).ToList();
				}
				break;
			case "player/save":
				me.SaveData = S(q, "data");
				break;
			case "player/load":
				r["data"] = me.SaveData;
				break;
			case "player/get_specialities":
				other = I(q, "playerId") == 0 ? me : Find(I(q, "playerId"));
				if (other == null) { code = PLAYER_NOT_FOUND; break; }
				r["specialityIds"] = Ints(other.Specialities);
				r["friendSpecialityIds"] = Ints(other.FriendSpecialities);
				break;
			case "player/get_items":
				r["playersItems"] = new JsonArray();
				break;
			case "player/get_buildings":
				r["buildingIds"] = new JsonArray();
				break;
			case "player/change_side":
				me.P["side"] = I(q, "side");
				Ryo(me, r);
				break;
			case "player/exchange":
				// The gems the game says the purchase (or speed-up) costs are paid first.
				if (!PayRyo(me, I(q, "ryo"))) { code = RYO_SHORTAGE; break; }
				me.P["food"] = I(me.P, "food") + I(q, "kome");
				me.P["zeni"] = I(me.P, "zeni") + I(q, "zeni");
				Ryo(me, r);
				r["zeni"] = I(me.P, "zeni");
				r["kome"] = I(me.P, "food");
				r["time"] = I(q, "sec");
				break;
			case "player/enter_invitation_code":
				other = m_Players.Values.FirstOrDefault(p => p != me && S(p.P, "invitationId") == S(q, "code"));
				if (me.InvitedBy != null) { code = INVITATION_CODE_ALREADY_USED; break; }
				if (other == null) { code = INVALID_PARAMETERS; break; }
				me.InvitedBy = S(q, "code");
				break;
			case "player/set_push_notification":
				me.PushRegistrationId = S(q, "pushRegistrationId");
				break;
			case "player/tutorial_progress":
				foreach (var kv in q) me.Tutorial[kv.Key] = kv.Value?.DeepClone();
				break;
			case "player/change_kind":
				// The publisher's account sign-in cannot be checked here (its stand-in always refuses).
				code = RALBENOR_ERROR;
				break;
			case "player/increase_town_capacity":
				code = Increase(me, "extraTownCapacity", "townExtra", TOWN_EXTRA, TOWN_EXTRA[1], EXTRA_TOWN_CAPACITY_MAX_EXCEEDED, r);
				break;
			case "player/increase_friend_capacity":
				code = Increase(me, "extraFriendCapacity", "friendExtra", FRIEND_EXTRA, FRIEND_EXTRA[1], EXTRA_FRIEND_CAPACITY_MAX_EXCEEDED, r);
				break;
			case "player/increase_commander_capacity":
				code = Increase(me, "extraCommanderCapacity", "commanderExtra", COMMANDER_EXTRA, COMMANDER_EXTRA[1], EXTRA_COMMANDER_CAPACITY_MAX_EXCEEDED, r);
				break;
			case "player/increase_deck_capacity":
				code = Increase(me, "extraDeckCapacity", "deckExtra", DECK_EXTRA, DECK_EXTRA[1], EXTRA_DECK_CAPACITY_MAX_EXCEEDED, r);
				break;
			case "player/increase_building_storage_capacity":
			case "player/increase_building_storage_capacity_multi":
				// The multiple one adds extraCapacity slots, a whole number of steps (CastleMainManager.getRangeSelectStoreBuildingNum).
				code = Increase(me, "extraBldgStorCapacity", "bldgStorage", BLDG_STORAGE, api.EndsWith("_multi") ? I(q, "extraCapacity") : BLDG_STORAGE[1],
					EXTRA_BLDGSTORAGE_CAPACITY_MAX_EXCEEDED, r);
				break;

			// ---- town
			case "town/save":
				me.Towns[I(q, "townCd")] = new JsonObject { ["townCd"] = I(q, "townCd"), ["name"] = S(q, "name"), ["gridData"] = S(q, "gridData"), ["playersCommanderId"] = I(q, "playersCommanderId") };
				me.P["selectedTownCd"] = I(q, "selectedTownCd");
				break;
			case "town/load":
				if (!me.Towns.TryGetValue(I(q, "townCd"), out found)) { code = TOWN_NOT_FOUND; break; }
				CopyTown(found, r);
				r["liked"] = m_Likes.Count(l => I(l, "to") == me.Id && I(l, "townCd") == I(q, "townCd"));
				break;
			case "town/visit":
				other = Find(I(q, "playerId"));
				if (other == null) { code = PLAYER_NOT_FOUND; break; }
				if (!other.Towns.TryGetValue(I(q, "townCd"), out found) && (found = other.Towns.Values.FirstOrDefault()) == null) { code = TOWN_NOT_FOUND; break; }
				CopyTown(found, r);
				r["commanderId"] = I(found, "playersCommanderId");
				r["level"] = I(other.P, "level");
				r["commanderLevel"] = Leader(other) == null ? 1 : I(Leader(other), "level");
				r["commanderBreakCount"] = 0;
				r["liked"] = m_Likes.Count(l => I(l, "to") == other.Id && I(l, "townCd") == I(found, "townCd"));
				r["isLiked"] = LikedToday(me, other);
				m_Visits.Add(new JsonObject { ["from"] = me.Id, ["to"] = other.Id, ["createdAt"] = Now() });
				r["addedFriendSpecialityIds"] = new JsonArray();
				break;
			case "town/reducetime":
				r["ryo"] = I(me.P, "limitedRyo") + I(me.P, "unlimitedRyo");
				break;

			// ---- cards and decks
			case "commander/getlist":
				r["commanders"] = Arr(me.Cards);
				break;
			case "commander/getdeck":
				r["decks"] = me.Decks.DeepClone();
				break;
			case "commander/setdeck":
				SetDeck(me, (JsonObject)q["deck"]?.DeepClone() ?? new JsonObject(), I(q, "deckId"));
				break;
			case "commander/setdecks":
				me.Decks = q["decks"] is JsonArray decks ? (JsonArray)decks.DeepClone() : new JsonArray();
				break;
			case "commander/getdeckstatus":
				r["status"] = new JsonArray(me.Decks.Select(d => (JsonNode)0).ToArray());
				break;
			case "commander/getparam":
				found = Card(me, I(q, "manageId"));
				if (found == null) { code = COMMANDER_NOT_EXIST; break; }
				r["card"] = found.DeepClone();
				break;
			case "commander/favorite":
				found = Card(me, I(q, "manageId"));
				if (found == null) { code = COMMANDER_NOT_EXIST; break; }
				found["protect"] = I(q, "enable");
				break;
			case "commander/sell":
				// The game sends the rice it holds; the sale adds each card's price (CardData.GetSellPrice).
				List<JsonObject> sold = Ids(q, "manageIds").Select(id => Card(me, id)).ToList();
				if (sold.Contains(null)) { code = COMMANDER_MANAGEID_NOT_EXIST; break; }
				me.Cards.RemoveAll(c => sold.Contains(c));
				r["food"] = sold.Sum(c => SellPrice(c));
				me.P["food"] = I(q, "foodTotal") + I(r, "food");
				r["foodTotal"] = I(me.P, "food");
				break;
			case "commander/powerup":
				found = Card(me, I(q, "baseCommander"));
				if (found == null) { code = COMMANDER_NOT_EXIST; break; }
				List<JsonObject> materials = Ids(q, "manageIds").Select(id => Card(me, id)).ToList();
				if (materials.Contains(null)) { code = COMMANDER_MANAGEID_NOT_EXIST; break; }
				// The cost and exp the game shows (CardData.GetEnpowerCost, GetEnpowerExp), paid from the rice it sends.
				int foodCost = EnpowerCost(found, materials.Count);
				if (foodCost > I(q, "foodTotal")) { code = FOOD_SHORTAGE; break; }
				me.Cards.RemoveAll(c => materials.Contains(c));
				AddCardExp(found, materials.Sum(c => EnpowerExp(c, ColI(CardRow(I(found, "cardId")), CARD_JOB_TYPE))));
				me.P["food"] = I(q, "foodTotal") - foodCost;
				r["card"] = found.DeepClone();
				r["success"] = 1;
				r["limitbreak"] = 0;
				r["food"] = foodCost;
				r["foodTotal"] = I(me.P, "food");
				break;

			// ---- gacha
			case "gacha/get_list":
				r["gachas"] = Arr(Gachas());
				r["bannerNum"] = Gachas().Count;
				r["bannerABVer"] = 1;
				break;
			case "gacha/play":
				found = Gachas().FirstOrDefault(g => I(g, "id") == I(q, "id"));
				if (found == null) { code = GACHA_NOT_AVAILABLE; break; }
				int count = Math.Max(1, I(q, "cnt"));
				if (I(found, "friendPoint") > 0)
				{
					if (I(me.P, "friendPoint") < I(found, "friendPoint") * count) { code = FRIEND_POINT_SHORTAGE; break; }
					me.P["friendPoint"] = I(me.P, "friendPoint") - I(found, "friendPoint") * count;
				}
				else if (!PayRyo(me, I(found, "ryo") * count)) { code = RYO_SHORTAGE; break; }
				r["commanders"] = Arr(Enumerable.Range(0, count).Select(i => AddCard(me, CARD_POOL[m_Random.Next(CARD_POOL.Length)], 1)));
				r["playersItems"] = new JsonArray();
				Ryo(me, r);
				r["friendPoint"] = I(me.P, "friendPoint");
				break;
			case "gacha/flyingget_list":
				r["items"] = new JsonArray(CARD_POOL.Select(id => (JsonNode)new JsonArray(id, 10)).ToArray());
				break;
			case "gacha/flyingget":
				r["commanders"] = Arr(Ids(q, "cardIds").Select(id => AddCard(me, id, 1)));
				break;

			// ---- mail
			case "mail/send":
				other = Find(I(q, "playerId"));
				if (other == null) { code = INVALID_TARGET_PLAYER; break; }
				m_Mails.Add(new JsonObject { ["id"] = m_NextMailId++, ["from"] = me.Id, ["to"] = other.Id, ["body"] = S(q, "body"), ["side"] = I(q, "side"), ["battleFieldId"] = I(q, "battleFieldId"), ["isRead"] = false, ["createdAt"] = Now() });
				break;
			case "mail/get_list":
				r["mails"] = Arr(Page(m_Mails.Where(m => I(m, "to") == me.Id).Reverse(), q).Select(m => MailEntry(m)));
				break;
			case "mail/get":
				found = m_Mails.FirstOrDefault(m => I(m, "id") == I(q, "mailId") && I(m, "to") == me.Id);
				if (found == null) { code = MAIL_NOT_FOUND; break; }
				found["isRead"] = true;
				r["body"] = S(found, "body");
				r["side"] = I(found, "side");
				r["battleFieldId"] = I(found, "battleFieldId");
				break;

			// ---- friends and likes
			case "friend/propose":
			case "friend/accept":
			case "friend/decline":
			case "friend/withdraw":
			case "friend/cancel":
				code = FriendAction(me, api.Substring(7), I(q, "playerId"), r);
				break;
			case "friend/get_list":
				r["friendships"] = Arr(Friendships(me, false));
				break;
			case "friend/get_candidates":
				r["candidates"] = Arr(Friendships(me, true));
				break;
			case "friend/search":
				other = Find(I(q, "playerId"));
				if (other == me) { code = INVALID_TARGET_PLAYER; break; }
				if (other == null) { code = FRIEND_NOT_FOUND; break; }
				r["friendships"] = Friendship(other, State(me, other));
				break;
			case "friend/search_by_location":
			case "friend/search_by_recently_logined":
			case "friend/search_by_building":
			case "friend/search_by_speciality":
				List<JsonObject> candidates = m_Players.Values.Where(p => p != me
					&& (api != "friend/search_by_location" || I(p.P, "location") == I(q, "location"))
					&& (api != "friend/search_by_speciality" || p.Specialities.Contains(I(q, "specialityId"))))
					.Select(p => Friendship(p, State(me, p))).ToList();
				if (candidates.Count == 0) { code = FRIEND_NOT_FOUND; break; }
				r["candidates"] = Arr(candidates);
				break;
			case "like/send":
				other = Find(I(q, "playerId"));
				if (other == null) { code = INVALID_TARGET_PLAYER; break; }
				if (LikedToday(me, other)) { code = LIKE_ALREADY_SENT; break; }
				m_Likes.Add(new JsonObject { ["from"] = me.Id, ["to"] = other.Id, ["townCd"] = I(q, "townCd"), ["createdAt"] = Now() });
				me.P["friendPoint"] = I(me.P, "friendPoint") + FRIEND_POINT_PER_LIKE;
				other.P["like"] = I(other.P, "like") + 1;
				r["friendPoint"] = I(me.P, "friendPoint");
				r["gainedFriendPoint"] = FRIEND_POINT_PER_LIKE;
				break;
			case "like/get_list":
				r["likes"] = Arr(Page(m_Likes.Where(l => I(l, "to") == me.Id).Reverse(), q).Select(l => LikeEntry(l)));
				break;

			// ---- missions
			case "mission/getlist":
				r["missions"] = Arr(me.Missions.Values);
				break;
			case "mission/getlimitedlist":
				r["missions"] = new JsonArray();
				break;
			case "mission/clear":
				Mission(me, I(q, "missionId"))["clear"] = 1;
				r["lv"] = I(me.P, "level");
				r["exp"] = I(me.P, "exp");
				r["lvupRyo"] = 0;
				break;
			case "mission/getreward":
				found = Mission(me, I(q, "missionId"));
				if (I(found, "clear") == 0) { code = MISSION_NOT_CLEARED; break; }
				if (I(found, "reward") != 0) { code = MISSION_REWARD_ALREADY_COLLECTED; break; }
				// The mission's reward (MissionParam's reward columns), added to the player's totals.
				string[] mission = Row("MissionParam", 1, I(q, "missionId"));
				if (mission == null) { code = MISSION_NOT_EXIST; break; }
				found["reward"] = 1;
				r["gainedRyo"] = ColI(mission, MISSION_REWARD + 8);
				r["gainedKome"] = ColI(mission, MISSION_REWARD + 1);
				r["gainedZeni"] = ColI(mission, MISSION_REWARD);
				Gain(me, I(r, "gainedZeni"), I(r, "gainedKome"), ColI(mission, MISSION_REWARD + 2), I(r, "gainedRyo"), ColI(mission, MISSION_REWARD + 3));
				r["buildingId"] = IdOrNone(mission, MISSION_REWARD + 5);
				r["bgId"] = IdOrNone(mission, MISSION_REWARD + 6);
				r["effectId"] = IdOrNone(mission, MISSION_REWARD + 7);
				r["cardId"] = ColI(mission, MISSION_REWARD + 4);
				r["commander"] = I(r, "cardId") > 0 ? new JsonArray(AddCard(me, I(r, "cardId"), 1).DeepClone()) : new JsonArray();
				break;
			case "mission/post":
				Mission(me, I(q, "missionId"))["sns_post"] = 1;
				r["friendPoint"] = I(me.P, "friendPoint");
				r["gainedFriendPoint"] = 0;
				break;

			// ---- searches (exploration)
			case "search/start":
				// count is the stage, from 1 (SearchManager.GetReturnStr reads stage count - 1).
				found = new JsonObject { ["battle_id"] = 0, ["search_id"] = I(Start(q), "search_id"), ["deck_id"] = I(Start(q), "deck_id"), ["count"] = 1, ["return_time"] = Now(SEARCH_SECONDS) };
				me.Searches.RemoveAll(s => I(s, "deck_id") == I(found, "deck_id"));
				me.Searches.Add(found);
				r["startResult"] = found.DeepClone();
				break;
			case "search/get_list":
			case "search/get_status_list":
				r["searchs"] = Arr(me.Searches);
				break;
			case "search/get_status":
			case "search/get_reward":
			case "search/force_clear":
			case "search/abort":
			case "search/retire":
			case "search/cont":
			case "search/proceed":
			case "search/skip":
			case "debug/search_skip":
				found = me.Searches.FirstOrDefault(s => I(s, "deck_id") == I(Start(q), "deck_id") && I(s, "search_id") == I(Start(q), "search_id"));
				if (found == null) { code = SEARCH_NOT_EXIST; break; }
				code = SearchAction(me, api.Substring(api.IndexOf('/') + 1), found, r);
				break;
			case "search/get_histories":
				r["histories"] = Arr(me.Histories);
				break;
			case "search/post":
				r["friendPoint"] = I(me.P, "friendPoint");
				r["gainedFriendPoint"] = 0;
				break;

			// ---- presents, notices, places
			case "present_box/get_list":
				List<JsonObject> presents = me.Presents.Where(e => I(q, "kind") == 0 || I(e, "kind") == I(q, "kind")).ToList();
				r["entries"] = Arr(Page(presents, q));
				r["entryCount"] = presents.Count;
				break;
			case "present_box/take":
			case "present_box/take_many":
				List<int> taken = api == "present_box/take" ? new List<int> { I(q, "id") } : Ids(q, "ids");
				if (!taken.All(id => me.Presents.Any(e => I(e, "id") == id))) { code = PRESENT_BOX_ENTRY_NOT_FOUND; break; }
				TakePresents(me, me.Presents.Where(e => taken.Contains(I(e, "id"))).ToList(), api == "present_box/take_many", r);
				break;
			case "notice/get_list":
				r["notices"] = new JsonArray();
				break;
			case "notice/set_read":
				r["players_present_box_entries"] = new JsonArray();
				break;
			case "promotion/enter_code":
				// The one code this stand-in holds puts its present in the box, once per player.
				if (S(q, "code") != SERIAL_CODE) { code = PROMOTION_CODE_NOT_FOUND; break; }
				if (me.Codes.Contains(SERIAL_CODE)) { code = PROMOTION_CODE_ALREADY_USED; break; }
				me.Codes.Add(SERIAL_CODE);
				found = new JsonObject { ["id"] = m_NextPresentId++, ["kind"] = SERIAL_PRESENT_KIND, ["title"] = "シリアルコード特典", ["message"] = "", ["itemId"] = 0, ["amount"] = SERIAL_PRESENT_AMOUNT, ["createdAt"] = Now() };
				me.Presents.Add(found);
				r["players_present_box_entries"] = new JsonArray(found.DeepClone());
				break;
			case "location/checkin":
				// The area whose point (area_points) is nearest, and its speciality (AreaParam), kept as the player's.
				found = Area(q);
				if (found == null) { code = INVALID_PARAMETERS; break; }
				CopyArea(found, r);
				me.P["latestAreaId"] = I(found, "areaId");
				me.P["lastCheckedInAt"] = Now();
				me.Specialities.AddRange(Ids(found, "specialityIds").Except(me.Specialities));
				r["specialityIds"] = found["specialityIds"].DeepClone();
				r["buildingIds"] = new JsonArray();
				r["sns_otp"] = "";
				r["friendPoint"] = I(me.P, "friendPoint");
				r["zeni"] = 0;
				r["totalMovement"] = I(me.P, "totalMovement");
				break;
			case "location/get_area":
			case "sample/whereis":
				found = Area(q);
				if (found == null) { code = INVALID_PARAMETERS; break; }
				CopyArea(found, r);
				r["area"] = S(found, "areaName");
				r["lastCheckinAt"] = me.P["lastCheckedInAt"]?.DeepClone();
				break;
			case "location/getrecords":
				r["records"] = new JsonArray();
				break;
			case "location/post":
				r["friendPoint"] = I(me.P, "friendPoint");
				break;

			// ---- building storage
			case "building_storage/get_list":
				r["buildings"] = Arr(me.Storage);
				break;
			case "building_storage/put":
				List<int> slots = Ids(q, "slotIds"), buildings = Ids(q, "buildingIds");
				for (int i = 0; i < slots.Count && i < buildings.Count; i++)
				{
					me.Storage.RemoveAll(s => I(s, "id") == slots[i]);
					me.Storage.Add(new JsonObject { ["id"] = slots[i], ["buildingId"] = buildings[i] });
				}
				goto case "building_storage/save_town";
			case "building_storage/take":
			case "building_storage/delete":
				me.Storage.RemoveAll(s => Ids(q, "slotIds").Contains(I(s, "id")));
				if (api == "building_storage/delete") break;
				goto case "building_storage/save_town";
			case "building_storage/save_town":
				me.Towns[I(q, "townCd")] = new JsonObject { ["townCd"] = I(q, "townCd"), ["name"] = S(q, "name"), ["gridData"] = S(q, "gridData"), ["playersCommanderId"] = I(q, "playersCommanderId") };
				break;

			// ---- shop: products are listed, and a purchase is never paid
			case "shop/get_list":
				r["shopItems"] = Arr(ShopItems());
				break;
			case "shop/prepare_purchase":
				if (!ShopItems().Any(i => S(i, "productId") == S(q, "productId") && I(i, "platform") == I(q, "platform"))) code = SHOP_ITEM_NOT_FOUND;
				break;
			case "shop/get_payload":
				r["payload"] = "";
				break;
			case "shop/consume_ryo_start":
				r["transactionId"] = Guid.NewGuid().ToString("N");
				break;
			case "shop/finish_ryo_consumption":
				if (!PayRyo(me, I(q, "ryo"))) { code = RYO_SHORTAGE; break; }
				Ryo(me, r);
				break;
			case "shop/purchase_at_app_store":
				code = APP_STORE_INVALID_RECEIPT;
				break;
			case "shop/purchase_at_google_play":
				code = GOOGLE_PLAY_INVALID_STATUS;
				break;

			// ---- battles (StoreBattle.cs)
			case "battle/getlist":
			case "battle/search":
			case "debug/battle_getlist":
				code = BattleList(me, r);
				break;
			case "battle/config":
				foreach (string k in new[] { "notification", "autoplay", "dummy_candidate" }) me.BattleConfig[k] = I(q, k);
				goto case "battle/getconfig";
			case "battle/getconfig":
				foreach (var kv in me.BattleConfig) r[kv.Key] = kv.Value.DeepClone();
				break;
			case "battle/getrecord":
				r["record"] = BattleRecord(me).DeepClone();
				break;
			case "battle/getentrystatus":
				code = BattleEntryStatus(me, r);
				break;
			case "battle/getfieldinfo":
				code = BattleFieldInfo(me, q, r);
				break;
			case "battle/getfieldunits":
				code = BattleFieldUnits(me, q, r);
				break;
			case "battle/entryfield":
				code = BattleEntry(me, q);
				break;
			case "battle/getfieldcondition":
				code = BattleCondition(me, q, r);
				break;
			case "battle/getmap":
				code = BattleMap(r);
				break;
			case "battle/setact":
				code = BattleSetAct(me, q, r);
				break;
			case "battle/getturninfo":
				code = BattleTurnInfo(me, q, r);
				break;
			case "battle/gethistory":
				code = BattleHistory(me, q, r);
				break;
			case "battle/getresult":
				code = BattleResult(me, r);
				break;
			case "battle/cancel":
				code = BattleCancel(me, r);
				break;
			case "battle/revive":
				code = BattleRevive(me, q);
				break;
			case "battle/setmessage":
				code = BattleMessage(me, q);
				break;
			case "local_battle/set_support_bonus":
				code = SupportBonus(q);
				break;
			case "local_battle/getcard":
			case "local_battle/getcard_with_level":
			case "local_battle/getbattlecard":
				r["commanders"] = WonCards(me, q);
				break;

			// Today's likes and visits received, and the specialities held, of the players kept here.
			case "ranking/get_daily_like_ranking":
				Ranking(me, "like", p => m_Likes.Count(l => I(l, "to") == p.Id && S(l, "createdAt").StartsWith(Now().Substring(0, 10))), q, r);
				break;
			case "ranking/get_daily_visitor_ranking":
				Ranking(me, "visitor", p => m_Visits.Count(v => I(v, "to") == p.Id && S(v, "createdAt").StartsWith(Now().Substring(0, 10))), q, r);
				break;
			case "ranking/get_daily_speciality_ranking":
				Ranking(me, "speciality", p => p.Specialities.Count, q, r);
				break;
			// Not computed here (no movement or battle scores are kept), so the login flag does not open them.
			case "ranking/get_daily_movement_ranking":
			case "ranking/get_total_movement_ranking":
			case "ranking/get_daily_battle_ranking":
				r["rankings"] = new JsonArray();
				r["rank"] = 0;
				break;
			case "coop_building/build":
				if (Find(I(q, "playerId")) == null) code = PLAYER_NOT_FOUND;
				break;
			case "merchant/exchange":
				// No merchant is listed here (merchant/getlist), so none can be traded with.
				code = MERCHANT_NOT_AVAILABLE;
				break;
			case "merchant/getlist":
				r["merchants"] = new JsonArray();
				r["description"] = "";
				r["endAt"] = Now(3600);
				r["kome_zeni"] = 1;
				r["zeni_kome"] = 1;
				break;
			case "sample/echo_message":
				r["message"] = S(q, "message");
				break;

			// ---- debug calls of the game's own debug menu
			case "debug/add_commander":
				r["manageId"] = I(AddCard(me, I(q, "cardId"), 1), "manageId");
				break;
			case "debug/add_commanders":
			case "debug/add_commanders_with_level":
				List<int> lvs = Ids(q, "cardLvs");
				r["manageIds"] = new JsonArray(Ids(q, "cardIds").Select((id, i) => (JsonNode)I(AddCard(me, id, i < lvs.Count ? lvs[i] : 1), "manageId")).ToArray());
				break;
			case "debug/add_ryo":
				me.P["limitedRyo"] = I(me.P, "limitedRyo") + I(q, "limited_ryo");
				me.P["unlimitedRyo"] = I(me.P, "unlimitedRyo") + I(q, "unlimited_ryo");
				r["limited_ryo"] = I(me.P, "limitedRyo");
				r["unlimited_ryo"] = I(me.P, "unlimitedRyo");
				break;
			case "debug/levelup":
				me.P["level"] = I(q, "level");
				r["lv"] = I(q, "level");
				break;
			case "debug/put_specialities":
				me.Specialities.AddRange(Ids(q, "specialityIds").Except(me.Specialities));
				r["specialityIds"] = Ints(me.Specialities);
				break;
			case "debug/force_friend_accept":
				other = Find(I(q, "playerId"));
				if (other == null || other == me) { code = FRIEND_NOT_FOUND; break; }
				SetState(me, other, ACCEPTED, ACCEPTED);
				r["addedFriendSpecialityIds"] = new JsonArray(Ints(other.Specialities.Except(me.FriendSpecialities)));
				me.FriendSpecialities.AddRange(other.Specialities.Except(me.FriendSpecialities));
				other.FriendSpecialities.AddRange(me.Specialities.Except(other.FriendSpecialities));
				break;
			case "debug/reset_last_checkin_at":
				me.P["lastCheckedInAt"] = null;
				break;

			default:
				code = UNKNOWN_ERROR;
				break;
			}
			r["resultCode"] = code;
			r["serverTime"] = Now();
			r["serverVersion"] = 1;
			return r;
		}

		// ---- players

		PlayerRec NewPlayer(string name, int gender, int location)
		{
			PlayerRec p = new PlayerRec();
			p.Id = m_NextPlayerId++;
			p.LastLoginAt = DateTime.UtcNow;
			p.P = new JsonObject
			{
				["id"] = p.Id, ["name"] = name ?? "", ["gender"] = gender, ["level"] = 1, ["exp"] = 0, ["levelExp"] = 100,
				["side"] = 0, ["location"] = location, ["food"] = 0, ["latestAreaId"] = 0, ["unlimitedRyo"] = 0, ["limitedRyo"] = 0,
				["zeni"] = 0, ["totalMovement"] = 0, ["friendPoint"] = 0, ["loginCount"] = 0, ["loginStreakCount"] = 0,
				["invitationId"] = "", ["extraFriendCapacity"] = 0, ["extraTownCapacity"] = 0, ["extraDeckCapacity"] = 0,
				["extraBldgStorCapacity"] = 0, ["extraCommanderCapacity"] = 0, ["like"] = 0,
			};
			p.P["invitationId"] = p.Id.ToString();						// the code this player hands to those it invites

			m_Players[p.Id] = p;
			m_LastPlayerId = p.Id;
			return p;
		}

		/// <summary>
		/// The player of the session; without one (no login yet), the last player signed up or logged in, or a guest.
		/// </summary>
		PlayerRec Me(string sessionId)
		{
			int id;
			if (sessionId != null && m_Sessions.TryGetValue(sessionId, out id)) return m_Players[id];
			if (m_LastPlayerId != 0) return m_Players[m_LastPlayerId];
			return NewPlayer("ゲスト", 1, 13);
		}

		PlayerRec Find(int playerId)
		{
			PlayerRec p;
			return m_Players.TryGetValue(playerId, out p) ? p : null;
		}

		static void Ryo(PlayerRec me, JsonObject r)
		{
			r["limitedRyo"] = I(me.P, "limitedRyo");
			r["unlimitedRyo"] = I(me.P, "unlimitedRyo");
		}

		/// <summary>Spends limited ryo first, then unlimited; false when both together are short.</summary>
		static bool PayRyo(PlayerRec me, int ryo)
		{
			int limited = I(me.P, "limitedRyo"), unlimited = I(me.P, "unlimitedRyo");
			if (limited + unlimited < ryo) return false;
			int fromLimited = Math.Min(limited, ryo);
			me.P["limitedRyo"] = limited - fromLimited;
			me.P["unlimitedRyo"] = unlimited - (ryo - fromLimited);
			return true;
		}

		static JsonObject Record()
		{
			JsonObject r = new JsonObject();
			foreach (string k in new[] { "win", "lose", "kill", "count", "skill", "horseKill", "gunhorseKill", "gunKill", "archerKill", "towerKill", "ninjaKill", "spearKill", "towerBuild" }) r[k] = 0;
			return r;
		}

		static void CopyTown(JsonObject town, JsonObject r)
		{
			r["townCd"] = I(town, "townCd");
			r["name"] = S(town, "name");
			r["gridData"] = S(town, "gridData");
		}

		// ---- cards and decks

		JsonObject AddCard(PlayerRec p, int cardId, int level)
		{
			JsonObject card = NewCard(p.NextManageId++, cardId, level);
			p.Cards.Add(card);
			return card;
		}

		static JsonObject NewCard(int manageId, int cardId, int level)
		{
			return new JsonObject
			{
				["manageId"] = manageId, ["cardId"] = cardId, ["level"] = level, ["exp"] = 0, ["break_count"] = 0,
				["homeSkill1Lv"] = 1, ["homeSkill2Lv"] = 1, ["battleSkill1Lv"] = 1, ["battleSkill2Lv"] = 1, ["date"] = Now(), ["protect"] = 0,
			};
		}

		static JsonObject Card(PlayerRec p, int manageId)
		{
			return p.Cards.FirstOrDefault(c => I(c, "manageId") == manageId);
		}

		static void SetDeck(PlayerRec p, JsonObject deck, int deckId)
		{
			deck["id"] = deckId;
			for (int i = 0; i < p.Decks.Count; i++)
			{
				if (I((JsonObject)p.Decks[i], "id") == deckId)
				{
					p.Decks[i] = deck;
					return;
				}
			}
			p.Decks.Add(deck);
		}

		/// <summary>The first card of the first deck, else the first card.</summary>
		static JsonObject Leader(PlayerRec p)
		{
			List<int> ids = p.Decks.Count > 0 ? Ids((JsonObject)p.Decks[0], "manageIds") : new List<int>();
			return ids.Select(id => Card(p, id)).FirstOrDefault(c => c != null) ?? p.Cards.FirstOrDefault();
		}

		static List<JsonObject> Gachas()
		{
			return new List<JsonObject>
			{
				new JsonObject { ["id"] = 1, ["dispId"] = 1, ["name"] = "武将登用", ["description"] = "", ["ryo"] = 50, ["firstRyo"] = 50, ["friendPoint"] = 0, ["ticketId"] = 0, ["actId"] = 1, ["banner_id"] = 1, ["startAt"] = Now(-86400), ["endAt"] = Now(86400 * 365) },
				new JsonObject { ["id"] = 2, ["dispId"] = 2, ["name"] = "友情登用", ["description"] = "", ["ryo"] = 0, ["firstRyo"] = 0, ["friendPoint"] = 200, ["ticketId"] = 0, ["actId"] = 2, ["banner_id"] = 2, ["startAt"] = Now(-86400), ["endAt"] = Now(86400 * 365) },
			};
		}

		// ---- friends, mail, likes

		int State(PlayerRec me, PlayerRec other)
		{
			int state;
			return m_Friend.TryGetValue((me.Id, other.Id), out state) ? state : NONE;
		}

		void SetState(PlayerRec a, PlayerRec b, int stateOfA, int stateOfB)
		{
			m_Friend[(a.Id, b.Id)] = stateOfA;
			m_Friend[(b.Id, a.Id)] = stateOfB;
		}

		int FriendAction(PlayerRec me, string action, int playerId, JsonObject r)
		{
			PlayerRec other = Find(playerId);
			if (other == null) return FRIEND_NOT_FOUND;
			if (other == me) return INVALID_TARGET_PLAYER;
			int state = State(me, other);
			switch (action)
			{
			case "propose":
				if (state == ACCEPTED || state == PROPOSING) return INVALID_FRIENDSHIP_STATE;
				SetState(me, other, PROPOSING, PROPOSED);
				break;
			case "accept":
				if (state != PROPOSED) return INVALID_FRIENDSHIP_STATE;
				SetState(me, other, ACCEPTED, ACCEPTED);
				r["addedFriendSpecialityIds"] = Ints(other.Specialities.Except(me.FriendSpecialities));
				me.FriendSpecialities.AddRange(other.Specialities.Except(me.FriendSpecialities));
				other.FriendSpecialities.AddRange(me.Specialities.Except(other.FriendSpecialities));
				break;
			case "decline":
				if (state != PROPOSED) return INVALID_FRIENDSHIP_STATE;
				SetState(me, other, NONE, DECLINED);
				break;
			case "withdraw":
				if (state != PROPOSING) return INVALID_FRIENDSHIP_STATE;
				SetState(me, other, NONE, NONE);
				break;
			case "cancel":
				if (state != ACCEPTED) return INVALID_FRIENDSHIP_STATE;
				SetState(me, other, NONE, NONE);
				r["removedFriendSpecialityIds"] = Ints(other.Specialities);
				break;
			}
			return SUCCESS;
		}

		/// <summary>
		/// The friend list (every player with a state other than None) or the helper candidates (every other player
		/// who is not a friend).
		/// </summary>
		List<JsonObject> Friendships(PlayerRec me, bool candidates)
		{
			return m_Players.Values.Where(p => p != me && (candidates ? State(me, p) != ACCEPTED : State(me, p) != NONE))
				.Select(p => Friendship(p, State(me, p))).ToList();
		}

		JsonObject Friendship(PlayerRec p, int state)
		{
			JsonObject leader = Leader(p);
			List<JsonObject> deck = (p.Decks.Count > 0 ? Ids((JsonObject)p.Decks[0], "manageIds") : new List<int>())
				.Select(id => Card(p, id)).Where(c => c != null).ToList();
			JsonObject town = p.Towns.Values.FirstOrDefault();
			return new JsonObject
			{
				["playerId"] = p.Id, ["name"] = S(p.P, "name"), ["level"] = I(p.P, "level"), ["location"] = I(p.P, "location"),
				["gender"] = I(p.P, "gender"), ["state"] = state, ["lastLoginAt"] = Time(p.LastLoginAt), ["liked"] = false,
				["commanderId"] = leader == null ? 0 : I(leader, "cardId"), ["commanderLevel"] = leader == null ? 0 : I(leader, "level"),
				["commanderBreakCount"] = 0,
				["deck_name"] = p.Decks.Count > 0 ? S((JsonObject)p.Decks[0], "name") : "",
				["deck_ids"] = deck.Count == 0 ? new JsonArray(0) : new JsonArray(deck.Select(c => (JsonNode)I(c, "cardId")).ToArray()),
				["deck_levels"] = deck.Count == 0 ? new JsonArray(0) : new JsonArray(deck.Select(c => (JsonNode)I(c, "level")).ToArray()),
				["deck_break_counts"] = deck.Count == 0 ? new JsonArray(0) : new JsonArray(deck.Select(c => (JsonNode)0).ToArray()),
				["town_commanderId"] = town == null ? 0 : I(town, "playersCommanderId"), ["town_commanderLevel"] = 1, ["town_commanderBreakCount"] = 0,
			};
		}

		/// <summary>A list entry naming the sender, in the shape of RDHTypes.Mail.</summary>
		JsonObject MailEntry(JsonObject mail)
		{
			JsonObject e = Sender(Find(I(mail, "from")));
			e["id"] = I(mail, "id");
			e["isRead"] = (bool)mail["isRead"];
			e["createdAt"] = S(mail, "createdAt");
			return e;
		}

		/// <summary>A list entry naming who liked the town, in the shape of RDHTypes.LikeHistory.</summary>
		JsonObject LikeEntry(JsonObject like)
		{
			JsonObject e = Sender(Find(I(like, "from")));
			e["townCd"] = I(like, "townCd");
			e["createdAt"] = S(like, "createdAt");
			return e;
		}

		JsonObject Sender(PlayerRec p)
		{
			JsonObject leader = Leader(p);
			return new JsonObject
			{
				["playerId"] = p.Id, ["name"] = S(p.P, "name"), ["level"] = I(p.P, "level"), ["location"] = I(p.P, "location"),
				["gender"] = I(p.P, "gender"), ["lastLoginAt"] = Time(p.LastLoginAt),
				["commanderId"] = leader == null ? 0 : I(leader, "cardId"), ["commanderLevel"] = leader == null ? 0 : I(leader, "level"), ["commanderBreakCount"] = 0,
			};
		}

		bool LikedToday(PlayerRec me, PlayerRec other)
		{
			string today = Now().Substring(0, 10);
			return m_Likes.Any(l => I(l, "from") == me.Id && I(l, "to") == other.Id && S(l, "createdAt").StartsWith(today));
		}

		// ---- missions and searches

		static JsonObject Mission(PlayerRec p, int missionId)
		{
			JsonObject m;
			if (!p.Missions.TryGetValue(missionId, out m))
			{
				m = new JsonObject { ["id"] = missionId, ["reward"] = 0, ["clear"] = 0, ["sns_post"] = 0 };
				p.Missions[missionId] = m;
			}
			return m;
		}

		static JsonObject Start(JsonObject q)
		{
			return q["startData"] as JsonObject ?? new JsonObject();
		}

		int SearchAction(PlayerRec me, string action, JsonObject search, JsonObject r)
		{
			bool finished = string.CompareOrdinal(Now(), S(search, "return_time")) >= 0;
			// The reward of the stage reached (SearchParam's reward columns, ten to a stage; count is from 1).
			string[] row = Row("SearchParam", 1, I(search, "search_id"));
			int stage = SEARCH_REWARD_STEP * (Math.Min(Math.Max(I(search, "count"), 1), SEARCH_STAGES) - 1);
			Func<int, int> reward = col => ColI(row, col + stage);
			Func<int, JsonArray> opened = col => reward(col) > 0 ? new JsonArray(reward(col)) : new JsonArray();
			JsonObject result = new JsonObject
			{
				["search_id"] = I(search, "search_id"), ["deck_id"] = I(search, "deck_id"), ["count"] = I(search, "count"),
				["result_status"] = finished ? 1 : 0, ["exp"] = reward(SEARCH_REWARD + 2), ["card_exp"] = reward(SEARCH_REWARD + 9), ["ryo"] = reward(SEARCH_REWARD + 8),
				["zeni"] = reward(SEARCH_REWARD), ["food"] = reward(SEARCH_REWARD + 1), ["gacha_point"] = reward(SEARCH_REWARD + 3),
				["commanders"] = new JsonArray(), ["commanderIds"] = opened(SEARCH_REWARD + 4), ["buildingIds"] = opened(SEARCH_REWARD + 5), ["bgIds"] = opened(SEARCH_REWARD + 6), ["effectIds"] = opened(SEARCH_REWARD + 7),
			};
			switch (action)
			{
			case "get_status":
				r["resultData"] = result;
				break;
			case "get_reward":
				me.Searches.Remove(search);
				me.Histories.Add(new JsonObject { ["search_id"] = I(search, "search_id"), ["depth"] = I(search, "count") + 1 });
				Gain(me, I(result, "zeni"), I(result, "food"), I(result, "exp"), I(result, "ryo"), I(result, "gacha_point"));
				result["commanders"] = Arr(Ids(result, "commanderIds").Select(id => AddCard(me, id, 1)));
				result["exp_total"] = I(me.P, "exp");
				result["ryo_total"] = I(me.P, "limitedRyo") + I(me.P, "unlimitedRyo");
				result["gacha_point_total"] = I(me.P, "friendPoint");
				result["lv"] = I(me.P, "level");
				// The searching deck's cards gain the stage's card exp.
				JsonObject deck = me.Decks.OfType<JsonObject>().FirstOrDefault(d => I(d, "id") == I(search, "deck_id"));
				List<JsonObject> deckCards = Ids(deck, "manageIds").Select(id => Card(me, id)).Where(c => c != null).ToList();
				deckCards.ForEach(c => AddCardExp(c, I(result, "card_exp")));
				result["deckcards"] = Arr(deckCards);
				r["rewardData"] = result;
				break;
			case "force_clear":
				me.Searches.Remove(search);
				r["resultData"] = result;
				Ryo(me, r);
				break;
			case "abort":
			case "retire":
				me.Searches.Remove(search);
				break;
			case "cont":
			case "proceed":
				search["count"] = I(search, "count") + 1;
				search["return_time"] = Now(SEARCH_SECONDS);
				r["startResult"] = search.DeepClone();
				Ryo(me, r);
				break;
			case "skip":
				if (!PayRyo(me, PARAM[1])) return RYO_SHORTAGE;
				search["return_time"] = Now();
				Ryo(me, r);
				break;
			case "search_skip":
				search["return_time"] = Now();
				result["result_status"] = 1;
				r["resultData"] = result;
				break;
			}
			return SUCCESS;
		}

		/// <summary>
		/// Pays cost[0] ryo for each step of cost[1] slots added to the player's extra capacity, up to cost[2]; the
		/// reply carries the cost array as the login does.
		/// </summary>
		static int Increase(PlayerRec me, string key, string costKey, int[] cost, int added, int maxExceeded, JsonObject r)
		{
			r[costKey] = Ints(cost);
			if (added <= 0 || I(me.P, key) + added > cost[2]) return maxExceeded;
			if (!PayRyo(me, cost[0] * ((added + cost[1] - 1) / cost[1]))) return RYO_SHORTAGE;
			me.P[key] = I(me.P, key) + added;
			r[key] = I(me.P, key);
			Ryo(me, r);
			return SUCCESS;
		}

		/// <summary>Adds a reward to the player's totals (reward ryo is limited ryo, gacha points are friend points).</summary>
		static void Gain(PlayerRec me, int zeni, int food, int exp, int ryo, int friendPoint)
		{
			me.P["zeni"] = I(me.P, "zeni") + zeni;
			me.P["food"] = I(me.P, "food") + food;
			me.P["exp"] = I(me.P, "exp") + exp;
			me.P["limitedRyo"] = I(me.P, "limitedRyo") + ryo;
			me.P["friendPoint"] = I(me.P, "friendPoint") + friendPoint;
		}

		/// <summary>Hands presents over (PresentTopListController reads zeni and food as gains, ryo and friend points as totals).</summary>
		void TakePresents(PlayerRec me, List<JsonObject> presents, bool many, JsonObject r)
		{
			List<int> buildingIds = new List<int>(), bgIds = new List<int>(), effectIds = new List<int>(), specialityIds = new List<int>();
			List<JsonObject> cards = new List<JsonObject>();
			JsonObject results = new JsonObject();
			int zeni = 0, food = 0;
			foreach (JsonObject e in presents)
			{
				int amount = I(e, "amount"), itemId = I(e, "itemId");
				switch (I(e, "kind"))
				{
				case 1: zeni += amount; break;
				case 2: food += amount; break;
				case 3: Gain(me, 0, 0, 0, amount, 0); break;
				case 4: Gain(me, 0, 0, 0, 0, amount); break;
				case 5: buildingIds.Add(itemId); break;
				case 6: specialityIds.Add(itemId); me.Specialities.AddRange(new[] { itemId }.Except(me.Specialities)); break;
				case 7: cards.AddRange(Enumerable.Range(0, Math.Max(1, amount)).Select(i => AddCard(me, itemId, 1))); break;
				case 9: bgIds.Add(itemId); break;
				case 10: effectIds.Add(itemId); break;
				}
				me.Presents.Remove(e);
				results[I(e, "id").ToString()] = SUCCESS;
			}
			Gain(me, zeni, food, 0, 0, 0);
			r["zeni"] = zeni;
			r["food"] = food;
			r["friendPoint"] = I(me.P, "friendPoint");
			r["commanders"] = Arr(cards);
			Ryo(me, r);
			if (many)
			{
				r["buildingIds"] = Ints(buildingIds);
				r["bgIds"] = Ints(bgIds);
				r["effectIds"] = Ints(effectIds);
				r["specialityIds"] = Ints(specialityIds);
				r["items"] = new JsonArray();
				r["results"] = results;
				return;
			}
			r["buildingId"] = buildingIds.DefaultIfEmpty(-1).First();
			r["bgId"] = bgIds.DefaultIfEmpty(-1).First();
			r["effectId"] = effectIds.DefaultIfEmpty(-1).First();
			r["specialityId"] = specialityIds.DefaultIfEmpty(-1).First();
		}

		/// <summary>A ranking of every player kept here by the given score, in the shape of RDHTypes.LikeRanking and its like.</summary>
		void Ranking(PlayerRec me, string score, Func<PlayerRec, int> scoreOf, JsonObject q, JsonObject r)
		{
			List<PlayerRec> ranked = m_Players.Values.OrderByDescending(scoreOf).ThenBy(p => p.Id).ToList();
			r["rankings"] = Arr(Page(ranked.Select((p, i) =>
			{
				JsonObject e = Friendship(p, State(me, p));
				e["rank"] = i + 1;
				e[score] = scoreOf(p);
				return e;
			}), q));
			r["rank"] = ranked.IndexOf(me) + 1;
			r[score] = scoreOf(me);
		}

		static List<JsonObject> ShopItems()
		{
			return PRODUCTS.SelectMany((p, i) => new[] { 1, 2 }.Select(platform => new JsonObject
			{
				["id"] = i * 2 + platform, ["productId"] = p.productId, ["priceTier"] = i + 1, ["quantity"] = p.quantity, ["price"] = p.price,
				["platform"] = platform, ["name"] = "宝玉" + p.quantity + "個",
			})).ToList();
		}

		/// <summary>
		/// A town in the form CastleDataManager.ExportBinary writes (Base64 of its BinaryWriter stream): the buildings
		/// (BuildingData.Export: id, grid x and y, direction, chip state, state 2 (built), build end and next product
		/// time in seconds from 2014-01-01), then rice, zeni, background 1, no effect (-1) and the lord's manage id.
		/// </summary>
		static string LordTown(int lordManageId)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
				writer.Write(LORD_TOWN.Length);
				foreach (var (id, x, y, direction, chip) in LORD_TOWN)
				{
					writer.Write(id);
					foreach (int b in new[] { x, y, direction, chip, 2 }) writer.Write((byte)b);
					writer.Write(0);
					writer.Write(0);
				}
				writer.Write(0L);
				writer.Write(0L);
				writer.Write(1);
				writer.Write(-1);
				writer.Write(lordManageId);
				writer.Flush();
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		// ---- master data: the game's Resources/xlsDB tables, read as UnicodeCSVReader reads them (lines split at
		// commas and tabs), with the columns of each table's Load

		// ItemParam (CardParam), commander_evolution (CardEvolutionParam), commander_level (CardLevelParam),
		// MissionParam, SearchParam, AreaParam and area_points (AreaGPSParam) columns
		const int CARD_RARITY = 5, CARD_JOB_TYPE = 27, CARD_SYNTH_EXP = 37, CARD_SALE_MONEY = 38,
			EVOLUTION_ID = 2, EVOLUTION_SELL_FACTOR = 12, EVOLUTION_NEEDS_FOOD = 13, EVOLUTION_LEVEL_TABLE = 14,
			LEVEL_EXP = 1, LEVEL_EXP_NEXT = 2, LEVEL_TABLE = 3, LEVEL_LV = 4,
			MISSION_REWARD = 151, SEARCH_REWARD = 70, SEARCH_REWARD_STEP = 10, SEARCH_STAGES = 5,
			AREA_INDEX = 5, AREA_NAME = 4, AREA_SPECIALITY = 8, POINT_LATITUDE = 2, POINT_LONGITUDE = 3;

		/// <summary>
		/// The folder Resources/xlsDB: beside the running assembly (the tests' build copies the game's Resources
		/// there), else in the nearest folder above it that holds one (dotnet run from the project's source tree).
		/// </summary>
		static string DataFolder()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string folder = Path.Combine(dir.FullName, "Resources", "xlsDB");
				if (Directory.Exists(folder)) return folder;
			}
			return null;
		}

		static List<string[]> Table(string name)
		{
			string file = DataFolder() == null ? null : Path.Combine(DataFolder(), name + ".txt");
			if (file == null || !File.Exists(file)) return new List<string[]>();
			return File.ReadAllText(file).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(',', '\t')).ToList();
		}

		/// <summary>The last row whose key column holds id; skipped, as the game's Load skips them, are rows whose first column is empty.</summary>
		static string[] Row(string table, int keyColumn, int id, bool skipEmptyFirst = true)
		{
			return Table(table).LastOrDefault(row => (!skipEmptyFirst || Col(row, 0) != "") && ColI(row, keyColumn) == id);
		}

		static string Col(string[] row, int column)
		{
			return row != null && column < row.Length ? row[column] : "";
		}

		static int ColI(string[] row, int column)
		{
			int value;
			return int.TryParse(Col(row, column), out value) ? value : 0;
		}

		static float ColF(string[] row, int column)
		{
			float value;
			return float.TryParse(Col(row, column), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}

		static int IdOrNone(string[] row, int column)
		{
			return ColI(row, column) > 0 ? ColI(row, column) : -1;
		}

		static string[] CardRow(int cardId)
		{
			return Row("ItemParam", 1, cardId);
		}

		/// <summary>A card's evolution row is keyed by its rarity + 1.</summary>
		static string[] EvolutionRow(int cardId)
		{
			return Row("commander_evolution", EVOLUTION_ID, ColI(CardRow(cardId), CARD_RARITY) + 1, false);
		}

		/// <summary>CardData.GetSellPrice: the base price, plus factor * lv * 10 above level 1.</summary>
		static int SellPrice(JsonObject card)
		{
			int lv = I(card, "level");
			int bonus = lv > 1 ? (int)(ColF(EvolutionRow(I(card, "cardId")), EVOLUTION_SELL_FACTOR) * lv * 10) : 0;
			return ColI(CardRow(I(card, "cardId")), CARD_SALE_MONEY) + bonus;
		}

		/// <summary>CardData.GetEnpowerCost: the base card's rice per material, 20% more per level above 1.</summary>
		static int EnpowerCost(JsonObject baseCard, int materials)
		{
			int food = ColI(EvolutionRow(I(baseCard, "cardId")), EVOLUTION_NEEDS_FOOD);
			return (int)(food + (food * (I(baseCard, "level") - 1) * 0.2f)) * materials;
		}

		/// <summary>CardData.GetEnpowerExp: the material's exp per level, 10% more when its job is the base card's.</summary>
		static int EnpowerExp(JsonObject material, int baseJob)
		{
			string[] card = CardRow(I(material, "cardId"));
			int exp = ColI(card, CARD_SYNTH_EXP) * I(material, "level");
			return ColI(card, CARD_JOB_TYPE) == baseJob ? (int)(exp * 1.1f) : exp;
		}

		/// <summary>Adds exp to a card, and raises its level while its level table (commander_level) has a next level reached.</summary>
		static void AddCardExp(JsonObject card, int exp)
		{
			card["exp"] = I(card, "exp") + exp;
			int table = ColI(EvolutionRow(I(card, "cardId")), EVOLUTION_LEVEL_TABLE);
			Func<int, string[]> level = lv => Table("commander_level").LastOrDefault(row => ColI(row, LEVEL_TABLE) == table && ColI(row, LEVEL_LV) == lv);
			for (string[] now = level(I(card, "level")); now != null && level(I(card, "level") + 1) != null
				&& I(card, "exp") >= ColI(now, LEVEL_EXP) + ColI(now, LEVEL_EXP_NEXT); now = level(I(card, "level")))
			{
				card["level"] = I(card, "level") + 1;
			}
		}

		/// <summary>
		/// The area of the point (area_points) nearest to the request's lat and lng, with its AreaParam row's name,
		/// area number and speciality; null when no point is shipped.
		/// </summary>
		static JsonObject Area(JsonObject q)
		{
			double lat = Num(q, "lat"), lng = Num(q, "lng");
			string[] point = Table("area_points").Where(row => Col(row, 0) != "")
				.OrderBy(row => Math.Pow(ColF(row, POINT_LATITUDE) - lat, 2) + Math.Pow(ColF(row, POINT_LONGITUDE) - lng, 2)).FirstOrDefault();
			if (point == null) return null;
			string[] area = Row("AreaParam", 1, ColI(point, 0));
			return new JsonObject
			{
				["areaId"] = ColI(point, 0), ["areaCode"] = ColI(area, AREA_INDEX), ["areaName"] = area == null ? Col(point, 1) : Col(area, AREA_NAME),
				["specialityIds"] = ColI(area, AREA_SPECIALITY) > 0 ? new JsonArray(ColI(area, AREA_SPECIALITY)) : new JsonArray(),
			};
		}

		static void CopyArea(JsonObject area, JsonObject r)
		{
			r["areaId"] = I(area, "areaId");
			r["areaCode"] = I(area, "areaCode");
			r["areaName"] = S(area, "areaName");
			r["movement"] = 0;
		}

		// ---- JSON helpers

		/// <summary>Server time is Japan time, written without a zone, as the game's clock reads it.</summary>
		static string Now(int addSeconds = 0)
		{
			return Time(DateTime.UtcNow.AddSeconds(addSeconds));
		}

		static string Time(DateTime utc)
		{
			return utc.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
		}

		static int I(JsonObject o, string key)
		{
			JsonNode n = o?[key];
			if (n is JsonValue v)
			{
				if (v.TryGetValue(out int i)) return i;
				if (v.TryGetValue(out double d)) return (int)d;
				if (v.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
			}
			return 0;
		}

		static double Num(JsonObject o, string key)
		{
			JsonNode n = o?[key];
			return n is JsonValue v && v.TryGetValue(out double d) ? d : 0;
		}

		static string S(JsonObject o, string key)
		{
			JsonNode n = o?[key];
			return n is JsonValue v && v.TryGetValue(out string s) ? s : (n == null ? null : n.ToJsonString());
		}

		static List<int> Ids(JsonObject o, string key)
		{
			return o?[key] is JsonArray a ? a.Select(n => n is JsonValue v && v.TryGetValue(out int i) ? i : 0).ToList() : new List<int>();
		}

		static JsonArray Ints(IEnumerable<int> ids)
		{
			return new JsonArray(ids.Select(i => (JsonNode)i).ToArray());
		}

		static JsonArray Arr(IEnumerable<JsonObject> items)
		{
			return new JsonArray(items.Select(i => i.DeepClone()).ToArray());
		}

		static IEnumerable<JsonObject> Page(IEnumerable<JsonObject> items, JsonObject q)
		{
			int limit = I(q, "limit");
			items = items.Skip(I(q, "offset"));
			return limit > 0 ? items.Take(limit) : items;
		}
	}
}
