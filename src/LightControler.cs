/*
 * Makes this object's Light flicker endlessly around the intensity it had at Start. Each cycle
 * tweens to a random target, then to a random rest value, and the next cycle starts from that rest
 * value.
 */
using UnityEngine;

public class LightControler : MonoBehaviourEx
{
	[SerializeField] private float m_timeMax = 1f;
	[SerializeField] private float m_amplitudeFrom = 1f;
	[SerializeField] private float m_amplitudeTo = 1f;
	
	private Light m_light;
	private float startIntensity;

	void Start()
	{
		m_light = gameObject.GetComponent<Light>();
		startIntensity = m_light.intensity;
		DoLight(m_light.intensity);
	}
	private void DoLight(float currentIntensity)
	{
		// Both legs share one random duration between 0.1 and m_timeMax. With startIntensity 2 and
		// m_amplitudeTo 1, the target is drawn from 1 to 3.
		float time = Randomizer.Float(0.1f, m_timeMax);
		float from = Randomizer.Float(startIntensity - m_amplitudeFrom, startIntensity + m_amplitudeFrom);
		float to = Randomizer.Float(startIntensity - m_amplitudeTo, startIntensity + m_amplitudeTo);

		Actions.FloatAction liniar1 = Actions.FloatAction.Create("intensity", m_light, time, currentIntensity, to);
		Actions.FloatAction liniar2 = Actions.FloatAction.Create("intensity", m_light, time, to, from);

		RunAction(Actions.Sequence.Create(liniar1, liniar2, Actions.CallFunc.Create(()=>{DoLight(from);})));
	}
}
