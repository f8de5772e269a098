using UnityEngine;
using Xunit;

/// <summary>
/// A card's art: its portrait on the card detail and the small icons, loaded from their bundles on the
/// asset server stand-in through DynamicAssetMaker and AtlasDynamicMaker.
/// </summary>
public class CardTests
{
	[Fact]
	public void CardsPortraitAndSmallIconsLoadFromTheirBundles()
	{
		TownTests.Stage( null );
		TownTests.AssetLoaders();
		SmallIconLoader.m_Instance = null;
		CommanderDetailController detail = TownTests.Fill( TitleTests.Make<CommanderDetailController>( "CommanderDetail" ) );
		PlayerLoop.RunFrames( 2 );

		// the first card of the server's pool
		CardData card = new CardData( (CardParam.eID)1000, 1, 0 );
		detail.UpdateData( card );
		detail.Disp();
		Assert.True( TownTests.RunUntil( () => detail.m_UIObject.activeSelf ) );
		ABVersionParam.Element portrait = ABVersionParam.Get( CardParam.Get( card.cardID ).m_CardTextureID );
		Assert.NotNull( detail.m_SpriteChara.atlas );
		Assert.Equal( portrait.m_FileName + "0000", detail.m_SpriteChara.spriteName );

		SmallIconLoader icons = SmallIconLoader.GetInstance();
		icons.LoadCastle();
		Assert.True( TownTests.RunUntil( icons.IsEnd ) );
		icons.CreateAtlas();
		Assert.NotNull( icons.GetIcon( card.cardID ) );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
