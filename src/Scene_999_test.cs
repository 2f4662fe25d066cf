/*
 * Test scene that flickers m_lightFire endlessly, starting in Awake from its current intensity.
 */
using UnityEngine;

public class Scene_999_test : QuestScene
{
	[SerializeField] private Light m_lightFire;

	public override void Awake()
	{
		base.Awake ();
		DoLight(m_lightFire.intensity);
	}

	public override void Start()
	{
		base.Start ();
	}

	private void DoLight(float start)
	{
		// Each cycle tweens to a peak drawn from 4–10, then to a rest drawn from 1–8, each leg
		// over one shared 0.1–2 s duration; the next cycle starts from that rest.
		float time = Randomizer.Float(0.1f, 2f);
		float from1 = Randomizer.Float(1f, 8f);
		float to1 = Randomizer.Float(4f, 10f);

		Actions.FloatAction liniar1 = Actions.FloatAction.Create("intensity", m_lightFire, time, start, to1);
		Actions.FloatAction liniar2 = Actions.FloatAction.Create("intensity", m_lightFire, time, to1, from1);

		RunAction(Actions.Sequence.Create(liniar1, liniar2, Actions.CallFunc.Create(()=>{DoLight(from1);})));
	}
}
