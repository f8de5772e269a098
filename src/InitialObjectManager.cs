using UnityEngine;

/// <summary>
/// Holds what is shown while the game starts, before the title screen; the title removes it when
/// it sets itself up, or hides it when it returns to its start after an error.
/// </summary>
public class InitialObjectManager : MonoBehaviour
{
	private static InitialObjectManager mInstance = null;
	public static InitialObjectManager Instance { get { return mInstance; } }

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		if( mInstance == this )
		{
			mInstance = null;
		}
	}

	public void Destruct()
	{
		Destroy( gameObject );
	}
}
