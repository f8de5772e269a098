/**
	@file	EffectLocator.cs
*/

using UnityEngine;

/// <summary>
/// Caches the transform lazily, so calls made before Awake still get a valid reference.
/// </summary>
public class EffectLocator : MonoBehaviour
{
	private Transform m_ThisTransform;

	private void Awake()
	{
		m_ThisTransform = this.transform;
	}

	public Transform GetTransform()
	{
		if( m_ThisTransform == null )
		{
			m_ThisTransform = this.transform;
		}
		return m_ThisTransform;
	}
}
