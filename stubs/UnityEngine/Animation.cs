// Unity engine stand-in: legacy Animation, AnimationState, AnimationClip, AnimationCurve and Keyframe. States keep
// time by Time.time (nothing is posed); curves evaluate for real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 60f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		readonly Animation m_owner;
		float m_time;
		float m_stamp;
		bool m_enabled;
		float m_speed = 1f;
		WrapMode m_wrapMode;

		public string name;
		public AnimationClip clip;
		public float weight;
		public int layer;
		public AnimationBlendMode blendMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner;
			this.clip = clip;
			this.name = name;
			m_stamp = Time.time;
		}

		// Brings the time up to now; a state that does not wrap stops (and rewinds) once it has run its length.
		void Advance()
		{
			float now = Time.time;
			if (m_enabled)
			{
				m_time += (now - m_stamp) * m_speed;
				WrapMode w = wrapMode;
				if ((w == WrapMode.Once || w == WrapMode.Default) && (m_speed >= 0f ? m_time >= length : m_time <= 0f))
				{
					m_enabled = false;
					m_time = 0f;
				}
			}
			m_stamp = now;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		public WrapMode wrapMode
		{
			get
			{
				if (m_wrapMode != WrapMode.Default)
					return m_wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default)
					return clip.wrapMode;
				return m_owner.wrapMode;
			}
			set { Advance(); m_wrapMode = value; }
		}

		public float time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get { return m_speed; } set { Advance(); m_speed = value; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		public bool enabled { get { Advance(); return m_enabled; } set { Advance(); m_enabled = value; } }

		internal AnimationState CopyFor(Animation owner)
		{
			return new AnimationState(owner, this);
		}

		AnimationState(Animation owner, AnimationState from) : this(owner, from.clip, from.name)
		{
			m_wrapMode = from.m_wrapMode;
			m_speed = from.m_speed;
			weight = from.weight;
			layer = from.layer;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;

		public WrapMode wrapMode;
		public bool playAutomatically = true;
		public bool animatePhysics;

		public AnimationClip clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				if (value != null && this[value.name] == null)
					AddClip(value, value.name);
			}
		}

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return m_states.Exists(s => s.enabled); }
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.ToArray().GetEnumerator();
		}

		public int GetClipCount() { return m_states.Count; }

		// An instantiated copy gets states of its own, stopped, like the original's.
		internal override void AfterClone(Dictionary<Object, Object> map)
		{
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				Animation original = kv.Key as Animation;
				if (ReferenceEquals(kv.Value, this) && !ReferenceEquals(original, null))
				{
					m_states.Clear();
					foreach (AnimationState s in original.m_states)
						m_states.Add(s.CopyFor(this));
				}
			}
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_states.Add(new AnimationState(this, clip, newName));
		}

		/// <summary>
		/// firstFrame and lastFrame are ignored here; Unity builds a clip of just those frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			AddClip(clip, newName);
		}

		public void RemoveClip(string clipName)
		{
			m_states.RemoveAll(s => s.name == clipName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			m_states.RemoveAll(s => s.clip == clip);
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return m_clip != null && Play(m_clip.name); }
		/// <summary>
		/// The mode is ignored: every other state stops whatever its layer, where Unity's
		/// StopSameLayer stops only that layer.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		// Stops the others and starts this state from its current time (from the start if it had stopped).
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null)
				return false;
			foreach (AnimationState s in m_states)
			{
				if (s != target)
					s.enabled = false;
			}
			if (!target.enabled)
				target.time = target.speed < 0f ? target.length : 0f;
			target.weight = 1f;
			target.enabled = true;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// No fade here: the state starts at full weight at once, where Unity fades over
		/// fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		/// <summary>
		/// The weight is set at once; Unity moves it towards targetWeight over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null)
				return;
			s.weight = targetWeight;
			s.enabled = true;
		}

		/// <summary>
		/// Plays at once and stops the others; Unity waits for them to finish first.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }

		public void Stop()
		{
			foreach (AnimationState s in m_states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in m_states)
				s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.time = 0f;
		}

		/// <summary>
		/// Does nothing here; Unity applies the current state of every animation at once.
		/// </summary>
		public void Sample() { }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		public int tangentMode;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
			tangentMode = 0;
		}
	}

	public class AnimationCurve
	{
		List<Keyframe> m_keys = new List<Keyframe>();

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve() { }

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set
			{
				m_keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_keys.Count; } }

		public Keyframe this[int index] { get { return m_keys[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int AddKey(Keyframe key)
		{
			if (m_keys.Exists(k => k.time == key.time))
				return -1;
			int i = 0;
			while (i < m_keys.Count && m_keys[i].time < key.time)
				i++;
			m_keys.Insert(i, key);
			return i;
		}

		public int MoveKey(int index, Keyframe key)
		{
			m_keys.RemoveAt(index);
			return AddKey(key);
		}

		public void RemoveKey(int index) { m_keys.RemoveAt(index); }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		// Cubic Hermite between the two keys around t, with the out-tangent of the left key and the in-tangent
		// of the right one (slopes in value per unit time). Outside the keys, Loop and PingPong repeat the curve;
		// other modes hold the end value.
		public float Evaluate(float time)
		{
			int n = m_keys.Count;
			if (n == 0)
				return 0f;
			if (n == 1)
				return m_keys[0].value;
			float t0 = m_keys[0].time, t1 = m_keys[n - 1].time, span = t1 - t0;
			if (span > 0f && (time < t0 || time > t1))
			{
				WrapMode mode = time < t0 ? preWrapMode : postWrapMode;
				if (mode == WrapMode.Loop)
					time = t0 + Repeat(time - t0, span);
				else if (mode == WrapMode.PingPong)
				{
					float r = Repeat(time - t0, span * 2f);
					time = t0 + (r > span ? span * 2f - r : r);
				}
			}
			if (time <= t0)
				return m_keys[0].value;
			if (time >= t1)
				return m_keys[n - 1].value;
			int i = 1;
			while (m_keys[i].time < time)
				i++;
			Keyframe a = m_keys[i - 1], b = m_keys[i];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
				return a.value;
			float s = (time - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		static float Repeat(float t, float length)
		{
			return t - (float)Math.Floor(t / length) * length;
		}
	}
}
