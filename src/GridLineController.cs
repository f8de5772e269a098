/*
 * Draws a rectangular grid of lines by reusing the UISprite children under this object. Setup
 * caches those sprites, the two axis vectors, the origin and the master counts, then
 * ChangeCurrentGridNum centres the root and lays out the lines for each axis. ChangeCurrentGridNum
 * can be called again to resize the grid. The colour methods only recolour sprites that Setup has
 * already cached.
 */
using UnityEngine;
/**
 * MapOpenWindow上の方眼罫線用のプレハブオブジェクトをコントロールする
 * 指定されたグリッド数に応じたスプライト数の調整、色・位置の調整を行う
 * 結果的に矩形の領域を描画するための機能となる
 * なお、基準となる軸は2つ
 * 1つはV軸：コードの縦幅
 * 1つはW軸：コードの横幅
 */
public class GridLineController : MonoBehaviour
{
	/**
	 * スプライトを配置しているルートとなるオブジェクト
	 */
	public GameObject m_RootObject;

	/**
	 * スプライトオブジェクトのリスト
	 * 子オブジェクトから取得
	 */
	UISprite[] m_SpriteLineArray;

	/**
	 * 縦のベクトル
	 */
	Vector3 m_VAxis;

	/**
	 * 横のベクトル
	 */
	Vector3 m_WAxis;

	/**
	 * 描画原点
	 * StartPos
	 */
	Vector3 m_PosOrigin;

	/**
	 * 縦方向のグリッド数
	 */
	int m_VCurrentGridNum;

	/**
	 * 縦方向のマスタグリッド数
	 */
	int m_VMasterGridNum;

	/**
	 * 横方向のグリッド数
	 */
	int m_WCurrentGridNum;

	/**
	 * 横方向のマスタグリッド数
	 */
	int m_WMasterGridNum;

	/**
	 * 色のデフォルト値定義
	 */
	readonly Color COLOR_DEFAULT = new Color(0.3254902f, 0.54509807f, 0.0627451f);

	public void Setup( Vector3 vAxis ,Vector3 wAxis ,Vector3 posOrigin
		,int vCurrentGridNum ,int vMasterGridNum ,int wCurrentGridNum ,int wMasterGridNum )
	{
		// Sprites are collected and given the default colour only on the first Setup; later calls
		// reuse the same array.
		if( m_SpriteLineArray == null )
		{
			// スプライトオブジェクトの取得
			m_SpriteLineArray = GetComponentsInChildren<UISprite>();
			
			// 色の設定
			SetLineColor( COLOR_DEFAULT );
		}

		m_VAxis = vAxis;
		m_WAxis = wAxis;
		m_PosOrigin = posOrigin;
		m_VMasterGridNum = vMasterGridNum;
		m_WMasterGridNum = wMasterGridNum;

		ChangeCurrentGridNum( vCurrentGridNum ,wCurrentGridNum );
	}

	/**
	 * グリッド数を変更する
	 */
	public void ChangeCurrentGridNum( int vGridNum ,int wGridNum )
	{
		m_VCurrentGridNum = vGridNum;
		m_WCurrentGridNum = wGridNum;

		// マスタグリッド数に対して現在のグリッド数が少ない場合の差分
		int vDiffGridNum = ( m_VMasterGridNum - m_VCurrentGridNum ) / 2;
		int wDiffGridNum = ( m_WMasterGridNum - m_WCurrentGridNum ) / 2;

		// Shifts the grid by half the unused cells so a smaller grid sits centred in the master
		// area; integer division drops odd remainders (master 10, current 7 gives 1), and a
		// current count above the master gives a negative shift.
		Vector3 posOrigin = m_PosOrigin + ( m_VAxis * vDiffGridNum ) + ( m_WAxis * wDiffGridNum );

		// 罫線グリッドのルートオブジェクトを差分移動
		m_RootObject.transform.localPosition = posOrigin;

		// All sprites are hidden first so lines left over from a larger previous grid disappear.
		foreach( UISprite sprite in m_SpriteLineArray )
		{
			sprite.gameObject.SetActive( false );
		}

		// The Y scale is the full length along V, so one sprite spans the whole grid height.
		Vector3 scale = new Vector3( 0.8f ,m_VAxis.magnitude * m_VCurrentGridNum ,0 );

		//Ｗ軸のグリッドの数だけ罫線を描画
		for( int i = 0 ; i <= m_WCurrentGridNum ; i++ )
		{
			m_SpriteLineArray[ i ].gameObject.SetActive( true );
			m_SpriteLineArray[ i ].gameObject.transform.localPosition = m_WAxis * i;
			m_SpriteLineArray[ i ].gameObject.transform.localScale = scale;

			//スプライトをコードに合うように回転させる
			m_SpriteLineArray[ i ].transform.up = m_VAxis;
		}

		scale = new Vector3( 0.8f ,m_WAxis.magnitude * m_WCurrentGridNum ,0 );
		
		//Ｖ軸のグリッドの数だけ罫線を描画
		for( int v = 0 ; v <= m_VCurrentGridNum ; v++ )
		{
			// Sprites after the first W + 1 draw the lines along W; with V 3 and W 2, indices 0–2
			// then 3–6 are used, so the array needs at least V + W + 2 sprites.
			int currentIndex = v + m_WCurrentGridNum + 1;
			
			m_SpriteLineArray[ currentIndex ].gameObject.SetActive( true );
			m_SpriteLineArray[ currentIndex ].gameObject.transform.localPosition = m_VAxis * v;
			m_SpriteLineArray[ currentIndex ].gameObject.transform.localScale = scale;

			//スプライトをコードに合うように回転させる
			m_SpriteLineArray[ currentIndex ].transform.up = m_WAxis;
		}
	}

	public void SetCastleLineColor( BGParam.eID id )
	{
		BGParam.Element ele = BGParam.Get( id );

		// Only the day and night states change the colour; any other state keeps the current one.
		if( clsCastleManage.GetDayState() == LocalClock.eDayState.eDay )
		{
			SetLineColor( ele.m_GridColorDay );
		}
		else if( clsCastleManage.GetDayState() == LocalClock.eDayState.eNight )
		{
			SetLineColor( ele.m_GridColorNight );
		}
	}

	/**
	 * ラインの色を変更する
	 */
	public void SetLineColor( Color color )
	{
		if( m_SpriteLineArray == null )
		{
			// 先にこの関数が呼ばれた場合には無視
			return;
		}

		foreach( UISprite sprite in m_SpriteLineArray )
		{
			sprite.color = color;
		}
	}

	/**
	 * 表示
	 */
	public void Disp()
	{
		gameObject.SetActive( true );
	}

	/**
	 * 非表示
	 */
	public void Hide()
	{
		gameObject.SetActive( false );
	}
}
