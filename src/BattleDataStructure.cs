using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// まとめ用の構造体一括
/// </summary>

/// <summary>
/// 城の情報1単位
/// </summary>
public struct CastleDataStructure
{
		//	update、battle_create、newCastle
		///	現在の陣形情報(RDHは、送信時は「クエリ文字列?の後ろ」のとこに、受信時はruleenv.dataに=>「data」はレスポンスs.attrの中の「data」)
		public List<BuildingDataStructure> m_BuildingList;

		//	hardedCastle
		///	兵資源
		public long kome;
		///	金資源
		public long zeni;
		///	陣形名
		public string name;

		//	newCastle
		//	背景ID
		public int m_BGID;
		//	エフェクトID
		public int m_EffectID;
		//	殿配置中武将ID
		public int m_LordManageID;
		//	新型城か?
		public bool m_bNewCastle;
}

/// <summary>
/// クライアント用の戦データ構造体
/// </summary>
public struct BattleDataStructure
{
		///	戦情報（戦概要データ）
		public BattleEntryInfo.BattleRegulationStructure	battleRegulation;
		///	戦エントリ勢力情報
		public int											battleEntrySide;
		///	何ターン目
		public int											localTurn;
		///	ターン毎のバトル履歴（ユーザー履歴・旗艦行動データ）
		public BattleEntryInfo.TurnHistory[]				turnHistories;  
		/// <summary>
		/// A list of map data for the battle. Being a struct field, it is null until assigned.
		/// </summary>
		public List<BattleMapDataStructure>					mapDataList;
		///	戦エントリ1デッキリスト[とりあえずLoad時に空配列を渡しているが使用されない]
		public CardData[][]									battleEntryDecks;
		///	CPUの探索生成される。ミッション上で使用する時の為に保存する。
		public List<StartedBattleMissionStructure>			cpuRecordList;
}
