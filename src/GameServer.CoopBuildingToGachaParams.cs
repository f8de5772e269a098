/*
 * Request builders for cooperative building, debug, friend and gacha endpoints. Each method fills
 * a typed parameter struct, assembles the matching JSON body by string concatenation, and passes
 * both to Request along with a request ID, callback, retry mode and optional silent-error list.
 * Most endpoints come in pairs: the struct-taking overload unpacks the struct's fields and
 * forwards them to the positional overload, with silent_errors fixed at null. Scalars are written
 * with int.ToString, arrays and nested objects go through LitJson's JsonMapper.ToJson, and
 * Battle_Getlist writes its two DateTime values as quoted formatted strings. Methods without
 * inputs send an empty string instead of an empty JSON object, and none of the methods keeps state
 * between calls.
 */
using System;
using System.Collections.Generic;
using LitJson;
using String = System.String;
using DateTime = System.DateTime;
using Color = UnityEngine.Color;

public static partial class GameServer
{
	public static partial class Coop_Building
	{
		/// <summary>
		/// Typed copy of the Build body. Its single field holds the same playerId that Build writes
		/// into the JSON text, and the struct is handed to Request together with that text.
		/// </summary>
		public struct BuildParam
		{
			public int playerId;
		}

		/// <summary>
		/// Sends a one-key body under Coop_BuildingBuild. For example, playerId 42 becomes
		/// {"playerId":42}. The retry default, DialogCancel, and any silent_errors list pass
		/// through to Request unchanged.
		/// </summary>
		public static void Build(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			BuildParam param = new BuildParam();
			param.playerId = playerId;
			// The outer object is built from an empty string by concatenation, not by a
			// serializer. Any new field therefore needs its own comma-prefixed quoted key literal,
			// added in the right place before the closing brace.
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			// The struct and the JSON string travel together into Request, and the eWWWReqID value
			// is what selects the endpoint.
			Request(GameServer.eWWWReqID.Coop_BuildingBuild, json, param, callback, retry, silent_errors);
		}
	}

	/// <summary>
	/// Every method in this class follows the Build pattern. Each struct-taking overload forwards
	/// to a positional overload and hard-codes silent_errors to null, so callers who need silent
	/// errors must use the positional form.
	/// </summary>
	public static class Debug
	{
		public struct Add_CommanderParam
		{
			public int playerId;
			public int cardId;
		}

		public struct Add_CommandersParam
		{
			public int playerId;
			public int[] cardIds;
		}

		public struct Add_Commanders_With_LevelParam
		{
			public int playerId;
			public int[] cardIds;
			public int[] cardLvs;
		}

		public struct Add_RyoParam
		{
			public int playerId;
			public int limited_ryo;
			public int unlimited_ryo;
		}

		/// <summary>
		/// Field order here, side then count, matches both the JSON key order and the positional
		/// parameter order of Battle_Add_Dummy.
		/// </summary>
		public struct Battle_Add_DummyParam
		{
			public int autoplay;
			public int fieldId;
			public int side;
			public int count;
		}

		/// <summary>
		/// Here count comes before side, the reverse of Battle_Add_DummyParam. The positional
		/// overload uses the same order, so swapping these two int arguments between the dummy
		/// methods still compiles.
		/// </summary>
		public struct Battle_Add_Dummy_With_DeckParam
		{
			public int autoplay;
			public int fieldId;
			public int count;
			public int side;
			public int[] deckcards;
		}

		/// <summary>
		/// decks is jagged, with one inner int array per deck, and is written as nested JSON
		/// arrays. count comes last, after decks, in both this struct and the positional
		/// parameters.
		/// </summary>
		public struct Battle_Add_Dummy_With_DecksParam
		{
			public int autoplay;
			public int fieldId;
			public int side;
			public int[][] decks;
			public int count;
		}

		/// <summary>
		/// Two DateTime bounds, which Battle_Getlist writes as quoted text strings, not as numbers.
		/// </summary>
		public struct Battle_GetlistParam
		{
			public DateTime startAfter;
			public DateTime startBefore;
		}

		/// <summary>
		/// tracks and act are structured game-data values serialized with JsonMapper, so their
		/// public members determine the nested JSON keys. The three integers are written directly.
		/// </summary>
		public struct Battle_SetactParam
		{
			public int playerId;
			public int deckId;
			public int fieldId;
			public RDHTypes.TrackData[] tracks;
			public RDHTypes.ActData act;
		}

		public struct Battle_SyncParam
		{
			public int fieldId;
		}

		public struct Force_Friend_AcceptParam
		{
			public int playerId;
		}

		public struct LevelupParam
		{
			public int playerId;
			public int level;
		}

		public struct Put_SpecialitiesParam
		{
			public int playerId;
			public int[] specialityIds;
		}

		public struct Reset_Last_Checkin_AtParam
		{
			public int playerId;
		}

		/// <summary>
		/// startData is nested as a JSON object through JsonMapper. playerId and forceResult are
		/// plain integers.
		/// </summary>
		public struct Search_SkipParam
		{
			public int playerId;
			public int forceResult;
			public RDHTypes.SearchStartData startData;
		}

		public struct Turn_AdvanceParam
		{
			public int fieldId;
		}

		/// <summary>
		/// Struct form: it unpacks fieldId and calls the positional overload, which builds a fresh
		/// struct with the same value. silent_errors cannot be set from this form.
		/// </summary>
		public static void Turn_Advance(GameServer.Callback callback, Turn_AdvanceParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Turn_Advance(callback, param.fieldId, retry: retry, silent_errors: null);
		}

		public static void Turn_Advance(GameServer.Callback callback, int fieldId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			// Example: fieldId 5 produces the body {"fieldId":5}, sent under DebugTurn_Advance.
			Turn_AdvanceParam param = new Turn_AdvanceParam();
			param.fieldId = fieldId;
			string json = String.Empty;
			json += "{";
			json += "\"fieldId\":";
			json += fieldId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugTurn_Advance, json, param, callback, retry, silent_errors);
		}

		public static void Battle_Add_Dummy_With_Deck(GameServer.Callback callback, Battle_Add_Dummy_With_DeckParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Arguments are forwarded in the positional order autoplay, fieldId, count, side,
			// deckcards. If that overload's parameters are reordered, this call must be updated to
			// match.
			Battle_Add_Dummy_With_Deck(callback, param.autoplay, param.fieldId, param.count, param.side, param.deckcards, retry: retry, silent_errors: null);
		}

		public static void Battle_Add_Dummy_With_Deck(GameServer.Callback callback, int autoplay, int fieldId, int count, int side, int[] deckcards, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Battle_Add_Dummy_With_DeckParam param = new Battle_Add_Dummy_With_DeckParam();
			param.autoplay = autoplay;
			param.fieldId = fieldId;
			param.count = count;
			param.side = side;
			param.deckcards = deckcards;
			// Keys are written in the order autoplay, fieldId, count, side, deckcards. For
			// example, autoplay 1, fieldId 5, count 2, side 0 and deckcards {10,11} give
			// {"autoplay":1,"fieldId":5,"count":2,"side":0,"deckcards":[10,11]}.
			string json = String.Empty;
			json += "{";
			json += "\"autoplay\":";
			json += autoplay.ToString();
			json += ",\"fieldId\":";
			json += fieldId.ToString();
			json += ",\"count\":";
			json += count.ToString();
			json += ",\"side\":";
			json += side.ToString();
			json += ",\"deckcards\":";
			// Only the array goes through JsonMapper, which turns an int array into a bracketed,
			// comma-separated list. The surrounding object is still concatenated text.
			json += JsonMapper.ToJson(deckcards);
			json += "}";
			Request(GameServer.eWWWReqID.DebugBattle_Add_Dummy_With_Deck, json, param, callback, retry, silent_errors);
		}

		public static void Add_Commanders(GameServer.Callback callback, Add_CommandersParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards playerId and cardIds with silent_errors null.
			Add_Commanders(callback, param.playerId, param.cardIds, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// The array form of Add_Commander. For example, playerId 7 with cardIds {101,102} gives
		/// {"playerId":7,"cardIds":[101,102]} under DebugAdd_Commanders.
		/// </summary>
		public static void Add_Commanders(GameServer.Callback callback, int playerId, int[] cardIds, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Add_CommandersParam param = new Add_CommandersParam();
			param.playerId = playerId;
			param.cardIds = cardIds;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"cardIds\":";
			json += JsonMapper.ToJson(cardIds);
			json += "}";
			Request(GameServer.eWWWReqID.DebugAdd_Commanders, json, param, callback, retry, silent_errors);
		}

		public static void Add_Commander(GameServer.Callback callback, Add_CommanderParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Add_Commander(callback, param.playerId, param.cardId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Single-card form: cardId is written as a plain integer, not an array. For example,
		/// playerId 7 and cardId 101 give {"playerId":7,"cardId":101}.
		/// </summary>
		public static void Add_Commander(GameServer.Callback callback, int playerId, int cardId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Add_CommanderParam param = new Add_CommanderParam();
			param.playerId = playerId;
			param.cardId = cardId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"cardId\":";
			json += cardId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugAdd_Commander, json, param, callback, retry, silent_errors);
		}

		public static void Battle_Setact(GameServer.Callback callback, Battle_SetactParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards all five fields in their declared order, with silent_errors null.
			Battle_Setact(callback, param.playerId, param.deckId, param.fieldId, param.tracks, param.act, retry: retry, silent_errors: null);
		}

		public static void Battle_Setact(GameServer.Callback callback, int playerId, int deckId, int fieldId, RDHTypes.TrackData[] tracks, RDHTypes.ActData act, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Battle_SetactParam param = new Battle_SetactParam();
			param.playerId = playerId;
			param.deckId = deckId;
			param.fieldId = fieldId;
			param.tracks = tracks;
			param.act = act;
			// The three integers come first, then tracks as a JSON array of objects and act as a
			// single object. Both are produced by JsonMapper and spliced after their key literals.
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"deckId\":";
			json += deckId.ToString();
			json += ",\"fieldId\":";
			json += fieldId.ToString();
			json += ",\"tracks\":";
			json += JsonMapper.ToJson(tracks);
			json += ",\"act\":";
			json += JsonMapper.ToJson(act);
			json += "}";
			Request(GameServer.eWWWReqID.DebugBattle_Setact, json, param, callback, retry, silent_errors);
		}

		public static void Battle_Sync(GameServer.Callback callback, Battle_SyncParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards fieldId only, with silent_errors null.
			Battle_Sync(callback, param.fieldId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Same shape as Turn_Advance but sent under DebugBattle_Sync. For example, fieldId 5 gives
		/// {"fieldId":5}.
		/// </summary>
		public static void Battle_Sync(GameServer.Callback callback, int fieldId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Battle_SyncParam param = new Battle_SyncParam();
			param.fieldId = fieldId;
			string json = String.Empty;
			json += "{";
			json += "\"fieldId\":";
			json += fieldId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugBattle_Sync, json, param, callback, retry, silent_errors);
		}

		public static void Add_Ryo(GameServer.Callback callback, Add_RyoParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards the player and both amounts in struct order, with silent_errors null.
			Add_Ryo(callback, param.playerId, param.limited_ryo, param.unlimited_ryo, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// The two amounts go out as separate integer keys. For example, playerId 3, limited_ryo
		/// 100 and unlimited_ryo 50 give {"playerId":3,"limited_ryo":100,"unlimited_ryo":50}.
		/// </summary>
		public static void Add_Ryo(GameServer.Callback callback, int playerId, int limited_ryo, int unlimited_ryo, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Add_RyoParam param = new Add_RyoParam();
			param.playerId = playerId;
			param.limited_ryo = limited_ryo;
			param.unlimited_ryo = unlimited_ryo;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"limited_ryo\":";
			json += limited_ryo.ToString();
			json += ",\"unlimited_ryo\":";
			json += unlimited_ryo.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugAdd_Ryo, json, param, callback, retry, silent_errors);
		}

		public static void Add_Commanders_With_Level(GameServer.Callback callback, Add_Commanders_With_LevelParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards playerId and both arrays, with silent_errors null.
			Add_Commanders_With_Level(callback, param.playerId, param.cardIds, param.cardLvs, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Both arrays are written exactly as given, with no comparison of their lengths. For
		/// example, cardIds {1,2} and cardLvs {10,20} give
		/// {"playerId":7,"cardIds":[1,2],"cardLvs":[10,20]}.
		/// </summary>
		public static void Add_Commanders_With_Level(GameServer.Callback callback, int playerId, int[] cardIds, int[] cardLvs, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Add_Commanders_With_LevelParam param = new Add_Commanders_With_LevelParam();
			param.playerId = playerId;
			param.cardIds = cardIds;
			param.cardLvs = cardLvs;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"cardIds\":";
			json += JsonMapper.ToJson(cardIds);
			json += ",\"cardLvs\":";
			json += JsonMapper.ToJson(cardLvs);
			json += "}";
			Request(GameServer.eWWWReqID.DebugAdd_Commanders_With_Level, json, param, callback, retry, silent_errors);
		}

		public static void Battle_Add_Dummy(GameServer.Callback callback, Battle_Add_DummyParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards side before count, matching this positional overload and not the With_Deck
			// variant.
			Battle_Add_Dummy(callback, param.autoplay, param.fieldId, param.side, param.count, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// autoplay is an int, so it is written as a number, not a JSON boolean. For example,
		/// autoplay 1, fieldId 5, side 0 and count 3 give
		/// {"autoplay":1,"fieldId":5,"side":0,"count":3}.
		/// </summary>
		public static void Battle_Add_Dummy(GameServer.Callback callback, int autoplay, int fieldId, int side, int count, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Battle_Add_DummyParam param = new Battle_Add_DummyParam();
			param.autoplay = autoplay;
			param.fieldId = fieldId;
			param.side = side;
			param.count = count;
			string json = String.Empty;
			json += "{";
			json += "\"autoplay\":";
			json += autoplay.ToString();
			json += ",\"fieldId\":";
			json += fieldId.ToString();
			json += ",\"side\":";
			json += side.ToString();
			json += ",\"count\":";
			json += count.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugBattle_Add_Dummy, json, param, callback, retry, silent_errors);
		}

		public static void Battle_Add_Dummy_With_Decks(GameServer.Callback callback, Battle_Add_Dummy_With_DecksParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards side, then decks, then count, which is the order the positional overload
			// expects.
			Battle_Add_Dummy_With_Decks(callback, param.autoplay, param.fieldId, param.side, param.decks, param.count, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Each inner array becomes one nested JSON array. For example, decks {{1,2},{3}} with
		/// count 2 produce "decks":[[1,2],[3]],"count":2 inside the body.
		/// </summary>
		public static void Battle_Add_Dummy_With_Decks(GameServer.Callback callback, int autoplay, int fieldId, int side, int[][] decks, int count, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Battle_Add_Dummy_With_DecksParam param = new Battle_Add_Dummy_With_DecksParam();
			param.autoplay = autoplay;
			param.fieldId = fieldId;
			param.side = side;
			param.decks = decks;
			param.count = count;
			string json = String.Empty;
			json += "{";
			json += "\"autoplay\":";
			json += autoplay.ToString();
			json += ",\"fieldId\":";
			json += fieldId.ToString();
			json += ",\"side\":";
			json += side.ToString();
			json += ",\"decks\":";
			json += JsonMapper.ToJson(decks);
			json += ",\"count\":";
			json += count.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugBattle_Add_Dummy_With_Decks, json, param, callback, retry, silent_errors);
		}

		public static void Force_Friend_Accept(GameServer.Callback callback, Force_Friend_AcceptParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards playerId only, with silent_errors null.
			Force_Friend_Accept(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// One-key body under DebugForce_Friend_Accept. For example, playerId 9 gives
		/// {"playerId":9}.
		/// </summary>
		public static void Force_Friend_Accept(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Force_Friend_AcceptParam param = new Force_Friend_AcceptParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugForce_Friend_Accept, json, param, callback, retry, silent_errors);
		}

		public static void Reset_Last_Checkin_At(GameServer.Callback callback, Reset_Last_Checkin_AtParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Reset_Last_Checkin_At(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Same one-key shape, sent under DebugReset_Last_Checkin_At. Only the request ID
		/// distinguishes it from the other playerId-only calls.
		/// </summary>
		public static void Reset_Last_Checkin_At(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Reset_Last_Checkin_AtParam param = new Reset_Last_Checkin_AtParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugReset_Last_Checkin_At, json, param, callback, retry, silent_errors);
		}

		public static void Levelup(GameServer.Callback callback, LevelupParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards playerId and level, with silent_errors null.
			Levelup(callback, param.playerId, param.level, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// The target level is sent as an integer next to playerId. For example, playerId 7 and
		/// level 30 give {"playerId":7,"level":30}.
		/// </summary>
		public static void Levelup(GameServer.Callback callback, int playerId, int level, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			LevelupParam param = new LevelupParam();
			param.playerId = playerId;
			param.level = level;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"level\":";
			json += level.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.DebugLevelup, json, param, callback, retry, silent_errors);
		}

		public static void Search_Skip(GameServer.Callback callback, Search_SkipParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards playerId, forceResult and startData, with silent_errors null.
			Search_Skip(callback, param.playerId, param.forceResult, param.startData, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Two integers followed by startData, which JsonMapper serializes as a nested object after
		/// the "startData" key.
		/// </summary>
		public static void Search_Skip(GameServer.Callback callback, int playerId, int forceResult, RDHTypes.SearchStartData startData, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Search_SkipParam param = new Search_SkipParam();
			param.playerId = playerId;
			param.forceResult = forceResult;
			param.startData = startData;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"forceResult\":";
			json += forceResult.ToString();
			json += ",\"startData\":";
			json += JsonMapper.ToJson(startData);
			json += "}";
			Request(GameServer.eWWWReqID.DebugSearch_Skip, json, param, callback, retry, silent_errors);
		}

		public static void Put_Specialities(GameServer.Callback callback, Put_SpecialitiesParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Put_Specialities(callback, param.playerId, param.specialityIds, retry: retry, silent_errors: null);
		}

		public static void Put_Specialities(GameServer.Callback callback, int playerId, int[] specialityIds, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Put_SpecialitiesParam param = new Put_SpecialitiesParam();
			param.playerId = playerId;
			param.specialityIds = specialityIds;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += ",\"specialityIds\":";
			json += JsonMapper.ToJson(specialityIds);
			json += "}";
			Request(GameServer.eWWWReqID.DebugPut_Specialities, json, param, callback, retry, silent_errors);
		}

		public static void Battle_Getlist(GameServer.Callback callback, Battle_GetlistParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Battle_Getlist(callback, param.startAfter, param.startBefore, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// The two bounds are formatted as-is, with no time zone conversion, using the pattern
		/// yyyy/MM/dd HH:mm:ss. That pattern gives a four-digit year, zero-padded month, day,
		/// 24-hour hour, minutes and seconds.
		/// </summary>
		public static void Battle_Getlist(GameServer.Callback callback, DateTime startAfter, DateTime startBefore, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Battle_GetlistParam param = new Battle_GetlistParam();
			param.startAfter = startAfter;
			param.startBefore = startBefore;
			string json = String.Empty;
			json += "{";
			json += "\"startAfter\":";
			// The surrounding quotes are added by hand because the formatted text does not pass
			// through JsonMapper, which would otherwise make it a JSON string.
			json += "\"" + startAfter.ToString("yyyy/MM/dd HH:mm:ss") + "\"";
			json += ",\"startBefore\":";
			json += "\"" + startBefore.ToString("yyyy/MM/dd HH:mm:ss") + "\"";
			json += "}";
			Request(GameServer.eWWWReqID.DebugBattle_Getlist, json, param, callback, retry, silent_errors);
		}
	}

	/// <summary>
	/// Friend endpoints. Most take one integer, and the three without inputs send an empty body
	/// together with a default struct.
	/// </summary>
	public static class Friend
	{
		public struct AcceptParam
		{
			public int playerId;
		}

		public struct CancelParam
		{
			public int playerId;
		}

		public struct DeclineParam
		{
			public int playerId;
		}

		/// <summary>
		/// dummy is never assigned in this code. Get_Candidates passes a default instance, so the
		/// field stays 0 and is not written into any body.
		/// </summary>
		public struct Get_CandidatesParam
		{
			public int dummy;
		}

		/// <summary>
		/// As with Get_CandidatesParam, dummy stays at its default 0 because Get_List sends no body
		/// text.
		/// </summary>
		public struct Get_ListParam
		{
			public int dummy;
		}

		public struct ProposeParam
		{
			public int playerId;
		}

		public struct SearchParam
		{
			public int playerId;
		}

		public struct Search_By_BuildingParam
		{
			public int buildingId;
		}

		public struct Search_By_LocationParam
		{
			public int location;
		}

		/// <summary>
		/// Same dummy pattern: Search_By_Recently_Logined creates this struct only so that Request
		/// receives one.
		/// </summary>
		public struct Search_By_Recently_LoginedParam
		{
			public int dummy;
		}

		public struct Search_By_SpecialityParam
		{
			public int specialityId;
		}

		public struct WithdrawParam
		{
			public int playerId;
		}

		public static void Search_By_Building(GameServer.Callback callback, Search_By_BuildingParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards buildingId, with silent_errors null.
			Search_By_Building(callback, param.buildingId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// buildingId is written as a plain integer. For example, 12 gives {"buildingId":12} under
		/// FriendSearch_By_Building.
		/// </summary>
		public static void Search_By_Building(GameServer.Callback callback, int buildingId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Search_By_BuildingParam param = new Search_By_BuildingParam();
			param.buildingId = buildingId;
			string json = String.Empty;
			json += "{";
			json += "\"buildingId\":";
			json += buildingId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendSearch_By_Building, json, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// No inputs. The body is String.Empty, not "{}", and a default Get_ListParam is still
		/// passed so every Request call receives a struct.
		/// </summary>
		public static void Get_List(GameServer.Callback callback, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Get_ListParam param = new Get_ListParam();
			string json = String.Empty;
			Request(GameServer.eWWWReqID.FriendGet_List, json, param, callback, retry, silent_errors);
		}

		public static void Withdraw(GameServer.Callback callback, WithdrawParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Withdraw(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// One-key body under FriendWithdraw. Propose, Decline, Accept, Cancel and Search build the
		/// identical text, so the eWWWReqID alone separates these calls.
		/// </summary>
		public static void Withdraw(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			WithdrawParam param = new WithdrawParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendWithdraw, json, param, callback, retry, silent_errors);
		}

		public static void Propose(GameServer.Callback callback, ProposeParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Propose(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// For example, playerId 9 gives {"playerId":9} under FriendPropose.
		/// </summary>
		public static void Propose(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			ProposeParam param = new ProposeParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendPropose, json, param, callback, retry, silent_errors);
		}

		public static void Decline(GameServer.Callback callback, DeclineParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Decline(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Same body shape as Propose, sent under FriendDecline.
		/// </summary>
		public static void Decline(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			DeclineParam param = new DeclineParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendDecline, json, param, callback, retry, silent_errors);
		}

		public static void Search_By_Location(GameServer.Callback callback, Search_By_LocationParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Search_By_Location(callback, param.location, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// location is written as a bare integer. For example, 4 gives {"location":4}.
		/// </summary>
		public static void Search_By_Location(GameServer.Callback callback, int location, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Search_By_LocationParam param = new Search_By_LocationParam();
			param.location = location;
			string json = String.Empty;
			json += "{";
			json += "\"location\":";
			json += location.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendSearch_By_Location, json, param, callback, retry, silent_errors);
		}

		public static void Search_By_Speciality(GameServer.Callback callback, Search_By_SpecialityParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Search_By_Speciality(callback, param.specialityId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// For example, specialityId 15 gives {"specialityId":15} under FriendSearch_By_Speciality.
		/// </summary>
		public static void Search_By_Speciality(GameServer.Callback callback, int specialityId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Search_By_SpecialityParam param = new Search_By_SpecialityParam();
			param.specialityId = specialityId;
			string json = String.Empty;
			json += "{";
			json += "\"specialityId\":";
			json += specialityId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendSearch_By_Speciality, json, param, callback, retry, silent_errors);
		}

		public static void Search(GameServer.Callback callback, SearchParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Search(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Looks a player up by id. The body is the same playerId-only object as the other
		/// single-id friend calls.
		/// </summary>
		public static void Search(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			SearchParam param = new SearchParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendSearch, json, param, callback, retry, silent_errors);
		}

		public static void Accept(GameServer.Callback callback, AcceptParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Accept(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Same one-key body as the other single-id friend calls, sent under FriendAccept.
		/// </summary>
		public static void Accept(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			AcceptParam param = new AcceptParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendAccept, json, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// No inputs, so an empty string body is sent with a default Get_CandidatesParam.
		/// </summary>
		public static void Get_Candidates(GameServer.Callback callback, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Get_CandidatesParam param = new Get_CandidatesParam();
			string json = String.Empty;
			Request(GameServer.eWWWReqID.FriendGet_Candidates, json, param, callback, retry, silent_errors);
		}

		public static void Cancel(GameServer.Callback callback, CancelParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Cancel(callback, param.playerId, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Same one-key body as the other single-id friend calls, sent under FriendCancel.
		/// </summary>
		public static void Cancel(GameServer.Callback callback, int playerId, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			CancelParam param = new CancelParam();
			param.playerId = playerId;
			string json = String.Empty;
			json += "{";
			json += "\"playerId\":";
			json += playerId.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.FriendCancel, json, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// No inputs: an empty body under FriendSearch_By_Recently_Logined.
		/// </summary>
		public static void Search_By_Recently_Logined(GameServer.Callback callback, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			Search_By_Recently_LoginedParam param = new Search_By_Recently_LoginedParam();
			string json = String.Empty;
			Request(GameServer.eWWWReqID.FriendSearch_By_Recently_Logined, json, param, callback, retry, silent_errors);
		}
	}

	public static partial class Gacha
	{
		/// <summary>
		/// Uses the fully qualified GameServer.Gacha.Flyingget_ListParam and sends an empty string
		/// body under GachaFlyingget_List.
		/// </summary>
		public static void Flyingget_List(GameServer.Callback callback, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			GameServer.Gacha.Flyingget_ListParam param = new GameServer.Gacha.Flyingget_ListParam();
			string json = String.Empty;
			Request(GameServer.eWWWReqID.GachaFlyingget_List, json, param, callback, retry, silent_errors);
		}

		public static void Play(GameServer.Callback callback, PlayParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			// Forwards id and cnt in that order, with silent_errors null.
			Play(callback, param.id, param.cnt, retry: retry, silent_errors: null);
		}

		/// <summary>
		/// Two integer keys. For example, id 3 and cnt 10 give {"id":3,"cnt":10} under GachaPlay.
		/// </summary>
		public static void Play(GameServer.Callback callback, int id, int cnt, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			GameServer.Gacha.PlayParam param = new GameServer.Gacha.PlayParam();
			param.id = id;
			param.cnt = cnt;
			string json = String.Empty;
			json += "{";
			json += "\"id\":";
			json += id.ToString();
			json += ",\"cnt\":";
			json += cnt.ToString();
			json += "}";
			Request(GameServer.eWWWReqID.GachaPlay, json, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Same empty-body pattern as Friend.Get_List. Only the enclosing class and the
		/// GachaGet_List request ID differ, so qualify the class name when both are in scope.
		/// </summary>
		public static void Get_List(GameServer.Callback callback, GameServer.eRetry retry = GameServer.eRetry.DialogCancel, List<GameServer.eResult> silent_errors = null)
		{
			GameServer.Gacha.Get_ListParam param = new GameServer.Gacha.Get_ListParam();
			string json = String.Empty;
			Request(GameServer.eWWWReqID.GachaGet_List, json, param, callback, retry, silent_errors);
		}

		/// <summary>
		/// Struct form: it passes cardIds to the two-argument Flyingget overload and fixes
		/// silent_errors at null, as the other struct forms do.
		/// </summary>
		public static void Flyingget(GameServer.Callback callback, FlyinggetParam param, GameServer.eRetry retry = GameServer.eRetry.DialogCancel)
		{
			Flyingget(callback, param.cardIds, retry: retry, silent_errors: null);
		}
	}
}
