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
		GameObject prefab = HeldPrefab("BattleStartEffect");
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

	// The battle's EffectBase effects come from asset bundles: EffectManagerEx.Create queues the file, CommonAssetBundle
	// loads it (WWW.LoadFromCacheOrDownload) and the manager instantiates the prefab. The bundle stands in the cache
	// as the editor would have built it from the prefab (Caching.AddBuiltBundle); the battle creates its effects
	// auto-played and auto-killed (BattleUnit, BattleSubUnit), so the manager deletes it once it has ended.
	[Fact]
	public void BattleEffectLoadsFromItsBundlePlaysAndIsRemovedWhenItEnds()
	{
		PlayerLoop.Reset();
		SystemDataManager.Create();
		new GameObject("CommonAssetBundle").AddComponent<CommonAssetBundle>();
		EffectManagerEx manager = new GameObject("EffectManagerEx").AddComponent<EffectManagerEx>();
		Assert.Same(manager, EffectManagerEx.Instance);

		GameObject prefab = GrenadePrefab();
		string url = ABInfo.ASSETSERVER_URL + "AssetBundles_Android/Effect/BEffect_Grenade.mrabi";
		Caching.AddBuiltBundle(CommonAssetBundle.CreateStampedURL(url, 3), 3, prefab);

		uint ticket = EffectManagerEx.Instance.Create("BEffect_Grenade", 3, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, new Vector3(5, 0, 0), true, true);
		GameObject effect = null;
		bool alive = false;
		int frames = 0;
		while (EffectManagerEx.Instance.IsContain(ticket) && frames < 600)
		{
			PlayerLoop.RunFrame();
			frames++;
			if (effect == null && EffectManagerEx.Instance.IsContain(ticket) && EffectManagerEx.Instance.Sync(ticket))
				effect = EffectManagerEx.Instance.GetEffect(ticket);
			alive |= effect != null && effect.GetComponent<EffectGrenadeBurst>().IsAlive();
		}
		Assert.True(alive);
		// Its longest part, the smoke, lives 0.8 to 1 s (60 frames a second), plus the frames to load and for the
		// manager to see it end.
		Assert.InRange(frames, 48, 64);
		Assert.False(EffectManagerEx.Instance.IsContain(ticket));
		PlayerLoop.RunFrame();
		Assert.True(effect == null);
		// The manager also destroys the loaded asset with its last effect.
		Assert.True(prefab == null);
		Assert.Equal(0, manager.transform.childCount);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// A download that fails (the bundle is not on the server yet) is tried again; once the bundle is there the
	// effect loads and plays.
	[Fact]
	public void BattleEffectLoadsOnRetryAfterItsDownloadFails()
	{
		PlayerLoop.Reset();
		SystemDataManager.Create();
		new GameObject("CommonAssetBundle").AddComponent<CommonAssetBundle>();
		new GameObject("EffectManagerEx").AddComponent<EffectManagerEx>();
		GameObject prefab = GrenadePrefab();
		string url = ABInfo.ASSETSERVER_URL + "AssetBundles_Android/Effect/BEffect_Grenade.mrabi";

		uint ticket = EffectManagerEx.Instance.Create("BEffect_Grenade", 7, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, new Vector3(5, 0, 0), true, true);
		PlayerLoop.RunFrame();
		uint download = CommonAssetBundle.Instance.mDownLoad(url, 7);
		Assert.True(TownTests.RunUntil(() => CommonAssetBundle.Instance.mGetDownLoadState(download) == CommonAssetBundle.eDownLoadState.error));
		Caching.AddBuiltBundle(CommonAssetBundle.CreateStampedURL(url, 7), 7, prefab);

		Assert.True(TownTests.RunUntil(() => EffectManagerEx.Instance.Sync(ticket) && EffectManagerEx.Instance.GetEffect(ticket).GetComponent<EffectGrenadeBurst>().IsAlive(), 30));
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// A weapon effect whose prefab carries its own plain renderers hands the first two to its builder one by one
	// (EffectWeapon_BarrelBurst.Awake), which takes any EffectMeshRenderer.
	[Fact]
	public void WeaponEffectWithItsOwnPlainRenderersLoadsAndPlays()
	{
		PlayerLoop.Reset();
		SystemDataManager.Create();
		new GameObject("CommonAssetBundle").AddComponent<CommonAssetBundle>();
		new GameObject("EffectManagerEx").AddComponent<EffectManagerEx>();
		GameObject prefab = HeldPrefab("BEffect_BarrelBurst");
		prefab.AddComponent<EffectMeshRenderer>();
		prefab.AddComponent<EffectMeshRenderer>();
		UVRect[] uv = { new UVRect(0, 0, 1, 1) };
		ColorSet[] color = { new ColorSet() };
		prefab.AddComponent<EffectWeapon_BarrelBurst>().m_rule = new EffectWeapon_BarrelBurst_Builder.Rule { size = 1, lifeSpanSec = 1, coreColor = color, coreUVRect = uv, burstColor = color, burstUVRect = uv, sonicColor = Color.white, sonicUVRect = uv[0], impactColor = Color.white, impactUVRect = uv[0], impactUVRectRepeatCount = 1 };
		string url = ABInfo.ASSETSERVER_URL + "AssetBundles_Android/Effect/BEffect_BarrelBurst.mrabi";
		Caching.AddBuiltBundle(CommonAssetBundle.CreateStampedURL(url, 3), 3, prefab);

		uint ticket = EffectManagerEx.Instance.Create("BEffect_BarrelBurst", 3, clsCommonDefine.eLayer.NguiLowGame, EffectManagerEx.eType.Particles, Vector3.zero, true, true);
		bool alive = false;
		for (int frames = 0; EffectManagerEx.Instance.IsContain(ticket) && frames < 600; frames++)
		{
			PlayerLoop.RunFrame();
			GameObject effect = EffectManagerEx.Instance.IsContain(ticket) && EffectManagerEx.Instance.Sync(ticket) ? EffectManagerEx.Instance.GetEffect(ticket) : null;
			alive |= effect != null && effect.GetComponent<EffectWeapon_BarrelBurst>().IsAlive();
		}
		Assert.True(alive);
		Assert.False(EffectManagerEx.Instance.IsContain(ticket));
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// An effect's prefab, kept under an inactive holder so the template never runs itself.
	static GameObject HeldPrefab(string name)
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject prefab = new GameObject(name);
		prefab.transform.parent = holder.transform;
		return prefab;
	}

	// The grenade's prefab: two renderers of its own and a burst whose parts live about a second.
	static GameObject GrenadePrefab()
	{
		GameObject prefab = HeldPrefab("BEffect_Grenade");
		prefab.AddComponent<EffectMeshAutoUpdateRenderer>();
		prefab.AddComponent<EffectMeshAutoUpdateRenderer>();
		UVRect[] uv = { new UVRect(0, 0, 1, 1) };
		ColorSet[] color = { new ColorSet() };
		prefab.AddComponent<EffectGrenadeBurst>().m_rule = new EffectGrenadeBurstBuilder.Rule { size = 1, lifeSpanSec = 1, fireColor = color, fireUVRect = uv, smokeColor = color, smokeUVRect = uv, impactColor = Color.white, impactUVRect = uv[0], impactUVRectRepeatCount = 1 };
		return prefab;
	}
}
