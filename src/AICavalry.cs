/*
 * Declares a cavalry AI type that adds nothing to its AI base.
 */
using UnityEngine;

public class AICavalry:AI
{

}
