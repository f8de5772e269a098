/*
 * Fills one cell of the speciality list. UpdateData shows either the item's scaled icon with its
 * new badge or a question-mark icon, and SetActiveDisp and SetSelect grey the cell out or mark it.
 * Setup must run before SetActiveDisp, which uses the button Setup caches, and SetAtlas must run
 * before UpdateData shows an icon.
 */
using UnityEngine;

public class SpecialityTableCellController : MonoBehaviour
{
	private UIButton m_Button;
	public UISprite m_SpriteIcon;
    public UISprite m_SpriteBG;
    public UISprite m_SpriteNewIcon;
	public UISprite m_SpriteSelect;
	
	private UIAtlas[] m_Atlas;
	
	public UIAtlas m_AtlasCommonUI;
	
	private bool	m_bActive = true;

	// Use this for initialization
	public void Setup()
	{
		m_Button = gameObject.GetComponent<UIButton>();
		m_bActive = true;
	}


    public void UpdateData(SpecialityParam.eID id, bool bDispAtlas = true)
    {
        SpecialityParam.Element elem = SpecialityParam.Get(id);

        if (bDispAtlas)
        {
            m_SpriteIcon.atlas = m_Atlas[0];
			m_SpriteIcon.spriteName = elem.m_TextureName;


            // The clipped geometry's z and w scale a 100-pixel base: z 0.8 and w 0.5 give an 80 by
            // 50 scale.
            Vector4 geometry_ = BuildingUtil.CalcClippedGeometry(2, m_Atlas[0].GetSprite(elem.m_TextureName));
            Vector2 textureSizeLevelMax_ = new Vector2(100f, 100f);
		    textureSizeLevelMax_.x *= geometry_.z;
		    textureSizeLevelMax_.y *= geometry_.w;
            m_SpriteIcon.transform.localScale = textureSizeLevelMax_;

            // The new badge shows while the location manager does not report the item as old.
            m_SpriteNewIcon.cachedGameObject.SetActive( !UserDataManager.Instance.GetLocationManager().IsOldSpeciality(id) );
        }
        else
        {
            m_SpriteIcon.atlas = m_AtlasCommonUI;
            m_SpriteIcon.spriteName = "japanmap_question";

            m_SpriteIcon.transform.localScale = new Vector2( 64, 64 );
            m_SpriteNewIcon.cachedGameObject.SetActive( false );

        }

    }

 	public void SetAtlas(UIAtlas[] atlas)
	{
		m_Atlas = atlas;
	}


	public void SetActiveDisp( bool flg )
	{
		m_Button.defaultColor = flg ? Color.white:Color.gray;
		m_Button.UpdateColor( flg, true );
		m_bActive = flg;

        m_SpriteBG.color   = flg ? Color.white : Color.gray;
        m_SpriteIcon.color = flg ? Color.white : Color.gray;
	}

	public void SetSelect( bool flg )
	{
		m_SpriteSelect.enabled = flg;
	}

    public void NewOff()
    {
        m_SpriteNewIcon.cachedGameObject.SetActive(false);
    }
}
