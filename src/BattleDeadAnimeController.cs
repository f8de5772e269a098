/*
 * Plays the retreat announcement for a unit. UpdateInfo starts loading the commander card image
 * and resets the root tweens. Update then walks through Loading, Update, DispScroll and EndAlpha:
 * it shows the panel, runs a three-part scroll message, hides the panel and finally raises
 * killRequest. Deactivate undoes the scroll text changes and frees the loaded atlas.
 */
using UnityEngine;


/// <summary>
/// バトル 撤退アニメーション
/// </summary>
public class BattleDeadAnimeController : AnimEffectBase
{
	public UISprite		m_BushoSprite;
	public GameObject	m_root;
	private UIPanel		m_panel = null;

	public enum eState
	{
		Loading,
		Update,
		DispScroll,
		EndAlpha,
		idle
	}


	private BattleUnit				m_unit;
	/// <summary>
	/// Counts Update calls, not seconds, during DispScroll.
	/// </summary>
	private int						m_stateCnt;
	private ABVersionParam.Element	m_TextureData;
	/// <summary>
	/// 0 means no atlas has been created yet, so UpdateInfo creates one only on the first call.
	/// </summary>
	private uint					m_ABHandle;
	private bool					m_bLoadTexture;


	private eState		m_State;
	public eState state {get {	return m_State;	}}

	/// <summary>
	/// Always returns true. The fade-in lasts 0.5 s with a bouncing scale from 1.1; Update changes
	/// these tweens again for the fade-out.
	/// </summary>
	public bool UpdateInfo(BattleUnit unit, CardParam.eID id, bool isAnnihilation )
	{
		m_unit = unit;
		CardParam.Element cardElement = CardParam.Get( id );			// カードパラメータ
		m_TextureData = ABVersionParam.Get( cardElement.m_CardTextureID );


		// 武将画像
		if( m_ABHandle == 0 )
		{
			m_ABHandle = DynamicAssetMaker.Instance.CreateAtlas(m_TextureData.m_FolderName + m_TextureData.m_FileName, m_TextureData.m_Version, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.BuildingUILow, 512, 512, 0, AtlasDynamicMaker.eShader.ZOff );
			m_bLoadTexture = true;
		}

		m_panel = m_root.GetComponent<UIPanel>();
		m_panel.alpha = 0;
		m_root.GetComponent<TweenAlpha>().duration = 0.5f;
		m_root.GetComponent<TweenScale>().duration = 0.5f;
		m_root.GetComponent<TweenScale>().method = UITweener.Method.BounceIn;
		m_root.GetComponent<TweenScale>().from = new Vector2( 1.1f, 1.1f );


		m_State = eState.Loading;

		return true;
	}

	void Update()
	{
		switch( m_State )
		{
		case eState.Loading:
			// If no new atlas was requested, the phase stays in Loading, since only this branch
			// moves it on.
			if( m_bLoadTexture )
			{
				// 武将画像 ローディング
				if( !DynamicAssetMaker.Instance.Sync(m_ABHandle) )
				{
					return;
				}

				UIAtlas[] atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_ABHandle);
				m_BushoSprite.atlas = atlas[0];
				// The sprite inside the atlas is named after the file with "0000" appended.
				m_BushoSprite.spriteName = m_TextureData.m_FileName+"0000";
				m_bLoadTexture = false;

				// 表示開始
				BattleMainManager.PlayTween(m_root, true, 121);
				m_State = eState.Update;
			}
			break;
		case eState.Update:
			// Waits for the fade-in to reach exactly full alpha and for any running scroll to
			// finish before reusing the shared scroll controller.
			if( m_panel.alpha == 1f && ScrollDirectionController.Instance.IsPlay() == false )
			{
				ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(false);

				string forwardText = string.Empty;
				// The side prefix is coloured with NGUI colour tags and followed by black for the
				// rest of the text.
				if (m_unit.corps == BattleUtil.eCorps.East){
					forwardText+= "[ff4c4c]東軍 [000000]";
				} else {
					forwardText+= "[4c80ff]西軍 [000000]";
				}
				// Against the CPU, enemy names get no honorific; every other name gets one.
				if( BattleEntryInfo.vsCPU && m_unit.corps != BattleMainManager.Instance.ownCorps ){
					forwardText+= m_unit.userName+" が";
				} else {
					forwardText+= m_unit.userName+"さん が";
				}

				ScrollDirectionController.Instance.SetForwardText( forwardText, -355f );
				ScrollDirectionController.Instance.SetMiddleText( "撤退", -190f, new Color[1]{ new Color(0.3f, 0.8f, 1f ) } );
				ScrollDirectionController.Instance.SetEndText( "しました！！", -15f);
				ScrollDirectionController.Instance.SetPos( new Vector3(0f, -144f, -12f) );
				// The _past arrays go in by ref next to the new layout, and Deactivate later
				// passes them back as the layout.
				ScrollDirectionController.Instance.SetTextPosition( ScrollDirectionTextPos, ref ScrollDirectionTextPos_past );
				ScrollDirectionController.Instance.SetTextSize( ScrollDirectionTextSize, ref ScrollDirectionTextSize_past );
				ScrollDirectionController.Instance.Begin(false, 200f, false, false );
				m_stateCnt = 0;
				SoundManager.Instance.PlaySe(42, 1f, 1f);
				m_State = eState.DispScroll;
			}
			break;

		case eState.DispScroll:

			m_stateCnt++;

			// At the 45th frame, a scroll that is still playing is unpaused. The phase ends at the
			// 75th frame or as soon as the scroll stops, whichever comes first.
			if( m_stateCnt == 45 && ScrollDirectionController.Instance.IsPlay() )
			{
				ScrollDirectionController.Instance.PauseOff();
			}

			if( 75 <= m_stateCnt ||
				ScrollDirectionController.Instance.IsPlay() == false )
			{
				m_stateCnt = 0;
				// Fade-out uses a shorter alpha tween and a linear scale from 0.9, played in
				// reverse.
				m_root.GetComponent<TweenAlpha>().duration = 0.25f;
				m_root.GetComponent<TweenScale>().duration = 0.5f;
				m_root.GetComponent<TweenScale>().method = UITweener.Method.Linear;
				m_root.GetComponent<TweenScale>().from = new Vector2( 0.9f, 0.9f );
				// 表示終了
				BattleMainManager.PlayTween(m_root, false, 121);
				m_State = eState.EndAlpha;
			}
			break;

		case eState.EndAlpha:
			// Like the fade-in check, this needs an exact match, here for alpha 0.
			if( m_panel.alpha == 0f )
			{
				killRequest = true;
				m_State = eState.idle;
			}
			break;
		}
	}


	/// <summary>
	/// Shows the scroll controller's sprite text again, empties the three text parts and restores
	/// the layout kept in the _past arrays; tmp is only a throwaway ref argument.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		m_BushoSprite.atlas = null;

		ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(true);
		ScrollDirectionController.Instance.SetForwardText( string.Empty, -355f );
		ScrollDirectionController.Instance.SetMiddleText( string.Empty, -190f, new Color[0] );
		ScrollDirectionController.Instance.SetEndText( string.Empty, -15f);
		Vector3[] tmp = new Vector3[4];
		ScrollDirectionController.Instance.SetTextPosition( ScrollDirectionTextPos_past, ref tmp );
		ScrollDirectionController.Instance.SetTextSize( ScrollDirectionTextSize_past, ref tmp );

		DynamicAssetMaker.Instance.DestroyAsset(m_ABHandle);
	}

	// スクロールテキスト
	private readonly Vector3[] ScrollDirectionTextPos =
	{
		new Vector3(0f, 0f, 0f),
		new Vector3(-345f, 12f, -1f),
		new Vector3(-205f, -28f, -1f),
		new Vector3(-20f, -24f, -1f)
	};
	/// <summary>
	/// Entry 0 is all zero. The x positions of entries 1 to 3 sit near the x passed with the
	/// forward, middle and end text, and the middle word is drawn largest, at 36.
	/// </summary>
	private readonly Vector3[] ScrollDirectionTextSize =
	{
		new Vector3(0f, 0f, 0f),
		new Vector3(24f, 24f,1f),
		new Vector3(36f, 36f,1f),
		new Vector3(24f, 24f,1f)
	};
	// 過去の情報
	private Vector3[] ScrollDirectionTextPos_past = new Vector3[4];
	/// <summary>
	/// Four entries each, matching the layout arrays they are passed with.
	/// </summary>
	private Vector3[] ScrollDirectionTextSize_past = new Vector3[4];


}
