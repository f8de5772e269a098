/*
 * Drives the friend top menu list. AfterSetup activates it only for the eFriendTop parent state,
 * builds the scrolling list, fills button labels and badges, and fades out a finished loading
 * screen. Button clicks and the per-frame AfterUpdateMain store the chosen destination in
 * m_AnswerState. The parent reads it once through GetAnswer, with eMax meaning nothing was chosen.
 * A player ID received through LobiAccess starts a fade-in and is reported as eVisitFriend only
 * after the fade-in ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendTopMenuListController : CastleMenuListController
{
	public enum eAnswerState
	{
		eList,
		eApplication,
		eSearch,
		eMailReceive,
		eMailSend,
		eLobby,
		eIineHistory,
		eVisitFriend,
		eMax,
	}

	private eAnswerState m_AnswerState = eAnswerState.eMax;
	private eAnswerState m_NextAnswerState = eAnswerState.eMax;

	/// <summary>
	/// Indexed by button position, so m_ButtonArray must not be longer than this array;
	/// eVisitFriend has no button here and is produced only by AfterUpdateMain.
	/// </summary>
	private eAnswerState[] ANSWER_ARRAY =
	{
		eAnswerState.eList,
		eAnswerState.eApplication,
		eAnswerState.eSearch,
		eAnswerState.eMailReceive,
		eAnswerState.eMailSend,
		eAnswerState.eLobby,
		eAnswerState.eIineHistory,
	};	

	/// <summary>
	/// Parallel to ANSWER_ARRAY by index; UpdateCell reads one entry per button.
	/// </summary>
	private GameMessage.eID[] MENUTEXT_ARRAY =
	{
		GameMessage.eID.InfoFriendTable,
		GameMessage.eID.InfoFriendApplication,
		GameMessage.eID.InfoFriendSearch,
		GameMessage.eID.InfoFriendMailReceive,
		GameMessage.eID.InfoFriendMailReceive,
		GameMessage.eID.InfoFriendLobi,
		GameMessage.eID.InfoFriendIineHistory,
	};	

	private enum eState
	{
		eMain,
		eWaitInputID,
		eWaitLoadAnim,
	}

	const int CELLNUM = 6;
	const int CELLHEIGHT = 96;
	const int CELLMAXPERLINE = 1;
	const int CELLCHANGEOFFSET = -250;
	private readonly Vector4 CLIPRANGE = new Vector4(0f,0f,902f,492f);

	private eState m_State;

	public UIButton[] m_ButtonArray;		
	public UILabel[] m_LabelButtonInfoArray;
	public CastleBadgeController[] m_BadgeArray;

	//検索ウィンドウのインスタンス
	public FriendSearchWindow m_SearchWindow;

	private CastleListManager.eState m_ParentState;


	//=========================================
	//■外部参照関数

	// SetupList()されたあとの処理(派生クラス用)
	protected override void AfterSetup(CastleListManager.eState state)
	{
		if(state != CastleListManager.eState.eFriendTop)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		m_ParentState = state;

		SetupRoop( m_ButtonArray.Length - 1,
		           CELLNUM,
		           CELLHEIGHT,
		           CELLMAXPERLINE,
		           CELLCHANGEOFFSET,
		           CLIPRANGE,
		           ListControler.ScrollType.eVertical);

		m_AnswerState = eAnswerState.eMax;
		UpdateCell();
		m_State = eState.eMain;
		m_ArrowController.Disp();
		m_ArrowController.m_DraggeblePanel = m_DraggablePanel;

		//ロードアニメ終了
		if(LoadAnimManager.Instance.IsEndFadeIn())
		{
			LoadAnimManager.Instance.FadeOut();
		}

		UpdateBadge();
	}	
	
	
	private void UpdateBadge()
	{
		List<RDHTypes.Friendship> list = GlobalData.GetInstance().friendList;
		for(int i=0;i<m_BadgeArray.Length;i++)
		{
			int Num = 0;

			// Each badge index has its own count: 0 counts accepted friends not yet marked old, 1
			// counts pending requests, 3 is the mail count minus the read count, and every other
			// index shows 0.
			switch(i)
			{
				case 0:
					//新フレンド表示
					foreach(RDHTypes.Friendship friendShip in list)
					{
						if(friendShip.state == 3)	//フレンド
						{
							if(UserDataManager.Instance.GetPlayerDataManager().IsOldFriend(friendShip.playerId))
							{
								continue;
							}

							Num++;
						}
					}

					break;
				case 1:
					//リクエストが来ている数
					foreach(RDHTypes.Friendship friendShip in list)
					{
						if(friendShip.state == 2)	//申請中
						{
							Num++;
						}
					}

					break;
				case 3:
					//未開封メール数
					Num = GlobalData.GetInstance().playerLogin.mailCount - GlobalData.GetInstance().mailReadNum;
					break;
			}

			m_BadgeArray[i].SetNum(Num,true);
		}
	}
	
	protected override void AfterUpdateMain()
	{
		switch(m_State)
		{
			case eState.eMain:
			{
				//データ共有用Lobi受信
				if(LobiAccess.Instance.GetReceivedPlayerID() > 0)
				{
					CastleMainManager.Instance.SetVisitParam(LobiAccess.Instance.GetReceivedPlayerID(),1,"no name",0);	//強引
					LobiAccess.Instance.ResetReceivedPlayerID();
					m_NextAnswerState = eAnswerState.eVisitFriend;
					m_State = eState.eWaitLoadAnim;

					// The answer is parked in m_NextAnswerState, not m_AnswerState, so the parent
					// sees eVisitFriend only after the load screen has fully faded in.
					LoadAnimManager.Instance.FadeIn();					//ロード画面
				}

				break;
			}
			case eState.eWaitInputID:
			{
				FriendSearchWindow.eAnswer ans = m_SearchWindow.GetAnswer();
				switch(ans)
				{
					case FriendSearchWindow.eAnswer.eClose: 	//閉じる
					{
						CommonBlackBoardController.Instance.Hide();
						m_SearchWindow.Close();
						m_State = eState.eMain;
						break;
					}
					case FriendSearchWindow.eAnswer.eDecide: 	//決定
					{
						CommonBlackBoardController.Instance.Hide();
						m_SearchWindow.Close();
						m_State = eState.eMain;
						// Only the decide path publishes eSearch; close just returns to the menu
						// with no answer.
						m_AnswerState = eAnswerState.eSearch;
						break;
					}
				}
				break;
			}

			case eState.eWaitLoadAnim:
			{
				if(LoadAnimManager.Instance.IsEndFadeIn() == false){
					break;
				}

				m_State = eState.eMain;
				m_AnswerState = m_NextAnswerState;
				break;
			}
		}
	}

	private void OnClickButton(GameObject go)
	{
		for(int i = 0;i < m_ButtonArray.Length;i++)
		{
			if(go == m_ButtonArray[i].gameObject)
			{
				//ローカルバージョンでは制限
				if(ANSWER_ARRAY[i] == eAnswerState.eLobby)
				{
					// With Version.IsApplying true a lobby click does nothing; otherwise it opens
					// chat directly and sets no answer.
					if(Version.IsApplying == true)
					{
					}
					else
					{
						LobiAccess.Instance.StartChat();
					}
				}
				else
				{
					m_AnswerState = ANSWER_ARRAY[i];
				}
				break;
			}
		}
	}

	public override int GetAnswer()
	{
		eAnswerState ans = m_AnswerState;
		// Because reading resets to eMax, a second call returns eMax, so callers must act on the
		// first value they get.
		m_AnswerState = eAnswerState.eMax;	//Prepareは正解の取得は一度しかできない。
		return ((int)ans);
	}	

	public int GetSearchPlayerID()
	{
		// int.Parse throws FormatException when the search window's text is empty or not a number.
		return int.Parse(m_SearchWindow.GetInputText());
	}

	protected override void UpdateCell()
	{
		for(int i = 0;i < m_ButtonArray.Length;i++)
		{
			// m_LabelButtonInfoArray and MENUTEXT_ARRAY each need at least as many entries as
			// m_ButtonArray.
			m_LabelButtonInfoArray[i].text = GameMessage.Get(MENUTEXT_ARRAY[i]);
		}
	}	

	protected override void AfterDelete()
	{
		//強制的にメニュー状態へ
		m_State = eState.eMain;
		m_DraggablePanel.restrictWithinPanel = true;
		m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
	}

	//OnEnable後の処理(派生クラス用)
	public override void AfterOnEnable()
	{
		UpdateBadge();
	}

	public override bool IsReturnTitleEnable()
	{
		// Returning to title is allowed only in eMain, not while a search wait or load fade is
		// pending.
		return (m_State == eState.eMain);
	}
}
