/*
 * Gathers the MeteoAnimation components under this object into a name-keyed table and runs one at
 * a time, disabling the previous one whenever another is enabled. Each public method builds the
 * table first if Start has not yet run. Update disables the current animation once it reports not
 * playing, which happens when a one-shot passes its last frame.
 */
using UnityEngine;
using System.Collections.Generic;


public class MeteoAnimationManager : MonoBehaviour {

	Dictionary<string, MeteoAnimation>	m_AnimationDictionary;
	
	string		m_CurrentAnimName = string.Empty;
	
	// Use this for initialization
	void Start () {
		if (m_AnimationDictionary == null) {
			// Dictionary.Add throws if two animations share an mAnimName; each one is disabled so
			// that none runs until Play picks it.
			m_AnimationDictionary = new Dictionary<string, MeteoAnimation>();
			MeteoAnimation[]	arcAnims = GetComponentsInChildren<MeteoAnimation>();
			foreach (MeteoAnimation anim in arcAnims) {
				m_AnimationDictionary.Add(anim.mAnimName, anim);
				anim.enabled = false;
			}
		}
	}
	
	public void Play(string animName, bool bReset) {
		if (m_AnimationDictionary == null) {
			// Builds the dictionary early if Play is called before Start.
			Start ();
		}
		// An unknown name leaves the current animation running.
		if (!m_AnimationDictionary.ContainsKey(animName)) {
			return;
		}
		
		MeteoAnimation	anim = null;
		
		if (m_CurrentAnimName.CompareTo(string.Empty) != 0) {
			anim = m_AnimationDictionary[m_CurrentAnimName];
			anim.enabled = false;
		}
		
		m_CurrentAnimName = animName;
		anim = m_AnimationDictionary[animName];
		// Without a reset, the animation resumes from its stored index and counter.
		if (bReset) {
			anim.Reset();
		}
		
		anim.enabled = true;
	}
	
	public bool IsPlaying(string animName) {
		if (m_AnimationDictionary == null) {
			Start ();
		}
		if (!m_AnimationDictionary.ContainsKey(animName)) {
			return false;
		}
		
		MeteoAnimation	anim = m_AnimationDictionary[animName];
		
		return anim.IsPlaying();
	}
	
	public void Stop() {
		if (m_AnimationDictionary == null) {
			Start ();
		}
		if (!m_AnimationDictionary.ContainsKey(m_CurrentAnimName)) {
			return;
		}
		
		MeteoAnimation	anim = m_AnimationDictionary[m_CurrentAnimName];
		anim.enabled = false;
		m_CurrentAnimName = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_CurrentAnimName.CompareTo(string.Empty) != 0) {
			MeteoAnimation	anim = m_AnimationDictionary[m_CurrentAnimName];
			if (!anim.IsPlaying()) {
				m_CurrentAnimName = string.Empty;
				anim.enabled = false;
			}
		}
	}
	
	public void SetAtlas(UIAtlas atlas) {
		if (m_AnimationDictionary == null) {
			Start ();
		}
		
		foreach (KeyValuePair<string, MeteoAnimation> item in m_AnimationDictionary) {
			item.Value.atlas = atlas;
		}
	}
}
