using UnityEngine;

/// <summary>
/// A class index picks its icon by array position, not by the number inside each name.
/// </summary>
public class UnitUtil
{

	// 職アイコンリスト
	public static readonly string[] JOB_ICON_NAME = 
	{
		"UI_iconframe_01_00a",			// 足軽
		"UI_iconframe_00_00a",			// 侍
		"UI_iconframe_02_00a",			// 弓
		"UI_iconframe_03_00a",			// 鉄砲
		"UI_iconframe_04_00a",			// 騎馬
		"UI_iconframe_05_00a"			// 軍師
	};
}
