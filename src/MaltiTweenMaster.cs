using UnityEngine;

/// <summary>
/// One tweener drives every slave with the same factor; a null entry in m_SlaveAllay throws.
/// </summary>
public class MaltiTweenMaster : UITweener {
	public MaltiTweenSlave[] m_SlaveAllay;

	// Update is called once per frame
	protected override void OnUpdate ( float factor, bool isFinished  ){
		foreach(MaltiTweenSlave child in m_SlaveAllay){
			child.OnUpdate(factor);
		}
	}
}
