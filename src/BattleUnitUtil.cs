/*
 * Maps a deck index to its unit name: indexes 0 through 9 give the first to tenth unit names, and
 * any other index gives an empty string.
 */
using UnityEngine;

public class BattleUnitUtil : MonoBehaviour
{
	/// <summary>
	/// 部隊名を取得
	/// </summary>
	public static string GetUnitName( int deckNo )
	{
		string name = string.Empty;
		switch( deckNo )
		{
		case 0: name = "第一部隊"; break;
		case 1: name = "第二部隊"; break;
		case 2: name = "第三部隊"; break;
		case 3: name = "第四部隊"; break;
		case 4: name = "第五部隊"; break;
		case 5: name = "第六部隊"; break;
		case 6: name = "第七部隊"; break;
		case 7: name = "第八部隊"; break;
		case 8: name = "第九部隊"; break;
		case 9: name = "第十部隊"; break;
		default: break;
		}
		return name;
	}
}
