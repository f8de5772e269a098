// NGUI stand-in: Localization, the strings of the current language by key, read from its language file
// ("key = value" lines). `instance` is the one in the scene, or null.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	public TextAsset[] languages;

	static Localization mInstance;
	Dictionary<string, string> mDictionary;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
				mInstance = Object.FindObjectOfType<Localization>();
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null)
			mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}

	/// <summary>The text of key in the current language; the key itself when there is none.</summary>
	public string Get(string key)
	{
		if (mDictionary == null)
			Load();
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	void Load()
	{
		mDictionary = new Dictionary<string, string>();
		if (languages == null || languages.Length == 0 || languages[0] == null)
			return;
		foreach (string raw in languages[0].text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//"))
				continue;
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}
}
