using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the sound effects and the background music, each through AudioSources on this object.
/// An SE played with PlaySe restarts on its own source if it is already sounding; PlaySeMulti and
/// PlaySeLoop take a free source each time, so the same SE can overlap. The BGM fades in, out and
/// to a new volume over the time given. Clips are loaded from Resources by number
/// (Sound/SE/se_NNN, Sound/BGM/bgm_NNN).
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// The SEs the code calls by name (other calls give the SE number itself).
	/// </summary>
	public enum eSE
	{
		SE_TAP = 0,
		SYSTEM_BUTTON01,
		SYSTEM_BUTTON02,
		TAPPING_NAIL0,
		SE_022_SYSTEM_MEDAL_GET,
		SE_028_MAIL_HISTORY,
		SE_037_GET_MISSON,
		SE_078_LEVELUP,
		SE_EFF_TREASURE_SCROLL,
		SE_EFF_TREASURE_OPEN,
		SE_EFF_TREASURE_FLOWER,
		OBJECT_SEARCH_BOX_SHAKE,
		OBJECT_SEARCH_BOX_FLASH,
		OBJECT_SEARCH_BOX_OPEN2,
		OBJECT_SEARCH_BOX_OPEN3,
		OBJECT_SEARCH_BOX_OPEN4,
		MOVE,
		MOVE2,
		BT013_MISS_H,
		BT015_FIRE_H,
		BT017_GUN_H,
		BT020_RECI,
		BT_S_RICOCHET,
		COM_EFF_FIRE,
		reactions14,
		reactions16,
		reactions18,
		reactions19,
		reactions24b,
		SE_ROULETTE_ROLLING_1,
		SE_ROULETTE_STOP_1,
		Tutorial_SE_0001,
		eGacha_Fusuma_Open,
		eGacha_Cutting,
		eGacha_Crack,
		eGacha_Break,
		eGacha_Get_Normal,
		eGacha_Get_Normal_Short,
		eGacha_Get_Rare,
		eGacha_Get_Rare_Short,
	}

	const string SE_PATH = "Sound/SE/se_";
	const string BGM_PATH = "Sound/BGM/bgm_";

	Dictionary<int, AudioClip> m_ClipDic = new Dictionary<int, AudioClip>();
	Dictionary<int, AudioSource> m_SeSourceDic = new Dictionary<int, AudioSource>();
	List<AudioSource> m_SourceList = new List<AudioSource>();

	AudioSource m_BgmSource;
	int m_BgmID = -1;
	float m_BgmVolume = 1f;			// volume the current BGM was asked to play at
	float m_BgmVolumeRate = 1f;		// SetVolumBgm's rate of that volume
	float m_FadeFrom = 1f;
	float m_FadeTo = 1f;
	float m_FadeTime = 0f;
	float m_FadeSec = 0f;
	bool m_bStopAfterFade = false;

	public static SoundManager mInstance = null;
	public static SoundManager Instance { get { return mInstance; } }

	void Awake()
	{
		mInstance = this;
	}

	public AudioClip GetAudioClip( int id )
	{
		AudioClip clip;
		if( !m_ClipDic.TryGetValue( id, out clip ) )
		{
			clip = Resources.Load( SE_PATH + id.ToString( "000" ), typeof( AudioClip ) ) as AudioClip;
			m_ClipDic[ id ] = clip;
		}
		return clip;
	}

	public void PlaySe( int id, float volume = 1f, float pitch = 1f, float delay = 0f )
	{
		AudioSource source;
		if( !m_SeSourceDic.TryGetValue( id, out source ) )
		{
			source = gameObject.AddComponent<AudioSource>();
			m_SeSourceDic[ id ] = source;
		}
		play( source, id, volume, pitch, delay, false );
	}

	public void PlaySe( eSE id, float volume = 1f, float pitch = 1f, float delay = 0f )
	{
		PlaySe( (int)id, volume, pitch, delay );
	}

	public AudioSource PlaySeMulti( int id, float volume, float pitch )
	{
		AudioSource source = getFreeSource();
		play( source, id, volume, pitch, 0f, false );
		return source;
	}

	public AudioSource PlaySeLoop( int id, float volume, float pitch )
	{
		AudioSource source = getFreeSource();
		play( source, id, volume, pitch, 0f, true );
		return source;
	}

	public AudioSource PlaySeLoop( eSE id, float volume, float pitch )
	{
		return PlaySeLoop( (int)id, volume, pitch );
	}

	public void StopSeLoop( AudioSource source )
	{
		if( source != null )
		{
			source.Stop();
			source.loop = false;
		}
	}

	/// <summary>Plays BGM number id, fading in over fadeTime; the same BGM already playing goes on.</summary>
	public void PlayBgm( int id, float volume = 1f, float pitch = 1f, float fadeTime = 0f )
	{
		if( m_BgmSource == null )
		{
			m_BgmSource = gameObject.AddComponent<AudioSource>();
			m_BgmSource.playOnAwake = false;
		}
		m_BgmVolume = volume;
		m_BgmSource.pitch = pitch;
		m_bStopAfterFade = false;
		if( m_BgmID == id && m_BgmSource.isPlaying )
		{
			startFade( m_BgmSource.volume, m_BgmVolume * m_BgmVolumeRate, fadeTime );
			return;
		}
		m_BgmID = id;
		m_BgmSource.clip = Resources.Load( BGM_PATH + id.ToString( "000" ), typeof( AudioClip ) ) as AudioClip;
		m_BgmSource.loop = true;
		m_BgmSource.volume = 0f;
		m_BgmSource.Play();
		startFade( 0f, m_BgmVolume * m_BgmVolumeRate, fadeTime );
	}

	/// <summary>Fades the BGM out over fadeTime and stops it.</summary>
	public void StopBgm( float fadeTime )
	{
		if( m_BgmSource == null )
		{
			return;
		}
		startFade( m_BgmSource.volume, 0f, fadeTime );
		m_bStopAfterFade = true;
	}

	/// <summary>Sets the BGM to rate times its volume over fadeTime (0 mutes it, 1 restores it).</summary>
	public void SetVolumBgm( float rate, float fadeTime )
	{
		m_BgmVolumeRate = rate;
		if( m_BgmSource != null && !m_bStopAfterFade )
		{
			startFade( m_BgmSource.volume, m_BgmVolume * m_BgmVolumeRate, fadeTime );
		}
	}

	void Update()
	{
		if( m_BgmSource == null || m_FadeSec >= m_FadeTime )
		{
			return;
		}
		m_FadeSec += Time.deltaTime;
		float rate = m_FadeTime > 0f ? Mathf.Clamp01( m_FadeSec / m_FadeTime ) : 1f;
		m_BgmSource.volume = Mathf.Lerp( m_FadeFrom, m_FadeTo, rate );
		if( rate >= 1f )
		{
			endFade();
		}
	}

	private void startFade( float from, float to, float fadeTime )
	{
		m_FadeFrom = from;
		m_FadeTo = to;
		m_FadeTime = fadeTime;
		m_FadeSec = 0f;
		if( fadeTime <= 0f )
		{
			m_BgmSource.volume = to;
			endFade();
		}
	}

	private void endFade()
	{
		m_FadeSec = m_FadeTime;
		if( m_bStopAfterFade )
		{
			m_BgmSource.Stop();
			m_BgmID = -1;
			m_bStopAfterFade = false;
		}
	}

	private void play( AudioSource source, int id, float volume, float pitch, float delay, bool loop )
	{
		source.clip = GetAudioClip( id );
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;
		if( delay > 0f )
		{
			source.PlayDelayed( delay );
		}
		else
		{
			source.Play();
		}
	}

	// A source that is not sounding (and not held for one SE by PlaySe), or a new one.
	private AudioSource getFreeSource()
	{
		foreach( AudioSource source in m_SourceList )
		{
			if( !source.isPlaying )
			{
				return source;
			}
		}
		AudioSource added = gameObject.AddComponent<AudioSource>();
		added.playOnAwake = false;
		m_SourceList.Add( added );
		return added;
	}
}
