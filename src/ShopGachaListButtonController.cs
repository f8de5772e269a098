/*
 * Fills one entry of the gacha list with its cost per draw and a badge showing how many draws the
 * player can afford. It also holds a background atlas handle that is set and read from outside.
 */
using UnityEngine;

/// <summary>
/// ガチャ一覧画面、コンテンツボタン
/// </summary>
public class ShopGachaListButtonController : MonoBehaviour {

	public UILabel m_LabelInfo;			/// 情報表示

	public CastleBadgeController m_Badge;	/// 所持数表示バッジ

	/// BG制御
	public UISprite m_SpriteBG;
	public static string[] TEXTURE_NAME_BG = 
	{
		"gacha_bg_a",
		"gacha_bg_b",
		"gacha_bg_c",
		"gacha_bg_d",
		"gacha_bg_e",
		"gacha_bg_f",
	};
	public static Vector2 SPRITE_SIZE_BG = new Vector2(288, 256);

	/// テキスト画像制御
	public UISprite m_SpriteText;

	/// <summary>
	/// Starts at uint.MaxValue until SetBGAtlasHandle stores a value; this class only keeps the
	/// handle and hands it back.
	/// </summary>
	uint m_BGAtlasHandle = uint.MaxValue;
	public uint GetBGAtlasHandle(){
		return m_BGAtlasHandle;
	}
	public void SetBGAtlasHandle( uint handle ){
		m_BGAtlasHandle = handle;
	}

	public void UpdateData( RDHTypes.Gacha data )
	{
		int bg_index = data.dispId;
		if( bg_index >= 6 ){
			bg_index = 6;
		}
		// The affordable count is the owned amount integer-divided by the cost, so 250 points at
		// 100 each shows 2. The positive-cost checks keep the division from dividing by zero, and
		// an entry with neither cost leaves the label and badge unchanged.
		if( data.friendPoint > 0 ){
			m_LabelInfo.text = "1回 : "+data.friendPoint.ToString()+"ガチャP";

			int count = UserDataManager.Instance.GetPlayerDataManager().friendPoint / data.friendPoint;
			m_Badge.SetNum( count, "回", true, 999 );
		}else if( data.ryo > 0 ){
			m_LabelInfo.text = "1回 : "+data.ryo.ToString()+"宝玉";

			int count = UserDataManager.Instance.GetPlayerDataManager().ryo / data.ryo;
			m_Badge.SetNum( count, "回", true, 999 );
		}
	}

}
