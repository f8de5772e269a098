/*
 * Activation plays the animation pair "00" and "00a" in place of the base Activate.
 */
using UnityEngine;

public class BattleEndEffect : AnimEffectBase
{
	public BattleEndEffect()
	{
	}

	public override void Activate ()
	{
		Play("00", "00a");
	}
}
