/*
 * Builds and refreshes the battle field for BattleMainManager and runs its queue of display
 * processes. CreateMap picks a background by the local hour and lays terrain chips from the map
 * bytes. CreateUnits either creates a BattleUnit for each server record or updates the one already
 * registered under the same player and deck, then refreshes names, facing, the player list and the
 * visibility maps. CreateTowers reuses or creates building objects per tower record and hides the
 * ones the server no longer lists. The queue m_procList is a list of groups: PushProc appends a
 * new group, the Parallel variants join the last group, PushProcInsert places a group right after
 * m_currentProcIndex, and AbortProc unwinds groups back to the Main state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;




public partial class BattleMainManager : MonoBehaviour
{
    /// <summary>
    /// マップを作成
    /// </summary>
    /// <param name="mapData"></param>
    private void CreateMap(byte[] mapData, int bgId = -1)
    {

        //背景の設定
        if (BattleEntryInfo.regulation.environment == 0)
        {
            // The hour picks the background: 6 to 15 gives 1, 16 to 18 gives 2, and every other
            // hour gives 3. For example, at 17:00 the background loaded is "BackGround_b002", and
            // at 02:00 it is "BackGround_b003".
            int nowHour = LocalClock.GetNowTime().Hour;
            int bgNum = 3;
            if (nowHour >= 16 && nowHour < 19)
            {
                bgNum = 2;
            }
            else if (nowHour >= 6 && nowHour < 16)
            {
                bgNum = 1;
            }
            LoadFixedBG("BackGround_b00" + bgNum);
        }

        // Existing chips are deleted first, so calling CreateMap again rebuilds the terrain
        // instead of stacking a second layer on top of the old one.
        m_MapChipManager.Delete();

        // The grid is sized from BattleMapData before the chip manager is set up, because the chip
        // manager takes its dimensions from the grid's gridX and gridY.
        if (null != m_battlemap_objectparam)
        {
            BattleMapData.instance.Init(m_battlemap_objectparam.bytes, mapData);
            m_GridManager.Setup(BattleMapData.instance.mapWidth, BattleMapData.instance.mapHeight, m_mapScale, m_mapChipScale);
            //地形の配置
            m_MapChipManager.Setup(m_GridManager.gridX, m_GridManager.gridY, m_mapScale, m_mapChipScale);
        }
        else
        {
            // Debug.Break pauses the player in the editor, so a missing map asset stops play at
            // this point during development.
            Debug.LogError("Missing map data");
            Debug.Break();
        }

        // 地形作成
        for (int y = (BattleMapData.instance.mapHeight - 1); y >= 0; y--)
        {
            // Both loops count down from the last column and row to 0, so cells are visited from
            // the far corner back to the origin.
            for (int x = (BattleMapData.instance.mapWidth - 1); x >= 0; x--)
            {
                int mapData0 = BattleMapData.instance.getMapData(x, y);
                // A negative cell value means the cell has no terrain, so nothing is created
                // there.
                if (mapData0 >= 0)
                {
                    // An object without a BattleObject component is skipped before it gets a grid
                    // position or is registered with the chip manager.
                    GameObject go = m_GridManager.m_ObjectBuilder.CreateTerrain(mapData0);
                    BattleObject obj = go.GetComponent<BattleObject>();
                    if (null == obj)
                    {
                        continue;
                    }
                    // The grid position is set before BuildImmediate, and the chip is added to the
                    // manager only after it has been built.
                    obj.SetGridPos(new Vector2(x, y));
                    obj.BuildImmediate();
                    m_MapChipManager.Add(obj);
                }
            }
        }
    }

    /// <summary>
    /// ユニット作成
    /// </summary>
    /// <param name="units"></param>
    private void CreateUnits(RDHTypes.BattleUnitData[] units, int turn)
    {
        // A null array returns at once, so none of the name, player list or visibility refreshes
        // below run.
        if (null == units)
        {
            return;
        }

        // Set whenever at least one unit is newly created, so the player list and player marks are
        // rebuilt after the loop.
        bool filterUpdateNeeded = false;

        BattleObjectBuilder builder = m_GridManager.m_ObjectBuilder;

        // プレイヤー名に番号を付与するための一時変数
        List<int> notMine_userID = new List<int>(); // 自分を除くuserIDリスト

        // Unit scale is applied to the manager before any unit is created or updated in the loop.
        m_unitManager.SetScale(m_mapScale, m_unitScale);

        foreach (RDHTypes.BattleUnitData v in units)
        {
            // A buildingType above 0 marks a building, and buildingType minus 1 becomes its
            // eUnitType. For example, buildingType 2 creates the building with eUnitType value 1.
            bool isBuilding = (v.buildingType > 0) ? true : false;

            GameObject go;
            // deckID stays 0 for buildings, so a building is created from card ID 0 and only
            // infantry take a card from their deck.
            CardParam.eID deckID = (CardParam.eID)0;	// デッキリーダーのIDです
            CardParam.Element cardParam = new CardParam.Element();
            // m_battleUnit is a shared field. The lookup by player ID and deck ID decides between
            // creating a new unit and updating an existing one, and the field keeps the last unit
            // handled, which IsMovableGrid(Vector2) later reads.
            m_battleUnit = GetUnit(v.playerId, v.deck_id);

            if (m_battleUnit == null)
            {
                // ユニット新規生成
                filterUpdateNeeded = true;

                // The leader is deck_cards[0], and its card parameters give the job type used to
                // create the unit.
                if (!isBuilding) { deckID = (CardParam.eID)v.deck_cards[0].cardId; cardParam = CardParam.Get(deckID); }

                // Side 1 maps to East and every other value maps to West.
                BattleUtil.eCorps eCorp = (v.side == 1 ? BattleUtil.eCorps.East : BattleUtil.eCorps.West);
                // ダミーの場合は無い場合があるのでインスタンスを作っておく
                if (!isBuilding)
                {
                    go = builder.CreateUnit(cardParam.m_JobType, eCorp, BattleUnit.eUnitType.Normal);
                } else {
                    go = builder.CreateUnit((CardParam.eID)deckID, eCorp, (BattleUnit.eUnitType)(v.buildingType - 1));
                }
                m_battleUnit = go.GetComponent<BattleUnit>();

                if (!isBuilding) {
                    // Only buildings carry a BuildingElem. Its values are copied field by field
                    // from the server's buildingData.
                    m_battleUnit.BuildingElem = null;
                }
                else {
                    m_battleUnit.BuildingElem = new cpu_building_unit.Element();
                    m_battleUnit.BuildingElem.m_Attack = v.buildingData.attack;
                    m_battleUnit.BuildingElem.m_AttackType = (cpu_building_unit.AttackType)v.buildingData.attackType;
                    m_battleUnit.BuildingElem.m_Defence = v.buildingData.defence;
                    m_battleUnit.BuildingElem.m_GridScale = (BattleUtil.eGridScale)v.buildingData.gridScale;
                    m_battleUnit.BuildingElem.m_Intelligence = v.buildingData.intelligence;
                    m_battleUnit.BuildingElem.m_Name = v.buildingData.name;
                    m_battleUnit.BuildingElem.m_Range = v.buildingData.range;
                    m_battleUnit.BuildingElem.m_ScoutArea = v.buildingData.scoutArea;
                    m_battleUnit.BuildingElem.m_Soldier = v.buildingData.soldier;
                    m_battleUnit.BuildingElem.m_typeID = (cpu_building_unit.BuildingType)v.buildingData.typeID;
                    // 建造物ごとにサイズ変更
                    if (m_battleUnit.UnitType == BattleUnit.eUnitType.Normal) {
                        switch (m_battleUnit.BuildingElem.m_GridScale) { // ビルドが行われるまでは、グリッドのサイズだけ更新する
                            case BattleUtil.eGridScale.One:
                                m_battleUnit.SetSize(new Vector2(1.0f, 1.0f));
                                break;
                            case BattleUtil.eGridScale.Two_horizon:
                                m_battleUnit.SetSize(new Vector2(2.0f, 1.0f));
                                break;
                            case BattleUtil.eGridScale.Two_vertical:
                                m_battleUnit.SetSize(new Vector2(1.0f, 2.0f));
                                break;
                            case BattleUtil.eGridScale.Four:
                                m_battleUnit.SetSize(new Vector2(2.0f, 2.0f));
                                break;
                            case BattleUtil.eGridScale.Three_horizon:
                                m_battleUnit.SetSize(new Vector2(3.0f, 1.0f));
                                break;
                            case BattleUtil.eGridScale.Three_vertical:
                                m_battleUnit.SetSize(new Vector2(1.0f, 3.0f));
                                break;
                            case BattleUtil.eGridScale.Six:
                                m_battleUnit.SetSize(new Vector2(3.0f, 3.0f));
                                break;
                        }
                    }
                }

                m_battleUnit.SetGridPos(new Vector2(v.x, v.y));
                m_battleUnit.userID = v.playerId;
                m_battleUnit.userLv = v.playerLv;
                m_battleUnit.deckID = v.deck_id;
                if (!isBuilding) {
                    m_battleUnit.unitID = v.deck_cards[0].cardId;
                    m_battleUnit.unitLv = v.deck_cards[0].lv;
                }
                else {
                    m_battleUnit.unitID = 0;
                    m_battleUnit.unitLv = 1;
                }
                m_battleUnit.userName = v.name;
                m_battleUnit.user_name = v.name; //for log output
                m_battleUnit.HP = v.hp;
                m_battleUnit.reviveTurn = v.revive_turn;
                if (m_battleUnit.corps == ownCorps) {
                    m_battleUnit.dummy_player_unit = v.dummy_player_unit;
                }
                else {
                    m_battleUnit.dummy_player_unit = false;
                }
                m_battleUnit.skillpoint = v.sp;
                m_battleUnit.SetStatusChange(v.statusChange);
                m_battleUnit.statusChangeRecord = v.statusChangeRecord;
                if (!isBuilding) {
                    // For a deck of n cards, membersID and membersLv hold cards 1 to n-1, while
                    // membersBreakCnt holds all n with the leader at index 0. For example, 4 cards
                    // give member arrays of length 3 and a break-count array of length 4.
                    m_battleUnit.membersID = new int[v.deck_cards.Length - 1];
                    m_battleUnit.membersBreakCnt = new int[v.deck_cards.Length];
                    m_battleUnit.membersBreakCnt[0] = v.deck_cards[0].breakcnt;
                    m_battleUnit.membersLv = new int[v.deck_cards.Length - 1];
                    for (int i = 1; i < v.deck_cards.Length; i++) {
                        m_battleUnit.membersID[i - 1] = v.deck_cards[i].cardId;
                        m_battleUnit.membersBreakCnt[i] = v.deck_cards[i].breakcnt;
                        m_battleUnit.membersLv[i - 1] = v.deck_cards[i].lv;
                    }
                } else {
                    m_battleUnit.membersID = new int[0];
                    m_battleUnit.membersBreakCnt = new int[1];
                    m_battleUnit.membersLv = new int[0];
                }
                // Each other player's user ID is collected once, and only from infantry units, for
                // the name numbering after the loop.
                if (playerID == v.playerId) {
                    m_battleUnit.isSelf = true;
                    ownCorps = m_battleUnit.corps;
                }else if (!isBuilding && !notMine_userID.Contains(m_battleUnit.userID)) {
                    notMine_userID.Add(m_battleUnit.userID); // userIDを格納
                }

                m_battleUnit.isAllied = false;
                // A unit already flagged dead is revived at its server position when the server
                // reports HP left. With 0 HP its GameObject is deactivated instead.
                if (m_battleUnit.isDead)
                {
                    if (m_battleUnit.HP > 0)
                    {
                        m_battleUnit.Revive(new Vector2(v.x, v.y));
                    }
                    else
                    {
                        m_battleUnit.gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_battleUnit.ResetColor();
                }

                // 向きを設定
                if (!isBuilding)
                {
                    // Infantry face by side, East toward eLT and West toward eRB. Buildings take
                    // buildingData.dir, where 0 to 3 map to eRB, eLT, eRT and eLB, and any other
                    // value keeps eLB.
                    if (m_battleUnit.corps == BattleUtil.eCorps.East)
                    {
                        m_battleUnit.SetDirection(GridableObject.eDirection.eLT);
                    }
                    else
                    {
                        m_battleUnit.SetDirection(GridableObject.eDirection.eRB);
                    }
                }
                else {
                    GridableObject.eDirection dir = GridableObject.eDirection.eLB;
                    switch (v.buildingData.dir) {
                        case 0:
                            dir = GridableObject.eDirection.eRB;
                            break;
                        case 1:
                            dir = GridableObject.eDirection.eLT;
                            break;
                        case 2:
                            dir = GridableObject.eDirection.eRT;
                            break;
                        case 3:
                            dir = GridableObject.eDirection.eLB;
                            break;
                    }
                    m_battleUnit.SetDirection(dir);
                }

                m_battleUnit.SetupMembers();
                m_iconManager.CreateIcon(m_battleUnit);
                m_iconManager.SetPUPIcon(m_battleUnit, v.statusChange);
                // A dead unit's icon is made fully transparent, and the living branch clears the
                // doom counter display.
                if (m_battleUnit.isDead) {
                    m_iconManager.SetAlpha(m_battleUnit, 0.0f);
                } else {
                    m_battleUnit.ResetColor();
                    m_battleUnit.SetDoomCnt(0); // ログにないSetDoomCntだと正しく表示しない
                }

                if (m_battleUnit.BuildingElem != null) {
                    // For buildings, the soldier count replaces both HP and maxHP, which overrides
                    // the v.hp assigned earlier. The building's attack, defence and intelligence
                    // replace the unit's stats.
                    int soldier = m_battleUnit.BuildingElem.m_Soldier;
                    m_battleUnit.maxHP = m_battleUnit.HP = soldier; // 建造物には歩兵パラメータが無い
                    m_battleUnit.attack = m_battleUnit.BuildingElem.m_Attack;
                    m_battleUnit.defence = m_battleUnit.BuildingElem.m_Defence;
                    m_battleUnit.intelligence = m_battleUnit.BuildingElem.m_Intelligence;
                }

                // The sprite type is set from the final grid cell before the unit is registered
                // with both the grid and the unit manager.
                m_battleUnit.SetUnitSpriteType(v.x, v.y);

                m_GridManager.AddObject(m_battleUnit);
                m_unitManager.Add(m_battleUnit);
            }
            else
            {
                // Update path: position, HP, revive turn and skill points are refreshed from the
                // record, and the unit is not rebuilt.
                m_battleUnit.SetGridPos(new Vector2(v.x, v.y));
                m_battleUnit.HP = v.hp;
                m_battleUnit.HP_beforeRecovery = v.hp_beforeRecovery;
                m_battleUnit.reviveTurn = v.revive_turn;
                if (m_battleUnit.corps == ownCorps) {
                    m_battleUnit.dummy_player_unit = v.dummy_player_unit;
                }
                else {
                    m_battleUnit.dummy_player_unit = false;
                }
                m_battleUnit.skillpoint = v.sp;
                if (m_battleUnit.UnitType == BattleUnit.eUnitType.Normal) {
                    m_battleUnit.SetStatusChange(v.statusChange);
                    m_battleUnit.statusChangeRecord = v.statusChangeRecord;
                    // The doom counter is cleared when the current turn does not belong to this
                    // unit's corps, or when the server reports a nonzero doom count while the doom
                    // icon is hidden.
                    if (BattleEntryInfo.GetTurnCorps(turn) != m_battleUnit.corps || (v.statusChange.doomCnt != 0 && !m_iconManager.Get(m_battleUnit).m_DoomObj.activeSelf)) {
                        m_battleUnit.SetDoomCnt(0);
                    }
                    m_battleUnit.statusChangeTurn = v.statusChangeTurn;
                    m_iconManager.SetTargetDisp(m_battleUnit, false, false);
                    // 対戦のリプレイ中はユニットの表示を消す
                    if (replayMode == BattleMainManager.eReplayMode.Normal && (hiddenUIMode == BattleMainManager.ehiddenUIType.None || m_battleUnit.isSelf))
                    {
                        // Icons become fully opaque in normal replay mode when the UI is not
                        // hidden or the unit is the player's own. When watching a continued match
                        // they become fully transparent. In other cases the alpha is left
                        // unchanged.
                        m_iconManager.SetAlpha(m_battleUnit, 1.0f);
                    } else if (watchingMode && continuationWatch) {
                        m_iconManager.SetAlpha(m_battleUnit, 0.0f);
                    }
                } else {
                    // 陣営が変わっていたら
                    BattleUtil.eCorps corps = BattleUtil.GetCorps((GameServer.eSide)(v.side));
                    // Non-infantry units can change side. Transfar is called while corps still
                    // holds the old side, and the sprite is then swapped to the
                    // BUILDING_SPRITE_NAME entry indexed by the new corps value.
                    if (corps != m_battleUnit.corps)
                    {
                        // リストを変える
                        m_unitManager.Transfar(m_battleUnit);
                        // 陣営変更
                        m_battleUnit.corps = corps;
                        // ビルドアイコンの陣営を変更
                        m_iconManager.SetCorps(m_battleUnit, m_battleUnit.corps);
                        // 画像を変更
                        m_battleUnit.m_Sprite.spriteName = m_GridManager.m_ObjectBuilder.BUILDING_SPRITE_NAME[(int)m_battleUnit.corps];
                        m_battleUnit.m_Sprite.MakePixelPerfect();
                    }

                }

                // 職種変更
                if (!isBuilding && v.job_type != -1 && v.job_type != (int)m_battleUnit.jobType)
                {
                    // Runs only for infantry, and only when the server sends a job type that is
                    // not -1 and differs from the current one.
                    m_battleUnit.ChangeJob((CardParam.eJobType)v.job_type);
                }

                // ステルス系
                if (m_battleUnit.GetStatusChange().ambush == 0)
                {
                    // リプレイ画面の変遷後になった場合は座標を強制移動に変更
                    if (replayMode == BattleMainManager.eReplayMode.OnlyLog)
                    {
                        // When the unit is not hidden by ambush and only the log is being
                        // replayed, its display is reset to Normal through the forced-move path.
                        m_battleUnit.SetUnitDisp(BattleUnit.eUnitDisp.Normal, false, true);
                    }
                }
                // 潜伏状態
                else
                {
                    // A unit in ambush keeps its color reset and its icon fully transparent.
                    m_battleUnit.ResetColor();
                    m_iconManager.SetAlpha(m_battleUnit, 0.0f);
                }
                // 無理やりコールアップさせる。
                m_battleUnit.CallUpImmediate();


                // A dead unit whose doom count is not the death value has its icon hidden, then is
                // revived if HP remains or is deactivated otherwise.
                if (m_battleUnit.isDead && m_battleUnit.GetStatusChange().doomCnt != BattleSkillParam.DoomCnt_DieNum) {
                    m_iconManager.SetAlpha(m_battleUnit, 0f);
                    if (m_battleUnit.HP > 0)
                    {
                        m_battleUnit.Revive(new Vector2(v.x, v.y));
                    }
                    else
                    {
                        m_battleUnit.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_battleUnit.GetStatusChange().doomCnt != BattleSkillParam.DoomCnt_DieNum)
                    {
                        if (v.hp != v.hp_beforeRecovery)
                        {
                            m_battleUnit.HP = v.hp_beforeRecovery;
                        }
                        m_iconManager.SetHPGageDisp(m_battleUnit);
                    }
                    m_iconManager.SetPUPIcon(m_battleUnit, v.statusChange);
                    // Skill display is switched off only when the unit's icon is fully opaque.
                    if (m_iconManager.Get(m_battleUnit.userID, m_battleUnit.deckID).alpha == 1.0f)
                    {
                        m_iconManager.SetDispSkill(m_battleUnit, false);
                    }
                    if (v.hp != v.hp_beforeRecovery)
                    {
                        m_battleUnit.HP = v.hp;
                    }
                }

                m_battleUnit.SetUnitSpriteType(v.x, v.y);

                // ユニットが消されていたら再登録する。
                if (!m_GridManager.IsExistObject(m_battleUnit))
                {
                    // A unit that the grid no longer holds is registered again, so later position
                    // lookups can find it.
                    m_GridManager.AddObject(m_battleUnit);
                }
            }

        }
        // プレイヤー名に番号付与
        if(!BattleEntryInfo.vsCPU)
        {
            // Names are numbered only in battles against other players, not against the CPU.
            AddNameNumber_withoutMine(notMine_userID); // 基本的な仕組みはプレイヤーリスト表示時の名前変更と同じ
        }

        if (turn <= 1)
        {
            // Corps facing is set only on turn 1 or earlier, so later calls keep whatever facing
            // the units have by then.
            SetCorpsDirection();
        }

        // The player list is rebuilt when a unit was created or the list window is in Max mode.
        // The list opens on the own side's list, and it is not set up if ownCorps is neither East
        // nor West.
        if (filterUpdateNeeded || m_playerListWindow.mode == PlayerListWindow.eMode.Max)
        {
            //プレイヤーメニュー表示
            InitPlayerMark();
            m_PlayerSettingController.Init();
            m_iconManager.SetPlayerNumbers();
            if (ownCorps == BattleUtil.eCorps.East)
            {
                m_playerListWindow.Setup(PlayerListWindow.eMode.EastList);
            }
            else if (ownCorps == BattleUtil.eCorps.West)
            {
                m_playerListWindow.Setup(PlayerListWindow.eMode.WestList);
            }
        }

        if (mode == BattleMainManager.eMode.BattleNotStartedYet)
        {
            // Before the battle starts, enemy infantry is hidden and own and neutral infantry are
            // shown with invisible icons.
            SetUnitDisp_waitStartBattle();
        }


        // Units stay selectable while towers are made unselectable.
        m_unitManager.SelectionEnable(true);


        m_unitManager.SelectionEnableTowers(false);

        // The visibility map is reset first, then computed for the own side and then the enemy
        // side.
        InitVisibleMap();
        UpdateVisibleMap(ownCorps, false);
        UpdateVisibleMap(enemyCorps, false);

        m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);

        if (mode == BattleMainManager.eMode.BattleNotStartedYet)
        {
            // Before the battle starts, every battle icon is made transparent after the offsets
            // have been applied.
            m_unitManager.SetAllBattleIconAlpha(m_iconManager, 0f);
        }
    }

    /// <summary>
    /// Each listed user's units are sorted by deck ID and get " 1", " 2" and so on appended to
    /// their current userName. For example, decks 5 and 2 become "name 2" and "name 1". The new
    /// name is also sent to that unit's icon.
    /// </summary>
    private void AddNameNumber_withoutMine(List<int> notMine_userID)
    {
        foreach (int uid in notMine_userID)
        {
            List<BattleUnit> Players = m_unitManager.GetUnitList(uid);
            if (Players.Count > 0)
            {
                Players.Sort((BattleUnit a, BattleUnit b) => { return a.deckID - b.deckID; });
                int n = 1;
                foreach (BattleUnit unit in Players)
                {
                    unit.userName += (" " + n);
                    m_iconManager.SetName(unit, unit.userName);
                    n++;
                }
            }
        }

    }

    /// <summary>
    /// Makes each side's living infantry face the other side. Buildings and dead units keep their
    /// direction.
    /// </summary>
    private void SetCorpsDirection()
    {
        //全ての西の兵が一番最初の東の兵に勝手に向いてしまうバグの対策
        Vector2 chkEast = BattleEntryInfo.vsCPU ? m_unitManager.eastUnitList[0].GetGridPos() : new Vector2(-1, -1);
        //その場所に歩兵がいるかチェック
        BattleUnit chkBu = GetUnitByGridPos(chkEast);
        if (chkBu != null)
        {
            //いたら西がそっち見る
            foreach (BattleUnit unit in m_unitManager.westUnitList)
            {
                if (unit.isDead || unit.UnitType != BattleUnit.eUnitType.Normal)
                { continue; }
                unit.SetDirection(chkEast);
            }
        }
        else if(m_unitManager.eastUnitList != null && m_unitManager.eastUnitList.Count > 0)
        {
            //いないなら適当にベースキャンプ方向見る
            foreach (BattleUnit unit in m_unitManager.westUnitList)
            {
                if (unit.isDead || unit.UnitType != BattleUnit.eUnitType.Normal)
                { continue; }
                unit.SetDirection(m_unitManager.eastUnitList[0].GetGridPos());
            }
        }

        // Same check in the other direction: east infantry turn toward the first west unit's cell.
        Vector2 chkWest = BattleEntryInfo.vsCPU ? m_unitManager.westUnitList[0].GetGridPos() : new Vector2(-1, -1);
        chkBu = GetUnitByGridPos(chkWest);
        if(chkBu != null)
        {
            foreach (BattleUnit unit in m_unitManager.eastUnitList)
            {
                if (unit.isDead || unit.UnitType != BattleUnit.eUnitType.Normal)
                { continue; }
                unit.SetDirection(chkWest);
            }
        }else if (m_unitManager.westUnitList != null && m_unitManager.westUnitList.Count > 0)
        {
            foreach (BattleUnit unit in m_unitManager.eastUnitList)
            {
                if (unit.isDead || unit.UnitType != BattleUnit.eUnitType.Normal)
                { continue; }
                unit.SetDirection(m_unitManager.westUnitList[0].GetGridPos());
            }
        }
    }

    /// <summary>
    /// 戦闘開始前はユニットを非表示にする。
    /// ただし、初めてロードする時は味方ユニットのみ表示
    /// </summary>
    private void SetUnitDisp_waitStartBattle() {

        // The lists are chosen from ownCorps, so a corps other than West is treated as East.
        List<BattleUnit> listOwn, listEnemy;

        //味方を出す
        if (ownCorps == BattleUtil.eCorps.West)
        {
            listOwn = m_unitManager.westUnitList;
            listEnemy = m_unitManager.eastUnitList;
        }else{
            listOwn = m_unitManager.eastUnitList;
            listEnemy = m_unitManager.westUnitList;
        }

        //敵を消す
        foreach (BattleUnit unit in listEnemy)
        {
            // Only Normal units change here, so buildings keep their current active state.
            if (unit.UnitType != BattleUnit.eUnitType.Normal)
            { continue; }
            unit.gameObject.SetActive(false);
            m_iconManager.SetAlpha(unit, 0f);
        }

        //味方出す
        foreach (BattleUnit unit in listOwn)
        {
            if (unit.UnitType != BattleUnit.eUnitType.Normal)
            { continue; }
            unit.gameObject.SetActive(true);
            // Own and neutral units are activated, but their icons are still set fully
            // transparent, like the enemies'.
            m_iconManager.SetAlpha(unit, 0f);
        }

        //中立出す
        foreach (BattleUnit unit in m_unitManager.neutralUnitList)
        {
            if (unit.UnitType != BattleUnit.eUnitType.Normal)
            { continue; }
            unit.gameObject.SetActive(true);
            m_iconManager.SetAlpha(unit, 0f);
        }
    }


    private int MakeTempID()
    {
        // The post-increment returns the current value before advancing it. For example, with
        // m_tempID at 5 this returns 5 and leaves 6.
        return m_tempID++;
    }

    private int GetTempUnitID(CardParam.eJobType jobType = CardParam.eJobType.eInvalid)
    {
        // Unity's integer Random.Range excludes its upper bound, so the first pick lies in 0 to
        // Length-2. With eInvalid that first pick is returned at once.
        int idx = UnityEngine.Random.Range(0, MEMBERS_TBL.Length - 1);

        while(true)
        {
            CardParam.Element element = CardParam.Get((CardParam.eID)MEMBERS_TBL[idx]);
            if(jobType == CardParam.eJobType.eInvalid){ return MEMBERS_TBL[idx]; }
            if (element != null && element.m_JobType == jobType){ return MEMBERS_TBL[idx]; }
            
            // Draws again until an entry with the requested job type is found, so the table needs
            // such an entry among the indices MathFunc.RandomRange can return.
            idx = MathFunc.RandomRange(0, MEMBERS_TBL.Length - 1);
        }
    }


    /// <summary>
    /// 拠点が存在するか
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private bool IsBuildingObjectExists(Vector2 pos)
    {
        // Returns true only for a building object that is active in the hierarchy, and false when
        // the cell has no objects at all.
        GridableObject[] list = m_GridManager.GetObjectsByGridPos(pos);
        if (null == list)
        {
            return false;
        }

        foreach (GridableObject go in list)
        {

            if (go is BattleBuildingObject && go.gameObject.activeInHierarchy)
            {
                return true;
            }
        }

        return false;
    }

    private void BuildTowerBase(int turn, BattleUnit unit, int x, int y)
    {
        // The unit's icon is made fully opaque only when a unit is given and no UI hiding mode is
        // active.
        if( unit != null && hiddenUIMode == ehiddenUIType.None)
        {
            m_iconManager.SetAlpha(unit, 1.0f);
        }

        RDHTypes.TowerData td = new RDHTypes.TowerData();
        // Only the coordinates carry real values, and every other numeric field is set to -1
        // before being handed to BuildTower.
        td.hp = -1;
        td.maxhp = -1;
        td.buildRemain = -1;
        td.kind = -1;
        td.belonging = -1;
        td.x = x;
        td.y = y;

        BuildTower(turn, unit, td);
    }

    private BattleBuildingObject BuildTower(BattleUnit unit, BattleBuildingObject bo)
    {
        // This overload registers the object it is given with the grid, but calls BuildBase on the
        // m_buildingObject field.
        LogStartBuilding(unit);
        m_buildingObject.BuildBase();
        m_GridManager.AddObject(bo);

        return bo;
    }

    private BattleBuildingObject BuildTower(int turn, BattleUnit unit, RDHTypes.TowerData td)
    {
        // The first building object already on the cell is reused. It is not added to the grid
        // again, and the start or finish message is logged from the result of Build.
        GridableObject[] list = m_GridManager.GetObjectsByGridPos(new Vector2(td.x, td.y));
        if (null != list)
        {
            foreach (GridableObject go in list)
            {
                if (go is BattleBuildingObject)
                {
                    BattleBuildingObject tower = go as BattleBuildingObject;

                    if (tower.Build(td))
                    {
                        LogFinishedBuilding(unit);
                    }
                    else
                    {
                        LogStartBuilding(unit);
                    }

                    return tower;
                }
            }
        }

        // With no building on the cell, an object of kind 0 is created. Null is returned when it
        // has no BattleBuildingObject component.
        int kindObject = 0;
        BattleBuildingObject newTower = m_GridManager.m_ObjectBuilder.CreateObject(kindObject).GetComponent<BattleBuildingObject>();
        if (null == newTower)
        {
            return null;
        }

        // Build returning true logs a finished building, and false logs a building that has been
        // started.
        if (newTower.Build(td))
        {
            LogFinishedBuilding(unit);
        }
        else
        {
            LogStartBuilding(unit);
        }

        m_GridManager.AddObject(newTower);

        return newTower;
    }

    private void CreateTowers(RDHTypes.TowerData[] towers)
    {
        if (null == towers)
        {
            return;
        }

        // The list of existing buildings is captured before any tower is built or created.
        List<BattleBuildingObject> list = m_GridManager.GetBuildingObjects();

        List<BattleBuildingObject> buildObjList = new List<BattleBuildingObject>();
        foreach (RDHTypes.TowerData td in towers)
        {
            buildObjList.Add(BuildTower(0, null, td));
        }

        foreach (BattleBuildingObject obj in list)
        {
            if (!buildObjList.Contains(obj))
            {
                // A building that no tower record produced is hidden, not removed from the grid.
                obj.hidden = true;
            }
        }
    }

    // ビルド進行の計算を飛ばして設置済の状態に出力したい時のみ呼び出す
    public void CreateTowers_Proc( RDHTypes.TowerData[] towers)
    {
        CreateTowers( towers );
    }

    /// <summary>
    /// 各オブジェのサイズを変更
    /// </summary>
    /// <param name="mapScale"></param>
    /// <param name="unitScale"></param>
    public void SetSize(float mapScale, float chipScale, float unitScale)
    {
        // The three scales are stored before Resize, because Resize reads them from the fields.
        m_mapScale = mapScale;
        m_mapChipScale = chipScale;
        m_unitScale = unitScale;

        Resize();
    }

    /// <summary>
    /// サイズリサイズ
    /// </summary>
    public void Resize()
    {
        // グリッドマネージャのサイズ変更
        m_GridManager.SetSize(m_mapScale, m_mapChipScale);

        // マップチップのスケール
        m_MapChipManager.SetScale(m_mapScale, m_mapChipScale);

        // ユニットのスケール
        m_unitManager.SetScale(m_mapScale, m_unitScale);

        // ± マークのサイズ変更
        m_unitMarker.UpdateSize();
    }

    private void PushProc(BattleMainManager.ProcessBase proc)
    {
        // Uses the turnCount member as the turn stamp for the new group.
        PushProc(turnCount, proc);
    }

    private void PushProc(int turn, BattleMainManager.ProcessBase proc)
    {
        // Each call creates a new single-entry group at the end of the queue, stamped with the
        // turn and the current m_procGroup.
        List<BattleMainManager.ProcessBase> list = new List<BattleMainManager.ProcessBase>();
        proc.turn = turn;
        proc.group = m_procGroup;
        list.Add(proc);

        m_procList.Add(list);
    }

    public void PushProc_SelectUnit(BattleUnit unit, bool focus = true, bool dispStatus = true)
    {
        // Queued like any other process, so the selection happens only after the groups ahead of
        // it have run.
        BattleMainManager.PROC_SelectUnit proc = new BattleMainManager.PROC_SelectUnit(unit, focus, dispStatus);
        PushProc(proc);
    }

    public void PushProc_UnSelectUnit(bool isProcInContructor)
    {
        BattleMainManager.PROC_UnselectUnit proc = new BattleMainManager.PROC_UnselectUnit(isProcInContructor, true);
        PushProc(proc);
    }

    //ユニットを別のユニットとどかしているので再チェックさせる
    public void PushProc_AfterMove()
    {
        BattleMainManager.PROC_WaitAfterMove proc = new BattleMainManager.PROC_WaitAfterMove();
        PushProc(proc);
    }

    public void PushProc_GridFocusing(Vector2 pos)
    {
        // Centers on the cell with a 0.5 value and UNIT_CENTERING_SEC for both timings.
        BattleMainManager.PROC_GridFocusing proc = new BattleMainManager.PROC_GridFocusing(pos, 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
        PushProc(proc);
    }

    /// <summary>
    /// 生存ユニットリストから選択した時の挙動
    /// </summary>
    /// <param name="unit"></param>
    public void ChooseUnitInList(BattleUnit unit)
    {
        //バトルリプレイ中で、ポーズ中なら中味が違うので別の処理を行う
        if (replayMode == eReplayMode.Normal && m_replayWindow.pause)
        {
            // While a replay is paused, the camera only centers on the unit and highlights it. The
            // selection state is left unchanged.
            SetBGScrollToCenteringBuilding(unit, UNIT_CENTERING_SEC);
            ResetAllUnitColor();
            unit.StartColorTween();
            return;
        }

        // 既に選択中のユニットがあれば、状態を元に戻す
        BattleUnit currentUnit = GetCurrentUnit();
        if (currentUnit != null)
        {
            // The previous selection is undone first. Choosing the same player and deck again
            // clears the selection, so a second tap works as a toggle.
            currentUnit.CallUpMembers();
            currentUnit.ResetColor();
            HideMovableArea();

            // 既に選択中のユニットと同じ場合は終了
            if ((currentUnit.userID == unit.userID) && (currentUnit.deckID == unit.deckID))
            {
                SetCurrentUnit(null);
                return;
            }
        }

        // 死亡中なら終了
        if (unit.isDead)
        {
            // A dead unit cannot be selected, and choosing it leaves no unit selected.
            SetCurrentUnit(null);
            return;
        }

        // The camera centers on the unit and the unit becomes current before its members are
        // deployed and its area is shown.
        SetTargetGridCentering(unit.GetGridPos(), UNIT_CENTERING_SEC);
        SetCurrentUnit(unit);

        // 編成を表示
        if (!unit.deployed)
        {
            unit.DeployMembers();
        }

        // 移動可能範囲を表示
        if( unit.UnitType == BattleUnit.eUnitType.Normal )
        {
            bool mistOfWarDisabled = false;
            // When the environment is 1 and the unit is an enemy, the fog-of-war flag is passed to
            // the area display.
            if(BattleEntryInfo.regulation.environment == 1 && unit.corps == Instance.enemyCorps) mistOfWarDisabled = true;

            // An actionable unit shows its movable area with the first argument true. A unit that
            // cannot act shows it with false, but only if it has not yet entered an action or a
            // move.
            if (this.IsUnitActionable(unit))
            {
                DispMovableArea(true, mistOfWarDisabled);
            }
            else if (!unit.enteredAction && !unit.enteredMove)
            {
                DispMovableArea(false, mistOfWarDisabled);
            }
        }else if(unit.BuildingElem.m_Range > 0 ){
            // A non-infantry unit shows only its attack range, and only when its building range is
            // above 0.
            DispAttackRange(false);
        }
    }

    //プレイヤーリスト -> ユニット詳細画面 -> プレイヤー詳細画面　の操作を行う
    public void ChooseUnitToSelectUnit()
    {
        // Does nothing when no unit is selected.
        BattleUnit currentUnit = GetCurrentUnit();
        if( currentUnit == null)
        {
            return;
        }

        //proc操作を兼ねるためにPushProc
        BattleMainManager.PROC_SelectUnit proc = new BattleMainManager.PROC_SelectUnit(currentUnit, false);
        // The current unit is pushed as a select process with focus turned off, and the card tween
        // runs only when the unit belongs to the local player.
        PushProc(proc);
        if (currentUnit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID)
		{
            //自軍ならカードをびよーんとする
            m_PlayerSettingController.StartMoveTween(currentUnit.deckID);
        }
    }

    private void PushProcParallel(BattleMainManager.ProcessBase proc)
    {
        // Uses m_turnCount as the turn stamp.
        PushProcParallel(m_turnCount, proc);
    }

    private void PushProcParallel(int turn, BattleMainManager.ProcessBase proc)
    {
        // With an empty queue this falls back to PushProc, so the process starts a new group.
        if (m_procList.Count == 0)
        {
            PushProc(proc);
            return;
        }

        // Appended to the last group, so it runs alongside the processes already in that group.
        List<BattleMainManager.ProcessBase> list = m_procList[m_procList.Count - 1];
        proc.turn = turn;
        proc.group = m_procGroup;
        list.Add(proc);
    }

    private void PushProcInsert(int turn, BattleMainManager.ProcessBase proc)
    {
        // The new group goes right after the one now running, ahead of anything queued later.
        PushProcInsert(m_currentProcIndex + 1, turn, proc);
    }

    private void PushProcInsert(int i, int turn, BattleMainManager.ProcessBase proc)
    {
        // Unlike PushProc, only the turn is stamped, and proc.group is left as the caller set it.
        List<BattleMainManager.ProcessBase> list = new List<BattleMainManager.ProcessBase>();
        proc.turn = turn;
        list.Add(proc);
        m_procList.Insert(i, list);
    }

    private bool isProcFinished
    {
        get
        {
            // Only the last group is checked. An empty queue counts as finished, and otherwise
            // every process in that group must report isFinished.
            if (m_procList.Count == 0)
            {
                return true;
            }

            List<BattleMainManager.ProcessBase> list = m_procList[m_procList.Count - 1];

            foreach (BattleMainManager.ProcessBase proc in list)
            {
                if (!proc.isFinished)
                {
                    return false;
                }
            }

            return true;
        }
    }


    private void PushProcBackground(int turn, BattleMainManager.ProcessBase proc)
    {
        // Same grouping as the main queue, kept in the separate background list
        // m_procListBackground.
        List<BattleMainManager.ProcessBase> list = new List<BattleMainManager.ProcessBase>();
        proc.turn = turn;
        proc.group = m_procGroup;
        list.Add(proc);

        m_procListBackground.Add(list);
    }

    private void PushProcBackgroundParallel(int turn, BattleMainManager.ProcessBase proc)
    {
        if (m_procListBackground.Count == 0)
        {
            PushProcBackground(turn, proc);
            return;
        }

        List<BattleMainManager.ProcessBase> list = m_procListBackground[m_procListBackground.Count - 1];
        proc.turn = turn;
        proc.group = m_procGroup;
        list.Add(proc);
    }

    public void AbortProc()
    {
        // nextState starts at Main, so an empty queue exits the loop after one pass.
        BattleMainManager.eState nextState = BattleMainManager.eState.Main;
        do
        {
            if (m_procList.Count > 0)
            {
                // The index is clamped into range before the group is read.
                if (m_currentProcIndex >= m_procList.Count)
                {
                    m_currentProcIndex = m_procList.Count - 1;
                }
                if (m_currentProcIndex < 0)
                {
                    m_currentProcIndex = 0;
                }

                // Every process in the group is aborted, and nextState ends up as the state of the
                // last process in it.
                foreach (BattleMainManager.ProcessBase obj in m_procList[m_currentProcIndex])
                {
                    nextState = obj.state;
                    obj.Abort();
                    Debug.Log("Abort : " + obj.ToString());
                }

                // A group whose last state is not Main is removed, and the loop repeats on the
                // group that now sits at the same index. It stops at a group ending in Main or
                // when the queue is empty.
                if (nextState != BattleMainManager.eState.Main)
                {
                    m_procList.RemoveAt(m_currentProcIndex);
                }
            }
        } while (nextState != BattleMainManager.eState.Main && m_procList.Count > 0);
        // The index is set past the last group, so nothing left in the queue is treated as
        // running.
        m_currentProcIndex = m_procList.Count;
        if (m_currentProcIndex < 0)
        {
            m_currentProcIndex = 0;
        }

        // Open dialogs are closed so that the manager can go back to Main. The black board is
        // hidden together with the confirm window.
        if (ConfirmWindow.Instance.isOpen)
        {
            ConfirmWindow.Instance.Close();
            CommonBlackBoardController.Instance.Hide();
        }
        if (WaitConfirmWindow.Instance.isOpen)
        {
            WaitConfirmWindow.Instance.Close();
        }
        if (ErrorWindow.Instance.isOpen)
        {
            ErrorWindow.Instance.CloseImmediate();
        }

        SetState(BattleMainManager.eState.Main);
    }

    // ウィンドウが開いていたら true を返す
    public bool IsWindowOpen()
    {
        if (ConfirmWindow.Instance.isOpen || WaitConfirmWindow.Instance.isOpen || ErrorWindow.Instance.isOpen)
        {
            return true;
        }
        return false;
    }

    public void ClearProc()
    {
        // Clears both queues and resets both indices to 0.
        m_procList.Clear();
        m_currentProcIndex = 0;
        m_procListBackground.Clear();
        m_currentProcIndexBackground = 0;
    }

    public BattleUnit GetUnit(int userID, int deckID)
    {
        return m_unitManager.GetUnit(userID, deckID);
    }

    public BattleUnit[] GetUnit(int userID)
    {
        return m_unitManager.GetUnit(userID);
    }

    public BattleUnit GetUnitByGridPos(Vector2 gridPos, int uniqueID = -1, bool nextGrid = false)
    {
        // Neighbouring cells are searched only when nothing stands on the exact cell and nextGrid
        // is true.
        List<BattleUnit> list = m_unitManager.GetUnitList(gridPos);
        if (list.Count == 0 && nextGrid)
        {
            list = m_unitManager.GetUnitList(gridPos, nextGrid);
        }

        foreach (BattleUnit unit in list)
        {
            // Units flagged TowerWithGuard are skipped. With a uniqueID given, the first unit
            // whose ID differs is returned. For example, with units 7 and 9 on the cell, passing 7
            // returns unit 9.
            if (unit.TowerWithGuard) continue;
            if (uniqueID != -1)
            {
                if (unit.uniqueID != uniqueID)
                {
                    return unit;
                }
            }
            else
            {
                return unit;
            }
        }
        return null;
    }
    public bool GetUnitByGridPosTSafe(Vector2 gridPos, ref BattleUnit r_unit, int uniqueID = -1)
    {
        // Same search without the neighbour fallback. The result comes back through r_unit, which
        // is left unchanged when false is returned.
        List<BattleUnit> list = m_unitManager.GetUnitList(gridPos);

        foreach (BattleUnit unit in list)
        {
            if (unit.TowerWithGuard) continue;
            if (uniqueID != -1)
            {
                if (unit.uniqueID != uniqueID)
                {
                    r_unit = unit;
                    return true;
                }
            }
            else
            {
                r_unit = unit;
                return true;
            }
        }
        return false;
    }

    public BattleUnit GetUnitByGridPos(int x, int y, bool nextGrid = false)
    {
        // Does no uniqueID filtering.
        return GetUnitByGridPos(new Vector2(x, y), nextGrid: nextGrid);
    }

    private bool IsMovableGrid(Vector2 gridPos)
    {
        // Checks the cell for the unit held in the shared m_battleUnit field.
        return IsMovableGrid(m_battleUnit, gridPos);
    }
}
