/*
 * Declares plain data structs for saved player state. PlayerDataStructure gathers profile,
 * currencies, owned units, suspended battle state and tutorial progress, and two smaller structs
 * record started battle missions and CPU search runs. None has methods or constructors, so a
 * default instance holds zeros, false and null arrays until something assigns them.
 */
using UnityEngine;
using System;


public struct PlayerDataStructure 
{
	/**Player本体のデータ**/
	public String name;					// 名前
	public int gender;					// 性別
	public int pref;					// 出身地
	public int level;					// レベル
	public int notifiedLevel;			// レベルアップ通知用（ニュース北条キミツ）
	public int exp;						// 経験値
	public int limitBreakCount;			// 限界突破カウント

	public long zeni;					// 銭
	public long kome;					// 米
	public int ryo;						// 両
	public int friendPoint;				// フレンドポイント

	public int selectedTownID;			// 選択した城
	public int selectedCommanderID;		// 選択した大将

	/// <summary>
	/// Arrays are reference types, so copying this struct by value shares every array field between
	/// the copies, and a change made through one copy shows in the other.
	/// </summary>
	public CardDataStructure[][] unitDataArray;		// 保有する傭兵情報
															// [0][]->軍勢　1,配下
	public int selectedUnitID;						// 選択した傭兵
	public int[] selectedUnitIDArray;				// 選択した傭兵郡
	public BattleEntryInfo.BattleRegulationStructure battleRegulation;	// 選択した戦略
	public int battleEntrySide;										// 撤退側選択
	public int localTurn;											// 撤退時点のターン数
	public bool vsCPU;												// CPU戦か否か
	public int tutorialState;										// チュートリアルの進行状態

	public BattleEntryInfo.TurnHistoryStructure[] turnHistories;	// 戦闘ターン記録
	public BattleEntryInfo.DropData_vsCPU[][] dropData_vsCPU;		// CPU戦でのドロップした傭兵のデータ
	/// <summary>
	/// These three fields repeat battleRegulation, battleEntrySide and localTurn for CPU battles,
	/// which keeps the two kinds of battle state apart.
	/// </summary>
	public BattleEntryInfo.BattleRegulationStructure battleRegulation_vsCPU;	// 選択した戦略（CPU）
	public int battleEntrySide_vsCPU;										// 撤退側選択（CPU）
	public int localTurn_vsCPU;												// 撤退時点のターン数（CPU）

	public bool waitNotConfirm;	// 撤退側確認用通信を送りっぱなし

	public int makeJointlyTutorialState;	// 傭兵合成チュートリアルの進行状態
	public int gpsTutorialState;			// GPSチュートリアルの進行状態
	public int friendCastleTutorialState;	// 友好城チュートリアルの進行状態
	public int enpowerTutorialState;		// 傭兵強化チュートリアルの進行状態
	public int newCastleTutorialState;		// 舞い降りた城チュートリアルの進行状態
	public int specialBushoTutorialState;	// 特殊武将チュートリアルの進行状態
	public int warehouseTutorialState;		// 倉庫チュートリアルの進行状態
	public int searchTutorialState;			// 偵察チュートリアルの進行状態

	public bool[] cpuBattleClear;
	public RDHTypes.Friendship battleHelper;
	public int[] oldFriendIDArray;
	public int[] favoriteFriendIDArray;
	public bool[] finishedBattleTalk;
	public BattleUtil.JoinCnt[] battleJoinCnt;
};

	
public struct StartedBattleMissionStructure
{
	public int	   m_missionID;
	/// <summary>
	/// Three separate arrays with no declared link, so any index correspondence between them is
	/// kept by the code that fills them.
	/// </summary>
	public int[]   m_battleID;
	public int[]   m_clearcount;
	public int[]   m_count;
	public bool	   m_clear;
}

public struct SearchDataStruct
{
	/**CPU戦データ**/
	public int m_eID;
	public int m_eState;
	public int m_iDeckNo;	// 出撃させた部隊
	public int m_iLevel;	// 偵察開始時の部隊総評
	/// <summary>
	/// These dates are long values rather than DateTime, so their unit is whatever the reading code
	/// uses.
	/// </summary>
	public long m_EndDate;
	public long m_ReturnDate;
	public int m_eCPUBattleID;
	public long m_BattleDate;
	public bool m_bTimeLimit;	//全滅チャレンジ強襲戦フラグ
}
