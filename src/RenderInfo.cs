/*
 * Sets up and drives the renderers under a GameObject. Awake picks a randomized scale. Start calls
 * Init, which gives each material a render order parsed from its name, binds the texture-scroll
 * and texture-animation entries to their materials, and applies the scale and a vertical offset to
 * a MeshRoot_ child. FixedUpdate then advances those entries on every physics step. The derived
 * classes shown define an empty Start and call Init through their own Initialize method.
 */
using UnityEngine;

public class RenderInfo : MonoBehaviour {
	/// <summary>
	/// 初期スケーリング値
	/// </summary>
	public float m_Scale = 1.0f;

    /// <summary>
    /// ローカルオフセットY
    /// </summary>
	public float m_OffsetY;

	/// <summary>
	/// スケーリング係数の乱数要素
	/// </summary>
	public float m_ScaleRange;


	/// <summary>
	/// ブロブシャドウサイズ
	/// </summary>
	public float m_BlobShadowSize;

    /// <summary>
    /// テクスチャスクロール情報
    /// </summary>
	public ScrollInfo [] m_ScrollInfo;

    /// <summary>
    /// テクスチャアニメーション情報
    /// </summary>
	public TexAnimInfo[] m_TexAnimInfo;

	protected int m_AlbedOrder = 2000;				// 不透明メッシュのレンダリングオーダー
	protected int m_TransparentOrder = 3000;			// α前提メッシュのレンダリングオーダー

    /// <summary>
    /// カスタマイズされた最終スケール倍率
    /// </summary>
	protected float 	m_AvalableScale = 1.0f;

	protected GameObject m_ThisGO;
	protected Transform m_ThisTransform;
	protected Transform m_MeshRootTransform;
	protected Renderer [] m_rdArray;

	////////////////////// getter/setter /////////////////////////
	
	/// <summary>
	/// 利用可能なレンダラーのリストを取得
	/// </summary>
	/// <returns>レンダラー配列</returns>
	public Renderer[] GetRenderArray() {
		return( m_rdArray );
	}

    /// <summary>
    /// 利用可能なスケール値を取得
    /// </summary>
    /// <returns>スケール値</returns>
	public float GetAvailableScale() {
		return( m_AvalableScale );
	}

	//////////////// protected/private member function ///////////////////

    /// <summary>
    /// ネーム情報を分解
    /// </summary>
    /// <param name="name">ネーム</param>
    /// <returns>分解された文字列(分解できない場合はnull)</returns>
	public static string [] ParseName( string name ) {
		string [] array = new string[3];
		
		// For example, "Body__Skin__A_B (Instance)" gives "Body", "Skin" and "A_B". A name with no
		// "__" returns null.
		int index = name.IndexOf( "__" );
		if( index < 0 ) {
			return( null );
		}
		array[0] = name.Substring( 0, index );
		string suf = name.Substring( index + 2, name.Length - (index + 2) );

		// Unity adds " (Instance)" to the material copies that Renderer.materials returns, so the
		// suffix is removed before the second split.
		suf = suf.Replace( " (Instance)", string.Empty );

		index = suf.IndexOf( "__" );
		// Because the test is index > 0, a suffix that starts with "__" is not split; it is kept
		// whole in array[1] and array[2] is empty.
		if( index > 0 ) {
			array[1] = suf.Substring( 0, index );
			array[2] = suf.Substring( index + 2, suf.Length - (index + 2) );
		} else {
			array[1] = suf;
			array[2] = string.Empty;
		}

		return( array );
	}
    
    /// <summary>
    /// 初期化
    /// </summary>
	protected void Init() {
		m_ThisGO = gameObject;
		m_ThisTransform = transform;
		m_rdArray = GetComponentsInChildren<Renderer>();
		foreach( Renderer rd in m_rdArray ) {
			// Reading materials gives this renderer its own material instances, so the order set
			// below affects only this object.
			foreach( Material mat in rd.materials ) {
				string [] array = ParseName( mat.name );
				if( array == null ) {
					continue;
				}
				
				// The third part is split on single underscores, and a token that is exactly "A"
				// marks the material as transparent. For example, "A_B" gives order 3000, while
				// "B" or an empty part gives 2000.
				string [] attributes = array[2].Split( new char[] { '_' } );
				bool bTrans = false;
				foreach( string att in attributes ) {
					if( att.Equals( "A" ) ) {
						bTrans = true;
					}
				}
				
				if( bTrans == true ) {
					Helper.SetRenderOrder( mat, m_TransparentOrder );
				} else {
					Helper.SetRenderOrder( mat, m_AlbedOrder );
				}
			}
		}

        // スクロール情報をセットアップ
		if( m_ScrollInfo != null ) {
			// These entries are bound only after m_rdArray is filled, because they search it for
			// their materials.
			foreach( ScrollInfo info in m_ScrollInfo ) {
				info.SetupMaterialCache( m_rdArray );
			}
		}

        // アニメーション情報をセットアップ
		if( m_TexAnimInfo != null ) {
			foreach( TexAnimInfo info in m_TexAnimInfo ) {
				info.SetupMaterialCache( m_rdArray );
			}
		}

        // MeshRootを探す
		Transform [] allTrans = GetComponentsInChildren<Transform>();
		foreach( Transform trans in allTrans ) {
			// Only a direct child whose name contains "MeshRoot_" qualifies, and the first one
			// found is used. The lines below dereference it, so Init requires such a child.
			if( trans.parent == gameObject.transform && trans.gameObject.name.Contains( "MeshRoot_" ) ) {
				m_MeshRootTransform = trans;
				break;
			}
		}

        // ローカルオフセットを適用
		m_MeshRootTransform.localScale *= m_AvalableScale;
		m_MeshRootTransform.position += new Vector3( 0, m_OffsetY, 0 );
	}

	/// <summary>
	/// フレーム更新処理
	/// </summary>
	protected void FrameUpdate() {
		if( m_ScrollInfo != null ) {
			foreach( ScrollInfo info in m_ScrollInfo ) {
				info.Update();
			}
		}

		if( m_TexAnimInfo != null ) {
			foreach( TexAnimInfo info in m_TexAnimInfo ) {
				info.Update();
			}
		}
	}

	/// <summary>
	/// テクスチャスクロール情報
	/// </summary>
	[System.Serializable]
	public class ScrollInfo {
		/// <summary>
		/// マテリアル名
		/// </summary>
		public string m_MatName;
		/// <summary>
		/// U方向移動速度
		/// </summary>
		public float m_SpeedU;
		/// <summary>
		/// V方向移動速度
		/// </summary>
		public float m_SpeedV;

		/// <summary>
		/// マテリアルへの参照
		/// </summary>
		private Material m_Mat;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="goName">ゲームオブジェクト名</param>
		/// <param name="matName">マテリアル名</param>
		public ScrollInfo( string goName, string matName ) {
			// The key joins the GameObject name and the material name with a colon.
			// SetupMaterialCache splits it again on ':' and uses parts 0 and 1.
			m_MatName = goName + ":" + matName;
		}

		/// <summary>
		/// 指定したゲームオブジェクト名とマテリアル名はこの構造体と同じか
		/// </summary>
		/// <param name="goName">ゲームオブジェクト名</param>
		/// <param name="matName">マテリアル名</param>
		/// <returns>true:同じゲームオブジェクト名とマテリアル名,false:違う</returns>
		public bool IsSameMaterial( string goName, string matName ) {
			string str = goName + ":" + matName;
			return( str.Equals( m_MatName ) );
		}

        /// <summary>
        /// マテリアルキャッシュ情報のセットアップ
        /// </summary>
        /// <param name="rdArray">レンダラー配列</param>
		public void SetupMaterialCache( Renderer [] rdArray ) {
			string [] subNames = m_MatName.Split( new char[] { ':' } );
			m_Mat = Helper.SearchMaterial( rdArray, subNames[0], subNames[1] );
		}

		/// <summary>
		/// 更新関数
		/// </summary>
		public void Update() {
			// Each call adds the speed and wraps an axis by 1 once it passes ±1. For example, x
			// 0.95 + 0.1 = 1.05 becomes 0.05.
			if( m_Mat != null ) {
				Vector2 offset = m_Mat.mainTextureOffset;
				offset.x += m_SpeedU;
				offset.y += m_SpeedV;
				if( offset.x > 1f ) {
					offset.x -= 1f;
				} else if( offset.x < -1f ) {
					offset.x += 1f;
				}
				if( offset.y > 1f ) {
					offset.y -= 1f;
				} else if( offset.y < -1f ) {
					offset.y += 1f;
				}
				SetTextureOffset( offset );
			}
		}

		/// <summary>
		/// テクスチャオフセットの制御
		/// </summary>
		/// <param name="offset">オフセット値</param>
		public void SetTextureOffset( Vector2 offset ) {
			m_Mat.mainTextureOffset = offset;
		}
	}

	/// <summary>
	/// テクスチャアニメーション情報
	/// </summary>
	[System.Serializable]
	public class TexAnimInfo {
		/// <summary>
		/// マテリアル名
		/// </summary>
		public string m_MatName;
		/// <summary>
		/// アニメーションオフセット値リスト
		/// </summary>
		public TexAnimElement [] m_ElementArray;

		/// <summary>
		/// マテリアルへの参照
		/// </summary>
		private Material m_Mat;
		private int m_ElemIndex;
		public bool m_bActive = true;

		/// <summary>
		/// テクスチャアニメーション情報要素
		/// </summary>
		[System.Serializable]
		public class TexAnimElement {
			public float m_OffsetU;
			public float m_OffsetV;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="goName">ゲームオブジェクト名</param>
		/// <param name="matName">マテリアル名</param>
		public TexAnimInfo( string goName, string matName ) {
			m_MatName = goName + ":" + matName;
		}

		/// <summary>
		/// 指定したゲームオブジェクト名とマテリアル名はこの構造体と同じか
		/// </summary>
		/// <param name="goName">ゲームオブジェクト名</param>
		/// <param name="matName">マテリアル名</param>
		/// <returns>true:同じゲームオブジェクト名とマテリアル名,false:違う</returns>
		public bool IsSameMaterial( string goName, string matName ) {
			string str = goName + ":" + matName;
			return( str.Equals( m_MatName ) );
		}

        /// <summary>
        /// マテリアルキャッシュ情報のセットアップ
        /// </summary>
        /// <param name="rdArray">レンダラー配列</param>
		public void SetupMaterialCache( Renderer [] rdArray ) {
			m_Mat = null;
			// An empty element array leaves m_Mat null, so Update does nothing. Otherwise playback
			// restarts at element 0 and is made active again.
			if( m_ElementArray.Length > 0 ) {
				string [] subNames = m_MatName.Split( new char[] { ':' } );
				m_Mat = Helper.SearchMaterial( rdArray, subNames[0], subNames[1] );
				m_ElemIndex = 0;
				m_bActive = true;
			}
		}

		/// <summary>
		/// スクロール値の制御
		/// </summary>
		public void Update() {
			if( m_Mat != null && m_bActive == true ) {
				Vector2 offset = m_Mat.mainTextureOffset;
				// Each call shows one element and steps to the next one, wrapping around. With 3
				// elements the index runs 0, 1, 2, 0 and so on.
				offset.x = m_ElementArray[m_ElemIndex].m_OffsetU;
				offset.y = m_ElementArray[m_ElemIndex].m_OffsetV;
				m_Mat.mainTextureOffset = offset;
				m_ElemIndex = (m_ElemIndex + 1) % m_ElementArray.Length;
			}
		}
	}


	/////////////////////////// event member function //////////////////////////////

	private void Awake() {
		// Awake runs before Start, so the scale is ready when Init multiplies MeshRoot by it. For
		// example, m_Scale 1 and m_ScaleRange 0.2 add a random value from Helper.GetFRandom
		// between -0.2 and +0.2.
		m_AvalableScale = m_Scale + Helper.GetFRandom( -m_ScaleRange, +m_ScaleRange );
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	private void Start() {
		Init();
	}

	/// <summary>
	/// 毎フレーム呼ばれる関数
	/// </summary>
	private void FixedUpdate() {
		// Texture effects advance on each physics step rather than on each rendered frame.
		FrameUpdate();
	}

    /// <summary>
    /// The renderer list comes from Init, so this relies on Init having already run.
    /// </summary>
    public virtual void EnableRender(bool bEnable) {
        Helper.EnableRender ( GetRenderArray(), bEnable );
    }

    public virtual void SetRenderColor( Color col ) {
        Helper.SetRenderColor( GetRenderArray(), col );
    }

}
