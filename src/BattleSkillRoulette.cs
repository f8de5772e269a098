/*
 * Runs a number roulette: a column of labels, each with a matching sprite in m_Sprites, scrolls
 * down and wraps to the top while the numbers count down. The reel speeds up, holds at top speed,
 * slows to MIN_SPEED, and then stops once the label showing m_stopNum enters a small window.
 * SetParam must run first, because it sets up the reel numbers, the highlight rules and the random
 * motion values. Update then uses m_waitTime and m_accele to step through the start delay,
 * acceleration, hold, deceleration, stop animation and end tweens, and finally sets killRequest.
 * Skip can shorten the top-speed hold.
 */
using UnityEngine;

/// <summary>
/// ルーレット演出.
/// </summary>
public class BattleSkillRoulette : AnimEffectBase {
	/// <summary>
	/// Must carry a TweenScale component, because Update reads it both to detect the end of the
	/// stop animation and to play it in reverse.
	/// </summary>
	public GameObject m_root;
	public UILabel[] m_label;
	public UISprite m_frame;
	public ParticleSystem m_particle;
	public TweenAlpha m_coverTweenAlpha;
	/// <summary>
	/// Played in reverse, with no forward delay, once the stop animation has finished.
	/// </summary>
	public TweenPosition[] m_coverTweenPos;
	/// <summary>
	/// Only its animationCurve is used, as the curve for scaling up the stopped number.
	/// </summary>
	public TweenAlpha m_CurveSource;

	/// <summary>
	/// Starting scroll speed, in local units per frame, set again by SetParam.
	/// </summary>
	private const float SPEED = 3f;
	/// <summary>
	/// Lowest speed while slowing down; on reaching it the reel starts looking for m_stopNum.
	/// </summary>
	private const float MIN_SPEED = 4f;

	/// <summary>
	/// A label is visible only while its local y lies within this range; outside it, its alpha is
	/// 0.
	/// </summary>
	private const float DISP_Y_MIN = -160f;
	private const float DISP_Y_MAX = 38f;

	/// <summary>
	/// Time held at top speed: 1 second with isNoTouch, otherwise 4 seconds.
	/// </summary>
	private const float WAIT_MAX_NOTOUCH = 1f;
	private const float WAIT_MAX = 4f;

	private Vector3 m_toPos;
	private Vector3[] m_fromPos;
	private Vector3[] m_ctrlPos;
	private Vector3[] m_prevPos;
	
	private float m_waitTime = 0f;

	private int m_numMax = 0;
	private int m_nextReelNum = 0;
	private int[] m_reelNum = null;

	private int m_stopNum = 0;
	private int m_stopIdx = 0;

	private float m_speed = 0f;
	/// <summary>
	/// Default value; SetParam replaces it with m_numMax whenever a deadly blow is requested.
	/// </summary>
	private int DEADLY_NUM = 2;
	private float ACCELE = 0.75f;
	private float MAX_SPEED = 50;
	private bool m_accele = false;
	private bool m_toStopNum = false;
	private bool m_noTouch = false;

	private bool m_dispDeadly;
	private bool m_stopReel;

	/// <summary>
	/// SetParam does not reset this, so the 0.5 second opening delay happens once per instance.
	/// </summary>
	private float m_startWait = 0.5f;

	/// <summary>
	/// パラメータ設定.
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="atkNum">攻撃回数</param>
	/// <param name="deadlyBlow">必殺</param>
	/// <param name="stopNum">展開数</param>
	/// <param name="isNoTouch">タッチ操作を無効にするか</param>
	public void SetParam(Vector3 pos, int atkNum, bool deadlyBlow, int stopNum, bool isNoTouch)
	{
		// 位置を設定.
		this.gameObject.transform.position = pos;

		m_speed = SPEED;
		m_numMax = atkNum;
		// A deadly blow adds one slot above the attack count, and that top value becomes the
		// deadly slot. Example: atkNum 3 with deadly gives m_numMax 4, so DEADLY_NUM is 4 and 3 is
		// the red number.
		if (deadlyBlow)
		{
			m_numMax += 1;
			DEADLY_NUM = m_numMax;
		}

		m_stopNum = stopNum;
		m_nextReelNum = m_numMax;

		// リール.
		m_reelNum = new int[m_label.Length];
		// Random starting value for the first label; later labels count up from it.
		int num = MathFunc.RandomRange(0, m_numMax);

		for (int i = 0; i < m_label.Length; ++i)
		{
			// 必殺なら必殺ラベルを追加.
			if (deadlyBlow && num == DEADLY_NUM)
			{
				// The deadly slot shows its sprite in place of the text, 20 units above the label.
				m_label[i].gameObject.SetActive(false);
				m_Sprites[i].gameObject.SetActive(true);
				m_Sprites[i].transform.localPosition = m_label[i].transform.localPosition + new Vector3(0, 20, 0);
			}
			else
			{
				m_label[i].text = num.ToString();
				// The highest ordinary number is red: m_numMax-1 when the top slot is the deadly
				// one, otherwise m_numMax.
				if ((deadlyBlow && num == m_numMax - 1) || (!deadlyBlow && num == m_numMax))
				{
					m_label[i].color = Color.red;
				}
				else
				{
					m_label[i].color = Color.white;
				}
			}

			// 表示位置.
			if (m_label[i].transform.localPosition.y >= DISP_Y_MIN && m_label[i].transform.localPosition.y <= DISP_Y_MAX)
			{
				m_label[i].alpha = 1f;
				if (m_Sprites[i].gameObject.activeSelf)
				{
					m_Sprites[i].alpha = 1f;
				}
			}
			else
			{
				m_label[i].alpha = 0f;
				if (m_Sprites[i].gameObject.activeSelf)
				{
					m_Sprites[i].alpha = 0f;
				}
			}

			m_reelNum[i] = i;

			// Wraps past m_numMax back to 0, so the labels show consecutive values around the
			// cycle.
			++num;
			if (num > m_numMax)
			{
				num = 0;
			}
		}

		m_dispDeadly = deadlyBlow;
		m_noTouch = isNoTouch;

		m_stopIdx = 0;
		m_accele = true;
		m_toStopNum = false;
		m_stopReel = false;
		m_waitTime = 0;
		// A random step of 0.1 below 0.75, so each roulette speeds up and slows down at a slightly
		// different rate.
		ACCELE = 0.75f + (MathFunc.RandomRange(0, 3) - 3) * 0.1f;
		// Top speed is 40 plus a random offset.
		MAX_SPEED = 50 + (MathFunc.RandomRange(0, 10) - 10);
	}

	public void Update()
	{
		if (killRequest == true)
		{
			return;
		}

		// ウィンドウ開始演出待ち.
		if (m_startWait > 0)
		{
			// Nothing moves until this opening delay has run down.
			m_startWait -= Time.deltaTime;
			if (m_startWait <= 0)
			{
				m_startWait = 0;
			}
			return;
		}

		bool isStopSet = false;
		float stopSetPosY = 0f;
		if (m_stopReel == false)
		{
			for (int i = 0; i < m_label.Length; ++i)
			{
				// Movement is per frame and is not scaled by Time.deltaTime.
				float posY = m_label[i].transform.localPosition.y - m_speed;
				// リール操作.
				if (posY <= -150f + m_speed / 2f)
				{
					// A label that passes the bottom jumps up 700 units and takes the next value.
					// The check is offset by half the speed so that fast frames still catch it.
					posY += 700f;
					// 表示変更.
					m_label[i].text = m_nextReelNum.ToString();
					m_reelNum[i] = m_nextReelNum;

					// 必殺になっているかの判定.
					if (m_dispDeadly)
					{
						// 必殺枠の位置だったら画像を切り替える.
						if (m_nextReelNum == DEADLY_NUM)
						{
							m_label[i].gameObject.SetActive(false);
							m_Sprites[i].gameObject.SetActive(true);
						}
						else if (m_Sprites[i].gameObject.activeSelf == true)
						{
							m_label[i].gameObject.SetActive(true);
							m_Sprites[i].gameObject.SetActive(false);
						}
					}

					if ((m_dispDeadly && m_nextReelNum == m_numMax - 1) || (!m_dispDeadly && m_nextReelNum == m_numMax))
					{
						m_label[i].color = Color.red;
					}
					else
					{
						m_label[i].color = Color.white;
					}

					// Values entering from the top count down, wrapping from below 0 back to
					// m_numMax.
					--m_nextReelNum;
					if (m_nextReelNum < 0)
					{
						m_nextReelNum = m_numMax;
					}
				}

				// 止まる位置の算出.
				if (m_toStopNum == true && m_reelNum[i] == m_stopNum && posY >= -105f && posY <= -85f)
				{
					// Offset that moves the stopped label toward -40. Example: posY -95 gives 55.
					stopSetPosY = -posY - 40f;
					m_stopIdx = i;
					isStopSet = true;
				}

				// 位置設定.
				m_label[i].transform.localPosition = new Vector3(0, posY, 0);
				// The sprite follows its label, 24 units higher.
				m_Sprites[i].transform.localPosition = new Vector3(0, posY + 24, 0);

				// 表示位置.
				if ((m_label[i].transform.localPosition.y >= DISP_Y_MIN && m_label[i].transform.localPosition.y <= DISP_Y_MAX) == true)
				{
					m_label[i].alpha = 1f;
					if (m_Sprites[i].gameObject.activeSelf == true)
					{
						m_Sprites[i].alpha = 1f;
					}
				}
				else
				{
					m_label[i].alpha = 0f;
					if (m_Sprites[i].gameObject.activeSelf == true)
					{
						m_Sprites[i].alpha = 0f;
					}
				}
			}
		}

		// 止まった設定演出.
		if (isStopSet)
		{
			// 非表示数字の方にアルファをかける.
			for (int i = 0; i < m_label.Length; ++i)
			{
				// Once stopped, only items whose value equals m_stopNum stay visible.
				if (m_reelNum[i] != m_stopNum)
				{
					m_label[i].alpha = 0f;
					if (m_Sprites[i].gameObject.activeSelf == true)
					{
						m_Sprites[i].alpha = 0f;
					}
				}
				else
				{
					// 表示中の展開数を必殺画像ならそっちを表示する.
					if (m_Sprites[i].gameObject.activeSelf == true)
					{
						m_Sprites[i].alpha = 1f;
					}
					else
					{
						m_label[i].alpha = 1f;
					}
				}
			}

			// 止まり演出.
			m_toStopNum = false;
			// Ends scrolling. The 5 second wait, with m_accele already false, leads to the end
			// phase and then to killRequest.
			m_speed = 0;
			m_waitTime = 5;
			m_stopReel = true;

			TweenPosition tweenPos = null;

			// Covers only the label above the stopped one and the stopped one itself.
			for (int i = m_stopIdx-1; i < m_stopIdx+1; ++i)
			{
				if (i < 0)
				{
					continue;
				}
				if (i >= m_label.Length)
				{
					break;
				}

				// 項目表示位置修正.
				if (m_label[i].gameObject.activeSelf == true)
				{
					tweenPos = m_label[i].gameObject.AddComponent<TweenPosition>();
					tweenPos.from = m_label[i].transform.localPosition;
					if (i == m_stopIdx)
					{

						// The stopped label settles at y -50, and a stopped sprite at -30.
						tweenPos.to = new Vector3(tweenPos.from.x, -50f, tweenPos.from.z);
					}
					else
					{
						tweenPos.to = tweenPos.from + new Vector3(0f, stopSetPosY, 0f);
					}
				}
				else
				{
					tweenPos = m_Sprites[i].gameObject.AddComponent<TweenPosition>();
					tweenPos.from = m_Sprites[i].transform.localPosition;
					if (i == m_stopIdx)
					{
						tweenPos.to = new Vector3(tweenPos.from.x, -30f, tweenPos.from.z);
					}
					else
					{
						tweenPos.to = tweenPos.from + new Vector3(0f, stopSetPosY + 20, 0f);
					}
				}
				tweenPos.duration = 1.5f;
				tweenPos.ignoreTimeScale = true;
				tweenPos.steeperCurves = true;
				tweenPos.method = UITweener.Method.BounceIn;
				tweenPos.Play(true);
				tweenPos.Reset();

				// The neighbour also fades out after the 1.5 second position tween.
				if (i != m_stopIdx)
				{
					// アルファも上下に動かす.
					TweenAlpha tweenAlpha = null;

					if (m_label[i].gameObject.activeSelf == true)
					{
						tweenAlpha = m_label[i].gameObject.AddComponent<TweenAlpha>();
					}
					else
					{
						tweenAlpha = m_Sprites[i].gameObject.AddComponent<TweenAlpha>();
					}
					tweenAlpha.from = 1f;
					tweenAlpha.to = 0f;
					tweenAlpha.forwardDelay = 1.5f;
					tweenAlpha.reverceDelay = 1.5f;
					tweenAlpha.duration = 0.6f;
					tweenAlpha.ignoreTimeScale = true;
					tweenAlpha.steeperCurves = true;
					tweenAlpha.Play(true);
					tweenAlpha.Reset();
				}
			}

			TweenScale tweenScale = null;

			// 展開数文字を大きくする.
			if (m_label[m_stopIdx].gameObject.activeSelf == true)
			{
				tweenScale = m_label[m_stopIdx].gameObject.AddComponent<TweenScale>();
				tweenScale.from = m_label[m_stopIdx].transform.localScale;
				// The stopped item grows to 1.5 times its size after a 1.5 second delay.
				tweenScale.to = tweenScale.from * 1.5f;
			}
			else
			{
				tweenScale = m_Sprites[m_stopIdx].gameObject.AddComponent<TweenScale>();
				tweenScale.from = m_Sprites[m_stopIdx].transform.localScale;
				tweenScale.to = tweenScale.from * 1.5f;
			}
			tweenScale.animationCurve = m_CurveSource.animationCurve;
			tweenScale.forwardDelay = 1.5f;
			tweenScale.reverceDelay = 1.5f;
			tweenScale.duration = 0.3f;
			tweenScale.ignoreTimeScale = true;
			tweenScale.steeperCurves = true;
			tweenScale.Play(true);
			tweenScale.Reset();
		}

		// 動作待機中.
		if (m_waitTime > 0)
		{
			m_waitTime -= Time.deltaTime;
			if (m_waitTime <= 0)
			{
				m_waitTime = 0;
				// The first expiry ends the top-speed hold and starts slowing down. An expiry
				// after that ends the effect.
				if (m_accele)
				{
					m_accele = false;
				}
				else
				{
					killRequest = true;
				}
			}
			else if (m_accele == false)
			{
				bool isTweeEnd = false;
				TweenPosition posTween = null;
				if (m_label[m_stopIdx].gameObject.activeSelf == true)
				{
					posTween = m_label[m_stopIdx].gameObject.GetComponent<TweenPosition>();
					// Only when both the stopped item's position tween and the root scale tween
					// have finished do the closing tweens start.
					isTweeEnd = (posTween.enabled == false && m_root.GetComponent<TweenScale>().enabled == false);
				}
				else
				{
					posTween = m_Sprites[m_stopIdx].gameObject.GetComponent<TweenPosition>();
					isTweeEnd = (posTween.enabled == false && m_root.GetComponent<TweenScale>().enabled == false);
				}
				if (isTweeEnd)
				{
					m_root.GetComponent<TweenScale>().forwardDelay = 1f;
					m_root.GetComponent<TweenScale>().reverceDelay = 1f;
					m_root.GetComponent<TweenScale>().Play(false);

					// The highlighted top number, when shown as a label, turns yellow over 1
					// second.
					if (m_label[m_stopIdx].gameObject.activeSelf == true && ((m_dispDeadly && m_stopNum == m_numMax - 1) || (!m_dispDeadly && m_stopNum == m_numMax)))
					{
						TweenColor tweenColor = m_label[m_stopIdx].gameObject.AddComponent<TweenColor>();
						tweenColor.from = m_label[m_stopIdx].color;
						tweenColor.to = Color.yellow;
						tweenColor.duration = 1f;	// ルーレット演出はステートの前後1秒づつ合計２秒かける.
						tweenColor.ignoreTimeScale = true;
						tweenColor.steeperCurves = true;
						tweenColor.Play(true);
					}

					m_label[m_stopIdx].depth = 10;

					for (int i = 0; i < m_coverTweenPos.Length; ++i)
					{
						m_coverTweenPos[i].forwardDelay = 0;
						m_coverTweenPos[i].reverceDelay = 1f;
						m_coverTweenPos[i].Play(false);
					}
				}
			}
		}
		else
		{
			if (m_accele == true)
			{
				// Example: with ACCELE 0.65 the speed goes from 3 to a 45 cap in about 65 frames,
				// and the hold timer starts there.
				m_speed += ACCELE;
				if (m_speed >= MAX_SPEED)
				{
					m_speed = MAX_SPEED;
					if (m_waitTime == 0)
					{
						if (m_noTouch == true)
						{
							m_waitTime = WAIT_MAX_NOTOUCH;
						}
						else
						{
							m_waitTime = WAIT_MAX;
						}
					}
				}
			}
			else
			{
				m_speed -= ACCELE;
				if (m_speed <= MIN_SPEED)
				{
					m_speed = MIN_SPEED;
					if (m_toStopNum == false)
					{
						// From here the stop check in the scroll loop is active.
						m_toStopNum = true;
					}
				}
				if (m_speed <= 0)
				{
					m_speed = 0;
					m_waitTime = WAIT_MAX_NOTOUCH;
				}
			}
		}
	}

	public void Skip()
	{
		// Acts only during the top-speed hold with touch disabled, cutting that hold to 0.1
		// seconds.
		if (m_accele == true && m_noTouch == true && m_speed == MAX_SPEED)
		{
			m_waitTime = 0.1f;	// スキップできるのは1フレーム想定だが少し余裕を.
		}
	}

	void EndCoverTweenPos(UITweener tween)
	{
		// When the given tweener ran in reverse, the cover alpha tween is played in reverse too.
		if (tween.direction == AnimationOrTween.Direction.Reverse)
		{
			m_coverTweenAlpha.Play(false);
		}
	}
}
