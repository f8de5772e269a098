/*
 * Shows a three-button friend search menu inside the castle list framework and reports which
 * search the user finished choosing. AfterSetup activates it only for the friend search list state
 * and clears the answer to eMax, which means no answer. The first button sets the answer at once.
 * The other two open a prefecture picker or an ID input window, which AfterUpdateMain polls,
 * setting ePref or eID only when the user decides. The owner reads the answer through GetAnswer,
 * which clears it, and then fetches the key from GetSearchPref or GetSearchPlayerID.
 */
using UnityEngine;

public class FriendSearchListController : CastleMenuListController
{
	/// <summary>
	/// eMax is the no-answer value left by AfterSetup and by every GetAnswer call.
	/// </summary>
	public enum eAnswerState
	{
		eRecommend,
		ePref,
		eID,
		eMax
	}

	private enum eState
	{
		eMain,
		eWaitInputID,
		eWaitSelectPref
	}

	private const int CELLNUM = 3;

	private const int CELLHEIGHT = 240;

	private const int CELLMAXPERLINE = 3;

	private const int CELLCHANGEOFFSET = -250;

	private FriendSearchListController.eState m_State;

	public UIButton[] m_ButtonArray;

	public GameObject m_TouchBlocker;

	public GameObject m_PrefWindowTouchBlocker;

	public FriendSearchWindow m_SearchWindow;

	public TitlePrefSelectWindow m_PrefSelectWindow;

	private CastleListManager.eState m_ParentState;

	private FriendSearchListController.eAnswerState m_AnswerState = FriendSearchListController.eAnswerState.eMax;

	/// <summary>
	/// Records the last button pressed even if its window is later closed. m_AnswerState, by
	/// contrast, changes only when a search is actually chosen.
	/// </summary>
	public FriendSearchListController.eAnswerState selectAnswerState
	{
		get;
		private set;
	}

	private readonly Vector4 CLIPRANGE = new Vector4(0f, 0f, 900f, 492f);

	/// <summary>
	/// This array and MENUTEXT_ARRAY are indexed by button position, so m_ButtonArray must not have
	/// more than three entries.
	/// </summary>
	private FriendSearchListController.eAnswerState[] ANSWER_ARRAY = new FriendSearchListController.eAnswerState[]
	{
		FriendSearchListController.eAnswerState.eRecommend,
		FriendSearchListController.eAnswerState.ePref,
		FriendSearchListController.eAnswerState.eID
	};

	private string[] MENUTEXT_ARRAY = new string[]
	{
		"直近ログイン\n検索",
		"都道府県検索",
		"ID 検索"
	};

	private int m_SearchKey_Pref;

	protected override void AfterSetup(CastleListManager.eState state)
	{
		if (state != CastleListManager.eState.eFriendSearchList)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		this.m_ParentState = state;
		// The literal arguments equal CELLNUM, CELLHEIGHT, CELLMAXPERLINE and CELLCHANGEOFFSET.
		base.SetupRoop(this.m_ButtonArray.Length - 1, 3, 240, 3, -250, this.CLIPRANGE, ListControler.ScrollType.eVertical);
		this.m_AnswerState = FriendSearchListController.eAnswerState.eMax;
		this.selectAnswerState = this.m_AnswerState;
		this.UpdateCell();
		this.m_State = FriendSearchListController.eState.eMain;
		this.m_ArrowController.Hide();
		this.m_ArrowController.m_DraggeblePanel = this.m_DraggablePanel;
		// Fades out only if a fade-in has already finished.
		if (LoadAnimManager.Instance.IsEndFadeIn())
		{
			LoadAnimManager.Instance.FadeOut();
		}
	}

	protected override void AfterUpdateMain()
	{
		switch (this.m_State)
		{
		case FriendSearchListController.eState.eWaitInputID:
		{
			FriendSearchWindow.eAnswer answer = this.m_SearchWindow.GetAnswer();
			switch (answer)
			{
			case FriendSearchWindow.eAnswer.eClose:
				CommonBlackBoardController.Instance.Hide();
				this.m_SearchWindow.Close();
				this.m_State = FriendSearchListController.eState.eMain;
				break;
			// The typed text stays in the window after Close, and GetSearchPlayerID reads it
			// later.
			case FriendSearchWindow.eAnswer.eDecide:
				CommonBlackBoardController.Instance.Hide();
				this.m_SearchWindow.Close();
				this.m_State = FriendSearchListController.eState.eMain;
				this.m_AnswerState = FriendSearchListController.eAnswerState.eID;
				break;
			}
			break;
		}
		case FriendSearchListController.eState.eWaitSelectPref:
		{
			TitlePrefSelectWindow.eAnswer answer = this.m_PrefSelectWindow.GetAnswer();
			// No answer yet keeps polling; closing or deciding returns the state to eMain.
			if (answer == TitlePrefSelectWindow.eAnswer.eClose)
			{
				CommonBlackBoardController.Instance.Hide();
				this.m_PrefWindowTouchBlocker.SetActive(false);
				this.m_PrefSelectWindow.Close();
				this.m_State = FriendSearchListController.eState.eMain;
			}
			else if (answer == TitlePrefSelectWindow.eAnswer.eDecide)
			{
				// The prefecture is copied as an int before the window closes, so GetSearchPref
				// keeps it afterwards.
				this.m_SearchKey_Pref = (int)this.m_PrefSelectWindow.GetSelectedPref();
				CommonBlackBoardController.Instance.Hide();
				this.m_PrefWindowTouchBlocker.SetActive(false);
				this.m_PrefSelectWindow.Close();
				this.m_State = FriendSearchListController.eState.eMain;
				this.m_AnswerState = FriendSearchListController.eAnswerState.ePref;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Buttons are matched by GameObject identity. The match's position selects both the answer and
	/// the menu text.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			if (go == this.m_ButtonArray[i].gameObject)
			{
				switch (this.ANSWER_ARRAY[i])
				{
				case FriendSearchListController.eAnswerState.eRecommend:
					this.m_AnswerState = this.ANSWER_ARRAY[i];
					break;
				case FriendSearchListController.eAnswerState.ePref:
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					this.m_PrefWindowTouchBlocker.SetActive(true);
					this.m_State = FriendSearchListController.eState.eWaitSelectPref;
					this.m_PrefSelectWindow.SetSelectedPref(AreaParam.ePref.eInvalid);
					this.m_PrefSelectWindow.Open();
					break;
				case FriendSearchListController.eAnswerState.eID:
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					this.m_State = FriendSearchListController.eState.eWaitInputID;
					this.m_SearchWindow.Open();
					break;
				}
				this.selectAnswerState = this.ANSWER_ARRAY[i];
				break;
			}
		}
	}

	/// <summary>
	/// A read-once answer: a second call returns eMax until another search is chosen.
	/// </summary>
	public override int GetAnswer()
	{
		FriendSearchListController.eAnswerState answerState = this.m_AnswerState;
		this.m_AnswerState = FriendSearchListController.eAnswerState.eMax;
		return (int)answerState;
	}

	/// <summary>
	/// Empty, non-numeric or out-of-range text yields -1.
	/// </summary>
	public int GetSearchPlayerID()
	{
		int result;
		if (int.TryParse(this.m_SearchWindow.GetInputText(), out result))
		{
			return result;
		}
		return -1;
	}

	public int GetSearchPref()
	{
		return this.m_SearchKey_Pref;
	}

	protected override void UpdateCell()
	{
		for (int i = 0; i < this.m_ButtonArray.Length; i++)
		{
			this.m_ButtonArray[i].GetComponentInChildren<UILabel>().text = this.MENUTEXT_ARRAY[i];
		}
	}

	protected override void AfterDelete()
	{
		this.m_State = FriendSearchListController.eState.eMain;
		this.m_DraggablePanel.restrictWithinPanel = true;
		this.m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
	}

	/// <summary>
	/// Returning to the title is blocked while the ID or prefecture window is waited on.
	/// </summary>
	public override bool IsReturnTitleEnable()
	{
		return this.m_State == FriendSearchListController.eState.eMain;
	}
}
