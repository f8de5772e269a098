/*
 * Shows the battle unit list as a vertical scrolling list that reuses a fixed set of cell
 * controllers, and sorts that list in place. SetUnitList must supply the list before Setup, Disp,
 * Sort or listCount are used, since all of them read m_unitList. Setup rebuilds the loop through
 * the base class, fills the cells and sets the drag and clip state; Disp and Hide play the
 * position and alpha tweens and toggle the scroll bar. TweenEnd realigns the clip area while the
 * list is shown, and Sort reorders the shared list and redraws the cells through UpdateCell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤー一覧リストのコントローラー。
/// </summary>
public class PlayerListController : ListControlerLight
{
    public TweenPosition m_tweenPos;
    public TweenAlpha m_tweenAlpha;
    public PlayerListCellController[] m_ButtonArray;
    public UIScrollBar m_ScrollBar; // shown while the list is longer than four rows

    public enum eSortState
    {
        Invalid     = -1,   // ソートしてない.
        Level       = 0,    // 主Lv
        Cost        = 1,    // コスト順
        Rarity      = 2,    // レア度順
        Soldier     = 3,    // 兵力順
        Attack      = 4,    // 武力順
        Defence     = 5,    // 防御力順
        Intelligence = 6,   // 知力順
        Job         = 7,    // 兵科順
        Family      = 8,    // 所属順
        Get         = 9,    // 入手順
        Name        = 10,   // 50音順
        Max         = 11,
    }

    /// <summary>
    /// One label per eSortState value from Level to Name, in enum order, so each index equals the
    /// enum value; Invalid and Max have no label.
    /// </summary>
    public static readonly string[] SORTTYPE =
    {
        "城主Lv",   // 0 主Lv
		"コスト順", // 1 コスト順
        "レア度順", // 2 レア度順
        "兵力順",   // 3 兵力順
        "武力順",   // 4 武力順
        "防御力順", // 5 防御力順
        "知力順", // 6 知力順
        "兵科順", // 7 兵科順
        "所属順", // 8 所属順
        "入手順", // 9 入手順
        "50音順", // 10 50音順
    };


    private const int CELLNUM = 6; // ループ生成数.
    private const int CELLHEIGHT = 116; // 縦サイズ.
    private const int CELLMAXPERLINE = 1;
    private const int CELLCHANGEOFFSET = 132; // リスト繰り返し間隔.(ピクセル).

    public const int TWGRP_CONTENTS_CHANGE_GRP = 10;

    /// <summary>
    /// Panel clip area centred at the origin, 480 wide by 504 high; TweenEnd shifts its centre by
    /// the panel's y offset.
    /// </summary>
    private readonly Vector4 CLIPRANGE = new Vector4(0, 0, 480, 504);
    /// <summary>
    /// Count at the last Setup; Disp compares it with the current list size to decide whether to
    /// rebuild.
    /// </summary>
    private int m_unitcnt = 0; // 現在の総数.
    private eSortState m_sortState = eSortState.Invalid; // ソート状態.
    public Transform m_scaleRoot;

    private List<BattleUnit> m_unitList;

    private int m_SelectedDataIndex = -1;

    public eSortState sortState
    {
        get { return m_sortState; }
    }

    public bool disp { get; private set; }
    public int listCount
    {
        get
        {
            return m_unitList.Count;
        }
    }

    public void Setup()
    {
        // The loop is reset and rebuilt for the current count before the cells are filled, so each
        // cell maps to data through the new layout.
        ResetLoop();

        SetupRoop(m_unitList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ListControler.ScrollType.eVertical);

        UpdateCell();

        // 要素数が増えたらドラッグ設定を変化させる.
        if (m_unitList.Count <= 4)
        {
            // Four rows or fewer need no scrolling, so restriction, drag effect and per-cell drag
            // contents are turned off; longer lists turn cell dragging back on, but the panel
            // settings are only restored by Delete.
            m_DraggablePanel.restrictWithinPanel = false;
            m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.None;

            foreach (PlayerListCellController controller in m_ButtonArray)
            {
                // ドラック関係は無効に.
                controller.GetComponent<UIDragPanelContents>().enabled = false;
            }
        }
        else
        {
            foreach (PlayerListCellController button in m_ButtonArray)
            {
                // ドラック関係は有効に.
                button.GetComponent<UIDragPanelContents>().enabled = true;
            }
        }


        // Remembers the count, then returns the panel, clip area and scroll bar to the top, hidden
        // state; Disp shows the scroll bar again when needed.
        m_unitcnt = m_unitList.Count;
        m_SelectedDataIndex = -1;
        this.m_DraggablePanel.transform.localPosition = Vector3.zero;
        this.m_DraggablePanel.GetComponent<UIPanel>().clipRange = CLIPRANGE;
        this.m_ScrollBar.gameObject.SetActive(false);

        // Tweens go back to their start so the next Disp plays them from the beginning.
        m_tweenAlpha.Reset();
        m_tweenPos.Reset();

    }

    public void UpdateButtonArray()
    {
        UpdateCell();
    }

    protected override void UpdateCell()
    {
        for (int ii = 0; ii < m_ButtonArray.Length; ii++)
        {
            // The base class decides which data index each recycled cell shows at the current
            // scroll position.
            UpdateCell(ii, GetDataIndex(ii));
        }
    }

    protected override void UpdateCell(int cellIndex, int dataIndex)
    {
        int index = dataIndex;

        // Cells whose data index is past the end of the list are hidden, so a short list leaves
        // the extra cells inactive.
        if (index < m_unitList.Count)
        {
            m_ButtonArray[cellIndex].gameObject.SetActive(true);

            m_ButtonArray[cellIndex].UpdateData(m_unitList[index]);
        }
        else
        {
            m_ButtonArray[cellIndex].gameObject.SetActive(false);
        }
    }


    public void Disp()
    {
        disp = true;
        this.gameObject.SetActive(true);

        // 総数が変わっていたらまたSetup.
        if (m_unitcnt != m_unitList.Count)
        {
            this.Setup();
        }

        if (m_unitList.Count > 4)
        {
            this.m_ScrollBar.gameObject.SetActive(true);
        }

        m_tweenPos.Play(true);
        m_tweenAlpha.Play(true);

    }

    public void Hide()
    {
        disp = false;
        this.m_ScrollBar.gameObject.SetActive(false);

        // Plays both tweens backwards; the object itself stays active.
        m_tweenPos.Play(false);
        m_tweenAlpha.Play(false);

    }

    public void HideImmediate()
    {
        // Clears the flag and hides the scroll bar without playing or changing either tween.
        disp = false;
        this.m_ScrollBar.gameObject.SetActive(false);
    }

    private void TweenEnd()
    {
        // Does nothing once Hide has cleared disp. Otherwise x is snapped to 0 and the clip centre
        // moves against the panel's y: with y at 100 the clip range becomes (0, -100, 480, 504).
        if (!disp)
        {
            return;
        }

        this.m_DraggablePanel.transform.localPosition = new Vector3(0.0f, this.m_DraggablePanel.transform.localPosition.y, this.m_DraggablePanel.transform.localPosition.z);
        this.m_DraggablePanel.GetComponent<UIPanel>().clipRange = CLIPRANGE - new Vector4(0, this.m_DraggablePanel.transform.localPosition.y, 0, 0);
    }

    public void Delete()
    {
        // Restores the drag settings that Setup turns off for short lists.
        m_DraggablePanel.restrictWithinPanel = true;
        m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
    }

    public void SetUnitList(List<BattleUnit> list)
    {
        // Held by reference: Sort reorders this same list object and writes sortValue on its
        // units.
        m_unitList = list;
    }


    public void SetAtlasArray(UIAtlas[] atlas)
    {
        foreach (PlayerListCellController cell in m_ButtonArray)
        {
            cell.SetAtlasArray(atlas);
        }
    }

    #region ソート.
    public string GetSortTypeLabel()
    {
        // Needs a state from Level to Name, set by Sort, because the cast state indexes SORTTYPE
        // directly.
        return SORTTYPE[(int)m_sortState];
    }

    public void Sort(eSortState state)
    {
        // The state is stored even for Get, Invalid or Max, which have no case and leave the order
        // as it is; the cells are redrawn anyway.
        m_sortState = state;

        switch (state)
        {
            case eSortState.Attack:
                {
                    // Each unit's sortValue gets the same modified attack the cell shows, but
                    // without the 99999 cap; dead units use their base attack.
                    foreach (BattleUnit unit in m_unitList)
                    {
                        RDHTypes.StatusChange status = new RDHTypes.StatusChange();
                        if (!unit.isDead)
                        {
                            status = unit.GetStatusChange();
                        }
                        if (status.atk > 0.0f)
                        {
                            unit.sortValue = (int)(unit.attack * status.atk);
                        }
                        else if (status.atk < 0.0f)
                        {
                            unit.sortValue = (int)(unit.attack * (1.0f + status.atk));
                        }
                        else
                        {
                            unit.sortValue = unit.attack;
                        }

                    }
                }
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b) 
                    {
                               // b minus a puts the largest values first; Cost, Intelligence,
                               // Level and Soldier use the same descending pattern.
                               return  b.sortValue - a.sortValue; }
                    );
                break;
            case eSortState.Cost:
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b)
                {
                    return b.cost - a.cost;
                }
                    );
                break;
            case eSortState.Defence:
                {
                    // Defence is computed the same way as attack, into the same sortValue field.
                    foreach (BattleUnit unit in m_unitList)
                    {
                        RDHTypes.StatusChange status = new RDHTypes.StatusChange();
                        if (!unit.isDead)
                        {
                            status = unit.GetStatusChange();
                        }
                        if (status.def > 0.0f)
                        {
                            unit.sortValue = (int)(unit.defence * status.def);
                        }
                        else if (status.def < 0.0f)
                        {
                            unit.sortValue = (int)(unit.defence * (1.0f + status.def));
                        }
                        else
                        {
                            unit.sortValue = unit.defence;
                        }
                    }
                }
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b)
                {
                    return b.sortValue - a.sortValue;
                }
                );
                break;
            case eSortState.Family:
                m_unitList.Sort(CompareFamily);
                break;
            case eSortState.Intelligence:
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b)
                {
                    return b.intelligence - a.intelligence;
                }
                    );
                break;
            case eSortState.Job:
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b)
                {
                    // Job is the one delegate that sorts ascending, by the unit's jobType value.
                    return (int)a.jobType - (int)b.jobType;
                }
                    );
            break;
            case eSortState.Level:
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b)
                {
                    return b.userLv - a.userLv;
                }
                    );
                break;
            case eSortState.Rarity:
                m_unitList.Sort(CompareRarity);
                break;
            case eSortState.Soldier:
                m_unitList.Sort(delegate(BattleUnit a, BattleUnit b)
                {
                    return b.HP - a.HP;
                }
                    );
                break;
            case eSortState.Name:
                m_unitList.Sort(CompareName);
                break;
        }

        UpdateCell();
    }

    private int CompareAtk(BattleUnit data1, BattleUnit data2)
    {
        return data1.attack.CompareTo(data1.attack);
    }

    private int CompareCost(BattleUnit data1, BattleUnit data2)
    {
        return data1.cost.CompareTo(data1.cost);
    }

    private int CompareDefence(BattleUnit data1, BattleUnit data2)
    {
        return data1.defence.CompareTo(data1.defence);
    }

    private int CompareFamily(BattleUnit data1, BattleUnit data2)
    {
        // Family and Rarity sort ascending by card data looked up from each unit's unitID.
        CardParam.Element card1 = CardParam.Get((CardParam.eID)data1.unitID);
        CardParam.Element card2 = CardParam.Get((CardParam.eID)data2.unitID);
        return card1.m_Family1.CompareTo(card2.m_Family1);
    }

    private int CompareIntelligence(BattleUnit data1, BattleUnit data2)
    {
        return data1.intelligence.CompareTo(data1.intelligence);
    }

    private int CompareJob(BattleUnit data1, BattleUnit data2)
    {
        CardParam.Element card1 = CardParam.Get((CardParam.eID)data1.unitID);
        CardParam.Element card2 = CardParam.Get((CardParam.eID)data2.unitID);
        return card1.m_JobType.CompareTo(card2.m_JobType);
    }

    private int CompareLevel(BattleUnit data1, BattleUnit data2)
    {
        return data1.userLv.CompareTo(data2.userLv);
    }

    private int CompareRarity(BattleUnit data1, BattleUnit data2)
    {
        CardParam.Element card1 = CardParam.Get((CardParam.eID)data1.unitID);
        CardParam.Element card2 = CardParam.Get((CardParam.eID)data2.unitID);
        return card1.m_Rarity.CompareTo(card2.m_Rarity);
    }

    private int CompareSoldier(BattleUnit data1, BattleUnit data2)
    {
        return data1.HP.CompareTo(data1.HP);
    }

    private int CompareName(BattleUnit data1, BattleUnit data2)
    {
        // Names sort ascending by the current culture's rules.
        return String.Compare(data1.userName, data2.userName, StringComparison.CurrentCulture);
    }
    #endregion

}
