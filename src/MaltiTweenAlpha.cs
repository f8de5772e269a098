/*
 * Fades alpha between from and to as the tween master supplies a factor. It writes to a UIPanel on
 * the same object if present, otherwise to every UIWidget in its children, both found once in
 * Awake.
 */
using UnityEngine;

public class MaltiTweenAlpha : MaltiTweenSlave {

	Transform mTrans;
	UIWidget[] mWidgetArray;
	UIPanel mPanel;
	
	public float   from = 1f;
	public float   to   = 1f;
	
	public float alpha{
		get{
			// The first widget stands for the group; 0 is returned when there is neither a panel
			// nor any widgets.
			if( mWidgetArray != null && mWidgetArray.Length > 0 ){	return mWidgetArray[0].alpha;	}
			else if( mPanel != null ){		return mPanel.alpha;			}
			return 0.0f;
		}
		set{
			if( mWidgetArray != null && mWidgetArray.Length > 0 ){
				foreach( UIWidget widget in mWidgetArray ){
					widget.alpha = value;
				}
			}
			else if( mPanel != null ){
				mPanel.SetAlphaRecursive(value, false);
			}
		}
	}
	
	void Awake(){
		mPanel = GetComponent<UIPanel>();
		if( mPanel == null ){
			mWidgetArray = GetComponentsInChildren<UIWidget>();
		}
	}

	// Update is called once per frame
	public override void  OnUpdate ( float factor  ){
		// For example, with from 1, to 0 and factor 0.25, alpha becomes 0.75.
		this.alpha = Mathf.Lerp(from, to, factor);
	}
}
