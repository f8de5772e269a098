/*
 * Virtual base builder: Setup does nothing and CreateObject returns null.
 */
using UnityEngine;

public class GridableObjectBuilder : MonoBehaviour {
	public GameObject m_Prefab;
	protected int m_GridNum;
	
	public virtual void Setup( int gridNum ) {
	}
	
	public virtual GameObject CreateObject( int id ) {
		return null;
	}
}
