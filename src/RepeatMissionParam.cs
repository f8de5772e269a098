using UnityEngine;

/****************************************************************************/
/*!
\class	RepeatMissionParam
\brief  RepeatMissionマスタの定数
\date   作成：2016.10.24 Mon
*/
/****************************************************************************/

public class RepeatMissionParam {
		#region typedef

		/// <summary>
		/// The IDs begin at 100001 and match the mission master. The implicit eMax is 100004, so it
		/// is not a count.
		/// </summary>
		public enum eID {
				/// <summary>
				/// -1 means no mission.
				/// </summary>
				eInvalid		= -1					// @constant e_Base : 無効
			,	eMission_100001 = 100001	// @constant eMission_100001 : 毎日、鉄を探索する
			,	eMission_100002 = 100002	// @constant eMission_100002 : 毎日、敵を討伐する
			,	eMission_100003 = 100003	// @constant eMission_100003 : 毎日、殿に交友する
				,				eMax			// @constant e_cntMax : 総数
		};

		#endregion typedef

		#region 定数

		#endregion 定数
}
