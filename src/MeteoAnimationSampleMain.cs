/*
 * Requests an atlas at Start and then polls it every frame. Once the atlas is ready, it gives the
 * first atlas to the child animation manager, plays the named animation, shows the object and
 * moves to an idle state.
 */
using UnityEngine;


public class MeteoAnimationSampleMain : MonoBehaviour {
	MeteoAnimationManagerNotEditor	m_Animation;

	public string m_AtlasPath;
	public AtlasDynamicMaker.eLoadType		m_LoadType;
	public string m_PlayAnimName;

	uint m_Handle;

	public Vector2 m_TextureSize = Vector2.zero;
	// Use this for initialization
	void Start () {
		m_Animation = GetComponentInChildren<MeteoAnimationManagerNotEditor>();
		m_Handle = DynamicAssetMaker.Instance.CreateAtlas ( m_AtlasPath, 1, m_LoadType,clsCommonDefine.eRenderOrder.BackGround,
		                                                   m_TextureSize.x,m_TextureSize.y, 0, AtlasDynamicMaker.eShader.ZOn_Normal);
	}

	private enum eState
	{
		eLoadTexture,
		eMain
	}

	eState m_State = eState.eLoadTexture;
	// Update is called once per frame
	void Update () {
		switch (m_State) {
		case eState.eLoadTexture:
			// Stays in the loading state until the atlas for m_Handle is ready, and checks again
			// on the next frame.
			if( !DynamicAssetMaker.Instance.Sync ( m_Handle ) ){ break;

			}

			UIAtlas[]	tex = DynamicAssetMaker.Instance.GetAtlasArray(m_Handle);
			// Only the first atlas of the returned array is used.
			m_Animation.SetAtlas ( tex[0] );

			m_Animation.Play ( m_PlayAnimName,true );
			clsNguiRenderSupport.DispOn( gameObject );
			// The switch to eMain makes this setup run only once.
			m_State = eState.eMain;
			break;

		case eState.eMain:
			break;
		}
	}
}
