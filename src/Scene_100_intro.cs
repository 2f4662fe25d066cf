/*
 * Hides the in-game panel, plays the intro movie with its sound, then stops the sound and loads
 * level 104.
 */
using UnityEngine;

public class Scene_100_intro : Screen
{
	public override void Awake()
	{
		base.Awake();
		
		IngamePanel.Hide();
		Movie movie = PlayMovie("intro_CE_w1280", 12, ()=>{ PlaySound("100/intro_CE_sound"); });
		movie.onFinish += ()=>{
			StopSound("100/intro_CE_sound");
			IngamePanel.Hide();
			App.LoadLevel("104_first_floor_wh");
		};
	}
}
