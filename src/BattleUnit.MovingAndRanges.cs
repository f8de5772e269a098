/*
 * Moves a grid battle unit along a route and builds the per-cell maps for its movement, attack,
 * skill and visibility ranges. A move starts from a destination or from given tracks, which become
 * turning points in m_routeArray. These points drive the commander tween, the sub-units, the turn
 * callback and a per-cell copy. The logical grid position jumps to the end at once, while the
 * pre-move cell and facing are kept for CancelMoving to restore; SkipMoving instead finishes the
 * move at once. Range maps are jagged int arrays indexed [x][y] over the map size, with -1 marking
 * an excluded cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleUnit : GridableObject
{
	/// <summary>
	/// Compresses a route into its turning points: when the last two kept points and the next one
	/// share an x or a y, the last kept point is replaced by the new one instead of appending.
	/// Example: [(0,0),(0,1),(0,2),(1,2)] becomes [(0,0),(0,2),(1,2)]. The test starts at input
	/// index 2, so the first two inputs are appended unconditionally, though the second can still
	/// be overwritten by later points.
	/// </summary>
	private Vector2[] OptimizePosArray(Vector2[] posArray)
	{
		List<Vector2> list = new List<Vector2>();
		// With fewer than two points the unit's own grid position goes in front, so a one-point
		// input becomes a two-point route from here and an empty input returns just the current
		// position.
		if (posArray.Length < 2)
		{
			list.Add(this.m_GridPos);
		}
		for (int i = 0; i < posArray.Length; i++)
		{
			Vector2 item = posArray[i];
			if (i > 1)
			{
				if ((item.x == list[list.Count - 2].x && list[list.Count - 1].x == list[list.Count - 2].x) || (item.y == list[list.Count - 2].y && list[list.Count - 1].y == list[list.Count - 2].y))
				{
					list[list.Count - 1] = item;
				}
				else
				{
					list.Add(item);
				}
			}
			else
			{
				list.Add(item);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Finds a route to destGridPos, returns it through tracks as integer cells, and walks it cell
	/// by cell looking for the first unit of another corps on the way. On a hit it stores the
	/// stopping data through SetCollideInvisibleEnemyInfo and returns true, otherwise false.
	/// m_routeArray keeps the raw, uncompressed route either way.
	/// </summary>
	public bool IsCollideInvisibleEnemyToDestGrid(Vector2 destGridPos, ref RDHTypes.TrackData[] tracks)
	{
		bool result = false;
		BattleUnit battleUnit = null;
		BattleMainManager instance = BattleMainManager.Instance;
		this.m_routeArray = this.m_AI.FindRoute(destGridPos);
		tracks = new RDHTypes.TrackData[this.m_routeArray.Length];
		for (int i = 0; i < this.m_routeArray.Length; i++)
		{
			tracks[i] = new RDHTypes.TrackData();
			tracks[i].x = (int)this.m_routeArray[i].x;
			tracks[i].y = (int)this.m_routeArray[i].y;
		}
		// Each segment from route[j-1] to route[j] is stepped along one axis, with x checked
		// before y. Step 0 tests the segment's own start cell, and the loop ends once the step
		// passes route[j]. Example: (2,3)->(5,3) tests (2,3),(3,3),(4,3),(5,3) in that order.
		for (int j = 1; j < this.m_routeArray.Length; j++)
		{
			int step = 0;
			for (;;)
			{
				int checkX = (int)this.m_routeArray[j - 1].x;
				int checkY = (int)this.m_routeArray[j - 1].y;
				// The direction names the way of travel: x up is eRT, x down eLB, y up eLT, y down
				// eRB; SetCollideInvisibleEnemyInfo turns it into the cell to stop in.
				GridableObject.eDirection moveDir = GridableObject.eDirection.eLB;
				if (this.m_routeArray[j].x > this.m_routeArray[j - 1].x)
				{
					moveDir = GridableObject.eDirection.eRT;
					checkX += step;
					if (checkX > (int)this.m_routeArray[j].x)
					{
						break;
					}
				}
				else if (this.m_routeArray[j].x < this.m_routeArray[j - 1].x)
				{
					moveDir = GridableObject.eDirection.eLB;
					checkX -= step;
					if (checkX < (int)this.m_routeArray[j].x)
					{
						break;
					}
				}
				else if (this.m_routeArray[j].y > this.m_routeArray[j - 1].y)
				{
					moveDir = GridableObject.eDirection.eLT;
					checkY += step;
					if (checkY > (int)this.m_routeArray[j].y)
					{
						break;
					}
				}
				else if (this.m_routeArray[j].y < this.m_routeArray[j - 1].y)
				{
					moveDir = GridableObject.eDirection.eRB;
					checkY -= step;
					if (checkY < (int)this.m_routeArray[j].y)
					{
						break;
					}
				}
				// The unit's own uniqueID goes with the lookup. Same-corps units found are
				// discarded next, so only a unit of another corps counts as a collision.
				battleUnit = instance.GetUnitByGridPos(new Vector2((float)checkX, (float)checkY), this.uniqueID, false);
				if (battleUnit != null && battleUnit.corps == this.corps)
				{
					battleUnit = null;
				}
				if (battleUnit != null)
				{
					// j is the index of the route point the unit was heading to when the collision
					// was found.
					this.SetCollideInvisibleEnemyInfo(battleUnit, moveDir, j);
					result = true;
					break;
				}
				step++;
			}
			// Stops at the first collision, so later segments are not examined.
			if (result)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Records the hit unit and rebuilds m_currentAction.tracks from the full raw route. It then
	/// picks the cell one step back from the hit unit, against the travel direction, and hands it
	/// to SearchEmptyPos; the result and nextIdx go to CreateTracksToStopPos. Example: moving +x
	/// (eRT) into a unit at (5,3) gives the candidate (4,3).
	/// </summary>
	private void SetCollideInvisibleEnemyInfo(BattleUnit unit, GridableObject.eDirection dir, int nextIdx)
	{
		this.m_hitEnemy = unit;
		Vector2 gridPos = this.m_hitEnemy.GetGridPos();
		Vector2 offset = Vector2.zero;
		this.m_currentAction.tracks = new RDHTypes.TrackData[this.m_routeArray.Length];
		for (int i = 0; i < this.m_routeArray.Length; i++)
		{
			this.m_currentAction.tracks[i] = new RDHTypes.TrackData();
			this.m_currentAction.tracks[i].x = (int)this.m_routeArray[i].x;
			this.m_currentAction.tracks[i].y = (int)this.m_routeArray[i].y;
		}
		switch (dir)
		{
		case GridableObject.eDirection.eLB:
			offset += new Vector2(1f, 0f);
			break;
		case GridableObject.eDirection.eLT:
			offset += new Vector2(0f, -1f);
			break;
		case GridableObject.eDirection.eRB:
			offset += new Vector2(0f, 1f);
			break;
		case GridableObject.eDirection.eRT:
			offset += new Vector2(-1f, 0f);
			break;
		}
		Vector2 stopPos = this.SearchEmptyPos(gridPos + offset);
		this.CreateTracksToStopPos(stopPos, nextIdx);
	}

	/// <summary>
	/// Starts a move to destGridPos. The found route is compressed by TweenGridMove's own
	/// OptimizePosArray, not this class's, and the tracks are written from the compressed points,
	/// so tracks and m_routeArray match one to one.
	/// </summary>
	public void BeginMoving(Vector2 destGridPos)
	{
		this.m_routeArray = this.m_AI.FindRoute(destGridPos);
		this.m_routeArray = TweenGridMove.OptimizePosArray(this.m_routeArray);
		this.m_currentAction.tracks = new RDHTypes.TrackData[this.m_routeArray.Length];
		for (int i = 0; i < this.m_routeArray.Length; i++)
		{
			this.m_currentAction.tracks[i] = new RDHTypes.TrackData();
			this.m_currentAction.tracks[i].x = (int)this.m_routeArray[i].x;
			this.m_currentAction.tracks[i].y = (int)this.m_routeArray[i].y;
		}
		this.BeginMoving();
	}

	/// <summary>
	/// Starts a move along tracks given by the caller. That array itself becomes the current
	/// action's tracks, uncompressed, while m_routeArray gets this class's compressed copy. A
	/// single track therefore becomes a route from the current grid position to that cell.
	/// </summary>
	public void BeginMoving(RDHTypes.TrackData[] tracks)
	{
		this.m_currentAction.tracks = tracks;
		this.m_routeArray = new Vector2[tracks.Length];
		for (int i = 0; i < tracks.Length; i++)
		{
			this.m_routeArray[i].x = (float)tracks[i].x;
			this.m_routeArray[i].y = (float)tracks[i].y;
		}
		this.m_routeArray = this.OptimizePosArray(this.m_routeArray);
		this.BeginMoving();
	}

	/// <summary>
	/// Shared start of both public overloads. It needs m_routeArray to hold at least two points,
	/// since the first turn reads index 1 and the end cell reads the last index.
	/// </summary>
	private void BeginMoving()
	{
		// These saved values are what CancelMoving restores, because the logical grid position is
		// moved to the destination further down before the tween has run.
		this.m_gridPosBeforeMove = this.m_GridPos;
		this.m_directionBeforeMove = this.m_Direction;
		this.m_state = BattleUnit.eState.Move;
		BattleGridManager gridManager = BattleMainManager.Instance.GetGridManager();
		// An enemy-corps unit that starts in a cell hidden from the player's corps and whose next
		// cell is visible is switched to the black display mode as it begins moving.
		if (this.corps != BattleMainManager.Instance.ownCorps && !BattleMainManager.Instance.IsVisibleMap(this.m_gridPosBeforeMove, BattleMainManager.Instance.ownCorps) && BattleMainManager.Instance.IsVisibleMap(this.GetNextGridPos(), BattleMainManager.Instance.ownCorps))
		{
			this.SetUnitDisp(BattleUnit.eUnitDisp.Black, false, true);
		}
		// Speed per grid is divided by the offset transform's x scale: a scale of 1 gives 2, a
		// scale of 2 gives 1.
		this.m_commanderTweenMove.SetMoveSpeedPerGrid(2f / this.m_offsetTrans.localScale.x);
		// Formation slot 0 is the commander's. The tween's return value becomes the commander's
		// local position, and cbChangeOfDirection is handed over as its turn callback.
		this.m_commanderObj.transform.localPosition = this.m_commanderTweenMove.SetGridPosArray(this.m_routeArray, gridManager, this.GetFormationAllDir(this.enableMembersCount, this.m_deploymentType, 0), this.m_offsetTrans, new TweenGridMove.TurnCallback(this.cbChangeOfDirection));
		this.m_commanderTweenMove.Play();
		this.m_currentAction.act = new RDHTypes.ActData();
		this.m_currentAction.act.act = 0;
		// Faces the first segment and starts the move animation right away rather than waiting on
		// the tween's callback.
		this.cbChangeOfDirection(1);
		BattleSubUnit[] subUnits = this.m_subUnits;
		// num counts every non-null slot, active or not, so a member keeps the same formation slot
		// whether or not earlier members are active.
		int num = 0;
		for (int i = 0; i < subUnits.Length; i++)
		{
			BattleSubUnit battleSubUnit = subUnits[i];
			if (battleSubUnit != null)
			{
				num++;
			}
			if (battleSubUnit != null && battleSubUnit.gameObject.activeInHierarchy)
			{
				// Formation slot 0 belongs to the commander, so the nth filled member slot uses slot n.
				battleSubUnit.BeginMoving(this.m_moveRoot, this.m_routeArray, this.GetFormationAllDir(this.enableMembersCount, this.m_deploymentType, num), this.m_offsetTrans);
			}
		}
		float depht = 64f;
		ABVersionParam.Element element = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00003_001);
		int version = element.m_Version;
		// Sand dust is created only when the unit list has at most 30 units, no effect is held (0
		// means none), the destination is visible to the player's corps and the unit's ambush
		// value is 0.
		if (BattleMainManager.Instance.GetUnitManager().unitList.Count <= 30 && this.m_effHandleSandDust == 0u && BattleMainManager.Instance.IsVisibleMap(this.m_routeArray[this.m_routeArray.Length - 1], BattleMainManager.Instance.ownCorps) && this.m_statusChange.ambush == 0)
		{
			this.m_effHandleSandDust = EffectManagerEx.Instance.Create(element.m_FileName, version, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, Vector3.zero, true, true, new object[]
			{
				this,
				BattleMainManager.Instance.m_battleEffectRoot,
				depht,
				3f,
				0f
			});
		}
		// Cavalry and gun cavalry use the MOVE loop and its array; all other jobs use MOVE2. Each
		// start pushes one loop handle while fewer than Length - 1 slots are in use, and
		// CancelMoving and SkipMoving pop and stop the most recent one.
		if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
		{
			if (this.m_moveCount < this.m_moveSEs.Length - 1)
			{
				this.m_moveSEs[this.m_moveCount++] = SoundManager.Instance.PlaySeLoop(SoundManager.eSE.MOVE, 1f, 1f);
			}
		}
		else if (this.m_move2Count < this.m_moveSEs2.Length - 1)
		{
			this.m_moveSEs2[this.m_move2Count++] = SoundManager.Instance.PlaySeLoop(SoundManager.eSE.MOVE2, 1f, 1f);
		}
		// The grid position is set to the last route point now, while the commander is still
		// animating; m_gridPosBeforeMove keeps the origin.
		this.SetGridPos(this.m_routeArray[this.m_routeArray.Length - 1]);
		// The per-cell route and its index are rebuilt for the new route.
		this.CreateDetailRoute();
		this.m_currentRouteIndex = 0;
	}

	/// <summary>
	/// Expands m_routeArray into one entry per cell in m_routeDetailArray. For each segment, the
	/// start cell and the cells up to but not including the next point are added. That next point
	/// comes from the following iteration or, for the last point, from the final else. Example:
	/// [(0,0),(3,0),(3,1)] gives (0,0),(1,0),(2,0),(3,0),(3,1).
	/// </summary>
	private void CreateDetailRoute()
	{
		List<Vector2> list = new List<Vector2>();
		for (int i = 0; i < this.m_routeArray.Length; i++)
		{
			if (i + 1 < this.m_routeArray.Length)
			{
				// A segment of length 1 on either axis adds only its start point; the paired Abs
				// tests are the same check written both ways round.
				if (Mathf.Abs(this.m_routeArray[i].x - this.m_routeArray[i + 1].x) == 1f || Mathf.Abs(this.m_routeArray[i + 1].x - this.m_routeArray[i].x) == 1f || Mathf.Abs(this.m_routeArray[i].y - this.m_routeArray[i + 1].y) == 1f || Mathf.Abs(this.m_routeArray[i + 1].y - this.m_routeArray[i].y) == 1f)
				{
					list.Add(new Vector2(this.m_routeArray[i].x, this.m_routeArray[i].y));
				}
				else
				{
					// If two consecutive points are equal, none of these branches runs and the
					// first of them is not added.
					int distance = 0;
					if (this.m_routeArray[i + 1].x > this.m_routeArray[i].x)
					{
						distance = Mathf.Abs((int)(this.m_routeArray[i + 1].x - this.m_routeArray[i].x));
						for (int j = 0; j < distance; j++)
						{
							list.Add(new Vector2(this.m_routeArray[i].x + (float)j, this.m_routeArray[i].y));
						}
					}
					else if (this.m_routeArray[i + 1].x < this.m_routeArray[i].x)
					{
						distance = Mathf.Abs((int)(this.m_routeArray[i + 1].x - this.m_routeArray[i].x));
						for (int k = 0; k < distance; k++)
						{
							list.Add(new Vector2(this.m_routeArray[i].x - (float)k, this.m_routeArray[i].y));
						}
					}
					else if (this.m_routeArray[i + 1].y > this.m_routeArray[i].y)
					{
						distance = Mathf.Abs((int)(this.m_routeArray[i + 1].y - this.m_routeArray[i].y));
						for (int l = 0; l < distance; l++)
						{
							list.Add(new Vector2(this.m_routeArray[i].x, this.m_routeArray[i].y + (float)l));
						}
					}
					else if (this.m_routeArray[i + 1].y < this.m_routeArray[i].y)
					{
						distance = Mathf.Abs((int)(this.m_routeArray[i + 1].y - this.m_routeArray[i].y));
						for (int m = 0; m < distance; m++)
						{
							list.Add(new Vector2(this.m_routeArray[i].x, this.m_routeArray[i].y - (float)m));
						}
					}
				}
			}
			else
			{
				list.Add(new Vector2(this.m_routeArray[i].x, this.m_routeArray[i].y));
			}
		}
		// An empty route leaves the previous m_routeDetailArray in place.
		if (list.Count > 0)
		{
			this.m_routeDetailArray = list.ToArray();
		}
	}

	/// <summary>
	/// Sets the origin that CancelMoving returns to, and resets the current action's tracks to a
	/// single entry at the current grid cell.
	/// </summary>
	public void SetBeforePos(Vector2 pos)
	{
		this.m_gridPosBeforeMove = pos;
		this.m_currentAction.tracks = new RDHTypes.TrackData[1];
		for (int i = 0; i < 1; i++)
		{
			this.m_currentAction.tracks[i] = new RDHTypes.TrackData();
			this.m_currentAction.tracks[i].x = (int)this.GetGridPos().x;
			this.m_currentAction.tracks[i].y = (int)this.GetGridPos().y;
		}
	}

	/// <summary>
	/// Only Normal units are handled. The sand dust and one move sound loop are released first,
	/// even for a move already entered. If enteredMove is set it returns there; otherwise the unit
	/// goes back to its origin and idles.
	/// </summary>
	public void CancelMoving()
	{
		if (this.UnitType != BattleUnit.eUnitType.Normal)
		{
			return;
		}
		if (this.m_effHandleSandDust > 0u)
		{
			EffectManagerEx.Instance.Delete(this.m_effHandleSandDust);
			this.m_effHandleSandDust = 0u;
		}
		if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
		{
			if (this.m_moveCount > 0)
			{
				this.m_moveCount--;
				if (this.m_moveCount < this.m_moveSEs.Length && this.m_moveSEs[this.m_moveCount] != null)
				{
					SoundManager.Instance.StopSeLoop(this.m_moveSEs[this.m_moveCount]);
					this.m_moveSEs[this.m_moveCount] = null;
				}
			}
		}
		else if (this.m_move2Count > 0)
		{
			this.m_move2Count--;
			if (this.m_move2Count < this.m_moveSEs2.Length && this.m_moveSEs2[this.m_move2Count] != null)
			{
				SoundManager.Instance.StopSeLoop(this.m_moveSEs2[this.m_move2Count]);
				this.m_moveSEs2[this.m_move2Count] = null;
			}
		}
		if (this.enteredMove)
		{
			return;
		}
		// The saved facing is restored only if the unit's grid cell differs from its origin.
		if (this.GetGridPosBeforeMove() != this.GetGridPos())
		{
			this.SetDirection(this.m_directionBeforeMove);
		}
		this.SetGridPos(this.GetGridPosBeforeMove());
		this.m_commanderTweenMove.Stop();
		this.m_state = BattleUnit.eState.Idle;
		this.m_2DAnimation.Play(BattleUnit.ANIM2DNAME_IDLE[(int)this.m_Direction], true);
		BattleSubUnit[] subUnits = this.m_subUnits;
		for (int i = 0; i < subUnits.Length; i++)
		{
			BattleSubUnit battleSubUnit = subUnits[i];
			if (!(battleSubUnit == null))
			{
				battleSubUnit.EndMoving();
			}
		}
		// Any pending position-change selection on the battle manager is cleared along with the
		// move.
		if (BattleMainManager.Instance.m_isSelectChangePosInBattleUnit)
		{
			BattleMainManager.Instance.m_isSelectChangePosInBattleUnit = false;
			BattleMainManager.Instance.m_selectChangePosInBattleUnit = null;
		}
		this.CallUpImmediate();
		this.SetUnitSpriteType((int)this.m_GridPos.x, (int)this.m_GridPos.y);
		// Clearing tracks leaves the current action with no movement.
		this.m_currentAction.tracks = null;
	}

	/// <summary>
	/// Ends a running move immediately. It returns false and does nothing unless the unit is in the
	/// Move state.
	/// </summary>
	public bool SkipMoving()
	{
		if (this.m_state != BattleUnit.eState.Move)
		{
			return false;
		}
		this.SetGridPos(this.GetNextGridPos());
		this.m_commanderTweenMove.Stop();
		// Facing comes from the last route segment, compared in background coordinates; a route of
		// one point keeps the current facing.
		if (this.m_routeArray != null && this.m_routeArray.Length > 1)
		{
			BattleGridManager gridManager = BattleMainManager.Instance.GetGridManager();
			Vector2 a = gridManager.GridPosToBGPos(this.m_routeArray[this.m_routeArray.Length - 1]);
			Vector2 b = gridManager.GridPosToBGPos(this.m_routeArray[this.m_routeArray.Length - 2]);
			Vector2 dir = a - b;
			this.SetDirection(GridManager.GetDirection(dir));
		}
		this.m_state = BattleUnit.eState.Idle;
		this.m_2DAnimation.Play(BattleUnit.ANIM2DNAME_IDLE[(int)this.m_Direction], true);
		this.SetUnitSpriteType((int)this.m_GridPos.x, (int)this.m_GridPos.y);
		// For an enemy-corps unit not drawn black, visibility is updated for its cell: hidden if
		// the player's corps can't see it, normal otherwise.
		if (this.corps != BattleMainManager.Instance.ownCorps && this.m_Sprite.color != Color.black)
		{
			if (!BattleMainManager.Instance.IsVisibleMap(this.m_GridPos, BattleMainManager.Instance.ownCorps))
			{
				this.SetUnitDisp(BattleUnit.eUnitDisp.UnDisp, true, true);
			}
			else
			{
				this.SetUnitDisp(BattleUnit.eUnitDisp.Normal, true, true);
			}
		}
		BattleSubUnit[] subUnits = this.m_subUnits;
		foreach (BattleSubUnit battleSubUnit in subUnits)
		{
			if (!(battleSubUnit == null))
			{
				battleSubUnit.EndMoving();
				battleSubUnit.SetUnitSpriteType((int)this.m_GridPos.x, (int)this.m_GridPos.y);
			}
		}
		this.RedeployMembers(true);
		if (this.m_effHandleSandDust > 0u)
		{
			EffectManagerEx.Instance.Delete(this.m_effHandleSandDust);
			this.m_effHandleSandDust = 0u;
		}
		// The dust effect and one sound loop handle are released as in CancelMoving, popping the
		// handle pushed when the move began.
		if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
		{
			if (this.m_moveCount > 0)
			{
				this.m_moveCount--;
				if (this.m_moveCount < this.m_moveSEs.Length && this.m_moveSEs[this.m_moveCount] != null)
				{
					SoundManager.Instance.StopSeLoop(this.m_moveSEs[this.m_moveCount]);
					this.m_moveSEs[this.m_moveCount] = null;
				}
			}
		}
		else if (this.m_move2Count > 0)
		{
			this.m_move2Count--;
			if (this.m_move2Count < this.m_moveSEs2.Length && this.m_moveSEs2[this.m_move2Count] != null)
			{
				SoundManager.Instance.StopSeLoop(this.m_moveSEs2[this.m_move2Count]);
				this.m_moveSEs2[this.m_move2Count] = null;
			}
		}
		this.m_currentRouteIndex = 0;
		return true;
	}

	/// <summary>
	/// A pending action is dropped only if it has not been entered yet.
	/// </summary>
	public void CancelAction()
	{
		if (this.enteredAction)
		{
			return;
		}
		this.m_currentAction.act = null;
	}

	/// <summary>
	/// Turn callback from the commander tween, also called directly with 1 by BeginMoving. It faces
	/// from route point nextIdx-1 to nextIdx, in background coordinates, and plays the move
	/// animation for that direction. nextIdx must be at least 1 and inside m_routeArray.
	/// </summary>
	public void cbChangeOfDirection(int nextIdx)
	{
		BattleGridManager gridManager = BattleMainManager.Instance.GetGridManager();
		Vector2 bgPos = gridManager.GridPosToBGPos(this.m_routeArray[nextIdx]);
		Vector2 from = gridManager.GridPosToBGPos(this.m_routeArray[nextIdx - 1]);
		Vector2 dir = bgPos - from;
		this.SetDirection(GridManager.GetDirection(dir));
		this.m_2DAnimation.Play(BattleUnit.ANIM2DNAME_MOVE[(int)this.m_Direction], true);
	}

	/// <summary>
	/// Overwrites any pending action with a new one at the unit's current grid cell; tracks are
	/// left as they are.
	/// </summary>
	public void BuildTower()
	{
		RDHTypes.ActData actData = new RDHTypes.ActData();
		actData.act = 3;
		actData.x = (int)this.GetGridPos().x;
		actData.y = (int)this.GetGridPos().y;
		this.m_currentAction.act = actData;
	}

	public BattleUnit.eState GetState()
	{
		return this.m_state;
	}

	/// <summary>
	/// Changes only the animation and state; position, tween and sub-units are not touched.
	/// </summary>
	public void StateToIdle()
	{
		this.m_2DAnimation.Play(BattleUnit.ANIM2DNAME_IDLE[(int)this.m_Direction], true);
		this.m_state = BattleUnit.eState.Idle;
	}

	/// <summary>
	/// Returns the cached movement map if there is one; otherwise it builds it with occupied cells
	/// masked as for a move.
	/// </summary>
	public int[][] GetMovableArea()
	{
		if (this.m_MovePowerMap != null)
		{
			return this.m_MovePowerMap;
		}
		return this.GetMovableArea(true, true);
	}

	/// <summary>
	/// With reset, this sets up the cost map and a power map filled with -1, and SearchMovableArea
	/// fills it from the unit's cell. m_PassibleMap is then copied from it, and occupied cells are
	/// masked. Without reset the stored map is returned as is, possibly null.
	/// </summary>
	public int[][] GetMovableArea(bool reset, bool movable)
	{
		if (reset)
		{
			this.SetupCostMap();
			this.SetupPowerMap();
			// Job parameters are looked up with the enemy factor for units outside the player's
			// corps and the player factor otherwise.
			int battleFactorID = (this.corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
			BattleJobParam.Element element = BattleJobParam.Get(this.m_jobType, battleFactorID);
			if (element != null)
			{
				int movement = element.m_defMovement;
				int maxMove = this.maxMove;
				// Mobility changes the default movement, and only then is the result clamped to
				// [MOVE_RANGE_MIN, maxMove]; with no mobility change the default is used
				// unclamped. Example: default 4, mobility +3, maxMove 6 gives 6.
				if (this.m_statusChange != null && this.m_statusChange.mobility != 0f)
				{
					movement += (int)this.m_statusChange.mobility;
					if (movement < BattleUtil.MOVE_RANGE_MIN)
					{
						movement = BattleUtil.MOVE_RANGE_MIN;
					}
					if (movement > maxMove)
					{
						movement = maxMove;
					}
				}
				this.SearchMovableArea((int)this.m_GridPos.x, (int)this.m_GridPos.y, movement);
			}
			else
			{
				// Without job parameters the search runs with 0 movement.
				this.SearchMovableArea((int)this.m_GridPos.x, (int)this.m_GridPos.y, 0);
			}
			// The passable copy is taken before occupied cells are written into m_MovePowerMap, so
			// the two differ only by the cells marked below.
			this.m_PassibleMap = new int[this.m_MovePowerMap.Length][];
			for (int i = 0; i < this.m_MovePowerMap.Length; i++)
			{
				this.m_PassibleMap[i] = new int[BattleMapData.instance.mapHeight];
				Array.Copy(this.m_MovePowerMap[i], this.m_PassibleMap[i], this.m_MovePowerMap[i].Length);
			}
			// Only Normal units mask cells. Every non-building object is treated as a BattleUnit,
			// and each living one's footprint cells inside the map are checked.
			if (this.m_UnitType == BattleUnit.eUnitType.Normal)
			{
				GridableObject[] objectArray = BattleMainManager.Instance.GetGridManager().GetObjectArray();
				foreach (GridableObject gridableObject in objectArray)
				{
					if (!(gridableObject is BattleBuildingObject))
					{
						BattleUnit battleUnit = gridableObject as BattleUnit;
						if (!battleUnit.isDead)
						{
							for (int k = 0; k < gridableObject.GetSize().x; k++)
							{
								for (int l = 0; l < gridableObject.GetSize().y; l++)
								{
									if ((int)gridableObject.GetGridPos().x + k < BattleMapData.instance.mapWidth)
									{
										if ((int)gridableObject.GetGridPos().y + l < BattleMapData.instance.mapHeight)
										{
											// In the passable map, a cell is blocked if it holds a
											// unit of another corps that this corps can see and
											// whose ambush value is 0.
											if (battleUnit.corps != this.corps && BattleMainManager.Instance.IsVisibleMap(battleUnit.GetGridPos(), this.corps) && battleUnit.GetStatusChange().ambush == 0)
											{
												this.m_PassibleMap[(int)gridableObject.GetGridPos().x + k][(int)gridableObject.GetGridPos().y + l] = -1;
											}
											Vector2 vector = new Vector2((float)k, (float)l);
											// In the movement map, any other unit's cell is
											// blocked unless it is a tower of this corps. Cells
											// that can't be seen, and units with ambush 1, are
											// skipped. With movable the cell's visibility is
											// judged for this unit's corps, otherwise for the
											// player's corps.
											if (movable)
											{
												if (!BattleMainManager.Instance.IsVisibleMap(battleUnit.GetGridPos() + vector, this.corps) || battleUnit.GetStatusChange().ambush == 1)
												{
												}
												else if (battleUnit.uniqueID != this.uniqueID)
												{
													if (battleUnit.UnitType != BattleUnit.eUnitType.Tower || battleUnit.corps != this.corps)
													{
														this.m_MovePowerMap[(int)gridableObject.GetGridPos().x + k][(int)gridableObject.GetGridPos().y + l] = -1;
													}
												}
											}
											else if (!BattleMainManager.Instance.IsVisibleMap(battleUnit.GetGridPos() + vector, BattleMainManager.Instance.ownCorps) || battleUnit.GetStatusChange().ambush == 1)
											{
											}
											else if (battleUnit.uniqueID != this.uniqueID)
											{
												if (battleUnit.UnitType != BattleUnit.eUnitType.Tower || battleUnit.corps != this.corps)
												{
													this.m_MovePowerMap[(int)gridableObject.GetGridPos().x + k][(int)gridableObject.GetGridPos().y + l] = -1;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return this.m_MovePowerMap;
	}

	/// <summary>
	/// Builds the movement maps through GetMovableArea when the passable map is missing.
	/// </summary>
	public int[][] GetPassibleArea()
	{
		if (this.m_PassibleMap == null)
		{
			this.GetMovableArea();
		}
		return this.m_PassibleMap;
	}

	public int[][] GetAttackRange()
	{
		return this.m_AttackRangeMap;
	}

	/// <summary>
	/// Marks with -1 in m_AttackRangeMap every footprint cell, inside the map, of each living
	/// same-corps unit that the player's corps can see and that has no ambush 1. Units of other
	/// corps pass the outer test but are not marked, because the inner test needs the same corps.
	/// </summary>
	private void SetExceptionAttackRange()
	{
		GridableObject[] objectArray = BattleMainManager.Instance.GetGridManager().GetObjectArray();
		foreach (GridableObject gridableObject in objectArray)
		{
			if (!(gridableObject is BattleBuildingObject))
			{
				BattleUnit battleUnit = gridableObject as BattleUnit;
				if (!battleUnit.isDeadTSafe)
				{
					if (battleUnit.corps != this.corps || (BattleMainManager.Instance.IsVisibleMap(battleUnit.GetGridPos(), BattleMainManager.Instance.ownCorps) && battleUnit.GetStatusChange().ambush != 1))
					{
						if (battleUnit.corps == this.corps)
						{
							for (int j = 0; j < gridableObject.GetSize().x; j++)
							{
								for (int k = 0; k < gridableObject.GetSize().y; k++)
								{
									if ((int)gridableObject.GetGridPos().x + j < BattleMapData.instance.mapWidth)
									{
										if ((int)gridableObject.GetGridPos().y + k < BattleMapData.instance.mapHeight)
										{
											this.m_AttackRangeMap[(int)gridableObject.GetGridPos().x + j][(int)gridableObject.GetGridPos().y + k] = -1;
										}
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
	/// Raises every non-negative value above range - 2 by one. Values equal to range - 2 are also
	/// raised, except in the columns basePos.x ± 2 and the rows basePos.y ± 2. Example: range 3,
	/// base (5,5): a 2 becomes 3, a 1 at (6,6) becomes 2, a 1 at (7,5) stays 1, and -1 cells are
	/// untouched.
	/// </summary>
	private void MergeAttackRange(Vector2 basePos, int range)
	{
		for (int i = 0; i < this.m_AttackRangeMap.Length; i++)
		{
			for (int j = 0; j < this.m_AttackRangeMap[i].Length; j++)
			{
				if (this.m_AttackRangeMap[i][j] >= 0)
				{
					int value = this.m_AttackRangeMap[i][j];
					if (value > range - 2)
					{
						value++;
					}
					else if (value == range - 2 && basePos.x + 2f != (float)i && basePos.x - 2f != (float)i && basePos.y + 2f != (float)j && basePos.y - 2f != (float)j)
					{
						value++;
					}
					this.m_AttackRangeMap[i][j] = value;
				}
			}
		}
	}

	/// <summary>
	/// With reset, rebuilds the attack map around the unit's own cell. Units with job parameters
	/// use the normal or in-tower range; otherwise a building with a positive range uses that. The
	/// own cell and same-corps cells are then excluded, and MergeAttackRange runs when attackRange
	/// is above 1.
	/// </summary>
	public int[][] GetAttackRange(bool reset)
	{
		if (reset)
		{
			this.SetupAttackRangeMap();
			int battleFactorID = (this.corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
			BattleJobParam.Element element = BattleJobParam.Get(this.m_jobType, battleFactorID);
			if (element != null)
			{
				bool inTower = BattleMainManager.Instance.GetGridManager().IsInTower(this.GetGridPos());
				int range = element.m_normalAttackRange;
				int maxAttackRange = this.maxAttackRange;
				if (inTower)
				{
					range = element.m_attackRangeInTower;
				}
				// The status range changes the base first. The result is capped at maxAttackRange
				// and then raised to ATTACK_RANGE_MIN, so the minimum wins if the two overlap.
				if (this.m_statusChange != null && this.m_statusChange.range != 0f)
				{
					range += (int)this.m_statusChange.range;
					if (range > maxAttackRange)
					{
						range = maxAttackRange;
					}
					if (range < BattleUtil.ATTACK_RANGE_MIN)
					{
						range = BattleUtil.ATTACK_RANGE_MIN;
					}
				}
				this.SearchAttackRange((int)this.m_GridPos.x, (int)this.m_GridPos.y, range, BattleUtil.eAttackType.Circle);
			}
			else if (this.BuildingElem != null && this.BuildingElem.m_Range > 0)
			{
				int buildingRange = this.BuildingElem.m_Range;
				// After a status change the building range is capped at 10, and any result of 0 or
				// less becomes 1. Example: range 2 with -3 gives -1, stored as 1.
				if (this.m_statusChange != null && this.m_statusChange.range != 0f)
				{
					buildingRange += (int)this.m_statusChange.range;
					if (buildingRange > 10)
					{
						buildingRange = 10;
					}
					else if (buildingRange <= 0)
					{
						buildingRange = 1;
					}
				}
				this.SearchAttackRange((int)this.m_GridPos.x, (int)this.m_GridPos.y, buildingRange, BattleUtil.eAttackType.Circle);
			}
			// If neither branch searched, the map stays as SetupAttackRangeMap left it apart from
			// these exclusions.
			this.m_AttackRangeMap[(int)this.m_GridPos.x][(int)this.m_GridPos.y] = -1;
			this.SetExceptionAttackRange();
			int attackRange = this.attackRange;
			if (attackRange > 1)
			{
				this.MergeAttackRange(this.m_GridPos, attackRange);
			}
		}
		return this.m_AttackRangeMap;
	}

	/// <summary>
	/// Same as GetAttackRange(bool), but searched and excluded around basePos. Whether the in-tower
	/// range applies is still decided from the unit's current grid cell.
	/// </summary>
	public int[][] GetAttackRange(bool reset, Vector2 basePos)
	{
		if (reset)
		{
			this.SetupAttackRangeMap();
			int battleFactorID = (this.corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
			BattleJobParam.Element element = BattleJobParam.Get(this.m_jobType, battleFactorID);
			if (element != null)
			{
				bool inTower = BattleMainManager.Instance.GetGridManager().IsInTower(this.GetGridPos());
				int range = element.m_normalAttackRange;
				int maxAttackRange = this.maxAttackRange;
				if (inTower)
				{
					range = element.m_attackRangeInTower;
				}
				if (this.m_statusChange != null && this.m_statusChange.range != 0f)
				{
					range += (int)this.m_statusChange.range;
					if (range > maxAttackRange)
					{
						range = maxAttackRange;
					}
					if (range < BattleUtil.ATTACK_RANGE_MIN)
					{
						range = BattleUtil.ATTACK_RANGE_MIN;
					}
				}
				this.SearchAttackRange((int)basePos.x, (int)basePos.y, range, BattleUtil.eAttackType.Circle);
			}
			else if (this.BuildingElem != null && this.BuildingElem.m_Range > 0)
			{
				int buildingRange = this.BuildingElem.m_Range;
				if (this.m_statusChange != null && this.m_statusChange.range != 0f)
				{
					buildingRange += (int)this.m_statusChange.range;
					if (buildingRange > 10)
					{
						buildingRange = 10;
					}
					else if (buildingRange <= 0)
					{
						buildingRange = 1;
					}
				}
				this.SearchAttackRange((int)basePos.x, (int)basePos.y, buildingRange, BattleUtil.eAttackType.Circle);
			}
			this.m_AttackRangeMap[(int)basePos.x][(int)basePos.y] = -1;
			this.SetExceptionAttackRange();
			int attackRange = this.attackRange;
			if (attackRange > 1)
			{
				this.MergeAttackRange(basePos, attackRange);
			}
		}
		return this.m_AttackRangeMap;
	}

	/// <summary>
	/// Union of the attack ranges from every moveArea cell with a value of 0 or more, searched into
	/// one map. Without job parameters a non-Normal unit uses its building range, and any other
	/// unit keeps 1. The status change is clamped as for units, without the building cap of 10, and
	/// no MergeAttackRange step is applied.
	/// </summary>
	public int[][] GetAllAttackRange(int[][] moveArea)
	{
		this.SetupAttackRangeMap();
		int range = 1;
		int maxAttackRange = this.maxAttackRange;
		int battleFactorID = (this.corps != BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.enemyFactorTypeID : BattleEntryInfo.playerFactorTypeID;
		BattleJobParam.Element element = BattleJobParam.Get(this.m_jobType, battleFactorID);
		bool inTower = BattleMainManager.Instance.GetGridManager().IsInTower(this.GetGridPos());
		if (element != null)
		{
			range = ((!inTower) ? element.m_normalAttackRange : element.m_attackRangeInTower);
		}
		else if (this.m_UnitType != BattleUnit.eUnitType.Normal)
		{
			range = this.m_buildingElem.m_Range;
		}
		if (this.m_statusChange != null && this.m_statusChange.range != 0f)
		{
			range += (int)this.m_statusChange.range;
			if (range > maxAttackRange)
			{
				range = maxAttackRange;
			}
			if (range < BattleUtil.ATTACK_RANGE_MIN)
			{
				range = BattleUtil.ATTACK_RANGE_MIN;
			}
		}
		for (int i = 0; i < BattleMapData.instance.mapHeight; i++)
		{
			for (int j = 0; j < BattleMapData.instance.mapWidth; j++)
			{
				// moveArea is indexed [x][y] like the other maps and must span the whole map.
				if (moveArea[j][i] >= 0)
				{
					this.SearchAttackRange(j, i, range, BattleUtil.eAttackType.Circle);
				}
			}
		}
		this.m_AttackRangeMap[(int)this.m_GridPos.x][(int)this.m_GridPos.y] = -1;
		this.SetExceptionAttackRange();
		return this.m_AttackRangeMap;
	}

	public int[][] GetSkillRange()
	{
		return this.m_SkillRangeMap;
	}

	/// <summary>
	/// With reset, rebuilds the skill range from the next grid position; for line-shaped area IDs
	/// that origin cell is excluded.
	/// </summary>
	public int[][] GetSkillRange(bool reset, int range, int areaID = 0)
	{
		if (reset)
		{
			this.SetupSkillRangeMap();
			this.SearchSkillRange((int)this.GetNextGridPos().x, (int)this.GetNextGridPos().y, range);
			if (areaID >= BattleSkillParam.SkillAreaLine_FirstID && areaID <= BattleSkillParam.SkillAreaLine_FinalID)
			{
				this.m_SkillRangeMap[(int)this.GetNextGridPos().x][(int)this.GetNextGridPos().y] = -1;
			}
		}
		return this.m_SkillRangeMap;
	}

	public int[][] GetSkillArea()
	{
		return this.m_SkillAreaMap;
	}

	/// <summary>
	/// With reset, keeps the first skill element seen in battleSkillParam and rebuilds the area
	/// around pos. It adds the special area when the area ID is not the all-range one and the
	/// special ID is nonzero.
	/// </summary>
	public int[][] GetSkillArea(bool reset, int areaID, Vector2 pos, BattleSkillParam.Element elem)
	{
		if (reset)
		{
			if (this.battleSkillParam == null)
			{
				this.battleSkillParam = elem;
			}
			this.SetupSkillAreaMap();
			this.SearchSkillArea((int)pos.x, (int)pos.y, areaID);
			if (elem.m_AreaID != BattleSkillParam.SkillAllRange_All && elem.m_SPAreaID != 0)
			{
				this.AddSPSkillArea((int)pos.x, (int)pos.y, elem);
			}
		}
		return this.m_SkillAreaMap;
	}

	/// <summary>
	/// Always rebuilds. A range inside the skill area range ID block is turned into a count
	/// starting at 1 and searched with SearchVisibleRange; any other value goes to
	/// SearchVisibleRange_rhomb as is. Example: SkillAreaRange_FirstID + 2 becomes 3.
	/// </summary>
	public int[][] GetVisibleRange(int x, int y, int range)
	{
		this.SetupVisibleRangeMap();
		if (range >= BattleSkillParam.SkillAreaRange_FirstID && range <= BattleSkillParam.SkillAreaRange_FinalID)
		{
			range = range + 1 - BattleSkillParam.SkillAreaRange_FirstID;
			this.SearchVisibleRange(x, y, range);
		}
		else
		{
			this.SearchVisibleRange_rhomb(x, y, range);
		}
		return this.m_VisibleRangeMap;
	}

	/// <summary>
	/// Builds the per-cell move cost for this job type from the map chips, stored negated. Cells
	/// under visible, living units of other corps without ambush 1 are then set to 0; only
	/// non-negative positions are checked there.
	/// </summary>
	private void SetupCostMap()
	{
		this.m_CostMap = new int[BattleMapData.instance.mapWidth][];
		for (int i = 0; i < this.m_CostMap.Length; i++)
		{
			this.m_CostMap[i] = new int[BattleMapData.instance.mapHeight];
			for (int j = 0; j < this.m_CostMap[i].Length; j++)
			{
				this.m_CostMap[i][j] = -BattleMapData.instance.GetChipCost((int)this.jobType, BattleMapData.instance.getMapData(i, j));
			}
		}
		GridableObject[] objectArray = BattleMainManager.Instance.GetGridManager().GetObjectArray();
		foreach (GridableObject gridableObject in objectArray)
		{
			if (!(gridableObject is BattleBuildingObject))
			{
				BattleUnit battleUnit2 = gridableObject as BattleUnit;
				if (battleUnit2.corps != this.corps)
				{
					if (!battleUnit2.isDead)
					{
						if (BattleMainManager.Instance.IsVisibleMap(battleUnit2.GetGridPos(), this.corps) && battleUnit2.GetStatusChange().ambush != 1)
						{
							for (int l = 0; l < gridableObject.GetSize().x; l++)
							{
								for (int m = 0; m < gridableObject.GetSize().y; m++)
								{
									if (gridableObject.GetGridPos().x >= 0f)
									{
										if (gridableObject.GetGridPos().y >= 0f)
										{
											this.m_CostMap[(int)gridableObject.GetGridPos().x + l][(int)gridableObject.GetGridPos().y + m] = 0;
										}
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
	/// Fills the movement map with -1 before SearchMovableArea runs; -1 is also the value
	/// GetMovableArea writes for blocked cells.
	/// </summary>
	private void SetupPowerMap()
	{
		this.m_MovePowerMap = new int[BattleMapData.instance.mapWidth][];
		for (int i = 0; i < this.m_MovePowerMap.Length; i++)
		{
			this.m_MovePowerMap[i] = new int[BattleMapData.instance.mapHeight];
			for (int j = 0; j < this.m_MovePowerMap[i].Length; j++)
			{
				this.m_MovePowerMap[i][j] = -1;
			}
		}
	}

	/// <summary>
	/// The skill range map starts at -1 in every cell, sized to the map's width and height.
	/// </summary>
	private void SetupSkillRangeMap()
	{
		this.m_SkillRangeMap = new int[BattleMapData.instance.mapWidth][];
		for (int i = 0; i < this.m_SkillRangeMap.Length; i++)
		{
			this.m_SkillRangeMap[i] = new int[BattleMapData.instance.mapHeight];
			for (int j = 0; j < this.m_SkillRangeMap[i].Length; j++)
			{
				this.m_SkillRangeMap[i][j] = -1;
			}
		}
	}

	/// <summary>
	/// The skill area map gets the same -1 fill, which GetSkillArea rebuilds before calling
	/// SearchSkillArea.
	/// </summary>
	private void SetupSkillAreaMap()
	{
		this.m_SkillAreaMap = new int[BattleMapData.instance.mapWidth][];
		for (int i = 0; i < this.m_SkillAreaMap.Length; i++)
		{
			this.m_SkillAreaMap[i] = new int[BattleMapData.instance.mapHeight];
			for (int j = 0; j < this.m_SkillAreaMap[i].Length; j++)
			{
				this.m_SkillAreaMap[i][j] = -1;
			}
		}
	}
}
