/*
 * Adds to BattleUnit the checks that decide whether a skill may be used given a unit's current
 * status changes, lookups of a card's first battle skill, and the nested records and enums the
 * battle code shares. The largest part, AttackElement, gathers every damage factor in its
 * constructor. It reads both units' stats and status changes, the job affinity row chosen by the
 * attacker's side, the attacker's card level, the grid distance and the terrain under the
 * attacker. Callers build it once per attacker and defender pair, then read totalMinDamage and
 * totalMaxDamage, which multiply the stored factors into a damage range.
 */
using UnityEngine;

public partial class BattleUnit : GridableObject {
	/// <summary>
	/// Returns false only when the skill has bit value 16 set in m_StateChange, the target's
	/// doomCnt is above zero, and both BattleSkillParam counters (status changes matching flagDoom,
	/// and tolerance changes) return zero; every other case returns true. Example: doomCnt 2 with
	/// the bit set and both counts 0 gives false, while either count at 1 gives true.
	/// </summary>
	public bool IsDoomSkillAvailable( RDHTypes.StatusChange sc, BattleSkillParam.Element skillelem ) {
		bool isAble = true;
		if ((skillelem.m_StateChange & 16) > 0 && sc.doomCnt > 0) {
			// 既に戦闘不能予告状態
			isAble = false;

			int flagDoom = 262144;

			if (BattleSkillParam.GetCnt_StatusChange( skillelem, false, flagDoom, null ) > 0 ||
				BattleSkillParam.GetCnt_ChangeToleranceSkill( skillelem ) > 0)
			{
				isAble = true;
			}
		}

		return isAble;
	}

	public bool IsCancelSkillAvailable( BattleSkillParam.Element elem )
	{
		// Status values of this unit in a fixed order. Index i here must match index i of param
		// below, which is why new entries go only at the end of both arrays. AttackElement reads
		// atk, def and skill the same way: above 1 is a multiplier, negative is a fractional cut.
		float[] arr = new float[] {
			m_statusChange.atk,
			m_statusChange.def,
			m_statusChange.skill,
			m_statusChange.archer,
			m_statusChange.spear,
			m_statusChange.horse,
			m_statusChange.gun,
			m_statusChange.ninja,
			m_statusChange.gun_horse,
			m_statusChange.range,
			m_statusChange.mobility,
			m_statusChange.recovery,
			m_statusChange.seal_skill,
			m_statusChange.disable_counter,
			m_statusChange.disable_attack,
			m_statusChange.disable_recovery,
			m_statusChange.skill_range,
			m_statusChange.skill_area,	// 既存インデックスはずらさないよう後方に追加
		};

		// Cancel flags from the skill, one per status index. 1 enables the first test in the loop,
		// 2 the second, and 3 both; any other value enables neither.
		int[] param = new int[] {
			elem.m_AtkCngCancel,    // 攻撃力が●倍～●に変更
			elem.m_DefCngCancel,    // 防御力が●倍～●に変更
			elem.m_SklCngCancel,    // スキル効果が●倍～●に変更
			elem.m_ArcCngCancel,    // 兵科●に与えるスキル効果が●倍～●に 変更
			elem.m_LanCngCancel,    // 兵科●に与えるスキル効果が●倍～●に 変更
			elem.m_CavCngCancel,    // 兵科●に与えるスキル効果が●倍～●に 変更
			elem.m_GunCngCancel,    // 兵科●に与えるスキル効果が●倍～●に 変更
			elem.m_NinCngCancel,    // 兵科●に与えるスキル効果が●倍～●に 変更
			elem.m_GCaCngCancel,    // 兵科●に与えるスキル効果が●倍～●に 変更
            elem.m_RanCngCancel,    // 遠距離攻撃の効果が●倍～●に変更【仕様拡張で追加】
            elem.m_MovCngCancel,    // 移動数が●倍～●に変更【仕様拡張で追加】
            elem.m_RecCngCancel,    // 回復量が●倍～●に変更【仕様拡張で追加】
            elem.m_SSkCngCancel,    // 計略発動率が●倍～●に変更【仕様拡張で追加】
            elem.m_DCtCngCancel,    // 被反撃封印●～●に変更【仕様拡張で追加】
            elem.m_DAkCngCancel,    // 被攻撃封印●～●に変更【仕様拡張で追加】
            elem.m_DRcCngCancel,    // 被回復封印●～●に変更【仕様拡張で追加】
            elem.m_SRgCngCancel,    // 計略範囲が●倍～●に変更
            elem.m_SArCngCancel,    // スキル効果範囲が●倍～●に変更
		};

		bool retVal = false;

		for (int i = 0 ; i < arr.Length ; i++) {
			// Threshold for the first test at indices outside 2 to 8: 0 for indices 9, 10, 12 and
			// 13, and 1 for the rest. Example: mobility (index 10) at 1 exceeds 0 and matches,
			// while atk (index 0) at 1 does not exceed 1.
			int defaultVal = 1;
			if (i == 9
                || i == 10
			    || i == 12
                || i == 13
               ) {
				defaultVal = 0;
			}
			
			// First test: indices 2 to 8 match when negative, all others when above their
			// threshold. Example: archer (index 3) at -0.3 matches, atk at 1.5 matches, atk at
			// -0.2 does not.
			if(((i >= 2
				&& i <= 8)
				&& arr[i] < (float)0)
				|| ((i < 2 
					 || i > 8) 
					 && arr[i] > (float)defaultVal)
				) {
				// The loop does not stop after a hit, so the result is true if any index qualifies
				// with a suitable flag.
				if(param[i] == 1 || param[i] == 3) {
					retVal = true;
				}
			}

			// This finds a debuff. Indices 2 to 8 count as debuffed above 1. Indices 0, 1, 9 to
			// 11 and 16 and above count when negative. Indices 12 to 15 count when exactly 1. A
			// value can match both branches.
			if (((i >= 2
				  && i <= 8)
				  && arr[i] > (float)1
				 )
			  || ((i < 2 
				  || (i > 8 && i < 12)
				  || i >= 16) 
				  && arr[i] < (float)0
				  )
			  || (i >= 12 && i < 16
				  && arr[i] == (float)1
				  )
			  ) {
				// Example: seal_skill (index 12) at exactly 1 passes both tests, so a flag of 1, 2
				// or 3 at that index makes the skill usable.
				if (param[i] == 2 || param[i] == 3) {
					retVal = true;
				}
			}
		}

		// False when no status value passes a test whose flag is set, including when every value
		// sits at a level neither test accepts.
		return retVal;
	}

	/// <summary>
	/// Looks up the unit's card by unitID and returns its first battle skill as an int, or 0 when
	/// the card is not found. GetBattleSkillID below returns the same skill as the enum, with
	/// eInvalid instead of 0.
	/// </summary>
	public int GetSkill1ID() {
		CardParam.Element param = CardParam.Get((CardParam.eID)unitID);
		if (param == null) return 0;

		return (int)param.m_BattleSkill1;
	}
	public BattleSkillParam.eID GetBattleSkillID() {
		CardParam.Element param = CardParam.Get((CardParam.eID)unitID);
		if (param == null) return BattleSkillParam.eID.eInvalid;

		return param.m_BattleSkill1;
	}


	/// <summary>
	/// Plain parameter record for one unit entry. The constructor zeroes the user, deck and unit
	/// ids and starts HP at 100. m_maxHP is left at 0 and every array at null until the caller
	/// fills them.
	/// </summary>
	public class sParam {
		public string m_userName;
		public int m_userID;
		public int m_userLv;
		public int m_deckID;
		public int m_unitID;
		public int m_unitLv;
		public int m_cost;
		public int m_HP;
		public int m_maxHP;
		public int m_atk;
		public int m_def;
		public int m_int;
		public int[] m_membersID;
		public int[] m_membersBreakCnt;
		public int[] m_membersLv;
		public int m_enableMembersCount;
		public int m_skillpoint;
		public int[] m_skills;
		public int m_reviveTurn;
		public bool m_dummy_player_unit;

		public sParam() {
			m_userID	= 0;
			m_deckID	= 0;
			m_unitID	= 0;		// CardParam.eID

			m_HP		= 100;
		}
	}
	
	//戦闘処理
	public class AttackElement {
		/// <summary>
		/// Factors that the two totals multiply together. A field the chosen constructor path does
		/// not set stays 0, which is why the totals test the two early-return cases before forming
		/// the product.
		/// </summary>
		public float m_stateCorrection;
		public float m_jobTypeRate;
		public float m_amplitudeLow;
		public float m_amplitudeHigh;
		public float m_distCorrection;
		public float m_terrainCorrection;
		public float m_levelCorrection;
		public float m_attack;
		public float m_defence;
		public float m_skillCorrection;
		public float m_atkLowerLimit;

        /// <summary>
        /// Set only on the percentage path. When true, both totals return m_attack times
        /// m_skillCorrection and ignore every other factor.
        /// </summary>
        public bool m_PDamage;
		/// <summary>
		/// アタッカーから見た戦闘情報を作るためのコンストラクタ
		/// </summary>
		/// <param name="attacker">アタッカー 攻撃側兵</param>
		/// <param name="defencer">ディフェンダー 防御側兵</param>
		/// <param name="defencer_HP">防御側の現在HP（割合ダメージ用）</param>
		/// <param name="skillElem">アタッカーのスキル情報</param>
		/// <param name="fromAI">AIからの呼び出しかどうか</param>
		/// <param name="args">防御側の座標（省略時は防御側の現在位置）</param>
		public AttackElement(BattleUnit attacker, BattleUnit defencer, int defencer_HP = 0, BattleSkillParam.Element skillElem = null, bool fromAI = false, params object[] args) {
            // Two skill paths return before the rest runs, leaving all other fields at 0 and
            // writing no debug log. Example: m_PDamageRate 0.25 with defencer_HP 1200 gives 300 as
            // both totals.
            m_PDamage = false;
            //■■■
            //特殊計略ならそれ用の設定を利用
            if (skillElem != null) {
                //割合ダメージ計略の場合
                if (skillElem.m_PDamageRate > 0) {
                    //基本となるダメージを防御側の現在ＨＰを基に設定
                    m_attack = (float)defencer_HP;

                    //計算用の比率を設定
                    m_skillCorrection = skillElem.m_PDamageRate;

                    //割合ダメージフラグ設定
                    m_PDamage = true;
                    return;
                } 

                //10超えているなら、固定値ダメージ
                else if (skillElem.m_DamageRate > 10) {
                    // An m_DamageRate above 10 is taken as the damage itself: both totals return
                    // it unchanged, so 500 deals 500.
                    m_skillCorrection = skillElem.m_DamageRate;
                    
                    return;
                }
            }

            //兵科情報を取得
            CardParam.eJobType jt_atker = attacker.UnitType == eUnitType.Normal ? attacker.jobType : BattleJobParam.GetBuildingJobType(attacker.UnitType);
            CardParam.eJobType jt_defer = defencer.UnitType == eUnitType.Normal ? defencer.jobType : BattleJobParam.GetBuildingJobType(defencer.UnitType);

            //相性データ参照用の変数
            //味方かどうか
            int factor = attacker.corps == BattleMainManager.Instance.ownCorps 
                            ? BattleEntryInfo.playerFactorTypeID
                            : BattleEntryInfo.enemyFactorTypeID;

            //相性データ保存用
            BattleJobParam.Element jp_cr = BattleJobParam.Get(jt_atker, factor);
            // jp_cr is the affinity row for the attacker's job under its side's factor: the player
            // factor when attacker.corps is the own corps, the enemy factor otherwise. When jp_cr
            // is null, each correction below falls back to a fixed default: lower limit 80,
            // affinity 1, amplitude 1 to 1.15, and level, distance and terrain 1. param is the
            // attacker's card, read only for its job level.
            CardParam.Element param = CardParam.Get((CardParam.eID)attacker.unitID);

            //■■■
            //攻撃設定                
            m_attack = attacker.attack;

            //防御設定
            m_defence = defencer.defence;

            //下限設定
            if (jp_cr != null) {
                m_atkLowerLimit = jp_cr.m_atkLowerLimit;
            } else {
                m_atkLowerLimit = 80;
            }

            // Only skills with m_DamageRate above 0 and up to 10 reach here, since higher rates
            // and percentage skills returned earlier. Example: rate 2 with m_Turn 0 and a defender
            // add rate of 1.5 gives 3. A defender skill status of -0.3 then gives 3 × 0.7 = 2.1,
            // and 1.5 gives 4.5.
            if (skillElem != null && skillElem.m_DamageRate > 0) {
                //計略の定数値補正 
                //計略ダメージ量
                m_skillCorrection = skillElem.m_DamageRate;

                //ターン数が０なら、追加値を見る
                if (skillElem.m_Turn == 0) {
                    //追加ダメージ量　
                    float addRate = 0.0f;
                    // The add rate depends on the defender's job and is applied only when
                    // positive; jobs not listed keep 0 and leave the rate unchanged.
                    switch (jt_defer) {
                        case CardParam.eJobType.eArcher:
                            addRate = skillElem.m_Archer;
                            break;
                        case CardParam.eJobType.eLancer:
                            addRate = skillElem.m_Lancer;
                            break;
                        case CardParam.eJobType.eCavalry:
                            addRate = skillElem.m_Cavalry;
                            break;
                        case CardParam.eJobType.eArtillery:
                            addRate = skillElem.m_Gunner;
                            break;
                        case CardParam.eJobType.eNinja:
                            addRate = skillElem.m_Ninja;
                            break;
                        case CardParam.eJobType.eGunCavalry:
                            addRate = skillElem.m_GunCavalry;
                            break;
                        case CardParam.eJobType.eHead:
                            addRate = skillElem.m_Head;
                            break;
                        case CardParam.eJobType.eTower:
                            addRate = skillElem.m_Tower;
                            break;
                        case CardParam.eJobType.eFoodStorehouse:
                            addRate = skillElem.m_FoodStorehouse;
                            break;
                    }

                    //追加ダメージ量に比率がきてるなら、仕様の設定値を反映
                    if (addRate > 0) {
                        m_skillCorrection *= addRate;
                    }
                }
                //防御側の計略効果変更を反映
                RDHTypes.StatusChange sc = defencer.GetStatusChange();
                // A skill status between 0 and 1 changes nothing; above 1 multiplies, and below 0
                // shrinks the correction by that fraction.
                if( sc != null ) {
                    // 計略の威力が●倍～●に変更
                    if( sc.skill > 1.0f ){
                        m_skillCorrection *= sc.skill;
                    }
                    // 計略の効果が●％減
                    else if( sc.skill < 0.0f ){
                        m_skillCorrection *= (1.0f+sc.skill);
                    }
                }
            } else {
                //計略ダメージが無い場合は補正なし
                m_skillCorrection = 1.0f;
            }// skillElemの個別設定終わり

			// 攻撃者が●●状態上書き
			string debugLog = "";
			// Same encoding for the attacker's atk and the defender's def. Example: attack 1000
			// with atk 1.3 becomes 1300, and with atk -0.25 becomes 750.
			if( attacker.m_statusChange != null) {
				// 攻撃力が●倍～●に変更
				if( attacker.m_statusChange.atk > 1 ) {
					m_attack *= attacker.m_statusChange.atk;
					debugLog += "スキル補正 攻撃力+" + ((attacker.m_statusChange.atk-1.0f)*100) + "% \n";
				}
				// 攻撃力が●％減
				else if( attacker.m_statusChange.atk < 0 ) {
					m_attack *= (1.0f+attacker.m_statusChange.atk);
					debugLog += "スキル補正 攻撃力" + (attacker.m_statusChange.atk*100) + "% \n";
				}
			}

			// 防御者が●●状態上書き
			if(defencer.m_statusChange != null) {
				// 防御力が●倍～●に変更
				if( defencer.m_statusChange.def > 1 ) {
					m_defence *= defencer.m_statusChange.def;
					debugLog += "スキル補正 防御力+" + ((defencer.m_statusChange.def-1.0f)*100) + "% \n";
				}
				// 防御力が●％減
				else if( defencer.m_statusChange.def < 0 ) {
					m_defence *= (1.0f+defencer.m_statusChange.def);
					debugLog += "スキル補正 防御力" + (defencer.m_statusChange.def*100) + "% \n";
				}
			}

			debugLog += "攻撃力：" + m_attack + "\n";
			debugLog += "守備力：" + m_defence + "\n";

            // Skill damage ignores job affinity, so the rate is fixed at 1 and defender tolerance
            // is not applied.
            if(skillElem != null && skillElem.m_DamageRate > 0) {
               m_jobTypeRate = 1;
            }
            else
            if (jp_cr != null) {
                //兵科情報を、防御側に合わせて設定
                switch (jt_defer) {
                    case CardParam.eJobType.eArcher:
                        m_jobTypeRate = jp_cr.m_toArcher;
                        break;
                    case CardParam.eJobType.eLancer:
                        m_jobTypeRate = jp_cr.m_toLancer;
                        break;
                    case CardParam.eJobType.eCavalry:
                        m_jobTypeRate = jp_cr.m_toCavalry;
                        break;
                    case CardParam.eJobType.eArtillery:
                        m_jobTypeRate = jp_cr.m_toGunner;
                        break;
                    case CardParam.eJobType.eNinja:
                        m_jobTypeRate = jp_cr.m_toNinja;
                        break;
                    case CardParam.eJobType.eGunCavalry:
                        m_jobTypeRate = jp_cr.m_toGunCavalry;
                        break;
                    case CardParam.eJobType.eHead:
                        m_jobTypeRate = jp_cr.m_toHead;
                        break;
                    case CardParam.eJobType.eTower:
                        m_jobTypeRate = jp_cr.m_toTower;
                        break;
                    case CardParam.eJobType.eFoodStorehouse:
                        m_jobTypeRate = jp_cr.m_toFoodHouse;
                        break;
                }

                //防御側がJob相性耐性を持っている場合、軽減させる
                RDHTypes.StatusChange sc = defencer.GetStatusChange();
                // The defender's tolerance array is indexed by the attacker's job enum value, so
                // its order must follow that enum and the value must lie from 0 to 8. Example:
                // -0.4 at the attacker's job scales the affinity by 0.6, 1.5 scales it by 1.5, and
                // 0.5 leaves it unchanged.
                if (sc != null) {
                    float[] arr = new float[] { sc.archer, sc.spear, sc.horse, sc.gun, sc.ninja, sc.gun_horse, sc.head, sc.tower, sc.food_warehouse };

                    float work = 1.0f;
                    int enumVal = (int)jt_atker;

                    // 弱体化
                    if (arr[enumVal] < 0.0f) {
                        work = 1.0f + arr[enumVal];
                    }
                    // 必殺
                    else if (arr[enumVal] > 1.0f) {
                        work = arr[enumVal];
                    }

                    m_jobTypeRate *= work;
                }

            } else {
                m_jobTypeRate = 1;	//三すくみ係数
            }
			debugLog += "三すくみ補正：" + m_jobTypeRate + "\n";

            //α、βを設定
            if (jp_cr != null) {
                // Low and high amplitude are the only factors that differ between the two totals,
                // so they set the width of the damage range; the fallback gives a spread of 1 to
                // 1.15.
                m_amplitudeLow = jp_cr.m_amplitudeLow;
                m_amplitudeHigh = jp_cr.m_amplitudeHigh;
            } else {
                m_amplitudeLow = 1;
                m_amplitudeHigh = 1.15f;
            }
			debugLog += "攻撃振れ幅 上限：" + m_amplitudeLow + "\n";
			debugLog += "攻撃振れ幅 下限：" + m_amplitudeHigh  + "\n";            

            //レベルによる補正を設定
            m_levelCorrection = 1;
            if (jp_cr != null && param != null ) {
                // Job levels 0 to 5 map to the E to S columns of the affinity row; any other level
                // keeps the correction at 1.
                switch (param.m_JobLv) {
                    case 0:
                    m_levelCorrection = jp_cr.m_lvE;
                    break;
                case 1:
                    m_levelCorrection = jp_cr.m_lvD;
                    break;
                case 2:
                    m_levelCorrection = jp_cr.m_lvC;
                    break;
                case 3:
                    m_levelCorrection = jp_cr.m_lvB;
                    break;
                case 4:
                    m_levelCorrection = jp_cr.m_lvA;
                    break;
                case 5:
                    m_levelCorrection = jp_cr.m_lvS;
                    break;
                }                
            }
			debugLog += "Level補正：" + m_levelCorrection + "\n";

            //■■■
            //距離補正
            //初期設定
            int dist = 1;
            m_distCorrection = 1;

            // Distance uses the attacker's next grid position and the defender's next grid
            // position, unless args[0] supplies one. args[0] must hold a boxed Vector2 for the
            // cast to succeed.
            Vector2 attPos = attacker.GetNextGridPos();
			Vector2 defPos = new Vector2();

            //引数に座標が入ってたら、比較に使用
            if (args.Length > 0 && args[0] != null) {
                defPos = (Vector2)args[0];
            }
            //入ってなければ、存在する守備隊の座標を使用
            else {
                defPos = defencer.GetNextGridPos();
            }

            //マンハッタン距離を取得
            dist = Mathf.Abs((int)attPos.x - (int)defPos.x) + Mathf.Abs((int)attPos.y - (int)defPos.y);
            //3マス以上のときは、距離を＋１する
            if (dist > 2) {
                // A Manhattan distance above 2 gains 1, so 3 becomes 4 and 4 becomes 5.
                dist += 1;
            } else if (dist == 2) {//2マスの時は向きを見る
                //直線のときは3とする
                if (  (attPos.x + 2 == defPos.x)
                    || (attPos.x - 2 == defPos.x)
                    || (attPos.y + 2 == defPos.y)
                    || (attPos.y - 2 == defPos.y)) {
                    // Two cells in a straight line count as 3, while a diagonal gap such as (0,0)
                    // to (1,1) stays 2. Only this straight case reaches the normal band below.
                    dist = 3;
                }
            }

            //■■■
            //距離別のダメージ補正を行う
            if (jp_cr != null) {
                //プレイヤー側・敵CPU側
                if (!fromAI) {
                    // Bands for non-AI calls: 0 or 1 shortest, 2 short, 3 normal, 4 long, and 5 or
                    // more longest. Example: a Manhattan gap of 3 becomes 4 and uses
                    // m_longDistance.
                    if (dist <= 1) {
                        m_distCorrection = jp_cr.m_shortestDistance;
                    } else if (dist <= 2) {
                        m_distCorrection = jp_cr.m_shortDistance;
                    } else if (dist <= 3) {
                        m_distCorrection = jp_cr.m_normalDistance;
                    } else if (dist <= 4) {
                        m_distCorrection = jp_cr.m_longDistance;
                    } else {
                        m_distCorrection = jp_cr.m_longestDistance;
                    }
                } else {
                    //AI側 
                    switch (attacker.jobType) {
                        // With fromAI the computed distance is ignored and the band is fixed by
                        // attacker.jobType rather than the building job used elsewhere; jobs not
                        // listed keep 1.
                        case CardParam.eJobType.eArcher:
                        case CardParam.eJobType.eNinja:
                        case CardParam.eJobType.eHead:
                        case CardParam.eJobType.eTower:
                        case CardParam.eJobType.eFoodStorehouse:
                            //固定値
                            m_distCorrection = jp_cr.m_shortDistance;
                            break;
                        case CardParam.eJobType.eLancer:
                        case CardParam.eJobType.eCavalry:
                            //固定値
                            m_distCorrection = jp_cr.m_shortestDistance;
                            break;

                        case CardParam.eJobType.eArtillery:
                        case CardParam.eJobType.eGunCavalry:
                            //固定値
                            m_distCorrection = jp_cr.m_normalDistance;
                            break;
                    }
                }
            }
			debugLog += "距離補正：" + m_distCorrection + "\n";

            //■■■
            //地形補正データを取得
            int terrain = BattleMapData.instance.getMapData((int)attacker.GetGridPos().x, (int)attacker.GetGridPos().y);

            //設定
            m_terrainCorrection = 1;
            // Terrain is read at the attacker's current grid position, not the next one used for
            // distance, and is skipped for AI calls. Plains and Forest1 use m_onPlain, tower areas
            // and bridges m_onRoad, mountains m_onHill, and rivers m_onRiver; any other map id
            // keeps 1.
            if (jp_cr != null && !fromAI) {
                //緑、茶、青の判断
                switch ((BattleMapObject.eID)terrain) {
                    case BattleMapObject.eID.eNone:
                    case BattleMapObject.eID.ePlain2:
                    case BattleMapObject.eID.eAreaWhite:
                    case BattleMapObject.eID.ePlain4:
                    case BattleMapObject.eID.ePlain5:
                    case BattleMapObject.eID.ePlain6:
                    case BattleMapObject.eID.ePlain7:
                        m_terrainCorrection = jp_cr.m_onPlain;
                        break;
                    case BattleMapObject.eID.eForest1:
                        m_terrainCorrection = jp_cr.m_onPlain;
                        break;
                    case BattleMapObject.eID.eTowerArea1:
                    case BattleMapObject.eID.eTowerArea2:
                        m_terrainCorrection = jp_cr.m_onRoad;
                        break;
                    case BattleMapObject.eID.eMountain1:
                    case BattleMapObject.eID.eMountain2:
                    case BattleMapObject.eID.eMountain3:
                        m_terrainCorrection = jp_cr.m_onHill;
                        break;
                    case BattleMapObject.eID.eRiver1:
                    case BattleMapObject.eID.eRiver2:
                    case BattleMapObject.eID.eRiver3:
                    case BattleMapObject.eID.eRiver4:
                    case BattleMapObject.eID.eRiver5:
                    case BattleMapObject.eID.eRiver6:
                    case BattleMapObject.eID.eRiver7:
                    case BattleMapObject.eID.eRiver8:
                    case BattleMapObject.eID.eRiver9:
                    case BattleMapObject.eID.eRiver10:
                    case BattleMapObject.eID.eRiver11:
                    case BattleMapObject.eID.eRiver12:
                    case BattleMapObject.eID.eRiver13:
                    case BattleMapObject.eID.eRiver14:
                    case BattleMapObject.eID.eRiver15:
                    case BattleMapObject.eID.eRiver16:
                    case BattleMapObject.eID.eRiver17:
                    case BattleMapObject.eID.eRiver18:
                        m_terrainCorrection = jp_cr.m_onRiver;
                        break;
                    case BattleMapObject.eID.eBridge1:
                    case BattleMapObject.eID.eBridge2:
                    case BattleMapObject.eID.eBridge3:
                    case BattleMapObject.eID.eBridge4:
                    case BattleMapObject.eID.eBridge5:
                    case BattleMapObject.eID.eBridge6:
                        m_terrainCorrection = jp_cr.m_onRoad;
                        break;
                }
            }
			debugLog += "地形補正：" + m_terrainCorrection + "\n";
			// The log is written only on the full path; the two early returns skip it.
			Debug.Log( debugLog );
		}

		/// <summary>
		/// Lower end of the damage range. On the normal path, attack minus defence is floored at
		/// m_atkLowerLimit before the factors apply. Example: 1300 against 1000 gives 300, and 900
		/// against 1000 gives the floor of 80. Then 300 with amplitude 1, affinity 1.2 and all else
		/// 1 gives 360.
		/// </summary>
		public float totalMinDamage {
			get {
                if (m_PDamage) {
                    return m_attack * m_skillCorrection;
                }

                //10超えているなら、固定値ダメージ
                else if (m_skillCorrection > 10) {
                    return m_skillCorrection;
                }
                else {
                    //防御補正用の安全計算
                    float defAndAtt = Mathf.Max(m_attack - m_defence, m_atkLowerLimit);

				    //全計算の掛け合わせ
				    return defAndAtt * m_skillCorrection * m_amplitudeLow * m_jobTypeRate *
					   m_distCorrection * m_terrainCorrection * m_levelCorrection;
                }
            }
		}

		/// <summary>
		/// Same as totalMinDamage but with m_amplitudeHigh. With the 1 to 1.15 fallback, 360 at the
		/// low end is 414 here.
		/// </summary>
		public float totalMaxDamage {
			get {
                if (m_PDamage) {
                    return m_attack * m_skillCorrection;
                }

                //10超えているなら、固定値ダメージ
                else if (m_skillCorrection > 10) {
                    return m_skillCorrection;
                }
                else {
                    //防御補正用の安全計算
                    float defAndAtt = Mathf.Max(m_attack - m_defence, m_atkLowerLimit);

                    //全計算の掛け合わせ
                    return defAndAtt * m_skillCorrection * m_amplitudeHigh * m_jobTypeRate *
                       m_distCorrection * m_terrainCorrection * m_levelCorrection;
                }
            }
		}
	}

	/// <summary>
	/// Per-turn record holding a battle history entry, a message, whether a move and an action were
	/// entered, the grid positions before and after the move, and three jagged int grids.
	/// </summary>
	private class TurnInfo {
		public RDHTypes.BattleHistory action;
		public string message;
		public bool enteredMove;
		public bool enteredAction;
		public Vector2 gridPosBeforeMove;
		public Vector2 gridPos;
		public int[][] passibleMap;
		public int[][] attackRangeMap;
		public int[][] movePowerMap;
		public bool stashed;
	}

	/// <summary>
	/// Pairs a damage amount with an effect handle; both are set only by the constructor.
	/// </summary>
	private class ProjectileHandler {
		public int damage;
		public uint effHandle;


		public ProjectileHandler( int dmg, uint eff ) {
			damage = dmg;
			effHandle = eff;
		}
	}

	/// <summary>
	/// Target unit with the grid position and damage recorded for it.
	/// </summary>
	private class AttackTargetInfo {
		public BattleUnit unit;
		public Vector2 Pos;
		public int damage;
	}

	public enum eState {
		Idle = 0, //停止中
		Selected, //移動クリック選択時
		Move, //移動
		Attack, //攻撃
		KnockBack, //ノックバック
		LoadLargeImage, //スキル発動時の拡大画像のロード
		DispLargeImage, //スキル発動時の拡大画像の表示
		UsingSkill, //スキル使用
		UnitEffect, //ユニットエフェクト
		UnitMessage, //兵メッセージ表示
		Disappear, //消失
		Dead, //死んでる
		Deploy, //配置前
		CallUp, //召喚配置前
	};

	public enum eUnitDisp {
		Normal = 0,		//通常状態
		Black,			//ブラック表示状態
		Tranparent,		//透過
		Actioned,		//行動後
		UnDisp,			//非表示
	};

	/// <summary>
	/// Normal is -1 so the building values start at 0. AttackElement sends every non-Normal type,
	/// Strategist included, through BattleJobParam.GetBuildingJobType.
	/// </summary>
	public enum eUnitType {
		Normal = -1,
		Headquarters = 0,
		Tower = 1,
		FoodStorehouse = 2,
		/// <summary>
		/// Named by the status display, which shows no movable area for it; no unit is set up with it here.
		/// </summary>
		Strategist = 3,
	};

}
