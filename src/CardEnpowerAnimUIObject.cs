/*
 * Plays a one-shot power-up banner in normal, fever or limit-break mode. Setup hides the object
 * once. Prepare stores the mode, picks the background and positions or hides the text pieces, then
 * shows the object. PlayTween reveals and starts the tweens for the pieces that fit the stored
 * mode, so Prepare must run first. Stop forces those tweens to finish, and End resets and hides
 * everything. m_bPlayTween is set by PlayTween and cleared by Stop or OnTweenEnd, and callers poll
 * it through IsPlayTween.
 */
using UnityEngine;


public class CardEnpowerAnimUIObject : MonoBehaviour
{
	public UISprite m_SpriteBG;

	public GameObject m_TextObjectNormal;

	public UISprite m_SpriteDai;

	public UISprite m_SpriteSei;

	public UISprite m_SpriteKou;

	public GameObject m_TextObjectLimitBreak;

	private bool m_bPlayTween;

	private bool m_bFever;

	private bool m_bLimitBreak;

	private readonly Vector2 NORMAL_TEXTPOS = new Vector2(-60f, -10f);

	private readonly Vector2 FEVER_TEXTPOS = new Vector2(0f, -10f);

	private readonly string TEXTURE_NAME_BG_NORMAL = "powup_back";

	private readonly string TEXTURE_NAME_BG_LIMIT_BREAK = "powup_back_a";

	public void Setup()
	{
		clsNguiRenderSupport.DispOn(base.gameObject);
		this.m_SpriteBG.material.renderQueue = 0;
		base.gameObject.SetActive(false);
	}

	public void Prepare(bool bFever, bool bLimitBreak)
	{
		this.m_bFever = bFever;
		this.m_bLimitBreak = bLimitBreak;
		// In limit-break mode both text groups stay hidden here, and PlayTween later shows only
		// the limit-break one.
		if (bLimitBreak)
		{
			this.m_SpriteBG.spriteName = this.TEXTURE_NAME_BG_LIMIT_BREAK;
			this.m_TextObjectLimitBreak.SetActive(false);
			this.m_TextObjectNormal.SetActive(false);
		}
		else
		{
			// Fever mode centres the text at x = 0, while normal mode shifts it 60 units left; y
			// is -10 in both.
			if (bFever)
			{
				this.m_TextObjectNormal.transform.localPosition = this.FEVER_TEXTPOS;
			}
			else
			{
				this.m_TextObjectNormal.transform.localPosition = this.NORMAL_TEXTPOS;
			}
			this.m_SpriteBG.spriteName = this.TEXTURE_NAME_BG_NORMAL;
			this.m_TextObjectLimitBreak.SetActive(false);
			this.m_TextObjectNormal.SetActive(true);
			// All three sprites start hidden so that PlayTween can reveal them as their tweens
			// begin.
			this.m_SpriteDai.gameObject.SetActive(false);
			this.m_SpriteSei.gameObject.SetActive(false);
			this.m_SpriteKou.gameObject.SetActive(false);
		}
		this.m_SpriteBG.gameObject.SetActive(true);
		base.gameObject.SetActive(true);
	}

	public void PlayTween()
	{
		if (this.m_bLimitBreak)
		{
			this.m_TextObjectLimitBreak.SetActive(true);
			CastleMainManager.PlayTween(this.m_TextObjectLimitBreak, true, 10);
		}
		else
		{
			// Fever mode adds m_SpriteDai, and normal mode shows only m_SpriteSei and m_SpriteKou.
			if (this.m_bFever)
			{
				this.m_SpriteDai.gameObject.SetActive(true);
				CastleMainManager.PlayTween(this.m_SpriteDai.gameObject, true, 10);
			}
			this.m_SpriteSei.gameObject.SetActive(true);
			this.m_SpriteKou.gameObject.SetActive(true);
			CastleMainManager.PlayTween(this.m_SpriteSei.gameObject, true, 10);
			CastleMainManager.PlayTween(this.m_SpriteKou.gameObject, true, 10);
		}
		this.m_bPlayTween = true;
	}

	public void Stop()
	{
		// Ends the tweens on all four objects whatever the mode, passing the same 10 argument that
		// PlayTween uses.
		CastleMainManager.ForceEndTween(this.m_SpriteDai.gameObject, 10);
		CastleMainManager.ForceEndTween(this.m_SpriteSei.gameObject, 10);
		CastleMainManager.ForceEndTween(this.m_SpriteKou.gameObject, 10);
		CastleMainManager.ForceEndTween(this.m_TextObjectLimitBreak, 10);
		this.m_bPlayTween = false;
	}

	/// <summary>
	/// End resets the tweens before hiding, but it leaves m_bPlayTween as it is.
	/// </summary>
	public void End()
	{
		CastleMainManager.ResetTween(this.m_SpriteDai.gameObject, true, 10);
		CastleMainManager.ResetTween(this.m_SpriteSei.gameObject, true, 10);
		CastleMainManager.ResetTween(this.m_SpriteKou.gameObject, true, 10);
		this.m_SpriteBG.gameObject.SetActive(false);
		this.m_SpriteDai.gameObject.SetActive(false);
		this.m_SpriteSei.gameObject.SetActive(false);
		this.m_SpriteKou.gameObject.SetActive(false);
		CastleMainManager.ResetTween(this.m_TextObjectLimitBreak, true, 10);
		this.m_TextObjectLimitBreak.SetActive(false);
		base.gameObject.SetActive(false);
	}

	public bool IsPlayTween()
	{
		return this.m_bPlayTween;
	}

	/// <summary>
	/// Clears the playing flag without touching the tweens, so IsPlayTween then returns false.
	/// </summary>
	private void OnTweenEnd()
	{
		this.m_bPlayTween = false;
	}
}
