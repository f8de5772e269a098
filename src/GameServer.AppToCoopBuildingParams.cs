/*
 * Builds and sends request bodies for game-server calls in five groups: app version check, battle,
 * building storage, commander and co-op building. Most calls come in two forms. The struct
 * overload unpacks its fields into the flat overload, which fills a fresh copy of the same struct
 * and concatenates a JSON object text with keys in parameter order. It then hands the request id,
 * that text, the struct, the callback, the retry policy and the silent error list to Request.
 * Calls with no inputs send an empty string rather than "{}", and no state is kept between calls
 * here.
 */
using System;
using LitJson;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Globalization;

public static partial class GameServer
{
    /// <summary>
    /// Holds the single call that reports the client's version and platform to the server.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// Mirrors the JSON body field for field; the flat overload rebuilds it and passes it to
        /// Request alongside the text, so both carry the same values.
        /// </summary>
        public struct Check_VersionParam
        {
            public string appVersion;
            public int platform;
        }

        /// <summary>
        /// Forwards the struct's fields to the flat overload. No silent error list is passed, so it
        /// arrives as null there.
        /// </summary>
        public static void Check_Version(Callback callback, Check_VersionParam param, eRetry retry = eRetry.DialogCancel)
        {
            Check_Version(callback, param.appVersion, param.platform, retry);
        }

        /// <summary>
        /// With appVersion "1.2.0" and platform 2, the text built below is
        /// {"appVersion":"1.2.0","platform":2}. Key order follows the concatenation order, not the
        /// struct's field order.
        /// </summary>
        public static void Check_Version(Callback callback, string appVersion, int platform, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            Check_VersionParam param = new Check_VersionParam();
            param.appVersion = appVersion;
            param.platform = platform;
            // path starts empty and is grown piece by piece into the JSON object text that Request
            // receives.
            string path = String.Empty;
            path += "{";
            path += "\"appVersion\":";
            // The quotes are added here around the output of escapeSpecialChars. The JSON is well
            // formed only if that output can sit between quotes as it stands.
            path += "\"" + escapeSpecialChars(appVersion) + "\"";
            path += ",\"platform\":";
            // Written as a bare number, so the server sees an integer, not a string.
            path += platform.ToString();
            path += "}";
            Request(eWWWReqID.AppCheck_Version, path, param, callback, retry, silent_errors);
        }
    }

    /// <summary>
    /// Groups the battle calls. Each request id is tied to exactly one method, so adding a call
    /// means adding both a struct and an id here.
    /// </summary>
    public static class Battle
    {
        /// <summary>
        /// dummy is never assigned in the shown code. Cancel sends an empty body, and the zeroed
        /// struct only fills Request's param slot.
        /// </summary>
        public struct CancelParam
        {
            public int dummy;
        }
        /// <summary>
        /// All three values go out as plain integers in the order notification, autoplay,
        /// dummy_candidate.
        /// </summary>
        public struct ConfigParam
        {
            public int notification;
            public int autoplay;
            public int dummy_candidate;
        }
        /// <summary>
        /// deckIds is serialized as a JSON array by JsonMapper rather than by hand.
        /// </summary>
        public struct EntryfieldParam
        {
            public int fieldId;
            public int[] deckIds;
            public int entrySide;
        }
        public struct GetconfigParam
        {
            public int dummy;
        }
        public struct GetentrystatusParam
        {
            public int dummy;
        }
        public struct GetfieldconditionParam
        {
            public int fieldId;
        }
        public struct GetfieldinfoParam
        {
            public int fieldId;
        }
        public struct GetfieldunitsParam
        {
            public int fieldId;
        }
        public struct GethistoryParam
        {
            public int fieldId;
            public int turn;
        }
        public struct GetlistParam
        {
            public int dummy;
        }
        public struct GetmapParam
        {
            public int battlemapId;
        }
        public struct GetrecordParam
        {
            public int dummy;
        }
        public struct GetresultParam
        {
            public int dummy;
        }
        public struct GetturninfoParam
        {
            public int fieldId;
        }
        /// <summary>
        /// The JSON keys here are "deckID" and "userID", with a capital D, unlike "deckId"
        /// elsewhere. The keys are copied verbatim, so renaming the fields alone does not change
        /// what is sent.
        /// </summary>
        public struct HitenemyParam
        {
            public int deckID;
            public int fieldId;
            public int userID;
        }
        public struct ReviveParam
        {
            public int deckId;
        }
        /// <summary>
        /// The two DateTime values are sent as formatted strings, while offset and limit are sent
        /// as numbers.
        /// </summary>
        public struct SearchParam
        {
            public DateTime startAfter;
            public DateTime startBefore;
            public int offset;
            public int limit;
        }
        /// <summary>
        /// tracks and act are nested types serialized by JsonMapper. turn is appended after them.
        /// </summary>
        public struct SetactParam
        {
            public int deckId;
            public int fieldId;
            public RDHTypes.TrackData[] tracks;
            public RDHTypes.ActData act;
            public int turn;
        }
        public struct SetmessageParam
        {
            public string message;
            public int deckId;
        }

        public static void Revive(Callback callback, ReviveParam param, eRetry retry = eRetry.DialogCancel)
        {
            Revive(callback, param.deckId, retry);
        }

        /// <summary>
        /// deckId 7 produces {"deckId":7}.
        /// </summary>
        public static void Revive(Callback callback, int deckId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            ReviveParam param = new ReviveParam();
            param.deckId = deckId;
            string path = String.Empty;
            path += "{";
            path += "\"deckId\":";
            path += deckId.ToString();
            path += "}";
            Request(eWWWReqID.BattleRevive, path, param, callback, retry, silent_errors);
        }

        public static void Config(Callback callback, ConfigParam param, eRetry retry = eRetry.DialogCancel)
        {
            Config(callback, param.notification, param.autoplay, param.dummy_candidate, retry);
        }

        /// <summary>
        /// notification 1, autoplay 0 and dummy_candidate 0 produce
        /// {"notification":1,"autoplay":0,"dummy_candidate":0}.
        /// </summary>
        public static void Config(Callback callback, int notification, int autoplay, int dummy_candidate, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            ConfigParam param = new ConfigParam();
            param.notification = notification;
            param.autoplay = autoplay;
            param.dummy_candidate = dummy_candidate;
            string path = String.Empty;
            path += "{";
            path += "\"notification\":";
            path += notification.ToString();
            path += ",\"autoplay\":";
            path += autoplay.ToString();
            path += ",\"dummy_candidate\":";
            path += dummy_candidate.ToString();
            path += "}";
            Request(eWWWReqID.BattleConfig, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// Sends an empty string as the body, not "{}". GetlistParam is created only to fill
        /// Request's param argument.
        /// </summary>
        public static void Getlist(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetlistParam param = new GetlistParam();
            string path = String.Empty;
            Request(eWWWReqID.BattleGetlist, path, param, callback, retry, silent_errors);
        }

        public static void Hitenemy(Callback callback, HitenemyParam param, eRetry retry = eRetry.DialogCancel)
        {
            Hitenemy(callback, param.deckID, param.fieldId, param.userID, retry);
        }

        /// <summary>
        /// deckID 3, fieldId 10 and userID 42 produce {"deckID":3,"fieldId":10,"userID":42}. The
        /// keys keep this method's mixed casing.
        /// </summary>
        public static void Hitenemy(Callback callback, int deckID, int fieldId, int userID, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            HitenemyParam param = new HitenemyParam();
            param.deckID = deckID;
            param.fieldId = fieldId;
            param.userID = userID;
            string path = String.Empty;
            path += "{";
            path += "\"deckID\":";
            path += deckID.ToString();
            path += ",\"fieldId\":";
            path += fieldId.ToString();
            path += ",\"userID\":";
            path += userID.ToString();
            path += "}";
            Request(eWWWReqID.BattleHitenemy, path, param, callback, retry, silent_errors);
        }

        public static void Setact(Callback callback, SetactParam param, eRetry retry = eRetry.DialogCancel)
        {
            Setact(callback, param.deckId, param.fieldId, param.tracks, param.act, param.turn, retry);
        }

        /// <summary>
        /// Numeric fields are written by hand, and the nested tracks array and act object are
        /// delegated to JsonMapper. The body is
        /// {"deckId":..,"fieldId":..,"tracks":[..],"act":{..},"turn":..}.
        /// </summary>
        public static void Setact(Callback callback, int deckId, int fieldId, RDHTypes.TrackData[] tracks, RDHTypes.ActData act, int turn, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            SetactParam param = new SetactParam();
            param.deckId = deckId;
            param.fieldId = fieldId;
            param.tracks = tracks;
            param.act = act;
            param.turn = turn;
            string path = String.Empty;
            path += "{";
            path += "\"deckId\":";
            path += deckId.ToString();
            path += ",\"fieldId\":";
            path += fieldId.ToString();
            path += ",\"tracks\":";
            // JsonMapper output is spliced in raw, without quotes, so the array lands in the body
            // as a JSON value rather than as a string.
            path += JsonMapper.ToJson(tracks);
            path += ",\"act\":";
            path += JsonMapper.ToJson(act);
            path += ",\"turn\":";
            path += turn.ToString();
            path += "}";
            Request(eWWWReqID.BattleSetact, path, param, callback, retry, silent_errors);
        }

        public static void Entryfield(Callback callback, EntryfieldParam param, eRetry retry = eRetry.DialogCancel)
        {
            Entryfield(callback, param.fieldId, param.deckIds, param.entrySide, retry);
        }

        /// <summary>
        /// fieldId 8, deckIds {3,5} and entrySide 1 give
        /// {"fieldId":8,"deckIds":[3,5],"entrySide":1}.
        /// </summary>
        public static void Entryfield(Callback callback, int fieldId, int[] deckIds, int entrySide, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            EntryfieldParam param = new EntryfieldParam();
            param.fieldId = fieldId;
            param.deckIds = deckIds;
            param.entrySide = entrySide;
            string path = String.Empty;
            path += "{";
            path += "\"fieldId\":";
            path += fieldId.ToString();
            path += ",\"deckIds\":";
            path += JsonMapper.ToJson(deckIds);
            path += ",\"entrySide\":";
            path += entrySide.ToString();
            path += "}";
            Request(eWWWReqID.BattleEntryfield, path, param, callback, retry, silent_errors);
        }

        public static void Getmap(Callback callback, GetmapParam param, eRetry retry = eRetry.DialogCancel)
        {
            Getmap(callback, param.battlemapId, retry);
        }

        /// <summary>
        /// battlemapId 12 produces {"battlemapId":12}. This is the only Battle call keyed by a map
        /// id rather than a field id.
        /// </summary>
        public static void Getmap(Callback callback, int battlemapId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetmapParam param = new GetmapParam();
            param.battlemapId = battlemapId;
            string path = String.Empty;
            path += "{";
            path += "\"battlemapId\":";
            path += battlemapId.ToString();
            path += "}";
            Request(eWWWReqID.BattleGetmap, path, param, callback, retry, silent_errors);
        }

        public static void Getfieldinfo(Callback callback, GetfieldinfoParam param, eRetry retry = eRetry.DialogCancel)
        {
            Getfieldinfo(callback, param.fieldId, retry);
        }

        /// <summary>
        /// Sends {"fieldId":N}. Getfieldcondition, Getfieldunits and Getturninfo build the same
        /// text and differ only in the request id.
        /// </summary>
        public static void Getfieldinfo(Callback callback, int fieldId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetfieldinfoParam param = new GetfieldinfoParam();
            param.fieldId = fieldId;
            string path = String.Empty;
            path += "{";
            path += "\"fieldId\":";
            path += fieldId.ToString();
            path += "}";
            Request(eWWWReqID.BattleGetfieldinfo, path, param, callback, retry, silent_errors);
        }

        public static void Getfieldcondition(Callback callback, GetfieldconditionParam param, eRetry retry = eRetry.DialogCancel)
        {
            Getfieldcondition(callback, param.fieldId, retry);
        }

        /// <summary>
        /// Same body as Getfieldinfo. Only eWWWReqID.BattleGetfieldcondition tells the server which
        /// data is wanted.
        /// </summary>
        public static void Getfieldcondition(Callback callback, int fieldId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetfieldconditionParam param = new GetfieldconditionParam();
            param.fieldId = fieldId;
            string path = String.Empty;
            path += "{";
            path += "\"fieldId\":";
            path += fieldId.ToString();
            path += "}";
            Request(eWWWReqID.BattleGetfieldcondition, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so the body is an empty string.
        /// </summary>
        public static void Cancel(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            CancelParam param = new CancelParam();
            string path = String.Empty;
            Request(eWWWReqID.BattleCancel, path, param, callback, retry, silent_errors);
        }

        public static void Getfieldunits(Callback callback, GetfieldunitsParam param, eRetry retry = eRetry.DialogCancel)
        {
            Getfieldunits(callback, param.fieldId, retry);
        }

        /// <summary>
        /// Builds the same {"fieldId":N} body, sent under the field-units request id.
        /// </summary>
        public static void Getfieldunits(Callback callback, int fieldId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetfieldunitsParam param = new GetfieldunitsParam();
            param.fieldId = fieldId;
            string path = String.Empty;
            path += "{";
            path += "\"fieldId\":";
            path += fieldId.ToString();
            path += "}";
            Request(eWWWReqID.BattleGetfieldunits, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so an empty body and a zeroed GetconfigParam are passed on.
        /// </summary>
        public static void Getconfig(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetconfigParam param = new GetconfigParam();
            string path = String.Empty;
            Request(eWWWReqID.BattleGetconfig, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so an empty body and a zeroed GetresultParam are passed on.
        /// </summary>
        public static void Getresult(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetresultParam param = new GetresultParam();
            string path = String.Empty;
            Request(eWWWReqID.BattleGetresult, path, param, callback, retry, silent_errors);
        }

        public static void Gethistory(Callback callback, GethistoryParam param, eRetry retry = eRetry.DialogCancel)
        {
            Gethistory(callback, param.fieldId, param.turn, retry);
        }

        /// <summary>
        /// fieldId 4 and turn 12 produce {"fieldId":4,"turn":12}.
        /// </summary>
        public static void Gethistory(Callback callback, int fieldId, int turn, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GethistoryParam param = new GethistoryParam();
            param.fieldId = fieldId;
            param.turn = turn;
            string path = String.Empty;
            path += "{";
            path += "\"fieldId\":";
            path += fieldId.ToString();
            path += ",\"turn\":";
            path += turn.ToString();
            path += "}";
            Request(eWWWReqID.BattleGethistory, path, param, callback, retry, silent_errors);
        }

        public static void Search(Callback callback, SearchParam param, eRetry retry = eRetry.DialogCancel)
        {
            Search(callback, param.startAfter, param.startBefore, param.offset, param.limit, retry);
        }

        /// <summary>
        /// The format writes a month of 3 as "03" and uses a 24-hour clock, so 2 p.m. becomes "14".
        /// No time zone or DateTime.Kind is written, so both bounds go out as bare wall-clock text.
        /// </summary>
        public static void Search(Callback callback, DateTime startAfter, DateTime startBefore, int offset, int limit, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            SearchParam param = new SearchParam();
            param.startAfter = startAfter;
            param.startBefore = startBefore;
            param.offset = offset;
            param.limit = limit;
            string path = String.Empty;
            path += "{";
            path += "\"startAfter\":";
            // In .NET custom format strings, '/' and ':' are replaced by the current culture's
            // date and time separators. The invariant culture is used so the exact text sent does
            // not vary with the device culture.
            path += "\"" + startAfter.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "\"";
            // startBefore uses the same format and culture as startAfter, so both bounds reach the
            // server in one layout.
            path += ",\"startBefore\":";
            path += "\"" + startBefore.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "\"";
            // offset is written before limit here. Building_Storage.Get_List writes them the other
            // way round; only the key order differs.
            path += ",\"offset\":";
            path += offset.ToString();
            path += ",\"limit\":";
            path += limit.ToString();
            path += "}";
            Request(eWWWReqID.BattleSearch, path, param, callback, retry, silent_errors);
        }

        public static void Getturninfo(Callback callback, GetturninfoParam param, eRetry retry = eRetry.DialogCancel)
        {
            Getturninfo(callback, param.fieldId, retry);
        }

        /// <summary>
        /// Sends {"fieldId":N} under the turn-info request id.
        /// </summary>
        public static void Getturninfo(Callback callback, int fieldId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetturninfoParam param = new GetturninfoParam();
            param.fieldId = fieldId;
            string path = String.Empty;
            path += "{";
            path += "\"fieldId\":";
            path += fieldId.ToString();
            path += "}";
            Request(eWWWReqID.BattleGetturninfo, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so an empty body is sent.
        /// </summary>
        public static void Getentrystatus(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetentrystatusParam param = new GetentrystatusParam();
            string path = String.Empty;
            Request(eWWWReqID.BattleGetentrystatus, path, param, callback, retry, silent_errors);
        }

        public static void Setmessage(Callback callback, SetmessageParam param, eRetry retry = eRetry.DialogCancel)
        {
            Setmessage(callback, param.message, param.deckId, retry);
        }

        /// <summary>
        /// message is quoted after escapeSpecialChars, as strings are everywhere in this code, and
        /// deckId follows as a number. For example: {"message":"hi","deckId":2}.
        /// </summary>
        public static void Setmessage(Callback callback, string message, int deckId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            SetmessageParam param = new SetmessageParam();
            param.message = message;
            param.deckId = deckId;
            string path = String.Empty;
            path += "{";
            path += "\"message\":";
            path += "\"" + escapeSpecialChars(message) + "\"";
            path += ",\"deckId\":";
            path += deckId.ToString();
            path += "}";
            Request(eWWWReqID.BattleSetmessage, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so an empty body is sent.
        /// </summary>
        public static void Getrecord(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetrecordParam param = new GetrecordParam();
            string path = String.Empty;
            Request(eWWWReqID.BattleGetrecord, path, param, callback, retry, silent_errors);
        }
    }

    /// <summary>
    /// Groups the building storage calls. Put and Take build bodies with identical keys and order,
    /// and differ only in the request id.
    /// </summary>
    public static class Building_Storage
    {
        public struct DeleteParam
        {
            public int[] slotIds;
        }
        public struct Get_ListParam
        {
            public int limit;
            public int offset;
        }
        /// <summary>
        /// Has the same seven fields as TakeParam; the two structs are separate types only.
        /// </summary>
        public struct PutParam
        {
            public string name;
            public string gridData;
            public int townCd;
            public int playersCommanderId;
            public int[] slotIds;
            public int selectedTownCd;
            public int[] buildingIds;
        }
        public struct TakeParam
        {
            public string name;
            public string gridData;
            public int townCd;
            public int playersCommanderId;
            public int[] slotIds;
            public int selectedTownCd;
            public int[] buildingIds;
        }

        /// <summary>
        /// Forwards all seven fields in declaration order to the flat Put.
        /// </summary>
        public static void Put(Callback callback, PutParam param, eRetry retry = eRetry.DialogCancel)
        {
            Put(callback, param.name, param.gridData, param.townCd, param.playersCommanderId, param.slotIds, param.selectedTownCd, param.buildingIds, retry);
        }

        /// <summary>
        /// Seven values become one object. name and gridData are escaped strings, the three ints
        /// are bare numbers, and slotIds and buildingIds are JSON arrays from JsonMapper.
        /// </summary>
        public static void Put(Callback callback, string name, string gridData, int townCd, int playersCommanderId, int[] slotIds, int selectedTownCd, int[] buildingIds, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            PutParam param = new PutParam();
            param.name = name;
            param.gridData = gridData;
            param.townCd = townCd;
            param.playersCommanderId = playersCommanderId;
            param.slotIds = slotIds;
            param.selectedTownCd = selectedTownCd;
            param.buildingIds = buildingIds;
            string path = String.Empty;
            path += "{";
            path += "\"name\":";
            path += "\"" + escapeSpecialChars(name) + "\"";
            path += ",\"gridData\":";
            // gridData is sent as a quoted string, not as nested JSON, even if its content is
            // structured text.
            path += "\"" + escapeSpecialChars(gridData) + "\"";
            path += ",\"townCd\":";
            path += townCd.ToString();
            path += ",\"playersCommanderId\":";
            path += playersCommanderId.ToString();
            path += ",\"slotIds\":";
            path += JsonMapper.ToJson(slotIds);
            path += ",\"selectedTownCd\":";
            path += selectedTownCd.ToString();
            path += ",\"buildingIds\":";
            path += JsonMapper.ToJson(buildingIds);
            path += "}";
            Request(eWWWReqID.Building_StoragePut, path, param, callback, retry, silent_errors);
        }

        public static void Delete(Callback callback, DeleteParam param, eRetry retry = eRetry.DialogCancel)
        {
            Delete(callback, param.slotIds, retry);
        }

        /// <summary>
        /// slotIds {1,2} produce {"slotIds":[1,2]}.
        /// </summary>
        public static void Delete(Callback callback, int[] slotIds, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            DeleteParam param = new DeleteParam();
            param.slotIds = slotIds;
            string path = String.Empty;
            path += "{";
            path += "\"slotIds\":";
            path += JsonMapper.ToJson(slotIds);
            path += "}";
            Request(eWWWReqID.Building_StorageDelete, path, param, callback, retry, silent_errors);
        }

        public static void Get_List(Callback callback, Get_ListParam param, eRetry retry = eRetry.DialogCancel)
        {
            Get_List(callback, param.limit, param.offset, retry);
        }

        /// <summary>
        /// limit 20 and offset 40 produce {"limit":20,"offset":40}.
        /// </summary>
        public static void Get_List(Callback callback, int limit, int offset, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            Get_ListParam param = new Get_ListParam();
            param.limit = limit;
            param.offset = offset;
            string path = String.Empty;
            path += "{";
            path += "\"limit\":";
            path += limit.ToString();
            path += ",\"offset\":";
            path += offset.ToString();
            path += "}";
            Request(eWWWReqID.Building_StorageGet_List, path, param, callback, retry, silent_errors);
        }

        public static void Take(Callback callback, TakeParam param, eRetry retry = eRetry.DialogCancel)
        {
            Take(callback, param.name, param.gridData, param.townCd, param.playersCommanderId, param.slotIds, param.selectedTownCd, param.buildingIds, retry);
        }

        /// <summary>
        /// Builds exactly the same text as Put from the same seven inputs. The request id
        /// Building_StorageTake is the only difference.
        /// </summary>
        public static void Take(Callback callback, string name, string gridData, int townCd, int playersCommanderId, int[] slotIds, int selectedTownCd, int[] buildingIds, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            TakeParam param = new TakeParam();
            param.name = name;
            param.gridData = gridData;
            param.townCd = townCd;
            param.playersCommanderId = playersCommanderId;
            param.slotIds = slotIds;
            param.selectedTownCd = selectedTownCd;
            param.buildingIds = buildingIds;
            string path = String.Empty;
            path += "{";
            path += "\"name\":";
            path += "\"" + escapeSpecialChars(name) + "\"";
            path += ",\"gridData\":";
            path += "\"" + escapeSpecialChars(gridData) + "\"";
            path += ",\"townCd\":";
            path += townCd.ToString();
            path += ",\"playersCommanderId\":";
            path += playersCommanderId.ToString();
            path += ",\"slotIds\":";
            path += JsonMapper.ToJson(slotIds);
            path += ",\"selectedTownCd\":";
            path += selectedTownCd.ToString();
            path += ",\"buildingIds\":";
            path += JsonMapper.ToJson(buildingIds);
            path += "}";
            Request(eWWWReqID.Building_StorageTake, path, param, callback, retry, silent_errors);
        }
    }

    /// <summary>
    /// Groups the commander calls. Three of them take no inputs and send empty bodies.
    /// </summary>
    public static class Commander
    {
        /// <summary>
        /// enable is an int flag sent as a number, not as a JSON boolean.
        /// </summary>
        public struct FavoriteParam
        {
            public int enable;
            public int manageId;
        }
        public struct GetdeckParam
        {
            public int dummy;
        }
        public struct GetdeckstatusParam
        {
            public int dummy;
        }
        public struct GetlistParam
        {
            public int dummy;
        }
        public struct GetparamParam
        {
            public int manageId;
        }
        /// <summary>
        /// foodTotal and baseCommander are numbers. manageIds is serialized as an array.
        /// </summary>
        public struct PowerupParam
        {
            public int foodTotal;
            public int baseCommander;
            public int[] manageIds;
        }
        public struct SellParam
        {
            public int[] manageIds;
            public int foodTotal;
        }
        /// <summary>
        /// deck is a whole RDHTypes.Deck, written by JsonMapper as a nested object.
        /// </summary>
        public struct SetdeckParam
        {
            public int deckId;
            public RDHTypes.Deck deck;
        }
        public struct SetdecksParam
        {
            public RDHTypes.Deck[] decks;
        }

        /// <summary>
        /// No inputs, so an empty body is sent.
        /// </summary>
        public static void Getdeck(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetdeckParam param = new GetdeckParam();
            string path = String.Empty;
            Request(eWWWReqID.CommanderGetdeck, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so an empty body is sent under the commander list id.
        /// </summary>
        public static void Getlist(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetlistParam param = new GetlistParam();
            string path = String.Empty;
            Request(eWWWReqID.CommanderGetlist, path, param, callback, retry, silent_errors);
        }

        /// <summary>
        /// No inputs, so an empty body is sent.
        /// </summary>
        public static void Getdeckstatus(Callback callback, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetdeckstatusParam param = new GetdeckstatusParam();
            string path = String.Empty;
            Request(eWWWReqID.CommanderGetdeckstatus, path, param, callback, retry, silent_errors);
        }

        public static void Sell(Callback callback, SellParam param, eRetry retry = eRetry.DialogCancel)
        {
            Sell(callback, param.manageIds, param.foodTotal, retry);
        }

        /// <summary>
        /// manageIds {4,9} and foodTotal 300 give {"manageIds":[4,9],"foodTotal":300}.
        /// </summary>
        public static void Sell(Callback callback, int[] manageIds, int foodTotal, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            SellParam param = new SellParam();
            param.manageIds = manageIds;
            param.foodTotal = foodTotal;
            string path = String.Empty;
            path += "{";
            path += "\"manageIds\":";
            path += JsonMapper.ToJson(manageIds);
            path += ",\"foodTotal\":";
            path += foodTotal.ToString();
            path += "}";
            Request(eWWWReqID.CommanderSell, path, param, callback, retry, silent_errors);
        }

        public static void Setdeck(Callback callback, SetdeckParam param, eRetry retry = eRetry.DialogCancel)
        {
            Setdeck(callback, param.deckId, param.deck, retry);
        }

        /// <summary>
        /// Puts deckId first and then the JsonMapper form of deck, giving
        /// {"deckId":1,"deck":{...}}.
        /// </summary>
        public static void Setdeck(Callback callback, int deckId, RDHTypes.Deck deck, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            SetdeckParam param = new SetdeckParam();
            param.deckId = deckId;
            param.deck = deck;
            string path = String.Empty;
            path += "{";
            path += "\"deckId\":";
            path += deckId.ToString();
            path += ",\"deck\":";
            path += JsonMapper.ToJson(deck);
            path += "}";
            Request(eWWWReqID.CommanderSetdeck, path, param, callback, retry, silent_errors);
        }

        public static void Favorite(Callback callback, FavoriteParam param, eRetry retry = eRetry.DialogCancel)
        {
            Favorite(callback, param.enable, param.manageId, retry);
        }

        /// <summary>
        /// enable 1 and manageId 5 produce {"enable":1,"manageId":5}.
        /// </summary>
        public static void Favorite(Callback callback, int enable, int manageId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            FavoriteParam param = new FavoriteParam();
            param.enable = enable;
            param.manageId = manageId;
            string path = String.Empty;
            path += "{";
            path += "\"enable\":";
            path += enable.ToString();
            path += ",\"manageId\":";
            path += manageId.ToString();
            path += "}";
            Request(eWWWReqID.CommanderFavorite, path, param, callback, retry, silent_errors);
        }

        public static void Setdecks(Callback callback, SetdecksParam param, eRetry retry = eRetry.DialogCancel)
        {
            Setdecks(callback, param.decks, retry);
        }

        /// <summary>
        /// Sends every deck at once as {"decks":[{...},{...}]}, with the array produced entirely by
        /// JsonMapper.
        /// </summary>
        public static void Setdecks(Callback callback, RDHTypes.Deck[] decks, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            SetdecksParam param = new SetdecksParam();
            param.decks = decks;
            string path = String.Empty;
            path += "{";
            path += "\"decks\":";
            path += JsonMapper.ToJson(decks);
            path += "}";
            Request(eWWWReqID.CommanderSetdecks, path, param, callback, retry, silent_errors);
        }

        public static void Powerup(Callback callback, PowerupParam param, eRetry retry = eRetry.DialogCancel)
        {
            Powerup(callback, param.foodTotal, param.baseCommander, param.manageIds, retry);
        }

        /// <summary>
        /// The key order is foodTotal, baseCommander, manageIds, matching the parameter order. For
        /// example: {"foodTotal":100,"baseCommander":7,"manageIds":[2,3]}.
        /// </summary>
        public static void Powerup(Callback callback, int foodTotal, int baseCommander, int[] manageIds, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            PowerupParam param = new PowerupParam();
            param.foodTotal = foodTotal;
            param.baseCommander = baseCommander;
            param.manageIds = manageIds;
            string path = String.Empty;
            path += "{";
            path += "\"foodTotal\":";
            path += foodTotal.ToString();
            path += ",\"baseCommander\":";
            path += baseCommander.ToString();
            path += ",\"manageIds\":";
            path += JsonMapper.ToJson(manageIds);
            path += "}";
            Request(eWWWReqID.CommanderPowerup, path, param, callback, retry, silent_errors);
        }

        public static void Getparam(Callback callback, GetparamParam param, eRetry retry = eRetry.DialogCancel)
        {
            Getparam(callback, param.manageId, retry);
        }

        /// <summary>
        /// manageId 5 produces {"manageId":5}.
        /// </summary>
        public static void Getparam(Callback callback, int manageId, eRetry retry = eRetry.DialogCancel, List<eResult> silent_errors = null)
        {
            GetparamParam param = new GetparamParam();
            param.manageId = manageId;
            string path = String.Empty;
            path += "{";
            path += "\"manageId\":";
            path += manageId.ToString();
            path += "}";
            Request(eWWWReqID.CommanderGetparam, path, param, callback, retry, silent_errors);
        }
    }

    public static partial class Coop_Building
    {
        /// <summary>
        /// Takes only playerId from the struct and forwards it with retry to another Build
        /// overload. No silent error list is given here.
        /// </summary>
        public static void Build(Callback callback, BuildParam param, eRetry retry = eRetry.DialogCancel)
        {
            Build(callback, param.playerId, retry);
        }
    }
}
