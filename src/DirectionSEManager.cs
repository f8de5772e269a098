/*
 * Plays a timed list of sound effects against a clock the caller supplies. Callers Clear, add
 * entries with Set, call Ready to sort them by time and arm playback, then call UpdatePlaying with
 * the elapsed seconds each frame; each entry plays once when that time reaches its own. End stops
 * and removes the audio sources started so far and disarms the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class DirectionSEManager : MonoBehaviour
{
	/// <summary>
	/// One scheduled effect: which sound to play and the second at which it starts.
	/// </summary>
	public class SEData
	{
		public SoundManager.eSE	seID;
		public float			sec;
		
		public SEData( SoundManager.eSE id, float second )
		{
			seID	= id;
			sec		= second;
		}
	}
	
	//-----------------------------------------
	private bool							m_bPlay;
	/// <summary>
	/// Index of the next unplayed entry in the sorted list; entries before it have already played.
	/// </summary>
	private	int								m_CurrentSEIndex;
	private	List<SEData>					m_SEList			= new List<SEData>();
	/// <summary>
	/// Audio sources returned by SoundManager for played entries, stopped and destroyed in End.
	/// </summary>
	private	List<AudioSource>				m_PlayingAudioList	= new List<AudioSource>();
	/// <summary>
	/// Only cleared; nothing shown adds to it.
	/// </summary>
	private	List<AudioSource>				m_StoppedAudioList	= new List<AudioSource>();
	
	//-----------------------------------------
	public void UpdatePlaying( float sec ) {
		// Does nothing until Ready is called and again after End.
		if( !m_bPlay ) {
			 return;
		}
		
		// Walks forward from the next unplayed entry and plays all that are due; with times 0.5,
		// 1.0 and 2.0, a call with 1.2 plays the first two and leaves the index at 2.
		for( int i = m_CurrentSEIndex; i < m_SEList.Count; i++ ){
			// Stops at the first entry not yet due, which relies on Ready having sorted the list.
			if( m_SEList[i].sec <= sec ){
				AudioSource audioSource = SoundManager.Instance.PlaySeMulti( (int)m_SEList[i].seID,1,1 );
				m_PlayingAudioList.Add( audioSource );
				m_CurrentSEIndex++;
			}else{
				break;
			}
		}
	}
	
	//-----------------------------------------
	public void Clear() {
		// Does not reset m_bPlay or the index, so a Clear while playing leaves the manager armed.
		m_SEList.Clear();
		m_PlayingAudioList.Clear();
		m_StoppedAudioList.Clear();
	}
	
	//-----------------------------------------
	public void Set( SEData data ){
		m_SEList.Add( data );
	}
	
	//-----------------------------------------
	public void Ready(){
		// List.Sort is not stable, so entries with equal times may play in either order.
		m_SEList.Sort( SEDataCompare );
		m_bPlay				= true;
		m_CurrentSEIndex	= 0;
	}
	
	//-----------------------------------------
	public void End(){
		// Sources already destroyed elsewhere compare equal to null in Unity and are skipped.
		foreach( AudioSource audio in m_PlayingAudioList ) {
			if( audio == null ) {
				continue;
			}
			
			audio.Stop();
			// Destroys the AudioSource component, not its GameObject.
			GameObject.Destroy( audio );
		}
		Clear();
		m_bPlay = false;
	}
	
	/// <summary>
	/// Orders by the sign of the time difference only: a time of 1.2 against 0.7 gives 1, so
	/// earlier times sort first.
	/// </summary>
	public static int SEDataCompare( SEData a, SEData b ){
		float check = a.sec - b.sec;
		if( check > 0 )
			return 1;
		else if( check < 0 )
			return -1;
		
		return 0;
	}
}
