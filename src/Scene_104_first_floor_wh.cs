/*
 * Links two zones to levels 106 and 107 and starts random animations and ambience. ValidateLayers
 * runs both on Start and whenever a zoom closes, so state set inside a zoom shows on return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_104_first_floor_wh : QuestScene
{
	[SerializeField] private ActiveZone m_portalForwardBook;
	[SerializeField] private ActiveZone m_portalForwardMirror;

	[SerializeField] private Sprite m_layerFrogYellow;

	[SerializeField] private List<CompositionSequence> m_animRandom;
	
	public override void Awake()
	{
		base.Awake();

		scrolled = true;
		AudioSystem.PlayInternoise("04/04_idle");

		CreateLevelLink(m_portalForwardBook, "106_book_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardMirror, "107_mirror_wh", Cursor.Type.Zoom);

		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();
		UnlockMusic("vedma_tango");
		ValidateLayers();

		// The frog call plays only until the portrait flag from level 107 is set.
		if(GameState.Has("107_portrait_r_applied") == false)
		{
			PlaySound("104/104_frog_call", true);
		}
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// The "104_first_in" flag is set before the achievement runs, so the achievement, tip and
	/// journal page come only on the first visit. The yellow frog layer is moved once
	/// "106_frog_yellow_getout" is set, and stopped and hidden once "107_portrait_r_applied" is
	/// set.
	/// </summary>
	private void ValidateLayers()
	{
		if(GameState.Has("104_first_in") == false)
		{
			GameState.Set ("104_first_in", true);
			Achievements.SetEarned ("18");
			AchievementScreen.TakeAchievement (this, AchievementScreen.Frog.yellow, 3, delegate {
				ShowTip ("104_first_in");
				Profiles.current.journal.AddPage ("page_24");
			});
		}

		if (GameState.Has("106_frog_yellow_getout"))
		{
			m_layerFrogYellow.transform.localScale = new Vector3(0.43f, 0.43f, 1);
			m_layerFrogYellow.pos = new Vector2(842, 408);
		}

		if (GameState.Has("107_portrait_r_applied"))
		{
			m_layerFrogYellow.StopAnimation();
			m_layerFrogYellow.Hide();
		}
	}
}
