/*
 * Display names for eSpecialityItem, indexed by the enum's int value.
 */
using UnityEngine;


public class SpecialityUtil
{	
	//地場産品アイコン名
	public	static string[]			SPECIALITYITEM_NAME	=	
	{
		"畑",
		"肉",
		"海",
		"田んぼ",
		"木",
		"食品",
		"川",
	};

}
