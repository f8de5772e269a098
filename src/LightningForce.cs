/*
 * Keeps a lightning effect looping under this object: Start clones and parents it, Update
 * re-requests it whenever idle, and enable, disable and destroy restart, stop or release it.
 */
using UnityEngine;

public class LightningForce : MonoBehaviour
{
    public EffectLightningLine m_LightningPrefab;
    private EffectLightningLine mLightning;

	void Awake()
	{}

	// Use this for initialization
	void Start()
	{
		// Effect
		// ライトニングが初期座標Vector3.One付近で作成されている可能性があるので
		// 親の子供にしてから、自分を初期化する
		
		mLightning 
			= (EffectLightningLine)Object.Instantiate( m_LightningPrefab );
		mLightning.transform.parent = this.gameObject.transform;
		mLightning.transform.localPosition = Vector3.zero;
	}

	// Update is called once per frame
	void Update()
	{
		if( !mLightning.IsAlive() )
		{
			mLightning.Request();
		}
	}

	void OnEnable()
	{
		// On the first enable this runs before Start, so the instance is still null and nothing
		// happens.
		if( mLightning != null )
		{
			mLightning.Kill();
			mLightning.Activate();
		}
	}
	
	void OnDisable()
	{
		if( mLightning != null )
		{
			mLightning.Kill();
		}
	}

	private void OnDestroy()
	{
		// Effect
		if( mLightning != null )
		{
			mLightning.Kill();
			mLightning.Dest();
		}
	}

}
