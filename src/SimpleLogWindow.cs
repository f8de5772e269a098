using UnityEngine;

/// <summary>
/// The short log lines of the battle scene.
/// </summary>
public class SimpleLogWindow : MonoBehaviour
{
	public GameObject m_root;
	public UILabel[] m_labels;

	// ログを消す
	public void Delete()
	{
		foreach (UILabel label in m_labels)
		{
			label.text = string.Empty;
		}
	}

	public void DispOff()
	{
		m_root.SetActive(false);
	}
}
