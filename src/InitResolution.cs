using UnityEngine;

public class InitResolution : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Fixed 1136×640 windowed, close to the 1138×640 background.
		Screen.SetResolution( 1136, 640, false );
	}
}
