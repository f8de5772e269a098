/*
 * Shows and hides a gauge made of back, bar and progress-bar sprites. Bar lengths are set through
 * the sprites' fillAmount, and visibility is tracked in m_bDisp alongside the GameObject's active
 * state.
 */
using UnityEngine;

public class CommonGageController : MonoBehaviour
{
	public UISprite m_Back;

	public UISprite m_Bar;

	public UISprite m_BarProgress;

	protected UIWidget[] m_WidgetList;

	protected bool m_bDisp;

	public void SetUp()
	{
		// By default this caches only active child widgets, plus any on this object, and
		// DestroyAll walks this list, so call SetUp before DestroyAll.
		m_WidgetList = GetComponentsInChildren<UIWidget>();
	}

	public void Disp()
	{
		base.gameObject.SetActive(value: true);
		m_bDisp = true;
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
		m_bDisp = false;
	}

	public bool IsDisp()
	{
		return m_bDisp;
	}

	public void AdjustSize(float ratio)
	{
		// Ratios above 1 are capped at 1; ratios below 0 are passed through unchanged.
		if ((double)ratio > 1.0)
		{
			ratio = 1f;
		}
		m_Bar.fillAmount = ratio;
	}

	public void AdjustSize(float ratio, float progresRatio)
	{
		// Unlike the one-argument overload, this applies no cap to either ratio.
		m_Bar.fillAmount = ratio;
		m_BarProgress.fillAmount = progresRatio;
	}

	public void AdjustProgressBarSize(float ratio)
	{
		m_BarProgress.fillAmount = ratio;
	}

	public float GetBarRatio()
	{
		return m_Bar.fillAmount;
	}

	public float GetProgressBarRatio()
	{
		return m_BarProgress.fillAmount;
	}

	public void DestroyAll()
	{
		UIWidget[] widgetList = m_WidgetList;
		// The list is not refreshed here, so widgets added after SetUp are not destroyed
		// individually.
		foreach (UIWidget uIWidget in widgetList)
		{
			UnityEngine.Object.Destroy(uIWidget.gameObject);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
