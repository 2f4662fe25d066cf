/*
 * Test scene that only runs the QuestScene base setup.
 */
using UnityEngine;

public class Scene_998_test : QuestScene
{
	public override void Awake()
	{
		base.Awake ();
	}

	public override void Start()
	{
		base.Start ();
	}
}
