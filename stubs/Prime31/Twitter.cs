// Stand-in for the Prime31 Twitter plug-in (TwitterCombo, TwitterManager) as TwitterAccess calls it.
// No Twitter account can log in on this machine: the login dialog answers "login failed" and a post
// answers "request failed". Each call is written to standard output.
using System;

namespace Prime31
{
	public static class TwitterCombo
	{
		public static void init(string consumerKey, string consumerSecret)
		{
			Console.WriteLine("Prime31.TwitterCombo.init");
		}

		public static bool isLoggedIn()
		{
			return false;
		}

		public static void showLoginDialog()
		{
			Console.WriteLine("Prime31.TwitterCombo.showLoginDialog");
			TwitterManager.OnLoginFailed("Twitter is not available here");
		}

		public static void postStatusUpdate(string status)
		{
			Console.WriteLine("Prime31.TwitterCombo.postStatusUpdate: " + status);
			TwitterManager.OnRequestDidFail("not logged in");
		}

		public static void logout()
		{
			Console.WriteLine("Prime31.TwitterCombo.logout");
		}
	}

	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;
		public static event Action<bool> tweetSheetCompletedEvent;

		internal static void OnLoginFailed(string error)
		{
			if (loginFailedEvent != null)
				loginFailedEvent(error);
		}

		internal static void OnRequestDidFail(string error)
		{
			if (requestDidFailEvent != null)
				requestDidFailEvent(error);
		}
	}
}
