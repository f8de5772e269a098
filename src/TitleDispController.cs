using UnityEngine;

/// <summary>
/// タイトル画面の表示。ロゴの下に出すもの（タップ待ち、初回ダウンロード中、新規／引継ぎの選択）を
/// 切り替え、プレイヤーの操作を TitleMainManager に答えとして返す。
/// </summary>
public class TitleDispController : MonoBehaviour
{
	public enum eDispState
	{
		eIdle,						// 何も受け付けない
		eTap,						// 画面タップ待ち
		eLoading,					// 初回のアセットダウンロード中
		eFirstSelect,				// 新規／引継ぎの選択
		eFirstSelectForApplying		// 審査中：新規だけ（引継ぎは出さない）
	}

	public enum eAnswer
	{
		eNone,
		eTapped,
		eNew,
		eTransfer
	}

	// タイトル画面で表示しているアプリのバージョン
	public const string APP_VERSION = "2.7.1";

	public GameObject	m_TapObject;			// 「画面をタップしてください」とタッチセンサー
	public GameObject	m_LoadingObject;		// ダウンロード中表示
	public GameObject	m_FirstSelectObject;	// 新規／引継ぎボタンの親
	public GameObject	m_ButtonTransfer;		// 引継ぎボタン
	public UILabel		m_LabelVersion;			// バージョン表示

	private eDispState	m_DispState = eDispState.eIdle;
	private eAnswer		m_Answer = eAnswer.eNone;

	public void Setup()
	{
		SetDispState(eDispState.eIdle);
		UpdateVersionText();
	}

	/// <summary>
	/// Shows what the state needs and drops any answer given in the state before.
	/// </summary>
	public void SetDispState(eDispState state)
	{
		m_DispState = state;
		m_Answer = eAnswer.eNone;

		bool firstSelect = (state == eDispState.eFirstSelect || state == eDispState.eFirstSelectForApplying);
		m_TapObject.SetActive(state == eDispState.eTap);
		m_LoadingObject.SetActive(state == eDispState.eLoading);
		m_FirstSelectObject.SetActive(firstSelect);
		m_ButtonTransfer.SetActive(state == eDispState.eFirstSelect);
	}

	public eDispState GetDispState()
	{
		return m_DispState;
	}

	public eAnswer GetAnswer()
	{
		// Cleared on read so each touch is reported once.
		eAnswer result = m_Answer;
		m_Answer = eAnswer.eNone;
		return result;
	}

	/// <summary>
	/// アプリのバージョンと、バージョンチェックで受け取ったアセットの番号を表示する。
	/// </summary>
	public void UpdateVersionText()
	{
		m_LabelVersion.text = "Ver." + APP_VERSION + "." + SystemDataManager.Instance.assetNumber;
	}

	/// <summary>
	/// Buttons are matched by GameObject name, and only the ones the current display state shows
	/// are answered.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
		case "TouchSencer":
			if (m_DispState == eDispState.eTap)
			{
				m_Answer = eAnswer.eTapped;
			}
			return;
		case "ButtonNew":
			if (m_DispState == eDispState.eFirstSelect || m_DispState == eDispState.eFirstSelectForApplying)
			{
				m_Answer = eAnswer.eNew;
			}
			return;
		case "ButtonTransfer":
			if (m_DispState == eDispState.eFirstSelect)
			{
				m_Answer = eAnswer.eTransfer;
			}
			return;
		}
	}
}
