// Unity engine stand-in: what a coroutine may yield (YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, Coroutine, AsyncOperation, CustomYieldInstruction); PlayerLoop resumes the coroutine.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// A running coroutine; yielding it waits until it has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		internal object m_Wait;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}
	}

	// An operation that ends later (a level load, an asset request); yielding it waits until isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal string m_LevelName;
		internal int m_LevelIndex;
		internal bool m_Additive;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }

		// An operation that is already over.
		internal static AsyncOperation Done()
		{
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			op.progress = 1f;
			return op;
		}
	}

	// A yield that waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
}
