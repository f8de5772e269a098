/*
 * Shows a defeat banner for a battle unit. UpdateInfo fills in the side-prefixed player name and
 * the rarity-prefixed card name, and picks either the annihilation or the evacuation word pair.
 * The position tween's OnTweenEnd then turns drawing on. From there Update shrinks the two words
 * in, swaps in a white-material copy of the commander sprite and fades everything out. CopyAtlas
 * must run before the evacuation path can finish, because that path waits for the copied atlas.
 * m_stateCnt is a seconds counter shared by every phase and is reset to zero at each phase change.
 */
using UnityEngine;



public class BattleDeadAnime : AnimEffectBase
{
	private const float LABELSIZE_MIN = 128f;
	private const float LABELSIZE_MAX = 480f;

	private const float EAST_POS_OFFSET = 164f;
	private const float WEST_POS_OFFSET = -272f;

	/// <summary>
	/// Divides the shrink rates below; with the extra factor of 10, the first word loses 704 units
	/// of scale per second and the second loses 416.
	/// </summary>
	private const float REDUCE_TIME = 5.0f;

	private const int WORD_LEN = 2;

	public enum eState
	{
		Annihilation,
		Evacuattion,
		EndAlpha,
		idle,
	}

	public UISprite[]	m_Busho;
	public UISprite		m_frame;
	/// <summary>
	/// Each pair is animated one label at a time: index 1 appears only once index 0 has shrunk to
	/// 198.4.
	/// </summary>
	public UILabel[]	m_Evacuattion = new UILabel[WORD_LEN];
	public UILabel[]	m_Annihilation =  new UILabel[WORD_LEN];
	public UILabel		m_PlayerName;
	public UILabel		m_CardName;
	public TweenPosition m_tweenpos;
	public Material		m_WhiteMaterial;
	private UITweener	m_tweener;


	private bool		m_isLoading;
	private bool		m_startProc;

	private float		m_stateCnt;
	private float		m_WORD2StartCnt;
	private float		m_velocity;
	/// <summary>
	/// Local x offset at which the labels currently sit relative to their original positions; Init
	/// leaves it alone so SetOffsetPos keeps measuring from the originals.
	/// </summary>
	private float		m_offsetX;

	/// <summary>
	/// 0xFFFFFFFF marks that no atlas copy is held; CopyAtlas replaces it, and the fade-out end
	/// destroys only a handle other than this one.
	/// </summary>
	private uint		m_WAtlasHandle;
	/// <summary>
	/// Set by CopyAtlas and cleared once the evacuation ending has used the copy.
	/// </summary>
	private bool		m_bWLoadTexture;

	private eState		m_state;


	public bool disp { get; private set; }
	/// <summary>
	/// Reads m_tweener, which is assigned in Init, so this needs UpdateInfo to have run.
	/// </summary>
	public bool tweening { get{ return m_tweener.enabled;} }
	public eState state { get { return m_state; } }

	/// <summary>
	/// Resets the counters and flags and hides every part, leaving the phase idle until UpdateInfo
	/// picks one.
	/// </summary>
	private void Init()
	{
		disp		= false;
		m_tweener	= m_tweenpos;
		m_isLoading	= false;
		m_startProc	= false;
		m_stateCnt	= 0f;
		m_WORD2StartCnt = 0f;
		m_velocity	= 0f;
		m_state		= eState.idle;

		m_WAtlasHandle = 0xFFFFFFFF;
		m_bWLoadTexture = false;

		m_Busho[0].gameObject.SetActive(false);
		m_Busho[1].gameObject.SetActive(false);
		m_frame.gameObject.SetActive(false);
		m_PlayerName.gameObject.SetActive(false);
		m_CardName.gameObject.SetActive(false);
		for ( int i = 0; i < WORD_LEN; i++ )
		{
			m_Evacuattion[i].gameObject.SetActive(false);
			m_Annihilation[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Always returns true; an unknown corps or rarity value simply leaves that prefix off, so the
	/// text starts straight with the user or card name.
	/// </summary>
	public bool UpdateInfo(BattleUnit unit, CardParam.eID id, bool isAnnihilation )
	{
		Init();
		CardParam.Element cardElement = CardParam.Get( id );

		m_PlayerName.text = string.Empty;
		switch (unit.corps)
		{
		// SetOffsetPos places the labels at the side's offset from their original positions.
		case BattleUtil.eCorps.East: m_PlayerName.text += "東軍 "; m_tweenpos.to = new Vector2(EAST_POS_OFFSET, -280 ); SetOffsetPos( EAST_POS_OFFSET ); break;
		case BattleUtil.eCorps.West: m_PlayerName.text += "西軍 "; m_tweenpos.to = new Vector2(WEST_POS_OFFSET, -280 ); SetOffsetPos( WEST_POS_OFFSET ); break;
		}



		m_PlayerName.text += unit.userName;


		m_CardName.text = string.Empty;
		switch( cardElement.m_Rarity )
		{
		case 0:	m_CardName.text += "N ";	break;
		case 1: m_CardName.text += "HN ";	break;
		case 2: m_CardName.text += "R ";	break;
		case 3: m_CardName.text += "HR ";	break;
		case 4: m_CardName.text += "SR ";	break;
		case 5: m_CardName.text += "SSR ";	break;
		}
		m_CardName.text += cardElement.m_Name;



		// The chosen phase only starts animating once disp turns on, which happens when the
		// forward position tween ends.
		if( isAnnihilation )
			m_state = eState.Annihilation;
		else
			m_state = eState.Evacuattion;

		m_isLoading = true;
		return true;
	}

	/// <summary>
	/// Turns the requested side offset into a delta from the current one so repeated calls do not
	/// stack. Starting at 0, East moves the labels +164 and stores 164; a later West call moves
	/// them -436 and stores -272. The card name and commander sprites are not moved.
	/// </summary>
	private void SetOffsetPos( float x_offset )
	{
		x_offset -= m_offsetX;
		m_offsetX += x_offset;
		m_frame.transform.localPosition = new Vector2( m_frame.transform.localPosition.x + x_offset, m_frame.transform.localPosition.y );
		m_PlayerName.transform.localPosition = new Vector2( m_PlayerName.transform.localPosition.x + x_offset, m_PlayerName.transform.localPosition.y);

		for( int i = 0; i < WORD_LEN; ++i )
		{
			m_Evacuattion[i].transform.localPosition = new Vector2( m_Evacuattion[i].transform.localPosition.x + x_offset, m_Evacuattion[i].transform.localPosition.y );
			m_Annihilation[i].transform.localPosition = new Vector2( m_Annihilation[i].transform.localPosition.x + x_offset, m_Annihilation[i].transform.localPosition.y );
		}
	}

	void Update()
	{
		// disp is set only by OnTweenEnd, so nothing advances until the position tween has
		// finished playing forward.
		if( !disp ) return;

		// 文字アニメ(縮小)呼び出し
		if( !m_startProc )
		{
			m_stateCnt = 0.0f;
			m_frame.gameObject.SetActive( true );
			m_PlayerName.gameObject.SetActive( true );

			// First frame after showing: only word 0 of the chosen pair is shown, at full size;
			// word 1 waits for AnnihilationProc or EvacuattionProc.
			switch( m_state )
			{
			case eState.Annihilation:
				m_Annihilation[0].gameObject.SetActive( true );
				m_Annihilation[0].transform.localScale = new Vector2( LABELSIZE_MAX, LABELSIZE_MAX );
				break;

			case eState.Evacuattion:
				m_Evacuattion[0].gameObject.SetActive( true );
				m_Evacuattion[0].transform.localScale = new Vector2( LABELSIZE_MAX, LABELSIZE_MAX );
				break;
			}

			m_startProc = true;
		}

		switch( m_state )
		{
		case eState.Annihilation:
			AnnihilationProc();
			break;

		case eState.Evacuattion:
			EvacuattionProc();
			break;

		case eState.EndAlpha:
			float labelAlpha;
			float BushoAlpha;
			// The labels fade over a third of a second: at m_stateCnt 0.2, labelAlpha is 0.4, and
			// from about 0.334 it stays at 0.
			labelAlpha = 1f - (m_stateCnt * 3.0f);
			if( labelAlpha <= 0f )
				labelAlpha = 0f;
			SetAlphaToChidren( labelAlpha );

			// Up to 0.34 s, the first sprite fades toward a 0.45 floor while the white copy rises
			// as its complement. After that, the first sprite darkens and fades together (colour
			// and alpha go from 0.5 to 0 at about 0.965 s), and the copy fades to 0 at about 0.673
			// s.
			if( m_stateCnt < (0.34f) )
			{
				m_Busho[0].alpha = labelAlpha * 1.5f;
				if( m_Busho[0].alpha < 0.45f )
					m_Busho[0].alpha = 0.45f;

				m_Busho[1].alpha = 1f - (labelAlpha * 1.5f);
				if( m_Busho[1].alpha > 1f )
					m_Busho[1].alpha = 1f;
			}
			else
			{
				BushoAlpha = 0.5f - ((m_stateCnt - 0.34f) * 4f / 5f);
				if( BushoAlpha < 0f )
					BushoAlpha = 0f;
				m_Busho[0].color = new Color(BushoAlpha, BushoAlpha, BushoAlpha, BushoAlpha);


				m_Busho[1].alpha = 1f - ((m_stateCnt - 0.34f) *3f);
				if( m_Busho[1].alpha < 0f )
					m_Busho[1].alpha = 0f;
			}

			// After 1.5 s restores alpha to 1 and the silhouette's colour for the next showing,
			// hides everything and frees the copied atlas.
			if( m_stateCnt > 1.5f )
			{
				m_stateCnt = 0f;
				SetAlphaToChidren( 1f );
				m_Busho[0].color = Color.white;
				m_Busho[0].gameObject.SetActive( false );
				m_Busho[1].gameObject.SetActive( false );
				m_frame.gameObject.SetActive( false );
				m_PlayerName.gameObject.SetActive( false );
				m_CardName.gameObject.SetActive( false );
				for ( int i = 0; i < WORD_LEN; i++ )
				{
					m_Evacuattion[i].gameObject.SetActive(false);
					m_Annihilation[i].gameObject.SetActive(false);
				}
				if( m_WAtlasHandle != 0xFFFFFFFF )
				{
					DynamicAssetMaker.Instance.DestroyAsset(m_WAtlasHandle);
				}
				m_state = eState.idle;
			}

			break;

		}

		// Added after the phase logic, so a phase change that reset the counter to 0 still begins
		// the next frame at one frame's time.
		m_stateCnt += Time.deltaTime;
	}

	/// <summary>
	/// Frame step for the annihilation phase. Word 0 starts at 480 and after 0.1 s follows 480 -
	/// 704 t. It passes 198.4 at t = 0.4, which shows word 1 at 336, and clamps at 128 at t = 0.5.
	/// Word 1 follows 336 - 416 (t - start) and reaches 128 half a second after it appears.
	/// </summary>
	private void AnnihilationProc()
	{
		// Rebuilt each frame; a word counts as finished on the frame it clamps and on every later
		// frame, because its scale is then no longer above LABELSIZE_MIN.
		bool[]	isFinish = {false,false};
		float	size =0;

		if( m_stateCnt > (0.1f) )
		{
			if( m_Annihilation[0].transform.localScale.x > LABELSIZE_MIN )
			{
				size = LABELSIZE_MAX - ((352f / REDUCE_TIME) * m_stateCnt * 10);

				if( size <= LABELSIZE_MIN )
				{
					size = LABELSIZE_MIN;
					isFinish[0] = true;
				}
				m_Annihilation[0].transform.localScale = new Vector2(size, size);
				if( size <= 198.4f && !m_Annihilation[1].gameObject.activeSelf )
				{
					m_Annihilation[1].gameObject.SetActive( true );
					m_Annihilation[1].transform.localScale = new Vector2( 336f, 336f);
					m_WORD2StartCnt = m_stateCnt;
				}
			}
			else
				isFinish[0] = true;
		}

		if( m_Annihilation[1].gameObject.activeSelf )
		{
			if( m_Annihilation[1].transform.localScale.x > LABELSIZE_MIN )
			{
				size = 336 - ((208f / REDUCE_TIME) * (m_stateCnt - m_WORD2StartCnt) * 10);

				if( size <= LABELSIZE_MIN )
				{
					size = LABELSIZE_MIN;
					isFinish[1] = true;
				}
				m_Annihilation[1].transform.localScale = new Vector2(size, size);
			}
			else
				isFinish[1] = true;
		}

		// Both words are done by about 0.9 s, so waiting for 2.5 s holds the finished banner on
		// screen. The sprite copy then goes in at alpha 0 and depth 80, ready for EndAlpha to fade
		// it up.
		if( isFinish[0] && isFinish[1] && m_stateCnt > (2.5f) )
		{
			// アニメーション終了
			m_Busho[1].atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_WAtlasHandle)[0];
			m_Busho[1].spriteName = CommanderDetailController.Instance.GetFileName();
			// Keeps the copy's texture but draws it through m_WhiteMaterial.
			m_WhiteMaterial.mainTexture = m_Busho[1].atlas.spriteMaterial.mainTexture;
			m_Busho[1].atlas.spriteMaterial = m_WhiteMaterial;
			m_Busho[1].depth = 80;
			m_Busho[1].alpha = 0;
			m_Busho[1].gameObject.SetActive( true );
			m_stateCnt = 0f;
			m_state = eState.EndAlpha;

		}
	}

	/// <summary>
	/// Same timing as AnnihilationProc, applied to the evacuation words, except the ending also
	/// waits for m_bWLoadTexture, so the phase stays here until CopyAtlas has been called.
	/// </summary>
	private void EvacuattionProc()
	{
		bool[]	isFinish = {false,false};
		float	size =0;

		if( m_stateCnt > (0.1f) )
		{
			if( m_Evacuattion[0].transform.localScale.x > LABELSIZE_MIN )
			{
				size = LABELSIZE_MAX - ((352f / REDUCE_TIME) * m_stateCnt * 10);

				if( size <= LABELSIZE_MIN )
				{
					size = LABELSIZE_MIN;
					isFinish[0] = true;
				}
				m_Evacuattion[0].transform.localScale = new Vector2(size, size);
				if( size <= 198.4f && !m_Evacuattion[1].gameObject.activeSelf )
				{
					m_Evacuattion[1].gameObject.SetActive( true );
					m_Evacuattion[1].transform.localScale = new Vector2( 336f, 336f);
					m_WORD2StartCnt = m_stateCnt;
				}
			}
			else
				isFinish[0] = true;
		}

		if( m_Evacuattion[1].gameObject.activeSelf )
		{
			if( m_Evacuattion[1].transform.localScale.x > LABELSIZE_MIN )
			{
				size = 336 - ((208f / REDUCE_TIME) * (m_stateCnt - m_WORD2StartCnt) * 10);

				if( size <= LABELSIZE_MIN )
				{
					size = LABELSIZE_MIN;
					isFinish[1] = true;
				}
				m_Evacuattion[1].transform.localScale = new Vector2(size, size);
			}
			else
				isFinish[1] = true;
		}

		if( isFinish[0] && isFinish[1] && m_stateCnt > (2.5f) )
		{
			// アニメーション終了
			if( m_bWLoadTexture )
			{
				m_Busho[1].atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_WAtlasHandle)[0];
				m_Busho[1].spriteName = CommanderDetailController.Instance.GetFileName();
				m_WhiteMaterial.mainTexture = m_Busho[1].atlas.spriteMaterial.mainTexture;
				m_Busho[1].atlas.spriteMaterial = m_WhiteMaterial;
				m_Busho[1].depth = 80;
				m_Busho[1].alpha = 0;
				m_Busho[1].gameObject.SetActive( true );
				m_bWLoadTexture = false;
				m_stateCnt = 0f;
				m_state = eState.EndAlpha;
			}
		}
	}


	/// <summary>
	/// Copies the atlas held by CommanderDetailController with the ZOff shader; either ending uses
	/// the handle, and it is released when EndAlpha finishes.
	/// </summary>
	public void CopyAtlas()
	{
		//shadermaker ZOff
		m_WAtlasHandle = DynamicAssetMaker.Instance.AtlasCopy( CommanderDetailController.Instance.GetAtlasHandle(), clsCommonDefine.eRenderOrder.TitleTexHeight, AtlasDynamicMaker.eShader.ZOff );
		m_bWLoadTexture = true;
	}

	/// <summary>
	/// Only active word labels get the alpha, so the unused word pair keeps its own value.
	/// </summary>
	private void SetAlphaToChidren( float alpha )
	{
		m_frame.alpha = alpha;
		m_PlayerName.alpha = alpha;
		m_CardName.alpha = alpha;
		for( int i = 0;  i < WORD_LEN; i++ )
		{
			if( m_Evacuattion[i].gameObject.activeSelf )
				m_Evacuattion[i].alpha = alpha;

			if( m_Annihilation[i].gameObject.activeSelf )
				m_Annihilation[i].alpha = alpha;
		}
	}

	/// <summary>
	/// Playing forward turns drawing on and playing in reverse turns it off, which gates Update.
	/// </summary>
	void OnTweenEnd(UITweener tween)
	{
		if( tween.direction == AnimationOrTween.Direction.Forward )
		{
			disp = true;
		}
		else
		{
			disp = false;
		}
	}

	/// <summary>
	/// Plays this object's tween forward through BattleMainManager; the tween's end reaches
	/// OnTweenEnd and sets disp.
	/// </summary>
	private void Open()
	{
		BattleMainManager.PlayTween( gameObject, true, 105 );
	}
}
