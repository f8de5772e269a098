/*
 * Drives the building action menu: a row of buttons plus an optional info panel, shown beside a
 * selected or moving building, a background, an effect, or a confirm prompt. Each Disp variant
 * fills m_ButtonArray from index 0 with answers and leaves the rest as eNone. It shifts the menu
 * left by OFFSET_X for each slot below five, so the filled buttons stay centred, then shows the
 * object and plays the entry tween. A button click stores its answer in m_Answor. The caller polls
 * GetAnswor, which returns the answer once and then clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastleBuildingMenuController : MonoBehaviour {

	/// <summary>
	/// Width of one button slot, used to shift the menu so that a given number of visible buttons
	/// sits centred.
	/// </summary>
	private const float OFFSET_X = 62.5f;

	//--------------------------------------------------------
	//	メンバ
	//--------------------------------------------------------

	//	返答定義
	public enum eAnswor
	{
		eNone,
		eExtention,			//	増築
		eDestruct,			//	破壊
		eReduceTime,		//	時間を縮める
		eInfo,				//	情報
		eOK,				//	OK
		eCancel,			//	キャンセル
		eRotate,			//	回転
		eMove,				//	倉庫に仕舞う
		eBuildRyo,			//	建設（銭）
		eBuildHouju,		//	建設（砲寿）
		eAddStore,			//	建築物を納める
		eRangeSelection, 	//	範囲指定モード（複数配置制限ありの建物）
		eRangeSelectionEdit,//	範囲指定モード（すでに複数配置しているものを編集中
		eMax,
	};

	//	トランジション
	public enum eTweenState
	{
		eHide,
		eFadeIn,
		eDisp,
		eFadeOut,
	};

	/// <summary>
	/// Last clicked answer. It is reset to eNone by every Disp variant, by Hide and by each
	/// GetAnswor read.
	/// </summary>
	private eAnswor		m_Answor;
	/// <summary>
	/// Only OnTweenEnd changes this, moving eFadeIn to eDisp and eFadeOut to eHide.
	/// </summary>
	private eTweenState m_TweenState;
	/// <summary>
	/// Every Disp variant sets this true and then immediately calls Fade(false), so it is false
	/// once a menu is shown; Hide sets it true.
	/// </summary>
	private bool		m_bTransparent;

	// 描画関連
	public GameObject	m_ButtonRoot;
	/// <summary>
	/// Slots filled in order by the Disp methods; indices are written without bounds checks, so the
	/// array must hold as many slots as the longest layout (six for a selected building with every
	/// option).
	/// </summary>
	public CastleBuildingMenuButtonController[]	m_ButtonArray;
	public CastleBuildingSimpleInfoController	m_SimpleInfo;
	private bool		m_bDispSimpleInfo;
	private bool		m_bUseHouju;
	/// <summary>
	/// Written only by the friend overload of Disp, and only for the two states it handles; for any
	/// other state it keeps the value from the previous call.
	/// </summary>
	private int			m_DispButtonNum;

	//--------------------------------------------------------
	//	メソッド
	//--------------------------------------------------------
	public void SetUseHouju( bool flg ){ m_bUseHouju = flg; }
	public bool IsUseHouju(){ return m_bUseHouju; }

	//---------------------------------------------------
	//	初期化
	//---------------------------------------------------
	public void Setup()
	{

		m_Answor = eAnswor.eNone;

		m_bTransparent = false;

		m_SimpleInfo.gameObject.SetActive( false );
	}

	//---------------------------------------------------
	//	表示
	//---------------------------------------------------
	public void Disp( BuildingObject obj, bool bStore, CardData lordData, bool bFriend )
	{
		// For a building that is not a friend's, the normal layout is used and lordData is
		// ignored.
		if( !bFriend )
		{
			Disp( obj, bStore );
			return;
		}

		if( obj == null )return;

		//	ボタンの配置更新
		int number = 5;

		// A friend's building offers no actions: waiting states show the info panel with no
		// buttons, and a selected building shows only Info.
		switch( obj.GetState() )
		{
			case BuildingObject.eState.eWaitBuild:
			case BuildingObject.eState.eWaitDestruct:
			case BuildingObject.eState.eWaitExtention:
				m_SimpleInfo.gameObject.SetActive( true );
				for( int i = 0; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
				number = 0;
				m_DispButtonNum = 0;
				break;
			case BuildingObject.eState.eSelected:
				m_SimpleInfo.gameObject.SetActive( true );
				m_ButtonArray[ 0 ].Setup( eAnswor.eInfo );
				
				for( int i = 1; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
				number = 1;
				m_DispButtonNum = number;
				break;
		}

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		// With number 0 this gives 62.5 * -5 = -312.5; the default of 5, used when the state
		// matches no case, leaves x at 0.
		temp.x = OFFSET_X * ( number - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );

		if( m_DispButtonNum > 0 )
		{
			// The entry tween is skipped when there are no buttons to animate, as in the waiting
			// states.
			CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );
		}

		// Unlike the non-friend path, the info panel also receives the lord data and a true flag.
		m_SimpleInfo.SetupData( obj.GetBuildingData(), lordData, true );
		m_SimpleInfo.SetTarget( obj.m_Sprite.transform );
	}

	//---------------------------------------------------
	//	表示
	//---------------------------------------------------
	public void Disp( BuildingObject obj, bool bStore )
	{
		if( obj == null )return;

		// ボタンの配置更新
		int number = 5;

		// The number of buttons placed here decides the centring offset applied below.
		switch( obj.GetState() )
		{
			case BuildingObject.eState.eWaitBuild:
			case BuildingObject.eState.eWaitDestruct:
			case BuildingObject.eState.eWaitExtention:
				m_SimpleInfo.gameObject.SetActive( true );
				{
					int time = 0;
					// A pending extension is priced by its extension time, a pending build or
					// destruction by its build time, both converted to a houju count.
					if( obj.GetState() == BuildingObject.eState.eWaitExtention ){
						time = BuildingUtil.CalcHoujuNumForReduceTime( (int)obj.CalcExtentionTime() );
					}
					else{
						time = BuildingUtil.CalcHoujuNumForReduceTime( (int)obj.CalcBuildingTime() );
					}
					m_ButtonArray[ 0 ].Setup( eAnswor.eReduceTime, time );

					// The houju count is checked against the player's ryo; the number turns red
					// when it is higher.
					if( time > UserDataManager.Instance.GetPlayerDataManager().ryo ){
						m_ButtonArray[ 0 ].SetNumColor( Color.red );
					}
					else{
						m_ButtonArray[ 0 ].SetNumColor( Color.white );
					}
				}
				for( int i = 1; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
				number = 1;
				break;
			case BuildingObject.eState.eMove:
				{
					BuildingParam.Element elem = BuildingParam.Get( obj.GetID() );
					m_ButtonArray[ 0 ].Setup( eAnswor.eCancel );
					int cost = elem.m_Cost;
					// Houju pricing overrides the store flag: with m_bUseHouju set, the converted
					// cost is shown even for a stored building.
					if( m_bUseHouju )
					{
						cost = BuildingUtil.CalcHoujuNumForBuilding( elem.m_Cost );
						m_ButtonArray[ 1 ].Setup( eAnswor.eBuildHouju, cost );
						if( cost > UserDataManager.Instance.GetPlayerDataManager().ryo ){
							m_ButtonArray[ 1 ].SetNumColor( Color.red );
						}
						else{
							m_ButtonArray[ 1 ].SetNumColor( Color.white );
						}
					}
					else if( bStore )
					{
						// A building placed from storage passes -1 in place of a cost, and no
						// colour is set.
						m_ButtonArray[ 1 ].Setup( eAnswor.eBuildRyo, -1 );
					}
					else
					{
						m_ButtonArray[ 1 ].Setup( eAnswor.eBuildRyo, cost );
						if( cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
							m_ButtonArray[ 1 ].SetNumColor( Color.red );
						}
						else{
							m_ButtonArray[ 1 ].SetNumColor( Color.white );
						}
					}
				
					// Cancel and Build take slots 0 and 1; Rotate is added only for rotatable
					// buildings, so this layout has 2 or 3 buttons.
					int idx = 2;
					if( elem.m_bRotate )
					{	m_ButtonArray[ idx ].Setup( eAnswor.eRotate ); idx++;}
				
				
					for( int i = idx; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
					number = idx;
				}
				break;
			case BuildingObject.eState.eSelected:
				m_SimpleInfo.gameObject.SetActive( true );
				{
					BuildingParam.Element elem = BuildingParam.Get( obj.GetID() );
					// Buttons are packed in the fixed order Destruct, AddStore, Extention,
					// RangeSelection, Move, Info, with the optional ones skipped; six is the most.
					int idx = 0;
					if( elem.m_bDestruct )
					{
						m_ButtonArray[ idx ].Setup( eAnswor.eDestruct );
						idx++;
					}

					if( elem.m_bStore )
					{
						int hasNum	= UserDataManager.Instance.GetBuildingStoreManager().GetDataCount();
						int max		= UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();
						// The store button shows the stored count against capacity, for example
						// "3/5"; it turns red once the store is full.
						string str = hasNum.ToString() + "/" + max.ToString();
						m_ButtonArray[ idx ].Setup( eAnswor.eAddStore, str );
						if( hasNum >= max ){
							m_ButtonArray[ idx ].SetNumColor( Color.red );
						}
						else{
							m_ButtonArray[ idx ].SetNumColor( Color.white );
						}
						idx++;

						// Showing the store button is what starts the warehouse tutorial when it
						// is flagged, resuming at the state saved in the player data.
						if( TutorialMainManager.IsStartWarehouseTutorial() ){
							TutorialMainManager.RestartTutorial();
							TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState;
							TutorialMainManager.Instance.Setup();
							TutorialMainManager.Instance.gameObject.SetActive( true );
							clsNguiRenderSupport.DispOn( TutorialMainManager.Instance.gameObject );
							TutorialMainManager.Instance.StartProc();
						}
					}
					if( obj.GetBuildingData().IsLevelUpEnable() )
					{
						// 増築可能
						BuildingParam.Element elem_level = BuildingParam.Get( (BuildingParam.eID)( obj.GetID() + 1 ) );
						m_ButtonArray[ idx ].Setup( eAnswor.eExtention, elem_level.m_Cost );
						if( elem_level.m_Cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
							m_ButtonArray[ idx ].SetNumColor( Color.red );
						}
						else{
							m_ButtonArray[ idx ].SetNumColor( Color.white );
						}
						idx++;
					}
					// RangeSelection, Move and Info are always added, so a selected building shows
					// at least three buttons.
					m_ButtonArray[ idx ].Setup( eAnswor.eRangeSelection );
						idx++;
					m_ButtonArray[ idx ].Setup( eAnswor.eMove );		idx++;
					m_ButtonArray[ idx ].Setup( eAnswor.eInfo );		idx++;
					
					for( int i = idx; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
					number = idx;
				}
				break;
		}

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		temp.x = OFFSET_X * ( number - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );

		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true , 30 );

		// The non-friend overload passes only the building data to the info panel.
		m_SimpleInfo.SetupData( obj.GetBuildingData() );
		m_SimpleInfo.SetTarget( obj.m_Sprite.transform );
	}
	//	表示
	//  範囲指定モード（複数配置制限ありの建物）
	public void Disp( BuildingObject obj, List<BuildingObjectList.RegistBuilding> buildingList, bool bStore )
	{
		if( obj == null ) return;
		
		// ボタンの配置更新
		int number = 5;
		// Only a moving building is expected here; the other states assert. If one of them is
		// reached anyway, number stays 5 and the menu is shown with x at 0.
		switch( obj.GetState() )
		{
			case BuildingObject.eState.eWaitBuild:
			case BuildingObject.eState.eWaitDestruct:
			case BuildingObject.eState.eWaitExtention:
				CommonDebug.Assert( false );
				break;
			case BuildingObject.eState.eMove:
				//  建物移動中
				buildingMove( obj, buildingList, bStore, out number );
				break;
			case BuildingObject.eState.eSelected:
				CommonDebug.Assert( false );
				break;
		}
		// Positioning, activation, answer reset and fade are done in one place for this overload.
		dispCommon( obj, number );
	}

	//---------------------------------------------------
	//	表示共通処理
	//	buttonNum	:	表示ボタン数
	//---------------------------------------------------
	private void dispCommon( BuildingObject obj, int buttonNum )
	{
		// 主要な位置を調整
		var temp = this.transform.localPosition;
		// For example, 3 buttons give 62.5 * (3 - 5) = -125.
		temp.x = OFFSET_X * ( buttonNum - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );

		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );

		m_SimpleInfo.SetupData( obj.GetBuildingData() );
		m_SimpleInfo.SetTarget( obj.m_Sprite.transform );
	}

	//---------------------------------------------------
	//	建物移動中のボタン配置
	//	buttonNum	:	表示ボタン数
	//---------------------------------------------------
	private void buildingMove( BuildingObject obj, List<BuildingObjectList.RegistBuilding> buildingList, bool bStore, out int buttonNum )
	{
		m_ButtonArray[ 0 ].Setup( eAnswor.eCancel );
		if( m_bUseHouju )
		{
			int cost = BuildingUtil.CalcHoujuNumForBuilding( BuildingUtil.GetBuildingCost( obj, buildingList ) );
			m_ButtonArray[ 1 ].Setup( eAnswor.eBuildHouju, cost );
			if( cost > UserDataManager.Instance.GetPlayerDataManager().ryo ){
				m_ButtonArray[ 1 ].SetNumColor( Color.red );
			}
			else{
				m_ButtonArray[ 1 ].SetNumColor( Color.white );
			}
		}
		else if( bStore )
		{
			m_ButtonArray[ 1 ].Setup( eAnswor.eBuildRyo, -1 );
		}
		else
		{
			int cost = BuildingUtil.GetBuildingCost( obj, buildingList );
			m_ButtonArray[ 1 ].Setup( eAnswor.eBuildRyo, cost );
			if( cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
				m_ButtonArray[ 1 ].SetNumColor( Color.red );
			}
			else{
				m_ButtonArray[ 1 ].SetNumColor( Color.white );
			}
		}

		BuildingParam.Element elem = BuildingParam.Get( obj.GetID() );
		int addNum = 0;
		if( elem.m_bRotate )
		{
			m_ButtonArray[ 2 ].Setup( eAnswor.eRotate );
			addNum++;
		}

		for( int i = 2 + addNum; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
		// Reports 2, or 3 with Rotate, so the caller can centre the row.
		buttonNum = 2 + addNum;
	}

	// 表示（背景
	public void Disp( BGParam.eID bgID )
	{
		// Background purchase menu: always Cancel and Build, two buttons. The info panel is not
		// touched, so it keeps whatever state it had before.
		BGParam.Element elem = BGParam.Get( bgID );
		m_ButtonArray[ 0 ].Setup( eAnswor.eCancel );
		int cost = elem.m_Cost;
		if( m_bUseHouju )
		{
			// The ryo comparison below is made against the converted houju count, not the base
			// cost.
			cost = BuildingUtil.CalcHoujuNumForBuilding( elem.m_Cost );
			m_ButtonArray[ 1 ].Setup( eAnswor.eBuildHouju, cost );
			if( cost > UserDataManager.Instance.GetPlayerDataManager().ryo ){
				m_ButtonArray[ 1 ].SetNumColor( Color.red );
			}
			else{
				m_ButtonArray[ 1 ].SetNumColor( Color.white );
			}
		}
		else
		{
			m_ButtonArray[ 1 ].Setup( eAnswor.eBuildRyo, cost );
			if( cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
				m_ButtonArray[ 1 ].SetNumColor( Color.red );
			}
			else{
				m_ButtonArray[ 1 ].SetNumColor( Color.white );
			}
		}

		for( int i = 2; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }
		// Two buttons give an offset of 62.5 * -3 = -187.5.
		int number = 2;

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		temp.x = OFFSET_X * ( number - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );
		
		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );
	}
	
	// 表示（エフェクト
	public void Disp(CastleEffectParam.eID effectID)
	{
		// Effect purchase menu with the same two-button layout and pricing rules as the background
		// version.
		var elem = CastleEffectParam.Get(effectID);
		m_ButtonArray[0].Setup(eAnswor.eCancel);
		int cost = elem.m_Cost;
		if (m_bUseHouju)
		{
			cost = BuildingUtil.CalcHoujuNumForBuilding(elem.m_Cost);
			m_ButtonArray[1].Setup(eAnswor.eBuildHouju, cost);
			if( cost > UserDataManager.Instance.GetPlayerDataManager().ryo ){
				m_ButtonArray[1].SetNumColor(Color.red);
			}
			else{
				m_ButtonArray[1].SetNumColor(Color.white);
			}
		}
		else
		{
			m_ButtonArray[1].Setup(eAnswor.eBuildRyo, cost);
			if( cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
				m_ButtonArray[1].SetNumColor(Color.red);
			}
			else{
				m_ButtonArray[1].SetNumColor(Color.white);
			}
		}

		for (int i = 2; i < m_ButtonArray.Length; i++){ m_ButtonArray[i].Setup(eAnswor.eNone); }
		int number = 2;

		// 主要な位置を調整
		var temp = transform.localPosition;
		temp.x = OFFSET_X * (number - 5);
		transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive(true);

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade(false);
		
		// ボタン出現アニメ.
		CastleMainManager.PlayTween(m_ButtonRoot, true, 30);
	}

	//---------------------------------------------------
	//	表示（YESNO
	//---------------------------------------------------
	public void DispYesNo()
	{
		// Cancel is placed first and OK second; the rest are cleared.
		m_ButtonArray[ 0 ].Setup( eAnswor.eCancel );
		m_ButtonArray[ 1 ].Setup( eAnswor.eOK );
		for( int i = 2; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		// Equals OFFSET_X * (2 - 5), the same centring as any two-button layout.
		temp.x = -OFFSET_X * 3;
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );
		
		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );
	}

	//---------------------------------------------------
	//	表示（移動（破壊確認）
	//---------------------------------------------------
	public void DispMove( BuildingObject obj )
	{
		// The info panel is hidden here, unlike the building Disp variants.
		m_SimpleInfo.gameObject.SetActive( false );
		int idx = 0;
		m_ButtonArray[ idx ].Setup( eAnswor.eCancel );	idx++;
		BuildingParam.Element elem = BuildingParam.Get( obj.GetID() );
		if( elem.m_bRotate )
		{	m_ButtonArray[ idx ].Setup( eAnswor.eRotate ); idx++;}
		// OK follows Rotate when Rotate is present, so the row holds 2 or 3 buttons and the offset
		// follows idx.
		m_ButtonArray[ idx ].Setup( eAnswor.eOK, -1 );			idx++;
		
		for( int i = idx; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		temp.x = OFFSET_X * ( idx - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );
		
		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );
	}

	//---------------------------------------------------
	//	表示（範囲指定モード
	//---------------------------------------------------
	public void DispRangeSelection()
	{
		// Always exactly Cancel and OK, so the offset is 62.5 * -3 = -187.5.
		int idx = 0;
		m_SimpleInfo.gameObject.SetActive( false );
		
		// キャンセル
		{
			m_ButtonArray[ idx ].Setup( eAnswor.eCancel );
			idx++;
		}
		
		// OK
		{
			m_ButtonArray[ idx ].Setup( eAnswor.eOK, -1 );
			idx++;
		}
		
		// 残りは空ボタン
		for( int i = idx; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		temp.x = OFFSET_X * ( idx - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );
		
		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );
	}

	//---------------------------------------------------
	//	表示（範囲指定モード中に建物を移動している
	//  bDestruct    :   倉庫戻し可能かどうか
	//---------------------------------------------------
	public void DispRangeMoveBuilding( bool bDestruct )
	{
		// With bDestruct the row is Destruct, AddStore, Cancel, OK (4 buttons, x = -62.5); without
		// it, only Cancel and OK.
		int idx = 0;
		m_SimpleInfo.gameObject.SetActive( false );
		
		// 倉庫戻し
		if( bDestruct )
		{
			m_ButtonArray[ idx ].Setup( eAnswor.eDestruct );
			idx++;
		}
		
		// 倉庫に戻す関連
		if( bDestruct )
		{
			// Same stored/capacity label and red-when-full rule as the selected-building menu.
			int hasNum	= UserDataManager.Instance.GetBuildingStoreManager().GetDataCount();
			int max		= UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();
			string str = hasNum.ToString() + "/" + max.ToString();
			m_ButtonArray[ idx ].Setup( eAnswor.eAddStore, str );
			if( hasNum >= max )
			{
				m_ButtonArray[ idx ].SetNumColor( Color.red );
			}
			else
			{
				m_ButtonArray[ idx ].SetNumColor( Color.white );
			}
			idx++;
		}
		
		// キャンセル
		{
			m_ButtonArray[ idx ].Setup( eAnswor.eCancel );
			idx++;
		}
		
		// OK
		{
			m_ButtonArray[ idx ].Setup( eAnswor.eOK, -1 );
			idx++;
		}
		
		// 残りは空ボタン
		for( int i = idx; i < m_ButtonArray.Length; i++ ){ m_ButtonArray[ i ].Setup( eAnswor.eNone ); }

		// 主要な位置を調整
		var temp = this.transform.localPosition;
		temp.x = OFFSET_X * ( idx - 5 );
		this.transform.localPosition = temp;

		// 描画ＯＮ
		gameObject.SetActive( true );

		// 返答クリーン
		m_Answor = eAnswor.eNone;

		// 透明フラグ
		m_bTransparent = true;
		Fade( false );
		
		// ボタン出現アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, true, 30 );
	}

	//---------------------------------------------------
	//	非表示
	//---------------------------------------------------
	public void Hide()
	{
		// The menu object stays active; only the exit tween plays, and the answer is cleared so a
		// pending click is dropped.
		m_bTransparent	= true;
		m_Answor		= eAnswor.eNone;
		// ボタン退場アニメ.
		CastleMainManager.PlayTween( m_ButtonRoot, false, 30 );
		
		m_SimpleInfo.gameObject.SetActive( false );
	}

	//-----------------------------------------------------------
	//	フェードアウト
	//	bOut	:	フェードアウトかどうか
	//-----------------------------------------------------------
	public void Fade( bool bOut )
	{
		// Only records the requested state; no visual change is made here.
		if( m_bTransparent != bOut )
		{
			m_bTransparent = bOut;
		}
	}


	//---------------------------------------------------
	//	回答取得
	//---------------------------------------------------
	public eAnswor GetAnswor()
	{
		// Read-and-clear, so each click is reported once; a second call returns eNone until
		// another button is pressed.
		eAnswor ans = m_Answor;
		m_Answor = eAnswor.eNone;
		return ans;
	}

	private void OnClickButton( GameObject go )
	{
		// The clicked object must carry a CastleBuildingMenuButtonController; its current answer
		// becomes the menu's answer.
		m_Answor = go.GetComponent< CastleBuildingMenuButtonController >().GetAnswer();
	}

	//-----------------------------------------------------------
	//	トランジション終了イベント
	//-----------------------------------------------------------
	private void OnTweenEnd()
	{
		if( m_TweenState == eTweenState.eFadeIn )
		{
			m_TweenState = eTweenState.eDisp;
		}
		else if( m_TweenState == eTweenState.eFadeOut )
		{
			m_TweenState = eTweenState.eHide;
		}
	}

	public void EnableButton( int index, eAnswor answor )
	{
		// Uses -1 as the parameter, the same value the Disp methods pass when they show a button
		// without a cost.
		EnableButton( index, answor, -1 );
	}

	public void EnableButton( int index, eAnswor answor, int param )
	{
		m_ButtonArray[ index ].Setup( answor, param );
	}

	public void DisableButton( eAnswor targetButton )
	{
		// Every slot whose answer matches is disabled, so duplicates are all affected; eNone would
		// match every empty slot.
		for( int i = 0; i < m_ButtonArray.Length; ++i )
		{
			if( m_ButtonArray[ i ].GetAnswer() == targetButton )
			{
				m_ButtonArray[ i ].Disable();
			}
		}
	}
}
