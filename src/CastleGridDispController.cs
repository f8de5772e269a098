/*
 * Lays a fixed 30 by 30 overlay of child sprites over the castle grid and switches single cells on
 * or off to mark a square footprint, or a selected rectangle plus already filled cells. Setup must
 * run first, because it builds the sprite table that every other method indexes. Disp and Hide
 * show or hide the whole overlay, and Disp also sets the parent's depth.
 */
using UnityEngine;

public class CastleGridDispController : MonoBehaviour
{
    /// <summary>
    /// Z values that Disp writes to the parent's local position, not to this object's.
    /// </summary>
    private const float NORMAL_Z = -0.63f;
    private const float RANGESELECT_Z = 0.1f;

    public enum Type
    {
        eNormal,
        eRangeSelect,
    }

    private bool m_bInitalized;

    /// <summary>
    /// Only the outer array exists here; Setup creates the rows, so calls made before Setup fail on
    /// null rows.
    /// </summary>
    private UISprite[][] m_SpriteArray = new UISprite[30][];

    public void Setup( int gridNum )
    {
        if (m_bInitalized)
        {
            return;
        }

        var gridManager = CastleMainManager.Instance.GetGridManager();
        Vector2 sizeX = ( gridManager.GetPosLeftEnd() - gridManager.GetPosOrigin() );
        sizeX /= (float)gridNum;
        Vector2 sizeY = ( gridManager.GetPosRightEnd() - gridManager.GetPosOrigin() );
        sizeY /= (float)gridNum;

        // The cell size is the length of one step along one grid axis minus one step along the
        // other; with steps (-1, 0.5) and (1, 0.5) the difference is (-2, 0), giving a size of 2.
        float pieceSize = ( sizeX - sizeY ).magnitude;

        // At least 900 sprites are needed, and child order maps to cells as index = x*30 + y.
        UISprite[] spriteArray = GetComponentsInChildren<UISprite>();
        for( int x = 0; x < 30; x++)
        {
            m_SpriteArray[x] = new UISprite[30];
            for( int y = 0; y < 30; y++)
            {
                int index = x*30 + y;
                m_SpriteArray[x][y] = spriteArray[index];
                m_SpriteArray[x][y].transform.localScale = Vector3.one * pieceSize;

                Vector3 pos = gridManager.GridPosToBGPos( new Vector2(x, y) );
                pos.x += -2.0f;
                m_SpriteArray[x][y].transform.localPosition = pos;
            }        
        }

        m_bInitalized = true;
    }

    public void SetDispSize( Vector2 gridPos, int size )
    {
        for( int x = 0; x < 30; x++)
        {
            for( int y = 0; y < 30; y++ )
            {
                int posx = x, posy = y;
                bool isIn = false;
                // The range is half-open, so gridPos (3, 4) with size 2 shows x 3 to 4 and y 4 to
                // 5.
                if ( posx >= gridPos.x && posx < gridPos.x+size
                    && posy >= gridPos.y && posy < gridPos.y+size )
                {
                    isIn = true;
                }
                m_SpriteArray[x][y].gameObject.SetActive( isIn );
            }
        }
    }

    public void SetDispRange( Vector2 startGridPos, Vector2 endGridPos, bool[][] bFilledArray )
    {
        for( int x = 0; x < 30; x++)
        {
            for( int y = 0; y < 30; y++ )
            {
                int posx = x, posy = y;
                bool isIn = false;
                // Both ends are inclusive here, unlike in SetDispSize.
                if ( posx >= startGridPos.x && posx <= endGridPos.x
                    && posy >= startGridPos.y && posy <= endGridPos.y )
                {
                    isIn = true;
                }                
                // A filled cell stays visible even outside the range, so bFilledArray must be at
                // least 30 by 30.
                isIn = isIn || bFilledArray[x][y];
                m_SpriteArray[x][y].gameObject.SetActive( isIn );
            }
        }
    }

    public void SetPos( Vector3 localPos )
    {
    }

    public void SetColor( Color color )
    {
        for( int x = 0; x < 30; x++)
        {
            for( int y = 0; y < 30; y++)
            {
                m_SpriteArray[x][y].color = color;    
            }
        }
    }

    public void Disp( Type eType = Type.eNormal )
    {
        gameObject.SetActive( true );
        Vector3 pos = transform.parent.localPosition;
        if ( eType == Type.eNormal )
        {
            pos.z = NORMAL_Z;
        }
        else if ( eType == Type.eRangeSelect )
        {
            pos.z = RANGESELECT_Z;
        }
        transform.parent.localPosition = pos;
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }
}
