using UnityEngine;
using Xunit;

public class EffectTests
{
	// The battle's effect manager is a scene object whose prefab fields the scene fills in. Here the start
	// effect's prefab is an object kept under an inactive holder, so the template never runs itself;
	// ActivateStartEffect instantiates it as the battle does (BattleMainManager: m_animEffectManager
	// .ActivateStartEffect(), then waits until IsPlaying turns false).
	[Fact]
	public void BattleStartEffectPlaysThroughTheFrameLoopAndIsRemovedWhenItEnds()
	{
		PlayerLoop.Reset();
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject prefab = new GameObject("BattleStartEffect");
		prefab.transform.parent = holder.transform;
		Animation anim = prefab.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { length = 0.5f }, "00");
		anim.AddClip(new AnimationClip { length = 0.5f }, "00a");
		prefab.AddComponent<BattleStartEffect>();

		GameObject managerObject = new GameObject("BattleAnimEffectManager");
		BattleAnimEffectManager manager = managerObject.AddComponent<BattleAnimEffectManager>();
		manager.m_startEffectPrefab = prefab;
		Assert.Same(manager, BattleAnimEffectManager.Instance);

		int id = manager.ActivateStartEffect();
		Assert.Equal(1, managerObject.transform.childCount);
		GameObject effect = managerObject.transform.GetChild(0).gameObject;

		PlayerLoop.RunFrame();
		Assert.True(manager.IsPlaying(id));
		Assert.True(effect.activeInHierarchy);
		Assert.True(effect.GetComponent<Animation>().IsPlaying("00"));

		int frames = 1;
		while (manager.IsPlaying(id) && frames < 600)
		{
			PlayerLoop.RunFrame();
			frames++;
		}
		// 0.5 s at 60 frames a second, and a frame or two for the manager to see it end.
		Assert.InRange(frames, 30, 33);
		PlayerLoop.RunFrame();
		Assert.True(effect == null);
		Assert.Equal(0, managerObject.transform.childCount);
		Assert.False(manager.IsPlaying(id));
		Assert.True(prefab != null);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}
}
