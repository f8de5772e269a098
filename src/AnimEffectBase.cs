/*
 * Base component for animation-driven effects. Awake caches the child Animation, the mesh
 * renderers and the starting local position and scale, and Start restores that transform unless
 * m_keepTransform is set, then calls the virtual Activate hook. Subclasses start playback through
 * Play, which records the main clip's state. The finished property then reports completion once
 * that state stops playing or Deactivate has requested a kill, and an owner calls Destroy to
 * remove the GameObject.
 */
using System;
using UnityEngine;

public class AnimEffectBase : MonoBehaviour
{
	public bool m_keepTransform = false;
	public UISprite[] m_Sprites;

	protected Animation m_ThisAnimation;
	protected AnimationState m_animStat;
	protected MeshRenderer[] m_renderer;
	protected bool isPlay {
		get;
		set;
	}
	protected bool killRequest {
		get;
		set;
	}
	protected Vector3 m_localPos;
	protected Vector3 m_localScale;

	void Awake()
	{
		this.m_ThisAnimation = GetComponentInChildren<Animation>();
		this.m_renderer = GetComponentsInChildren<MeshRenderer>();

		m_localPos = gameObject.transform.localPosition;
		m_localScale = gameObject.transform.localScale;
	}

	void Start()
	{
		if( !this.m_keepTransform )
		{
			gameObject.transform.localPosition = m_localPos;
			gameObject.transform.localScale	= m_localScale;
		}
		Activate();
	}

	public virtual void Activate()
	{
	}

	protected void Play( string	mainAnim )
	{
		Play( mainAnim, string.Empty );
	}

	protected void Play( string	mainAnim, string subAnim )
	{
		this.m_animStat = m_ThisAnimation[mainAnim];
		this.m_ThisAnimation.Play( mainAnim );

		if ( subAnim != null && subAnim != string.Empty )
		{
			this.m_ThisAnimation.Blend( subAnim , 1.0f, 0.0f );
		}
		this.isPlay     = true;
	}

	public virtual void Deactivate()
	{
		if ( m_ThisAnimation != null )
		{
			this.m_ThisAnimation.Stop();
		}
		this.killRequest = true;
	}
	
	/// <summary>
	/// Returns false while Play has never run, so an effect whose Activate plays nothing stays
	/// alive until Deactivate sets killRequest.
	/// </summary>
	public virtual bool finished {
		get {
			if( this.killRequest )
			{
				return true;
			}
			if( this.m_animStat != null )
			{
				if( this.isPlay == false)
				{
					return false;
				}
				return (Helper.IsAnimationPlaying( this.m_animStat ) == false);
			}
			return false;
		}
	}
	public void Destroy()
	{
		UnityEngine.Object.Destroy( this.gameObject );
	}
}
