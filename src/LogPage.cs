/*
 * Keeps one page of battle log entries in a scrollable panel. Entries are LogItem instances made
 * from a prefab, stacked downward by each previous item's height, and dropped when an equal entry
 * already exists. The owning LogWindow calls Init once after creating the page, then Log to append
 * entries and Disp or Hide to slide the page in or out with a tween group. When a tween ends,
 * TweenEnd either deactivates a hidden page or re-enables dragging on a shown one. IsTopEnd and
 * IsBottomEnd compare the content bounds with the clip area so the window can toggle its scroll
 * arrows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LogPage : MonoBehaviour {

	//==============================================================================
	// 定数
	//==============================================================================
	public const int TWGRP_CONTENTS_CHANGE_L_GRP		= 10;
	public const int TWGRP_CONTENTS_CHANGE_R_GRP		= 11;

	//==============================================================================
	// 列挙
	//==============================================================================
	public enum eChangeDirection {
		Left,
		Right
	}

	//==============================================================================
	// 変数
	//==============================================================================
	public Transform			m_root;
	public UIDraggablePanel		m_DraggablePanel;
	public GameObject			m_prefab;

	/// <summary>
	/// True from Disp until Hide. It stops repeated calls from replaying animations, and it tells
	/// TweenEnd whether the finished tween was a show or a hide.
	/// </summary>
	public bool disp {
		get; private set;
	}

	public int count {
		get { return m_logs.Count; }
	}

	private LogWindow			m_parentWindow;
	private SpringPanel			m_springPanel;

	/// <summary>
	/// Items are kept in insertion order. The last element is the anchor for placing the next item.
	/// GetLogs hands out this same list.
	/// </summary>
	private List< LogItem > 	m_logs	= new List<LogItem>();
	//==============================================================================
	/**
	 */
	private void Awake() {
	}

	//==============================================================================
	/**
	 * 初期化
	 */
	public void Init( LogWindow parent ) {
		// ログのセットアップ
		transform.localPosition	= Vector3.zero;
		transform.localScale	= Vector3.one;

		// Kept so that every LogItem created in Log receives the owning window.
		m_parentWindow = parent;

		// Drag and click events on the child named DraggableContents are forwarded to the window's
		// GameObject. That child must exist, or FindChild returns null and this line throws.
		GameObject ui = transform.FindChild( "DraggableContents" ).gameObject;
		DragEventListener listener = ui.gameObject.GetComponent<DragEventListener>();
		listener.target = parent.gameObject;

		UIButtonMessage button = ui.gameObject.GetComponent<UIButtonMessage>();
		button.target = parent.gameObject;
	}

	//==============================================================================
	/**
	 * ログアイテムを追加
	 */
	public void Log( LogItem.eType type, int userID, int deckID, string text )
	{
		// Null or empty text adds nothing.
		if( String.IsNullOrEmpty( text ) ){
			return ;
		}

		// An existing item that matches by user, deck and text, as decided by LogItem.Exists,
		// stops the add. Repeating the same message therefore adds only one item.
		foreach( LogItem w in m_logs ){
			if( w.Exists( userID, deckID, text ) ){
				return ;
			}
		}

		GameObject go = Instantiate( m_prefab ) as GameObject;
		go.transform.parent = m_root;

		LogItem log = go.GetComponent<LogItem>();
		log.Set( m_parentWindow, type, userID, deckID, text );

		// Each item is linked to the page's draggable panel so that dragging on an item scrolls
		// the page.
		UIDragPanelContents drag = go.GetComponent<UIDragPanelContents>();
		drag.draggablePanel = m_DraggablePanel;
		// Items stack downward. For example, a previous item at y 118 with height 40 puts the new
		// item at y 78.
		if( m_logs.Count > 0 ){
			LogItem pre = m_logs[ m_logs.Count - 1 ];
			Vector3 pos = pre.transform.localPosition;
			pos.y -= pre.height;
			log.transform.localPosition	= pos;

		}else{
			// The first item keeps its own x and z and gets the fixed top y of 118.
			Vector3 pos = log.transform.localPosition;
			pos.y = 118;
			log.transform.localPosition	= pos;
		}

		// The item is added only after it is positioned, so the duplicate check and the placement
		// above see only earlier items.
		m_logs.Add( log );
	}

	//==============================================================================
	/**
	 * 表示
	 */
	public void Disp( eChangeDirection dir ) {
		// An already shown page is not animated again.
		if( disp ){
			return;
		}
		disp = true;

		// The page may have been deactivated by TweenEnd or HideImmediate, so it is activated
		// before its tween starts.
		gameObject.SetActive( true );

		//表示アニメ
		int grp = TWGRP_CONTENTS_CHANGE_L_GRP;

		// Left selects the R group and Right keeps the L group. Hide maps each direction the other
		// way.
		if( dir == eChangeDirection.Left ) {
			grp = TWGRP_CONTENTS_CHANGE_R_GRP;
		}

		BattleMainManager.ResetTween( gameObject, false, grp );
		BattleMainManager.PlayTween( gameObject, false, grp );
	}

	//==============================================================================
	/**
	 *隠す
	 */
	public void Hide( eChangeDirection dir ) {

		if( ! disp ){
			return;
		}

		disp = false;

		// Dragging stays off while the page slides out. TweenEnd re-enables it only for a shown
		// page.
		m_DraggablePanel.enabled = false;

		int grp = TWGRP_CONTENTS_CHANGE_R_GRP;
		if( dir == eChangeDirection.Left ) {
			grp = TWGRP_CONTENTS_CHANGE_L_GRP;
		}
		// An object that is inactive in the hierarchy will not animate, so it is deactivated
		// directly. The tween calls below still run.
		if( ! gameObject.activeInHierarchy ){
			HideImmediate();
		}

		BattleMainManager.ResetTween( gameObject, true, grp );
		BattleMainManager.PlayTween( gameObject, true, grp );
	
	}

	//==============================================================================
	/**
	 * 即座に消去
	 */
	public void HideImmediate() {
		gameObject.SetActive( false );
	}
	//==============================================================================
	/**
	 * 表示終了時
	 */
	private void TweenEnd() {
		// Runs when a show or hide tween ends; disp tells which of the two it was.
		if( ! disp ){
			gameObject.SetActive( false );

		}else{
			m_DraggablePanel.enabled = true;

			// If the content already sits at either edge, the SpringPanel in the children is
			// enabled. It is looked up once and then cached.
			if( IsTopEnd() || IsBottomEnd() ){
				if( m_springPanel == null ){
					m_springPanel = gameObject.GetComponentInChildren<SpringPanel>();
				}
				if( m_springPanel != null ){
					m_springPanel.enabled = true;
				}
			}
		}
	}

	//==============================================================================
	/**
	 * 指定のログセット
	 */
	public void SetLogs( List< string > list ){
	}

	//==============================================================================
	/**
	 * ログ取得
	 */
	public List< LogItem > GetLogs(){
		// Returns the live list, not a copy, so callers also see entries added later.
		return m_logs;
	}

	//==============================================================================
	/**
	 * 上限
	 */
	public bool IsTopEnd(){
		UIPanel panel = m_DraggablePanel.panel;
		Vector4 clipRange = panel.clipRange;
		Bounds pb = m_DraggablePanel.bounds;

		float hh = clipRange.z == 0f ? Screen.width : clipRange.z * 0.5f;
		// Half the clip height, or the full screen height when the clip range has zero height.
		float hv = clipRange.w == 0f ? Screen.height : clipRange.w * 0.5f;

		// When the panel's vertical scale is about zero, the page is reported as being at the
		// edge.
		if( ! Mathf.Approximately( m_DraggablePanel.scale.y , 0f )){
			// Returns false only while content reaches above the clip top, which is the centre y
			// plus the half height. For example, clip y 0 and height 400 give a top of 200, so a
			// bounds max of 250 returns false.
			if( pb.max.y > clipRange.y + hv ){
				return false;
			}
		}

		return true;
	} 
	//==============================================================================
	/**
	 * 下限
	 */
	public bool IsBottomEnd(){
		UIPanel panel = m_DraggablePanel.panel;
		Vector4 clipRange = panel.clipRange;
		Bounds pb = m_DraggablePanel.bounds;

		float hh = clipRange.z == 0f ? Screen.width : clipRange.z * 0.5f;
		float hv = clipRange.w == 0f ? Screen.height : clipRange.w * 0.5f;

		if( ! Mathf.Approximately( m_DraggablePanel.scale.y , 0f )){
			// Mirrors IsTopEnd at the bottom. For example, clip y 0 and height 400 give a bottom
			// of -200, so a bounds min of -260 returns false.
			if( pb.min.y < clipRange.y - hv ){
				return false;
			}
		}

		return true;
	}
}
