/*
 * Runs the first-floor hub scene, linking to the prison, aquarium, book, mirror, upstairs,
 * spiderweb minigame and floor zoom. Awake wires the links and hides every conditional layer and
 * animation. Start then replays the first-visit camera tour or scrolls straight to the floor,
 * applies saved progress flags through ValidateLayers, and registers tutorial step 16.
 * ValidateLayers runs again each time the floor zoom closes, so every branch is written to be
 * repeated and builds the scene only from GameState flags.
 */
using System.Collections.Generic;
using UnityEngine;


///
/// Инкогнито. Тюрьма. 1-й этаж
///
/// Links
///		back - 01_prison_wh
///		forwardAquarium - 05_aquarium_wh
///		forwardBook - 06_book_wh
///		forwardMirror - 07_mirror_wh
///		mgSpiderweb - 04_mg_spiderweb_wh
///		forwardUpstair - 17_upstairs_wh
///		zoomFloor - 04_zoom_floor
///



public class Scene_04_first_floor_wh : QuestScene 
{
	[SerializeField]
	private ActiveZone m_portalForwardAquarium;
	
    [SerializeField]
	private ActiveZone m_portalForwardBook;
	
    [SerializeField]
	private ActiveZone m_portalForwardMirror;
	
    [SerializeField]
	private ActiveZone m_portalForwardUpstair;
	
    [SerializeField]
	private ActiveZone m_portalMgSpiderweb;
	
    [SerializeField]
	private ActiveZone m_zoneZoomFloor;
	
    [SerializeField]
	private Sprite m_layerFrogBlueCalling;
	
    [SerializeField]
	private Sprite m_layerFrogBlueIdle;
	
    [SerializeField]
	private Sprite m_layerFrogPink;
	
    [SerializeField]
	private Sprite m_layerBookClose;
	
    [SerializeField]
	private Sprite m_layerBookOpen;
	
    [SerializeField]
	private Sprite m_layerCauldronOfPotion;
	
    [SerializeField]
	private Sprite m_layerCrystal;
	
    [SerializeField]
	private Sprite m_layerCrystalGreen;
	
    [SerializeField]
	private Sprite m_layerDoorClose;
	
    [SerializeField]
	private Sprite m_layerDoorPurple;
	
    [SerializeField]
	private Sprite m_layerGlass;
	
    [SerializeField]
	private Sprite m_layerHandle;
	
    [SerializeField]
	private Sprite m_layerHole;
	
    [SerializeField]
	private Sprite m_layerNote;
	
    [SerializeField]
	private Sprite m_layerPaper;
	
    [SerializeField]
	private Sprite m_layerStash;
	
    [SerializeField]
	private CompositionSequence m_animationChandelierBall;
	
    [SerializeField]
	private CompositionSequence m_animationCrystalGlow;
	
    [SerializeField]
	private CompositionSequence m_animationDoorOpen;
	
    [SerializeField]
	private CompositionSequence m_animationFishEatMeat;
	
    [SerializeField]
	private CompositionSequence m_animationFishIdle;
	
    [SerializeField]
    private List<CompositionSequence> m_animRandom;
	
    [SerializeField]
	private ZonalContainer m_particlesBook;
	
    
    public override void Awake()
	{
		base.Awake();
        
        // Marks the scene as horizontally scrollable; FirstInLogic and the tutorial rely on
        // scrolling between the portals.
        scrolled = true;
        
        m_returnLocationID = "01_prison_wh";
        
        AudioSystem.PlayInternoise("04/04_idle");
        
        CreateLevelLink("portal_back", "01_prison_wh", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardAquarium, "05_aquarium_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardBook, "06_book_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardMirror, "07_mirror_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardUpstair, "17_upstairs_wh", Cursor.Type.MoveRightUp);
		CreateMGLink(m_portalMgSpiderweb, "04_mg_spiderweb_wh", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomFloor, "04_zoom_floor");
		// Everything hidden from here down is the "not yet happened" state; ValidateLayers shows
		// the pieces back according to GameState, so any new conditional layer must be hidden here
		// too.
		m_portalForwardUpstair.Hide();
		m_zoneZoomFloor.Hide();
		m_layerFrogBlueCalling.Hide();
		m_layerFrogPink.Hide();
		m_layerBookOpen.Hide();
		m_layerCrystal.Hide();
		m_layerCrystalGreen.Hide();
		m_layerDoorPurple.Hide();
		m_layerGlass.Hide();
		m_layerHole.Hide();
		m_layerNote.Hide();
		m_layerPaper.Hide();
		m_animationCrystalGlow.StopAndHide();
		m_animationDoorOpen.StopAndHide();
		m_animationFishEatMeat.StopAndHide();
		PlayRandomAnimations(m_animRandom);
	}
	
	
    public override void Start()
	{
		base.Start();
		// FirstInLogic runs before ValidateLayers, so a door-opening ScrollTo in ValidateLayers
		// replaces the camera position FirstInLogic set.
		UnlockMusic("vedma_tango");
		FirstInLogic();
		ValidateLayers();
		AddTutorial();
	}
	
	
	/// <summary>
	/// Checks are ordered so later flags override earlier ones, e.g. the pink frog is shown under
	/// 03_frog_pink_getout, moved under 06_frog_pink_getout and hidden again under
	/// 07_portrait_sb_applied. Reordering the blocks changes the final picture.
	/// </summary>
	private void ValidateLayers()
	{
		// One-time setup on the first visit; the flag stops it repeating on later calls from
		// OnZoomClose.
		if(!GameState.Has("04_first_in"))
		{
			GameState.Set("04_first_in", true);
			GameState.Set("06_mq_need_drag_stone", true);
			PlayMusic("vedma_tango");
		}
		
		
		if(GameState.Has("05_take_handle"))
		{
			m_layerHandle.Hide();
		}
		
		
		// The croak loop plays only until 07_portrait_sb_applied is set; after that the frog is
		// shown and then hidden by the block below.
		if(GameState.Has("03_frog_pink_getout"))
		{
			if(!GameState.Has("07_portrait_sb_applied"))
			{
				PlaySound("04/04_frog", true);
			}
			m_layerFrogPink.Show();
			m_layerFrogPink.PlayAnimation(ChangeType.StartToEndCycled);
		}
		
		
		if(GameState.Has("06_frog_pink_getout"))
		{
            // Once the frog is in 06_frog_pink_getout its layer is shrunk and moved to a fixed
            // screen position instead of its default spot.
            m_layerFrogPink.transform.localScale = new Vector3(0.43f, 0.405f, 1);
            m_layerFrogPink.pos = new Vector2(837, 433);
			
            if(!GameState.Has("07_portrait_sb_applied"))
			{
				// The tip is delayed one second; because ValidateLayers also runs on zoom close,
				// it can be shown again on each call until the portrait flag is set.
				AddTimer(1f, (t) =>
				{
					ShowTip("04_frog_mirror_first");
				});
			}
		}
		
		
		if(GameState.Has("07_portrait_sb_applied"))
		{
			m_layerFrogPink.StopAnimation();
			m_layerFrogPink.Hide();
		}
		
		
		// The null check keeps a second call from destroying the particles again after the field
		// has been cleared.
		if(m_particlesBook != null && GameState.Has("06_book_wh_ho_complete"))
		{
			Destroy(m_particlesBook.gameObject);
			m_particlesBook = null;
		}
		
		
		if(GameState.Has("06_book_opened"))
		{
			m_layerBookClose.Hide();
			m_layerBookOpen.Show();
		}
		
		
		// The blue frog idle layer is moved with the fish so it still lines up with the eating
		// animation.
		if(GameState.Has("05_meat_applied"))
		{
			m_animationFishIdle.StopAndHide();
			m_animationFishEatMeat.ShowAndPlay();
			m_layerFrogBlueIdle.pos = new Vector2(1692, 714.5f);
		}
		
		
		if(GameState.Has("05_frog_blue_getout"))
		{
			m_layerFrogBlueIdle.StopAnimation();
			m_layerFrogBlueIdle.Hide();
			m_layerFrogBlueCalling.Show();
			m_layerFrogBlueCalling.PlayAnimation(ChangeType.StartToEndCycled);
			
			if(!GameState.Has("07_portrait_sw_applied"))
			{
				PlaySound("04/04_frog_blue", true);
			}
			
			AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 2);
		}
		
		
		if(GameState.Has("06_frog_blue_getout"))
		{
            // The negative X scale mirrors the calling frog horizontally while moving it to its
            // new position.
            m_layerFrogBlueCalling.transform.localScale = new Vector3(-0.45f, 0.45f, 1);
            m_layerFrogBlueCalling.pos = new Vector2(841, 414);
		}
		
		
		if(GameState.Has("07_portrait_sw_applied"))
		{
			m_layerFrogBlueCalling.StopAnimation();
			m_layerFrogBlueCalling.Hide();
		}
		
		
		if(GameState.Has("04_spiderweb_applied"))
		{
			m_layerDoorPurple.Show();
		}
		
		
		// The first time the minigame is found complete, the camera scrolls to the door and the
		// opening plays after a one-second delay; 04_door_open makes later calls skip straight to
		// the open state.
		if(GameState.Has("04_mg_spiderweb_wh_complete"))
		{
			m_portalMgSpiderweb.Hide();
			
			if(!GameState.Has("04_door_open"))
			{
				GameState.Set("04_door_open", true);
				ScrollTo(m_portalForwardUpstair.pos, 0);
				
                AddTimer(0.5f, (t) =>
				{
					// Refreshes the scroll-edge zones halfway through the delay, after the camera
					// has moved to the door.
					ValidateZoneScrolledVisible();
				});
				
				AddTimer(1, (t) =>
				{
    	    		m_portalForwardUpstair.Show();
    	    		ShowTip("04_after_door_open");
    	    		PlaySound("09/09_door_open");
    	    		m_layerDoorClose.Hide();
    				m_layerDoorPurple.Hide();
    				m_animationDoorOpen.ShowAndPlay();
				});
			}
			else
			{
				m_portalForwardUpstair.Show();
				m_layerDoorClose.Hide();
				m_layerDoorPurple.Hide();
				m_animationDoorOpen.ShowAndPlay();
			}
		}
		
		
		// The cutscene plays only once, guarded by 04_after_sb_finish; later calls jump to the end
		// state it leaves behind.
		if(GameState.Has("16_finished"))
		{
			if(!GameState.Has("04_after_sb_finish"))
			{
				GameState.Set("04_after_sb_finish", true);
				
    			m_movieFade.Show();
    			// The fade is set fully opaque before the movie starts; onFinish fades it out
    			// again.
    			m_movieFade.opacity = 1;
    			Movie movie = PlayMovie("04_after_sb_finish", 57.83f, ()=>
    			{
    				PlaySound("04/04_after_sb_finish");
    			});
    			// The end-state changes are made only when the movie finishes, so the crystal,
    			// glass, paper and floor zoom appear after the cutscene.
    			movie.onFinish += ()=>
    			{
    				m_movieFade.FadeOutAndHide();
    				StopSound("04/04_after_sb_finish");
    				
    				m_animationChandelierBall.StopAndHide();
    	    		m_layerCrystal.Show();
    	    		m_layerGlass.Show();
    	    		m_layerPaper.Show();
    	    		m_zoneZoomFloor.Show();
    	    		Achievements.SetEarned("5");
    	    		AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 5, ()=>
    	    		{
    	    			ShowTip("04_after_sb_finish");
    	    		});
    			};
			}
			else
			{
				m_animationChandelierBall.StopAndHide();
				m_layerCrystal.Show();
				m_layerGlass.Show();
				m_layerPaper.Show();
				
				// After the cutscene, the floor zoom stays hidden once 04_zoom_floor_disabled is
				// set.
				if(!GameState.Has("04_zoom_floor_disabled"))
				{
					m_zoneZoomFloor.Show();
				}
			}
		}
				
		
		// These blocks follow the 16_finished block so that items already taken in the zoom are
		// hidden again after it shows them.
		if(GameState.Has("04_take_paper"))
		{
			m_layerPaper.Hide();
		}
		
		
		if(GameState.Has("04_take_crystal_pink"))
		{
			m_layerCrystal.Hide();
		}
		
		
		if(GameState.Has("04_emblem_applied"))
		{
			m_layerStash.Hide();
			m_layerCrystalGreen.Show();
			m_layerHole.Show();
			m_layerNote.Show();
		}
		
		
		if(GameState.Has("04_take_note"))
		{
			m_layerNote.Hide();
		}
		
		
		if(GameState.Has("04_take_crystal_green"))
		{
			m_layerCrystalGreen.Hide();
		}
		
		// Placed after the 05_meat_applied block so the fish returns to its idle loop once
		// 31_finished is set.
		if(GameState.Has("31_finished"))
		{
		 	m_animationFishEatMeat.StopAndHide();
			m_animationFishIdle.ShowAndPlay();
		}
		
		if(GameState.Has("07_cauldron_of_potion_applied"))
		{
			m_layerCauldronOfPotion.Show();			
		}		
	}
	
	
	/// <summary>
	/// On the first visit the input is blocked while the camera pans book, aquarium and then floor.
	/// With moveTime 1 the waits are 1, 2, 1.1 and 1.1 seconds, so each scroll has time to finish
	/// before the next one starts. The last step shows the tip and unblocks input.
	/// </summary>
	private void FirstInLogic()
	{
		if(!GameState.Has("04_first_in_2"))
		{
			GameState.Set("04_first_in_2", true);
			ScrollTo(m_portalForwardAquarium.pos, false);
			ScrollTopEndAction();
			ScrollBottomEndAction();
			m_inputBlocker.Show();
			
			float moveTime = 1;
			
			
			Actions.SingleAction action = Actions.Sequence.Create(
				Actions.Nop.Create(1),
				Actions.CallFunc.Create(()=> SimpleScrollTo(m_portalForwardBook.pos, moveTime)),
				Actions.Nop.Create(moveTime+1),
				Actions.CallFunc.Create(()=> SimpleScrollTo(m_portalForwardAquarium.pos, moveTime)),
				Actions.Nop.Create(moveTime+0.1f),
				Actions.CallFunc.Create(()=> SimpleScrollTo(m_zoneZoomFloor.pos, moveTime)),
				Actions.Nop.Create(moveTime+0.1f),
				Actions.CallFunc.Create(()=>
				{
					ValidateZoneScrolledVisible();
					ShowTip("04_first_in");
					m_inputBlocker.Hide();
				})
			);
			
			RunAction(action);
		}
		else
		{
			// Later visits start the camera on the floor zoom zone and refresh the scroll-edge
			// zones at once.
			ScrollTo(m_zoneZoomFloor.pos, 0);
			ValidateZoneScrolledVisible();
		}
	}
	
	
	/// <summary>
	/// Closing the floor zoom can change flags such as 04_take_paper or 04_emblem_applied, so the
	/// layers are validated again.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
		private TutorialStep step16;
		
	/// <summary>
	/// Builds tutorial step 16 only while the tutorial is running and sitting on that step. The
	/// step points arrows at both scroll-edge zones and is completed by scrolling to either end or
	/// by clicking the input blocker.
	/// </summary>
	private void AddTutorial()
	{
		Debug.Log("loc_4_current step = "+Tutorial.currentStep);
		// Returns early when game info is being collected, when the tutorial is complete or when
		// it is on any other step.
		if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep != 16)
		{
			return;			
		}
		Debug.Log("loc_4_current step2 = "+Tutorial.currentStep);


		Tutorial tutor = Tutorial.instance;

		Debug.Log(m_zoneScrolledLeft == null);
		Debug.Log(m_zoneScrolledRight == null);
		
		step16 = new TutorialStep{
				number = 16, 
				actionText = "tutorial_default_click",
				text = "04_about_scroll",
				position = new Vector2(960, 540),
				arrowsPos = new List<Vector2>{m_zoneScrolledLeft.transform.position, m_zoneScrolledRight.transform.position},
				screen = this,
				availableObjects = new HashSet<TutorialStep.TutorialActionObject>(
						new TutorialStep.TutorialActionObject[]
						{

								new TutorialStep.TutorialActionObject{
									alredyUsed = false, 
									displayAction = TutorialStep.DisplayAction.Hide,
									stepAction = TutorialStep.StepAction.Complete,
									element = m_zoneScrolledLeft
								},
								new TutorialStep.TutorialActionObject{
									alredyUsed = false, 
									displayAction = TutorialStep.DisplayAction.Hide,
									stepAction = TutorialStep.StepAction.Complete,
									element = m_zoneScrolledRight
								},
								new TutorialStep.TutorialActionObject{
									alredyUsed = false, 
									displayAction = TutorialStep.DisplayAction.Hide,
									stepAction = TutorialStep.StepAction.Complete,
									element = m_inputBlocker
								}
						}
					)
			};
		
		// The analytics event is sent only when AppState.SetIfNot returns true for that key.
		step16.onStart += (TutorialStep start) => {
			if (AppState.SetIfNot("0063_dialog_11_show")){
				Debug.LogWarning("flurry event: 0063_dialog_11_show" );
				Debug.LogWarning("t_log_cal: "+App.LogCalTime());
				Debug.LogWarning("t_log_play: "+App.LogPlayTime());
				Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0063_dialog_11_show", new Dictionary<string, string>{
					{"t_log_cal", App.LogCalTime()},
				 	{"t_log_play", App.LogPlayTime()}
				});
			}				};
		
		// Clicks on the blocker are passed to the step, which lists the blocker among the objects
		// whose action completes it.
		m_inputBlocker.onMouseClick += step16.OnElementAction;
        
		// The blocker is shown for the whole life of the step and hidden when it finishes.
		step16.onStart += (TutorialStep t) => { m_inputBlocker.Show(); };
		step16.onFinish += (TutorialStep t) => { m_inputBlocker.Hide(); };
		
		
		tutor.RegisterTutorialStep(step16);
		tutor.Start(this, false);
	}
	
	/// <summary>
	/// Reaching the left scroll end counts as acting on the left arrow zone while step 16 is
	/// current.
	/// </summary>
	protected override void ScrollLeftEndAction ()
	{
		base.ScrollLeftEndAction ();
		if(!Tutorial.isComplete && Tutorial.currentStep == 16)
		{
			step16.OnElementAction(m_zoneScrolledLeft);
		}
	}

	/// <summary>
	/// The right end is handled the same way as the left one, using the right arrow zone.
	/// </summary>
	protected override void ScrollRightEndAction ()
	{
				base.ScrollRightEndAction ();
		if(!Tutorial.isComplete && Tutorial.currentStep == 16)
		{
			step16.OnElementAction(m_zoneScrolledRight);
		}
	}
}
