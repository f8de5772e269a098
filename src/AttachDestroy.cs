using UnityEngine;

public class AttachDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys its own object on the first frame it updates.
		Destroy(gameObject);	
	}
}
