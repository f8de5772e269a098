using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// ゲーム中のすべてのメッセージを扱うクラス
/// </summary>
public static class GameMessage 									// クラス(静的)
{
	// 変数
	public const int ROW_START = 0; // 読み込みを始めるrow。(0 = 0,1はコメント行)
	
	// IDをindexにした表情
	private const int EXPRESSION_OFFSET = 2;
	/// <summary>
	/// Holds the largest loaded key in the range 10010 to 19999. It is recomputed by SetMaxCnt
	/// after every load and is 0 until the first load. GetExpression uses it as the upper bound for
	/// looking up an expression.
	/// </summary>
	private static GameMessage.eID CharaEmissionMessageMax;
	/// <summary>
	/// Maps a character line ID to an expression number, which GetExpression casts directly to
	/// CharaMessageParam.eEmission. The numbers here must stay in step with that enum's values, and
	/// -1 entries are stored as they are. Only IDs from 10010 up to CharaEmissionMessageMax are
	/// ever looked up here, so CharaMessage0001_0001 and CharaMessage0001_0002 (10001 and 10002)
	/// are never read from this table.
	/// </summary>
	private static readonly Dictionary<GameMessage.eID, int>
		Expression = new Dictionary<eID, int>
	{
		{ GameMessage.eID.CharaMessage0001_0001, 0 },
		{ GameMessage.eID.CharaMessage0001_0002, 0 },
		{ GameMessage.eID.CharaMessage1004_0002, 1 },
		{ GameMessage.eID.CharaMessage1004_0003, 4 },
		{ GameMessage.eID.CharaMessage1001_0000, -1 },
		{ GameMessage.eID.CharaMessage1001_0001, -1 },
		{ GameMessage.eID.CharaMessage1002_0000, -1 },
		{ GameMessage.eID.CharaMessage1003_0000, 0 },
		{ GameMessage.eID.CharaMessage1003_0001, 0 },
		{ GameMessage.eID.CharaMessage1003_0002, 1 },
		{ GameMessage.eID.CharaMessage1004_0000, 2 },
		{ GameMessage.eID.CharaMessage1005_0000, -1 },
		{ GameMessage.eID.CharaMessage1005_0001, -1 },
		{ GameMessage.eID.CharaMessage1006_0000, -1 },
		{ GameMessage.eID.CharaMessage1006_0001, -1 },
		{ GameMessage.eID.CharaMessage1007_0000, -1 },
		{ GameMessage.eID.CharaMessage1008_0000, 5 },
		{ GameMessage.eID.CharaMessage1008_0001, 2 },
		{ GameMessage.eID.CharaMessage1008_0002, 2 },
		{ GameMessage.eID.CharaMessage1008_0003, 1 },
		{ GameMessage.eID.CharaMessage1008_0004, 4 },
		{ GameMessage.eID.CharaMessage1009_0000, 0 },
		{ GameMessage.eID.CharaMessage1009_0001, 2 },
		{ GameMessage.eID.CharaMessage1009_0002, 0 },
		{ GameMessage.eID.CharaMessage1009_0003, 0 },
		{ GameMessage.eID.CharaMessage1009_0004, 1 },
		{ GameMessage.eID.CharaMessage1009_0005, 4 },
		{ GameMessage.eID.CharaMessage1010_0000, 1 },
		{ GameMessage.eID.CharaMessage1010_0001, 4 },
		{ GameMessage.eID.CharaMessage1011_0000, 1 },
		{ GameMessage.eID.CharaMessage1011_0001, 1 },
		{ GameMessage.eID.CharaMessage1011_0002, 1 },
		{ GameMessage.eID.CharaMessage1012_0000, 1 },
		{ GameMessage.eID.CharaMessage1012_0001, 0 },
		{ GameMessage.eID.CharaMessage1012_0002, 1 },
		{ GameMessage.eID.CharaMessage1012_0003, 1 },
		{ GameMessage.eID.CharaMessage1013_0000, 4 },
		{ GameMessage.eID.CharaMessage1014_0000, 0 },
		{ GameMessage.eID.CharaMessage1015_0000, 0 },
		{ GameMessage.eID.CharaMessage1015_0001, 1 },
		{ GameMessage.eID.CharaMessage1017_0000, 1 },
		{ GameMessage.eID.CharaMessage1018_0000, 1 },
		{ GameMessage.eID.CharaMessage1018_0001, 0 },
		{ GameMessage.eID.CharaMessage1018_0002, 4 },
		{ GameMessage.eID.CharaMessage1019_0000, 0 },
		{ GameMessage.eID.CharaMessage1019_0001, 0 },
		{ GameMessage.eID.CharaMessage1020_0000, 1 },
		{ GameMessage.eID.CharaMessage1020_0001, 1 },
		{ GameMessage.eID.CharaMessage1021_0000, 0 },
		{ GameMessage.eID.CharaMessage1021_0001, 0 },
		{ GameMessage.eID.CharaMessage1021_0002, 1 },
		{ GameMessage.eID.CharaMessage1021_0003, 4 },
		{ GameMessage.eID.CharaMessage1022_0000, 1 },
		{ GameMessage.eID.CharaMessage1022_0001, 1 },
		{ GameMessage.eID.CharaMessage1023_0000, 0 },
		{ GameMessage.eID.CharaMessage1023_0001, 1 },
		{ GameMessage.eID.CharaMessage1024_0000, 1 },
		{ GameMessage.eID.CharaMessage1025_0000, 1 },
		{ GameMessage.eID.CharaMessage1025_0001, 1 },
		{ GameMessage.eID.CharaMessage1025_0002, 1 },
		{ GameMessage.eID.CharaMessage1026_0000, 0 },
		{ GameMessage.eID.CharaMessage1026_0001, 2 },
		{ GameMessage.eID.CharaMessage1026_0002, 0 },
		{ GameMessage.eID.CharaMessage1026_0003, 1 },
		{ GameMessage.eID.CharaMessage1027_0000, 4 },
		{ GameMessage.eID.CharaMessage1027_0001, 0 },
		{ GameMessage.eID.CharaMessage1027_0002, 1 },
		{ GameMessage.eID.CharaMessage1028_0000, 4 },
		{ GameMessage.eID.CharaMessage1029_0000, 1 },
		{ GameMessage.eID.CharaMessage1029_0001, 4 },
		{ GameMessage.eID.CharaMessage1029_0002, 1 },
		{ GameMessage.eID.CharaMessage1030_0000, 4 },
		{ GameMessage.eID.CharaMessage1030_0001, 4 },
		{ GameMessage.eID.CharaMessage1031_0000, 0 },
		{ GameMessage.eID.CharaMessage1032_0000, 4 },
		{ GameMessage.eID.CharaMessage1032_0001, 1 },
		{ GameMessage.eID.CharaMessage1032_0002, 0 },
		{ GameMessage.eID.CharaMessage1032_0003, 0 },
		{ GameMessage.eID.CharaMessage1033_0000, 4 },
		{ GameMessage.eID.CharaMessage1033_0001, 1 },
		{ GameMessage.eID.CharaMessage1033_0002, 1 },
		{ GameMessage.eID.CharaMessage1033_0003, 1 },
		{ GameMessage.eID.CharaMessage1034_0000, 2 },
		{ GameMessage.eID.CharaMessage1034_0001, 4 },
		{ GameMessage.eID.CharaMessage1035_0000, 1 },
		{ GameMessage.eID.CharaMessage1035_0001, 0 },
		{ GameMessage.eID.CharaMessage1035_0002, 4 },
		{ GameMessage.eID.CharaMessage1036_0000, 0 },
		{ GameMessage.eID.CharaMessage1036_0001, 2 },
		{ GameMessage.eID.CharaMessage1036_0002, 0 },
		{ GameMessage.eID.CharaMessage1036_0003, 4 },
		{ GameMessage.eID.CharaMessage1037_0000, 4 },
		{ GameMessage.eID.CharaMessage1037_0001, 1 },
		{ GameMessage.eID.CharaMessage1038_0000, 1 },
		{ GameMessage.eID.CharaMessage1038_0001, 1 },
		{ GameMessage.eID.CharaMessage1038_0002, 1 },
		{ GameMessage.eID.CharaMessage1039_0000, 0 },
		{ GameMessage.eID.CharaMessage1039_0001, 2 },
		{ GameMessage.eID.CharaMessage1039_0002, 0 },
		{ GameMessage.eID.CharaMessage1039_0003, 1 },
		{ GameMessage.eID.CharaMessage1040_0000, 4 },
		{ GameMessage.eID.CharaMessage1040_0001, 0 },
		{ GameMessage.eID.CharaMessage1040_0002, 4 },
		{ GameMessage.eID.CharaMessage1040_0003, 1 },
		{ GameMessage.eID.CharaMessage1040_0004, 4 },
		{ GameMessage.eID.CharaMessage1040_0005, 4 },
		{ GameMessage.eID.CharaMessage1041_0000, 1 },
		{ GameMessage.eID.CharaMessage1041_0001, 1 },
		{ GameMessage.eID.CharaMessage1041_0002, 4 },
		{ GameMessage.eID.CharaMessage1041_0003, 1 },
		{ GameMessage.eID.CharaMessage1041_0004, 1 },
		{ GameMessage.eID.CharaMessage1041_0005, 1 },
		{ GameMessage.eID.CharaMessage1042_0000, 2 },
		{ GameMessage.eID.CharaMessage1042_0001, 1 },
		{ GameMessage.eID.CharaMessage1042_0002, 0 },
		{ GameMessage.eID.CharaMessage1042_0003, 1 },
		{ GameMessage.eID.CharaMessage1042_0004, 4 },
		{ GameMessage.eID.CharaMessage1043_0000, 1 },
		{ GameMessage.eID.CharaMessage1043_0001, 4 },
		{ GameMessage.eID.CharaMessage1044_0000, -1 },
		{ GameMessage.eID.CharaMessage1045_0000, 1 },
		{ GameMessage.eID.CharaMessage1045_0001, 1 },
		{ GameMessage.eID.CharaMessage1046_0000, 0 },
		{ GameMessage.eID.CharaMessage1047_0000, 1 },
		{ GameMessage.eID.CharaMessage1048_0000, 1 },
		{ GameMessage.eID.CharaMessage1048_0001, 1 },
		{ GameMessage.eID.CharaMessage1049_0000, -1 },
		{ GameMessage.eID.CharaMessage1050_0000, 0 },
		{ GameMessage.eID.CharaMessage1050_0001, 4 },
		{ GameMessage.eID.CharaMessage1050_0002, 1 },
		{ GameMessage.eID.CharaMessage1050_0003, 1 },
		{ GameMessage.eID.CharaMessage1050_0004, 4 },
		{ GameMessage.eID.CharaMessage1050_0005, 1 },
		{ GameMessage.eID.CharaMessage1051_0000, 1 },
		{ GameMessage.eID.CharaMessage1051_0001, 0 },
		{ GameMessage.eID.CharaMessage1051_0002, 4 },
		{ GameMessage.eID.CharaMessage1051_0003, 1 },
		{ GameMessage.eID.CharaMessage1052_0000, 2 },
		{ GameMessage.eID.CharaMessage1053_0000, 1 },
		{ GameMessage.eID.CharaMessage1054_0000, 1 },
		{ GameMessage.eID.CharaMessage1055_0000, 1 },
		{ GameMessage.eID.CharaMessage1055_0001, 1 },
		{ GameMessage.eID.CharaMessage1056_0000, 1 },
		{ GameMessage.eID.CharaMessage1056_0001, 1 },
		{ GameMessage.eID.CharaMessage1056_0002, 0 },
		{ GameMessage.eID.CharaMessage1056_0003, 1 },
		{ GameMessage.eID.CharaMessage1057_0000, 0 },
		{ GameMessage.eID.CharaMessage1057_0001, 0 },
		{ GameMessage.eID.CharaMessage1057_0002, 4 },
		{ GameMessage.eID.CharaMessage1058_0000, 4 },
		{ GameMessage.eID.CharaMessage1059_0000, 1 },
		{ GameMessage.eID.CharaMessage1060_0000, 2 },
		{ GameMessage.eID.CharaMessage1060_0001, 1 },
		{ GameMessage.eID.CharaMessage1060_0002, 1 },
		{ GameMessage.eID.CharaMessage1061_0000, 1 },
		{ GameMessage.eID.CharaMessage1062_0000, 4 },
		{ GameMessage.eID.CharaMessage1062_0001, 4 },
		{ GameMessage.eID.CharaMessage1063_0000, 1 },
		{ GameMessage.eID.CharaMessage1064_0000, 1 },
		{ GameMessage.eID.CharaMessage1064_0001, 1 },
		{ GameMessage.eID.CharaMessage1064_0002, 4 },
		{ GameMessage.eID.CharaMessage1065_0000, 0 },
		{ GameMessage.eID.CharaMessage1066_0000, 1 },
		{ GameMessage.eID.CharaMessage1068_0000, 4 },
		{ GameMessage.eID.CharaMessage1068_0001, 1 },
		{ GameMessage.eID.CharaMessage1068_0002, 1 },
		{ GameMessage.eID.CharaMessage1068_0003, 1 },
		{ GameMessage.eID.CharaMessage1069_0000, 1 },
		{ GameMessage.eID.CharaMessage1070_0000, 1 },
		{ GameMessage.eID.CharaMessage1070_0001, 1 },
		{ GameMessage.eID.CharaMessage1071_0000, 0 },
		{ GameMessage.eID.CharaMessage1071_0001, 1 },
		{ GameMessage.eID.CharaMessage1072_0000, 4 },
		{ GameMessage.eID.CharaMessage1072_0001, 1 },
		{ GameMessage.eID.CharaMessage1072_0002, 0 },
		{ GameMessage.eID.CharaMessage1072_0003, 4 },
		{ GameMessage.eID.CharaMessage1072_0004, 0 },
		{ GameMessage.eID.CharaMessage1072_0005, 1 },
		{ GameMessage.eID.CharaMessage1073_0000, 4 },
		{ GameMessage.eID.CharaMessage1073_0001, 1 },
		{ GameMessage.eID.CharaMessage1073_0002, 0 },
		{ GameMessage.eID.CharaMessage1073_0003, 4 },
		{ GameMessage.eID.CharaMessage1073_0004, 0 },
		{ GameMessage.eID.CharaMessage1073_0005, 1 },
		{ GameMessage.eID.CharaMessage1074_0000, 0 },
		{ GameMessage.eID.CharaMessage1074_0001, 4 },
		{ GameMessage.eID.CharaMessage1074_0002, 1 },
		{ GameMessage.eID.CharaMessage1074_0003, 1 },
	};
	
	// キーワードタグ = 置き換える文字列[],の[id,index]


	private const string NAME_TAG = "<NAME>";
	/// <summary>
	/// Each tag is matched literally and is case-sensitive. Every occurrence in a message is
	/// replaced, not just the first.
	/// </summary>
	private const string NUM1_TAG = "<NUM1>";
	private const string NUM2_TAG = "<NUM2>";
	private const string NUM3_TAG = "<NUM3>";
	private const string STR1_TAG = "<STR1>";
	private const string STR2_TAG = "<STR2>";
	private const string STR3_TAG = "<STR3>";
	
	/// <summary>
	/// キーワード識別用
	/// </summary>
	public enum eKeyword
	{
		/// <summary>
		/// Only GameMessage.Get with replacements reads these values, and each one is paired with
		/// the tag constant of the same name.
		/// </summary>
		NAME = 0,
		NUM1,
		NUM2,
		NUM3,
		STR1,
		STR2,
		STR3,
	};
	
	/// <summary>
	/// メッセージの言語種別
	/// </summary>
	public enum eLanguage
	{
		/// <summary>
		/// The numbers are shared with the alias names below, so JP and Japanese are the same value
		/// and compare equal.
		/// </summary>
		JP = 0,		// 日本語
		EN = 1,		// 英語
		CN = 2,		// 中国語
		KR = 3,		// 韓国語
		/// <summary>
		/// Max is not one of the languages SetLanguage accepts. Passing it leaves the current
		/// language unchanged.
		/// </summary>
		Max,

		// 以下、互換性確保のため旧名を各種クラスに定義
		Japanese = 0,		// 日本語
		/// <summary>
		/// Aliases of EN, CN and KR. The switch in SetLanguage uses these names, which reach the
		/// same cases.
		/// </summary>
		English = 1,		// 英語
		Chinese = 2,		// 中国語
		Korean = 3,			// 韓国語
		
		// 言語未設定
		Invalid = -1,
	};	
	
	/// <summary>
	/// CSV行要素  　=  STR_ID,text
	/// </summary>
	public enum eParam
	{
		/// <summary>
		/// Column 0 of each CSV row holds the numeric ID, and a 0 or empty value there means
		/// "previous ID plus one" (see LoadParam).
		/// </summary>
		ID = 0,
		/// <summary>
		/// Column 1 holds the message text, in which "&lt;br&gt;" is turned into a newline when it
		/// is loaded.
		/// </summary>
		Str1,
		Max
	}

	/// <summary>
	/// インスペクタ割り当て用、ゲーム中メッセージ0リスト
	/// ＊登録時はかならず表示用テキストと同じ順番、内容で登録してください。
	/// </summary>
	public enum eID
	{
		/// <summary>
		/// Each value is the key looked up in the loaded CSV table, so changing a number here
		/// points that name at a different CSV row.
		/// </summary>
		Kome = 1,
		Zeni = 2,
		Ryo = 3,
		Castle = 4,
		Test = 5,
		Yes = 6,
		No = 7,
		EastSquad = 8,
		WestSquad = 9,
		ErrorIncorrectTime = 10,							//データ取得時間が現在時刻を大きく誤っているためデータ取得が出来ない
		ErrorEntryBattle = 11,								//バトル中なのでデッキ登録できない
		ErrorDeckDataNotExist = 12,							//デッキデータが存在しないユーザーがフレンドリストに存在する
		ErrorPlayerNotFound = 13,							//プレイヤーが見付からなかった場合
		ErrorNotHaveFriend = 14,							//フレンドの更新がどうとか
		ErrorNotHaveFriendApplication = 15,					//フレンドの申請がどうとか
		ErrorNotRecievedMail = 16,							//メールの受信がどうとか
		ErrorNotHaveIineHistory = 17,						//いいね履歴の受信がどうとか
		ErrorNotHaveRankingData = 18,						//ランキング情報の受信がどうとか
		ErrorNotApplicableUser = 19,						//新規/既存ユーザー判定で新規にも関わらず、既存ユーザー用バイナリが配置されていた場合
		CautionSaveDataTransition = 20,						//引継ぎ注意文言１
		ConfirmSaveDataTransition = 21,						//引継ぎ注意文言２
		Dummy = 22,
		FlyingGetGacha_Title = 23,							//グラ報酬の「vaild!」文字列
		FlyingGetGacha_Explanation = 24,					//グラ報酬の「新規城,新規武将解放」説明文
		/// <summary>
		/// These two IDs are below 10010, so GetExpression always returns eNormal for them even
		/// though they appear in Expression.
		/// </summary>
		CharaMessage0001_0001 = 10001,						//孫市ステータス
		CharaMessage0001_0002 = 10002,						//孫市カード解放
		CharaMessage1004_0002 = 10041,						//岳陽パワーダウン
		CharaMessage1004_0003 = 10042,						//岳陽スキル発動
		/// <summary>
		/// The values are not in declaration order (for example, CharaMessage1001_0000 = 10010 is
		/// declared after the 10000000 block). Range checks on this enum compare the numbers, not
		/// the position in the list.
		/// </summary>
		BattleMessageContinue00 = 20001,					// 別戦闘が終わってないよ。
		BattleMessageContinue01 = 20002,					// 続行可能な戦闘が残っているよ。
		BattleLog_Move = 20003,								// 移動ログ
		BattleLog_Atk = 20004,								// 攻撃ログ
		BattleLog_Dmg = 20005,								// ダメージログ
		BattleLog_Pullout = 20006,							// 　大将の撤退確定時
		BattleLog_Repulse = 20007,							// 　配下武将撤退確定時
		BattleLog_EndAct = 20008,							// 　行動終了時
		BattleLog_SkillAct = 20009,							// 　配下武将　スキル発動時（通常攻撃ダメージが発生するもの）
		BattleLog_SkillAct2 = 20010,						// 　配下武将　スキル発動時（通常攻撃ダメージが発生しないもの）
		BattleLog_AtkUp = 20011,							// 　自動攻撃力増減スキル発生時	
		BattleLog_DefUp = 20012,							// 　自動防御力増減スキル発生時
		BattleLog_Recovery = 20013,							// 　兵力が回復しました
		BattleLog_StartBuilding = 20014,					// 建物建築を開始
		BattleLog_FinishedBuilding = 20015,					// 建物建築完了
		BattleLog_Revive = 20016,							// 大将が復活しました
		BattleLog_Comment = 20017,							// 台詞・スクリプト用追加表示
		BattleLog_Comment2 = 20018,							// 台詞・スクリプト用追加表示
		BattleLog_StartEastTurn = 20019,					// 攻撃側の自分のターン開始
		BattleLog_StartWestTurn = 20020,					// 防衛側の自分のターン開始
		BattleLog_EndEastTurn = 20021,						// 攻撃側の自分のターン終了
		BattleLog_EndWestTurn = 20022,						// 防衛側の自分のターン終了
		TutorialBattleName00 = 20023,                       // 桶狭間の戦い
		TutorialBattleName01 = 20024,                       // 河越前哨戦
		BattleCPUConfirm01 = 20025,							// CPU戦確認文言
		BattleCPUConfirm02 = 20026,							// リプレイ確認文言
		BattleCPUConfirm03 = 20027,							// リプレイ確認文言
		BattleCPUConfirm04 = 20028,							// CPU戦確認文言
		BattleCPUConfirm05 = 20029,							// CPU戦確認文言
		BattleConfirmWait01 = 20030,						// 待機行動確認文言
		BattleConfirmWait02 = 20031,						// 待機行動確認文言
		BattleConfirmReplay01 = 20032,						// リプレイカメラ確認文言
		BattleConfirmReplay02 = 20033,						// リプレイカメラ確認文言
		BattleConfirmReplay03 = 20034,						// リプレイカメラなし確認文言
		BattleNoSkill = 20035,								// スキル未推奨
		BattleResultWin = 20036,							// バトル情報の勝敗がwin
		BattleResultDraw = 20037,							// バトル情報の勝敗がdraw
		BattleResultLose = 20038,							// バトル情報の勝敗がlose
		BattleOverlappedPos = 20039,						// 重複チェック
		BattleConfirmOverlappedPos = 20040,					// 重複確認
		BattleReturnToCastle = 20041,						// 自動帰城
		BattleConfirmReturnToCastle = 20042,				// 自動帰城確認
		BattleUpdatedWndTitle = 20043,						// バトル編成更新
		BattleIsUpToDate = 20044,							// バトル編成が最新状態
		StartBattleConfirm = 20045,    						// バトル開始確認文言
		StartBattleConfirmNoReinforce = 20046,				// 援軍なしのバトル開始確認文言
		SelectMaxUnitsToBattle = 20047,						// バトル出陣武将数確認文言
		BattleResultAbort = 20048,							// バトル情報の勝敗がabort
		DailyBattleMissionAllSubject = 20049,				// デイリーバトルミッションの先頭文字（主語全体）
		DailyBattleMissionTargetSubject = 20050,			// デイリーバトルミッションの先頭文字（主語部分)
		DailyBattleMissionJoinVerb = 20051,					// デイリーバトルミッションの最後文字（参加する）
		DailyBattleMissionWinVerb = 20052,					// デイリーバトルミッションの最後文字（勝利する）
		DailyBattleMissionKillVerb = 20053,					// デイリーバトルミッションの最後文字（殲滅する）
		DailyBattleMissionUseSkillVerb = 20054,				// デイリーバトルミッションの最後文字（奥義を使う）
		ScoutAreaSkillCannotUse = 20055,					// 斥候不可エリアの検索でスキル発動
		BattleCPUConfirm06 = 20056,							// CPU戦確認文言（行動できるユニットが残っていない時のターン終了確認）
		LocalPushBattleEnd = 30001,							// プッシュ通知：スキャン終了時:%s秒後に端末のスキャンが終了しました。
		LocalPushBattleStart = 30002,						// プッシュ通知：スキャン終了時:%s秒後に端末のスキャンが終了しました。
		LocalPushTurnStart = 30003,							// プッシュ通知：対戦中自ターン開始時。
		LocalPushRemind1M = 30004,							// プッシュ通知リマインド文言,男性城名前
		LocalPushRemind1F = 30005,							// プッシュ通知リマインド文言,女性城名前
		DefaultName1 = 40001,								// デフォルトのキャラ名1
		DefaultName2 = 40002,								// デフォルトのキャラ名2
		DefaultName3 = 40003,								// デフォルトのキャラ名3
		LevelupTextFriend = 40004,							// 武将LevelUpダイアログ文言
		LevelupTextUnitCost = 40005,						// 部隊LevelUpダイアログ文言
		LevelupTextKomeMax = 40006,							// 米の最大量LevelUpダイアログ文言
		LevelupTextRyoMax = 40007,							// 両の最大量LevelUpダイアログ文言
		LevelupTextGrid = 40008,							// グリッドLevelUpダイアログ文言
		LevelupTextJewel = 40009,							// 宝玉LevelUpダイアログ文言
		LevelupTextGetCastle = 40010,						// 城獲得LevelUpダイアログ文言
		LoadingText1 = 40011,								// ローディング表示文言
		LoadingText2 = 40012,								// ローディング表示文言
		LoadingText3 = 40013,								// ローディング表示文言
		LoadingText4 = 40014,								// ローディング表示文言
		LoadingText5 = 40015,								// ローディング表示文言
		LoadingText6 = 40016,								// ローディング表示文言
		LoadingText7 = 40017,								// ローディング表示文言
		LoadingText8 = 40018,								// ローディング表示文言
		LoadingText9 = 40019,								// ローディング表示文言
		LoadingText10 = 40020,								// ローディング表示文言
		InitialLoadingTextMax = 40021,						// 初回ローディング表示文言4つ目
		LoginGachaPGetBuilding = 40022,						// ログインガチャ建物獲得
		LoginGachaPGetBattleSupport = 40023,				// ログインガチャ参戦武将
		LoginGachaPGetIine = 40024,							// ログインガチャいいね!
		LoginGachaPGetTotal = 40025,						// ログインガチャP獲得
		LoginSpecialityGetRyo = 40026,						// 特産情報獲得文言両
		LoginSpecialityGetKome = 40027,						// 特産情報獲得文言両
		LoginLordLevelUp = 40028,							// 殿LvUp文言
		MissionTweet = 40029,								// ミッションツイート文言
		LocationTweet1 = 40030,								// 現在地現在地ツイート文言
		LocationTweet2 = 40031,								// 現在地ツイート文言
		LocationTweet3 = 40032,								// 現在地ツイート文言
		InfoShopMeal = 40033,								// インフォメーションショップ施設ごはん説明
		InfoShopCommerce = 40034,							// インフォメーションショップ施設商家説明
		InfoShopDecolation = 40035,							// インフォメーションショップ施設装飾説明
		InfoShopCastle = 40036,								// インフォメーションショップ城説明
		InfoShopBG = 40037,									// インフォメーションショップ背景説明
		InfoShopHogyoku = 40038,							// インフォメーションショップ属性宝玉説明
		InfoShopSpeciality = 40039,							// インフォメーションショップ特産説明
		InfoShopDeck = 40040,								// インフォメーションショップデッキ拡張説明
		InfoBattleBattleTable = 40041,						// インフォメーションバトルバトル合戦説明
		InfoBattleUnitEdit = 40042,							// インフォメーションバトル武将編成説明
		InfoBattleCardEnpower = 40043,						// インフォメーションバトルカード強化説明
		InfoBattleCardSale = 40044,							// インフォメーションバトルカード売却説明
		InfoBattleCardTable = 40045,						// インフォメーションバトルカード図鑑説明
		InfoBattleGacha = 40046,							// インフォメーションバトルガチャ説明
		InfoOtherAnnounce = 40047,							// インフォメーション他お知らせ説明
		InfoOtherSerialCode = 40048,						// インフォメーション他シリアルコード説明
		InfoOtherHelp = 40049,								// インフォメーション他ヘルプ説明
		InfoOtherProfile = 40050,							// インフォメーション他プロフィール説明
		InfoOtherRalbenor = 40051,							// インフォメーション他武将図鑑説明
		InfoOtherGameSetting = 40052,						// インフォメーション他ゲーム設定説明
		InfoOtherBackTitle = 40053,							// インフォメーション他タイトルへ戻る説明
		InfoFriendTable = 40054,							// インフォメーションフレンド一覧説明
		InfoFriendApplication = 40055,						// インフォメーションフレンド申請中説明
		InfoFriendSearch = 40056,							// インフォメーションフレンド検索する説明
		InfoFriendMailReceive = 40057,						// インフォメーションフレンドメール受信説明
		InfoFriendLobi = 40058,								// インフォメーションフレンドロビィ説明
		InfoFriendIineHistory = 40059,						// インフォメーションフレンドいいね説明
		BattleTableTabCPU = 40060,							// バトル一覧タブCPU
		BattleTableTabNormal = 40061,						// バトル一覧タブ通常
		BattleTableTabSpecial = 40062,						// バトル一覧タブ特別
		BattleTableTabLimit = 40063,						// バトル一覧タブ期間限定
		MissionTabFromGG = 40064,							// ミッションタブ金柑から
		MissionTabSpecial = 40065,							// ミッションタブ期間限定
		MissionTabCleared = 40066,							// ミッションタブ成就
		InfoOtherHougyoku = 10000000,						// インフォメーション他宝玉
		InfoOtherHougyokuExplain = 10000001,				// インフォメーション他宝玉説明
		InfoShopAddCastle = 10000002,						// 城AddBtn説明
		InfoShopAddFriend = 10000003,						// 武将AddBtn説明
		InfoShopAddCard = 10000004,          				// カードAddBtn説明
		InfoShopAddStore = 10000005,						// 建物AddBtn説明
		InfoOtherOfficialHP = 10000006,						// 公式HP説明
		InfoOtherOfficialTwitter = 10000007,				// 公式ツイッター説明
		InfoOtherImportantAnnounce = 10000008,				// 重要なお知らせ説明
		InfoOtherFAQ = 10000009,							// よくある質問説明
		InfoOtherCaptureWiki = 10000010,					// キャプチャーWiki説明
		InfoOtherBtnAnnounce = 10000011,					// お知らせボタン説明
		InfoOtherBtnImportantAnnounce = 10000012,			// 重要なお知らせボタン説明
		InfoOtherBtnOfficialHP = 10000013,					// 公式HPボタン説明
		InfoOtherBtnOfficialTwitter = 10000014,				// 公式ツイッターボタン説明
		InfoOtherBtnCaptureWiki = 10000015,					// キャプチャーWikiボタン説明
		InfoOtherBtnSerialCode = 10000016,					// シリアルコードボタン説明
		InfoOtherBtnHelp = 10000017,						// ヘルプコードボタン説明
		InfoOtherBtnFAQ = 10000018,							// よくある質問ボタン説明
		InfoOtherBtnProfile = 10000019,						// プロフィールボタン説明
		InfoOtherBtnHougyoku = 10000020,					// 属性宝玉ボタン説明
		InfoOtherBtnGameSetting = 10000021,					// ゲーム設定ボタン説明
		InfoOtherBtnRalbenor = 10000022,						// 武将図鑑ボタン説明
		InfoOtherBtnBackTitle = 10000023,					// タイトルへ戻るボタン説明
		RankingOver = 10000024,								// ランキング圏外
		CorpsSelectSubTitle = 10000025,						// 部隊選択サブタイトル
		CorpsSelectText = 10000026,							// 部隊選択文言
		CorpsSelectErrorText = 10000027,					// 部隊選択NGメッセージ
		CorpsSelectConfirmSubTitle = 10000028,				// 部隊選択確認ウィンドウサブタイトル
		CorpsSelectConfirmText = 10000029,					// 部隊選択確認文言
		CorpsSelectWarning = 10000030,						// 攻城戦参加中の部隊解除NGメッセージ
		AddedEventMission01_Title = 10000031,				// 追加エビデンスミッション01
		AddedEventMission01_Bottom = 10000032,				// 追加エビデンスミッション02
		AddedEventMission02_Title = 10000033,				// 追加エビデンスミッション02
		AddedEventMission02_Bottom = 10000034,				// 追加エビデンスミッション02
		AddedEventMission03_Title = 10000035,				// 追加エビデンスミッション03
		AddedEventMission03_Bottom = 10000036,				// 追加エビデンスミッション03
		AddedEventMission04_Title = 10000037,				// 追加エビデンスミッション04
		AddedEventMission04_Bottom = 10000038,				// 追加エビデンスミッション04
		AddedEventMission05_Title = 10000039,				// 追加エビデンスミッション05
		AddedEventMission05_Bottom = 10000040,				// 追加エビデンスミッション05
		FavoriteFriendDeleteError_Text =10000041,			// お気に入りフレンド削除エラー文章
		FavoriteFriendDeleteConfirm_SubTitle = 10000042,	// お気に入りフレンド削除確認文章
		FavoriteFriendDeleteConfirm_Text = 10000043,		// お気に入りフレンド削除確認文章
		Ranking_Iine_Text = 10000044,						// ランキング画面いいねTEXT
		Ranking_Visitor_Text = 10000045,					// ランキング画面訪問者数TEXT
		Ranking_Distance_Text = 10000046,					// ランキング画面プレイヤー距離TEXT
		Ranking_Speciality_Text = 10000047,					// ランキング画面特産発見数TEXT
		Ranking_Kills_Text = 10000048,						// ランキング画面プレイヤー撃破TEXT
		Ranking_ActivePoint_Text = 10000049,				// ランキング画面活躍ポイントTEXT
		Ranking_Iine_Unit = 10000050,						// ランキング画面いいねUNIT
		Ranking_Visitor_Unit = 10000051,					// ランキング画面訪問者数UNIT
		Ranking_Distance_Unit = 10000052,					// ランキング画面プレイヤー距離UNIT
		Ranking_Speciality_Unit = 10000053,					// ランキング画面特産発見数UNIT
		Ranking_Kills_Unit = 10000054,						// ランキング画面プレイヤー撃破UNIT
		Ranking_ActivePoint_Unit = 10000055,				// ランキング画面活躍ポイントUNIT
		Speciality_Detail_Btn_OK = 10000056,				// 特産詳細ボタンOK
		Speciality_Detail_Btn_Building = 10000057,			// 特産詳細ボタン民家
		Speciality_Building_Btn_OK = 10000058,				// 民家訪問画面ボタンOK
		Speciality_Building_Btn_Build = 10000059,			// 民家訪問画面ボタン建築
		Setting_Sound = 10000060,							// 設定サウンド
		Setting_Sound_BGM = 10000061,						// 設定サウンドBGM
		Setting_Sound_SE = 10000062,						// 設定サウンドSE
		Setting_Battle = 10000063,							// 設定バトル
		Setting_Battle_CPU = 10000064,						// 設定バトルCPU
		Setting_Battle_Normal = 10000065,					// 設定バトル通常
		Setting_Battle_DummyCandidate = 10000066,			// 設定バトルダミー候補
		Setting_Battle_Talk = 10000067,						// 設定バトル台詞
		Setting_Castle = 10000068,							// 設定自城
		Setting_Castle_Terop = 10000069,					// 設定自城テロップ
		Setting_Castle_AutoConnect = 10000070,				// 設定自城オートコネクト
		Setting_Castle_Continuous = 10000071,				// 設定自城建築時は連続生産
		Setting_Castle_TouchBuilding = 10000072,			// 設定自城あげぽよ
		Setting_Notify = 10000073,							// 設定通知
		Setting_Notify_Castle = 10000074,					// 設定通知自城
		Setting_Notify_Battle_Start = 10000075,				// 設定通知対戦開始
		Setting_Notify_Battle_Turn = 10000076,				// 設定通知対戦自ターン開始
		Setting_Notify_Battle_End = 10000077,				// 設定通知対戦終了
		Setting_Notify_Search_End = 10000078,				// 設定通知索敵終了
		CastleBattle_Text_PreStart = 10000079,				// 設定城攻開始前
		CastleBattle_Text_PlayerTurn = 10000080,			// 設定城攻自ターン
		CastleBattle_Text_EnemyTurn = 10000081,				// 設定城攻相手ターン
		CastleBattle_Text_End = 10000082,					// 設定城攻終了
		FriendCastle_Error_FriendShip = 10000083,			// フレンド城エラー文言(お友達出ない旨)
		FriendCastle_Error_Mail = 10000084,					// フレンド城エラー文言(受信してない旨)
		FriendCastle_Error_Unknown = 10000085,				// フレンド城エラー文言(原因不明な旨)
		Ralbenor_Error = 10000086,							// 武将図鑑エラー文言
		Ralbenor_Confirm_Save_SubTitle = 10000087,			// 武将図鑑保管確認サブタイトル戦後
		Ralbenor_Confirm_Save_Text =	10000088,				// 武将図鑑保管確認文言
		Ralbenor_Save_ReturnTitle = 10000089,				// 武将図鑑保管
		Ralbenor_Regist = 10000090,							// 武将図鑑登録
		Ralbenor_Convert_ReturnTitle = 10000091,				// 武将図鑑変換
		Castle_Login_Top = 10000092,						// お城ログインガチャ
		Castle_Login_Text = 10000093,						// お城ログインガチャ
		Castle_Login_Bottom = 10000094,						// お城ログインガチャ
		Castle_Login_Get = 10000095,						// お城ログインガチャ
		Castle_Login_Fun = 10000096,						// お城ログインガチャ
		Shop_NotOpen_Castle = 10000097,						// お城開放前
		Shop_Error_Card_Limit = 10000098,					// カード所持数制限エラー
		Shop_Error_Friend_Limit = 10000099,					// お友達所持数制限エラー
		Shop_Error_Castle_Limit = 10000100,					// お城所持数制限エラー
		Shop_Error_Storage_Limit = 10000101,				// 蔵所持数制限エラー
		Shop_Error_Deck_Limit = 10000102,					// デッキ数制限エラ
		TitleShopMeal = 10000103,							// ショップ施設ごはんタイトル
		TitleShopCommerce = 10000104,						// ショップ施設商家タイトル
		TitleShopDecolation = 10000105,						// ショップ施設装飾タイトル
		TitleShopCastle = 10000106,							// ショップお城タイトル
		TitleShopBG = 10000107,								// ショップ背景タイトル
		TitleShopHogyoku = 10000108,						// ショップ属性宝玉タイトル
		TitleShopAddCastle = 10000109,						// お城AddBtnタイトル
		TitleShopAddCard = 10000110,          				// カードAddBtnタイトル
		TitleShopAddFriend = 10000111,						// 武将AddBtnタイトル
		TitleShopAddStore = 10000112,						// 建物AddBtnタイトル
		TitleShopDeck = 10000113,							// ショップデッキ拡張タイトル
		TitleShopSpeciality = 10000114,						// ショップ特産タイトル	
		TitleBattleBattleTable = 10000115,					// バトル合戦タイトル
		TitleBattleUnitEdit = 10000116,						// バトル部隊編成タイトル
		TitleBattleCardEnpower = 10000117,					// バトルカード強化タイトル
		TitleBattleCardSale = 10000118,						// バトルカード売却タイトル
		TitleBattleCardTable = 10000119,					// バトルカード図鑑タイトル
		TitleBattleGacha = 10000120,						// バトルガチャタイトル
		AddDeckSuccess = 10000121,							// 部隊数拡張時の成功メッセージ
		Speciality_Not_Found_Limit = 10000122,				// 特産を探す文言上限
		Speciality_Not_Found = 10000123,					// 特産を探す文言未発見
		Speciality_Not_Checkin = 10000124,					// 特産を探すチェックイン文言未実行
		Speciality_Checkin = 10000125,						// 特産を探すチェックイン文言済み
		Speciality_Unknown_AreaPoint = 10000126,			// 不明なAreaポイント文言
		Speciality_Sort_All = 10000127,						// 特産を探す画面の分類文言（全員の分）
		Speciality_Sort_Mine = 10000128,					// 特産を探す画面の分類文言（自分だけ）
		Speciality_Sort_Friend = 10000129,					// 特産を探す画面の分類文言（身内の分）
		Speciality_NoSelect_Name = 10000130,				// 未選択時のお名前表示
		Speciality_Unknown_Name = 10000131,					// 不明なお名前表示
		Speciality_Tab_List = 10000132,						// 特産タブ一覧文言
		Speciality_Tab_Collect = 10000133,					// 特産タブ図鑑文言
		Speciality_Tab_AreaPoint = 10000134,				// 特産タブAreaPoint文言
		Speciality_Map_Return_Btn = 10000135,				// MAP上の前画面に戻るボタン
		Speciality_Map_Info_Btn = 10000136,					// MAP上の説明UIボタン
		Speciality_Confirm_JumpMap_SubTitle = 10000137,		// 特産MAPへ訪問時の確認サブタイトル
		Speciality_Confirm_JumpMap_Text = 10000138,			// 特産MAPへ訪問時の確認文言
		Speciality_OutLimit = 10000139,						// 特産詳細画面の発見済み個数（xx/xx）を更新無しver
		Speciality_Detail_Unknown_Name = 10000140,			// 特産詳細画面の特産名不明文言
		Speciality_Detail_No_Money = 10000141,				// 特産詳細画面の所持金不明文言
		Speciality_Detail_No_Rice =	10000142,				// 特産詳細画面の所持米不明文言
		Speciality_Detail_Unknown_Explain = 10000143,		// 特産詳細画面の特産説明不明文言
		Mission_TimeOver = 10000144,						// ミッション制限時間オーバー文言
		LoginDummyBattleCount = 10000145,					// ダミー連戦数文言
		LoginDummyRewardGetKome = 10000146,					// ダミー報酬獲得文言米
		LoginDummyRewardGetZeni = 10000147,					// ダミー報酬獲得文言銭
		LoginDummyRewardGetRyo = 10000148,					// ダミー報酬獲得文言両
		LoginDummyRewardGetExp = 10000149,					// ダミー報酬獲得文言経験値
		Mission_NoNormal = 10000150,						// 通常ミッションなし
		Mission_NoSpecial = 10000151,						// 特殊ミッションなし
		Mission_NoSuccessed = 10000152,						// 完了済みミッションなし
		InfoOtherClearCache = 10000153,						// インフォメーションマップキャッシュ説明文言
		InfoOtherBtnClearCache = 10000154,					// ボタンマップキャッシュ説明文言
		ClearCacheConfirmText = 10000155,					// マップキャッシュ削除の確認文言
		ClearCacheQuitConfirmText = 10000156,				// マップキャッシュ削除完了によるゲーム終了の確認文言
		ClearCacheConfirmTitle = 10000157,					// マップキャッシュ削除確認タイトル
		/// <summary>
		/// 10010 is the lower bound used by both SetMaxCnt and GetExpression for the character
		/// expression range.
		/// </summary>
		CharaMessage1001_0000 = 10010,						// お城 織田信長 はしゃぎ
		CharaMessage1001_0001 = 10011,						// お城 織田信長 落ち込み
		CharaMessage1002_0000 = 10020,						// お城 明智光秀 通常
		CharaMessage1003_0000 = 10030,						// お城 今川義元 通常
		CharaMessage1003_0001 = 10031,						// お城 今川義元 はしゃぎ
		CharaMessage1003_0002 = 10032,						// お城 今川義元 怒り
		CharaMessage1004_0000 = 10040,						// お城 太原雪斎 通常
		CharaMessage1005_0000 = 10050,						// お城 真田幸村 通常
		CharaMessage1005_0001 = 10051,						// お城 真田幸村 はしゃぎ
		CharaMessage1006_0000 = 10060,						// お城 徳川家康 通常
		CharaMessage1006_0001 = 10061,						// お城 徳川家康 怒り
		CharaMessage1007_0000 = 10070,						// お城 北条宗哲 通常
		CharaMessage1008_0000 = 10080,						// お城 上杉謙信 通常
		CharaMessage1008_0001 = 10081,						// お城 上杉謙信 落ち込み
		CharaMessage1008_0002 = 10082,						// お城 上杉謙信 あきれ
		CharaMessage1008_0003 = 10083,						// お城 上杉謙信 怒り
		CharaMessage1008_0004 = 10084,						// お城 上杉謙信 おどおど
		CharaMessage1009_0000 = 10090,						// お城 伊達政宗 通常
		CharaMessage1009_0001 = 10091,						// お城 伊達政宗 落ち込み
		CharaMessage1009_0002 = 10092,						// お城 伊達政宗 はしゃぎ
		CharaMessage1009_0003 = 10093,						// お城 伊達政宗 はしゃぎ
		CharaMessage1009_0004 = 10094,						// お城 伊達政宗 怒り
		CharaMessage1009_0005 = 10095,						// お城 伊達政宗 おどおど
		CharaMessage1010_0000 = 10100,						// お城 富永 怒り
		CharaMessage1010_0001 = 10101,						// お城 富永 おどおど
		CharaMessage1011_0000 = 10110,						// お城 坂井長政 怒り
		CharaMessage1011_0001 = 10111,						// お城 坂井長政 怒り
		CharaMessage1011_0002 = 10112,						// お城 坂井長政 怒り
		CharaMessage1012_0000 = 10120,						// お城 高坂虎昌 怒り
		CharaMessage1012_0001 = 10121,						// お城 高坂虎昌 はしゃぎ
		CharaMessage1012_0002 = 10122,						// お城 高坂虎昌 怒り
		CharaMessage1012_0003 = 10123,						// お城 高坂虎昌 怒り
		CharaMessage1013_0000 = 10130,						// お城 島本 おどおど
		CharaMessage1014_0000 = 10140,						// お城 那須資晴 はしゃぎ
		CharaMessage1015_0000 = 10150,						// お城 狩野 はしゃぎ
		CharaMessage1015_0001 = 10151,						// お城 狩野 怒り
		CharaMessage1017_0000 = 10170,						// お城 松永秀久 怒り
		CharaMessage1018_0000 = 10180,						// お城 服部 怒り
		CharaMessage1018_0001 = 10181,						// お城 服部 はしゃぎ
		CharaMessage1018_0002 = 10182,						// お城 服部 おどおど
		CharaMessage1019_0000 = 10190,						// お城 伊賀者 はしゃぎ
		CharaMessage1019_0001 = 10191,						// お城 伊賀者 はしゃぎ
		CharaMessage1020_0000 = 10200,						// お城 多比良 怒り
		CharaMessage1020_0001 = 10201,						// お城 多比良 怒り
		CharaMessage1021_0000 = 10210,						// お城 根津甚八 落ち込み
		CharaMessage1021_0001 = 10211,						// お城 根津甚八 はしゃぎ
		CharaMessage1021_0002 = 10212,						// お城 根津甚八 怒り
		CharaMessage1021_0003 = 10213,						// お城 根津甚八 おどおど
		CharaMessage1022_0000 = 10220,						// お城 伊達成実 怒り
		CharaMessage1022_0001 = 10221,						// お城 伊達成実 怒り
		CharaMessage1023_0000 = 10230,						// お城 佐竹 はしゃぎ
		CharaMessage1023_0001 = 10231,						// お城 佐竹 怒り
		CharaMessage1024_0000 = 10240,						// お城 名古屋 怒り
		CharaMessage1025_0000 = 10250,						// お城 土佐 怒り
		CharaMessage1025_0001 = 10251,						// お城 土佐 怒り
		CharaMessage1025_0002 = 10252,						// お城 土佐 怒り
		CharaMessage1026_0000 = 10260,						// お城 伝心和尚 はしゃぎ
		CharaMessage1026_0001 = 10261,						// お城 伝心和尚 落ち込み
		CharaMessage1026_0002 = 10262,						// お城 伝心和尚 はしゃぎ
		CharaMessage1026_0003 = 10263,						// お城 伝心和尚 怒り
		CharaMessage1027_0000 = 10270,						// お城 秋月 おどおど
		CharaMessage1027_0001 = 10271,						// お城 秋月 はしゃぎ
		CharaMessage1027_0002 = 10272,						// お城 秋月 怒り
		CharaMessage1028_0000 = 10280,						// お城 左衛門 おどおど
		CharaMessage1029_0000 = 10290,						// お城 小早 怒り
		CharaMessage1029_0001 = 10291,						// お城 小早 おどおど
		CharaMessage1029_0002 = 10292,						// お城 小早 怒り
		CharaMessage1030_0000 = 10300,						// お城 雑賀 おどおど
		CharaMessage1030_0001 = 10301,						// お城 雑賀 おどおど
		CharaMessage1031_0000 = 10310,						// お城 本願寺 はしゃぎ
		CharaMessage1032_0000 = 10320,						// お城 鉄砲隊 おどおど
		CharaMessage1032_0001 = 10321,						// お城 鉄砲隊 怒り
		CharaMessage1032_0002 = 10322,						// お城 鉄砲隊 はしゃぎ
		CharaMessage1032_0003 = 10323,						// お城 鉄砲隊 はしゃぎ
		CharaMessage1033_0000 = 10330,						// お城 逸美 おどおど
		CharaMessage1033_0001 = 10331,						// お城 逸美 怒り
		CharaMessage1033_0002 = 10332,						// お城 逸美 怒り
		CharaMessage1033_0003 = 10333,						// お城 逸美 怒り
		CharaMessage1034_0000 = 10340,						// お城 贔屓 落ち込み
		CharaMessage1034_0001 = 10341,						// お城 贔屓 おどおど
		CharaMessage1035_0000 = 10350,						// お城 肥後 怒り
		CharaMessage1035_0001 = 10351,						// お城 肥後 はしゃぎ
		CharaMessage1035_0002 = 10352,						// お城 肥後 おどおど
		CharaMessage1036_0000 = 10360,						// お城 充志 はしゃぎ
		CharaMessage1036_0001 = 10361,						// お城 充志 落ち込み
		CharaMessage1036_0002 = 10362,						// お城 充志 はしゃぎ
		CharaMessage1036_0003 = 10363,						// お城 充志 おどおど
		CharaMessage1037_0000 = 10370,						// お城 前田利家 おどおど
		CharaMessage1037_0001 = 10371,						// お城 前田利家 怒り
		CharaMessage1038_0000 = 10380,						// お城 薄田 怒り
		CharaMessage1038_0001 = 10381,						// お城 薄田 怒り
		CharaMessage1038_0002 = 10382,						// お城 薄田 怒り
		CharaMessage1039_0000 = 10390,						// お城 女郎 はしゃぎ
		CharaMessage1039_0001 = 10391,						// お城 女郎 落ち込み
		CharaMessage1039_0002 = 10392,						// お城 女郎 はしゃぎ
		CharaMessage1039_0003 = 10393,						// お城 女郎 怒り
		CharaMessage1040_0000 = 10400,						// お城 小野 おどおど
		CharaMessage1040_0001 = 10401,						// お城 小野 はしゃぎ
		CharaMessage1040_0002 = 10402,						// お城 小野 おどおど
		CharaMessage1040_0003 = 10403,						// お城 小野 怒り
		CharaMessage1040_0004 = 10404,						// お城 小野 おどおど
		CharaMessage1040_0005 = 10405,						// お城 小野 おどおど
		CharaMessage1041_0000 = 10410,						// お城 氏信 怒り
		CharaMessage1041_0001 = 10411,						// お城 氏信 怒り
		CharaMessage1041_0002 = 10412,						// お城 氏信 おどおど
		CharaMessage1041_0003 = 10413,						// お城 氏信 怒り
		CharaMessage1041_0004 = 10414,						// お城 氏信 怒り
		CharaMessage1041_0005 = 10415,						// お城 氏信 怒り
		CharaMessage1042_0000 = 10420,						// お城 中島 落ち込み
		CharaMessage1042_0001 = 10421,						// お城 中島 怒り
		CharaMessage1042_0002 = 10422,						// お城 中島 はしゃぎ
		CharaMessage1042_0003 = 10423,						// お城 中島 怒り
		CharaMessage1042_0004 = 10424,						// お城 中島 おどおど
		CharaMessage1043_0000 = 10430,						// お城 瀬戸 怒り
		CharaMessage1043_0001 = 10431,						// お城 瀬戸 おどおど
		CharaMessage1044_0000 = 10440,						// お城 博多 はしゃぎ
		CharaMessage1045_0000 = 10450,						// お城 羽柴秀吉 怒り
		CharaMessage1045_0001 = 10451,						// お城 羽柴秀吉 怒り
		CharaMessage1046_0000 = 10460,						// お城 小森 はしゃぎ
		CharaMessage1047_0000 = 10470,						// お城 稲木 怒り
		CharaMessage1048_0000 = 10480,						// お城 吉木 怒り
		CharaMessage1048_0001 = 10481,						// お城 吉木 怒り
		CharaMessage1049_0000 = 10490,						// お城 芝山 はしゃぎ
		CharaMessage1050_0000 = 10500,						// お城 麿 はしゃぎ
		CharaMessage1050_0001 = 10501,						// お城 麿 怒り
		CharaMessage1050_0002 = 10502,						// お城 麿 怒り
		CharaMessage1050_0003 = 10503,						// お城 麿 落ち込み
		CharaMessage1050_0004 = 10504,						// お城 麿 おどおど
		CharaMessage1050_0005 = 10505,						// お城 麿 怒り
		CharaMessage1051_0000 = 10510,						// お城 細川 怒り
		CharaMessage1051_0001 = 10511,						// お城 細川 はしゃぎ
		CharaMessage1051_0002 = 10512,						// お城 細川 おどおど
		CharaMessage1051_0003 = 10513,						// お城 細川 怒り
		CharaMessage1052_0000 = 10520,						// お城 やまかわ 落ち込み
		CharaMessage1053_0000 = 10530,						// お城 水野 怒り
		CharaMessage1054_0000 = 10540,						// お城 山本 はしゃぎ
		CharaMessage1055_0000 = 10550,						// お城 杉山 はしゃぎ
		CharaMessage1055_0001 = 10551,						// お城 杉山 おどおど	
		CharaMessage1056_0000 = 10560,						// お城 仲村 はしゃぎ
		CharaMessage1056_0001 = 10561,						// お城 仲村 怒り
		CharaMessage1056_0002 = 10562,						// お城 仲村 はしゃぎ
		CharaMessage1056_0003 = 10563,						// お城 仲村 おどおど
		CharaMessage1057_0000 = 10570,						// お城 小谷 はしゃぎ
		CharaMessage1057_0001 = 10571,						// お城 小谷 はしゃぎ
		CharaMessage1057_0002 = 10572,						// お城 小谷 おどおど
		CharaMessage1058_0000 = 10580,						// お城 みゆき おどおど
		CharaMessage1059_0000 = 10590,						// お城 西野 怒り
		CharaMessage1060_0000 = 10600,						// お城 大矢 落ち込み
		CharaMessage1060_0001 = 10601,						// お城 大矢 怒り
		CharaMessage1060_0002 = 10602,						// お城 大矢 怒り
		CharaMessage1061_0000 = 10610,						// お城 横山 怒り
		CharaMessage1062_0000 = 10620,						// お城 長谷川 おどおど
		CharaMessage1062_0001 = 10621,						// お城 長谷川 おどおど
		CharaMessage1063_0000 = 10630,						// お城 岩見 怒り
		CharaMessage1064_0000 = 10640,						// お城 中川 怒り
		CharaMessage1064_0001 = 10641,						// お城 中川 怒り
		CharaMessage1064_0002 = 10642,						// お城 中川 おどおど
		CharaMessage1065_0000 = 10650,						// お城 小原 はしゃぎ
		CharaMessage1066_0000 = 10660,						// お城 竹村 怒り
		CharaMessage1068_0000 = 10680,						// お城 中根 おどおど
		CharaMessage1068_0001 = 10681,						// お城 中根 落ち込み
		CharaMessage1068_0002 = 10682,						// お城 中根 怒り
		CharaMessage1068_0003 = 10683,						// お城 中根 怒り
		CharaMessage1069_0000 = 10690,						// お城 檜垣 はしゃぎ
		CharaMessage1070_0000 = 10700,						// お城 三番隊 怒り
		CharaMessage1070_0001 = 10701,						// お城 三番隊 怒り
		CharaMessage1071_0000 = 10710,						// お城 中川兼満 はしゃぎ
		CharaMessage1071_0001 = 10711,						// お城 中川兼満 怒り
		CharaMessage1072_0000 = 10720,						// お城 長井 おどおど
		CharaMessage1072_0001 = 10721,						// お城 長井 怒り
		CharaMessage1072_0002 = 10722,						// お城 長井 はしゃぎ
		CharaMessage1072_0003 = 10723,						// お城 長井 おどおど
		CharaMessage1072_0004 = 10724,						// お城 長井 はしゃぎ
		CharaMessage1072_0005 = 10725,						// お城 長井 怒り
		CharaMessage1073_0000 = 10730,						// お城 中野 おどおど
		CharaMessage1073_0001 = 10731,						// お城 中野 怒り
		CharaMessage1073_0002 = 10732,						// お城 中野 はしゃぎ
		CharaMessage1073_0003 = 10733,						// お城 中野 おどおど
		CharaMessage1073_0004 = 10734,						// お城 中野 はしゃぎ
		CharaMessage1073_0005 = 10735,						// お城 中野 怒り
		CharaMessage1074_0000 = 10740,						// お城 さとひ はしゃぎ
		CharaMessage1074_0001 = 10741,						// お城 さとひ おどおど
		CharaMessage1074_0002 = 10742,						// お城 さとひ 怒り
		CharaMessage1074_0003 = 10743,						// お城 さとひ 怒り
		eCharaMessage_00001 = 60000,						// 建物 民家
		eCharaMessage_00002 = 60001,						// 建物 商家
		eCharaMessage_00003 = 60002,						// 建物 足軽
		eCharaMessage_00004 = 60003,						// 建物 足軽大将
		eCharaMessage_00005 = 60004,						// 建物 侍
		eCharaMessage_00006 = 60005,						// 建物 武将
		eCharaMessage_00007 = 60006,						// 建物 足軽頭
		eCharaMessage_00008 = 60007,						// 建物 侍大将
		eCharaMessage_00009 = 60008,						// 建物 高見櫓
		eCharaMessage_00010 = 60009,						// 建物 見張り台
		eCharaMessage_00011 = 60010,						// 建物 物見櫓
		eCharaMessage_00012 = 60011,						// 建物 鉄砲矢倉
		eCharaMessage_00013 = 60012,						// 建物 城門
		eCharaMessage_00014 = 60013,						// 建物 長屋
		eCharaMessage_00015 = 60014,						// 建物 堀
		eCharaMessage_00016 = 60015,						// 建物 枯山水
		eCharaMessage_00017 = 60016,						// 建物 甍塔
		eCharaMessage_00018 = 60017,						// 建物 欲張り
		eCharaMessage_00019 = 60018,						// 建物 盆栽
		eCharaMessage_00020 = 60019,						// 建物 御影石
		eCharaMessage_00021 = 60020,						// 建物 龍桂樹
		eCharaMessage_00022 = 60021,						// 建物 兵馬俑
		eCharaMessage_00023 = 60022,						// 建物 軍事機密
		eCharaMessage_00024 = 60023,						// 建物 水桶
		eCharaMessage_00025 = 60024,						// 建物 米俵
		eCharaMessage_00026 = 60025,						// 建物 米城
		eCharaMessage_00027 = 60026,						// 建物 黄金茶屋
		eCharaMessage_00028 = 60027,						// 建物 かぶき者
		eCharaMessage_00029 = 60028,						// 建物 銭小屋
		eCharaMessage_00030 = 60029,						// 建物 黄金露店
		eCharaMessage_00031 = 60030,						// 建物 濁酒
		eCharaMessage_00032 = 60031,						// 建物 名酒
		eCharaMessage_00033 = 60032,						// 建物 達磨
		eCharaMessage_00034 = 60033,						// 建物 御膳入れ
		eCharaMessage_00035 = 60034,						// 建物 酒樽
		eCharaMessage_00036 = 60035,						// 建物 木刀
		eCharaMessage_00037 = 60036,						// 建物 兜
		eCharaMessage_00038 = 60037,						// 建物 刀
		eCharaMessage_00039 = 60038,						// 建物 噂話
		eCharaMessage_00040 = 60039,						// 建物 落書き
		eCharaMessage_00041 = 60040,						// 建物 日除け
		eCharaMessage_00042 = 60041,						// 建物 めがね
		eCharaMessage_00043 = 60042,						// 建物 若衆
		eCharaMessage_00044 = 60043,						// 建物 金魚鉢
		eCharaMessage_00045 = 60044,						// 建物 五明扇
		eCharaMessage_00046 = 60045,						// 建物 常花
		eCharaMessage_00047 = 60046,						// 建物 匂宮
		eCharaMessage_00048 = 60047,						// 建物 桐壺
		eCharaMessage_00049 = 60048,						// 建物 帚木
		eCharaMessage_00050 = 60049,						// 建物 横薙ぎ
		eCharaMessage_00101 = 60050,						// 建物 施工中
		eCharaMessage_00201 = 60051,						// 建物 大将
		eCharaMessage_00301 = 60052,						// 建物 撤退
		eCharaMessage_00401 = 60053,						// 建物 廃止
		eCharaMessage_01000 = 60054,						// 商人 ごはん
		eCharaMessage_01001 = 60055,						// 商人 商家
		eCharaMessage_01002 = 60056,						// 商人 装飾
		eCharaMessage_01003 = 60057,						// 商人 城
		eCharaMessage_01004 = 60058,						// 商人 背景
		eCharaMessage_01005 = 60059,						// 商人 宝玉
		eCharaMessage_01006 = 60060,						// 商人 金柑
		eCharaMessage_01007 = 60061,						// 商人 特産
		eCharaMessage_01008 = 60062,						// 商人 デッキ拡張
		eCharaMessage_01009 = 60063,						// 商人 七段飾り
		eCharaMessage_01010 = 60064,						// 商人 馬
		eCharaMessage_01011 = 60065,						// 商人 不明入手
		eCharaMessage_01100 = 60066,						// 商人 ごはん 画面
		eCharaMessage_01101 = 60067,						// 商人 商家 画面
		eCharaMessage_01102 = 60068,						// 商人 装飾 画面
		eCharaMessage_01103 = 60069,						// 商人 城 画面
		eCharaMessage_01104 = 60070,						// 商人 背景 画面
		eCharaMessage_01105 = 60071,						// 商人 宝玉 画面
		eCharaMessage_01106 = 60072,						// 商人 金柑 画面
		eCharaMessage_01107 = 60073,						// 商人 特産 画面
		eCharaMessage_01108 = 60074,						// 商人 デッキ拡張 画面
		eCharaMessage_01109 = 60075,						// 商人 七段飾り 画面
		eCharaMessage_01110 = 60076,						// 商人 馬 画面
		eCharaMessage_01111 = 60077,						// 商人 不明入手 画面
		eCharaMessage_01200 = 60078,						// 長屋女 ごはん
		eCharaMessage_01201 = 60079,						// 長屋女 商家
		eCharaMessage_01202 = 60080,						// 長屋女 装飾
		eCharaMessage_01203 = 60081,						// 長屋女 城
		eCharaMessage_01204 = 60082,						// 長屋女 背景
		eCharaMessage_01205 = 60083,						// 長屋女 宝玉
		eCharaMessage_01206 = 60084,						// 長屋女 金柑
		eCharaMessage_01207 = 60085,						// 長屋女 特産
		eCharaMessage_01208 = 60086,						// 長屋女 デッキ拡張
		eCharaMessage_01300 = 60087,						// 長屋男 ごはん  
		eCharaMessage_01301 = 60088,						// 長屋男 商家
		eCharaMessage_01302 = 60089,						// 長屋男 装飾
		eCharaMessage_01303 = 60090,						// 長屋男 城
		eCharaMessage_01304 = 60091,						// 長屋男 背景
		eCharaMessage_01305 = 60092,						// 長屋男 宝玉
		eCharaMessage_01306 = 60093,						// 長屋男 金柑
		eCharaMessage_01307 = 60094,						// 長屋男 特産
		eCharaMessage_01308 = 60095,						// 長屋男 デッキ拡張
		eCharaMessage_01309 = 60096,						// 長屋男 七段飾り
		eCharaMessage_01310 = 60097,						// 長屋男 馬
		eCharaMessage_01311 = 60098,						// 長屋男 不明入手
		eCharaMessage_01312 = 60099,						// 広場男 臨時ごはん    
		eCharaMessage_01313 = 60100,						// 広場男 臨時商家
		eCharaMessage_01314 = 60101,						// 広場男 臨時装飾 
		eCharaMessage_01315 = 60102,						// 広場男 臨時城
		eCharaMessage_01316 = 60103,						// 広場男 臨時背景
		eCharaMessage_01317 = 60104,						// 広場男 臨時宝玉   
		eCharaMessage_01318 = 60105,						// 広場男 臨時金柑
		eCharaMessage_01400 = 60106,						// バトルガイド 合戦 
		eCharaMessage_01401 = 60107,						// バトルガイド 部隊編成
		eCharaMessage_01402 = 60108,						// バトルガイド カード強化
		eCharaMessage_01403 = 60109,						// バトルガイド カード売却
		eCharaMessage_01404 = 60110,						// バトルガイド カード図鑑
		eCharaMessage_01405 = 60111,						// バトルガイド 戦場ガチャ
		eCharaMessage_01406 = 60112,						// バトルガイド 特別
		eCharaMessage_01407 = 60113,						// バトルガイド 古戦場へ
		eCharaMessage_01408 = 60114,						// バトルガイド ロック数指示
		eCharaMessage_01409 = 60115,						// バトルガイド 時間経過
		eCharaMessage_01410 = 60116,						// バトルガイド カード合成
		eCharaMessage_01411 = 60117,						// バトルガイド 合戦指示
		eCharaMessage_01412 = 60118,						// バトルガイド カードコスト
		eCharaMessage_01413 = 60119,						// バトルガイド 期間限定ミッション
		eCharaMessage_01414 = 60120,						// バトルガイド いいね
		eCharaMessage_01415 = 60121,						// バトルガイド カードソート
		eCharaMessage_01416 = 60122,						// バトルガイド 出陣登録
		eCharaMessage_01417 = 60123,						// バトルガイド カードセット指示
		eCharaMessage_01418 = 60124,						// バトルガイド 部隊編成指示
		eCharaMessage_01500 = 60125,						// 桶狭間 前半
		eCharaMessage_01501 = 60126,						// 桶狭間 通常攻撃
		eCharaMessage_01502 = 60127,						// 桶狭間 後半
		eCharaMessage_01503 = 60128,						// 桶狭間 大将倒れ
		eCharaMessage_01504 = 60129,						// 桶狭間 決着
		eCharaMessage_01600 = 60130,						// 河越 前半
		eCharaMessage_01601 = 60131,						// 河越 通常攻撃
		eCharaMessage_01602 = 60132,						// 河越 後半
		eCharaMessage_01603 = 60133,						// 河越 大将倒れ
		eCharaMessage_01604 = 60134,						// 河越 決着
		eCharaMessage_02000 = 60135,						// 信長 庭 はしゃぎ
		eCharaMessage_02001 = 60136,						// 信長 庭 怒り
		eCharaMessage_02002 = 60137,						// 信長 庭 落ち込み 1
		eCharaMessage_02003 = 60138,						// 信長 庭 落ち込み 2
		eCharaMessage_02004 = 60139,						// 信長 庭 落ち込み 3
		eCharaMessage_02005 = 60140,						// 信長 庭 おどおど
		eCharaMessage_02006 = 60141,						// 信長 謁見 はしゃぎ
		eCharaMessage_02007 = 60142,						// 信長 謁見 怒り
		eCharaMessage_02008 = 60143,						// 信長 謁見 落ち込み
		eCharaMessage_02009 = 60144,						// 信長 謁見 おどおど
		eCharaMessage_02010 = 60145,						// 信長 間 読書 はしゃぎ
		eCharaMessage_02011 = 60146,						// 信長 間 読書 怒り
		eCharaMessage_02012 = 60147,						// 信長 間 読書 落ち込み 1
		eCharaMessage_02013 = 60148,						// 信長 間 読書 落ち込み 2
		eCharaMessage_02014 = 60149,						// 信長 間 読書 落ち込み 3
		eCharaMessage_02015 = 60150,						// 信長 間 読書 おどおど
		eCharaMessage_02016 = 60151,						// 信長 間 俳句 はしゃぎ
		eCharaMessage_02017 = 60152,						// 信長 間 俳句 怒り
		eCharaMessage_02018 = 60153,						// 信長 間 俳句 落ち込み
		eCharaMessage_02019 = 60154,						// 信長 間 俳句 おどおど
		eCharaMessage_02020 = 60155,						// 信長 間 音楽 はしゃぎ
		eCharaMessage_02021 = 60156,						// 信長 間 音楽 怒り
		eCharaMessage_02022 = 60157,						// 信長 間 音楽 落ち込み 1
		eCharaMessage_02023 = 60158,						// 信長 間 音楽 落ち込み 2
		eCharaMessage_02024 = 60159,						// 信長 間 音楽 落ち込み 3
		eCharaMessage_02025 = 60160,						// 信長 間 音楽 おどおど
		eCharaMessage_02026 = 60161,						// 信長 間 装備品 はしゃぎ
		eCharaMessage_02027 = 60162,						// 信長 間 装備品 怒り
		eCharaMessage_02028 = 60163,						// 信長 間 装備品 落ち込み
		eCharaMessage_02029 = 60164,						// 信長 間 装備品 おどおど
		eCharaMessage_02030 = 60165,						// 信長 間 釜 おどおど
		eCharaMessage_02031 = 60166,						// 信長 間 釜 食事
		eCharaMessage_02100 = 60167,						// 信玄 庭 はしゃぎ
		eCharaMessage_02101 = 60168,						// 信玄 庭 怒り
		eCharaMessage_02102 = 60169,						// 信玄 庭 落ち込み 1
		eCharaMessage_02103 = 60170,						// 信玄 庭 落ち込み 2
		eCharaMessage_02104 = 60171,						// 信玄 庭 落ち込み 3
		eCharaMessage_02105 = 60172,						// 信玄 庭 おどおど
		eCharaMessage_02106 = 60173,						// 信玄 謁見 はしゃぎ
		eCharaMessage_02107 = 60174,						// 信玄 謁見 怒り
		eCharaMessage_02108 = 60175,						// 信玄 謁見 落ち込み
		eCharaMessage_02109 = 60176,						// 信玄 謁見 おどおど
		eCharaMessage_02110 = 60177,						// 信玄 間 労い はしゃぎ
		eCharaMessage_02111 = 60178,						// 信玄 間 労い 怒り
		eCharaMessage_02112 = 60179,						// 信玄 間 労い 落ち込み 1
		eCharaMessage_02113 = 60180,						// 信玄 間 労い 落ち込み 2
		eCharaMessage_02114 = 60181,						// 信玄 間 労い 落ち込み 3
		eCharaMessage_02115 = 60182,						// 信玄 間 労い おどおど
		eCharaMessage_02200 = 60183,						// 家康 庭 はしゃぎ
		eCharaMessage_02201 = 60184,						// 家康 庭 怒り
		eCharaMessage_02202 = 60185,						// 家康 庭 落ち込み 1
		eCharaMessage_02203 = 60186,						// 家康 庭 落ち込み 2
		eCharaMessage_02204 = 60187,						// 家康 庭 落ち込み 3
		eCharaMessage_02205 = 60188,						// 家康 庭 おどおど
		eCharaMessage_02206 = 60189,						// 家康 謁見 はしゃぎ
		eCharaMessage_02207 = 60190,						// 家康 謁見 怒り
		eCharaMessage_02208 = 60191,						// 家康 謁見 落ち込み
		eCharaMessage_02209 = 60192,						// 家康 謁見 おどおど
		eCharaMessage_02210 = 60193,						// 家康 間 黄門 はしゃぎ
		eCharaMessage_02211 = 60194,						// 家康 間 黄門 怒り
		eCharaMessage_02212 = 60195,						// 家康 間 黄門 落ち込み 1
		eCharaMessage_02213 = 60196,						// 家康 間 黄門 落ち込み 2
		eCharaMessage_02214 = 60197,						// 家康 間 黄門 落ち込み 3
		eCharaMessage_02215 = 60198,						// 家康 間 黄門 おどおど
		eCharaMessage_03000 = 60199,						// 松永 庭 はしゃぎ
		eCharaMessage_03001 = 60200,						// 松永 庭 怒り
		eCharaMessage_03002 = 60201,						// 松永 庭 落ち込み 1
		eCharaMessage_03003 = 60202,						// 松永 庭 落ち込み 2
		eCharaMessage_03004 = 60203,						// 松永 庭 おどおど
		eCharaMessage_03005 = 60204,						// 松永 謁見 はしゃぎ
		eCharaMessage_03006 = 60205,						// 松永 謁見 怒り
		eCharaMessage_03007 = 60206,						// 松永 謁見 落ち込み
		eCharaMessage_03008 = 60207,						// 松永 謁見 おどおど
		eCharaMessage_03009 = 60208,						// 松永 間 読書 はしゃぎ
		eCharaMessage_03010 = 60209,						// 松永 間 読書 怒り
		eCharaMessage_03011 = 60210,						// 松永 間 読書 落ち込み 1
		eCharaMessage_03012 = 60211,						// 松永 間 読書 落ち込み 2
		eCharaMessage_03013 = 60212,						// 松永 間 読書 おどおど
		eCharaMessage_03014 = 60213,						// 松永 間 研究 はしゃぎ
		eCharaMessage_03015 = 60214,						// 松永 間 研究 怒り
		eCharaMessage_03016 = 60215,						// 松永 間 研究 落ち込み 1
		eCharaMessage_03017 = 60216,						// 松永 間 研究 落ち込み 2
		eCharaMessage_03018 = 60217,						// 松永 間 研究 落ち込み 3
		eCharaMessage_03019 = 60218,						// 松永 間 研究 おどおど
		eCharaMessage_03020 = 60219,						// 松永 釜 食事
		eCharaMessage_03021 = 60220,						// 松永 釜 おどおど
		eCharaMessage_05000 = 60221,						// エッチガイド 左側画面で
		eCharaMessage_05001 = 60222,						// エッチガイド ロビィで
		eCharaMessage_05002 = 60223,						// エッチガイド 属性数少ない時
		eCharaMessage_05003 = 60224,						// エッチガイド 属性増えた時
		eCharaMessage_05004 = 60225,						// エッチガイド 居場所登録
		eCharaMessage_05005 = 60226,						// エッチガイド メールもらう
		eCharaMessage_05006 = 60227,						// エッチガイド メール送る
		eCharaMessage_05007 = 60228,						// エッチガイド 属性変える
		eCharaMessage_05008 = 60229,						// エッチガイド シリアルコード
		eCharaMessage_05009 = 60230,						// エッチガイド お知らせ
		eCharaMessage_05010 = 60231,						// エッチガイド 画面摩る
		eCharaMessage_05011 = 60232,						// エッチガイド 庭改修
		eCharaMessage_05012 = 60233,						// エッチガイド 記録
		eCharaMessage_05013 = 60234,						// エッチガイド 継続中
		eCharaMessage_05014 = 60235,						// エッチガイド 終了
		eCharaMessage_05015 = 60236,						// エッチガイド 残り時間
		eCharaMessage_05016 = 60237,						// エッチガイド 努力信長
		eCharaMessage_05017 = 60238,						// エッチガイド 努力秀吉
		eCharaMessage_05018 = 60239,						// エッチガイド 努力家康
		eCharaMessage_05200 = 60240,						// モブ 通常５
		eCharaMessage_05201 = 60241,						// モブA はしゃぎ
		eCharaMessage_05202 = 60242,						// モブA 怒り
		eCharaMessage_05203 = 60243,						// モブA おどおど
		eCharaMessage_05204 = 60244,						// モブB はしゃぎ
		eCharaMessage_05205 = 60245,						// モブB 怒り
		eCharaMessage_05206 = 60246,						// モブB おどおど
		eCharaMessage_05207 = 60247,						// モブC はしゃぎ
		eCharaMessage_05208 = 60248,						// モブC 怒り
		eCharaMessage_05209 = 60249,						// モブC おどおど
		eCharaMessage_05210 = 60250,						// モブD はしゃぎ
		eCharaMessage_05211 = 60251,						// モブD 怒り
		eCharaMessage_05212 = 60252,						// モブD おどおど
		eCharaMessage_05213 = 60253,						// モブE はしゃぎ
		eCharaMessage_05214 = 60254,						// モブE 怒り
		eCharaMessage_05215 = 60255,						// モブE おどおど
		eCharaMessage_05216 = 60256,						// モブF はしゃぎ
		eCharaMessage_05217 = 60257,						// モブF 怒り
		eCharaMessage_05218 = 60258,						// モブF おどおど
		eCharaMessage_05219 = 60259,						// モブG はしゃぎ
		eCharaMessage_05220 = 60260,						// モブG 怒り
		eCharaMessage_05221 = 60261,						// モブG おどおど
		eCharaMessage_05222 = 60262,						// モブH はしゃぎ
		eCharaMessage_05223 = 60263,						// モブH 怒り
		eCharaMessage_05224 = 60264,						// モブH おどおど
		eCharaMessage_05225 = 60265,						// モブI はしゃぎ
		eCharaMessage_05226 = 60266,						// モブI 怒り
		eCharaMessage_05227 = 60267,						// モブI おどおど
		eCharaMessage_05228 = 60268,						// モブJ はしゃぎ
		eCharaMessage_05229 = 60269,						// モブJ 怒り
		eCharaMessage_05230 = 60270,						// モブJ おどおど
		eCharaMessage_05231 = 60271,						// モブK はしゃぎ
		eCharaMessage_05232 = 60272,						// モブK 怒り
		eCharaMessage_05233 = 60273,						// モブK おどおど
		eCharaMessage_05234 = 60274,						// モブL はしゃぎ
		eCharaMessage_05235 = 60275,						// モブL 怒り
		eCharaMessage_05236 = 60276,						// モブL おどおど
		eCharaMessage_05237 = 60277,						// モブM はしゃぎ
		eCharaMessage_05238 = 60278,						// モブM 怒り
		eCharaMessage_05239 = 60279,						// モブM おどおど
		eCharaMessage_06000 = 60280,						// 美馬 怒り
		eCharaMessage_06001 = 60281,						// 美馬 ネガティブ
		eCharaMessage_06002 = 60282,						// 美馬 検討
		eCharaMessage_06003 = 60283,						// 美馬 喜び
		eCharaMessage_06004 = 60284,						// 美馬 熟考
		eCharaMessage_06005 = 60285,						// 美馬 ネガティブ２
		eCharaMessage_06006 = 60286,						// 美馬 可愛い
		eCharaMessage_06007 = 60287,						// 美馬 可愛い２
		eCharaMessage_06008 = 60288,						// 美馬 情熱
		eCharaMessage_06009 = 60289,						// 美馬 感涙
		eCharaMessage_06010 = 60290,						// 美馬 ピンチ
		eCharaMessage_06011 = 60291,						// 美馬 おびえ
		eCharaMessage_06012 = 60292,						// 美馬 気遣
		eCharaMessage_06013 = 60293,						// 美馬 きゃぴ
		eCharaMessage_06014 = 60294,						// 美馬 拗ね
		eCharaMessage_06015 = 60295,						// 美馬 ドジっ子
		eCharaMessage_06016 = 60296,						// 美馬 元気
		eCharaMessage_06017 = 60297,						// 美馬 落ち込み
		eCharaMessage_06018 = 60298,						// 美馬 慌て
		eCharaMessage_06019 = 60299,						// 美馬 愛らしい
		eCharaMessage_06020 = 60300,						// 美馬 明るい
		eCharaMessage_06021 = 60301,						// 美馬 悲しい
		eCharaMessage_06022 = 60302,						// 美馬 フンフン
		eCharaMessage_06023 = 60303,						// 美馬 笑顔
		eCharaMessage_06024 = 60304,						// 美馬 わなわな
		eCharaMessage_06025 = 60305,						// 美馬 妖艶
		eCharaMessage_06026 = 60306,						// 美馬 癒
		eCharaMessage_06027 = 60307,						// 美馬 悶え
		eCharaMessage_06028 = 60308,						// 美馬 質問中
		eCharaMessage_06029 = 60309,						// 美馬 エロぽよ
		eCharaMessage_06030 = 60310,						// 美馬 できる娘
		eCharaMessage_06200 = 60311,						// 望 怒り
		eCharaMessage_06201 = 60312,						// 望 ネガティブ
		eCharaMessage_06202 = 60313,						// 望 検討
		eCharaMessage_06203 = 60314,						// 望 喜び
		eCharaMessage_06204 = 60315,						// 望 熟考
		eCharaMessage_06205 = 60316,						// 望 ネガティブ２
		eCharaMessage_06206 = 60317,						// 望 可愛い
		eCharaMessage_06207 = 60318,						// 望 可愛い２
		eCharaMessage_06208 = 60319,						// 望 情熱
		eCharaMessage_06209 = 60320,						// 望 感涙
		eCharaMessage_06210 = 60321,						// 望 ピンチ
		eCharaMessage_06211 = 60322,						// 望 おびえ
		eCharaMessage_06212 = 60323,						// 望 気遣
		eCharaMessage_06213 = 60324,						// 望 きゃぴ
		eCharaMessage_06214 = 60325,						// 望 拗ね
		eCharaMessage_06215 = 60326,						// 望 ドジっ子
		eCharaMessage_06216 = 60327,						// 望 元気
		eCharaMessage_06217 = 60328,						// 望 落ち込み
		eCharaMessage_06218 = 60329,						// 望 慌て
		eCharaMessage_06219 = 60330,						// 望 愛らしい
		eCharaMessage_06220 = 60331,						// 望 明るい
		eCharaMessage_06221 = 60332,						// 望 悲しい
		eCharaMessage_06222 = 60333,						// 望 フンフン
		eCharaMessage_06223 = 60334,						// 望 笑顔
		eCharaMessage_06224 = 60335,						// 望 わなわな
		eCharaMessage_06225 = 60336,						// 望 妖艶
		eCharaMessage_06226 = 60337,						// 望 癒
		eCharaMessage_06227 = 60338,						// 望 悶え
		eCharaMessage_06228 = 60339,						// 望 質問中
		eCharaMessage_06229 = 60340,						// 望 エロぽよ
		eCharaMessage_06230 = 60341,						// 望 できる娘
		eCharaMessage_06231 = 60342,						// 望 怒り
		eCharaMessage_06232 = 60343,						// 望 ネガティブ
		eCharaMessage_06233 = 60344,						// 望 検討
		eCharaMessage_06234 = 60345,						// 望 喜び
		eCharaMessage_06235 = 60346,						// 望 熟考
		eCharaMessage_06236 = 60347,						// 望 ネガティブ２
		eCharaMessage_06237 = 60348,						// 望 可愛い
		eCharaMessage_06238 = 60349,						// 望 可愛い２
		eCharaMessage_06239 = 60350,						// 望 情熱
		eCharaMessage_06240 = 60351,						// 望 感涙
		eCharaMessage_06241 = 60352,						// 望 ピンチ
		eCharaMessage_06242 = 60353,						// 望 おびえ
		eCharaMessage_06243 = 60354,						// 望 気遣
		eCharaMessage_06244 = 60355,						// 望 きゃぴ
		eCharaMessage_06245 = 60356,						// 望 拗ね
		eCharaMessage_06246 = 60357,						// 望 ドジっ子
		eCharaMessage_06247 = 60358,						// 望 元気
		eCharaMessage_06248 = 60359,						// 望 落ち込み
		eCharaMessage_06249 = 60360,						// 望 慌て
		eCharaMessage_06250 = 60361,						// 望 愛らしい
		eCharaMessage_06251 = 60362,						// 望 明るい
		eCharaMessage_06252 = 60363,						// 望 悲しい
		eCharaMessage_06253 = 60364,						// 望 フンフン
		eCharaMessage_06254 = 60365,						// 望 笑顔
		eCharaMessage_06255 = 60366,						// 望 わなわな
		eCharaMessage_06256 = 60367,						// 望 妖艶
		eCharaMessage_06257 = 60368,						// 望 癒
		eCharaMessage_06258 = 60369,						// 望 悶え
		eCharaMessage_06259 = 60370,						// 望 質問中
		eCharaMessage_06260 = 60371,						// 望 エロぽよ
		eCharaMessage_06261 = 60372,						// 望 できる娘
		eCharaMessage_06262 = 60373,						// 望 怒り
		eCharaMessage_06263 = 60374,						// 望 ネガティブ
		eCharaMessage_06264 = 60375,						// 望 検討
		eCharaMessage_06265 = 60376,						// 望 喜び
		eCharaMessage_06266 = 60377,						// 望 熟考
		eCharaMessage_06267 = 60378,						// 望 ネガティブ２
		eCharaMessage_06268 = 60379,						// 望 可愛い
		eCharaMessage_06269 = 60380,						// 望 可愛い２
		eCharaMessage_06270 = 60381,						// 望 情熱
		eCharaMessage_06271 = 60382,						// 望 感涙
		eCharaMessage_06272 = 60383,						// 望 ピンチ
		eCharaMessage_06273 = 60384,						// 望 おびえ
		eCharaMessage_06274 = 60385,						// 望 気遣
		eCharaMessage_06275 = 60386,						// 望 きゃぴ
		eCharaMessage_06276 = 60387,						// 望 拗ね
		eCharaMessage_06277 = 60388,						// 望 ドジっ子
		eCharaMessage_06278 = 60389,						// 望 元気
		eCharaMessage_06279 = 60390,						// 望 落ち込み
		eCharaMessage_06280 = 60391,						// 望 慌て
		eCharaMessage_06281 = 60392,						// 望 愛らしい
		eCharaMessage_06282 = 60393,						// 望 明るい
		eCharaMessage_06283 = 60394,						// 望 悲しい
		eCharaMessage_06400 = 60395,						// ナッパ 怒り
		eCharaMessage_06401 = 60396,						// ナッパ ネガティブ
		eCharaMessage_06402 = 60397,						// ナッパ 検討
		eCharaMessage_06403 = 60398,						// ナッパ 喜び
		eCharaMessage_06404 = 60399,						// ナッパ 熟考
		eCharaMessage_06405 = 60400,						// ナッパ ネガティブ２
		eCharaMessage_06406 = 60401,						// ナッパ 可愛い
		eCharaMessage_06407 = 60402,						// ナッパ 可愛い２
		eCharaMessage_06408 = 60403,						// ナッパ 情熱
		eCharaMessage_06409 = 60404,						// ナッパ 感涙
		eCharaMessage_06410 = 60405,						// ナッパ ピンチ
		eCharaMessage_06411 = 60406,						// ナッパ おびえ
		eCharaMessage_06412 = 60407,						// ナッパ 気遣
		eCharaMessage_06413 = 60408,						// ナッパ きゃぴ
		eCharaMessage_06414 = 60409,						// ナッパ 拗ね
		eCharaMessage_06415 = 60410,						// ナッパ ドジっ子
		eCharaMessage_06416 = 60411,						// ナッパ 元気
		eCharaMessage_06417 = 60412,						// ナッパ 落ち込み
		eCharaMessage_06418 = 60413,						// ナッパ 慌て
		eCharaMessage_06419 = 60414,						// ナッパ 愛らしい
		eCharaMessage_06420 = 60415,						// ナッパ 明るい
		eCharaMessage_06421 = 60416,						// ナッパ 悲しい
		eCharaMessage_06422 = 60417,						// ナッパ フンフン
		eCharaMessage_06423 = 60418,						// ナッパ 笑顔
		eCharaMessage_06424 = 60419,						// ナッパ わなわな
		eCharaMessage_06425 = 60420,						// ナッパ 妖艶
		eCharaMessage_06426 = 60421,						// ナッパ 癒
		eCharaMessage_06427 = 60422,						// ナッパ 悶え
		eCharaMessage_06428 = 60423,						// ナッパ 質問中
		eCharaMessage_06429 = 60424,						// ナッパ エロぽよ
		eCharaMessage_06430 = 60425,						// ナッパ できる娘
		eCharaMessage_06600 = 60426,						// 花 怒り
		eCharaMessage_06601 = 60427,						// 花 ネガティブ
		eCharaMessage_06602 = 60428,						// 花 検討
		eCharaMessage_06603 = 60429,						// 花 喜び
		eCharaMessage_06604 = 60430,						// 花 熟考
		eCharaMessage_06605 = 60431,						// 花 ネガティブ２
		eCharaMessage_06606 = 60432,						// 花 可愛い
		eCharaMessage_06607 = 60433,						// 花 可愛い２
		eCharaMessage_06608 = 60434,						// 花 情熱
		eCharaMessage_06609 = 60435,						// 花 感涙
		eCharaMessage_06610 = 60436,						// 花 ピンチ
		eCharaMessage_06611 = 60437,						// 花 おびえ
		eCharaMessage_06612 = 60438,						// 花 気遣
		eCharaMessage_06613 = 60439,						// 花 きゃぴ
		eCharaMessage_06614 = 60440,						// 花 拗ね
		eCharaMessage_06615 = 60441,						// 花 ドジっ子
		eCharaMessage_06616 = 60442,						// 花 元気
		eCharaMessage_06617 = 60443,						// 花 落ち込み
		eCharaMessage_06618 = 60444,						// 花 慌て
		eCharaMessage_06619 = 60445,						// 花 愛らしい
		eCharaMessage_06620 = 60446,						// 花 明るい
		eCharaMessage_06621 = 60447,						// 花 悲しい
		eCharaMessage_06622 = 60448,						// 花 フンフン
		eCharaMessage_06623 = 60449,						// 花 笑顔
		eCharaMessage_06624 = 60450,						// 花 わなわな
		eCharaMessage_06625 = 60451,						// 花 妖艶
		eCharaMessage_06626 = 60452,						// 花 癒
		eCharaMessage_06627 = 60453,						// 花 悶え
		eCharaMessage_06628 = 60454,						// 花 質問中
		eCharaMessage_06629 = 60455,						// 花 エロぽよ
		eCharaMessage_06630 = 60456,						// 花 できる娘
		eCharaMessage_06631 = 60457,						// 花 怒り
		eCharaMessage_06632 = 60458,						// 花 ネガティブ
		eCharaMessage_06633 = 60459,						// 花 検討
		eCharaMessage_06634 = 60460,						// 花 喜び
		eCharaMessage_06635 = 60461,						// 花 熟考
		eCharaMessage_06636 = 60462,						// 花 ネガティブ２
		eCharaMessage_06637 = 60463,						// 花 可愛い
		eCharaMessage_06638 = 60464,						// 花 可愛い２
		eCharaMessage_06639 = 60465,						// 花 情熱
		eCharaMessage_06640 = 60466,						// 花 感涙
		eCharaMessage_06641 = 60467,						// 花 ピンチ
		eCharaMessage_06642 = 60468,						// 花 おびえ
		eCharaMessage_06643 = 60469,						// 花 気遣
		eCharaMessage_06644 = 60470,						// 花 きゃぴ
		eCharaMessage_06645 = 60471,						// 花 拗ね
		eCharaMessage_06646 = 60472,						// 花 ドジっ子
		eCharaMessage_06647 = 60473,						// 花 元気
		eCharaMessage_07000 = 60474,						// 大谷吉継 怒り
		eCharaMessage_07001 = 60475,						// 大谷吉継 ネガティブ
		eCharaMessage_07002 = 60476,						// 大谷吉継 検討
		eCharaMessage_07003 = 60477,						// 大谷吉継 喜び
		eCharaMessage_07004 = 60478,						// 大谷吉継 熟考
		eCharaMessage_07005 = 60479,						// 大谷吉継 ネガティブ２
		eCharaMessage_07006 = 60480,						// 大谷吉継 おじいちゃん
		eCharaMessage_07007 = 60481,						// 大谷吉継 可愛い２
		eCharaMessage_07008 = 60482,						// 大谷吉継 可愛い３
		eCharaMessage_07009 = 60483,						// 大谷吉継 情熱
		eCharaMessage_07010 = 60484,						// 大谷吉継 感涙
		eCharaMessage_07011 = 60485,						// 大谷吉継 ピンチ
		eCharaMessage_07012 = 60486,						// 大谷吉継 熱情
		eCharaMessage_07013 = 60487,						// 大谷吉継 大人
		eCharaMessage_07014 = 60488,						// 大谷吉継 茶目っ気
		eCharaMessage_07015 = 60489,						// 大谷吉継 落ち込み
		eCharaMessage_07016 = 60490,						// 大谷吉継 優しい
		eCharaMessage_07017 = 60491,						// 大谷吉継 ニュートラル
		eCharaMessage_07018 = 60492,						// 大谷吉継 穏やか
		eCharaMessage_07200 = 60493,						// 六星 怒り
		eCharaMessage_07201 = 60494,						// 六星 ネガティブ
		eCharaMessage_07202 = 60495,						// 六星 検討
		eCharaMessage_07203 = 60496,						// 六星 喜び
		eCharaMessage_07204 = 60497,						// 六星 熟考
		eCharaMessage_07205 = 60498,						// 六星 ネガティブ２
		eCharaMessage_07206 = 60499,						// 六星 可愛い
		eCharaMessage_07207 = 60500,						// 六星 可愛い２
		eCharaMessage_07208 = 60501,						// 六星 情熱
		eCharaMessage_07209 = 60502,						// 六星 感涙
		eCharaMessage_07210 = 60503,						// 六星 ピンチ
		eCharaMessage_07211 = 60504,						// 六星 おびえ
		eCharaMessage_07212 = 60505,						// 六星 気遣
		eCharaMessage_07213 = 60506,						// 六星 きゃぴ
		eCharaMessage_07214 = 60507,						// 六星 拗ね
		eCharaMessage_07215 = 60508,						// 六星 ドジっ子
		eCharaMessage_07216 = 60509,						// 六星 元気
		eCharaMessage_07217 = 60510,						// 六星 落ち込み
		eCharaMessage_07218 = 60511,						// 六星 慌て
		eCharaMessage_07219 = 60512,						// 六星 愛らしい
		eCharaMessage_07220 = 60513,						// 六星 明るい
		eCharaMessage_07221 = 60514,						// 六星 悲しい
		eCharaMessage_07222 = 60515,						// 六星 フンフン
		eCharaMessage_07223 = 60516,						// 六星 笑顔
		eCharaMessage_07224 = 60517,						// 六星 わなわな
		eCharaMessage_07225 = 60518,						// 六星 妖艶
		eCharaMessage_07226 = 60519,						// 六星 癒
		eCharaMessage_07227 = 60520,						// 六星 悶え
		eCharaMessage_07228 = 60521,						// 六星 質問中
		eCharaMessage_07229 = 60522,						// 六星 エロぽよ
		eCharaMessage_07230 = 60523,						// 六星 できる娘
		eCharaMessage_07231 = 60524,						// 六星 怒り
		eCharaMessage_07232 = 60525,						// 六星 ネガティブ
		eCharaMessage_07233 = 60526,						// 六星 検討
		eCharaMessage_07234 = 60527,						// 六星 喜び
		eCharaMessage_07235 = 60528,						// 六星 熟考
		eCharaMessage_07236 = 60529,						// 六星 ネガティブ２
		eCharaMessage_07237 = 60530,						// 六星 可愛い
		eCharaMessage_07238 = 60531,						// 六星 可愛い２
		eCharaMessage_07239 = 60532,						// 六星 情熱
		eCharaMessage_07400 = 60533,						// 伊東祐孝 怒り
		eCharaMessage_07401 = 60534,						// 伊東祐孝 ネガティブ
		eCharaMessage_08000 = 60535,						// しのぶ 怒り
		eCharaMessage_08001 = 60536,						// しのぶ ネガティブ
		eCharaMessage_08002 = 60537,						// しのぶ 検討
		eCharaMessage_08003 = 60538,						// しのぶ 喜び
		eCharaMessage_08004 = 60539,						// しのぶ 熟考
		eCharaMessage_08005 = 60540,						// しのぶ ネガティブ２
		eCharaMessage_08006 = 60541,						// しのぶ ふざける
		eCharaMessage_08007 = 60542,						// しのぶ 可愛い２
		eCharaMessage_08008 = 60543,						// しのぶ 情熱
		eCharaMessage_08009 = 60544,						// しのぶ 感涙
		eCharaMessage_08010 = 60545,						// しのぶ ピンチ
		eCharaMessage_08011 = 60546,						// しのぶ 狼狽
		eCharaMessage_08012 = 60547,						// しのぶ 怪訝
		eCharaMessage_08013 = 60548,						// しのぶ 機嫌
		eCharaMessage_08014 = 60549,						// しのぶ 冷静
		eCharaMessage_08015 = 60550,						// しのぶ 激怒
		eCharaMessage_08016 = 60551,						// しのぶ 優しい
		eCharaMessage_08017 = 60552,						// しのぶ 疲れ
		eCharaMessage_08018 = 60553,						// しのぶ 遠い目
		eCharaMessage_08019 = 60554,						// しのぶ 暗い
		eCharaMessage_08020 = 60555,						// しのぶ ぬか
		eCharaMessage_08021 = 60556,						// しのぶ のんき
		eCharaMessage_08022 = 60557,						// しのぶ 笑顔
		eCharaMessage_08023 = 60558,						// しのぶ わなわな
		eCharaMessage_08024 = 60559,						// しのぶ 妖艶
		eCharaMessage_08025 = 60560,						// しのぶ 癒
		eCharaMessage_08026 = 60561,						// しのぶ 悶え
		eCharaMessage_08027 = 60562,						// しのぶ 質問中
		eCharaMessage_08028 = 60563,						// しのぶ エロぽよ
		eCharaMessage_08029 = 60564,						// しのぶ できる女
		eCharaMessage_08030 = 60565,						// しのぶ 怒り３
		eCharaMessage_08031 = 60566,						// しのぶ ネガティブ３
		eCharaMessage_08032 = 60567,						// しのぶ 検討３
		eCharaMessage_08033 = 60568,						// しのぶ トドメ
		eCharaMessage_08034 = 60569,						// しのぶ 熟考３
		eCharaMessage_08035 = 60570,						// しのぶ 嫌がる
		eCharaMessage_08036 = 60571,						// しのぶ 甘える
		eCharaMessage_08037 = 60572,						// しのぶ おねだり
		eCharaMessage_08038 = 60573,						// しのぶ お仕事
		eCharaMessage_08039 = 60574,						// しのぶ 脅え
		eCharaMessage_08040 = 60575,						// しのぶ 気遣い
		eCharaMessage_08041 = 60576,						// しのぶ たのしみ
		eCharaMessage_08042 = 60577,						// しのぶ あはは
		eCharaMessage_08043 = 60578,						// しのぶ つッ
		eCharaMessage_08044 = 60579,						// しのぶ 意地悪
		eCharaMessage_08045 = 60580,						// しのぶ あら?
		eCharaMessage_08046 = 60581,						// しのぶ どうしよう
		eCharaMessage_08200 = 60582,						// 佐吉 怒り
		eCharaMessage_08201 = 60583,						// 佐吉 ネガティブ
		eCharaMessage_08202 = 60584,						// 佐吉 検討
		eCharaMessage_08203 = 60585,						// 佐吉 喜び
		eCharaMessage_08204 = 60586,						// 佐吉 熟考
		eCharaMessage_08205 = 60587,						// 佐吉 ネガティブ２
		eCharaMessage_08206 = 60588,						// 佐吉 可愛い
		eCharaMessage_08207 = 60589,						// 佐吉 可愛い２
		eCharaMessage_08208 = 60590,						// 佐吉 情熱
		eCharaMessage_08209 = 60591,						// 佐吉 感涙
		eCharaMessage_08210 = 60592,						// 佐吉 ピンチ
		eCharaMessage_08211 = 60593,						// 佐吉 おびえ
		eCharaMessage_08212 = 60594,						// 佐吉 気遣
		eCharaMessage_08213 = 60595,						// 佐吉 きゃぴ
		eCharaMessage_08214 = 60596,						// 佐吉 拗ね
		eCharaMessage_08215 = 60597,						// 佐吉 ドジっ子
		eCharaMessage_08216 = 60598,						// 佐吉 元気
		eCharaMessage_08217 = 60599,						// 佐吉 落ち込み
		eCharaMessage_08218 = 60600,						// 佐吉 慌て
		eCharaMessage_08219 = 60601,						// 佐吉 愛らしい
		eCharaMessage_08220 = 60602,						// 佐吉 明るい
		eCharaMessage_08221 = 60603,						// 佐吉 悲しい
		eCharaMessage_08222 = 60604,						// 佐吉 フンフン
		eCharaMessage_08223 = 60605,						// 佐吉 笑顔
		eCharaMessage_08224 = 60606,						// 佐吉 わなわな
		eCharaMessage_08225 = 60607,						// 佐吉 妖艶
		eCharaMessage_08226 = 60608,						// 佐吉 癒
		eCharaMessage_08227 = 60609,						// 佐吉 悶え
		eCharaMessage_08228 = 60610,						// 佐吉 質問中
		eCharaMessage_08229 = 60611,						// 佐吉 エロぽよ
		eCharaMessage_08230 = 60612,						// 佐吉 できる娘
		eCharaMessage_08231 = 60613,						// 佐吉 怒り
		eCharaMessage_08232 = 60614,						// 佐吉 ネガティブ
		eCharaMessage_08233 = 60615,						// 佐吉 検討
		eCharaMessage_08234 = 60616,						// 佐吉 喜び
		eCharaMessage_08235 = 60617,						// 佐吉 熟考
		eCharaMessage_08236 = 60618,						// 佐吉 ネガティブ２
		eCharaMessage_08237 = 60619,						// 佐吉 可愛い
		eCharaMessage_08238 = 60620,						// 佐吉 可愛い２
		eCharaMessage_08239 = 60621,						// 佐吉 情熱
		eCharaMessage_09000 = 60622,						// 兵士A 検討
		eCharaMessage_09001 = 60623,						// 兵士A 怒り
		eCharaMessage_09002 = 60624,						// 兵士A 喜び
		eCharaMessage_09003 = 60625,						// 兵士A かわいい
		eCharaMessage_09004 = 60626,						// 兵士A ネガティブ
		eCharaMessage_09005 = 60627,						// 兵士B 検討
		eCharaMessage_09006 = 60628,						// 兵士B 怒り
		eCharaMessage_09007 = 60629,						// 兵士B 喜び
		eCharaMessage_09008 = 60630,						// 兵士B かわいい
		eCharaMessage_09009 = 60631,						// 兵士B ネガティブ
		eCharaMessage_09010 = 60632,						// 兵士C 検討
		eCharaMessage_09011 = 60633,						// 兵士C 怒り
		eCharaMessage_09012 = 60634,						// 兵士C 喜び
		eCharaMessage_09013 = 60635,						// 兵士C かわいい
		eCharaMessage_09014 = 60636,						// 兵士C ネガティブ
		eCharaMessage_09015 = 60637,						// 兵士D 検討
		eCharaMessage_09016 = 60638,						// 兵士D 怒り
		eCharaMessage_09017 = 60639,						// 兵士D 喜び
		eCharaMessage_09018 = 60640,						// 兵士D かわいい
		eCharaMessage_09019 = 60641,						// 兵士D ネガティブ
		eCharaMessage_09020 = 60642,						// 兵士E 検討
		eCharaMessage_09021 = 60643,						// 兵士E 怒り
		eCharaMessage_09022 = 60644,						// 兵士E 喜び
		eCharaMessage_09023 = 60645,						// 兵士E かわいい
		eCharaMessage_09024 = 60646,						// 兵士E ネガティブ
		eCharaMessage_09025 = 60647,						// 兵士F 検討
		eCharaMessage_09026 = 60648,						// 兵士F 怒り
		eCharaMessage_09027 = 60649,						// 兵士F 喜び
		eCharaMessage_09028 = 60650,						// 兵士F かわいい
		eCharaMessage_09029 = 60651,						// 兵士F ネガティブ
		eCharaMessage_09030 = 60652,						// 兵士G 検討
		eCharaMessage_09031 = 60653,						// 兵士G 怒り
		eCharaMessage_09032 = 60654,						// 兵士G 喜び
		eCharaMessage_09033 = 60655,						// 兵士G かわいい
		eCharaMessage_09034 = 60656,						// 兵士G ネガティブ
		eCharaMessage_09035 = 60657,						// 兵士H 検討
		eCharaMessage_09036 = 60658,						// 兵士H 怒り
		eCharaMessage_09037 = 60659,						// 兵士H 喜び
		eCharaMessage_09038 = 60660,						// 兵士H かわいい
		eCharaMessage_09039 = 60661,						// 兵士H ネガティブ
		eCharaMessage_09040 = 60662,						// 兵士I 検討
		eCharaMessage_09041 = 60663,						// 兵士I 怒り
		eCharaMessage_09042 = 60664,						// 兵士I 喜び
		eCharaMessage_09043 = 60665,						// 兵士I かわいい
		eCharaMessage_09044 = 60666,						// 兵士I ネガティブ
		eCharaMessage_09045 = 60667,						// 兵士J 検討
		eCharaMessage_09046 = 60668,						// 兵士J 怒り
		eCharaMessage_09047 = 60669,						// 兵士J 喜び
		eCharaMessage_09048 = 60670,						// 兵士J かわいい
		eCharaMessage_09049 = 60671,						// 兵士J ネガティブ
		eCharaMessage_09050 = 60672,						// 兵士K 検討
		eCharaMessage_09051 = 60673,						// 兵士K 怒り
		eCharaMessage_09052 = 60674,						// 兵士K 喜び
		eCharaMessage_09053 = 60675,						// 兵士K かわいい
		eCharaMessage_09054 = 60676,						// 兵士K ネガティブ
		eCharaMessage_09055 = 60677,						// 兵士L 検討
		eCharaMessage_09056 = 60678,						// 兵士L 怒り
		eCharaMessage_09057 = 60679,						// 兵士L 喜び
		eCharaMessage_09058 = 60680,						// 兵士L かわいい
		eCharaMessage_09059 = 60681,						// 兵士L ネガティブ
		eCharaMessage_09060 = 60682,						// 兵士M 検討
		eCharaMessage_09701 = 60683,						// 中立兵士 検討
		eCharaMessage_09801 = 60684,						// モブ兵士A 検討
		eCharaMessage_09802 = 60685,						// モブ兵士B 検討
		eCharaMessage_09803 = 60686,						// モブ兵士C 検討
		eCharaMessage_09804 = 60687,						// モブ兵士D 検討
		eCharaMessage_09805 = 60688,						// モブ兵士E 検討
		eCharaMessage_09806 = 60689,						// モブ兵士F 検討
		eCharaMessage_09807 = 60690,						// モブ兵士G 検討
		eCharaMessage_09808 = 60691,						// モブ兵士H 検討
		eCharaMessage_09809 = 60692,						// モブ兵士I 検討
		eCharaMessage_09810 = 60693,						// モブ兵士J 検討
		eCharaMessage_09811 = 60694,						// モブ兵士K 検討
		eCharaMessage_09812 = 60695,						// モブ兵士L 検討
		eCharaMessage_09813 = 60696,						// モブ兵士M 検討
		eCharaMessage_09814 = 60697,						// モブ兵士N 検討
		eCharaMessage_09815 = 60698,						// モブ兵士O 検討
		eCharaMessage_09816 = 60699,						// モブ兵士P 検討
		eCharaMessage_09817 = 60700,						// モブ兵士Q 検討
		eCharaMessage_09900 = 60701,						// バトルガイド 出陣武将数ロック
		eCharaMessage_10001 = 60702,						// 無 怒り
		eCharaMessage_10002 = 60703,						// 無 ネガティブ
		eCharaMessage_10003 = 60704,						// 無 検討
		eCharaMessage_10004 = 60705,						// 無 喜び
		eCharaMessage_10005 = 60706,						// 無 熟考
		eCharaMessage_10006 = 60707,						// 無 ネガティブ２
		eCharaMessage_10007 = 60708,						// 無 そもそも
		eCharaMessage_10008 = 60709,						// 無 可愛い
		eCharaMessage_10009 = 60710,						// 無 可愛い２
		eCharaMessage_10010 = 60711,						// 無 情熱
		eCharaMessage_10011 = 60712,						// 無 感涙
		eCharaMessage_10012 = 60713,						// 無 ピンチ
		eCharaMessage_10013 = 60714,						// 無 おびえ
		eCharaMessage_10014 = 60715,						// 無 気遣
		eCharaMessage_10015 = 60716,						// 無 きゃぴ
		eCharaMessage_10016 = 60717,						// 無 拗ね
		eCharaMessage_11000 = 60718,						// 市兵衛 怒り
		eCharaMessage_11001 = 60719,						// 市兵衛 ネガティブ
		eCharaMessage_11002 = 60720,						// 市兵衛 検討
		eCharaMessage_11003 = 60721,						// 市兵衛 喜び
		eCharaMessage_11004 = 60722,						// 市兵衛 熟考
		eCharaMessage_11005 = 60723,						// 市兵衛 ネガティブ２
		eCharaMessage_10017 = 60724,						// 無 ドジっ子
		eCharaMessage_10022 = 60725,						// インフォメーション お知らせ
		eCharaMessage_10023 = 60726,						// インフォメーション 重要なお知らせ
		eCharaMessage_10024 = 60727,						// インフォメーション シリアルコード
		eCharaMessage_10025 = 60728,						// インフォメーション ヘルプ
		eCharaMessage_10026 = 60729,						// インフォメーション よくある質問
		eCharaMessage_10027 = 60730,						// インフォメーション プロフィール
		eCharaMessage_10028 = 60731,						// インフォメーション ゲーム設定
		eCharaMessage_10029 = 60732,						// インフォメーション キャプチャーWiki
		eCharaMessage_10030 = 60733,						// インフォメーション 公式HP
		eCharaMessage_10031 = 60734,						// インフォメーション 公式ツイッター
		eCharaMessage_10032 = 60735,						// インフォメーション 属性宝玉
		eCharaMessage_10033 = 60736,						// インフォメーション 武将図鑑
		eCharaMessage_10034 = 60737,						// インフォメーション タイトルに戻る
		eCharaMessage_10035 = 60738,						// インフォメーション キャッシュ削除
		eCharaMessage_10036 = 60739,						// インフォメーション ごはん
		eCharaMessage_10037 = 60740,						// インフォメーション 商家
		eCharaMessage_10038 = 60741,						// インフォメーション 装飾
		eCharaMessage_10039 = 60742,						// インフォメーション 城
		eCharaMessage_10040 = 60743,						// インフォメーション 背景
		eCharaMessage_10041 = 60744,						// インフォメーション 属性宝玉
		eCharaMessage_10042 = 60745,						// インフォメーション 特産
		eCharaMessage_10043 = 60746,						// インフォメーション デッキ拡張
		eCharaMessage_10044 = 60747,						// インフォメーション バトル合戦
		eCharaMessage_10045 = 60748,						// インフォメーション 編成
		eCharaMessage_10046 = 60749,						// インフォメーション カード強化
		eCharaMessage_10047 = 60750,						// インフォメーション カード売却
		eCharaMessage_10048 = 60751,						// インフォメーション カード図鑑
		eCharaMessage_10049 = 60752,						// インフォメーション 攻城戦ガチャ
		eCharaMessage_10050 = 60753,						// インフォメーション 城を増やす
		eCharaMessage_10051 = 60754,						// インフォメーション 武将を増やす
		eCharaMessage_10052 = 60755,						// インフォメーション カードを増やす
		eCharaMessage_10053 = 60756,						// インフォメーション 蔵を増やす
		eCharaMessage_10054 = 60757,						// インフォメーション 武将一覧
		eCharaMessage_10055 = 60758,						// インフォメーション 武将申請
		eCharaMessage_10056 = 60759,						// インフォメーション 武将検索
		eCharaMessage_10057 = 60760,						// インフォメーション メール
		eCharaMessage_10058 = 60761,						// インフォメーション 城ロビィ
		eCharaMessage_10059 = 60762,						// インフォメーション いいね
		eCharaMessage_10060 = 60763,						// インフォメーション ランキング
		eCharaMessage_10061 = 60764,						// インフォメーション マップ
		eCharaMessage_11056 = 60765,						// インフォメーション 七段飾り
		eCharaMessage_11057 = 60766,						// インフォメーション 七段飾りへ戻る
		eCharaMessage_11058 = 60767,						// インフォメーション 馬
		eCharaMessage_11059 = 60768,						// インフォメーション すぐに
		eCharaMessage_11060 = 60769,						// インフォメーション 紙芝居
		eCharaMessage_11061 = 60770,						// インフォメーション デバッグメニュー
		eCharaMessage_10062 = 60771,						// 文章 特産を探す
		eCharaMessage_10063 = 60772,						// 文章 じんけんひ
		eCharaMessage_10064 = 60773,						// 文章 もう何もないぞ
		eCharaMessage_10065 = 60774,						// 文章 ちゃんと確認してな
		eCharaMessage_10066 = 60775,						// 文章 また明日おいで
		eCharaMessage_10067 = 60776,						// 文章 結構増えたな
		eCharaMessage_10068 = 60777,						// 文章 ふくざつ
		eCharaMessage_10069 = 60778,						// 文章 見にいっとこか
		eCharaMessage_10070 = 60779,						// 文章 とんでく?
		eCharaMessage_10071 = 60780,						// 文章 はやいな
		eCharaMessage_10072 = 60781,						// 文章 なんとかなるかも
		eCharaMessage_10073 = 60782,						// 文章 報告は?
		eCharaMessage_10074 = 60783,						// 文章 すごいね
		eCharaMessage_10075 = 60784,						// 文章 伊賀くん
		eCharaMessage_10076 = 60785,						// 文章 なかまおるで
		eCharaMessage_10077 = 60786,						// 文章 まいど!
		eCharaMessage_10078 = 60787,						// 文章 いいね忘れてた
		eCharaMessage_10079 = 60788,						// 文章 店はいりたい
		eCharaMessage_10080 = 60789,						// 文章 見ていいよ
		eCharaMessage_10081 = 60790,						// 文章 まだまだ
		eCharaMessage_10082 = 60791,						// 文章 早まっちゃアカンぜ
		eCharaMessage_10083 = 60792,						// 文章 ゴメンなさい
		eCharaMessage_10084 = 60793,						// 文章 おかわりしとこ
		eCharaMessage_10085 = 60794,						// 文章 回復見込めず
		eCharaMessage_10086 = 60795,						// 文章 そこをなんとか
		eCharaMessage_10087 = 60796,						// 文章 ますますよろしくね
		eCharaMessage_10088 = 60797,						// 文章 お疲れ様
		eCharaMessage_10089 = 60798,						// 文章 大工を準備しました
		eCharaMessage_10090 = 60799,						// 文章 自動で動かします
		eCharaMessage_10091 = 60800,						// 文章 たくさんできた
		eCharaMessage_10092 = 60801,						// 文章 最近のでどない?
		eCharaMessage_10093 = 60802,						// 文章 それ採用
		eCharaMessage_10094 = 60803,						// 文章 ちょっと少ないね
		eCharaMessage_10095 = 60804,						// 文章 じゃあリセット
		eCharaMessage_10096 = 60805,						// 文章 おめでとう
		eCharaMessage_10097 = 60806,						// 文章 小智さん
		eCharaMessage_10098 = 60807,						// 文章 ログインできたね
		eCharaMessage_10099 = 60808,						// 文章 中央は大丈夫?
		eCharaMessage_10100 = 60809,						// 文章 机を噛み
		eCharaMessage_10101 = 60810,						// 文章 いいかんじや
		eCharaMessage_10102 = 60811,						// 文章 どないした?
		eCharaMessage_10103 = 60812,						// 文章 雑賀に聞いた?
		eCharaMessage_10104 = 60813,						// 文章 次いこ
		eCharaMessage_10105 = 60814,						// 文章 何か用かな
		eCharaMessage_10106 = 60815,						// 文章 も、もう無理
		eCharaMessage_10107 = 60816,						// 文章 がんばって
		eCharaMessage_10108 = 60817,						// 文章 あがってきたね
		eCharaMessage_10109 = 60818,						// 文章 ちょっと足りひんね
		eCharaMessage_10110 = 60819,						// 文章 こないだのプレイリスト
		eCharaMessage_10111 = 60820,						// 文章 助けて
		eCharaMessage_10112 = 60821,						// 文章 ぐるぐる
		eCharaMessage_10113 = 60822,						// 文章 おいでぽよ
		eCharaMessage_10114 = 60823,						// 文章 気になりますぅ
		eCharaMessage_10115 = 60824,						// 文章 やっと今帰りぽよ
		eCharaMessage_10116 = 60825,						// 文章 やるべきことないかな
		eCharaMessage_10117 = 60826,						// 文章 てりゃー
		eCharaMessage_10118 = 60827,						// 文章 無理っす..
		eCharaMessage_10119 = 60828,						// 文章 りょうかいです
		eCharaMessage_10120 = 60829,						// 文章 そんなぁ..ひどいです
		eCharaMessage_10121 = 60830,						// 文章 しまいかい?
		eCharaMessage_10122 = 60831,						// 文章 しぶしぶ
		eCharaMessage_10123 = 60832,						// 文章 惜しい!
		eCharaMessage_10124 = 60833,						// 文章 元気でた
		eCharaMessage_10125 = 60834,						// 文章 画面こわれて
		eCharaMessage_10126 = 60835,						// 文章 もう駄目かも
		eCharaMessage_10127 = 60836,						// 文章 無理
		eCharaMessage_10128 = 60837,						// 文章 げんき玉ほしい
		eCharaMessage_10129 = 60838,						// 文章 ゆるさん
		eCharaMessage_10130 = 60839,						// 文章 何でも質問してや
		eCharaMessage_10131 = 60840,						// 文章 ぐるぐる
		eCharaMessage_10132 = 60841,						// 文章 どやって造ろ
		eCharaMessage_10133 = 60842,						// 文章 そんなこともあるよ
		eCharaMessage_10134 = 60843,						// 文章 後ろ空いてないっすね..
		eCharaMessage_10135 = 60844,						// 文章 意味ない
		eCharaMessage_10136 = 60845,						// 文章 いいかんじ
		eCharaMessage_10137 = 60846,						// 文章 おきば
		eCharaMessage_10138 = 60847,						// 文章 逆につまんなくない?
		eCharaMessage_10139 = 60848,						// 文章 はずかしいです
		eCharaMessage_10140 = 60849,						// 文章 一番にしてぇな
		eCharaMessage_10141 = 60850,						// 文章 格好良いやんか
		eCharaMessage_10142 = 60851,						// 文章 ことば
		eCharaMessage_10143 = 60852,						// 文章 こないして欲しい
		eCharaMessage_10144 = 60853,						// 文章 ほんまに可愛いのは誰や
		eCharaMessage_10145 = 60854,						// 文章 何してるん?
		eCharaMessage_10146 = 60855,						// 文章 満喫
		eCharaMessage_10147 = 60856,						// 文章 どしたん
		eCharaMessage_10148 = 60857,						// 文章 いくよ
		eCharaMessage_10149 = 60858,						// 文章 ふつう
		eCharaMessage_10150 = 60859,						// 文章 例えば
		eCharaMessage_10151 = 60860,						// 文章 お疲れさま
		eCharaMessage_10152 = 60861,						// 文章 かしこい
		eCharaMessage_10153 = 60862,						// 文章 調べとくからな
		eCharaMessage_10154 = 60863,						// 文章 自分の城!
		eCharaMessage_10155 = 60864,						// 文章 みんな見てくれているよ
		eCharaMessage_10156 = 60865,						// 文章 ふれてみて
		eCharaMessage_10157 = 60866,						// 文章 すきっ
		eCharaMessage_10158 = 60867,						// 文章 選んで?
		eCharaMessage_10159 = 60868,						// 文章 おどる?
		eCharaMessage_10160 = 60869,						// 文章 元気モリモリ
		eCharaMessage_10161 = 60870,						// 文章 気絶
		eCharaMessage_10162 = 60871,						// 文章 うまくいった?
		eCharaMessage_10163 = 60872,						// 文章 しのぶと来たよ
		eCharaMessage_10164 = 60873,						// 文章 入ってくぜ
		eCharaMessage_10165 = 60874,						// 文章 しのぶか
		eCharaMessage_10166 = 60875,						// 文章 足軽生まれた?
		eCharaMessage_10167 = 60876,						// 文章 大回復
		eCharaMessage_10168 = 60877,						// 文章 エロぽよよ...
		eCharaMessage_10169 = 60878,						// 文章 ダメダメポヨ...
		eCharaMessage_10170 = 60879,						// 文章 わーいわーい
		eCharaMessage_10171 = 60880,						// 文章 とりでだぁぁぁ
		eCharaMessage_10172 = 60881,						// 文章 もし良かったら2回してぽよ
		eCharaMessage_10173 = 60882,						// 文章 逃げちゃうぞ
		eCharaMessage_10174 = 60883,						// 文章 っよいしょー
		eCharaMessage_10175 = 60884,						// 文章 急ぐぜ
		eCharaMessage_10176 = 60885,						// 文章 いくぜ
		eCharaMessage_10177 = 60886,						// 文章 ひぃ
		eCharaMessage_10178 = 60887,						// 文章 だめー
		eCharaMessage_10179 = 60888,						// 文章 ちこく ちこく
		eCharaMessage_10180 = 60889,						// 文章 やられた
		eCharaMessage_10181 = 60890,						// 文章 じゃ
		eCharaMessage_10182 = 60891,						// 文章 ウホッ!ウホッ!
		eCharaMessage_12000 = 60892,						// スキル 明智光秀
		eCharaMessage_12001 = 60893,						// スキル 真田幸村
		eCharaMessage_12002 = 60894,						// スキル 伊達政宗
		eCharaMessage_12003 = 60895,						// スキル 富永
		eCharaMessage_12004 = 60896,						// スキル 坂井隆政
		eCharaMessage_12005 = 60897,						// スキル 高坂昌匡
		eCharaMessage_12006 = 60898,						// スキル 島本
		eCharaMessage_12007 = 60899,						// スキル 那須資之
		eCharaMessage_12008 = 60900,						// スキル 狩野
		eCharaMessage_12009 = 60901,						// スキル 松永秀久
		eCharaMessage_12010 = 60902,						// スキル 服部
		eCharaMessage_12011 = 60903,						// スキル 伊賀者
		eCharaMessage_12012 = 60904,						// スキル 多比良
		eCharaMessage_12013 = 60905,						// スキル 根津甚八
		eCharaMessage_12014 = 60906,						// スキル 伊達成実
		eCharaMessage_12015 = 60907,						// スキル 佐竹
		eCharaMessage_12016 = 60908,						// スキル 名古屋
		eCharaMessage_12017 = 60909,						// スキル 土佐
		eCharaMessage_12018 = 60910,						// スキル 伝心和尚
		eCharaMessage_12019 = 60911,						// スキル 秋月種実
		eCharaMessage_12020 = 60912,						// スキル 左衛門
		eCharaMessage_12021 = 60913,						// スキル 小早川隆景
		eCharaMessage_12022 = 60914,						// スキル 雑賀
		eCharaMessage_12023 = 60915,						// スキル 本願寺
		eCharaMessage_12024 = 60916,						// スキル 鉄砲兵
		eCharaMessage_12025 = 60917,						// スキル 逸美
		eCharaMessage_12026 = 60918,						// スキル 贔屓
		eCharaMessage_12027 = 60919,						// スキル 肥後
		eCharaMessage_12028 = 60920,						// スキル 充志
		eCharaMessage_12029 = 60921,						// スキル 前田利家
		eCharaMessage_12030 = 60922,						// スキル 淀君
		eCharaMessage_12031 = 60923,						// スキル 女郎
		eCharaMessage_12032 = 60924,						// スキル 小野
		eCharaMessage_12033 = 60925,						// スキル 佐野氏信
		eCharaMessage_12034 = 60926,						// スキル 中島
		eCharaMessage_12035 = 60927,						// スキル 旦那様
		eCharaMessage_12036 = 60928,						// スキル 博多
		eCharaMessage_12037 = 60929,						// スキル 羽柴秀吉
		eCharaMessage_12038 = 60930,						// スキル 小森
		eCharaMessage_12039 = 60931,						// スキル 稲木
		eCharaMessage_12040 = 60932,						// スキル 芝山
		eCharaMessage_12041 = 60933,						// スキル 麿
		eCharaMessage_12042 = 60934,						// スキル 細川
		eCharaMessage_12043 = 60935,						// スキル やまかわ
		eCharaMessage_12044 = 60936,						// スキル 水野
		eCharaMessage_12045 = 60937,						// スキル 山本
		eCharaMessage_12046 = 60938,						// スキル 杉山
		eCharaMessage_12047 = 60939,						// スキル 仲村
		eCharaMessage_12048 = 60940,						// スキル 小谷
		eCharaMessage_12049 = 60941,						// スキル みゆき
		eCharaMessage_12050 = 60942,						// スキル 西野
		eCharaMessage_12051 = 60943,						// スキル 大矢
		eCharaMessage_12052 = 60944,						// スキル 横山
		eCharaMessage_12053 = 60945,						// スキル 長谷川
		eCharaMessage_12054 = 60946,						// スキル 岩見
		eCharaMessage_12055 = 60947,						// スキル 中川
		eCharaMessage_12056 = 60948,						// スキル 小原
		eCharaMessage_12057 = 60949,						// スキル 竹村
		eCharaMessage_12058 = 60950,						// スキル 根本
		eCharaMessage_12059 = 60951,						// スキル 板倉
		eCharaMessage_12060 = 60952,						// スキル 埴生
		eCharaMessage_12061 = 60953,						// スキル 小栗
		eCharaMessage_12062 = 60954,						// スキル 中川兼満
		eCharaMessage_12063 = 60955,						// スキル 坊主
		eCharaMessage_12064 = 60956,						// スキル なつめ
		eCharaMessage_12065 = 60957,						// スキル 兵士
		eCharaMessage_12066 = 60958,						// スキル 淡
		eCharaMessage_12067 = 60959,						// スキル 小出
		eCharaMessage_12068 = 60960,						// スキル 大久保
		eCharaMessage_12069 = 60961,						// スキル 大石
		eCharaMessage_12070 = 60962,						// スキル 渡部
		eCharaMessage_12071 = 60963,						// スキル 長井
		eCharaMessage_12072 = 60964,						// スキル 中野
		eCharaMessage_12073 = 60965,						// スキル 鱒川
		eCharaMessage_12074 = 60966,						// スキル 住吉
		eCharaMessage_12075 = 60967,						// スキル さとひ
		eCharaMessage_12076 = 60968,						// スキル 村上通康
		eCharaMessage_12077 = 60969,						// スキル 微塵衆
		eCharaMessage_12078 = 60970,						// スキル 中根
		eCharaMessage_12079 = 60971,						// スキル 荒殿
		eCharaMessage_12080 = 60972,						// スキル おふじ
		eCharaMessage_12081 = 60973,						// スキル 檜垣源四郎
		eCharaMessage_12082 = 60974,						// スキル 奥方
		eCharaMessage_12083 = 60975,						// スキル 山内
		eCharaMessage_12084 = 60976,						// スキル ちび
		eCharaMessage_12085 = 60977,						// スキル ミソ
		eCharaMessage_12086 = 60978,						// スキル 商人
		eCharaMessage_12087 = 60979,						// スキル 小さな旦那様
		eCharaMessage_12088 = 60980,						// スキル 松永 久秀
		eCharaMessage_12089 = 60981,						// スキル 樽酒
		eCharaMessage_12090 = 60982,						// スキル 村人
		eCharaMessage_12091 = 60983,						// スキル 楠木正虎
		eCharaMessage_12092 = 60984,						// スキル 明智左馬介
		eCharaMessage_12093 = 60985,						// スキル 鞠
		eCharaMessage_12094 = 60986,						// スキル 郡上八幡
		eCharaMessage_12095 = 60987,						// スキル 照
		eCharaMessage_12096 = 60988,						// スキル 戸沢
		eCharaMessage_12097 = 60989,						// スキル 早雲
		eCharaMessage_12098 = 60990,						// スキル 佐竹義宣
		eCharaMessage_12099 = 60991,						// スキル 竜
		eCharaMessage_12100 = 60992,						// スキル 久辻
		eCharaMessage_12101 = 60993,						// スキル 前田玄以
		eCharaMessage_12102 = 60994,						// スキル 黄金城
		eCharaMessage_12103 = 60995,						// スキル ナツロウ
		eCharaMessage_12104 = 60996,						// スキル 野呂
		eCharaMessage_12105 = 60997,						// スキル おはる
		eCharaMessage_12106 = 60998,						// スキル 黄金観音
		eCharaMessage_12107 = 60999,						// スキル 麻友
		eCharaMessage_12108 = 61000,						// スキル 秀偉
		eCharaMessage_12109 = 61001,						// スキル 河辺
		eCharaMessage_12110 = 61002,						// スキル 三浦義鎮
		eCharaMessage_12111 = 61003,						// スキル 足軽
		eCharaMessage_12112 = 61004,						// スキル パイルート
		eCharaMessage_12113 = 61005,						// スキル 高野
		eCharaMessage_12114 = 61006,						// スキル とつぜも
		eCharaMessage_12115 = 61007,						// スキル 修也
		eCharaMessage_12116 = 61008,						// スキル 甫斐
		eCharaMessage_12117 = 61009,						// スキル シャム
		eCharaMessage_12118 = 61010,						// スキル 宇神之千福
		eCharaMessage_12119 = 61011,						// スキル カサネ
		eCharaMessage_12120 = 61012,						// スキル タクヤ
		eCharaMessage_12121 = 61013,						// スキル 根孫兵
		eCharaMessage_12122 = 61014,						// スキル 滝川一益
		eCharaMessage_12123 = 61015,						// スキル クزベ
		eCharaMessage_12124 = 61016,						// スキル 片岡植靖
		eCharaMessage_12125 = 61017,						// スキル 城代
		eCharaMessage_12126 = 61018,						// スキル 義元
		eCharaMessage_12127 = 61019,						// スキル まつだいら
		eCharaMessage_12128 = 61020,						// スキル 嫁
		eCharaMessage_12129 = 61021,						// スキル 織田信長
		eCharaMessage_12130 = 61022,						// スキル 和田家助
		eCharaMessage_12131 = 61023,						// スキル 織田
		eCharaMessage_12132 = 61024,						// スキル 今川義元
		eCharaMessage_12133 = 61025,						// スキル 太原
		eCharaMessage_12134 = 61026,						// スキル 武田信玄
		eCharaMessage_12135 = 61027,						// スキル 家康
		eCharaMessage_12136 = 61028,						// スキル 田原
		eCharaMessage_12137 = 61029,						// スキル 岡崎
		eCharaMessage_12138 = 61030,						// スキル 一向門徒
		eCharaMessage_12139 = 61031,						// スキル 雑賀孫市
		eCharaMessage_12140 = 61032,						// スキル 信玄
		eCharaMessage_12141 = 61033,						// スキル 武田
		eCharaMessage_12142 = 61034,						// スキル 長尾
		eCharaMessage_12143 = 61035,						// スキル 山本勘助
		eCharaMessage_12144 = 61036,						// スキル 上杉謙信
		eCharaMessage_12145 = 61037,						// スキル 商人
		eCharaMessage_12146 = 61038,						// スキル 民
		eCharaMessage_12147 = 61039,						// スキル 武士
		eCharaMessage_12148 = 61040,						// スキル 城主
		eCharaMessage_12149 = 61041,						// スキル こくし
		eCharaMessage_12150 = 61042,						// スキル 市
		eCharaMessage_12151 = 61043,						// スキル 能
		eCharaMessage_12152 = 61044,						// スキル 結婚式
		eCharaMessage_12153 = 61045,						// イベント里見
		eCharaMessage_12154 = 61046,						// イベント織田
		eCharaMessage_12155 = 61047,						// イベント本多
		eCharaMessage_12156 = 61048,						// イベント小谷
		eCharaMessage_12157 = 61049,						// イベント上杉
		eCharaMessage_12158 = 61050,						// イベント今川
		eCharaMessage_12159 = 61051,						// イベント伊吹
		eCharaMessage_12160 = 61052,						// イベント徳川
		eCharaMessage_12161 = 61053,						// イベント政宗
		eCharaMessage_12162 = 61054,						// イベント島津
		eCharaMessage_12163 = 61055,						// イベント光秀
		eCharaMessage_12164 = 61056,						// イベント早雲
		eCharaMessage_12165 = 61057,						// イベント猪之助
		eCharaMessage_12166 = 61058,						// イベント明智
		eCharaMessage_12167 = 61059,						// イベント佐竹
		eCharaMessage_12168 = 61060,						// イベント鉄砲
		eCharaMessage_12169 = 61061,						// イベント直政
		eCharaMessage_12170 = 61062,						// イベント武田
		eCharaMessage_12171 = 61063,						// イベント興国
		eCharaMessage_12172 = 61064,						// イベント信玄
		eCharaMessage_12173 = 61065,						// イベント真田幸村
		eCharaMessage_12174 = 61066,						// イベント伊達政宗
		eCharaMessage_12175 = 61067,						// イベント富永
		eCharaMessage_12176 = 61068,						// イベント坂井政
		eCharaMessage_12177 = 61069,						// イベント高坂昌匡
		eCharaMessage_12178 = 61070,						// イベント島本
		eCharaMessage_12179 = 61071,						// イベント那須資之
		eCharaMessage_12180 = 61072,						// イベント狩野
		eCharaMessage_12181 = 61073,						// イベント松永
		eCharaMessage_12182 = 61074,						// イベント服部保光
		eCharaMessage_12183 = 61075,						// イベント伊賀者
		eCharaMessage_12184 = 61076,						// イベント多比良
		eCharaMessage_12185 = 61077,						// イベント根津甚八
		eCharaMessage_12186 = 61078,						// イベント伊達成実
		eCharaMessage_12187 = 61079,						// イベント佐竹義宣
		eCharaMessage_12188 = 61080,						// イベント戸沢
		eCharaMessage_12189 = 61081,						// イベント直義
		eCharaMessage_12190 = 61082,						// イベント助佐忠
		eCharaMessage_12191 = 61083,						// イベント名古屋
		eCharaMessage_12192 = 61084,						// イベント土佐
		eCharaMessage_12193 = 61085,						// イベント伝心和尚
		eCharaMessage_12194 = 61086,						// イベント秋月種実
		eCharaMessage_12195 = 61087,						// イベント左衛門
		eCharaMessage_12196 = 61088,						// イベント小早川
		eCharaMessage_12197 = 61089,						// イベント雑賀孫市
		eCharaMessage_12198 = 61090,						// イベント一向門徒
		eCharaMessage_12199 = 61091,						// イベント鉄砲隊
		eCharaMessage_12200 = 61092,						// イベント逸美
		eCharaMessage_12201 = 61093,						// イベント肥後
		eCharaMessage_12202 = 61094,						// イベント充志
		eCharaMessage_12203 = 61095,						// イベント前田
		eCharaMessage_12204 = 61096,						// イベント淀君
		eCharaMessage_12205 = 61097,						// イベント薄田
		eCharaMessage_12206 = 61098,						// イベント小野
		eCharaMessage_12207 = 61099,						// イベント佐野
		eCharaMessage_12208 = 61100,						// イベント中島
		eCharaMessage_12209 = 61101,						// イベント黄金城
		eCharaMessage_12210 = 61102,						// イベント博多
		eCharaMessage_12211 = 61103,						// イベント羽柴秀吉
		eCharaMessage_12212 = 61104,						// イベント小森
		eCharaMessage_12213 = 61105,						// イベントイナキ
		eCharaMessage_12214 = 61106,						// イベント芝山
		eCharaMessage_12215 = 61107,						// イベント麿
		eCharaMessage_12216 = 61108,						// イベント細川
		eCharaMessage_12217 = 61109,						// イベント山川
		eCharaMessage_12218 = 61110,						// イベント水野
		eCharaMessage_12219 = 61111,						// イベント山本
		eCharaMessage_12220 = 61112,						// イベント杉山
		eCharaMessage_12221 = 61113,						// イベント仲村
		eCharaMessage_12222 = 61114,						// イベント小谷
		eCharaMessage_12223 = 61115,						// イベントみゆき
		eCharaMessage_12224 = 61116,						// イベント西野
		eCharaMessage_12225 = 61117,						// イベント大矢
		eCharaMessage_12226 = 61118,						// イベント横山
		eCharaMessage_12227 = 61119,						// イベント長谷川
		eCharaMessage_12228 = 61120,						// イベント岩見
		eCharaMessage_12229 = 61121,						// イベント中川
		eCharaMessage_12230 = 61122,						// イベント小原
		eCharaMessage_12231 = 61123,						// イベント竹村
		eCharaMessage_12232 = 61124,						// イベント根本
		eCharaMessage_12233 = 61125,						// イベント板倉
		eCharaMessage_12234 = 61126,						// イベント埴生
		eCharaMessage_12235 = 61127,						// イベント小栗
		eCharaMessage_12236 = 61128,						// イベント中川兼満
		eCharaMessage_12237 = 61129,						// イベント源四郎
		eCharaMessage_12238 = 61130,						// イベント淡
		eCharaMessage_12239 = 61131,						// イベント小出
		eCharaMessage_12240 = 61132,						// イベント大久保
		eCharaMessage_12241 = 61133,						// イベント大石
		eCharaMessage_12242 = 61134,						// イベント渡部
		eCharaMessage_12243 = 61135,						// イベント長井
		eCharaMessage_12244 = 61136,						// イベント中野
		eCharaMessage_12245 = 61137,						// イベント鱒川
		eCharaMessage_12246 = 61138,						// イベント住吉
		eCharaMessage_12247 = 61139,						// イベントさとひ
		eCharaMessage_12248 = 61140,						// イベント村上通康
		eCharaMessage_12249 = 61141,						// イベント微塵衆
		eCharaMessage_12250 = 61142,						// イベント中根
		eCharaMessage_12251 = 61143,						// イベント荒殿
		eCharaMessage_12252 = 61144,						// イベントおふじ
		eCharaMessage_12253 = 61145,						// イベント奥方
		eCharaMessage_12254 = 61146,						// イベント山内
		eCharaMessage_12255 = 61147,						// イベントちび
		eCharaMessage_12256 = 61148,						// イベントミソ
		eCharaMessage_12257 = 61149,						// イベント小さな旦那様
		eCharaMessage_12258 = 61150,						// イベント楠木
		eCharaMessage_12259 = 61151,						// イベント明智左馬介
		eCharaMessage_12260 = 61152,						// イベント鞠
		eCharaMessage_12261 = 61153,						// イベント郡上八幡
		eCharaMessage_12262 = 61154,						// イベントひかるちゃん
		eCharaMessage_12263 = 61155,						// イベント戸沢長貞
		eCharaMessage_12264 = 61156,						// イベント北条長綱
		eCharaMessage_12265 = 61157,						// イベント久辻
		eCharaMessage_12266 = 61158,						// イベント前田玄以
		eCharaMessage_12267 = 61159,						// イベント●●
		eCharaMessage_12268 = 61160,						// イベントナツロウ
		eCharaMessage_12269 = 61161,						// イベントのろ
		eCharaMessage_12270 = 61162,						// イベントあの娘
		eCharaMessage_12271 = 61163,						// イベント麻友
		eCharaMessage_12272 = 61164,						// イベント秀偉
		eCharaMessage_12273 = 61165,						// イベント河辺
		eCharaMessage_12274 = 61166,						// イベント三浦義鎮
		eCharaMessage_12275 = 61167,						// イベント三浦義同
		eCharaMessage_12276 = 61168,						// イベントハゲイジン
		eCharaMessage_12277 = 61169,						// イベント高野
		eCharaMessage_12278 = 61170,						// イベントタクヤ
		eCharaMessage_12279 = 61171,						// イベント根孫兵
		eCharaMessage_12280 = 61172,						// イベント滝川一益
		eCharaMessage_12281 = 61173,						// イベント●●
		eCharaMessage_12282 = 61174,						// イベント片岡
		eCharaMessage_12283 = 61175,						// イベント城代
		eCharaMessage_12284 = 61176,						// イベント武家
		eCharaMessage_12285 = 61177,						// イベント信長様
		eCharaMessage_12286 = 61178,						// イベント婆さん
		eCharaMessage_12287 = 61179,						// イベント自治会長
		eCharaMessage_12288 = 61180,
		eCharaMessage_12289 = 61181,
		eCharaMessage_12290 = 61182,
		eCharaMessage_12291 = 61183,
		eCharaMessage_12292 = 61184,
		eCharaMessage_12293 = 61185,
		eCharaMessage_12294 = 61186,
		eCharaMessage_12295 = 61187,
		eCharaMessage_12296 = 61188,
		eCharaMessage_12297 = 61189,
		eCharaMessage_12298 = 61190,
		eCharaMessage_12299 = 61191,
		eCharaMessage_12300 = 61192,
		eCharaMessage_12301 = 61193,
		eCharaMessage_12302 = 61194,
		eCharaMessage_12303 = 61195,
		eCharaMessage_12304 = 61196,
		eCharaMessage_12305 = 61197,
		eCharaMessage_12306 = 61198,
		eCharaMessage_12307 = 61199,
		eCharaMessage_12308 = 61200,
		eCharaMessage_12309 = 61201,
		eCharaMessage_12310 = 61202,
		eCharaMessage_12311 = 61203,
		eCharaMessage_12312 = 61204,
		eCharaMessage_12313 = 61205,
		eCharaMessage_12314 = 61206,
		eCharaMessage_12315 = 61207,
		eCharaMessage_12316 = 61208,
		eCharaMessage_12317 = 61209,
		eCharaMessage_12318 = 61210,
		eCharaMessage_12319 = 61211,
		eCharaMessage_12320 = 61212,
		eCharaMessage_12321 = 61213,
		eCharaMessage_12322 = 61214,
		eCharaMessage_12323 = 61215,
		eCharaMessage_12324 = 61216,
		eCharaMessage_12325 = 61217,
		eCharaMessage_12326 = 61218,
		eCharaMessage_12327 = 61219,
		eCharaMessage_12328 = 61220,
		eCharaMessage_12329 = 61221,
		eCharaMessage_12330 = 61222,
		eCharaMessage_12331 = 61223,
		eCharaMessage_12332 = 61224,
		eCharaMessage_12333 = 61225,
		eCharaMessage_12334 = 61226,
		eCharaMessage_12335 = 61227,
		eCharaMessage_12336 = 61228,
		eCharaMessage_12337 = 61229,
		eCharaMessage_12338 = 61230,
		eCharaMessage_12339 = 61231,
		eCharaMessage_12340 = 61232,
		eCharaMessage_12341 = 61233,
		eCharaMessage_12342 = 61234,
		eCharaMessage_12343 = 61235,
		eCharaMessage_12344 = 61236,
		eCharaMessage_12345 = 61237,
		eCharaMessage_12346 = 61238,
		eCharaMessage_12347 = 61239,
		eCharaMessage_12348 = 61240,
		eCharaMessage_12349 = 61241,
		eCharaMessage_12350 = 61242,
		eCharaMessage_12351 = 61243,
		eCharaMessage_12352 = 61244,
		eCharaMessage_12353 = 61245,
		eCharaMessage_12354 = 61246,
		eCharaMessage_12355 = 61247,
		eCharaMessage_12356 = 61248,
		eCharaMessage_12357 = 61249,
		eCharaMessage_12358 = 61250,
		eCharaMessage_12359 = 61251,
		eCharaMessage_12360 = 61252,
		eCharaMessage_12361 = 61253,
		eCharaMessage_12362 = 61254,
		eCharaMessage_12363 = 61255,
		eCharaMessage_12364 = 61256,
		eCharaMessage_12365 = 61257,
		eCharaMessage_12366 = 61258,
		eCharaMessage_12367 = 61259,
		eCharaMessage_12368 = 61260,
		eCharaMessage_12369 = 61261,
		eCharaMessage_12370 = 61262,
		eCharaMessage_12371 = 61263,
		eCharaMessage_12372 = 61264,
		eCharaMessage_12373 = 61265,
		eCharaMessage_12374 = 61266,
		eCharaMessage_12375 = 61267,
		eCharaMessage_12376 = 61268,
		eCharaMessage_12377 = 61269,
		eCharaMessage_12378 = 61270,
		eCharaMessage_12379 = 61271,
		eCharaMessage_12380 = 61272,
		eCharaMessage_12381 = 61273,
		eCharaMessage_12382 = 61274,
		eCharaMessage_12383 = 61275,
		eCharaMessage_12384 = 61276,
		eCharaMessage_12385 = 61277,
		eCharaMessage_12386 = 61278,
		eCharaMessage_12387 = 61279,
		eCharaMessage_12388 = 61280,
		eCharaMessage_12389 = 61281,
		eCharaMessage_12390 = 61282,
		eCharaMessage_12391 = 61283,
		eCharaMessage_12392 = 61284,
		eCharaMessage_12393 = 61285,
		eCharaMessage_12394 = 61286,
		eCharaMessage_12395 = 61287,
		eCharaMessage_12396 = 61288,
		eCharaMessage_12397 = 61289,
		eCharaMessage_12398 = 61290,
		eCharaMessage_12399 = 61291,
		eCharaMessage_12400 = 61292,
		eCharaMessage_12401 = 61293,
		eCharaMessage_12402 = 61294,
		eCharaMessage_12403 = 61295,
		eCharaMessage_12404 = 61296,
		eCharaMessage_12405 = 61297,
		eCharaMessage_12406 = 61298,
		eCharaMessage_12407 = 61299,
		eCharaMessage_12408 = 61300,
		eCharaMessage_12409 = 61301,
		eCharaMessage_12410 = 61302,
		eCharaMessage_12411 = 61303,
		eCharaMessage_12412 = 61304,
		eCharaMessage_12413 = 61305,
		eCharaMessage_12414 = 61306,
		eCharaMessage_12415 = 61307,
		eCharaMessage_12416 = 61308,
		eCharaMessage_12417 = 61309,
		eCharaMessage_12418 = 61310,
		eCharaMessage_12419 = 61311,
		eCharaMessage_12420 = 61312,
		eCharaMessage_12421 = 61313,
		eCharaMessage_12422 = 61314,
		eCharaMessage_12423 = 61315,
		eCharaMessage_12424 = 61316,
		eCharaMessage_12425 = 61317,
		eCharaMessage_12426 = 61318,
		eCharaMessage_12427 = 61319,
		eCharaMessage_12428 = 61320,
		eCharaMessage_12429 = 61321,
		eCharaMessage_12430 = 61322,
		eCharaMessage_12431 = 61323,
		eCharaMessage_12432 = 61324,
		eCharaMessage_12433 = 61325,
		eCharaMessage_12434 = 61326,
		eCharaMessage_12435 = 61327,
		eCharaMessage_12436 = 61328,
		eCharaMessage_12437 = 61329,
		eCharaMessage_12438 = 61330,
		eCharaMessage_12439 = 61331,
		eCharaMessage_12440 = 61332,
		eCharaMessage_12441 = 61333,
		eCharaMessage_12442 = 61334,
		eCharaMessage_12443 = 61335,
		eCharaMessage_12444 = 61336,
		eCharaMessage_12445 = 61337,
		eCharaMessage_12446 = 61338,
		eCharaMessage_12447 = 61339,
		eCharaMessage_12448 = 61340,
		eCharaMessage_12449 = 61341,
		eCharaMessage_12450 = 61342,
		eCharaMessage_12451 = 61343,
		eCharaMessage_12452 = 61344,
		eCharaMessage_12453 = 61345,
		eCharaMessage_12454 = 61346,
		eCharaMessage_12455 = 61347,
		eCharaMessage_12456 = 61348,
		eCharaMessage_12457 = 61349,
		eCharaMessage_12458 = 61350,
		eCharaMessage_12459 = 61351,
		eCharaMessage_12460 = 61352,
		eCharaMessage_12461 = 61353,
		eCharaMessage_12462 = 61354,
		eCharaMessage_12463 = 61355,
		eCharaMessage_12464 = 61356,
		eCharaMessage_12465 = 61357,
		eCharaMessage_12466 = 61358,
		eCharaMessage_12467 = 61359,
		eCharaMessage_12468 = 61360,
		eCharaMessage_12469 = 61361,
		eCharaMessage_12470 = 61362,
		eCharaMessage_12471 = 61363,
		eCharaMessage_12472 = 61364,
		eCharaMessage_12473 = 61365,
		eCharaMessage_12474 = 61366,
		eCharaMessage_12475 = 61367,
		eCharaMessage_12476 = 61368,
		eCharaMessage_12477 = 61369,
		eCharaMessage_12478 = 61370,
		eCharaMessage_12479 = 61371,
		eCharaMessage_12480 = 61372,
		eCharaMessage_12481 = 61373,
		eCharaMessage_12482 = 61374,
		eCharaMessage_12483 = 61375,
		eCharaMessage_12484 = 61376,
		eCharaMessage_12485 = 61377,
		eCharaMessage_12486 = 61378,
		eCharaMessage_12487 = 61379,
		eCharaMessage_12488 = 61380,
		eCharaMessage_12489 = 61381,
		eCharaMessage_12490 = 61382,
		eCharaMessage_12491 = 61383,
		eCharaMessage_12492 = 61384,
		eCharaMessage_12493 = 61385,
		eCharaMessage_12494 = 61386,
		eCharaMessage_12495 = 61387,
		eCharaMessage_12496 = 61388,
		eCharaMessage_12497 = 61389,
		eCharaMessage_12498 = 61390,
		eCharaMessage_12499 = 61391,
		eCharaMessage_12500 = 61392,
		eCharaMessage_12501 = 61393,
		eCharaMessage_12502 = 61394,
		eCharaMessage_12503 = 61395,
		eCharaMessage_12504 = 61396,
		eCharaMessage_12505 = 61397,
		eCharaMessage_12506 = 61398,
		eCharaMessage_12507 = 61399,
		eCharaMessage_12508 = 61400,
		eCharaMessage_12509 = 61401,
		eCharaMessage_12510 = 61402,
		eCharaMessage_12511 = 61403,
		eCharaMessage_12512 = 61404,
		eCharaMessage_12513 = 61405,
		eCharaMessage_12514 = 61406,
		eCharaMessage_12515 = 61407,
		eCharaMessage_12516 = 61408,
		eCharaMessage_12517 = 61409,
		eCharaMessage_12518 = 61410,
		eCharaMessage_12519 = 61411,
		eCharaMessage_12520 = 61412,
		eCharaMessage_12521 = 61413,
		eCharaMessage_12522 = 61414,
		eCharaMessage_12523 = 61415,
		eCharaMessage_12524 = 61416,
		eCharaMessage_12525 = 61417,
		eCharaMessage_12526 = 61418,
		eCharaMessage_12527 = 61419,
		eCharaMessage_12528 = 61420,
		eCharaMessage_12529 = 61421,
		eCharaMessage_12530 = 61422,
		eCharaMessage_12531 = 61423,
		eCharaMessage_12532 = 61424,
		eCharaMessage_12533 = 61425,
		eCharaMessage_12534 = 61426,
		eCharaMessage_12535 = 61427,
		eCharaMessage_12536 = 61428,
		eCharaMessage_12537 = 61429,
		eCharaMessage_12538 = 61430,
		eCharaMessage_12539 = 61431,
		eCharaMessage_12540 = 61432,
		eCharaMessage_12541 = 61433,
		eCharaMessage_12542 = 61434,
		eCharaMessage_12543 = 61435,
		eCharaMessage_12544 = 61436,
		eCharaMessage_12545 = 61437,
		eCharaMessage_12546 = 61438,
		eCharaMessage_12547 = 61439,
		eCharaMessage_12548 = 61440,
		eCharaMessage_12549 = 61441,
		eCharaMessage_12550 = 61442,
		eCharaMessage_12551 = 61443,
		eCharaMessage_12552 = 61444,
		eCharaMessage_12553 = 61445,
		eCharaMessage_12554 = 61446,
		eCharaMessage_12555 = 61447,
		eCharaMessage_12556 = 61448,
		eCharaMessage_12557 = 61449,
		eCharaMessage_12558 = 61450,
		eCharaMessage_12559 = 61451,
		eCharaMessage_12560 = 61452,
		eCharaMessage_12561 = 61453,
		eCharaMessage_12562 = 61454,
		eCharaMessage_12563 = 61455,
		eCharaMessage_12564 = 61456,
		eCharaMessage_12565 = 61457,
		eCharaMessage_12566 = 61458,
		eCharaMessage_12567 = 61459,
		eCharaMessage_12568 = 61460,
		eCharaMessage_12569 = 61461,
		eCharaMessage_12570 = 61462,
		eCharaMessage_12571 = 61463,
		eCharaMessage_12572 = 61464,
		eCharaMessage_12573 = 61465,
		eCharaMessage_12574 = 61466,
		eCharaMessage_12575 = 61467,
		eCharaMessage_12576 = 61468,
		eCharaMessage_12577 = 61469,
		eCharaMessage_12578 = 61470,
		eCharaMessage_12579 = 61471,
		eCharaMessage_12580 = 61472,
		eCharaMessage_12581 = 61473,
		eCharaMessage_12582 = 61474,
		eCharaMessage_12583 = 61475,
		eCharaMessage_12584 = 61476,
		eCharaMessage_12585 = 61477,
		eCharaMessage_12586 = 61478,
		eCharaMessage_12587 = 61479,
		eCharaMessage_12588 = 61480,
		eCharaMessage_12589 = 61481,
		eCharaMessage_12590 = 61482,
		eCharaMessage_12591 = 61483,
		eCharaMessage_12592 = 61484,
		eCharaMessage_12593 = 61485,
		eCharaMessage_12594 = 61486,
		eCharaMessage_12595 = 61487,
		eCharaMessage_12596 = 61488,
		eCharaMessage_12597 = 61489,
		eCharaMessage_12598 = 61490,
		eCharaMessage_12599 = 61491,
		eCharaMessage_12600 = 61492,
		eCharaMessage_12601 = 61493,
		eCharaMessage_12602 = 61494,
		eCharaMessage_12603 = 61495,
		eCharaMessage_12604 = 61496,
		eCharaMessage_12605 = 61497,
		eCharaMessage_12606 = 61498,
		eCharaMessage_12607 = 61499,
		eCharaMessage_12608 = 61500,
		eCharaMessage_12609 = 61501,
		eCharaMessage_12610 = 61502,
		eCharaMessage_12611 = 61503,
		eCharaMessage_12612 = 61504,
		eCharaMessage_12613 = 61505,
		eCharaMessage_12614 = 61506,
		eCharaMessage_12615 = 61507,
		eCharaMessage_12616 = 61508,
		eCharaMessage_12617 = 61509,
		eCharaMessage_12618 = 61510,
		eCharaMessage_12619 = 61511,
		eCharaMessage_12620 = 61512,
		eCharaMessage_12621 = 61513,
		eCharaMessage_12622 = 61514,
		eCharaMessage_12623 = 61515,
		eCharaMessage_12624 = 61516,
		eCharaMessage_12625 = 61517,
		eCharaMessage_12626 = 61518,
		eCharaMessage_12627 = 61519,
		eCharaMessage_12628 = 61520,
		eCharaMessage_12629 = 61521,
		eCharaMessage_12630 = 61522,
		eCharaMessage_12631 = 61523,
		eCharaMessage_12632 = 61524,
		eCharaMessage_12633 = 61525,
		eCharaMessage_12634 = 61526,
		eCharaMessage_12635 = 61527,
		eCharaMessage_12636 = 61528,
		eCharaMessage_12637 = 61529,
		eCharaMessage_12638 = 61530,
		eCharaMessage_12639 = 61531,
		eCharaMessage_12640 = 61532,
		eCharaMessage_12641 = 61533,
		eCharaMessage_12642 = 61534,
		eCharaMessage_12643 = 61535,
		eCharaMessage_12644 = 61536,
		eCharaMessage_12645 = 61537,
		eCharaMessage_12646 = 61538,
		eCharaMessage_12647 = 61539,
		eCharaMessage_12648 = 61540,
		eCharaMessage_12649 = 61541,
		eCharaMessage_12650 = 61542,
		eCharaMessage_12651 = 61543,
		eCharaMessage_12652 = 61544,
		eCharaMessage_12653 = 61545,
		eCharaMessage_12654 = 61546,
		eCharaMessage_12655 = 61547,
		eCharaMessage_12656 = 61548,
		eCharaMessage_12657 = 61549,
		eCharaMessage_12658 = 61550,
		eCharaMessage_12659 = 61551,
		eCharaMessage_12660 = 61552,
		eCharaMessage_12661 = 61553,
		eCharaMessage_12669 = 61554,
		eCharaMessage_12670 = 61555,
		eCharaMessage_12671 = 61556,
		eCharaMessage_12672 = 61557,
		eCharaMessage_12673 = 61558,
		eCharaMessage_12674 = 61559,
		eCharaMessage_12675 = 61560,
		eCharaMessage_12676 = 61561,
		eCharaMessage_12677 = 61562,
		eCharaMessage_12678 = 61563,
		eCharaMessage_12679 = 61564,
		eCharaMessage_12680 = 61565,
		eCharaMessage_12681 = 61566,
		eCharaMessage_12682 = 61567,
		eCharaMessage_12683 = 61568,
		eCharaMessage_12684 = 61569,
		eCharaMessage_12685 = 61570,
		eCharaMessage_12686 = 61571,
		eCharaMessage_12687 = 61572,
		eCharaMessage_12688 = 61573,
		eCharaMessage_12689 = 61574,
		eCharaMessage_12690 = 61575,
		eCharaMessage_12691 = 61576,
		eCharaMessage_12692 = 61577,
		eCharaMessage_12693 = 61578,
		eCharaMessage_12694 = 61579,
		eCharaMessage_12695 = 61580,
		eCharaMessage_12696 = 61581,
		eCharaMessage_12697 = 61582,
		eCharaMessage_12698 = 61583,
		eCharaMessage_12699 = 61584,
		eCharaMessage_12700 = 61585,
		eCharaMessage_12701 = 61586,
		eCharaMessage_12702 = 61587,
		eCharaMessage_12703 = 61588,
		eCharaMessage_12704 = 61589,
		eCharaMessage_12705 = 61590,
		eCharaMessage_12706 = 61591,
		eCharaMessage_12707 = 61592,
		eCharaMessage_12708 = 61593,
		eCharaMessage_12709 = 61594,
		eCharaMessage_12710 = 61595,
		eCharaMessage_12711 = 61596,
		eCharaMessage_12712 = 61597,
		eCharaMessage_12713 = 61598,
		eCharaMessage_12714 = 61599,
		eCharaMessage_12715 = 61600,
		eCharaMessage_12716 = 61601,
		eCharaMessage_12717 = 61602,
		eCharaMessage_12718 = 61603,
		eCharaMessage_12719 = 61604,
		eCharaMessage_12720 = 61605,
		eCharaMessage_12721 = 61606,
		eCharaMessage_12722 = 61607,
		eCharaMessage_12723 = 61608,
		eCharaMessage_12724 = 61609,
		eCharaMessage_12725 = 61610,
		eCharaMessage_12726 = 61611,
		eCharaMessage_12727 = 61612,
		eCharaMessage_12728 = 61613,
		eCharaMessage_12729 = 61614,
		eCharaMessage_12730 = 61615,
		eCharaMessage_12731 = 61616,
		eCharaMessage_12732 = 61617,
		eCharaMessage_12733 = 61618,
		eCharaMessage_12734 = 61619,
		eCharaMessage_12735 = 61620,
		eCharaMessage_12736 = 61621,
		eCharaMessage_12737 = 61622,
		eCharaMessage_12738 = 61623,
		eCharaMessage_12739 = 61624,
		eCharaMessage_12740 = 61625,
		eCharaMessage_12741 = 61626,
		eCharaMessage_12742 = 61627,
		eCharaMessage_12743 = 61628,
		eCharaMessage_12744 = 61629,
		eCharaMessage_12745 = 61630,
		eCharaMessage_12746 = 61631,
		eCharaMessage_12747 = 61632,
		eCharaMessage_12748 = 61633,
		eCharaMessage_12749 = 61634,
		eCharaMessage_12750 = 61635,
		eCharaMessage_12751 = 61636,
		eCharaMessage_12752 = 61637,
		eCharaMessage_12753 = 61638,
		eCharaMessage_12754 = 61639,
		eCharaMessage_12755 = 61640,
		eCharaMessage_12756 = 61641,
		eCharaMessage_12757 = 61642,
		eCharaMessage_12758 = 61643,
		eCharaMessage_12759 = 61644,
		eCharaMessage_12760 = 61645,
		eCharaMessage_12761 = 61646,
		eCharaMessage_12762 = 61647,
		eCharaMessage_12763 = 61648,
		eCharaMessage_12764 = 61649,
		eCharaMessage_12765 = 61650,
		eCharaMessage_12766 = 61651,
		eCharaMessage_12767 = 61652,
		eCharaMessage_12768 = 61653,
		eCharaMessage_12769 = 61654,
		eCharaMessage_12770 = 61655,
		eCharaMessage_12771 = 61656,
		eCharaMessage_12772 = 61657,
		eCharaMessage_12773 = 61658,
		eCharaMessage_12774 = 61659,
		eCharaMessage_12775 = 61660,
		eCharaMessage_12776 = 61661,
		eCharaMessage_12777 = 61662,
		eCharaMessage_12778 = 61663,
		eCharaMessage_12779 = 61664,
		eCharaMessage_12780 = 61665,
		eCharaMessage_12781 = 61666,
		eCharaMessage_12782 = 61667,
		eCharaMessage_12783 = 61668,
		eCharaMessage_12784 = 61669,
		eCharaMessage_12785 = 61670,
		eCharaMessage_12786 = 61671,
		eCharaMessage_12787 = 61672,
		eCharaMessage_12788 = 61673,
		eCharaMessage_12789 = 61674,
		eCharaMessage_12790 = 61675,
		eCharaMessage_12791 = 61676,
		eCharaMessage_12792 = 61677,
		eCharaMessage_12793 = 61678,
		eCharaMessage_12794 = 61679,
		eCharaMessage_12795 = 61680,
		eCharaMessage_12796 = 61681,
		eCharaMessage_12797 = 61682,
		eCharaMessage_12798 = 61683,
		eCharaMessage_12799 = 61684,
		eCharaMessage_12800 = 61685,
		eCharaMessage_12801 = 61686,
		eCharaMessage_12802 = 61687,
		eCharaMessage_12803 = 61688,
		eCharaMessage_12804 = 61689,
		eCharaMessage_12805 = 61690,
		eCharaMessage_12806 = 61691,
		eCharaMessage_12807 = 61692,
		eCharaMessage_12808 = 61693,
		eCharaMessage_12809 = 61694,
		eCharaMessage_12810 = 61695,
		eCharaMessage_12811 = 61696,
		eCharaMessage_12812 = 61697,
		eCharaMessage_12813 = 61698,
		eCharaMessage_12814 = 61699,
		eCharaMessage_12815 = 61700,
		eCharaMessage_12816 = 61701,
		eCharaMessage_12817 = 61702,
		eCharaMessage_12818 = 61703,
		eCharaMessage_12819 = 61704,
		eCharaMessage_12820 = 61705,
		eCharaMessage_12821 = 61706,
		eCharaMessage_12822 = 61707,
		eCharaMessage_12823 = 61708,
		eCharaMessage_12824 = 61709,
		eCharaMessage_12825 = 61710,
		eCharaMessage_12826 = 61711,
		eCharaMessage_12827 = 61712,
		eCharaMessage_12828 = 61713,
		eCharaMessage_12829 = 61714,
		eCharaMessage_12830 = 61715,
		eCharaMessage_12831 = 61716,
		eCharaMessage_12832 = 61717,
		eCharaMessage_12833 = 61718,
		eCharaMessage_12834 = 61719,
		eCharaMessage_12835 = 61720,
		eCharaMessage_12836 = 61721,
		eCharaMessage_12837 = 61722,
		eCharaMessage_12838 = 61723,
		eCharaMessage_12839 = 61724,
		eCharaMessage_12840 = 61725,
		eCharaMessage_12841 = 61726,
		eCharaMessage_12842 = 61727,
		eCharaMessage_12843 = 61728,
		eCharaMessage_12844 = 61729,
		eCharaMessage_12845 = 61730,
		eCharaMessage_12846 = 61731,
		eCharaMessage_12847 = 61732,
		eCharaMessage_12848 = 61733,
		eCharaMessage_12849 = 61734,
		eCharaMessage_12850 = 61735,
		eCharaMessage_12851 = 61736,
		eCharaMessage_12852 = 61737,
		eCharaMessage_12853 = 61738,
		eCharaMessage_12854 = 61739,
		eCharaMessage_12855 = 61740,
		eCharaMessage_12856 = 61741,
		eCharaMessage_12857 = 61742,
		eCharaMessage_12858 = 61743,
		eCharaMessage_12859 = 61744,
		eCharaMessage_12860 = 61745,
		eCharaMessage_12861 = 61746,
		eCharaMessage_12862 = 61747,
		eCharaMessage_12863 = 61748,
		eCharaMessage_12864 = 61749,
		eCharaMessage_12865 = 61750,
		eCharaMessage_12866 = 61751,
		eCharaMessage_12867 = 61752,
		eCharaMessage_12868 = 61753,
		eCharaMessage_12869 = 61754,
		eCharaMessage_12870 = 61755,
		eCharaMessage_12871 = 61756,
		eCharaMessage_12872 = 61757,
		eCharaMessage_12873 = 61758,
		eCharaMessage_12874 = 61759,
		eCharaMessage_12875 = 61760,
		eCharaMessage_12876 = 61761,
		eCharaMessage_12877 = 61762,
		eCharaMessage_12878 = 61763,
		eCharaMessage_12879 = 61764,
		eCharaMessage_12880 = 61765,
		eCharaMessage_12881 = 61766,
		eCharaMessage_12882 = 61767,
		eCharaMessage_12883 = 61768,
		eCharaMessage_12884 = 61769,
		eCharaMessage_12885 = 61770,
		eCharaMessage_12886 = 61771,
		eCharaMessage_12887 = 61772,
		eCharaMessage_12888 = 61773,
		eCharaMessage_12889 = 61774,
		eCharaMessage_12890 = 61775,
		eCharaMessage_12891 = 61776,
		eCharaMessage_12892 = 61777,
		eCharaMessage_12893 = 61778,
		eCharaMessage_12894 = 61779,
		eCharaMessage_12895 = 61780,
		eCharaMessage_12896 = 61781,
		eCharaMessage_12897 = 61782,
		eCharaMessage_12898 = 61783,
		eCharaMessage_12899 = 61784,
		eCharaMessage_12900 = 61785,
		eCharaMessage_12901 = 61786,
		eCharaMessage_12902 = 61787,
		eCharaMessage_12903 = 61788,
		eCharaMessage_12904 = 61789,
		eCharaMessage_12905 = 61790,
		eCharaMessage_12906 = 61791,
		eCharaMessage_12907 = 61792,
		eCharaMessage_12908 = 61793,
		eCharaMessage_12909 = 61794,
		eCharaMessage_12910 = 61795,
		eCharaMessage_12911 = 61796,
		eCharaMessage_12912 = 61797,
		eCharaMessage_12913 = 61798,
		eCharaMessage_12914 = 61799,
		eCharaMessage_12915 = 61800,
		eCharaMessage_12916 = 61801,
		eCharaMessage_12917 = 61802,
		eCharaMessage_12918 = 61803,
		eCharaMessage_12919 = 61804,
		eCharaMessage_12920 = 61805,
		eCharaMessage_12921 = 61806,
		eCharaMessage_12922 = 61807,
		eCharaMessage_12923 = 61808,
		eCharaMessage_12924 = 61809,
		eCharaMessage_12925 = 61810,
		eCharaMessage_12926 = 61811,
		eCharaMessage_12927 = 61812,
		eCharaMessage_12928 = 61813,
		eCharaMessage_12929 = 61814,
		eCharaMessage_12930 = 61815,
		eCharaMessage_12931 = 61816,
		eCharaMessage_12932 = 61817,
		eCharaMessage_12933 = 61818,
		eCharaMessage_12934 = 61819,
		eCharaMessage_12935 = 61820,
		eCharaMessage_12936 = 61821,
		eCharaMessage_12937 = 61822,
		eCharaMessage_12938 = 61823,
		eCharaMessage_12939 = 61824,
		eCharaMessage_12940 = 61825,
		eCharaMessage_12941 = 61826,
		eCharaMessage_12942 = 61827,
		eCharaMessage_12943 = 61828,
		eCharaMessage_12944 = 61829,
		eCharaMessage_12945 = 61830,
		eCharaMessage_12946 = 61831,
		eCharaMessage_12947 = 61832,
		eCharaMessage_12948 = 61833,
		eCharaMessage_12949 = 61834,
		eCharaMessage_12950 = 61835,
		eCharaMessage_12951 = 61836,
		eCharaMessage_12952 = 61837,
		eCharaMessage_12953 = 61838,
		eCharaMessage_12954 = 61839,
		eCharaMessage_12955 = 61840,
		eCharaMessage_12956 = 61841,
		eCharaMessage_12957 = 61842,
		eCharaMessage_12958 = 61843,
		eCharaMessage_12959 = 61844,
		eCharaMessage_12960 = 61845,
		eCharaMessage_12961 = 61846,
		eCharaMessage_12962 = 61847,
		eCharaMessage_12963 = 61848,
		eCharaMessage_12964 = 61849,
		eCharaMessage_12965 = 61850,
		eCharaMessage_12966 = 61851,
		eCharaMessage_12967 = 61852,
		eCharaMessage_12968 = 61853,
		eCharaMessage_12969 = 61854,
		eCharaMessage_12970 = 61855,
		eCharaMessage_12971 = 61856,
		eCharaMessage_12972 = 61857,
		eCharaMessage_12973 = 61858,
		eCharaMessage_12974 = 61859,
		eCharaMessage_12975 = 61860,
		eCharaMessage_12976 = 61861,
		eCharaMessage_12977 = 61862,
		eCharaMessage_12978 = 61863,
		eCharaMessage_12979 = 61864,
		eCharaMessage_12980 = 61865,
		eCharaMessage_12981 = 61866,
		eCharaMessage_12982 = 61867,
		eCharaMessage_12983 = 61868,
		eCharaMessage_12984 = 61869,
		eCharaMessage_12985 = 61870,
		eCharaMessage_12986 = 61871,
		eCharaMessage_12987 = 61872,
		eCharaMessage_12988 = 61873,
		eCharaMessage_12989 = 61874,
		eCharaMessage_12990 = 61875,
		eCharaMessage_12991 = 61876,
		eCharaMessage_12992 = 61877,
		eCharaMessage_12993 = 61878,
		eCharaMessage_12994 = 61879,
		eCharaMessage_12995 = 61880,
		eCharaMessage_12996 = 61881,
		eCharaMessage_12997 = 61882,
		eCharaMessage_12998 = 61883,
		eCharaMessage_12999 = 61884,
		eCharaMessage_13000 = 61885,
		eCharaMessage_13001 = 61886,
		eCharaMessage_13002 = 61887,
		eCharaMessage_13003 = 61888,
		eCharaMessage_13004 = 61889,
		eCharaMessage_13005 = 61890,
		eCharaMessage_13006 = 61891,
		eCharaMessage_13007 = 61892,
		eCharaMessage_13008 = 61893,
		eCharaMessage_13009 = 61894,
		eCharaMessage_13010 = 61895,
		eCharaMessage_13011 = 61896,
		eCharaMessage_13012 = 61897,
		eCharaMessage_13013 = 61898,
		eCharaMessage_13014 = 61899,
		eCharaMessage_13015 = 61900,
		eCharaMessage_13016 = 61901,
		eCharaMessage_13017 = 61902,
		eCharaMessage_13018 = 61903,
		eCharaMessage_13019 = 61904,
		eCharaMessage_13020 = 61905,
		eCharaMessage_13021 = 61906,
		eCharaMessage_13022 = 61907,
		eCharaMessage_13023 = 61908,
		eCharaMessage_13024 = 61909,
		eCharaMessage_13025 = 61910,
		eCharaMessage_13026 = 61911,
		eCharaMessage_13027 = 61912,
		eCharaMessage_13028 = 61913,
		eCharaMessage_13029 = 61914,
		eCharaMessage_13030 = 61915,
		eCharaMessage_13031 = 61916,
		eCharaMessage_13032 = 61917,
		eCharaMessage_13033 = 61918,
		eCharaMessage_13034 = 61919,
		eCharaMessage_13035 = 61920,
		eCharaMessage_13036 = 61921,
		eCharaMessage_13037 = 61922,
		eCharaMessage_13038 = 61923,
		eCharaMessage_13039 = 61924,
		eCharaMessage_13040 = 61925,
		eCharaMessage_13041 = 61926,
		eCharaMessage_13042 = 61927,
		eCharaMessage_13043 = 61928,
		eCharaMessage_13044 = 61929,
		eCharaMessage_13045 = 61930,
		eCharaMessage_13046 = 61931,
		eCharaMessage_13047 = 61932,
		eCharaMessage_13048 = 61933,
		eCharaMessage_13049 = 61934,
		eCharaMessage_13050 = 61935,
		eCharaMessage_13051 = 61936,
		eCharaMessage_13052 = 61937,
		eCharaMessage_13053 = 61938,
		eCharaMessage_13054 = 61939,
		eCharaMessage_13055 = 61940,
		eCharaMessage_13056 = 61941,
		eCharaMessage_13057 = 61942,
		eCharaMessage_13058 = 61943,
		eCharaMessage_13059 = 61944,
		eCharaMessage_13060 = 61945,
		eCharaMessage_13061 = 61946,
		eCharaMessage_13062 = 61947,
		eCharaMessage_13063 = 61948,
		eCharaMessage_13064 = 61949,
		eCharaMessage_13065 = 61950,
		eCharaMessage_13066 = 61951,
		eCharaMessage_13067 = 61952,
		eCharaMessage_13068 = 61953,
		eCharaMessage_13069 = 61954,
		eCharaMessage_13070 = 61955,
		eCharaMessage_13071 = 61956,
		eCharaMessage_13072 = 61957,
		eCharaMessage_13073 = 61958,
		eCharaMessage_13074 = 61959,
		eCharaMessage_13075 = 61960,
		eCharaMessage_13076 = 61961,
		eCharaMessage_13077 = 61962,
		eCharaMessage_13078 = 61963,
		eCharaMessage_13079 = 61964,
		eCharaMessage_13080 = 61965,
		eCharaMessage_13081 = 61966,
		eCharaMessage_13082 = 61967,
		eCharaMessage_13083 = 61968,
		eCharaMessage_13084 = 61969,
		eCharaMessage_13085 = 61970,
		eCharaMessage_13086 = 61971,
		eCharaMessage_13087 = 61972,
		eCharaMessage_13088 = 61973,
		eCharaMessage_13089 = 61974,
		eCharaMessage_13090 = 61975,
		eCharaMessage_13091 = 61976,
		eCharaMessage_13092 = 61977,
		eCharaMessage_13093 = 61978,
		eCharaMessage_13094 = 61979,
		eCharaMessage_13095 = 61980,
		eCharaMessage_13096 = 61981,
		eCharaMessage_13097 = 61982,
		eCharaMessage_13098 = 61983,
		eCharaMessage_13099 = 61984,
		eCharaMessage_13100 = 61985,
		eCharaMessage_13101 = 61986,
		eCharaMessage_13102 = 61987,
		eCharaMessage_13103 = 61988,
		eCharaMessage_13104 = 61989,
		eCharaMessage_13105 = 61990,
		eCharaMessage_13106 = 61991,
		eCharaMessage_13107 = 61992,
		eCharaMessage_13108 = 61993,
		eCharaMessage_13109 = 61994,
		eCharaMessage_13110 = 61995,
		eCharaMessage_13111 = 61996,
		eCharaMessage_13112 = 61997,
		eCharaMessage_13113 = 61998,
		eCharaMessage_13114 = 61999,
		eCharaMessage_13115 = 62000,
		eCharaMessage_13116 = 62001,
		eCharaMessage_13117 = 62002,
		eCharaMessage_13118 = 62003,
		eCharaMessage_13119 = 62004,
		eCharaMessage_13120 = 62005,
		eCharaMessage_13121 = 62006,
		eCharaMessage_13122 = 62007,
		eCharaMessage_13123 = 62008,
		eCharaMessage_13124 = 62009,
		eCharaMessage_13125 = 62010,
		eCharaMessage_13126 = 62011,
		eCharaMessage_13127 = 62012,
		eCharaMessage_13128 = 62013,
		eCharaMessage_13129 = 62014,
		eCharaMessage_13130 = 62015,
		eCharaMessage_13131 = 62016,
		eCharaMessage_13132 = 62017,
		eCharaMessage_13133 = 62018,
		eCharaMessage_13134 = 62019,
		eCharaMessage_13135 = 62020,
		eCharaMessage_13136 = 62021,
		eCharaMessage_13137 = 62022,
		eCharaMessage_13138 = 62023,
		eCharaMessage_13139 = 62024,
		eCharaMessage_13140 = 62025,
		eCharaMessage_13141 = 62026,
		eCharaMessage_13142 = 62027,
		eCharaMessage_13143 = 62028,
		eCharaMessage_13144 = 62029,
		eCharaMessage_13145 = 62030,
		eCharaMessage_13146 = 62031,
		eCharaMessage_13147 = 62032,
		eCharaMessage_13148 = 62033,
		eCharaMessage_13149 = 62034,
		eCharaMessage_13150 = 62035,
		eCharaMessage_13151 = 62036,
		eCharaMessage_13152 = 62037,
		eCharaMessage_13153 = 62038,
		eCharaMessage_13154 = 62039,
		eCharaMessage_13155 = 62040,
		eCharaMessage_13156 = 62041,
		eCharaMessage_13157 = 62042,
		eCharaMessage_13158 = 62043,
		eCharaMessage_13159 = 62044,
		eCharaMessage_13160 = 62045,
		eCharaMessage_13161 = 62046,
		eCharaMessage_13162 = 62047,
		eCharaMessage_13163 = 62048,
		eCharaMessage_13164 = 62049,
		eCharaMessage_13165 = 62050,
		eCharaMessage_13166 = 62051,
		eCharaMessage_13167 = 62052,
		eCharaMessage_13168 = 62053,
		eCharaMessage_13169 = 62054,
		eCharaMessage_13170 = 62055,
		eCharaMessage_13171 = 62056,
		eCharaMessage_13172 = 62057,
		eCharaMessage_13173 = 62058,
		eCharaMessage_13200 = 62059,
		eCharaMessage_13201 = 62060,
		eCharaMessage_13202 = 62061,
		eCharaMessage_13203 = 62062,
		eCharaMessage_13204 = 62063,
		eCharaMessage_13205 = 62064,
		eCharaMessage_13206 = 62065,
		eCharaMessage_13207 = 62066,
		eCharaMessage_13208 = 62067,
		eCharaMessage_13209 = 62068,
		eCharaMessage_13210 = 62069,
		eCharaMessage_13211 = 62070,
		eCharaMessage_13212 = 62071,
		eCharaMessage_50001 = 62072,
		eCharaMessage_50002 = 62073,
		eCharaMessage_50003 = 62074,
		eCharaMessage_50004 = 62075,
		eCharaMessage_50005 = 62076,
		eCharaMessage_50057 = 62077,
		eCharaMessage_50058 = 62078,
		eCharaMessage_50059 = 62079,
		eCharaMessage_50060 = 62080,
		eCharaMessage_50061 = 62081,
		eCharaMessage_50062 = 62082,
		eCharaMessage_50063 = 62083,
		eCharaMessage_50064 = 62084,
		eCharaMessage_50065 = 62085,
		eCharaMessage_50066 = 62086,
		eCharaMessage_50067 = 62087,
		eCharaMessage_50068 = 62088,
		eCharaMessage_50069 = 62089,
		eCharaMessage_50070 = 62090,
		eCharaMessage_50071 = 62091,
		eCharaMessage_50072 = 62092,
		eCharaMessage_50073 = 62093,
		eCharaMessage_50074 = 62094,
		eCharaMessage_50075 = 62095,
		eCharaMessage_50076 = 62096,
		eCharaMessage_50077 = 62097,
		eCharaMessage_100000 = 62098,
		eCharaMessage_100001 = 62099,
		eCharaMessage_100002 = 62100,
		eCharaMessage_100003 = 62101,
		eCharaMessage_100004 = 62102,
		eCharaMessage_100005 = 62103,
		eCharaMessage_100006 = 62104,
		eCharaMessage_100007 = 62105,
		eCharaMessage_100008 = 62106,
		eCharaMessage_100009 = 62107,
		eCharaMessage_100010 = 62108,
		eCharaMessage_100011 = 62109,
		eCharaMessage_100012 = 62110,
		eCharaMessage_100013 = 62111,
		eCharaMessage_100014 = 62112,
		eCharaMessage_100015 = 62113,
		eCharaMessage_100016 = 62114,
		eCharaMessage_100017 = 62115,
		eCharaMessage_100018 = 62116,
		eCharaMessage_100019 = 62117,
		eCharaMessage_100020 = 62118,
		eCharaMessage_100021 = 62119,
		eCharaMessage_100022 = 62120,
		eCharaMessage_100023 = 62121,
		eCharaMessage_100024 = 62122,
		eCharaMessage_100025 = 62123,
		eCharaMessage_100026 = 62124,
		eCharaMessage_100027 = 62125,
		eCharaMessage_100028 = 62126,
		eCharaMessage_100029 = 62127,
		eCharaMessage_100030 = 62128,
		eCharaMessage_100031 = 62129,
		eCharaMessage_100032 = 62130,
		eCharaMessage_100033 = 62131,
		eCharaMessage_100034 = 62132,
		eCharaMessage_100035 = 62133,
		eCharaMessage_100036 = 62134,
		eCharaMessage_100037 = 62135,
		eCharaMessage_100038 = 62136,
		eCharaMessage_100039 = 62137,
		eCharaMessage_100040 = 62138,
		eCharaMessage_100041 = 62139,
		eCharaMessage_100042 = 62140,
		eCharaMessage_100043 = 62141,
		eCharaMessage_100044 = 62142,
		eCharaMessage_100045 = 62143,
		eCharaMessage_100046 = 62144,
		eCharaMessage_100047 = 62145,
		eCharaMessage_100048 = 62146,
		eCharaMessage_100049 = 62147,
		eCharaMessage_100050 = 62148,
		eCharaMessage_100051 = 62149,
		eCharaMessage_100052 = 62150,
		eCharaMessage_100053 = 62151,
		eCharaMessage_100054 = 62152,
		eCharaMessage_100055 = 62153,
		eCharaMessage_100056 = 62154,
		eCharaMessage_100057 = 62155,
		eCharaMessage_100058 = 62156,
		eCharaMessage_100059 = 62157,
		eCharaMessage_100060 = 62158,
		eCharaMessage_100061 = 62159,
		eCharaMessage_100062 = 62160,
		eCharaMessage_100063 = 62161,
		eCharaMessage_100064 = 62162,
		eCharaMessage_100065 = 62163,
		eCharaMessage_100066 = 62164,
		eCharaMessage_100067 = 62165,
		eCharaMessage_100068 = 62166,
		eCharaMessage_100069 = 62167,
		eCharaMessage_100070 = 62168,
		eCharaMessage_100071 = 62169,
		eCharaMessage_100072 = 62170,
		eCharaMessage_100073 = 62171,
		eCharaMessage_100074 = 62172,
		eCharaMessage_100075 = 62173,
		eCharaMessage_100076 = 62174,
		eCharaMessage_100077 = 62175,
		eCharaMessage_100078 = 62176,
		eCharaMessage_100079 = 62177,
		eCharaMessage_100080 = 62178,
		eCharaMessage_100081 = 62179,
		eCharaMessage_100082 = 62180,
		eCharaMessage_100083 = 62181,
		eCharaMessage_100084 = 62182,
		eCharaMessage_100085 = 62183,
		eCharaMessage_100086 = 62184,
		eCharaMessage_100087 = 62185,
		eCharaMessage_100088 = 62186,
		eCharaMessage_100089 = 62187,
		/// <summary>
		/// Although declared here, these values sit between 50000 and 50039, below the
		/// eCharaMessage block's 60000 range. Only the numbers matter for lookup.
		/// </summary>
		BottomText_ShopTop = 50000,
		BottomText_BattleTop = 50001,
		BottomText_BattleTable = 50002,
		BottomText_BattleUnitSelect = 50003,
		BottomText_UnitEdit = 50004,
		BottomText_CardEnpower = 50005,
		BottomText_CardSale = 50006,
		BottomText_CardTable = 50007,
		BottomText_GachaTop = 50008,
		BottomText_CardGetResult = 50009,
		BottomText_FriendTop = 50010,
		BottomText_FriendTable = 50011,
		BottomText_FriendApprication = 50012,
		BottomText_FriendSearchMenu = 50013,
		BottomText_FriendSearchResult = 50014,
		BottomText_MailRecieve = 50015,
		BottomText_IineHistory = 50016,
		BottomText_OtherTop = 50017,
		BottomText_Profile = 50018,
		BottomText_GameSetting = 50019,
		BottomText_RankingTop = 50020,
		BottomText_RankingTable = 50021,
		BottomText_ShopMeal = 50022,
		BottomText_ShopCommerce = 50023,
		BottomText_ShopDecoration = 50024,
		BottomText_ShopCastle = 50025,
		BottomText_ShopBG = 50026,
		BottomText_ShopJewel = 50027,
		BottomText_SpecialtyTable = 50028,
		BottomText_ShopTrader = 50029,
		BottomText_ShopFriendSelect = 50030,
		BottomText_QuestTable = 50031,
		BottomText_PresentTable = 50032,
		BottomText_CastleTable = 50033,
		BottomText_LordSelect = 50034,
		BottomText_MailReceiveBody = 50035,
		BottomText_MailCreate = 50036,
		BottomText_HelperSelect = 50037,
		BottomText_Search = 50038,
		BottomText_BuildingStore = 50039,
		/// <summary>
		/// Values from 100000 upward are above the 20000 limit in SetMaxCnt, so they never affect
		/// CharaEmissionMessageMax.
		/// </summary>
		SearchText_Detail_Title_Invalid = 100000,
		SearchText_Detail_List = 100001,
		SearchText_Detail_DeckExp = 100002,
		SearchText_Detail_Info = 100003,
		SearchText_Detail_TimeLimit_None = 100004,
		SearchText_Detail_TimeLimit_End = 100005,
		SearchText_Detail_TimeLimit_rest = 100006,
		SearchText_Confirm_Title = 100007,
		SearchText_Confirm_Text = 100008,
		SearchText_List_Title = 100009,
		SearchText_List_Search = 100010,
		SearchText_List_Battle = 100011,
		SearchText_List_End = 100012,
		SearchText_List_Enable = 100013,
		SearchText_List_Num_1 = 100014,
		SearchText_List_Num_2 = 100015,
		SearchText_List_Num_3 = 100016,
		SearchText_List_Num_4 = 100017,
		SearchText_List_Num_5 = 100018,
		SearchText_List_Num_6 = 100019,
		SearchText_List_Num_7 = 100020,
		SearchText_List_Num_8 = 100021,
		SearchText_List_Num_9 = 100022,
		SearchText_List_Num_10 = 100023,
		SearchText_CheckBattle_Confirm_Text = 100024,
		SearchText_CheckBattle_Confirm_Sub = 100025,
		SearchText_CheckBattle_Confirm_Btn_Yes = 100026,
		SearchText_CheckBattle_Confirm_Btn_No = 100027,
		SearchText_Continue_Confirm_Text = 100028,
		SearchText_Continue_Confirm_Sub = 100029,
		SearchText_Cancel_Confirm_Text = 100030,
		SearchText_Cancel_Confirm_Sub = 100031,
		SearchText_ForceClear_Confirm_Text = 100032,
		SearchText_ForceClear_Confirm_Sub = 100033,
		SearchText_LocalPush_Return = 100034,
		SearchText_LocalPush_Battle = 100035,
		SearchText_CardFull = 100036,
		SearchText_Warning_Continue_Text = 100037,
		SearchText_Warning_Continue_Confirm = 100038,
		SearchText_Warning_Continue_CheckBox = 100039,
		SearchText_Warning_End_Text = 100040,
		SearchText_Warning_End_Confirm = 100041,
		SearchText_Warning_End_CheckBox = 100042,
		SearchText_Success_Title_Top = 100043,
		SearchText_Success_Title_Bottom = 100044,
		SearchText_Failed_Title_Top = 100045,
		SearchText_Failed_Title_Bottom = 100046,
		SearchText_Failed_Text = 100047,
		SearchText_GetGachaPoint = 100048,
		SearchText_Tweet = 100049,
		SearchText_Tweet_GetBuilding = 100050,
		SearchText_Tweet_GetBG = 100051,
		SearchText_Tweet_GetEffect = 100052,
		SearchText_Tweet_HashTag = 100053,
		SearchText_Add_Card = 100054,
		SearchText_Add = 100055,
		SearchText_Add_Item = 100056,
		SearchText_Add_End = 100057,
		SearchText_RyoShop_Sub = 100058,
		SearchText_RyoShop_Text = 100059,
		SearchText_Add_Building_Scroll = 100060,
		SearchText_Add_Card_Scroll = 100061,
		SearchText_Open_Title = 100062,
		SearchText_Open_Text = 100063,
		SearchText_Start_Scroll = 100064,
		SearchText_Start_Text1 = 100065,
		SearchText_Start_Text2 = 100066,
		SearchText_Start_Text3 = 100067,
		SearchText_Start_Text4 = 100068,
		SearchText_Start_Text5 = 100069,
		SearchText_Shortening_SubTitle = 100070,
		SearchText_Shortening_Text = 100071,
		SearchText_Success_Continue_Confirm_SubTitle = 100072,
		SearchText_Success_Continue_Confirm_Text = 100073,
		SearchText_Success_Abort_Confirm_SubTitle = 100074,
		SearchText_Success_Abort_Confirm_Text = 100075,
		SearchText_Success_Continue_Confirm_Btn_Yes = 100076,
		SearchText_Success_Continue_Confirm_Btn_No = 100077,
		SearchText_Success_Abort_Confirm_Btn_Yes = 100078,
		SearchText_Success_Abort_Confirm_Btn_No = 100079,
		SearchText_Success_Find_Commander = 100080,
		SearchText_Success_Find_Treasure = 100081,
		SearchText_Success_Find_Both = 100082,
		SearchText_Success_Find_Rice = 100083,
		SearchText_Success_Find_Zeni = 100084,
		SearchText_Success_Find_Ryo = 100085,
		SearchText_Success_Find_CardExp = 100086,
		SearchText_Success_Find_Exp = 100087,
		SearchText_Failed_Revive_Confirm_SubTitle = 100088,
		SearchText_Failed_Revive_Confirm_Text = 100089,
		SearchText_Failed_NotRevive_Confirm_SubTitle = 100090,
		SearchText_Failed_NotRevive_Confirm_Text = 100091,
		SearchText_End_Text = 100092,
		SearchText_End_All_Text = 100093,
		SearchText_End_All_Add_Top = 100094,
		SearchText_End_All_Add_Bottom = 100095,
		SearchText_Tap = 100096,
		SearchText_Failed_End_Text = 100097,
		SearchText_Started_Text = 100098,
		SearchText_Abort_Text = 100099,
		SearchText_Win_Text = 100100,
		SearchText_Network_Error_Retry_Text = 100101,
		SearchText_Network_Error_Retry_SubTitle = 100102,
		SearchText_Reward_Confirm_Btn = 100103,
		BuildingText_InvalidDestroy_Text = 200000,
		BuildingText_InvalidDestroy_SubTitle = 200001,
		BuildingText_LimitOverDestroy_Text = 200002,
		BuildingText_LimitOverDestroy_SubTitle = 200003,
		BuildingText_DestroyNum_Text = 200004,
		BuildingText_DestroyNum_SubTitle = 200005,
		BuildingText_DestroyNum_Collect = 200006,
		BuildingText_InvalidStore_Text = 200007,
		BuildingText_InvalidStore_SubTitle = 200008,
		BuildingText_StoreOver_Text = 200009,
		UseGemText_Friend_Text = 300000,
		UseGemText_Friend_SubTitle = 300001,
		UseGemText_Card_Text = 300002,
		UseGemText_Card_SubTitle = 300003,
		UseGemText_Castle_Text = 300004,
		UseGemText_Castle_SubTitle = 300005,
		UseGemText_Store_Shop_Text = 300006,
		UseGemText_Store_Shop_SubTitle = 300007,
		UseGemText_Store_Castle_Text = 300008,
		UseGemText_Store_Castle_SubTitle = 300009,
		UseGemText_Store_Multi_Text = 300010,
		UseGemText_Store_Multi_SubTitle = 300011,
		UseGemText_Deck_SubTitle = 300012,
		UseGemText_Deck_Text = 300013,
	};
	
	// 変数
	private static string s_DBDir = "xlsDB/";				// 配列表情報ＤＢ。
	/// <summary>
	/// Resource name paired with s_DBDir. This class does not read either one; the caller passes
	/// the loaded text into Load.
	/// </summary>
	private static readonly string s_DBFile = "strings";
	
	// 配列データ表使用クラスインスタンス
	private static Dictionary<int, string> m_strings = new Dictionary<int, string>();
	
	// 選択言語
	private static eLanguage m_Language = eLanguage.Invalid;
	
	// 初回の言語設定済みフラグ
	private static bool m_initOnce = false;

	/// <summary>
	/// ゲーム中のテキストリストを読みこみます
	/// ＊バイナリから読みこみ
	/// </summary>
	/// <param name="text">バイナリデータから取得して読み込むメッセージファイル</param>
	public static void Load( TextAsset text )
	{
		// 初回のみ
		if( !m_initOnce )
		{
			// 端末の言語設定を取得
			switch( Application.systemLanguage )
			{
				// The device language is read only on the first Load of the process, so a later
				// SetLanguage call is not overwritten by reloading the table.
				case SystemLanguage.Japanese:
					SetLanguage( eLanguage.Japanese );
					break;
					
				// Only Japanese and Chinese are detected.
				case SystemLanguage.Chinese:
					SetLanguage( eLanguage.Chinese );
					break;
					
				// Every other system language, including Korean, falls back to English. Korean can
				// only be chosen through an explicit SetLanguage call.
				default:
					SetLanguage( eLanguage.English );
					break;
			}
			
			// Set after the switch so that a second Load call skips the device check even if the
			// language was changed in between.
			m_initOnce = true;
		}

		// UnicodeCSVReader
		UnicodeCSVReader unicodeCSVReader = new UnicodeCSVReader( text );
	
		// CSVリーダーから読み込み
		LoadParam( unicodeCSVReader );
		
		// リーダー解除
		unicodeCSVReader = null;
		
		// メッセージタイプのピッチを判定
		SetMaxCnt();
	}

	/// <summary>
	/// ゲーム中のテキストリストを読みこみます
	/// ＊テキスト文字列から読みこみ
	/// </summary>
	/// <param name="text">Edit_Window用テキスト</param>
	public static void Load( string text )
	{
		// 初回のみ
		if( !m_initOnce )
		{
			// 端末の言語設定を取得
			switch( Application.systemLanguage )
			{
				// Same device-language rule as the TextAsset overload; the two overloads share
				// m_initOnce, so whichever runs first decides.
				case SystemLanguage.Japanese:
					SetLanguage( eLanguage.Japanese );
					break;
					
				case SystemLanguage.Chinese:
					SetLanguage( eLanguage.Chinese );
					break;
					
				default:
					SetLanguage( eLanguage.English );
					break;
			}
			
			// Shared with the other overload, so the language is detected once per process, not
			// once per overload.
			m_initOnce = true;
		}
	
		// UnicodeCSVReader
		UnicodeCSVReader unicodeCSVReader = new UnicodeCSVReader();
		
		// テキストから読み込む
		unicodeCSVReader.textparse( text ) ;
		
		// パラメータを読み込みます
		LoadParam( unicodeCSVReader );
		
		// リーダー解除
		unicodeCSVReader = null;
		
		// メッセージタイプのピッチを判定
		SetMaxCnt();
	}
	
	/// <summary>
	/// パラメータをディクショナリに挿入する
	/// </summary>
	/// <param name="reader">UnicodeCSVReader</param>
	private static void LoadParam(UnicodeCSVReader reader)
	{
		// 辞書を作り直す
		m_strings = new Dictionary<int, string>();

		// 行数取得
		int rowCnt = reader.getRowSize();
		
		// Rows are read from index 0. ROW_START is not applied here, so any comment rows at the
		// top of the CSV are parsed like data rows.
		int rowIndex = 0;
		// Starts at 0, so if the first data row has no ID it gets key 1. Example: IDs 0, 0, 10, 0
		// become keys 1, 2, 10, 11.
		int old_Id = 0;
		
		// m_strings was replaced with a new dictionary just above, so keys from a previous load
		// never survive into this one.
		for( ; rowIndex < rowCnt ; rowIndex++)
		{
			// A nonzero ID resets the running counter. An explicit ID lower than the counter moves
			// numbering backwards, and later rows can then overwrite earlier keys.
			int iID = reader.getInt(rowIndex,(int)GameMessage.eParam.ID);

			if( iID != 0 )
			{
			    // IDが指定されていればその IDを使う
			    old_Id = iID;
			}
			else
			{
			    // ID省略時は直前の IDの次を使う
			    old_Id++;
			}

			// The text column is stored as read, apart from the newline conversion; any tags such
			// as <NAME> stay in place for Get to fill in.
			string str = reader.get(rowIndex,(int)GameMessage.eParam.Str1);
			// The indexer assignment lets a duplicate ID overwrite the earlier row silently
			// instead of throwing, so the last row with a given ID wins.
			m_strings[old_Id] = str.Replace("<br>", "\n");
		}
	}
	
	/// <summary>
	/// メッセージタイプのピッチを判定する
	/// </summary>
	private static void SetMaxCnt()
	{
		// Starts at 10010, so the result is never below that value, even when no loaded key falls
		// in the character range.
		CharaEmissionMessageMax = eID.CharaMessage1001_0000;
		// Dictionary key order is not defined, but the result is a maximum, so the order does not
		// change it.
		foreach( var id in m_strings.Keys )
		{
			// Keeps the largest key in the range 10010 up to 19999. Example: keys 10010, 10743 and
			// 20001 give 10743.
			if( (int)CharaEmissionMessageMax <= id && id < 20000 )
			{
				// The cast can produce a number with no eID name if the CSV holds such a key; that
				// value is still usable as a range bound.
				CharaEmissionMessageMax = (eID)id;
			}
		}
	}
	
	/// <summary>
	/// 表示させる言語を設定する
	/// </summary>
	/// <param name="langID">GameMessage_eLanguageによるenum</param>
	public static void SetLanguage( eLanguage langID )
	{
		// 選択言語選定
		if( m_Language != langID )
		{
			// Only the four named languages are stored. Max, Invalid or any other number leaves
			// m_Language as it was.
			switch(langID)
			{
			// 日本語
			case eLanguage.Japanese:
				m_Language = langID;
				break;
			// 英語
			case eLanguage.English:
				m_Language = langID;
				break;

			// 中国語
			case eLanguage.Chinese:
				m_Language = langID;
				break;

			// 韓国語
			case eLanguage.Korean:
				m_Language = langID;
				break;
			}
		}
	}
	
	/// <summary>
	/// 表示用言語を取得する
	/// </summary>
	/// <returns>表示用言語</returns>
	public static eLanguage GetLanguage() 
	{
		// Returns Invalid until the first Load or SetLanguage call stores a language.
		return m_Language;
	}

	/// <summary>
	/// 現在の登録メッセージ数を取得する
	/// </summary>
	/// <returns>メッセージ数</returns>
	public static int GetCnt() 
	{
		// Counts distinct keys, so rows that overwrote an earlier ID are counted once.
		return m_strings.Count;
	}
	
	/// <summary>
	/// idを指定してメッセージを取得する
	/// </summary>
	/// <param name="strID">メッセージID</param>
	/// <returns>対象メッセージ</returns>
	public static string Get( eID strID ) 
	{
		// A missing ID returns the fixed text "text not found" so that screens still show
		// something. Callers that need to tell the difference should use GetOrNull.
		if(!m_strings.ContainsKey((int)strID))
		{
			return "text not found";
		}
		
		return m_strings[(int)strID];
	}
	
	/// <summary>
	/// Same lookup as Get, but returns null for an ID with no loaded text, so callers can detect a
	/// missing entry.
	/// </summary>
	public static string GetOrNull(eID strID)
	{
		if (!m_strings.ContainsKey((int)strID))
		{
			return null;
		}

		return m_strings[(int)strID];
	}

	/// <summary>
	/// idを指定してメッセージを取得する（キーワーじ一個指定）
	/// </summary>
	/// <param name="strID">メッセージID</param>
 	/// <param name="keyword">置き換えを行うキーワード</param>
    /// <param name="replace">置き換える値</param>
	/// <returns>メッセージ</returns>
	public static string Get(eID strID, eKeyword keyword, string replace)
	{
		// Wraps the single keyword in a dictionary so that all replacement goes through one
		// overload.
		eID useID = strID;
    	var replaces = new Dictionary<eKeyword, string>();
	    replaces.Add( keyword, replace );
	    
		return Get( useID, replaces );
	}
	
	/// <summary>
	/// idを指定してメッセージを取得する(キーワード複数指定)
	/// </summary>
	/// <param name="strID">メッセージID</param>
    /// <param name="replace">置き換えを行うキーワードと置き換える値 </param>
	/// <returns>メッセージ</returns>
	public static string Get(eID strID, Dictionary<eKeyword, string> replace)
	{
		// Unlike Get(eID), this overload uses the indexer directly, so an ID that was not loaded
		// makes it throw KeyNotFoundException instead of returning fallback text.
		string str = m_strings[(int)strID];
		
		// キーワード変換	
		foreach( KeyValuePair<eKeyword, string> replType in replace )
		{
			// Replacements run in the dictionary's order. If a replacement value itself contains a
			// tag that a later entry handles, that tag is also replaced.
			switch( replType.Key )
			{
				// String.Replace replaces every occurrence of the tag. A value of "" removes the
				// tag, and a keyword with no matching tag in the text changes nothing.
				case eKeyword.NAME:
					str = str.Replace(NAME_TAG, replType.Value);
					break;
					
				case eKeyword.NUM1:
					str = str.Replace(NUM1_TAG, replType.Value);
					break;
					
				case eKeyword.NUM2:
					str = str.Replace(NUM2_TAG, replType.Value);
					break;
					
				case eKeyword.NUM3:
					str = str.Replace(NUM3_TAG, replType.Value);
					break;
					
				case eKeyword.STR1:
					str = str.Replace(STR1_TAG, replType.Value);
					break;
					
				case eKeyword.STR2:
					str = str.Replace(STR2_TAG, replType.Value);
					break;
					
				case eKeyword.STR3:
					str = str.Replace(STR3_TAG, replType.Value);
					break;
			}
		}
		
		// Tags without a matching entry in replace are returned unchanged, still in their
		// angle-bracket form.
		return str;
	}


	/// <summary>
	/// Returns the face to show for a character line. IDs outside 10010 up to
	/// CharaEmissionMessageMax get eNormal.
	/// </summary>
	public static CharaMessageParam.eEmission GetExpression(eID strID)
	{
		CharaMessageParam.eEmission ret = CharaMessageParam.eEmission.eNormal;
		// Compares the numbers, not the order of declaration in eID. It relies on SetMaxCnt having
		// run, because before any load CharaEmissionMessageMax is 0 and this range is empty.
		if(strID >= eID.CharaMessage1001_0000 && strID <= CharaEmissionMessageMax)
		{
			// An ID inside the range must also be a key in Expression, because the indexer throws
			// KeyNotFoundException for a missing key. Example: eID 10011 maps to -1, which is cast
			// as it is.
			ret = (CharaMessageParam.eEmission)Expression[strID];
		}
		return ret;
	}
}
