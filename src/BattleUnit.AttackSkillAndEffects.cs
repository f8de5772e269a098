/*
 * Plays a battle unit's attack and skill presentation. PlayAttackAnim sets up the attack state and
 * passes target cells to active sub-units; when none of them plays, PlayAttackAnimSelf fires the
 * unit's own animation or a projectile effect, and each projectile is paired with m_targetDamage
 * in m_projectileList. The UnitEffect overloads and related methods start effects through the
 * battle's anim effect manager, store each returned handle in m_SkillEffectHandle, and enter the
 * UnitEffect state with m_waitCnt, m_procCnt and m_stateCnt reset. SkipUnitEffect deactivates
 * every stored handle. The Request methods only fill m_currentAction.act with an action code, a
 * parameter and a grid cell.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleUnit : GridableObject
{
    /// <summary>
    /// Starts an attack: resets the state timer, decides whether the target is adjacent, primes the
    /// per-sub-unit played flags, and lets active sub-units play before the unit itself.
    /// m_playbackIndex is set at the end to show whether the unit's own attack was already played.
    /// </summary>
    public void PlayAttackAnim()
    {
        this.m_state = BattleUnit.eState.Attack;
        this.m_stateCnt = 0f;
        // Vector from this unit's cell to the aimed cell. Below 1.1 only the same cell or an
        // orthogonal neighbour counts: (3,5)→(3,4) has length 1 and is adjacent, while (3,5)→(4,4)
        // has length about 1.414 and is not.
        Vector2 b = this.m_targetGridPos - base.GetGridPos();
        if (b.magnitude < 1.1f)
        {
            this.m_neighboringToTarget = true;
        }
        else
        {
            this.m_neighboringToTarget = false;
        }
        this.Init2DAttackAnimName();
        this.Init3DAttackAnimName();
        // Temporary value; it is overwritten by one of the two branches at the end of the method.
        this.m_playbackIndex = 0;
        int i = 0;
        bool flag = false;
        // The flags array is only rebuilt when sub-units exist; with zero sub-units the previous
        // array is left as it was.
        if (this.m_subUnits.Length > 0)
        {
            this.m_bPlayedSubAnime = new bool[this.m_subUnits.Length];
            i = 0;
            while (i < this.m_bPlayedSubAnime.Length)
            {
                // Missing or inactive sub-units are flagged true from the start, the same flag
                // given below to sub-units that are skipped, so none of them is left waiting to
                // play.
                if (this.m_subUnits[i] == null || !this.m_subUnits[i].gameObject.activeInHierarchy)
                {
                    this.m_bPlayedSubAnime[i] = true;
                }
                else
                {
                    this.m_bPlayedSubAnime[i] = false;
                }
                i++;
            }
        }
        // Collects the target cells handed to the sub-units' attack animations.
        List<Vector2> list = new List<Vector2>();
        for (i = 0; i < this.m_target.Length; i++)
        {
            // With a single target whose cell differs from m_targetGridPos, the aimed cell is used
            // instead of the unit's own cell. With several targets each target's own cell is used.
            if (this.m_target.Length == 1)
            {
                if (this.m_target[i].GetGridPos().x != this.m_targetGridPos.x || this.m_target[i].GetGridPos().y != this.m_targetGridPos.y)
                {
                    list.Add(this.m_targetGridPos);
                    continue;
                }
            }
            list.Add(this.m_target[i].GetGridPos());
        }
        // i is reused as the index into m_bPlayedSubAnime and advances once per sub-unit together
        // with j. The skip branch increments it itself before continue, because continue bypasses
        // the i++ at the end of the loop.
        i = 0;
        BattleSubUnit[] subUnits = this.m_subUnits;
        for (int j = 0; j < subUnits.Length; j++)
        {
            BattleSubUnit battleSubUnit = subUnits[j];
            if (battleSubUnit != null && battleSubUnit.gameObject.activeInHierarchy)
            {
                // Lancers and cavalry are skipped when the target is not adjacent, and every
                // sub-unit is skipped whenever m_targetMultiDamage is set. Skipped sub-units are
                // flagged as already played.
                if ((!this.m_neighboringToTarget && (battleSubUnit.jobType == CardParam.eJobType.eLancer || battleSubUnit.jobType == CardParam.eJobType.eCavalry)) || this.m_targetMultiDamage != null)
                {
                    this.m_bPlayedSubAnime[i++] = true;
                    continue;
                }
                battleSubUnit.PlayAttackAnim(list.ToArray());
                // Records that at least one sub-unit started an attack animation.
                flag = true;
            }
            i++;
        }
        // If no sub-unit attacked, the unit plays its own attack at once and the index moves past
        // the last entry of PLAYBACK_ORDER_OF_TYPE. Otherwise it stops on the last entry. With
        // three entries that gives 3 and 2 respectively.
        if (!flag)
        {
            this.PlayAttackAnimSelf();
            this.m_playbackIndex = this.PLAYBACK_ORDER_OF_TYPE.Length;
        }
        else
        {
            this.m_playbackIndex = this.PLAYBACK_ORDER_OF_TYPE.Length - 1;
        }
    }

    /// <summary>
    /// Plays this unit's own attack. Towers only launch a projectile effect chosen by their
    /// building attack type. Other units play their 3D and 2D attack animations and add one
    /// projectile per qualifying target for archers, artillery, and non-adjacent ninjas or gun
    /// cavalry.
    /// </summary>
    private void PlayAttackAnimSelf()
    {
        if (this.m_UnitType == BattleUnit.eUnitType.Tower)
        {
            if (this.m_buildingElem.m_AttackType == cpu_building_unit.AttackType.Arrow)
            {
                // Arrow tower: the launch point is the tower's cell moved by the commander
                // object's offset, scaled by the root scale and shifted by the root position. The
                // landing point is the aimed cell plus the root position and a random jitter.
                Vector3 a = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_targetGridPos);
                Vector3 a2 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(base.GetGridPos());
                Vector3 vector = this.m_commanderObj.transform.localPosition;
                vector.x *= this.root.localScale.x;
                vector.y *= this.root.localScale.y;
                vector += this.root.localPosition;
                a2 += vector;
                vector = this.root.localPosition;
                // Jitter is up to a fifth of xAxis.x horizontally and a quarter of xAxis.y
                // vertically. With xAxis = (64, 32), for example, the ranges are ±12.8 and ±8.
                vector.x += (float)UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 5f;
                vector.y += (float)UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.y, BattleMainManager.Instance.GetGridManager().xAxis.y) / 4f;
                a += vector;
                float height_offset = 64f;
                ABVersionParam.Element element = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00001_001);
                int version = element.m_Version;
                uint item = EffectManagerEx.Instance.Create(element.m_FileName, version, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, Vector3.zero, true, true, new object[]
                {
                    a,
                    a2,
                    BattleMainManager.Instance.m_battleEffectRoot,
                    height_offset,
                    1.5f,
                    0.2f
                });
                // The effect handle is paired with the pending damage, so the damage stays tied to
                // this projectile.
                this.m_projectileList.Add(new BattleUnit.ProjectileHandler(this.m_targetDamage, item));
                SoundManager.Instance.PlaySe(18, 1f, 1f, 0.4f);
            }
            else if (this.m_buildingElem.m_AttackType == cpu_building_unit.AttackType.Gun)
            {
                // Gun tower: the screen direction from the tower to the aimed cell picks the arc.
                // The base is a height offset of 30 and a maximum height of 48.
                Vector3 b = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_targetGridPos);
                Vector3 vector2 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(base.GetGridPos());
                Vector2 dir = b - vector2;
                GridableObject.eDirection direction = GridManager.GetDirection(dir);
                float height_offset2 = 30f;
                float maxheight = 48f;
                switch (direction)
                {
                    // Upward directions raise the arc's maximum to 74. Leftward directions negate
                    // the height offset, so eLT gives offset -30 and maximum 74, while eRB keeps
                    // 30 and 48.
                    case GridableObject.eDirection.eLT:
                        maxheight = 74f;
                        height_offset2 *= -1f;
                        break;
                    case GridableObject.eDirection.eRT:
                        maxheight = 74f;
                        break;
                    case GridableObject.eDirection.eLB:
                        height_offset2 *= -1f;
                        break;
                    case GridableObject.eDirection.eRB:
                        break;
                }
                // Only the launch point gets the commander offset; the gun tower's landing point
                // is the exact cell position, with no jitter.
                Vector3 vector3 = this.m_commanderObj.transform.localPosition;
                vector3.x *= this.root.localScale.x;
                vector3.y *= this.root.localScale.y;
                vector3 += this.root.localPosition;
                vector2 += vector3;
                ABVersionParam.Element element2 = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00004_001);
                int version2 = element2.m_Version;
                uint item2 = EffectManagerEx.Instance.Create(element2.m_FileName, version2, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, Vector3.zero, true, true, new object[]
                {
                    direction,
                    b,
                    vector2,
                    BattleMainManager.Instance.m_battleEffectRoot,
                    height_offset2,
                    maxheight,
                    1.8f,
                    0.36f
                });
                this.m_projectileList.Add(new BattleUnit.ProjectileHandler(this.m_targetDamage, item2));
            }
        }
        else
        {
            // Non-tower units always play both attack animations, even when no projectile is
            // spawned below.
            this.Play(this.attack3d_anim_name);
            this.m_2DAnimation.Play(this.attack2d_anim_name, true);
            for (int i = 0; i < this.m_target.Length; i++)
            {
                // A projectile is spawned when there is no multi-damage data, when it has at most
                // one entry, or when this target's hit list has at least m_multiAttack + 1
                // entries. With m_multiAttack = 2, for example, a target holding two hits gets no
                // projectile and one holding three gets one.
                if (this.m_targetMultiDamage == null || this.m_targetMultiDamage.Length <= 1 || this.m_targetMultiDamage[i].Length >= this.m_multiAttack + 1)
                {
                    // Archers always shoot. Ninjas throw only when the target is not adjacent;
                    // next to the target they rely on the melee animation alone.
                    if (this.m_jobType == CardParam.eJobType.eArcher || (this.m_jobType == CardParam.eJobType.eNinja && !this.m_neighboringToTarget))
                    {
                        Vector3 b2 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_target[i].GetGridPos());
                        // Same substitution as in PlayAttackAnim: a lone target not standing on
                        // the aimed cell is replaced by the aimed cell.
                        if (this.m_target.Length == 1)
                        {
                            if (this.m_target[i].GetGridPos().x != this.m_targetGridPos.x || this.m_target[i].GetGridPos().y != this.m_targetGridPos.y)
                            {
                                b2 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_targetGridPos);
                            }
                        }
                        // Launch and landing points are built as for the arrow tower: a commander
                        // offset at the start, and root position plus jitter at the end.
                        Vector3 a3 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(base.GetGridPos());
                        Vector3 vector4 = this.m_commanderObj.transform.localPosition;
                        vector4.x *= this.root.localScale.x;
                        vector4.y *= this.root.localScale.y;
                        vector4 += this.root.localPosition;
                        a3 += vector4;
                        vector4 = this.root.localPosition;
                        vector4.x += (float)UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 5f;
                        vector4.y += (float)UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.y, BattleMainManager.Instance.GetGridManager().xAxis.y) / 4f;
                        b2 += vector4;
                        float height_offset3 = 64f;
                        float probability = 5f;
                        string imageName = "arrow_00";
                        // Ninja variant: a flat arc with offset 0 and probability 8, a random
                        // launch height inside the kunai range, a second horizontal jitter of up
                        // to a quarter of xAxis.x at the target, the landing raised by the kunai
                        // range's midpoint, and the kunai image instead of the arrow.
                        if (this.m_jobType == CardParam.eJobType.eNinja)
                        {
                            height_offset3 = 0f;
                            probability = 8f;
                            a3.y += MathFunc.RandomRange(BattleUnit.KUNAI_OFFSETY_MIN, BattleUnit.KUNAI_OFFSETY_MAX);
                            b2.x -= (float)UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 4f;
                            b2.y += (BattleUnit.KUNAI_OFFSETY_MIN + BattleUnit.KUNAI_OFFSETY_MAX) / 2f;
                            imageName = "kunai_00";
                        }
                        // A shooter standing on a water cell lowers the arc by 16: an archer goes
                        // from 64 to 48 and a ninja from 0 to -16. The check reads m_GridPos
                        // directly.
                        if (BattleMainManager.Instance.GetMapChipManager().IsWaterChip((int)this.m_GridPos.x, (int)this.m_GridPos.y))
                        {
                            height_offset3 -= 16f;
                        }
                        ABVersionParam.Element element3 = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00001_001);
                        uint item3 = EffectManagerEx.Instance.Create(element3.m_FileName, element3.m_Version, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, Vector3.zero, true, true, new object[]
                        {
                            b2,
                            a3,
                            BattleMainManager.Instance.m_battleEffectRoot,
                            height_offset3,
                            1.5f,
                            0.2f,
                            imageName,
                            probability
                        });
                        this.m_projectileList.Add(new BattleUnit.ProjectileHandler(this.m_targetDamage, item3));
                    }
                    else if (this.m_jobType == CardParam.eJobType.eArtillery || (this.m_jobType == CardParam.eJobType.eGunCavalry && !this.m_neighboringToTarget))
                    {
                        Vector3 b3 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_targetGridPos);
                        Vector3 vector5 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(base.GetGridPos());
                        Vector2 dir2 = b3 - vector5;
                        GridableObject.eDirection direction2 = GridManager.GetDirection(dir2);
                        float height_offset4 = 30f;
                        float maxheight2 = 48f;
                        // Same direction rules as the gun tower, with extra scaling for gun
                        // cavalry: eLT gives maximum 74×1.4 = 103.6 and offset -(30×0.6) = -18,
                        // eRT gives 92.5, eLB gives 48×1.6 = 76.8 with offset -30, and eRB gives
                        // 72 with offset 18.
                        switch (direction2)
                        {
                            case GridableObject.eDirection.eLT:
                                maxheight2 = 74f;
                                if (this.m_jobType == CardParam.eJobType.eGunCavalry)
                                {
                                    maxheight2 *= 1.4f;
                                    height_offset4 *= 0.6f;
                                }
                                height_offset4 *= -1f;
                                break;
                            case GridableObject.eDirection.eRT:
                                maxheight2 = 74f;
                                if (this.m_jobType == CardParam.eJobType.eGunCavalry)
                                {
                                    maxheight2 *= 1.25f;
                                }
                                break;
                            case GridableObject.eDirection.eLB:
                                if (this.m_jobType == CardParam.eJobType.eGunCavalry)
                                {
                                    maxheight2 *= 1.6f;
                                }
                                height_offset4 *= -1f;
                                break;
                            case GridableObject.eDirection.eRB:
                                if (this.m_jobType == CardParam.eJobType.eGunCavalry)
                                {
                                    maxheight2 *= 1.5f;
                                    height_offset4 *= 0.6f;
                                }
                                break;
                        }
                        Vector3 vector6 = this.m_commanderObj.transform.localPosition;
                        vector6.x *= this.root.localScale.x;
                        vector6.y *= this.root.localScale.y;
                        vector6 += this.root.localPosition;
                        vector5 += vector6;
                        ABVersionParam.Element element4 = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00004_001);
                        int version3 = element4.m_Version;
                        // Unlike the tower shell, this one also receives the target's tolerance as
                        // its last parameter.
                        uint item4 = EffectManagerEx.Instance.Create(element4.m_FileName, version3, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, Vector3.zero, true, true, new object[]
                        {
                            direction2,
                            b3,
                            vector5,
                            BattleMainManager.Instance.m_battleEffectRoot,
                            height_offset4,
                            maxheight2,
                            1.8f,
                            0.36f,
                            this.m_target[i].tolerance
                        });
                        this.m_projectileList.Add(new BattleUnit.ProjectileHandler(this.m_targetDamage, item4));
                    }
                }
            }
            // Counts one shot per non-tower attack call, whatever the number of targets. A
            // negative counter value is left untouched, which keeps counting switched off.
            if (this.m_ShotArrowNum >= 0)
            {
                this.m_ShotArrowNum++;
            }
        }
    }

    /// <summary>
    /// Queues a normal attack (action code 1) on m_currentAction. A null target leaves the queued
    /// action unchanged.
    /// </summary>
    public void RequestAttack(BattleUnit target)
    {
        if (target == null)
        {
            return;
        }
        this.m_currentAction.act = new RDHTypes.ActData();
        this.m_currentAction.act.actParam = 0;
        this.m_currentAction.act.act = 1;
        // A non-negative battleTargetPos.x means an explicit aim cell is set and it takes
        // priority. Otherwise the target's own cell is used. Both are truncated to int.
        if (this.battleTargetPos.x >= 0f)
        {
            this.m_currentAction.act.x = (int)this.battleTargetPos.x;
            this.m_currentAction.act.y = (int)this.battleTargetPos.y;
        }
        else
        {
            this.m_currentAction.act.x = (int)target.GetGridPos().x;
            this.m_currentAction.act.y = (int)target.GetGridPos().y;
        }
    }

    /// <summary>
    /// Treats this unit's unitID as the card id and the action parameter as the skill id.
    /// </summary>
    public void UseSkill(RDHTypes.ActData act)
    {
        CardParam.eID id = (CardParam.eID)this.unitID;
        this.UseSkill(id, (BattleSkillParam.eID)act.actParam);
    }

    /// <summary>
    /// Prepares a skill cut-in: builds the skill's display name and explanation for this unit's
    /// intelligence, clears existing effects, and requests the card texture atlas. It then shows
    /// the black board and the skill effect controller, and enters LoadLargeImage.
    /// </summary>
    public void UseSkill(CardParam.eID id, BattleSkillParam.eID skill_id)
    {
        CardParam.Element element = CardParam.Get(id);
        BattleSkillParam.Element byIntelligence = BattleSkillParam.GetByIntelligence(skill_id, this.intelligence);
        // Name and level are joined as "<name> Lv.<level>", for example "Volley Lv.3".
        this.m_SkillName = string.Concat(new object[]
        {
            byIntelligence.m_Name,
            " Lv.",
            byIntelligence.m_Lv
        });
        this.m_SkillExplain = byIntelligence.m_Explanation;
        this.DeleteEffects();
        this.m_TextureData = ABVersionParam.Get(element.m_CardTextureID);
        // The atlas is only requested while no handle exists. A later skill from the same unit
        // reuses the first handle and its texture, even if m_TextureData now names a different
        // card.
        if (this.m_ABHandle == 0u)
        {
            this.m_ABHandle = DynamicAssetMaker.Instance.CreateAtlas(this.m_TextureData.m_FolderName + this.m_TextureData.m_FileName, this.m_TextureData.m_Version, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.BuildingUILow, 512f, 512f, 0, AtlasDynamicMaker.eShader.ZOff);
            this.m_bABLoading = true;
        }
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
        BattleMainManager.Instance.m_SkillEffectController.Play();
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.LoadLargeImage;
    }

    public bool SkipLargeImage()
    {
        // Returns true only in DispLargeImage after more than 0.5 s. The assignment inside the
        // condition then jumps the timer to 2.5 as a side effect, and the >= 0 test always holds.
        // Short-circuiting keeps the timer unchanged otherwise: at 0.3 nothing changes and the
        // result is false, while at 0.8 the timer becomes 2.5 and the result is true.
        return this.m_state == BattleUnit.eState.DispLargeImage && this.m_stateCnt > 0.5f && (this.m_stateCnt = 2.5f) >= 0f;
    }

    /// <summary>
    /// Shows one skill's effect on this unit, chosen by skill type and dispType, then enters
    /// UnitEffect. Returns an extra wait that only the power-down effect fills through its ref
    /// argument, and 0 in every other case. A dead or inactive unit returns 0 with its state
    /// unchanged.
    /// </summary>
    public float UnitEffect(BattleSkillParam.Element elem, int damage, BattleUnit skill_user, BattleSkillParam.eDispUnitEffect dispType, float wait, RDHTypes.StatusChange newSC, Vector2 t_pos, BattleUnit[] targets, int idx)
    {
        if (this.isDead || !base.gameObject.activeSelf)
        {
            return 0f;
        }
        float result = 0f;
        float currentValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
        Vector3 position = base.gameObject.transform.position;
        // Other-type skills show smoke for a job change, or a turn-change effect when the skill
        // alters turns. In this branch dispType only matters for the turn-change case.
        if (elem.m_Type == BattleSkillParam.eSkillType.Other)
        {
            if (elem.m_ChangeJob != CardParam.eJobType.eInvalid)
            {
                this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateSmokeEffect(ref this.m_unitDeadEffect, base.gameObject.transform.position, BattleMainManager.Instance.m_BGZoomController.transform.localScale * 1.5f));
            }
            else
            {
                if (elem.m_ChangeTurn != 0)
                {
                    switch (dispType)
                    {
                        case BattleSkillParam.eDispUnitEffect.UpEffectTurn:
                            this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeTurnEffect(position, currentValue, this, elem, BattleSkillParam.eDispUnitEffect.UpEffectTurn));
                            break;
                        case BattleSkillParam.eDispUnitEffect.DownEffectTurn:
                            this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeTurnEffect(position, currentValue, this, elem, BattleSkillParam.eDispUnitEffect.DownEffectTurn));
                            break;
                    }
                }
            }
        }
        else
        {
            switch (dispType)
            {
                case BattleSkillParam.eDispUnitEffect.Recovery:
                    {
                        // The healing effect is centred on the middle of the unit's cell: the cell
                        // origin plus half of xAxis + yAxis.
                        Vector3 vector = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_GridPos);
                        Vector3 b = (Vector3)((BattleMainManager.Instance.GetGridManager().xAxis + BattleMainManager.Instance.GetGridManager().yAxis) / 2f);
                        vector += b;
                        // When recovery is disabled the healed amount shown is forced to 0 and a
                        // unit message is raised. UnitMessage sets the UnitMessage state, but this
                        // method then overwrites it with UnitEffect at its end, leaving only
                        // m_delayCnt from that call.
                        if (this.m_statusChange.disable_recovery == 1)
                        {
                            damage = 0;
                            this.UnitMessage("回復無効！", 3.5f, BattleUtil.LABELCOLOR_DOWN, 8f);
                        }
                        this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateHealingEffect(ref this.m_unitEffect, position, currentValue, elem, skill_user, vector, damage, t_pos, targets, idx));
                        break;
                    }
                case BattleSkillParam.eDispUnitEffect.PowerUp:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivatePowerupEffect(ref this.m_unitEffect, position, currentValue, elem, skill_user, newSC, t_pos, targets, idx));
                    break;
                case BattleSkillParam.eDispUnitEffect.PowerDown:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivatePowerdownEffect(ref this.m_unitEffect, position, currentValue, elem, skill_user, newSC, t_pos, targets, idx, ref result));
                    break;
                case BattleSkillParam.eDispUnitEffect.UpTolerance:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeToleranceEffect(ref this.m_unitEffect_ct, position, currentValue, elem, BattleSkillParam.eDispUnitEffect.UpTolerance, this.m_statusChange, newSC));
                    break;
                case BattleSkillParam.eDispUnitEffect.DownTolerance:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeToleranceEffect(ref this.m_unitEffect_ct, position, currentValue, elem, BattleSkillParam.eDispUnitEffect.DownTolerance, this.m_statusChange, newSC));
                    break;
                case BattleSkillParam.eDispUnitEffect.CancelState:
                    // Restores full icon alpha before the cancel tween. The cancel effect's handle
                    // is stored only when it is positive, while the tolerance-change effect below
                    // is always stored.
                    BattleMainManager.Instance.GetIconManager().SetAlpha(this, 1f);
                    {
                        BattleUnitIcon.eChangeStatus[] array = BattleMainManager.Instance.GetIconManager().PlayCancelStatusIconTween(this, elem);
                        UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(BattleMainManager.Instance.skillIconHandle);
                        int num = BattleMainManager.Instance.m_animEffectManager.ActivateCancelEffect(atlasArray, position, currentValue, array);
                        if (num > 0)
                        {
                            this.m_SkillEffectHandle.Add(num);
                        }
                    }
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeToleranceEffect(ref this.m_unitEffect_ct, position, currentValue, elem, BattleSkillParam.eDispUnitEffect.CancelState, this.m_statusChange, newSC));
                    break;
                case BattleSkillParam.eDispUnitEffect.ScoutAreaExtend:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeScoutAreaEffect(ref this.m_unitEffect_cs, position, currentValue, skill_user, elem, BattleSkillParam.eDispUnitEffect.ScoutAreaExtend));
                    break;
                case BattleSkillParam.eDispUnitEffect.ScoutAreaNarrow:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeScoutAreaEffect(ref this.m_unitEffect_cs, position, currentValue, skill_user, elem, BattleSkillParam.eDispUnitEffect.ScoutAreaNarrow));
                    break;
                case BattleSkillParam.eDispUnitEffect.DispSmoke:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateSmokeEffect(ref this.m_unitDeadEffect, base.gameObject.transform.position, BattleMainManager.Instance.m_BGZoomController.transform.localScale * 1.5f));
                    break;
                case BattleSkillParam.eDispUnitEffect.UpEffectTurn:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeTurnEffect(position, currentValue, this, elem, BattleSkillParam.eDispUnitEffect.UpEffectTurn));
                    break;
                case BattleSkillParam.eDispUnitEffect.DownEffectTurn:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateChangeTurnEffect(position, currentValue, this, elem, BattleSkillParam.eDispUnitEffect.DownEffectTurn));
                    break;
            }
        }
        // The unit waits for the longer of the caller's wait and the power-down result: for
        // example result 1.2 and wait 0.8 give 1.2.
        if (result > wait)
        {
            this.m_waitCnt = result;
        }
        else
        {
            this.m_waitCnt = wait;
        }
        this.m_procCnt = 0;
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.UnitEffect;
        return result;
    }

    /// <summary>
    /// Starts an attack-skill effect and schedules its damage pop-ups. A positive m_PDamageRate
    /// selects the gravity effect and leaves m_waitCnt unchanged. Otherwise effect IDs 13 and 20
    /// select the multi-way and ricochet calls, any other ID starts nothing, and the wait becomes
    /// wait + effect_wait.
    /// </summary>
    public void UnitEffect(BattleSkillParam.Element elem, float wait, float effect_wait, float[] damageCnt, Vector3 centerPos, int atkNum)
    {
        if (this.isDead || !base.gameObject.activeSelf)
        {
            return;
        }
        float currentValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
        Vector3 position = base.gameObject.transform.position;
        if (elem.m_PDamageRate > 0f)
        {
            this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateGravityEffect(base.transform.position, elem));
        }
        else
        {
            switch (elem.m_EffectID)
            {
                case 13:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateMultiWayEffect(base.transform.position, atkNum, effect_wait, elem));
                    break;
                case 20:
                    this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateRicochetEffect(centerPos, BattleMainManager.Instance.GetMapChipManager().Get(this.m_GridPos).transform.position, this, effect_wait));
                    break;
            }
            this.m_waitCnt = wait + effect_wait;
        }
        this.m_procCnt = 0;
        this.m_stateCnt = 0f;
        // Each damage time is a fraction of wait plus the effect delay. With wait 2, effect_wait
        // 0.5 and fractions {0.25, 0.75}, the times are {1.0, 2.0}. A null damageCnt keeps the
        // previous schedule, although the index is still reset.
        if (damageCnt != null)
        {
            this.m_SkillDamageCnt = new float[damageCnt.Length];
            for (int i = 0; i < this.m_SkillDamageCnt.Length; i++)
            {
                this.m_SkillDamageCnt[i] = wait * damageCnt[i] + effect_wait;
            }
        }
        this.m_SkillDamageIndex = 0;
        this.m_state = BattleUnit.eState.UnitEffect;
    }

    /// <summary>
    /// Starts the roulette effect. The ref argument stores its controller so StopRoulette can skip
    /// it, and the zero wait adds no extra delay.
    /// </summary>
    public void UnitEffect_Roulette(int atkNum, bool deadlyBlow, int stopNum, bool noTouch)
    {
        if (this.isDead || !base.gameObject.activeSelf)
        {
            return;
        }
        Vector3 position = base.gameObject.transform.position;
        this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateRouletteEffect(position, atkNum, deadlyBlow, stopNum, noTouch, ref this.m_skillRoulette));
        this.m_waitCnt = 0f;
        this.m_procCnt = 0;
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.UnitEffect;
    }

    /// <summary>
    /// True once the state timer reaches the next scheduled damage time. The caller advances with
    /// IncrementSkillDamageIndex after showing each pop-up. Past the last entry the schedule is
    /// dropped, so later calls return false at once; for example, times {1.0, 2.0} at index 0 give
    /// true from a timer of 1.0 onward.
    /// </summary>
    public bool IsNextSkillDamageDisp()
    {
        if (this.m_SkillDamageCnt == null)
        {
            return false;
        }
        if (this.m_SkillDamageIndex >= this.m_SkillDamageCnt.Length)
        {
            this.m_SkillDamageCnt = null;
            return false;
        }
        return this.m_stateCnt >= this.m_SkillDamageCnt[this.m_SkillDamageIndex];
    }

    public void IncrementSkillDamageIndex()
    {
        this.m_SkillDamageIndex++;
    }

    /// <summary>
    /// Shows only the up/down status message. It tells the effect whether a tolerance-change
    /// controller is currently held.
    /// </summary>
    public void UnitEffect_OnlyUpDownMes(BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff, RDHTypes.StatusChange newSC, int index, float wait)
    {
        if (this.isDead || !base.gameObject.activeSelf)
        {
            return;
        }
        float currentValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
        Vector3 position = base.gameObject.transform.position;
        this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateUpDownMessageEffect(position, currentValue, elem, newSC, eff, index, this.m_unitEffect_ct != null, this));
        this.m_waitCnt = wait;
        this.m_procCnt = 0;
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.UnitEffect;
    }

    /// <summary>
    /// Only acts during UnitEffect and only when a roulette controller exists.
    /// </summary>
    public void StopRoulette()
    {
        if (this.m_state != BattleUnit.eState.UnitEffect)
        {
            return;
        }
        if (this.m_skillRoulette == null)
        {
            return;
        }
        this.m_skillRoulette.Skip();
    }

    /// <summary>
    /// Returns 0 outside UnitEffect. Otherwise it skips the main effect controller, or the
    /// tolerance one only when the main one is null, and returns that Skip result, or -1 when
    /// neither exists. It then deactivates and forgets every stored handle and the damage schedule.
    /// </summary>
    public int SkipUnitEffect(bool endState = false)
    {
        if (this.m_state != BattleUnit.eState.UnitEffect)
        {
            return 0;
        }
        int result = -1;
        if (this.m_unitEffect != null)
        {
            result = this.m_unitEffect.Skip();
        }
        else
        {
            if (this.m_unitEffect_ct != null)
            {
                result = this.m_unitEffect_ct.Skip();
            }
        }
        foreach (int current in this.m_SkillEffectHandle)
        {
            BattleMainManager.Instance.m_animEffectManager.Deactivate(current);
        }
        this.m_SkillEffectHandle.Clear();
        // With endState set, the controller references are dropped and the unit returns to Idle.
        // The roulette and scout-area controllers are not touched.
        if (endState)
        {
            if (this.m_unitDeadEffect != null)
            {
                this.m_unitDeadEffect = null;
            }
            if (this.m_unitEffect != null)
            {
                this.m_unitEffect = null;
            }
            if (this.m_unitEffect_ct != null)
            {
                this.m_unitEffect_ct = null;
            }
            this.m_state = BattleUnit.eState.Idle;
        }
        this.m_SkillDamageCnt = null;
        return result;
    }

    /// <summary>
    /// Plain healing effect for a recovery amount, centred on the middle of the unit's cell as in
    /// the skill version.
    /// </summary>
    public void UnitEffect(int recovery, float wait)
    {
        if (this.isDead || !base.gameObject.activeSelf)
        {
            return;
        }
        float currentValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
        Vector3 position = base.gameObject.transform.position;
        Vector3 vector = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_GridPos);
        Vector3 b = (Vector3)((BattleMainManager.Instance.GetGridManager().xAxis + BattleMainManager.Instance.GetGridManager().yAxis) / 2f);
        vector += b;
        this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateHealingEffect(ref this.m_unitEffect, position, currentValue, vector, recovery));
        this.m_waitCnt = wait;
        this.m_procCnt = 0;
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.UnitEffect;
    }

    /// <summary>
    /// Plays a rising effect from this unit's cell to another cell. Both points are shifted by the
    /// full xAxis + yAxis instead of half, and unlike the other overloads there is no dead or
    /// inactive check.
    /// </summary>
    public void UnitEffect(Vector3 gridPos, float wait)
    {
        Vector3 vector = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_GridPos);
        Vector3 vector2 = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(gridPos);
        Vector3 b = (Vector3)(BattleMainManager.Instance.GetGridManager().xAxis + BattleMainManager.Instance.GetGridManager().yAxis);
        vector += b;
        vector2 += b;
        this.m_SkillEffectHandle.Add(BattleMainManager.Instance.m_animEffectManager.ActivateRisingEffect(vector, vector2, BattleMainManager.Instance.m_battleEffectRoot));
        this.m_waitCnt = wait;
        this.m_procCnt = 0;
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.UnitEffect;
    }

    /// <summary>
    /// Drops the controller references without skipping them. Handles in m_SkillEffectHandle stay
    /// registered.
    /// </summary>
    public void ClearUnitEffectController()
    {
        if (this.m_unitDeadEffect != null)
        {
            this.m_unitDeadEffect = null;
        }
        if (this.m_unitEffect != null)
        {
            this.m_unitEffect = null;
        }
        if (this.m_unitEffect_ct != null)
        {
            this.m_unitEffect_ct = null;
        }
    }

    /// <summary>
    /// Floats a fixed message a full cell-axis sum plus y_offset above the unit's cell and holds
    /// the UnitMessage state for delay seconds. The effect handle is not kept.
    /// </summary>
    public void UnitMessage(string text, float delay, Color color, float y_offset = 8f)
    {
        if (this.isDead || !base.gameObject.activeSelf)
        {
            return;
        }
        Vector3 a = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(base.GetGridPos());
        Vector3 b = (Vector3)(BattleMainManager.Instance.GetGridManager().xAxis + BattleMainManager.Instance.GetGridManager().yAxis);
        a = a + b + new Vector3(0f, y_offset, 0f);
        BattleMainManager.Instance.m_animEffectManager.ActivateUnitMessageEffect(a, BattleMainManager.Instance.m_battleEffectRoot, text, color, delay, true, BattleUnitMessage.eMoveType.NoMove);
        this.m_delayCnt = delay;
        this.m_stateCnt = 0f;
        this.m_state = BattleUnit.eState.UnitMessage;
    }

    /// <summary>
    /// Shows a persistent action message at a given cell. Only one can exist at a time: a non-zero
    /// stored handle blocks new messages until UnDispActMessage clears it.
    /// </summary>
    public void DispActMessage(string text, Color color, Vector2 gridPos)
    {
        if (this.isDead || !base.gameObject.activeSelf || this.m_UnitMessageHandle != 0)
        {
            return;
        }
        Vector3 a = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(gridPos);
        Vector3 b = (Vector3)(BattleMainManager.Instance.GetGridManager().xAxis + BattleMainManager.Instance.GetGridManager().yAxis);
        a = a + b + new Vector3(0f, 8f, 0f);
        this.m_UnitMessageHandle = BattleMainManager.Instance.m_animEffectManager.ActivateUnitMessageEffect(a, BattleMainManager.Instance.m_battleEffectRoot, text, color, 0f, false, BattleUnitMessage.eMoveType.NoMove);
    }

    /// <summary>
    /// Resetting the handle to 0 even when the message already ended is what lets DispActMessage
    /// show the next one.
    /// </summary>
    public void UnDispActMessage()
    {
        if (BattleMainManager.Instance.m_animEffectManager.IsPlaying(this.m_UnitMessageHandle))
        {
            BattleMainManager.Instance.m_animEffectManager.Deactivate(this.m_UnitMessageHandle);
        }
        this.m_UnitMessageHandle = 0;
    }

    /// <summary>
    /// Queues a skill action (code 2) with a skill id, deck card id and target cell. The target is
    /// only checked for null; the cell comes from pos.
    /// </summary>
    public void RequestSkill(BattleUnit target, int skillID, int deckcardid, Vector2 pos)
    {
        if (target == null)
        {
            return;
        }
        this.m_currentAction.act = new RDHTypes.ActData();
        this.m_currentAction.act.actParam = skillID;
        this.m_currentAction.act.deckCardId = deckcardid;
        this.m_currentAction.act.act = 2;
        this.m_currentAction.act.x = (int)pos.x;
        this.m_currentAction.act.y = (int)pos.y;
    }

    /// <summary>
    /// Same as the previous overload but without the null-target guard.
    /// </summary>
    public void RequestSkill(int skillid, int deckcardid, Vector2 pos)
    {
        this.m_currentAction.act = new RDHTypes.ActData();
        this.m_currentAction.act.actParam = skillid;
        this.m_currentAction.act.deckCardId = deckcardid;
        this.m_currentAction.act.act = 2;
        this.m_currentAction.act.x = (int)pos.x;
        this.m_currentAction.act.y = (int)pos.y;
    }

    /// <summary>
    /// Uses this unit's own unitID as the deck card id.
    /// </summary>
    public void RequestSkill(int skillid, Vector2 pos)
    {
        this.m_currentAction.act = new RDHTypes.ActData();
        this.m_currentAction.act.actParam = skillid;
        this.m_currentAction.act.deckCardId = this.unitID;
        this.m_currentAction.act.act = 2;
        this.m_currentAction.act.x = (int)pos.x;
        this.m_currentAction.act.y = (int)pos.y;
    }
}
