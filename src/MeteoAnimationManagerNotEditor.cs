/*
 * Keeps the MeteoAnimationNotEditor components on this same GameObject in a name-keyed table, runs
 * Setup on each and leaves all of them disabled, then plays one at a time through Play and Stop.
 * The table must be built before IsPlaying or Stop is called, since only Setup, Play and SetAtlas
 * build it. Update drops and disables the current animation once it stops reporting playing, as a
 * one-shot does after its last frame.
 */
using UnityEngine;
using System.Collections.Generic;


public class MeteoAnimationManagerNotEditor : MonoBehaviour {

	Dictionary<string, MeteoAnimationNotEditor>	m_AnimationDictionary;
	
	MeteoAnimationNotEditor	m_currentAnim;
	
	string		m_CurrentAnimName = string.Empty;
	public bool isHackFrame { get; private set; }
	
	/// <summary>
	/// Returns the current animation's Update count since its last frame change, or 0 when nothing
	/// is current.
	/// </summary>
	public int frame {
		get {
			if (m_currentAnim != null) {
				return m_currentAnim.frame;
			}
			return 0;
		}
	}
	
	public void Setup() {
		if (m_AnimationDictionary == null) {
			m_AnimationDictionary = new Dictionary<string, MeteoAnimationNotEditor>();
			MeteoAnimationNotEditor[]	arcAnims = GetComponents<MeteoAnimationNotEditor>();
			foreach (MeteoAnimationNotEditor anim in arcAnims) {
				// Setup runs here so each animation has its UISprite before it is disabled, which
				// lets Reset change the sprite straight away.
				anim.Setup();
				m_AnimationDictionary.Add(anim.mAnimName, anim);
				anim.enabled = false;
			}
		}
	}
	
	public void Play(string animName, bool bReset) {
		if (m_AnimationDictionary == null) {
			Setup();
		}
		// An unknown name keeps the current animation running.
		if (!m_AnimationDictionary.ContainsKey(animName)) {
			return;
		}
		
		if (m_currentAnim != null) {
			m_currentAnim.enabled = false;
		}
		
		m_CurrentAnimName = animName;
		
		m_currentAnim = m_AnimationDictionary[animName];
		if (bReset) {
			m_currentAnim.Reset();
		}
		
		m_currentAnim.enabled = true;
	}
	
	public bool IsPlaying(string animName) {
		if (!m_AnimationDictionary.ContainsKey(animName)) {
			return false;
		}
		
		if (m_CurrentAnimName == animName && m_currentAnim != null) {
			return m_currentAnim.IsPlaying();	
		}
		
		MeteoAnimationNotEditor	anim = m_AnimationDictionary[animName];
		
		return anim.IsPlaying();
	}
	
	public void Stop() {
		if (!m_AnimationDictionary.ContainsKey(m_CurrentAnimName)) {
			return;
		}
		
		if (m_currentAnim != null) {
			m_currentAnim.enabled = false;
		}
		else {
			MeteoAnimationNotEditor	anim = m_AnimationDictionary[m_CurrentAnimName];
			anim.enabled = false;
		}
		m_CurrentAnimName = string.Empty;
		m_currentAnim = null;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_currentAnim != null) {
			if (!m_currentAnim.IsPlaying()) {
				m_CurrentAnimName = string.Empty;
				m_currentAnim.enabled = false;
				m_currentAnim = null;
			}
		}
	}
	
	public void SetAtlas(UIAtlas atlas) {
		if (m_AnimationDictionary == null) {
			Setup();
		}
		
		foreach (KeyValuePair<string, MeteoAnimationNotEditor> item in m_AnimationDictionary) {
			item.Value.atlas = atlas;
		}
	}
}
