/*
 * Starts a clipping-size tween on a panel, runs frames, and checks the width is between start and
 * target midway, then exact at the end, with one callback and the tween disabled.
 */
using UnityEngine;
using Xunit;

public class TweenTests
{
	public class FinishReceiver : MonoBehaviour
	{
		public int calls;
		/// <summary>
		/// The tween calls this by the name in callWhenFinished, so counting catches repeats.
		/// </summary>
		void OnTweenFinished(UITweener tween) { calls++; }
	}

	[Fact]
	public void GameTweenReachesItsTargetAndCallsBackOnceThroughTheFrameLoop()
	{
		PlayerLoop.Reset();
		GameObject go = new GameObject("Panel");
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.clipRange = new Vector4(0f, 0f, 100f, 100f);
		FinishReceiver receiver = go.AddComponent<FinishReceiver>();

		TweenClipingSize tween = TweenClipingSize.Begin(go, 0.5f, new Vector4(0f, 0f, 300f, 200f));
		tween.eventReceiver = go;
		tween.callWhenFinished = "OnTweenFinished";

		PlayerLoop.RunFrames(10);
		// The range excludes both ends, so the width must have moved but not finished.
		Assert.InRange(panel.clipRange.z, 100.5f, 299.5f);
		Assert.Equal(0, receiver.calls);

		PlayerLoop.RunFrames(60);
		Assert.Equal(new Vector4(0f, 0f, 300f, 200f), panel.clipRange);
		Assert.Equal(1, receiver.calls);
		Assert.False(tween.enabled);
	}
}
