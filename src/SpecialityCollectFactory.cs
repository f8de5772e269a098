/*
 * Creates a single SpecialityCollectWindow from a prefab under this object, places it at a fixed
 * local offset with zero x and y scale, and keeps a reference to it. Destroy removes the window
 * and clears the reference, and does nothing when no window is held.
 */
using UnityEngine;

public 	class SpecialityCollectFactory : MonoBehaviour
{
	public GameObject m_CollectWindowPrefab;
	public SpecialityCollectWindow m_CollectWindow;

	public SpecialityCollectWindow Create()
	{
		GameObject window = (GameObject)GameObject.Instantiate(m_CollectWindowPrefab);
		m_CollectWindow = window.GetComponent<SpecialityCollectWindow>();
		m_CollectWindow.transform.parent = this.gameObject.transform;
		m_CollectWindow.transform.localPosition = new Vector3(-223f, 0.0f, 0.0f);
		m_CollectWindow.transform.localScale = new Vector3(0f, 0f, 1f);
		return m_CollectWindow;
	}

	public void Destroy()
	{
		if (m_CollectWindow == null)
		{
			return;
		} 
		else
		{
			if (m_CollectWindow.gameObject != null)
			{
				DestroyObject(m_CollectWindow.gameObject);
			}
			m_CollectWindow = null;
		}
	}
}
