/*
 * Holds the last push registration ID and error message in static properties: Register fills the
 * ID from GCMPlugin, the string-taking instance methods overwrite them, and quitting has the
 * plugin release its Java handles.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour
{

	void Awake()
	{
		// Survives scene loads so the quit cleanup still runs.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start()
	{
	}
	
	void OnApplicationQuit()
	{
		GCMPlugin.onDestroy();
	}

	public static string registrationID { get; set; }
	public static string errorMessage { get; set; }

	public static void Register()
    {
		// Cleared first so an empty plugin result leaves null, not a stale ID.
		registrationID = null;
		errorMessage = null;
		string id = GCMPlugin.register();
		if(!string.IsNullOrEmpty(id))
        {
			registrationID = id;
        }
	}

	public static void setRegisteredOnServer(bool registered)
    {
		GCMPlugin.setRegisteredOnServer(registered);
    }

	public void RegisterOnServer(string reg)
	{
		registrationID = reg;
	}

    public void OnUnregistered(string reg)
    {
		registrationID = reg;
    }

    public void OnRegistered(string reg)
	{
		registrationID = reg;
	}

	public void OnError(string err)
	{
		errorMessage = err;
	}
}
