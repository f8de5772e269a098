using UnityEngine;

/// <summary>
/// The ± marks shown over the units; they follow the units' scale when the map is zoomed.
/// </summary>
public class BattleUnitMarker : MonoBehaviour
{
	private Vector3 m_baseScale = Vector3.one;
	private bool m_baseScaleTaken;

	// ± マークのサイズ変更：ユニットと同じ倍率にする
	public void UpdateSize()
	{
		if (!m_baseScaleTaken)
		{
			m_baseScale = transform.localScale;
			m_baseScaleTaken = true;
		}
		transform.localScale = m_baseScale * BattleUnitManager.unitScale;
	}
}
