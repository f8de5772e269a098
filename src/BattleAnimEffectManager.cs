/*
 * Spawns battle presentation effects from prefabs assigned in the Inspector and registers each
 * spawned component with the inherited AnimEffectManager through Add. Each Activate method follows
 * the same path: clone one prefab, parent the clone, fetch one specific component, pass it the
 * call's parameters, then return Add's result so the caller can track that effect. Most clones go
 * under this object; the numerics, exclamation, unit message and rising effects go under a
 * caller-supplied parent, and the cancel window goes under m_battleEffectRoot. Several methods
 * also hand the component back through a ref parameter so the caller can drive it directly. Setup
 * writes UI atlases into the prefab components themselves, so clones made afterwards carry them,
 * and Delete sets those same references to null; Setup therefore has to run before the Activate
 * calls whose sprites depend on those atlases.
 */
using UnityEngine;

/// <summary>
/// バトルアニメ用エフェクトモジュール全管理クラス
/// </summary>
public class BattleAnimEffectManager : AnimEffectManager
{
	/// <summary>
	/// ActivateCancelEffect is the only method here that parents its clone to this object; all
	/// other clones go under this manager's own transform or a caller-supplied parent.
	/// </summary>
	public GameObject m_battleEffectRoot;				//　エフェクトの親になるオブジェクト

	public GameObject m_startEffectPrefab;				//　バトル開始演出
	public GameObject m_endEffectPrefab;				//　終了演出
	/// <summary>
	/// Setup and Delete also reach into this prefab's BattleEndMessageEffect.m_Anime objects, and
	/// each of those objects must carry a UISprite.
	/// </summary>
	public GameObject m_endMessageEffectPrefab;			//　バトル(クエスト)終了演出
	/// <summary>
	/// ActivateTurnChangeEffect, ActivateTurnStartEffect and ActivateTurnEndEffect all clone this
	/// one prefab, so it has to carry BattleTurnChangeEffect, BattleTurnStartEffect,
	/// BattleTurnEndEffect and BattleTurnChangeMessage; each method takes a different component
	/// from it.
	/// </summary>
	public GameObject m_turnChangeEffectPrefab;      	//　ターンチェンジ演出
    /// <summary>
    /// Clones of this prefab are parented to a caller-given object rather than to the manager, and
    /// are then positioned in that parent's local space.
    /// </summary>
    public GameObject m_numericsEffectPrefab;			//　数値演出

    public GameObject m_battleNotStartedYetEffectPrefab;	//　バトル未開始演出
    public GameObject m_battleWillStartSoonEffectPrefab;	//　バトルもうすぐ開演演出
    public GameObject m_battleWaitingTimeEffectPrefab;	//　バトル解禁まであと●時●分演出

	public GameObject m_battleTreasureBoxEffectPrefab;	//　宝箱出現演出
	public GameObject m_battleGetTreasureEffectPrefab;	//　実績演出
	public GameObject m_battleDeadAnimeEffectPrefab;   	//　死亡時アニメーション演出
	public GameObject m_battleDeadSmokeEffectPrefab;   	//　死亡時煙演出
	public GameObject m_battleConcentrateEffectPrefab;  //　集中演出
	public GameObject m_battlePowerUpEffectPrefab;   	//　強化演出
	public GameObject m_battlePowerDownEffectPrefab; 	//　弱体化演出
	public GameObject m_battleHealingEffectPrefab;		//　回復演出
	public GameObject m_battleChangeToleranceEffectPrefab;		//　状態異常への耐性変化演出
	public GameObject m_battleChangeScoutAreaEffectPrefab;		//　索敵範囲変化演出
	public GameObject m_battleChangeTurnEffectPrefab;		//　行動順変化演出
	public GameObject m_battleDoomEffectPrefab;			//　死の宣告演出
	public GameObject m_battleGravityEffectPrefab;		//　重力演出
	public GameObject m_battlePreventEffectPrefab;		//　阻害演出
	/// <summary>
	/// Indexed by casting BattleSkillParam.eAttackSkillEffectID values to int, so the array order
	/// in the Inspector must follow that enum, and the array must be long enough for every ID these
	/// methods use.
	/// </summary>
	public GameObject[] m_battleSkillAttackEffectPrefab;	//　攻撃演出

	public GameObject m_battleFirstmoveRoulettePrefab;	//　先行行動決定（ルーレット）演出

	public GameObject m_battleCancelEffectPrefab;		//  キャンセル演出

	public GameObject m_battleResultCommonPrefab;		//  リザルト共通演出
	public GameObject m_battleResultWinPrefab;			//　WIN演出
	public GameObject m_battleResultLosePrefab;			//　LOSE演出
	public GameObject m_battleResultDrawPrefab;			//　DRAW演出

	public GameObject m_ExclamationPrefab;				//  感嘆符演出

	public GameObject m_ExplanationPrefab;				//  貫通隙間攻撃説明演出

	public GameObject m_UnitMessagePrefab;				//　ユニットにテキスト出す演出

	public GameObject m_OnlyUpDownMessagePrefab;		//  ステータス上昇、下降報告演出(スキル演出終了後に使用)

	public GameObject m_RisingPrefab;					// PB消費チャージ演出

	public GameObject m_RoulletePrefab;					// ラウレット演出

	public GameObject m_TouchLeadPrefab;				// タッチリード表記

	/// <summary>
	/// 自身を保持しておく静的メンバ
	/// </summary>
	public static BattleAnimEffectManager s_Instance = null;

	/// <summary>
	/// 自身を返す
	/// </summary>
	public static BattleAnimEffectManager Instance {
		// Returns null until some instance's Awake has run.
		get { return BattleAnimEffectManager.s_Instance; }
	}

	void Awake()
	{
		// Each Awake overwrites the static field, so when several instances exist, Instance refers
		// to the one whose Awake ran last.
		BattleAnimEffectManager.s_Instance = this;
	}

	/// <summary>
	/// バトル開始演出を実行
	/// </summary>
	/// <returns>Simplyで管理しているオブジェクトのID(管理テーブルのインデックス)</returns>
	public int ActivateStartEffect() {
		// The clone gets no parameters and no Activate call here; only the base AnimEffectBase
		// component is registered.
		GameObject new_obj = Instantiate(m_startEffectPrefab) as GameObject;
		// Assigning Transform.parent keeps the clone's world position, rotation and scale, so the
		// prefab's own placement carries over under the new parent.
		new_obj.transform.parent = this.gameObject.transform;
		// GetComponent returns null if the prefab lacks an AnimEffectBase, so the prefab must
		// carry one for Add to receive a real effect.
		return Add(new_obj.GetComponent<AnimEffectBase>());
	}

	/// <summary>
	/// ターン終了演出を実行
	/// </summary>
	public int ActivateEndEffect()
	{
		GameObject new_obj = Instantiate(m_endEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		return Add(new_obj.GetComponent<AnimEffectBase>());
	}

	/// <summary>
	/// バトル終了演出を実行
	/// </summary>
    public int ActivateEndMessageEffect(BattleEndMessageEffect.eEndType endType, bool bBattleWin)
	{
		GameObject new_obj = Instantiate(m_endMessageEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

        // The end type and win flag are set on the component before Add registers it, so the
        // effect is fully configured before the manager starts tracking it.
        BattleEndMessageEffect endMsg = new_obj.GetComponent<BattleEndMessageEffect>();
        endMsg.SetParam(endType, bBattleWin);

        return Add(endMsg);
	}

	/// <summary>
	/// ターンチェンジ演出を実行
	/// </summary>
	public int ActivateTurnChangeEffect(BattleUtil.eCorps corps)
	{
		GameObject new_obj = Instantiate(m_turnChangeEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		// Activate receives the side whose turn it becomes; only this component is registered,
		// while the message component on the same clone is configured but not passed to Add.
		BattleTurnChangeEffect tne = new_obj.GetComponent<BattleTurnChangeEffect>();
		tne.Activate(corps);

		BattleTurnChangeMessage tcm = new_obj.GetComponent<BattleTurnChangeMessage>();
		// Setup(false) is the turn-change variant of the message; ActivateTurnStartEffect calls
		// Setup(true) on the same component type from the same prefab.
		tcm.Setup(false);

        return Add(tne);
	}

	/// <summary>
	/// ターン開始（フェイズ開始）演出を実行
	/// </summary>
	/// <returns></returns>
    public int ActivateTurnStartEffect(BattleUtil.eCorps corps)
	{
		GameObject new_obj = Instantiate(m_turnChangeEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		// Same prefab as the turn-change effect, but here the BattleTurnStartEffect component
		// drives the animation and is the one registered.
		BattleTurnStartEffect tne = new_obj.GetComponent<BattleTurnStartEffect>();
		tne.Activate(corps);

		BattleTurnChangeMessage tcm = new_obj.GetComponent<BattleTurnChangeMessage>();
		tcm.Setup(true);

		return Add(tne);
	}

	/// <summary>
	/// ターン終了演出を実行
	/// </summary>
	/// <returns></returns>
	public int ActivateTurnEndEffect(BattleUtil.eCorps corps)
	{
		GameObject new_obj = Instantiate(m_turnChangeEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		// Unlike the change and start variants, the BattleTurnChangeMessage component is left
		// without a Setup call here.
		BattleTurnEndEffect tne = new_obj.GetComponent<BattleTurnEndEffect>();
		tne.Activate(corps);

		return Add(tne);
	}

	/// <summary>
	/// バトル未開始演出を実行
	/// </summary>
	public int ActivateBattleNotStartedYetEffect()
	{
		GameObject new_obj = Instantiate(m_battleNotStartedYetEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		AnimEffectBase bef = new_obj.GetComponent<AnimEffectBase>();
		// Activate is called on the base component directly because these notice effects have no
		// type-specific setter taking parameters.
		bef.Activate();

		return Add(bef);
	}

    /// <summary>
    /// バトルもうすぐ開演演出を実行
    /// </summary>
    public int ActivateBattleWillStartSoonEffect()
    {
        GameObject new_obj = Instantiate(m_battleWillStartSoonEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        AnimEffectBase bef = new_obj.GetComponent<AnimEffectBase>();
        // Same clone, activate and register pattern as the not-started notice, using its own
        // prefab.
        bef.Activate();

        return Add(bef);
    }

	/// <summary>
	/// バトル解禁まであと●時●分演出を実行
	/// </summary>
	public int ActivateBattleWaitingTimeEffect()
	{
		GameObject new_obj = Instantiate(m_battleWaitingTimeEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		AnimEffectBase bef = new_obj.GetComponent<AnimEffectBase>();
		// Like the other notices, this one is activated with no parameters; the remaining hours
		// and minutes are not passed in by this method.
		bef.Activate();

		return Add(bef);
	}

    /// <summary>
    /// 演出開始
    /// </summary>
    /// <param name="num">数値</param>
	public int ActivateNumericsEffect(int num, float delay, Vector3 position, GameObject parent, NumericsEffect.eNumColor color, float size)
	{
		GameObject new_obj = Instantiate(m_numericsEffectPrefab) as GameObject;
		// Parenting before setting localPosition matters: localPosition is measured from the new
		// parent, so setting it first would place the number relative to the old space.
		new_obj.transform.parent = parent.transform;
		new_obj.transform.localPosition = position;

		NumericsEffect numer = new_obj.GetComponent<NumericsEffect>();
		// The delay, color and size go through Activate itself rather than a separate SetParam
		// call.
		numer.Activate(num, delay, color, size);

		return Add(numer);
	}

    /// <summary>
    /// 宝箱出現演出を開始
    /// </summary>
    /// <param name="pos">表示位置</param>
    /// <returns></returns>
    public int ActivateTreasureBoxEffect(Vector3 pos, float zoom_scale)
    {
        GameObject new_obj = Instantiate(m_battleTreasureBoxEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        BattleTreasureEffect tea = new_obj.GetComponent<BattleTreasureEffect>();
        // SetPos receives both the position and the zoom scale; the clone stays under this
        // manager.
        tea.SetPos(pos, zoom_scale);

        return Add(tea);
    }

	/// <summary>
	/// 実績演出を開始
	/// </summary>
	/// <param name="type"></param>
	/// <param name="value"></param>
	public int ActivateGetTreasureEffect(ref BattleGetTreasureEffect eff, BattleGetTreasureEffect.eTreasureType type, long value)
	{
		GameObject new_obj = Instantiate(m_battleGetTreasureEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		// The ref parameter is filled before Add runs, so the caller holds the component even if
		// it ignores the returned value.
		eff = new_obj.GetComponent<BattleGetTreasureEffect>();
		eff.SetParams(type, value);
		return Add(eff);
	}

    /// <summary>
    /// 死亡時アニメーション演出開始
    /// </summary>
    /// <returns></returns>
    public int ActivateDeadAnimeEffect(ref BattleDeadAnimeController anim, BattleUnit unit, CardParam.eID id, bool isAnnihilation)
    {
        GameObject new_obj = Instantiate(m_battleDeadAnimeEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        AnimEffectBase eff = new_obj.GetComponent<AnimEffectBase>();
        // The base component is started before registration, and the index returned by Add is kept
        // so the controller can be configured afterwards.
        eff.Activate();

        int new_index = Add(eff);

		// BattleDeadAnimeController is taken from the same clone and handed back through the ref
		// parameter; UpdateInfo runs after Add, so the effect is already registered when it
		// receives the unit, card ID and annihilation flag.
		anim = new_obj.GetComponent<BattleDeadAnimeController>();
		anim.UpdateInfo(unit, id, isAnnihilation);

        return new_index;
    }

    /// <summary>
    /// 死亡時煙演出を開始
    /// </summary>
    /// <param name="pos">位置</param>
    /// <param name="scale">スケール</param>
    public int ActivateSmokeEffect(ref BattleUnitDeadEffect eff, Vector3 pos, Vector3 scale)
    {
        GameObject new_obj = Instantiate(m_battleDeadSmokeEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        eff = new_obj.GetComponent<BattleUnitDeadEffect>();
        // The component is returned through the ref parameter and given its world position and
        // scale before registration.
        eff.SetParams(pos, scale);

        return Add(eff);
    }

    /// <summary>
    /// 集中演出開始
    /// </summary>
    public int ActivateConcentrateEffect(float zoom_scale, BattleUnit unit)
    {
        GameObject new_obj = Instantiate(m_battleConcentrateEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        BattleConcentrateEffect eff = new_obj.GetComponent<BattleConcentrateEffect>();
        // The unit is passed along with the zoom so the component can work relative to that unit.
        eff.SetParam(zoom_scale, unit);

        return Add(eff);
    }

	/// <summary>
	/// 強化演出開始
	/// </summary>
	public int ActivatePowerupEffect(ref BattleUnitEffect unit_eff, Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit unit, RDHTypes.StatusChange newSC, Vector2 t_pos, BattleUnit[] targets, int idx)
	{
		GameObject new_obj = Instantiate(m_battlePowerUpEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		BattleUnitEffect powerUp = new_obj.GetComponent<BattleUnitEffect>();
        // Buff, debuff, healing, tolerance and scout-area effects all set this flag to false,
        // while the area attack effects below set it to true.
        powerUp.dispDamageSkill = false;
		// Vector2.zero and 0 fill the number-position and amount slots, which a power-up does not
		// use; SetParam's return value is discarded here, whereas the power-down variant keeps it.
		powerUp.SetParam(pos, zoom_scale, elem, BattleSkillParam.eDispUnitEffect.PowerUp, Vector2.zero, 0, unit, newSC, t_pos, targets, idx, elem.m_AttackNum);
		// The caller gets the component through the ref parameter, assigned before Add.
		unit_eff = powerUp;
		return Add(powerUp);
	}

	/// <summary>
	/// 弱体化演出開始
	/// </summary>
    public int ActivatePowerdownEffect(ref BattleUnitEffect unit_eff, Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit unit, 
                                       RDHTypes.StatusChange newSC, Vector2 t_pos, BattleUnit[] targets, int idx, ref float waitTime)
	{
		GameObject new_obj = Instantiate(m_battlePowerDownEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleUnitEffect powerDown = new_obj.GetComponent<BattleUnitEffect>();
        powerDown.dispDamageSkill = false;
		// The value returned by SetParam is written to the caller's waitTime, so the caller learns
		// how long this power-down presentation needs.
		waitTime = powerDown.SetParam(pos, zoom_scale, elem, BattleSkillParam.eDispUnitEffect.PowerDown, Vector2.zero, 0, unit, newSC, t_pos, targets, idx, elem.m_AttackNum);
		unit_eff = powerDown;

		return Add(powerDown);
	}

	/// <summary>
	/// 回復演出開始以上にステータスが増加したら演出を再生する
	/// </summary>
    public int ActivateHealingEffect(ref BattleUnitEffect unit_eff, Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit unit, 
                                     Vector3 numPos, int damage, Vector2 t_pos, BattleUnit[] targets, int idx)
	{
		GameObject new_obj = Instantiate(m_battleHealingEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleUnitEffect healing = new_obj.GetComponent<BattleUnitEffect>();
        healing.dispDamageSkill = false;
		// Recovery passes the number position and amount, with null for the status change since a
		// heal carries no new status; the attack count comes from elem.m_AttackNum, as in the
		// power-up and power-down variants.
		healing.SetParam(pos, zoom_scale, elem, BattleSkillParam.eDispUnitEffect.Recovery, numPos, damage, unit, null, t_pos, targets, idx, elem.m_AttackNum);
		unit_eff = healing;
		return Add(healing);
	}

    /// <summary>
    /// 回復演出開始以上にステータスが増加したら演出を再生する
    /// </summary>
    /// <returns></returns>
    public int ActivateHealingEffect(ref BattleUnitEffect unit_eff, Vector3 pos, float zoom_scale, Vector3 numPos, int damage)
    {
        // This overload needs no skill element, unit or targets; it uses the short SetParam
        // overload that takes only placement and the healed amount.
        GameObject new_obj = Instantiate(m_battleHealingEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        BattleUnitEffect healing = new_obj.GetComponent<BattleUnitEffect>();
        healing.dispDamageSkill = false;
        // Only position, zoom, number position and amount are set, so the skill-context fields of
        // this component are not filled by this call.
        healing.SetParam(pos, zoom_scale, numPos, damage);
        unit_eff = healing;
        return Add(healing);
    }

	/// <summary>
	/// 状態異常への耐性変化演出開始
	/// </summary>
	public int ActivateChangeToleranceEffect(ref BattleUnitEffect_ChangeTolerance unit_eff, Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, 
                                             BattleSkillParam.eDispUnitEffect d_eff, RDHTypes.StatusChange sc, RDHTypes.StatusChange nsc)
	{
		GameObject new_obj = Instantiate(m_battleChangeToleranceEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleUnitEffect_ChangeTolerance eff = new_obj.GetComponent<BattleUnitEffect_ChangeTolerance>();
        eff.dispDamageSkill = false;
		// Both the old status change sc and the new one nsc are passed, along with which display
		// effect d_eff to show.
		eff.SetParam(pos, zoom_scale, elem, d_eff, sc, nsc);
		unit_eff = eff;

		return Add(eff);
	}

    /// <summary>
    /// 索敵範囲変化演出開始
    /// </summary>
    public int ActivateChangeScoutAreaEffect(ref BattleUnitEffect_ChangeScoutArea unit_eff, Vector3 pos, float zoom_scale, BattleUnit unit,
                                         BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect d_eff)
    {
        GameObject new_obj = Instantiate(m_battleChangeScoutAreaEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;

        BattleUnitEffect_ChangeScoutArea eff = new_obj.GetComponent<BattleUnitEffect_ChangeScoutArea>();
        eff.dispDamageSkill = false;
        // The parameter order differs from the tolerance variant: unit comes before elem here.
        eff.SetParam(pos, zoom_scale, unit, elem, d_eff);
        unit_eff = eff;

        return Add(eff);
    }
	
	/// <summary>
	/// 行動順変化演出開始
	/// </summary>
	public int ActivateChangeTurnEffect(Vector3 pos, float zoom_scale, BattleUnit unit, BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect d_eff)
	{
		GameObject new_obj = Instantiate(m_battleChangeTurnEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		BattleUnitEffect_ChangeTurn eff = new_obj.GetComponent<BattleUnitEffect_ChangeTurn>();
		// The component receives position, zoom, element and display kind; it is registered but
		// not handed back through a ref parameter.
		eff.SetParam(pos, zoom_scale, elem, d_eff);

		return Add(eff);
	}

    /// <summary>
    /// 死の宣告演出開始
    /// </summary>
    /// <returns></returns>
    public int ActivateDoomEffect(Vector3 pos, float zoom_scale)
	{
        GameObject new_obj = Instantiate(m_battleDoomEffectPrefab) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;
        BattleDoomDie eff = new_obj.GetComponent<BattleDoomDie>();
        // SetPos takes the position and zoom scale, the same pairing as the treasure box effect.
        eff.SetPos(pos, zoom_scale);

		return Add(eff);
	}

	/// <summary>
	/// 重力攻撃開始
	/// </summary>
	/// <returns></returns>
	public int ActivateGravityEffect(Vector3 pos, BattleSkillParam.Element elem)
	{
		GameObject new_obj = Instantiate(m_battleGravityEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // The gravity effect is given 0 as its attack count, false for the flag, null and a 0
        // second value; ActivateCuttingAttackEffect, ActivateTornadoEffect and
        // ActivateCannonEffect pass true for the same flag.
        eff.SetParams(pos, elem, 0, false, null, 0f);

		return Add(eff);
	}

	/// <summary>
	/// 阻害開始
	/// </summary>
	/// <returns></returns>
    public int ActivatePreventEffect(Vector3 pos, BattleSkillParam.Element elem, float delay, bool break_tol)
	{
		GameObject new_obj = Instantiate(m_battlePreventEffectPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		PreventEffect eff = new_obj.GetComponent<PreventEffect>();
        // The delay and break_tol flag are forwarded unchanged to PreventEffect.SetParams.
        eff.SetParams(pos, elem, delay, break_tol);

		return Add(eff);
	}

	/// <summary>
	/// 敵単体に群れて攻撃演出開始
	/// </summary>
	public int ActivateAreaRushAttackEffect(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit unit, Vector2 t_pos, BattleUnit[] targets, int idx, int atk_num)
	{
		// The prefab comes from the attack array slot for Area_Fall; a missing or null slot makes
		// this clone step fail before any setup.
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Fall ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		BattleUnitEffect eff = new_obj.GetComponent<BattleUnitEffect>();
        // Area attacks set dispDamageSkill to true, the opposite of the buff and heal effects.
        eff.dispDamageSkill = true;
        // Attack uses Vector3.zero and 0 for the number position and amount, and null for the
        // status change, while the caller's atk_num is used instead of an element's attack count.
        eff.SetParam(pos, zoom_scale, elem, BattleSkillParam.eDispUnitEffect.Attack, Vector3.zero, 0, unit, null, t_pos, targets, idx, atk_num);
		return Add(eff);
	}

	/// <summary>
	/// 敵単体に矢が飛んでくる攻撃演出開始
	/// </summary>
	public int ActivateAreaArrowAttackEffect(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit unit, Vector2 t_pos, BattleUnit[] targets, int idx, int atk_num)
	{
		// Same setup as the rush attack, but the prefab comes from the Area_Arrow slot.
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Arrow ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleUnitEffect eff = new_obj.GetComponent<BattleUnitEffect>();
        eff.dispDamageSkill = true;
        eff.SetParam(pos, zoom_scale, elem, BattleSkillParam.eDispUnitEffect.Attack, Vector3.zero, 0, unit, null, t_pos, targets, idx, atk_num);
		return Add(eff);
	}

	/// <summary>
	/// 敵単体に銃弾が飛んでくる攻撃演出開始
	/// </summary>
	public int ActivateAreaGunAttackEffect(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit unit, Vector2 t_pos, BattleUnit[] targets, int idx, int atk_num)
	{
		// Same setup again, with the prefab from the Area_Gun slot.
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Gun ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleUnitEffect eff = new_obj.GetComponent<BattleUnitEffect>();
        eff.dispDamageSkill = true;
        eff.SetParam(pos, zoom_scale, elem, BattleSkillParam.eDispUnitEffect.Attack, Vector3.zero, 0, unit, null, t_pos, targets, idx, atk_num);
		return Add(eff);
	}

	/// <summary>
	/// 斬撃攻撃演出開始
	/// </summary>
	public int ActivateCuttingAttackEffect(Vector3 pos, BattleSkillParam.Element elem, int atk_num)
	{
		// The cutting attack takes its prefab from the Area_3Rush slot of the attack array.
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_3Rush ]) as GameObject;
        new_obj.transform.parent = this.gameObject.transform;
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // SetParams receives atk_num and true for the flag, then null and 0 seconds, matching the
        // tornado and cannon calls.
        eff.SetParams(pos, elem, atk_num, true, null, 0f);
		
		return Add(eff);
	}

	/// <summary>
	/// 突き攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateThroughArrowEffect(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit attacker)
	{
		// The penetrating-arrow prefab carries a BattleBowSkillEffect, whose m_ArrowSprite is also
		// the object Setup and Delete touch.
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Simplex_PenetrateArrow ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleBowSkillEffect eff = new_obj.GetComponent<BattleBowSkillEffect>();
		eff.SetParam(pos, zoom_scale, elem, attacker);
		
		return Add(eff);
	}

	/// <summary>
	///	突きをして、そのまま真っ直ぐ攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateThrustRushEffect(Vector3 pos, BattleUnit attacker, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_ThrustRush ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillThrustRush eff = new_obj.GetComponent<BattleSkillThrustRush>();
		// The direction is read from the attacker when this method runs, so a later turn of the
		// attacker does not change the effect.
		eff.SetParam(pos, attacker.GetDirection(), elem, atk_num);
		
		return Add(eff);
	}

	/// <summary>
	/// 大竜巻に巻き込む演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateTornadoEffect(Vector3 pos, BattleUnit attacker, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Tornado ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // Identical SetParams arguments to the cutting attack; only the prefab slot differs.
        eff.SetParams(pos, elem, atk_num, true, null, 0f);
		
		return Add(eff);
	}
	
	/// <summary>
	/// 地から噴き出してる攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateRiseLineEffect(Vector3 pos, GridableObject.eDirection dir, int len, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_RiseLine ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillRiseLine eff = new_obj.GetComponent<BattleSkillRiseLine>();
		// Direction and length len define the line; len is passed through without any range check
		// here.
		eff.SetParam(pos, dir, len, elem, atk_num);
		
		return Add(eff);
	}
	
	/// <summary>
	/// ウェーブ攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateWaveLineEffect(Vector3 pos, GridableObject.eDirection dir, int areaID, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_WaveLine ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillWaveLine eff = new_obj.GetComponent<BattleSkillWaveLine>();
		// Like the rise line, but with an area ID in place of a length.
		eff.SetParam(pos, dir, areaID, elem, atk_num);
		
		return Add(eff);
	}

	/// <summary>
	/// 大砲攻撃演出開始
	/// </summary>
	public int ActivateCannonEffect( Vector3 pos ,BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Cannon ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // Cannon uses the same true flag as the cutting and tornado attacks; its prefab's first
        // sprite gets the low atlas in Setup.
        eff.SetParams(pos, elem, atk_num, true, null, 0f);

		return Add(eff);
	}

	/// <summary>
	/// 範囲攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateMultiWayEffect(Vector3 pos, int attackNum, float wait, BattleSkillParam.Element elem)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_MultiWay ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillMultiWay eff = new_obj.GetComponent<BattleSkillMultiWay>();
		// The attack count comes first here, followed by a wait time, unlike most attack setters,
		// which take the element before the count.
		eff.SetParam(pos, attackNum, wait, elem);
		
		return Add(eff);
	}

	/// <summary>
	///　雷鳴攻撃演出開始
	/// </summary>
	public int ActivateThunderBoltEffect(int areaID, Vector2 t_pos, BattleUnit[] targets, int sp_areaID, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_ThunderBolt ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillThunderBolt eff = new_obj.GetComponent<BattleSkillThunderBolt>();
		// The thunder bolt is placed by area IDs, target position and target list rather than by a
		// world position.
		eff.SetParam(areaID, t_pos, targets, sp_areaID, elem, atk_num);
		
		return Add(eff);
	}

	/// <summary>
	/// 𦻓攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateFourDirShotEffect(BattleSkillParam.eAttackSkillEffectID effectID, int areaID, Vector2 t_pos, BattleUnit[] targets, int sp_areaID, BattleSkillParam.Element elem, int atk_num)
	{
		// The prefab slot is always Area_MultiShoot_fUnder; effectID is passed on to SetParam only and does
		// not pick the prefab.
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_MultiShoot_fUnder ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillFourDirShot eff = new_obj.GetComponent<BattleSkillFourDirShot>();
		// The caller's effectID reaches the component here even though the prefab slot is fixed.
		eff.SetParam(effectID, areaID, t_pos, targets, sp_areaID, elem, atk_num);
		
		return Add(eff);
	}

	/// <summary>
	/// 跳弾演出開始
	/// </summary>
	public int ActivateRicochetEffect(Vector3 centerPos, Vector3 pos, BattleUnit target, float wait)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Ricochet ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillRicochet eff = new_obj.GetComponent<BattleSkillRicochet>();
		// The ricochet takes a center position, a target position and one target unit, plus a wait
		// before it runs; no element or attack count is passed.
		eff.SetParam(centerPos, pos, target, wait);
		
		return Add(eff);
	}

	/// <summary>
	/// 炎縛攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateFireSnareEffect(Vector3 pos, int areaID, Vector2 t_pos, BattleUnit[] targets, int sp_areaID, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_FireSnare ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleSkillFireSnare eff = new_obj.GetComponent<BattleSkillFireSnare>();
		// Fire snare combines a world position with the area IDs and target list used by the
		// thunder bolt.
		eff.SetParam(pos, areaID, t_pos, targets, sp_areaID, elem, atk_num);
		
		return Add(eff);
	}

	/// <summary>
	/// 隕石攻撃演出開始
	/// </summary>
	public int ActivateMeteorEffect(Vector3 pos, int areaID, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_Meteor ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // Meteor passes false for the flag, like gravity, fire arrows and earthquake.
        eff.SetParams(pos, elem, atk_num, false, null, 0f);

		return Add(eff);
	}

	/// <summary>
	/// 火矢攻撃演出開始
	/// </summary>
	/// <returns></returns>
	public int ActivateFireArrowsEffect(Vector3 pos, int areaID, BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_FireArrows ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // Same SetParams arguments as the meteor, with the prefab from the Area_FireArrows slot.
        eff.SetParams(pos, elem, atk_num, false, null, 0f);

		return Add(eff);
	}
	
	/// <summary>
	/// 次元斬りの演出を開始
	/// </summary>
	public int ActivateDimSlashEffect(BattleUnit unit, Vector3 pos, BattleUnit[] targets, int[] attack_num, bool[] deadlyBlow, BattleSkillParam.Element elem)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_DimSlash ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleSkillDimSlash eff = new_obj.GetComponent<BattleSkillDimSlash>();
        // Targets, per-target attack counts and deadly-blow flags are passed as three separate
        // arrays; this method does not check that their lengths match.
        eff.SetParams(unit, pos, targets, attack_num, deadlyBlow, elem);
		
		return Add(eff);
	}

	/// <summary>
	/// 巨大産み出す水演出開始
	/// </summary>
	public int ActivateTidalWaveEffect(BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_TidalWave ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleSkillTidalWave eff = new_obj.GetComponent<BattleSkillTidalWave>();
		// The tidal wave is given no position, only element and attack count.
		eff.SetParams(elem, atk_num);
		
		return Add(eff);
	}

	/// <summary>
	/// 地震演出開始
	/// </summary>
	public int ActivateEarthQuakeEffect(BattleSkillParam.Element elem, int atk_num)
	{
		GameObject new_obj = Instantiate(m_battleSkillAttackEffectPrefab[ (int)BattleSkillParam.eAttackSkillEffectID.Area_EarthQuake ]) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleAttackSkillEffectBase eff = new_obj.GetComponent<BattleAttackSkillEffectBase>();
        // The earthquake is set up at Vector3.zero, since this method takes no position from the
        // caller.
        eff.SetParams(Vector3.zero, elem, atk_num, false, null, 0f);

		return Add(eff);
	}

	/// <summary>
	/// 先行行動決定（ルーレット）演出を開始
	/// </summary>
	public int ActivateFirstmoveRouletteEffect(BattleUtil.eCorps corps)
	{
		GameObject new_obj = Instantiate(m_battleFirstmoveRoulettePrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleFirstmoveRoulette eff = new_obj.GetComponent<BattleFirstmoveRoulette>();
		// The roulette receives the side to present and is registered like the other effects.
		eff.SetParam(corps);
		
		return Add(eff);
	}
	
	/// <summary>
	/// キャンセル表示を開始
	/// </summary>
	public int ActivateCancelEffect(UIAtlas[] atl, Vector3 pos, float scale, BattleUnitIcon.eChangeStatus[] ch_st)
	{
		//beforeIcon == initIcon == None のやつを除く
		int idx=0;
		// Counts entries other than NONE; for example {NONE, X, NONE} gives 1 and the window is
		// shown, while an empty array or all-NONE array gives 0. A null array throws in foreach.
		foreach( BattleUnitIcon.eChangeStatus type in ch_st ){
			if(type != BattleUnitIcon.eChangeStatus.NONE)
				idx++;
		}
		// The -1 return tells the caller that nothing was created and nothing was added to the
		// manager.
		if(idx == 0){
			//ひとつも変化のあるステータスがないので演出は行わない
			return -1;
		}

		GameObject new_obj = Instantiate(m_battleCancelEffectPrefab) as GameObject;
		// The cancel window is the only clone parented under m_battleEffectRoot, so that field
		// must be assigned in the Inspector.
		new_obj.transform.parent = m_battleEffectRoot.transform;
		
		BattleCancelWindow eff = new_obj.GetComponent<BattleCancelWindow>();
		// The atlas array is handed over before SetParam, so the status icons can be drawn with it
		// once the parameters arrive.
		eff.SetAtlasArray(atl);
		eff.SetParam(pos, scale, ch_st);
		
		return Add(eff);
	}

	/// <summary>
	/// リザルト演出を開始
	/// </summary>
	/// <param name="result">リザルト番号</param>
	public int ActivateResultCommonEffect(GameServer.eBattleResult result, BattleUtil.eCorps corps, bool isAbort)
	{
		GameObject new_obj = Instantiate(m_battleResultCommonPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		BattleResultScrollController eff = new_obj.GetComponent<BattleResultScrollController>();
		// Result, side and abort flag are passed together; the common scroll prefab is used for
		// every result value.
		eff.SetParams(result, corps, isAbort);

		return Add(eff);
	}

	/// <summary>
	/// リザルト演出を開始
	/// </summary>
	/// <param name="result">リザルト番号</param>
	public int ActivateResultEffect(GameServer.eBattleResult result, bool isAbort)
	{
		GameObject new_obj = null;

		// Win, Lose and Draw each pick their own prefab and sound; any other result leaves new_obj
		// null.
		switch (result) {
		case GameServer.eBattleResult.Win:	// ユーザーの勝利
			new_obj = Instantiate(m_battleResultWinPrefab) as GameObject;
			// The sound is played as soon as the clone exists, before it is parented or
			// configured.
			SoundManager.Instance.PlaySe(50);	// リザルト音
			break;
		case GameServer.eBattleResult.Lose:	// ユーザーの敗北
			new_obj = Instantiate(m_battleResultLosePrefab) as GameObject;
			SoundManager.Instance.PlaySe(51);	// リザルト音
			break;
		case GameServer.eBattleResult.Draw:	// 引き分け
			new_obj = Instantiate(m_battleResultDrawPrefab) as GameObject;
			SoundManager.Instance.PlaySe(52);	// リザルト音
			break;
		default:
			break;
		}
		
		// Only results outside the three cases get here with null; they return -1 with no object
		// created, no sound played and nothing added.
		if(new_obj == null)
			return -1;
		
		// Parenting happens once after the switch, so all three result prefabs end up under this
		// manager.
		new_obj.transform.parent = this.gameObject.transform;

		BattleResultEffect eff = new_obj.GetComponent<BattleResultEffect>();
		eff.SetParams(result, isAbort);

		return Add(eff);
	}
	
	/// <summary>
	/// 感嘆符の演出を開始
	/// </summary>
	public int ActivateExclamationEffect(Vector3 pos, Vector3 scale, GameObject parent)
	{
		GameObject new_obj = Instantiate(m_ExclamationPrefab) as GameObject;
		// Parented to the caller's object and then positioned in its local space, the same order
		// as the numerics effect.
		new_obj.transform.parent = parent.transform;
		new_obj.transform.localPosition = pos;

		BattleExclamation eff = new_obj.GetComponent<BattleExclamation>();
		// Only the scale goes to SetParam; position was already applied through the transform.
		eff.SetParam(scale);

		return Add(eff);
	}

	/// <summary>
	/// 説明表示の演出を開始
	/// </summary>
	public int ActivateExplanationEffect(Vector3 pos, string[] text)
	{
		GameObject new_obj = Instantiate(m_ExplanationPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		BattleExplanation eff = new_obj.GetComponent<BattleExplanation>();
		// The text array and position go to the component; the clone itself stays at its prefab
		// placement under this manager.
		eff.SetParam(pos, text);
		
		return Add(eff);
	}

	/// <summary>
	/// ユニットにテキストだす演出開始
	/// </summary>
	/// <param name="position">表示位置</param>
	/// <param name="parent">表示するオブジェクトの親</param>
	/// <returns></returns>
	public int ActivateUnitMessageEffect(Vector3 position, GameObject parent, string text, Color color, float delay, bool unDispAtTime, 
										BattleUnitMessage.eMoveType moveType = BattleUnitMessage.eMoveType.NoMove)
	{
		GameObject new_obj = Instantiate(m_UnitMessagePrefab) as GameObject;
		// The message follows the caller's parent object, so moving that object moves the text
		// with it.
		new_obj.transform.parent = parent.transform;
		new_obj.transform.localPosition = position;

		BattleUnitMessage eff = new_obj.GetComponent<BattleUnitMessage>();
		// moveType defaults to NoMove when the caller omits it.
		eff.SetParam(text, color, delay, unDispAtTime, moveType);

		return Add(eff);
	}

	/// <summary>
	/// 上下報告演出を開始
	/// </summary>
	public int ActivateUpDownMessageEffect(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, 
											RDHTypes.StatusChange newSC, BattleSkillParam.eDispUnitEffect d_eff, int start_index, bool tolerance, BattleUnit unit)
	{
		GameObject new_obj = Instantiate(m_OnlyUpDownMessagePrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		BattleUnitEffect_OnlyMes eff = new_obj.GetComponent<BattleUnitEffect_OnlyMes>();
		// start_index and the tolerance flag are forwarded unchanged along with the new status
		// change.
		eff.SetParam(pos, zoom_scale, elem, d_eff, newSC, start_index, tolerance, unit);

		return Add(eff);
	}
	
	/// <summary>
	/// チャージポイント消費演出を開始
	/// </summary>
	public int ActivateRisingEffect(Vector3 staPos, Vector3 tarPos, GameObject parent)
	{
		GameObject new_obj = Instantiate(m_RisingPrefab) as GameObject;
		// Only the parent is set here; the start and target positions go to
		// BattleCurveMove.SetParam rather than to the transform.
		new_obj.transform.parent = parent.transform;

		BattleCurveMove eff = new_obj.GetComponent<BattleCurveMove>();
		eff.SetParam(staPos, tarPos);

		return Add(eff);
	}

	/// <summary>
	/// ラウレット演出を開始
	/// </summary>
	public int ActivateRouletteEffect(Vector3 pos, int atkNum, bool deadlyBlow, int stopNum, bool noTouch, ref BattleSkillRoulette eff)
	{
		GameObject new_obj = Instantiate(m_RoulletePrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;

		// The component is exposed through the ref parameter before SetParam, so the caller's
		// reference is valid even for the setup call's effects.
		eff = new_obj.GetComponent<BattleSkillRoulette>();
		eff.SetParam(pos, atkNum, deadlyBlow, stopNum, noTouch);

		return Add(eff);
	}

	/// <summary>
	/// タッチリード表記演出を開始
	/// </summary>
	public int ActivateTouchLeadEffect()
	{
		GameObject new_obj = Instantiate(m_TouchLeadPrefab) as GameObject;
		new_obj.transform.parent = this.gameObject.transform;
		
		// The touch-lead clone gets no parameters and no Activate call before it is registered.
		AnimEffectBase eff = new_obj.GetComponent<AnimEffectBase>();
		
		return Add(eff);
	}

	/// <summary>
	/// アトラスの登録
	/// </summary>
	public void Setup(UIAtlas battleHi, UIAtlas battleLow)
	{
		// Each block checks its prefab field for null but then assumes the expected component and
		// sprite entries exist; a prefab missing them throws here.
		if(m_endMessageEffectPrefab != null){
			// These writes go to the prefab assets, not to live clones, so they take effect in
			// objects instantiated afterwards.
			BattleEndMessageEffect endMsg = m_endMessageEffectPrefab.GetComponent<BattleEndMessageEffect>();
			
			foreach(GameObject obj in endMsg.m_Anime){
				obj.GetComponent<UISprite>().atlas = battleHi;
			}
		}

		if(m_battleNotStartedYetEffectPrefab != null){
			AnimEffectBase bef = m_battleNotStartedYetEffectPrefab.GetComponent<AnimEffectBase>();
			// Only the first sprite of each notice prefab is assigned; it gets the low atlas.
			bef.m_Sprites[0].atlas = battleLow;
		}

		if(m_battleWillStartSoonEffectPrefab != null){
			AnimEffectBase bef = m_battleWillStartSoonEffectPrefab.GetComponent<AnimEffectBase>();
			bef.m_Sprites[0].atlas = battleLow;
		}

		if(m_battleGravityEffectPrefab != null){
			BattleAttackSkillEffectBase eff = m_battleGravityEffectPrefab.GetComponent<BattleAttackSkillEffectBase>();
			eff.m_Sprites[0].atlas = battleLow;
		}

		if(m_battlePowerUpEffectPrefab != null){
            BattleUnitEffect powerUp = m_battlePowerUpEffectPrefab.GetComponent<BattleUnitEffect>();
			
            // Every sprite of the power-up prefab gets the high atlas, and the power-down block
            // below does the same.
            foreach( UISprite Sprite in powerUp.m_Sprites){
                Sprite.atlas = battleHi;
			}
		}

		if(m_battlePowerDownEffectPrefab != null){
            BattleUnitEffect powerDown = m_battlePowerDownEffectPrefab.GetComponent<BattleUnitEffect>();
			
            foreach( UISprite Sprite in powerDown.m_Sprites){
                Sprite.atlas = battleHi;
			}
		}

		// The array null check guards the whole group, and each slot below is checked on its own,
		// so an empty slot is skipped while the others are still set.
		if(m_battleSkillAttackEffectPrefab != null){
			if(m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Fall] != null){
				BattleUnitEffect eff = m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Fall].GetComponent<BattleUnitEffect>();
				eff.m_Sprites[0].atlas = battleHi;
			}
			
			if(m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Simplex_PenetrateArrow] != null){
				BattleBowSkillEffect eff = m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Simplex_PenetrateArrow].GetComponent<BattleBowSkillEffect>();
				// The arrow sprite is found through the m_ArrowSprite object's UISprite, not
				// through m_Sprites.
				eff.m_ArrowSprite.GetComponent<UISprite>().atlas = battleHi;
			}

			if(m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Cannon] != null){
				AnimEffectBase eff = m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Cannon].GetComponent<AnimEffectBase>();
				eff.m_Sprites[0].atlas = battleLow;
			}
		}
		

		if(m_battleCancelEffectPrefab != null){
			BattleCancelWindow eff = m_battleCancelEffectPrefab.GetComponent<BattleCancelWindow>();
			eff.m_Sprites[0].atlas = battleHi;
		}

		if(m_battleResultCommonPrefab != null){
			BattleResultScrollController eff = m_battleResultCommonPrefab.GetComponent<BattleResultScrollController>();
			eff.m_Sprites[0].atlas = battleHi;
			eff.m_Sprites[1].atlas = battleHi;
			// The common result prefab must have at least two entries in both m_Sprites and
			// m_OwnCorps; the sprites take the high atlas and the own-side markers take the low
			// one.
			eff.m_OwnCorps[0].atlas = battleLow;
			eff.m_OwnCorps[1].atlas = battleLow;
		}

		if(m_battleResultLosePrefab != null){
			BattleResultEffect eff = m_battleResultLosePrefab.GetComponent<BattleResultEffect>();
			
			// Only the lose prefab is touched; the win and draw result prefabs get no atlas here.
			foreach( UISprite Sprite in eff.m_SpriteHitodama){
				Sprite.atlas = battleLow;
			}
		}
		
		if(m_ExclamationPrefab != null){
			BattleExclamation eff = m_ExclamationPrefab.GetComponent<BattleExclamation>();
			eff.m_window.atlas = battleLow;
		}

		if(m_RoulletePrefab != null){
			BattleSkillRoulette eff = m_RoulletePrefab.GetComponent<BattleSkillRoulette>();

			// All roulette sprites take the low atlas, and the loop below then gives each cover
			// tween object's UISprite the high atlas.
			foreach( UISprite Sprite in eff.m_Sprites){
				Sprite.atlas = battleLow;
			}

			for(int i = 0;i < eff.m_coverTweenPos.Length;i++){
				eff.m_coverTweenPos[i].GetComponent<UISprite>().atlas = battleHi;
			}
		}
		
	}

	/// <summary>
	/// アトラスの解放
	/// </summary>
	public void Delete()
	{
		// Sets to null exactly the atlas references that Setup assigns, in the same order, so
		// clones made after this call start with no atlas in those slots.
		if(m_endMessageEffectPrefab != null){
			BattleEndMessageEffect endMsg = m_endMessageEffectPrefab.GetComponent<BattleEndMessageEffect>();
			
			foreach(GameObject obj in endMsg.m_Anime){
				obj.GetComponent<UISprite>().atlas = null;
			}
		}
		
		if(m_battleNotStartedYetEffectPrefab != null){
			AnimEffectBase bef = m_battleNotStartedYetEffectPrefab.GetComponent<AnimEffectBase>();
			bef.m_Sprites[0].atlas = null;
		}

        if (m_battleWillStartSoonEffectPrefab != null)
        {
            AnimEffectBase bef = m_battleWillStartSoonEffectPrefab.GetComponent<AnimEffectBase>();
            bef.m_Sprites[0].atlas = null;
        }
		
		if(m_battleGravityEffectPrefab != null){
			BattleAttackSkillEffectBase eff = m_battleGravityEffectPrefab.GetComponent<BattleAttackSkillEffectBase>();
			eff.m_Sprites[0].atlas = null;
		}
		
		if(m_battlePowerUpEffectPrefab != null){
            BattleUnitEffect powerUp = m_battlePowerUpEffectPrefab.GetComponent<BattleUnitEffect>();
			
            foreach( UISprite Sprite in powerUp.m_Sprites){
                Sprite.atlas = null;
			}
		}
		
		if(m_battlePowerDownEffectPrefab != null){
            BattleUnitEffect powerDown = m_battlePowerDownEffectPrefab.GetComponent<BattleUnitEffect>();
			
            foreach( UISprite Sprite in powerDown.m_Sprites){
                Sprite.atlas = null;
			}
		}
		
		// Mirrors Setup's checks on the attack array, clearing the Area_Fall,
		// Simplex_PenetrateArrow and Area_Cannon prefabs.
		if(m_battleSkillAttackEffectPrefab != null){
			if(m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Fall] != null){
				BattleUnitEffect eff = m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Fall].GetComponent<BattleUnitEffect>();
				eff.m_Sprites[0].atlas = null;
			}
			
			if(m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Simplex_PenetrateArrow] != null){
				BattleBowSkillEffect eff = m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Simplex_PenetrateArrow].GetComponent<BattleBowSkillEffect>();
				eff.m_ArrowSprite.GetComponent<UISprite>().atlas = null;
			}
			
			if(m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Cannon] != null){
				AnimEffectBase eff = m_battleSkillAttackEffectPrefab[(int)BattleSkillParam.eAttackSkillEffectID.Area_Cannon].GetComponent<AnimEffectBase>();
				eff.m_Sprites[0].atlas = null;
			}
		}
		
		
		if(m_battleCancelEffectPrefab != null){
			BattleCancelWindow eff = m_battleCancelEffectPrefab.GetComponent<BattleCancelWindow>();
			eff.m_Sprites[0].atlas = null;
		}
		
		// Both sprite entries and both own-side entries are cleared, matching the four assignments
		// in Setup.
		if(m_battleResultCommonPrefab != null){
			BattleResultScrollController eff = m_battleResultCommonPrefab.GetComponent<BattleResultScrollController>();
			eff.m_Sprites[0].atlas = null;
			eff.m_Sprites[1].atlas = null;
			eff.m_OwnCorps[0].atlas = null;
			eff.m_OwnCorps[1].atlas = null;
		}
		
		if(m_battleResultLosePrefab != null){
			BattleResultEffect eff = m_battleResultLosePrefab.GetComponent<BattleResultEffect>();
			
			foreach( UISprite Sprite in eff.m_SpriteHitodama){
				Sprite.atlas = null;
			}
		}
		
		if(m_ExclamationPrefab != null){
			BattleExclamation eff = m_ExclamationPrefab.GetComponent<BattleExclamation>();
			eff.m_window.atlas = null;
		}
		
		if(m_RoulletePrefab != null){
			BattleSkillRoulette eff = m_RoulletePrefab.GetComponent<BattleSkillRoulette>();
			
			foreach( UISprite Sprite in eff.m_Sprites){
				Sprite.atlas = null;
			}
			
			// Like Setup, this walks every cover tween object and expects each one to carry a
			// UISprite.
			for(int i = 0;i < eff.m_coverTweenPos.Length;i++){
				eff.m_coverTweenPos[i].GetComponent<UISprite>().atlas = null;
			}
		}
	}
}
