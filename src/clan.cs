using UnityEngine;

/****************************************************************************/
/*!
\class	clan
\brief  clanマスタの定数
\since   2017.01.10 Tue
\date   作成：2017.01.10 Tue
*/
/****************************************************************************/

public class clan {
		#region typedef

		/// <summary>
		/// 0 means "no clan specified" and -1 means invalid. The implicit eMax is 43, so it equals
		/// the highest ID plus one.
		/// </summary>
		public enum eID {
				/// <summary>
				/// Keep eInvalid below eClanNone so that 0 continues to be a valid choice.
				/// </summary>
				eInvalid			= -1		// @constant e_Base : 無効
			,	eClanNone			= 0			// @constant eClanNone : 指定なし
			,	eClan1				= 1			// @constant eClan1 : 浅井
			,	eClan2				= 2			// @constant eClan2 : 朝倉
			,	eClan3				= 3			// @constant eClan3 : 秋山
			,	eClan4				= 4			// @constant eClan4 : 明智
			,	eClan5				= 5			// @constant eClan5 : 穴山
			,	eClan6				= 6			// @constant eClan6 : 雑賀
			,	eClan7				= 7			// @constant eClan7 : 北条
			,	eClan8				= 8			// @constant eClan8 : 本願寺
			,	eClan9				= 9			// @constant eClan9 : 本多
			,	eClan10				= 10		// @constant eClan10 : 前田
			,	eClan11				= 11		// @constant eClan11 : 水野
			,	eClan12				= 12		// @constant eClan12 : 徳川
			,	eClan13				= 13		// @constant eClan13 : 豊臣
			,	eClan14				= 14		// @constant eClan14 : 長宗我部
			,	eClan15				= 15		// @constant eClan15 : 長野
			,	eClan16				= 16		// @constant eClan16 : 松永
			,	eClan17				= 17		// @constant eClan17 : 武田
			,	eClan18				= 18		// @constant eClan18 : 六角
			,	eClan19				= 19		// @constant eClan19 : 今川
			,	eClan20				= 20		// @constant eClan20 : 織田
			,	eClan21				= 21		// @constant eClan21 : 斉藤
			,	eClan22				= 22		// @constant eClan22 : 真田
			,	eClan23				= 23		// @constant eClan23 : 三好
			,	eClan24				= 24		// @constant eClan24 : 山本
			,	eClan25				= 25		// @constant eClan25 : 島
			,	eClan26				= 26		// @constant eClan26 : 上杉
			,	eClan27				= 27		// @constant eClan27 : 石川
			,	eClan28				= 28		// @constant eClan28 : 酒井
			,	eClan29				= 29		// @constant eClan29 : 足利
			,	eClan30				= 30		// @constant eClan30 : 青木
			,	eClan31				= 31		// @constant eClan31 : 安芸
			,	eClan32				= 32		// @constant eClan32 : 逸見
			,	eClan33				= 33		// @constant eClan33 : 結城
			,	eClan34				= 34		// @constant eClan34 : 少弐
			,	eClan35				= 35		// @constant eClan35 : 滝川
			,	eClan36				= 36		// @constant eClan36 : 小野
			,	eClan37				= 37		// @constant eClan37 : 小早川
			,	eClan38				= 38		// @constant eClan38 : 甲斐
			,	eClan39				= 39		// @constant eClan39 : 竹中
			,	eClan40				= 40		// @constant eClan40 : 柳生
			,	eClan41				= 41		// @constant eClan41 : 榊原
			,	eClan42				= 42		// @constant eClan42 : 飯富
				,					eMax		// @constant e_cntMax : 総数
		};

		#endregion typedef

		#region 定数

		#endregion 定数
}
