/*
 * Decides one turn for a battle unit on a grid map. It is either a normal unit choosing where to
 * move, whether to use its first skill and what to attack, or a tower choosing which units to
 * attack. Think runs BeforeThink, ThinkMain and AfterThink in that order. BeforeThink resets the
 * outputs and prepares path finding. ThinkMain ranks enemy candidates through FindTarget and picks
 * a target cell and destination. AfterThink turns those into a route, a skill request or an attack
 * on the unit's BattleUnit actions. The chosen cells live in fields shared by all three steps, and
 * setAIParam must run first because it creates the unit and path-finding references they all use.
 * At AI level 3 and above the enemy-turn attack also lowers HPinAI and sets DeadinAI on the
 * target, so later units thinking in the same turn see that predicted damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AI : MonoBehaviour {

	/// <summary>
	/// Output flags read after Think; BeforeThink clears all three, and AfterThink sets isMovable
	/// when a route exists, isAttackable when a target cell is in range, and useSkill when a skill
	/// request was issued.
	/// </summary>
	public bool isMovable { get; protected set; }
	public bool isAttackable { get; protected set; }
	public bool useSkill { get; protected set; }

	/// <summary>
	/// Created in setAIParam for this unit; ThinkMain queries it for free cells and AfterThink asks
	/// it for the route.
	/// </summary>
	protected PathFindingBattle m_pathFinding;
	protected BattleUnit m_unit;
	/// <summary>
	/// Grid cell the unit intends to end its move on; BeforeThink sets it to the current cell, so
	/// it only differs when ThinkMain chose a destination, and AfterThink shortens it to the last
	/// reachable waypoint.
	/// </summary>
	protected Vector2 m_destPos;
	/// <summary>
	/// Grid cell that will be attacked; for a large target it can be one specific footprint cell
	/// instead of the target's origin cell.
	/// </summary>
	protected Vector2 m_targetPos;

	/// <summary>
	/// Kept between calls to Think, so ThinkMain can consider staying on the previous target;
	/// m_targetExists guards the first turn, when m_targetUnit is still null.
	/// </summary>
	protected BattleUnit m_targetUnit;
	protected bool m_targetExists;

	/// <summary>
	/// Values from 1 to 5 select the behaviour tables below; other values fall through to each
	/// switch's default path.
	/// </summary>
	public int AILevel { get; protected set; }
	public cpu_battle_list.eAIType AIType { get; protected set; }

	void Awake () {
		m_targetUnit = null;
		isMovable = false;
		isAttackable = false;
		useSkill = false;
	}
	
	void Start () {
	
	}

	/// <summary>
	/// Must be called before Think, since it resolves the BattleUnit on the same GameObject and
	/// builds the path finder from it. A level of zero or below is replaced by
	/// BattleEntryInfo.enemyAILevel.
	/// </summary>
	public void setAIParam(int level, cpu_battle_list.eAIType type)
	{
		m_unit = this.gameObject.GetComponent<BattleUnit>();
		m_pathFinding = new PathFindingBattle(m_unit);
		AILevel = level ;
		if (AILevel <= 0)
			AILevel = BattleEntryInfo.enemyAILevel;

		AIType = type ;
	}

	/// <summary>
	/// Prepares the path finder with false instead of the true used in BeforeThink, then returns
	/// the found path as an array, or an empty array when Find returns null.
	/// </summary>
	public Vector2[] FindRoute(Vector2 dest)
	{
		m_pathFinding.PrepareFinding(false);
		List<Vector2> path = m_pathFinding.Find(dest);
		if (path == null)
			return new Vector2[0];
		Vector2[] route = path.ToArray();
		return route;
	}

	/////////////////////////////////////////////////////////////////////////////
	// セットアップ
	/////////////////////////////////////////////////////////////////////////////
	protected void BeforeThink()
	{
		// Clears last turn's outputs and points both target and destination at the unit's own
		// cell, so a turn with no target leaves the unit in place and AfterThink skips both
		// movement and attack.
		isMovable = false;
		isAttackable = false;
		useSkill = false;
		m_targetPos = m_destPos = m_unit.GetGridPos();

		BattleMainManager.Instance.InitAILog();
		BattleMainManager.Instance.AddAILog("BeforeThink:: Start AI");


		//マトリックスのセットアップ
		if (m_unit.UnitType == BattleUnit.eUnitType.Normal) {
			// NoMove units skip preparing the movement matrix, because they only ever get targets
			// that are already in range from FindAttackableTarget.
			if (AIType != cpu_battle_list.eAIType.NoMove)
			{
				m_pathFinding.PrepareFinding(true);
			}
			BattleMainManager.Instance.AddAILog("BeforeThink:: PrepareFinding");

			//0.5の確率で視界にいる敵限定で攻撃対象をする。
			m_TargetableVisibleEnemy = true;
			// Chance of lifting the visible-only restriction: 0.3 at levels 1 and 2, 0.5 at levels
			// 3 to 5 and at any other level, and 0.2 whenever it is the player's turn. For
			// example, a level-2 enemy has a 30% chance to consider hidden enemies and a 70%
			// chance to look only at visible ones.
			float unitTargetActRandomPer = 0.5f ;
			switch ( AILevel ) {
			case 1:
			case 2:
				unitTargetActRandomPer = 0.3f ;
				break ;
			case 3:
			case 4:
			case 5:
				unitTargetActRandomPer = 0.5f ;
				break ;
			}
			if ( BattleMainManager.Instance.isMyTurn ) unitTargetActRandomPer = 0.2f ;
			if ( MathFunc.RandomValueToOtherThread() < unitTargetActRandomPer )
			{
				// When false, the target finders also accept enemies outside this corps' visible
				// map, and ThinkMain may keep the previous target.
				m_TargetableVisibleEnemy = false;
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	// BattleUnitの行動をセットする
	/////////////////////////////////////////////////////////////////////////////
	public void Think()
	{
		// The order matters, because ThinkMain relies on the reset positions from BeforeThink and
		// AfterThink consumes the target and destination ThinkMain chose.
		BeforeThink();
		ThinkMain();
		AfterThink();
	}

	/////////////////////////////////////////////////////////////////////////////
	// BattleUnitの行動をセットする
	/////////////////////////////////////////////////////////////////////////////
	virtual protected void ThinkMain()
	{
		//正式なターゲット候補のリストを作成する
		List<BattleUnit> targetList = FindTarget();

		BattleMainManager.Instance.AddAILog("ThinkMain:: FindTarget cnt:"+targetList.Count);

		//タワーは見境なく攻撃する
		if (m_unit.UnitType == BattleUnit.eUnitType.Tower) {
			BattleMainManager.Instance.AddAILog("TowerThink:: Attack all Attackable Units");
			m_unit.InitCurrentTowerAction( targetList.Count );
			for( int i=0 ; i<targetList.Count ; i++ ) {
				m_unit.currentTowerAction[i].act.actParam = 0;
				m_unit.currentTowerAction[i].act.act = 1;
				m_unit.currentTowerAction[i].act.x = (int)targetList[i].GetGridPos().x;
				m_unit.currentTowerAction[i].act.y = (int)targetList[i].GetGridPos().y;
			}
		}
		else
		{
			//現在のターゲットが射程圏内にあって
			if (m_targetExists && (!m_targetUnit.DeadinAI) && !m_targetUnit.TowerWithGuard && !m_TargetableVisibleEnemy )
			{

				float targetRandom = MathFunc.RandomValueToOtherThread();
				//タワーじゃなく ランダムで50% タワーじゃなく
				if (targetRandom < 0.5f && m_targetUnit.UnitType != BattleUnit.eUnitType.Tower)
				{
					m_targetPos = m_targetUnit.GetGridPos();
					Vector2 attackablePos = IsAttackable(m_targetUnit.GetGridPos(), true, m_targetUnit.GetSize());
					if (attackablePos.x >=0)
					//現在のターゲットへ攻撃可能
					{
						BattleMainManager.Instance.AddAILog("ThinkMain:: new Target : " + m_targetUnit.user_name);
						//大1のみ、ターゲッティグした場合だけは、現在位置から攻撃可能な場所に狙いを変える。
						if (m_targetUnit.isLargeSize())
						{
							// For a large target, the first footprint cell inside the attack range
							// becomes the aim, rather than its origin cell.
							m_targetPos = attackablePos;
						}
						isAttackable = true;
						return;
					}
					else
					//行けるけど、攻撃を確定させないように、リストの先頭に戻す
					{
						// If it is out of range, it is put at the front of the candidates, so the
						// movement search below tries it first while still looking for a reachable
						// attack spot.
						targetList.Insert(0, m_targetUnit);
						BattleMainManager.Instance.AddAILog("ThinkMain:: add TargetList : " + m_targetUnit.user_name);
					}
				}
			}


			bool IsMovableTarget = false ;
			//絞った候補から移動して攻撃可能なキャラがいるなら、ターゲットにする
			foreach (BattleUnit tempTarget in targetList) 
			{
				//この候補キャラが移動出来るか探す
				m_targetUnit = tempTarget;
				m_targetExists = true ;
				m_targetPos = tempTarget.GetGridPos();


				//候補が大1なら、そのどこかに移動できればOK
				if (m_targetUnit.isLargeSize())
				{
					for (int x = 0; x < m_targetUnit.GetSize().x; x++)
					{
						for (int y = 0; y < m_targetUnit.GetSize().y; y++)
						{
							int TX = (int)m_targetPos.x + ( int )x ;
							int TY = (int)m_targetPos.y + ( int )y ;
							if (TX < BattleMapData.instance.mapWidth && TY < BattleMapData.instance.mapHeight )
							{
								List<Vector2> movablePosList = FindMovableAreaAroundOfTarget(new Vector2(TX,TY), m_unit.attackRange);
								if (movablePosList.Count > 0)
								{
									m_destPos.x = movablePosList[0].x;
									m_destPos.y = movablePosList[0].y;
									m_targetPos = new Vector2(TX,TY);
									IsMovableTarget = true ;
									BattleMainManager.Instance.AddAILog("ThinkMain:: movable TargetPos : "+ m_destPos.x + ", "+ m_destPos.y );
									break ;
								}
							}
						}
						if ( IsMovableTarget ) break ;
					}
					// The inner breaks only leave the footprint loops; this one also stops the
					// candidate loop once a large target worked.
					if ( IsMovableTarget ) break ;
				}
				else
				{
					//ターゲットを周囲から攻撃できる場所を探す
					m_destPos = tempTarget.GetGridPos();

					//ターゲットの周囲で移動先で一番近い場所を探す
					List<Vector2> movablePosList = FindMovableAreaAroundOfTarget(m_targetPos, m_unit.attackRange);
					if (movablePosList.Count > 0)
					{
						m_destPos.x = movablePosList[0].x;
						m_destPos.y = movablePosList[0].y;
						IsMovableTarget = true ;

						BattleMainManager.Instance.AddAILog("ThinkMain:: movable TargetPos : "+ m_targetPos.x + ", "+ m_targetPos.y );
						break ;
					}
				}
			}

			//候補から移動できて攻撃することが出来る相手がいなかったなら、候補の先頭を攻撃対象に決定して、一番近い場所へ移動する
			if (! IsMovableTarget && targetList.Count > 0)
			{
				m_targetUnit = targetList[0];
				m_targetExists = true ;
				m_targetPos = targetList[0].GetGridPos();
				if (m_targetUnit.isLargeSize())
				{
					// Manhattan distance to the footprint's origin cell. Each other footprint cell
					// replaces it only if strictly closer; for example, from (2,2) a 2x2 target at
					// (5,5) keeps (5,5) at distance 6, since (6,5) and (5,6) are 7 and (6,6) is 8.
					int MinRange = Mathf.Abs( (int)m_unit.GetGridPos().x - (int)m_targetPos.x ) + Mathf.Abs( (int)m_unit.GetGridPos().y - (int)m_targetPos.y );
					m_destPos = m_targetPos;
					for (int x = 0; x < m_targetUnit.GetSize().x; x++)
					{
						for (int y = 0; y < m_targetUnit.GetSize().y; y++)
						{
							int TX = (int)m_targetPos.x + ( int )x ;
							int TY = (int)m_targetPos.y + ( int )y ;
							if (TX < BattleMapData.instance.mapWidth && TY < BattleMapData.instance.mapHeight )
							{
								int calcRange = Mathf.Abs( (int)m_unit.GetGridPos().x - (int)TX ) + Mathf.Abs( (int)m_unit.GetGridPos().y - (int)TY );
								if ( MinRange > calcRange ) //現在の最小距離と比較して距離を考える
								{
									MinRange = calcRange ;
									m_destPos = new Vector2(TX,TY);
								}
							}
						}
					}
				}
				else
				{
					m_destPos = targetList[0].GetGridPos();
				}
				BattleMainManager.Instance.AddAILog("ThinkMain:: Can't Attack new Target : "+ m_targetUnit.user_name);
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	// BattleUnitの行動をセットする
	/////////////////////////////////////////////////////////////////////////////
	protected void AfterThink()
	{
		if (m_unit.UnitType == BattleUnit.eUnitType.Tower)
		{
			return;
		}


		// Towers returned above, so only normal units get a fresh action here, replacing whatever
		// the previous turn stored.
		m_unit.currentAction.act = new RDHTypes.ActData();

		//移動先がキャラのいる場所以外なら
		if (m_destPos != m_unit.GetGridPos())
		{
			//移動経路を探して
			List<Vector2> route = m_pathFinding.Find(m_destPos);

			BattleMainManager.Instance.AddAILog("AfterThink:: find path to: " + m_destPos.x + ", "+ m_destPos.y);
			//経路が存在すれば異動可能とする
			if (route != null)
			{
				Vector2[] wayPoints = route.ToArray();
				m_unit.currentAction.tracks = new RDHTypes.TrackData[wayPoints.Length];
				for (int i = 0; i < wayPoints.Length; ++i)
				{
					m_unit.currentAction.tracks[i] = new RDHTypes.TrackData();
					m_unit.currentAction.tracks[i].x = (int)wayPoints[i].x;
					m_unit.currentAction.tracks[i].y = (int)wayPoints[i].y;
				}
				// The destination becomes the route's last waypoint, so the range check below uses
				// the cell the unit will really stand on.
				m_destPos = wayPoints[wayPoints.Length - 1];

				isMovable = true;
				BattleMainManager.Instance.AddAILog("AfterThink:: movable to: " + m_destPos.x + ", "+ m_destPos.y);
			}
			else
			{
				BattleMainManager.Instance.AddAILog("AfterThink:: no route to: " + m_destPos.x + ", "+ m_destPos.y);
				// Without a route the unit stays put, and the range checks below measure from the
				// current cell.
				m_destPos = m_unit.GetGridPos();
			}
		}


		//スキル候補のリストを作成する
		if (m_unit.UnitType == BattleUnit.eUnitType.Normal)
		{
			bool IsSkillThink = false ;
			// Default skill aim is the unit's next grid cell, which the skill checks may replace.
			Vector3 tarPos = m_unit.GetNextGridPos() ;//現在の移動先座標を取得

			CardParam.Element ownerCardElem = CardParam.Get( ( CardParam.eID )m_unit.unitID ) ;
			BattleSkillParam.Element skillElem = BattleSkillParam.GetByIntelligence(ownerCardElem.m_BattleSkill1, m_unit.intelligence);
			// A skill is only considered when the unit's card has a first battle skill, skills are
			// not sealed, and skill points cover the cost of the variant chosen by intelligence.
			if ((int)ownerCardElem.m_BattleSkill1 > 0 && m_unit.GetStatusChange ().seal_skill == 0 && m_unit.skillpoint >= skillElem.m_SkillPoint) {
				bool IsSimpleAI = false ;
				float SkillAIRandomPer = 1.0f ;
				//敵のR.T.の場合でAI次第で確率を操作する
				if( !BattleMainManager.Instance.isMyTurn && BattleMainManager.Instance.ownCorps != m_unit.corps )
				{
					switch ( AILevel ) {
					case 1:
						IsSimpleAI = true ;
						SkillAIRandomPer = 0.1f ;
						break ;
					case 2:
						IsSimpleAI = true ;
						SkillAIRandomPer = 0.3f ;
						break ;
					case 3:
						IsSimpleAI = false ;
						SkillAIRandomPer = 0.3f ;
						break ;
					case 4:
						IsSimpleAI = false ;
						SkillAIRandomPer = 0.5f ;
						break ;
					case 5:
						IsSimpleAI = false ;
						SkillAIRandomPer = 0.8f ;
						break ;
					}
				}
				else
				{
					// On the player's turn, or for the player's own corps, the skill is tried 10%
					// of the time with the simple checker.
					IsSimpleAI = true ;
					SkillAIRandomPer = 0.1f ;
				}
				if (MathFunc.RandomValueToOtherThread() < SkillAIRandomPer )//ランダムで判定
				{
					BattleMainManager.Instance.AddAILog("AfterThink:: skill Use");
					if ( IsSimpleAI ) {
						IsSkillThink = SimpleCheckSkillRange (skillElem, ref tarPos) ;
						BattleMainManager.Instance.AddAILog("AfterThink:: simple AI tarPos: " + tarPos.x +","+tarPos.y);
					}
					else {
						IsSkillThink = CheckSkillRange (skillElem, ref tarPos) ;
						BattleMainManager.Instance.AddAILog("AfterThink:: AI tarPos: " + tarPos.x +","+tarPos.y);
					}

				}
			}

			// Using a skill ends the turn's decision, so no attack action is set when a skill was
			// requested.
			if (IsSkillThink)
			{
				useSkill = true;
				m_unit.RequestSkill(m_unit.GetSkill1ID(), tarPos);
				return;
			}
			else
			{
				//スキルを使用せず、攻撃の場合
				if (m_unit.GetGridPos() != m_targetPos)
				{
					// Checked from m_destPos, which is where the unit ends its move, with a reset
					// attack range.
					Vector2 attackablePos = IsAttackable(m_targetPos, true, m_targetUnit.GetSize());
					if (attackablePos.x >= 0)
					{
						if (m_targetUnit.isLargeSize())
						{
							m_targetPos = attackablePos;
						}
						isAttackable = true;
					}
					else
					{
						BattleMainManager.Instance.AddAILog("AfterThink:: ReFind Target");
						// If the planned target is not reachable from the final cell, candidates
						// are ranked again, and the first one attackable from m_destPos replaces
						// the target.
						List<BattleUnit> targetList = FindTarget();
						BattleMainManager.Instance.AddAILog("AfterThink:: targetList.Count="+ targetList.Count);
						foreach (BattleUnit tempTarget in targetList)
						{
							attackablePos = IsAttackable(tempTarget.GetGridPos(), true, tempTarget.GetSize());
							if ( attackablePos.x >=0)
							{
								isAttackable = true;
								m_targetUnit = tempTarget;

								// This tests whether the new candidate is large.
								if (m_targetUnit.isLargeSize())
								{
									m_targetPos = attackablePos;
								}
								else
								{
									m_targetPos = tempTarget.GetGridPos();
								}

								BattleMainManager.Instance.AddAILog("AfterThink:: attackable targetPos: "+ m_targetPos.x + ", "+ m_targetPos.y );
								break;
							}
						}
					}
				}
			}
		}



		//攻撃の場合のセット
		if (isAttackable && BattleMainManager.Instance.IsVisibleMap(new Vector2(m_targetPos.x, m_targetPos.y), m_unit.corps) && m_unit.GetStatusChange ().disable_attack == 0 )
		{
			BattleMainManager.Instance.AddAILog("AfterThink:: Attack setAction");

			m_unit.currentAction.act.actParam = 0;
			m_unit.currentAction.act.act = 1;
			m_unit.currentAction.act.x = (int)m_targetPos.x;
			m_unit.currentAction.act.y = (int)m_targetPos.y;

			if (m_unit.UnitType == BattleUnit.eUnitType.Normal )
			{
				// On the enemy's turn at AI level 3 and above, the predicted minimum damage is
				// taken off the target's HPinAI. For example, 30 HPinAI hit for 12 leaves 18;
				// DeadinAI is set only once the value drops below zero, and later units skip it
				// where they check DeadinAI.
				if ( ! BattleMainManager.Instance.isMyTurn && AILevel >= 3 )
				{
					BattleMainManager.Instance.AddAILog("AfterThink:: Think enemyDie in this turn");

					BattleUnit.AttackElement enemyAtkElem = new BattleUnit.AttackElement (m_unit, m_targetUnit, 0, null, false);
					int enemyAtkDamage = (int)enemyAtkElem.totalMinDamage ;
					if ( enemyAtkDamage < 0 ) enemyAtkDamage = 0 ;
					m_targetUnit.HPinAI -= enemyAtkDamage ;
					if ( m_targetUnit.HPinAI < 0) {
						m_targetUnit.DeadinAI = true ;
					}
				}
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	// AIの種類ごとに敵候補を変える
	/////////////////////////////////////////////////////////////////////////////
	virtual protected List<BattleUnit> FindTarget()
	{
		// Towers always use the in-range finder; on the player's turn every normal unit uses
		// nearest-first.
		if ( m_unit.UnitType == BattleUnit.eUnitType.Tower ) {
			return FindAttackableTarget ();
		}
		if ( BattleMainManager.Instance.isMyTurn == false ) {
			// On the enemy's turn, Advance units rank by level: nearest at 1, lowest HP at 2,
			// favourable damage at 3 to 5, and nearest at any other level. Patrol and NoMove only
			// take enemies already in range, and any other type gets nearest-first.
			switch (AIType) {
			case cpu_battle_list.eAIType.Advance:
				switch ( AILevel ) {
				case 1:
					return FindNearestTarget ();
				case 2:
					return FindLowestHPTarget ();
				case 3:
				case 4:
				case 5:
					return FindFavorableTarget ();
				default:
					break ;
				}
				break;
			case cpu_battle_list.eAIType.Patrol:
				return FindAttackableTarget ();
			case cpu_battle_list.eAIType.NoMove:
				return FindAttackableTarget ();
			default:
				break ;
			}
		}
		return FindNearestTarget ();
	}

	/////////////////////////////////////////////////////////////////////////////
	// 最も近い場所にいる敵キャラを探す
	/////////////////////////////////////////////////////////////////////////////
	protected List<BattleUnit> FindNearestTarget()
	{
		BattleMainManager.Instance.AddAILog("FindNearestTarget");

		List<BattleUnit> allEnemyList = BattleMainManager.Instance.GetUnitManager().GetEnemyList(m_unit.corps);
		List<BattleUnit>  targetList = new List<BattleUnit>();

		//死亡・移動不可・攻撃対象じゃなければ省く
		foreach (BattleUnit unit in allEnemyList) {
			// Skips dead units, guarded towers, units in ambush, and, while the visible-only
			// restriction is on, units outside this corps' visible map.
			if ( unit.isDeadTSafe
				|| unit.TowerWithGuard )
			{
				continue;
			}
			if ( ( m_TargetableVisibleEnemy && ! BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), m_unit.corps) )
				|| unit.GetStatusChange ().ambush == 1 )
			{
				continue;
			}
			targetList.Add(unit);
		}

		//距離が近い敵キャラをソートする
		targetList.Sort((BattleUnit data1,BattleUnit data2)=>{
			float distance1 = (new Vector2(data1.GetGridPos().x, data1.GetGridPos().y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
			float distance2 = (new Vector2(data2.GetGridPos().x, data2.GetGridPos().y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
			return (int)(distance1-distance2) ;
		});

		return targetList;
	}



	/////////////////////////////////////////////////////////////////////////////
	// 攻撃可能な敵キャラを探す
	/////////////////////////////////////////////////////////////////////////////
	
	protected List<BattleUnit> FindAttackableTarget()
	{
		BattleMainManager.Instance.AddAILog("FindAttackableTarget");

		List<BattleUnit> allEnemyList = BattleMainManager.Instance.GetUnitManager().GetEnemyList(m_unit.corps);
		List<BattleUnit> targetList = new List<BattleUnit>();

		// A null attack range yields an empty list, so a unit without one never has a target from
		// this finder.
		int[][] attackRange = m_unit.GetAttackRange();
		if (attackRange != null)
		{
			//攻撃可能な範囲にいる敵キャラを選択する
			BattleUnit.AttackElement atkElem;
			foreach (BattleUnit unit in allEnemyList)
			{
				if (unit.isDeadTSafe || unit.TowerWithGuard )
				{
					continue;
				}
				//タワーが対象で敵がRTでなければ対象としない
				if (m_unit.UnitType == BattleUnit.eUnitType.Tower
					&& unit.UnitType != BattleUnit.eUnitType.Normal)
				{
					continue ;
				}

				if ( ( m_TargetableVisibleEnemy && ! BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), m_unit.corps) )
					|| unit.GetStatusChange ().ambush == 1 )
				{
					continue;
				}
				
				bool canAttack = false;
				Vector2 orgPos = unit.GetGridPos();
				// An enemy is a candidate if any in-map cell of its footprint is in the attack
				// range; the inner break and the canAttack check leave both footprint loops after
				// the first hit.
				for (int x = 0; x < unit.GetSize().x; x++)
				{
					for (int y = 0; y < unit.GetSize().y; y++)
					{
						int TX = (int)orgPos.x + ( int )x ;
						int TY = (int)orgPos.y + ( int )y ;
						if (TX >= 0 && TY >= 0 && TX < BattleMapData.instance.mapWidth && TY < BattleMapData.instance.mapHeight)
						{
							if( attackRange[TX][TY] >= 0 )
							{
								canAttack = true ;
								////////////////////////////////
								//ここからAIに応じて重みをつける
								if (AILevel >= 3)
								{
									atkElem = new BattleUnit.AttackElement(m_unit, unit, unit.HP);
									//倒されるかどうか
									if (unit.HPinAI <= (int)atkElem.totalMinDamage) {
										unit.sortValue = (int)atkElem.totalMinDamage * 2;
									} else {
										unit.sortValue = -1 * (unit.HPinAI - (int)atkElem.totalMinDamage);
									}
									/////////
									if ( AILevel > 3 ) //自分が反撃ダメージ分不利なら重くする
									{
										bool IsUnderLine = false ;
										switch ( m_unit.jobType ) {
										case CardParam.eJobType.eLancer: ///////次攻撃するのがｊｔ槍か騎兵か確かめる
										case CardParam.eJobType.eCavalry:
											IsUnderLine = true ;
											break;
										default:
											if( unit.jobType != CardParam.eJobType.eLancer && unit.jobType != CardParam.eJobType.eCavalry )
												IsUnderLine = true ;
											break;
										}
										if( unit.sortValue >= 0 ) IsUnderLine = false ; //自分が倒せるなら★
										if( IsUnderLine )
										{
											atkElem = new BattleUnit.AttackElement(unit, m_unit, m_unit.HP);
											unit.sortValue -= (int)atkElem.totalMinDamage / 2 ;
										}
									}
								}
								////////////////////////////////
								//1人でも攻撃可能であれば、攻撃対象として追加して抜ける
								targetList.Add(unit);
								break;
							}
						}
					}
					if (canAttack)
					{
						break;
					}
				}
			}
			///////////////////////////////////////////
			//ここから最優先攻撃の重みをつける
			switch (AILevel) {
			case 1:
				//目の前の動ける奴
				targetList.Sort((BattleUnit data1,BattleUnit data2)=>{
					float distance1 = (new Vector2(data1.GetGridPos().x, data1.GetGridPos().y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
					float distance2 = (new Vector2(data2.GetGridPos().x, data2.GetGridPos().y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
					return (int)(distance1-distance2) ;
				});
				break;
			case 2:
				//体力が低いやつ
				targetList.Sort((BattleUnit data1,BattleUnit data2)=>{
					return data1.HP - data2.HP ;
				});
				break ;
			case 3:
			case 4:
			case 5:
				//optsort = から計算する部分をここに持ってきてソート
				targetList.Sort((BattleUnit data1,BattleUnit data2)=>{
					return data2.sortValue - data1.sortValue ;
				});
				break ;
			}
		}
		return targetList;
	}

	/////////////////////////////////////////////////////////////////////////////
	// 体力の低い敵キャラを探す
	/////////////////////////////////////////////////////////////////////////////
	protected List<BattleUnit> FindLowestHPTarget()
	{
		BattleMainManager.Instance.AddAILog("FindLowestHPTarget");
		
		List<BattleUnit> allEnemyList = BattleMainManager.Instance.GetUnitManager().GetEnemyList(m_unit.corps);
		List<BattleUnit>  targetList = new List<BattleUnit>();

		//死亡・移動不可・攻撃対象じゃなければ省く
		foreach (BattleUnit unit in allEnemyList) {
			// Same filters as FindNearestTarget, then ranked by current HP, lowest first; HPinAI
			// predictions are not used for this order.
			if ( unit.isDeadTSafe
			    || unit.TowerWithGuard )
			{
				continue;
			}
			if ( ( m_TargetableVisibleEnemy && ! BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), m_unit.corps) )
				|| unit.GetStatusChange ().ambush == 1 )
			{
				continue;
			}
			
			targetList.Add(unit);
		}
		
		//体力が低い敵キャラをソートする
		targetList.Sort((BattleUnit data1,BattleUnit data2)=>{
			return data1.HP - data2.HP ;
		});

		return targetList ;
	}

	/////////////////////////////////////////////////////////////////////////////
	// ダメージが通りやすい敵キャラを探す
	/////////////////////////////////////////////////////////////////////////////
	protected List<BattleUnit> FindFavorableTarget()
	{
		BattleMainManager.Instance.AddAILog("FindFavorableTarget");
		
		int[][] attackRange = m_unit.GetAttackRange();
		
		List<BattleUnit> allEnemyList = BattleMainManager.Instance.GetUnitManager().GetEnemyList(m_unit.corps);
		List<BattleUnit> targetList = new List<BattleUnit>();
		
		//攻撃可能な範囲にいる敵キャラを選択する
		BattleUnit.AttackElement atkElem;
		foreach (BattleUnit unit in allEnemyList)
		{
			// Filters on DeadinAI rather than isDeadTSafe, so enemies already predicted to die
			// this turn by earlier units are dropped too.
			if (unit.DeadinAI || unit.TowerWithGuard )
			{
				continue;
			}
			if ( ( m_TargetableVisibleEnemy && ! BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), m_unit.corps) )
				|| unit.GetStatusChange ().ambush == 1 )
			{
				continue;
			}
			
			atkElem = new BattleUnit.AttackElement(m_unit, unit, unit.HP);
			// Every remaining enemy is kept, in range or not. The base score is the negative of
			// the HP left after the minimum damage, so an enemy with HPinAI 50 taking 20 scores
			// -30.
			unit.sortValue = -1 * (unit.HPinAI - (int)atkElem.totalMinDamage) ;
			
			bool canAttack = false;
			Vector2 orgPos = unit.GetGridPos();
			for (int x = 0; x < unit.GetSize().x; x++)
			{
				for (int y = 0; y < unit.GetSize().y; y++)
				{
					int TX = (int)orgPos.x + ( int )x ;
					int TY = (int)orgPos.y + ( int )y ;
					if (TX >= 0 && TY >= 0 && TX < BattleMapData.instance.mapWidth && TY < BattleMapData.instance.mapHeight)
					{
						if( attackRange[TX][TY] >= 0 )
						{
							canAttack = true ;
							//倒されるかどうか
							if (unit.HPinAI <= (int)atkElem.totalMinDamage) {
								unit.sortValue = (int)atkElem.totalMinDamage * 2;
							} else {
								unit.sortValue = unit.sortValue / 2;
							}
							break;
						}
					}
				}
				if (canAttack)
				{
					break;
				}
			}

			/////////////////////////////////////////////////
			if ( AILevel > 3 ) //自分が反撃ダメージ分不利なら重くする
			{
				bool IsUnderLine = false ;
				switch ( m_unit.jobType ) {
				case CardParam.eJobType.eLancer: ///////次攻撃するのがｊｔ槍か騎兵か確かめる
				case CardParam.eJobType.eCavalry:
					IsUnderLine = true ;
					break;
				default:
					if( unit.jobType != CardParam.eJobType.eLancer && unit.jobType != CardParam.eJobType.eCavalry )
						IsUnderLine = true ;
					break;
				}
				if( unit.sortValue >= 0 ) IsUnderLine = false ; //自分が倒せるなら★
				if( IsUnderLine )
				{
					atkElem = new BattleUnit.AttackElement(unit, m_unit, m_unit.HP);
					unit.sortValue -= (int)atkElem.totalMinDamage / 2 ;
				}
			}
			targetList.Add(unit);
			/////////////////////////////////////////////////
		}

		//敵に与えるダメージ量で降順にソートする
		targetList.Sort((BattleUnit data1,BattleUnit data2)=>{
			return data2.sortValue - data1.sortValue ;
		});

		return targetList;
	}

	/////////////////////////////////////////////////////////////////////////////
	// 指定した場所に隣接する移動可能エリアを探す
	/////////////////////////////////////////////////////////////////////////////
	virtual protected List<Vector2> FindMovableAreaAroundOfTarget(Vector2 pos)
	{
		// Collects the four orthogonal neighbours the path finder reports as movable, nearest to
		// the unit first; the target's own cell is never included.
		List<Vector2> reachablePosList = new List<Vector2>();

		//移動可能な座標を問い合わせる
		if (m_pathFinding.IsMovable(new Vector2(pos.x+1, pos.y)))
		{
			reachablePosList.Add(new Vector2(pos.x+1, pos.y));
		}
		if (m_pathFinding.IsMovable(new Vector2(pos.x, pos.y+1)))
		{
			reachablePosList.Add(new Vector2(pos.x, pos.y+1));
		}
		if (m_pathFinding.IsMovable(new Vector2(pos.x-1, pos.y)))
		{
			reachablePosList.Add(new Vector2(pos.x-1, pos.y));
		}
		if (m_pathFinding.IsMovable(new Vector2(pos.x, pos.y-1)))
		{
			reachablePosList.Add(new Vector2(pos.x, pos.y-1));
		}

		//キャラの位置に近い座標でソートする
		reachablePosList.Sort((Vector2 data1,Vector2 data2)=>{
			float distance1 = (new Vector2(data1.x, data1.y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
			float distance2 = (new Vector2(data2.x, data2.y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
			return (int)(distance1-distance2) ;
		});

		return reachablePosList;
	}


	/// <summary>
	/// Returns free cells at Manhattan distance 1 to range from pos, the target cell excluded,
	/// nearest to the unit first. The four loops are rotations of one quadrant and together cover
	/// each such cell once: range 1 gives the 4 neighbours, range 2 gives 12 cells, and range 0
	/// gives an empty list.
	/// </summary>
	virtual protected List<Vector2> FindMovableAreaAroundOfTarget(Vector2 pos, int range)
	{
		List<Vector2> reachablePosList = new List<Vector2>();
		
		//移動可能な座標を問い合わせる
		for (int X = 0; X <= range; X++)
		{
			for (int Y = 1; Y <= (range - X); Y++)
			{
				if (m_pathFinding.IsMovable(new Vector2(pos.x+X, pos.y+Y)))
				{
					reachablePosList.Add(new Vector2(pos.x+X, pos.y+Y));
				}
			}
		}
		for (int X = 0; X <= range; X++)
		{
			for (int Y = 1; Y <= (range - X); Y++)
			{
				if (m_pathFinding.IsMovable(new Vector2(pos.x+Y, pos.y-X)))
				{
					reachablePosList.Add(new Vector2(pos.x+Y, pos.y-X));
				}
			}
		}
		for (int X = 0; X <= range; X++)
		{
			for (int Y = 1; Y <= (range - X); Y++)
			{
				if (m_pathFinding.IsMovable(new Vector2(pos.x-X, pos.y-Y)))
				{
					reachablePosList.Add(new Vector2(pos.x-X, pos.y-Y));
				}
			}
		}
		for (int X = 0; X <= range; X++)
		{
			for (int Y = 1; Y <= (range - X); Y++)
			{
				if (m_pathFinding.IsMovable(new Vector2(pos.x-Y, pos.y+X)))
				{
					reachablePosList.Add(new Vector2(pos.x-Y, pos.y+X));
				}
			}
		}
		
		//キャラの位置に近い座標でソートする
		reachablePosList.Sort((Vector2 data1,Vector2 data2)=>{
			float distance1 = (new Vector2(data1.x, data1.y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
			float distance2 = (new Vector2(data2.x, data2.y) - new Vector2(m_unit.GetGridPos ().x, m_unit.GetGridPos ().y)).magnitude;
			return (int)(distance1-distance2) ;
		});
		
		return reachablePosList;
	}


	/////////////////////////////////////////////////////////////////////////////
	// 指定した座標の周囲を攻撃出来るか
	/////////////////////////////////////////////////////////////////////////////
	public Vector2 IsAttackable(Vector2 pos, Vector2 ownPos, Vector2 size)
	{
		// Computes the attack range as if standing at ownPos and returns the first footprint cell
		// of the target at pos that is both in range and visible to this corps. When none is, it
		// returns (-1,-1), so callers test x >= 0.
		int[][] attackRange = m_unit.GetAttackRange(true, ownPos);
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				int TX = (int)pos.x + x;
				int TY = (int)pos.y + y;
				if ((TX < BattleMapData.instance.mapWidth) && (TY < BattleMapData.instance.mapHeight) && (attackRange[TX][TY] >= 0) 
				    && BattleMainManager.Instance.IsVisibleMap(new Vector2((float)TX,(float)TY),m_unit.corps) )
				{
					return new Vector2(TX,TY);
				}
			}
		}
		return new Vector2(-1,-1);
	}

	public Vector2 IsAttackable(Vector2 pos, bool reset, Vector2 size)
	{
		// Like the other overload but measured from m_destPos, with the reset flag passed through,
		// and without the visibility check; returns (-1,-1) when no footprint cell is in range.
		int[][] attackRange = m_unit.GetAttackRange(reset, m_destPos);
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				int TX = (int)pos.x + x;
				int TY = (int)pos.y + y;
				if ((TX < BattleMapData.instance.mapWidth) && (TY < BattleMapData.instance.mapHeight) && (attackRange[TX][TY] >= 0) )
				{
					return new Vector2(TX,TY);
				}
			}
		}
		return new Vector2(-1,-1);
	}

	private bool SimpleCheckSkillRange(BattleSkillParam.Element elem, ref Vector3 tarPos)
	{
		bool IsUseSkill = false;
		List<BattleUnit> unitList = BattleMainManager.Instance.GetUnitManager().unitList;
		List<BattleUnit>  targetList = new List<BattleUnit>();
		int skillRange = m_unit.skillRange ;
		int[][] TR = m_unit.GetSkillRange (true, skillRange, 0);
		// A range-0 skill is centred on the unit's own next cell. An area ID equal to
		// SkillAllRange_All is shifted by the target type, and the skill is used when any matching
		// living unit stands in that area; the skill type is not consulted on this path.
		if (skillRange == 0) {
			tarPos = m_unit.GetNextGridPos();
			int skillAreaID = m_unit.skillAreaID;
			if (skillAreaID == BattleSkillParam.SkillAllRange_All)
			{
				skillAreaID += ( int )elem.m_TargetType ;
			}
			int[][] AR = m_unit.GetSkillArea(true, skillAreaID, tarPos, elem);
			foreach (BattleUnit unit in unitList) 
			{
				// Player-type skills count only this corps' units and Enemy-type skills only the
				// other corps; any other target type counts every unit.
				if (elem.m_TargetType == BattleSkillParam.eTargetType.Player)
				{
					if( unit.corps != m_unit.corps )
					{
						continue ;
					}
				}
				else if (elem.m_TargetType == BattleSkillParam.eTargetType.Enemy)
				{
					if( unit.corps == m_unit.corps )
					{
						continue ;
					}
				}

				if (unit.DeadinAI )
				{
					continue ;
				}

				Vector3 orgPos = unit.GetNextGridPos();
				if (AR[(int)orgPos.x][(int)orgPos.y] >= 0)
				{
					targetList.Add(unit);
				}
			}
			if (targetList.Count > 0)
			{
				IsUseSkill = true;
			}
		}
		else {
			foreach (BattleUnit unit in unitList) 
			{
				if (elem.m_TargetType == BattleSkillParam.eTargetType.Player)
				{
					if( unit.corps != m_unit.corps )
					{
						continue ;
					}
				}
				else if (elem.m_TargetType == BattleSkillParam.eTargetType.Enemy)
				{
					if( unit.corps == m_unit.corps )
					{
						continue ;
					}
				}
				
				if (unit.DeadinAI )
				{
					continue ;
				}
				
				Vector3 orgPos = unit.GetNextGridPos() ;
				// With a positive range, candidates are units whose next cell lies inside the
				// skill range map; aiming uses the first candidate in unit list order, not the
				// best spread.
				if (TR[(int)orgPos.x][(int)orgPos.y] >= 0)
				{
					targetList.Add(unit);
				}
			}
			switch(elem.m_Type)
			{
			case BattleSkillParam.eSkillType.PowerUp:
			case BattleSkillParam.eSkillType.PowerDown:
			case BattleSkillParam.eSkillType.AreaAttack_Bow:
			case BattleSkillParam.eSkillType.AreaAttack_CloseRange:
			case BattleSkillParam.eSkillType.AreaAttack_Gun:
			case BattleSkillParam.eSkillType.ContinuousAttack:
				if( targetList.Count > 0)
				{
					IsUseSkill = true;
					tarPos = targetList[0].GetNextGridPos();
				}
				break;
			// Recovery is only used while the unit itself is below its maximum HP; skill types not
			// listed never trigger here.
			case BattleSkillParam.eSkillType.Recovery:
				if( m_unit.HP < m_unit.maxHP && targetList.Count > 0)
				{
					IsUseSkill = true;
					tarPos = targetList[0].GetNextGridPos();
				}
				break;
			default:
				break;
			}
		}
		return IsUseSkill;	
	}

	/// <summary>
	/// スキル使用判定（詳細版）：射程内の各マスを中心にしたときに効果範囲へ入る対象の数を数え、
	/// 一番多いマスを狙う。射程0のスキルは自分の移動先が中心なので簡易版と同じ判定になる。
	/// 回復は自分が傷ついている時だけ使う。
	/// </summary>
	private bool CheckSkillRange(BattleSkillParam.Element elem, ref Vector3 tarPos)
	{
		int skillRange = m_unit.skillRange ;
		if (skillRange == 0)
		{
			return SimpleCheckSkillRange(elem, ref tarPos);
		}
		switch(elem.m_Type)
		{
		case BattleSkillParam.eSkillType.PowerUp:
		case BattleSkillParam.eSkillType.PowerDown:
		case BattleSkillParam.eSkillType.AreaAttack_Bow:
		case BattleSkillParam.eSkillType.AreaAttack_CloseRange:
		case BattleSkillParam.eSkillType.AreaAttack_Gun:
		case BattleSkillParam.eSkillType.ContinuousAttack:
			break;
		case BattleSkillParam.eSkillType.Recovery:
			if (m_unit.HP >= m_unit.maxHP)
			{
				return false;
			}
			break;
		default:
			return false;
		}

		m_AreaID = m_unit.skillAreaID;
		m_TargetType = elem.m_TargetType;
		// 対象が1体以上いるマスだけを候補にする
		m_MaxUnitcnt = 1;
		m_tempX = -1;
		m_tempY = -1;
		InitSkillRangeMap();
		Vector3 orgPos = m_unit.GetNextGridPos();
		// The flood fill starts from the unit's next grid cell and leaves the best cell in m_tempX
		// and m_tempY, or -1 when no cell had a unit.
		SearchSkillRange((int)orgPos.x, (int)orgPos.y, skillRange);
		if (m_tempX < 0)
		{
			return false;
		}
		tarPos = new Vector3((float)m_tempX, (float)m_tempY, 0.0f);
		return true;
	}

	/// <summary>
	/// Scratch state for the detailed skill search, filled by CheckSkillRange before each
	/// SearchSkillRange call. m_TargetableVisibleEnemy is set in BeforeThink and read by every
	/// target finder.
	/// </summary>
	private int[][] m_SkillRangeMap;
	private int m_MaxUnitcnt ;
	private int m_tempX, m_tempY ;
	private int m_AreaID ;
	private BattleSkillParam.eTargetType m_TargetType ;
	private bool m_TargetableVisibleEnemy ;

	/// <summary>
	/// The map array is created once at map size and refilled with -1 on every call, which marks
	/// every cell as not yet reached.
	/// </summary>
	private void InitSkillRangeMap()
	{
		if (m_SkillRangeMap == null)
		{
			m_SkillRangeMap = new int[BattleMapData.instance.mapWidth][];
		}
		for (int X = 0; X < BattleMapData.instance.mapWidth; X++)
		{
			if (m_SkillRangeMap[X] == null)
			{
				m_SkillRangeMap[X] = new int[BattleMapData.instance.mapHeight];
			}
			for (int Y = 0; Y < BattleMapData.instance.mapHeight; Y++)
			{
				m_SkillRangeMap[X][Y] = -1;
			}
		}
	}

	/// <summary>
	/// Depth-first flood fill over cells within range steps. Each cell stores the most steps left
	/// when it was reached, and a neighbour is only entered again with more steps than before.
	/// Every visit counts units in the area centred there; for example, range 2 from (5,5) reaches
	/// (6,5) with 1 left and (7,5) with 0.
	/// </summary>
	private void SearchSkillRange(int posX, int posY, int range)
	{
		if (posX < 0 || posX >= BattleMapData.instance.mapWidth || posY < 0 || posY >= BattleMapData.instance.mapHeight)
			return; // マップ外なので何もせず終了
		if (range >= 0)
		{
			m_SkillRangeMap[posX][posY] = range;
			int cnt = GetUnitCntInSkillArea_fromPos(m_AreaID , new Vector2((float)posX, (float)posY), m_TargetType , m_unit.corps ) ;
			if ( cnt >= m_MaxUnitcnt) {
				m_MaxUnitcnt = cnt;
				m_tempX = posX;
				m_tempY = posY;
			}
		}
		// With no steps left the neighbours are not expanded; the edge checks before each step
		// keep the neighbour index inside the map.
		if (range == 0)
			return; // これ以上検索できないので終了

		int nextPos = 0;

		if (posX < BattleMapData.instance.mapWidth - 1)
		{
			nextPos = range - 1;
			if (nextPos >= 0 && m_SkillRangeMap[posX + 1][posY] < nextPos)
			{
				SearchSkillRange(posX + 1, posY, nextPos);
			}
		}
		if (posX > 0)
		{
			nextPos = range - 1;
			if (nextPos >= 0 && m_SkillRangeMap[posX - 1][posY] < nextPos)
			{
				SearchSkillRange(posX - 1, posY, nextPos);
			}
		}
		if (posY < BattleMapData.instance.mapHeight - 1)
		{
			nextPos = range - 1;
			if (nextPos >= 0 && m_SkillRangeMap[posX][posY + 1] < nextPos)
			{
				SearchSkillRange(posX, posY + 1, nextPos);
			}
		}
		if (posY > 0) // 下側
		{
			nextPos = range - 1;
			if (nextPos >= 0 && m_SkillRangeMap[posX][posY - 1] < nextPos)
			{
				SearchSkillRange(posX, posY - 1, nextPos);
			}
		}
	}

	/// <summary>
	/// エリアスキルの効果範囲内にいるキャラ数取得
	/// </summary>
	/// <returns>The unit cnt in skill area.</returns>
	/// <param name="areaID">Area I.</param>
	/// <param name="targetPos">Target position.</param>
	/// <param name="type">Type.</param>
	private int GetUnitCntInSkillArea_fromPos(int areaID, Vector2 targetPos, BattleSkillParam.eTargetType type,BattleUtil.eCorps corps)
	{
		int cnt = 0;
		List<Vector2> skillRangeList = new List<Vector2>();
		
		// The area always includes the centre cell. Area IDs 2 to 5 add a square of side
		// 2*(id-1)+1 around it, clipped to the map; for example, ID 3 covers a 5x5 block from two
		// cells left and below. Any other ID covers only the centre.
		skillRangeList.Add(targetPos);

		if (areaID > 1 && areaID < 6)
		{

			int startPosX = (int)targetPos.x - (areaID - 1);
			int startPosY = (int)targetPos.y - (areaID - 1);
			int length = ((areaID - 1) * 2) + 1;
			for (int X = startPosX; X < startPosX + length; X++)
			{
				if (X < 0)
				{
					// A column left of the map is set to -1, so the loop increment resumes at
					// column 0; the row loop clips the same way.
					X = -1;
					continue;
				}
				if (X >= BattleMapData.instance.mapWidth) break;
				for (int Y = startPosY; Y < startPosY + length; Y++)
				{
					if (Y < 0)
					{
						Y = -1;
						continue;
					}
					if (Y >= BattleMapData.instance.mapHeight) break;
					skillRangeList.Add(new Vector2((float)X, (float)Y));
				}
			}
		}

		BattleUnit[] targets;
		// Enemy-type skills count the opposite corps' array, Player-type skills this corps' array,
		// and other types every unit.
		if (type == BattleSkillParam.eTargetType.Enemy)
		{
			targets = corps == BattleUtil.eCorps.East ? BattleMainManager.Instance.GetUnitManager().westUnitArray :
				BattleMainManager.Instance.GetUnitManager().eastUnitArray;
		}
		else if (type == BattleSkillParam.eTargetType.Player)
		{
			targets = corps == BattleUtil.eCorps.East ? BattleMainManager.Instance.GetUnitManager().eastUnitArray :
				BattleMainManager.Instance.GetUnitManager().westUnitArray;
		}
		else
		{
			targets = BattleMainManager.Instance.GetUnitManager().unitArray;
		}
		foreach (Vector2 v in skillRangeList.ToArray())
		{
			foreach (BattleUnit u in targets)
			{
				// Units count only when their current grid cell matches an area cell and they are
				// not predicted dead by earlier AI moves this turn.
				if (u.GetGridPos().x == v.x && u.GetGridPos().y == v.y && u.DeadinAI == false)
				{
					cnt += 1;
				}
			}
		}
		return cnt;
	}
}
