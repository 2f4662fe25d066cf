/*
 * Stops music and ambience, marks the standard game complete and plays the outro. It then loads
 * the main menu in the collector's edition, or the credits otherwise.
 */
using UnityEngine;

public class Scene_77_outro : Screen
{
	public override void Awake()
	{
		base.Awake();

		AudioSystem.StopMusic();
		AudioSystem.StopInternoise();
	}

	public override void Start()
	{
		base.Start();

        GameState.SetIfNot("STANDART_GAME_HAS_COMPLETE", true);

		Movie movie = PlayMovie("outro_w1280", 25.7f, () => { PlaySound("77/77_outro"); } );

		movie.onFinish += () => { 
			StopSound("77/77_outro"); 
			IngamePanel.Hide();

			if(App.COLLECTORS_EDITION)
			{
				App.LoadLevel("main_menu");
			}
			else
			{
				App.LoadLevel("credits");
			}
		};
	}
}
