/*
 * Fills one pooled row of the area point list with the area name, its check-in text, its
 * speciality icon and name, a new marker and a selected or deselected look. A null AreaPointData
 * stands for an area without check-in data and shows the unknown texts, with the icon, speciality
 * label and marker hidden.
 */
using UnityEngine;

public class SpecialityAreaPointListCellController : MonoBehaviour
{
	public UILabel		m_LabelAreaName;
	public UILabel		m_LabelCount;
	public UILabel		m_LabelSpeciality;
	public UISprite 	m_SpriteBG;
	public UISprite		m_SpriteSpeciality;
	public GameObject	m_New;

	readonly string SPRITENAME_SELECTED		= "UI_main_window_menu_17";
	readonly string SPRITENAME_DESELECTED	= "UI_main_window_menu_16";

	readonly Color TITLETEXT_COLOR_SELECTED		= new Color(62f / 255f, 52f / 255f, 36f / 255f, 1f);
	readonly Color TITLETEXT_COLOR_DESELECTED	= Color.white;

	readonly Vector2 ICON_SCALE_BASE = new Vector2(49, 49);

	public void Setup()
	{
		m_SpriteBG.spriteName	= SPRITENAME_DESELECTED;
		m_LabelAreaName.color	= TITLETEXT_COLOR_DESELECTED;
		m_LabelCount.color		= TITLETEXT_COLOR_DESELECTED;
		m_LabelSpeciality.color	= TITLETEXT_COLOR_DESELECTED;
	}


	public void UpdateData(SpecialityAreaPointListController.AreaPointData data)
	{
		if (data != null)
		{
			AreaParam.Element areaParam = AreaParam.Get(data.areaID);
			m_LabelAreaName.text = areaParam.m_Name;

			// The count text is written only when GetVisitFriendID returns below 1; otherwise it
			// is left blank.
			if (SpecialityTableManager.GetVisitFriendID() < 1)
			{
				m_LabelCount.text = data.checkinCount.ToString() + GameMessage.Get(GameMessage.eID.Speciality_Checkin);
			}
			else
			{
				m_LabelCount.text = string.Empty;
			}

			SpecialityParam.Element specialityParam = SpecialityParam.Get(areaParam.m_SpecialityID);
			// SetNew runs before the speciality check, so the marker is updated even when the area
			// has no speciality entry.
			SetNew(data.areaID);
			if (specialityParam != null)
			{
				m_SpriteSpeciality.enabled = true;
				m_SpriteSpeciality.spriteName = specialityParam.m_TextureName;
				// The icon is scaled to the 49×49 base times the clipped z and w; for example, z =
				// 0.5 and w = 1 give 24.5×49. This reads the atlas set by SetAtlas, so SetAtlas
				// must have run first.
				Vector4 clippedGeo = BuildingUtil.CalcClippedGeometry((int)UIBasicSprite.Type.Tiled, m_SpriteSpeciality.atlas.GetSprite(specialityParam.m_TextureName));
				Vector2 scale = ICON_SCALE_BASE;
				scale.x = scale.x * clippedGeo.z;
				scale.y = scale.y * clippedGeo.w;
				m_SpriteSpeciality.transform.localScale = scale;
				m_LabelSpeciality.enabled = true;
				m_LabelSpeciality.text = specialityParam.m_Name;
			}
			else
			{
				m_SpriteSpeciality.enabled = false;
				m_LabelSpeciality.enabled = false;
			}
		}
		else
		{
			// 未発見
			m_LabelAreaName.text = GameMessage.Get(GameMessage.eID.Speciality_Unknown_AreaPoint);
			
			if (SpecialityTableManager.GetVisitFriendID() < 1)
			{
				m_LabelCount.text = GameMessage.Get(GameMessage.eID.Speciality_Not_Checkin);
			}
			else
			{
				m_LabelCount.text = string.Empty;
			}
			m_SpriteSpeciality.enabled = false;
			m_LabelSpeciality.enabled = false;
			// The null-data path hides the marker directly instead of asking IsOldArea.
			m_New.SetActive(false);
		}
	}

	public void SetDisp(bool flg)
	{
		// SetActive is called only when the active state actually changes.
		if (this.gameObject.activeSelf != flg)
		{
			this.gameObject.SetActive(flg);
		}
	}

	public void SetSelected(bool flg)
	{
		m_SpriteBG.spriteName	= flg ? SPRITENAME_SELECTED     : SPRITENAME_DESELECTED;
		m_LabelAreaName.color	= flg ? TITLETEXT_COLOR_SELECTED : TITLETEXT_COLOR_DESELECTED;
		m_LabelCount.color		= flg ? TITLETEXT_COLOR_DESELECTED : TITLETEXT_COLOR_DESELECTED;
		m_LabelSpeciality.color	= flg ? TITLETEXT_COLOR_DESELECTED : TITLETEXT_COLOR_DESELECTED;
	}

	public void SetAtlas(UIAtlas atlas)
	{
		m_SpriteSpeciality.atlas = atlas;
	}

	public void SetNew(AreaParam.eID areaID)
	{
		// The marker is shown whenever the location manager reports IsOldArea as true for this
		// area.
		m_New.SetActive(UserDataManager.Instance.GetLocationManager().IsOldArea(areaID));
	}
}
