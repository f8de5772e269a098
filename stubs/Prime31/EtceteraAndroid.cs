// Stand-in for the Prime31 Etcetera plug-in's inline web view (Android), as EtceteraAccess calls it. Nothing is
// shown: it keeps the page it was asked to show, and writes each call to standard output.
using System;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		private static string s_ShownUrl;

		public static void inlineWebViewShow(string url, int x, int y, int width, int height)
		{
			s_ShownUrl = url;
			Console.WriteLine("Prime31.EtceteraAndroid.inlineWebViewShow: " + url + " at " + x + "," + y + " size " + width + "x" + height);
		}

		public static void inlineWebViewClose()
		{
			if (s_ShownUrl == null)
				return;
			Console.WriteLine("Prime31.EtceteraAndroid.inlineWebViewClose: " + s_ShownUrl);
			s_ShownUrl = null;
		}
	}
}
