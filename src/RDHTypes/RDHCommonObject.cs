using System;

namespace RDHTypes
{
	//*************************************************
	// 共通データ.
	// 変更要求：なし
	//*************************************************
	/// <summary>
	/// プレイヤー情報
	/// </summary>
	public class Player
	{
		/// <summary>
		///  ID
		/// </summary>
		public int id;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  経験値
		/// </summary>
		public int exp;
		/// <summary>
		///  レベルUPに必要な経験値
		/// </summary>
		public int levelExp;
		/// <summary>
		///  勢力
		/// </summary>
		public int side;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///   最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastCheckedInAt;
		/// <summary>
		///  兵糧
		/// </summary>
		public int food;
		/// <summary>
		///  エリアID
		/// </summary>
		public int latestAreaId;
		/// <summary>
		///  非制限リョウ
		/// </summary>
		public int unlimitedRyo;
		/// <summary>
		///  制限リョウ
		/// </summary>
		public int limitedRyo;
		/// <summary>
		///  リョウ回復日時
		/// </summary>
		public System.Nullable<System.DateTime> ryoLastAddedAt;
		/// <summary>
		///  銭
		/// </summary>
		public int zeni;
		/// <summary>
		///  総移動数
		/// </summary>
		public int totalMovement;
		/// <summary>
		///  交友点
		/// </summary>
		public int friendPoint;
		/// <summary>
		///  ログイン回数
		/// </summary>
		public int loginCount;
		/// <summary>
		///  連続ログイン段数
		/// </summary>
		public int loginStreakCount;
		/// <summary>
		///  お招き番号
		/// </summary>
		public string invitationId;
		/// <summary>
		///  フレンド上限数
		/// </summary>
		public int extraFriendCapacity;
		/// <summary>
		///  支城所持上限
		/// </summary>
		public int extraTownCapacity;
		/// <summary>
		///  デッキ所持上限
		/// </summary>
		public int extraDeckCapacity;
		/// <summary>
		///  資材倉庫の容量
		/// </summary>
		public int extraBldgStorCapacity;
		/// <summary>
		///  武将上限数
		/// </summary>
		public int extraCommanderCapacity;
		/// <summary>
		/// 人気
		/// </summary>
		public int like;
	}
	
	/// <summary>
	/// プロフィール情報
	/// </summary>
	public class FriendWithSpecialities
	{
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  説得フェイズ状態
		/// </summary>
		public int state;
		/// <summary>
		/// 特性ID配列
		/// </summary>
		public int[] specialityIds;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  デッキID
		/// </summary>
		public int[] deck_ids;
		/// <summary>
		///  デッキレベル
		/// </summary>
		public int[] deck_levels;
		/// <summary>
		///  デッキ覚醒カウント数
		/// </summary>
		public int[] deck_break_counts;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// フレンド情報
	/// </summary>
	public class Friendship
	{
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  デッキID
		/// </summary>
		public int[] deck_ids;
		/// <summary>
		///  デッキレベル
		/// </summary>
		public int[] deck_levels;
		/// <summary>
		///  デッキ覚醒カウント数
		/// </summary>
		public int[] deck_break_counts;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
		/// <summary>
		///  支城大将武将ID
		/// </summary>
		public int town_commanderId;
		/// <summary>
		///  説得フェイズ状態
		/// </summary>
		public int state;
		/// <summary>
		/// 支城大将武将レベル
		/// </summary>
		public int town_commanderLevel;
		/// <summary>
		/// 支城大将分け身段階
		/// </summary>
		public int town_commanderBreakCount;
		/// <summary>
		/// Whether this friend has already been given a like. Needed because the JSON key "liked"
		/// must match the field name exactly.
		/// </summary>
		public bool liked;
	}
	
	/// <summary>
	/// 人気ランキング
	/// </summary>
	public class LikeRanking
	{
		/// <summary>
		///  ランキング順位
		/// </summary>
		public int rank;
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  人気
		/// </summary>
		public int like;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  デッキID
		/// </summary>
		public int[] deck_ids;
		/// <summary>
		///  デッキレベル
		/// </summary>
		public int[] deck_levels;
		/// <summary>
		///  デッキ覚醒カウント数
		/// </summary>
		public int[] deck_break_counts;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// 訪問者ランキング
	/// </summary>
	public class VisitorRanking
	{
		/// <summary>
		///  ランキング順位
		/// </summary>
		public int rank;
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  訪問者数
		/// </summary>
		public int visitor;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  デッキID
		/// </summary>
		public int[] deck_ids;
		/// <summary>
		///  デッキレベル
		/// </summary>
		public int[] deck_levels;
		/// <summary>
		///  デッキ覚醒カウント数
		/// </summary>
		public int[] deck_break_counts;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// 踏破情報
	/// </summary>
	public class TrackData
	{
		/// <summary>
		/// Y座標
		/// </summary>
		public int y;
		/// <summary>
		/// X座標
		/// </summary>
		public int x;
	}
	
	/// <summary>
	/// 行動情報
	/// </summary>
	public class ActData
	{
		/// <summary>
		/// アクションID
		/// </summary>
		public int act;
		/// <summary>
		/// アクションパラメータ
		/// </summary>
		public int actParam;
		/// <summary>
		///  デッキカード情報デッキカードID（行動を起こすカード）
		/// </summary>
		public int deckCardId;
		/// <summary>
		/// X座標
		/// </summary>
		public int x;
		/// <summary>
		/// Y座標
		/// </summary>
		public int y;
	}
	
	/// <summary>
	/// 行動結果
	/// </summary>
	public class ActResult
	{
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  行動デッキID
		/// </summary>
		public int deckId;
		/// <summary>
		/// 被ダメージ
		/// </summary>
		public int damage;
		/// <summary>
		/// 体力
		/// </summary>
		public int hp;
		/// <summary>
		/// 残り体力
		/// </summary>
		public int remainHp;
		/// <summary>
		///  ステータス変化
		/// </summary>
		public StatusChange statusChange;
		/// <summary>
		/// ステータス変化ターン
		/// </summary>
		public StatusChangeTurn statusChangeTurn;
	}
	
	/// <summary>
	/// 戦ヒストリ
	/// </summary>
	public class BattleHistory
	{
		/// <summary>
		/// 行動結果（配列）
		/// </summary>
		public ActResult[] results;
		/// <summary>
		/// デッキID
		/// </summary>
		public int deckId;
		/// <summary>
		/// ドロップ情報（配列）
		/// </summary>
		public DropData[] drops;
		/// <summary>
		/// 行動情報
		/// </summary>
		public ActData act;
		/// <summary>
		/// 踏破情報（配列）
		/// </summary>
		public TrackData[] tracks;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  日付（yyyy/MM/ddThh:mm:ss±hh:mm）
		/// </summary>
		public System.DateTime date;
		/// <summary>
		///  メッセージ
		/// </summary>
		public string message;
	}
	
	/// <summary>
	/// 戦エントリ状態
	/// </summary>
	public class EntryStatus
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// 報酬受け取り済みか
		/// </summary>
		public bool rewarded;
		/// <summary>
		/// 結果ステータス
		/// </summary>
		public int result_status;
	}
	
	/// <summary>
	/// 交友ボーナス
	/// </summary>
	public class SocialBonus
	{
		/// <summary>
		/// Each pair holds a count of an action and the friend points it earned. For example,
		/// likeCnt goes with likeFriendPt.
		/// </summary>
		public int likeCnt;
		public int likeFriendPt;
		public int buildCnt;
		public int buildFriendPt;
		public int supportCnt;
		public int supportFriendPt;
		/// <summary>
		/// The dummy* fields map JSON keys of the same names. Renaming any of them drops that value
		/// during parsing.
		/// </summary>
		public int dummyEntryCount;
		public int dummyLevelupRyo;
		public int dummyRewardRyo;
		public int dummyRewardExp;
		public int dummyRewardZeni;
		public int dummyRewardKome;
	}
	
	/// <summary>
	/// 戦闘ユニット情報
	/// </summary>
	public class BattleUnitData
	{
		/// <summary>
		/// 現在体力
		/// </summary>
		public int hp;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		/// 仮プレイヤーレベル
		/// </summary>
		public int playerLv;
		/// <summary>
		/// デッキID
		/// </summary>
		public int deck_id;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		/// 建物タイプ ※攻城戦で有利なユニット固定値-1:城(床) 0:非戦闘員、1:軽弓、2:重装等、3:母子等、4:陰陽等、5:野武、 
		/// </summary>
		public int buildingType;
		/// <summary>
		/// The grid row of the unit. Together with x further down it locates the unit on the battle
		/// map.
		/// </summary>
		public int y;
		/// <summary>
		///  建物データ
		/// </summary>
		public BattleBuildingData buildingData;
		/// <summary>
		/// 勢力 0:無 1;織田、豊臣等 2:徳川、北条等 3,4…
		/// </summary>
		public int side;
		/// <summary>
		///  仮プレイヤー
		/// </summary>
		public bool dummy_player_unit;
		/// <summary>
		///  復活ターン
		/// </summary>
		public int revive_turn;
		/// <summary>
		///  ステータス変化ターン
		/// </summary>
		public StatusChangeTurn statusChangeTurn;
		/// <summary>
		/// One entry per active status change, recording its type, the turns left and who applied
		/// it. Null when the server sends none.
		/// </summary>
		public StatusChangeRecord[] statusChangeRecord;
		/// <summary>
		///  SP
		/// </summary>
		public int sp;
		/// <summary>
		/// The current stat modifiers. Most are float, but several flags are int, so a value such
		/// as 0.5 only survives in the float fields.
		/// </summary>
		public StatusChange statusChange;
		/// <summary>
		/// X座標
		/// </summary>
		public int x;
		/// <summary>
		/// 兵種 0:足軽、1:アサルト、2：ディフェンダー、3:スナイパー、4:ハンター、5:ファイター	
		/// </summary>
		public int job_type;
		/// <summary>
		///  武将名
		/// </summary>
		public string name;
		/// <summary>
		///  覚醒時に回復しなかった体力を記録しておく
		/// </summary>
		public int hp_beforeRecovery;
		/// <summary>
		/// デッキ内カード配列
		/// </summary>
		public BattleUnitCard[] deck_cards;
	}
	
	/// <summary>
	/// 武将データ
	/// </summary>
	public class BattleUnitCard
	{
		/// <summary>
		/// 武将ID
		/// </summary>
		public int cardId;
		/// <summary>
		/// レベル
		/// </summary>
		public int lv;
		/// <summary>
		/// 覚醒回数
		/// </summary>
		public int breakcnt;
	}
	
	/// <summary>
	/// 戦プレイヤー情報
	/// </summary>
	public class BattlePlayerData
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		/// 仮プレイヤー
		/// </summary>
		public bool dummy_player;
		/// <summary>
		/// 支城大将武将
		/// </summary>
		public int[] townCommander;
	}
	
	/// <summary>
	/// 戦情報
	/// </summary>
	public class BattleRegulation
	{
		/// <summary>
		/// Battle settings as sent by the server. The field names are the JSON keys and must not be
		/// renamed.
		/// </summary>
		public int id;
		public int battle_id;
		public string name;
		public string description;
		public string saletext;
		public int type;
		public int rule;
		public int environment;
		public int map_id;
		public int initPosID;
		public int status;
		public int result;
		public int result_reason;
		/// <summary>
		/// The entry window and the battle window are separate pairs of times. The two pairs are
		/// independent values, and nothing here enforces their order.
		/// </summary>
		public System.DateTime start_date;
		public System.DateTime end_date;
		public System.DateTime battle_start_date;
		public System.DateTime battle_end_date;
		public int turn;
		public int turn_max;
		public int turn_time;
		/// <summary>
		/// The east_* and west_* groups below mirror each other, one per side, with the same
		/// meaning for each field.
		/// </summary>
		public int side_first;
		public int lv_min;
		public int lv_max;
		public int count_min;
		public int count_max;
		public int cost;
		public int clan1;
		public int clan2;
		public int east_type;
		public int east_areas;
		public int east_units;
		public int east_unit_max;
		public int east_entries;
		public int east_entries_min;
		public int east_entries_max;
		public int west_type;
		public int west_areas;
		public int west_units;
		public int west_unit_max;
		public int west_entries;
		public int west_entries_min;
		public int west_entries_max;
		/// <summary>
		/// The reward fields that follow are plain amounts or master IDs, with no unit conversion
		/// on the client.
		/// </summary>
		public int card_id;
		public int building_id;
		public int specialities_id;
		public int gacha_ticket_id;
		public int ryo;
		public int zeni;
		public int kome;
		public int exp;
	}
	
	/// <summary>
	/// Stats of the building attached to a battle unit. Null for units that carry no building data.
	/// </summary>
	public class BattleBuildingData
	{
		/// <summary>
		/// The building type ID. Like every field here, the name must stay identical to its JSON
		/// key.
		/// </summary>
		public int typeID;
		public int scoutArea;
		public int dir;
		public int attackType;
		public int soldier;
		/// <summary>
		///  建物名
		/// </summary>
		public string name;
		public int attack;
		public int gridScale;
		public int defence;
		public int intelligence;
		public int range;
	}
	
	/// <summary>
	/// Remaining turns for each status change. The members line up by name with the same members in
	/// StatusChange.
	/// </summary>
	public class StatusChangeTurn
	{
		/// <summary>
		/// 攻増
		/// </summary>
		public int atk;
		/// <summary>
		/// 技増
		/// </summary>
		public int skill;
		/// <summary>
		/// 速増
		/// </summary>
		public int mobility;
		/// <summary>
		/// 治増
		/// </summary>
		public int recovery;
		/// <summary>
		/// 弓増
		/// </summary>
		public int archer;
		/// <summary>
		/// 防増
		/// </summary>
		public int def;
		/// <summary>
		/// 砲増
		/// </summary>
		public int gun;
		/// <summary>
		/// 体増
		/// </summary>
		public int str;
		/// <summary>
		/// 射増
		/// </summary>
		public int range;
		/// <summary>
		/// 馬増
		/// </summary>
		public int horse;
		/// <summary>
		/// 槍増
		/// </summary>
		public int spear;
		/// <summary>
		/// 兵増
		/// </summary>
		public int head;
		/// <summary>
		/// 銃馬増
		/// </summary>
		public int gun_horse;
		/// <summary>
		/// 智増
		/// </summary>
		public int intll;
		/// <summary>
		/// 忍増
		/// </summary>
		public int ninja;
		/// <summary>
		/// 部建増
		/// </summary>
		public int tower;
		/// <summary>
		/// 軍建増
		/// </summary>
		public int tower_def_build;
		/// <summary>
		/// 攻建増
		/// </summary>
		public int tower_atk_build;
		/// <summary>
		/// 耐増
		/// </summary>
		public int tower_damage;
		/// <summary>
		/// 建増
		/// </summary>
		public int tower_build;
		/// <summary>
		/// 糧増
		/// </summary>
		public int food_warehouse;
		/// <summary>
		/// 反撃無効
		/// </summary>
		public int disable_counter;
		/// <summary>
		/// 封技
		/// </summary>
		public int seal_skill;
	}
	
	/// <summary>
	/// A building placed on the battle field, with its position, its health and the player who owns
	/// it.
	/// </summary>
	public class TowerData
	{
		/// <summary>
		/// 行動残りターン
		/// </summary>
		public int buildRemain;
		/// <summary>
		/// 建物種別	5_1=>1 1:天守 2:櫓 3:壁 4:罠
		/// </summary>
		public int kind;
		/// <summary>
		/// フィールド
		/// </summary>
		public int y;
		/// <summary>
		/// フィールド
		/// </summary>
		public int x;
		/// <summary>
		/// hp
		/// </summary>
		public int hp;
		/// <summary>
		/// 最大hp
		/// </summary>
		public int maxhp;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		/// 攻城戦のとき1
		/// </summary>
		public int belonging;
	}
	
	/// <summary>
	/// The loot from one action. Fields that the server leaves out parse as 0.
	/// </summary>
	public class DropData
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		/// カードID
		/// </summary>
		public int cardId;
		/// <summary>
		/// 銭
		/// </summary>
		public int zeni;
		/// <summary>
		/// デッキID
		/// </summary>
		public int deckId;
		/// <summary>
		/// 資材
		/// </summary>
		public int kome;
	}
	
	/// <summary>
	/// Links a stored building instance (id) to its master building (buildingId).
	/// </summary>
	public class BuildingStorageData
	{
		/// <summary>
		/// 建物ID（建物マスターm_id）
		/// </summary>
		public int buildingId;
		/// <summary>
		/// ID
		/// </summary>
		public int id;
	}
	
	
	/// <summary>
	/// The current values of the modifiers. Float members carry rates, while int members act as
	/// counters or flags. Keep the field types as they are so that parsing succeeds.
	/// </summary>
	public class StatusChange
	{
		/// <summary>
		/// 攻
		/// </summary>
		public float atk;
		/// <summary>
		/// 技
		/// </summary>
		public float skill;
		/// <summary>
		/// 速
		/// </summary>
		public float mobility;
		/// <summary>
		/// 治
		/// </summary>
		public float recovery;
		/// <summary>
		/// 弓
		/// </summary>
		public float archer;
		/// <summary>
		/// 防
		/// </summary>
		public float def;
		/// <summary>
		/// 砲
		/// </summary>
		public float gun;
		/// <summary>
		/// 体
		/// </summary>
		public float str;
		/// <summary>
		/// 射
		/// </summary>
		public float range;
		/// <summary>
		/// 馬
		/// </summary>
		public float horse;
		/// <summary>
		/// 槍
		/// </summary>
		public float spear;
		/// <summary>
		/// 兵
		/// </summary>
		public float head;
		/// <summary>
		/// 銃馬
		/// </summary>
		public float gun_horse;
		/// <summary>
		/// 智
		/// </summary>
		public float intll;
		/// <summary>
		/// 忍
		/// </summary>
		public float ninja;
		/// <summary>
		/// 部建増
		/// </summary>
		public float tower;
		/// <summary>
		/// 軍建増
		/// </summary>
		public int tower_def_build;
		/// <summary>
		/// 攻建増
		/// </summary>
		public int tower_atk_build;
		/// <summary>
		/// 耐増
		/// </summary>
		public float tower_damage;
		/// <summary>
		/// 建増
		/// </summary>
		public int tower_build;
		/// <summary>
		/// 糧増
		/// </summary>
		public float food_warehouse;
		/// <summary>
		/// 反撃無効
		/// </summary>
		public int disable_counter;
		/// <summary>
		/// 封技
		/// </summary>
		public int seal_skill;
		/// <summary>
		/// The JSON key names are kept as they stand. Changing either one stops the value from
		/// parsing.
		/// </summary>
		public int doomCnt;
		public int scoutArea;
		/// <summary>
		/// 不意打ち
		/// </summary>
		public int ambush;
		/// <summary>
		/// 計略無効
		/// </summary>
		public int prevent_disable_attack;
		/// <summary>
		/// 奇襲無効
		/// </summary>
		public int prevent_deadly_blow;
		/// <summary>
		/// 反転無効
		/// </summary>
		public int prevent_disable_counter;
		/// <summary>
		/// 技範囲
		/// </summary>
		public int skill_range;
		/// <summary>
		/// 圧殺
		/// </summary>
		public int deadly_blow;
		/// <summary>
		/// 回復無効
		/// </summary>
		public int disable_recovery;
		/// <summary>
		/// 威圧
		/// </summary>
		public int disable_attack;
		/// <summary>
		/// 封技無効
		/// </summary>
		public int prevent_seal_skill;
		/// <summary>
		/// 技範拡
		/// </summary>
		public int skill_area;
	}
	
	/// <summary>
	/// One applied status change. Using deck_id together with user_id identifies who cast it.
	/// </summary>
	public class StatusChangeRecord
	{
		/// <summary>
		/// 変化種別
		/// </summary>
		public int changeType;
		/// <summary>
		/// ターン数
		/// </summary>
		public int turn;
		/// <summary>
		/// 使用者のデッキId
		/// </summary>
		public int deck_id;
		/// <summary>
		/// 使用者のユーザーId
		/// </summary>
		public int user_id;
	}
	
	/// <summary>
	/// One scheduled search. resultData stays null until the server includes a result.
	/// </summary>
	public class SearchScheduleData
	{
		/// <summary>
		///  戦ID
		/// </summary>
		public int battle_id;
		/// <summary>
		/// Null until the search has finished and the server has sent its result.
		/// </summary>
		public SearchResultData resultData;
		/// <summary>
		///  サーチID
		/// </summary>
		public int search_id;
		/// <summary>
		///  デッキID
		/// </summary>
		public int deck_id;
		/// <summary>
		///  戻る時間
		/// </summary>
		public System.DateTime return_time;
		/// <summary>
		///  予約（デフォルト0)
		/// </summary>
		public int count;
	}
	
	/// <summary>
	/// 戦績
	/// </summary>
	public class BattleRecord
	{
		/// <summary>
		/// 勝利数
		/// </summary>
		public int win;
		/// <summary>
		/// 撃破数
		/// </summary>
		public int kill;
		/// <summary>
		/// 足軽隊数
		/// </summary>
		public int count;
		/// <summary>
		/// 奇襲回数
		/// </summary>
		public int skill;
		/// <summary>
		/// 馬廻隊数
		/// </summary>
		public int horseKill;
		/// <summary>
		/// 鉄砲騎馬隊数
		/// </summary>
		public int gunhorseKill;
		/// <summary>
		/// 鉄砲足軽隊数
		/// </summary>
		public int gunKill;
		/// <summary>
		/// 敗北回数
		/// </summary>
		public int lose;
		/// <summary>
		/// 弓隊数
		/// </summary>
		public int archerKill;
		/// <summary>
		/// 物見塔、櫓、上物
		/// </summary>
		public int towerKill;
		/// <summary>
		/// 陰陽師隊数
		/// </summary>
		public int ninjaKill;
		/// <summary>
		/// 親衛隊数
		/// </summary>
		public int spearKill;
		/// <summary>
		/// 建物建設数
		/// </summary>
		public int towerBuild;
	}
	
	/// <summary>
	/// 武将
	/// </summary>
	public class DeckCard
	{
		/// <summary>
		///  武将レベル
		/// </summary>
		public int level;
		/// <summary>
		///  武将経験値
		/// </summary>
		public int exp;
		/// <summary>
		/// 武将ID
		/// </summary>
		public int cardId;
		/// <summary>
		/// 武将覚醒回数
		/// </summary>
		public int break_count;
		/// <summary>
		/// 内政skill1Lv
		/// </summary>
		public int homeSkill1Lv;
		/// <summary>
		/// 内政skill2Lv
		/// </summary>
		public int homeSkill2Lv;
		/// <summary>
		/// バトルskill1Lv
		/// </summary>
		public int battleSkill1Lv;
		/// <summary>
		/// バトルskill2Lv
		/// </summary>
		public int battleSkill2Lv;
		/// <summary>
		/// 加入日（yyyy/MM/ddThh:mm:ss±hh:mm）
		/// </summary>
		public System.DateTime date;
		/// <summary>
		/// Identifies this particular owned card, whereas cardId names the master commander.
		/// Deck.manageIds refers to this value.
		/// </summary>
		public int manageId;
		/// <summary>
		/// 武将が譲渡、売却、分解し不可能なら１（０や空は可）
		/// </summary>
		public int protect;
	}
	
	/// <summary>
	/// 武将レベルアップ情報
	/// </summary>
	public class LvupCommanders
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// 武将ID
		/// </summary>
		public int commander_id;
		/// <summary>
		/// レベル
		/// </summary>
		public int lv;
		/// <summary>
		/// 上昇レベル
		/// </summary>
		public int uplv;
	}
	
	/// <summary>
	/// デッキ
	/// </summary>
	public class Deck
	{
		/// <summary>
		/// The deck's ID on the server.
		/// </summary>
		public int id;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string name;
		/// <summary>
		/// The battle entry state of this deck, taken directly from the server.
		/// </summary>
		public int battle_entry;
		/// <summary>
		/// デッキ内カードID配列
		/// </summary>
		public int[] manageIds;
	}
	
	/// <summary>
	/// Records how far the search went (depth) for a given search_id.
	/// </summary>
	public class SearchHistory
	{
		/// <summary>
		///  サーチID
		/// </summary>
		public int search_id;
		/// <summary>
		///  深さ
		/// </summary>
		public int depth;
	}
	
	/// <summary>
	/// One merchant trade offer, giving its amounts in each currency.
	/// </summary>
	public class Merchant
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// 非制限リョウ
		/// </summary>
		public int ryo;
		/// <summary>
		/// 銭
		/// </summary>
		public int zeni;
		/// <summary>
		/// 資材
		/// </summary>
		public int kome;
	}
	
	/// <summary>
	/// zeni_kome and kome_zeni are floats, so exchange rates with fractions are kept.
	/// </summary>
	public class MerchantData
	{
		/// <summary>
		/// 商人一覧
		/// </summary>
		public Merchant[] merchants;
		/// <summary>
		///  説明
		/// </summary>
		public string description;
		/// <summary>
		///  終了時刻
		/// </summary>
		public System.DateTime endAt;
		/// <summary>
		///  資材から銭
		/// </summary>
		public float zeni_kome;
		/// <summary>
		///  銭から資材
		/// </summary>
		public float kome_zeni;
	}
	
	/// <summary>
	/// The login rewards. Any field the server leaves out defaults to 0, meaning no reward of that
	/// kind.
	/// </summary>
	public class LoginBonus
	{
		/// <summary>
		/// 非制限リョウ
		/// </summary>
		public int ryo;
		/// <summary>
		/// アイテムID
		/// </summary>
		public int itemId;
		/// <summary>
		/// アイテム数
		/// </summary>
		public int itemCnt;
		/// <summary>
		/// 銭
		/// </summary>
		public int zeni;
		/// <summary>
		/// 兵糧
		/// </summary>
		public int food;
		/// <summary>
		/// 武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		/// 交友点
		/// </summary>
		public int friendPoint;
	}
	
	/// <summary>
	/// プレイヤーが持つアイテム情報
	/// </summary>
	public class PlayersItem
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		public int itemId;
		/// <summary>
		/// 個数
		/// </summary>
		public int itemCnt;
	}
	
	/// <summary>
	/// プレゼントボックス
	/// </summary>
	public class PresentBox
	{
		/// <summary>
		/// 種別 (kind) の値: the numbers the present rows (PresentTopCellController) and the
		/// serial code reward window switch on.
		/// </summary>
		public enum eItemKind
		{
			Zeni = 1,
			Kome = 2,
			Ryo = 3,
			FriendPoint = 4,
			Building = 5,
			AddSpeciality = 6,
			Card = 7,
			BG = 9,
			Effect = 10,
		}

		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// 種別
		/// </summary>
		public int kind;
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;
		/// <summary>
		/// アイテムID
		/// </summary>
		public int itemId;
		/// <summary>
		/// 数量
		/// </summary>
		public int amount;
		/// <summary>
		/// 日時
		/// </summary>
		public System.DateTime createdAt;
	}
	
	/// <summary>
	/// One entry of like history. It sits on the same player summary fields as Mail.
	/// </summary>
	public class LikeHistory
	{
		/// <summary>
		/// 支城CD
		/// </summary>
		public int townCd;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  日時
		/// </summary>
		public System.DateTime createdAt;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// メール
	/// </summary>
	public class Mail
	{
		/// <summary>
		///  ID
		/// </summary>
		public int id;
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  既読
		/// </summary>
		public bool isRead;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  日時
		/// </summary>
		public System.DateTime createdAt;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// お知らせ
	/// </summary>
	public class Notice
	{
		/// <summary>
		///  ID
		/// </summary>
		public int id;
		/// <summary>
		///  タイトル
		/// </summary>
		public string title;
		/// <summary>
		///  本文
		/// </summary>
		public string body;
		/// <summary>
		///  既読
		/// </summary>
		public bool isRead;
		/// <summary>
		///  開始時刻
		/// </summary>
		public System.DateTime startAt;
		/// <summary>
		///  終了時刻
		/// </summary>
		public System.DateTime endAt;
		/// <summary>
		/// The reward attached to the notice. Any field that is left out stays 0.
		/// </summary>
		public int ryo;
		public int zeni;
		public int food;
		public int friendPoint;
		public int itemId;
		public int commanderId;
		public int buildingId;
		public int bgId;
		public int effectId;
		public int specialityId;
	}
	
	/// <summary>
	/// 移動ランキング
	/// </summary>
	public class MovementRanking
	{
		/// <summary>
		///  ランキング順位
		/// </summary>
		public int rank;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		/// 大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		/// レベル
		/// </summary>
		public int level;
		/// <summary>
		/// 移動数
		/// </summary>
		public int movement;
		/// <summary>
		/// 大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		/// 大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		/// デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		/// 最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 所在地
		/// </summary>
		public int location;
		/// <summary>
		/// デッキID
		/// </summary>
		public int[] deck_ids;
		/// <summary>
		/// デッキレベル
		/// </summary>
		public int[] deck_levels;
		/// <summary>
		/// デッキ覚醒数
		/// </summary>
		public int[] deck_break_counts;
		/// <summary>
		/// 性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// 特性ランキング
	/// </summary>
	public class SpecialityRanking
	{
		/// <summary>
		///  ランキング順位
		/// </summary>
		public int rank;
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  家宝特性
		/// </summary>
		public int speciality;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  デッキ名称
		/// </summary>
		public string deck_name;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.Nullable<System.DateTime> lastLoginAt;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  所在地
		/// </summary>
		public int location;
		/// <summary>
		///  デッキID
		/// </summary>
		public int[] deck_ids;
		/// <summary>
		///  デッキレベル
		/// </summary>
		public int[] deck_levels;
		/// <summary>
		///  デッキ覚醒カウント数
		/// </summary>
		public int[] deck_break_counts;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// 戦RANKING
	/// </summary>
	public class BattleListRanking
	{
		/// <summary>
		///  ランキング順位
		/// </summary>
		public int rank;
		/// <summary>
		///  プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		///  大将武将ID
		/// </summary>
		public int commanderId;
		/// <summary>
		///  レベル
		/// </summary>
		public int level;
		/// <summary>
		///  大将武将レベル
		/// </summary>
		public int commanderLevel;
		/// <summary>
		///  大将武将覚醒回数
		/// </summary>
		public int commanderBreakCount;
		/// <summary>
		///  名前
		/// </summary>
		public string name;
		/// <summary>
		///  最後にログインした日
		/// </summary>
		public System.DateTime lastLoginAt;
		/// <summary>
		///  戦勝利数
		/// </summary>
		public int point;
		/// <summary>
		///  性別
		/// </summary>
		public int gender;
	}
	
	/// <summary>
	/// ランキング情報
	/// </summary>
	public class BattleRanking
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int playerId;
		/// <summary>
		/// 戦スコア
		/// </summary>
		public int score;
	}
	
	/// <summary>
	/// The totals and per-search values after a search. Both commanders and deckcards are arrays of
	/// DeckCard and may be null.
	/// </summary>
	public class SearchRewardData
	{
		/// <summary>
		/// ポイント総計
		/// </summary>
		public int exp_total;
		/// <summary>
		/// 討伐数
		/// </summary>
		public int count;
		/// <summary>
		/// 兵糧
		/// </summary>
		public int food;
		/// <summary>
		/// Null when the server sends no commanders.
		/// </summary>
		public DeckCard[] commanders;
		/// <summary>
		/// 武将レベル
		/// </summary>
		public int lv;
		/// <summary>
		/// デッキID
		/// </summary>
		public int deck_id;
		/// <summary>
		/// Null when the server sends no deck cards.
		/// </summary>
		public DeckCard[] deckcards;
		/// <summary>
		/// 非制限リョウ総計
		/// </summary>
		public int ryo_total;
		/// <summary>
		/// 銭
		/// </summary>
		public int zeni;
		/// <summary>
		/// ポイント
		/// </summary>
		public int exp;
		/// <summary>
		/// Ties this reward to the search that started it.
		/// </summary>
		public int search_id;
		/// <summary>
		///  ガチャポイント総計
		/// </summary>
		public int gacha_point_total;
		/// <summary>
		/// 獲得建物
		/// </summary>
		public int[] buildingIds;
		/// <summary>
		/// 入手人物画ID
		/// </summary>
		public int[] bgIds;
		/// <summary>
		/// 入手オブジェクトID
		/// </summary>
		public int[] effectIds;
		/// <summary>
		/// ガチャポイント
		/// </summary>
		public int gacha_point;
		/// <summary>
		/// 非制限リョウ
		/// </summary>
		public int ryo;
	}
	
	/// <summary>
	/// The outcome of a single search. Array fields are null, not empty, whenever their key is
	/// absent.
	/// </summary>
	public class SearchResultData
	{
		/// <summary>
		/// 討伐数
		/// </summary>
		public int count;
		/// <summary>
		/// 獲得建物
		/// </summary>
		public int[] buildingIds;
		/// <summary>
		/// 結果ステータス
		/// </summary>
		public int result_status;
		/// <summary>
		/// Matches the search_id in SearchStartData and SearchScheduleData.
		/// </summary>
		public int search_id;
		/// <summary>
		/// 獲得武将ID
		/// </summary>
		public int[] commanderIds;
		/// <summary>
		/// 非制限リョウ
		/// </summary>
		public int ryo;
		/// <summary>
		///  ガチャポイント
		/// </summary>
		public int gacha_point;
		/// <summary>
		/// 武将ポイント
		/// </summary>
		public int exp;
		/// <summary>
		/// Null when the server sends no commanders.
		/// </summary>
		public DeckCard[] commanders;
		/// <summary>
		/// 銭
		/// </summary>
		public int zeni;
		/// <summary>
		/// 入手人物画ID
		/// </summary>
		public int[] bgIds;
		/// <summary>
		/// 資材
		/// </summary>
		public int food;
		/// <summary>
		/// 獲得オブジェクトID
		/// </summary>
		public int[] effectIds;
		/// <summary>
		/// 武将獲得ポイント
		/// </summary>
		public int card_exp;
		/// <summary>
		/// The deck that made the search.
		/// </summary>
		public int deck_id;
	}
	
	/// <summary>
	/// The reply to starting a search. Keep search_id so the later result can be matched to it.
	/// </summary>
	public class SearchStartData
	{
		/// <summary>
		/// The ID that later results refer back to.
		/// </summary>
		public int search_id;
		/// <summary>
		/// デッキID
		/// </summary>
		public int deck_id;
	}
	
	/// <summary>
	/// A purchasable product. productId is a string key, while id is numeric.
	/// </summary>
	public class ShopItem
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// プロダクトID
		/// </summary>
		public string productId;
		/// <summary>
		/// 価格ティア
		/// </summary>
		public int priceTier;
		/// <summary>
		/// 発行数
		/// </summary>
		public int quantity;
		/// <summary>
		/// 値段
		/// </summary>
		public int price;
		/// <summary>
		/// プラットフォーム
		/// </summary>
		public int platform;
		/// <summary>
		/// プロダクト名称
		/// </summary>
		public string name;
	}
	
	/// <summary>
	/// ガチャ情報
	/// </summary>
	public class Gacha
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// 表示ID
		/// </summary>
		public int dispId;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// 説明
		/// </summary>
		public string description;
		/// <summary>
		/// 非制限リョウ
		/// </summary>
		public int ryo;
		/// <summary>
		/// 初回リョウ
		/// </summary>
		public int firstRyo;
		/// <summary>
		/// 交友点
		/// </summary>
		public int friendPoint;
		/// <summary>
		/// チケットID
		/// </summary>
		public int ticketId;
		/// <summary>
		/// The names must match the JSON keys. banner_id uses snake case, unlike its neighbours.
		/// </summary>
		public int actId;
		/// <summary>
		/// Parsed exactly as sent.
		/// </summary>
		public int banner_id;
		/// <summary>
		/// 開始時刻
		/// </summary>
		public System.DateTime startAt;
		/// <summary>
		/// 終了時刻
		/// </summary>
		public System.DateTime endAt;
	}
	
	/// <summary>
	/// 支城情報
	/// </summary>
	public class TownData
	{
		/// <summary>
		/// 支城CD
		/// </summary>
		public int townCd;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// 守りデッキ
		/// </summary>
		public int playersCommanderId;
		/// <summary>
		/// The town layout, passed as a single string. RDHTownVisit.gridData carries the same kind
		/// of value.
		/// </summary>
		public string gridData;
	}
	
	/// <summary>
	/// ガチャ結果
	/// </summary>
	public class GachaResult
	{
		/// <summary>
		///  非制限リョウ
		/// </summary>
		public int ryo;
		/// <summary>
		///  銭
		/// </summary>
		public int zeni;
		/// <summary>
		///  資材
		/// </summary>
		public int kome;
		/// <summary>
		///  アイテムID
		/// </summary>
		public int itemId;
	}
	
	/// <summary>
	/// Carries only the result status of opening a location's treasure box.
	/// </summary>
	public class LocationTreasureBox
	{
		/// <summary>
		/// Parsed from the JSON key of the same name.
		/// </summary>
		public int result_status;
	}
	
	/// <summary>
	/// A value that is tied to a start and an end time. This code does not check that the range is
	/// valid.
	/// </summary>
	public class LimitedTimeParam
	{
		/// <summary>
		/// Valid between start_at and end_at.
		/// </summary>
		public int value;
		public System.DateTime start_at;
		public System.DateTime end_at;
	}
	
	/// <summary>
	/// A player's progress on one mission. id corresponds to MissionData.id.
	/// </summary>
	public class Mission
	{
		/// <summary>
		///  ミッションID
		/// </summary>
		public int id;
		/// <summary>
		///  報酬受け取りステータス
		/// </summary>
		public int reward;
		/// <summary>
		///  達成フラグ
		/// </summary>
		public int clear;
		/// <summary>
		///  外部リンクした。またはしているかのステータス
		/// </summary>
		public int sns_post;
	}
	
	/// <summary>
	/// ミッション定義
	/// </summary>
	public class MissionData
	{
		/// <summary>
		///  ミッションID
		/// </summary>
		public int id;
		/// <summary>
		///  名称
		/// </summary>
		public string name;
		/// <summary>
		///  説明
		/// </summary>
		public string explain;
		/// <summary>
		///  期間限定
		/// </summary>
		public int limited;
		/// <summary>
		///  開始日時
		/// </summary>
		public System.DateTime start_at;
		/// <summary>
		///  終了日時
		/// </summary>
		public System.DateTime end_at;
		/// <summary>
		///  条件パラメータ
		/// </summary>
		public int[] iparams;
		/// <summary>
		///  報酬パラメータ
		/// </summary>
		public int[] reward_params;
	}
}
