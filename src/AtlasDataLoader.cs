using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アトラスの座標テキストを読み込む
/// The outline text beside an atlas texture (AtlasDynamicMaker, RSWithTXT / ABWithTXT) is the
/// texture packer's JSON: "frames" maps each sprite file name to its "frame" rect in pixels, and
/// a trimmed sprite also gives "spriteSourceSize" and "sourceSize". The sprite is named without
/// the file extension; trimmed edges become the sprite's padding (a share of the frame size).
/// </summary>
public static class AtlasDataLoader {

	public static void LoadSpriteData( UIAtlas atlas, TextAsset asset ) {
		if( atlas == null || asset == null ) {
			return;
		}
		LitJson.JsonData root = LitJson.JsonMapper.ToObject( asset.text );
		LitJson.JsonData frames = root[ "frames" ];

		List<UIAtlas.Sprite> spriteList = new List<UIAtlas.Sprite>();
		foreach( string key in frames.Keys ) {
			LitJson.JsonData data = frames[ key ];
			LitJson.JsonData frame = data[ "frame" ];

			UIAtlas.Sprite sprite = new UIAtlas.Sprite();
			sprite.name = System.IO.Path.GetFileNameWithoutExtension( key );
			sprite.outer = new Rect( ToFloat( frame[ "x" ] ), ToFloat( frame[ "y" ] ), ToFloat( frame[ "w" ] ), ToFloat( frame[ "h" ] ) );
			sprite.inner = sprite.outer;
			sprite.rotated = data.Keys.Contains( "rotated" ) && (bool)data[ "rotated" ];

			if( data.Keys.Contains( "trimmed" ) && (bool)data[ "trimmed" ] ) {
				LitJson.JsonData trim = data[ "spriteSourceSize" ];
				LitJson.JsonData source = data[ "sourceSize" ];
				float w = sprite.outer.width;
				float h = sprite.outer.height;
				if( w > 0f && h > 0f ) {
					float left = ToFloat( trim[ "x" ] );
					float top = ToFloat( trim[ "y" ] );
					sprite.paddingLeft		= left / w;
					sprite.paddingTop		= top / h;
					sprite.paddingRight		= ( ToFloat( source[ "w" ] ) - ( left + ToFloat( trim[ "w" ] ) ) ) / w;
					sprite.paddingBottom	= ( ToFloat( source[ "h" ] ) - ( top + ToFloat( trim[ "h" ] ) ) ) / h;
				}
			}
			spriteList.Add( sprite );
		}
		atlas.spriteList = spriteList;
	}

	private static float ToFloat( LitJson.JsonData data ) {
		if( data.IsInt ) return (float)(int)data;
		if( data.IsLong ) return (float)(long)data;
		return (float)(double)data;
	}
}
