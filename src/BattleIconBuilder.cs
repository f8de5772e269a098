/*
 * Creates an icon for a unit from the prefab that matches the atlas type and parents it under that
 * type's container in m_StoreHouse. It then places the icon at the unit's position plus its root
 * offset, raised by SPRITE_OFFSET. An atlas type not handled in the switch returns null.
 */
using UnityEngine;

public class BattleIconBuilder : MonoBehaviour {

	private const int FONT = 0;
	private const int HI = 1;
	private const int GENERAL = 2;
	private const int LOW = 3;
	private const int MAX = 4;

	public GameObject m_lowPrefab;
	public GameObject m_genePrefab;
	public GameObject m_hiPrefab;
	public GameObject m_fontPrefab;

	/// <summary>
	/// Indexed by the FONT, HI, GENERAL and LOW constants, so all MAX (4) slots must be assigned
	/// before CreateIcon runs.
	/// </summary>
	public GameObject[] m_StoreHouse = new GameObject[MAX];	// 格納?

	public BattleIconBuilder()
	{}

	public const float SPRITE_MAGNI       = 1.0f;   // アイコンの表示基準
	public const float SPRITE_OFFSET      = 28.0f;  // アイコンの表示位置
	public const float BG_SIZE            = 48.0f;  // アイコン背景の大きさ

	public GameObject CreateIcon( BattleUnit unit, BattleIconManager.eAtlasType type)
	{
		GameObject GO = null;
		switch( type)
		{
		case BattleIconManager.eAtlasType.low:
			GO = Instantiate( m_lowPrefab) as GameObject;
			GO.transform.parent = m_StoreHouse[LOW].gameObject.transform;
			break;
		case BattleIconManager.eAtlasType.general:
			GO = Instantiate( m_genePrefab) as GameObject;
			GO.transform.parent = m_StoreHouse[GENERAL].gameObject.transform;
			break;
		case BattleIconManager.eAtlasType.hi:
			GO = Instantiate( m_hiPrefab) as GameObject;
			GO.transform.parent = m_StoreHouse[HI].gameObject.transform;
			break;
		case BattleIconManager.eAtlasType.font:
			GO = Instantiate( m_fontPrefab) as GameObject;
			GO.transform.parent = m_StoreHouse[FONT].gameObject.transform;
			break;
		}

		if( GO == null)
		{
			return null;
		}

		// Copies the x and y scale of the unit's root. The Vector2 converts to a Vector3 with z 0,
		// so the z scale becomes 0.
		GO.transform.localScale = new Vector2(SPRITE_MAGNI * unit.root.localScale.x, SPRITE_MAGNI * unit.root.localScale.y);	// ローカル変形設定

		// The position adds the unit and root local positions. For example, unit (10,20,0) and
		// root (0,5,0) give (10,53,0) after the 28 offset.
		GO.transform.localPosition = new Vector3( 
		                                         unit.gameObject.transform.localPosition.x + unit.root.gameObject.transform.localPosition.x,
		                                         unit.gameObject.transform.localPosition.y + unit.root.gameObject.transform.localPosition.y + SPRITE_OFFSET,
		                                         unit.gameObject.transform.localPosition.z + unit.root.gameObject.transform.localPosition.z);	// ローカル位置設定
		return GO;
	}
}
