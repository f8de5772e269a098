/*
 * Abstract base for grid path searches. SetData stores a cost grid in m_costData, subclasses leave
 * their result in m_path, and subclasses supply a blocking Find, FindAsync and Abort.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class IPathFinding
{
   //*******************メンバ関数********************

    public bool finding{get; set;}

    public bool hexagon
    {
        get; set;
    }

    public int sleepTime
    {
        get; set;
    }

    public int findingLimitCost
    {
        get; set;
    }

    public int usableCost
    {
        get; set;
    }

    protected List<Vector2> m_path;
    /// <summary>
    /// Returns the m_path reference itself, not a copy.
    /// </summary>
    public List<Vector2> path
    {
        get{ return m_path;}
    }

    // ****************** メソッド *********************

    public virtual void SetData(int[,] costData)
    {
        // Keeps the caller's array reference, so later edits to that array are seen here.
        m_costData = costData;
    }

    public abstract List<Vector2> Find(Vector2 v1, Vector2 v2);

    public abstract void FindAsync(Vector2 v1, Vector2 v2);

    public abstract void Abort();

    // ****************** フィールド *********************

    protected int[,] m_costData = null;

}
