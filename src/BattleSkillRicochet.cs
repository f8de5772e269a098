/*
 * Drives a bouncing trail toward a hit point and owns the impact markers it leaves. SetParam
 * stores the target and the hit point, then starts the trail at once or after a delay. The trail
 * calls AddImpactObject at each bounce, and Update destroys impacts whose alpha tween has
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSkillRicochet : AnimEffectBase
{
	public GameObject m_rootParticle;
	public GameObject m_rootSprite;

	public ParticleSystem[] m_particles;

	public BattleSkillRicochet_Trail m_trail;

	public GameObject m_impactPrefab;

	private BattleUnit m_target;
	/// <summary>
	/// The trail reads this to shake the unit when it arrives.
	/// </summary>
	public BattleUnit target { get { return m_target; } }
	private Vector3 m_HitPos;
	private List<GameObject> m_listImpact;
	private float m_startWait;

	public void SetParam(Vector3 pos, Vector3 hitPos, BattleUnit target, float startWait)
	{
		// スキルエフェクトのルートに位置を設定
		gameObject.transform.position = pos;
		m_HitPos = hitPos;

		m_target = target;

		// The list must exist before Update or Deactivate use it, so SetParam has to run first.
		m_listImpact = new List<GameObject>();

		m_startWait = startWait;
		// A zero delay starts the trail now; otherwise Update starts it once the delay runs out.
		if (m_startWait == 0f)
		{
			m_trail.Init(this, hitPos);
		}
	}

	private void Update()
	{
		if (m_startWait > 0f)
		{
			m_startWait -= Time.deltaTime;
			if (m_startWait <= 0f)
			{
				m_startWait = 0f;
				m_trail.Init(this, m_HitPos);
			}
			// Nothing else runs while the delay is counting down.
			return;
		}

		for (int i = 0; i < m_listImpact.Count; i++)
		{
			if (m_listImpact[i] == null) continue;
			if (!m_listImpact[i].GetComponent<TweenAlpha>().enabled)
			{
				Destroy(m_listImpact[i]);
				m_listImpact.RemoveAt(i);
				// After RemoveAt, the next impact slides into index i, so stepping back keeps it
				// from being skipped.
				i--;
				continue;
			}
		}
	}

	public void AddImpactObject(Vector3 pos)
	{
		GameObject impact = Instantiate(m_impactPrefab) as GameObject;
		impact.transform.parent = this.transform;
		impact.transform.localPosition = pos;
		// Only impacts added while the trail heads for the hit point get their tweens configured
		// and move the hit particle; the others keep their prefab settings.
		if (m_trail.tweenState == BattleSkillRicochet_Trail.eTweenState.toHit)
		{
			impact.GetComponent<TweenAlpha>().duration = 0.5f;
			impact.GetComponent<TweenAlpha>().Play(true);
			impact.GetComponent<TweenAlpha>().Reset();
			impact.GetComponent<TweenScale>().duration = 0.5f;
			impact.GetComponent<TweenScale>().to = new Vector3(1f, 1f, 1f);
			impact.GetComponent<TweenScale>().Play(true);
			impact.GetComponent<TweenScale>().Reset();

			m_particles[1].transform.localPosition = m_HitPos + new Vector3(0f, 0.9f, 0f);
			m_particles[1].Play();
		}
		m_listImpact.Add(impact);
	}


	/// <summary>
	/// 削除（デアクティベート）.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();

		foreach (ParticleSystem p in m_particles)
		{
			if (p == null) continue;
			p.Stop();
		}

		foreach (GameObject g in m_listImpact)
		{
			if (g == null) continue;
			Destroy(g);
		}
		m_listImpact.Clear();
	}
}
