/*
 * Keeps per-frame input state for the game. Button presses reported through ButtonOn and
 * ButtonPushLong go into two short-lived logs that the IsButtonOn and IsLongButtonOn queries
 * search. Each Update first computes the drag delta of touch 0, then ages the logs. An entry added
 * with life 1 is decremented by the next ReleaseBtn and removed by the one after that. InputSeal
 * blocks every query and holds the drag delta at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonInput : MonoBehaviour {

	private class clsBtnLog{
		public clsBtnLog(){}

		public GameObject		obj;
		public int				life;
	};

	/// <summary>
	/// Per-frame decay applied to each axis of the drag delta once the touch is neither beginning,
	/// moving nor ending.
	/// </summary>
	private const float					minsuSpd = 1.0f;		//	引く速度

	private const int					DefaultLife = 1;

	private static CommonInput			mInstance = null;
	

	/// <summary>
	/// While true, every button and touch query returns false and GetFrameVector returns zero.
	/// </summary>
	private bool						mSealFlag = false;
	private Vector2						mOldPos = Vector2.zero;
	/// <summary>
	/// Drag movement of touch 0 since the previous Moved phase, in touch-position units.
	/// </summary>
	private Vector2						mFrameVector = Vector2.zero;
	
	private List<clsBtnLog>				mButtonPushLog = new List<clsBtnLog>();
	private List<clsBtnLog>				mButtonRepeatLog = new List<clsBtnLog>();
	
	//	=================================================================================================

	public static CommonInput Instance{

		get{
			return mInstance;
		}
	}
	
	//	=================================================================================================
	
	void Awake(){
		
		if( mInstance == null ){
			
			mInstance = this;
		}
	}
	
	// シングルスレッドのため他ライブラリコールへの割り込みが発生しないので
	// 基本的にここの処理で更新してよい
	void Update(){
		MouseMoveCheck();
		ReleaseBtn();
	}
	
	//	=================================================================================================
	
	public void InputSeal( bool seal ){
		mSealFlag = seal;
	}

	public Vector2 GetFrameVector(){
		return mFrameVector;
	}

	public bool GetBackButton(){
		// Checked on demand and not tied to mSealFlag, so it still reports Escape while input is
		// sealed.
		return Input.GetKey (KeyCode.Escape);
	}

	//	=================================================================================================

	public void ButtonOn( GameObject obj ){
		
		clsBtnLog addLog = new clsBtnLog ();
		addLog.obj = obj;
		addLog.life = DefaultLife;
		
		mButtonPushLog.Add( addLog );
	}

	public void ButtonPushLong( GameObject obj ){
		
		clsBtnLog addLog = new clsBtnLog ();
		addLog.obj = obj;
		addLog.life = DefaultLife;
		
		mButtonRepeatLog.Add( addLog );
	}
	
	//	----------------------------------------------------------------

	public bool IsButtonOn( string name ){
		
		if( mSealFlag ){
			return false;
		}
		
		if( mButtonPushLog.Count <= 0 ){
			
			return false;
		}
		
		foreach( clsBtnLog clsLog in mButtonPushLog ){

			// Matches by name, so any logged object with the same name counts as pressed.
			if( clsLog.obj.name == name ){
				
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsButtonOn( GameObject obj ){
		
		if( mSealFlag ){
			
			return false;
		}
		
		if( mButtonPushLog.Count <= 0 ){
			
			return false;
		}
		
		foreach( clsBtnLog Log in mButtonPushLog ){
			
			// Matches by reference, unlike the name overload.
			if( Log.obj == obj ){
				
				return true;
			}
		}
		
		return false;
	}

	//	----------------------------------------------------------------

	public bool IsLongButtonOn( string name ){
		
		if( mSealFlag ){
			return false;
		}
		
		if( mButtonRepeatLog.Count <= 0 ){
			
			return false;
		}
		
		foreach( clsBtnLog clsLog in mButtonRepeatLog ){
			
			if( clsLog.obj.name == name ){
				
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsLongButtonOn( GameObject obj ){
		
		if( mSealFlag ){			
			return false;
		}
		
		if( mButtonRepeatLog.Count <= 0 ){
			
			return false;
		}
		
		foreach( clsBtnLog Log in mButtonRepeatLog ){
			
			if( Log.obj == obj ){
				
				return true;
			}
		}
		
		return false;
	}

	//	=================================================================================================

	public bool IsScreenTouch(){
		
		if( mSealFlag ){
			return false;
		}
		
		InputTouch.TOUCH_INFO	TouchInfo =InputTouch.Instance.GetInfo(0);
		Vector2 TouchPos = TouchInfo.m_StartPos;
		
		// Counts only a touch that just began with its start point strictly inside the screen, so
		// a start at x = 0 or y = 0 is rejected.
		if( TouchInfo.m_TouchPhase == TouchPhase.Began
		 && TouchPos.x > 0 && TouchPos.x < Screen.width
		 && TouchPos.y > 0 && TouchPos.y < Screen.height ){
			return true;
		}
		
		return false;
	}
	
	
	private void MouseMoveCheck(){
		
		if( mSealFlag ){
			
			mFrameVector = Vector2.zero;
			return;
		}
		
		InputTouch.TOUCH_INFO TouchInfo = InputTouch.Instance.GetInfo(0);
		
		// Began records the anchor point, Moved yields the delta from the last position, and Ended
		// clears the delta.
		if( TouchInfo.m_TouchPhase == TouchPhase.Began ){
			mOldPos = TouchInfo.m_StartPos;
		}else if( TouchInfo.m_TouchPhase == TouchPhase.Ended ){  
			mOldPos = TouchInfo.m_CurrentPos;
			mFrameVector = Vector2.zero;
		}else if( TouchInfo.m_TouchPhase == TouchPhase.Moved ){  
			Vector2 Pos = TouchInfo.m_CurrentPos;
			mFrameVector = new Vector2( Pos.x - mOldPos.x, Pos.y - mOldPos.y );
			mOldPos = Pos;
		}else{
			// Other phases let a drag coast to a stop. Example: (3.5, -0.4) becomes (2.5, 0), then
			// (1.5, 0), then (0.5, 0), then (0, 0), one step per frame.
			if( mFrameVector == Vector2.zero ){
				return;
			}
			
			if( mFrameVector.x != 0.0f ){
				if( mFrameVector.x > 0.0f ){
					mFrameVector.x -= minsuSpd;
					if( mFrameVector.x < 0.0f ){ mFrameVector.x = 0.0f; }
				}else{
					mFrameVector.x += minsuSpd;
					if( mFrameVector.x >0.0f ){ mFrameVector.x = 0.0f; }
				}
			}
			if( mFrameVector.y != 0.0f ){
				if( mFrameVector.y > 0.0f ){
					mFrameVector.y -= minsuSpd;
					if( mFrameVector.y < 0.0f ){ mFrameVector.y = 0.0f; }
				}else{
					mFrameVector.y += minsuSpd;
					if( mFrameVector.y >0.0f ){ mFrameVector.y = 0.0f; }
				}
			}
		}
	}
	
	private void ReleaseBtn(){
		for( int cnt=0; cnt<mButtonPushLog.Count; cnt++ ){		//	一定間隔でログを削除しないとだめ
			
			if( mButtonPushLog[cnt].life > 0){

				mButtonPushLog[cnt].life--;
			}else{
				
				// Removing shifts later entries down, so cnt-- makes the loop check the entry that
				// moved into this index.
				mButtonPushLog.Remove( mButtonPushLog[cnt] );
				cnt--;
			}
		}

		for( int cnt=0; cnt<mButtonRepeatLog.Count; cnt++ ){		//	一定間隔でログを削除しないとだめ
			
			if( mButtonRepeatLog[cnt].life > 0){
				
				mButtonRepeatLog[cnt].life--;
			}else{
				
				mButtonRepeatLog.Remove( mButtonRepeatLog[cnt] );
				cnt--;
			}
		}
	}
}
