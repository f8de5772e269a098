/*
 * Places a death effect and scales its particle size, gravity, speed and transform by zoom,
 * lifting the particle root by 0.25 * zoom. Every value is multiplied in place, so repeated SetPos
 * calls compound the scaling.
 */
using UnityEngine;

public class BattleDoomDie : AnimEffectBase
{
	public GameObject m_rootParticle;
	public GameObject m_rootSprite;
	public ParticleSystem m_particle;

	public void SetPos(Vector3 pos, float zoom)
	{
		gameObject.transform.position = pos;

		m_particle.startSize *= zoom;
		m_particle.gravityModifier *= zoom;
		m_particle.startSpeed *= zoom;
		Vector3 scale = m_particle.transform.localScale;
		m_particle.transform.localScale = new Vector3(scale.x  * zoom, scale.y  * zoom, scale.z * zoom);
		
		m_rootParticle.transform.localPosition = new Vector3(0, 0.25f * zoom, 0f);
	}

	public override void Deactivate()
	{
		base.Deactivate();

		// パーティクルだけ先に止める
		m_particle.Stop();
	}
}
