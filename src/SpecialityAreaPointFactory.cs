/*
 * Creates a single SpecialityAreaPointWindow from a prefab under this object and keeps a reference
 * to it. Create places the window at a fixed local offset with zero x and y scale. Destroy removes
 * it and clears the reference, and does nothing when no window is held.
 */
using UnityEngine;

public class SpecialityAreaPointFactory : MonoBehaviour
{
	public GameObject m_AreaPointWindowPrefab;
	public SpecialityAreaPointWindow m_AreaPointWindow;

	public SpecialityAreaPointWindow Create()
	{
		GameObject window = (GameObject)GameObject.Instantiate(m_AreaPointWindowPrefab);
		m_AreaPointWindow = window.GetComponent<SpecialityAreaPointWindow>();
		m_AreaPointWindow.transform.parent = this.gameObject.transform;
		m_AreaPointWindow.transform.localPosition = new Vector3(-223f, 0.0f, 0.0f);
		m_AreaPointWindow.transform.localScale = new Vector3(0f, 0f, 1f);
		return m_AreaPointWindow;
	}

	public void Destroy()
	{
		if (m_AreaPointWindow == null)
		{
			return;
		}
		else
		{
			if (m_AreaPointWindow.gameObject != null)
			{
				DestroyObject(m_AreaPointWindow.gameObject);
			}
			m_AreaPointWindow = null;
		}
	}
}
