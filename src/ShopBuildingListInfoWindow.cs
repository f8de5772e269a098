/*
 * Shows the details of one shop item (a building, a background or an effect) and records which
 * button the player pressed. The caller picks one of the three SetupData overloads. Each one fills
 * the text labels, puts the same sprite on the image and on its shadow, scales both, and shows or
 * hides the time rows. OnClickButton turns a press into m_AnswerState by reading the pressed
 * GameObject's name, and the caller polls the result with GetAnswerState. BeforeOpen and
 * BeforeClose reset that answer to eNone, so each opening starts with no answer. The background
 * and effect overloads draw from m_AtrasCommon, so SetAtrasCommon has to be called before them.
 */
using UnityEngine;

/// <summary>
/// 施設購入候補用のウィンドウ
/// </summary>
public class ShopBuildingListInfoWindow : CommonWindowController
{
	public UILabel m_TextBuildingName= null;						//!< 施設名.
	public UILabel m_TextBuildingType = null;						//!< 分類.
	public UILabel m_TextMoneyNum = null;							//!< 金生産量.
	public UILabel m_TextRiceNum = null;							//!< 米生産量.
	
	public GameObject m_ProductTimeObject = null;					//!< 生産時間.
	public UILabel	m_LabelProductTimeNum = null;					//!< 時間.

	public GameObject m_BuildingTimeObject = null;					//!< 建造時間.
	public UILabel	m_LabelBuildingTimeNum = null;					//!< 時間.
	
	public UILabel m_TextExplain = null;							//!< 説明文.
	
	public UISprite	m_SpriteBuilding = null;						//!< 施設画像.
	public UISprite	m_SpriteBuildingShadow = null;					//!< 施設影.
	private UIAtlas m_AtrasCommon = null;							//!< 共通Atlas.

	public UIButton m_ButtonBuilding = null;						//!< 施設.
	
	public UILabel m_LabelOK = null;								// OKのラベル.
	public UILabel m_LabelBuild = null;								// 建造のラベル.

	/// <summary>
	/// Base pixel sizes, indexed by the loader's sprite size minus one, so the valid sizes are 1 to
	/// 4. For example, size 3 selects 134x134 before the clipping scale is applied.
	/// </summary>
	private readonly Vector2[] SPRITE_SIZE_ARRAY = new Vector2[]	//!< 施設ピクセルサイズ.
	{
		new Vector2(80.0f, 80.0f),
		new Vector2(107.0f, 107.0f),
		new Vector2(134.0f, 134.0f),
		new Vector2(160.0f, 160.0f),
	};

	/// <summary>
	/// Only OnClickButton sets this to a real answer; the open and close callbacks put it back to
	/// eNone.
	/// </summary>
	private eAnswerState m_AnswerState;								//!< 回答.

	/**
	 * コンストラクタ.
	 */
	public ShopBuildingListInfoWindow()
	{
	}

	/**
	 * Open前コールバック.
	 */
	protected override void BeforeOpen()
	{
		// 次の状態を作成.
		m_AnswerState = eAnswerState.eNone;
	}
	
	/**
	 * Close前コールバック.
	 */
	protected override void BeforeClose()
	{
		// 次の状態を作成.
		m_AnswerState = eAnswerState.eNone;
	}
	
	/**
	 * ボタンを押したときが呼ばれます.
	 */
	private void OnClickButton(GameObject go)
	{
		// Buttons are matched by GameObject name. Any other name leaves the current answer as it
		// is.
		switch(go.name)
		{
		case "ButtonConfirm":
			// 終了
			m_AnswerState = eAnswerState.eClose;
			break;
			
		case "ButtonBuilding":
			m_AnswerState = eAnswerState.eBuilding;
			break;
		}
	}
	
	/**
	 * 回答を得ます.
	 */
	public eAnswerState GetAnswerState()
	{
		// Reading the answer does not clear it, so the same value comes back until the window is
		// opened or closed again.
		return m_AnswerState;
	}
	
	/**
	 * セットアップを行います.
	 * @param id	施設ID.
	 * @param bFriend	フレンドかどうか.
	 */
	public void SetupData(BuildingParam.eID id, bool bFriend)
	{
		// In the building overload, bFriend only decides whether the build button can be pressed;
		// every other field comes from the element.
		BuildingParam.Element element = BuildingParam.Get(id);
		
		// 施設名.
		m_TextBuildingName.text = element.m_Name;
		// 分類.
		m_TextBuildingType.text = BuildingUtil.BUILDING_ITEM_TEXT_ARRAY[(int)element.m_Item]
								+ "・"
								+ BuildingUtil.BUILDING_CLASS_TEXT_ARRAY[(int)element.m_Class];
		// テキスト.
		m_TextExplain.text = element.m_Explanation;

		// 米の生産量.
		m_TextRiceNum.text = element.m_Meal.ToString();
		// お金の生産量.
		m_TextMoneyNum.text = element.m_Commerce.ToString();

		// 施設イメージ.
		UIAtlas atlas = BuildingAtlasLoader.GetInstance().GetAtlas(element, BuildingAtlasLoader.Usage.eUI);
		string strID = element.m_BuildingTextureID;
		// One sprite size value feeds both the clipping calculation and the SPRITE_SIZE_ARRAY
		// index, so it must lie between 1 and 4.
		int		spriteSize = BuildingAtlasLoader.GetInstance().GetSpriteSize(element);
		
		SetTextureToSprite(atlas, strID);
		// The clipped geometry's z and w act as width and height factors on the base size. For
		// example, size 2 with z 0.5 and w 0.75 turns 107x107 into 53.5x80.25.
		Vector4 clippedGeo = BuildingUtil.CalcClippedGeometry(spriteSize, atlas.GetSprite(strID));
		Vector2 size = SPRITE_SIZE_ARRAY[spriteSize-1];
		size.x *= clippedGeo.z;
		size.y *= clippedGeo.w;
		m_SpriteBuilding.transform.localScale = size;
		// The shadow gets exactly the same scale as the image, so the two stay aligned.
		m_SpriteBuildingShadow.transform.localScale = size;

		// 施設.
		// Meal と Commerce の値が 0 の場合は生産物が無い.
		if(element.m_Meal <= 0 && element.m_Commerce <= 0)
		{
			// An element whose meal and commerce values are both zero or less hides the build-time
			// row along with the production-time row.
			m_ProductTimeObject.SetActive(false);
			m_BuildingTimeObject.SetActive(false);
		}
		else
		{
			m_ProductTimeObject.SetActive(true);
			m_BuildingTimeObject.SetActive(true);
			System.TimeSpan timeSpan;
			
			// 生産時間.
			timeSpan = new System.TimeSpan(0,0,element.m_ProductTime);
			m_LabelProductTimeNum.text = CreateTimeString(timeSpan);
			
			// 建設時間.
			timeSpan = new System.TimeSpan(0,0,element.m_BuildingTime);
			m_LabelBuildingTimeNum.text = CreateTimeString(timeSpan);
		}

		// The OK and build labels and the build button are optional in the layout; when one is
		// null its step is skipped.
		if(m_LabelOK != null)
		{
			m_LabelOK.text = GameMessage.Get(GameMessage.eID.Speciality_Building_Btn_OK);
		}

		if(m_LabelBuild != null)
		{
			m_LabelBuild.text = GameMessage.Get(GameMessage.eID.Speciality_Building_Btn_Build);
		}

		if(m_ButtonBuilding != null)
		{
			if(bFriend == true)
			{
				// The first UpdateColor argument follows the enabled flag, so the button's color
				// matches its disabled or enabled state.
				m_ButtonBuilding.isEnabled = false;
				m_ButtonBuilding.UpdateColor(false, true);
			}
			else
			{
				m_ButtonBuilding.isEnabled = true;
				m_ButtonBuilding.UpdateColor(true, true);
			}
		}
	}

	/**
	 * 時間の文字列を生成.
	 */
	private string CreateTimeString(System.TimeSpan span)
	{
		// Prints the largest nonzero unit, then the next smaller unit only if it is nonzero, and
		// never more than two units. For example, 3700 seconds gives 1 hour and 1 minute and drops
		// the 40 seconds, 90061 seconds gives 1 day and 1 hour, and zero gives an empty string.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// 0 より大きい時間があれば表示.

		if(span.Days > 0)
		{
			// 日付があったら.
			stringBuilder.Append(span.Days.ToString());
			stringBuilder.Append(clsCommonDefine.STRING_DAY);

			// Because days are split off first, Hours here is always between 0 and 23.
			if(span.Hours > 0)
			{
				// 時間があったら.
				stringBuilder.Append(span.Hours.ToString());
				stringBuilder.Append(clsCommonDefine.STRING_HOUR);
			}
		}
		else if(span.Hours > 0)
		{
			// 時間があったら.
			stringBuilder.Append(span.Hours.ToString());
			stringBuilder.Append(clsCommonDefine.STRING_HOUR);
			
			if(span.Minutes > 0)
			{
				// 分があったら
				stringBuilder.Append(span.Minutes.ToString());
				stringBuilder.Append(clsCommonDefine.STRING_MIN);
			}
		}
		else if(span.Minutes > 0)
		{
			// 分があったら
			stringBuilder.Append(span.Minutes.ToString());
			stringBuilder.Append(clsCommonDefine.STRING_MIN);
			
			if(span.Seconds > 0)
			{
				// 秒があったら
				stringBuilder.Append(span.Seconds.ToString());
				stringBuilder.Append(clsCommonDefine.STRING_SEC);
			}
		}
		else if(span.Seconds > 0)
		{
			// 秒があったら
			stringBuilder.Append(span.Seconds.ToString());
			stringBuilder.Append(clsCommonDefine.STRING_SEC);
		}

		return stringBuilder.ToString();
	}

	/**
	 * 背景データのセットアップを行います.
	 */
	public void SetupData(BGParam.eID id)
	{
		// A background has no production or build time, so its type text is fixed, both outputs
		// show dashes and both time rows are hidden.
		BGParam.Element element = BGParam.Get(id);
		
		// 施設名.
		m_TextBuildingName.text = element.m_Name;
		// 分類.
		m_TextBuildingType.text = "背景";
		// テキスト.
		m_TextExplain.text = element.m_Explanation;
		// 米の生産量.
		m_TextRiceNum.text = "---";
		// お金の生産量.
		m_TextMoneyNum.text = "---";
		
		// 施設イメージ.
		SetTextureToSprite(m_AtrasCommon, element.m_IconName);
		// Backgrounds use a fixed size level of 4 and a fixed 128x96 base instead of the building
		// size table.
		Vector4 clippedGeo = BuildingUtil.CalcClippedGeometry(4, m_AtrasCommon.GetSprite(element.m_Name));
		// 施設のサイズは、使用する素材流用でMAX.
		Vector2 size = new Vector2(128f, 96.0f);
		size.x *= clippedGeo.z;
		size.y *= clippedGeo.w;
		m_SpriteBuilding.transform.localScale = size;
		m_SpriteBuildingShadow.transform.localScale = size;
		
		// 施設.
		m_ProductTimeObject.SetActive(false);
		m_BuildingTimeObject.SetActive(false);
	}

	/**
	 * 演出データのセットアップを行います.
	 */
	public void SetupData(CastleEffectParam.eID id)
	{
		// Effects are laid out exactly like backgrounds: fixed type text, dashes for outputs, a
		// fixed 128x96 base and hidden time rows.
		CastleEffectParam.Element element = CastleEffectParam.Get(id);
		
		// 施設名.
		m_TextBuildingName.text = element.m_Name;
		// 分類.
		m_TextBuildingType.text = "演出";
		// テキスト.
		m_TextExplain.text = element.m_Explanation;
		// 米の生産量.
		m_TextRiceNum.text = "---";
		// お金の生産量.
		m_TextMoneyNum.text = "---";
		
		// 施設イメージ.
		SetTextureToSprite(m_AtrasCommon, element.m_IconName);
		Vector4 clippedGeo = BuildingUtil.CalcClippedGeometry(4, m_AtrasCommon.GetSprite(element.m_Name));
		// 施設のサイズは、使用する素材流用でMAX.
		Vector2 size = new Vector2(128f, 96.0f);
		size.x *= clippedGeo.z;
		size.y *= clippedGeo.w;
		m_SpriteBuilding.transform.localScale = size;
		m_SpriteBuildingShadow.transform.localScale = size;
		
		// 施設.
		m_ProductTimeObject.SetActive(false);
		m_BuildingTimeObject.SetActive(false);
	}
	
	/**
	 * スプライトの設定を行います.
	 */
	private void SetTextureToSprite(UIAtlas atlas, string name)
	{
		// The image and its shadow always get the same atlas and sprite name, so the shadow
		// matches whatever is displayed.
		m_SpriteBuilding.atlas = atlas;
		m_SpriteBuilding.spriteName = name;
		
		// 影にも同様の設定
		m_SpriteBuildingShadow.atlas = atlas;
		m_SpriteBuildingShadow.spriteName = name;
	}

	/**
	 * Atlasを設定.
	 */
	public void SetAtrasCommon(UIAtlas atras)
	{
		// Must be called before the background or effect overloads of SetupData, since both read
		// this atlas.
		m_AtrasCommon = atras;
	}

	//============================================================
	public enum eAnswerState
	{
		eNone,												// 回答なし.
		eClose,												// 閉じる.
		eBuilding,											// 建設.
	}
}
