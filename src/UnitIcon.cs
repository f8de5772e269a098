/*
 * Drives one unit icon made of optional labels and sprites. Set(CardData) stores the data and
 * delegates to the id-based Set, which looks up CardParam and fills in the character, job, SP,
 * level, rarity, rare effect and frame. It also enables the collider so the icon can be tapped.
 * SetBuildingIcon shows a building sprite instead, and Empty shows only the blank placeholder and
 * disables the collider. These three methods null-check each widget, so a prefab may leave any of
 * them unassigned.
 */
using UnityEngine;

/// <summary>
/// ユニットアイコンコントロール.
/// </summary>
public class UnitIcon : MonoBehaviour
{
	//-----------------------------------------
	public UILabel m_labelLv;			// レベル
	public UILabel m_labelRarity;		// レアリティ
	public UISprite m_spriteFrame;		// フレーム
	public UISprite m_spriteBlank;		// 空欄(カード無し)
	public UISprite m_spriteBG;			// 背景
	public UISprite m_spriteChara;		// キャラ画像
	public UISprite m_spriteJobIcon;	// 兵科アイコン
	public UISprite m_spriteSPIcon;		// SPアイコン
	public UISprite m_spriteRareEffect;	// レアエフェクト
	//-----------------------------------------

	private CardData	m_cardData = new CardData();


	private UIAtlas[]	m_atlasArray;		// スプライト無効化用にアトラスを格納しておく.


	void Update()
	{
	}


	/// <summary>
	/// 該当ユニットをセットを行います。
	/// </summary>
	/// <param name="data">Data.</param>

	public void Set( CardData data )
	{
		// 既存
		m_cardData = data;

		//パラメータセットはLVの値に依存する為.
		//ここでセットを行う.
		Set( data.cardID, data.lv, false, 0 );

	}

	// 建物のアイコンを設定
	public void SetBuildingIcon(string spriteName)
	{
		// カード無し設定
		if( m_labelLv != null )
		{
			m_labelLv.gameObject.SetActive(false);
		}

		if( m_labelRarity != null )
		{
			m_labelRarity.gameObject.SetActive(false);
		}

		if( m_spriteFrame != null )
		{
			// The frame always uses the eLancer job frame with the break flag false, whatever the
			// building.
			m_spriteFrame.gameObject.SetActive(true);

			// フレームは建物用の歩兵を使う
			m_spriteFrame.spriteName = CardUtil.CreateCardIconFrameTextureName(CardParam.eJobType.eLancer, false);
			
		}

		if( m_spriteBlank != null )
		{
			m_spriteBlank.gameObject.SetActive(false);
		}

		if( m_spriteBG != null )
		{
			m_spriteBG.gameObject.SetActive(true);
		}

		if( m_spriteChara != null )
		{
			m_spriteChara.gameObject.SetActive( true );
			// The atlas comes from the battle manager's player list window rather than from
			// SmallIconLoader, which Set uses for cards.
			m_spriteChara.atlas = BattleMainManager.Instance.m_playerListWindow.m_BuildingIcon;
			m_spriteChara.spriteName = spriteName;
		}

		if( m_spriteJobIcon != null )
		{
			m_spriteJobIcon.gameObject.SetActive(false);
		}

		if( m_spriteSPIcon != null )
		{
			m_spriteSPIcon.gameObject.SetActive(false);
		}
		
		if( m_spriteRareEffect != null )
		{
			m_spriteRareEffect.gameObject.SetActive(false);
		}

		if( gameObject.collider != null )
		{
			gameObject.collider.enabled = true;
		}
	}

	/// <summary>
	/// Set the specified cardID, level, dispSpIcon and breakcnt.
	/// </summary>
	/// <param name="cardID">Card identifier.</param>
	/// <param name="level">Lv.</param>
	/// <param name="dispSpIcon">If set to <c>true</c> dispSpIcon.</param>
	/// <param name="breakcnt">Break count.</param>
	public void Set( CardParam.eID cardID, int level, bool dispSpIcon = false, int breakcnt = 0)
	{
		CardParam.eID	id			= cardID;
		CardParam.Element param		= CardParam.Get( id );

		// Returns without touching any widget when CardParam has no entry, so the icon keeps
		// whatever it showed before.
		if (param == null) 
		{
			return;
		}

		//パラメータセットの実行
		if( id != CardParam.eID.eInvalid )
		{
			// 別なカードをセットするときCardData更新.
			if(m_cardData.cardID != cardID){
				// CardData is rebuilt only when the id changes. Set(CardData) assigns m_cardData
				// first, so its cardID already matches and the caller's object is kept.
				m_cardData = new CardData();
				m_cardData.SetParameterByLevel( cardID, level , breakcnt );
			}
			//----------------------

			// キャラ.
			if( m_spriteChara != null )
			{
				m_spriteChara.gameObject.SetActive( true );
				m_spriteChara.atlas = SmallIconLoader.GetInstance().GetIcon( cardID );
				m_spriteChara.spriteName = CardUtil.CreateCardIconTextureName( param.m_IconTextureID );
			}

			// 兵科.
			if( m_spriteJobIcon != null )
			{
				// With an eInvalid job type the job icon's active state is left as it was.
				if( param.m_JobType != CardParam.eJobType.eInvalid )
				{
					m_spriteJobIcon.gameObject.SetActive( true );
					m_spriteJobIcon.spriteName = UnitUtil.JOB_ICON_NAME[ (int)param.m_JobType ];
				}
			}

			// SP.
			if( m_spriteSPIcon != null )
			{
				bool	isSP = false;
				if( BattleMainManager.Instance != null )
				{
					// The SP list comes from BattleMainManager when a battle instance exists,
					// otherwise from GlobalData. The icon shows only when dispSpIcon is true and
					// the id is in that list.
					isSP = ( ( dispSpIcon == true ) && ( BattleMainManager.Instance.SPBushoList.Contains( id ) == true ) );
				}
				else
				{
					isSP = ( ( dispSpIcon == true ) && ( GlobalData.GetInstance().m_SPBushoList.Contains( id ) == true ) );
				}
				m_spriteSPIcon.gameObject.SetActive( isSP );
			}

			// レベル.
			if( m_labelLv != null )
			{
				m_labelLv.gameObject.SetActive(true);
				// For example, level 15 displays "Lv.15".
				m_labelLv.text = "Lv." + level;
			}
			// レアリティ.
			if( m_labelRarity != null )
			{
				m_labelRarity.gameObject.SetActive(true);
				// m_Rarity is used directly as the index into RARITY_NAME.
				m_labelRarity.text = CardUtil.RARITY_NAME[ param.m_Rarity ];
			}

			// 背景
			if( m_spriteBG != null )
			{
				m_spriteBG.gameObject.SetActive(true);
			}

			if( m_spriteChara != null )
			{
				m_spriteChara.gameObject.SetActive(true);
			}

			// 仮表示が居たら消す.
			if( m_spriteBlank != null )
			{
				m_spriteBlank.gameObject.SetActive(false);
			}

			// レアエフェクト
			if( m_spriteRareEffect != null )
			{
				string spriteName = CardUtil.CreateIconRareEffectTextureName( param.m_Rarity );
				// A null name hides the effect sprite, so a rarity that has no effect name shows
				// none.
				if( spriteName == null )
				{
					m_spriteRareEffect.gameObject.SetActive( false );
				}
				else
				{
					m_spriteRareEffect.gameObject.SetActive( true );
					m_spriteRareEffect.spriteName = spriteName;
				}
			}

			// フレーム
			if( m_spriteFrame != null )
			{
				m_spriteFrame.gameObject.SetActive(true);
				// The second argument is true for any breakcnt of 1 or more. For example, the
				// default breakcnt 0 passes false.
				m_spriteFrame.spriteName = CardUtil.CreateCardIconFrameTextureName( param.m_JobType, ( breakcnt > 0 ) );
			}

			// 入力介する設定
			if( gameObject.collider != null )
			{
				gameObject.collider.enabled = true;
			}
		}
		else
		{
			// This branch hides and shows the same widgets as Empty and also turns the collider
			// off, but it leaves m_cardData unchanged.
			if( m_spriteChara != null )
			{
				m_spriteChara.gameObject.SetActive(false);
			}
			if( m_spriteSPIcon != null )
			{
				m_spriteSPIcon.gameObject.SetActive( false );
			}

			// カード無し設定
			if( m_labelLv != null )
			{
				m_labelLv.gameObject.SetActive(false);
			}
			if( m_labelRarity != null )
			{
				m_labelRarity.gameObject.SetActive(false);
			}
			if( m_spriteFrame != null )
			{
				m_spriteFrame.gameObject.SetActive(false);
			}
			if( m_spriteBG != null )
			{
				m_spriteBG.gameObject.SetActive(false);
			}
			if( m_spriteJobIcon != null )
			{
				m_spriteJobIcon.gameObject.SetActive(false);
			}
			if( m_spriteBlank != null )
			{
				m_spriteBlank.gameObject.SetActive(true);
			}
			if( m_spriteRareEffect != null )
			{
				m_spriteRareEffect.gameObject.SetActive(false);
			}

			// タップしない設定
			if( gameObject.collider != null )
			{
				gameObject.collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// Empty this instance.
	/// </summary>
	public void Empty()
	{
		// カード無し設定
		if( m_labelLv != null )
		{
			m_labelLv.gameObject.SetActive(false);
		}
		
		if( m_labelRarity != null )
		{
			m_labelRarity.gameObject.SetActive(false);
		}
		
		if( m_spriteFrame != null )
		{
			m_spriteFrame.gameObject.SetActive(false);
		}
		
		if( m_spriteBlank != null )
		{
			m_spriteBlank.gameObject.SetActive(true);
		}
		
		if( m_spriteBG != null )
		{
			m_spriteBG.gameObject.SetActive(false);
		}
		
		if( m_spriteChara != null )
		{
			m_spriteChara.gameObject.SetActive(false);
		}
		
		if( m_spriteJobIcon != null )
		{
			m_spriteJobIcon.gameObject.SetActive(false);
		}

		if( m_spriteSPIcon != null )
		{
			m_spriteSPIcon.gameObject.SetActive(false);
		}
		
		if( m_spriteRareEffect != null )
		{
			m_spriteRareEffect.gameObject.SetActive(false);
		}
		
		if( gameObject.collider != null )
		{
			gameObject.collider.enabled = false;
		}
	}

	/// <summary>
	/// アトラスを格納する.
	/// </summary>
	public void SetAtlasArray(UIAtlas[] atlas)
	{
		m_atlasArray = atlas;
	}
	// -------------------------------------------
	// Property
	// ------------------------------------------
	public bool isEmpty
	{
		get
		{
			// Checks the sprite's GameObject active flag, which Set and Empty toggle; it also throws if
			// m_spriteChara is unassigned.
			return !m_spriteChara.gameObject.activeSelf;
		}
	}


	public CardData cardData {
		get {
			// Returns the stored reference, which is either the object passed to Set(CardData) or
			// one built by the id-based Set.
			return m_cardData;
		}
	}

	// -------------------------------------------
}
