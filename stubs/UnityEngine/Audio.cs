// Unity engine stand-in: AudioSource, AudioClip and AudioListener. Nothing sounds; a source plays for its clip's
// length (by Time.time) so that isPlaying turns false when a one-shot sound would have ended.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public int samples;
		public int frequency = 44100;
		public int channels = 2;
	}

	public class AudioSource : Behaviour
	{
		bool m_playing;
		bool m_paused;
		float m_startAt;
		float m_pausedTime;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float panStereo;

		float Length { get { return clip != null && pitch > 0f ? clip.length / pitch : 0f; } }

		public bool isPlaying
		{
			get { return m_playing && !m_paused && (loop || Time.time - m_startAt < Length); }
		}

		public float time
		{
			get { return m_paused ? m_pausedTime : (m_playing ? (Time.time - m_startAt) * pitch : 0f); }
			set { m_startAt = Time.time - (pitch != 0f ? value / pitch : 0f); m_pausedTime = value; }
		}

		public void Play()
		{
			m_playing = true;
			m_paused = false;
			m_startAt = Time.time;
		}

		/// <summary>
		/// The delay is ignored and play starts at once; Unity delays the start by that many
		/// samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }

		public void PlayDelayed(float delay)
		{
			Play();
			m_startAt = Time.time + delay;
		}

		/// <summary>
		/// Both overloads do nothing and leave isPlaying unchanged; Unity plays the clip once
		/// without stopping the current one.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
		}

		public void Pause()
		{
			if (m_playing && !m_paused)
			{
				m_pausedTime = time;
				m_paused = true;
			}
		}

		public void UnPause()
		{
			if (m_paused)
			{
				m_paused = false;
				time = m_pausedTime;
			}
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
