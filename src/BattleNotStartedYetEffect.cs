/*
 * Declares an animation effect that adds nothing to AnimEffectBase.
 */
using UnityEngine;

public class BattleNotStartedYetEffect : AnimEffectBase
{
}
