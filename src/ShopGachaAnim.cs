/*
 * Drives a timed reveal effect from one Unity Animation clip. Each frame, Update reads the clip's
 * playback time and compares it with fixed frame/30-second thresholds to set the alpha, visibility
 * and UV scroll of many renderers. It also passes that time to a DirectionSEManager, which plays
 * the timed sounds. Start fixes the draw order and deactivates the object, so Play, Initialize or
 * PlayShort must run before anything shows, and each of them restarts the clip through Req. The
 * Set* methods configure textures and rarity beforehand. Near the clip's end a text tween starts,
 * and once that tween stops and 3 further seconds pass, End rewinds and hides everything.
 */
using UnityEngine;

public partial class ShopGachaAnim : MonoBehaviour
{
	/// <summary>
	/// Times are in seconds and are mostly written as a frame count over 30. 7.766667 is about
	/// 233/30.
	/// </summary>
	private const float BUSI00_HIDE_SEC			= 7.766667F;
	private const float CIRCLE_FADEIN_STARTSEC	= 197f / 30f;
	private const float CIRCLE_FADEIN_ENDSEC		= 201f / 30f;
	private const float CIRCLE_FADEOUT_STARTSEC	= 208f / 30f;
	private const float CIRCLE_FADEOUT_ENDSEC	= 212f / 30f;
	private const float CORE_FADEIN_STARTSEC		= 180f / 30f;
	private const float CORE_FADEIN_ENDSEC		= 184f / 30f;
	private const float CORE_FADEOUT_STARTSEC	= 218f / 30f;
	private const float CORE_FADEOUT_ENDSEC		= 221f / 30f;
	private const float CHARAEFFECT_FADEIN_STARTSEC	= 256f / 30f;
	private const float CHARAEFFECT_FADEIN_ENDSEC	= 262f / 30f;
	private const float CHARAEFFECT_FADEOUT_STARTSEC	= 265f / 30f;
	private const float CHARAEFFECT_FADEOUT_ENDSEC	= 275f / 30f;
	private const float CHARAIMAGE_DISP_SEC		= 8f;
	private const float CENTERBALL_FADE_STARTSEC		= 229f / 30f;
	private const float CENTERBALL_FADE_ENDSEC		= 232f / 30f;
	private const float SCREENFILTER_FADEIN_STARTSEC1 = 101f / 30f;
	private const float SCREENFILTER_FADEIN_ENDSEC1	= 103f / 30f;
	/// <summary>
	/// Fade-out starts on the frame fade-in ends, so the first white-plane flash has no hold: it
	/// rises over 2 frames and falls over 3.
	/// </summary>
	private const float SCREENFILTER_FADEOUT_STARTSEC1 = 103f / 30f;
	private const float SCREENFILTER_FADEOUT_ENDSEC1	= 106f / 30f;
	private const float SCREENFILTER_FADEIN_STARTSEC2 = 226f / 30f;
	private const float SCREENFILTER_FADEIN_ENDSEC2	= 232f / 30f;
	private const float SCREENFILTER_FADEOUT_STARTSEC2 = 239f / 30f;
	private const float SCREENFILTER_FADEOUT_ENDSEC2	= 255f / 30f;
	private const float CENTERLINE_DISP_SEC1			= 47f / 30f;
	private const float CENTERLINE_HIDE_SEC1			= 60f / 30f;
	private const float CENTERLINE_DISP_SEC2			= 256f / 30f;
	private const float BALL_UP_DISP_SEC				= 225f / 30f;
	private const float CUTLIGHT_HIDE_SEC			= 105f / 30f;
	private const float ENERGYBALL_DISP_SEC			= 192f / 30f;
	private const float ENERGYBALL_HIDE_SEC			= 274f / 30f;
	/// <summary>
	/// Length of one half-cycle of the screen filter's PingPong pulse.
	/// </summary>
	private const float FILTER_SEC					= 1f;
	public enum	eKind
	{
		eFree,
		eRare,
	}
	/// <summary>
	/// Holds a clip name, its wrap mode and a blend time, all passed to Helper.InterpolateAnimation
	/// by Req.
	/// </summary>
	protected struct ANIM_INFO
	{
		public string m_Name;
		public WrapMode m_WrapMode;
		public float m_Interpolate;
		public ANIM_INFO( string name, WrapMode wrap, float interpolate ) 
		{
			this.m_Name = name;
			this.m_WrapMode	= wrap;
			this.m_Interpolate = interpolate;
		}
	}
	public Renderer		m_RendererBG00;
	public Renderer		m_RendererBG00a;
	public Renderer		m_RendererItemA;
	public Renderer		m_RendererItemB;
	public Renderer		m_RendererBG01;
	public Renderer		m_RendererBusi00;
	public Renderer		m_RendererBallUp;
	public Renderer		m_RendererCharaImage;
	public Renderer		m_RendererCharaEffect;
	public Renderer		m_RendererFusuma00;
	/// <summary>
	/// These array sizes are only initial values and can be replaced where the fields are assigned.
	/// Start and Update walk whatever Length the arrays have, and every element must be non-null,
	/// because Start touches each material.
	/// </summary>
	public Renderer[]	m_RendererCircleArray = new Renderer[6];
	public Renderer[]	m_RendererCoreArray = new Renderer[6];
	public Renderer		m_RendererBallCenter;
	public Renderer[]	m_RendererSikiriArray = new Renderer[9];
	public Renderer		m_RendererWhitePlane;
	public Renderer		m_RendererScreenFilter00;
	public Renderer[]	m_RendererCutLightArray = new Renderer[3];
	public Renderer[]	m_RendererWeaponTraceArray = new Renderer[3];
	public Renderer[]	m_RendererEnergyBallArray = new Renderer[6];
	public Renderer		m_RendererCenterLineEff;
	public ShopGachaAnimTweenController		m_Tween;
	public Texture		m_TextureArmorNormal;
	public Texture		m_TextureArmorRare;
	public Texture		m_TextureArmorSRare;
	public Texture		m_TextureArmorSSRare;
	public Texture		m_TextureFusumaFree;
	public Texture		m_TextureFusumaRare;
	private	Animation	m_ThisAnimation;
	private AnimationState m_AnimStat;
	private	bool		m_bPlaying;
	private	bool		m_bPause;
	private	bool		m_bStartTextTween = false;
	/// <summary>
	/// Req only ever uses entry 0. Update's finish test compares time with length + 3, so it relies
	/// on the clip time carrying on past the clip's length under this wrap mode.
	/// </summary>
	private ANIM_INFO[]	m_AnimInfoArray = new ANIM_INFO[]{
		new ANIM_INFO( "00", WrapMode.ClampForever, 1f ),
	};
	/// <summary>
	/// Show times per weapon trace, paired by index with the hide times below. Each window is 10
	/// frames long, for example 77/30 to 87/30 for trace 0.
	/// </summary>
	private readonly float[] WEAPONTRASE_DISPSEC_ARRAY = new float[]{
		77f / 30f, 61f / 30f, 60f / 30f,
	};
	private readonly float[] WEAPONTRASE_HIDESEC_ARRAY = new float[]{
		87f / 30f, 71f / 30f, 70f / 30f,
	};
	private	int				m_Rarity;
	/// <summary>
	/// Entries 4 and 5 are alternatives: Play queues only one of them, chosen by m_Rarity.
	/// </summary>
	readonly DirectionSEManager.SEData[]	SE_DATA_ARRAY = new DirectionSEManager.SEData[]{
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Fusuma_Open,		42f / 30f ),
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Cutting,			65f / 30f ),
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Crack,			100f / 30f ),
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Break,			115f / 30f ),
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Get_Normal,		183f / 30f ),
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Get_Rare,		183f / 30f ),
	};
	/// <summary>
	/// Short versions of the get sounds, queued by PlayShortSE rather than by Play.
	/// </summary>
	readonly DirectionSEManager.SEData  SE_DATA_GET_NORMAL_SHORT  = 
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Get_Normal_Short,	183f / 30f );
	readonly DirectionSEManager.SEData  SE_DATA_GET_RARE_SHORT  = 
		new DirectionSEManager.SEData( SoundManager.eSE.eGacha_Get_Rare_Short,	183f / 30f );
	private	DirectionSEManager	m_SEManager;

	/// <summary>
	/// m_AnimStat is assigned only here, so Pause, GetAnimTime and Update's timing need one of the
	/// Play/Initialize methods to have run first. Callers overwrite time and speed right after
	/// this.
	/// </summary>
	private void Req()
	{
		m_AnimStat = Helper.InterpolateAnimation( m_ThisAnimation, m_AnimInfoArray[0].m_Name, m_AnimInfoArray[0].m_Interpolate, m_AnimInfoArray[0].m_WrapMode );
		m_AnimStat.time = 0f;
		m_AnimStat.speed = 1f;
	}

	// Use this for initialization
	public void Start ()
	{
		// The Animation is searched for on this object and its children.
		m_ThisAnimation = GetComponentInChildren<Animation>();

		m_SEManager = GetComponent<DirectionSEManager>();

		// Background renderers take their order through Helper. The rest set renderQueue directly,
		// and ascending values draw later, from BG00a at 2900 up to the center line at 3803 on
		// top.
		Helper.SetRenderOrder( m_RendererBG00,	2901 );
		Helper.SetRenderOrder( m_RendererBG00a,	2900 );
		Helper.SetRenderOrder( m_RendererItemA,	2930 );
		Helper.SetRenderOrder( m_RendererItemB,	2940 );
		Helper.SetRenderOrder( m_RendererBG01,	2960 );
		
		// Reading Renderer.material gives each renderer its own material instance, so these queue
		// changes do not touch shared assets.
		m_RendererBusi00.material.renderQueue		= 3000;
		foreach( Renderer r in m_RendererEnergyBallArray ) {
			r.material.renderQueue					= 3100;			
		}
		// Adding i gives each core layer its own queue, so the layers draw in array order, 3200
		// through 3205 for six entries.
		for( int i=0; i<m_RendererCoreArray.Length; i++ ) {
			m_RendererCoreArray[i].material.renderQueue	= 3200 + i;
		}
		for( int i=0; i<m_RendererCircleArray.Length; i++ ) {
			m_RendererCircleArray[i].material.renderQueue	= 3300 + i;	
		}
		foreach( Renderer r in m_RendererSikiriArray ) {
			r.material.renderQueue						= 3400;
		}
		m_RendererBallUp.material.renderQueue			= 3500;
		m_RendererCharaImage.material.renderQueue		= 3501;
		m_RendererCharaEffect.material.renderQueue		= 3502;
		m_RendererFusuma00.material.renderQueue 		= 3550;
		foreach( Renderer r in m_RendererCutLightArray ) {
			r.material.renderQueue						= 3600;
		}
		foreach( Renderer r in m_RendererWeaponTraceArray ) {
			r.material.renderQueue						= 3700;
		}
		m_RendererBallCenter.material.renderQueue		= 3800;
		m_RendererWhitePlane.material.renderQueue		= 3801;
		m_RendererScreenFilter00.material.renderQueue	= 3802;
		m_RendererCenterLineEff.material.renderQueue	= 3803;
		// Deactivating stops Update from running until one of the Play/Initialize methods
		// reactivates the object.
		gameObject.SetActive( false );
		
		m_Tween.Setup();
	}
	// Update is called once per frame
	private void Update ()
	{
		// Nothing is updated while m_bPlaying is false.
		if( !m_bPlaying ) return;
		
		m_RendererScreenFilter00.material.color = CalcFilterColor();
		
		// While paused only the filter colour is written. Pause sets speed to 0, so the time it
		// reads does not move.
		if( m_bPause ) return;

		float animPlaySec = m_AnimStat.time;
		
		Color	color = Color.clear;
		
		// busi00
		if( m_RendererBusi00.enabled == (animPlaySec >= BUSI00_HIDE_SEC) ) {
			m_RendererBusi00.enabled = (animPlaySec < BUSI00_HIDE_SEC);
		}
		
		//circel
		color = CalcCircleColor();
		SetRendererColor( m_RendererCircleArray, color );
				
		color = CalcCoreColor();
		SetRendererColor( m_RendererCoreArray, color );

		color = CalcCharaEffectColor();
		SetRendererColor( m_RendererCharaEffect, color );

		// The character image stays hidden up to 8 s and shows after that.
		if( m_RendererCharaImage.enabled == (animPlaySec <= CHARAIMAGE_DISP_SEC) ) {
			m_RendererCharaImage.enabled = (animPlaySec > CHARAIMAGE_DISP_SEC);
		}
		
		color = CalcCenterBallColor();
		SetRendererColor( m_RendererBallCenter, color );

		color = CalcWhitePlaneColor();
		SetRendererColor( m_RendererWhitePlane, color );
		
		for( int i=0; i<m_RendererCutLightArray.Length; i++ ) {
			// Cut lights show only before 105/30 = 3.5 s.
			if( m_RendererCutLightArray[i].enabled != (CUTLIGHT_HIDE_SEC>animPlaySec) ) {
				m_RendererCutLightArray[i].enabled = (CUTLIGHT_HIDE_SEC>animPlaySec);
			}
		}
				
		// The center line stays enabled for its whole window even on frames where its alpha is 0,
		// which gives a flicker instead of toggling the renderer.
		bool	bEnable = CalcCenterLineColor( out color );
		if( bEnable != m_RendererCenterLineEff.enabled ) {
			m_RendererCenterLineEff.enabled = bEnable;
		}
		if( bEnable ) {
			Helper.SetRenderColor( m_RendererCenterLineEff, color );	
		}

		// The ball-up layer appears once time passes 225/30 = 7.5 s.
		if( m_RendererBallUp.enabled != (animPlaySec > BALL_UP_DISP_SEC) ) {
			m_RendererBallUp.enabled = (animPlaySec > BALL_UP_DISP_SEC);
		}
		
		Vector2	uv, size;
		// One UV result is computed and shared by every energy-ball renderer. Weapon traces below
		// are computed per index, because each trace has its own window.
		bEnable = CalcEnergyBallUV( out uv, out size );
		for( int i=0; i<m_RendererEnergyBallArray.Length; i++ ) {
			if( bEnable != m_RendererEnergyBallArray[i].enabled ) {
				Helper.EnableRender( m_RendererEnergyBallArray[i], bEnable );
			}
			if( bEnable ) {
				m_RendererEnergyBallArray[i].material.mainTextureOffset	= uv;
				m_RendererEnergyBallArray[i].material.mainTextureScale		= size;
			}
		}
		
		for( int i=0; i<m_RendererWeaponTraceArray.Length; i++ ) {
			bEnable = CalcWeaponTraceUV( out uv, out size, i );
			if( bEnable != m_RendererWeaponTraceArray[i].enabled ) {
				m_RendererWeaponTraceArray[i].enabled = bEnable;
			}
			if( bEnable ) {
				m_RendererWeaponTraceArray[i].material.mainTextureOffset	= uv;
				m_RendererWeaponTraceArray[i].material.mainTextureScale		= size;
			}
		}
		
		// The SE manager gets the same clip time so that sounds stay in sync with the visuals.
		m_SEManager.UpdatePlaying( animPlaySec );
		
		//テキスト演出を開始するタイミングを呼ぶ
		if( animPlaySec > ( m_AnimStat.length - 0.7f ) ){
			if( !m_bStartTextTween ){
				m_Tween.PlayTextTween();
				m_bStartTextTween = !m_bStartTextTween;
			}
		}
		
		//再生が終了したら演出終了
		if( animPlaySec > m_AnimStat.length  ) {
			// End waits until the tween has stopped and at least 3 s have passed after the clip
			// length. End calls Update again at time 0, where this test fails, so it does not
			// recurse further.
			if( !m_Tween.IsPlayTween() && animPlaySec > m_AnimStat.length + 3.0f) {
				End();
			}
		}
		
	}
	/// <summary>
	/// Applies one colour to every renderer in the array through the single-renderer overload.
	/// </summary>
	private void SetRendererColor( Renderer[] rendererArray, Color color )
	{
		foreach( Renderer renderer in rendererArray ) {
			SetRendererColor( renderer, color );
		}
	}
	private void SetRendererColor( Renderer renderer, Color color )
	{
		// A renderer is visible only when alpha is above 0. A fully transparent colour disables it
		// instead of drawing it, and the colour is written only while it is enabled.
		if( ((color.a>0f)?true:false) != renderer.enabled ) {
			Helper.EnableRender( renderer, (color.a>0f)?true:false );
		}
		if( renderer.enabled ) {
			Helper.SetRenderColor( renderer, color );
		}
	}
	/// <summary>
	/// Trapezoid alpha: it ramps up, holds at 1, ramps down, and is 0 elsewhere. For example, at
	/// frame 199 the time is 199/30 and a = (2/30)/(4/30) = 0.5. At exactly the fade-out start time
	/// no branch matches, so a stays 0.
	/// </summary>
	private Color CalcCircleColor()
	{
		float	time = m_AnimStat.time;
		Color	color = Color.white;
		float a = 0f;
		if( time > CIRCLE_FADEIN_STARTSEC && time < CIRCLE_FADEIN_ENDSEC ) {
			a = (time - CIRCLE_FADEIN_STARTSEC) / (CIRCLE_FADEIN_ENDSEC-CIRCLE_FADEIN_STARTSEC);
		}
		else if( time >= CIRCLE_FADEIN_ENDSEC && time < CIRCLE_FADEOUT_STARTSEC ) {
			a = 1f;
		}
		else if( time > CIRCLE_FADEOUT_STARTSEC && time < CIRCLE_FADEOUT_ENDSEC ) {
			a = ( CIRCLE_FADEOUT_ENDSEC - time ) / (CIRCLE_FADEOUT_ENDSEC-CIRCLE_FADEOUT_STARTSEC);
		}
		color.a = a;
		return color;
	}
	/// <summary>
	/// Same trapezoid shape. It fades in over frames 180 to 184, holds until 218, then fades out by
	/// 221, so at frame 219.5 a = 1.5/3 = 0.5.
	/// </summary>
	private Color CalcCoreColor()
	{
		float	time = m_AnimStat.time;
		Color	color = Color.white;
		float a = 0f;
		if( time > CORE_FADEIN_STARTSEC && time < CORE_FADEIN_ENDSEC ) {
			a = (time - CORE_FADEIN_STARTSEC) / (CORE_FADEIN_ENDSEC-CORE_FADEIN_STARTSEC);
		}
		else if( time >= CORE_FADEIN_ENDSEC && time < CORE_FADEOUT_STARTSEC ) {
			a = 1f;
		}
		else if( time > CORE_FADEOUT_STARTSEC && time < CORE_FADEOUT_ENDSEC ) {
			a = ( CORE_FADEOUT_ENDSEC - time ) / (CORE_FADEOUT_ENDSEC-CORE_FADEOUT_STARTSEC);
		}
		color.a = a;
		return color;
	}
	/// <summary>
	/// Same trapezoid shape with a 6-frame fade-in and a 10-frame fade-out. At frame 270, a = (275
	/// − 270)/10 = 0.5.
	/// </summary>
	private Color CalcCharaEffectColor()
	{
		float	time = m_AnimStat.time;
		Color	color = Color.white;
		float	a = 0f;
		if( time > CHARAEFFECT_FADEIN_STARTSEC && time < CHARAEFFECT_FADEIN_ENDSEC ) {
			a = (time - CHARAEFFECT_FADEIN_STARTSEC) / (CHARAEFFECT_FADEIN_ENDSEC-CHARAEFFECT_FADEIN_STARTSEC);
		}
		else if( time >= CHARAEFFECT_FADEIN_ENDSEC && time < CHARAEFFECT_FADEOUT_STARTSEC ) {
			a = 1f;
		}
		else if( time > CHARAEFFECT_FADEOUT_STARTSEC && time < CHARAEFFECT_FADEOUT_ENDSEC ) {
			a = ( CHARAEFFECT_FADEOUT_ENDSEC - time ) / (CHARAEFFECT_FADEOUT_ENDSEC-CHARAEFFECT_FADEOUT_STARTSEC);
		}
		color.a = a;
		return color;
	}
	/// <summary>
	/// Unlike the others, this one starts opaque, fades out over frames 229 to 232, and stays at 0
	/// afterwards.
	/// </summary>
	private Color CalcCenterBallColor()
	{
		float	time = m_AnimStat.time;
		Color	color = Color.white;
		float a = 1f;
		if( time > CENTERBALL_FADE_STARTSEC && time < CENTERBALL_FADE_ENDSEC ) {
			a = ( CENTERBALL_FADE_ENDSEC - time ) / (CENTERBALL_FADE_ENDSEC-CENTERBALL_FADE_STARTSEC);
		}
		else if( time >= CENTERBALL_FADE_ENDSEC ) {
			a = 0f;
		}
		color.a = a;
		return color;
	}
	/// <summary>
	/// Two separate flashes on the white plane. The second block runs after the first and replaces
	/// a only inside its own window, and the two windows do not overlap. In the first flash at
	/// frame 104.5, a = (106 − 104.5)/3 = 0.5.
	/// </summary>
	private Color CalcWhitePlaneColor()
	{
		float	time = m_AnimStat.time;
		Color	color = Color.white;
		float	a = 0f;
		if( time > SCREENFILTER_FADEIN_STARTSEC1 && time < SCREENFILTER_FADEIN_ENDSEC1 ) {
			a = (time - SCREENFILTER_FADEIN_STARTSEC1) / (SCREENFILTER_FADEIN_ENDSEC1-SCREENFILTER_FADEIN_STARTSEC1);
		}
		else if( time >= SCREENFILTER_FADEIN_ENDSEC1 && time < SCREENFILTER_FADEOUT_STARTSEC1 ) {
			a = 1f;
		}
		else if( time > SCREENFILTER_FADEOUT_STARTSEC1 && time < SCREENFILTER_FADEOUT_ENDSEC1 ) {
			a = ( SCREENFILTER_FADEOUT_ENDSEC1 - time ) / (SCREENFILTER_FADEOUT_ENDSEC1-SCREENFILTER_FADEOUT_STARTSEC1);
		}
		// Second flash: it fades in over frames 226 to 232, holds to 239, then fades out by 255.
		if( time > SCREENFILTER_FADEIN_STARTSEC2 && time < SCREENFILTER_FADEIN_ENDSEC2 ) {
			a = (time - SCREENFILTER_FADEIN_STARTSEC2) / (SCREENFILTER_FADEIN_ENDSEC2-SCREENFILTER_FADEIN_STARTSEC2);
		}
		else if( time >= SCREENFILTER_FADEIN_ENDSEC2 && time < SCREENFILTER_FADEOUT_STARTSEC2 ) {
			a = 1f;
		}
		else if( time > SCREENFILTER_FADEOUT_STARTSEC2 && time < SCREENFILTER_FADEOUT_ENDSEC2 ) {
			a = ( SCREENFILTER_FADEOUT_ENDSEC2 - time ) / (SCREENFILTER_FADEOUT_ENDSEC2-SCREENFILTER_FADEOUT_STARTSEC2);
		}
		color.a = a;
		return color;
	}

	/// <summary>
	/// Returns false with zero vectors outside frames 192 to 274. Inside that range the x offset
	/// slides from −1 to 0, so the texture sweeps across once. At frame 233 the rate is 0.5 and the
	/// offset is (−0.5, 0).
	/// </summary>
	public bool CalcEnergyBallUV( out Vector2 uv, out Vector2 size )
	{
		uv = Vector2.zero;
		size = Vector2.zero;
		float	time = m_AnimStat.time;
		if( time < ENERGYBALL_DISP_SEC ) return false;
		if( time > ENERGYBALL_HIDE_SEC ) return false;
		
		float	rate = ( time - ENERGYBALL_DISP_SEC ) / (ENERGYBALL_HIDE_SEC - ENERGYBALL_DISP_SEC);
		uv = Vector2.Lerp( new Vector2( -1f, 0f), new Vector2( 0f, 0f ), rate );
		size = Vector2.one;
		return true;
	}
	/// <summary>
	/// Shown only inside trace index's window; the UV offset sweeps the trace across the renderer
	/// as the energy ball's does.
	/// </summary>
	public bool CalcWeaponTraceUV( out Vector2 uv, out Vector2 size, int index )
	{
		uv = Vector2.zero;
		size = Vector2.zero;
		float	time = m_AnimStat.time;
		// index must be 0 to 2, within the window arrays. For trace 0 at frame 82, the rate is 0.5
		// and uv = (−0.5, 0).
		if( time < WEAPONTRASE_DISPSEC_ARRAY[index] ) return false;
		if( time > WEAPONTRASE_HIDESEC_ARRAY[index] ) return false;

		float	rate = ( time - WEAPONTRASE_DISPSEC_ARRAY[index] ) / (WEAPONTRASE_HIDESEC_ARRAY[index] - WEAPONTRASE_DISPSEC_ARRAY[index]);
		uv = Vector2.Lerp( new Vector2( -1f, 0f), new Vector2( 0f, 0f ), rate );
		size = Vector2.one;
		return true;
	}
	private bool CalcCenterLineColor( out Color color )
	{
		float	time = m_AnimStat.time;
		color = Color.white;
		float	a = 0f;
		// && binds tighter than ||, so the test is the first window, or any time after frame 256.
		// flame is the whole frame number and alternates parity, so alpha switches between 0 and
		// 0.6 each frame. For example, 1.6 s is frame 48, even, so alpha is 0, while frame 49
		// gives 0.6.
		if( time > CENTERLINE_DISP_SEC1 && time < CENTERLINE_HIDE_SEC1 || time > CENTERLINE_DISP_SEC2 ) {
			int		flame = (int)(time*30);
			a = flame %2 ;
			color.a = a * 0.6f;
			return true;
		}
		color.a = 0f;
		return false;
	}
	/// <summary>
	/// Yellow tint whose alpha bounces between 0.4 and 0.7 over a 2-second period. At 0.5 s and at
	/// 1.5 s the PingPong rate is 0.5, so alpha is 0.55.
	/// </summary>
	private Color CalcFilterColor()
	{
		float	time = m_AnimStat.time;
		Color	color = new Color( 0.5f, 0.5f, 0f, 1f );
		float	rate = 0f; 
		rate = time / FILTER_SEC;
		rate = Mathf.PingPong( rate, 1f );
		color.a = Mathf.Lerp( 0.5f-0.1f, 0.5f+0.2f, rate );
		return color;
	}
	/// <summary>
	/// Plays from the beginning, which also rebuilds the sound queue.
	/// </summary>
	public void Play()
	{
		Play( 0.0f );
	}
	public void Play( float startSec )
	{
		gameObject.SetActive( true );

		m_RendererBG00.enabled	= true;
		m_RendererBG00a.enabled	= true;
		m_RendererBG01.enabled	= true;

		// Req must come before time and speed are set, because it rewinds both.
		Req();
		
		m_AnimStat.time = startSec;
		m_AnimStat.speed = 1f;

		m_bPlaying = true;
		m_bPause = false;
		// Calling Update right away applies the startSec state before the first frame is drawn.
		Update();
		
		m_Tween.Prepare();
		m_bStartTextTween = false;
		
		// These five are forced on after that first Update. Update's own tests then correct them
		// on the next frame, for example re-hiding the character image until 8 s.
		m_RendererWhitePlane.enabled	= true;
		m_RendererBallCenter.enabled	= true;
		m_RendererCenterLineEff.enabled	= true;
		m_RendererCharaImage.enabled	= true;
		m_RendererCharaEffect.enabled	= true;
		
		// The sound queue is rebuilt only when starting at 0, so starting mid-way keeps whatever
		// the manager already holds. Rarity 2 or above gets the rare get sound (entry 5), and
		// anything lower gets the normal one (entry 4).
		if( startSec == 0f ) {
			m_SEManager.Clear();
			for( int i=0; i<SE_DATA_ARRAY.Length; i++ ) {
				if( i == 4 && m_Rarity >= 2 ) continue;
				if( i == 5 && m_Rarity<  2 ) continue;
				m_SEManager.Set( SE_DATA_ARRAY[i] );
			}
			m_SEManager.Ready();
		}
	}	
	
	/// <summary>
	/// Poses the clip at sec with speed 0 and m_bPlaying false. Update therefore returns at once,
	/// and the five effect renderers are turned off explicitly instead.
	/// </summary>
	public void Initialize( float sec )
	{
		gameObject.SetActive( true );

		m_RendererBG00.enabled	= true;
		m_RendererBG00a.enabled	= true;
		m_RendererBG01.enabled	= true;

		Req();
		
		m_AnimStat.time = sec;
		m_AnimStat.speed = 0f;

		m_bPlaying = false;
		m_bPause = false;
		Update();
		
		m_RendererWhitePlane.enabled	= false;
		m_RendererBallCenter.enabled	= false;
		m_RendererCenterLineEff.enabled	= false;
		m_RendererCharaImage.enabled	= false;
		m_RendererCharaEffect.enabled	= false;
		

		m_Tween.Prepare();
		m_bStartTextTween = false;
	}
	/// <summary>
	/// Hides the backgrounds and item renderers and sets up no sounds. PlayShortSE queues the short
	/// get sound separately.
	/// </summary>
	public void PlayShort( float startSec ) {
		gameObject.SetActive( true );

		m_RendererBG00.enabled	= false;
		m_RendererBG00a.enabled	= false;
		m_RendererItemA.enabled	= false;
		m_RendererItemB.enabled	= false;
		m_RendererBG01.enabled	= false;

		Req();
		
		m_AnimStat.time = startSec;
		m_AnimStat.speed = 1f;

		m_bPlaying = true;
		m_bPause = false;
		Update();
		
		m_Tween.Prepare();
		m_bStartTextTween = false;
	}
	public void Pause( bool bOn )
	{
		m_bPause = bOn;
		// Speed 0 freezes the clip time, so every time-based effect holds its current state.
		m_AnimStat.speed = bOn ? 0f : 1f;
	}
	public float GetAnimTime() {
		return m_AnimStat.time;
	}
	/// <summary>
	/// Stops sounds and rewinds to 0, then runs Update while m_bPlaying is still true, so the
	/// renderers snap to their time-0 state before the object is deactivated. If paused, that
	/// Update does nothing past the filter.
	/// </summary>
	private void End()
	{
		m_SEManager.End();
		m_AnimStat.time = 0.0f;
		m_AnimStat.speed = 0f;
		Update();
		m_bPlaying = false;
		gameObject.SetActive( false );
		
		m_bStartTextTween = false;
		
		m_Tween.End();
	}
	public bool IsPlaying()
	{
		return m_bPlaying;	
	}
	public bool IsPause()
	{
		return m_bPause;	
	}
	
	/// <summary>
	/// The image and its effect layer always share one texture.
	/// </summary>
	public void SetCharaTexture( Texture texture )
	{
		m_RendererCharaImage.material.mainTexture = texture;
		m_RendererCharaEffect.material.mainTexture = texture;
	}

	/// <summary>
	/// m_Rarity also picks the get sound in Play and PlayShortSE. Rarities 1 and 2 show the same
	/// items, 4 and 5 show both, and any value outside 0 to 5 hides both.
	/// </summary>
	public void SetRarity( int rarity )
	{
		m_Rarity = rarity;
		m_Tween.SetRarity( rarity );
		switch( rarity ) {
		case 0:
			m_RendererItemA.enabled = false;
			m_RendererItemB.enabled = false;
			break;
		case 1:
			m_RendererItemA.enabled = true;
			m_RendererItemB.enabled = false;
			break;
		case 2:
			m_RendererItemA.enabled = true;
			m_RendererItemB.enabled = false;
			break;
		case 3:
			m_RendererItemA.enabled = false;
			m_RendererItemB.enabled = true;
			break;
		case 4:
		case 5:
			m_RendererItemA.enabled = true;
			m_RendererItemB.enabled = true;
			break;
		default:
			m_RendererItemA.enabled = false;
			m_RendererItemB.enabled = false;
			break;
		}
	}
	
	/// <summary>
	/// Picks the Busi00 texture by rarity. Pairs of values share a texture, and unknown values fall
	/// back to the normal one.
	/// </summary>
	public void SetArmorRarity( int rarity )
	{
		switch( rarity ) {
		case 0:
		case 1:
			m_RendererBusi00.material.mainTexture = m_TextureArmorNormal;
			break;
		case 2:
		case 3:
			m_RendererBusi00.material.mainTexture = m_TextureArmorRare;
			break;
		case 4:
			m_RendererBusi00.material.mainTexture = m_TextureArmorSRare;
			break;
		case 5:
			m_RendererBusi00.material.mainTexture = m_TextureArmorSSRare;
			break;
		default:
			m_RendererBusi00.material.mainTexture = m_TextureArmorNormal;
			break;
		}
	}
	
	/// <summary>
	/// sharedMaterial changes the material asset itself, so every renderer using it is affected.
	/// The BG00 materials are per-renderer instances, matched by their exact name. Any other kind
	/// changes nothing.
	/// </summary>
	public void SetKind( eKind kind )
	{
		switch( kind ) {
		case eKind.eFree:
			m_RendererFusuma00.sharedMaterial.mainTexture = m_TextureFusumaFree;
			Material[]	materials = m_RendererBG00.materials;
			foreach( Material material in materials ) {
				if( material.name == "m__fusuma_cahnge__L (Instance)" ) {
					material.mainTexture = m_TextureFusumaFree;
				}
			}
			break;
		case eKind.eRare:
			m_RendererFusuma00.sharedMaterial.mainTexture = m_TextureFusumaRare;
			Material[]	materials2 = m_RendererBG00.materials;
			foreach( Material material in materials2 ) {
				if( material.name == "m__fusuma_cahnge__L (Instance)" ) {
					material.mainTexture = m_TextureFusumaRare;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Skipping ends at once, with no wait for the tween or the 3-second tail.
	/// </summary>
	public void Skip()
	{
		End();	
	}
	
	/// <summary>
	/// Uses the same threshold as Play, rarity 2 and above being rare. It adds to the manager's
	/// queue without calling Clear first.
	/// </summary>
	public void PlayShortSE() {
		
		//再生
		if( m_Rarity > 1 ) {
			m_SEManager.Set( SE_DATA_GET_RARE_SHORT );	
		} else {
			m_SEManager.Set( SE_DATA_GET_NORMAL_SHORT );
		}
		m_SEManager.Ready();			
	}
}
