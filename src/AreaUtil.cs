/*
 * Static name tables: nine district names and forty-seven prefecture names, with the prefecture
 * names listed in PrefParam.eID order.
 */
using UnityEngine;

public class AreaUtil
{	

	public static string[] DISTRICT_NAME =
	{
		"北海道",
		"東北",
		"関東甲信越",
		"北陸",
		"東海",
		"関西",
		"中国",
		"四国",
		"九州・沖縄",
	};

	/// <summary>
	/// Index matches PrefParam.eID: ePref_Tokyo is 12, and PREF_NAME[12] is 東京都.
	/// </summary>
	public static string[] PREF_NAME =
	{
		"北海道",
		"青森県",
		"秋田県",
		"岩手県",
		"山形県",
		"宮城県",
		"福島県",
		"茨城県",
		"栃木県",
		"群馬県",
		"千葉県",
		"埼玉県",
		"東京都",
		"神奈川県",
		"山梨県",
		"静岡県",
		"長野県",
		"岐阜県",
		"愛知県",
		"新潟県",
		"富山県",
		"石川県",
		"福井県",
		"三重県",
		"奈良県",
		"和歌山県",
		"滋賀県",
		"京都府",
		"大阪府",
		"兵庫県",
		"鳥取県",
		"岡山県",
		"島根県",
		"広島県",
		"山口県",
		"香川県",
		"徳島県",
		"愛媛県",
		"高知県",
		"福岡県",
		"佐賀県",
		"長崎県",
		"大分県",
		"熊本県",
		"宮崎県",
		"鹿児島県",
		"沖縄県",
	};
}
