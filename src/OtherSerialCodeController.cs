/*
 * Runs the serial-code redemption flow as a state machine that its owner advances by calling
 * UpdateMain once per frame, after Setup and Begin. The input window's answer either ends the flow
 * or sends the typed code to GameServer.Promotion.Enter_Code. UpdateMain then idles until
 * CallbackPromotionEnterCode stores the response and picks the next state. Each returned present
 * is shown in the reward window one at a time, and m_CurrentRewardIndex tracks the entry on
 * screen. The owner polls GetState for eEnd and calls End to return to eIdle.
 */
using UnityEngine;

public class OtherSerialCodeController : MonoBehaviour
{
	public enum eState
	{
		eIdle = 0,
		eWaitInput,
		eWaitPromotionEnterCode,
		eInitRewardConfirm,
		eRewardConfirm,
		eCommonError,
		eEnd,
	}

	/// <summary>
	/// Starts at the enum default eIdle, and UpdateMain does nothing until Begin moves it on.
	/// </summary>
	private OtherSerialCodeController.eState m_State;

	public OtherSerialCodeInputWindow m_InputWindow;
	public OtherserialCodeRewardWindow m_RewardWindow;

	public GameObject m_TouchBlocker;

	private RDHPromotionEnter_Code m_RDHPromotionEnterCode;
	private int m_CurrentRewardIndex;

	public void Setup()
	{
		this.m_State = OtherSerialCodeController.eState.eIdle;
	}

	public void Begin()
	{
		this.m_InputWindow.Open();
		this.m_State = OtherSerialCodeController.eState.eWaitInput;
	}

	public void End()
	{
		this.m_State = OtherSerialCodeController.eState.eIdle;
	}

	public void UpdateMain()
	{
		if (this.m_State == OtherSerialCodeController.eState.eIdle)
		{
			return;
		}
		switch (this.m_State)
		{
		case OtherSerialCodeController.eState.eWaitInput:
		{
			OtherSerialCodeInputWindow.eAnswer answer = this.m_InputWindow.GetAnswer();
			if (answer == OtherSerialCodeInputWindow.eAnswer.eClose)
			{
				this.m_InputWindow.Close();
				this.m_State = OtherSerialCodeController.eState.eEnd;
			}
			else if (answer == OtherSerialCodeInputWindow.eAnswer.eDecide)
			{
				this.m_InputWindow.Close();
				// The code is sent before the touch blocker and loading indicator go up. The
				// blocker stays on until the first reward opens, the server reports an error, or
				// the result is empty.
				this.KickPromotionEnterCode(this.m_InputWindow.GetInputedCode());
				this.m_TouchBlocker.SetActive(true);
				LoadingIndicater.Instance.Activate(true);
				this.m_State = OtherSerialCodeController.eState.eWaitPromotionEnterCode;
			}
			break;
		}
		case OtherSerialCodeController.eState.eWaitPromotionEnterCode:
			// Nothing is polled here, because only the server callback moves the state out of this
			// case.
			break;
		case OtherSerialCodeController.eState.eInitRewardConfirm:
			// The index advances before the bounds check. With two entries it goes to 0 and then
			// 1, each opening the window, and then 2 fails the check and the flow ends.
			this.m_CurrentRewardIndex++;
			if (this.m_CurrentRewardIndex < this.m_RDHPromotionEnterCode.players_present_box_entries.Length)
			{
				this.m_RewardWindow.UpdateData(this.m_RDHPromotionEnterCode.players_present_box_entries[this.m_CurrentRewardIndex]);
				this.m_RewardWindow.Open();
				this.m_TouchBlocker.SetActive(false);
				this.m_State = OtherSerialCodeController.eState.eRewardConfirm;
			}
			else
			{
				this.m_State = OtherSerialCodeController.eState.eEnd;
			}
			break;
		case OtherSerialCodeController.eState.eRewardConfirm:
		{
			OtherserialCodeRewardWindow.eAnswer answer2 = this.m_RewardWindow.GetAnswer();
			if (answer2 == OtherserialCodeRewardWindow.eAnswer.eConfirm)
			{
				this.m_RewardWindow.Close();
			}
			// The state moves on only once the window reports eClose, not at the click itself, so
			// the next entry is not shown until this window has closed.
			if (this.m_RewardWindow.GetWindowState() == CommonWindowController.eWindowState.eClose)
			{
				this.m_State = OtherSerialCodeController.eState.eInitRewardConfirm;
			}
			break;
		}
		case OtherSerialCodeController.eState.eCommonError:
			if (ErrorWindow.Instance.IsPushButton())
			{
				this.m_TouchBlocker.SetActive(false);
				ErrorWindow.Instance.Close();
				this.m_State = OtherSerialCodeController.eState.eEnd;
			}
			break;
		}
	}

	private void KickPromotionEnterCode(string code)
	{
		GameServer.Promotion.Enter_Code(new GameServer.Callback(this.CallbackPromotionEnterCode), code, GameServer.eRetry.DialogCancel);
	}

	private void CallbackPromotionEnterCode(RDHBase rd)
	{
		this.m_RDHPromotionEnterCode = (RDHPromotionEnter_Code)rd;
		// Both failure paths clear the blocker and the loading indicator and end the flow
		// directly, without opening any window.
		if (this.m_RDHPromotionEnterCode.IsErrorHappened() || this.m_RDHPromotionEnterCode.GetResult() != GameServer.eResult.SUCCESS)
		{
			this.m_TouchBlocker.SetActive(false);
			LoadingIndicater.Instance.Deactivate();
			this.m_State = OtherSerialCodeController.eState.eEnd;
			return;
		}
		LoadingIndicater.Instance.Deactivate();
		RDHTypes.PresentBox[] players_present_box_entries = this.m_RDHPromotionEnterCode.players_present_box_entries;
		// Every returned present is added to the local present box as well. If the list is empty,
		// the flow goes straight to eEnd.
		for (int i = 0; i < players_present_box_entries.Length; i++)
		{
			RDHTypes.PresentBox data = players_present_box_entries[i];
			GlobalData.GetInstance().presentList.Add(data);
			// Starting at -1 makes the first increment in eInitRewardConfirm land on index 0.
			this.m_CurrentRewardIndex = -1;
			this.m_State = OtherSerialCodeController.eState.eInitRewardConfirm;
		}
		if (players_present_box_entries.Length == 0)
		{
			this.m_TouchBlocker.SetActive(false);
			this.m_State = OtherSerialCodeController.eState.eEnd;
		}
	}

	public OtherSerialCodeController.eState GetState()
	{
		return this.m_State;
	}
}
