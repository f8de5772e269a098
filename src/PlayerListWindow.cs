/*
 * Drives a pull-tab window that shows one of two battle unit lists, east or west, at a time. Setup
 * fills both list controllers from the unit manager, sorts them by level, hides every list but the
 * requested one and sets the title sprites once. DispList then switches the visible list and
 * updates the tab sprites, the unit count and the sort label. Update runs each frame: it reacts to
 * the window opening or closing, applies sort window answers, fades the scroll arrows and shows a
 * list whose display was deferred until the pull tab finished opening.
 */
using UnityEngine;

public class PlayerListWindow : MonoBehaviour
{
	public const int TWGRP_BUTTON_GRP = 5;

	public UIAtlas m_BuildingIcon;

	public GameObject m_root;

	public GameObject m_ContentsRoot;

	public BGBarrierController m_touchBlocker;

	public UISprite m_spriteUp;

	public UISprite m_spriteDown;

	public UILabel m_labelSquad;

	public UILabel m_labelSquadNum;

	public UISprite m_spriteEastTitle;

	public UISprite m_spriteWestTitle;

	public UISprite m_spriteEastTab;

	public UISprite m_spriteWestTab;

	public UnitEditSortSelectController m_SortSelectWindow;

	public UILabel m_labelSortType;

	public PlayerListController[] m_ListControllerArray;

	private CommonPullTabController m_pullTabCtrl;

	/// <summary>
	/// The selected tab is drawn one unit lower than the unselected one, which sits at the origin.
	/// </summary>
	private readonly Vector2 TAB_POS_ACTIVE = new Vector2(0f, -1f);

	private readonly Vector2 TAB_POS_NOACTIVE = new Vector2(0f, 0f);

	/// <summary>
	/// Doubles as the index into m_ListControllerArray; Max means no list has been chosen yet.
	/// </summary>
	private eMode m_mode = eMode.WestList;

	private PlayerListController.eSortState m_sortState;

	/// <summary>
	/// Set once Setup has configured the title sprites so later Setup calls skip that step; Init
	/// and TouchTabProc clear it.
	/// </summary>
	private bool m_bInitTabLabel;

	/// <summary>
	/// Set when a list change is asked for while the pull tab is not open; Update consumes it after
	/// the tab opens by hiding the other list and showing the current one.
	/// </summary>
	private bool m_bActionOpened;

	public bool dispButtonUp { get; private set; }

	public bool dispButtonDown { get; private set; }

	/// <summary>
	/// True when the root has slid left of x = 0. Update uses this, not the pull tab's own flag, to
	/// drive the touch blocker.
	/// </summary>
	public bool isOpened
	{
		get
		{
			return (m_root.transform.localPosition.x < 0f);
		}
	}

	public eMode mode
	{
		get
		{
			return this.m_mode;
		}
	}

	/// <summary>
	/// Caches the pull tab controller from the same GameObject; DispList, Open, Close and Update
	/// all use it, so they rely on Start having run.
	/// </summary>
	private void Start()
	{
		this.m_pullTabCtrl = base.gameObject.GetComponent<CommonPullTabController>();
	}

	/// <summary>
	/// With m_mode at Max, the next DispList treats any mode as a change and does not try to hide a
	/// previous list, and TouchTabProc picks a list from the player's own corps.
	/// </summary>
	public void Init()
	{
		m_mode = eMode.Max;
		m_bInitTabLabel = false;
		m_bActionOpened = false;
	}

	public void Setup(eMode state)
	{
		// ユニット一覧
		m_ListControllerArray[(int)eMode.EastList].SetUnitList(BattleMainManager.Instance.GetUnitManager().eastUnitList);
		m_ListControllerArray[(int)eMode.WestList].SetUnitList(BattleMainManager.Instance.GetUnitManager().westUnitList);

		m_sortState = PlayerListController.eSortState.Level;
		m_ListControllerArray[(int)eMode.EastList].Sort(m_sortState);
		m_ListControllerArray[(int)eMode.WestList].Sort(m_sortState);

		// Null slots are skipped. Lists other than the requested one are hidden at once, without
		// animation.
		for (int i = 0; i < m_ListControllerArray.Length; ++i)
		{
			if (m_ListControllerArray[i] == null)
			{
				continue;
			}

			m_ListControllerArray[i].Setup();
			if (i != (int)state)
			{
				m_ListControllerArray[i].HideImmediate();
			}
		}

		// In watching mode both titles are white. Otherwise, when the own corps is not East, the
		// two slots swap sprite names and the yellow highlight moves from the east slot to the
		// west slot.
		if (!m_bInitTabLabel)
		{
			if(BattleMainManager.Instance.watchingMode)
			{
				m_spriteEastTitle.gameObject.SetActive(true);
				m_spriteEastTitle.spriteName = "UI_main_text_806";	// 戦況
				m_spriteEastTitle.transform.localScale = new Vector3(64,36,0);
				m_spriteEastTitle.color = Color.white;

				m_spriteWestTitle.gameObject.SetActive(true);
				m_spriteWestTitle.spriteName = "UI_main_text_807";	// 戦術
				m_spriteWestTitle.transform.localScale = new Vector3(64,36,0);
				m_spriteWestTitle.color = Color.white;
			}
			else if (BattleMainManager.Instance.ownCorps == BattleUtil.eCorps.East)
			{
				m_spriteEastTitle.gameObject.SetActive(true);
				m_spriteEastTitle.spriteName = "UI_main_text_738";	// 東軍
				m_spriteEastTitle.transform.localScale = new Vector3(64,32,0);
				m_spriteEastTitle.color = Color.yellow;

				m_spriteWestTitle.gameObject.SetActive(true);
				m_spriteWestTitle.spriteName = "UI_main_text_739";	// 西軍
				m_spriteWestTitle.transform.localScale = new Vector3(64,32,0);
				m_spriteWestTitle.color = Color.white;
			}
			else
			{
				m_spriteEastTitle.gameObject.SetActive(true);
				m_spriteEastTitle.spriteName = "UI_main_text_739";	// 西軍
				m_spriteEastTitle.transform.localScale = new Vector3(64,32,0);
				m_spriteEastTitle.color = Color.white;

				m_spriteWestTitle.gameObject.SetActive(true);
				m_spriteWestTitle.spriteName = "UI_main_text_738";	// 東軍
				m_spriteWestTitle.transform.localScale = new Vector3(64,32,0);
				m_spriteWestTitle.color = Color.yellow;
			}
			this.m_bInitTabLabel = true;
		}
		// Count and sort label are set here because DispList only refreshes them when the mode
		// actually changes.
		PlayerListController currentList = m_ListControllerArray[(int)state];
		this.SetUnitNum(state, currentList.listCount);
		this.m_labelSortType.text = currentList.GetSortTypeLabel();
		this.DispList(state);
	}

	/// <summary>
	/// Always refreshes both lists' buttons. If the tab is closed, the flag is set even when the
	/// mode is unchanged, so Update redisplays the list after opening. Example: tab closed, m_mode
	/// East, West clicked: flag set, m_mode becomes West, and once the tab opens Update hides East
	/// and shows West.
	/// </summary>
	private void DispList(eMode state)
	{
		this.m_ListControllerArray[(int)eMode.EastList].UpdateButtonArray();
		this.m_ListControllerArray[(int)eMode.WestList].UpdateButtonArray();
		if (!this.m_pullTabCtrl.isOpened)
		{
			this.m_bActionOpened = true;
		}
		if (state != m_mode)
		{
			PlayerListController nextList = m_ListControllerArray[(int)state];
			// The Max check keeps the value after Init from being used as an array index.
			if ((m_mode < eMode.Max) && this.m_pullTabCtrl.isOpened)
			{
				PlayerListController currentList = m_ListControllerArray[(int)m_mode];
				if (currentList.disp)
				{
					currentList.Hide();
				}
			}
			// Shows the next list only if the tab is already open; otherwise display waits for
			// Update.
			if (this.m_pullTabCtrl.isOpened)
			{
				this.m_bActionOpened = false;
				nextList.gameObject.SetActive(true);
				nextList.Disp();
			}
			else
			{
				this.m_bActionOpened = true;
			}
			this.SetUnitNum(state, nextList.listCount);
			this.m_sortState = nextList.sortState;
			this.m_labelSortType.text = nextList.GetSortTypeLabel();
			this.m_mode = state;
		}
	}

	/// <summary>
	/// The active tab gets sprite tab05 and the lowered position, the other tab gets tab04. Max
	/// matches no case and leaves everything unchanged.
	/// </summary>
	private void SetUnitNum(eMode state, int unitNum)
	{
		switch (state)
		{
		case eMode.EastList:
			this.m_labelSquad.text = "東軍";
			this.m_labelSquadNum.text = string.Empty + unitNum;
			this.m_spriteEastTab.spriteName = "UI_main_window_menu_tab05";
			this.m_spriteEastTab.transform.localPosition = TAB_POS_ACTIVE;
			this.m_spriteWestTab.spriteName = "UI_main_window_menu_tab04";
			this.m_spriteWestTab.transform.localPosition = TAB_POS_NOACTIVE;
			break;
		case eMode.WestList:
			this.m_labelSquad.text = "西軍";
			this.m_labelSquadNum.text = string.Empty + unitNum;
			this.m_spriteEastTab.spriteName = "UI_main_window_menu_tab04";
			this.m_spriteEastTab.transform.localPosition = TAB_POS_NOACTIVE;
			this.m_spriteWestTab.spriteName = "UI_main_window_menu_tab05";
			this.m_spriteWestTab.transform.localPosition = TAB_POS_ACTIVE;
			break;
		}
	}

	/// <summary>
	/// Dragging and clicking the tab both go through TouchTabProc.
	/// </summary>
	private void OnDragTab()
	{
		this.TouchTabProc();
	}

	private void OnClickTab()
	{
		this.TouchTabProc();
	}

	/// <summary>
	/// Hides the log list first. With no mode chosen, it picks East when the own corps is East and
	/// West otherwise. With a mode chosen, DispList gets the same mode, which only refreshes
	/// buttons and, if the tab is closed, queues the deferred display.
	/// </summary>
	private void TouchTabProc()
	{
		BattleMainManager.Instance.SetDispLogPlayerList(false);
		if (m_mode == eMode.Max)
		{
			this.m_bInitTabLabel = false;
			if (BattleMainManager.Instance.ownCorps == BattleUtil.eCorps.East)
			{
				DispList(eMode.EastList);
			}
			else
			{
				DispList(eMode.WestList);
			}
		}
		else
		{
			DispList(m_mode);
		}
	}

	private void OnClickEast()
	{
		DispList(eMode.EastList);
	}

	private void OnClickWest()
	{
		DispList(eMode.WestList);
	}

	public void Open()
	{
		this.m_pullTabCtrl.Open();
	}

	public void Close(bool force = false)
	{
		this.m_pullTabCtrl.Close(force);
	}

	public void CloseImmediate()
	{
		this.m_pullTabCtrl.CloseImmediate();
	}

	/// <summary>
	/// Toggles the sort window by its state; any other state leaves it alone. The sort state is
	/// passed by casting between the two sort enums, so their numeric values must line up.
	/// </summary>
	private void OnClickSortButton()
	{
		if (this.m_SortSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
		{
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.m_SortSelectWindow.SetSortState((UnitEditListController.eSortState)this.m_sortState);
			this.m_SortSelectWindow.Open();

			BattleMainManager.ResetTween(this.m_SortSelectWindow.gameObject, true, 150);
			BattleMainManager.PlayTween(this.m_SortSelectWindow.gameObject, true, 150);
		}
		else if (this.m_SortSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
		{
			CommonBlackBoardController.Instance.Hide();
			this.m_SortSelectWindow.Close();
			BattleMainManager.PlayTween(this.m_SortSelectWindow.gameObject, false, 150);
		}
	}

	/// <summary>
	/// The arrow sprite stays active during its fade-out tween and is deactivated only here, when
	/// the tween ends and the arrow is not meant to be shown.
	/// </summary>
	private void ButtonUpTweenEnd()
	{
		if (!this.dispButtonUp)
		{
			this.m_spriteUp.gameObject.SetActive(false);
		}
	}

	private void ButtonDownTweenEnd()
	{
		if (!this.dispButtonDown)
		{
			this.m_spriteDown.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The blocker's enabled flag records the last handled state, so each branch runs only once per
	/// open or close. On opening, normal play unselects the unit and a paused normal replay closes
	/// its replay controls. On closing, the reverse happens.
	/// </summary>
	private void Update()
	{
		//ロックボタン制御
		if (this.isOpened)
		{
			if(!m_touchBlocker.isEnabled)
			{
				m_touchBlocker.EnableCollider();
				if(BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.None)
				{
					BattleMainManager.Instance.PushProc_UnSelectUnit(true);
				}
				else if(BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal && BattleMainManager.Instance.m_replayWindow.pause)
				{
					BattleMainManager.Instance.m_replayWindow.CloseBottomButton();
					BattleMainManager.Instance.m_replayWindow.CloseContentsWindow();
					BattleMainManager.Instance.m_replayWindow.CloseReturnBattleButton();
				}
			}
		}
		else
		{
			if(m_touchBlocker.isEnabled)
			{
				m_touchBlocker.DisableCollider();
				if(BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.None)
				{
					BattleMainManager.Instance.ChooseUnitToSelectUnit();
				}
				else if(BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal && BattleMainManager.Instance.m_replayWindow.pause)
				{
					BattleMainManager.Instance.ResetAllUnitColor();
					BattleMainManager.Instance.m_replayWindow.OpenBottomButton();
					BattleMainManager.Instance.m_replayWindow.OpenContentsWindow();
					BattleMainManager.Instance.m_replayWindow.OpenReturnBattleButton();
				}
				
			}
		}

		//リスト制御
		if ((m_mode >= 0) && (m_mode < eMode.Max))
		{
			PlayerListController currentList = m_ListControllerArray[(int)m_mode];
			if (this.m_SortSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen)
			{
				// The answer is polled each frame while the sort window is open. Decide re-sorts
				// only the current list and stores the state, which DispList later reads back from
				// a newly shown list.
				UnitEditSortSelectController.eAnswer answer = this.m_SortSelectWindow.GetAnswor();
				if (answer == UnitEditSortSelectController.eAnswer.eClose)
				{
					CommonBlackBoardController.Instance.Hide();
					this.m_SortSelectWindow.Close();
					BattleMainManager.PlayTween(this.m_SortSelectWindow.gameObject, false, 150);
				}
				else if (answer == UnitEditSortSelectController.eAnswer.eDecide)
				{
					UnitEditListController.eSortState sortState = this.m_SortSelectWindow.GetSelectedSortState();
					this.m_sortState = (PlayerListController.eSortState)sortState;
					currentList.Sort(m_sortState);
					this.m_labelSortType.text = currentList.GetSortTypeLabel();
					this.m_SortSelectWindow.Close();
					BattleMainManager.PlayTween(this.m_SortSelectWindow.gameObject, false, 150);
					CommonBlackBoardController.Instance.Hide();
				}
			}

			// The up arrow should show when the list is not at its top end. On a mismatch the flag
			// flips, the sprite is activated so the tween is visible, and the tween plays in or
			// out. Example: scrolled to the top with the arrow shown, the flag becomes false and
			// the arrow fades out, then ButtonUpTweenEnd hides it.
			if (this.dispButtonUp != !currentList.IsTopEnd())
			{
				this.dispButtonUp = !this.dispButtonUp;
				this.m_spriteUp.gameObject.SetActive(true);
				BattleMainManager.PlayTween(this.m_spriteUp.gameObject, this.dispButtonUp, TWGRP_BUTTON_GRP);
			}
			if (this.dispButtonDown != !currentList.IsBottomEnd())
			{
				this.dispButtonDown = !this.dispButtonDown;
				this.m_spriteDown.gameObject.SetActive(true);
				BattleMainManager.PlayTween(this.m_spriteDown.gameObject, this.dispButtonDown, TWGRP_BUTTON_GRP);
			}
		}

		// Completes a display deferred by DispList once the pull tab is open: the list that is not
		// m_mode is hidden and the m_mode list is shown.
		if (this.m_pullTabCtrl.isOpened && this.m_bActionOpened)
		{
			this.m_bActionOpened = false;

			PlayerListController otherList = m_ListControllerArray[(int)eMode.EastList];
			if (m_mode == eMode.EastList)
			{
				otherList = m_ListControllerArray[(int)eMode.WestList];
			}
			otherList.Hide();
			m_ListControllerArray[(int)m_mode].Disp();
		}
	}

	public void SetAtlasArray(UIAtlas[] atlas)
	{
		m_ListControllerArray[(int)eMode.EastList].SetAtlasArray(atlas);
		m_ListControllerArray[(int)eMode.WestList].SetAtlasArray(atlas);
	}

	public void DispOn()
	{
		m_root.SetActive(true);
	}

	/// <summary>
	/// Disables the blocker directly and closes the sort window without animation before hiding the
	/// root.
	/// </summary>
	public void DispOff()
	{
		m_touchBlocker.DisableCollider();

		m_SortSelectWindow.CloseImmediate();

		m_root.SetActive(false);
	}

	/// <summary>
	/// Values are indices into m_ListControllerArray; Max marks that no list is chosen.
	/// </summary>
	public enum eMode
	{
		EastList,
		WestList,
		Max
	}
}
