/*
 * Static utilities for a Unity game: random numbers over UnityEngine.Random, cross-fades and
 * playback checks for the legacy Animation component, bulk material edits across renderers,
 * renderer toggling, probability rolls and delayed teardown of a GameObject hierarchy. The
 * material helpers fan out from renderer arrays to single renderers to single materials. Reading
 * Renderer.materials gives each renderer its own material instances, so edits reach only those
 * renderers. Delays given in frames go through Frame.Instance.FrameToSecond before they reach
 * Unity's Destroy.
 */
using UnityEngine;

// ========================================
// Helper
// ========================================

public static class Helper
{
	public static void ShowUsingMemory()
	{
	}
	
	public static void Break( bool b, string msg )
	{
	}

	//------------------------------------------------------

	public static int GetIRandom( int l, int r )
	{
		// Unity's integer Range excludes r, so GetIRandom(0, 3) yields 0, 1 or 2.
		return UnityEngine.Random.Range( l, r );
	}
	
	//------------------------------------------------------

	public static float GetFRandom()
	{
		// The float Range includes both ends, so exactly 1.0 can come back, which CalcProbability
		// depends on.
		return UnityEngine.Random.Range( 0.0f, 1.0f );
	}
	
	public static float GetFRandom( float l, float r )
	{
		return UnityEngine.Random.Range( l, r );
	}

	public static int GetIRandom()
	{
		// The upper bound is exclusive, so results run from 0 to 9999998.
		return UnityEngine.Random.Range( 0, 9999999 );
	}

	//ランダム[0..2π]
	public static float GetDegreeRandom()
	{
		// The result is in radians, from 0 to about 6.283, with both ends included.
		return UnityEngine.Random.Range( 0.0f, ( Mathf.PI * 2.0f ) );
	}

	//------------------------------------------------------
	
	public static AnimationState InterpolateAnimation( Animation anim, string nextAnimName, float frame, WrapMode wrap )
	{
		AnimationState next_as = anim[ nextAnimName ];
		// Returns null without touching the component when no state named nextAnimName exists.
		if ( next_as == null )
			return null;

		// Once is swapped for ClampForever so the state holds its last frame and stays enabled,
		// and IsAnimationPlaying then ends on time reaching length.
		next_as.wrapMode = ( wrap == WrapMode.Once ) ? WrapMode.ClampForever : wrap;
		// StopSameLayer fades out the other states on the same layer while the new one fades in
		// over the converted duration.
		anim.CrossFade( nextAnimName, Frame.Instance.FrameToSecond( frame ), PlayMode.StopSameLayer );
		// Rewinds the incoming state so it restarts from its first frame even if it was already
		// partway through.
		next_as.time = 0.0f;
		return next_as;
	}

	public static bool IsAnimationPlaying( AnimationState animState )
	{
		if ( animState == null )
			return false;

		// Looping states count as playing whether or not they are enabled.
		if ( animState.wrapMode == WrapMode.Loop )
			return true;

		if ( !animState.enabled )
			return false;

		// For example, with length 1.5 s, time 1.4 gives true and time 1.5 gives false.
		return ( ( animState.time < animState.length ) ) ? true : false;
	}


	//------------------------------------------------------

	public static void PauseAnimation( Animation anim, bool bPause )
	{
		// Pausing sets speed 0 on every state, and unpausing sets 1, which replaces any other
		// speed set earlier.
		float spd = bPause ? 0 : 1;
		foreach ( AnimationState animState in anim ) {
			animState.speed = spd;
		}
	}

	//------------------------------------------------------

	public static Material SearchMaterial( Renderer[] rdArray, string matName )
	{
		return SearchMaterial( rdArray, null, matName );
	}
	
	public static Material SearchMaterial( Renderer[] rdArray, string goName, string matName )
	{
		foreach ( Renderer rd in rdArray )
		{
			// A null goName turns the filter off; otherwise only renderers on a GameObject with
			// exactly that name are searched.
			if ( goName != null && rd.gameObject.name.Equals( goName ) == false )
				continue;
			
			foreach ( Material mat in rd.materials )
			{
				if ( matName == mat.name )
				{
					return mat;
				}

				//"Terrine_Body (Instance)"のような名前になってしまうので区切ってチェック
				string mat_name = new string( mat.name.ToCharArray() );
				if ( mat_name.Contains( " (Instance)" ) )
				{
					mat_name = mat_name.Replace( " (Instance)", string.Empty );
				}
				if ( mat_name == matName )
				{
					return mat;
				}
			}
		}
		return null;
	}

	//------------------------------------------------------

	//レンダリングオーダーを一括変更
	public static void SetRenderOrder( GameObject go, int renderOrder )
	{
		// Covers go and its active descendants, since GetComponentsInChildren skips inactive ones
		// by default.
		SetRenderOrder( go.GetComponentsInChildren<Renderer>(), renderOrder );
	}
	public static void SetRenderOrder( Renderer[] mrArray, int renderOrder )
	{
		foreach ( Renderer mr in mrArray )
		{
			foreach ( Material mat in mr.materials )
			{
				SetRenderOrder( mat, renderOrder );
			}
		}
	}
	public static void SetRenderOrder( Renderer mr, int renderOrder )
	{
		foreach ( Material mat in mr.materials )
		{
			SetRenderOrder( mat, renderOrder );
		}
	}
	public static void SetRenderOrder( Material mat, int renderOrder )
	{
		// The render queue is set per material instance, and Unity draws higher queue values
		// later.
		mat.renderQueue = renderOrder;
	}

	//------------------------------------------------------

	//レンダリングカラー
	public static void SetRenderColor( Renderer[] mrArray, Color color )
	{
		foreach ( Renderer mr in mrArray )
		{
			foreach ( Material mat in mr.materials )
			{
				// The array overload writes _Color directly, and the single-renderer overload
				// reaches the same property through SetMaterialColor.
				mat.SetColor( "_Color", color );
			}
		}
	}
	public static void SetRenderColor( Renderer mr, Color color )
	{
		foreach ( Material mat in mr.materials )
		{
			SetMaterialColor( mat, color );
		}
	}

	public static void SetMaterialColor( Material mat, Color color )
	{
		mat.SetColor( "_Color", color );
	}

	//テクスチャオフセットの一括変更
	public static void SetTextureOffset( Renderer[] mrArray, Vector2 offs )
	{
		foreach ( Renderer mr in mrArray )
		{
			foreach ( Material mat in mr.materials )
			{
				// Only the _MainTex slot is shifted, and other texture slots keep their offsets.
				mat.SetTextureOffset( "_MainTex", offs );
			}
		}
	}

	//------------------------------------------------------

	public static void EnableRender( Renderer[] mrArray, bool bEnable )
	{
		// A null array and null entries are skipped here, unlike in the single-renderer overload.
		if ( mrArray == null )
			return;

		foreach ( Renderer mr in mrArray )
		{
			if ( mr != null )
				mr.enabled = bEnable;
		}
	}
	
	public static void EnableRender( Renderer mr, bool bEnable )
	{
		mr.enabled = bEnable;
	}

	//------------------------------------------------------

	public static bool CalcProbability( float freq )
	{
		// Zero or less never succeeds, and 1.0 always does. For example, freq 0.25 succeeds about
		// a quarter of the time.
		if ( freq <= 0 )
			return false;
		return ( GetFRandom() <= freq ) ? true : false;
	}

	//------------------------------------------------------

	//	ゲームオブジェクトとアタッチしているスクリプトの削除
	public static void DestroyAll( GameObject go )
	{
		// The default delay is one frame, and unused assets are unloaded.
		DestroyAll( go, 1.0f );
	}
	public static void DestroyAll( GameObject go, float frame )
	{
		DestroyAll( go, frame, true );
	}
	public static void DestroyAll( GameObject go, float frame, bool unloadAssets )
	{
		if ( go == null )
			return;

		// The array holds go's own Transform as well as those of its active descendants.
		Transform[] ts = go.GetComponentsInChildren<Transform>();
		foreach ( Transform t in ts )
		{
			GameObject g = t.gameObject;
			if ( g.rigidbody != null )
			{
				// Each component is scheduled for destruction with the same delay as its
				// GameObject.
				GameObject.Destroy( g.rigidbody, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.camera != null )
			{
				GameObject.Destroy( g.camera, Frame.Instance.FrameToSecond( frame ) );
			}

			if ( g.light != null )
			{
				GameObject.Destroy( g.light, Frame.Instance.FrameToSecond( frame ) );
			}

			if ( g.animation != null )
			{
				foreach ( AnimationState animState in g.animation )
				{
					g.animation.RemoveClip( animState.clip );
				}
				GameObject.Destroy( g.animation, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.constantForce != null )
			{
				GameObject.Destroy( g.constantForce, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.renderer != null )
			{
				GameObject.Destroy( g.renderer, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.audio != null )
			{
				GameObject.Destroy( g.audio, Frame.Instance.FrameToSecond( frame ) );
			}

			if ( g.guiText != null )
			{
				// The text is hidden at once, so it vanishes before the delayed destroy runs.
				g.guiText.enabled = false;
				GameObject.Destroy( g.guiText, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.networkView != null )
			{
				GameObject.Destroy( g.networkView, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.guiTexture != null )
			{
				GameObject.Destroy( g.guiTexture, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.collider != null )
			{
				GameObject.Destroy( g.collider, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.hingeJoint != null )
			{
				GameObject.Destroy( g.hingeJoint, Frame.Instance.FrameToSecond( frame ) );
			}
			
			if ( g.particleEmitter != null )
			{
				GameObject.Destroy( g.particleEmitter, Frame.Instance.FrameToSecond( frame ) );
			}
			
      GameObject.Destroy( g, Frame.Instance.FrameToSecond( frame ) );
		}
		
		GameObject.Destroy( go, Frame.Instance.FrameToSecond( frame ) );

		if ( unloadAssets ) {
			// The destroyed objects live until their delay ends, so assets they still reference
			// stay loaded through this call.
			Resources.UnloadUnusedAssets();
		}
	}

	public static bool IsNonRetina()
	{
		return false;
	}
}
