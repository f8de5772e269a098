/*
 * Applies hits to target units and drives the on-hit feedback: shake, explosion particles,
 * floating damage numbers, HP gauge animation and sound. It also handles selection colors,
 * sub-unit visuals, saving turn state, and checks for skill targets. A skill hit flows from
 * HitSkillDamage into Hit and then into each target's Damage. HitSkillDamage loads m_target,
 * m_targetDamage and m_targetGridPos; Hit reads either m_targetMultiDamage or m_targetDamage for
 * each target. m_multiAttack is shared step state: Hit advances it per call, and CheckPreventWait
 * indexes m_preventState with it. Most visual methods fan out to the non-null, active
 * BattleSubUnit entries in m_subUnits, and StashCurrentInfo and RevertCurrentInfo save and restore
 * turn state as a pair.
 */
using System;
using RDHTypes;

public partial class BattleUnit : GridableObject {
    /// <summary>
    /// Lowers this unit's HP, clamped at 0, shakes it, animates the HP gauge for the proper side
    /// and spawns an explosion near t_pos. delay and time go to the shake; time also gates the
    /// explosion, so a time of 0 skips it.
    /// </summary>
    public void Damage(BattleUnit attacker, int damage, UnityEngine.Vector2 t_pos, bool enableAnimGage = true, float delay = 0.2f, float time = 0.2f) 
    {
        bool specialDamage = false;
        // These are the same two tests Hit makes on m_DamageSkillElem to pick the PERCENT and
        // FIXED number colors: a positive percent rate, or a damage rate above 10.
        if (attacker.damageSkillElem != null) {
            if (attacker.damageSkillElem.m_PDamageRate > 0 || attacker.damageSkillElem.m_DamageRate > 10) {
                specialDamage = true; //パーセント削り or 固定ダメージの場合は必ず振動させる
            }
        }
        //テンションアップ
        if (tolerance >= 1f || specialDamage) {
            // The shake only happens when tolerance is at least 1 or the hit is special; a unit
            // with tolerance below 1 takes plain hits without shaking.
            Shaker shake = this.gameObject.GetComponent<Shaker>();
            if (shake != null && shake.isActive) {
                float nowShakeCnt = shake.GetLestShakeCnt();
                // An active Shaker is restarted only when the value from GetLestShakeCnt is below
                // time; otherwise the running shake is left as it is. The amplitude 0.15 is
                // divided by the offset transform's Y scale, so a scale of 0.5 gives 0.3.
                if (nowShakeCnt < time) {
                    Shaker.Activate(this.gameObject, true, time, 0.15f / m_offsetTrans.localScale.y, 1f, delay);
                }
            }
            else {
                Shaker.Activate(this.gameObject, true, time, 0.15f / m_offsetTrans.localScale.y, 1f, delay);
            }
        }

        // Kept before the subtraction so AnimDamageGage can animate from the old HP down to the
        // new value.
        int before_hp = HP;
        HP = HP - damage;
        // Clamp so HP never shows negative: HP 50 taking 80 becomes -30, then 0.
        if (HP < 0) {
            HP = 0;
        }

        if (enableAnimGage) {
            BattleMainManager.Instance.GetIconManager().ChangeGageDisp(this);
            // Neutral units have no window of their own, so the gauge shown is on the side
            // opposite the attacker: an East attacker animates the west window, and any other
            // attacker animates the east one.
            if (corps == BattleUtil.eCorps.Neutral) {
                if (attacker.corps == BattleUtil.eCorps.East) {
                    BattleMainManager.Instance.m_westUnitStatusWindow.AnimDamageGage(this, before_hp);
                }
                else {
                    BattleMainManager.Instance.m_eastUnitStatusWindow.AnimDamageGage(this, before_hp);
                }
            }
            else if (corps == BattleUtil.eCorps.East) {
                BattleMainManager.Instance.m_eastUnitStatusWindow.AnimDamageGage(this, before_hp);
            }
            else {
                BattleMainManager.Instance.m_westUnitStatusWindow.AnimDamageGage(this, before_hp);
            }
        }


        //爆発エフェクト
        if (time > 0f) {
            // The tile position is jittered by up to a third of xAxis.x sideways and half of
            // xAxis.y vertically. With xAxis (60, 30), x moves within ±20 and y within ±15.
            UnityEngine.Vector3 pos = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(t_pos);
            float rotateZ = 0f;
            float distance = 80f;
            pos.x += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 3f;
            pos.y += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.y, BattleMainManager.Instance.GetGridManager().xAxis.y) / 2f;
            // The effect file name and its version both come from the ABVersionParam entry, so the
            // particle asset is looked up by ID and not by a fixed path.
            ABVersionParam.Element elem = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00002_001);
            int ver = elem.m_Version;
            EffectManagerEx.Instance.Create(elem.m_FileName,
                                            ver,
                                            clsCommonDefine.eLayer.NguiLowGame,
                                            EffectManagerEx.eType.Particles,
                                            UnityEngine.Vector3.zero,
                                            true,
                                            true,
                                            pos,
                                            BattleMainManager.Instance.m_battleEffectRoot,
                                            rotateZ,
                                            distance,
                                            2f,
                                            0f);
        }

    }

    /** サブユニットに対するヒット (2nd 打撃と射撃) */
    public void SubHit(BattleSubUnit sub)
    {
        // Spawns an explosion and a shake on every current target for a sub-unit hit. The hit
        // sound plays at most once per sub-unit job type.
        for (int target_i = 0; target_i < m_target.Length; ++target_i) {
            UnityEngine.Vector3 pos = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(m_target[target_i].GetGridPos());
            // A lone target whose grid position differs from m_targetGridPos gets its effect at
            // m_targetGridPos instead; HitSkillDamage notes that the chipped position can differ
            // from the attack target.
            if (m_target.Length == 1) {
                if (m_target[target_i].GetGridPos().x != m_targetGridPos.x || m_target[target_i].GetGridPos().y != m_targetGridPos.y) {
                    pos = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(m_targetGridPos);
                }
            }

            //爆発エフェクト
            float rotateZ = 0f;
            float distance = 80f;
            pos.x += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 3f;
            pos.y += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.y, BattleMainManager.Instance.GetGridManager().xAxis.y) / 2f;
            ABVersionParam.Element elemexp = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00002_001);
            int ver = elemexp.m_Version;
            EffectManagerEx.Instance.Create(elemexp.m_FileName,
                                            ver,
                                            clsCommonDefine.eLayer.NguiLowGame,
                                            EffectManagerEx.eType.Particles,
                                            UnityEngine.Vector3.zero,
                                            true,
                                            true,
                                            pos,
                                            BattleMainManager.Instance.m_battleEffectRoot,
                                            rotateZ,
                                            distance,
                                            2f,
                                            0f);

            // Fixed 0.2 s shake after a 0.2 s delay. The amplitude uses this unit's offset scale,
            // not the target's.
            Shaker.Activate(m_target[target_i].gameObject, true, 0.2f, 0.15f / m_offsetTrans.localScale.y, 1f, 0.2f);
        }

        // m_subHit is indexed by job type. Once a job's flag is set, later calls still make
        // effects and shakes but return before the sound; nothing here clears the flag.
        if (m_subHit[(int)sub.jobType]) {
            return;
        }
        m_subHit[(int)sub.jobType] = true;        

        //元々打撃アニメCユニットの射撃アニメ時のSE無効化のためのif文条件追加
        if (sub.jobType == CardParam.eJobType.eArtillery ||
            (sub.jobType == CardParam.eJobType.eGunCavalry && !m_neighboringToTarget) )
        {
        }
        else {
            // Reached by every job except artillery, and by gun cavalry only when it is adjacent
            // to its target; the empty branch above keeps those ranged cases silent.
            SoundManager.Instance.PlaySe(17, 1f, 1f); //対象ユニット攻撃SE 2015.09.30
        }

    }


    /// <summary>
    /// Applies one hit step to each unit in m_target. HitSkillDamage passes !bDeadlyBlow as
    /// dispDamage, so a deadly blow shows no numbers; delay and time are passed on to Damage.
    /// </summary>
    private void Hit(bool dispDamage = true, float delay = 0.2f, float time = 0.2f) 
    {
        BattleMainManager mg = BattleMainManager.Instance;

        for (int target_i = 0; target_i < m_target.Length; target_i++) 
        {
            int damage = 0;
            // With more than one row in m_targetMultiDamage, each target has its own row and the
            // column is the current step m_multiAttack.
            if (m_targetMultiDamage != null && m_targetMultiDamage.Length > 1) {
                // A target whose row has fewer hits than the current step takes no damage this
                // step. In the Attack state a miss label appears, offset by xAxis + yAxis from its
                // tile.
                if (m_multiAttack >= m_targetMultiDamage[target_i].Length) {
                    if (m_state == BattleUnit.eState.Attack) {
                        UnityEngine.Vector3 Pos = mg.GetGridManager().GridPosToBGPos(m_target[target_i].GetGridPos());
                        UnityEngine.Vector3 Delta = (mg.GetGridManager().xAxis + mg.GetGridManager().yAxis);
                        Pos += Delta;
                        mg.m_animEffectManager.ActivateUnitMessageEffect(Pos, mg.m_battleEffectRoot, "ミス！", BattleUtil.LABELCOLOR_DOWN, 0f, true, BattleUnitMessage.eMoveType.NoMove);
                    }
                    continue;
                }
                damage = m_targetMultiDamage[target_i][m_multiAttack];
            }
            else {
                // Otherwise every target's hits are packed into row 0 at index target_i *
                // m_multiDamageNum + m_multiAttack. With m_multiDamageNum 3, target 1 at step 2
                // reads index 5; an index past the row's end skips the target.
                if (m_multiAttack >= 0 && (target_i * m_multiDamageNum + m_multiAttack) >= m_targetMultiDamage[0].Length) {
                    continue;
                }
                // A negative m_multiAttack means no stepped attack, so the single m_targetDamage
                // value is used for the target.
                damage = m_multiAttack >= 0 ? m_targetMultiDamage[0][target_i * m_multiDamageNum + m_multiAttack] : m_targetDamage;
            }

            // Same rule as SubHit: a single target off m_targetGridPos has its explosion placed at
            // m_targetGridPos.
            if (m_target.Length == 1 &&
                (m_target[target_i].GetGridPos().x != m_targetGridPos.x || m_target[target_i].GetGridPos().y != m_targetGridPos.y)) {
                m_target[target_i].Damage(this, damage, m_targetGridPos, true, delay, time);
            }
            else {
                m_target[target_i].Damage(this, damage, m_target[target_i].GetGridPos(), true, delay, time);
            }

            if (dispDamage) {
                // The number starts at half of xAxis + yAxis from the tile, then jitters
                // ±xAxis.x/3 in x and adds 0 to xAxis.y in y. With xAxis (60,30) and yAxis
                // (-60,30) the base offset is (0,30).
                UnityEngine.Vector3 Pos = mg.GetGridManager().GridPosToBGPos(m_target[target_i].GetGridPos());
                UnityEngine.Vector3 Delta = new UnityEngine.Vector3((mg.GetGridManager().xAxis.x + mg.GetGridManager().yAxis.x) / 2f, (mg.GetGridManager().xAxis.y + mg.GetGridManager().yAxis.y) / 2f, 0f);
                Delta.x += UnityEngine.Random.Range(-mg.GetGridManager().xAxis.x, mg.GetGridManager().xAxis.x) / 3f;
                Delta.y += UnityEngine.Random.Range(0f, mg.GetGridManager().xAxis.y);
                Pos += Delta;

                // Priority order: percent damage, then fixed damage, then the target's tolerance
                // above 1 (UP) or below 0 (DOWN). Tolerance from 0 to 1, both ends included, keeps
                // the plain Damage color.
                NumericsEffect.eNumColor numcolor = NumericsEffect.eNumColor.Damage;
                if ( m_DamageSkillElem != null && m_DamageSkillElem.m_PDamageRate > 0) {
                    numcolor = NumericsEffect.eNumColor.PERCENT;
                } else if (m_DamageSkillElem != null  && m_DamageSkillElem.m_DamageRate > 10) {
                    numcolor = NumericsEffect.eNumColor.FIXED;
                } else if (m_target[target_i].tolerance > 1f) {
                    numcolor = NumericsEffect.eNumColor.UP;
                } else if (m_target[target_i].tolerance < 0f) {
                    numcolor = NumericsEffect.eNumColor.DOWN;
                }
                
                //バトルマップVer.2
                int delay0 = BattleAnimEffectManager.Instance.ActivateNumericsEffect(damage, 0.3f, Pos, mg.m_battleEffectRoot, numcolor , 0.1f);
            }
        }


        // Set once after all targets are processed, whether or not any of them was skipped;
        // MultiHit sets the same flag.
        m_dispDamageInAttackState = true;

        //元々打撃アニメCユニットの射撃アニメ時のSE無効化のためのif文条件追加
        if (jobType == CardParam.eJobType.eArtillery ||
            (jobType == CardParam.eJobType.eGunCavalry && !m_neighboringToTarget)) {
        }
        else {
            // This is the attacking unit's own tolerance. A value of exactly -1 selects the miss
            // SE 13; any other value plays 17.
            if (tolerance == -1f) {
                SoundManager.Instance.PlaySe(13, 1f, 1f); //対象ユニット攻撃ミスSE 2015.11.15
            }
            else {
                SoundManager.Instance.PlaySe(17, 1f, 1f); //対象ユニット攻撃SE 2015.09.30
            }
        }
        // Each call during a stepped attack advances the step. Once it passes m_multiDamageNum it
        // resets to -1. With m_multiDamageNum 2, the steps run 0, 1, 2, and then -1.
        if (m_multiAttack >= 0) {
            ++m_multiAttack;
            if (m_multiAttack > m_multiDamageNum) {
                m_multiAttack = -1;
            }
            UnityEngine.Debug.Log("m_multiAttack = " + m_multiAttack);
        }
    }

    /** 複数攻撃タイプへのダメージ */
    private void MultiHit() 
    {
        // Unlike Hit, each AttackTargetInfo carries its own unit, damage and position. Damage runs
        // with its defaults: gauge animation on, delay and time 0.2.
        m_dispDamageInAttackState = true;
        foreach (AttackTargetInfo info in m_attackTargetInfo)
        {
            info.unit.Damage(this, info.damage, info.Pos);
            // The icon for each hit unit is set to full alpha, and its number always uses the
            // plain Damage color.
            BattleMainManager.Instance.GetIconManager().SetAlpha(info.unit, 1f);
            UnityEngine.Vector3 Pos = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(info.Pos);
            UnityEngine.Vector3 Delta = ((BattleMainManager.Instance.GetGridManager().xAxis + BattleMainManager.Instance.GetGridManager().yAxis) / 2f);
            Delta.x += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 3f;
            Delta.y += UnityEngine.Random.Range(0f, BattleMainManager.Instance.GetGridManager().xAxis.y);
            Pos += Delta;
            
            //バトルマップVer.2
            int delay0 = BattleAnimEffectManager.Instance.ActivateNumericsEffect(info.damage, 0.3f, Pos, BattleMainManager.Instance.m_battleEffectRoot, NumericsEffect.eNumColor.Damage, 0.1f);
        }

        // The hit SE plays only when the building element's attack type is 0.
        if(BuildingElem.m_AttackType == 0)
        {
            SoundManager.Instance.PlaySe(17, 1f, 1f); //対象ユニット攻撃SE 2015.09.30
        }
    }

    /// <summary>
    /// Prepares a one-target skill hit and runs Hit on it. The target's tolerance is reset to 1,
    /// then replaced by its status-change skill value when that value lies outside 0 to 1.
    /// </summary>
    public float HitSkillDamage(float shakeTime, BattleUnit target, int damage, bool bDeadlyBlow, BattleSkillParam.Element elem)
    {
        target.tolerance = 1.0f;
        StatusChange sc = target.GetStatusChange();
        if (sc != null) {
            // Example: sc.skill 1.5 gives tolerance 1.5, so Damage shakes and the number is UP;
            // sc.skill 0.5 is ignored and tolerance stays 1.
            if (sc.skill < 0.0f || 1.0f < sc.skill) {
                target.tolerance = sc.skill;
            }
        }

        // Replaces any earlier targets with a one-element array, so Hit only touches this target.
        m_target = new BattleUnit[1];
        m_target[0] = target;
        m_targetDamage = damage;
        m_targetGridPos = (UnityEngine.Vector2)m_target[0].GetGridPos(); //削りターゲットが攻撃ターゲットと違う場合があるので、target一択ではない。
        m_DamageSkillElem = elem; //モデル表現用のスキル要素情報を格納
        // Clearing the prevent state makes a later CheckPreventWait return false without touching
        // m_multiAttack.
        m_preventState = null;

        // Delay 0; shakeTime becomes Damage's time, so a shakeTime of 0 also suppresses the
        // explosion.
        Hit(!bDeadlyBlow, 0f, shakeTime);

        // Returns this unit's tolerance, the same value Hit tests against -1 for the miss sound.
        return this.tolerance;
    }

    /** ノックバック */
    public void KnockBack(BattleUnit attacker) {
        // The state is set before the clip starts; the clip is chosen by indexing
        // ANIMNAME_KNOCKBACK with the attacker's direction.
        m_state = eState.KnockBack;
        Play(ANIMNAME_KNOCKBACK[(int)attacker.m_Direction]);
    }

    /** 退却防止 */
    private bool CheckPreventWait() {
        // Returns whether any target has a non-None prevent state for the current step, and sets
        // m_AttackWait and the effects to match. m_AttackWait is reset to 0 on every call that
        // gets past the null check.
        if (m_preventState == null) { return false; }
        System.Boolean hadEffect = false;

        BattleMainManager mg = BattleMainManager.Instance;
        m_AttackWait = 0f;

        for (int target_i = 0; target_i < m_target.Length; ++target_i) {
            BattleUnit   target    = m_target[target_i];

            int n = m_multiAttack;
            // Indexes with m_multiAttack - 1, the step the last Hit call advanced past.
            int nowState = (int)m_preventState[target_i][n-1];

            if (nowState != (int)BattleSkillParam.ePreventState.None ) {
                switch ((BattleSkillParam.ePreventState)nowState)
                {
                case BattleSkillParam.ePreventState.Prevent: {
                    //Wait
                    if ( m_AttackWait == 0f ) {
                        m_AttackWait = BattleSkillParam.WAIT_TIME_PREVENT;
                    }
                    // Effect handles are stored in m_SkillEffectHandle, and DeleteEffects destroys
                    // them later.
                    m_SkillEffectHandle.Add( mg.m_animEffectManager.ActivatePreventEffect(target.transform.position, m_DamageSkillElem, 0f, false ) );
                    break;
                }
                
                case BattleSkillParam.ePreventState.Prevent_End: {
                    //Wait
                    m_AttackWait = BattleSkillParam.WAIT_TIME_PREVENT_END;
                    m_SkillEffectHandle.Add( mg.m_animEffectManager.ActivatePreventEffect(target.transform.position, m_DamageSkillElem, 0f, true ) );
                    //Message
                    target.UnitMessage("撤退防止終了！", 2.4f, BattleUtil.LABELCOLOR_DOWN, 8f);
                    break;
                }
                }

                //Message
                target.UnitMessage("撤退防止！", 0.55f, BattleUtil.LABELCOLOR_OFFSET, 8f);
                // Every non-None state, Prevent_End included, also gets this short message after
                // the switch.
                hadEffect = true;
            }
        }

        return hadEffect;
    }

    /** 攻撃アニメを巻き戻す */
    public void RewindAttackAnime() {
        // Rewinds the clip named by attack3d_anim_name through the private Rewind helper.
        Rewind(attack3d_anim_name);
    }

    /** アニメ再生 */
    private void Play(System.String animName) { m_U3DAnimation.Play(animName); }

    /** アニメ停止 */
    private void Stop(System.String animName) { m_U3DAnimation.Stop(animName); }

    /** 2Dのアニメ停止 */
    public void StopIdleAnim() {
        // Only Normal units have 2D idle animation; other unit types return before touching any
        // sub-unit.
        if (UnitType != eUnitType.Normal) { return; }
        m_2DAnimation.Stop();
        foreach (BattleSubUnit su in m_subUnits) {
            if (su != null && su.gameObject.activeInHierarchy) {
                su.StopIdleAnim();
            }
        }
    }

    /** 2Dのアニメ再生 */
    public void PlayIdleAnim() {
        if (UnitType != eUnitType.Normal) { return; }
        // The idle clip is picked by indexing ANIM2DNAME_IDLE with the unit's direction; only
        // active sub-units follow.
        m_2DAnimation.Play(ANIM2DNAME_IDLE[(int)m_Direction], true);
        foreach (BattleSubUnit su in m_subUnits) {
            if (su != null && su.gameObject.activeInHierarchy) {
                su.PlayIdleAnim();
            }
        }
    }

    /** リワインドアニメ再生 */
    private void Rewind(String animName) { m_U3DAnimation.Rewind(animName); }

    /** アニメ終了確認 */
    private bool IsPlaying(String animName) { return m_U3DAnimation.IsPlaying(animName); }

    /** アニメ再生時間取得 */
    private float Get3DAnimationTime(String animName) { return m_U3DAnimation[animName].time; }

    /** アニメ時間取得 */
    private float Get3DAnimationLength(String animName) { return m_U3DAnimation[animName].length; }

    /** アニメ終了確認 */
    private bool Is2DPlaying(String animName) { return m_2DAnimation.IsPlaying(animName); }

    /** 指定のAtlasをセットする */
    public void SetAtlas(UIAtlas atlas) {
        // The main sprite always takes the atlas. The bubble sprite exists only for Normal units
        // and is set to a fixed sprite name.
        m_Sprite.atlas = atlas;
        if (UnitType == eUnitType.Normal) {
            m_SpriteBubble.atlas = atlas;
            m_SpriteBubble.spriteName = "BattleMapChip_bubble_00";
        }
        foreach (BattleSubUnit su in m_subUnits) {
            if (su != null && su.gameObject.activeInHierarchy) {
                su.SetAtlas(atlas);
            }
        }
    }

    /// <summary>
    /// Destroys only sub-units that are still active. Then it stops every looping move SE in both
    /// arrays, nulls the arrays and resets their counters.
    /// </summary>
    void OnDestroy() { 
        foreach (BattleSubUnit su in m_subUnits) {
            if ( su != null && su.gameObject.activeInHierarchy) {
                UnityEngine.MonoBehaviour.Destroy(su.gameObject);
            }
        }

        foreach (UnityEngine.AudioSource moveSE in m_moveSEs) {
            if (moveSE == null) { continue; }
            SoundManager.Instance.StopSeLoop(moveSE);
        }
        Array.Clear(m_moveSEs, 0, m_moveSEs.Length);
        m_moveCount = 0;

        foreach (UnityEngine.AudioSource moveSE in m_moveSEs2) {
            if (moveSE == null) { continue; }
            SoundManager.Instance.StopSeLoop(moveSE);
        }
        Array.Clear(m_moveSEs2, 0, m_moveSEs2.Length);
        m_move2Count = 0;
    }

    /** 履歴のクリア */
    public void ClearTurnHistory() { 
        // Starts a fresh action record for the turn and records the current position as the
        // position before moving. The three cached maps are set to null.
        m_currentAction = new BattleHistory();
        message = System.String.Empty;
        enteredMove = false;
        enteredAction = false;
        m_gridPosBeforeMove = GetGridPos();
        m_PassibleMap = null;
        m_AttackRangeMap = null;
        m_MovePowerMap = null;
    }

    /** 色のアニメーション開始（選択された時に呼ばれる） */
    public void StartColorTween() {
        // Own units that have already moved or acted do not flash, while enemy units flash
        // regardless of those flags; units in ambush never flash.
        if (this.corps == BattleMainManager.Instance.ownCorps) {
            if (enteredAction || enteredMove) { return; }
        }
        
        if (m_statusChange.ambush == 1) { return; } //伏兵の場合は処理をしない
        m_Commander.GetComponent<TweenColor>().enabled = true;
        foreach (BattleSubUnit su in m_subUnits) {
            if (su != null && su.gameObject.activeInHierarchy) {
                su.GetComponent<TweenColor>().enabled = true;
            }
        }
    }
    
    /** 色のアニメーション終了（選択を解除された時に呼ばれる） */
    public void ResetColor() {
        // 色アニメーションをやめる
        m_Commander.GetComponent<TweenColor>().enabled = false;
        // Disables tweens on every non-null sub-unit, including inactive ones, unlike
        // StartColorTween, which only touches active ones.
        foreach (BattleSubUnit su in m_subUnits) {
            if (su != null) {
                su.GetComponent<TweenColor>().enabled = false;
            }
        }
        
        // 命令された武将が伏兵の場合は何もしない
        if (m_statusChange.ambush == 1) {
            SetAmbushColor();
            return; 
        }
        // Outside the East and West turn modes the actioned color is never applied, and the
        // visibility check below decides.
        if (BattleMainManager.Instance.mode == BattleMainManager.eMode.EastTurn || BattleMainManager.Instance.mode == BattleMainManager.eMode.WestTurn) {
            if (this.corps == BattleMainManager.Instance.ownCorps) {
                if (enteredMove || enteredAction) {
                    // 移動 or 行動済みの場合は暗く表示する
                    SetActionedColor();
                    return; 
                }
            }
        }
        
        //------------------------------------------
        // ユニットマップがタイトルマップ上にあるか調べる。
        //------------------------------------------        
        System.Boolean        bVisible  = false;
        UnityEngine.Vector2   chkMapPos = UnityEngine.Vector2.zero;
        
        // Scans every tile of the unit's m_Size footprint from m_GridPos, skipping tiles off the
        // map. A 2x2 unit at (9,4) on a 10-wide map checks only (9,4) and (9,5).
        for( int wide   = 0; wide   < m_Size.x; ++wide ) {
            for( int height = 0; height < m_Size.y; ++height ) {
            
                int x = (int)m_GridPos.x + wide;
                int y = (int)m_GridPos.y + height;

                if( 0 <= x && 0 <= y && x < BattleMapData.instance.mapWidth && y < BattleMapData.instance.mapHeight ) {
                    chkMapPos.x = (float)x;
                    chkMapPos.y = (float)y;
                    if( BattleMainManager.Instance.IsVisibleMap( chkMapPos, BattleMainManager.Instance.ownCorps ) ) {
                        bVisible = true;
                        break;
                    }
                }
            }
            
            if( bVisible ) {
                break;
            }
        }
        
        // When no tile is visible to the own corps the tweens stay disabled but the color is not
        // reset, so the unit keeps its current look.
        if( bVisible ) {
            //------------------------------------------
            // 色を通常に戻す
            //------------------------------------------
            m_Commander.GetComponent<TweenColor>().Reset();
            foreach (BattleSubUnit su in m_subUnits) {
                if (su != null) {
                    su.GetComponent<TweenColor>().Reset();
                }
            }
            SetUnitDisp(eUnitDisp.Normal, true, true);
        }
    }

    /** 伏兵中の色 */
    public void SetAmbushColor() {
        // The own side sees an ambush unit as transparent; the other side does not see it at all.
        if (corps == BattleMainManager.Instance.ownCorps) {
            SetUnitDisp(eUnitDisp.Tranparent, true, true);
        } else {
            SetUnitDisp(eUnitDisp.UnDisp, true, true);
        }
    }

    /** 動いた後の色 */
    public void SetActionedColor() {
        // A unit in ambush keeps its ambush look.
        if (m_statusChange.ambush == 1) { return; } //伏兵中は黒くしない
        //黒くすると暗くて見辛い上にアルファが低いと見えないので修正
        SetUnitDisp(eUnitDisp.Actioned, true, true);
    }
        
    private void StartDeadTween() {
        // The tween runs from the scale at call time to a quarter of it, so calling this twice
        // without ResetDeadTween shrinks from the already smaller scale.
        m_Sprite.GetComponent<TweenScale>().from = m_Sprite.transform.localScale;
        m_Sprite.GetComponent<TweenScale>().to = m_Sprite.transform.localScale / 4f;
        m_Sprite.GetComponent<TweenScale>().enabled = true;
        foreach (BattleSubUnit su in m_subUnits) { 
            if (su != null && su.gameObject.activeInHierarchy) {
                su.m_SpriteChara.GetComponent<TweenScale>().from = su.m_SpriteChara.transform.localScale;
                su.m_SpriteChara.GetComponent<TweenScale>().to = su.m_SpriteChara.transform.localScale / 4f;
                su.m_SpriteChara.GetComponent<TweenScale>().enabled = true;
            }
        }
    }
    
    private void ResetDeadTween() {
        // Reset comes before disabling so the tween's target goes back to its start state.
        m_Sprite.GetComponent<TweenScale>().Reset();
        m_Sprite.GetComponent<TweenScale>().enabled = false;
        foreach (BattleSubUnit su in m_subUnits) { 
            if (su != null && su.gameObject.activeInHierarchy) {
                su.m_SpriteChara.GetComponent<TweenScale>().Reset();
                su.m_SpriteChara.GetComponent<TweenScale>().enabled = false;
            }
        }
    }
    
    /** 選択可能の有効化／無効化設定 */
    public void SelectionEnable(System.Boolean flag) { 
        // A tower with a guard can be made unselectable but never selectable; the call to enable
        // it is ignored.
        if (flag && TowerWithGuard) {
            return;
        }
        m_collider.enabled = flag;
    }

    public void SetMessage(System.String str) { 
    }

    /** ターゲットだったかどうかの状態化を設定 */
    public void SetTargetDisp(bool flg, bool isTweenAlpha = false) { m_IsTargeted = flg; }
    /** ターゲットだったかどうか取得 */
    public bool IsTargeted(){ return m_IsTargeted; }

    /**ステータス変化をセット */
    public void SetStatusChange(StatusChange sc) {
        m_statusChange = sc;
    }

    /**ステータス変化を取得 */
    public StatusChange GetStatusChange() {
        // Created lazily, so this getter never returns null even after SetStatusChange(null). Code
        // that reads m_statusChange directly does not get this guarantee.
        if (m_statusChange==null)
            m_statusChange=new StatusChange();
        return m_statusChange;
    }

    /// <summary>
    /// Returns the turn of the first DoomCnt record, or 0 when there are no records or no DoomCnt
    /// entry.
    /// </summary>
    public int GetDoomCnt_fromRecord() {
        System.Int32 turn = 0;
        if( statusChangeRecord != null ) {
            foreach (StatusChangeRecord i in statusChangeRecord) {
                if (i.changeType == (int)BattleSkillParam.eValueType.DoomCnt) {
                    turn = i.turn;
                    break;
                }
            }
        }
        return turn;
    }
    /** 呪いパラメータを設定（表示ターン数） */
    public void SetDoomCnt(int cnt = 0) {
        // The record value wins; cnt is used only when there are no records at all. Records
        // without a DoomCnt entry give 0, not cnt.
        if (UnitType != eUnitType.Normal) { return; }
        
        int doomCnt = GetDoomCnt_fromRecord();
        if(statusChangeRecord == null || statusChangeRecord.Length == 0) {
            doomCnt = cnt;
        }
        
        // The icon is given half the count rounded up: 3 becomes 2 and 4 becomes 2, while 0 stays
        // 0.
        m_DispDoomCnt = doomCnt; //下にあるif文で書き換えられるので、値を保存しておく。
        //呪い表示は2ターンに1度の移動なので、2で割って切り上げる
        BattleMainManager.Instance.GetIconManager().SetDoomCnt(this, (int)System.Math.Ceiling(doomCnt / 2f));
    }
    
    public void SetHPGageDisp(float value) { }

    /** アルファを設定 */
    public void SetAlpha(float alpha) {
        // In ambush only a positive alpha is ignored; alpha 0 still applies, so an ambush unit can
        // still be hidden.
        if(alpha > 0f && m_statusChange.ambush == 1) { return; } //伏兵状態の場合はアルファを変えない
            m_Sprite.alpha = alpha;
            m_SpriteShadow.alpha = alpha;
            foreach (BattleSubUnit su in m_subUnits) {
                if (su != null) {
                    su.m_SpriteChara.alpha = alpha;
                    su.m_SpriteShadow.alpha = alpha;
                }
            } 
    }

    /** 現在の行動を取得 */
    public BattleHistory currentAction {
        get {
            return m_currentAction;
        }
    }

    /** 現在のワンダーランド敵の行動を取得 */
    public BattleHistory[] currentTowerAction {
        get {
            return m_currentTowerAction;
        }
    }

    /** ワンダーランド敵のアクション配列を作る(長さ) */
    public void InitCurrentTowerAction(int len) {
        // Every slot gets its own BattleHistory and ActData, so AI can pass each act to
        // VSCPU_Setact without null checks.
        m_currentTowerAction = new BattleHistory[len];
        for (int i=0; i<m_currentTowerAction.Length; i++) {
            m_currentTowerAction[i] = new BattleHistory();
            m_currentTowerAction[i].act = new RDHTypes.ActData();
        }                    
    }

    public void DeleteEffects()
    { 
        // Positive handles count as live and are zeroed after deletion, so a second call does not
        // delete them again.
        foreach (ProjectileHandler h in m_projectileList) {
            if (h.effHandle > 0) {
                EffectManagerEx.Instance.Delete(h.effHandle);
                h.effHandle = 0;
            }
        }

        m_projectileList.Clear();

        // Every stored skill effect, including those added by CheckPreventWait, is destroyed, and
        // the list is emptied.
        foreach (int handle in m_SkillEffectHandle)
        {
            BattleAnimEffectManager.Instance.Destroy(handle);
        }
        m_SkillEffectHandle.Clear();

        if (m_effHandleSmoke > 0) {
            BattleAnimEffectManager.Instance.Destroy(m_effHandleSmoke);
            m_effHandleSmoke = 0;
        }

        if (m_ABHandle > 0) {
            DynamicAssetMaker.Instance.DestroyAsset(m_ABHandle);
            m_ABHandle = 0;
        }
    }

    /** 行動中断のためにターン情報を一時的に退避する */
    public void StashCurrentInfo() {
        // Stashing twice does nothing, so the first saved state survives until RevertCurrentInfo
        // runs.
        if (m_stashedTurnInfo.stashed) { return; }
        m_stashedTurnInfo.action = new BattleHistory();
        m_stashedTurnInfo.action.act = new ActData();
        // The act fields go into a new ActData field by field; with no current act the new ActData
        // keeps its defaults.
        if (m_currentAction.act != null) {
            m_stashedTurnInfo.action.act.act        = m_currentAction.act.act;
            m_stashedTurnInfo.action.act.actParam   = m_currentAction.act.actParam;
            m_stashedTurnInfo.action.act.deckCardId = m_currentAction.act.deckCardId;
            m_stashedTurnInfo.action.act.x          = m_currentAction.act.x;
            m_stashedTurnInfo.action.act.y          = m_currentAction.act.y;
        }
        m_stashedTurnInfo.action.date     = m_currentAction.date;
        m_stashedTurnInfo.action.deckId   = m_currentAction.deckId;
        m_stashedTurnInfo.action.drops    = m_currentAction.drops;
        m_stashedTurnInfo.action.message  = m_currentAction.message;
        m_stashedTurnInfo.action.playerId = m_currentAction.playerId;
        m_stashedTurnInfo.action.results  = m_currentAction.results;
        // Tracks get a new array of the same length filled element by element; the other history
        // fields and the three maps are assigned directly.
        if (m_currentAction.tracks != null) {
            m_stashedTurnInfo.action.tracks = new TrackData[m_currentAction.tracks.Length];
            for (int i = 0; i < m_currentAction.tracks.Length; ++i) {
                m_stashedTurnInfo.action.tracks[i] = m_currentAction.tracks[i];
            }
        }

        m_stashedTurnInfo.message       = message;
        m_stashedTurnInfo.enteredMove   = enteredMove;
        m_stashedTurnInfo.enteredAction = enteredAction;
        m_stashedTurnInfo.gridPosBeforeMove = m_gridPosBeforeMove;
        m_stashedTurnInfo.gridPos       = GetGridPos();
        m_stashedTurnInfo.passibleMap   = m_PassibleMap;
        m_stashedTurnInfo.attackRangeMap = m_AttackRangeMap;
        m_stashedTurnInfo.movePowerMap  = m_MovePowerMap;
        m_stashedTurnInfo.stashed = true;
    }

    /** 中断前のターン情報を復旧する */
    public void RevertCurrentInfo() {
        // Nothing happens unless something was stashed. The stashed history object is put back as
        // the current action, and SetGridPos moves the unit back to where it stood.
        if (!m_stashedTurnInfo.stashed) { return; }
        m_currentAction = m_stashedTurnInfo.action;
        message         = m_stashedTurnInfo.message;
        enteredMove     = m_stashedTurnInfo.enteredMove;
        enteredAction   = m_stashedTurnInfo.enteredAction;
        m_gridPosBeforeMove = m_stashedTurnInfo.gridPosBeforeMove;
        m_PassibleMap   = m_stashedTurnInfo.passibleMap;
        m_AttackRangeMap = m_stashedTurnInfo.attackRangeMap;
        m_MovePowerMap  = m_stashedTurnInfo.movePowerMap;
        SetGridPos( m_stashedTurnInfo.gridPos );
        // Clearing the flag lets the next StashCurrentInfo save again.
        m_stashedTurnInfo.stashed = false;
    }

    /** 位置 pos にいるユニットを攻撃できるか？ */
    public bool IsAttackable(UnityEngine.Vector2 pos) {
        // The AI returns a grid vector whose negative x means no attack is possible from here.
        UnityEngine.Vector2 ret = m_AI.IsAttackable(pos, true, this.GetSize());
        return ret.x >= 0;
    }

    /** 位置 pos にサイズ size でいる自分のユニットが位置 ownPos にいる自分のユニットを攻撃できるかどうかをシミュレートする */
    public bool IsAttackable(UnityEngine.Vector2 pos, UnityEngine.Vector2 ownPos, UnityEngine.Vector2 size) {
        // 第三引数、规模：もともとは this.GetSize() が入る。クリックされた時に表示しているのは、move_rangeを加算した大きさ。
        // 四引数：ownPos。自分のユニットの位置(move_rangeを加算した仮位置)を入れています。一方、IsAttackableの中では、ownPosからサイズのループを回しています。
        UnityEngine.Vector2 ret = m_AI.IsAttackable(pos, ownPos, size);
        // Same rule: a negative x in the AI's result means the simulated unit cannot attack.
        return ret.x >= 0;
    }


    /** 自分の居場所と経験値、スキル情報を渡してAI演算だけをさせる */
    public void AI()
    {
        // Dead units and units that have already moved or acted are skipped; executedAI is set
        // before Think runs.
        if (this.isDeadTSafe || this.enteredAction || this.enteredMove) { return; }
        this.executedAI = true;
        m_AI.Think();

        if (m_UnitType == eUnitType.Tower) {
            // A tower submits one action per entry in m_currentTowerAction, with null tracks;
            // other units submit their current action together with its tracks.
            for (int i = 0; i < m_currentTowerAction.Length; i++) {
                BattleMainManager.Instance.VSCPU_Setact(null, this.userID, this.deckID, 0, null, m_currentTowerAction[i].act, 0);
            }
        }else{
            BattleMainManager.Instance.VSCPU_Setact(null, this.userID, this.deckID, 0, this.currentAction.tracks, this.currentAction.act, 0);
        }
    }

    /** 煙が開始しているか */
    public bool IsStartedSmoke() {
        // No death effect means no smoke, so this returns false.
        if (m_unitDeadEffect == null) { return false; }
        if (m_unitDeadEffect.isStarted) { return true; }
        return false;
    }

    /** 兵法使用可能であるか */
    public bool IsSkill1Available() {
        CardParam.Element card = CardParam.Get((CardParam.eID)this.unitID);
        BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence(card.m_BattleSkill1, this.intelligence);
        // The skill must have a valid ID above eInvalid, and the unit's skill points must cover
        // the cost of the skill picked for its intelligence.
        if (card.m_BattleSkill1 > BattleSkillParam.eID.eInvalid && this.skillpoint >= skill.m_SkillPoint) {
            return true;
        }
        return false;
    }

    /** 効果の対象になれるかチェック ターゲットのタイプだけ */
    public bool IsSkillEffectAvaialable(BattleSkillParam.Element elem, BattleUnit skill_user) {
        // Rejections in order: the unit is dead, in ambush, or fails the manager's skill
        // condition; its target type is not one of the five handled here; or the type's corps or
        // self rule fails. Last, the unit's tile must be visible to the own corps.
        BattleMainManager mg = BattleMainManager.Instance;
        if (isDeadTSafe) { return false; }
        if (GetStatusChange().ambush != 0) { return false; }
        if (mg.IsSkillTargetCondition(elem, this) == false) { return false; }
        if (elem.m_TargetType != BattleSkillParam.eTargetType.All &&
            elem.m_TargetType != BattleSkillParam.eTargetType.Enemy &&
            elem.m_TargetType != BattleSkillParam.eTargetType.Player &&
            elem.m_TargetType != BattleSkillParam.eTargetType.WithoutOwn &&
            elem.m_TargetType != BattleSkillParam.eTargetType.PlayerWithoutOwn) { return false; }
        if (elem.m_TargetType == BattleSkillParam.eTargetType.Enemy && corps == skill_user.corps) { return false; }
        if (elem.m_TargetType == BattleSkillParam.eTargetType.Player && corps != skill_user.corps) { return false; }
        // Self means the same userID and deckID; both must match for the skill user to be
        // excluded.
        if (elem.m_TargetType == BattleSkillParam.eTargetType.WithoutOwn && (userID == skill_user.userID && deckID == skill_user.deckID)) { return false; }
        if (elem.m_TargetType == BattleSkillParam.eTargetType.PlayerWithoutOwn && ((userID == skill_user.userID && deckID == skill_user.deckID) || corps != skill_user.corps)) { return false; }
        UnityEngine.Vector2 TestVec = new UnityEngine.Vector2(this.m_GridPos.x, this.m_GridPos.y);
        if (!mg.IsVisibleMap(TestVec, mg.ownCorps)) { return false; }
        return true;
    }

    /** ステータス異常が変化するかチェック */
    public bool IsStatusChangeAvailable(BattleSkillParam.Element skillelem, BattleUnit player) {
        System.Boolean bExec = true;
        // The job table is read with the player's or the enemy's factor type, depending on whether
        // this unit belongs to the own corps.
        int factorTypeId = corps == BattleMainManager.Instance.ownCorps ? BattleEntryInfo.playerFactorTypeID : BattleEntryInfo.enemyFactorTypeID;
        // 移動コマンド
        BattleJobParam.Element jobData = BattleJobParam.Get(this.m_jobType, factorTypeId);
        int defaultMove = jobData.m_defMovement;
        int maxMoveVal = this.maxMove;
        // Only a nonzero mobility changes the move value: base plus mobility, raised to
        // MOVE_RANGE_MIN, then capped at maxMove. Base 4 with mobility -5 becomes MOVE_RANGE_MIN.
        if (m_statusChange != null && m_statusChange.mobility != 0f) {
            defaultMove += (int)m_statusChange.mobility;
            if (defaultMove < BattleUtil.MOVE_RANGE_MIN) {
                defaultMove = BattleUtil.MOVE_RANGE_MIN;
            }
            if (maxMoveVal < defaultMove) {
                defaultMove = maxMoveVal;
            }
        }
        // A raise at the cap or a cut at the minimum would change nothing, so it marks the skill
        // as having no effect.
        if (skillelem.m_Move > 0 && defaultMove == maxMoveVal) {
            bExec = false;
        }
        if (skillelem.m_Move < 0 && defaultMove == BattleUtil.MOVE_RANGE_MIN) {
            bExec = false;
        }

        // 攻撃距離
        int defaultRange = jobData.m_normalAttackRange;
        int maxDistanceVal = this.maxAttackRange;
        // For range the clamp order is reversed: first capped at maxAttackRange, then raised to
        // ATTACK_RANGE_MIN.
        if (m_statusChange != null && m_statusChange.range != 0f) {
            defaultRange += (int)m_statusChange.range;
            if (maxDistanceVal < defaultRange) {
                defaultRange = maxDistanceVal;
            }
            if (defaultRange < BattleUtil.ATTACK_RANGE_MIN) {
                defaultRange = BattleUtil.ATTACK_RANGE_MIN;
            }
        }
        if (skillelem.m_Range > 0 && defaultRange == maxDistanceVal) {
            bExec = false;
        }
        if (skillelem.m_Range < 0 && defaultRange == BattleUtil.ATTACK_RANGE_MIN) {
            bExec = false;
        }

        // 移動力と攻撃距離の両方がすでに限界にある場合は
        // それ以上変化させることができないため
        // 効果が無いのであれば実行しないようにする。
        if (!bExec) {
            int flag = 1536;
            // ステータス異常回復があるか
            if ( BattleSkillParam.GetCnt_StatusChange(skillelem, false, flag, null ) > 0 ) {
                bExec = true;
            }
			// 被ダメージ率をもとに戻す処理か(被削り値抵抗変化)
			if (BattleSkillParam.GetCnt_ChangeToleranceSkill(skillelem) > 0) {
				bExec = true;
			}
        }

        // 兵法回数増加
        if (skillelem.m_EffectSkillPoint != 0) {
            // When the target has no first skill, or is the skill user itself, the skill-point
            // effect is useless. This sets the result to false even if the move or range checks
            // passed, unless the flag 4096 recovery or a tolerance change is present.
            if (this.GetSkill1ID() <= 0 ||
                (player.userID == userID && player.deckID == deckID)) {
                bExec = false;
                int flag = 4096;
                // ステータス異常回復があるか
                if (BattleSkillParam.GetCnt_StatusChange(skillelem, false, flag, null) > 0) {
                    bExec = true;
                }
                // 被ダメージ率をもとに戻す処理か(被削り値抵抗変化)
                if (BattleSkillParam.GetCnt_ChangeToleranceSkill(skillelem) > 0) {
				bExec = true;
                }
            }
        }
        return bExec;
    }
}
