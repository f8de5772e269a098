/*
 * Loads a battle skill table from CSV text into a static cache and answers lookups against it.
 * LoadParam turns each non-empty row into an Element, files it in m_DB under its numeric id
 * divided by 1000, and records the id in m_DBKeyList. Get then picks one level by the id's last
 * three digits, and GetByIntelligence picks the highest level an intelligence value reaches. A
 * Load overload must run before any lookup, because both lookups read m_DB without a null check.
 * The other static helpers take one Element or plain values: they count kinds of status change,
 * build StatusChangeRecord lists, turn an area id into a scale, and map packed effect colours to
 * Unity colours.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleSkillParam{
	/// <summary>
	/// Zero-based column positions of the skill CSV. LoadParam casts each member to int and passes
	/// it to the reader, so the member order must match the table's column order exactly. Inserting
	/// or removing a member shifts every later column by one, and the wrong cells are then read
	/// without any error. Column 0 is only tested for emptiness to decide whether a row is read;
	/// the id used as the key comes from column 1. Cells after the last member are never read.
	/// </summary>
	public enum eColumn{
		e_BattleSkillEnum = 0,
		/// <summary>
		/// The numeric skill id, packed as group * 1000 + level in the same way as the eID values.
		/// LoadParam divides it by 1000 to get the m_DB key.
		/// </summary>
		e_BattleSkillEnumValue,
		e_Type,
		e_Name,
		e_Lv,					//	レベル
		e_LvMax,				//	レベル最大値
		e_LvIntelligence,		//	その職業や状態でいられるために必要な知力値
		e_SkillPoint,			//	スキルポイント
		e_TargetType,			//	対象の種別
		e_AttackNum,			//	攻撃回数
		/// <summary>
		/// A zero here is replaced on load by the already normalised e_AttackNum value, so a blank
		/// maximum means "same as the attack count".
		/// </summary>
		e_AttackNumMax,
		e_AttackNumMaxRate,		//	実際に出せる攻撃回数に加算される確率％（追撃回避とは別に計算する乱数(0-100)）
		e_SPMultiAtkID,			//	画面上に出す攻撃回数に表示する値を決めるタイプ
		e_Soldier,				//	発動者の自分の兵数への影響。１未満は割合。1以上は固定値
		e_DamageRate,			//	攻撃力に応じた効果が出る場合に掛ける
		e_PercenageDamageRate,	//	現在兵数に応じた効果が出る場合に掛ける
		e_Attack,				//	攻撃力影響
		e_Diffence,				//	防御力影響
		e_Skill,				//	戦術力影響
		e_Lancer,				//	槍兵影響
		e_Cavalry,				//	騎兵影響
		e_Archer,				//	弓兵影響
		e_Gunner,				//	銃兵影響
		e_Ninja,				//	忍者影響
		e_GunCavalry,			//	騎馬銃影響
		e_Head,					//	本陣影響
		e_Tower,				//	城影響
		e_FoodStorehouse,		//	兵糧庫影響
		e_Range,
		e_Move,
		e_Cure,					//	回復力(割合)
		e_EffectSkillPoint,		//	戦闘後に手に入るスキルポイントの増減
		e_ScoutArea,			//	偵察予約以外による任意上昇場合は使用しない。スキルポイントを消費しての任意上昇値を格納
		/// <summary>
		/// The cell is stored one lower when loaded. A cell of 1 becomes job type value 0, and a
		/// cell of 0 becomes value -1.
		/// </summary>
		e_ChangeJob,			//	変更される兵科
		e_ChangeTurn,			//	職業を変えるターン数
		e_ChangeSRange,			//	スキル範囲の変更値
		e_ChangeSArea,			//	スキル範囲の変更値
		e_Turn,					//	効果持続ターン
		/// <summary>
		/// Ids fall into the blocks of one hundred declared further down (line, cross, X, range,
		/// whole field, horizontal, vertical, queen and cannon). GetScaleFromAreaID turns an id
		/// into a scale from its offset within its block.
		/// </summary>
		e_AreaID,				//	攻撃範囲
		e_SPAreaID, 			//	攻撃範囲追加情報
		e_SkillRange,			//	スキルの範囲
		e_Explanation,			//	説明文
		/// <summary>
		/// Packed cell. Above 100, the quotient by 100 is read as the effect colour and the
		/// remainder as the effect id; see the unpacking in LoadParam. e_DelayEffectID uses the
		/// same packing.
		/// </summary>
		e_EffectID,				//	エフェクト
		e_DelayEffectID,		//	やや遅れて発動するエフェクト
		e_TargetCondition,		//	対象条件
		e_ClanRestriction_1,	//	クラン
		e_ClanRestriction_2,	//	クラン
		/// <summary>
		/// Bitmask cell. Each set bit sits at the position named by an eStateChange member.
		/// </summary>
		e_StateChange,			//	特殊異常
		e_ChangeRate,			//	特殊異常の成功率
		/// <summary>
		/// From here to e_SAreaChangeCancel are twenty cancel columns, each read into its own int
		/// field of Element. Any nonzero value makes IsChangeCancelSkill true and is counted by
		/// GetCnt_ChangeCancelSkill.
		/// </summary>
		e_AttackChangeCancel,
		e_DiffenceChangeCancel,
		e_SkillChangeCancel,
		e_LancerChangeCancel,
		e_CavalryChangeCancel,	
		e_ArcherChangeCancel,	
		e_GunnerChangeCancel,	
		e_NinjaChangeCancel,	
		e_GunCavalryChangeCancel,
		e_RangeChangeCancel,	
		e_MoveChangeCancel,		
		e_CureChangeCancel,		
		e_SealSkillChangeCancel,
		e_DisableCounterChangeCancel,
		e_DisableAttackChangeCancel,
		e_AmbushChangeCancel,
		e_DoomCancel,
		e_DisableRecoveryChangeCancel,
		e_SRangeChangeCancel,
		e_SAreaChangeCancel,
	}
	
	// 効果果種別
	public enum eSkillType{
		/// <summary>
		/// The integer in the e_Type column is cast straight to this enum with no range check. A
		/// cell of 0 reads as None and 8 as Other, and any other number becomes an unnamed value
		/// that still compares by number.
		/// </summary>
		None,				//	なし
		PowerUp,			//	能力アップ
		PowerDown,			//	能力ダウン
		Recovery,			//	回復(HP,SP,兵数等)
		AreaAttack_Bow,		//	範囲攻撃(遠距離攻撃)
		AreaAttack_CloseRange,	//	範囲攻撃(遠距離不可)
		AreaAttack_Gun,		//	範囲攻撃(銃攻撃)
		ContinuousAttack,
		Other,				//	その他(紋を消すなど)
	}
	
	// 効果特殊異常種別
	public enum eStateChange{
		/// <summary>
		/// Each value is a bit position inside m_StateChange, tested as 1 &lt;&lt; value. SealSkill
		/// is bit value 1, DisableCounter 2, DeadlyBlow 4, DisableAttack 8, DoomCnt 16, Ambush 32
		/// and DisableRecovery 64, so a cell of 9 carries SealSkill and DisableAttack. The counters
		/// below test SealSkill, DisableCounter, DisableAttack, DoomCnt and DisableRecovery.
		/// GetRecordsFromSkillParam also tests Ambush. No method here tests DeadlyBlow.
		/// </summary>
		SealSkill,			//	戦術封印
		DisableCounter,		//	反撃無効
		DeadlyBlow,			//	必殺無効
		DisableAttack,		//	アタック無効
		DoomCnt,			//	死のカウントダウン
		Ambush,				//	伏兵待機
		DisableRecovery,	//	回復無効
		Dummy_7,
		Dummy_8,
		Dummy_9,
		Max,
	}
	
	// 対象の種別
	public enum eTargetType	{
		/// <summary>
		/// Cast from the e_TargetType cell in the same way as eSkillType.
		/// GetElemFromCBattleSkillParam sets Player on every element it builds.
		/// </summary>
		All,					//	全てのキャラクター
		Player,					//	自分側のサイド
		Enemy,					//	敵側のサイド
		WithoutOwn,				//	自分以外(攻撃する際のカーソルで使用)
		PlayerWithoutOwn,		//	味方かつ自分以外(攻撃する際のカーソルで使用)
	}
	
	// 効果ステータスの種別
	public enum eStatusChangeType{
		/// <summary>
		/// Single-bit flags, so several can be OR-ed into the IgnoreBit argument of
		/// GetCnt_StatusChange; there a set bit stops that item from being counted. For example,
		/// IgnoreBit = Attack | Move = 0x0401 leaves attack and move changes out of the count. The
		/// SealSkill, DisableCounter, DisableAttack and DisableRecovery state bits have no flag
		/// consulted there, so they cannot be masked; DoomCnt can.
		/// </summary>
		Attack			= 0x0001,
		Diffence		= 0x0002,
		Skill			= 0x0004,
		Lancer			= 0x0008,
		Cavalry			= 0x0010,
		Archer			= 0x0020,
		Gunner			= 0x0040,
		Ninja			= 0x0080,
		GunCavalry		= 0x0100,
		Range			= 0x0200,
		Move			= 0x0400,
		Cure			= 0x0800,
		EffectSkillPoint= 0x1000,
		ScoutArea		= 0x2000,
		ChangeJob		= 0x4000,
		ChangeTurn		= 0x8000,
		ChangeSRange	= 0x10000,
		ChangeSArea		= 0x20000,
		DoomCnt			= 0x40000,
		PreventSealSkill= 0x80000,
		preventDeadlyBlow=0x100000,
	}
	
	/// <summary>
	/// Taken from the hundreds part of a packed effect cell: 305 splits into colour 3 (Green) and
	/// id 5. None (0) is also what unpacking yields for any cell of 100 or less. GetEffectColor
	/// maps the four named colours to RGB.
	/// </summary>
	public enum eEffectColor{
		None = 0,
		Red,
		Yellow,
		Green,
		Blue,
	}
	
	public enum eDispUnitEffect{
		NoDispEffect,
		PowerUp,
		PowerDown,
		UpTolerance,
		DownTolerance,
		CancelState,
		Recovery,
		Attack,
		Absorb,
		ScoutAreaExtend,
		ScoutAreaNarrow,
		UpEffectTurn,
		DownEffectTurn,
		DispSmoke,
	}
	
	/// <summary>
	/// The e_SPMultiAtkID cell is kept as a plain int in m_SPMultiAtkID. The methods here only
	/// store that number and never convert it to this enum.
	/// </summary>
	public enum eSPMultiAtkID{
		None,
		Random,
		Roulette,
		FixedDamagePerHit,	//	一撃ごとの固定ダメージ（結果の並び順に1本の配列で渡す）
	}
	
	/// <summary>
	/// Compared as an int against the SPAreaID argument of GetScaleFromAreaID. Only GridChain (1)
	/// changes the result there, by adding the whole-number distance to the farthest target.
	/// </summary>
	public enum eSPAreaID{
		None,
		GridChain,
	}
	
	public enum eChangeCancelState{
		None,
		Up,
		Down,
		All,
	}
	
	public enum eStatusChangRoughType{
		ParamUp,
		ParamDown,
		ToleranceUp,
		ToleranceDown,
		AbnormalState,
		Max,
	}
	
	/// <summary>
	/// Kinds of status-change record. GetRecord stores the int value of a member as changeType. The
	/// members from Atk (0) to PDeadlyBlow (24) line up by position with the 25 entries of
	/// IconSpriteName, so a valid record type can index that array directly; None (-1) lies below
	/// the array's range. Reordering or inserting members changes the stored record types and
	/// breaks that alignment.
	/// </summary>
	public enum eValueType{
		None = -1,
		Atk = 0,
		Def,
		Move,
		Range,
		Archer,
		Spear,
		Horse,
		Gun,
		Ninja,
		GunHorse,
		Skill,
		Recovery,
		SealSkill,
		DisCounter,
		DisAttack,
		DoomCnt,
		Ambush,
		DisRecovey,
		ScoutArea,
		SkillRange,
		SkillArea,
		PSealSkill,
		PDisCounter,
		PDisAttack,
		PDeadlyBlow,
	}
	
	/// <summary>
	/// Each area shape owns a block of ids. GetScaleFromAreaID takes the offset from the block's
	/// first id and adds 2, so 101 gives scale 2 and 105 gives 6; the cross, X and range blocks
	/// work the same way. An id between blocks, such as 200, matches no block and comes back
	/// unchanged as the scale.
	/// </summary>
	public static readonly int SkillAreaLine_FirstID		= 101;
	public static readonly int SkillAreaLine_FinalID		= 199;
	public static readonly int SkillAreaCross_FirstID		= 201;
	public static readonly int SkillAreaCross_FinalID		= 299;
	public static readonly int SkillAreaX_FirstID			= 301;
	public static readonly int SkillAreaX_FinalID			= 399;
	public static readonly int SkillAreaRange_FirstID		= 401;
	public static readonly int SkillAreaRange_FinalID		= 499;
	/// <summary>
	/// Whole-field selections from 500 to 504. GetScaleFromAreaID gives every id in this range the
	/// fixed scale 5 instead of an offset, and tests this range before the 600 to 999 blocks.
	/// </summary>
	public	static readonly int SkillAllRange_All			= 500;
	public	static readonly int SkillAllRange_Own			= 501;
	public	static readonly int SkillAllRange_Enemy			= 502;
	public	static readonly int SkillAllRange_WithOutOwn	= 503;
	public	static readonly int SkillAllRange_PWithOutOwn	= 504;
	
	public enum eAttackSkillEffectID{
		Area_Fall 						= 1,
		Area_Arrow 						= 2,
		Area_Gun 						= 3,
		Area_3Rush 						= 4,
		Area_ThrustRush 				= 5,
		Area_Burn						= 6,
		Simplex_PenetrateArrow 			= 7,
		Area_Tornado					= 8,
		Area_RiseLine					= 9,
		Area_WaveLine					= 10,
		Area_RiseCross					= 11,
		Area_Cannon						= 12,
		Area_MultiWay					= 13,
		Area_ThunderBolt				= 14,
		Area_MultiShoot_fUnder			= 15,
		Area_Gun_Pincer_fDLUR			= 16,
		Area_Gun_Pincer_fDLDR			= 17,
		Area_Gun_Pincer_fULUR			= 18,
		Area_Gun_Pincer_fFour			= 19,
		Area_Ricochet					= 20,
		Area_FireSnare					= 21,
		Area_Meteor						= 22,
		Area_FireArrows					= 23,
		Area_DimSlash					= 24,
		Area_TidalWave					= 25,
		Area_EarthQuake					= 26,
	}
	
	/// <summary>
	/// Four more shape blocks. Horizontal, vertical and cannon ids use the same offset plus 2, so
	/// 603 gives 4 and 901 gives 2. The queen block adds 3 instead, so 801 gives 3 and 805 gives 7.
	/// </summary>
	public static readonly int SkillAreaHorizontal_FirstID	= 601;
	public static readonly int SkillAreaHorizontal_FinalID	= 699;
	public static readonly int SkillAreaVertical_FirstID	= 701;
	public static readonly int SkillAreaVertical_FinalID	= 799;
	public static readonly int SkillAreaQueen_FirstID		= 801;
	public static readonly int SkillAreaQueen_FinalID		= 899;
	public static readonly int SkillAreaCannon_FirstID		= 901;
	public static readonly int SkillAreaCannon_FinalID		= 999;
	
	public enum ePreventState{
		None,
		Prevent,
		Prevent_End,
	}
	
	public static readonly float WAIT_TIME_PREVENT			= 2.2f;
	public static readonly float WAIT_TIME_PREVENT_END		= 3.2f;
	
	/// <summary>
	/// Status icon sprite names, indexed by position. The order follows eValueType from Atk (0) to
	/// PDeadlyBlow (24), so (int)eValueType picks the icon for that kind of change. The array has
	/// 25 entries and none for eValueType.None. A new eValueType member needs a matching entry at
	/// the same position, or every later icon shifts.
	/// </summary>
	public static readonly string[] IconSpriteName = new string[]
	{
		"UI_battle_stus_atk",				// 攻撃力
		"UI_battle_stus_def",				// 防御力
		"UI_battle_stus_move",				// 移動力
		"UI_battle_stus_range",				// 射程
		"UI_battle_stus_arrow",				// 弓兵
		"UI_battle_stus_spear",				// 槍兵
		"UI_battle_stus_horse",				// 騎兵
		"UI_battle_stus_gun",				// 銃兵
		"UI_battle_stus_syuriken",			// 忍者
		"UI_battle_stus_gunhorse",			// 騎銃兵
		"UI_battle_stus_atkskill",			// 戦術力
		"UI_battle_stus_turnheal",			// 回復
		"UI_battle_stus_skillstop",			// 戦術封印
		"UI_battle_stus_counterstop",		// 反撃無効
		"UI_battle_stus_attackrstop",		// 攻撃無効
		"",	// 必殺無効
		"",	// カウント
		"UI_battle_stus_healstop",			// 回復禁止
		"UI_battle_stus_light",				// 君主の器
		"UI_battle_stus_rangeskill",		// スキル範囲
		"UI_battle_stus_area",				// スキル範囲
		"UI_battle_stus_skillguard",		// 戦術防御
		"UI_battle_stus_counterguard",		// 反撃防御
		"UI_battle_stus_attackrguard",		// 攻撃防御
		"UI_battle_stus_ichigekiguard",		// 必殺防御
	};
	
	public static readonly int DoomCnt_DieNum		= -1;
	public static readonly int DoomCnt_CancelNum	= -2;

	/// <summary>
	/// 各ステータス変化による上昇下降タイプ一覧
	/// </summary>
	public static readonly int[] UPDOWN_TYPE = new int[]{
		0,
		0,
		1,
		1,
		2,
		2,
		2,
		2,
		2,
		2,
		2,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		6,
		1,
		1,
		4,
		4,
		4,
		4,
		};
	
	/// <summary>
	/// 各ステータス変化による大まかな効果タイプ一覧
	/// </summary>
	public static readonly int[] ROUGH_TYPE = new int[]
	{
		0,
		0,
		0,
		0,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		0,
		2,
		2,
		2,
		2,
		2,
		2,
		0,
		0,
		0,
		1,
		1,
		1,
		1,
	};
	
	/// <summary>
	/// One row of the skill table, which is one level of one skill. Instances come from LoadParam
	/// or from GetElemFromCBattleSkillParam. Get and GetByIntelligence return the cached instance
	/// itself, not a copy, so a caller that writes to a field changes what every later lookup sees
	/// until the table is loaded again.
	/// </summary>
	public class Element{
		public	eSkillType				m_Type;						//	種別(eSkillType)
		public	string					m_Name;						//	名前
		public	int						m_Lv;						//	レベル
		public	int						m_LvMax;					//	レベル最大値
		public	int						m_LvIntelligence;			//	その職業や状態でいられるために必要な知力値
		public	int						m_SkillPoint;				//	スキルポイント
		public	eTargetType				m_TargetType;				//	対象の種別
		/// <summary>
		/// LoadParam turns a zero cell into 1, so a loaded element never has 0 here. Elements built
		/// by GetElemFromCBattleSkillParam are not normalised and keep 0.
		/// </summary>
		public	int						m_AttackNum;				//	攻撃回数
		/// <summary>
		/// LoadParam replaces a zero cell with m_AttackNum after that field is normalised. Cells 0
		/// and 0 load as 1 and 1, and cells 3 and 0 load as 3 and 3.
		/// </summary>
		public	int						m_AttackNumMax;				//	攻撃回数最大値
		public	float					m_AttackNumMaxRate;			//	実際に出せる攻撃回数に加算される確率％（追撃回避とは別に計算する乱数(0-100)）
		public	int						m_SPMultiAtkID;				//	画面上に出す攻撃回数に表示する値を決めるタイプ
		public	float					m_Soldier;					//	発動者の自分の兵数への影響。１未満は割合。1以上は固定値
		public	float					m_DamageRate;				//	攻撃力に応じた効果が出る場合に掛ける
		public	float					m_PDamageRate;				//	現在兵数に応じた効果が出る場合に掛ける
		/// <summary>
		/// GetCnt_PowerUpStatus counts this only above 1.0 and GetCnt_PowerDownStatus only below 0.
		/// GetCnt_StatusChange and GetRecordsFromSkillParam count any nonzero value. m_Diffence
		/// follows the same thresholds, so a value such as 0.8 is a change for those two methods
		/// but neither an increase nor a decrease.
		/// </summary>
		public	float					m_Attack;					//	攻撃力
		public	float					m_Diffence;					//	防御力
		/// <summary>
		/// m_Skill through m_GunCavalry are the tolerance values. GetCnt_UpToleranceSkill counts
		/// those below 0, GetCnt_DownToleranceSkill those above 1.0, and
		/// GetCnt_ChangeToleranceSkill any nonzero one. All three return 0 when m_Turn is 0.
		/// m_Skill also produces a Skill record in GetRecordsFromSkillParam.
		/// </summary>
		public	float					m_Skill;					//	戦術力
		public	float					m_Lancer;					//	槍兵
		public	float					m_Cavalry;					//	騎兵
		public	float					m_Archer;					//	弓兵
		public	float					m_Gunner;					//	銃兵
		public	float					m_Ninja;					//	忍者
		public	float					m_GunCavalry;				//	騎馬銃
		public	float					m_Head;						//	本陣
		public	float					m_Tower;					//	城
		public	float					m_FoodStorehouse;			//	兵糧庫
		/// <summary>
		/// m_Range and m_Move count as increases above 0 and as decreases below 0. Unlike m_Attack
		/// and m_Diffence, the increase threshold here is 0, not 1.0.
		/// </summary>
		public	float					m_Range;					//	射程
		public	float					m_Move;						//	移動力
		/// <summary>
		/// Counted as an increase above 0 by GetCnt_PowerUpStatus. GetCnt_PowerDownStatus never
		/// looks at it, so a negative cure adds to neither counter.
		/// </summary>
		public	float					m_Cure;						//	回復力(割合)
		/// <summary>
		/// The counters read this field with no m_Turn check, unlike most other stat fields. A
		/// positive value counts as an increase and a negative one as a decrease, even on a
		/// zero-turn skill.
		/// </summary>
		public	int						m_EffectSkillPoint;			//	戦闘後に手に入るスキルポイントの増減
		public	int						m_ScoutArea;				//	偵察予約以外による任意上昇場合は使用しない。スキルポイントを消費しての任意上昇値を格納
		/// <summary>
		/// Holds the table cell minus one. GetCnt_StatusChange counts a job change whenever this
		/// differs from CardParam.eJobType.eInvalid. GetElemFromCBattleSkillParam leaves it at the
		/// enum default of 0.
		/// </summary>
		public	CardParam.eJobType		m_ChangeJob;				//	変更される兵科
		public	int						m_ChangeTurn;				//	職業を変えるターン数
		public	int						m_ChangeSRange;				//	スキル範囲の変更値
		public	int						m_ChangeSArea;				//	スキル範囲の変更値
		/// <summary>
		/// Zero makes the three tolerance counters and GetRecordsFromSkillParam return nothing, and
		/// it fails every m_Turn &gt; 0 test in the other counters. Every record built from one
		/// element carries this same turn count.
		/// </summary>
		public	int						m_Turn;						//	効果持続ターン(0 持続ターンなし)
		public	int						m_AreaID;					//	攻撃範囲
		public	int						m_SPAreaID;					//	攻撃範囲追加情報
		public	int						m_SkillRange;				//	スキルの範囲
		public	string					m_Explanation;				//	説明文
		/// <summary>
		/// When the packed cell exceeds 100, only the remainder is stored here, so 305 leaves 5. A
		/// cell of 100 or less is kept whole, so 100 stays 100 with colour None.
		/// </summary>
		public	int						m_EffectID;					//	エフェクトID(0:なし)
		public 	eEffectColor			m_EffectColor;				//	エフェクトの色(100で割って異なった場合のみ使用)
		public	int						m_DelayEffectID;			//	やや遅れて発動するエフェクトID
		public 	eEffectColor			m_DelayEffectColor;			//	やや遅れて発動するエフェクトの色
		public	int						m_TargetCondition;			//	対象条件
		/// <summary>
		/// Each Element allocates its own two-slot array, which LoadParam fills from the two clan
		/// columns. GetElemFromCBattleSkillParam replaces it with a fresh array and copies the
		/// values, so a converted element shares no array with its source.
		/// </summary>
		public	CardParam.eFamily[]		m_ClanRestriction = new CardParam.eFamily[2];	//	クラン
		/// <summary>
		/// Bitmask whose bit positions are the eStateChange values, read unchanged from the
		/// e_StateChange cell.
		/// </summary>
		public	int						m_StateChange;				//	特殊異常(ビット演算)
		public	float					m_ChangeRate;				//	特殊異常の成功率
		/// <summary>
		/// LoadParam assigns none of the four Prevent fields, so elements read from the table keep
		/// 0; only GetElemFromCBattleSkillParam fills them. GetCnt_UpToleranceSkill and
		/// GetCnt_ChangeToleranceSkill count each one that is above 0.
		/// </summary>
		public	int						m_PreventSealSkill;
		public	int						m_PreventDisAttack;
		public	int						m_PreventDisCounter;
		public	int						m_PreventDeadlyBlow;
		/// <summary>
		/// Twenty cancel fields, each read from its own column; a nonzero value means the skill
		/// declares that cancel. IsChangeCancelSkill and GetCnt_ChangeCancelSkill read exactly
		/// these twenty fields, so adding one means updating both methods and LoadParam.
		/// </summary>
		public	int						m_AtkCngCancel;
		public	int						m_DefCngCancel;	
		public	int						m_SklCngCancel;
		public	int						m_LanCngCancel;
		public	int						m_CavCngCancel;	
		public	int						m_ArcCngCancel;	
		public	int						m_GunCngCancel;
		public	int						m_NinCngCancel;
		public	int						m_GCaCngCancel;	
		public	int						m_RanCngCancel;	
		public	int						m_MovCngCancel;	
		public	int						m_RecCngCancel;	
		public	int						m_SSkCngCancel;	
		public	int						m_DCtCngCancel;	
		public	int						m_DAkCngCancel;	
		public	int						m_AmbCngCancel;	
		public	int						m_DomCngCancel;	
		public	int						m_DRcCngCancel;
		public	int						m_SRgCngCancel;
		public	int						m_SArCngCancel;
	}
	
	/// <summary>
	/// Skill ids pack a group number and a one-based level as group * 1000 + level. LoadParam keys
	/// m_DB by value / 1000, and Get reads the list position value % 1000 - 1.
	/// eBattleSkill_00025_003 (25003) is therefore group 25, position 2. A new member must use the
	/// same packing, and its table rows must appear in level order.
	/// </summary>
	public enum eID{
		eInvalid		=	-1,
		eBattleSkill_00001_001	=	1001,
		eBattleSkill_00001_002	=	1002,
		eBattleSkill_00001_003	=	1003,
		eBattleSkill_00001_004	=	1004,
		eBattleSkill_00001_005	=	1005,
		eBattleSkill_00002_001	=	2001,
		eBattleSkill_00002_002	=	2002,
		eBattleSkill_00003_001	=	3001,
		eBattleSkill_00003_002	=	3002,
		eBattleSkill_00003_003	=	3003,
		eBattleSkill_00004_001	=	4001,
		eBattleSkill_00004_002	=	4002,
		eBattleSkill_00004_003	=	4003,
		eBattleSkill_00004_004	=	4004,
		eBattleSkill_00005_001	=	5001,
		eBattleSkill_00005_002	=	5002,
		eBattleSkill_00005_003	=	5003,
		eBattleSkill_00005_004	=	5004,
		eBattleSkill_00006_001	=	6001,
		eBattleSkill_00006_002	=	6002,
		eBattleSkill_00006_003	=	6003,
		eBattleSkill_00006_004	=	6004,
		eBattleSkill_00006_005	=	6005,
		eBattleSkill_00006_006	=	6006,
		eBattleSkill_00007_001	=	7001,
		eBattleSkill_00007_002	=	7002,
		eBattleSkill_00008_001	=	8001,
		eBattleSkill_00008_002	=	8002,
		eBattleSkill_00008_003	=	8003,
		eBattleSkill_00008_004	=	8004,
		eBattleSkill_00009_001	=	9001,
		eBattleSkill_00009_002	=	9002,
		eBattleSkill_00009_003	=	9003,
		eBattleSkill_00009_004	=	9004,
		eBattleSkill_00010_001	=	10001,
		eBattleSkill_00010_002	=	10002,
		eBattleSkill_00010_003	=	10003,
		eBattleSkill_00010_004	=	10004,
		eBattleSkill_00010_005	=	10005,
		eBattleSkill_00010_006	=	10006,
		eBattleSkill_00011_001	=	11001,
		eBattleSkill_00012_001	=	12001,
		eBattleSkill_00012_002	=	12002,
		eBattleSkill_00013_001	=	13001,
		eBattleSkill_00013_002	=	13002,
		eBattleSkill_00013_003	=	13003,
		eBattleSkill_00013_004	=	13004,
		eBattleSkill_00013_005	=	13005,
		eBattleSkill_00014_001	=	14001,
		eBattleSkill_00014_002	=	14002,
		eBattleSkill_00014_003	=	14003,
		eBattleSkill_00015_001	=	15001,
		eBattleSkill_00015_002	=	15002,
		eBattleSkill_00015_003	=	15003,
		eBattleSkill_00015_004	=	15004,
		eBattleSkill_00016_001	=	16001,
		eBattleSkill_00016_002	=	16002,
		eBattleSkill_00016_003	=	16003,
		eBattleSkill_00016_004	=	16004,
		eBattleSkill_00016_005	=	16005,
		eBattleSkill_00016_006	=	16006,
		eBattleSkill_00017_001	=	17001,
		eBattleSkill_00018_001	=	18001,
		eBattleSkill_00018_002	=	18002,
		eBattleSkill_00019_001	=	19001,
		eBattleSkill_00019_002	=	19002,
		eBattleSkill_00020_001	=	20001,
		eBattleSkill_00020_002	=	20002,
		eBattleSkill_00021_001	=	21001,
		eBattleSkill_00021_002	=	21002,
		eBattleSkill_00021_003	=	21003,
		eBattleSkill_00021_004	=	21004,
		eBattleSkill_00022_001	=	22001,
		eBattleSkill_00022_002	=	22002,
		eBattleSkill_00023_001	=	23001,
		eBattleSkill_00023_002	=	23002,
		eBattleSkill_00023_003	=	23003,
		eBattleSkill_00023_004	=	23004,
		eBattleSkill_00024_001	=	24001,
		eBattleSkill_00024_002	=	24002,
		eBattleSkill_00024_003	=	24003,
		eBattleSkill_00024_004	=	24004,
		eBattleSkill_00025_001	=	25001,
		eBattleSkill_00025_002	=	25002,
		eBattleSkill_00025_003	=	25003,
		eBattleSkill_00025_004	=	25004,
		eBattleSkill_00025_005	=	25005,
		eBattleSkill_00026_001	=	26001,
		eBattleSkill_00026_002	=	26002,
		eBattleSkill_00026_003	=	26003,
		eBattleSkill_00026_004	=	26004,
		eBattleSkill_00027_001	=	27001,
		eBattleSkill_00027_002	=	27002,
		eBattleSkill_00027_003	=	27003,
		eBattleSkill_00027_004	=	27004,
		eBattleSkill_00028_001	=	28001,
		eBattleSkill_00028_002	=	28002,
		eBattleSkill_00028_003	=	28003,
		eBattleSkill_00028_004	=	28004,
		eBattleSkill_00028_005	=	28005,
		eBattleSkill_00028_006	=	28006,
		eBattleSkill_00028_007	=	28007,
		eBattleSkill_00029_001	=	29001,
		eBattleSkill_00029_002	=	29002,
		eBattleSkill_00029_003	=	29003,
		eBattleSkill_00029_004	=	29004,
		eBattleSkill_00029_005	=	29005,
		eBattleSkill_00029_006	=	29006,
		eBattleSkill_00030_001	=	30001,
		eBattleSkill_00031_001	=	31001,
		eBattleSkill_00031_002	=	31002,
		eBattleSkill_00031_003	=	31003,
		eBattleSkill_00031_004	=	31004,
		eBattleSkill_00032_001	=	32001,
		eBattleSkill_00032_002	=	32002,
		eBattleSkill_00032_003	=	32003,
		eBattleSkill_00032_004	=	32004,
		eBattleSkill_00032_005	=	32005,
		eBattleSkill_00032_006	=	32006,
		eBattleSkill_00033_001	=	33001,
		eBattleSkill_00033_002	=	33002,
		eBattleSkill_00033_003	=	33003,
		eBattleSkill_00033_004	=	33004,
		eBattleSkill_00034_001	=	34001,
		eBattleSkill_00034_002	=	34002,
		eBattleSkill_00034_003	=	34003,
		eBattleSkill_00034_004	=	34004,
		eBattleSkill_00035_001	=	35001,
		eBattleSkill_00035_002	=	35002,
		eBattleSkill_00035_003	=	35003,
		eBattleSkill_00035_004	=	35004,
		eBattleSkill_00035_005	=	35005,
		eBattleSkill_00035_006	=	35006,
		eBattleSkill_00036_001	=	36001,
		eBattleSkill_00036_002	=	36002,
		eBattleSkill_00036_003	=	36003,
		eBattleSkill_00036_004	=	36004,
		eBattleSkill_00037_001	=	37001,
		eBattleSkill_00037_002	=	37002,
		eBattleSkill_00037_003	=	37003,
		eBattleSkill_00037_004	=	37004,
		eBattleSkill_00038_001	=	38001,
		eBattleSkill_00039_001	=	39001,
		eBattleSkill_00039_002	=	39002,
		eBattleSkill_00040_001	=	40001,
		eBattleSkill_00040_002	=	40002,
		eBattleSkill_00040_003	=	40003,
		eBattleSkill_00040_004	=	40004,
		eBattleSkill_00041_001	=	41001,
		eBattleSkill_00041_002	=	41002,
		eBattleSkill_00041_003	=	41003,
		eBattleSkill_00041_004	=	41004,
		eBattleSkill_00042_001	=	42001,
		eBattleSkill_00042_002	=	42002,
		eBattleSkill_00042_003	=	42003,
		eBattleSkill_00042_004	=	42004,
		eBattleSkill_00043_001	=	43001,
		eBattleSkill_00043_002	=	43002,
		eBattleSkill_00043_003	=	43003,
		eBattleSkill_00044_001	=	44001,
		eBattleSkill_00044_002	=	44002,
		eBattleSkill_00044_003	=	44003,
		eBattleSkill_00045_001	=	45001,
		eBattleSkill_00045_002	=	45002,
		eBattleSkill_00045_003	=	45003,
		eBattleSkill_00045_004	=	45004,
		eBattleSkill_00045_005	=	45005,
		eBattleSkill_00045_006	=	45006,
		eBattleSkill_00046_001	=	46001,
		eBattleSkill_00046_002	=	46002,
		eBattleSkill_00046_003	=	46003,
		eBattleSkill_00046_004	=	46004,
		eBattleSkill_00046_005	=	46005,
		eBattleSkill_00046_006	=	46006,
		eBattleSkill_00047_001	=	47001,
		eBattleSkill_00047_002	=	47002,
		eBattleSkill_00047_003	=	47003,
		eBattleSkill_00047_004	=	47004,
		eBattleSkill_00048_001	=	48001,
		eBattleSkill_00048_002	=	48002,
		eBattleSkill_00048_003	=	48003,
		eBattleSkill_00048_004	=	48004,
		eBattleSkill_00048_005	=	48005,
		eBattleSkill_00048_006	=	48006,
		eBattleSkill_00050_001	=	50001,
		eBattleSkill_00050_002	=	50002,
		eBattleSkill_00050_003	=	50003,
		eBattleSkill_00050_004	=	50004,
		eBattleSkill_00050_005	=	50005,
		eBattleSkill_00051_001	=	51001,
		eBattleSkill_00051_002	=	51002,
		eBattleSkill_00051_003	=	51003,
		eBattleSkill_00051_004	=	51004,
		eBattleSkill_00052_001	=	52001,
		eBattleSkill_00052_002	=	52002,
		eBattleSkill_00052_003	=	52003,
		eBattleSkill_00052_004	=	52004,
		eBattleSkill_00053_001	=	53001,
		eBattleSkill_00054_001	=	54001,
		eBattleSkill_00055_001	=	55001,
		eBattleSkill_00055_002	=	55002,
		eBattleSkill_00055_003	=	55003,
		eBattleSkill_00055_004	=	55004,
		eBattleSkill_00056_001	=	56001,
		eBattleSkill_00056_002	=	56002,
		eBattleSkill_00056_003	=	56003,
		eBattleSkill_00056_004	=	56004,
		eBattleSkill_00061_001	=	61001,
		eBattleSkill_00061_002	=	61002,
		eBattleSkill_00061_003	=	61003,
		eBattleSkill_00064_001	=	64001,
		eBattleSkill_00064_002	=	64002,
		eBattleSkill_00064_003	=	64003,
		eBattleSkill_00064_004	=	64004,
		eBattleSkill_00065_001	=	65001,
		eBattleSkill_00065_002	=	65002,
		eBattleSkill_00065_003	=	65003,
		eBattleSkill_00065_004	=	65004,
		eBattleSkill_00065_005	=	65005,
		eBattleSkill_00066_001	=	66001,
		eBattleSkill_00066_002	=	66002,
		eBattleSkill_00066_003	=	66003,
		eBattleSkill_00066_004	=	66004,
		eBattleSkill_00066_005	=	66005,
		eBattleSkill_00066_006	=	66006,
		eBattleSkill_00066_007	=	66007,
		eBattleSkill_00067_001	=	67001,
		eBattleSkill_00067_002	=	67002,
		eBattleSkill_00068_001	=	68001,
		eBattleSkill_00068_002	=	68002,
		eBattleSkill_00068_003	=	68003,
		eBattleSkill_00068_004	=	68004,
		eBattleSkill_00069_001	=	69001,
		eBattleSkill_00069_002	=	69002,
		eBattleSkill_00069_003	=	69003,
		eBattleSkill_00069_004	=	69004,
		eBattleSkill_00070_001	=	70001,
		eBattleSkill_00070_002	=	70002,
		eBattleSkill_00071_001	=	71001,
		eBattleSkill_00071_002	=	71002,
		eBattleSkill_00071_003	=	71003,
		eBattleSkill_00071_004	=	71004,
		eBattleSkill_00071_005	=	71005,
		eBattleSkill_00071_006	=	71006,
		eBattleSkill_00072_001	=	72001,
		eBattleSkill_00072_002	=	72002,
		eBattleSkill_00072_003	=	72003,
		eBattleSkill_00072_004	=	72004,
		eBattleSkill_00073_001	=	73001,
		eBattleSkill_00073_002	=	73002,
		eBattleSkill_00073_003	=	73003,
		eBattleSkill_00073_004	=	73004,
		eBattleSkill_00074_001	=	74001,
		eBattleSkill_00074_002	=	74002,
		eBattleSkill_00074_003	=	74003,
		eBattleSkill_00074_004	=	74004,
		eBattleSkill_00075_001	=	75001,
		eBattleSkill_00075_002	=	75002,
		eBattleSkill_00075_003	=	75003,
		eBattleSkill_00075_004	=	75004,
		eBattleSkill_00076_001	=	76001,
		eBattleSkill_00076_002	=	76002,
		eBattleSkill_00077_001	=	77001,
		eBattleSkill_00077_002	=	77002,
		eBattleSkill_00078_001	=	78001,
		eBattleSkill_00078_002	=	78002,
		eBattleSkill_00078_003	=	78003,
		eBattleSkill_00078_004	=	78004,
		eBattleSkill_00079_001	=	79001,
		eBattleSkill_00079_002	=	79002,
		eBattleSkill_00079_003	=	79003,
		eBattleSkill_00079_004	=	79004,
		eBattleSkill_00080_001	=	80001,
		eBattleSkill_00080_002	=	80002,
		eBattleSkill_00081_001	=	81001,
		eBattleSkill_00081_002	=	81002,
		eBattleSkill_00082_001	=	82001,
		eBattleSkill_00082_002	=	82002,
		eBattleSkill_00082_003	=	82003,
		eBattleSkill_00082_004	=	82004,
		eBattleSkill_00082_005	=	82005,
		eBattleSkill_00082_006	=	82006,
		eBattleSkill_00083_001	=	83001,
		eBattleSkill_00083_002	=	83002,
		eBattleSkill_00083_003	=	83003,
		eBattleSkill_00083_004	=	83004,
		eBattleSkill_00084_001	=	84001,
		eBattleSkill_00084_002	=	84002,
		eBattleSkill_00084_003	=	84003,
		eBattleSkill_00084_004	=	84004,
		eBattleSkill_00085_001	=	85001,
		eBattleSkill_00085_002	=	85002,
		eBattleSkill_00085_003	=	85003,
		eBattleSkill_00085_004	=	85004,
		eBattleSkill_00086_001	=	86001,
		eBattleSkill_00086_002	=	86002,
		eBattleSkill_00086_003	=	86003,
		eBattleSkill_00086_004	=	86004,
		eBattleSkill_00087_001	=	87001,
		eBattleSkill_00087_002	=	87002,
		eBattleSkill_00087_003	=	87003,
		eBattleSkill_00087_004	=	87004,
		eBattleSkill_00087_005	=	87005,
		eBattleSkill_00087_006	=	87006,
		eBattleSkill_00088_001	=	88001,
		eBattleSkill_00088_002	=	88002,
		eBattleSkill_00088_003	=	88003,
		eBattleSkill_00088_004	=	88004,
		eBattleSkill_00088_005	=	88005,
		eBattleSkill_00088_006	=	88006,
		eBattleSkill_00089_001	=	89001,
		eBattleSkill_00089_002	=	89002,
		eBattleSkill_00089_003	=	89003,
		eBattleSkill_00089_004	=	89004,
		eBattleSkill_00090_001	=	90001,
		eBattleSkill_00090_002	=	90002,
		eBattleSkill_00090_003	=	90003,
		eBattleSkill_00090_004	=	90004,
		eBattleSkill_00091_001	=	91001,
		eBattleSkill_00091_002	=	91002,
		eBattleSkill_00091_003	=	91003,
		eBattleSkill_00092_001	=	92001,
		eBattleSkill_00092_002	=	92002,
		eBattleSkill_00092_003	=	92003,
		eBattleSkill_00093_001	=	93001,
		eBattleSkill_00093_002	=	93002,
		eBattleSkill_00093_003	=	93003,
		eBattleSkill_00093_004	=	93004,
		eBattleSkill_00094_001	=	94001,
		eBattleSkill_00094_002	=	94002,
		eBattleSkill_00094_003	=	94003,
		eBattleSkill_00095_001	=	95001,
		eBattleSkill_00095_002	=	95002,
		eBattleSkill_00095_003	=	95003,
		eBattleSkill_00096_001	=	96001,
		eBattleSkill_00096_002	=	96002,
		eBattleSkill_00096_003	=	96003,
		eBattleSkill_00096_004	=	96004,
		eBattleSkill_00096_005	=	96005,
		eBattleSkill_00096_006	=	96006,
		eBattleSkill_00096_007	=	96007,
		eBattleSkill_00097_001	=	97001,
		eBattleSkill_00097_002	=	97002,
		eBattleSkill_00097_003	=	97003,
		eBattleSkill_00097_004	=	97004,
		eBattleSkill_00097_005	=	97005,
		eBattleSkill_00097_006	=	97006,
		eBattleSkill_00097_007	=	97007,
		eBattleSkill_00098_001	=	98001,
		eBattleSkill_00098_002	=	98002,
		eBattleSkill_00098_003	=	98003,
		eBattleSkill_00098_004	=	98004,
		eBattleSkill_00099_001	=	99001,
		eBattleSkill_00099_002	=	99002,
		eBattleSkill_00099_003	=	99003,
		eBattleSkill_00099_004	=	99004,
		eBattleSkill_00099_005	=	99005,
		eBattleSkill_00099_006	=	99006,
		eBattleSkill_00100_001	=	100001,
		eBattleSkill_00100_002	=	100002,
		eBattleSkill_00100_003	=	100003,
		eBattleSkill_00101_001	=	101001,
		eBattleSkill_00101_002	=	101002,
		eBattleSkill_00101_003	=	101003,
		eBattleSkill_00102_001	=	102001,
		eBattleSkill_00102_002	=	102002,
		eBattleSkill_00102_003	=	102003,
		eBattleSkill_00103_001	=	103001,
		eBattleSkill_00103_002	=	103002,
		eBattleSkill_00104_001	=	104001,
		eBattleSkill_00104_002	=	104002,
		eBattleSkill_00104_003	=	104003,
		eBattleSkill_00104_004	=	104004,
		eBattleSkill_00104_005	=	104005,
		eBattleSkill_00104_006	=	104006,
		eBattleSkill_00105_001	=	105001,
		eBattleSkill_00105_002	=	105002,
		eBattleSkill_00105_003	=	105003,
		eBattleSkill_00105_004	=	105004,
		eBattleSkill_00105_005	=	105005,
		eBattleSkill_00105_006	=	105006,
		eBattleSkill_00106_001	=	106001,
		eBattleSkill_00106_002	=	106002,
		eBattleSkill_00106_003	=	106003,
		eBattleSkill_00106_004	=	106004,
		eBattleSkill_00106_005	=	106005,
		eBattleSkill_00106_006	=	106006,
		eBattleSkill_00107_001	=	107001,
		eBattleSkill_00107_002	=	107002,
		eBattleSkill_00107_003	=	107003,
		eBattleSkill_00107_004	=	107004,
		eBattleSkill_00107_005	=	107005,
		eBattleSkill_00107_006	=	107006,
		eBattleSkill_00108_001	=	108001,
		eBattleSkill_00108_002	=	108002,
		eBattleSkill_00108_003	=	108003,
		eBattleSkill_00108_004	=	108004,
		eBattleSkill_00108_005	=	108005,
		eBattleSkill_00108_006	=	108006,
		eBattleSkill_00109_001	=	109001,
		eBattleSkill_00109_002	=	109002,
		eBattleSkill_00109_003	=	109003,
		eBattleSkill_00109_004	=	109004,
		eBattleSkill_00109_005	=	109005,
		eBattleSkill_00109_006	=	109006,
		eBattleSkill_00110_001	=	110001,
		eBattleSkill_00110_002	=	110002,
		eBattleSkill_00110_003	=	110003,
		eBattleSkill_00110_004	=	110004,
		eBattleSkill_00110_005	=	110005,
		eBattleSkill_00110_006	=	110006,
		eBattleSkill_00111_001	=	111001,
		eBattleSkill_00111_002	=	111002,
		eBattleSkill_00111_003	=	111003,
		eBattleSkill_00111_004	=	111004,
		eBattleSkill_00112_001	=	112001,
		eBattleSkill_00112_002	=	112002,
		eBattleSkill_00112_003	=	112003,
		eBattleSkill_00112_004	=	112004,
		eBattleSkill_00113_001	=	113001,
		eBattleSkill_00113_002	=	113002,
		eBattleSkill_00113_003	=	113003,
		eBattleSkill_00113_004	=	113004,
		eBattleSkill_00113_005	=	113005,
		eBattleSkill_00113_006	=	113006,
		eBattleSkill_00114_001	=	114001,
		eBattleSkill_00114_002	=	114002,
		eBattleSkill_00114_003	=	114003,
		eBattleSkill_00114_004	=	114004,
		eBattleSkill_00114_005	=	114005,
		eBattleSkill_00114_006	=	114006,
		eBattleSkill_00115_001	=	115001,
		eBattleSkill_00115_002	=	115002,
		eBattleSkill_00115_003	=	115003,
		eBattleSkill_00115_004	=	115004,
		eBattleSkill_00116_001	=	116001,
		eBattleSkill_00116_002	=	116002,
		eBattleSkill_00116_003	=	116003,
		eBattleSkill_00117_001	=	117001,
		eBattleSkill_00117_002	=	117002,
		eBattleSkill_00118_001	=	118001,
		eBattleSkill_00119_001	=	119001,
		eBattleSkill_00119_002	=	119002,
		eBattleSkill_00119_003	=	119003,
		eBattleSkill_00119_004	=	119004,
		eBattleSkill_00120_001	=	120001,
		eBattleSkill_00120_002	=	120002,
		eBattleSkill_00120_003	=	120003,
		eBattleSkill_00120_004	=	120004,
		eBattleSkill_00120_005	=	120005,
		eBattleSkill_00120_006	=	120006,
		eBattleSkill_00121_001	=	121001,
		eBattleSkill_00121_002	=	121002,
		eBattleSkill_00121_003	=	121003,
		eBattleSkill_00121_004	=	121004,
		eBattleSkill_00121_005	=	121005,
		eBattleSkill_00121_006	=	121006,
		eBattleSkill_00122_001	=	122001,
		eBattleSkill_00122_002	=	122002,
		eBattleSkill_00122_003	=	122003,
		eBattleSkill_00122_004	=	122004,
		eBattleSkill_00123_001	=	123001,
		eBattleSkill_00123_002	=	123002,
		eBattleSkill_00123_003	=	123003,
		eBattleSkill_00123_004	=	123004,
		eBattleSkill_00123_005	=	123005,
		eBattleSkill_00123_006	=	123006,
		eBattleSkill_00124_001	=	124001,
		eBattleSkill_00124_002	=	124002,
		eBattleSkill_00124_003	=	124003,
		eBattleSkill_00124_004	=	124004,
		eBattleSkill_00124_005	=	124005,
		eBattleSkill_00124_006	=	124006,
		eBattleSkill_00125_001	=	125001,
		eBattleSkill_00125_002	=	125002,
		eBattleSkill_00125_003	=	125003,
		eBattleSkill_00125_004	=	125004,
		eBattleSkill_00125_005	=	125005,
		eBattleSkill_00125_006	=	125006,
		eBattleSkill_00126_001	=	126001,
		eBattleSkill_00126_002	=	126002,
		eBattleSkill_00126_003	=	126003,
		eBattleSkill_00126_004	=	126004,
		eBattleSkill_00127_001	=	127001,
		eBattleSkill_00127_002	=	127002,
		eBattleSkill_00127_003	=	127003,
		eBattleSkill_00128_001	=	128001,
		eBattleSkill_00128_002	=	128002,
		eBattleSkill_00128_003	=	128003,
		eBattleSkill_00129_001	=	129001,
		eBattleSkill_00129_002	=	129002,
		eBattleSkill_00129_003	=	129003,
		eBattleSkill_00129_004	=	129004,
		eBattleSkill_00129_005	=	129005,
		eBattleSkill_00129_006	=	129006,
		eBattleSkill_00130_001	=	130001,
		eBattleSkill_00130_002	=	130002,
		eBattleSkill_00130_003	=	130003,
		eBattleSkill_00130_004	=	130004,
		eBattleSkill_00131_001	=	131001,
		eBattleSkill_00131_002	=	131002,
		eBattleSkill_00131_003	=	131003,
		eBattleSkill_00132_001	=	132001,
		eBattleSkill_00132_002	=	132002,
		eBattleSkill_00132_003	=	132003,
		eBattleSkill_00132_004	=	132004,
		eBattleSkill_00133_001	=	133001,
		eBattleSkill_00133_002	=	133002,
		eBattleSkill_00133_003	=	133003,
		eBattleSkill_00133_004	=	133004,
		eBattleSkill_00133_005	=	133005,
		eBattleSkill_00133_006	=	133006,
		eBattleSkill_00134_001	=	134001,
		eBattleSkill_00135_001	=	135001,
		eBattleSkill_00135_002	=	135002,
		eBattleSkill_00135_003	=	135003,
		eBattleSkill_00135_004	=	135004,
		eBattleSkill_00135_005	=	135005,
		eBattleSkill_00135_006	=	135006,
		eBattleSkill_00136_001	=	136001,
		eBattleSkill_00136_002	=	136002,
		eBattleSkill_00136_003	=	136003,
		eBattleSkill_00136_004	=	136004,
		eBattleSkill_00137_001	=	137001,
		eBattleSkill_00137_002	=	137002,
		eBattleSkill_00137_003	=	137003,
		eBattleSkill_00137_004	=	137004,
		eBattleSkill_00138_001	=	138001,
		eBattleSkill_00138_002	=	138002,
		eBattleSkill_00138_003	=	138003,
		eBattleSkill_00138_004	=	138004,
		eBattleSkill_00139_001	=	139001,
		eBattleSkill_00139_002	=	139002,
		eBattleSkill_00139_003	=	139003,
		eBattleSkill_00139_004	=	139004,
		eBattleSkill_00139_005	=	139005,
		eBattleSkill_00139_006	=	139006,
		eBattleSkill_00140_001	=	140001,
		eBattleSkill_00140_002	=	140002,
		eBattleSkill_00140_003	=	140003,
		eBattleSkill_00140_004	=	140004,
		eBattleSkill_00140_005	=	140005,
		eBattleSkill_00140_006	=	140006,
		eBattleSkill_00140_007	=	140007,
		eBattleSkill_00141_001	=	141001,
		eBattleSkill_00141_002	=	141002,
		eBattleSkill_00141_003	=	141003,
		eBattleSkill_00141_004	=	141004,
		eBattleSkill_00142_001	=	142001,
		eBattleSkill_00142_002	=	142002,
		eBattleSkill_00142_003	=	142003,
		eBattleSkill_00143_001	=	143001,
		eBattleSkill_00143_002	=	143002,
		eBattleSkill_00143_003	=	143003,
		eBattleSkill_00143_004	=	143004,
		eBattleSkill_00144_001	=	144001,
		eBattleSkill_00145_001	=	145001,
		eBattleSkill_00145_002	=	145002,
		eBattleSkill_00145_003	=	145003,
		eBattleSkill_00145_004	=	145004,
		eBattleSkill_00145_005	=	145005,
		eBattleSkill_00145_006	=	145006,
		eBattleSkill_00146_001	=	146001,
		eBattleSkill_00146_002	=	146002,
		eBattleSkill_00146_003	=	146003,
		eBattleSkill_00146_004	=	146004,
		eBattleSkill_00147_001	=	147001,
		eBattleSkill_00147_002	=	147002,
		eBattleSkill_00147_003	=	147003,
		eBattleSkill_00147_004	=	147004,
		eBattleSkill_00148_001	=	148001,
		eBattleSkill_00148_002	=	148002,
		eBattleSkill_00148_003	=	148003,
		eBattleSkill_00148_004	=	148004,
		eBattleSkill_00148_005	=	148005,
		eBattleSkill_00148_006	=	148006,
		eBattleSkill_00149_001	=	149001,
		eBattleSkill_00149_002	=	149002,
		eBattleSkill_00149_003	=	149003,
		eBattleSkill_00149_004	=	149004,
		eBattleSkill_00149_005	=	149005,
		eBattleSkill_00149_006	=	149006,
		eBattleSkill_00150_001	=	150001,
		eBattleSkill_00150_002	=	150002,
		eBattleSkill_00150_003	=	150003,
		eBattleSkill_00151_001	=	151001,
		eBattleSkill_00151_002	=	151002,
		eBattleSkill_00151_003	=	151003,
		eBattleSkill_00151_004	=	151004,
		eBattleSkill_00151_005	=	151005,
		eBattleSkill_00151_006	=	151006,
		eBattleSkill_00152_001	=	152001,
		eBattleSkill_00152_002	=	152002,
		eBattleSkill_00152_003	=	152003,
		eBattleSkill_00152_004	=	152004,
		eBattleSkill_00153_001	=	153001,
		eBattleSkill_00153_002	=	153002,
		eBattleSkill_00153_003	=	153003,
		eBattleSkill_00154_001	=	154001,
		eBattleSkill_00154_002	=	154002,
		eBattleSkill_00155_001	=	155001,
		eBattleSkill_00155_002	=	155002,
		eBattleSkill_00155_003	=	155003,
		eBattleSkill_00155_004	=	155004,
		eBattleSkill_00155_005	=	155005,
		eBattleSkill_00155_006	=	155006,
		eBattleSkill_00156_001	=	156001,
		eBattleSkill_00156_002	=	156002,
		eBattleSkill_00156_003	=	156003,
		eBattleSkill_00156_004	=	156004,
		eBattleSkill_00157_001	=	157001,
		eBattleSkill_00157_002	=	157002,
		eBattleSkill_00157_003	=	157003,
		eBattleSkill_00157_004	=	157004,
		eBattleSkill_00158_001	=	158001,
		eBattleSkill_00158_002	=	158002,
		eBattleSkill_00158_003	=	158003,
		eBattleSkill_00158_004	=	158004,
		eBattleSkill_00159_001	=	159001,
		eBattleSkill_00159_002	=	159002,
		eBattleSkill_00159_003	=	159003,
		eBattleSkill_00160_001	=	160001,
		eBattleSkill_00160_002	=	160002,
		eBattleSkill_00160_003	=	160003,
		eBattleSkill_00160_004	=	160004,
		eBattleSkill_00161_001	=	161001,
		eBattleSkill_00161_002	=	161002,
		eBattleSkill_00161_003	=	161003,
		eBattleSkill_00161_004	=	161004,
		eBattleSkill_00161_005	=	161005,
		eBattleSkill_00161_006	=	161006,
		eBattleSkill_00162_001	=	162001,
		eBattleSkill_00163_001	=	163001,
		eBattleSkill_00164_001	=	164001,
		eBattleSkill_00164_002	=	164002,
		eBattleSkill_00164_003	=	164003,
		eBattleSkill_00164_004	=	164004,
		eBattleSkill_00164_005	=	164005,
		eBattleSkill_00164_006	=	164006,
		eBattleSkill_00165_001	=	165001,
		eBattleSkill_00165_002	=	165002,
		eBattleSkill_00165_003	=	165003,
		eBattleSkill_00165_004	=	165004,
		eBattleSkill_00165_005	=	165005,
		eBattleSkill_00165_006	=	165006,
		eBattleSkill_00166_001	=	166001,
		eBattleSkill_00166_002	=	166002,
		eBattleSkill_00166_003	=	166003,
		eBattleSkill_00166_004	=	166004,
		eBattleSkill_00166_005	=	166005,
		eBattleSkill_00166_006	=	166006,
		eBattleSkill_00167_001	=	167001,
		eBattleSkill_00167_002	=	167002,
		eBattleSkill_00167_003	=	167003,
		eBattleSkill_00167_004	=	167004,
		eBattleSkill_00167_005	=	167005,
		eBattleSkill_00167_006	=	167006,
		eBattleSkill_00168_001	=	168001,
		eBattleSkill_00168_002	=	168002,
		eBattleSkill_00168_003	=	168003,
		eBattleSkill_00168_004	=	168004,
		eBattleSkill_00169_001	=	169001,
		eBattleSkill_00169_002	=	169002,
		eBattleSkill_00169_003	=	169003,
		eBattleSkill_00169_004	=	169004,
		eBattleSkill_00170_001	=	170001,
		eBattleSkill_00170_002	=	170002,
		eBattleSkill_00170_003	=	170003,
		eBattleSkill_00170_004	=	170004,
		eBattleSkill_00170_005	=	170005,
		eBattleSkill_00170_006	=	170006,
		eBattleSkill_00171_001	=	171001,
		eBattleSkill_00172_001	=	172001,
		eBattleSkill_00172_002	=	172002,
		eBattleSkill_00172_003	=	172003,
		eBattleSkill_00172_004	=	172004,
		eBattleSkill_00172_005	=	172005,
		eBattleSkill_00172_006	=	172006,
		eBattleSkill_00173_001	=	173001,
		eBattleSkill_00173_002	=	173002,
		eBattleSkill_00173_003	=	173003,
		eBattleSkill_00173_004	=	173004,
		eBattleSkill_00173_005	=	173005,
		eBattleSkill_00173_006	=	173006,
		eBattleSkill_00174_001	=	174001,
		eBattleSkill_00174_002	=	174002,
		eBattleSkill_00174_003	=	174003,
		eBattleSkill_00174_004	=	174004,
		eBattleSkill_00174_005	=	174005,
		eBattleSkill_00174_006	=	174006,
		eBattleSkill_00175_001	=	175001,
		eBattleSkill_00175_002	=	175002,
		eBattleSkill_00175_003	=	175003,
		eBattleSkill_00175_004	=	175004,
		eBattleSkill_00176_001	=	176001,
		eBattleSkill_00176_002	=	176002,
		eBattleSkill_00177_001	=	177001,
		eBattleSkill_00177_002	=	177002,
		eBattleSkill_00177_003	=	177003,
		eBattleSkill_00177_004	=	177004,
		eBattleSkill_00177_005	=	177005,
		eBattleSkill_00177_006	=	177006,
		eBattleSkill_00178_001	=	178001,
		eBattleSkill_00178_002	=	178002,
		eBattleSkill_00178_003	=	178003,
		eBattleSkill_00178_004	=	178004,
		eBattleSkill_00179_001	=	179001,
		eBattleSkill_00179_002	=	179002,
		eBattleSkill_00179_003	=	179003,
		eBattleSkill_00179_004	=	179004,
		eBattleSkill_00179_005	=	179005,
		eBattleSkill_00179_006	=	179006,
		eBattleSkill_00180_001	=	180001,
		eBattleSkill_00180_002	=	180002,
		eBattleSkill_00180_003	=	180003,
		eBattleSkill_00180_004	=	180004,
		eBattleSkill_00180_005	=	180005,
		eBattleSkill_00180_006	=	180006,
		eBattleSkill_00181_001	=	181001,
		eBattleSkill_00181_002	=	181002,
		eBattleSkill_00181_003	=	181003,
		eBattleSkill_00181_004	=	181004,
		eBattleSkill_00182_001	=	182001,
		eBattleSkill_00182_002	=	182002,
		eBattleSkill_00182_003	=	182003,
		eBattleSkill_00182_004	=	182004,
		eBattleSkill_00183_001	=	183001,
		eBattleSkill_00183_002	=	183002,
		eBattleSkill_00183_003	=	183003,
		eBattleSkill_00183_004	=	183004,
		eBattleSkill_00183_005	=	183005,
		eBattleSkill_00183_006	=	183006,
		eBattleSkill_00184_001	=	184001,
		eBattleSkill_00184_002	=	184002,
		eBattleSkill_00184_003	=	184003,
		eBattleSkill_00184_004	=	184004,
		eBattleSkill_00185_001	=	185001,
		eBattleSkill_00185_002	=	185002,
		eBattleSkill_00185_003	=	185003,
		eBattleSkill_00185_004	=	185004,
		eBattleSkill_00186_001	=	186001,
		eBattleSkill_00186_002	=	186002,
		eBattleSkill_00186_003	=	186003,
		eBattleSkill_00186_004	=	186004,
		eBattleSkill_00187_001	=	187001,
		eBattleSkill_00188_001	=	188001,
		eBattleSkill_00189_001	=	189001,
		eBattleSkill_00189_002	=	189002,
		eBattleSkill_00189_003	=	189003,
		eBattleSkill_00189_004	=	189004,
		eBattleSkill_00189_005	=	189005,
		eBattleSkill_00189_006	=	189006,
		eBattleSkill_00190_001	=	190001,
		eBattleSkill_00190_002	=	190002,
		eBattleSkill_00190_003	=	190003,
		eBattleSkill_00190_004	=	190004,
		eBattleSkill_00190_005	=	190005,
		eBattleSkill_00190_006	=	190006,
		eBattleSkill_00191_001	=	191001,
		eBattleSkill_00191_002	=	191002,
		eBattleSkill_00191_003	=	191003,
		eBattleSkill_00191_004	=	191004,
		eBattleSkill_00192_001	=	192001,
		eBattleSkill_00192_002	=	192002,
		eBattleSkill_00192_003	=	192003,
		eBattleSkill_00192_004	=	192004,
		eBattleSkill_00193_001	=	193001,
		eBattleSkill_00193_002	=	193002,
		eBattleSkill_00193_003	=	193003,
		eBattleSkill_00193_004	=	193004,
		eBattleSkill_00194_001	=	194001,
		eBattleSkill_00194_002	=	194002,
		eBattleSkill_00194_003	=	194003,
		eBattleSkill_00194_004	=	194004,
		eBattleSkill_00194_005	=	194005,
		eBattleSkill_00194_006	=	194006,
		eBattleSkill_00195_001	=	195001,
		eBattleSkill_00195_002	=	195002,
		eBattleSkill_00196_001	=	196001,
		eBattleSkill_00196_002	=	196002,
		eBattleSkill_00196_003	=	196003,
		eBattleSkill_00196_004	=	196004,
		eBattleSkill_00197_001	=	197001,
		eBattleSkill_00197_002	=	197002,
		eBattleSkill_00197_003	=	197003,
		eBattleSkill_00197_004	=	197004,
		eBattleSkill_00197_005	=	197005,
		eBattleSkill_00197_006	=	197006,
		eBattleSkill_00198_001	=	198001,
		eBattleSkill_00198_002	=	198002,
		eBattleSkill_00198_003	=	198003,
		eBattleSkill_00198_004	=	198004,
		eBattleSkill_00199_001	=	199001,
		eBattleSkill_00199_002	=	199002,
		eBattleSkill_00199_003	=	199003,
		eBattleSkill_00199_004	=	199004,
		eBattleSkill_00199_005	=	199005,
		eBattleSkill_00199_006	=	199006,
		eBattleSkill_00200_001	=	200001,
		eBattleSkill_00200_002	=	200002,
		eBattleSkill_00200_003	=	200003,
		eBattleSkill_00200_004	=	200004,
		eBattleSkill_00201_001	=	201001,
		eBattleSkill_00201_002	=	201002,
		eBattleSkill_00201_003	=	201003,
		eBattleSkill_00201_004	=	201004,
		eBattleSkill_00201_005	=	201005,
		eBattleSkill_00201_006	=	201006,
		eBattleSkill_00202_001	=	202001,
		eBattleSkill_00202_002	=	202002,
		eBattleSkill_00202_003	=	202003,
		eBattleSkill_00202_004	=	202004,
		eBattleSkill_00202_005	=	202005,
		eBattleSkill_00202_006	=	202006,
		eBattleSkill_00203_001	=	203001,
		eBattleSkill_00203_002	=	203002,
		eBattleSkill_00203_003	=	203003,
		eBattleSkill_00203_004	=	203004,
		eBattleSkill_00204_001	=	204001,
		eBattleSkill_00204_002	=	204002,
		eBattleSkill_00204_003	=	204003,
		eBattleSkill_00204_004	=	204004,
		eBattleSkill_00204_005	=	204005,
		eBattleSkill_00204_006	=	204006,
		eBattleSkill_00205_001	=	205001,
		eBattleSkill_00205_002	=	205002,
		eBattleSkill_00205_003	=	205003,
		eBattleSkill_00205_004	=	205004,
		eBattleSkill_00206_001	=	206001,
		eBattleSkill_00207_001	=	207001,
		eBattleSkill_00207_002	=	207002,
		eBattleSkill_00207_003	=	207003,
		eBattleSkill_00207_004	=	207004,
		eBattleSkill_00207_005	=	207005,
		eBattleSkill_00207_006	=	207006,
		eBattleSkill_00207_007	=	207007,
		eBattleSkill_00208_001	=	208001,
		eBattleSkill_00208_002	=	208002,
		eBattleSkill_00208_003	=	208003,
		eBattleSkill_00208_004	=	208004,
		eBattleSkill_00208_005	=	208005,
		eBattleSkill_00208_006	=	208006,
		eBattleSkill_00208_007	=	208007,
		eBattleSkill_00209_001	=	209001,
		eBattleSkill_00209_002	=	209002,
		eBattleSkill_00209_003	=	209003,
		eBattleSkill_00209_004	=	209004,
		eBattleSkill_00209_005	=	209005,
		eBattleSkill_00209_006	=	209006,
		eBattleSkill_00210_001	=	210001,
		eBattleSkill_00210_002	=	210002,
		eBattleSkill_00210_003	=	210003,
		eBattleSkill_00210_004	=	210004,
		eBattleSkill_00210_005	=	210005,
		eBattleSkill_00210_006	=	210006,
		eBattleSkill_00211_001	=	211001,
		eBattleSkill_00211_002	=	211002,
		eBattleSkill_00211_003	=	211003,
		eBattleSkill_00211_004	=	211004,
		eBattleSkill_00211_005	=	211005,
		eBattleSkill_00211_006	=	211006,
		eBattleSkill_00212_001	=	212001,
		eBattleSkill_00212_002	=	212002,
		eBattleSkill_00212_003	=	212003,
		eBattleSkill_00212_004	=	212004,
		eBattleSkill_00213_001	=	213001,
		eBattleSkill_00213_002	=	213002,
		eBattleSkill_00213_003	=	213003,
		eBattleSkill_00213_004	=	213004,
		eBattleSkill_00214_001	=	214001,
		eBattleSkill_00214_002	=	214002,
		eBattleSkill_00214_003	=	214003,
		eBattleSkill_00214_004	=	214004,
		eBattleSkill_00215_001	=	215001,
		eBattleSkill_00215_002	=	215002,
		eBattleSkill_00215_003	=	215003,
		eBattleSkill_00215_004	=	215004,
		eBattleSkill_00216_001	=	216001,
		eBattleSkill_00217_001	=	217001,
		eBattleSkill_00218_001	=	218001,
		eBattleSkill_00218_002	=	218002,
		eBattleSkill_00218_003	=	218003,
		eBattleSkill_00218_004	=	218004,
		eBattleSkill_00218_005	=	218005,
		eBattleSkill_00218_006	=	218006,
		eBattleSkill_00218_007	=	218007,
		eBattleSkill_00219_001	=	219001,
		eBattleSkill_00219_002	=	219002,
		eBattleSkill_00219_003	=	219003,
		eBattleSkill_00219_004	=	219004,
		eBattleSkill_00219_005	=	219005,
		eBattleSkill_00219_006	=	219006,
		eBattleSkill_00219_007	=	219007,
		eBattleSkill_00220_001	=	220001,
		eBattleSkill_00220_002	=	220002,
		eBattleSkill_00220_003	=	220003,
		eBattleSkill_00220_004	=	220004,
		eBattleSkill_00220_005	=	220005,
		eBattleSkill_00220_006	=	220006,
		eBattleSkill_00221_001	=	221001,
		eBattleSkill_00221_002	=	221002,
		eBattleSkill_00221_003	=	221003,
		eBattleSkill_00221_004	=	221004,
		eBattleSkill_00221_005	=	221005,
		eBattleSkill_00221_006	=	221006,
		eBattleSkill_00222_001	=	222001,
		eBattleSkill_00222_002	=	222002,
		eBattleSkill_00222_003	=	222003,
		eBattleSkill_00222_004	=	222004,
		eBattleSkill_00223_001	=	223001,
		eBattleSkill_00223_002	=	223002,
		eBattleSkill_00223_003	=	223003,
		eBattleSkill_00223_004	=	223004,
		eBattleSkill_00224_001	=	224001,
		eBattleSkill_00224_002	=	224002,
		eBattleSkill_00224_003	=	224003,
		eBattleSkill_00224_004	=	224004,
		eBattleSkill_00225_001	=	225001,
		eBattleSkill_00225_002	=	225002,
		eBattleSkill_00225_003	=	225003,
		eBattleSkill_00225_004	=	225004,
		eBattleSkill_00226_001	=	226001,
		eBattleSkill_00226_002	=	226002,
		eBattleSkill_00226_003	=	226003,
		eBattleSkill_00226_004	=	226004,
		eBattleSkill_00226_005	=	226005,
		eBattleSkill_00226_006	=	226006,
		eBattleSkill_00227_001	=	227001,
		eBattleSkill_00228_001	=	228001,
		eBattleSkill_00229_001	=	229001,
		eBattleSkill_00229_002	=	229002,
		eBattleSkill_00229_003	=	229003,
		eBattleSkill_00229_004	=	229004,
		eBattleSkill_00229_005	=	229005,
		eBattleSkill_00229_006	=	229006,
		eBattleSkill_00229_007	=	229007,
		eBattleSkill_00230_001	=	230001,
		eBattleSkill_00230_002	=	230002,
		eBattleSkill_00230_003	=	230003,
		eBattleSkill_00230_004	=	230004,
		eBattleSkill_00230_005	=	230005,
		eBattleSkill_00230_006	=	230006,
		eBattleSkill_00231_001	=	231001,
		eBattleSkill_00231_002	=	231002,
		eBattleSkill_00231_003	=	231003,
		eBattleSkill_00231_004	=	231004,
		eBattleSkill_00231_005	=	231005,
		eBattleSkill_00231_006	=	231006,
		eBattleSkill_00232_001	=	232001,
		eBattleSkill_00232_002	=	232002,
		eBattleSkill_00232_003	=	232003,
		eBattleSkill_00232_004	=	232004,
		eBattleSkill_00232_005	=	232005,
		eBattleSkill_00232_006	=	232006,
		eBattleSkill_00233_001	=	233001,
		eBattleSkill_00233_002	=	233002,
		eBattleSkill_00233_003	=	233003,
		eBattleSkill_00233_004	=	233004,
		eBattleSkill_00234_001	=	234001,
		eBattleSkill_00234_002	=	234002,
		eBattleSkill_00234_003	=	234003,
		eBattleSkill_00234_004	=	234004,
		eBattleSkill_00235_001	=	235001,
		eBattleSkill_00235_002	=	235002,
		eBattleSkill_00235_003	=	235003,
		eBattleSkill_00235_004	=	235004,
		eBattleSkill_00236_001	=	236001,
		eBattleSkill_00236_002	=	236002,
		eBattleSkill_00236_003	=	236003,
		eBattleSkill_00236_004	=	236004,
		eBattleSkill_00236_005	=	236005,
		eBattleSkill_00236_006	=	236006,
		eBattleSkill_00237_001	=	237001,
		eBattleSkill_00238_001	=	238001,
		eBattleSkill_00238_002	=	238002,
		eBattleSkill_00238_003	=	238003,
		eBattleSkill_00238_004	=	238004,
		eBattleSkill_00238_005	=	238005,
		eBattleSkill_00238_006	=	238006,
		eBattleSkill_00238_007	=	238007,
		eBattleSkill_00239_001	=	239001,
		eBattleSkill_00239_002	=	239002,
		eBattleSkill_00239_003	=	239003,
		eBattleSkill_00239_004	=	239004,
		eBattleSkill_00239_005	=	239005,
		eBattleSkill_00239_006	=	239006,
		eBattleSkill_00239_007	=	239007,
		eBattleSkill_00240_001	=	240001,
		eBattleSkill_00240_002	=	240002,
		eBattleSkill_00240_003	=	240003,
		eBattleSkill_00240_004	=	240004,
		eBattleSkill_00240_005	=	240005,
		eBattleSkill_00240_006	=	240006,
		eBattleSkill_00241_001	=	241001,
		eBattleSkill_00241_002	=	241002,
		eBattleSkill_00241_003	=	241003,
		eBattleSkill_00241_004	=	241004,
		eBattleSkill_00241_005	=	241005,
		eBattleSkill_00241_006	=	241006,
		eBattleSkill_00242_001	=	242001,
		eBattleSkill_00242_002	=	242002,
		eBattleSkill_00242_003	=	242003,
		eBattleSkill_00242_004	=	242004,
		eBattleSkill_00242_005	=	242005,
		eBattleSkill_00242_006	=	242006,
		eBattleSkill_00243_001	=	243001,
		eBattleSkill_00243_002	=	243002,
		eBattleSkill_00243_003	=	243003,
		eBattleSkill_00243_004	=	243004,
		eBattleSkill_00244_001	=	244001,
		eBattleSkill_00244_002	=	244002,
		eBattleSkill_00244_003	=	244003,
		eBattleSkill_00244_004	=	244004,
		eBattleSkill_00245_001	=	245001,
		eBattleSkill_00245_002	=	245002,
		eBattleSkill_00245_003	=	245003,
		eBattleSkill_00245_004	=	245004,
		eBattleSkill_00246_001	=	246001,
		eBattleSkill_00246_002	=	246002,
		eBattleSkill_00246_003	=	246003,
		eBattleSkill_00246_004	=	246004,
		eBattleSkill_00246_005	=	246005,
		eBattleSkill_00246_006	=	246006,
		eBattleSkill_00247_001	=	247001,
		eBattleSkill_00248_001	=	248001,
		eBattleSkill_00249_001	=	249001,
		eBattleSkill_00249_002	=	249002,
		eBattleSkill_00249_003	=	249003,
		eBattleSkill_00249_004	=	249004,
		eBattleSkill_00249_005	=	249005,
		eBattleSkill_00249_006	=	249006,
		eBattleSkill_00250_001	=	250001,
		eBattleSkill_00250_002	=	250002,
		eBattleSkill_00250_003	=	250003,
		eBattleSkill_00250_004	=	250004,
		eBattleSkill_00251_001	=	251001,
		eBattleSkill_00251_002	=	251002,
		eBattleSkill_00251_003	=	251003,
		eBattleSkill_00251_004	=	251004,
		eBattleSkill_00252_001	=	252001,
		eBattleSkill_00252_002	=	252002,
		eBattleSkill_00252_003	=	252003,
		eBattleSkill_00252_004	=	252004,
		eBattleSkill_00253_001	=	253001,
		eBattleSkill_00253_002	=	253002,
		eBattleSkill_00253_003	=	253003,
		eBattleSkill_00253_004	=	253004,
		eBattleSkill_00253_005	=	253005,
		eBattleSkill_00253_006	=	253006,
		eBattleSkill_00253_007	=	253007,
		eBattleSkill_00254_001	=	254001,
		eBattleSkill_00254_002	=	254002,
		eBattleSkill_00254_003	=	254003,
		eBattleSkill_00254_004	=	254004,
		eBattleSkill_00254_005	=	254005,
		eBattleSkill_00254_006	=	254006,
		eBattleSkill_00254_007	=	254007,
		eBattleSkill_00255_001	=	255001,
		eBattleSkill_00255_002	=	255002,
		eBattleSkill_00255_003	=	255003,
		eBattleSkill_00255_004	=	255004,
		eBattleSkill_00255_005	=	255005,
		eBattleSkill_00255_006	=	255006,
		eBattleSkill_00256_001	=	256001,
		eBattleSkill_00256_002	=	256002,
		eBattleSkill_00256_003	=	256003,
		eBattleSkill_00256_004	=	256004,
		eBattleSkill_00257_001	=	257001,
		eBattleSkill_00257_002	=	257002,
		eBattleSkill_00257_003	=	257003,
		eBattleSkill_00257_004	=	257004,
		eBattleSkill_00257_005	=	257005,
		eBattleSkill_00257_006	=	257006,
		eBattleSkill_00258_001	=	258001,
		eBattleSkill_00258_002	=	258002,
		eBattleSkill_00258_003	=	258003,
		eBattleSkill_00258_004	=	258004,
		eBattleSkill_00259_001	=	259001,
		eBattleSkill_00259_002	=	259002,
		eBattleSkill_00259_003	=	259003,
		eBattleSkill_00259_004	=	259004,
		eBattleSkill_00259_005	=	259005,
		eBattleSkill_00259_006	=	259006,
		eBattleSkill_00260_001	=	260001,
		eBattleSkill_00260_002	=	260002,
		eBattleSkill_00260_003	=	260003,
		eBattleSkill_00260_004	=	260004,
		eBattleSkill_00260_005	=	260005,
		eBattleSkill_00260_006	=	260006,
		eBattleSkill_00261_001	=	261001,
		eBattleSkill_00262_001	=	262001,
		eBattleSkill_00263_001	=	263001,
		eBattleSkill_00263_002	=	263002,
		eBattleSkill_00263_003	=	263003,
		eBattleSkill_00263_004	=	263004,
		eBattleSkill_00264_001	=	264001,
		eBattleSkill_00264_002	=	264002,
		eBattleSkill_00264_003	=	264003,
		eBattleSkill_00264_004	=	264004,
		eBattleSkill_00264_005	=	264005,
		eBattleSkill_00264_006	=	264006,
		eBattleSkill_00265_001	=	265001,
		eBattleSkill_00265_002	=	265002,
		eBattleSkill_00265_003	=	265003,
		eBattleSkill_00265_004	=	265004,
		eBattleSkill_00265_005	=	265005,
		eBattleSkill_00265_006	=	265006,
		eBattleSkill_00265_007	=	265007,
		eBattleSkill_00266_001	=	266001,
		eBattleSkill_00266_002	=	266002,
		eBattleSkill_00266_003	=	266003,
		eBattleSkill_00266_004	=	266004,
		eBattleSkill_00266_005	=	266005,
		eBattleSkill_00266_006	=	266006,
		eBattleSkill_00266_007	=	266007,
		eBattleSkill_00267_001	=	267001,
		eBattleSkill_00267_002	=	267002,
		eBattleSkill_00267_003	=	267003,
		eBattleSkill_00267_004	=	267004,
		eBattleSkill_00267_005	=	267005,
		eBattleSkill_00267_006	=	267006,
		eBattleSkill_00267_007	=	267007,
		eBattleSkill_00268_001	=	268001,
		eBattleSkill_00268_002	=	268002,
		eBattleSkill_00268_003	=	268003,
		eBattleSkill_00268_004	=	268004,
		eBattleSkill_00268_005	=	268005,
		eBattleSkill_00268_006	=	268006,
		eBattleSkill_00269_001	=	269001,
		eBattleSkill_00269_002	=	269002,
		eBattleSkill_00269_003	=	269003,
		eBattleSkill_00269_004	=	269004,
		eBattleSkill_00269_005	=	269005,
		eBattleSkill_00269_006	=	269006,
		eBattleSkill_00270_001	=	270001,
		eBattleSkill_00270_002	=	270002,
		eBattleSkill_00270_003	=	270003,
		eBattleSkill_00270_004	=	270004,
		eBattleSkill_00271_001	=	271001,
		eBattleSkill_00271_002	=	271002,
		eBattleSkill_00271_003	=	271003,
		eBattleSkill_00271_004	=	271004,
		eBattleSkill_00272_001	=	272001,
		eBattleSkill_00272_002	=	272002,
		eBattleSkill_00272_003	=	272003,
		eBattleSkill_00272_004	=	272004,
		eBattleSkill_00273_001	=	273001,
		eBattleSkill_00274_001	=	274001,
		eBattleSkill_00275_001	=	275001,
		eBattleSkill_00276_001	=	276001,
		eBattleSkill_00276_002	=	276002,
		eBattleSkill_00276_003	=	276003,
		eBattleSkill_00276_004	=	276004,
		eBattleSkill_00276_005	=	276005,
		eBattleSkill_00276_006	=	276006,
		eBattleSkill_00276_007	=	276007,
		eBattleSkill_00277_001	=	277001,
		eBattleSkill_00277_002	=	277002,
		eBattleSkill_00277_003	=	277003,
		eBattleSkill_00277_004	=	277004,
		eBattleSkill_00277_005	=	277005,
		eBattleSkill_00277_006	=	277006,
		eBattleSkill_00277_007	=	277007,
		eBattleSkill_00278_001	=	278001,
		eBattleSkill_00278_002	=	278002,
		eBattleSkill_00278_003	=	278003,
		eBattleSkill_00278_004	=	278004,
		eBattleSkill_00278_005	=	278005,
		eBattleSkill_00278_006	=	278006,
		eBattleSkill_00279_001	=	279001,
		eBattleSkill_00279_002	=	279002,
		eBattleSkill_00279_003	=	279003,
		eBattleSkill_00279_004	=	279004,
		eBattleSkill_00280_001	=	280001,
		eBattleSkill_00280_002	=	280002,
		eBattleSkill_00280_003	=	280003,
		eBattleSkill_00280_004	=	280004,
		eBattleSkill_00281_001	=	281001,
		eBattleSkill_00281_002	=	281002,
		eBattleSkill_00281_003	=	281003,
		eBattleSkill_00281_004	=	281004,
		eBattleSkill_00282_001	=	282001,
		eBattleSkill_00282_002	=	282002,
		eBattleSkill_00282_003	=	282003,
		eBattleSkill_00283_001	=	283001,
		eBattleSkill_00283_002	=	283002,
		eBattleSkill_00283_003	=	283003,
		eBattleSkill_00283_004	=	283004,
		eBattleSkill_00284_001	=	284001,
		eBattleSkill_00284_002	=	284002,
		eBattleSkill_00284_003	=	284003,
		eBattleSkill_00284_004	=	284004,
		eBattleSkill_00284_005	=	284005,
		eBattleSkill_00284_006	=	284006,
		eBattleSkill_00285_001	=	285001,
		eBattleSkill_00285_002	=	285002,
		eBattleSkill_00285_003	=	285003,
		eBattleSkill_00285_004	=	285004,
		eBattleSkill_00286_001	=	286001,
		eBattleSkill_00286_002	=	286002,
		eBattleSkill_00286_003	=	286003,
		eBattleSkill_00286_004	=	286004,
		eBattleSkill_00286_005	=	286005,
		eBattleSkill_00286_006	=	286006,
		eBattleSkill_00286_007	=	286007,
		eBattleSkill_00287_001	=	287001,
		eBattleSkill_00287_002	=	287002,
		eBattleSkill_00287_003	=	287003,
		eBattleSkill_00287_004	=	287004,
		eBattleSkill_00287_005	=	287005,
		eBattleSkill_00287_006	=	287006,
		eBattleSkill_00287_007	=	287007,
		eBattleSkill_00288_001	=	288001,
		eBattleSkill_00288_002	=	288002,
		eBattleSkill_00288_003	=	288003,
		eBattleSkill_00288_004	=	288004,
		eBattleSkill_00288_005	=	288005,
		eBattleSkill_00288_006	=	288006,
		eBattleSkill_00288_007	=	288007,
		eBattleSkill_00289_001	=	289001,
		eBattleSkill_00289_002	=	289002,
		eBattleSkill_00289_003	=	289003,
		eBattleSkill_00289_004	=	289004,
		eBattleSkill_00289_005	=	289005,
		eBattleSkill_00289_006	=	289006,
		eBattleSkill_00289_007	=	289007,
		eBattleSkill_00290_001	=	290001,
		eBattleSkill_00290_002	=	290002,
		eBattleSkill_00290_003	=	290003,
		eBattleSkill_00290_004	=	290004,
		eBattleSkill_00290_005	=	290005,
		eBattleSkill_00290_006	=	290006,
		eBattleSkill_00291_001	=	291001,
		eBattleSkill_00291_002	=	291002,
		eBattleSkill_00291_003	=	291003,
		eBattleSkill_00291_004	=	291004,
		eBattleSkill_00292_001	=	292001,
		eBattleSkill_00292_002	=	292002,
		eBattleSkill_00292_003	=	292003,
		eBattleSkill_00292_004	=	292004,
		eBattleSkill_00293_001	=	293001,
		eBattleSkill_00293_002	=	293002,
		eBattleSkill_00293_003	=	293003,
		eBattleSkill_00293_004	=	293004,
		eBattleSkill_00294_001	=	294001,
		eBattleSkill_00294_002	=	294002,
		eBattleSkill_00294_003	=	294003,
		eBattleSkill_00294_004	=	294004,
		eBattleSkill_00295_001	=	295001,
		eBattleSkill_00295_002	=	295002,
		eBattleSkill_00295_003	=	295003,
		eBattleSkill_00295_004	=	295004,
		eBattleSkill_00296_001	=	296001,
		eBattleSkill_00296_002	=	296002,
		eBattleSkill_00296_003	=	296003,
		eBattleSkill_00296_004	=	296004,
		eBattleSkill_00296_005	=	296005,
		eBattleSkill_00296_006	=	296006,
		eBattleSkill_00296_007	=	296007,
		eBattleSkill_00297_001	=	297001,
		eBattleSkill_00297_002	=	297002,
		eBattleSkill_00297_003	=	297003,
		eBattleSkill_00297_004	=	297004,
		eBattleSkill_00297_005	=	297005,
		eBattleSkill_00297_006	=	297006,
		eBattleSkill_00298_001	=	298001,
		eBattleSkill_00298_002	=	298002,
		eBattleSkill_00298_003	=	298003,
		eBattleSkill_00298_004	=	298004,
		eBattleSkill_00299_001	=	299001,
		eBattleSkill_00299_002	=	299002,
		eBattleSkill_00299_003	=	299003,
		eBattleSkill_00299_004	=	299004,
		eBattleSkill_00300_001	=	300001,
		eBattleSkill_00300_002	=	300002,
		eBattleSkill_00300_003	=	300003,
		eBattleSkill_00301_001	=	301001,
		eBattleSkill_00301_002	=	301002,
		eBattleSkill_00301_003	=	301003,
		eBattleSkill_00302_001	=	302001,
		eBattleSkill_00302_002	=	302002,
		eBattleSkill_00303_001	=	303001,
		eBattleSkill_00303_002	=	303002,
		eBattleSkill_00303_003	=	303003,
		eBattleSkill_00304_001	=	304001,
		eBattleSkill_00304_002	=	304002,
		eBattleSkill_00304_003	=	304003,
		eBattleSkill_00304_004	=	304004,
		eBattleSkill_00305_001	=	305001,
		eBattleSkill_00305_002	=	305002,
		eBattleSkill_00305_003	=	305003,
		eBattleSkill_00305_004	=	305004,
		eBattleSkill_00306_001	=	306001,
		eBattleSkill_00306_002	=	306002,
		eBattleSkill_00306_003	=	306003,
		eBattleSkill_00306_004	=	306004,
		eBattleSkill_00307_001	=	307001,
		eBattleSkill_00307_002	=	307002,
		eBattleSkill_00307_003	=	307003,
		eBattleSkill_00307_004	=	307004,
		eBattleSkill_00308_001	=	308001,
		eBattleSkill_00308_002	=	308002,
		eBattleSkill_00309_001	=	309001,
		eBattleSkill_00309_002	=	309002,
		eBattleSkill_00309_003	=	309003,
		eBattleSkill_00310_001	=	310001,
		eBattleSkill_00310_002	=	310002,
		eBattleSkill_00310_003	=	310003,
		eBattleSkill_00310_004	=	310004,
		eBattleSkill_00311_001	=	311001,
		eBattleSkill_00311_002	=	311002,
		eBattleSkill_00311_003	=	311003,
		eBattleSkill_00311_004	=	311004,
		eBattleSkill_00312_001	=	312001,
		eBattleSkill_00312_002	=	312002,
		eBattleSkill_00313_001	=	313001,
		eBattleSkill_00313_002	=	313002,
		eBattleSkill_00313_003	=	313003,
		eBattleSkill_00313_004	=	313004,
		eBattleSkill_00314_001	=	314001,
		eBattleSkill_00314_002	=	314002,
		eBattleSkill_00315_001	=	315001,
		eBattleSkill_00315_002	=	315002,
		eBattleSkill_00315_003	=	315003,
		eBattleSkill_00315_004	=	315004,
		eBattleSkill_00315_005	=	315005,
		eBattleSkill_00315_006	=	315006,
		eBattleSkill_00316_001	=	316001,
		eBattleSkill_00316_002	=	316002,
		eBattleSkill_00317_001	=	317001,
		eBattleSkill_00317_002	=	317002,
		eBattleSkill_00317_003	=	317003,
		eBattleSkill_00318_001	=	318001,
		eBattleSkill_00318_002	=	318002,
		eBattleSkill_00319_001	=	319001,
		eBattleSkill_00319_002	=	319002,
		eBattleSkill_00320_001	=	320001,
		eBattleSkill_00320_002	=	320002,
		eBattleSkill_00320_003	=	320003,
		eBattleSkill_00320_004	=	320004,
		eBattleSkill_00321_001	=	321001,
		eBattleSkill_00321_002	=	321002,
		eBattleSkill_00322_001	=	322001,
		eBattleSkill_00323_001	=	323001,
		eBattleSkill_00323_002	=	323002,
		eBattleSkill_00323_003	=	323003,
		eBattleSkill_00323_004	=	323004,
		eBattleSkill_00323_005	=	323005,
		eBattleSkill_00323_006	=	323006,
		eBattleSkill_00324_001	=	324001,
		eBattleSkill_00324_002	=	324002,
		eBattleSkill_00324_003	=	324003,
		eBattleSkill_00324_004	=	324004,
		eBattleSkill_00324_005	=	324005,
		eBattleSkill_00324_006	=	324006,
		eBattleSkill_00324_007	=	324007,
		eBattleSkill_00325_001	=	325001,
		eBattleSkill_00325_002	=	325002,
		eBattleSkill_00325_003	=	325003,
		eBattleSkill_00325_004	=	325004,
		eBattleSkill_00326_001	=	326001,
		eBattleSkill_00326_002	=	326002,
		eBattleSkill_00326_003	=	326003,
		eBattleSkill_00326_004	=	326004,
		eBattleSkill_00326_005	=	326005,
		eBattleSkill_00326_006	=	326006,
		eBattleSkill_00327_001	=	327001,
		eBattleSkill_00327_002	=	327002,
		eBattleSkill_00328_001	=	328001,
		eBattleSkill_00328_002	=	328002,
		eBattleSkill_00328_003	=	328003,
		eBattleSkill_00328_004	=	328004,
		eBattleSkill_00329_001	=	329001,
		eBattleSkill_00329_002	=	329002,
		eBattleSkill_00329_003	=	329003,
		eBattleSkill_00329_004	=	329004,
		eBattleSkill_00329_005	=	329005,
		eBattleSkill_00329_006	=	329006,
		eBattleSkill_00330_001	=	330001,
		eBattleSkill_00330_002	=	330002,
		eBattleSkill_00330_003	=	330003,
		eBattleSkill_00330_004	=	330004,
		eBattleSkill_00330_005	=	330005,
		eBattleSkill_00330_006	=	330006,
		eBattleSkill_00331_001	=	331001,
		eBattleSkill_00331_002	=	331002,
		eBattleSkill_00331_003	=	331003,
		eBattleSkill_00331_004	=	331004,
		eBattleSkill_00332_001	=	332001,
		eBattleSkill_00332_002	=	332002,
		eBattleSkill_00332_003	=	332003,
		eBattleSkill_00332_004	=	332004,
		eBattleSkill_00333_001	=	333001,
		eBattleSkill_00333_002	=	333002,
		eBattleSkill_00333_003	=	333003,
		eBattleSkill_00333_004	=	333004,
		eBattleSkill_00334_001	=	334001,
		eBattleSkill_00334_002	=	334002,
		eBattleSkill_00334_003	=	334003,
		eBattleSkill_00334_004	=	334004,
		eBattleSkill_00335_001	=	335001,
		eBattleSkill_00335_002	=	335002,
		eBattleSkill_00335_003	=	335003,
		eBattleSkill_00335_004	=	335004,
		eBattleSkill_00335_005	=	335005,
		eBattleSkill_00335_006	=	335006,
		eBattleSkill_00336_001	=	336001,
		eBattleSkill_00336_002	=	336002,
		eBattleSkill_00336_003	=	336003,
		eBattleSkill_00336_004	=	336004,
		eBattleSkill_00336_005	=	336005,
		eBattleSkill_00336_006	=	336006,
		eBattleSkill_00337_001	=	337001,
		eBattleSkill_00337_002	=	337002,
		eBattleSkill_00337_003	=	337003,
		eBattleSkill_00337_004	=	337004,
		eBattleSkill_00337_005	=	337005,
		eBattleSkill_00337_006	=	337006,
		eBattleSkill_00338_001	=	338001,
		eBattleSkill_00338_002	=	338002,
		eBattleSkill_00338_003	=	338003,
		eBattleSkill_00338_004	=	338004,
		eBattleSkill_00338_005	=	338005,
		eBattleSkill_00338_006	=	338006,
		eBattleSkill_00338_007	=	338007,
		eBattleSkill_00339_001	=	339001,
		eBattleSkill_00339_002	=	339002,
		eBattleSkill_00339_003	=	339003,
		eBattleSkill_00339_004	=	339004,
		eBattleSkill_00339_005	=	339005,
		eBattleSkill_00339_006	=	339006,
		eBattleSkill_00340_001	=	340001,
		eBattleSkill_00341_001	=	341001,
		eBattleSkill_00341_002	=	341002,
		eBattleSkill_00341_003	=	341003,
		eBattleSkill_00341_004	=	341004,
		eBattleSkill_00341_005	=	341005,
		eBattleSkill_00341_006	=	341006,
		eBattleSkill_00341_007	=	341007,
		eBattleSkill_00342_001	=	342001,
		eBattleSkill_00342_002	=	342002,
		eBattleSkill_00342_003	=	342003,
		eBattleSkill_00342_004	=	342004,
		eBattleSkill_00342_005	=	342005,
		eBattleSkill_00342_006	=	342006,
		eBattleSkill_00343_001	=	343001,
		eBattleSkill_00343_002	=	343002,
		eBattleSkill_00343_003	=	343003,
		eBattleSkill_00343_004	=	343004,
		eBattleSkill_00343_005	=	343005,
		eBattleSkill_00343_006	=	343006,
		eBattleSkill_00344_001	=	344001,
		eBattleSkill_00344_002	=	344002,
		eBattleSkill_00344_003	=	344003,
		eBattleSkill_00344_004	=	344004,
		eBattleSkill_00345_001	=	345001,
		eBattleSkill_00345_002	=	345002,
		eBattleSkill_00345_003	=	345003,
		eBattleSkill_00345_004	=	345004,
		eBattleSkill_00346_001	=	346001,
		eBattleSkill_00346_002	=	346002,
		eBattleSkill_00346_003	=	346003,
		eBattleSkill_00346_004	=	346004,
		eBattleSkill_00346_005	=	346005,
		eBattleSkill_00346_006	=	346006,
		eBattleSkill_00346_007	=	346007,
		eBattleSkill_00347_001	=	347001,
		eBattleSkill_00347_002	=	347002,
		eBattleSkill_00347_003	=	347003,
		eBattleSkill_00347_004	=	347004,
		eBattleSkill_00347_005	=	347005,
		eBattleSkill_00347_006	=	347006,
		eBattleSkill_00348_001	=	348001,
		eBattleSkill_00348_002	=	348002,
		eBattleSkill_00348_003	=	348003,
		eBattleSkill_00348_004	=	348004,
		eBattleSkill_00348_005	=	348005,
		eBattleSkill_00348_006	=	348006,
		eBattleSkill_00349_001	=	349001,
		eBattleSkill_00349_002	=	349002,
		eBattleSkill_00349_003	=	349003,
		eBattleSkill_00349_004	=	349004,
		eBattleSkill_00349_005	=	349005,
		eBattleSkill_00349_006	=	349006,
		eBattleSkill_00350_001	=	350001,
		eBattleSkill_00350_002	=	350002,
		eBattleSkill_00350_003	=	350003,
		eBattleSkill_00350_004	=	350004,
		eBattleSkill_00350_005	=	350005,
		eBattleSkill_00350_006	=	350006,
		eBattleSkill_00351_001	=	351001,
		eBattleSkill_00352_001	=	352001,
		eBattleSkill_00353_001	=	353001,
		eBattleSkill_00353_002	=	353002,
		eBattleSkill_00353_003	=	353003,
		eBattleSkill_00353_004	=	353004,
		eBattleSkill_00354_001	=	354001,
		eBattleSkill_00354_002	=	354002,
		eBattleSkill_00354_003	=	354003,
		eBattleSkill_00354_004	=	354004,
		eBattleSkill_00354_005	=	354005,
		eBattleSkill_00354_006	=	354006,
		eBattleSkill_00355_001	=	355001,
		eBattleSkill_00355_002	=	355002,
		eBattleSkill_00355_003	=	355003,
		eBattleSkill_00355_004	=	355004,
		eBattleSkill_00355_005	=	355005,
		eBattleSkill_00355_006	=	355006,
		eBattleSkill_00355_007	=	355007,
		eBattleSkill_00356_001	=	356001,
		eBattleSkill_00356_002	=	356002,
		eBattleSkill_00356_003	=	356003,
		eBattleSkill_00356_004	=	356004,
		eBattleSkill_00356_005	=	356005,
		eBattleSkill_00356_006	=	356006,
		eBattleSkill_00356_007	=	356007,
		eBattleSkill_00357_001	=	357001,
		eBattleSkill_00357_002	=	357002,
		eBattleSkill_00357_003	=	357003,
		eBattleSkill_00357_004	=	357004,
		eBattleSkill_00357_005	=	357005,
		eBattleSkill_00357_006	=	357006,
		eBattleSkill_00357_007	=	357007,
		eBattleSkill_00358_001	=	358001,
		eBattleSkill_00358_002	=	358002,
		eBattleSkill_00358_003	=	358003,
		eBattleSkill_00358_004	=	358004,
		eBattleSkill_00359_001	=	359001,
		eBattleSkill_00359_002	=	359002,
		eBattleSkill_00359_003	=	359003,
		eBattleSkill_00359_004	=	359004,
		eBattleSkill_00360_001	=	360001,
		eBattleSkill_00361_001	=	361001,
		eBattleSkill_00361_002	=	361002,
		eBattleSkill_00361_003	=	361003,
		eBattleSkill_00361_004	=	361004,
		eBattleSkill_00361_005	=	361005,
		eBattleSkill_00361_006	=	361006,
		eBattleSkill_00361_007	=	361007,
		eBattleSkill_00362_001	=	362001,
		eBattleSkill_00362_002	=	362002,
		eBattleSkill_00362_003	=	362003,
		eBattleSkill_00362_004	=	362004,
		eBattleSkill_00362_005	=	362005,
		eBattleSkill_00362_006	=	362006,
		eBattleSkill_00363_001	=	363001,
		eBattleSkill_00363_002	=	363002,
		eBattleSkill_00363_003	=	363003,
		eBattleSkill_00363_004	=	363004,
		eBattleSkill_00364_001	=	364001,
		eBattleSkill_00364_002	=	364002,
		eBattleSkill_00364_003	=	364003,
		eBattleSkill_00364_004	=	364004,
		eBattleSkill_00365_001	=	365001,
		eBattleSkill_00366_001	=	366001,
		eBattleSkill_00367_001	=	367001,
		eBattleSkill_00368_001	=	368001,
		eBattleSkill_00368_002	=	368002,
		eBattleSkill_00368_003	=	368003,
		eBattleSkill_00368_004	=	368004,
		eBattleSkill_00368_005	=	368005,
		eBattleSkill_00368_006	=	368006,
		eBattleSkill_00368_007	=	368007,
		eBattleSkill_00369_001	=	369001,
		eBattleSkill_00369_002	=	369002,
		eBattleSkill_00369_003	=	369003,
		eBattleSkill_00369_004	=	369004,
		eBattleSkill_00369_005	=	369005,
		eBattleSkill_00369_006	=	369006,
		eBattleSkill_00369_007	=	369007,
		eBattleSkill_00370_001	=	370001,
		eBattleSkill_00370_002	=	370002,
		eBattleSkill_00370_003	=	370003,
		eBattleSkill_00370_004	=	370004,
		eBattleSkill_00370_005	=	370005,
		eBattleSkill_00370_006	=	370006,
		eBattleSkill_00371_001	=	371001,
		eBattleSkill_00371_002	=	371002,
		eBattleSkill_00371_003	=	371003,
		eBattleSkill_00371_004	=	371004,
		eBattleSkill_00371_005	=	371005,
		eBattleSkill_00371_006	=	371006,
		eBattleSkill_00372_001	=	372001,
		eBattleSkill_00372_002	=	372002,
		eBattleSkill_00372_003	=	372003,
		eBattleSkill_00372_004	=	372004,
		eBattleSkill_00373_001	=	373001,
		eBattleSkill_00374_001	=	374001,
		eBattleSkill_00375_001	=	375001,
		eBattleSkill_00375_002	=	375002,
		eBattleSkill_00375_003	=	375003,
		eBattleSkill_00375_004	=	375004,
		eBattleSkill_00375_005	=	375005,
		eBattleSkill_00375_006	=	375006,
		eBattleSkill_00375_007	=	375007,
		eBattleSkill_00375_008	=	375008,
		eBattleSkill_00376_001	=	376001,
		eBattleSkill_00376_002	=	376002,
		eBattleSkill_00376_003	=	376003,
		eBattleSkill_00376_004	=	376004,
		eBattleSkill_00376_005	=	376005,
		eBattleSkill_00376_006	=	376006,
		eBattleSkill_00377_001	=	377001,
		eBattleSkill_00377_002	=	377002,
		eBattleSkill_00377_003	=	377003,
		eBattleSkill_00377_004	=	377004,
		eBattleSkill_00377_005	=	377005,
		eBattleSkill_00377_006	=	377006,
		eBattleSkill_00378_001	=	378001,
		eBattleSkill_00378_002	=	378002,
		eBattleSkill_00378_003	=	378003,
		eBattleSkill_00378_004	=	378004,
		eBattleSkill_00379_001	=	379001,
		eBattleSkill_00379_002	=	379002,
		eBattleSkill_00379_003	=	379003,
		eBattleSkill_00379_004	=	379004,
		eBattleSkill_00379_005	=	379005,
		eBattleSkill_00379_006	=	379006,
		eBattleSkill_00380_001	=	380001,
		eBattleSkill_00380_002	=	380002,
		eBattleSkill_00380_003	=	380003,
		eBattleSkill_00380_004	=	380004,
		eBattleSkill_00381_001	=	381001,
		eBattleSkill_00381_002	=	381002,
		eBattleSkill_00381_003	=	381003,
		eBattleSkill_00381_004	=	381004,
		eBattleSkill_00381_005	=	381005,
		eBattleSkill_00381_006	=	381006,
		eBattleSkill_00382_001	=	382001,
		eBattleSkill_00382_002	=	382002,
		eBattleSkill_00382_003	=	382003,
		eBattleSkill_00382_004	=	382004,
		eBattleSkill_00382_005	=	382005,
		eBattleSkill_00382_006	=	382006,
		eBattleSkill_00383_001	=	383001,
		eBattleSkill_00384_001	=	384001,
		eBattleSkill_00385_001	=	385001,
		eBattleSkill_00386_001	=	386001,
		eBattleSkill_00386_002	=	386002,
		eBattleSkill_00386_003	=	386003,
		eBattleSkill_00386_004	=	386004,
		eBattleSkill_00386_005	=	386005,
		eBattleSkill_00386_006	=	386006,
		eBattleSkill_00386_007	=	386007,
		eBattleSkill_00387_001	=	387001,
		eBattleSkill_00387_002	=	387002,
		eBattleSkill_00387_003	=	387003,
		eBattleSkill_00387_004	=	387004,
		eBattleSkill_00387_005	=	387005,
		eBattleSkill_00387_006	=	387006,
		eBattleSkill_00387_007	=	387007,
		eBattleSkill_00388_001	=	388001,
		eBattleSkill_00388_002	=	388002,
		eBattleSkill_00388_003	=	388003,
		eBattleSkill_00388_004	=	388004,
		eBattleSkill_00388_005	=	388005,
		eBattleSkill_00388_006	=	388006,
		eBattleSkill_00388_007	=	388007,
		eBattleSkill_00389_001	=	389001,
		eBattleSkill_00389_002	=	389002,
		eBattleSkill_00389_003	=	389003,
		eBattleSkill_00389_004	=	389004,
		eBattleSkill_00389_005	=	389005,
		eBattleSkill_00389_006	=	389006,
		eBattleSkill_00390_001	=	390001,
		eBattleSkill_00390_002	=	390002,
		eBattleSkill_00390_003	=	390003,
		eBattleSkill_00390_004	=	390004,
		eBattleSkill_00390_005	=	390005,
		eBattleSkill_00390_006	=	390006,
		eBattleSkill_00391_001	=	391001,
		eBattleSkill_00391_002	=	391002,
		eBattleSkill_00391_003	=	391003,
		eBattleSkill_00391_004	=	391004,
		eBattleSkill_00392_001	=	392001,
		eBattleSkill_00392_002	=	392002,
		eBattleSkill_00392_003	=	392003,
		eBattleSkill_00392_004	=	392004,
		eBattleSkill_00393_001	=	393001,
		eBattleSkill_00393_002	=	393002,
		eBattleSkill_00393_003	=	393003,
		eBattleSkill_00393_004	=	393004,
		eBattleSkill_00393_005	=	393005,
		eBattleSkill_00393_006	=	393006,
		eBattleSkill_00394_001	=	394001,
		eBattleSkill_00394_002	=	394002,
		eBattleSkill_00394_003	=	394003,
		eBattleSkill_00394_004	=	394004,
		eBattleSkill_00394_005	=	394005,
		eBattleSkill_00394_006	=	394006,
		eBattleSkill_00395_001	=	395001,
		eBattleSkill_00395_002	=	395002,
		eBattleSkill_00395_003	=	395003,
		eBattleSkill_00395_004	=	395004,
		eBattleSkill_00395_005	=	395005,
		eBattleSkill_00395_006	=	395006,
		eBattleSkill_00395_007	=	395007,
		eBattleSkill_00396_001	=	396001,
		eBattleSkill_00396_002	=	396002,
		eBattleSkill_00396_003	=	396003,
		eBattleSkill_00396_004	=	396004,
		eBattleSkill_00396_005	=	396005,
		eBattleSkill_00396_006	=	396006,
		eBattleSkill_00397_001	=	397001,
		eBattleSkill_00397_002	=	397002,
		eBattleSkill_00397_003	=	397003,
		eBattleSkill_00397_004	=	397004,
		eBattleSkill_00397_005	=	397005,
		eBattleSkill_00397_006	=	397006,
		eBattleSkill_00398_001	=	398001,
		eBattleSkill_00398_002	=	398002,
		eBattleSkill_00398_003	=	398003,
		eBattleSkill_00398_004	=	398004,
		eBattleSkill_00399_001	=	399001,
		eBattleSkill_00399_002	=	399002,
		eBattleSkill_00399_003	=	399003,
		eBattleSkill_00399_004	=	399004,
		/// <summary>
		/// The same packing holds for these larger values. 10002005 is group 10002, position 4, and
		/// 10000001 is group 10000, position 0.
		/// </summary>
		eBattleSkill_10000_001	=	10000001,
		eBattleSkill_10001_001	=	10001001,
		eBattleSkill_10002_001	=	10002001,
		eBattleSkill_10002_002	=	10002002,
		eBattleSkill_10002_003	=	10002003,
		eBattleSkill_10002_004	=	10002004,
		eBattleSkill_10002_005	=	10002005,
		eBattleSkill_10002_006	=	10002006,
		eBattleSkill_10002_007	=	10002007,
		eBattleSkill_10003_001	=	10003001,
		eBattleSkill_10003_002	=	10003002,
		eBattleSkill_10003_003	=	10003003,
		eBattleSkill_10004_001	=	10004001,
		eBattleSkill_10005_001	=	10005001,
		eBattleSkill_10006_001	=	10006001,
		eBattleSkill_10007_001	=	10007001,
		eBattleSkill_10008_001	=	10008001,
		eBattleSkill_10009_001	=	10009001,
		eBattleSkill_10010_001	=	10010001,
		eBattleSkill_10011_001	=	10011001,
		eBattleSkill_10012_001	=	10012001,
		eBattleSkill_10013_001	=	10013001,
		eBattleSkill_10014_001	=	10014001,
		eBattleSkill_10015_001	=	10015001,
		eBattleSkill_10016_001	=	10016001,
		eBattleSkill_10017_001	=	10017001,
		eBattleSkill_10018_001	=	10018001,
		eBattleSkill_10019_001	=	10019001,
		eBattleSkill_10020_001	=	10020001,
		eBattleSkill_10021_001	=	10021001,
		eBattleSkill_10022_001	=	10022001,
		eBattleSkill_10023_001	=	10023001,
		eBattleSkill_10024_001	=	10024001,
		eBattleSkill_10025_001	=	10025001,
		eBattleSkill_10026_001	=	10026001,
		eBattleSkill_10027_001	=	10027001,
		eBattleSkill_10028_001	=	10028001,
		eBattleSkill_10029_001	=	10029001,
		eBattleSkill_10030_001	=	10030001,
		eBattleSkill_10031_001	=	10031001,
		eBattleSkill_10032_001	=	10032001,
		eBattleSkill_10033_001	=	10033001,
		eBattleSkill_10034_001	=	10034001,
		eBattleSkill_10035_001	=	10035001,
		eBattleSkill_10036_001	=	10036001,
		eBattleSkill_10037_001	=	10037001,
		eBattleSkill_10038_001	=	10038001,
		eBattleSkill_10039_001	=	10039001,
		eBattleSkill_10040_001	=	10040001,
		eBattleSkill_10041_001	=	10041001,
		eBattleSkill_10042_001	=	10042001,
		eBattleSkill_10043_001	=	10043001,
		eBattleSkill_10044_001	=	10044001,
		eBattleSkill_10045_001	=	10045001,
		eBattleSkill_10046_001	=	10046001,
		eBattleSkill_10047_001	=	10047001,
		eBattleSkill_10048_001	=	10048001,
		eBattleSkill_10049_001	=	10049001,
		eBattleSkill_10050_001	=	10050001,
		eBattleSkill_10051_001	=	10051001,
		eBattleSkill_10052_001	=	10052001,
		eBattleSkill_10053_001	=	10053001,
		eBattleSkill_10054_001	=	10054001,
		eBattleSkill_10055_001	=	10055001,
		eBattleSkill_10056_001	=	10056001,
		eBattleSkill_10057_001	=	10057001,
		eBattleSkill_10058_001	=	10058001,
		eBattleSkill_10059_001	=	10059001,
		eBattleSkill_10060_001	=	10060001,
		eBattleSkill_10061_001	=	10061001,
		eBattleSkill_10062_001	=	10062001,
		eBattleSkill_10063_001	=	10063001,
		eBattleSkill_10064_001	=	10064001,
		eBattleSkill_10065_001	=	10065001,
		eBattleSkill_10066_001	=	10066001,
		eBattleSkill_10067_001	=	10067001,
		eBattleSkill_10068_001	=	10068001,
		eBattleSkill_10069_001	=	10069001,
		eBattleSkill_10070_001	=	10070001,
		eBattleSkill_10071_001	=	10071001,
		eBattleSkill_10072_001	=	10072001,
		eBattleSkill_10072_002	=	10072002,
		eBattleSkill_10072_003	=	10072003,
		eBattleSkill_10072_004	=	10072004,
		eBattleSkill_10073_001	=	10073001,
		eBattleSkill_10074_001	=	10074001,
		eMax		=	10074002,
		
	}

	private static readonly string m_DBFile = "xlsDB/BattleSkillParam";	

	// テーブルデータ(ID,LevelのKey値で複数持てる)
	private static Dictionary< int, List<Element> > m_DB = null;							
	/// <summary>
	/// Every loaded row's id in file order, duplicates included. Each call to LoadParam rebuilds
	/// it, and rows skipped for an empty first cell add nothing.
	/// </summary>
	private static List<eID> m_DBKeyList = null;
	
	/// <summary>
	/// Parses a Unity TextAsset and replaces all cached skill data. The reader is only needed until
	/// LoadParam has copied every row into Elements.
	/// </summary>
	public static void Load( TextAsset text ){
		UnicodeCSVReader reader = new UnicodeCSVReader( text );
		LoadParam(reader);
		reader = null;
	}
	
	/// <summary>
	/// Raw-text counterpart of the TextAsset overload. textparse must fill the reader before
	/// LoadParam asks it for rows.
	/// </summary>
	public static void Load( string text ){
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse( text );
		LoadParam(reader);
		reader = null;
	}
	
	/// <summary>
	/// Rebuilds m_DB and m_DBKeyList from every reader row. Each non-empty row becomes a new
	/// Element whose fields are read by eColumn position. Attack counts are normalised, the job is
	/// shifted by one, and both effect cells are unpacked into id and colour. The Element is then
	/// appended to the group list for id / 1000. Lookups rely on the rows of a group appearing in
	/// level order, because Get and GetByIntelligence both work from list positions.
	/// </summary>
	static void LoadParam(UnicodeCSVReader reader){
		// New containers on each call, so a second load discards the earlier data instead of
		// merging with it. Elements a caller already holds stay usable but are no longer reachable
		// through Get.
		m_DB = new Dictionary< int, List<Element >>();
		m_DBKeyList = new List<eID>();

		int rowMax = reader.getRowSize();
		for ( int r = 0; r < rowMax; r++ ) {
			// Rows whose first cell is empty are skipped before anything is read, so they add
			// neither an id nor an Element.
			if(reader.get(r,0) == string.Empty){
				continue;
			}
			// The numeric id comes from column 1; column 0 only decides whether the row is read.
			int enumValue	= reader.getInt(r, (int)eColumn.e_BattleSkillEnumValue);
			
			// Recorded before the group insert. A repeated id is added twice here, and its second
			// Element lands at a later position in the same group.
			m_DBKeyList.Add((eID)enumValue);
			Element elem = new Element();
			
			// Cast without a range check; see eSkillType.
			elem.m_Type						= (eSkillType)reader.getInt(r, (int)eColumn.e_Type);
			elem.m_Name						= reader.get(r, (int)eColumn.e_Name);
			elem.m_Lv						= reader.getInt(r, (int)eColumn.e_Lv);
			elem.m_LvMax					= reader.getInt(r, (int)eColumn.e_LvMax);
			elem.m_LvIntelligence			= reader.getInt(r, (int)eColumn.e_LvIntelligence);
			elem.m_SkillPoint				= reader.getInt(r, (int)eColumn.e_SkillPoint );
			elem.m_TargetType				= (eTargetType)reader.getInt(r, (int)eColumn.e_TargetType );
			elem.m_AttackNum				= reader.getInt(r, (int)eColumn.e_AttackNum );
			// A zero attack count is read as a single hit, e.g. cell 0 becomes 1. Negative cells
			// are kept as they are.
			if( elem.m_AttackNum == 0 )elem.m_AttackNum = 1;
			elem.m_AttackNumMax				= reader.getInt(r, (int)eColumn.e_AttackNumMax );
			// Must run after the m_AttackNum fix, so a zero maximum falls back to the already
			// normalised count: cells 0 and 0 give 1 and 1.
			if( elem.m_AttackNumMax == 0 )elem.m_AttackNumMax = elem.m_AttackNum;
			elem.m_AttackNumMaxRate			= reader.getFloat(r, (int)eColumn.e_AttackNumMaxRate );
			elem.m_SPMultiAtkID				= reader.getInt(r, (int)eColumn.e_SPMultiAtkID );
			elem.m_Soldier					= reader.getFloat(r, (int)eColumn.e_Soldier );
			elem.m_DamageRate				= reader.getFloat(r, (int)eColumn.e_DamageRate );
			elem.m_PDamageRate				= reader.getFloat(r, (int)eColumn.e_PercenageDamageRate );
			elem.m_Attack					= reader.getFloat(r, (int)eColumn.e_Attack );
			elem.m_Diffence					= reader.getFloat(r, (int)eColumn.e_Diffence );
			elem.m_Skill					= reader.getFloat(r, (int)eColumn.e_Skill );
			elem.m_Lancer					= reader.getFloat(r, (int)eColumn.e_Lancer );
			elem.m_Cavalry					= reader.getFloat(r, (int)eColumn.e_Cavalry );
			elem.m_Archer					= reader.getFloat(r, (int)eColumn.e_Archer );
			elem.m_Gunner					= reader.getFloat(r, (int)eColumn.e_Gunner );
			elem.m_Ninja					= reader.getFloat(r, (int)eColumn.e_Ninja );
			elem.m_GunCavalry				= reader.getFloat(r, (int)eColumn.e_GunCavalry );
			elem.m_Head						= reader.getFloat(r, (int)eColumn.e_Head );
			elem.m_Tower					= reader.getFloat(r, (int)eColumn.e_Tower );
			elem.m_FoodStorehouse			= reader.getFloat(r, (int)eColumn.e_FoodStorehouse );
			elem.m_Range					= reader.getFloat(r, (int)eColumn.e_Range );
			elem.m_Move						= reader.getFloat(r, (int)eColumn.e_Move );
			elem.m_Cure						= reader.getFloat(r, (int)eColumn.e_Cure );
			elem.m_EffectSkillPoint			= reader.getInt(r, (int)eColumn.e_EffectSkillPoint );
			elem.m_ScoutArea				= reader.getInt(r, (int)eColumn.e_ScoutArea );
			int job	= reader.getInt(r, (int)eColumn.e_ChangeJob );
			// Stored one lower than the cell, so cell 3 gives job type value 2 and cell 0 gives
			// -1.
			elem.m_ChangeJob				= (CardParam.eJobType)( job - 1 );
			elem.m_ChangeTurn				= reader.getInt(r, (int)eColumn.e_ChangeTurn );
			elem.m_ChangeSRange				= reader.getInt(r, (int)eColumn.e_ChangeSRange );
			elem.m_ChangeSArea				= reader.getInt(r, (int)eColumn.e_ChangeSArea );
			elem.m_Turn						= reader.getInt(r, (int)eColumn.e_Turn );
			elem.m_AreaID					= reader.getInt(r, (int)eColumn.e_AreaID );
			elem.m_SPAreaID					= reader.getInt(r, (int)eColumn.e_SPAreaID );
			elem.m_SkillRange				= reader.getInt(r, (int)eColumn.e_SkillRange );
			// Read as raw text. Its <br> markers are replaced by line breaks at the end of the
			// loop body, after the Element is already stored.
			elem.m_Explanation				= reader.get(r, (int)eColumn.e_Explanation );
			int eff							= reader.getInt(r, (int)eColumn.e_EffectID );
			// Packed effect: above 100, the hundreds part is the colour and the rest is the id.
			// 305 gives id 5 with colour 3 (Green), and 201 gives id 1 with Yellow. 100 itself is
			// not above 100, so it stays id 100 with colour None.
			if( eff > 100 ){
				elem.m_EffectID					= eff % 100;
				elem.m_EffectColor				= (eEffectColor)( eff / 100);
			}else{
				elem.m_EffectID					= eff;
				elem.m_EffectColor				= eEffectColor.None;
			}
			// The delayed effect cell reuses eff and the same packing: 402 gives delayed id 2 in
			// Blue, and 0 gives id 0 with None.
			eff								= reader.getInt(r, (int)eColumn.e_DelayEffectID );
			if( eff > 100 ){
				elem.m_DelayEffectID			= eff % 100;
				elem.m_DelayEffectColor			= (eEffectColor)( eff / 100);
			}else{
				elem.m_DelayEffectID			= eff;
				elem.m_DelayEffectColor			= eEffectColor.None;
			}
			elem.m_TargetCondition				= reader.getInt(r, (int)eColumn.e_TargetCondition );
			// Both clan cells are cast straight to CardParam.eFamily and fill the two slots
			// allocated by Element.
			elem.m_ClanRestriction[0]			= (CardParam.eFamily)reader.getInt(r, (int)eColumn.e_ClanRestriction_1 );
			elem.m_ClanRestriction[1]			= (CardParam.eFamily)reader.getInt(r, (int)eColumn.e_ClanRestriction_2 );
			// Kept as a plain int so the counters can test bits with 1 << (int)eStateChange.
			elem.m_StateChange					= reader.getInt(r, (int)eColumn.e_StateChange );
			elem.m_ChangeRate					= reader.getFloat(r, (int)eColumn.e_ChangeRate );
			// The twenty cancel cells are read in the eColumn order. A column added to the table
			// needs both an eColumn member at the right position and a line here.
			elem.m_AtkCngCancel					= reader.getInt(r, (int)eColumn.e_AttackChangeCancel);
			elem.m_DefCngCancel					= reader.getInt(r, (int)eColumn.e_DiffenceChangeCancel);
			elem.m_SklCngCancel					= reader.getInt(r, (int)eColumn.e_SkillChangeCancel);
			elem.m_LanCngCancel					= reader.getInt(r, (int)eColumn.e_LancerChangeCancel);
			elem.m_CavCngCancel					= reader.getInt(r, (int)eColumn.e_CavalryChangeCancel);
			elem.m_ArcCngCancel					= reader.getInt(r, (int)eColumn.e_ArcherChangeCancel);
			elem.m_GunCngCancel					= reader.getInt(r, (int)eColumn.e_GunnerChangeCancel);
			elem.m_NinCngCancel					= reader.getInt(r, (int)eColumn.e_NinjaChangeCancel);
			elem.m_GCaCngCancel					= reader.getInt(r, (int)eColumn.e_GunCavalryChangeCancel);
			elem.m_RanCngCancel					= reader.getInt(r, (int)eColumn.e_RangeChangeCancel);
			elem.m_MovCngCancel					= reader.getInt(r, (int)eColumn.e_MoveChangeCancel);
			elem.m_RecCngCancel					= reader.getInt(r, (int)eColumn.e_CureChangeCancel);
			elem.m_SSkCngCancel					= reader.getInt(r, (int)eColumn.e_SealSkillChangeCancel);
			elem.m_DCtCngCancel					= reader.getInt(r, (int)eColumn.e_DisableCounterChangeCancel);
			elem.m_DAkCngCancel					= reader.getInt(r, (int)eColumn.e_DisableAttackChangeCancel);
			elem.m_AmbCngCancel					= reader.getInt(r, (int)eColumn.e_AmbushChangeCancel);
			elem.m_DomCngCancel					= reader.getInt(r, (int)eColumn.e_DoomCancel);
			elem.m_DRcCngCancel					= reader.getInt(r, (int)eColumn.e_DisableRecoveryChangeCancel );
			elem.m_SRgCngCancel					= reader.getInt(r, (int)eColumn.e_SRangeChangeCancel );
			elem.m_SArCngCancel					= reader.getInt(r, (int)eColumn.e_SAreaChangeCancel );
			
			// Group key is the id without its last three digits; integer division turns 25003 into
			// 25.
			int idkey = enumValue/1000;
			if(!m_DB.ContainsKey( idkey )){
				m_DB[idkey] = new List<Element>();
			}
			// Appended in row order, so the n-th row of a group is level n only if the table lists
			// its levels in order without gaps. The <br> replacement below runs after this Add and
			// still reaches the stored Element, because the list holds the same object.
			m_DB[idkey].Add( elem );
			
			
			//改行処理
			elem.m_Explanation = elem.m_Explanation.Replace( "<br>", "\n" );
		}
		
	}
	
	/// <summary>
	/// 指定idのスキル情報を取得
	/// </summary>
	/// <param name="id">個別ID参照</param>
	public static Element Get(eID id){
		
		// The invalid id returns null before any arithmetic. For every other id, m_DB must already
		// be loaded.
		if(id == eID.eInvalid)	{	return null; }
		
		// Same group key as in LoadParam: 25003 / 1000 = 25.
		int idkey = (int)id/1000;
		if(m_DB.ContainsKey(idkey)){
			// Position from the last three digits, minus one because levels start at 1: 25003
			// gives position 2.
			int Index = (int)id % 1000 - 1;
			// A level beyond the group's row count gives null rather than an exception, e.g. 25009
			// when group 25 has six rows.
			if(m_DB[idkey].Count > Index){
				return m_DB[idkey][Index];
			}
		}
		// Null also when the group key was never loaded.
		return null;
	}
	
	/// <summary>
	/// 指定idのスキル情報を取得(引数の知力で行える最も難しい)
	/// </summary>
	/// <param name="id">个体参照</param>
	/// <param name="intelligence">知力值</param>
	public static Element GetByIntelligence(eID id, int intelligence){
		// Returns the last element of the group, in row order, whose m_LvIntelligence does not
		// exceed the given value. The level part of id is ignored; only id / 1000 selects the
		// group, so 25001 and 25004 give the same answer.
		if(id == eID.eInvalid)	{	return null; }
		
		Element retElem = null;
		int idkey = (int)id/1000;
		// An unknown group returns null at once; a known group always has at least one row, since
		// groups are created only when a row is added.
		if(!m_DB.ContainsKey(idkey)){
			return null;
		}
		List<Element> list = m_DB[idkey];
		// The loop stops at the first row whose requirement is too high, so it assumes
		// requirements rise with row order. With requirements 0, 30 and 60 and intelligence 45, it
		// keeps the 30 row and breaks at 60. With intelligence 60 it returns the 60 row, because
		// an equal value passes. If the first row already needs more, null is returned.
		foreach(Element elem in list)
		{
			if(elem.m_LvIntelligence > intelligence)	break;
			retElem = elem;
		}
		return retElem;
	}
	
	/// <summary>
	/// 読み込んだID一覧取得
	/// </summary>
	/// <returns>The identifier list.</returns>
	public static List<eID> GetIDList(){
		// Returns the list field itself, not a copy, so changes a caller makes show up in later
		// calls until the next load. It is null before any load.
		return m_DBKeyList;
	}
	
	//スキルに何個能力変化項目があるか
	//ダメージスキルには限らない
	public static int GetCnt_StatusChange(Element elem, bool damage, int IgnoreBit = 0, RDHTypes.StatusChangeRecord[] records = null){
		// Counts items only when the skill is not a damage skill, or when it has a positive
		// m_DamageRate or m_PDamageRate. A damage skill with both rates at 0 or below returns 0.
		// Each item then needs its IgnoreBit flag clear, a nonzero value and, for most items,
		// m_Turn above 0. Example: m_Attack 1.2, m_Diffence 0.8, m_Turn 3 and IgnoreBit = Diffence
		// (0x2) give 1.
		int Cnt = 0;
		//変化系スキルである	||	スキル効果に現在値%によるダメージがある場合は、トータル能力含め変化項目とする
		if(!damage || ( damage && (elem.m_DamageRate > 0.0f || elem.m_PDamageRate > 0f ) ) ){
			// Attack, defence, range, move and cure count only while m_Turn is above 0, so a
			// one-off value with no duration is not a change here.
			if( ( IgnoreBit & (int)eStatusChangeType.Attack ) == 0 && elem.m_Attack != 0.0f && elem.m_Turn > 0){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.Diffence ) == 0 && elem.m_Diffence != 0.0f && elem.m_Turn > 0){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.Range ) == 0 && elem.m_Range != 0.0f && elem.m_Turn > 0){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.Move ) == 0 && elem.m_Move != 0.0f && elem.m_Turn > 0){Cnt++;}
			// Skill-point, scout-area, skill-range and skill-area changes count without any turn
			// check.
			if( ( IgnoreBit & (int)eStatusChangeType.EffectSkillPoint ) == 0 && elem.m_EffectSkillPoint != 0 ){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.ScoutArea ) == 0 && elem.m_ScoutArea != 0){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.Cure ) == 0 && elem.m_Cure != 0.0f && elem.m_Turn > 0){Cnt++;}
			// A turn change counts only when the caller passes a records array. Its contents are
			// never read; it is only tested against null.
			if( ( IgnoreBit & (int)eStatusChangeType.ChangeTurn ) == 0 && elem.m_ChangeTurn != 0 && records != null){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.ChangeSRange ) == 0 && elem.m_ChangeSRange != 0){Cnt++;}
			if( ( IgnoreBit & (int)eStatusChangeType.ChangeSArea ) == 0 && elem.m_ChangeSArea != 0){Cnt++;}
			// These four state bits have no IgnoreBit flag, so a caller cannot mask them. Each
			// counts separately when set with m_Turn above 0, so a bitmask of 9 adds 2.
			if( ( elem.m_StateChange & (1 << (int)eStateChange.SealSkill) ) != 0 && elem.m_Turn > 0){Cnt++;}
			if( ( elem.m_StateChange & (1 << (int)eStateChange.DisableCounter) ) != 0 && elem.m_Turn > 0){Cnt++;}
			if( ( elem.m_StateChange & (1 << (int)eStateChange.DisableAttack) ) != 0 && elem.m_Turn > 0){Cnt++;}
			if( ( elem.m_StateChange & (1 << (int)eStateChange.DisableRecovery) ) != 0 && elem.m_Turn > 0){Cnt++;}
			// Unlike the four bits above, DoomCnt can be masked with eStatusChangeType.DoomCnt.
			if( ( IgnoreBit & (int)eStatusChangeType.DoomCnt ) == 0 && ( elem.m_StateChange & (1 << (int)eStateChange.DoomCnt) ) != 0 && elem.m_Turn > 0){Cnt++;}
			// Counts a job change whenever the job differs from eInvalid, with no turn check.
			if( ( IgnoreBit & (int)eStatusChangeType.ChangeJob ) == 0  && elem.m_ChangeJob != CardParam.eJobType.eInvalid){Cnt++;}
		}
		// Tolerance fields, the Ambush and DeadlyBlow bits and the cancel fields never add to this
		// count.
		return Cnt;
	}

	//スキルに何個パワーアップする能力変化項目があるか
	//ダメージスキルには限らないが通常は同時に入っている事はない
	public static int GetCnt_PowerUpStatus(Element elem){
		// Counts increases. Attack and defence count above 1.0; range, move, cure, skill range and
		// skill area count above 0; each of these also needs m_Turn above 0. Skill points count
		// above 0 with no turn check. m_Attack 1.3 with m_Turn 2 counts, while 0.8 does not.
		int Cnt = 0;
		if( elem.m_Attack > 1.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_Diffence > 1.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_Range > 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_Move > 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_EffectSkillPoint > 0 ){Cnt++;}
		if( elem.m_Cure > 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_ChangeSRange > 0  && elem.m_Turn > 0){Cnt++;}
		if( elem.m_ChangeSArea > 0  && elem.m_Turn > 0){Cnt++;}
		return Cnt;
	}
	
	//スキルに何個パワーダウンする能力変化項目があるか
	//ダメージスキルには限らないが通常は同時に入っている事はない
	public static int GetCnt_PowerDownStatus(Element elem){
		// Counts decreases. Attack, defence, range, move, skill range and skill area count below 0
		// with m_Turn above 0; skill points count below 0 with no turn check. An attack of 0.8 is
		// counted by neither this method nor GetCnt_PowerUpStatus.
		int Cnt = 0;
		if( elem.m_Attack < 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_Diffence < 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_Range < 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_Move < 0.0f && elem.m_Turn > 0){Cnt++;}
		if( elem.m_EffectSkillPoint < 0 ){Cnt++;}
		if( elem.m_ChangeSRange < 0  && elem.m_Turn > 0){Cnt++;}
		if( elem.m_ChangeSArea < 0  && elem.m_Turn > 0){Cnt++;}
		// The five harmful state bits together add at most one: a bitmask of 1 | 8 | 64 still adds
		// 1, and only while m_Turn is above 0. GetCnt_StatusChange counts the same bits one by one
		// instead.
		if( (elem.m_StateChange & (1 << (int)eStateChange.SealSkill) ) != 0 
		  ||(elem.m_StateChange & (1 << (int)eStateChange.DisableAttack) ) != 0
		  ||(elem.m_StateChange & (1 << (int)eStateChange.DisableRecovery) ) != 0
		  ||(elem.m_StateChange & (1 << (int)eStateChange.DisableCounter) ) != 0
		  ||(elem.m_StateChange & (1 << (int)eStateChange.DoomCnt) ) != 0){
			if(elem.m_Turn > 0){
				Cnt++;
			}
		}
		return Cnt;
	}
	
	//スキルに何個耐性を減らす項目があるか(上げる項目の数取得でも可)
	public static int GetCnt_UpToleranceSkill(Element elem){
		// Returns 0 at once for a zero-turn skill. Otherwise it counts tolerance fields below 0
		// and each Prevent field above 0, so m_Lancer -0.2 with m_PreventSealSkill 1 gives 2.
		int Cnt = 0;
		if( elem.m_Turn == 0 ){return Cnt;}
		if( elem.m_Skill < 0.0f ){Cnt++;}
		if( elem.m_Lancer < 0.0f ){Cnt++;}
		if( elem.m_Cavalry < 0.0f ){Cnt++;}
		if( elem.m_Archer < 0.0f ){Cnt++;}
		if( elem.m_Gunner < 0.0f ){Cnt++;}
		if( elem.m_Ninja < 0.0f ){Cnt++;}
		if( elem.m_GunCavalry < 0.0f ){Cnt++;}
		if( elem.m_PreventSealSkill > 0 ){Cnt++;}
		if( elem.m_PreventDisAttack > 0 ){Cnt++;}
		if( elem.m_PreventDisCounter > 0 ){Cnt++;}
		if( elem.m_PreventDeadlyBlow > 0 ){Cnt++;}
		return Cnt;
	}
	
	//スキルに何個耐性を減らす項目があるか(上げる項目の数取得でも可)
	public static int GetCnt_DownToleranceSkill(Element elem){
		// Counts tolerance fields above 1.0, after the same zero-turn exit. Prevent fields are not
		// counted here; m_Gunner 1.5 alone gives 1.
		int Cnt = 0;
		if( elem.m_Turn == 0 ){return Cnt;}
		if( elem.m_Skill > 1.0f ){Cnt++;}
		if( elem.m_Lancer > 1.0f ){Cnt++;}
		if( elem.m_Cavalry > 1.0f ){Cnt++;}
		if( elem.m_Archer > 1.0f ){Cnt++;}
		if( elem.m_Gunner > 1.0f ){Cnt++;}
		if( elem.m_Ninja > 1.0f ){Cnt++;}
		if( elem.m_GunCavalry > 1.0f ){Cnt++;}
		return Cnt;
	}
	
	//スキルに何個耐性を変化項目があるか
	public static int GetCnt_ChangeToleranceSkill(Element elem){
		// Counts every nonzero tolerance field plus each Prevent field above 0. A value from 0 to
		// 1, e.g. m_Lancer 0.5 or exactly 1.0, counts here but in neither GetCnt_UpToleranceSkill
		// nor GetCnt_DownToleranceSkill. So this result is not always the sum of those two.
		int Cnt = 0;
		if( elem.m_Turn == 0 ){return Cnt;}
		if( elem.m_Skill != 0.0f ){Cnt++;}
		if( elem.m_Lancer != 0.0f ){Cnt++;}
		if( elem.m_Cavalry != 0.0f ){Cnt++;}
		if( elem.m_Archer != 0.0f ){Cnt++;}
		if( elem.m_Gunner != 0.0f ){Cnt++;}
		if( elem.m_Ninja != 0.0f ){Cnt++;}
		if( elem.m_GunCavalry != 0.0f ){Cnt++;}
		if( elem.m_PreventSealSkill > 0 ){Cnt++;}
		if( elem.m_PreventDisAttack > 0 ){Cnt++;}
		if( elem.m_PreventDisCounter > 0 ){Cnt++;}
		if( elem.m_PreventDeadlyBlow > 0 ){Cnt++;}
		return Cnt;
	}

	/// <summary>
	/// 各能力変化キャンセルのどれかの項目を一つでも宣言しているか
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	public static	bool IsChangeCancelSkill( Element elem )
	{
		// True exactly when GetCnt_ChangeCancelSkill would return more than 0. Both methods must
		// list the same twenty fields to stay consistent.
		bool	retF	= false;
		
		if( elem.m_AtkCngCancel != 0 ||
			elem.m_DefCngCancel != 0 ||
			elem.m_SklCngCancel != 0 ||
			elem.m_LanCngCancel != 0 ||
			elem.m_CavCngCancel != 0 ||
			elem.m_ArcCngCancel != 0 ||
			elem.m_GunCngCancel != 0 ||
			elem.m_NinCngCancel != 0 ||
			elem.m_GCaCngCancel != 0 ||
			elem.m_RanCngCancel != 0 ||
			elem.m_MovCngCancel != 0 ||
			elem.m_RecCngCancel != 0 ||
			elem.m_SSkCngCancel != 0 ||
			elem.m_DCtCngCancel != 0 ||
			elem.m_DAkCngCancel != 0 ||
			elem.m_AmbCngCancel != 0 ||
			elem.m_DomCngCancel != 0 ||
			elem.m_DRcCngCancel != 0 ||
			elem.m_SRgCngCancel != 0 ||
			elem.m_SArCngCancel != 0 ) {
			retF	= true;	
		}
		return	retF;
	}
	
	/// <summary>
	/// 各能力変化キャンセルを宣言している項目の数
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	public static int GetCnt_ChangeCancelSkill( Element elem )
	{
		// Adds one per nonzero cancel field, whatever its sign or size, so the result lies from 0
		// to 20.
		int cnt = 0;
		
		if( elem.m_AtkCngCancel != 0 ){ cnt++;}
		if( elem.m_DefCngCancel != 0 ){ cnt++;}
		if( elem.m_SklCngCancel != 0 ){ cnt++;}
		if( elem.m_LanCngCancel != 0 ){ cnt++;}
		if( elem.m_CavCngCancel != 0 ){ cnt++;}
		if( elem.m_ArcCngCancel != 0 ){ cnt++;}
		if( elem.m_GunCngCancel != 0 ){ cnt++;}
		if( elem.m_NinCngCancel != 0 ){ cnt++;}
		if( elem.m_GCaCngCancel != 0 ){ cnt++;}
		if( elem.m_RanCngCancel != 0 ){ cnt++;}
		if( elem.m_MovCngCancel != 0 ){ cnt++;}
		if( elem.m_RecCngCancel != 0 ){ cnt++;}
		if( elem.m_SSkCngCancel != 0 ){ cnt++;}
		if( elem.m_DCtCngCancel != 0 ){ cnt++;}
		if( elem.m_DAkCngCancel != 0 ){ cnt++;}
		if( elem.m_AmbCngCancel != 0 ){ cnt++;}
		if( elem.m_DomCngCancel != 0 ){ cnt++;}
		if( elem.m_DRcCngCancel != 0 ){ cnt++;}
		if( elem.m_SRgCngCancel != 0 ){ cnt++;}
		if( elem.m_SArCngCancel != 0 ){ cnt++;}
		
		return cnt;
	}
	
	/// <summary>
	/// Reports whether a StatusChange carries no change at all; a single nonzero field makes it
	/// non-empty.
	/// </summary>
	public static	bool IsEmptyStatusChange( RDHTypes.StatusChange sc )
	{
		bool	retF	= true;
		
		// A null change counts as empty.
		if( sc == null ){
			return retF;
		}
		
		// Any field left out of this list is not checked, so a new field on StatusChange needs a
		// matching term here to affect the result.
		if( sc.archer != 0.0f ||
			sc.atk != 0.0f ||
			sc.deadly_blow != 0 ||
			sc.def != 0.0f ||
			sc.disable_counter != 0 ||
			sc.disable_attack != 0 ||
			sc.skill_range != 0 ||
			sc.skill_area != 0 ||
			sc.doomCnt != 0 ||
			sc.food_warehouse != 0.0f ||
			sc.gun != 0.0f ||
			sc.gun_horse != 0.0f ||
			sc.head != 0.0f ||
			sc.horse != 0.0f ||
			sc.intll != 0.0f ||
			sc.mobility != 0.0f ||
			sc.ninja != 0.0f ||
			sc.range != 0.0f ||
			sc.recovery != 0.0f ||
			sc.scoutArea != 0 ||
			sc.seal_skill != 0 ||
			sc.skill != 0.0f ||
			sc.spear != 0.0f ||
			sc.str != 0.0f ||
			sc.tower != 0.0f 
			){
			retF = false;
		}
		return	retF;
	}
	
	/// <summary>
	/// Builds a new Element from a city-side battle skill element. It copies the name, levels, stat
	/// and tolerance values, turn, target condition, clan restriction, Prevent fields and
	/// explanation. Every other field keeps its default, so m_Type is None, m_AttackNum is 0, there
	/// is no effect id or colour, and no state bits or cancel fields are set.
	/// </summary>
	public static Element GetElemFromCBattleSkillParam( CitySkillParam_Battle.Element elem ){
		Element retElem = new Element();
		
		retElem.m_Name				= elem.m_Name;
		retElem.m_Lv				= elem.m_Lv;
		retElem.m_LvMax				= elem.m_LvMax;
		retElem.m_LvIntelligence	= elem.m_LvIntelligence;
		// The target type is always Player, whatever the source holds.
		retElem.m_TargetType		= eTargetType.Player;
		retElem.m_Attack			= elem.m_Attack;
		retElem.m_Diffence			= elem.m_Diffence;
		retElem.m_Skill				= elem.m_Skill;
		retElem.m_Archer			= elem.m_Archer;
		retElem.m_Lancer			= elem.m_Lancer;
		retElem.m_Cavalry			= elem.m_Cavalry;
		retElem.m_Gunner			= elem.m_Gunner;
		retElem.m_Ninja				= elem.m_Ninja;
		retElem.m_GunCavalry		= elem.m_GunCavalry;
		retElem.m_Head				= elem.m_Head;
		retElem.m_Tower				= elem.m_Tower;
		retElem.m_FoodStorehouse	= elem.m_FoodStorehouse;
		retElem.m_Range				= elem.m_Range;
		retElem.m_Move				= elem.m_Move;
		retElem.m_Cure				= elem.m_Cure;
		retElem.m_EffectSkillPoint	= elem.m_EffectSkillPoint;
		retElem.m_Turn				= elem.m_Turn;
		retElem.m_TargetCondition	= elem.m_TargetCondition;
		// A fresh two-slot array, so the result shares no array with the source. The loop reads
		// indices 0 and 1 of the source, so the source array needs at least two entries.
		retElem.m_ClanRestriction	= new CardParam.eFamily[2];
		for(int i = 0; i < 2; i++){
			retElem.m_ClanRestriction[i] = elem.m_ClanRestriction[i];
		}
		retElem.m_PreventSealSkill	= elem.m_PreventSealSkill;
		retElem.m_PreventDisAttack	= elem.m_PreventDisAttack;
		retElem.m_PreventDisCounter	= elem.m_PreventDisCounter;
		retElem.m_PreventDeadlyBlow	= elem.m_PreventDeadlyBlow;
		// Copied as is. The <br> replacement only happens in LoadParam, so the source text keeps
		// whatever markers it has.
		retElem.m_Explanation		= elem.m_Explanation;
		
		return retElem;
	}
	
	/// <summary>
	/// Wraps one change kind and one turn count into a new record. changeType holds the int value
	/// of the eValueType, so None is stored as -1.
	/// </summary>
	public static RDHTypes.StatusChangeRecord GetRecord( eValueType type, int turn ) {
		RDHTypes.StatusChangeRecord record = new RDHTypes.StatusChangeRecord();
		record.changeType = (int)type;
		record.turn = turn;
		
		return record;
	}
	
	/// <summary>
	/// Lists one record per kind of change the skill carries, each with the skill's m_Turn. The
	/// order is fixed: stat and tolerance changes first, then scout area, skill range and skill
	/// area, then the state bits. For example, m_Attack 1.2, m_Move 1 and m_Turn 2 give [Atk, 2]
	/// followed by [Move, 2].
	/// </summary>
	public static	RDHTypes.StatusChangeRecord[]	GetRecordsFromSkillParam( Element elem)
	{
		List<RDHTypes.StatusChangeRecord>	ls	= new List<RDHTypes.StatusChangeRecord>(); 
	
		// Zero turns give an empty array, never null, so callers can loop without a check.
		if( elem.m_Turn == 0 ){
			return ls.ToArray();
		}
		
		// Each stat field produces a record for any nonzero value, so increases and decreases both
		// appear under the same type.
		if( elem.m_Attack != 0.0f ){
			ls.Add( GetRecord( eValueType.Atk, elem.m_Turn ) );
		}
		
		if( elem.m_Diffence != 0.0f ){
			ls.Add( GetRecord( eValueType.Def, elem.m_Turn ) );
		}
		
		if( elem.m_Skill != 0.0f ){
			ls.Add( GetRecord( eValueType.Skill, elem.m_Turn ) );
		}
		
		if( elem.m_Lancer != 0.0f ){
			ls.Add( GetRecord( eValueType.Spear, elem.m_Turn ) );
		}
		
		if( elem.m_Cavalry != 0.0f ){
			ls.Add( GetRecord( eValueType.Horse, elem.m_Turn ) );
		}
		
		if( elem.m_Archer != 0.0f ){
			ls.Add( GetRecord( eValueType.Archer, elem.m_Turn ) );
		}
		
		if( elem.m_Gunner != 0.0f ){
			ls.Add( GetRecord( eValueType.Gun, elem.m_Turn ) );
		}
		
		if( elem.m_Ninja != 0.0f ){
			ls.Add( GetRecord( eValueType.Ninja, elem.m_Turn ) );
		}
		
		if( elem.m_GunCavalry != 0.0f ){
			ls.Add( GetRecord( eValueType.GunHorse, elem.m_Turn ) );
		}

		if( elem.m_Range != 0.0f ){
			ls.Add( GetRecord( eValueType.Range, elem.m_Turn ) );
		}

		if( elem.m_Move != 0.0f ){
			ls.Add( GetRecord( eValueType.Move, elem.m_Turn ) );
		}

		// Cure, scout area, skill range and skill area follow the same nonzero rule. Skill points,
		// job changes, Prevent fields and cancel fields never produce records.
		if( elem.m_Cure != 0.0f ){
			ls.Add( GetRecord( eValueType.Recovery, elem.m_Turn ) );

		}
		
		if( elem.m_ScoutArea != 0 ){
			ls.Add( GetRecord( eValueType.ScoutArea, elem.m_Turn ) );
		}

		if( elem.m_ChangeSRange != 0 ){
			ls.Add( GetRecord( eValueType.SkillRange, elem.m_Turn ) );
		}

		if( elem.m_ChangeSArea != 0 ){
			ls.Add( GetRecord( eValueType.SkillArea, elem.m_Turn ) );
		}

		// Each set state bit adds its own record, unlike GetCnt_PowerDownStatus, which folds the
		// bits into one count. Ambush gets a record here, and DeadlyBlow gets none.
		if( ( elem.m_StateChange & (1 << (int)eStateChange.SealSkill) ) != 0 ){
			ls.Add( GetRecord( eValueType.SealSkill, elem.m_Turn ) );
		}

		if( ( elem.m_StateChange & (1 << (int)eStateChange.DisableCounter) ) != 0 ){
			ls.Add( GetRecord( eValueType.DisCounter, elem.m_Turn ) );
		}

		if( ( elem.m_StateChange & (1 << (int)eStateChange.DisableAttack) ) != 0 ){
			ls.Add( GetRecord( eValueType.DisAttack, elem.m_Turn ) );
		}
		
		if( ( elem.m_StateChange & (1 << (int)eStateChange.DoomCnt) ) != 0 ){
			ls.Add( GetRecord( eValueType.DoomCnt, elem.m_Turn ) );
		}
		
		if( ( elem.m_StateChange & (1 << (int)eStateChange.Ambush) ) != 0 ){
			ls.Add( GetRecord( eValueType.Ambush, elem.m_Turn ) );
		}

		if( ( elem.m_StateChange & (1 << (int)eStateChange.DisableRecovery) ) != 0 ){
			ls.Add( GetRecord( eValueType.DisRecovey, elem.m_Turn ) );
		}
		
		// Records follow the order of the checks above, not the order of the eValueType values.
		return	ls.ToArray();
	}
	
	/// <summary>
	/// Converts an area id into a scale. The id's block gives the base: the offset from the block's
	/// first id plus 2 (plus 3 for the queen block), 5 for the whole-field ids, or the id itself
	/// when it matches no block. With GridChain, the whole-number distance from pos to the farthest
	/// target is added on top.
	/// </summary>
	public static int GetScaleFromAreaID( int areaID, Vector2 pos, BattleUnit[] targets, int SPAreaID){
		// Every branch below overwrites this starting value, so it never reaches the result.
		int scale = 1;
		if(areaID >= SkillAreaLine_FirstID && areaID <= SkillAreaLine_FinalID){
			scale = areaID - SkillAreaLine_FirstID + 2;
		}else if(areaID >= SkillAreaCross_FirstID && areaID <= SkillAreaCross_FinalID){
			scale = areaID - SkillAreaCross_FirstID + 2;
		}else if(areaID >= SkillAreaX_FirstID && areaID <= SkillAreaX_FinalID){
			scale = areaID - SkillAreaX_FirstID + 2;
		}else if(areaID >= SkillAreaRange_FirstID && areaID <= SkillAreaRange_FinalID){
			scale = areaID - SkillAreaRange_FirstID + 2;
		}else if(areaID >= SkillAllRange_All && areaID <= SkillAllRange_PWithOutOwn){
			// A fixed scale for the 500 to 504 whole-field ids, whatever the exact id.
			scale = 5;
		}else if(areaID >= SkillAreaHorizontal_FirstID && areaID <= SkillAreaHorizontal_FinalID){
			scale = areaID - SkillAreaHorizontal_FirstID + 2;
		}else if(areaID >= SkillAreaVertical_FirstID && areaID <= SkillAreaVertical_FinalID){
			scale = areaID - SkillAreaVertical_FirstID + 2;
		}else if(areaID >= SkillAreaQueen_FirstID && areaID <= SkillAreaQueen_FinalID){
			// Queen ids start one higher than the other blocks: 801 gives 3, whereas 601 gives 2.
			scale = areaID - SkillAreaQueen_FirstID + 3;
		}else if(areaID >= SkillAreaCannon_FirstID && areaID <= SkillAreaCannon_FinalID){
			scale = areaID - SkillAreaCannon_FirstID + 2;
		}else{
			// Outside every block the id is used as the scale directly, so 3 stays 3 and 200 stays
			// 200.
			scale = areaID;
		}
		// Grid chain case. targets must be non-null and non-empty here, because the first sorted
		// position is read without a check.
		if(SPAreaID == (int)eSPAreaID.GridChain){
			List<Vector2> targetPosList = new List<Vector2>();
			foreach(BattleUnit target in targets){
				// Only grid positions are kept; the units themselves are not needed for the
				// distance.
				targetPosList.Add(target.GetGridPos());
			}
			// The comparison returns dist2 - dist1 truncated to int, which sorts by descending
			// distance from pos, so position 0 holds the farthest target. Differences below 1
			// truncate to 0 and compare as equal, so targets less than one unit apart in distance
			// are not ordered between themselves.
			targetPosList.Sort( delegate(Vector2 pos1, Vector2 pos2){
				float dist1, dist2;
				dist1 = (pos1-pos).magnitude;
				dist2 = (pos2-pos).magnitude;
				return (int)(dist2-dist1);
				
			} );
			// The distance is truncated. A target at (3, 0) from pos (0, 0) adds 3 to the scale,
			// and a diagonal neighbour at about 1.41 adds 1.
			int dist = (int)(targetPosList[0]-pos).magnitude;
			scale += dist;
		}
		return scale;
	}
	
	/// <summary>
	/// Byte-channel colour for an effect. The four named colours set all four channels, using the
	/// given alpha. None or an unnamed value leaves opaque white and ignores alpha.
	/// </summary>
	public static Color32 GetEffectColor(eEffectColor color, byte alpha = 255){
		Color32 retColor = new Color32(255,255,255,255);
		switch(color){
		case eEffectColor.Red:
			retColor.r = 255;
			retColor.g = 0;
			retColor.b = 0;
			retColor.a = alpha;
			break;
		case eEffectColor.Yellow:
			retColor.r = 255;
			retColor.g = 255;
			retColor.b = 0;
			retColor.a = alpha;
			break;
		case eEffectColor.Green:
			retColor.r = 0;
			retColor.g = 255;
			retColor.b = 0;
			retColor.a = alpha;
			break;
		// Blue here is (0, 128, 255), while the float overload gives (0, 0, 1), so the two
		// overloads differ for Blue.
		case eEffectColor.Blue:
			retColor.r = 0;
			retColor.g = 128;
			retColor.b = 255;
			retColor.a = alpha;
			break;
		}
		return retColor;
	}
	
	/// <summary>
	/// Float-channel version with a required alpha. None or an unnamed value again yields opaque
	/// white and leaves alpha at 1.0.
	/// </summary>
	public static Color GetEffectColor(eEffectColor color, float alpha){
		Color retColor = new Color(1.0f,1.0f,1.0f,1.0f);
		switch(color){
		case eEffectColor.Red:
			retColor.r = 1.0f;
			retColor.g = 0.0f;
			retColor.b = 0.0f;
			retColor.a = alpha;
			break;
		case eEffectColor.Yellow:
			retColor.r = 1.0f;
			retColor.g = 1.0f;
			retColor.b = 0.0f;
			retColor.a = alpha;
			break;
		case eEffectColor.Green:
			retColor.r = 0.0f;
			retColor.g = 1.0f;
			retColor.b = 0.0f;
			retColor.a = alpha;
			break;
		// Pure blue, unlike the byte overload's lighter (0, 128, 255).
		case eEffectColor.Blue:
			retColor.r = 0.0f;
			retColor.g = 0.0f;
			retColor.b = 1.0f;
			retColor.a = alpha;
			break;
		}
		return retColor;
	}
}
