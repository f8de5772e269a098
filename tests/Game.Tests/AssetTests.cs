using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's art comes as asset bundles from the address that GAME_ASSET_URL points at the server stand-in.
/// </summary>
public class AssetTests
{
	// The town's building atlas, loaded with its outline text as BuildingAtlasLoader loads it: DynamicAssetMaker and
	// AtlasDynamicMaker queue it, CommonAssetBundle downloads it (WWW.LoadFromCacheOrDownload), and the atlas holds
	// the stand-in's blank texture under the file's name and the sprite that its outline gives.
	[Fact]
	public void BuildingAtlasDownloadsFromTheServerStandInWithItsOutline()
	{
		PlayerLoop.Reset();
		int port = TitleTests.StartServer(new GameServerStub.Store());
		Environment.SetEnvironmentVariable("GAME_ASSET_URL", "http://127.0.0.1:" + port + "/assets/");
		SystemDataManager.Create();
		new GameObject("CommonAssetBundle").AddComponent<CommonAssetBundle>();
		AtlasDynamicMaker maker = new GameObject("AtlasDynamicMaker").AddComponent<AtlasDynamicMaker>();
		maker.m_DynamicAtrasStrage = new GameObject("AtlasStrage");
		maker.m_DynamicSyaderMaterialZOff = new Material(Shader.Find("Unlit/Transparent Colored"));
		new GameObject("DynamicAssetMaker").AddComponent<DynamicAssetMaker>();

		uint handle = DynamicAssetMaker.Instance.CreateAtlas("Building/Building11", 1, AtlasDynamicMaker.eLoadType.ABWithTXT, clsCommonDefine.eRenderOrder.GeneralIconLow, 64, 64, 0, AtlasDynamicMaker.eShader.ZOff);
		for (int i = 0; i < 1000 && !DynamicAssetMaker.Instance.Sync(handle); i++)
		{
			PlayerLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(DynamicAssetMaker.Instance.Sync(handle));
		UIAtlas atlas = DynamicAssetMaker.Instance.GetAtlasArray(handle)[0];
		Assert.Equal("Building11", atlas.texture.name);
		Assert.Equal(GameServerStub.Bundles.HEIGHT, atlas.texture.height);
		UIAtlas.Sprite sprite = Assert.Single(atlas.spriteList);
		Assert.Equal("Building11", sprite.name);
		Assert.Equal(new Rect(0, 0, GameServerStub.Bundles.WIDTH, GameServerStub.Bundles.HEIGHT), sprite.outer);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}
}
