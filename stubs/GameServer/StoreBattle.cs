// Stands in for the game's server's battles (battle/* and local_battle/*): the cards a CPU battle drops or rewards,
// which are added to the player, and battles against another lord that the stand-in holds. Each player is offered one
// field against the first lord made in Store's constructor; the field runs by the clock from when it was offered
// (turn_time seconds a turn, turn_max turns, the side in turn from side_first; both counts are settings of the
// stand-in, BattleTurnSeconds and BattleTurnMax, 60 and 10 unless a caller sets them). The player's entry (side,
// decks) and every act sent are kept; the lord's decks stand on the other side, and at the start of each of the
// lord's turns its units attack a player's unit beside them, else wait. The map is the stand-in's own: MAP_W x MAP_H plain cells (chip 0). Plain rules from
// the cards' master rows (ItemParam) stand for the server's sums: a unit has its deck's cards' soldiers and its
// leader's job, and an attack takes the attacker's leader's attack less the target's leader's defence, at least
// DAMAGE_MIN. The field ends when a side has no unit left or at battle_end_date (its turn info then tells the turn past
// the last, closed); the result pays the regulation's rewards on a win, once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStub
{
	public partial class Store
	{
		// GameServer.eResult
		const int BATTLE_FIELD_NOT_EXIST = 301, BATTLE_FIELD_ENTRY_CLOSEED = 304, BATTLE_FIELD_NOT_STARTED = 307,
			BATTLE_FIELD_CLOSED = 308, BATTLE_NOT_MY_TURN = 309, BATTLE_UNIT_MOVE_FAILED = 310, BATTLE_TARGET_NOT_EXIST = 311,
			BATTLE_NOT_ENTRY = 312, BATTLE_NOT_FINISHED = 314, BATTLE_REWARD_ALREADY_COLLECTED = 315,
			BATTLE_ENTRY_CANNOT_CANCEL = 333, BATTLE_TURN_ENDED = 334, BATTLE_ENTRY_DECK_NOT_EXIST = 338, BATTLE_UNIT_INVALID_ID = 340,
			BATTLE_REWARD_NOT_COLLECTED = 342;
		// GameServer.eAct
		const int ACT_WAIT = 0, ACT_ATTACK = 1, ACT_REVIVE = 4;
		const int EAST = 1, WEST = 2;
		const int MAP_W = 7, MAP_H = 5, MAP_ID = 1;
		const int TURN_SECONDS = 60, TURN_MAX = 10, WAIT_SECONDS = 10, DAMAGE_MIN = 80;
		// ItemParam (CardParam) columns
		const int CARD_SOLDIER = 12, CARD_ATTACK = 13, CARD_DEFENCE = 14;

		class BattleRec
		{
			public JsonObject Regulation;									// RDHTypes.BattleRegulation
			public DateTime StartUtc;
			public int Side;												// the player's side: EAST or WEST; 0 before the entry
			public int LordId;
			public List<JsonObject> Units = new List<JsonObject>();		// RDHTypes.BattleUnitData
			public Dictionary<int, JsonArray> InitialUnits = new Dictionary<int, JsonArray>();
			public Dictionary<int, List<JsonObject>> History = new Dictionary<int, List<JsonObject>>();	// RDHTypes.BattleHistory by turn
			public int Turn;												// the last turn started
			public int EndTurn;												// the turn the field ended in; 0 while it runs
			public bool Rewarded;
		}

		readonly Dictionary<int, BattleRec> m_Battles = new Dictionary<int, BattleRec>();
		readonly Dictionary<int, JsonObject> m_BattleRecords = new Dictionary<int, JsonObject>();
		readonly Dictionary<int, int> m_Supports = new Dictionary<int, int>();		// supports given, by helper
		int m_NextFieldId = 1;
		/// <summary>Settings for the fields offered from now on: a turn's length in seconds (turn_time) and the turns a field runs (turn_max).</summary>
		public int BattleTurnSeconds = TURN_SECONDS, BattleTurnMax = TURN_MAX;

		/// <summary>The player's field: the one entered, else one offered now (a new one after a result was taken or
		/// once an offered one's entry has closed).</summary>
		BattleRec Field(PlayerRec me)
		{
			BattleRec b;
			if (m_Battles.TryGetValue(me.Id, out b) && !b.Rewarded && (b.Side != 0 || DateTime.UtcNow < b.StartUtc.AddSeconds(I(b.Regulation, "turn_time") * I(b.Regulation, "turn_max")))) return b;
			PlayerRec lord = m_Players.Values.First(p => p != me);
			DateTime start = DateTime.UtcNow;
			start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerSecond));	// to the second, as the dates the game reads the turns from
			b = new BattleRec { StartUtc = start, LordId = lord.Id };
			int fieldId = m_NextFieldId++;
			b.Regulation = new JsonObject
			{
				["id"] = fieldId, ["battle_id"] = fieldId, ["name"] = S(lord.P, "name") + "との合戦", ["description"] = S(lord.P, "name") + "の軍と戦う",
				["saletext"] = "", ["type"] = 1, ["rule"] = 1, ["environment"] = 0, ["map_id"] = MAP_ID, ["initPosID"] = 0,
				["status"] = 1, ["result"] = 0, ["result_reason"] = 0,
				["start_date"] = Time(start.AddSeconds(-60)), ["end_date"] = Time(start.AddSeconds(BattleTurnSeconds * BattleTurnMax)),
				["battle_start_date"] = Time(start), ["battle_end_date"] = Time(start.AddSeconds(BattleTurnSeconds * BattleTurnMax)),
				["turn"] = 0, ["turn_max"] = BattleTurnMax, ["turn_time"] = BattleTurnSeconds, ["side_first"] = EAST,
				["lv_min"] = 0, ["lv_max"] = 0, ["count_min"] = 1, ["count_max"] = 3, ["cost"] = 0, ["clan1"] = 0, ["clan2"] = 0,
				["east_type"] = 0, ["east_areas"] = 0, ["east_units"] = 0, ["east_unit_max"] = 3, ["east_entries"] = 0, ["east_entries_min"] = 1, ["east_entries_max"] = 1,
				["west_type"] = 0, ["west_areas"] = 0, ["west_units"] = 0, ["west_unit_max"] = 3, ["west_entries"] = 0, ["west_entries_min"] = 1, ["west_entries_max"] = 1,
				["card_id"] = 0, ["building_id"] = 0, ["specialities_id"] = 0, ["gacha_ticket_id"] = 0, ["ryo"] = 0, ["zeni"] = 500, ["kome"] = 300, ["exp"] = 10,
			};
			m_Battles[me.Id] = b;
			return b;
		}

		BattleRec Entered(PlayerRec me, JsonObject q)
		{
			BattleRec b;
			return m_Battles.TryGetValue(me.Id, out b) && b.Side != 0 && I(b.Regulation, "id") == I(q, "fieldId") ? b : null;
		}

		int BattleList(PlayerRec me, JsonObject r)
		{
			BattleRec b = Field(me);
			Advance(b);
			r["fields"] = new JsonArray(b.Regulation.DeepClone());
			return SUCCESS;
		}

		int BattleEntryStatus(PlayerRec me, JsonObject r)
		{
			BattleRec b = Field(me);
			// entries[type]: fields open for entry by type (1 normal, 2 special, 3 limited)
			JsonArray entries = new JsonArray(0, 0, 0, 0);
			if (b.Side == 0) entries[I(b.Regulation, "type")] = 1;
			r["entries"] = entries;
			// result_status: GameServer.eBattleEntryStatus (1 in battle, 2 win, 3 lose, 4 draw)
			r["entrystatus"] = b.Side == 0 ? new JsonObject { ["id"] = 0, ["rewarded"] = false, ["result_status"] = 0 }
				: new JsonObject { ["id"] = I(b.Regulation, "id"), ["rewarded"] = b.Rewarded, ["result_status"] = Advance(b) == 0 ? 1 : 2 + Outcome(b) };
			return SUCCESS;
		}

		int BattleFieldInfo(PlayerRec me, JsonObject q, JsonObject r)
		{
			BattleRec b = Field(me);
			if (I(b.Regulation, "id") != I(q, "fieldId")) return BATTLE_FIELD_NOT_EXIST;
			Advance(b);
			r["info"] = b.Regulation.DeepClone();
			return SUCCESS;
		}

		int BattleEntry(PlayerRec me, JsonObject q)
		{
			BattleRec b;
			if (m_Battles.TryGetValue(me.Id, out b) && b.Side != 0 && !b.Rewarded) return BATTLE_REWARD_NOT_COLLECTED;
			b = Field(me);
			if (I(b.Regulation, "id") != I(q, "fieldId")) return BATTLE_FIELD_NOT_EXIST;
			if (Advance(b) != 0) return BATTLE_FIELD_ENTRY_CLOSEED;
			List<int> deckIds = Ids(q, "deckIds");
			List<JsonObject> decks = deckIds.Select(id => me.Decks.OfType<JsonObject>().FirstOrDefault(d => I(d, "id") == id)).ToList();
			if (decks.Count == 0 || decks.Any(d => d == null || !Ids(d, "manageIds").Any(m => Card(me, m) != null))) return BATTLE_ENTRY_DECK_NOT_EXIST;
			b.Side = I(q, "entrySide") == WEST ? WEST : EAST;
			PlayerRec lord = Find(b.LordId);
			b.Units.Clear();
			for (int i = 0; i < decks.Count; i++) b.Units.Add(NewUnit(me, decks[i], b.Side, i));
			for (int i = 0; i < lord.Decks.Count; i++) b.Units.Add(NewUnit(lord, (JsonObject)lord.Decks[i], 3 - b.Side, i));
			foreach (string side in new[] { "east", "west" })
			{
				int n = b.Units.Count(u => I(u, "side") == (side == "east" ? EAST : WEST));
				b.Regulation[side + "_entries"] = 1;
				b.Regulation[side + "_units"] = n;
			}
			b.Turn = 0;
			Advance(b);
			return SUCCESS;
		}

		/// <summary>A deck as a unit: its cards, leader first, and its start cell in its side's column.</summary>
		JsonObject NewUnit(PlayerRec p, JsonObject deck, int side, int index)
		{
			List<JsonObject> cards = Ids(deck, "manageIds").Select(m => Card(p, m)).Where(c => c != null).ToList();
			int hp = cards.Sum(c => ColI(CardRow(I(c, "cardId")), CARD_SOLDIER));
			return new JsonObject
			{
				["playerId"] = p.Id, ["deck_id"] = I(deck, "id"), ["deck_name"] = S(deck, "name") ?? "", ["name"] = S(p.P, "name"),
				["playerLv"] = I(p.P, "level"), ["side"] = side, ["x"] = side == EAST ? 0 : MAP_W - 1, ["y"] = side == EAST ? index : MAP_H - 1 - index,
				["hp"] = hp, ["sp"] = 0, ["buildingType"] = 0, ["dummy_player_unit"] = false, ["revive_turn"] = 0, ["hp_beforeRecovery"] = 0,
				["statusChange"] = new JsonObject(), ["statusChangeTurn"] = new JsonObject(),	// no skill here changes a unit's status: all 0
				["job_type"] = cards.Count > 0 ? ColI(CardRow(I(cards[0], "cardId")), CARD_JOB_TYPE) : 0,
				["deck_cards"] = new JsonArray(cards.Select(c => (JsonNode)new JsonObject { ["cardId"] = I(c, "cardId"), ["lv"] = I(c, "level"), ["breakcnt"] = I(c, "break_count") }).ToArray()),
			};
		}

		/// <summary>The side in turn: odd turns side_first, even turns the other.</summary>
		static int TurnSide(BattleRec b, int turn)
		{
			int first = I(b.Regulation, "side_first");
			return (turn & 1) == 1 ? first : 3 - first;
		}

		/// <summary>Starts every turn the clock has reached (the lord acting in its own), ends the field when a side is
		/// gone or the time is up, and answers the turn it ended in (0 while it runs).</summary>
		int Advance(BattleRec b)
		{
			if (b.EndTurn != 0 || b.Side == 0) return b.EndTurn;
			int now = (int)((DateTime.UtcNow - b.StartUtc).TotalSeconds / I(b.Regulation, "turn_time")) + 1;
			while (b.Turn < Math.Min(now, I(b.Regulation, "turn_max")) && !Gone(b))
			{
				b.Turn++;
				b.InitialUnits[b.Turn] = Arr(b.Units);
				if (TurnSide(b, b.Turn) != b.Side) LordActs(b);
			}
			if (Gone(b) || now > I(b.Regulation, "turn_max")) b.EndTurn = Math.Max(1, b.Turn);
			b.Regulation["turn"] = b.Turn;
			b.Regulation["status"] = b.EndTurn == 0 ? 1 : 2;
			return b.EndTurn;
		}

		static bool Gone(BattleRec b)
		{
			return !b.Units.Any(u => I(u, "side") == EAST && I(u, "hp") > 0) || !b.Units.Any(u => I(u, "side") == WEST && I(u, "hp") > 0);
		}

		void LordActs(BattleRec b)
		{
			foreach (JsonObject unit in b.Units.Where(u => I(u, "playerId") == b.LordId && I(u, "hp") > 0).ToList())
			{
				JsonObject target = b.Units.FirstOrDefault(u => I(u, "side") == b.Side && I(u, "hp") > 0
					&& Math.Abs(I(u, "x") - I(unit, "x")) + Math.Abs(I(u, "y") - I(unit, "y")) == 1);
				JsonObject act = new JsonObject { ["act"] = target == null ? ACT_WAIT : ACT_ATTACK, ["actParam"] = 0, ["deckCardId"] = 0,
					["x"] = target == null ? I(unit, "x") : I(target, "x"), ["y"] = target == null ? I(unit, "y") : I(target, "y") };
				Act(b, unit, new JsonArray(), act, target);
			}
		}

		/// <summary>Keeps an act in the turn's history: a move to the last track cell, an attack on the target.</summary>
		JsonObject Act(BattleRec b, JsonObject unit, JsonArray tracks, JsonObject act, JsonObject target)
		{
			if (tracks.Count > 0)
			{
				unit["x"] = I((JsonObject)tracks[tracks.Count - 1], "x");
				unit["y"] = I((JsonObject)tracks[tracks.Count - 1], "y");
			}
			JsonArray results = new JsonArray();
			if (target != null)
			{
				int damage = Math.Min(I(target, "hp"), Math.Max(DAMAGE_MIN, LeaderStat(unit, CARD_ATTACK) - LeaderStat(target, CARD_DEFENCE)));
				results.Add(new JsonObject { ["playerId"] = I(target, "playerId"), ["deckId"] = I(target, "deck_id"), ["damage"] = damage,
					["hp"] = I(target, "hp"), ["remainHp"] = I(target, "hp") - damage });
				target["hp"] = I(target, "hp") - damage;
			}
			JsonObject history = new JsonObject
			{
				["playerId"] = I(unit, "playerId"), ["deckId"] = I(unit, "deck_id"), ["act"] = act.DeepClone(), ["tracks"] = tracks.DeepClone(),
				["results"] = results, ["drops"] = new JsonArray(), ["date"] = Now(), ["message"] = "",
			};
			if (!b.History.ContainsKey(b.Turn)) b.History[b.Turn] = new List<JsonObject>();
			b.History[b.Turn].Add(history);
			return history;
		}

		static int LeaderStat(JsonObject unit, int column)
		{
			JsonArray cards = unit["deck_cards"] as JsonArray;
			return cards == null || cards.Count == 0 ? 0 : ColI(CardRow(I((JsonObject)cards[0], "cardId")), column);
		}

		int BattleSetAct(PlayerRec me, JsonObject q, JsonObject r)
		{
			BattleRec b = Entered(me, q);
			if (b == null) return BATTLE_NOT_ENTRY;
			if (Advance(b) != 0) return BATTLE_FIELD_CLOSED;
			if (I(q, "turn") != b.Turn) return BATTLE_TURN_ENDED;
			if (TurnSide(b, b.Turn) != b.Side) return BATTLE_NOT_MY_TURN;
			JsonObject unit = b.Units.FirstOrDefault(u => I(u, "playerId") == me.Id && I(u, "deck_id") == I(q, "deckId") && I(u, "hp") > 0);
			if (unit == null) return BATTLE_UNIT_INVALID_ID;
			if (b.History.TryGetValue(b.Turn, out List<JsonObject> done) && done.Any(h => I(h, "playerId") == me.Id && I(h, "deckId") == I(q, "deckId"))) return BATTLE_TURN_ENDED;
			// The tracks must go cell by cell from the unit over free cells of the map.
			JsonArray tracks = q["tracks"] as JsonArray ?? new JsonArray();
			int x = I(unit, "x"), y = I(unit, "y");
			foreach (JsonObject t in tracks.OfType<JsonObject>())
			{
				int tx = I(t, "x"), ty = I(t, "y");
				if (tx == I(unit, "x") && ty == I(unit, "y") && x == tx && y == ty) continue;
				if (Math.Abs(tx - x) + Math.Abs(ty - y) != 1 || tx < 0 || ty < 0 || tx >= MAP_W || ty >= MAP_H
					|| b.Units.Any(u => u != unit && I(u, "hp") > 0 && I(u, "x") == tx && I(u, "y") == ty)) return BATTLE_UNIT_MOVE_FAILED;
				x = tx;
				y = ty;
			}
			JsonObject act = q["act"] as JsonObject ?? new JsonObject();
			JsonObject target = null;
			if (I(act, "act") == ACT_ATTACK)
			{
				target = b.Units.FirstOrDefault(u => I(u, "side") != b.Side && I(u, "hp") > 0 && I(u, "x") == I(act, "x") && I(u, "y") == I(act, "y"));
				if (target == null) return BATTLE_TARGET_NOT_EXIST;
			}
			JsonObject history = Act(b, unit, tracks, act, target);
			r["tracks"] = history["tracks"].DeepClone();
			r["actResult"] = history["results"].DeepClone();
			r["drops"] = new JsonArray();
			return SUCCESS;
		}

		int BattleCondition(PlayerRec me, JsonObject q, JsonObject r)
		{
			BattleRec b = Entered(me, q);
			if (b == null) return BATTLE_NOT_ENTRY;
			Advance(b);
			foreach (string k in new[] { "battle_id", "map_id", "status", "result", "result_reason", "turn", "east_entries", "west_entries", "east_areas", "west_areas" })
				r[k] = I(b.Regulation, k);
			r["east_units"] = b.Units.Count(u => I(u, "side") == EAST && I(u, "hp") > 0);
			r["west_units"] = b.Units.Count(u => I(u, "side") == WEST && I(u, "hp") > 0);
			return SUCCESS;
		}

		int BattleTurnInfo(PlayerRec me, JsonObject q, JsonObject r)
		{
			BattleRec b = Entered(me, q);
			if (b == null) return BATTLE_NOT_ENTRY;
			int end = Advance(b);
			int turn = end == 0 ? b.Turn : b.Turn + 1;		// once ended, the turn past the last (as the game's own CPU battle answers)
			TurnOf(b, turn, r);
			r["turn"] = turn;
			r["units"] = Arr(b.Units);
			r["towers"] = new JsonArray();
			r["wait_time"] = WAIT_SECONDS;
			r["players"] = new JsonArray(new[] { me.Id, b.LordId }.Select(id =>
			{
				JsonObject leader = Leader(Find(id));
				return (JsonNode)new JsonObject { ["playerId"] = id, ["dummy_player"] = false,
					["townCommander"] = new JsonArray(I(leader, "cardId"), I(leader, "level"), I(leader, "break_count")) };
			}).ToArray());
			if (b.Turn == 0) return BATTLE_FIELD_NOT_STARTED;
			return end == 0 ? SUCCESS : BATTLE_FIELD_CLOSED;
		}

		/// <summary>A turn's record: the units as it began, its acts and each side's soldiers now.</summary>
		void TurnOf(BattleRec b, int turn, JsonObject r)
		{
			List<JsonObject> history;
			r["history"] = b.History.TryGetValue(turn, out history) ? Arr(history) : new JsonArray();
			r["initial_units"] = b.InitialUnits.TryGetValue(turn, out JsonArray units) ? units.DeepClone() : Arr(b.Units);
			r["initial_towers"] = new JsonArray();
			// Each side's soldiers now and at the start (the game's gauge reads [0] and [1]).
			foreach (int side in new[] { EAST, WEST })
				r[side == EAST ? "east_hp" : "west_hp"] = Ints(new[] { b.Units, b.InitialUnits[1].OfType<JsonObject>() }.Select(us => us.Where(u => I(u, "side") == side).Sum(u => I(u, "hp"))));
		}

		int BattleHistory(PlayerRec me, JsonObject q, JsonObject r)
		{
			BattleRec b = Entered(me, q);
			if (b == null) return BATTLE_NOT_ENTRY;
			Advance(b);
			TurnOf(b, I(q, "turn"), r);
			return SUCCESS;
		}

		int BattleFieldUnits(PlayerRec me, JsonObject q, JsonObject r)
		{
			BattleRec b = Entered(me, q);
			r["units"] = b == null ? new JsonArray() : Arr(b.Units);
			return SUCCESS;
		}

		static int BattleMap(JsonObject r)
		{
			r["w"] = MAP_W;
			r["h"] = MAP_H;
			r["backgroundId"] = 1;
			r["mapdata"] = Ints(new int[MAP_W * MAP_H]);
			return SUCCESS;
		}

		/// <summary>0 when the player's side won, 1 lost, 2 drew (soldiers left compared).</summary>
		static int Outcome(BattleRec b)
		{
			int mine = b.Units.Where(u => I(u, "side") == b.Side).Sum(u => Math.Max(0, I(u, "hp")));
			int theirs = b.Units.Where(u => I(u, "side") != b.Side).Sum(u => Math.Max(0, I(u, "hp")));
			return mine > theirs ? 0 : mine < theirs ? 1 : 2;
		}

		int BattleResult(PlayerRec me, JsonObject r)
		{
			BattleRec b;
			if (!m_Battles.TryGetValue(me.Id, out b) || b.Side == 0) return BATTLE_NOT_ENTRY;
			if (Advance(b) == 0) return BATTLE_NOT_FINISHED;
			if (b.Rewarded) return BATTLE_REWARD_ALREADY_COLLECTED;
			b.Rewarded = true;
			int result = Outcome(b);
			bool win = result == 0;
			JsonObject reg = b.Regulation;
			r["fieldId"] = I(reg, "id");
			r["result"] = result;
			r["reason"] = Gone(b) ? 2 : 1;
			r["end_date"] = Now();
			foreach (var (key, field) in new[] { ("rewardZeni", "zeni"), ("rewardKome", "kome"), ("rewardRyo", "ryo"), ("rewardExp", "exp") })
				r[key] = win ? I(reg, field) : 0;
			me.P["zeni"] = I(me.P, "zeni") + I(r, "rewardZeni");
			me.P["food"] = I(me.P, "food") + I(r, "rewardKome");
			me.P["limitedRyo"] = I(me.P, "limitedRyo") + I(r, "rewardRyo");
			me.P["exp"] = I(me.P, "exp") + I(r, "rewardExp");
			r["dropZeni"] = 0;
			r["dropKome"] = 0;
			r["lvupRyo"] = 0;
			r["lv"] = I(me.P, "level");
			r["exp"] = I(me.P, "exp");
			r["rewardBuildingId"] = 0;
			r["rewardSpecialitiesId"] = 0;
			r["rewardGachaTicketId"] = 0;
			r["rewardCommanders"] = win && I(reg, "card_id") > 0 ? new JsonArray(AddCard(me, I(reg, "card_id"), 1).DeepClone()) : new JsonArray();
			r["dropCommanders"] = new JsonArray();
			JsonObject record = Record();
			record["count"] = 1;
			record[win ? "win" : "lose"] = result == 2 ? 0 : 1;
			record["kill"] = win ? b.Units.Count(u => I(u, "side") != b.Side && I(u, "hp") <= 0) : 0;
			r["record"] = record;
			JsonObject total = BattleRecord(me);
			foreach (var kv in record) total[kv.Key] = I(total, kv.Key) + I(record, kv.Key);
			r["total_record"] = total.DeepClone();
			r["ranking"] = new JsonArray();
			return SUCCESS;
		}

		JsonObject BattleRecord(PlayerRec me)
		{
			JsonObject record;
			if (!m_BattleRecords.TryGetValue(me.Id, out record)) m_BattleRecords[me.Id] = record = Record();
			return record;
		}

		/// <summary>The entry stands once made: the field runs from when it was offered.</summary>
		int BattleCancel(PlayerRec me, JsonObject r)
		{
			BattleRec b;
			if (!m_Battles.TryGetValue(me.Id, out b) || b.Side == 0 || b.Rewarded) return BATTLE_NOT_ENTRY;
			r["fieldId"] = I(b.Regulation, "id");
			return BATTLE_ENTRY_CANNOT_CANCEL;
		}

		/// <summary>A fallen unit of the player's comes back with the soldiers it began with, kept as a revive act.</summary>
		int BattleRevive(PlayerRec me, JsonObject q)
		{
			BattleRec b;
			if (!m_Battles.TryGetValue(me.Id, out b) || b.Side == 0) return BATTLE_NOT_ENTRY;
			if (Advance(b) != 0) return BATTLE_FIELD_CLOSED;
			JsonObject unit = b.Units.FirstOrDefault(u => I(u, "playerId") == me.Id && I(u, "deck_id") == I(q, "deckId") && I(u, "hp") <= 0);
			if (unit == null) return BATTLE_UNIT_INVALID_ID;
			unit["hp"] = b.InitialUnits[1].OfType<JsonObject>().Where(u => I(u, "playerId") == me.Id && I(u, "deck_id") == I(q, "deckId")).Select(u => I(u, "hp")).First();
			Act(b, unit, new JsonArray(), new JsonObject { ["act"] = ACT_REVIVE, ["actParam"] = 0, ["deckCardId"] = 0, ["x"] = I(unit, "x"), ["y"] = I(unit, "y") }, null);
			return SUCCESS;
		}

		int BattleMessage(PlayerRec me, JsonObject q)
		{
			BattleRec b;
			if (!m_Battles.TryGetValue(me.Id, out b) || b.Side == 0) return BATTLE_NOT_ENTRY;
			if (Advance(b) != 0) return BATTLE_FIELD_CLOSED;
			JsonObject unit = b.Units.FirstOrDefault(u => I(u, "playerId") == me.Id && I(u, "deck_id") == I(q, "deckId"));
			if (unit == null) return BATTLE_UNIT_INVALID_ID;
			Act(b, unit, new JsonArray(), new JsonObject { ["act"] = ACT_WAIT, ["actParam"] = 0, ["deckCardId"] = 0, ["x"] = I(unit, "x"), ["y"] = I(unit, "y") }, null)["message"] = S(q, "message") ?? "";
			return SUCCESS;
		}

		/// <summary>A helper who fought beside a player in a CPU battle is counted a support.</summary>
		int SupportBonus(JsonObject q)
		{
			if (Find(I(q, "playerId")) == null) return PLAYER_NOT_FOUND;
			m_Supports[I(q, "playerId")] = m_Supports.TryGetValue(I(q, "playerId"), out int n) ? n + 1 : 1;
			return SUCCESS;
		}

		/// <summary>local_battle/getcard*, getbattlecard: the cards a CPU battle dropped or rewarded, added to the player.</summary>
		JsonArray WonCards(PlayerRec me, JsonObject q)
		{
			List<int> levels = Ids(q, "cardLvs");
			return new JsonArray(Ids(q, "cardIds").Select((id, i) => (JsonNode)AddCard(me, id, i < levels.Count ? levels[i] : 1).DeepClone()).ToArray());
		}
	}
}
