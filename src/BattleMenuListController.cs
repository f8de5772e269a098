/*
 * Provides the base for each list in the battle info window: public Setup, UpdateMain and Delete
 * forward to protected virtual hooks that subclasses override, and the other virtual members
 * default to an answer of 0 and always closable. Tween end callbacks clear their flags and advance
 * the fade state, and IsTweening reports whether either tween is still running.
 */
using UnityEngine;

public class BattleMenuListController : ListControler
{
	#region ENUM
	public enum eFadeState
	{
		eDisp = 0,
		eFadeOut,
		eHide,
		eFadeIn,
	}

	#endregion

	protected eFadeState m_FadeState;

	protected bool m_bTopList;

	private bool m_bAlphaTweening = false;

	private bool m_bPosTweening = false;

	public void Setup(BattleInfoWindow.eState state)
	{
		AfterSetup(state);
	}
	protected virtual void AfterSetup(BattleInfoWindow.eState state)
	{
	}

	protected virtual void AfterUpdateMain()
	{
	}

	public void UpdateMain()
	{
		AfterUpdateMain();
	}

	protected virtual void AfterDelete()
	{

	}

	public void Delete()
	{
		AfterDelete();
	}

	public virtual int GetAnswer()
	{
		return 0;
	}

	public virtual void Disp()
	{

	}

	public virtual void Hide()
	{

	}
	
	public virtual void OnChangeTab(BattleInfoWindow.eTabState state)
	{

	}

	public void ResetTween()
	{

	}

	private void OnAlphaTweenEnd()
	{
		m_bAlphaTweening = false;
	}
	/// <summary>
	/// When a fade-in ends, the list becomes eDisp and the drag panel again restricts within bounds
	/// and uses momentum with spring; when a fade-out ends, the list becomes eHide.
	/// </summary>
	private void OnPosTweenEnd()
	{
		if(m_FadeState == eFadeState.eFadeIn)
		{
			m_FadeState = eFadeState.eDisp;
			m_DraggablePanel.restrictWithinPanel = true;
			m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
		}
		else if(m_FadeState == eFadeState.eFadeOut)
		{
			m_FadeState = eFadeState.eHide;
		}

		m_bPosTweening = false;
	}

	public bool IsTweening()
	{
		return m_bAlphaTweening || m_bPosTweening;
	}

	public virtual bool IsClosable()
	{
		return true;
	}
}
