/*
 * Base for components that receive their tween factor through OnUpdate.
 */
using UnityEngine;

public abstract class MaltiTweenSlave : MonoBehaviour {
	public abstract void OnUpdate(float factor);
}
