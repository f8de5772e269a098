/*
 * Persistent Unity behaviour that passes the engine's lifecycle callbacks to the shared common
 * system and the static game master. The first instance takes the static slot and survives scene
 * loads. Awake creates the common system, so Start, Update and the other callbacks can use it.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour
{
	private static GameMaster mInstance = null;
	public static GameMaster Instance
	{
		get
		{
			return GameMaster.mInstance;
		}
	}

	private void Awake()
	{
		// A later copy destroys itself, so each forwarded callback runs only once per frame.
		if (GameMaster.mInstance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		GameMaster.mInstance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		clsCommonSystem.CreateInstance();
		clsGameMaster.MasterAwake(Application.loadedLevelName);
	}
	private void Start()
	{
		clsCommonSystem.Instance.CommonSystemStart();
		clsGameMaster.MasterStart();
	}
	private void Update()
	{
		clsCommonSystem.Instance.CommonSystemUpdate();
		clsGameMaster.MasterUpdate();
	}
	private void LateUpdate()
	{
		clsCommonSystem.Instance.CommonSystemLateUpdate();
	}
	public void OnApplicationQuit()
	{
		clsCommonSystem.Instance.CommonSystemOnApplicationQuit();
	}
	public void OnApplicationPause(bool pause)
	{
		clsCommonSystem.Instance.CommonSystemOnApplicationPause(pause);
	}
	private void OnGUI()
	{
		clsCommonSystem.Instance.CommonSystemDebug();
	}
}
