/*
 * Flies a set of sprites from randomly jittered start points to one target along Bezier curves
 * bent sideways through a control point. On arrival each sprite triggers a light flash and the
 * particle at the target. SetParam sizes every per-sprite array from m_sprite and must run before
 * Update, which reads them. Sprite i waits i * 0.1 seconds, then advances with a speed that grows
 * by ACCELE every frame until its curve parameter passes 1.
 */
using UnityEngine;

public class BattleCurveMove : AnimEffectBase
{
	private const float SPEED = 1f;
	private const float ACCELE = 0.05f;
	
	public GameObject m_root;
	public UISprite[]	m_sprite;
	public UISprite		m_spriteLight;
	public ParticleSystem m_particle;
	private Vector3		m_toPos;
	private Vector3[]	m_fromPos;
	private Vector3[]	m_ctrlPos;
	private Vector3[]	m_prevPos;
	private float[]		m_timeCnt;
	private float		m_gridLen;
	private float[]		m_dist;
	private float[]		m_waitTime;
	private float[]		m_speed;

	public BattleCurveMove()
	{
	}

	public void SetParam(Vector3 starPos, Vector3 tarPos)
	{
		m_toPos = tarPos;
		// The grid's x-axis length scales how far along its path each sprite moves per unit of
		// time; see the rate in Update.
		m_gridLen = BattleMainManager.Instance.GetGridManager().xAxis.magnitude;

		m_ctrlPos = new Vector3[m_sprite.Length];
		m_speed = new float[m_sprite.Length];
		m_fromPos = new Vector3[m_sprite.Length];
		m_prevPos = new Vector3[m_sprite.Length];
		m_dist = new float[m_sprite.Length];
		m_timeCnt = new float[m_sprite.Length];
		m_waitTime = new float[m_sprite.Length];

		// 飛ぶ線の３点目のコントロールポイントを設定する
		// １、ランダムな情報ベクトルを加算する
		// ２、送信元と送信先の距離を求め、その上でランダム値を線形補間してベクトルの大きさとする→直線上にストックされない様にする
		// ３、直線上に直進方向に垂直なベクトルをダイスして加算する
		//		の３ステップで求める。
		for (int i = 0; i < m_sprite.Length; i++)
		{
			// Each start point is offset by up to 10 units on each axis, with a random sign per
			// axis.
			Vector3 add = new Vector3(MathFunc.RandomRange(0, 10), MathFunc.RandomRange(0, 10));
			if (MathFunc.RandomValue() > 0.5f)
				add.x *= -1;
			if (MathFunc.RandomValue() > 0.5f)
				add.y *= -1;
			m_fromPos[i] = starPos + add;

			m_dist[i] = (m_toPos - m_fromPos[i]).magnitude;


			// ３
			Vector2 tmp = m_toPos - m_fromPos[i];
			tmp = tmp.normalized;			// 送信先を０度として考える
			Vector2 toHolizontal = Vector2.zero;
			// toHolizontal becomes a unit vector perpendicular to the travel direction. For purely
			// vertical travel (x == 0 and y != 0) it stays zero, so that sprite gets no sideways
			// bend.
			if (tmp.y == 0)
			{
				// 水平な場合はこのまま
				toHolizontal = new Vector2(0, 1);
			}
			else if (tmp.x != 0)
			{
				// 斜めの場合は逆数化する
				toHolizontal = new Vector2(1, Mathf.Abs(tmp.x / tmp.y));
				// Example: a direction of (0.6, 0.8) gives (1, 0.75), which normalises to (0.8,
				// 0.6). Both direction components are positive, so x flips to give (-0.8, 0.6),
				// whose dot product with the direction is 0.
				toHolizontal = toHolizontal.normalized;		// 正規化する

				// 右で左かどうか調べる
				if (tmp.x < 0 && tmp.y < 0)
					toHolizontal.x *= -1;
				else if (tmp.x > 0 && tmp.y > 0)
					toHolizontal.x *= -1;
			}

			Vector2 fs = m_toPos - m_fromPos[i];
			if (fs.x < 0) fs.x *= -1;
			if (fs.y < 0) fs.y *= -1;
			// The factor is 1 minus the sine of the path's angle from horizontal, so horizontal
			// paths bend fully and vertical ones not at all. A 45-degree path gives about 0.29.
			float dist = 1 - Mathf.Sin(Mathf.Atan2(fs.y, fs.x));

			// ２
			m_ctrlPos[i] = Vector3.Lerp(m_toPos, m_fromPos[i], 0.5f);
			// The bend from the midpoint is 20 to 45 hundredths of the path length, times that
			// angle factor.
			float rate = MathFunc.RandomRange(20, 45) * 0.01f;
			Vector3 toHolizontal3 = toHolizontal * m_dist[i] * rate * dist;
			m_ctrlPos[i] = m_ctrlPos[i] + toHolizontal3 * (i % 2 == 0 ? -1 : 1);	//左右交互に移動させる

			m_sprite[i].enabled = true;
			m_sprite[i].gameObject.transform.localPosition = m_fromPos[i];
			m_sprite[i].gameObject.transform.localScale = Vector3.zero;
			m_speed[i] = SPEED;
			m_prevPos[i] = m_fromPos[i];
			m_timeCnt[i] = 0;
			// Starts are staggered, so sprite 3 waits 0.3 seconds.
			m_waitTime[i] = i * 0.1f;
		}

		m_spriteLight.transform.localPosition = m_toPos;
		m_spriteLight.enabled = false;
		m_particle.transform.localPosition = m_toPos;
		transform.localScale = Vector3.one;
	}

	public void Update()
	{
		for (int i = 0; i < m_sprite.Length; i++)
		{
			// 移動開始前ならばカウントを減らす
			if (m_waitTime[i] > 0)
				m_waitTime[i] -= Time.deltaTime;
			else if (m_sprite[i].enabled)
			{
				float rate = 0;
				m_timeCnt[i] += Time.deltaTime;
				m_speed[i] += ACCELE;
				// rate is the fraction of the path covered. With grid length 1, path length 10, 2
				// seconds elapsed and speed 1.5, rate = 1 / 10 * 3 = 0.3. Speed grows once per
				// frame, not per second.
				rate = m_gridLen / m_dist[i] * (m_timeCnt[i] * m_speed[i]);

				if (rate > 1f)
				{
					// Each arriving sprite hides itself and restarts the light's tweens, so the
					// flash replays once per sprite; the particle starts only if it is not already
					// playing.
					m_sprite[i].enabled = false;
					m_spriteLight.enabled = true;
					m_spriteLight.GetComponent<TweenScale>().Reset();
					m_spriteLight.GetComponent<TweenScale>().Play(true);
					m_spriteLight.GetComponent<TweenAlpha>().Reset();
					m_spriteLight.GetComponent<TweenAlpha>().Play(true);

					if (!m_particle.isPlaying)
						m_particle.Play();
				}
				else
				{
					Vector3 pos = MathFunc.Bezier(m_fromPos[i], m_toPos, m_ctrlPos[i], rate);
					m_sprite[i].gameObject.transform.localPosition = pos;

					// 進行方向を調べる
					var vec = pos - m_prevPos[i];
					// Heading comes from the movement since the previous frame, turned by -90
					// degrees for the sprite's rotation.
					float angle = Mathf.Atan2(vec.y, vec.x)*Mathf.Rad2Deg - 90;
					m_prevPos[i] = pos;

					Vector3 ang = m_sprite[i].transform.localEulerAngles;
					ang.z = angle;
					m_sprite[i].transform.localEulerAngles = ang;

					if (m_prevPos[i] != m_fromPos[i])
					{
						m_sprite[i].enabled = true;
					}
				}
			}
		}
	}
}
