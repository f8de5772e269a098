/*
 * Rebinds a skinned mesh's bones by name. Make records the bone names of a SkinnedMeshRenderer,
 * and Attach later looks those names up among a set of transforms and assigns the matches as the
 * renderer's bones. Start caches the child renderer that Attach writes to, so Attach does nothing
 * until Start has run. Update turns off-screen updating back off five frames after Start.
 */
using UnityEngine;

public class AnimationTargetJointInfo : MonoBehaviour {
	/// <summary>
	/// ボーン名
	/// </summary>
	public string[] m_NameArray;


	/// <summary>
	/// スキンメッシュレンダラー
	/// </summary>
	SkinnedMeshRenderer m_SMR;

	int m_BBTimer;

	/// <summary>
	/// SMRのボーン情報を取得
	/// </summary>
	/// <param name="smr">SMR</param>
	public void Make( SkinnedMeshRenderer smr ) {
		m_NameArray = new string[ smr.bones.Length ];
		int index = 0;
		foreach( Transform item in smr.bones ) {
			m_NameArray[index] = item.gameObject.name;
			index++;
		}
	}

	/// <summary>
	/// GO内の全てのTransformからm_NameArrayと同名のボーンを探してアタッチ
	/// </summary>
	/// <param name="treeGO">ツリーGO</param>
	public void Attach( GameObject treeGO ) {
		Transform[] allBones = treeGO.GetComponentsInChildren<Transform>();
		Attach( allBones );
	}

	/// <summary>
	/// 与えられた全ての名前付きボーンの中からm_NameArrayと同名のボーンを探してアタッチ
	/// </summary>
	/// <param name="allBones">全ボーン</param>
	public void Attach( Transform[] allBones ) {
		// Returns without doing anything if Make was never called or if Start found no renderer.
		if( m_NameArray == null || m_SMR == null ) {
			return;
		}
		if( m_NameArray.Length <= 0 ) {
			return;
		}

		Transform[] bones = new Transform[m_NameArray.Length];
		for( int i = 0; i < m_NameArray.Length; i++ ) {
			bones[i] = null;
			for( int j = 0; j < allBones.Length; j++ ) {
				// The first transform with a matching name wins, and a name with no match leaves a
				// null slot in the bone array.
				if( allBones[j].gameObject.name == m_NameArray[i] ) {
					bones[i] = allBones[j];
					break;
				}
			}
		}
		if( m_SMR != null ) {
			m_SMR.bones = bones;
			m_SMR.updateWhenOffscreen = true;
		}
	}

	void Start() {
		m_SMR = GetComponentInChildren<SkinnedMeshRenderer>();
		m_BBTimer = 5;
	}

	void Update() {
		// リムーブしてから何フレームか経過したら
		if( m_BBTimer <= 0 ) {
			return;
		}
		// Counts down once per frame and stops after reaching zero.
		if( --m_BBTimer <= 0 && m_SMR != null ) {
			// ボーンのアップデート方法をデフォルトに戻す
			m_SMR.updateWhenOffscreen = false;
		}
	}

}
