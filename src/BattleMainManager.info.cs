/*
 * Draws and clears the battle map's movement, attack, skill-range and skill-area highlights, keeps
 * a per-side visibility (fog) grid, and shows or hides the turn UI and confirmation flows. Every
 * grid is a jagged int array indexed [x][y] over the map's width and height, where a value of 0 or
 * more means "in the area" and -1 means "outside". Each Disp method fills its tiles and adjusts
 * unit icons and target markers, and the matching Hide method resets the tiles to normal and
 * restores the icons. InitVisibleMap must run before UpdateVisibleMap, which refills one side's
 * grid that IsVisibleMap and the icon checks then read.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleMainManager : MonoBehaviour {
	/// <summary>
	/// 移動範囲・攻撃範囲オン
	/// </summary>
	/// <param name='areaMoveArray'>移動範囲データ配列</param>
	/// <param name='areaAttackArray'>攻撃範囲データ配列</param>
	/// <param name='visibleAreaArray'>視認範囲データ配列</param>
	private void DispMovableArea(int[][] areaMoveArray, int[][] areaAttackArray, bool movable, bool dispVisible, int[][] visibleAreaArray)
	{
		// Only the move and attack grids are null-checked; visibleAreaArray is indexed for every
		// tile, so callers must always pass it. Each tile takes one tint in priority order: a tile
		// in both grids shows as movable, and the attack tint appears only where movement is
		// impossible.
		if(areaMoveArray == null || areaAttackArray == null) return;

		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				BattleUnit unit = GetUnitByGridPos(new Vector2(w, h));

				if(target) {
					if(areaMoveArray[w][h] >= 0) {
						target.SetMoveArea(movable, dispVisible, visibleAreaArray[w][h] >= 0);
					}
					else if(areaAttackArray[w][h] >= 0) {
						// The attack tint here uses fixed values of 1 and 1, unlike
						// DispAttackRange, which passes the cell value and the unit's real attack
						// range.
						target.SetAttackArea(1, 1, movable, dispVisible, visibleAreaArray[w][h] >= 0);
					}
					else {
						// Tiles outside both areas keep their visible-area shading only when
						// dispVisible is set.
						target.SetAreaNormal(dispVisible && visibleAreaArray[w][h] >= 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// 移動範囲オフ
	/// </summary>
	private void HideMovableArea(bool dispIcon = true)
	{
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				if(target) {
					target.SetAreaNormal(false);
				}

				// In replay mode only the tiles are reset; icons, markers and gauges are left as
				// the replay set them.
				if(replayMode == eReplayMode.Normal)
				{
					Vector2 pos = new Vector2(w, h);
					BattleUnit targetUnit = GetUnitByGridPos(pos);
					if(targetUnit != null)
					{
						// Only non-own-corps units can carry the attack marker, so only they have
						// it cleared here.
						if(targetUnit.corps != ownCorps)
						{
							// アタックメッセージ非表示
							targetUnit.SetTargetDisp(false);
							m_iconManager.SetTargetDisp(targetUnit, false);
						}
						if(dispIcon)
							DispUnitIcon(targetUnit);

						// ダメージゲージ非表示
						m_iconManager.SetDamageGageDisp(targetUnit, false);
						BattleUnitIcon icon = m_iconManager.Get(targetUnit.userID, targetUnit.deckID);
						icon.ResetMessage();
					}
				}
			}
		}

		// Clearing the cached move grid marks the move range as no longer shown.
		m_MovableAreaArray = null;
	}

	/// <summary>
	/// 攻撃範囲オン
	/// 攻撃可能な敵がいたら「攻撃～HIT」表示
	/// </summary>
	/// <param name="isCloseAttack">近接攻撃：true　遠隔攻撃：false</param>
	private void DispAttackRange(bool isCloseAttack)
	{
		// The computed grid is stored in m_AttackRangeArray, so SetDispWithoutTarget can later
		// tell which enemies are in range. The isCloseAttack argument does not change the grid
		// that is built.
		m_AttackRangeArray = m_battleUnit.GetAttackRange(true);
		DispAttackRange(m_AttackRangeArray, true);
	}
	// 攻撃範囲オン
	private void DispAttackRange(int[][] areaDataArray, bool dispUnitIcon)
	{
		// A tile in range takes its grid value and the active unit's attackRange as its tint. A
		// unit on that tile gets a full-alpha icon and a target marker only when all of these
		// hold: icons are requested, it is on a different corps from the acting unit, its tile is
		// visible to the own corps, and it is not in ambush. Any other unit in range has its icon
		// hidden.
		if(areaDataArray == null) return;

		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				if(target) {
					if(areaDataArray[w][h] >= 0) {
						target.SetAttackArea(areaDataArray[w][h], m_battleUnit.attackRange, true, false, false);

						Vector2 pos = new Vector2(w, h);
						BattleUnit unit = GetUnitByGridPos(pos);
						if(unit != null)
						{
							if(dispUnitIcon && unit.corps != m_battleUnit.corps && IsVisibleMap(pos, ownCorps) && unit.GetStatusChange().ambush == 0)
							{
								m_iconManager.SetAlpha(unit, 1f);

								unit.SetTargetDisp(true);
								m_iconManager.SetTargetDisp(unit, true);
							}
							else
							{
								BattleUnitIcon icon = m_iconManager.Get(unit.userID, unit.deckID);
								// The icon alpha is set to 0 only when the name label is still
								// showing, so icons that are already hidden are not touched again.
								if(icon.m_LabelPlayerName.alpha != 0f)
								{
									m_iconManager.SetAlpha(unit, 0f);
								}
							}
						}
					}
					else {
						target.SetAreaNormal(false);

						Vector2 pos = new Vector2(w, h);
						BattleUnit unit = GetUnitByGridPos(pos);
						if(unit != null)
						{
							// Units standing outside the attack range have their icons hidden too,
							// which leaves only the relevant targets visible.
							m_iconManager.SetAlpha(unit, 0f);
						}
					}
				}
			}
		}
	}

	public void DispAttackRange(Vector2 pos)
	{
		// Starts from a freshly built grid, marks only the single cell at pos with 1, and draws it
		// without icon changes. For example, pos (2,3) sets m_AttackRangeArray[2][3] = 1 and
		// leaves the rest as SetupAttackRangeMap returned them. If pos lies off the map, nothing
		// is marked.
		m_AttackRangeArray = m_battleUnit.SetupAttackRangeMap();

		bool getHitLine = false;
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				if(w == pos.x && h == pos.y)
				{
					m_AttackRangeArray[w][h] = 1;

					getHitLine = true;
					break;
				}
			}

			// The inner break only ends the row loop, so this flag stops the outer loop once the
			// cell has been found.
			if(getHitLine) break;
		}

		DispAttackRange(m_AttackRangeArray, false);
	}

	/// <summary>
	/// 攻撃範囲オフ
	/// </summary>
	private void HideAttackRange(bool dispIcon = true)
	{
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				if(target) {
					target.SetAreaNormal(false);
				}

				if(replayMode == eReplayMode.Normal)
				{
					Vector2 pos = new Vector2(w, h);
					BattleUnit unit = GetUnitByGridPos(pos);
					if(unit != null)
					{
						if(dispIcon)
							DispUnitIcon(unit);

						unit.SetTargetDisp(false);
						m_iconManager.SetTargetDisp(unit, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fades every unit except target. Enemies of the own corps that sit inside the cached attack
	/// range keep full alpha, so the alternatives stay readable, and every enemy has its target
	/// marker cleared. Own-corps units simply take the given alpha.
	/// </summary>
	public void SetDispWithoutTarget(BattleUnit target, float alpha)
	{
		foreach(BattleUnit u in m_unitManager.unitList)
		{
			if(u != null)
			{
				if(u != target)
				{
					if(u.corps != ownCorps)
					{
						// With no attack range cached, enemy icons are left unchanged.
						if(m_AttackRangeArray == null)
							continue;

						if(m_AttackRangeArray[(int)u.GetGridPos().x][(int)u.GetGridPos().y] >= 0)
						{
							m_iconManager.SetAlpha(u, 1f);
							u.SetTargetDisp(false);
							m_iconManager.SetTargetDisp(u, false);
						}
						else
						{
							m_iconManager.SetAlpha(u, alpha);
							u.SetTargetDisp(false);
							m_iconManager.SetTargetDisp(u, false);
						}
					}
					else
					{
						m_iconManager.SetAlpha(u, alpha);
					}
				}
			}
		}
	}

	public void DispSkillRange(int range, int areaID = 0)
	{
		if(m_battleUnit == null) return;

		// The range argument is not used; the unit's own skillRange is what gets passed. The grid
		// is cached in m_SkillRangeArray.
		m_SkillRangeArray = m_battleUnit.GetSkillRange(true, m_battleUnit.skillRange, areaID);
		DispSkillRange(m_SkillRangeArray);
	}

	private void DispSkillRange(int[][] rangeDataArray)
	{
		if(rangeDataArray == null) return;

		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);

				if(target) {
					if(rangeDataArray[w][h] >= 0) {
						// Every tile in range gets the same skill tint with argument 0, whatever
						// value the grid holds there.
						target.SetSkillArea(0f);
					}
					else {
						target.SetAreaNormal(false);
					}

					// In replay mode only tiles are painted, and unit icons and markers are left
					// alone.
					if(replayMode != eReplayMode.Normal)
						continue;

					Vector2 pos = new Vector2(w, h);
					BattleUnit unit = GetUnitByGridPos(pos);
					if(unit != null)
					{
						DispUnitIcon(unit);

						// Target markers left over from an earlier attack preview are cleared so
						// they do not overlap the skill range.
						if(unit.IsTargeted())
						{
							unit.SetTargetDisp(false);
							m_iconManager.SetTargetDisp(unit, false);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Resets every tile's tint but leaves icons, markers and the cached m_SkillRangeArray as they
	/// are.
	/// </summary>
	public void HideSkillRange()
	{
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				if(target) {
					target.SetAreaNormal(false);
				}
			}
		}
	}

	public void DispSkillArea(int areaID, Vector2 gridPos, bool dispUnitIcon, BattleSkillParam.Element elem)
	{
		if(m_battleUnit == null) return;

		// Caches the effect-area grid in m_SkillAreaArray, which SetColorToAreaMapChip later
		// reads, and then draws it.
		m_SkillAreaArray = m_battleUnit.GetSkillArea(true, areaID, gridPos, elem);
		DispSkillArea(m_SkillAreaArray, dispUnitIcon);
	}

	public void SetSkillArea(int areaID, Vector2 gridPos, BattleSkillParam.Element elem)
	{
		if(m_battleUnit == null) return;

		// Same computation as DispSkillArea but with no drawing, so the cached m_SkillAreaArray
		// can be prepared ahead of display.
		m_SkillAreaArray = m_battleUnit.GetSkillArea(true, areaID, gridPos, elem);
	}

	private void DispSkillArea(int[][] areaDataArray, bool dispUnitIcon)
	{
		if(areaDataArray == null) return;

		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);

				if(target)
				{
					if(areaDataArray[w][h] >= 0)
					{
						// Grid values are shifted down by one before tinting. For example, a cell
						// holding 1 is tinted with index 0, and a cell holding 0 is tinted with
						// -1.
						target.SetSkillArea(areaDataArray[w][h] - 1);
					}
					else
					{
						target.SetAreaNormal(false);
					}

					if(replayMode != eReplayMode.Normal)
						continue;

					Vector2 pos = new Vector2(w, h);
					BattleUnit unit = GetUnitByGridPos(pos);
					// Icons are changed only for living units on tiles the own corps can see and
					// that are not in ambush; hidden units keep their current icon state.
					if(unit != null && !unit.isDead && IsVisibleMap(pos, ownCorps) && unit.GetStatusChange().ambush == 0)
					{
						if(unit.IsTargeted())
						{
							unit.SetTargetDisp(false);
							m_iconManager.SetTargetDisp(unit, false);
						}

						if(areaDataArray[w][h] >= 0 && m_battleUnit.battleSkillParam != null)
						{
							// With icons turned off, units inside the area are hidden instead of
							// previewed.
							if(!dispUnitIcon)
							{
								m_iconManager.SetAlpha(unit, 0f);
							}
							else
							{
								// Units that fail the skill's target condition are skipped and
								// keep their current icon state.
								if(!IsSkillTargetCondition(m_battleUnit.battleSkillParam, unit))
									continue;

								// The target-type check accepts a unit when the type is All, Enemy
								// with a different corps, Player with the same corps, WithoutOwn
								// with a different userID/deckID pair, or PlayerWithoutOwn with a
								// different pair on the same corps.
								if(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.All ||
									(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.Enemy &&
									unit.corps != m_battleUnit.corps) ||
									(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.Player &&
									unit.corps == m_battleUnit.corps) ||
									(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.WithoutOwn &&
									(unit.userID != m_battleUnit.userID || unit.deckID != m_battleUnit.deckID)) ||
									(m_battleUnit.battleSkillParam.m_TargetType == BattleSkillParam.eTargetType.PlayerWithoutOwn &&
									(unit.userID != m_battleUnit.userID || unit.deckID != m_battleUnit.deckID) &&
									unit.corps == m_battleUnit.corps))
								{
									m_iconManager.SetAlpha(unit, 1f);

									if(m_battleUnit.battleSkillParam.m_DamageRate > 0f || m_battleUnit.battleSkillParam.m_PDamageRate > 0f)
									{
										// The damage preview is built against the target's current
										// HP from the skill's parameters, using the acting unit's
										// skillTargetPos as the extra argument.
										BattleUnit.AttackElement at = new BattleUnit.AttackElement(m_battleUnit, unit, unit.HP, m_battleUnit.battleSkillParam, false, new object[] { m_battleUnit.skillTargetPos });

                                        // A skill with a variable hit count (m_AttackNumMaxRate
                                        // above 0, or m_SPMultiAtkID 1 or 2) shows a random-damage
                                        // gauge and a hit-range message. For example, AttackNum 2
                                        // and AttackNumMax 5 read " 2～5HIT ", while the
                                        // SPMultiAtkID cases always start the range at 0.
                                        if (m_battleUnit.battleSkillParam.m_AttackNumMaxRate > 0f || m_battleUnit.battleSkillParam.m_SPMultiAtkID == 1 || m_battleUnit.battleSkillParam.m_SPMultiAtkID == 2)
										{
											m_iconManager.SetRandomDamageGageDisp(unit, (int)at.totalMinDamage, m_battleUnit.battleSkillParam.m_AttackNumMax);

											BattleUnitIcon icon = m_iconManager.Get(unit.userID, unit.deckID);
											string str = string.Empty;
											if (m_battleUnit.battleSkillParam.m_AttackNumMaxRate > 0f)
											{
												str = " " + m_battleUnit.battleSkillParam.m_AttackNum + "～" + m_battleUnit.battleSkillParam.m_AttackNumMax + "HIT ";
											} else {
												str = " " + "0～" + m_battleUnit.battleSkillParam.m_AttackNumMax + "HIT ";
											}
											icon.SetActMessage(str, Color.white);
										}
										else
										{
											// A fixed hit count multiplies per-hit minimum damage
											// by the count, so 120 × 3 gives a gauge of 360. A
											// negative result is clamped to 0.
											float damage = at.totalMinDamage * m_battleUnit.battleSkillParam.m_AttackNum;
											if(damage < 0f)
												damage = 0f;
											m_iconManager.SetDamageGageDisp(unit, true, (int)damage);
										}
									}
									else if(m_battleUnit.battleSkillParam.m_Soldier > 0f)
									{
										// A skill with no damage but a positive m_Soldier value
										// shows a fraction of max HP as a negative gauge value.
										// For example, 0.25 × 800 = 200 is displayed as -200. The
										// value is cast to int before the sign flip.
										float damage = m_battleUnit.battleSkillParam.m_Soldier * unit.maxHP;
										if(damage < 0f)
											damage = 0f;
										m_iconManager.SetDamageGageDisp(unit, true, (int)damage * -1);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Tiles outside the cached skill area (value -1) are tinted an opaque gray whose brightness is
	/// the alpha argument. For example, 0.5 gives a mid-gray and 1 restores white. Tiles inside the
	/// area keep their color.
	/// </summary>
	private void SetColorToAreaMapChip(float alpha)
	{
		if(m_SkillAreaArray == null) return;

		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);

				if(target)
				{
					if(m_SkillAreaArray[w][h] == -1)
					{
						target.m_Sprite.color = new Color(alpha, alpha, alpha);
					}
				}
			}
		}
	}

	public void HideSkillArea(bool dispIcon = true)
	{
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				// Only tiles currently in the skill color are reset, so move or attack tints drawn
				// alongside the skill area survive.
				if(target && target.ChipColor == BattleObject.eColor.SkillColor) {
					target.SetAreaNormal(false);
				}

				if(replayMode != eReplayMode.Normal)
					continue;

				Vector2 pos = new Vector2(w, h);
				BattleUnit unit = GetUnitByGridPos(pos);
				// Restored icons also lose the damage gauge, the random gauge and the act message
				// left by the DispSkillArea preview.
				if(dispIcon && unit != null && !unit.isDead)
				{
					DispUnitIcon(unit);

					m_iconManager.SetDamageGageDisp(unit, false);
					m_iconManager.SetRandomDamageGageDisp(unit, 0);
					BattleUnitIcon icon = m_iconManager.Get(unit.userID, unit.deckID);
					icon.ResetMessage();
				}
			}
		}
	}

	/// <summary>
	/// In normal play the icon alpha follows hiddenUIMode. EnemyIcon hides units of other corps,
	/// PlayerIcon and any later mode hide every unit that is not isSelf, and any other mode shows
	/// all icons. Replay mode leaves alpha unchanged.
	/// </summary>
	private void DispUnitIcon(BattleUnit unit)
	{
		if(replayMode == eReplayMode.Normal)
		{
			if(hiddenUIMode == ehiddenUIType.EnemyIcon)
			{
				if(unit.corps != ownCorps)
				{
					m_iconManager.SetAlpha(unit, 0f);
				}
				else
				{
					m_iconManager.SetAlpha(unit, 1f);
				}
			}
			else if(hiddenUIMode >= ehiddenUIType.PlayerIcon)
			{
				if(unit.isSelf == false)
				{
					m_iconManager.SetAlpha(unit, 0f);
				}
				else
				{
					m_iconManager.SetAlpha(unit, 1f);
				}
			}
			else
			{
				m_iconManager.SetAlpha(unit, 1f);
			}
		}
	}

	/// <summary>
	/// 各プレイヤーから見た Visibleマップを初期化
	/// </summary>
	public void InitVisibleMap()
	{
		// Both grids start at -1 everywhere, meaning nothing is seen yet. Each is allocated
		// [mapWidth][mapHeight], matching the [x][y] indexing used elsewhere.
		m_PlayerVisibleMapArray = new int[BattleMapData.instance.mapWidth][];
		for (int i=0; i < m_PlayerVisibleMapArray.Length; i++) {
			m_PlayerVisibleMapArray [i] = new int[BattleMapData.instance.mapHeight];
			for (int j=0; j < m_PlayerVisibleMapArray[i].Length; j++) {
				m_PlayerVisibleMapArray[i][j] = -1;
			}
		}

		m_EnemyVisibleMapArray = new int[BattleMapData.instance.mapWidth][];
		for (int i=0; i < m_EnemyVisibleMapArray.Length; i++) {
			m_EnemyVisibleMapArray [i] = new int[BattleMapData.instance.mapHeight];
			for (int j=0; j < m_EnemyVisibleMapArray[i].Length; j++) {
				m_EnemyVisibleMapArray[i][j] = -1;
			}
		}

	}

	/// <summary>
	/// Visibleマップを更新
	/// </summary>
	/// <param name="corps">Corps.</param>
	/// <param name="targets">Targets.</param>
	/// <param name="scoutArea">探索範囲サイズ</param>
	public void UpdateVisibleMap(BattleUtil.eCorps corps, bool dispEnemyMap = false, BattleUnit[] targets = null, int scoutArea = 1)
	{
		// Vision is limited only when the regulation's environment is 1; any other value makes the
		// whole map visible to the given corps.
		if(BattleEntryInfo.regulation.environment == 1)//視界範囲有効
		{
			if(corps == ownCorps)//ユニットの視認範囲を記録(自軍)
			{
				// The outer index here runs over width, so h and w hold x and y despite their
				// names. Only the grid of the corps being updated is reset.
				for(int h = 0; h < m_PlayerVisibleMapArray.Length; h++) 
				{
					for(int w = 0; w < m_PlayerVisibleMapArray[h].Length; w++) 
					{
						m_PlayerVisibleMapArray[h][w] = -1;
					}
				}
			}
			else //ユニットの視認範囲を記録(敵軍)
			{
				for(int h = 0; h < m_EnemyVisibleMapArray.Length; h++) 
				{
					for(int w = 0; w < m_EnemyVisibleMapArray[h].Length; w++) 
					{
						m_EnemyVisibleMapArray[h][w] = -1;
					}
				}
			}

			// Collects multi-cell units seen during the scan so their whole footprint can be
			// revealed afterwards. Duplicates are harmless because each only re-marks cells.
			List<BattleUnit> bigUnits = new List<BattleUnit>();

			foreach(BattleUnit u in m_unitManager.unitList)
			{
				if(!u.isDead && u.corps == corps)
				{
					// A unit sees with its own scoutArea unless it appears in targets (matched on
					// userID and deckID), in which case the scoutArea argument replaces it.
					int area = u.scoutArea;
					// 敵の施設は探索範囲内に入っても発見不可
					if(u.corps != corps && u.corps != BattleUtil.eCorps.Neutral && u.UnitType == BattleUnit.eUnitType.Tower)
					{
						area = 0;
					}
					// targets===カードによる発見されるユニットを指定
					if(targets != null)
					{
						foreach(BattleUnit target in targets)
						{
							if(u.userID == target.userID && u.deckID == target.deckID)
							{
								area = scoutArea;
								break;
							}
						}
					}
					for(int i = 0; i < u.GetSize().x; ++i)
					{
						for(int j = 0; j < u.GetSize().y; ++j)
						{
							int x = (int)u.GetGridPos().x + i;
							int y = (int)u.GetGridPos().y + j;

							// Occupied cells that fall outside the map are skipped, so a unit
							// partly off the grid only contributes its in-bounds cells.
							if(x < 0 || y < 0 || x >= (int)BattleMapData.instance.mapWidth || y >= (int)BattleMapData.instance.mapHeight)
							{

							}
							else if(area == 0)//自軍ユニットが占拠しているグリッドを常に視認範囲に含める
							{
								if(corps == ownCorps)//自軍
								{
									m_PlayerVisibleMapArray[x][y] = 1;
								}
								else//敵軍
								{
									m_EnemyVisibleMapArray[x][y] = 1;
								}
							}
							else
							{
								// Vision is computed from every cell the unit occupies, so a 2x2
								// unit sees from four origins and its field is the union of them.
								// The loop variables h and w again hold x and y.
								int[][] visibleArea = u.GetVisibleRange(x, y, area);//視界範囲
								for(int h = 0; h < (int)BattleMapData.instance.mapWidth; h++)
								{
									for(int w = 0; w < (int)BattleMapData.instance.mapHeight; w++)
									{
										//視界範囲に含まれているか
										if(visibleArea[h][w] >= 0)
										{
											//視界範囲をVisibleMapに記録
											if(corps == ownCorps)//自軍
											{
												m_PlayerVisibleMapArray[h][w] = 1;
											}
											else//敵軍
											{
												m_EnemyVisibleMapArray[h][w] = 1;
											}

											// 2x2ユニットの場合、一箇所見えてたら全部見えるように
											BattleUnit target = GetUnitByGridPos(new Vector2((float)h, (float)w));
											if(target != null)
											{
												if(target.GetSize().x > 1 || target.GetSize().y > 1)
												{
													bigUnits.Add(target);
												}
											}
										}
									}
								}
							}
						}
					}

					foreach(BattleUnit target in bigUnits)
					{
						// Every footprint cell of a seen large unit is marked. For example, a 2x2
						// unit at (3,4) seen only at (4,5) also gets (3,4), (4,4) and (3,5) set to
						// 1.
						for(int i = 0; i < target.GetSize().x; ++i)
						{
							for(int j = 0; j < target.GetSize().y; ++j)
							{
								int x = (int)target.GetGridPos().x + i;
								int y = (int)target.GetGridPos().y + j;

								if(corps == ownCorps)
								{
									if(m_PlayerVisibleMapArray[x][y] <= 0)
									{
										m_PlayerVisibleMapArray[x][y] = 1;
									}
								}
								else
								{
									if(m_EnemyVisibleMapArray[x][y] <= 0)
									{
										m_EnemyVisibleMapArray[x][y] = 1;
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			// With vision disabled, every cell of the corps' grid is set to 1.
			if(corps == ownCorps)
			{
				for(int h = 0; h < m_PlayerVisibleMapArray.Length; h++) 
				{
					for(int w = 0; w < m_PlayerVisibleMapArray[h].Length; w++) 
					{
						m_PlayerVisibleMapArray[h][w] = 1;
					}
				}
			}
			else
			{
				for(int h = 0; h < m_EnemyVisibleMapArray.Length; h++) 
				{
					for(int w = 0; w < m_EnemyVisibleMapArray[h].Length; w++) 
					{
						m_EnemyVisibleMapArray[h][w] = 1;
					}
				}
			}
		}

		// Visibleマップの可視化
		if (dispEnemyMap)
		{
			// 敵軍から見たVisibleマップを可視化
			DispVisibleArea(corps == ownCorps ? m_PlayerVisibleMapArray : m_EnemyVisibleMapArray, corps);
		}
		else
		{
			// Without dispEnemyMap, only an update for the own corps repaints the map, so updating
			// the enemy's grid changes data but not the display.
			if(corps == ownCorps)
			{
				// 自軍から見たVisibleマップを可視化
				DispVisibleArea(m_PlayerVisibleMapArray, corps);
			}
		}
	}

	/// <summary>
	/// Visibleマップを可視化
	/// </summary>
	/// <param name="visibleMapArray">可視化するVisibleMapArray.</param>
	private void DispVisibleArea(int[][] visibleMapArray, BattleUtil.eCorps corps)
	{
		if(visibleMapArray == null) return;
		
		// Unseen tiles are darkened to 0.2 gray and seen tiles are set to white; this overwrites
		// any sprite color set by SetColorToAreaMapChip.
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				if(target) 
				{
					if(visibleMapArray[w][h] == -1) {
						target.m_Sprite.color = new Color(0.2f,0.2f,0.2f);
					}
					else{
						target.m_Sprite.color = Color.white;
					}
				}
			}
		}
		
		foreach(BattleUnit u in m_unitManager.unitList)//自軍が存在する領域を見える(通常)領域に
		{
			if(u.isDead){continue;}
			// A unit counts as seen when any of its in-bounds footprint cells is visible, so a
			// large unit needs only one visible cell.
			bool isHighlight = false;
			for(int i = 0; i < u.GetSize().x; ++i)
			{
				for(int j = 0;j < u.GetSize().y; ++j)
				{
					int x = (int)u.GetGridPos().x + i;
					int y = (int)u.GetGridPos().y + j;
					if (x < 0 || y < 0 || x >= (int)BattleMapData.instance.mapWidth || y >= (int)BattleMapData.instance.mapHeight) {
						continue;
					}
					if (visibleMapArray [x][y] >= 0) {
						isHighlight = true;
						break;
					}
				}
				if (isHighlight) {
					break;
				}
			}

			if (isHighlight) {
				// Seen units are brightened only when they are not in ambush and have not entered
				// action or move; other seen units keep their current display.
				if (u.GetStatusChange ().ambush == 0 && !u.enteredAction && !u.enteredMove) {
					// マップに写って表示されている時は明るく表示
					u.SetUnitDisp (BattleUnit.eUnitDisp.Normal);
					m_iconManager.SetAlpha (u, 1f);
				}
			} else {
				// マップに写っていない時は薄暗く表示
				u.SetUnitDisp (BattleUnit.eUnitDisp.UnDisp);
				m_iconManager.SetAlpha (u, 0f);
			}
		}
		
	}

	/// <summary>
	/// 指定座標が可視マップならtrue
	/// </summary>
	/// <param name="pos">gridの位置</param>
	public bool IsVisibleMap(Vector2 pos, BattleUtil.eCorps corps)
	{
		// When either grid has not been created or vision is disabled, every position reports as
		// visible.
		if(m_PlayerVisibleMapArray == null || m_EnemyVisibleMapArray == null ||
			BattleEntryInfo.regulation.environment != 1) return true;

		bool result = false;
		int posX = (int)pos.x;
		int posY = (int)pos.y;
		
		// Negative coordinates are logged and report as not visible instead of indexing the grid.
		if(posX < 0 || posY < 0)
		{
			Debug.Log("IsVisibleMap pos minus.");
			return result;
		}

		// The own corps reads the player grid, and any other corps value reads the enemy grid.
		if(corps == ownCorps)
		{
			if(m_PlayerVisibleMapArray[posX][posY] >= 0)
			{
				result = true;
			}
		}
		else
		{
			if(m_EnemyVisibleMapArray[posX][posY] >= 0)
			{
				result = true;
			}
		}
		return result;
	}

	private void DispBuildRange()
	{
		DispBuildRange(GetCurrentUnit());
	}

	private void DispBuildRange(BattleUnit unit)
	{
		if(unit == null) return;
		
		int gridX = (int)unit.GetGridPos().x;
		int gridY = (int)unit.GetGridPos().y;
		
		int id = 0;
		// Spawns the building with object id 0 on the unit's current cell as a preview through
		// PreBuild. The instance is kept in m_buildingObject until HideBuildRange commits or
		// discards it.
		m_buildingObject = m_GridManager.m_ObjectBuilder.CreateObject(id).GetComponent<BattleBuildingObject>();
		if(null == m_buildingObject){return;}
		m_buildingObject.SetGridPos(new Vector2(gridX, gridY));
		m_buildingObject.PreBuild();
		
		// Updates the unit's members once the preview building has been placed.
		unit.CallUpMembers();
	}
	
	private void HideBuildRange()
	{
		HideBuildRange(false);
	}
	private void HideBuildRange(bool regist)
	{
		// The null guard makes repeated hide calls harmless once the preview has been committed or
		// destroyed.
		if(m_buildingObject == null) return;
		
		if(regist)
		{
			// レジスト
			BuildTower(GetCurrentUnit(), m_buildingObject);
		}
		else
		{
			// レジストはしない
			m_buildingObject.UpdateMapChip(false);
			Destroy(m_buildingObject.gameObject);
		}
		
		// Cleared on both paths, so a later DispBuildRange starts from a new preview.
		m_buildingObject = null;
	}

	public bool IsExistMapChipOverride()
	{
		bool ret = false;
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				// Returns on the first tile whose override sprite object is active; a map with
				// none returns false after a full scan.
				if(target && target.m_spriteOverride.gameObject.activeSelf)
				{
					ret = true;
					return ret;
				}
			}
		}

		return ret;
	}

	private void DispSkillInfoWindow(float offset_x, string skillName, string skillExplain, int actTurn)
	{
		// An actTurn of 0 marks the skill as usable now; any other value is passed through as the
		// turn count.
		bool actFlag = (actTurn == 0)? true : false;
		m_SkillInfoWindow.UpdateInfo(offset_x, actFlag, skillName, skillExplain, actTurn);
		m_SkillInfoWindow.Open();
		// The log window is hidden while the skill info window is open; HideSkillInfoWindow shows
		// it again.
		m_logWindow.DispOff();
	}

	private void HideSkillInfoWindow(bool dispIcon = true)
	{
		// The skill area is cleared only when the window is showing an actionable skill, since
		// only then was the area drawn.
		if(m_SkillInfoWindow.disp && m_SkillInfoWindow.Act)
		{
			HideSkillArea(dispIcon);
		}
		m_SkillInfoWindow.Close();
		// The disp flag is read after Close, so the log returns only if the window still reports
		// itself displayed at that point, and only in normal play.
		if(replayMode == eReplayMode.Normal && m_SkillInfoWindow.disp)
		{
			m_logWindow.DispOn();
		}
	}


	public void DispTurnUI()
	{
		// With the UI fully hidden, only the right button group (plus the left group during
		// replay) is tweened, and the status and other buttons stay hidden.
		if(hiddenUIMode == ehiddenUIType.All)
		{
			// UIを非表示にしてる状態でないと動かないので
			PlayTween(m_rightButtons2, false, TWGRP_R_Buttons2);
			if(replayMode != eReplayMode.Normal)
			{
				PlayTween(m_leftButtons2, false, TWGRP_L_Buttons2);
			}
		}
		else
		{
			// The tween flag values for each group are the opposite of those HideTurnUI uses for
			// the same group.
			if(m_leftButtons2.activeInHierarchy && replayMode != eReplayMode.Normal)
			{
				PlayTween(m_leftButtons2, false, TWGRP_L_Buttons2);
			}

			m_battleStatus.gameObject.SetActive(true);
			PlayTween(m_battleStatus.gameObject, true, TWGRP_BattleStatus);
			if(replayMode == eReplayMode.Normal)
			{
				if(m_rightButtons3.activeInHierarchy)
				{
					PlayTween(m_rightButtons3, false, 180);
				}
				
				// The update button appears in online entries against other players only on the
				// local player's turn.
				if (BattleEntryInfo.isEntry && !BattleEntryInfo.vsCPU)
				{
					if (isMyTurn)
					{
						this.m_buttonUpdate.gameObject.SetActive(true);
					}
					else
					{
						this.m_buttonUpdate.gameObject.SetActive(false);
					}
				}

				m_logWindow.DispOn();
				m_playerListWindow.DispOn();
				
				m_leftButtons.SetActive(true);
				m_rightButtons2.SetActive(true);

				if(m_rightButtons.activeInHierarchy)
				{
					PlayTween(m_rightButtons, false, TWGRP_R_Buttons);
					// Replay becomes available from turn 2 on; turnCount 1 leaves it disabled.
					m_buttonReplay.isEnabled = (turnCount > 1);
				}
				PlayTween(m_leftButtons, false, TWGRP_L_Buttons);
				PlayTween(m_rightButtons2, false, TWGRP_R_Buttons2);

				// This condition equals "not (vs CPU with player AI on)", so the bottom buttons
				// are tweened unless the AI is playing for the player. They are activated either
				// way.
				if (BattleEntryInfo.vsCPU && !m_enablePlayerAI || !BattleEntryInfo.vsCPU)
				{
					PlayTween (m_bottomButtons, false, TWGRP_D_Buttons);
				}
				m_bottomButtons.SetActive(true);
				
				DispUpdateButton();
			}
		}
	}

	public void HideTurnUI(bool isHideStatus, bool isDispOffLogWindow, bool isHideBottomButtons = true)
	{
		// The log and player list windows are always closed; the log is also switched off only
		// when isDispOffLogWindow is set.
		m_logWindow.Close(false);
		m_playerListWindow.Close(false);
		m_playerListWindow.DispOff();
		if(isDispOffLogWindow)
		{
			m_logWindow.DispOff();
		}

		if(m_rightButtons3.activeInHierarchy)
		{
			PlayTween(m_rightButtons3, true, 180);
		}

		// The left secondary buttons are tweened away only when the status is being hidden and
		// turn 1 has passed.
		if(m_leftButtons2.activeInHierarchy && isHideStatus && m_turnCount > 1)
		{
			PlayTween(m_leftButtons2, true, TWGRP_L_Buttons2);
		}
		if(m_rightButtons.activeInHierarchy)
		{
			PlayTween(m_rightButtons, true, TWGRP_R_Buttons);
		}
		if(watchingMode == false)
		{
			this.m_buttonUpdate.gameObject.SetActive(false);
		}
		// A spectator in an unfinished battle keeps the left buttons and the update button. In
		// every other case both are hidden.
		if(watchingMode == true && !isFinished)
		{
			PlayTween(m_leftButtons, false, TWGRP_L_Buttons);
			DispUpdateButton();
		}
		else
		{
			PlayTween(m_leftButtons, true, TWGRP_L_Buttons);
			HideUpdateButton();
		}
		PlayTween(m_rightButtons2, true, TWGRP_R_Buttons2);

		// When the player AI is on, the bottom buttons are left as they are.
		if (isHideBottomButtons && !m_enablePlayerAI)
		{
			PlayTween (m_bottomButtons, true, TWGRP_D_Buttons);
		}

		if(isHideStatus)
		{
			PlayTween(m_battleStatus.gameObject, false, TWGRP_BattleStatus);
		}
		else
		{
			// カード使用中にUI表示させた時に戦場ステータスウィンドウ位置調整用
			if(m_battleStatus.transform.localPosition.y > 0f && hiddenUIMode == ehiddenUIType.None)
			{
				m_battleStatus.gameObject.SetActive(true);
				PlayTween(m_battleStatus.gameObject, true, TWGRP_BattleStatus);
			}
		}
		
		CommonBlackBoardController.Instance.Hide();
	}

	private void OpenReplayButtons()
	{
		// Replay window controls are opened and closed only in normal play, not during a replay.
		if(replayMode == eReplayMode.Normal)
		{
			m_replayWindow.OpenBottomButton();
			m_replayWindow.OpenContentsWindow();
		}
	}

	private void CloseReplayButtons()
	{
		if(replayMode == eReplayMode.Normal)
		{
			m_replayWindow.CloseBottomButton();
			m_replayWindow.CloseContentsWindow();
		}
	}


	/// <summary>
	/// Calls CallUpMembers on every unit in list order, whatever its state.
	/// </summary>
	private void CallUpMembersAll()
	{
		for(int i = 0; i < m_unitManager.unitList.Count; ++i)
		{
			m_unitManager.unitList[i].CallUpMembers();
		}
	}

	private void CallUpImmediateAll()
	{
		for(int i = 0; i < m_unitManager.unitList.Count; ++i)
		{
			// 移動中のユニットは現在位置が未更新なので行わない
			if(m_unitManager.unitList[i].GetState() == BattleUnit.eState.Move) continue;

			m_unitManager.unitList[i].CallUpImmediate();
		}
	}

	public void OnClickReturnToCastle()
	{
		// 通信中は遷移を防ぐ
		if(GameServer.IsCalcRequest()) return;

		// 確認ウィンドウオープン待ち、または表示中
		if(m_waitConfirmProc || CommonBlackBoardController.Instance.isDisplayed) return;

		// Against the CPU the exit confirmation is pushed as a new proc; otherwise the
		// return-to-castle confirmation is inserted at the current proc index.
		if(BattleEntryInfo.vsCPU)
		{
			PushProc(new PROC_ConfirmExitCPU());
		}
		else
		{
			PushProcInsert(m_currentProcIndex, 0, new PROC_ConfirmReturnToCastle());
		}

		// While this flag is set, the early return above ignores further taps, so only one
		// confirmation is queued.
		m_waitConfirmProc = true;
	}

	/// <summary>
	/// Resets every tile's tint to normal without touching unit icons, markers or cached range
	/// grids.
	/// </summary>
	private void OnClickCloseButton()
	{
		for(int h = 0; h < BattleMapData.instance.mapHeight; h++)
		{
			for(int w = 0; w < BattleMapData.instance.mapWidth; w++)
			{
				BattleObject target = m_MapChipManager.Get(w , h);
				if(target) {
					target.SetAreaNormal(false);
				}
			}
		}
	}
}
