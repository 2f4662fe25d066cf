/*
 * Plays the intro movie with subtitles while the in-game panel is hidden, then loads the first
 * level when the movie finishes. Its start and finish callbacks each send a first-run analytics
 * event, guarded by an AppState flag so that each event goes out only once, and they start and
 * stop the intro sound and voice.
 */
using UnityEngine;
using System.Collections.Generic;
using Actions;
using Analytics;

public class Scene_00_intro : Screen
{
	public Scene_00_intro ()
	{
	}

	public override void Awake ()
	{
		base.Awake ();

		IngamePanel.Hide ();

		Movie movie = PlayMovie ("intro_w1280", 78.96f, "00_intro.srt", () => {

			// SetIfNot is used as a one-time latch here, so the event is logged only on the first
			// run that reaches this point.
			if (AppState.SetIfNot ("0040_1st_run_intro_start", true)) {
				Debug.LogWarning ("flurry event: 0040_1st_run_intro_start");
				Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
				Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
				MonoSingleton<Flurry>.Instance.LogEvent ("0040_1st_run_intro_start", new Dictionary<string, string> {
					{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}
				});
			}

			PlaySound ("00/intro_sound");
			PlayVoice ("00/intro_voice");
		});

		// The finish handler repeats the once-only logging and stops both audio tracks before the
		// level changes.
		movie.onFinish += () => {

			if (AppState.SetIfNot ("0045_1st_run_intro_end", true)) {
				Debug.LogWarning ("flurry event: 0045_1st_run_intro_end");
				Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
				Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
				MonoSingleton<Flurry>.Instance.LogEvent ("0045_1st_run_intro_end", new Dictionary<string, string> {
					{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}, {"t_sec", "0"}
				});
			}

			StopSound ("00/intro_sound");
			StopVoice ("00/intro_voice");

			IngamePanel.Hide ();

			App.LoadLevel ("01_prison_wh");
		};		
	}
}
