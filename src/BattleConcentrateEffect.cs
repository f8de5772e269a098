/*
 * Moves a concentration particle effect onto the unit's commander, lowers each particle system by
 * 0.1 and sets its render queue. Deactivate stops the particles.
 */
using UnityEngine;

public class BattleConcentrateEffect : AnimEffectBase
{
	public GameObject	m_rootParticle;
	public ParticleSystem[] m_particles;

	public void SetParam(float zoom_scale, BattleUnit unit)
	{
		gameObject.transform.position = unit.m_Commander.gameObject.transform.position;
		// The offset is relative, so each call lowers the particles another 0.1.
		foreach (ParticleSystem ps in m_particles)
		{
			ps.transform.localPosition = new Vector3(ps.transform.localPosition.x
			                                           , ps.transform.localPosition.y - 0.1f, ps.transform.localPosition.z);
			ps.renderer.material.renderQueue = 6300;
		}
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
