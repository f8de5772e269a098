/*
 * CardData wraps a card's stats in a struct and exposes them through properties. Most constructors
 * map a server, battle or friend record onto SetParameterByLevel. That method reads CardParam and
 * sets each stat to its base value plus a coefficient times a growth-curve value at the level,
 * capped at the card's maximum level. The remaining methods derive sell price, enhancement
 * experience, food cost and experience to the next level. They use CardEvolutionParam looked up by
 * rarity plus one, and CardLevelParam.
 */
using UnityEngine;
using RDHTypes;

public struct CardDataStructure
{
	public int managementID { get; set; }
	public CardParam.eID cardID { get; set; }
	public int lv { get; set; }
	public int exp { get; set; }
	public int cost { get; set; }
	public int soldier { get; set; }
	public int attack { get; set; }
	public int inteligence { get; set; }
	public int defence { get; set; }
	public int limitBreakNum { get; set; }
	public bool isFavorite { get; set; }
	public long getDate { get; set; }
}

public class CardData
{
	/// <summary>
	/// Because this is a struct field, passing it by ref lets SetParameterByLevel write straight
	/// into this card.
	/// </summary>
	public CardDataStructure m_dataRaw;

	public CardData()
	{
		m_dataRaw = new CardDataStructure();
	}

	public CardData(CardDataStructure rawdata)
	{
		m_dataRaw = rawdata;
	}

	public CardData(DeckCard data)
	{
		CardParam.eID cardid = (CardParam.eID)data.cardId;
		m_dataRaw.cardID = cardid;
		m_dataRaw.managementID = data.manageId;
		m_dataRaw.exp = data.exp;
		// A protect value of 1 marks the card as favorite; any other value clears it.
		m_dataRaw.isFavorite = data.protect == 1 ? true : false;
		m_dataRaw.getDate = data.date.Ticks;
		// The ids, exp and date are set first. If the card id or level is 0, or the card is
		// unknown, only those fields are filled.
		SetParameterByLevel(ref this.m_dataRaw, cardid, data.level, data.break_count);
	}

	public CardData(BattleUnit unit)
	{
		// Only the first entry of membersBreakCnt is used, and managementID stays 0.
		SetParameterByLevel((CardParam.eID)unit.unitID, unit.unitLv, unit.membersBreakCnt[0]);
	}

	public CardData(Friendship friend, int i)
	{
		// This is read before the branch, so deck_break_counts needs index i even when the
		// commander is used. With no deck ids and i other than 0, every stat stays at its default.
		int limitBreakNum = friend.deck_break_counts[i];
		if (friend.deck_ids != null && friend.deck_ids.Length > 0)
		{
			SetParameterByLevel((CardParam.eID)friend.deck_ids[i], friend.deck_levels[i], limitBreakNum);
		}
		else if (i == 0)
		{
			SetParameterByLevel((CardParam.eID)friend.commanderId, friend.commanderLevel, limitBreakNum);
		}
	}

	public CardData(BattleUnitCard data)
	{
		SetParameterByLevel(ref m_dataRaw, (CardParam.eID)data.cardId, data.lv, 0);
	}

	public CardData(CardParam.eID cardid, int level, int break_count)
	{
		SetParameterByLevel(ref m_dataRaw, cardid, level, break_count);
	}

	/// <summary>
	/// Use for calculate card evolution.
	/// </summary>
	/// <param name="cardid">Cardid.</param>
	/// <param name="level">Level.</param>
	/// <param name="managementID">Management I.</param>
	/// <param name="break_count">break_count.</param>
	public CardData(CardParam.eID cardid, int level, int managementID, int break_count)
	{
		SetParameterByLevel(ref m_dataRaw, cardid, level, break_count);
		// Set afterwards because SetParameterByLevel does not write managementID.
		m_dataRaw.managementID = managementID;
	}

	public int managementID{
		get{
			return m_dataRaw.managementID;
		}
		set{
			m_dataRaw.managementID = value;
		}
	}
	public CardParam.eID cardID {
		get{
			return m_dataRaw.cardID;
		}
		set{
			m_dataRaw.cardID = value;
		}
	}
	public int lv {
		get{
			return m_dataRaw.lv;
		}
		set{
			m_dataRaw.lv = value;
		}
	}
	public int exp {
		get{
			return m_dataRaw.exp;
		}
		set{
			m_dataRaw.exp = value;
		}
	}
	public int cost {
		get{
			return m_dataRaw.cost;
		}
		set{
			m_dataRaw.cost = value;
		}
	}
	public int soldier {
		get{
			return m_dataRaw.soldier;
		}
		set{
			m_dataRaw.soldier = value;
		}
	}
	public int attack {
		get{
			return m_dataRaw.attack;
		}
		set{
			m_dataRaw.attack = value;
		}
	}
	public int inteligence {
		get{
			return m_dataRaw.inteligence;
		}
		set{
			m_dataRaw.inteligence = value;
		}
	}
	public int defence {
		get{
			return m_dataRaw.defence;
		}
		set{
			m_dataRaw.defence = value;
		}
	}
	public int limitBreakNum {
		get{
			return m_dataRaw.limitBreakNum;
		}
		set{
			m_dataRaw.limitBreakNum = value;
		}
	}
	public bool isFavorite {
		get{
			return m_dataRaw.isFavorite;
		}
		set{
			m_dataRaw.isFavorite = value;
		}
	}
	public long getDate {
		get {
			return m_dataRaw.getDate;
		}
		set {
			m_dataRaw.getDate = value;
		}
	}
	public static CardData Empty {
		get{
			// Each read builds a fresh card, so changes to one do not carry over to the next.
			return new CardData();
		}
	}


	public void Make(CardParam.eID id, bool bFavorite)
	{
		this.managementID = 0;
		this.cardID = id;

		CardParam.Element param = CardParam.Get(id);
		// Random.Range with ints excludes the upper bound, giving levels 1–99. The stats below are
		// base values that do not depend on this level.
		this.lv = Random.Range(1, 100);
		this.cost = param.m_Cost;
		this.soldier = param.m_Soldier;
		this.attack = param.m_Attack;
		this.inteligence = param.m_Intelligence;
		this.defence = param.m_Defence;
		this.isFavorite = bFavorite;
		this.getDate = 0;
	}

	public void SetParameterByLevel(CardParam.eID cardid, int level, int break_count)
	{
		// A zero id or level leaves the card unchanged.
		if (cardid == 0 || level == 0)
		{
			return;
		}
		
		SetParameterByLevel(ref this.m_dataRaw, cardid, level, break_count);
	}
	
	public void SetParameterByLevel(ref CardDataStructure data, CardParam.eID cardid, int level, int limitBreakNum)
	{
		if (cardid == 0 || level == 0)
		{
			return;
		}

		CardParam.Element param = CardParam.Get(cardid);
		if (param == null)
		{
			Debug.Log("param null");
			return;
		}
		// A requested level of 120 on a card with a maximum of 80 computes and stores level 80.
		if (level > param.m_MaxLv)
		{
			level = param.m_MaxLv;
		}

		data.cardID = cardid;
		data.lv = level;
		data.cost = param.m_Cost;
		// Each stat is its base plus the truncated product of coefficient and curve. A base of
		// 100, coefficient 1.5 and curve value 30 give 100 + 45 = 145.
		data.soldier  = param.m_Soldier  + (int)(param.m_SoldierCoefficient  * CardParamCurveParam.GetParam(param.m_SoldierGrow,  level));
		data.attack   = param.m_Attack   + (int)(param.m_AttackCoefficient   * CardParamCurveParam.GetParam(param.m_AttackGrow,   level));
		data.inteligence = param.m_Intelligence + (int)(param.m_IntelligenceCoefficient * CardParamCurveParam.GetParam(param.m_IntelligenceGrow, level));
		data.defence     = param.m_Defence      + (int)(param.m_DefenceCoefficient      * CardParamCurveParam.GetParam(param.m_DefenceGrow,      level));
		data.limitBreakNum = limitBreakNum;
	}

	public int GetSellPrice()
	{
		CardParam.Element cardParam = CardParam.Get(m_dataRaw.cardID);
		CardEvolutionParam.Element param = CardEvolutionParam.Get((commander_evolution.eID)(cardParam.m_Rarity + 1));
		int bonusValue = 0;
		// A level 1 card gets no bonus. Otherwise a factor of 0.5 at level 20 adds 0.5 × 20 × 10 =
		// 100 to the base sale money.
		if (m_dataRaw.lv > 1)
		{
			bonusValue = (int)(param.m_sell_price_factor * m_dataRaw.lv * 10);
		}
		int sell = cardParam.m_SaleBaseMoney + bonusValue;
		return  sell;
	}

	public int GetEnpowerExp(CardParam.eJobType job)
	{
		CardParam.Element cardParam = CardParam.Get(m_dataRaw.cardID);
		
		// A base of 10 at level 5 gives 50, and a matching job raises it to 55, truncated.
		int giveExp = cardParam.m_SynthBaseEXP * m_dataRaw.lv;
		if (cardParam.m_JobType == job )
		{
			giveExp = (int)(giveExp * 1.1f);
		}
		return giveExp;
	}

	public int GetEnpowerCost(int materialNum) // materialNum = 錬成素材の数
	{
		CardParam.Element cardParam = CardParam.Get(m_dataRaw.cardID);
		CardEvolutionParam.Element param = CardEvolutionParam.Get((commander_evolution.eID)(cardParam.m_Rarity + 1));
		// The food per material grows 20% per level above 1 and is truncated before multiplying. A
		// need of 100 at level 3 gives 140, and 2 materials give 280.
		int cost = (int)(param.m_needs_food + (param.m_needs_food * (m_dataRaw.lv - 1) * 0.2f)) * materialNum;
		return cost;
	}

	public int CalcRequireEXPForLvUp()
	{		
		CardParam.Element cardParam = CardParam.Get(m_dataRaw.cardID);
		CardEvolutionParam.Element evolution = CardEvolutionParam.Get((commander_evolution.eID)(cardParam.m_Rarity + 1));
		CardLevelParam.Element param = CardLevelParam.Get(evolution.m_levelupTableId, m_dataRaw.lv);

		// The threshold m_Exp + m_ExpNext minus current exp. For example 200 + 100 − 250 leaves 50
		// to go.
		return param.m_Exp + param.m_ExpNext - this.exp;
	}
}
