using UnityEngine;

/// <summary>
/// A furniture piece on the grid. Position, size and direction are what the manager reads to fill
/// cells, so change them only while the object is removed.
/// </summary>
public class GridableObject : MonoBehaviour {
	public enum eDirection {
		eLT,
		eRT,
		eRB,
		eLB,
	};


	/// <summary>
	/// Shared by every instance and incremented in Awake, so IDs are unique only within the current
	/// run.
	/// </summary>
	protected static int masterUniqueID {get;set;}
	public int uniqueID {get;private set;}
	public UISprite m_Sprite;											// UIぽい人間
	
	protected Vector2 m_Size;											// オブジェクトのグリッドサイズ
	protected int m_GridNum;											// 1辺のグリッドの数
	protected Vector2 m_GridPos = Vector2.zero;					// オブジェクトの中心位置
	protected eDirection m_Direction = eDirection.eRB;				// オブジェクトの向き

	public void Setup( int id, int gridNum ) {
		AfterSetUp( id, gridNum );
	}
	
	public void Setup( int id ) {
		AfterSetUp( id );
	}
	
	void Awake() {
		masterUniqueID++;
		uniqueID = masterUniqueID;
	}

	protected virtual void AfterSetUp( int id, int gridNum ) {}										// コードの被りが多い為、gridNumを渡して終了
	protected virtual void AfterSetUp( int id ) {}													// 子の処理を書く

	public virtual void SetGridPos( Vector2 gridPos ) {}

	public Vector2 GetGridPos() { return m_GridPos; }

	public virtual void SetupDepth() {
		var v3 = gameObject.transform.localPosition;
		// Drawing order: larger x+y (further back) gives a less negative z. Example: gridNum 30,
		// pos (5,5), size y 2 gives (60-11)·-0.01 = -0.49.
		v3.z = (m_GridNum * 2 - ( (int)m_GridPos.x + (int)m_GridPos.y + (int)m_Size.y - 1 )) * -0.01f;		// 手前が - 0.01 でどんどん増える
		gameObject.transform.localPosition = v3;
	}
	
	// オブジェクトの深度を返す
	public int GetSpriteDepth() {
		return m_Sprite.depth;
	}
	
	// オブジェクトの深度を返す
	public void SetSpriteDepth(int iDepth) {
		m_Sprite.depth = iDepth;
	}	
	
	public Vector2 GetSize() { return m_Size; }

	public void SetSize( Vector2 size ) { m_Size = size; }

	public bool isLargeSize() {
		return m_Size.x > 1 || m_Size.y > 1;
	}
	/// <summary>
	/// Sets the size of the sprite because of red marker for purchase.
	/// </summary>
	/// <param name="size">Size.</param>
	public virtual void SetSpriteSize( Vector2 size ) {				
		m_Sprite.cachedTransform.localScale = size;						// UIスプライトのサイズを設定

		var box = collider as BoxCollider;
		if( box != null ) {												// box が見つかったら、サイズを設定
			// The collider is half the sprite size, and its centre is raised by a quarter of the
			// height only; x is zeroed first.
			box.size = size * 0.5f;
			size.x = 0f;
			box.center = size * 0.25f;
		}
	}

	/// <summary>
	/// Sets the direction.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public virtual void SetDirection( eDirection direction ) {
		m_Direction = direction;
	}

	/// <summary>
	/// Gets the direction.
	/// </summary>
	/// <returns>The direction.</returns>
	public eDirection GetDirection() {
		return m_Direction;
	}
}
