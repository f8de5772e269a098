// Unity engine stand-in: ParticleSystem. It keeps its settings and its play state by Time.time (emits nothing), so an
// effect that waits for IsAlive() to turn false ends: a non-looping system lives startDelay + duration + startLifetime
// after Play, a stopped one startLifetime more, a cleared one no longer.
using System;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public Vector3 angularVelocity3D;
			public float rotation;
			public float angularVelocity;
			public float size;
			public float lifetime;
			public float startLifetime;
			public float randomValue;
			public Color32 color;
		}

		bool m_playing;
		bool m_paused;
		float m_playAt;
		float m_endAt = float.NegativeInfinity;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startRotation;
		public Color startColor = Color.white;
		public float gravityModifier;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public int maxParticles = 1000;
		public float playbackSpeed = 1f;
		public ParticleSystemSimulationSpace simulationSpace;
		public uint randomSeed;

		// Emission ends (for a system that does not loop) at this time.
		float EmitEnd { get { return m_playAt + startDelay + duration; } }

		public bool isPlaying { get { return m_playing && !m_paused && (loop || Time.time < EmitEnd + startLifetime); } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !IsAlive(false) && !m_paused; } }
		/// <summary>
		/// This is always 0 here because nothing is emitted. Unity gives the number of live
		/// particles.
		/// </summary>
		public int particleCount { get { return 0; } }

		public float time
		{
			get { return m_playing ? Mathf.Min(Time.time - m_playAt, loop ? float.MaxValue : duration) : 0f; }
			set { m_playAt = Time.time - value; }
		}

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.m_paused)
				{
					p.m_paused = false;
					continue;
				}
				if (!p.m_playing)
				{
					p.m_playing = true;
					p.m_playAt = Time.time;
				}
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.m_playing)
				{
					float end = p.loop ? Time.time : Mathf.Min(Time.time, p.EmitEnd);
					p.m_endAt = end + p.startLifetime;
				}
				p.m_playing = false;
				p.m_paused = false;
			}
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
				p.m_paused = p.m_playing;
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
				p.m_endAt = float.NegativeInfinity;
		}

		/// <summary>
		/// count is ignored and no particles are made. The system is only kept alive for
		/// startLifetime more, so IsAlive stays true. Unity emits count particles.
		/// </summary>
		public void Emit(int count)
		{
			m_endAt = Mathf.Max(m_endAt, Time.time + startLifetime);
		}

		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.m_playing = true;
				p.m_paused = true;
				p.m_playAt = Time.time - t;
			}
		}

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.m_paused || (p.m_playing && (p.loop || Time.time < p.EmitEnd + p.startLifetime)) || Time.time < p.m_endAt)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Nothing is copied here and 0 is returned. Unity fills the array with the live particles.
		/// </summary>
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}
}
