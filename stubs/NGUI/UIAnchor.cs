// NGUI stand-in: UIAnchor, pins its object to a side of the screen as seen by its UI camera. Here it only holds
// the camera it is given; nothing is laid out.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
