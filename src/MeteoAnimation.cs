/*
 * Steps a UISprite through a list of atlas sprite names, holding each name for a set number of
 * Update calls and advancing in loop, ping-pong or one-shot order. Start fetches the sprite and
 * applies the current frame. Once Update's counter reaches mEndFrame, it moves mAnimIdx and calls
 * SpriteHack, which sets the sprite name and reads the next hold length. mSpriteName and
 * m_AnimInfo are indexed by the same mAnimIdx, so their lengths must match.
 */
using UnityEngine;

[AddComponentMenu("Telvilio/ParaPara")]
[ExecuteInEditMode]
public class MeteoAnimation : MonoBehaviour {

	public const int SPRITE_MIN = 2;
	public const int SPRITE_MAX = 10;
	
	#region delegate / enum / class
	[System.Serializable]
	public class clsAnimSet {
		public int m_FrameFront;
		public int m_FrameBack;
	}
	
	public enum eAnimType {
		Loop,
		PingPong,
		OneShot
	}
	#endregion
	
	
	[SerializeField][HideInInspector]
	UIAtlas				mAtlas;

	
	[HideInInspector]
	[SerializeField]
	eAnimType			mAnimType;
	
	protected bool		mAnimVec = false;
	protected int		mAnimIdx = 0;
	/// <summary>
	/// Counts Update calls since the last frame change, and the frame advances when it reaches
	/// mEndFrame; for example, with m_FrameFront 3 it advances on the third call.
	/// </summary>
	protected int		mFrameCount = 0;		//カウントダウンフレーム
	protected int		mEndFrame = 0;
	
	protected UISprite	mSprite = null;
	
	public string		mAnimName;
	
	//アニメ情報　Inspectorの設定と一緒
	public clsAnimSet[]	m_AnimInfo;
	
	public string[]		mSpriteName = new string[SPRITE_MAX];
	
	
	public UIAtlas atlas {
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public eAnimType animType {
		get { return mAnimType; }
		set { mAnimType = value; }
	}
	
	/// <summary>
	/// If Start has not yet found the UISprite, SpriteHack returns early and only the counters are
	/// cleared.
	/// </summary>
	public void Reset() {
		mAnimVec = false;
		mAnimIdx = 0;
		mFrameCount = 0;
		
		SpriteHack();
	}
	
	bool mbPlaying = false;
	public bool IsPlaying() {
		return mbPlaying;
	}
	

	// Use this for initialization
	void Start () {
		mSprite = gameObject.GetComponent<UISprite>();
		if (mSprite == null) {
			Debug.LogError("Attach UISprite!!");
		}
		if (m_AnimInfo != null) {
			if (m_AnimInfo.Length > SPRITE_MAX) {
				Debug.LogError("AnimInfo Over Flow!!");
			}
			if (m_AnimInfo.Length < SPRITE_MIN) {
				Debug.LogError("AnimInfo More Little!!");
			}
		}


		if (mSprite != null) {
			if (mAtlas != null) {
				if (m_AnimInfo.Length >= SPRITE_MIN) {
					SpriteHack();
					mbPlaying = true;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (m_AnimInfo == null) {
			return;
		}
		if (mSprite == null) {
			return;
		}
		if (mAtlas == null) {
			return;
		}
		if (m_AnimInfo.Length < SPRITE_MIN) {
			return;
		}
		
		mFrameCount++;
		if (mFrameCount >= mEndFrame) {
			//フレーム更新
			if (mAnimType == eAnimType.Loop) {
				mAnimIdx++;
				if (mAnimIdx >= m_AnimInfo.Length) {
					mAnimIdx = 0;
				}
				SpriteHack();
			}
			else if (mAnimType == eAnimType.PingPong) {
				// With three entries the index runs 0,1,2,1,0,1. The direction flag flips at each
				// end before SpriteHack, so an end frame is held for the new direction's duration,
				// for example m_FrameBack at index 2.
				if (mAnimVec) {
					mAnimIdx--;
					if (mAnimIdx <= 0) {
						mAnimVec = false;
					}
					
					SpriteHack();
				}
				else {
					mAnimIdx++;
					if (mAnimIdx >= (m_AnimInfo.Length -1)) {
						mAnimVec = true;
					}
					
					SpriteHack();
				}
			}
			else if (mAnimType == eAnimType.OneShot) {
				mAnimIdx++;
				if (mAnimIdx >= m_AnimInfo.Length) {
					// Holds on the last frame and reports not playing; the component keeps
					// updating until something disables it.
					mAnimIdx = m_AnimInfo.Length - 1;
					mbPlaying = false;
				}
				
				SpriteHack();
			}
		
			mFrameCount = 0;
		}

	}
	
	void OnEnable()
	{
		mbPlaying = true;
	}
	
	void OnDisable()
	{
		mbPlaying = false;
	}
	
	void SpriteHack() {
		if (mSprite == null) {
			return;
		}
		if (mAtlas != null) {
			if (mSprite.atlas != mAtlas) {
				mSprite.atlas = mAtlas;
			}
		}
		
		mSprite.spriteName = mSpriteName[mAnimIdx];
		if ((mAnimType == eAnimType.Loop) || (mAnimType == eAnimType.OneShot)) {
			mEndFrame = m_AnimInfo[mAnimIdx].m_FrameFront;
		}
		else if (mAnimType == eAnimType.PingPong) {
			if (mAnimVec) {
				mEndFrame = m_AnimInfo[mAnimIdx].m_FrameBack;
			}
			else {
				mEndFrame = m_AnimInfo[mAnimIdx].m_FrameFront;
			}
		}
	}
}
