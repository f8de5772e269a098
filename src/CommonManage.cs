/*
 * Assigns a fixed render queue to each material slot once, in Start, so shared materials draw in a
 * set order: common, tile, castle and battle low layers at 2000–2100, the three Ge low materials
 * at 3100–3130, low and mid fonts at 4000–4100, the high counterparts at 5000–7000, front font at
 * 7100 and the fade material last at 8000. Awake keeps the first instance as the static singleton.
 */
using UnityEngine;

public class CommonManage : MonoBehaviour {

	//--------------------------------------------------------------- type define
	enum eMaterialNum {
		/// <summary>
		/// Each member is an index into m_MaterialRenderList, and Max is the slot count the
		/// inspector array must match.
		/// </summary>
		FontLow = 0,
		FontMid,
		FontHig,
		FontFrt,
		ComnLow,
		ComnHig,
		TileLow,
		TileHig,
		CastLow,
		CastHig,
		BatlLow,
		BatlHig,
		GeBsLow,
		GeBsHig,
		GeEf,
		GeFsLow,
		GeFsHig,
		FadeFrt,
		Max,
	};

	//------------------------------------------ neccessary to edit in the inspector
	public Font			debugFont;
	/// <summary>
	/// Filled in the inspector in eMaterialNum order; TileLow, TileHig, BatlLow and BatlHig may be
	/// left empty, and every other slot must hold a material.
	/// </summary>
	public Material[]	m_MaterialRenderList = new Material[(int)eMaterialNum.Max];

	//------------------------------------------ singleton
	static private CommonManage mInstance = null;
	static public  CommonManage Instance { get { return mInstance; } }
	//--------------------------------------------------- Awake
	void Awake() {
		// The first instance to wake stays the singleton; later copies leave it untouched.
		if(mInstance == null){
			mInstance = this;
		}
	}//Awake	
	//--------------------------------------------------- Start
	void Start () {
		// The length check only logs, so an array shorter than Max still throws at the first slot
		// it lacks.
		if( m_MaterialRenderList.Length != (int)eMaterialNum.Max ) {
			Debug.LogError( "Material Lost!!" );
		}
		// mat setting
		m_MaterialRenderList[(int)eMaterialNum.FontLow].renderQueue = 4000;
		// Unity draws lower render queues first, so within the fonts FontLow (4000) draws before
		// FontMid (4100), and FontHig (7000) and FontFrt (7100) draw later than every other slot
		// set here except FadeFrt.
		m_MaterialRenderList[(int)eMaterialNum.FontMid].renderQueue = 4100;
		m_MaterialRenderList[(int)eMaterialNum.FontHig].renderQueue = 7000;
		m_MaterialRenderList[(int)eMaterialNum.FontFrt].renderQueue = 7100;

		m_MaterialRenderList[(int)eMaterialNum.ComnLow].renderQueue = 2000;
		m_MaterialRenderList[(int)eMaterialNum.ComnHig].renderQueue = 5000;

		// Tile materials are optional, so they are set only when assigned; CastLow and CastHig are
		// not checked.
		if( m_MaterialRenderList[(int)eMaterialNum.TileLow] != null ) {
			m_MaterialRenderList[(int)eMaterialNum.TileLow].renderQueue = 2100;
		}
		if( m_MaterialRenderList[(int)eMaterialNum.TileHig] != null ) {
			m_MaterialRenderList[(int)eMaterialNum.TileHig].renderQueue = 5100;
		}

		m_MaterialRenderList[(int)eMaterialNum.CastLow].renderQueue = 2100;
		m_MaterialRenderList[(int)eMaterialNum.CastHig].renderQueue = 5100;

		if( m_MaterialRenderList[(int)eMaterialNum.BatlLow] != null ) {
			m_MaterialRenderList[(int)eMaterialNum.BatlLow].renderQueue = 2100;
		} 
		if( m_MaterialRenderList[(int)eMaterialNum.BatlHig] != null ) {
			m_MaterialRenderList[(int)eMaterialNum.BatlHig].renderQueue = 5100;
		} 

		// The Ge low materials sit between the 2100 layer and the fonts: base 3100, then effect
		// 3120, then the Fs material 3130.
		m_MaterialRenderList[(int)eMaterialNum.GeBsLow].renderQueue = 3100;
		m_MaterialRenderList[(int)eMaterialNum.GeBsHig].renderQueue = 6100;
		m_MaterialRenderList[(int)eMaterialNum.GeEf   ].renderQueue = 3120;
		m_MaterialRenderList[(int)eMaterialNum.GeFsLow].renderQueue = 3130;
		m_MaterialRenderList[(int)eMaterialNum.GeFsHig].renderQueue = 6110;

		// 8000 is the highest queue here, so the fade material draws over everything else set in
		// Start.
		m_MaterialRenderList[(int)eMaterialNum.FadeFrt].renderQueue = 8000;
	}//Start	
}//class CommonManage : MonoBehaviour 
