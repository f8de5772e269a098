/*
 * Wraps a Java plugin object through static handles taken once in the static constructor; register
 * caches the returned ID for getRegistrationID, and onDestroy calls the Java side and then
 * disposes every handle.
 */
using UnityEngine;

public class GCMPlugin {

	static AndroidJavaClass unityPlayer = null;
	static AndroidJavaObject currentActivity = null;
	static AndroidJavaObject _plugin = null;

	static string _regID;

	static GCMPlugin()
	{
		// Off Android every handle stays null, so register returns an empty string and the other
		// calls do nothing.
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		using(unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}

		using(var pluginClass = new AndroidJavaClass("com.bribetor.shirokuro.GCMPlugin"))
		{
			_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
		}
	}

	public static string register()
	{
		if (_plugin == null)
			return string.Empty;

		if (currentActivity == null)
			return string.Empty;

		_regID = _plugin.Call<string>("register", currentActivity);
		return _regID;
	}

	public static void setRegisteredOnServer(bool registered)
    {
		if (_plugin != null)
			_plugin.Call("setRegisteredOnServer", currentActivity, registered);
	}

	public static void onDestroy()
	{
		// Unregisterはしないでdisposeするだけにしておく
		if(_plugin != null)
		{
			// Called before Dispose, since the handle can't be used afterwards.
			_plugin.Call("onDestroy", currentActivity);

			_plugin.Dispose();
		}

		if(currentActivity != null)
		{
			currentActivity.Dispose();
		}

		if (unityPlayer != null)
		{
			unityPlayer.Dispose();
		}
	}

	public static string getRegistrationID() {
		return _regID;
	}
}
