/*
 * Runs a battle unit's per-frame state machine and its placement on the grid. Update switches on
 * m_state to advance attack, knockback, skill cut-in, effect, message, deploy, call-up and
 * death-fade states, then adds the frame time to m_stateCnt, which these states use as their
 * elapsed-seconds clock. MoveUpdate follows the commander's tween, finds the grid cell under the
 * sprite, and sets enemy visibility from the own corps' visible map. When it meets a hidden or
 * ambushing enemy, it stops one cell short and rebuilds the track through SearchEmptyPos and
 * CreateTracksToStopPos. Placement runs SetGridPos, then Relocation, then SetupDepth and
 * AdjustBarycenter to set local position, draw depths and offsets.
 */
using UnityEngine;

using System.Collections.Generic;

using RDHTypes;

// 戦場ユニットクラス
public partial class BattleUnit : GridableObject {

	// Update
	void Update () {
		BattleMainManager mainManager=BattleMainManager.Instance;

		switch(m_state){
		case eState.Move:
			MoveUpdate();
			break;
		case eState.Attack:
			// The attack wait counts down first and is clamped at zero, so the attack logic below
			// starts on the next frame.
			if ( m_AttackWait > 0.0f ) {
				m_AttackWait -= Time.deltaTime;
				if ( m_AttackWait < 0.0f ) {
					m_AttackWait = 0.0f;
				}
			} else {

				// Normal units attack in two phases: while m_playbackIndex is below
				// PLAYBACK_ORDER_OF_TYPE.Length they wait for the sub-units' animations, then they
				// play and resolve their own attack.
				if(m_UnitType==eUnitType.Normal)
				{ 
					if ( m_playbackIndex < PLAYBACK_ORDER_OF_TYPE.Length ) 
					{
						bool a_allPlayed = true;
						
						for ( int i = 0 ; i < m_subUnits.Length ; i++ ) 
						{
							BattleSubUnit a_subUnit=m_subUnits[ i ];
							if ( a_subUnit!=null	&& a_subUnit.gameObject.activeInHierarchy) {
								// A sub-unit counts as finished once its animation time reaches
								// its length minus attack_end_frame. For example, a length of 2.0
								// with attack_end_frame 0.3 marks it done at time 1.7. Nothing
								// here clears the flag once it is set.
								float length = a_subUnit.Get3DAnimationLength() - attack_end_frame;
								float time   = a_subUnit.Get3DAnimationTime();
								if(length <= time){
									m_bPlayedSubAnime[i] = true;
								}
							}
						}           
						
						// Every flag must be true, including slots whose sub-unit is null or
						// inactive, because the loop above never sets those.
						for ( int i = 0 ; i < m_bPlayedSubAnime.Length ; i++ ) {
							if ( !m_bPlayedSubAnime[ i ] ) {
								a_allPlayed = false;
								break;
							}
						}
						
						if ( a_allPlayed ) 
						{
							// Setting the index to the array length moves later frames into the
							// own-attack branch.
							m_playbackIndex = PLAYBACK_ORDER_OF_TYPE.Length;
							PlayAttackAnimSelf();
						}
					} 
					else 
					{   

						// 攻撃終了判定
						if( jobType==CardParam.eJobType.eArcher )
						{  
							// 飛翔エフェクトが消えたら
							if(m_projectileList.Count>0 && !EffectManagerEx.Instance.IsContain(m_projectileList[0].effHandle)  ) 
							{
								// A projectile counts as landed once the effect manager no longer
								// holds its handle. Only the head of the list is checked, so at
								// most one projectile resolves per frame.
								m_projectileList.RemoveAt(0);
								// 攻撃表示
								Hit(true, 0.2f, 0.2f);
								
								// For a multi-attack, up to m_target.Length-1 more queued
								// projectiles are deleted and removed together with the one that
								// landed.
								if( m_multiAttack!=-1  ) 
								{
									for(int i=0;i<m_target.Length-1;i++) 
									{
										if(m_projectileList.Count>0) {
											EffectManagerEx.Instance.Delete(m_projectileList[0].effHandle);
											m_projectileList.RemoveAt(0);
										}
									}
								}

								// When CheckPreventWait returns true, this leaves the switch and
								// skips the end-of-attack check this frame. m_stateCnt still
								// advances.
								if(CheckPreventWait()){
									break;
								}

							} 
						}
						else
						{
							float animeTime = Get3DAnimationTime(attack3d_anim_name);
							float hitFrame = attack_hit_frame;
							
							bool is_hit = false;
							// Hit fires once, on the frame the animation time crosses
							// attack_hit_frame. With prev 0.45, hitFrame 0.5 and now 0.52 it
							// fires; on the next frame prev is 0.52, so it does not fire again.
							if(m_prevAnimTime < hitFrame && hitFrame <= animeTime)
							{
								Hit(true, 0.2f, 0.2f);
								is_hit = CheckPreventWait();
							}
							m_prevAnimTime = animeTime;
							
							if(is_hit)
							{
								break;
							}
						}

						// The attack ends only when both the 3D and the 2D attack animations have
						// stopped.
						if (!IsPlaying (attack3d_anim_name) && !Is2DPlaying (attack2d_anim_name)) 
						{
							if (m_multiAttack != -1) 
							{
								// The attack replays while shots remain. A positive m_ShotArrowNum
								// is compared with m_multiDamageNum; a negative one uses
								// m_multiAttack instead; zero never replays.
								if((m_ShotArrowNum>0 && m_ShotArrowNum < m_multiDamageNum)
								   || ( m_ShotArrowNum<0 && m_multiAttack < m_multiDamageNum) )
								{
									PlayAttackAnimSelf();
									break;
								}
							} 
							// Archers stay in Attack until every queued projectile has been
							// removed.
							if(jobType==CardParam.eJobType.eArcher) 
							{
								if(m_projectileList.Count>0) {
									break;
								}
							}
							m_2DAnimation.Play( ANIM2DNAME_IDLE[(int)m_Direction], true );
							
							m_state = eState.Idle;
							SetUnitSpriteType((int)m_GridPos.x, (int)m_GridPos.y);
						} 
					}
				}
				else if(m_buildingElem.m_AttackType == 0)
				{				
					// For buildings with attack type 0, vanished projectiles are removed one per
					// frame. MultiHit and the return to Idle happen only when the last one is
					// removed.
					if(m_projectileList.Count>0 && !EffectManagerEx.Instance.IsContain(m_projectileList[0].effHandle)  ) 
					{
						m_projectileList.RemoveAt(0);
						//全てのヒットが消えたのを確認
						if(m_projectileList.Count==0) {
							//全ターゲット分のHITを実行
							MultiHit();
							m_state=eState.Idle;
						}

					}

				}
				else
				{
					// Other buildings run on time alone. MultiHit fires once as m_stateCnt crosses
					// 0.60 seconds, with m_prevAnimTime holding the previous frame's count. The
					// state ends at 2.60 seconds.
					if( m_prevAnimTime < 0.60f && 0.60f <= m_stateCnt )
					{
						// ビーム発射位置で攻撃表示
						MultiHit();
					}
					m_prevAnimTime = m_stateCnt;
					
					if( 2.60f <= m_stateCnt )
					{
						// 飛翔エフェクトが消えたら
						if(m_projectileList.Count>0 && !EffectManagerEx.Instance.IsContain(m_projectileList[0].effHandle)  ) 
						{
							m_projectileList.RemoveAt(0);
						}
						m_state = eState.Idle;
						SetUnitSpriteType((int)m_GridPos.x, (int)m_GridPos.y);
					}
				}
			}
			
			break;
		case eState.KnockBack:
			// Knockback lasts as long as the knockback animation for the current facing is
			// playing.
			if ( !IsPlaying (ANIMNAME_KNOCKBACK[(int)m_Direction])) {
				m_state = eState.Idle;
			}
			break;
		case eState.LoadLargeImage:
			if(m_bABLoading)
			{
				// Returning here also skips the m_stateCnt increment at the end of Update, so
				// frames spent loading are not counted.
				if(DynamicAssetMaker.Instance.Sync(m_ABHandle)==false)
				{
					return;
				}
				// ロード終了
				UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(m_ABHandle);
				// The first atlas from the loaded asset is used, and the sprite name is the
				// texture file name with "0000" appended.
				mainManager.m_LargeIcon.atlas = atlasArray[0];
				mainManager.m_LargeIcon.spriteName	=	m_TextureData.m_FileName+"0000";
				
				m_bABLoading = false;
				mainManager.DispSkillString(m_SkillName, m_SkillExplain);
				SoundManager.Instance.PlaySe(20,1,1);
				m_state = eState.DispLargeImage;
			}
			break;
		case eState.DispLargeImage:
			// The counter is reset on leaving this state, so UsingSkill times its 0.1 seconds from
			// zero.
			if(m_stateCnt > 2.5f)
			{
				m_state = eState.UsingSkill;
				m_stateCnt = 0;
			}
			break;
		case eState.UsingSkill:
			if(m_stateCnt > 0.1f)
			{	// Atlas開放
				
				// The atlas is detached from the icon before the asset is destroyed, and the
				// handle is zeroed afterwards.
				mainManager.m_LargeIcon.atlas = null;
				
				
				DynamicAssetMaker.Instance.DestroyAsset(m_ABHandle);
				m_ABHandle = 0;
				
				m_state = eState.Idle;
			}
			break;
		case eState.UnitEffect:
			// The dead effect is started once, after 0.05 seconds, and only if it has not started
			// yet.
			if( m_stateCnt > 0.05f && m_unitDeadEffect != null && !m_unitDeadEffect.isStarted )
			{
				m_unitDeadEffect.StartEffect();
			}

			// With a skill roulette, the state ends when every handle in m_SkillEffectHandle has
			// stopped playing; an empty list ends it at once, since 0 >= 0. Without one, it ends
			// after m_waitCnt seconds and drops the effect references.
			if( m_skillRoulette!=null ){
				int endCount =0;
				foreach( int effHandle in m_SkillEffectHandle ){
					if(!mainManager.m_animEffectManager.IsPlaying(effHandle) ) {
						endCount++;
					}
				}
				if(endCount>=m_SkillEffectHandle.Count) {
					m_SkillEffectHandle.Clear();
					m_skillRoulette=null;
					m_state=eState.Idle;
				}
			}else if(m_stateCnt > m_waitCnt)
			{
				//エフェクト再生クリア
				if( m_unitDeadEffect != null )
				{
					m_unitDeadEffect = null; 
				}
				if( m_unitEffect != null )
				{	
					m_unitEffect = null; 
				}
				if(m_unitEffect_ct!=null)
				{
					m_unitEffect_ct = null; 
				}
				
				m_state = eState.Idle;
			}
			break;
		case eState.UnitMessage:
			// After 0.3 seconds, if the 2D attack animation is still playing, the 3D attack stops
			// and the idle animation loops. At 3 seconds the attack animation is rewound and the
			// unit returns to idle.
			if(m_stateCnt > 0.3f && attack2d_anim_name!=null && Is2DPlaying(attack2d_anim_name))
			{
				Stop (attack3d_anim_name);
				m_2DAnimation.Play( ANIM2DNAME_IDLE[(int)m_Direction], true );
			}
			if(m_stateCnt > 3.0f)
			{
				Rewind (attack3d_anim_name);
				StateToIdle ();
			}
			break;
			
		case eState.Deploy:
			// Deploy completes only after the position tween is done and no sub-unit with a
			// nonzero unitID is still acting.
			if (m_tweenPosition.enabled)
				break;

			bool membersMoving = false;
			foreach(BattleSubUnit su in m_subUnits){
				if(su != null && su.unitID != 0 && su.acting){
					membersMoving = true;
					break;
				}
			}

			if(membersMoving)
				break;

			deployed = true;
			// deployed is set before SetupDepth so that the per-member depth ordering is applied.
			SetupDepth();
			m_state = eState.Idle;
			break;

		case eState.CallUp:
			if (m_tweenPosition.enabled)
				break;
		
			bool membersReturning = false;
			foreach(BattleSubUnit su in m_subUnits){
				if(su != null && su.unitID != 0 && su.acting){
					membersReturning = true;
					break;
				}
			}
			
			if(membersReturning)
				break;
			
			// CallUp waits on the same conditions as Deploy but only clears deployed; depth is not
			// recomputed here.
			deployed = false;
			m_state = eState.Idle;
			break;
			

		case eState.Disappear:
			//その場に散開(フェードアウト)
			if(m_stateCnt <= 0.125f)
			{
				// Over the first 0.125 seconds the factor 1 - 8t falls from 1 to 0. At t = 0.0625,
				// red, green and alpha are 0.5 while blue stays 1. The same fade is applied to
				// active sub-units and to the icon.
				m_Sprite.color = new Color(1.0f-m_stateCnt*8,1.0f-m_stateCnt*8,1.0f,1.0f-m_stateCnt*8);
				foreach(BattleSubUnit su in m_subUnits)
				{
					if(su != null && su.gameObject.activeInHierarchy)
					{
						su.m_SpriteChara.color = new Color(1.0f-m_stateCnt*8,1.0f-m_stateCnt*8,1.0f,1.0f-m_stateCnt*8);
					}
				}
				mainManager.GetIconManager().SetAlpha(this, 1.0f-m_stateCnt*8);

				//エフェクト
				if( m_stateCnt>0.05f && !m_unitDeadEffect.isStarted )
				{
					m_unitDeadEffect.StartEffect();
				}
			}

			//完全に消す
			if(m_stateCnt >= 0.2f)
			{
				// From 0.2 seconds on, the unit is hidden if its sprite still has any alpha.
				if(m_Sprite.color.a > 0) 
				{
					SetUnitDisp(eUnitDisp.UnDisp, true, true);
					BattleMainManager.Instance.GetIconManager().SetAlpha(this, 0);
				}
			}

			// After 1.5 seconds the unit becomes Dead: display is reset, the smoke handle is
			// released, and the GameObject is deactivated, so Unity stops calling Update until
			// Revive reactivates it.
			if(m_stateCnt > 1.5f)
			{	
				m_state = eState.Dead;
				m_stateCnt = 0;
				m_unitDeadEffect = null;
				
				SetUnitDisp(eUnitDisp.Normal, false, true);
				
				ResetDeadTween();
				// エフェクト終了
				mainManager.m_animEffectManager.Deactivate(m_effHandleSmoke);
				m_effHandleSmoke = 0;
				
				this.gameObject.SetActive(false);

				mainManager.GetIconManager().SetAlpha(this, 0);
			}

			break;
		case eState.Dead:
			break;
		}
		
		// 経過カウント
		m_stateCnt += Time.deltaTime;
	}


	// 移動更新
	private void MoveUpdate() {

		BattleMainManager mainManager=BattleMainManager.Instance;

		// Once the tween has finished, the unit shows its idle animation at its logical grid
		// position.
		if ( !m_commanderTweenMove.IsPlaying() ) {
			m_2DAnimation.Play( ANIM2DNAME_IDLE[(int)m_Direction], true );
			SetUnitSpriteType((int)m_GridPos.x, (int)m_GridPos.y);
		}
		else {

			//アニメーションしているユニットのスプライトが移動する
			BattleGridManager	gridManager = mainManager.GetGridManager();

			// The point sampled for grid conversion is offset by (2, 20) from the background
			// position.
			Vector3 bgPos = GetBGPos() + new Vector3(2.0f, 20.0f, 0.0f);
			Vector2 gridPos = gridManager.BGPosToGridPos(bgPos);

			// If the sampled cell is not on the route, the route cell at m_currentRouteIndex is
			// used. That index is the last match, which checkGrid_fromRouteDetail updates whenever
			// it finds one.
			if(!checkGrid_fromRouteDetail(gridPos))
			{
				gridPos = m_routeDetailArray[m_currentRouteIndex];
			}
			SetUnitSpriteType((int)gridPos.x, (int)gridPos.y);


			
			// Units of other corps, unless drawn black, are shown or hidden according to the own
			// corps' visible map at the sampled cell.
			if ( corps != BattleMainManager.Instance.ownCorps && m_Sprite.color != Color.black ) {
				if ( !BattleMainManager.Instance.IsVisibleMap( gridPos, BattleMainManager.Instance.ownCorps ) ) {
					SetUnitDisp( eUnitDisp.UnDisp, true, true );
				}
				else {
					SetUnitDisp( eUnitDisp.Normal, true, true );
				}
			}
			
			// Enemy contact is checked only outside replay mode.
			if ( BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.None ) {
				BattleUnit a_hitEnemy = mainManager.GetUnitByGridPos( gridPos, this.uniqueID, false );
				// Contact requires a living unit of another corps in this cell, other than this
				// unit, that is either on a cell the own corps cannot see or in ambush (ambush ==
				// 1).
				if ( a_hitEnemy != null && !a_hitEnemy.isDead && a_hitEnemy.corps != mainManager.ownCorps ) {
					if ( !mainManager.IsVisibleMap( gridPos, mainManager.ownCorps ) ||  a_hitEnemy.GetStatusChange().ambush == 1 ) {
						m_commanderTweenMove.Stop();
						m_2DAnimation.Play( ANIM2DNAME_IDLE[(int)m_Direction], true );

						foreach(BattleSubUnit subunit in m_subUnits){
							if( subunit != null == false) continue;
							subunit.EndMoving();
						}

						m_hitEnemy = a_hitEnemy;
						
						// a_moveVector is one grid step chosen by facing and added to the contact
						// cell to get the stop cell. A facing outside the four cases leaves it
						// zero.
						Vector2 a_moveVector = Vector2.zero;
						
						switch (m_Direction) {
							case eDirection.eLB:  
								a_moveVector += new Vector2(1, 0);
								break;
							case eDirection.eLT:   
								a_moveVector += new Vector2(0, -1);
								break;
							case eDirection.eRB :
								a_moveVector += new Vector2(0, 1);	
								break;
							case eDirection.eRT:   
								a_moveVector += new Vector2(-1, 0);	
								break;
						}
						//ユニットを発見したグリッドより一つ前に止める
						if (null != mainManager.GetUnitByGridPos(gridPos + a_moveVector, this.uniqueID, false))
						{
							// If the stop cell is occupied, SearchEmptyPos picks a nearby free
							// cell instead.
							Vector2 a_searchedPos = SearchEmptyPos(gridPos + a_moveVector);
							this.SetGridPos(a_searchedPos);
						}
						else
						{
							this.SetGridPos(gridPos + a_moveVector);	
						}
						// 現在のトラックデータを停止位置用に作り替え
						if(BattleEntryInfo.vsCPU) {
							// Against the CPU the track is always truncated at the new grid
							// position. Otherwise m_hitAfterTracks replaces it when set.
							CreateTracksToStopPos( m_GridPos, m_commanderTweenMove.nextGridIdx  );
						}else{
							if(m_hitAfterTracks!=null)
							{
								m_currentAction.tracks=m_hitAfterTracks;
							}else{
								CreateTracksToStopPos( m_GridPos, m_commanderTweenMove.nextGridIdx  );
							}
						}
						// Visibility is recomputed for this corps, and this unit's icon is hidden.
						mainManager.UpdateVisibleMap( corps, false, null ,1);
						mainManager.GetIconManager().SetAlpha(this, 0);
					}
				}
			}
		} 

		// allDone stays true only if every active sub-unit is Idle.
		bool allDone = true;
		foreach ( var subUnit in m_subUnits ) {
			if ( subUnit != null && subUnit.gameObject.activeInHierarchy && subUnit.GetState() != BattleSubUnit.eState.Idle) {
				allDone = false;
			}
		}
		
		// The move finishes only when the commander tween and all active members are done; the
		// unit then becomes Selected.
		if ( !m_commanderTweenMove.IsPlaying() && allDone ) {

			// A unit drawn black, with ambush 0, standing on a cell visible to the own corps, is
			// switched back to normal display.
			if ( m_statusChange.ambush == 0 && m_Sprite.color == Color.black && BattleMainManager.Instance.IsVisibleMap( m_GridPos, mainManager.ownCorps ) ) {
				SetUnitDisp( eUnitDisp.Normal, true, true );
			}
			
			// 土煙消し
			if(m_effHandleSandDust > 0)
			{
				EffectManagerEx.Instance.Delete(m_effHandleSandDust);
				m_effHandleSandDust = 0;
			}

			if(jobType == CardParam.eJobType.eCavalry || jobType == CardParam.eJobType.eGunCavalry )
			{
				// The loop-SE counter is decremented and the sound at the new index is stopped and
				// cleared; for example, a count of 2 becomes 1 and stops m_moveSEs[1]. Cavalry
				// types use m_moveSEs; all other jobs use m_moveSEs2.
				if(m_moveCount > 0)
				{
					m_moveCount--;
					if(m_moveCount < m_moveSEs.Length && m_moveSEs[m_moveCount] != null)
					{
						SoundManager.Instance.StopSeLoop(m_moveSEs[m_moveCount]);
						m_moveSEs[m_moveCount] = null;
					}
				}
			}
			else
			{
				if(m_move2Count > 0)
				{
					m_move2Count--;
					if(m_move2Count < m_moveSEs2.Length && m_moveSEs2[m_move2Count] != null)
					{
						SoundManager.Instance.StopSeLoop(m_moveSEs2[m_move2Count]);
						m_moveSEs2[m_move2Count] = null;
					}
				}
			}
			
			RedeployMembers(true);

			SetUnitSpriteType((int)m_GridPos.x, (int)m_GridPos.y);

			if ( corps != BattleMainManager.Instance.ownCorps && m_Sprite.color != Color.black )
			{
				if ( !BattleMainManager.Instance.IsVisibleMap( m_GridPos, BattleMainManager.Instance.ownCorps ) ) {
					SetUnitDisp( eUnitDisp.UnDisp, true, true );
				}
				else {
					SetUnitDisp( eUnitDisp.Normal, true, true );
				}
			}
			
			m_state = eState.Selected;
		}
	}

	// 指定したグリッドがrouteDetailArrayに入っていた場合、
	// Index を更新してtrueを返します
	public bool checkGrid_fromRouteDetail(Vector2 grid){
		// The scan is linear and the first matching entry wins. A null or empty route returns
		// false and leaves the index unchanged.
		if(m_routeDetailArray!=null&& m_routeDetailArray.Length>0)
		{
			for(int i=0;i < m_routeDetailArray.Length ; i++)
			{
				if(grid.x==m_routeDetailArray[i].x && grid.y==m_routeDetailArray[i].y)
				{
					m_currentRouteIndex=i;
					return true;

				}
			}
		}
		return false;
	}

	/// <summary>
	/// The offset tables hold eight floats per idx and two per direction, with x then y. For
	/// example, idx 1 and direction 2 read entries 12 and 13. If no case matches, the offset stays
	/// (0, 0, 1).
	/// </summary>
	public void CalcNewSpriteOffset(int idx) {
		Vector3 animOffset = new Vector3(0, 0, 1);
		if ( m_2DAnimation.IsPlaying( ANIM2DNAME_IDLE[ (int)m_Direction ] ) ) {
			animOffset.x = INWATER_IDLE_ANIMOFFSET[(int)jobType][idx * 8 + (int)m_Direction * 2 + 0];
			animOffset.y = INWATER_IDLE_ANIMOFFSET[(int)jobType][idx * 8 + (int)m_Direction * 2 + 1];
		} else if ( m_2DAnimation.IsPlaying( ANIM2DNAME_MOVE[ (int)m_Direction ] ) ) {
			animOffset.x = INWATER_MOVE_ANIMOFFSET[(int)jobType][idx * 8 + (int)m_Direction * 2 + 0];
			animOffset.y = INWATER_MOVE_ANIMOFFSET[(int)jobType][idx * 8 + (int)m_Direction * 2 + 1];
		} else if ( m_state == eState.Attack ) {
			// For eNinja and eGunCavalry, the attack table row is shifted by 0 to 2 depending on
			// neighboringToTarget. Other jobs read row jobType.
			var wordShift = 0;
			switch (jobType) {
			case CardParam.eJobType.eNinja:
				if (neighboringToTarget) {
					wordShift = 0;
				} else {
					wordShift = 1;
				}
				break;
			case CardParam.eJobType.eGunCavalry:
				if (neighboringToTarget) {
					wordShift = 1;
				} else {
					wordShift = 2;
				}
				break;
			}
			animOffset.x = INWATER_ATTACK_ANIMOFFSET[(int)jobType + wordShift][idx * 8 + (int)m_Direction * 2 + 0];
			animOffset.y = INWATER_ATTACK_ANIMOFFSET[(int)jobType + wordShift][idx * 8 + (int)m_Direction * 2 + 1];
		}

		m_Sprite.transform.localPosition = animOffset;
	
		// 騎兵系fillAmount修正
		float fillAmount = 0.64f;
		// Cavalry fill amounts depend on the current sprite name; all other jobs keep 0.64.
		if ( jobType == CardParam.eJobType.eCavalry || jobType == CardParam.eJobType.eGunCavalry ) {
			if ( m_Sprite.spriteName == "unit_red_uma_a04" ||           // 騎兵
			     m_Sprite.spriteName == "unit_red_uma_b04" ||
			     m_Sprite.spriteName == "unit_red_uma_c05" ||
			     m_Sprite.spriteName == "unit_red_teppouma_a04" ||      // 鉄砲騎兵
			     m_Sprite.spriteName == "unit_red_teppouma_b04" ||
			     m_Sprite.spriteName == "unit_red_teppouma_c05" ) {
				fillAmount = 0.75f;
			} else if ( m_Sprite.spriteName == "unit_red_uma_d05" ||    // 騎兵
			            m_Sprite.spriteName == "unit_red_teppouma_d05" ) {  // 鉄砲騎兵
				fillAmount = 0.85f;
			} else {
				fillAmount = 0.70f;
			}
		}
		m_Sprite.fillAmount = fillAmount;

		// 吹き出し位置
		if ( m_state == eState.Move ) {
			int ofs;
			if ( jobType == CardParam.eJobType.eCavalry || jobType == CardParam.eJobType.eGunCavalry )				// 騎兵だけ専用の数値
				ofs = 1;
			else
				ofs = 0;

			// pad uses integer division. A shadow y-scale of 30 gives (30 - 20) / 2 + 1 = 6, so
			// the bubble sits 6 above the shadow, or 4.5 for cavalry.
			int pad = ( (int)m_SpriteShadow.transform.localScale.y - 20 ) / 2 + 1;
			m_SpriteBubble.transform.localPosition = new Vector3( m_SpriteShadow.transform.localPosition.x,
			                                                     m_SpriteShadow.transform.localPosition.y + pad - 1.5f * ofs,
			                                                     0.0f);
		}
	}
	
	// 移動できそうなグリッドを返す
	private Vector2 SearchEmptyPos(Vector2 pos){
		// This examines a square from pos - 5 up to, but not including, pos + 5 on each axis,
		// clipped to the map.
		Vector2 searchPos = pos;
		int searchSize = 5;
		bool isPlusX = pos.x > GetGridPosBeforeMove().x;
		bool isPlusY = pos.y > GetGridPosBeforeMove().y;

		List<BattleUtil.SortVector3> gridcostList = new List<BattleUtil.SortVector3>();
		
		// Columns increase, so the first column past the map width ends the loop. Negative columns
		// are skipped.
		for(int ix=(int)pos.x - searchSize; ix < (int)pos.x + searchSize; ix++){
			if(ix < 0){
				continue;
			}if(ix >= BattleMapData.instance.mapWidth){
				break;
			}
			for(int iy=(int)pos.y - searchSize; iy < (int)pos.y + searchSize; iy++)
			{
				if(iy < 0){
					continue;
				}if(iy >= BattleMapData.instance.mapHeight){
					break;
				}
				
				
				BattleUtil.SortVector3 grid = new BattleUtil.SortVector3();
				grid.vec = new Vector3(ix, iy, 0);
				// The cost is twice the Manhattan distance, minus 1 per axis for cells on the side
				// toward where the unit came from. For example, moving from (8,10) to pos (10,10):
				// cell (9,10) costs 2 - 1 - 1 = 0 and cell (11,10) costs 2 - 1 = 1, so (9,10)
				// wins.
				grid.value = (Mathf.Abs(ix - (int)pos.x) + Mathf.Abs(iy - (int)pos.y)) * 2;
				
				//修正前方向にゆとりを優先するように。
				if(isPlusX && pos.x > ix || !isPlusX && pos.x <= ix){
					grid.value -= 1;
				}

				if(isPlusY && pos.y > iy || !isPlusY && pos.y <= iy){
					grid.value -= 1;
				}

				gridcostList.Add(grid);
			}
			
		}

		// Sorted by ascending cost. List.Sort is not stable, so cells with equal cost may come in
		// any order.
		gridcostList.Sort((BattleUtil.SortVector3 a, BattleUtil.SortVector3 b) =>{
			return a.value - b.value;	 
		});
		
		//gridCostListから、移動後位置を探して返す
		foreach(var grid in gridcostList){
			// The first unoccupied cell in cost order is used. If none is free, pos is returned
			// unchanged.
			BattleUnit touchUnit = BattleMainManager.Instance.GetUnitByGridPos(new Vector2(grid.vec.x,grid.vec.y), uniqueID, false);
			if(touchUnit == null){
				searchPos = new Vector2(grid.vec.x,grid.vec.y);
				break;
			}
		}
		return searchPos;
	}

	// 死
	public void Die() {

		// Resetting the counter starts Update's Disappear timeline from zero.
		m_state = eState.Disappear;
		m_stateCnt = 0;
		
		if(UnitType == eUnitType.Normal)
		{
			Stop(ANIM2DNAME_IDLE[(int)m_Direction]);
		}

		BattleMainManager.Instance.GetIconManager().SetAlpha(this, 1);

		// エフェクト
		float diff = (m_UnitType == eUnitType.Normal) ? 4.0f : 1.0f;
		// The smoke effect scale is the background zoom scale times 4 for Normal units and times 1
		// otherwise. The handle is released at the end of Disappear.
		m_effHandleSmoke = BattleMainManager.Instance.m_animEffectManager.ActivateSmokeEffect(ref m_unitDeadEffect, gameObject.transform.position, BattleMainManager.Instance.m_BGZoomController.transform.localScale * diff);
		StartDeadTween();
		
		// 影消し
		m_SpriteShadow.alpha = 0.0f;
		
		// 吹き出し消す
		if(m_SpriteBubble != null)
		{
			m_SpriteBubble.gameObject.SetActive(false);
		}
		
		// 影部隊
		foreach (var subUnit in m_subUnits ) {
			if ( subUnit != null && subUnit.gameObject.activeInHierarchy ) {
				subUnit.m_SpriteShadow.alpha = 0.0f;
			}
		}
		
		m_died = true;

	}

	// 復活させます
	public void Revive ( Vector2 pos ) {
		m_state = eState.Idle;
		m_died = false;

		SetGridPos(pos);
		// HP is refilled only when it is below 1; otherwise the current HP is kept.
		if ( HP < 1 ) {
			HP = maxHP;
		}
		// This reactivates the object that was deactivated at the end of Disappear.
		gameObject.SetActive(true);
		m_SpriteShadow.alpha = 1.0f;
		foreach( var subUnit in m_subUnits ){
			if ( subUnit != null && subUnit.gameObject.activeInHierarchy ) {
				subUnit.m_SpriteShadow.alpha = 1f;
			}
		}

		ResetDeadTween();
		
		BattleMainManager.Instance.GetIconManager().SetPos(this, 0);
		BattleMainManager.Instance.GetIconManager().SetPUPIcon(this, m_statusChange);
		BattleMainManager.Instance.GetIconManager().SetAlpha(this , 1);
		BattleMainManager.Instance.GetIconManager().SetHPGageDisp(this);
	}

	// 停止位置までのトラックを作り直す
	private void CreateTracksToStopPos(Vector2 gridPos , int idx) {
		
		// Tracks before idx are copied, and gridPos is added at idx unless the previous track
		// already equals it. For example, with tracks (3,3) (3,4) (3,5) and idx 2, gridPos (3,4)
		// gives (3,3) (3,4), while (2,4) gives (3,3) (3,4) (2,4). If idx is at or past the end,
		// every track is copied unchanged.
		List<Vector2> lstWalkableTrack = new List<Vector2>();
		int ignoreLastIndex = idx; 

		for(int i = 0; i < m_currentAction.tracks.Length; i ++) {
			if(i == ignoreLastIndex) {
				if(i > 0
				   && m_currentAction.tracks[i - 1].x == gridPos.x 
				   && m_currentAction.tracks[i - 1].y == gridPos.y ) {
					break; // 現在の座標に到達した場合はこれ以上は何も加えない
				}
				
				lstWalkableTrack.Add(gridPos);
				
				Debug.Log("======== 終点 pos[" + i + "] : " + gridPos.x + "," + gridPos.y + " ====");
				break;
			}else{
				lstWalkableTrack.Add(new Vector2( m_currentAction.tracks[i].x ,  m_currentAction.tracks[i].y ));
			}
			// This log runs only for copied entries, because the end-point branch breaks before
			// reaching it.
			Debug.Log("======== pos[" + i + "] : " + m_currentAction.tracks[i].x + "," + m_currentAction.tracks[i].y + " ====");
		}
		
		
		m_routeArray = lstWalkableTrack.ToArray();

		//新しい移動予定ルート配列を作ります。
		RDHTypes.TrackData[] qtracks;
		qtracks=new RDHTypes.TrackData[lstWalkableTrack.Count];
		for(int i=0;i<m_routeArray.Length;i++) {
			qtracks[i] = new RDHTypes.TrackData();
			qtracks[i].x=(int)m_routeArray[i].x;
			qtracks[i].y=(int)m_routeArray[i].y;
		}
		// 新しい移動トラックをセットします。
		m_currentAction.tracks = qtracks;
	}
	
	// 現在のアクションの最終トラックを外部からセット
	public void SetCurrentActionFinalTrack(Vector2 pos){
		// This overwrites the last track entry in place, so the track array must not be empty.
		int len = m_currentAction.tracks.Length;
		
		m_currentAction.tracks[len - 1].x = (int)pos.x;
		m_currentAction.tracks[len - 1].y = (int)pos.y;
	}
	
	// 指定したグリッドマスの中央にユニットを合わせるように、localPositionを調整する
	public override void SetGridPos(Vector2 gridPos) {
		m_GridPos = gridPos;
		// The position is stored even when negative, but relocation is skipped while either
		// coordinate is below zero.
		if ( m_GridPos.x < 0.0f || m_GridPos.y < 0.0f ) {
			return;
		}
		Relocation();
	}

	// 移動・攻撃などのアクションが終われば(m_currentAction.tracksの)末尾の座標が移動先になるので、それを返します。
	public Vector2 GetNextGridPos() {
		// When there are no tracks, the current grid position is returned.
		if ( m_currentAction.tracks != null && m_currentAction.tracks.Length > 0 ) {
			return new Vector2( m_currentAction.tracks[m_currentAction.tracks.Length - 1].x,
			                   m_currentAction.tracks[m_currentAction.tracks.Length - 1].y);
		} else {
			return m_GridPos;
		}
	}
	
	public void Relocation() {

		Vector3 gridPos = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos( GetGridPos() );
		if ( UnitType == eUnitType.Tower ) {
			// Towers are pushed 2 units further along z than other units.
			gridPos.z += 2.0f;
		}

		base.gameObject.transform.localPosition = gridPos;
		
		SetupDepth();
		AdjustBarycenter(GetGridPos());
	}

	public override void SetupDepth()
	{
		// baseDepth falls by 12 per step along x + y: cell (3,4) gives 725 - 84 = 641, and a
		// Normal unit adds one to get 642.
		int baseDepth = 725-((int)GetGridPos().x + (int)GetGridPos().y)*12;
		if( m_UnitType == eUnitType.Normal ) {
			baseDepth++;
		}
		if(deployed || m_state == eState.Deploy)
		{
			int adj = 0;
			List<BattleUtil.SortVector3> list = new List<BattleUtil.SortVector3>();
			foreach(BattleSubUnit su in m_subUnits)
			{
				if(su != null && su.gameObject.activeInHierarchy)
				{
					BattleUtil.SortVector3 sortParam = new BattleUtil.SortVector3();
					sortParam.vec = new Vector3(0, 0, su.idx + 1);
					// Members are ranked by local y times 1000. The commander gets an extra 10, so
					// it sorts after a member at the same y.
					sortParam.value = (int)(su.transform.localPosition.y) * 1000;
					list.Add(sortParam);
				}
			}

			BattleUtil.SortVector3 com = new BattleUtil.SortVector3();
			com.vec = new Vector3(0, 0, 0);
			com.value =  (int)m_Commander.transform.localPosition.y * 1000 + 10;
			list.Add(com);

			list.Sort((BattleUtil.SortVector3 a, BattleUtil.SortVector3 b)=>{
				return (a.value - b.value);
			});
			
			foreach(var l in list)
			{
				// After the ascending sort, the first entry gets +12, the next +10, and so on, so
				// a lower local y draws on top. Each shadow goes one depth below its sprite and
				// each bubble one above; vec.z is 0 for the commander and idx + 1 for a sub-unit.
				l.value = 12 - adj * 2;
				adj++;
				
				if(l.vec.z==0){
					m_Sprite.depth = baseDepth + l.value;
					m_SpriteShadow.depth = baseDepth + l.value-1;
					if( m_SpriteBubble != null ) {
						m_SpriteBubble.depth = baseDepth + l.value + 1;
					}
				}
				
				foreach(var su in m_subUnits){
					if( su != null ) {
						if(((int)l.vec.z) == su.idx + 1){
							su.m_SpriteChara.depth = baseDepth + l.value;
							su.m_SpriteShadow.depth = baseDepth + l.value - 1;
							if( su.m_SpriteBubble != null ) {
								su.m_SpriteBubble.depth = baseDepth + l.value + 1;
							}
						}
					}
				}
			}
		}else{
			// When not deployed, only the commander sprite's depth is updated.
			m_Sprite.depth = baseDepth;
		}

	}
	
	private float CalcDepth()
	{
		return BattleMainManager.Instance.GetGridManager().CalcUnitDepth(m_GridPos);
	}
	
	private float CalcDepth(Vector2 gridPos)
	{
		return BattleMainManager.Instance.GetGridManager().CalcUnitDepth(gridPos);
	}
	
	private float CalcOffsetDepth(Vector2 gridPos)
	{
		return BattleMainManager.Instance.GetGridManager().CalcUnitOffsetDepth(gridPos);
	}

	
	public Vector3 AdjustBarycenter ( Vector2 gridPos ) {

		BattleObject gridObject = BattleMainManager.Instance.GetMapChipManager().Get(gridPos);
		// The chip size comes from the map chip at gridPos, or 1 when there is none.
		float grayChipSize = (gridObject != null) ? gridObject.chipSize : 1;

		Vector2 baryconter = BARYCENTER;
		Vector3 ret = Vector3.zero;
		// Each axis is barycenter times (chip size - offset scale × 128). The y term also adds the
		// map height at the unit's stored grid position.
		ret.x = grayChipSize * baryconter.x - m_offsetTrans.localScale.x * 128.0f * baryconter.x;
		ret.y = grayChipSize * baryconter.y - m_offsetTrans.localScale.y * 128.0f * baryconter.y + BattleMapData.instance.getMapDataHeight((int) GetGridPos().x, (int)GetGridPos().y);

		if(m_UnitType != eUnitType.Normal)
		{
			ret.y -= 5.0f;
		}

		// Multi-cell units shift by 0.25 × chip × (size.x - size.y) in x, and by 0.075 × chip ×
		// ((size.x - 1) + (size.y - 1)) in y. A size of (2,1) with chip 1 gives +0.25 in x and
		// +0.075 in y.
		ret.x += (m_Size.x - 1.0f) * (0.5f / 2.0f) * grayChipSize - (m_Size.y - 1.0f) * (0.5f / 2.0f) * grayChipSize;
		
		ret.y += (m_Size.x - 1.0f) * (0.3f / 2.0f) * grayChipSize / 2.0f + (m_Size.y - 1.0f) * (0.3f / 2.0f) * grayChipSize / 2.0f;

		m_offsetTrans.localPosition = ret;
		
		// The collider center is raised by half its height, pulled to z -0.25, and moved by the
		// same offset.
		Vector3 center = new Vector3(0, m_collider.size.y * 0.5f, - 0.25f);
		m_collider.center = center + ret;
		
		if(m_Size.x > 1.0f || m_Size.y > 1.0f) {
			Transform AnimRoot = transform.FindChild("Root/Commander/AnimRoot");
			// Units larger than one cell scale AnimRoot by size.x in x and by 0.769 × size.y in y.
			AnimRoot.localScale = new Vector3(m_Size.x * 1, m_Size.y * 0.769f, 1);
		}
		return ret;
	}

	public Vector2 GetGridPos()
	{ 
		return m_GridPos;
	}

	public Vector2 GetGridPosBeforeMove()
	{ 
		return m_gridPosBeforeMove;
	}

	public void SetSelected( bool flg ) {
		// Selecting moves any state to Selected. Deselecting returns to Idle only from Selected
		// and leaves every other state unchanged.
		if ( flg && m_state != eState.Selected ) {
			m_state = eState.Selected;
		} else if ( !flg && m_state == eState.Selected ) {
			m_state = eState.Idle;
		}
	}

}
