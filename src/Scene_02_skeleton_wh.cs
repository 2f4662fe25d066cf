/*
 * Runs the skeleton room, which links back to the prison location and opens zooms onto the poster
 * and the reticule. Its tasks form chains: applying the treble clef reveals the violin, and
 * pushing the skeleton releases the diamond. ValidateLayers reads GameState flags to hide or swap
 * the poster, puzzle and reticule layers. It runs at Start and again whenever a zoom closes, so
 * changes made inside a zoom show up here. At tutorial step 11, AddTutorial adds a step that
 * finishes when the player leaves through the portal, the return button or the input blocker.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_02_skeleton_wh : QuestScene
{
	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_zoneApplyTrebleClef;
	[SerializeField] private ActiveZone m_zonePushCushion;
	[SerializeField] private ActiveZone m_zonePushSkeleton;
	[SerializeField] private ActiveZone m_zoneTakeDiamond;
	[SerializeField] private ActiveZone m_zoneTakeViolin;
	[SerializeField] private ActiveZone m_zoneTipPoster;
	[SerializeField] private ActiveZone m_zoneTipSkeleton;
	[SerializeField] private ActiveZone m_zoneZoomPoster;
	[SerializeField] private ActiveZone m_zoneZoomReticule;
	[SerializeField] private Sprite m_layerPosterPart;
	[SerializeField] private Sprite m_layerPuzzlePart;
	[SerializeField] private Sprite m_layerReticuleClose;
	[SerializeField] private Sprite m_layerReticuleOpen;
	[SerializeField] private Sprite m_layerViolin;
	[SerializeField] private CompositionSequence m_animationApplyTrebleClef;
	[SerializeField] private CompositionSequence m_animationDiamondAction;
	[SerializeField] private CompositionSequence m_animationDiamondIdle;
	[SerializeField] private CompositionSequence m_layerDiamond;
	[SerializeField] private CompositionSequence m_animationPushCushion;
	[SerializeField] private CompositionSequence m_animationPushSkeleton;
	[SerializeField] private CompositionSequence m_animationDiamondShine;
	[SerializeField] private CompositionSequence m_animationSkolopendra;
	[SerializeField] private List<CompositionSequence> m_animRandom;


	public override void Awake()
	{
		base.Awake();

        this.scrolled = true;

        AudioSystem.PlayInternoise("02/02_idle");

        m_returnLocationID = "01_prison_wh";
        CreateLevelLink(m_portalBack, "01_prison_wh", Cursor.Type.MoveDown);

        CreateZoomLink(m_zoneZoomPoster, "02_zoom_poster");
        CreateZoomLink(m_zoneZoomReticule, "02_zoom_reticule");
        ShowTipOnClick(m_zoneApplyTrebleClef, "02_no_treble_clef");
        ShowTipOnClick(m_zoneTipSkeleton, "02_skeleton_1", "02_skeleton_2");
        ShowTipOnClick(m_zoneTipPoster, "02_poster_info");

		// Zones and layers that depend on progress start hidden, and the tasks in Start and
		// ValidateLayers reveal them.
		m_zoneTakeDiamond.Hide();
		m_zoneTakeViolin.Hide();
        m_zoneTipSkeleton.Hide();
        m_zoneTipPoster.Hide();
        m_layerReticuleOpen.Hide();
        m_animationApplyTrebleClef.Stop();

		m_animationDiamondAction.StopAndHide();
		m_animationDiamondIdle.StopAndHide();
		m_animationPushCushion.Stop();
		m_animationPushSkeleton.Stop();
		m_animationDiamondShine.Play();
		m_animationSkolopendra.StopAndHide();

        m_zonePushCushion.onMouseClick = OnZoneCushionClick;
        m_zonePushCushion.cursor = Cursor.Type.HandAnimated;

        PlayRandomAnimations(m_animRandom);
        // page_6 is added to the journal on every Awake.
        Profiles.current.journal.AddPage("page_6");
    }

	public override void Start()
	{
		base.Start();
        AddTutorial();
		ValidateLayers();

        // The treble clef task sets no GameState flag here. The violin zone is shown when the
        // animation ends or, for a task already complete, right away.
        AddApplyToolTask("17_treble_clef", m_zoneApplyTrebleClef, (task) =>
        {
            m_zoneApplyTrebleClef.Hide();
            if(!task.complete)
            {
                PlaySound("02/02_apply_treble_clef");
                m_animationApplyTrebleClef.Play();
                m_animationApplyTrebleClef.onFinish = (a) =>
                {
                    m_zoneTakeViolin.Show();
                };
            }
            else
            {
                m_animationApplyTrebleClef.Rewind(false);
                m_animationApplyTrebleClef.Rewind();
                m_zoneTakeViolin.Show();
            }
        }, Cursor.Type.Apply);

        // The violin callback is empty, so taking the violin changes nothing else in this scene.
        AddFindToolTask("02_violin", m_layerViolin.gameObject, m_zoneTakeViolin, (task) =>
        {
        });

		AddTriggerTask(m_zonePushSkeleton, (task) => 
        {
            m_zonePushSkeleton.Hide();
            m_zoneTipSkeleton.Show();
			// A fresh push sets 02_diamond_glow, starts the scolopendra, and zooms out and scrolls
			// to the centre before the push animation plays. The diamond action and idle
			// animations follow through nested onFinish callbacks, and only at the end do the
			// diamond zone and its tip appear.
			if(!task.complete)
			{
				GameState.Set("02_diamond_glow");
				m_animationSkolopendra.ShowAndPlay();
				ZoomOutAndScrollToCenter(()=>{
				PlaySound("02/02_push_skeleton");
				m_animationPushSkeleton.Play();
				m_animationPushSkeleton.onFinish = (a) =>
				{
					m_animationPushSkeleton.Hide();
					PlaySound("02/02_diamond_action");
					m_animationDiamondAction.ShowAndPlay();
					m_animationDiamondAction.onFinish = (b) =>
					{
						m_animationDiamondAction.Hide();
						m_animationDiamondIdle.ShowAndPlay();
						m_zoneTakeDiamond.Show();
						ShowTip("02_after_push_skeleton");
					};
				};
				});
			}
			else
			{
				m_animationPushSkeleton.Hide();
				m_animationDiamondIdle.ShowAndPlay();
				m_zoneTakeDiamond.Show();
			}
        }, Cursor.Type.HandAnimated);

		AddFindToolTask("02_diamond", m_layerDiamond.gameObject, m_zoneTakeDiamond, (task) => 
        {
            if(!task.complete)
            {
                GameState.Set("02_take_diamond");
                // This branch sets the can-apply-diamond flag only when the teeth-statue flag
                // already exists at the moment the diamond is taken.
                if (GameState.Has("03_mg_teeth_statue_wh_complete"))
                    GameState.SetIfNot("03_mq_can_apply_diamond", true);
            }
        });
    }

	private void ValidateLayers()
	{
        // The first-visit tip is shown one second later and only once, because 02_first_in is set
        // immediately.
        if(!GameState.Has ("02_first_in"))
        {
            GameState.Set ("02_first_in");
            AddTimer (1f, (t) => {
                ShowTip ("02_first_in");
            });
        }

		// These checks only hide or swap layers, so repeated calls from OnZoomClose give the same
		// result.
		if(GameState.Has("02_break_poster"))
		{
			m_layerPosterPart.Hide();
		}

        if(GameState.Has("02_take_puzzle_part"))
        {
            m_layerPuzzlePart.Hide();
            // Once the puzzle part is taken, the poster tip zone is shown.
            m_zoneTipPoster.Show();
        }

		if(GameState.Has("02_open_reticule"))
		{
			m_layerReticuleClose.Hide();
			m_layerReticuleOpen.Show();
		}
	}

    public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Re-checking after a zoom closes shows the effects of actions done in the poster or
		// reticule zoom.
		ValidateLayers();
	}

    private void OnZoneCushionClick(MouseResponder m)
    {
        // The zone is hidden while the animation plays and shown again at its end, so the cushion
        // can be pushed repeatedly but not mid-animation.
        m_zonePushCushion.Hide();
        ShowTip("02_cushion_" + Randomizer.Int(1, 2));
        PlaySound("02/02_push_cushion");
        m_animationPushCushion.Play();
        m_animationPushCushion.onFinish = (a) =>
        {
            m_zonePushCushion.Show();
        };
    }

    private void AddTutorial()
    {
        // The step is built only at tutorial step 11, with game-info collection off and the
        // tutorial incomplete.
        if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep != 11)
            return;

        Tutorial tutorial = Tutorial.instance;

        TutorialStep back = new TutorialStep
        {
            number = 11,
            actionText = "tutorial_default_click",
            text = "02_about_return",
            position = new Vector2(1410, 490) - App.ScreenOffset,
            screen = this,
            arrowsPos = new List<Vector2>()
            {
                m_portalBack.pos,
                new Vector2(1830, 75.5f) - App.ScreenOffset
            },
            availableObjects = new HashSet<TutorialStep.TutorialActionObject>()
            {
                new TutorialStep.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.Complete,
                    element = m_portalBack
                },
                new TutorialStep.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.Complete,
                    element = IngamePanel.instance.btnReturn
                },
                new TutorialStep.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = TutorialStep.DisplayAction.Hide,
                    stepAction = TutorialStep.StepAction.Complete,
                    element = m_inputBlocker
                }
            }
        };

        // Any of three elements completes the step: the portal, the panel's return button or a
        // click on the input blocker.
        m_portalBack.onMouseClick += back.OnElementAction;
        IngamePanel.instance.btnReturn.onMouseClick += back.OnElementAction;
        m_inputBlocker.onMouseClick += back.OnElementAction;

        float oldZ = 0.0f;
        back.onStart += (a) =>
        {
            if (AppState.SetIfNot ("0060_dialog_8_show", true))
            {
                Debug.LogWarning ("flurry event: 0060_dialog_8_show");
                Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
                Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
                Analytics.Flurry.Instance.LogEvent ("0060_dialog_8_show",
                    new System.Collections.Generic.Dictionary<string, string> () {
                        { "t_log_cal", App.LogCalTime () },
                        { "t_log_play", App.LogPlayTime () }
                    });
            }
            // The portal's z is saved in oldZ and set to one less than the blocker's, and onFinish
            // restores it.
            oldZ = m_portalBack.z;
            m_portalBack.z = m_inputBlocker.z - 1.0f;
            m_inputBlocker.Show();
        };

        back.onFinish += (a) =>
        {
            // Only the return button's handler is removed here; that button belongs to IngamePanel
            // rather than to this scene.
            IngamePanel.instance.btnReturn.onMouseClick -= back.OnElementAction;
            m_portalBack.z = oldZ;
            m_inputBlocker.Hide();
            GameState.Set("tutorial_portal_back_done");
        };

        tutorial.RegisterTutorialStep(back);
        tutorial.Start(this, false);
    }
}
