/*
 * Holds the account and device settings in one SystemDataStructure value that the properties read
 * and write field by field. Create must run before Instance stops being null, and the private
 * constructor makes it the only way to build the manager. ExportJson and ImportJson turn the whole
 * struct to JSON and back through JsonMapper. getScrambledPlayerID and DescramblePlayerID convert
 * between the stored player ID and the one shown on screen.
 */
using UnityEngine;

/// <summary>
/// Saved as one JSON object by LocalSaveDataManager.SaveSystem; the field names are the saved keys.
/// </summary>
public struct SystemDataStructure
{
	public int playerID;				// サーバーのプレイヤーID（0は未登録）
	public string uuid;					// 端末UUID
	public string accessToken;			// ブシモのアクセストークン
	public string ralbenorID;			// ブシモID
	public bool ralbenorProcess;		// ブシモ連携（引き継ぎ）処理中
	public string pushRegistrationId;	// プッシュ通知の登録ID
	public string invitationId;			// 招待コード
	public int assetNumber;				// アセットバンドルのバージョン
	public bool adult;					// 年齢確認済み
	public bool limitCache;				// キャッシュ容量を制限する
	public bool manualConnect;			// 建物の手動接続
	public bool touchBuilding;			// 建物タッチをロックする
	public bool hideTerop;				// テロップ非表示
	public bool aiONinCPU;				// CPU戦でオート操作
	public bool battleTalkOn;			// 合戦中の会話表示
	public bool searchWarning;			// 偵察の継続確認を出さない
	public bool onceBuild;				// 建築を1回ずつ行う
}

/// <summary>
/// 端末のシステムデータ: account and device settings kept apart from the player's game data, so
/// they survive when the user file is deleted.
/// </summary>
public class SystemDataManager
{
	// 表示用プレイヤーIDの変換値
	private const uint SCRAMBLE_KEY = 0x5A3C96E1;
	/// <summary>
	/// Both scramble methods rotate within 31 bits, so the second half of each rotation shifts by
	/// 31 - SCRAMBLE_SHIFT.
	/// </summary>
	private const int SCRAMBLE_SHIFT = 13;

	static SystemDataManager m_Instance = null;
	public static SystemDataManager Instance { get { return m_Instance; } }

	/// <summary>
	/// The properties write into this field itself, so a change is seen by the next ExportJson
	/// without any copy back.
	/// </summary>
	private SystemDataStructure m_SystemData;

	public static void Create()
	{
		m_Instance = new SystemDataManager();
	}

	private SystemDataManager()
	{
		m_SystemData = new SystemDataStructure();
		m_SystemData.playerID = 0;
		m_SystemData.uuid = string.Empty;
		m_SystemData.accessToken = string.Empty;
		m_SystemData.ralbenorID = string.Empty;
		m_SystemData.ralbenorProcess = false;
		m_SystemData.pushRegistrationId = string.Empty;
		m_SystemData.invitationId = string.Empty;
		m_SystemData.assetNumber = 0;
		// battleTalkOn is the only flag set to true here. The other bool fields keep their default
		// of false until ImportJson replaces the struct.
		m_SystemData.battleTalkOn = true;
	}

	public int playerID { get { return m_SystemData.playerID; } set { m_SystemData.playerID = value; } }
	public string uuid { get { return m_SystemData.uuid; } set { m_SystemData.uuid = value; } }
	public string accessToken { get { return m_SystemData.accessToken; } set { m_SystemData.accessToken = value; } }
	public string ralbenorID { get { return m_SystemData.ralbenorID; } set { m_SystemData.ralbenorID = value; } }
	public bool ralbenorProcess { get { return m_SystemData.ralbenorProcess; } set { m_SystemData.ralbenorProcess = value; } }
	public string pushRegistrationId { get { return m_SystemData.pushRegistrationId; } set { m_SystemData.pushRegistrationId = value; } }
	public string invitationId { get { return m_SystemData.invitationId; } set { m_SystemData.invitationId = value; } }
	public int assetNumber { get { return m_SystemData.assetNumber; } set { m_SystemData.assetNumber = value; } }
	public bool adult { get { return m_SystemData.adult; } set { m_SystemData.adult = value; } }
	public bool limitCache { get { return m_SystemData.limitCache; } set { m_SystemData.limitCache = value; } }
	public bool manualConnect { get { return m_SystemData.manualConnect; } set { m_SystemData.manualConnect = value; } }
	public bool touchBuilding { get { return m_SystemData.touchBuilding; } set { m_SystemData.touchBuilding = value; } }
	public bool hideTerop { get { return m_SystemData.hideTerop; } set { m_SystemData.hideTerop = value; } }
	public bool aiONinCPU { get { return m_SystemData.aiONinCPU; } set { m_SystemData.aiONinCPU = value; } }
	public bool battleTalkOn { get { return m_SystemData.battleTalkOn; } set { m_SystemData.battleTalkOn = value; } }
	public bool searchWarning { get { return m_SystemData.searchWarning; } set { m_SystemData.searchWarning = value; } }
	public bool onceBuild { get { return m_SystemData.onceBuild; } set { m_SystemData.onceBuild = value; } }

	// ブシモIDで連携済みか
	public bool IsEnableRalbenorID()
	{
		return !string.IsNullOrEmpty( m_SystemData.ralbenorID );
	}

	// 画面に出すプレイヤーID（内部IDそのままは見せない）
	public uint getScrambledPlayerID()
	{
		// XORs with the key, then rotates left by 13 within the low 31 bits. The mask clears bit
		// 31, so the shown ID is never negative as an int.
		uint id = (uint)m_SystemData.playerID ^ SCRAMBLE_KEY;
		return ( ( id << SCRAMBLE_SHIFT ) | ( id >> ( 31 - SCRAMBLE_SHIFT ) ) ) & 0x7FFFFFFF;
	}

	// 表示用IDから内部IDに戻す
	public uint DescramblePlayerID( uint scrambledID )
	{
		// Rotates right by 13 within 31 bits, then XORs with the key, undoing getScrambledPlayerID
		// for any playerID of 0 or more.
		uint id = ( ( scrambledID >> SCRAMBLE_SHIFT ) | ( scrambledID << ( 31 - SCRAMBLE_SHIFT ) ) ) & 0x7FFFFFFF;
		return id ^ SCRAMBLE_KEY;
	}

	public string ExportJson()
	{
		return JsonMapper.ToJson( m_SystemData );
	}

	public void ImportJson( string json )
	{
		// A null or empty string only logs, and the current values stay in place.
		if( string.IsNullOrEmpty( json ) ) {
			Debug.Log( "system data is null or empty." );
			return;
		}
		// Replaces every field at once, including the constructor's defaults.
		m_SystemData = JsonMapper.ToObject<SystemDataStructure>( json );
	}
}
