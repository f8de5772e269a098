/*
 * Builds a name-keyed index of collider objects and hands out copies of the one named "default".
 * Awake publishes the instance through a static field. Setup records each active collider found on
 * this object or its children, then hides its GameObject. Get clones the "default" entry as a
 * kinematic body that ignores gravity, so Setup must run before Get.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingColliderManager : MonoBehaviour {
	
	static public BuildingColliderManager mInstance = null;
	static public BuildingColliderManager Instance { get { return mInstance; } }

	Dictionary<string, GameObject> m_ColliderDictionary;
	Dictionary<string, Mesh> m_MeshDictionary;
	bool m_bLoad = false;
	
	void Awake()
	{ 
		mInstance = this;
	}
	
	public void Setup()
	{
		// A second Setup call returns here, so the colliders are not indexed again.
		if (m_ColliderDictionary != null)
		{
			return;
		}
		
		m_ColliderDictionary = new Dictionary<string, GameObject>();
		m_MeshDictionary = new Dictionary<string, Mesh>();
		
		Collider[] colliderArray = GetComponentsInChildren<Collider>();
		foreach(Collider collider in colliderArray)
		{
			// Dictionary.Add throws if two colliders share a name.
			m_ColliderDictionary.Add(collider.name, collider.gameObject);
			collider.gameObject.SetActive(false);
		}
	}

	public GameObject Get()
	{
		// Cloning copies the hidden template, so the clone starts inactive as well.
		GameObject retObj = (GameObject)Object.Instantiate(m_ColliderDictionary["default"]);
		retObj.rigidbody.useGravity = false;
		retObj.rigidbody.isKinematic = true;
		return retObj;
	}
}
