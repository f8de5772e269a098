/*
 * Shared alive flag for effect builders; Request fails unless overridden and Kill clears the flag.
 */
using UnityEngine;

public class EffectBuilderBase
{
	[System.Serializable]
	public class InitParamBase
	{
	}

	protected bool m_isAlive = false;
	public virtual bool Kill() { m_isAlive = false; return true; }
	public virtual bool Request() { return false; }
	public virtual bool IsAlive() { return m_isAlive; }
}
