using UnityEngine;

/// <summary>
/// Power-up direction of the card enhance screen (CardEnpowerManager.m_Anim). The manager hands
/// over the material cards and the result flags when the server answers, then the base card's
/// portrait once it is loaded, and calls Play. The clip "00" runs with the portrait and the
/// material icons; when it has passed its length the banner (CardEnpowerAnimUIObject) shows the
/// fever / limit-break text, and the direction ends when the banner's tweens are done.
/// </summary>
public class CardEnpowerAnimManager : MonoBehaviour
{
	private enum eState
	{
		eIdle,
		eAnim,
		eBanner,
	}

	public Renderer					m_RendererLargeChara = null;		//立ち絵
	public UnitEditIconListButtonController[]
									m_MaterialIconArray = null;			//素材アイコン
	public CardEnpowerAnimUIObject	m_UIObject = null;					//強化成功の文字

	private Animation		m_ThisAnimation = null;
	private AnimationState	m_AnimStat = null;
	private eState			m_State = eState.eIdle;

	private CardData[]		m_MaterialCardDataArray = null;
	private bool			m_bFever = false;
	private bool			m_bLimitBreak = false;

	private bool			m_bSetup = false;

	void Start()
	{
		Setup();
	}

	private void Setup()
	{
		if( m_bSetup )	return;
		m_bSetup = true;

		m_ThisAnimation = GetComponentInChildren<Animation>();

		if( m_MaterialIconArray != null )
		{
			foreach( UnitEditIconListButtonController icon in m_MaterialIconArray )
			{
				icon.Setup();
				icon.SetDisp( false );
			}
		}
		m_UIObject.Setup();

		// Hidden until Play.
		if( m_State == eState.eIdle )
		{
			gameObject.SetActive( false );
		}
	}

	void Update()
	{
		switch( m_State )
		{
		case eState.eAnim:
			// With no clip the banner follows at once.
			if( m_AnimStat == null || m_AnimStat.time > m_AnimStat.length )
			{
				m_UIObject.Prepare( m_bFever, m_bLimitBreak );
				m_UIObject.PlayTween();
				m_State = eState.eBanner;
			}
			break;

		case eState.eBanner:
			if( !m_UIObject.IsPlayTween() )
			{
				m_UIObject.End();
				SetMaterialDisp( false );
				m_State = eState.eIdle;
				gameObject.SetActive( false );
			}
			break;
		}
	}

	/// <summary>立ち絵（読み込んだアトラスの一枚目）を設定</summary>
	public void SetLargeChara( UIAtlas atlas )
	{
		if( atlas != null )
		{
			m_RendererLargeChara.material.mainTexture = atlas.texture;
		}
	}

	/// <summary>
	/// 素材のカードを設定. The array is copied: the manager clears its own slots right after.
	/// </summary>
	public void SetMaterialArray( CardData[] array )
	{
		m_MaterialCardDataArray = ( array != null ) ? (CardData[])array.Clone() : null;
	}

	public void SetFeverFlg( bool flg )
	{
		m_bFever = flg;
	}

	public void SetLimitBreakFlg( bool flg )
	{
		m_bLimitBreak = flg;
	}

	public void Play()
	{
		m_State = eState.eAnim;
		gameObject.SetActive( true );
		Setup();

		SetMaterialDisp( true );

		m_AnimStat = null;
		if( m_ThisAnimation != null )
		{
			m_AnimStat = Helper.InterpolateAnimation( m_ThisAnimation, "00", 1f, WrapMode.ClampForever );
			if( m_AnimStat != null )
			{
				m_AnimStat.time = 0f;
				m_AnimStat.speed = 1f;
			}
		}
	}

	public bool IsPlaying()
	{
		return m_State != eState.eIdle;
	}

	/// <summary>タイトルへ戻る際の消去処理</summary>
	public void DestructForReturnTitle()
	{
		if( gameObject != null )
		{
			Destroy( gameObject );
		}
	}

	private void SetMaterialDisp( bool flg )
	{
		if( m_MaterialIconArray == null )	return;

		for( int i = 0; i < m_MaterialIconArray.Length; i++ )
		{
			CardData data = ( flg && m_MaterialCardDataArray != null && i < m_MaterialCardDataArray.Length ) ? m_MaterialCardDataArray[ i ] : null;
			if( data != null )
			{
				m_MaterialIconArray[ i ].UpdateData( data );
				m_MaterialIconArray[ i ].SetDisp( true );
			}
			else
			{
				m_MaterialIconArray[ i ].SetDisp( false );
			}
		}
	}
}
