/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

public class EffectDirection_ShootingStar_Builder : MonoBehaviour
{
}
