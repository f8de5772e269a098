/*
 * Keeps every battle unit in a master list plus one list per corps, and answers queries over them
 * by IDs, by grid cell and by corps. Add files a unit by its corps. Transfar moves a unit between
 * the corps lists and leaves the master list alone. Delete unregisters units from the grid
 * manager, destroys their objects and empties all four lists. Grid lookups test each cell of a
 * unit's footprint, from GetGridPos across GetSize, against the BattleMapData bounds.
 * SelectionEnableTowers writes each tower's TowerWithGuard flag, and the selection and icon-alpha
 * loops read that flag to skip those towers.
 */
using UnityEngine;
using System.Collections.Generic;

//=====================================================================
//戦闘:ユニットマネージャークラス
//戦闘に使用するユニットを管理する
//=====================================================================
public class BattleUnitManager : MonoBehaviour
{
    public AnimationClip[] m_AttackAnim;

    /// <summary>
    /// Master list of every added unit, in insertion order. The three corps lists below hold the
    /// same objects split by corps, and they are the only lists Transfar changes.
    /// </summary>
    private List<BattleUnit> m_unitList = new List<BattleUnit>();
    private List<BattleUnit> m_eastUnitList = new List<BattleUnit>();
    private List<BattleUnit> m_westUnitList = new List<BattleUnit>();
    private List<BattleUnit> m_NeutralUnitList = new List<BattleUnit>();

    //ユニットサイズ
    static float m_unitScale = 0.0f;
    /// <summary>
    /// Shared by all manager instances because it is static. SetScale recomputes it and compares
    /// against the previous value to decide whether sprites need resizing.
    /// </summary>
    public static float unitScale
    {
        set { m_unitScale = value; }
        get { return m_unitScale; }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers change the manager's state; the array
    /// properties below return copies instead.
    /// </summary>
    public List<BattleUnit> unitList
    {
        get { return m_unitList; }
    }

    //東陣用ユニットリスト
    public List<BattleUnit> eastUnitList
    {
        get { return m_eastUnitList; }
    }

    //西陣用ユニットリスト
    public List<BattleUnit> westUnitList
    {
        get { return m_westUnitList; }
    }

    public List<BattleUnit> neutralUnitList
    {
        get { return m_NeutralUnitList; }
    }

    /// <summary>
    /// Builds a new list on each call. East gets West plus Neutral, West gets East plus Neutral,
    /// and Neutral gets West then East. The given corps' own list is never added, and callers can
    /// alter the result without touching the manager.
    /// </summary>
    public List<BattleUnit> GetEnemyList(BattleUtil.eCorps corps)
    {
        List<BattleUnit> tmpList = new List<BattleUnit>();
        switch (corps)
        {
            case BattleUtil.eCorps.East:
                tmpList.AddRange(m_westUnitList);
                tmpList.AddRange(m_NeutralUnitList);
                break;
            case BattleUtil.eCorps.West:
                tmpList.AddRange(m_eastUnitList);
                tmpList.AddRange(m_NeutralUnitList);
                break;
            case BattleUtil.eCorps.Neutral:
                tmpList.AddRange(m_westUnitList);
                tmpList.AddRange(m_eastUnitList);
                break;
        }
        return tmpList;
    }

    /// <summary>
    /// Each access copies the master list with ToArray, so iterating the result is unaffected by
    /// later Add or Delete calls.
    /// </summary>
    public BattleUnit[] unitArray
    {
        get { return m_unitList.ToArray(); }
    }

    //東陣用ユニット配列
    public BattleUnit[] eastUnitArray
    {
        get { return m_eastUnitList.ToArray(); }
    }

    //西陣用ユニット配列
    public BattleUnit[] westUnitArray
    {
        get { return m_westUnitList.ToArray(); }
    }

    //ユニットマネージャークラスセットアップ
    public void Setup()
    {
        // Setup only clears: units left from an earlier battle are removed and destroyed through
        // Delete before new ones are added.
        Delete();
    }

    //リストにユニット追加
    public void Add(BattleUnit unit)
    {
        // The unit goes into the master list and into the corps list matching its corps at the
        // time of the call; later changes to unit.corps do not move it.
        m_unitList.Add(unit);
        switch (unit.corps)
        {
            case BattleUtil.eCorps.East:
                m_eastUnitList.Add(unit);
                break;
            case BattleUtil.eCorps.West:
                m_westUnitList.Add(unit);
                break;
            case BattleUtil.eCorps.Neutral:
                m_NeutralUnitList.Add(unit);
                break;
        }
    }

    /// <summary>
    /// Moves a unit out of its own corps list and the Neutral list and into the opposite side's
    /// list. The switch reads unit.corps, which this method does not change, and the master list
    /// stays as it is. Neutral units are not moved.
    /// </summary>
    public void Transfar(BattleUnit unit)
    {
        switch (unit.corps)
        {
            case BattleUtil.eCorps.East:
                for (int i = 0; i < m_eastUnitList.Count; i++)
                {
                    // Entries are matched by userID and deckID rather than by reference, and only
                    // the first match is removed.
                    if (m_eastUnitList[i] != null && m_eastUnitList[i].userID == unit.userID && m_eastUnitList[i].deckID == unit.deckID)
                    {
                        m_eastUnitList.RemoveAt(i);
                        break;
                    }
                }
                for (int i = 0; i < m_NeutralUnitList.Count; i++)
                {
                    if (m_NeutralUnitList[i] != null && m_NeutralUnitList[i].userID == unit.userID && m_NeutralUnitList[i].deckID == unit.deckID)
                    {
                        m_NeutralUnitList.RemoveAt(i);
                        break;
                    }
                }
                // The passed unit is appended whether or not a matching entry was found and
                // removed above.
                m_westUnitList.Add(unit);
                break;
            case BattleUtil.eCorps.West:
                for (int i = 0; i < m_westUnitList.Count; i++)
                {
                    if (m_westUnitList[i] != null && m_westUnitList[i].userID == unit.userID && m_westUnitList[i].deckID == unit.deckID)
                    {
                        m_westUnitList.RemoveAt(i);
                        break;
                    }
                }
                for (int i = 0; i < m_NeutralUnitList.Count; i++)
                {
                    if (m_NeutralUnitList[i] != null && m_NeutralUnitList[i].userID == unit.userID && m_NeutralUnitList[i].deckID == unit.deckID)
                    {
                        m_NeutralUnitList.RemoveAt(i);
                        break;
                    }
                }
                m_eastUnitList.Add(unit);
                break;
            case BattleUtil.eCorps.Neutral:
                break;
        }
    }

    //ユニット削除
    public void Delete()
    {
        // Each unit is unregistered from the grid manager before its GameObject is destroyed. The
        // lists are cleared only after the loop, so the foreach never sees a modified collection.
        foreach (BattleUnit unit in m_unitList)
        {
            BattleMainManager.Instance.GetGridManager().RemoveObject(unit);
            Destroy(unit.gameObject);
        }
        m_unitList.Clear();
        m_westUnitList.Clear();
        m_eastUnitList.Clear();
        m_NeutralUnitList.Clear();
    }

    //ターン履歴を初期化
    public void ClearTurnHistory()
    {
        foreach (BattleUnit unit in m_unitList)
        {
            unit.ClearTurnHistory();
        }
    }

    //すべての戦闘ユニットの現在情報を保存する
    public void StashCurrentInfo()
    {
        foreach (BattleUnit unit in m_unitList)
        {
            unit.StashCurrentInfo();
        }
    }

    //すべての戦闘ユニットの情報を戻す
    public void RevertCurrentInfo()
    {
        foreach (BattleUnit unit in m_unitList)
        {
            unit.RevertCurrentInfo();
        }
    }

    //選択状態を設定
    public void SelectionEnable(bool flag, BattleUtil.eCorps corps)
    {
        if (m_unitList == null)
        {
            return;
        }

        foreach (BattleUnit unit in m_unitList)
        {
            //兵ならここでは何もしない
            if (unit.TowerWithGuard)
            {
                continue;
            }
            // Units of the given corps get flag and all others get the opposite. For example,
            // SelectionEnable(true, East) passes true to East units and false to West and Neutral
            // units. Guarded towers keep what SelectionEnableTowers gave them.
            unit.SelectionEnable((unit.corps == corps) ? flag : !flag);
        }
    }

    /// <summary>
    /// Same loop as the overload above, but every unit not flagged TowerWithGuard gets the same
    /// flag regardless of corps.
    /// </summary>
    public void SelectionEnable(bool flag)
    {
        if (m_unitList == null)
        {
            return;
        }

        foreach (BattleUnit unit in m_unitList)
        {
            //兵ならここでは何もしない
            if (unit.TowerWithGuard)
            {
                continue;
            }
            unit.SelectionEnable(flag);
        }
    }

    //本陣以外の選択状態を設定する　SelectionEnableと逆になるように
    public void SelectionEnableCorpsTowers(BattleUtil.eCorps corps, bool flg)
    {
        //攻撃可能な砦 -> 選択できないとな!
        List<BattleUnit> searchedUnitList = new List<BattleUnit>();
        // Applies flg to every Tower of the given corps that has at least one footprint cell on
        // the map. Towers of other corps, non-towers and towers lying wholly off the map are not
        // touched.
        foreach (BattleUnit unit in m_unitList)
        {
            //砦でなければ向こうで処理するのでここでは何もしない
            if (unit.UnitType != BattleUnit.eUnitType.Tower)
            {
                continue;
            }

            //陣で判定
            if (unit.corps != corps)
            {
                continue;
            }

            //マップ範囲内反映用ループ
            for (int x = 0; x < unit.GetSize().x; ++x)
            {
                for (int y = 0; y < unit.GetSize().y; ++y)
                {
                    int checkX = (int)unit.GetGridPos().x + x;
                    int checkY = (int)unit.GetGridPos().y + y;
                    // Cells outside the map are skipped, so a tower partly off the edge is still
                    // handled through its in-map cells.
                    if (checkX < 0 || checkY < 0 || checkX >= BattleMapData.instance.mapWidth || checkY >= BattleMapData.instance.mapHeight)
                    {
                        continue;
                    }

                    {
                        // Runs for each in-map cell of the first column that has one, so a 2x2
                        // tower fully on the map gets SelectionEnable(flg) twice with the same
                        // value. searchedUnitList only records that the tower was handled.
                        searchedUnitList.Add(unit);
                        unit.SelectionEnable(flg);
                    }
                }

                // Stops after the first column that had an in-map cell; later columns are not
                // scanned.
                if (searchedUnitList.Contains(unit))
                {
                    break;
                }
            }
        }
    }

    //本陣以外の選択状態を設定する　SelectionEnableと逆になるように
    public void SelectionEnableTowers(bool flg)
    {
        //攻撃可能な砦 -> 選択できないとな!
        List<BattleUnit> searchedUnitList = new List<BattleUnit>();
        // Checks the footprint cells of every Tower for other living units. A tower sharing a cell
        // is marked TowerWithGuard, given flg and has its icon hidden. A tower sharing no cell is
        // marked unguarded, given SelectionEnable(true) and has its icon shown.
        foreach (BattleUnit unit in m_unitList)
        {
            //砦でなければ向こうで処理するのでここでは何もしない
            if (unit.UnitType != BattleUnit.eUnitType.Tower)
            {
                continue;
            }

            //マップ範囲内反映用ループ
            for (int x = 0; x < unit.GetSize().x; ++x)
            {
                for (int y = 0; y < unit.GetSize().y; ++y)
                {
                    int checkX = (int)unit.GetGridPos().x + x;
                    int checkY = (int)unit.GetGridPos().y + y;
                    if (checkX < 0 || checkY < 0 || checkX >= BattleMapData.instance.mapWidth || checkY >= BattleMapData.instance.mapHeight)
                    {
                        continue;
                    }

                    {
                        // GetUnitList skips dead units and includes the tower itself when it is
                        // alive, so a count above one means another living unit occupies this
                        // cell.
                        List<BattleUnit> list1 = GetUnitList(new Vector2(checkX, checkY));     //今いるグリッド
                        if (list1.Count > 1)    //兵と砦のように二つ以上いたら
                        {
                            unit.TowerWithGuard = true;//兵がいるよ!
                            searchedUnitList.Add(unit);
                            unit.SelectionEnable(flg);
                            BattleMainManager.Instance.GetIconManager().SetAlpha(unit, 0.0f);
                            // Stops at the first shared cell, and the outer break below then ends
                            // the scan, so TowerWithGuard stays true.
                            break;
                        }
                        else
                        {
                            // Runs for each unshared cell scanned before any shared one, so a
                            // tower with no shared cell ends with TowerWithGuard false and full
                            // icon alpha.
                            unit.TowerWithGuard = false;
                            unit.SelectionEnable(true);
                            BattleMainManager.Instance.GetIconManager().SetAlpha(unit, 1.0f);
                        }
                    }
                }

                if (searchedUnitList.Contains(unit))
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the shared unit scale to scale divided by mapScale: with mapScale 2 and scale 1 the
    /// result is 0.5. If this equals the previous value nothing else happens; otherwise every
    /// unit's sprite size is set again to UNIT_CHIP_SIZE square.
    /// </summary>
    public void SetScale(float mapScale, float scale)
    {
        float tmpscale = m_unitScale;
        m_unitScale = 1.0f / mapScale * scale;
        if (tmpscale == m_unitScale)
        {
            return;
        }

        foreach (BattleUnit unit in m_unitList)
        {
            unit.SetSpriteSize(new Vector2(BattleUtil.UNIT_CHIP_SIZE, BattleUtil.UNIT_CHIP_SIZE));
        }
    }

    //ユニット取得
    public BattleUnit GetUnit(int userID, int deckID)
    {
        // Linear search that returns the first unit whose two IDs both match, dead or alive, or
        // null when none match.
        foreach (BattleUnit unit in m_unitList)
        {
            if (unit.userID == userID && unit.deckID == deckID)
            {
                return unit;
            }
        }
        return null;
    }

    //指定座標にいるユニットを取得
    public BattleUnit GetUnit(Vector2 gridPos)
    {
        // Returns the first living unit, in master-list order, whose footprint covers gridPos, or
        // null. A unit at (3,4) with size (2,1) covers (3,4) and (4,4), so both cells find it.
        foreach (BattleUnit unit in m_unitList)
        {
            for (int x = 0; x < unit.GetSize().x; ++x)
            {
                for (int y = 0; y < unit.GetSize().y; ++y)
                {
                    int checkX = (int)unit.GetGridPos().x + x;
                    int checkY = (int)unit.GetGridPos().y + y;
                    if (checkX < 0 || checkY < 0 || checkX >= BattleMapData.instance.mapWidth || checkY >= BattleMapData.instance.mapHeight)
                    {
                        continue;
                    }

                    // The integer cell is compared with the float gridPos, so only whole-number
                    // positions can match.
                    if (checkX == gridPos.x && checkY == gridPos.y && !unit.isDeadTSafe)
                    {
                        return unit;
                    }
                }
            }
        }
        return null;
    }

    //指定座標にいるユニットのリスト
    public List<BattleUnit> GetUnitList(Vector2 gridPos, bool nextGrid = false)
    {
        // Collects every living unit whose footprint covers gridPos, each at most once; an empty
        // list means no unit is there.
        List<BattleUnit> returnUnits = new List<BattleUnit>();
        foreach (BattleUnit unit in m_unitList)
        {
            if (unit.isDeadTSafe) continue;

            bool flg = false;
            for (int x = 0; x < unit.GetSize().x; ++x)
            {
                for (int y = 0; y < unit.GetSize().y; ++y)
                {
                    int checkX = (int)unit.GetGridPos().x + x;
                    int checkY = (int)unit.GetGridPos().y + y;
                    // With nextGrid the footprint is taken from GetNextGridPos instead of
                    // GetGridPos, so callers can test where units will stand after moving.
                    if (nextGrid)
                    {
                        checkX = (int)unit.GetNextGridPos().x + x;
                        checkY = (int)unit.GetNextGridPos().y + y;
                    }
                    if (checkX < 0 || checkY < 0 || checkX >= BattleMapData.instance.mapWidth || checkY >= BattleMapData.instance.mapHeight)
                    {
                        continue;
                    }

                    if (checkX == gridPos.x && checkY == gridPos.y)
                    {
                        returnUnits.Add(unit);
                        flg = true;
                        // flg breaks both loops once the unit has matched, which keeps a
                        // multi-cell unit from being added once per covered cell.
                        break;
                    }
                }
                if (flg)
                {
                    break;
                }
            }
        }
        return returnUnits;
    }

    //指定ユーザーIDのユニットリストを配列で取得
    public BattleUnit[] GetUnit(int userID)
    {
        // Returns null, not an empty array, when the user has no units; GetUnitList(int) below
        // returns an empty list in that case.
        List<BattleUnit> tmpList = new List<BattleUnit>();
        foreach (BattleUnit unit in m_unitList)
        {
            if (unit.userID == userID)
            {
                tmpList.Add(unit);
            }
        }
        if (tmpList.Count > 0)
        {
            return tmpList.ToArray();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same filter as GetUnit(int), dead units included, but it returns a list in every case, empty
    /// when nothing matches.
    /// </summary>
    public List<BattleUnit> GetUnitList(int userID)
    {
        List<BattleUnit> tmpList = new List<BattleUnit>();
        foreach (BattleUnit unit in m_unitList)
        {
            if (unit.userID == userID)
            {
                tmpList.Add(unit);
            }
        }
        return tmpList;
    }

    //最も数の多い象限を取得 
    public int GetIndex_MaxUnitsInQuadrant(BattleUtil.eCorps corps)
    {
        // Counts live units of the corps by map halves. Index 0 is the half with x below
        // mapWidth/2 and 1 is the other x half. Index 2 is the half with y below mapHeight/2 and 3
        // is the other y half. Each unit adds one to an x slot and one to a y slot.
        int[] values = new int[4] { 0, 0, 0, 0 };

        // Any corps other than East, Neutral included, is counted from the West list.
        List<BattleUnit> list = corps == BattleUtil.eCorps.East ? m_eastUnitList : m_westUnitList;
        foreach (BattleUnit unit in list)
        {
            if (unit.isDead) continue;

            Vector2 pos = unit.GetGridPos();
            // For a map width of 10, x values 0 to 4 count toward index 0 and 5 to 9 toward index
            // 1.
            if (pos.x < BattleMapData.instance.mapWidth / 2)
            {
                values[0] += 1;
            }
            else
            {
                values[1] += 1;
            }

            if (pos.y <BattleMapData.instance.mapHeight/ 2)
            {
                values[2] += 1;
            }
            else
            {
                values[3] += 1;
            }
        }

        // Scans from index 3 down and replaces the best only on a strictly larger count, so ties
        // go to the higher index. For counts {2,3,3,1} the result is 2, and with no live units it
        // is 3.
        int index = values.Length - 1;
        int max = values[3];
        for (int i = values.Length - 1; i >= 0; --i)
        {
            if (values[i] > max)
            {
                max = values[i];
                index = i;
            }
        }

        return index;
    }

    //任意の陣営から見て指定位置に敵陣のユニットが存在しているか
    public bool IsExistEnemyUnitInGrid(Vector2 pos, BattleUtil.eCorps corps)
    {
        // Returns true if a unit of another corps covers pos. A unit is ignored if it is dead, if
        // its origin cell is not visible to corps, or if its ambush status is non-zero.
        foreach (BattleUnit unit in m_unitList)
        {
            if (unit.isDead) continue;
            if (unit.corps == corps) continue;
            // Visibility is checked only at the unit's origin cell from GetGridPos, not at pos
            // itself.
            if (!BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), corps)) continue;
            if (unit.GetStatusChange().ambush != 0) continue;
            for (int x = 0; x < unit.GetSize().x; ++x)
            {
                for (int y = 0; y < unit.GetSize().y; ++y)
                {
                    int checkX = (int)unit.GetGridPos().x + x;
                    int checkY = (int)unit.GetGridPos().y + y;
                    if (checkX < 0 || checkY < 0 || checkX >= BattleMapData.instance.mapWidth || checkY >= BattleMapData.instance.mapHeight)
                    {
                        continue;
                    }

                    if (checkX == pos.x && checkY == pos.y)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //戦闘に使用する情報表示の透明度を調整
    public bool SetAllBattleIconAlpha(BattleUnitIconManager iconManager, float alpha)
    {
        //確認用フラグ
        bool flag = true;

        // Applies alpha to each unit's icon except guarded towers, whose icon alpha
        // SelectionEnableTowers already set. When alpha is exactly 1.0, dead units get 0 instead,
        // so their icons stay hidden.
        foreach (BattleUnit unit in m_unitList)
        {
            //兵ならここでは何もしない
            if (unit.TowerWithGuard)
            {
                continue;
            }

            //死んでいたら非表示にする 見えない壁になるので
            if (alpha == 1.0f && unit.GetState() == BattleUnit.eState.Dead)
            {
                iconManager.SetAlpha(unit, 0.0f);
                continue;
            }
            iconManager.SetAlpha(unit, alpha);
        }

        // flag is never changed, so this returns true on every call.
        return flag;
    }

    //戦闘に使用する情報表示の位置のオフセットを調整
    public bool SetAllBattleIconPosOffset(float offset)
    {
        //確認用フラグ
        bool flag = true;

        // Moves the battle icon of each living unit by offset at its current grid position. Like
        // the alpha method, it returns true on every call.
        foreach (BattleUnit unit in m_unitList)
        {
            if (unit.GetState() == BattleUnit.eState.Dead)
            {
                continue;
            }
            BattleMainManager.Instance.SetOffsetBattleIcon(unit, unit.GetGridPos(), offset);
        }
        return flag;
    }

    //引数以外のユニットを半透明にする
    //deadwithoutは、倒れているユニットを半透明にする処理を無視するかどうか
    public void SetUnDispAllUnit_withOutTarget(BattleUnit[] targets, bool deadwithout = true)
    {
        // Walks the targets for each unit, skipping dead units unless deadwithout is false. A unit
        // whose cell is visible to the player's own corps is set to 0.5 alpha. A unit matching a
        // target by userID and deckID is then set back to 1.0. Non-target units outside that
        // visibility keep their alpha, and an empty targets array leaves every unit unchanged.
        foreach (BattleUnit unit in m_unitList)
        {
            if (deadwithout && (unit.GetState() == BattleUnit.eState.Dead))
            {
                continue;
            }
            foreach (BattleUnit target in targets)
            {
                //半透明
                if (BattleMainManager.Instance.IsVisibleMap(unit.GetGridPos(), BattleMainManager.Instance.ownCorps))
                {
                    // Runs once per target until the match is found, setting the same 0.5 each
                    // time; the match check right after restores full alpha for a target.
                    unit.SetAlpha(0.5f);
                }



                //ターゲットなら不透明に戻す
                if (target.userID == unit.userID && target.deckID == unit.deckID)
                {
                    unit.SetAlpha(1.0f);
                    break;
                }
            }
        }
    }

    //指定部隊が全滅しているかどうか
    public bool IsAllCorpsDead(BattleUtil.eCorps corps)
    {
        // Checks East's list for East and West's list for any other corps. Returns true when every
        // unit there is Dead, including when the list is empty.
        bool flag = true;
        if (corps == BattleUtil.eCorps.East)
        {
            foreach (BattleUnit unit in m_eastUnitList)
            {
                if (unit.GetState() != BattleUnit.eState.Dead)
                {
                    flag = false;
                    break;
                }
            }
        }
        else
        {
            foreach (BattleUnit unit in m_westUnitList)
            {
                if (unit.GetState() != BattleUnit.eState.Dead)
                {
                    flag = false;
                    break;
                }
            }
        }

        return flag;
    }

}
