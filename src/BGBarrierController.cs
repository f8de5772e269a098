/*
 * Treats this object's collider as a switchable touch barrier, with its BoxCollider sized at Start
 * to the screen's width and height in pixels.
 */
using UnityEngine;

public class BGBarrierController : MonoBehaviour
{
	public bool isEnabled
	{
		get
		{
			return base.gameObject.collider.enabled;
		}
	}

	private void Start()
	{
		BoxCollider boxCollider = base.collider as BoxCollider;
		boxCollider.size = new Vector3(Screen.width, Screen.height, 0f);
	}

	public void EnableCollider()
	{
		base.gameObject.collider.enabled = true;
	}

	public void DisableCollider()
	{
		base.gameObject.collider.enabled = false;
	}
}
