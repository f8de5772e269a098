/*
 * A detail popup for one stored building. SetupData fills the name, type, yields, sprite and
 * timing labels from BuildingParam. The three buttons record a choice that the list controller
 * polls through GetAnswerState. The choice is reset in BeforeOpen and BeforeClose, so a choice
 * from an earlier showing does not carry over.
 */
using UnityEngine;
using System;
using System.Text;

public class BuildingStoreListInfoWindow : CommonWindowController {
	public enum eAnswerState {
		eNone = 0,
		eClose,
		eSet,
		eStash,
	};
	
	public UILabel m_TextBuildingName;
	public UILabel m_TextBuildingType;
	public UILabel m_TextMoneyNum;
	public UILabel m_TextRiceNum;
	public GameObject m_ProductTimeObject;
	public UILabel m_LabelProductTimeNum;
	public GameObject m_BuildingTimeObject;
	public UILabel m_LabelBuildingTimeNum;
	public UILabel m_TextExplain;
	public UISprite m_SpriteBuilding;
	public UISprite m_SpriteBuildingShadow;
	
	private readonly Vector2[] SPRITE_SIZE_ARRAY = new Vector2[] {
		new Vector2(80.0f, 80.0f),
		new Vector2(107.0f, 107.0f),
		new Vector2(134.0f, 134.0f),
		new Vector2(160.0f, 160.0f),
	};
	
	private UIAtlas m_AtrasCommon;
	
	eAnswerState m_AnswerState = eAnswerState.eNone;
	
	protected override void BeforeOpen() {
		m_AnswerState = eAnswerState.eNone;
	}
	
	protected override void BeforeClose() {
		m_AnswerState = eAnswerState.eNone;
	}
	
	/// <summary>
	/// Maps the tapped button's GameObject name to an answer. Any other name leaves the answer
	/// unchanged.
	/// </summary>
	void OnClickButton( GameObject go ) {
		switch( go.name ) {
			case "ButtonClose":
				m_AnswerState = eAnswerState.eClose;
				break;
			case "ButtonSet":
				m_AnswerState = eAnswerState.eSet;
				break;
			case "ButtonStash":
				m_AnswerState = eAnswerState.eStash;
				break;
		}
	}
	
	/// <summary>
	/// Unlike the list's GetAnswer, this does not clear the value. It stays until the window opens
	/// or closes again.
	/// </summary>
	public eAnswerState GetAnswerState() {
		return m_AnswerState;
	}
	
	
	public void SetupData( BuildingParam.eID id ) {
		BuildingParam.Element param = BuildingParam.Get(id);
		
		m_TextBuildingName.text = param.m_Name;
		// The type reads as the item text and the class text joined by a middle dot, both looked
		// up by enum value.
		m_TextBuildingType.text = BuildingUtil.BUILDING_ITEM_TEXT_ARRAY[(int)param.m_Item] + "・" + BuildingUtil.BUILDING_CLASS_TEXT_ARRAY[(int)param.m_Class];
		m_TextExplain.text = param.m_Explanation;
		m_TextRiceNum.text = param.m_Meal.ToString();
		m_TextMoneyNum.text = param.m_Commerce.ToString();
		
		UIAtlas atlas = BuildingAtlasLoader.GetInstance().GetAtlas(param, BuildingAtlasLoader.Usage.eUI);
		string textureName = param.m_BuildingTextureID;
		int spriteSize = BuildingAtlasLoader.GetInstance().GetSpriteSize(param);
		
		SetTextureToSprite(atlas, textureName);
		
		Vector4 clipUV = BuildingUtil.CalcClippedGeometry(spriteSize, atlas.GetSprite(textureName));
		// Uses the same scaling as the list cells but with larger base sizes. The size class must
		// be 1 to 4.
		Vector2 textureSize = SPRITE_SIZE_ARRAY[spriteSize-1];
		textureSize.x *= clipUV.z;
		textureSize.y *= clipUV.w;
		m_SpriteBuilding.transform.localScale = textureSize;
		m_SpriteBuildingShadow.transform.localScale = textureSize;


		// Buildings that yield neither meal nor commerce hide both timing rows.
		if( ( param.m_Meal <= 0 ) &&
		    ( param.m_Commerce <= 0 ) ) {
			m_ProductTimeObject.SetActive( false );
			m_BuildingTimeObject.SetActive( false );
		} else {
			m_ProductTimeObject.SetActive( true );
			m_BuildingTimeObject.SetActive( true );

			// Times are taken as whole seconds, so the value is cast to int before building the
			// span.
			TimeSpan time  = new TimeSpan( 0, 0, (int)param.m_ProductTime );
			m_LabelProductTimeNum.text = CreateTimeString( time );

			time = new TimeSpan( 0, 0, (int)param.m_BuildingTime );
			m_LabelBuildingTimeNum.text = CreateTimeString( time );
		}
	}

	/// <summary>
	/// Shows at most the two largest units, and the second only if it is nonzero. For example, 3725
	/// s gives 1 hour 2 min with seconds dropped, and 90000 s gives 1 day 1 hour. A zero span gives
	/// an empty string.
	/// </summary>
	private string CreateTimeString( TimeSpan span ) {
		StringBuilder builder = new StringBuilder();

		if( span.Days > 0 ) {
			builder.Append( span.Days.ToString() );
			builder.Append( clsCommonDefine.STRING_DAY );
			if( span.Hours > 0 ) {
				builder.Append( span.Hours.ToString() );
				builder.Append( clsCommonDefine.STRING_HOUR );
			}
		} else if( span.Hours > 0 ) {
			builder.Append( span.Hours.ToString() );
			builder.Append( clsCommonDefine.STRING_HOUR );
			if( span.Minutes > 0 ) {
				builder.Append( span.Minutes.ToString() );
				builder.Append( clsCommonDefine.STRING_MIN );
			}
		} else if( span.Minutes > 0 ) {
			builder.Append( span.Minutes.ToString() );
			builder.Append( clsCommonDefine.STRING_MIN );
			if( span.Seconds > 0 ) {
				builder.Append( span.Seconds.ToString() );
				builder.Append( clsCommonDefine.STRING_SEC );
			}
		} else if( span.Seconds > 0 ) {
			builder.Append( span.Seconds.ToString() );
			builder.Append( clsCommonDefine.STRING_SEC );
		}

		return builder.ToString();
	}

	void SetTextureToSprite(UIAtlas atlas, string name) {
		m_SpriteBuilding.atlas = atlas;
		m_SpriteBuilding.spriteName = name;
		
		m_SpriteBuildingShadow.atlas = atlas;
		m_SpriteBuildingShadow.spriteName = name;
	}
	
	public void SetAtrasCommon(UIAtlas atras) {
		m_AtrasCommon = atras;
	}
}
