/*
 * Launches an arrow sprite from the attacker toward a target position, with the particle root
 * placed at the target. The arrow's rotation and its tween distance and duration all come from the
 * attacker-to-target vector. Deactivate stops the particles.
 */
using UnityEngine;

public class BattleBowSkillEffect : AnimEffectBase
{
	public GameObject	m_rootParticle;
	public GameObject	m_rootSprite;
	public ParticleSystem[] m_particles;
	public GameObject	m_ArrowSprite;

	public void SetParam(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleUnit attacker)
	{
		m_rootParticle.transform.position = pos;

		m_rootSprite.transform.position = attacker.gameObject.transform.position;
		m_rootSprite.transform.localScale = new Vector3(zoom_scale, zoom_scale, 1f);

		Vector3 dir = pos - attacker.gameObject.transform.position;
		float angle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;

		// Atan2 gives dir's angle from the x axis, and 90 degrees is added. For example, a target
		// straight to the right yields 0 + 90 = 90.
		Quaternion rot = Quaternion.Euler(0, 0, angle + 90f);
		TweenPosition tp = m_ArrowSprite.GetComponent<TweenPosition>();
		tp.to = dir * 10 + new Vector3(0, 0.45f, 0f);
		// Duration grows with travel length: a tween end point of length 5 lasts 5 * 0.1 + 0.2 =
		// 0.7 seconds.
		tp.duration = tp.to.magnitude * 0.1f + 0.2f;
		m_ArrowSprite.transform.rotation = rot;
		
		if (elem.m_EffectColor != BattleSkillParam.eEffectColor.None)
		{
			var col = BattleSkillParam.GetEffectColor(elem.m_EffectColor, 1f);
			m_ArrowSprite.GetComponent<UISprite>().color = col;
		}

		tp.Play(true);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		foreach (ParticleSystem ps in m_particles)
		{
			if (ps == null)
				continue;
			ps.Stop();
		}
	}
}
