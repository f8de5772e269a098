/*
 * Shows a scrolling ranking list whose rows are reused cells, and opens a balloon menu when
 * another player's row is tapped. SetRankDataArray loads units, scores and ranks, and UpdateCell
 * maps the visible cells onto them. AfterUpdateMain runs a small state machine each frame: in
 * eMain it handles the balloon's answer, starts a friend proposal and waits for the server
 * callback, and shows an error window on failure. Callers collect the outcome through GetAnswer,
 * which resets it after each read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultRankListController : ListControler {

	public enum eAnswer
    {
        eNone,
        eCommanderDetail,
        eDeckDetail
    }
    const int CELLNUM = 4;
	const int CELLHEIGHT = 96;
	const int CELLMAXPERLINE = 1;
	const int CELLCHANGEOFFSET = -96;

	/// <summary>
	/// Consumed by GetAnswer; eWaitLoadAnim copies m_NextAnswer into it once the load animation's
	/// fade-in has ended.
	/// </summary>
	private eAnswer m_Answer = eAnswer.eNone;
    private eAnswer m_NextAnswer;
	private enum eState
    {
        eMain,
        eWaitFriendPropose,
        eWaitLoadAnim,
        eErrorFriend
    }
    /// <summary>
    /// eMain accepts taps and balloon answers, eWaitFriendPropose waits for the server callback,
    /// and eErrorFriend waits for the error window's button.
    /// </summary>
    private eState m_State;
    public ResultRankListCellController[] m_ButtonArray;

    public FriendTableBalloonController m_Balloon;
    /// <summary>
    /// Index into m_RankUnitArray of the tapped row, or -1 when none is selected.
    /// </summary>
    private int m_SelectedDataIndex = -1;
    public GameObject m_TouchBlocker;
    readonly private Vector4 CLIPRANGE = new Vector4(0f, 0f, 902f, 492f);
    private int[] m_Score;
    private int[] m_Rank;

    private List<BattleUnit> m_RankUnitArray = new List<BattleUnit>();
    public BattleUnit SeletedUnit
    {
        get
        {
            // Returns null while nothing is selected.
            return (m_SelectedDataIndex != -1) ? m_RankUnitArray[m_SelectedDataIndex] : null;
        }
    }

    
    
   
	
    /// <summary>
    /// Activates the list, resets the state and answer, refreshes the cells and clears the
    /// selection.
    /// </summary>
    public void AfterSetup()
	{
		gameObject.SetActive(true);
		
		m_State = eState.eMain;
		m_Answer = eAnswer.eNone;
        UpdateCell();
        m_SelectedDataIndex = -1;
	}

	private void SetupDataArray()
	{
	}
	
	public void AfterUpdateMain()
	{

        switch (m_State)
        {
            case eState.eMain:
                // While the balloon is animating, being neither fully open nor fully closed, the
                // first button is re-greyed each frame from the selected player's friend state.
                if (m_Balloon.GetWindowState() != CommonWindowController.eWindowState.eClose && m_Balloon.GetWindowState() != CommonWindowController.eWindowState.eOpen)
                {
                    RDHTypes.Friendship result = GlobalData.GetInstance().SearchFriendData(m_RankUnitArray[m_SelectedDataIndex].userID);
                    // A friendship record with a nonzero state disables the button's collider and
                    // greys it; otherwise the button is enabled and drawn white.
                    if (result != null && result.state != 0)
                    {
                        m_Balloon.m_Button1.GetComponent<BoxCollider>().enabled = false;
                        foreach (UISprite sprite in m_Balloon.m_Button1.GetComponentsInChildren<UISprite>())
                        {
                            sprite.color = Color.gray;
                        }
                        foreach (UILabel label in m_Balloon.m_Button1.GetComponentsInChildren<UILabel>())
                        {
                            label.color = Color.gray;
                        }
                    }
                    else
                    {
                        m_Balloon.m_Button1.GetComponent<BoxCollider>().enabled = true;
                        foreach (UISprite sprite in m_Balloon.m_Button1.GetComponentsInChildren<UISprite>())
                        {
                            sprite.color = Color.white;
                        }
                        foreach (UILabel label in m_Balloon.m_Button1.GetComponentsInChildren<UILabel>())
                        {
                            label.color = Color.white;
                        }
                    }
                }
                switch (m_Balloon.GetAnswer())
                {
                    case FriendTableBalloonController.eAnswer.eClose:
                        m_Balloon.Close();
                        break;
                    case FriendTableBalloonController.eAnswer.eDeckDetail:
                        m_Balloon.Close();
                        m_Answer = eAnswer.eDeckDetail;
                        break;
                    // A proposal sends the request, blocks touches and shows the loading indicator
                    // until CallBackFriendPropose or the error window ends the wait.
                    case FriendTableBalloonController.eAnswer.eFriendPropose:
                        KickFriendPropose();
                        m_State = eState.eWaitFriendPropose;
                        LoadingIndicater.Instance.Activate(true);
                        m_TouchBlocker.SetActive(true);
                        m_Balloon.Close();
                        break;
                    default:
                        break;

                }
                break;
            case eState.eWaitFriendPropose:
                break;
            // Waits for the load animation's fade-in to end and then publishes the pending answer.
            case eState.eWaitLoadAnim:
                if (LoadAnimManager.Instance.IsEndFadeIn())
                {
                    m_State = eState.eMain;
                    m_Answer = m_NextAnswer;
                }
                break;
            case eState.eErrorFriend:
                updateErrorFriend();
                break;
            default:
                break;
        }
	}

    private void KickFriendPropose()
    {
        GameServer.Friend.Propose(CallBackFriendPropose, m_RankUnitArray[m_SelectedDataIndex].userID);
    }

    /// <summary>
    /// Handles the server reply and always hides the loading indicator first. Failures go to
    /// ProcessFriendAPIError, which keeps the touch blocker up until the error window is dismissed.
    /// </summary>
    private void CallBackFriendPropose(RDHBase rd)
    {
        RDHFriendPropose d = (RDHFriendPropose)rd;

        LoadingIndicater.Instance.Deactivate();
        // エラーの場合はその処理にて終了
        if (d.IsErrorHappened())
        {
            //出撃エラー
            ProcessFriendAPIError(GameServer.eResult.UNKNOWN_ERROR);
        }
        else if (d.GetResult() != GameServer.eResult.SUCCESS)
        {
            //フレンドとバトルのためのサーバエラー
            ProcessFriendAPIError(d.GetResult());
        }
        else
        {
            // On success, a local friendship record with state 1 is added for the selected player
            // unless one already exists, and its state is then set to Proposing.
            List<RDHTypes.Friendship> list = GlobalData.GetInstance().friendList;
            var f = new RDHTypes.Friendship();
            f.level = m_RankUnitArray[m_SelectedDataIndex].userLv;
            f.name = m_RankUnitArray[m_SelectedDataIndex].userName;
            f.playerId = m_RankUnitArray[m_SelectedDataIndex].userID;
            f.state = 1;
            bool flag = (GlobalData.GetInstance().SearchFriendData(m_RankUnitArray[m_SelectedDataIndex].userID) != null);
            if (!flag)
            {
                list.Add(f);
            }

            GlobalData.GetInstance().UpdateFriendState(m_RankUnitArray[m_SelectedDataIndex].userID, GameServer.eFriendState.Proposing);
            
            // Touches are unblocked and taps accepted again only after the local friend data has
            // been updated.
            m_TouchBlocker.SetActive(false);
            m_State = eState.eMain;
        }
    }

    /// <summary>
    /// Each branch shows the error window above a blackboard and moves to eErrorFriend. The known
    /// results map to fixed messages, and any other result uses the message text of the result
    /// itself.
    /// </summary>
    private void ProcessFriendAPIError(GameServer.eResult result)
    {
        switch (result)
        {
            case GameServer.eResult.INVALID_FRIENDSHIP_STATE:
            case GameServer.eResult.FRIENDSHIP_NOT_FOUND:
            case GameServer.eResult.FRIEND_NOT_FOUND:
                {
                    CommonBlackBoardController.Instance.ExclusiveDisp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_FriendShip));
                    ErrorWindow.Instance.Open();
                    m_State = eState.eErrorFriend;
                }
                break;
            case GameServer.eResult.MAIL_NOT_FOUND:
                {
                    CommonBlackBoardController.Instance.ExclusiveDisp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_Mail));
                    ErrorWindow.Instance.Open();
                    m_State = eState.eErrorFriend;
                }
                break;
            case GameServer.eResult.UNKNOWN_ERROR:
                {
                    CommonBlackBoardController.Instance.ExclusiveDisp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(GameMessage.Get(GameMessage.eID.FriendCastle_Error_Unknown));
                    ErrorWindow.Instance.Open();
                    m_State = eState.eErrorFriend;
                }
                break;
            default:
                {
                    CommonBlackBoardController.Instance.ExclusiveDisp(clsCommonDefine.eLayer.NguiFrontGame);
                    ErrorWindow.Instance.SetText(result.ToMessageString());
                    ErrorWindow.Instance.Open();
                    m_State = eState.eErrorFriend;
                }
                break;
        }
    }

    /// <summary>
    /// When the error window's button is pushed, the window closes, the blackboard layer is
    /// restored, the touch blocker is removed and taps are accepted again.
    /// </summary>
    private void updateErrorFriend()
    {
        if (ErrorWindow.Instance.IsPushButton())
        {
            CommonBlackBoardController.Instance.ExclusiveDisp(clsCommonDefine.eLayer.NguiHeightGame);
            ErrorWindow.Instance.Close();
            m_TouchBlocker.SetActive(false);
            m_State = eState.eMain;
        }
    }

    /// <summary>
    /// Taps count only in eMain, and a tap on the local player's own row opens nothing.
    /// </summary>
    private void OnClickButton(GameObject go)
    {
        if (m_State != eState.eMain)
        {
            return;
        }

        // Cell i shows data index GetCurrentLoopNum() + i, so the same offset maps the tapped cell
        // back to its unit.
        int num = GetCurrentLoopNum();

        for (int i = 0; i < m_ButtonArray.Length; i++)
        {
            if (go == m_ButtonArray[i].gameObject && m_RankUnitArray[num + i].userID != LocalSaveDataManager.Instance.GetSystemData().playerID)
            {
                m_SelectedDataIndex = num + i;
                m_Balloon.SetDispState(FriendTableBalloonController.eDispState.eBattleUnitTable);
                m_Balloon.SetName(m_RankUnitArray[m_SelectedDataIndex].param.m_userName);
                m_Balloon.SetWorldPosY(go.transform.position.y);
                RDHTypes.Friendship result = GlobalData.GetInstance().SearchFriendData(m_RankUnitArray[m_SelectedDataIndex].userID);
                // The balloon's first button is greyed and disabled before opening, by the same
                // friend-state rule as in AfterUpdateMain.
                if (result != null && result.state != 0)
                {
                    m_Balloon.m_Button1.GetComponent<BoxCollider>().enabled = false;
                    foreach (UISprite sprite in m_Balloon.m_Button1.GetComponentsInChildren<UISprite>())
                    {
                        sprite.color = Color.gray;
                    }
                    foreach (UILabel label in m_Balloon.m_Button1.GetComponentsInChildren<UILabel>())
                    {
                        label.color = Color.gray;
                    }
                }
                else
                {
                    m_Balloon.m_Button1.GetComponent<BoxCollider>().enabled = true;
                    foreach (UISprite sprite in m_Balloon.m_Button1.GetComponentsInChildren<UISprite>())
                    {
                        sprite.color = Color.white;
                    }
                    foreach (UILabel label in m_Balloon.m_Button1.GetComponentsInChildren<UILabel>())
                    {
                        label.color = Color.white;
                    }
                }
                m_Balloon.Open();
                break;
            }
        }
    }

	/// <summary>
	/// Returns the pending answer once and resets it to eNone, so each answer is seen by only one
	/// call.
	/// </summary>
	public eAnswer GetAnswer()
	{
		eAnswer ret = m_Answer;
		m_Answer = eAnswer.eNone;
		
		return ret;
	}


	protected override void UpdateCell()
	{
		int CurrentLoopNum = GetCurrentLoopNum();
		
		for (int i = 0; i < m_ButtonArray.Length; i++)
		{
			// With a loop offset of 2 and four cells, the cells show entries 2 to 5; a cell past
			// the end of the list or on a null entry is hidden.
			int Num = CurrentLoopNum + i;
			
            if (Num >= m_RankUnitArray.Count || m_RankUnitArray[Num] == null)
            {
                m_ButtonArray[i].gameObject.SetActive(false);
            }
            else
            {
                m_ButtonArray[i].SetDispState(ResultRankListCellController.eDispState.eNormal);
                m_ButtonArray[i].gameObject.SetActive(true);
                m_ButtonArray[i].UpdateData(m_RankUnitArray[Num],m_Score[Num], m_Rank[Num]);
            }
		}
	}
	
	/// <summary>
	/// Restores drag limits and momentum on the panel and drops any pending answer.
	/// </summary>
	public void AfterDelete()
	{
		m_DraggablePanel.restrictWithinPanel = true;
		m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;

		m_Answer = eAnswer.eNone;
	}

	/// <summary>
	/// Null units are skipped, so m_RankUnitArray is compacted while the score and rank arrays keep
	/// the input's length.
	/// </summary>
	public void SetRankDataArray( BattleUnit[] RankUnitArray,int[] score,int[] rank)
    {
        m_RankUnitArray.Clear();
        int addIndex = 0;
        m_Score = new int[RankUnitArray.Length];
        m_Rank = new int[RankUnitArray.Length];
        foreach (BattleUnit unit in RankUnitArray)
        {
            if (unit == null)
            {
                continue;
            }
            m_RankUnitArray.Add(unit);
            m_Score[addIndex] = score[addIndex];
            m_Rank[addIndex] = rank[addIndex];
            addIndex++;
        }
	}
}
