/*
 * Runs the game's main menu screen. Awake wires the menu buttons to press, tooltip and click
 * handlers and starts the idle ambience. Start then sets up ads, analytics, sign-in, in-app
 * billing and the profile prompts. A click hides the button, plays that button's bubble-burst
 * animation and acts only when the burst finishes, while an input blocker stops other clicks. The
 * dictionary built in StartAnimationLogic maps each button's name to an index into the bubble
 * lists, and SetStartAnimation and PlayButtonAnimation both look buttons and bubbles up through
 * it. Opening and reaching the top both reveal only the bubbles and buttons that are currently
 * hidden.
 */
using System;
using System.Collections.Generic;
using Actions;
using UnityEngine;
using ChartboostSDK;
using Analytics;
using OnePF;

public class MainMenuScreen : Screen
{
	[SerializeField] Button m_playButton;
	[SerializeField] Button m_moreappButton;
	[SerializeField] Button m_optionsButton;
	[SerializeField] Button m_achievementButton;
	[SerializeField] Button m_extrasButton;
	[SerializeField] Button m_creditsButton;
	[SerializeField] TextButton m_btnProfile;
	[SerializeField] TextButton m_unlockButton;
	[SerializeField] GameObject m_unlockBg1;
	[SerializeField] TextMesh m_playerName;

	// animation variables
	[SerializeField] List<CompositionSequence> m_animationBubbleBurst;
	[SerializeField] List<CompositionSequence> m_animationBubbleIdle;
	/// <summary>
	/// Each sequence here is replayed after a random wait every time it finishes, as set up by
	/// PlayRandomAnimations.
	/// </summary>
	[SerializeField] List<CompositionSequence> m_animRandom;
	[SerializeField] CompositionSequence m_animationWitch;
	[SerializeField] CompositionSequence m_animationWitchMain;

	// button animation variables
	Dictionary<string, int> m_btnAnimation;
	/// <summary>
	/// The name tip currently shown over a pressed button; only the most recent one is tracked.
	/// </summary>
	GameObject m_targetButtonName;
	/// <summary>
	/// Sound key of the last witch line played. PlayGame and the collector's-edition branch stop it
	/// before leaving the menu.
	/// </summary>
	string m_witchSound = string.Empty;

	public override void Awake()
	{
		base.Awake();
		// Each main button gets three handlers: the click action, a name tip shown on mouse down,
		// and removal of that tip on leave.
		m_playButton.onMouseClick 		+= OnPlayButton;
		m_playButton.onMouseDown		+= OnButtonEnter;
		m_playButton.onMouseLeave		+= OnButtonLeave;
		m_creditsButton.onMouseClick 	+= OnCreditsButton;
		m_creditsButton.onMouseDown		+= OnButtonEnter;
		m_creditsButton.onMouseLeave	+= OnButtonLeave;
		m_extrasButton.onMouseClick 	+= OnExtrasButton;
		m_extrasButton.onMouseDown		+= OnButtonEnter;
		m_extrasButton.onMouseLeave		+= OnButtonLeave;
		m_achievementButton.onMouseClick 	+= OnAchievementButton;
		m_achievementButton.onMouseDown		+= OnButtonEnter;
		m_achievementButton.onMouseLeave	+= OnButtonLeave;
		m_optionsButton.onMouseClick 	+= OnOptionsButton;
		m_optionsButton.onMouseDown		+= OnButtonEnter;
		m_optionsButton.onMouseLeave	+= OnButtonLeave;
		
		m_btnProfile.onMouseClick 		+= OnProfileButton;
		// Plain assignment, unlike the += above, replaces any handler already on these two
		// buttons.
		m_unlockButton.onMouseClick 	= OnUnlockButtonClick;
		m_moreappButton.onMouseClick 	= OnMoreAppsButtonClick;

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("common/main_menu_idle");
	}
	
	public override void Start()
	{
		base.Start();

		// The first two menu visits only set a flag each. An interstitial is cached and shown from
		// the third visit on, once both flags are present.
		if (!AppState.Has("interstitial_is_not_showed"))
		{
			Debug.Log("need show_interstitial");
			AppState.SetIfNot("interstitial_is_not_showed", true);
		}
		else if (!AppState.Has("interstitial_is_not_showed2"))
		{
			Debug.Log("need show_interstitial2");
			AppState.SetIfNot("interstitial_is_not_showed2", true);
		}
		else
		{
			Chartboost.cacheInterstitial(CBLocation.Default);
			Chartboost.showInterstitial(CBLocation.Default);
			Debug.Log("show_interstitial");
		}

		// SetIfNot is used throughout as returning true only when it newly sets the flag, so this
		// event is logged once.
		if (AppState.SetIfNot("0020_1st_main_menu_appear", true))
		{
			Debug.LogWarning("flurry event: 0020_1st_main_menu_appear");
			MonoSingleton<Flurry>.Instance.LogEvent("0020_1st_main_menu_appear", new Dictionary<string, string> {{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}});
		}

		// Unlock controls are visible only in a freemium build that has not been bought.
		// queryInventorySucceededEvent can still hide them later.
		if (!App.isFreemium || App.isPurchased)
		{
			m_unlockButton.Hide();
			m_unlockBg1.SetActive(false);
		}

		StartAnimationLogic();

		// add anim logo
		CompositionSequence anim_logo = AnimatedLogo.Create();
		anim_logo.AttachTo(gameObject);
		anim_logo.transform.localScale = Vector3.one;
		anim_logo.transform.position = new Vector3(1100, 888, -500);

		if (!App.COLLECTORS_EDITION)
		{
			m_extrasButton.Hide();
		}

		// Sign-in is attempted only until it fails once. The failure flag then stops the prompt on
		// later visits.
		if (!AppState.Has("GooglePlayAuthFalse") && !Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(delegate(bool authenticated)
			{
				if (!authenticated) 
					AppState.SetIfNot("GooglePlayAuthFalse", true);

				Debug.Log("google play authenticated: " + authenticated);
			});
		}

		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();

		if (!IngamePanel.HideDynamically())
		{
			IngamePanel.MovieFadeOut();
		}

		// Corrupt profiles are reported first. The new-profile prompt runs after the last report
		// is dismissed, so the two dialogs never overlap.
		if (Profiles.corruptProfiles.Count > 0)
		{
			ReportCorruptedProfiles();
		}
		else
		{
			ShowNewProfileDialog();
		}

		ShowGameFinishMessage();

		// When the last profile is deleted, the name label falls back to the localized default.
		NotificationCenter.AddObserver("LastProfileDelete", (notify) => {
			m_playerName.text = Localization.GetString ("profile_name");
		});

		Resources.UnloadUnusedAssets();

		// ONEPF! OPENIAB! BEGIN
		if (!OpenIAB.IsInitialized && !App.isPurchased && App.isFreemium)
		{
			OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

			const string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			var options = new Options
			{
				checkInventoryTimeoutMs = 20000,
				discoveryTimeoutMs = 10000,
				checkInventory = true,
				verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
				prefferedStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE },
				availableStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE },
				storeKeys = new Dictionary<string, string> {{OpenIAB_Android.STORE_GOOGLE, publicKey}},
				storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
			};

			OpenIAB.init(options);
		}
		// ONEPF! OPENIAB! END
	}
	
	/// <summary>
	/// Unsubscribing here stops the billing events from calling into a screen that has been
	/// destroyed.
	/// </summary>
	public virtual void OnDestroy()
	{
		NotificationCenter.RemoveAllObserversByNotifiName ("LastProfileDelete");
		NotificationCenter.RemoveAllObserversByNotifiName ("ProfileChoosed");

		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	}

	void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
		// Queries only the single product named by App.PurchaseName.
		OpenIAB.queryInventory(new [] { App.PurchaseName });	
	}

	void queryInventorySucceededEvent(Inventory inventory)
	{
		Debug.Log("queryInventorySucceededEvent: " + inventory);
		// A null inventory or one without the purchase leaves the unlock controls as they are.
		if (inventory != null && inventory.HasPurchase(App.PurchaseName))
		{
			App.isPurchased = true;
			m_unlockButton.Hide();
			m_unlockBg1.SetActive(false);
		}
	}

	void queryInventoryFailedEvent(string error)
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
	}

	public override void OnBecameTop()
	{
		// SetStartAnimation re-reveals any bubbles and buttons that a click hid before another
		// screen was pushed on top.
		SetStartAnimation();
		m_playerName.text = Profiles.current != null ? Profiles.current.name.ToUpper() : string.Empty;
		AlignPlayerName();
		ResetUnlockedMusic();
		base.OnBecameTop();
		// Clears name tips left attached to the buttons, since SetButtonName parents them under
		// the button.
		DestroyChilds(m_playButton.gameObject);
		DestroyChilds(m_extrasButton.gameObject);
		DestroyChilds(m_optionsButton.gameObject);
		DestroyChilds(m_creditsButton.gameObject);
		DestroyChilds(m_achievementButton.gameObject);
	}

	void DestroyChilds(GameObject parent)
	{
		while (parent.transform.GetChildCount() > 0)
		{
			var child = parent.transform.GetChild(0);
			// Destroy waits for the end of the frame, so the child is detached for the count to drop.
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		// The name label fades separately over 0.25 s alongside the screen's own fade.
		if (m_playerName != null)
		{
			m_playerName.FadeInOldWay(to, 0.25f);
		}
	}

	public override void FadeOut()
	{
		base.FadeOut();
		if (m_playerName != null)
		{
			m_playerName.FadeOutOldWay(0.25f);
		}
	}

	void OnPlayButton(MouseResponder button)
	{
		// The blocker is hidden again only inside the burst animation's finish callback.
		m_inputBlocker.Show();
		PlayButtonAnimation(button, () => {
			m_inputBlocker.Hide();

			// Analytics: the first press logs the first-run event. The second-run event is logged
			// once, on the first press after that.
			if (AppState.Has("0030_1st_run_press_play"))
			{
				if (AppState.SetIfNot("0031_2d_run_press_play", true))
				{
					Debug.LogWarning("flurry event: 0031_2d_run_press_play");
					MonoSingleton<Flurry>.Instance.LogEvent("0031_2d_run_press_play", new Dictionary<string, string> { {"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()} });
				}
			}
			else
			{
				AppState.Set("0030_1st_run_press_play", true);
				Debug.LogWarning("flurry event: 0030_1st_run_press_play");
				MonoSingleton<Flurry>.Instance.LogEvent("0030_1st_run_press_play", new Dictionary<string, string> { {"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()} });
			}

			// Without a profile (its name was dismissed empty) a name is asked for first.
			if (Profiles.current == null)
			{
				ShowNewProfileDialog();
				return;
			}

			// A gameType of -1 means no mode is chosen yet, so the mode dialog sets it before the
			// game starts.
			if (Profiles.current.options.gameType == -1)
			{
				RequestDialog<int>.DoShow("mode_select", dialog => {
					Profiles.current.options.gameType = dialog.result;
					PlayGame();
				});
			}
			else if (!GameState.Has("STANDART_GAME_HAS_COMPLETE"))
			{
				PlayGame();
			} 
			else if (App.COLLECTORS_EDITION && !GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"))
			{
				if (!GameState.Has("COLLECTORS_GAME_FIRST_IN"))
				{
					GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
					Profiles.current.lastLevel = string.Empty;
					Profiles.current.Save();
				}

				if (m_witchSound != string.Empty)
				{
					AudioSystem.StopSound(m_witchSound);
				}

				App.StartPlaying("100_intro");
			}
			else
			{
				var dialogName = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
				RequestDialog<bool>.DoShow(dialogName, dialog => {
					if (!dialog.result)
					{
						return;
					}
					
					GameState.Reset();
					Profiles.current.options.gameType = -1;
					Profiles.current.lastLevel = string.Empty;
					Profiles.current.Save();
					RequestDialog<int>.DoShow("mode_select", d => {
						Profiles.current.options.gameType = d.result;
						PlayGame();
					});
				}, Localization.GetString("want_play_again", "common"));
			}
		});
	}

	void OnCreditsButton(MouseResponder button)
	{
		m_inputBlocker.Show();
		PlayButtonAnimation(button, () => {
			m_inputBlocker.Hide();
			App.LoadLevel("credits");
		});
	}

	void OnAchievementButton(MouseResponder button)
	{
		// This button plays no bubble animation. It opens the platform achievements view, or shows
		// a 7 s message asking the player to sign in.
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			MessageDialog.DoShow("message_dialog", Localization.GetString("login_to_game_center", "common"), null, 7f);
		}

		// Half a second later the name tip that OnButtonEnter added on mouse down is removed. The
		// check on the button covers the screen being gone by then.
		AddTimer(
			0.5f, 
			(a) => { 
				if (m_achievementButton && m_achievementButton.gameObject.transform.GetChildCount() > 0) 
				{
					UnityEngine.Object.Destroy(m_achievementButton.gameObject.transform.GetChild(0).gameObject);
				}
			}
		);
	}

	void OnOptionsButton(MouseResponder button)
	{
		m_inputBlocker.Show();
		PlayButtonAnimation(button, () => {
			m_inputBlocker.Hide();
			App.LoadScreen("options_ios");
		});
	}

	void OnUnlockButtonClick(MouseResponder m)
	{
		// FLURRY [UPSELL REACHED]
		if (!AppState.Has("upsell_reached"))
		{
			if (AppState.SetIfNot("0080_1st_run_main_menu_unlock", true))
			{
				Debug.LogWarning("flurry event: 0080_1st_run_main_menu_unlock");
				// Defaults to 0 when no achievement has been recorded.
				string lastAchieveId = GameState.Get("last_earned_achievement", 0).ToString();
				MonoSingleton<Flurry>.Instance.LogEvent("0080_1st_run_main_menu_unlock", new Dictionary<string, string> { { "t_log_cal", App.LogCalTime() }, { "t_log_play", App.LogPlayTime() }, { "last_achieve_ID", lastAchieveId}});
			}
		}

		AudioSystem.PlaySound("common/ingame_menu_mouse_enter", false);
		PromoScreen.Show("main_menu");
	}

	void OnMoreAppsButtonClick(MouseResponder m)
	{
		AudioSystem.PlaySound("common/ingame_menu_mouse_enter", false);
		// Reported as 0 only for an unbought freemium build, and as 1 in every other case.
		int isFull = 1;

		if (App.isFreemium && !App.isPurchased)
		{
			isFull = 0;
		}

		Chartboost.hasMoreApps(CBLocation.Default);
		Chartboost.showMoreApps(CBLocation.Default);

		// Checked before the SetIfNot below, so the first press logs only the first-run event.
		// Every later press logs moregames_press.
		if (AppState.Has("1st_run_moregames_press"))
		{
			Debug.LogWarning("flurry event: moregames_press");
			Debug.LogWarning("t_log_cal: " + App.LogCalTime());
			Debug.LogWarning("t_log_play: " + App.LogPlayTime());
			Debug.LogWarning("full_unlocked: " + isFull);

			MonoSingleton<Flurry>.Instance.LogEvent("moregames_press", new Dictionary<string, string> { { "t_log_cal", App.LogCalTime() }, { "t_log_play", App.LogPlayTime() }, { "full_unlocked", isFull.ToString() } });
		}
		
		if (AppState.SetIfNot("1st_run_moregames_press", true))
		{
			Debug.LogWarning("flurry event: 1st_run_moregames_press");
			Debug.LogWarning("t_log_cal: " + App.LogCalTime());
			Debug.LogWarning("t_log_play: " + App.LogPlayTime());
			Debug.LogWarning("full_unlocked: " + isFull);

			MonoSingleton<Flurry>.Instance.LogEvent("1st_run_moregames_press", new Dictionary<string, string> { { "t_log_cal", App.LogCalTime() }, { "t_log_play", App.LogPlayTime() }, { "full_unlocked", isFull.ToString() }});
		}

		Debug.Log("pressed_button_more_app");
	}

	void OnExtrasButton(MouseResponder button)
	{
		m_inputBlocker.Show();
		PlayButtonAnimation(button, () => {
			m_inputBlocker.Hide();
			// The extras button is already hidden outside the collector's edition, so the message
			// branch only runs if it is shown some other way.
			if(App.COLLECTORS_EDITION)
			{
				ExtrasPanel.DoLoad();
			}
			else
			{
				MessageDialog.DoShow("message_dialog", Localization.GetString("extra_buy_the_game", "common"), null, 7f);
			}
		});
	}

	void OnProfileButton(MouseResponder m)
	{
		App.LoadScreen("profiles");
	}

	void AlignPlayerName()
	{
	}

	/// <summary>
	/// Each completion message is shown once per game state, one second after the menu opens. The
	/// SHOW_* flag is set only after the dialog is shown.
	/// </summary>
	void ShowGameFinishMessage()
	{
		if (Profiles.current != null)
		{
			if (App.COLLECTORS_EDITION)
			{
				if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, a => {
						MessageDialog.DoShow("message_dialog", Localization.GetString("standart_game_finished", "common"), null, 10f);
						GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
					});
				}
				
				if (GameState.Has("COLLECTORS_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_CE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, a => {
						MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 10f);
						GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
					});
				}
			}
			else
			{
				if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, a => {
						MessageDialog.DoShow("message_dialog", Localization.GetString("se_is_complete", "common"), null, 10f);
						GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
					});
				}
			}
		}
	}

	/// <summary>
	/// Stops the witch line still playing so it doesn't carry into the intro.
	/// </summary>
	void PlayGame()
	{
		if (m_witchSound != string.Empty)
		{
			AudioSystem.StopSound(m_witchSound);
		}

		App.StartPlaying("00_intro");
	}

	void ReportCorruptedProfiles()
	{
		// i is captured and advanced by the lambda across dialog closes. With two corrupt profiles
		// the first call shows profile 0 (i becomes 1) and chains itself. Closing that shows
		// profile 1 (i becomes 2, equal to cnt), whose close hides the blocker, prompts for a
		// profile and clears the list.
		int cnt = Profiles.corruptProfiles.Count;
		int i = 0;

		// Declared as null first so the lambda can refer to itself as the next dialog's close
		// callback.
		Action<MessageDialog> showNextCorruptProfile = null;
		showNextCorruptProfile = a => {
			var msg = Profiles.corruptProfiles[i++];
			MessageDialog.DoShow("message_dialog", "\"" + msg + "\" " + Localization.GetString("PROFILE_CORRUPT", "common"), i == cnt ? m => {
					m_inputBlocker.Hide();
					ShowNewProfileDialog();
					Profiles.corruptProfiles.Clear();
				} : showNextCorruptProfile);
		};

		m_inputBlocker.Show();
		// The first report waits 0.5 s with input blocked.
		AddTimer(0.5f, timer => { showNextCorruptProfile(null); });
	}

	void ShowNewProfileDialog()
	{
		// With no current profile the label shows the default name and a name prompt opens after
		// 0.5 s. An empty name creates nothing, and the Play button asks again.
		if (Profiles.current == null)
		{
			m_playerName.text = Localization.GetString("profile_name");
			m_inputBlocker.Show ();
			AddTimer(0.5f, timer => {
				RequestDialog<string>.DoShow("newProfile", dialog => {
						m_inputBlocker.Hide();
						if (dialog.result != string.Empty)
						{
							if (AppState.Has("0025_1st_run_player_created"))
							{
								if (AppState.SetIfNot("0026_2d_run_player_created", true))
								{
									Debug.LogWarning("flurry event: 0026_2d_run_player_created");
									MonoSingleton<Flurry>.Instance.LogEvent("0026_2d_run_player_created", new Dictionary<string, string> {{ "t_log_cal", App.LogCalTime() }, { "t_log_play", App.LogPlayTime() }});
								}
							}
							else
							{
								AppState.Set("0025_1st_run_player_created", true);
								Debug.LogWarning("flurry event: 0025_1st_run_player_created");
								MonoSingleton<Flurry>.Instance.LogEvent("0025_1st_run_player_created", new Dictionary<string, string> { { "t_log_cal", App.LogCalTime() }, { "t_log_play", App.LogPlayTime() }});
							}

							// The new profile is added as current and saved at once.
							Profiles.AddProfile(dialog.result, true);
							Profiles.Save();
						}
					}, null, true);
			});
		}
		else
		{
			m_playerName.text = Profiles.current.name.ToUpper();
			AlignPlayerName();
			ResetUnlockedMusic();
			Profiles.ApplyCurrent();
		}
	}

	void StartAnimationLogic()
	{
		// These indices select each button's bubble in the parallel burst and idle lists.
		m_btnAnimation = new Dictionary<string, int>()
		{
			{ m_playButton.name, 0 },
			{ m_optionsButton.name, 1},
			{ m_achievementButton.name, 3},
			{ m_creditsButton.name, 4},
			{ m_extrasButton.name, 2}
		};

		// Idle bubbles and buttons are hidden first, because SetStartAnimation only reveals ones
		// that are not visible.
		foreach (var comp in m_animationBubbleIdle)
		{
			comp.StopAndHide();
		}

		foreach (var k in m_btnAnimation)
		{
			var btn = this.GetObject<Button>(k.Key, true);
			if (btn != null)
			{
				btn.Hide();
			}
		}

		SetStartAnimation();

		m_animationWitch.StopAndHide();
		m_animationWitchMain.StopAndHide();

		PlayWitchAnimation();
		PlayRandomAnimations();
	}

	void SetStartAnimation()
	{
		foreach (var comp in m_animationBubbleBurst)
		{
			comp.StopAndHide();
		}

		// The same 1 s is used both as the bubble scale-up duration and as the timer before the
		// buttons reappear. Buttons therefore show as their bubbles finish growing.
		float delay = 1.0f;
		foreach (var comp in m_animationBubbleIdle)
		{			
			// Only hidden bubbles are regrown from scale zero, so visible ones are left untouched.
			if (!comp.visible)
			{				
				comp.transform.localScale = Vector3.zero;
				comp.RunAction(ScaleTo.Create(delay, 1f));
				comp.ShowAndPlay();
				PlaySound("common/mm_bubble_show", false);
			}
		}

		foreach (var k in m_btnAnimation)
		{
			var btn = this.GetObject<Button>(k.Key, true);
			if (btn != null)
			{
				if (!btn.visible)
				{
					AddTimer(delay, t => 
					{
						btn.Show();
						btn.opacity = 1;
					});
				}
			}
		}
	}

	/// <summary>
	/// Callers show the input blocker first and hide it in onFinish. onFinish runs when the
	/// button's burst animation ends, and the burst then hides itself.
	/// </summary>
	void PlayButtonAnimation(MouseResponder m, System.Action onFinish)
	{
		var btn = m as Button;
		btn.FadeOutAndHide();
		if (m_btnAnimation.ContainsKey(m.name))
		{
			int index = m_btnAnimation[m.name];
			// The index must be valid for both lists, which are required to have the same length.
			if (m_animationBubbleBurst.Count > 0 && 
			    m_animationBubbleIdle.Count == m_animationBubbleBurst.Count && 
			    index > -1 && index < m_animationBubbleBurst.Count)
			{
				PlaySound("common/mm_bubble_button", false);

				m_animationBubbleIdle[index].StopAndHide();
				m_animationBubbleBurst[index].ShowAndPlay();
				m_animationBubbleBurst[index].onFinish = a => 
				{ 
					m_animationBubbleBurst[index].Hide();
					if (onFinish != null)
					{
						onFinish();
					}
				};
			}
		}
	}

	/// <summary>
	/// The main witch animation plays, then reschedules itself 15–20 seconds after it finishes, so
	/// the loop runs for the screen's lifetime.
	/// </summary>
	void PlayWitchAnimation()
	{
		m_animationWitchMain.ShowAndPlay();
		m_animationWitchMain.onFinish = a => 
		{ 
			m_animationWitchMain.Hide();
			AddTimer(Randomizer.Int(15, 20), (t) => { PlayWitchAnimation(); });
		};

		// On a coin flip the extra witch animation also plays, and the witch line is picked from
		// sounds 3–4 instead of 1–2.
		if (Randomizer.Bool())
		{
			m_animationWitch.ShowAndPlay();
			m_animationWitch.onFinish = a => { m_animationWitch.Hide(); };
			m_witchSound = "common/mm_witch_" + Randomizer.Int(3, 4);
		}
		else
		{
			m_witchSound = "common/mm_witch_" + Randomizer.Int(1, 2);
		}

		if (m_witchSound != string.Empty)
		{
			AudioSystem.PlaySound(m_witchSound, false);
		}
	}

	void PlayRandomAnimations()
	{
		foreach (var anim in m_animRandom)
		{
			// Hooking onFinish makes each sequence replay after a fresh random wait every time it
			// ends.
			anim.onFinish += this.RandomAnimation;
			RandomAnimation(anim);
		}
	}

	void RandomAnimation(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(5, 20));
	}

	// BUTTON LEAVE - ENTER!

	void OnButtonLeave(MouseResponder m)
	{
		// Destroys only the most recently created tip.
		if (m_targetButtonName != null)
			if (m_targetButtonName.gameObject != null)
				UnityEngine.Object.Destroy (m_targetButtonName.gameObject);
	}

	void OnButtonEnter(MouseResponder m)
	{
		SetButtonName(m as Sprite);
	}

	/// <summary>
	/// Builds a name tip above the pressed button: localized text over a shadow, a background and
	/// two branch sprites, with the background stretched to fit the text. For a 200-unit-tall
	/// button, posY is 200 / 2 + 50 = 150.
	/// </summary>
	void SetButtonName(Sprite sp)
	{
		float TEXT_MARGIN = 100;
		float posY = sp.height / 2 + 50;

		m_targetButtonName = new GameObject ("name");
		m_targetButtonName.transform.parent = sp.transform;
		// Children use z from -1 to -10 so the text draws in front of the background, the shadow
		// and the branches.
		m_targetButtonName.transform.localPosition = new Vector3 (0, posY, -100);

		GameObject textgo = new GameObject ("text");
		textgo.transform.parent = m_targetButtonName.transform;
		textgo.transform.localPosition = new Vector3 (0, 0, -10);
		
		TextMesh tm = textgo.AddComponent<TextMesh>();
		tm.text = Localization.GetString(sp.name, "common");
		tm.font = (Font)Resources.Load("gui/font/psicopatologia");
		tm.anchor = TextAnchor.MiddleCenter;
		tm.alignment = TextAlignment.Center;
		tm.characterSize = 11;
		tm.lineSpacing = 1;

		var meshRenderer = textgo.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = textgo.AddComponent<MeshRenderer>();
		}
		meshRenderer.castShadows = true;
		meshRenderer.receiveShadows = true;
		meshRenderer.material = tm.font.material;
		// The font material is given opaque black so the text reads on the tip background.
		meshRenderer.material.color = new Color32(0,0,0,255);

		Sprite shadow = Sprite.Create("shadow", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/tip_panel/shadow"), new Vector2(374, 180));
		shadow.ignoreMouse=true;
		shadow.transform.parent = m_targetButtonName.transform;
		shadow.transform.localPosition = new Vector3(0, 0, -1);
		shadow.HotSpotToCenter();

		Sprite textBg = Sprite.Create("text_bg", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/tip_panel/text_bg"), new Vector2(254, 80));
		textBg.ignoreMouse=true;
		textBg.transform.parent = m_targetButtonName.transform;
		textBg.transform.localPosition = new Vector3(0, 0, -2);
		textBg.HotSpotToCenter();
		
		Sprite branchLeft = Sprite.Create("branch_left", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/tip_panel/branch_left"), new Vector2(110, 174));
		branchLeft.ignoreMouse=true;
		branchLeft.transform.parent = m_targetButtonName.transform;
		branchLeft.transform.localPosition = new Vector3(0, 0, -3);
		branchLeft.HotSpotToCenter();
		
		Sprite branchRight = Sprite.Create("branch_right", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/tip_panel/branch_right"), new Vector2(95, 175));
		branchRight.ignoreMouse=true;
		branchRight.transform.parent = m_targetButtonName.transform;
		branchRight.transform.localPosition = new Vector3(0, 0, -3);
		branchRight.HotSpotToCenter();
		
		// The width is the text width plus a 100-unit margin, scaled against the background's
		// width. For example, 200-wide text gives 300 / 254 ≈ 1.18, applied to both the shadow and
		// the background.
		float calculatedBounds = tm.renderer.bounds.size.x + TEXT_MARGIN;
		float scale_fac = calculatedBounds / textBg.width;
		shadow.transform.localScale = new Vector3(scale_fac, 1, 1);
		textBg.transform.localScale = new Vector3(scale_fac, 1, 1);		
		
		// Branches are moved to the scaled background's left and right edges, with offsets of 3
		// and 6 units.
		Vector3 pos = branchLeft.transform.position;
		pos.x = textBg.renderer.bounds.min.x + 3;
		branchLeft.transform.position = pos;

		pos = branchRight.transform.position;
		pos.x = textBg.renderer.bounds.max.x + 6;
		branchRight.transform.position = pos;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Escape asks for confirmation and quits the application only on yes.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			var dialogName = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
			RequestDialog<bool>.DoShow(dialogName, dialog => 
			{
				if (dialog.result)
				{
                     Application.Quit();
				}

			}, Localization.GetString("want_to_exit"));
		}
	}
}
