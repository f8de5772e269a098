/*
 * Builds a battle unit's sprite animations and attack clips, creates its member sub-units and sums
 * its stats from card data, then spreads the members out in formation or gathers them back.
 * SetAnimation and AddAnimationClip choose rows from shared tables by job type. SetupMembers fills
 * m_subUnits slot by slot beside membersID, and the deploy methods later reach those slots through
 * GetEnabledSubUnit. DeployMembers and RedeployMembers take offsets from GetFormationAllMembers
 * that are already turned to the unit's facing, convert them to background positions with terrain
 * height added, and give entry 0 to the commander tween and the rest to the filled member slots in
 * order. CallUpMembers tweens everyone back, and CallUpImmediate snaps them back at once.
 */
using UnityEngine;

public partial class BattleUnit : GridableObject{

	/// <summary>
	/// Works out a direction letter, a start frame, a per-frame display value and a frame count
	/// from each animation's name, then builds its sprite names as "unit_" + side + job + direction
	/// + a two-digit number. Example: an allied archer with "idle_lb" gets startNum 1 and length 2,
	/// giving "unit_red_yumi_a01" and "unit_red_yumi_a02", each with frame value 10.
	/// </summary>
	private void SetAnimation(MeteoAnimationNotEditor[] anime_editor){
		string job = string.Empty;
		switch(m_jobType){
			case CardParam.eJobType.eArcher:	job = "yumi_"; break;
			case CardParam.eJobType.eLancer:	job = "yari_"; break;
			case CardParam.eJobType.eCavalry:	job = "uma_"; break;
			case CardParam.eJobType.eArtillery:	job = "teppo_"; break;
			case CardParam.eJobType.eNinja:		job = "ninja_"; break;
			case CardParam.eJobType.eGunCavalry:job = "teppouma_"; break;
		}
		string corps = this.isAllied ? "red_" : "blue_";
		// These are declared outside the loop, so an animation whose name matches no direction or
		// action keyword keeps the values left by the previous one.
		string direction = string.Empty;
		int startNum = 0, fixedFrame = 0, length = 0;
		foreach(MeteoAnimationNotEditor anim in anime_editor){
			int[] frameList = null;
			int attackIndex = 0;
			if(anim.mAnimName.Contains("_lb")){
				direction = "a";
			}else if(anim.mAnimName.Contains("_rb")){
				direction = "b";
			}else if(anim.mAnimName.Contains("_lt")){
				direction = "c";
			}else if(anim.mAnimName.Contains("_rt")){
				direction = "d";
			}
			if(anim.mAnimName.Contains("idle")){
				startNum = 1;
				fixedFrame = 10;
				length = 2;
			}else if(anim.mAnimName.Contains("move")){
				startNum = 3;
				fixedFrame = m_jobType == CardParam.eJobType.eNinja ? 2 : 3;
				length = 4;
			}else if(anim.mAnimName.Contains("attack")){
				// Only Ninja and GunCavalry have an "_lA" variant. Their rows are 4 + (job - 4) *
				// 2, plus 1 for "_lA", so each of these jobs owns two rows after the four rows
				// indexed directly by job. If the job value were 5, it would use rows 6 and 7.
				if(anim.mAnimName.Contains("_lA") && (m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry)){
					startNum = m_jobType == CardParam.eJobType.eNinja ? 13 : 11;
					attackIndex = 4 + ((int)m_jobType - 4)*2 + 1;	// yari_a_lA_d_01 と頭文字が被っているのでCardParamの順機で4番持ってくるとyari_a_lA_dを引いてしまうのでそれを回避
				}else if(m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry){
					startNum = 7;	// 汎用
					attackIndex = 4 + ((int)m_jobType - 4)*2;
				}else{
					// Cavalry and Lancer attack frames start at 3, and the other jobs start at 7.
					startNum = m_jobType == CardParam.eJobType.eCavalry || m_jobType == CardParam.eJobType.eLancer ? 3 : 7;
					attackIndex = (int)m_jobType;
				}
				// A row with one entry means one display value for every frame. A longer row gives
				// one value per frame, which is marked by fixedFrame = -1, and that row then needs
				// at least length entries.
				fixedFrame = ANIMATTACK_FRAME[attackIndex].Length > 1 ? -1 : ANIMATTACK_FRAME[attackIndex][0];
				if(fixedFrame == -1){
					frameList = ANIMATTACK_FRAME[attackIndex];
				}
				length = ANIMATTACK_LENGTH[attackIndex];
			}
			anim.mSpriteName = new string[length];
			anim.m_AnimInfo = new MeteoAnimationNotEditor.clsAnimSet[length];	// fpsだけの部分
			for(int g, cnt = 0; cnt < length; cnt++){
				g = startNum+cnt;
				// For Lancer, numbers above 6 step back by four. Example: an attack with startNum
				// 3 at cnt 4 gives g = 7, which becomes 3 + 0 = 3, so frame 3 is shown again.
				if(m_jobType == CardParam.eJobType.eLancer && g > 6){	// 槍の攻撃モーションのアニメ番号は3~7なのでそれだけ分歯抜け
					g = startNum + (cnt-4);
				}
				string fileNum = string.Empty;
				// Pads the number to two digits, so 7 becomes "07" and 13 stays "13".
				if(g < 10){
					fileNum = "0" + g.ToString();
				}else{
					fileNum = g.ToString();
				}
				anim.mSpriteName[cnt] = "unit_" + corps + job + direction + fileNum;	// name
				anim.m_AnimInfo[cnt] = new MeteoAnimationNotEditor.clsAnimSet(); // fpsだけの部分
				if(fixedFrame != -1){
					anim.m_AnimInfo[cnt].m_FrameFront = fixedFrame;
					anim.m_AnimInfo[cnt].m_FrameBack = fixedFrame;
				}else{
					anim.m_AnimInfo[cnt].m_FrameFront = frameList[cnt];
					anim.m_AnimInfo[cnt].m_FrameBack = frameList[cnt];
				}
			}
			// Once the names and timings are filled in, the animation is bound to this unit and
			// reset so it starts from the new frames.
			anim.setNameWithMakePixelPerfect = true;
			anim.SetUnit(this);
			anim.Reset();
		}
		string shadowName = "unit_shadow_s_00";
		// The two mounted jobs use the large shadow, and every other job uses the small one.
		if(m_jobType == CardParam.eJobType.eCavalry || m_jobType == CardParam.eJobType.eGunCavalry){
			shadowName = "unit_shadow_l_00";
		}
		m_SpriteShadow.spriteName = shadowName;
	}

	/// <summary>
	/// Removes the four basic attack clips. With init true it stops there. Otherwise, for Ninja and
	/// GunCavalry, it also removes the "_lA" clips.
	/// </summary>
	private void RemoveAnimationClip(bool init){
		m_U3DAnimation.RemoveClip("attack_lt");
		m_U3DAnimation.RemoveClip("attack_rb");
		m_U3DAnimation.RemoveClip("attack_lb");
		m_U3DAnimation.RemoveClip("attack_rt");
		if(init == true){
			return;
		}
		if(m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry){
			m_U3DAnimation.RemoveClip("attack_lt");
			m_U3DAnimation.RemoveClip("attack_lt_lA");
			m_U3DAnimation.RemoveClip("attack_rb");
			m_U3DAnimation.RemoveClip("attack_rb_lA");
			m_U3DAnimation.RemoveClip("attack_lb");
			m_U3DAnimation.RemoveClip("attack_lb_lA");
			m_U3DAnimation.RemoveClip("attack_rt");
			m_U3DAnimation.RemoveClip("attack_rt_lA");
		}
	}

	/// <summary>
	/// For Ninja and GunCavalry, m_AttackAnim holds blocks of eight from 16 + (job - 4) * 8, at
	/// offsets lt 0, lt_lA 1, rt 2, rt_lA 3, rb 4, rb_lA 5, lb 6, lb_lA 7. Other jobs use blocks of
	/// four from job * 4, at offsets lt 0, rt 1, rb 2, lb 3. If the job value were 5, the block
	/// would span 24 to 31.
	/// </summary>
	private void AddAnimationClip(){
		int index = 0;
		if(m_jobType == CardParam.eJobType.eNinja || m_jobType == CardParam.eJobType.eGunCavalry){
			index = 16 + ((int)m_jobType - 4) * 8;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_lt");
			index = 16 + ((int)m_jobType - 4) * 8 + 1;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_lt_lA");
			index = 16 + ((int)m_jobType - 4) * 8 + 4;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_rb");
			index = 16 + ((int)m_jobType - 4) * 8 + 4 + 1;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_rb_lA");
			index = 16 + ((int)m_jobType - 4) * 8 + 6;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_lb");
			index = 16 + ((int)m_jobType - 4) * 8 + 6 + 1;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_lb_lA");
			index = 16 + ((int)m_jobType - 4) * 8 + 2;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_rt");
			index = 16 + ((int)m_jobType - 4) * 8 + 2 + 1;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_rt_lA");
		}else{
			index = (int)m_jobType*4;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_lt");
			index = (int)m_jobType*4 + 2;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_rb");
			index = (int)m_jobType*4 + 3;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_lb");
			index = (int)m_jobType*4 + 1;
			m_U3DAnimation.AddClip(BattleMainManager.Instance.GetUnitManager().m_AttackAnim[index], "attack_rt");
		}
	}

	/// <summary>
	/// Creates one sub-unit for each nonzero membersID slot, builds card data, sums cost and stats,
	/// and sets the AI parameters. The leader adds its full stats, and each member adds half of
	/// each stat using integer division, so a member with soldier 101 adds 50.
	/// </summary>
	public void SetupMembers(){
		m_directionBeforeMove = m_Direction;
		
		// メンバーセットアップ
		this.enableMembersCount = 0;
		// Same length as membersID, so index i in both arrays refers to one member. Empty slots
		// stay null, and GetEnabledSubUnit depends on this alignment.
		m_subUnits = new BattleSubUnit[this.membersID.Length];
		BattleObjectBuilder builder = BattleMainManager.Instance.GetGridManager().m_ObjectBuilder;
		for(int i=0; i<membersID.Length; ++i){
			if(membersID[i] == 0){
				continue;
			}
			enableMembersCount += 1;
			CardParam.Element element = CardParam.Get((CardParam.eID)membersID[i]);
			GameObject obj = builder.CreateSubUnit(element.m_JobType, this);
			BattleSubUnit subUnit = m_subUnits[i] = obj.GetComponent<BattleSubUnit>();
			if(subUnit != null){
				subUnit.unitID = membersID[i];
				subUnit.idx = i;
				subUnit.Setup(this);
				subUnit.SetSpriteSize(m_spriteOriginalSize);
				subUnit.SetDirection(m_Direction);
				// Each sub-unit starts hidden until it is deployed.
				subUnit.gameObject.SetActive(false);
			}
		}
		
		this.clan = new CardParam.eFamily[2];
		if(m_UnitType == eUnitType.Normal){
			// カードデータ
			m_cardData = new CardData[membersID.Length+1];
			for(int i=0; i<m_cardData.Length; ++i){
				m_cardData[i] = new CardData();
				if(i == 0){
					m_cardData[0].SetParameterByLevel((CardParam.eID)unitID, unitLv, 0);
				}else{
					m_cardData[i].SetParameterByLevel((CardParam.eID)membersID[i-1], membersLv[i-1], 0);
				}
			}
			CardParam.Element paramElem = CardParam.Get((CardParam.eID)unitID);
			clan[0] = paramElem.m_Family1;
			clan[1] = CardParam.eFamily.None;
		}else{
			// カードデータ
			m_cardData = new CardData[0];
			// AI
			if(m_UnitType == eUnitType.Tower){
				// A tower gets an archer or artillery AI according to its building's attack type.
				// Normal units get no m_AI here, so theirs must already be set before the
				// setAIParam calls further down.
				if(BuildingElem.m_AttackType == cpu_building_unit.AttackType.Arrow){
					m_AI = gameObject.AddComponent<AIArcher>();
				}else{
					m_AI = gameObject.AddComponent<AIArtillery>();
				}
				m_AI.setAIParam(BattleEntryInfo.enemyAILevel, cpu_battle_list.eAIType.NoMove);
			}else{
				m_AI = gameObject.AddComponent<AI>();
			}
			clan[0] = CardParam.eFamily.None;
			clan[1] = CardParam.eFamily.None;
		}
		
		
		// 状態
		m_IsTargeted = false;
		cpu_special_busho.Element[] table = cpu_special_busho.Get(BattleEntryInfo.regulation.battle_id);
		// The four flags follow m_rates order: HP, attack, defence, intelligence.
		specialUnit = new bool[4];
		for(int i=0; i<4; ++i){
			specialUnit[i] = false;
		}
		
		cost = 0;
		maxHP = 0;
		attack = 0;
		intelligence = 0;
		defence = 0;
		for(int i=0; i<m_cardData.Length; ++i){
			CardData data = m_cardData[i];
			bool isSpecialUnit = false;
			if(data == null){continue;}
			cost += data.cost;
			if(i == 0){
				// 特効ユニットか調べる
				if(m_isAllied == false && BattleEntryInfo.vsCPU){
					foreach(cpu_special_busho.Element element in table){
						if(element.m_bushoID != (int)data.cardID){
							continue;
						}
						maxHP += (int)(data.soldier*element.m_rates[0]);
						attack += (int)(data.attack*element.m_rates[1]);
						defence += (int)(data.defence*element.m_rates[2]);
						intelligence += (int)(data.inteligence*element.m_rates[3]);
						// 特効情報を記録しておく
						for(int j=0; j<4; ++j){
							if(element.m_rates[j] > 1.0f){
								specialUnit[j] = true;
							}
						}
						isSpecialUnit = true;
						break;
					}
					if(isSpecialUnit){continue;}
				}
				maxHP += data.soldier;
				attack += data.attack;
				intelligence += data.inteligence;
				defence += data.defence;
			}else{
				// 特効ユニットか調べる
				if(m_isAllied == false && BattleEntryInfo.vsCPU){
					foreach(cpu_special_busho.Element element in table){
						if(element.m_bushoID != (int)data.cardID){
							continue;
						}
						// Members are halved before scaling: soldier 101 with rate 1.5 gives 50 *
						// 1.5 = 75.
						maxHP += (int)((data.soldier/2)*element.m_rates[0]);
						attack += (int)((data.attack/2)*element.m_rates[1]);
						defence += (int)((data.defence/2)*element.m_rates[2]);
						intelligence += (int)((data.inteligence/2)*element.m_rates[3]);
						// 特効情報を記録しておく
						for(int j=0; j<4; ++j){
							if(element.m_rates[j] > 1.0f){
								specialUnit[j] = true;
							}
						}
						isSpecialUnit = true;
						break;
					}
					if(isSpecialUnit){continue;}
				}
				maxHP += data.soldier/2;
				attack += data.attack/2;
				intelligence += data.inteligence/2;
				defence += data.defence/2;
			}
		}
		
		if(m_UnitType == eUnitType.Tower){
			// Towers keep the no-move AI type set above.
		}else if(partyID != 0){
			// The row in the current CPU battle's AI tables is userID minus (playerID + 100).
			// Example: playerID 1 and userID 102 give index 1.
			int index = userID-(LocalSaveDataManager.Instance.GetSystemData().playerID+100);
			m_AI.setAIParam(BattleMainManager.Instance.currentCPUBattle.m_AILevel[index], BattleMainManager.Instance.currentCPUBattle.m_AIType[index]);
		}else{
			// Units with partyID 0 take the enemy AI level with the Advance type.
			m_AI.setAIParam(BattleEntryInfo.enemyAILevel, cpu_battle_list.eAIType.Advance);
		}
		// HP is not assigned here, so this only logs when it differs from the new sum.
		if(HP != maxHP){
			Debug.Log("HP != maxHP");
		}
	}
	
	/// <summary>
	/// Formation offsets are written for the lt facing, and this turns them by swapping axes and
	/// flipping signs. Example: (1,2) becomes (2,-1) for eRT, (-2,1) for eLB and (-1,-2) for eRB.
	/// </summary>
	private void RotLTtoDir(ref Vector2 pos, eDirection dir){
		switch(dir){
			case eDirection.eLT:/* 左上には回さないので処理無し */ break;
			case eDirection.eRT:MathFunc.Swap(ref pos.x, ref pos.y);	pos.y *= -1;	break;
			case eDirection.eLB:MathFunc.Swap(ref pos.x, ref pos.y);	pos.x *= -1;	break;
			case eDirection.eRB:pos.x *= -1;	pos.y *= -1;	break;
		}
	}
	
	/// 引数の陣形タイプと参加メンバーから部隊4方向のフォーメーションを返す
	/// 左上基準で座標が求められているので方向が左上以外の方はそれに合うように回しておく
	/// num : 参加メンバー数
	/// type : 陣形タイプ
	/// dir : 回す方向
	/// 戻値 : グリッド座標でuserID != 0のメンバー座標を返す配列
	public Vector2[] GetFormationAllMembers(int num, int type, eDirection dir){
		
		// The table is chosen by enableMembersCount: 1 to 5 pick FORMATION2_POS to FORMATION6_POS,
		// and any other count, including 0, keeps FORMATION1_POS. Entry 0 of the result is the
		// commander.
		Vector2[][] SelectFormation = FORMATION1_POS;
		switch(enableMembersCount){
			case 5: SelectFormation = FORMATION6_POS;	break;
			case 4: SelectFormation = FORMATION5_POS;	break;
			case 3: SelectFormation = FORMATION4_POS;	break;
			case 2: SelectFormation = FORMATION3_POS;	break;
			case 1: SelectFormation = FORMATION2_POS;	break;
		}
		
		// An out-of-range type falls back to the nearest row.
		type = Mathf.Clamp(type, 0, SelectFormation.Length-1);
		
		Vector2[] ret = new Vector2[SelectFormation[type].Length];
		var n = SelectFormation[type].Length;
		for(int i=0; i<n; ++i){
			Vector2 afterRot = SelectFormation[type][i];
			afterRot.x *= m_formationScale;
			afterRot.y *= m_formationScale;
			// Each offset is scaled by m_formationScale before it is turned to m_Direction.
			RotLTtoDir(ref afterRot, m_Direction);
			ret[i] = afterRot;
		}
		return ret;
	}
	
	/// 引数の陣形タイプと参加メンバーから、キャラ構図毎のフォーメーションを返す
	/// 左上基準で座標が求められているので方向が左上以外の方はそれに合うように回しておく
	/// num : 参加メンバー数
	/// type : 陣形タイプ
	/// memberIdx : メンバー
	/// 戻値 : グリッド座標で userID != 0 のメンバー座標を返す配列
	public Vector2[] GetFormationAllDir(int num, int type, int memberIdx){
		
		Vector2[][] SelectFormation = FORMATION1_POS;
		switch(enableMembersCount){
			case 5: SelectFormation = FORMATION6_POS;	break;
			case 4: SelectFormation = FORMATION5_POS;	break;
			case 3: SelectFormation = FORMATION4_POS;	break;
			case 2: SelectFormation = FORMATION3_POS;	break;
			case 1: SelectFormation = FORMATION2_POS;	break;
		}
		
		type = Mathf.Clamp(type, 0, SelectFormation.Length-1);
		// Clamps memberIdx into the row, so an index past the end returns the last member's
		// offsets.
		memberIdx = Mathf.Clamp(memberIdx, 0, SelectFormation[type].Length-1);
		
		Vector2[] ret = new Vector2[4];
		for(int i=0; i<4/* lt, rb, lb, rtの数分 */; ++i){
			Vector2 afterRot = SelectFormation[type][memberIdx];
			afterRot.x *= m_formationScale;
			afterRot.y *= m_formationScale;
			// Casts the loop counter to eDirection, so the result is indexed by direction value.
			RotLTtoDir(ref afterRot, (eDirection)i);
			ret[i] = afterRot;
		}
		return ret;
	}
	
	public void RedeployMembers(bool resetPos = true){
		Vector2[] formation_pos = GetFormationAllMembers(enableMembersCount, m_deploymentType, m_Direction);
		// The terrain height is read once at the unit's own cell and added to every member's
		// position.
		float offsetZ = BattleMapData.instance.getMapDataHeight((int)m_GridPos.x, (int)m_GridPos.y);
		
		// The commander is only re-placed when it is not already moving, so a running move tween
		// is left alone.
		if(m_commanderTweenMove.IsPlaying() == false){
			Vector3 pos = formation_pos[0];
			Vector3 afterPos = BattleMainManager.Instance.GetGridManager().GridPosToLocalBGPos(pos);
			afterPos.z = CalcOffsetDepth(new Vector2(pos.x, pos.y));
			// Both x and y are divided by the x scale of m_offsetTrans to put the position into
			// that object's local units.
			afterPos.x /= m_offsetTrans.localScale.x;
			afterPos.y /= m_offsetTrans.localScale.x;
			afterPos.y += offsetZ;	// 地形を元に高さ補正
			m_tweenPosition.to = afterPos;
			UITweener.PlaySetting settings = new UITweener.PlaySetting();
			settings.forward = false;
			settings.tweenGroup = 0;
			m_tweenPosition.gameObject.SetActive(true);
			m_tweenPosition.duration = m_deploymentDuration;
			// ForceReset with forward false jumps the tween, not playing it.
			m_tweenPosition.ForceReset(settings);
			// 隊の展開場所が変わる場合は隊自身も見えるように
			if(m_statusChange.ambush == 0 && m_Sprite.alpha == 1 && BattleMainManager.Instance.IsVisibleMap(m_GridPos, BattleMainManager.Instance.ownCorps))
			{
				SetUnitDisp(eUnitDisp.Normal, true, true);
			}
		}
		
		for(int i=1; i<formation_pos.Length; ++i){
			Vector3 pos = formation_pos[i];
			Vector3 afterPos = BattleMainManager.Instance.GetGridManager().GridPosToLocalBGPos(pos);
			afterPos.z = CalcOffsetDepth(new Vector2(pos.x, pos.y));
			afterPos.x /= m_offsetTrans.localScale.x;
			afterPos.y /= m_offsetTrans.localScale.x;
			afterPos.y += offsetZ;	// 地形を元に高さ補正
			// formation_pos[i] belongs to the (i-1)th filled member slot, because entry 0 is the commander.
			BattleSubUnit subUnit = GetEnabledSubUnit(i-1);
			if(subUnit != null && subUnit.unitID != 0){
				subUnit.SetDirection(m_Direction);
				subUnit.m_deploymentDuration = m_deploymentDuration;
				subUnit.Redeploy(afterPos, (m_Sprite.alpha == 1), resetPos);
			}
		}
		// やることなくなると、待ち時間でできた隊が見えその後おかしくなるからここでやる
		if(m_statusChange.ambush == 1)
		{
			SetAmbushColor();
		}
		SetupDepth();
		
	   // 地形による減衰の判定。指定グリッドのみ判定
	   SetUnitSpriteType((int)m_GridPos.x, (int)m_GridPos.y);
	}
	
	/// <summary>
	/// Returns false and changes nothing when deployment is disabled. Otherwise it plays the
	/// commander tween forward, deploys the members, sets the state to Deploy and returns true.
	/// </summary>
	public bool DeployMembers(){
		if(enableDeployment == false){
			return false;
		}
		
		Vector2[] formation_pos = GetFormationAllMembers(enableMembersCount, m_deploymentType, m_Direction);
		float offsetZ = BattleMapData.instance.getMapDataHeight((int)m_GridPos.x, (int)m_GridPos.y);
		
		// 指揮官は専有
		Vector3 pos = formation_pos[0];
		Vector3 afterPos = BattleMainManager.Instance.GetGridManager().GridPosToLocalBGPos(pos);
		afterPos.z = CalcOffsetDepth(new Vector2(pos.x, pos.y));
		afterPos.x /= m_offsetTrans.localScale.x;
		afterPos.y /= m_offsetTrans.localScale.x;
		afterPos.y += offsetZ;	// 地形を元に高さ補正
		m_tweenPosition.to = afterPos;
		UITweener.PlaySetting settings = new UITweener.PlaySetting();
		settings.forward = true;
		settings.tweenGroup = 0;
		m_tweenPosition.gameObject.SetActive(true);
		m_tweenPosition.duration = m_deploymentDuration;
		m_tweenPosition.Play(settings);
		// 奇襲されてないときので隊の展開場所が変わる場合は隊自身も見えるように
		if(m_statusChange.ambush == 0 && m_Sprite.alpha == 1 && BattleMainManager.Instance.IsVisibleMap(m_GridPos, BattleMainManager.Instance.ownCorps))
		{
			SetUnitDisp(eUnitDisp.Normal, true, true);
		}
		
		// 一般兵の配置
		for(int i=1; i<formation_pos.Length; ++i){
			pos = formation_pos[i];
			afterPos = BattleMainManager.Instance.GetGridManager().GridPosToLocalBGPos(pos);
			afterPos.z = CalcOffsetDepth(new Vector2(pos.x, pos.y));
			afterPos.x /= m_offsetTrans.localScale.x;
			afterPos.y /= m_offsetTrans.localScale.x;	// 台を回しているので2D情報を基礎にYをあげる
			afterPos.y += offsetZ;	// 地形を元に高さ補正
			BattleSubUnit subUnit = GetEnabledSubUnit(i-1);
			if(subUnit != null && subUnit.unitID != 0){
				subUnit.SetDirection(m_Direction);
				subUnit.m_deploymentDuration = m_deploymentDuration;
				subUnit.Deploy(afterPos, (m_Sprite.alpha == 1));
			}
		}
		
		// 部隊が選択されていたら、色を加算する
		BattleUnit current = BattleMainManager.Instance.GetCurrentUnit();
		// The selection colour tween only starts outside ambush and replay, when the current unit
		// has the same userID and this sprite is still plain white.
		if(m_statusChange.ambush == 0 && BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.None && current != null && current.userID == userID && m_Sprite.color == Color.white){
			StartColorTween();
		}else if(m_statusChange.ambush == 1){// 潜伏中であれば、
			SetAmbushColor();
		}
		
		
		m_state = eState.Deploy;
		SetupDepth();
		
		// 地形による減衰の判定。指定グリッドのみ判定
		SetUnitSpriteType((int)m_GridPos.x, (int)m_GridPos.y);
		
		return true;
	}
	
	/// <summary>
	/// Tweens the commander back toward the commander object's position and recalls every non-null,
	/// nonzero member slot directly, not in formation order.
	/// </summary>
	public void CallUpMembers(){
		if(enableCallUp == false){
			return;
		}
		// 指揮官は専有
		UITweener.PlaySetting settings = new UITweener.PlaySetting();
		settings.forward = false;
		settings.tweenGroup = 0;
		m_tweenPosition.to = m_commanderObj.transform.localPosition;
		m_tweenPosition.duration = m_deploymentDuration;
		m_tweenPosition.Play(settings);
		
		for(int i=0; i<m_subUnits.Length; ++i){
			BattleSubUnit subUnit = m_subUnits[i];
			if(subUnit != null && subUnit.unitID != 0){
				subUnit.m_deploymentDuration = m_deploymentDuration;
				subUnit.CallUp();
			}
		}
		
		m_state = eState.CallUp;
	}
	
	/// <summary>
	/// Runs only for a Normal unit that is deployed and not already called up. It stops the
	/// commander move, plays idle for the current direction, reparents the commander and puts the
	/// tween object at its from position.
	/// </summary>
	public void CallUpImmediate(){
		if(m_UnitType != eUnitType.Normal){
			return;
		}
		if(m_state == eState.CallUp){
			return;
		}
		if(deployed == false){
			return;
		}
		m_commanderTweenMove.Stop();
		m_state = eState.Idle;
		m_2DAnimation.Play(ANIM2DNAME_IDLE[(int)m_Direction], true);
		m_commanderObj.transform.parent = m_commanderParent;
		m_tweenPosition.gameObject.SetActive(true);
		m_tweenPosition.transform.localPosition = m_tweenPosition.from;
		// Clearing deployed makes a second call return early.
		deployed = false;
		
		for(int i=0; i<m_subUnits.Length; ++i){
			BattleSubUnit subUnit = m_subUnits[i];
			if(subUnit != null && subUnit.unitID != 0){
				subUnit.CallUpImmediate();
			}
		}
	}
	
	/// <summary>
	/// Returns the sub-unit in the nth nonzero slot. With membersID {5,0,8}, n=0 gives slot 0, n=1
	/// gives slot 2 and n=2 gives null. The loop is bounded by both arrays.
	/// </summary>
	private BattleSubUnit GetEnabledSubUnit(int n){
		for(int i=0; i<membersID.Length && i<m_subUnits.Length; ++i){
			if(membersID[i] == 0){
				continue;
			}
			if(n == 0){
				return m_subUnits[i];
			}
			--n;
		}
		return null;
	}
	
	public void PlaySelectSe(){
		// Mounted jobs play one select sound, and every other job plays the general one.
		if(jobType == CardParam.eJobType.eCavalry || jobType == CardParam.eJobType.eGunCavalry){
			SoundManager.Instance.PlaySe(27, 1f, 1f);	//馬種
		}else{
			SoundManager.Instance.PlaySe(26, 1f, 1f);	//一般
		}
	}
	
	public Vector3 GetScreenPos(){
		BattleGridManager gridManager = BattleMainManager.Instance.GetGridManager();
		// While moving, the commander object's position scaled by root's x scale is added to the
		// unit's position. Otherwise the unit's own position is used.
		if(m_state == eState.Move){
			Vector3 BGPos = m_commanderObj.transform.localPosition*root.localScale.x + transform.localPosition;
			return gridManager.BGPosToScreenPos(BGPos);
		}else{
			return gridManager.BGPosToScreenPos(transform.localPosition);
		}
	}
	public Vector3 GetBGPos(){
		// Gives the same background position as GetScreenPos, without the screen conversion.
		if(m_state == eState.Move){
			Vector3 BGPos = m_commanderObj.transform.localPosition*root.localScale.x + transform.localPosition;
			return BGPos;
		}else{
			return transform.localPosition;
		}
	}
}
// EOF
