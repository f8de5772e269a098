// Stand-in for the publisher's account plug-in (ralbenorManager), as TitleMainManager and
// OtherRalbenorID call it: login with a callback, then the access token and user id. There is no
// account service here, so every sign-in is refused: the callback runs at once and no token or id
// is given.
using System;

public class ralbenorManager
{
	public delegate void ralbenorLoginCallbackHandler();

	private static ralbenorManager s_Instance;

	public static ralbenorManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new ralbenorManager();
			}
			return s_Instance;
		}
	}

	public void login(ralbenorLoginCallbackHandler callback)
	{
		Console.WriteLine("ralbenorManager.login: refused (no account service)");
		if (callback != null)
		{
			callback();
		}
	}

	public string getAccessToken()
	{
		return null;
	}

	public string getUserId()
	{
		return null;
	}
}
