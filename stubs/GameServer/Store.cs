// Stands in for the game's server: what it keeps in memory of each player (sign-up, login session, town, deck and
// cards, mail, friend requests, likes, missions, searches, specialities, the saved data) and the reply each API
// sends, in the shape its RDH* class reads. Result codes are those of GameServer.eResult. Purchases are not
// verified here: a purchase is answered with the store's "invalid receipt" code, as for an unpaid one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
	public partial class Store
	{
		// GameServer.eResult
		const int SUCCESS = 0, PLAYER_NOT_FOUND = 202, INVALID_TARGET_PLAYER = 205, TOWN_NOT_FOUND = 206,
			RYO_SHORTAGE = 209, FRIEND_POINT_SHORTAGE = 212, COMMANDER_NOT_EXIST = 214, GACHA_NOT_AVAILABLE = 218,
			PRESENT_BOX_ENTRY_NOT_FOUND = 251, INVALID_FRIENDSHIP_STATE = 501, MAIL_NOT_FOUND = 504,
			LIKE_ALREADY_SENT = 505, FRIEND_NOT_FOUND = 508, APP_STORE_INVALID_RECEIPT = 605,
			GOOGLE_PLAY_INVALID_STATUS = 606, MISSION_NOT_CLEARED = 702, MISSION_REWARD_ALREADY_COLLECTED = 706,
			PROMOTION_CODE_NOT_FOUND = 761, SEARCH_NOT_EXIST = 785;
		// GameServer.eFriendState, as seen by the first player of a pair
		const int NONE = 0, PROPOSING = 1, PROPOSED = 2, ACCEPTED = 3, DECLINED = 4;
		const int FRIEND_POINT_PER_LIKE = 10;
		const int SEARCH_SECONDS = 60;
		static readonly int[] CARD_POOL = { 1000, 1003, 2001, 2002, 3001, 4002, 5001, 6000, 7001, 8001, 9002, 10001 };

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
		}

		readonly Dictionary<int, PlayerRec> m_Players = new Dictionary<int, PlayerRec>();
		readonly Dictionary<string, int> m_Sessions = new Dictionary<string, int>();
		readonly Dictionary<(int, int), int> m_Friend = new Dictionary<(int, int), int>();
		readonly List<JsonObject> m_Mails = new List<JsonObject>();
		readonly List<JsonObject> m_Likes = new List<JsonObject>();
		readonly Random m_Random = new Random();
		int m_NextPlayerId = 1001, m_NextMailId = 1, m_LastPlayerId;

		public Store()
		{
			// Two other lords, so that searches, helpers, friend requests and visits have someone to reach.
			foreach (var (name, location, cardId) in new[] { ("城主甲", 13, 2001), ("城主乙", 27, 3001) })
			{
				PlayerRec p = NewPlayer(name, 1, location);
				JsonObject card = AddCard(p, cardId, 5);
				p.Decks.Add(new JsonObject { ["id"] = 1, ["name"] = "第一部隊", ["battle_entry"] = 0, ["manageIds"] = new JsonArray((int)card["manageId"]) });
				p.Towns[1] = new JsonObject { ["townCd"] = 1, ["name"] = name + "の城", ["playersCommanderId"] = cardId, ["gridData"] = "" };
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
				me.P["invitationId"] = S(q, "invitationId");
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
				r["flag"] = 1024;									// search is open
				r["infomsg"] = "";
				r["mailCount"] = m_Mails.Count(m => I(m, "to") == me.Id && !(bool)m["isRead"]);
				// extra-capacity arrays: cost, amount added, limit
				r["townExtra"] = new JsonArray(100, 1, 5);
				r["friendExtra"] = new JsonArray(100, 5, 50);
				r["commanderExtra"] = new JsonArray(100, 10, 300);
				r["deckExtra"] = new JsonArray(100, 1, 10);
				r["bldgStorage"] = new JsonArray(100, 10, 100);
				r["exchangeRate"] = new JsonArray(1, 1000, 600);
				r["param"] = new JsonArray(100, 10, 10);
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
				r["present_cnt"] = 0;
				r["presents"] = new JsonArray();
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
				me.P["food"] = I(me.P, "food") + I(q, "kome");
				me.P["zeni"] = I(me.P, "zeni") + I(q, "zeni");
				Ryo(me, r);
				r["zeni"] = I(me.P, "zeni");
				r["kome"] = I(me.P, "food");
				r["time"] = I(q, "sec");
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
				me.Cards.RemoveAll(c => Ids(q, "manageIds").Contains(I(c, "manageId")));
				me.P["food"] = I(me.P, "food") + I(q, "foodTotal");
				r["food"] = I(me.P, "food");
				r["foodTotal"] = I(q, "foodTotal");
				break;
			case "commander/powerup":
				found = Card(me, I(q, "baseCommander"));
				if (found == null) { code = COMMANDER_NOT_EXIST; break; }
				me.Cards.RemoveAll(c => Ids(q, "manageIds").Contains(I(c, "manageId")));
				found["level"] = I(found, "level") + Ids(q, "manageIds").Count;
				me.P["food"] = I(me.P, "food") - I(q, "foodTotal");
				r["card"] = found.DeepClone();
				r["success"] = 1;
				r["limitbreak"] = 0;
				r["food"] = I(me.P, "food");
				r["foodTotal"] = I(q, "foodTotal");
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
				found["reward"] = 1;
				// The rewards come from master data this stand-in does not hold: nothing is gained or opened.
				r["gainedRyo"] = 0;
				r["gainedKome"] = 0;
				r["gainedZeni"] = 0;
				r["buildingId"] = -1;
				r["bgId"] = -1;
				r["effectId"] = -1;
				r["commander"] = new JsonArray();
				break;
			case "mission/post":
				Mission(me, I(q, "missionId"))["sns_post"] = 1;
				r["friendPoint"] = I(me.P, "friendPoint");
				r["gainedFriendPoint"] = 0;
				break;

			// ---- searches (exploration)
			case "search/start":
				found = new JsonObject { ["battle_id"] = 0, ["search_id"] = I(Start(q), "search_id"), ["deck_id"] = I(Start(q), "deck_id"), ["count"] = 0, ["return_time"] = Now(SEARCH_SECONDS) };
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
				found = me.Searches.FirstOrDefault(s => I(s, "deck_id") == I(Start(q), "deck_id") && I(s, "search_id") == I(Start(q), "search_id"));
				if (found == null) { code = SEARCH_NOT_EXIST; break; }
				SearchAction(me, api.Substring(7), found, r);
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
				r["entries"] = new JsonArray();
				r["entryCount"] = 0;
				break;
			case "present_box/take":
			case "present_box/take_many":
				code = PRESENT_BOX_ENTRY_NOT_FOUND;
				break;
			case "notice/get_list":
				r["notices"] = new JsonArray();
				break;
			case "notice/set_read":
			case "promotion/enter_code":
				r["players_present_box_entries"] = new JsonArray();
				if (api == "promotion/enter_code") code = PROMOTION_CODE_NOT_FOUND;
				break;
			case "location/checkin":
				r["specialityIds"] = new JsonArray();
				r["buildingIds"] = new JsonArray();
				r["areaName"] = "";
				r["sns_otp"] = "";
				r["friendPoint"] = I(me.P, "friendPoint");
				r["zeni"] = I(me.P, "zeni");
				r["totalMovement"] = I(me.P, "totalMovement");
				break;
			case "location/get_area":
				r["areaName"] = "";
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

			// ---- shop: nothing is sold here
			case "shop/get_list":
				r["shopItems"] = new JsonArray();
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
			case "local_battle/getcard":
			case "local_battle/getcard_with_level":
			case "local_battle/getbattlecard":
				r["commanders"] = WonCards(me, q);
				break;

			case "ranking/get_daily_visitor_ranking":
			case "ranking/get_daily_speciality_ranking":
			case "ranking/get_daily_movement_ranking":
			case "ranking/get_total_movement_ranking":
			case "ranking/get_daily_battle_ranking":
			case "ranking/get_daily_like_ranking":
				r["rankings"] = new JsonArray();
				r["rank"] = 0;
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

		void SearchAction(PlayerRec me, string action, JsonObject search, JsonObject r)
		{
			bool finished = string.CompareOrdinal(Now(), S(search, "return_time")) >= 0;
			JsonObject result = new JsonObject
			{
				["search_id"] = I(search, "search_id"), ["deck_id"] = I(search, "deck_id"), ["count"] = I(search, "count"),
				["result_status"] = finished ? 1 : 0, ["exp"] = 0, ["card_exp"] = 0, ["ryo"] = 0, ["zeni"] = 0, ["food"] = 0, ["gacha_point"] = 0,
				["commanders"] = new JsonArray(), ["commanderIds"] = new JsonArray(), ["buildingIds"] = new JsonArray(), ["bgIds"] = new JsonArray(), ["effectIds"] = new JsonArray(),
			};
			switch (action)
			{
			case "get_status":
				r["resultData"] = result;
				break;
			case "get_reward":
				me.Searches.Remove(search);
				me.Histories.Add(new JsonObject { ["search_id"] = I(search, "search_id"), ["depth"] = I(search, "count") + 1 });
				foreach (string k in new[] { "exp_total", "ryo_total", "gacha_point_total", "lv" }) result[k] = k == "lv" ? I(me.P, "level") : 0;
				result["deckcards"] = new JsonArray();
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
				search["return_time"] = Now();
				Ryo(me, r);
				break;
			}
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
