/*
 * Drives the eOtherTop menu list: it fills the menu cells from two 13-entry message tables, routes
 * each button click to a sub-flow, and advances the active flow once per frame in AfterUpdateMain.
 * A click changes m_State and opens a window or starts the serial-code, Ralbenor-ID or
 * player-fetch flow. AfterUpdateMain polls that window or controller until it reports it is done,
 * then returns to eMain. Choices the parent must act on, such as profile, game settings or return
 * to title, are stored in m_AnswerState and handed out once through GetAnswer. The touch blocker
 * and the shared black board are raised when a flow starts and lowered when it ends.
 */
using UnityEngine;

public class OtherTopListController : CastleMenuListController
{
	public enum eState
	{
		eMain = 0,
		eSerialCode,
		eRalbenorID,
		eInitialInfo,
		eWaitPlayerGet,
		eDispHougyokuNum,
		eWaitClearCacheConfirm,
		eWaitClearCacheQuitConfirm,
	}

	public enum eAnswerState
	{
		eProfile = 0,
		eGameSetting,
		eTitle,

		eMax,
	}

	/// <summary>
	/// eMain means no sub-flow is running, and only then does IsReturnTitleEnable return true.
	/// </summary>
	private OtherTopListController.eState m_State;

	public UIButton[] m_ButtonArray;
	public UILabel[] m_LabelButtonArray;
	public UILabel[] m_LabelButtonInfoArray;

	public OtherSerialCodeController m_SerialCodeController;
	public OtherRalbenorIDController m_RalbenorIDController;

	public CastleInitialInfoWindow m_InitialInfoWindow;
	public OtherHougyokuInfoWindow m_HougyokuInfoWindow;

	public GameObject m_TouchBloker;

	/// <summary>
	/// eMax is one past the last real answer and stands for no pending answer.
	/// </summary>
	private OtherTopListController.eAnswerState m_AnswerState = OtherTopListController.eAnswerState.eMax;
	private CastleListManager.eState m_ParentState;

	private readonly Vector4 CLIPRANGE = new Vector4(0f, -46f, 900f, 492f);

	/// <summary>
	/// Description text for each menu cell, indexed in parallel with MENUBTNTEXT_ARRAY and
	/// m_ButtonArray. AfterSetup also searches it for InfoOtherRalbenor to find which cells to hide
	/// or move.
	/// </summary>
	private GameMessage.eID[] MENUTEXT_ARRAY = new GameMessage.eID[]
	{
		GameMessage.eID.InfoOtherAnnounce,
		GameMessage.eID.InfoOtherImportantAnnounce,
		GameMessage.eID.InfoOtherOfficialHP,
		GameMessage.eID.InfoOtherOfficialTwitter,
		GameMessage.eID.InfoOtherCaptureWiki,
		GameMessage.eID.InfoOtherHelp,
		GameMessage.eID.InfoOtherFAQ,
		GameMessage.eID.InfoOtherProfile,
		GameMessage.eID.InfoOtherHougyoku,
		GameMessage.eID.InfoOtherGameSetting,
		GameMessage.eID.InfoOtherRalbenor,
        GameMessage.eID.InfoOtherClearCache,
        GameMessage.eID.InfoOtherBackTitle
		
	};

	private GameMessage.eID[] MENUBTNTEXT_ARRAY = new GameMessage.eID[]
	{
		GameMessage.eID.InfoOtherBtnAnnounce,
		GameMessage.eID.InfoOtherBtnImportantAnnounce,
		GameMessage.eID.InfoOtherBtnOfficialHP,
		GameMessage.eID.InfoOtherBtnOfficialTwitter,
		GameMessage.eID.InfoOtherBtnCaptureWiki,
		GameMessage.eID.InfoOtherBtnHelp,
		GameMessage.eID.InfoOtherBtnFAQ,
		GameMessage.eID.InfoOtherBtnProfile,
		GameMessage.eID.InfoOtherBtnHougyoku,
		GameMessage.eID.InfoOtherBtnGameSetting,
		GameMessage.eID.InfoOtherBtnRalbenor,
        GameMessage.eID.InfoOtherBtnClearCache,
        GameMessage.eID.InfoOtherBtnBackTitle

	};

	/// <summary>
	/// These four constants match the literals passed to SetupRoop: 13 cells, 96 units per row, one
	/// cell per line, and -200 for CELLCHANGEOFFSET.
	/// </summary>
	private const int CELLNUM = 13;

	private const int CELLHEIGHT = 96;

	private const int CELLMAXPERLINE = 1;

	private const int CELLCHANGEOFFSET = -200;

	/// <summary>
	/// SetJumpMissinList sets this flag, and the next AfterSetup consumes it and clears it
	/// whichever mode ran, so the single-cell layout applies to one setup only.
	/// </summary>
	private static bool s_bJumpMissionList = false;

	public static void SetJumpMissinList()
	{
		OtherTopListController.s_bJumpMissionList = true;
	}

	/// <summary>
	/// Lays out the list for one of three modes. While applying, the entry before the Ralbenor one
	/// is hidden and the cells after it move up one row. In jump mode only the entry before
	/// Ralbenor stays, at y = 96. Otherwise all cells are shown.
	/// </summary>
	protected override void AfterSetup(CastleListManager.eState state)
	{
		// Any other list state hides this object and skips the rest of setup, including the
		// sub-controller Setup calls below.
		if (state != CastleListManager.eState.eOtherTop)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		this.m_ParentState = state;
		this.m_State = OtherTopListController.eState.eMain;
		if (Version.IsApplying)
		{
			bool flag = false;
			for (int i = 0; i < this.MENUTEXT_ARRAY.Length; i++)
			{
				if (flag)
				{
					Vector3 localPosition = this.m_ButtonArray[i].transform.localPosition;
					// Each later cell moves up one row. With InfoOtherRalbenor at index 10, cell 9
					// is hidden, cell 10 goes to y = -864, cell 11 to -960 and cell 12 to -1056.
					localPosition.y = -96 * (i - 1);
					this.m_ButtonArray[i].transform.localPosition = localPosition;
				}
				else if (i > 0 && this.MENUTEXT_ARRAY[i + 1] == GameMessage.eID.InfoOtherRalbenor)
				{
					this.m_ButtonArray[i].gameObject.SetActive(false);
					flag = true;
				}
			}
			// One cell fewer is passed because one cell is hidden.
			base.SetupRoop(this.m_ButtonArray.Length - 1, 13, 96, 1, -200, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		}
		else if (OtherTopListController.s_bJumpMissionList)
		{
			bool flag2 = false;
			for (int j = 0; j < this.MENUTEXT_ARRAY.Length; j++)
			{
				if (flag2)
				{
					this.m_ButtonArray[j].gameObject.SetActive(false);
				}
				else if (this.MENUTEXT_ARRAY[j + 1] == GameMessage.eID.InfoOtherRalbenor)
				{
					flag2 = true;
					Vector3 localPosition2 = this.m_ButtonArray[j].transform.localPosition;
					// 1 * 96 places the kept cell at y = 96. Every other cell, before or after it,
					// is deactivated.
					localPosition2.y = (float)(1 * 96);
					this.m_ButtonArray[j].transform.localPosition = localPosition2;
				}
				else
				{
					this.m_ButtonArray[j].gameObject.SetActive(false);
				}
			}
			// The list is set up with a single cell to match the one left active.
			base.SetupRoop(1, 13, 96, 1, -200, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		}
		else
		{
			base.SetupRoop(this.m_ButtonArray.Length, 13, 96, 1, -200, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		}
		OtherTopListController.s_bJumpMissionList = false;
		this.m_AnswerState = OtherTopListController.eAnswerState.eMax;
		// Labels are filled after the layout is chosen, and hidden cells still get their labels
		// updated.
		this.UpdateCell();
		this.m_SerialCodeController.Setup();
		this.m_RalbenorIDController.Setup();
		this.m_ArrowController.Disp();
		this.m_ArrowController.m_DraggeblePanel = this.m_DraggablePanel;
		if (LoadAnimManager.Instance.IsEndFadeIn())
		{
			LoadAnimManager.Instance.FadeOut();
		}
	}

	protected override void AfterUpdateMain()
	{
		switch (this.m_State)
		{
		case OtherTopListController.eState.eMain:
			break;
		case OtherTopListController.eState.eInitialInfo:
			// Close is requested on the eClose answer. The return to eMain waits until the window
			// itself reports eClose, and only then is the touch blocker lowered.
			if (this.m_InitialInfoWindow.GetAnswer() == CastleInitialInfoWindow.eAnswer.eClose)
			{
				this.m_InitialInfoWindow.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			if (this.m_InitialInfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				this.m_TouchBloker.SetActive(false);
				this.m_State = OtherTopListController.eState.eMain;
			}
			break;
		case OtherTopListController.eState.eSerialCode:
		{
			this.m_SerialCodeController.UpdateMain();
			// The serial-code controller's own state is polled here. End resets it to eIdle so its
			// UpdateMain stays inert until the next Begin.
			if (this.m_SerialCodeController.GetState() == OtherSerialCodeController.eState.eEnd)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_SerialCodeController.End();
				this.m_State = OtherTopListController.eState.eMain;
			}
			break;
		}
		case OtherTopListController.eState.eRalbenorID:
		{
			this.m_RalbenorIDController.UpdateMain();
			OtherRalbenorIDController.eAnswer answer = this.m_RalbenorIDController.GetAnswer();
			// Both endings hide the black board and return to eMain. eReturnTitle also queues
			// eTitle, so the parent sees it on its next GetAnswer.
			if (answer == OtherRalbenorIDController.eAnswer.eEnd)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_SerialCodeController.End();
				this.m_State = OtherTopListController.eState.eMain;
			}
			else if (answer == OtherRalbenorIDController.eAnswer.eReturnTitle)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_SerialCodeController.End();
				this.m_State = OtherTopListController.eState.eMain;
				this.m_AnswerState = OtherTopListController.eAnswerState.eTitle;
			}
			break;
		}
		case OtherTopListController.eState.eDispHougyokuNum:
		{
			OtherHougyokuInfoWindow.eAnswerState answerState = this.m_HougyokuInfoWindow.GetAnswerState();
			if (answerState == OtherHougyokuInfoWindow.eAnswerState.eClose)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_HougyokuInfoWindow.Close();
			}
			// The touch blocker raised by the Button11 click comes down only here or in the
			// failure path of CallbackPlayerGet.
			if (this.m_HougyokuInfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				this.m_TouchBloker.SetActive(false);
				this.m_State = OtherTopListController.eState.eMain;
			}
			break;
		}
		case OtherTopListController.eState.eWaitClearCacheConfirm:
		{
			// Answers are read only while the confirm window reports eOpen, so frames spent in
			// other window states change nothing.
			if (ConfirmWindow.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen)
			{
				break;
			}
			ConfirmWindow.eAnswer answer2 = ConfirmWindow.Instance.GetAnswer();
			if (answer2 == ConfirmWindow.eAnswer.eYes)
			{
				// The same confirm window is reused for the second question: its text is replaced
				// and it is opened again, without a Close call in between.
				ConfirmWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.ClearCacheQuitConfirmText));
				ConfirmWindow.Instance.SetSubTitle(GameMessage.Get(GameMessage.eID.ClearCacheConfirmTitle));
				ConfirmWindow.Instance.Open();
				this.m_State = OtherTopListController.eState.eWaitClearCacheQuitConfirm;
			}
			else if (answer2 == ConfirmWindow.eAnswer.eNo)
			{
				this.m_State = OtherTopListController.eState.eMain;
				CommonBlackBoardController.Instance.Hide();
				ConfirmWindow.Instance.Close();
			}
			break;
		}
		case OtherTopListController.eState.eWaitClearCacheQuitConfirm:
		{
			if (ConfirmWindow.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen)
			{
				break;
			}
			ConfirmWindow.eAnswer answer3 = ConfirmWindow.Instance.GetAnswer();
			if (answer3 == ConfirmWindow.eAnswer.eYes)
			{
				// On failure only an error is logged and the app still quits below. On success
				// limitCache is set and setMaximumAvailableDiskSpace is called.
				if (!Caching.CleanCache())
				{
					Debug.LogError("Clean cache failed");
				}
				else
				{
					Debug.Log("Clean cache succeeded");
					SystemDataManager.Instance.limitCache = true;
					CommonAssetBundle.setMaximumAvailableDiskSpace();
				}
				// State, answer and windows are still reset after Application.Quit is requested.
				this.m_State = OtherTopListController.eState.eMain;
				Application.Quit();
				this.m_AnswerState = OtherTopListController.eAnswerState.eTitle;
				CommonBlackBoardController.Instance.Hide();
				ConfirmWindow.Instance.Close();
			}
			else if (answer3 == ConfirmWindow.eAnswer.eNo)
			{
				this.m_State = OtherTopListController.eState.eMain;
				CommonBlackBoardController.Instance.Hide();
				ConfirmWindow.Instance.Close();
			}
			break;
		}
		}
	}

	private void OnClickButton(GameObject go)
	{
		// Dispatches on the clicked GameObject's name, and a name not listed here changes nothing.
		switch (go.name)
		{
		case "Button1":
			// Buttons 1, 2, 8 and 9 share this pattern and differ only in the display state passed
			// to the info window, which AfterUpdateMain then polls in eInitialInfo.
			this.m_InitialInfoWindow.SetDispState(CastleInitialInfoWindow.eDispState.eOtherInfo);
			this.m_InitialInfoWindow.Open();
			this.m_TouchBloker.SetActive(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.m_State = OtherTopListController.eState.eInitialInfo;
			break;
		case "Button2":
			this.m_InitialInfoWindow.SetDispState(CastleInitialInfoWindow.eDispState.eOtherImportantInfo);
			this.m_InitialInfoWindow.Open();
			this.m_TouchBloker.SetActive(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.m_State = OtherTopListController.eState.eInitialInfo;
			break;
		case "Button3":
			// Buttons 3, 4 and 6 only open an external page in the browser and leave m_State
			// unchanged.
			Application.OpenURL("http://game.example/");
			break;
		case "Button4":
			Application.OpenURL("https://twitter.com/example_game");
			break;
		case "Button6":
			Application.OpenURL("http://wiki.example/");
			break;
		case "Button7":
		{
			this.m_State = OtherTopListController.eState.eSerialCode;
			this.m_SerialCodeController.Begin();
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			break;
		}
		case "Button8":
			this.m_InitialInfoWindow.SetDispState(CastleInitialInfoWindow.eDispState.eHelp);
			this.m_InitialInfoWindow.Open();
			this.m_TouchBloker.SetActive(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.m_State = OtherTopListController.eState.eInitialInfo;
			break;
		case "Button9":
			this.m_InitialInfoWindow.SetDispState(CastleInitialInfoWindow.eDispState.eOtherFAQ);
			this.m_InitialInfoWindow.Open();
			this.m_TouchBloker.SetActive(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.m_State = OtherTopListController.eState.eInitialInfo;
			break;
		case "Button10":
			// Profile, game settings and back-to-title are not handled here. They are queued in
			// m_AnswerState for the parent to read through GetAnswer.
			this.m_AnswerState = OtherTopListController.eAnswerState.eProfile;
			break;
		case "Button11":
			this.m_TouchBloker.SetActive(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
            LoadingIndicater.Instance.Activate(true);
            // No AfterUpdateMain case handles eWaitPlayerGet, so CallbackPlayerGet alone moves the
            // state on.
            this.KickPlayerGet();
			this.m_State = OtherTopListController.eState.eWaitPlayerGet;
			break;
		case "Button12":
			this.m_State = OtherTopListController.eState.eRalbenorID;
			this.m_RalbenorIDController.Begin();
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			break;
		case "Button13":
			this.m_AnswerState = OtherTopListController.eAnswerState.eGameSetting;
			break;
		case "Button14":
		{
			ConfirmWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.ClearCacheConfirmText));
			ConfirmWindow.Instance.SetSubTitle(GameMessage.Get(GameMessage.eID.ClearCacheConfirmTitle));
			ConfirmWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			this.m_State = OtherTopListController.eState.eWaitClearCacheConfirm;
			break;
		}
		case "Button15":
			this.m_AnswerState = OtherTopListController.eAnswerState.eTitle;
			break;
		}
	}

	public override int GetAnswer()
	{
		// Read-and-clear: the value is returned once, and later calls get eMax until another
		// choice is made.
		int result = (int)this.m_AnswerState;
		this.m_AnswerState = OtherTopListController.eAnswerState.eMax;
		return result;
	}

	protected override void UpdateCell()
	{
		// Both label arrays and both message tables need at least as many entries as
		// m_ButtonArray. Cell i takes its button text from MENUBTNTEXT_ARRAY[i] and its
		// description from MENUTEXT_ARRAY[i].
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			this.m_LabelButtonArray[i].text = GameMessage.Get(this.MENUBTNTEXT_ARRAY[i]);
			this.m_LabelButtonInfoArray[i].text = GameMessage.Get(this.MENUTEXT_ARRAY[i]);
		}
	}

	protected override void AfterDelete()
	{
		// Restores the panel's restriction within its bounds and the momentum-and-spring drag
		// effect.
		this.m_DraggablePanel.restrictWithinPanel = true;
		this.m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
	}

	public override bool IsReturnTitleEnable()
	{
		return this.m_State == OtherTopListController.eState.eMain;
	}

	private void KickPlayerGet()
	{
		// Requests data for the stored playerID, and the result arrives in CallbackPlayerGet.
		GameServer.Player.Get(new GameServer.Callback(CallbackPlayerGet), SystemDataManager.Instance.playerID.ToString(), GameServer.eRetry.DialogCancel);
	}

	private void CallbackPlayerGet(RDHBase rd)
	{
        LoadingIndicater.Instance.Deactivate();
		RDHPlayerGet rDHPlayerGet = (RDHPlayerGet)rd;
        // On failure the flow lowers the blocker and black board it raised and returns to eMain.
        // The loading indicator is already down in either case.
        if (rDHPlayerGet.IsErrorHappened() || rDHPlayerGet.GetResult() != GameServer.eResult.SUCCESS)
        {
            this.m_TouchBloker.SetActive(false);
            CommonBlackBoardController.Instance.Hide();
            this.m_State = OtherTopListController.eState.eMain;
            return;
        }
        // On success the touch blocker and black board stay up while the info window shows the
        // data.
        this.m_HougyokuInfoWindow.SetupData(rDHPlayerGet);
        this.m_HougyokuInfoWindow.Open();
        this.m_State = OtherTopListController.eState.eDispHougyokuNum;
	}
}
