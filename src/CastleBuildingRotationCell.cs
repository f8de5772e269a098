/*
 * Shows one cell of a rotation picker: a building sprite scaled to its grid size over a
 * background. The background switches between an enabled and a disabled sprite depending on
 * whether a texture was supplied.
 */
using UnityEngine;

public class CastleBuildingRotationCell : MonoBehaviour 
{
	[SerializeField]
	private UISprite m_BuildingSprite;

	[SerializeField]
	private UISprite m_BuildingBG;

	readonly Vector3 DEFAULT_LOCAL_POSITION = new Vector3( 0, 0, -1 );
	/// <summary>
	/// Extra factor applied on top of the grid-based scale.
	/// </summary>
	float ADD_LOCAL_SCALE = 1.5f;
	readonly string DISABLE_BG = "size_test_64";
	readonly string ENABLE_BG = "UI_main_button_14";

	/// <summary>
	/// Holds -1 until SetDisp is given a rotation.
	/// </summary>
	int m_iRotation = -1;

	public int	GetRotation(){ return m_iRotation; }

	//-----------------------------------------------------------
	//	描画状態の切り替え
	//-----------------------------------------------------------
	public void	SetDisp( bool bDisp, BuildingParam.Element elem, float fGridWidth, int rotation = -1, CastleBuildingRotationList.BuildingTexture texture = null )
	{
		m_iRotation = rotation;
		gameObject.SetActive( bDisp );
		if( bDisp )
		{

			clsCastleManage manage = (clsCastleManage)clsGameMaster.McManage[1];
			
			UIAtlas atlas = BuildingAtlasLoader.GetInstance().GetAtlas( elem, BuildingAtlasLoader.Usage.eUI );
			
			if( texture == null )
			{
				m_BuildingSprite.gameObject.SetActive( false );
				
				m_BuildingBG.spriteName = DISABLE_BG;
			}
			else
			{
				m_BuildingSprite.gameObject.SetActive( true );
				
				m_BuildingBG.spriteName = ENABLE_BG;
				
				// The sprite is looked up in the UI atlas of the building's element.
				UIAtlas.Sprite sprite = atlas.GetSprite( texture.m_TextureName );
				
				if( elem != null )
				{
					// Base size is grid width times grid count, trimmed by the clip's z and w,
					// then enlarged by 1.5; for example, width 10, grid 2, z 1, w 0.5 gives 20 by
					// 10, then 30 by 15.
					Vector2 scale = Vector2.one * fGridWidth * (float)elem.m_GridNum;
					
					Vector4 vClip = BuildingUtil.CalcClippedGeometry( elem.m_GridNum, sprite );
					scale.x *= vClip.z;
					scale.y *= vClip.w;
					
					m_BuildingSprite.atlas = atlas;
					m_BuildingSprite.spriteName = texture.m_TextureName;
					
					// Keeps z at -1 from the default position while x and y come from the texture
					// offsets.
					Vector3 v = DEFAULT_LOCAL_POSITION;
					v.x = texture.m_OffsetX;
					v.y = texture.m_OffsetY;
					m_BuildingSprite.transform.localPosition = v;
					m_BuildingSprite.transform.localScale = new Vector3( scale.x * ADD_LOCAL_SCALE, scale.y * ADD_LOCAL_SCALE, 1.0f );
				}
			}
		}
	}
	//-----------------------------------------------------------
	//	透明度変更
	//-----------------------------------------------------------
	public void SetAlpha( float fAlpha )
	{
		Color c = m_BuildingSprite.color;
		c.a = fAlpha;
		m_BuildingSprite.color = c;
		// The background takes the sprite's full colour, RGB included, not just its alpha.
		m_BuildingBG.color = c;
	}
}
