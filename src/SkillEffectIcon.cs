/*
 * Builds and animates a small status icon. SetUp takes the icon sprite from the given atlas and
 * tints a fixed frame sprite by the status direction. Disp plays one of two scale animations after
 * a delay, using a TweenScale added on first use.
 */
using UnityEngine;

public class SkillEffectIcon : MonoBehaviour {
	public enum eDispType{
		Normal,
		FadeInOut,
	};
	public UISprite			m_SpriteFrame;
	public UISprite			m_SpriteIcon;

	public void SetUp(UIAtlas atl, string spriteName, BattleUnitIcon.eChangeStatus st){
		m_SpriteIcon.atlas = atl;
		m_SpriteIcon.spriteName = spriteName;
		m_SpriteIcon.MakePixelPerfect();

		m_SpriteFrame.atlas = atl;
		m_SpriteFrame.spriteName = "UI_battle_ui_007";
		// Any status other than UP gets the down color.
		if(st==BattleUnitIcon.eChangeStatus.UP){
			m_SpriteFrame.color = BattleUtil.LABELCOLOR_UP;
		}
		else{
			m_SpriteFrame.color = BattleUtil.LABELCOLOR_DOWN;
		}
	}

	/// <summary>
	/// A type outside the two listed values does nothing.
	/// </summary>
	public void Disp(SkillEffectIcon.eDispType type, float delay){
		switch(type){
		case eDispType.Normal:
			TweenDisp(delay);
			break;
		case eDispType.FadeInOut:
			FadeDisp(delay);
			break;
		}
	}

	/// <summary>
	/// The TweenScale is reused, and its from, to and duration are set only when it is created.
	/// Scale is zeroed before play, so the icon stays hidden through the delay until the tween's
	/// first sample.
	/// </summary>
	private void TweenDisp(float delay){
		if( this.GetComponent<TweenScale>() == null ){
			TweenScale ts = this.gameObject.AddComponent<TweenScale>();
			ts.from = new Vector3(1.0f, 1.0f, 1.0f);
			ts.to = new Vector3(0.5f, 0.5f, 1.0f);
			ts.duration = 0.25f;
			ts.style = UITweener.Style.Once;
			ts.method = UITweener.Method.EaseInOut;
		}
		this.GetComponent<TweenScale>().forwardDelay = delay;
		this.GetComponent<TweenScale>().reverceDelay = delay;
		this.GetComponent<TweenScale>().Reset();
		this.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		this.GetComponent<TweenScale>().Play(true);
	}

	/// <summary>
	/// Acts only when no TweenScale exists yet; later calls, or calls after TweenDisp has added
	/// one, change nothing.
	/// </summary>
	private void FadeDisp(float delay){
		if( this.GetComponent<TweenScale>() == null ){
			TweenScale ts = this.gameObject.AddComponent<TweenScale>();
			ts.from = new Vector3(0.5f, 0.5f, 1.0f);
			ts.to = new Vector3(0.0f, 0.0f, 1.0f);
			ts.duration = 0.2f;
			ts.style = UITweener.Style.Once;
			ts.method = UITweener.Method.EaseInOut;
			ts.forwardDelay = delay;
			ts.reverceDelay = delay;
			ts.Play(true);
			ts.Reset();
		}
	}
}
