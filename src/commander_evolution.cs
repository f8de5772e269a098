using UnityEngine;

/****************************************************************************/
/*!
\class	commander_evolution
\brief  commander_evolutionマスタの定数
\since   2015.12.09 Wed
\date   作成：2015.12.09 Wed
*/
/****************************************************************************/

public class commander_evolution {
		#region typedef

		/// <summary>
		/// The rarity IDs run from 1 to 15, and the implicit eMax is 16. There is no 0, so a loop
		/// over 0..eMax-1 would touch an undefined value.
		/// </summary>
		public enum eID {
				/// <summary>
				/// -1 marks a rarity that is not set.
				/// </summary>
				eInvalid			= -1		// @constant e_Base : 無効
			,	eRarity1			= 1			// @constant eRarity1 : ★1	民	レア度(注
			,	eRarity2			= 2			// @constant eRarity2 : ★2	足軽
			,	eRarity3			= 3			// @constant eRarity3 : ★3	足軽	
			,	eRarity4			= 4			// @constant eRarity4 : ★4	アサルト	
			,	eRarity5			= 5			// @constant eRarity5 : ★5	ガード又はファイター
			,	eRarity6			= 6			// @constant eRarity6 : ★6	上級キャラ1	
			,	eRarity7			= 7			// @constant eRarity7 : ★7	上級キャラ1	
			,	eRarity8			= 8			// @constant eRarity8 : ★8	陰陽師　	
			,	eRarity9			= 9			// @constant eRarity9 : ★9	上級キャラ2	
			,	eRarity10			= 10		// @constant eRarity10 : ★10	上級キャラ2	
			,	eRarity11			= 11		// @constant eRarity11 : ★11	上級キャラ3	
			,	eRarity12			= 12		// @constant eRarity12 : ★12	上級キャラ3	
			,	eRarity13			= 13		// @constant eRarity13 : ★13	上級キャラ4	
			,	eRarity14			= 14		// @constant eRarity14 : ★14	上級キャラ4	
			,	eRarity15			= 15		// @constant eRarity15 : ★15	上級キャラ5	
				,					eMax		// @constant e_cntMax : 総数
		};

		#endregion typedef

		#region 定数

		#endregion 定数
}
