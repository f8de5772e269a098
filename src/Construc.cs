using UnityEngine;

/****************************************************************************/
/*!
\class	Construc
\brief  Construcマスタの定数
\since   2017.11.07 Tue
\date   作成：2017.11.07 Tue
*/
/****************************************************************************/

public class Construc {
		#region typedef

		/// <summary>
		/// The implicit eMax follows the last explicit value, so eMax = 9 and the valid IDs run
		/// from 1 to 8.
		/// </summary>
		public enum eID {
				/// <summary>
				/// -1 stands for "no construct". It lies outside the 1..8 range.
				/// </summary>
				eInvalid		= -1					// @constant e_Base : 無効
			,	eConstruct_00001_001 = 1	// @constant eConstruct_00001_001 : 拠点探検所
			,	eConstruct_00001_002 = 2	// @constant eConstruct_00001_002 : あれ就業	
			,	eConstruct_00001_003 = 3	// @constant eConstruct_00001_003 : 大隊陣屋	
			,	eConstruct_00001_004 = 4	// @constant eConstruct_00001_004 : 位令番	
			,	eConstruct_00001_005 = 5	// @constant eConstruct_00001_005 : 着帰し紐	
			,	eConstruct_00001_006 = 6	// @constant eConstruct_00001_006 : 占い鏡	
			,	eConstruct_00001_007 = 7	// @constant eConstruct_00001_007 : 先見鏡	
			,	eConstruct_00001_008 = 8	// @constant eConstruct_00001_008 : 覗布	
				,				eMax			// @constant e_cntMax : 総数
		};

		#endregion typedef

		#region 定数

		#endregion 定数
}
