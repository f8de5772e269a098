/*
 * Holds a single static string shared across the program, null until it is assigned.
 */
using UnityEngine;

public class clsCommonMember {

	public static string mUniqeKey = null;
}
