/*
 * Fills a unit's name label and an optional message label, and returns each label's displayed
 * width, its local x scale times relativeSize.x. Setting the local player's name also enables a
 * child TweenPosition.
 */
using UnityEngine;

public class BattleIconFont : MonoBehaviour {

	public UILabel m_LabelPlayerName;
	public UILabel m_Message;

	// プレイヤー名
	public float SetName(string name, int userID)
	{
		if (LocalSaveDataManager.Instance.GetSystemData().playerID == userID){
			TweenPosition tweenPos = transform.GetComponentInChildren<TweenPosition>();
			tweenPos.enabled = true;
		}
		m_LabelPlayerName.text = name;

		return m_LabelPlayerName.transform.localScale.x * m_LabelPlayerName.relativeSize.x;
	}

	// 特殊表示
	public float SetMessage(string message)
	{
		// Stays -1 when message is null; in that case the message label is cleared and hidden
		// instead of measured.
		float returnVal = -1.0f;
		if(message == null)
		{
			if(m_Message.text != null)
			{
				m_Message.text = null;
				m_Message.gameObject.SetActive(false);
			}
		}else
		{
			m_Message.gameObject.SetActive(true);
			m_Message.text = message;
			returnVal = m_Message.transform.localScale.x * m_Message.relativeSize.x;
		}
		return returnVal;
	}
}
