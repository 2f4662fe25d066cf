/// <summary>
/// Plays the demo movie with its sound, then stops the sound and loads the main menu.
/// </summary>
public class DemoScreen : Screen
{
	public override void Awake()
	{
		base.Awake();
		IngamePanel.Hide();

		var movie = PlayMovie(
			"demo_movie", 
			44.76f,
			() =>
			{
				PlaySound("common/demo_sound");
			});
		movie.onFinish += () => 
		{
			StopSound("common/demo_sound");
			IngamePanel.Hide();
			App.LoadLevel("main_menu");
		};
	}
}
