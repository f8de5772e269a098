/// <summary>
/// Index into BattleUnit.specialUnit: which stat a CPU special commander (cpu_special_busho)
/// raised, in the order of its m_rates (HP, attack, defence, intelligence).
/// </summary>
public enum eSpecialSkill
{
	SPECIAL_SKILL_HP_UP = 0,
	SPECIAL_SKILL_ATTACK_UP = 1,
	SPECIAL_SKILL_DEFENCE_UP = 2,
	SPECIAL_SKILL_INT_UP = 3,
}
