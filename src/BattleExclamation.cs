/*
 * Sets the local scale of the root object.
 */
using UnityEngine;

public class BattleExclamation : AnimEffectBase
{
	public GameObject m_root;
	public UISprite m_window;

	public void SetParam(Vector3 scale)
	{
		m_root.transform.localScale = scale;
	}
}
