/*
 * Moves a trail object between random points on a box around the target with a position tween,
 * then sends it to the hit point. Init starts the first leg. Each onTweenEnd picks the next bounce
 * until m_playTime has passed, then one leg to the hit point, then End, and reports each bounce
 * point to the parent. Update keeps the tween running until End and lengthens the trail shortly
 * after each leg starts.
 */
using UnityEngine;

public class BattleSkillRicochet_Trail : MonoBehaviour
{
	/// <summary>
	/// The first four values name the wall the trail heads for. Their order matters, because
	/// CalcNextPos casts random ints to them and mirrors a state with 3 minus its value.
	/// </summary>
	public enum eTweenState
	{
		toR,
		toL,
		toU,
		toD,
		toHit,
		End,
	}

	private const float WIDTH_R = 1.5f;
	private const float WIDTH_L = -1.5f;
	private const float HEIGHT_U = 1.6f;	// キャラ目の高さに置く
	private const float HEIGHT_D = -0.4f;	// キャラ足の高さに置く

	public Vector3 velocity;

	private BattleSkillRicochet m_parent;

	public float m_trailTime;
	public float m_tweenDuration;
	public float m_playTime;
	private float m_waitTime;
	private float m_stateTime;
	public BoxCollider m_centerColi;

	private Rigidbody m_rigid;
	private TweenPosition m_tween;

	private eTweenState m_tweenState;
	public eTweenState tweenState { get { return m_tweenState; } }
	private Vector3 m_hitPos;

	private bool m_bUpdate;

	// Use this for initialization
	public void Init(BattleSkillRicochet parent, Vector3 hitpos)
	{
		m_parent = parent;
		m_hitPos = hitpos;

		m_tween = GetComponent<TweenPosition>();
		m_tween.duration = m_tweenDuration;
		m_tween.from = transform.localPosition;
		m_tween.to = CalcNextPos(true);
		m_tween.Play(true);
		// For 0.1 s the trail keeps the short m_trailTime; Update then sets it to 0.3.
		m_waitTime = 0.1f;

		// 初期のトレイルの長さ簡素化（線を短くする）
		GetComponent<TrailRenderer>().time = m_trailTime;

		m_stateTime = 0f;
		m_bUpdate = true;
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	private void Update()
	{
		if (!m_bUpdate)
		{
			return;
		}

		if (m_waitTime > 0f)
		{
			m_waitTime -= Time.deltaTime;
			if (m_waitTime <= 0f)
			{
				m_waitTime = 0f;
				// linetime調整のウェイト終了後の演出（伸ばす）
				GetComponent<TrailRenderer>().time = 0.3f;
			}
		}

		m_stateTime += Time.deltaTime;
		// Re-enables a disabled tween, so legs keep coming until the state reaches End.
		if (!m_tween.enabled && m_tweenState != eTweenState.End)
		{
			m_tween.enabled = true;
		}
	}

	private void OnCollisionEnter(Collision col)
	{ 
	}

	private void onTweenEnd()
	{
		// The current position becomes the start of the next leg and is also the bounce point
		// passed to the parent's AddImpactObject after the branch.
		m_tween.from = transform.localPosition;

		// m_stateTime counts from Init, so once m_playTime has passed, the next end turns the
		// trail toward the hit point.
		if (m_stateTime < m_playTime)
		{
			m_tween.to = CalcNextPos(false);		// 普通に跳ね返って次へ
			// The trail stays short for half a leg, then Update stretches it again.
			m_waitTime = m_tweenDuration / 2;
            GetComponent<TrailRenderer>().time = m_trailTime;
			m_tween.Play(true);
			m_tween.Reset();
			SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT_S_RICOCHET, 1f, 5f);
		}
		else
		{
			if (m_tweenState != eTweenState.toHit)
			{
				m_tweenState = eTweenState.toHit;
				m_tween.to = m_hitPos + new Vector3(0f, 0.9f, 0f);		// 命中地点へ向かって移動
                m_waitTime = m_tweenDuration / 2;
                GetComponent<TrailRenderer>().time = m_trailTime;
				m_tween.Play(true);
				m_tween.Reset();
				SoundManager.Instance.PlaySe((int)SoundManager.eSE.BT_S_RICOCHET, 1f, 5f);
			}
			else
			{
				// Ending the hit-point leg stops Update from re-enabling the tween. The shake
				// strength is divided by the target root's vertical scale, so a scale of 1.5 gives
				// 0.1.
				m_tweenState = eTweenState.End;

                // ターゲットをぴょんぴょん跳ねさせる
                Shaker.Activate(m_parent.target.gameObject, true, WIDTH_R, 0.15f / m_parent.target.root.localScale.y, 1f, 0f);

				SoundManager.Instance.PlaySe((int)SoundManager.eSE.COM_EFF_FIRE, 1f, 0.5f);
			}
		}

        // バウンドによって吹っ飛んだ時にimpactエフェクトを出す	
        m_parent.AddImpactObject(m_tween.from);

		Debug.Log("Next " + m_tweenState + "to:" + m_tween.to);
	}

	private Vector3 CalcNextPos(bool init)
	{
		Vector3 pos = transform.localPosition;

		// 向かう方向抽選
		eTweenState nextState = (eTweenState)MathFunc.RandomRange(0, 3);
		if (!init)
		{
			// 初期データでない場合、同じ方向へ向かわないようにする
			if (nextState == m_tweenState)
			{
				// When the draw repeats the current wall, a second matching draw mirrors it to 3
				// minus its value (toR becomes toD, toL becomes toU); otherwise the repeat stands.
				if (MathFunc.RandomRange(0, 3) == (int)m_tweenState)
				{
					nextState = (eTweenState)(3 - (int)m_tweenState);
				}
			}
		}

		// ランダムな X or Y
		int rnd = MathFunc.RandomRange(0, 3);
		switch (nextState)
		{
		case eTweenState.toR:
			pos.x = WIDTH_R;
			pos.y = -0.3f + rnd * 0.55f;
			break;
		case eTweenState.toL:
			pos.x = WIDTH_L;
			pos.y = -0.3f + rnd * 0.55f;
			break;
		case eTweenState.toU:
			pos.x = -1.3f + rnd * 0.9f;
			pos.y = HEIGHT_U;
			break;
		case eTweenState.toD:
			pos.x = -1.3f + rnd * 0.9f;
			pos.y = HEIGHT_D;
			break;
		}

		// Stored so the next call can avoid repeating this wall.
		m_tweenState = nextState;

		return pos;
	}

}
