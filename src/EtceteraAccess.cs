using UnityEngine;

/// <summary>
/// Etceteraアクセスクラス: the game's wrapper over the Etcetera plug-in's inline web view (the news page of the
/// maintenance window and the gacha screen). Position and size come in screen pixels.
/// </summary>
public class EtceteraAccess
{
	private static EtceteraAccess mInstance = null;

	public static EtceteraAccess Instance
	{
		get
		{
			if( mInstance == null )
			{
				mInstance = new EtceteraAccess();
			}
			return mInstance;
		}
	}

	private EtceteraAccess()
	{
	}

	//WebView表示
	public void WebViewOpen( string url, Vector2 pos, Vector2 size )
	{
		Prime31.EtceteraAndroid.inlineWebViewShow( url, (int)pos.x, (int)pos.y, (int)size.x, (int)size.y );
	}

	//WebView終了
	public void WebViewClose()
	{
		Prime31.EtceteraAndroid.inlineWebViewClose();
	}
}
