/*
 * Static helpers for card display and growth. They turn texture IDs, job types and rarities into
 * sprite names. They also check a card's level against the CardParam and CardEvolutionParam tables
 * for max-level and limit-break rules.
 */
using UnityEngine;

/// <summary>
/// カードまわり（手持ちカード、カード編成）で使用するユーティリティ
/// </summary>
public class CardUtil
{
	public const float ENPOWER_BONUS = 1.1f;						// エンパワーボーナス
	private static readonly string ICON_RAREEFFECT_TEXTURENAME_BASE = "UI_icon_rare_000";	// レアエフェクトテクスチャ名

	///<summary>
	/// 武将の職業名の文字列リスト
	/// </summary>
	public static readonly string[] JOB_NAME = {
		"弓矢",
		"槍",
		"騎馬",
		"鉄砲",
		"忍者",
		"騎馬鉄砲",
	};

	///<summary>
	/// 武将のレアリティ名の文字列リスト
	/// </summary>
	public static readonly string[] RARITY_NAME = {
		"N",
		"HN",
		"R",
		"HR",
		"SR",
		"SSR",
		"SSSR",
		"XR",
		"XXR",
		"XXXR",
	};
	private static readonly string CARD_ICON_BODY = "SmallGeneral_";
	private static readonly string CARD_ICON_FRAME_BODY = "UI_iconframe_00_00b";
	/// <summary>
	/// Each limit break raises the required level by this amount, as used in JudgeLimitBreakEnable.
	/// </summary>
	public const int LIMIT_BREAK_EXTRA_LEVEL = 5;								// リミットブレイク時のレベル上限拡張値
																				// 覚醒キーカード
	public const CardParam.eID LIMIT_BREAK_KEY_CARD = CardParam.eID.eCommander_10000_002;

							
	/// <summary>
	/// カードアイコン用のテクスチャ名を引く
	/// </summary>
	/// <param name="textureID">The texture I.</param>
	/// <returns>テクスチャ名</returns>
	public static string CreateCardIconTextureName(int textureID){
		// The ID splits into a page and a remainder, and each page shifts the index by 256. For
		// example, 2015 gives page 2 and cut 15 + 512 = 527, producing "SmallGeneral_020527".
		int texturePage = textureID / 1000;
		// 別ブロックにある連番対策
		int textureCut  = textureID % 1000 + texturePage * 256;
		return CARD_ICON_BODY + texturePage.ToString("D2") + textureCut.ToString("D4");
	}
	
	/// <summary>
	/// カードアイコンフレーム用のテクスチャ名を引く
	/// </summary>
	/// <param name="jopType">Jop type.</param>
	/// <param name="bLimitBrake">If set to <c>true</c> b limit brake.</param>
	/// <returns>テクスチャ名</returns>
	public static string CreateCardIconFrameTextureName(CardParam.eJobType jopType,bool bLimitBrake){
		// Each job type appends its own digit, and a limit-broken card adds a letter suffix that
		// varies by job. A job type not listed here returns an empty string.
		string textureName = string.Empty;			
		switch(jopType){
		case CardParam.eJobType.eArcher:
				textureName = CARD_ICON_FRAME_BODY + "1";
				if( bLimitBrake )
				{
					textureName += "a";
				}
				break;               
		case CardParam.eJobType.eLancer:
				textureName = CARD_ICON_FRAME_BODY + "0";
				if( bLimitBrake )
				{
					textureName += "a";
				}			
				break;               
		case CardParam.eJobType.eCavalry:
				textureName = CARD_ICON_FRAME_BODY + "2";
				if( bLimitBrake )
				{
					textureName += "b";
				}			
				break;               
		case CardParam.eJobType.eArtillery:   
				textureName = CARD_ICON_FRAME_BODY + "3";
				if( bLimitBrake )
				{
					textureName += "c";
				}			
				break;               
		case CardParam.eJobType.eNinja:       
				textureName = CARD_ICON_FRAME_BODY + "4";
				if( bLimitBrake )
				{
					textureName += "a";
				}			
				break;               
		case CardParam.eJobType.eGunCavalry:  
				textureName = CARD_ICON_FRAME_BODY + "5";
				if( bLimitBrake )
				{
					textureName += "a";
				}			
				break;
		}
		return textureName;
	}

	/// <summary>
	/// カードアイコンのレアエフェクトテクスチャ名取得
	/// </summary>
	/// <param name="rarity">Rarity.</param>
	/// <returns>テクスチャ名</returns>
	public static string CreateIconRareEffectTextureName(int rarity){
		// Rarities below 2 get no effect and return null. Rarity 2 maps to suffix 0, rarity 3 to
		// suffix 1, and 4 or above to suffix 2.
		if ( rarity < 2 ) {
			return null;
		} else if (rarity < 3) {
			return ICON_RAREEFFECT_TEXTURENAME_BASE + "0";
		} else if (rarity < 4) {
			return ICON_RAREEFFECT_TEXTURENAME_BASE + "1";
		}else {
			return ICON_RAREEFFECT_TEXTURENAME_BASE + "2";
		}
	}
	
	/// <summary>
	/// 最大レベルかどうか
	/// </summary>
	/// <returns><c>true</c>, 最大レベル, <c>false</c> ほかの.</returns>
	public static bool JudgeMaxLevel( CardData data){
		CardParam.Element cardParam = CardParam.Get(data.cardID);		
		// Needs a CardParam entry for the card, and compares the level against that card's
		// maximum.
		return (data.lv >= cardParam.m_MaxLv);
	}
	
	/// <summary>
	///	 リミットブレイク可能かどうか
	/// </summary>
	/// <returns><c>true</c>, リミットブレイク可能 <c>false</c> 不可能</returns>
	public static bool JudgeLimitBreakEnable( CardData data){
		CardParam.Element cardParam = CardParam.Get( data.cardID );
		// The evolution data is looked up by the card's rarity plus 1.
		CardEvolutionParam.Element param = CardEvolutionParam.Get( (commander_evolution.eID)(cardParam.m_Rarity + 1) );	
		// The level must equal the requirement exactly, raised by 5 for each break. For example,
		// m_LvRequire 40 with 2 breaks needs level 50, and 50 must also be below m_LvMax.
		bool isLvRequire = data.lv == param.m_LvRequire + ( data.limitBreakNum * LIMIT_BREAK_EXTRA_LEVEL );
		return ( isLvRequire && ( data.lv < param.m_LvMax) );
	}
	
}
