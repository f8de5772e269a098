/*
 * Keeps one GameObject per name across scene loads: the first to Awake is recorded and kept, and
 * later ones with that name destroy themselves.
 */
using UnityEngine;
using System.Collections;


//********************************************
// クラス定義
//********************************************
public class AtachSingleton : MonoBehaviour {
	
//-----------------------------
// 静的メンバ
//-----------------------------
	public AtachSingleton() {
	}
	
	static ArrayList	mInstance = new ArrayList();
	
	void Awake() {
		for (int i = 0; i < mInstance.Count; i++) {
			GameObject	go = (GameObject)mInstance[i];
			if (go.name == gameObject.name) {
				Destroy(gameObject);
				return;
			}
		}

		mInstance.Add(gameObject);
		DontDestroyOnLoad(gameObject);
	}
}
