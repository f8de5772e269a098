/*
 * Steps a UISprite through named atlas sprites in loop, ping-pong or one-shot order, holding each
 * for a count of Update calls taken from m_AnimInfo, and can resize the sprite on each change.
 * Setup finds the UISprite and applies the current frame; a manager can run it before Start, which
 * calls it again. Once Update's counter reaches mEndFrame, it moves mAnimIdx and calls SpriteHack,
 * which sets the sprite name and reads the next hold length. mSpriteName and m_AnimInfo share
 * mAnimIdx, so their lengths must match.
 */
using UnityEngine;

public class MeteoAnimationNotEditor : MonoBehaviour {

	public const int SPRITE_MIN = 2;
	public const int SPRITE_MAX = 15;
	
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
	
	public UIAtlas mAtlas;
	public eAnimType		mAnimType;

	
	protected bool		mAnimVec = false;
	protected int		mAnimIdx = 0;
	/// <summary>
	/// Counts Update calls since the last frame change and is exposed through frame.
	/// </summary>
	protected int		mFrameCount = 0;		//カウントダウンフレーム
	protected int		mEndFrame = 0;
	
	protected UISprite	mSprite = null;
	protected BattleUnit mUnit;
	protected BattleSubUnit mSubUnit;
	
	public string		mAnimName;
	
	//アニメ情報　Inspectorの設定と一緒
	public clsAnimSet[]	m_AnimInfo;
	
	public string[]		mSpriteName = new string[SPRITE_MAX];

	protected bool		mbPlaying = false;
	public bool			setNameWithMakePixelPerfect { get; set; }
	
	public void SetUnit(BattleUnit unit) {
		mUnit = unit;
	}
	public void SetSubUnit(BattleSubUnit unit) {
		mSubUnit = unit;
	}
	public UIAtlas atlas {
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public eAnimType animType {
		get { return mAnimType; }
		set { mAnimType = value; }
	}
	
	public int frame {
		get { return mFrameCount; }
	}
	
	public void Reset() {
		mAnimVec = false;
		mAnimIdx = 0;
		mFrameCount = 0;
		
		SpriteHack();
	}
	
	public bool IsPlaying() {
		return mbPlaying;
	}
	

	// Use this for initialization
	public void Start () {
		Setup();
	}
	
	/// <summary>
	/// Setup may run twice, once from the manager and once from Start; each run reapplies the
	/// current frame and sets IsPlaying to true.
	/// </summary>
	public void Setup() {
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
			if (atlas != null) {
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
				// With three entries the index runs 0,1,2,1,0,1. The flag flips at each end before
				// SpriteHack, so an end frame is held for the new direction's duration, for
				// example m_FrameBack at index 2.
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
				// Past the last entry the index clamps there and IsPlaying turns false; the sprite
				// keeps being reapplied until something disables the component.
				if (mAnimIdx >= m_AnimInfo.Length) {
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
	
	protected virtual void SpriteHack() {
		if (mSprite == null) {
			return;
		}
		if (atlas != null) {
			if (mSprite.atlas != atlas) {
				mSprite.atlas = atlas;
			}
		}
		
		mSprite.spriteName = mSpriteName[mAnimIdx];
		if (setNameWithMakePixelPerfect) 
		{
			// A Simple sprite resizes to its atlas size. Other types take the atlas rect's width
			// and height as their local scale, and then the frame index goes to the unit from
			// SetUnit, or else to the sub-unit.
			if(mSprite.type == UIBasicSprite.Type.Simple)
			{
				mSprite.MakePixelPerfect();
			}
			else
			{
				var r = mSprite.atlas.GetSprite(mSpriteName[mAnimIdx]).outer;
				mSprite.transform.localScale = new Vector3(r.width, r.height, 1);
				if(mUnit != null)
				{
					mUnit.CalcNewSpriteOffset(mAnimIdx);
				}
				else if(mSubUnit != null)
				{
					mSubUnit.CalcNewSpriteOffset(mAnimIdx);
				}
			}
		}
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
