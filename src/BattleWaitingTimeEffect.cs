/*
 * Each frame writes the time left until the battle starts into a label as minutes and seconds.
 */
using System;
using UnityEngine;

public class BattleWaitingTimeEffect : AnimEffectBase
{
	public UILabel m_labelTime;

	private void Update()
	{
		TimeSpan timeToStartBattle = BattleMainManager.Instance.GetTimeToStartBattle();
		// Negative parts become 0 and hours fold into the minutes: 1 h 5 m 7 s shows 65 and 07. At
		// 100 minutes or more, the minutes use three digits, as in 120.
		int num = ((timeToStartBattle.Minutes >= 0) ? timeToStartBattle.Minutes : 0);
		int num2 = ((timeToStartBattle.Seconds >= 0) ? timeToStartBattle.Seconds : 0);
		if (timeToStartBattle.Hours > 0)
		{
			num += timeToStartBattle.Hours * 60;
		}
		string text3;
		if (num < 100)
		{
			string text = num.ToString("D2");
			string text2 = num2.ToString("D2");
			text3 = text + "分" + text2 + "秒";
		}
		else
		{
			string text = num.ToString("D3");
			string text2 = num2.ToString("D2");
			text3 = text + "分" + text2 + "秒";
		}
		m_labelTime.text = "「" + text3 + "」";
	}
}
