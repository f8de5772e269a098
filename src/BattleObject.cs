/*
 * Keeps one grid-placed map object: its sprite, a small state machine, and an overlay sprite that
 * tints its cell as a move, attack or skill area. SetSpriteSize, SetGridPos and Relocation turn
 * the grid position into a background position and set the z depth from the map. proc is called
 * once per frame and acts only in WaitSkillEffect and WaitDelay, where it runs the m_stateCnt
 * timer and then returns to Idle. The area methods set up TweenAlpha or TweenColor on the overlay
 * and record the tint in m_Color. The object can be selected only while it is Idle and its
 * selectable flag is set.
 */
using UnityEngine;

public class BattleObject : GridableObject
{
	/// <summary>
	/// オブジェクトのステート.
	/// </summary>
	public enum eState
	{
		None = 0,
		Move,
		WaitBuild,
		Idle,
		Selected,
		WaitDestruct,
		WaitExtention,
		WaitSkillEffect,
		WaitDelay,
		UnderConstruction,
		Constructed,
	}
	/// <summary>
	/// proc reacts only to WaitSkillEffect and WaitDelay, and IsSelectable needs Idle.
	/// </summary>
	protected eState m_State = eState.None;
	public eState State { get { return m_State; } }

	/// <summary>
	/// 色.
	/// </summary>
	public enum eColor
	{
		None = 0,

		MoveColor,			//!< 移動色.
		AttackColor,		//!< 攻撃色.
		SkillColor,			//!< 魔法色.
	};

	/// <summary>
	/// Tint the overlay shows now: set by the area methods, and reset to None by AfterSetUp,
	/// SetAreaCurrent and SetAreaNormal.
	/// </summary>
	protected eColor m_Color = eColor.None;
	public eColor ChipColor { get { return m_Color; } }

	/// <summary>
	/// Put on m_Sprite only by AfterSetUp, BuildImmediate and SetTextureNameDirect.
	/// </summary>
	protected string			m_textureName = string.Empty;

	protected float				m_BattleSec = 5.0f;
	protected float				m_DestructSec = 5.0f;
	protected float				m_ExtensionSec = 5.0f;
	protected float				m_PassedSec;

	protected bool				m_bSelectable = true;

	protected TweenColor		m_TweenColor;

	/// <summary>
	/// Overlay sprite drawn over the cell. Each area method does nothing while it is null, and when
	/// set it must carry TweenAlpha and TweenColor components.
	/// </summary>
	public UISprite				m_spriteOverride;
	/// <summary>
	/// Red channel of the sprite colour that proc uses during WaitSkillEffect; green and blue
	/// follow m_skillAlpha.
	/// </summary>
	const float m_SkillStart = 0.88235295f;
	/// <summary>
	/// Size as passed to SetSpriteSize, before chip scaling.
	/// </summary>
	protected Vector2			m_spriteOriginalSize;
	protected Color m_colorSkill	= new Color( 0.7372549f, 0.09411765f, 0.54509807f, 1.0f );
	protected Color m_colorAttack	= new Color( 0.7254902f, 0.0f, 0.0f, 1.0f );
	protected Color m_colorMove		= new Color( 0.0f, 0.4862745f, 0.7372549f, 1.0f );

	/// <summary>
	/// Width after chip scaling: 128 at a chipScale of 0.5 gives 64.
	/// </summary>
	public float chipSize
	{
		get;
		private set;
	}

	public BattleUtil.eCorps corps
	{
		get;
		set;
	}

	/// <summary>
	/// Green and blue level used in WaitSkillEffect; proc clamps it to the range 0 to 1.
	/// </summary>
	private float m_skillAlpha;
	/// <summary>
	/// Timer in seconds shared by two states. It counts up in WaitSkillEffect and counts down in
	/// WaitDelay, where SetSkillArea gives it its start value.
	/// </summary>
	private float m_stateCnt;

	/// <summary>
	/// m_Sprite must carry a TweenColor, because it is disabled here and again in SetAreaNormal.
	/// Without it both calls would throw. Each object starts Neutral with no area tint.
	/// </summary>
	protected override void AfterSetUp( int id )
	{
		m_Sprite.spriteName = m_textureName;

		m_TweenColor = m_Sprite.GetComponent<TweenColor>();
		m_TweenColor.enabled = false;

		corps = BattleUtil.eCorps.Neutral;

		m_Color = eColor.None;
	}

	/// <summary>
	/// The unscaled size is stored first, then scaled. The overlay gets the same scaled size as its
	/// local scale. Example: 128x128 at a chipScale of 0.5 gives 64x64 and a chipSize of 64.
	/// </summary>
	public override void SetSpriteSize(Vector2 size)
	{
		m_spriteOriginalSize = size;

		size *= BattleMapChipManager.chipScale;

		chipSize = size.x;

		base.SetSpriteSize( size );

		if (m_spriteOverride != null)
		{
			m_spriteOverride.cachedTransform.localScale = size;
		}

		Relocation();
	}

	/// <summary>
	/// Keeps x and y and replaces only z with the map depth for the current grid cell.
	/// </summary>
	public override void SetupDepth()
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.z = CalcDepth();
		gameObject.transform.localPosition = pos;
	}

	protected float CalcDepth()
	{
		return BattleMainManager.Instance.GetGridManager().CalcMapDepth( m_GridPos );
	}

	/// <summary>
	/// Per-frame update. States other than the two cases below are left unchanged.
	/// </summary>
	public void proc()
	{
		switch( m_State )
		{
			// For the first 2 seconds the level falls by 0.02 per call, and after that it rises by
			// 0.04 per call, so the fade speed depends on the frame rate. At 60 fps it reaches 0
			// after 50 frames and climbs back to 1 within 25 frames once 2 s have passed. At 3 s
			// the object goes back to Idle.
			case eState.WaitSkillEffect:
				{
					m_stateCnt += Time.deltaTime;
					if(m_stateCnt > 2.0f)
					{
						m_skillAlpha += 0.04f;
						if(m_skillAlpha > 1.0f)
						{
							m_skillAlpha = 1.0f;
						}
					}
					else
					{
						m_skillAlpha -= 0.02f;
						if(m_skillAlpha < 0.0f)
						{
							m_skillAlpha = 0.0f;
						}
					}
					m_Sprite.color = new Color(m_SkillStart,m_skillAlpha,m_skillAlpha);
					
					if(m_stateCnt >= 3.0f)
					{
						m_State = eState.Idle;
					}
				}
				break;
				
			// Counts down the delay set by SetSkillArea. SetSkillArea(0) takes its short branch,
			// which switches the overlay to the looping pulse without changing state, and then the
			// state is set to Idle.
			case eState.WaitDelay:
				{
					m_stateCnt -= Time.deltaTime;
					if(m_stateCnt <= 0.0f)
					{
						SetSkillArea(0);
						m_State = eState.Idle;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Sets the cell and moves the object in one step, so its position and depth always follow
	/// m_GridPos.
	/// </summary>
	public override void SetGridPos(Vector2 gridPos)
	{
		m_GridPos = gridPos;

		Relocation();
	}

	/// <summary>
	/// Virtual so subclasses can add their own placement. The depth is set after the position
	/// because SetupDepth keeps x and y.
	/// </summary>
	public virtual void Relocation()
	{
		gameObject.transform.localPosition = BattleMainManager.Instance.GetGridManager().GridPosToBGPos( m_GridPos );

		SetupDepth();
	}

	public void SetSkillAreaRed()
	{
	}

	/// <summary>
	/// When movable, shows the attack colour and fades alpha toward 0.7 along the Liner_Normal
	/// curve. Otherwise the alpha tween is turned off. If both dispVisible and tweenColor are set,
	/// the colour tweens from the enemy attack colour to the scout colour; if not, the overlay is a
	/// fixed enemy attack colour. m_Color changes only when an overlay exists.
	/// </summary>
	public void SetAttackArea(int depth, int maxRange, bool movable = true, bool dispVisible = false, bool tweenColor = false)
	{
		if(m_spriteOverride != null)
		{
			m_spriteOverride.gameObject.SetActive(true);

			if(movable)
			{
				m_spriteOverride.GetComponent<TweenColor>().enabled = false;

				m_spriteOverride.GetComponent<TweenAlpha>().animationCurve = GlobalData.GetInstance().GetAnimationCurve( GlobalData.eCurve.Liner_Normal );
				m_spriteOverride.GetComponent<TweenAlpha>().to = 0.7f;
				// Setting the factor to 0 and then calling Play and Reset restarts the fade from
				// its start each time the area is shown.
				m_spriteOverride.GetComponent<TweenAlpha>().tweenFactor = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().Play(true);
				m_spriteOverride.GetComponent<TweenAlpha>().Reset();

				m_spriteOverride.color = m_colorAttack;
			}
			else
			{
				m_spriteOverride.GetComponent<TweenAlpha>().enabled = false;

				if(dispVisible && tweenColor)
				{
					m_spriteOverride.GetComponent<TweenColor>().animationCurve = GlobalData.GetInstance().GetAnimationCurve(GlobalData.eCurve.Liner_Wait);
					m_spriteOverride.GetComponent<TweenColor>().from = BattleMainManager.Instance.enemyAttackColor;
					m_spriteOverride.GetComponent<TweenColor>().to = BattleMainManager.Instance.enemyScoutColor;
					
					m_spriteOverride.GetComponent<TweenColor>().Play(true);
					m_spriteOverride.GetComponent<TweenColor>().Reset();
				}
				else
				{
					m_spriteOverride.GetComponent<TweenColor>().enabled = false;
					m_spriteOverride.GetComponent<TweenAlpha>().enabled = false;

					m_spriteOverride.color = BattleMainManager.Instance.enemyAttackColor;
				}
			}

			m_Color = eColor.AttackColor;
		}
	}

	/// <summary>
	/// Works like SetAttackArea, but with the move colour, the enemy move colour and MoveColor.
	/// </summary>
	public void SetMoveArea(bool movable = true, bool dispVisible = false, bool tweenColor = false)
	{
		if(m_spriteOverride != null)
		{
			m_spriteOverride.gameObject.SetActive(true);

			if(movable)
			{
				m_spriteOverride.GetComponent<TweenColor>().enabled = false;

				m_spriteOverride.GetComponent<TweenAlpha>().animationCurve = GlobalData.GetInstance().GetAnimationCurve( GlobalData.eCurve.Liner_Normal );
				m_spriteOverride.GetComponent<TweenAlpha>().to = 0.7f;
				m_spriteOverride.GetComponent<TweenAlpha>().tweenFactor = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().Play(true);
				m_spriteOverride.GetComponent<TweenAlpha>().Reset();

				m_spriteOverride.color = m_colorMove;
			}
			else
			{
				m_spriteOverride.GetComponent<TweenAlpha>().enabled = false;

				if(dispVisible && tweenColor)
				{
					m_spriteOverride.GetComponent<TweenColor>().animationCurve = GlobalData.GetInstance().GetAnimationCurve(GlobalData.eCurve.Liner_Wait);
					m_spriteOverride.GetComponent<TweenColor>().from = BattleMainManager.Instance.enemyMoveColor;
					m_spriteOverride.GetComponent<TweenColor>().to = BattleMainManager.Instance.enemyScoutColor;
					
					m_spriteOverride.GetComponent<TweenColor>().Play(true);
					m_spriteOverride.GetComponent<TweenColor>().Reset();
				}
				else
				{
					m_spriteOverride.GetComponent<TweenColor>().enabled = false;
					m_spriteOverride.GetComponent<TweenAlpha>().enabled = false;

					m_spriteOverride.color = BattleMainManager.Instance.enemyMoveColor;
				}
			}

			m_Color = eColor.MoveColor;
		}
	}

	/// <summary>
	/// With a wait of 2 or less, the overlay pulses alpha between 1 and 0.6 every second in a loop,
	/// and the state is left unchanged. A longer wait is delayed first, as traced below.
	/// </summary>
	public void SetSkillArea(float wait)
	{
		if(m_spriteOverride != null)
		{
			if(wait <= 2.0f)
			{
				m_spriteOverride.GetComponent<TweenColor>().enabled = false;

				m_spriteOverride.gameObject.SetActive(true);
				m_spriteOverride.color = m_colorSkill;
				m_spriteOverride.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
				m_spriteOverride.GetComponent<TweenAlpha>().forwardDelay = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().reverceDelay = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().duration = 1.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().from = 1.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().to = 0.6f;
				m_spriteOverride.GetComponent<TweenAlpha>().tweenFactor = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().Play(true);
				m_spriteOverride.GetComponent<TweenAlpha>().Reset();

				m_Color = eColor.SkillColor;
			}
			else
			{
				// A third of the time beyond 2 s serves as the countdown, the tween delay and the
				// fade length. Example: a wait of 5 gives 1 s, so the overlay fades in from 0 over
				// 1 s after a 1 s delay. In WaitDelay, proc switches it to the pulse once the 1 s
				// countdown ends.
				m_stateCnt = (wait - 2.0f) / 3.0f;
				
				m_spriteOverride.GetComponent<TweenColor>().enabled = false;

				m_spriteOverride.gameObject.SetActive(true);
				m_spriteOverride.color = m_colorSkill;
				m_spriteOverride.GetComponent<TweenAlpha>().style = UITweener.Style.Once;
				m_spriteOverride.GetComponent<TweenAlpha>().forwardDelay = (wait - 2.0f) / 3.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().reverceDelay = (wait - 2.0f) / 3.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().duration = (wait - 2.0f) / 3.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().from = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().to = 1.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().tweenFactor = 0.0f;
				m_spriteOverride.GetComponent<TweenAlpha>().Play(true);
				m_spriteOverride.GetComponent<TweenAlpha>().Reset();

				m_Color = eColor.SkillColor;

				m_State = eState.WaitDelay;
			}
		}
	}

	/// <summary>
	/// Shows a white overlay, restarts the alpha tween with whatever settings it last had, and
	/// clears the area tint.
	/// </summary>
	public void SetAreaCurrent()
	{
		if(m_spriteOverride != null)
		{
			m_spriteOverride.GetComponent<TweenColor>().enabled = false;
			m_spriteOverride.GetComponent<TweenAlpha>().tweenFactor = 0.0f;
			m_spriteOverride.GetComponent<TweenAlpha>().Play(true);
			m_spriteOverride.GetComponent<TweenAlpha>().Reset();
			m_spriteOverride.gameObject.SetActive(true);
			m_spriteOverride.color = Color.white;

			m_Color = eColor.None;
		}
	}

	/// <summary>
	/// The state goes back to Idle and the sprite's own colour tween stops, even when there is no
	/// overlay. With dispVisible, the overlay fades from transparent white to the scout colour;
	/// otherwise it is hidden.
	/// </summary>
	public void SetAreaNormal(bool dispVisible = false)
	{
		m_State = eState.Idle;

		m_TweenColor.enabled = false;

		if(m_spriteOverride != null)
		{
			if(dispVisible)
			{
				m_spriteOverride.gameObject.SetActive(true);
				m_spriteOverride.GetComponent<TweenAlpha>().enabled = false;
				m_spriteOverride.GetComponent<TweenColor>().from = new Color(1,1,1,0);
				m_spriteOverride.GetComponent<TweenColor>().animationCurve = GlobalData.GetInstance().GetAnimationCurve(GlobalData.eCurve.Liner_Wait);
				m_spriteOverride.GetComponent<TweenColor>().to = BattleMainManager.Instance.enemyScoutColor;
				
				m_spriteOverride.GetComponent<TweenColor>().Play(true);
				m_spriteOverride.GetComponent<TweenColor>().Reset();
			}
			else
			{
				m_spriteOverride.GetComponent<TweenColor>().enabled = false;
				m_spriteOverride.GetComponent<TweenAlpha>().enabled = false;

				m_spriteOverride.gameObject.SetActive(false);
			}

			m_Color = eColor.None;
		}
	}

	/// <summary>
	/// Shows the finished look at once: Idle, white, the stored texture, and depth worked out
	/// again.
	/// </summary>
	public virtual void BuildImmediate()
	{
		m_State = eState.Idle;

		m_Sprite.color = Color.white;

		m_Sprite.spriteName = m_textureName;

		SetupDepth();
	}

	/// <summary>
	/// Selecting only changes the state, which makes IsSelectable false. Deselecting also puts the
	/// sprite colour back to white.
	/// </summary>
	public void SetSelected(bool flg)
	{
		if(flg)
		{
			m_State = eState.Selected;
		}
		else
		{

			m_State = eState.Idle;

			m_Sprite.color = Color.white;
		}
	}

	/// <summary>
	/// Only stores the name; it shows at the next AfterSetUp or BuildImmediate.
	/// </summary>
	public void SetTextureName(string textureName)
	{
		m_textureName = textureName;
	}

	public void SetTextureNameDirect(string textureName)
	{
		m_textureName = textureName;

		m_Sprite.spriteName = m_textureName;
	}

	public void SetBattleSec(float sec)
	{
		m_BattleSec = sec;
	}

	public void SetSelectable(bool flg)
	{
		m_bSelectable = flg;
	}

	/// <summary>
	/// Both the flag and the Idle state are needed, so an object that is selected or waiting on an
	/// effect cannot be picked.
	/// </summary>
	public bool IsSelectable()
	{
		return m_bSelectable && (m_State == eState.Idle);
	}

	public void SetAtlas(UIAtlas atras)
	{
		m_Sprite.atlas = atras;
	}
}
