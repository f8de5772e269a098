/// <summary>
/// Sets up the effect through the base SetParams with only the position, element and delay.
/// Particle systems 2 and 3 are shown only when break_tol is set. Every particle system's local
/// position, start size and start speed is then multiplied by the current background zoom.
/// </summary>
public class PreventEffect : BattleAttackSkillEffectBase
{
	public void SetParams(UnityEngine.Vector3 pos, BattleSkillParam.Element elem, float delay, bool break_tol)
	{
		SetParams(pos, elem, 0, false, null, delay);
		if (break_tol)
		{
			m_particles[2].gameObject.SetActive(value: true);
			m_particles[3].gameObject.SetActive(value: true);
		}
		else
		{
			m_particles[2].gameObject.SetActive(value: false);
			m_particles[3].gameObject.SetActive(value: false);
		}
		float currentValue = BattleMainManager.Instance.m_BGZoomController.GetCurrentValue();
		UnityEngine.ParticleSystem[] particles = m_particles;
		foreach (UnityEngine.ParticleSystem obj in particles)
		{
			obj.transform.localPosition *= currentValue;
			obj.startSize *= currentValue;
			obj.startSpeed *= currentValue;
		}
	}
}
