/*
 * Detail dialog for one mission: UpdateData fills the title, the explanation, one row per
 * condition and a completed count, and the button handlers record an answer that the caller polls
 * with GetAnswer. The touch blocker stays on from BeforeOpen until JustClose, and the answer is
 * reset both on open and on close.
 */
using UnityEngine;

public class QuestTopDetailWindow : CommonWindowController {
	public enum eAnswer {
		eNone = 0,
		eConfirm,
		eReward,
		eJump,
	}
	
	eAnswer m_Answer = eAnswer.eNone;
	public GameObject m_TouchBlocker;
	public UILabel m_LabelTitle;
	public UILabel m_LabelExplain;
	public UILabel m_LabelCompleteNum;
	public UIDraggablePanel m_DraggablePanel;
	public QuestTopDetailWindowListCellController[] m_CellArray;
	QuestTopDispData m_DispData;
	int m_SelectedIndex = 0;
	public int GetSelectedIndex() {
		return m_SelectedIndex;
	}
	
	public void UpdateData(QuestTopDispData data) {
		m_DispData = data;
		MissionParam.Element element = MissionParam.Get(data.m_MissionID);
		if (element == null) {
			return;
		}
		
		m_LabelTitle.text = element.m_Name;
		m_LabelExplain.text = element.m_Explain;
		
		// Rows beyond the data count are hidden; conditions beyond the cell array get no row but
		// still count toward the total below.
		for (int i=0; i<m_CellArray.Length; i++) {
			if(i < data.m_CellDataList.Count) {
				m_CellArray[i].gameObject.SetActive(true);
				m_CellArray[i].UpdateData(data.m_CellDataList[i], data.m_bJumpEnabled);
			} else {
				m_CellArray[i].gameObject.SetActive(false);
			}
		}

		int completeNum = 0;
		foreach(QuestTopDispData.CellData cell in data.m_CellDataList) {
			if(cell.m_bComplete) {
				completeNum++;
			}
		}
		m_LabelCompleteNum.text = completeNum.ToString() + "/" + data.m_CellDataList.Count.ToString();
	}
	
	protected override void BeforeOpen() {
		m_Answer = eAnswer.eNone;
		m_TouchBlocker.SetActive(true);
	}
	
	/// <summary>
	/// 開いた時、アニメーションが終了した時点で呼ばれる
	/// </summary>
	protected override void JustOpen() {
		m_DraggablePanel.ResetPosition();
	}

	/// <summary>
	/// 閉じ始める時、閉じるアニメーションが始まる瞬間に呼ばれる
	/// </summary>
	protected override void BeforeClose() {
		m_Answer = eAnswer.eNone;
	}
	
	
	/// <summary>
	/// 閉じた時、アニメーションが終了した時点で呼ばれる
	/// </summary>
	protected override void JustClose() {
		m_TouchBlocker.SetActive(false);
	}
	
	/// <summary>
	/// 外部から回答を無理やり取得
	/// </summary>
	public eAnswer GetAnswer() {
		eAnswer answer = m_Answer;
		// Cleared on read so that each click is reported once.
		m_Answer = eAnswer.eNone;
		return answer;
	}
	
	/// <summary>
	/// ボタン押し込み
	/// </summary>
	private void OnClickListButton(GameObject go) {
		// Clicks are ignored while a tutorial manager instance exists.
		if (TutorialMainManager.Instance != null) {
			return;
		}
		
		// If no cell matches the clicked object, the previously selected index is kept.
		for (int i=0; i<m_CellArray.Length; i++) {
			if (m_CellArray[i].gameObject == go) {
				m_SelectedIndex = i;
			}
		}
		m_Answer = eAnswer.eJump;
	}
	
	/// <summary>
	/// ボタン押し込み
	/// </summary>
	private void OnClickConfirmButton() {
		if (TutorialMainManager.Instance != null) {
			return;
		}
		
		m_Answer = eAnswer.eConfirm;
	}
	
	private void OnClickRewardButton() {
		if (TutorialMainManager.Instance != null) {
			return;
		}
		
		m_Answer = eAnswer.eReward;
	}
}
