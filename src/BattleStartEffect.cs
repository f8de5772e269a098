using UnityEngine;


public class BattleStartEffect : AnimEffectBase {

	/// <summary>
	/// アクティベート.
	/// </summary>
	override public void Activate()
	{
		// 演出切り替え.
		Play("00", "00a");
	}
}
