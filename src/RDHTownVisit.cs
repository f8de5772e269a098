/*
 * Wraps one server response: the base constructor takes the raw response and an error message, and
 * Serialize parses the JSON body into the public ResponseParam struct m_param. The read-only
 * properties only forward fields of m_param, so their values depend on how far parsing got. A
 * failed response, or JSON that fails to parse, leaves resultCode at -1 and the other fields at
 * their defaults. Serialize also sets the inherited m_result from the parsed resultCode.
 */
using System;

public class RDHTownVisit : RDHBase
{
    //無駄な代入を減らすため、public にする。
    public ResponseParam m_param;

    //// コンストラクタ
    public RDHTownVisit(string rdStr, string netErrorMsg)
        : base(rdStr, netErrorMsg)
    {
        //レスポンス異常
        if (IsErrorHappened())
        {
            // If the base flags an error, only resultCode is set here; every other field keeps its
            // default (0, false, null, default DateTime), so callers should check resultCode
            // first.
            m_param.resultCode = -1;
            return;
        }
    }

    // serverVersion
    public int serverVersion { get { return m_param.serverVersion; } }

    // townCd
    public int townCd { get { return m_param.townCd; } }

    // commanderId
    public int commanderId { get { return m_param.commanderId; } }

    // level
    public int level { get { return m_param.level; } }

    // isLiked
    public bool isLiked { get { return m_param.isLiked; } }

    // liked
    public int liked { get { return m_param.liked; } }

    // name
    public string name { get { return m_param.name; } }

    // commanderLevel
    public int commanderLevel { get { return m_param.commanderLevel; } }

    // serverTime
    public System.DateTime serverTime { get { return m_param.serverTime; } }

    // gridData
    public string gridData { get { return m_param.gridData; } }

    // resultCode
    public int resultCode { get { return m_param.resultCode; } }

    // commanderBreakCount
    public int commanderBreakCount { get { return m_param.commanderBreakCount; } }

    // addedFriendSpecialityIds
    public int[] addedFriendSpecialityIds { get { return m_param.addedFriendSpecialityIds; } }


    /// <summary>
    /// resultCode is set to -1 first so that, if ToObject throws before m_param is replaced,
    /// resultCode still reads -1 rather than a stale value.
    /// </summary>
    protected override void Serialize(string json)
    {
        //初期化
        m_param.resultCode = -1;

        try
        {
            //Jsonから生成
            m_param = JsonMapper.ToObject<ResponseParam>(json);
            // The server's integer code is cast directly to GameServer.eResult, so the enum's
            // values must match the server's numbering.
            m_result = (GameServer.eResult)resultCode;

            //解析してデバッグログ出力する項目
            UnityEngine.Debug.Log("serverVersion : " + serverVersion);
            UnityEngine.Debug.Log("townCd : " + townCd);
            UnityEngine.Debug.Log("commanderId : " + commanderId);
            UnityEngine.Debug.Log("level : " + level);
            UnityEngine.Debug.Log("isLiked : " + isLiked);
            UnityEngine.Debug.Log("liked : " + liked);
            UnityEngine.Debug.Log("name : " + name);
            UnityEngine.Debug.Log("commanderLevel : " + commanderLevel);
            UnityEngine.Debug.Log("serverTime : " + serverTime);
            UnityEngine.Debug.Log("gridData : " + gridData);
            UnityEngine.Debug.Log("resultCode : " + resultCode.ToString() + " " + ((GameServer.eResult)resultCode).ToDebugString());
            UnityEngine.Debug.Log("commanderBreakCount : " + commanderBreakCount);
            UnityEngine.Debug.Log("addedFriendSpecialityIds : " + addedFriendSpecialityIds);

        }
        catch (System.Exception e)
        {

            UnityEngine.Debug.Log(e.ToString());
            UnityEngine.Debug.Log("json:" + json);

            // On any parse exception, m_result becomes ERROR while m_param.resultCode keeps the -1
            // set at the top of the method.
            m_result = GameServer.eResult.ERROR;
        }

    }

    /// <summary>
    /// このクラス専用のJsonパラメータ。
    /// </summary>
    public struct ResponseParam
    {
        /// <summary>
        /// JsonMapper fills these fields by matching their names to the JSON keys, so renaming a
        /// field stops it from being filled.
        /// </summary>
        public int serverVersion;
        public int townCd;
        public int commanderId;
        public int level;
        public bool isLiked;
        public int liked;
        public string name;
        public int commanderLevel;
        public System.DateTime serverTime;
        public string gridData;
        public int resultCode;
        public int commanderBreakCount;
        public int[] addedFriendSpecialityIds;
    }

}
